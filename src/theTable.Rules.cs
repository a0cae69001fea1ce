using System;
using System.Collections.Generic;
using UnityEngine;
using myFunctions;

/// <summary>
/// Firepower columns, to-hit and to-kill, morale, leader and close-combat rules the other pieces
/// use. Chances are worked out from theIFT, theTHT and the unit values; dice are rolled only where
/// a result is applied.
/// </summary>
public partial class theTable
{
    World world;
    Types.Nationality m_AlliedNation;
    bool m_bLastFFMO;

    public theTable(World _world)
    {
        world = _world;
    }

    /// <summary>
    /// The fire calculation log shown by GameUI.showFireCalculation; shared by every table.
    /// </summary>
    public string sDebug
    {
        get { return m_sDebug; }
        set { m_sDebug = value; }
    }

    public void setPlayerNations(gamePlayer PlayerA, gamePlayer PlayerB, ref Types.Nationality AlliedNation, ref Types.Nationality AxisNation)
    {
        foreach (gamePlayer p in new gamePlayer[] { PlayerA, PlayerB })
        {
            if (p == null) continue;
            if (p.Fraction == Types.Fraction.Allied) AlliedNation = p.m_Nationality;
            else if (p.Fraction == Types.Fraction.Axis) AxisNation = p.m_Nationality;
        }
        m_AlliedNation = AlliedNation;
    }

    #region IFT columns and 2d6 chances
    /// <summary>
    /// Firepower of each theIFT column: half points from 1 to 4.5, then whole points up to 36.
    /// </summary>
    static float[] aColumnFP;
    /// <summary>
    /// Per column the highest modified roll that still gives a morale check or worse.
    /// </summary>
    static int[] aLastMC;
    /// <summary>
    /// aLowerThanDR[n - 2] is the chance that 2d6 rolls n or less.
    /// </summary>
    static float[] aLowerThanDR;

    // A static constructor runs after every static field initializer of all pieces, so theIFT is
    // filled when the columns are read here.
    static theTable()
    {
        int nColumns = theIFT.GetLength(1);
        aColumnFP = new float[nColumns];
        aLastMC = new int[nColumns];
        for (int c = 0; c < nColumns; c++)
        {
            aColumnFP[c] = c < 8 ? 1f + c * 0.5f : c - 3;
            aLastMC[c] = -1;
            for (int r = 0; r < theIFT.GetLength(0); r++)
            {
                if (bIsMC(theIFT[r, c]) || bIsK(theIFT[r, c]) || bIsKIA(theIFT[r, c])) aLastMC[c] = r;
            }
        }
        aLowerThanDR = new float[11];
        float f = 0;
        for (int n = 2; n <= 12; n++)
        {
            f += fDice2(n);
            aLowerThanDR[n - 2] = f;
        }
    }

    /// <summary>
    /// Chance of exactly n on 2d6.
    /// </summary>
    static float fDice2(int n)
    {
        if (n < 2 || n > 12) return 0;
        return (6 - Mathf.Abs(n - 7)) / 36f;
    }

    /// <summary>
    /// The column whose firepower is the highest not above fFirePower; below 1 it is column 0.
    /// </summary>
    public static int getFirePowerColumn(float fFirePower)
    {
        int n = 0;
        for (int i = 0; i < aColumnFP.Length; i++)
        {
            if (fFirePower >= aColumnFP[i]) n = i;
        }
        return n;
    }

    /// <summary>
    /// The firepower the column of fFirePower stands for, e.g. 5.5 gives 5 and 40 gives 36.
    /// </summary>
    public static float fColumnFirePower(float fFirePower)
    {
        return aColumnFP[getFirePowerColumn(fFirePower)];
    }

    /// <summary>
    /// The firepower brackets a cowering attack steps down through.
    /// </summary>
    static readonly float[] aCoweringFP = { 1, 2, 4, 6, 8, 12, 16, 20, 24, 30, 36 };

    /// <summary>
    /// Cowering fires one bracket to the left: the column of the next lower bracket below the
    /// one the firepower is in, e.g. 7 FP (bracket 6) fires on 4, 2.5 on 1; below the 2 bracket
    /// it is off the table (-1).
    /// </summary>
    static int CoweringColumn(int nColumn)
    {
        if (nColumn < 0) return -1;
        int i = aCoweringFP.Length - 1;
        while (i > 0 && aCoweringFP[i] > aColumnFP[nColumn]) i--;
        return i == 0 ? -1 : getFirePowerColumn(aCoweringFP[i - 1]);
    }

    static Types.tIFT IFT(int nDR, int nColumn)
    {
        return theIFT[Mathf.Clamp(nDR, 0, theIFT.GetLength(0) - 1), nColumn];
    }

    static int nMCValue(Types.tIFT t)
    {
        switch (t)
        {
            case Types.tIFT.MC1_: return 1;
            case Types.tIFT.MC2_: return 2;
            case Types.tIFT.MC3_: return 3;
            case Types.tIFT.MC4_: return 4;
        }
        return 0;
    }

    /// <summary>
    /// Chance that 2d6 rolls n or less: 0 below 2, 1 from 12 on.
    /// </summary>
    public static float getLowerThanPercent(int n)
    {
        if (n < 2) return 0;
        if (n >= 12) return 1;
        return aLowerThanDR[n - 2];
    }

    public static float getLowerThanPercent(Types.ProbaType p)
    {
        return getLowerThanPercent((int)p);
    }

    /// <summary>
    /// Sums fEffect over every table result the 2d6 roll plus nDRM can give in the column of fFP.
    /// </summary>
    static float fIFTChance(float fFP, int nDRM, Func<Types.tIFT, int, float> fEffect)
    {
        if (fFP < 1) return 0;
        int nColumn = getFirePowerColumn(fFP);
        float f = 0;
        for (int n = 2; n <= 12; n++)
        {
            f += fDice2(n) * fEffect(IFT(n + nDRM, nColumn), n);
        }
        return f;
    }

    /// <summary>
    /// Chance that a good order unit of morale nMoral breaks or is reduced, without leader.
    /// </summary>
    public float fGetProbabilityToBreak(float fFP, int nMoral, int nDRM)
    {
        return fIFTChance(fFP, nDRM, (t, n) =>
        {
            if (bIsKIA(t) || bIsK(t)) return 1f;
            if (bIsMC(t)) return 1f - getLowerThanPercent(nMoral - nMCValue(t));
            return 0f;
        });
    }

    /// <summary>
    /// Chance that an unarmored vehicle is wrecked or immobilized (K or KIA on its line).
    /// </summary>
    public float getVehicleLinePercent(float fFP, int nDRM)
    {
        return fIFTChance(fFP, nDRM, (t, n) => (bIsKIA(t) || bIsK(t)) ? 1f : 0f);
    }

    /// <summary>
    /// Unarmored vehicle line: KIA wrecks (burning on an original roll of 3 or less), K
    /// immobilizes, a morale check stuns the crew.
    /// </summary>
    public Types.VehicleStatusResult getVehicelLineResult(float fFP, int nDice, int nFinalDRM)
    {
        Types.VehicleStatusResult r = Types.VehicleStatusResult.Miss;
        if (fFP >= 1)
        {
            Types.tIFT t = IFT(nDice + nFinalDRM, getFirePowerColumn(fFP));
            if (bIsKIA(t)) r = nDice <= 3 ? Types.VehicleStatusResult.BurningWreck : Types.VehicleStatusResult.Wreck;
            else if (bIsK(t)) r = Types.VehicleStatusResult.Immobilized;
            else if (bIsMC(t)) r = Types.VehicleStatusResult.Stun;
        }
        m_sDebug += "Vehicle line FP " + fFP + " DR " + nDice + " DRM " + nFinalDRM + " " + r + sNewLine;
        return r;
    }
    #endregion

    #region morale, leaders, heroes
    /// <summary>
    /// d6: 1-4 wounds, 5-6 kills; an SMC already wounded is killed.
    /// </summary>
    public Types.IFTResult WoundSeverity(Counter c)
    {
        int dr = Functions.Dice6();
        Types.IFTResult r = (dr >= 5 || c.pInfantry.bIsWounded) ? Types.IFTResult.KIAed : Types.IFTResult.Wounds;
        m_sDebug += " Wound severity dr " + dr + " " + r + " " + c.sDebugName + sNewLine;
        return r;
    }

