/*
 * Runs the rout phase frame by frame through Aktion. StartService resets state and prepares any
 * queued thrown DCs. Aktion then waits out fWaitTime, explodes queued DCs one per pass and gathers
 * routing counters from both players once. It routs those counters one at a time, switching
 * activity to each counter's owner. Interdiction fire pauses this work, and after routing it waits
 * for result flyers and moving counters to clear before EndService moves to the next phase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoutPhase
{
    private bool m_bRunning;
    private World world;
    private float fWaitTime;
    private List<Counter> aCounterToRout = new List<Counter>();
    private int nTheCounter;
    private List<Thrown_DC> aThrown_DCs = new List<Thrown_DC>(); // a queue if DC are thrown at the same time
    private MapStrategic MapStrategic;
    private string sName = "RoutPhase";
    public bool bRunning { get { return m_bRunning; } }

    private const float fLongWaitTime = 0.25f;
    private const float fShortWaitTime = 0.1f;
    private bool bHasGatheredRouters;

    /// <summary>
    /// DCs added at any time are exploded by later Aktion calls, but PrepareExplode runs only for
    /// those already queued when StartService is called.
    /// </summary>
    public void AddThrownDC(Thrown_DC thrown_DC)
    {
        aThrown_DCs.Add(thrown_DC);
    }

    public RoutPhase(World _world, MapStrategic _MapStrategic)
    {
        MapStrategic = _MapStrategic;

        world = _world;

    }

    public void StartService()
    {
        world.AICam.RemoveAll();

        if (world.bDebugPhases)
        {
            Debug.Log(sName + "  Start Service: " + world.activePlayer.sName);
        }
        m_bRunning = true;
        bInAktion = false;
        fWaitTime = 0.20f;
        world.Clear_ResultFlyer();

        aCounterToRout.Clear();

        bHasGatheredRouters = false;

        // prepare any thrown DCs to explode
        if (aThrown_DCs.Count > 0)
        {
            foreach (Thrown_DC t in aThrown_DCs)
            {
                t.PrepareExplode();
            }
        }

    }

    /// <summary>
    /// Both players append to one shared list, which is then put in Counter's own sort order before
    /// routing starts at index 0; the progress bar maximum matches the list length.
    /// </summary>
    private void GatherCounterToRout()
    {
        nTheCounter = 0;

        world.activePlayer.StartRoutPhase(aCounterToRout);
        world.non_activePlayer.StartRoutPhase(aCounterToRout);
        
        aCounterToRout.Sort();
        bHasGatheredRouters = true;

        if(aCounterToRout.Count == 0)
        {
            fWaitTime = fShortWaitTime;
        }
       

        world.GameUI.SetProgressbarMaximum(aCounterToRout.Count);

        fWaitTime = fShortWaitTime;
    }

    /// <summary>
    /// Explodes the oldest queued DC and waits fLongWaitTime before the next one; it returns false
    /// once the queue is empty so Aktion can move on.
    /// </summary>
    private bool Explode_Next_ThrownDCs()
    {
        if (aThrown_DCs.Count == 0)
        {
            return false;
        }

        if (aThrown_DCs.Count > 0)
        {
            Thrown_DC a = aThrown_DCs[0];
            a.Explode();
            aThrown_DCs.Remove(a);
            fWaitTime = fLongWaitTime;
        }

        return true;
    }

    private void RoutNext()
    {       
        if (nTheCounter < aCounterToRout.Count)
        {
            Counter c = aCounterToRout[nTheCounter];
            nTheCounter++;

            // The bar shows how many counters remain; for example, with 4 counters it reads 3
            // after the first.
            world.GameUI.SetProgress(aCounterToRout.Count - nTheCounter);

            // Each counter routs with its owner active, so routers of both sides can make activity
            // alternate.
            if (c.owningPlayer != world.activePlayer)
            {
                c.owningPlayer.Activate();
                if (world.bDebugPhases)
                {
                    Debug.Log(sName + "  Change Player: " + world.activePlayer.sName);
                }
            }

            c.Rout();
            fWaitTime = fShortWaitTime;
        }
        else
        {
            // Clearing m_bRunning marks routing as done; Aktion then checks the end conditions
            // before calling EndService.
            aCounterToRout.Clear();
            fWaitTime = fShortWaitTime;
            m_bRunning = false;
        }
    }

    public void EndService()
    {
        if (world.bDebugPhases)
        {
            Debug.Log(sName + " EndService Activate: " + world.activePlayer.sName);
        }
        world.activeCounter.DeActivateAll();
        world.activeCounter.HideAllFog();

        MapStrategic.ProceedToNextPhase("RoutPhase EndService");

        world.AICam.EndAICam();

    }
    private bool bInAktion;
    public void Aktion()
    {
        if (bInAktion)
        {
            return;
        }
        bInAktion = true;
        // Because the test uses >=, a timer of exactly zero still waits one more frame.
        if (fWaitTime >= 0.0f)
        {
            fWaitTime -= Time.deltaTime;
            bInAktion = false;
            return;
        }

        if (Explode_Next_ThrownDCs())
        {
            bInAktion = false;
            return;
        }

        if (!bHasGatheredRouters)
        {
            GatherCounterToRout();
            bInAktion = false;
            return;
        }

        // do not proceed if we are in interdiction fire
        if(world.activeCounter.bInterdictionFireOn)
        {
            Debug.Log(" in Interdiction ");
            bInAktion = false;
            return;
        }

        if (bRunning)
        {
            RoutNext();
            bInAktion = false;
            return;
        }

        if (world.bHasResultFlyer)
        {
            bInAktion = false;
            return;
        }

        if (!bRunning)
        {
            // Ending waits until neither player reports a moving counter.
            if (world.PlayerA.bMovingCounter() || world.PlayerB.bMovingCounter())
            {
                bInAktion = false;
                return;
            }
        }

        EndService();
        bInAktion = false;
    }
}
