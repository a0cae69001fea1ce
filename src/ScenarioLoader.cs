using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Types;

/// <summary>
/// One instance serves either a running World or the scenario editor. Most members read m_world,
/// m_hexField and FlagSymbols directly, so one of the Init overloads has to be called before any
/// load, save or setup method.
/// </summary>
public class ScenarioLoader : MonoBehaviour
{
    /// <summary>
    /// Gates the extra Debug.Log output during loading and header reading. The World overload of
    /// Init copies it from the World, and the editor overload forces it off.
    /// </summary>
    private bool bDebugLoad = false;

    [Header("UnitScrollContentToggle")]
    public UnitScrollContentToggle VehicleScrollContentTogglePrefab;
    public UnitScrollContentToggle InfantryScrollContentTogglePrefab;
    public UnitScrollContentToggle SmallWeaponScrollContentTogglePrefab;

    [HideInInspector]
    public string sInstalledLocalFolder = "";

    /// <summary>
    /// Scene parents for created objects. Init places the instantiated infantry and small-weapon
    /// value tables under InfantryValueInputsFolder and SmallWeaponsValuesInputFolder.
    /// </summary>
    [Header("Folder")]
    public Transform Tanks;
    public Transform EditTanks;
    public Transform Infantrys;
    public Transform SmallWeapons;
    public Transform EditInfantrys;
    public Transform EditSmallWeapons;
    public Transform InfantryValueInputsFolder;
    public Transform SmallWeaponsValuesInputFolder;
    private string m_sMapName = "";
    private string m_sScenarioDescription = "";
    private string m_sScenarioAftermath = "";

    private string m_sTutorialDescription = "";
    /// <summary>
    /// Written as an int in field 5 of the Tutorial line and cast back to the enum on load.
    /// </summary>
    private Types.TutorialEndsAfter m_TutorialEndsAfter;
    private string m_sTutorialChapter = "";
    private string m_sTutorialAdvisor = "";
    private string m_sTutorialEnd = "";
    /// <summary>
    /// Holds the name with its ".scen" extension; sScenarioName gives the bare name.
    /// </summary>
    private string m_sScenarioFileName = "";
    private string m_sLocation = "";

    [HideInInspector]
    public string sCampaignName = "";

    /// <summary>
    /// Turn number read from field 4 of the Scenario line. A non-autosave save writes 0 here,
    /// because SaveScenarioToFile resets the World's turn before writing.
    /// </summary>
    private int m_nGameTurn = 0;

    [HideInInspector]
    public bool bContinueAfterVictory = false;
    [HideInInspector]
    public Types.ScenarioType nScenarioType = Types.ScenarioType.CampaignScenario;

    [HideInInspector]
    public bool bIsContinuation = false;

    [HideInInspector]
    public bool bNextScenarioIsContinuation = false;

    /// <summary>
    /// An empty string means there is no follow-up scenario; bHasNextScenario tests exactly that.
    /// </summary>
    private string m_sNextScenarioName = "";
    [HideInInspector]
    private Types.TransitionToNextScenarioType m_TransitionToNextScenarioType;

    /// <summary>
    /// These defaults are also what every reader substitutes when a date field parses to 0, e.g. a
    /// year of 0 becomes 1941.
    /// </summary>
    private int m_ScenarioYear = 1941;
    private int m_ScenarioMonth = 3;
    private int m_ScenarioDay = 1;
    [HideInInspector]
    public int nScenarioDifficulty = 0;
    [HideInInspector]
    public int nTimeSecondsPlaid = 0;

    [HideInInspector]
    public int nTurns = 0;
    private string m_sAuthor = "";
    [HideInInspector]
    public bool bCountCVP = true;
    [HideInInspector]
    public int m_nScenariotEC = 3;
    [HideInInspector]
    public int nScenario_Axis_Fatigue = 3;
    [HideInInspector]
    public int nScenario_Allied_Fatigue = 3;
    [HideInInspector]
    public int nScenario_Axis_AmmoLevel = 2;
    [HideInInspector]
    public int nScenario_Allied_AmmoLevel = 2;

    [HideInInspector]
    public Types.Fraction PlayerAFraction = Types.Fraction.Axis;
    [HideInInspector]
    public Types.Fraction PlayerBFraction = Types.Fraction.Allied;

    [HideInInspector]
    public Types.Nationality PlayerANation = Types.Nationality.German;
    [HideInInspector]
    public Types.Nationality PlayerBNation = Types.Nationality.Russian;

    [HideInInspector]
    public bool bPlayAsAxisFraction = false;
    /// <summary>
    /// Single digit, 0 to 9, used as the decimal of the infantry superiority ratio; the property
    /// replaces anything above 9 with 5.
    /// </summary>
    private int m_nVictoryPointsToWin = 5;

    /// <summary>
    /// Exit-victory settings, stored in order in fields 12 to 15 of the Scenario line.
    /// </summary>
    [HideInInspector] public int nTurnsToExit = 0;
    [HideInInspector] public int nPercentToExit = 0;
    [HideInInspector] public int nCVPToExit = 0;
    [HideInInspector] public Types.ExitVictoryPointType ExitVictoryPointType = Types.ExitVictoryPointType.Undefined;

    [HideInInspector]
    public int nNorthDirection = 0;
    [HideInInspector]
    public int nWindDirection = 0;
    [HideInInspector]
    public int nWindStrength = 0;
    /// <summary>
    /// Snow and paved roads count as on only when the value is exactly 1.
    /// </summary>
    [HideInInspector]
    public int nSnow = 0;
    private Types.ScenarioTheater m_ScenarioTheater = Types.ScenarioTheater.Undefined;
    [HideInInspector]
    public int nPavedRoads = 0;
    [HideInInspector]
    public bool bAutoSaveGame = false;
    [HideInInspector]
    public bool bDefend = false;
    [HideInInspector]
    public Types.FightForVictoryMode nFightForVictoryMode = Types.FightForVictoryMode.OwnTwoEndZones;

    [HideInInspector]
    public List<SetupPosition> aSetupPosition = new List<SetupPosition>();
    [HideInInspector]
    public List<SetupPosition> aReinfSetupPosition = new List<SetupPosition>();
    [HideInInspector]
    public List<SetupPosition> aTempSetupPosition = new List<SetupPosition>();
    [HideInInspector]
    public List<SetupPosition> aTempReinfSetupPosition = new List<SetupPosition>();
    /// <summary>
    /// Working lists for the preview builders. Each entry is the first SetupPosition of a group of
    /// identical units, and its nPrefabsOfThis carries the group's size.
    /// </summary>
    private List<SetupPosition> aPreview_VehicleList = new List<SetupPosition>();
    private List<SetupPosition> aPreview_InfantryList = new List<SetupPosition>();
    private List<SetupPosition> aPreview_SW_List = new List<SetupPosition>();
    /// <summary>
    /// Preview widgets made by CreatePreviewScenario, split by side; the next call destroys them
    /// before building new ones.
    /// </summary>
    private List<PreviewUnit> aPreview_Units_Axis = new List<PreviewUnit>();
    private List<PreviewUnit> aPreview_Units_Allied = new List<PreviewUnit>();

    private string sNewLine = Environment.NewLine;

    [HeaderAttribute("Tanks")]
    public List<pTank> aTankPrefabs = new List<pTank>(); //All tanks on the map has this list for fast and safe access
    [HeaderAttribute("Infantry Prefabs")]
    //Prefabs from pInfantry
    public List<pInfantry> aInfantryPrefabs = new List<pInfantry>(); //All pInfantry on the map
    [HeaderAttribute("SmallWeapon Prefabs")]
    public List<pSmallWeapon> aSmallWeaponPrefabs = new List<pSmallWeapon>();

    [HeaderAttribute("Targets")]
    public List<pTank> aTargetPrefabs = new List<pTank>();


    [HeaderAttribute("Victory Location Prefab")]
    public VictoryLocation pVictoryLocationPrefab;


    [HeaderAttribute("American Prefabs")]
    public pInfantry pAmericanLeaderInfantryPrefab;
    public pInfantry pAmericanSquadInfantryPrefab;
    public pInfantry pAmericanHalfSquadInfantryPrefab;
    [HeaderAttribute("German Prefabs")]
    public pInfantry pGermanLeaderInfantryPrefab;
    public pInfantry pGermanSquadInfantryPrefab;
    public pInfantry pGermanHalfSquadInfantryPrefab;
    [HeaderAttribute("Russian Prefabs")]
    public pInfantry pRussianLeaderInfantryPrefab;
    public pInfantry pRussianSquadInfantryPrefab;
    public pInfantry pRussianHalfSquadInfantryPrefab;

    [HeaderAttribute("AI Gun Location Prefab")]
    public AI_Gun_Location AI_Gun_LocationPrefab;
    [HeaderAttribute("AI HIP Location Prefab")]
    public AI_HIP_Location AI_HIP_LocationPrefab;

    [HideInInspector]
    public List<InfantryValuesInput> aGermanInfantryValuesInput = new List<InfantryValuesInput>();
    [HideInInspector]
    public List<InfantryValuesInput> aRussianInfantryValuesInput = new List<InfantryValuesInput>();
    [HideInInspector]
    public List<InfantryValuesInput> aAmericanInfantryValuesInput = new List<InfantryValuesInput>();
    [HeaderAttribute("American Infantry ")]
    public List<InfantryValuesInput> aAmericanInfantryValuesInputPrefab = new List<InfantryValuesInput>();
    [HeaderAttribute("German Infantry ")]
    public List<InfantryValuesInput> aGermanInfantryValuesInputPrefab = new List<InfantryValuesInput>();
    [HeaderAttribute("Russian Infantry ")]
    public List<InfantryValuesInput> aRussianInfantryValuesInputPrefab = new List<InfantryValuesInput>();

    /// <summary>
    /// Runtime copies created by CreateSmallWeaponValuesInput from the per-nation prefab lists;
    /// GetSmallWeaponValuesInput searches them.
    /// </summary>
    [HideInInspector]
    public List<SmallWeaponValuesInput> aGermanSmallWeaponValuesInput = new List<SmallWeaponValuesInput>();
    [HideInInspector]
    public List<SmallWeaponValuesInput> aRussianSmallWeaponValuesInput = new List<SmallWeaponValuesInput>();
    [HideInInspector]
    public List<SmallWeaponValuesInput> aAmericanSmallWeaponValuesInput = new List<SmallWeaponValuesInput>();



    [HeaderAttribute("American Small Weapon ")]
    public List<SmallWeaponValuesInput> aAmericanSmallWeaponValuesInputPrefab = new List<SmallWeaponValuesInput>();
    [HeaderAttribute("German Small Weapon ")]
    public List<SmallWeaponValuesInput> aGermanSmallWeaponValuesInputPrefab = new List<SmallWeaponValuesInput>();
    [HeaderAttribute("Russian Small Weapon ")]
    public List<SmallWeaponValuesInput> aRussianSmallWeaponValuesInputPrefab = new List<SmallWeaponValuesInput>();
    [HideInInspector]
    public List<AI_Gun_Location> aAI_GunLocations = new List<AI_Gun_Location>();
    [HideInInspector]
    public List<AI_HIP_Location> aAI_HIP_Locations = new List<AI_HIP_Location>();
    [HideInInspector]
    public List<pSmallWeapon> aOwned_Setup_SmallWeapons = new List<pSmallWeapon>();


    [HeaderAttribute("ReinForcementArrow Prefab")]
    public ReinForcementArrow ReinForcementArrowPrefab;
    /// <summary>
    /// Every reinforcement arrow in play. CreateReinForcementArrow adds to it, while
    /// RemoveReinForcementArrow and CleanUp take arrows out and destroy them.
    /// </summary>
    [HideInInspector]
    public List<ReinForcementArrow> aReinForcementArrow = new List<ReinForcementArrow>();

    [HeaderAttribute("ExitArrow Prefab")]
    public ExitArrow ExitArrowPrefab;
    /// <summary>
    /// Every exit arrow in play, managed the same way as the reinforcement arrows.
    /// </summary>
    [HideInInspector]
    public List<ExitArrow> aExitArrow = new List<ExitArrow>();

    /// <summary>
    /// Hex field of the running World or of the editor, whichever Init was called.
    /// </summary>
    private HexField m_hexField;
    public FlagSymbols FlagSymbols;
    /// <summary>
    /// True only after the editor overload of Init. It changes what is saved, how ruins are applied
    /// and how arrows are placed.
    /// </summary>
    private bool bIsWorldScenarioEdit = false;
    private WorldScenarioEdit WorldScenarioEdit;

    private World m_world;

    private List<UnitScrollContentToggle> aVehicleScrollContentToggle = new List<UnitScrollContentToggle>();
    private List<UnitScrollContentToggle> aInfantryScrollContentToggle = new List<UnitScrollContentToggle>();

    private List<PreviewUnit> aPreview_Units = new List<PreviewUnit>();


    [HideInInspector]
    public MapLoader ScenarioLoaderMapLoader = null;
    [HideInInspector]
    public Types.ScenarioTypeToLoad m_scenarioTypeToLoad;
    /// <summary>
    /// True when the scenario text comes from Unity Resources rather than a file on disk. It is
    /// written to field 17 of the Scenario line so autosaves remember it.
    /// </summary>
    private bool m_bFromResource = false;
    /// <summary>
    /// Enables the print tracing in CopyScenarioFiles.
    /// </summary>
    private bool m_bDebugCopy = false;

    public string sMapName
    {
        get { return m_sMapName; }
    }

    public string sScenarioDescription
    {
        get { return m_sScenarioDescription; }
    }

    public string sScenarioAftermath
    {
        get { return m_sScenarioAftermath; }
    }

    /// <summary>
    /// A scenario counts as a tutorial only through its ScenarioType, which the File line supplies.
    /// </summary>
    public bool bIsTutorial
    {
        get { return nScenarioType == Types.ScenarioType.TutorialScenario; }
    }

    public string sTutorialDescription
    {
        get { return m_sTutorialDescription; }
    }

    public string sTutorialChapter
    {
        get { return m_sTutorialChapter; }
    }

    public string sTutorialAdvisor
    {
        get { return m_sTutorialAdvisor; }
    }

    public string sTutorialEnd
    {
        get { return m_sTutorialEnd; }
    }


    public Types.TutorialEndsAfter TutorialEndsAfter
    {
        get { return m_TutorialEndsAfter; }
    }

    /// <summary>
    /// Sets both texts without touching the tutorial texts.
    /// </summary>
    public void SetScenarioDescription(string sDescription,string sAftermath)
    {
        m_sScenarioDescription  = sDescription;
        m_sScenarioAftermath = sAftermath;
    }

    /// <summary>
    /// Stores every tutorial text at once. They are written only when bIsTutorial is true.
    /// </summary>
    public void SetTutorialText(string _sTutorialDescription, string _sTutorialChapter, string _sTutorialAdvisor, string _sTutorialEnd, Types.TutorialEndsAfter _TutorialEndsAfter)
    {
        m_sTutorialDescription = _sTutorialDescription;
        m_sTutorialChapter = _sTutorialChapter;
        m_sTutorialAdvisor = _sTutorialAdvisor;
        m_sTutorialEnd = _sTutorialEnd;
        m_TutorialEndsAfter = _TutorialEndsAfter;
    }


    public void SetSenarioFileName(string s)
    {
        m_sScenarioFileName = s;
    }

    public string sScenarioFileName
    {
        get { return m_sScenarioFileName; }
    }

    /// <summary>
    /// Removes ".scen" from the stored file name, e.g. "Hill.scen" gives "Hill". It is used for
    /// autosave names, copy targets and icon paths.
    /// </summary>
    public string sScenarioName
    {
        get { return m_sScenarioFileName.Replace(".scen",""); }
    }

    public string sLocation
    {
        get { return m_sLocation; }
        set
        {
            m_sLocation = value;
        }
    }

    public int nGameTurn
    {
        get { return m_nGameTurn; }
    }

    public string sNextScenarioName
    {
        get { return m_sNextScenarioName; }
    }

    public bool bHasNextScenario
    {
        // Only an empty string counts as having no next scenario.
        get { return m_sNextScenarioName != ""; }
    }

    public void SetNextScenarioName(string _sNextScenarioName)
    {
        m_sNextScenarioName = _sNextScenarioName;
    }

    public int ScenarioYear { get { return m_ScenarioYear; } }
    public int ScenarioMonth { get { return m_ScenarioMonth; } }
    public int ScenarioDay { get { return m_ScenarioDay; } }
    public void SetDate(int nYear, int nMonth, int nDay)
    {
        m_ScenarioYear = nYear;
        m_ScenarioMonth = nMonth;
        m_ScenarioDay = nDay;
    }
    public string sGetDate()
    {
        // Formatting of year, month and day is left to the shared helper.
        return myFunctions.Functions.sGetDateString(m_ScenarioYear, m_ScenarioMonth, m_ScenarioDay);
    }


    public string sGetAuthor()
    {
        return m_sAuthor;
    }

    public void SetAuthor(string s)
    {
        m_sAuthor = s;
    }

    /// <summary>
    /// Fills two TextMeshPro labels with fatigue and ammo icons for the loading screen. The human's
    /// side is taken from HumanPlayerNation: German uses the Axis values, Russian or American use
    /// the Allied values. Any other nation leaves both labels with only the trailing spaces.
    /// </summary>
    public void SetPlayerValuesForInLoad(ref TMP_Text tmpPlayer, ref TMP_Text tmpCPU)
    {
        string sPlayer = "";
        string sCPU = "";
        switch (HumanPlayerNation)
        {
            case Nationality.German:
                sPlayer = sPlayer + sGetFatigue(nScenario_Axis_Fatigue) + "  ";
                sCPU = sCPU + sGetFatigue(nScenario_Allied_Fatigue) + "  ";

                sPlayer += sGetAmmoLevel(nScenario_Axis_AmmoLevel);
                sCPU += sGetAmmoLevel(nScenario_Allied_AmmoLevel);
                break;
            
            case Nationality.Russian:
            case Nationality.American:
                sPlayer = sPlayer + sGetFatigue(nScenario_Allied_Fatigue) + "  ";
                sCPU = sCPU + sGetFatigue(nScenario_Axis_Fatigue) + "  ";

                sPlayer += sGetAmmoLevel(nScenario_Allied_AmmoLevel);
                sCPU += sGetAmmoLevel(nScenario_Axis_AmmoLevel);
                break;
        }


        tmpPlayer.text = sPlayer + "  ";
        tmpCPU.text = sCPU + "  ";

    }

    /// <summary>
    /// Same as the loading variant, but each label starts with the nation icon and no spacing is
    /// added between the icons.
    /// </summary>
    public void SetPlayerValuesForInGame(ref TMP_Text tmpPlayer, ref TMP_Text tmpCPU)
    {
        string sPlayer = sGetPlayerNation(HumanPlayerNation);
        string sCPU = sGetPlayerNation(CPU_PlayerNation);
        switch (HumanPlayerNation)
        {
            case Nationality.German:
                sPlayer += sGetFatigue(nScenario_Axis_Fatigue);
                sCPU += sGetFatigue(nScenario_Allied_Fatigue);

                sPlayer += sGetAmmoLevel(nScenario_Axis_AmmoLevel);
                sCPU += sGetAmmoLevel(nScenario_Allied_AmmoLevel);
                break;

            case Nationality.Russian:
            case Nationality.American:
                sPlayer += sGetFatigue(nScenario_Allied_Fatigue);
                sCPU += sGetFatigue(nScenario_Axis_Fatigue);

                sPlayer += sGetAmmoLevel(nScenario_Allied_AmmoLevel);
                sCPU += sGetAmmoLevel(nScenario_Axis_AmmoLevel);
                break;
        }


        tmpPlayer.text = sPlayer ;
        tmpCPU.text = sCPU;

    }

    /// <summary>
    /// Converts an ammo level into a TextMeshPro inline sprite tag by offset arithmetic: level 1
    /// gives index 284, level 2 gives 285 and level 3 gives 286.
    /// </summary>
    static private string sGetAmmoLevel(int n)
    {
        return "<sprite=" + (n + 284 - 1).ToString() + ">";
    }

    /// <summary>
    /// Same offset scheme for fatigue: level 1 gives sprite index 293 and level 3 gives 295.
    /// </summary>
    static private string sGetFatigue(int n)
    {
        return "<sprite=" + (n + 293 - 1).ToString() + ">";
    }

    /// <summary>
    /// Only American, German and Russian have an icon; every other nationality yields the text
    /// "Err".
    /// </summary>
    static private string sGetPlayerNation(Types.Nationality nat)
    {
        switch (nat)
        {
            case Types.Nationality.American:
                return "<sprite=40>";
            case Types.Nationality.German:
                return "<sprite=39>";
            case Types.Nationality.Russian:
                return "<sprite=38>";
        }
        return "Err";
    }


    /// <summary>
    /// Text form of fInfantrySuperiority. The caller chooses the decimal separator, e.g. a value of
    /// 5 gives "1.5" or "1,5".
    /// </summary>
    public string sInfantrySuperiority(bool bWithPoint)
    {
        if (bWithPoint)
        {
            return "1." + m_nVictoryPointsToWin.ToString();
        }
        else
        {
            return "1," + m_nVictoryPointsToWin.ToString();
        }
    }

    /// <summary>
    /// Ratio 1 plus one tenth of the setting, e.g. 5 gives 1.5 and 0 gives 1.0.
    /// </summary>
    public float fInfantrySuperiority
    {
        get
        {
            return 1.0f + ((float)m_nVictoryPointsToWin) / 10.0f;
        }
    }

    /// <summary>
    /// Both the getter and the setter replace values above 9 with 5, e.g. 12 becomes 5. Negative
    /// values pass unchanged.
    /// </summary>
    public int nVictoryPointsToWin
    {
        get
        {
            if (m_nVictoryPointsToWin > 9) m_nVictoryPointsToWin = 5;
            return m_nVictoryPointsToWin;
        }
        set
        {
            int nv = value;
            if (nv > 9) nv = 5;
            m_nVictoryPointsToWin = nv;
        }
    }

    /// <summary>
    /// Maps the stored Axis level 1, 2 or 3 to Low, Normal or Max; anything else falls back to
    /// Normal.
    /// </summary>
    private Types.AmmoLevelType Scenario_Axis_AmmoLevel
    {
        get
        {
            switch (nScenario_Axis_AmmoLevel)
            {
                case 1:
                    return Types.AmmoLevelType.Low;
                case 2:
                    return Types.AmmoLevelType.Normal;
                case 3:
                    return Types.AmmoLevelType.Max;
                default:
                    return Types.AmmoLevelType.Normal;
            }

        }
    }

    /// <summary>
    /// Same mapping as the Axis property, applied to the Allied level.
    /// </summary>
    private Types.AmmoLevelType Scenario_Allied_AmmoLevel
    {
        get
        {
            switch (nScenario_Allied_AmmoLevel)
            {
                case 1:
                    return Types.AmmoLevelType.Low;
                case 2:
                    return Types.AmmoLevelType.Normal;
                case 3:
                    return Types.AmmoLevelType.Max;
                default:
                    return Types.AmmoLevelType.Normal;
            }

        }
    }

    /// <summary>
    /// Only Allied reads the Allied level. Every other fraction, Neutral included, gets the Axis
    /// level.
    /// </summary>
    public Types.AmmoLevelType GetAmmoLevelType(Types.Fraction fraction)
    {
        if (fraction == Fraction.Allied)
        {
            return Scenario_Allied_AmmoLevel;
        }
        else
        {
            return Scenario_Axis_AmmoLevel;
        }
    }


    /// <summary>
    /// Russian and American count as Allied and German as Axis; any other nationality gets Normal.
    /// </summary>
    public Types.AmmoLevelType GetAmmoLevelType(Types.Nationality nat)
    {
        switch (nat)
        {
            case Types.Nationality.Russian:
            case Types.Nationality.American:
                return Scenario_Allied_AmmoLevel;
            case Types.Nationality.German:
                return Scenario_Axis_AmmoLevel;
            default:
                return Types.AmmoLevelType.Normal;
        }
    }

    /// <summary>
    /// Wind strength 0, 1 and 2 select none, mild breeze and heavy winds. Any other value makes all
    /// three properties false.
    /// </summary>
    public bool bIsNoWind
    {
        get { return nWindStrength == 0; }
    }

    public bool bIsMildBreeze
    {
        get { return nWindStrength == 1; }
    }

    public bool bIsHeavyWinds
    {
        get { return nWindStrength == 2; }
    }

    public bool bIsSnow
    {
        get { return nSnow == 1; }
    }

    public bool bIsDesert
    {
        // Only the Africa theater counts as desert.
        get { return m_ScenarioTheater == Types.ScenarioTheater.Africa; }
    }

    public Types.ScenarioTheater ScenarioTheater
    {
        get { return m_ScenarioTheater; }
        set { m_ScenarioTheater = value; }
    }

    public bool bIsPavedRoads
    {
        get { return nPavedRoads == 1; }
    }




    public bool bBreakThrough
    {
        get
        {
            return nFightForVictoryMode == FightForVictoryMode.BreakThrough;
        }
    }

    /// <summary>
    /// Reads or writes the nation of whichever slot holds the Allied fraction. When slot A is not
    /// Allied, slot B is used without checking it.
    /// </summary>
    public Types.Nationality AlliedNation
    {
        get
        {
            if (PlayerAFraction == Types.Fraction.Allied)
            {
                return PlayerANation;
            }
            else
            {
                return PlayerBNation;
            }
        }
        set
        {
            if (PlayerAFraction == Types.Fraction.Allied)
            {
                PlayerANation = value;
            }
            else
            {
                PlayerBNation = value;
            }
        }
    }

    /// <summary>
    /// A human playing the Axis side is always reported as German, whatever PlayerANation holds.
    /// </summary>
    public Types.Nationality HumanPlayerNation
    {
        get
        {
            if (bPlayAsAxisFraction)
            {
                return Types.Nationality.German;
            }
            else
            {
                return AlliedNation;
            }
        }
    }

    /// <summary>
    /// Mirror of HumanPlayerNation: the side the human does not play, with the Axis side fixed to
    /// German.
    /// </summary>
    public Types.Nationality CPU_PlayerNation
    {
        get
        {
            if (bPlayAsAxisFraction)
            {
                return AlliedNation;
            }
            else
            {
                return Types.Nationality.German;
            }
        }
    }

