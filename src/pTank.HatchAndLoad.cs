using System.Collections.Generic;
using UnityEngine;
using Types;
using myFunctions;

/// <summary>
/// Hatch, armour and weapon state, firing, reload and ammunition, loading and unloading
/// passengers, dispenser and capture.
/// </summary>
public partial class pTank : MonoBehaviour
{
    #region Hatch
    public bool bHasHatch => m_bHasHatch;

    public bool bHatchIsOpen => m_bHatchIsOpen;

    public void OpenHatch()
    {
        if (!m_bHasHatch || m_bHatchIsOpen) return;
        OpenHatchWithoutSound();
        if (m_tankAudio) m_tankAudio.AudioOpenHatch(vehicleValuesInput.OT);
    }

    public void CloseHatch()
    {
        if (!m_bHasHatch || !m_bHatchIsOpen || m_bIsGun || MovementType == MovementType.TruckType) return;
        CloseHatchWithoutSound();
        if (m_tankAudio) m_tankAudio.AudioCloseHatch(vehicleValuesInput.OT);
    }

    /// <summary>
    /// Shows the open hatch with the crew in it; a wreck opens its hatch this way too.
    /// </summary>
    public void OpenHatchWithoutSound()
    {
        if (m_bHasHatch) m_bHatchIsOpen = true;
        SetHatchRenderers(true);
        if (!m_bIsWreck && !m_bIsBurningWreck) CrewOn();
    }

    public void CloseHatchWithoutSound()
    {
        if (m_bIsGun) return;
        m_bHatchIsOpen = false;
        SetHatchRenderers(false);
        CrewOff();
    }

    void SetHatchRenderers(bool bOpen)
    {
        if (HatchOpen) HatchOpen.enabled = bOpen;
        if (HatchClosed) HatchClosed.enabled = !bOpen;
        if (Driver_Hatch_Open) Driver_Hatch_Open.enabled = bOpen;
        if (Driver_Hatch_Closed) Driver_Hatch_Closed.enabled = !bOpen;
        if (Tank_Helmet) Tank_Helmet.enabled = bOpen && !m_bIsWreck;
    }

    /// <summary>
    /// Counterpart of CrewOff: crew figures (Crew_1 only when there is no Crew) and the gun crew.
    /// </summary>
    private void CrewOn()
    {
        if (Crew)
            Crew.gameObject.SetActive(true);
        else if (Crew_1)
            Crew_1.SetActive(true);
        if (Crew_2)
            Crew_2.gameObject.SetActive(true);
        if (Crew_3)
            Crew_3.enabled = true;
        if (Crew_4)
            Crew_4.enabled = true;
        if (Crew_5)
            Crew_5.enabled = true;
        if (Crew_6)
            Crew_6.enabled = true;
        if (m_bIsGun)
            ShowGunCrew();
    }
    #endregion

    #region Armour and weapons
    public bool bUnArmored => vehicleValuesInput.bUnArmored;

    public bool bOpenTopped => vehicleValuesInput.OT;

    public bool bHasIFE => vehicleValuesInput.bHasIFE;

    /// <summary>
    /// No gun, no flamethrower and no machine gun of any firepower.
    /// </summary>
    public bool bUnArmed
    {
        get
        {
            VehicleValuesInput v = vehicleValuesInput;
            return v.GunType == GunType.Gun_NoGun && v.nFT_FP == 0 && v.nBMG_FP + v.nCMG_FP + v.nAAMG_FP + v.nRMG_FP == 0;
        }
    }

    public bool bUnArmedAndUnarmored => bUnArmed && bUnArmored;

    /// <summary>
    /// An armoured vehicle that is not a gun.
    /// </summary>
    public bool bIsAFV => !m_bIsGun && !bUnArmored;

    public bool bHasAP => m_bHasMA && !vehicleValuesInput.No_AP && vehicleValuesInput.nAPBasicToKill > 0 && !m_bOutOfAP;

    public bool bHasHEAT => m_bHasMA && vehicleValuesInput.HEAT != ProbaType.P_12 && !m_bOutOfHEAT;

