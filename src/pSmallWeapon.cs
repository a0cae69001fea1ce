using System;
using UnityEngine;
using Types;
using static myFunctions.Functions;

/// <summary>
/// Many properties read m_SmallWeaponValuesInput without a null check, so the
/// SmallWeaponValuesInput component that Awake fetches from this GameObject has to exist before any
/// property is used.
/// </summary>
public class pSmallWeapon : MonoBehaviour, IComparable<pSmallWeapon>
{
    // for sorting small weapons in a list
    [HideInInspector] public float nCompare = 0.0f;
    private bool bDebugHideSW = false; // debug human rendering to find where humans are hidden how owned or thrown
    [HideInInspector]  public Thrown_DC Thrown_DC;
    SmallWeaponValuesInput m_SmallWeaponValuesInput;
    /// <summary>
    /// Adjusts the smoke depletion roll in SetRate_HasFired_Malfunction: Low adds 1, Max subtracts
    /// 1 and Normal adds nothing. sGetSmokeAmmoString also passes it to sBreakDownToString.
    /// </summary>
    Types.AmmoLevelType m_AmmoLevel = AmmoLevelType.Normal;
    /// <summary>
    /// Awake finds this child by name. Fire_in_Update spawns flashes and shells at its position and
    /// rotation and parents MG fire to it.
    /// </summary>
    Transform Muzzle;
    /// <summary>
    /// Awake assigns this only when bCanDismantle is true. Later reads are also gated on
    /// bCanDismantle, which turns false while the owning counter is in water, so in that case Show
    /// and Hide leave this renderer as it was.
    /// </summary>
    Renderer Dismanteld_Renderer;
    Renderer Base_Renderer;
    /// <summary>
    /// Crew figures, belts and ammo boxes for each nation. Awake fills only the sets that the
    /// branch for its original nationality looks up, so any of them can stay null, and every use is
    /// null-checked.
    /// </summary>
    Renderer German_Crew_1;
    Renderer German_Crew_2;
    Renderer Russian_Crew_1;
    Renderer Russian_Crew_2;
    Renderer American_Crew_1;
    Renderer American_Crew_2;
    Renderer backpack_flamethrower;
    Renderer Belt_A;
    Renderer Ammo_Box_A;
    Renderer Belt_G;
    Renderer Ammo_Box_G;
    Renderer Belt_R;
    Renderer Ammo_Box_R;
    /// <summary>
    /// Parent objects of each nation's crew. CrewOn activates the owner's crew, and CrewOff
    /// deactivates all three only when the weapon is unowned.
    /// </summary>
    GameObject German_Crew;
    GameObject Russian_Crew;
    GameObject American_Crew;
    /// <summary>
    /// True only when Awake found a German_Crew child. All crew switching, and the owned branch of
    /// Show, depend on it.
    /// </summary>
    bool bHasCrew = false;

    /// <summary>
    /// Taken from the object name, and decides which children Awake looks up. Owner_Nationaliy
    /// below is copied from the grabbing infantry and picks the crew that CrewOn shows.
    /// </summary>
    Types.Nationality Original_Nationality;
    Types.Nationality Owner_Nationaliy;

    Soldier m_OwningSoldier;
    /// <summary>
    /// Set after a failed smoke roll or by SetOutOfSmoke. GetAmmoStatus and SetAmmoStatus copy it
    /// to and from a SetupPosition.
    /// </summary>
    bool m_bOutOfSmoke = false;
    /// <summary>
    /// Per-turn fired flag. It makes every bCanFire check fail and zeroes GetFirePower.
    /// SetToHas_NotMoved_NotFired and a successful bTryRepair clear it.
    /// </summary>
    bool m_bHas_Fired_SW = false;
    bool m_bis_malfunction = false;
    bool m_bis_destroid_SW = false;
    /// <summary>
    /// Set by SetToHasMovedToNewHex and cleared in the per-turn reset. It blocks MMG, HMG and
    /// mortar fire, and it halves LMG fire in GetFirePower.
    /// </summary>
    bool m_bMovedToNewHex = false;
    /// <summary>
    /// A random delay between 0 and 0.3, picked anew for each MG shot and passed to the fire
    /// effect.
    /// </summary>
    float m_fFireStartDelay = 0.0f;
    /// <summary>
    /// Target point and hex stored by SetRate_HasFired_Malfunction and read later by
    /// Fire_in_Update.
    /// </summary>
    Vector3 vFireTarget;
    Hex m_FireTargetHex;
    bool m_bJustFired = false;
    Types.ActionType m_ActionType;
    /// <summary>
    /// Holds the first die of the last LATW or FT shot, written in SetRate_HasFired_Malfunction.
    /// </summary>
    int nBackBlastDiceA = 0;
    /// <summary>
    /// Assigned by SetRate_HasFired_Malfunction. Other methods receive a World parameter or reach
    /// it through m_TheCounter.
    /// </summary>
    World world;
    DisplayContainer m_DisplayContainer;

    /// <summary>
    /// Compares that's value against this one's rather than the reverse, so List.Sort gives
    /// descending nCompare: the values 5, 2, 9 sort to 9, 5, 2. A null argument throws.
    /// </summary>
    public int CompareTo(pSmallWeapon that)
    {
        // that is descending order
        return that.nCompare.CompareTo(this.nCompare);
    }

    /// <summary>
    /// Replaces the component that Awake fetched, so every property that reads
    /// m_SmallWeaponValuesInput uses the new one from then on.
    /// </summary>
    public void SetSmallWeaponValuesInput(SmallWeaponValuesInput iv) 
    {
        m_SmallWeaponValuesInput = iv; 
    }

    /// <summary>
    /// Instantiate appends "(Clone)" to copied object names. Removing it gives a clone the same key
    /// as its prefab, so "X(Clone)" yields "X".
    /// </summary>
    public string sKey
    {
        get { return this.name.Replace("(Clone)", ""); }
    }
    public int nBaseValue
    {
        get { return m_SmallWeaponValuesInput.BPV; }
    }

