/*
 * Shows a sequence of advisor pages for the running tutorial scenario. The constructor builds a
 * fixed table keyed by "<page index> <scenario name>". Init checks whether any entry belongs to
 * the current scenario: if so, it starts at page 0 through ButtonContinueClick, translates the
 * panel and shows the hint button; if not, it hides the hint button and closes. Each Continue
 * moves to the next index, and the first index with no entry ends the dialog. The current index
 * and scenario name are the state that the continue, lookup and close methods share.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelAdvisor : MonoBehaviour
{
    private Dictionary<string, HelpEntry> helpEntries;

    public TMP_Text TitelText;
    public Image AdvisorImage;
    public TMP_Text InfoText;
    public Button ButtonContinue;

    /// <summary>
    /// Index of the page on screen. It is -1 before the first page, so the first increment lands on
    /// 0.
    /// </summary>
    private int nAktualEntryNumber = -1;

    /// <summary>
    /// Scenario whose pages are being shown. It forms the second half of every lookup key.
    /// </summary>
    string sScenarioName = "";

    World world;

    /// <summary>
    /// A linear scan over the values is needed because the keys also contain a page index. Finding
    /// any entry for the scenario turns the advisor on.
    /// </summary>
    public void Init(World _world)
    {
        world = _world;
        string sScenarioNameCopy = world.ScenarioLoader.sScenarioName;

        bool bOn = false;
        foreach (var pair in helpEntries)
        {
            if (pair.Value.sScenarioName == sScenarioNameCopy)
            {
                bOn = true;
            }
        }

        if(bOn)
        {
            // on
            sScenarioName = sScenarioNameCopy;
            nAktualEntryNumber = -1;
            // The index is reset to -1 first, so this call shows page 0 and marks the dialog as
            // on.
            ButtonContinueClick();
        }
        else
        {
            // off
            world.GameUI.ButtonHint.gameObject.SetActive(false);
            // Turning off returns early, so the translation and text setup below only run for
            // scenarios that have entries.
            ButtonCloseDialogClick();
            return;
        }





        world.Localization.TranslateStandard(gameObject);
        world.Localization.CheckAsianFont(TitelText);
        world.Localization.CheckAsianFont(InfoText);



        string sInfoText = "";
        // When the translated text contains ";", the part before the first ";" is the title and
        // the part after it is the body; anything after a second ";" is dropped. For example
        // "Rally;Bring units back" gives title "Rally", body "Bring units back". Without ";", the
        // scenario name becomes the title. When the lookup returns false, both texts keep their
        // previous values.
        if (world.Localization.bTranslateAdvisorText(sScenarioNameCopy, ref sInfoText))
        {
            if (sInfoText != "")
            {
                if (sInfoText.Contains(";"))
                {
                    string[] sSplit = sInfoText.Split(";");
                    TitelText.text = sSplit[0];
                    InfoText.text = sSplit[1];
                }
                else
                {
                    TitelText.text = sScenarioNameCopy;
                    InfoText.text = sInfoText;
                }
            }
            else
            {
                Debug.LogWarning("Can not load Resource Text " + sScenarioNameCopy);
                TitelText.text = "";
                InfoText.text = "";
            }
        }

        // bOn is always true at this point, because the off branch has already returned.
        world.GameUI.ButtonHint.gameObject.SetActive(bOn);
    }



    /// <summary>
    /// Moves to the next page. A missing key closes the panel and clears the dialog state; a found
    /// key opens it and loads the page picture. With the table below, each scenario has only page
    /// 0, so the second click finds no key and closes.
    /// </summary>
    public void ButtonContinueClick()
    {
        nAktualEntryNumber++;
        HelpEntry helpEntry = bFindHelpEntry();
        if (helpEntry == null)
        {
            world.SetDialogOff();
            gameObject.SetActive(false);
        }
        else
        {
            world.SetDialogOn();
            gameObject.SetActive(true);
            LoadEntry(helpEntry);
        }

        ButtonContinue.interactable = false;
        ButtonContinue.interactable = true;
    }

    /// <summary>
    /// The picture is loaded by the entry's resource name from the "PlayerHelp" resources. If it is
    /// missing, the image is cleared instead of keeping the previous page's picture.
    /// </summary>
    void LoadEntry(HelpEntry he)
    {
        Sprite spriteNew = myFunctions.Functions.LoadPNG_Resources_As_Sprite("PlayerHelp", he.sResourName);
        if (spriteNew == null)
        {
            Debug.LogWarning("Can not load Resource Picture " + he.sResourName);
            AdvisorImage.sprite = null;
            return;
        }
        this.AdvisorImage.sprite = spriteNew;
    }

    // methode that returns a specific value from the dictionary
    public HelpEntry bFindHelpEntry()
    {
        HelpEntry helpEntry = null;
        helpEntries.TryGetValue(nAktualEntryNumber.ToString() + " " + sScenarioName, out helpEntry);
        return helpEntry;
    }

    /// <summary>
    /// Resets the index, so the next start shows page 0 again, and releases the dialog state.
    /// </summary>
    public void ButtonCloseDialogClick()
    {
        nAktualEntryNumber = -1;
        world.SetDialogOff();
        gameObject.SetActive(false);
    }

    public class HelpEntry
    {
        public int nKey;
        public string sResourName;
        public string sScenarioName = "";

        public HelpEntry(string _sScenarioName,int _nKey, string _sResourName)
        {
            nKey = _nKey;
            sScenarioName = _sScenarioName;
            sResourName = _sResourName;
        }
    }

    /// <summary>
    /// Each key repeats the entry's index and scenario name in the form the lookup expects. Add
    /// throws on a duplicate key, so each scenario and page pair may appear only once.
    /// </summary>
    public PanelAdvisor()
    {
        Dictionary<string, HelpEntry> aHelpEntries = new Dictionary<string, HelpEntry>();

        // setup a set of hardcoded help entry objects
        aHelpEntries.Add("0 Bootcamp - Running", new HelpEntry("Bootcamp - Running", 0, "Bootcamp - Running"));
        aHelpEntries.Add("0 Bootcamp - Advancing", new HelpEntry("Bootcamp - Advancing", 0, "Bootcamp - Advancing"));
        aHelpEntries.Add("0 Bootcamp - Stand Firing", new HelpEntry("Bootcamp - Stand Firing", 0, "Bootcamp - Stand Firing"));
        aHelpEntries.Add("0 Bootcamp - Move and Fire", new HelpEntry("Bootcamp - Move and Fire", 0, "Bootcamp - Move and Fire"));
        aHelpEntries.Add("0 Bootcamp - Rally", new HelpEntry("Bootcamp - Rally", 0, "Bootcamp - Rally"));
        aHelpEntries.Add("0 Bootcamp - Mortars", new HelpEntry("Bootcamp - Mortars", 0, "Bootcamp - Mortars"));
        aHelpEntries.Add("0 Bootcamp - Machine Guns", new HelpEntry("Bootcamp - Machine Guns", 0, "Bootcamp - Machine Guns"));
        aHelpEntries.Add("0 Bootcamp - Crawling and Concealment", new HelpEntry("Bootcamp - Crawling and Concealment", 0, "Bootcamp - Crawling and Concealment"));
        aHelpEntries.Add("0 Bootcamp - Surrender", new HelpEntry("Bootcamp - Surrender", 0, "Bootcamp - Surrender"));
        aHelpEntries.Add("0 Bootcamp - How to Attack", new HelpEntry("Bootcamp - How to Attack", 0, "Bootcamp - How to Attack"));
        aHelpEntries.Add("0 Bootcamp - Close Combat", new HelpEntry("Bootcamp - Close Combat", 0, "Bootcamp - Close Combat"));
        aHelpEntries.Add("0 Bootcamp - How to Defend", new HelpEntry("Bootcamp - How to Defend", 0, "Bootcamp - How to Defend"));
        aHelpEntries.Add("0 Bootcamp - Driving", new HelpEntry("Bootcamp - Driving", 0, "Bootcamp - Driving"));
        aHelpEntries.Add("0 Bootcamp - Hidden Units", new HelpEntry("Bootcamp - Hidden Units", 0, "Bootcamp - Hidden Units"));
        aHelpEntries.Add("0 Bootcamp - Tank fire", new HelpEntry("Bootcamp - Tank fire", 0, "Bootcamp - Tank fire"));
        aHelpEntries.Add("0 Bootcamp - Tank move stop and fire", new HelpEntry("Bootcamp - Tank move stop and fire", 0, "Bootcamp - Tank move stop and fire"));
        aHelpEntries.Add("0 Bootcamp - Tank no move and fire", new HelpEntry("Bootcamp - Tank no move and fire", 0, "Bootcamp - Tank no move and fire"));
        aHelpEntries.Add("0 Bootcamp - Vehicle Basics", new HelpEntry("Bootcamp - Vehicle Basics", 0, "Bootcamp - Vehicle Basics"));
        aHelpEntries.Add("0 Bootcamp - Vehicle Crews", new HelpEntry("Bootcamp - Vehicle Crews", 0, "Bootcamp - Vehicle Crews"));
        aHelpEntries.Add("0 Bootcamp - Grabbing Weapons and Guns", new HelpEntry("Bootcamp - Grabbing Weapons and Guns", 0, "Bootcamp - Grabbing Weapons and Guns"));
        aHelpEntries.Add("0 Bootcamp - Attacking Enemy Position", new HelpEntry("Bootcamp - Attacking Enemy Position", 0, "Bootcamp - Attacking Enemy Position"));
        

        // now assign return value
        helpEntries = aHelpEntries;

        nAktualEntryNumber = -1;
        sScenarioName = "";
    }

}