    /// <summary>
    /// Heat of battle after an unmodified 2 on a morale check, one d6. A broken unit may rally
    /// hardened (1-2) or surrender (6); a good order MMC may produce a hero (1), a hardened hero
    /// (2), harden (3-4) or go berserk (5); an SMC hardens on 1-3.
    /// </summary>
    public Types.HeadOfBattleResult HeadOfBattle(Counter cTarget, bool bBroken, ref Types.IFTResult iFTResult)
    {
        int dr = Functions.Dice6();
        Types.HeadOfBattleResult r = Types.HeadOfBattleResult.NoEffect;
        iFTResult = Types.IFTResult.NoEffect;
        if (bBroken)
        {
            if (dr <= 2 && cTarget.bIsMMC)
            {
                r = Types.HeadOfBattleResult.BattleHardening;
                iFTResult = Types.IFTResult.UnBreaks;
            }
            else if (dr == 6)
            {
                r = Types.HeadOfBattleResult.Surrender;
            }
        }
        else if (cTarget.bIsSMC)
        {
            if (dr <= 3 && !cTarget.bIsLeader) r = Types.HeadOfBattleResult.BattleHardening;
        }
        else
        {
            switch (dr)
            {
                case 1: r = Types.HeadOfBattleResult.Hero; break;
                case 2: r = Types.HeadOfBattleResult.BattleHardening_Hero; break;
                case 3:
                case 4: r = Types.HeadOfBattleResult.BattleHardening; break;
                case 5: r = Types.HeadOfBattleResult.Berserk; break;
            }
        }
        m_sDebug += " Heat of battle dr " + dr + " " + r + " " + cTarget.sDebugName + sNewLine;
        return r;
    }

    /// <summary>
    /// The two best living leaders of the list, lowest leader DRM first. False when none.
    /// </summary>
    public static bool GetLeader(List<Counter> counters, ref Counter LeaderA, ref Counter LeaderB)
    {
        LeaderA = null;
        LeaderB = null;
        foreach (Counter c in counters)
        {
            if (c == null || !c.bIsLeader || c.pInfantry.bIsKIAed) continue;
            if (LeaderA == null || c.pInfantry.nLeaderDRM < LeaderA.pInfantry.nLeaderDRM)
            {
                LeaderB = LeaderA;
                LeaderA = c;
            }
            else if (LeaderB == null || c.pInfantry.nLeaderDRM < LeaderB.pInfantry.nLeaderDRM)
            {
                LeaderB = c;
            }
        }
        return LeaderA != null;
    }

    /// <summary>
    /// As the Counter overload, reporting the morale of the leader chosen (0 without one).
    /// </summary>
    public static int GetLeaderDRM(Counter LeaderA, Counter LeaderB, ref int nLeaderMoral)
    {
        Counter leader = null;
        int nDRM = GetLeaderDRM(LeaderA, LeaderB, ref leader);
        nLeaderMoral = leader != null ? leader.pInfantry.nMoral : 0;
        return nDRM;
    }

    /// <summary>
    /// -1 when the list holds a good order hero, else 0.
    /// </summary>
    public static int GetHeroDRM(List<Counter> counters)
    {
        foreach (Counter c in counters)
        {
            if (c != null && c.bIsHero && !c.bIsBroken_OR_Desperate_OR_StunShock && !c.pInfantry.bIsKIAed) return -1;
        }
        return 0;
    }

    /// <summary>
    /// A leader other than the firer directs a support weapon; only a helping (negative) DRM is
    /// used, and SW_Leader is that leader or null.
    /// </summary>
    public static int GetLeaderDRM_SW(Counter cFirer, List<Counter> aCounters, ref Counter SW_Leader)
    {
        List<Counter> a = new List<Counter>();
        foreach (Counter c in aCounters)
        {
            if (c != cFirer) a.Add(c);
        }
        Counter A = null;
        Counter B = null;
        SW_Leader = null;
        if (!GetLeader(a, ref A, ref B)) return 0;
        int nDRM = GetLeaderDRM(A, B, ref SW_Leader);
        if (nDRM >= 0)
        {
            SW_Leader = null;
            return 0;
        }
        return nDRM;
    }

    /// <summary>
    /// A new leader after a good self rally, 2d6: 2-3 a 9-1, 4-6 an 8-1, 7-9 an 8-0, 10-11 a 7-0,
    /// 12 a 6+1. Russian leaders have one morale less. nMoral gets the morale.
    /// </summary>
    public Types.LeaderType LeaderCreation(Types.Nationality nationality, ref int nMoral)
    {
        int n = Functions.Dice2x6();
        Types.LeaderType lt;
        if (n <= 3) { lt = Types.LeaderType.One; nMoral = 9; }
        else if (n <= 6) { lt = Types.LeaderType.One; nMoral = 8; }
        else if (n <= 9) { lt = Types.LeaderType.Zero; nMoral = 8; }
        else if (n <= 11) { lt = Types.LeaderType.Zero; nMoral = 7; }
        else { lt = Types.LeaderType.PlusOne; nMoral = 6; }
        if (nationality == Types.Nationality.Russian && nMoral > 6) nMoral--;
        m_sDebug += "Leader creation " + n + " " + lt + " " + nMoral + sNewLine;
        return lt;
    }

    /// <summary>
    /// Pre-AFV-attack task check: a PTC with the hex leader's DRM; failing pins. Heroes pass.
    /// </summary>
    public bool bStandsPAATC(Counter c)
    {
        if (!c.bIsInfantry || c.bIsHero) return true;
        Types.HeadOfBattleResult hob = Types.HeadOfBattleResult.NoEffect;
        int nDRM = 0;
        if (!c.bIsLeader)
        {
            Counter leader = null;
            nDRM = GetLeaderDRM(c.actualCounterHex.aFriendlyCounter(c.Fraction), ref leader);
        }
        Types.IFTResult r = CalcStatusResult_For_Infantry(Types.tIFT.PTC_, c, nDRM, ref hob);
        if (r != Types.IFTResult.Pins) return true;
        c.TakeInfantryDamage(r, Types.HeadOfBattleResult.NoEffect, Types.IFT_Source.PAATC, false);
        return false;
    }

    /// <summary>
    /// A leader whose squads all failed the PAATC stays behind pinned with them.
    /// </summary>
    public void LeaderFailsPAATC(Counter c)
    {
        m_sDebug += "PAATC failed with squads " + c.sDebugName + sNewLine;
        c.TakeInfantryDamage(Types.IFTResult.Pins, Types.HeadOfBattleResult.NoEffect, Types.IFT_Source.PAATC, false);
    }

    /// <summary>
    /// One line per broken unit that can rally here: its chance (2d6 + 4 if desperate + rally DRM
    /// at most its morale) and its flag.
    /// </summary>
    public string sGetRallyDescription(Hex h, Types.Fraction f)
    {
        string s = "";
        Counter leader = null;
        int nLeaderDRM = h.GetRallyDRM(f, false, ref leader);
        int nSelfDRM = h.GetRallyDRM(f, true, ref leader);
        foreach (Counter c in h.aFriendlyCounter(f))
        {
            if (!c.bIsInfantry || !c.bIsBroken_OR_Desperate_OR_StunShock || c.bIsKIAed) continue;
            int nDRM = h.bFriendlyUnBrokenLeader_forRally(f) && !c.bIsLeader ? nLeaderDRM : nSelfDRM;
            if (c.bIsBrokenDesperate) nDRM += 4;
            float fChance = getLowerThanPercent(c.pInfantry.nMoral - nDRM);
            s += PercentToString(fChance) + Functions.sGetFlagSymbol(c) + sLeaderDRM(nDRM) + sNewLine;
        }
        return s;
    }
    #endregion

    #region to hit
    /// <summary>
    /// Basic to-hit number from theTHT: rows vehicle, vehicle (red), infantry, infantry (red),
    /// area; columns of six hexes.
    /// </summary>
    public static int GetBasicToHit(int nRange, bool bRed, Types.TH_TargetType TargetType)
    {
        int nRow = 4;
        if (TargetType == Types.TH_TargetType.VehicleTargetType) nRow = bRed ? 1 : 0;
        else if (TargetType == Types.TH_TargetType.InfantryTargetType) nRow = bRed ? 3 : 2;
        int nColumn = Mathf.Clamp((Mathf.Max(nRange, 1) - 1) / 6, 0, theTHT.GetLength(1) - 1);
        return theTHT[nRow, nColumn];
    }

    /// <summary>
    /// To-hit DRM of the gun: short barrels lose accuracy past 6 and 18 hexes, long ones gain past
    /// 12 (very long past 6 and 18), guns of 40 mm or less lose one past 12. Indirect fire
    /// (mortar, smoke) is not modified.
    /// </summary>
    public static int nGunSizeRangeToHitModifcator(int nGunCaliber, int nRange, Types.GunSize GunSize, bool bIndirect, bool bAsTactic)
    {
        if (bIndirect) return 0;
        int nDRM = 0;
        switch (GunSize)
        {
            case Types.GunSize.Short:
                if (nRange > 6) nDRM++;
                if (nRange > 18) nDRM++;
                break;
            case Types.GunSize.Long:
                if (nRange > 12) nDRM--;
                break;
            case Types.GunSize.VeryLong:
                if (nRange > 6) nDRM--;
                if (nRange > 18) nDRM--;
                break;
        }
        if (nGunCaliber > 0 && nGunCaliber <= 40 && nRange > 12) nDRM++;
        return nDRM;
    }