    bool bHasHE => m_bHasMA && !vehicleValuesInput.No_HE && vehicleValuesInput.nHEBasicToKill > 0 && !m_bOutOfHE;

    bool bHasSmoke => m_bHasMA && vehicleValuesInput.Smoke != ProbaType.P_12 && !m_bOutOfSmoke;

    /// <summary>
    /// A truck shows its weapon symbol when it carries any weapon.
    /// </summary>
    public bool bHasWeaponForSymbol => !bUnArmed;

    public bool bIsFireRotating => m_bTurretFireRotating || m_bGunFireRotating || m_bGun_Side_FireRotating || m_bAssaultGun_Side_FireRotating || m_bAAMGFireRotating;

    /// <summary>
    /// The main gun is done when missing, malfunctioning, or fired (and intensively fired where
    /// intensive fire is possible).
    /// </summary>
    bool bMA_Done(bool bIgnoreIntensive)
    {
        if (!m_bHasMA || m_bis_malfunction_MA) return true;
        if (!m_bHas_Fired_MA) return false;
        return bIgnoreIntensive || m_bHas_Intensive_Fired_MA || !bCanIntensiveFire;
    }

    bool bMG_Done(bool bHas, bool bFired, bool bMalfunction, bool bManned)
    {
        return !bHas || bFired || bMalfunction || !bManned;
    }

    public bool bHasFired_All_Not_MA_Weapons
    {
        get
        {
            return bMG_Done(m_bHasFT && !bFT_is_MA, m_bHas_Fired_FT, m_bis_malfunction_FT, true)
                && bMG_Done(m_bHasBMG, m_bHas_Fired_BMG, m_bis_malfunction_BMG, true)
                && bMG_Done(m_bHasTMG, m_bHas_Fired_TMG, m_bis_malfunction_TMG, bIs_TMG_manned)
                && bMG_Done(m_bHasAAMG, m_bHas_Fired_AAMG, m_bis_malfunction_AAMG, bIs_AAMG_manned)
                && bMG_Done(m_bHasRMG, m_bHas_Fired_RMG, m_bis_malfunction_RMG, bIs_RMG_manned);
        }
    }

    public bool bHasFired_All_Weapons => bMA_Done(false) && bHasFired_All_Not_MA_Weapons;

    public bool bHasFired_All_Weapons_NotIntensive => bMA_Done(true) && bHasFired_All_Not_MA_Weapons;

    public void setWeaponsTo_Has_Fired()
    {
        m_bHas_Fired_MA = true;
        m_bHas_Intensive_Fired_MA = true;
        m_bHas_Fired_FT = true;
        setMGsTo_Has_Fired();
    }

    public void setMGsTo_Has_Fired()
    {
        m_bHas_Fired_BMG = true;
        m_bHas_Fired_TMG = true;
        m_bHas_Fired_AAMG = true;
        m_bHas_Fired_RMG = true;
    }

    public void setWeaponsTo_Not_Fired()
    {
        m_bHas_Fired_MA = false;
        m_bHas_Intensive_Fired_MA = false;
        m_bHas_Fired_FT = false;
        m_bHas_Fired_BMG = false;
        m_bHas_Fired_TMG = false;
        m_bHas_Fired_AAMG = false;
        m_bHas_Fired_RMG = false;
    }

    public void setWeaponsTo_Not_TriedRepair()
    {
        m_bHas_TriedRepair_MA = false;
        m_bHas_TriedRepair_FT = false;
        m_bHas_TriedRepair_BMG = false;
        m_bHas_TriedRepair_TMG = false;
        m_bHas_TriedRepair_AAMG = false;
        m_bHas_TriedRepair_RMG = false;
    }

    /// <summary>
    /// A task (TI) uses up the fire of every weapon for the turn.
    /// </summary>
    public void SetGunTi()
    {
        setWeaponsTo_Has_Fired();
    }

    /// <summary>
    /// MG firepower at range: tripled at 0, doubled at 1, halved beyond half the maximum range,
    /// nothing beyond it.
    /// </summary>
    float GetFirePowerAtRange(int nRange, int nFP, int nMaxRange)
    {
        if (nFP <= 0 || nRange > nMaxRange) return 0;
        if (nRange == 0) return nFP * 3f;
        if (nRange == 1) return nFP * 2f;
        if (nRange > nMaxRange / 2) return nFP / 2f;
        return nFP;
    }

