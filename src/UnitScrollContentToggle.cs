/*
 * Drives one selectable entry in a scrollable unit list, standing for a vehicle, an infantry squad
 * or a small weapon, in one of three settings: the scenario editor, the main garage, or the
 * in-game units panel. Each Init overload stores what the entry stands for, finds the Toggle, the
 * Image and the child value display on this object, sets EditScenarioContentType and, in most
 * editor and garage cases, makes a hidden copy of the prefab that the display reads. ToggleClick
 * sends the entry to WorldScenarioEdit or PanelMainGarage, whichever an Init set. Show-only and
 * in-game inits make the toggle non-interactive and set bShowOnly so clicks are ignored. bInit
 * makes component lookup run once in several inits, and ToggleClick also raises it briefly while
 * forcing the toggle back on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using Steamworks;


/// <summary>
/// List entry that sorts by nCompare, with larger values first.
/// </summary>
public class UnitScrollContentToggle : MonoBehaviour, IComparable<UnitScrollContentToggle>
{

    /// <summary>
    /// CompareTo(UnitScrollContentToggle that)
    /// </summary>
    /// <param name="that"></param>
    /// <returns></returns>
    public int CompareTo(UnitScrollContentToggle that)
    {
        // The operands are swapped to give a descending order. For example, with this.nCompare 2
        // and that.nCompare 5, 5.CompareTo(2) returns 1, so this entry sorts after that one. A
        // null argument throws here.
        int result = that.nCompare.CompareTo(this.nCompare);

        return result;
    }

    /// <summary>
    /// Switches between two absolute positions saved in Awake. Calling it twice with the same flag
    /// gives the same result.
    /// </summary>
    public void ShiftPassengers(bool bDown)
    {
        // passengers display
        if (bDown)
        {
            RectTransform.anchoredPosition = vDown;
        }
        else
        {
            RectTransform.anchoredPosition = vStart;
        }
    }

    /// <summary>
    /// Awake runs when the component is created, before any Init, so vStart holds the layout
    /// position the entry had at that moment.
    /// </summary>
    private void Awake()
    {
        RectTransform = GetComponent<RectTransform>();
        vStart = RectTransform.anchoredPosition;
        vDown = vStart;
        // The lowered position is 25 units below the start. For example, (0, 10) becomes (0, -15).
        vDown.y = vDown.y - 25f;
    }

    /// <summary>
    /// Sort key read only by CompareTo. It is set from outside.
    /// </summary>
    [HideInInspector]
    public int nCompare;
    public pSmallWeapon pSmallWeaponPrefab { get { return m_pSmallWeaponPrefab; } }
    public pSmallWeapon pEditSmallWeapon { get { return m_pEditSmallWeapon; } }
    public SmallWeaponValuesInput SmallWeaponValuesInput { get { return m_SmallWeaponValuesInput; } }
    public Image SquadImage;
    RectTransform RectTransform;
    /// <summary>
    /// Kept false, so the Debug.Log calls it gates in ToggleClick, SetOn, SetOff and the show-only
    /// inits stay silent.
    /// </summary>
    bool bDebugScrollContent = false;
    public Image Background;





    /// <summary>
    /// Prefab passed to a small weapon Init. The copy made from it below is what the value display
    /// reads.
    /// </summary>
    pSmallWeapon m_pSmallWeaponPrefab;
    pSmallWeapon m_pEditSmallWeapon;
    SmallWeaponValuesInput m_SmallWeaponValuesInput;


    public pInfantry pInfantryPrefab { get { return m_pInfantryPrefab; } }
    public InfantryValuesInput infantryValuesInput { get { return m_infantryValuesInput; } }
    pInfantry m_pInfantryPrefab;
    /// <summary>
    /// Set by the scenario squad Init and by InitCounterInGame. Nationality reads it for infantry
    /// entries.
    /// </summary>
    pInfantry m_pEditInfantry;

    InfantryValuesInput m_infantryValuesInput;





    public pTank pTankPrefab { get { return m_pTankPrefab; } }
    pTank m_pTankPrefab;

    public pTank pEditTank { get { return m_pEditTank; } }
    pTank m_pEditTank;

    [HideInInspector]
    public UnityEngine.UI.Toggle theToggle;
    /// <summary>
    /// Only the garage vehicle Init sets this. In ToggleClick it is used only when
    /// WorldScenarioEdit is null.
    /// </summary>
    PanelMainGarage panelMainGarage;
    /// <summary>
    /// Set by the scenario-editor inits. When it is non-null, ToggleClick routes selection here,
    /// and the garage is never reached.
    /// </summary>
    WorldScenarioEdit WorldScenarioEdit;
    [HideInInspector]
    public VehicleValuesDisplay VehicleValuesDisplay;
    InfantryValuesDisplay InfantryValuesDisplay;
    SmallWeaponValueDisplay SmallWeaponValueDisplay;
    Image imageHatchClosed;
    [Header(" Type ")]
    public Types.EditScenarioContentType EditScenarioContentType;

    /// <summary>
    /// Both positions start at zero and are filled in Awake.
    /// </summary>
    Vector2 vStart = new Vector2(0f, 0f);
    Vector2 vDown = new Vector2(0f, 0f);

    [Header("ToggleImage")]
    public Image imageHatchOpen;
    /// <summary>
    /// When true, ToggleClick returns at once. The show-only inits and InitCounterInGame set it;
    /// every editor and garage Init clears it.
    /// </summary>
    bool bShowOnly = false;
    /// <summary>
    /// Marks that the one-time component lookup has run in the show-only and in-game inits.
    /// ToggleClick also raises it for a moment and then leaves it false.
    /// </summary>
    bool bInit = false;

    // Gunners Take Over
    [HideInInspector]
    public Hex AI_Gun_Or_HIP_OriginalHex;

    /// <summary>
    /// Write-only. It needs theToggle already assigned by an Init, because until then the field is
    /// null.
    /// </summary>
    public UnityEngine.UI.ToggleGroup toggleGroup { set { theToggle.group = value; } }


    PanelUnits m_PanelUnits;
    /// <summary>
    /// For vehicle entries the nationality comes from the edit tank's values input, and for
    /// infantry from the edit infantry. Any other content type, including small weapons, reports
    /// American. The vehicle or infantry case needs the matching edit object to be set.
    /// </summary>
    public Types.Nationality Nationality
    {
        get
        {
            switch (EditScenarioContentType)
            {
                case Types.EditScenarioContentType.Vehicle:
                    return m_pEditTank.vehicleValuesInput.Nationality;
                case Types.EditScenarioContentType.Infantry:
                    return m_pEditInfantry.Nationality;
                default:
                    return Types.Nationality.American;
            }
        }
    }


    /// <summary>
    /// Reads m_pEditTank whatever EditScenarioContentType is, so it only makes sense for vehicle
    /// entries. LandingCraft shares the Truck mode, and any unit type not listed falls back to
    /// Tank.
    /// </summary>
    public Types.GarageUnitMode GarageUnitMode
    {
        get
        {
            switch (m_pEditTank.vehicleValuesInput.UnitType)
            {
                case Types.UnitType.ArmoredCar:
                    return Types.GarageUnitMode.ArmoredCar;
                case Types.UnitType.Tank:
                    return Types.GarageUnitMode.Tank;
                case Types.UnitType.HalfTrack:
                    return Types.GarageUnitMode.HalfTrack;
                case Types.UnitType.AssaultGun:
                    return Types.GarageUnitMode.AssaultGun;


                case Types.UnitType.Truck:
                    return Types.GarageUnitMode.Truck;
                case Types.UnitType.LandingCraft:
                    return Types.GarageUnitMode.Truck;


                case Types.UnitType.Gun:
                    return Types.GarageUnitMode.Gun;




                default:
                    return Types.GarageUnitMode.Tank;
            }

        }
    }



    void Start()
    {
    }



    /// <summary>
    /// True only after one of the two vehicle Init overloads that take a prefab. The show-only
    /// inits leave m_pTankPrefab unchanged.
    /// </summary>
    public bool bWithDirection
    {
        get
        {
            return m_pTankPrefab != null;
        }
    }


    // SCENARIOS  NEW VEHICLE



    public void Init(WorldScenarioEdit _worldScenarioEdit, pTank _pTankPrefab)
    {
        // Scenario editor, new vehicle: the entry is selectable and routes clicks to
        // WorldScenarioEdit.
        bShowOnly = false;
        m_pTankPrefab = _pTankPrefab;
        this.WorldScenarioEdit = _worldScenarioEdit;


        // The background sprite comes from the scenario editor panel. This dereferences the editor
        // argument before the log check below.
        Background.sprite = this.WorldScenarioEdit.panelMainEditScenario.VehicleBackground;



        if (!WorldScenarioEdit) { Debug.LogError("worldMapEdit not found"); }

        this.VehicleValuesDisplay = GetComponentInChildren<VehicleValuesDisplay>();
        if (!this.VehicleValuesDisplay) { Debug.LogError("VehicleValuesDisplay not found"); }

        theToggle = GetComponent<UnityEngine.UI.Toggle>();
        if (!theToggle) { Debug.LogError("theToggle not found"); }
        imageHatchClosed = GetComponent<UnityEngine.UI.Image>();
        if (!imageHatchClosed) { Debug.LogError("imageHatchClosed not found"); }
        if (!imageHatchOpen) { Debug.LogError("imageHatchOpen not found"); }

        EditScenarioContentType = Types.EditScenarioContentType.Vehicle;


        // The editable copy goes under the scenario loader's EditTanks folder. Assigning
        // transform.parent keeps its world position.
        m_pEditTank = Instantiate(m_pTankPrefab);
        m_pEditTank.transform.parent = _worldScenarioEdit.ScenarioLoader.EditTanks;



        // The display reads the copy, not the prefab, so later edits to the copy are what it
        // shows. Both armor targets are passed as "non".
        this.VehicleValuesDisplay.SetVehicleValues(pEditTank, Types.Target_VCAarmor.non, Types.Target_TCAarmor.non);

        m_pEditTank.HideRiders();
        // Riders are hidden before the copy is deactivated, so it is stored invisible until it is
        // used.
        m_pEditTank.gameObject.SetActive(false);

        // Must run after the copy exists, because it matches on the copy's name.
        CheckCheckMarks(WorldScenarioEdit.aCheckMarks);

        theToggle.interactable = true;
    }






    /// <summary>
    /// MAIN GARAGE NEW VEHICLE
    /// </summary>
    /// <param name="_PanelMainGarage"></param>
    /// <param name="_pTankPrefab"></param>
    public void Init(PanelMainGarage _PanelMainGarage, pTank _pTankPrefab)
    {
        // Main garage, new vehicle: same steps as the scenario version, but the copy goes under
        // the garage's TankFolder and clicks route to PanelMainGarage.
        bShowOnly = false;
        m_pTankPrefab = _pTankPrefab;
        panelMainGarage = _PanelMainGarage;

        Background.sprite = panelMainGarage.VehicleBackground;

        this.VehicleValuesDisplay = GetComponentInChildren<VehicleValuesDisplay>();
        if (!this.VehicleValuesDisplay) { Debug.LogError("VehicleValuesDisplay not found"); }

        theToggle = GetComponent<UnityEngine.UI.Toggle>();
        if (!theToggle) { Debug.LogError("theToggle not found"); }
        imageHatchClosed = GetComponent<UnityEngine.UI.Image>();
        if (!imageHatchClosed) { Debug.LogError("imageHatchClosed not found"); }
        if (!imageHatchOpen) { Debug.LogError("imageHatchOpen not found"); }

        EditScenarioContentType = Types.EditScenarioContentType.Vehicle;

        m_pEditTank = Instantiate(m_pTankPrefab);
        // SetParent with one argument keeps the copy's world position, and the next lines then
        // move it explicitly.
        m_pEditTank.gameObject.transform.SetParent(panelMainGarage.TankFolder);

        this.VehicleValuesDisplay.SetVehicleValues(pEditTank, Types.Target_VCAarmor.non, Types.Target_TCAarmor.non);

        m_pEditTank.HideSandBags();
        m_pEditTank.HideRiders();
        // Sandbags and riders are hidden, the copy is moved to y = -200 and then deactivated.
        m_pEditTank.transform.position = new Vector3(0, -200, 0);

        m_pEditTank.gameObject.SetActive(false);

        CheckCheckMarks(panelMainGarage.aCheckMarks);

        theToggle.interactable = true;
    }

    /// <summary>
    /// Shows the green checkmark when the edit tank's name is in the list. This needs m_pEditTank
    /// and VehicleValuesDisplay, so call it only after both are set.
    /// </summary>
    private void CheckCheckMarks(List<string> aCheckMarks)
    {

        // Unity appends "(Clone)" to instantiated names, so it is removed before comparing. For
        // example, "T1(Clone)" becomes "T1" and matches a list entry "T1".
        string sname = m_pEditTank.name.Replace("(Clone)", "");
        foreach (string name in aCheckMarks)
        {
            // The search stops at the first match. With no match, the checkmark is left as it was
            // rather than turned off.
            if (name == sname)
            {
                this.VehicleValuesDisplay.ToggleGreenCheckmark(true);
                return;
            }
        }
    }


    // SCENARIO NEW SQUAD
    public void Init(WorldScenarioEdit _worldScenarioEdit, pInfantry _pInfantryPrefab, InfantryValuesInput _infantryValuesInput)
    {
        // Scenario editor, new squad. The values input is given to the prefab itself and then
        // again to its copy, so both carry it.
        bShowOnly = false;
        m_pInfantryPrefab = _pInfantryPrefab;
        m_pInfantryPrefab.SetInfantryValuesInput(_infantryValuesInput);
        m_infantryValuesInput = _infantryValuesInput;
        this.WorldScenarioEdit = _worldScenarioEdit;


        Background.sprite = this.WorldScenarioEdit.panelMainEditScenario.VehicleBackground;



        if (!WorldScenarioEdit) { Debug.LogError("worldMapEdit not found"); }

        this.InfantryValuesDisplay = GetComponentInChildren<InfantryValuesDisplay>();
        if (!this.InfantryValuesDisplay) { Debug.LogError("InfantryValuesDisplay not found"); }

        theToggle = GetComponent<UnityEngine.UI.Toggle>();
        if (!theToggle) { Debug.LogError("theToggle not found"); }
        imageHatchClosed = GetComponent<UnityEngine.UI.Image>();
        if (!imageHatchClosed) { Debug.LogError("imageHatchClosed not found"); }
        if (!imageHatchOpen) { Debug.LogError("imageHatchOpen not found"); }

        EditScenarioContentType = Types.EditScenarioContentType.Infantry;


        // The copy goes under the loader's EditInfantrys folder, is moved to y = -200 and feeds
        // the display before it is deactivated.
        m_pEditInfantry = Instantiate(m_pInfantryPrefab);
        m_pEditInfantry.transform.parent = _worldScenarioEdit.ScenarioLoader.EditInfantrys;
        m_pEditInfantry.SetInfantryValuesInput(_infantryValuesInput);


        m_pEditInfantry.transform.position = new Vector3(0, -200, 0);

        this.InfantryValuesDisplay.Init(m_pEditInfantry);


        m_pEditInfantry.gameObject.SetActive(false);

        theToggle.interactable = true;
    }

    /// <summary>
    /// Scenario editor entry for an existing infantry counter. It makes no copy and stores no
    /// prefab, so the display reads the counter's own pInfantry.
    /// </summary>
    public void Init(WorldScenarioEdit _worldScenarioEdit, Counter TopInfantryCounter)
    {

        pInfantry _pInfantryPrefab = TopInfantryCounter.pInfantry;


        bShowOnly = false;

        this.WorldScenarioEdit = _worldScenarioEdit;


        Background.sprite = this.WorldScenarioEdit.panelMainEditScenario.VehicleBackground;



        if (!WorldScenarioEdit) { Debug.LogError("worldMapEdit not found"); }

        this.InfantryValuesDisplay = GetComponentInChildren<InfantryValuesDisplay>();
        if (!this.InfantryValuesDisplay) { Debug.LogError("InfantryValuesDisplay not found"); }

        theToggle = GetComponent<UnityEngine.UI.Toggle>();
        if (!theToggle) { Debug.LogError("theToggle not found"); }
        imageHatchClosed = GetComponent<UnityEngine.UI.Image>();
        if (!imageHatchClosed) { Debug.LogError("imageHatchClosed not found"); }
        if (!imageHatchOpen) { Debug.LogError("imageHatchOpen not found"); }

        EditScenarioContentType = Types.EditScenarioContentType.Infantry;


        this.InfantryValuesDisplay.Init(_pInfantryPrefab);

        theToggle.interactable = true;
        // Unlike the other editor inits, this one also starts the entry switched on.
        theToggle.isOn = true;
    }




    // MAIN GARAGE NEW SQUAD
    public void Init(pInfantry _pInfantryPrefab, InfantryValuesInput _infantryValuesInput)
    {
        // Main garage, new squad. No owner is stored, so ToggleClick for this entry only runs the
        // group check, and interactable is not changed here.
        bShowOnly = false;
        m_pInfantryPrefab = _pInfantryPrefab;
        m_pInfantryPrefab.SetInfantryValuesInput(_infantryValuesInput);
        m_infantryValuesInput = _infantryValuesInput;


        this.InfantryValuesDisplay = GetComponentInChildren<InfantryValuesDisplay>();
        if (!this.InfantryValuesDisplay) { Debug.LogError("InfantryValuesDisplay not found"); }

        theToggle = GetComponent<UnityEngine.UI.Toggle>();
        if (!theToggle) { Debug.LogError("theToggle not found"); }
        imageHatchClosed = GetComponent<UnityEngine.UI.Image>();
        if (!imageHatchClosed) { Debug.LogError("imageHatchClosed not found"); }
        if (!imageHatchOpen) { Debug.LogError("imageHatchOpen not found"); }

        EditScenarioContentType = Types.EditScenarioContentType.Infantry;


        m_pInfantryPrefab.SetInfantryValuesInput(_infantryValuesInput);


        // The background is the SquadImage sprite rather than a panel background.
        Background.sprite = SquadImage.sprite;


        // The display reads the prefab directly, because no copy is made in this overload.
        this.InfantryValuesDisplay.Init(m_pInfantryPrefab);
    }


    // SCENARIOS NEW WEAPON
    public void Init(WorldScenarioEdit _worldScenarioEdit, pSmallWeapon _pSmallWeaponPrefab, SmallWeaponValuesInput _SmallWeaponValuesInput)
    {
        // Scenario editor, new small weapon. The values input is set on the prefab and on its
        // copy. No background sprite is assigned.
        bShowOnly = false;
        m_pSmallWeaponPrefab = _pSmallWeaponPrefab;
        m_pSmallWeaponPrefab.SetSmallWeaponValuesInput(_SmallWeaponValuesInput);
        m_SmallWeaponValuesInput = _SmallWeaponValuesInput;

        this.WorldScenarioEdit = _worldScenarioEdit;

        if (!WorldScenarioEdit) { Debug.LogError("worldMapEdit not found"); }

        this.SmallWeaponValueDisplay = GetComponentInChildren<SmallWeaponValueDisplay>();
        if (!this.SmallWeaponValueDisplay) { Debug.LogError("SmallWeaponValueDisplay not found"); }

        theToggle = GetComponent<UnityEngine.UI.Toggle>();
        if (!theToggle) { Debug.LogError("theToggle not found"); }
        imageHatchClosed = GetComponent<UnityEngine.UI.Image>();
        if (!imageHatchClosed) { Debug.LogError("imageHatchClosed not found"); }
        if (!imageHatchOpen) { Debug.LogError("imageHatchOpen not found"); }

        EditScenarioContentType = Types.EditScenarioContentType.SmallWeapon;


        // The copy goes under the loader's EditSmallWeapons folder.
        m_pEditSmallWeapon = Instantiate(m_pSmallWeaponPrefab);
        m_pEditSmallWeapon.transform.parent = _worldScenarioEdit.ScenarioLoader.EditSmallWeapons;
        m_pEditSmallWeapon.SetSmallWeaponValuesInput(_SmallWeaponValuesInput);


        this.SmallWeaponValueDisplay.Init(m_pEditSmallWeapon);


        m_pEditSmallWeapon.gameObject.SetActive(false);
        // The display's ActiveImage is turned off for a newly listed weapon.
        this.SmallWeaponValueDisplay.ActiveImage.enabled = false;

        theToggle.interactable = true;



    }

    /// <summary>
    /// Re-reads the weapon copy into the display, so changes made to it appear. It needs a small
    /// weapon Init to have run first, which sets both the display and the copy.
    /// </summary>
    public void RefreshSmallWeaponValueDisplay()
    {
        this.SmallWeaponValueDisplay.Init(m_pEditSmallWeapon);
    }





    // MAIN GARAGE NEW WEAPON
    public void Init(pSmallWeapon _pSmallWeaponPrefab, SmallWeaponValuesInput _SmallWeaponValuesInput)
    {
        // Main garage, new small weapon. Same steps as the scenario version, but the copy is not
        // parented and no owner is stored.
        bShowOnly = false;
        m_pSmallWeaponPrefab = _pSmallWeaponPrefab;
        m_pSmallWeaponPrefab.SetSmallWeaponValuesInput(_SmallWeaponValuesInput);
        m_SmallWeaponValuesInput = _SmallWeaponValuesInput;

        this.SmallWeaponValueDisplay = GetComponentInChildren<SmallWeaponValueDisplay>();
        if (!this.SmallWeaponValueDisplay) { Debug.LogError("SmallWeaponValueDisplay not found"); }

        theToggle = GetComponent<UnityEngine.UI.Toggle>();
        if (!theToggle) { Debug.LogError("theToggle not found"); }
        imageHatchClosed = GetComponent<UnityEngine.UI.Image>();
        if (!imageHatchClosed) { Debug.LogError("imageHatchClosed not found"); }
        if (!imageHatchOpen) { Debug.LogError("imageHatchOpen not found"); }

        EditScenarioContentType = Types.EditScenarioContentType.SmallWeapon;


        m_pEditSmallWeapon = Instantiate(m_pSmallWeaponPrefab);
        m_pEditSmallWeapon.SetSmallWeaponValuesInput(_SmallWeaponValuesInput);
        this.SmallWeaponValueDisplay.Init(m_pEditSmallWeapon);
        m_pEditSmallWeapon.gameObject.SetActive(false);
        theToggle.interactable = true;
        this.SmallWeaponValueDisplay.ActiveImage.enabled = false;
    }








    // SCENARIOS SHOW VEHICLE ONLY
    public void Init(pTank m_pEditTank)
    {
        // Show-only vehicle. The parameter shadows the field of the same name, so m_pEditTank on
        // this entry is not changed. The lookups run once, and later calls only refresh the
        // display.
        if (!bInit)
        {
            bInit = true;

            this.VehicleValuesDisplay = GetComponentInChildren<VehicleValuesDisplay>();
            if (!this.VehicleValuesDisplay) { Debug.LogError("VehicleValuesDisplay not found"); }

            theToggle = GetComponent<UnityEngine.UI.Toggle>();
            if (!theToggle) { Debug.LogError("theToggle not found"); }
            imageHatchClosed = GetComponent<UnityEngine.UI.Image>();
            if (!imageHatchClosed) { Debug.LogError("imageHatchClosed not found"); }
            if (!imageHatchOpen) { Debug.LogError("imageHatchOpen not found"); }
            if (bDebugScrollContent) { Debug.Log("init"); }
        }

        bShowOnly = true;

        // The entry is forced on and taken out of its group, so no other toggle in the group can
        // switch it off.
        theToggle.isOn = true;
        theToggle.group = null;

        ColorBlock colors = theToggle.colors;
        // A white disabled colour keeps the non-interactive toggle from being shown greyed out.
        colors.disabledColor = Color.white;
        theToggle.colors = colors;

        theToggle.interactable = false;
        EditScenarioContentType = Types.EditScenarioContentType.Vehicle;

        this.VehicleValuesDisplay.SetVehicleValues(m_pEditTank, Types.Target_VCAarmor.non, Types.Target_TCAarmor.non);
    }




    /// <summary>
    /// Same steps as Init(pTank), wrapped so that any exception is caught and the stored prefab's
    /// name is logged. The editor parameter shadows the field and is not read.
    /// </summary>
    public void InitShowOnly(pTank m_pEditTank, WorldScenarioEdit WorldScenarioEdit)
    {

        try
        {
            if (!bInit)
            {
                bInit = true;

                this.VehicleValuesDisplay = GetComponentInChildren<VehicleValuesDisplay>();
                if (!this.VehicleValuesDisplay) { Debug.LogError("VehicleValuesDisplay not found"); }

                theToggle = GetComponent<UnityEngine.UI.Toggle>();
                if (!theToggle) { Debug.LogError("theToggle not found"); }
                imageHatchClosed = GetComponent<UnityEngine.UI.Image>();
                if (!imageHatchClosed) { Debug.LogError("imageHatchClosed not found"); }
                if (!imageHatchOpen) { Debug.LogError("imageHatchOpen not found"); }
                if (bDebugScrollContent) { Debug.Log("init"); }
            }

            bShowOnly = true;

            theToggle.isOn = true;
            theToggle.group = null;

            ColorBlock colors = theToggle.colors;
            colors.disabledColor = Color.white;
            theToggle.colors = colors;

            theToggle.interactable = false;
            EditScenarioContentType = Types.EditScenarioContentType.Vehicle;

            this.VehicleValuesDisplay.SetVehicleValues(m_pEditTank, Types.Target_VCAarmor.non, Types.Target_TCAarmor.non);
        }
        catch
        {
            Debug.Log(m_pTankPrefab.name);
        }
    }




    /// <summary>
    /// Guards come first: an entry that has not been initialised (no toggle) or is show-only does
    /// nothing.
    /// </summary>
    public void ToggleClick(bool bOn)
    {

        if (!theToggle)
        { return; }


        if (bShowOnly)
        { return; }

        // Inside a group where nothing is on, the toggle is forced back on, so one entry always
        // stays selected. bInit is true only during that assignment, so a re-entrant call skips
        // the selection step below. It ends false either way.
        if (theToggle.group != null && !theToggle.group.AnyTogglesOn())
        {
            bInit = true;
            theToggle.isOn = true;
            bInit = false;
        }





        if (bDebugScrollContent)
        {
            if (this.EditScenarioContentType == Types.EditScenarioContentType.SmallWeapon)
            {
                Debug.Log("on " + theToggle.isOn.ToString() + " " + pSmallWeaponPrefab.name);
            }
        }

        // Scenario editor route. Only a switch to on selects this entry, while the leader name
        // button is rechecked on both on and off.
        if (WorldScenarioEdit)
        {


            if (!bInit)
            {
                if (theToggle.isOn)
                {
                    if (bDebugScrollContent)
                    {
                        if (this.EditScenarioContentType == Types.EditScenarioContentType.SmallWeapon)
                        {
                            Debug.Log("Try Pickup " + pSmallWeaponPrefab.name);
                        }
                    }

                    this.WorldScenarioEdit.SetUnitScrollContentToggle(this);
                }
            }
            WorldScenarioEdit.panelMainEditScenario.CheckLeaderNameButton();
            return;
        }
        else
        {
            // Garage route. Unlike the editor route, SetVehicleInGarage is called whether the
            // toggle turned on or off.
            if (panelMainGarage)
            {
                panelMainGarage.SetVehicleInGarage(this);
            }
        }
    }


    /// <summary>
    /// Needs theToggle from an Init. Whether setting isOn fires any click handler depends on how
    /// the toggle's event is wired.
    /// </summary>
    public void SetOff()
    {
        if (bDebugScrollContent)
        {
            Debug.Log("SetOff");
        }
        theToggle.isOn = false;
    }

    public void SetOn()
    {
        if (bDebugScrollContent)
        {
            Debug.Log("SetOn");
        }
        theToggle.isOn = true;
    }



    /// <summary>
    /// In-game weapon carried by an infantry counter. For any other counter nothing happens. The
    /// panel is stored only for doctrine units.
    /// </summary>
    public void InitSmallWeaponInGame(PanelUnits _PanelUnits, Counter _theInfantry, pSmallWeapon _pSmallWeapon, bool _bDoctrineUnits)
    {

        if (_bDoctrineUnits)
        {
            m_PanelUnits = _PanelUnits;
        }

        if (_theInfantry.bIsInfantry)
        {

            // One-time setup that makes the entry display-only: the images and the toggle's
            // graphic stop taking raycasts, the toggle is disabled, and it leaves any group.
            if (!bInit)
            {
                bInit = true;

                this.SmallWeaponValueDisplay = GetComponentInChildren<SmallWeaponValueDisplay>();
                if (!this.SmallWeaponValueDisplay) { Debug.LogError("SmallWeaponValueDisplay  not found"); }





                theToggle = GetComponent<UnityEngine.UI.Toggle>();
                if (!theToggle) { Debug.LogError("theToggle not found"); }
                imageHatchClosed = GetComponent<UnityEngine.UI.Image>();
                if (!imageHatchClosed) { Debug.LogError("imageHatchClosed not found"); }
                if (!imageHatchOpen) { Debug.LogError("imageHatchOpen not found"); }



                imageHatchClosed.raycastTarget = false;
                imageHatchClosed.enabled = true;

                imageHatchOpen.raycastTarget = false;



                theToggle.targetGraphic.raycastTarget = false;
                theToggle.targetGraphic.enabled = true;




                theToggle.interactable = false;
                theToggle.enabled = false;



                theToggle.group = null;


            }

            if (_bDoctrineUnits)
            {
                // Only doctrine-unit weapons are activated before display.
                _pSmallWeapon.SetActive(true);
            }


            // Background and the open-hatch image are passed on so the display can change them.
            this.SmallWeaponValueDisplay.SetSmallWeaponVales(_PanelUnits, _theInfantry, _pSmallWeapon, _bDoctrineUnits, Background, this.imageHatchOpen);

        }



    }



    /// <summary>
    /// In-game weapon lying on the ground. It uses the same one-time display-only setup, and the
    /// weapon is always activated.
    /// </summary>
    public void InitSmallWeaponOnGroundInGame(PanelUnits _PanelUnits, pSmallWeapon _pSmallWeapon)
    {

        if (!bInit)
        {
            bInit = true;

            this.SmallWeaponValueDisplay = GetComponentInChildren<SmallWeaponValueDisplay>();
            if (!this.SmallWeaponValueDisplay) { Debug.LogError("SmallWeaponValueDisplay  not found"); }





            theToggle = GetComponent<UnityEngine.UI.Toggle>();
            if (!theToggle) { Debug.LogError("theToggle not found"); }
            imageHatchClosed = GetComponent<UnityEngine.UI.Image>();
            if (!imageHatchClosed) { Debug.LogError("imageHatchClosed not found"); }
            if (!imageHatchOpen) { Debug.LogError("imageHatchOpen not found"); }



            imageHatchClosed.raycastTarget = false;
            imageHatchClosed.enabled = true;

            imageHatchOpen.raycastTarget = false;



            theToggle.targetGraphic.raycastTarget = false;
            theToggle.targetGraphic.enabled = true;




            theToggle.interactable = false;
            theToggle.enabled = false;



            theToggle.group = null;


        }

        _pSmallWeapon.SetActive(true);
        this.SmallWeaponValueDisplay.SetSmallWeapon_OnGround_Vales(_PanelUnits, _pSmallWeapon);
    }


    /// <summary>
    /// In-game gun shown as a ground weapon. It uses the same one-time setup and passes the gun
    /// counter to the display.
    /// </summary>
    public void InitGunAsSmallWeaponOnGroundInGame(PanelUnits _PanelUnits, Counter _theGun)
    {

        if (!bInit)
        {
            bInit = true;

            this.SmallWeaponValueDisplay = GetComponentInChildren<SmallWeaponValueDisplay>();
            if (!this.SmallWeaponValueDisplay) { Debug.LogError("SmallWeaponValueDisplay  not found"); }





            theToggle = GetComponent<UnityEngine.UI.Toggle>();
            if (!theToggle) { Debug.LogError("theToggle not found"); }
            imageHatchClosed = GetComponent<UnityEngine.UI.Image>();
            if (!imageHatchClosed) { Debug.LogError("imageHatchClosed not found"); }
            if (!imageHatchOpen) { Debug.LogError("imageHatchOpen not found"); }



            imageHatchClosed.raycastTarget = false;
            imageHatchClosed.enabled = true;

            imageHatchOpen.raycastTarget = false;



            theToggle.targetGraphic.raycastTarget = false;
            theToggle.targetGraphic.enabled = true;




            theToggle.interactable = false;
            theToggle.enabled = false;



            theToggle.group = null;


        }


        this.SmallWeaponValueDisplay.SetGun_OnGround_Values(_PanelUnits, _theGun);
    }

    /// <summary>
    /// Shows a counter as a read-only entry. Vehicles and infantry each set their edit object and
    /// look up their own display the first time only. A reused entry that switches kind does not
    /// look up the other display.
    /// </summary>
    public void InitCounterInGame(Counter c)
    {
        if (c.bIsVehicle)
        {
            m_pEditTank = c.pTank;

            if (!bInit)
            {
                bInit = true;

                this.VehicleValuesDisplay = GetComponentInChildren<VehicleValuesDisplay>();
                if (!this.VehicleValuesDisplay) { Debug.LogError("VehicleValuesDisplay not found"); }

                theToggle = GetComponent<UnityEngine.UI.Toggle>();
                if (!theToggle) { Debug.LogError("theToggle not found"); }
                imageHatchClosed = GetComponent<UnityEngine.UI.Image>();
                if (!imageHatchClosed) { Debug.LogError("imageHatchClosed not found"); }
                if (!imageHatchOpen) { Debug.LogError("imageHatchOpen not found"); }

                EditScenarioContentType = Types.EditScenarioContentType.Vehicle;
            }

            this.VehicleValuesDisplay.SetCounterValues(c);
        }
        else
        {
            if (c.bIsInfantry)
            {

                m_pEditInfantry = c.pInfantry;

                if (!bInit)
                {
                    bInit = true;

                    this.InfantryValuesDisplay = GetComponentInChildren<InfantryValuesDisplay>();
                    if (!this.InfantryValuesDisplay) { Debug.LogError("InfantryValuesDisplay  not found"); }

                    theToggle = GetComponent<UnityEngine.UI.Toggle>();
                    if (!theToggle) { Debug.LogError("theToggle not found"); }
                    imageHatchClosed = GetComponent<UnityEngine.UI.Image>();
                    if (!imageHatchClosed) { Debug.LogError("imageHatchClosed not found"); }
                    if (!imageHatchOpen) { Debug.LogError("imageHatchOpen not found"); }

                    EditScenarioContentType = Types.EditScenarioContentType.Infantry;
                }

                this.InfantryValuesDisplay.SetCounterValues(c);
            }
        }
        // This common tail runs for every counter. It needs theToggle and imageHatchClosed, so a
        // counter that is neither vehicle nor infantry works only if an earlier init found them.
        bShowOnly = true;

        theToggle.group = null;

        ColorBlock colors = theToggle.colors;
        colors.disabledColor = Color.white;
        theToggle.colors = colors;

        // The closed-hatch image is forced white, along with the disabled colour, so the read-only
        // entry does not appear dimmed.
        imageHatchClosed.color = Color.white;
        theToggle.interactable = false;
    }


}