    void Awake()
    {
        // defines the natinality of the small weapon from the prefab names!
        // this is not the one that owns it later during the game
        char nat = this.name[0];
        // Any other first letter leaves Original_Nationality at its default enum value, so which
        // crew branch runs below then depends on that default.
        switch (nat)
        {
            case 'G':
                Original_Nationality = Types.Nationality.German;
                break;
            case 'R':
                Original_Nationality = Types.Nationality.Russian;
                break;
            case 'A':
                Original_Nationality = Types.Nationality.American;
                break;
        }

        // Russian weapons never look up American children, and American weapons never look up
        // Russian ones. Those fields stay null, and the null checks in CrewOn and CrewOff skip
        // them.
        switch (Original_Nationality)
        {
            case Types.Nationality.German:
                German_Crew = getChildGameObject("German_Crew");
                Russian_Crew = getChildGameObject("Russian_Crew");
                American_Crew = getChildGameObject("American_Crew");
                German_Crew_1 = getChildRenderer("Crew_G1");
                German_Crew_2 = getChildRenderer("Crew_G2");
                Russian_Crew_1 = getChildRenderer("Crew_R1");
                Russian_Crew_2 = getChildRenderer("Crew_R2");
                American_Crew_1 = getChildRenderer("Crew_A1");
                American_Crew_2 = getChildRenderer("Crew_A2");

                Belt_A = getChildRenderer("Belt_A");
                Ammo_Box_A = getChildRenderer("Ammo_Box_A");
                Belt_G = getChildRenderer("Belt_G");
                Ammo_Box_G = getChildRenderer("Ammo_Box_G");
                Belt_R = getChildRenderer("Belt_R");
                Ammo_Box_R = getChildRenderer("Ammo_Box_R");
                break;
            case Types.Nationality.Russian:
                German_Crew = getChildGameObject("German_Crew");
                Russian_Crew = getChildGameObject("Russian_Crew");
                German_Crew_1 = getChildRenderer("Crew_G1");
                German_Crew_2 = getChildRenderer("Crew_G2");
                Russian_Crew_1 = getChildRenderer("Crew_R1");
                Russian_Crew_2 = getChildRenderer("Crew_R2");

                Belt_G = getChildRenderer("Belt_G");
                Ammo_Box_G = getChildRenderer("Ammo_Box_G");
                Belt_R = getChildRenderer("Belt_R");
                Ammo_Box_R = getChildRenderer("Ammo_Box_R");
                break;
            case Types.Nationality.American:
                German_Crew = getChildGameObject("German_Crew");
                American_Crew = getChildGameObject("American_Crew");
                German_Crew_1 = getChildRenderer("Crew_G1");
                German_Crew_2 = getChildRenderer("Crew_G2");
                American_Crew_1 = getChildRenderer("Crew_A1");
                American_Crew_2 = getChildRenderer("Crew_A2");

                Belt_A = getChildRenderer("Belt_A");
                Ammo_Box_A = getChildRenderer("Ammo_Box_A");
                Belt_G = getChildRenderer("Belt_G");
                Ammo_Box_G = getChildRenderer("Ammo_Box_G");
                break;
        }

        // All three branches look up German_Crew, so its presence alone decides whether the prefab
        // counts as having crew models.
        if (German_Crew != null)
        {
            bHasCrew = true;
        }

        backpack_flamethrower = getChildRenderer("backpack_flamethrower");

        // With crew, the base model must be the child named Base, because the other renderers are
        // crew and ammo parts. Without crew, the first renderer GetComponentInChildren finds,
        // which may be on this object itself, serves as the base.
        if (bHasCrew)
        {
            Base_Renderer = getChildRenderer("Base");
        }
        else
        {
            Base_Renderer = GetComponentInChildren<Renderer>();
        }
        // Everything starts invisible, and only Show turns the visuals on.
        if (Base_Renderer != null)
        {
            Base_Renderer.enabled = false;
        }
        else
        {
            Debug.Log("Base Renderer is null " + this.name);
        }

        if (backpack_flamethrower != null)
        {
            backpack_flamethrower.enabled = false;
        }

        Muzzle = getChildTransform("Muzzle");
        // Has to be assigned before bCanDismantle is read on the next line, because that property
        // reads this component.
        m_SmallWeaponValuesInput = this.gameObject.transform.GetComponent<SmallWeaponValuesInput>();
        // At this point no counter owns the weapon, so bCanDismantle depends only on the data's
        // CanDismantel flag.
        if (bCanDismantle)
        {
            Dismanteld_Renderer = m_SmallWeaponValuesInput.Dismanteld_Renderer;
            Dismanteld_Renderer.enabled = false;
            if (Dismanteld_Renderer == null)
            {
                Debug.Log("Dismanteld_Renderer is Null " + this.name);
            }
        }

        // No counter owns the weapon yet, so CrewOff also deactivates all three crew parent
        // objects, not only the renderers.
        CrewOff();
    }