    /// <summary>
    /// Flamethrower firepower: full at 1, half at the edge of its range (2, or 3 for a long range
    /// flamethrower), nothing beyond.
    /// </summary>
    float nFT_FirePower(int nRange)
    {
        if (!m_bHasFT || m_bis_malfunction_FT || nRange > m_nFlameThrowerMaxRange) return 0;
        if (nRange >= m_nFlameThrowerMaxRange && nRange > 1) return vehicleValuesInput.nFT_FP / 2f;
        return vehicleValuesInput.nFT_FP;
    }

    /// <summary>
    /// What this vehicle can fire at a target of targetType at nRange: HEAT, AP, HE against
    /// vehicles, HE (MTR for a mortar), IFE and smoke with a manned main gun that bears (turret,
    /// or hull arc for a fixed gun), the flamethrower in its range, and the MGs in their arcs and
    /// the passengers against infantry or unarmored vehicles. The MG part is kept for
    /// Get_FirePower.
    /// </summary>
    public FireVehicle_Combination GetFireCombination(bool bTankAlone, bool bHasAdjUnarmored, int nRange, bool inTCA, bool inVCA, bool inRearTCA, bool targetInWater, TargetType targetType, ref bool bNormalRange, bool bIsFirstFire)
    {
        FireVehicle_Combination c = FireVehicle_Combination.Non;
        bNormalRange = nRange <= nMax_MG_Range / 2;
        if (m_bIsWreck || m_bIsBurningWreck || m_bIsKIAed || bStunned_OR_Shocked || targetType == TargetType.non || (m_bIsGun && theCounter.bIsUnMannedGun))
        {
            m_fireVehicle_Combination = c;
            return c;
        }
        bool bVsVehicle = targetType == TargetType.Tank || targetType == TargetType.InfantryAndTank;
        bool bVsInfantry = targetType == TargetType.Infantry || targetType == TargetType.InfantryAndTank;
        bool bMA = m_bHasMA && bCanFire_MA && bIs_MA_manned && (m_bTurreted || inVCA) && nRange >= nMinRange;
        if (bMA && !bFT_is_MA)
        {
            if (bVsVehicle && !targetInWater)
            {
                if (bHasHEAT) c |= FireVehicle_Combination.HEAT;
                if (bHasAP) c |= FireVehicle_Combination.AP;
                if (bHasHE && !bIsVehicleMortar) c |= FireVehicle_Combination.HE_Vehicle;
            }
            if (bVsInfantry)
            {
                if (bHasHE) c |= bIsVehicleMortar ? FireVehicle_Combination.MTR : FireVehicle_Combination.HE_Infantry;
                if (bHasIFE && !m_bOutOfHE) c |= FireVehicle_Combination.IFE;
            }
            if (bHasSmoke) c |= FireVehicle_Combination.Smoke;
        }
        bool bFT = m_bHasFT && !m_bHas_Fired_FT && !m_bis_malfunction_FT && nRange <= m_nFlameThrowerMaxRange && (m_bTurreted || inVCA);
        if (bFT && bVsInfantry) c |= FireVehicle_Combination.FT_Infantry;
        if (bFT && bVsVehicle) c |= FireVehicle_Combination.FT_Vehicle;
        if ((bVsInfantry || bHasAdjUnarmored) && nRange <= nMax_MG_Range)
        {
            if (m_bHasBMG && !m_bHas_Fired_BMG && !m_bis_malfunction_BMG && inVCA) c |= FireVehicle_Combination.BMG;
            if (m_bHasTMG && !m_bHas_Fired_TMG && !m_bis_malfunction_TMG && bIs_TMG_manned && (vehicleValuesInput.TMG_VCA_only ? inVCA : (inTCA || m_bTurreted))) c |= FireVehicle_Combination.TMG;
            if (m_bHasAAMG && !m_bHas_Fired_AAMG && !m_bis_malfunction_AAMG && bIs_AAMG_manned && (!vehicleValuesInput.AAMG_VCA_only || inVCA)) c |= FireVehicle_Combination.AAMG;
            if (m_bHasRMG && !m_bHas_Fired_RMG && !m_bis_malfunction_RMG && bIs_RMG_manned && inRearTCA) c |= FireVehicle_Combination.RMG;
            if (bHasLoadedPassengers && !m_bHasRiders && (m_bHatchIsOpen || bUnArmored) && !bPassengers_bHas_FinalFired()) c |= FireVehicle_Combination.PRC;
        }
        m_fireVehicle_Combination = c;
        return c;
    }
    #endregion

