/*
 * Resolves combat effects on counters as part of theTable: it picks the leader modifier that
 * applies to a group, randomly selects counters to suffer losses, runs leader-triggered morale and
 * pin checks, and turns two dice plus firepower into results from the theIFT table.
 * Calc_Apply_IFTResult and CalcIFTResult read theIFT by a firepower column and a modified roll
 * clamped to 0–15. Calc_Apply_IFTResult then splits a hex's enemy counters into infantry and one
 * vehicle and hands each group to the matching ApplyyIFTResult_ helper.
 * CalcStatusResult_For_Infantry and CalcStatusResult_For_Vehicle roll the checks themselves, and
 * takeLLMC and takeLLTC route leader-driven checks through the infantry one. Most instance methods
 * append a line to the shared m_sDebug string, and the infantry check also reads world.Phase.
 */
using myFunctions;
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class theTable
{
    /// <summary>
    /// Chooses which of two candidate leaders supplies the modifier and reports it through
    /// LeaderCounter. Lower values count as better here, so the more negative modifier wins. A
    /// leader that fails the eligibility test still gets modifier 0 and can still be the one
    /// reported in LeaderCounter.
    /// </summary>
    public static int GetLeaderDRM(Counter LeaderA, Counter LeaderB, ref Counter LeaderCounter)
    {
        int nDRM = 0;
        int nLeaderDRM_A = 0;
        // A leader contributes only while not broken, desperate, stunned, pinned or KIA'd;
        // otherwise its modifier stays 0.
        if (LeaderA != null && !LeaderA.bIsBroken_OR_Desperate_OR_StunShock && !LeaderA.pInfantry.bIsPinned && !LeaderA.pInfantry.bIsKIAed)
        {
            int nMoral = LeaderA.pInfantry.nMoral;
            nLeaderDRM_A = LeaderA.pInfantry.nLeaderDRM;
            // A wound weakens a helpful (negative) modifier by one, so -2 becomes -1. A zero or
            // positive modifier is left as it is.
            if (nLeaderDRM_A < 0 && LeaderA.pInfantry.bIsWounded)
                nLeaderDRM_A++;
        }
        int nLeaderDRM_B = 0;
        if (LeaderB != null && !LeaderB.bIsBroken_OR_Desperate_OR_StunShock && !LeaderB.pInfantry.bIsPinned && !LeaderB.pInfantry.bIsKIAed)
        {
            int nMoral = LeaderB.pInfantry.nMoral;
            nLeaderDRM_B = LeaderB.pInfantry.nLeaderDRM;
            if (nLeaderDRM_B < 0 && LeaderB.pInfantry.bIsWounded)
                nLeaderDRM_B++;
        }
        // With no second leader, LeaderA is reported even if it is null. Otherwise the smaller
        // value wins: for A = -2 and B = -1, B > A, so A is chosen and -2 returned.
        if (LeaderB == null)
        {
            LeaderCounter = LeaderA;
            nDRM = nLeaderDRM_A;
        }
        else if (nLeaderDRM_B < nLeaderDRM_A)
        {
            nDRM = nLeaderDRM_B;
            LeaderCounter = LeaderB;
        }
        else if (nLeaderDRM_B > nLeaderDRM_A)
        {
            LeaderCounter = LeaderA;
            nDRM = nLeaderDRM_A;
        }
        else if (nLeaderDRM_B == nLeaderDRM_A)
        {
            // On equal modifiers, LeaderA wins only with strictly fewer movement points left;
            // equal points go to LeaderB. This branch reads both counters, so both must be
            // non-null when it is reached.
            if (LeaderA.nMovementPointsLeft < LeaderB.nMovementPointsLeft)
            {
                LeaderCounter = LeaderA;
                nDRM = nLeaderDRM_A;
            }
            else
            {
                LeaderCounter = LeaderB;
                nDRM = nLeaderDRM_B;
            }
        }


        return nDRM;
    }

    /// <summary>
    /// Returns the better modifier without reporting which counter gave it, and also requires
    /// bIsLeader. Any ineligible or null leader counts as 0.
    /// </summary>
    public static int GetLeaderDRM(Counter LeaderA, Counter LeaderB)
    {
        int nDRM = 0;
        int nLeaderDRM_A = 0;
        if (LeaderA != null && !LeaderA.bIsBroken_OR_Desperate_OR_StunShock && !LeaderA.pInfantry.bIsPinned && !LeaderA.pInfantry.bIsKIAed && LeaderA.bIsLeader )
        {
            nLeaderDRM_A = LeaderA.pInfantry.nLeaderDRM;
            if (nLeaderDRM_A < 0 && LeaderA.pInfantry.bIsWounded)
                nLeaderDRM_A++;
        }
        int nLeaderDRM_B = 0;
        if (LeaderB!=null && !LeaderB.bIsBroken_OR_Desperate_OR_StunShock && !LeaderB.pInfantry.bIsPinned && !LeaderB.pInfantry.bIsKIAed && LeaderB.bIsLeader)
        {
            nLeaderDRM_B = LeaderB.pInfantry.nLeaderDRM;
            if (nLeaderDRM_B < 0 && LeaderB.pInfantry.bIsWounded)
                nLeaderDRM_B++;
        }
  
        // Returns the smaller of the two, so if A gives +1 and B is ineligible (0), the result is
        // 0 rather than +1.
        if (nLeaderDRM_B < nLeaderDRM_A)
        {
            nDRM = nLeaderDRM_B;
        }
        else
        {
            nDRM = nLeaderDRM_A;
        }

        return nDRM;
    }

    /// <summary>
    /// GetLeader fills both leader slots from the list. They are then forwarded with LeaderMoral to
    /// the GetLeaderDRM overload that takes an int by reference.
    /// </summary>
    public static int GetLeaderDRM(List<Counter> counters, ref int LeaderMoral)
    {
        Counter LeaderA = null;
        Counter LeaderB = null;
        GetLeader(counters, ref LeaderA, ref LeaderB);
        return GetLeaderDRM(LeaderA, LeaderB, ref LeaderMoral);
    }

    /// <summary>
    /// Same leader lookup as above, but the chosen leader counter is written back through
    /// aLeaderCounter by the selection overload.
    /// </summary>
    public static int GetLeaderDRM(List<Counter> counters, ref Counter aLeaderCounter)
    {
        Counter LeaderA = null;
        Counter LeaderB = null;
        GetLeader(counters, ref LeaderA, ref LeaderB);
        return GetLeaderDRM(LeaderA, LeaderB, ref aLeaderCounter);
    }

    /// <summary>
    /// Runs the normal leader selection and keeps only the counter, discarding the modifier. When
    /// GetLeader leaves both slots null, the result is null.
    /// </summary>
    public static Counter GetBestLeader(List<Counter> counters)
    {
        Counter LeaderA = null;
        Counter LeaderB = null;
        Counter aLeaderCounter = null;

        GetLeader(counters, ref LeaderA, ref LeaderB);
        GetLeaderDRM(LeaderA, LeaderB, ref aLeaderCounter);
        return aLeaderCounter;
    }

    /// <summary>
    /// True for every morale check (MC0_ to MC4_) plus the PTC_ and CTC_ results; false for NE__, K
    /// and KIA results.
    /// </summary>
    static bool bIsPTC_MC(Types.tIFT tIFT)
    {
        if ((tIFT == Types.tIFT.MC0_) || (tIFT == Types.tIFT.MC1_) || (tIFT == Types.tIFT.MC2_) || (tIFT == Types.tIFT.MC3_) || (tIFT == Types.tIFT.MC4_) || (tIFT == Types.tIFT.PTC_) || (tIFT == Types.tIFT.CTC_))
            return true;
        else
            return false;
    }


    static bool bIsMC(Types.tIFT tIFT)
    {
        if ((tIFT == Types.tIFT.MC0_) || (tIFT == Types.tIFT.MC1_) || (tIFT == Types.tIFT.MC2_) || (tIFT == Types.tIFT.MC3_) || (tIFT == Types.tIFT.MC4_))
            return true;
        else
            return false;
    }
    
    /// <summary>
    /// True only for the seven KIA results, KIA1 through KIA7.
    /// </summary>
    static bool bIsKIA(Types.tIFT tIFT)
    {
        if ((tIFT == Types.tIFT.KIA1) || (tIFT == Types.tIFT.KIA2) || (tIFT == Types.tIFT.KIA3) || (tIFT == Types.tIFT.KIA4) || (tIFT == Types.tIFT.KIA5) || (tIFT == Types.tIFT.KIA6) || (tIFT == Types.tIFT.KIA7))
            return true;
        else
            return false;
    }

    /// <summary>
    /// True only for K1__ through K4__.
    /// </summary>
    static bool bIsK(Types.tIFT tIFT)
    {
        if ((tIFT == Types.tIFT.K1__) || (tIFT == Types.tIFT.K2__) || (tIFT == Types.tIFT.K3__) || (tIFT == Types.tIFT.K4__))
            return true;
        else
            return false;
    }

    /// <summary>
    /// Maps KIAn to the number n, so KIA3 yields 3. Any other result is logged as an error and
    /// yields 0.
    /// </summary>
    static int nKIAResult(Types.tIFT tIFT)
    {
        switch(tIFT)
        {
            case Types.tIFT.KIA1:
                return 1;
            case Types.tIFT.KIA2:
                return 2;
            case Types.tIFT.KIA3:
                return 3;
            case Types.tIFT.KIA4:
                return 4;
            case Types.tIFT.KIA5:
                return 5;
            case Types.tIFT.KIA6:
                return 6;
            case Types.tIFT.KIA7:
                return 7;
            default:
                Debug.LogError("not a KIA result " + tIFT.ToString());
                return 0;   
        }
    }

    /// <summary>
    /// Converts a K result into the morale check of the same number, so K2__ becomes MC2_. Any
    /// other input logs an error and yields NE__.
    /// </summary>
    static Types.tIFT nKResult(Types.tIFT tIFT)
    {
        switch (tIFT)
        {
            case Types.tIFT.K1__:
                return Types.tIFT.MC1_;
            case Types.tIFT.K2__:
                return Types.tIFT.MC2_;
            case Types.tIFT.K3__:
                return Types.tIFT.MC3_;
            case Types.tIFT.K4__:
                return Types.tIFT.MC4_;
            default:
                Debug.LogError("not a K result " + tIFT.ToString());
                return Types.tIFT.NE__;
        }
    }

    /// <summary>
    /// Picks counters to be eliminated by giving each one a fresh Dice6 value in nCompare and
    /// sorting a copy of the list. The nCompare of the counter at position nKIA becomes the
    /// cut-off. KIA'd counters are not filtered out here.
    /// </summary>
    public static List<Counter> RandomSelectionKIA(List<Counter> counters, int nKIA)
    {
        List<Counter> aCounters = new List<Counter>();
        List<Counter> bCounters = new List<Counter>();
        foreach (Counter c in counters)
        {
            bCounters.Add(c);
            // nCompare is written on the shared counter objects, so later sorts and comparisons of
            // these counters see the new value.
            c.nCompare = myFunctions.Functions.Dice6();

        }
        bCounters.Sort();
        int nCompare = 0;
        // The walk stops at the nKIA-th counter. If nKIA is 0 or less, or larger than the list, it
        // never reaches 0 and the cut-off stays 0.
        foreach (Counter c in bCounters)
        {
            nKIA--;
            if (nKIA == 0)
            {
                nCompare = c.nCompare;
                break;
            }
        }
        // Everything at or above the cut-off is taken, so ties can return more than nKIA counters.
        // A cut-off of 0 returns all of them.
        foreach (Counter c in bCounters)
        {
            if (c.nCompare >= nCompare)
                aCounters.Add(c);
        }

        return aCounters;
    }

    /// <summary>
    /// Rolls Dice6 for every counter not yet KIA'd and returns all counters that share the nCompare
    /// of the first counter after sorting. Several can be returned on a tie.
    /// </summary>
    public static List<Counter> RandomSelection(List<Counter> counters)
    {
        List<Counter> aCounters = new List<Counter>();
        try
        {
            List<Counter> bCounters = new List<Counter>();
            foreach (Counter c in counters)
            {
                if (!c.pInfantry.bIsKIAed)
                {
                    bCounters.Add(c);
                    c.nCompare = myFunctions.Functions.Dice6();
                }
            }
            bCounters.Sort();
            // When no counter survives the filter, indexing the empty list throws. The catch then
            // returns the still-empty result list.
            int nCompare = bCounters[0].nCompare;
            foreach (Counter c in bCounters)
            {
                if (c.nCompare == nCompare)
                    aCounters.Add(c);
            }

        }
        catch
        {
            return aCounters;
        }

        return aCounters;
    }

    /// <summary>
    /// Runs the requested leader-led checks across the whole group in a fixed order: LeaderA's
    /// morale check, LeaderA's pin check, then the same two for LeaderB. Order matters because a
    /// counter broken or pinned by an earlier pass is skipped by takeLLTC.
    /// </summary>
    void LLMCandLLTC(List<Counter> counters, Counter LeaderA, Counter LeaderB, bool bLLMC_LeaderA, bool bLLTC_LeaderA, bool bLLMC_LeaderB, bool bLLTC_LeaderB, int nLeader_DRM)
    {
        if (bLLMC_LeaderA)
        {
            foreach (Counter c in counters)
            {
                takeLLMC(c, LeaderA, nLeader_DRM);
            }
        }
        if (bLLTC_LeaderA)
        {
            foreach (Counter c in counters)
            {
                takeLLTC(c, LeaderA, nLeader_DRM);
            }
        }
        if (bLLMC_LeaderB)
        {
            foreach (Counter c in counters)
            {
                takeLLMC(c, LeaderB, nLeader_DRM);
            }
        }
        if (bLLTC_LeaderB)
        {
            foreach (Counter c in counters)
            {
                takeLLTC(c, LeaderB, nLeader_DRM);
            }
        }
    }

    /// <summary>
    /// Makes one counter take a leader-led morale check as an MC0_ through
    /// CalcStatusResult_For_Infantry, then applies the outcome with source LLMC. The leader itself
    /// and KIA'd counters are skipped.
    /// </summary>
    void takeLLMC(Counter c, Counter cLeader, int otherLeaderDRM)

    {
        Types.HeadOfBattleResult aLeaderAction_Roll = Types.HeadOfBattleResult.NoEffect;
        if (c == cLeader || c.pInfantry.bIsKIAed)
            return;
        // The leader's modifier is negated for the check, so a -1 leader adds +1 to the roll of
        // the unit being checked.
        int nLeaderDRM = cLeader.pInfantry.nLeaderDRM * -1;
        int nLeaderMoral = cLeader.pInfantry.nMoral;
        otherLeaderDRM = 0;
        // Only ordinary infantry whose morale is below the leader's are checked; leaders, heroes
        // and vehicles are left alone.
        if (!c.bIsLeader && !c.bIsHero && !c.bIsVehicle && c.pInfantry.nMoral < nLeaderMoral)
        {
            m_sDebug = m_sDebug + "LLMC " + sNewLine;
            Types.IFTResult iFTResult = CalcStatusResult_For_Infantry(Types.tIFT.MC0_, c, nLeaderDRM + otherLeaderDRM, ref aLeaderAction_Roll);
            c.TakeInfantryDamage(iFTResult, aLeaderAction_Roll, Types.IFT_Source.LLMC, false);
        }
    }

    /// <summary>
    /// Makes one counter take a leader-led pin check as a PTC_, applied with source LLTC. It uses
    /// the same negated leader modifier and morale comparison as takeLLMC.
    /// </summary>
    void takeLLTC(Counter c, Counter cLeader, int otherLeaderDRM)
    {
        Types.HeadOfBattleResult aLeaderAction_Roll = Types.HeadOfBattleResult.NoEffect;
        if (c == cLeader || c.pInfantry.bIsKIAed)
            return;
            int nLeaderDRM = cLeader.pInfantry.nLeaderDRM * -1;
        int nLeaderMoral = cLeader.pInfantry.nMoral;
        otherLeaderDRM = 0;
        // Besides the takeLLMC filters, broken, desperate, stunned and pinned counters are
        // skipped, because they have nothing left to lose to a pin check.
        if (!c.bIsLeader && !c.bIsHero && !c.bIsVehicle && !c.bIsBroken_OR_Desperate_OR_StunShock && !c.pInfantry.bIsPinned && c.pInfantry.nMoral < nLeaderMoral)
        {
            m_sDebug = m_sDebug + "LLTC " + sNewLine;
            Types.IFTResult iFTResult = CalcStatusResult_For_Infantry(Types.tIFT.PTC_, c, nLeaderDRM + otherLeaderDRM, ref aLeaderAction_Roll);
            c.TakeInfantryDamage(iFTResult, aLeaderAction_Roll, Types.IFT_Source.LLTC, false);
        }
    }

    #region CalulateStatus

    /// <summary>
    /// Rolls two dice against the vehicle crew's morale and returns the crew outcome. The armor
    /// leader modifier is added to the roll before comparing.
    /// </summary>
    public Types.VehicleStatusResult CalcStatusResult_For_Vehicle(Types.tIFT iftr_vs_Crew, Counter cTarget, int nArmorLeaderDRM)
    {
        Types.VehicleStatusResult vehicleStatusResult = Types.VehicleStatusResult.NoEffect_OnCrew;
        int nTargetMorale =cTarget.pTank.vehicleValuesInput.nCrewMoral;
        int nDice = Functions.Dice6()+ Functions.Dice6();
        // A critical hit depends only on the raw roll of 12, before the modifier. It cannot come
        // from PTC_, CTC_ or NE__ results.
        bool bCritHit = (nDice == 12);
        if (iftr_vs_Crew == Types.tIFT.PTC_ || iftr_vs_Crew == Types.tIFT.CTC_|| iftr_vs_Crew == Types.tIFT.NE__)
            bCritHit = false;
 
        int drDice = nDice;
        nDice += nArmorLeaderDRM;


        // Critical hits, KIA results and K results all stun the crew heavily without comparing
        // against morale.
        if (bCritHit || bIsKIA(iftr_vs_Crew) || bIsK(iftr_vs_Crew))
        {
            vehicleStatusResult = Types.VehicleStatusResult.BigStun;
        }
        else
            switch (iftr_vs_Crew)
            {
                case Types.tIFT.NE__:
                    break;
                case Types.tIFT.PTC_:
                    break;
                case Types.tIFT.MC0_:
                    // MCn stuns when the modified roll beats morale minus n. For crew morale 8
                    // under MC2_, a modified 7 stuns (7 > 6) but a 6 does not.
                    if (nDice > nTargetMorale)
                    {
                        vehicleStatusResult = Types.VehicleStatusResult.Stun;
                    }
                    else
                        vehicleStatusResult = Types.VehicleStatusResult.NoEffect_OnCrew;                
                    break;
                case Types.tIFT.MC1_:
                    if (nDice > nTargetMorale - 1)
                    {
                        vehicleStatusResult = Types.VehicleStatusResult.Stun;
                    }
                    else
                        vehicleStatusResult = Types.VehicleStatusResult.NoEffect_OnCrew;
                    break;
                case Types.tIFT.MC2_:
                    if (nDice > nTargetMorale - 2)
                    {
                        vehicleStatusResult = Types.VehicleStatusResult.Stun;
                    }
                    else
                        vehicleStatusResult = Types.VehicleStatusResult.NoEffect_OnCrew;
                    break;
                case Types.tIFT.MC3_:
                    if (nDice > nTargetMorale - 3)
                    {
                        vehicleStatusResult = Types.VehicleStatusResult.Stun;
                    }
                    else
                        vehicleStatusResult = Types.VehicleStatusResult.NoEffect_OnCrew;
                    break;
                case Types.tIFT.MC4_:
                    if (nDice > nTargetMorale -4)
                    {
                        vehicleStatusResult = Types.VehicleStatusResult.Stun;
                    }
                    else
                        vehicleStatusResult = Types.VehicleStatusResult.NoEffect_OnCrew;                
                    break;
                // CTC_ reports Miss instead of a crew effect. NE__ and PTC_ keep the starting
                // NoEffect_OnCrew.
                case Types.tIFT.CTC_:
                    vehicleStatusResult = Types.VehicleStatusResult.Miss;
                    break;
                default:
                    break;
            }


        // Shows the raw roll with its modifier, such as " (7-1)", and appends the outcome, the
        // result without underscores and the modified roll to m_sDebug.
        string sDRM = " ";
        if (nArmorLeaderDRM != 0)
            if (nArmorLeaderDRM > 0)
            {
                sDRM = " (" + drDice.ToString() + "+" + nArmorLeaderDRM.ToString() + ")";
            }
            else
            {
                sDRM = " (" + drDice.ToString() + "-" + (nArmorLeaderDRM * -1).ToString() + ")";
            }

        m_sDebug = m_sDebug + vehicleStatusResult.ToString() + " " + iftr_vs_Crew.ToString().Replace("_", "") + " " + nDice.ToString() + sDRM + " " + cTarget.sDebugName + sNewLine;

        return vehicleStatusResult;
    }

    /// <summary>
    /// Rolls two dice for one infantry counter against an IFT result and returns the status change.
    /// It also reports through headOfBattleResult when the raw roll triggers HeadOfBattle. The raw
    /// roll decides the special 12 and 2 cases, and the roll plus nDRM decides the ordinary
    /// comparisons.
    /// </summary>
    public Types.IFTResult CalcStatusResult_For_Infantry(Types.tIFT _tIFT, Counter cTarget, int nDRM, ref Types.HeadOfBattleResult headOfBattleResult)
    {
        Types.IFTResult iFTResult = Types.IFTResult.NoEffect;
        int nTargetMorale = cTarget.pInfantry.nMoral;
        bool nTargetBroken = cTarget.pInfantry.bIsBroken_OR_Desperate;
        int drDice;
        bool bIsFanatic = cTarget.bIsFanatic;


        int nDice = Functions.Dice6() + Functions.Dice6();
        // A raw 12 or raw 2 counts as special for every result except PTC_ and CTC_, NE__
        // included.
        bool bKIA = nDice == 12 && (_tIFT != Types.tIFT.PTC_) && (_tIFT != Types.tIFT.CTC_);
        bool bOneShotLeader = nDice == 2 && (_tIFT != Types.tIFT.PTC_) && (_tIFT != Types.tIFT.CTC_);

        // Heroes, snipers, crews and counters loaded in a vehicle never trigger the raw-2
        // HeadOfBattle branch.
        if (cTarget.bIsHero || cTarget.bIsSniper || cTarget.bIsCrew || cTarget.bIsLoadedInVehicle)
        {
            bOneShotLeader = false;
        }

        drDice = nDice;
        nDice += nDRM;
        headOfBattleResult = Types.HeadOfBattleResult.NoEffect;

        // Fanatic counters ignore pin and CTC checks entirely by turning them into NE__.
        if (bIsFanatic)
        {
            if ((_tIFT == Types.tIFT.PTC_) || (_tIFT == Types.tIFT.CTC_))
            {
                _tIFT = Types.tIFT.NE__;
                bOneShotLeader = false;
            }
        }

        // Precedence: raw 2 (outside the rout phase) goes to HeadOfBattle, which sets iFTResult
        // through its ref argument. Then raw 12, then the broken table, then the unbroken table.
        if (bOneShotLeader && world.Phase != Types.Phase.RoutPhase)
        {
            headOfBattleResult = HeadOfBattle(cTarget, nTargetBroken, ref iFTResult);
        }
        else
        if (bKIA)
        {
            // On a raw 12, broken units and half squads are eliminated outright. Otherwise the 12
            // is compared with morale plus ELR: morale 7 with ELR 3 gives 12 > 10, so
            // KedBrokenELR; morale 8 with ELR 4 gives KedBroken.
            if (nTargetBroken || cTarget.bIsHalfSquad)
                iFTResult = Types.IFTResult.KIAed;
            else if (12 > nTargetMorale + cTarget.nELR)
                iFTResult = Types.IFTResult.KedBrokenELR;
            else
                iFTResult = Types.IFTResult.KedBroken;

        }
        else if (nTargetBroken)
        {
            // A broken target can only be eliminated or unaffected: MCn kills when the modified
            // roll beats morale minus n. PTC_ and CTC_ do nothing.
            switch (_tIFT)
            {
                case Types.tIFT.NE__:
                    break;
                case Types.tIFT.PTC_:
                    break;
                case Types.tIFT.MC0_:
                    if (nDice > nTargetMorale)
                    {
                        iFTResult = Types.IFTResult.Ked;
                    }
                    else
                        iFTResult = Types.IFTResult.NoEffect;
                    break;
                case Types.tIFT.MC1_:
                    if (nDice > nTargetMorale - 1)
                    {
                        iFTResult = Types.IFTResult.Ked;
                    }
                    else
                        iFTResult = Types.IFTResult.NoEffect;
                    break;
                case Types.tIFT.MC2_:
                    if (nDice > nTargetMorale - 2)
                    {
                        iFTResult = Types.IFTResult.Ked;
                    }
                    else
                        iFTResult = Types.IFTResult.NoEffect;
                    break;
                case Types.tIFT.MC3_:
                    if (nDice > nTargetMorale - 3)
                    {
                        iFTResult = Types.IFTResult.Ked;
                    }
                    else
                        iFTResult = Types.IFTResult.NoEffect;
                    break;
                case Types.tIFT.MC4_:
                    if (nDice > nTargetMorale - 4)
                    {
                        iFTResult = Types.IFTResult.Ked;
                    }
                    else
                        iFTResult = Types.IFTResult.NoEffect;
                    break;

                case Types.tIFT.CTC_:
                    iFTResult = Types.IFTResult.NoEffect;
                    break;
                default:
                    break;
            }

        }
        else//pins and breaks
        {
            // An unbroken target breaks above morale minus n and pins on exactly that value. PTC_
            // pins only above full morale.
            switch (_tIFT)
            {
                case Types.tIFT.NE__:
                    break;
                case Types.tIFT.PTC_:
                    if (nDice > nTargetMorale)
                    {
                        iFTResult = Types.IFTResult.Pins;
                    }
                    else
                        iFTResult = Types.IFTResult.NoEffect;
                    break;
                case Types.tIFT.MC0_:
                    if (nDice > nTargetMorale)
                    {
                        iFTResult = Types.IFTResult.Breaks;
                    }
                    else if (nDice == nTargetMorale)
                        iFTResult = Types.IFTResult.Pins;
                    else
                        iFTResult = Types.IFTResult.NoEffect;
                    break;
                case Types.tIFT.MC1_:
                    if (nDice > nTargetMorale - 1)
                    {
                        iFTResult = Types.IFTResult.Breaks;
                    }
                    else if (nDice == nTargetMorale - 1)
                        iFTResult = Types.IFTResult.Pins;
                    else
                        iFTResult = Types.IFTResult.NoEffect;
                    break;
                case Types.tIFT.MC2_:
                    if (nDice > nTargetMorale - 2)
                    {
                        iFTResult = Types.IFTResult.Breaks;
                    }
                    else if (nDice == nTargetMorale - 2)
                        iFTResult = Types.IFTResult.Pins;
                    else
                        iFTResult = Types.IFTResult.NoEffect;
                    break;
                case Types.tIFT.MC3_:
                    if (nDice > nTargetMorale - 3)
                    {
                        iFTResult = Types.IFTResult.Breaks;
                    }
                    else if (nDice == nTargetMorale - 3)
                        iFTResult = Types.IFTResult.Pins;
                    else
                        iFTResult = Types.IFTResult.NoEffect;
                    break;
                case Types.tIFT.MC4_:
                    if (nDice > nTargetMorale - 4)
                    {
                        iFTResult = Types.IFTResult.Breaks;
                    }
                    else if (nDice == nTargetMorale - 4)
                        iFTResult = Types.IFTResult.Pins;
                    else
                        iFTResult = Types.IFTResult.NoEffect;
                    break;
                case Types.tIFT.CTC_:
                    iFTResult = Types.IFTResult.NoEffect;
                    break;
                default:
                    break;
            }
            // ELR 
            if (cTarget.bIsSniper == false && cTarget.bIsHero == false && nTargetBroken == false && cTarget.bIsCrew == false)
            {
                switch (_tIFT)
                {
                    case Types.tIFT.MC0_:

                        if (nDice > nTargetMorale + cTarget.nELR)
                        {
                            iFTResult = Types.IFTResult.BreaksELR;
                        }
                        break;
                    case Types.tIFT.MC1_:
                        if (nDice > nTargetMorale - 1 + cTarget.nELR)
                        {
                            iFTResult = Types.IFTResult.BreaksELR;
                        }
                        break;
                    case Types.tIFT.MC2_:
                        if (nDice > nTargetMorale - 2 + cTarget.nELR)
                        {
                            iFTResult = Types.IFTResult.BreaksELR;
                        }
                        break;
                    case Types.tIFT.MC3_:
                        if (nDice > nTargetMorale - 3 + cTarget.nELR)
                        {
                            iFTResult = Types.IFTResult.BreaksELR;
                        }
                        break;
                    case Types.tIFT.MC4_:
                        if (nDice > nTargetMorale - 4 + cTarget.nELR)
                        {
                            iFTResult = Types.IFTResult.BreaksELR;
                        }
                        break;
                    default:
                        break;
                }
            }
        }
      
        // Heroes are never left pinned.
        if (iFTResult == Types.IFTResult.Pins && cTarget.bIsHero == true)
        {
            iFTResult = Types.IFTResult.NoEffect;
        }


   
        // A half-squad crew that would be Ked is eliminated instead.
        if (iFTResult == Types.IFTResult.Ked && cTarget.pInfantry.bIsHalfSquadCrew == true)
        {
            iFTResult = Types.IFTResult.KIAed;
        }
        string sHOB = " ";
        if (headOfBattleResult != Types.HeadOfBattleResult.NoEffect)
            sHOB += headOfBattleResult.ToString();
        string sDRM = " ";
        // This recovers the raw roll for the log text, such as " (9+2)" when nDRM is 2.
        int nOriginalDice = nDice - nDRM;
        if (nDRM != 0)
            if (nDRM > 0)
            {
                sDRM = " (" + nOriginalDice.ToString() + "+" + nDRM.ToString() + ")";
            }
            else
            {
                sDRM = " (" + nOriginalDice.ToString() + "-" + (nDRM * -1).ToString() + ")";
            }
        // For leaders and snipers, every K-type outcome is replaced by WoundSeverity. A plain
        // Wounds outcome keeps the broken and ELR part, so KedBroken becomes WoundsBroken. Only
        // these replaced outcomes are logged for leaders and snipers.
        if (cTarget.bIsLeader || cTarget.bIsSniper)
        {
            if (iFTResult == Types.IFTResult.Ked || iFTResult == Types.IFTResult.KedBroken || iFTResult == Types.IFTResult.KedBrokenELR)
            {
                Types.IFTResult woundSeverity = WoundSeverity(cTarget);
                if (woundSeverity == Types.IFTResult.Wounds)
                {
                    if (iFTResult == Types.IFTResult.KedBroken)
                    {
                        iFTResult = Types.IFTResult.WoundsBroken;
                    }
                    else if (iFTResult == Types.IFTResult.KedBrokenELR)
                    {
                        iFTResult = Types.IFTResult.WoundsBrokenELR;
                    }
                    else
                        iFTResult = woundSeverity;
                }
                else
                    iFTResult = woundSeverity;
                // Snipers never take the ELR form of a break or wound; it is reduced to the plain
                // form.
                if (cTarget.bIsSniper == true)
                {
                    if (iFTResult == Types.IFTResult.WoundsBrokenELR)
                    {
                        iFTResult = Types.IFTResult.WoundsBroken;
                    }
                    if (iFTResult == Types.IFTResult.BreaksELR)
                    {
                        iFTResult = Types.IFTResult.Breaks;
                    }
                }
                m_sDebug = m_sDebug + iFTResult.ToString() + " " + _tIFT.ToString().Replace("_", "") + " " + nDice.ToString() + sDRM + " " + sHOB + cTarget.sDebugName;
            }
        }
        else if (cTarget.bIsHero)
        {
            // Heroes turn any break or K outcome into WoundSeverity's result, and only that case
            // is written to the log.
            if ((iFTResult == Types.IFTResult.Ked) || (iFTResult == Types.IFTResult.Breaks) || (iFTResult == Types.IFTResult.BreaksELR) || (iFTResult == Types.IFTResult.KedBroken) || (iFTResult == Types.IFTResult.KedBrokenELR))
            {
                iFTResult = WoundSeverity(cTarget);
                m_sDebug = m_sDebug + iFTResult.ToString() + " " + _tIFT.ToString().Replace("_", "") + " " + nDice.ToString() + sDRM + " " + sHOB + cTarget.sDebugName;
            }
        }
        else
        {

            // Ordinary counters always log their outcome, ending the line with sNewLine.
            m_sDebug = m_sDebug + iFTResult.ToString() + " " + _tIFT.ToString().Replace("_", "") + " " + nDice.ToString() + sDRM + " " + sHOB + cTarget.sDebugName + sNewLine;

        }

        return iFTResult;
    }



    /// <summary>
    /// Resolves one fire attack on a hex and applies it. It first looks up three results from
    /// theIFT with the same column and dice: the final result with nFinalDRM, a crew result with a
    /// fixed +2, and a rider result from the raw roll. Non-concealed targets get the nFirePower
    /// results; concealed targets are then handled again with FirePowerVsConcealed.
    /// </summary>
    public void Calc_Apply_IFTResult(Hex h, Types.ActionType actionType, Counter cFirer, pSmallWeapon pSW, Types.Fraction _fraction, int nDiceA, int nDiceB, string sDebugDRM, float nFirePower, float FirePowerVsConcealed, float FirePowerVsVehicle, int nFinalDRM, int nEmplacedDRM, bool bImuneToCowering, bool bInexperienced, bool bCriticalHit, bool bFristFire)
    {
        // This fixed +2 is the only thing that sets the crew row tIFT_A apart from the rider row
        // tIFT_B.
        int nOriginalDR = 2;

        // When the hex reports rubble damage from this firer, every enemy counter in it receives
        // KIA7 for all three results. The attack then ends without the normal table lookup.
        if (cFirer != null)
            if (h.TakeFireRubbleDamage(world, cFirer, pSW, nFirePower, actionType, nDiceA, nDiceB))
        {
            ApplyIFTResult(h.aEnemyCounter(_fraction), actionType, FirePowerVsVehicle, nDiceA + nDiceB, nFinalDRM, Types.tIFT.KIA7, Types.tIFT.KIA7, Types.tIFT.KIA7, true, 0);
            return;
        }
        Types.tIFT tIFT_A = Types.tIFT.NE__;
        Types.tIFT tIFT_B = Types.tIFT.NE__;
        string sCoweringHr = " ";

        int nDRM = 0;
        int nDR = 0;
        int nColumn = getFirePowerColumn(nFirePower);
        string sDebugDRR = "";

        // nDRM holds the raw roll and nDR the modified roll; both are used only in the log text.
        nDR = nDiceA + nDiceB;
        nDRM = nDR;
        nDR = nDRM + nFinalDRM;

        
        Types.tIFT tIFT_Final = Types.tIFT.NE__;
        int nDR_Final = 0;
        // Firepower below 1 leaves every result at NE__, but the targets below are still processed
        // with that NE__.
        if (nFirePower < 1)
        {
            if (nFirePower > 0)
            m_sDebug = m_sDebug + "Miss No Hit " + sNewLine;
        }
        else
        {

            // Doubles shift the firepower column through CoweringColumn, twice for inexperienced
            // firers. A negative column ends the whole attack with nothing applied.
            if (nDiceA == nDiceB && !bImuneToCowering)
            {
                sCoweringHr = " Cowering ";
                nColumn = CoweringColumn(nColumn);
                if (bInexperienced)
                    nColumn = CoweringColumn(nColumn);
                if (nColumn < 0)
                    return;
            }
            // Each row index is clamped to 0–15 before reading theIFT. Dice 6+6 with +5 gives 17,
            // which is read as row 15.
            nDR_Final = (nDiceA + nDiceB + nFinalDRM);
            if (nDR_Final > 15)
                nDR_Final = 15;
            if (nDR_Final < 0)
                nDR_Final = 0;
            tIFT_Final = theIFT[nDR_Final, nColumn];

            tIFT_A = Types.tIFT.NE__;
            nDR_Final = (nDiceA + nDiceB + nOriginalDR);
            if (nDR_Final > 15)
                nDR_Final = 15;
            if (nDR_Final < 0)
                nDR_Final = 0;
            tIFT_A = theIFT[nDR_Final, nColumn];


            tIFT_B = Types.tIFT.NE__;
            nDR_Final = (nDiceA + nDiceB);
            if (nDR_Final > 15)
                nDR_Final = 15;
            if (nDR_Final < 0)
                nDR_Final = 0;
            tIFT_B = theIFT[nDR_Final, nColumn];

            sDebugDRR = sDebugDRR = " (DR " + nDRM.ToString() + ")";
            if (nFinalDRM != 0)
                if (nFinalDRM > 0)
                {
                    sDebugDRR = " (DR " + nDRM.ToString() + " DRM+" + nFinalDRM.ToString() + ")";
                }
                else
                {
                    sDebugDRR = " (DR " + nDRM.ToString() + " DRM-" + (nFinalDRM * -1).ToString() + ")";
                }



            m_sDebug = m_sDebug + "FP " + nFirePower.ToString() + " " + nDR.ToString() + sDebugDRR + sCoweringHr + tIFT_Final.ToString().Replace("_", "") + " " + sDebugDRM + sNewLine;

        }
        List<Counter> aCounters = new List<Counter>();
        List<Counter> cCounters = null;
        List<Counter> cCounters_Concealed = null;

        // First fire and normal fire draw the concealed and non-concealed target lists through
        // different hex queries.
        if (bFristFire)
        {
             cCounters = h.aEnemyFirstFireOn_NonConcealedCounter(_fraction);
             cCounters_Concealed = h.aEnemyFirstFireOn_ConcealedCounter(_fraction);
        }
        else
        {
            cCounters = h.aEnemyNonConcealedCounter(_fraction);
            cCounters_Concealed = h.aEnemyConcealedCounter(_fraction);
        }
        // Sniper fire picks a single target from both lists and then treats it as non-concealed.
        // With no target, nothing is applied.
        if (actionType == Types.ActionType.Fire_Sniper)
        {
            Counter cTarget = Functions.GetOneSniperTarget(cCounters, cCounters_Concealed);
            cCounters.Clear();
            cCounters_Concealed.Clear();
            if (cTarget != null)
                cCounters.Add(cTarget);
            else
                return;
        }
        Counter cTarget_Vehicle = null;



        // Infantry not manning a gun are hit as a group. Only a vehicle with an open hatch, loaded
        // riders or no armor is a target, and the last such vehicle in the list is the one used.
        foreach (Counter c in cCounters)
        {
            if(c.bIsInfantry && !c.bIsManningGun)
                aCounters.Add(c);
            else if (c.bIsVehicle)
            {
                if (c.bHatchIsOpen || c.bHasLoadedRiders || c.bUnArmored)
                {
                    cTarget_Vehicle = c;
                }
            }
        }
        if (aCounters.Count > 0)
        {
            ApplyyIFTResult_OnInfantry(aCounters, tIFT_Final, Types.IFT_Source.IFT, bCriticalHit);
        }
        // Guns and unarmored vehicles get the vehicle firepower and the raw roll. Other qualifying
        // vehicles get the crew and rider results from the table.
        if (cTarget_Vehicle != null)
        {
            if (cTarget_Vehicle.bIsGun)
            {
                ApplyyIFTResult_On_Gun(cTarget_Vehicle, actionType, FirePowerVsVehicle, nDiceA + nDiceB, bCriticalHit, nEmplacedDRM);
            }
            else if (cTarget_Vehicle.bUnArmored)
            {
                ApplyyIFTResult_On_Unarmored_Vehicle(cTarget_Vehicle, actionType, FirePowerVsVehicle, nDiceA + nDiceB, nFinalDRM, tIFT_Final, bCriticalHit);
            }
            else
            {
                ApplyyIFTResult_On_CE_or_Riders_Vehicle(cTarget_Vehicle, tIFT_A, tIFT_B, bCriticalHit);
            }
        }
        // fp vs concealed
        tIFT_A = Types.tIFT.NE__;
        tIFT_B = Types.tIFT.NE__;
        tIFT_Final = Types.tIFT.NE__;
        // Concealed targets are rolled again with the concealed firepower but the same dice, so
        // doubles cower here too. Below 1 firepower the results stay NE__.
        if (FirePowerVsConcealed >= 1 && cCounters_Concealed.Count > 0)
        {


            nDRM = 0;
            nDR = 0;
            nColumn = getFirePowerColumn(FirePowerVsConcealed);

            nDR = nDiceA + nDiceB;
            nDRM = nDR;
            nDR = nDRM + nFinalDRM;

            tIFT_Final = Types.tIFT.NE__;

            if (nDiceA == nDiceB && !bImuneToCowering)
            {
                sCoweringHr = " Cowering ";
                nColumn = CoweringColumn(nColumn);
                if (bInexperienced)
                    nColumn = CoweringColumn(nColumn);
                // Returning here skips the concealed targets only, because the non-concealed ones
                // were already applied.
                if (nColumn < 0)
                    return;
            }

            nDR_Final = (nDiceA + nDiceB + nFinalDRM);
            if (nDR_Final > 15)
                nDR_Final = 15;
            if (nDR_Final < 0)
                nDR_Final = 0;
            tIFT_Final = theIFT[nDR_Final, nColumn];

            tIFT_A = Types.tIFT.NE__;
            nDR_Final = (nDiceA + nDiceB + nOriginalDR);
            if (nDR_Final > 15)
                nDR_Final = 15;
            if (nDR_Final < 0)
                nDR_Final = 0;
            tIFT_A = theIFT[nDR_Final, nColumn];


            tIFT_B = Types.tIFT.NE__;
            nDR_Final = (nDiceA + nDiceB);
            if (nDR_Final > 15)
                nDR_Final = 15;
            if (nDR_Final < 0)
                nDR_Final = 0;
            tIFT_B = theIFT[nDR_Final, nColumn];

            sDebugDRR = sDebugDRR = " (DR " + nDRM.ToString() + ")";
            if (nFinalDRM != 0)
                if (nFinalDRM > 0)
                {
                    sDebugDRR = " (DR " + nDRM.ToString() + " DRM+" + nFinalDRM.ToString() + ")";
                }
                else
                {
                    sDebugDRR = " (DR " + nDRM.ToString() + " DRM-" + (nFinalDRM * -1).ToString() + ")";
                }
            m_sDebug = m_sDebug + "FP vs ? " + FirePowerVsConcealed.ToString() + " " + nDR.ToString() + sDebugDRR + sCoweringHr + tIFT_Final.ToString().Replace("_", "") + " " + sDebugDRM + sNewLine;

            }



        // Concealed targets are sorted and applied the same way, even when the concealed firepower
        // was below 1 and every result is NE__.
        aCounters.Clear();
        cTarget_Vehicle = null;

        if (cCounters_Concealed.Count > 0)
        {
            foreach (Counter c in cCounters_Concealed)
            {
                if (c.bIsInfantry && !c.bIsManningGun)
                    aCounters.Add(c);
                else if (c.bIsVehicle)
                {
                    if (c.bHatchIsOpen || c.bHasLoadedRiders || c.bUnArmored)
                    {
                        cTarget_Vehicle = c;
                    }
                }
            }
            if (aCounters.Count > 0)
            {
                ApplyyIFTResult_OnInfantry(aCounters, tIFT_Final, Types.IFT_Source.IFT, bCriticalHit);
            }
            if (cTarget_Vehicle != null)
            {
                if (cTarget_Vehicle.bIsGun)
                {
                    ApplyyIFTResult_On_Gun(cTarget_Vehicle, actionType, FirePowerVsVehicle, nDiceA + nDiceB, bCriticalHit, nEmplacedDRM);
                }
                else if (cTarget_Vehicle.bUnArmored)
                {
                    ApplyyIFTResult_On_Unarmored_Vehicle(cTarget_Vehicle, actionType, FirePowerVsVehicle, nDiceA + nDiceB, nFinalDRM, tIFT_Final, bCriticalHit);
                }
                else
                {
                    ApplyyIFTResult_On_CE_or_Riders_Vehicle(cTarget_Vehicle, tIFT_A, tIFT_B, bCriticalHit);
                }
            }

        }


    }




    /// <summary>
    /// Computes the table results without applying them: it returns the final result and writes the
    /// crew result (roll plus nCE_DRM) and the rider result (raw roll) to the ref arguments.
    /// </summary>
    public Types.tIFT CalcIFTResult(int nDiceA, int nDiceB, string sDebugDRM, float nFirePower, int nFinalDRM, int nCE_DRM, bool bImuneToCowering, bool bInexperienced, ref Types.tIFT iftr_vs_Crew, ref Types.tIFT iftr_vs_Riders)
    {

        string sCoweringHr = " ";
        // On this early return, and on the cowering return below, the ref results keep whatever
        // values the caller passed in.
        if (nFirePower < 1)
        {
            if (nFirePower > 0)
                m_sDebug = m_sDebug + "Miss No Hit " + sNewLine;
            return Types.tIFT.NE__;
        }
        int nDRM = 0;
        int nDR = 0;
        int nColumn = getFirePowerColumn(nFirePower);

        nDR = nDiceA + nDiceB;
        nDRM = nDR;
        nDR = nDRM + nFinalDRM;

        Types.tIFT tIFT_Final = Types.tIFT.NE__;
        // Cowering is handled as in Calc_Apply_IFTResult: one column shift for doubles, two for
        // inexperienced firers, and NE__ when the column drops below 0.
        if (nDiceA == nDiceB && !bImuneToCowering)
        {
            sCoweringHr = " Cowering ";
            nColumn = CoweringColumn(nColumn);
            if (bInexperienced)
                nColumn = CoweringColumn(nColumn);
            if (nColumn < 0)
                return Types.tIFT.NE__;
        }

        int nDR_Final = (nDiceA + nDiceB + nFinalDRM);
        if (nDR_Final > 15)
            nDR_Final = 15;
        if (nDR_Final < 0)
            nDR_Final = 0;
        tIFT_Final = theIFT[nDR_Final, nColumn];

        iftr_vs_Crew = Types.tIFT.NE__;
        // The crew row uses nCE_DRM in place of nFinalDRM and is clamped to 0–15 the same way.
        // Dice 2+3 with nCE_DRM 2 reads row 7.
        nDR_Final = (nDiceA + nDiceB + nCE_DRM);
        if (nDR_Final > 15)
            nDR_Final = 15;
        if (nDR_Final < 0)
            nDR_Final = 0;
        iftr_vs_Crew = theIFT[nDR_Final, nColumn];

        iftr_vs_Riders = Types.tIFT.NE__;
        nDR_Final = (nDiceA + nDiceB);
        if (nDR_Final > 15)
            nDR_Final = 15;
        if (nDR_Final < 0)
            nDR_Final = 0;
        iftr_vs_Riders = theIFT[nDR_Final, nColumn];

        string sDebugDRR = " (DR " + nDRM.ToString() + ")";
        if (nFinalDRM != 0)
            if (nFinalDRM > 0)
            {
                sDebugDRR = " (DR " + nDRM.ToString() + " DRM+" + nFinalDRM.ToString() + ")";
            }
            else
            {
                sDebugDRR = " (DR " + nDRM.ToString() + " DRM-" + (nFinalDRM * -1).ToString() + ")";
            }
        m_sDebug = m_sDebug + "FP " + nFirePower.ToString() + " " + nDR.ToString() + sDebugDRR + sCoweringHr + tIFT_Final.ToString().Replace("_", "") + " " + sDebugDRM + sNewLine;

        return tIFT_Final;
    }

    #endregion
}
