/*
 * Runs the scenario editor. It ties the edit panel, map loader, scenario loader, camera and hex
 * cursors together and routes hex clicks and hovers to placing or removing units, victory
 * locations, AI gun and hidden-infantry locations, reinforcement and exit arrows, and terrain or
 * status toggles. EditScenarioUnitSpecialMode picks which handler SetContent, RemoveContent,
 * HooverHex, ShowAllEdit and HideAllEdit call, and ScenarioLoader holds the scenario data those
 * handlers read and change. Creating, loading, saving and Steam Workshop uploading run as
 * coroutines behind a progress panel, started by public Start... methods. Init must run before the
 * rest, because it subscribes EndUpload to the upload event and passes this object to the loader,
 * panel and ScenarioEdit.
 */
using Cinemachine;
using TorsaNex.Steam;
using TorsaNex.Steam.Data;
using TorsaNex.Steam.UI;
using TorsaNex.uMyGUI;
using myFunctions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Types;

public class WorldScenarioEdit : MonoBehaviour
{
	/// <summary>
	/// Its scaleFactor is restored from the "UI_Size" player preference in Init, but only when that
	/// key exists.
	/// </summary>
	public CanvasScaler CanvasScaler;
	
    public World World;

    [Header("Hex Cursors")]
    public ActiveHex InfantryPlacementHex;
    /// <summary>
    /// Shown while placing vehicles and AI gun locations and hidden in the other modes. Init sets
    /// it up for vehicles.
    /// </summary>
    public MapBuildingHexCursor MapBuildingHexCursor;

    [Header("MainCamera")]
    public Camera MainCamera;
    /// <summary>
    /// Besides moving the view, it carries the bIsDialog flag set by SetDialogOn and SetDialogOff,
    /// centres the map after create or load, and adjusts flags after a victory location is placed.
    /// </summary>
    public StrategyCam StrategyCam;

    [Header("LayerMask")]
    public LayerMask GroundLayerMask;
    public LayerMask DragonLayerMask;
    public LayerMask BuildingLayerMask;
    public LayerMask ReinforcementsArrowLayerMask;

    [Header("GUI Panel")]
    public PanelMainEditScenario panelMainEditScenario;

    [HideInInspector]
    public Types.EditScenarioUnitSpecialMode EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.Units;

    [HideInInspector]
    public Types.EditVictoryPointMode EditVictoryPointMode = Types.EditVictoryPointMode.off;

    [Header("Map Loader")]
    public MapLoader MapLoader;

    [Header("Scenario Edit")]
    public ScenarioEdit ScenarioEdit;

    [HideInInspector]
    public UnitScrollContentToggle ActiveUnitScrollContentToggle;

    [HideInInspector]
    public UnitScrollContentToggle Active_AI_Gun_Setup_UnitScrollContentToggle;

    [HideInInspector]
    public UnitScrollContentToggle Active_AI_HIP_Setup_UnitScrollContentToggle;

    public ScenarioLoader ScenarioLoader;

    [Header("Victory Location Edit")]
    public VictoryLocation EditVictoryLocationGerman;
    public VictoryLocation EditVictoryLocationAmerican;
    public VictoryLocation EditVictoryLocationRussian;

    [HideInInspector]
    public Nationality ExitArrowNationality = Nationality.German;

    [HideInInspector]
    public VictoryLocation ActiveVictoryLocation;
    /// <summary>
    /// Filled in Start from the non-blank lines of CheckMarked.txt.
    /// </summary>
    public List<string> aCheckMarks = new List<string>();

    [Header("AI_Gun_Location Edit")]
    public AI_Gun_Location Edit_AI_Gun_Location;

    [Header("AI_HIP_Location Edit")]
    public AI_HIP_Location Edit_AI_HIP_Location;

    /// <summary>
    /// Copied from ScenarioLoader in SetScenarioLoaderValuesInGUI. It picks Russian or American for
    /// the nation toggles, the allied victory symbol and allied victory locations.
    /// </summary>
    Nationality AlliedNation = Nationality.Russian;
    /// <summary>
    /// Counts progress steps, not a percentage. StartProcess resets it to 0 and each ShowProgress
    /// call adds to it.
    /// </summary>
    private int nProzessPercent = 0;
    /// <summary>
    /// The workshop item being uploaded, or null when there is none. UploadScenarioProcess polls
    /// for as long as this is set and m_bIsUploading is true.
    /// </summary>
    private WorkshopItemUpdate m_itemUpload;
    /// <summary>
    /// Counters that are removed without being destroyed are moved here, far below the map, so they
    /// stay alive but out of sight.
    /// </summary>
    private Vector3 vDownHidePosition = new Vector3(0f, -1000f, 0f);
    private bool m_bIsUploading;
    /// <summary>
    /// Pending removal targets, held between the confirmation question and the OK callback that
    /// removes them.
    /// </summary>
    ReinForcementArrow m_ToRemoveRf;
    ExitArrow m_ToRemoveExArrow;