    /// <summary>
    /// The final to-hit number (a hit needs 2d6 below it): the basic number less every DRM of
    /// GetTo_HIT_DRM. Terrain counts against infantry targets, vehicle cover and size against
    /// vehicles. sIcons gets the modifiers for the description.
    /// </summary>
    int nGetFinalToHit(Types.ActionType FireActionType, Types.TH_TargetType TargetType, Counter cFirer, Hex hFirer, ref pSmallWeapon pSW, Counter cTarget, Hex hTarget, int nRange, Types.ActionType TargetMove, bool bAsTactic, ref Counter cLeader, ref string sIcons, ref bool bWall, ref bool bFFMO)
    {
        int nBasicTH = 0, nGunSize = 0, nClose = 0, nTerrain = 0, nVehicleCover = 0, nHatch = 0, nMoved = 0, nEngine = 0, nIntensive = 0, nHindrance = 0;
        int nSize = 0, nAquired = 0, nStunPin = 0, nVsMoving = 0, nOutCA = 0, nRunning = 0, nFirerSmoke = 0, nTargetSmoke = 0, nSWLeader = 0, nLATW = 0, nAirBurst = 0;
        bool bBocage = false, bHedge = false, bEmplaced = false, bHigh = false;
        string sTerrain = "", sHindrance = "", sFirerSmoke = "", sTargetSmoke = "";
        GetTo_HIT_DRM(FireActionType, TargetType, cFirer, hFirer, ref pSW, cTarget, hTarget, nRange, ref nBasicTH, ref nGunSize, ref nClose, ref nTerrain, ref nVehicleCover, ref nHatch, ref nMoved, ref nEngine, ref nIntensive, ref nHindrance,
            ref bWall, ref bBocage, ref bHedge, ref bEmplaced, ref bHigh, ref nSize, ref nAquired, ref sTerrain, ref sHindrance, ref nStunPin, ref nVsMoving, ref nOutCA, ref nRunning,
            ref nFirerSmoke, ref nTargetSmoke, ref sFirerSmoke, ref sTargetSmoke, ref nSWLeader, ref cLeader, ref nLATW, ref nAirBurst, TargetMove, bAsTactic);
        int nDRM = nGunSize + nClose + nHatch + nMoved + nEngine + nIntensive + nHindrance + nAquired + nStunPin + nVsMoving + nOutCA + nRunning + nFirerSmoke + nTargetSmoke + nSWLeader + nLATW + nAirBurst;
        bool bWHB = false;
        if (TargetType == Types.TH_TargetType.VehicleTargetType)
        {
            nDRM += nVehicleCover + nSize;
            if (bWall || bBocage) nDRM += 1;
        }
        else if (TargetType == Types.TH_TargetType.InfantryTargetType)
        {
            nTerrain = getWallHedgeTerrain(hTarget, nTerrain, bWall, bBocage, bHedge, ref bWHB);
            nDRM += nTerrain + (bHigh ? 1 : 0);
        }
        bFFMO = nTerrain + nHindrance + nTargetSmoke == 0 && bIsMoving(TargetMove);
        if (bFFMO && TargetType == Types.TH_TargetType.InfantryTargetType) nDRM--;
        sIcons = sCloseRange(nClose) + sTargetSizeRed(nSize) + sTargetSizeGreen(nSize) + sMovedThisTurn(nMoved) + (nVsMoving > 0 ? sMovingTargetLeft() : "") + sOutSide_CA(nOutCA)
            + sStunDRM(nStunPin) + sLeaderDRM(nSWLeader + nAquired) + sGetHindranceString(sFirerSmoke) + sGetHindranceString(sHindrance) + sGetHindranceString(sTargetSmoke)
            + sGetTerrainString(hTarget, bWall, bBocage, bHedge, FireActionType, nVehicleCover, nHatch) + sGetWallBocageHullDownString(bWall, bBocage) + sGetHightAdvantageString(bHigh) + (bEmplaced ? sSandBags() : "");
        m_sDebug += "TH " + nBasicTH + " DRM " + nDRM + (sTerrain != "" ? " " + sTerrain : "") + sNewLine;
        return nBasicTH - nDRM;
    }

    static bool bIsMoving(Types.ActionType a)
    {
        return a == Types.ActionType.RunInfantry || a == Types.ActionType.MoveInfantry || a == Types.ActionType.AssaultMoveInfantry;
    }

    /// <summary>
    /// HE firepower of a gun by calibre, as on the IFT.
    /// </summary>
    public static float fHE_FirePower(int nGunCaliber)
    {
        if (nGunCaliber < 20) return 0;
        if (nGunCaliber < 40) return 2;
        if (nGunCaliber < 50) return 4;
        if (nGunCaliber < 70) return 6;
        if (nGunCaliber < 80) return 8;
        if (nGunCaliber < 100) return 12;
        if (nGunCaliber < 120) return 16;
        if (nGunCaliber < 150) return 20;
        return 24;
    }

    int nGunCaliberOf(Counter cFirer, pSmallWeapon pSW)
    {
        if (cFirer.bIsVehicle) return cFirer.pTank.vehicleValuesInput.nGunCaliber;
        return pSW != null ? pSW.nGunCaliber : 0;
    }

    /// <summary>
    /// Basic to-kill of the weapon against cTarget, the calibre for the range modifier (-1 for
    /// LATW, whose number already depends on range) and whether it is HE. False when nothing can
    /// fire.
    /// </summary>
    bool bGetBasicToKill(Counter cFirer, Counter cTarget, int nRange, Types.ActionType FireActionType, ref pSmallWeapon pLATW, ref int nBasicToKill, ref int nCaliber, ref bool bHE)
    {
        bHE = FireActionType == Types.ActionType.Fire_HE_Vehicle;
        if (FireActionType == Types.ActionType.Fire_LATW || FireActionType == Types.ActionType.Fire_LATW_OutDoor)
        {
            pLATW = cFirer.getBestLATW(nRange);
            if (pLATW == null) return false;
            nBasicToKill = pLATW.nAPBasic_To_Kill(nRange);
            nCaliber = -1;
            return true;
        }
        if (!cFirer.bIsVehicle || !cFirer.pTank.bCanFire_MA) return false;
        VehicleValuesInput v = cFirer.pTank.vehicleValuesInput;
        nCaliber = v.nGunCaliber;
        if (FireActionType == Types.ActionType.Fire_HEAT) { nBasicToKill = v.nHEATBasicToKill; nCaliber = -1; }
        else if (bHE) nBasicToKill = cTarget.bUnArmored ? v.nHEBasicToKill_vs_Unarmored : v.nHEBasicToKill;
        else nBasicToKill = cTarget.bUnArmored ? v.nAPBasicToKill_vs_Unarmored : v.nAPBasicToKill;
        return true;
    }

    static Counter TargetVehicle(Hex hTarget, List<Counter> aMovingTargets)
    {
        if (aMovingTargets != null)
        {
            foreach (Counter c in aMovingTargets)
            {
                if (c != null && c.bIsVehicle) return c;
            }
        }
        return hTarget.TheVehicleInHex;
    }

    static int nArmor(int nAF)
    {
        return nAF == 99 ? 0 : nAF;
    }