    /// <summary>
    /// Does nothing without crew. An unowned weapon has all crews deactivated. An owned weapon
    /// activates the owner's crew object and enables its two figures, belt and ammo box.
    /// </summary>
    private void CrewOn()
    {
        if (bHasCrew)
        {
            if (bDebugHideSW) { print("CrewOn"); }
            if (bIsUnpossessed) // not owned
            {
                if (German_Crew != null) { German_Crew.SetActive(false); }
                if (Russian_Crew != null) { Russian_Crew.SetActive(false); }
                if (American_Crew != null) { American_Crew.SetActive(false); }
            }
            else // theCounter != null, this weapon is owned
            {
                // An owner nationality that matches none of the three cases only logs, and nothing
                // is switched on.
                switch (Owner_Nationaliy)
                {
                    case Types.Nationality.German:
                        if (German_Crew != null)
                        {
                            German_Crew.SetActive(true);
                            if (German_Crew_1 != null) { German_Crew_1.enabled = true; }
                            if (German_Crew_2 != null) { German_Crew_2.enabled = true; }
                            if (Ammo_Box_G != null) { Ammo_Box_G.enabled = true; }
                            if (Belt_G != null) { Belt_G.enabled = true; }
                        }
                        if (Russian_Crew != null) { Russian_Crew.SetActive(false); }
                        if (American_Crew != null) { American_Crew.SetActive(false); }
                        break;
                    case Types.Nationality.Russian:
                        if (German_Crew != null) { German_Crew.SetActive(false); }
                        if (Russian_Crew != null)
                        {
                            Russian_Crew.SetActive(true);
                            if (Russian_Crew_1 != null) { Russian_Crew_1.enabled = true; }
                            if (Russian_Crew_2 != null) { Russian_Crew_2.enabled = true; }
                            if (Ammo_Box_R != null) { Ammo_Box_R.enabled = true; }
                            if (Belt_R != null) { Belt_R.enabled = true; }
                        }
                        break;
                    case Types.Nationality.American:
                        if (German_Crew != null) { German_Crew.SetActive(false); }
                        if (American_Crew != null)
                        {
                            American_Crew.SetActive(true);
                            if (American_Crew_1 != null) { American_Crew_1.enabled = true; }
                            if (American_Crew_2 != null) { American_Crew_2.enabled = true; }
                            if (Ammo_Box_A != null) { Ammo_Box_A.enabled = true; }
                            if (Belt_A != null) { Belt_A.enabled = true; }
                        }
                        break;
                    default:
                        Debug.Log("No owner Nationality");
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Disables all twelve crew, belt and ammo renderers whenever the weapon has crew. It
    /// deactivates the crew parent objects only when the weapon is unowned, so an owned weapon
    /// keeps its crew object active with those renderers off.
    /// </summary>
    private void CrewOff()
    {
        if (bHasCrew)
        {
            if (bIsUnpossessed)
            {
                if (bDebugHideSW) { print("CrewOff Unpossessed " + this.sName); }
            }
            else
            {
                if (bDebugHideSW) { print("CrewOff owned " + this.sName); }
            }


            if (German_Crew_1 != null) { German_Crew_1.enabled = false; }
            if (German_Crew_2 != null) { German_Crew_2.enabled = false; }
            if (Russian_Crew_1 != null) { Russian_Crew_1.enabled = false; }
            if (Russian_Crew_2 != null) { Russian_Crew_2.enabled = false; }
            if (American_Crew_1 != null) { American_Crew_1.enabled = false; }
            if (American_Crew_2 != null) { American_Crew_2.enabled = false; }
            if (Ammo_Box_G != null) { Ammo_Box_G.enabled = false; }
            if (Belt_G != null) { Belt_G.enabled = false; }
            if (Ammo_Box_R != null) { Ammo_Box_R.enabled = false; }
            if (Belt_R != null) { Belt_R.enabled = false; }
            if (Ammo_Box_A != null) { Ammo_Box_A.enabled = false; }
            if (Belt_A != null) { Belt_A.enabled = false; }

            if (bIsUnpossessed)
            {
                if (German_Crew != null) { German_Crew.SetActive(false); }
                if (Russian_Crew != null) { Russian_Crew.SetActive(false); }
                if (American_Crew != null) { American_Crew.SetActive(false); }
            }
        }
    }

    bool m_bHidden = false;
    public bool bHidden
    {
        get { return m_bHidden; }
    }

    /// <summary>
    /// Records the hidden state and turns off the base, backpack, dismantled model and crew
    /// renderers. Show turns them back on according to ownership.
    /// </summary>
    public void Hide()
    {
        m_bHidden = true;
        Base_Renderer.enabled = false;
        if (backpack_flamethrower != null) { backpack_flamethrower.enabled = false; }

        // Dismanteld_Renderer is only assigned when dismantling is possible, so it is only touched
        // under the same check.
        if (bCanDismantle)
        {
            Dismanteld_Renderer.enabled = false;
        }
        CrewOff();
    }

    /// <summary>
    /// An unowned weapon shows either its dismantled or its assembled model, plus the backpack if
    /// present, and never a crew. An owned weapon hides the backpack. With crew it shows the base
    /// model and the owner's crew; without crew the base model is hidden. The owned branch never
    /// touches Dismanteld_Renderer.
    /// </summary>
    public void Show()
    {
        m_bHidden = false;
        if (bIsUnpossessed)
        {
            if (bDebugHideSW) { print("Show SW unpossessed " + this.sName);}
            CrewOff();
            // For example, a dismantled, unowned weapon shows only Dismanteld_Renderer. After
            // SwitchDM reassembles it, the next Show hides that renderer and shows Base_Renderer.
            if (bCanDismantle && m_bIsDismantled)
            {
                Base_Renderer.enabled = false;
                Dismanteld_Renderer.enabled = true;
            }
            else
            {
                if (bCanDismantle)
                {
                    Dismanteld_Renderer.enabled = false;
                }
                Base_Renderer.enabled = true;
            }
            if (backpack_flamethrower != null) { backpack_flamethrower.enabled = true; }
        }
        else
        {
            if (bDebugHideSW) { print("Show SW owned " + this.sName); }
            if (backpack_flamethrower != null) { backpack_flamethrower.enabled = false; }
            if (bHasCrew)
            {
                CrewOn();
                Base_Renderer.enabled = true;
            }
            else
            {
                Base_Renderer.enabled = false;
            }
        }
    }


    /// <summary>
    /// Possession depends only on m_TheCounter. GrabBySoldier and SetRate_HasFired_Malfunction set
    /// it, and Drop and DropSetup clear it.
    /// </summary>
    public bool bIsUnpossessed { get { return m_TheCounter == null; } }

    /// <summary>
    /// Returns null when the weapon is unowned. A counter loaded in a vehicle reports the vehicle's
    /// hex; otherwise it reports its own.
    /// </summary>
    public Hex OwningInfantryHex()
    {
        if (bIsUnpossessed) { return null; }

        // this is for grapping by cavalry might be in Truck!
        if (m_TheCounter.bIsLoaded) { return m_TheCounter.TheVehicleLoadedIn.actualCounterHex; }

        return m_TheCounter.actualCounterHex;
    }

    Counter m_TheCounter;
    bool m_bIsActive = false;


    /// <summary>
    /// Order matters here. m_TheCounter has to be set before m_pOwningInfantry is read for the
    /// nationality, and before Show, which uses bIsUnpossessed to choose its owned branch. A null
    /// counter only logs and leaves the weapon as it was.
    /// </summary>
    public void GrabBySoldier(Counter _theCounter, Soldier _Soldier)
    {
        if (_theCounter != null)
        {
            m_TheCounter = _theCounter;
            m_bIsActive = true;

            m_OwningSoldier = _Soldier;
            Owner_Nationaliy = m_pOwningInfantry.Nationality;
            m_OwningSoldier.TakeSmallWeapon(this);
            Show();
        }
        else
        {
            Debug.LogWarning(sName + " m_TheCounter== null in GrabBySoldier");
        }
    }


    /// <summary>
    /// bScenarioEdit is computed before m_TheCounter is cleared, because it needs the counter's
    /// world. Outside edit mode the weapon ends up shown and, unless destroyed, registered in h's
    /// unpossessed list. In edit mode it ends up hidden and unregistered.
    /// </summary>
    public void Drop(Hex h)
    {
        m_bIsActive = false;
        bool bScenarioEdit = m_TheCounter != null && m_TheCounter.world.bIsScenarioEdit;

        // An owned weapon keeps its current position but is detached from its soldier. Outside
        // edit mode it is also reparented to the scenario's small weapons container.
        if (m_TheCounter != null)
        {
            // was owned drop in same spot

            if (!bScenarioEdit) 
            { 
                Transform WeaponsContainer = m_TheCounter.world.ScenarioLoader.SmallWeapons;
                transform.parent = WeaponsContainer;
            }

            // Requires that m_OwningSoldier was set along with m_TheCounter. The soldier releases
            // the weapon before both references are cleared.
            m_OwningSoldier.DropDownSmallWeapon();
            m_OwningSoldier = null;
            m_TheCounter = null;
        }
        else
        {
            // was not owned drop in new random spot
            Vector3 v = h.getRandomFlatPoint();
            transform.position = v;

        }
        m_TheCounter = null;

        if (!bScenarioEdit)
        {
            Show();
            if (!m_bis_destroid_SW)
            {
                h.AddUnpossessedSmallWeapon(this);
            }
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// Setup placement: the weapon is always reparented to the loader's container, moved to a
    /// random flat point of the setup hex, made unowned, shown, and registered with that hex,
    /// whatever the edit mode.
    /// </summary>
    public void DropSetup(SetupPosition sp, ScenarioLoader ScenarioLoader)
    {
        m_bIsActive = false;
        Transform SmallWeaponsContainer = ScenarioLoader.SmallWeapons;
        transform.parent = SmallWeaponsContainer;

        Vector3 v = sp.SetupHex.getRandomFlatPoint();
        transform.position = v;
        m_TheCounter = null;

        Show();
        sp.SetupHex.AddUnpossessedSmallWeapon(this);
    }


    /// <summary>
    /// Case-insensitive name search over this object and all children, inactive ones included. It
    /// returns the first match in GetComponentsInChildren order, or null.
    /// </summary>
    Transform getChildTransform(string withName)
    {
        foreach (Transform child in this.gameObject.transform.GetComponentsInChildren<Transform>(true))
        {
            if (child.gameObject.name.ToLower() == withName.ToLower())
            {
                return child;
            }
        }
        return null;
    }

    GameObject getChildGameObject(string withName)
    {
        foreach (Transform child in this.gameObject.transform.GetComponentsInChildren<Transform>(true))
        {
            if (child.gameObject.name.ToLower() == withName.ToLower())
            {
                return child.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Same search as above, but only over objects that carry a Renderer, so a matching name
    /// without a renderer is skipped.
    /// </summary>
    Renderer getChildRenderer(string withName)
    {
        foreach (Renderer child in this.gameObject.transform.GetComponentsInChildren<Renderer>(true))
        {
            if (child.gameObject.name.ToLower() == withName.ToLower())
            {
                return child;
            }
        }
        return null;
    }

    /// <summary>
    /// A dismantled German MMG or HMG fires at Rate_1 whatever its data says. Every other weapon
    /// uses its configured rate.
    /// </summary>
    public Types.RateType RateType
    {
        get 
        {
            // dismantled MMG and HMG shooting at -1
            if (bIsGermanDismantledMMG_HMG)
            {
                return RateType.Rate_1;
            }
            return m_SmallWeaponValuesInput.RateType;
        }
    }

    public Types.AmmoLevelType AmmoLevel
    {
        get { return m_AmmoLevel; }
        set { m_AmmoLevel = value; }
    }
    public bool bIsHMG { get { return SmallWeaponType == Types.SmallWeaponType.HMG; } }
    /// <summary>
    /// The cast to int makes the RateType member whose value is 0 never show a rate. A dismantled
    /// weapon shows one only if it is a German MMG or HMG.
    /// </summary>
    public bool bCanShowRate
    {
        get
        {
            if ((int)RateType != 0 && (!m_bIsDismantled || bIsGermanDismantledMMG_HMG))
            {
                if (!m_bis_destroid_SW)
                {
                    if (!m_bis_malfunction)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
    public bool bCanShowBreakDown
    {
        get
        {
            // Radios, malfunctioning weapons and destroyed weapons never show a breakdown value.
            // Dismantled ones show it only as a German MMG or HMG.
            return !bIsRadio && !m_bis_malfunction && !m_bis_destroid_SW && (!m_bIsDismantled || bIsGermanDismantledMMG_HMG);
        }
    }
    public bool bHasSmallWeaponToShowCrew
    {
        get
        {
            return bIsMMG_HMG_MTR && !m_bIsDismantled;
        }
    }

    /// <summary>
    /// Covers only lasting states. Unlike bCanFire it ignores ownership, the fired flag and
    /// movement, so a weapon can pass here and still be unable to fire this turn.
    /// </summary>
    public bool bUnableToFire
    {
        get
        {
            if (bIsRadio) { return true; }
            if (m_bis_destroid_SW) { return true; }
            if (m_bis_malfunction) { return true; }
            if (m_bIsDismantled && !bIsGermanDismantledMMG_HMG) { return true; }
            return false;
        }
    }

    /// <summary>
    /// Also false when the weapon is unowned, and for an MMG, HMG or mortar that moved this turn. A
    /// dismantled German MMG or HMG is excluded from bIsMMG_HMG_MTR, so it can still fire after
    /// moving.
    /// </summary>
    public bool bCanFire
    {
        get
        {
            if (m_TheCounter == null) { return false; }
            if (m_bHas_Fired_SW) { return false; }
            if (m_bis_destroid_SW) { return false; }
            if (m_bis_malfunction) { return false; }
            if (m_bIsDismantled && !bIsGermanDismantledMMG_HMG) { return false; }
            if (bMovedToNewHex && bIsMMG_HMG_MTR) { return false; }
            return true;
        }
    }

    /// <summary>
    /// Does not check ownership or weapon type. Range is capped by nLongRange, which for a
    /// dismantled German MMG or HMG is the dismantled long range. Example: with nLongRange 12,
    /// range 12 passes and range 13 fails.
    /// </summary>
    public bool bCanFire_MG_AtRange(int nRange)
    {
        if (m_bHas_Fired_SW) { return false; }
        if (m_bis_destroid_SW) { return false; }
        if (m_bis_malfunction) { return false; }
        if (m_bIsDismantled && !bIsGermanDismantledMMG_HMG) { return false; }
        if (nRange > nLongRange) { return false; }
        if (bMovedToNewHex && bIsMMG_HMG_MTR) { return false; }
        return true;
    }

    /// <summary>
    /// The LATW, FT and DC checks follow one pattern: the type flag, not fired, not destroyed, no
    /// malfunction, and range at most nNormalRange. None of them looks at dismantling or movement.
    /// </summary>
    public bool bCanFire_LATW_AtRange(int nRange)
    {
        if (!bIsLATW) { return false; }
        if (m_bHas_Fired_SW) { return false; }
        if (m_bis_destroid_SW) { return false; }
        if (m_bis_malfunction) { return false; }
        if (nRange > nNormalRange) { return false; }
        return true;
    }

    public bool bCanFire_FT_AtRange(int nRange)
    {
        if (!bIsFT) { return false; }
        if (m_bHas_Fired_SW) { return false; }
        if (m_bis_destroid_SW) { return false; }
        if (m_bis_malfunction) { return false; }
        if (nRange > nNormalRange) { return false; }
        return true;
    }

    public bool bCanFire_DC_AtRange(int nRange)
    {
        if (!bIsDC) { return false; }
        if (m_bHas_Fired_SW) { return false; }
        if (m_bis_destroid_SW) { return false; }
        if (m_bis_malfunction) { return false; }
        if (nRange > nNormalRange) { return false; }
        return true;
    }

    /// <summary>
    /// A mortar needs a range from nMinRange to nNormalRange inclusive, must be assembled, and must
    /// not have moved. Example: with min 2 and normal 10, ranges 2 to 10 pass and ranges 1 and 11
    /// fail.
    /// </summary>
    public bool bCanFire_MTR_AtRange(int nRange)
    {
        if (!bIsMTR) { return false; }
        if (m_bHas_Fired_SW) { return false; }
        if (m_bis_destroid_SW) { return false; }
        if (m_bis_malfunction) { return false; }
        if (m_bIsDismantled) { return false; }
        if (nRange > nNormalRange || nRange < nMinRange) { return false; }
        if (bMovedToNewHex) { return false; }

        return true;
    }

    public int nGunCaliber
    {
        get
        {
            if (bIsMTR)
            {
                return m_SmallWeaponValuesInput.MTR_mm;
            }
            return 0;
        }
    }

    /// <summary>
    /// Smoke value P_12 marks a mortar without smoke here, in bHasSmoke and in sGetSmokeAmmoString.
    /// </summary>
    public bool bCanFire_Smoke_AtRange(int nRange)
    {
        if (!bIsMTR) { return false; }
        if (m_SmallWeaponValuesInput.Smoke == Types.ProbaType.P_12) { return false; }
        if (m_bOutOfSmoke) { return false; }
        if (m_bHas_Fired_SW) { return false; }
        if (m_bis_destroid_SW) { return false; }
        if (m_bis_malfunction) { return false; }

        if (m_bIsDismantled) { return false; }
        // we use the Range of the mortar!!!
        if (nRange > nNormalRange || nRange < nMinRange) { return false; }
        if (bMovedToNewHex) { return false; }

        return true;
    }

    public Types.ProbaType Smoke { get { return m_SmallWeaponValuesInput.Smoke; } }
    /// <summary>
    /// Maps P_2 to P_12 onto 2 to 12. Any other value gives 0, and then the depletion check in
    /// SetRate_HasFired_Malfunction succeeds whenever dice plus modifier reach 0.
    /// </summary>
    public int nSmoke
    {
        get
        {
            int nSmoke = 0;
            switch (m_SmallWeaponValuesInput.Smoke)
            {
                case ProbaType.P_2: nSmoke = 2; break;
                case ProbaType.P_3: nSmoke = 3; break;
                case ProbaType.P_4: nSmoke = 4; break;
                case ProbaType.P_5: nSmoke = 5; break;
                case ProbaType.P_6: nSmoke = 6; break;
                case ProbaType.P_7: nSmoke = 7; break;
                case ProbaType.P_8: nSmoke = 8; break;
                case ProbaType.P_9: nSmoke = 9; break;
                case ProbaType.P_10: nSmoke = 10; break;
                case ProbaType.P_11: nSmoke = 11; break;
                case ProbaType.P_12: nSmoke = 12; break;
                default: break;
            }
            return nSmoke;
        }
    }
    public bool bHasSmoke
    {
        get { return m_SmallWeaponValuesInput.Smoke != Types.ProbaType.P_12 && m_bOutOfSmoke == false; }
    }
    public void SetOutOfSmoke()
    {
        m_bOutOfSmoke = true;
    }

    /// <summary>
    /// SetAmmoStatus and GetAmmoStatus copy the out-of-smoke flag in opposite directions between
    /// the weapon and a SetupPosition.
    /// </summary>
    public void SetAmmoStatus(SetupPosition sp)
    {
        m_bOutOfSmoke = sp.bOutOfSmoke;
    }

    public void GetAmmoStatus(SetupPosition sp)
    {
        sp.bOutOfSmoke = m_bOutOfSmoke;
    }

    /// <summary>
    /// Starts with a run of spaces as padding. Without smoke only the padding is returned.
    /// Otherwise the breakdown text is appended, followed by a sprite tag for either the normal or
    /// the used smoke icon from GameSpriteEnum.
    /// </summary>
    public string sGetSmokeAmmoString()
    {
        string s = "         ";
        if (m_SmallWeaponValuesInput.Smoke != Types.ProbaType.P_12)
        {
            if (!m_bOutOfSmoke)
            {
                s += sBreakDownToString(m_SmallWeaponValuesInput.Smoke, AmmoLevel) + "<voffset=-0.20em><size=140%><sprite=" + (int)GameSpriteEnum.Smoke_icon + "></size></voffset>";
            }
            else
            {
                s += sBreakDownToString(m_SmallWeaponValuesInput.Smoke, AmmoLevel) + "<voffset=-0.20em><size=140%><sprite=" + (int)GameSpriteEnum.OUT_Smoke_icon + "></size></voffset>"; // sprite=273 Smoke Ammo Used see sprites in unity spriteAssets
            }
        }
        return s;
    }

    /// <summary>
    /// Returns 0 when the weapon is none of the listed types or its range or date rules do not
    /// apply. The types are tested in the order PSK, Bazooka, ATR, PF, so a weapon flagged as
    /// several uses the first one that matches.
    /// </summary>
    public int nAPBasic_To_Kill(int nRange)
    {
        int nToKill = 0;
        if (bIsPSK)
        {
            if (nRange <= 4)
            {
                // The PSK kill value applies only from February 43 on. The month check
                // applies only in 43, so every month of a later year counts.
                if (m_ScenarioYear >= 43)
                {
                    // Example: year 43 with month 1 gives 0 and with month 2 gives 26. Year 44
                    // gives 26 in any month, and year 42 gives 0.
                    if (m_ScenarioMonth >= 2 || m_ScenarioYear > 43)
                    {
                        nToKill = 26;
                    }
                }
            }
        }
        else if (bIsBazooka)
        {
            // The range-4 value is set for every year before the switch, and the switch only
            // extends it to range 5 in year 45. Example: a Bazooka in year 42 still gets 16 at
            // range 3 but 0 at range 5.
            if (nRange <= 4)
            {
                nToKill = 16;
            }
            switch (m_ScenarioYear)
            {
                case 43:
                case 44:
                    if (nRange <= 4)
                    {
                        nToKill = 16;
                    }
                    break;
                case 45:
                    if (nRange <= 5)
                    {
                        nToKill = 16;
                    }
                    break;
            }
        }
        else if (bIsATR)
        {
            // Range bands: 0 to 2 gives 8, 3 to 5 gives 7, 6 to 10 gives 6, 11 to 12 gives 4, and
            // anything beyond 12 gives 0.
            if (nRange <= 2)
            {
                nToKill = 8;
            } else if (nRange <= 5)
            {
                nToKill = 7;
            } else if (nRange <= 10)
            {
                nToKill = 6;
            } else if (nRange <= 12)
            {
                nToKill = 4;
            }
        }
        else if (bIsPF)
        {
            // Year 43 requires month 8 or later and allows range 1; year 44 allows range 2 and
            // year 45 range 3. These limits match the PF values in nNormalRange, and any other
            // year gives 0.
            switch (m_ScenarioYear)
            {
                case 43:
                    if (m_ScenarioMonth >= 8)
                    {
                        if (nRange <= 1)
                        {
                            nToKill = 31;
                        }
                    }
                    break;
                case 44:
                    if (nRange <= 2)
                    {
                        nToKill = 31;
                    }
                    break;
                case 45:
                    if (nRange <= 3)
                    {
                        nToKill = 31;
                    }
                    break;
                default:
                    break;
            }
        }
        return nToKill;
    }

    /// <summary>
    /// Uses the same type order and date rules as nAPBasic_To_Kill, but values are set per exact
    /// range, so any range not listed, negative ones included, gives 0.
    /// </summary>
    public int nAPBasic_To_Hit(int nRange)
    {
        int nToHit = 0;
        if (bIsPSK)
        {
            switch (nRange)
            {
                case 0:
                    nToHit = 11;
                    break;
                case 1:
                    nToHit = 9;
                    break;
                case 2:
                    nToHit = 8;
                    break;
                case 3:
                    nToHit = 7;
                    break;
                case 4:
                    nToHit = 4;
                    break;
                default:
                    break;
            }
        }
        else if (bIsBazooka)
        {
            // Unlike the kill value, Bazooka to-hit exists only for years 43 to 45, so a Bazooka
            // in any other year gets 0 here even though it can have a kill value.
            switch (m_ScenarioYear)
            {
                case 43:
                case 44:
                    switch (nRange)
                    {
                        case 0:
                            nToHit = 11;
                            break;
                        case 1:
                            nToHit = 9;
                            break;
                        case 2:
                            nToHit = 8;
                            break;
                        case 3:
                            nToHit = 7;
                            break;
                        case 4:
                            nToHit = 4;
                            break;
                        default:
                            break;
                    }
                    break;

                case 45:
                    switch (nRange)
                    {
                        case 0:
                            nToHit = 11;
                            break;
                        case 1:
                            nToHit = 10;
                            break;
                        case 2:
                            nToHit = 9;
                            break;
                        case 3:
                            nToHit = 8;
                            break;
                        case 4:
                            nToHit = 6;
                            break;
                        case 5:
                            nToHit = 4;
                            break;
                    }
                    break;
            }
        }
        else if (bIsATR)
        {
            // Range bands: 0 to 2 gives 10, 3 to 5 gives 9, 6 to 10 gives 8, 11 to 12 gives 7, and
            // anything beyond 12 gives 0.
            if (nRange <= 2)
            {
                nToHit = 10;
            }
            else if (nRange <= 5)
            {
                nToHit = 9;
            }
            else if (nRange <= 10)
            {
                nToHit = 8;
            }
            else if (nRange <= 12)
            {
                nToHit = 7;
            }
        }
        else if (bIsPF)
        {
            switch (m_ScenarioYear)
            {
                // Before month 8 of year 43 the PF gets 0 at every range, matching the kill table.
                case 43:
                    if (m_ScenarioMonth >= 8)
                    {
                        switch (nRange)
                        {
                            case 0:
                                nToHit = 10;
                                break;
                            case 1:
                                nToHit = 8;
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                case 44:
                    switch (nRange)
                    {
                        case 0:
                            nToHit = 10;
                            break;
                        case 1:
                            nToHit = 8;
                            break;
                        case 2:
                            nToHit = 6;
                            break;

                        default:
                            break;
                    }
                    break;
                case 45:
                    switch (nRange)
                    {
                        case 0:
                            nToHit = 10;
                            break;
                        case 1:
                            nToHit = 8;
                            break;
                        case 2:
                            nToHit = 6;
                            break;
                        case 3:
                            nToHit = 4;
                            break;
                        default:
                            break;
                    }
                    break;

                default:
                    break;
            }
        }

        return nToHit;
    }

    public bool bis_malfunction { get { return m_bis_malfunction; } }
    public void SetMG_malfunction()
    {
        m_bis_malfunction = true;
    }

    /// <summary>
    /// SetSW_Destroyed and SetDCDestroid set the same flag, so destruction is tracked the same way
    /// for every weapon type.
    /// </summary>
    public void SetSW_Destroyed()
    {
        m_bis_destroid_SW = true;
    }

    public bool bis_destroid_SW { get { return m_bis_destroid_SW; } }
    public void SetDCDestroid()
    {
        m_bis_destroid_SW = true;
    }

    public bool bMovedToNewHex { get { return m_bMovedToNewHex; } }
    /// <summary>
    /// Moving an assembled MMG, HMG or mortar also marks it fired, so every fire check fails for it
    /// until the per-turn reset.
    /// </summary>
    public void SetToHasMovedToNewHex()
    {
        m_bMovedToNewHex = true;
        if (bIsMMG_HMG_MTR)
        {
            setWeaponsTo_Has_Fired();
        }
    }

    /// <summary>
    /// Types other than MG, LATW, mortar, FT and DC are marked fired at once, so they never pass a
    /// fire check. A malfunctioning weapon also stays fired until bTryRepair succeeds.
    /// </summary>
    public void SetToHas_NotMoved_NotFired()
    {
        m_bMovedToNewHex = false;
        m_bHas_Fired_SW = false;
        if(!bIsMG && !bIsLATW && !bIsMTR && !bIsFT && !bIsDC) { m_bHas_Fired_SW = true; }
        if(m_bis_malfunction) // no reapir attemp insert by pChangeToAdvPhaDisplay
        {
            m_bHas_Fired_SW = true;
        }
    }

    public void setWeaponsTo_Has_Fired()
    {
        m_bHas_Fired_SW = true;
    }

    /// <summary>
    /// Acts only on a malfunctioning weapon: bIsMG true clears the tried-repair flag, and any other
    /// type sets it.
    /// </summary>
    public void setWeaponsTo_Not_TriedRepair()
    {
        if (m_bis_malfunction)
        {
            m_bHas_TriedRepair_MG = !bIsMG; // LMG no repair attempts are allowed. They must roll every time
        }
    }

    /// <summary>
    /// Decides from the first die whether the weapon may fire again: Rate_1 on a 1, Rate_2 on 1 or
    /// 2, Rate_3 on 1 to 3, and NoRate or a die of 0 never. A pinned or loaded counter never
    /// qualifies. Requires m_TheCounter. Example: Rate_2 with a 2 gives true, with a 3 false.
    /// </summary>
    private bool bReload(int nDiceA)
    {
        if (nDiceA == 0) { return false; }
        if (m_TheCounter.bIsPinned) { return false; }
        if (m_TheCounter.bIsLoaded) { return false; }

        bool bReload = false;
        switch (m_SmallWeaponValuesInput.RateType)
        {
            case Types.RateType.Rate_1:
                if (nDiceA == 1) { bReload = true; }
                break;
            case Types.RateType.Rate_2:
                if (nDiceA <= 2) { bReload = true; }
                break;
            case Types.RateType.Rate_3:
                if (nDiceA <= 3) { bReload = true; }
                break;
            case Types.RateType.NoRate:
                return false;
        }
        // A successful rate roll is reported through the world before the result is returned.
        if (bReload) { m_TheCounter.world.WriteRate(m_TheCounter, this, m_SmallWeaponValuesInput.RateType, nDiceA); }
        return bReload;
    }

    /// <summary>
    /// Only MG, FT and DC weapons can return more than 0. The base value applies only if the weapon
    /// has not fired, has no malfunction and is not destroyed. An FT outside a vehicle uses the
    /// range-based nFT_FirePower instead.
    /// </summary>
    public float GetFirePower(int nRange, int _nClosestKnownEnemyRange, bool _bInfantryMovedToNewHex, bool _bIsPinned, bool _bIsLoaded_in_Truck, bool _bIsLoaded)
    {
        float nFirePower = 0;
        if (!bIsMG && !bIsFT && !bIsDC) { return 0.0f; }
        switch (m_bHas_Fired_SW)
        {
            case false:
                if(!m_bis_malfunction && !m_bis_destroid_SW)
                {
                    if(bIsFT && !_bIsLoaded)
                    {
                        nFirePower = nFT_FirePower(nRange);
                    }
                    else
                    {
                        nFirePower = this.nFirePower;
                    }
                }
                break;
            case true: // Weapon already has been fired in this move
                break;
        }

        if(nFirePower == 0.0f) { return 0.0f; }

        // Pinned: FT and DC drop to 0, and all other types are halved.
        if (_bIsPinned) 
        {
            if(bIsFT || bIsDC)
            {
                nFirePower = 0.0f;
                return 0.0f;
            }
            nFirePower /= 2.0f;
        }

        if (!bIsFT && !bIsDC) {
            // Only when both the infantry and this weapon moved: an LMG, which includes a
            // dismantled German MMG or HMG, is halved, and the other MG types drop to 0.
            if (_bInfantryMovedToNewHex && m_bMovedToNewHex) {
                if (bIsLMG) // only LMG moved to new Hex half
                {
                    nFirePower /= 2.0f;
                }
                else // MMG HMG and MTR in Infantry Combat Phase are not allowed to fire when moved else defensive shots
                {
                    nFirePower = 0.0f;
                    return 0.0f;
                }
            }
        }

        // The nested if applies only while the counter is loaded and fire power is still positive.
        // Example: an LMG with base 4 that is pinned becomes 2, then 1 when loaded, then 0.5 in a
        // truck. A loaded MG that is not an LMG gives 0.
        if(_bIsLoaded)
        if (nFirePower > 0)
        {
            if(bIsLMG )
            {
                nFirePower /= 2.0f;
                if (_bIsLoaded_in_Truck) // Is in unbutton vehicle 4.1.13
                {
                    nFirePower /= 2.0f;
                }

            }
            else
            {
                nFirePower = 0;
            }

        }

        return nFirePower;
    }

    public bool bJustFired
    {
        get { return m_bJustFired; }
        set { m_bJustFired = value; }
    }

    /// <summary>
    /// Records the shot context and resolves its dice. It also overwrites m_TheCounter, which makes
    /// the weapon count as possessed. A first die of 0 returns right after the target is stored,
    /// leaving every flag unchanged.
    /// </summary>
    public void SetRate_HasFired_Malfunction(World _world, Counter _theCounter, int nDiceA, int nDiceB, Hex h, Types.ActionType _actionType, Vector3 _vFireTarget, int nSoldierNumber)
    {
        world = _world;
        m_TheCounter = _theCounter;
        m_ActionType = _actionType;
        m_FireTargetHex = h;
        vFireTarget = _vFireTarget;

        // Result flyers start two units above the centre of the firing counter's hex.
        Vector3 v = new Vector3(0, 2, 0) + m_TheCounter.actualCounterHex.center;

        if (nDiceA == 0) { return; }

        // LATW and FT shots are always marked fired. A PF is destroyed by firing. Any other weapon
        // whose dice total reaches nMalfunction is destroyed on a fifty-fifty chance, shown as out
        // of ammo. Example: nMalfunction 11 with dice 5 and 6 totals 11, so bIsFiftyFifty decides.
        if (m_ActionType == Types.ActionType.Fire_LATW || m_ActionType == Types.ActionType.Fire_LATW_OutDoor || m_ActionType == Types.ActionType.Fire_FT_Infantry || m_ActionType == ActionType.Fire_FT_Vehicle)
        {
            m_bHas_Fired_SW = true;
            m_bHas_TriedRepair_MG = true;
            nBackBlastDiceA = nDiceA;
            if (bIsPF)
            {
                m_bis_destroid_SW = true;
            } else if (nDiceA + nDiceB >= nMalfunction)
            {
                if (world.bIsFiftyFifty())
                {
                    world.CreateResultFlyer(v).FlyToTarget(Types.WeaponActionType.OutOfAmmo, this, v, nSoldierNumber);
                    m_bis_destroid_SW = true;
                }
            }
        }
        else
        {
            // For other shots, an MG sets m_bJustFired. If bReload accepts the first die and no
            // malfunction is set, a Reload flyer appears and the weapon stays unfired; otherwise
            // it is marked fired.
            if (bIsMG)
            {
                m_bJustFired = true; // when shut Infantry Fire 0..x
            }

            if (bReload(nDiceA) && !m_bis_malfunction) 
            { 
                ResultFlyer ff = _world.CreateResultFlyer(v);
                if(world.Phase == Phase.RoutPhase) 
                {
                    Debug.Log("Relaod in Roat Phase!");
                }
                ff.FlyToTarget(Types.WeaponActionType.Reload, this, v, nSoldierNumber);
            }
            else { 
                m_bHas_Fired_SW = true; }
            m_bHas_TriedRepair_MG = true; // MG and HMG setting is set internally as tried once to true when LMG tried it next time with another malfunction LMG can be removed
        }


        // Mortar and smoke shots reach this block after passing through the rate check above. A
        // dice total at or above nMalfunction malfunctions the weapon on a fifty-fifty chance, and
        // adds 2 to the number passed to the following out-of-ammo flyer.
        if (m_ActionType == Types.ActionType.Fire_MTR || m_ActionType == Types.ActionType.Fire_Smoke)
        {
            int nMovementMod = 0;
            if (nDiceA + nDiceB >= nMalfunction)
            {
                if (world.bIsFiftyFifty())
                {
                    nMovementMod += 2;
                    world.CreateResultFlyer(v).FlyToTarget(WeaponActionType.Malfunction, this, v, nSoldierNumber);
                    SetMG_malfunction();
                }
            }

            if (m_ActionType == Types.ActionType.Fire_Smoke)
            {
                // Smoke runs out when the dice total plus the ammo modifier reaches nSmoke.
                // Example: nSmoke 8 with Low ammo (+1) and dice 3 and 4 gives 8, so smoke runs
                // out; with Max ammo (-1) the total is 6 and smoke remains.
                int nMod = 0;
                switch (m_AmmoLevel)
                {
                    case AmmoLevelType.Low: nMod = 1; break;
                    case AmmoLevelType.Normal: break;
                    case AmmoLevelType.Max: nMod = -1; break;
                    default: break;
                }
                if (nDiceA + nDiceB + nMod >= nSmoke)
                {
                    world.CreateResultFlyer(v).FlyToTarget(Types.WeaponActionType.OutOfAmmo, this, v, nSoldierNumber + nMovementMod);
                    SetOutOfSmoke();
                }
            }
        }
    }

    /// <summary>
    /// Stores the container that Fire_in_Update later passes to the MG fire, the shells and the
    /// explosion lookup.
    /// </summary>
    public void InsertBulletInfo(DisplayContainer _DisplayContainer)
    {
        m_DisplayContainer = _DisplayContainer;
    }


    /// <summary>
    /// Plays the visual for the last stored shot according to weapon type. MG fire spawns at the
    /// muzzle, while mortar and LATW shots spawn a muzzle flash and a shell. A destroyed LATW is
    /// then dropped by its infantry; a destroyed FT only logs.
    /// </summary>
    public void Fire_in_Update(World world, Counter _theCounter)
    {
        if (bIsMG)
        {
            m_fFireStartDelay = UnityEngine.Random.Range(0.0f, 0.3f);

            // The fire object is parented to Muzzle so it moves with the weapon, and it receives
            // the random start delay.
            MGFire f = Instantiate(world.MGFire3_Prefab, Muzzle.position, Muzzle.rotation);
            if (f)
            {
                f.transform.parent = Muzzle;
                f.FireSoldier_MG_At(world, vFireTarget, m_FireTargetHex, m_fFireStartDelay, _theCounter.m_Nationality, m_DisplayContainer);
            }
            else
            {
                if (!m_TheCounter.world.bIsNotMe)
                {
                    Debug.Log("f= null");
                }
            }
        }
        else if(bIsMTR)
        {
            world.CreateGunMuzzleFlash(null, Muzzle, Types.ActionType.Fire_MTR, 1);
            ShellFollowLine MultipleUseShell = UnityEngine.Object.Instantiate(world.MRTShell, Muzzle.position, Muzzle.rotation);

            MultipleUseShell.MortarFlyToTarget(world, m_FireTargetHex, Muzzle.position, vFireTarget, world.GetExplosionPrefab(null, ActionType.Fire_MTR, m_DisplayContainer, m_FireTargetHex), nGunCaliber, m_DisplayContainer); //hit does not matter existing later on
        }
        else if( bIsLATW)
        {
            world.CreateGunMuzzleFlash(null, Muzzle, Types.ActionType.Fire_LATW, 1);
            ShellFollowLine MultipleUseShell = UnityEngine.Object.Instantiate(world.LATWShell, Muzzle.position, Muzzle.rotation);

            // The point from PointInDistanceToTarget with distance 4 then has its height
            // increased, not replaced, by the hex centre's height plus 0.1.
            Vector3 vTarget = PointInDistanceToTarget(Muzzle.position, m_FireTargetHex.center, 4.0f);
            vTarget.y += m_FireTargetHex.center.y + 0.1f;
            MultipleUseShell.FlyToTarget(0, world, AnimateDamageType.LATW, m_FireTargetHex, Muzzle.position, vTarget, 0, world.GetExplosionPrefab(null, ActionType.Fire_LATW, m_DisplayContainer, m_FireTargetHex), 1, ActionType.Fire_LATW, m_DisplayContainer); //hit does not matter existing later on

            // Destruction was decided earlier in SetRate_HasFired_Malfunction, and the weapon is
            // only removed from its infantry here, after the shot visual has been created.
            if(m_bis_destroid_SW && m_TheCounter != null)
            {
                if(m_TheCounter.world.bIsMe) { Debug.Log(" destroid LATW " + sName); }
                m_TheCounter.pInfantry.DropOneSmallWeapon(this);
            }
        }
        else if(bIsFT)
        {
            if (m_bis_destroid_SW && m_TheCounter != null)
            {
                if (m_TheCounter.world.bIsMe) { Debug.Log(" destroid FT  " + sName); }
            }
        }
    }

    /// <summary>
    /// Scales the given value by range: range 0 triples it, range 1 doubles it, beyond nNormalRange
    /// halves it, and beyond twice nNormalRange gives 0. A LATW always gives 0. Example: value 4
    /// and normal range 6 give 12, 8, 4, 2 and 0 at ranges 0, 1, 3, 9 and 13.
    /// </summary>
    public float GetFirePowerAtRange(int nRange, int MGFirePower)
    {
        if (bIsLATW) { return 0.0f; }

        if (nRange > 2 * nNormalRange) { return 0.0f; }
        float _MGFirePower = MGFirePower;

        if (nRange == 0)
        {
            _MGFirePower *= 3.0f;
        }
        else if (nRange == 1)
        {
            _MGFirePower *= 2.0f;
        }
        else if (nRange > nNormalRange)
        {
            _MGFirePower = (_MGFirePower / 2.0f);
        }

        return _MGFirePower;
    }

    pInfantry m_pOwningInfantry
    {
        get
        {
            if(m_TheCounter == null) { return null; }
            return m_TheCounter.pInfantry;
        }
    }

    public string sLoadingID
    {
        get
        {
            return m_sLoadingID;
        }
    }

    Hex m_SetupHex;
    public Hex SetupHex
    {
        get
        {
            return m_SetupHex;
        }
    }

    public bool bIsActive
    {
        get
        {
            return m_bIsActive;
        }
    }

    public void SetActive(bool _bActive)
    {
        m_bIsActive = _bActive;
    }

    string m_sLoadingID;
    int m_ScenarioYear = 0;
    /// <summary>
    /// Stores the year minus 1900, the form that all the year checks compare against, such as 43,
    /// 44 or 45.
    /// </summary>
    public void SetScenarioYear(int _ScenarioYear)
    {
        m_ScenarioYear = _ScenarioYear - 1900;
    }

    int m_ScenarioMonth = 0;

    /// <summary>
    /// Loads per-scenario state: ammo level, year minus 1900 (logging an error if negative), month
    /// as given, loading id, setup hex, and the malfunction, destroyed and dismantled flags from
    /// the SetupPosition.
    /// </summary>
    public void SetValue(SetupPosition sp, string _sLoadingID, int _ScenarioYear, int _ScenarioMonth, AmmoLevelType _AmmoLevel ) {

        m_AmmoLevel = _AmmoLevel;
        m_ScenarioYear = _ScenarioYear - 1900;
        m_ScenarioMonth = _ScenarioMonth;

        if (m_ScenarioYear < 0)
        {
            Debug.LogError("Wrong year " + m_ScenarioYear);
        }

        m_sLoadingID = _sLoadingID;
        m_SetupHex = sp.SetupHex;

        m_bis_malfunction = sp.bis_malfunction_SW;
        m_bis_destroid_SW = sp.bis_destroid_SW;
        m_bIsDismantled = sp.bIsDismantled_SW;
    }

    bool m_bIsDismantled = false;
    public bool bIsDismantled
    {
        get
        {
            return m_bIsDismantled;
        }
    }

    public bool bCanDismantle
    {
        get
        {
            // no dismantle if in water
            if (m_SmallWeaponValuesInput.CanDismantel)
            {
                // An unowned weapon follows only the data flag. Only an owning counter in water
                // blocks dismantling.
                if(m_TheCounter != null)
                {
                    if (m_TheCounter.bIsInWater)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Toggles the flag without any checks, in both directions. Dismantle is the guarded one-way
    /// path. The flag changes RateType, ranges, fire power, sprite, nPP and the LMG classification.
    /// </summary>
    public void SwitchDM()
    {
        m_bIsDismantled = !m_bIsDismantled;
        return;
    }

    /// <summary>
    /// Only an assembled weapon that bCanDismantle allows is switched, after which the owning
    /// infantry refreshes its soldiers. This requires an owner, because m_pOwningInfantry is used
    /// without a null check.
    /// </summary>
    public void Dismantle()
    {
        if (m_bIsDismantled) // allready is dismateld
        {
            return;
        }
        if (!bCanDismantle)
        {
            return;
        }
        SwitchDM();
        
        m_pOwningInfantry.ShowSoldiers(); 
    }


    bool m_bHas_TriedRepair_MG = true; // gets set to false when a LMG is used, it means that it gets a new try at each new malfunctioning roll

    public int nLongRange
    {
        get
        {
            if (bIsGermanDismantledMMG_HMG)
            {
                return m_SmallWeaponValuesInput.nDismantledLongRange;
            }
            return m_SmallWeaponValuesInput.nLongRange;
        }
    }

    /// <summary>
    /// Checked in the order Bazooka, FT, PF, dismantled German MMG or HMG, then the data value. A
    /// PF outside years 43 to 45 returns 0, so the range checks accept it only at range 0.
    /// </summary>
    public int nNormalRange
    {
        get // changes with year
        {
            if (bIsBazooka)
            {
                // 43 avd to 44 use range 4 only, 45 you can onlye use it in movement up to 5
                if (m_ScenarioYear == 45) { return 5; } 
                return 4;
            }
            if (bIsFT)
            {
                return 2;
            }
            if(bIsPF)
            {
                if (m_ScenarioYear == 45) { return 3; }
                if (m_ScenarioYear == 44) { return 2; }
                if (m_ScenarioYear == 43) { return 1; }
                return 0;
            }
            if (bIsGermanDismantledMMG_HMG)
            {
                return m_SmallWeaponValuesInput.nDismantledNormalRange;
            }
            return m_SmallWeaponValuesInput.nNormalRange;
        }
    }

    public int nMinRange
    {
        get
        {
            return m_SmallWeaponValuesInput.nMinRange;
        }
    }

    /// <summary>
    /// A dismantled weapon has 0 fire power unless it is a German MMG or HMG, which use the
    /// dismantled value. Reading this for an FT logs an error but still returns the data value.
    /// </summary>
    public int nFirePower
    {
        get
        {
            if (bIsFT) { Debug.LogError("this is a FT"); }

            if (!m_bIsDismantled)
            {
                return m_SmallWeaponValuesInput.nFirePower;
            }
            if (bIsGermanDismantledMMG_HMG)
            {
                return m_SmallWeaponValuesInput.nDismanteldFirePower;
            }
            return 0;
        }
    }

    /// <summary>
    /// Full value at ranges up to 1, integer-halved at range 2, and 0 beyond. Example: 24 gives 24,
    /// 24, 12 and 0 at ranges 0 to 3, and 5 gives 2 at range 2.
    /// </summary>
    public int nFT_FirePower(int nRange)
    {
        if (!bIsFT) { Debug.LogError("this is not a FT"); }

        if (nRange > 2) { return 0; }

        if (nRange > 1) { return m_SmallWeaponValuesInput.nFirePower/2; }

        return m_SmallWeaponValuesInput.nFirePower;
    }

    public Types.SmallWeaponType SmallWeaponType
    {
        get
        {
            return m_SmallWeaponValuesInput.SmallWeaponType;
        }
    }


    public Types.ProbaType Malfunction
    {
        get 
        { 
            return m_SmallWeaponValuesInput.Malfunction;
        }
    }

    /// <summary>
    /// Any value other than P_2 to P_12 maps to 0, so the malfunction checks succeed for any
    /// non-negative dice total.
    /// </summary>
    int nMalfunction
    {
        get
        {
            int nMalf = 0;
            switch (m_SmallWeaponValuesInput.Malfunction)
            {
                case ProbaType.P_2: nMalf = 2; break;
                case ProbaType.P_3: nMalf = 3; break;
                case ProbaType.P_4: nMalf = 4; break;
                case ProbaType.P_5: nMalf = 5; break;
                case ProbaType.P_6: nMalf = 6; break;
                case ProbaType.P_7: nMalf = 7; break;
                case ProbaType.P_8: nMalf = 8; break;
                case ProbaType.P_9: nMalf = 9; break;
                case ProbaType.P_10: nMalf = 10; break;
                case ProbaType.P_11: nMalf = 11; break;
                case ProbaType.P_12: nMalf = 12; break;
            }
            return nMalf;
        }
    }

    public Sprite SW_Sprite
    {
        get {
            if (m_bIsDismantled)
            {
                return m_SmallWeaponValuesInput.Dismanteld_Sprite;
            }
            else
            {
                return m_SmallWeaponValuesInput.Normal_Sprite;
            }
        }
    }

    public Types.Nationality Nationality
    {
        get { return m_SmallWeaponValuesInput.Nationality; }
    }

    /// <summary>
    /// With an owner, it combines the weapon name, the infantry's debug name and the data key;
    /// without an owner it is just the name.
    /// </summary>
    public string sDebugName
    {
        get
        {
            if (m_pOwningInfantry != null)
            {
                return sName + " " + m_pOwningInfantry.sDebugName + " " + m_SmallWeaponValuesInput.sKey;
            }
            else
            {
                return m_SmallWeaponValuesInput.sName;
            }
        }
    }

    public string sName
    {
        get
        {
            return m_SmallWeaponValuesInput.sName;
        }
    }

    public string sNameSprite
    {
        get
        {
            // A dismantled German MMG or HMG uses one of two fixed sprite tags, chosen by whether
            // the data type is HMG. Every other weapon uses the tag from its data.
            if(!bIsGermanDismantledMMG_HMG)
            {
                return m_SmallWeaponValuesInput.sNameSprite;
            }
            if(m_SmallWeaponValuesInput.SmallWeaponType == SmallWeaponType.HMG) { return "<sprite=184>"; }
            else { return "<sprite=185>"; }
        }
    }

    public Types.RepairType RepairType { get { return m_SmallWeaponValuesInput.RepairType; } }

    public bool bCanRepair
    {
        get { return bis_malfunction && !bis_destroid_SW; }
    }

    /// <summary>
    /// Rolls one die against the repair number, which is 1, 2 or 3, or 0 for any other RepairType.
    /// A success clears the malfunction and fired flags. A 6 destroys the weapon and makes its
    /// infantry drop it. Any other failure marks repair as tried. Example: Repair_2 repairs on 1 or
    /// 2. Requires an owner.
    /// </summary>
    public void bTryRepair(Vector3 v, World world)
    { 
        int nDiceA = myFunctions.Functions.Dice6();

        {
            int nTo = 0;
            switch (m_SmallWeaponValuesInput.RepairType)
            {
                case RepairType.Repair_1: nTo = 1; break;
                case RepairType.Repair_2: nTo = 2; break;
                case RepairType.Repair_3: nTo = 3; break;
            }

            int nMovementMod = 0;
            ResultFlyer ff = world.CreateResultFlyer(m_TheCounter.actualCounterHex, ref nMovementMod);

            if (nDiceA <= nTo)
            {
                m_bis_malfunction = false;
                m_bHas_Fired_SW = false;
                ff.FlyToTarget(WeaponActionType.Repaired, this, m_TheCounter.actualCounterHex.center, nMovementMod);
            }
            else
            {// failed try again
                if (nDiceA == 6)
                {
                    m_bis_destroid_SW = true;
                    ff.FlyToTarget(WeaponActionType.Destroyed, this, m_TheCounter.actualCounterHex.center, nMovementMod);
                    m_pOwningInfantry.DropOneSmallWeapon(this);
                }
                else
                {
                    m_bHas_TriedRepair_MG = true;
                    ff.FlyToTarget(WeaponActionType.FailedRepair, this, m_TheCounter.actualCounterHex.center, nMovementMod);
                }
            }
        }
    }


    public bool bIsBazooka { get { return m_SmallWeaponValuesInput.bIsBazooka; } }
    public bool bIsPF { get { return m_SmallWeaponValuesInput.bIsPF; } }
    public bool bIsPSK { get { return m_SmallWeaponValuesInput.bIsPSK; } }
    public bool bIsLATW { get { return m_SmallWeaponValuesInput.bIsLATW; } }
    public bool bIsATR { get { return m_SmallWeaponValuesInput.bIsATR; } }
    public bool bIsMG { get { return m_SmallWeaponValuesInput.bIsMG; } }
    /// <summary>
    /// A dismantled German MMG or HMG counts as an LMG and drops out of bIsMMG_HMG_MTR, so the LMG
    /// rules for moving and loading apply to it instead.
    /// </summary>
    public bool bIsLMG { get { return m_SmallWeaponValuesInput.bIsLMG || bIsGermanDismantledMMG_HMG; } }
    public bool bIsMMG_HMG_MTR { get { return m_SmallWeaponValuesInput.bIsMMG_HMG_MTR && !bIsGermanDismantledMMG_HMG; } }
    public bool bIsFT { get { return m_SmallWeaponValuesInput.bIsFT; } }
    public bool bIsDC { get { return m_SmallWeaponValuesInput.bIsDC; } }
    public bool bIsRadio { get { return m_SmallWeaponValuesInput.bIsRadio; } }
    public bool bIsMTR { get { return m_SmallWeaponValuesInput.bIsMTR; } }
    public bool bIsGermanDismantledMMG_HMG { get { return m_SmallWeaponValuesInput.Nationality == Nationality.German && m_bIsDismantled && m_SmallWeaponValuesInput.bIsMMG_HMG; } }

    public int nPP
    {
        get
        {
            if (m_bIsDismantled) { return m_SmallWeaponValuesInput.nDismanteld_PP; }
            return m_SmallWeaponValuesInput.nPP;
        }
    }

    /// <summary>
    /// Reads the assembled data value rather than nPP, so dismantling never changes it. Example: 3
    /// counts as big and 2 does not.
    /// </summary>
    public bool bIsBig { get { return m_SmallWeaponValuesInput.nPP > 2; } }

    /// <summary>
    /// Takes the full year, such as 1943, unlike the stored scenario year. American LMGs are always
    /// excluded. German PFs are excluded before month 8 of 1943 and PSKs before month 2 of 1943.
    /// Russian weapons are never excluded.
    /// </summary>
    public bool bExcludeFromScenarioEditForDate(Types.Nationality nat, int nYear, int nMonth)
    {
        bool bExclude = false;
        switch (nat)
        {
            case Nationality.American:
                if (this.bIsLMG) { bExclude = true; }
                break;
            case Nationality.German:
                if (this.bIsPF)
                {
                    if (nYear < 1943) { bExclude = true; }
                    if (nYear == 1943 && nMonth < 8) { bExclude = true; }
                }
                if (this.bIsPSK)
                {
                    if (nYear < 1943) { bExclude = true; }
                    if (nYear == 1943 && nMonth < 2) { bExclude = true; }
                }

                break;
            case Nationality.Russian:
                break;
        }

        return bExclude;
    }
}
