/*
 * Runs the advance phase of a turn as a short state machine. StartService clears path and range
 * lines, drifts smoke downwind, spreads fire across the map and then lets both players prepare.
 * Work is called repeatedly and moves through three steps: the active player, then the non-active
 * player, then a finishing step that refits counters, may recombine half squads for a computer
 * player and shows advance markers. aAdvancePossibleHex is shared across these calls: the active
 * player's step receives it, and the finishing step and EndService read it. EndService hides the
 * markers and applies a fixed fire result to every counter in a blazing hex.
 */
using System.Collections.Generic;
using UnityEngine;
using static myFunctions.Functions;

public class AdvancePhase
{
    private string sName = "AdvancePhase";

    /// <summary>
    /// StartService sets this and step 3 of Work clears it; Work does nothing while it is false.
    /// </summary>
    private bool m_bRunning;
    public bool bRunning { get { return m_bRunning; } }

    private World world;
    /// <summary>
    /// Hexes the active player may advance into. The list is handed to that player in step 1 and
    /// emptied by StartService and RemovePositionHex.
    /// </summary>
    private List<Hex> aAdvancePossibleHex = new List<Hex>();

    private bool bDebugWork = false;
    /// <summary>
    /// Step flags for Work. Each flag is set only after its step reports completion, and bWorkDone
    /// mirrors the last one.
    /// </summary>
    private bool bWorkStep_1 = false;
    private bool bWorkStep_2 = false;
    private bool bWorkStep_3 = false;
    public bool bWorkDone { get { return bWorkStep_3; } }

    private MapStrategic MapStrategic;

    public AdvancePhase(World _world, MapStrategic _MapStrategic)
    {
        MapStrategic = _MapStrategic;
        world = _world;
    }

    public void StartService()
    {
        world.activeTurnPlayer.Activate();

        if (world.bDebugPhases) { Debug.Log(sName + " Start Service " + world.activePlayer.sName); }

        // Path and range lines left from the previous phase are removed before the map is changed.
        world.activeCounter.DestroyPathline();
        world.activeCounter.DestroyRangeLines();
        world.activeCounter.DeActivateAll();

        // Smoke drift and fire spread run once here, before either player starts its advance phase
        // work.
        HandleSmokeAndFire();

        aAdvancePossibleHex.Clear();

        world.activePlayer.StartAdvancePhase();
        world.non_activePlayer.StartAdvancePhase();

        // The flags are reset last, so a restarted phase begins again at step 1.
        bWorkStep_1 = false;
        bWorkStep_2 = false;
        bWorkStep_3 = false;
        m_bRunning = true;
    }

    public void EndService()
    {
        if (world.bDebugPhases) { Debug.Log(sName + " End EndService " + world.activePlayer.sName); }

        // Markers are only hidden, not destroyed, so SetPositionHex can reuse them in a later
        // phase.
        RemovePositionHex();

        world.activeCounter.DestroyPathline();
        world.activeCounter.DestroyRangeLines();

        world.activeCounter.DeActivateAll();

        if (world.bDebugPhases) { Debug.Log(sName + " kill counter in Blaze"); }



        // Each hex that is blazing and holds counters gets the same fixed fire result applied to
        // each side present, and then its killed counters are removed.
        foreach (Hex h in world.HexFieldStra.getAllHex(true))
        {
            if(h.bIsBlaze && h.bHasCounters)
            {
                if(h.aAlliedCounter.Count > 0)
                {
                    // Each side gets its own display container, created before ApplyIFTResult and
                    // animated after it. The arguments are the same fixed values and KIA7 results
                    // for both sides.
                    world.activeCounter.CreateDisplayContainer();
                    world.THETable.ApplyIFTResult(h.aAlliedCounter, Types.ActionType.FireInfantryAdjacent, 24.0f, 2, 0, Types.tIFT.KIA7, Types.tIFT.KIA7, Types.tIFT.KIA7, false, 0);

                    world.activeCounter.DisplayContainer_AnimateDamage();
                }
                if (h.aAxisCounter.Count > 0)
                {
                    world.activeCounter.CreateDisplayContainer();
                    world.THETable.ApplyIFTResult(h.aAxisCounter, Types.ActionType.FireInfantryAdjacent, 24.0f, 2, 0, Types.tIFT.KIA7, Types.tIFT.KIA7, Types.tIFT.KIA7, false, 0);

                    world.activeCounter.DisplayContainer_AnimateDamage();
                }

                // RemoveKIA runs once per hex, after both sides have been hit.
                world.activeCounter.RemoveKIA(h);
            }
        }
    }

