/*
 * Collects the settings for a new single scenario and hands them to
 * WorldScenarioEdit.StartCreateNewScenario: a name, a map, a date, the side to play, attack or
 * defend, the victory mode and the Allied nation. Init must run first, because it takes the
 * editor, the loader and the date dialog from PanelMainEditScenario and loads the list of existing
 * scenario names. The map and date dialogs receive this panel and can report back through
 * SetMapFileName and SetDate. Each change re-runs CheckRequirements, which enables OK only when
 * the name is non-empty and unused and a map is chosen.
 */
using Steamworks;
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PanelNewScenarioDialog : MonoBehaviour
{
    [Header("Panels")]
    public GameObject PanelSetDate;
    public GameObject PanelNoMapSelectedWarning;
    public GameObject PanelSides;

    // new scenario name
    private string m_sNewScenarioName;

    public TMP_InputField TMP_ScenarioNameInput;

    public TMP_Text TMP_MapName;
    private WorldScenarioEdit m_WorldScenarioEdit;

    public GameObject PanelWarningFileExists;
    public GameObject PanelWarningNoMapSelected;

    //Date
    [Header("Scenario Date")]
    public TMP_Text Text_Scenario_Date;
    private PanelSetDateDialog m_PanelSetDateDialog;

    /// <summary>
    /// Becomes true on the first SetDate and is never cleared, so later Init calls keep the date
    /// picked earlier instead of reloading the loader's date.
    /// </summary>
    private bool bHasSetDate = false;
    [HideInInspector]
    public int m_nYear, m_nMonth, m_nDay;

    public Button ButtonOK;

    public Slider SliderAttackDefend;
    public Slider SliderBreakThrough;

    public Slider SliderPlayAs;
    public TMP_Text Text_NotGermanNation;

    public Slider SliderNation_vs_Nation;

    public Sprite GermanSymbol;
    public Sprite AmericanSymbol;
    public Sprite RussianSymbol;

    public UnityEngine.UI.Image AxisVictoryPointSymbol;
    public UnityEngine.UI.Image AlliedVictoryPointSymbol;

    //Filename for the Map for the new scenario
    private string sMapFileName = "";


    /// <summary>
    /// Russian matches slider value 0 in SliderNation_vs_Nation_Changed.
    /// </summary>
    private Types.Nationality m_AlliedNation = Types.Nationality.Russian;

    private bool bAsGerman = false;
    private bool m_bDefend = false;

    /// <summary>
    /// Holds the enum default until SliderBreakThroughChanged or SliderAttackDefendChanged assigns
    /// it.
    /// </summary>
    private Types.FightForVictoryMode m_nFightForVictoryMode;

    private List<string> m_sAllScenarioFile = new List<string>();

    private ScenarioLoader ScenarioLoader;

    [HideInInspector]
    public PanelMainEditScenario m_PanelMainEditScenario;

    private bool bOnEdit = false;

    private Types.ScenarioTheater m_ScenarioTheater;

    /// <summary>
    /// Re-entry guard shared by the attack/defend and break-through handlers, because each one can
    /// set the other's slider. If a slider's change event runs the other handler, that nested call
    /// returns at once, and the handler that started it sets both fields itself.
    /// </summary>
    private bool bSliderChange = false;

    /// <summary>
    /// Sets bHasSetDate, refocuses the name field and re-runs CheckRequirements, so the OK state is
    /// current after any date change.
    /// </summary>
    public void SetDate(int nYear, int nMonth, int nDay)
    {
        m_nYear = nYear;
        m_nMonth = nMonth;
        m_nDay = nDay;

        Text_Scenario_Date.text = myFunctions.Functions.sGetDateString(m_nYear, m_nMonth, m_nDay);

        bHasSetDate = true;

        TextInput_SetActiv();
        CheckRequirements();
    }

    public void Gather(Localization Localization)
    {
        Localization.Gather(PanelNoMapSelectedWarning);
        Localization.Gather(PanelSetDate);
        Localization.Gather(PanelSides);
        Localization.Gather(gameObject);
    }

    //New Scenario Call with Mapname by Panel
    public void Init(PanelMainEditScenario _PanelMainEditScenario)
    {
        // OK stays disabled until CheckRequirements finds a valid name and a map.
        ButtonOK.interactable = false;
        // Reset to "" rather than null because CheckRequirements and bCheckName_Exists call Trim
        // on it.
        m_sNewScenarioName = "";
        m_PanelMainEditScenario = _PanelMainEditScenario;
        m_WorldScenarioEdit = m_PanelMainEditScenario.worldScenarioEdit;
        ScenarioLoader = m_WorldScenarioEdit.ScenarioLoader;
        // Paired with SetDialogOff in ButtonOKClick and ButtonCancelClick.
        m_WorldScenarioEdit.SetDialogOn();

        m_PanelSetDateDialog = m_PanelMainEditScenario.PanelSetDateDialog;

        m_PanelMainEditScenario.Localization.TranslateStandard(gameObject);

        // Only the first Init takes the date from ScenarioLoader. After that, bHasSetDate keeps
        // the user's last choice.
        if (!bHasSetDate)
            SetDate(ScenarioLoader.ScenarioYear, ScenarioLoader.ScenarioMonth, ScenarioLoader.ScenarioDay);

        TMP_MapName.text = "";
        TMP_ScenarioNameInput.text = "";
        // Slider value 0 means attack and fight for victory points, matching the slider handlers.
        SliderAttackDefend.value = 0;
        SliderBreakThrough.value = 0;
        TextInput_SetActiv();

        // The name list is rebuilt before CheckRequirements so the clash test sees the files on
        // disk now.
        GetScenarioList();

        CheckRequirements();
    }

    /// <summary>
    /// When the field already has text, the caret is moved to the end so new typing continues the
    /// name.
    /// </summary>
    private void TextInput_SetActiv()
    {
        TMP_ScenarioNameInput.ActivateInputField();
        if (TMP_ScenarioNameInput.text != "")
        {
            TMP_ScenarioNameInput.MoveToEndOfLine(false, true);
        }
    }

    // Input Field for new scenario name (on value changed)
    public void EditScenarioName()
    {
        // Writing the cleaned text back into the field can raise the value-changed event again.
        // The flag makes that nested call return, so cleaning runs once per edit.
        if (bOnEdit)
            return;

        bOnEdit = true;

        m_sNewScenarioName = TMP_ScenarioNameInput.text;
        m_sNewScenarioName = myFunctions.Functions.RemoveIllegalChars(m_sNewScenarioName);
        TMP_ScenarioNameInput.text = m_sNewScenarioName;

        bOnEdit = false;

        CheckRequirements();
    }

    public void SetMapFileName(string _sMapFileName)
    {
        sMapFileName = _sMapFileName;
        // ".final" is stripped only for display. sMapFileName keeps the extension for
        // ReadMapHeader and StartCreateNewScenario.
        TMP_MapName.text = sMapFileName.Replace(".final", "");

        TextInput_SetActiv();

        // The theater read from the map header drives the Africa rule in CheckRequirements and
        // SliderNation_vs_Nation_Changed.
        m_ScenarioTheater = ReadMapHeader(sMapFileName);

        CheckRequirements();
    }

    public void ButtonSetDateClick()
    {
        m_PanelSetDateDialog.gameObject.SetActive(true);
        // The panel is activated before Init so Init runs on a live object.
        m_PanelSetDateDialog.Init(this);
    }

    // Button OK
    public void ButtonOKClick()
    {
        //name
        m_sNewScenarioName = TMP_ScenarioNameInput.text;

        //date
        ScenarioLoader.SetDate(m_nYear, m_nMonth, m_nDay);

        // The stored name has no extension, so ".scen" is added below. ScenarioLoader already
        // holds the date before creation starts.
        gameObject.SetActive(false);
        m_WorldScenarioEdit.SetDialogOff();
        m_WorldScenarioEdit.StartCreateNewScenario(
            m_sNewScenarioName + ".scen", sMapFileName, Types.ScenarioType.SingleScenario, bAsGerman, m_bDefend, m_nFightForVictoryMode, m_AlliedNation, m_ScenarioTheater);
    }

    // Button Cancle
    public void ButtonCancelClick()
    {
        m_WorldScenarioEdit.SetDialogOff();
        gameObject.SetActive(false);
    }

    // Button Select Map
    public void ButtonSelectMapClick()
    {
        // The select-map dialog gets this panel and calls SetMapFileName on it from LoadMap.
        m_WorldScenarioEdit.panelMainEditScenario.PanelSelectMapDialog.gameObject.SetActive(true);
        m_WorldScenarioEdit.panelMainEditScenario.PanelSelectMapDialog.Init(this);
    }

    public void SliderPlayAsChanged()
    {
        // The cast truncates the slider value. 0 means the Allied side, and any other value means
        // German.
        if ((int)SliderPlayAs.value == 0)
        {
            bAsGerman = false;
        }
        else
        {
            bAsGerman = true;
        }
    }

    /// <summary>
    /// Defend and break-through exclude each other. For example, moving this slider to 1 while
    /// BreakThrough is 1 sets m_bDefend, puts BreakThrough back to 0 and sets the mode to
    /// FightForVP.
    /// </summary>
    public void SliderAttackDefendChanged()
    {
        if (bSliderChange)
        {
            return;
        }

        bSliderChange = true;

        if ((int)SliderAttackDefend.value == 0)
        {
            m_bDefend = false;
        }
        else
        {
            m_bDefend = true;

            if ((int)SliderBreakThrough.value == 1)
            {
                SliderBreakThrough.value = 0;
                m_nFightForVictoryMode = Types.FightForVictoryMode.FightForVP;
            }
        }

        bSliderChange = false;
    }

    /// <summary>
    /// The mirror of SliderAttackDefendChanged: choosing BreakThrough while AttackDefend is 1 puts
    /// it back to 0 and clears m_bDefend.
    /// </summary>
    public void SliderBreakThroughChanged()
    {
        if (bSliderChange)
        {
            return;
        }

        bSliderChange = true;

        if ((int)SliderBreakThrough.value == 0)
        {
            m_nFightForVictoryMode = Types.FightForVictoryMode.FightForVP;
        }
        else
        {
            m_nFightForVictoryMode = Types.FightForVictoryMode.BreakThrough;

            if (SliderAttackDefend.value == 1)
            {
                SliderAttackDefend.value = 0;
                m_bDefend = false;
            }
        }

        bSliderChange = false;
    }

    public void SliderNation_vs_Nation_Changed()
    {
        // In the Africa theater, Russian cannot be chosen. Value 0 is pushed to 1, so the branch
        // below selects American.
        if (m_ScenarioTheater == Types.ScenarioTheater.Africa && SliderNation_vs_Nation.value == 0)
            SliderNation_vs_Nation.value = 1;

        if ((int)SliderNation_vs_Nation.value == 0)
        {
            m_AlliedNation = Types.Nationality.Russian;
            Text_NotGermanNation.text = "Russian";
            AlliedVictoryPointSymbol.sprite = RussianSymbol;
        }
        else
        {
            m_AlliedNation = Types.Nationality.American;
            Text_NotGermanNation.text = "American";
            AlliedVictoryPointSymbol.sprite = AmericanSymbol;
        }
    }

    // Check if Button OK can be enabled
    public void CheckRequirements()
    {
        // Sets the OK button and two warning panels from three tests: name unused, name non-empty
        // and map chosen.
        bool bCheck = true;

        if (bCheckName_Exists(m_sNewScenarioName))
        {
            PanelWarningFileExists.SetActive(true);
            bCheck = false;
        }
        else
        {
            PanelWarningFileExists.SetActive(false);
        }

        // bCheckName_Exists returns true for an empty name, which would show the file-exists
        // warning. This block hides it again, so an empty field only disables OK.
        if (m_sNewScenarioName.Trim() == "")
        {
            bCheck = false;
            PanelWarningFileExists.SetActive(false);
        }

        if (sMapFileName.Trim() == "")
        {
            bCheck = false;
            PanelWarningNoMapSelected.SetActive(true);
        }
        else
        {
            PanelWarningNoMapSelected.SetActive(false);
        }

        // Re-applies the Africa rule after a map change. If the slider's change event is wired to
        // SliderNation_vs_Nation_Changed, the nation and symbol update too.
        if (m_ScenarioTheater == Types.ScenarioTheater.Africa && SliderNation_vs_Nation.value == 0)
            SliderNation_vs_Nation.value = 1;

        ButtonOK.interactable = bCheck;
    }

    //collects all scenario file names
    private void GetScenarioList()
    {
        // Cleared first so repeated Init calls don't pile up names. Names from all three folders
        // go into one list with ".scen" removed, and duplicates are kept.
        m_sAllScenarioFile.Clear();

        var info = new DirectoryInfo(myFunctions.Functions.MakePathToScenario(Types.ScenarioTypeToLoad.SingleScenario));
        var fileInfo = info.GetFiles("*.scen");
        foreach (FileInfo file in fileInfo)
        {
            m_sAllScenarioFile.Add(file.Name.Replace(".scen", ""));
        }

        info = new DirectoryInfo(myFunctions.Functions.MakePathToScenario(Types.ScenarioTypeToLoad.TestScenario));
        fileInfo = info.GetFiles("*.scen");
        foreach (FileInfo file in fileInfo)
        {
            m_sAllScenarioFile.Add(file.Name.Replace(".scen", ""));
        }

        info = new DirectoryInfo(myFunctions.Functions.MakePathToScenario(Types.ScenarioTypeToLoad.CampaignScenario));
        fileInfo = info.GetFiles("*.scen");
        foreach (FileInfo file in fileInfo)
        {
            m_sAllScenarioFile.Add(file.Name.Replace(".scen", ""));
        }
    }

    // lokks if a files with the same name allready exists
    private bool bCheckName_Exists(string sName)
    {
        // An empty or blank name counts as taken, so it can never pass.
        if (sName.Trim() == "")
        {
            return true;
        }

        foreach (String sFile in m_sAllScenarioFile)
        {
            // Exact, case-sensitive match of the trimmed input against the stored names. For
            // example, "Test " matches a file "Test.scen".
            if (sFile == sName.Trim())
            {
                return true;
            }
        }

        //from resources
        if (myFunctions.Functions.bIsResourceScenario(sName))
        {
            return true;
        }

        return false;
    }

    //Reads the Header of the Map file and sets the theater
    private Types.ScenarioTheater ReadMapHeader(string _sMapFileName)
    {
        // Used when the header line has 14 or fewer ';'-separated fields.
        Types.ScenarioTheater theater = Types.ScenarioTheater.European;

        //Teilstücke aus der Datei holen
        StreamReader reader = new StreamReader(myFunctions.Functions.MakePathToFinal(_sMapFileName));

        if (reader is not null)
        {
            string sLine = reader.ReadLine();

            reader.Close();

            // Only the first line of the map file is read. Field index 13 of that line names the
            // theater.
            string[] asParts = sLine.Split(';');

            //get Theater
            if (asParts.Length > 13)
            {
                theater = myFunctions.Functions.StringToScenarioTheater(asParts[13]);
            }
        }

        return theater;
    }
}