    /// <summary>
    /// Clears aCheckMarks only when the file exists, so a missing file leaves the list as it was.
    /// Any exception is caught and dropped, which can leave the list filled only as far as the
    /// failing line.
    /// </summary>
    void ReadCheckMark()
    {
        try
        {
            string sPath = Functions.MakeStreamingAssetsPathToFile("TextEmpty", "CheckMarked.txt");

            if (Functions.FileExists(sPath))
            {
                aCheckMarks.Clear();
                StreamReader sr = new StreamReader(sPath);
                if (sr != null)
                {
                    string sLine = "";
                    while ((sLine = sr.ReadLine()) != null)
                    {
                        // Lines are tested trimmed but stored as read, so a line with surrounding
                        // spaces keeps them.
                        if ("" != sLine.Trim())
                        {
                            aCheckMarks.Add(sLine);
                        }
                    }
                    sr.Close();
                }
            }
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// Sets the camera's dialog flag. SetDialogOff clears it again.
    /// </summary>
    public void SetDialogOn() {
        StrategyCam.bIsDialog = true;
    }

    public void SetDialogOff()
    {
        StrategyCam.bIsDialog = false;
    }

    [HideInInspector]
    public HexField HexFieldScenarioEdit
    {
        get { return this.MapLoader.HexField; }
    }

    [HideInInspector]
    public HexField HexFieldStra
    {
        get { return MapLoader.HexField; }
    }

    /// <summary>
    /// Copies the scenario settings from ScenarioLoader into the panel. By victory mode it sets
    /// panel visibility, the exit-arrow side, the allied nation's toggles and symbols, the
    /// who-versus-whom text and the slider values. It then rebuilds the AI gun and hidden-infantry
    /// lists from the setup positions. Create and load both call it after ScenarioLoader holds its
    /// values.
    /// </summary>
    private void SetScenarioLoaderValuesInGUI()
    {
        AlliedNation = ScenarioLoader.AlliedNation;

        // The axis symbol is always German; the allied symbol is set by nation further down.
        panelMainEditScenario.AxisVictoryPointSymbol.sprite = panelMainEditScenario.GermanSymbol;

        string sPlaying = "Playing: " + System.Environment.NewLine;
        string sAlli = "";

        // Only VictoryPoints and BreakThrough are handled. Any other mode leaves these panels and
        // toggles as they were.
        switch (ScenarioLoader.nFightForVictoryMode)
        {
            case FightForVictoryMode.VictoryPoints:
                panelMainEditScenario.PanelExitArrows.SetActive(false);
                panelMainEditScenario.PanelVictoryPointLoacation.SetActive(true);
                panelMainEditScenario.PanelCountVictoryPoints.SetActive(true);
                panelMainEditScenario.PanelVictoryInfantrySuperiority.SetActive(true);
                break;
            // All three exit-arrow toggles are hidden first, and then exactly one is shown for the
            // attacking side. For example, defending as Axis makes the allied nation the exit
            // side, while attacking as Axis makes it German.
            case FightForVictoryMode.BreakThrough:
                panelMainEditScenario.PanelExitArrows.SetActive(true);
                panelMainEditScenario.PanelVictoryPointLoacation.SetActive(false);
                panelMainEditScenario.PanelCountVictoryPoints.SetActive(false);
                panelMainEditScenario.PanelVictoryInfantrySuperiority.SetActive(false);
                panelMainEditScenario.mToggleExitArrowAmericans.gameObject.SetActive(false);
                panelMainEditScenario.mToggleExitArrowGermans.gameObject.SetActive(false);
                panelMainEditScenario.mToggleExitArrowRussians.gameObject.SetActive(false);
                panelMainEditScenario.SliderCountCVP.value = 0;

                if (ScenarioLoader.bDefend)
                {
                    if (ScenarioLoader.bPlayAsAxisFraction)
                    {
                        // If AlliedNation is neither Russian nor American, ExitArrowNationality
                        // keeps its old value and no toggle is shown.
                        switch (AlliedNation)
                        {
                            case Nationality.Russian:
                                ExitArrowNationality = Nationality.Russian;
                                panelMainEditScenario.mToggleExitArrowRussians.gameObject.SetActive(true);
                                break;
                            case Nationality.American:
                                ExitArrowNationality = Nationality.American;
                                panelMainEditScenario.mToggleExitArrowAmericans.gameObject.SetActive(true);
                                break;
                        }
                    }
                    else
                    {
                        ExitArrowNationality = Nationality.German;
                        panelMainEditScenario.mToggleExitArrowGermans.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (ScenarioLoader.bPlayAsAxisFraction)
                    {
                        ExitArrowNationality = Nationality.German;
                        panelMainEditScenario.mToggleExitArrowGermans.gameObject.SetActive(true);
                    }
                    else
                    {
                        switch (AlliedNation)
                        {
                            case Nationality.Russian:
                                ExitArrowNationality = Nationality.Russian;
                                panelMainEditScenario.mToggleExitArrowRussians.gameObject.SetActive(true);
                                break;
                            case Nationality.American:
                                ExitArrowNationality = Nationality.American;
                                panelMainEditScenario.mToggleExitArrowAmericans.gameObject.SetActive(true);
                                break;
                        }
                    }
                }
                break;
        }

        // Only the allied nation's own toggle stays visible. The German toggle is switched on
        // below, which makes German the starting edit nation.
        switch (AlliedNation)
        {
            case Nationality.Russian:
                panelMainEditScenario.mToggleAmerican.gameObject.SetActive(false);
                panelMainEditScenario.mToggleRussian.gameObject.SetActive(true);
                panelMainEditScenario.AlliedVictoryPointSymbol.sprite = panelMainEditScenario.RussianSymbol;
                sAlli = "Russian";
                break;

            case Nationality.American:
                panelMainEditScenario.mToggleRussian.gameObject.SetActive(false);
                panelMainEditScenario.mToggleAmerican.gameObject.SetActive(true);
                panelMainEditScenario.AlliedVictoryPointSymbol.sprite = panelMainEditScenario.AmericanSymbol;
                sAlli = "American";
                break;
        }

        string sVersus = "";
        panelMainEditScenario.mToggleGerman.isOn = true;
        panelMainEditScenario.mToggleUnits.isOn = true;
        // Only the defending side's victory-location button and symbol are shown and usable. For
        // example, bDefend with bPlayAsAxisFraction makes Axis the defender, giving the text
        // "German defending vs Russian" when Russians are allied. Attacking as Axis makes the
        // allied side the defender, so the allied button is shown.
        if (ScenarioLoader.bDefend)
        {
            if (ScenarioLoader.bPlayAsAxisFraction)
            {
                panelMainEditScenario.Axis_VPL_Button.gameObject.SetActive(true);
                panelMainEditScenario.AxisVictoryPointSymbol.enabled = true;

                panelMainEditScenario.Allied_VPL_Button.gameObject.SetActive(false);
                panelMainEditScenario.AlliedVictoryPointSymbol.enabled = false;

                panelMainEditScenario.Allied_VPL_Button.interactable = false;
                panelMainEditScenario.Axis_VPL_Button.interactable = true;

                sVersus = "German defending" + " vs " + sAlli;
            }
            else
            {
                panelMainEditScenario.Axis_VPL_Button.gameObject.SetActive(false);
                panelMainEditScenario.AxisVictoryPointSymbol.enabled = false;

                panelMainEditScenario.Allied_VPL_Button.gameObject.SetActive(true);
                panelMainEditScenario.AlliedVictoryPointSymbol.enabled = true;

                panelMainEditScenario.Allied_VPL_Button.interactable = true;
                panelMainEditScenario.Axis_VPL_Button.interactable = false;

                sVersus = sAlli + " defending" + " vs German";
            }
        }
        else if (ScenarioLoader.bPlayAsAxisFraction)
        {
            panelMainEditScenario.Axis_VPL_Button.gameObject.SetActive(false);
            panelMainEditScenario.AxisVictoryPointSymbol.enabled = false;

            panelMainEditScenario.Allied_VPL_Button.gameObject.SetActive(true);
            panelMainEditScenario.AlliedVictoryPointSymbol.enabled = true;

            panelMainEditScenario.Allied_VPL_Button.interactable = true;
            panelMainEditScenario.Axis_VPL_Button.interactable = false;

            sVersus = "German" + " attacking " + sAlli;
        }
        else
        {
            panelMainEditScenario.Axis_VPL_Button.gameObject.SetActive(true);
            panelMainEditScenario.AxisVictoryPointSymbol.enabled = true;

            panelMainEditScenario.Allied_VPL_Button.gameObject.SetActive(false);
            panelMainEditScenario.AlliedVictoryPointSymbol.enabled = false;

            panelMainEditScenario.Allied_VPL_Button.interactable = false;
            panelMainEditScenario.Axis_VPL_Button.interactable = true;

            sVersus = sAlli + " attacking German";
        }
        // The label reads "Playing:", then a line break, then the versus line.
        panelMainEditScenario.TXT_WhoVersusWhom.text = sPlaying + sVersus;
        panelMainEditScenario.SliderPointsToWin.value = ScenarioLoader.nVictoryPointsToWin;
        panelMainEditScenario.SliderPointsToWinChanged();

        panelMainEditScenario.SliderTurnsToExit.value = ScenarioLoader.nTurnsToExit;
        panelMainEditScenario.SliderTurnsToExitChanged();

        panelMainEditScenario.SliderPercentToExit.value = ScenarioLoader.nPercentToExit;
        panelMainEditScenario.SliderPercentToExitChanged();

        // The exit victory-point type enum is stored on the slider as its integer value.
        panelMainEditScenario.SliderExitType.value = (int)ScenarioLoader.ExitVictoryPointType;
        panelMainEditScenario.SliderExitTypeChanged();

        // The count-CVP slider is 1 only when bCountCVP is set and the mode is not BreakThrough.
        // This matches the reset to 0 in the BreakThrough branch above.
        if (ScenarioLoader.bCountCVP && ScenarioLoader.nFightForVictoryMode != Types.FightForVictoryMode.BreakThrough)
        {
            panelMainEditScenario.SliderCountCVP.value = 1;
        }
        else
        {
            panelMainEditScenario.SliderCountCVP.value = 0;
        }
        panelMainEditScenario.SliderCountCVPChanged();

        panelMainEditScenario.Slider_Allied_Fatigue.value = ScenarioLoader.nScenario_Allied_Fatigue;
        panelMainEditScenario.Slider_Allied_Fatigue_Change();

        panelMainEditScenario.Slider_Axis_Fatigue.value = ScenarioLoader.nScenario_Axis_Fatigue;
        panelMainEditScenario.Slider_Axis_Fatigue_Change();

        // The old list entries are destroyed and the lists cleared before rebuilding, so loading
        // again does not duplicate entries.
        foreach (UnitScrollContentToggle item in panelMainEditScenario.aAI_Gun_ScrollContentToggle)
        {
            Destroy(item.gameObject);
        }
        panelMainEditScenario.aAI_Gun_ScrollContentToggle.Clear();

        foreach (UnitScrollContentToggle item in panelMainEditScenario.aAI_HIP_ScrollContentToggle)
        {
            Destroy(item.gameObject);
        }
        panelMainEditScenario.aAI_HIP_ScrollContentToggle.Clear();

        // A vehicle setup position adds a gun entry only when its counter is a gun of the CPU
        // side. A hidden-infantry setup position adds an entry only when SetupHex equals
        // OriginalHex, that is, for the group's origin, so each group is listed once.
        foreach (SetupPosition setupposition in ScenarioLoader.aSetupPosition)
        {
            if (setupposition.setupPositionType == Types.SetupPositionType.VehicleType)
            {
                if (setupposition.theCounter != null)
                {
                    if (setupposition.theCounter.bIsGun)
                    {
                        if (setupposition.theCounter.Fraction == ScenarioLoader.CPUFraction)
                        {
                            panelMainEditScenario.Add_GunAi_InGUI(setupposition.pTank, setupposition.SetupHex);
                        }
                    }
                }
            }
            if (setupposition.setupPositionType == Types.SetupPositionType.AI_HIP_LocationType)
            {
                if (setupposition.SetupHex == setupposition.OriginalHex)
                {
                    panelMainEditScenario.Add_Ai_HIP_InGUI(setupposition.SetupHex, ScenarioLoader.CPUFraction);
                }
            }
        }

        panelMainEditScenario.SetSmallWeaponYears(ScenarioLoader.ScenarioYear);
    }

    /// <summary>
    /// Totals the exit value of the force that must leave the map, and returns 0 outside
    /// BreakThrough mode. ExitArrowNationality maps to a side: German to Axis, Russian or American
    /// to Allied, and anything else stays Neutral. The total adds up nCalc_nCVPs_ForVictory for
    /// that side's non-gun counters on the map, plus every setup position waiting at that side's
    /// reinforcement arrows. nGetCVPtoExit turns the total into the amount needed to win.
    /// </summary>
    public int GetAllCountersOfExitingForce(Types.ExitVictoryPointType exitVictoryPointType)
    {
        if (ScenarioLoader.nFightForVictoryMode != Types.FightForVictoryMode.BreakThrough)
        {
            return 0;
        }

        Types.Fraction fraction = Types.Fraction.Neutral;

        switch (ExitArrowNationality)
        {
            case Types.Nationality.German:
                fraction = Types.Fraction.Axis;
                break;
            case Types.Nationality.Russian:
            case Types.Nationality.American:
                fraction = Types.Fraction.Allied;
                break;
        }

        int nCVPs = 0;
        List<Hex> allHex = World.HexFieldStra.getAllHex();
        foreach (Hex hex in allHex)
        {
            if (hex.bHasFriendlyCounters(fraction))
            {
                List<Counter> TheCounter = hex.aFriendlyCounter(fraction);
                foreach (Counter c in TheCounter)
                {
                    // Guns are left out of the on-map sum. Reinforcement setup positions are added
                    // without a gun test here.
                    if (!c.bIsGun)
                    {
                        nCVPs += c.nCalc_nCVPs_ForVictory(exitVictoryPointType);
                    }
                }
            }
        }
        foreach (ReinForcementArrow reinForcementArrow in ScenarioLoader.aReinForcementArrow)
        {
            if (reinForcementArrow.Fraction == fraction)
            {
                foreach (SetupPosition setupposition in reinForcementArrow.aSetupPosition)
                {
                    nCVPs += setupposition.nCalc_nCVPs_ForVictory(ScenarioLoader, exitVictoryPointType);
                }
            }
        }
        return nCVPs;
    }

    /// <summary>
    /// The synchronous part opens the progress panel with 4 steps and counts the first step. The
    /// coroutine then counts steps 2 and 3 before FinishProcess hides the panel.
    /// </summary>
    public void StartCreateNewScenario(string _sScenarioFileName, string _sMapFileName, Types.ScenarioType _nScenarioType, bool _bPlayAsAxisFraction, bool _bDefend, Types.FightForVictoryMode _FightForVictoryMode, Nationality _AlliedNation, Types.ScenarioTheater _ScenarioTheater)
    {
        ScenarioEdit.HideReinfArrowAndExitArrows();

        StartProcess("Create...", _sScenarioFileName, 4);
        ShowProgress(1, "Prepare");
        StartCoroutine(CreateNewScenario(_sScenarioFileName, _sMapFileName, _nScenarioType, _bPlayAsAxisFraction, _bDefend, _FightForVictoryMode, _AlliedNation, _ScenarioTheater));
    }

    /// <summary>
    /// The order matters. The map and loader are cleared, the loader fields are set, and only then
    /// does the GUI sync run, since SetScenarioLoaderValuesInGUI reads those fields. Players are
    /// set up and ScenarioLoaderMapLoader assigned before the map loads, because placement code
    /// later reads ScenarioLoaderMapLoader.bWithOcean. The nav mesh is built only after the terrain
    /// exists.
    /// </summary>
    public IEnumerator CreateNewScenario(string _sScenarioFileName, string _sMapFileName, Types.ScenarioType _nScenarioType, bool _bPlayAsAxisFraction, bool _bDefend, Types.FightForVictoryMode _FightForVictoryMode, Nationality _AlliedNation, Types.ScenarioTheater _ScenarioTheater)
    {
        ScenarioEdit.HideReinfArrowAndExitArrows();

        World.cleanUpMap();
        ScenarioLoader.CleanUp();

        // The author stays empty when the key is missing. A stored name that is blank only logs a
        // warning and is still used.
        string sAuthorName = "";
        if (PlayerPrefs.HasKey("AuthorName"))
        {
            sAuthorName = PlayerPrefs.GetString("AuthorName", sAuthorName);
            if (sAuthorName.Trim() == "")
            {
                Debug.LogWarning("No Author Name");
            }
        }
        ScenarioLoader.SetAuthor(sAuthorName);
        ScenarioLoader.SetSenarioFileName(_sScenarioFileName);
        ScenarioLoader.PlayerBNation = _AlliedNation;

        ScenarioLoader.bDefend = _bDefend;
        ScenarioLoader.nFightForVictoryMode = _FightForVictoryMode;
        ScenarioLoader.nScenarioType = _nScenarioType;
        ScenarioLoader.bPlayAsAxisFraction = _bPlayAsAxisFraction;
        // A new scenario starts out counting CVPs and needing 5 victory points to win.
        ScenarioLoader.bCountCVP = true;
        ScenarioLoader.nVictoryPointsToWin = 5;
        ScenarioLoader.ScenarioTheater = _ScenarioTheater;
        SetScenarioLoaderValuesInGUI();
        panelMainEditScenario.mToggleUnits.isOn = true;
        panelMainEditScenario.mToggleGerman.isOn = true;
        panelMainEditScenario.ToggleGerman();

        ShowProgress(1, "load Map");
        // These short waits let at least one frame render, so the progress text shows before the
        // next heavy step.
        yield return new WaitForSeconds(0.01f);

        ScenarioLoader.SetupScenarioPlayer(World, _bPlayAsAxisFraction, false);
        World.PlayerB.Activate();
        World.PlayerA.Activate();
        ScenarioLoader.ScenarioLoaderMapLoader = MapLoader;

        MapLoader.LoadFromTextFile(HexFieldScenarioEdit, _sMapFileName);

        ShowProgress(1, "Navigation");
        yield return new WaitForSeconds(0.01f);

        // The nav mesh is built from the freshly loaded map, and then CheckNavMesh runs over every
        // hex of the same field.
        World.BuildNavMesh();
        List<Hex> allHex = HexFieldStra.getAllHex();
        MapLoader.CheckNavMesh(allHex);
        StrategyCam.SetToCenterOfMap(HexFieldScenarioEdit, World);

        panelMainEditScenario.SetGUItoScenarioLoaded();
        FinishProcess();
        yield return true;
    }

    /// <summary>
    /// Replace removes every ".scen" in the name, so "Bridge.scen" is shown as "Bridge".
    /// </summary>
    private void StartProcess(string sTitel, string sFilename, int _nMaxSteps)
    {
        nProzessPercent = 0;
        sFilename = sFilename.Replace(".scen", "");
        panelMainEditScenario.PanelProgress.gameObject.SetActive(true);
        panelMainEditScenario.PanelProgress.SetTitel(sTitel, sFilename, _nMaxSteps);
    }

    /// <summary>
    /// Adds n to the step counter and shows the new total. Loading opens the panel with a maximum
    /// of 7 and makes six calls, so the bar stands at 6 when FinishProcess hides it.
    /// </summary>
    private void ShowProgress(int n, string sSubTitel)
    {
        nProzessPercent += n;
        panelMainEditScenario.PanelProgress.SetSubTitel(sSubTitel);
        panelMainEditScenario.PanelProgress.SetValue(nProzessPercent);
    }

    /// <summary>
    /// Only hides the panel; the counter is reset by the next StartProcess.
    /// </summary>
    private void FinishProcess()
    {
        panelMainEditScenario.PanelProgress.gameObject.SetActive(false);
    }

    /// <summary>
    /// The file name is stored as the last edited scenario before saving begins. Step 1 of 2 is
    /// counted here and step 2 in the coroutine.
    /// </summary>
    public void StartSaveScenario()
    {
        ScenarioEdit.HideReinfArrowAndExitArrows();
        StartProcess("Save...", ScenarioLoader.sScenarioFileName, 2);
        ShowProgress(1, "Save");
        PlayerPrefs.SetString("LastScenarioEditScenario", ScenarioLoader.sScenarioFileName);
        PlayerPrefs.Save();
        StartCoroutine(SaveScenario());
    }

    /// <summary>
    /// nCVPToExit is computed again from the current map just before writing, so the file holds the
    /// value for the present placement. After that the file is also copied to resources.
    /// </summary>
    public IEnumerator SaveScenario()
    {
        ShowProgress(1, "Save");
        yield return new WaitForSeconds(1.0f);
        ScenarioEdit.HideReinfArrowAndExitArrows();
        ScenarioLoader.nCVPToExit = nGetCVPtoExit();
        ScenarioLoader.SaveScenarioToFile(ScenarioLoader.sScenarioFileName, MapLoader.sMapFileName, false);
        ScenarioLoader.CopyScenarioFileToResources();
        FinishProcess();
        yield return true;
    }

    /// <summary>
    /// Converts the exit force total into the points needed, truncated toward zero. For example, a
    /// total of 250 at nPercentToExit 40 gives 250 / 100 * 40 = 100, and a total of 7 at 50 percent
    /// gives 3.5, which becomes 3. A total of 0 or less, which includes every non-BreakThrough
    /// scenario, returns 0.
    /// </summary>
    public int nGetCVPtoExit()
    {
        int _nPointsToExit = GetAllCountersOfExitingForce(ScenarioLoader.ExitVictoryPointType);
        if (_nPointsToExit > 0)
        {
            return (int)(_nPointsToExit / 100.0f * ScenarioLoader.nPercentToExit);
        }
        return 0;
    }

    /// <summary>
    /// The progress title shows the current file name, while the player preference already gets the
    /// new one.
    /// </summary>
    public void StartSaveAs(string sScenarioFileNameToSave)
    {
        ScenarioEdit.HideReinfArrowAndExitArrows();
        StartProcess("Save as...", ScenarioLoader.sScenarioFileName, 2);
        ShowProgress(1, "Save");
        PlayerPrefs.SetString("LastScenarioEditScenario", sScenarioFileNameToSave);
        PlayerPrefs.Save();
        StartCoroutine(SaveAs(sScenarioFileNameToSave));
    }

    /// <summary>
    /// Renames the loader's file before writing, so later plain saves go to the new name. Unlike
    /// SaveScenario it does not copy the file to resources; it refreshes the fatigue display
    /// instead.
    /// </summary>
    public IEnumerator SaveAs(string sScenarioFileNameToSave)
    {
        ShowProgress(1, "Save");
        yield return new WaitForSeconds(1.0f);

        ScenarioLoader.nCVPToExit = nGetCVPtoExit();
        ScenarioLoader.SetSenarioFileName(sScenarioFileNameToSave);
        ScenarioLoader.SaveScenarioToFile(sScenarioFileNameToSave, MapLoader.sMapFileName, false);
        panelMainEditScenario.FatigueDisplay.Init(ScenarioLoader);
        FinishProcess();
        yield return true;
    }

    /// <summary>
    /// Stores the name as the last edited scenario and opens a 7-step progress panel before the
    /// load coroutine starts.
    /// </summary>
    public void StartLoadingTheScenario(string sScenarioFileNameToLoad, ScenarioTypeToLoad _scenarioTypeToLoad)
    {
        ScenarioEdit.HideReinfArrowAndExitArrows();
        PlayerPrefs.SetString("LastScenarioEditScenario", sScenarioFileNameToLoad);
        PlayerPrefs.Save();

        StartProcess("Load...", sScenarioFileNameToLoad, 7);
        ShowProgress(1, "loading");
        StartCoroutine(LoadScenario(sScenarioFileNameToLoad, _scenarioTypeToLoad));
    }

    /// <summary>
    /// On failure the progress panel is just closed. On success the coroutine silences counter
    /// audio, builds the nav mesh, runs ScenarioLoader.SetUp, activates both players and sets both
    /// to human for editing, initialises the flag symbols from PlayerA's nationality, checks the
    /// nav mesh, lays out counters in each hex, syncs the GUI and centres the camera. Each step's
    /// label is shown before its wait.
    /// </summary>
    public IEnumerator LoadScenario(string sScenarioFileNameToLoad, ScenarioTypeToLoad _scenarioTypeToLoad)
    {
        ScenarioEdit.HideReinfArrowAndExitArrows();
        ShowProgress(1, "load Map");

        yield return new WaitForSeconds(0.01f);

        World.cleanUpMap();
        if (ScenarioLoader.LoadScenarioFromFile(sScenarioFileNameToLoad, MapLoader, false, panelMainEditScenario.PanelProgress, false, false, _scenarioTypeToLoad, false, null))
        {
            // Every counter in the world list is told to stop its sounds, so none keeps playing
            // while editing.
            foreach (Counter c in World.aCounterList)
            {
                c.AudioStopAllsounds();
            }

            World.BuildNavMesh();

            ShowProgress(1, "Setup");
            yield return new WaitForSeconds(0.01f);

            ScenarioLoader.SetUp(World, false, true, false);

            World.PlayerB.Activate();
            World.PlayerA.Activate();

            // Both players are set to human whichever side is the CPU in the file.
            World.PlayerB.SetToHumanForEdit();
            World.PlayerA.SetToHumanForEdit();

            World.flagSymbols.Init(World.PlayerA.m_Nationality, World);

            ShowProgress(1, "Positions");
            yield return new WaitForSeconds(0.01f);


            List<Hex> _allHex = HexFieldStra.getAllHex();
            MapLoader.CheckNavMesh(_allHex);

            ShowProgress(1, "Setup");
            yield return new WaitForSeconds(0.01f);

            // Each hex with counters is laid out again. A leader with MMCs and no vehicle gets the
            // rally layout, and any other mix is reordered. SetInfantry uses the same rule with
            // the non-warp variants.
            foreach (Hex hex in _allHex)
            {
                if (!hex.bNoCounters)
                {
                    if (hex.bHasLeaderAndMMCs() && !hex.bHasVehicle)
                    {
                        hex.RallyPosWarpInHex();
                    }
                    else
                    {
                        hex.ReorderWarpInfantry();
                    }
                }
            }

            ShowProgress(1, "initialize");
            yield return new WaitForSeconds(0.01f);

            SetScenarioLoaderValuesInGUI();

            //camera to Map Position

            StrategyCam.SetToCenterOfMap(HexFieldScenarioEdit, World);

            panelMainEditScenario.SetGUItoScenarioLoaded();
            FinishProcess();
        }
        else
        {
            FinishProcess();
        }
        yield return true;
    }

    /// <summary>
    /// Looks through each subfolder of the persistent data path for a workshop item that can be
    /// updated. If it finds any, a dropdown of their names opens; otherwise a text popup reports
    /// that none exist. Workshop debug logging is switched on first.
    /// </summary>
    public void OldUpdateScenario()
    {
        SteamMainBase<SteamWorkshopMain>.Instance.IsDebugLogEnabled = true;
        List<WorkshopItemUpdate> itemsAvailableForUpdate = new List<WorkshopItemUpdate>();
        string[] directories = Directory.GetDirectories(Application.persistentDataPath);
        for (int i = 0; i < directories.Length; i++)
        {
            WorkshopItemUpdate itemUpdateFromFolder = SteamMainBase<SteamWorkshopMain>.Instance.GetItemUpdateFromFolder(directories[i]);
            if (itemUpdateFromFolder != null)
            {
                itemsAvailableForUpdate.Add(itemUpdateFromFolder);
            }
        }
        if (itemsAvailableForUpdate.Count > 0)
        {
            string[] entries = new string[itemsAvailableForUpdate.Count];
            for (int j = 0; j < entries.Length; j++)
            {
                entries[j] = itemsAvailableForUpdate[j].Name;
            }
            ((uMyGUI_PopupDropdown)uMyGUI_PopupManager.Instance.ShowPopup("dropdown")).SetEntries(entries).SetOnSelected(delegate (int p_selectedIndex)
            {
                OnExistingItemSelectedForUpdate(itemsAvailableForUpdate[p_selectedIndex]);
            }).SetText("Select Item", "Select the item, which you want to update");
        }
        else
        {
            ((uMyGUI_PopupText)uMyGUI_PopupManager.Instance.ShowPopup("text")).SetText("No Items Found", "Cannot find any items to update, it seems that you haven't uploaded any items yet.").ShowButton("ok");
        }
    }

    /// <summary>
    /// The upload popup opens only when the scenario files were copied into the item's content
    /// folder. The icon path is set to a fixed streaming-assets image.
    /// </summary>
    private void OnExistingItemSelectedForUpdate(WorkshopItemUpdate p_updateExistingItem)
    {
        uMyGUI_PopupManager.Instance.HidePopup("dropdown");

        if (ScenarioLoader.CopyScenarioFiles(p_updateExistingItem.ContentPath))
        {
            p_updateExistingItem.IconPath = Functions.MakeStreamingAssetsPathToFile("German_v_Russian.png");
            ((SteamWorkshopPopupUpload)uMyGUI_PopupManager.Instance.ShowPopup("steam_ugc_upload")).UploadUI.SetItemData(p_updateExistingItem);
        }
    }

    /// <summary>
    /// Updates the item stored in the panel's folder path. An empty path logs a warning and
    /// returns, and a folder without an item logs a message. Once the files are copied, the icon,
    /// the description (name, line break, description) and the change note are set, the percent
    /// progress panel opens, the upload starts and polling begins. If the copy fails, nothing more
    /// happens.
    /// </summary>
    public void UpdateScenario(string sNote)
    {
        if (panelMainEditScenario.sPathItemFolderThisScenario == "")
        {
            Debug.LogWarning("panelMainEditScenario.sPathItemFolderThisScenario not set !");
            return;
        }
        m_itemUpload = null;
        m_itemUpload = SteamMainBase<SteamWorkshopMain>.Instance.GetItemUpdateFromFolder(panelMainEditScenario.sPathItemFolderThisScenario);

        if (m_itemUpload != null)
        {
            if (ScenarioLoader.CopyScenarioFiles(m_itemUpload.ContentPath))
            {
                m_bIsUploading = true;
                m_itemUpload.IconPath = ScenarioLoader.sGetSteamWorkshopIconPath();
                m_itemUpload.Description = ScenarioLoader.sScenarioName + System.Environment.NewLine + ScenarioLoader.sScenarioDescription;
                m_itemUpload.ChangeNote = sNote;

                panelMainEditScenario.PanelProgress.gameObject.SetActive(true);
                panelMainEditScenario.PanelProgress.SetTitelPercent("Update...", ScenarioLoader.sScenarioName);
                SteamMainBase<SteamWorkshopMain>.Instance.Upload(m_itemUpload);
                ScenarioEdit.HideReinfArrowAndExitArrows();
                StartCoroutine(UploadScenarioProcess());
            }
        }
        else
        {
            Debug.Log(" can not upload " + panelMainEditScenario.sPathItemFolderThisScenario);
        }
    }

    /// <summary>
    /// Creates a new item with a content folder under the persistent data path, named
    /// "ContentFolder" plus the current tick count so each upload gets its own folder. The name,
    /// description and note are filled in before the files are copied. The upload and polling start
    /// only when the copy succeeds.
    /// </summary>
    public void UploadScenario(string sNote)
    {
        string sNote1 = "ContentFolder" + System.DateTime.Now.Ticks.ToString();
        string path3 = System.IO.Path.Combine(Application.persistentDataPath, sNote1);
        if (!System.IO.Directory.Exists(path3))
        {
            System.IO.Directory.CreateDirectory(path3);
        }

        m_itemUpload = new WorkshopItemUpdate();
        m_itemUpload.ContentPath = path3;
        m_itemUpload.IconPath = ScenarioLoader.sGetSteamWorkshopIconPath();
        m_itemUpload.Name = ScenarioLoader.sScenarioName;
        m_itemUpload.Description = ScenarioLoader.sScenarioName + System.Environment.NewLine + ScenarioLoader.sScenarioDescription;
        m_itemUpload.ChangeNote = sNote;
        if (ScenarioLoader.CopyScenarioFiles(path3))
        {
            ScenarioEdit.HideReinfArrowAndExitArrows();
            m_bIsUploading = true;
            panelMainEditScenario.PanelProgress.gameObject.SetActive(true);
            panelMainEditScenario.PanelProgress.SetTitelPercent("Upload...", ScenarioLoader.sScenarioName);
            SteamMainBase<SteamWorkshopMain>.Instance.Upload(m_itemUpload);
            StartCoroutine(UploadScenarioProcess());
        }
    }
    
    /// <summary>
    /// Every 0.2 seconds it reads the workshop upload progress into the panel. The loop ends on the
    /// first check after EndUpload clears m_itemUpload or m_bIsUploading.
    /// </summary>
    public IEnumerator UploadScenarioProcess()
    {
        while (m_itemUpload != null && m_bIsUploading)
        {
            float UploadProgress = SteamMainBase<SteamWorkshopMain>.Instance.GetUploadProgress(m_itemUpload);
            panelMainEditScenario.PanelProgress.SetPercent(UploadProgress);
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Handles the OnUploaded event that Init subscribes to.
    /// </summary>
    public void EndUpload(WorkshopItemUpdateEventArgs p_successArgs)
    {
        
        // Clearing these two fields is what ends the polling loop in UploadScenarioProcess.
        m_bIsUploading = false;
        m_itemUpload = null;
        StopCoroutine(UploadScenarioProcess());
        FinishProcess();

        // The panel checks again whether the scenario is uploaded, now that the upload has
        // finished.
        panelMainEditScenario.CheckScenarioIsUploaded();

        print("uploaded to Steam Workshop " + ScenarioLoader.sScenarioName);
    }

    private void Start()
    {
        ReadCheckMark();
    }

    /// <summary>
    /// Undoes the subscription made in Init. Calling Init twice without Exit in between subscribes
    /// twice, so EndUpload would then run twice for each upload.
    /// </summary>
    public void Exit()
    {
        SteamMainBase<SteamWorkshopMain>.Instance.OnUploaded -= EndUpload;
    }

    /// <summary>
    /// The order matters. The upload handler is subscribed first and the UI scale restored,
    /// ScenarioEdit is found if unassigned, and then the cursor, loader, panel, ScenarioEdit and
    /// map loader are each initialised, most of them with this object.
    /// </summary>
    public void Init(World _world)
    {

        SteamMainBase<SteamWorkshopMain>.Instance.OnUploaded += EndUpload;

        if (PlayerPrefs.HasKey("UI_Size"))
        {
            CanvasScaler.scaleFactor = PlayerPrefs.GetFloat("UI_Size");
        }

        // Unity's object bool test is true for an unassigned or destroyed reference. In that case
        // the first ScenarioEdit found in the scene is used.
        if (!ScenarioEdit)
        {
            ScenarioEdit = (ScenarioEdit)FindObjectOfType(typeof(ScenarioEdit));
        }
        ScenarioEdit.HideReinfArrowAndExitArrows();
        MapBuildingHexCursor.InitVehicle(this, Types.MapStraHexCurserType.Vehicle);
        ScenarioLoader.Init(this);
        panelMainEditScenario.gameObject.SetActive(true);
        panelMainEditScenario.Init(this);
        ScenarioEdit.init("Scenario Edit", this);
        MapLoader.Init(true);
    }

    /// <summary>
    /// Called when a list entry is selected, and it acts differently per mode. In Units mode it
    /// hides the previous entry's preview tank before switching. In SmallWeapons mode it stores the
    /// entry and at once tries to hand that weapon to the selected infantry. In the two AI setup
    /// modes it stores the entry and highlights the locations belonging to its original hex. Other
    /// modes ignore the call.
    /// </summary>
    public void SetUnitScrollContentToggle(UnitScrollContentToggle u)
    {
        switch (EditScenarioUnitSpecialMode)
        {
            case Types.EditScenarioUnitSpecialMode.Units:
                if (ActiveUnitScrollContentToggle)
                {
                    switch (ActiveUnitScrollContentToggle.EditScenarioContentType)
                    {
                        case Types.EditScenarioContentType.Vehicle:
                            ActiveUnitScrollContentToggle.pEditTank.gameObject.SetActive(false);
                            break;
                    }
                }
                ActiveUnitScrollContentToggle = u;
                break;
            case Types.EditScenarioUnitSpecialMode.SmallWeapons:
                ActiveUnitScrollContentToggle = u;
                // Here the entry is stored before the checks, so passing null just clears the
                // selection.
                if (ActiveUnitScrollContentToggle)
                {
                    switch (u.EditScenarioContentType)
                    {
                        case Types.EditScenarioContentType.SmallWeapon:
                            SetSW_on_Counter(ActiveUnitScrollContentToggle);
                            break;
                    }
                }
                break;
            case Types.EditScenarioUnitSpecialMode.AIGunSetup:
                Active_AI_Gun_Setup_UnitScrollContentToggle = u;
                Show_All_AI_Gun_Location(Active_AI_Gun_Setup_UnitScrollContentToggle.AI_Gun_Or_HIP_OriginalHex);
                break;
            case Types.EditScenarioUnitSpecialMode.AI_HIP_InfantrySetup:
                Active_AI_HIP_Setup_UnitScrollContentToggle = u;
                ShowAll_AI_HIP_Location(Active_AI_HIP_Setup_UnitScrollContentToggle.AI_Gun_Or_HIP_OriginalHex);
                break;

        }
    }

    /// <summary>
    /// Handles a placement click. A null or Blocked hex is ignored, otherwise the current mode's
    /// handler runs. Afterwards the reinforcement panel is shown for any hex holding an arrow and
    /// hidden otherwise, so clicking an arrow hex in any mode opens its panel.
    /// </summary>
    public void SetContent(Hex h, Vector3 worldpos, Types.VehicleDirection vehicleDirection)
    {
        if (h == null) return;
        if (h.terrainType == Types.TerrainType.Blocked) return;
        switch (EditScenarioUnitSpecialMode)
        {
            case Types.EditScenarioUnitSpecialMode.Units:
                if (ActiveUnitScrollContentToggle)
                {
                    switch (ActiveUnitScrollContentToggle.EditScenarioContentType)
                    {
                        case Types.EditScenarioContentType.Vehicle:
                            SetVehicle(h, vehicleDirection);
                            break;
                        case Types.EditScenarioContentType.Infantry:
                            SetInfantry(h);
                            break;
                    }
                }
                break;
            case Types.EditScenarioUnitSpecialMode.Victory:
                switch (EditVictoryPointMode)
                {
                    // An allied location uses AlliedNation as both its current and its starting
                    // nationality. An axis location uses German for both.
                    case Types.EditVictoryPointMode.Allied:
                        SetVictoryLocation(h, AlliedNation, AlliedNation);
                        break;
                    case Types.EditVictoryPointMode.Axis:
                        SetVictoryLocation(h, Types.Nationality.German, Types.Nationality.German);
                        break;
                }
                break;
            case Types.EditScenarioUnitSpecialMode.AIGunSetup:
                SetAI_Gun_Location(h, vehicleDirection);
                break;
            case Types.EditScenarioUnitSpecialMode.AI_HIP_InfantrySetup:
                SetAI_HIP_Location(h);
                break;
            case Types.EditScenarioUnitSpecialMode.Reinforecements:
                AddReinforecementsInEditMode(h);
                break;
            case Types.EditScenarioUnitSpecialMode.ExitArrow:
                AddExitArrowInEditMode(h);
                break;
            case Types.EditScenarioUnitSpecialMode.Bomb:
                ToggleRuinInEditMode(h);
                break;
            case Types.EditScenarioUnitSpecialMode.Fire:
                ToggleFireInEditMode(h);
                break;
            case Types.EditScenarioUnitSpecialMode.Blaze:
                ToggleBlazeInEditMode(h);
                break;
            case Types.EditScenarioUnitSpecialMode.SmallWeapons:
                SetHexCountersForSW(h);
                break;
            case Types.EditScenarioUnitSpecialMode.Schuerzen:
                ToggleSchuerzenInEditMode(h);
                break;
            case Types.EditScenarioUnitSpecialMode.Immobilized:
                ToggleImmobilizedInEditMode(h);
                break;
            case Types.EditScenarioUnitSpecialMode.Fanatic:
                ToggleFanaticInEditMode(h);
                break;
            case Types.EditScenarioUnitSpecialMode.Broken:
                ToggleBrokenInEditMode(h);
                break;
            case Types.EditScenarioUnitSpecialMode.UnManGun:
                ToggleUnManGunInEditMode(h);
                break;

        }
        if (h.bHasReinForcementArrow)
        {
            panelMainEditScenario.PanelReinforcements.Show(h);
        }
        else
        {
            panelMainEditScenario.PanelReinforcements.Hide();
        }
    }

    /// <summary>
    /// Handles a removal click. In Units mode the panel's garage mode chooses the action: Inf and
    /// MMC remove infantry, SW does nothing, and every other mode, including unknown ones through
    /// default, removes the vehicle. Bomb, Fire, Blaze and Schuerzen call the same toggles as
    /// SetContent, so both clicks flip the state. SmallWeapons, Immobilized, Fanatic, Broken and
    /// UnManGun do nothing here.
    /// </summary>
    public void RemoveContent(Hex h, Vector3 worldpos)
    {
        switch (EditScenarioUnitSpecialMode)
        {
            case Types.EditScenarioUnitSpecialMode.Units:
                switch (panelMainEditScenario.garageUnitMode)
                {
                    case Types.GarageUnitMode.Vehicle:
                    case Types.GarageUnitMode.Gun:
                    case Types.GarageUnitMode.SF:
                    case Types.GarageUnitMode.Ldr:
                    default:
                        RemoveVehicle(h, true);
                        break;
                    case Types.GarageUnitMode.Inf:
                    case Types.GarageUnitMode.MMC:
                        RemoveInfantry(h, true);
                        break;
                    case Types.GarageUnitMode.SW:
                        break;
                }
                break;
            case Types.EditScenarioUnitSpecialMode.Victory:
                RemoveVictoryLocation(h);
                break;
            case Types.EditScenarioUnitSpecialMode.AIGunSetup:
                RemoveAI_Gun_Location(h);
                break;
            case Types.EditScenarioUnitSpecialMode.AI_HIP_InfantrySetup:
                RemoveAI_HIP_Location(h);
                break;
            case Types.EditScenarioUnitSpecialMode.Reinforecements:
                RemoveReinforecementsInEditMode(h);
                break;
            case Types.EditScenarioUnitSpecialMode.ExitArrow:
                RemoveExitArrowInEditMode(h);
                break;
            case Types.EditScenarioUnitSpecialMode.Bomb:
                ToggleRuinInEditMode(h);
                break;
            case Types.EditScenarioUnitSpecialMode.Fire:
                ToggleFireInEditMode(h);
                break;
            case Types.EditScenarioUnitSpecialMode.Blaze:
                ToggleBlazeInEditMode(h);
                break;
            case Types.EditScenarioUnitSpecialMode.Schuerzen:
                ToggleSchuerzenInEditMode(h);
                break;
        }
        if (h.bHasReinForcementArrow)
        {
            panelMainEditScenario.PanelReinforcements.Show(h);
        }
        else
        {
            panelMainEditScenario.PanelReinforcements.Hide();
        }
    }

    /// <summary>
    /// The building cursor is always hidden first, and then whichever preview belongs to the
    /// current mode.
    /// </summary>
    public void HideAllEdit()
    {
        MapBuildingHexCursor.Hide();

        switch (EditScenarioUnitSpecialMode)
        {
            case Types.EditScenarioUnitSpecialMode.Units:
                if (ActiveUnitScrollContentToggle)
                {
                    if (ActiveUnitScrollContentToggle)
                    {
                        switch (ActiveUnitScrollContentToggle.EditScenarioContentType)
                        {
                            case Types.EditScenarioContentType.Vehicle:
                                HideVehicle();
                                break;
                            case Types.EditScenarioContentType.Infantry:
                                HideInfantry();
                                break;
                            case Types.EditScenarioContentType.SmallWeapon:
                                HideSmallWeapon();
                                break;
                        }
                    }
                }
                break;
            case Types.EditScenarioUnitSpecialMode.Victory:
                switch (EditVictoryPointMode)
                {
                    case Types.EditVictoryPointMode.Allied:
                        HideVictoryLocation();
                        break;
                    case Types.EditVictoryPointMode.Axis:
                        HideVictoryLocation();
                        break;
                }
                break;
            case Types.EditScenarioUnitSpecialMode.Reinforecements:
                HideReinforecements();
                break;
            case Types.EditScenarioUnitSpecialMode.ExitArrow:
                HideExitArrow();
                break;
            case Types.EditScenarioUnitSpecialMode.Bomb:
            case Types.EditScenarioUnitSpecialMode.Fire:
            case Types.EditScenarioUnitSpecialMode.Blaze:
                HideRuinFire();
                break;
            case Types.EditScenarioUnitSpecialMode.AIGunSetup:
                Edit_AI_Gun_Location.Hide();
                break;
            case Types.EditScenarioUnitSpecialMode.AI_HIP_InfantrySetup:
                Edit_AI_HIP_Location.Hide();
                break;
        }
    }

    /// <summary>
    /// Shows the current mode's preview. ScenarioEdit.bWithDragon is true only for vehicles and AI
    /// gun locations, the two placements that take a facing. Infantry shows nothing here; its
    /// marker appears on hover. Victory mode is not handled, because its preview is shown by
    /// HooverVictoryLocation.
    /// </summary>
    public void ShowAllEdit()
    {
        switch (EditScenarioUnitSpecialMode)
        {
            case Types.EditScenarioUnitSpecialMode.Units:
                if (ActiveUnitScrollContentToggle)
                {
                    switch (ActiveUnitScrollContentToggle.EditScenarioContentType)
                    {
                        case Types.EditScenarioContentType.Vehicle:
                            ShowVehicle();
                            MapBuildingHexCursor.Show();
                            ScenarioEdit.bWithDragon = true;
                            break;
                        case Types.EditScenarioContentType.Infantry:
                            MapBuildingHexCursor.Hide();
                            ScenarioEdit.bWithDragon = false;
                            break;
                        case Types.EditScenarioContentType.SmallWeapon:
                            ShowSmallWeapon();
                            MapBuildingHexCursor.Hide();
                            ScenarioEdit.bWithDragon = false;
                            break;
                    }
                }
                break;
            case Types.EditScenarioUnitSpecialMode.AIGunSetup:
                MapBuildingHexCursor.Show();
                Edit_AI_Gun_Location.ShowActive();
                ScenarioEdit.bWithDragon = true;
                break;
            case Types.EditScenarioUnitSpecialMode.AI_HIP_InfantrySetup:
                MapBuildingHexCursor.Hide();
                Edit_AI_HIP_Location.ShowActive();
                ScenarioEdit.bWithDragon = false;
                break;
            case Types.EditScenarioUnitSpecialMode.Bomb:
            case Types.EditScenarioUnitSpecialMode.Fire:
            case Types.EditScenarioUnitSpecialMode.Blaze:
            case Types.EditScenarioUnitSpecialMode.Reinforecements:
            case Types.EditScenarioUnitSpecialMode.ExitArrow:
                MapBuildingHexCursor.Hide();
                ScenarioEdit.bWithDragon = false;
                break;
        }
    }

    /// <summary>
    /// Moves or hides the current mode's hover preview. The panel's hex values are refreshed on
    /// every call, whatever the mode.
    /// </summary>
    public void HooverHex(Hex h, Vector3 worldpos, bool bNewHex, Types.VehicleDirection vehicleDirection)
    {
        switch (EditScenarioUnitSpecialMode)
        {
            case Types.EditScenarioUnitSpecialMode.Units:
                if (ActiveUnitScrollContentToggle)
                {
                    switch (ActiveUnitScrollContentToggle.EditScenarioContentType)
                    {
                        case Types.EditScenarioContentType.Vehicle:
                            HooverVehicle(h, vehicleDirection);
                            break;
                        case Types.EditScenarioContentType.Infantry:
                            HooverInfantry(h);
                            break;
                        case Types.EditScenarioContentType.SmallWeapon:
                            HooverSmallWeapon(h);
                            break;
                    }
                }
                break;
            case Types.EditScenarioUnitSpecialMode.Victory:
                switch (EditVictoryPointMode)
                {
                    case Types.EditVictoryPointMode.Allied:
                        HooverVictoryLocation(h);
                        break;
                    case Types.EditVictoryPointMode.Axis:
                        HooverVictoryLocation(h);
                        break;
                }
                break;
            case Types.EditScenarioUnitSpecialMode.AIGunSetup:
                HooverAI_Gun_Location(h, vehicleDirection);
                break;
            case Types.EditScenarioUnitSpecialMode.AI_HIP_InfantrySetup:
                HooverAI_HIP_Location(h);
                break;
            case Types.EditScenarioUnitSpecialMode.Reinforecements:
                HooverReinforecements(h);
                break;
            case Types.EditScenarioUnitSpecialMode.ExitArrow:
                HooverExitArrow(h);
                break;
            case Types.EditScenarioUnitSpecialMode.Bomb:
            case Types.EditScenarioUnitSpecialMode.Fire:
            case Types.EditScenarioUnitSpecialMode.Blaze:
                HooverRuinFire(h);
                break;
        }
        panelMainEditScenario.showHexValues(h);
    }

    /// <summary>
    /// Removes the vehicle in the hex together with its passengers. With bDestroy the objects are
    /// destroyed and the returned list is empty. Without it, the passengers' soldier agents are
    /// switched off, the vehicle's flag is hidden and the vehicle is moved to vDownHidePosition.
    /// Passengers and then the vehicle are returned for the caller to reuse or destroy. A hex
    /// without a vehicle returns an empty list.
    /// </summary>
    public List<Counter> RemoveVehicle(Hex h, bool bDestroy)
    {
        Counter c = h.TheVehicleInHex;
        List<Counter> vehicleAndPassengersToDestroy = new List<Counter>();
        if (c != null)
        {
            if (c.bHasLoadedPassengers)
            {
                foreach (Counter passenger in c.pTank.aPassengersCounter)
                {
                    // Each flag is removed from World before its counter is killed.
                    World.RemoveFlag(passenger.pInfantry.Flag);
                    passenger.KillCounterInScenarioEditMode();
                    if (bDestroy)
                    {
                        Destroy(passenger.gameObject);
                    }
                    else
                    {
                        foreach (Soldier s in passenger.pInfantry.aSoldier)
                        {
                            s.SetAgentOff();
                        }
                        vehicleAndPassengersToDestroy.Add(passenger);
                    }
                }
            }
            // AI gun locations are keyed by the hex the gun stands on, since
            // Set_First_AI_Gun_Location uses that hex as their origin. A CPU gun therefore takes
            // its whole location set and its list entry with it.
            if (c.bIsGun)
            {
                if (c.Fraction == ScenarioLoader.CPUFraction)
                {
                    RemoveAll_AI_Gun_Locations_OfGun(h);
                    panelMainEditScenario.Remove_GunAi_InGUI(h, c);
                }
            }
            World.RemoveFlag(c.pTank.FlagTank);
            c.KillCounterInScenarioEditMode();
            if (bDestroy)
            {
                Destroy(c.gameObject);
            }
            else
            {
                c.pTank.FlagTank.Hide();
                // Only the vehicle is moved below the map. Passengers kept alive stay where they
                // are, with their agents off.
                c.transform.position = vDownHidePosition;
                vehicleAndPassengersToDestroy.Add(c);
            }

        }
        return vehicleAndPassengersToDestroy;
    }

    private void HideVehicle()
    {
        // Needs a selected entry; HooverVehicle and HideAllEdit call it only once
        // ActiveUnitScrollContentToggle is set.
        ActiveUnitScrollContentToggle.pEditTank.gameObject.SetActive(false);
    }

    private void ShowVehicle()
    {
        ActiveUnitScrollContentToggle.pEditTank.gameObject.SetActive(true);
    }

    /// <summary>
    /// The preview is hidden over buildings, woods, birchs, Blocked, non-ocean water, and hexes
    /// with AI gun or hidden-infantry locations; otherwise it sits at the hex centre. The rotation
    /// changes only for a defined direction, so the preview keeps its last facing. This list is
    /// kept apart from the checks in SetVehicle, and a road does not lift it here.
    /// </summary>
    private void HooverVehicle(Hex h, Types.VehicleDirection vehicleDirection)
    {
        if (h.bIsBuilding || h.terrainType == Types.TerrainType.Woods || h.terrainType == Types.TerrainType.Birchs || h.terrainType == Types.TerrainType.Blocked || bIsWaterNotOcean(h) || h.bHasAIGunLoaction || h.bHasAI_HIP_Loaction)
        {
            HideVehicle();
            return;
        }

        ShowVehicle();
        pTank p = ActiveUnitScrollContentToggle.pEditTank;
        p.transform.position = h.getCenter();

        if (vehicleDirection != Types.VehicleDirection.undefined)
        {
            p.transform.rotation = p.RotationToHexDirection(vehicleDirection);
        }
    }

    /// <summary>
    /// Places a vehicle only after a series of rejections. Blocked, WaterObstacle and AI location
    /// hexes are refused. Amphibious vehicles need Water, Marsh or ShallowWater, and others refuse
    /// Water. The direction must be defined and the hex must hold no enemy counters. For example,
    /// an ordinary tank on Marsh is refused without a road and accepted with one, while an
    /// amphibious vehicle skips the gun and road checks entirely.
    /// </summary>
    private void SetVehicle(Hex h, Types.VehicleDirection vehicleDirection)
    {
        if (h.terrainType == Types.TerrainType.Blocked || h.terrainType == Types.TerrainType.WaterObstacle) return;

        if (h.bHasAIGunLoaction || h.bHasAI_HIP_Loaction) return;

        pTank p = ActiveUnitScrollContentToggle.pEditTank;

        if (p.bIsAmphibious)
        {
            if (h.terrainType != Types.TerrainType.Water && h.terrainType != Types.TerrainType.Marsh && h.terrainType != Types.TerrainType.ShallowWater) return;
        }
        else
        {
            if (h.terrainType == Types.TerrainType.Water) return;
        }

        if (vehicleDirection == Types.VehicleDirection.undefined) return;

        if (h.bHasCounters)
        {
            if (h.bHasEnemyCounters(p.Fraction)) return;
        }

        if (!p.bIsAmphibious)
        {
            if (p.bIsGun)
            {
                // Non-amphibious guns must stand at ground level, off Marsh, ShallowWater and
                // reinforcement arrows. AA guns are also kept out of buildings, though other guns
                // may stand in a ground-level building.
                if (h.StoryLevel > 0 || h.terrainType == Types.TerrainType.Marsh || h.terrainType == Types.TerrainType.ShallowWater) return;
                if (h.bHasReinForcementArrow) return;
                if (p.vehicleValuesInput.militaryType == Types.MilitaryType.AA &&  h.bIsBuilding) return;
            }
            else
            {
                // An arrow with a Neutral fraction accepts any side. An arrow of the other side
                // refuses the vehicle.
                if (h.bHasReinForcementArrow)
                {
                    if (h.ReinForcementArrow.Fraction != Types.Fraction.Neutral)
                    {
                        if (p.Fraction != h.ReinForcementArrow.Fraction)
                        {
                            return;
                        }
                    }
                }
                // A road lifts the ban on buildings, woods, birchs, debris, rock, marsh, shallow
                // water and graveyards.
                if (!h.bHasRoad)
                {
                    if (h.bIsBuilding || h.terrainType == Types.TerrainType.Woods || h.terrainType == Types.TerrainType.Birchs || h.terrainType == Types.TerrainType.Debris || h.terrainType == Types.TerrainType.Rock || h.terrainType == Types.TerrainType.Marsh || h.terrainType == Types.TerrainType.ShallowWater || h.terrainType == Types.TerrainType.GraveYard) return;
                }
            }
        }

        // Any existing vehicle, with its passengers, is destroyed first. Infantry in the hex
        // stays.
        if (h.bHasCounters)
        {
            RemoveVehicle(h, true);
        }

        p.gameObject.SetActive(false);

        pTank np = ActiveUnitScrollContentToggle.pTankPrefab;
        if (np != null)
        {
            Counter c = Instantiate(World.CounterPrefab);
            // The new counter is built from World's counter prefab plus the selected tank prefab,
            // then set on the hex and refitted. ReorderInfantry then rearranges any infantry left
            // in the hex.
            c.Init_Tank(World, World.HexFieldStra, np, h);

            c.setCounterOnHex(h, vehicleDirection, true, false, "Setup Vehicle in Edit");
            c.RefitAtStartOfTurn(true);
            h.ReorderInfantry();

            // A CPU gun also gets a list entry and its first AI location on its own hex, with the
            // same facing.
            if (c.bIsGun)
            {
                if (c.Fraction == ScenarioLoader.CPUFraction)
                {
                    panelMainEditScenario.Add_GunAi_InGUI(np, h);
                    Set_First_AI_Gun_Location(h, vehicleDirection);
                }
            }
        }
    }

    /// <summary>
    /// The loop keeps overwriting c, so the last infantry counter in the hex's list is the one
    /// removed, one per call. A hex with three squads needs three clicks. The hidden-infantry group
    /// is removed only when exactly one infantry counter was there, that is, when the last one
    /// leaves.
    /// </summary>
    public void RemoveInfantry(Hex h, bool bDestroy)
    {
        List<Counter> aCounter = h.aGetAllCounter();
        if (aCounter.Count == 0) return;

        Counter c = null;
        int nInfantryCount = 0;
        foreach (Counter p in aCounter)
        {
            if (p.bIsInfantry)
            {
                c = p;
                nInfantryCount += 1;
            }
        }
        if (nInfantryCount == 1)
        {
            if (h.bHasAI_HIP_Loaction)
            {
                RemoveAI_HIP_Location(h);
            }
        }

        if (c != null)
        {
            if (c.bIsInfantry)
            {
                World.RemoveFlag(c.pInfantry.Flag);
                c.KillCounterInScenarioEditMode();
                if (bDestroy)
                {
                    Destroy(c.gameObject);
                }
                else
                {
                    // Kept counters hide their flag and move their soldiers below the map with
                    // agents off. The counter object itself is not moved.
                    c.pInfantry.Flag.Hide();
                    foreach (Soldier s in c.pInfantry.aSoldier)
                    {
                        s.SetAgentOff();
                        s.transform.position = vDownHidePosition;
                    }
                }
            }
        }
    }

    private void HideInfantry()
    {
        InfantryPlacementHex.Hide("HideInfantry");
    }

    private void ShowInfantry(Hex h)
    {
        InfantryPlacementHex.Show(h, "ShowInfantry");
    }

    /// <summary>
    /// The marker shows on any hex except Blocked and non-ocean water.
    /// </summary>
    private void HooverInfantry(Hex h)
    {
        if (h.terrainType == Types.TerrainType.Blocked || bIsWaterNotOcean(h))
        {
            HideInfantry();
            return;
        }

        ShowInfantry(h);
    }

    /// <summary>
    /// The terrain test depends on the map. With an ocean only Blocked is refused; without one,
    /// Water and hexes with AI locations are refused too. In buildings, upper-story ruins and halls
    /// at any level are refused. Enemy counters and an arrow of the other side also refuse
    /// placement, and so does an overstacked hex.
    /// </summary>
    private void SetInfantry(Hex h)
    {
        if (ScenarioLoader.ScenarioLoaderMapLoader.bWithOcean)
        {
            if (h.terrainType == Types.TerrainType.Blocked) return;
        }
        else
        {
            if (h.terrainType == Types.TerrainType.Blocked || h.terrainType == Types.TerrainType.Water || h.bHasAIGunLoaction || h.bHasAI_HIP_Loaction) return;
        }

        if (h.bIsBuilding)
        {
            if (h.StoryLevel > 0)
            {
                if (h.bIsRuin) return;
            }
            if (h.bIsHall) return;
        }

        if (h.bHasCounters)
        {
            if (h.bHasEnemyCounters(ActiveUnitScrollContentToggle.pInfantryPrefab.Fraction)) return;
        }

        if (h.bHasReinForcementArrow)
        {
            if (h.ReinForcementArrow.Fraction != Types.Fraction.Neutral)
            {
                if (ActiveUnitScrollContentToggle.pInfantryPrefab.Fraction != h.ReinForcementArrow.Fraction)
                {
                    return;
                }
            }
        }

        int nInf = 0;
        int nSMC = 0;
        // The new unit counts as one SMC or one MMC for the stacking test. For example, a leader
        // prefab with bIsSMC gives nSMC 1 and nInf 0.
        if (ActiveUnitScrollContentToggle.pInfantryPrefab.bIsSMC)
        {
            nSMC = 1;
        }
        else
        {
            nInf = 1;
        }
        if (h.bOverstacked(
            ActiveUnitScrollContentToggle.pInfantryPrefab.Fraction,
            nSMC,
            nInf))
            return;

        // The prefab is copied and given the entry's values before the counter is initialised. An
        // empty list is passed for spawned small weapons.
        pInfantry p = Instantiate(ActiveUnitScrollContentToggle.pInfantryPrefab);
        p.SetInfantryValuesInput(ActiveUnitScrollContentToggle.infantryValuesInput);

        List<pSmallWeapon> spawnSW = new List<pSmallWeapon>();

        if (p != null)
        {
            Counter c = Instantiate(World.CounterPrefab);
            c.init_Infantry(World, World.HexFieldStra, p, h, ActiveUnitScrollContentToggle.infantryValuesInput, spawnSW);

            c.setCounterOnHex(h, Types.VehicleDirection.undefined, true, false, "Setup Infantry in Edit");
            c.RefitAtStartOfTurn(true);
            // Same layout rule as after loading, using the non-warp variants.
            if (h.bHasLeaderAndMMCs() && !h.bHasVehicle)
            {
                h.RallyPosInHex();
            }
            else
            {
                h.ReorderInfantry();
            }
        }
        else
        {
            Debug.LogError("pInf = null in SetInfantry");
        }
    }

    /// <summary>
    /// Finds the first small-weapon setup position on the hex, unlinks its weapon, removes the
    /// position from the loader's list and destroys the weapon object. A hex without one is left
    /// unchanged.
    /// </summary>
    private void RemoveSmallWeapon(Hex h)
    {
        pSmallWeapon swToRemove = null;
        SetupPosition setupPositionToRemove = null;

        foreach (SetupPosition setupposition in ScenarioLoader.aSetupPosition)
        {
            if (setupposition.SetupHex == h)
            {
                if (setupposition.setupPositionType == Types.SetupPositionType.SmallWeaponType)
                {
                    setupPositionToRemove = setupposition;
                    swToRemove = setupposition.pSmallWeapon;
                    break;
                }
            }
        }

        if (setupPositionToRemove != null)
        {
            setupPositionToRemove.pSmallWeapon = null;
            ScenarioLoader.aSetupPosition.Remove(setupPositionToRemove);
            Destroy(swToRemove.gameObject);
        }
    }

    private void HideSmallWeapon()
    {
        InfantryPlacementHex.Hide("HideSmallWeapon");
    }

    private void ShowSmallWeapon()
    {
        InfantryPlacementHex.Show("ShowSmallWeapon");
    }

    /// <summary>
    /// The preview small weapon is moved to the hex centre, while the marker is shown without a
    /// hex.
    /// </summary>
    private void HooverSmallWeapon(Hex h)
    {
        pSmallWeapon p = ActiveUnitScrollContentToggle.pEditSmallWeapon;
        if (h.terrainType == Types.TerrainType.Blocked || bIsWaterNotOcean(h))
        {
            HideSmallWeapon();
            return;
        }

        ShowSmallWeapon();
        p.transform.position = h.getCenter();
    }

    /// <summary>
    /// The parameter has the same name as the field and hides it. The loop stops at the first row
    /// that is on, has a counter and holds infantry, whether or not the pickup is allowed, so each
    /// selection arms at most one counter. It adds a copy of the weapon prefab, not the preview,
    /// and then refreshes that row.
    /// </summary>
    private void SetSW_on_Counter(UnitScrollContentToggle ActiveUnitScrollContentToggle)
    {
        pSmallWeapon prefabOfTheSmallWeapon = ActiveUnitScrollContentToggle.pEditSmallWeapon;
        UnitElement[] EveryInfantryUnitElementInUnitsTable = panelMainEditScenario.PanelUnits.aInfantryUnitElement;
        foreach (UnitElement unitElementInTheUnitsTable in EveryInfantryUnitElementInUnitsTable)
        {
            if (unitElementInTheUnitsTable.bIsOn && unitElementInTheUnitsTable.theCounter != null)
            {
                if (unitElementInTheUnitsTable.theCounter.bIsInfantry)
                {
                    Counter c = unitElementInTheUnitsTable.theCounter;
                    if (c.pInfantry.bCanPickUp(prefabOfTheSmallWeapon))
                    {
                        pSmallWeapon newPickedUpSW = Instantiate(ActiveUnitScrollContentToggle.pSmallWeaponPrefab);
                        c.pInfantry.PickUp(newPickedUpSW);
                        c.pInfantry.ShowSoldiers();
                        unitElementInTheUnitsTable.SetCounter(c);
                        unitElementInTheUnitsTable.setOn();
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Handles a click in SmallWeapons mode. It applies the same terrain filter as SetInfantry and
    /// shows or hides the reinforcement panel. If the hex has counters, they are loaded into the
    /// units panel and the hex is marked. The nation toggle then switches to the nationality of the
    /// first counter of the hex's side, so the offered weapons match that nation. Britain changes
    /// nothing.
    /// </summary>
    public void SetHexCountersForSW(Hex h)
    {
        if (ScenarioLoader.ScenarioLoaderMapLoader.bWithOcean)
        {
            if (h.terrainType == Types.TerrainType.Blocked) return;
        }
        else
        {
            if (h.terrainType == Types.TerrainType.Blocked || h.terrainType == Types.TerrainType.Water) return;
        }
        if (h.bHasReinForcementArrow)
        {
            panelMainEditScenario.PanelReinforcements.Show(h);
        }
        else
        {
            panelMainEditScenario.PanelReinforcements.Hide();
        }

        if (h.bHasCounters)
        {
            panelMainEditScenario.PanelUnits.SetHexScenarioEditUnits(h,false);
            World.ActiveHex.Show(h, "SetHexCountersForSW");
            switch (h.aGetCounter(h.Fraction)[0].m_Nationality)
            {
                case Nationality.German:
                    if (panelMainEditScenario.EditScenarioNationMode != EditScenarioNationMode.German)
                    {
                        panelMainEditScenario.mToggleGerman.isOn = true;
                    }
                    break;
                case Nationality.Russian:
                    if (panelMainEditScenario.EditScenarioNationMode != EditScenarioNationMode.Russian)
                    {
                        panelMainEditScenario.mToggleRussian.isOn = true;
                    }
                    break;
                case Nationality.American:
                    if (panelMainEditScenario.EditScenarioNationMode != EditScenarioNationMode.American)
                    {
                        panelMainEditScenario.mToggleAmerican.isOn = true;
                    }
                    break;
                case Nationality.Britain:
                    break;
            }
        }
    }

    /// <summary>
    /// Hides the current preview and picks a new one for the mode, giving it the panel's victory
    /// point value. An allied nation other than Russian or American, or mode off, leaves
    /// ActiveVictoryLocation null.
    /// </summary>
    private void SetActiveVictorPointLocation()
    {
        HideVictoryLocation();
        switch (EditVictoryPointMode)
        {
            case Types.EditVictoryPointMode.Allied:
                switch (AlliedNation)
                {
                    case Nationality.Russian:
                        ActiveVictoryLocation = EditVictoryLocationRussian;
                        ActiveVictoryLocation.SetValue(panelMainEditScenario.nVictoryPoints);
                        break;
                    case Nationality.American:
                        ActiveVictoryLocation = EditVictoryLocationAmerican;
                        ActiveVictoryLocation.SetValue(panelMainEditScenario.nVictoryPoints);
                        break;
                }
                break;
            case Types.EditVictoryPointMode.Axis:
                ActiveVictoryLocation = EditVictoryLocationGerman;
                ActiveVictoryLocation.SetValue(panelMainEditScenario.nVictoryPoints);
                break;

        }
    }

    /// <summary>
    /// Deactivates the preview and forgets it; the next hover picks one again.
    /// </summary>
    private void HideVictoryLocation()
    {
        if (ActiveVictoryLocation != null)
        {
            ActiveVictoryLocation.gameObject.SetActive(false);
            ActiveVictoryLocation = null;
        }
    }

    /// <summary>
    /// The preview is chosen again on every call, so its point value follows the panel.
    /// </summary>
    private void ShowVictoryLocation()
    {
        switch (EditVictoryPointMode)
        {
            case Types.EditVictoryPointMode.Allied:
                SetActiveVictorPointLocation();
                ActiveVictoryLocation.gameObject.SetActive(true);
                break;
            case Types.EditVictoryPointMode.Axis:
                SetActiveVictorPointLocation();
                ActiveVictoryLocation.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Unlike infantry, any Water hex hides this preview whether or not the map has an ocean. The
    /// marker sits on the hex's top centre.
    /// </summary>
    private void HooverVictoryLocation(Hex h)
    {
        if (h.terrainType == Types.TerrainType.Blocked || h.terrainType == Types.TerrainType.Water)
        {
            HideVictoryLocation();
            return;
        }

        ShowVictoryLocation();
        ActiveVictoryLocation.transform.position = h.getCenterTop();
    }

    /// <summary>
    /// Unregisters the location from its hexes and from the flag symbols list, then destroys it. A
    /// hex without one is left unchanged.
    /// </summary>
    private void RemoveVictoryLocation(Hex h)
    {
        if (h.bHasVictoryPointLocation)
        {
            VictoryLocation v = h.VictoryLocation;
            v.RemoveOnHexes();
            ScenarioLoader.FlagSymbols.aVictoryLocation.Remove(v);
            Destroy(v.gameObject);
        }
    }

    /// <summary>
    /// Refuses null, null-hex, Blocked and Water hexes, and moves a hall hex to its ground hex. In
    /// defend scenarios every existing location is removed first, so only one exists. A location
    /// returned by FindOther for this hex is removed before the new one is initialised and
    /// registered. The mode then returns to off and the preview is hidden.
    /// </summary>
    private void SetVictoryLocation(Hex h, Nationality nationality, Types.Nationality AtStart_Nationality)
    {
        if (h == null || h.bIsNullHex) return;

        if (h.terrainType == Types.TerrainType.Blocked)
        {
            return;
        }
        if (h.terrainType == Types.TerrainType.Water)
        {
            return;
        }
        if (h.bIsHall)
        {
            h = h.GroundHex();
        }
        if (ScenarioLoader.bDefend)
        {
            // A copy is iterated because RemoveVictoryLocation removes entries from
            // aVictoryLocation, and changing a list during foreach throws.
            List<VictoryLocation> helpList = new List<VictoryLocation>();
            foreach (VictoryLocation v in ScenarioLoader.FlagSymbols.aVictoryLocation)
            {
                helpList.Add(v);
            }
            foreach (VictoryLocation v in helpList)
            {
                RemoveVictoryLocation(v.hSetupHex);
            }
        }

        VictoryLocation p = Instantiate(ScenarioLoader.pVictoryLocationPrefab);
        p.transform.position = h.getCenterTop();
        VictoryLocation pOther = p.FindOther(MapLoader.HexField, h);
        if (pOther != null)
        {
            RemoveVictoryLocation(pOther.hSetupHex);
        }
        p.Init(World, h, panelMainEditScenario.nVictoryPoints, ScenarioLoader.HexField, nationality, AtStart_Nationality, ScenarioLoader.bDefend);
        p.transform.parent = World.VictoryLocationFolder.transform;
        ScenarioLoader.FlagSymbols.aVictoryLocation.Add(p);
        StrategyCam.AdjustFlags();
        EditVictoryPointMode = Types.EditVictoryPointMode.off;
        HideVictoryLocation();
    }

    /// <summary>
    /// Only a vehicle that has Schuerzen gets the toggle.
    /// </summary>
    private void ToggleSchuerzenInEditMode(Hex h)
    {
        if (h.bHasCounters)
        {
            if (h.bHasVehicle)
            {
                Counter c = h.TheVehicleInHex;
                if (c.pTank.bHasSchuerzen)
                {
                    c.pTank.ToggleSchuerzen();
                }
            }
        }
    }

    /// <summary>
    /// Only non-gun vehicles can be immobilised. The status is refreshed after each toggle.
    /// </summary>
    private void ToggleImmobilizedInEditMode(Hex h)
    {
        if (h.bHasCounters)
        {
            if (h.bHasVehicle)
            {
                Counter c = h.TheVehicleInHex;
                if (!c.bIsGun)
                {
                    c.ToggleImmobilized();
                    c.SetStatus("ToggleImmobilizedInEditMode");
                }
            }
        }
    }

    /// <summary>
    /// Counters of both sides in the hex flip their fanatic state, so clicking twice undoes it.
    /// Infantry flips directly. A non-gun vehicle passes the flip to its loaded passengers, which
    /// get no status refresh.
    /// </summary>
    private void ToggleFanaticInEditMode(Hex h)
    {
        if (h.bHasCounters)
        {
            foreach (Counter c in h.aAxisCounter)
            {
                if (c.bIsInfantry)
                {
                    c.pInfantry.ToggleFanatic();
                    c.SetStatus("ToggleFanaticInEditMode");
                }
                else
                {
                    if (c.bIsVehicleNotGun && c.bHasLoadedPassengers)
                    {
                        List<Counter> aPassengers = new List<Counter>();
                        c.GetPassengersCounter(aPassengers);
                        foreach (Counter cp in aPassengers)
                        {
                            cp.pInfantry.ToggleFanatic();
                        }
                    }
                }
            }
            foreach (Counter c in h.aAlliedCounter)
            {
                if (c.bIsInfantry)
                {
                    c.pInfantry.ToggleFanatic();
                    c.SetStatus("ToggleFanaticInEditMode");
                }
                else
                {
                    if (c.bIsVehicleNotGun && c.bHasLoadedPassengers)
                    {
                        List<Counter> aPassengers = new List<Counter>();
                        c.GetPassengersCounter(aPassengers);
                        foreach (Counter cp in aPassengers)
                        {
                            cp.pInfantry.ToggleFanatic();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works like ToggleFanaticInEditMode, except that riders on a vehicle are skipped.
    /// </summary>
    private void ToggleBrokenInEditMode(Hex h)
    {
        if (h.bHasCounters)
        {
            foreach (Counter c in h.aAxisCounter)
            {
                if (c.bIsInfantry)
                {
                    c.pInfantry.ToggleBroken();
                    c.SetStatus("ToggleBrokenInEditMode");
                }
                else
                {
                    if (c.bIsVehicleNotGun && c.bHasLoadedPassengers)
                    {
                        List<Counter> aPassengers = new List<Counter>();
                        c.GetPassengersCounter(aPassengers);
                        foreach (Counter cp in aPassengers)
                        {
                            if (!cp.bIsRider)
                            {
                                cp.pInfantry.ToggleBroken();
                            }
                        }
                    }
                }
            }
            foreach (Counter c in h.aAlliedCounter)
            {
                if (c.bIsInfantry)
                {
                    c.pInfantry.ToggleBroken();
                    c.SetStatus("ToggleBrokenInEditMode");
                }
                else
                {
                    if (c.bIsVehicleNotGun && c.bHasLoadedPassengers)
                    {
                        List<Counter> aPassengers = new List<Counter>();
                        c.GetPassengersCounter(aPassengers);
                        foreach (Counter cp in aPassengers)
                        {
                            if (!cp.bIsRider)
                            {
                                cp.pInfantry.ToggleBroken();
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// No flag is flipped here; each gun of either side only gets SetStatus with this label.
    /// </summary>
    private void ToggleUnManGunInEditMode(Hex h)
    {
        if (h.bHasCounters)
        {
            foreach (Counter c in h.aAxisCounter)
            {
                if (c.bIsGun)
                {
                    c.SetStatus("ToggleUnManGunInEditMode");
                }
            }
            foreach (Counter c in h.aAlliedCounter)
            {
                if (c.bIsGun)
                {
                    c.SetStatus("ToggleUnManGunInEditMode");
                }
            }
        }
    }

    private void ToggleFireInEditMode(Hex h)
    {
        h.ToggleFireInEditMode(World);
    }

    private void ToggleBlazeInEditMode(Hex h)
    {
        h.ToggleBlazeInEditMode(World);
    }

    /// <summary>
    /// An upper-story building hex with counters is left alone. Ground-level or empty hexes toggle,
    /// so a second-floor hex holding a squad is ignored.
    /// </summary>
    private void ToggleRuinInEditMode(Hex h)
    {
        if (h.bIsBuilding)
        {
            if (h.StoryLevel > 0)
            {
                if (h.bHasCounters)
                {
                    return;
                }
            }
        }
        h.ToggleRuinInEditMode();
    }

    private void HideRuinFire()
    {
        InfantryPlacementHex.Hide("HideRuinFire");
    }

    private void ShowRuinFire(Hex h)
    {
        InfantryPlacementHex.Show(h, "ShowRuinFire");
    }

    /// <summary>
    /// Any Water hex hides the marker, with no ocean test.
    /// </summary>
    private void HooverRuinFire(Hex h)
    {
        if (h.terrainType == Types.TerrainType.Blocked || h.terrainType == Types.TerrainType.Water)
        {
            HideRuinFire();
            return;
        }

        ShowRuinFire(h);
    }

    /// <summary>
    /// An arrow is added only off buildings, Blocked and non-ocean water, and on hexes without a
    /// gun. At least one of the six neighbours must be a border hex, and no arrow may be there yet.
    /// New arrows start with Undefined nationality.
    /// </summary>
    private void AddReinforecementsInEditMode(Hex h)
    {
        if (h.bIsBuilding || h.terrainType == Types.TerrainType.Blocked || bIsWaterNotOcean(h))
        {
            return;
        }
        if (h.TheVehicleInHex != null)
        {
            if (h.TheVehicleInHex.bIsGun) return;
        }
        bool bIsBorderHex = false;
        // getHexByN(0) to getHexByN(5) give the six neighbours. The loop stops at the first border
        // one.
        for (int n = 0; n < 6; n += 1)
        {
            if (h.getHexByN(n).bIsBorder)
            {
                bIsBorderHex = true;
                break;
            }
        }
        if (!bIsBorderHex) return;

        if (!h.bHasReinForcementArrow)
        {
            ScenarioLoader.CreateReinForcementArrow(h, Nationality.Undefined);
        }
    }

    /// <summary>
    /// Uses the same terrain and border filter as adding, but without the gun test. It only asks
    /// for confirmation; removal happens in RemoveReinForcementArrow.
    /// </summary>
    private void RemoveReinforecementsInEditMode(Hex h)
    {
        if (h.bIsBuilding || h.terrainType == Types.TerrainType.Blocked || bIsWaterNotOcean(h))
        {
            return;
        }
        bool bIsBorderHex = false;
        for (int n = 0; n < 6; n += 1)
        {
            if (h.getHexByN(n).bIsBorder)
            {
                bIsBorderHex = true;
                break;
            }
        }
        if (!bIsBorderHex) return;

        if (h.bHasReinForcementArrow)
        {
            QuestionRemoveReinForcementArrow(h.ReinForcementArrow);
        }

    }

    /// <summary>
    /// Stores the arrow and opens the OK/Cancel panel. The panel type is RemoveReinfArrowWithUnits
    /// when units wait at the arrow and plain RemoveReinfArrow otherwise.
    /// </summary>
    public void QuestionRemoveReinForcementArrow(ReinForcementArrow rf)
    {
        m_ToRemoveRf = rf;
        if (rf.aSetupPosition.Count > 0)
        {
            panelMainEditScenario.PanelOkCancel.Init(Types.OKCancelType.RemoveReinfArrowWithUnits, this);
        }
        else
        {
            panelMainEditScenario.PanelOkCancel.Init(Types.OKCancelType.RemoveReinfArrow, this);
        }
    }

    /// <summary>
    /// Confirmation callback. It does nothing when no arrow is pending and clears the pending arrow
    /// after removing it.
    /// </summary>
    public void RemoveReinForcementArrow()
    {
        if (m_ToRemoveRf != null)
        {
            ScenarioLoader.RemoveReinForcementArrow(m_ToRemoveRf);
            m_ToRemoveRf = null;
            panelMainEditScenario.PanelReinforcements.Hide();
        }
    }

    private void HideReinforecements()
    {
        InfantryPlacementHex.Hide("HideReinforecements");
    }

    private void ShowReinforecements(Hex h)
    {
        InfantryPlacementHex.Show(h, "ShowReinforecements");
    }

    private void HooverReinforecements(Hex h)
    {
        if (h.terrainType == Types.TerrainType.Blocked || bIsWaterNotOcean(h))
        {
            HideReinforecements();
            return;
        }

        ShowReinforecements(h);
    }

    /// <summary>
    /// Same filters as adding a reinforcement arrow. The arrow gets ExitArrowNationality, and its
    /// two further nationalities are Undefined.
    /// </summary>
    private void AddExitArrowInEditMode(Hex h)
    {
        if (h.bIsBuilding || h.terrainType == Types.TerrainType.Blocked || bIsWaterNotOcean(h))
        {
            return;
        }
        if (h.TheVehicleInHex != null)
        {
            if (h.TheVehicleInHex.bIsGun) return;
        }
        bool bIsBorderHex = false;
        for (int n = 0; n < 6; n += 1)
        {
            if (h.getHexByN(n).bIsBorder)
            {
                bIsBorderHex = true;
                break;
            }
        }
        if (!bIsBorderHex) return;

        if (!h.bHasExitArrow)
        {
            ScenarioLoader.CreateExitArrow(h, ExitArrowNationality, Nationality.Undefined, Nationality.Undefined);
        }
    }

    private void RemoveExitArrowInEditMode(Hex h)
    {
        if (h.bIsBuilding || h.terrainType == Types.TerrainType.Blocked || bIsWaterNotOcean(h))
        {
            return;
        }
        bool bIsBorderHex = false;
        for (int n = 0; n < 6; n += 1)
        {
            if (h.getHexByN(n).bIsBorder)
            {
                bIsBorderHex = true;
                break;
            }
        }
        if (!bIsBorderHex) return;

        if (h.bHasExitArrow)
        {
            QuestionRemoveExitArrow(h.ExitArrow);
        }
    }

    /// <summary>
    /// Confirmation callback for exit arrows. It does nothing when none is pending and closes the
    /// reinforcement panel after removal.
    /// </summary>
    public void RemoveExitArrow()
    {
        if (m_ToRemoveExArrow != null)
        {
            ScenarioLoader.RemoveExitArrow(m_ToRemoveExArrow);
            m_ToRemoveExArrow = null;
            panelMainEditScenario.PanelReinforcements.Hide();
        }
    }

    public void QuestionRemoveExitArrow(ExitArrow rf)
    {
        m_ToRemoveExArrow = rf;
        panelMainEditScenario.PanelOkCancel.Init(Types.OKCancelType.RemoveExitArrow, this);
    }
    
    private void HideExitArrow()
    {
        InfantryPlacementHex.Hide("HideReinforecements");
    }

    private void ShowExitArrow(Hex h)
    {
        InfantryPlacementHex.Show(h, "ShowReinforecements");
    }

    private void HooverExitArrow(Hex h)
    {
        if (h.terrainType == Types.TerrainType.Blocked || bIsWaterNotOcean(h))
        {
            HideExitArrow();
            return;
        }

        ShowExitArrow(h);
    }

    /// <summary>
    /// Removes the location from the loader's list, destroys it and clears the hex reference. A hex
    /// without one is left unchanged.
    /// </summary>
    private void RemoveAI_Gun_Location(Hex h)
    {
        if (h.bHasAIGunLoaction)
        {
            ScenarioLoader.aAI_GunLocations.Remove(h.AI_Gun_Location);
            Destroy(h.AI_Gun_Location.gameObject);
            h.AI_Gun_Location = null;
        }
    }

    /// <summary>
    /// The loop runs over hexes, not over aAI_GunLocations, so removing from that list inside it
    /// does not disturb the iteration.
    /// </summary>
    private void RemoveAll_AI_Gun_Locations_OfGun(Hex _OriginalHex)
    {
        foreach (Hex _Hex in ScenarioLoader.HexField.getAllHex())
        {
            if (_Hex.bHasAIGunLoaction)
            {
                if (_Hex.AI_Gun_Location.OriginalHex == _OriginalHex)
                {
                    RemoveAI_Gun_Location(_Hex);
                }
            }
        }
    }

    /// <summary>
    /// Locations of the given gun are shown as active and all others as non-active.
    /// </summary>
    public void Show_All_AI_Gun_Location(Hex _OriginHex)
    {
        foreach (AI_Gun_Location loc in ScenarioLoader.aAI_GunLocations)
        {
            if (loc.OriginalHex == _OriginHex)
            {
                loc.ShowActive();
            }
            else
            {
                loc.ShowNonActive();
            }
        }
    }

    /// <summary>
    /// An undefined direction leaves the preview where it was. Otherwise the preview moves and
    /// turns, looking placeable only when a gun is selected and the hex has neither a vehicle nor
    /// an arrow.
    /// </summary>
    private void HooverAI_Gun_Location(Hex h, Types.VehicleDirection vehicleDirection)
    {
        if (vehicleDirection == Types.VehicleDirection.undefined) return;

        Edit_AI_Gun_Location.transform.position = h.getCenter();
        Edit_AI_Gun_Location.transform.rotation = Functions.RotationToHexDirection(vehicleDirection);

        if (Active_AI_Gun_Setup_UnitScrollContentToggle)
        {
            if (h.TheVehicleInHex == null)
            {
                if (h.bHasReinForcementArrow == false)
                {
                    Edit_AI_Gun_Location.ShowActive();
                }
                else
                {
                    Edit_AI_Gun_Location.ShowNotPlacabel();
                }
            }
            else
            {
                Edit_AI_Gun_Location.ShowNotPlacabel();
            }
        }
        else
        {
            Edit_AI_Gun_Location.ShowNotPlacabel();
        }
    }

    /// <summary>
    /// Uses the same conditions as the hover. Any location already on the hex is replaced by one
    /// tied to the selected gun's original hex and facing, and is added to the loader's list. When
    /// an outer condition fails, the preview is shown as non-active instead.
    /// </summary>
    private void SetAI_Gun_Location(Hex h, Types.VehicleDirection vehicleDirection)
    {
        if (Active_AI_Gun_Setup_UnitScrollContentToggle)
        {
            if (h.TheVehicleInHex == null)
            {
                if (h.bHasReinForcementArrow == false)
                {
                    RemoveAI_Gun_Location(h);

                    if (h.terrainType == Types.TerrainType.Blocked) return;
                    if (h.terrainType == Types.TerrainType.Water) return;
                    AI_Gun_Location aNew_Location = Instantiate(ScenarioLoader.AI_Gun_LocationPrefab);
                    aNew_Location.SetValue(h, Active_AI_Gun_Setup_UnitScrollContentToggle.AI_Gun_Or_HIP_OriginalHex, vehicleDirection);

                    aNew_Location.transform.position = h.getCenter();
                    aNew_Location.transform.rotation = Functions.RotationToHexDirection(vehicleDirection);
                    aNew_Location.SetOnHex();
                    aNew_Location.ShowActive();

                    ScenarioLoader.aAI_GunLocations.Add(aNew_Location);
                    return;
                }
            }
        }
        Edit_AI_Gun_Location.ShowNonActive();
    }

    /// <summary>
    /// The gun's own hex serves as both the location hex and its origin. RemoveVehicle and the list
    /// rebuild rely on this key.
    /// </summary>
    private void Set_First_AI_Gun_Location(Hex h, Types.VehicleDirection vehicleDirection)
    {
        RemoveAI_Gun_Location(h);

        if (h.terrainType == Types.TerrainType.Blocked) return;
        if (h.terrainType == Types.TerrainType.Water) return;
        AI_Gun_Location aNew_Location = Instantiate(ScenarioLoader.AI_Gun_LocationPrefab);
        aNew_Location.SetValue(h, h, vehicleDirection);

        aNew_Location.transform.position = h.getCenter();
        aNew_Location.transform.rotation = Functions.RotationToHexDirection(vehicleDirection);
        aNew_Location.SetOnHex();
        aNew_Location.ShowActive();

        ScenarioLoader.aAI_GunLocations.Add(aNew_Location);
    }

    /// <summary>
    /// Removing a group's origin removes every location of that group across the map. It also
    /// clears the selected group if it was that one and drops its list entry. Removing a non-origin
    /// location removes only that one. RemoveInfantry relies on this when the last infantry leaves
    /// an origin hex.
    /// </summary>
    private void RemoveAI_HIP_Location(Hex h)
    {
        if (h.bHasAI_HIP_Loaction)
        {
            if (h.AI_HIP_Location.bIsOriginalLocation)
            {
                Hex rm_key = h.AI_HIP_Location.OriginalHex;
                foreach (Hex rm_h in ScenarioLoader.HexField.getAllHex())
                {
                    if (rm_h.bHasAI_HIP_Loaction)
                    {
                        if (rm_h.AI_HIP_Location.OriginalHex == rm_key)
                        {
                            rm_h.AI_HIP_Location.Hide();
                            ScenarioLoader.aAI_HIP_Locations.Remove(rm_h.AI_HIP_Location);
                            Destroy(rm_h.AI_HIP_Location.gameObject);
                            rm_h.AI_HIP_Location = null;
                        }
                    }
                }
                if (Active_AI_HIP_Setup_UnitScrollContentToggle != null)
                {
                    if (Active_AI_HIP_Setup_UnitScrollContentToggle.AI_Gun_Or_HIP_OriginalHex == rm_key)
                    {
                        Active_AI_HIP_Setup_UnitScrollContentToggle = null;
                    }
                }
                panelMainEditScenario.Remove_Ai_HIP_InGUI(rm_key);
                Edit_AI_HIP_Location.Hide();
            }
            else
            {
                ScenarioLoader.aAI_HIP_Locations.Remove(h.AI_HIP_Location);
                Destroy(h.AI_HIP_Location.gameObject);
                h.AI_HIP_Location = null;
                Edit_AI_HIP_Location.Hide();
            }
        }
    }

    /// <summary>
    /// Locations of the given group are shown as active and all others as non-active.
    /// </summary>
    public void ShowAll_AI_HIP_Location(Hex _OriginHex)
    {
        foreach (AI_HIP_Location loc in ScenarioLoader.aAI_HIP_Locations)
        {
            if (loc.OriginalHex == _OriginHex)
            {
                loc.ShowActive();
            }
            else
            {
                loc.ShowNonActive();
            }
        }
    }

    /// <summary>
    /// Blocked, Water and hexes already holding a location hide the preview. A cover hex with
    /// counters and no AI locations looks active when it holds CPU infantry that is not a gun, and
    /// otherwise keeps its last look. With a group selected, an empty cover hex looks active and
    /// anything else not placeable. With no group, the preview is non-active.
    /// </summary>
    private void HooverAI_HIP_Location(Hex h)
    {
        if (h.terrainType == Types.TerrainType.Blocked) { Edit_AI_HIP_Location.Hide(); return; }
        if (h.terrainType == Types.TerrainType.Water) { Edit_AI_HIP_Location.Hide(); return; }
        if (h.bHasAI_HIP_Loaction) { Edit_AI_HIP_Location.Hide(); return; }

        Edit_AI_HIP_Location.transform.position = h.center;

        if (h.bWoodsOrBuildingOrTrenchOrScrub && h.bHasCounters && !h.bHasAI_HIP_Loaction && !h.bHasAIGunLoaction)
        {
            if (h.bHasFriendlyInfantryNotGun(ScenarioLoader.CPUFraction))
            {
                Edit_AI_HIP_Location.ShowActive();
                return;
            }
        }
        else
        {
            if (Active_AI_HIP_Setup_UnitScrollContentToggle)
            {
                if (h.bWoodsOrBuildingOrTrenchOrScrub && !h.bHasCounters && !h.bHasAI_HIP_Loaction && !h.bHasAIGunLoaction)
                {
                    Edit_AI_HIP_Location.ShowActive();
                    return;
                }
                Edit_AI_HIP_Location.ShowNotPlacabel();
                return;
            }
            Edit_AI_HIP_Location.ShowNonActive();
        }
    }

    /// <summary>
    /// Only woods, building, trench or scrub hexes qualify. A hex with CPU infantry and no
    /// locations starts a new group with itself as origin, and its list entry becomes the selected
    /// group. Further clicks on empty cover hexes then join that group. If nothing was placed but
    /// the hex has a location, its group is selected in the panel.
    /// </summary>
    private void SetAI_HIP_Location(Hex h)
    {
        if (!h.bWoodsOrBuildingOrTrenchOrScrub) return;
        bool b = false;

        if (h.bHasCounters && !h.bHasAI_HIP_Loaction && !h.bHasAIGunLoaction)
        {
            if (h.bHasFriendlyInfantryNotGun(ScenarioLoader.CPUFraction))
            {
                AI_HIP_Location aNew_Location = Instantiate(ScenarioLoader.AI_HIP_LocationPrefab);
                aNew_Location.SetValue(h, h);

                aNew_Location.transform.position = h.center;
                aNew_Location.SetOnHex();
                aNew_Location.ShowActive();

                ScenarioLoader.aAI_HIP_Locations.Add(aNew_Location);
                Active_AI_HIP_Setup_UnitScrollContentToggle = panelMainEditScenario.Add_Ai_HIP_InGUI(h, ScenarioLoader.CPUFraction);
                Edit_AI_HIP_Location.Hide();
                ShowAll_AI_HIP_Location(h);
                b = true;
            }
        }
        else
        {
            if (Active_AI_HIP_Setup_UnitScrollContentToggle)
            {
                if (!h.bHasCounters && !h.bHasAI_HIP_Loaction && !h.bHasAIGunLoaction)
                {
                    AI_HIP_Location aNew_Location = Instantiate(ScenarioLoader.AI_HIP_LocationPrefab);
                    aNew_Location.SetValue(h, Active_AI_HIP_Setup_UnitScrollContentToggle.AI_Gun_Or_HIP_OriginalHex);

                    aNew_Location.transform.position = h.center;
                    aNew_Location.SetOnHex();
                    aNew_Location.ShowActive();

                    ScenarioLoader.aAI_HIP_Locations.Add(aNew_Location);
                    Edit_AI_HIP_Location.Hide();
                    ShowAll_AI_HIP_Location(Active_AI_HIP_Setup_UnitScrollContentToggle.AI_Gun_Or_HIP_OriginalHex);
                    b = true;
                }
            }
        }
        if (!b)
        {
            if (h.bHasAI_HIP_Loaction)
            {
                panelMainEditScenario.Activate_Ai_HIP_InGUI(h.AI_HIP_Location.OriginalHex);
            }
        }
    }

    /// <summary>
    /// True only for Water on a map without ocean. For example, a Water hex returns true on an
    /// inland map and false on an ocean map, and every other terrain returns false.
    /// </summary>
    private bool bIsWaterNotOcean(Hex h)
    {
        if (h.terrainType == Types.TerrainType.Water)
        {
            return !ScenarioLoader.ScenarioLoaderMapLoader.bWithOcean;
        }
        return false;
    }
}
