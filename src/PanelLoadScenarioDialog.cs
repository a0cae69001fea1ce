/*
 * A Unity dialog for browsing scenario or campaign files on disk, previewing the selected one and
 * handing it to the game or the scenario editor to load. One of the three Init methods first sets
 * the mode flags (editor, main menu with optional autosave, or in-game exit). For the first two
 * modes, SliderScenarioTypeChanged then rebuilds the list of toggles from the files found.
 * SetFileName receives a chosen file name and fills the preview through ShowScenarioContent, and
 * LoadScenario passes that name on to World or WorldScenarioEdit. The methods share
 * m_sFileNameToLoad, m_ScenarioTypeToLoad and the two lists of spawned UI objects, which are
 * destroyed before every rebuild.
 */
using myFunctions;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using Cinemachine;
using TMPro;
using UnityEngine.UI;

public class PanelLoadScenarioDialog : MonoBehaviour, IFileNameReceiver
{

    /// <summary>
    /// Objects whose game objects Gather passes to Localization.Gather; when the list is empty
    /// Gather only logs a message.
    /// </summary>
    public List<TMP_Text> aText;

    /// <summary>
    /// Records which Init opened the dialog; Update uses it to choose what Escape does, and the
    /// first member is the field's default until an Init runs, in which case Escape does nothing.
    /// </summary>
    enum PanelLoadScenarioDialogType
    {
        undefinde,
        ScenarioEdit,
        MainMenue,
        Ingame

    }

    [Header("Loader")]
    public CampaignLoader CampaignLoader;
    /// <summary>
    /// Loader owned by the dialog and used to read scenarios for the preview; actual loading in
    /// LoadScenario goes through the world's loaders instead.
    /// </summary>
    public ScenarioLoader ScenarioLoader;

    /// <summary>
    /// Set by each Init and read only by Update.
    /// </summary>
    PanelLoadScenarioDialogType panelLoadScenarioDialogType;

    [Header("Slider")]
    public Slider SliderScenarioType;

    [Header("Content")]
    public Image ScenarioImage;
    public GameObject PanelScenario; // ist von Beginn an nicht sichtbar und wird erst eingeblendet
    public GameObject PanelPlayer;
    public GameObject PanelAI;
    public TMP_Text TMP_LoadScenario; // Box ist nicht sichtbar wenn Campain Scenarios
    public TMP_Text TMP_LoadCampaign;// Box ist nicht sichtbar wenn nicht Campaign Scenarios eingeblendet

    [Header("Prefab")]
    public PanelScenarioEntry PanelScenarioEntryPrefab;


    [Header("Preview")]

    public GetPicture GetPicture;
    public PreviewUnit PreviewVehicle;
    public PreviewUnit PreviewInfantry;
    public PreviewUnit PreviewSW;

    [Header("TMP Text")]
    public TMP_Text TMP_Scenario_Name;
    public TMP_Text TMP_Scenario_Author;
    public TMP_Text TMP_Scenario_Date_Location;
    public TMP_Text TMP_Scenario_Description;
    public TMP_Text TMP_AI_Nation;
    public TMP_Text TMP_Player_Nation;
    public TMP_Text TMP_AI_Values;
    public TMP_Text TMP_Player_Values;
    public TMP_Text TMP_LoadButtonText;
    public TMP_Text TMP_CancelButtonText;

    [Header("RectTransform")]
    public RectTransform Player_Panel_Vehicle;
    public RectTransform Player_Panel_Infantry;
    public RectTransform AI_Panel_Vehicle;
    public RectTransform AI_Panel_Infantry;
    /// <summary>
    /// Parent for the PanelScenarioEntry cards that ShowScenarioContent creates for a campaign's
    /// scenarios.
    /// </summary>
    public RectTransform PanelScenarioCardContent;

    [Header("GUI")]
    public TextScrollContentToggle TextScrollContentTogglePrefab;
    public RectTransform Content;
    public ToggleGroup ToggleGroup;

    /// <summary>
    /// Bare file name of the current selection, not a full path. Init and list rebuilds reset it to
    /// "", and LoadScenario and ButtonDeleteClick use whatever it holds.
    /// </summary>
    private string m_sFileNameToLoad;
    private bool m_bIsScenarioEdit;
    /// <summary>
    /// When true, listing, checking and deleting all work in the AutoSave streaming-assets folder
    /// instead of the folder for the scenario type.
    /// </summary>
    private bool m_bFromAutoSave;
    /// <summary>
    /// True while an Init runs, so SliderScenarioTypeChanged ignores any call that arrives while
    /// Init assigns the slider value; Init then clears it and calls the rebuild once itself.
    /// </summary>
    private bool bInit = true;

    /// <summary>
    /// Toggles spawned for the file list; DestroyToggles destroys them and empties this list.
    /// </summary>
    List<TextScrollContentToggle> aTextScrollContentToggleList = new List<TextScrollContentToggle>();
    /// <summary>
    /// Campaign scenario cards spawned by ShowScenarioContent; RemoveAllEntries destroys them and
    /// empties this list.
    /// </summary>
    List<PanelScenarioEntry> aPanelScenarioEntries = new List<PanelScenarioEntry>();