    /// <summary>
    /// To-hit and to-kill of a main gun (AP, HEAT, HE) or LATW against the vehicle in hTarget, or
    /// the moving one in aMovingTargets facing MoveDirection. fPercent is hit times kill; a
    /// turreted target is hit on the turret half the time.
    /// </summary>
    public Types.FireAttackDescription Desc_MainGun_VehicleAPHEToHit(Hex hTarget, List<Counter> aMovingTargets, Types.VehicleDirection MoveDirection, int nRange, Counter cFirer, Hex hFirer, Types.ActionType FireActionType, ref int nFinalToHit, ref string sDescription, bool bWithDescription, ref Counter cLeader, bool bAsTactic)
    {
        Types.FireAttackDescription fad = new Types.FireAttackDescription(hTarget);
        Counter cTarget = TargetVehicle(hTarget, aMovingTargets);
        pSmallWeapon pLATW = null;
        int nBasicToKill = 0, nCaliber = 0;
        bool bHE = false;
        if (cFirer == null || cTarget == null || !bGetBasicToKill(cFirer, cTarget, nRange, FireActionType, ref pLATW, ref nBasicToKill, ref nCaliber, ref bHE))
        {
            return fad;
        }
        string sIcons = "";
        bool bWall = false, bFFMO = false;
        int nTH = nGetFinalToHit(FireActionType, Types.TH_TargetType.VehicleTargetType, cFirer, hFirer, ref pLATW, cTarget, hTarget, nRange, Types.ActionType.undefinded, bAsTactic, ref cLeader, ref sIcons, ref bWall, ref bFFMO);
        if (MoveDirection >= Types.VehicleDirection.NO && MoveDirection <= Types.VehicleDirection.NW) cTarget.TargetArmor(hFirer, MoveDirection);
        else cTarget.TargetArmor(hFirer);
        int nHullAF = cTarget.GetTargetHullArmor();
        int nTurretAF = cTarget.bIsTurreted ? cTarget.GetTargetTurretArmor() : nHullAF;
        int nRangeDRM = 0;
        float fHull = Calculations.fCalcAPArmorDestruction(nBasicToKill, nCaliber, nArmor(nHullAF), nRange, 1, bHE, ref nRangeDRM);
        float fTurret = Calculations.fCalcAPArmorDestruction(nBasicToKill, nCaliber, nArmor(nTurretAF), nRange, 1, bHE, ref nRangeDRM);
        float fHit = getLowerThanPercent(nTH - 1);
        fad.fPercent = fHit * (fHull + fTurret) / 2f;
        fad.nFinalToHit = nTH;
        fad.FinalToKill = nBasicToKill + nRangeDRM;
        fad.Target_VCAarmor = cTarget.Target_VCAarmor;
        fad.Target_TCAarmor = cTarget.bIsTurreted ? cTarget.Target_TCAarmor : Types.Target_TCAarmor.non;
        fad.bWallVehicle = bWall;
        fad.bIntensive = cFirer.bIsVehicle && cFirer.pTank.bMustIntensive_Fire_MA;
        fad.bCanFire = fHit > 0 && fad.FinalToKill > 1;
        nFinalToHit = nTH;
        if (bWithDescription)
        {
            string s = OverAllPercentToString(fad.fPercent) + (pLATW != null ? sGetLATWSymbol(pLATW) : sGetGunSymbol(cFirer, FireActionType, pLATW)) + Functions.sGetFlagSymbol(cFirer);
            HeadLine(ref s, "To Hit");
            s += PercentToString(fHit) + sIcons + sNewLine;
            HeadLine(ref s, "To Kill");
            s += sGetBasicToKill(fad.FinalToKill, FireActionType, pLATW) + sGunSizeRange_ToKillDRM(nRangeDRM, nTurretAF);
            if (cTarget.bIsTurreted) s += sTurretArmorDisplay(fad.Target_TCAarmor) + sGetArmorSprite(nTurretAF) + PercentToString(fTurret);
            s += sHullArmorDisplay(fad.Target_VCAarmor) + sGetArmorSprite(nHullAF) + PercentToString(fHull);
            s += sGetOutOfAmmoPercentShellGun(cFirer, FireActionType, pLATW);
            sDescription = s;
        }
        fad.sDebug = "TH " + nTH + " TK " + fad.FinalToKill + " AF " + nHullAF + "/" + nTurretAF;
        return fad;
    }

    /// <summary>
    /// Resolves a main gun or LATW shot at the vehicle in hTarget: C+D against the final to-hit
    /// (a 2 is critical and doubles the to-kill), C below D hits a turret, then A+B against the
    /// to-kill less the armour: at or under it wrecks (burning on 3 or less), one over shocks, two
    /// over immobilizes, else ricochet or dud. nTK gets the margin.
    /// </summary>
    public Types.VehicleStatusResult Calc_AP_HE_Hit(Counter cFirer, Hex hFirer, ref pSmallWeapon pSW, Hex hTarget, int nRange, Types.ActionType FireActionType, int nDiceA, int nDiceB, int nDiceC, int nDiceD, ref bool bTurretHit, ref bool bCriticalHit, Types.ActionType TargetMove, ref int nTK)
    {
        Counter cTarget = hTarget.TheVehicleInHex;
        int nBasicToKill = 0, nCaliber = 0;
        bool bHE = false;
        if (cFirer == null || cTarget == null || !bGetBasicToKill(cFirer, cTarget, nRange, FireActionType, ref pSW, ref nBasicToKill, ref nCaliber, ref bHE))
        {
            return Types.VehicleStatusResult.Miss;
        }
        string sIcons = "";
        bool bWall = false, bFFMO = false;
        Counter cLeader = null;
        int nTH = nGetFinalToHit(FireActionType, Types.TH_TargetType.VehicleTargetType, cFirer, hFirer, ref pSW, cTarget, hTarget, nRange, TargetMove, false, ref cLeader, ref sIcons, ref bWall, ref bFFMO);
        int nTH_DR = nDiceC + nDiceD;
        m_sDebug += "To hit " + nTH_DR + " < " + nTH;
        if (nTH_DR >= nTH)
        {
            m_sDebug += " Miss" + sNewLine;
            if (hTarget.bIsInWater) return Types.VehicleStatusResult.MissWater;
            return bWall ? Types.VehicleStatusResult.MissWall : Types.VehicleStatusResult.Miss;
        }
        bCriticalHit = nTH_DR == 2;
        bTurretHit = cTarget.bIsTurreted && nDiceC < nDiceD;
        cTarget.TargetArmor(hFirer);
        int nAF = nArmor(bTurretHit ? cTarget.GetTargetTurretArmor() : cTarget.GetTargetHullArmor());
        int nFinalToKill = Calculations.nGetRangeToKillNumber(nBasicToKill, nCaliber, nRange, bHE);
        if (bCriticalHit) nFinalToKill *= 2;
        nTK = nFinalToKill - nAF;
        int nTK_DR = nDiceA + nDiceB;
        Types.VehicleStatusResult r;
        if (nFinalToKill <= 1 || nTK_DR == 12) r = Types.VehicleStatusResult.Dud;
        else if (nTK_DR <= nTK) r = nTK_DR <= 3 ? Types.VehicleStatusResult.BurningWreck : Types.VehicleStatusResult.Wreck;
        else if (nTK_DR == nTK + 1) r = cTarget.bUnArmored ? Types.VehicleStatusResult.Immobilized : Types.VehicleStatusResult.Shocked;
        else if (nTK_DR == nTK + 2) r = Types.VehicleStatusResult.Immobilized;
        else r = bHE ? Types.VehicleStatusResult.Dud : Types.VehicleStatusResult.Ricochet;
        m_sDebug += " hit" + (bTurretHit ? " turret" : " hull") + (bCriticalHit ? " critical" : "") + " TK " + nFinalToKill + " AF " + nAF + " DR " + nTK_DR + " " + r + sNewLine;
        return r;
    }

    /// <summary>
    /// To-hit, then HE firepower of a gun or mortar at an infantry or area target. Smoke returns 1
    /// on a hit. Area fire halves, a critical hit (to-hit 2) doubles. nFinalDRM gets the target's
    /// terrain, nEmplacedDRM +2 for an emplaced gun there.
    /// </summary>
    public float Calc_MainGun_FirePower(Hex hTarget, int nRange, Counter cFirer, Hex hFirer, ref pSmallWeapon pSW, Types.ActionType FireActionType, Types.ActionType TargetMove, bool bIsFirstFire, int nDiceC, int nDiceD, ref float FirePowerVsConcealed, ref float FirePowerVsVehicle, ref bool bCriticalHit, ref int nEmplacedDRM, ref int nFinalDRM)
    {
        FirePowerVsConcealed = 0;
        FirePowerVsVehicle = 0;
        if (cFirer == null || (cFirer.bIsVehicle && !cFirer.pTank.bCanFire_MA)) return 0;
        Types.TH_TargetType tt = FireActionType == Types.ActionType.Fire_HE_Infantry ? Types.TH_TargetType.InfantryTargetType : Types.TH_TargetType.AreaTargetType;
        string sIcons = "";
        bool bWall = false, bFFMO = false;
        Counter cLeader = null;
        int nTH = nGetFinalToHit(FireActionType, tt, cFirer, hFirer, ref pSW, null, hTarget, nRange, TargetMove, false, ref cLeader, ref sIcons, ref bWall, ref bFFMO);
        bool bHit = nDiceC + nDiceD < nTH;
        m_sDebug += FireActionType + " to hit " + (nDiceC + nDiceD) + " < " + nTH + (bHit ? " hit" : " miss") + sNewLine;
        if (FireActionType == Types.ActionType.Fire_Smoke) return bHit ? 1 : 0;
        if (!bHit) return 0;
        bCriticalHit = nDiceC + nDiceD == 2;
        float fFP = fHE_FirePower(nGunCaliberOf(cFirer, pSW));
        if (FireActionType == Types.ActionType.Fire_Area) fFP /= 2;
        if (bCriticalHit) fFP *= 2;
        FirePowerVsConcealed = fFP;
        FirePowerVsVehicle = fFP;
        Counter cGun = hTarget.TheVehicleInHex;
        nEmplacedDRM = (cGun != null && cGun.bIsGun && cGun.bEmplaced) ? 2 : 0;
        bool bWHB = false;
        nFinalDRM = getWallHedgeTerrain(hTarget, hTarget.getTerrainDRM(), bWall, false, false, ref bWHB);
        return fFP;
    }