    /// <summary>
    /// Moves smoke downwind from blazes and burning wrecks only when the scenario has a mild
    /// breeze, then runs the fire spread passes over every hex in every case.
    /// </summary>
    void HandleSmokeAndFire()
    {
        List<Hex> aAllHex = world.HexFieldStra.getAllHex(true);
        List<Hex> aBlazeSource = new List<Hex>();
        List<Hex> aBurningWreckSource = new List<Hex>();


        if (world.ScenarioLoader.bIsMildBreeze)
        {
                                                        int nMywindDirection;

            // The drift direction comes from the scenario wind direction passed through MinusSix
            // twice, and the same direction is used for every source.
            nMywindDirection = myFunctions.Functions.MinusSix(world.ScenarioLoader.nWindDirection);
            nMywindDirection = myFunctions.Functions.MinusSix(nMywindDirection);

            
            // A single pass collects the sources: blazing hexes, and hexes with at least one
            // vehicle wreck whose tank is a burning wreck. The break keeps a hex from being added
            // once per wreck.
            foreach (Hex h in aAllHex)
            {
                if (h.bIsBlaze)
                {
                    aBlazeSource.Add(h);
                }

                if(h.aWrecks.Count > 0)
                {
                    foreach (Counter c in h.aWrecks)
                    {
                        if (c.bIsVehicle && c.pTank.bIsBurningWreck)
                        {
                            aBurningWreckSource.Add(h);
                            break;
                        }
                    }
                }

            }

            List<Hex> aDrift;
            Hex SourceHex;


            aDrift = new List<Hex>();
            foreach (Hex h in aBlazeSource)
            {
                // Drift is traced outward from the source's GroundHex.
                SourceHex = h.GroundHex();

                aDrift.Clear();
                // Blaze smoke drifts up to three hexes along the wind direction. The chain stops
                // at the first neighbour that is null or a border hex, so a blaze whose second
                // neighbour is a border hex drifts into one hex only.
                Hex BlazeHex = SourceHex.getHexByN(nMywindDirection);
                if(BlazeHex != null && BlazeHex.bIsBorder == false)
                {
                    aDrift.Add(BlazeHex);

                    BlazeHex = BlazeHex.getHexByN(nMywindDirection);
                    if(BlazeHex != null && BlazeHex.bIsBorder == false)
                    {
                        aDrift.Add(BlazeHex);

                        BlazeHex = BlazeHex.getHexByN(nMywindDirection);
                        if (BlazeHex != null && BlazeHex.bIsBorder == false)
                        {
                            aDrift.Add(BlazeHex);
                        }
                    }
                }


                foreach(Hex BlazeDrift in aDrift)
                {
                    FlameBlazeSmoke CheckFlameBlazeSmoke = BlazeDrift.GetFlameBlazeSmoke();
                    // An existing smoke object in the drift hex is reused and reinitialised rather
                    // than duplicated. Where drift from two sources overlaps, one object remains,
                    // set by the source handled later.
                    if (CheckFlameBlazeSmoke == null)   // Spawn nur neue, wenn noch konkurrenzlos
                    {
                        CheckFlameBlazeSmoke = world.CreatFlameBlazeSmoke(BlazeDrift.center);
                    }
                    CheckFlameBlazeSmoke.Init(BlazeDrift, Types.FireSmokeType.DriftingBlazeSmoke, world.nScenarioEC_DRM, Types.Fraction.Neutral);
                }
            }
            aDrift = new List<Hex>();
            foreach (Hex h in aBurningWreckSource)
            {                                
                SourceHex = h.GroundHex();

                aDrift.Clear();
                // Wreck smoke drifts at most two hexes and uses the same stop rule as blaze smoke.
                Hex WreckHex = SourceHex.getHexByN(nMywindDirection);
                if (WreckHex != null && WreckHex.bIsBorder == false)
                {
                    aDrift.Add(WreckHex);

                    WreckHex = WreckHex.getHexByN(nMywindDirection);
                    if (WreckHex != null && WreckHex.bIsBorder == false)
                    {
                        aDrift.Add(WreckHex);
                    }
                }

                foreach (Hex WreckDrift in aDrift)
                {
                    FlameBlazeSmoke CheckFlameBlazeSmoke = WreckDrift.GetFlameBlazeSmoke();
                    if (CheckFlameBlazeSmoke == null)   // Spawn nur neue, wenn noch konkurrenzlos
                    {
                        CheckFlameBlazeSmoke = world.CreatFlameBlazeSmoke(WreckDrift.center);
                    }
                    CheckFlameBlazeSmoke.Init(WreckDrift, Types.FireSmokeType.DriftingBurningWreckSmoke, world.nScenarioEC_DRM, Types.Fraction.Neutral);
                }
            }
        }

        // nSpreadFireNumber is reset to 24 on every hex before the spread passes run.
        foreach (Hex h in aAllHex)
        {
            h.nSpreadFireNumber = 24;
        }

        // Each pass covers the whole map before the next begins. All hexes are prepared, then
        // spread, then kindled, then dispersed markers are removed and new ones converted; the
        // last three passes use the non-active side.
        foreach (Hex h in aAllHex)
        {
            h.PrepareSpreadFire();
        }
        foreach (Hex h in aAllHex)
        {
            h.SpreadFire(world);
        }
        foreach (Hex h in aAllHex)
        {
            h.FlameKindle(world.NonActiveFraction);
        }

        foreach (Hex h in aAllHex)
        {
            h.RemoveDispersed(world.NonActiveFraction);
        }
        foreach (Hex h in aAllHex)
        {
            h.ConverToDispersed(world.NonActiveFraction);
        }
    }