    #region Fire
    /// <summary>
    /// Starts the fire animation for actionType at h and marks the weapons fired. Returns how many
    /// weapons fired.
    /// </summary>
    public int Animate_FireAt(Hex h, int nRange, ActionType actionType, int nDiceA, int nDiceB, bool bHIP, bool bIsFirstFire, List<pSmallWeapon> aMGs)
    {
        m_FireAtTargetHex = h;
        m_FireActionType = actionType;
        if (world.activeCounter != null) m_DisplayContainer = world.activeCounter.actualDisplayContainer;
        int n = 0;
        switch (actionType)
        {
            case ActionType.Fire_AP:
            case ActionType.Fire_HEAT:
            case ActionType.Fire_HE_Vehicle:
            case ActionType.Fire_HE_Infantry:
            case ActionType.Fire_Area:
            case ActionType.Fire_MTR:
            case ActionType.Fire_Smoke:
            case ActionType.Fire_IFE:
                if (bFT_is_MA) goto case ActionType.Fire_FT_Infantry;
                Animate_FireMainGun(nDiceA, nDiceB, actionType, h, bHIP);
                n = 1;
                break;
            case ActionType.Fire_FT_Infantry:
            case ActionType.Fire_FT_Vehicle:
                Animate_FireFT(nDiceA, nDiceB, actionType, h, bHIP);
                n = 1;
                break;
            case ActionType.Fire_BMG:
                if (BMG_Muzzle) Animate_FireBMG(); else m_bHas_Fired_BMG = true;
                n = 1;
                break;
            case ActionType.Fire_TMG:
                if (TMG_Muzzle) Animate_FireTMG(nDiceA); else m_bHas_Fired_TMG = true;
                n = 1;
                break;
            case ActionType.Fire_AAMG:
                RotateAAMGToFireAtHex(h);
                n = 1;
                break;
            case ActionType.Fire_RMG:
                if (RMG_Muzzle) Animate_FireRMG(); else m_bHas_Fired_RMG = true;
                n = 1;
                break;
            case ActionType.Fire_PRC:
                Animate_FirePRC(h, actionType, nRange, nDiceA, nDiceB, bIsFirstFire, aMGs ?? new List<pSmallWeapon>());
                n = 1;
                break;
            case ActionType.Fire_MG:
                FireVehicle_Combination c = m_fireVehicle_Combination;
                if (Functions.HasFireVehicle_Combination(c, FireVehicle_Combination.BMG) && !m_bHas_Fired_BMG) n += Animate_FireAt(h, nRange, ActionType.Fire_BMG, nDiceA, nDiceB, bHIP, bIsFirstFire, aMGs);
                if (Functions.HasFireVehicle_Combination(c, FireVehicle_Combination.TMG) && !m_bHas_Fired_TMG) n += Animate_FireAt(h, nRange, ActionType.Fire_TMG, nDiceA, nDiceB, bHIP, bIsFirstFire, aMGs);
                if (Functions.HasFireVehicle_Combination(c, FireVehicle_Combination.AAMG) && !m_bHas_Fired_AAMG) n += Animate_FireAt(h, nRange, ActionType.Fire_AAMG, nDiceA, nDiceB, bHIP, bIsFirstFire, aMGs);
                if (Functions.HasFireVehicle_Combination(c, FireVehicle_Combination.RMG) && !m_bHas_Fired_RMG) n += Animate_FireAt(h, nRange, ActionType.Fire_RMG, nDiceA, nDiceB, bHIP, bIsFirstFire, aMGs);
                if (Functions.HasFireVehicle_Combination(c, FireVehicle_Combination.PRC)) n += Animate_FireAt(h, nRange, ActionType.Fire_PRC, nDiceA, nDiceB, bHIP, bIsFirstFire, aMGs);
                m_FireActionType = actionType;
                break;
        }
        return n;
    }