    /// <summary>
    /// Chance to hit and harm the infantry in h with a gun's or mortar's HE: to-hit times the
    /// average result chance of the targets under the terrain DRM.
    /// </summary>
    public Types.FireAttackDescription Desc_MainGun_InfantryToHit(Hex h, int nRange, Counter cFirer, Types.ActionType FireActionType, Types.ActionType TargetMove, ref bool bFFMO, ref bool bWallHedgeBocage, ref int nToHit, ref string sDescription, bool bWithDescription, bool bAsTactic, ref Counter cLeader)
    {
        Types.FireAttackDescription fad = new Types.FireAttackDescription(h);
        if (cFirer == null || (cFirer.bIsVehicle && !cFirer.pTank.bCanFire_MA)) return fad;
        pSmallWeapon pSW = null;
        string sIcons = "";
        bool bWall = false;
        Types.TH_TargetType tt = FireActionType == Types.ActionType.Fire_HE_Infantry ? Types.TH_TargetType.InfantryTargetType : Types.TH_TargetType.AreaTargetType;
        int nTH = nGetFinalToHit(FireActionType, tt, cFirer, cFirer.actualCounterHex, ref pSW, null, h, nRange, TargetMove, bAsTactic, ref cLeader, ref sIcons, ref bWall, ref bFFMO);
        float fFP = fHE_FirePower(nGunCaliberOf(cFirer, pSW));
        if (FireActionType == Types.ActionType.Fire_Area) fFP /= 2;
        int nTEM = getWallHedgeTerrain(h, h.getTerrainDRM(), bWall, false, false, ref bWallHedgeBocage);
        List<Counter> aTargets = h.aEnemy_Non_Concealed_InfantryCounter_NotManningGun(cFirer.Fraction);
        aTargets.AddRange(h.aEnemy_Concealed_InfantryCounter_NotManningGun(cFirer.Fraction));
        float fEffect = (world != null && aTargets.Count > 0) ? getIFTResultPercent(fFP, nTEM, true, false, aTargets) : getIFTResultPercent(fFP, nTEM);
        float fHit = getLowerThanPercent(nTH - 1);
        fad.firePower = fFP;
        fad.fPercent = fHit * fEffect;
        fad.nFinalToHit = nTH;
        fad.bWallVehicle = bWall;
        fad.bIntensive = cFirer.bIsVehicle && cFirer.pTank.bMustIntensive_Fire_MA;
        fad.bCanFire = fHit > 0 && fFP >= 1;
        nToHit = nTH;
        if (bWithDescription)
        {
            string s = OverAllPercentToString(fad.fPercent) + sGetGunSymbol(cFirer, FireActionType, pSW) + Functions.sGetFlagSymbol(cFirer);
            HeadLine(ref s, "To Hit");
            s += PercentToString(fHit) + sIcons + sNewLine;
            HeadLine(ref s, "Effect");
            s += PercentToString(fEffect) + "FP " + fFP + " " + sGetTerrainString(h, bWall, false, false, FireActionType, 0, 0);
            if (cFirer.bIsVehicle) s += sGetOutOfAmmoPercentShellGun(cFirer, FireActionType, pSW);
            sDescription = s;
        }
        return fad;
    }

    /// <summary>
    /// Chance that smoke lands in h: the area to-hit of the vehicle's gun or the infantry's best
    /// mortar.
    /// </summary>
    public float Desc_MainGun_Smoke_ToHit(Types.ActionType FireActionType, Hex h, int nRange, Counter cFirer, ref pSmallWeapon pSW, Types.ActionType TargetMove, ref bool bWall, ref int nToHit, ref string sDescription, bool bWithDescription)
    {
        if (cFirer == null) return 0;
        if (cFirer.bIsVehicle && !cFirer.pTank.bCanFire_MA) return 0;
        if (cFirer.bIsInfantry && cFirer.getBestMTR(nRange) == null) return 0;
        string sIcons = "";
        bool bFFMO = false;
        Counter cLeader = null;
        nToHit = nGetFinalToHit(FireActionType, Types.TH_TargetType.AreaTargetType, cFirer, cFirer.actualCounterHex, ref pSW, null, h, nRange, TargetMove, false, ref cLeader, ref sIcons, ref bWall, ref bFFMO);
        float fHit = getLowerThanPercent(nToHit - 1);
        if (bWithDescription)
        {
            string s = OverAllPercentToString(fHit) + sGetGunSymbol(cFirer, FireActionType, pSW) + Functions.sGetFlagSymbol(cFirer);
            HeadLine(ref s, "Smoke");
            s += PercentToString(fHit) + sIcons + sGetOutOfAmmoPercentShellGun(cFirer, FireActionType, pSW);
            if (cFirer.bIsVehicle) s += sNewLine + sGetWooferString(cFirer);
            sDescription = s;
        }
        return fHit;
    }
    #endregion

    #region IFT fire
    /// <summary>
    /// DRM of fire from hFirer into hTarget: terrain (wall and hedge counted), hindrance, hill,
    /// smoke; on first fire at a moving target in the open -1 FFMO, and -1 FFNAM unless assault
    /// moving. bTerrain false leaves terrain out (flamethrower).
    /// </summary>
    int nGetFireDRM(Hex hFirer, Hex hTarget, Types.ActionType TargetMove, bool bIsFirstFire, bool bTerrain, ref string sDebugDRM, ref string sIcons)
    {
        bool bWall = false, bBocage = false, bHedge = false, bHill = false, bConcealedTerrain = false, bWHB = false;
        string sHindrance = "", sFirerSmoke = "", sTargetSmoke = "";
        int nHindrance = hFirer.GetHindranceTo(hTarget, ref bWall, ref bBocage, ref bHedge, ref sHindrance, ref bHill, TargetMove);
        int nTerrain = hTarget.getTerrainDRM(ref bConcealedTerrain, TargetMove);
        nTerrain = getWallHedgeTerrain(hTarget, nTerrain, bWall, bBocage, bHedge, ref bWHB);
        int nFirerSmoke = 0, nTargetSmoke = 0;
        GetSmokeDRM(hFirer, hTarget, ref nFirerSmoke, ref nTargetSmoke, ref sFirerSmoke, ref sTargetSmoke);
        int nHill = bHill ? 1 : 0;
        int nDRM = nHindrance + nHill + nFirerSmoke + nTargetSmoke + (bTerrain ? nTerrain : 0);
        sDebugDRM += (nTerrain != 0 ? " Terrain+" + nTerrain : "") + (nHindrance != 0 ? " Hindrance+" + nHindrance : "") + (bHill ? " Hill+1" : "") + (nFirerSmoke + nTargetSmoke > 0 ? " Smoke+" + (nFirerSmoke + nTargetSmoke) : "");
        sIcons += sGetHindranceString(sFirerSmoke) + sGetHightAdvantageString(bHill) + sGetHindranceString(sHindrance) + sGetHindranceString(sTargetSmoke)
            + (bTerrain ? sGetTerrainString(hTarget, bWall, bBocage, bHedge, Types.ActionType.undefinded, 0, 0) : "");
        m_bLastFFMO = nHindrance + nFirerSmoke + nTargetSmoke + nTerrain == 0 && !bConcealedTerrain && !bHill;
        if (bIsFirstFire && bIsMoving(TargetMove))
        {
            if (m_bLastFFMO)
            {
                nDRM--;
                sDebugDRM += " FFMO-1";
                sIcons += "<sprite=" + (int)Types.FireSymbolType.FireOnRunningNoCover + ">";
            }
            if (TargetMove != Types.ActionType.AssaultMoveInfantry)
            {
                nDRM--;
                sDebugDRM += " FFNAM-1";
                sIcons += "<sprite=" + (int)Types.FireSymbolType.FireOnRunningGreen + ">";
            }
        }
        return nDRM;
    }

