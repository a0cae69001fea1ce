using System.Collections.Generic;
using UnityEngine;
using myFunctions;

/// <summary>
/// Resolves close combat in every hex where both sides stand, one hex per step. Both sides attack
/// at once with the chances theTable gives; eliminated units are removed, and a hex where both
/// sides survive stays in melee. Order per frame: wait, resolve the next hex, then end once result
/// flyers and moving counters are done.
/// </summary>
public class CloseCombatPhase
{
    private bool m_bRunning;
    private bool m_bEnded;
    private bool bInAktion;
    private World world;
    private float fWaitTime;
    private List<Hex> aCloseCombatHex = new List<Hex>();
    private int nTheHex;
    private MapStrategic MapStrategic;
    private string sName = "CloseCombatPhase";

    private const float fLongWaitTime = 0.25f;
    private const float fShortWaitTime = 0.1f;

    public bool bRunning { get { return m_bRunning; } }

    /// <summary>
    /// Hand to hand: true while a side that fights hand to hand (Japanese units) makes its attack.
    /// </summary>
    private bool m_bIsHtoH;
    public bool bIsHtoH { get { return m_bIsHtoH; } }

    public CloseCombatPhase(World _world, MapStrategic _MapStrategic)
    {
        MapStrategic = _MapStrategic;

        world = _world;
    }

    /// <summary>
    /// At scenario start: marks the hexes where both sides already stand.
    /// </summary>
    public void SetupCloseCombatHex()
    {
        GatherCloseCombatHex();
        SetPositionHex();
    }

    private void GatherCloseCombatHex()
    {
        List<Hex> aMelee = new List<Hex>();
        world.PlayerA.GetCloseCombatHex(aMelee);
        world.PlayerB.GetCloseCombatHex(aMelee);

        aCloseCombatHex.Clear();
        foreach (Hex h in aMelee)
        {
            if (h.bHasFriendlyCounters(Types.Fraction.Allied) && h.bHasFriendlyCounters(Types.Fraction.Axis))
            {
                h.CheckMelee();
                aCloseCombatHex.Add(h);
            }
        }
    }

    public void StartService()
    {
        if (world.bDebugPhases)
        {
            Debug.Log(sName + " Start Service " + world.activePlayer.sName);
        }
        world.activeCounter.DeActivateAll();
        world.Clear_ResultFlyer();

        GatherCloseCombatHex();
        SetPositionHex();

        world.GameUI.SetProgressbarMaximum(aCloseCombatHex.Count);
        nTheHex = 0;
        fWaitTime = fShortWaitTime;
        bInAktion = false;
        m_bEnded = false;
        m_bRunning = true;
    }

    private void EndService()
    {
        if (world.bDebugPhases)
        {
            Debug.Log(sName + " EndService " + world.activePlayer.sName);
        }
        m_bEnded = true;
        world.activeCounter.DeActivateAll();
        RemovePositionHex(false);

        MapStrategic.ProceedToNextPhase("CloseCombatPhase EndService");
    }

    private void ResolveNext()
    {
        if (nTheHex < aCloseCombatHex.Count)
        {
            Hex h = aCloseCombatHex[nTheHex];
            nTheHex++;
            world.GameUI.SetProgress(aCloseCombatHex.Count - nTheHex);

            CloseCombat(h);
            fWaitTime = fLongWaitTime;
        }
        else
        {
            fWaitTime = fShortWaitTime;
            m_bRunning = false;
        }
    }

    /// <summary>
    /// Both sides roll before any result is applied, so the fight is simultaneous.
    /// </summary>
    public void CloseCombat(Hex h)
    {
        if (!h.bHasFriendlyCounters(Types.Fraction.Allied) || !h.bHasFriendlyCounters(Types.Fraction.Axis))
        {
            return;
        }
        bool bAlliedKillInfantry = false, bAlliedKillVehicle = false, bAlliedCapture = false;
        bool bAxisKillInfantry = false, bAxisKillVehicle = false, bAxisCapture = false;
        Attack(h, Types.Fraction.Allied, ref bAlliedKillInfantry, ref bAlliedKillVehicle, ref bAlliedCapture);
        Attack(h, Types.Fraction.Axis, ref bAxisKillInfantry, ref bAxisKillVehicle, ref bAxisCapture);

        world.activeCounter.CreateDisplayContainer();
        ApplyResult(h, Types.Fraction.Allied, bAlliedKillInfantry, bAlliedKillVehicle, bAlliedCapture);
        ApplyResult(h, Types.Fraction.Axis, bAxisKillInfantry, bAxisKillVehicle, bAxisCapture);
        world.activeCounter.DisplayContainer_AnimateDamage();

        world.activeCounter.RemoveKIA(h);
    }

