/*
 * Builds a group of one side's counters that may fire during the opponent's move, then scores and
 * decides that shot. The constructor filters the given counters down to eligible infantry or
 * eligible vehicles, and records the special firers, HIP state and hex from them. CalcFirePercent
 * asks theTable for a risk percent against a hex, choosing the calculation by the moving unit's
 * action type. It stores that percent, the final DRM, the IFT flag and the combination enums on
 * the group. bGetWantFire weighs those stored values against the kinds of targets present, so it
 * must run after CalcFirePercent for the same target, and CompareTo sorts groups by descending
 * risk.
 */
using System.Collections.Generic;
using UnityEngine;

public class FirstFireGroup : System.IComparable<FirstFireGroup>
{
    /// <summary>
    /// Gates every Debug.Log in this class; while false, the methods only compute and never log.
    /// </summary>
    private bool bDebugFireGroup = false;
    private Counter m_theVehicle;                           //can only point to a FFG with a tank
    private bool m_bIsVehicle = false;
    /// <summary>
    /// Set only by the infantry branch of the constructor, when a counter with bCanFirerLATW joins;
    /// it stays false for vehicle groups.
    /// </summary>
    private bool m_bIsLATW;

    /// <summary>
    /// These firer slots stay null unless the constructor finds a qualifying counter, and each one
    /// holds the last counter found.
    /// </summary>
    private Counter m_theLATWFirer;                         //can only point to a FFG with a LATW-infantry
    private Counter m_the_MTR_Firer;                        //can only point to a FFG with a Morter-infantry
    /// <summary>
    /// Public output flags: the constructor sets bFire_Sniper when a sniper is found, but any IFT
    /// calculation in CalcFirePercent overwrites both flags.
    /// </summary>
    public bool m_bFire_FT = false;
    private Counter m_the_FT_Firer;                         //can only point to a FFG with a flame-thrower-infantry
    public bool bFire_Sniper = false;
    private Counter m_theSniper;                            //can only point to a FFG with a Sniper-infantry
    /// <summary>
    /// Copied from the last counter that passes the constructor's eligibility checks, even one that
    /// is then not added to the firing list.
    /// </summary>
    private bool m_bHIP = false;
    public bool bFFAM_NotOG = false;                        //FFAM NotOnGun definition - must "blue on target"...
    /// <summary>
    /// Written by the theTable calls in CalcFirePercent; bGetWantFire compares it with the limits
    /// &lt;= 1, &lt; 0 and &lt;= 0.
    /// </summary>
    public int m_nFinalDRM;
    private Types.Fraction m_fraction;
    private Hex m_actualCounterHex;
    /// <summary>
    /// Probability in 0..1 form, matching thresholds such as 0.33f in bGetWantFire, which the "P"
    /// format logs as a percent. CalcFirePercent resets it to 0 at the start of each call.
    /// </summary>
    private float m_fRiskPercentResult = 0.0f;
    /// <summary>
    /// Taken from the last qualifying vehicle in the constructor.
    /// </summary>
    private bool bMustFireIntensive = false;                //must Intensive fire
    /// <summary>
    /// The counters that will fire. The constructor fills this list and CalcFirePercent may narrow
    /// it. aFiringCounter returns this same instance, so callers see and share every change.
    /// </summary>
    private List<Counter> m_aCounter = new List<Counter>();
    /// <summary>
    /// Result of the last bGetWantFire call; false until that method has run.
    /// </summary>
    private bool m_bWantFire = false;
    /// <summary>
    /// Range given to the constructor. It drives sniper choice, mortar and FT eligibility, every
    /// theTable call and the range-1 rules in bGetWantFire.
    /// </summary>
    public int m_nRange;
    private int m_nCase;
    /// <summary>
    /// Output of the IFT calculation; when true, CalcFirePercent records the shot as HE fire rather
    /// than IFT.
    /// </summary>
    public bool bFireGun = false;
    /// <summary>
    /// CalcFirePercent sets this through SetWantFireIFT. True means the chosen shot is IFT fire;
    /// false is set for APHE results and for the HE case of the IFT calculation.
    /// </summary>
    public bool m_bWantFireIFT = false;
    /// <summary>
    /// Both combination enums start as NotDefinedYet and are filled by theTable in CalcFirePercent.
    /// The IFT call overwrites them through out; the APHE call also receives the previous value
    /// through ref.
    /// </summary>
    public Types.FireVehicle_Combination fireVehicle_Combination = Types.FireVehicle_Combination.NotDefinedYet;
    public Types.FireInfantry_Combination fireInfantry_Combination = Types.FireInfantry_Combination.NotDefinedYet;