    /// <summary>
    /// Rifle, MG, IFE, PRC and sniper fire of the firers at hTarget. FirePower and
    /// FirePowerVsConcealed are the sums of the firers that can fire; nFinalDRM adds the best
    /// helping leader, hero or sniper DRM, running and the fire DRM. Leader directed or
    /// SMC/vehicle fire is immune to cowering. aMGs gets the MGs that fire. Returns FirePower.
    /// </summary>
    public float Calc_FirePower_IFT(ref string sDebugDRM, Hex hTarget, int nRange, List<Counter> aFirers, Types.ActionType TargetMoveActionType, Types.ActionType FireActionType, ref float FirePower, ref float FirePowerVsConcealed, ref int nFinalDRM, ref int nEmplacedDRM, ref bool bImuneToCowering, ref bool bInexperienced, bool bIsFirstFire, ref string sFireDescription, bool bWithFireDescription, List<pSmallWeapon> aMGs, ref Counter FiringLeader)
    {
        FirePower = 0;
        FirePowerVsConcealed = 0;
        nFinalDRM = 0;
        nEmplacedDRM = 0;
        FiringLeader = null;
        bInexperienced = false;
        bImuneToCowering = true;
        sFireDescription = "";
        if (aFirers == null || aFirers.Count == 0 || hTarget == null) return 0;
        Hex hFirer = aFirers[0].actualCounterHex;
        Types.Fraction f = aFirers[0].Fraction;
        string sFirers = "";
        bool bRunning = false;
        bool bMMCFires = false;
        int nSniperDRM = 0;
        foreach (Counter c in aFirers)
        {
            if (c == null || c.bIsKIAed) continue;
            float fFP = 0;
            float fVsConcealed = 0;
            if (c.bIsVehicle)
            {
                if (FireActionType == Types.ActionType.Fire_MG)
                {
                    bool bNormalRange = false;
                    c.Vehicle_GetFireCombination(hTarget, nRange, hTarget.getTargetTyp(f), ref bNormalRange, bIsFirstFire);
                }
                fFP = c.VehicleGet_One_MG_IFE_FirePower(nRange, FireActionType == Types.ActionType.Fire_Sniper ? Types.ActionType.Fire_MG : FireActionType, bIsFirstFire, ref sFirers, bWithFireDescription, aMGs);
                fVsConcealed = fFP / 2;
            }
            else if (c.bIsInfantry && !c.bIsBroken_OR_Desperate_OR_StunShock && !c.bIsLoadedInVehicle)
            {
                if (c.bIsSniper != (FireActionType == Types.ActionType.Fire_Sniper)) continue;
                if (c.bIsSniper)
                {
                    fFP = c.Get_Sniper_FirePower(FireActionType, nRange, ref sFirers, bWithFireDescription);
                    fVsConcealed = fFP / 2;
                    if (fFP > 0) nSniperDRM = Mathf.Min(nSniperDRM, c.nSniperDRM - c.nWoundedDRM);
                }
                else
                {
                    bool bAssault = false, bPinned = false, bLongRange = false;
                    bool bSquadCanFire = !c.bHas_FirstFired || !c.bHas_SubS_FirstFired;
                    fFP = c.Get_Infantry_FirePowerAtRange(FireActionType, nRange, ref fVsConcealed, bIsFirstFire, ref bAssault, ref bPinned, ref bLongRange, bSquadCanFire, "Calc_FirePower_IFT", ref sFirers, bWithFireDescription, aMGs);
                }
                if (fFP > 0)
                {
                    if (c.bIsRunning) bRunning = true;
                    if (c.bInexperienced) bInexperienced = true;
                    if (c.bIsMMC) bMMCFires = true;
                }
            }
            FirePower += fFP;
            FirePowerVsConcealed += fVsConcealed;
        }
        if (FirePower <= 0) return 0;
        int nLeaderDRM = 0;
        int nHeroDRM = 0;
        if (bMMCFires)
        {
            List<Counter> aStack = hFirer != null ? hFirer.aFriendlyCounter(f) : aFirers;
            nLeaderDRM = GetLeaderDRM(aStack, ref FiringLeader);
            if (nLeaderDRM >= 0 || (FiringLeader != null && !aFirers.Contains(FiringLeader)))
            {
                nLeaderDRM = 0;
                FiringLeader = null;
            }
            nHeroDRM = GetHeroDRM(aFirers);
            bImuneToCowering = FiringLeader != null;
        }
        else if (FireActionType == Types.ActionType.Fire_PRC)
        {
            // Passengers fire under their own leader and hero.
            foreach (Counter c in aFirers)
            {
                if (c.bIsVehicle && c.bHasLoadedPassengers) FiringLeader = c.Get_nPassengerLeader_Hero_DRM(ref nLeaderDRM, ref nHeroDRM);
            }
            if (nLeaderDRM >= 0)
            {
                nLeaderDRM = 0;
                FiringLeader = null;
            }
            bImuneToCowering = FiringLeader != null;
        }
        string sIcons = sLeaderDRM(nLeaderDRM) + sHeroDRM(nHeroDRM) + sSniperDRM(nSniperDRM);
        nFinalDRM = nLeaderDRM + nHeroDRM + nSniperDRM + (bRunning ? 1 : 0);
        sDebugDRM += (nLeaderDRM != 0 ? " Leader" + nLeaderDRM : "") + (nHeroDRM != 0 ? " Hero" + nHeroDRM : "") + (nSniperDRM != 0 ? " Sniper" + nSniperDRM : "") + (bRunning ? " Run+1" : "");
        if (bRunning) sIcons += "<sprite=" + (int)Types.FireSymbolType.Running + ">";
        if (hFirer != null) nFinalDRM += nGetFireDRM(hFirer, hTarget, TargetMoveActionType, bIsFirstFire, true, ref sDebugDRM, ref sIcons);
        Counter cGun = hTarget.TheVehicleInHex;
        if (cGun != null && cGun.bIsGun && cGun.bEmplaced) nEmplacedDRM = 2;
        if (bWithFireDescription)
        {
            sFireDescription = sTargetLines(hTarget, f, FirePower, FirePowerVsConcealed, nFinalDRM, bImuneToCowering, bInexperienced, bIsFirstFire, sFirers, sIcons, FireActionType == Types.ActionType.Fire_Area);
        }
        return FirePower;
    }

    /// <summary>
    /// Flamethrower fire of one infantry unit or vehicle: its FT firepower, half against
    /// concealed; terrain does not count and there is no cowering.
    /// </summary>
    public float Calc_FirePower_FlameThrower(ref string sDebugDRM, Hex hTarget, int nRange, Counter FT_Firer, ref pSmallWeapon pFT, Types.ActionType TargetMoveActionType, Types.ActionType FireActionType, ref float FirePower, ref float FirePowerVsConcealed, ref int nFinalDRM, ref bool bImuneToCowering, ref bool bInexperienced, bool bIsFirstFire, ref string sFireDescription, bool bWithFireDescription)
    {
        FirePower = 0;
        FirePowerVsConcealed = 0;
        nFinalDRM = 0;
        sFireDescription = "";
        bImuneToCowering = true;
        bInexperienced = false;
        if (FT_Firer == null || hTarget == null) return 0;
        string sFirers = "";
        if (FT_Firer.bIsInfantry)
        {
            if (FT_Firer.bIsBroken_OR_Desperate_OR_StunShock) return 0;
            bool bPinned = false, bLongRange = false;
            FirePower = FT_Firer.Get_Infantry_FlameThrower_FirePowerAtRange(ref pFT, Types.ActionType.Fire_FT_Infantry, nRange, ref FirePowerVsConcealed, bIsFirstFire, ref bPinned, ref bLongRange, "Calc_FirePower_FlameThrower", ref sFirers, bWithFireDescription);
            bInexperienced = FT_Firer.bInexperienced;
        }
        else
        {
            FirePower = FT_Firer.VehicleGet_FT_FirePower(nRange, Types.ActionType.Fire_FT_Infantry, bIsFirstFire, ref sFirers, bWithFireDescription, null);
            FirePowerVsConcealed = FirePower / 2;
        }
        if (FirePower <= 0) return 0;
        string sIcons = "";
        Hex hFirer = FT_Firer.actualCounterHex;
        if (FT_Firer.bIsRunning)
        {
            nFinalDRM++;
            sDebugDRM += " Run+1";
            sIcons += "<sprite=" + (int)Types.FireSymbolType.Running + ">";
        }
        if (hFirer != null) nFinalDRM += nGetFireDRM(hFirer, hTarget, TargetMoveActionType, bIsFirstFire, false, ref sDebugDRM, ref sIcons);
        if (bWithFireDescription)
        {
            sFireDescription = sTargetLines(hTarget, FT_Firer.Fraction, FirePower, FirePowerVsConcealed, nFinalDRM, true, bInexperienced, bIsFirstFire, sFirers, sIcons, false)
                + sGetOutOfAmmoPercentShellGun(FT_Firer, Types.ActionType.Fire_FT_Infantry, pFT);
        }
        return FirePower;
    }

