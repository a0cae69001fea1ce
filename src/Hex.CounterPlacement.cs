/*
 * Tracks which counters, wrecks, loose small weapons and flags sit in one hex, and answers rule
 * questions about them. Counters are kept in three lists by side: axis, allied and neutral. The
 * add and remove methods keep these lists in step with the single vehicle slot and the infantry
 * position marker. During play they also keep sight, fire, sort order and melee state in step.
 * Each friendly-unit query picks one side's list from the faction passed in and returns on the
 * first match. Placing soldiers, flags and weapon mini flags is handed to the hex's two position
 * grids.
 */
using System.Collections.Generic;
using UnityEngine;
using Types;

public partial class Hex : System.IComparable<Hex> {

    /// <summary>
    /// The six hex sides, in order around the hex starting from the top-left corner.
    /// </summary>
    private enum Edges { topLeft, topRight, centerRight, bottomRight, bottomLeft, centerLeft }

    /// <summary>
    /// Any faction other than Axis, Neutral included, is checked against the allied list. The loop
    /// returns true at the first leader that is not in melee and is not k itself, so a leader
    /// asking the question never counts itself.
    /// </summary>
    public bool bHasFriendlyLeaderNotMelee(Fraction f, Counter k) {
        if (f == Fraction.Axis) {
            foreach (Counter count in aAxisCounter) {
                if (count.bIsLeader && count != k && !count.bIsInMelee)
                    return true;
            }
        } else {
            foreach (Counter count in aAlliedCounter) {
                if (count.bIsLeader && count != k && !count.bIsInMelee)
                    return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Like the leader test above, but the leader must also not be broken, desperate or
    /// stunned/shocked. One good leader outside melee, other than k, is enough.
    /// </summary>
    public bool bHasFriendlyUnBrokenLeaderNotMelee(Fraction f, Counter k) {
        if (f == Fraction.Axis) {
            foreach (Counter count in aAxisCounter) {
                if (count.bIsLeader && !count.bIsBroken_OR_Desperate_OR_StunShock && !count.bIsInMelee && count != k)
                    return true;
            }
        } else {
            foreach (Counter count in aAlliedCounter) {
                if (count.bIsLeader && !count.bIsBroken_OR_Desperate_OR_StunShock && !count.bIsInMelee && count != k)
                    return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns true at the first MMC other than k that is broken, desperate or stunned/shocked and
    /// not in melee.
    /// </summary>
    public bool bHasFriendlyBrokenMMCsNotMelee(Fraction f, Counter k) {
        if (f == Fraction.Axis) {
            foreach (Counter count in aAxisCounter) {
                if (count.bIsMMC && count.bIsBroken_OR_Desperate_OR_StunShock && !count.bIsInMelee && count != k)
                    return true;
            }
        } else {
            foreach (Counter count in aAlliedCounter) {
                if (count.bIsMMC && count.bIsBroken_OR_Desperate_OR_StunShock && !count.bIsInMelee && count != k)
                    return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Checks only the bIsBrokenDesperate flag, not the wider broken, desperate or stunned test
    /// used by the other MMC queries.
    /// </summary>
    public bool bHasFriendlyBrokenDesperateMMCsNotMelee(Fraction f, Counter k) {
        if (f == Fraction.Axis) {
            foreach (Counter count in aAxisCounter) {
                if (count.bIsMMC && count.bIsBrokenDesperate && !count.bIsInMelee && count != k)
                    return true;
            }
        } else {
            foreach (Counter count in aAlliedCounter) {
                if (count.bIsMMC && count.bIsBrokenDesperate && !count.bIsInMelee && count != k)
                    return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns true for an MMC other than k that is broken, desperate or stunned/shocked and not in
    /// melee. It uses the same conditions as bHasFriendlyBrokenMMCsNotMelee.
    /// </summary>
    public bool bHasFriendlyBrokenMMCs_notThisNotMelee(Fraction f, Counter k) {
        if (f == Fraction.Axis) {
            foreach (Counter count in aAxisCounter) {
                if (count.bIsMMC && count.bIsBroken_OR_Desperate_OR_StunShock && !count.bIsInMelee && count != k)
                    return true;
            }
        } else {
            foreach (Counter count in aAlliedCounter) {
                if (count.bIsMMC && count.bIsBroken_OR_Desperate_OR_StunShock && !count.bIsInMelee && count != k)
                    return true;
            }
        }
        return false;
    }
    /// <summary>
    /// No counter is excluded here. Any infantry counter that is not broken and not in melee
    /// satisfies the test.
    /// </summary>
    public bool bHasFriendly_Infantry_UnBroken_NotMelee(Fraction f) {
        if (f == Fraction.Axis) {
            foreach (Counter count in aAxisCounter) {
                if (count.bIsInfantry && !count.bIsBroken_OR_Desperate_OR_StunShock && !count.bIsInMelee)
                    return true;
            }
        } else {
            foreach (Counter count in aAlliedCounter) {
                if (count.bIsInfantry && !count.bIsBroken_OR_Desperate_OR_StunShock && !count.bIsInMelee)
                    return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Adds one more condition to the infantry test: a counter with bIsManningGun set does not
    /// count.
    /// </summary>
    public bool bHasFriendly_Infantry_UnBroken_NotMelee_NotManningGun(Fraction f) {
        if (f == Fraction.Axis) {
            foreach (Counter count in aAxisCounter) {
                if (count.bIsInfantry && !count.bIsBroken_OR_Desperate_OR_StunShock && !count.bIsInMelee && !count.bIsManningGun)
                    return true;
            }
        } else {
            foreach (Counter count in aAlliedCounter) {
                if (count.bIsInfantry && !count.bIsBroken_OR_Desperate_OR_StunShock && !count.bIsInMelee && !count.bIsManningGun)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The first pass returns true at once on a broken crew or a broken leader, and notes whether
    /// any unbroken leader is present. Only if one is does a second pass look for a broken MMC.
    /// Example: one good leader and one broken squad gives true on the second pass. A broken squad
    /// with no leader gives false. Melee state plays no part.
    /// </summary>
    public bool bHasFriendlyBroken_CanRally(Fraction f) {
        bool bHasLeader = false;
        if (f == Fraction.Axis) {
            foreach (Counter count in aAxisCounter) {
                if (count.bIsCrew && count.bIsBroken_OR_Desperate_OR_StunShock)
                    return true;

                if (count.bIsLeader) {
                    if (count.bIsBroken_OR_Desperate_OR_StunShock) {
                        return true;
                    } else {
                        bHasLeader = true;
                    }
                }
            }
            if (bHasLeader) {
                foreach (Counter count in aAxisCounter) {
                    if (count.bIsMMC && count.bIsBroken_OR_Desperate_OR_StunShock) {
                        return true;
                    }
                }
            }
        } else {
            foreach (Counter count in aAlliedCounter) {
                if (count.bIsCrew && count.bIsBroken_OR_Desperate_OR_StunShock)
                    return true;
                if (count.bIsLeader) {
                    if (count.bIsBroken_OR_Desperate_OR_StunShock) {
                        return true;
                    } else {
                        bHasLeader = true;
                    }
                }
            }
            if (bHasLeader) {
                foreach (Counter count in aAlliedCounter) {
                    if (count.bIsMMC && count.bIsBroken_OR_Desperate_OR_StunShock) {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// There is one vehicle slot per hex. It holds the vehicle counter added last, and it is
    /// cleared when any vehicle counter is removed.
    /// </summary>
    public Counter TheVehicleInHex {
        get { return m_TheVehicleInHex; }
    }

    public bool bVehicleInHex {
        get {
            return (TheVehicleInHex != null);
        }
    }

    /// <summary>
    /// Unmanned guns are looked for only among neutral counters.
    /// </summary>
    public bool bHasUnMannedGun {
        get {
            foreach (Counter count in aNeutralCounter) {
                if (count.bIsUnMannedGun)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Returns the first unmanned gun in neutral-list order, or null when there is none.
    /// </summary>
    public Counter GetUnmannedGun() {
        foreach (Counter count in aNeutralCounter) {
            if (count.bIsUnMannedGun)
                return count;
        }
        return null;
    }

    /// <summary>
    /// Always returns a new list, which is empty when the hex has no unmanned gun.
    /// </summary>
    public List<Counter> GetUnmannedGuns() {
        List<Counter> aUnmannedGuns = new List<Counter>();
        foreach (Counter count in aNeutralCounter) {
            if (count.bIsUnMannedGun)
                aUnmannedGuns.Add(count);
        }
        return aUnmannedGuns;
    }

    /// <summary>
    /// Every wreck goes into aWrecks, but only vehicles that are not guns raise nHindranceWrecks.
    /// Example: a wrecked tank and a wrecked gun give two wrecks and a hindrance count of one.
    /// </summary>
    public void AddWreck(Counter c) {
        if (c.bIsVehicleNotGun) {
            nHindranceWrecks++;
        }
        aWrecks.Add(c);
    }

    /// <summary>
    /// Builds one letter per vehicle wreck, in list order. Non-vehicle wrecks and unit types
    /// outside the switch add nothing. Trucks get U when unarmed and K otherwise. Example: a tank
    /// wreck followed by an armed truck wreck gives "TK". The result is empty when there are no
    /// vehicle wrecks.
    /// </summary>
    public string sGetWreckHindrance() {
        string str = "";
        foreach (Counter count in aWrecks) {
            if (count.bIsVehicle) {
                switch (count.unitType) {
                    case UnitType.Tank:
                        str += "T";
                        break;
                    case UnitType.AssaultGun:
                        str += "L";
                        break;
                    case UnitType.Truck:
                        if (count.pTank.bUnArmed)
                            str += "U";
                        else
                            str += "K";
                        break;
                    case UnitType.HalfTrack:
                        str += "H";
                        break;
                    case UnitType.ArmoredCar:
                        str += "C";
                        break;
                }
            }
        }
        return str;
    }

    /// <summary>
    /// Uses the same letters as the wreck string, for the live vehicle only. It stays empty for a
    /// gun or for a vehicle whose bHasMovedToNewHex is set. A truck gets K when it has a weapon for
    /// the symbol, and U otherwise.
    /// </summary>
    public string sGetVehicleHindrance() {
        string str = "";

        if (TheVehicleInHex != null) {
            if (TheVehicleInHex.bIsVehicleNotGun) {
                if (!TheVehicleInHex.bHasMovedToNewHex) {
                    switch (TheVehicleInHex.unitType) {
                        case UnitType.Tank:
                            str += "T";
                            break;
                        case UnitType.AssaultGun:
                            str += "L";
                            break;
                        case UnitType.Truck:
                            if (TheVehicleInHex.pTank.bHasWeaponForSymbol)
                                str += "K";
                            else
                                str += "U";
                            break;
                        case UnitType.HalfTrack:
                            str += "H";
                            break;
                        case UnitType.ArmoredCar:
                            str += "C";
                            break;
                    }
                }
            }
        }

        return str;
    }

    /// <summary>
    /// Both the add and the remove refresh the grid's small-weapon mini flags, so the shown flags
    /// follow the list.
    /// </summary>
    public void AddUnpossessedSmallWeapon(pSmallWeapon sw) {
        aUnpossessedSmallWeapons.Add(sw);
        m_PosGrid.Refresh_SW_MiniFlags();
    }
    public void RemoveUnpossessedSmallWeapon(pSmallWeapon sw) {
        aUnpossessedSmallWeapons.Remove(sw);
        m_PosGrid.Refresh_SW_MiniFlags();
    }

    /// <summary>
    /// Each loose weapon gets its own coin flip. The symbols of all chosen weapons are joined into
    /// one string, and every flyer shows that string. The chosen weapons are collected in a
    /// separate list first, because removing them from aUnpossessedSmallWeapons while enumerating
    /// it would throw.
    /// </summary>
    public void DestroyRandomUnpossesedWeapon(World world) {
        string str = "";
        List<pSmallWeapon> sucountList = new List<pSmallWeapon>();
        foreach (pSmallWeapon sw in aUnpossessedSmallWeapons) {
            if (myFunctions.Functions.getRandomBool()) {
                sucountList.Add(sw);
                str += myFunctions.Functions.sGetSmallWeaponSymbol(sw);
            }
        }
        if (sucountList.Count > 0) {
            int i = 0;
            foreach (pSmallWeapon sw in sucountList) {
                // i is passed by reference. Whatever value CreateResultFlyer leaves in it is used
                // as the flyer index and for the start delay of i × 0.21.
                world.CreateResultFlyer(this, ref i).FlyToTargetDestroyedSW(str, i, center, i * 0.21f);
                RemoveUnpossessedSmallWeapon(sw);
                world.aDestroyedWeapons.Add(sw);
            }
        }
    }

    /// <summary>
    /// A counter already in its side's list is ignored, so repeated adds are harmless. A new axis
    /// or allied counter may take the vehicle slot, and its sight and fire state are set up. The
    /// position marker is shown in woods or buildings only for a counter that is not hidden.
    /// Neutral counters are only appended, with no sort and no sight or fire setup.
    /// </summary>
    public void AddCounter(Counter c) {
        switch (c.Fraction) {
            case Fraction.Axis:
                if (!aAxisCounter.Contains(c)) {
                    if (c.bIsVehicle) {
                        m_bVehicleInHex = true;
                        m_TheVehicleInHex = c;
                    }
                    aAxisCounter.Add(c);
                    SetCanSee(c);
                    AdjustCanFire(c);
                    if (bWoodsOrBuildingForPositionHex) {
                        if (!c.bHIP)
                            InfantryPositionHex.Show();
                    }
                    // Before the sort, nCompare is refreshed on every counter in the list: 1 for
                    // leaders and 0 for the rest.
                    foreach (Counter count in aAxisCounter) {
                        if (count.bIsLeader) {
                            count.nCompare = 1;
                        } else {
                            count.nCompare = 0;
                        }
                    }
                    aAxisCounter.Sort();
                }
                break;
            case Fraction.Allied:
                if (!aAlliedCounter.Contains(c)) {
                    if (c.bIsVehicle) {
                        m_bVehicleInHex = true;
                        m_TheVehicleInHex = c;
                    }
                    aAlliedCounter.Add(c);
                    SetCanSee(c);
                    AdjustCanFire(c);
                    if (bWoodsOrBuildingForPositionHex) {
                        if (!c.bHIP)
                            InfantryPositionHex.Show();
                    }
                    foreach (Counter count in aAlliedCounter) {
                        if (count.bIsLeader) {
                            count.nCompare = 1;
                        } else {
                            count.nCompare = 0;
                        }
                    }
                    aAlliedCounter.Sort();
                }
                break;
            case Fraction.Neutral:
                if (!aNeutralCounter.Contains(c)) {
                    aNeutralCounter.Add(c);
                }
                break;
        }
    }

    /// <summary>
    /// Does the same as AddCounter but without SetCanSee and AdjustCanFire, so sight and fire state
    /// are not touched while units are being set up.
    /// </summary>
    public void AddCounterOnSetup(Counter c) {
        switch (c.Fraction) {
            case Fraction.Axis:
                if (!aAxisCounter.Contains(c)) {
                    if (c.bIsVehicle) {
                        m_bVehicleInHex = true;
                        m_TheVehicleInHex = c;
                    }
                    aAxisCounter.Add(c);
                    if (bWoodsOrBuildingForPositionHex) {
                        if (!c.bHIP)
                            InfantryPositionHex.Show();
                    }
                    foreach (Counter count in aAxisCounter) {
                        if (count.bIsLeader) {
                            count.nCompare = 1;
                        } else {
                            count.nCompare = 0;
                        }
                    }
                    aAxisCounter.Sort();
                }
                break;
            case Fraction.Allied:
                if (!aAlliedCounter.Contains(c)) {
                    if (c.bIsVehicle) {
                        m_bVehicleInHex = true;
                        m_TheVehicleInHex = c;
                    }
                    aAlliedCounter.Add(c);
                    if (bWoodsOrBuildingForPositionHex) {
                        if (!c.bHIP)
                            InfantryPositionHex.Show();
                    }
                    foreach (Counter count in aAlliedCounter) {
                        if (count.bIsLeader) {
                            count.nCompare = 1;
                        } else {
                            count.nCompare = 0;
                        }
                    }
                    aAlliedCounter.Sort();
                }
                break;
            case Fraction.Neutral:
                if (!aNeutralCounter.Contains(c)) {
                    aNeutralCounter.Add(c);
                }
                break;
        }
    }

    /// <summary>
    /// For axis and allied counters, the vehicle slot is cleared and RemoveFire runs while c is
    /// still listed. ConsolidateFire then runs on the side's remaining counters, using c's world
    /// table. Null entries are then swept from all three lists.
    /// </summary>
    public void RemoveCounter(Counter c) {
        switch (c.Fraction) {
            case Fraction.Allied:
                if (c.bIsVehicle) {
                    m_bVehicleInHex = false;
                    m_TheVehicleInHex = null;
                }
                RemoveFire(c);

                aAlliedCounter.Remove(c);
                ConsolidateFire(c.Fraction, c.world.THETable);
                break;
            case Fraction.Axis:
                if (c.bIsVehicle) {
                    m_bVehicleInHex = false;
                    m_TheVehicleInHex = null;
                }
                RemoveFire(c);

                aAxisCounter.Remove(c);
                ConsolidateFire(c.Fraction, c.world.THETable);
                break;
            case Fraction.Neutral:
                aNeutralCounter.Remove(c);
                break;
        }
        HealthTheList(aAlliedCounter);
        HealthTheList(aAxisCounter);
        HealthTheList(aNeutralCounter);
        // The marker is hidden only once nCounterNotHIP reports zero. Hidden counters alone do not
        // keep it shown.
        if (bWoodsOrBuildingForPositionHex) {
            if (nCounterNotHIP() == 0) {
                if (InfantryPositionHex != null)
                    InfantryPositionHex.Hide();
            }
        }

        // Melee ends as soon as either side's list is empty. Every remaining counter loses its
        // melee flag and the close-combat marker is hidden. Example: when the last axis counter
        // leaves, all allied counters there drop out of melee.
        if (bIsMelee) {
            if (aAlliedCounter.Count <= 0 || aAxisCounter.Count <= 0) {
                foreach (Counter count in aAlliedCounter) {
                    count.bIsInMelee = false;
                }
                foreach (Counter count in aAxisCounter) {
                    count.bIsInMelee = false;
                }
                if (CloseCombatPossibleHex != null) {
                    CloseCombatPossibleHex.Hide();
                }
                bIsMelee = false;
            }
        }
    }

    /// <summary>
    /// Scenario editing only fills the lists and the vehicle slot. The marker is shown even for
    /// hidden counters, and there is no sorting and no sight or fire setup.
    /// </summary>
    public void AddCounterInScenarioEdit(Counter c) {
        switch (c.Fraction) {
            case Fraction.Axis:
                if (!aAxisCounter.Contains(c)) {
                    if (c.bIsVehicle) {
                        m_bVehicleInHex = true;
                        m_TheVehicleInHex = c;
                    }
                    aAxisCounter.Add(c);

                    if (bWoodsOrBuildingForPositionHex) {
                        InfantryPositionHex.Show();
                    }
                }
                break;
            case Fraction.Allied:
                if (!aAlliedCounter.Contains(c)) {
                    if (c.bIsVehicle) {
                        m_bVehicleInHex = true;
                        m_TheVehicleInHex = c;
                    }
                    aAlliedCounter.Add(c);
                    if (bWoodsOrBuildingForPositionHex) {
                        InfantryPositionHex.Show();
                    }
                }
                break;
            case Fraction.Neutral:
                if (!aNeutralCounter.Contains(c)) {
                    aNeutralCounter.Add(c);
                }
                break;
        }
    }

    /// <summary>
    /// Unlike RemoveCounter, this does no fire cleanup, no null sweep and no melee check. The
    /// marker is hidden only when both side lists are empty, hidden counters included.
    /// </summary>
    public void RemoveScenarioEditCounter(Counter c) {
        switch (c.Fraction) {
            case Fraction.Allied:
                if (c.bIsVehicle) {
                    m_bVehicleInHex = false;
                    m_TheVehicleInHex = null;
                }
                aAlliedCounter.Remove(c);
                break;
            case Fraction.Axis:
                if (c.bIsVehicle) {
                    m_bVehicleInHex = false;
                    m_TheVehicleInHex = null;
                }
                aAxisCounter.Remove(c);
                break;
            case Fraction.Neutral:
                aNeutralCounter.Remove(c);
                break;
        }
        if (bWoodsOrBuildingForPositionHex) {
            if (aAlliedCounter.Count + aAxisCounter.Count == 0) {
                if (InfantryPositionHex != null)
                    InfantryPositionHex.Hide();
            }
        }
    }

    /// <summary>
    /// Walks from the end so that RemoveAt never shifts an index the loop has yet to visit.
    /// </summary>
    private void HealthTheList(List<Counter> a) {
        for (int i = a.Count - 1; i > -1; i--) {
            if (a[i] == null) {
                a.RemoveAt(i);
            }
        }
    }

    #region AI STuff
    public bool bHasAIGunLoaction {
        get {
            return (AI_Gun_Location != null);
        }
    }

    public bool bHasAI_HIP_Loaction {
        get {
            return (AI_HIP_Location != null);
        }
    }

    /// <summary>
    /// Looks at both side lists but not the neutral list. The first counter that is not hidden
    /// gives true.
    /// </summary>
    public bool bHasNotHIPUnits() {
        foreach (Counter c in aAxisCounter) {
            if (!c.bHIP) {
                return true;
            }
        }
        foreach (Counter c in aAlliedCounter) {
            if (!c.bHIP) {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region VictoryLocation

    public bool bHasVictoryPointLocation {
        get {
            return (VictoryLocation != null);
        }
    }

    /// <summary>
    /// True for any victory location whose owning faction differs from f.
    /// </summary>
    public bool bHasEnemyVictoryPointLocation(Fraction f) {
        if (VictoryLocation != null && VictoryLocation.Fraction != f) {
            return true;
        }
        return false;
    }

    public bool bHasEnemyUnOccupied_VictoryPointLocation(Fraction f) {
        if (VictoryLocation != null && VictoryLocation.bIsUnoccupiedEnemyVP(f)) {
            return true;
        }
        return false;
    }

    public bool bHasUnOccupied_VictoryPointLocation() {
        if (VictoryLocation != null && VictoryLocation.bIsUnoccupiedVP()) {
            return true;
        }
        return false;
    }

    public bool bHasOwn_VictoryPointLocation(Fraction f) {
        if (VictoryLocation != null && VictoryLocation.bIsOwnVP(f)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns true whenever the hex holds f's own victory location. The only exception is a
    /// building hex with m_BuildingRoot set, where bHasOtherOwnInfantry can turn the answer to
    /// false.
    /// </summary>
    public bool bWould_LeaveOwn_VPL_empty(Fraction f, Hex _actualCounterHex) {
        if (VictoryLocation != null && VictoryLocation.bIsOwnVP(f)) {
            if (bIsBuilding) {
                if (m_BuildingRoot != null) {    //building bigger 1 hex where only one point inside
                    //left over infantry? ignoring same building but not this vehicle so You could pass through from one to the other side
                    if (VictoryLocation.bHasOtherOwnInfantry(f, this, _actualCounterHex)) {
                        return false;
                    }
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Enemys gets Converted, on moving Through, nation dependend
    /// </summary>
    public bool ConvertVictoryPointControll_byMoveTrhoughHex(Fraction fra, Nationality nat) {
        // Only a victory location owned by another faction can change hands. CheckControlByMove
        // decides, using the mover's nationality, and its answer is returned.
        if (bHasVictoryPointLocation) {
            if (VictoryLocation.Fraction != fra) {
                if (VictoryLocation.CheckControlByMove(fra, nat)) {
                    return true;
                }
            }
        }
        return false;
    }
    #endregion

    /// <summary>
    /// Steps through the six values 0..5 with wrap-around: PlusSix(5) returns 0 and PlusSix(2)
    /// returns 3.
    /// </summary>
    private int PlusSix(int n) {
        if (n == 5)
            return 0;
        return n = n + 1;
    }

    /// <summary>
    /// The reverse step: MinusSix(0) returns 5 and MinusSix(3) returns 2.
    /// </summary>
    private int MinusSix(int n) {
        if (n == 0)
            return 5;
        return n = n - 1;
    }

    /// <summary>
    /// Picks the lowest flag slot from 0 upward that no other allied or axis counter holds, trying
    /// at most slots 0 to 7. If slot 7 is also taken, an error is logged and c keeps its old slot,
    /// but the position is still worked out for flag 7.
    /// </summary>
    private Vector3 GetFlagPoint(Counter c) {
        int flag = -1;
        bool nochange;
        do {
            flag++;
            nochange = true;
            foreach (Counter count in aAlliedCounter) {
                if (count != c) {
                    if (count.nFlagPoint == flag) {
                        nochange = false;
                        break;
                    }
                }
            }
            if (nochange) {
                foreach (Counter count in aAxisCounter) {
                    if (count != c) {
                        if (count.nFlagPoint == flag) {
                            nochange = false;
                            break;
                        }
                    }
                }
            }
        } while (!nochange && flag < 7);
        if (nochange) {
            c.nFlagPoint = flag;
        } else {
            Debug.LogError("Error in GetFlagPoint ");
        }

        // Slot 0 is the hex center. Slot n uses draw point n−1, pulled toward the center. Normally
        // it sits halfway between the two. With a vehicle it sits at 0.75 of the way out. In
        // stone, wooden or bunker terrain it sits at 0.375 of the way out (x = 0.5, z = 0.25,
        // average 0.375).
        if (flag == 0) {
            return m_center;
        } else {
            Vector3 vec = m_DrawPoints[flag - 1];
            if (bVehicleInHex) {
                Vector3 s = (vec + m_center) / 2f;
                return (vec + s) / 2f;
            }
            if (terrainType == TerrainType.StoneBuilding || terrainType == TerrainType.Bunker
                 || terrainType == TerrainType.WooddenBuilding) {
                Vector3 x = (vec + m_center) / 2f;
                Vector3 z = (x + m_center) / 2f;
                return (x + z) / 2f;
            }

            return (vec + m_center) / 2f;
        }
    }

    /// <summary>
    /// The placement and release calls for soldiers are passed straight to the soldier position
    /// grid.
    /// </summary>
    public Vector3 SetSoldier(Soldier s) {
        return m_PosGrid.SetSoldierOnRandomPoint(s);
    }

    public void UnSetSoldier(Soldier s) {
        m_PosGrid.UnSetSoldier(s);
    }

    public Vector3 SetSoldierOnRallyPositionPoint(Soldier s, int _nSoldierNumber) {
        return m_PosGrid.SetSoldierOnRallyPositionPoint(s, _nSoldierNumber);
    }

    /// <summary>
    /// Runs only when the hex holds infantry, and lets each counter on both sides reorder its own
    /// soldiers.
    /// </summary>
    public void ReorderInfantry() {
        if (bHasInfantry) {
            foreach (Counter c in aAxisCounter) {
                c.ReorderInHex();
            }
            foreach (Counter c in aAlliedCounter) {
                c.ReorderInHex();
            }
        }
    }

    /// <summary>
    /// Every counter on both sides gives up its spot before any counter takes a new one. This way
    /// no new spot is chosen while another counter still holds an old one.
    /// </summary>
    public void RallyPosInHex() {
        if (bHasInfantry) {
            foreach (Counter c in aAxisCounter) {
                c.UnsetPosInHex();
            }
            foreach (Counter c in aAlliedCounter) {
                c.UnsetPosInHex();
            }

            foreach (Counter c in aAxisCounter) {
                c.RallyPosInHex();
            }
            foreach (Counter c in aAlliedCounter) {
                c.RallyPosInHex();
            }
        }
    }

    /// <summary>
    /// Does the same as ReorderInfantry but through ReorderWarpInHex on each counter.
    /// </summary>
    public void ReorderWarpInfantry() {
        if (bHasInfantry) {
            foreach (Counter c in aAxisCounter) {
                c.ReorderWarpInHex();
            }
            foreach (Counter c in aAlliedCounter) {
                c.ReorderWarpInHex();
            }
        }
    }

    /// <summary>
    /// Uses the same release-then-place order as RallyPosInHex, placing through RallyPosWarpInHex.
    /// </summary>
    public void RallyPosWarpInHex() {
        if (bHasInfantry) {
            foreach (Counter c in aAxisCounter) {
                c.UnsetPosInHex();
            }
            foreach (Counter c in aAlliedCounter) {
                c.UnsetPosInHex();
            }

            foreach (Counter c in aAxisCounter) {
                c.RallyPosWarpInHex();
            }
            foreach (Counter c in aAlliedCounter) {
                c.RallyPosWarpInHex();
            }
        }
    }

    /// <summary>
    /// The source text is not used. The call goes straight to SetFlag(f).
    /// </summary>
    public void SetFlag(Flag f, string source) {
        SetFlag(f);
    }

    /// <summary>
    /// Only a flag with position number −1 is moved to the spot the flag grid returns. If that call
    /// throws, the hex name is logged and the flag stays where it was. For any other position
    /// number the grid is told, but its result is dropped and the transform is not changed.
    /// </summary>
    public void SetFlag(Flag f) {
        if (f.nPositionNumber == -1) {
            try {
                f.transform.position = m_PosGridFlag.SetFlag(f);
            } catch {
                Debug.Log("m_PosGridFlag " + sName);
            }
        } else {
            m_PosGridFlag.SetFlag(f);
        }
    }

    /// <summary>
    /// Releases the flag's spot in the flag grid.
    /// </summary>
    public void UnSetFlag(Flag f) {
        m_PosGridFlag.UnSetFlag(f);
    }
    /// <summary>
    /// for New Flag in Hex
    /// </summary>
    public Vector3 getFreeFlagPos(Flag f) {
        return m_PosGridFlag.getFreeFlagPos(f);
    }
    /// <summary>
    /// for reusable Flag
    /// </summary>
    public Vector3 getThisFlagPos(Flag f) {
        return m_PosGridFlag.getThisFlagPos(f);
    }
}
