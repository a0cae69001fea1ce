/*
 * Runs the computer player's turn: it prepares fronts, clusters and battles for both sides, then
 * acts frame by frame by choosing a front and carrying out one move, attack or rotation at a time
 * through the world's active counter set. Preparation is a four-step state machine in
 * handelFrontManagers, gated by the bWorkStep flags. init drives it to completion in one call,
 * while StartService resets it so that Aktion advances it one step per frame. Analyse_Fronts
 * decides the next action and Aktion executes it on a later frame, throttled by three countdown
 * timers. When no undone front remains, Aktion calls EndService until the phase advances;
 * CheckForDefeatOrResign separately judges whether the AI has lost or gives up.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class SilentService
{
    /// <summary>
    /// Realtime reading taken by StartTimer; StopTimer subtracts it to log an elapsed duration.
    /// </summary>
    private float fTimeStart;
    public bool bDebugAnalyse;
    private bool bDebugAktion;

    /// <summary>
    /// Action flags set by Analyse_Fronts and consumed by Aktion on a later frame. Aktion tests
    /// them in the order move, attack, rotate and carries out only the first one that is set.
    /// </summary>
    private bool bAttackAction;
    private bool bMoveAction;
    private bool bRotateAction;

    /// <summary>
    /// Rings over the strategic hex field, built in init with an infantry usage type and a vehicle
    /// usage type.
    /// </summary>
    public Ring theInfantryRing;
    public Ring theVehicleRing;

    /// <summary>
    /// Cached in the constructor from world.activeCounter; every path, move, fire and turret
    /// rotation goes through this set and its LeadCounter.
    /// </summary>
    private ActivCounterSet ActivCounter;
    private Front aActuallFront;

    /// <summary>
    /// One manager for the CPU side and one for the human side. Each builds its clusters against
    /// the other's manager in handelFrontManagers.
    /// </summary>
    public FrontManager FrontManager;
    private FrontManager EnemyFrontManager;
    private MapStrategic MapStrategic;
    public SectorManager SectorManager;
    private Types.Fraction m_Fraction;

    private List<VictoryLocation> aVictoryLocation;
    private AICam AICam;
    private World world;
    private gamePlayer CPU_GamePlayer;
    /// <summary>
    /// Targets filled by the active front's Decide methods in Analyse_Fronts and read by Aktion
    /// when it executes the chosen action.
    /// </summary>
    private Hex ToAttackHex;
    private Types.ActionType AttacAction;
    private Types.ActionType MoveAction;
    private Hex ToMoveHex;
    private Types.VehicleDirection ToRotateDirection;
    /// <summary>
    /// Set by ActivateFront once no undone front is left. From then on ActivateFront returns
    /// immediately, and Aktion waits for movement to stop before calling EndService.
    /// </summary>
    private bool bServiceEndedAction;
    /// <summary>
    /// Seconds reloaded into fWaitTime and fWaitTimeAnalyse, so consecutive AI decisions are spaced
    /// apart.
    /// </summary>
    private const float fConstTimeToWait = 0.12f;

    /// <summary>
    /// Preparation progress for handelFrontManagers. Each flag is set only after its step finishes,
    /// and Aktion does nothing else until bWorkStep_4 is true.
    /// </summary>
    private bool bWorkStep_1;
    private bool bWorkStep_2;
    private bool bWorkStep_3;
    private bool bWorkStep_4;
    /// <summary>
    /// Direction filled by reference in DecideHexToMove and then passed on to getPath,
    /// makePathFollowLine and MoveTo.
    /// </summary>
    private Types.VehicleDirection nToDirection = Types.VehicleDirection.undefined;
    private void StartTimer()
    {
        fTimeStart = Time.realtimeSinceStartup;
    }
    /// <summary>
    /// Logs the label and the seconds since StartTimer; for example, a start at 10.0 and a call at
    /// 10.35 logs about "x 0.35" for label x.
    /// </summary>
    private void StopTimer(string s)
    {
        float elapsedTime = Time.realtimeSinceStartup;
        elapsedTime -= fTimeStart;

        Debug.Log(s + " " + elapsedTime.ToString());

    }
    /// <summary>
    /// Reinforcement points for the CPU fraction. Step 1 of handelFrontManagers first drops every
    /// point not flagged center-left-right, then lets the rest find and set their positions.
    /// </summary>
    public List<ReinForcementsPoint> aReinForcementsPoints = new List<ReinForcementsPoint>();
    /// <summary>
    /// Stores only references; FrontManager and SectorManager are created later in init, so init
    /// must run before any service method.
    /// </summary>
    public SilentService(World _world, MapStrategic _MapStrategic)
    {
        MapStrategic = _MapStrategic;
        world = _world;
        ActivCounter = world.activeCounter;
        AICam = world.AICam;
    }
    /// <summary>
    /// Reports the remaining unmoved hunters. Step 4 set the bar's maximum from the same count, so
    /// the bar tracks how many are still to act.
    /// </summary>
    private void SetProgress()
    {
        world.GameUI.SetProgress(FrontManager.nGetNotMovedHunters());
    }
    /// <summary>
    /// Binds the service to the CPU player, creates both front managers and the sector manager,
    /// then runs the whole preparation synchronously.
    /// </summary>
    public void init(gamePlayer _Player, World _world)
    {
        // Analysis logging is forced off for the instance that is not the local one.
        if (_world.bIsNotMe)
        {
            bDebugAnalyse = false;
        }
        bAttackAction = false;
        CPU_GamePlayer = _Player;
        m_Fraction = CPU_GamePlayer.Fraction;

        FrontManager = new FrontManager(_Player, _world);
        EnemyFrontManager = new FrontManager(_world.getHumanPlayer(), _world);

        SectorManager = new SectorManager(_world, this);

        aVictoryLocation = _world.flagSymbols.aVictoryLocation;
        theInfantryRing = new Ring(world.HexFieldStra, 60, Types.RingUsageType.VictoryLocationInfantryUsage);
        theVehicleRing = new Ring(world.HexFieldStra, 60, Types.RingUsageType.VictoryLocationTankUsage);

        aReinForcementsPoints.Clear();
        for (int i = 0; i < 3; i++)
        {
            ReinForcementsPoint theReinForcementsPoints = new ReinForcementsPoint();
            theReinForcementsPoints.Init(_world, m_Fraction, null);
        }

        bWorkStep_1 = false;
        bWorkStep_2 = false;
        bWorkStep_3 = false;
        bWorkStep_4 = false;

        // Cluster creation must be started before the work steps run. The loop keeps calling
        // handelFrontManagers, which does one step per call, and blocks until both managers'
        // CreateClusters calls have reported completion.
        FrontManager.StartCreateClusters();
        EnemyFrontManager.StartCreateClusters();
        while (!bWorkStep_4)
        {
            handelFrontManagers();
        }

        // Each CPU counter's hunter is activated only after fronts and battles exist from the
        // completed preparation.
        foreach(Counter actualcounter in CPU_GamePlayer.aCounters)
        {
            actualcounter.Hunter.FirstActivation();
        }

        // Uses the sectors that SectorManager.Analyse filled in step 1.
        world.flagSymbols.GetPathToAllSectors(SectorManager.aSector);
    }
    /// <summary>
    /// True as soon as one point is both set and center-left-right; an empty list yields false.
    /// </summary>
    public bool bHasReinforecemnntPoints
    {
        get 
        {
            foreach (ReinForcementsPoint aReinForcementsPoint in aReinForcementsPoints)
            {
                if (aReinForcementsPoint.bIsSet && aReinForcementsPoint.bIsCenterLeftRight)
                {
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// Resets the field's range information first, then keeps only center-left-right points.
    /// Removal goes through a separate list because removing inside the foreach would throw an
    /// InvalidOperationException.
    /// </summary>
    private void ClearReinForcementsPoint()
    {            
        world.HexFieldStra.ResetRangeInfos();

        List<ReinForcementsPoint> aRemoveReinForcementsPoints = new List<ReinForcementsPoint>();
        foreach (ReinForcementsPoint actReinForcementsPoint in aReinForcementsPoints)
        {
            if (!actReinForcementsPoint.bIsCenterLeftRight)
            {
                aRemoveReinForcementsPoints.Add(actReinForcementsPoint);
            }
        }
        foreach (ReinForcementsPoint aRemoveReinForcementsPoint in aRemoveReinForcementsPoints)
        {
            aReinForcementsPoints.Remove(aRemoveReinForcementsPoint);
        }
    }
    private void CheckEnemyMovement()
    {
    }
    /// <summary>
    /// Reads the current phase from MapStrategic on each access; it is not cached.
    /// </summary>
    public Types.Phase Phase
    {
        get
        {
            return MapStrategic.Phase;
        }
    }

    private bool m_bIsRunning = false;

    /// <summary>
    /// True from StartService until EndService advances the phase.
    /// </summary>
    public bool bIsRunning
    {
        get
        {
            return m_bIsRunning;
        }
    }
    /// <summary>
    /// Rearms the service for a new phase by resetting the timers and end flags, clearing front
    /// references and restarting cluster creation so that Aktion redoes the preparation.
    /// </summary>
    public void StartService()
    {
        m_bIsRunning = true;
        fAllTimeInThisPhase = 0; 
        fWaitTime = fConstTimeToWait;
        bServiceEndedAction = false;
        bServiceEnded = false;
        // In rout and rally phases it returns right after logging. Clusters are not restarted and
        // the work-step flags keep their previous values.
        if (Phase == Types.Phase.RoutPhase)
        {
            UnityEngine.Debug.Log("START in " + MapStrategic.sPhase);
            return;
        }
        if(Phase == Types.Phase.RallyPhase)
        {
            UnityEngine.Debug.Log("START in " + MapStrategic.sPhase);
            return;
        }
        if(Phase == Types.Phase.PrepMovementPhase || MapStrategic.Phase == Types.Phase.AdvancePhase)
        {
            world.flagSymbols.SpreadAllVictoryLocations();
        }

        CheckEnemyMovement();

        // The prepare-advancing marks on all hexes are cleared only at the start of the prep
        // movement phase.
        if (MapStrategic.Phase == Types.Phase.PrepMovementPhase)
        {
            foreach (Hex actHex in world.HexFieldStra.getAllHex(true))
            {
                actHex.ResetPrepareAdvancing();
            }
        }
        // Clears every front reference so ActivateFront starts fresh and a stale movingFront
        // cannot hold Aktion back.
        world.activeCounter.DeActivateAll();
        activeFront = null;
        movingFront = null;
        oldFront = null;

        FrontManager.StartCreateClusters();
        EnemyFrontManager.StartCreateClusters();

        // The flags are reset after cluster creation starts, so Aktion's next calls rerun steps 1
        // to 4 over several frames.
        bWorkStep_1 = false;
        bWorkStep_2 = false;
        bWorkStep_3 = false;
        bWorkStep_4 = false;

        AICam.StartAICamInSilentService();
    }
    public void UpdateSectors()
    {
    }

    /// <summary>
    /// Each call performs only the first unfinished step. Step 1 rebuilds the sector analysis,
    /// reinforcement points and fronts. Steps 2 and 3 repeat until CreateClusters returns true,
    /// enemy side first. Step 4 derives clusters, battles and front situations.
    /// </summary>
    public void handelFrontManagers()
    {
        if (!bWorkStep_1)
        {
            ClearReinForcementsPoint();
            SectorManager.Analyse();
            SectorManager.GetSituation();

            // Every point runs FindPoint with the full list before any SetPoint call, so each
            // search sees the other points in their unset state.
            foreach (ReinForcementsPoint theReinForcementsPoints in aReinForcementsPoints)
            {
                theReinForcementsPoints.FindPoint(aReinForcementsPoints);
            }

            foreach (ReinForcementsPoint theReinForcementsPoints in aReinForcementsPoints)
            {
                theReinForcementsPoints.SetPoint();
            }

            // The CPU side also gets additional fronts; the enemy side only gets the basic ones.
            FrontManager.CreateFronts();
            FrontManager.CreateAdditonalFronts();

            EnemyFrontManager.CreateFronts();

            bWorkStep_1 = true;
        }
        else  if (!bWorkStep_2)
        {
            // A false return means clustering is not finished. The method returns and retries this
            // step on the next call without moving on.
            if (!EnemyFrontManager.CreateClusters(FrontManager))
            {
                return;
            }
            bWorkStep_2 = true;
        }
        else if (!bWorkStep_3)
        {
            if (!FrontManager.CreateClusters(EnemyFrontManager))
            {
                return;
            }
            bWorkStep_3 = true;
        }
        else if (!bWorkStep_4)
        {
            FrontManager.GetClusterInformation();
            EnemyFrontManager.GetClusterInformation();

            FrontManager.CreateBattles();
            EnemyFrontManager.CreateBattles();

            // Hinterland and front sectors are assigned before each front resets and reads its
            // situation, and before the front types are analysed.
            SectorManager.GetHinterland_and_Front(FrontManager.aFronts);
            foreach(Front actFront in FrontManager.aFronts)
            {
                actFront.Reset();
                actFront.GetSituation();
            }

            EnemyFrontManager.First_Analyse_FrontType();
            FrontManager.First_Analyse_FrontType();

            EnemyFrontManager.DebugManager();
            FrontManager.DebugManager();

            SectorManager.ShowSector();

            // The bar's maximum is the number of unmoved hunters at the end of preparation;
            // SetProgress later reports the remaining count.
            world.GameUI.SetProgressbarMaximum(FrontManager.nGetNotMovedHunters());

            bWorkStep_4 = true;
        }
    }

    /// <summary>
    /// After adding the reinforcement front, the list is re-sorted so that ActivateFront's
    /// first-undone search considers it in its sorted place.
    /// </summary>
    public void CreateFrontForReinforcements(Hex h)
    {
        FrontManager.CreateFrontForReinforcements(h);
        FrontManager.SortFronts();
    }

    /// <summary>
    /// Called by Aktion every frame once the service has run out of fronts. fEndTime counts down by
    /// the frame time and the phase advances only when it drops below zero, about 0.2 s later; at
    /// 60 fps that is roughly 13 calls.
    /// </summary>
    public void EndService()
    {
        // Diagnostics only on the local instance: any front not done or still moving produces a
        // warning with FrontManager's test report, on every call.
        if (world.bIsMe)
        {
            int nNotDone = 0;
            int nMoving = 0;
            foreach (Front countedFront in FrontManager.aFronts)
            {
                if (!countedFront.bDone)
                {
                    nNotDone++;
                }
                if (countedFront.bMoving)
                {
                    nMoving++;
                }
            }
            if (nNotDone + nMoving > 0)
            {
                string sResult = FrontManager.TestFronts("End Service! " + world.sPhase + " Fronts " + FrontManager.aFronts.Count.ToString()
                    + " not done " + nNotDone.ToString());
                Debug.LogWarning(sResult);
            }
        }
        fEndTime -= Time.deltaTime;
        // bServiceEnded makes this block run once. fEndTime is reloaded to 0.2 for the next
        // service before the phase advances.
        if (fEndTime < 0 && !bServiceEnded)
        {
            foreach (Front actualFront in FrontManager.aFronts)
            {
                if (!actualFront.bDone)
                {
                    Debug.LogWarning("Not done " + actualFront.sName);
                }
            }
            AICam.EndAICam();
            bServiceEnded = true;
            ActiveLampOff();
            string s = "";
            if (bDebugAnalyse)
            {
                s = "End Service! " + FrontManager.aFronts.Count.ToString() + " Fronts ";
                UnityEngine.Debug.Log(s);
            }
            fEndTime = 0.2f;

            MapStrategic.ProceedToNextPhase("Silent Service EndService");

            m_bIsRunning = false;
        }
    }
    /// <summary>
    /// Clears the previous decision, re-sorts the fronts and picks the first undone one. With none
    /// left, the previous front becomes movingFront and the service is marked as ending. Returns
    /// true only when the chosen front's FirstAnalyse returns true; otherwise weapons pick-up and
    /// PrepareAnalyse run, and the latter can request an analysis pause.
    /// </summary>
    private bool ActivateFront()
    {
        bAttackAction = false;
        bMoveAction = false;
        bRotateAction = false;
        ToMoveHex = null;
        ToAttackHex = null;
        ToRotateDirection = Types.VehicleDirection.undefined;
        activeFront = null;
        if (bServiceEndedAction)
        {
            return false;
        }
        FrontManager.SortFronts();

        // The previous front is deactivated on every call, even when the same front is selected
        // again.
        if (oldFront != null)
        {
            oldFront.SetNotActivated("All done");
        }

        foreach (Front actualFront in FrontManager.aFronts)
        {
            if (!actualFront.bDone)
            {
                activeFront = actualFront;
                break;
            }
        }
        movingFront = null;
        if (activeFront == null)
        {
            movingFront = oldFront;

            bServiceEndedAction = true;
        }
        else if (activeFront != oldFront)
        {
            AICam.SetFrontFlags(activeFront);

            movingFront = oldFront;
            if (oldFront != null)
            {
                oldFront.SetNotActivated("New ");
                oldFront.SetNotDoneFirstAnalyse();
            }
            oldFront = activeFront;
        }
        if (activeFront != null)
        {
            if (activeFront.FirstAnalyse())
            {
                return true;
            }

            activeFront.TryPickUpWeapons();

            // A true result sets fWaitTimeAnalyse, which makes Aktion pause about 0.12 s before
            // the next step.
            bWaitAFrame = activeFront.PrepareAnalyse();
            if (bWaitAFrame)
            {
                fWaitTimeAnalyse = fConstTimeToWait;
            }
        }
        return false;
    }
    private void ShowActiveLamp(int n)
    {
    }
    private void ActiveLampOff()
    {
    }

    /// <summary>
    /// Decides the next action for Aktion and reloads fWaitTime first, so the decision is carried
    /// out no sooner than about 0.12 s later. The front chooses move, attack or rotate, and each
    /// Decide call may change the flags by reference. A result is kept only if it has a target and
    /// a lead counter; otherwise its flag is cleared and Aktion takes the no-action branch.
    /// </summary>
    private bool Analyse_Fronts(string sSource)
    {
        fWaitTime = fConstTimeToWait;
        if (CPU_GamePlayer.bActive)
        {
            // A true result skips the decision for this call. ActivateFront has already cleared
            // all action flags, so the next Aktion takes the no-action branch and asks again.
            if (ActivateFront())
            {
                return true;// return by intention
            }
            // A missing or finished front leads to the else branch, which tries to activate
            // another one.
            if (activeFront != null && !activeFront.bDone)
            {
                if (activeFront.DecideWhichCounterToMoveFireOrRotate(ref bMoveAction, ref bAttackAction, ref bRotateAction))
                {
                    if (bMoveAction)
                    {
                        activeFront.SetActivated("Move ");
                        ToMoveHex = activeFront.DecideHexToMove(ref nToDirection, ref bMoveAction, ref bAttackAction, ref bRotateAction, ref MoveAction, ref ToRotateDirection);
                        // The move is kept only when a hex was found, the move flag survived
                        // DecideHexToMove and a lead counter exists.
                        if (ToMoveHex != null && bMoveAction && ActivCounter.LeadCounter != null)
                        {
                            SetProgress();
                            if (bDebugAnalyse)
                            {
                                UnityEngine.Debug.Log("Move Action " + sSource + " " + world.activeCounter.sDebugLeadCounter);
                            }
                        }
                        else
                        {
                            bMoveAction = false;
                            if (bDebugAnalyse)
                            {
                                UnityEngine.Debug.Log("No Hex Move Action " + sSource + " " + world.activeCounter.sDebugLeadCounter);
                            }
                        }
                    }
                    else if (bAttackAction)
                    {
                        activeFront.SetActivated("Attack ");
                        ToAttackHex = activeFront.DecideHexToAttack(ref bMoveAction, ref bAttackAction, ref bRotateAction, ref AttacAction);
                        if (ToAttackHex != null && bAttackAction && ActivCounter.LeadCounter != null)
                        {
                            if (bDebugAnalyse)
                            {
                                UnityEngine.Debug.Log("Attack Action " + sSource + " " + world.activeCounter.sDebugLeadCounter);
                            }
                            SetProgress();
                        }
                        else
                        {
                            bAttackAction = false;
                            if (bDebugAnalyse)
                            {
                                UnityEngine.Debug.Log("No Hex Attack Action " + sSource + " " + world.activeCounter.sDebugLeadCounter);
                            }
                        }
                    }
                    else if (bRotateAction)
                    {
                        activeFront.SetActivated("Rotate ");
                        ToRotateDirection = activeFront.DecideDirectionToRotateTo(ref bMoveAction, ref bAttackAction, ref bRotateAction);
                        // undefined means no direction was found, so the rotation is dropped.
                        if (ToRotateDirection != Types.VehicleDirection.undefined && bRotateAction && ActivCounter.LeadCounter != null)
                        {
                            if (bDebugAnalyse)
                            {
                                UnityEngine.Debug.Log("Rotate Action " + sSource + " " + world.activeCounter.sDebugLeadCounter);
                            }
                            SetProgress();
                        }
                        else
                        {
                            bRotateAction = false;
                            if (bDebugAnalyse)
                            {
                                UnityEngine.Debug.Log("No Hex Rotate Action " + sSource + " " + world.activeCounter.sDebugLeadCounter);
                            }
                        }
                    }
                    else
                    {
                        if (bDebugAnalyse)
                        {
                            UnityEngine.Debug.Log("Wait Action No Aktion " + sSource);
                        }
                    }
                }
                else
                {
                    if (bDebugAnalyse)
                    {
                        UnityEngine.Debug.Log("Wait Action " + sSource);
                    }
                    fWaitTime = fConstTimeToWait;
                }
            }
            else
            {
                if (ActivateFront())
                {
                    return true;// must be return true by intention
                }
                if (bDebugAnalyse)
                {
                    UnityEngine.Debug.Log("ActivateFront again " + sSource);
                }
                fWaitTime = fConstTimeToWait;
            }
        }
        else
        {
            if (bDebugAnalyse)
            {
                UnityEngine.Debug.Log("Wait for Human Player " + sSource);
            }
            fWaitTime = fConstTimeToWait;
        }
        return false;
    }
    private void CheckLastActive()
    {
    }
    private Counter LastActiveCounter;
    private bool bWaitAFrame;
    private bool bInAction;
    private float fWaitAttackTime;
    /// <summary>
    /// Extra seconds after a shot. This countdown runs only after fWaitTime has expired, so the two
    /// delays add up.
    /// </summary>
    private const float fConstWaitAttackTime = 0.25f;
    private int usedMPs;
    private int leftMPs;
    /// <summary>
    /// Counters of consecutive actions of one kind; each branch of Aktion increments its own
    /// counter and zeroes the others.
    /// </summary>
    private int nWaitActions;
    private int nMoveActions;
    private int nRotateActions;
    private int nAttackActions;
    /// <summary>
    /// Per-frame driver. It checks, in order: pending animations, unfinished preparation, service
    /// ended, first fire, a moving front, the analysis pause, a call already in progress, the wait
    /// timer, the attack timer and the service ending. Only then does it carry out the action
    /// chosen by the last Analyse_Fronts and decide the next one.
    /// </summary>
    public void Aktion()
    {
        if (ActivCounter.bHasUnAnimatedDisplayContainers())
        {
            return;
        }

        // Accumulated even while the later checks make the call return early; StartService resets
        // it.
        fAllTimeInThisPhase += Time.deltaTime;

        if (!bWorkStep_4)
        {
            handelFrontManagers();
            return;
        }
        if (bServiceEnded)
        {
            bInAction = false;
            return;
        }

        if (world.activeCounter.bFirstFireOn)
        {
            bInAction = false;
            return;
        }

        // While the front left behind by ActivateFront is still moving, no new action starts.
        if (movingFront != null && movingFront.bMoving)
        {
            bInAction = false;
            return;
        }

        // change step analyse
        if (fWaitTimeAnalyse > 0)
        {
            fWaitTimeAnalyse -= Time.deltaTime;
            bInAction = false;
            return;
        }

        // bInAction guards against overlapping calls; every early return below clears it again.
        if (bInAction)
        {
            return;
        }
        bInAction = true;
        // With fWaitTime at 0.12 and 60 fps frames of about 0.0167 s, the values checked are 0.12,
        // 0.103 and so on down to 0.003. Eight frames return here, and the ninth proceeds.
        if (fWaitTime >= 0)
        {
            fWaitTime -= Time.deltaTime;
            bInAction = false;
            return;
        }

        // change step attack
        if (fWaitAttackTime >= 0)
        {
            fWaitAttackTime -= Time.deltaTime;
            bInAction = false;
            return;
        }

        // The service ends only once neither player has a moving counter and no first fire is
        // pending. EndService is then called on each such frame until its own timer runs out.
        if (bServiceEndedAction)
        {
            if (world.PlayerA.bMovingCounter()
                || world.PlayerB.bMovingCounter()
                || world.activeCounter.bFirstFireOn)
            {
                bInAction = false;
                return;
            }
            nWaitActions = 0;
            nMoveActions = 0;
            nAttackActions = 0;
            nRotateActions = 0;
            EndService();
            LastActiveCounter = null;
            bInAction = false;
            return;
        }
        if (bMoveAction)
        {
            nMoveActions++;
            nAttackActions = 0;
            nRotateActions = 0;
            nWaitActions = 0;
            ActivCounter.DestroyPathline();

            // usedMPs and leftMPs come from getPath. The path line is drawn only when a path is
            // found, but MoveTo runs either way.
            if (ActivCounter.getPath(ToMoveHex, nToDirection, ref usedMPs, ref leftMPs))
            {
                ActivCounter.makePathFollowLine(nToDirection);
            }
            
            // Vehicles use the action type chosen by DecideHexToMove and bring the turret back to
            // zero when they start moving.
            if (ActivCounter.bIsVehicle)
            {
                
                ActivCounter.MoveTo(ToMoveHex, nToDirection, MoveAction,ToRotateDirection);
                ActivCounter.RotateTurretToZero_HunterStartsMoveAction();
                CheckLastActive();
            }
            else
            {
                // Infantry runs when the used movement points require it. Otherwise it makes an
                // assault move into an adjacent movable hex that is not water, and a normal move
                // in all other cases.
                if (ActivCounter.bInfantryMustRun(usedMPs))
                {
                    ActivCounter.MoveTo(ToMoveHex, nToDirection, Types.ActionType.RunInfantry, ToRotateDirection);
                }
                else if (ActivCounter.actualCounterHex != null
                    && ActivCounter.actualCounterHex.bIsAdjacentMovableHex(ToMoveHex)
                    && !ToMoveHex.bIsInWater)
                {
                    ActivCounter.MoveTo(ToMoveHex, nToDirection, Types.ActionType.AssaultMoveInfantry, ToRotateDirection);
                }
                else
                {
                    ActivCounter.MoveTo(ToMoveHex, nToDirection, Types.ActionType.MoveInfantry, ToRotateDirection);
                }
                CheckLastActive();
            }
            Analyse_Fronts("bMoveAction");
        }
        else if (bAttackAction)
        {        
            nWaitActions = 0;
            nMoveActions = 0;
            nRotateActions = 0;
            nAttackActions++;
            // Fires only with a lead counter, a target and an action other than none. The 0.25 s
            // attack wait then starts after the 0.12 s wait set by Analyse_Fronts, about 16 more
            // frames at 60 fps.
            if (ActivCounter.LeadCounter != null && ToAttackHex != null && AttacAction != Types.ActionType.none)
            {
                ActivCounter.FireAt(ToAttackHex, AttacAction);
                if (bDebugAktion)
                {
                    UnityEngine.Debug.Log("bAttackAction Aktion " + ActivCounter.sDebugLeadCounter + " " + AttacAction.ToString());
                }
                fWaitAttackTime = fConstWaitAttackTime;
            }
            else
            {
                bAttackAction = false;
                ToAttackHex = null;
                UnityEngine.Debug.Log("bAttackAction Aktion " + ActivCounter.sDebugLeadCounter);
            }

            Analyse_Fronts("bAttackAction");
        }
        else if (bRotateAction)
        {          
            nWaitActions = 0;
            nMoveActions = 0;
            nAttackActions = 0;
            nRotateActions++;
            // An undefined direction skips the turn of the turret, but the next decision is still
            // made.
            if (ToRotateDirection != Types.VehicleDirection.undefined)
            {              
                if (bDebugAktion)
                {
                    UnityEngine.Debug.Log("RotateTurretTo Aktion " + ActivCounter.sDebugLeadCounter);
                }
                ActivCounter.RotateTurretTo_Hunter_Action(ToRotateDirection);
            }
            Analyse_Fronts("bRotateAction");
        }
        else
        {
            if (bDebugAktion)
            {
                UnityEngine.Debug.Log("No Action " + nWaitActions.ToString());
            }
            nWaitActions++;
            nMoveActions = 0;
            nRotateActions = 0;
            nAttackActions = 0;
            Analyse_Fronts("No Action");
        }
        bInAction = false;
    }
    /// <summary>
    /// Countdown before the next action; Analyse_Fronts reloads it on every call.
    /// </summary>
    private float fWaitTime = fConstTimeToWait;
    /// <summary>
    /// Analysis pause set by ActivateFront when PrepareAnalyse asks for it. Unlike fWaitTime, it
    /// stops holding Aktion back as soon as it reaches zero.
    /// </summary>
    private float fWaitTimeAnalyse = fConstTimeToWait;
    private float fAllTimeInThisPhase = 0.5f;
    private bool bServiceEnded;
    private Front oldFront;
    private Front activeFront;
    private Front movingFront;
    /// <summary>
    /// EndService's countdown, reloaded to 0.2 after each end.
    /// </summary>
    private float fEndTime = 0.2f;

    /// <summary>
    /// Returns whether the AI is defeated and sets _bIsResign when it resigns. fHumanSuperityRatio
    /// is written only in fight-for-victory mode 0.
    /// </summary>
    public bool CheckForDefeatOrResign(ref bool _bIsResign, ref float fHumanSuperityRatio)
    {
        Types.FightForVictoryMode nFightForVictoryMode = world.ScenarioLoader.nFightForVictoryMode;
        _bIsResign = false;
        bool bIsDefeat = false;
        bool b_nFightForVictoryMode0_AI_notHoldsVP_But_exitingVP = false;
        bool bAI_notHoldsVP = false;
        bool bAI_has_InfantrySuperiority = false;

        bool bHas_cVP_Hex = false;

        int nReinforcingUnits = 0;
        float fAI_Superiority = 0;
        float fHuman_Superiority = 0;
        gamePlayer humanPlayer = world.getHumanPlayer();

        // Counts the setup positions of every non-empty reinforcement arrow of the AI fraction.
        // Any pending reinforcement prevents both the no-units defeat and the resignation.
        foreach(ReinForcementArrow actualReinForcementArrow in world.ScenarioLoader.aReinForcementArrow)
        {
            if (actualReinForcementArrow.bIsEmpty)
            {
                continue;
            }
            if (actualReinForcementArrow.Fraction != m_Fraction)
            {
                continue;
            }
            nReinforcingUnits += actualReinForcementArrow.aSetupPosition.Count;
        }
        if(nReinforcingUnits > 0)
        {
            if (world.bDebugVictory)
            {
                Debug.Log("nReinforcingUnits " + nReinforcingUnits.ToString() + " No AI Defeat");
            }
            bIsDefeat = false;
            b_nFightForVictoryMode0_AI_notHoldsVP_But_exitingVP = true;
        }

        if (CPU_GamePlayer.bHasNoUnits() && !b_nFightForVictoryMode0_AI_notHoldsVP_But_exitingVP)
        {
            bIsDefeat = true;
        }

        bHas_cVP_Hex = false;
        bAI_notHoldsVP = true;

        // bHas_cVP_Hex turns true if any victory location sits on woods, a building, a trench or
        // scrub. The AI holds a victory point if any location belongs to its fraction.
        foreach (VictoryLocation actVictoryLocation in aVictoryLocation)
        {
            if(actVictoryLocation.hSetupHex.bWoodsOrBuildingOrTrenchOrScrub == true)
            {
                bHas_cVP_Hex = true;
            }
            if (actVictoryLocation.Fraction == m_Fraction)
            {
                bAI_notHoldsVP = false;
                if (world.bDebugVictory)
                {
                    Debug.Log("AI still holds VP");
                }
                if (!bIsDefeat)
                {
                    bIsDefeat = false;
                }
            }
        }
        // In mode 0 both sides' strength is summed with the scenario's exit victory point type.
        // With such a cover hex, only infantry not manning a gun counts; otherwise every counter
        // that is neither a gun nor manning one counts.
        if (nFightForVictoryMode == 0)
        {
            if (bHas_cVP_Hex)
            {
                foreach (Counter humanCounter in humanPlayer.aCounters)
                {
                    if (humanCounter.bIsInfantry && !humanCounter.bIsManningGun)
                    {
                        fHuman_Superiority += humanCounter.nCalc_nCVPs_ForVictory(world.ScenarioLoader.ExitVictoryPointType);
                    }
                }
                foreach (Counter humanCounter in CPU_GamePlayer.aCounters)
                {
                    if (humanCounter.bIsInfantry && !humanCounter.bIsManningGun)
                    {
                        fAI_Superiority += humanCounter.nCalc_nCVPs_ForVictory(world.ScenarioLoader.ExitVictoryPointType);
                    }
                }
            }
            else
            {
                foreach (Counter humanCounter in humanPlayer.aCounters)
                {
                    if (!humanCounter.bIsGun && !humanCounter.bIsManningGun)
                    {
                        fHuman_Superiority += humanCounter.nCalc_nCVPs_ForVictory(world.ScenarioLoader.ExitVictoryPointType);
                    }
                }
                foreach (Counter humanCounter in CPU_GamePlayer.aCounters)
                {
                    if (!humanCounter.bIsGun && !humanCounter.bIsManningGun)
                    {
                        fAI_Superiority += humanCounter.nCalc_nCVPs_ForVictory(world.ScenarioLoader.ExitVictoryPointType);
                    }
                }
            }

            // The ratio is human strength over AI strength. For example, 12 against 4 gives 3. A
            // zero AI sum leaves the ratio at the scenario's threshold fInfantrySuperiority, and a
            // zero human sum with a nonzero AI sum gives 0.
            if (fHuman_Superiority > 0)
            {
                if (fAI_Superiority > 0)
                {
                    fHumanSuperityRatio = fHuman_Superiority / fAI_Superiority;
                }
                else
                {
                    fHumanSuperityRatio = world.ScenarioLoader.fInfantrySuperiority;
                }
            }
            else
            {
                fHumanSuperityRatio = 0;
            }

            if(fAI_Superiority == 0 && fAI_Superiority == 0)
            {
                fHumanSuperityRatio = world.ScenarioLoader.fInfantrySuperiority;
            }

            // With a threshold of 2, a ratio of 3 sets the flag unless the scenario is a defence.
            if (fHumanSuperityRatio >= world.ScenarioLoader.fInfantrySuperiority && !world.ScenarioLoader.bDefend)
            {
                bAI_has_InfantrySuperiority = true;
            }

            // Resignation needs all three conditions: the flag set, no victory point held by the
            // AI and no pending reinforcement. It counts as a defeat too.
            if (bAI_has_InfantrySuperiority && bAI_notHoldsVP && !b_nFightForVictoryMode0_AI_notHoldsVP_But_exitingVP)
            {
                if (world.bDebugVictory)
                {
                    Debug.Log("AI not holds a VP and Resigns " + fHumanSuperityRatio.ToString());
                }
                bIsDefeat = true;
                _bIsResign = true;
            }
        }
        return bIsDefeat;
    }

    /// <summary>
    /// Stops the soldiers of every infantry counter in the world that is currently moving; vehicles
    /// and stationary counters are left as they are.
    /// </summary>
    public void StopAllSoldiers()
    {
        foreach (Counter actCounter in world.aCounterList)
        {
            if (actCounter.bMoving)
            {
                if (actCounter.bIsInfantry)
                {
                    actCounter.pInfantry.StopSoldiers();
                }
            }
        }
    }
}