    /// <summary>
    /// The AA machine gun fires once its mount has turned to the target.
    /// </summary>
    void Animate_FireAAMG_afterRotation()
    {
        foreach (Transform muzzle in new Transform[] { AAMG_Muzzle, AAMG_Muzzle_2, AAMG_Muzzle_3, AAMG_Muzzle_4 })
        {
            if (!muzzle || m_FireAtTargetHex == null) continue;
            MGFire fxmt = Instantiate(world.MGFire1_Prefab, muzzle.position, muzzle.rotation);
            fxmt.targetHex = m_FireAtTargetHex;
            fxmt.FireTank_MG_At(world, m_FireAtTargetHex, m_DisplayContainer);
        }
        m_bHas_Fired_AAMG = true;
        m_bHas_TriedRepair_AAMG = true;
    }

    /// <summary>
    /// Rate of fire: the first die at most 1, 2 or 3 for rate 1, 2 or 3 lets the gun fire again.
    /// </summary>
    bool bReload(int nDiceA)
    {
        switch (vehicleValuesInput.RateType)
        {
            case RateType.Rate_1: return nDiceA == 1;
            case RateType.Rate_2: return nDiceA <= 2;
            case RateType.Rate_3: return nDiceA <= 3;
        }
        return false;
    }

    /// <summary>
    /// Marks the main gun fired; a second shot after firing is intensive fire. A rate of fire
    /// roll keeps the gun ready. Returns true for an intensive shot.
    /// </summary>
    bool Fire_MA_Reload(int nDiceA, bool bHIP, ActionType actionType)
    {
        if (bMustIntensive_Fire_MA)
        {
            m_bHas_Intensive_Fired_MA = true;
            return true;
        }
        if (nDiceA > 0 && actionType != ActionType.Fire_Smoke && bReload(nDiceA) && !m_bis_malfunction_MA)
        {
            m_bHas_Fired_MA = false;
            if (!bHIP)
            {
                int nDelay = 0;
                world.CreateResultFlyer(m_theCounter.actualCounterHex, ref nDelay).FlyToTarget(WeaponActionType.Reload, WeaponType.MA, m_theCounter, m_theCounter.actualCounterHex.center, nDelay);
            }
            return false;
        }
        m_bHas_Fired_MA = true;
        if (!bCanIntensiveFire) m_bHas_Intensive_Fired_MA = true;
        m_bHas_TriedRepair_MA = true;
        return false;
    }

    /// <summary>
    /// Depletion: a fire roll at or above the ammunition's number (one lower for low ammunition
    /// or intensive fire, one higher for max) uses the last round of that kind. P_12 never runs
    /// out.
    /// </summary>
    void CheckOutOfAmmo(int nDiceA, int nDiceB, bool bHIP, bool bIntensiveFire, ActionType actionType)
    {
        ProbaType p;
        switch (actionType)
        {
            case ActionType.Fire_AP: p = vehicleValuesInput.AP; break;
            case ActionType.Fire_HEAT: p = vehicleValuesInput.HEAT; break;
            case ActionType.Fire_Smoke: p = vehicleValuesInput.Smoke; break;
            case ActionType.Fire_HE_Vehicle:
            case ActionType.Fire_HE_Infantry:
            case ActionType.Fire_Area:
            case ActionType.Fire_MTR:
            case ActionType.Fire_IFE: p = vehicleValuesInput.HE; break;
            default: return;
        }
        if (p == ProbaType.P_12) return;
        int n = (int)p + (AmmoLevel == AmmoLevelType.Max ? 1 : AmmoLevel == AmmoLevelType.Low ? -1 : 0) - (bIntensiveFire ? 1 : 0);
        if (nDiceA + nDiceB < n) return;
        switch (actionType)
        {
            case ActionType.Fire_AP: m_bOutOfAP = true; break;
            case ActionType.Fire_HEAT: m_bOutOfHEAT = true; break;
            case ActionType.Fire_Smoke: m_bOutOfSmoke = true; break;
            default: m_bOutOfHE = true; break;
        }
        if (!bHIP)
        {
            int nDelay = 0;
            world.CreateResultFlyer(m_theCounter.actualCounterHex, ref nDelay).FlyToTarget(WeaponActionType.OutOfAmmo, WeaponType.MA, m_theCounter, m_theCounter.actualCounterHex.center, nDelay);
        }
    }
    #endregion

