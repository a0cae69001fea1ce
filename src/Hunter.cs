/*
 * Drives one computer-controlled counter through a game turn by turning map analysis into a
 * decision about moving, firing or rotating. The constructor binds it to its Counter and World.
 * Reset prepares the phase flags, and outside the advance phase it also gathers prep-fire targets.
 * FirstAnalyse runs once to spread movement points, collect reachable hexes and classify fire
 * ranges. The hex-based i_ methods and RoLoc-based v_ methods each score candidates in the shared
 * nCompare fields of Hex and RoLoc, pick one through Functions.getRandomHighHex or
 * getRandomHighRoloc, and record the choice with SetLastAction; because nCompare lives on shared
 * map objects, each search overwrites the scores of the one before. Flags such as bDidMove,
 * bDidRotate, bCanPrepFire and bCanAdvanceFire act as a step list that bDone reads and SetToDone
 * closes all at once.
 */
using System;
using System.Collections.Generic;
using Types;
using UnityEngine;
using myFunctions;

/// <summary>
/// Wraps one Counter with per-turn decision state: analysis lists filled by gatherReachable and
/// GatherFireAt, phase flags set by Reset, and scoring methods that return a move target hex (and,
/// for vehicles, a RoLoc and an ActionType through ref parameters).
/// </summary>
public class Hunter : IComparable<Hunter>
{
    /// <summary>
    /// Sort key read only by CompareTo; whoever sorts a list of hunters has to set it on every
    /// hunter first, because nothing in this class assigns it.
    /// </summary>
    public int nCompare;
    /// <summary>
    /// Plain action log, one line per logged SetLastAction call with description, front type,
    /// movement risk, counter name and movement points left; entries are joined by
    /// Environment.NewLine and ResetLastAction empties it.
    /// </summary>
    private string m_sLastAction = "";
    /// <summary>
    /// Display log kept in step with the plain log: the same number of entries, but each one is
    /// phase, battle type, front type and behaviour joined by slashes, with no target or movement
    /// points.
    /// </summary>
    private string m_sLastDisplayAction = "";
    /// <summary>
    /// Debug switches for fire gathering, general hunter logging and rotation logging; the
    /// constructor forces all three to false when world.bIsNotMe is set.
    /// </summary>
    bool bDebugGatherFireAT = false;
    bool bDebugHunter = false;
    bool bDebugHunterRotation = false;
    /// <summary>
    /// Compares the other hunter's nCompare against this one's, which reverses the natural order:
    /// List.Sort puts the highest nCompare first. Example: hunters with nCompare 3 and 7 sort as 7,
    /// 3.
    /// </summary>
    public int CompareTo(Hunter that)
    {
        return that.nCompare.CompareTo(nCompare);
    }

    /****************************************************************************/
    private int m_nLastActions = 0;
    /// <summary>
    /// Debug switch of the assigned Front, used to gate most log output in the scoring methods.
    /// </summary>
    private bool bDebugFront
    {
        get
        {
            // A hunter without a Front reports false, so the logging checks do not dereference a
            // null Front before one is assigned.
            if (Front == null)
                return false;
            return Front.bDebugFront;
        }
    }
    public string sLastAction
    {
        get { return m_sLastAction; }
    }
    public string sLastDsiplayAction
    {
        get { return m_sLastDisplayAction; }
    }

    /// <summary>
    /// Records one decision in both logs. Every call is counted in m_nLastActions, including Fire
    /// and Rotate calls that write no text. The count is checked before it is incremented, so the
    /// 27th call since the last ResetLastAction, and every call after it, first runs SetToDone and
    /// ends the hunter's activity for the phase.
    /// </summary>
    public void SetLastAction(Hex Target, string sDescription, Front front, HunterActionType hunterActionType, BehaviorType behaviorType)
    {
        // front is dereferenced at once, so callers must pass a real Front even when only logging.
        FrontType frontType = front.FrontType;
        string sBattleType = "no Battle";
        string smovrisk = "NULL";
        string sphase = world.sPhaseShort;
        string sBehavioType = behaviorType.ToString();
        string sFrontType = frontType.ToString();
        // BehaviorType and FrontType names use underscores; replacing them with spaces makes, for
        // example, Closer_to_Front read as Closer to Front in the display log.
        sBehavioType = sBehavioType.Replace('_', ' ');
        sFrontType = sFrontType.Replace('_', ' ');

        // A battle type is only known when the front belongs to a cluster that has a battle; the
        // battle's defending-strategy flag picks Defend, anything else Attack. The trailing space
        // in both strings is part of the displayed text.
        if (front.Cluster != null && front.Cluster.Battle != null)
        {
            if (front.Cluster.Battle.bDefendingStrategy)
                sBattleType = "Defend ";
            else
                sBattleType = "Attack ";
        }

        if (m_nLastActions > 25)
        {
            SetToDone();
        }

        m_nLastActions++;
        // Fire and Rotate actions return here, after counting and after the turn-limit check, so
        // they can still trigger SetToDone but never appear in either log.
        if (hunterActionType == HunterActionType.Fire)
            return;
        
        if (hunterActionType == HunterActionType.Rotate)
            return;

        // A separator is written only when the plain log already holds text, so the first entry
        // has no leading blank line; both logs receive it together so their entries stay aligned
        // line for line.
        if (m_sLastAction != "")
        {
            m_sLastAction += System.Environment.NewLine;
            m_sLastDisplayAction += System.Environment.NewLine;
        }
        m_sLastDisplayAction += sphase + "/" + sBattleType + "/" + sFrontType + "/" + sBehavioType;
        if (Target != null)
        {
            // For a move, the bracket holds the movement risk of entering the target hex,
            // formatted with the P specifier as a percentage string, followed by the hex name.
            // Vehicles use the vehicle movement risk; infantry risk also takes the current hex,
            // the infantry morale and whether this is the advance phase.
            if (hunterActionType == HunterActionType.Move)
            {
                smovrisk = " [";
                if(bIsVehicle)
                {
                    smovrisk += Target.GetRiskOn_Vehicle_Movement(m_Fraction, world.THETable, m_theCounter).ToString("P");

                }
                else
                    smovrisk += Target.GetRiskOn_Infantry_Movement(actualCounterHex, m_Fraction, world.THETable, m_theCounter.pInfantry.nMoral, bAdvancePhase, false).ToString("P");

                smovrisk += " " +  Target.sName + "] ";
            }
            else if (hunterActionType == HunterActionType.Fire)
            {
                smovrisk = " [" + Target.sName + "] ";
            }
        }
        // Without a target, or for action types other than Move, the risk part stays the literal
        // text NULL.
        m_sLastAction += sphase + " " + sDescription + " (" + frontType.ToString() +") " + smovrisk + theCounter.sDebugName + " MPs: " + theCounter.nMovementPointsLeft;
    }

    /****************************************************************************/
    public void ResetLastAction()
    {
        // Clears both logs, the action counter behind SetLastAction's turn limit and the reason
        // text set by NotWantPrepfire; after this call the limit counts from zero again.
        m_nLastActions = 0;
        m_sLastAction = "";
        m_sLastDisplayAction = "";
        sReasonToNotWantPrepFire = "";
    }

    /// <summary>
    /// Ends the hunter's activity in one step: every can-do flag is cleared and bDidMove and
    /// bDidRotate are set, which are the hunter-side conditions bDone checks. The counter itself is
    /// then marked as having fired and stopped movement, and infantry carrying small weapons has
    /// them marked fired first.
    /// </summary>
    public void SetToDone()
    {
        bUnderFire = false;
        bCanPrepFire = false;
        bCanRotate = false;
        // bDidRotate true together with bCanRotate false satisfies both rotation tests in bDone,
        // whatever the vehicle's turret state.
        bDidRotate = true;
        bNot_Want_PrepFire = false;
        bCanAdvanceFire = false;
        bDidPreFire = false;
        bDidMove = true;
        bSecondMove = false;
        // bHasSmallWeapons already returns false for non-infantry, so the explicit infantry check
        // only restates that pInfantry is read for infantry alone.
        if (bIsInfantry && bHasSmallWeapons)
            theCounter.pInfantry.Set_SmallWeapons_ToHas_Fired();

        theCounter.SetToHasFiredThisTurn_AndStopMovment();

        if(world.bIsMe)
            Debug.LogWarning(sDebugName + " Set To done");
    }

    /****************************************************************************/

    public bool bDone
    {
        // Broken, desperate, stunned, KIA counters and infantry or guns in melee count as done at
        // once. Otherwise any open step keeps the hunter busy: rotating, a rotation allowed but
        // not yet done, no move yet, a pending advance-fire or prep-fire chance, or the counter
        // still flagged as moving. Example: a turreted vehicle after Reset in the defensive phase
        // has bCanRotate true and bDidRotate false, so it stays not done until it rotates or
        // SetToDone runs.
        get
        {
            if (bIsBroken_OR_Desperate == false && bIsInfantryInMelee == false && bIsKIAed == false)
            {
                bool b = true;
                if (bIsRotating == true)
                    b = false;

                if (bDidRotate == false && bCanRotate == true)
                    b = false;

                if (bDidMove == false)
                    b = false;

                if (bCanAdvanceFire == true)
                    b = false;

                if (bCanPrepFire == true)
                    b = false;

                if (bMoving == true)
                    b = false;

                return b;
            }
            else
                return true;
        }
    }

    /// <summary>
    /// Stores the setup hex and marks the hunter as starting above ground when that hex has a story
    /// level above zero or a bunker. This method only ever sets the flag; once set, NotWantPrepfire
    /// keeps prep fire for infantry and i_GetHexStayUpperLevelBySetup becomes active.
    /// </summary>
    public void SetStartScenarioHex(Hex h)
    {
        m_StartSetupHex = h;
        if (m_StartSetupHex.StoryLevel > 0 || m_StartSetupHex.bBunker)
            bStartScenarioInUpperLevel = true;
    }

    /// <summary>
    /// Needs SetStartScenarioHex to have run first; with no setup hex it does nothing. The hunter
    /// counts as starting in the Allamo when the setup hex's sector, or the sector of any adjacent
    /// hex, has bIsAllamo. Once set, RestrictByTactic limits the hunter to Allamo or Allamo-border
    /// sectors.
    /// </summary>
    public void FirstActivation()
    {
        if (m_StartSetupHex != null)
        {
            if (m_StartSetupHex.Sector != null && m_StartSetupHex.Sector.bIsAllamo)
            {
                bStartScenarioInAllamo = true;
                return;
            }

            // The own-sector test returns early, so the neighbour loop only runs when the setup
            // hex itself is outside the Allamo; hexes with a null sector are skipped.
            foreach (Hex h in m_StartSetupHex.getAdjacentHex())
            {
                if (h.Sector != null && h.Sector.bIsAllamo)
                    bStartScenarioInAllamo = true;
            }
        }
    }

    #region analyse-----------------------------------------------
    
    public int nFrontID;
    public Front Front;
    private Hex m_StartSetupHex;
    public bool bStartScenarioInUpperLevel;
    public bool bStartScenarioInAllamo;
    /// <summary>
    /// Line-of-sight entries this hunter can fire along. GatherFireAt and bCheckCanAdvanceFire read
    /// it, and Reset calls GatherCanPrepFireAt outside the advance phase, so it has to be current
    /// before Reset runs.
    /// </summary>
    public List<LOStoHex> aCanFireAtHex = new List<LOStoHex>();
    /// <summary>
    /// Reach flags for firing positions at normal or long range, either directly or from an
    /// adjacent hex. Reset and FirstAnalyse set all four to false; bCanReachFirePosition is true as
    /// soon as any one is set.
    /// </summary>
    public bool bCanReachHexAdjacentSeeFromAtNormalRange;
    public bool bCanReachHexAdjacentSeeFromAtLongRange;
    public bool bCanReachHexSeeFromAtNormalRange;
    public bool bCanReachHexSeeFromAtLongRange;
    public bool bCanReachFirePosition
    {
        get
        {
            return (bCanReachHexAdjacentSeeFromAtNormalRange || bCanReachHexAdjacentSeeFromAtLongRange || bCanReachHexSeeFromAtNormalRange || bCanReachHexSeeFromAtLongRange);
        }
    }
    public bool bCanAdvanceIntoCC;
    /// <summary>
    /// Shortest range among the accepted targets. GatherFireAt resets it to int.MaxValue and lowers
    /// it for each accepted hex, so int.MaxValue afterwards means no target; FirstAnalyse passes it
    /// by ref to bCanFireAtEnemy.
    /// </summary>
    public int nFireRange = int.MaxValue;
    public bool bCanSeeEnemy;
    public bool bCanFireAtEnemyNormalRange;
    public bool bCanFireAtEnemyLongRange;
    /// <summary>
    /// Six per-side accumulators created once by the constructor with indices 0 to 5.
    /// GatherFireVehicle_ForRotation zeroes and refills them on every call and indexes them by the
    /// integer value of VehicleDirection, so that value must stay in the range 0 to 5.
    /// </summary>
    private List<DirectionPercent> m_aDirectionPercent = new List<DirectionPercent>();

    /// <summary>
    /// Targets accepted by the last GatherFireAt run, split by whether the hex is engaged as
    /// infantry or as a vehicle; a hex with both kinds of target can sit in both lists.
    /// </summary>
    public List<LOStoHex> aFireAt_Infantry = new List<LOStoHex>();
    public List<LOStoHex> aFireAt_Vehicle = new List<LOStoHex>();
    public List<LOStoHex> aFireAt_InfantryAfterRotate = new List<LOStoHex>();
    public List<LOStoHex> aFireAt_VehicleAfterRotate = new List<LOStoHex>();

    /// <summary>
    /// Reachable hexes for this turn, filled by gatherReachable. aReachableWalk and aReachableCreep
    /// are filled only for infantry; bCanWalk reads the walk list and i_GetHexCreepCloserToCC reads
    /// the creep list.
    /// </summary>
    public List<Hex> aAdvanceFireHex = new List<Hex>();
    public List<Hex> aReachable = new List<Hex>();
    public List<Hex> aReachableWalk = new List<Hex>();
    public List<Hex> aReachableCreep = new List<Hex>();
    /// <summary>
    /// Vehicle positions, each a hex paired with a vehicle direction. The ToStop list keeps the
    /// ones where the vehicle can stop in a hex without enemy counters; the lists below narrow it
    /// by weapon (MG or AP), range, and, for the inVCA lists, by bHexIsInFacing holding toward a
    /// visible enemy hex.
    /// </summary>
    public List<RoLoc> aReachableRoLocs = new List<RoLoc>();
    public List<RoLoc> aReachableRoLocs_ToStop = new List<RoLoc>();
    public List<RoLoc> aReachableRoLocs_ToStop_FireMG = new List<RoLoc>();
    public List<RoLoc> aReachableRoLocs_ToStop_FireMG_PointBlank = new List<RoLoc>();
    public List<RoLoc> aReachableRoLocs_ToStop_FireMG_PointBlank_inVCA = new List<RoLoc>();
    public List<RoLoc> aReachableRoLocs_ToStop_FireMG_TwoHexRange_inVCA = new List<RoLoc>();
    public List<RoLoc> aReachableRoLocs_ToStop_Fire_AP_PointBlank = new List<RoLoc>();
    public List<RoLoc> aReachableRoLocs_ToStop_Fire_AP_PointBlank_inVCA = new List<RoLoc>();
    public List<RoLoc> aReachableRoLocs_ToStop_Fire_AP = new List<RoLoc>();
    public List<RoLoc> aReachableRoLocs_ToStop_Fire_AP_inVCA = new List<RoLoc>();
    public List<RoLoc> aReachableRoLocs_ToStop_FireMG_inVCA = new List<RoLoc>();
    private List<LOStoHex> _aFireAt_Infantry = new List<LOStoHex>();
    private List<LOStoHex> _aFireAt_Vehicle = new List<LOStoHex>();

    /// <summary>
    /// Starts true in each GatherFireAt run and is cleared when an accepted infantry target holds
    /// unbroken enemy MMCs. With no accepted target at all it stays true, which NotWantPrepfire
    /// treats like an all-broken target set and answers by moving.
    /// </summary>
    public bool bAll_to_FireAt_areBroken;
    /// <summary>
    /// bIsLeaderWantMoveAlone is set by FirstAnalyse when a reachable hex holds friendly broken
    /// MMCs without a leader; bIsLeaderAlone is set by Reset when no friendly MMC shares the
    /// leader's hex; bIsMortarAlone gates the two mortar searches and is only cleared in this
    /// class.
    /// </summary>
    public bool bIsLeaderWantMoveAlone;
    public bool bIsLeaderAlone;
    public bool bIsMortarAlone;
    /// <summary>
    /// Per-phase step flags. Reset sets them for the phase, SetCanSecondFire_AfterFire and
    /// EnableSecondMove reopen steps, SetToDone closes all of them, and bDone reads the result.
    /// </summary>
    public bool bUnderFire;
    public bool bCanPrepFire;
    public bool bCanRotate;
    public bool bDidRotate;
    public bool bNot_Want_PrepFire;
    public bool bCanAdvanceFire;
    public bool bPrepared;
    public bool bDidPreFire;
    public bool bDidMove;
    public bool bSecondMove;
    /// <summary>
    /// Target remembered by PrepareSecondMove; EnableSecondMove compares its argument against this
    /// reference.
    /// </summary>
    private Hex m_Movetarget;
    public bool bDidAdvanceFire;
    private Counter m_theCounter;
    private World world;
    private theTable THETable;
    /// <summary>
    /// Phase the hunter was last Reset for; GatherFireAt, the scoring methods and SetLastAction
    /// branch on these three values.
    /// </summary>
    private bool bAdvancePhase;
    private bool bDefensivPhase;
    private bool bPrepMovementPhase;

    /// <summary>
    /// Fills the reachable lists according to the counter's kind. Vehicles that are not guns get
    /// hexes and RoLocs, then the stop and fire lists; free infantry gets hexes plus walk and creep
    /// lists; guns and crews manning them get only their own hex. Infantry manning a gun or loaded
    /// in a vehicle matches no branch and keeps whatever lists it had. The method ends by checking
    /// that the start hex is among the reachable hexes.
    /// </summary>
    public void gatherReachable(string sSource)
    {
        if(Front.silentService.bDebugAnalyse)
            Debug.Log(sSource + " gatherReachable " + sName);

        // Set when the current hex is found in aReachable by the check at the end.
        bool b = false;
        if (bIsVehicle && bIsGun == false)
        {
            // Counter.gatherReachable fills both lists passed to it; the stop list is then rebuilt
            // from the RoLocs.
            m_theCounter.gatherReachable(aReachable, aReachableRoLocs);
            aReachableRoLocs_ToStop.Clear();
            // Only locations where the vehicle can stop, in hexes holding no enemy counters,
            // become stopping points.
            foreach (RoLoc r in aReachableRoLocs)
            {
                if (r.bCanStop)
                {
                    if (r.Hex.bHasEnemyCounters(m_Fraction) == false)
                        aReachableRoLocs_ToStop.Add(r);
                }
            }

            // The fire lists are cleared and rebuilt only when at least one stopping point exists.
            if (aReachableRoLocs_ToStop.Count > 0)
            {
                aReachableRoLocs_ToStop_FireMG.Clear();
                aReachableRoLocs_ToStop_FireMG_PointBlank.Clear();
                aReachableRoLocs_ToStop_FireMG_inVCA.Clear();
                aReachableRoLocs_ToStop_FireMG_PointBlank_inVCA.Clear();

                aReachableRoLocs_ToStop_Fire_AP_PointBlank.Clear();
                aReachableRoLocs_ToStop_Fire_AP_PointBlank_inVCA.Clear();
                aReachableRoLocs_ToStop_FireMG_TwoHexRange_inVCA.Clear();

                aReachableRoLocs_ToStop_Fire_AP.Clear();
                aReachableRoLocs_ToStop_Fire_AP_inVCA.Clear();
                foreach (RoLoc r in aReachableRoLocs_ToStop)
                {
                    // Each stop is tested with bCanFireAtEnemyAtRange at 12 and at 1 for the MG
                    // lists (1 feeds the PointBlank list), and with bCanFire_At_Enemy_Tank_AtRange
                    // at 24 and at 2 for the AP lists (2 feeds the PointBlank list); one location
                    // can enter several lists.
                    if (r.Hex.bCanFireAtEnemyAtRange(m_Fraction, 12, false))
                        aReachableRoLocs_ToStop_FireMG.Add(r);
                    if (r.Hex.bCanFireAtEnemyAtRange(m_Fraction, 1, false))
                        aReachableRoLocs_ToStop_FireMG_PointBlank.Add(r);

                    if (r.Hex.bCanFire_At_Enemy_Tank_AtRange(m_Fraction, 24))
                        aReachableRoLocs_ToStop_Fire_AP.Add(r);
                    if (r.Hex.bCanFire_At_Enemy_Tank_AtRange(m_Fraction, 2))
                        aReachableRoLocs_ToStop_Fire_AP_PointBlank.Add(r);
                }
                // For each MG stop, enemy hexes visible at range 12, 1 and 2 are tested against
                // the location's vehicle direction. The location is appended once per enemy hex in
                // facing, so it can occur several times in the same inVCA list.
                foreach (RoLoc r in aReachableRoLocs_ToStop_FireMG)
                {
                    Hex hMine = r.Hex;
                    List<Hex> aHex = hMine.GetEnemyHexCanSeeFromAtRange(m_Fraction, 12);
                    foreach (Hex h in aHex)
                    {
                        // bHexIsInFacing decides from the stop hex, the enemy hex, the RoLoc's
                        // direction and the counter; the TwoHexRange list is built only from
                        // locations already in the range-12 MG list.
                        if (Functions.bHexIsInFacing(r.Hex, h, r.vehicleDirection, theCounter))
                        {
                            aReachableRoLocs_ToStop_FireMG_inVCA.Add(r);
                        }
                    }
                    //----------------------Point Blank
                    aHex = hMine.GetEnemyHexCanSeeFromAtRange(m_Fraction, 1);
                    foreach (Hex h in aHex)
                    {
                        if (Functions.bHexIsInFacing(r.Hex, h, r.vehicleDirection, theCounter))
                        {
                            aReachableRoLocs_ToStop_FireMG_PointBlank_inVCA.Add(r);
                        }
                    }
                    //----------------------two HexRange
                    aHex = hMine.GetEnemyHexCanSeeFromAtRange(m_Fraction, 2);
                    foreach (Hex h in aHex)
                    {
                        if (Functions.bHexIsInFacing(r.Hex, h, r.vehicleDirection, theCounter))
                        {
                            aReachableRoLocs_ToStop_FireMG_TwoHexRange_inVCA.Add(r);
                        }
                    }
                }

                // The same facing test for AP stops, using enemy tank hexes visible at range 24
                // and at range 2 for the point-blank list.
                foreach (RoLoc r in aReachableRoLocs_ToStop_Fire_AP)
                {
                    Hex hMine = r.Hex;
                    List<Hex> aHex = hMine.GetEnemyHex_Tank_CanSeeFromAtRange(m_Fraction, 24);
                    foreach (Hex h in aHex)
                    {
                        if (Functions.bHexIsInFacing(r.Hex, h, r.vehicleDirection, theCounter))
                            aReachableRoLocs_ToStop_Fire_AP_inVCA.Add(r);
                    }
                    //----------------------Point Blank
                    aHex = hMine.GetEnemyHex_Tank_CanSeeFromAtRange(m_Fraction, 2);
                    foreach (Hex h in aHex)
                    {
                        if (Functions.bHexIsInFacing(r.Hex, h, r.vehicleDirection, theCounter))
                            aReachableRoLocs_ToStop_Fire_AP_PointBlank_inVCA.Add(r);
                    }
                }
            }
        }
        else if (bIsInfantry && bIsManningGun == false && bIsLoadedInVehicle == false)
        {
            // Infantry also receives RoLocs alongside the hex lists; the vehicle stop and fire
            // lists are not touched.
            m_theCounter.gatherReachable(aReachable, aReachableWalk, aReachableCreep, aReachableRoLocs);
        }
        else if (bIsGun || bIsManningGun)
        {
            // Guns and the crews manning them do not move, so their own hex becomes the only
            // reachable hex.
            aReachable.Clear();
            aReachable.Add(actualCounterHex);
        }

        // Linear scan for the start hex; the result only feeds the warning below.
        foreach (Hex h in aReachable)
        {
            if (h == actualCounterHex)
                b = true;
        }

        // Guns and counters loaded in a vehicle are exempt from the warning, and it is only
        // printed when world.bIsMe is set.
        if (b == false && bIsGun == false && bIsLoadedInVehicle == false)
        {
            if (world.bIsMe)
                Debug.LogWarning("not start hex in reachable");
        }
    }
    #endregion

    #region helper-----------------------------------------------
    #region Properties


    /// <summary>
    /// The properties in this region read live values from the counter on every access, so they
    /// change as the counter acts; none of them is cached on the hunter.
    /// </summary>
    public Counter theCounter
    {
        get { return m_theCounter; }
    }
    public int ID
    {
        get { return m_theCounter.ID; }
    }
    public Types.Fraction m_Fraction
    {
        get { return m_theCounter.Fraction; }
    }
    public Hex actualCounterHex
    {
        get { return m_theCounter.actualCounterHex; }
    }
    public bool bHIP
    {
        get { return m_theCounter.bHIP; }
    }
    /// <summary>
    /// True only for vehicles whose counter requires intensive fire of the MA; GatherFireAt and
    /// SetCanSecondFire_AfterFire use it to withhold the extra advance-fire allowances.
    /// </summary>
    public bool bMustIntensive_Fire_MA
    {
        get
        {
            return bIsVehicle && theCounter.bMustIntensive_Fire_MA;
        }
    }
    public bool bHasFired_All_Not_MA_Weapons
    {
        get
        {
            return theCounter.bHasFired_All_Not_MA_Weapons;
        }
    }
    public bool bHas_Final_Fired
    {
        get
        {
            return theCounter.bHas_Final_Fired;
        }
    }

    /// <summary>
    /// Non-infantry has no pInfantry to read, so the guard returns false before touching it;
    /// SetToDone and GatherCanPrepFireAt rely on this.
    /// </summary>
    public bool bHasSmallWeapons
    {
        get
        {
            if (bIsInfantry == false)
                return false;

            return theCounter.pInfantry.bHasSmallWeapons;
        }
    }

    public bool bIsInfantry
    {
        get { return m_theCounter.bIsInfantry; }
    }
    public bool bConcealed
    {
        get { return m_theCounter.bConcealed; }
    }
    public bool bIsBroken_OR_Desperate
    {
        get { return m_theCounter.bIsBroken_OR_Desperate_OR_StunShock; }
    }
    public bool bIsKIAed
    {
        get { return m_theCounter.bIsKIAed; }
    }
    public bool bIsInMelee
    {
        get { return m_theCounter.bIsInMelee; }
    }
    /// <summary>
    /// Covers guns as well as infantry; a vehicle in melee does not count here, so bDone still
    /// checks its step flags.
    /// </summary>
    public bool bIsInfantryInMelee
    {
        get { return ((m_theCounter.bIsInfantry == true || m_theCounter.bIsGun == true) && m_theCounter.bIsInMelee == true); }
    }
    public bool bIsLeader
    {
        get { return m_theCounter.bIsLeader; }
    }
    public bool bIsSniper
    {
        get { return m_theCounter.bIsSniper; }
    }
    /// <summary>
    /// Both mortar properties test infantry first because pInfantry is only read for infantry
    /// counters; the malfunction test is evaluated last and only when a mortar exists.
    /// </summary>
    public bool bHasMTR
    {
        get { return (m_theCounter.bIsInfantry && theCounter.pInfantry.bHasMTR); }
    }
    public bool bMTR_not_malfunctioned
    {
        get { return (m_theCounter.bIsInfantry && theCounter.pInfantry.bHasMTR && theCounter.pInfantry.bMTR_notMalfunctioned()); }
    }
    public int nLeaderDRM
    {
        get
        { return theCounter.nLeaderDRM; }
    }
    public bool bIsVehicle
    {
        get { return m_theCounter.bIsVehicle; }
    }
    public bool bIsVehicleNotGun
    {
        get { return m_theCounter.bIsVehicleNotGun; }
    }
    public bool bIsGun
    {
        get { return m_theCounter.bIsGun; }
    }
    public bool bIsManningGun
    {
        get { return theCounter.bIsManningGun; }
    }

