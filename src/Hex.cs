/*
 * Holds per-hex state that an AI reads to rate moves and fire: cached enemy fire and sight counts
 * and risk percentages, distances to reinforcement points and victory locations, and the hex's
 * terrain, neighbours, tiles and counters. The area lists are filled by createAreas, the range
 * records by CreateRangeInfo and the victory records by creatVPInfos. The setters and queries that
 * index those lists by ID need them filled first. Risk queries read the cached figures of the side
 * that would fire. GetEnemyFireGroups turns that side's area list into FirstFireGroup objects,
 * which bEnemyWantFireAt then asks whether they want to fire. Distance scans that keep a best
 * value keep the largest plain nMPsAway value, or the smallest valid Absolut value, while a few
 * return the first matching record.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;


public partial class Hex : IComparable<Hex> {

    /// <summary>
    /// Sort key for CompareTo; hidden from the Unity inspector but still public so other code can
    /// set it before sorting.
    /// </summary>
    [HideInInspector]
    public float nCompare;


    /// <summary>
    /// Compares the other hex's key against this one, reversing the natural order, so List.Sort
    /// puts the highest nCompare first; keys 3, 8, 5 sort as 8, 5, 3. A null argument throws
    /// because that.nCompare is read.
    /// </summary>
    public int CompareTo(Hex that)
    {
        return that.nCompare.CompareTo(nCompare);
    }

    //################## Protective Hex for AI #################################
    public bool bIsProtective_AI_HexSides;
    /// <summary>
    /// Advance-preparation counters and target hex; ResetPrepareAdvancing clears all three
    /// together.
    /// </summary>
    public int nPrepareAdvancing_MMCs;
    public int nPrepareAdvancing_SMCs;
    public Hex AdvanceToHex;

	/// <summary>
	/// Clears the target hex and both counters so a new preparation pass starts from zero.
	/// </summary>
	public void ResetPrepareAdvancing()
    {
        AdvanceToHex = null;
        nPrepareAdvancing_MMCs = 0;
        nPrepareAdvancing_SMCs = 0;
    }

    public int nBrokenPositionValue;
    /// <summary>
    /// May be null; GetRiskOn_Infantry_Movement checks for null before reading its Allamo flag.
    /// </summary>
    public Sector Sector;
    public bool bIsImportantHex;
    public bool bIsPrimaryBridgeHex;
    /// <summary>
    /// >0 means can reach by human player
    /// </summary>
    public int nHumanRachable;

    public int nHindranceWrecks;


    //### for BIP Action Evaluation
    int m_nAxisCanFire;//number of italian areas that see this hex
    int m_nAlliedCanFire;//number of allied/german areas that see this hex
    int m_nAxisCanFireNormalRange;//number of italian areas that see this hex
    int m_nAlliedCanFireNormalRange;//number of allied/german areas that see this hex
    int m_nAllied_DRM;
    int m_nAxis_DRM;
    float m_fAlliedFirePower;
    float m_fAxisFirePower;
    float m_fAlliedRiskPercent;
    float m_fAxisRiskPercent;
    /// <summary>
    /// This hex rist percentage if enemy wants fire at.
    /// </summary>
    float m_fAllied_Vehicle_RiskPercent;
    /// <summary>
    /// This hex rist percentage if enemy wants fire at.
    /// </summary>
    float m_fAxis_Vehicle_RiskPercent;
    /// <summary>
    /// Risk for Infantry being advancing by a enemy tank
    /// </summary>
    float m_fAllied_Infantry_by_Vehicle_RiskPercent;
    /// <summary>
    /// Risk for Infantry being advancing by a enemy tank
    /// </summary>
    float m_fAxis_Infantry_by_Vehicle_RiskPercent;

    int m_nAllied_Vehicle_FinalToHit;

    int m_nAxis_Vehicle_FinalToHit;

    /// <summary>
    /// Expected sight counts per side; TestCanFireCanSee recounts from the area lists and flags a
    /// mismatch with these.
    /// </summary>
    int m_nAxisCanSee;
    int m_nAlliedCanSee;

    public int nAxisCanFire
    {
        get { return m_nAxisCanFire; }
    }
    public int nAlliedCanFire
    {
        get { return m_nAlliedCanFire; }
    }
    public int nAxisCanFireNormalRange
    {
        get { return m_nAxisCanFireNormalRange; }
    }
    public int nAlliedCanFireNormalRange
    {
        get { return m_nAlliedCanFireNormalRange; }
    }
    public int nAxis_DRM
    {
        get { return m_nAxis_DRM; }
    }
    public int nAllied_DRM
    {
        get { return m_nAllied_DRM; }
    }
    public float fAxisFirePower
    {
        get { return m_fAxisFirePower; }
    }
    public float fAlliedFirePower
    {
        get { return m_fAlliedFirePower; }
    }
    /// <summary>
    /// Reads the Axis-named field, the same pairing fRiskPercent(Allied) uses;
    /// GetRiskOn_Infantry_Movement likewise reads the Allied-named fields for an Axis mover, so
    /// these fields are keyed by the side that would fire.
    /// </summary>
    public float fAlliedRiskPercent
    {
        get { return m_fAxisRiskPercent; }
    }
    /// <summary>
    /// Mirror of fAlliedRiskPercent: the Axis-named property reads the Allied-named field.
    /// </summary>
    public float fAxisRiskPercent
    {
        get { return m_fAlliedRiskPercent; }
    }

    public int nEnemy_InfantryCanMoveTo;
    public int nCanSeeAt_nEnemy_InfantryCanMoveTo;
    public float nCanSeeAt_nEnemy_TankCan_SeeAt_MoveTo;
    public float nCanSeeAt_nEnemy_TankCan_MoveTo;

    private bool m_bFogOn;


    /// <summary>
    /// This hex rist percentage if enemy wants fire at.
    /// </summary>
    public float fAllied_Vehicle_RiskPercent
    {
        // Returns the Axis-named field under the Allied-named property; the next three properties
        // follow the same crossed pairing.
        get { return m_fAxis_Vehicle_RiskPercent; }
    }
    /// <summary>
    /// This hex rist percentage if enemy wants fire at.
    /// </summary>
    public float fAxis_Vehicle_RiskPercent
    {
        get { return m_fAllied_Vehicle_RiskPercent; }
    }
    /// <summary>
    /// Risk for Infantry being advancing by a enemy tank
    /// </summary>
    public float fAllied_Infantry_by_Vehicle_RiskPercent
    {
        get { return m_fAxis_Infantry_by_Vehicle_RiskPercent; }
    }
    /// <summary>
    /// Risk for Infantry being advancing by a enemy tank
    /// </summary>
    public float fAxis_Infantry_by_Vehicle_RiskPercent
    {
        get { return m_fAllied_Infantry_by_Vehicle_RiskPercent; }
    }

    /// <summary>
    /// Maps the given side to the cached risk figure of the other side's field; Undefined or any
    /// other value gives 0.
    /// </summary>
    public float fRiskPercent(Types.Fraction f)
    {
        switch (f)
        {
            case Types.Fraction.Allied:
                return m_fAxisRiskPercent;
            case Types.Fraction.Axis:
                return m_fAlliedRiskPercent;
        }
        return 0;
    }

    /// <summary>
    /// Reads the vehicle risk field named after the given side itself; values other than Allied and
    /// Axis give 0.
    /// </summary>
    public float f_Vehicle_RiskPercent(Types.Fraction f)
    {
        switch (f)
        {
            case Types.Fraction.Allied:
                return m_fAllied_Vehicle_RiskPercent;
            case Types.Fraction.Axis:
                return m_fAxis_Vehicle_RiskPercent;
        }
        return 0;
    }

    public int nAllied_Vehicle_FinalToHit
    {
        get { return m_nAllied_Vehicle_FinalToHit; }
    }

    public int nAxis_Vehicle_FinalToHit
    {
        get { return m_nAxis_Vehicle_FinalToHit; }
    }



    /// <summary>
    /// The Axis branch returns m_fAxis_Vehicle_RiskPercent only when some Allied area can fire. The
    /// Allied branch returns the fAllied_Vehicle_RiskPercent property only when some Axis area can
    /// fire. If no enemy area can fire, the result is 0.
    /// </summary>
    public float old_GetRiskOn_Vehicle_Movement(Types.Fraction f, theTable theTable, Counter thCounter)
    {
        float fRiskPercent = 0;
        if (f == Types.Fraction.Axis)
        {
            if (m_nAlliedCanFire > 0)
                fRiskPercent = m_fAxis_Vehicle_RiskPercent;
        }
        else if (m_nAxisCanFire > 0)
            fRiskPercent = fAllied_Vehicle_RiskPercent;

        return fRiskPercent;
    }

    /// <summary>
    /// Worst-case chance that one enemy area destroys the moving vehicle, keeping the maximum over
    /// all enemy areas that can fire at this hex. No area list is chosen, and the result stays 0,
    /// when the enemy fire count is zero. A non-null theCounter with a pTank is required once any
    /// area can fire.
    /// </summary>
    public float GetRiskOn_Vehicle_Movement(Types.Fraction f, theTable theTable, Counter theCounter)
    {
        float fRiskPercent = 0;
        float risk = 0;
        float vehicle_risk;
        float tank_risk = 0;
        float infantry_risk = 0;
        List<AreaInfo> aAreaInfo = null;
        if (f == Types.Fraction.Axis)
        {
            if (m_nAlliedCanFire > 0)
                aAreaInfo = aAreaAllied;
        }
        else if (m_nAxisCanFire > 0)
            aAreaInfo = aAreaAxis;


        if (aAreaInfo != null)
        {
            foreach (AreaInfo ai in aAreaInfo)
            {
                if (ai.bCanFireAt)
                {

                    // Kill chance against the front turret armour, computed from the area's
                    // final-to-kill number.
                    vehicle_risk = Calculations.fCalcAPArmorDestruction(ai.nVehicle_FinalToKill, theCounter.pTank.vehicleValuesInput.nAf_Front_Turret);
                    // Hull shots are dropped when the area is flagged bWallVehicle, so only the
                    // turret term counts there.
                    if (!ai.bWallVehicle)
                        tank_risk = Calculations.fCalcAPArmorDestruction(ai.nVehicle_FinalToKill, theCounter.pTank.vehicleValuesInput.nAf_Front_Hull);
                    else
                        tank_risk = 0;
                    // The two weights sum to 1, so the blend is a weighted average of turret and
                    // hull kill chances. Example: turret 0.6 and hull 0.3 give 0.25 + 0.175 =
                    // 0.425, and with a 50% to-hit the risk is 0.2125.
                    float p1 = 0.41666666f * vehicle_risk;
                    infantry_risk = 0.5833333f * tank_risk;

                    risk = (p1 + infantry_risk) * ai.fVehicleToHit_Percent;
                    if (risk > fRiskPercent)
                    {
                        fRiskPercent = risk;                        
                    }
                }
            }
        }
        return fRiskPercent;
    }

    /// <summary>
    /// Starts from the larger of the enemy's infantry-by-vehicle risk and its general fire risk,
    /// then adjusts the figure for advancing and for Allamo sectors. The result is never below 0.
    /// </summary>
    public float GetRiskOn_Infantry_Movement(Hex actualCounterHex, Types.Fraction f, theTable theTable, int nMoral, bool bAdvance, bool bAdjacent)
    {
        float fRiskPercent = 0;
        if (f == Types.Fraction.Axis)
        {
            if (m_fAllied_Infantry_by_Vehicle_RiskPercent > m_fAlliedRiskPercent)
                fRiskPercent = m_fAllied_Infantry_by_Vehicle_RiskPercent;
            else
                fRiskPercent = m_fAlliedRiskPercent;
        }
        else
        {
            if (m_fAxis_Infantry_by_Vehicle_RiskPercent > m_fAxisRiskPercent)
                fRiskPercent = m_fAxis_Infantry_by_Vehicle_RiskPercent;
            else
                fRiskPercent = m_fAxisRiskPercent;
        }

        // Advancing into a hex that already holds enemy counters counts as no movement risk.
        if (bAdvance && bHasEnemyCounters(f))
            fRiskPercent = 0;
        else if (Sector != null && Sector.bIsAllamoOrBorderAllamo)
        {
            if (bAdvance)
            {
                if (bIsBuilding)
                    fRiskPercent -= .7f;
                else
                    if (!bNoCover)
                    fRiskPercent -= .3f;
            }
            else
            {
                if (bIsBuilding)
                    fRiskPercent -= .2f;
                else
                    if (!bNoCover)
                    fRiskPercent -= .1f;
            }
        }

            // Clamp so the cover deductions never produce a negative risk.
            if (fRiskPercent < 0)
            fRiskPercent = 0;

        return fRiskPercent;
    }

    //###########################################################################

    public PositionHex DefensiveFirePossibleHex;
    public PositionHex AdvancePossibleHex;
    public PositionHex CloseCombatPossibleHex;



    /// <summary>
    /// Resets every reinforcement-point range record without removing it, so IDs keep their slots.
    /// </summary>
    public void ResetRangeInfo()
    {
        foreach (RangeInfo ri in aRangeInfos)
        {
            ri.Reset();
        }
    }

    /// <summary>
    /// From a reinforcement point to this hex
    /// </summary>
    /// <param name="nID"></param>
    public void CreateRangeInfo(int nID)
    {
        // At most one record is appended per call, so IDs must be created in order from 0. With 2
        // records, nID 2 adds the third, but nID 5 adds one and then throws on the index.
        if (aRangeInfos.Count < nID + 1)
        {
            aRangeInfos.Add(new RangeInfo());
        }
        aRangeInfos[nID].Reset();
    }

    /// <summary>
    /// Expects CreateRangeInfo to have made the slot for rfp.nID; the stored rfp is what later
    /// scans filter on.
    /// </summary>
    public void SetRPInfos(Types.MovementType movementType, ReinForcementsPoint rfp, int nMPsAway)
    {
        RangeInfo ri = aRangeInfos[rfp.nID];

        ri.rfp = rfp;
        // A reinforcement point with no infantry entry hex marks both distances -1 and skips the
        // given value.
        if (rfp.ReinfInfantryHex == null)
        {
            ri.nMPsAwayInfantry = -1;
            ri.nMPsAwayTank = -1;
            return;
        }

        // Any movement type other than InfantryType is stored as the tank distance.
        if (movementType == Types.MovementType.InfantryType)
        {
            ri.nMPsAwayInfantry = nMPsAway;
        }
        else
        {
            ri.nMPsAwayTank = nMPsAway;
        }
    }

    /// <summary>
    /// Smallest positive absolute infantry distance to an infantry cluster of the given point type,
    /// with that cluster written to EnemyCluster. With no match it returns int.MaxValue and leaves
    /// EnemyCluster unchanged.
    /// </summary>
    public int nGetClosest_Infantry_Cluster_MPs(ref Cluster EnemyCluster, Types.ReinforcementPointType reinforcementPointType)
    {
        int nMPs = int.MaxValue;
        foreach (RangeInfo ri in aRangeInfos)
        {
            if (ri.rfp != null)
                if (ri.rfp.ReinforcementPointType == reinforcementPointType)
                    if (ri.nMPsAwayInfantryAbsolut > 0)
                        if (ri.rfp.Cluster.bIsInfantryCluster)
                            if (ri.nMPsAwayInfantryAbsolut < nMPs)
                                if (ri.rfp.Cluster.bIsInfantryCluster)
                                {
                                    nMPs = ri.nMPsAwayInfantryAbsolut;
                                    EnemyCluster = ri.rfp.Cluster;
                                }
        }
        return nMPs;
    }

    /// <summary>
    /// get the MPs to the next Infantry or Tank Cluster
    /// </summary>
    /// <returns></returns>
    public int XXXnGetClosest_Any_Cluster_MPs(ref Cluster EnemyCluster, Types.ReinforcementPointType reinforcementPointType)
    {
        int nMPs = int.MaxValue;
        foreach (RangeInfo ri in aRangeInfos)
        {
            if (ri.rfp != null)
            {
                if (ri.rfp.ReinforcementPointType == reinforcementPointType)
                    if (ri.nMPsAwayInfantryAbsolut > 0)
                        if (ri.nMPsAwayInfantryAbsolut < nMPs)
                        {
                            nMPs = ri.nMPsAwayInfantryAbsolut;
                            EnemyCluster = ri.rfp.Cluster;
                        }
                if (ri.rfp.ReinforcementPointType == reinforcementPointType)
                    if (ri.nMPsAwayTankAbsolut > 0)
                        if (ri.nMPsAwayTankAbsolut < nMPs)
                        {
                            nMPs = ri.nMPsAwayTankAbsolut;
                            EnemyCluster = ri.rfp.Cluster;
                        }
            }
        }
        return nMPs;
    }

    /// <summary>
    /// Returns the first positive absolute infantry distance whose point belongs to the given
    /// cluster and type, or 0 when none does.
    /// </summary>
    public int nGetCluster_MPs_Infantry(Cluster EnemyCluster, Types.ReinforcementPointType reinforcementPointType)
    {
        foreach (RangeInfo ri in aRangeInfos)
        {
            if (ri.rfp != null)
                if (ri.rfp.ReinforcementPointType == reinforcementPointType)
                    if (EnemyCluster == ri.rfp.Cluster)
                        if (ri.nMPsAwayInfantryAbsolut > 0)
                            return ri.nMPsAwayInfantryAbsolut;
        }
        return 0;
    }

    /// <summary>
    /// Keeps the largest nMPsAwayInfantry among centre/left/right points; 0 when none is positive,
    /// so -1 entries never win.
    /// </summary>
    public int nGetClosestRFP_MPs_Infantry()
    {
        int nMPs = 0;
        foreach (RangeInfo ri in aRangeInfos)
        {
            if (ri.rfp != null)
                if (ri.rfp.bIsCenterLeftRight)
                    if (ri.nMPsAwayInfantry > nMPs)
                        nMPs = ri.nMPsAwayInfantry;
        }
        return nMPs;
    }

    /// <summary>
    /// Same scan as nGetClosestRFP_MPs_Infantry but returns the winning record, or null when no
    /// value is positive.
    /// </summary>
    public RangeInfo GetRangeInfoClosestRFP_MPs_Infantry()
    {
        int Mps = 0;
        RangeInfo rif = null;
        foreach (RangeInfo ri in aRangeInfos)
        {
            if (ri.rfp != null)
                if (ri.rfp.bIsCenterLeftRight)
                    if (ri.nMPsAwayInfantry > Mps)
                    {
                        Mps = ri.nMPsAwayInfantry;
                        rif = ri;
                    }
        }
        return rif;
    }

    /// <summary>
    /// returns the number of infantry MPs to the fighting cluster 
    /// </summary>
    /// <returns></returns>
    public int nGetRange_To_Fighting_Cluster_MPs_Infantry()
    {
        int nMPs = int.MaxValue; ;
        foreach (RangeInfo ri in aRangeInfos)
        {
            if (ri.rfp != null)
                if (ri.rfp.ReinforcementPointType == Types.ReinforcementPointType.AI_Cluster)
                    if (ri.nMPsAwayInfantryAbsolut > 0)
                        if (ri.nMPsAwayInfantryAbsolut < nMPs)
                            if (ri.rfp.Cluster.bIsInfantryCluster)
                                if (ri.rfp.Cluster.bIsFighting)
                                {
                                    nMPs = ri.nMPsAwayInfantryAbsolut;
                                }
        }

        if (nMPs == int.MaxValue)
            return 0;
        return nMPs;
    }

    /// <summary>
    /// returns the number of tank MPs to the fighting cluster 
    /// </summary>
    /// <returns></returns>
    public int nGetRange_To_Fighting_Cluster_MPs_Tank()
    {
        int nMPs = int.MaxValue; ;

        foreach (RangeInfo ri in aRangeInfos)
        {
            if (ri.rfp != null)
                if (ri.rfp.ReinforcementPointType == Types.ReinforcementPointType.AI_Cluster)
                    if (ri.nMPsAwayInfantryAbsolut > 0)
                        if (ri.nMPsAwayTankAbsolut < nMPs)
                            if (ri.rfp.Cluster.bIsFighting)
                                if (ri.rfp.Cluster.bIsInfantryCluster)
                                {
                                    nMPs = ri.nMPsAwayTankAbsolut;
                                }
        }


        if (nMPs == int.MaxValue)
            return 0;

        return nMPs;
    }

    /// <summary>
    /// Largest tank value among centre/left/right points, skipping int.MaxValue entries; 0 when
    /// none is positive.
    /// </summary>
    public int nGetClosestRFP_MPs_Tank()
    {
        int nMPs = 0;
        foreach (RangeInfo ri in aRangeInfos)
        {
            if (ri.rfp != null)
                if (ri.rfp.bIsCenterLeftRight)
                    if (ri.nMPsAwayTank > nMPs)
                        if (ri.nMPsAwayTank < int.MaxValue)
                            nMPs = ri.nMPsAwayTank;
        }
        return nMPs;
    }

    /// <summary>
    /// Same scan as the overload above, also writing the vehicle entry hex name of the winning
    /// point into s; s is untouched when nothing wins.
    /// </summary>
    public int nGetClosestRFP_MPs_Tank(ref string s)
    {
        int nMPs = 0;
        foreach (RangeInfo ri in aRangeInfos)
        {
            if (ri.rfp != null)
                if (ri.rfp.bIsCenterLeftRight)
                    if (ri.nMPsAwayTank > nMPs)
                        if (ri.nMPsAwayTank < int.MaxValue)
                        {
                            nMPs = ri.nMPsAwayTank;
                            s = ri.rfp.ReinfVehicleHex.sName;
                        }
        }
        return nMPs;
    }

    /// <summary>
    /// get the inf MPs away from a left or right RFP
    /// </summary>
    /// <returns></returns>
    public string sGetClosestRFP_MPs()
    {
        int Inf_MPs = 0;
        int Tank_MPs = 0;
        ReinForcementsPoint rfp_Inf = null;
        ReinForcementsPoint rfp_Tank = null;
        string s1;
        string s2;

        foreach (RangeInfo ri in aRangeInfos)
        {
            if (ri.rfp != null)
                if (ri.rfp.bIsCenterLeftRight)
                {
                    if (ri.nMPsAwayInfantry > Inf_MPs)
                    {
                        Inf_MPs = ri.nMPsAwayInfantry;
                        rfp_Inf = ri.rfp;
                    }
                    if (ri.nMPsAwayTank > Tank_MPs)
                    {
                        Tank_MPs = ri.nMPsAwayTank;
                        rfp_Tank = ri.rfp;
                    }
                }
        }

        s1 = "";
        if (rfp_Inf == null)
            s1 = "x.x.x in " + sName;
        else 
            if (Inf_MPs > 0)
            {
            // Integer division happens before the float conversion, so 7 MPs shows as 3.
            float nrt = Inf_MPs / 2;
                s1 = rfp_Inf.ReinfInfantryHex.sName + "(" + nrt.ToString() + ")" + rfp_Inf.sName;
            }
        s2 = "";
        if (rfp_Tank == null)
            s2 = "x.x.x in " + sName;
        else
           if (Tank_MPs > 0)
        {
            float nrt = Tank_MPs / 2;
            // The tank line names the point's infantry entry hex and has no point name appended.
            s2 = rfp_Tank.ReinfInfantryHex.sName + "(" + nrt.ToString() + ")";
        }

        return s1 + Environment.NewLine + s2;
    }

    /// <summary>
    /// from a VPL to this hex(neighbor)
    /// </summary>
    /// <returns></returns>
    public void creatVPInfos(int nMaxVictoryPointLocations)
    {
        for (int i = 0; i < nMaxVictoryPointLocations; i++)
        {
            aVPInfos.Add(new VPInfo());
        }
    }
    /// <summary>
    /// from a VPL to this hex(neighbor)
    /// </summary>
    /// <returns></returns>
    public void SetVPInfos(Types.MovementType movementType, VictoryLocation vpl, int nMPsAway)
    {

        VPInfo vpi = aVPInfos[vpl.nID];
        if (movementType == Types.MovementType.VictoryLocationInfantryMovment)
            vpi.nMPsAwayInfantry = nMPsAway;
        else
            vpi.nMPsAwayTank = nMPsAway;

        vpi.vpl = vpl;
    }

    /// <summary>
    /// Reads the infantry slot for InfantryType and the tank slot for anything else.
    /// </summary>
    public int nMPsAway(Types.MovementType movementType, VictoryLocation vpl)
    {
        VPInfo vpi = aVPInfos[vpl.nID];
        if (movementType == Types.MovementType.InfantryType)
            return vpi.nMPsAwayInfantry;
        else
            return vpi.nMPsAwayTank;
    }

    /// <summary>
    /// returns the closest enemy VPL and MPs
    /// </summary>
    /// <param name="f"></param>
    /// <returns></returns>
    public VictoryLocation nGetClosest_Enemy_VPL(Types.Fraction f, ref int nMPs_To_Attacking)
    {
        int nMPs = -1;
        VictoryLocation retVPL = null;
        foreach (VPInfo vp in aVPInfos)
        {
            if (vp.vpl.Fraction != f)
                if (vp.nMPsAwayInfantry > nMPs)
                {
                    nMPs = vp.nMPsAwayInfantry;
                    retVPL = vp.vpl;
                }
        }
        nMPs_To_Attacking = nMPs;
        return retVPL;
    }

    /// <summary>
    /// returns the closest enemy VPL and MPs
    /// </summary>
    /// <param name="f"></param>
    /// <returns></returns>
    public int nGetMPs_to_Enemy_VPL(Types.Fraction f)
    {
        int nMPs = -1;
        foreach (VPInfo vp in aVPInfos)
        {
            if (vp.vpl.Fraction != f)
                if (vp.nMPsAwayInfantry > nMPs)
                {
                    nMPs = vp.nMPsAwayInfantry;
                }
        }
        return nMPs;
    }

    /// <summary>
    /// Largest infantry value among locations owned by f; starting at 0 means 0 and negative values
    /// never count.
    /// </summary>
    public int nGetMPs_to_Own_VPL(Types.Fraction f)
    {
        int nMPs = 0;
        foreach (VPInfo vp in aVPInfos)
        {
            if (vp.vpl.Fraction == f)
                if (vp.nMPsAwayInfantry > nMPs)
                {
                    nMPs = vp.nMPsAwayInfantry;
                }
        }
        return nMPs;
    }

    /// <summary>
    /// Direct lookup by reference; -1 when the location has no record here.
    /// </summary>
    public int nGetMPs_to_this_VPL(VictoryLocation vp)
    {
        foreach (VPInfo vpi in aVPInfos)
        {
            if (vpi.vpl == vp)
                return vpi.nMPsAwayInfantry;
        }
        return -1;
    }

    /// <summary>
    /// Smallest absolute infantry distance of 0 or more to a location owned by f; -1 when none
    /// qualifies.
    /// </summary>
    public int nGetMPs_to_Own_VPL_Absolut(Types.Fraction f)
    {
        int nMPs = int.MaxValue; 
        foreach (VPInfo vp in aVPInfos)
        {
            if (vp.vpl.Fraction == f)
                if (vp.nMPsAwayInfantryAbsolut < nMPs)
                    if (vp.nMPsAwayInfantryAbsolut > -1)
                    {
                        nMPs = vp.nMPsAwayInfantryAbsolut;
                    }
        }
        if (nMPs == int.MaxValue)
            return -1;
        return nMPs;
    }

    /// <summary>
    /// Direct lookup of the absolute value by reference; -1 when not found.
    /// </summary>
    public int nGetMPs_to_this_VPL_Absolut(VictoryLocation vp)
    {
        foreach (VPInfo vpi in aVPInfos)
        {
            if (vpi.vpl == vp)
                return vpi.nMPsAwayInfantryAbsolut;
        }
        return -1;
    }


    /// <summary>
    /// returns the closest friendly VPL and MPs
    /// </summary>
    /// <param name="f"></param>
    /// <returns></returns>
    public VictoryLocation nGetClosest_Friendly_VPL(Types.Fraction f, ref int nMPs_To_Defending)
    {
        try
        {
            int nMPs = 0;
            VictoryLocation retVPL = null;
            foreach (VPInfo vp in aVPInfos)
            {
                if (vp.vpl.Fraction == f)
                    if (vp.nMPsAwayInfantry > nMPs)
                    {
                        nMPs = vp.nMPsAwayInfantry;
                        retVPL = vp.vpl;
                    }
            }
            nMPs_To_Defending = nMPs;
            return retVPL;
        }
        catch
        {
            int nMPs = 0;
            VictoryLocation retVPL = null;
            foreach (VPInfo vp in aVPInfos)
            {
                if (vp.vpl.Fraction == f)
                    if (vp.nMPsAwayInfantry > nMPs)
                    {
                        nMPs = vp.nMPsAwayInfantry;
                        retVPL = vp.vpl;
                    }
            }
            nMPs_To_Defending = nMPs;
            return retVPL;
        }

    }

    /// <summary>
    /// Largest infantry value over every location regardless of owner; 0 when none is positive.
    /// </summary>
    public int nGetClosestVPL_MPs_Infantry()
    {
        int nMPs = 0;
        foreach (VPInfo vp in aVPInfos)
        {
            if (vp.nMPsAwayInfantry > nMPs)
            {
                nMPs = vp.nMPsAwayInfantry;
            }
        }
        return nMPs;
    }

    public int nGetClosestVPL_MPs_Tank()
    {
        int nMPs = 0;
        foreach (VPInfo vp in aVPInfos)
        {
            if (vp.nMPsAwayTank > nMPs)
            {
                nMPs = vp.nMPsAwayTank;
            }
        }
        return nMPs;
    }

    /// <summary>
    /// Filters on the VPInfo record's own Fraction, not the location's, then keeps the largest tank
    /// value.
    /// </summary>
    public int nGetClosest_Own_VPL_MPs_Tank(Types.Fraction f)
    {
        int nMPs = 0;
        foreach (VPInfo vp in aVPInfos)
        {
            if (vp.Fraction == f)
                if (vp.nMPsAwayTank > nMPs)
                {
                    nMPs = vp.nMPsAwayTank;
                }
        }
        return nMPs;
    }

    /// <summary>
    /// get the infantry MPs to the VPLs
    /// </summary>
    /// <returns></returns>
    public string sGetClosestVPL_MPs()
    {
        int Inf_MPs = 0;
        int Tank_MPs = 0;
        VictoryLocation VPL_Inf = null;
        VictoryLocation VPL_Tank = null;
        string s1;
        string s2;

        foreach (VPInfo vp in aVPInfos)
        {
            if (vp.nMPsAwayInfantry > Inf_MPs)
            {
                Inf_MPs = vp.nMPsAwayInfantry;
                VPL_Inf = vp.vpl;
            }
            if (vp.nMPsAwayTank > Tank_MPs)
            {
                Tank_MPs = vp.nMPsAwayTank;
                VPL_Tank = vp.vpl;
            }
        }

        s1 = "";
        if (VPL_Inf == null)
            s1 = "x.x.x in " + sName;
        else
            if (Inf_MPs > 0)
        {
            float nrt = Inf_MPs / 2;
            s1 = VPL_Inf.hSetupHex.sName + "(" + nrt.ToString() + ")";
        }

        s2 = "";
        if (VPL_Tank == null)
            s2 = "x.x.x in " + sName;
        else
           if (Tank_MPs > 0)
        {
            float nrt = Tank_MPs / 2;
            s2 = VPL_Tank.hSetupHex.sName + "(" + nrt.ToString() + ")";
        }
        return s1 + Environment.NewLine + s2;
    }

    // ############### for BIP Action Evaluation
    public void createAreas(int MaxArea)
    {
        for (int i = 0; i < MaxArea; i++)
        {
            aAreaAllied.Add(new AreaInfo());
            aAreaAxis.Add(new AreaInfo());
        }
    }

    /// <summary>
    /// Recounts, per side, the seeing and firing areas whose ID matches a counter in their source
    /// hex, and shows them through debugCross. Green means a seeing area with no matching counter,
    /// yellow a sight-count mismatch, red a fire-count mismatch. Counts rise once per matching
    /// counter, so duplicate IDs count twice.
    /// </summary>
    public void TestCanFireCanSee()
    {
        bool bFound = false;
        int nCanSee = 0;
        int nCanFire = 0;

        foreach (AreaInfo a in aAreaAxis)
        {
            if (a.bCanSeeAt && a.fromHex != null)
            {
                bFound = false;
                foreach (Counter fc in a.fromHex.aAxisCounter)
                {
                    if (a.ID == fc.ID)
                    {
                        bFound = true;
                        nCanSee++;
                        if (a.bCanFireAt)
                            nCanFire++;
                    }
                }
                if (!bFound)
                {
                    debugCross.ShowGreen();
                }
            }
        }

        if (nCanSee != m_nAxisCanSee)
        {
            debugCross.ShowYellow();
        }

        if (nCanFire != m_nAxisCanFire)
        {
            debugCross.ShowRed();
        }

        //allied
        int nCanSeeAllied = 0;
        int nCanFireAllied = 0;
        foreach (AreaInfo a in aAreaAllied)
        {
            if (a.bCanSeeAt && a.fromHex != null)
            {
                bFound = false;
                foreach (Counter fc in a.fromHex.aAlliedCounter)
                {
                    if (a.ID == fc.ID)
                    {
                        bFound = true;
                        nCanSeeAllied++;
                        if (a.bCanFireAt)
                            nCanFireAllied++;
                    }
                }
                if (!bFound)
                {
                    debugCross.ShowGreen();
                }
            }
        }


        if (nCanSeeAllied != m_nAlliedCanSee)
        {
            debugCross.ShowYellow();
        }

        if (nCanFireAllied != m_nAlliedCanFire)
        {
            debugCross.ShowRed();
        }

    }

    /// <summary>
    /// Rebuilds aFFG, then asks every group whether it wants to fire. One willing group keeps the
    /// whole list; otherwise the list is emptied. Every group is asked, with no early exit.
    /// </summary>
    public bool bEnemyWantFireAt(ref List<FirstFireGroup> aFFG, Types.Fraction fMovingFraction, theTable theTable, Types.ActionType MoveActionType, List<Counter> aActiveMovingCounter, Types.VehicleDirection vehicleDirection, bool bIsFirstFire)
    {
        bool bFound = false;
        GetEnemyFireGroups(ref aFFG, fMovingFraction, theTable, MoveActionType, aActiveMovingCounter, vehicleDirection, bIsFirstFire);
        if (aFFG.Count > 0)
        {
            foreach (FirstFireGroup ffg in aFFG)
            {
                if (ffg.bGetWantFire(aActiveMovingCounter, this))
                {
                    bFound = true;
                }
            }
        }
        if (!bFound)
            aFFG.Clear();

        return bFound;
    }


    /// <summary>
    /// gets a list of firstfiregroups, where enemy could fire at. all=true, only actives, false only passives
    /// </summary>
    /// <param name="vehicleDirection"></param>
    /// <param name="bIsFirstFire"></param>
    /// <returns></returns>
    private bool GetEnemyFireGroups(ref List<FirstFireGroup> aFFG, Types.Fraction fMovingFraction, theTable theTable, Types.ActionType MoveActionType, List<Counter> aActiveMovingCounter, Types.VehicleDirection vehicleDirection, bool bIsFirstFire)
    {
        bool bGetActives = false;
        bool bGetPassives = false;
        // The move type chooses which shots apply. These three vehicle moves draw only
        // vehicle-to-hit (active) groups. The open-hatch and rider variants below draw both kinds.
        // Every other type, including non-vehicle moves, draws only passive groups.
        if (MoveActionType == Types.ActionType.MoveVehicle ||
            MoveActionType == Types.ActionType.MoveVehicleAndStop ||
            MoveActionType == Types.ActionType.MoveStopUnload)
        {
            bGetActives = true;
        }
        else
            if (MoveActionType == Types.ActionType.MoveVehicleAndStop_OpenHatch ||
            MoveActionType == Types.ActionType.MoveVehicle_OpenHatch ||
            MoveActionType == Types.ActionType.MoveStopUnload_OpenHatch ||
            MoveActionType == Types.ActionType.MoveStopUnload_OpenHatch_withRiders ||
            MoveActionType == Types.ActionType.MoveVehicle_OpenHatch_withRiders ||
            MoveActionType == Types.ActionType.MoveVehicleAndStop_OpenHatch_withRiders ||

             MoveActionType == Types.ActionType.MoveVehicle_withRiders ||
             MoveActionType == Types.ActionType.MoveVehicleAndStop_withRiders ||
             MoveActionType == Types.ActionType.MoveStopUnload_withRiders)
        {
            bGetActives = true;
            bGetPassives = true;
        }
        else
        {
            bGetPassives = true;
        }


        List<Hex> aDoneHex = new List<Hex>();
        aFFG.Clear();
        List<AreaInfo> theAreaInfo = null;
        Types.Fraction eEnemy = Types.Fraction.Undefined;
        bool bFromHex = false;
        if (fMovingFraction == Types.Fraction.Allied)
        {
            eEnemy = Types.Fraction.Axis;
            theAreaInfo = aAreaAxis;
            bFromHex = m_nAxisCanFire > 0;
        }
        else
        {
            eEnemy = Types.Fraction.Allied;
            theAreaInfo = aAreaAllied;
            bFromHex = m_nAlliedCanFire > 0;
        }
        if (bFromHex == true)
        {
            if (bGetActives == true)
            {
                // One group per area with a positive vehicle to-hit chance, built from the enemy
                // counters in that area's source hex.
                foreach (AreaInfo AI in theAreaInfo)
                {
                    if (AI.fVehicleToHit_Percent > 0)
                    {
                        FirstFireGroup aFFI = new FirstFireGroup(AI.fromHex.aFriendlyCounter(eEnemy), eEnemy, AI.nRange, AI.nCase, AI.bIsVehicle);

                        if (aFFI.CalcFirePercent(this, theTable, MoveActionType, aActiveMovingCounter, vehicleDirection, bIsFirstFire))
                        {
                            aFFG.Add(aFFI);
                        }
                    }
                }
            }

            if (bGetPassives == true)
            {
                foreach (AreaInfo AI in theAreaInfo)
                {
                    // Vehicle areas each make their own group when they have firepower or an
                    // infantry to-hit chance, with no per-hex dedup. An area can therefore yield
                    // both an active and a passive group.
                    if (AI.bIsVehicle == true)
                    {
                        if (AI.nFP > 0 || AI.fInfantryToHit_Percent > 0)
                        {
                            FirstFireGroup aFFI = new FirstFireGroup(AI.fromHex.aFriendlyCounter(eEnemy), eEnemy, AI.nRange, AI.nCase, true);
                            if (aFFI.CalcFirePercent(this, theTable, MoveActionType, aActiveMovingCounter, vehicleDirection, bIsFirstFire))
                            {
                                aFFG.Add(aFFI);
                            }
                        }
                    }
                    else
                    {
                        // Non-vehicle areas are grouped per source hex: firepower from every area
                        // sharing that hex is summed, and aDoneHex stops the hex from being
                        // grouped twice.
                        if (AI.fromHex != null)
                            if (aDoneHex.Contains(AI.fromHex) == false)
                                if (AI.nFP > 0)
                                {
                                    float fp = 0;
                                    foreach (AreaInfo AI2 in theAreaInfo)
                                    {
                                        if (AI2.fromHex == AI.fromHex)
                                        {
                                            fp += AI2.nFP;
                                        }
                                    }
                                    if (fp > 0)
                                    {
                                        FirstFireGroup aFFI = new FirstFireGroup(AI.fromHex.aFriendlyCounter(eEnemy), eEnemy, AI.nRange, AI.nCase, false);
                                        if (aFFI.CalcFirePercent(this, theTable, MoveActionType, aActiveMovingCounter, vehicleDirection, bIsFirstFire))
                                        {
                                            aFFG.Add(aFFI);
                                        }
                                    }
                                    aDoneHex.Add(AI.fromHex);
                                }
                    }
                }
            }
        }
        return (aFFG.Count > 0);
    }

    /// <summary>
    /// Checks the movable neighbours for enemy counters. Axis looks for Allied counters, and any
    /// other value, Undefined included, looks for Axis counters.
    /// </summary>
    public bool bAdjacentEnemys(Types.Fraction f)
    {
        List<Hex> aHex = getAdjacentMovableHex();
        if (f == Types.Fraction.Axis)
        {
            foreach (Hex h in aHex)
            {
                if (h.aAlliedCounter.Count > 0)
                    return true;
            }
        }
        else
        {
            foreach (Hex h in aHex)
            {
                if (h.aAxisCounter.Count > 0)
                    return true;
            }
        }
        return false;
    }


    //the areainfo saves the clostest hex from which we could fire at
    //so we check if we are able to fire AT
    public bool bEnemyCanFireAt(Types.Fraction f)
    {
        switch (f)
        {
            case Types.Fraction.Allied:
                return (m_nAxisCanFire > 0);
            case Types.Fraction.Axis:
                return (m_nAlliedCanFire > 0);
        }
        return false;
    }
    //the areainfo saves the clostest hex from which we could fire at
    //so we check if we are able to fire AT but range must be normal
    public bool bEnemyCanFireNormalRangeAt(Types.Fraction f)
    {
        switch (f)
        {
            case Types.Fraction.Allied:
                return (m_nAxisCanFireNormalRange > 0);
            case Types.Fraction.Axis:
                return (m_nAlliedCanFireNormalRange > 0);
        }
        return false;
    }

    /// <summary>
    /// IDs of the other side's areas that can fire here; empty for any side other than Allied or
    /// Axis.
    /// </summary>
    public List<int> aEnemysCanFireAt(Types.Fraction f)
    {
        List<int> aFFIcan_FireAt = new List<int>();
        switch (f)
        {
            case Types.Fraction.Allied:

                foreach (AreaInfo a in aAreaAxis)
                {
                    if (a.bCanFireAt)
                    {
                        aFFIcan_FireAt.Add(a.ID);
                    }
                }
                break;
            case Types.Fraction.Axis:

                foreach (AreaInfo a in aAreaAllied)
                {
                    if (a.bCanFireAt)
                    {
                        aFFIcan_FireAt.Add(a.ID);
                    }
                }
                break;
        }
        return aFFIcan_FireAt;
    }

    /// <summary>
    /// False as soon as any seeing enemy area lacks the wall/hedge/bocage flag. It is true when no
    /// enemy area sees this hex at all, or when the side is neither Allied nor Axis.
    /// </summary>
    public bool bAllEnemy_CanSee_ViaWallHedgeBocage(Types.Fraction f)
    {
        bool bCanSee = true;
        switch (f)
        {
            case Types.Fraction.Allied:
                foreach (AreaInfo a in aAreaAxis)
                {
                    if (a.bCanSeeAt)
                        if (!a.bWallHedgeBocage)
                            bCanSee = false;
                }
                break;
            case Types.Fraction.Axis:
                foreach (AreaInfo a in aAreaAllied)
                {
                    if (a.bCanSeeAt)
                        if (!a.bWallHedgeBocage)
                            bCanSee = false;
                }
                break;
        }
        return bCanSee;
    }
    //###############################################################################################################

    public PositionHex PositionHex;
    public PositionHex InfantryPositionHex;
    public Hex hNO;
    public Hex hO;
    public Hex hSO;
    public Hex hSW;
    public Hex hW;
    public Hex hNW;
    public Hex hUp;
    public Hex hDown;
    public FireForcast FireForcast;
    /// <summary>
    /// For AI to decide if may interrupt close combat attack
    /// </summary>
    public ActiveHex CanFireAT;

    /// <summary>
    /// Coloured marker that TestCanFireCanSee switches to report mismatches.
    /// </summary>
    public DebugCross debugCross;

    private PosGrid m_PosGrid;
    private PosGridFlag m_PosGridFlag;
    private StairCliff m_StairCliff;
    private Hex_Tile m_Hex_Tile;
    private Hex_Tile m_Hex_Tile_2;
    private Hill_Tile m_Hill_Tile;
    private Road_Tile m_Road_Tile_Flat;
    private Road_Tile m_Road_Tile_Hill;
    private Road_Tile m_Road_Tile_Valley;
    private Trench_Tile m_Trench_Tile;
    private Building m_Building;
    public BuildingRoot m_BuildingRoot;

    public Types.TerrainType terrainType;
    public bool bIsInWater;
    /// <summary>
    /// move points are different
    /// </summary>
    public bool bIsIce;
    private int m_nDekoDebris;

    /// <summary>
    /// if true, then no rail road tile selected, nRailRoadVariant could contain railroad x wall !!!!
    /// </summary>
    private bool m_bIsRailroad;

    private int m_s;
    private int m_z;
    //positiv is up to 0
    //negative is down 0
    public int m_StoryLevel;
    private int m_UnitLevel;
    private bool m_bIsMelee;
    private int m_nBlockingLOSLevel;

    public bool bIsInScenarioMap;
    private HexField m_hexField;
    public Types.HexSideType NOhexSide;
    public Types.HexSideType OhexSide;
    public Types.HexSideType SOhexSide;
    public WallHedge NO_WallHedge;
    public WallHedge O_WallHedge;
    public WallHedge SO_WallHedge;
    public Types.HexSideType SWhexSide;
    public Types.HexSideType WhexSide;
    public Types.HexSideType NWhexSide;

    private bool m_bIsWire;
    public int nRailRoadVariant;
    public int nRailRoadDirection;
    public int TileVariant;

    ////IF YOU CHANGE ANYTHING VALUE BELOW - - > CHANGE IN Hex_Tile.CS AND IN Road_Tile.cs
    public const float fHillHeight = 2.435f;
    public const float fBuildingFloorHeight = 0.456f;
    public const float fBuildingFirstLevelHeight = 3.942f;
    public const float fBuildingSecondLevelHeight = 7.419f;


    //################
    private List<Vector3> m_DebugPoints1;
    private List<Vector3> m_DebugPoints2;
    private List<Vector3> m_DebugPoints3;

    //###############

    Vector3[] m_DrawPoints;
    Vector3[] m_InnerDrawPoints;
    private Vector3 m_GizmoCenter;
    private Vector3 m_center;
    private Vector3 m_centerFlat;


    /// <summary>
    /// Counters present in this hex, kept in one list per side; TestCanFireCanSee matches area IDs
    /// against these and bAdjacentEnemys tests neighbours' lists for being non-empty.
    /// </summary>
    public List<Counter> aAxisCounter;
    public List<Counter> aAlliedCounter;
    public List<Counter> aNeutralCounter;
    public List<Counter> aWrecks;
    public List<pSmallWeapon> aUnpossessedSmallWeapons;

    private bool m_bIsBorder;

    public ReinForcementArrow ReinForcementArrow;
    public ExitArrow ExitArrow;

    [HideInInspector]
    private FlameBlazeSmoke FlameBlazeSmoke;
    private bool m_bMustAnimateFireDamage;
    private bool m_bMustAnimateSmokeDamage;
    private bool m_bIsSmokeMiss;
    /// <summary>
    /// for bracketing. Set to one each time the subphase bracketing is starting, and added for each spread fire
    /// Will be set to 1 when a new bracketing starts in next turn
    /// </summary>
    public int nSpreadFireNumber;


    //*************************************
    private Counter m_TheVehicleInHex;
    private bool m_bVehicleInHex;

    /// <summary>
    /// only Italian
    /// </summary>
    public AI_Gun_Location AI_Gun_Location;
    public AI_HIP_Location AI_HIP_Location;

    public bool bCanSeeVictoryPointLocation;

    public VictoryLocation VictoryLocation;

}
