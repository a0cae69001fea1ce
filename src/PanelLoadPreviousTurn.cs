/*
 * Lists the earlier autosaves of the scenario that is currently loaded, one toggle per save, and
 * loads the one the player picks. Init filters the autosave folder down to files whose scenario
 * name matches the loaded scenario and sorts them. It then builds a toggle for each and passes
 * this panel to each toggle as the receiver of its file name. SetFileName records the pick and
 * enables OK. OK and Cancel (or Escape) both destroy the toggles and restore the world's started
 * and dialog state. Only OK then starts an autosave load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using Types;
using UnityEngine;
using UnityEngine.UI;

public class PanelLoadPreviousTurn : MonoBehaviour, IFileNameReceiver
{
    /// <summary>
    /// These are the toggles this panel instantiated; DestroyToggles destroys them and empties the
    /// list before each rebuild and on close.
    /// </summary>
    List<TextScrollContentToggle> aTextScrollContentToggleList = new List<TextScrollContentToggle>();



    [Header("GUI")]
    public TextScrollContentToggle TextScrollContentTogglePrefab;
    public RectTransform Content;
    public ToggleGroup ToggleGroup;
    public TMP_Text TMP_Titel;
    string sScenarioFileNameToLoad;




    public Button ButtonOk;

    public ScenarioLoader ScenarioLoader;

    World world;

    bool bInit = true;

    string sOldLoadedScenarioFileName = "";




    public void Gather(World world)
    {
        if (world.Localization != null)
        {
            world.Localization.Gather(this.gameObject);
        }
        else
        {
            Debug.Log("Localization == null");
        }
    }

    /// <summary>
    /// The toggles call this, because Init hands this panel to each toggle's Init. Until then OK
    /// stays disabled, which prevents loading an empty file name.
    /// </summary>
    public void SetFileName(string sScenarioFileName)
    {
        sScenarioFileNameToLoad = sScenarioFileName;
        ButtonOk.interactable = true;
    }



    /// <summary>
    /// While the panel is open, Escape takes the same path as the Cancel button.
    /// </summary>
    void Update()
    {
        if (gameObject.activeSelf && Input.GetKeyUp(KeyCode.Escape))
        {
            ButtonCancleClick();
        }
    }


    public void Init(World _world)
    {
        world = _world;
        world.Localization.TranslateStandard(this.gameObject);

        bInit = true;
        sScenarioFileNameToLoad = "";
        sOldLoadedScenarioFileName = ""; // Only Old save
        // The loaded file name is reduced to a bare scenario name, for example "Bridge.scen"
        // becomes "Bridge". It can then be compared with the name read from each autosave's
        // "Scenario" line.
        sOldLoadedScenarioFileName = world.ScenarioLoader.sScenarioFileName;
        sOldLoadedScenarioFileName = sOldLoadedScenarioFileName.Replace(".scen", "");
        sOldLoadedScenarioFileName = sOldLoadedScenarioFileName.Trim();

        world.SetToNotStarted();
        world.SetDialogOn();
        gameObject.SetActive(true);
        ButtonOk.interactable = false;


        List<ScenarioDescription> aAllScenarios = ListScenariosWithMapAndLOS();
        List<ScenarioDescription> aGedoenseScenarios = new List<ScenarioDescription>();


        DestroyToggles();

        foreach (ScenarioDescription oScen in aAllScenarios)
        {
            // Only autosaves of the scenario that is currently loaded are offered, and the names
            // on both sides are trimmed before they are compared.
            if (sOldLoadedScenarioFileName == oScen.sScenarioName.Trim()) // Only Old
            {

                {
                    // nCompare is filled with the save's turn number just before Sort. Sort uses
                    // ScenarioDescription's own comparison.
                    oScen.nCompare = oScen.nTurn;
                    aGedoenseScenarios.Add(oScen);
                }
            }
        }
        aGedoenseScenarios.Sort();

        foreach (ScenarioDescription oneScen in aGedoenseScenarios)
        {
            TextScrollContentToggle textScrollContentToggle = Instantiate(TextScrollContentTogglePrefab);
            textScrollContentToggle.Init(this, ToggleGroup, oneScen);
            textScrollContentToggle.transform.SetParent(Content.transform, false);
            aTextScrollContentToggleList.Add(textScrollContentToggle);
        }

        bInit = false;
    }

    public void ButtonOkClick()
    {
        DestroyToggles();
        world.SetDialogOff();
        world.GameUI.AudioButtonClick();
        world.SetToStarted();

        // The chosen file is loaded with the AutoSave type, so CheckMapandLOSfiles-style lookups
        // treat it as a file in the AutoSave folder.
        world.StartLoadingTheScenario(sScenarioFileNameToLoad, true, LoadScenarioDialogType.Load_Scenario, ScenarioTypeToLoad.AutoSave, false, false);
        gameObject.SetActive(false);
    }
    public void ButtonCancleClick()
    {

        DestroyToggles();
        world.SetDialogOff();
        world.GameUI.AudioButtonClick();
        world.SetToStarted();

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Each toggle is deactivated first because Unity's Destroy takes effect only at the end of the
    /// frame. Without this the old entries would stay visible until then.
    /// </summary>
    void DestroyToggles()
    {
        foreach (var c in aTextScrollContentToggleList)
        {
            Component child = c;
            child.gameObject.SetActive(false);
            Destroy(child.gameObject);
        }

        aTextScrollContentToggleList.Clear();
    }



    /// <summary>
    /// Scans StreamingAssets/AutoSave for files named "Auto Save *.scen" and orders them by
    /// creation time. Each one that passes CheckMapandLOSfiles becomes a ScenarioDescription.
    /// Reversing the list puts the newest save first.
    /// </summary>
    public List<ScenarioDescription> ListScenariosWithMapAndLOS()
    {
        List<ScenarioDescription> a = new List<ScenarioDescription>();

        DirectoryInfo info = new DirectoryInfo(myFunctions.Functions.getStreamingAssetsPath("AutoSave"));

        ScenarioType _nScenarioType = ScenarioType.TestScenario;
        int nDfficulty = 0;
        int nTurn = 0;
        string sScenarioName = "";
        // The ref variables are declared once outside this loop, and CheckMapandLOSfiles
        // overwrites them only for the fields it manages to parse.
        foreach (FileInfo file in info.GetFiles("Auto Save *.scen").OrderBy(p => p.CreationTime).ToArray())
        {

            if (CheckMapandLOSfiles(file.Name, ScenarioTypeToLoad.AutoSave, ref _nScenarioType, ref nDfficulty, ref nTurn, ref sScenarioName))
            {
                ScenarioDescription Sd = new Types.ScenarioDescription();
                Sd.sScenarioName = sScenarioName;
                Sd.sFileName = file.Name;
                a.Add(Sd);
                Sd.ScenarioType = _nScenarioType;
                Sd.nDifficulty = nDfficulty;
                Sd.nTurn = nTurn;
            }
        }
        a.Reverse(); // letzter zuerst
        return a;
    }


    /// <summary>
    /// Reads only the first two lines of a save. The "File" line gives the scenario type (column 1)
    /// and difficulty (column 3), and the type is matched against scenarioTypeToLoad. The
    /// "Scenario" line gives the name (column 1), map (column 3) and turn (column 4). The result is
    /// true only when both checks pass.
    /// </summary>
    public bool CheckMapandLOSfiles(string sFileName, ScenarioTypeToLoad scenarioTypeToLoad, ref ScenarioType nScenarioType, ref int nDfficulty, ref int nTurn, ref string _sScenarioName)
    {
        bool bT = false;
        bool bTypeOfFile = false;
        string sScenarioMapFileName = "";

        string sLocalFileName = "";
        sLocalFileName = myFunctions.Functions.MakeStreamingAssetsPathToFile("AutoSave", sFileName);


        if (!myFunctions.Functions.FileExists(sLocalFileName))
        {
            Debug.Log("File not exsists " + sLocalFileName);
            return false;
        }


        StreamReader streamReader = new StreamReader(sLocalFileName);
        if (streamReader != null)
        {
            string[] cols = streamReader.ReadLine().Split(';');

            // If the first line does not start with "File", bTypeOfFile stays false and the method
            // returns false.
            if (cols[0] == "File")
            {
                nScenarioType = (ScenarioType)myFunctions.Functions.StringToInt(cols[1]);
                nDfficulty = myFunctions.Functions.StringToInt(cols[3]);

                switch (scenarioTypeToLoad)  // Types
                {
                    // For AutoSave any scenario type is accepted. The other cases require the type
                    // stored in the file to match exactly.
                    case ScenarioTypeToLoad.AutoSave:
                        bTypeOfFile = true;
                        break;
                    case ScenarioTypeToLoad.SingleScenario:
                        bTypeOfFile = nScenarioType == ScenarioType.SingleScenario;
                        break;
                    case ScenarioTypeToLoad.CampaignScenario:
                        bTypeOfFile = nScenarioType == ScenarioType.CampaignScenario;
                        break;
                    case ScenarioTypeToLoad.TestScenario:
                        bTypeOfFile = nScenarioType == ScenarioType.TestScenario;
                        break;
                    case ScenarioTypeToLoad.TutorialScenario:
                        bTypeOfFile = nScenarioType == ScenarioType.TutorialScenario;
                        break;
                }
            }
            string sLocalLine = streamReader.ReadLine();
            streamReader.Close();

            // A blank second line leaves bT false, so the "Map Not Found" message is logged and
            // false is returned.
            if ("" != sLocalLine.Trim())
            {
                cols = sLocalLine.Split(';');
                if (cols[0] == "Scenario")
                {
                    _sScenarioName = cols[1];
                    sScenarioMapFileName = cols[3] + ".final";

                    sLocalFileName = myFunctions.Functions.MakePathToFinal(sScenarioMapFileName);

                    // Once the second line starts with "Scenario", bT ends up true on both
                    // branches, so the outcome then rests on the type check from the first line.
                    if (myFunctions.Functions.StringToBool(cols[17])) // bScenarioWithLookUpTable
                    {
                        bT = true;
                    }
                    else // Old style load from DiskContens
                    {
                        if (myFunctions.Functions.FileExists(sLocalFileName))
                        {
                            bT = true;
                        }

                        bT = true; // bei Auto Save erst mal nicht
                    }
                    nTurn = myFunctions.Functions.StringToInt(cols[4]);
                }
            }
        }
        if (!bT)
        {
            Debug.Log(sFileName + " ->  Map Not Found >" + sScenarioMapFileName + "<");
        }
        return bT && bTypeOfFile;
    }
}
