/*
 * Runs the rally phase as a small per-frame state machine. StartService begins the rally for both
 * players and sets a short delay. Each later Aktion call waits out that delay and any result
 * flyer, then lets bWork do one slice of work. bWork moves through four ordered steps, each
 * finishing before the next starts: end-of-rally bookkeeping, per-counter fire adjustment, a
 * movement heatmap of the non-active side and a per-hex sight scan, the last two only when the
 * turn player is CPU-controlled. When bWork reports nothing left, EndService hands control to the
 * next phase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RallyPhase
{
    private bool bDebugRally;
    private bool m_bRunning;
    private World world;
    private float fWaitTime;
    private string sName = "RallyPhase";
    /// <summary>
    /// Counters of the non-active player already fed into the heatmap; StartService clears it, so
    /// every rally processes them again.
    /// </summary>
    private List<Counter> m_aHumanPlayerCounter = new List<Counter>();
    private bool bWorkStep_1 ;
    private bool bWorkStep_2 ;
    private bool bWorkStep_3 ;
    private bool bWorkStep_4 ;
    /// <summary>
    /// Allied and axis counters still waiting for AdjustCanFire, taken one per call.
    /// </summary>
    private List<Counter> aCountertoAdjust = new List<Counter>();
    /// <summary>
    /// Hexes still to scan in GetSeeAtEnemy; the list is empty when a scan has finished, and that
    /// empty state tells the method to refill it on the next run.
    /// </summary>
    private List<Hex> allGetSeeHex = new List<Hex>();
    private MapStrategic MapStrategic;
    private bool bInAktion;
    public bool bRunning { get { return m_bRunning; } }

    public RallyPhase(World _world, MapStrategic _MapStrategic)
    {
        MapStrategic = _MapStrategic;

        world = _world;

        if(world.bIsNotMe) { bDebugRally = false; }
    }


    public void StartService()
    {
        m_bRunning = true;

        if (world.bDebugPhases)
        {
            Debug.Log(sName + " Start Service " + world.activePlayer.sName);
        }
        m_aHumanPlayerCounter.Clear();

        bWorkStep_1 = false;
        bWorkStep_2 = false;
        bWorkStep_3 = false;
        bWorkStep_4 = false;

        string sDebug = "";
        world.Clear_ResultFlyer();

        int nResult = 0;
        nResult += world.activePlayer.StartRallyPhase(ref sDebug);
        nResult += world.non_activePlayer.StartRallyPhase(ref sDebug);
        // The longer delay is used when the two StartRallyPhase results sum above zero. For
        // example, 0 + 2 gives 0.2 seconds and 0 + 0 gives 0.1.
        if(nResult > 0)
        {
            fWaitTime = 0.2f;
        }
        else
        {
            fWaitTime = 0.1f;
        }
        
    }

    public void EndService()
    {
        if (world.bDebugPhases)
        {
            Debug.Log(sName + " End Service " + world.activePlayer.sName);
        }
        m_bRunning = false;
        if(bDebugRally) { Debug.Log("Rally Phase EndService"); }
        MapStrategic.ProceedToNextPhase("Rally Phase EndService");
    }

    /// <summary>
    /// Handles only the first queued counter per call and returns false; it returns true once the
    /// queue is empty, so 30 queued counters take 31 calls.
    /// </summary>
    private bool AdjustAllCounters()
    {
        if (aCountertoAdjust.Count == 0)
        {
            return true;
        }

        Counter c1 = null;
        foreach (Counter c in aCountertoAdjust)
        {
            c.actualCounterHex.AdjustCanFire(c);
            c1 = c;
            break;
        }

        aCountertoAdjust.Remove(c1);
        return false;
    }

    /// <summary>
    /// Returns true while a step is still in progress or has just finished, so Aktion keeps calling
    /// it; only when all four flags are set does it return false and let the phase end.
    /// </summary>
    private bool bWork()
    {
        if(!bWorkStep_1)
        {
            world.activePlayer.EndRallyPhase();
            world.non_activePlayer.EndRallyPhase();
            world.AdjustVictoryPointHexLOS();


            foreach (Counter c in world.aNeutralCounters)
            {
                if (!c.bIsKIAed)
                {
                    c.RefitAtStartOfTurn(false);
                }
            }

            // Area info is reset on every hex before the counters are queued, so step 2 starts
            // from reset data.
            foreach (Hex h in world.HexFieldStra.getAllHex(true))
            {
                h.ResetAreaInfo();
            }

            aCountertoAdjust.Clear();
            foreach (Counter c in world.aAlliedCounters)
            {
                aCountertoAdjust.Add(c);
            }
            foreach (Counter c in world.aAxisCounters)
            {
                aCountertoAdjust.Add(c);
            }

            if(bDebugRally)
            {
                Debug.Log(" Work Step 1");
            }

            bWorkStep_1 = true;
            return true;
        }

        if (!bWorkStep_2)
        {
            if (AdjustAllCounters())
            {
                aCountertoAdjust.Clear();

                // Fog is hidden only after the last counter has been adjusted.
                world.activeCounter.HideAllFog();

                if (world.activeTurnPlayer.bCPU)
                {
                    foreach (Hex h in world.HexFieldStra.getAllHex(true))
                    {
                        // The counts are zeroed here because step 3 only ever increments them.
                        h.nEnemy_InfantryCanMoveTo = 0;
                    }
                    if (bDebugRally)
                    {
                        Debug.Log(" Work Step 2");
                    }
                }
                bWorkStep_2 = true;
            }
            return true;
        }
        
        if (!bWorkStep_3)
        {
            if (GetMovementHeatmap())
            {
                bWorkStep_3 = true;
            }
            return true;
        }
        
        if (!bWorkStep_4)
        {
            if (world.activeTurnPlayer.bCPU)
            {
                if (GetSeeAtEnemy())
                {
                    bWorkStep_4 = true;
                }
            }
            else
            {
                bWorkStep_4 = true;
            }
            return true;
        }

        return false;

    }

    /// <summary>
    /// Handles one not-yet-seen counter of the non-active player per call and returns false. It
    /// returns true when all have been seen, or at once for a human turn player. Infantry not
    /// manning a gun adds one to nEnemy_InfantryCanMoveTo on each hex it can reach; an armed
    /// vehicle only has its movement points spread. For example, three counters take four calls.
    /// </summary>
    private bool GetMovementHeatmap()
    {
        if (world.activeTurnPlayer.bCPU)
        {
            foreach (Counter c in world.non_activePlayer.aCounters)
            {
                if (!m_aHumanPlayerCounter.Contains(c))
                {
                    m_aHumanPlayerCounter.Add(c);

                    if (c.bIsInfantry && !c.bIsManningGun)
                    {
                        c.SpreadMovementPoints(1, 1, "GetMovementHeatmap");
                        List<Hex> ReachableHex = new List<Hex>();
                        List<RoLoc> aRoLocHalfNode = new List<RoLoc>();
                        if (c.gatherReachable(ReachableHex, aRoLocHalfNode))
                        {
                            foreach (Hex h in ReachableHex)
                            {
                                h.nEnemy_InfantryCanMoveTo++;
                            }
                        }
                    }
                    else if (c.bIsVehicleNotGun)
                    {
                        if (!c.pTank.bUnArmed)
                        {
                            c.SpreadMovementPoints(1, 1, "GetMovementHeatmap");
                        }
                    }
                    return false;
                }
            }
            if(bDebugRally)
            {
                Debug.Log(" Work Step 3 " + m_aHumanPlayerCounter.Count.ToString() + " " + world.non_activePlayer.aCounters.Count.ToString());
            }
        }

        return true;
    }

    /// <summary>
    /// The first call only fills the list and returns false; each later call scans at most five
    /// hexes. With 12 hexes the calls go: fill, then 5, 5 and 2, finishing on the fourth call.
    /// </summary>
    private bool GetSeeAtEnemy()
    {
        Types.Fraction f = world.activeTurnPlayer.Fraction;
        if (allGetSeeHex.Count == 0)
        {
            foreach (Hex h in world.HexFieldStra.getAllHex(true))
            {
                allGetSeeHex.Add(h);
            }
            return false;
        }

        int nLength = 0;
        List<Hex> usedHex = new List<Hex>();
        foreach (Hex h in allGetSeeHex)
        {
            if(nLength < 5)
            {
                nLength++;
                h.GetSeeAtEnemyCanMoveto(f);
                usedHex.Add(h);
            }
        }

        // Removal happens after the scan loop because a List cannot be changed while it is being
        // enumerated.
        foreach (Hex h in usedHex)
        {
            allGetSeeHex.Remove(h);
        }

        if(allGetSeeHex.Count == 0)
        {
            if (bDebugRally)
            {
                Debug.Log(" Work Step 4");
            }

            return true;
        }

        return false;
    }
    public void Aktion()
    {
        bInAktion = true;
        if (!bRunning)
        {
            return;
        }

        // The timer counts down only while work is blocked, so the delay passes before any work
        // starts; a shown result flyer holds the phase even after the delay has run out.
        if (fWaitTime > 0.0f  || world.bHasResultFlyer)
        {
            fWaitTime -= Time.deltaTime;
            bInAktion = false;
            return;
        }
        
        if(bWork())
        {
            bInAktion = false;
            return;
        }


        EndService();
        bInAktion = false;
    }
}
