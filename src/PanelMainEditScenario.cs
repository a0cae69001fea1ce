/*
 * Runs the scenario editor's side panel. It builds the unit lists from the scenario loader's
 * prefabs, shows and hides the selection panels as the user picks a nation, a unit type or a
 * special edit mode, and writes slider settings for fatigue and victory conditions straight into
 * the loader. Init must receive a WorldScenarioEdit before any toggle handler does anything,
 * because every handler returns at once until m_bInit is set at the end of Init. Start puts the
 * buttons in their "nothing loaded" state and fills aPanelList, which setOn walks. Once a scenario
 * is loaded, SetGUItoScenarioLoaded enables editing and filters the lists by date, ammo, map,
 * flags and the computer player's nation. Which panels show depends on EditScenarioNationMode,
 * garageUnitMode and worldScenarioEdit.EditScenarioUnitSpecialMode together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// MonoBehaviour that owns the editor panel's inspector references and the toggle lists it builds
/// at runtime. Most methods read or write state on worldScenarioEdit and its ScenarioLoader, so
/// they only work after Init.
/// </summary>
public class PanelMainEditScenario : MonoBehaviour
{
    /// <summary>
    /// Only used as a root for collecting translatable texts in Gather.
    /// </summary>
    public GameObject PanelSaveExit;
    /// <summary>
    /// Switched off in Start and initialised with the loader in SetGUItoScenarioLoaded, so it stays
    /// hidden until a scenario is loaded.
    /// </summary>
    public FatigueDisplay FatigueDisplay;


    /// <summary>
    /// The fatigue slider handlers index this with slider value minus one, so the list needs at
    /// least as many sprites as the slider's maximum, and the slider minimum must be 1.
    /// </summary>
    [Header("Titel: Fatigue")]
    public List<Sprite> aFatigueSprites = new List<Sprite>();
    public Sprite VehicleBackground;
    /// <summary>
    /// Assigned in Init. Nearly every method dereferences it or its ScenarioLoader.
    /// </summary>
    [HideInInspector] public WorldScenarioEdit worldScenarioEdit;

    /// <summary>
    /// Receives the unit elements of the selected hex. SwitchPanelSpecial and SwitchPanelUnits
    /// clear it by passing a null hex.
    /// </summary>
    public PanelProgress PanelProgress;
    /// <summary>
    /// Init passes true as its third argument, and PanelEnemyUnits below gets false. Leader-name
    /// checks read this panel's infantry elements.
    /// </summary>
    public PanelUnits PanelUnits;
    /// <summary>
    /// Filled by showHexValues with the units of the hex under inspection.
    /// </summary>
    public PanelUnits PanelEnemyUnits;
    public List<Sprite> HexInfoSprtes;

    /// <summary>
    /// Each vehicle, target and AI gun entry gets its own instance of this prefab.
    /// </summary>
    public UnitScrollContentToggle VehicleScrollContentTogglePrefab;
    /// <summary>
    /// Used for infantry entries and for the AI hidden-infantry entries.
    /// </summary>
    public UnitScrollContentToggle InfantryScrollContentTogglePrefab;
    /// <summary>
    /// Used for small-weapon entries. Radios never get one.
    /// </summary>
    public UnitScrollContentToggle SmallWeaponScrollContentTogglePrefab;

    public TMP_Text TMP_Hint;

    [Header("Buttons")]
    public Button SaveButton;
    public Button SaveAsButton;
    public Button LoadLastButton;
    public Button PropertiesButton;
    public Button ButtonLeaderName;
    public Button ButtonUpload;
    public Button ButtonUpdate;

    [Header("Toggle Units AIGunSetup Special")]
    public Toggle mToggleUnits;
    public Toggle mToggleVictory;
    public Toggle mToggleSpecial;

    [Header("Toggle Types")]
    public Toggle mToggleTank;
    public Toggle mToggleAssaultgun;
    public Toggle mToggleHalftrack;
    public Toggle mToggleArmoredCar;
    public Toggle mToggleTruck;
    public Toggle mToggleGun;
    public Toggle mToggleSquads;
    public Toggle mToggleLeader;
    public Toggle mToggleSW;
    public Toggle mToggleAIGunSetup;
    public Toggle mToggleAI_HIP_Setup;
    public Toggle mToggleReinforcemen;
    public Toggle mToggleBomb;
    public Toggle mToggleFire;
    public Toggle mToggleBlaze;
    public Toggle mToggleSchuerzen;
    public Toggle mToggleBroken;
    public Toggle mToggleImmobilized;
    public Toggle mToggleFanatic;
    public Toggle mToggleUnManGun;

    [Header("Toggle Nations")]
    public Toggle mToggleGerman;
    public Toggle mToggleRussian;
    public Toggle mToggleAmerican;

    [Header("Toggle Groups")]
    public ToggleGroup ToggleGroupGermanTanks;
    public ToggleGroup ToggleGroupGermanAssaultGuns;
    public ToggleGroup ToggleGroupGermanHalfTracks;
    public ToggleGroup ToggleGroupGermanArmoredCars;
    public ToggleGroup ToggleGroupGermanTrucks;
    public ToggleGroup ToggleGroupGermanGuns;
    public ToggleGroup ToggleGroupGermanSquads;
    public ToggleGroup ToggleGroupGermanLeader;
    public ToggleGroup ToggleGroupGermanSW;

    public ToggleGroup ToggleGroupRussianTanks;
    public ToggleGroup ToggleGroupRussianAssaultGuns;
    public ToggleGroup ToggleGroupRussianHalfTracks;
    public ToggleGroup ToggleGroupRussianArmoredCars;
    public ToggleGroup ToggleGroupRussianTrucks;
    public ToggleGroup ToggleGroupRussianGuns;
    public ToggleGroup ToggleGroupRussianSquads;
    public ToggleGroup ToggleGroupRussianLeader;
    public ToggleGroup ToggleGroupRussianSW;

    public ToggleGroup ToggleGroupAmericanTanks;
    public ToggleGroup ToggleGroupAmericanAssaultGuns;
    public ToggleGroup ToggleGroupAmericanHalfTracks;
    public ToggleGroup ToggleGroupAmericanArmoredCars;
    public ToggleGroup ToggleGroupAmericanTrucks;
    public ToggleGroup ToggleGroupAmericanGuns;
    public ToggleGroup ToggleGroupAmericanSquads;
    public ToggleGroup ToggleGroupAmericanLeader;
    public ToggleGroup ToggleGroupAmericanSW;

    [Header("Content Transforms")]
    public Transform ContentGermanTanks;
    public Transform ContentGermanAssaultGuns;
    public Transform ContentGermanHalfTracks;
    public Transform ContentGermanArmoredCars;
    public Transform ContentGermanTrucks;
    public Transform ContentGermanGuns;
    public Transform ContentGermanSquads;
    public Transform ContentGermanLeader;
    public Transform ContentGermanSW;

    public Transform ContentRussianTanks;
    public Transform ContentRussianAssaultGuns;
    public Transform ContentRussianHalfTracks;
    public Transform ContentRussianArmoredCars;
    public Transform ContentRussianTrucks;
    public Transform ContentRussianGuns;
    public Transform ContentRussianSquads;
    public Transform ContentRussianLeader;
    public Transform ContentRussianSW;

    public Transform ContentAmericanTanks;
    public Transform ContentAmericanAssaultGuns;
    public Transform ContentAmericanHalfTracks;
    public Transform ContentAmericanArmoredCars;
    public Transform ContentAmericanTrucks;
    public Transform ContentAmericanGuns;
    public Transform ContentAmericanSquads;
    public Transform ContentAmericanLeader;
    public Transform ContentAmericanSW;

    [Header("Panels")]
    public GameObject PanelGermanTanks;
    public GameObject PanelGermanAssaultGuns;
    public GameObject PanelGermanHalfTracks;
    public GameObject PanelGermanArmoredCars;
    public GameObject PanelGermanTrucks;
    public GameObject PanelGermanGuns;
    public GameObject PanelGermanSquad;
    public GameObject PanelGermanLeader;
    public GameObject PanelGermanSW;

    public GameObject PanelRussianTanks;
    public GameObject PanelRussianAssaultGuns;
    public GameObject PanelRussianHalfTracks;
    public GameObject PanelRussianArmoredCars;
    public GameObject PanelRussianTrucks;
    public GameObject PanelRussianGuns;
    public GameObject PanelRussianSquad;
    public GameObject PanelRussianLeader;
    public GameObject PanelRussianSW;

    public GameObject PanelAmericanTanks;
    public GameObject PanelAmericanAssaultGuns;
    public GameObject PanelAmericanHalfTracks;
    public GameObject PanelAmericanArmoredCars;
    public GameObject PanelAmericanTrucks;
    public GameObject PanelAmericanGuns;
    public GameObject PanelAmericanSquad;
    public GameObject PanelAmericanLeader;
    public GameObject PanelAmericanSW;

    [Header("Other Panels")]
    public Text HexText;
    /// <summary>
    /// Hidden in Start. Its texts are collected twice in Gather, once through Localization.Gather
    /// and once through its own Gather.
    /// </summary>
    public PanelOkCancel PanelOkCancel;
    public GameObject PanelModeSelect;
    public GameObject PanelMode;
    public GameObject PanelVictory;
    public GameObject PanelSpecial;
    public GameObject PanelType;
    /// <summary>
    /// Hidden before each save, load, upload and exit action, so its view never overlaps those
    /// dialogs.
    /// </summary>
    public CounterPictureView PanelReinforcements;
    public GameObject PanelVehicleSelect;
    public GameObject PanelInfantrySelect;
    public GameObject PanelSWSelect;
    public GameObject PanelAIGunsSelect;
    public GameObject PanelAI_HIP_Select;
    public GameObject PanelFortificationSelect;

    public PanelLoadScenarioDialog PanelLoadScenarioDialog;
    public PanelSaveScenarioDialog PanelSaveScenarioDialog;
    public PanelNewScenarioDialog PanelNewScenarioDialog;
    public PanelSelectMapDialog PanelSelectMapDialog;
    public PanelSetDateDialog PanelSetDateDialog;
    public PanelSetScenarioDescriptionDialog PanelSetScenarioDescriptionDialog;

    public PanelSetTutorialDescription PanelSetTutorialDescription;
    public PanelPropertiesDialog PanelPropertiesDialog;
    public PanelSetUpdateNote PanelSetUpdateNote;

    public PanelLeaderNameDialog PanelLeaderNameDialog;
    public PanelTranslate PanelTranslate;
    public PanelHint PanelHint;

    /// <summary>
    /// Set by the nation toggles and read by SwitchPanelUnits to pick which nation's panel to show.
    /// </summary>
    [HideInInspector] public Types.EditScenarioNationMode EditScenarioNationMode;
    /// <summary>
    /// Holds the nation from the previous SwitchPanelUnits call. In small-weapon mode the active
    /// hex marker is hidden only when the nation has changed.
    /// </summary>
    private Types.EditScenarioNationMode Old_editScenarioNationMode;
    /// <summary>
    /// Set by the unit-type toggles. It decides which of the vehicle, infantry and small-weapon
    /// selectors is visible, and setOn skips its re-selection step when this is SW.
    /// </summary>
    [HideInInspector] public Types.GarageUnitMode garageUnitMode;

    [Header("AI Guns Panels")]
    public Transform ContentAIGuns;
    public ToggleGroup ToggleGroupAIGuns;

    [Header("AI HIP Panels")]
    public Transform ContentAI_HIP;
    public ToggleGroup ToggleGroupAI_HIP;

    [Header("Special: Victory Points to Win")]
    public Slider SliderPointsToWin;
    public TMP_Text Text_Points_To_Win;

    [Header("Victory: Victory Points Location")]
    public GameObject PanelCountVictoryPoints;
    public GameObject PanelVictoryPointLoacation;
    public GameObject PanelVictoryInfantrySuperiority;
    public GameObject PanelExitArrows;
    public GameObject PanelTurnsToExit;

    public ToggleGroup ToggleVictoryPlacement;
    public Slider SliderPoints;
    /// <summary>
    /// Starts at 80 and is replaced in SliderPointsChanged by the slider value times ten.
    /// </summary>
    int m_nVictoryPoints = 80;
    public int nVictoryPoints { get { return m_nVictoryPoints; } }
    public TMP_Text Text_Points;
    public Sprite GermanSymbol;
    public Sprite AmericanSymbol;
    public Sprite RussianSymbol;
    public Image AxisVictoryPointSymbol;
    public Image AlliedVictoryPointSymbol;
    public Button Axis_VPL_Button;
    public Button Allied_VPL_Button;
    public TMP_Text TXT_WhoVersusWhom;

    [Header("Victory: Exit Arrow")]
    public Slider SliderTurnsToExit;
    public TMP_Text TXT_TurnsToExit;
    public Slider SliderPercentToExit;
    public TMP_Text TXT_PercentToExit;
    public Slider SliderExitType;
    public TMP_Text TXT_Count_All;
    public TMP_Text TXT_Count_Vehicles;
    public TMP_Text TXT_Count_Infantry;

    public Toggle mToggleExitArrowAmericans;
    public Toggle mToggleExitArrowGermans;
    public Toggle mToggleExitArrowRussians;

    [Header("Victory: Count CVP")]
    public Slider SliderCountCVP;
    public TMP_Text Text_CountCVP;
    public TMP_Text Text_NotCountCVP;
      

    /// <summary>
    /// Filled in Start with all 27 nation/type panels. setOn walks it to show one panel and hide
    /// the rest, so a panel missing here is never hidden by setOn.
    /// </summary>
    List<GameObject> aPanelList = new List<GameObject>();
    /// <summary>
    /// Set only as the last step of Init. All toggle handlers return early while it is false.
    /// </summary>
    bool m_bInit;

    public Localization Localization;

    /// <summary>
    /// Holds all vehicle and target toggles. Init sorts it, and the date, ocean, tutorial and
    /// not-wanted filters walk it.
    /// </summary>
    [HideInInspector] public List<UnitScrollContentToggle> aVehicleScrollContentToggle = new List<UnitScrollContentToggle>();
    /// <summary>
    /// Holds both infantry and small-weapon toggles. Entries are told apart by whether
    /// pEditSmallWeapon is set.
    /// </summary>
    [HideInInspector] public List<UnitScrollContentToggle> aInfantryScrollContentToggle = new List<UnitScrollContentToggle>();
    /// <summary>
    /// One entry per AI gun setup hex, keyed by AI_Gun_Or_HIP_OriginalHex. Entries are added and
    /// removed by Add_GunAi_InGUI and Remove_GunAi_InGUI.
    /// </summary>
    [HideInInspector] public List<UnitScrollContentToggle> aAI_Gun_ScrollContentToggle = new List<UnitScrollContentToggle>();
    /// <summary>
    /// One entry per hidden-infantry setup hex, keyed by AI_Gun_Or_HIP_OriginalHex. Entries are
    /// added and removed by Add_Ai_HIP_InGUI and Remove_Ai_HIP_InGUI.
    /// </summary>
    [HideInInspector] public List<UnitScrollContentToggle> aAI_HIP_ScrollContentToggle = new List<UnitScrollContentToggle>();

    public Image Allied_ELR_Symbol;
    public Slider Slider_Allied_Fatigue;
    public Image ImageFatigue_Allied;

    public Image Axis_ELR_Symbol;
    public Slider Slider_Axis_Fatigue;
    public Image ImageFatigue_Axis;

    /// <summary>
    /// Reads the slider as a whole number, shows the sprite at that value minus one, and stores the
    /// value in the loader. For example, slider 3 shows aFatigueSprites[2] and saves 3 as the
    /// allied fatigue.
    /// </summary>
    public void Slider_Allied_Fatigue_Change()
    {
        int n = (int)Slider_Allied_Fatigue.value;
        ImageFatigue_Allied.sprite = aFatigueSprites[n - 1];
        worldScenarioEdit.ScenarioLoader.nScenario_Allied_Fatigue = n;
    }
    /// <summary>
    /// Same mapping as the allied handler, written to the axis fatigue field.
    /// </summary>
    public void Slider_Axis_Fatigue_Change()
    {
        int n = (int)Slider_Axis_Fatigue.value;
        ImageFatigue_Axis.sprite = aFatigueSprites[n - 1];
        worldScenarioEdit.ScenarioLoader.nScenario_Axis_Fatigue = n;

    }

    /// <summary>
    /// Shows the panels that belong to the current EditScenarioUnitSpecialMode. It then clears AI
    /// location markers, the unit list and the active hex marker, so no selection from the previous
    /// mode remains visible.
    /// </summary>
    void SwitchPanelSpecial()
    {
        // Any pending Allied or Axis victory-location placement is dropped whenever the mode
        // changes, so a map click after switching modes does not set a victory location.
        worldScenarioEdit.EditVictoryPointMode = Types.EditVictoryPointMode.off;
        switch (worldScenarioEdit.EditScenarioUnitSpecialMode)
        {
            // Victory hides the type bar, the special panel and every selector, leaving only the
            // victory panel.
            case Types.EditScenarioUnitSpecialMode.Victory:
                PanelType.gameObject.SetActive(false);
                PanelVictory.gameObject.SetActive(true);
                PanelSpecial.gameObject.SetActive(false);

                PanelSWSelect.gameObject.SetActive(false);
                PanelVehicleSelect.gameObject.SetActive(false);
                PanelInfantrySelect.gameObject.SetActive(false);
                PanelAIGunsSelect.gameObject.SetActive(false);
                PanelAI_HIP_Select.gameObject.SetActive(false);
                PanelFortificationSelect.gameObject.SetActive(false);
                break;


            // Special shows the special panel and then selects the reinforcement marker. After
            // Init, ToggleReinforecements sets the mode to Reinforecements and calls this method
            // again. That call takes the marker branch and does not recurse, so Special itself
            // does not stay the active mode.
            case Types.EditScenarioUnitSpecialMode.Special:

                PanelType.gameObject.SetActive(false);

                PanelSWSelect.gameObject.SetActive(false);
                PanelVehicleSelect.gameObject.SetActive(false);
                PanelInfantrySelect.gameObject.SetActive(false);
                PanelVictory.gameObject.SetActive(false);


                PanelSWSelect.gameObject.SetActive(false);
                PanelVehicleSelect.gameObject.SetActive(false);
                PanelInfantrySelect.gameObject.SetActive(false);
                PanelFortificationSelect.gameObject.SetActive(false);
                PanelSpecial.gameObject.SetActive(true);
                mToggleReinforcemen.isOn = true;
                ToggleReinforecements();
                break;

            // Units shows the type bar and picks the selector from garageUnitMode, using the same
            // three-way choice as SwitchPanelUnits: infantry for Squad and Leader, small weapons
            // for SW, and vehicles for all other types.
            case Types.EditScenarioUnitSpecialMode.Units:
                PanelType.gameObject.SetActive(true);

                PanelVictory.gameObject.SetActive(false);
                PanelSpecial.gameObject.SetActive(false);
                PanelAIGunsSelect.gameObject.SetActive(false);
                PanelAI_HIP_Select.gameObject.SetActive(false);
                PanelFortificationSelect.gameObject.SetActive(false);
                switch (garageUnitMode)
                {
                    case Types.GarageUnitMode.Squad:
                    case Types.GarageUnitMode.Leader:
                        PanelInfantrySelect.gameObject.SetActive(true); PanelVehicleSelect.gameObject.SetActive(false); 
                        PanelSWSelect.gameObject.SetActive(false);
                        break;
                    case Types.GarageUnitMode.SW:
                        PanelInfantrySelect.gameObject.SetActive(false); PanelVehicleSelect.gameObject.SetActive(false);
                        PanelSWSelect.gameObject.SetActive(true);
                        break;
                    default:
                        PanelVehicleSelect.gameObject.SetActive(true); PanelInfantrySelect.gameObject.SetActive(false);
                        PanelSWSelect.gameObject.SetActive(false);
                        break;
                }
                break;
            // Marker modes only close the AI and fortification selectors. PanelSpecial and the
            // other panels keep their current state, so the special panel stays open while the
            // user switches between markers.
            case Types.EditScenarioUnitSpecialMode.Bomb:
            case Types.EditScenarioUnitSpecialMode.Schuerzen:
            case Types.EditScenarioUnitSpecialMode.Fire:
            case Types.EditScenarioUnitSpecialMode.Blaze:
            case Types.EditScenarioUnitSpecialMode.Reinforecements:
            case Types.EditScenarioUnitSpecialMode.Broken:
            case Types.EditScenarioUnitSpecialMode.Immobilized:
            case Types.EditScenarioUnitSpecialMode.ExitArrow:
            case Types.EditScenarioUnitSpecialMode.UnManGun:
            case Types.EditScenarioUnitSpecialMode.Fanatic:
                PanelAIGunsSelect.gameObject.SetActive(false);
                PanelAI_HIP_Select.gameObject.SetActive(false);
                PanelFortificationSelect.gameObject.SetActive(false);
                break;
            // On entering AI gun setup with no entry selected, the first listed gun is selected
            // and its setup locations are drawn. With an empty list nothing is selected.
            case Types.EditScenarioUnitSpecialMode.AIGunSetup:
                PanelAIGunsSelect.gameObject.SetActive(true);
                PanelAI_HIP_Select.gameObject.SetActive(false);
                PanelFortificationSelect.gameObject.SetActive(false);

                if (worldScenarioEdit.Active_AI_Gun_Setup_UnitScrollContentToggle == null && aAI_Gun_ScrollContentToggle.Count > 0)
                {
                    worldScenarioEdit.Active_AI_Gun_Setup_UnitScrollContentToggle = aAI_Gun_ScrollContentToggle[0];
                    worldScenarioEdit.Active_AI_Gun_Setup_UnitScrollContentToggle.SetOn();
                    worldScenarioEdit.Show_All_AI_Gun_Location(worldScenarioEdit.Active_AI_Gun_Setup_UnitScrollContentToggle.AI_Gun_Or_HIP_OriginalHex);
                }
                break;
            // Same auto-selection as the AI gun case, applied to the hidden-infantry list.
            case Types.EditScenarioUnitSpecialMode.AI_HIP_InfantrySetup:
                PanelAIGunsSelect.gameObject.SetActive(false);
                PanelAI_HIP_Select.gameObject.SetActive(true);
                PanelFortificationSelect.gameObject.SetActive(false);
                if (worldScenarioEdit.Active_AI_HIP_Setup_UnitScrollContentToggle == null && aAI_HIP_ScrollContentToggle.Count > 0)
                {
                    worldScenarioEdit.Active_AI_HIP_Setup_UnitScrollContentToggle = aAI_HIP_ScrollContentToggle[0];
                    worldScenarioEdit.Active_AI_HIP_Setup_UnitScrollContentToggle.SetOn();
                    worldScenarioEdit.ShowAll_AI_HIP_Location(worldScenarioEdit.Active_AI_HIP_Setup_UnitScrollContentToggle.AI_Gun_Or_HIP_OriginalHex);
                }
                break;


            // Modes with no case here, such as SmallWeapons, change no panels. They still get the
            // marker clean-up below.
            default:

                break;
        }

        // Locations drawn for AI guns or hidden infantry are cleared with a null hex whenever the
        // mode is not the matching setup mode. This keeps those markers only while their own setup
        // mode is active.
        if (worldScenarioEdit.EditScenarioUnitSpecialMode != Types.EditScenarioUnitSpecialMode.AIGunSetup)
        { worldScenarioEdit.Show_All_AI_Gun_Location(null); }
        if (worldScenarioEdit.EditScenarioUnitSpecialMode != Types.EditScenarioUnitSpecialMode.AI_HIP_InfantrySetup)
        { worldScenarioEdit.ShowAll_AI_HIP_Location(null); }

        PanelUnits.SetHexScenarioEditUnits(null, false);

        worldScenarioEdit.World.ActiveHex.Hide("SwitchPanelUnitSpecial");
    }

    /// <summary>
    /// Shows the selector and the single nation/type panel for the current nation and
    /// garageUnitMode. Any active placement and selected unit are dropped first.
    /// </summary>
    void SwitchPanelUnits()
    {
        // Clearing the active toggle means a map click after the switch cannot place a unit chosen
        // in the previous list.
        worldScenarioEdit.HideAllEdit();
        worldScenarioEdit.ActiveUnitScrollContentToggle = null;

        switch (garageUnitMode)
        {
            case Types.GarageUnitMode.Squad:
            case Types.GarageUnitMode.Leader:
                PanelInfantrySelect.gameObject.SetActive(true); PanelVehicleSelect.gameObject.SetActive(false);
                PanelSWSelect.gameObject.SetActive(false);
                // bWithDragon is set false for infantry and small weapons and true for every
                // vehicle type in the default branch.
                worldScenarioEdit.ScenarioEdit.bWithDragon = false;
                break;
            case Types.GarageUnitMode.SW:
                PanelInfantrySelect.gameObject.SetActive(false); PanelVehicleSelect.gameObject.SetActive(false);
                PanelSWSelect.gameObject.SetActive(true);
                worldScenarioEdit.ScenarioEdit.bWithDragon = false;
                break;
            default:
                PanelVehicleSelect.gameObject.SetActive(true); PanelInfantrySelect.gameObject.SetActive(false);
                PanelSWSelect.gameObject.SetActive(false);
                worldScenarioEdit.ScenarioEdit.bWithDragon = true;
                break;
        }



        // Chooses one of the 27 panels through setOn, which hides all others. With a nation or
        // type that has no case here, setOn is not called and the panels stay as they were.
        switch (EditScenarioNationMode)
        {
            case Types.EditScenarioNationMode.German:
                switch (garageUnitMode)
                {
                    case Types.GarageUnitMode.Tank: setOn(PanelGermanTanks); break;
                    case Types.GarageUnitMode.AssaultGun: setOn(PanelGermanAssaultGuns); break;
                    case Types.GarageUnitMode.ArmoredCar: setOn(PanelGermanArmoredCars); break;
                    case Types.GarageUnitMode.HalfTrack: setOn(PanelGermanHalfTracks); break;
                    case Types.GarageUnitMode.Truck: setOn(PanelGermanTrucks); break;
                    case Types.GarageUnitMode.Gun: setOn(PanelGermanGuns); break;
                    case Types.GarageUnitMode.Squad: setOn(PanelGermanSquad); break;
                    case Types.GarageUnitMode.Leader: setOn(PanelGermanLeader); break;
                    case Types.GarageUnitMode.SW: setOn(PanelGermanSW); break;

                }
                break;
            case Types.EditScenarioNationMode.Russian:
                switch (garageUnitMode)
                {
                    case Types.GarageUnitMode.Tank: setOn(PanelRussianTanks); break;
                    case Types.GarageUnitMode.AssaultGun: setOn(PanelRussianAssaultGuns); break;
                    case Types.GarageUnitMode.ArmoredCar: setOn(PanelRussianArmoredCars); break;
                    case Types.GarageUnitMode.HalfTrack: setOn(PanelRussianHalfTracks); break;
                    case Types.GarageUnitMode.Truck: setOn(PanelRussianTrucks); break;
                    case Types.GarageUnitMode.Gun: setOn(PanelRussianGuns); break;
                    case Types.GarageUnitMode.Squad: setOn(PanelRussianSquad); break;
                    case Types.GarageUnitMode.Leader: setOn(PanelRussianLeader); break;
                    case Types.GarageUnitMode.SW: setOn(PanelRussianSW); break;
                }
                break;
            case Types.EditScenarioNationMode.American:
                switch (garageUnitMode)
                {
                    case Types.GarageUnitMode.Tank: setOn(PanelAmericanTanks); break;
                    case Types.GarageUnitMode.AssaultGun: setOn(PanelAmericanAssaultGuns); break;
                    case Types.GarageUnitMode.ArmoredCar: setOn(PanelAmericanArmoredCars); break;
                    case Types.GarageUnitMode.HalfTrack: setOn(PanelAmericanHalfTracks); break;
                    case Types.GarageUnitMode.Truck: setOn(PanelAmericanTrucks); break;
                    case Types.GarageUnitMode.Gun: setOn(PanelAmericanGuns); break;
                    case Types.GarageUnitMode.Squad: setOn(PanelAmericanSquad); break;
                    case Types.GarageUnitMode.Leader: setOn(PanelAmericanLeader); break;
                    case Types.GarageUnitMode.SW: setOn(PanelAmericanSW); break;
                }
                break;
        }

        PanelUnits.SetHexScenarioEditUnits(null, false);

        // The active hex marker is hidden on every switch except in small-weapon mode. There it is
        // kept while the nation stays the same, for example when switching from German SW back to
        // German SW, and hidden when the nation changes.
        if (garageUnitMode != Types.GarageUnitMode.SW)
        {
            worldScenarioEdit.World.ActiveHex.Hide("SwitchPanel");
        }
        else
        {
            if (Old_editScenarioNationMode != EditScenarioNationMode)
            {
                worldScenarioEdit.World.ActiveHex.Hide("SwitchPanel");
            }
        }
        Old_editScenarioNationMode = EditScenarioNationMode;
    }

    /// <summary>
    /// Fills PanelEnemyUnits with the hex's units and writes a short text. The text has the name
    /// and terrain, then "E" elevation, "B" building elevation, " R" roads and " WH" walls, hedges,
    /// bocage and cliffs, one per line. A null hex clears the unit panel and shows the text "Null".
    /// </summary>
    public void showHexValues(Hex h)
    {
        PanelEnemyUnits.SetHexScenarioEditUnits(h, false);

        if (h != null)
        {

            string s = "Hex: " + h.sName + " " + h.terrainType.ToString() + "\n";
            s = s + "E " + h.Elevation + "\n";
            s = s + "B " + h.BuildingElevation + "\n";

            s = s + " R " + h.getRoadString() + "\n";
            s = s + " WH " + h.getWallHedgeBocageCliffString() + "\n";

            HexText.text = s;
        }
        else
        {
            HexText.text = "Null";
        }



    }

    /// <summary>
    /// Makes each vehicle toggle active only when its vehicle's date range includes the scenario's
    /// year and month. This can reactivate entries hidden earlier. Toggles without tank or value
    /// data keep their current state.
    /// </summary>
    public void SetVehicleToDate(List<UnitScrollContentToggle> a)
    {
        int Month = this.worldScenarioEdit.ScenarioLoader.ScenarioMonth;
        int Year = this.worldScenarioEdit.ScenarioLoader.ScenarioYear;


        List<UnitScrollContentToggle> aRemove = new List<UnitScrollContentToggle>();
        foreach (var u in a)
        {
            bool bResult = false;
            if (u.pEditTank != null && u.pEditTank.vehicleValuesInput != null)
            {
                bResult = u.pEditTank.vehicleValuesInput.bDateIsBetweenStartAndEnd(Year, Month);
                u.gameObject.SetActive(bResult);
            }
        }

    }

    /// <summary>
    /// Hides vehicles flagged as not wanted. It never reactivates anything, so it must run after
    /// filters that can show entries.
    /// </summary>
    public void SetVehicleNotWant(List<UnitScrollContentToggle> a)
    {
        int Month = this.worldScenarioEdit.ScenarioLoader.ScenarioMonth;
        int Year = this.worldScenarioEdit.ScenarioLoader.ScenarioYear;


        foreach (var u in a)
        {
            if (u.pEditTank != null && u.pEditTank.vehicleValuesInput != null)
            {
                if (u.pEditTank.vehicleValuesInput.bVehicleNotWant())
                {
                    u.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// For demolition-charge small weapons only, hides the entry when its nationality is the
    /// computer player's nation and shows it otherwise. For those entries this decision replaces
    /// whatever visibility earlier filters set, and other entries are left alone.
    /// </summary>
    public void SetAIDCoff(List<UnitScrollContentToggle> a)
    {
        Types.Nationality ComputerPlayerNation = this.worldScenarioEdit.ScenarioLoader.CPU_PlayerNation;
        foreach (var u in a)
        {
            if (u.pEditSmallWeapon != null)
            {
                if (u.pEditSmallWeapon.bIsDC)
                {
                    if (u.pEditSmallWeapon.Nationality == ComputerPlayerNation)
                    {
                        u.gameObject.SetActive(false);
                    }
                    else
                    {
                        u.gameObject.SetActive(true);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Applies only when the loaded map has no ocean. Landing craft and DD tanks that are currently
    /// shown are then hidden. Entries already hidden stay hidden, and on ocean maps nothing
    /// changes.
    /// </summary>
    public void SetToWithOcean(List<UnitScrollContentToggle> a)
    {
        if (!this.worldScenarioEdit.ScenarioLoader.ScenarioLoaderMapLoader.bWithOcean)
        {
            foreach (var u in a)
            {
                if (u.pEditTank != null && u.pEditTank.vehicleValuesInput != null)
                {
                    bool bToRemove = false;
                    if (u.gameObject.activeSelf)
                    {
                        // Landinggate remove
                        if (u.pEditTank.vehicleValuesInput.UnitType == Types.UnitType.LandingCraft)
                        {
                            bToRemove = true;
                        }
                        if (u.pEditTank.bIsDD_Tank)
                        {
                            bToRemove = true;
                        }

                        if (bToRemove)
                        {
                            u.gameObject.SetActive(false);
                        }

                    }
                }
            }
        }
    }
    /// <summary>
    /// Tutorial target vehicles are shown only when they belong to the computer player's nation.
    /// All other vehicles keep their visibility.
    /// </summary>
    public void SetTutorialTarget()
    {
        Types.Nationality ComputerPlayerNation = this.worldScenarioEdit.ScenarioLoader.CPU_PlayerNation;
        foreach (var u in aVehicleScrollContentToggle)
        {
            if (u.pEditTank != null && u.pEditTank.vehicleValuesInput != null)
            {
                if (u.pEditTank.bIsTuTarget)
                {
                    u.gameObject.SetActive(u.pEditTank.vehicleValuesInput.Nationality == ComputerPlayerNation);
                }
            }
        }
    }


    /// <summary>
    /// Pushes the loader's ammo level for each nationality into the list entries and into every
    /// counter already placed on the map. It also refreshes the value displays and shows or hides
    /// infantry entries for the scenario date.
    /// </summary>
    public void SetAmmoLevel_AndDate()
    {
        int Month = this.worldScenarioEdit.ScenarioLoader.ScenarioMonth;
        int Year = this.worldScenarioEdit.ScenarioLoader.ScenarioYear;

        foreach (var u in aVehicleScrollContentToggle)
        {
            if (u.pEditTank != null && u.pEditTank.vehicleValuesInput != null)
            {
                // The ammo level is looked up per vehicle nationality, so German and Russian
                // vehicles in the same list can receive different levels.
                u.pEditTank.AmmoLevel = this.worldScenarioEdit.ScenarioLoader.GetAmmoLevelType(u.pEditTank.vehicleValuesInput.Nationality);
                u.VehicleValuesDisplay.SetVehicleValues(u.pEditTank, Types.Target_VCAarmor.non, Types.Target_TCAarmor.non);
            }
        }

        foreach (var u in aInfantryScrollContentToggle)
        {
            if (u.pEditSmallWeapon != null)
            {
                u.pEditSmallWeapon.AmmoLevel = this.worldScenarioEdit.ScenarioLoader.GetAmmoLevelType(u.pEditSmallWeapon.Nationality);
                u.RefreshSmallWeaponValueDisplay();

                // Visibility of each small-weapon entry is set from the date check. Entries can be
                // shown again as well as hidden.
                bool bEXclude = u.pEditSmallWeapon.bExcludeFromScenarioEditForDate(u.pEditSmallWeapon.Nationality, Year, Month);
                u.gameObject.SetActive(!bEXclude);

            }
        }

        // Counters already on the map keep the ammo level they were created with unless updated
        // here. Both sides' counters on every hex are refreshed, including each small weapon
        // carried by infantry.
        foreach (var h in worldScenarioEdit.World.HexFieldStra.getAllHex(true))
        {
            foreach (var u in h.aAlliedCounter)
            {
                if (u.bIsVehicle)
                {
                    u.pTank.AmmoLevel = this.worldScenarioEdit.ScenarioLoader.GetAmmoLevelType(u.pTank.vehicleValuesInput.Nationality);
                }
                if (u.bIsInfantry && u.bHasSmallWeapons)
                {
                    foreach (var s in u.pInfantry.GetSmallWeapons())
                    {
                        s.AmmoLevel = this.worldScenarioEdit.ScenarioLoader.GetAmmoLevelType(s.Nationality);
                    }
                }
            }
            foreach (var u in h.aAxisCounter)
            {
                if (u.bIsVehicle)
                {
                    u.pTank.AmmoLevel = this.worldScenarioEdit.ScenarioLoader.GetAmmoLevelType(u.pTank.vehicleValuesInput.Nationality);
                }
                if (u.bIsInfantry && u.bHasSmallWeapons)
                {
                    foreach (var s in u.pInfantry.GetSmallWeapons())
                    {
                        s.AmmoLevel = this.worldScenarioEdit.ScenarioLoader.GetAmmoLevelType(s.Nationality);
                    }
                }
            }

        }

    }


    /// <summary>
    /// Folder under persistentDataPath that holds this scenario's .scen file. It stays empty when
    /// no folder matches.
    /// </summary>
    string m_sPathItemFolderThisScenario;
    public string sPathItemFolderThisScenario { get { return m_sPathItemFolderThisScenario; } }
    /// <summary>
    /// Looks in each direct subfolder of persistentDataPath for "&lt;scenario name&gt;.scen", using
    /// the platform separator from sGetFolderSeperator, and keeps the first folder that has it. A
    /// match shows the Update button instead of Upload. The method returns false in every case, so
    /// callers must read sPathItemFolderThisScenario for the result.
    /// </summary>
    public bool CheckScenarioIsUploaded()
    {
        m_sPathItemFolderThisScenario = "";
        string sFilename = this.worldScenarioEdit.ScenarioLoader.sScenarioName + ".scen";

        foreach (var s in Directory.GetDirectories(Application.persistentDataPath))
        {
            string sFileNameTotal = s + myFunctions.Functions.sGetFolderSeperator() + sFilename;
            if (File.Exists(sFileNameTotal))
            {
                m_sPathItemFolderThisScenario = s;
                break;
            }
        }

        if (m_sPathItemFolderThisScenario != "")
        {
            ButtonUpload.gameObject.SetActive(false);
            ButtonUpload.interactable = false;
            ButtonUpdate.gameObject.SetActive(true);
            ButtonUpdate.interactable = true;
        }
        else
        {
            ButtonUpload.gameObject.SetActive(true);
            ButtonUpload.interactable = true;
            ButtonUpdate.gameObject.SetActive(false);
            ButtonUpdate.interactable = false;
        }

        return false;

    }

    /// <summary>
    /// Switches the panel from its start-up state to editing a loaded scenario and reapplies every
    /// list filter for the new scenario's date, map and nations.
    /// </summary>
    public void SetGUItoScenarioLoaded()
    {
        SaveAsButton.interactable = true;
        SaveButton.interactable = true;
        PropertiesButton.interactable = true;
        PanelMode.SetActive(true);
        LoadLastButton.gameObject.SetActive(false);

        PanelModeSelect.SetActive(true);

        CheckScenarioIsUploaded();

        // Called while the mode is still whatever it was, so the panels match that mode before the
        // lists are filtered.
        SwitchPanelSpecial();

        // The date filters can reactivate entries, so they run before the ocean and not-wanted
        // filters, which only hide. Running those two afterwards keeps hidden what they hide.
        SetVehicleToDate(aVehicleScrollContentToggle);
        SetAmmoLevel_AndDate();
        SetTutorialTarget();

        // Puts the first visible entry of each of the 27 lists on, so every nation/type list
        // starts with a selection.
        SetToFirstToggleOnAll();

        SetToWithOcean(aVehicleScrollContentToggle);
        SetVehicleNotWant(aVehicleScrollContentToggle);

        SetAIDCoff(aInfantryScrollContentToggle);

        FatigueDisplay.Init(this.worldScenarioEdit.ScenarioLoader);
        // Turning the tank toggle on makes the tank type the visible starting choice after
        // loading.
        mToggleTank.isOn = true;
    }

    /// <summary>
    /// Until a scenario is loaded, save, upload, update, properties and leader-name buttons are
    /// disabled and the mode panels are hidden. The load-last button is enabled only if the stored
    /// name exists as a single scenario. LoadLastScenario can also open test and campaign files,
    /// but the button stays disabled when only those exist.
    /// </summary>
    void Start()
    {
        SaveAsButton.interactable = false;
        SaveButton.interactable = false;
        ButtonUpload.interactable = false;
        ButtonUpdate.interactable = false;
        PropertiesButton.interactable = false;
        ButtonLeaderName.interactable = false;
        PanelMode.SetActive(false);
        this.LoadLastButton.gameObject.SetActive(true);
        if (PlayerPrefs.HasKey("LastScenarioEditScenario"))
        {
            string s = PlayerPrefs.GetString("LastScenarioEditScenario");
            if (myFunctions.Functions.ScenarioFileExists(Types.ScenarioType.SingleScenario, s))
            {
                LoadLastButton.interactable = true;

            }
            else
            {
                LoadLastButton.interactable = false;
            }
        }
        else
        {
            LoadLastButton.interactable = false;
        }

        PanelModeSelect.SetActive(false);
        PanelVictory.gameObject.SetActive(false);
        this.PanelPropertiesDialog.gameObject.SetActive(false);

        this.PanelOkCancel.gameObject.SetActive(false);
        this.PanelLeaderNameDialog.gameObject.SetActive(false);
        PanelFortificationSelect.gameObject.SetActive(false);

        FatigueDisplay.SetOff();

        // setOn compares panels by identity, so the order of this list does not change which panel
        // is shown.
        aPanelList.Add(PanelGermanTanks);
        aPanelList.Add(PanelGermanAssaultGuns);
        aPanelList.Add(PanelGermanHalfTracks);
        aPanelList.Add(PanelGermanArmoredCars);
        aPanelList.Add(PanelGermanTrucks);
        aPanelList.Add(PanelGermanGuns);
        aPanelList.Add(PanelGermanSquad);
        aPanelList.Add(PanelGermanLeader);
        aPanelList.Add(PanelGermanSW);

        aPanelList.Add(PanelRussianTanks);
        aPanelList.Add(PanelRussianAssaultGuns);
        aPanelList.Add(PanelRussianHalfTracks);
        aPanelList.Add(PanelRussianArmoredCars);
        aPanelList.Add(PanelRussianTrucks);
        aPanelList.Add(PanelRussianGuns);
        aPanelList.Add(PanelRussianSquad);
        aPanelList.Add(PanelRussianLeader);
        aPanelList.Add(PanelRussianSW);

        aPanelList.Add(PanelAmericanTanks);
        aPanelList.Add(PanelAmericanAssaultGuns);
        aPanelList.Add(PanelAmericanHalfTracks);
        aPanelList.Add(PanelAmericanArmoredCars);
        aPanelList.Add(PanelAmericanTrucks);
        aPanelList.Add(PanelAmericanGuns);
        aPanelList.Add(PanelAmericanSquad);
        aPanelList.Add(PanelAmericanLeader);
        aPanelList.Add(PanelAmericanSW);

    }

    /// <summary>
    /// Applies SetToFirstToggleOn to each of the 27 content lists, nation by nation.
    /// </summary>
    void SetToFirstToggleOnAll()
    {
        SetToFirstToggleOn(ContentGermanTanks);
        SetToFirstToggleOn(ContentGermanAssaultGuns);
        SetToFirstToggleOn(ContentGermanHalfTracks);
        SetToFirstToggleOn(ContentGermanArmoredCars);
        SetToFirstToggleOn(ContentGermanTrucks);
        SetToFirstToggleOn(ContentGermanGuns);
        SetToFirstToggleOn(ContentGermanSquads);
        SetToFirstToggleOn(ContentGermanLeader);
        SetToFirstToggleOn(ContentGermanSW);

        SetToFirstToggleOn(ContentRussianTanks);
        SetToFirstToggleOn(ContentRussianAssaultGuns);
        SetToFirstToggleOn(ContentRussianHalfTracks);
        SetToFirstToggleOn(ContentRussianArmoredCars);
        SetToFirstToggleOn(ContentRussianTrucks);
        SetToFirstToggleOn(ContentRussianGuns);
        SetToFirstToggleOn(ContentRussianSquads);
        SetToFirstToggleOn(ContentRussianLeader);
        SetToFirstToggleOn(ContentRussianSW);

        SetToFirstToggleOn(ContentAmericanTanks);
        SetToFirstToggleOn(ContentAmericanAssaultGuns);
        SetToFirstToggleOn(ContentAmericanHalfTracks);
        SetToFirstToggleOn(ContentAmericanArmoredCars);
        SetToFirstToggleOn(ContentAmericanTrucks);
        SetToFirstToggleOn(ContentAmericanGuns);
        SetToFirstToggleOn(ContentAmericanSquads);
        SetToFirstToggleOn(ContentAmericanLeader);
        SetToFirstToggleOn(ContentAmericanSW);
    }

    /// <summary>
    /// Finds the toggle components below k and turns on the first one whose GameObject is itself
    /// active. When none qualifies, no selection changes.
    /// </summary>
    static void SetToFirstToggleOn(Transform k)
    {
        UnitScrollContentToggle[] SCTarray = k.GetComponentsInChildren<UnitScrollContentToggle>();
        foreach (var a in SCTarray)
        {
            if (a.gameObject.activeSelf)
            {
                a.SetOn();
                break;
            }
        }
    }

    /// <summary>
    /// Builds every unit toggle from the loader's prefab and value lists, sorts the vehicles, and
    /// files each toggle under its nation/type content with the matching toggle group. It also
    /// initialises the sub-panels and collects translations. m_bInit is set only at the very end.
    /// </summary>
    public void Init(WorldScenarioEdit _worldScenarioEdit)
    {
        worldScenarioEdit = _worldScenarioEdit;
        // A missing editor is only logged here.
        if (!worldScenarioEdit)
        {
            UnityEngine.Debug.Log("worldScenarioEdit null");
        }
        // The editor always starts in Units mode.
        worldScenarioEdit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.Units;

        // With null, setOn hides every panel in aPanelList and shows none.
        setOn(null);

        // Passing true also finds hint buttons on inactive GameObjects, so hints inside hidden
        // panels get their owner too.
        HintButton[] aHintButton = GetComponentsInChildren<HintButton>(true);
        foreach (var hb in aHintButton)
        {
            hb.Init(this);
        }


        this.PanelEnemyUnits.Init(worldScenarioEdit.World, false, false, HexInfoSprtes);
        this.PanelUnits.Init(worldScenarioEdit.World, false, true, HexInfoSprtes);
        this.PanelReinforcements.Init(worldScenarioEdit);


        this.PanelLoadScenarioDialog.gameObject.SetActive(false);
        this.PanelSaveScenarioDialog.gameObject.SetActive(false);
        this.PanelNewScenarioDialog.gameObject.SetActive(false);
        this.PanelSelectMapDialog.gameObject.SetActive(false);
        this.PanelSetScenarioDescriptionDialog.gameObject.SetActive(false);
        this.PanelSetDateDialog.gameObject.SetActive(false);
        this.PanelSetTutorialDescription.gameObject.SetActive(false);
        this.PanelSetUpdateNote.gameObject.SetActive(false);

        // Tank and target prefabs both become vehicle toggles, and null prefab slots are skipped.
        // nCompare is copied from NumberInList before the list is sorted.
        foreach (var p in worldScenarioEdit.ScenarioLoader.aTankPrefabs)
        {
            if (p != null)
            {
                UnitScrollContentToggle sct = Instantiate(VehicleScrollContentTogglePrefab);
                sct.Init(_worldScenarioEdit, p);
                sct.nCompare = sct.pEditTank.vehicleValuesInput.NumberInList;
                aVehicleScrollContentToggle.Add(sct);
            }
        }
        foreach (var p in worldScenarioEdit.ScenarioLoader.aTargetPrefabs)
        {
            if (p != null)
            {
                UnitScrollContentToggle sct = Instantiate(VehicleScrollContentTogglePrefab);
                sct.Init(_worldScenarioEdit, p);
                sct.nCompare = sct.pEditTank.vehicleValuesInput.NumberInList;
                aVehicleScrollContentToggle.Add(sct);
            }
        }

        // Sort followed by Reverse leaves the list in descending order of the toggle's own
        // comparison. Because SetParent appends children, the same order becomes the sibling order
        // inside each content list.
        aVehicleScrollContentToggle.Sort();
        aVehicleScrollContentToggle.Reverse();

        // Vehicles go to the content and group for their nationality and garage type. A vehicle
        // whose nationality or type has no case here is not reparented.
        foreach (var sct in aVehicleScrollContentToggle)
        {
            switch (sct.Nationality)
            {
                case Types.Nationality.German:
                    switch (sct.GarageUnitMode)
                    {
                        case Types.GarageUnitMode.Tank:
                            sct.transform.SetParent(ContentGermanTanks, false);
                            sct.toggleGroup = ToggleGroupGermanTanks;
                            break;
                        case Types.GarageUnitMode.ArmoredCar:
                            sct.transform.SetParent(ContentGermanArmoredCars, false);
                            sct.toggleGroup = ToggleGroupGermanArmoredCars;
                            break;
                        case Types.GarageUnitMode.AssaultGun:
                            sct.transform.SetParent(ContentGermanAssaultGuns, false);
                            sct.toggleGroup = ToggleGroupGermanAssaultGuns;
                            break;
                        case Types.GarageUnitMode.HalfTrack:
                            sct.transform.SetParent(ContentGermanHalfTracks, false);
                            sct.toggleGroup = ToggleGroupGermanHalfTracks;
                            break;
                        case Types.GarageUnitMode.Truck:
                            sct.transform.SetParent(ContentGermanTrucks, false);
                            sct.toggleGroup = ToggleGroupGermanTrucks;
                            break;
                        case Types.GarageUnitMode.Gun:
                            sct.transform.SetParent(ContentGermanGuns, false);
                            sct.toggleGroup = ToggleGroupGermanGuns;
                            break;
                    }
                    break;
                case Types.Nationality.Russian:
                    switch (sct.GarageUnitMode)
                    {
                        case Types.GarageUnitMode.Tank:
                            sct.transform.SetParent(ContentRussianTanks, false);
                            sct.toggleGroup = ToggleGroupRussianTanks;
                            break;
                        case Types.GarageUnitMode.ArmoredCar:
                            sct.transform.SetParent(ContentRussianArmoredCars, false);
                            sct.toggleGroup = ToggleGroupRussianArmoredCars;
                            break;
                        case Types.GarageUnitMode.AssaultGun:
                            sct.transform.SetParent(ContentRussianAssaultGuns, false);
                            sct.toggleGroup = ToggleGroupRussianAssaultGuns;
                            break;
                        case Types.GarageUnitMode.HalfTrack:
                            sct.transform.SetParent(ContentRussianHalfTracks, false);
                            sct.toggleGroup = ToggleGroupRussianHalfTracks;
                            break;
                        case Types.GarageUnitMode.Truck:
                            sct.transform.SetParent(ContentRussianTrucks, false);
                            sct.toggleGroup = ToggleGroupRussianTrucks;
                            break;
                        case Types.GarageUnitMode.Gun:
                            sct.transform.SetParent(ContentRussianGuns, false);
                            sct.toggleGroup = ToggleGroupRussianGuns;
                            break;
                    }
                    break;
                case Types.Nationality.American:
                    switch (sct.GarageUnitMode)
                    {
                        case Types.GarageUnitMode.Tank:
                            sct.transform.SetParent(ContentAmericanTanks, false);
                            sct.toggleGroup = ToggleGroupAmericanTanks;
                            break;
                        case Types.GarageUnitMode.ArmoredCar:
                            sct.transform.SetParent(ContentAmericanArmoredCars, false);
                            sct.toggleGroup = ToggleGroupAmericanArmoredCars;
                            break;
                        case Types.GarageUnitMode.AssaultGun:
                            sct.transform.SetParent(ContentAmericanAssaultGuns, false);
                            sct.toggleGroup = ToggleGroupAmericanAssaultGuns;
                            break;
                        case Types.GarageUnitMode.HalfTrack:
                            sct.transform.SetParent(ContentAmericanHalfTracks, false);
                            sct.toggleGroup = ToggleGroupAmericanHalfTracks;
                            break;
                        case Types.GarageUnitMode.Truck:
                            sct.transform.SetParent(ContentAmericanTrucks, false);
                            sct.toggleGroup = ToggleGroupAmericanTrucks;
                            break;
                        case Types.GarageUnitMode.Gun:
                            sct.transform.SetParent(ContentAmericanGuns, false);
                            sct.toggleGroup = ToggleGroupAmericanGuns;
                            break;
                    }
                    break;
            }
        }

        // German infantry entries go under Leader when the prefab is a leader, hero or sniper, and
        // under Squads otherwise. The Russian and American loops apply the same rule.
        foreach (var vi in worldScenarioEdit.ScenarioLoader.aGermanInfantryValuesInput)
        {
            UnitScrollContentToggle sct = Instantiate(InfantryScrollContentTogglePrefab);
            pInfantry p = worldScenarioEdit.ScenarioLoader.GetInfantryPrefab(vi, Types.Nationality.German);
            sct.Init(_worldScenarioEdit, p, vi);
            aInfantryScrollContentToggle.Add(sct);
            if (p.bIsLeader || p.bIsHero || p.bIsSniper)
            {
                sct.transform.SetParent(ContentGermanLeader, false);
                sct.toggleGroup = ToggleGroupGermanLeader;
            }
            else
            {
                sct.transform.SetParent(ContentGermanSquads, false);
                sct.toggleGroup = ToggleGroupGermanSquads;
            }

        }
        foreach (var vi in worldScenarioEdit.ScenarioLoader.aRussianInfantryValuesInput)
        {
            UnitScrollContentToggle sct = Instantiate(InfantryScrollContentTogglePrefab);
            pInfantry p = worldScenarioEdit.ScenarioLoader.GetInfantryPrefab(vi, Types.Nationality.Russian);
            sct.Init(_worldScenarioEdit, p, vi);
            aInfantryScrollContentToggle.Add(sct);
            if (p.bIsLeader || p.bIsHero || p.bIsSniper)
            {
                sct.transform.SetParent(ContentRussianLeader, false);
                sct.toggleGroup = ToggleGroupRussianLeader;
            }
            else
            {
                sct.transform.SetParent(ContentRussianSquads, false);
                sct.toggleGroup = ToggleGroupRussianSquads;
            }
        }
        foreach (var vi in worldScenarioEdit.ScenarioLoader.aAmericanInfantryValuesInput)
        {
            UnitScrollContentToggle sct = Instantiate(InfantryScrollContentTogglePrefab);
            pInfantry p = worldScenarioEdit.ScenarioLoader.GetInfantryPrefab(vi, Types.Nationality.American);
            // American entries whose prefab lookup returns null are not initialised or added to
            // the list.
            if (p != null)
            {
                sct.Init(_worldScenarioEdit, p, vi);
                aInfantryScrollContentToggle.Add(sct);
                if (p.bIsLeader || p.bIsHero || p.bIsSniper)
                {
                    sct.transform.SetParent(ContentAmericanLeader, false);
                    sct.toggleGroup = ToggleGroupAmericanLeader;
                }
                else
                {
                    sct.transform.SetParent(ContentAmericanSquads, false);
                    sct.toggleGroup = ToggleGroupAmericanSquads;
                }
            }



        }

        // Radios are left out of all three small-weapon lists, as are entries whose prefab lookup
        // returns null.
        foreach (var vi in worldScenarioEdit.ScenarioLoader.aAmericanSmallWeaponValuesInputPrefab)
        {
            UnitScrollContentToggle sct = Instantiate(SmallWeaponScrollContentTogglePrefab);
            if (!vi.bIsRadio)
            {
                pSmallWeapon p = worldScenarioEdit.ScenarioLoader.GetSmallWeaponPrefab(vi);
                if (p != null)
                {
                    sct.Init(_worldScenarioEdit, p, vi);
                    aInfantryScrollContentToggle.Add(sct);
                    sct.transform.SetParent(ContentAmericanSW, false);
                    sct.toggleGroup = ToggleGroupAmericanSW;

                }
            }
        }

        foreach (var vi in worldScenarioEdit.ScenarioLoader.aRussianSmallWeaponValuesInputPrefab)
        {
            UnitScrollContentToggle sct = Instantiate(SmallWeaponScrollContentTogglePrefab);


            pSmallWeapon p = worldScenarioEdit.ScenarioLoader.GetSmallWeaponPrefab(vi);
            if (!vi.bIsRadio && p != null)
            {
                sct.Init(_worldScenarioEdit, p, vi);
                aInfantryScrollContentToggle.Add(sct);
                sct.transform.SetParent(ContentRussianSW, false);
                sct.toggleGroup = ToggleGroupRussianSW;
            }
        }

        foreach (var vi in worldScenarioEdit.ScenarioLoader.aGermanSmallWeaponValuesInputPrefab)
        {
            if (!vi.bIsRadio)
            {
                UnitScrollContentToggle sct = Instantiate(SmallWeaponScrollContentTogglePrefab);

                pSmallWeapon p = worldScenarioEdit.ScenarioLoader.GetSmallWeaponPrefab(vi);
                if (p != null)
                {
                    sct.Init(_worldScenarioEdit, p, vi);
                    aInfantryScrollContentToggle.Add(sct);
                    sct.transform.SetParent(ContentGermanSW, false);
                    sct.toggleGroup = ToggleGroupGermanSW;
                }
            }
        }


        // Translations are collected after all lists are built. m_bInit is set last, so no toggle
        // handler can run against half-built lists.
        Gather();
        m_bInit = true;
    }

    /// <summary>
    /// Passes the scenario year to every small-weapon entry. Infantry entries, which have no
    /// pEditSmallWeapon, are skipped.
    /// </summary>
    public void SetSmallWeaponYears(int nYear)
    {
        foreach (var vi in aInfantryScrollContentToggle)
        {
            if (vi.pEditSmallWeapon != null)
            {
                vi.pEditSmallWeapon.SetScenarioYear(nYear);
            }
        }
    }

    /// <summary>
    /// Collects translatable texts from the editor's panels and dialogs into the world's
    /// Localization. When EndOFGather returns true and a language was saved in PlayerPrefs, that
    /// language is applied at once. The saved integer is cast directly to Types.Language.
    /// </summary>
    public void Gather()
    {
        World world = worldScenarioEdit.World;
        this.Localization = world.Localization;

        GatherScenarioEdit(worldScenarioEdit.World);


        this.Localization.Gather(this.PanelSaveExit);
        this.Localization.Gather(this.PanelModeSelect);
        this.Localization.Gather(this.PanelVictory);
        this.Localization.Gather(this.PanelSpecial);
        this.Localization.Gather(this.PanelType);

        this.PanelReinforcements.Gather(this.Localization);

        this.Localization.Gather(this.PanelOkCancel.gameObject);
        this.PanelPropertiesDialog.Gather(this.Localization);


        this.PanelNewScenarioDialog.Gather(this.Localization);
        this.PanelSetDateDialog.Gather(this.Localization);

        this.PanelSelectMapDialog.Gather(this.Localization);
        this.PanelLoadScenarioDialog.Gather(this.Localization);

        this.Localization.Gather(this.PanelSaveScenarioDialog.gameObject);
        this.PanelSetScenarioDescriptionDialog.Gather(this.Localization);
        this.PanelLeaderNameDialog.Gather(this.Localization);

        this.PanelSetUpdateNote.Gather(this.Localization);



        this.PanelOkCancel.Gather(this.Localization);

        if (this.Localization.EndOFGather())
        {
            if (PlayerPrefs.HasKey("Language"))
            {
                Types.Language _Language = (Types.Language)PlayerPrefs.GetInt("Language");
                this.Localization.Process(_Language);
            }
        }

    }
    /// <summary>
    /// Does nothing if the translation panel is already open. It opens only when the selected
    /// language is not English, and otherwise shows a hint asking the user to change the language.
    /// </summary>
    public void ShowTranslateDialog()
    {
        if (this.PanelTranslate.gameObject.activeSelf)
        {
            return;
        }

        if (this.Localization.SelectedLanguage != Types.Language.EN)
        {
            this.PanelTranslate.gameObject.SetActive(true);

            this.PanelTranslate.Init(this.Localization, this.worldScenarioEdit.StrategyCam);
        }
        else
        {
            this.PanelHint.Init("Translation", " you need set the Language in options to be not English ");
        }
    }


    /// <summary>
    /// Adds one AI gun entry. SetupHex is its key: Remove_GunAi_InGUI looks it up by this hex, and
    /// SwitchPanelSpecial passes it to Show_All_AI_Gun_Location.
    /// </summary>
    public void Add_GunAi_InGUI(pTank pGun, Hex SetupHex)
    {
        UnitScrollContentToggle sct = Instantiate(VehicleScrollContentTogglePrefab);
        sct.Init(this.worldScenarioEdit, pGun);
        sct.AI_Gun_Or_HIP_OriginalHex = SetupHex;
        sct.transform.SetParent(ContentAIGuns, false);
        sct.toggleGroup = ToggleGroupAIGuns;

        aAI_Gun_ScrollContentToggle.Add(sct);
    }

    /// <summary>
    /// Acts only for gun counters that belong to the computer player's fraction. It removes the
    /// first entry whose setup hex matches, and only logs if none does.
    /// </summary>
    public void Remove_GunAi_InGUI(Hex SetupHex, Counter Gun)
    {
        if (Gun.bIsGun)
        if(Gun.Fraction == this.worldScenarioEdit.ScenarioLoader.CPUFraction)
            { 
            UnitScrollContentToggle sc = null;
            foreach (var a in aAI_Gun_ScrollContentToggle)
            {
                if (a.AI_Gun_Or_HIP_OriginalHex == SetupHex)
                {
                    sc = a;
                    break;
                }
            }
            if (sc != null)
            {
                aAI_Gun_ScrollContentToggle.Remove(sc);
                // Destroy takes effect at the end of the frame. Detaching first takes the entry
                // out of the layout at once, so the content list does not show it for the rest of
                // the frame.
                sc.gameObject.transform.SetParent(null, true);
                GameObject.Destroy(sc.gameObject);
            }
            else
            {
                UnityEngine.Debug.Log("Udelete not found");
            }
        }

    }



    /// <summary>
    /// Makes a hidden-infantry entry from the first friendly infantry counter of fraction f in
    /// SetupHex. It returns the new entry, or null when the hex has no such infantry.
    /// </summary>
    public UnitScrollContentToggle Add_Ai_HIP_InGUI(Hex SetupHex, Types.Fraction f)
    {
        List<Counter> aInfInf = SetupHex.aFriendlyInfantry(f);
        if (aInfInf.Count > 0)
        {

            Counter inf = aInfInf[0];
            if (inf != null)
            {
                UnitScrollContentToggle sct = Instantiate(InfantryScrollContentTogglePrefab);
                sct.Init(this.worldScenarioEdit, inf);
                sct.AI_Gun_Or_HIP_OriginalHex = SetupHex;
                sct.transform.SetParent(ContentAI_HIP, false);
                sct.toggleGroup = ToggleGroupAI_HIP;

                aAI_HIP_ScrollContentToggle.Add(sct);

                return sct;
            }
        }
        return null;
    }
    /// <summary>
    /// Turns on every entry whose setup hex is SetupHex. An unknown hex changes nothing.
    /// </summary>
    public void Activate_Ai_HIP_InGUI(Hex SetupHex)
    {
        foreach (var a in aAI_HIP_ScrollContentToggle)
        {
            if (a.AI_Gun_Or_HIP_OriginalHex == SetupHex)
            {
                a.theToggle.isOn = true;
            }
        }
    }
    /// <summary>
    /// Removes the first hidden-infantry entry for SetupHex and only logs if none exists. Unlike
    /// the gun version, the entry is not detached before Destroy.
    /// </summary>
    public void Remove_Ai_HIP_InGUI(Hex SetupHex)
    {


        UnitScrollContentToggle sc = null;
        foreach (var a in aAI_HIP_ScrollContentToggle)
        {
            if (a.AI_Gun_Or_HIP_OriginalHex == SetupHex)
            {
                sc = a;
                break;
            }
        }
        if (sc != null)
        {
            aAI_HIP_ScrollContentToggle.Remove(sc);
            GameObject.Destroy(sc.gameObject);
        }
        else
        {
            UnityEngine.Debug.Log("Udelete not found");
        }


    }

    /// <summary>
    /// Upload and update open the same note dialog. Init gets false here and true in
    /// UpdateScenario.
    /// </summary>
    public void UploadScenario()
    {
        PanelReinforcements.Hide();
        PanelSetUpdateNote.gameObject.SetActive(true);
        PanelSetUpdateNote.Init(this.worldScenarioEdit, false);
    }
    public void UpdateScenario()
    {
        PanelReinforcements.Hide();


        PanelSetUpdateNote.gameObject.SetActive(true);
        PanelSetUpdateNote.Init(this.worldScenarioEdit, true);
    }

    public void NewScenario()
    {
        PanelNewScenarioDialog.gameObject.SetActive(true);
        PanelNewScenarioDialog.Init(this);
    }

    /// <summary>
    /// The dialog starts from the current scenario file name.
    /// </summary>
    public void SaveScenarioAs()
    {
        PanelSaveScenarioDialog.gameObject.SetActive(true);
        PanelSaveScenarioDialog.Init(this.worldScenarioEdit, this.worldScenarioEdit.ScenarioLoader.sScenarioFileName);
        PanelReinforcements.Hide();
    }
    public void SaveScenario()
    {
        PanelReinforcements.Hide();
        this.worldScenarioEdit.StartSaveScenario();
    }

    public void LoadScenario()
    {
        PanelReinforcements.Hide();
        PanelLoadScenarioDialog.gameObject.SetActive(true);
        PanelLoadScenarioDialog.Init(this.worldScenarioEdit);
    }
    /// <summary>
    /// Looks for the stored name as a single scenario, then a test scenario, then a campaign
    /// scenario, and loads the first one found. With no stored key or no matching file, nothing
    /// happens.
    /// </summary>
    public void LoadLastScenario()
    {


        string s = "";
        if (PlayerPrefs.HasKey("LastScenarioEditScenario"))
        {
            s = PlayerPrefs.GetString("LastScenarioEditScenario");
            if (myFunctions.Functions.ScenarioFileExists(Types.ScenarioType.SingleScenario, s))
            {
                this.worldScenarioEdit.StartLoadingTheScenario(s, Types.ScenarioTypeToLoad.SingleScenario);
                return;
            }
            if (myFunctions.Functions.ScenarioFileExists(Types.ScenarioType.TestScenario, s))
            {
                this.worldScenarioEdit.StartLoadingTheScenario(s, Types.ScenarioTypeToLoad.TestScenario);
                return;
            }
            if (myFunctions.Functions.ScenarioFileExists(Types.ScenarioType.CampaignScenario, s))
            {
                this.worldScenarioEdit.StartLoadingTheScenario(s, Types.ScenarioTypeToLoad.CampaignScenario);
                return;
            }

        }
    }

    /// <summary>
    /// Tells the editor to exit before starting the asynchronous load of the loading scene.
    /// </summary>
    public void Exit()
    {
        this.worldScenarioEdit.Exit();
        PanelReinforcements.Hide();

        SceneManager.LoadSceneAsync("LoadingScene");
    }



    /// <summary>
    /// Shows g and hides every other panel in aPanelList. A null g hides all of them. If the shown
    /// panel has a toggle group with a selection and the current type is not SW, the group's first
    /// active toggle is set off and on again, so its selection is applied once more for the panel
    /// just shown.
    /// </summary>
    void setOn(GameObject g)
    {
        GameObject Group = null;
        foreach (var k in aPanelList)
        {
            if (k != g)
            {
                k.SetActive(false);


            }
            else
            {
                k.SetActive(true);
                Group = k;
            }
        }

        if (Group != null && garageUnitMode != Types.GarageUnitMode.SW)
        {
            ToggleGroup tg = Group.GetComponent<ToggleGroup>();
            if (tg != null)
            {
                bool b = tg.AnyTogglesOn();
                if (b)
                {
                    Toggle t = tg.GetFirstActiveToggle();
                    if (t != null)
                    {
                        t.isOn = false;
                        t.isOn = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each handler below ignores calls before Init finishes and acts only when its own toggle
    /// turns on. The off-event sent to the previously selected toggle therefore does nothing.
    /// </summary>
    public void ToggleUnits()
    {

        if (!m_bInit) { return; }
        if (mToggleUnits.isOn)
        {
            this.worldScenarioEdit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.Units;
            SwitchPanelSpecial();
        }
    }
    public void ToggleVictory()
    {
        if (!m_bInit) { return; }
        if (mToggleVictory.isOn)
        {
            this.worldScenarioEdit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.Victory;

            // In break-through scenarios the exit-percentage text is recomputed on entering
            // victory mode, because the number of exiting counters may have changed since it was
            // last shown.
            if (this.worldScenarioEdit.ScenarioLoader.nFightForVictoryMode == Types.FightForVictoryMode.BreakThrough)
            {
                SliderPercentToExitChanged();
            }

            SwitchPanelSpecial();
        }
    }
    public void ToggleSpecial()
    {
        if (!m_bInit) { return; }
        if (mToggleSpecial.isOn)
        {
            this.worldScenarioEdit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.Special;

            SwitchPanelSpecial();
        }
    }


    public void ToggleAIGunSetup()
    {
        if (!m_bInit) { return; }
        if (mToggleAIGunSetup.isOn)
        {
            this.worldScenarioEdit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.AIGunSetup;

            SwitchPanelSpecial();
        }
    }

    public void ToggleHIP_InfantrySetup()
    {
        if (!m_bInit) { return; }
        if (mToggleAI_HIP_Setup.isOn)
        {
            this.worldScenarioEdit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.AI_HIP_InfantrySetup;

            SwitchPanelSpecial();
        }
    }
    public void ToggleReinforecements()
    {
        if (!m_bInit) { return; }
        if (mToggleReinforcemen.isOn)
        {
            this.worldScenarioEdit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.Reinforecements;
            SwitchPanelSpecial();
        }


    }

    /// <summary>
    /// All three exit-arrow handlers set the same ExitArrow mode. None of them stores which nation
    /// was chosen.
    /// </summary>
    public void ToggleExitArrowAmericans()
    {
        if (!m_bInit) { return; }
        if (mToggleExitArrowAmericans.isOn)
        {
            this.worldScenarioEdit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.ExitArrow;
            SwitchPanelSpecial();
        }
    }
    public void ToggleExitArrowGermans()
    {
        if (!m_bInit) { return; }
        if (mToggleExitArrowGermans.isOn)
        {
            this.worldScenarioEdit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.ExitArrow;
            SwitchPanelSpecial();
        }
    }
    public void ToggleExitArrowRussians()
    {
        if (!m_bInit) { return; }
        if (mToggleExitArrowRussians.isOn)
        {
            this.worldScenarioEdit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.ExitArrow;
            SwitchPanelSpecial();
        }
    }


    public void ToggleBomb()
    {
        if (!m_bInit) { return; }
        if (mToggleBomb.isOn)
        {
            this.worldScenarioEdit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.Bomb;
            SwitchPanelSpecial();
        }
    }
    public void ToggleFire()
    {
        if (!m_bInit) { return; }
        if (mToggleFire.isOn)
        {
            this.worldScenarioEdit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.Fire;
            SwitchPanelSpecial();
        }
    }
    public void ToggleBlaze()
    {
        if (!m_bInit) { return; }
        if (mToggleBlaze.isOn)
        {
            this.worldScenarioEdit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.Blaze;
            SwitchPanelSpecial();
        }
    }
    public void ToggleSchuerzen()
    {
        if (!m_bInit) { return; }
        if (mToggleSchuerzen.isOn)
        {
            this.worldScenarioEdit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.Schuerzen;
            SwitchPanelSpecial();
        }
    }
    public void ToggleBroken()
    {
        if (!m_bInit) { return; }
        if (mToggleBroken.isOn)
        {
            this.worldScenarioEdit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.Broken;
            SwitchPanelSpecial();
        }

    }
    public void ToggleImmobilized()
    {
        if (!m_bInit) { return; }
        if (mToggleImmobilized.isOn)
        {
            this.worldScenarioEdit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.Immobilized;
            SwitchPanelSpecial();
        }
    }


    public void ToggleFanatic()
    {
        if (!m_bInit) { return; }
        if (mToggleFanatic.isOn)
        {
            this.worldScenarioEdit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.Fanatic;
            SwitchPanelSpecial();
        }
    }

    public void ToggleUnManGun()
    {
        if (!m_bInit) { return; }
        if (mToggleUnManGun.isOn)
        {
            this.worldScenarioEdit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.UnManGun;
            SwitchPanelSpecial();
        }
    }


    /// <summary>
    /// Nation toggles change only the nation. The current unit type and edit mode are kept.
    /// </summary>
    public void ToggleGerman()
    {
        if (!m_bInit) { return; }
        if (mToggleGerman.isOn)
        {

            EditScenarioNationMode = Types.EditScenarioNationMode.German;
            SwitchPanelUnits();
        }
    }
    public void ToggleRussian()
    {
        if (!m_bInit) { return; }
        if (mToggleRussian.isOn)
        {

            EditScenarioNationMode = Types.EditScenarioNationMode.Russian;
            SwitchPanelUnits();
        }
    }
    public void ToggleAmerican()
    {
        if (!m_bInit) { return; }
        if (mToggleAmerican.isOn)
        {
            EditScenarioNationMode = Types.EditScenarioNationMode.American;
            SwitchPanelUnits();
        }
    }

    /// <summary>
    /// Unit-type toggles return to Units mode and go through SwitchPanelUnits, not
    /// SwitchPanelSpecial, so they do not touch the victory or special panels themselves.
    /// </summary>
    public void ToggleTank()
    {
        if (!m_bInit) { return; }
        if (mToggleTank.isOn)
        {
            this.worldScenarioEdit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.Units;

            garageUnitMode = Types.GarageUnitMode.Tank;

            SwitchPanelUnits();

        }
    }
    public void ToggleAssaultGun()
    {
        if (!m_bInit) { return; }
        if (mToggleAssaultgun.isOn)
        {
            this.worldScenarioEdit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.Units;

            garageUnitMode = Types.GarageUnitMode.AssaultGun;

            SwitchPanelUnits();

        }
    }
    public void ToggleArmoredCar()
    {
        if (!m_bInit) { return; }
        if (mToggleArmoredCar.isOn)
        {
            this.worldScenarioEdit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.Units;

            garageUnitMode = Types.GarageUnitMode.ArmoredCar;

            SwitchPanelUnits();

        }
    }
    public void ToggleHalfTrack()
    {
        if (!m_bInit) { return; }
        if (mToggleHalftrack.isOn)
        {
            this.worldScenarioEdit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.Units;

            garageUnitMode = Types.GarageUnitMode.HalfTrack;

            SwitchPanelUnits();

        }
    }
    public void ToggleTruck()
    {
        if (!m_bInit) { return; }
        if (mToggleTruck.isOn)
        {
            this.worldScenarioEdit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.Units;

            garageUnitMode = Types.GarageUnitMode.Truck;

            SwitchPanelUnits();

        }
    }
    public void ToggleGun()
    {
        if (!m_bInit) { return; }
        if (mToggleGun.isOn)
        {
            this.worldScenarioEdit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.Units;

            garageUnitMode = Types.GarageUnitMode.Gun;

            SwitchPanelUnits();

        }
    }
    /// <summary>
    /// Small weapons use the SmallWeapons mode instead of Units, which SwitchPanelSpecial treats as
    /// a mode with no panels of its own.
    /// </summary>
    public void ToggleSW()
    {
        if (!m_bInit) { return; }
        if (mToggleSW.isOn)
        {
            this.worldScenarioEdit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.SmallWeapons;

            garageUnitMode = Types.GarageUnitMode.SW;

            SwitchPanelUnits();
        }
    }

    public void ToggleSquad()
    {
        if (!m_bInit) { return; }
        if (mToggleSquads.isOn)
        {
            this.worldScenarioEdit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.Units;

            garageUnitMode = Types.GarageUnitMode.Squad;

            SwitchPanelUnits();

        }
    }
    public void ToggleLeader()
    {
        if (!m_bInit) { return; }
        if (mToggleLeader.isOn)
        {
            this.worldScenarioEdit.EditScenarioUnitSpecialMode = Types.EditScenarioUnitSpecialMode.Units;

            garageUnitMode = Types.GarageUnitMode.Leader;

            SwitchPanelUnits();

        }
    }

    /// <summary>
    /// Returns the translated hint for marker and setup modes. Any other mode returns an empty
    /// string. Each English text is the lookup key, so it must match the one collected in
    /// GatherScenarioEdit character for character, including the typographic apostrophe in the gun
    /// hint.
    /// </summary>
    public string GetHintText(Types.EditScenarioUnitSpecialMode _editScenarioUnitSpecialMode)
    {
        string sRet = "";

        World w = this.worldScenarioEdit.World;
        switch (_editScenarioUnitSpecialMode)
        {
            case Types.EditScenarioUnitSpecialMode.Reinforecements:
                sRet = this.Localization.Translate(w.gameObject, Types.Translation_Type.Label_Text, "Reinforcement Hex: Set entry hexes for reinforcements for either side");
                break;
            case Types.EditScenarioUnitSpecialMode.AIGunSetup:
                sRet = this.Localization.Translate(w.gameObject, Types.Translation_Type.Label_Text, "Variable Gun: Set multiple positions for AI defender’s gun at scenario start");
                break;
            case Types.EditScenarioUnitSpecialMode.AI_HIP_InfantrySetup:
                sRet = this.Localization.Translate(w.gameObject, Types.Translation_Type.Label_Text, "Hidden Unit: Hides AI Defender units at scenario start");
                break;
            case Types.EditScenarioUnitSpecialMode.Fire:
                sRet = this.Localization.Translate(w.gameObject, Types.Translation_Type.Label_Text, "Flame: Click on a hex and get a flame at scenario start");
                break;
            case Types.EditScenarioUnitSpecialMode.Blaze:
                sRet = this.Localization.Translate(w.gameObject, Types.Translation_Type.Label_Text, "Blaze: Click on a hex and get a blaze at scenario start");
                break;
            case Types.EditScenarioUnitSpecialMode.Broken:
                sRet = this.Localization.Translate(w.gameObject, Types.Translation_Type.Label_Text, "Broken: Set any infantry unit to start the scenario Broken");
                break;
            case Types.EditScenarioUnitSpecialMode.Immobilized:
                sRet = this.Localization.Translate(w.gameObject, Types.Translation_Type.Label_Text, "Immobilize a vehicle at scenario start");
                break;
            case Types.EditScenarioUnitSpecialMode.Fanatic:
                sRet = this.Localization.Translate(w.gameObject, Types.Translation_Type.Label_Text, "Infantry is fanatic at scenario start");
                break;

            case Types.EditScenarioUnitSpecialMode.Bomb:
                sRet = this.Localization.Translate(w.gameObject, Types.Translation_Type.Label_Text, "Bomb: Turn buildings and decorations into ruins");
                break;
            case Types.EditScenarioUnitSpecialMode.Schuerzen:
                sRet = this.Localization.Translate(w.gameObject, Types.Translation_Type.Label_Text, "Schurzen: Add or remove Schurzen (extra armor) to some vehicles");
                break;
        }

        return sRet;
    }

    public void ButtonPropertiesClick()
    {
        this.PanelPropertiesDialog.gameObject.SetActive(true);
        this.PanelPropertiesDialog.Init(this);
    }

    /// <summary>
    /// Sets the next victory-location placement to the allied side. SwitchPanelSpecial resets it to
    /// off on any mode change.
    /// </summary>
    public void ButtonAlliedVictoryLocationClick()
    {
        this.worldScenarioEdit.EditVictoryPointMode = Types.EditVictoryPointMode.Allied;
    }

    /// <summary>
    /// Same as the allied button, for the axis side.
    /// </summary>
    public void ButtonAxisVictoryLocationClick()
    {
        this.worldScenarioEdit.EditVictoryPointMode = Types.EditVictoryPointMode.Axis;

    }

    /// <summary>
    /// The slider value is truncated before it is multiplied. For example, a value of 8 gives 80
    /// points, and so would 8.6.
    /// </summary>
    public void SliderPointsChanged()
    {
        m_nVictoryPoints = (int)this.SliderPoints.value * 10;
        Text_Points.text = m_nVictoryPoints.ToString();
    }


    /// <summary>
    /// Stores the turn count in the loader and echoes it in the label.
    /// </summary>
    public void SliderTurnsToExitChanged()
    {
        this.worldScenarioEdit.ScenarioLoader.nTurnsToExit = (int)(this.SliderTurnsToExit.value);
        this.TXT_TurnsToExit.text = this.worldScenarioEdit.ScenarioLoader.nTurnsToExit.ToString();

    }
    /// <summary>
    /// Stores the percentage and shows how many points it means for the current exit type. For
    /// example, 25 exiting counters at 40 % shows "25 x 40 % = 10 Points", and 7 counters at 50 %
    /// shows 3, because the fraction is truncated. With no counters only the percentage is shown.
    /// </summary>
    public void SliderPercentToExitChanged()
    {
        int n = (int)(this.SliderPercentToExit.value);

        int all = this.worldScenarioEdit.GetAllCountersOfExitingForce(this.worldScenarioEdit.ScenarioLoader.ExitVictoryPointType);
        this.worldScenarioEdit.ScenarioLoader.nPercentToExit = n;
        if (all == 0)
        {
            this.TXT_PercentToExit.text = n.ToString() + "%";
        }
        else
        {
            float ff = (float)all / 100 * n;
            this.TXT_PercentToExit.text = all.ToString() + " x " + n.ToString() + " % = " + ((int)ff).ToString() + " Points";
        }
    }
    /// <summary>
    /// Casts the slider value to the exit type and stores it before recomputing the percentage
    /// text, because the counter total depends on the type. Only the label for the chosen type
    /// stays enabled. A value outside the three cases leaves the labels as they are.
    /// </summary>
    public void SliderExitTypeChanged()
    {
        Types.ExitVictoryPointType type = (Types.ExitVictoryPointType)(int)(this.SliderExitType.value);
        this.worldScenarioEdit.ScenarioLoader.ExitVictoryPointType = type;
        SliderPercentToExitChanged();
        switch (type)
        {
            case Types.ExitVictoryPointType.all:
                this.TXT_Count_All.enabled = true;
                this.TXT_Count_Vehicles.enabled = false;
                this.TXT_Count_Infantry.enabled = false;
                break;
            case Types.ExitVictoryPointType.VehiclesOnly:
                this.TXT_Count_All.enabled = false;
                this.TXT_Count_Vehicles.enabled = true;
                this.TXT_Count_Infantry.enabled = false;
                break;
            case Types.ExitVictoryPointType.InfantryOnly:
                this.TXT_Count_All.enabled = false;
                this.TXT_Count_Vehicles.enabled = false;
                this.TXT_Count_Infantry.enabled = true;
                break;

        }

    }
    /// <summary>
    /// The label joins "x 1." with the stored integer. For example, 25 shows "x 1.25" and 5 shows
    /// "x 1.5".
    /// </summary>
    public void SliderPointsToWinChanged()
    {
        this.worldScenarioEdit.ScenarioLoader.nVictoryPointsToWin = (int)(this.SliderPointsToWin.value);
        string s = "x 1." + this.worldScenarioEdit.ScenarioLoader.nVictoryPointsToWin;
        Text_Points_To_Win.text = s;
    }

    /// <summary>
    /// Only a slider value of 1 turns CVP counting on. Any other value turns it off and shows the
    /// matching label.
    /// </summary>
    public void SliderCountCVPChanged()
    {
        if ((int)(this.SliderCountCVP.value) == 1)
        {
            this.worldScenarioEdit.ScenarioLoader.bCountCVP = true;
            Text_CountCVP.enabled = true;
            Text_NotCountCVP.enabled = false;
        }
        else
        {
            this.worldScenarioEdit.ScenarioLoader.bCountCVP = false;
            Text_CountCVP.enabled = false;
            Text_NotCountCVP.enabled = true;
        }

    }




    /// <summary>
    /// Enables the leader-name button only when an active, selected infantry element holds a leader
    /// counter. The first match ends the search, and with no match the button is disabled.
    /// </summary>
    public void CheckLeaderNameButton()
    {
        foreach (var a in PanelUnits.aInfantryUnitElement)
        {
            if (a.isActiveAndEnabled && a.bIsOn)
            {
                if (a.theCounter != null)
                {
                    if (a.theCounter.bIsLeader)
                    {
                        ButtonLeaderName.interactable = true;
                        return;
                    }
                }
            }
        }
        ButtonLeaderName.interactable = false;
    }

    /// <summary>
    /// Opens the name dialog for the first selected element holding a leader. Unlike
    /// CheckLeaderNameButton, it does not require the element to be active and enabled.
    /// </summary>
    public void ButtonLeaderNameClick()
    {
        foreach (var a in PanelUnits.aInfantryUnitElement)
        {
            if (a.bIsOn)
            {
                if (a.theCounter != null)
                {
                    if (a.theCounter.bIsLeader)
                    {
                        Counter c = a.theCounter;
                        PanelLeaderNameDialog.Init(this, c);
                        return;
                    }
                }
            }
        }

    }


    /// <summary>
    /// Registers the fixed texts used by the editor's dialogs and hints so they can be translated.
    /// </summary>
    public void GatherScenarioEdit(World world)
    {
        world.Localization.Gather(world.gameObject, "Immobilized", Types.Translation_Type.Label_Text);

        //dialog

        world.Localization.Gather(world.gameObject, "Ok", Types.Translation_Type.Label_Text);
        world.Localization.Gather(world.gameObject, "Cancel", Types.Translation_Type.Label_Text);
        world.Localization.Gather(world.gameObject, "Load", Types.Translation_Type.Label_Text);

        world.Localization.Gather(world.gameObject, "short", Types.Translation_Type.Label_Text);
        world.Localization.Gather(world.gameObject, "long", Types.Translation_Type.Label_Text);
        world.Localization.Gather(world.gameObject, "very long", Types.Translation_Type.Label_Text);
        world.Localization.Gather(world.gameObject, "Green", Types.Translation_Type.Label_Text);
        world.Localization.Gather(world.gameObject, "Regular", Types.Translation_Type.Label_Text);
        world.Localization.Gather(world.gameObject, "Veteran", Types.Translation_Type.Label_Text);
        world.Localization.Gather(world.gameObject, "Para", Types.Translation_Type.Label_Text);
        world.Localization.Gather(world.gameObject, "Elite", Types.Translation_Type.Label_Text);

        world.Localization.Gather(world.gameObject, "Crew", Types.Translation_Type.Label_Text);
        world.Localization.Gather(world.gameObject, "Sniper", Types.Translation_Type.Label_Text);
        world.Localization.Gather(world.gameObject, "Hero", Types.Translation_Type.Label_Text);
        world.Localization.Gather(world.gameObject, "Partisan", Types.Translation_Type.Label_Text);


        // The keys are built with Environment.NewLine, so the code that shows these questions must
        // build the text the same way for the translation to be found.
        world.Localization.Gather(world.gameObject, "Do you want to remove" + System.Environment.NewLine + "the reinforcement arrow?", Types.Translation_Type.Label_Text);
        world.Localization.Gather(world.gameObject, "Do you want to remove" + System.Environment.NewLine + "the reinforcement arrow " + System.Environment.NewLine + "and all its units?", Types.Translation_Type.Label_Text);
        world.Localization.Gather(world.gameObject, "Do you want to remove" + System.Environment.NewLine + "the exit arrow?", Types.Translation_Type.Label_Text);


        //hints
        world.Localization.Gather(world.gameObject, "Reinforcement Hex: Set entry hexes for reinforcements for either side", Types.Translation_Type.Label_Text);
        world.Localization.Gather(world.gameObject, "Variable Gun: Set multiple positions for AI defender’s gun at scenario start", Types.Translation_Type.Label_Text);
        world.Localization.Gather(world.gameObject, "Hidden Unit: Hides AI Defender units at scenario start", Types.Translation_Type.Label_Text);
        world.Localization.Gather(world.gameObject, "Immobilize a vehicle at scenario start", Types.Translation_Type.Label_Text);
        world.Localization.Gather(world.gameObject, "Infantry is fanatic at scenario start", Types.Translation_Type.Label_Text);
        world.Localization.Gather(world.gameObject, "Schurzen: Add or remove Schurzen (extra armor) to some vehicles", Types.Translation_Type.Label_Text);
        world.Localization.Gather(world.gameObject, "Flame: Click on a hex and get a flame at scenario start", Types.Translation_Type.Label_Text);
        world.Localization.Gather(world.gameObject, "Blaze: Click on a hex and get a blaze at scenario start", Types.Translation_Type.Label_Text);
        world.Localization.Gather(world.gameObject, "Broken: Set any infantry unit to start the scenario Broken", Types.Translation_Type.Label_Text);
        world.Localization.Gather(world.gameObject, "Bomb: Turn buildings and decorations into ruins", Types.Translation_Type.Label_Text);

    }


}
