/*
 * Runs the defensive fire phase. On start it hands activity to the non-active player and refits
 * the counters of the fraction that is active after that switch. It then finds every hex from
 * which that fraction still has a possible shot and places a marker on each such hex.
 * CheckAllDefensiveFireHex can be called during the phase to hide markers on hexes that have lost
 * their shot and to refresh the count shown in the UI. EndService and CleanUpMap both hide the
 * markers and empty the hex list, and EndService also switches the UI count off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DefensiveFirePhase
{
    private bool m_bRunning;
    private World world;
    private float fWaitTime;
    /// <summary>
    /// Hexes found by CheckForDefensiveFire when the phase starts; the marker methods read it, and
    /// RemovePositionHex empties it.
    /// </summary>
    private List<Hex> aDefensiveFirePossibleHex;
    private MapStrategic MapStrategic;
    private string sName = "DefensiveFirePhase";

    public bool bRunning { get { return m_bRunning; } }

    public DefensiveFirePhase(World _world, MapStrategic _MapStrategic)
    {
        MapStrategic = _MapStrategic;

        world = _world;
    }

    public void StartService()
    {
        // The fraction on the following lines is read after this switch, so it follows whichever
        // player is active once Activate has run.
        world.activeCounter.DeActivateAll();
        world.non_activePlayer.Activate();
        if (world.bDebugPhases)
        {
            Debug.Log(sName + " Start Service " + world.activePlayer.sName);
        }

        this.StartDefensiveFirePhase(world.activePlayer.Fraction);

        aDefensiveFirePossibleHex = CheckForDefensiveFire(world.activePlayer.Fraction);

        world.GameUI.SetDfensiveFireHex(aDefensiveFirePossibleHex.Count);

        SetPositionHex();
        fWaitTime = 1f;
        m_bRunning = true;
    }

    public void StartDefensiveFirePhase(Types.Fraction f)
    {
        List<Counter> aCounter;

        if (f == Types.Fraction.Allied)
        {
            aCounter = world.aAlliedCounters;
        }
        else
        {
            aCounter = world.aAxisCounters;
        }

        foreach (Counter c in aCounter)
        {
            c.RefitAtStartOfDefensiveFirePhase();
        }
    }

    /// <summary>
    /// Builds the result in three passes. First it keeps counters that are not broken, desperate or
    /// stun-shocked, have not final-fired and whose bHIP flag is false. Next it collects their
    /// distinct hexes. Finally it keeps a hex once one of its line-of-sight entries points at a
    /// non-melee hex holding an enemy of f that the hex's own counters of fraction f can fire at.
    /// For example, two eligible counters in one hex give one entry in LisDefHex, and the break
    /// means the hex is added at most once.
    /// </summary>
    public List<Hex> CheckForDefensiveFire(Types.Fraction f)
    {
        List<Counter> AllCounters;
        if (f == Types.Fraction.Allied)
        {
            AllCounters = world.aAlliedCounters;
        }
        else
        {
            AllCounters = world.aAxisCounters;
        }

        List<Counter> FirePossibleCounter = new List<Counter>();
        List<Hex> LisDefHex = new();
        List<Hex> LisDefensiveFireHex = new();

        foreach (Counter c in AllCounters)
        {
            if (!c.bIsBroken_OR_Desperate_OR_StunShock && !c.bHas_Final_Fired && !c.bHIP)
            {
                FirePossibleCounter.Add(c);
            }
        }

        foreach (Counter c in FirePossibleCounter)
        {
            if (!LisDefHex.Contains(c.actualCounterHex))
            {
                LisDefHex.Add(c.actualCounterHex);
            }
        }

        foreach (Hex h in LisDefHex)
        {
            foreach (LOStoHex lh in h.aLOStoHex)
            {
                if (!lh.m_LOSHex.bIsMelee && lh.m_LOSHex.bContainsEnemyCounter(f) )
                {
                    // Both branches make the same test, choosing the hex's allied or axis counter
                    // list to match f; a failed test moves on to the next line-of-sight entry.
                    if (f == Types.Fraction.Allied)
                    {
                        if(!world.activeCounter.bCanFireAtForShowTarget(h.aAlliedCounter, lh, f, "CheckForDefensiveFire"))
                        {
                            continue;
                        }

                        LisDefensiveFireHex.Add(h);
                        break;
                    }
                    else
                    {
                        if (world.activeCounter.bCanFireAtForShowTarget(h.aAxisCounter, lh, f, "CheckForDefensiveFire"))
                        {
                            LisDefensiveFireHex.Add(h);
                            break;
                        }
                    }
                }
            }
        }
        return LisDefensiveFireHex;
    }

    public void EndService()
    {
        if (world.bDebugPhases)
        {
            Debug.Log(sName + " End Service " + world.activePlayer.sName);
        }
        m_bRunning = false;
        RemovePositionHex();
        world.activeCounter.DeActivateAll();
        world.non_activePlayer.Activate();
        world.GameUI.SetDfensiveFireHexOff();

    }

    /// <summary>
    /// Recomputes the fireable hexes and hides markers only on hexes from the start list that
    /// dropped out. aDefensiveFirePossibleHex itself is left unchanged, so RemovePositionHex still
    /// reaches every marker.
    /// </summary>
    public void CheckAllDefensiveFireHex(Types.Fraction f)
    {
        List<Hex> aHighLight = CheckForDefensiveFire(f);
        foreach (Hex h in aDefensiveFirePossibleHex)
        {
            if (!aHighLight.Contains(h))
            {
                h.DefensiveFirePossibleHex.Hide();
            }
        }

        world.GameUI.SetDfensiveFireHex(aHighLight.Count);

    }

    /// <summary>
    /// A marker is created only when the hex has none, is placed at the hex centre and stays
    /// attached to the hex, so later runs re-show the same object instead of creating a new one.
    /// </summary>
    private void SetPositionHex()
    {

        foreach(Hex h in aDefensiveFirePossibleHex)
        {
            if(h.DefensiveFirePossibleHex == null)
            {
                PositionHex p2 = world.CreateDefensiveFirePosition();
                if(p2)
                {
                    p2.transform.position = h.center;
                    h.DefensiveFirePossibleHex = p2;
                }
            }
        }

        foreach (Hex h in aDefensiveFirePossibleHex)
        {
            h.DefensiveFirePossibleHex.Show();
        }
    }

    private void RemovePositionHex()
    {
        // Covers a CleanUpMap or EndService call made before StartService has filled the list.
        if (aDefensiveFirePossibleHex == null)
        {
            return;
        }

        foreach (Hex h in aDefensiveFirePossibleHex)
        {
            h.DefensiveFirePossibleHex.Hide();
        }

        // Emptying the list limits the markers' use to one phase run, while the marker objects
        // stay on their hexes for reuse.
        aDefensiveFirePossibleHex.Clear();
    }

    public void CleanUpMap()
    {
        RemovePositionHex();
    }


}
