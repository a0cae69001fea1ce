/*
 * Lists single scenarios that may be appended to the loaded campaign and hands the chosen one back
 * to the campaign panel. Init clears any earlier choice, locks the OK button and rebuilds one
 * toggle row per scenario returned by ListScenariosWithMapAndLOS. That list comes from scanning
 * the single-scenario folder and passing each file through CheckMapandLOSfiles, which reads the
 * scenario header and, where needed, the final map header through ReadMapHeader. SetFileName
 * stores a chosen name and unlocks OK, and ButtonOkClick passes that name to
 * PanelCampaign.AddScenario. Both closing buttons destroy the rows and hide the panel.
 */
using myFunctions;
using System.Collections.Generic;
using System.IO;
using Types;
using UnityEngine;
using UnityEngine.UI;

public class PanelAddCampaignScenarioDialog : MonoBehaviour, IFileNameReceiver
{
    [Header("GUI")]
    public TextScrollContentToggle TextScrollContentTogglePrefab;
    public RectTransform Content;
    public ToggleGroup ToggleGroup;
    public TMPro.TMP_Text TMP_Titel;
    /// <summary>
    /// File name of the chosen scenario. Init empties it, and only SetFileName fills it, so OK can
    /// only submit a name that was set after the last Init.
    /// </summary>
    string sNextScenarioFileName;
    public Button ButtonOk;

    ScenarioLoader ScenarioLoader;

    /// <summary>
    /// Rows created by the last Init. They are kept so that DestroyToggles can remove them before a
    /// rebuild or when the panel closes.
    /// </summary>
    private List<TextScrollContentToggle> aTextScrollContentToggleList = new();
    private bool bInit = true;

    private PanelCampaign panelCampaign;

    /// <summary>
    /// Taken from the campaign panel in Init. CheckMapandLOSfiles compares every candidate against
    /// it, so Init must run before any listing.
    /// </summary>
    private CampaignLoader campaignLoader;

    /// <summary>
    /// Hands this panel's objects to the localization so they can be translated. When there is no
    /// localization, it only logs.
    /// </summary>
    public void Gather(World world)
    {
        if (world.Localization != null)
        {
            world.Localization.Gather(gameObject);
        }
        else
        {
            Debug.Log("Localization == null");
        }
    }

    /// <summary>
    /// Receiver callback: stores the chosen scenario file and unlocks OK, which Init keeps disabled
    /// until a name arrives.
    /// </summary>
    public void SetFileName(string sScenarioFileName)
    {
        sNextScenarioFileName = sScenarioFileName;
        ButtonOk.interactable = true;
    }

    /// <summary>
    /// Opens the dialog for one campaign. The loader is taken from the panel first, because the
    /// scenario scan below checks duplicates, nations and the last map against it. Old rows are
    /// destroyed before new ones are made, so reopening does not stack entries.
    /// </summary>
    public void Init(PanelCampaign _panelCampaign)
    {

        gameObject.SetActive(true);

        panelCampaign = _panelCampaign;
        panelCampaign.world.Localization.TranslateStandard(gameObject);

        campaignLoader = panelCampaign.CampaignLoader;

        bInit = true;
        sNextScenarioFileName = "";
        ButtonOk.interactable = false;
        bInit = false;
        ButtonOk.interactable = false;


        List<ScenarioDescription> aScenarioDesriptions = ListScenariosWithMapAndLOS();
        DestroyToggles();
        foreach (ScenarioDescription aScenarioDesription in aScenarioDesriptions)
        {
            // Each row gets this dialog as its receiver and the shared toggle group, so at most
            // one row is on at a time. The false argument to SetParent keeps the prefab's local
            // layout under the scroll content.
            TextScrollContentToggle textScrollContentToggle = Instantiate<TextScrollContentToggle>(TextScrollContentTogglePrefab);
            textScrollContentToggle.Init(this, ToggleGroup, aScenarioDesription);
            textScrollContentToggle.transform.SetParent(Content.transform, false);
            aTextScrollContentToggleList.Add(textScrollContentToggle);

            if (aScenarioDesription.sFileName == sNextScenarioFileName)
            {
                textScrollContentToggle.SetOn();
            }
        }
    }

    /// <summary>
    /// Adds the stored file to the campaign through the panel, which also redraws the campaign
    /// list, then tears down the rows and hides the dialog.
    /// </summary>
    public void ButtonOkClick()
    {
        panelCampaign.AddScenario(sNextScenarioFileName);

        DestroyToggles();
        gameObject.SetActive(false);
    }