    /// <summary>
    /// Compares that against this, reversing the natural order, so List.Sort puts the highest
    /// m_fRiskPercentResult first; risks 0.2 and 0.5 sort as 0.5, 0.2.
    /// </summary>
    public int CompareTo(FirstFireGroup that)
    {
        return that.m_fRiskPercentResult.CompareTo(this.m_fRiskPercentResult);
    }

    public string sName
    {
        get
        {
            // Each counter adds its name, a space and its hex name, with nothing between
            // consecutive counters.
            string s = "FGG: ";
            foreach (Counter t in m_aCounter)
            {
                s += t.sName + " " + t.actualCounterHex.sName;
            }
            return s;
        }
    }
    public Counter theVehicle
    {
        get { return m_theVehicle; }
    }
    public bool bIsVehicle
    {
        get { return m_bIsVehicle; }
    }
    public Counter theLATWFirer
    {
        get { return m_theLATWFirer; }
    }
    public Counter the_MTR_Firer
    {
        get { return m_the_MTR_Firer; }
    }
    public Counter the_FT_Firer
    {
        get { return m_the_FT_Firer; }
    }
    public Counter theSniper
    {
        get { return m_theSniper; }
    }
    public bool bIsLATW
    {
        get { return m_bIsLATW; }
    }
    /// <summary>
    /// Derived from m_bIsVehicle alone, so a group is either a vehicle group or an infantry group,
    /// never both.
    /// </summary>
    public bool bIsInfantry
    {
        get { return !m_bIsVehicle; }
    }
    public bool bHIP
    {
        get { return m_bHIP; }
    }
    public Types.Fraction Fraction
    {
        get { return m_fraction; }
    }
    public Hex actualCounterHex
    {
        get { return m_actualCounterHex; }
    }
    public float fRiskPercentResult
    {
        get { return m_fRiskPercentResult; }
    }
    /// <summary>
    /// Returns the live m_aCounter list, not a copy, so the narrowing done in CalcFirePercent shows
    /// here.
    /// </summary>
    public List<Counter> aFiringCounter
    {
        get { return m_aCounter; }
    }
    public bool bWantFire
    {
        get { return m_bWantFire; }
    }
    public bool bWantFireIFT
    {
        get { return m_bWantFireIFT; }
    }
    /// <summary>
    /// Sets the IFT flag. An empty sSource suppresses logging, which lets CalcFirePercent reset the
    /// flag silently; otherwise the source is logged as IFT or AP when debugging is on.
    /// </summary>
    private void SetWantFireIFT(bool b, string sSource)
    {
        m_bWantFireIFT = b;
        if (sSource != "")
        {
            if (b == true)
            {
                if (bDebugFireGroup == true)
                {
                    Debug.Log("IFT " + sSource);
                }
            }
            else
            {
                if (bDebugFireGroup == true)
                {
                    Debug.Log("AP " + sSource);
                }
            }
        }
    }

