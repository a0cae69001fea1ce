/*
 * Fills an army overview for one nationality with scroll-list entries: vehicles in one panel,
 * infantry in a second and small weapons in a third. ShowArmy instantiates an entry prefab per
 * unit, initialises it with the unit and its values, parents it under the matching panel and
 * records it. Vehicle entries also get their own tank copy, which is recorded separately.
 * ButtonClose destroys every recorded entry and tank copy, empties both lists and hides the panel.
 * ShowArmy only appends to these lists, so ButtonClose is what clears a previous display before
 * the next one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Army Overview: shows the list of all vehicle / weapons that exist in this army
/// </summary>
public class PanelShowArmyUI : MonoBehaviour
{
    /// <summary>
    /// Entries instantiated and listed by ShowArmy; ButtonClose destroys them.
    /// </summary>
    private List<UnitScrollContentToggle> aScrollContentToggle = new List<UnitScrollContentToggle>();
    /// <summary>
    /// Tank copies made for vehicle entries, kept so that ButtonClose can destroy them together
    /// with the entries.
    /// </summary>
    private List<pTank> aTankClones = new List<pTank>();

    private GameUI GameUI;
    private World world;

    public RectTransform Player_Panel_Vehicle;
    public RectTransform Player_Panel_Infantry;
    public RectTransform Player_Panel_SW;

    public UnitScrollContentToggle VehicleScrollContentTogglePrefab;
    public UnitScrollContentToggle InfantryScrollContentTogglePrefab;
    public UnitScrollContentToggle SmallWeaponScrollContentTogglePrefab;


    /// <summary>
    /// Destroy all entries in the overview list.
    /// </summary>
    public void ButtonClose()
    {
        // destroy table-entries

        foreach (UnitScrollContentToggle g in this.aScrollContentToggle)
        {
            Destroy(g.gameObject);
        }

        // Clearing after destroying keeps the list from holding destroyed objects when ShowArmy
        // runs again.
        this.aScrollContentToggle.Clear();

        foreach (pTank pt in this.aTankClones)
        {
            Destroy(pt.gameObject);
        }
        this.aTankClones.Clear();

        // Hiding comes last, after all entries and copies are gone.
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Display list of all vehicle / weapons that exist in this army
    /// </summary>
    /// <param name="nat"></param>
    /// <param name="_world"></param>
    public void ShowArmy(Types.Nationality nat, World _world)
    {
        // The world is kept so ScenarioLoader can supply the prefab lists and lookups below.
        this.world = _world;


        // vehicle / tanks
        foreach (pTank Tank in this.world.ScenarioLoader.aTankPrefabs)
        {
            // Each tank prefab is read through its VehicleValuesInput component; that component's
            // nationality decides whether the tank belongs to this army.
            VehicleValuesInput vInput = Tank.gameObject.GetComponent<VehicleValuesInput>();
            if (vInput.Nationality == nat)
            {
                // Prefabs whose military type is MTR are left out of the overview.
                if (vInput.militaryType != Types.MilitaryType.MTR)
                {
                    // The toggle gets its own copy of the tank prefab, so the prefab in
                    // ScenarioLoader is not changed; the copy is destroyed in ButtonClose.
                    pTank pt = UnityEngine.Object.Instantiate<pTank>(Tank);
                    // Only a copy that was created is recorded and given an entry.
                    if (pt != null)
                    {
                        this.aTankClones.Add(pt);
                        UnitScrollContentToggle t = UnityEngine.Object.Instantiate<UnitScrollContentToggle>(VehicleScrollContentTogglePrefab);
                        t.Init(pt);

                        // set nation
                        t.transform.SetParent(Player_Panel_Vehicle, false);

                        this.aScrollContentToggle.Add(t);
                    }
                }
            }
        }

        
        



        // differnce depending on nationality / trucks
        switch (nat)
        {
            case Types.Nationality.German:
            {
                foreach (InfantryValuesInput InfantryValues in this.world.ScenarioLoader.aGermanInfantryValuesInput)
                {
                    UnitScrollContentToggle t = UnityEngine.Object.Instantiate<UnitScrollContentToggle>(InfantryScrollContentTogglePrefab);
                    // The prefab is looked up from the values and the nationality, and is passed
                    // to the entry together with those values.
                    pInfantry Infantry = this.world.ScenarioLoader.GetInfantryPrefab(InfantryValues, Types.Nationality.German);
                    t.Init(Infantry, InfantryValues);
                    aScrollContentToggle.Add(t);

                    // set leader
                    if (Infantry.bIsLeader == true || Infantry.bIsHero == true || Infantry.bIsSniper == true)
                    { t.transform.SetParent(Player_Panel_Infantry, false); }
                    else
                    { t.transform.SetParent(Player_Panel_Infantry, false); }
                }
            }
            break;
            case Types.Nationality.Russian:
            {
                foreach (InfantryValuesInput InfantryValues in this.world.ScenarioLoader.aRussianInfantryValuesInput)
                {
                    UnitScrollContentToggle t = UnityEngine.Object.Instantiate<UnitScrollContentToggle>(InfantryScrollContentTogglePrefab);
                    pInfantry Infantry = this.world.ScenarioLoader.GetInfantryPrefab(InfantryValues, Types.Nationality.Russian);
                    t.Init(Infantry, InfantryValues);
                    aScrollContentToggle.Add(t);

                    // set leader
                    if (Infantry.bIsLeader == true || Infantry.bIsHero == true || Infantry.bIsSniper == true)
                    { t.transform.SetParent(Player_Panel_Infantry, false); }
                    else
                    { t.transform.SetParent(Player_Panel_Infantry, false); }
                }
            }
            break;
            case Types.Nationality.American:
            {
                foreach (InfantryValuesInput InfantryValues in this.world.ScenarioLoader.aAmericanInfantryValuesInput)
                {
                    UnitScrollContentToggle t = UnityEngine.Object.Instantiate<UnitScrollContentToggle>(InfantryScrollContentTogglePrefab);
                    pInfantry Infantry = this.world.ScenarioLoader.GetInfantryPrefab(InfantryValues, Types.Nationality.American);
                    // For American infantry, an entry is initialised, listed and placed only when
                    // a prefab is found for its values.
                    if (Infantry != null)
                    {
                        t.Init(Infantry, InfantryValues);
                        aScrollContentToggle.Add(t);

                        // set leader
                        if (Infantry.bIsLeader == true || Infantry.bIsHero == true || Infantry.bIsSniper == true)
                        { t.transform.SetParent(Player_Panel_Infantry, false); }
                        else
                        { t.transform.SetParent(Player_Panel_Infantry, false); }
                    }
                }
            }
            break;
        }

        // differnce depending on nationality / weapons
        switch (nat)
        {
            case Types.Nationality.German:
                foreach (SmallWeaponValuesInput SmallWeaponValues in this.world.ScenarioLoader.aGermanSmallWeaponValuesInputPrefab)
                {
                    UnitScrollContentToggle t = UnityEngine.Object.Instantiate<UnitScrollContentToggle>(SmallWeaponScrollContentTogglePrefab);
                    // The weapon prefab is looked up from its values alone. Entries without a
                    // prefab are not initialised, listed or placed.
                    pSmallWeapon SmallWeapon = this.world.ScenarioLoader.GetSmallWeaponPrefab(SmallWeaponValues);
                    if (SmallWeapon != null)
                    {
                        t.Init(SmallWeapon, SmallWeaponValues);


                        aScrollContentToggle.Add(t);
                        // Small-weapon entries go to their own panel, also keeping local layout
                        // values.
                        t.transform.SetParent(Player_Panel_SW, false);
                    }
                }
                break;
            case Types.Nationality.Russian:
                foreach (SmallWeaponValuesInput SmallWeaponValues in this.world.ScenarioLoader.aRussianSmallWeaponValuesInputPrefab)
                {
                    UnitScrollContentToggle t = UnityEngine.Object.Instantiate<UnitScrollContentToggle>(SmallWeaponScrollContentTogglePrefab);
                    pSmallWeapon SmallWeapon = this.world.ScenarioLoader.GetSmallWeaponPrefab(SmallWeaponValues);
                    if (SmallWeapon != null)
                    {
                        t.Init(SmallWeapon, SmallWeaponValues);


                        aScrollContentToggle.Add(t);
                        t.transform.SetParent(Player_Panel_SW, false);
                    }
                }
                break;
            case Types.Nationality.American:
                foreach (SmallWeaponValuesInput SmallWeaponValues in this.world.ScenarioLoader.aAmericanSmallWeaponValuesInputPrefab)
                {
                    UnitScrollContentToggle t = UnityEngine.Object.Instantiate<UnitScrollContentToggle>(SmallWeaponScrollContentTogglePrefab);
                    pSmallWeapon SmallWeapon = this.world.ScenarioLoader.GetSmallWeaponPrefab(SmallWeaponValues);
                    if (SmallWeapon != null)
                    {
                        t.Init(SmallWeapon, SmallWeaponValues);
                        

                        aScrollContentToggle.Add(t);
                        t.transform.SetParent(Player_Panel_SW, false);
                    }
                }
                break;
        }
    }
}