    [Header("Buttons")]
    public Button ButtonOk;
    public Button ButtonDelete;
    private WorldScenarioEdit WorldScenarioEdit;
    private World world;
    /// <summary>
    /// True only after the editor Init; when false, ListScenariosWithMapAndLOS drops scenarios
    /// flagged as continuations.
    /// </summary>
    private bool m_bWithbIsContinuation;
    /// <summary>
    /// Its integer value doubles as the slider value through int casts, so the slider's
    /// whole-number range has to line up with the enum's values.
    /// </summary>
    private Types.ScenarioTypeToLoad m_ScenarioTypeToLoad;
    private Localization m_localization;
    /// <summary>
    /// These three texts are reset at the start of each listing, filled by AddNationalityScenario
    /// and read only by DebugScenarios.
    /// </summary>
    private string sGermanScenarios;
    private string sAmericanScenarios;
    private string sRussianScenarios;

    /// <summary>
    /// Stores the chosen name and enables OK. Delete becomes usable only in autosave mode, then the
    /// preview is redrawn for the current scenario type.
    /// </summary>
    public void SetFileName(string _sFileName)
    {
        m_sFileNameToLoad = _sFileName;
        ButtonOk.interactable = true;
        if (m_bFromAutoSave)
            ButtonDelete.interactable = true;

        ShowScenarioContent(m_ScenarioTypeToLoad);
    }

    /// <summary>
    /// Deletes the selected autosave file if it exists, then rebuilds the list, which also disables
    /// both buttons again.
    /// </summary>
    public void ButtonDeleteClick()
    {
        string sPath = Functions.getStreamingAssetsPath("AutoSave");
        // The file name is appended directly to the folder string; no separator is inserted here.
        sPath += m_sFileNameToLoad;
        Debug.Log(sPath);
        if (Functions.FileExists(sPath))
        {
            Debug.Log("Delete File " + sPath);
            File.Delete(sPath);
        }
        else
        {
            Debug.Log("File Not Exists on Delete " + sPath);
        }
        // read file list again
        SliderScenarioTypeChanged();
    }

    /// <summary>
    /// Fills the preview panel for m_sFileNameToLoad. A campaign is loaded into the dialog's own
    /// CampaignLoader and gets one card per contained scenario. Any other type is read by the
    /// dialog's ScenarioLoader and shown as translated texts, nations, side values, unit previews
    /// and a picture.
    /// </summary>
    private void ShowScenarioContent(Types.ScenarioTypeToLoad _scenarioTypeToLoad)
    {
        PanelScenario.SetActive(true);
        // Always true at this point; it is only passed on to LoadScenarioFromFile.
        bool bAccepted = true;


        // Before a workshop scenario is read, the dialog's loader takes over the installed folder
        // from the world's loader.
        if (_scenarioTypeToLoad == Types.ScenarioTypeToLoad.Workshop)
        {
            ScenarioLoader.sInstalledLocalFolder = world.ScenarioLoader.sInstalledLocalFolder;
        }
        // Clears the cards of an earlier campaign preview in both branches, so a scenario preview
        // never shows stale cards.
        RemoveAllEntries();
        if (_scenarioTypeToLoad == Types.ScenarioTypeToLoad.CampaignScenario)
        {
            CampaignLoader.LoadCampaignFromFile(m_sFileNameToLoad);
            TMP_Scenario_Name.text = CampaignLoader.sCampaignName;
            TMP_Scenario_Date_Location.text = "";
            TMP_Scenario_Description.text = CampaignLoader.sCampaignDescription;

            print(CampaignLoader.sCampaignName + " include " + CampaignLoader.aScenarios.Count);
            int nCount = 0;
            foreach (Types.ScenarioDescription s in CampaignLoader.aScenarios)
            {
                nCount++;
                print(s.sScenarioName);
                PanelScenarioEntry p = Instantiate(PanelScenarioEntryPrefab);
                p.transform.SetParent(PanelScenarioCardContent, false);
                p.SetScenarioDescription(this, s);
                aPanelScenarioEntries.Add(p);
            }
            // The campaign picture is looked up by the name of its first scenario, not by the
            // campaign name.
            LoadPNG(CampaignLoader.sGetFirstScenarioName());
        }
        else
        {
            // Fetched lazily because InitFromExitDuringGame reaches this method without calling
            // SetLocalization.
            if (m_localization == null)
            {
                SetLocalization();
            }

            ScenarioLoader.LoadScenarioFromFile(m_sFileNameToLoad, null, m_bFromAutoSave, null, false, bAccepted, _scenarioTypeToLoad, ScenarioLoader.bFromResource, null);

            string strScenarioDescriptionText = "";
            string strOOB_Text = "";
            string strTeam_Text = "";
            // Fills three strings by ref from the loaded scenario; only the description is shown
            // here.
            ScenarioLoader.TranslateScenarioFileTexts(m_localization, ScenarioLoader.sScenarioName, ref strScenarioDescriptionText, ref strOOB_Text, ref strTeam_Text);


            TMP_Scenario_Name.text = ScenarioLoader.sScenarioName;
            TMP_Scenario_Description.text = strScenarioDescriptionText;
            TMP_Scenario_Date_Location.text = ScenarioLoader.sGetDate();
            TMP_Scenario_Author.text = ScenarioLoader.sGetAuthor();

            // The label is the nation symbol, a space, the enum name and " (Player)"; the AI label
            // below uses the same form without the suffix.
            TMP_Player_Nation.text = myFunctions.Functions.sGetNatinalitySymbol(ScenarioLoader.HumanPlayerNation) + " " + ScenarioLoader.HumanPlayerNation.ToString() + " (Player)";
            TMP_AI_Nation.text = myFunctions.Functions.sGetNatinalitySymbol(ScenarioLoader.CPU_PlayerNation) + " " + ScenarioLoader.CPU_PlayerNation.ToString();

            ScenarioLoader.SetPlayerValuesForInLoad(ref TMP_Player_Values, ref TMP_AI_Values);

            // Builds the unit previews for both sides into the four panels; the loader's
            // bPlayAsAxisFraction is passed along for the side assignment.
            ScenarioLoader.CreatePreviewScenario(this.world, Player_Panel_Vehicle, Player_Panel_Infantry, AI_Panel_Vehicle, AI_Panel_Infantry, GetPicture, PreviewVehicle, PreviewInfantry, PreviewSW, ScenarioLoader.bPlayAsAxisFraction);
            LoadPNG(ScenarioLoader.sScenarioName);
        }
    }