    /// <summary>
    /// _aCounter is only read. m_aCounter receives just the counters that pass the checks, and
    /// _bIsVehicle alone chooses which of the two filters runs.
    /// </summary>
    public FirstFireGroup(List<Counter> _aCounter, Types.Fraction f, int _nRange, int _nCase, bool _bIsVehicle)
    {
        m_fraction = f;
        m_nRange = _nRange;
        m_nCase = _nCase;
        this.m_bIsVehicle = _bIsVehicle;

        // An empty input leaves m_aCounter empty and every firer slot null, so CalcFirePercent and
        // bGetWantFire both return false for this group.
        if (_aCounter.Count > 0)
        {
            // bIsInfantry reads m_bIsVehicle, so it relies on the assignment just above.
            if (bIsInfantry)
            {
                // The sniper is picked from the unfiltered input list, before the eligibility
                // checks below run on each counter.
                m_theSniper = myFunctions.Functions.GetBestSniper(Types.ActionType.Fire_Sniper, _aCounter, _nRange);
                if (m_theSniper != null)
                {
                    bFire_Sniper = true;
                }
                foreach (Counter t in _aCounter)
                {
                    if (t.bIsInfantry == true)
                    {
                        if (!t.bIsBroken_OR_Desperate_OR_StunShock)
                        {
                            // Leaders pass even after their final fire; other counters pass only
                            // while bHas_Final_Fired is false.
                            if (t.bIsLeader || !t.bHas_Final_Fired)               //(leader may fire twice...)
                            {
                                if (!t.bIsInMelee && !t.bIsKIAed)
                                {
                                    // Every qualifying counter overwrites these two fields, so the
                                    // group's HIP state and hex come from the last one in the
                                    // list.
                                    m_bHIP = t.bHIP;
                                    m_actualCounterHex = t.actualCounterHex;
                                    bool bAdd = false;
                                    // A single counter can fill several slots (LATW, MTR, FT) at
                                    // once, and a later qualifying counter replaces an earlier one
                                    // in each slot.
                                    if (t.bCanFirerLATW)
                                    {
                                        m_theLATWFirer = t;
                                        m_bIsLATW = true;
                                        bAdd = true;
                                    }
                                     if(t.bCanFirerMTR(_nRange))
                                    {
                                        m_the_MTR_Firer = t;
                                        bAdd = true;
                                    }
                                    // FT only counts at range 2 or less; at range 3 this slot
                                    // stays empty.
                                    if(t.bCanFire_FT == true && _nRange <= 2)
                                    {
                                        m_the_FT_Firer = t;
                                        bAdd = true;
                                    }
                                    // A counter joins when either first-fire flag is still clear.
                                    // It also joins when both flags are set, as long as it filled
                                    // a special slot above.
                                    if (!t.bHas_FirstFired || !t.bHas_SubS_FirstFired || bAdd == true)      //bHas_SubS_FirstFired   MG , MB, etc
                                    {
                                        m_aCounter.Add(t);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Vehicle branch: non-vehicle counters are skipped, and there is no leader
                // exception to the final-fire rule.
                foreach (Counter t in _aCounter)
                {
                    if(t.bIsVehicle == true)
                    {
                        if (!t.bIsBroken_OR_Desperate_OR_StunShock)
                        {
                            if (!t.bHas_Final_Fired)
                            {
                                if (!t.bIsInMelee && !t.bIsKIAed)
                                {
                                    // m_aCounter may hold several vehicles, but m_theVehicle,
                                    // m_bHIP, the hex and the intensive-fire flag all come from
                                    // the last one accepted.
                                    bMustFireIntensive = t.bMustIntensive_Fire_MA;
                                    m_bIsVehicle = true;
                                    m_theVehicle = t;
                                    m_bHIP = t.bHIP;
                                    m_aCounter.Add(t);
                                    m_actualCounterHex = t.actualCounterHex;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    //call for only the HEXs that are in range
    //to see if the FGG wants to fire...
    public bool CalcFirePercent(Hex h, theTable theTable, Types.ActionType MoveActionType, List<Counter> aActiveMovingCounter, Types.VehicleDirection vehicleDirection, bool bIsFirstFire)
    {
        // An empty group never reaches theTable and leaves the stored risk from any earlier call
        // untouched.
        if (m_aCounter.Count == 0)
        {
            return false;
        }

        // Clears the IFT flag silently, because of the empty source, so a value from a previous
        // hex cannot carry into this result.
        this.SetWantFireIFT(false, "");

        // Action types not listed in the switch keep this 0, which makes bGetWantFire's
        // positive-risk rules fail for them.
        m_fRiskPercentResult = 0.0f;

        switch (MoveActionType)
        {
            // Action types that get only the IFT calculation.
            case Types.ActionType.MoveVehicle:
            case Types.ActionType.MoveAndStop:
            case Types.ActionType.MoveVehicleAndStop:
            case Types.ActionType.PushGun:
            case Types.ActionType.PushGunRunning:
                {
                    // All outputs use out, so the DRM, FFAM flag, combination enums, bFireGun,
                    // m_bFire_FT and bFire_Sniper are overwritten on every call.
                    m_fRiskPercentResult = theTable.Calc_FGG_IFT_Percent(m_fraction, m_aCounter, h, m_nRange,
                        out m_nFinalDRM, out bFFAM_NotOG,
                        MoveActionType, aActiveMovingCounter, out fireVehicle_Combination, out fireInfantry_Combination, out bFireGun,
                        out m_bFire_FT, out bFire_Sniper, bIsFirstFire);
                    if(m_fRiskPercentResult > 0.0f)
                    {
                        // A positive result is stored as IFT unless theTable chose the gun, in
                        // which case it is stored as HE (not IFT).
                        if(bFireGun == true)
                        {
                            SetWantFireIFT(false, "HE fire");
                        }
                        else
                        {
                            SetWantFireIFT(true, "IFT fire");
                        }
                        if (bDebugFireGroup == true)
                        {
                            Debug.Log(h.sName + " Rifle Range:" + m_nRange + " DRM:" + m_nFinalDRM + " " + m_fRiskPercentResult.ToString("P"));
                        }
                    }
                    break;
                }
            // Action types that get only the APHE calculation. The IFT flag stays false even for a
            // positive result, and the group type only picks the LATW or AP log label.
            case Types.ActionType.MoveVehicleAndStop_onRoad:
            case Types.ActionType.MoveAndStop_onRoad:
            case Types.ActionType.MoveStopUnload:
                {
                    // With ref, theTable receives the DRM, FFAM flag, combination enums and
                    // bFireGun left by earlier calls, and those values persist if it does not
                    // assign them.
                    m_fRiskPercentResult = theTable.Calc_FGG_APHE_Percent(m_fraction, m_aCounter, h, aActiveMovingCounter, vehicleDirection, m_nRange,
                        ref m_nFinalDRM, ref bFFAM_NotOG,
                        MoveActionType, ref fireVehicle_Combination, ref fireInfantry_Combination, ref bFireGun, bIsFirstFire);
                    if (m_fRiskPercentResult > 0.0f)
                    {
                        SetWantFireIFT(false, "LATW on Veh fire");
                    }
                    if (bIsInfantry == true)//longrange... due to INFANTRY-LATW
                    {
                        if (bDebugFireGroup == true)
                        {
                            Debug.Log(h.sName + " LATW Range:" + m_nRange + " DRM:" + m_nFinalDRM + " " + m_fRiskPercentResult.ToString("P"));
                        }
                    }
                    else
                    {
                        if (bDebugFireGroup == true)
                        {
                            Debug.Log(h.sName + " AP Range:" + m_nRange + " DRM:" + m_nFinalDRM + " " + m_fRiskPercentResult.ToString("P"));
                        }
                    }
                    break;
                }
            // Action types that try the APHE calculation first and fall back to IFT only when APHE
            // yields 0, for both infantry and vehicle groups.
            case Types.ActionType.MoveVehicle_OpenHatch:
            case Types.ActionType.MoveVehicleAndStop_OpenHatch:
            case Types.ActionType.MoveStopUnload_OpenHatch:
            case Types.ActionType.MoveVehicle_withRiders:
            case Types.ActionType.MoveVehicle_OpenHatch_withRiders:
            case Types.ActionType.MoveVehicleAndStop_withRiders:
            case Types.ActionType.MoveVehicleAndStop_OpenHatch_withRiders:
            case Types.ActionType.MoveStopUnload_withRiders:
            case Types.ActionType.MoveStopUnload_OpenHatch_withRiders:
                {
                    if(bIsInfantry == true)
                    {
                        m_fRiskPercentResult = theTable.Calc_FGG_APHE_Percent(m_fraction, m_aCounter, h, aActiveMovingCounter, vehicleDirection, m_nRange,
                        ref m_nFinalDRM, ref bFFAM_NotOG,
                        MoveActionType, ref fireVehicle_Combination, ref fireInfantry_Combination, ref bFireGun, bIsFirstFire);
                        if (m_fRiskPercentResult > 0.0f)
                        {
                            SetWantFireIFT(false, "LATW on Veh fire");
                            if (bDebugFireGroup == true)
                            {
                                Debug.Log(h.sName + " LATW Range:" + m_nRange + " DRM:" + m_nFinalDRM + " " + m_fRiskPercentResult.ToString("P"));
                            }
                        }
                        else
                        {
                            m_fRiskPercentResult = theTable.Calc_FGG_IFT_Percent(m_fraction, m_aCounter, h, m_nRange,
                        out m_nFinalDRM, out bFFAM_NotOG,
                        MoveActionType, aActiveMovingCounter, out fireVehicle_Combination, out fireInfantry_Combination, out bFireGun,
                        out m_bFire_FT, out bFire_Sniper, bIsFirstFire);
                            if(m_fRiskPercentResult > 0.0f)
                            {
                                // Narrows m_aCounter to counters whose fire doctrine allows fire;
                                // three counters with one allowed leave a list of one.
                                var list = new List<Counter>();
                                foreach(Counter t in m_aCounter)
                                {
                                    if(t.bFireDoctrineAllowsFire == true)
                                    {
                                        list.Add(t);
                                    }
                                }
                                // The narrowing is permanent for this object: later calls and
                                // aFiringCounter see the shorter list. If no counter is allowed,
                                // the method returns false despite the positive risk.
                                m_aCounter.Clear();
                                m_aCounter.AddRange(list);
                                if (bDebugFireGroup == true)
                                {
                                    Debug.Log(h.sName + " IFT Range:" + m_nRange + " DRM:" + m_nFinalDRM + " " + m_fRiskPercentResult.ToString("P"));
                                }
                                this.SetWantFireIFT(true, "Infantry fire CE Vehicle");
                            }
                        }
                    }
                    else
                    {
                        m_fRiskPercentResult = theTable.Calc_FGG_APHE_Percent(m_fraction, m_aCounter, h, aActiveMovingCounter, vehicleDirection, m_nRange,
                        ref m_nFinalDRM, ref bFFAM_NotOG,
                        MoveActionType, ref fireVehicle_Combination, ref fireInfantry_Combination, ref bFireGun, bIsFirstFire);
                        if (m_fRiskPercentResult > 0.0f)
                        {
                            SetWantFireIFT(false, "Veh. AP on Veh fire");
                            if (bDebugFireGroup == true)
                            {
                                Debug.Log(h.sName + " AP Range:" + m_nRange + " DRM:" + m_nFinalDRM + " " + m_fRiskPercentResult.ToString("P"));
                            }
                        }
                        else
                        {
                            m_fRiskPercentResult = theTable.Calc_FGG_IFT_Percent(m_fraction, m_aCounter, h, m_nRange,
                        out m_nFinalDRM, out bFFAM_NotOG,
                        MoveActionType, aActiveMovingCounter, out fireVehicle_Combination, out fireInfantry_Combination, out bFireGun,
                        out m_bFire_FT, out bFire_Sniper, bIsFirstFire);
                            if (m_fRiskPercentResult > 0.0f)
                            {
                                // The IFT fallback for vehicle groups leaves m_aCounter
                                // unfiltered, unlike the infantry fallback above.
                                SetWantFireIFT(true, "IFT fire");           //since no AP counters...
                                if (bDebugFireGroup == true)
                                {
                                    Debug.Log(h.sName + " IFT MG Range:" + m_nRange + " DRM:" + m_nFinalDRM + " " + m_fRiskPercentResult.ToString("P"));
                                }
                            }
                        }
                    }
                    break;
                }
            // Any other action type skips all calculation, leaving the risk at 0 and the IFT flag
            // false.
            default:
                {
                    break;
                }
        }

        // Reports whether any firing counters remain, not whether the risk is positive; callers
        // read fRiskPercentResult and bWantFireIFT for the outcome.
        return m_aCounter.Count > 0;
    }
    /// <summary>
    /// Reports the m_bWantFire value left by the last bGetWantFire call.
    /// </summary>
    public bool bWantFireAfterOthers(bool bFiredWithEffect)
    {
        if (m_bWantFire == true)
        {
            return true;
        }
        else if (m_bWantFire == true && bFiredWithEffect == false)
        {
            return true;
        }
        return false;
    }

    //this is in OPPONENT turn!
    public bool bGetWantFire(List<Counter> aActiveCounterTargets, Hex TargetHex)
    {
        if (m_aCounter.Count == 0)
        {
            return false;
        }

        bool bTank = false;
        bool bCE_Tank = false;
        bool bInfantry = false;
        bool bRider = false;
        bool bUnarmored = false;
        bool bUnarmed_NotLoaded = false;
        int nNumInfantry = 0;
        // Sorts the targets into kinds. A single target of a kind sets its flag, and several kinds
        // can be present at once.
        foreach (Counter t in aActiveCounterTargets)
        {
            if (t.bIsVehicle == true)
            {
                // Guns raise the infantry flag but do not increase nNumInfantry.
                if (t.bIsGun == true)
                {
                    bInfantry = true;
                }
                else if(t.bIsAFV)
                {
                    // AFVs count as tanks; any open hatch makes them a CE target and any loaded
                    // rider enables the rider rule.
                    bTank = true;
                    // Any open hatch sets the CE flag.
                    if (t.bHatchIsOpen)
                    {
                        bCE_Tank = true;
                    }
                    if(t.bHasLoadedRiders == true)
                    {
                        bRider = true;
                    }
                }
                else
                {
                    // Every other vehicle counts as unarmored. An unarmed one with no passengers
                    // sets a veto that is applied after all the rules below.
                    bUnarmored = true;
                    if (t.pTank.bUnArmed == true)
                    {
                        if(t.pTank.bHasLoadedPassengers == false)
                        {
                            bUnarmed_NotLoaded = true;         //dont shoot if NOT loaded...
                        }
                    }
                }
            }
            else if (t.bIsInfantry)
            {
                bInfantry = true;
                nNumInfantry++;
            }
        }

        m_bWantFire = false;
        string sReason = "";
        // Threshold shown in the debug log only. It stays 100 when no rule matches and is 0 for
        // the no-threshold range-1 rules.
        float fRiskToFire_UI_Behind = 100.0f;

        #region IS_VEHICLE
        // Each rule below is a separate if, so any satisfied rule sets m_bWantFire, and the last
        // one satisfied decides sReason and the logged threshold.
        if (m_bIsVehicle == true)     //vehicles always shoot if they can...
        {
            // HIP vehicles: tanks and unarmored targets need 0.33 on a non-IFT result. Infantry
            // needs 0.15 together with DRM <= 1 (non-IFT) or DRM < 0 (IFT). A non-IFT risk of 0.20
            // at DRM 2 does not fire, but at DRM 1 it does.
            if (m_bHIP == true)
            {
                if (bTank == true && bWantFireIFT == false && m_fRiskPercentResult >= 0.33f)
                {
                    fRiskToFire_UI_Behind = 0.33f;
                    sReason = "fRiskToFire_on_Tank_By_HIP";
                    m_bWantFire = true;
                }
                if (bInfantry == true && bWantFireIFT == false && m_fRiskPercentResult >= 0.15f &&
                    m_nFinalDRM <= 1)
                {
                    fRiskToFire_UI_Behind = 0.15f;
                    sReason = "fRiskToFire_on_Infantry_Low_DRM";
                    m_bWantFire = true;
                }
                //got IFT on infantry in RR or DRM<0
                if (bInfantry == true && bWantFireIFT == true && m_fRiskPercentResult >= 0.15f &&
                    m_nFinalDRM < 0)
                {
                    fRiskToFire_UI_Behind = 0.15f;
                    sReason = "fRiskToFire_on_Infantry_Low_DRM";
                    m_bWantFire = true;
                }
                if (bUnarmored == true && bWantFireIFT == false && m_fRiskPercentResult >= 0.33f)
                {
                    fRiskToFire_UI_Behind = 0.33f;
                    sReason = "fRiskToFireUnarmored";
                    m_bWantFire = true;
                }

                #region BREAK_DOWN_DEBUG_DATA
                if (bInfantry == true)
                {
                    if (m_bWantFire == true)
                    {
                        if (bDebugFireGroup == true)
                        {
                            Debug.Log("Want Fire on INFANTRY Range:" + m_nRange + " DRM:" + m_nFinalDRM + " " + m_fRiskPercentResult.ToString("P") + " >= " + fRiskToFire_UI_Behind.ToString("P") + " " + sReason);
                        }
                    }
                    else
                    {
                        if (bDebugFireGroup == true)
                        {
                            Debug.Log("NOT Fire on INFANTRY Range:" + m_nRange + " DRM:" + m_nFinalDRM + " " + m_fRiskPercentResult.ToString("P") + " >= " + fRiskToFire_UI_Behind.ToString("P") + " " + sReason);
                        }
                    }
                }
                else if (bTank == true)
                {
                    if (m_bWantFire == true)
                    {
                        if (bDebugFireGroup == true)
                        {
                            Debug.Log("Want Fire on TANK Range:" + m_nRange + " DRM:" + m_nFinalDRM + " " + m_fRiskPercentResult.ToString("P") + " >= " + fRiskToFire_UI_Behind.ToString("P") + " " + sReason);
                        }
                    }
                    else
                    {
                        if (bDebugFireGroup == true)
                        {
                            Debug.Log("NOT Fire on INFANTRY Range:" + m_nRange + " DRM:" + m_nFinalDRM + " " + m_fRiskPercentResult.ToString("P") + " >= " + fRiskToFire_UI_Behind.ToString("P") + " " + sReason);
                        }
                    }
                }
                #endregion
            }
            else
            {
                // Non-HIP vehicles: infantry needs 0.2 whatever the IFT flag, tanks 0.25 on a
                // non-IFT result, CE tanks 0.4 on an IFT result and unarmored targets 0.33.
                if (bInfantry == true && m_fRiskPercentResult >= 0.2f)
                {
                    fRiskToFire_UI_Behind = 0.2f;
                    sReason = "fRiskToFire_on_Infantry";
                    m_bWantFire = true;
                }
                if (bTank == true && bWantFireIFT == false && m_fRiskPercentResult >= 0.25f)
                {
                    fRiskToFire_UI_Behind = 0.25f;
                    sReason = "fRiskToFire_on_Tank";
                    m_bWantFire = true;
                }
                if (bTank == true && bCE_Tank == true && bWantFireIFT == true && m_fRiskPercentResult >= 0.4f)
                {
                    fRiskToFire_UI_Behind = 0.4f;
                    sReason = "fRiskToFire_CE_Tank";
                    m_bWantFire = true;
                }
                if (bUnarmored == true && m_fRiskPercentResult >= 0.33f)
                {
                    fRiskToFire_UI_Behind = 0.33f;
                    sReason = "fRiskToFireUnarmored";
                    m_bWantFire = true;
                }

                #region BREAK_DOWN_DEBUG_DATA
                if (bInfantry == true)
                {
                    if (m_bWantFire == true)
                    {
                        if (bDebugFireGroup == true)
                        {
                            Debug.Log("Want Fire on INFANTRY Range:" + m_nRange + " DRM:" + m_nFinalDRM + " " + m_fRiskPercentResult.ToString("P") + " >= " + fRiskToFire_UI_Behind.ToString("P") + " " + sReason);
                        }
                    }
                    else
                    {
                        if (bDebugFireGroup == true)
                        {
                            Debug.Log("NOT Fire on INFANTRY Range:" + m_nRange + " DRM:" + m_nFinalDRM + " " + m_fRiskPercentResult.ToString("P") + " >= " + fRiskToFire_UI_Behind.ToString("P") + " " + sReason);
                        }
                    }
                }
                else if (bTank == true)
                {
                    if (m_bWantFire == true)
                    {
                        if (bDebugFireGroup == true)
                        {
                            Debug.Log("Want Fire on TANK Range:" + m_nRange + " DRM:" + m_nFinalDRM + " " + m_fRiskPercentResult.ToString("P") + " >= " + fRiskToFire_UI_Behind.ToString("P") + " " + sReason);
                        }
                    }
                    else
                    {
                        if (bDebugFireGroup == true)
                        {
                            Debug.Log("NOT Fire on INFANTRY Range:" + m_nRange + " DRM:" + m_nFinalDRM + " " + m_fRiskPercentResult.ToString("P") + " >= " + fRiskToFire_UI_Behind.ToString("P") + " " + sReason);
                        }
                    }
                }
                #endregion
            }
        }
        #endregion

        #region IS_INFANTRY
        else
        {
            // A HIP infantry group has one rule only: range 1, DRM <= 0 and any positive risk.
            // Risk 0.05 at range 1 with DRM -1 fires, while the same shot at range 2 does not.
            if (m_bHIP == true)
            {
                if (m_nRange == 1 && m_nFinalDRM <= 0 && m_fRiskPercentResult > 0.0f)
                {
                    m_bWantFire = true;                                                 //HIP may fire with very low risk
                    sReason = "HIP DRM<0";
                    fRiskToFire_UI_Behind = 0.0f;
                }
                if (bInfantry == true)
                {
                    // sReason is overwritten here for the log; it does not affect the result.
                    sReason = "HIP vs Infantry";
                    if (m_bWantFire == true)
                    {
                        if (bDebugFireGroup == true)
                        {
                            Debug.Log("Want Fire on INFANTRY Range:" + m_nRange + " DRM:" + m_nFinalDRM + " " + m_fRiskPercentResult.ToString("P") + " >= " + fRiskToFire_UI_Behind.ToString("P") + " " + sReason);
                        }
                    }
                    else
                    {
                        if (bDebugFireGroup == true)
                        {
                            Debug.Log("NOT Fire on INFANTRY Range:" + m_nRange + " DRM:" + m_nFinalDRM + " " + m_fRiskPercentResult.ToString("P") + " >= " + fRiskToFire_UI_Behind.ToString("P") + " " + sReason);
                        }
                    }
                }
                else if (bTank == true)
                {
                    sReason = "HIP vs Tank";
                    if (m_bWantFire == true)
                    {
                        if (bDebugFireGroup == true)
                        {
                            Debug.Log("Want Fire on TANK Range:" + m_nRange + " DRM:" + m_nFinalDRM + " " + m_fRiskPercentResult.ToString("P") + " >= " + fRiskToFire_UI_Behind.ToString("P") + " " + sReason);
                        }
                    }
                    else
                    {
                        if (bDebugFireGroup == true)
                        {
                            Debug.Log("NOT Fire on TANK Range:" + m_nRange + " DRM:" + m_nFinalDRM + " " + m_fRiskPercentResult.ToString("P") + " >= " + fRiskToFire_UI_Behind.ToString("P") + " " + sReason);
                        }
                    }
                }
            }
            else
            {
                if (bInfantry == true)
                {
                    // An IFT result against infantry fires at 0.2, or at any positive risk when
                    // adjacent with DRM <= 0. Risk 0.12 at range 1 with DRM 0 fires, but at range
                    // 2 it does not.
                    if (m_bWantFireIFT == true)
                    {
                        if (m_fRiskPercentResult >= 0.2f)
                        {
                            fRiskToFire_UI_Behind = 0.2f;
                            sReason = "fRiskToFire_on_Infantry";
                            m_bWantFire = true;
                        }
                        else if (m_nRange == 1 && m_nFinalDRM <= 0 && m_fRiskPercentResult > 0.0f)
                        {
                            fRiskToFire_UI_Behind = 0.0f;
                            sReason = "m_nRange 1 && m_nFinalDRM <= 0";
                            m_bWantFire = true;
                        }
                    }
                    else if (m_fRiskPercentResult >= 0.6f)
                    {
                        fRiskToFire_UI_Behind = 0.6f;
                        sReason = "fRiskToFire_MTR";
                        m_bWantFire = true;
                    }
                }
                // The rules after this still run even when the infantry rule fired, so several
                // targets in one hex can each satisfy a rule.
                if (bCE_Tank == true && bWantFireIFT == true && m_fRiskPercentResult >= 0.4f)
                {
                    fRiskToFire_UI_Behind = 0.4f;
                    sReason = "fRiskToFire_CE_Tank";
                    m_bWantFire = true;
                }
                // Riders on an AFV lower the IFT threshold to 0.1, below every other rule in this
                // method.
                if (bRider == true && bWantFireIFT == true && m_fRiskPercentResult >= 0.1f)       //for IFT fire at riders on vehicles
                {
                    fRiskToFire_UI_Behind = 0.1f;
                    sReason = "fRiskToFire_on_Rider";
                    m_bWantFire = true;
                }
                if (bUnarmored == true && m_fRiskPercentResult >= 0.33f)
                {
                    fRiskToFire_UI_Behind = 0.33f;
                    sReason = "fRiskToFireUnarmored";
                    m_bWantFire = true;
                }
                // Against tanks, a non-IFT result needs 0.25.
                if (bTank == true && bWantFireIFT == false && m_fRiskPercentResult >= 0.25f)
                {
                    fRiskToFire_UI_Behind = 0.25f;
                    sReason = "fRiskToFire_LATW";
                    m_bWantFire = true;
                }

                #region BREAK_DOWN_DEBUG_DATA
                if (bInfantry == true)
                {
                    if (m_bWantFire == true)
                    {
                        if (bDebugFireGroup == true)
                        {
                            Debug.Log("Want Fire on INFANTRY Range:" + m_nRange + " DRM:" + m_nFinalDRM + " " + m_fRiskPercentResult.ToString("P") + " >= " + fRiskToFire_UI_Behind.ToString("P") + " " + sReason);
                        }
                    }
                    else
                    {
                        if (bDebugFireGroup == true)
                        {
                            Debug.Log("NOT Fire on INFANTRY Range:" + m_nRange + " DRM:" + m_nFinalDRM + " " + m_fRiskPercentResult.ToString("P") + " >= " + fRiskToFire_UI_Behind.ToString("P") + " " + sReason);
                        }
                    }
                }
                else if (bTank == true)
                {
                    if (m_bWantFire == true)
                    {
                        if (bDebugFireGroup == true)
                        {
                            Debug.Log("Want Fire on TANK Range:" + m_nRange + " DRM:" + m_nFinalDRM + " " + m_fRiskPercentResult.ToString("P") + " >= " + fRiskToFire_UI_Behind.ToString("P") + " " + sReason);
                        }
                    }
                    else
                    {
                        if (bDebugFireGroup == true)
                        {
                            Debug.Log("NOT Fire on TANK Range:" + m_nRange + " DRM:" + m_nFinalDRM + " " + m_fRiskPercentResult.ToString("P") + " >= " + fRiskToFire_UI_Behind.ToString("P") + " " + sReason);
                        }
                    }
                }
                #endregion
            }
        }
        #endregion
        // When no rule matched, the group's name is logged; m_bWantFire then stays false from the
        // reset above.
        if (sReason == "" && bDebugFireGroup == true)   //risk percent not caught for any defined FireCase... Return m_bWantFire as is...
        {
            Debug.Log(sName);
        }

        // The veto overrides every rule: a single unarmed, empty vehicle among the targets stops
        // the shot, even if other targets in the list met a threshold.
        if(bUnarmed_NotLoaded == true)
        {
            m_bWantFire = false;

        }

        return m_bWantFire;
    }

}