    #region Dispenser, capture
    public bool bHasUsedDispenser
    {
        get { return m_bHasUsedDispenser; }
        set { m_bHasUsedDispenser = value; }
    }

    /// <summary>
    /// An unused dispenser; an sN dispenser needs the hatch closed, an open-topped one open.
    /// </summary>
    public bool bCanUseDispenser()
    {
        VehicleValuesInput v = vehicleValuesInput;
        if (!v.bHasSmokeDispenser || m_bHasUsedDispenser || m_bIsWreck || m_bIsBurningWreck || m_bIsKIAed) return false;
        if (v.sN) return !m_bHatchIsOpen;
        if (v.OT) return m_bHatchIsOpen;
        return true;
    }

    /// <summary>
    /// Two 2d6 rolls, the first at most 10 and the second at most the dispenser number, lay
    /// dispenser smoke in the vehicle's hex. Used up either way.
    /// </summary>
    public bool UseDispenser()
    {
        m_bHasUsedDispenser = true;
        bool bOk = Functions.Dice2x6() <= 10 && Functions.Dice2x6() <= (int)vehicleValuesInput.SmokeDispenser;
        if (bOk) m_theCounter.actualCounterHex.TakeSmokeDispenser(world);
        return bOk;
    }

    /// <summary>
    /// An unmanned gun, or an unarmed unarmored vehicle without passengers, is taken by infantry
    /// in close combat.
    /// </summary>
    public bool bCanBeCaptured
    {
        get
        {
            if (m_bIsWreck || m_bIsBurningWreck || m_bIsKIAed) return false;
            if (m_bIsGun) return theCounter.bIsUnMannedGun;
            return bUnArmedAndUnarmored && !bHasLoadedPassengers;
        }
    }

    public bool bWasCaptured
    {
        get { return m_bWasCaptured; }
        set { m_bWasCaptured = value; }
    }
    #endregion

    #region Passengers
    /// <summary>
    /// Passenger places in use: 4 for a squad, 2 for a half squad or crew, SMCs take none.
    /// </summary>
    public int nLoadedPassengerCapacity()
    {
        return m_nLoadedPassengersSoldiers;
    }

    int nLoadedPP()
    {
        int n = 0;
        foreach (Counter c in aPassengersCounter) n += c.nPP;
        return n;
    }

    /// <summary>
    /// Good order infantry of the vehicle's side in its hex fit when the free slots (three) and
    /// the passenger points (PP) are enough.
    /// </summary>
    public bool bCanLoad(List<Counter> a)
    {
        if (a == null || a.Count == 0 || m_bIsWreck || m_bIsBurningWreck || m_bIsKIAed || m_nPP <= 0) return false;
        if (nLoadedPassengers + a.Count > 3) return false;
        int nPP = nLoadedPP();
        foreach (Counter c in a)
        {
            if (c == null || !c.bIsInfantry || c.bIsLoadedInVehicle || c.bIsBroken_OR_Desperate_OR_StunShock || c.bIsManningGun) return false;
            if (c.Fraction != theCounter.Fraction || c.actualCounterHex != theCounter.actualCounterHex) return false;
            nPP += c.nPP;
        }
        return nPP <= m_nPP;
    }

    public bool bCanUnLoad(Hex h, int nUsedMPs, int nLeftMPs, int nQuarters)
    {
        foreach (Counter c in aPassengersCounter)
        {
            if (bCanUnLoad(h, nUsedMPs, nLeftMPs, nQuarters, c)) return true;
        }
        return false;
    }