    public void ButtonCancleClick()
    {
        DestroyToggles();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Each row is deactivated before Destroy because Destroy only takes effect at the end of the
    /// frame, so the row would otherwise stay visible until then. The list is cleared so it keeps
    /// no references to destroyed objects.
    /// </summary>
    private void DestroyToggles()
    {
        foreach (TextScrollContentToggle textScrollContentToggleToDestroy in aTextScrollContentToggleList)
        {
            textScrollContentToggleToDestroy.gameObject.SetActive(false);
            Destroy(textScrollContentToggleToDestroy.gameObject);
        }
        aTextScrollContentToggleList.Clear();
    }





    #region Liste alle vorhandene Scenarien mit final aufgrund der Map Version
    /// <summary>
    /// Only the single-scenario folder is scanned, and only *.scen files. The three ref locals are
    /// reused from file to file. An entry is added only when the check returns true, and that
    /// requires the current file to have set the type, difficulty and map name itself. Example:
    /// "Hill.scen" whose map field is "Hill01" becomes name "Hill", map "Hill01.final".
    /// </summary>
    public List<ScenarioDescription> ListScenariosWithMapAndLOS()
    {
        List<ScenarioDescription> aScenarioDescriptions = new();

        DirectoryInfo d = new DirectoryInfo(Functions.MakePathToScenario(ScenarioTypeToLoad.SingleScenario));
        ScenarioType nScenarioType = ScenarioType.SingleScenario;
        int nDifficulty = 0;
        string sMap = "";

        foreach (FileInfo file in d.GetFiles("*.scen"))
        {
            if (CheckMapandLOSfiles(file.Name, ScenarioTypeToLoad.SingleScenario, ref nScenarioType, ref nDifficulty, ref sMap))
            {
                ScenarioDescription scenarioDescription = new();
                scenarioDescription.sFileName = file.Name;
                scenarioDescription.sScenarioName = file.Name.Replace(".scen", "");
                scenarioDescription.sMapFileName = sMap;
                scenarioDescription.ScenarioType = nScenarioType;
                scenarioDescription.nDifficulty = nDifficulty;

                aScenarioDescriptions.Add(scenarioDescription);
            }
        }

        return aScenarioDescriptions;
    }

    /// <summary>
    /// A scenario qualifies only if all three hold: its type matches the requested folder type, its
    /// final map file exists, and its player fractions, nations and axis flag equal the campaign's.
    /// A file already in the campaign, or a missing file, is rejected before anything is read.
    /// Type, difficulty and map name are written to the ref parameters even when the result is
    /// false.
    /// </summary>
    public bool CheckMapandLOSfiles(string _sScenarioFileName, ScenarioTypeToLoad _scenarioTypeToLoad, ref ScenarioType nScenarioType, ref int nDfficulty, ref string _sMapFileName)
    {
        if (campaignLoader.bHasThisOne(_sScenarioFileName))
        {
            return false; // no duplicated in campaign
        }

        string sPathScenarioFileName = Functions.MakePathToScenario(_scenarioTypeToLoad, _sScenarioFileName, null);
        if (!Functions.FileExists(sPathScenarioFileName))
        {
            Debug.LogError("File not exsists " + sPathScenarioFileName);
            return false;
        }

        StreamReader streamReaderInput = new StreamReader(sPathScenarioFileName);

        bool bHasExistingFinalMap = false;
        bool bHasCampaignFraction = false;
        bool bHasScenarioType = false;

        if (streamReaderInput != null)
        {
            string line;

            line = streamReaderInput.ReadLine(); // Scenario type and nDifficult
            string[] fields = line.Split(';'); // 'File';<_nScenarioType>;DateTime;Difficult
            // Everything below depends on the header starting with "File". Otherwise no flag is
            // set and the method returns false.
            if (fields[0] == "File")
            {
                nScenarioType = (ScenarioType)Functions.StringToInt(fields[1]);
                nDfficulty = Functions.StringToInt(fields[3]);

                switch (_scenarioTypeToLoad)
                {
                    // Autosaves never qualify. Every other case accepts only a scenario whose
                    // stored type equals the requested one.
                    case ScenarioTypeToLoad.AutoSave: bHasScenarioType = false; break;
                    case ScenarioTypeToLoad.SingleScenario: bHasScenarioType = (nScenarioType == ScenarioType.SingleScenario);
                        break;

                    case ScenarioTypeToLoad.CampaignScenario: bHasScenarioType = (nScenarioType == ScenarioType.CampaignScenario);
                        break;

                    case ScenarioTypeToLoad.TestScenario: bHasScenarioType = (nScenarioType == ScenarioType.TestScenario); break;
                    case ScenarioTypeToLoad.TutorialScenario: bHasScenarioType = (nScenarioType == ScenarioType.TutorialScenario); break;
                }

                line = streamReaderInput.ReadLine(); // Version;<MapFileName>;MapVersionInfo
                if (line.Trim() != "")
                {
                    fields = line.Split(';'); // Version;<MapFileName>;MapVersionInfo
                    // The map name is the fourth field of the second line, with ".final" appended;
                    // for example "Hill01" becomes "Hill01.final", which is then resolved in the
                    // final-map folder.
                    _sMapFileName = fields[3] + ".final";
                    sPathScenarioFileName = Functions.MakePathToFinal(_sMapFileName);
                    if (Functions.FileExists(sPathScenarioFileName))
                    {
                        bHasExistingFinalMap = true;

                        bool bLocalIsShifted = false;
                        string sLocalShiftedFromMap = "";
                        ReadMapHeader(_sScenarioFileName, sPathScenarioFileName, ref bLocalIsShifted, ref sLocalShiftedFromMap);


                        // A shifted map may only follow the map it was shifted from. If the
                        // campaign already has a last scenario whose map differs from the source
                        // map, the scenario is rejected. An empty campaign accepts any shifted
                        // map.
                        if (bLocalIsShifted && (campaignLoader.GetLastOne() != null) && campaignLoader.GetLastOne().sMapFileName != sLocalShiftedFromMap)
                        {
                            streamReaderInput.Close();
                            return false; // shifted map must be on last scenario
                        }
                    }
                }

                // omit warnings and max days, round days - by aktual settings Mpde, pixelSize, start day , monthe/day offset
                line = streamReaderInput.ReadLine(); // delete Warning and MaxDay for compaptibilty
                // The third line is read only to skip it. The fourth line holds the players:
                // fraction A at index 2, nation A at 4, fraction B at 6, nation B at 8 and the
                // axis flag at 9.
                line = streamReaderInput.ReadLine(); // Fractions and Nations

                streamReaderInput.Close();
                fields = line.Split(';');
                Types.Fraction _nPlayerAFraction = Functions.StringToFraction(fields[2]);
                Types.Nationality _nPlayerANation = Functions.StringToNationality(fields[4]);


                Types.Fraction _nPlayerBFraction = Functions.StringToFraction(fields[6]);
                Types.Nationality _nPlayerBNation = Functions.StringToNationality(fields[8]);
                bool _bPlayAsAxisFraction = Functions.StringToBool(fields[9]);

                if (_bPlayAsAxisFraction == campaignLoader.bPlayAsAxisFraction
                    && _nPlayerAFraction == campaignLoader.PlayerAFraction
                    && _nPlayerANation == campaignLoader.PlayerANation
                    && _nPlayerBFraction == campaignLoader.PlayerBFraction
                    && _nPlayerBNation == campaignLoader.PlayerBNation
                    )
                {
                    bHasCampaignFraction = true;
                }
            }

            if (!bHasExistingFinalMap)
            {
                Debug.Log(_sScenarioFileName + " ->  Map Not Found " + _sMapFileName);
            }

        }

        // Example: a matching type and nations but no final map file gives false, and the missing
        // map is logged above.
        return bHasExistingFinalMap && bHasCampaignFraction && bHasScenarioType;
    }

    #region Map header
    /// <summary>
    /// Reads only the first line of the map file. The shift flag is set only when that line has
    /// more than twelve fields; otherwise the map counts as not shifted.
    /// </summary>
    public void ReadMapHeader(string _sScenarioFileName, string _sPath, ref bool _bIsShifted, ref string _sShiftedFromMap)
    {
        // Field 1 of the header is only used in the log message. Field 9 holds the shift direction
        // and field 12 the source map name, which gets ".final" appended so it can be compared
        // with the campaign's map file names.
        StreamReader streamReaderInput = new StreamReader(_sPath);
        if (streamReaderInput != null)
        {
            string line;
            line = streamReaderInput.ReadLine();
            streamReaderInput.Close();

            string[] fields = line.Split(';');
            string sFileName = fields[1]; // not Map File Name

            _sShiftedFromMap = "";
            if (fields.Length > 12)
            {
                ShiftMapDirectionType shiftMapDirectionType = Functions.StringToShiftMapDirectionType(fields[9]);
                _bIsShifted = shiftMapDirectionType != ShiftMapDirectionType.none;
                _sShiftedFromMap = fields[12] + ".final";
                if (_bIsShifted && (_sShiftedFromMap == ""))
                {
                    print("No _sShiftedFromMap in Scenario: " + _sScenarioFileName + " Map " + sFileName + " " + _sPath);
                }

            }
            else
            {
                _bIsShifted = false;
            }
        }
    }
    #endregion
    #endregion

}