    /// <summary>
    /// Advances the phase by at most one step per call and returns after each completed step, so
    /// the caller keeps calling until bWorkDone is true. Steps 1 and 2 wait on the players'
    /// bWorkAdvancePhase, which returns false while still busy. Step 3 finishes within a single
    /// call.
    /// </summary>
    public void Work()
    {
        if (!m_bRunning)
        {
            return;
        }

        if (!bWorkStep_1)
        {
            // Only the active player receives aAdvancePossibleHex, and step 3 turns its contents
            // into markers.
            if (!world.activePlayer.bWorkAdvancePhase(aAdvancePossibleHex)) { return; }
            if (bDebugWork) { Debug.Log(sName + " Done Work Step 1 " + world.activePlayer.sName); }
            bWorkStep_1 = true;
            return;
        }
        else if (!bWorkStep_2)
        {
            // The non-active player gets null instead of the list.
            if (!world.non_activePlayer.bWorkAdvancePhase(null)) { return; }
            if (bDebugWork) { Debug.Log(sName + " Done Work Step 2 " + world.activePlayer.sName); }
            bWorkStep_2 = true;
            return;
        }
        else if (!bWorkStep_3)
        {
            // Counters of both sides get the refit status before any recombining or marker
            // placement.
            foreach (Counter c in world.non_activePlayer.aCounters)
            {
                c.SetStatus("RefitAtStartOfAdvancePhase");
            }
            foreach (Counter c in world.activePlayer.aCounters)
            {
                c.SetStatus("RefitAtStartOfAdvancePhase");
            }

            // Half squads are recombined, and the silent service is started, only when the active
            // player is computer-controlled.
            if (world.activePlayer.bCPU)
            {
                TryRecombine();
            }

            // Markers are placed after recombining, so they reflect the stacks as they stand after
            // any half squads are joined.
            SetPositionHex();

            if (world.activePlayer.bCPU)
            {
                if (bDebugWork) { Debug.Log(sName + " silentService.StartService " + world.activePlayer.sName); }
                world.MapStrategic.silentService.StartService();
            }

            if (bDebugWork) { Debug.Log(sName + " Done Work Step 3 " + world.activePlayer.sName); }

            // The UI switches to the advance phase only after all work is done. The end-turn
            // button is told whether the active player is human and whether it is
            // computer-controlled.
            world.GameUI.SetPhase(Types.Phase.AdvancePhase);
            world.GameUI.ButtonEndTurn.SetPhase(Types.Phase.AdvancePhase, !world.activePlayer.bCPU, world.activePlayer.bCPU);

            bWorkStep_3 = true;
            // Clearing m_bRunning makes further Work calls return at once until StartService runs
            // again.
            m_bRunning = false;
            return;
        }
    }