    /// <summary>
    /// A passenger gets out into h when it has the MPs for the quarters the vehicle used and the
    /// hex has room for it.
    /// </summary>
    public bool bCanUnLoad(Hex h, int nUsedMPs, int nLeftMPs, int nQuarters, Counter c)
    {
        if (h == null || c == null || c.TheVehicleLoadedIn != theCounter || c.bIsKIAed || h.bIsInDeepWater) return false;
        if (!c.bCanExpend_Infantry_UnLoadMPs(nQuarters)) return false;
        return c.bIsMMC ? !h.bOverstacked(c.Fraction, 0, 1) : !h.bOverstacked(c.Fraction, 1, 0);
    }

    /// <summary>
    /// Takes the units off the map into the free passenger slots.
    /// </summary>
    public void Load(List<Counter> a)
    {
        foreach (Counter c in a)
        {
            if (c == null || c.bIsLoadedInVehicle || bAllLoaded) continue;
            Hex h = c.actualCounterHex;
            if (h != null)
            {
                h.RemoveCounter(c);
                h.UnSetFlag(c.pInfantry.Flag);
            }
            c.actualCounterHex = null;
            c.TheVehicleLoadedIn = theCounter;
            c.SetLoaded(bUnArmored);
            c.HideTankOrSoldiers();
            if (Loaded_Infantry_A == null) Loaded_Infantry_A = c;
            else if (Loaded_Infantry_B == null) Loaded_Infantry_B = c;
            else Loaded_Infantry_C = c;
        }
        RearangePassengers();
        ShowLoadedPassengers();
        theCounter.SetStatus("Load");
    }

    public void UnLoad()
    {
        foreach (Counter c in aPassengersCounter)
        {
            UnLoad(c);
        }
    }

    /// <summary>
    /// Puts a passenger back into the vehicle's hex; the vehicle pays its unloading quarter.
    /// </summary>
    public void UnLoad(Counter c)
    {
        if (c == null) return;
        if (c == Loaded_Infantry_A) Loaded_Infantry_A = null;
        else if (c == Loaded_Infantry_B) Loaded_Infantry_B = null;
        else if (c == Loaded_Infantry_C) Loaded_Infantry_C = null;
        else return;
        Hex h = theCounter.actualCounterHex;
        c.TheVehicleLoadedIn = null;
        c.SetUnLoaded();
        c.actualCounterHex = h;
        if (h != null)
        {
            h.AddCounter(c);
            h.SetFlag(c.pInfantry.Flag);
        }
        c.ShowTankOrSoldiers();
        theCounter.Expend_Vehicle_UnLoadMPs();
        RearangePassengers();
        ShowLoadedPassengers();
        if (h != null) h.ReorderInfantry();
        c.SetStatus("UnLoad");
        theCounter.SetStatus("UnLoad");
    }

    /// <summary>
    /// A rider that must bail out jumps off into the hex.
    /// </summary>
    public void BailOut(Counter c)
    {
        UnLoad(c);
    }

    public void ExpendPassengerMPs(int nQuarters)
    {
        foreach (Counter c in aPassengersCounter)
        {
            c.ExpendPassengerMPs(nQuarters);
        }
    }

    /// <summary>
    /// Shows one passenger or rider figure per loaded soldier and leader (aiming figures while
    /// the passengers aim) and hides the rest.
    /// </summary>
    public void ShowLoadedPassengers()
    {
        int n = m_nLoadedPassengersSoldiers + m_nLoadedPassengersLeaders;
        for (int i = 0; i < aPassengers.Count; i++)
        {
            aPassengers[i].bLoaded = i < n;
            if (aPassengers[i].bLoaded && !m_bAimingPassengers) aPassengers[i].Show();
            else aPassengers[i].Hide();
        }
        for (int i = 0; i < aAimingPassengers.Count; i++)
        {
            aAimingPassengers[i].bLoaded = i < n;
            if (aAimingPassengers[i].bLoaded && m_bAimingPassengers) aAimingPassengers[i].Show();
            else aAimingPassengers[i].Hide();
        }
    }
    #endregion
}