    /// <summary>
    /// The aiming text: the overall chance, the firers, then one line per target from the result
    /// tables (World.Ask), with the DRM icons.
    /// </summary>
    string sTargetLines(Hex hTarget, Types.Fraction f, float fFP, float fFPVsConcealed, int nDRM, bool bImune, bool bInexperienced, bool bIsFirstFire, string sFirers, string sIcons, bool bArea)
    {
        List<Counter> aTargets = bIsFirstFire ? hTarget.aEnemyFirstFireOn_Counter(f) : hTarget.aEnemyCounter(f);
        List<Counter> aInfantry = new List<Counter>();
        foreach (Counter c in aTargets)
        {
            if (c.bIsInfantry && !c.bIsManningGun) aInfantry.Add(c);
        }
        Counter bestLeader = GetBestLeader(aInfantry);
        bool bSomeNotGoodOrder = false;
        foreach (Counter c in aInfantry)
        {
            if (c.bIsBroken_OR_Desperate_OR_StunShock || c.bIsPinned) bSomeNotGoodOrder = true;
        }
        string sLines = "";
        float fSum = 0;
        int nCount = 0;
        foreach (Counter c in aTargets)
        {
            float fp = c.bConcealed ? fFPVsConcealed : fFP;
            float fChance;
            string sLine;
            if (c.bIsInfantry && !c.bIsManningGun)
            {
                fChance = world.Ask(bImune, bInexperienced, fp, nDRM, c, bestLeader);
                sLine = world.Ask(bImune, bInexperienced, fp, nDRM, c, bestLeader, bSomeNotGoodOrder, bArea);
            }
            else if (c.bIsVehicle && (c.bUnArmored || c.bHatchIsOpen || c.bHasLoadedRiders))
            {
                fChance = c.bUnArmored ? getVehicleLinePercent(fp, nDRM) : getIFTResultPercent(fp, nDRM);
                sLine = PercentToString(fChance);
            }
            else continue;
            fSum += fChance;
            nCount++;
            sLines += sLine + Functions.sGetFlagSymbol(c) + (c.bConcealed ? sConcealed() : "") + " " + sIcons + sNewLine;
        }
        string s = OverAllPercentToString(nCount > 0 ? fSum / nCount : 0) + sFirers;
        HeadLine(ref s, "Aiming");
        return s + sLines;
    }
    #endregion

    #region first fire and AI chances
    /// <summary>
    /// Out version for the fire groups: the same as the ref version below.
    /// </summary>
    public float Calc_FGG_IFT_Percent(Types.Fraction f, List<Counter> aFirers, Hex h, int nRange, out int nFinalDRM, out bool bFFAM_NotOG, Types.ActionType MoveActionType, List<Counter> aTargets, out Types.FireVehicle_Combination fireVehicle_Combination, out Types.FireInfantry_Combination fireInfantry_Combination, out bool bFireGun, out bool bFire_FT, out bool bFire_Sniper, bool bIsFirstFire)
    {
        nFinalDRM = 0;
        bFFAM_NotOG = false;
        fireVehicle_Combination = Types.FireVehicle_Combination.Non;
        fireInfantry_Combination = Types.FireInfantry_Combination.Non;
        bFireGun = false;
        bFire_FT = false;
        bFire_Sniper = false;
        return Calc_FGG_IFT_Percent(f, aFirers, h, nRange, ref nFinalDRM, ref bFFAM_NotOG, MoveActionType, aTargets, ref fireVehicle_Combination, ref fireInfantry_Combination, ref bFireGun, ref bFire_FT, ref bFire_Sniper, bIsFirstFire, false);
    }

    /// <summary>
    /// Chance that the group's infantry fire (rifles, MGs, the better of FT, the sniper, or a
    /// vehicle's HE if it has no MG firepower) harms the targets in h: the mean result chance over
    /// the infantry and exposed vehicle targets. bFFAM_NotOG is true when h is not open ground.
    /// </summary>
    public float Calc_FGG_IFT_Percent(Types.Fraction f, List<Counter> aFirers, Hex h, int nRange, ref int nFinalDRM, ref bool bFFAM_NotOG, Types.ActionType MoveActionType, List<Counter> aTargets, ref Types.FireVehicle_Combination fireVehicle_Combination, ref Types.FireInfantry_Combination fireInfantry_Combination, ref bool bFireGun, ref bool bFire_FT, ref bool bFire_Sniper, bool bIsFirstFire, bool bAsTactic)
    {
        if (aFirers == null || aFirers.Count == 0 || h == null) return 0;
        Types.TargetType tt = h.getTargetTyp(f);
        Types.ActionType a = Types.ActionType.Fire_MG;
        Counter cVehicle = null;
        Counter cSniper = null;
        Counter cFT = null;
        foreach (Counter c in aFirers)
        {
            if (c.bIsVehicle)
            {
                bool bNormalRange = false;
                cVehicle = c;
                fireVehicle_Combination = c.Vehicle_GetFireCombination(h, nRange, tt, ref bNormalRange, bIsFirstFire);
            }
            else if (c.bIsSniper) cSniper = c;
            else
            {
                fireInfantry_Combination = c.Infantry_GetFireCombination(h, nRange, tt, true);
                if (a == Types.ActionType.Fire_MG) c.GetFire_IFT_ActionType(ref a, nRange);
                if (c.bHasFT && c.getBestFT(nRange) != null) cFT = c;
            }
        }
        bool bImune = false, bInexperienced = false;
        float fFP = 0, fFPc = 0;
        int nEmplaced = 0;
        string sDebugDRM = "", sDesc = "";
        Counter leader = null;
        List<Counter> aIFT = new List<Counter>();
        foreach (Counter c in aFirers)
        {
            if (!c.bIsSniper) aIFT.Add(c);
        }
        Calc_FirePower_IFT(ref sDebugDRM, h, nRange, aIFT, MoveActionType, a, ref fFP, ref fFPc, ref nFinalDRM, ref nEmplaced, ref bImune, ref bInexperienced, bIsFirstFire, ref sDesc, false, null, ref leader);
        if (cFT != null)
        {
            pSmallWeapon pFT = null;
            float fFT = 0, fFTc = 0;
            int nFTDRM = 0;
            bool bI = true, bX = false;
            Calc_FirePower_FlameThrower(ref sDebugDRM, h, nRange, cFT, ref pFT, MoveActionType, Types.ActionType.Fire_FT_Infantry, ref fFT, ref fFTc, ref nFTDRM, ref bI, ref bX, bIsFirstFire, ref sDesc, false);
            if (fFT > fFP)
            {
                bFire_FT = true;
                fFP = fFT;
                fFPc = fFTc;
                nFinalDRM = nFTDRM;
                bImune = true;
            }
        }
        if (fFP < 1 && cSniper != null)
        {
            List<Counter> aSniper = new List<Counter> { cSniper };
            Calc_FirePower_IFT(ref sDebugDRM, h, nRange, aSniper, MoveActionType, Types.ActionType.Fire_Sniper, ref fFP, ref fFPc, ref nFinalDRM, ref nEmplaced, ref bImune, ref bInexperienced, bIsFirstFire, ref sDesc, false, null, ref leader);
            bFire_Sniper = fFP >= 1;
        }
        bFFAM_NotOG = !m_bLastFFMO;
        if (fFP < 1 && cVehicle != null && myFunctions.Functions.HasFireVehicle_Combination(fireVehicle_Combination, Types.FireVehicle_Combination.HE_Infantry))
        {
            bool bFFMO = false, bWHB = false;
            int nTH = 0;
            Types.FireAttackDescription fad = Desc_MainGun_InfantryToHit(h, nRange, cVehicle, Types.ActionType.Fire_HE_Infantry, MoveActionType, ref bFFMO, ref bWHB, ref nTH, ref sDesc, false, bAsTactic, ref leader);
            bFireGun = fad.fPercent > 0;
            return fad.fPercent;
        }
        if (fFP < 1) return 0;
        List<Counter> aAll = (aTargets != null && aTargets.Count > 0) ? aTargets : h.aEnemyCounter(f);
        List<Counter> aInfantry = new List<Counter>();
        foreach (Counter c in aAll)
        {
            if (c.bIsInfantry) aInfantry.Add(c);
        }
        Counter bestLeader = GetBestLeader(aInfantry);
        float fSum = 0;
        int nCount = 0;
        foreach (Counter c in aAll)
        {
            float fp = c.bConcealed ? fFPc : fFP;
            if (c.bIsInfantry)
            {
                fSum += world != null ? world.Ask(bImune, bInexperienced, fp, nFinalDRM, c, bestLeader) : getIFTResultPercent(fp, nFinalDRM);
                nCount++;
            }
            else if (c.bIsVehicle && (c.bUnArmored || c.bHatchIsOpen || c.bHasLoadedRiders))
            {
                fSum += c.bUnArmored ? getVehicleLinePercent(fp, nFinalDRM) : getIFTResultPercent(fp, nFinalDRM);
                nCount++;
            }
        }
        return nCount > 0 ? fSum / nCount : 0;
    }