    /// <summary>
    /// The good-order infantry of side f attacks the enemy infantry and the enemy vehicle of the hex
    /// separately. A capturable vehicle without enemy infantry is taken. A kill is a 1..36 roll of
    /// two dice at most the chance times 36.
    /// </summary>
    private void Attack(Hex h, Types.Fraction f, ref bool bKillInfantry, ref bool bKillVehicle, ref bool bCapture)
    {
        List<Counter> aAttackers = new List<Counter>();
        foreach (Counter c in h.aGetCounter(f))
        {
            if (c.bIsInfantry && !c.bIsKIAed && !c.bIsBroken_OR_Desperate_OR_StunShock && !c.bIsLoadedInVehicle)
            {
                aAttackers.Add(c);
            }
        }
        if (aAttackers.Count == 0)
        {
            return;
        }
        m_bIsHtoH = aAttackers.Exists(c => c.m_Nationality == Types.Nationality.Japanese);

        string s = "";
        bool bEnemyInfantry = h.bHasEnemyInfantry(f);
        if (bEnemyInfantry)
        {
            bKillInfantry = bRoll(world.THETable.GetsCloseCombatDescription_vs_Infantry(f, aAttackers, h, false, ref s, m_bIsHtoH));
        }
        Counter v = h.TheVehicleInHex;
        if (v != null && v.Fraction != f && v.bIsVehicleNotGun)
        {
            if (!bEnemyInfantry && v.pTank.bCanBeCaptured)
            {
                bCapture = true;
            }
            else
            {
                bKillVehicle = bRoll(world.THETable.GetsCloseCombatDescription_vs_Vehicle(f, aAttackers, h, false, ref s, m_bIsHtoH));
            }
        }
        m_bIsHtoH = false;
    }

    private static bool bRoll(float fChance)
    {
        int nRoll = (Functions.Dice6() - 1) * 6 + Functions.Dice6();
        return nRoll <= Mathf.RoundToInt(fChance * 36f);
    }

    private void ApplyResult(Hex h, Types.Fraction f, bool bKillInfantry, bool bKillVehicle, bool bCapture)
    {
        if (bKillInfantry)
        {
            foreach (Counter c in new List<Counter>(h.aEnemyCounter(f)))
            {
                if (c.bIsInfantry && !c.bIsKIAed)
                {
                    c.TakeInfantryDamage(Types.IFTResult.KIAed, Types.HeadOfBattleResult.NoEffect, Types.IFT_Source.CC, false);
                }
            }
        }
        Counter v = h.TheVehicleInHex;
        if (v == null || v.Fraction == f)
        {
            return;
        }
        if (bCapture)
        {
            v.Capture(f);
        }
        else if (bKillVehicle)
        {
            v.TakeVehicleDamage(Types.ActionType.undefinded, Types.VehicleStatusResult.Wreck, false, false, Types.VehicleSource.CC);
        }
    }

    private void SetPositionHex()
    {
        foreach (Hex h in aCloseCombatHex)
        {
            if (h.CloseCombatPossibleHex == null)
            {
                PositionHex p = world.CreateCloseCombatPosition();
                if (p)
                {
                    p.transform.position = h.center;
                    h.CloseCombatPossibleHex = p;
                }
            }
            if (h.CloseCombatPossibleHex != null)
            {
                h.CloseCombatPossibleHex.Show();
            }
        }
    }

    /// <summary>
    /// Hides the markers of hexes no longer in melee, or all of them.
    /// </summary>
    private void RemovePositionHex(bool bAll)
    {
        foreach (Hex h in aCloseCombatHex)
        {
            if (h.CloseCombatPossibleHex != null && (bAll || !h.bIsMelee))
            {
                h.CloseCombatPossibleHex.Hide();
            }
        }
        if (bAll)
        {
            aCloseCombatHex.Clear();
        }
    }

    public void CleanUpMap()
    {
        RemovePositionHex(true);
    }

    public void Aktion()
    {
        if (bInAktion || m_bEnded)
        {
            return;
        }
        bInAktion = true;
        if (fWaitTime >= 0.0f)
        {
            fWaitTime -= Time.deltaTime;
            bInAktion = false;
            return;
        }

        if (world.activeCounter.bHasUnAnimatedDisplayContainers())
        {
            bInAktion = false;
            return;
        }

        if (m_bRunning)
        {
            ResolveNext();
            bInAktion = false;
            return;
        }

        if (world.bHasResultFlyer || world.PlayerA.bMovingCounter() || world.PlayerB.bMovingCounter())
        {
            bInAktion = false;
            return;
        }

        EndService();
        bInAktion = false;
    }
}