    /// <summary>
    /// Clears the spawned UI, then starts loading. A campaign is loaded into the world's
    /// CampaignLoader, started, and its first scenario file is loaded as a SingleScenario with
    /// autosave off. Otherwise the selected file goes to the editor or to the world together with
    /// the autosave flag. Only editor mode hides the dialog here.
    /// </summary>
    public void LoadScenario()
    {
        DestroyToggles();
        RemoveAllEntries();
        if (m_ScenarioTypeToLoad == Types.ScenarioTypeToLoad.CampaignScenario)
        {
            world.CampaignLoader.LoadCampaignFromFile(m_sFileNameToLoad);
            world.CampaignLoader.StartCampaign();
            string sFileName = world.CampaignLoader.sGetFirstScenarioFileName();

            world.StartLoadingTheScenario(sFileName, false, Types.LoadScenarioDialogType.Load_Scenario, Types.ScenarioTypeToLoad.SingleScenario, false, false);
        }
        else
        {
            if (m_bIsScenarioEdit)
            {
                WorldScenarioEdit.StartLoadingTheScenario(m_sFileNameToLoad, m_ScenarioTypeToLoad);
            }
            else
            {

                world.StartLoadingTheScenario(m_sFileNameToLoad, m_bFromAutoSave, Types.LoadScenarioDialogType.Load_Scenario, m_ScenarioTypeToLoad, false, false);
            }
        }
        if (m_bIsScenarioEdit)
            this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Uses the editor's world in editor mode and the game world otherwise, matching whichever
    /// reference the active Init stored.
    /// </summary>
    private void SetLocalization()
    {
        if (m_bIsScenarioEdit)
        {
            m_localization = WorldScenarioEdit.World.Localization;
        }
        else
        {
            m_localization = world.Localization;
        }
    }
    /// <summary>
    /// Passes each text object in aText to the given Localization for gathering.
    /// </summary>
    public void Gather(Localization Localization)
    {
        if (aText.Count > 0)
            foreach (TMP_Text t in aText)
                Localization.Gather(t.gameObject);
        else
            Debug.Log("Not implemented or aText Empty " + this.name);
    }
    /// <summary>
    /// Editor-mode setup. The delete button is hidden and continuation scenarios are included. The
    /// order matters: state and slider value are set while bInit is true, the list is then built
    /// once explicitly, and the localization is set last.
    /// </summary>
    public void Init(WorldScenarioEdit _WorldScenarioEdit)
    {
        bInit = true;
        panelLoadScenarioDialogType = PanelLoadScenarioDialogType.ScenarioEdit;
        PanelScenario.SetActive(false);
        m_bIsScenarioEdit = true;
        ButtonOk.interactable = false;
        ButtonDelete.gameObject.SetActive(false);
        m_bWithbIsContinuation = true;
        this.m_sFileNameToLoad = "";
        WorldScenarioEdit = _WorldScenarioEdit;
        WorldScenarioEdit.panelMainEditScenario.Localization.TranslateStandard(this.gameObject);

        m_ScenarioTypeToLoad = Types.ScenarioTypeToLoad.SingleScenario;
        SliderScenarioType.value = (int)m_ScenarioTypeToLoad;
        bInit = false;

        SliderScenarioTypeChanged();

        SetLocalization();
    }
    /// <summary>
    /// Main-menu setup. The delete button is shown only for autosaves and stays disabled until
    /// SetFileName receives a file. The list is then built once the slider value is set.
    /// </summary>
    public void Init(World _World, bool _bFromAutoSave)
    {
        bInit = true;
        panelLoadScenarioDialogType =  PanelLoadScenarioDialogType.MainMenue;
        PanelScenario.SetActive(false);
        m_bWithbIsContinuation = false;
        m_bFromAutoSave = _bFromAutoSave;
        ButtonDelete.gameObject.SetActive(m_bFromAutoSave);
        ButtonDelete.interactable = false;
        m_bIsScenarioEdit = false;
        ButtonOk.interactable = false;
        this.m_sFileNameToLoad = "";
        world = _World;
        world.Localization.TranslateStandard(this.gameObject);
        m_ScenarioTypeToLoad = Types.ScenarioTypeToLoad.SingleScenario;
        SliderScenarioType.value = (int)m_ScenarioTypeToLoad;

        bInit = false;

        SliderScenarioTypeChanged();

        SetLocalization();
    }
    /// <summary>
    /// Opens the dialog over a running game. No file list is built; the named scenario is previewed
    /// directly, using the type that the world's loader last loaded. The buttons' states are left
    /// unchanged.
    /// </summary>
    public void InitFromExitDuringGame(World _World, string _sScenario)
    {
        bInit = true;
        panelLoadScenarioDialogType = PanelLoadScenarioDialogType.Ingame;
        PanelScenario.SetActive(false);
        m_bWithbIsContinuation = false;
        m_bFromAutoSave = false;
        m_bIsScenarioEdit = false;
        this.m_sFileNameToLoad = _sScenario;
        world = _World;
        world.Localization.TranslateStandard(this.gameObject);
        ShowScenarioContent(world.ScenarioLoader.m_scenarioTypeToLoad);
        bInit = false;

    }

    /// <summary>
    /// On Escape key release, an in-game dialog resumes the game and the editor or main-menu dialog
    /// cancels; before any Init nothing happens.
    /// </summary>
    private void Update()
    {
        if (this.gameObject.activeSelf)
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                switch (panelLoadScenarioDialogType)
                {
                    case PanelLoadScenarioDialogType.Ingame:
                        this.ButtonContinue();
                        break;
                    case PanelLoadScenarioDialogType.ScenarioEdit:
                        this.ButtonCancle();
                        break;
                    case PanelLoadScenarioDialogType.MainMenue:
                        this.ButtonCancle();
                        break;
                    default:
                        break;

                }
            }
        }
    }


    /// <summary>
    /// Rebuilds the file list for the type the slider now shows, and does nothing while an Init is
    /// running. It disables both buttons, destroys old toggles and cards, and hides the preview.
    /// Tutorials get no list in this branch, campaigns are listed only outside the editor, and
    /// every other type goes through ListScenariosWithMapAndLOS.
    /// </summary>
    public void SliderScenarioTypeChanged()
    {
        if (!bInit)
        {
            ButtonDelete.interactable = false;
            ButtonOk.interactable = false;
            DestroyToggles();
            RemoveAllEntries();
            // The float slider value is truncated to int and cast to the enum; for example, a
            // value of 2 selects the member whose underlying value is 2.
            m_ScenarioTypeToLoad = (Types.ScenarioTypeToLoad)(int)SliderScenarioType.value;
            PanelScenario.SetActive(false);

            if (m_ScenarioTypeToLoad == Types.ScenarioTypeToLoad.TutorialScenario)
            {

            }
            else if (m_ScenarioTypeToLoad == Types.ScenarioTypeToLoad.CampaignScenario)
            {
                if (!m_bIsScenarioEdit)
                {
                    TMP_LoadScenario.gameObject.SetActive(false);
                    TMP_LoadCampaign.gameObject.SetActive(true);
                }
                // Campaign previews have no player or AI panels, so they are hidden for this type
                // and shown again in the scenario branch.
                PanelPlayer.SetActive(false);
                PanelAI.SetActive(false);
                if (!m_bIsScenarioEdit)
                {
                    // read list of campaign files
                    List<Types.ScenarioDescription> listPreliminary = ListCampaigns();
                    m_sFileNameToLoad = "";
                    foreach (Types.ScenarioDescription se in listPreliminary)
                    {
                        TextScrollContentToggle t = Instantiate(TextScrollContentTogglePrefab);
                        t.Init(this, ToggleGroup, se);
                        t.transform.SetParent(Content.transform, false);
                        aTextScrollContentToggleList.Add(t);
                    }
                }

            }
            else
            {
                if (!m_bIsScenarioEdit)
                {

                    TMP_LoadScenario.gameObject.SetActive(true);
                    TMP_LoadCampaign.gameObject.SetActive(false);
                    // Outside the editor, switching to scenarios empties the dialog's campaign
                    // loader, which a campaign listing or preview may have filled.
                    CampaignLoader.Clear();
                }
                PanelPlayer.SetActive(true);
                PanelAI.SetActive(true);

                // read list of scenario files
                List<Types.ScenarioDescription> listPreliminary = ListScenariosWithMapAndLOS(m_ScenarioTypeToLoad, m_bWithbIsContinuation);
                m_sFileNameToLoad = "";
                foreach (Types.ScenarioDescription se in listPreliminary)
                {
                    TextScrollContentToggle t = Instantiate(TextScrollContentTogglePrefab);
                    t.Init(this, ToggleGroup, se);
                    t.transform.SetParent(Content.transform, false);
                    aTextScrollContentToggleList.Add(t);
                }
            }
        }
    }
    /// <summary>
    /// Read all ScenarioDescription with Infos for Sorting
    /// </summary>
    public List<Types.ScenarioDescription> ListScenariosWithMapAndLOS(Types.ScenarioTypeToLoad scenarioTypeToLoad, bool _bWithContinuation)
    {
        List<Types.ScenarioDescription> listPreliminary = new List<Types.ScenarioDescription>();
        sGermanScenarios = "";
        sAmericanScenarios = "";
        sRussianScenarios = "";
        string sPath = "";
        // Autosaves share one folder for all types, so the type argument only takes effect later,
        // in the per-file check.
        if (m_bFromAutoSave)
        {
            sPath = myFunctions.Functions.getStreamingAssetsPath("AutoSave");
        }
        else
        {
            sPath = Functions.MakePathToScenario(scenarioTypeToLoad);
        }

        DirectoryInfo dirInfo = new DirectoryInfo(sPath);
        // Declared once and passed by ref for every file, so each holds whatever the most recent
        // check wrote into it.
        Types.ScenarioType nScenarioType = Types.ScenarioType.TestScenario;
        int nDfficulty = 0;
        bool bIsContinuation = false;
        int nTurn = 0;
        string sScenarioName = "";
        string sMapFileName = "";
        string sAttackDefend = "";
        Types.Nationality nat = Types.Nationality.Undefined;

        if (m_bFromAutoSave)
        {

            // Sorted by creation time from oldest to newest; the Reverse below makes the newest
            // save come first.
            foreach (FileInfo file in ((from p in dirInfo.GetFiles("*.scen") orderby p.CreationTime select p)).ToArray<FileInfo>())
            {
                // check if Map and LOS File is there
                if (CheckMapandLOSfiles(file.Name, scenarioTypeToLoad, ref nScenarioType, ref nDfficulty, ref bIsContinuation, ref nTurn, ref sScenarioName, ref nat, ref sMapFileName, ref sAttackDefend))
                {
                    Types.ScenarioDescription s = new Types.ScenarioDescription();
                    s.CreationDateTime = file.CreationTime;
                    s.sFileName = file.Name;
                    s.sMapFileName = sMapFileName;
                    s.ScenarioType = nScenarioType;
                    s.nDifficulty = nDfficulty;
                    s.sScenarioName = sScenarioName;
                    s.sAttackDefend = sAttackDefend;
                    s.nTurn = nTurn;
                    s.bFromAutoSave = m_bFromAutoSave;
                    listPreliminary.Add(s);
                }
            }
            listPreliminary.Reverse();

            // Collects the distinct scenario names in order of first appearance, which after the
            // reverse means the order of each name's newest save.
            List<string> sNames = new List<string>();
            // create a List of all scenario Names
            foreach (Types.ScenarioDescription s in listPreliminary)
            {
                if (!sNames.Contains(s.sScenarioName))
                {
                    sNames.Add(s.sScenarioName);
                }
            }
            //compare the Scenario with the sNames index +  turn 
            foreach (Types.ScenarioDescription s in listPreliminary)
            {
                for (int i = 0; i < sNames.Count; i++)
                {
                    if (s.sScenarioName == sNames[i])
                    {
                        // The key is the name's index times 100 plus the turn. With names [A, B],
                        // B at turn 7 gets 107; turns of 100 or more would run into the next
                        // name's range.
                        s.nCompare = i * 100 + s.nTurn;
                    }
                }
            }

            // Every entry has its key assigned before the list is sorted.
            listPreliminary.Sort();
        }
        else
        {
            if (scenarioTypeToLoad == Types.ScenarioTypeToLoad.TutorialScenario)
            {
                Debug.Log("Tutorials");
            }
            foreach (FileInfo file in dirInfo.GetFiles("*.scen"))
            {
                // check if Map and LOS File is there
                if (CheckMapandLOSfiles(file.Name, scenarioTypeToLoad, ref nScenarioType, ref nDfficulty, ref bIsContinuation, ref nTurn, ref sScenarioName, ref nat, ref sMapFileName, ref sAttackDefend))
                {
                    Types.ScenarioDescription s = new Types.ScenarioDescription();
                    s.CreationDateTime = file.CreationTime;
                    s.sFileName = file.Name;
                    s.sMapFileName = sMapFileName;
                    s.ScenarioType = nScenarioType;
                    s.nDifficulty = nDfficulty;
                    s.sScenarioName = sScenarioName;
                    s.sAttackDefend = sAttackDefend;
                    s.nTurn = nTurn;
                    s.bFromAutoSave = m_bFromAutoSave;

                    // Records the nationality for every accepted file, including continuations
                    // that the filter below may leave out of the list.
                    AddNationalityScenario(nat, s);


                    // Editor mode lists every accepted scenario; other modes skip those whose
                    // header marks them as continuations.
                    if (m_bWithbIsContinuation)
                    {
                        listPreliminary.Add(s);
                    }
                    else
                    {
                        if (!bIsContinuation)
                        {
                            listPreliminary.Add(s);
                        }
                    }
                }
            }
        }
        DebugScenarios();
        return listPreliminary;
    }



    /// <summary>
    /// Reads a scenario file's header and reports its type, difficulty, continuation flag, name,
    /// map file, attack or defend side and nationality through the ref parameters. It returns true
    /// only when the header type matches the requested type and the map's final data counts as
    /// available. Workshop always returns false.
    /// </summary>
    public bool CheckMapandLOSfiles(string sFileName, Types.ScenarioTypeToLoad scenarioTypeToLoad, ref Types.ScenarioType nScenarioType, ref int nDfficulty, ref bool bIsContinuation, ref int nTurn, ref string _sScenarioName, ref Types.Nationality nat, ref string _sMapFileName, ref string _sAttackDefend)
    {
        string sFilename;
        if (m_bFromAutoSave)
        {
            sFilename = Functions.MakePathToScenario("AutoSave", sFileName);
        }
        else
        {
            sFilename = Functions.MakePathToScenario( scenarioTypeToLoad, sFileName, null);
        }
        // A missing file is logged as an error and rejected before any ref value is touched.
        if (!Functions.FileExists(sFilename))
        {
            Debug.LogError("File not exsists " + sFilename);
            return false;
        }
        StreamReader t = new StreamReader(sFilename);
        bool bNeededFilesAvailable = false;
        bool bScenarioTypeCorrect = false;
        bool bIsFinalMap = false;
        // Cleared for every file, so a rejected file never carries over the previous map name.
        _sMapFileName = "";
        if (t != null)
        {
            string line = t.ReadLine();
            string[] parameter = line.Split(';');
            // The optional header line holds the type in field 1, difficulty in 3 and continuation
            // in 4. Without it, the first line is parsed as the scenario line and the type check
            // stays false, so the file is rejected.
            if (parameter[0] == "File")
            {
                nScenarioType = (Types.ScenarioType)Functions.StringToInt(parameter[1]);
                nDfficulty = Functions.StringToInt(parameter[3]);
                // bContinuation
                bIsContinuation = Functions.StringToBool(parameter[4]);
                switch (scenarioTypeToLoad)
                {
                    case Types.ScenarioTypeToLoad.Workshop:
                        bScenarioTypeCorrect = false;
                    break;
                    case Types.ScenarioTypeToLoad.SingleScenario:
                        bScenarioTypeCorrect = (nScenarioType == Types.ScenarioType.SingleScenario);
                        break;
                    case Types.ScenarioTypeToLoad.CampaignScenario:
                        bScenarioTypeCorrect = (nScenarioType == Types.ScenarioType.CampaignScenario);
                        break;
                    case Types.ScenarioTypeToLoad.TestScenario:
                        bScenarioTypeCorrect = (nScenarioType == Types.ScenarioType.TestScenario);
                        break;
                    case Types.ScenarioTypeToLoad.TutorialScenario:
                        bScenarioTypeCorrect = (nScenarioType == Types.ScenarioType.TutorialScenario);
                        break;
                }
                line = t.ReadLine();
            }

            // A blank scenario line leaves the name, map and side untouched and makes the result
            // false.
            if ("" != line.Trim())
            {
                parameter = line.Split(';');
                _sScenarioName = parameter[1];
                // The scenario line holds the name in field 1, the map file in field 3, the defend
                // flag in 8, an optional folder in 16 and the final-map flag in 17.
                _sMapFileName = parameter[3];
                if (Functions.StringToBool(parameter[8]))
                {
                    _sAttackDefend = "Defend";
                }
                else
                {
                    _sAttackDefend = "Attack";
                }
                string file;
                // A folder value longer than one character is used as the directory of
                // <map>.final; otherwise the default final path is built.
                if (parameter[16].Length > 1)
                {
                    file = parameter[16] + Functions.sGetFolderSeperator() + _sMapFileName + ".final";
                }
                else
                {
                    file = Functions.MakePathToFinal(_sMapFileName + ".final");
                }
                bIsFinalMap = Functions.StringToBool(parameter[17]);
                // When the scenario itself flags a final map, the result counts as available
                // without checking for the .final file.
                if (bIsFinalMap)
                {
                    bNeededFilesAvailable = true;
                }
                else if (Functions.FileExists(file))
                {
                    bNeededFilesAvailable = true;
                    if (!m_bIsScenarioEdit)
                    {
                        if (!m_bFromAutoSave)
                        {
                            bool Readable = false;
                            string sDebugName = "";
                            world.MapLoader.ReadHeader(_sMapFileName, ref Readable, ref sDebugName);
                            if (Readable)
                            {
                                bNeededFilesAvailable = false;
                            }
                        }

                    }
                }
            }

            // Skips one line and keeps the next, which holds the nationality data.
            line = t.ReadLine();
            line = t.ReadLine();


            t.Close();

            string[] parameters;
            parameters = line.Split(';');
            // Field 9 decides whether the nationality is read from field 4 or field 8.
            if (Functions.StringToBool(parameters[9]))
            {
                nat = myFunctions.Functions.StringToNationality(parameters[4]);
            }
            else
            {
                nat = myFunctions.Functions.StringToNationality(parameters[8]);
            }
        }
        return bNeededFilesAvailable && bScenarioTypeCorrect;
    }


    /// <summary>
    /// Lists *.camp files, oldest first. Each file is loaded through ReadCampaignFile, so the
    /// dialog's CampaignLoader afterwards holds the last campaign read. The shown name is the file
    /// name with ".camp" removed.
    /// </summary>
    public List<Types.ScenarioDescription> ListCampaigns()
    {
        List<Types.ScenarioDescription> listPreliminary = new List<Types.ScenarioDescription>();
        string sPath = Functions.MakePathToCampaign();

        string _sAuthor = "";
        string _sCampaignDescription = "";
        DirectoryInfo dirInfo = new DirectoryInfo(sPath);

        foreach (FileInfo file in ((from p in dirInfo.GetFiles("*.camp") orderby p.CreationTime select p)).ToArray<FileInfo>())
        {
            if (ReadCampaignFile(file.Name, ref _sAuthor, ref _sCampaignDescription))
            {
                Types.ScenarioDescription s = new Types.ScenarioDescription();
                s.CreationDateTime = file.CreationTime;
                s.sFileName = file.Name;
                s.sScenarioName = file.Name.Replace(".camp", "");
                s.sCampaignDescription = _sCampaignDescription;
                listPreliminary.Add(s);
            }
        }
        return listPreliminary;
    }


    /// <summary>
    /// A campaign counts as valid when the file exists and the dialog's CampaignLoader reports that
    /// it loaded; description and author are copied out of the loader.
    /// </summary>
    private bool ReadCampaignFile(string _sFilenName, ref string _sAuthor, ref string _sCampaignDescription)
    {
        string sFilename;
        sFilename = Functions.MakePathToCampaign(_sFilenName);
        if (!Functions.FileExists(sFilename))
        {
            Debug.LogError("File not exsists " + sFilename);
            return false;
        }

        CampaignLoader.LoadCampaignFromFile(_sFilenName);

        _sCampaignDescription = CampaignLoader.sCampaignDescription;
        _sAuthor = CampaignLoader.sGetAuthor();
        return CampaignLoader.bHasCampaignLoaded;

    }

    public void ButtonAllClick()
    {
    }

    /// <summary>
    /// Each of these buttons only moves the slider; the list is rebuilt through
    /// SliderScenarioTypeChanged, which reads the type back from the slider value.
    /// </summary>
    public void ButtonTestScenarioClick()
    {
        m_ScenarioTypeToLoad = Types.ScenarioTypeToLoad.TestScenario;
        SliderScenarioType.value = (int)m_ScenarioTypeToLoad;
    }

    public void ButtonSingleScenarioClick()
    {
        m_ScenarioTypeToLoad = Types.ScenarioTypeToLoad.SingleScenario;
        SliderScenarioType.value = (int)m_ScenarioTypeToLoad;
    }

    public void ButtonTutorialScenarioClick()
    {
        m_ScenarioTypeToLoad = Types.ScenarioTypeToLoad.TutorialScenario;
        SliderScenarioType.value = (int)m_ScenarioTypeToLoad;
    }


    public void ButtonCampaignScenarioClick()
    {
        m_ScenarioTypeToLoad = Types.ScenarioTypeToLoad.CampaignScenario;
        SliderScenarioType.value = (int)m_ScenarioTypeToLoad;
    }

    /// <summary>
    /// Destroys the spawned UI. In the editor the dialog is simply hidden; elsewhere the main menu
    /// panel takes over and its music starts, and this object is not deactivated here.
    /// </summary>
    public void ButtonCancle()
    {
        DestroyToggles();
        RemoveAllEntries();
        if (m_bIsScenarioEdit)
        {

            this.gameObject.SetActive(false);
        }
        else
        {
            world.GameUI.changePanelTo(world.GameUI.PanelMainMenu);
            world.MusicAndAmbient.Start_Music_MainMenu();
        }
    }

    /// <summary>
    /// Resumes a running game: switches to the in-game panel, plays the click sound, marks the
    /// world started, closes the dialog state and hides this object.
    /// </summary>
    public void ButtonContinue()
    {
        world.GameUI.changePanelTo(world.GameUI.PanelInGame);
        world.GameUI.AudioButtonClick();
        world.SetToStarted();
        world.SetDialogOff();
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Linear search comparing with ==, so it returns the first card whose description matches;
    /// returns null if no card matches, including when no campaign is previewed.
    /// </summary>
    public PanelScenarioEntry GetPanelScenarioEntry(Types.ScenarioDescription se)
    {
        foreach (PanelScenarioEntry p in aPanelScenarioEntries)
        {
            if (p.ScenarioDescription == se)
            {
                return p;
            }
        }
        return null;
    }

    /// <summary>
    /// Each card is deactivated before Destroy because Unity removes destroyed objects only at the
    /// end of the frame; hiding them first keeps them out of the layout at once.
    /// </summary>
    private void RemoveAllEntries()
    {
        foreach (PanelScenarioEntry o in aPanelScenarioEntries)
        {
            o.gameObject.SetActive(false);
            Destroy(o.gameObject);
        }
        aPanelScenarioEntries.Clear();
    }
    private void DestroyToggles()
    {
        foreach (TextScrollContentToggle o in aTextScrollContentToggleList)
        {
            o.gameObject.SetActive(false);
            Destroy(o.gameObject);
        }
        aTextScrollContentToggleList.Clear();
    }

    /// <summary>
    /// Shows Pictures/&lt;name&gt;.png from the streaming assets, for example "Foo" gives Foo.png.
    /// The 2x2 texture is only a starting size that LoadImage replaces with the image's own size.
    /// The sprite covers the whole texture with a centred pivot, and a missing file clears the
    /// image.
    /// </summary>
    public void LoadPNG(string sName)
    {
        string pngPath = Functions.MakeStreamingAssetsPathToFile("Pictures", (sName+".png"));
        Texture2D textur = null;

        if (File.Exists(pngPath))
        {
            byte[] pngBytes = System.IO.File.ReadAllBytes(pngPath);
            textur = new Texture2D(2, 2, TextureFormat.RGB24, false);
            textur.LoadImage(pngBytes);
            ScenarioImage.sprite = Sprite.Create(textur, new Rect(0, 0, textur.width, textur.height), new Vector2(0.5f, 0.5f));
        }
        else
        {
            ScenarioImage.sprite = null;
        }
    }


    /// <summary>
    /// Appends the scenario's debug name as a new line to the text for its nation; Undefined is
    /// logged instead, and nations without a text of their own are ignored.
    /// </summary>
    void AddNationalityScenario(Types.Nationality nat, Types.ScenarioDescription scen)
    {

        switch (nat)
        {
            case Types.Nationality.German:
                sGermanScenarios = sGermanScenarios + scen.sDebugName + System.Environment.NewLine;
                break;
            case Types.Nationality.American:
                sAmericanScenarios = sAmericanScenarios + scen.sDebugName + System.Environment.NewLine;
                break;
            case Types.Nationality.Russian:
                sRussianScenarios = sRussianScenarios + scen.sDebugName + System.Environment.NewLine;
                break;
            case Types.Nationality.Undefined:
                Debug.Log(" Undefinde: " + scen.sDebugName);
                break;
            default:
                break;

        }
    }
    /// <summary>
    /// In the editor only, assembles the three nation texts into one block with a heading per
    /// nation.
    /// </summary>
    void DebugScenarios()
    {
        if (Application.isEditor)
        {
            string sText = "";
            sText = sText + "American Scenarios:" + System.Environment.NewLine;
            sText += sAmericanScenarios + System.Environment.NewLine;
            sText = sText + "German Scenarios:" + System.Environment.NewLine;
            sText += sGermanScenarios + System.Environment.NewLine;
            sText = sText + "Russian Scenarios:" + System.Environment.NewLine;
            sText += sRussianScenarios + System.Environment.NewLine;
        }
    }


    /// <summary>
    /// Counts the scenarios that pass the checks for single and campaign types and prints the
    /// total; each call also resets and refills the nation texts.
    /// </summary>
    void moveScenarios()
    {
        int nCount = 0;
        List<Types.ScenarioDescription> listPreliminary = ListScenariosWithMapAndLOS(Types.ScenarioTypeToLoad.SingleScenario, m_bWithbIsContinuation);
        nCount = listPreliminary.Count;
        listPreliminary = ListScenariosWithMapAndLOS(Types.ScenarioTypeToLoad.CampaignScenario, m_bWithbIsContinuation);
        nCount += listPreliminary.Count;
        print(nCount.ToString() + " Scenarios");
    }

    /// <summary>
    /// Writes a copy of the file to the folder that matches its scenario type, renaming "
    /// Scenario.txt" to ".scen"; for example "Foo Scenario.txt" becomes "Foo.scen". The source
    /// stays in place, an existing destination is overwritten, and other types write nothing.
    /// </summary>
    void MoveScenario(string sPath, string sSingle, string sTest, string sCampaign, Types.ScenarioDescription scenario)
    {
        string src = sPath + scenario.sFileName;
        string dst = scenario.sFileName.Replace(" Scenario.txt", ".scen");
        string Path = "";

        bool bFileMoved = false;
        if (File.Exists(src))
        {
            switch (scenario.ScenarioType)
            {
                case Types.ScenarioType.TestScenario:
                    Path = sTest + dst;
                    bFileMoved = true;
                    break;
                case Types.ScenarioType.CampaignScenario:
                    Path = sCampaign + dst;
                    bFileMoved = true;
                    break;
                case Types.ScenarioType.SingleScenario:
                    Path = sSingle + dst;
                    bFileMoved = true;
                    break;
            }

            if (bFileMoved)
            {
                byte[] bytes = File.ReadAllBytes(src);

                FileStream stream = new FileStream(Path, FileMode.Create);
                stream.Write(bytes, 0, bytes.Length);
                stream.Close();

                Debug.Log("Move Scenario " + Path);
            }

        }


    }

}