    /// <summary>
    /// Best chance of any firer to kill the vehicle in h (or the moving one facing
    /// vehicleDirection) with its main gun (HEAT, AP, then HE) or LATW. bFireGun is true when
    /// some gun or LATW can; nToHit gets the best shot's final to-hit.
    /// </summary>
    public float Calc_FGG_APHE_Percent(Types.Fraction f, List<Counter> aFirers, Hex h, List<Counter> aMovingTargets, Types.VehicleDirection vehicleDirection, int nRange, ref int nToHit, ref bool bFFAM_NotOG, Types.ActionType MoveActionType, ref Types.FireVehicle_Combination fireVehicle_Combination, ref Types.FireInfantry_Combination fireInfantry_Combination, ref bool bFireGun, bool bIsFirstFire)
    {
        float fBest = 0;
        if (aFirers == null || h == null || TargetVehicle(h, aMovingTargets) == null) return 0;
        bFFAM_NotOG = h.getTerrainDRM() > 0;
        foreach (Counter c in aFirers)
        {
            Types.ActionType a = Types.ActionType.undefinded;
            if (c.bIsVehicle)
            {
                bool bNormalRange = false;
                fireVehicle_Combination = c.Vehicle_GetFireCombination(h, nRange, Types.TargetType.Tank, ref bNormalRange, bIsFirstFire);
                if (myFunctions.Functions.HasFireVehicle_Combination(fireVehicle_Combination, Types.FireVehicle_Combination.HEAT)) a = Types.ActionType.Fire_HEAT;
                else if (myFunctions.Functions.HasFireVehicle_Combination(fireVehicle_Combination, Types.FireVehicle_Combination.AP)) a = Types.ActionType.Fire_AP;
                else if (myFunctions.Functions.HasFireVehicle_Combination(fireVehicle_Combination, Types.FireVehicle_Combination.HE_Vehicle)) a = Types.ActionType.Fire_HE_Vehicle;
            }
            else if (c.bIsInfantry)
            {
                fireInfantry_Combination = c.Infantry_GetFireCombination(h, nRange, Types.TargetType.Tank, true);
                if (myFunctions.Functions.HasFireInfantry_Combination(fireInfantry_Combination, Types.FireInfantry_Combination.LATW)) a = Types.ActionType.Fire_LATW;
            }
            if (a == Types.ActionType.undefinded) continue;
            int nTH = 0;
            string s = "";
            Counter leader = null;
            Types.FireAttackDescription fad = Desc_MainGun_VehicleAPHEToHit(h, aMovingTargets, vehicleDirection, nRange, c, c.actualCounterHex, a, ref nTH, ref s, false, ref leader, false);
            if (fad.bCanFire) bFireGun = true;
            if (fad.fPercent > fBest)
            {
                fBest = fad.fPercent;
                nToHit = nTH;
            }
        }
        return fBest;
    }
    #endregion

    #region close combat
    /// <summary>
    /// Close combat value of the attackers (as AttackerGroup: MMCs, +1 for a leader with them) and
    /// their leader and hero DRM; hand-to-hand is -1.
    /// </summary>
    static int nAttackCCV(List<Counter> aAttackers, bool bIsHtoH, ref int nDRM)
    {
        int nCCV = 0;
        bool bMMC = false;
        List<Counter> aGoodOrder = new List<Counter>();
        foreach (Counter c in aAttackers)
        {
            if (c == null || !c.bIsInfantry || c.bIsKIAed || c.pInfantry.nCCV <= 0) continue;
            aGoodOrder.Add(c);
            if (c.bIsMMC)
            {
                nCCV += c.pInfantry.nCCV;
                bMMC = true;
            }
        }
        Counter leader = null;
        nDRM = GetLeaderDRM(aGoodOrder, ref leader) + GetHeroDRM(aGoodOrder) + (bIsHtoH ? -1 : 0);
        if (leader != null) nCCV += bMMC ? 1 : leader.pInfantry.nCCV;
        else if (!bMMC)
        {
            foreach (Counter c in aGoodOrder) nCCV += c.pInfantry.nCCV;
        }
        return nCCV;
    }

    /// <summary>
    /// Chance to eliminate the infantry in h: 2d6 + DRM at most 6 + attacker CCV - defender CCV.
    /// </summary>
    public float GetsCloseCombatDescription_vs_Infantry(Types.Fraction f, List<Counter> aAttackers, Hex h, bool bWithDescription, ref string sDescription, bool bIsHtoH)
    {
        int nDRM = 0;
        int nAttack = nAttackCCV(aAttackers, bIsHtoH, ref nDRM);
        if (nAttack <= 0) return 0;
        int nDefend = 0;
        foreach (Counter c in h.aEnemyCounter(f))
        {
            if (c.bIsInfantry) nDefend += Mathf.Max(c.pInfantry.nCCV, 1);
        }
        float fChance = getLowerThanPercent(6 + nAttack - nDefend - nDRM);
        if (bWithDescription) sDescription = sCloseCombatLine(fChance, h.aEnemyCounter(f), nDRM, true);
        return fChance;
    }

    /// <summary>
    /// Chance to knock out the vehicle in h: 2d6 + DRM at most the attacker CCV, +2 when it is
    /// unarmored or its hatch is open.
    /// </summary>
    public float GetsCloseCombatDescription_vs_Vehicle(Types.Fraction f, List<Counter> aAttackers, Hex h, bool bWithDescription, ref string sDescription, bool bIsHtoH)
    {
        Counter v = h.TheVehicleInHex;
        int nDRM = 0;
        int nAttack = nAttackCCV(aAttackers, bIsHtoH, ref nDRM);
        if (v == null || nAttack <= 0) return 0;
        int nKill = nAttack + ((v.bUnArmored || v.bHatchIsOpen) ? 2 : 0);
        float fChance = getLowerThanPercent(nKill - nDRM);
        if (bWithDescription) sDescription = sCloseCombatLine(fChance, new List<Counter> { v }, nDRM, true);
        return fChance;
    }

    /// <summary>
    /// Infantry and vehicle together: the mean of both chances, both lines in the description.
    /// </summary>
    public float GetsCloseCombatDescription_vs_Vehicle_and_Infantry(Types.Fraction f, List<Counter> aAttackers, Hex h, bool bWithDescription, ref string sDescription, bool bIsHtoH)
    {
        string sInfantry = "", sVehicle = "";
        float fInfantry = GetsCloseCombatDescription_vs_Infantry(f, aAttackers, h, bWithDescription, ref sInfantry, bIsHtoH);
        float fVehicle = GetsCloseCombatDescription_vs_Vehicle(f, aAttackers, h, bWithDescription, ref sVehicle, bIsHtoH);
        if (bWithDescription) sDescription = sInfantry + sVehicle;
        return (fInfantry + fVehicle) / 2f;
    }

    string sCloseCombatLine(float fChance, List<Counter> aTargets, int nDRM, bool bNewLine)
    {
        string s = PercentToString(fChance);
        foreach (Counter c in aTargets) s += Functions.sGetFlagSymbol(c);
        return s + sLeaderDRM(nDRM) + (bNewLine ? sNewLine : "");
    }
    #endregion

    #region rubble and fire
    /// <summary>
    /// One d6 at most this rubbles the building: HE of 70 mm and more on an attack roll of 4 or
    /// less, 1 from 70, 2 from 100, 3 from 150 mm; a wooden building one more.
    /// </summary>
    public static int nGetRubbleNumber(Hex h, Counter cFirer, pSmallWeapon pSW, Types.ActionType actionType, int nDiceA, int nDiceB)
    {
        if (cFirer == null || nDiceA + nDiceB > 4) return 0;
        int nCaliber = cFirer.bIsVehicle ? cFirer.pTank.vehicleValuesInput.nGunCaliber : (pSW != null ? pSW.nGunCaliber : 0);
        int n = nCaliber >= 150 ? 3 : nCaliber >= 100 ? 2 : nCaliber >= 70 ? 1 : 0;
        if (n > 0 && h.terrainType == Types.TerrainType.WooddenBuilding) n++;
        return n;
    }

    /// <summary>
    /// Flamethrowers always may kindle; HE of 4 firepower or more on an attack roll of 4 or less.
    /// </summary>
    public static bool HE_FT_Kindling(Hex h, Counter cFirer, pSmallWeapon pSW, float fFirePower, Types.ActionType actionType, int nDiceA, int nDiceB)
    {
        if (actionType == Types.ActionType.Fire_FT_Infantry) return true;
        return fFirePower >= 4 && nDiceA + nDiceB <= 4;
    }

    /// <summary>
    /// 2d6 at least this kindles the hex: wooden buildings 8, woods, brush, grain, orchard 9,
    /// stone buildings and debris 10, anything else 24 (never); plus the scenario's EC DRM.
    /// </summary>
    public static int nGetKindlingNumber(Hex h, int nEC_DRM)
    {
        switch (h.terrainType)
        {
            case Types.TerrainType.WooddenBuilding: return 8 + nEC_DRM;
            case Types.TerrainType.Woods:
            case Types.TerrainType.Brush:
            case Types.TerrainType.Grain:
            case Types.TerrainType.Orchard:
            case Types.TerrainType.Birchs:
            case Types.TerrainType.Scrub: return 9 + nEC_DRM;
            case Types.TerrainType.StoneBuilding:
            case Types.TerrainType.Debris: return 10 + nEC_DRM;
        }
        return 24;
    }
    #endregion
}