    /// <summary>
    /// Returns the fraction of the slot the human does not play. Example: playing Axis with slot A
    /// Axis returns slot B's fraction; playing Allied with slot A Axis returns slot A's fraction.
    /// </summary>
    public Types.Fraction CPUFraction
    {
        get
        {
            if (bPlayAsAxisFraction)
            {
                //Computer gefecht wird vom Spieler A gespielt.
                if (PlayerAFraction == Types.Fraction.Axis)
                {
                    return PlayerBFraction;
                }
                else
                {
                    return PlayerAFraction;
                }
            }
            else
            {
                //Spieler Spielt die Achse
                if (PlayerAFraction == Types.Fraction.Allied)
                {
                    return PlayerBFraction;
                }
                else
                {
                    return PlayerAFraction;
                }
            }
        }
    }

    /// <summary>
    /// Instantiates an arrow, registers it in aReinForcementArrow and places it. The editor flag is
    /// passed on so SetOnHex can act differently in the editor.
    /// </summary>
    public ReinForcementArrow CreateReinForcementArrow(Hex h, Types.Nationality nat)
    {
        ReinForcementArrow rrp = Instantiate(ReinForcementArrowPrefab);
        rrp.Nationality = nat;
        aReinForcementArrow.Add(rrp);
        rrp.SetOnHex(h, bIsWorldScenarioEdit);
        return rrp;
    }

    /// <summary>
    /// Clears the hex's back reference before destroying the arrow, so the hex no longer points at
    /// a destroyed object.
    /// </summary>
    public void RemoveReinForcementArrow(ReinForcementArrow r)
    {
        r.setupHex.ReinForcementArrow = null;
        aReinForcementArrow.Remove(r);
        Destroy(r.gameObject);
    }

    /// <summary>
    /// Instantiates, registers and places an exit arrow. Both slot nationalities are passed so the
    /// arrow can relate its own nation to the two players.
    /// </summary>
    public ExitArrow CreateExitArrow(Hex h, Types.Nationality nat, Types.Nationality Anat, Types.Nationality Bnat)
    {
        ExitArrow ea = Instantiate(ExitArrowPrefab);
        aExitArrow.Add(ea);
        ea.SetOnHex(h, m_world, bIsWorldScenarioEdit, nat, Anat, Bnat);
        return ea;
    }

    /// <summary>
    /// Clears the hex's reference, unregisters the arrow and destroys it.
    /// </summary>
    public void RemoveExitArrow(ExitArrow r)
    {
        r.hSetupHex.ExitArrow = null;
        aExitArrow.Remove(r);
        Destroy(r.gameObject);
    }

    /// <summary>
    /// Linear search by key that returns the first match. A missing key logs an error and returns
    /// null, which SetUp then skips.
    /// </summary>
    public pSmallWeapon GetSmallWeaponPrefab(string sKey)
    {
        foreach (pSmallWeapon p in aSmallWeaponPrefabs)
        {
            if (p.sKey == sKey)
            {
                return p;
            }
        }
        Debug.LogError("GetSmallWeaponPrefab not found" + sKey);
        return null;
    }

    /// <summary>
    /// Unity appends "(Clone)" to instantiated objects, so the suffix is removed before comparing
    /// with prefab names, e.g. an instance named "X(Clone)" is matched against a prefab named "X".
    /// </summary>
    public pSmallWeapon GetSmallWeaponPrefab(SmallWeaponValuesInput swin)
    {
        string sKey = swin.name.Replace("(Clone)","");
        foreach (pSmallWeapon p in aSmallWeaponPrefabs)
        {
            if (sKey == p.name)
            {
                return p;
            }
        }
        Debug.LogError("GetSmallWeaponPrefab not found" + sKey);
        return null;
    }


    /// <summary>
    /// Chooses a prefab by nationality and size. Sniper, Leader and Hero use the leader prefab,
    /// Squad uses the squad prefab, and Crew or HalfSquad use the half-squad prefab. Any other
    /// combination falls through to the error log and returns null.
    /// </summary>
    public pInfantry GetInfantryPrefab(InfantryValuesInput infIput, Types.Nationality nationality)
    {
        if (nationality == Types.Nationality.German)
        {
            switch (infIput.InfantrySize)
            {
                case Types.InfantrySize.Sniper:
                case Types.InfantrySize.Leader:
                case Types.InfantrySize.Hero:
                    return pGermanLeaderInfantryPrefab;
                case Types.InfantrySize.Squad:
                    return pGermanSquadInfantryPrefab;
                case Types.InfantrySize.Crew:
                case Types.InfantrySize.HalfSquad:
                    return pGermanHalfSquadInfantryPrefab;
                default: break;
            }
        }

        if (nationality == Types.Nationality.Russian)
        {
            switch (infIput.InfantrySize)
            {
                case Types.InfantrySize.Leader:
                case Types.InfantrySize.Sniper:
                case Types.InfantrySize.Hero:
                    return pRussianLeaderInfantryPrefab;
                case Types.InfantrySize.Squad:
                    return pRussianSquadInfantryPrefab;
                case Types.InfantrySize.Crew:
                case Types.InfantrySize.HalfSquad:
                    return pRussianHalfSquadInfantryPrefab;
                default: break;
            }
        }

        if (nationality == Types.Nationality.American)
        {
            switch (infIput.InfantrySize)
            {
                case Types.InfantrySize.Leader:
                case Types.InfantrySize.Sniper:
                case Types.InfantrySize.Hero:
                    return pAmericanLeaderInfantryPrefab;
                case Types.InfantrySize.Squad:
                    return pAmericanSquadInfantryPrefab;
                case Types.InfantrySize.HalfSquad:
                case Types.InfantrySize.Crew:
                    return pAmericanHalfSquadInfantryPrefab;
            }
        }
        Debug.LogError("GetInfantryPrefab not found" + nationality.ToString()+ " " + infIput.sDisplayName);
        return null;
    }


    public HexField HexField
    {
        get
        {
            return m_hexField;
        }
    }


    /// <summary>
    /// Binds this loader to the scenario editor and builds the value tables. This overload has no
    /// guard, so each call instantiates the tables again.
    /// </summary>
    public void Init(WorldScenarioEdit _WorldScenarioEdit)
    {
        bDebugLoad = false;


        bIsWorldScenarioEdit = true;

        WorldScenarioEdit = _WorldScenarioEdit;
        m_world = _WorldScenarioEdit.World;

        m_hexField = WorldScenarioEdit.HexFieldScenarioEdit;

        FlagSymbols = WorldScenarioEdit.StrategyCam.flagSymbols;

        CreatInfantryInputValues();
        CreateSmallWeaponValuesInput();
    }

    /// <summary>
    /// Binds this loader to a running World. Only the first call has an effect, because everything
    /// is inside the m_world null check, including creating the value tables.
    /// </summary>
    public void Init(World _World)
    {
        if (m_world == null)
        {
            m_world = _World;
            bDebugLoad = m_world.bDebugLoad;


            bIsWorldScenarioEdit = false;

            FlagSymbols = m_world.StrategyCam.flagSymbols;

            m_hexField = m_world.HexFieldStra;

            CreatInfantryInputValues();
            CreateSmallWeaponValuesInput();
        }
    }

    /// <summary>
    /// Autosaves only after turn 0. The name embeds the turn, e.g. turn 4 of "Hill.scen" gives
    /// "Auto Save 4 Hill.scen". The World records that name as the last scenario to load, and the
    /// file is saved under the current scenario name with the autosave flag, which redirects it to
    /// the AutoSave folder.
    /// </summary>
    public void AutoSaveGame(bool _bContinueAfterVictory)
    {
        if (m_world.nAktuelTurn > 0)
        {
            bContinueAfterVictory = _bContinueAfterVictory;
            nTimeSecondsPlaid = m_world.GetTimePlaid();

            string sAutoSaveName = "Auto Save " + m_world.nAktuelTurn.ToString() + " " + sScenarioName + ".scen";
            m_world.SettLastScenarioToLoad(sAutoSaveName, true);

            if (m_world.CampaignLoader.bCampaignStarted)
            {
                sCampaignName = m_world.CampaignLoader.sCampaignName;
            }

            SaveScenarioToFile(m_sScenarioFileName, m_sMapName, true);
        }
    }