    public bool bIsLoadedInVehicle
    {
        get
        {
            return m_theCounter.bIsLoadedInVehicle;
        }
    }
    /// <summary>
    /// Counter name followed by the current hex name; used in debug output and changes whenever the
    /// counter moves.
    /// </summary>
    public string sName
    {
        get
        {
            return this.m_theCounter.sName + " " + actualCounterHex.sName;
        }
    }
    /// <summary>
    /// Only vehicles report rotation, read from the tank part of the counter; bDone waits while
    /// this is true.
    /// </summary>
    public bool bIsRotating
    {
        get
        {
            return (m_theCounter.bIsVehicle && m_theCounter.pTank.bRotating);
        }
    }
    public bool bIsMMC
    {
        get { return m_theCounter.bIsMMC; }
    }
    public bool bIsSMC
    {
        get { return m_theCounter.bIsSMC; }
    }
    public bool bIsCrew
    {
        get { return m_theCounter.bIsCrew; }
    }

    public bool bHasLoadedPassengers
    {
        get { return m_theCounter.bIsVehicle && m_theCounter.pTank.bHasLoadedPassengers; }
    }
    public bool bHasLoadedRiders
    {
        get { return m_theCounter.bIsVehicle && m_theCounter.pTank.bHasLoadedRiders; }
    }
    public bool bHatchIsOpen
    {
        get
        {
            return m_theCounter.bHatchIsOpen;
        }
    }
    public bool bOneManTurret
    {
        get
        {
            return m_theCounter.bOneManTurret;
        }
    }

    public void OpenHatch()
    {
        m_theCounter.OpenHatch();
    }
    public void CloseHatch()
    {
        m_theCounter.CloseHatch();
    }

    /// <summary>
    /// Set by RememberMyGun only while the counter mans a gun that is not KIA; nothing in this
    /// class clears it.
    /// </summary>
    public Counter theGunToRemember;
    public void RememberMyGun()
    {
        if (theCounter.bIsManningGun && theCounter.theGunManned.bIsKIAed == false)
        { 
            theGunToRemember = theCounter.theGunManned;
        }
    }

