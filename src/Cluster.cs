/*
 * Holds one player's group of Front objects and derives the FrontType its fronts should follow.
 * The constructor tags each front with the cluster, sums units and BPV, records which front kinds
 * are present and creates a ReinForcementsPoint at the centre hex, the first front's centre.
 * GetClosestEnemyCluster and GetClusterInformation look up the nearest opposing and friendly
 * clusters and VictoryLocation data through the centre hex's sector. GetSituation gathers the
 * hunters' sectors and their borders; First_Analyse_FrontType must follow it and the Battle's
 * GetSituation, since it reads bFoundHinterland and bDefendingStrategy.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using TMPro;
using UnityEngine;
using static myFunctions.Functions;
using Types;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

public class Cluster : IComparable<Cluster>
{
    /// <summary>
    /// Sort key used by CompareTo.
    /// </summary>
    public float nCompare = 0;

    /// <summary>
    /// Compares in reverse, so sorting orders clusters by nCompare from highest to lowest; e.g.
    /// keys 3 and 5 sort as 5, 3.
    /// </summary>
    public int CompareTo(Cluster that)
    {
        return that.nCompare.CompareTo(nCompare);
    }
    private int m_nBPV = 0;
    public int nBPV
    {
        get
        {
            return m_nBPV;
        }
    }
    private int m_nID;
    public int nID
    {
        get
        {
            return m_nID;
        }
    }
    private Hex m_CenterHex;
    /// <summary>
    /// Sum of the fronts' nUnits, fixed at construction.
    /// </summary>
    private int nUints = 0;
    private Battle m_Battle;
    private FrontManager m_EnemyFrontManager;
    private FrontManager m_OwnFrontManager;
    private gamePlayer m_GamePlayer;
    public bool bIsTankCluster = false;
    public bool bIsInfantryCluster = false;
    public bool bIsGunCluster = false;
    /// <summary>
    /// Set by GetClosestEnemyCluster; Battle.GetEnemies reads it through closestEnemyCluster.
    /// </summary>
    private Cluster m_closestEnemyCluster;
    public Cluster closestEnemyCluster
    {
        get
        {
            return m_closestEnemyCluster;
        }
    }
    private int m_nRangeToClosestEnemyCluster;
    public int nRangeToClosestEnemyCluster
    {
        get
        {
            return m_nRangeToClosestEnemyCluster;
        }
    }
    public VehicleDirection MainEnemyDirection
    {
        get
        {
            return m_MainEnemyDirection;
        }
    }
    /// <summary>
    /// Set by Get_VPL_Cluster when a VictoryLocation is found near the fronts; stays null until one
    /// is found.
    /// </summary>
    public VictoryLocation VictoryLocation;
    public Hex CenterHex
    {
        get
        {
            return m_CenterHex;
        }
    }
    public Battle Battle
    {
        get
        {
            return m_Battle;
        }
    }
    /// <summary>
    /// Called by Battle.AddCluster to set the back-reference.
    /// </summary>
    public void SetBattle(Battle _Battle)
    {
        m_Battle = _Battle;
    }
    public string sPlayerType
    {
        get
        {
            if (m_GamePlayer.bCPU)
                return "CPU ";
            else
                return "Human ";
        }
    }
    public string sClusterType
    {
        get
        {
            string s = "";
            if (bIsTankCluster)
                s += " Tanks";
            if (bIsInfantryCluster)
                s += " Infantry";
            if (bIsGunCluster)
                s += " Guns";
            return s;
        }
    }
    /// <summary>
    /// Multi-line debug text; it reads m_CenterHex.sName, so the centre hex must be set.
    /// </summary>
    public string sName
    {
        get
        {
            string s = " Cluster <" + m_nID.ToString() + ">" + sPlayerType + "Fronts: " + aFronts.Count.ToString() + " Units: "
                + nUints.ToString() + " h: " + m_CenterHex.sName + sClusterType
                + " BPV: " + m_nBPV.ToString() + Environment.NewLine;
            if (m_closestEnemyCluster != null)
                s += "closest Enemy Cluster " + m_closestEnemyCluster.sPlayerType + "BPV: " + m_closestEnemyCluster.nBPV.ToString() + " at " + m_closestEnemyCluster.CenterHex.sName
                    + " Range: " + m_nRangeToClosestEnemyCluster.ToString() + Environment.NewLine;
            else
                s += "Enemy Cluster NULL " + Environment.NewLine;
            s += "Fronts: " + Environment.NewLine;
            foreach (Front f in aFronts)
                s += f.sClusterName + Environment.NewLine;
            return s;
        }
    }
    public string sShortName
    {
        get
        {
            string s = " Cluster <" + m_nID.ToString() + ">" + sPlayerType + "Fronts: " + aFronts.Count.ToString() + " Units: "
                + nUints.ToString() + " h: " + m_CenterHex.sName + sClusterType;
            return s;
        }
    }
    /// <summary>
    /// Sectors bordering the hunters' sectors but not occupied by them; rebuilt by GetSituation.
    /// </summary>
    private List<Sector> aClusterBorderSectors = new List<Sector>();
    /// <summary>
    /// Distinct sectors holding at least one hunter of this cluster; rebuilt by GetSituation.
    /// </summary>
    private List<Sector> aSectors = new List<Sector>();
    public List<Front> aFronts = new List<Front>();
    private Fraction m_Fraction = Fraction.Undefined;
    private VehicleDirection m_MainEnemyDirection = VehicleDirection.undefined;
    /// <summary>
    /// -1 until GetClusterInformation runs.
    /// </summary>
    private int m_nMPsToOwnVPL = -1;

    /// <summary>
    /// Needs a non-empty front list, because the centre hex comes from aFronts[0]. A cluster counts
    /// as tank, gun and infantry at once if it has fronts of each kind.
    /// </summary>
    public Cluster(List<Front> a, int _nID, FrontManager _EnemyFrontManager, FrontManager _OwnFrontManager, gamePlayer _gamePlayer)
    {
        m_GamePlayer = _gamePlayer;
        m_Fraction = m_GamePlayer.Fraction;
        aFronts.AddRange(a);
        m_CenterHex = aFronts[0].CenterHex;
        m_CenterHex = GetCenterHex(aFronts);
        m_nID = _nID;
        m_EnemyFrontManager = _EnemyFrontManager;
        m_OwnFrontManager = _OwnFrontManager;
        foreach (Front f in aFronts)
        {
            f.SetCluster(this);
            nUints += f.nUnits;
            m_nBPV += f.nBPV;
            if (f.bIsTankFront) bIsTankCluster = true;
            if (f.bIsGunFront) bIsGunCluster = true;
            if (f.bIsInfantryFront) bIsInfantryCluster = true;
        }
        // Created after m_CenterHex is set, because the infantry point is placed on the centre
        // hex.
        m_ReinForcementsPoint = new ReinForcementsPoint();
        m_ReinForcementsPoint.Init(m_GamePlayer.world, m_Fraction, this);

        m_ReinForcementsPoint.SetClusterPointInfantry(m_CenterHex);
    }
    /// <summary>
    /// A CPU cluster searches human cluster points and a human cluster searches AI cluster points;
    /// the found cluster comes back through the ref argument. MainEnemyDirection changes only when
    /// a cluster is found, so with none it keeps its last value.
    /// </summary>
    public int GetClosestEnemyCluster()
    {
        if (m_GamePlayer.bCPU)
            m_nRangeToClosestEnemyCluster = m_CenterHex.Sector.nGetClosest_Any_Cluster_MPs(ref m_closestEnemyCluster, ReinforcementPointType.Human_Cluster);
        else
            m_nRangeToClosestEnemyCluster = m_CenterHex.Sector.nGetClosest_Any_Cluster_MPs(ref m_closestEnemyCluster, ReinforcementPointType.AI_Cluster);
        if (m_closestEnemyCluster != null)
        {
            m_MainEnemyDirection = GetVehicleDirection(m_CenterHex, m_closestEnemyCluster.CenterHex);
        }
        return m_nRangeToClosestEnemyCluster;
    }

    public bool bHasVictoryPointLocation
    {
        get
        {
            return VictoryLocation != null;
        }
    }
    /// <summary>
    /// Checks hexes of each front's centre sector first, then hexes of sectors bordering them, and
    /// stores the first VictoryLocation met; the return value says whether one was found.
    /// </summary>
    private bool Get_VPL_Cluster()
    {
        foreach (Front f in aFronts)
        {
            foreach (Hex h in f.CenterHex.Sector.aAllHex)
            {
                if (h.bHasVictoryPointLocation)
                {
                    VictoryLocation = h.VictoryLocation;
                    return true;
                }
            }
        }
        foreach (Front f in aFronts)
        {
            foreach (Sector s in f.CenterHex.Sector.aBorderSectors)
            {
                foreach (Hex h in s.aAllHex)
                {
                    if (h.bHasVictoryPointLocation)
                    {
                        VictoryLocation = h.VictoryLocation;
                        return true;
                    }
                }
            }
        }

        return false;
    }
    private ReinForcementsPoint m_ReinForcementsPoint;
    public ReinForcementsPoint ReinForcementsPoint
    {
        get
        {
            return m_ReinForcementsPoint;
        }
    }

    /// <summary>
    /// Set together with nMPsToOwnVPL by GetClusterInformation; 0 until then.
    /// </summary>
    private int m_nMPsToEnemyVPL; public int nMPsToOwnVPL
    {
        get
        {
            return m_nMPsToOwnVPL;
        }
    }

    public int nMPsToEnemyVPL
    {
        get
        {
            return m_nMPsToEnemyVPL;
        }
    }

    Cluster m_closestFriendlyCluster = null;
    public Cluster closestFriendlyCluster
    {
        get
        {
            return m_closestFriendlyCluster;
        }
    }
    int m_nRangeToClosestFriendlyCluster = 0;
    public int nRangeToClosestFriendlyCluster
    {
        get
        {
            return m_nRangeToClosestFriendlyCluster;
        }
    }
    /// <summary>
    /// The friendly search uses the point type of this cluster's own side, the reverse of
    /// GetClosestEnemyCluster.
    /// </summary>
    public void GetClusterInformation()
    {
        Get_VPL_Cluster();
        m_nMPsToOwnVPL = -1;
        m_nMPsToOwnVPL = m_CenterHex.nGetMPs_to_Own_VPL(m_Fraction);
        m_nMPsToEnemyVPL = m_CenterHex.nGetMPs_to_Enemy_VPL(m_Fraction);
        if (m_GamePlayer.bCPU)
            m_nRangeToClosestFriendlyCluster = m_CenterHex.Sector.nGetClosest_Any_Cluster_MPs(ref m_closestFriendlyCluster, ReinforcementPointType.AI_Cluster);
        else
            m_nRangeToClosestFriendlyCluster = m_CenterHex.Sector.nGetClosest_Any_Cluster_MPs(ref m_closestFriendlyCluster, ReinforcementPointType.Human_Cluster);
    }

    FrontType m_FrontType;
    public FrontType FrontType
    {
        get
        {
            return m_FrontType;
        }
        set
        {
            m_FrontType = value;
        }
    }

    /// <summary>
    /// True when any border sector is a front sector; set by GetSituation.
    /// </summary>
    public bool bIsFighting = false;
    /// <summary>
    /// True when any border sector is hinterland; a defending cluster without it and with no other
    /// type is set to Retreating.
    /// </summary>
    bool bFoundHinterland;
    /// <summary>
    /// Collects distinct sectors of the hunters' current hexes, then their border sectors that are
    /// not themselves occupied; e.g. hunters in A and B, with A bordering B and C, give the border
    /// list [C]. Only border sectors set bIsFighting and bFoundHinterland.
    /// </summary>
    public void GetSituation()
    {
        aClusterBorderSectors.Clear();
        aSectors.Clear();
        bIsFighting = false;
        foreach (Front f in aFronts)
        {
            foreach (Hunter hu in f.aHunter)
            {
                Sector s = hu.actualCounterHex.Sector;
                if (aSectors.Contains(s) == false)
                {
                    aSectors.Add(s);
                }
            }
        }
        foreach (Sector s in aSectors)
        {
            foreach (Sector sb in s.aBorderSectors)
            {
                if (aClusterBorderSectors.Contains(sb) == false && aSectors.Contains(sb) == false)
                {
                    aClusterBorderSectors.Add(sb);
                }
            }
        }

        bFoundHinterland = false;
        foreach (Sector s in aClusterBorderSectors)
        {
            if (s.bIsHinterland)
                bFoundHinterland = true;
            if (s.bIsFront)
                bIsFighting = true;
        }
    }
    /// <summary>
    /// Without a battle the cluster is treated as defending, so bIsDefending is false only when
    /// m_Battle is set, and the ReadyToAssault call below always has a battle.
    /// </summary>
    public void First_Analyse_FrontType()
    {
        bool bIsDefending = true;
        bool bAllamo = false;
        if (m_Battle != null)
            bIsDefending = m_Battle.bDefendingStrategy;

        m_FrontType = FrontType.Undefined;

        // Each hunter's sector can set Alerted or, for a defending cluster in an Allamo or
        // Allamo-border sector, AllamoDefense when that sector, a bordering one or one two steps
        // away is enemy, disputed or alerted. The assignment made last wins, so a later alerted
        // hunter can replace AllamoDefense.
        foreach (Front f in aFronts)
        {
            foreach (Hunter hu in f.aHunter)
            {
                Sector s = hu.actualCounterHex.Sector;
                if (s.bIsAlerted)
                { 
                    m_FrontType = FrontType.Alerted; 
                }
                if (s.bIsAllamoOrBorderAllamo)
                {
                    if (bIsDefending)
                    {
                        if (s.bIsEnemy || s.bIsDisputed || s.bIsAlerted)
                        {
                            m_FrontType = FrontType.AllamoDefense;
                        }
                        else
                        {
                            foreach (Sector sb in s.aBorderSectors)
                            {
                                if (sb.bIsEnemy || sb.bIsDisputed || sb.bIsAlerted)
                                {
                                    m_FrontType = FrontType.AllamoDefense;
                                }
                            }
                        }
                        // The two-step search runs only when the nearer checks found nothing and
                        // this sector is not alerted.
                        if (m_FrontType != FrontType.AllamoDefense && s.bIsAlerted == false)
                        {
                            foreach (Sector sb in s.aBorderSectors)
                            {
                                foreach (Sector sb2 in sb.aBorderSectors)
                                {
                                    if (sb2.bIsEnemy || sb2.bIsDisputed || sb2.bIsAlerted)
                                    {
                                        m_FrontType = FrontType.AllamoDefense;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        bAllamo = true;
                    }
                }
            }
        }
        // A defending cluster with no hinterland among its border sectors and no type yet
        // retreats.
        if (bIsDefending)
        {
            if (bFoundHinterland == false && m_FrontType == FrontType.Undefined)
            {
                m_FrontType = FrontType.Retreating;
            }    
        }
        if (m_FrontType == FrontType.Undefined)
        {

            // m_FrontType is reset for each front and set from that front's hunters, so the front
            // examined last decides the cluster's type. A front with a hunter in or next to a
            // front sector becomes Defending, or Assaulting when the battle is ReadyToAssault and
            // Attacking otherwise; other fronts leave a Reinforce type.
            foreach (Front f in aFronts)
            {
                if (bIsDefending)
                {
                    m_FrontType = FrontType.ReinforceDefending;
                }
                else
                {
                    m_FrontType = FrontType.ReinforceAttacking;
                }
                foreach (Hunter hu in f.aHunter)
                {
                    if (hu.actualCounterHex.Sector.bIsFront || hu.actualCounterHex.Sector.bIsAdjacentToFront)
                    {
                        if (bIsDefending)
                        {
                            m_FrontType = FrontType.Defending;
                        }
                        else
                        {
                            if (m_Battle.ReadyToAssault())
                            {
                                m_FrontType = FrontType.Assaulting;
                            }
                            else
                            {
                                m_FrontType = FrontType.Attacking; 
                            }
                        }
                    }
                }
                // An assaulting front is set to DrawFire when it has no leader, some infantry, is
                // not an MTR front and has fewer than three non-leader MMC hunters without MTR
                // that are not broken or desperate; e.g. two such MMC and no leader gives
                // DrawFire.
                if (m_FrontType == FrontType.Assaulting)
                {
                    bool bNoLeader = true;
                    bool bNoMex = true;
                    int nMinInfantry = 0;
                    foreach (Hunter hu in f.aHunter)
                    {
                        if (hu.theCounter.bIsLeader)
                            bNoLeader = false;
                        else
                        {
                            if (hu.bIsBroken_OR_Desperate == false)
                            {
                                if (hu.bIsMMC && hu.bHasMTR == false)
                                {
                                    nMinInfantry++;
                                }
                            }
                        }
                        if (hu.bIsInfantry)
                        {
                            bNoMex = false;
                        }
                    }
                    if (nMinInfantry < 3 & bNoLeader && !bNoMex && !f.bIsMTRFront)
                    {
                        f.SetFrontType(FrontType.DrawFire);
                        if (f.bDebugFront == true)
                            Debug.Log("Set draw fire in Front GetSituation");
                    }
                }
            }
        }
        // Fronts already marked DrawFire keep it; all others take the cluster's type.
        foreach (Front f in aFronts)
        {
            if(f.bIsDrawFire == false)
                f.SetFrontType(m_FrontType);
        }
    }
    private Hex GetCenterHex(List<Front> _aFronts)
    {
        return m_CenterHex;
    }
}