    /// <summary>
    /// Rebuilds aSetupPosition from the live World, checks that every row can be serialised, then
    /// writes the header lines followed by the object rows. For autosaves the path goes to the
    /// AutoSave folder and the turn, points and installed folder are kept. For scenario saves the
    /// turn and victory points are reset to 0 and a backup copy is made.
    /// </summary>
    public void SaveScenarioToFile(string _sScenarioFileName, string _sMapFileName, bool _bAutoSaveGame)
    {

        string path = "";
        string sShortPath = "";
        // Stores the map name without ".map" or ".final"; header readers append ".final" again
        // when they resolve the map file.
        _sMapFileName = _sMapFileName.Replace(".map", "");
        _sMapFileName = _sMapFileName.Replace(".final", "");

        bAutoSaveGame = _bAutoSaveGame;

        // Gives every counter, and then every vehicle wreck, a sequential loading ID starting at
        // 0. Rows refer to each other through these IDs, for example a passenger's
        // sPassengerVehicleID, and SetUp resolves them through sLoadingID after loading.
        int nLoadingID = 0;
        foreach (Counter c in m_world.aCounterList)
        {
            c.sLoadingID = nLoadingID.ToString();
            nLoadingID++;
        }
        foreach (Counter w in m_world.aWrecks)
        {
            if (w.bIsVehicle)
            {
                w.sLoadingID = nLoadingID.ToString();
                nLoadingID++;
            }
        }
        aSetupPosition.Clear();
        foreach (Counter c in m_world.aCounterList)
        {
            // Each weapon an infantry counter carries gets its own OW row, written before that
            // counter's OI row.
            if (c.bIsInfantry && c.bHasSmallWeapons)
            {
                foreach (pSmallWeapon p in c.pInfantry.GetSmallWeapons())
                {
                    SetupPosition spos = new SetupPosition(Types.SetupPositionType.SmallWeaponType, c.actualCounterHex, c, p, Types.VehicleDirection.undefined, null, null, 0);
                    aSetupPosition.Add(spos);
                }
            }
            if (c.bIsInfantry)
            {
                SetupPosition spos = new SetupPosition(Types.SetupPositionType.InfantryType, c.actualCounterHex, c, null, Types.VehicleDirection.undefined, null, null, 0);
                aSetupPosition.Add(spos);
            }
            else if (c.bIsVehicle)
            {
                SetupPosition spos = new SetupPosition(Types.SetupPositionType.VehicleType, c.actualCounterHex, c, null, c.VCA_Direction, null, null, 0);
                // Vehicles saved from the editor are always stored as manned.
                if (bIsWorldScenarioEdit)
                {
                    spos.bIsUnMannedGun = false;
                }
                aSetupPosition.Add(spos);
            }
        }
        // Only vehicle wrecks are stored, as ordinary OV rows.
        foreach (Counter c in m_world.aWrecks)
        {
            if (c.bIsVehicle)
            {
                SetupPosition spos = new SetupPosition(Types.SetupPositionType.VehicleType, c.actualCounterHex, c, null, c.VCA_Direction, null, null, 0);
                aSetupPosition.Add(spos);
            }
        }

        // Per-hex state: AI gun and hiding markers keep their original hex, and ruins, active fire
        // or smoke, arrows and loose weapons each become a row.
        foreach (Hex h in m_hexField.getAllHex(true))
        {
            if (h.bHasAIGunLoaction)
            {
                SetupPosition sp = new SetupPosition(Types.SetupPositionType.AI_Gun_LocationType, h, null, null, h.AI_Gun_Location.Direction, h.AI_Gun_Location.OriginalHex, null, 0);
                aSetupPosition.Add(sp);
            }
            if (h.bHasAI_HIP_Loaction)
            {
                SetupPosition sp = new SetupPosition(Types.SetupPositionType.AI_HIP_LocationType, h, null, null, Types.VehicleDirection.undefined, h.AI_HIP_Location.OriginalHex, null, 0);
                aSetupPosition.Add(sp);
            }
            if (h.bIsRuin)
            {
                SetupPosition sp = new SetupPosition(Types.SetupPositionType.Ruin, h, null, null, Types.VehicleDirection.undefined, null, null, 0);
                aSetupPosition.Add(sp);
            }
            if (h.GetFlameBlazeSmoke() != null)
            {
                FlameBlazeSmoke fbs = h.GetFlameBlazeSmoke();
                if (fbs.bIsBlaze || fbs.bIsFlame || fbs.bIsDispersed || fbs.bIsSmokeShell || fbs.bIsDriftingBlazeSmoke || fbs.bIsDriftingBurningWreckSmoke)
                {
                    SetupPosition sp = new SetupPosition(Types.SetupPositionType.FlameBlazeSmoke, h, null, null, Types.VehicleDirection.undefined, null, null, 0);
                    aSetupPosition.Add(sp);
                }
            }
            if (h.bHasReinForcementArrow)
            {
                ReinForcementArrow ra = h.ReinForcementArrow;
                // An autosave keeps only arrows with a defined nationality, while a scenario save
                // keeps every arrow.
                if (_bAutoSaveGame)
                {
                    if (ra.Nationality != Types.Nationality.Undefined)
                    {
                        SetupPosition sp = new SetupPosition(Types.SetupPositionType.ReinForcementArrow, h, null, null, Types.VehicleDirection.undefined, null, null, 0);
                        aSetupPosition.Add(sp);
                    }
                }
                else
                {
                    SetupPosition sp = new SetupPosition(Types.SetupPositionType.ReinForcementArrow, h, null, null, Types.VehicleDirection.undefined, null, null, 0);
                    aSetupPosition.Add(sp);
                }
            }
            if (h.bHasExitArrow)
            {
                SetupPosition sp = new SetupPosition(Types.SetupPositionType.ExitArrow, h, null, null, Types.VehicleDirection.undefined, null, null, 0);
                aSetupPosition.Add(sp);
            }

            // Weapons lying on the ground are saved only from a running game, not from the editor.
            if (!bIsWorldScenarioEdit)
            {
                foreach (pSmallWeapon p in h.aUnpossessedSmallWeapons)
                {
                    SetupPosition sp = new SetupPosition(Types.SetupPositionType.SmallWeaponType, h, null, p, Types.VehicleDirection.undefined, null, null, 0);
                    aSetupPosition.Add(sp);
                }
            }

        }


        // Victory locations that belong to exit arrows are skipped; the RX rows cover those.
        foreach (VictoryLocation vpl in FlagSymbols.aVictoryLocation)
        {
            if (!vpl.bIsExitArrow)
            {
                SetupPosition sp = new SetupPosition(Types.SetupPositionType.VictoryLocationType, vpl.hSetupHex, null, null, Types.VehicleDirection.undefined, null, vpl, 0);
                aSetupPosition.Add(sp);
            }
        }

        //Pre Save Test
        string sSave = "";
        // Serialises every row into a throwaway string before the file is opened. A StreamWriter
        // truncates its target on creation, so an exception in sGetSetupPositionValues here leaves
        // any existing file untouched instead of half-written.
        try
        {
            foreach (SetupPosition sp in aSetupPosition)
            {
                switch (sp.setupPositionType)
                {
                    case Types.SetupPositionType.VehicleType:
                        sSave += "OV;" + sp.sGetSetupPositionValues() + sNewLine;
                        break;
                    case Types.SetupPositionType.InfantryType:
                        sSave += "OI;" + sp.sGetSetupPositionValues() + sNewLine;
                        break;
                    case Types.SetupPositionType.VictoryLocationType:
                        sSave += "OP;" + sp.sGetSetupPositionValues() + sNewLine;
                        break;
                    case Types.SetupPositionType.AI_Gun_LocationType:
                        sSave += "OG;" + sp.sGetSetupPositionValues() + sNewLine;
                        break;
                    case Types.SetupPositionType.AI_HIP_LocationType:
                        sSave += "OH;" + sp.sGetSetupPositionValues() + sNewLine;
                        break;
                    case Types.SetupPositionType.SmallWeaponType:
                        sSave += "OW;" + sp.sGetSetupPositionValues() + sNewLine;
                        break;
                    case Types.SetupPositionType.Ruin:
                        sSave += "OR;" + sp.sGetSetupPositionValues() + sNewLine;
                        break;
                    case Types.SetupPositionType.FlameBlazeSmoke:
                        sSave += "OB;" + sp.sGetSetupPositionValues() + sNewLine;
                        break;
                    case Types.SetupPositionType.ReinForcementArrow:
                        sSave += "RF;" + sp.sGetSetupPositionValues() + sNewLine;
                        break;
                    case Types.SetupPositionType.ExitArrow:
                        sSave += "RX;" + sp.sGetSetupPositionValues() + sNewLine;
                        break;
                    default:
                        break;
                }
            }
            foreach (ReinForcementArrow ra in aReinForcementArrow)
            {
                foreach (SetupPosition sp in ra.aSetupPosition)
                {
                    switch (sp.setupPositionType)
                    {
                        case Types.SetupPositionType.VehicleType:
                            sSave += "RV;" + sp.sGetSetupPositionValues() + sNewLine;
                            break;
                        case Types.SetupPositionType.InfantryType:
                            sSave += "RI;" + sp.sGetSetupPositionValues() + sNewLine;
                            break;
                        case Types.SetupPositionType.SmallWeaponType:
                            sSave += "RW;" + sp.sGetSetupPositionValues() + sNewLine;
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        catch (Exception e)
        {
            // Logs the failure together with the text built so far and aborts the whole save,
            // including the backup and the reset of bAutoSaveGame.
            Debug.LogError("Pre Save Test SaveScenarioToFile " + e.Message + " " + m_sScenarioFileName + sNewLine + sSave);
            return;
        }

        //Save
        sSave = "";
        try
        {
            // The stored names are replaced before the path is built, so sScenarioName below
            // already reflects the new file name.
            m_sScenarioFileName = _sScenarioFileName;
            m_sMapName = _sMapFileName;
            if (bAutoSaveGame)
            {
                sShortPath = "Auto Save " + m_world.nAktuelTurn.ToString() + " " + sScenarioName + ".scen";
                path = myFunctions.Functions.MakeStreamingAssetsPathToFile("AutoSave", sShortPath);
            }
            else
            {
                sShortPath = m_sScenarioFileName;

                path = myFunctions.Functions.MakePathToScenario(nScenarioType, sShortPath);
            }
            // Creates or overwrites the target file.
            StreamWriter sw = new StreamWriter(path);

            // Fills an empty author from the World's author name, then from the AuthorName player
            // preference; a warning is logged only when the preference also holds an empty name.
            if (m_sAuthor.Trim() == "")
            {
                m_sAuthor = m_world.sAuthorName;
                if ((m_sAuthor.Trim() == "") && PlayerPrefs.HasKey("AuthorName"))
                {
                    m_sAuthor = PlayerPrefs.GetString("AuthorName", m_sAuthor);
                    if (m_sAuthor.Trim() == "")
                    {
                        Debug.LogWarning("No Author Name");
                    }
                }
            }

            // An autosave is never stored as a continuation.
            if (bAutoSaveGame)
            {
                bIsContinuation = false;
            }

            // File line fields: 1 scenario type as int, 2 next scenario, 3 difficulty, 4
            // continuation flag, 5 campaign name, 6 author, 7 transition type, 8 location.
            // SetContinuationOnOff and the header readers rely on these indexes.
            sSave = "File;" + ((int)nScenarioType).ToString() + ";" +
                                        m_sNextScenarioName + ";" +
                                        nScenarioDifficulty.ToString() + ";" +
                                        myFunctions.Functions.BoolToString(bIsContinuation) + ";" +
                                        sCampaignName + ";" +
                                        m_sAuthor + ";" + myFunctions.Functions.TransitionToNextScenarioType_ToString(m_TransitionToNextScenarioType) + ";" + m_sLocation + ";";

            sSave = myFunctions.Functions.FillEndStrings(sSave);
            sw.WriteLine(sSave);


            // A scenario save always starts at turn 0, so the turn field below is written as 0.
            if (!bAutoSaveGame)
            {
                m_world.SetAktuelTurn(0);
            }


            // Scenario line fields: 1 name, 2 the literal "Map", 3 map, 4 turn, 5 north, 6 wind
            // direction, 7 wind strength, 8 defend, 9 snow, 10 paved roads, 11 victory mode, 12
            // turns to exit, 13 percent to exit, 14 CVP to exit, 15 exit point type, 16 installed
            // folder (autosave only), 17 from resource, 18 continue after victory, 19 theater.
            // LoadScenarioFromFile reads exactly these indexes.
            sSave = "Scenario;" + sScenarioName + ";Map;" + sMapName + ";" +
                                        m_world.nAktuelTurn.ToString() + ";" +
                                        nNorthDirection.ToString() + ";" +
                                        nWindDirection.ToString() + ";" +
                                        nWindStrength.ToString() + ";" + myFunctions.Functions.BoolToString(bDefend);
            sSave = sSave + ";" + nSnow.ToString() + ";" + nPavedRoads.ToString() + ";";
            sSave = sSave + myFunctions.Functions.IntToString((int)nFightForVictoryMode) + ";";
            sSave = sSave + myFunctions.Functions.IntToString(nTurnsToExit) + ";";
            sSave = sSave + myFunctions.Functions.IntToString(nPercentToExit) + ";";
            sSave = sSave + myFunctions.Functions.IntToString(nCVPToExit) + ";";
            sSave = sSave + myFunctions.Functions.IntToString((int)ExitVictoryPointType) + ";";

            if (_bAutoSaveGame)
            {
                sSave = sSave + sInstalledLocalFolder + ";";
            }
            else
            {
                sSave += ";";
            }

            sSave = sSave + myFunctions.Functions.BoolToString(m_bFromResource) + ";";
            sSave = sSave + myFunctions.Functions.BoolToString(bContinueAfterVictory) + ";";
            sSave = sSave + myFunctions.Functions.ScenarioTheaterToString(m_ScenarioTheater) + ";";

            sSave = myFunctions.Functions.FillEndStrings(sSave);
            sw.WriteLine(sSave);

            // Labels alternate with values, so the values sit at fields 2 (year), 4 (month), 6
            // (turns), 8 (temperature), 10 (day) and 12 (seconds); every reader indexes these even
            // positions.
            sSave = "Time;Year;" + m_ScenarioYear.ToString() + ";Month;" + m_ScenarioMonth.ToString() + ";Turns;" + nTurns.ToString() +
                        ";Temperatur;" + m_nScenariotEC.ToString() + ";Day;" + m_ScenarioDay.ToString() + ";Sec;" + nTimeSecondsPlaid.ToString();
            sSave = myFunctions.Functions.FillEndStrings(sSave);
            sw.WriteLine(sSave);

            //Victory point Player potential At start , to achive during a continued mission
            if (!bAutoSaveGame)
            {
                m_world.nPlayer_VictoryPoints = 0;
                m_world.nPlayer_ExitPoints = 0;
            }

            // Factions line fields: 2 and 4 are slot A's fraction and nation, 6 and 8 are slot
            // B's, then 9 play-as-Axis, 10 points to win, 11 count CVP, 12 and 13 Allied and Axis
            // fatigue, 14 autosave flag, 15 player victory points, 16 and 17 Allied and Axis ammo,
            // 18 exit points.
            sSave = "Factions;AFaction;" + PlayerAFraction + ";ANation;" + PlayerANation.ToString() + ";BFaction;";
            sSave += PlayerBFraction.ToString() + ";BNation;" + PlayerBNation.ToString() + ";" + myFunctions.Functions.BoolToString(bPlayAsAxisFraction) + ";" + nVictoryPointsToWin.ToString()
                                                    + ";" + myFunctions.Functions.BoolToString(bCountCVP) + ";" + nScenario_Allied_Fatigue.ToString()
                                                    + ";" + nScenario_Axis_Fatigue.ToString() + ";" + myFunctions.Functions.BoolToString(bAutoSaveGame)
                                                    + ";" + m_world.nPlayer_VictoryPoints + ";" + nScenario_Allied_AmmoLevel + ";" + nScenario_Axis_AmmoLevel
                                                    + ";" + m_world.nPlayer_ExitPoints;

            sSave = myFunctions.Functions.FillEndStrings(sSave);
            sw.WriteLine(sSave);

            // Description and aftermath go through ReplaceTextEnds here and back through
            // PlaceTextEnds on load. Fixed trailing semicolons are appended instead of calling
            // FillEndStrings.
            sSave = "Description;";
            sSave = sSave + myFunctions.Functions.ReplaceTextEnds(m_sScenarioDescription) + ";";
            sSave = sSave + myFunctions.Functions.ReplaceTextEnds(m_sScenarioAftermath) + ";";

            sSave += ";;;;;;;;;;;;;;;;;;;;;;;;;;";
            sw.WriteLine(sSave);

            if (bIsTutorial)
            {
                // Tutorial texts in fields 1 to 4 and the end condition as an int in field 5;
                // LoadScenarioFromFile reads the same positions.
                sSave = "Tutorial;" + myFunctions.Functions.ReplaceTextEnds(m_sTutorialDescription) + ";";
                sSave = sSave + myFunctions.Functions.ReplaceTextEnds(m_sTutorialChapter) + ";";
                sSave = sSave + myFunctions.Functions.ReplaceTextEnds(m_sTutorialAdvisor) + ";";
                sSave = sSave + myFunctions.Functions.ReplaceTextEnds(m_sTutorialEnd) + ";";

                sSave = sSave + ((int)(m_TutorialEndsAfter)).ToString() + ";";
                sSave += ";;;;;;;;;;";
                sw.WriteLine(sSave);
            }
            // The real write repeats the tag mapping of the pre-save test, one line per row in
            // aSetupPosition order.
            foreach (SetupPosition sp in aSetupPosition)
            {
                switch (sp.setupPositionType)
                {
                    case Types.SetupPositionType.VehicleType:
                        sw.WriteLine("OV;" + sp.sGetSetupPositionValues());
                        break;
                    case Types.SetupPositionType.InfantryType:
                        sw.WriteLine("OI;" + sp.sGetSetupPositionValues());
                        break;
                    case Types.SetupPositionType.VictoryLocationType:
                        sw.WriteLine("OP;" + sp.sGetSetupPositionValues());
                        break;
                    case Types.SetupPositionType.AI_Gun_LocationType:
                        sw.WriteLine("OG;" + sp.sGetSetupPositionValues());
                        break;
                    case Types.SetupPositionType.AI_HIP_LocationType:
                        sw.WriteLine("OH;" + sp.sGetSetupPositionValues());
                        break;
                    case Types.SetupPositionType.SmallWeaponType:
                        sw.WriteLine("OW;" + sp.sGetSetupPositionValues());
                        break;
                    case Types.SetupPositionType.Ruin:
                        sw.WriteLine("OR;" + sp.sGetSetupPositionValues());
                        break;
                    case Types.SetupPositionType.FlameBlazeSmoke:
                        sw.WriteLine("OB;" + sp.sGetSetupPositionValues());
                        break;
                    case Types.SetupPositionType.ReinForcementArrow:
                        sw.WriteLine("RF;" + sp.sGetSetupPositionValues());
                        break;
                    case Types.SetupPositionType.ExitArrow:
                        sw.WriteLine("RX;" + sp.sGetSetupPositionValues());
                        break;
                    default:
                        break;
                }
            }
            // Units still waiting at arrows are written last, tagged RV, RI and RW. On load the
            // arrow's hex links them back to it.
            foreach (ReinForcementArrow ra in aReinForcementArrow)
            {
                foreach (SetupPosition sp in ra.aSetupPosition)
                {
                    switch (sp.setupPositionType)
                    {
                        case Types.SetupPositionType.VehicleType:
                            sw.WriteLine("RV;" + sp.sGetSetupPositionValues());
                            break;
                        case Types.SetupPositionType.InfantryType:
                            sw.WriteLine("RI;" + sp.sGetSetupPositionValues());
                            break;
                        case Types.SetupPositionType.SmallWeaponType:
                            sw.WriteLine("RW;" + sp.sGetSetupPositionValues());
                            break;
                        default:
                            break;
                    }
                }
            }



            sw.Close();


            if (m_world.bIsMe)
            {
                Debug.Log(path + " Saved");
            }
        }
        catch (Exception e)
        {
            Debug.Log("File Error in SaveScenarioToFile  " + _sScenarioFileName + " " + e.Message);
        }

        if (!bAutoSaveGame)
        {
            // Only scenario saves are backed up; autosaves are not.
            World.BackUpFile(sShortPath);
        }
        // Reset so that later code reads the flag as off until the next autosave sets it again.
        bAutoSaveGame = false;
    }

    public bool bScenarioAndMapFileOk(string _sScenarioFileName, Types.ScenarioTypeToLoad _scenarioTypeToLoad, bool _bFromAutoSave, bool _bFromResource)
    {
        if (_bFromAutoSave)
        {
            return false;
        }
        return false;

    }

    public bool bFromResource
    {
        get { return m_bFromResource; }
        set { m_bFromResource = value; }
    }

    /// <summary>
    /// Reads a scenario from disk or from Resources and parses each line by its tag. For a preview
    /// (bForToShowContent) only settings and the temp lists are filled. For a real load the old
    /// scenario is cleaned up, the map is loaded while the Scenario line is parsed, units carried
    /// over from a previous part are merged in, map effects and arrows are applied and
    /// reinforcement rows are attached to arrows. Returns false only when the file is missing.
    /// </summary>
    public bool LoadScenarioFromFile(string _sScenarioFileName, MapLoader _mapLoader, bool _bFromAutoSave, PanelProgress panelProgress, bool _bIsShiftedMap, bool bForToShowContent, Types.ScenarioTypeToLoad _scenarioTypeToLoad, bool _bFromResource, CampaignLoader _CampaignLoader)
    {
        m_bFromResource = _bFromResource;

        if (_mapLoader != null)
        {
            ScenarioLoaderMapLoader = _mapLoader;
        }

        List<string> aScenarioFileLines = new List<string>();
        List<SetupPosition> aScenSetupPosition;
        List<SetupPosition> aScenReinfSetupPosition;

        m_scenarioTypeToLoad = _scenarioTypeToLoad;

        // Workshop loads pass the installed folder to the map loader, except for previews. Any
        // other load clears it on both objects.
        if (_scenarioTypeToLoad == Types.ScenarioTypeToLoad.Workshop)
        {
            if (!bForToShowContent)
            {
                ScenarioLoaderMapLoader.sInstalledLocalFolder = sInstalledLocalFolder;
            }
        }
        else
        {
            if (ScenarioLoaderMapLoader != null)
            {
                ScenarioLoaderMapLoader.sInstalledLocalFolder = "";
                sInstalledLocalFolder = "";
            }
        }

        if (bForToShowContent)
        {
            // A preview parses into the temp lists, so the live positions, arrows and map objects
            // are not touched.
            aTempSetupPosition.Clear();
            aTempReinfSetupPosition.Clear();

            aScenSetupPosition = aTempSetupPosition;
            aScenReinfSetupPosition = aTempReinfSetupPosition;
        }
        else
        {
            // A real load first destroys every object of the previous scenario.
            CleanUp();

            aSetupPosition.Clear();

            aScenSetupPosition = aSetupPosition;
            aScenReinfSetupPosition = aReinfSetupPosition;
        }

        m_sScenarioDescription = "";
        m_sScenarioAftermath = "";
        m_sTutorialDescription = "";
        m_sTutorialChapter = "";
        m_sTutorialAdvisor = "";
        m_sTutorialEnd = "";


        SetSenarioFileName(_sScenarioFileName);

        // A name containing "Auto Save " always means an autosave, and autosaves are read from
        // disk; field 17 may switch m_bFromResource back on later.
        if (_sScenarioFileName.Contains("Auto Save "))
        {
            _bFromAutoSave = true;
            m_bFromResource = false;
        }
        // Outside the editor, whether the scenario is a built-in resource is decided by its name.
        if (!_bFromAutoSave && !bIsWorldScenarioEdit)
        {
            if (myFunctions.Functions.bIsResourceScenario(_sScenarioFileName))
            {
                m_bFromResource = true;
            }
            else
            {
                m_bFromResource = false;
            }
        }


        if (!m_bFromResource)
        {
            string path = "";

            if (_bFromAutoSave)
            {
                path = myFunctions.Functions.MakePathToScenario("AutoSave", _sScenarioFileName);
                if (!myFunctions.Functions.FileExists(path))
                {
                    Debug.LogError("File not exsists " + path);
                    // A missing autosave also sends the game UI back to the main menu before
                    // returning false.
                    m_world.GameUI.ButtonMainMenu();


                    return false;
                }
            }
            else
            {
                path = myFunctions.Functions.MakePathToScenario(_scenarioTypeToLoad, _sScenarioFileName, this);
                if (bDebugLoad)
                {
                    Debug.Log("Load >" + path + "<");
                }
                if (!myFunctions.Functions.FileExists(path))
                {
                    Debug.LogError("File not exsists " + path);
                    return false;
                }
            }


            StreamReader sr = new StreamReader(path);
            if (sr != null)
            {
                string str = "";
                // Blank lines are dropped so the tag dispatch never sees an empty first field.
                while ((str = sr.ReadLine()) != null)
                {
                    if (str.Trim() != "")
                    {
                        aScenarioFileLines.Add(str);
                    }
                }
                sr.Close();
            }
        }
        else
        {
            // Resources.Load takes the asset path without an extension. Lines are split on '\n',
            // and any '\r' from Windows line ends is replaced with a space and trimmed away.
            _sScenarioFileName = _sScenarioFileName.Replace(".scen", "");
            TextAsset mapTextAsset = Resources.Load<TextAsset>
              ("Scenarios\\"
              + _sScenarioFileName);
            if (mapTextAsset != null)
            {
                string[] lineArray = mapTextAsset.text.Split('\n');
                foreach (string str in lineArray)
                {
                    string sr = str;
                    sr = sr.Replace('\r', ' ');
                    sr = sr.TrimEnd();
                    if (sr != "")
                    {
                        aScenarioFileLines.Add(sr);
                    }
                }
            }
            else
            {
                Debug.LogError("Error reading the Scenario from Resources >" + _sScenarioFileName + "<");
            }
        }


        foreach (string l in aScenarioFileLines)
        {
            // Each line is split on ';' and dispatched on its tag in field 0; unknown tags are
            // ignored.
            string[] a = l.Split(';');

            switch (a[0])
            {
                case "File":
                    nScenarioType = (Types.ScenarioType)myFunctions.Functions.StringToInt(a[1]);
                    nScenarioDifficulty = myFunctions.Functions.StringToInt(a[3]);
                    // Only the scenario type, difficulty, author and location are kept from this
                    // line, together with the year and month fields read below.
                    m_sAuthor = a[6].Trim();

                    m_ScenarioYear = myFunctions.Functions.StringToInt(a[2]);
                    if (m_ScenarioYear == 0) m_ScenarioYear = 1941;
                    m_ScenarioMonth = myFunctions.Functions.StringToInt(a[4]);
                    if (m_ScenarioMonth == 0) m_ScenarioMonth = 3;
                    m_sLocation = a[8].Trim();

                    break;
                case "Scenario":
                    // The file name is rebuilt from field 1, so a file renamed on disk still
                    // reports the scenario name stored inside it.
                    SetSenarioFileName(a[1].Trim() + ".scen");
                    bNextScenarioIsContinuation = false;

                    // During a campaign the transition type, the next scenario and both
                    // continuation flags come from the campaign loader. A next scenario name
                    // missing ".scen" gets it appended, and when there is no next scenario the
                    // next part cannot be a continuation.
                    if ((_CampaignLoader != null) && _CampaignLoader.bCampaignStarted)
                    {
                        m_TransitionToNextScenarioType = _CampaignLoader.GetTransitionToThis(sScenarioFileName);
                        m_sNextScenarioName = _CampaignLoader.sGetNextScenarioFileName(sScenarioFileName);
                        bIsContinuation = _CampaignLoader.bIsContinuation(sScenarioFileName);
                        bNextScenarioIsContinuation = _CampaignLoader.bNextScenarioIsContinuation(sScenarioFileName);
                        if (m_sNextScenarioName != "")
                        {
                            if (!m_sNextScenarioName.Contains(".scen"))
                            {
                                m_sNextScenarioName = m_sNextScenarioName + ".scen";
                            }
                        }
                        else
                        {
                            bNextScenarioIsContinuation = false;
                        }
                    }

                    m_sMapName = a[3];
                    m_nGameTurn = myFunctions.Functions.StringToInt(a[4]);
                    nNorthDirection = myFunctions.Functions.StringToInt(a[5]);
                    nWindDirection = myFunctions.Functions.StringToInt(a[6]);
                    nWindStrength = myFunctions.Functions.StringToInt(a[7]);
                    bDefend = myFunctions.Functions.StringToBool(a[8]);
                    nSnow = myFunctions.Functions.StringToInt(a[9]);
                    nPavedRoads = myFunctions.Functions.StringToInt(a[10]);
                    nFightForVictoryMode = (Types.FightForVictoryMode)myFunctions.Functions.StringToInt(a[11]);
                    nTurnsToExit = myFunctions.Functions.StringToInt(a[12]);
                    nPercentToExit = myFunctions.Functions.StringToInt(a[13]);
                    nCVPToExit = myFunctions.Functions.StringToInt(a[14]);
                    ExitVictoryPointType = (Types.ExitVictoryPointType)myFunctions.Functions.StringToInt(a[15]);

                    // Everything below changes the live map and World, so it runs only for a real
                    // load.
                    if (!bForToShowContent)
                    {
                        if (_bFromAutoSave && (a[16] != ""))
                        {
                            sInstalledLocalFolder = a[16];
                            _mapLoader.sInstalledLocalFolder = sInstalledLocalFolder;
                        }

                        // The non-short-circuit & evaluates both flags, which gives the same
                        // result as && for plain bools. An autosave of a resource scenario
                        // restores the resource flag from field 17.
                        if (!m_bFromResource & _bFromAutoSave)
                        {
                            m_bFromResource = myFunctions.Functions.StringToBool(a[17]);
                        }

                        // Continue-after-victory is restored only from autosaves; a fresh start
                        // always clears it.
                        if (_bFromAutoSave)
                        {
                            bContinueAfterVictory = myFunctions.Functions.StringToBool(a[18]);
                        }
                        else
                        {
                            bContinueAfterVictory = false;
                        }

                        m_ScenarioTheater = myFunctions.Functions.StringToScenarioTheater(a[19]);

                        // Snow and paved-road state is set on the hex field before the map text is
                        // loaded. Day, night, desert, snow and roads are then applied to the
                        // loaded map. This happens while parsing, so the map is in place before
                        // the object rows that follow in a saved file are turned into
                        // SetupPositions.
                        m_hexField.SetSnowPavedRoads(nSnow == 1, nPavedRoads == 1);
                        _mapLoader.LoadFromTextFile(m_hexField, m_sMapName, panelProgress, m_world, false, m_bFromResource);

                        m_world.SetDayNightSnowLight(m_sScenarioFileName);//also sets true/false weather mapLoader
                        _mapLoader.SetDayNight(m_world.bIsNight);
                        _mapLoader.SetDesertOn(_mapLoader.ScenarioTheater == Types.ScenarioTheater.Africa);
                        _mapLoader.SetSnowOn(nSnow == 1);
                        _mapLoader.SetPavedRoadsOn(nPavedRoads == 1);
                    }
                    break;
                case "Time":
                    // Same defaults as the field initialisers: year 0 becomes 1941, month 0
                    // becomes 3 and day 0 becomes 1.
                    m_ScenarioYear = myFunctions.Functions.StringToInt(a[2]);
                    if (m_ScenarioYear == 0) m_ScenarioYear = 1941;
                    m_ScenarioMonth = myFunctions.Functions.StringToInt(a[4]);
                    if (m_ScenarioMonth == 0) m_ScenarioMonth = 3;
                    m_ScenarioDay = myFunctions.Functions.StringToInt(a[10]);
                    if (m_ScenarioDay == 0) m_ScenarioDay = 1;
                    nTurns = myFunctions.Functions.StringToInt(a[6]);
                    m_nScenariotEC = myFunctions.Functions.StringToInt(a[8]);
                    nTimeSecondsPlaid = myFunctions.Functions.StringToInt(a[12]);
                    break;
                case "Factions":
                // Both spellings of the tag are accepted for this line.
                case "Fractions":
                    PlayerAFraction = myFunctions.Functions.StringToFraction(a[2]);
                    PlayerANation = myFunctions.Functions.StringToNationality(a[4]); ;
                    PlayerBFraction = myFunctions.Functions.StringToFraction(a[6]);
                    PlayerBNation = myFunctions.Functions.StringToNationality(a[8]); ;

                    bPlayAsAxisFraction = myFunctions.Functions.StringToBool(a[9]);

                    // Goes through the property setter, so a stored value above 9 becomes 5.
                    nVictoryPointsToWin = myFunctions.Functions.StringToInt(a[10]);
                    bCountCVP = myFunctions.Functions.StringToBool(a[11]);

                    nScenario_Allied_Fatigue = myFunctions.Functions.StringToInt(a[12]);
                    if (nScenario_Allied_Fatigue == 0) nScenario_Allied_Fatigue = 3;
                    nScenario_Axis_Fatigue = myFunctions.Functions.StringToInt(a[13]);
                    if (nScenario_Axis_Fatigue == 0) nScenario_Axis_Fatigue = 3;

                    // Only an autosave carries earned victory and exit points, and they are
                    // restored into the World only on a real load.
                    bAutoSaveGame = myFunctions.Functions.StringToBool(a[14]);
                    if (!bForToShowContent)
                    {
                        if (bAutoSaveGame)
                        {

                            m_world.nPlayer_VictoryPoints = myFunctions.Functions.StringToInt(a[15]);
                        }
                    }

                    nScenario_Allied_AmmoLevel = myFunctions.Functions.StringToInt(a[16]);
                    if (nScenario_Allied_AmmoLevel == 0) nScenario_Allied_AmmoLevel = 2;
                    nScenario_Axis_AmmoLevel = myFunctions.Functions.StringToInt(a[17]);
                    if (nScenario_Axis_AmmoLevel == 0) nScenario_Axis_AmmoLevel = 2;

                    if (!bForToShowContent)
                    {
                        if (bAutoSaveGame)
                        {

                            m_world.nPlayer_ExitPoints = myFunctions.Functions.StringToInt(a[18]);
                        }
                    }
                    break;
                case "Description":
                    m_sScenarioDescription = myFunctions.Functions.PlaceTextEnds(a[1]);
                    m_sScenarioAftermath = myFunctions.Functions.PlaceTextEnds(a[2]);
                    break;
                case "Tutorial":
                    m_sTutorialDescription = myFunctions.Functions.PlaceTextEnds(a[1]);
                    m_sTutorialChapter = myFunctions.Functions.PlaceTextEnds(a[2]);
                    m_sTutorialChapter = myFunctions.Functions.PlaceTextEnds(a[2]);
                    m_sTutorialAdvisor = myFunctions.Functions.PlaceTextEnds(a[3]);
                    m_sTutorialEnd = myFunctions.Functions.PlaceTextEnds(a[4]);
                    m_TutorialEndsAfter = (Types.TutorialEndsAfter)myFunctions.Functions.StringToInt(a[5]);
                    break;
                // Object rows go into whichever list was chosen above: the live list for a load,
                // the temp list for a preview.
                case "OV":
                    aScenSetupPosition.Add(new SetupPosition(Types.SetupPositionType.VehicleType, a, m_hexField));
                    break;
                case "OI":
                    aScenSetupPosition.Add(new SetupPosition(Types.SetupPositionType.InfantryType, a, m_hexField));
                    break;
                case "OW":
                    aScenSetupPosition.Add(new SetupPosition(Types.SetupPositionType.SmallWeaponType, a, m_hexField));
                    break;
                case "OP":
                    aScenSetupPosition.Add(new SetupPosition(Types.SetupPositionType.VictoryLocationType, a, m_hexField));
                    break;
                case "OG":
                    aScenSetupPosition.Add(new SetupPosition(Types.SetupPositionType.AI_Gun_LocationType, a, m_hexField));
                    break;
                case "OH":
                    aScenSetupPosition.Add(new SetupPosition(Types.SetupPositionType.AI_HIP_LocationType, a, m_hexField));
                    break;
                case "OR":
                    aScenSetupPosition.Add(new SetupPosition(Types.SetupPositionType.Ruin, a, m_hexField));
                    break;
                case "OB":
                    aScenSetupPosition.Add(new SetupPosition(Types.SetupPositionType.FlameBlazeSmoke, a, m_hexField));
                    break;
                case "RF":
                    aScenSetupPosition.Add(new SetupPosition(Types.SetupPositionType.ReinForcementArrow, a, m_hexField));
                    break;
                case "RX":
                    aScenSetupPosition.Add(new SetupPosition(Types.SetupPositionType.ExitArrow, a, m_hexField));
                    break;

                // Reinforcement rows are collected separately and attached to arrows after all
                // lines are read.
                case "RV":
                    aScenReinfSetupPosition.Add(new SetupPosition(Types.SetupPositionType.VehicleType, a, m_hexField));
                    break;
                case "RI":
                    aScenReinfSetupPosition.Add(new SetupPosition(Types.SetupPositionType.InfantryType, a, m_hexField));
                    break;
                case "RW":
                    aScenReinfSetupPosition.Add(new SetupPosition(Types.SetupPositionType.SmallWeaponType, a, m_hexField));
                    break;

                default:
                    break;
            }
        }



        if (!bForToShowContent)
        {
            // Units carried over from the previous part are merged in outside the editor. Each is
            // shifted onto the new map; units that land on a hex join the setup, and those that
            // land off the map are sent to reinforcements arriving on turn 1. Wrecks that land off
            // the map are dropped.
            if (!bIsWorldScenarioEdit && aSetupPositionForContinuation.Count > 0)
            {
                CheckSetupPositionForContinuation("LoadScenarioFromFile");

                foreach (SetupPosition sp in aSetupPositionForContinuation)
                {
                    sp.GetShiftedHex(m_hexField);

                    if (sp.SetupHex != null)
                    {
                        aSetupPosition.Add(sp);
                    }
                    else
                    {
                        if (!sp.bIsWreck && !sp.bIsBurningWreck)
                        {
                            Add_Player_Units_To_ReinForcements(sp, 1, m_TransitionToNextScenarioType, "all not on shifted part");

                        }
                        else
                        {
                            Debug.Log("exclude " + sp.sName);
                        }
                    }
                }
            }


            // Applies the rows that change the map itself. Ruins toggle in the editor, while in
            // play the hex becomes a ruin and a ruined bridge turns into water terrain.
            foreach (SetupPosition sp in aSetupPosition)
            {
                switch (sp.setupPositionType)
                {
                    case Types.SetupPositionType.Ruin:
                        if (sp.SetupHex != null)
                        {
                            if (bIsWorldScenarioEdit)
                            {
                                sp.SetupHex.ToggleRuinInEditMode();
                            }
                            else
                            {
                                sp.SetupHex.SwitchToRuin();

                                if (sp.SetupHex.terrainType == Types.TerrainType.Bridge)
                                {
                                    sp.SetupHex.terrainType = Types.TerrainType.Water;
                                }
                            }

                        }
                        break;
                    case Types.SetupPositionType.FlameBlazeSmoke:
                        // Reuses an existing fire/smoke object on the hex or creates one at the
                        // ground hex centre, then calls Init once for every effect flag the row
                        // has set. Flames and blazes are neutral, while smoke keeps the firer's
                        // fraction.
                        FlameBlazeSmoke fbs = sp.SetupHex.GetFlameBlazeSmoke();

                        if (fbs == null)
                        {
                            fbs = m_world.CreatFlameBlazeSmoke(sp.SetupHex.GroundHex().center);
                        }
                        if (sp.m_bIsFlame)
                        {
                            fbs.Init(sp.SetupHex.GroundHex(), Types.FireSmokeType.FlameSetup, m_world.nScenarioEC_DRM, Types.Fraction.Neutral);
                        }
                        if (sp.m_bIsBlaze)
                        {
                            fbs.Init(sp.SetupHex.GroundHex(), Types.FireSmokeType.Blaze, m_world.nScenarioEC_DRM, Types.Fraction.Neutral);
                        }
                        if (sp.m_bIsDispersed)
                        {
                            fbs.Init(sp.SetupHex.GroundHex(), Types.FireSmokeType.DispenserSmoke, m_world.nScenarioEC_DRM, sp.m_firerFraction);
                        }
                        if (sp.m_bIsSmokeGrenade)
                        {
                            fbs.Init(sp.SetupHex.GroundHex(), Types.FireSmokeType.SmokeShell, m_world.nScenarioEC_DRM, sp.m_firerFraction);
                        }
                        if (sp.m_bIsDriftingBlazeSmoke)
                        {
                            fbs.Init(sp.SetupHex.GroundHex(), Types.FireSmokeType.DriftingBlazeSmoke, m_world.nScenarioEC_DRM, sp.m_firerFraction);
                        }
                        if (sp.m_bIsDriftingBurningWreckSmoke)
                        {
                            fbs.Init(sp.SetupHex.GroundHex(), Types.FireSmokeType.DriftingBurningWreckSmoke, m_world.nScenarioEC_DRM, sp.m_firerFraction);
                        }

                        break;
                    case Types.SetupPositionType.ReinForcementArrow:
                        // Arrows are created here from RF and RX rows, so the matching loop below
                        // can find them by hex.
                        CreateReinForcementArrow(sp.SetupHex, sp.Nationality);
                        break;
                       case Types.SetupPositionType.ExitArrow:
                        CreateExitArrow(sp.SetupHex, sp.Nationality, PlayerANation, PlayerBNation);
                        break;
                }


            }
        }


        if (!bForToShowContent)
        {
        // Distributes carried-over units that need an arrow into the reinforcement list first.
        // Each reinforcement row is then attached to the arrow on its hex, without duplicates, and
        // vehicle rows are marked as having their engines started.
        FindReinforcementArrow(aScenReinfSetupPosition);
        foreach (ReinForcementArrow ra in aReinForcementArrow)
        {
            foreach (SetupPosition sp in aScenReinfSetupPosition)
            {
                if (ra.setupHex == sp.SetupHex)
                {
                    if (!ra.aSetupPosition.Contains(sp))
                    {
                        ra.aSetupPosition.Add(sp);
                    }
                    // The arrow takes the nationality of the last row matched to it.
                    ra.Nationality = sp.Nationality;
                    if (sp.setupPositionType == Types.SetupPositionType.VehicleType)
                    {
                        sp.bIsEngineStarted = true;
                    }
                }
            }
            // In play, arrows with no units are hidden; the editor keeps them visible for editing.
            if (ra != null && ra.bIsEmpty && !bIsWorldScenarioEdit)
            {
                ra.Hide();
            }
        }
        // The carried-over lists are cleared so a later load cannot merge the same units again.
        aSetupPositionForContinuation.Clear();
        aReinfSetupPositionForContinuation.Clear();
        }
        // Localised texts replace the file's texts only when they are non-empty; English and user
        // scenarios get their own texts back unchanged.
        if (m_world != null)
        {
            string sDescription = "";
            string sAftermath = "";
            string sLocation = "";

            TranslateScenarioFileTexts(m_world.Localization, _sScenarioFileName, ref sDescription, ref sAftermath, ref sLocation);
            if (sDescription != "")
            {
                m_sScenarioDescription = sDescription;
            }
            if (sAftermath != "")
            {
                m_sScenarioAftermath = sAftermath;
            }

            if (sLocation != "")
            {
                m_sLocation = sLocation;
            }
        }

        return true;
    }

    /// <summary>
    /// Copies the current scenario's .scen file and its .final map into the upload folder,
    /// overwriting existing copies. It copies only when both sources exist, and returns false on a
    /// missing source or any I/O exception.
    /// </summary>
    public bool CopyScenarioFiles(string _sPathToUpload)
    {
        string sScenPath = myFunctions.Functions.MakePathToScenario(Types.ScenarioTypeToLoad.SingleScenario, sScenarioName + ".scen", this);
        string sScenDest = _sPathToUpload + myFunctions.Functions.sGetFolderSeperator() + sScenarioName + ".scen";
        bool bScenOk = false;
        bool bMapOk = false;

        if (File.Exists(sScenPath))
        {
            if (m_bDebugCopy)
            {
                print("OK " + sScenPath);
            }
            bScenOk = true;

            if (File.Exists(sScenDest))
            {
                if (m_bDebugCopy)
                {
                    print("File Exists " + sScenDest);
                }
            }

        }
        else
        {
            Debug.Log("not found " + sScenPath);
        }

        string sMapPath = myFunctions.Functions.MakePathToFinal(sMapName + ".final");
        string sMapDest = _sPathToUpload + myFunctions.Functions.sGetFolderSeperator() + sMapName + ".final";
        if (File.Exists(sMapPath))
        {
            if (m_bDebugCopy)
            {
                print("OK " + sMapPath);
            }

            if (File.Exists(sMapDest))
            {
                if (m_bDebugCopy)
                {
                    print("File Exists " + sMapDest);
                }
            }
            bMapOk = true;
        }
        else
        {
            Debug.Log("not found " + sMapPath);
        }

        if (bScenOk & bMapOk)
        {
            //Copy Scenario
            try
            {
                byte[] readInScenBytes = System.IO.File.ReadAllBytes(sScenPath);
                FileStream fsScen = new FileStream(sScenDest, FileMode.Create);
                fsScen.Write(readInScenBytes, 0, readInScenBytes.Length);
                fsScen.Close();

                //Copy Map
                byte[] readInMapBytes = System.IO.File.ReadAllBytes(sMapPath);
                FileStream fsMap = new FileStream(sMapDest, FileMode.Create);
                fsMap.Write(readInMapBytes, 0, readInMapBytes.Length);
                fsMap.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }
        return false;
    }


    /// <summary>
    /// Editor only. Overwrites the Resources copy of the scenario (name + ".txt") with the current
    /// .scen file, but only when that Resources file already exists; a new resource is never
    /// created.
    /// </summary>
    public bool CopyScenarioFileToResources()
    {
        if (Application.isEditor)
        {
            string sRessourcesFileName = sScenarioName + ".txt";
            string sResourcesPath = Application.dataPath + "\\Resources\\Scenarios\\" + sRessourcesFileName;

            bool bDestOk = false;

            if (File.Exists(sResourcesPath))
            {
                print("Resources Path: " + sResourcesPath);
                bDestOk = true;
            }
            string sScenPath = myFunctions.Functions.MakePathToScenario(Types.ScenarioTypeToLoad.SingleScenario, sScenarioName + ".scen", this);

            if (bDestOk)
            {
                //Copy Scenario
                try
                {

                    byte[] readInScenBytes = System.IO.File.ReadAllBytes(sScenPath);
                    FileStream f = new FileStream(sResourcesPath, FileMode.Create);
                    f.Write(readInScenBytes, 0, readInScenBytes.Length);
                    f.Close();
                    print("Copied to " + sResourcesPath);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }
        return false;
    }


    /// <summary>
    /// Prefers a scenario-specific image in the "512" streaming folder. Otherwise it picks a
    /// generic matchup image from the human and CPU nations and the defend flag. Only German
    /// against Russian or American and the reverse pairings have one; any other pairing leaves the
    /// name empty, and that empty name is passed to the path helper.
    /// </summary>
    public string sGetSteamWorkshopIconPath()
    {
        string sPath = myFunctions.Functions.MakeStreamingAssetsPathToFile("512", sScenarioName + ".png");
        if (System.IO.File.Exists(sPath))
        {
            print("Using 512 " + sPath);
            return sPath;
        }
        print("Not exists 512 " + sPath);

        string sFileName = "";

        switch (HumanPlayerNation)
        {
            case Types.Nationality.National:
                break;
            case Types.Nationality.Japanese:
                break;
            case Types.Nationality.US_Marines:
                break;
            case Types.Nationality.German_Marines:
                break;
            case Types.Nationality.German_Afrika_Corps:
                break;
            case Types.Nationality.Finish:
                break;
            case Types.Nationality.French:
                break;
            case Types.Nationality.Undefined:
                break;
            case Types.Nationality.German:
                switch (CPU_PlayerNation)
                {
                    case Types.Nationality.National:
                        break;
                    case Types.Nationality.Japanese:
                        break;
                    case Types.Nationality.US_Marines:
                        break;
                    case Types.Nationality.German_Marines:
                        break;
                    case Types.Nationality.German_Afrika_Corps:
                        break;
                    case Types.Nationality.Finish:
                        break;
                    case Types.Nationality.French:
                        break;
                    case Types.Nationality.Undefined:
                        break;
                    case Types.Nationality.German:
                        break;
                    case Types.Nationality.Russian:
                        if (bDefend)
                        {
                            sFileName = "German_v_Russian_Defense.png";
                        }
                        else
                        {
                            sFileName = "German_v_Russian_Attack.png";
                        }
                        break;
                    case Types.Nationality.American:
                        if (bDefend)
                        {
                            sFileName = "German_v_American_Defense.png";
                        }
                        else
                        {
                            sFileName = "German_v_American_Attack.png";
                        }
                        break;
                    case Types.Nationality.USSR_Marines:
                        break;
                    case Types.Nationality.British:
                        break;
                    default:
                        break;
                }
                break;
            case Types.Nationality.Russian:
                if (CPU_PlayerNation == Nationality.German)
                {
                    if (bDefend)
                    {
                        sFileName = "Russian_v_German_Defense.png";
                    }
                    else
                    {
                        sFileName = "Russian_v_German_Attack.png";
                    }
                }
                break;
            case Types.Nationality.USSR_Marines:
                break;
            case Types.Nationality.American:
                if (CPU_PlayerNation == Nationality.German)
                {
                    if (bDefend)
                    {
                        sFileName = "American_v_German_Defense.png";
                    }
                    else
                    {
                        sFileName = "American_v_German_Attack.png";
                    }
                }
                break;
            case Types.Nationality.British:
                break;
            case Types.Nationality.Hungarian:
                break;
            default:
                break;
        }
        sPath = myFunctions.Functions.MakeStreamingAssetsPathToWorkshopFile(sFileName);
        return sPath;
    }



    /// <summary>
    /// Calls ReInforce on every arrow, so all arrows get their turn even after one has reinforced.
    /// When any did, a human player's selection is cleared if nothing is active, and the
    /// reinforcement dialog opens.
    /// </summary>
    public void SetupReinforcements()
    {
        bool bIsReinForce = false;
        foreach (ReinForcementArrow ra in aReinForcementArrow)
        {
            if (ra.ReinForce(m_world))
            {
                bIsReinForce = true;
            }
        }
        if (bIsReinForce)
        {
            if (m_world.bDebugPhases)
            {
                Debug.Log(m_world.sPhase + " " + m_world.activePlayer.sName + " Turn " + m_world.nAktuelTurn.ToString());
            }
            if (m_world.activePlayer.bHuman && !m_world.activeCounter.bHasActives)
            {
                m_world.activeCounter.DeActivateAll();
            }
            if (m_world.activePlayer.bHuman)
            {
                m_world.GameUI.PanelReinforcementDialog.Init(m_world);
            }
        }
    }

    /// <summary>
    /// Picks one random gun placement among the markers recorded for the given original hex. When
    /// none match, both ref values are left as they were, so the gun stays where the file put it.
    /// </summary>
    private void GetRandomGunLocation(Hex Original, ref Hex SetupHex, ref Types.VehicleDirection Direction)
    {
        List<AI_Gun_Location> aLOrig = new List<AI_Gun_Location>();
        foreach (AI_Gun_Location aai in aAI_GunLocations)
        {
            if (aai.OriginalHex == Original)
            {
                aLOrig.Add(aai);
            }
        }
        if (aLOrig.Count > 0)
        {
            AI_Gun_Location RAG = myFunctions.Functions.getRandomAI_Gun_Location(aLOrig);
            SetupHex = RAG.hSetupHex;
            Direction = RAG.Direction;
        }
    }

    /// <summary>
    /// Picks one random hiding placement recorded for the given original hex; without candidates
    /// SetupHex keeps the value the caller passed in.
    /// </summary>
    private void GetRandomHIPLocation(Hex Original, ref Hex SetupHex)
    {
        List<AI_HIP_Location> aLOrig = new List<AI_HIP_Location>();
        foreach (AI_HIP_Location aai in aAI_HIP_Locations)
        {
            if (aai.OriginalHex == Original)
            {
                aLOrig.Add(aai);
            }
        }
        if (aLOrig.Count > 0)
        {
            AI_HIP_Location RAG = myFunctions.Functions.getRandomAI_HIP_Location(aLOrig);
            SetupHex = RAG.hSetupHex;
        }
    }

    /// <summary>
    /// Builds the playable scenario from aSetupPosition in a fixed order. Players and environment
    /// come first, then victory locations, AI markers and weapons, vehicles, hidden-infantry
    /// relocation, infantry, passengers, gun crews, hidden units, and finally marker cleanup.
    /// Weapons must exist before infantry because init_Infantry takes the owned weapons list, and
    /// vehicles must exist before passengers are loaded into them.
    /// </summary>
    public void SetUp(World _world, bool _bNetworkPlay, bool bIsScenarioEdit, bool _bLoadedFromAutoSave)
    {
        // Creates the players and returns the human's fraction, which then drives World setup and
        // the flag symbols.
        Types.Fraction Setup_Military_Aim = SetupScenarioPlayer(_world, bPlayAsAxisFraction, bIsScenarioEdit);
        _world.prepareScenarioSetup(nTurns, 0, m_ScenarioYear, m_ScenarioMonth, Setup_Military_Aim, m_nScenariotEC);

        aOwned_Setup_SmallWeapons.Clear();

        _world.ChangeNorth(nNorthDirection);
        _world.ChangeWind(nWindDirection, nWindStrength);
        _world.ChangeDesert(m_ScenarioTheater);
        _world.ChangeSnow(nSnow);
        _world.ChangePavedRoads(nPavedRoads);

        // Victory locations are created first so their count is known when the range information
        // is built below.
        foreach (SetupPosition sp in aSetupPosition)
        {
            if (sp.setupPositionType == Types.SetupPositionType.VictoryLocationType)
            {
                VictoryLocation vplp = pVictoryLocationPrefab;
                if (vplp != null)
                {
                    VictoryLocation vpl = Instantiate(vplp);

                    vpl.transform.SetParent(_world.VictoryLocationFolder.transform);
                    vpl.Init(_world, sp.SetupHex, sp.nVictoryPointValue, _world.HexFieldStra, sp.Nationality, sp.AtStart_Nationality, bDefend);
                    FlagSymbols.aVictoryLocation.Add(vpl);
                    vpl.transform.parent = m_world.VictoryLocationFolder.transform;
                }
                else
                {
                    Debug.Log("VictoryLocation pVPL == null");
                }
            }
        }


        if (!bIsScenarioEdit)
        {
            // Outside the editor, victory and range information is sized to the number of victory
            // locations, and the flags are initialised for the human's nationality.
            _world.HexFieldStra.createVPandRangeInfos(FlagSymbols.aVictoryLocation.Count);

            _world.flagSymbols.Init(_world.GetNationality(Setup_Military_Aim), _world);
        }
       


        foreach (SetupPosition s in aSetupPosition)
        {
            switch(s.setupPositionType)
            {
                // Markers stay visible and rotated to their direction in the editor; in play they
                // are hidden and only feed the random placement.
                case SetupPositionType.AI_Gun_LocationType:
                    //prefab
                    AI_Gun_Location ri = Instantiate(AI_Gun_LocationPrefab);
                    ri.SetValue(s.SetupHex, s.OriginalHex, s.vehicledirection);
                    s.AI_Gun_Location = ri;
                    if (bIsScenarioEdit)
                    {
                        ri.transform.position = s.SetupHex.getCenter();
                        ri.transform.rotation = myFunctions.Functions.RotationToHexDirection(s.vehicledirection);
                        ri.SetOnHex();
                        ri.ShowNonActive();
                    }
                    else
                    {
                        ri.Hide();
                    }

                    aAI_GunLocations.Add(ri);
                    break;

                case SetupPositionType.AI_HIP_LocationType:
                    //prefab
                    AI_HIP_Location hi = Instantiate(AI_HIP_LocationPrefab);
                    hi.SetValue(s.SetupHex, s.OriginalHex);
                    s.AI_HIP_Location = hi;
                    if (bIsScenarioEdit)
                    {
                        hi.transform.position = s.SetupHex.getCenter();
                        hi.SetOnHex();
                        hi.ShowNonActive();
                    }
                    else
                    {
                        hi.Hide();
                    }
                    aAI_HIP_Locations.Add(hi);
                    break;
                // Weapons are instantiated with the scenario date and their nation's ammo level.
                // Weapons with a loading ID belong to a unit and are held for init_Infantry, and
                // the rest are dropped on their hex.
                case SetupPositionType.SmallWeaponType:
                    pSmallWeapon swp = GetSmallWeaponPrefab(s.sSmallWeaponKey);

                    if (swp != null)
                    {

                        pSmallWeapon swpSetup = Instantiate(swp);
                        swpSetup.SetValue(s, s.sLoadingID, m_ScenarioYear, m_ScenarioMonth, GetAmmoLevelType(swpSetup.Nationality));
                        if (s.sLoadingID != "")
                        {
                            aOwned_Setup_SmallWeapons.Add(swpSetup);
                        }
                        else
                        {
                            swpSetup.DropSetup(s, this);
                        }
                    }
                    break;
            }
        }


        //tanks
        foreach (SetupPosition s in aSetupPosition)
        {
            // Vehicles and guns, including wrecks, become counters.
            if (s.setupPositionType == Types.SetupPositionType.VehicleType)
            {
                pTank pt = s.FindTankPrefab(this);
                if (pt != null)
                {
                    Counter c = Instantiate(_world.CounterPrefab);
                    c.sLoadingID = s.sLoadingID;

                    c.Init_Tank(_world, _world.HexFieldStra, pt, s.SetupHex);


      


                    // On a fresh start in play, a gun may move to a random placement recorded for
                    // its hex. The row's own hex and direction are overwritten through ref.
                    if (c.bIsGun && !bIsScenarioEdit && !_bLoadedFromAutoSave)
                    {
                        GetRandomGunLocation(s.SetupHex, ref s.SetupHex, ref s.vehicledirection);

                    }
                    // Wrecks and unmanned guns belong to no side.
                    if (s.bIsWreck || s.bIsBurningWreck || s.bIsUnMannedGun)
                    {
                        c.SetFractionNeutral();
                    }
                    // Only a counter that was placed successfully is linked to its row and set up.
                    if (c.setCounterOnHex(s.SetupHex, s.vehicledirection, bIsScenarioEdit, _bLoadedFromAutoSave, "Setup Vehicle"))
                    {
                        s.theCounter = c;
                        c.sLoadingID = s.sLoadingID;
                        s.pTank = pt;
                        c.SetUpCounter(s);

                        if (!bIsScenarioEdit && !_bLoadedFromAutoSave)
                        {
                            // On a fresh start, guns with sandbags hide them on road, building or
                            // trench hexes and show them elsewhere.
                            if (c.pTank.bHasSandBags)
                            {
                                if (c.actualCounterHex.bHasRoad || c.actualCounterHex.bIsBuilding || c.actualCounterHex.bIsTrench)
                                {
                                    c.pTank.HideSandBags();
                                }
                                else
                                {
                                    c.pTank.ShowSandBags();
                                }
                            }
                        }
                    }
                }
            }
        }
        // On a fresh start in play, infantry and weapons placed on a hiding marker's original hex
        // move to one random hiding placement for that hex. The infantry is flagged as hidden.
        if (!bIsScenarioEdit && !_bLoadedFromAutoSave)
        {
            foreach (SetupPosition s in aSetupPosition)
            {

                if (s.setupPositionType == Types.SetupPositionType.AI_HIP_LocationType)
                {
                    Hex SetupHex = null;
                    GetRandomHIPLocation(s.OriginalHex, ref SetupHex);
                    foreach (SetupPosition sp in aSetupPosition)
                    {
                        if ((sp.setupPositionType == Types.SetupPositionType.InfantryType) && (sp.SetupHex == s.OriginalHex))
                        {
                            sp.SetupHex = SetupHex;
                            sp.bIsHIP = true;

                        }
                        if ((sp.setupPositionType == Types.SetupPositionType.SmallWeaponType) && (sp.SetupHex == s.OriginalHex))
                        {
                            sp.SetupHex = SetupHex;
                        }
                    }
                }
            }
        }

        //Infantry
        foreach (SetupPosition s in aSetupPosition)
        {
            // Infantry is created after vehicles and weapons, using the value-input entry that
            // matches its key and nationality.
            if (s.setupPositionType == Types.SetupPositionType.InfantryType)
            {
                pInfantry pi = s.FindInfantryPrefab(this);

                if (pi != null)
                {
                    InfantryValuesInput infIp = GetInfantryValuesInput(pi.Nationality, s.sInfantryKey);
                    Counter c = Instantiate(_world.CounterPrefab);
                    c.sLoadingID = s.sLoadingID;

                    c.init_Infantry(_world, _world.HexFieldStra, pi, s.SetupHex, infIp, aOwned_Setup_SmallWeapons);

                    if (c.setCounterOnHex(s.SetupHex, s.vehicledirection, bIsScenarioEdit, _bLoadedFromAutoSave, "Setup Infantry"))
                    {
                        s.theCounter = c;
                        c.SetUpCounter(s);
                        c.pInfantry.SetStatusInfantry("Setup Infantry");

                    }
                }
            }
        }


        //Make Scenario edit refit count
        if (bIsScenarioEdit)
        {
            // In the editor every counter is refitted as at the start of a turn.
            foreach (Counter c in m_world.aCounterList)
            {
                c.RefitAtStartOfTurn(true);
            }
        }

        if (!bIsScenarioEdit)
        {
            // Victory locations determine who controls them for setup.
            foreach (VictoryLocation v in FlagSymbols.aVictoryLocation)
            {
                v.CheckControlByPhaseSetup();
            }

        }


        bool bFound = false;
        // Passengers are loaded into the vehicle whose loading ID matches their passenger-vehicle
        // ID. A passenger whose vehicle cannot be found is killed.
        foreach (SetupPosition sp in aSetupPosition)
        {
            //loaded counters

            if ((sp.setupPositionType == Types.SetupPositionType.InfantryType) && (sp.bIsLoadedInVehicle == true))
            {
                bFound = false;
                foreach (Counter c in m_world.aCounterList)
                {
                    if (c.sLoadingID == sp.sPassengerVehicleID)
                    {
                        c.Load(sp.theCounter);
                        bFound = true;
                        break;
                    }
                }
                if (!bFound)
                {
                    sp.theCounter.KillCounter();
                    Debug.Log("Vehicle not found " + sp.SetupHex.sName);
                }
            }
        }

        // After loading an autosave, crews standing with an unmanned gun man it first. Every gun
        // still unmanned is then set as unmanned by setup. Candidates are collected into a list
        // before any change, so the counter lists are not changed while being walked.
        if ( _bLoadedFromAutoSave  && !bIsScenarioEdit)
        {
            //Manning of the tank and gun dosent happen in Load Scen counter, 
            //Scen auto setup manns the gun before it fixes the ticks on load scen counter
            List<Counter> cls = new List<Counter>();

            
            foreach (Counter c in _world.aAlliedCounters)
            {
                if (c.bIsCrew && c.actualCounterHex != null)
                {
                    if (c.actualCounterHex.bHasVehicle)
                    {
                        if (c.actualCounterHex.TheVehicleInHex.bIsGun)
                        {
                            if (!c.actualCounterHex.TheVehicleInHex.bIsMannedByCrew)
                            {
                                cls.Add(c);
                            }
                        }
                    }
                }
            }
            foreach (Counter c in _world.aAxisCounters)
            {
                if (c.bIsCrew && c.actualCounterHex != null)
                {
                    if (c.actualCounterHex.bHasVehicle)
                    {
                        if (c.actualCounterHex.bHasGun)
                        {
                            if (!c.actualCounterHex.TheVehicleInHex.bIsMannedByCrew)
                            {
                                cls.Add(c);
                            }
                        }
                    }
                }
            }


            foreach (Counter c in cls)
            {
                if (c.bIsCrew && c.actualCounterHex != null)
                {
                    if (c.actualCounterHex.bHasVehicle)
                    {
                        if (c.actualCounterHex.TheVehicleInHex.bIsGun)
                        {
                            Counter cGun = c.actualCounterHex.TheVehicleInHex;
                            if (!cGun.bIsMannedByCrew)
                            {
                                c.Crew_ManGun(cGun);
                            }
                        }
                    }
                }
            }
            cls.Clear();



            //clean up unmanned guns or crew and weapons

            foreach (Counter c in _world.aAxisCounters)
            {
                //unmanned gun
                if (c.bIsGun && c.actualCounterHex != null)
                {
                    if (!c.bIsMannedByCrew)
                    {
                        cls.Add(c);
                    }
                }
            }
            foreach (Counter c in _world.aAlliedCounters)
            {
                //unmanned gun
                if (c.bIsGun && c.actualCounterHex != null)
                {
                    if (!c.bIsMannedByCrew)
                    {
                        cls.Add(c);
                    }
                }
            }

            foreach (Counter c in cls)
            {
                c.unMannedBySetup();
            }
            cls.Clear();

        }

        // On a fresh start, every non-neutral unmanned gun is manned by the first crew of its
        // fraction in its hex. If none is there, a new crew is created, and on a CPU gun in
        // concealment terrain both the gun and the crew go hidden.
        if (!_bLoadedFromAutoSave && !bIsScenarioEdit)
        {
            List<Counter> cls = new List<Counter>();
            //clean up unmanned guns or crew and weapons

            foreach (Counter c in _world.aCounterList)
            {
                //unmanned gun
                if (c.bIsGun)
                {
                    if ((c.Fraction != Fraction.Neutral) && (c.bIsUnMannedGun))
                    {
                        cls.Add(c);
                    }
                }
            }

            foreach (Counter gun in cls)
            {
                foreach (Counter c in gun.actualCounterHex.aGetCounter(gun.Fraction))
                {
                    if (c.bIsCrew)
                    {
                        c.Crew_ManGun(gun);
                        break;
                    }
                }
                if (gun.bIsUnMannedGun)
                {
                    Counter c = CrewCreation(gun);
                    
                    if (gun.owningPlayer.bCPU && gun.actualCounterHex.bConcealmentTerrain)
                    {
                        gun.HIP();
                        c.HIP();
                    }
                }
            }
        }

        if (!bIsScenarioEdit)
        {
            // Counters flagged as hidden are put into hidden state only after every unit has been
            // placed.
            foreach (Counter c in _world.aCounterList)
            {
                if (c.bHIP)
                {
                    c.HIP();
                }
            }
        }
        if (!bIsScenarioEdit)
        {
            // In play the markers have done their job and are destroyed; the editor keeps them for
            // editing.
            foreach (AI_Gun_Location ai in aAI_GunLocations)
            {
                Destroy(ai.gameObject);
            }
            aAI_GunLocations.Clear();
            foreach (AI_HIP_Location ai in aAI_HIP_Locations)
            {
                Destroy(ai.gameObject);
            }
            aAI_HIP_Locations.Clear();
        }
    }

    /// <summary>
    /// Creates the neutral player and the two side players, marking as human the side chosen by the
    /// flag. If slot A ended up CPU, A and B are swapped, so World.PlayerA is always the human.
    /// Example: slot A Axis while playing Allied makes A CPU and B human, and after the swap
    /// PlayerA is the human Allied player. Returns Axis or Allied to match the flag.
    /// </summary>
    public Types.Fraction SetupScenarioPlayer(World world, bool _bPlayAsAxisFraction, bool bIsScenarioEdit)
    {
        //default
        world.PlayerNeutral = new gamePlayer(world, Types.Fraction.Neutral, Types.Nationality.Undefined, Types.PlayerType.Neutral);
        if (PlayerAFraction == Types.Fraction.Axis)
        {
            if (_bPlayAsAxisFraction)
            {
                world.PlayerA = new gamePlayer(world, PlayerAFraction, PlayerANation, Types.PlayerType.Human);
                world.PlayerB = new gamePlayer(world, PlayerBFraction, PlayerBNation, Types.PlayerType.CPU);
            }
            else
            {
                world.PlayerA = new gamePlayer(world, PlayerAFraction, PlayerANation, Types.PlayerType.CPU);
                world.PlayerB = new gamePlayer(world, PlayerBFraction, PlayerBNation, Types.PlayerType.Human);
            }
        }
        else
        {
            if (_bPlayAsAxisFraction == false)
            {
                world.PlayerA = new gamePlayer(world, PlayerAFraction, PlayerANation, Types.PlayerType.Human);
                world.PlayerB = new gamePlayer(world, PlayerBFraction, PlayerBNation, Types.PlayerType.CPU);
            }
            else
            {
                world.PlayerA = new gamePlayer(world, PlayerAFraction, PlayerANation, Types.PlayerType.CPU);
                world.PlayerB = new gamePlayer(world, PlayerBFraction, PlayerBNation, Types.PlayerType.Human);
            }
        }
        if (world.PlayerA.bHuman == false)
        {
            gamePlayer otherbtwPlayer = world.PlayerB;
            world.PlayerB = world.PlayerA;
            world.PlayerA = otherbtwPlayer;
        }

        if (_bPlayAsAxisFraction)
        {
            return Types.Fraction.Axis;
        }
        else
        {
            return Types.Fraction.Allied;
        }
    }
    //----------------------------------------------------------------------------------------------------------

    public void CreatePreviewScenario(World _world, RectTransform PlayerPanel_Vehicle, RectTransform PlayerPanel_Infantry,
        RectTransform AI_Panel_Vehicle, RectTransform AI_Panel_Infantry, GetPicture GetPicture,
        PreviewUnit PreviewVehicle, PreviewUnit PreviewInfantry, PreviewUnit PreviewSW, bool bPlayAsAxisFraction)
    {
        // Builds the pre-battle preview from the temp lists filled by a preview load. Identical
        // units are grouped per arrival turn, and one widget per group is placed in order of turn,
        // with Axis widgets in one pair of panels and Allied widgets in the other.
        List<SetupPosition> aSetupPositionOwn = new List<SetupPosition>();
        int nVehicleMaxTurn = 0;
        int nInfantryMaxTurn = 0;

        aSetupPositionOwn.AddRange(aTempSetupPosition);
        aSetupPositionOwn.AddRange(aTempReinfSetupPosition);

        RectTransform PP_V;
        RectTransform PP_I;
        RectTransform AP_V;
        RectTransform AP_I;
        // Axis units always go into the PP panels. When the human plays Allied, those point at the
        // AI panels, so each side lands in its own player or AI panel.
        if (bPlayAsAxisFraction)
        {
            PP_V = PlayerPanel_Vehicle;
            PP_I = PlayerPanel_Infantry;
            AP_V = AI_Panel_Vehicle;
            AP_I = AI_Panel_Infantry;
        }
        else
        {
            AP_V = PlayerPanel_Vehicle;
            AP_I = PlayerPanel_Infantry;
            PP_V = AI_Panel_Vehicle;
            PP_I = AI_Panel_Infantry;
        }
        aPreview_VehicleList.Clear();
        aPreview_InfantryList.Clear();
        aPreview_SW_List.Clear();

        // Widgets from the previous preview are destroyed before new ones are built.
        foreach (PreviewUnit p in aPreview_Units_Axis)
        {
            Destroy(p.gameObject);
        }
        aPreview_Units_Axis.Clear();
        foreach (PreviewUnit p in aPreview_Units_Allied)
        {
            Destroy(p.gameObject);
        }
        aPreview_Units_Allied.Clear();

        foreach (SetupPosition sp in aSetupPositionOwn)
        {
            // Vehicles group by prefab name and arrival turn, e.g. three identical tanks arriving
            // on turn 2 become one entry with a count of 3. The highest turn seen bounds the
            // creation loop below.
            if (sp.setupPositionType == Types.SetupPositionType.VehicleType)
            {
                bool bFound = false;
                foreach (SetupPosition spv in aPreview_VehicleList)
                {
                    if (spv.sTankPrefabName == sp.sTankPrefabName && spv.nTurnETA == sp.nTurnETA)
                    {
                        spv.nPrefabsOfThis = spv.nPrefabsOfThis + 1;
                        bFound = true;
                        break;
                    }
                }
                if (!bFound)
                {
                    if (sp.nTurnETA > nVehicleMaxTurn)
                    {
                        nVehicleMaxTurn = sp.nTurnETA;
                    }
                    aPreview_VehicleList.Add(sp);
                    sp.nPrefabsOfThis = sp.nPrefabsOfThis + 1;
                }
            }
        }
        foreach (SetupPosition sp in aSetupPositionOwn)
        {
            // Infantry groups by key, prefab name and arrival turn.
            if (sp.setupPositionType == Types.SetupPositionType.InfantryType)
            {
                bool bFound = false;
                foreach (SetupPosition infsp in aPreview_InfantryList)
                {
                    if (infsp.sInfantryKey == sp.sInfantryKey && infsp.sInfantryPrefabName == sp.sInfantryPrefabName && infsp.nTurnETA == sp.nTurnETA)
                    {
                        infsp.nPrefabsOfThis = infsp.nPrefabsOfThis + 1;
                        bFound = true;
                        break;
                    }
                }
                if (!bFound)
                {
                    if (sp.nTurnETA > nInfantryMaxTurn)
                    {
                        nInfantryMaxTurn = sp.nTurnETA;
                    }
                    aPreview_InfantryList.Add(sp);
                    sp.nPrefabsOfThis = sp.nPrefabsOfThis + 1;
                }
            }
        }
        foreach (SetupPosition sp in aSetupPositionOwn)
        {
            // Weapons group by key and arrival turn.
            if (sp.setupPositionType == Types.SetupPositionType.SmallWeaponType)
            {
                bool bFound = false;
                foreach (SetupPosition swsp in aPreview_SW_List)
                {
                    if (swsp.sSmallWeaponKey == sp.sSmallWeaponKey  && swsp.nTurnETA == sp.nTurnETA)
                    {
                        swsp.nPrefabsOfThis = swsp.nPrefabsOfThis + 1;
                        bFound = true;
                        break;
                    }
                }
                if (!bFound)
                {
                    aPreview_SW_List.Add(sp);
                    sp.nPrefabsOfThis = sp.nPrefabsOfThis + 1;
                }
            }
        }

        // Walking turns 0 to the maximum places each turn's widgets together, in ascending order.
        // The side is taken from the sprite lookup's fraction.
        for (int i = 0; i <= nVehicleMaxTurn; i++)
        {
            foreach (SetupPosition sp in aPreview_VehicleList)
            {
                if (sp.nTurnETA == i)
                {
                    Types.Fraction fraction = Types.Fraction.Undefined;
                    Sprite sprTank = GetPicture.Get_VehicleSprite(sp.sTankPrefabName, ref fraction);
                    if (sprTank != null)
                    {
                        PreviewUnit prTank = Instantiate(PreviewVehicle);
                        prTank.Init(false, sprTank, sp.nPrefabsOfThis, sp);
                        prTank.bIsVehicle = true;
                        if (fraction == Types.Fraction.Axis)
                        {
                            prTank.transform.SetParent(PP_V.transform, false);

                            aPreview_Units_Axis.Add(prTank);
                        }
                        else
                        {
                            prTank.transform.SetParent(AP_V.transform, false);
                            aPreview_Units_Allied.Add(prTank);
                        }
                    }
                }
            }
        }

        for (int i = 0; i <= nInfantryMaxTurn; i++)
        {
            foreach (SetupPosition sp in aPreview_InfantryList)
            {
                if (sp.nTurnETA == i)
                {
                    // Within a turn, single-man units come first, then weapons, then the other
                    // infantry. For infantry the side is decided by nationality: only German
                    // counts as Axis.
                    if (sp.bIsSMC)
                    {


                        Sprite spInf = GetPicture.Get_InfantrySprite(sp.sInfantryKey, sp.Nationality);
                        if (spInf != null)
                        {
                            PreviewUnit prInf = Instantiate(PreviewInfantry);
                            prInf.Init(false, spInf, sp.nPrefabsOfThis, sp); ;
                            if (sp.Nationality == Types.Nationality.German)
                            {
                                prInf.transform.SetParent(PP_I.transform, false);
                                aPreview_Units_Axis.Add(prInf);

                            }
                            else
                            {
                                prInf.transform.SetParent(AP_I.transform, false);
                                aPreview_Units_Allied.Add(prInf);
                            }
                        }
                    }
                }
            }
            foreach (SetupPosition sp in aPreview_SW_List)
            {
                if (sp.nTurnETA == i)
                {
                    Types.Fraction SWFraction = Types.Fraction.Undefined;
                    Sprite spSW = GetPicture.Get_SWSprite(sp.sSmallWeaponKey, ref SWFraction);
                    if (spSW != null)
                    {
                        PreviewUnit prSW = Instantiate(PreviewSW);
                        prSW.Init(false, spSW, sp.nPrefabsOfThis, sp);
                        if (SWFraction == Types.Fraction.Axis)
                        {
                            prSW.transform.SetParent(PP_I.transform, false);
                            aPreview_Units_Axis.Add(prSW);
                        }
                        else
                        {
                            prSW.transform.SetParent(AP_I.transform, false);
                            aPreview_Units_Allied.Add(prSW);
                        }
                    }
                }
            }
            foreach (SetupPosition sp in aPreview_InfantryList)
            {
                if (sp.nTurnETA == i)
                {
                    if (!sp.bIsSMC)
                    {
                        Sprite spInf = GetPicture.Get_InfantrySprite(sp.sInfantryKey, sp.Nationality);
                        if (spInf != null)
                        {
                            PreviewUnit prInf = Instantiate(PreviewInfantry);
                            prInf.Init(false, spInf, sp.nPrefabsOfThis, sp);
                            if (sp.Nationality == Types.Nationality.German)
                            {
                                prInf.transform.SetParent(PP_I.transform, false);
                                aPreview_Units_Axis.Add(prInf);
                            }
                            else
                            {
                                prInf.transform.SetParent(AP_I.transform, false);
                                aPreview_Units_Allied.Add(prInf);
                            }
                        }
                    }
                }
            }
        }
        int nTurn = 0;
        // Marks the first widget of each later arrival turn in each panel, e.g. turns 0, 0, 2, 2,
        // 3 mark the first turn-2 widget and the turn-3 widget. Turn 0 is never marked because
        // nTurn starts at 0.
        foreach (PreviewUnit previewUnit in aPreview_Units_Axis)
        {
            if (previewUnit.bIsVehicle)
            {
                if (previewUnit.nTurnETA > nTurn)
                {
                    previewUnit.ShowTurn();
                    nTurn = previewUnit.nTurnETA;
                }
            }
        }

        nTurn = 0;
        foreach (PreviewUnit previewUnit in aPreview_Units_Axis)
        {
            if (!previewUnit.bIsVehicle)
            {
                if (previewUnit.nTurnETA > nTurn)
                {
                    previewUnit.ShowTurn();
                    nTurn = previewUnit.nTurnETA;
                }
            }
        }
        nTurn = 0;
        foreach (PreviewUnit previewUnit in aPreview_Units_Allied)
        {
            if (previewUnit.bIsVehicle)
            {
                if (previewUnit.nTurnETA > nTurn)
                {
                    previewUnit.ShowTurn();
                    nTurn = previewUnit.nTurnETA;
                }
            }
        }
        nTurn = 0;
        foreach (PreviewUnit previewUnit in aPreview_Units_Allied)
        {
            if (!previewUnit.bIsVehicle)
            {
                if (previewUnit.nTurnETA > nTurn)
                {
                    previewUnit.ShowTurn();
                    nTurn = previewUnit.nTurnETA;
                }
            }
        }
    }

    /// <summary>
    /// Same grouping and ordering as the scenario preview, for the units of a single arrow.
    /// Everything goes into the one player panel, and the widgets link back to the view.
    /// </summary>
    public void CreateCounterPictureView(CounterPictureView _CounterPictureView, ReinForcementArrow _ReinForcementArrow)
    {
        RectTransform PP_V;
        RectTransform PP_I;
        

            PP_V = _CounterPictureView.Player_Panel_Vehicle;
            PP_I = _CounterPictureView.Player_Panel_Infantry;
        GetPicture GetPicture = _CounterPictureView.GetPicture;
        PreviewUnit PreviewVehicle = _CounterPictureView.PreviewVehicle;
        PreviewUnit PreviewInfantry = _CounterPictureView.PreviewInfantry;
        PreviewUnit PreviewSW = _CounterPictureView.PreviewSW;




        aPreview_VehicleList.Clear();
        aPreview_InfantryList.Clear();
        aPreview_SW_List.Clear();

        int nVehicleMaxTurn = 0;
        int nInfantryMaxTurn = 0;
        int nSWMaxTurn = 0;

        foreach (PreviewUnit p in aPreview_Units)
        {
            Destroy(p.gameObject);
        }
        aPreview_Units.Clear();

        // Counts are reset first because the same rows can be shown repeatedly.
        foreach (SetupPosition sp in _ReinForcementArrow.aSetupPosition)
        {
            sp.nPrefabsOfThis = 0;
        }

        foreach (SetupPosition sp in _ReinForcementArrow.aSetupPosition)
        {
            if (sp.setupPositionType == Types.SetupPositionType.VehicleType)
            {
                bool bFound = false;
                foreach (SetupPosition spv in aPreview_VehicleList)
                {
                    if (spv.sTankPrefabName == sp.sTankPrefabName && spv.nTurnETA == sp.nTurnETA)
                    {
                        spv.nPrefabsOfThis = spv.nPrefabsOfThis + 1;
                        bFound = true;
                        break;
                    }
                }
                if (!bFound)
                {
                    if (sp.nTurnETA > nVehicleMaxTurn)
                    {
                        nVehicleMaxTurn = sp.nTurnETA;
                    }
                    aPreview_VehicleList.Add(sp);
                    sp.nPrefabsOfThis = sp.nPrefabsOfThis + 1;
                }
            }
        }
        foreach (SetupPosition sp in _ReinForcementArrow.aSetupPosition)
        {
            if (sp.setupPositionType == Types.SetupPositionType.InfantryType)
            {
                bool bFound = false;
                foreach (SetupPosition infsp in aPreview_InfantryList)
                {
                    if (infsp.sInfantryKey == sp.sInfantryKey && infsp.sInfantryPrefabName == sp.sInfantryPrefabName && infsp.nTurnETA == sp.nTurnETA)
                    {
                        infsp.nPrefabsOfThis = infsp.nPrefabsOfThis + 1;
                        bFound = true;
                        break;
                    }
                }
                if (!bFound)
                {
                    if (sp.nTurnETA > nInfantryMaxTurn)
                    {
                        nInfantryMaxTurn = sp.nTurnETA;
                    }
                    aPreview_InfantryList.Add(sp);
                    sp.nPrefabsOfThis = sp.nPrefabsOfThis + 1;
                }
            }
        }
        foreach (SetupPosition sp in _ReinForcementArrow.aSetupPosition)
        {
            if (sp.setupPositionType == Types.SetupPositionType.SmallWeaponType)
            {
                bool bFound = false;
                foreach (SetupPosition swsp in aPreview_SW_List)
                {
                    if (swsp.sSmallWeaponKey == sp.sSmallWeaponKey && swsp.nTurnETA == sp.nTurnETA)
                    {
                        swsp.nPrefabsOfThis = swsp.nPrefabsOfThis + 1;
                        bFound = true;
                        break;
                    }
                }
                if (!bFound)
                {
                    if (sp.nTurnETA > nSWMaxTurn)
                    {
                        nSWMaxTurn = sp.nTurnETA;
                    }
                    aPreview_SW_List.Add(sp);
                    sp.nPrefabsOfThis = sp.nPrefabsOfThis + 1;
                }
            }
        }

        for (int i = 0; i <= nVehicleMaxTurn; i++)
        {
            foreach (SetupPosition sp in aPreview_VehicleList)
            {
                if (sp.nTurnETA == i)
                {
                    Types.Fraction fraction = Types.Fraction.Undefined;
                    Sprite sprTank = GetPicture.Get_VehicleSprite(sp.sTankPrefabName, ref fraction);
                    if (sprTank != null)
                    {
                        PreviewUnit prTank = Instantiate(PreviewVehicle);
                        prTank.Init(bIsWorldScenarioEdit, sprTank, sp.nPrefabsOfThis, sp, _CounterPictureView);
                        prTank.bIsVehicle = true;
                        prTank.transform.SetParent(PP_V.transform, false);

                        aPreview_Units.Add(prTank);
                    }
                }
            }
        }

        for (int i = 0; i <= nInfantryMaxTurn; i++)
        {
            foreach (SetupPosition sp in aPreview_InfantryList)
            {
                if (sp.nTurnETA == i)
                {
                    if (sp.bIsSMC)
                    {
                        Sprite spInf = GetPicture.Get_InfantrySprite(sp.sInfantryKey, sp.Nationality);
                        if (spInf != null)
                        {
                            PreviewUnit prInf = Instantiate(PreviewInfantry);
                            prInf.Init(bIsWorldScenarioEdit, spInf, sp.nPrefabsOfThis, sp, _CounterPictureView); ;
                            prInf.transform.SetParent(PP_I.transform, false);


                            aPreview_Units.Add(prInf);
                        }
                    }
                }
            }
            foreach (SetupPosition sp in aPreview_SW_List)
            {
                if (sp.nTurnETA == i)
                {
                    Types.Fraction SWFraction = Types.Fraction.Undefined;
                    Sprite spSW = GetPicture.Get_SWSprite(sp.sSmallWeaponKey, ref SWFraction);
                    if (spSW != null)
                    {
                        PreviewUnit prSW = Instantiate(PreviewSW);
                        prSW.Init(bIsWorldScenarioEdit, spSW, sp.nPrefabsOfThis, sp, _CounterPictureView);
                        prSW.transform.SetParent(PP_I.transform, false);
                        aPreview_Units.Add(prSW);
                    }
                }
            }
            foreach (SetupPosition sp in aPreview_InfantryList)
            {
                if (sp.nTurnETA == i)
                {
                    if (!sp.bIsSMC)
                    {
                        Sprite spInf = GetPicture.Get_InfantrySprite(sp.sInfantryKey, sp.Nationality);
                        if (spInf != null)
                        {
                            PreviewUnit prInf = Instantiate(PreviewInfantry);
                            prInf.Init(bIsWorldScenarioEdit, spInf, sp.nPrefabsOfThis, sp, _CounterPictureView);
                            prInf.transform.SetParent(PP_I.transform, false);
                            aPreview_Units.Add(prInf);
                        }
                    }
                }
            }
        }
        int nTurn = 0;
        foreach (PreviewUnit previewUnit in aPreview_Units)
        {
            if (previewUnit.bIsVehicle)
            {
                if (previewUnit.nTurnETA > nTurn)
                {
                    previewUnit.ShowTurn();
                    nTurn = previewUnit.nTurnETA;
                }
            }
        }

        nTurn = 0;
        foreach (PreviewUnit previewUnit in aPreview_Units)
        {
            if (!previewUnit.bIsVehicle)
            {
                if (previewUnit.nTurnETA > nTurn)
                {
                    previewUnit.ShowTurn();
                    nTurn = previewUnit.nTurnETA;
                }
            }
        }
    }

    public Counter LeaderCreation(Hex h, Types.LeaderType lt, int nMoral, Types.Nationality nationality)
    {
        // Builds the value key from morale and leader type, e.g. morale 9 with One gives "9-1",
        // morale 8 with Zero gives "80" and morale 6 with PlusOne gives "61". Those are the keys
        // the leader chains below use. Returns null when no leader prefab for the nationality
        // exists.
        string sLprefab = "pLeader" + nationality.ToString();
        string sInputKey = nMoral.ToString().Trim();

        switch (lt)
        {
            case Types.LeaderType.One:
                sInputKey = sInputKey + "-1";
                break;
            case Types.LeaderType.Zero:
                sInputKey = sInputKey + "0";
                break;
            case Types.LeaderType.PlusOne:
                sInputKey = sInputKey + "1";
                break;
        }
        foreach (pInfantry pi in this.aInfantryPrefabs)
        {
            if (pi.name == sLprefab)
            {
                InfantryValuesInput infIp = GetInfantryValuesInput(nationality, sInputKey);


                Counter c = Instantiate(m_world.CounterPrefab);
                c.init_Infantry(m_world, m_world.HexFieldStra, pi, h, infIp, null);
                c.setCounterOnHex(h, Types.VehicleDirection.undefined, false, false, "LeaderCreation");
                // Every hex recomputes its area information for the new counter, and its own hex
                // rechecks who can fire.
                foreach (Hex hex in m_world.HexFieldStra.getAllHex(true))
                {
                    hex.ResetAreaInfo(c);
                }
                c.actualCounterHex.AdjustCanFire(c);
                c.SetStatus("LeaderCreation");
                return c;
            }
        }
        return null;
    }
    public void HeroCreation(Hex h, Types.Nationality nationality, Counter FromInfantry)
    {
        // A leader never produces a hero.
        if (FromInfantry.bIsLeader)
        {
            return;
        }
        string sLprefab = "pLeader" + nationality.ToString();

        // Heroes always use the "1_4_9" entry, and CopyValues then carries state over from the
        // infantry that produced the hero.
        string sInputKey = "1_4_9";

        foreach (pInfantry pi in this.aInfantryPrefabs)
        {
            if (pi.name == sLprefab)
            {
                InfantryValuesInput infIp = GetInfantryValuesInput(nationality, sInputKey);


                Counter c = Instantiate(m_world.CounterPrefab);
                c.init_Infantry(m_world, m_world.HexFieldStra, pi, h, infIp, null);
                c.setCounterOnHex(h, Types.VehicleDirection.undefined, false, false, "HeroCreation");
                c.CopyValues(FromInfantry);
                foreach (Hex hex in m_world.HexFieldStra.getAllHex(true))
                {
                    hex.ResetAreaInfo(c);
                }
                c.actualCounterHex.AdjustCanFire(c);
                c.SetStatus("HeroCreation");
                return;
            }
        }
    }

    public Counter CrewSurvival(Hex h, Types.Nationality nationality)
    {
        // Creates a surviving crew as a half-squad counter. American crews use "1_2_6_c", German
        // and Russian crews "1_2_7_c". For other nationalities the key stays empty and the value
        // lookup logs an error.
        string sInputKey = "";
        string sHSprefab = "pHalfSquad" + nationality.ToString();
        switch (nationality)
        {
            case Types.Nationality.American:
                sInputKey = "1_2_6_c";
                break;
            case Types.Nationality.German:
                sInputKey = "1_2_7_c";
                break;
            case Types.Nationality.Russian:
                sInputKey = "1_2_7_c";
                break;

        }
        foreach (pInfantry pi in this.aInfantryPrefabs)
        {
            if (pi.name == sHSprefab)
            {
                InfantryValuesInput infIp = GetInfantryValuesInput(nationality, sInputKey);


                Counter c = Instantiate(m_world.CounterPrefab);
                c.init_Infantry(m_world, m_world.HexFieldStra, pi, h, infIp, null);
                c.setCounterOnHex(h, Types.VehicleDirection.undefined, false, false, "CrewSurvival");
                foreach (Hex hex in m_world.HexFieldStra.getAllHex(true))
                {
                    hex.ResetAreaInfo(c);
                }
                c.actualCounterHex.AdjustCanFire(c);
                c.SetStatus("CrewSurvival");
                return c;
            }
        }

        return null;
    }

    public Counter CrewCreation(Counter cGun)
    {

        // Creates a fresh crew on the gun's hex and mans the gun with it. American crews use
        // "2_2_7_c", German and Russian crews "2_2_8_c". Returns null when no half-squad prefab
        // exists for the gun's nationality.
        Hex h = cGun.actualCounterHex;
        Types.Nationality nationality =cGun.m_Nationality;

        string sInputKey = "";
        string sQSprefab = "pHalfSquad" + nationality.ToString();
        switch (nationality)
        {
            case Types.Nationality.American:
                sInputKey = "2_2_7_c";
                break;
            case Types.Nationality.German:
                sInputKey = "2_2_8_c";
                break;
            case Types.Nationality.Russian:
                sInputKey = "2_2_8_c";
                break;
        }
        foreach (pInfantry pi in this.aInfantryPrefabs)
        {
            if (pi.name == sQSprefab)
            {
                InfantryValuesInput infIp = GetInfantryValuesInput(nationality, sInputKey);


                Counter c = Instantiate(m_world.CounterPrefab);
                c.init_Infantry(m_world, m_world.HexFieldStra, pi, h, infIp, null);
                c.setCounterOnHex(h, Types.VehicleDirection.undefined, false, false, "CrewCreation");
                foreach (Hex hex in m_world.HexFieldStra.getAllHex(true))
                {
                    hex.ResetAreaInfo(c);
                }
                c.actualCounterHex.AdjustCanFire(c);
                c.Crew_ManGun(cGun);
                return c;
            }
        }

        return null;
    }

    private int GetTutorialNumber(string sScenName)
    {
        // Takes the second space-separated token as the number, e.g. "Tutorial 3" gives 3.
        string[] sArr = sScenName.Split(' ');
        return myFunctions.Functions.StringToInt(sArr[1]);
    }

    private Types.SquadType StringToSquad(string s)
    {
        // Unknown codes stay undefined.
        Types.SquadType s1 = Types.SquadType.undefined;

        switch (s)
        {
            case "1":
                s1 = Types.SquadType.FirstLine;
                break;
            case "2":
                s1 = Types.SquadType.SecondLine;
                break;
            case "E":
                s1 = Types.SquadType.Elite;
                break;
            case "G":
                s1 = Types.SquadType.Green;
                break;
            case "Eng":
                s1 = Types.SquadType.Engenieer;
                break;
            case "C":
                s1 = Types.SquadType.Conscript;
                break;


            default:
                break;
        }

        return s1;
    }



    private Types.scSubLineType StringToSubLineType(string sKey)
    {
        // "Leader" and "Squad" map to their own types, any other non-blank key counts as a
        // vehicle, and a blank key is undefined.
        if (sKey == "Leader") return scSubLineType.CreateCounter_Leader;
        if (sKey == "Squad") return scSubLineType.CreateCounter_Squad;
        if (sKey.Trim() != "") return scSubLineType.CreateCounter_Vehicle;
        return scSubLineType.CreateCounter_Undefined;
    }

    private Types.LeaderType StringToLeaderType(string s)
    {
        Types.LeaderType s1 = Types.LeaderType.undefined;

        return s1;
    }

    private Types.scLineType StringToscLinetype(string s)
    {
        try
        {
            // A text that does not parse leaves n at 0, so the result is the enum value 0.
            int n = 0;
            int.TryParse(s, out n);
            return (Types.scLineType)n;
        }
        catch
        {
            Debug.LogError("Parse Error in StringToscLinetype");
            return Types.scLineType.Header;
        }
    }


    /// <summary>
    /// Clears the texts, then destroys and forgets every flag, victory location, reinforcement and
    /// exit arrow and AI marker, and empties the setup lists. LoadScenarioFromFile calls it before
    /// a real load.
    /// </summary>
    public void CleanUp()
    {
        m_sScenarioDescription = "";
        m_sScenarioAftermath = "";
        m_sTutorialDescription = "";
        m_sTutorialChapter = "";
        m_sTutorialAdvisor = "";
        m_sTutorialEnd = "";
        FlagSymbols.aPosGridWith_SW.Clear();
        foreach (Flag f in FlagSymbols.aFlags)
        {
            Destroy(f.gameObject);
        }
        FlagSymbols.aFlags.Clear();
        foreach (VictoryLocation vpl in FlagSymbols.aVictoryLocation)
        {

            Destroy(vpl.gameObject);
        }
        FlagSymbols.aVictoryLocation.Clear();

        foreach (SetupPosition sp in aSetupPosition)
        {
            if (sp.setupPositionType == Types.SetupPositionType.VictoryLocationType)
            {
                if (sp.pVictoryLocation != null)
                {
                    Destroy(sp.pVictoryLocation.gameObject);
                }
            }
        }

        foreach (ReinForcementArrow ra in this.aReinForcementArrow)
        {
            ra.DestroyTempCounter();
            if (ra != null)
            {
                Destroy(ra.gameObject);
            }

        }
        aReinForcementArrow.Clear();
        foreach (ExitArrow ea in this.aExitArrow)
        {
            if (ea != null)
            {
                Destroy(ea.gameObject);
            }

        }
        aExitArrow.Clear();

        aSetupPosition.Clear();
        aReinfSetupPosition.Clear();


        foreach (AI_Gun_Location ai in aAI_GunLocations)
        {
            Destroy(ai.gameObject);
        }
        aAI_GunLocations.Clear();

        foreach (AI_HIP_Location ai in aAI_HIP_Locations)
        {
            Destroy(ai.gameObject);
        }
        aAI_HIP_Locations.Clear();
    }


    public SetupPosition FindFirstInfantrySetupPositionInHex(Hex h, Types.Nationality nat)
    {
        // Prefers a multi-man infantry row of the nationality on the hex and falls back to the
        // first single-man row; returns null when there is none.
        List<SetupPosition> aTemp = new List<SetupPosition>();
        foreach (SetupPosition sp in aSetupPosition)
        {
            if (sp.setupPositionType == Types.SetupPositionType.InfantryType)
            {
                if (sp.SetupHex == h && sp.pInfantry.Nationality == nat)
                {
                    aTemp.Add(sp);
                }
            }
        }

        foreach (SetupPosition sp in aTemp)
        {
            if (!sp.pInfantry.bIsSMC)
            {
                return sp;
            }
        }
        foreach (SetupPosition sp in aTemp)
        {
            return sp;

        }
        return null;
    }
    public SmallWeaponValuesInput GetSmallWeaponValuesInput(string sKey)
    {
        // Searches the American, Russian and German tables in that order and returns the first key
        // match. A missing key logs an error and returns null.
        foreach (SmallWeaponValuesInput swvi in this.aAmericanSmallWeaponValuesInput)
        {
            if (swvi.sKey == sKey)
            {
                return swvi;
            }
        }
        foreach (SmallWeaponValuesInput swvi in this.aRussianSmallWeaponValuesInput)
        {
            if (swvi.sKey == sKey)
            {
                return swvi;
            }
        }
        foreach (SmallWeaponValuesInput swvi in this.aGermanSmallWeaponValuesInput)
        {
            if (swvi.sKey == sKey)
            {
                return swvi;
            }
        }

        Debug.LogError(sKey + "   not found in GetSmallWeaponValuesInput");
        return null;
    }

    /// <summary>
    /// Instantiates one runtime copy of every small-weapon prefab per nation under the values
    /// folder, appending to the existing lists.
    /// </summary>
    public void CreateSmallWeaponValuesInput()
    {
        SmallWeaponValuesInput arr;
        foreach (SmallWeaponValuesInput swvi in this.aAmericanSmallWeaponValuesInputPrefab)
        {
            arr = Instantiate(swvi);
            aAmericanSmallWeaponValuesInput.Add(arr);
            arr.gameObject.transform.SetParent(SmallWeaponsValuesInputFolder, false);
        }
        foreach (SmallWeaponValuesInput swvi in this.aGermanSmallWeaponValuesInputPrefab)
        {
            arr = Instantiate(swvi);
            aGermanSmallWeaponValuesInput.Add(arr);
            arr.gameObject.transform.SetParent(SmallWeaponsValuesInputFolder, false);
        }
        foreach (SmallWeaponValuesInput swvi in this.aRussianSmallWeaponValuesInputPrefab)
        {
            arr = Instantiate(swvi);
            aRussianSmallWeaponValuesInput.Add(arr);
            arr.gameObject.transform.SetParent(SmallWeaponsValuesInputFolder, false);
        }
    }
    public InfantryValuesInput GetInfantryValuesInput(Types.Nationality nationality, string sKey)
    {
        // Only Russian, German and American have tables; any other nationality, or a missing key,
        // logs an error and returns null.
        switch (nationality)
        {
            case Types.Nationality.Russian:
                foreach (InfantryValuesInput ivi in aRussianInfantryValuesInput)
                {
                    if (ivi.sKey == sKey)
                    {
                        return ivi;
                    }
                }
                break;
            case Types.Nationality.German:
                foreach (InfantryValuesInput ivi in aGermanInfantryValuesInput)
                {
                    if (ivi.sKey == sKey)
                    {
                        return ivi;
                    }
                }
                break;
            case Types.Nationality.American:
                foreach (InfantryValuesInput ivi in aAmericanInfantryValuesInput)
                {
                    if (ivi.sKey == sKey)
                    {
                        return ivi;
                    }
                }
                break;
        }
        Debug.LogError(sKey + " " + nationality.ToString()+ " not found in GetInfantryValuesInput");
        return null;
    }

    public void DebugInfantryValuesInput()
    {
        string sKeys = "Infantry Key List" + System.Environment.NewLine;
        string DictKey = "";
        string DictDisplayName = "";
        int n = 0;

        if (aAmericanInfantryValuesInput.Count == 0)
        {
            Debug.Log("aAmericanInfantryValuesInput empty ");
            return;
        }

        foreach (InfantryValuesInput ivi in aAmericanInfantryValuesInput)
        {
            sKeys = sKeys + "American " + ivi.sKey + System.Environment.NewLine;
            DictKey = DictKey + "{ \"A" + n.ToString().Trim() + "\", \"" + ivi.sKey + "\" }," + System.Environment.NewLine;
            DictDisplayName = DictDisplayName + "{ \"A" + ivi.sKey + "\", \"A" + n.ToString().Trim() + "\"  }," + System.Environment.NewLine;
            n++;
        }
        foreach (InfantryValuesInput ivi in aGermanInfantryValuesInput)
        {
            sKeys = sKeys + "German " + ivi.sKey + System.Environment.NewLine;
            DictKey = DictKey + "{ \"G" + n.ToString().Trim() + "\", \"" + ivi.sKey + "\" }," + System.Environment.NewLine;
            DictDisplayName = DictDisplayName + "{ \"G" + ivi.sKey + "\", \"G" + n.ToString().Trim() + "\"  }," + System.Environment.NewLine;
            n++;
        }
        foreach (InfantryValuesInput ivi in aRussianInfantryValuesInput)
        {
            sKeys = sKeys + "Russian " + ivi.sKey + System.Environment.NewLine;
            DictKey = DictKey + "{ \"R" + n.ToString().Trim() + "\", \"" + ivi.sKey + "\" }," + System.Environment.NewLine;
            DictDisplayName = DictDisplayName + "{ \"R" + ivi.sKey + "\", \"R" + n.ToString().Trim() + "\"  }," + System.Environment.NewLine;
            n++;
        }
    }

    public string Get_FullSquad_sKey(Types.Nationality nationality, string sKey)
    {
        // Reverse lookup: finds the full squad whose half-squad entry has the given key, e.g.
        // German "2_4_7" yields "4_6_7". Returns an empty string when nothing matches, which makes
        // Recombine give up.
        switch (nationality)
        {
            case Types.Nationality.Russian:
                foreach (InfantryValuesInput ivi in aRussianInfantryValuesInput)
                {
                    if (ivi.bIsFullSquad)
                    {
                        if (ivi.HalfSquadInfantryValuesInput.sKey == sKey)
                        {
                            return ivi.sKey;
                        }
                    }
                }
                break;
            case Types.Nationality.German:
                foreach (InfantryValuesInput ivi in aGermanInfantryValuesInput)
                {
                    if (ivi.bIsFullSquad)
                    {
                        if (ivi.HalfSquadInfantryValuesInput.sKey == sKey)
                        {
                            return ivi.sKey;
                        }
                    }
                }

                break;
            case Types.Nationality.American:
                foreach (InfantryValuesInput ivi in aAmericanInfantryValuesInput)
                {
                    if (ivi.bIsFullSquad)
                    {
                        if (ivi.HalfSquadInfantryValuesInput.sKey == sKey)
                        {
                            return ivi.sKey;
                        }
                    }
                }

                break;
        }
        Debug.LogError(sKey + " " + nationality.ToString() + " not found in Get_FullSquad_sKey");
        return "";
    }

    /// <summary>
    /// Instantiates the runtime infantry tables for all three nations, then links each entry to its
    /// related entries. Squads get their half squad, and every size gets its battle-hardening step
    /// and its experience-loss step. The linking must run after all three tables exist, because the
    /// lookups search the runtime copies.
    /// </summary>
    public void CreatInfantryInputValues()
    {


        foreach (InfantryValuesInput ips in aRussianInfantryValuesInputPrefab)
        {
            InfantryValuesInput ip = Instantiate(ips);
            ip.gameObject.transform.parent = InfantryValueInputsFolder;
            aRussianInfantryValuesInput.Add(ip);
        }
        foreach (InfantryValuesInput ips in aGermanInfantryValuesInputPrefab)
        {
            InfantryValuesInput ip = Instantiate(ips);
            ip.gameObject.transform.parent = InfantryValueInputsFolder;
            aGermanInfantryValuesInput.Add(ip);
        }
        foreach (InfantryValuesInput ips in aAmericanInfantryValuesInputPrefab)
        {
            InfantryValuesInput ip = Instantiate(ips);
            ip.gameObject.transform.parent = InfantryValueInputsFolder;
            aAmericanInfantryValuesInput.Add(ip);
        }
        foreach (InfantryValuesInput americanFullSquad in aAmericanInfantryValuesInput)
        {
            InfantryValuesInput ipReturn = null;
            bool bFanatic = false;
            bool bDisrupt = false;
            // Only full squads get a half-squad link. Squads, half squads and crews use the squad
            // chains, while leaders, heroes and snipers use the leader chains.
            if (americanFullSquad.InfantrySize == Types.InfantrySize.Squad)
            {
                ipReturn = GetHalfSquad(americanFullSquad, Types.Nationality.American);
                americanFullSquad.setHalfsquad(ipReturn);

                ipReturn = GetBattleHardeningSquad(americanFullSquad, Types.Nationality.American, ref bFanatic);
                americanFullSquad.setBattleHardening(ipReturn, bFanatic);

                ipReturn = GetELRSquad(americanFullSquad, Types.Nationality.American, ref bDisrupt);
                americanFullSquad.setELR(ipReturn, bDisrupt);
            }
            else if (americanFullSquad.InfantrySize == Types.InfantrySize.HalfSquad)
            {
                ipReturn = GetBattleHardeningSquad(americanFullSquad, Types.Nationality.American, ref bFanatic);
                americanFullSquad.setBattleHardening(ipReturn, bFanatic);

                ipReturn = GetELRSquad(americanFullSquad, Types.Nationality.American, ref bDisrupt);
                americanFullSquad.setELR(ipReturn, bDisrupt);
            }
            else if (americanFullSquad.InfantrySize == Types.InfantrySize.Leader)
            {
                ipReturn = GetBattleHardeningLeader(americanFullSquad, Types.Nationality.American, ref bFanatic);
                americanFullSquad.setBattleHardening(ipReturn, bFanatic);

                ipReturn = GetELRLeader(americanFullSquad, Types.Nationality.American, ref bDisrupt);
                americanFullSquad.setELR(ipReturn, bDisrupt);
            }
            else if (americanFullSquad.InfantrySize == Types.InfantrySize.Hero)
            {
                ipReturn = GetBattleHardeningLeader(americanFullSquad, Types.Nationality.American, ref bFanatic);
                americanFullSquad.setBattleHardening(ipReturn, bFanatic);

                ipReturn = GetELRLeader(americanFullSquad, Types.Nationality.American, ref bDisrupt);
                americanFullSquad.setELR(ipReturn, bDisrupt);
            }
            else if (americanFullSquad.InfantrySize == Types.InfantrySize.Sniper)
            {
                ipReturn = GetBattleHardeningLeader(americanFullSquad, Types.Nationality.American, ref bFanatic);
                americanFullSquad.setBattleHardening(ipReturn, bFanatic);

                ipReturn = GetELRLeader(americanFullSquad, Types.Nationality.American, ref bDisrupt);
                americanFullSquad.setELR(ipReturn, bDisrupt);
            }
            else if (americanFullSquad.InfantrySize == Types.InfantrySize.Crew)
            {
                ipReturn = GetBattleHardeningSquad(americanFullSquad, Types.Nationality.American, ref bFanatic);
                americanFullSquad.setBattleHardening(ipReturn, bFanatic);

                ipReturn = GetELRSquad(americanFullSquad, Types.Nationality.American, ref bDisrupt);
                americanFullSquad.setELR(ipReturn, bDisrupt);
            }
            americanFullSquad.CheckValues();
        }



        foreach (InfantryValuesInput russianFullSquad in aRussianInfantryValuesInput)
        {
            InfantryValuesInput ipReturn = null;
            bool bFanatic = false;
            bool bDisrupt = false;

            if (russianFullSquad.InfantrySize == Types.InfantrySize.Squad)
            {
                ipReturn = GetHalfSquad(russianFullSquad, Types.Nationality.Russian);
                russianFullSquad.setHalfsquad(ipReturn);

                ipReturn = GetBattleHardeningSquad(russianFullSquad, Types.Nationality.Russian, ref bFanatic);
                russianFullSquad.setBattleHardening(ipReturn, bFanatic);

                ipReturn = GetELRSquad(russianFullSquad, Types.Nationality.Russian, ref bDisrupt);
                russianFullSquad.setELR(ipReturn, bDisrupt);
            }
            else if (russianFullSquad.InfantrySize == Types.InfantrySize.HalfSquad)
            {
                ipReturn = GetBattleHardeningSquad(russianFullSquad, Types.Nationality.Russian, ref bFanatic);
                russianFullSquad.setBattleHardening(ipReturn, bFanatic);

                ipReturn = GetELRSquad(russianFullSquad, Types.Nationality.Russian, ref bDisrupt);
                russianFullSquad.setELR(ipReturn, bDisrupt);
            }
            else if (russianFullSquad.InfantrySize == Types.InfantrySize.Leader)
            {
                ipReturn = GetBattleHardeningLeader(russianFullSquad, Types.Nationality.Russian, ref bFanatic);
                russianFullSquad.setBattleHardening(ipReturn, bFanatic);

                ipReturn = GetELRLeader(russianFullSquad, Types.Nationality.Russian, ref bDisrupt);
                russianFullSquad.setELR(ipReturn, bDisrupt);
            }
            else if (russianFullSquad.InfantrySize == Types.InfantrySize.Hero)
            {
                ipReturn = GetBattleHardeningLeader(russianFullSquad, Types.Nationality.Russian, ref bFanatic);
                russianFullSquad.setBattleHardening(ipReturn, bFanatic);

                ipReturn = GetELRLeader(russianFullSquad, Types.Nationality.Russian, ref bDisrupt);
                russianFullSquad.setELR(ipReturn, bDisrupt);
            }
            else if (russianFullSquad.InfantrySize == Types.InfantrySize.Sniper)
            {
                ipReturn = GetBattleHardeningLeader(russianFullSquad, Types.Nationality.Russian, ref bFanatic);
                russianFullSquad.setBattleHardening(ipReturn, bFanatic);

                ipReturn = GetELRLeader(russianFullSquad, Types.Nationality.Russian, ref bDisrupt);
                russianFullSquad.setELR(ipReturn, bDisrupt);
            }
            else if (russianFullSquad.InfantrySize == Types.InfantrySize.Crew)
            {
                ipReturn = GetBattleHardeningSquad(russianFullSquad, Types.Nationality.Russian, ref bFanatic);
                russianFullSquad.setBattleHardening(ipReturn, bFanatic);

                ipReturn = GetELRSquad(russianFullSquad, Types.Nationality.Russian, ref bDisrupt);
                russianFullSquad.setELR(ipReturn, bDisrupt);
            }
            russianFullSquad.CheckValues();
        }


        foreach (InfantryValuesInput germanFullSquad in aGermanInfantryValuesInput)
        {
            InfantryValuesInput ipReturn = null;
            bool bFanatic = false;
            bool bDisrupt = false;

            if (germanFullSquad.InfantrySize == Types.InfantrySize.Squad)
            {
                ipReturn = GetHalfSquad(germanFullSquad, Types.Nationality.German);
                germanFullSquad.setHalfsquad(ipReturn);

                ipReturn = GetBattleHardeningSquad(germanFullSquad, Types.Nationality.German, ref bFanatic);
                germanFullSquad.setBattleHardening(ipReturn, bFanatic);

                ipReturn = GetELRSquad(germanFullSquad, Types.Nationality.German, ref bDisrupt);
                germanFullSquad.setELR(ipReturn, bDisrupt);
            }
            else if (germanFullSquad.InfantrySize == Types.InfantrySize.HalfSquad)
            {
                ipReturn = GetBattleHardeningSquad(germanFullSquad, Types.Nationality.German, ref bFanatic);
                germanFullSquad.setBattleHardening(ipReturn, bFanatic);

                ipReturn = GetELRSquad(germanFullSquad, Types.Nationality.German, ref bDisrupt);
                germanFullSquad.setELR(ipReturn, bDisrupt);
            }
            else if (germanFullSquad.InfantrySize == Types.InfantrySize.Leader)
            {
                ipReturn = GetBattleHardeningLeader(germanFullSquad, Types.Nationality.German, ref bFanatic);
                germanFullSquad.setBattleHardening(ipReturn, bFanatic);

                ipReturn = GetELRLeader(germanFullSquad, Types.Nationality.German, ref bDisrupt);
                germanFullSquad.setELR(ipReturn, bDisrupt);
            }

            else if (germanFullSquad.InfantrySize == Types.InfantrySize.Hero)
            {
                ipReturn = GetBattleHardeningLeader(germanFullSquad, Types.Nationality.German, ref bFanatic);
                germanFullSquad.setBattleHardening(ipReturn, bFanatic);

                ipReturn = GetELRLeader(germanFullSquad, Types.Nationality.German, ref bDisrupt);
                germanFullSquad.setELR(ipReturn, bDisrupt);
            }
            else if (germanFullSquad.InfantrySize == Types.InfantrySize.Sniper)
            {
                ipReturn = GetBattleHardeningLeader(germanFullSquad, Types.Nationality.German, ref bFanatic);
                germanFullSquad.setBattleHardening(ipReturn, bFanatic);

                ipReturn = GetELRLeader(germanFullSquad, Types.Nationality.German, ref bDisrupt);
                germanFullSquad.setELR(ipReturn, bDisrupt);
            }
            else if (germanFullSquad.InfantrySize == Types.InfantrySize.Crew)
            {
                ipReturn = GetBattleHardeningSquad(germanFullSquad, Types.Nationality.German, ref bFanatic);
                germanFullSquad.setBattleHardening(ipReturn, bFanatic);

                ipReturn = GetELRSquad(germanFullSquad, Types.Nationality.German, ref bDisrupt);
                germanFullSquad.setELR(ipReturn, bDisrupt);
            }
            germanFullSquad.CheckValues();
        }

    }


    /// <summary>
    /// Fixed table from full-squad key to half-squad key per nationality, e.g. German "8_3_8" gives
    /// "3_3_8". A key outside the table leaves the half-squad key empty, so the search fails, an
    /// error is logged and null is returned.
    /// </summary>
    private InfantryValuesInput GetHalfSquad(InfantryValuesInput ivSquad, Types.Nationality nationality)
    {
        string sKey = ivSquad.sKey;
        string sHalfSquadKey = "";
        switch (nationality)
        {
            case Types.Nationality.American:
                switch (sKey)
                {
                    case "7_4_7":
                        sHalfSquadKey = "3_3_7";
                        break;
                    case "6_6_7":
                        sHalfSquadKey = "3_4_7";
                        break;
                    case "6_6_6":
                        sHalfSquadKey = "3_4_6";
                        break;
                    case "5_4_6":
                        sHalfSquadKey = "2_3_6";
                        break;
                    case "3_3_6":
                        sHalfSquadKey = "1_2_6";
                        break;
                }
                foreach (InfantryValuesInput ivi in aAmericanInfantryValuesInput)
                {
                    if (ivi.sKey == sHalfSquadKey)
                    {
                        return ivi;
                    }
                }
                break;
            case Types.Nationality.Russian:
                switch (sKey)
                {
                    case "6_2_8":
                        sHalfSquadKey = "3_2_8";
                        break;
                    case "5_2_7":
                        sHalfSquadKey = "2_2_7";
                        break;
                    case "4_5_8":
                        sHalfSquadKey = "2_4_8";
                        break;
                    case "4_4_7":
                        sHalfSquadKey = "2_3_7";
                        break;
                    case "4_2_6":
                        sHalfSquadKey = "2_2_6";
                        break;
                }
                foreach (InfantryValuesInput ivi in aRussianInfantryValuesInput)
                {
                    if (ivi.sKey == sHalfSquadKey)
                    {
                        return ivi;
                    }
                }
                break;
            case Types.Nationality.German:
                switch (sKey)
                {
                    case "8_3_8":
                        sHalfSquadKey = "3_3_8";
                        break;
                    case "5_4_8":
                        sHalfSquadKey = "2_3_8";
                        break;
                    case "4_6_8":
                        sHalfSquadKey = "2_4_8";
                        break;
                    case "4_6_7":
                        sHalfSquadKey = "2_4_7";
                        break;
                    case "4_4_7":
                        sHalfSquadKey = "2_3_7";
                        break;
                    case "4_3_6":
                        sHalfSquadKey = "2_3_6";
                        break;
                }
                foreach (InfantryValuesInput ivi in aGermanInfantryValuesInput)
                {
                    if (ivi.sKey == sHalfSquadKey)
                    {
                        return ivi;
                    }
                }
                break;
        }
        Debug.LogError(sKey +" - "+ sHalfSquadKey + " " + nationality.ToString() + " not found in GetHalfSquad");
        return null;
    }
    /// <summary>
    /// Returns the next stronger entry in each nation's chain. When the unit is already at the top
    /// it returns null with bFanatic set. Example for German squads: "4_3_6" gives "4_4_7", which
    /// gives "4_6_7", then "4_6_8", and "4_6_8" is the top.
    /// </summary>
    private InfantryValuesInput GetBattleHardeningSquad(InfantryValuesInput ivSquad, Types.Nationality nationality, ref bool bFanatic)
    {
        string sKey = ivSquad.sKey;
        string sBHsKey = "";
        bFanatic = false;

        switch (nationality)
        {
            case Types.Nationality.American:
                switch (sKey)
                {
                    case "7_4_7":
                        bFanatic = true;
                        return null;
                    case "6_6_7":
                        bFanatic = true;
                        return null;
                    case "6_6_6":
                        sBHsKey = "6_6_7";
                        break;
                    case "5_4_6":
                        sBHsKey = "6_6_6";
                        break;
                    case "3_3_6":
                        sBHsKey = "5_4_6";
                        break;
                    case "3_3_7":
                        bFanatic = true;
                        return null;
                    case "3_4_7":
                        bFanatic = true;
                        return null;
                    case "3_4_6":
                        sBHsKey = "3_4_7";
                        break;
                    case "2_3_6":
                        sBHsKey = "3_4_6";
                        break;
                    case "1_2_6":
                        sBHsKey = "2_3_6";
                        break;
                    case "2_2_7_c":
                        bFanatic = true;
                        return null;
                    case "1_2_6_c":
                        bFanatic = true;
                        return null;
                }
                foreach (InfantryValuesInput ivi in aAmericanInfantryValuesInput)
                {
                    if (ivi.sKey == sBHsKey)
                    {
                        return ivi;
                    }
                }
                break;
            case Types.Nationality.Russian:
                switch (sKey)
                {
                    case "6_2_8":
                        bFanatic = true;
                        return null;
                    case "5_2_7":
                        sBHsKey = "6_2_8";
                        break;
                    case "4_5_8":
                        bFanatic = true;
                        return null;
                    case "4_4_7":
                        sBHsKey = "4_5_8";
                        break;
                    case "4_2_6":
                        sBHsKey = "5_2_7";
                        break;
                    case "3_2_8":
                        bFanatic = true;
                        return null;
                    case "2_2_7":
                        sBHsKey = "3_2_8";
                        break;
                    case "2_4_8":
                        bFanatic = true;
                        return null;
                    case "2_3_7":
                        sBHsKey = "2_4_8";
                        break;
                    case "2_2_6":
                        sBHsKey = "2_2_7";
                        break;
                    case "2_2_8_c":
                        bFanatic = true;
                        return null;
                    case "1_2_7_c":
                        bFanatic = true;
                        return null;
                }
                foreach (InfantryValuesInput ivi in aRussianInfantryValuesInput)
                {
                    if (ivi.sKey == sBHsKey)
                    {
                        return ivi;
                    }
                }
                break;
            case Types.Nationality.German:
                switch (sKey)
                {
                    case "8_3_8":
                        bFanatic = true;
                        return null;
                    case "5_4_8":
                        bFanatic = true;
                        return null;
                    case "4_6_8":
                        bFanatic = true;
                        return null;
                    case "4_6_7":
                        sBHsKey = "4_6_8";
                        break;
                    case "4_4_7":
                        sBHsKey = "4_6_7";
                        break;
                    case "4_3_6":
                        sBHsKey = "4_4_7";
                        break;
                    case "3_3_8":
                        bFanatic = true;
                        return null;
                    case "2_3_8":
                        bFanatic = true;
                        return null;
                    case "2_4_8":
                        bFanatic = true;
                        return null;
                    case "2_4_7":
                        sBHsKey = "2_4_8";
                        break;
                    case "2_3_7":
                        sBHsKey = "2_4_7";
                        break;
                    case "2_3_6":
                        sBHsKey = "2_3_7";
                        break;
                    case "2_2_8_c":
                        bFanatic = true;
                        return null;
                    case "1_2_7_c":
                        bFanatic = true;
                        return null;
                }
                foreach (InfantryValuesInput ivi in aGermanInfantryValuesInput)
                {
                    if (ivi.sKey == sBHsKey)
                    {
                        return ivi;
                    }
                }
                break;
        }
        Debug.LogError(sKey + " - " + sBHsKey + " " + nationality.ToString() + " not found in GetBattleHardeningSquad");
        return null;
    }
    /// <summary>
    /// Returns the next weaker entry. When the unit is at the bottom of its chain it returns null
    /// with bDisrupt set, and crews always take that path. Example for German squads: "4_6_8" gives
    /// "4_6_7", then "4_4_7", then "4_3_6", and "4_3_6" is the bottom.
    /// </summary>
    private InfantryValuesInput GetELRSquad(InfantryValuesInput ivSquad, Types.Nationality nationality, ref bool bDisrupt)
    {
        string sKey = ivSquad.sKey;
        string sELRsKey = "";
        bDisrupt = false;
        if (ivSquad.InfantrySize == Types.InfantrySize.Crew)
        {
            bDisrupt = true;
            return null;
        }
        else
        {

            switch (nationality)
            {
                case Types.Nationality.American:
                    switch (sKey)
                    {
                        case "7_4_7":
                            bDisrupt = true;
                            return null;
                        case "6_6_7":
                            sELRsKey = "6_6_6";
                            break;
                        case "6_6_6":
                            sELRsKey = "5_4_6";
                            break;
                        case "5_4_6":
                            sELRsKey = "3_3_6";
                            break;
                        case "3_3_6":
                            bDisrupt = true;
                            return null;
                        case "3_3_7":
                            bDisrupt = true;
                            return null;
                        case "3_4_7":
                            sELRsKey = "3_4_6";
                            break;
                        case "3_4_6":
                            sELRsKey = "2_3_6";
                            break;
                        case "2_3_6":
                            sELRsKey = "1_2_6";
                            break;
                        case "1_2_6":
                            bDisrupt = true;
                            return null;
                    }
                    foreach (InfantryValuesInput ivi in aAmericanInfantryValuesInput)
                    {
                        if (ivi.sKey == sELRsKey)
                        {
                            return ivi;
                        }
                    }
                    break;
                case Types.Nationality.Russian:
                    switch (sKey)
                    {
                        case "6_2_8":
                            sELRsKey = "5_2_7";
                            break;
                        case "5_2_7":
                            sELRsKey = "4_2_6";
                            break;
                        case "4_5_8":
                            sELRsKey = "4_4_7";
                            break;
                        case "4_4_7":
                            sELRsKey = "4_2_6";
                            break;
                        case "4_2_6":
                            bDisrupt = true;
                            return null;
                        case "3_2_8":
                            sELRsKey = "2_2_7";
                            break;
                        case "2_2_7":
                            sELRsKey = "2_2_6";
                            break;
                        case "2_4_8":
                            sELRsKey = "2_3_7";
                            break;
                        case "2_3_7":
                            sELRsKey = "2_2_6";
                            break;
                        case "2_2_6":
                            bDisrupt = true;
                            return null;
                    }
                    foreach (InfantryValuesInput ivi in aRussianInfantryValuesInput)
                    {
                        if (ivi.sKey == sELRsKey)
                        {
                            return ivi;
                        }
                    }
                    break;
                case Types.Nationality.German:
                    switch (sKey)
                    {
                        case "8_3_8":
                            bDisrupt = true;
                            return null;
                        case "5_4_8":
                            sELRsKey = "4_4_7";
                            break;
                        case "4_6_8":
                            sELRsKey = "4_6_7";
                            break;
                        case "4_6_7":
                            sELRsKey = "4_4_7";
                            break;
                        case "4_4_7":
                            sELRsKey = "4_3_6";
                            break;
                        case "4_3_6":
                            bDisrupt = true;
                            return null;
                        case "3_3_8":
                            bDisrupt = true;
                            return null;
                        case "2_3_8":
                            sELRsKey = "2_3_7";
                            break;
                        case "2_4_8":
                            sELRsKey = "2_4_7";
                            break;
                        case "2_4_7":
                            sELRsKey = "2_3_7";
                            break;
                        case "2_3_7":
                            sELRsKey = "2_3_6";
                            break;
                        case "2_3_6":
                            bDisrupt = true;
                            return null;
                    }
                    foreach (InfantryValuesInput ivi in aGermanInfantryValuesInput)
                    {
                        if (ivi.sKey == sELRsKey)
                        {
                            return ivi;
                        }
                    }
                    break;
            }
        }
        Debug.LogError(sKey + " - " + sELRsKey + " " + nationality.ToString() + " not found in GetBattleHardeningSquad");
        return null;
    }

    /// <summary>
    /// The leader chain is shared by all nations: "61" gives "70", then "80", "8-1", "9-1", "9-2",
    /// "10-2" and "10-3", and "10-3" is the top. The hero entries "1_4_9" and "1_8_8" are also
    /// treated as the top. The next key is then looked up in the leader's own nation table.
    /// </summary>
    private InfantryValuesInput GetBattleHardeningLeader(InfantryValuesInput ivLeader, Types.Nationality nationality, ref bool bFanatic)
    {
        string sKey = ivLeader.sKey;
        string sBHLKey = "";

        bFanatic = false;

        switch (sKey)
        {
            case "10-3":
                bFanatic = true;
                return null;
            case "10-2":
                sBHLKey = "10-3";
                break;
            case "9-2":
                sBHLKey = "10-2";
                break;
            case "9-1":
                sBHLKey = "9-2";
                break;
            case "8-1":
                sBHLKey = "9-1";
                break;
            case "80":
                sBHLKey = "8-1";
                break;
            case "70":
                sBHLKey = "80";
                break;
            case "61":
                sBHLKey = "70";
                break;
            case "1_4_9":
                bFanatic = true;
                return null;
            case "1_8_8":
                bFanatic = true;
                return null;
        }

        switch (nationality)
        {
            case Types.Nationality.American:
                foreach (InfantryValuesInput ivi in aAmericanInfantryValuesInput)
                {
                    if (ivi.sKey == sBHLKey)
                    {
                        return ivi;
                    }
                }
                break;
            case Types.Nationality.Russian:
                foreach (InfantryValuesInput ivi in aRussianInfantryValuesInput)
                {
                    if (ivi.sKey == sBHLKey)
                    {
                        return ivi;
                    }
                }
                break;
            case Types.Nationality.German:
                foreach (InfantryValuesInput ivi in aGermanInfantryValuesInput)
                {
                    if (ivi.sKey == sBHLKey)
                    {
                        return ivi;
                    }
                }
                break;
        }
        Debug.LogError(sKey + " - " + sBHLKey + " " + nationality.ToString() + " not found in GetBattleHardeningLeader");
        return null;
    }

    /// <summary>
    /// Steps down the same leader chain, from "10-3" to "10-2" and on down to "61", where it
    /// returns null with bDisrupt set. The hero entries return null without disrupting.
    /// </summary>
    private InfantryValuesInput GetELRLeader(InfantryValuesInput ivLeader, Types.Nationality nationality, ref bool bDisrupt)
    {
        string sKey = ivLeader.sKey;
        string sELRLsKey = "";
        bDisrupt = false;

        switch (sKey)
        {
            case "10-3":
                sELRLsKey = "10-2";
                break;
            case "10-2":
                sELRLsKey = "9-2";
                break;
            case "9-2":
                sELRLsKey = "9-1";
                break;
            case "9-1":
                sELRLsKey = "8-1";
                break;
            case "8-1":
                sELRLsKey = "80";
                break;
            case "80":
                sELRLsKey = "70";
                break;
            case "70":
                sELRLsKey = "61";
                break;
            case "61":
                bDisrupt = true;
                return null;
            case "1_4_9":
                bDisrupt = false;
                return null;
            case "1_8_8":
                bDisrupt = false;
                return null;
        }
        switch (nationality)
        {
            case Types.Nationality.American:
                foreach (InfantryValuesInput ivi in aAmericanInfantryValuesInput)
                {
                    if (ivi.sKey == sELRLsKey)
                    {
                        return ivi;
                    }
                }
                break;
            case Types.Nationality.Russian:
                foreach (InfantryValuesInput ivi in aRussianInfantryValuesInput)
                {
                    if (ivi.sKey == sELRLsKey)
                    {
                        return ivi;
                    }
                }
                break;
            case Types.Nationality.German:
                foreach (InfantryValuesInput ivi in aGermanInfantryValuesInput)
                {
                    if (ivi.sKey == sELRLsKey)
                    {
                        return ivi;
                    }
                }
                break;
        }
        Debug.LogError(sKey + " - " + sELRLsKey + " " + nationality.ToString() + " not found in GetELRLeader");
        return null;
    }

    /// <summary>
    /// Merges two half squads in the same hex into one full squad. Both squads' weapons and move,
    /// fire and run state are recorded, both counters are removed, a squad is created from the
    /// full-squad key matching the first half squad, and it picks up the weapons. It is refitted
    /// only when the phase allows it, activated for a human owner, and given back the recorded
    /// state. Returns null when no matching full squad exists or the hex is missing.
    /// </summary>
    public Counter Recombine(Counter cFirst, Counter cSecond)
    {
        Types.Phase PhaseOnRecombine = this.m_world.Phase;
        Hex h = cFirst.actualCounterHex;

        List<pSmallWeapon> pSW = new List<pSmallWeapon>();



        foreach (pSmallWeapon p in cFirst.pInfantry.GetSmallWeapons())
        {
            pSW.Add(p);
        }

        foreach (pSmallWeapon p in cSecond.pInfantry.GetSmallWeapons())
        {
            pSW.Add(p);
        }

        string sQSkey = Get_FullSquad_sKey(cFirst.m_Nationality, cFirst.pInfantry.sKey);


        if ((sQSkey != "") && (h != null))
        {
            // Weapons are dropped and the counters deactivated before the soldiers are removed, so
            // nothing stays linked to the counters that are going away.
            cFirst.pInfantry.DropActiveSmallWeapons();
            cSecond.pInfantry.DropActiveSmallWeapons();


            if (cFirst.bIsActiv)
            {
                m_world.activeCounter.DeActivate(cFirst);
            }
            if (cSecond.bIsActiv)
            {
                m_world.activeCounter.DeActivate(cSecond);
            }

            bool bPinnedOption = false;
            if (cFirst.bIsPinned || cFirst.bHasMovedToNewHex || cSecond.bIsPinned || cSecond.bHasMovedToNewHex)
            {
                bPinnedOption = true;
            }

            bool bWasPrep = false;
            if (cFirst.bIsRunning || cSecond.bIsRunning)
            {
                bWasPrep = true;
            }

            bool bYetMoved = false;
            if (cFirst.bMovedThisTurn || cSecond.bMovedThisTurn)
            {
                bYetMoved = true;
            }

            bool bYetFired = false;
            if (cFirst.bFiredThisTurn || cSecond.bFiredThisTurn)
            {
                bYetFired = true;
            }





            cFirst.pInfantry.KillSoldiers();
            cSecond.pInfantry.KillSoldiers();
            cFirst.SetStatus("Recombine");
            cSecond.SetStatus("Recombine");

            h.RemoveKIA();

            Counter replaceCounter = this.SquadCreation(h, cFirst.m_Nationality, sQSkey);
            foreach (pSmallWeapon p in pSW)
            {
                replaceCounter.PickUpFromGround(p, h, true);
            }

            // In the advance phase the new squad is refitted unless either half was pinned or had
            // moved to a new hex. In the prep and movement phase it is refitted only if neither
            // half had moved or fired.
            switch (PhaseOnRecombine)
            {
                case Types.Phase.AdvancePhase:
                    if (bPinnedOption == false)
                    {
                        replaceCounter.RefitAtStartOfAdvancePhase(true);
                    }
                    break;
                case Types.Phase.PrepMovementPhase:
                    if ((bYetMoved == false) && (bYetFired == false))
                    {
                        replaceCounter.RefitAtStartOfTurn(true);
                    }
                    break;
            }



            if (replaceCounter.owningPlayer.bCPU == false)
            {
                m_world.activeCounter.Activate(replaceCounter);
            }

            if (bWasPrep)
            {
                replaceCounter.SetToIsRunning();
            }
            if (bYetMoved)
            {
                replaceCounter.SetToHasMoved();
            }
            if (bYetFired)
            {
                replaceCounter.SetToHasFiredThisTurn_AndStopMovment();
            }
            replaceCounter.SetStatus("Recombine");
            h.ReorderInfantry();
            return replaceCounter;
        }
        Debug.LogError("Not Recombine");
        return null;

    }
    public Counter SquadCreation(Hex h, Types.Nationality nationality, string sKey)
    {

        // Creates a squad of the given key from the "pSquad" prefab of the nationality and hides
        // its flag. Returns null when the prefab is missing.
        string sQSprefab = "pSquad" + nationality.ToString();

        foreach (pInfantry pi in this.aInfantryPrefabs)
        {
            if (pi.name == sQSprefab)
            {
                InfantryValuesInput infIp = GetInfantryValuesInput(nationality, sKey);


                Counter c = Instantiate(m_world.CounterPrefab);
                c.init_Infantry(m_world, m_world.HexFieldStra, pi, h, infIp, null);
                c.setCounterOnHex(h, Types.VehicleDirection.undefined, false, false, "SquadCreation");
                foreach (Hex hex in m_world.HexFieldStra.getAllHex(true))
                {
                    hex.ResetAreaInfo(c);
                }
                c.actualCounterHex.AdjustCanFire(c);
                c.SetStatus("SquadCreation");
                c.pInfantry.Flag.Hide();
                return c;
            }
        }

        return null;
    }

    //**************************Continuation after victory , next file for another map $$$$$$$$$$$$$$$$$$$$$$$$$$$$

    //get values for seup position shifting for next part of scenario is on those on the map
    public bool ReadScenarioFileHeaderForContinuation(string _sScenarioFileName)
    {
        // Reads field 4 of the first line, the continuation flag as SaveScenarioToFile writes it.
        // A missing file returns false.
        string path = "";
        bool bContinueAfterVictory = false;

        path = myFunctions.Functions.MakePathToScenario(Types.ScenarioType.CampaignScenario, _sScenarioFileName);

        if (!myFunctions.Functions.FileExists(path))
        {
            Debug.LogWarning("File not exsists " + path);
            return false;
        }
        StreamReader sr = new StreamReader(path);

        string[] s;
        s = sr.ReadLine().Split(';');

        bContinueAfterVictory = myFunctions.Functions.StringToBool(s[4]);

        sr.Close();
        return bContinueAfterVictory;
    }

    /// <summary>
    /// The next scenario's Allied nation, taken from whichever next slot holds the Allied fraction.
    /// </summary>
    private Types.Nationality next_AlliedNation
    {
        get
        {
            if (Next_PlayerAFraction == Types.Fraction.Allied)
            {
                return Next_PlayerANation;
            }
            else
            {
                return Next_PlayerBNation;
            }
        }
    }
    


    /// <summary>
    /// Settings of the next scenario, filled by the header readers so the next battle can be shown
    /// before it is loaded. The same defaults replace 0 values as for the current scenario.
    /// </summary>
    Types.Fraction Next_PlayerAFraction = Types.Fraction.Axis;
    Types.Fraction Next_PlayerBFraction = Types.Fraction.Allied;
    Types.Nationality Next_PlayerANation = Types.Nationality.German;
    Types.Nationality Next_PlayerBNation = Types.Nationality.Russian;
    bool bNext_PlayAsAxisFraction = false;
    int nNext_Scenario_Allied_Fatigue = 3;
    int nNext_Scenario_Axis_Fatigue = 3;
    int nNext_Scenario_Allied_AmmoLevel = 2;
    int nNext_Scenario_Axis_AmmoLevel = 2;

    /// <summary>
    /// Axis when the next scenario is played as Axis, otherwise Allied. Continuation routing
    /// compares units against it.
    /// </summary>
    public Types.Fraction NextHumanPlayerFratcion
    {
        get
        {
            if (bNext_PlayAsAxisFraction )
            {
                return Types.Fraction.Axis;
            }
            else
            {
                return Types.Fraction.Allied;
            }
        }
    }

    public Types.Nationality next_HumanPlayerNation
    {
        get
        {
            if (bNext_PlayAsAxisFraction)
            {
                return Types.Nationality.German;
            }
            else
            {
                return next_AlliedNation;
            }
        }
    }

    public Types.Nationality next_CPU_PlayerNation
    {
        get
        {
            if (bNext_PlayAsAxisFraction)
            {
                return next_AlliedNation;
            }
            else
            {
                return Types.Nationality.German;
            }
        }
    }



    /// <summary>
    /// Next scenario's description, set by the header readers; a translation replaces it when the
    /// language is not English.
    /// </summary>
    string m_sNext_ScenarioDescription = "";

    public string sNext_ScenarioDescription
    {
        get { return m_sNext_ScenarioDescription; }
    }



    /// <summary>
    /// Same icon layout as SetPlayerValuesForInGame, built from the next scenario's header values.
    /// </summary>
    public void Set_Next_PlayerValuesForLoad(ref TMP_Text tmpPlayer, ref TMP_Text tmpCPU)
    {
        string sPlayer = sGetPlayerNation(next_HumanPlayerNation);
        string sCPU = sGetPlayerNation(next_CPU_PlayerNation);
        switch (next_HumanPlayerNation)
        {
            case Nationality.German:
                sPlayer = sPlayer + sGetFatigue(nNext_Scenario_Axis_Fatigue);
                sCPU = sCPU + sGetFatigue(nNext_Scenario_Allied_Fatigue);

                sPlayer += sGetAmmoLevel(nNext_Scenario_Axis_AmmoLevel);
                sCPU += sGetAmmoLevel(nNext_Scenario_Allied_AmmoLevel);
                break;

            case Nationality.Russian:
            case Nationality.American:
                sPlayer = sPlayer + sGetFatigue(nNext_Scenario_Allied_Fatigue);
                sCPU = sCPU + sGetFatigue(nNext_Scenario_Axis_Fatigue);

                sPlayer += sGetAmmoLevel(nNext_Scenario_Allied_AmmoLevel);
                sCPU += sGetAmmoLevel(nNext_Scenario_Axis_AmmoLevel);
                break;
        }


        tmpPlayer.text = sPlayer;
        tmpCPU.text = sCPU;

    }

    /// <summary>
    /// English, and any scenario that is not a built-in resource, get the loaded texts back
    /// unchanged. Otherwise the localisation is asked, and if it has no translation the loaded
    /// texts are returned.
    /// </summary>
    public void TranslateScenarioFileTexts(Localization localization, string _sScenarioName ,ref string _sDescription, ref string _sAftermath, ref string _sLocation)
    {
        if ((localization.SelectedLanguage == Language.English) || (!myFunctions.Functions.bIsResourceScenario(_sScenarioName)))
        {
            //englisch und benutzer scenarios haben den originalen text
            _sDescription = m_sScenarioDescription;
            _sAftermath = m_sScenarioAftermath;
            _sLocation = m_sLocation;
            return;
        }

        if (! localization.bTranslateScenario(_sScenarioName, ref _sDescription, ref _sAftermath, ref _sLocation))
        {
            _sDescription = m_sScenarioDescription;
            _sAftermath = m_sScenarioAftermath;
            _sLocation = m_sLocation;
        }
    }

    public void ReadScenarioFileTexts(string _sScenarioFileName, ref string _sMapFileName, ref string _sDescription, ref string _sAftermath, ref string _sLocation, ref string _sAuthor )
    {
        TextAsset mapTextAsset = Resources.Load<TextAsset>
          ("Scenarios\\"
          + _sScenarioFileName);
        if (mapTextAsset != null)
        {
            string[] lineArray = mapTextAsset.text.Split('\n');

            string[] allLine = lineArray[0].Split(';');
            _sAuthor = allLine[6].Trim();
            _sLocation = allLine[8].Trim();

            allLine = lineArray[1].Split(';');
            _sMapFileName = allLine[3];

            allLine = lineArray[4].Split(';');
            _sDescription = myFunctions.Functions.PlaceTextEnds(allLine[1]);
            _sAftermath = myFunctions.Functions.PlaceTextEnds(allLine[2]);
        }

    }

    /// <summary>
    /// The advisor text is the second ';' field of the help asset; a missing field or file only
    /// logs a warning.
    /// </summary>
    public void ReadAdvisorFileTexts(string _sScenarioFileName, ref string _sAdvisorText)
    {
        TextAsset mapTextAsset = Resources.Load<TextAsset>
          ("PlayerHelp\\"
          + _sScenarioFileName);
        if (mapTextAsset != null)
        {
            string TextOrNameFromFile = "";
            TextOrNameFromFile = mapTextAsset.text;

            string[] lineArray = TextOrNameFromFile.Split(';');
            if (lineArray.Length > 1)
            {
                _sAdvisorText = lineArray[1];
            }
            else
            {
                Debug.LogWarning(" text not found " + TextOrNameFromFile);
            }

        }
        else
        {
            Debug.LogWarning(" File not found " + _sScenarioFileName);
        }
    }



    /// <summary>
    /// Reads an autosave's first two lines, returns through the ref parameter the real scenario
    /// name with ".scen" appended, and reports whether that scenario is a built-in resource.
    /// </summary>
    public bool bReadScenarioFileForAutoSaveIsResource(ref string _sScenarioFileName)
    {
        string path = myFunctions.Functions.MakeStreamingAssetsPathToFile("AutoSave", _sScenarioFileName);
        if (!myFunctions.Functions.FileExists(path))
        {
            Debug.LogWarning("File not exsists " + path);
            return false;
        }
        StreamReader sr = new StreamReader(path);

        string[] s;
        s = sr.ReadLine().Split(';');

        bool bContinueAfterVictory = myFunctions.Functions.StringToBool(s[4]);

        //Scen
        s = sr.ReadLine().Split(';');
        string myScenarioFileName = "";
        myScenarioFileName = s[1].Trim();



        sr.Close();
        _sScenarioFileName = myScenarioFileName + ".scen";
        return myFunctions.Functions.bIsResourceScenario(myScenarioFileName);
    }
    /// <summary>
    /// Resolves where the next or selected scenario lives and reads its header values and the map's
    /// shift data into the ref parameters and the Next_ fields. A disk file is tried first unless
    /// the scenario is a resource, and a failed disk read falls back to Resources. Always returns
    /// true.
    /// </summary>
    public bool ReadScenarioFileHeader(string _sScenarioFileName, ref int _Counter_Shift_s, ref int _Counter_Shift_z, ref Types.ShiftMapDirectionType _Counter_ShiftMapDirectionType, ref bool _bIsShiftedMap, ref string _sShiftedFromMapFileName, ref string _sMapFileName, bool _bAutoSave, Types.ScenarioTypeToLoad _scenarioTypeToLoad, bool bFromResource, ref string _sCampaignName, ref string _sInstalledLocalFolder)
    {
        string sAutoSaveFileName = _sScenarioFileName;
        if (_bAutoSave)
        {
            // For an autosave, the scenario name is replaced through ref by the one stored inside
            // it. The autosave's own name is kept separately so the disk read still opens the
            // autosave file.
            bFromResource = bReadScenarioFileForAutoSaveIsResource(ref _sScenarioFileName);
        }
        else
        {
            if (myFunctions.Functions.bIsResourceScenario(_sScenarioFileName))
            {
                bFromResource = true;
            }
        }



        _sInstalledLocalFolder = "";
        m_sNext_ScenarioDescription = "";


        if (!bFromResource )
        {
                if (ReadScenarioFileHeaderFile(_bAutoSave ? sAutoSaveFileName : _sScenarioFileName, ref _Counter_Shift_s, ref _Counter_Shift_z, ref _Counter_ShiftMapDirectionType, ref _bIsShiftedMap, ref _sShiftedFromMapFileName, ref _sMapFileName, _bAutoSave, _scenarioTypeToLoad, bFromResource, ref _sCampaignName, ref _sInstalledLocalFolder))
                {
                }
                else
                {
                    ReadScenarioFileHeaderResource(_sScenarioFileName, ref _Counter_Shift_s, ref _Counter_Shift_z, ref _Counter_ShiftMapDirectionType, ref _bIsShiftedMap, ref _sShiftedFromMapFileName, ref _sMapFileName, _bAutoSave, _scenarioTypeToLoad, bFromResource, ref _sCampaignName, ref _sInstalledLocalFolder);
                }
        }
        else
        {
            ReadScenarioFileHeaderResource(_sScenarioFileName, ref _Counter_Shift_s, ref _Counter_Shift_z, ref _Counter_ShiftMapDirectionType, ref _bIsShiftedMap, ref _sShiftedFromMapFileName, ref _sMapFileName, _bAutoSave, _scenarioTypeToLoad, bFromResource, ref _sCampaignName, ref _sInstalledLocalFolder);
        }

        if (bDebugLoad)
        {
            if (_bIsShiftedMap)
            {
                Debug.Log("ReadScenarioHeader Shifted Map" + _Counter_Shift_s.ToString() + " z " + _Counter_Shift_z.ToString() + " " + _Counter_ShiftMapDirectionType.ToString());
            }
            else
            {
                Debug.Log("ReadScenarioHeader not Shifted " + _Counter_Shift_s.ToString() + " z " + _Counter_Shift_z.ToString() + " " + _Counter_ShiftMapDirectionType.ToString());
            }
        }
        return true;
    }
    //get values for seup position shifting for next part of scenario is on those on the map
    public bool ReadScenarioFileHeaderFile(string _sScenarioFileName, ref int _Counter_Shift_s, ref int _Counter_Shift_z, ref Types.ShiftMapDirectionType _Counter_ShiftMapDirectionType, ref bool _bIsShiftedMap, ref string _sShiftedFromMapFileName, ref string _sMapFileName, bool _bAutoSave, Types.ScenarioTypeToLoad _scenarioTypeToLoad, bool bFromResource, ref string _sCampaignName, ref string _sInstalledLocalFolder)
    {

        // Reads header lines by position rather than by tag, so it depends on the saved order:
        // File, Scenario, Time, Factions, Description. It then reads the first line of the map
        // file for its shift values. Returns false when either file is missing.
        _Counter_Shift_s = 0;
        _Counter_Shift_z = 0;
        _Counter_ShiftMapDirectionType = Types.ShiftMapDirectionType.Undefined;

        _sScenarioFileName = _sScenarioFileName.Replace(".scen", "");

        string path = "";

        // A name containing "Auto Save" overrides the passed flag.
        if (_sScenarioFileName.Contains("Auto Save"))
        {
            _bAutoSave = true;
        }
        else
        {
            _bAutoSave = false;
        }


        if (_bAutoSave)
        {
            path = myFunctions.Functions.MakePathToScenario("AutoSave", _sScenarioFileName + ".scen");
        }
        else
        {
            path = myFunctions.Functions.MakePathToScenario(_scenarioTypeToLoad, _sScenarioFileName + ".scen", this);
        }
        if (bDebugLoad)
        {
            Debug.Log("Read Header>" + path + "<");
        }

        if (!myFunctions.Functions.FileExists(path))
        {
            Debug.LogWarning("File not exsists >" + path + "<");
            return false;
        }
        StreamReader sr = new StreamReader(path);





        if (sr != null)
        {
            string[] s;
            //File
            s = sr.ReadLine().Split(';');
            if (_bAutoSave)
            {
                // A non-empty field 5 of an autosave's File line is taken as the campaign name,
                // with ".camp" appended.
                if (s[5] != "")
                {
                    _sCampaignName = s[5] + ".camp";
                }
            }


            //Scen
            s = sr.ReadLine().Split(';');
            string myScenarioFileName = "";
            myScenarioFileName = s[1].Trim();
            _sMapFileName = s[3] + ".final";

            if (_bAutoSave)
            {
                // Field 16 holds the installed folder for autosaves; it decides below where the
                // map is searched.
                _sInstalledLocalFolder = s[16];

            }

            s = sr.ReadLine().Split(';');
            m_ScenarioYear = myFunctions.Functions.StringToInt(s[2]);
            if (m_ScenarioYear == 0) m_ScenarioYear = 1941;
            m_ScenarioMonth = myFunctions.Functions.StringToInt(s[4]);
            if (m_ScenarioMonth == 0) m_ScenarioMonth = 3;
            m_ScenarioDay = myFunctions.Functions.StringToInt(s[10]);
            if (m_ScenarioDay == 0) m_ScenarioDay = 1;
            m_nScenariotEC = myFunctions.Functions.StringToInt(s[8]);

            //Fraction
            s = sr.ReadLine().Split(';');

            Next_PlayerAFraction = myFunctions.Functions.StringToFraction(s[2]);
            Next_PlayerANation = myFunctions.Functions.StringToNationality(s[4]);
            Next_PlayerBFraction = myFunctions.Functions.StringToFraction(s[6]);
            Next_PlayerBNation = myFunctions.Functions.StringToNationality(s[8]);

            bNext_PlayAsAxisFraction = myFunctions.Functions.StringToBool(s[9]);
            nNext_Scenario_Allied_Fatigue = myFunctions.Functions.StringToInt(s[12]);
            if (nNext_Scenario_Allied_Fatigue == 0) nNext_Scenario_Allied_Fatigue = 3;
            nNext_Scenario_Axis_Fatigue = myFunctions.Functions.StringToInt(s[13]);
            if (nNext_Scenario_Axis_Fatigue == 0) nNext_Scenario_Axis_Fatigue = 3;

            nNext_Scenario_Allied_AmmoLevel = myFunctions.Functions.StringToInt(s[16]);
            if (nNext_Scenario_Allied_AmmoLevel == 0) nNext_Scenario_Allied_AmmoLevel = 2;
            nNext_Scenario_Axis_AmmoLevel = myFunctions.Functions.StringToInt(s[17]);
            if (nNext_Scenario_Axis_AmmoLevel == 0) nNext_Scenario_Axis_AmmoLevel = 2;
            //Desc
            s = sr.ReadLine().Split(';');
            // Without a World nothing is translated and the next description stays empty.
            if (m_world != null)
            {
                if (m_world.Localization.SelectedLanguage != Language.English)
                {
                    string SLC_sDesc = "";
                    string SLC_sAftermath = "";
                    string SLC_sLocation = "";

                    TranslateScenarioFileTexts(m_world.Localization, _sScenarioFileName, ref SLC_sDesc, ref SLC_sAftermath, ref SLC_sLocation);

                    m_sNext_ScenarioDescription = myFunctions.Functions.PlaceTextEnds(SLC_sDesc);
                    m_sScenarioAftermath = SLC_sAftermath;
                }
                else
                {
                    m_sNext_ScenarioDescription = myFunctions.Functions.PlaceTextEnds(s[1]);
                }
            }

            sr.Close();

            //Map
            if (_sInstalledLocalFolder == "")
            {
                path = myFunctions.Functions.MakePathToFinal(_scenarioTypeToLoad, _sMapFileName, this);

                if (!myFunctions.Functions.FileExists(path))
                {
                    Debug.LogWarning("Map File not exsists " + path);
                    return false;
                }
            }
            else
            {
                path = _sInstalledLocalFolder + myFunctions.Functions.sGetFolderSeperator() + _sMapFileName;

                if (!myFunctions.Functions.FileExists(path))
                {
                    Debug.LogWarning("File not exsists " + path);
                    return false;
                }
            }

            
            StreamReader srMap = new StreamReader(path);
            if (srMap != null)
            {
                s = srMap.ReadLine().Split(';');

                srMap.Close();

                // Shift data exists only on map header lines with more than 12 fields. Fields 7
                // and 8 are the shift, 9 the direction type and 12 the source map name, and any
                // direction other than Undefined marks the map as shifted.
                if (s.Length > 12)
                {
                    _Counter_Shift_s = myFunctions.Functions.StringToInt(s[7]);
                    _Counter_Shift_z = myFunctions.Functions.StringToInt(s[8]);
                    _Counter_ShiftMapDirectionType = myFunctions.Functions.StringToShiftMapDirectionType(s[9]);
                    if (_Counter_ShiftMapDirectionType != Types.ShiftMapDirectionType.Undefined)
                    {
                        _bIsShiftedMap = true;
                    }
                    _sShiftedFromMapFileName = s[12];
                }
            }

            else
            {
                return false;
            }



        }

        return true;
    }

    /// <summary>
    /// Resource counterpart of the file reader, using the same fixed line positions. The campaign
    /// name comes from the resource naming helper, and untranslated texts fall back to the file's
    /// own. It reads m_world.Localization without a null check, so a World must be bound.
    /// </summary>
    private void ReadScenarioFileHeaderResource(string _sScenarioFileName, ref int _Counter_Shift_s, ref int _Counter_Shift_z, ref Types.ShiftMapDirectionType _Counter_ShiftMapDirectionType, ref bool _bIsShiftedMap, ref string _sShiftedFromMapFileName, ref string _sMapFileName, bool _bAutoSave, Types.ScenarioTypeToLoad _scenarioTypeToLoad, bool bFromResource, ref string _sCampaignName, ref string _sInstalledLocalFolder)
    {
        _sScenarioFileName = _sScenarioFileName.Replace(".scen", "");


        TextAsset mapTextAsset = Resources.Load<TextAsset>
          ("Scenarios\\"
          + _sScenarioFileName);
        if (mapTextAsset != null)
        {
            string[] lineArray = mapTextAsset.text.Split('\n');

            string[] allLine = lineArray[0].Replace('\r', ' ').TrimEnd().Split(';');
            _sCampaignName = myFunctions.Functions.sGetResourceCampaignName(_sScenarioFileName);

            //Scen
            allLine = lineArray[1].Replace('\r', ' ').TrimEnd().Split(';');
            _sMapFileName = allLine[3];


            //Datum
            allLine = lineArray[2].Replace('\r', ' ').TrimEnd().Split(';');
            m_ScenarioYear = myFunctions.Functions.StringToInt(allLine[2]);
            if (m_ScenarioYear == 0) m_ScenarioYear = 1941;
            m_ScenarioMonth = myFunctions.Functions.StringToInt(allLine[4]);
            if (m_ScenarioMonth == 0) m_ScenarioMonth = 3;
            m_ScenarioDay = myFunctions.Functions.StringToInt(allLine[10]);
            if (m_ScenarioDay == 0) m_ScenarioDay = 1;
            m_nScenariotEC = myFunctions.Functions.StringToInt(allLine[8]);


            //Fraction
            allLine = lineArray[3].Replace('\r', ' ').TrimEnd().Split(';');
            Next_PlayerAFraction = myFunctions.Functions.StringToFraction(allLine[2]);
            Next_PlayerANation = myFunctions.Functions.StringToNationality(allLine[4]); ;
            Next_PlayerBFraction = myFunctions.Functions.StringToFraction(allLine[6]);
            Next_PlayerBNation = myFunctions.Functions.StringToNationality(allLine[8]); ;

            bNext_PlayAsAxisFraction = myFunctions.Functions.StringToBool(allLine[9]);
            nNext_Scenario_Allied_Fatigue = myFunctions.Functions.StringToInt(allLine[12]);
            if (nNext_Scenario_Allied_Fatigue == 0) nNext_Scenario_Allied_Fatigue = 3;
            nNext_Scenario_Axis_Fatigue = myFunctions.Functions.StringToInt(allLine[13]);
            if (nNext_Scenario_Axis_Fatigue == 0) nNext_Scenario_Axis_Fatigue = 3;
            nNext_Scenario_Allied_AmmoLevel = myFunctions.Functions.StringToInt(allLine[16]);
            if (nNext_Scenario_Allied_AmmoLevel == 0) nNext_Scenario_Allied_AmmoLevel = 2;
            nNext_Scenario_Axis_AmmoLevel = myFunctions.Functions.StringToInt(allLine[17]);
            if (nNext_Scenario_Axis_AmmoLevel == 0) nNext_Scenario_Axis_AmmoLevel = 2;
            //Desc
            allLine = lineArray[4].Replace('\r', ' ').TrimEnd().Split(';');

            // Translated texts win when present. Otherwise description and aftermath come from the
            // resource line, and the location is replaced only by a translation.
            if (m_world.Localization.SelectedLanguage != Language.English)
            {
                string SLC_sDesc = "";
                string SLC_sAftermath = "";
                string SLC_sLocation = "";

                TranslateScenarioFileTexts(m_world.Localization, _sScenarioFileName , ref SLC_sDesc, ref SLC_sAftermath, ref SLC_sLocation);

                if (SLC_sDesc != "")
                {
                    m_sNext_ScenarioDescription = SLC_sDesc;
                }
                else
                {
                    m_sNext_ScenarioDescription = myFunctions.Functions.PlaceTextEnds(allLine[1]);
                }

                if (SLC_sAftermath != "")
                {
                    m_sScenarioAftermath = SLC_sAftermath;
                }
                else
                {
                    m_sScenarioAftermath = myFunctions.Functions.PlaceTextEnds(allLine[2]);
                }

                if (SLC_sLocation != "")
                {
                    m_sLocation = SLC_sLocation;
                }

            }
            else
            {
                m_sNext_ScenarioDescription = myFunctions.Functions.PlaceTextEnds(allLine[1]);
            }





            //Map

            TextAsset mapTextAsset2 = Resources.Load<TextAsset>
            ("Maps\\"
            + _sMapFileName);
            if (mapTextAsset2 != null)
            {
                allLine = mapTextAsset2.text.Split('\n')[0].Split(';');

                // Same shift layout as the disk reader, read from the first line of the Maps
                // resource.
                if (allLine.Length > 12)
                {
                    _Counter_Shift_s = myFunctions.Functions.StringToInt(allLine[7]);
                    _Counter_Shift_z = myFunctions.Functions.StringToInt(allLine[8]);
                    _Counter_ShiftMapDirectionType = myFunctions.Functions.StringToShiftMapDirectionType(allLine[9]);
                    if (_Counter_ShiftMapDirectionType != Types.ShiftMapDirectionType.Undefined)
                    {
                        _bIsShiftedMap = true;
                    }
                    _sShiftedFromMapFileName = allLine[12];
                }
            }
        }
    }


    //after finish of scenario. This method called twice! once for collect for "dispayed" post battle report and a second for the counter bringdown into the second scenario
    public void GetSetupPositionsForContinuation(int _Shift_s, int _Shift_z, Types.ShiftMapDirectionType _Counter_ShiftMapDirectionType, bool _bIsShiftedMap)
    {





        // Snapshots the human player's units for the next scenario into the continuation lists.
        // Loading IDs are reassigned starting at 100, vehicles are repaired, every counter gets a
        // row, and wrecks, ruins, smoke and loose weapons are added only for a shifted map. Units
        // still waiting at the human's arrows are sent to reinforcements arriving on turn 2. Every
        // row is then shifted by the map offset.
        aSetupPositionForContinuation.Clear();
        aReinfSetupPositionForContinuation.Clear();
        if (m_world.bIsMe)
        {
            Debug.Log("GetSetupPositionsForContinuation  " + _Shift_s.ToString() + " z " + _Shift_z.ToString() + " " + _Counter_ShiftMapDirectionType.ToString());
        }
        int nLoadingID = 0;
        foreach (Counter c in m_world.aCounterList)
        {
            // IDs start at 100 here, e.g. the first counter gets "100". Passenger and owner
            // references in the rows use these IDs.
            c.sLoadingID = (100 + nLoadingID).ToString().Trim();
            nLoadingID++;
        }
        foreach (Counter c in m_world.aWrecks)
        {
            if (c.bIsVehicle)
            {
                c.sLoadingID = (100 + nLoadingID).ToString().Trim();
                nLoadingID++;
            }
        }


        gamePlayer playerToSave = m_world.getHumanPlayer();
        if (playerToSave != null)
        {
            // Surviving human vehicles lose immobilisation and get full repair and ammo, and every
            // surviving counter drops its target before the snapshot.
            foreach (Counter c in playerToSave.aCounters)
            {
                if (c.owningPlayer.bHuman)
                {
                    if (!c.bIsKIAed)
                    {
                        if (c.bIsVehicle)
                        {
                            if (c.bIsImmobilized)
                            {
                                c.ToggleImmobilized();
                            }
                            c.pTank.RepairAll();
                            c.pTank.RepairAllAmmo();
                        }
                        c.DeAquireTartget();
                    }
                }
            }
        }
        else
        {
            Debug.LogError("m_world.getHumanPlayer == null");
        }
        string sList = "";
        foreach (Counter c in m_world.aCounterList)
        {

            sList = sList + c.sName + this.sNewLine;
        }

        foreach (Counter c in m_world.aCounterList)
        {
            if (c.bIsInfantry && c.bHasSmallWeapons)
            {
                foreach (pSmallWeapon p in c.pInfantry.GetSmallWeapons())
                {
                    SetupPosition spos = new SetupPosition(Types.SetupPositionType.SmallWeaponType, c.actualCounterHex, c, p, Types.VehicleDirection.undefined, null, null, 0);
                    aSetupPositionForContinuation.Add(spos);
                }
            }
            if (c.bIsInfantry)
            {
                SetupPosition spos = new SetupPosition(Types.SetupPositionType.InfantryType, c.actualCounterHex, c, null, Types.VehicleDirection.undefined, null, null, 0);
                aSetupPositionForContinuation.Add(spos);
            }
            else if (c.bIsVehicle)
            {
                SetupPosition spos = new SetupPosition(Types.SetupPositionType.VehicleType, c.actualCounterHex, c, null, c.VCA_Direction, null, null, 0);
                aSetupPositionForContinuation.Add(spos);
            }
        }

        // Wrecks, ruins, fire and smoke and loose weapons are added only when the next part is
        // played on a shifted map.
        if (_bIsShiftedMap)//2nd scen
        {

            // die folgenden verenden im if, da sie für die bericht anzeige nicht gebraucht werden
            foreach (Counter c in m_world.aWrecks)
            {
                if (c.bIsVehicle)
                {
                    SetupPosition spos = new SetupPosition(Types.SetupPositionType.VehicleType, c.actualCounterHex, c, null, c.VCA_Direction, null, null, 0);
                    aSetupPositionForContinuation.Add(spos);
                    Debug.Log("Create sp for Wreck");
                }
            }

            foreach (Hex h in m_hexField.getAllHex(true))
            {
                if (h.bIsRuin)
                {
                    SetupPosition sp = new SetupPosition(Types.SetupPositionType.Ruin, h, null, null, Types.VehicleDirection.undefined, null, null, 0);
                    aSetupPositionForContinuation.Add(sp);
                }
                if (h.GetFlameBlazeSmoke() != null)
                {
                    FlameBlazeSmoke fbs = h.GetFlameBlazeSmoke();
                    if (fbs.bIsBlaze || fbs.bIsFlame || fbs.bIsDispersed || fbs.bIsSmokeShell || fbs.bIsDriftingBlazeSmoke || fbs.bIsDriftingBurningWreckSmoke)
                    {
                        SetupPosition sp = new SetupPosition(Types.SetupPositionType.FlameBlazeSmoke, h, null, null, Types.VehicleDirection.undefined, null, null, 0);
                        aSetupPositionForContinuation.Add(sp);
                    }
                }

                foreach (pSmallWeapon p in h.aUnpossessedSmallWeapons)
                {
                    SetupPosition sp = new SetupPosition(Types.SetupPositionType.SmallWeaponType, h, null, p, Types.VehicleDirection.undefined, null, null, 0);
                    aSetupPositionForContinuation.Add(sp);
                }
            }
        }

        //Get AlliedArrow
        foreach (ReinForcementArrow ra in this.aReinForcementArrow)
        {
            // Units still waiting at the human's arrows get no hex and go straight to
            // reinforcements arriving on turn 2.
            if (ra.Nationality == m_world.getHumanPlayer().m_Nationality)
            {
                foreach (SetupPosition sp in ra.aSetupPosition)
                {
                    sp.SetupHex = null;
                    Add_Player_Units_To_ReinForcements(sp, 2, m_TransitionToNextScenarioType, "Player units still in reinforcement Arrows");
                }
            }
        }

        //Shift Hexes
        foreach (SetupPosition spos in aSetupPositionForContinuation)
        {
            // Moves every row by the shift. LoadScenarioFromFile later asks each row for its hex
            // on the new map.
            spos.ShiftToNewHex(_Shift_s, _Shift_z, _Counter_ShiftMapDirectionType);
        }
        CheckSetupPositionForContinuation("GetSetupPositionsForContinuation");
    }

    private void CheckSetupPositionForContinuation(string sSource)
    {
        // Debug only: lists each carried-over row and marks rows with no counter as NULL.
        if (bDebugLoad)
        {
            string sTempList = "";
            foreach (SetupPosition spos in aSetupPositionForContinuation)
            {
                if (spos.theCounter == null)
                {
                    sTempList = sTempList + spos.sName + " NULL " + this.sNewLine;
                }
                else
                {
                    sTempList = sTempList + spos.sName + " " + this.sNewLine;
                }
            }
            Debug.Log("CheckSetupPositionForContinuation" + this.sNewLine + sTempList);
        }
    }

    private void Add_Player_Units_To_ReinForcements(SetupPosition sp, int _nTurnETA, Types.TransitionToNextScenarioType _TransitionToNextScenarioType, string sSource)
    {
        // Only rows of the next human fraction are kept. Infantry other than missing-in-action is
        // restored to good order, and the arrival turn is set. Weapons without an owning infantry
        // key are skipped. The transition type then filters: no units keeps nothing, only leaders
        // keeps leader infantry, and all keeps everything.
        if (sp.Fraction == this.NextHumanPlayerFratcion)
        {

            if (sp.setupPositionType == Types.SetupPositionType.InfantryType)
            {
                if (sp.InfantryStatus != InfantryStatus.MissingInAction)
                {
                    sp.InfantryStatus = Types.InfantryStatus.GoodOrder;
                }
            }
            sp.nTurnETA = _nTurnETA;
            bool bAdd = true;
            if (sp.setupPositionType == Types.SetupPositionType.SmallWeaponType)
            {
                if (sp.sOwnerInfantryKey == "")
                {
                    bAdd = false;
                }
            }

            switch (_TransitionToNextScenarioType)
            {
                case TransitionToNextScenarioType.Transition_NoUnits:
                    bAdd = false;
                    break;
                case TransitionToNextScenarioType.Transition_OnlyLeaders:
                    if (sp.setupPositionType == Types.SetupPositionType.InfantryType)
                    {
                        if (! sp.bIsLeader )
                        {
                            bAdd = false;
                        }
                    }
                    else
                    {
                        bAdd = false;
                    }
                    break;
                case TransitionToNextScenarioType.Transition_All:
                    break;
                default:
                    break;
            }
            if (bAdd)
            {
                aReinfSetupPositionForContinuation.Add(sp);
            }
            else
            {
                if (bDebugLoad)
                {
                    Debug.Log("  not add " + sp.sName);
                }
            }
        }
    }


    private void FindReinforcementArrow(List<SetupPosition> _aReinfSetupPosition)
    {
        // Nothing to do without carried-over reinforcements. Candidate arrows are those of the
        // next human fraction or neutral ones.
        if (aReinfSetupPositionForContinuation.Count == 0)
        {
            return;
        }
        List<ReinForcementArrow> PlayerArrows = new List<ReinForcementArrow>();
        foreach (ReinForcementArrow ra in aReinForcementArrow)
        {
            if ((ra.Fraction == NextHumanPlayerFratcion)||(ra.Fraction == Fraction.Neutral))
            {
                PlayerArrows.Add(ra);
            }
        }

        int NextArrowCount = PlayerArrows.Count;

        if (NextArrowCount > 0)
        {

//Vehicles
            foreach (SetupPosition sp in aReinfSetupPositionForContinuation)
            {
                // Vehicles other than guns, and infantry not riding in a vehicle, each go to a
                // randomly chosen candidate arrow. Every assigned row is added to the passed list
                // for LoadScenarioFromFile to attach.
                if (
                    (sp.setupPositionType == Types.SetupPositionType.VehicleType) &&
                    (sp.SetupHex == null) && (sp.bIsGun == false))
                {
                    int nArrowId = myFunctions.Functions.getRandomRange(0, NextArrowCount - 1);
                    ReinForcementArrow TargetArrow = PlayerArrows[nArrowId];
                    sp.SetToNewReinfArrow(TargetArrow);
                    _aReinfSetupPosition.Add(sp);
                }
            }
//Infantry
            foreach (SetupPosition sp in aReinfSetupPositionForContinuation)
            {
                if ((sp.setupPositionType == Types.SetupPositionType.InfantryType) &&
                    (sp.bIsLoadedInVehicle == false) && (sp.SetupHex == null))
                {

                    int nArrowId = myFunctions.Functions.getRandomRange(0, NextArrowCount - 1);
                    ReinForcementArrow TargetArrow = PlayerArrows[nArrowId];
                    sp.SetToNewReinfArrow(TargetArrow);
                    _aReinfSetupPosition.Add(sp);
                }
            }
//Infantry loaded in Vehicle
            bool bFound = false;
            // A passenger follows the arrow already holding the vehicle whose loading ID matches
            // its passenger-vehicle ID. Without such an arrow it is dropped, with a debug log.
            foreach (SetupPosition sp in aReinfSetupPositionForContinuation)
            {
                //loaded counters
                if ((sp.setupPositionType == Types.SetupPositionType.InfantryType) &&
                    (sp.bIsLoadedInVehicle == true) && (sp.SetupHex == null))
                {
                    ReinForcementArrow FoundArrow = null;
                    bFound = false;
                    //Search first for the vehicle
                    foreach (ReinForcementArrow ra in PlayerArrows)
                    {
                        foreach (SetupPosition spIn in ra.aSetupPosition)
                        {
                            if ((spIn.setupPositionType == Types.SetupPositionType.VehicleType) && (spIn.sLoadingID == sp.sPassengerVehicleID) )
                            {
                                bFound = true;
                                FoundArrow = ra;
                                break;
                            }
                        }
                    }
                    if (!bFound)
                    {
                        if (bDebugLoad)
                        {
                            Debug.Log(" Passenger Vehicle not found " + sp.sName + " " + sp.sPassengerVehicleID);
                        }
                    }
                    else
                    {
                        sp.SetToNewReinfArrow(FoundArrow);
                        _aReinfSetupPosition.Add(sp);
                    }
                }
            }

//small weapons
            foreach (SetupPosition sp in aReinfSetupPositionForContinuation)
            {
                //SW
                if ((sp.setupPositionType == Types.SetupPositionType.SmallWeaponType) && (sp.SetupHex == null))
                {
                    ReinForcementArrow FoundArrow = null;
                    bFound = false;
                    //Search first for the owning infantry
                    foreach (ReinForcementArrow ra in PlayerArrows)
                    {
                        foreach (SetupPosition spIn in ra.aSetupPosition)
                        {
                            if (spIn.setupPositionType == Types.SetupPositionType.InfantryType && (spIn.sLoadingID == sp.sLoadingID))
                            {
                                bFound = true;
                                FoundArrow = ra;
                            }
                        }
                    }
                    if (!bFound)
                    {
                        Debug.Log(" SW Infantry not found " + sp.sName + " " + sp.sLoadingID);
                    }
                    else
                    {
                        sp.SetToNewReinfArrow(FoundArrow);
                        _aReinfSetupPosition.Add(sp);
                    }

                }
            }
        }
    }

    /// <summary>
    /// Rewrites only the first line of a scenario file. Field 4 becomes the continuation flag, and
    /// field 5 becomes the given source file name, or empty when switched off. Every other line is
    /// written back unchanged.
    /// </summary>
    public void SetContinuationOnOff(string _sTempFileName, string _sIsContinuationOfFilename, bool _bContinuation)
    {


        string path = "";
        string sLine = "";

        List<string> aScenarioFileLines = new List<string>();

        path = myFunctions.Functions.MakePathToScenario(_sTempFileName);



        if (!myFunctions.Functions.FileExists(path))
        {
            Debug.LogWarning("File not exsists " + _sTempFileName);
            return;
        }


        StreamReader sr = new StreamReader(path);


        if (sr != null)
        {
            // After this loop sLine is null, and C# concatenation treats null as an empty string,
            // so the rebuilt line starts empty.
            while ((sLine = sr.ReadLine()) != null)
            {
                if (sLine.Trim() != "")
                {
                    aScenarioFileLines.Add(sLine);
                }
            }
            sr.Close();

            string[] FileArrayLine = aScenarioFileLines[0].Split(';');

            // The last split element is skipped and every kept field gets a trailing ';', e.g.
            // "a;b;" splits into "a", "b" and "" and is rebuilt as "a;b;".
            for (int i = 0; i < FileArrayLine.Length - 1; i++)
            {
                if (i == 4)
                {
                    sLine = sLine + myFunctions.Functions.BoolToString(_bContinuation) + ";";
                }
                else if (i == 5)
                {
                    if (_bContinuation)
                    {
                        sLine = sLine + _sIsContinuationOfFilename + ";";
                    }
                    else
                    {
                        sLine += ";";
                    }
                }
                else
                {
                    sLine = sLine + FileArrayLine[i] + ";";
                }
            }
            aScenarioFileLines[0] = sLine;

            StreamWriter sw = new StreamWriter(path);
            foreach (string str in aScenarioFileLines)
            {
                sw.WriteLine(str);
            }
            sw.Close();
        }
    }

    /// <summary>
    /// Rows snapshotted by GetSetupPositionsForContinuation. LoadScenarioFromFile merges them into
    /// the next scenario and then clears them.
    /// </summary>
    [HideInInspector]
    public List<SetupPosition> aSetupPositionForContinuation = new List<SetupPosition>();
    /// <summary>
    /// Carried-over units bound for reinforcement arrows. FindReinforcementArrow distributes them
    /// during the next load, after which they are cleared.
    /// </summary>
    [HideInInspector]
    public List<SetupPosition> aReinfSetupPositionForContinuation = new List<SetupPosition>();
}