    public bool bCanNotMoveToNewHex
    {
        get
        {
            if (bIsVehicleNotGun)
            {
                if (bRolocsLowerThan5())
                {
                    Debug.Log(" can not move to new hex " + sDebugName);
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }
    }

    public bool bMoving
    {
        get
        {
            return m_theCounter.bFlagMoving;

        }
    }

    public bool bMovedThisTurn
    {
        get { return m_theCounter.bMovedThisTurn; }
    }

    public bool bHasMovedToNewHex
    {
        get { return m_theCounter.bHasMovedToNewHex; }
    }

    /// <summary>
    /// Vehicles report 0 for both ranges; infantry take them from pInfantry.
    /// </summary>
    public int nNormalRange
    {
        get
        {
            if (theCounter.bIsVehicle)
                return 0;
            else
                return theCounter.pInfantry.nNormalRange;
        }
    }
    public int nLongRange
    {
        get
        {
            if (theCounter.bIsVehicle)
                return 0;
            else
                return theCounter.pInfantry.nLongRange;
        }
    }

    /// <summary>
    /// True for a leader whose hex has at least one friendly broken MMC and fewer than two
    /// good-order leaders. Example: one broken MMC and one good-order leader in the hex gives true;
    /// a second good-order leader there makes it false.
    /// </summary>
    public bool bIsLeaderAloneWithBroken
    {
        get
        {
            if (theCounter.bIsLeader)
            {
                if (actualCounterHex.nBrokenMMCs(m_Fraction) > 0 && actualCounterHex.nGoodOrderLeaders(m_Fraction) < 2)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Like the broken case, but it needs pinned MMCs, zero unbroken MMCs according to
    /// nUnBrokenMMCs, and fewer than two good-order leaders in the hex.
    /// </summary>
    public bool bIsLeaderAloneWithPinned
    {
        get
        {
            if (theCounter.bIsLeader)
            {
                if (actualCounterHex.nPinnedMMCs(m_Fraction) > 0 && actualCounterHex.nUnBrokenMMCs(m_Fraction) == 0 && actualCounterHex.nGoodOrderLeaders(m_Fraction) < 2)
                {
                    return true;
                }
            }
            return false;
        }
    }
    #endregion
    #endregion

    public string sDebugName
    {
        get { return m_theCounter.sDebugName; }
    }

    /// <summary>
    /// Binds the hunter to its counter and caches the counter's world and that world's table, so
    /// the counter must already have a world.
    /// </summary>
    public Hunter(Counter c)
    {
        m_theCounter = c;
        world = m_theCounter.world;
        THETable = world.THETable;
        // Debug output is forced off when world.bIsNotMe is set.
        if (world.bIsNotMe)
        {
            bDebugHunter = false;
            bDebugHunterRotation = false;
            bDebugGatherFireAT = false;
        }

        // The six DirectionPercent entries are created once here, with indices 0 to 5, and reused
        // by every rotation evaluation.
        for (int i = 0; i < 6; ++i)
        {
            m_aDirectionPercent.Add(new DirectionPercent(i));
        }
    }

    public Hex Movetarget
    {
        get { return m_Movetarget; }
    }

    /// <summary>
    /// Stores the first move's target and clears bSecondMove; EnableSecondMove later compares its
    /// target with this one.
    /// </summary>
    public void PrepareSecondMove(Hex _Movetarget)
    {
        bSecondMove = false;
        m_Movetarget = _Movetarget;
    }

    /// <summary>
    /// Reopens movement only when the new target is a different reference from the stored one:
    /// clearing bDidMove makes bDone false again and bSecondMove marks the extra move. Passing the
    /// same hex, or null when none was stored, leaves every flag unchanged.
    /// </summary>
    public void EnableSecondMove(Hex _Movetarget)
    {
        if (_Movetarget != m_Movetarget)
        {
            bDidMove = false;
            bSecondMove = true;
        }
    }
    /// <summary>
    /// Prepares the hunter for a phase. All step flags are cleared first and then adjusted by
    /// counter kind; the order matters because GatherCanPrepFireAt at the end reads bAdvancePhase,
    /// bNot_Want_PrepFire and the other values set above.
    /// </summary>
    public void Reset(bool _bAdvancePhase, bool _bDefensivPhase, bool _bPrepMovementPhase)
    {
        bAll_to_FireAt_areBroken = false;
        bAdvancePhase = _bAdvancePhase;
        bDefensivPhase = _bDefensivPhase;
        bPrepMovementPhase = _bPrepMovementPhase;
        bIsLeaderWantMoveAlone = false;
        bIsLeaderAlone = false;
        bIsMortarAlone = false;
        
        bCanPrepFire = false;
        bNot_Want_PrepFire = false;
        bCanRotate = false;
        bDidRotate = false;
        bCanAdvanceFire = false;
        bDidAdvanceFire = false;
        bPrepared = false;
        bDidPreFire = false;
        bDidMove = false;
        bSecondMove = false;
        m_Movetarget = null;
        bCanAdvanceIntoCC = false;
        bCanReachHexAdjacentSeeFromAtNormalRange = false;
        bCanReachHexAdjacentSeeFromAtLongRange = false;
        bCanReachHexSeeFromAtNormalRange = false;
        bCanReachHexSeeFromAtLongRange = false;
        
        // Recomputed from the current hex on every Reset rather than carried over from the
        // previous phase.
        bUnderFire = actualCounterHex.bEnemyCanFireAt(m_Fraction);
        // Guns and their crews count as already moved, with advance fire marked spent, so bDone
        // does not wait for a move they cannot make.
        if (bIsGun || bIsManningGun)
        {
            bDidMove = true;
            bCanAdvanceFire = false;
            bDidAdvanceFire = true;
        }
        // Turreted vehicles may rotate only in the advance and defensive phases; in all other
        // phases bCanRotate stays false after Reset.
        if (bIsVehicle)
        {
            if (theCounter.bIsTurreted)
            {
                if (bAdvancePhase || bDefensivPhase)
                    bCanRotate = true;
            }
        }
        // Counters loaded in a vehicle count as having moved, prep-fired and advance-fired.
        if (bIsLoadedInVehicle)
        {
            bDidMove = true;
            bDidPreFire = true;
            bDidAdvanceFire = true;
        }


        // In the advance phase vehicles and pinned counters count as moved; in every other phase
        // the prep-fire targets are gathered immediately, which requires aCanFireAtHex to be
        // current.
        if (bAdvancePhase)
        {
            if (bIsVehicle)
                bDidMove = true;

            if (theCounter.bIsPinned)
                bDidMove = true;
        }
        else
            GatherCanPrepFireAt("Reset");

        // A leader with no friendly MMC in its hex counts as alone; i_GetHexAdvanceInToCC treats
        // such a leader like a sniper.
        if (m_theCounter.bIsLeader && actualCounterHex.nMMCs(m_Fraction) == 0)
            bIsLeaderAlone = true;
    }

    /// <summary>
    /// Passes one movement-point unit to either the MMC or the SMC slot depending on the infantry
    /// type: an SMC calls with (0, 1), an MMC with (1, 0), and non-infantry passes (0, 0).
    /// </summary>
    public void SpreadMovementPoints()
    {
        int nMMCMps = 0;
        int nSMCMps = 0;
        if (bIsInfantry)
        {
            if (bIsSMC)
                nSMCMps = 1;
            else
                nMMCMps = 1;
        }

        theCounter.SpreadMovementPoints(nMMCMps, nSMCMps, "FirstAnalyse");
    }
    /// <summary>
    /// Each unpossessed weapon in the hex is offered to the counter when it is infantry and
    /// bCanPickUp accepts it; non-infantry never picks anything up.
    /// </summary>
    public void TryPickUpSWs()
    {
        if (actualCounterHex.aUnpossessedSmallWeapons.Count > 0) 
        {
            // The loop runs over a copy, so a pickup that removes the weapon from the hex's list
            // does not disturb the iteration.
            List<pSmallWeapon> aNoArmySW = new List<pSmallWeapon>();
            foreach (pSmallWeapon p in actualCounterHex.aUnpossessedSmallWeapons)
            {
                aNoArmySW.Add(p);
            }
            foreach (pSmallWeapon n in aNoArmySW)
            {
                if (theCounter.bIsInfantry == true)
                {
                    if (theCounter.pInfantry.bCanPickUp(n))
                    {
                        theCounter.PickUpFromGround(n, actualCounterHex, false);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Only crews man a gun, and only when GetUnmannedGun returns one.
    /// </summary>
    public void TryGrabGun()
    {
        if (actualCounterHex.bHasUnMannedGun)
        {
            Counter g = actualCounterHex.GetUnmannedGun();
            if (g != null && theCounter.bIsCrew)
            {
                if (theCounter.bCPU)
                {
                    // A computer-controlled crew first gives the gun its own Hunter when it has
                    // none, so the gun's Hunter exists before Crew_ManGun runs.
                    if (g.Hunter == null)
                        g.Hunter = new Hunter(g);
                }
                theCounter.Crew_ManGun(g);
            }
        }
    }
    /// <summary>
    /// Switches each non-malfunctioned weapon that can be dismantled and currently is dismantled,
    /// through SwitchDM, refreshing the soldier display after each. Nothing happens when the
    /// counter mans a gun, has fired this turn, has moved to a new hex or stands in water.
    /// </summary>
    public void TryMantelSWs()
    {
        if (bHasSmallWeapons && theCounter.bIsManningGun == false && theCounter.bFiredThisTurn == false
            && theCounter.bHasMovedToNewHex == false
            && (theCounter.bIsInWater == false)
            )
        { 
            foreach (pSmallWeapon p in theCounter.pInfantry.GetSmallWeapons())
            {
                if (p.bis_malfunction == false)
                {
                    if (p.bCanDismantle && p.bIsDismantled)
                    {
                        p.SwitchDM();
                        theCounter.pInfantry.ShowSoldiers();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Run-once guard for FirstAnalyse; Reset does not clear it, so later calls return false until
    /// it is set back to false.
    /// </summary>
    public bool bDoneFirstAnalyse = false;
    /// <summary>
    /// Returns true only on the run that does the work. Movement points and reachable hexes are
    /// gathered only in the prep-movement and advance phases; in other phases aReachable keeps its
    /// earlier contents for the leader scan below.
    /// </summary>
    public bool FirstAnalyse()
    {
        if (bDoneFirstAnalyse)
            return false;

        if (bPrepMovementPhase || bAdvancePhase)
        {
            SpreadMovementPoints();
            if (Front.silentService.bDebugAnalyse)
                Debug.Log(" FirstAnalyse Spread " + sName);
            gatherReachable("FirstAnalyse");
        }
        // A leader wants to move alone when some other reachable hex holds friendly broken MMCs
        // not in melee and no friendly leader; the first such hex stops the scan.
        if (bIsLeader)
        {
            foreach (Hex h in aReachable)
            {
                if (h != actualCounterHex)
                {
                    if (h.bHasFriendlyBrokenMMCsNotMelee(m_Fraction, null) && h.bHasFriendlyLeader(m_Fraction) == false)
                    {
                        bIsLeaderWantMoveAlone = true;
                        break;
                    }
                }
            }
        }

        // If the counter can fire at all it is first marked long range, then switched to normal
        // range when the normal-range test also holds, so only one of the two flags ends up set.
        // bCanSeeEnemy is tested only when the counter cannot fire.
        if (theCounter.actualCounterHex.bCanFireAtEnemy(this.theCounter, ref nFireRange))
        {
            bCanFireAtEnemyLongRange = true;
            if (theCounter.actualCounterHex.bCanFireAtEnemyNormalRange(this.theCounter))
            {
                bCanFireAtEnemyNormalRange = true;
                bCanFireAtEnemyLongRange = false;
            }
        }
        else if (theCounter.actualCounterHex.bEnemy_CanSeeAt(m_Fraction))
            bCanSeeEnemy = true;


        bCanReachHexAdjacentSeeFromAtNormalRange = false;
        bCanReachHexAdjacentSeeFromAtLongRange = false;
        bCanReachHexSeeFromAtNormalRange = false;
        bCanReachHexSeeFromAtLongRange = false;

        // The analysis ends by setting the counter's infantry doctrine to fire at everything.
        SetAllFire();
        bDoneFirstAnalyse = true;
        return true;
    }
    /// <summary>
    /// Decides whether close combat is within one advance. In the advance phase any adjacent hex
    /// with enemy counters returns true at once. Otherwise the enemy neighbours are removed and the
    /// method looks one step further: an enemy hex next to a remaining neighbour counts when it is
    /// neither in aAdj nor the current hex. Because the removed enemy neighbours are no longer in
    /// aAdj, they count here too when another neighbour touches them.
    /// </summary>
    public bool bAbleToAdvanceIntoCC()
    {
        List<Hex> aAdj = actualCounterHex.getAdjacentMovableHex();
        List<Hex> aAdjEnemy = new List<Hex>();
        foreach (Hex h in aAdj)
        {
            if (h != actualCounterHex)
            {
                if (h.bHasEnemyCounters(m_Fraction))
                {
                    if (this.bAdvancePhase)
                        return true;

                    aAdjEnemy.Add(h);
                }
            }
        }
        // The removal runs after the scan so the first loop never iterates a list it changes.
        foreach (Hex h in aAdjEnemy)
        { 
            aAdj.Remove(h);
        }
        aAdjEnemy.Clear();

        // Only neighbours free of enemy counters are used as stepping stones for the second ring.
        foreach (Hex h in aAdj)
        {
            List<Hex> a2 = h.getAdjacentMovableHex();
            foreach (Hex h2 in a2)
            {
                if (aAdj.Contains(h2) == false)
                {
                    if (h2 != actualCounterHex)
                    {
                        if (h2.bHasEnemyCounters(m_Fraction))
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
    public void AnalyseReachabel()
    {
        foreach (Hex h in this.aReachable)
        {
        }
    }
    /// <summary>
    /// Reopens firing after a fire action, unless the counter is in melee or has used its final
    /// fire.
    /// </summary>
    public void SetCanSecondFire_AfterFire()
    {
        if (bIsInMelee)
            return;
        if(bIsVehicle)
        {
            // Vehicles that did not move may prep fire again. Vehicles that moved get advance fire
            // unless they must intensively fire the MA and have already fired every other weapon.
            // Turreted vehicles regain one rotation in either case.
            if (bHas_Final_Fired == false)
            {
                if (bMovedThisTurn == false)
                {
                    bCanPrepFire = true;
                    bDidPreFire = false;

                    if (bIsVehicle)
                    {
                        if (theCounter.bIsTurreted)
                        {
                            bCanRotate = true;
                            bDidRotate = false;
                        }
                    }
                    if (bDebugHunter)
                    {
                        Debug.Log(sName + " not moved SetCanSecondFire PrepFire");
                    }
                }
                else if(bMustIntensive_Fire_MA == false || bHasFired_All_Not_MA_Weapons == false)
                {
                    // Example: a moved vehicle with bMustIntensive_Fire_MA true and all non-MA
                    // weapons fired matches neither branch and gets no second fire.
                    bCanAdvanceFire = true;
                    bDidAdvanceFire = false;
                    if (bIsVehicle)
                    {
                        if (theCounter.bIsTurreted)
                        {
                            bCanRotate = true;
                            bDidRotate = false;
                        }
                    }
                    if (bDebugHunter)
                    {
                        Debug.Log(sName + " moved SetCanSecondFire AdvanceFire");
                    }
                }
            }
        }
        else
        {
            // Non-vehicles choose by bHasMovedToNewHex, where vehicles use bMovedThisTurn, and
            // never regain a rotation.
            if (bHas_Final_Fired == false)
            {
                if (bHasMovedToNewHex == false)
                {
                    bCanPrepFire = true;
                    bDidPreFire = false;
                    if (bDebugHunter)
                    {
                        Debug.Log(sName + " not moved SetCanSecondFire PrepFire");
                    }
                }
                else
                {
                    bCanAdvanceFire = true;
                    bDidAdvanceFire = false;
                    if (bDebugHunter)
                    {
                        Debug.Log(sName + " moved SetCanSecondFire AdvanceFire");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets bCanPrepFire from GatherFireAt(false).
    /// </summary>
    public void GatherCanPrepFireAt(string sSource)
    {
        // Any of these blocks prep fire: prep fire already done, advance phase, final fire used,
        // moved this turn, the hunter decided against prep fire, or melee.
        if (bDidPreFire || bAdvancePhase || bHas_Final_Fired || bMovedThisTurn || bNot_Want_PrepFire || bIsInMelee)
        {
            if (bDebugHunter)
            {
                if (bDebugHunter)
                    Debug.Log(sName + " GatherCanPrepFireAt " + sSource + " Inf:" + aFireAt_Infantry.Count + " Veh:" + aFireAt_Vehicle.Count + " bDidPreFire " + bDidPreFire + " bHas_Final_Fired " + bHas_Final_Fired + " bNot_Want_PrepFire " + bNot_Want_PrepFire);
            }
            bCanPrepFire = false;
            // In the defensive phase a hunter without prep fire is marked as moved, which
            // satisfies that condition in bDone.
            if (bDefensivPhase)
                bDidMove = true;

            return;
        }

        if (this.Front != null && Front.silentService.bDebugAnalyse)
            Debug.Log(sSource + " GatherCanPrepFireAt " + sName);
        // GatherFireAt also rebuilds the target lists and nFireRange as a side effect, even when
        // it returns false.
        bCanPrepFire = GatherFireAt(false);
        if (bDefensivPhase == true && bCanPrepFire == false)
        {
            bDidMove = true;
        }
        if (bDebugHunter)
        {
            if (bCanPrepFire)
            {
                if (bDebugHunter)
                    Debug.Log(sName + " GatherCanPrepFireAt " + sSource + " Inf:" + aFireAt_Infantry.Count + " Veh:" + aFireAt_Vehicle.Count + " bDidPreFire " + bDidPreFire + " bHas_Final_Fired " + bHas_Final_Fired + " bNot_Want_PrepFire " + bNot_Want_PrepFire);

                if (bHas_Final_Fired == false)
                {
                    if (this.bHasSmallWeapons)
                    {
                        foreach (pSmallWeapon p in theCounter.pInfantry.GetSmallWeapons())
                        {
                            if (p.bCanFire)
                            {
                                Debug.Log(p.sName + " Can Fire ");
                            }
                        }
                    }
                }
                
            }
            else
            {
                Debug.Log(sName + " Not " + sSource + " " + aFireAt_Infantry.Count + " " + aFireAt_Vehicle.Count);
            }
        }
    }
    /// <summary>
    /// Advance fire needs a counter that moved to a new hex, outside the defensive and advance
    /// phases, not broken, KIA or final-fired, and not already advance-fired. When blocked, the
    /// target lists from the previous gather stay as they were.
    /// </summary>
    public void GatherCanAdvanceFireAt(string sSource)
    {
        if (bDidAdvanceFire || bDefensivPhase || !bHasMovedToNewHex ||  bAdvancePhase || bIsBroken_OR_Desperate || bIsKIAed || bHas_Final_Fired)
        {
            if (bDebugHunter)
            {
                Debug.Log(sName + " -- " + sSource + " " + sDebugName);
            }
            bCanAdvanceFire = false;
            if (bDebugHunter)
            {
                Debug.Log("Very Not " + sSource + " " + aFireAt_Infantry.Count + " " + aFireAt_Vehicle.Count + " " + sName);
            }
        }
        else
        {
            if (Front.silentService.bDebugAnalyse)
                Debug.Log(sSource + " GatherCanAdvanceFireAt " + sName);
            // GatherFireAt(true) turns on the advance-fire allowances for targets standing alone.
            bCanAdvanceFire = GatherFireAt(true);
            if (bDebugHunter)
            {
                if (bCanAdvanceFire)
                    Debug.Log(" can " + sSource + " " + aFireAt_Infantry.Count + " " + aFireAt_Vehicle.Count + " " + sName);
                else
                    Debug.Log(" Not " + sSource + " " + aFireAt_Infantry.Count + " " + aFireAt_Vehicle.Count + " " + sName);
            }
        }
    }

    /// <summary>
    /// A cheaper test than GatherFireAt: true as soon as any line-of-sight hex holds infantry or
    /// infantry with a tank, without any hit calculation, and only for counters that moved this
    /// turn outside the advance phase.
    /// </summary>
    public bool bCheckCanAdvanceFire()
    {
        if (bMovedThisTurn == false || bAdvancePhase == true)
            return false;

        foreach (LOStoHex d in aCanFireAtHex)
        {
            TargetType TT = d.m_LOSHex.getTargetTyp(m_Fraction);
            if (TT == TargetType.Infantry || TT == TargetType.InfantryAndTank)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Rebuilds aFireAt_Infantry and aFireAt_Vehicle from aCanFireAtHex and returns true when
    /// either list is non-empty. nFireRange becomes the shortest accepted range. Example: accepted
    /// hexes at ranges 5 and 3 give nFireRange 3; no accepted hex leaves int.MaxValue. With
    /// _bIsAdvanceFire set, targets the calculators report as standing alone are accepted even when
    /// the calculated value is zero.
    /// </summary>
    private bool GatherFireAt(bool _bIsAdvanceFire)
    {
        aFireAt_Infantry.Clear();
        aFireAt_Vehicle.Clear();
        aFireAt_VehicleAfterRotate.Clear();

        nFireRange = int.MaxValue;
        // Starts true and is cleared by an accepted infantry target with unbroken enemy MMCs; with
        // no accepted target it stays true.
        bAll_to_FireAt_areBroken = true;
        if (bIsInfantry)
        {
            foreach (LOStoHex d in aCanFireAtHex)
            {
                TargetType TT = d.m_LOSHex.getTargetTyp(m_Fraction);
                // A vehicle that is unarmed and not transporting is not treated as a vehicle
                // target: Tank becomes no target and InfantryAndTank becomes Infantry only.
                if ((TT == TargetType.Tank || TT == TargetType.InfantryAndTank) )
                {
                    if (d.m_LOSHex.TheVehicleInHex != null)
                    {
                        if (d.m_LOSHex.TheVehicleInHex.bUnArmed_notTransporting == true)
                        {
                            if (TT == TargetType.Tank)
                                TT = TargetType.non;
                            else if (TT == TargetType.InfantryAndTank)
                                TT = TargetType.Infantry;
                        }
                        
                    }
                }

                // Infantry counters accept every infantry target without a percentage check.
                if (TT == TargetType.Infantry || TT == TargetType.InfantryAndTank)
                {
                    if (d.m_LOSHex.bHasEnemy_UnBroken_MMCs(m_Fraction))
                        bAll_to_FireAt_areBroken = false;

                    aFireAt_Infantry.Add(d);
                    if (d.nRange < nFireRange)
                        nFireRange = d.nRange;
                }

                // Vehicle targets need a positive APHE value for this counter alone, or, for
                // advance fire, the calculator reporting an unarmored enemy alone in the hex.
                if (TT == TargetType.Tank || TT == TargetType.InfantryAndTank)
                {
                    FireVehicle_Combination c = FireVehicle_Combination.Non;
                    FireInfantry_Combination c2 = FireInfantry_Combination.Non;
                    bool bAtnEnemyTankAlone = false;
                    bool bAtnEnemyUnarmoredAlone = false;
                    int nToHit = 0;
                    // The calculators take a list of firing counters; here it holds only this
                    // counter.
                    List<Counter> MachineGuncounter = new List<Counter>();
                    MachineGuncounter.Add(theCounter);

                    // The ref outputs are shared by all loop iterations, so flags from one target
                    // hex carry into the advance-fire test of the next unless the calculator
                    // resets them.
                    if (THETable.Calc_FGG_APHE_Percent(
                        m_Fraction,
                        MachineGuncounter,
                        d.m_LOSHex,
                        null,
                        VehicleDirection.undefined,
                        d.nRange,
                        ref nToHit,
                        ref bAtnEnemyTankAlone,
                        ActionType.undefinded,
                        ref c,
                        ref c2,
                        ref bAtnEnemyUnarmoredAlone,
                        false
                            ) > 0 || (_bIsAdvanceFire && bAtnEnemyUnarmoredAlone)
                            )
                    {
                        if (bDebugHunter)
                            Debug.Log(d.m_LOSHex.sName);

                        aFireAt_Vehicle.Add(d);
                        if (d.nRange < nFireRange)
                            nFireRange = d.nRange;
                    }
                }
            }
        }
        else if(bIsVehicle)
        {
            FireVehicle_Combination c = FireVehicle_Combination.Non;
            FireInfantry_Combination c2 = FireInfantry_Combination.Non;
            bool bAtnEnemyTankAlone = false;
            bool bAtnEnemyUnarmoredAlone = false;
            bool bIFTlist = false;
            bool bAtnUnarmeordAlone = false;
            int nToHit = 0;
            List<Counter> MachineGuncounter = new List<Counter>();
            MachineGuncounter.Add(theCounter);

            if (_bIsAdvanceFire)
            {
                int nNoOne = 0;
                foreach (LOStoHex d in aCanFireAtHex)
	            {
                    if(d.m_LOSHex.getTargetTyp(m_Fraction) != TargetType.non)
                        ++nNoOne;
	            }
                if(bDebugHunter)
                    Debug.Log(sName + " Gather Advance FireAt " + nNoOne);
            }

            foreach (LOStoHex d in aCanFireAtHex)
            {
                TargetType TT = d.m_LOSHex.getTargetTyp(m_Fraction);
                if ((TT == TargetType.Tank || TT == TargetType.InfantryAndTank))
                {
                    if (d.m_LOSHex.TheVehicleInHex != null)
                    {
                        if (d.m_LOSHex.TheVehicleInHex.bUnArmed_notTransporting == true)
                        {
                            if (TT == TargetType.Tank)
                                TT = TargetType.non;
                            else if (TT == TargetType.InfantryAndTank)
                                TT = TargetType.Infantry;
                        }

                    }
                }
                // Vehicles test every target by calculation: IFT for infantry, APHE for tanks and
                // both for mixed hexes, so a mixed hex can land in both lists.
                switch (TT)
                {
                    case TargetType.Infantry:
                        if (THETable.Calc_FGG_IFT_Percent(
                            m_Fraction,
                            MachineGuncounter,
                            d.m_LOSHex,
                            d.nRange,
                            ref nToHit,
                            ref bAtnUnarmeordAlone,
                            ActionType.undefinded,
                            d.m_LOSHex.aEnemyCounter(m_Fraction),
                            ref c,
                            ref c2,
                            ref bAtnEnemyTankAlone,
                            ref bAtnEnemyUnarmoredAlone,
                            ref bIFTlist,
                            false, false) > 0 || (_bIsAdvanceFire && bAtnEnemyTankAlone)
                            )
                        {
                            if (bDebugGatherFireAT)
                                Debug.Log(d.m_LOSHex.sName + "TargetType.Infantry");

                            if (d.m_LOSHex.bHasEnemy_UnBroken_MMCs(m_Fraction))
                                bAll_to_FireAt_areBroken = false;

                            aFireAt_Infantry.Add(d);
                            if (d.nRange < nFireRange)
                                nFireRange = d.nRange;
                        }
                        break;
                    // For tank targets the advance-fire allowance additionally requires that the
                    // vehicle is not bound to intensive MA fire.
                    case TargetType.Tank:
                        if (THETable.Calc_FGG_APHE_Percent(
                            m_Fraction,
                            MachineGuncounter,
                            d.m_LOSHex,
                            null,
                            VehicleDirection.undefined,
                            d.nRange,
                            ref nToHit,
                            ref bAtnUnarmeordAlone,
                            ActionType.undefinded,
                            ref c,
                            ref c2,
                            ref bAtnEnemyTankAlone,
                            false
                                ) > 0 || (_bIsAdvanceFire && bAtnEnemyTankAlone && bMustIntensive_Fire_MA == false)
                            )
                        {
                            if (bDebugGatherFireAT)
                                Debug.Log(d.m_LOSHex.sName + "TargetType.Tank");

                            aFireAt_Vehicle.Add(d);
                            if (d.nRange < nFireRange)
                                nFireRange = d.nRange;
                        }
                        break;
                    case TargetType.InfantryAndTank:
                        if (THETable.Calc_FGG_IFT_Percent(
                            m_Fraction,
                            MachineGuncounter,
                            d.m_LOSHex,
                            d.nRange,
                            ref nToHit,
                            ref bAtnUnarmeordAlone,
                            ActionType.undefinded,
                            d.m_LOSHex.aEnemyCounter(m_Fraction),
                            ref c,
                            ref c2,
                            ref bAtnEnemyTankAlone,
                            ref bAtnEnemyUnarmoredAlone,
                            ref bIFTlist,
                            false, false) > 0 || (_bIsAdvanceFire && bAtnEnemyTankAlone)
                            )
                        {
                            if (bDebugGatherFireAT)
                                Debug.Log(d.m_LOSHex.sName + "TargetType.InfantryAndTank");
                            aFireAt_Infantry.Add(d);
                            if (d.nRange < nFireRange)
                                nFireRange = d.nRange;
                        }

                        if (THETable.Calc_FGG_APHE_Percent(
                            m_Fraction,
                            MachineGuncounter,
                            d.m_LOSHex,
                            null,
                            VehicleDirection.undefined,
                            d.nRange,
                            ref nToHit,
                            ref bAtnUnarmeordAlone,
                            ActionType.undefinded,
                            ref c,
                            ref c2,
                            ref bAtnEnemyTankAlone,
                            false
                                ) > 0 || (_bIsAdvanceFire && bAtnEnemyTankAlone && bMustIntensive_Fire_MA == false)

                                )
                        {
                            if (bDebugGatherFireAT)
                                Debug.Log(d.m_LOSHex.sName + "TargetType.InfantryAndTank");
                            aFireAt_Vehicle.Add(d);
                            if (d.nRange < nFireRange)
                                nFireRange = d.nRange;
                        }
                        break;

                }
            }
        }

        return ((aFireAt_Infantry.Count + aFireAt_Vehicle.Count) > 0);
    }

    #region SmallWeapons
    #endregion
    #region Tank
    /// <summary>
    /// Finds the hex side a vehicle at _h should face. Each line-of-sight target is rated with the
    /// attack the vehicle would use, the rating is scaled by the target's value, and it is credited
    /// to the one or two sides its nCase maps to. With _bForTargetSelection each side keeps its
    /// best single rating; otherwise the ratings add up. Without any rated target, sides are
    /// weighted by nCanSeeAt_nEnemy_TankCan_MoveTo of each line-of-sight hex.
    /// </summary>
    public VehicleDirection GatherFireVehicle_ForRotation(Hex _h, bool _bForTargetSelection)
    {
        // With riders loaded the vehicle does not pick a new side: target selection gets the
        // current VCA_Direction and rotation gets undefined.
        if (bHasLoadedRiders)
        {
            if(_bForTargetSelection)
                return theCounter.VCA_Direction;

            return VehicleDirection.undefined;
        }

        // _h supplies the line-of-sight list, while the to-hit helpers are given actualCounterHex,
        // so the evaluation assumes _h is the counter's own hex.
        List<LOStoHex> aMyLOStoHex = _h.aLOStoHex;

        FireVehicle_Combination c = FireVehicle_Combination.Non;
        bool bAtnEnemyTankAlone = false;
        bool bAtnEnemyUnarmoredAlone = false;
        int nRange = 0;
        bool bIFTlist = false;

        int nResullt = 0;
        int nToHit = 0;
        bool breachtarget = false;
        float m_MaxPercent = 0;
        bool bIsIFT = false;
        bool bCanFire = false;
        string shitmodifier = "";
        string scoverModifier = "";
        bool bHullDownTarget = false;
        int nCountTarget = 0;

        List<Counter> senderCounter = new List<Counter>();
        senderCounter.Add(theCounter);

        Counter tmpAP_APHEGun = null;

        List<FireAttackDescription> aFireAttackDescription = new List<FireAttackDescription>();

        float nFireModifier = 0;
        foreach (LOStoHex l in aMyLOStoHex)
        {
            Hex hTarget = l.m_LOSHex;
            nRange = l.nRange;
            TargetType iTarget = l.m_LOSHex.getTargetTyp(m_Fraction);
            if (iTarget != TargetType.non)
            {
                FireAttackDescription fireAttackDescription = null;
                bAtnEnemyTankAlone = hTarget.bHasEnemyTankAlone(m_Fraction);
                bAtnEnemyUnarmoredAlone = hTarget.bHasEnemyUnarmoredAlone(m_Fraction);
                
                // GetFireCombination returns a set of flags; the if-chain below takes the first
                // match, so HEAT wins over AP, AP over HE against vehicles, then HE against
                // infantry, MTR, flame, IFE and finally MG.
                c = theCounter.pTank.GetFireCombination(bAtnEnemyTankAlone, bAtnEnemyUnarmoredAlone, nRange, true, true, false, hTarget.bIsInWater, iTarget, ref bIFTlist, false);
                if (Functions.HasFireVehicle_Combination(c, FireVehicle_Combination.HEAT))
                {
                    fireAttackDescription = THETable.Desc_MainGun_VehicleAPHEToHit(
                                                        hTarget,
                                                        null,
                                                        VehicleDirection.undefined,
                                                        nRange,
                                                        theCounter,
                                                        actualCounterHex,
                                                        ActionType.Fire_HEAT,
                                                        ref nResullt,
                                                        ref scoverModifier,
                                                        false,
                                                        ref tmpAP_APHEGun,
                                                        false
                                                        );
                    // Main-gun ratings against vehicles are multiplied by nGetBVPVehicle of the
                    // target hex at that range.
                    fireAttackDescription.fPercent = hTarget.nGetBVPVehicle(m_Fraction, l.nRange) * fireAttackDescription.fPercent;
                }
                else if (Functions.HasFireVehicle_Combination(c, FireVehicle_Combination.AP))
                {
                    fireAttackDescription = THETable.Desc_MainGun_VehicleAPHEToHit(
                                                        hTarget,
                                                        null,
                                                        VehicleDirection.undefined,
                                                        nRange,
                                                        theCounter,
                                                        actualCounterHex,
                                                        ActionType.Fire_AP,
                                                        ref nResullt,
                                                        ref scoverModifier,
                                                        false,
                                                        ref tmpAP_APHEGun,
                                                        false
                                                        );
                    fireAttackDescription.fPercent = hTarget.nGetBVPVehicle(m_Fraction, l.nRange) * fireAttackDescription.fPercent;
                }
                else if (Functions.HasFireVehicle_Combination(c, FireVehicle_Combination.HE_Vehicle))
                {
                    fireAttackDescription = THETable.Desc_MainGun_VehicleAPHEToHit(
                                                        hTarget,
                                                        null,
                                                        VehicleDirection.undefined,
                                                        nRange,
                                                        theCounter,
                                                        actualCounterHex,
                                                        ActionType.Fire_HE_Vehicle,
                                                        ref nResullt,
                                                        ref scoverModifier,
                                                        false,
                                                        ref tmpAP_APHEGun,
                                                        false
                                                        );
                    fireAttackDescription.fPercent = hTarget.nGetBVPVehicle(m_Fraction, l.nRange) * fireAttackDescription.fPercent;
                }
                else if (Functions.HasFireVehicle_Combination(c, FireVehicle_Combination.HE_Infantry))
                {
                    fireAttackDescription = THETable.Desc_MainGun_InfantryToHit(
                                                        hTarget,
                                                        nRange,
                                                        theCounter,
                                                        ActionType.Fire_HE_Infantry,
                                                        ActionType.undefinded,
                                                        ref breachtarget,
                                                        ref bHullDownTarget,
                                                        ref nResullt,
                                                        ref scoverModifier,
                                                        false,
                                                        false,
                                                        ref tmpAP_APHEGun);

                    // Ratings against infantry are multiplied by nGetBPVInfantryForRotation of the
                    // target hex.
                    fireAttackDescription.fPercent = hTarget.nGetBPVInfantryForRotation(m_Fraction) * fireAttackDescription.fPercent;
                }
                else if (Functions.HasFireVehicle_Combination(c, FireVehicle_Combination.MTR))
                {
                    fireAttackDescription = THETable.Desc_MainGun_InfantryToHit(
                                                        hTarget,
                                                        nRange,
                                                        theCounter,
                                                        ActionType.Fire_MTR,
                                                        ActionType.undefinded,
                                                        ref breachtarget,
                                                        ref bHullDownTarget,
                                                        ref nResullt,
                                                        ref scoverModifier,
                                                        false,
                                                        false,
                                                        ref tmpAP_APHEGun);

                    fireAttackDescription.fPercent = hTarget.nGetBPVInfantryForRotation(m_Fraction) * fireAttackDescription.fPercent;
                }
                else if (Functions.HasFireVehicle_Combination(c, FireVehicle_Combination.FT_Infantry))
                {
                    // Flame, IFE and MG results arrive as a plain float, so a new description is
                    // built and marked fireable only when the scaled value is positive.
                    float fper;
                    pSmallWeapon ps = null;

                    fper = THETable.Calc_FirePower_FlameThrower(
                           ref shitmodifier,
                           hTarget,
                           nRange,
                           theCounter,
                           ref ps,
                           ActionType.undefinded,
                           ActionType.Fire_FT_Infantry,
                           ref nFireModifier,
                           ref m_MaxPercent,
                           ref nToHit,
                           ref bIsIFT,
                           ref bCanFire,
                           false,
                           ref scoverModifier,
                           false);
                    fper = hTarget.nGetBPVInfantryForRotation(m_Fraction) * fper;
                    fireAttackDescription = new FireAttackDescription(hTarget);
                    // A zero value leaves fPercent at the description's own default, and the
                    // positive-value filter below decides whether the entry is kept.
                    if (fper > 0)
                    {
                        fireAttackDescription.bCanFire = true;
                        fireAttackDescription.fPercent = fper;
                    }
                }
                else if (Functions.HasFireVehicle_Combination(c, FireVehicle_Combination.IFE))
                {
                    float fper;

                    fper = THETable.Calc_FirePower_IFT(
                        ref shitmodifier, hTarget, nRange, senderCounter,
                        ActionType.undefinded, ActionType.Fire_IFE,
                        ref nFireModifier, ref m_MaxPercent, ref nToHit, ref nCountTarget,
                        ref bIsIFT, ref bCanFire, false, ref scoverModifier, false, null, ref tmpAP_APHEGun);
                    fper = hTarget.nGetBPVInfantryForRotation(m_Fraction) * fper;
                    fireAttackDescription = new FireAttackDescription(hTarget);

                    if (fper > 0)
                    {
                        fireAttackDescription.bCanFire = true;
                        fireAttackDescription.fPercent = fper;
                    }
                }
                else
                {
                    float fper;

                    fper = THETable.Calc_FirePower_IFT(
                        ref shitmodifier, hTarget, nRange, senderCounter,
                        ActionType.undefinded, ActionType.Fire_MG,
                        ref nFireModifier, ref m_MaxPercent, ref nToHit, ref nCountTarget,
                        ref bIsIFT, ref bCanFire, false, ref scoverModifier, false, null, ref tmpAP_APHEGun);
                    fper = hTarget.nGetBPVInfantryForRotation(m_Fraction) * fper;
                    fireAttackDescription = new FireAttackDescription(hTarget);
                    if (fper > 0)
                    {
                        fireAttackDescription.bCanFire = true;
                        fireAttackDescription.fPercent = fper;
                    }
                }

                // Only positive ratings are kept; nCase is copied so the direction step can map
                // each target to hex sides.
                if (fireAttackDescription != null)
                {
                    if (fireAttackDescription.fPercent > 0)
                    {
                        fireAttackDescription.nCase = l.nCase;
                        aFireAttackDescription.Add(fireAttackDescription);
                    }

                }
            }
        }

        /*************************************************************************/
        /*************************************************************************/

        VehicleDirection WantDirection = VehicleDirection.undefined;
        // The six accumulators are shared fields, so they are zeroed before every evaluation.
        foreach (DirectionPercent d in m_aDirectionPercent)
        {
            d.Reset();
        }
        string sTargetHexes = "";
        if (aFireAttackDescription.Count > 0)
        {
            if (_bForTargetSelection)
            {
                foreach (FireAttackDescription d in aFireAttackDescription)
                {
                    VehicleDirection From = VehicleDirection.undefined;
                    // A case can lie on a hex side or between two; CaseToVehicleDirection returns
                    // one side and, through From, possibly a second one, and every defined side
                    // gets the credit.
                    VehicleDirection To = myFunctions.Functions.CaseToVehicleDirection(d.nCase, ref From);
                    if (To != VehicleDirection.undefined)
                    {
                        DirectionPercent dp = m_aDirectionPercent[(int)To];
                        if (dp.fPercent < d.fPercent)
                            dp.fPercent = d.fPercent;
                    }
                    if (From != VehicleDirection.undefined)
                    {
                        DirectionPercent dp = m_aDirectionPercent[(int)From];
                        if (dp.fPercent < d.fPercent)
                            dp.fPercent = d.fPercent;
                    }
                    if (this.bDebugHunterRotation)
                        sTargetHexes += d.sDebugString() + System.Environment.NewLine;
                }
                if (this.bDebugHunterRotation)
                    Debug.Log(sDebugName + " Target Hexes " + System.Environment.NewLine + sTargetHexes);

                // The strict comparison keeps the first side among equal maxima, and a side only
                // wins with a rating above zero, so all-zero ratings return undefined. Example:
                // ratings 0.3 and 0.4 toward side 2 and 0.5 toward side 4 give side 4 here (best
                // single rating 0.5) but side 2 in the summing branch (0.3 + 0.4 = 0.7).
                float fmax = 0;
                for (int i = 0; i < 6; ++i)
                {
                    if (fmax < m_aDirectionPercent[i].fPercent)
                    {
                        fmax = m_aDirectionPercent[i].fPercent;
                        WantDirection = m_aDirectionPercent[i].VehicleDirection;
                    }
                }
            }
            else
            {
                // Summing mode: a side facing many moderate targets can beat a side facing one
                // strong target.
                foreach (FireAttackDescription d in aFireAttackDescription)
                {
                    VehicleDirection From = VehicleDirection.undefined;
                    VehicleDirection To = myFunctions.Functions.CaseToVehicleDirection(d.nCase, ref From);
                    if (To != VehicleDirection.undefined)
                    {
                        m_aDirectionPercent[(int)To].fPercent += d.fPercent;
                    }
                    if (From != VehicleDirection.undefined)
                    {
                        m_aDirectionPercent[(int)From].fPercent += d.fPercent;
                    }
                    if (this.bDebugHunterRotation)
                        sTargetHexes += d.sDebugString() + System.Environment.NewLine;
                }
                float fmax = 0;
                for (int i = 0; i < 6; ++i)
                {
                    if (fmax < m_aDirectionPercent[i].fPercent)
                    {
                        fmax = m_aDirectionPercent[i].fPercent;
                        WantDirection = m_aDirectionPercent[i].VehicleDirection;
                    }
                }
            }
        }
        else
        {
            // Fallback without rated targets: every line-of-sight hex adds its enemy-tank move-to
            // count to its sides, so the vehicle turns toward where enemy tanks can come from.
            foreach (LOStoHex l in aMyLOStoHex)
            {
                int nMyCase = l.nCase;
                nRange = l.nRange;
                VehicleDirection From = VehicleDirection.undefined;
                VehicleDirection To = Functions.CaseToVehicleDirection(nMyCase, ref From);
                if (To != VehicleDirection.undefined)
                    m_aDirectionPercent[(int)To].fPercent += fComparePlusCanSeeAtnEnemy_Tanks_CanMoveTo(l.m_LOSHex);
                if (From != VehicleDirection.undefined)
                    m_aDirectionPercent[(int)From].fPercent += fComparePlusCanSeeAtnEnemy_Tanks_CanMoveTo(l.m_LOSHex);
            }
            float fmax = 0;
            for (int i = 0; i < 6; ++i)
            {
                if (fmax < m_aDirectionPercent[i].fPercent)
                {
                    fmax = m_aDirectionPercent[i].fPercent;
                    WantDirection = m_aDirectionPercent[i].VehicleDirection;
                }
            }
        }
        return WantDirection;
    }

    private void GetRoLocDirectionWeight(RoLoc r)
    {
        r.nCompare = 0;
        foreach (LOStoHex l in r.Hex.aLOStoHex)
        {
            if (Functions.bCaseIsInGunFaceing(r.vehicleDirection, l.nCase))
            {
                r.nCompare += fComparePlusCanSeeAtnEnemy_Tanks_CanMoveTo(l.m_LOSHex);
            }
        }
    }
    public void GatherCanRotate(string sSource)
    {

    }
    /// <summary>
    /// Name of the last candidate search NotWantPrepfire tried; when a search returns a hex, this
    /// names the search that found it.
    /// </summary>
    public string sReasonToNotWantPrepFire = "";
    public VehicleDirection WantRotateToDirection = VehicleDirection.undefined;
    /// <summary>
    /// Sets WantRotateToDirection to the best target-selection side for the current hex and returns
    /// true when one exists. With riders loaded it returns false and leaves the stored direction
    /// unchanged; with no rated target it returns false and the stored direction is undefined.
    /// </summary>
    public bool DecideWantRotate(Front front)
    {
        if (this.bHasLoadedRiders)
            return false;
        WantRotateToDirection = VehicleDirection.undefined;

        VehicleDirection vd = this.GatherFireVehicle_ForRotation(actualCounterHex, true);
        if (vd == VehicleDirection.undefined) 
            return false;
	    
            if (this.bDebugHunter)
                Debug.LogWarning("Want Rotate " + theCounter.sName + "  to " + vd);
            WantRotateToDirection = vd;
            return true;
    }
    public bool dummy_bRotateToFacing()
    {
        Hex h = null;
        return Functions.bHexIsInFacing(actualCounterHex, h, theCounter.Turret_CA_Direction, theCounter);
    }
    /// <summary>
    /// Decides whether the hunter should give up prep fire in favour of moving; true means move.
    /// The candidate searches are called in test mode, so they return a hex without logging an
    /// action. A hex with a reinforcement arrow always prefers moving.
    /// </summary>
    public bool NotWantPrepfire(Front front)
    {
        this.sReasonToNotWantPrepFire = "";

        if (actualCounterHex.bHasReinForcementArrow)
            return true;

        if (bIsInfantry)
        {
            bool bAdjacentEnemy = actualCounterHex.bAdjacentEnemys(m_Fraction);
            // Infantry that cannot leave its hex, or that started the scenario above ground level,
            // keeps its prep fire.
            if (
                (i_CanNotMove(front))
                || bStartScenarioInUpperLevel
                )
            {
                if (bDebugFront && front.Phase != Phase.DefensiveFirePhase)
                {
                    if (bStartScenarioInUpperLevel)
                        Debug.Log("bStartScenarioInUpperLevel  NotWantPrepfire " + front.sFrontType);
                    else
                        Debug.Log("Can Not Move  NotWantPrepfire " + front.sFrontType);
                }
                return false;
            }
            // Draw-fire fronts move without firing in the prep-movement phase.
            if (front.bIsDrawFire)
            {
                if (front.Phase == Phase.PrepMovementPhase)
                {
                    if (bDebugFront)
                        Debug.Log(" DrawFire " + actualCounterHex.sName + "  NotWantPrepfire " + front.sFrontType);
                    return true;
                }
            }
            // Blaze or smoke in the current hex makes infantry move rather than fire.
            if(actualCounterHex.bIsBlaze || actualCounterHex.nSmokeLevel > 0)
                return true;
            
            if ( actualCounterHex.bEnemyFFMO(m_Fraction))
            {
                List<Hex> aAdj = actualCounterHex.getAdjacentMovableHex();
                foreach (Hex h in aAdj)
                {
                    if (aReachable.Contains(h))
                    {
                        if (h.bEnemyFFMO(m_Fraction) == false)
                        {
                            if (bDebugFront)
                                Debug.Log(" in the open FFMO " + actualCounterHex.sName + "  NotWantPrepfire " + front.sFrontType);
                        }
                    }
                }
            }
            // Attacking fronts: if every target is broken, or there is no target, firing is
            // skipped. Otherwise moving is preferred only when one of the searches finds a hex,
            // tried in the order shown; each failed search overwrites the reason text.
            if (front.FrontType == FrontType.Attacking)
            {
                if (bAll_to_FireAt_areBroken)
                {
                    if (bDebugFront)
                        Debug.Log("  NotWantPrepfire All to FireAt areBroken" + sName + " " + front.sFrontType);
                    return true;
                }
                Hex hMove = null;

                if (hMove == null)
                { 
                    hMove = i_GetHex_AdjacentToBrokenEnemys(front, false, true);
                    sReasonToNotWantPrepFire = "AdjacentToBrokenEnemys";
                }

                if (hMove == null)
                { 
                    hMove = i_GetHex_With_Or_Adjacent_EMPTY_VPL(front, true);
                    sReasonToNotWantPrepFire = "GetHex_With_Or_Adjacent_EMPTY_VPL";
                }

                if (hMove == null)
                { 
                    hMove = i_GetHex_In_Own_VPL(front, true);
                    sReasonToNotWantPrepFire = "i_GetHex_In_Own_VPL";
                }

                if (hMove != null)
                {
                    if (bDebugFront)
                        Debug.Log("  NotWantPrepfire " + sReasonToNotWantPrepFire + " " + sName + " " + hMove.sName + " " + actualCounterHex.sName + "   " + front.sFrontType);

                    return true;//move
                }
                return false;//kein move
            }
            else if (front.FrontType == FrontType.Assaulting)
            {
                // Assaulting fronts try more searches: positions that can fire while closing on
                // enemy VPLs, broken enemies, a creep toward close combat, empty VPLs, enemy VPLs
                // and finally an assault move to an adjacent hex.
                if (bAll_to_FireAt_areBroken)
                {
                    if (bDebugFront)
                        Debug.Log("  NotWantPrepfire All to FireAt areBroken" + sName + " " + front.sFrontType);
                    return true;
                }
                Hex hMove = null;

                if (hMove == null)
                { 
                    hMove = i_GetHexCanFireAtEnemys_Attacking(front, true);
                    sReasonToNotWantPrepFire = "Can Fire At Enemie Attacking";
                }

                if (hMove == null)
                {
                    hMove = i_GetHex_AdjacentToBrokenEnemys(front, false, true);
                    sReasonToNotWantPrepFire = "AdjacentToBrokenEnemys";
                }


                if (hMove == null)
                {
                    hMove = i_GetHexCreepCloserToCC(front, false, true);
                    sReasonToNotWantPrepFire = "GetHexCreepCloserToCC";
                }


                if (hMove == null)
                { 
                    hMove = i_GetHex_With_Or_Adjacent_EMPTY_VPL(front, true);
                    sReasonToNotWantPrepFire = "GetHex_With_Or_Adjacent_EMPTY_VPL";
                }

                if (hMove == null)
                { 
                    hMove = i_GetHex_Closer_To_Enemy_VPL(front, true);
                    sReasonToNotWantPrepFire = "i_GetHex_Closer_To_Enemy_VPL";
                }

                if (hMove == null)
                { 
                    hMove = i_GetHex_Assaultmove_Attacking(front, false, true);
                    sReasonToNotWantPrepFire = "i_GetHex_Assautltmove_Attacking";
                }

                if (hMove != null)
                {
                    if (bDebugFront)
                        Debug.Log("  NotWantPrepfire " + sReasonToNotWantPrepFire + " " + sName + " " + hMove.sName + " " + actualCounterHex.sName + "   " + front.sFrontType);

                    return true; //move
                }

                return false; //kein move
            }


            // Remaining fronts: with only infantry targets, a lowest hindrance/TEM value of 3 or
            // more across all targets makes the hunter move. Example: values 4 and 3 give 3, which
            // moves; values 4 and 2 give 2, which fires.
            bool b2 = false;
            bool b3 = false;
            int n = int.MaxValue;
            bool bIsIFT = false;
            foreach (LOStoHex d in aFireAt_Infantry)
            {
                int nTest = d.GetHindranceWalTEM(actualCounterHex, ref bIsIFT);
                if (nTest < n)
                    n = nTest;
                b3 = true;
            }
            // Any vehicle target disables the hindrance rule, whatever the infantry targets show.
            b2 = (aFireAt_Vehicle.Count > 0);
            if (b3 && !b2)
            {
                if (n >= 3)
                {
                    if(bDebugFront)
                        Debug.Log(" nHindranceTemInfantry >= 3 " + actualCounterHex.sName + "  NotWantPrepfire " + front.sFrontType);
                    return true;
                }
            }
            if (front.FrontType == FrontType.Attacking)
            {
                if (actualCounterHex.fRiskPercent(m_Fraction) > .5f)
                    return true;
            }
            else
            {
                // Outside stone buildings and bunkers, a hex risk above 0.45 makes infantry move,
                // unless the hex's sector is the Allamo.
                if (actualCounterHex.terrainType != TerrainType.StoneBuilding && actualCounterHex.terrainType != TerrainType.Bunker)
                {
                    if (actualCounterHex.fRiskPercent(m_Fraction) > .45f && !actualCounterHex.Sector.bIsAllamo)
                        return true;
                }
            }
            //------------------------------kein move
            return false;
        }
        else if (bIsVehicle)
        {
            // Vehicles: an engine already started in the prep-movement phase, blaze or smoke in
            // the hex, or a duty to intensively fire the MA all make the vehicle move.
            if (front.Phase == Phase.PrepMovementPhase)
            {
                if (theCounter.bIsEngineStarted)
                    return true;
            }

            if (actualCounterHex.bIsBlaze || actualCounterHex.nSmokeLevel > 0)
                return true;

            if (theCounter.bMustIntensive_Fire_MA)
                return true;

            bool b3 = false;
            bool bInfantry = false;
            bool bVehicle = false;
            int m_nTemInfDRM = int.MaxValue;
            int m_nTemVehDRM = int.MaxValue;
            bool bIsIFT = false;
            // Only targets the vehicle can engage with bCanFire_GUN_BMG_TMG_RMG_PRC_MRT_IFE count;
            // the lowest hindrance/TEM value is kept separately for infantry and vehicle targets.
            foreach (LOStoHex d in aFireAt_Infantry)
            {
                if (d.m_LOSHex.bCanFire_GUN_BMG_TMG_RMG_PRC_MRT_IFE(theCounter))
                {
                    int nTest = d.GetHindranceWalTEM(actualCounterHex, ref bIsIFT);
                    if (nTest < m_nTemInfDRM)
                        m_nTemInfDRM = nTest;
                    b3 = true;
                    bInfantry = true;
                }
            }
            foreach (LOStoHex d in aFireAt_Vehicle)
            {
                if (d.m_LOSHex.bCanFire_GUN_BMG_TMG_RMG_PRC_MRT_IFE(theCounter))
                {
                    int nTest = d.GetHindranceWalTEM(actualCounterHex, ref bIsIFT);
                    if (nTest < m_nTemVehDRM)
                        m_nTemVehDRM = nTest;
                    b3 = true;
                    bVehicle = true;
                }
            }

            // A mobile vehicle moves when only infantry targets remain with a best value above 3,
            // or only vehicle targets with a best value above 4. With both kinds of target it
            // fires. Example: infantry-only targets with values 5 and 4 give 4 > 3, so it moves.
            if (bInfantry && !bVehicle)
            {
                if (m_nTemInfDRM > 3 && !theCounter.bIsImmobilized)
                {
                    if (bDebugFront)
                        Debug.Log(sName + " Not want Prepfire Infantry");
                    return true;//move
                }
            }
            else if (!bInfantry && bVehicle)
            {
                if (m_nTemVehDRM > 4 && !theCounter.bIsImmobilized)
                {
                    if (bDebugFront)
                        Debug.Log(sName + " Not want Prepfire Vehicle");
                    return true;//move
                }
            }
            else if (!b3)
            {
                // With no usable target at all the vehicle moves if any other hex is reachable.
                if (aReachable.Count > 1)
                {
                    if (bDebugHunter)
                        Debug.Log(sName + " Not want Prepfire aReachable:" + aReachable.Count);    
                    return true;//move
                }
            }




        }

        return false;//kein move
    }

    /// <summary>
    /// These three set the counter's infantry doctrine: all fire, cease fire or fire only at FFMO
    /// targets; FirstAnalyse uses SetAllFire.
    /// </summary>
    public void SetAllFire()
    {
        m_theCounter.Infantry_DoctrineType = DoctrineType.AllFire;
    }

    public void SetNoFire()
    {
        m_theCounter.Infantry_DoctrineType = DoctrineType.CeaseFire;
    }

    public void SetFFMOFire()
    {
        m_theCounter.Infantry_DoctrineType = DoctrineType.FFMO_Fire;
    }

    #region Not moving B351
    /// <summary>
    /// True when aReachable is empty or holds only the current hex. Whenever it returns true it
    /// also removes this counter's front flag from the AI camera, so calling it changes the display
    /// as well as answering.
    /// </summary>
    public bool i_CanNotMove(Front front)
    {
        bool bis = true;
        if (aReachable.Count == 0)
        {
            if (bIsGun == false)
            {
                if (world.bIsMe)
                    Debug.Log("Reachable 0 " + sDebugName);
            }
        }
        else
            foreach (Hex h in aReachable)
            {
                if (h != actualCounterHex)
                    bis = false;
            }
        // The empty case also counts as unable to move; the log line for it is suppressed for
        // guns.
        if (bis)
        {
            world.AICam.RemoveFrontFlag(theCounter);
        }
        return bis;
    }

    /// <summary>
    /// Looks for reachable hexes that hold friendly MMCs which moved this turn but no friendly
    /// leader. Each candidate's nCompare is raised by its friendly MMC count, plus 1000 for an
    /// Allamo sector and 100 for an Allamo border when bOnlyVP restricts candidates to those
    /// sectors. Example with bOnlyVP: an Allamo hex with two MMCs gains 1002.
    /// </summary>
    public Hex i_GetHexWith_MovedInfantry_WithoutLeaders(Front front, bool bOnlyVP)
    {
        Hex hMove = null;
        List<Hex> aMove = new List<Hex>();
        float nSumComp = 0;
        foreach (Hex h in aReachable)
        {
            if (bOnlyVP)
            {
                if (h.Sector.bIsAllamoOrBorderAllamo && h.nMMCsMovedThisTurn(m_Fraction) > 0 && !h.bHasFriendlyLeader(m_Fraction) && 
                    RestrictByTactic(h, front))
                    aMove.Add(h);
            }
            else if (h.nMMCsMovedThisTurn(m_Fraction) > 0 && !h.bHasFriendlyLeader(m_Fraction) && 
                RestrictByTactic(h, front))
                aMove.Add(h);
        }
        if (aMove.Count > 0)
        {
            foreach (Hex h in aMove)
            {
                if (bOnlyVP)
                {
                    if (h.Sector.bIsAllamo)
                        h.nCompare += 1000;
                    if (h.Sector.bIsAllamoBorder)
                        h.nCompare += 100;
                }
                h.nCompare += h.nMMCs(m_Fraction);
                nSumComp += h.nCompare;
            }
            if (nSumComp > 0)
            {
                hMove = Functions.getRandomHighHex(aMove);
                SetLastAction(hMove, "With Moved Infantry WithoutLeaders", front, HunterActionType.Move, BehaviorType.With_Moved_Infantry_WithoutLeaders);
                if (bDebugFront)
                    Debug.Log(m_sLastAction);
                return hMove;
            }
        }
        return hMove;
    }

    /// <summary>
    /// Collects each reachable hex next to a hex with moved friendly MMCs and no leader, adding
    /// each candidate once, and scores it by the friendly MMCs in the candidate itself. A candidate
    /// without MMCs scores 0, and when all do, nothing is chosen.
    /// </summary>
    public Hex i_GetHex_Adjacent_MovedInfantry_WithoutLeaders(Front front)
    {
        Hex hMove = null;
        List<Hex> aMove = new List<Hex>();
        float nSumComp = 0;
        foreach (Hex h in aReachable)
        {
            List<Hex> ah = h.getAdjacentMovableHex();
            foreach (Hex h2 in ah)
            {
                if (h2.nMMCsMovedThisTurn(m_Fraction) > 0 && !h2.bHasFriendlyLeader(m_Fraction))
                {
                    if (aMove.Contains(h) == false && RestrictByTactic(h, front))
                        aMove.Add(h);
                }
            }
        }
        if (aMove.Count > 0)
        {
            foreach (Hex h in aMove)
            {
                h.nCompare = h.nMMCs(m_Fraction);
                nSumComp += h.nCompare;
            }
            if (nSumComp > 0)
            {
                hMove = Functions.getRandomHighHex(aMove);
                SetLastAction(hMove, "Leader Adjacent to MovedInfantry WithoutLeaders", front, HunterActionType.Move, BehaviorType.Leader_Adjacent_to_MovedInfantry_Without_Leaders);
                if (bDebugFront)
                    Debug.Log(m_sLastAction);

                return hMove;
            }
        }

        return hMove;
    }
    #endregion

    /// <summary>
    /// A lone mortar with an acquisition on a hex that still holds enemy infantry stays where it
    /// is, logged as a move to its own hex.
    /// </summary>
    public Hex i_GetHex_MortarStayToFireOnAquired(Front front)
    {
        if (bIsMortarAlone == false)
            return null;

        Hex hMove = null;
        if (theCounter.bHasAquisition && theCounter.hAquiredHex.bHasEnemyInfantry(m_Fraction))
        {
            hMove = actualCounterHex;
            SetLastAction(hMove, "Mortar Stay to fire on aquired", front, HunterActionType.Move, BehaviorType.MortarStayToFireOnAquired);
            if (bDebugFront)
                Debug.Log(m_sLastAction);
        }
        return hMove;
    }

    /// <summary>
    /// Finds a hex outside buildings from which the biggest mortar can reach enemies between its
    /// minimum range and its normal range. Without a mortar nothing is chosen.
    /// </summary>
    public Hex i_GetHexCanFire_Mortar_At_Enemies(Front front)
    {
        if (bIsMortarAlone == false)
            return null;

        // The biggest mortar fixes the range band used for every candidate.
        pSmallWeapon pSW = theCounter.pInfantry.getBiggestMTR();
        if (pSW == null)
            return null;
        int nMortarMinRange = pSW.nMinRange;
        int nMortarMaxRange = pSW.nNormalRange;

        int nRangeToEnemy = 0;
        int nRangeFurheastEnemy = 0;
        int nEnemyCounterCount = 0;

        Hex hMove = null;
        List<Hex> aMove = new List<Hex>();
        float nSumComp = 0;

        // In the advance phase the current hex is kept at once when it is not a building and
        // already reaches enemies in the band.
        if (bAdvancePhase)
        {
            Hex actualHex = actualCounterHex;
            if (actualHex.bIsBuilding == false)
            {
                if (actualHex.bCanFire_Mortar_AtEnemyAtRange(m_Fraction, nMortarMinRange, nMortarMaxRange, 
                    ref nEnemyCounterCount, ref nRangeFurheastEnemy, ref nRangeToEnemy))
                {
                    hMove = actualHex;
                    SetLastAction(hMove, "Stay Can Fire Mortar At Enemies", front, HunterActionType.Move, BehaviorType.Can_Fire_Mortar_At_Enemies);
                    if (bDebugFront)
                        Debug.Log(m_sLastAction);

                    return hMove;
                }
            }
        }
        

        // Candidates leave out buildings and, for a hunter that started in the Allamo, any hex
        // outside the Allamo or its border.
        List<Hex> aReachable2 = new List<Hex>();
        foreach (Hex h in aReachable)
        {
            if (h.bIsBuilding == false)
            {
                // A mortar behind the bridge only considers hexes that are also behind the bridge.
                // A mortar not behind the bridge may consider any hex.
                if (bStartScenarioInAllamo == false || h.Sector.bIsAllamoOrBorderAllamo)
                {
                    if (!actualCounterHex.Sector.bBehindTheBridge || h.Sector.bBehindTheBridge)
                        aReachable2.Add(h);
                }
            }
        }
		
        foreach (Hex h in aReachable2)
        {
            h.nCompare = 0;
            if (h.bIsBuilding == false)
            {
                if (h.bCanFire_Mortar_AtEnemyAtRange(
                    m_Fraction, nMortarMinRange, nMortarMaxRange, ref nEnemyCounterCount, ref nRangeFurheastEnemy, ref nRangeToEnemy))
                {
                    // Scoring: 10000 when at most 24 enemy counters are in reach, else 1000; plus
                    // 200 without friendly infantry in the hex; plus 100 when every enemy sees it
                    // only past walls, hedges or bocage, or it has cover, or 13 or more enemies
                    // are in reach; plus 10 per furthest and 5 per nearest enemy range. Example: 6
                    // enemies, no friends, cover, furthest 8, nearest 4 gives 10000 + 200 + 100 +
                    // 80 + 20 = 10400.
                    if (nEnemyCounterCount <= 24)
                        h.nCompare = 10000;
                    else
                        h.nCompare = 1000;
                    if (h.bHasFriendlyInfantry(m_Fraction) == false)
                        h.nCompare += 200;

                    if (h.bAllEnemy_CanSee_ViaWallHedgeBocage(m_Fraction) || h.bHasCover || nEnemyCounterCount >= 13)
                        h.nCompare += 100;

                    h.nCompare += nRangeFurheastEnemy * 10;
                    h.nCompare += nRangeToEnemy * 5;

                    // A hex next to an unbroken enemy is dropped by setting its score to 0 after
                    // all bonuses.
                    if (h.bisAdjacentToUnBrokenEnemy(m_Fraction))
                        h.nCompare = 0;

                    // The fractional tie-breaker is added only to hexes that survived, and only
                    // surviving hexes enter the choice.
                    if (h.nCompare > 0)
                    {
                        bCanSeeAtnEnemy_Infantry_CanMoveTo(h);
                        aMove.Add(h);
                        nSumComp += h.nCompare;
                    }
                }
            }
        }
        if (aMove.Count > 0 && nSumComp > 0)
        {
            hMove = Functions.getRandomHighHex(aMove);
            SetLastAction(hMove, "Can Fire Mortar At Enemies", front, HunterActionType.Move, BehaviorType.Can_Fire_Mortar_At_Enemies);
            if (bDebugFront)
                Debug.Log(m_sLastAction);
        }

        return hMove;
    }
    
    /// <summary>
    /// A leader alone with broken MMCs stays in its hex; nSumComp here only signals that the
    /// condition held, and the stay is logged as a move to the current hex.
    /// </summary>
    public Hex i_GetHex_StayAloneWithBroken(Front front)
    {
        Hex hMove = null;
        float nSumComp = 0;
        if (bIsLeaderAloneWithBroken)
        {
            hMove = actualCounterHex;
            nSumComp += 100;
        }
        if (nSumComp > 0)
        {
            SetLastAction(hMove, "Stay Alone with broken", front, HunterActionType.Move, BehaviorType.Stay_Alone_with_broken);
            if (bDebugFront)
                Debug.Log(m_sLastAction);

            return hMove;
        }


        return hMove;
    }
    
    /// <summary>
    /// Same as the broken case for a leader alone with pinned MMCs.
    /// </summary>
    public Hex i_GetHex_StayAloneWithPinned(Front front)
    {
        Hex hMove = null;
        float nSumComp = 0;
        if (bIsLeaderAloneWithPinned)
        {
            hMove = actualCounterHex;
            nSumComp += 100;
        }
        if (nSumComp > 0)
        {
            SetLastAction(hMove, "Stay Alone with pinned", front, HunterActionType.Move, BehaviorType.Stay_Alone_with_pinned);
            if (bDebugFront)
                Debug.Log(m_sLastAction);

            return hMove;
        }

        
        return hMove;
    }

    /// <summary>
    /// Reachable hexes with friendly broken MMCs not in melee and no friendly leader, scored by
    /// their number of broken MMCs, so a hex with three broken MMCs scores 3 against 1 for a hex
    /// with one.
    /// </summary>
    public Hex i_GetHexWith_BrokenInfantry_WithoutLeaders(Front front)
    {
        Hex hMove = null;
        List<Hex> aMove = new List<Hex>();
        float nSumComp = 0;
        foreach (Hex h in aReachable)
        {
            h.nCompare = 0;
            if (h.bHasFriendlyBrokenMMCsNotMelee(m_Fraction, null) && !h.bHasFriendlyLeader(m_Fraction))
                aMove.Add(h);
        }
        if (aMove.Count > 0)
        {
            foreach (Hex h in aMove)
            {
                h.nCompare = h.nBrokenMMCs(m_Fraction);
                nSumComp += h.nCompare;
            }
            if (nSumComp > 0)
            {
                hMove = Functions.getRandomHighHex(aMove);
                SetLastAction(hMove, "to BrokenInfantry", front, HunterActionType.Move, BehaviorType.to_BrokenInfantry);
                if (bDebugFront)
                    Debug.Log(m_sLastAction);
                return hMove;
            }
        }
        return hMove;
    }
    
    #region old tactic
    /// <summary>
    /// Scores allowed reachable hexes by the state of their sector: 600 for an enemy sector, 500
    /// for a disputed one, 400 for one the enemy can move to; otherwise the border sectors give 60,
    /// 50 or 40.
    /// </summary>
    public Hex i_GetHex_CloserToFront(Front front)
    {
        Hex hMove = null;
        List<Hex> aMove = new List<Hex>();
        float nSumComp = 0;
        foreach (Hex h in aReachable)
        {
            if(RestrictByTactic(h, front))
                aMove.Add(h);

            h.nCompare = 0;
        }
        foreach (Hex h in aMove)
        {
            if (h.Sector.bIsEnemy)
                h.nCompare = 600;
            else if (h.Sector.bIsDisputed)
                h.nCompare = 500;
            else if (h.Sector.bEnemyCanMoveTo)
                h.nCompare = 400;
            else
            {
                // Each matching border sector overwrites the score, so the last match in
                // aBorderSectors decides: borders listed as enemy then disputed leave 50, not 60.
                foreach (Sector s in h.Sector.aBorderSectors)
                {
                    if (s.bIsEnemy)
                        h.nCompare = 60;
                    else if (s.bIsDisputed)
                        h.nCompare = 50;
                    else if (s.bEnemyCanMoveTo)
                        h.nCompare = 40;
                }
            }

            // A fraction below 1, from 1 - 1/n with n the enemy infantry move-to count, separates
            // otherwise equal hexes without reaching the next whole step.
            if(h.nCompare > 0 && h.nCanSeeAt_nEnemy_InfantryCanMoveTo > 0)
                h.nCompare += 1f - 1f / h.nCanSeeAt_nEnemy_InfantryCanMoveTo;

            // Clear sectors the enemy can fire into are dropped after all other scoring.
            if (h.Sector.SectorCoverType == SectorCoverType.Clear && h.Sector.bEnemyCanFireAt)
                h.nCompare = 0;
            
            bCanSeeAtnEnemy_Infantry_CanMoveTo(h);

            nSumComp += h.nCompare;
        }
        if (nSumComp > 0 && aMove.Count > 0)
        {
            hMove = Functions.getRandomHighHex(aMove); 
            SetLastAction(hMove, "Closer to Front", front, HunterActionType.Move, BehaviorType.Closer_to_Front);
                if (bDebugFront)
                    Debug.Log(m_sLastAction);
            return hMove;
        }
        return hMove;
    }
    #endregion

    #region Victory Hex ------------------------------------------------------------------------------------------

    /// <summary>
    /// Used when the current hex has no VPL. Candidates are other allowed reachable hexes, scored
    /// by the value nGetClosest_Friendly_VPL writes into its ref argument: a hex whose value
    /// exceeds the current hex's scores that value times 100.
    /// </summary>
    public Hex i_GetHex_BackUp_To_VPL(Front front)
    {
        Hex hMove = null;
        if (actualCounterHex.bHasVictoryPointLocation)
            return null;

        // nMy starts at int.MaxValue and is overwritten by the ref call, which makes it the
        // baseline for every candidate.
        int nMy = int.MaxValue;
        actualCounterHex.nGetClosest_Friendly_VPL(m_Fraction, ref nMy);

        List<Hex> aMove = new List<Hex>();
        float nSumComp = 0;
        int nOther = 0;
        foreach(Hex h in aReachable)
        { 
           if(RestrictByTactic(h, front))
               if (h != actualCounterHex)
                   aMove.Add(h);
        }

        foreach (Hex h in aMove)
        {
            h.nCompare = 0;
            h.nGetClosest_Friendly_VPL(m_Fraction, ref nOther);
            if(nMy < nOther)
                h.nCompare = nOther*100;

            // A hex with an own VPL scores 10,000,000, doubled to 20,000,000 when it is next to an
            // enemy, replacing the distance score.
            if (h.bHasOwn_VictoryPointLocation(m_Fraction))
            {
                h.nCompare = 10000000;
                if (h.bisAdjacentToEnemy(m_Fraction))
                    h.nCompare *= 2;
            }
            
            if (h.nCompare > 0)
            {
                if (h.bAllEnemy_CanSee_ViaWallHedgeBocage(m_Fraction))
                    h.nCompare += 10;
                if (h.bWoodsOrBuildingOrTrenchOrScrub)
                    h.nCompare += 10;
                if (h.bHasUnpossessedSmallWeapons)
                    h.nCompare += 10;
                    
                if (h.nCompare > 0)
                { 
                    // Allamo bonuses of 1,000,000 and 100,000 rank below the own-VPL score but
                    // above any cover bonus.
                    if (h.Sector.bIsAllamo)
                        h.nCompare += 1000000;

                    if (h.Sector.bIsAllamoBorder)
                        h.nCompare += 100000;

                    bCanSeeAtnEnemy_Infantry_CanMoveTo(h);
                }
            }
            nSumComp += h.nCompare;
        }
        if (nSumComp > 0 && aMove.Count > 0)
        {
            hMove = Functions.getRandomHighHex(aMove);
            SetLastAction(hMove, "BackUp To VPL", front, HunterActionType.Move, BehaviorType.BackUp_To_VPL);
            if (bDebugFront)
                Debug.Log(m_sLastAction);
            return hMove;
        }

        return hMove;
    }

    /// <summary>
    /// Not used from inside the Allamo or, in test mode, while adjacent to an enemy. Candidates are
    /// other allowed reachable hexes whose nGetMPs_to_Enemy_VPL value is greater than the current
    /// hex's.
    /// </summary>
    public Hex i_GetHex_Closer_To_Enemy_VPL(Front front, bool bTestForNotWantPrepfire)
    {

        Hex hMove = null;
        if (bTestForNotWantPrepfire && actualCounterHex.bisAdjacentToEnemy(m_Fraction))
            return null;

        bool bAllamo = actualCounterHex.Sector.bIsAllamo;
        bool bBorderAllamo = actualCounterHex.Sector.bIsAllamoBorder;
        if (bAllamo)
            return null;

        // -1 from nGetMPs_to_Enemy_VPL means no value for the current hex, and the search gives
        // up.
        int nMy = actualCounterHex.nGetMPs_to_Enemy_VPL(m_Fraction);
        if (nMy == -1)
            return null;

        List<Hex> aMove = new List<Hex>();
        float nSumComp = 0;
        int nOther = 0;

        List<Hex> aCompareList = new List<Hex>();
        foreach (Hex h in aReachable)
        {
            if (RestrictByTactic(h, front))
            {
                if (h != actualCounterHex)
                {
                    nOther = h.nGetMPs_to_Enemy_VPL(m_Fraction);
                    if (nOther > nMy)
                    {
                        h.nCompare = nOther;
                        aCompareList.Add(h);
                    }
                }
            }
        }

        if (aCompareList.Count == 0)
            return null;

        // After Hex's own sort order is applied, the first entry's value becomes the threshold and
        // every candidate at or above it is kept.
        aCompareList.Sort();

        nOther = (int)aCompareList[0].nCompare;
        foreach (Hex h in aCompareList)
        {
            if (h.nCompare > 0 && h.nCompare >= nOther)
                aMove.Add(h);
        }

        foreach (Hex h in aMove)
        {
            // nMoreHex rewards how far a candidate exceeds the threshold, 10 per unit. Example:
            // threshold 7 and candidate value 9 give nMoreHex 20.
            int nMoreHex = ((int)h.nCompare - nOther) * 10;

            h.nCompare = 1;
            if (h.nFriendlyCounters(m_Fraction) == 0)
                h.nCompare += 20;

            // Hexes from which the front's long range reaches an enemy get cover bonuses and
            // 1,000,000 when walkable. Hexes the enemy cannot see get 1,000,000 plus nMoreHex
            // outside the advance phase; all others get 1,000,000 plus cover bonuses.
            bool bCanfire = h.bCanFireAtEnemyAtRange(m_Fraction, front.nHunterLongRange, front.bHasLATW);
            if (bCanfire)
            {
                if (h.bAllEnemy_CanSee_ViaWallHedgeBocage(m_Fraction))
                    h.nCompare += 10;
                if (h.bWoodsOrBuildingOrTrenchOrScrub)
                    h.nCompare += 10;
                if (h.bHasUnpossessedSmallWeapons)
                    h.nCompare += 1;

                if (bCanWalk(h))
                    h.nCompare += 1000000;
            }
            else
            {
                if(h.bEnemy_CanSeeAt(m_Fraction) == false && !bAdvancePhase)
                    h.nCompare += 1000000 + nMoreHex;
                else
                {
                    h.nCompare += 1000000;
                    if (h.bAllEnemy_CanSee_ViaWallHedgeBocage(m_Fraction))
                        h.nCompare += 10;
                    if (h.bWoodsOrBuildingOrTrenchOrScrub)
                        h.nCompare += 10;
                    if (h.bHasUnpossessedSmallWeapons)
                        h.nCompare += 1;
                }

            }

            // A leader never picks a hex that already has a friendly leader.
            if (bIsLeader)
            {
                if (h.bHasLeader(m_Fraction))
                    h.nCompare = 0;
            }

            if (h.nCompare > 0)
                bCanSeeAtnEnemy_Infantry_CanMoveTo(h);


            nSumComp += h.nCompare;
        }
        if (nSumComp > 0 && aMove.Count > 0)
        {
            hMove = Functions.getRandomHighHex(aMove);
            // In test mode for NotWantPrepfire the choice is returned without being logged.
            if (!bTestForNotWantPrepfire)
            {
                SetLastAction(hMove, "Closer To Enemy VPL (" + aMove.Count + ")", front, HunterActionType.Move, BehaviorType.Closer_To_Enemy_VPL);
                if (bDebugFront)
                    Debug.Log(m_sLastAction);
            }
            return hMove;
        }

        return hMove;

    }

    /// <summary>
    /// Considers only allowed reachable hexes adjacent to the current one whose
    /// nGetMPs_to_Enemy_VPL value is at least the current hex's, then applies the same
    /// sort-threshold step as i_GetHex_Closer_To_Enemy_VPL.
    /// </summary>
    public Hex i_GetHex_Assaultmove_Attacking(Front front, bool bOnlyVP, bool bTestForNotWantPrepfire)
    {
        if (bTestForNotWantPrepfire && actualCounterHex.bisAdjacentToEnemy(m_Fraction))
            return null;


        Hex hMove = null;
        float nSumComp = 0;
        List<Hex> aMove = new List<Hex>();
        List<Hex> aCompareList = new List<Hex>();
        int nOther = 0;
        // Unlike i_GetHex_Closer_To_Enemy_VPL there is no test for -1 here; a value of -1 for the
        // current hex admits every adjacent candidate.
        int nMy = actualCounterHex.nGetMPs_to_Enemy_VPL(m_Fraction);

        List<Hex> aAdjacentMoveable = actualCounterHex.getAdjacentMovableHex();
        foreach (Hex h in aReachable)
        {
            if (RestrictByTactic(h, front))
            {
                if (aAdjacentMoveable.Contains(h))
                {
                    nOther = h.nGetMPs_to_Enemy_VPL(m_Fraction);
                    if (nOther >= nMy)
                    {
                        h.nCompare = nOther;
                        aCompareList.Add(h);
                    }
                }
            }
        }
        if (aCompareList.Count > 0)
        {
            // The threshold is the first value after sorting; every candidate at or above it with
            // a positive value is kept.
            aCompareList.Sort();
            nOther = (int)aCompareList[0].nCompare;
            foreach (Hex h in aCompareList)
            {
                if (h.nCompare > 0 && h.nCompare >= nOther)
                    aMove.Add(h);
            }

            if (aMove.Count > 0)
            {
                foreach (Hex h in aMove)
                {
                    // Every kept hex starts at 1, so nSumComp is positive whenever a candidate
                    // remains.
                    h.nCompare = 1;
                    if (!bAdvancePhase)
                        if (front.bIsDrawFire)
                            if (h.nFriendlyCounters(m_Fraction) == 0)
                                h.nCompare += 20;

                    if (h.bAllEnemy_CanSee_ViaWallHedgeBocage(m_Fraction))
                        h.nCompare += 10;
                    if (h.bWoodsOrBuildingOrTrenchOrScrub)
                        h.nCompare += 10;
                    if (h.bHasUnpossessedSmallWeapons)
                        h.nCompare += 30;

                    if (h.nCompare > 0)
                    {
                        bCanSeeAtnEnemy_Infantry_CanMoveTo(h);
                        if (bCanWalk(h))
                            h.nCompare += 1000000;
                    }
                    nSumComp += h.nCompare;

                    // The Allamo bonuses are added after nSumComp, so they change which hex wins
                    // but not whether a move is made.
                    if (bOnlyVP)
                    {
                        if (h.Sector.bIsAllamoOrBorderAllamo)
                        {
                            if (h.Sector.bIsAllamo)
                                h.nCompare += 100000;

                            if (h.Sector.bIsAllamoBorder)
                                h.nCompare += 10000;
                        }
                    }
                }
                if (nSumComp > 0)
                {
                    hMove = Functions.getRandomHighHex(aMove);
                    // In test mode, ending up on the current hex does not count as a move.
                    if (bTestForNotWantPrepfire && hMove == actualCounterHex)
                        return null;

                    SetLastAction(hMove, "Assaultmove Attacking (" + aMove.Count + ")", front, HunterActionType.Move, BehaviorType.Assautlmove_Attacking);
                    if (bDebugFront)
                        Debug.Log(m_sLastAction);
                    return hMove;
                }
            }
        }
        else 
        {
            // In test mode a search without candidates answers null directly.
            if (bTestForNotWantPrepfire)
            { 
                return null;
            }
        }
        return hMove;
    }

    /// <summary>
    /// Scores allowed reachable hexes other than the current one by their relation to enemy VPLs;
    /// in test mode it is skipped while the hunter is adjacent to an enemy.
    /// </summary>
    public Hex i_GetHex_With_Or_Adjacent_Enemy_VPL(Front front, bool bTestForNotWantPrepfire)
    {
        Hex hMove = null;
        float nSumComp = 0;

        if (bTestForNotWantPrepfire && actualCounterHex.bisAdjacentToEnemy(m_Fraction))
            return null;

        List<Hex> aMove = new List<Hex>();
        foreach (Hex h in aReachable)
        {
            if (RestrictByTactic(h, front))
                if (h != actualCounterHex)
                    aMove.Add(h);
        }
        foreach (Hex h in aMove)
        {
            h.nCompare = 0;
            // 2000 for a hex with an unoccupied enemy VPL, else 100 when a neighbour has one; any
            // enemy VPL in the hex adds 1000. Example: an unoccupied enemy VPL totals 3000, an
            // occupied one 1000, or 1100 when it also has such a neighbour.
            if (h.bHasEnemyUnOccupied_VictoryPointLocation(m_Fraction))
            {
                h.nCompare = 2000;
            }
            else
            {
                List<Hex> aAdjH = h.getAdjacentMovableHex();
                foreach (Hex hAdjH in aAdjH)
                {
                    if (hAdjH.bHasEnemyUnOccupied_VictoryPointLocation(m_Fraction))
                    {
                        h.nCompare = 100;
                    }
                }
            }
            if (h.bHasEnemyVictoryPointLocation(m_Fraction))
                h.nCompare += 1000;


            if (h.nCompare > 0)
            {
                if (bCanWalk(h))
                    h.nCompare += 1000000;

                if (front.bIsDrawFire)
                    if (h.nFriendlyCounters(m_Fraction) == 0)
                        h.nCompare += 20;

                if (h.bAllEnemy_CanSee_ViaWallHedgeBocage(m_Fraction))
                    h.nCompare += 10;
                if (h.bWoodsOrBuildingOrTrenchOrScrub)
                    h.nCompare += 10;
                if (h.bHasUnpossessedSmallWeapons)
                    h.nCompare += 10;

                // nSumComp counts positive hexes instead of summing scores; only its being above
                // zero matters for the choice.
                if (h.nCompare > 0)
                    nSumComp += 1;
            }
        }
        if (nSumComp > 0 && aMove.Count > 0)
        {
            hMove = Functions.getRandomHighHex(aMove);
            // Only a real move, outside test mode, is logged.
            if (!bTestForNotWantPrepfire)
            {
                SetLastAction(hMove, "With or adjacent to Enemy VPL", front, HunterActionType.Move, BehaviorType.With_or_adjacent_to_Enemy_VPL);
                if (bDebugFront)
                    Debug.Log(m_sLastAction);
            }
            return hMove;
        }
        return hMove;
    }

    /// <summary>
    /// Same pattern for any unoccupied VPL, whichever side it belongs to.
    /// </summary>
    public Hex i_GetHex_With_Or_Adjacent_EMPTY_VPL(Front front, bool bTestForNotWantPrepfire)
    {
        Hex hMove = null;
        float nSumComp = 0;

        if (bTestForNotWantPrepfire && actualCounterHex.bisAdjacentToEnemy(m_Fraction))
            return null;

        List<Hex> aMove = new List<Hex>();
        foreach (Hex h in aReachable)
        {
            if (RestrictByTactic(h, front))
                if (h != actualCounterHex)
                    aMove.Add(h);
        }
        foreach (Hex h in aMove)
        {
            h.nCompare = 0;
            // The hex test is applied twice, so a hex holding an unoccupied VPL totals 2000 + 1000
            // = 3000, while a hex next to one scores 100.
            if (h.bHasUnOccupied_VictoryPointLocation())
            {
                h.nCompare = 2000;
            }
            else
            {
                List<Hex> aAdjH = h.getAdjacentMovableHex();
                foreach (Hex hAdjH in aAdjH)
                {
                    if (hAdjH.bHasUnOccupied_VictoryPointLocation())
                    {
                        h.nCompare = 100;
                    }
                }
            }

            if (h.bHasUnOccupied_VictoryPointLocation())
                h.nCompare += 1000;


            if (h.nCompare > 0)
            {
                if (bCanWalk(h))
                    h.nCompare += 1000000;
                if (front.bIsDrawFire)
                    if (h.nFriendlyCounters(m_Fraction) == 0)
                        h.nCompare += 20;

                if (h.bAllEnemy_CanSee_ViaWallHedgeBocage(m_Fraction))
                    h.nCompare += 10;
                if (h.bWoodsOrBuildingOrTrenchOrScrub)
                    h.nCompare += 10;
                if (h.bHasUnpossessedSmallWeapons)
                    h.nCompare += 10;

                if (h.nCompare > 0)
                    nSumComp += 1;
            }
        }
        if (nSumComp > 0 && aMove.Count > 0)
        {
            hMove = Functions.getRandomHighHex(aMove);
            if (!bTestForNotWantPrepfire)
            {
                SetLastAction(hMove, "With or adjacent to EMPTY VPL", front, HunterActionType.Move, BehaviorType.With_or_adjacent_to_EMPTY_VPL);
                if (bDebugFront)
                    Debug.Log(m_sLastAction);
            }
            return hMove;
        }

        return hMove;
    }

    /// <summary>
    /// Keeps allowed reachable hexes with an own VPL for which bWould_LeaveOwn_VPL_empty is false;
    /// when there are none and the current hex has an own VPL, the current hex becomes the only
    /// candidate.
    /// </summary>
    public Hex i_GetHex_In_Own_VPL(Front front, bool bTestForNotWantPrepfire)
    {
        Hex hMove = null;
        float nSumComp = 0;

        // In test mode a hunter already on an own VPL does not count this as a reason to move.
        if (bTestForNotWantPrepfire && actualCounterHex.bHasOwn_VictoryPointLocation(m_Fraction))
            return null;

        List<Hex> aOwn_VPL = new List<Hex>();
        foreach (Hex h in aReachable)
        {
            if (RestrictByTactic(h, front))
                if (h.bWould_LeaveOwn_VPL_empty(m_Fraction, actualCounterHex) == false)
                    if (h.bHasOwn_VictoryPointLocation(m_Fraction))
                        aOwn_VPL.Add(h);
        }
        //consider own new hex
        if (aOwn_VPL.Count == 0 && actualCounterHex.bHasOwn_VictoryPointLocation(m_Fraction))
            aOwn_VPL.Add(actualCounterHex);


        foreach (Hex h in aOwn_VPL)
        {
            // An unoccupied own VPL scores 1000 and an occupied one 2000, so joining friends
            // already on a VPL outranks taking an empty one.
            h.nCompare = 1;
            if (h.bHasUnOccupied_VictoryPointLocation())
            {
                h.nCompare = 1000;
            }
            else
            {
                h.nCompare = 2000;
            }

            if (h.nCompare > 0)
            {
                if (bCanWalk(h))
                    h.nCompare += 1000000;

                if (front.bIsDrawFire)
                    if (h.nFriendlyCounters(m_Fraction) == 0)
                        h.nCompare += 20;

                if (h.bAllEnemy_CanSee_ViaWallHedgeBocage(m_Fraction))
                    h.nCompare += 10;
                if (h.bWoodsOrBuildingOrTrenchOrScrub)
                    h.nCompare += 10;
                if (h.bHasUnpossessedSmallWeapons)
                    h.nCompare += 10;

                nSumComp += 1;
            }
        }
        if (nSumComp > 0 && aOwn_VPL.Count > 0)
        {
            hMove = Functions.getRandomHighHex(aOwn_VPL);
            if (!bTestForNotWantPrepfire)
            {
                SetLastAction(hMove, "in Own VPL", front, HunterActionType.Move, BehaviorType.With_OWN_VPL);
                if (bDebugFront)
                    Debug.Log(m_sLastAction);
            }
            return hMove;
        }

        return hMove;
    }

    #endregion

    #region RFP
    /// <summary>
    /// Only runs when the front's silent service has reinforcement points; candidates are allowed
    /// reachable hexes other than the current one.
    /// </summary>
    public Hex i_GetHex_Closer_To_RFP(Front front)
    {
        if (false == front.silentService.bHasReinforecemnntPoints)
            return null;

        Hex hMove = null;
        List<Hex> aMove = new List<Hex>();
        float nSumComp = 0;
        foreach (Hex h in aReachable)
        {
            if (RestrictByTactic(h, front))
                if (h != actualCounterHex)
                    aMove.Add(h);
        }
        foreach (Hex h in aMove)
        {
            h.nCompare = 0;
            // The score is the hex's RFP movement-point value from nGetClosestRFP_MPs_Infantry. It
            // is zeroed for sectors too far from the defending VP, for hexes under enemy FFMO and,
            // in the advance phase, for front-sector hexes without cover.
            h.nCompare = h.nGetClosestRFP_MPs_Infantry();

            if (h.Sector != null)
            {
                if(h.Sector.bTooFarAwayFromDefendingVP)
                    h.nCompare = 0;
            }
            else
            {
                if (world.bIsMe)
                    Debug.LogWarning("Sector is null " + h.sName);
            }
            if (h.bEnemyFFMO(m_Fraction))
                h.nCompare = 0;

            if (bAdvancePhase)
            {
                if (h.Sector.bIsFront)
                {
                    if (h.bNoCover)
                        h.nCompare = 0;
                }
            }


            if (h.nCompare > 0)
                bCanSeeAtnEnemy_Infantry_CanMoveTo(h);

            nSumComp += h.nCompare;
        }
        // The choice is among the allowed candidates, weighted by these scores.
        if (nSumComp > 0 && aMove.Count > 0)
        {
            hMove = Functions.getRandomHighHex(aMove);
            hMove.nGetClosestRFP_MPs_Infantry();
            RangeInfo ri = hMove.GetRangeInfoClosestRFP_MPs_Infantry();
            string sRFP = ": " + ri.rfp.sName;
            SetLastAction(hMove, "Closer To RFP", front, HunterActionType.Move, BehaviorType.Closer_To_RFP);
            if (bDebugFront)
                Debug.Log(m_sLastAction);

            return hMove;
        }

        return hMove;
    }
    #endregion

    #region TakeCover

    /// <summary>
    /// Looks only at adjacent hexes that are reachable and allowed, so a leader takes cover with a
    /// single step.
    /// </summary>
    public Hex i_GetHex_LeaderTakeCover(Front front)
    {
        Hex hMove = null;
        float nSumComp = 0;
        Hex actualHex = actualCounterHex;
        List<Hex> aAdj = new List<Hex>();
        // The adjacency list comes from the current hex, and membership in aReachable filters out
        // neighbours this turn cannot reach.
        List<Hex> aAdjmove = actualHex.getAdjacentMovableHex();
        foreach (Hex h in aAdjmove)
        {
            if (aReachable.Contains(h))
                if(RestrictByTactic(h, front))
                    aAdj.Add(h);
        }

        if (aAdj.Count > 0)
        {
            foreach (Hex h in aAdj)
            {
                h.nCompare = 0;
                if (bCanWalk(h))
                    h.nCompare += 1000000;

                // A covered hex gains 1000 when the current hex has no such cover and another 1000
                // when the enemy cannot see it; walking adds 1,000,000.
                if (h.bWoodsOrBuildingOrTrenchOrScrub)
                {
                    if (actualHex.bWoodsOrBuildingOrTrenchOrScrub == false)
                        h.nCompare += 1000;

                    if (h.bEnemy_CanSeeAt(m_Fraction) == false)
                        h.nCompare += 1000;
                }

                // Hexes next to enemies, or holding another friendly leader, are dropped.
                if (h.bAdjacentEnemys(m_Fraction))
                    h.nCompare = 0;

                if (h.bHasFriendlyLeader(m_Fraction, theCounter))
                    h.nCompare = 0;

                nSumComp += h.nCompare;
            }
            if (nSumComp > 0)
            {
                hMove = Functions.getRandomHighHex(aAdj);
                SetLastAction(hMove, "Leader take cover", front, HunterActionType.Move, BehaviorType.Leader_take_cover);
                if (bDebugFront)
                    Debug.Log(m_sLastAction);
            }
            return hMove;
        }

        return hMove;
    }

    /// <summary>
    /// Moves a leader to an allowed reachable hex with more unbroken MMCs than his own hex, 10
    /// points per MMC. Example: current hex 1 MMC, candidate 3 MMCs in woods while the current hex
    /// is open, unseen by the enemy, gives 30 + 100 + 100 = 230.
    /// </summary>
    public Hex i_GetHex_LeaderGoToInfantry(Front front)
    {
        Hex hMove = null;
        Hex actualHex = actualCounterHex;
        float nSumComp = 0;
        int nMoreInfantry = actualHex.nUnBrokenMMCs(m_Fraction);

        List<Hex> aMove = new List<Hex>();
        foreach (Hex h in aReachable)
        {
            if(RestrictByTactic(h, front))
                aMove.Add(h);
        }

        foreach (Hex h in aMove)
        {
            h.nCompare = 0;
            // Hexes with no more unbroken MMCs than the current hex score 0; enemy FFMO, adjacent
            // enemies or another leader also zero a candidate.
            if (h.nUnBrokenMMCs(m_Fraction) > nMoreInfantry)
            {
                if (h != actualHex)
                {
                    h.nCompare += h.nUnBrokenMMCs(m_Fraction) * 10;
                    if (h.bWoodsOrBuildingOrTrenchOrScrub)
                    {
                        if (actualHex.bWoodsOrBuildingOrTrenchOrScrub == false)
                            h.nCompare += 100;

                        if (h.bEnemy_CanSeeAt(m_Fraction) == false)
                            h.nCompare += 100;
                    }
                    if (h.bHasUnpossessedSmallWeapons)
                        h.nCompare += 10;

                    if (h.bEnemyFFMO(m_Fraction))
                        h.nCompare = 0;
                    if (h.bAdjacentEnemys(m_Fraction))
                        h.nCompare = 0;
                    if (h.bHasFriendlyLeader(m_Fraction, theCounter))
                        h.nCompare = 0;

                    nSumComp += h.nCompare;
                }
            }
        }

        if (nSumComp > 0 && aMove.Count > 0)
        {
            hMove = Functions.getRandomHighHex(aMove);
            SetLastAction(hMove, "Leader go to Infantry", front, HunterActionType.Move, BehaviorType.Leader_go_to_Infantry);
            if (bDebugFront)
                Debug.Log(m_sLastAction);

        }
        return hMove;

    }
    /// <summary>
    /// Moves a leader next to friendly infantry instead of into it.
    /// </summary>
    public Hex i_GetHex_LeaderGoAdjacentToInfantry(Front front)
    {
        Hex hMove = null;
        Hex actualHex = actualCounterHex;
        float nSumComp = 0;
        int nMoreInfantry = 0;
        int nActualMMCs = actualHex.nUnBrokenMMCs(m_Fraction);

        List<Hex> aMove = new List<Hex>();
        foreach (Hex h in aReachable)
        {
            if(RestrictByTactic(h, front))
                aMove.Add(h);
        }

        foreach (Hex h in aMove)
        {
            h.nCompare = 0;
            foreach (Hex h2 in h.getAdjacentMovableHex())
            {
                nMoreInfantry = h2.nUnBrokenMMCs(m_Fraction);
                // A neighbour qualifies when it has no other friendly leader and more unbroken
                // MMCs than the leader's current hex; the candidate keeps its best qualifying
                // neighbour at 100 per MMC, and every improvement is also added to nSumComp.
                if (h2.bHasFriendlyLeader(m_Fraction, theCounter) == false && nMoreInfantry > nActualMMCs)
                {
                    if (h.nCompare < nMoreInfantry * 100)
                    {
                        h.nCompare = nMoreInfantry * 100;
                        if (h.bWoodsOrBuildingOrTrenchOrScrub)
                        {
                            if (actualHex.bNoCover == false)
                                h.nCompare += 10;
                            if (h.bEnemy_CanSeeAt(m_Fraction) == false)
                                h.nCompare += 1;
                        }
                        if (h.bEnemyFFMO(m_Fraction))
                            h.nCompare = 0;

                        nSumComp += h.nCompare;
                    }
                }
            }
        }

        if (nSumComp > 0 && aMove.Count > 0)
        {

            hMove = Functions.getRandomHighHex(aMove);
            SetLastAction(hMove, "Leader go Adjacent to Infantry", front, HunterActionType.Move, BehaviorType.Leader_go_Adjacent_to_Infantry);
            if (bDebugFront)
                Debug.Log(m_sLastAction);
            return hMove;
        }


        return hMove;
    }

    /// <summary>
    /// Crews not manning a gun look for a hex next to an unmanned gun.
    /// </summary>
    public Hex i_GetHex_Adjacent_To_UnposesdGun(Front front)
    {
        Hex hMove = null;
        if (bIsCrew == false || theCounter.bIsManningGun)
            return hMove;

        // A current hex with an unmanned gun is returned at once, without logging an action.
        if(actualCounterHex.bHasUnMannedGun)
            return actualCounterHex;
        

        List<Hex> aMove = new List<Hex>();
        float nSumComp = 0;
        List<Hex> aCHecklIST = new List<Hex>();
        foreach (Hex h in aReachable)
        {
            aCHecklIST.Add(h);
        }

        foreach (Hex h in aCHecklIST)
        {
            h.nCompare = 0;
            foreach (Hex h2 in h.getAdjacentMovableHex())
            {
                if (h2.bHasUnMannedGun)
                {
                    h.nCompare = 100;
                }
                if (h2.bHasEnemyInfantry(m_Fraction))
                {
                    h.nCompare = 0;
                }
            }
            if (h.nCompare > 0)
            {
                if (h.bWoodsOrBuildingOrTrenchOrScrub)
                    h.nCompare += 1;
                if (h.bAllEnemy_CanSee_ViaWallHedgeBocage(m_Fraction))
                    h.nCompare += 1;
            }
            if (h.nCompare > 0)
            {
                bCanSeeAtnEnemy_Infantry_CanMoveTo(h);
                aMove.Add(h);
                nSumComp += h.nCompare;
            }
        }
        if (aMove.Count > 0 && nSumComp > 0)
        {
            hMove = Functions.getRandomHighHex(aMove);
            SetLastAction(hMove, "Adjacent To UnposesdGun", front, HunterActionType.Move, BehaviorType.Adjacent_To_UnposesdGun);
            if (bDebugFront)
                Debug.Log(m_sLastAction);
            
            return hMove;
        }
        return hMove;
    }

    /// <summary>
    /// Same search for hexes that hold an unmanned gun themselves; enemy infantry in a candidate
    /// drops it.
    /// </summary>
    public Hex i_GetHex_With_UnposesdGun(Front front)
    {
        Hex hMove = null;
        if (bIsCrew == false || theCounter.bIsManningGun)
            return hMove;
        if (actualCounterHex.bHasUnMannedGun)
            return actualCounterHex;


        List<Hex> aMove = new List<Hex>();
        float nSumComp = 0;
        List<Hex> aCHecklIST = new List<Hex>();
        foreach (Hex h in aReachable)
        {
            aCHecklIST.Add(h);
        }

        foreach (Hex h in aCHecklIST)
        {
            h.nCompare = 0;
            // Every unmanned-gun hex starts at 100 and gains 1 each for terrain cover and
            // wall-type protection.
            if (h.bHasUnMannedGun)
            {
                h.nCompare = 100;
            }
            if (h.bHasEnemyInfantry(m_Fraction))
            {
                h.nCompare = 0;
            }
            
            if (h.nCompare > 0)
            {
                if (h.bWoodsOrBuildingOrTrenchOrScrub)
                    h.nCompare += 1;
                if (h.bAllEnemy_CanSee_ViaWallHedgeBocage(m_Fraction))
                    h.nCompare += 1;
            }
            if (h.nCompare > 0)
            {
                bCanSeeAtnEnemy_Infantry_CanMoveTo(h);
                aMove.Add(h);
                nSumComp += h.nCompare;
            }
        }
        if (aMove.Count > 0 && nSumComp > 0)
        {
            hMove = Functions.getRandomHighHex(aMove);
            SetLastAction(hMove, "with unposesd Gun", front, HunterActionType.Move, BehaviorType.with_unposesd_Gun);
            if (bDebugFront)
                Debug.Log(m_sLastAction);
            
            return hMove;
        }
        return hMove;
    }

    /// <summary>
    /// Only for hunters that started above ground level.
    /// </summary>
    public Hex i_GetHexStayUpperLevelBySetup(Front front)
    {
        Hex hMove = null;
        if (bStartScenarioInUpperLevel == false)
            return hMove;

        List<Hex> aMove = new List<Hex>();
        float nSumComp = 0;
        // Outside the advance phase a hunter still on an upper level or in a bunker simply stays.
        if(actualCounterHex.bIsGroundLevel == false || actualCounterHex.bBunker)
        {
            if (!bAdvancePhase)
            {
                hMove = actualCounterHex;
                SetLastAction(hMove, "Stay UpperLevel by Setup", front, HunterActionType.Move, BehaviorType.Stay_UpperLevel_by_Setup);
                if (bDebugFront)
                    Debug.Log(m_sLastAction);
                return hMove;
            }
        }
        
        // Candidates are reachable upper-level or bunker hexes that reach an enemy: 100 at the
        // front's long range, 200 at normal range, plus 20 for stone or 10 for wooden buildings.
        // RestrictByTactic is not applied here.
        foreach (Hex h in aReachable)
        {
            h.nCompare = 0;
            if (h.bIsGroundLevel == false || h.bBunker)
            {
                if (h.bCanFireAtEnemyAtRange(m_Fraction, front.nHunterLongRange, front.bHasLATW))
                {
                    h.nCompare = 100;
                    if (h.bCanFireAtEnemyAtRange(m_Fraction, front.nHunterNormalRange, front.bHasLATW))
                    {
                        h.nCompare = 200;
                    }

                    if (h.nCompare > 0)
                    {
                        if (h.bStoneBuilding)
                            h.nCompare += 20;
                        else if (h.bWoodenBuilding)
                            h.nCompare += 10;

                        bCanSeeAtnEnemy_Infantry_CanMoveTo(h);
                        aMove.Add(h);
                        nSumComp += h.nCompare;
                    }
                }
            }
        }
        // With no firing position, a hunter already above ground stays even in the advance phase.
        if (aMove.Count == 0)
        {
            if (actualCounterHex.bIsGroundLevel == false || actualCounterHex.bBunker)
            {
                hMove = actualCounterHex;
                SetLastAction(hMove, "Stay UpperLevel by Setup", front, HunterActionType.Move, BehaviorType.Stay_UpperLevel_by_Setup);
                if (bDebugFront)
                    Debug.Log(m_sLastAction);
                return hMove;

            }
        }

        if (aMove.Count > 0 && nSumComp > 0)
        {
            hMove = Functions.getRandomHighHex(aMove);
            SetLastAction(hMove, "Stay UpperLevel by Setup", front, HunterActionType.Move, BehaviorType.Stay_UpperLevel_by_Setup);
            if (bDebugFront)
                Debug.Log(m_sLastAction);
            return hMove;

        }
        return hMove;
    }

    #endregion

    #region Enemy


    /// <summary>
    /// Looks for a hex next to enemy infantry that is entirely broken, with no unbroken enemy
    /// infantry next to it and no friendly unbroken infantry already next to those broken enemies.
    /// In test mode it is skipped while the hunter is adjacent to an enemy.
    /// </summary>
    public Hex i_GetHex_AdjacentToBrokenEnemys(Front front, bool bOnlyVP, bool bTestForNotWantPrepfire)
    {
        Hex hMove = null;
        List<Hex> aMove = new List<Hex>();
        float nSumComp = 0;

        // RestrictByTactic is not applied here; candidates are all reachable hexes except the
        // current one.
        if (bTestForNotWantPrepfire && actualCounterHex.bisAdjacentToEnemy(m_Fraction))
            return null;

        bool bAllamo = actualCounterHex.Sector.bIsAllamo;
        List<Hex> aCompare = new List<Hex>();
        foreach (Hex h in aReachable)
        {
            if (h != actualCounterHex)
                aCompare.Add(h);
        }
        foreach (Hex h in aCompare)
        {
            int nEnemyInfantry_MMC_Leaders = 0;
            int nEnemyInfantry_SMC = 0;
            int nEnemyInfantry_Desperate = 0;

            h.nCompare = 0;

            if (h.bisAdjacentToEnemy(m_Fraction))
            {
                List<Hex> ah = h.getAdjacentMovableHex();
                bool bUnbroken_InfantryOrLeader_InAdj = false;
                bool bBroken_InfantryOrLeader_InAdj = false;
                bool bFriendsInAdj = false;
                // Each neighbour of the candidate is inspected: any unbroken enemy infantry
                // disqualifies the candidate, and broken-only enemy hexes add their broken,
                // desperate and SMC counts.
                foreach (Hex h2 in ah)
                {
                    if (h2.bHasEnemyInfantry(m_Fraction) && h2.bAllEnemyInfantryBrokenOrLeaderNotVehicle(m_Fraction) == false)
                        bUnbroken_InfantryOrLeader_InAdj = true;

                    if (h2.bAllEnemyInfantryBrokenOrLeaderNotVehicle(m_Fraction))
                    {
                        nEnemyInfantry_MMC_Leaders += h2.nBrokenEnemys(m_Fraction);
                        nEnemyInfantry_Desperate += h2.nBrokenDesperateEnemys(m_Fraction);
                        nEnemyInfantry_SMC += h2.nEnemySMCs(m_Fraction);


                        bBroken_InfantryOrLeader_InAdj = true;

                        // A friendly unbroken infantry hex next to any of those broken enemies
                        // also disqualifies the candidate.
                        foreach (Hex h3 in h2.getAdjacentMovableHex())
                        {
                            if (h3.bHasFriendly_Infantry_UnBroken_NotMelee(m_Fraction))
                                bFriendsInAdj = true;
                        }
                    }
                }
                // Score: 100 per broken enemy, 10 per desperate enemy and 10 per enemy SMC, plus
                // small bonuses. Example: two broken enemies and one desperate one give 200 + 10 =
                // 210 before the bonuses.
                if (bUnbroken_InfantryOrLeader_InAdj == false && bBroken_InfantryOrLeader_InAdj && bFriendsInAdj == false)
                {
                    h.nCompare += nEnemyInfantry_MMC_Leaders * 100;
                    h.nCompare += nEnemyInfantry_Desperate * 10;
                    h.nCompare += nEnemyInfantry_SMC * 10;
                    if (front.bIsDrawFire)
                        if (h.nFriendlyCounters(m_Fraction) == 0)
                            h.nCompare += 2;

                    if (h.bIsBuilding)
                        h.nCompare += 1;
                    if (h.bHasCover)
                        h.nCompare += 1;
                    if (h.bAllEnemy_CanSee_ViaWallHedgeBocage(m_Fraction))
                        h.nCompare += 1;
                    if (h.bHasUnpossessedSmallWeapons)
                        h.nCompare += 1;

                }

                if (h.bEnemyFFMO(m_Fraction))
                    h.nCompare = 0;

                // From inside the Allamo only Allamo hexes stay eligible.
                if (bAllamo)
                {
                    if (h.Sector.bIsAllamo == false)
                        h.nCompare = 0;
                }
            }
            if (h.nCompare > 0)
            {
                // With bOnlyVP, only Allamo or Allamo-border hexes enter the choice, with bonuses
                // of 100000 and 10000.
                if (bOnlyVP)
                {
                    if (h.Sector.bIsAllamoOrBorderAllamo)
                    {
                        if (h.Sector.bIsAllamo)
                            h.nCompare += 100000;

                        if (h.Sector.bIsAllamoBorder)
                            h.nCompare += 10000;

                        bCanSeeAtnEnemy_Infantry_CanMoveTo(h);
                        aMove.Add(h);
                        nSumComp += h.nCompare;
                    }
                }
                else
                {
                    bCanSeeAtnEnemy_Infantry_CanMoveTo(h);
                    aMove.Add(h);
                    nSumComp += h.nCompare;
                }
            }
        }
        if (aMove.Count > 0 && nSumComp > 0)
        {
            hMove = Functions.getRandomHighHex(aMove);

            if (!bTestForNotWantPrepfire)
            {
                SetLastAction(hMove, "Adjacent To BROKEN Enemys", front, HunterActionType.Move, BehaviorType.Adjacent_To_BROKEN_Enemys);
                if (bDebugFront)
                    Debug.Log(m_sLastAction);
            }

            return hMove;
        }
        return hMove;
    }

    /// <summary>
    /// Scores allowed reachable hexes from which the front's long range reaches an enemy: 100, or
    /// 200 at normal range.
    /// </summary>
    public Hex i_GetHexCanFireAtEnemys(Front front, bool bOnlyVP)
    {
        Hex hMove = null;
        List<Hex> aMove = new List<Hex>();
        float nSumComp = 0;

        bool bHighTerrain = actualCounterHex.bConcealmentTerrain;
        bool bcover = actualCounterHex.bHasCover;
        bool bshoot = actualCounterHex.bCanFireAtEnemyAtRange(m_Fraction, front.nHunterLongRange, front.bHasLATW);

        List<Hex> aReachable2 = new List<Hex>();
        foreach (Hex h in aReachable)
        {
            if (RestrictByTactic(h, front))
                aReachable2.Add(h);
        }
        bool bWoods = false;
        // In the advance phase, if any candidate in woods, a building, trench or scrub can fire,
        // every candidate without such terrain is dropped.
        if (bAdvancePhase)
        {
            foreach (Hex h in aReachable2)
            {
                if (h.bWoodsOrBuildingOrTrenchOrScrub)
                {
                    if (h.bCanFireAtEnemyAtRange(m_Fraction, front.nHunterLongRange, front.bHasLATW))
                        bWoods = true;
                }
            }
        }

        foreach (Hex h in aReachable2)
        {
            h.nCompare = 0;
            if (h.bCanFireAtEnemyAtRange(m_Fraction, front.nHunterLongRange, front.bHasLATW))
            {
                h.nCompare = 100;
                if (h.bCanFireAtEnemyAtRange(m_Fraction, front.nHunterNormalRange, front.bHasLATW))
                {
                    h.nCompare = 200;
                }
                // The woods preference applies only when bWoods was found in the advance-phase
                // scan above.
                if (bWoods)
                    if (h.bWoodsOrBuildingOrTrenchOrScrub == false)
                        h.nCompare = 0;

                if (h.nCompare > 0)
                {
                    // In the advance phase, open hexes next to unbroken enemies are dropped.
                    if (h.bisAdjacentToUnBrokenEnemy(m_Fraction) && h.bNoCover)
                        if (bAdvancePhase)
                            h.nCompare = 0;

                    if (h.bEnemyFFMO(m_Fraction))
                        h.nCompare = 0;

                    if (front.bIsDrawFire)
                        if (h.nFriendlyCounters(m_Fraction) == 0)
                            h.nCompare += 20;
                }
                if (h.nCompare > 0)
                {
                    if (h.bAllEnemy_CanSee_ViaWallHedgeBocage(m_Fraction))
                        h.nCompare += 10;
                    if (h.bWoodsOrBuildingOrTrenchOrScrub)
                        h.nCompare += 10;
                    if (h.bHasUnpossessedSmallWeapons)
                        h.nCompare += 10;

                    if (bCanWalk(h))
                        h.nCompare += 1000000;

                    // When bOnlyVP is set or the front is attacking or preparing to attack, only
                    // Allamo or Allamo-border hexes are added, with bonuses of 100000 and 10000.
                    if (bOnlyVP || front.bIsAttacking || front.bIsPrepareAttacking)
                    {
                        if (h.Sector.bIsAllamoOrBorderAllamo)
                        {
                            bCanSeeAtnEnemy_Infantry_CanMoveTo(h);

                            if (h.Sector.bIsAllamo)
                                h.nCompare += 100000;

                            if (h.Sector.bIsAllamoBorder)
                                h.nCompare += 10000;

                            aMove.Add(h);
                            nSumComp += h.nCompare;
                        }
                    }
                    else
                    {
                        bCanSeeAtnEnemy_Infantry_CanMoveTo(h);
                        aMove.Add(h);
                        nSumComp += h.nCompare;
                    }
                }
            }
        }
        if (aMove.Count > 0 && nSumComp > 0)
        {
            hMove = Functions.getRandomHighHex(aMove);
            SetLastAction(hMove, "Can Fire At Enemys", front, HunterActionType.Move, BehaviorType.Can_Fire_At_Enemies);
            if (bDebugFront)
                Debug.Log(m_sLastAction);
            return hMove;
        }
        return hMove;
    }

    /// <summary>
    /// Like i_GetHexCanFireAtEnemys, but only for allowed reachable hexes whose
    /// nGetMPs_to_Enemy_VPL value exceeds the current hex's and that pass the sort threshold.
    /// </summary>
    public Hex i_GetHexCanFireAtEnemys_Attacking(Front front, bool bTestForNotWantPrepfire)
    {
        Hex hMove = null;
        List<Hex> aMove = new List<Hex>();
        List<Hex> aCompareList = new List<Hex>();
        float nSumComp = 0;
        int nOther = 0;
        // -1 from nGetMPs_to_Enemy_VPL means no value for the current hex, and the search gives
        // up.
        int nMy = actualCounterHex.nGetMPs_to_Enemy_VPL(m_Fraction);
        if (nMy == -1)
            return null;

        bool bAllamo = actualCounterHex.Sector.bIsAllamo;

        foreach (Hex h in aReachable)
        {
            if (RestrictByTactic(h, front))
            {
                if (h != actualCounterHex)
                {
                    nOther = h.nGetMPs_to_Enemy_VPL(m_Fraction);
                    if (nOther > nMy)
                    {
                        h.nCompare = nOther;
                        aCompareList.Add(h);
                    }
                }
            }
        }
        if (aCompareList.Count == 0)
            return null;

        aCompareList.Sort();

        nOther = (int)aCompareList[0].nCompare;
        foreach (Hex h in aCompareList)
        {
            if (h.nCompare > 0 && h.nCompare >= nOther)
                aMove.Add(h);
        }

        foreach (Hex h in aMove)
        {
            h.nCompare = 0;
            // Candidates start again from 0 here; only hexes within the front's long range of an
            // enemy score.
            if (h.bCanFireAtEnemyAtRange(m_Fraction, front.nHunterLongRange, front.bHasLATW))
            {
                h.nCompare = 100;
                if (h.bCanFireAtEnemyAtRange(m_Fraction, front.nHunterNormalRange, front.bHasLATW))
                {
                    h.nCompare = 200;
                }

                // Enemy FFMO costs 10 points instead of dropping the hex.
                if (h.bEnemyFFMO(m_Fraction))
                    h.nCompare -= 10;

                if (front.bIsDrawFire)
                {
                    if (h.nFriendlyCounters(m_Fraction) == 0)
                        h.nCompare += 20;
                }

                if (h.nCompare > 0)
                {
                    if (h.bAllEnemy_CanSee_ViaWallHedgeBocage(m_Fraction))
                        h.nCompare += 10;
                    if (h.bIsBuilding)
                        h.nCompare += 10;
                    if (h.bHasCover)
                        h.nCompare += 10;
                    if (h.bHasUnpossessedSmallWeapons)
                        h.nCompare += 2;

                    // The walking bonus is withheld for draw-fire fronts, so such fronts do not
                    // favour walkable hexes.
                    if (front.bIsDrawFire == false)
                        if (bCanWalk(h))
                            h.nCompare += 1000000;

                    if (h.Sector.bIsAllamo)
                        h.nCompare += 100000;

                    // The Allamo-border bonus applies only when the hunter is not already in the
                    // Allamo.
                    if (h.Sector.bIsAllamoBorder)
                    {
                        if (bAllamo == false)
                            h.nCompare += 10000;
                    }

                    bCanSeeAtnEnemy_Infantry_CanMoveTo(h);

                    nSumComp += h.nCompare;
                }
            }
        }
        if (aMove.Count > 0 && nSumComp > 0)
        {
            hMove = Functions.getRandomHighHex(aMove);
            if (!bTestForNotWantPrepfire)
            {
                SetLastAction(hMove, "Can Fire At Enemies Attacking", front, HunterActionType.Move, BehaviorType.Can_Fire_At_Enemies_Attacking);
                if (bDebugFront)
                    Debug.Log(m_sLastAction);
            }
            return hMove;
        }
        return hMove;
    }

    /// <summary>
    /// Looks for a hex the enemy cannot see that is next to a covered hex seeing enemy infantry, so
    /// the hunter can step into a firing position later.
    /// </summary>
    public Hex i_GetHex_AdjacentToHexCanFireAtEnemys_OUT_OF_LOS(Front front, bool bOnlyVP)
    {
        Hex hMove = null;
        List<Hex> aMove = new List<Hex>();
        float nSumComp = 0;
        float nMyPlus = 0;
        int nMy = actualCounterHex.nGetMPs_to_Enemy_VPL(m_Fraction);
        int nOwn = actualCounterHex.nGetMPs_to_Own_VPL(m_Fraction);

        List<Hex> aReachable2 = new List<Hex>();
        // With bOnlyVP only Allamo hexes are candidates.
        if (bOnlyVP)
        {

            foreach (Hex h in aReachable)
            {
                if (RestrictByTactic(h, front))
                    if (h.Sector.bIsAllamo)
                        aReachable2.Add(h);
            }
        }
        else
        {
            foreach (Hex h in aReachable)
            {
                if (RestrictByTactic(h, front))
                    aReachable2.Add(h);
            }
        }

        foreach (Hex h in aReachable2)
        {
            int nMain = 0;
            h.nCompare = 0;
            // Only hexes the enemy cannot see are scored.
            if (h.bEnemy_CanSeeAt(m_Fraction) == false)
            {
                nMyPlus = 0;
                foreach (Hex h2 in h.getAdjacentMovableHex())
                {
                    if (h2.bCanSeeEnemyInfantryFromAtRange(m_Fraction, front.nHunterLongRange))
                    {
                        if (!h2.bEnemyFFMO(m_Fraction))
                        {
                            if (h2.bNoCover == false)
                            {
                                // With bOnlyVP the neighbour must also lie in the Allamo.
                                if (bOnlyVP && h2.Sector.bIsAllamo || bOnlyVP == false)
                                {
                                    nMyPlus = 100 + fPlusCanSeeAtnEnemys_InfantryCanMoveTo(h2);
                                    if (h2.bCanSeeEnemyInfantryFromAtRange(m_Fraction, front.nHunterNormalRange))
                                    {
                                        nMyPlus = 200 + fPlusCanSeeAtnEnemys_InfantryCanMoveTo(h2);
                                    }

                                    if (h2.bAllEnemy_CanSee_ViaWallHedgeBocage(m_Fraction))
                                        nMyPlus += 10;
                                    if (h2.bWoodsOrBuildingOrTrenchOrScrub)
                                        nMyPlus += 10;
                                    if (h2.bHasUnpossessedSmallWeapons)
                                        nMyPlus += 10;

                                    // From a depression, a neighbour that is not a depression but
                                    // is under enemy FFMO scores 0.
                                    if (h.bIsDepression && false == h2.bIsDepression)
                                        if (h2.bEnemyFFMO(m_Fraction))
                                            nMyPlus = 0;
                                }
                            }
                        }
                    }
                    // nMain counts how often a neighbour improves the score; each improvement adds
                    // 1000 later, so hexes with several useful neighbours rank higher.
                    if (nMyPlus > h.nCompare)
                    {
                        h.nCompare = nMyPlus;
                        ++nMain;
                    }
                }

                if (h.nCompare > 0)
                {
                    // Example: neighbours scoring 100 then 210 give nCompare 210 and nMain 2, so
                    // 2210 before the other bonuses.
                    h.nCompare += nMain * 1000;

                    if (h.bAllEnemy_CanSee_ViaWallHedgeBocage(m_Fraction))
                        h.nCompare += 10;
                    if (h.bWoodsOrBuildingOrTrenchOrScrub)
                        h.nCompare += 10;
                    if (h.bHasUnpossessedSmallWeapons)
                        h.nCompare += 1;
                    if (h.bEnemyFFMO(m_Fraction))
                        h.nCompare = 0;

                    if (bIsLeader)
                    {
                        if (h.bHasLeader(m_Fraction))
                            h.nCompare = 0;
                    }
                    if (bAdvancePhase)
                        if (h.bNoCover)
                            h.nCompare = 0;


                    if (!bOnlyVP)
                    {
                        if (front.bIsDrawFire && h.nFriendlyCounters(m_Fraction) == 0)
                        {
                            h.nCompare += 20;
                        }
                        else
                        {
                            // For attacking fronts a current value of 100 or more drops candidates
                            // that do not gain at least 4 over it. Example: current 120 with
                            // candidate 122 gives 120 > 118 and is dropped; candidate 130 gives
                            // 120 > 126, false, so it stays.
                            if (front.bIsAttacking || front.bIsPrepareAttacking)
                            {
                                if (nMy > 0)
                                {
                                    if (nMy > h.nGetMPs_to_Enemy_VPL(m_Fraction) - 4)
                                    {
                                        if (nMy >= 100)
                                        {
                                            h.nCompare = 0;
                                        }
                                    }
                                }
                            }
                            // Defending fronts drop candidates whose own-VPL value is lower than
                            // the current hex's.
                            if (front.bIsDefending)
                            {
                                if (nOwn > 0)
                                { 
                                    if(nOwn > h.nGetMPs_to_Own_VPL(m_Fraction))
                                        h.nCompare = 0;
                                }

                            }
                        }
                    }
                    if (h.nCompare > 0)
                    {
                        if (bCanWalk(h))
                            h.nCompare += 1000000;

                        if (bOnlyVP || front.bIsAttacking || front.bIsPrepareAttacking)
                        {
                            if (h.Sector.bIsAllamoOrBorderAllamo)
                            {
                                bCanSeeAtnEnemy_Infantry_CanMoveTo(h);

                                if (h.Sector.bIsAllamo)
                                    h.nCompare += 100000;

                                if (h.Sector.bIsAllamoBorder)
                                    h.nCompare += 10000;

                                aMove.Add(h);
                                nSumComp += h.nCompare;
                            }
                        }
                        else
                        {
                            bCanSeeAtnEnemy_Infantry_CanMoveTo(h);
                            aMove.Add(h);
                            nSumComp += h.nCompare;
                        }
                    }
                }
            }
        }
        if (aMove.Count > 0 && nSumComp > 0)
        {
            hMove = Functions.getRandomHighHex(aMove);
            if (front.bIsAttacking || front.bIsPrepareAttacking)
            {
                if (bDebugFront)
                    Debug.Log(nMy + "<=" + hMove.nGetMPs_to_Enemy_VPL(m_Fraction) + " " + hMove.sName + " " + front.sFrontType + " " + sDebugName);
            }
            if (front.bIsDefending)
            {
                if (bDebugFront)
                    Debug.Log(nOwn + "<=" + hMove.nGetMPs_to_Own_VPL(m_Fraction) + " " + hMove.sName + " " + front.sFrontType + " " + sDebugName);
            }
            SetLastAction(hMove, "Adjacent to Can Fire OOL", front, HunterActionType.Move, BehaviorType.Adjacent_to_Can_Fire_OOL);
            if (bDebugFront)
                Debug.Log(m_sLastAction);
            return hMove;
        }
        return hMove;
    }

    /// <summary>
    /// Looks for an allowed reachable hex next to a covered hex that sees enemy infantry, and
    /// remembers that neighbour in AdvanceToHex.
    /// </summary>
    public Hex i_GetHex_AdjacentToHexCanFireAtEnemys(Front front, bool bOnlyVP)
    {
        Hex hMove = null;
        List<Hex> aMove = new List<Hex>();
        float nSumComp = 0;
        float nMyPlus = 0;
        int nMy = actualCounterHex.nGetMPs_to_Enemy_VPL(m_Fraction);
        int nOwn = actualCounterHex.nGetMPs_to_Own_VPL(m_Fraction);
        int nMain = 0;
        List<Hex> aReachable2 = new List<Hex>();
        foreach (Hex h in aReachable)
        {
            if (RestrictByTactic(h, front))
                if (h != actualCounterHex)
                    aReachable2.Add(h);
        }

        foreach(Hex h in aReachable2)
        { 
            h.nCompare = 0;
            nMyPlus = 0;
            foreach (Hex h2 in h.getAdjacentMovableHex())
            {
                if (h2.bCanSeeEnemyInfantryFromAtRange(m_Fraction, front.nHunterLongRange))
                {
                    if (h2.bEnemyFFMO(m_Fraction) == false)
                    {
                        if (h2.bNoCover == false)
                        {
                            nMyPlus = 100 + fPlusCanSeeAtnEnemys_InfantryCanMoveTo(h2);
                            if (h2.bCanSeeEnemyInfantryFromAtRange(m_Fraction, front.nHunterNormalRange))
                            {
                                nMyPlus = 200 + fPlusCanSeeAtnEnemys_InfantryCanMoveTo(h2);
                            }
                            // Outside the advance phase, a neighbour next to an enemy with risk
                            // below 0.2 counts as a normal-range position.
                            if (bAdvancePhase == false && h2.bisAdjacentToEnemy(m_Fraction))
                            {
                                if (h2.fRiskPercent(m_Fraction) < .2f)
                                    nMyPlus = 200 + fPlusCanSeeAtnEnemys_InfantryCanMoveTo(h2);
                            }
                            if (h2.bAllEnemy_CanSee_ViaWallHedgeBocage(m_Fraction))
                                nMyPlus += 10;
                            if (h2.bWoodsOrBuildingOrTrenchOrScrub)
                                nMyPlus += 10;
                            if (h2.bHasUnpossessedSmallWeapons)
                                nMyPlus += 10;

                            // In the prep-movement phase a neighbour already planned for more than
                            // 3 MMCs or 2 SMCs, counting this front's own units, is skipped.
                            if (bPrepMovementPhase)
                            {
                                if (h.nPrepareAdvancing_MMCs + front.nMMCs > 3 || h.nPrepareAdvancing_SMCs + front.nSMCs > 2)
                                {
                                    nMyPlus = 0;
                                    ++nMain;
                                }
                            }
                        }
                    }
                }
                // The best neighbour becomes AdvanceToHex, the hex an advance from this candidate
                // would enter.
                if (nMyPlus > h.nCompare)
                {
                    h.nCompare = nMyPlus;
                    h.AdvanceToHex = h2;
                }

            }

            if (h.nCompare > 0)
            {
                // The empty-hex bonus of 20 applies here whatever the front type.
                if (h.nFriendlyCounters(m_Fraction) == 0)
                    h.nCompare += 20;

                if (h.bAllEnemy_CanSee_ViaWallHedgeBocage(m_Fraction))
                    h.nCompare += 10;
                if (h.bWoodsOrBuildingOrTrenchOrScrub)
                    h.nCompare += 10;
                if (h.bEnemyFFMO(m_Fraction))
                    h.nCompare = 0;
                // In the advance phase open hexes are dropped unless the front is attacking or
                // drawing fire.
                if (bAdvancePhase)
                    if(h.bNoCover)
                        if(!(front.bIsAttacking || front.bIsDrawFire))
                            h.nCompare = 0;

                if (bIsLeader)
                {
                    if (h.bHasLeader(m_Fraction))
                        h.nCompare = 0;
                }

                // The attacking and defending distance rules are the same as in
                // i_GetHex_AdjacentToHexCanFireAtEnemys_OUT_OF_LOS.
                if (front.bIsAttacking || front.bIsPrepareAttacking)
                {
                    if (nMy > 0)
                    {
                        if (nMy > h.nGetMPs_to_Enemy_VPL(m_Fraction) - 4)
                        {
                            if (nMy >= 100)
                            {
                                h.nCompare = 0;
                            }
                        }
                    }
                }
                if (front.bIsDefending)
                {
                    if (nOwn > 0)
                    {
                        if (nOwn > h.nGetMPs_to_Own_VPL(m_Fraction))
                            h.nCompare = 0;
                    }

                }
            }

            if (h.nCompare > 0)
            {
                if (bCanWalk(h))
                    h.nCompare += 1000000;

                if (bOnlyVP || front.bIsAttacking || front.bIsPrepareAttacking)
                {
                    if (h.Sector.bIsAllamoOrBorderAllamo)
                    {
                        bCanSeeAtnEnemy_Infantry_CanMoveTo(h);

                        if (h.Sector.bIsAllamo)
                            h.nCompare += 100000;

                        if (h.Sector.bIsAllamoBorder)
                            h.nCompare += 10000;

                        aMove.Add(h);
                        nSumComp += h.nCompare;
                    }
                }
                else
                {
                    bCanSeeAtnEnemy_Infantry_CanMoveTo(h);
                    aMove.Add(h);
                    nSumComp += h.nCompare;
                }
            }
        }
        if (aMove.Count > 0 && nSumComp > 0)
        {
            hMove = Functions.getRandomHighHex(aMove);
            // In the prep-movement phase the chosen advance hex reserves this front's MMCs and
            // SMCs, which later searches check against the 3 and 2 limits.
            if (bPrepMovementPhase)
            {
                hMove.AdvanceToHex.nPrepareAdvancing_MMCs += front.nMMCs;
                hMove.AdvanceToHex.nPrepareAdvancing_SMCs += front.nSMCs;
            }
            SetLastAction(hMove, "Adjacent to Can Fire", front, HunterActionType.Move, BehaviorType.Adjacent_to_Can_Fire);
            if (bDebugFront)
                Debug.Log(m_sLastAction);
            return hMove;
        }
        return hMove;
    }

    /// <summary>
    /// Scores allowed reachable hexes the enemy can see.
    /// </summary>
    public Hex i_GetHexCanSeeAtEnemys(Front front)
    {
        Hex h_move = null;
        List<Hex> HexTargetList = new List<Hex>();
        float nSumComp = 0;

        foreach (Hex s in aReachable)
        {
                if (s.bEnemy_CanSeeAt(m_Fraction))
            {
                if (RestrictByTactic(s, front))
                    HexTargetList.Add(s);
            }
        }

        foreach (Hex h in HexTargetList)
        {
            // Base 50, plus 100 for woods, buildings, trenches or scrub, small bonuses and
            // 1,000,000 when walkable, minus the range to the enemy. Example: a walkable woods hex
            // 3 hexes from the enemy gives 50 + 100 + 1,000,000 - 3 = 1,000,147.
            h.nCompare = 50;



            if (h.bAllEnemy_CanSee_ViaWallHedgeBocage(m_Fraction))
                h.nCompare += 10;
            if (h.bWoodsOrBuildingOrTrenchOrScrub)
                h.nCompare += 100;
            if (h.bHasUnpossessedSmallWeapons)
                h.nCompare += 10;



            if (bCanWalk(h))
            {
                h.nCompare += 1000000;
            }

            if (h.bEnemyFFMO(m_Fraction))
                h.nCompare = 0;

            if (h.Sector.bTooFarAwayFromDefendingVP)
                h.nCompare = 0;

            // Enemy FFMO or a sector too far from the defending VP zeroes the score first, so the
            // subtraction can leave it below zero.
            h.nCompare -= h.nRangeToEnemy(m_Fraction);

            if (h.bNoCover)
                h.nCompare = 0;

            nSumComp += h.nCompare;
        }
        if (HexTargetList.Count > 0 && nSumComp > 0)
        {
            h_move = Functions.getRandomHighHex(HexTargetList);
            SetLastAction(h_move, "Can See Enemys", front, HunterActionType.Move, BehaviorType.Can_See_Enemies);
            if (bDebugFront)
                Debug.Log(m_sLastAction);
            return h_move;
        }
        return h_move;
    }
    #endregion

    #region Enemy Movement
    /// <summary>
    /// Attacking fronts stay in place; other fronts score allowed reachable hexes for safety.
    /// </summary>
    public Hex i_GetHex_TakeCover(Front front, bool bOnlyVP)
    {
        Hex hMove = null;
        float nSumComp = 0;
        Hex actualHex = actualCounterHex;
        // For attacking fronts the current hex is returned and logged as the cover move.
        if (front.FrontType == FrontType.Attacking)
        {
            hMove = actualHex;
            SetLastAction(hMove, "Take cover", front, HunterActionType.Move, BehaviorType.Take_cover);
            if (bDebugFront)
                Debug.Log(m_sLastAction);
            return hMove;
        }
        else
        {

            List<Hex> aMove = new List<Hex>();
            foreach (Hex h in aReachable)
            {
                if (RestrictByTactic(h, front))
                    aMove.Add(h);
            }
            foreach (Hex h in aMove)
            {
                h.nCompare = 0;
                // A hex with any VPL gains 200, and one the enemy cannot fire at gains 100; enemy
                // FFMO or adjacent enemies drop it.
                if (h.bHasVictoryPointLocation)
                    h.nCompare += 200;

                if (front.bIsDrawFire)
                    if (h.nFriendlyCounters(m_Fraction) == 0)
                        h.nCompare += 20;

                if (h.bEnemyCanFireAt(m_Fraction) == false)
                    h.nCompare += 100;

                if (h.bAllEnemy_CanSee_ViaWallHedgeBocage(m_Fraction))
                    h.nCompare += 10;
                if (h.bWoodsOrBuildingOrTrenchOrScrub)
                    h.nCompare += 10;
                if (h.bHasUnpossessedSmallWeapons)
                    h.nCompare += 30;

                if (h.bEnemyFFMO(m_Fraction))
                    h.nCompare = 0;
                if (h.bAdjacentEnemys(m_Fraction))
                    h.nCompare = 0;

                if (h.nCompare > 0)
                {
                    bCanSeeAtnEnemy_Infantry_CanMoveTo(h);

                    if (bCanWalk(h))
                        h.nCompare += 1000000;
                }

                nSumComp += h.nCompare;

                if (bOnlyVP)
                {
                    if (h.Sector.bIsAllamoOrBorderAllamo)
                    {
                        if (h.Sector.bIsAllamo)
                            h.nCompare += 100000;

                        if (h.Sector.bIsAllamoBorder)
                            h.nCompare += 10000;
                    }
                }
            }
            if (nSumComp > 0 && aMove.Count > 0)
            {
                hMove = Functions.getRandomHighHex(aMove);
                SetLastAction(hMove, "Take cover", front, HunterActionType.Move, BehaviorType.Take_cover);
                if (bDebugFront)
                    Debug.Log(m_sLastAction);
                return hMove;
            }
        }

        return hMove;
    }

    /// <summary>
    /// Scores allowed reachable hexes next to any hex with enemy counters at 100, plus bonuses. In
    /// test mode it is skipped while the hunter is already adjacent to an enemy.
    /// </summary>
    public Hex i_GetHexAdjacentToEnemy(Front front, bool bTestForNotWantPrepfire)
    {
        Hex hMove = null;
        float nSumComp = 0;
        List<Hex> aMove = new List<Hex>();

        if (bTestForNotWantPrepfire && actualCounterHex.bisAdjacentToEnemy(m_Fraction))
            return null;

        List<Hex> aReachable2 = new List<Hex>();
        foreach (Hex h in aReachable)
        {
            if (RestrictByTactic(h, front))
                aReachable2.Add(h);
        }

        foreach (Hex h in aReachable2)
        {
            h.nCompare = 0;
            // Each enemy neighbour sets the score to 100 again rather than adding, so the number
            // of enemy neighbours does not matter.
            foreach (Hex h2 in h.getAdjacentMovableHex())
            {
                if (h2.bHasEnemyCounters(m_Fraction))
                {
                    h.nCompare = 100;
                }
            }
            if (h.nCompare > 0)
            {
                if (front.bIsDrawFire)
                    if (h.nFriendlyCounters(m_Fraction) == 0)
                        h.nCompare += 20;

                if (h.bAllEnemy_CanSee_ViaWallHedgeBocage(m_Fraction))
                    h.nCompare += 10;
                if (h.bWoodsOrBuildingOrTrenchOrScrub)
                    h.nCompare += 10;
                if (h.bHasUnpossessedSmallWeapons)
                    h.nCompare += 10;
                if (h.nCompare > 0)
                {
                    if (bCanWalk(h))
                        h.nCompare += 1000000;

                    bCanSeeAtnEnemy_Infantry_CanMoveTo(h);
                    aMove.Add(h);
                    nSumComp += h.nCompare;

                }
            }
        }
        if (aMove.Count > 0 && nSumComp > 0)
        {
            hMove = Functions.getRandomHighHex(aMove);
            if (!bTestForNotWantPrepfire)
            {
                SetLastAction(hMove, "Adjacent To Enemy", front, HunterActionType.Move, BehaviorType.Adjacent_To_Enemy);
                if (bDebugFront)
                    Debug.Log(m_sLastAction);
            }
            return hMove;
        }
        return hMove;
    }

    /// <summary>
    /// Moves toward close combat with unbroken enemy MMCs by creeping.
    /// </summary>
    public Hex i_GetHexCreepCloserToCC(Front front, bool bOnlyVP, bool bTestForNotWantPrepfire)
    {
        if (bTestForNotWantPrepfire)
        { 
            if(actualCounterHex.bisAdjacentToEnemy(m_Fraction))
                return null;
        }

        Hex hMove = null;
        List<Hex> aMove = new List<Hex>();
        float nSumComp = 0;

        // When the current hex already touches unbroken enemy MMCs, the hunter stays; this stay is
        // logged even in test mode.
        foreach (Hex h2 in actualCounterHex.getAdjacentMovableHex())
        {
            if (h2.bHasEnemy_UnBroken_MMCs(m_Fraction))
            {
                hMove = actualCounterHex;
            }
        }

        if (hMove == null)
        {
            List<Hex> aReachable2 = new List<Hex>();
            // Candidates come from aReachableCreep, the hexes reachable by creeping.
            foreach (Hex h in aReachableCreep)
            {
                if (RestrictByTactic(h, front))
                    aReachable2.Add(h);
            }

            foreach (Hex h in aReachable2)
            {
                h.nCompare = 0;
                foreach (Hex h2 in h.getAdjacentMovableHex())
                {
                    if (h2.bHasEnemy_UnBroken_MMCs(m_Fraction))
                    {
                        h.nCompare = 100;
                    }
                }
                if (h.nCompare > 0)
                {
                    if (front.bIsDrawFire)
                        if (h.nFriendlyCounters(m_Fraction) == 0)
                            h.nCompare += 20;

                    if (h.bAllEnemy_CanSee_ViaWallHedgeBocage(m_Fraction))
                        h.nCompare += 10;
                    if (h.bWoodsOrBuildingOrTrenchOrScrub)
                        h.nCompare += 10;
                    if (h.nCompare > 0)
                    {
                        if (bCanWalk(h))
                            h.nCompare += 1000000;

                        if (bOnlyVP)
                        {
                            if (h.Sector.bIsAllamoOrBorderAllamo)
                            {
                                if (h.Sector.bIsAllamo)
                                    h.nCompare += 100000;

                                if (h.Sector.bIsAllamoBorder)
                                    h.nCompare += 10000;

                                bCanSeeAtnEnemy_Infantry_CanMoveTo(h);
                                aMove.Add(h);
                                nSumComp += h.nCompare;
                            }
                        }
                        else
                        {
                            bCanSeeAtnEnemy_Infantry_CanMoveTo(h);
                            aMove.Add(h);
                            nSumComp += h.nCompare;
                        }
                    }
                }
            }
            if (aMove.Count > 0 && nSumComp > 0)
            {
                hMove = Functions.getRandomHighHex(aMove);
                if (!bTestForNotWantPrepfire)
                {
                    SetLastAction(hMove, "Creep Closer to CC", front, HunterActionType.Move, BehaviorType.Creep_Closer_to_CC);
                    if (bDebugFront)
                        Debug.Log(m_sLastAction);
                }
                return hMove;
            }
        }
        else
        {
            SetLastAction(hMove, "Creep Closer to CC", front, HunterActionType.Move, BehaviorType.Creep_Closer_to_CC);
            if (bDebugFront)
                Debug.Log(m_sLastAction);

            return hMove;
        }

        return hMove;
    }
    /// <summary>
    /// Only in the advance phase: scores allowed reachable hexes that hold enemy counters.
    /// </summary>
    public Hex i_GetHexAdvanceInToCC(Front front)
    {
        if (!bAdvancePhase)
            return null;
        Hex hMove = null;
        List<Hex> aMove = new List<Hex>();
        float nSumComp = 0;

        List<Hex> aReachable2 = new List<Hex>();
        foreach (Hex h in aReachable)
        {
            if (RestrictByTactic(h, front))
                aReachable2.Add(h);
        }

        // A leader alone or a sniper only advances into hexes where friends already are.
        bool b_Hunter_is_Scout = bIsLeaderAlone || bIsSniper;
        foreach (Hex h in aReachable2)
        {
            h.nCompare = 0;

            if (h.bHasEnemyCounters(m_Fraction))
            {
                int nFriends = h.nFriendlyCounters(m_Fraction);
                // 100 per friendly counter in the hex, plus 1000 for a VPL, 500 for an enemy tank
                // alone and small terrain bonuses. Example: two friends in a VPL hex give 200 +
                // 1000 = 1200 before the bonuses.
                h.nCompare += 100 * nFriends;

                if (h.bHasVictoryPointLocation)
                {
                    h.nCompare += 1000;
                }
                if (h.bHasEnemyTankAlone(m_Fraction))
                {
                    h.nCompare += 500;
                }

                if (h.bWoodsOrBuildingOrTrenchOrScrub)
                    h.nCompare += 10;

                if (front.bIsDrawFire)
                    if (h.nFriendlyCounters(m_Fraction) == 0)
                        h.nCompare += 20;

                if (h.bAllEnemy_CanSee_ViaWallHedgeBocage(m_Fraction))
                    h.nCompare += 10;
                // For such scouts, a hex without friends is dropped even after its bonuses.
                if (b_Hunter_is_Scout)
                    if (nFriends == 0)
                        h.nCompare = 0;

                if (h.nCompare > 0)
                {
                    aMove.Add(h);
                    nSumComp += h.nCompare;
                }
            }
        }
        if (aMove.Count > 0 && nSumComp > 0)
        {
            hMove = Functions.getRandomHighHex(aMove);
            SetLastAction(hMove, "Advance in to CC", front, HunterActionType.Move, BehaviorType.Advance_in_to_CC);
            if (bDebugFront)
                Debug.Log(m_sLastAction);

            return hMove;
        }
        return hMove;
    }

    #endregion

    #region Victory Location
    #region  Victory Hex
    /// <summary>
    /// Looks for a reachable vehicle position in another hex that holds an enemy VPL.
    /// </summary>
    public Hex v_GetHex_CaptureVP(Front front, ref RoLoc TargetRoloc, ref Types.ActionType _MoveAction)
    {
        Hex hMove = null;
        TargetRoloc = null;
        List<RoLoc> aMove = new List<RoLoc>();
        float nSumComp = 0;

        if (bRolocsLowerThan5())
        {
            return null;
        }

        // Each RoLoc's score starts at 0, so positions not in an enemy-VPL hex keep a score of 0.
        foreach (RoLoc r in aReachableRoLocs)
        {
            r.nCompare = 0;
            Hex hCheck = r.Hex;
            if (hCheck.bHasEnemyVictoryPointLocation(m_Fraction))
            {
                if (hCheck != actualCounterHex)
                {
                    // The score is the VPL's victory points; a position in the front's preferred
                    // direction adds 1000.
                    r.nCompare += hCheck.VictoryLocation.nVictoryPoints;
                    nSumComp += r.nCompare;

                    bRoLoc_PlusInEnemyDirection(front, r);

                    aMove.Add(r);
                }
            }
        }

        if (aMove.Count > 0 && nSumComp > 0)
        {
            TargetRoloc = Functions.getRandomHighRoloc(aMove);
            hMove = TargetRoloc.Hex;
            // Vehicles stop at the target and keep their current hatch state for the move type.
            _MoveAction = GetMoveActionType(bHatchIsOpen, true, false);
            bool bmain = TargetRoloc.bIsMainDirection;
            SetLastAction(hMove, "Capture VP", front, HunterActionType.Move, BehaviorType.Vehicle_Capture_VP);
            if (bDebugFront)
                Debug.Log(m_sLastAction);
            return hMove;
        }
        else
        {
            return hMove;
        }
    }

    /// <summary>
    /// MG point-blank positions in facing, only for non-defending fronts.
    /// </summary>
    public Hex v_GetHex_CanFireAtEnemyInfantryPointBlank(Front front, ref RoLoc TargetRoloc, ref Types.ActionType _MoveAction)
    {
        Hex hMove = null;
        TargetRoloc = null;
        List<RoLoc> aMove = new List<RoLoc>();
        float nSumComp = 0;

        // Defending fronts never use this search.
        if (front.bIsDefending)
            return null;

        if (bRolocsLowerThan5())
        {
            return null;
        }

        foreach (RoLoc r in aReachableRoLocs_ToStop_FireMG_PointBlank_inVCA)
        {
            if (r.Hex.Sector != null)
            {
                if (r.Hex != actualCounterHex)
                {
                    // A position qualifies only in a hinterland sector and when no adjacent enemy
                    // infantry can start close combat.
                    if (r.Hex.Sector.bIsHinterland)
                    {
                        if (r.Hex.bAllAdjacentEnemyInfantryCanNotCC(m_Fraction))
                        {
                            // Score 3000, plus 1000 when an attacking, draw-fire or
                            // prepare-attacking front can see a VPL from there.
                            r.nCompare = 3000;

                            if (front.bIsAttacking || front.bIsDrawFire || front.bIsPrepareAttacking)
                            {
                                if (r.Hex.bCanSeeVictoryPointLocation)
                                    r.nCompare += 1000;
                            }
                            nSumComp += r.nCompare;
                            aMove.Add(r);
                        }
                    }
                }
            }
            else
            { 
                if(world.bIsMe)
                    Debug.LogWarning(r.sName + " Sector is Null in v_GetHex_CanFireAtEnemyInfantryPointBlank ");
            }
        }


        if (front.bIsAttacking || front.bIsPrepareAttacking)
        {
            if (aMove.Count == 0 && nSumComp > 0)
            {
                foreach (RoLoc r in aReachableRoLocs_ToStop_FireMG_PointBlank)
                {
                    if (r.Hex.bAllAdjacentEnemyInfantryCanNotCC(m_Fraction) && !aMove.Contains(r))
                    {
                        r.nCompare = 2000;
                        if (r.Hex.bCanSeeVictoryPointLocation)
                            r.nCompare += 1000;

                        nSumComp += r.nCompare;
                        aMove.Add(r);
                        bRoLoc_PlusInEnemyDirection(front, r);
                    }
                }
            }
        }

        if (aMove.Count > 0 && nSumComp > 0)
        {
            TargetRoloc = Functions.getRandomHighRoloc(aMove);
            hMove = TargetRoloc.Hex;
            _MoveAction = GetMoveActionType(bHatchIsOpen, true, false);
            bool bmain = TargetRoloc.bIsMainDirection;
            SetLastAction(hMove, "Can PointBlank Fire At Infantry", front, HunterActionType.Move, BehaviorType.Vehicle_Can_PointBlank_Fire_At_Infantry);
            if (bDebugFront)
                Debug.Log(m_sLastAction);

            return hMove;
        }
        else
        {
            return hMove;
        }

    }

    /// <summary>
    /// Same as the point-blank search, but for positions whose facing covers enemies at two hexes.
    /// </summary>
    public Hex v_GetHex_CanFireAtEnemyInfantryTwoHexRange(Front front, ref RoLoc TargetRoloc, ref Types.ActionType _MoveAction)
    {
        Hex hMove = null;
        TargetRoloc = null;
        List<RoLoc> aMove = new List<RoLoc>();
        float nSumComp = 0;

        if (front.bIsDefending)
            return null;

        if (bRolocsLowerThan5())
        {
            return null;
        }

        // Positions whose hex has no sector are skipped with a warning.
        foreach (RoLoc r in aReachableRoLocs_ToStop_FireMG_TwoHexRange_inVCA)
        {
            if (r.Hex.Sector != null)
            {
                if (r.Hex != actualCounterHex)
                {
                    if (r.Hex.Sector.bIsHinterland)
                    {
                        if (r.Hex.bAllAdjacentEnemyInfantryCanNotCC(m_Fraction))
                        {
                            r.nCompare = 3000;

                            if (front.bIsAttacking || front.bIsDrawFire || front.bIsPrepareAttacking)
                            {
                                if (r.Hex.bCanSeeVictoryPointLocation)
                                    r.nCompare += 1000;
                            }

                            nSumComp += r.nCompare;
                            aMove.Add(r);
                        }
                    }
                }
            }
            else
            {
                if (world.bIsMe)
                    Debug.LogWarning(r.sName + " Sector is Null in v_GetHex_CanFireAtEnemyInfantryTwoHexRange ");
            }
        }

        if (aMove.Count == 0 && nSumComp > 0)
        {
            if (front.bIsAttacking || front.bIsPrepareAttacking)
            {
                if (aMove.Count == 0 && nSumComp > 0)
                {
                    foreach (RoLoc r in aReachableRoLocs_ToStop_FireMG_TwoHexRange_inVCA)
                    {
                        if (r.Hex.bAllAdjacentEnemyInfantryCanNotCC(m_Fraction) && !aMove.Contains(r))
                        {
                            r.nCompare = 2000;

                            if (front.bIsAttacking || front.bIsDrawFire || front.bIsPrepareAttacking)
                            {
                                if (r.Hex.bCanSeeVictoryPointLocation)
                                    r.nCompare += 1000;
                            }

                            nSumComp += r.nCompare;
                            aMove.Add(r);
                            bRoLoc_PlusInEnemyDirection(front, r);
                        }
                    }
                }
            }
        }

        if (aMove.Count > 0 && nSumComp > 0)
        {
            TargetRoloc = Functions.getRandomHighRoloc(aMove);
            hMove = TargetRoloc.Hex;
            _MoveAction = GetMoveActionType(bHatchIsOpen, true, false);
            bool bmain = TargetRoloc.bIsMainDirection;
            SetLastAction(hMove, "Can Fire At Infantry two Hex Range", front, HunterActionType.Move, BehaviorType.Vehicle_Can_Fire_At_Infantry_two_Hex_Range);
            if (bDebugFront)
                Debug.Log(m_sLastAction);
            return hMove;
        }
        else
        {
            return hMove;
        }

    }

    /// <summary>
    /// MG positions in facing where no adjacent enemy infantry can start close combat.
    /// </summary>
    public Hex v_GetHex_CanFireAtEnemyInfantry(Front front, ref RoLoc TargetRoloc, ref Types.ActionType _MoveAction)
    {
        Hex hMove = null;
        TargetRoloc = null;
        List<RoLoc> aMove = new List<RoLoc>();
        float nSumComp = 0;

        if (bRolocsLowerThan5())
        {
            return null;
        }

        foreach (RoLoc r in aReachableRoLocs_ToStop_FireMG_inVCA)
        {
            Hex hCheck = r.Hex;
            if (r.Hex != actualCounterHex && r.Hex.bAllAdjacentEnemyInfantryCanNotCC(m_Fraction))
            {
                // Offensive fronts score 1, plus 1000 when a VPL is visible; other fronts take
                // only hinterland positions at 5000.
                if (front.bIsAttacking || front.bIsDrawFire || front.bIsPrepareAttacking)
                {
                    r.nCompare = 1;
                    if (hCheck.bCanSeeVictoryPointLocation)
                        r.nCompare += 1000;

                    nSumComp += r.nCompare;
                    aMove.Add(r);
                }
                else if (r.Hex.Sector != null)
                {
                    // Non-offensive positions add to their existing score here instead of setting
                    // it.
                    if (r.Hex.Sector.bIsHinterland)
                    {
                        r.nCompare += 5000;
                        nSumComp += r.nCompare;
                        aMove.Add(r);
                    }
                }
                else
                {
                    if(world.bIsMe)
                        Debug.LogWarning(r.Hex.sName + " Sector null");
                }
                // The direction bonus is applied to every qualifying position, including ones the
                // hinterland test left out of aMove.
                bRoLoc_PlusInEnemyDirection(front, r);
            }
        }

        if (aMove.Count > 0 && nSumComp > 0)
        {
            TargetRoloc = Functions.getRandomHighRoloc(aMove);
            hMove = TargetRoloc.Hex;
            _MoveAction = GetMoveActionType(bHatchIsOpen, true, false);
            bool bmain = TargetRoloc.bIsMainDirection;
            SetLastAction(hMove, "Can Fire At Infantry", front, HunterActionType.Move, BehaviorType.Vehicle_Can_Fire_At_Infantry);
            if (bDebugFront)
                Debug.Log(m_sLastAction);
            return hMove;
        }
        else
        {
            return hMove;
        }
    }

    /// <summary>
    /// Looks for AP or HEAT positions in facing with a good chance to hit an enemy vehicle.
    /// </summary>
    public Hex v_GetHex_CanFireAtEnemyTank(Front front, ref RoLoc TargetRoloc, ref Types.ActionType _MoveAction)
    {
        if (bRolocsLowerThan5())
        {
            return null;
        }

        Hex hMove = null;
        TargetRoloc = null;
        List<RoLoc> aMove = new List<RoLoc>();
        float nSumComp = 0;
        // Vehicles carrying passengers, unarmed vehicles, and vehicles without AP or HEAT never
        // use this search.
        if (bHasLoadedPassengers)
            return null;

        if (theCounter.pTank.bUnArmed)
            return null;

        if (theCounter.pTank.bHasAP == false && theCounter.pTank.bHasHEAT == false)
        {
            return null;
        }

        // HEAT is preferred whenever the vehicle has it.
        Types.ActionType actiontype = Types.ActionType.Fire_AP;
        if (theCounter.pTank.bHasHEAT)
            actiontype = Types.ActionType.Fire_HEAT;

        string scovermod = "";
        int nResultTankHit = 0;
        Counter tmpAP_APHEGun = null;
       

        foreach (RoLoc r in aReachableRoLocs_ToStop_Fire_AP_inVCA)
        {
            if (r.Hex != actualCounterHex)
            {
                r.nCompare = 0;
                float fHitMax = 0;
                // For each visible enemy vehicle hex other than the position itself, the best
                // to-hit value from that position is kept.
                foreach (LOStoHex l in r.Hex.aLOStoHex)
                {
                    if (l.m_LOSHex.bHasEnemyVehicle(m_Fraction))
                    {
                        if (l.m_LOSHex != r.Hex)
                        {
                            FireAttackDescription f = world.THETable.Desc_MainGun_VehicleAPHEToHit(
                                                        l.m_LOSHex,
                                                        null,
                                                        VehicleDirection.undefined,
                                                        l.nRange,
                                                        theCounter,
                                                        r.Hex,
                                                        actiontype,
                                                        ref nResultTankHit,
                                                        ref scovermod,
                                                        false,
                                                        ref tmpAP_APHEGun,
                                                        true
                                                        );
                            if (f.fPercent > 0 && fHitMax < f.fPercent)
                                fHitMax = f.fPercent;
                        }
                    }
                }
                // Only positions with a best value above 0.33 count, scoring 500 plus that value.
                // Example: best 0.5 gives 500.5; best 0.3 is rejected.
                if (fHitMax > 33 / 100f)
                {
                    if (r.Hex.bAllAdjacentEnemyInfantryCanNotCC(m_Fraction))
                    {
                        r.nCompare = 500;

                        r.nCompare += fHitMax;

                        nSumComp += r.nCompare;
                        bool bAdded = false;
                        // Offensive fronts take positions that see a VPL; otherwise, or when no
                        // VPL is visible, a hinterland sector is required.
                        if (front.bIsAttacking || front.bIsDrawFire || front.bIsPrepareAttacking)
                        {
                            if (r.Hex.bCanSeeVictoryPointLocation)
                            {
                                aMove.Add(r);
                                bAdded = true;
                            }
                        }
                        // nSumComp has already been raised, so it can be positive even when the
                        // position was not added; aMove.Count is the deciding check.
                        if (!bAdded && r.Hex.Sector != null)
                        {
                            if (r.Hex.Sector.bIsHinterland)
                                aMove.Add(r);
                        }
                    }
                }
            }
        }

        if (aMove.Count > 0 && nSumComp > 0)
        {
            TargetRoloc = Functions.getRandomHighRoloc(aMove);
            hMove = TargetRoloc.Hex;
            _MoveAction = GetMoveActionType(bHatchIsOpen, true, false);
            string sRisk = "";
            bool bmain = TargetRoloc.bIsMainDirection;
            sRisk = "R:" + TargetRoloc.Debug_fRiskPercent.ToString("F3");

            SetLastAction(hMove, "Can Fire At Tank " + sRisk, front, HunterActionType.Move, BehaviorType.Vehicle_Can_Fire_At_Tank);
            if (bDebugFront)
                Debug.Log(m_sLastAction);
            return hMove;
        }
        else
        {
            return hMove;
        }
    }

    /// <summary>
    /// Positions in other hexes from which the vehicle sees enemies, narrowed to the best and
    /// rescored by enemy tanks in gun facing.
    /// </summary>
    public Hex v_GetHex_CanSeeAtEnemys(Front front, ref RoLoc TargetRoloc, ref Types.ActionType _MoveAction)
    {
        if (bRolocsLowerThan5())
        {
            return null;
        }

        Hex hMove = null;
        TargetRoloc = null;
        List<RoLoc> aCompareMax = null;
        List<RoLoc> aMove = new List<RoLoc>();

        float nSumComp = 0;

        foreach (RoLoc r in aReachableRoLocs)
        {
            if (r.Hex != actualCounterHex)
            {
                if (r.Hex.bAllAdjacentEnemyInfantryCanNotCC(m_Fraction))
                {
                    Hex hCheck = r.Hex;
                    // Attacking fronts score 1, plus the enemy-tank count, 5000, and 1000 for
                    // hinterland, minus the range to the enemy.
                    if (front.bIsAttacking)
                    { 
                        r.nCompare = 1;
                        if (bRoLoc_PlusCanSeeAtnEnemys_Tank_CanMoveTo(r))
                        {
                            if (hCheck.bEnemy_CanSeeAt(m_Fraction))
                            {
                                if (r.Hex.Sector.bIsHinterland)
                                    r.nCompare += 1000;

                                r.nCompare += 5000;
                                r.nCompare -= hCheck.nRangeToEnemy(m_Fraction);

                                aMove.Add(r);
                            }
                        }
                    }
                    else if (r.bEnemyCanStop_On_Not_FrontalHexes(m_Fraction) == false)
                    {
                        // Other fronts take only positions where the enemy cannot stop on
                        // non-frontal hexes, in hinterland sectors.
                        if (bRoLoc_PlusCanSeeAtnEnemys_Tank_CanMoveTo(r))
                        {
                            if (hCheck.bEnemy_CanSeeAt(m_Fraction))
                            {
                                if (r.Hex.Sector.bIsHinterland)
                                {
                                    r.nCompare += 5000;
                                    r.nCompare -= hCheck.nRangeToEnemy(m_Fraction);

                                    aMove.Add(r);
                                }
                            }
                        }
                    }
                    bRoLoc_PlusInEnemyDirection(front, r);
                }
            }
        }
        if (aMove.Count > 0)
        {
            // getHighRoloc narrows the candidates to the top-scored ones before the second scoring
            // pass.
            aCompareMax = Functions.getHighRoloc(aMove);
            foreach (RoLoc r in aCompareMax)
            {
                r.nCompare = 0;
                foreach (LOStoHex l in r.Hex.aLOStoHex)
                {
                    // Case 0 is skipped; the other cases count when they lie in the gun facing of
                    // the position's direction.
                    if (l.nCase != 0)
                    {
                        if(Functions.bCaseIsInGunFaceing(r.vehicleDirection, l.nCase))
                        {
                            r.nCompare += fComparePlusCanSeeAtnEnemy_Tanks_CanMoveTo(l.m_LOSHex);
                        }
                    }
                }
                nSumComp += 1;
            }
                     

        }
        if (aCompareMax != null && aCompareMax.Count > 0 && nSumComp > 0)
        {
            TargetRoloc = Functions.getRandomHighRoloc(aCompareMax);
            hMove = TargetRoloc.Hex;
            bool bmain = TargetRoloc.bIsMainDirection;
            _MoveAction = GetMoveActionType(bHatchIsOpen, true, false);
            SetLastAction(hMove, "Can See Enemys", front, HunterActionType.Move, BehaviorType.Vehicle_Can_See_Enemies);
            if (bDebugFront)
                Debug.Log(m_sLastAction);
            return hMove;
        }
        else
        {
            return hMove;
        }

    }

    /// <summary>
    /// Stoppable positions in other hexes from which the vehicle sees enemy tanks that can move
    /// there.
    /// </summary>
    public Hex v_GetHex_CanSeeAtnEnemysCanMoveTo(Front front, ref RoLoc TargetRoloc, ref Types.ActionType _MoveAction)
    {
        if (bRolocsLowerThan5())
        {
            return null;
        }

        Hex hMove = null;
        TargetRoloc = null;
        List<RoLoc> aCompareMax = null;
        List<RoLoc> aMove = new List<RoLoc>();

        float nSumComp = 0;

        foreach (RoLoc r in aReachableRoLocs)
        {
            // Only positions where the vehicle can stop are considered.
            if (r.Hex != actualCounterHex && r.bCanStop)
            { 
                Hex hCheck = r.Hex;
                if (front.bIsAttacking)
                {
                    r.nCompare = 1;
                    if (bRoLoc_PlusCanSeeAtnEnemys_Tank_CanMoveTo(r))
                    {
                        bRoLoc_PlusInEnemyDirection(front, r);
                        aMove.Add(r);
                    }
                }
                else if (r.bEnemyHasLessThanMPs(m_Fraction, 6))
                {
                    // Non-attacking fronts also need an enemy with fewer than 6 MPs to the
                    // position, and a hinterland sector.
                    if (hCheck.Sector.bIsHinterland)
                    {
                        r.nCompare = 1;
                        if (bRoLoc_PlusCanSeeAtnEnemys_Tank_CanMoveTo(r))
                        {
                            bRoLoc_PlusInEnemyDirection(front, r);
                            aMove.Add(r);
                        }
                    }
                }
            }
        }
        if (aMove.Count > 0)
        {

            // The best positions are rescored: 1000 for hinterland plus each faced line-of-sight
            // hex's enemy-tank move-to count.
            aCompareMax = Functions.getHighRoloc(aMove);

            foreach (RoLoc r in aCompareMax)
            {
                r.nCompare = 0;
                Hex h = r.Hex;
                // nSumComp counts faced line-of-sight hexes, so a top position with none of them
                // in facing cannot be chosen.
                if(h.Sector.bIsHinterland)
                    r.nCompare += 1000;
                foreach (LOStoHex l in h.aLOStoHex)
                {
                    if (l.nCase != 0)
                    {
                        if (Functions.bCaseIsInGunFaceing(r.vehicleDirection, l.nCase))
                        {
                            r.nCompare += fComparePlusCanSeeAtnEnemy_Tanks_CanMoveTo(l.m_LOSHex);
                            nSumComp += 1;
                        }
                    }
                }
            }
            
        }
        else
        {
            return null;
        }

        if (aCompareMax != null && aCompareMax.Count > 0 && nSumComp > 0)
        {
            TargetRoloc = Functions.getRandomHighRoloc(aCompareMax);
            hMove = TargetRoloc.Hex;
            _MoveAction = GetMoveActionType(bHatchIsOpen, true, false);
            bool bmain = TargetRoloc.bIsMainDirection;
            SetLastAction(hMove, "Can See Enemys Can move to", front, HunterActionType.Move, BehaviorType.Vehicle_Can_See_Enemies_can_move_to);
            if (bDebugFront)
                Debug.Log(m_sLastAction);
            return hMove;
        }
        else
        {
            return null;
        }

    }

    #endregion

    #region Victory Hex  Unload frontal only

    /// <summary>
    /// For vehicles carrying passengers: finds a stop near the front where passengers can unload
    /// and then reach a firing position.
    /// </summary>
    public Hex v_GetHex_CloserToFront_Unload(Front front, ref RoLoc TargetRoloc, ref Types.ActionType _MoveAction)
    {
        if (bHasLoadedPassengers == false)
            return null;

        if (bRolocsLowerThan5())
        {
            return null;
        }

        List<Counter> pas = theCounter.pTank.aPassengersCounter;
        int maxLongRange = 0;
        int maxNormalRange = 0;
        // The passengers' largest long and normal ranges are used to judge the firing positions
        // next to the unload hex.
        foreach (Counter p in pas)
        {
            if (p.nLongRange > maxLongRange)
                maxLongRange = p.nLongRange;
            if (p.nNormalRange > maxNormalRange)
                maxNormalRange = p.nNormalRange;
        }
        
        Hex hMove = null;
        TargetRoloc = null;
        List<RoLoc> aMove = new List<RoLoc>();
        List<RoLoc> aMove2 = new List<RoLoc>();
        List<RoLoc> aMove3 = new List<RoLoc>();
        float nSumComp = 0;
        int nComp = 0;
        bool bDebug = bDebugFront;
        int re1 = 0;
        foreach (RoLoc r in aReachableRoLocs)
        {
            r.nCompare = 0;
            Hex hCheck = r.Hex;

            if (r.bCanStop)
            {
                // Only stoppable positions where the counter can move, stop and unload with the
                // position's MPs are kept.
                if (theCounter.bCanMoveStopAndUnload(hCheck, r.m_MPs, ref re1))
                {
                    aMove2.Add(r);
                }
            }
        }
        // Kept hexes need an RFP MP value of at least nmaxInfRange (140) and a front or
        // front-adjacent sector; that value becomes their score.
        int nmaxInfRange = 140;
        if (aMove2.Count > 0)
        {
            foreach (RoLoc r in aMove2)
            {
                Hex hCheck = r.Hex;
                nComp = hCheck.nGetClosestRFP_MPs_Infantry();
                if (nComp >= nmaxInfRange)
                {
                    if (hCheck.Sector.bIsFront || hCheck.Sector.bIsAdjacentToFront)
                    {
                        r.nCompare = nComp;
                        aMove.Add(r);
                    }
                }
            }
        }
        if (aMove.Count > 0)
        {
            foreach (RoLoc r in aMove)
            {
                Hex hCheck = r.Hex;
                // Hexes the enemy cannot see are rescored by their best adjacent firing position:
                // 100 at long range, 200 at normal range, plus cover; the minimum is 10.
                if (!hCheck.bEnemy_CanSeeAt(m_Fraction))
                {
                    float f = 10f;
                    float n2 = 0;
                    foreach (Hex h in hCheck.getAdjacentMovableHex())
                    {
                        n2 = 0;
                        if (h.bCanSeeEnemyFromAtRange(m_Fraction, maxLongRange))
                        {
                            if (!h.bEnemyFFMO(m_Fraction))
                            {
                                if (h.bNoCover == false)
                                {

                                    n2 = 100 + fPlusCanSeeAtnEnemys_InfantryCanMoveTo(h);
                                    if (h.bCanSeeEnemyFromAtRange(m_Fraction, maxNormalRange))
                                    {
                                        n2 = 200 + fPlusCanSeeAtnEnemys_InfantryCanMoveTo(h);
                                    }

                                    if (h.bAllEnemy_CanSee_ViaWallHedgeBocage(m_Fraction))
                                        n2 += 10;
                                    if (h.bWoodsOrBuildingOrTrenchOrScrub)
                                        n2 += 10;
                                }
                            }
                        }
                        // Example: neighbours worth 0, 110 and 220 give a score of 220.
                        if (n2 > f)
                            f = n2;
                    }
                    r.nCompare = f;
                    aMove3.Add(r);
                    nSumComp += 1;
                }
            }
        }
        // When every unload hex is seen by the enemy, the front-sector list is used as it stands.
        if (aMove3.Count == 0 && nSumComp == 0)
        {
            foreach (RoLoc r in aMove)
            {
                aMove3.Add(r);
                nSumComp += 1;
            }
        }
        if (aMove3.Count > 0 && nSumComp > 0)
        {
            TargetRoloc = Functions.getRandomHighRoloc(aMove3);
            hMove = TargetRoloc.Hex;
            // The move type both stops and unloads.
            _MoveAction = GetMoveActionType(bHatchIsOpen, true, true);
            SetLastAction(hMove, "Closer To Front to unload", front, HunterActionType.Move, BehaviorType.Vehicle_Closer_To_Front_to_unload);
            if (bDebugFront)
                Debug.Log(m_sLastAction);
            return hMove;
        }
        else
        {
            return hMove;
        }
    }

    /// <summary>
    /// Unarmed vehicles without passengers withdraw to a hinterland hex without road that cannot
    /// see enemies within 24 hexes.
    /// </summary>
    public Hex v_GetHex_UnarmedAwayFromFront(Front front, ref RoLoc TargetRoloc, ref Types.ActionType _MoveAction)
    {
        if (bHasLoadedPassengers)
            return null;

        if (theCounter.pTank.bUnArmed == false)
            return null;

        if (bRolocsLowerThan5())
        {
            return null;
        }

        // A vehicle already in such a hex with an RFP value of 100 or more stays, returning its
        // own hex with no RoLoc and no move type.
        if (100 <= actualCounterHex.nGetClosestRFP_MPs_Tank())
        { 
            if(actualCounterHex.Sector.bIsHinterland)
            {
                if (actualCounterHex.bHasRoad == false)
                {
                    if (false == actualCounterHex.bCanSeeEnemyFromAtRange(m_Fraction, 24))
                    {
                        if (bDebugFront)
                            Debug.Log(sName + "Stay v_UnarmedAwayFromFront  " + front.sFrontType + " " + sDebugName + System.Environment.NewLine);

                        TargetRoloc = null;
                        return actualCounterHex;
                    }
                }
            }
        }

        Hex hMove = null;
        TargetRoloc = null;
        List<RoLoc> aMove = new List<RoLoc>();
        float nSumComp = 0;
        int MpSpreadBy = 0;

        bool bDebug = bDebugFront;

        // Positions need an RFP value of at least 1.
        int n2RFP = 1;

        foreach (RoLoc r in aReachableRoLocs)
        {
            r.nCompare = 0;
            Hex hCheck = r.Hex;
            MpSpreadBy = hCheck.nGetClosestRFP_MPs_Tank();
            if (n2RFP <= MpSpreadBy)
            {
                if (hCheck.Sector.bIsHinterland)
                {
                    if (hCheck.bHasRoad == false)
                    {
                        if (false == hCheck.bCanSeeEnemyFromAtRange(m_Fraction, 24))
                        {
                            // The score is 10000 minus the RFP value, so lower values rank higher.
                            // Example: 30 gives 9970, or 10970 with the direction bonus.
                            r.nCompare = 10000 - MpSpreadBy;
                            bRoLoc_PlusInEnemyDirection(front, r);
                            aMove.Add(r);
                            nSumComp += 1;
                        }
                    }
                }
            }
        }

        if (aMove.Count > 0 && nSumComp > 0)
        {
            TargetRoloc = Functions.getRandomHighRoloc(aMove);
            hMove = TargetRoloc.Hex;
            _MoveAction = GetMoveActionType(bHatchIsOpen, true, false);
            SetLastAction(hMove, "Unarmed away from Front", front, HunterActionType.Move, BehaviorType.Vehicle_Unarmed_away_from_Front);
            if (bDebugFront)
                Debug.Log(m_sLastAction);
            return hMove;
        }
        else
        {
            return hMove;
        }
    }

    /// <summary>
    /// Moves a vehicle not yet on or next to the front closer to it.
    /// </summary>
    public Hex v_GetHex_CloserToFront_NotOnFront(Front front, ref RoLoc TargetRoloc, ref Types.ActionType _MoveAction)
    {
        if (bRolocsLowerThan5())
        {
            return null;
        }

        // Vehicles already on or next to the front skip this search.
        if (actualCounterHex.Sector.bIsFront || actualCounterHex.Sector.bIsAdjacentToFront)
            return null;

        Hex hMove = null;
        TargetRoloc = null;
        List<RoLoc> aMove = new List<RoLoc>();
        List<RoLoc> aMove2 = new List<RoLoc>();
        float nSumComp = 0;
        int nMPs = 0;
        bool bDebug = bDebugFront;
        int n2RFP = 1;
        foreach (RoLoc r in aReachableRoLocs)
        {
            r.nCompare = 0;
            Hex hCheck = r.Hex;
            if (hCheck != actualCounterHex)
            {
                nMPs = hCheck.nGetClosestRFP_MPs_Tank();
                if (n2RFP <= nMPs)
                {
                    // Score: 100 per RFP movement point, plus 1,000,000 on the front or 100,000 in
                    // the hinterland. Example: a hinterland hex with 5 MPs gives 500 + 100,000 =
                    // 100,500.
                    r.nCompare = nMPs * 100;

                    if (front.bIsAttacking)
                    {
                        if (r.Hex.Sector.bIsFront)
                            r.nCompare += 1000000;
                        else if (r.Hex.Sector.bIsHinterland)
                            r.nCompare += 100000;
                    }
                    else
                    {
                        if (r.Hex.Sector.bIsFront)
                            r.nCompare += 1000000;
                        else if (r.Hex.Sector.bIsHinterland)
                            r.nCompare += 100000;
                    }
                    
                    
                    // Front and front-adjacent positions are always added; others only when they
                    // lie in the move direction, which adds 10 per MP.
                    if (hCheck.Sector.bIsFront || hCheck.Sector.bIsAdjacentToFront)
                    {
                        bRoLoc_PlusInEnemyDirection(front, r);

                        aMove.Add(r);
                        nSumComp += 1;
                    }
                    else if (bRoLoc_PlusInDirection_ClosestRFP_MPs_Tank(r))
                    {
                        // The enemy-direction bonus is added on top of the move-direction bonus.
                        bRoLoc_PlusInEnemyDirection(front, r);

                        aMove.Add(r);
                        nSumComp += 1;
                    }
                }
            }
        }

        if (aMove.Count > 0 && nSumComp > 0)
        {
            TargetRoloc = Functions.getRandomHighRoloc(aMove);
            hMove = TargetRoloc.Hex;
            // The vehicle stops when the target lies on, next to or beyond the front, or in Allamo
            // sectors; in plain hinterland it keeps moving without stopping.
            if (hMove.Sector.bIsFront || hMove.Sector.bIsAdjacentToFront || hMove.Sector.bIsAllamoOrBorderAllamo || false == hMove.Sector.bIsHinterland)
            {
                _MoveAction = GetMoveActionType(bHatchIsOpen, true, false);
            }
            else
                
                _MoveAction = GetMoveActionType(bHatchIsOpen, false, false);

            bool bmain = TargetRoloc.bIsMainDirection;
            SetLastAction(hMove, "Closer To Front not on Front", front, HunterActionType.Move, BehaviorType.Vehicle_Closer_To_Front_not_on_Front);
            
            if (bDebugFront)
                Debug.Log(m_sLastAction);
            return hMove;
        }
        else
        {
            return hMove;
        }
    }

    /// <summary>
    /// The same search without the front-position precondition, so vehicles already at the front
    /// can use it too.
    /// </summary>
    public Hex v_GetHex_CloserToFront(Front front, ref RoLoc TargetRoloc, ref Types.ActionType _MoveAction)
    {
        if (bRolocsLowerThan5())
        {
            return null;
        }

        Hex hMove = null;
        TargetRoloc = null;
        List<RoLoc> aMove2 = new List<RoLoc>();
        List<RoLoc> aMove = new List<RoLoc>();
        float nSumComp = 0;
        int nMPs = 0;
        bool bDebug = bDebugFront;
        int n2RFP = 1;
        foreach (RoLoc r in aReachableRoLocs)
        {
            r.nCompare = 0;
            Hex hCheck = r.Hex;
            nMPs = hCheck.nGetClosestRFP_MPs_Tank();
            if (n2RFP <= nMPs)
            {
                if (hCheck != actualCounterHex)
                {
                    r.nCompare = nMPs * 100;

                    if (front.bIsAttacking)
                    {
                        if (r.Hex.Sector.bIsFront)
                            r.nCompare += 1000000;
                        else if (r.Hex.Sector.bIsHinterland)
                            r.nCompare += 100000;
                    }
                    else
                    {
                        if (r.Hex.Sector.bIsFront)
                            r.nCompare += 1000000;
                        else if (r.Hex.Sector.bIsHinterland)
                            r.nCompare += 100000;
                    }
                    
                    if (hCheck.Sector.bIsFront || hCheck.Sector.bIsAdjacentToFront)
                    {
                        bRoLoc_PlusInEnemyDirection(front, r);

                        aMove.Add(r);
                        nSumComp += 1;
                    }
                    else if (bRoLoc_PlusInDirection_ClosestRFP_MPs_Tank(r))
                    {
                        bRoLoc_PlusInEnemyDirection(front, r);

                        aMove.Add(r);
                        nSumComp += 1;
                    }
                }
            }
        }

        if (aMove.Count > 0 && nSumComp > 0)
        {
            TargetRoloc = Functions.getRandomHighRoloc(aMove);
            hMove = TargetRoloc.Hex;
            if (hMove.Sector.bIsFront || hMove.Sector.bIsAdjacentToFront || hMove.Sector.bIsAllamoOrBorderAllamo || false == hMove.Sector.bIsHinterland)
            {
                _MoveAction = GetMoveActionType(bHatchIsOpen, true, false);
            }
            else
                _MoveAction = GetMoveActionType(bHatchIsOpen, false, false);

            bool bmain = TargetRoloc.bIsMainDirection;
            SetLastAction(hMove, "Closer To Front", front, HunterActionType.Move, BehaviorType.Closer_to_Front);
            if (bDebugFront)
                Debug.Log(m_sLastAction);
            return hMove;
        }
        else
        {
            return hMove;
        }
    }


    /// <summary>
    /// Moves a vehicle that is neither on nor next to the front toward an own VPL.
    /// </summary>
    public Hex v_GetHex_Backup_to_VPL(Front front, ref RoLoc TargetRoloc, ref Types.ActionType _MoveAction)
    {
        if (bRolocsLowerThan5())
        {
            return null;
        }

        // Vehicles on or next to the front skip this search.
        if (actualCounterHex.Sector.bIsFront)
            return null;

        if (actualCounterHex.Sector.bIsAdjacentToFront)
            return null;

        Hex hMove = null;
        TargetRoloc = null;
        List<RoLoc> aMove2 = new List<RoLoc>();
        List<RoLoc> aMove = new List<RoLoc>();
        float nSumComp = 0;
        int nMPs = 0;
        bool bDebug = bDebugFront;
        int n2RFP = 1;
        foreach (RoLoc r in aReachableRoLocs)
        {
            r.nCompare = 0;
            Hex hCheck = r.Hex;
            // Positions need an own-VPL MP value of at least 1.
            nMPs = hCheck.nGetClosest_Own_VPL_MPs_Tank(m_Fraction);
            if (n2RFP <= nMPs)
            {
                // The score is that MP value, plus 10000 in the hinterland.
                r.nCompare = nMPs;
                if (hCheck.Sector.bIsHinterland)
                    r.nCompare += 10000;

                bRoLoc_PlusInEnemyDirection(front, r);

                aMove.Add(r);
                nSumComp += 1;
            }
        }

        if (aMove.Count > 0 && nSumComp > 0)
        {
            TargetRoloc = Functions.getRandomHighRoloc(aMove);
            hMove = TargetRoloc.Hex;
            if (hMove.Sector.bIsFront || hMove.Sector.bIsAdjacentToFront || hMove.Sector.bIsAllamoOrBorderAllamo || false == hMove.Sector.bIsHinterland)
            {
                _MoveAction = GetMoveActionType(bHatchIsOpen, true, false);
            }
            else
                _MoveAction = GetMoveActionType(bHatchIsOpen, false, false);
            bool bmain = TargetRoloc.bIsMainDirection;

            SetLastAction(hMove, "Backup To VPL", front, HunterActionType.Move, BehaviorType.Vehicle_Backup_To_VPL);
            if (bDebugFront)
                Debug.Log(m_sLastAction);

            return hMove;
        }
        else
        {
            return hMove;
        }
    }

    #endregion
    #endregion
    #endregion

    #region Loaded Non-Action
    /// <summary>
    /// For infantry outside the rout phase, this calls DebugActives on the world's active counter;
    /// nothing else happens.
    /// </summary>
    public void InfantryReachTarget()
    {
        if (theCounter.bIsInfantry)
        {
            if (theCounter.world.Phase != Phase.RoutPhase)
                theCounter.world.activeCounter.DebugActives();
        }
    }

    #endregion

    #region handle Hatch

    /// <summary>
    /// Sets the hatch once per phase for counters that have one.
    /// </summary>
    public void HandleHatch()
    {
        if (theCounter.bHasHatch)
        {
            // bHandled_Hatch_This_Phase keeps this to one hatch decision per phase.
            if (theCounter.bHandled_Hatch_This_Phase == false)
            {
                // One-man turrets without CMG_BU_NA close the hatch; CMG_BU_NA vehicles open it;
                // open-topped vehicles open it. Each case returns, so the risk rule below does not
                // apply to them.
                if (theCounter.bOneManTurret && theCounter.pTank.vehicleValuesInput.CMG_BU_NA == false)
                {
                    if (bHatchIsOpen)
                    {
                        theCounter.HandleLastVehicleHatch();
                        CloseHatch();
                    }
                    return;
                }
                else if (theCounter.pTank.vehicleValuesInput.CMG_BU_NA)
                {
                    // HandleLastVehicleHatch is called before each change.
                    if (!bHatchIsOpen)
                    {
                        theCounter.HandleLastVehicleHatch();
                        OpenHatch();
                    }
                    return;
                }
                else if (theCounter.bOpenTopped)
                {
                    // Open-topped vehicles keep the hatch open whatever the risk.
                    if (!bHatchIsOpen)
                    {
                        theCounter.HandleLastVehicleHatch();
                        OpenHatch();
                    }
                    return;
                }

                // Other vehicles follow hex risk: an open hatch closes at 0.25 or more, a closed
                // hatch opens at 0.25 or less. Example: at exactly 0.25 an open hatch closes and a
                // closed one opens, so the result depends on the current state.
                if (bHatchIsOpen)
                {
                    if (actualCounterHex.fRiskPercent(m_Fraction) >= 0.25f)
                    {
                        theCounter.HandleLastVehicleHatch();
                        CloseHatch();
                    }
                }
                else
                {
                    if (actualCounterHex.fRiskPercent(m_Fraction) <= 0.25f)
                    {
                        theCounter.HandleLastVehicleHatch();
                        OpenHatch();
                    }
                }
            }
        }
    }
    #endregion

    #region Tactic_Restrict

    /// <summary>
    /// Filters candidate hexes for the i_ searches; false means the hex may not be chosen.
    /// </summary>
    private bool RestrictByTactic(Hex h, Front front)
    {
        // The current hex is excluded, except on AllamoDefense fronts.
        if (h == actualCounterHex && front.FrontType != FrontType.AllamoDefense)
            return false;

        // A hidden-in-place hunter never moves.
        if (bHIP)
            return false;

        // Hexes with friendly hidden-in-place units are excluded.
        if (h.bFriendlyHIP(m_Fraction))
            return false;

        // On ocean maps, hexes lower than the current one are excluded.
        if (front.bIsOceanMap)
        {
            if (h.bIsLowerElevation(actualCounterHex))
                return false;
        }

        // A hunter that started in the Allamo stays within the Allamo or its border.
        if (bStartScenarioInAllamo)
        {
            if (h.Sector.bIsAllamoOrBorderAllamo == false)
                return false;
        }
        // A hunter behind the bridge stays behind it.
        if (actualCounterHex.Sector.bBehindTheBridge)
        {
            if (h.Sector.bBehindTheBridge == false)
            {
                return false;
            }
        }
        
        return true;
    }
    #endregion

    #region Compare
    /// <summary>
    /// True when the hex is in the walk list, which gives the 1,000,000 walking bonus in the
    /// searches.
    /// </summary>
    private bool bCanWalk(Hex h)
    {
        return aReachableWalk.Contains(h);
    }

    /// <summary>
    /// Kept just below 1, so the tie-breaker for a count of 1 is a tiny positive amount rather than
    /// zero.
    /// </summary>
    private const float fMaxCompare = .9999999f;
    /// <summary>
    /// Returns 1 - fMaxCompare / n for a positive count n, else 0. Example: n = 2 gives about 0.5,
    /// n = 4 about 0.75; the value stays below 1.
    /// </summary>
    public static float fPlusCanSeeAtnEnemys_InfantryCanMoveTo(Hex h)
    {
        if (h.nCanSeeAt_nEnemy_InfantryCanMoveTo > 0)
        {
            return 1 - fMaxCompare / h.nCanSeeAt_nEnemy_InfantryCanMoveTo;
        }
        return 0;
    }
    /// <summary>
    /// Adds the same fraction to an already positive score and reports whether it did; scores of
    /// zero are not raised.
    /// </summary>
    public static bool bCanSeeAtnEnemy_Infantry_CanMoveTo(Hex h)
    {
        if (h.nCompare > 0 && h.nCanSeeAt_nEnemy_InfantryCanMoveTo > 0)
        {
            h.nCompare += 1 - fMaxCompare / h.nCanSeeAt_nEnemy_InfantryCanMoveTo;
            return true;
        }
        return false;
    }

    /// <summary>
    /// RoLoc version: adds the whole enemy-tank count to a positive score.
    /// </summary>
    public static bool bRoLoc_PlusCanSeeAtnEnemys_Tank_CanMoveTo(RoLoc r)
    {
        if (r.nCompare > 0 && r.Hex.nCanSeeAt_nEnemy_TankCan_SeeAt_MoveTo > 0)
        {
            r.nCompare += r.Hex.nCanSeeAt_nEnemy_TankCan_SeeAt_MoveTo;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Adds 1000 when the RoLoc's ring node ranks its direction; the Front argument is not read.
    /// </summary>
    public static bool bRoLoc_PlusInEnemyDirection(Front f, RoLoc r)
    {
        if (r.ringNode.bGetDirectionRanking(r))
        {
               r.nCompare += 1000;
               return true;
        }
        return false;
    }
    /// <summary>
    /// Adds 10 per MP reported by bIsInMoveDirection when the position lies in the move direction.
    /// </summary>
    public static bool bRoLoc_PlusInDirection_ClosestRFP_MPs_Tank(RoLoc r)
    {
        int nMP = 0;
        if (r.bIsInMoveDirection(ref nMP))
        {
            r.nCompare += 10 * nMP;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns the hex's enemy tank move-to count as a float for direction weights.
    /// </summary>
    public static float fComparePlusCanSeeAtnEnemy_Tanks_CanMoveTo(Hex h)
    {
        return h.nCanSeeAt_nEnemy_TankCan_MoveTo;
    }
    #endregion

    #region Helper--------------------------------------------------

    public bool bRolocsLowerThan5()
    {
        return false;
    }
    /// <summary>
    /// True when no reachable hex holds another friendly leader, or when the reachable hexes hold 2
    /// or fewer friendly MMCs in total.
    /// </summary>
    public bool bNoOtherLeaders()
    {
        int nLeaders = 0;
        int nMMCs = 0;
        foreach (Hex h in aReachable)
        {
            if (h.bHasFriendlyLeader(m_Fraction, theCounter))
                nLeaders++;

            nMMCs += h.nMMCs(m_Fraction);
        }
        if (nLeaders == 0 || nMMCs <= 2)
            return true;

        return false;
    }

    /// <summary>
    /// Maps hatch state, stop and unload to a vehicle move type. Unloading without stopping has no
    /// type: the result stays undefinded and a warning is logged.
    /// </summary>
    private Types.ActionType GetMoveActionType(bool bOpenHatch, bool bStop, bool bUnload)
    {
        bool bRiders = bHasLoadedRiders;

        ActionType at = ActionType.undefinded;
        // With riders loaded, the withRiders variants are used.
        if (bRiders)
        {
            if (bOpenHatch)
            {
                if (bUnload)
                {
                    if (bStop)
                        at = ActionType.MoveStopUnload_OpenHatch_withRiders;
                    else
                    {
                        if (world.bIsMe)
                            Debug.LogWarning("unload without stop");
                    }
                }
                else
                {
                    if (bStop)
                        at = ActionType.MoveVehicleAndStop_OpenHatch_withRiders;
                    else
                        at = ActionType.MoveVehicle_OpenHatch_withRiders;
                }
            }
            else
            {
                if (bUnload)
                {
                    if (bStop)
                        at = ActionType.MoveStopUnload_withRiders;
                    else
                    {
                        if (world.bIsMe)
                            Debug.LogWarning("unload without stop");
                    }
                }
                else
                {
                    if (bStop)
                        at = ActionType.MoveVehicleAndStop_withRiders;
                    else
                        at = ActionType.MoveVehicle_withRiders;
                }
            }
        }
        else
        {
            if (bOpenHatch)
            {
                if (bUnload)
                {
                    if (bStop)
                        at = ActionType.MoveStopUnload_OpenHatch;
                    else
                    {
                        if (world.bIsMe)
                            Debug.LogWarning("unload without stop");
                    }
                }
                else
                {
                    if (bStop)
                        at = ActionType.MoveVehicleAndStop_OpenHatch;
                    else
                        at = ActionType.MoveVehicle_OpenHatch;
                }
            }
            else
            {
                if (bUnload)
                {
                    if (bStop)
                        at = ActionType.MoveStopUnload;
                    else
                    {
                        if (world.bIsMe)
                            Debug.LogWarning("unload without stop");
                    }
                }
                else
                {
                    if (bStop)
                        at = ActionType.MoveVehicleAndStop;
                    else
                        at = ActionType.MoveVehicle;
                }
            }
        }
        return at;
    }
    #endregion
}