    /// <summary>
    /// Gives every hex in aAdvancePossibleHex a marker, creating one only where the hex has none.
    /// It then shows the marker when bHasNotHIPUnits is true and hides it otherwise.
    /// </summary>
    void SetPositionHex()
    {
        foreach (Hex h in aAdvancePossibleHex)
        {
            if (h.AdvancePossibleHex == null)
            {
                PositionHex advancePositionHex = world.CreateAdvancePosition();
                // The bool cast uses Unity's object test, which is false for a null or destroyed
                // object. In that case the hex gets no marker and a message is logged.
                if ((bool)advancePositionHex)
                {
                    advancePositionHex.transform.position = h.center;
                    h.AdvancePossibleHex = advancePositionHex;
                }
                else
                {
                    Debug.Log(" PositionHex null");
                }
            }
        }

        foreach(Hex h in aAdvancePossibleHex)
        {
            if (h.bHasNotHIPUnits())
            {
                h.AdvancePossibleHex.Show();
            }
            else
            {
                h.AdvancePossibleHex.Hide();
            }
        }

    }
    /// <summary>
    /// Hides the markers of the listed hexes and empties the list. The markers stay attached to
    /// their hexes, so a later SetPositionHex shows them again instead of creating new ones.
    /// </summary>
    void RemovePositionHex()
    {
        // Returns early if the list is null.
        if (aAdvancePossibleHex == null) { return; }

        foreach (Hex h in aAdvancePossibleHex)
        {
            if(h.AdvancePossibleHex != null)
            {
                h.AdvancePossibleHex.Hide();
            }
        }
        
        aAdvancePossibleHex.Clear();
    }

    /// <summary>
    /// Lets the owner clear the markers outside EndService.
    /// </summary>
    public void CleanUpMap()
    {
        RemovePositionHex();
    }

    /// <summary>
    /// Recombines pairs of half squads on the active side. First it collects every hex where a
    /// non-crew half squad stands that is not broken, desperate or stunned, and where the two sides
    /// are not both present. Then, in each such hex that has a friendly unbroken leader outside
    /// melee, it takes the first eligible half squad and the next one with the same pInfantry.sKey
    /// and passes both to Recombine. At most one pair is joined per hex per call: with three
    /// eligible half squads of key A, two are joined and one is left.
    /// </summary>
    public void TryRecombine() // Nimm im Advance Phase die HS aus zwei Stacks und versuche sie wieder zu einer FS zu vereinen.
    {
        Types.Fraction f = world.activePlayer.Fraction;

        List<Counter> MyAllCounter = world.activePlayer.aCounters;
        List<Hex> HexWithCounters = new List<Hex>();

        foreach(Counter c in MyAllCounter)
        {
            Hex h = c.actualCounterHex;
            // The test is true unless both Axis and Allied counters are in the hex.
            if (h.bHasFriendlyCounters(Types.Fraction.Axis) == false || h.bHasFriendlyCounters(Types.Fraction.Allied) == false)
            {
                if (c.bIsHalfSquad && c.bIsCrew == false && c.bIsBroken_OR_Desperate_OR_StunShock == false)
                {
                    // Contains keeps a hex from being listed twice when it holds several half
                    // squads.
                    if (HexWithCounters.Contains(h) == false)
                    {
                        HexWithCounters.Add(h);
                    }
                }
            }
        }

        foreach(Hex h in HexWithCounters)
        {
            // Hexes without a friendly unbroken leader outside melee are skipped.
            if(h.bHasFriendlyUnBrokenLeaderNotMelee(f, null))
            {
                List<Counter> aHexAllFriendlyCounters = h.aGetCounter(f);
                Counter First_HS = null;
                Counter Second_HS = null;

                foreach (Counter c in aHexAllFriendlyCounters)
                {
                    if (c.bIsHalfSquad && c.bIsCrew == false && c.bIsBroken_OR_Desperate_OR_StunShock == false)
                    {
                        First_HS = c;
                        break;
                    }
                }

                if(First_HS != null)
                {
                    foreach (Counter c in aHexAllFriendlyCounters)
                    {
                        if(c != First_HS)
                        {
                            if (c.bIsHalfSquad && c.bIsCrew == false && c.bIsBroken_OR_Desperate_OR_StunShock == false)
                            {
                                // Only half squads with the same pInfantry.sKey are paired.
                                if(c.pInfantry.sKey == First_HS.pInfantry.sKey)
                                {
                                    Second_HS = c;
                                    break;
                                }
                            }
                        }
                    }

                    if(Second_HS != null)
                    {
                        world.ScenarioLoader.Recombine(First_HS, Second_HS);
                    }
                }

            }
        }
    }

}
