/*
 * Splits a hex map into sectors for the AI and rates each one. A sector begins at one hex. The
 * FirstAdjust methods may move that start hex to a better-covered neighbour. GetPower and
 * SecondAdjust then classify and score the sector and mark weaker adjacent sectors for deletion,
 * and the GatherHex methods grow it outward ring by ring, claiming hexes.
 * GetSectorStructure_AddBorderSectors links neighbouring sectors and picks reinforcement hexes.
 * After that, Analyse_1, Analyse_2 and Analyse_3 compute control, threat, defending and heat
 * values, and later stages read flags that earlier stages set on neighbouring sectors. The Show
 * methods paint the results onto each hex's debug cross.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static myFunctions.Functions;

public class Sector : IComparable<Sector> {

    /// <summary>
    /// Sort key for sectors. GetPower sets it to the cover power, so sorting a sector list by it
    /// ranks sectors by cover.
    /// </summary>
    public float nCompare = 0;
    public int nVPLSectorDistance;
    public bool bBridge;
    public bool bBehindTheBridge = true;

    /// <summary>
    /// The comparison is reversed, so sorting gives descending nCompare. For example, sectors at
    /// 100, 0 and -1000 sort in that order, which puts DRM sectors first and VP sectors last after
    /// GetPower.
    /// </summary>
    public int CompareTo(Sector that) => that.nCompare.CompareTo(nCompare);
    public int nPower { get => m_nPower; }
    /// <summary>
    /// GetPower first sets this to a fixed value per cover type. SecondAdjust() then overwrites it
    /// with a summed score of the start hex and its neighbours, which SecondAdjust(list) compares
    /// between adjacent sectors.
    /// </summary>
    private int m_nPower;
    public Types.SectorCoverType SectorCoverType;
    /// <summary>
    /// Set once a FirstAdjust method has placed the start hex. Later FirstAdjust calls return
    /// early, and other sectors will not move their start hex onto this sector's start hex.
    /// </summary>
    bool bIsAdjusted = false;
    /// <summary>
    /// Marked by a stronger adjacent sector in SecondAdjust(list). A marked sector also skips its
    /// own SecondAdjust(list) pass.
    /// </summary>
    public bool bToDelete = false;
    public Hex InitialHex { get => m_InitialHex; }
    /// <summary>
    /// The FirstAdjust methods can move this to an adjacent hex, while OriginalHex keeps the hex
    /// passed to the constructor.
    /// </summary>
    private Hex m_InitialHex;
    private Hex m_ReinfVehicleHex, m_ReinfInfantryHex;
    private Hex OriginalHex;

    /// <summary>
    /// Builds a display label. For a VP sector whose start hex is a building, each non-building hex
    /// in the sector is listed on its own line, and an Enemy or Disputed suffix is added from the
    /// Analyse_1 result.
    /// </summary>
    public string sName {
        get {
            string sName = "";

            if (bIsVP) {
                sName = sName + "VP " + m_InitialHex.sName + " Sector";
                if (m_InitialHex.bIsBuilding) {
                    foreach (Hex h in aAllHex) {
                        if (!h.bIsBuilding) {
                            sName = sName + Environment.NewLine + "Not Buidling " + h.sName;
                        }
                    }
                }
            } else {
                sName = m_InitialHex.sName + " Sector";
            }
            if (bIsEnemy) { sName += " Enemy"; }
            if (bIsDisputed) { sName += " Disputed"; }

            return sName;
        } 
    }
    /// <summary>
    /// These four terrain lists are rebuilt by GetSectorStructure_AddBorderSectors. One hex can sit
    /// in several of them, for example a DRM hex that is also tank movable.
    /// </summary>
    private List<Hex> aClearHex;
    private List<Hex> aDRMHex;
    private List<Hex> aHindranceHex;
    private List<Hex> aWallHedgeHex;
    /// <summary>
    /// All hexes of the sector. GatherHex_2 may also remove hexes from another sector's list when
    /// it claims them.
    /// </summary>
    public List<Hex> aAllHex;
    /// <summary>
    /// Sectors whose start hex lies within 7 hexes of this one, collected by GatherHex_1 and used
    /// by GatherHex_2 to resolve contested hexes.
    /// </summary>
    private List<Sector> aNeighborSectors;

    /// <summary>
    /// aBorder gets an edge hex once for each foreign neighbour it touches, so a hex touching three
    /// other-sector hexes appears three times.
    /// </summary>
    public List<Hex> aEnemyCanSeeAtHex, aEnemyCanFireAtHex, aEnemyCanFireAtNormalRangeHex, aBorder;

    public List<Hex> aCanSeeEnemyMovement;

    /// <summary>
    /// Distinct adjacent sectors, with no duplicates. Every neighbourhood walk in Analyse_2 and the
    /// adjacency test depend on it.
    /// </summary>
    public List<Sector> aBorderSectors;
    /// <summary>
    /// Distinct enemy counter ids that can fire at normal range on any hex of this sector. Its
    /// count adds to fDefendingHeat.
    /// </summary>
    public List<int> aEnemyCounterCanFireAtNormalRange;
    public Cluster ClosestEnemyCluster;
    public Hex ReinfVehicleHex { get => m_ReinfVehicleHex; }
    public Hex ReinfInfantryHex { get => m_ReinfInfantryHex; }

    /// <summary>
    /// Stays -1 until Analyse_3 runs. bCanReachOwnVPL treats any negative value as no route.
    /// </summary>
    private int m_nMPsToOwnVPL = -1;
    public int nMPsToOwnVPL { get => m_nMPsToOwnVPL; }
    public bool bCanReachOwnVPL { get => m_nMPsToOwnVPL >= 0; }

    /// <summary>
    /// int.MaxValue until GetHinterland runs. That method sets it to -1 and then to the smallest
    /// positive MP count to a human cluster.
    /// </summary>
    private int m_nRangeToEnemyCluster = int.MaxValue;
    public int nRangeToEnemyCluster { get => m_nRangeToEnemyCluster; }

    private bool m_bIsHinterland = false;
    public bool bIsHinterland { get => m_bIsHinterland; }
    /// <summary>
    /// GetHinterland resets this flag, so calling it after this method clears the tank-scenario
    /// setting.
    /// </summary>
    public void SetToTankScenario() { m_bIsHinterland = true; }


    public bool bIsFront = false;
    private bool m_bIsAllamo = false;
    public bool bIsAllamo { get => m_bIsAllamo; }

    private bool m_bIsAllamoBorder = false;
    public bool bIsAllamoBorder { get => m_bIsAllamoBorder; }

    public bool bIsAllamoOrBorderAllamo { get => m_bIsAllamo || m_bIsAllamoBorder; }

    /// <summary>
    /// -1 means no battle has been assigned. SetBattle fills these and ShowBattle reads them.
    /// </summary>
    private int nBattleID = -1;
    private bool bBatleCPU = false;
    private Hex ClusterCenterHex;
    private Hex BattleCenterHex;

    Types.Fraction m_enemyFraction = Types.Fraction.Undefined;
    Types.Fraction m_friendlyFraction = Types.Fraction.Undefined;

    private int nClusterID = -1;
    private bool bClusterCPU = false;
    public bool bIsCentralFront = false;
    public bool bIsAdjacentToFront = false;
    public bool bIsAdjacentToAdjacentFront = false;
    public int nInfantryMPsAwayFromNextVP = 0;
    public int nTankMPsAwayFromNextVP = 0;
    public float fCanFireAtEnemyMovementValue = 0;

    private bool m_bIsDefending = false;
    private bool m_bIsAdjacentToDefending = false;
    private bool m_bIsAdjacentToEnemy = false;
    /// <summary>
    /// True when the sector is defending, borders a defending sector as a neutral one, or touches
    /// an enemy or disputed sector, all as set in Analyse_2.
    /// </summary>
    public bool bIsFighting { get => (m_bIsDefending || m_bIsAdjacentToDefending || m_bIsAdjacentToEnemy);  }

    public bool bCanSeeAtDefending = false;
    public bool bIsDisputed = false;
    public bool bIsNeutral = false;
    public bool bIsEnemy { get => m_bIsEnemy; }
    private bool m_bIsEnemy = false;
    public bool bIsFriendly = false;
    public bool bCanSeeEnemyMovement = false;
    public bool bEnemyCanMoveTo = false;
    public bool bEnemyCanFireAt = false;
    public bool bEnemyCanFireAtNormalRange = false;

    public bool bEnemyCanSeeAt = false;

    /// <summary>
    /// Counts of enemy or disputed sectors one, two and three border steps away. A farther count is
    /// only filled when the nearer ones are zero.
    /// </summary>
    public int nEnemyNeighborSector_in_1 = 0;
    public int nEnemyNeighborSector_in_2 = 0;
    public int nEnemyNeighborSector_in_3 = 0;

    /// <summary>
    /// Ranking value from Analyse_3. Defending sectors start at 1000, non-defending ones at 0.
    /// </summary>
    public float fDefendingHeat = 0;
    public bool bTooFarAwayFromDefendingVP = false;

    public bool bIsAlerted = false;

    private bool m_bIsVP = false;
    public bool bIsVP { get => m_bIsVP; }
    public VictoryLocation AlertedVictoryLocation;
    /// <summary>
    /// Filled by reference in Analyse_2 with the MP distance to the closest friendly and enemy
    /// victory locations. bIsAttacking compares them.
    /// </summary>
    private int nMPs_To_Defending = 0;
    private int nMPs_To_Attacking = 0;
    public VictoryLocation DefendingVictoryLocation;
    public VictoryLocation AttackingVictoryLocation;

    bool bIsPlayerDefendingScenario;

    /// <summary>
    /// The sector counts as attacking when only an enemy victory location was found. When both were
    /// found, it counts as attacking only if the attacking distance is strictly greater: attack 8
    /// and defend 5 gives true, a tie gives false, and no location at all gives false.
    /// </summary>
    public bool bIsAttacking {
        get {
            if (DefendingVictoryLocation != null && AttackingVictoryLocation == null) {
                return false;
            }
            if (DefendingVictoryLocation == null && AttackingVictoryLocation != null) {
                return true;
            }
            if (DefendingVictoryLocation != null && AttackingVictoryLocation != null) {
                if (nMPs_To_Attacking > nMPs_To_Defending) {
                    return true;
                }
            }
            return false;
        }
    }

    private bool m_bIsCenterFront = false;
    //-----------------------------------------------------------------
    public Sector(Hex _h, bool _bIsPlayerDefendingScenario) {

        // A null hex only logs a warning; construction continues with that hex as start and
        // original hex.
        if (_h.bIsNullHex) {
            Debug.LogWarning("m_InitialHex bIsNullHex Sector()");
        }
        bIsPlayerDefendingScenario = _bIsPlayerDefendingScenario;

        m_InitialHex = _h;
        OriginalHex = _h;
        // Every list is created empty here, so later loops can iterate them without null checks.
        aNeighborSectors = new List<Sector>();
        aClearHex = new List<Hex>();
        aDRMHex = new List<Hex>();
        aHindranceHex = new List<Hex>();
        aWallHedgeHex = new List<Hex>();
        aAllHex = new List<Hex>();
        aEnemyCanSeeAtHex = new List<Hex>();
        aEnemyCanFireAtHex = new List<Hex>();
        aEnemyCanFireAtNormalRangeHex = new List<Hex>();
        aEnemyCounterCanFireAtNormalRange = new List<int>();
        aBorder = new List<Hex>();
        aBorderSectors = new List<Sector>();
        aCanSeeEnemyMovement = new List<Hex>();
    }
    //-----------------------------------------------------------------
    public bool bIsOrIsAdjacent(Sector se) {
        // True for this sector itself or any sector in aBorderSectors. It returns false for
        // everything until GetSectorStructure_AddBorderSectors has filled that list.
        if (se == this) {
            return true;
        }
        foreach (Sector t_se in aBorderSectors) {
            if (t_se == se) {
                return true;
            }
        }
        return false;
    }
    //-----------------------------------------------------------------
    public void Analyse_1(Types.Fraction _enemyFraction, Types.Fraction _friendlyFraction) {
        // Every result flag is reset first, so repeated calls reflect only the current unit
        // positions.
        m_enemyFraction = _enemyFraction;
        m_friendlyFraction = _friendlyFraction;

        fCanFireAtEnemyMovementValue = 0;

        m_bIsDefending = false;
        m_bIsAdjacentToEnemy = false;
        m_bIsAdjacentToDefending = false;
        m_bIsAllamo = false;
        m_bIsAllamoBorder = false;

        bIsDisputed = false;
        bIsNeutral = false;
        m_bIsEnemy = false;
        bIsFriendly = false;
        bEnemyCanMoveTo = false;
        bEnemyCanFireAt = false;
        bEnemyCanSeeAt = false;
        bIsAlerted = false;

        // A sector is friendly if any hex holds friendly infantry other than guns. It is enemy if
        // any hex holds infantry of the enemy fraction, checked by passing the enemy fraction to
        // the same kind of query.
        foreach (Hex h in aAllHex) {
            if (h.bHasFriendlyInfantryNotGun(m_friendlyFraction)) {
                bIsFriendly = true;
            }
            if (h.bHasFriendlyInfantry(m_enemyFraction)) {
                m_bIsEnemy = true;
            }
        }
        // Both sides present makes the sector disputed rather than either. Together with the
        // neutral case below, this leaves exactly one of friendly, enemy, disputed and neutral
        // true.
        if (bIsEnemy && bIsFriendly) {
            m_bIsEnemy = false;
            bIsFriendly = false;
            bIsDisputed = true;
        }
        if (bIsEnemy == false && bIsFriendly == false) {
            bIsNeutral = true;
        }

        aEnemyCounterCanFireAtNormalRange.Clear();
        aEnemyCanFireAtNormalRangeHex.Clear();
        aEnemyCanFireAtHex.Clear();
        aEnemyCanSeeAtHex.Clear();
        // These per-hex lists are rebuilt for every call, and the boolean flags after the loop
        // simply test whether each list is non-empty.
        foreach (Hex h in aAllHex) {

            if (h.bEnemyCanFireAt(m_friendlyFraction)) {
                aEnemyCanFireAtHex.Add(h);
            }
            if (h.bEnemyCanFireNormalRangeAt(m_friendlyFraction)) {
                aEnemyCanFireAtNormalRangeHex.Add(h);
            }
            if (h.bEnemy_CanSeeAt(m_friendlyFraction)) {
                aEnemyCanSeeAtHex.Add(h);
            }
            if (h.nEnemy_InfantryCanMoveTo > 0) {
                bEnemyCanMoveTo = true;
            }
        }

        bEnemyCanFireAt = aEnemyCanFireAtHex.Count > 0;
        bEnemyCanFireAtNormalRange = aEnemyCanFireAtNormalRangeHex.Count > 0;
        bEnemyCanSeeAt = aEnemyCanSeeAtHex.Count > 0;

        aCanSeeEnemyMovement.Clear();
        // A hex is added once for every line of sight, up to range 12, to a hex that enemy
        // infantry can move into. A hex seeing three such hexes therefore appears three times,
        // which raises the list count.
        foreach (Hex h in aAllHex) {
            foreach (LOStoHex t_LOStoHex in h.aLOStoHex) {
                if (t_LOStoHex.m_LOSHex.nEnemy_InfantryCanMoveTo > 0 && t_LOStoHex.nRange <= 12) {
                    aCanSeeEnemyMovement.Add(h);
                    h.nCompare += t_LOStoHex.m_LOSHex.nEnemy_InfantryCanMoveTo;
                }
            }
        }
        bCanSeeEnemyMovement = aCanSeeEnemyMovement.Count > 0;
        // The hexes are sorted by nCompare under the Hex ordering. The value 1 - 1/count grows
        // with the list size but stays below 1: 1 entry gives 0 and 4 entries give 0.75.
        if (bCanSeeEnemyMovement) {
            foreach (Hex h in aCanSeeEnemyMovement) {
                h.nCompare = h.nEnemy_InfantryCanMoveTo;
            }
            aCanSeeEnemyMovement.Sort();
            fCanFireAtEnemyMovementValue = 1.0f - (1.0f / aCanSeeEnemyMovement.Count);
        }

        // Builds the union of enemy counter ids across all fireable hexes, skipping ids already
        // recorded.
        foreach (Hex h in aEnemyCanFireAtHex) {
            foreach (int i in h.aEnemysCanFireAtNormalRange(m_friendlyFraction)) {
                if (!aEnemyCounterCanFireAtNormalRange.Contains(i)) {
                    aEnemyCounterCanFireAtNormalRange.Add(i);
                }
            }
        }

        // The protective hexside flag is cleared on every wall or hedge hex, then set only where
        // the enemy can fire and every enemy seeing the hex does so through wall, hedge or bocage.
        foreach (Hex h in aWallHedgeHex) {
            h.bIsProtective_AI_HexSides = false;
            if (h.bEnemyCanFireAt(m_friendlyFraction)) {
                h.bIsProtective_AI_HexSides = h.bAllEnemy_CanSee_ViaWallHedgeBocage(m_friendlyFraction);
            }
        }

    }
    //-----------------------------------------------------------------
    public void Analyse_2() {

        // Reads bIsEnemy, bIsDisputed and bIsNeutral from neighbouring sectors, so Analyse_1 has
        // to have run on them first.
        nEnemyNeighborSector_in_1 = 0;
        nEnemyNeighborSector_in_2 = 0;
        nEnemyNeighborSector_in_3 = 0;
        // A VP sector holding a victory location becomes the core. Border sectors that are not
        // themselves cores get the border flag, and a clear border sector passes the border flag
        // on to its DRM neighbours. A sector marked here can later become a core too, which
        // ShowAllamo draws as both.
        if (m_bIsVP && m_InitialHex.bHasVictoryPointLocation) {
            m_bIsAllamo = true;

            foreach (Sector se in aBorderSectors) {
                if (!se.m_bIsAllamo) {
                    se.m_bIsAllamoBorder = true;
                }
            }

            foreach (Sector se in aBorderSectors) {
                if (!se.m_bIsAllamo) {
                    se.m_bIsAllamoBorder = true;
                }
                if (se.SectorCoverType == Types.SectorCoverType.Clear && se.m_bIsAllamo == false && se.m_bIsAllamoBorder == true) {
                    foreach (Sector se2 in se.aBorderSectors) {
                        if (se2.SectorCoverType == Types.SectorCoverType.DRM) {
                            se2.m_bIsAllamoBorder = true;
                        }
                    }
                }
            }
        }
        // Ring 1 counts directly adjacent enemy or disputed sectors.
        foreach (Sector se in aBorderSectors) {
            if (se.bIsEnemy || se.bIsDisputed) {
                nEnemyNeighborSector_in_1++;
            }
        }
        // Rings 2 and 3 count walk paths rather than distinct sectors. A sector reachable through
        // two neighbours counts twice, and the walk can also return to this sector itself.
        if (nEnemyNeighborSector_in_1 == 0) {
            foreach (Sector t_se in aBorderSectors) {
                foreach (Sector se in t_se.aBorderSectors) {
                    if (se.bIsEnemy || se.bIsDisputed) {
                        nEnemyNeighborSector_in_2++;
                    }
                }
            }
        }
        if (nEnemyNeighborSector_in_1 == 0 && nEnemyNeighborSector_in_2 == 0) {
            foreach (Sector t_se in aBorderSectors) {
                foreach (Sector se in t_se.aBorderSectors) {
                    foreach (Sector s_se in se.aBorderSectors) {
                        if (s_se.bIsEnemy || s_se.bIsDisputed) {
                            nEnemyNeighborSector_in_3++;
                        }
                    }
                }
            }
        }

        // The two distances are written through ref into the fields that bIsAttacking compares.
        DefendingVictoryLocation = m_InitialHex.nGetClosest_Friendly_VPL(m_friendlyFraction, ref nMPs_To_Defending);
        AttackingVictoryLocation = m_InitialHex.nGetClosest_Enemy_VPL(m_friendlyFraction, ref nMPs_To_Attacking);
        


        // A friendly sector defends when the enemy can fire into it or move into it, and a
        // disputed sector always defends.
        if (bIsFriendly) {
            if (bEnemyCanFireAt || bEnemyCanMoveTo) {
                m_bIsDefending = true;
            }
        }
        if (bIsDisputed) {
            m_bIsDefending = true;
        }
        // Neighbour defending flags are read as they stand at this point in the pass. A neutral
        // neighbour the enemy can move into is marked adjacent to defending only if it is not
        // already defending.
        if (m_bIsDefending || bIsEnemy) {
            foreach (Sector se in aBorderSectors) {
                if (se.m_bIsDefending == false && se.bIsNeutral && se.bEnemyCanMoveTo) {
                    se.m_bIsAdjacentToDefending = true;
                }
                if (se.bIsEnemy || se.bIsDisputed) {
                    m_bIsAdjacentToEnemy = true;
                }
            }
        }
    }
    //-----------------------------------------------------------------
    public void Analyse_3() {

        //Analyse heat


        m_nMPsToOwnVPL = m_InitialHex.nGetMPs_to_Own_VPL_Absolut(m_friendlyFraction);

            // The MP count to this side's own victory location, stored just above, feeds
            // bCanReachOwnVPL. Heat is rebuilt from zero on every call.
            fDefendingHeat = 0;
        // Example: a defending sector adjacent to the enemy, under enemy fire, seeing enemy
        // movement, with 3 enemy counters in range and 4 movement entries, gets 1000 + 100 + 100 +
        // 100 + 3 + 0.75 = 1303.75.
        if (m_bIsDefending) {
            fDefendingHeat = 1000;
            if (m_bIsAdjacentToEnemy) {
                fDefendingHeat += 100;
            }

            if (bEnemyCanFireAt) {
                fDefendingHeat += 100;
            }

            if (bCanSeeEnemyMovement) {
                fDefendingHeat += 100;
            }
            fDefendingHeat += aEnemyCounterCanFireAtNormalRange.Count;
        } else {

            if (m_bIsAdjacentToEnemy) {
                fDefendingHeat += 100;
            }
            if (bEnemyCanFireAt) {
                fDefendingHeat += 100;
            }

            if (bCanSeeEnemyMovement) {
                fDefendingHeat += 100;
            }
            fDefendingHeat += aEnemyCounterCanFireAtNormalRange.Count;
        }
        // The movement value is always below 1, so it only breaks ties between otherwise equal
        // heats.
        fDefendingHeat += fCanFireAtEnemyMovementValue;
    }
    //-----------------------------------------------------------------
    public void GetPower() {
        // The cover type is chosen by precedence: VP, then any terrain DRM, then wall or hedge,
        // then hindrance, otherwise clear. A DRM hex with a hedge therefore counts as DRM.
        m_nPower = 0;
        if (m_bIsVP) {
            SectorCoverType = Types.SectorCoverType.VP;
        } else if (m_InitialHex.getTerrainDRM() > 0) {
            SectorCoverType = Types.SectorCoverType.DRM;
        } else if (m_InitialHex.bWallHedgeBocage) {
            SectorCoverType = Types.SectorCoverType.WallHedge;
        } else if (m_InitialHex.bHindranceNoDRM) {
            SectorCoverType = Types.SectorCoverType.Hindrance;
        } else {
            SectorCoverType = Types.SectorCoverType.Clear;
        }
        // Fixed powers are VP -1000, DRM 100, wall or hedge 10, hindrance 1 and clear 0. Copied
        // into nCompare, they make DRM sectors sort first and VP sectors last.
        switch (SectorCoverType) {
            case Types.SectorCoverType.VP:
                m_nPower = -1000;
                break;
            case Types.SectorCoverType.DRM:
                m_nPower = 100;
                break;
            case Types.SectorCoverType.WallHedge:
                m_nPower = 10;
                break;
            case Types.SectorCoverType.Hindrance:
                m_nPower = 1;
                break;
            case Types.SectorCoverType.Clear:
                m_nPower = 0;
                break;
        }

        nCompare = m_nPower;
    }
    //-----------------------------------------------------------------
    public bool GetHinterland() {
        // All front, cluster and hinterland results are reset before being recomputed. The range
        // is then overwritten by the search below.
        m_nRangeToEnemyCluster = -1;
        ClosestEnemyCluster = null;
        m_bIsHinterland = false;
        bIsFront = false;
        nBattleID = -1;
        nClusterID = -1;

        bIsCentralFront = false; bIsAdjacentToFront = false; bIsAdjacentToAdjacentFront = false;

        Cluster FriendlyCluster = null;
        Cluster EnemyCluster = null;

        int nMPs = 0;
        int nRangeToEnemyCluster = 0;

        

        // Searches the human cluster reinforcement points reachable from the reinforcement
        // infantry hex. EnemyCluster stays null when none has a positive distance.
        m_nRangeToEnemyCluster = nGetClosest_Any_Cluster_MPs(ref EnemyCluster, Types.ReinforcementPointType.Human_Cluster);

        // Friendly and disputed sectors are hinterland at once, and the rest of the method is
        // skipped.
        if (bIsFriendly) {
            m_bIsHinterland = true;
            return true;
        }
        if (bIsDisputed) {
            m_bIsHinterland = true;
            return true;
        }

        if (bIsFriendly) {
            foreach (Sector se in aBorderSectors) {
                if (se.bIsEnemy || se.bIsDisputed) {
                    m_bIsHinterland = true;
                    return true;
                }
            }
        }

        // Enemy sectors never become hinterland here. Other sectors need a found enemy cluster
        // with a positive range.
        if (bIsEnemy == false) {
            nRangeToEnemyCluster = m_nRangeToEnemyCluster;
            if(nRangeToEnemyCluster > 0 && EnemyCluster != null) {
                ClosestEnemyCluster = EnemyCluster;
                m_nRangeToEnemyCluster = nRangeToEnemyCluster;

                // From the enemy cluster's centre, finds the nearest AI cluster and its MP
                // distance, then measures this sector's infantry MPs to that same cluster.
                nMPs = EnemyCluster.CenterHex.nGetClosest_Infantry_Cluster_MPs(ref FriendlyCluster, Types.ReinforcementPointType.AI_Cluster);
                if (nMPs > 0 && FriendlyCluster != null) {
                    int nMPsAwayInfantryCluster = m_InitialHex.nGetCluster_MPs_Infantry(FriendlyCluster, Types.ReinforcementPointType.AI_Cluster);
                    if(nMPsAwayInfantryCluster > 0) {
                        // Hinterland when the enemy cluster is at least as far from this sector as
                        // it is from the AI cluster, and this sector is no farther from the AI
                        // cluster than from the enemy. Example: range 10, nMPs 6 and distance 4
                        // gives true; distance 11 gives false.
                        if(nRangeToEnemyCluster >= nMPs) {
                            if(nMPsAwayInfantryCluster <= nRangeToEnemyCluster) {
                                m_bIsHinterland = true;
                            }
                        }
                    }
                }
            }

        }
        return m_bIsHinterland;
    }


    /// <summary>
    /// Takes the smallest positive infantry MP distance among range entries whose reinforcement
    /// point matches the requested type, and writes that point's cluster through ref. It needs
    /// ReinfInfantryHex, which GetSectorStructure_AddBorderSectors sets.
    /// </summary>
    public int nGetClosest_Any_Cluster_MPs(ref Cluster EnemyCluster, Types.ReinforcementPointType reinforcementPointType) {
        int nMPs = int.MaxValue;

        foreach (RangeInfo t_RangeInfos in ReinfInfantryHex.aRangeInfos) {
            if (t_RangeInfos.rfp != null && t_RangeInfos.rfp.ReinforcementPointType == reinforcementPointType) {
                // Zero distances are skipped, and strict less-than keeps the first of equal
                // distances.
                if (t_RangeInfos.nMPsAwayInfantryAbsolut > 0 && t_RangeInfos.nMPsAwayInfantryAbsolut < nMPs) {
                    nMPs = t_RangeInfos.nMPsAwayInfantryAbsolut;
                    EnemyCluster = t_RangeInfos.rfp.Cluster;
                }
            }
        }

        // int.MaxValue comes back when no entry matched, and the ref cluster is then left as the
        // caller passed it.
        return nMPs;
    }

    public bool GetCenterFront() {
        // Clears the centre-front flag and returns it, so the result here is always false.
        m_bIsCenterFront = false;



        return m_bIsCenterFront;
    }

    //-----------------------------------------------------------------
    public void GetSectorStructure_AddBorderSectors() {
        // Depends on neighbouring hexes already carrying their Sector, which the GatherHex_3 and
        // GatherHex_4 passes assign.
        aBorderSectors.Clear();
        aBorder.Clear();
        // An edge hex is added to aBorder for each foreign neighbour it touches, while each
        // neighbouring sector is stored once.
        foreach (Hex h in aAllHex) {
            List<Hex> aAdjacentHex = h.getAdjacentMovableHex();

             foreach (Hex t_h in aAdjacentHex) {
                Sector se = t_h.Sector;
                if (se != null) {
                    if (se != this) {
                        aBorder.Add(h);
                        if (!aBorderSectors.Contains(se)) {
                            aBorderSectors.Add(se);
                        }
                    }
                }
            }
        }
        // The terrain lists are rebuilt from the final hex set. GetBestClearHex reads aClearHex,
        // and Analyse_1 reads aWallHedgeHex.
        aClearHex.Clear();
        aDRMHex.Clear();
        aHindranceHex.Clear();
        aWallHedgeHex.Clear();
        foreach (Hex h in aAllHex) {
            if (h.getTerrainDRM() > 0) {
                aDRMHex.Add(h);
            }
            if(h.bWallHedgeBocage) {
                aWallHedgeHex.Add(h);
            }
            if (h.bIsTankMovableTerrain) {
                aClearHex.Add(h);
            }
            if (h.bHindranceNoDRM) {
                aHindranceHex.Add(h);
            }
        }

        // Distances from the start hex to the closest victory location, separately for infantry
        // and tank movement.
        nInfantryMPsAwayFromNextVP = InitialHex.nGetClosestVPL_MPs_Infantry();
        nTankMPsAwayFromNextVP = InitialHex.nGetClosestVPL_MPs_Tank();

        // The infantry entry point is always the start hex.
        m_ReinfVehicleHex = null;
        m_ReinfInfantryHex = InitialHex;
        // The vehicle entry point is the best clear hex of this sector. Failing that, the first
        // border sector, in list order, that has one supplies it, and otherwise the start hex is
        // used.
        Hex ReinfHex = GetBestClearHex();
        if (ReinfHex == null) {
            foreach (Sector t_se in aBorderSectors) {
                ReinfHex = t_se.GetBestClearHex();
                if (ReinfHex != null) {
                    m_ReinfVehicleHex = ReinfHex;
                    break;
                }
            }
            if (ReinfHex == null) {
                m_ReinfVehicleHex = InitialHex;
                return;
            }
        } else {
            m_ReinfVehicleHex = ReinfHex;
        }
    }
    //-----------------------------------------------------------------
    public Hex GetBestClearHex() {
        // Picks the clear hex with the most tank-movable neighbours. A hex with 4 such neighbours
        // beats one with 3.
        Hex BestHex = null;
        int nCount = 0;
        foreach (Hex h in aClearHex) {
            List<Hex> aAdjacentHex = h.getAdjacentMovableHex();
            int nCount2 = 0;
            foreach (Hex t_h in aAdjacentHex) {
                if (t_h.bIsTankMovableTerrain) {
                    nCount2++;
                }
            }
            // Strict greater-than keeps the earlier hex on ties and never picks a hex with zero
            // tank-movable neighbours, so null is returned when no clear hex has any.
            if (nCount2 > nCount) {
                nCount = nCount2;
                BestHex = h;
            }
        }
        return BestHex;
    }




    //-----------------------------------------------------------------
    private void AddToAllHex(Hex h) {
        // All hex additions go through here. It does not set the hex's Sector field.
        aAllHex.Add(h);
    }
    //-----------------------------------------------------------------
    public void GatherHex_1(List<Sector> aSector) {
        // VP sectors are skipped because FirstAdjust_VPL already filled their hexes.
        if (m_bIsVP) {
            return;
        }
        AddToAllHex(m_InitialHex);
        foreach (Sector se in aSector) {
            if (se != this) {
                // Sectors whose start hexes are at most 7 hexes apart become neighbours.
                // GatherHex_2 only checks these for contested hexes.
                if (hexDistance(m_InitialHex, se.m_InitialHex) < 8) {
                    aNeighborSectors.Add(se);
                }
            }
        }
    }
    //-----------------------------------------------------------------
    public void GatherHex_2(Types.SectorCoverType _sectorCoverType) {
        // Only sectors of the requested cover type grow, so calling this once per type in turn
        // lets higher-cover sectors claim ground first.
        if (m_bIsVP) {
            return;
        }
        if (SectorCoverType != _sectorCoverType) {
            return;
        }

        List<Hex> aValidHex = new List<Hex>();
        foreach (Hex h in aAllHex) {
            List<Hex> aAdjacentHex = h.getAdjacentMovableHex();

            foreach (Hex t_h in aAdjacentHex) {
                // Adjacent hexes qualify by matching terrain. Hindrance and clear both exclude
                // wall or hedge hexes, and clear means tank-movable terrain.
                if ((t_h.getTerrainDRM() > 0 && _sectorCoverType == Types.SectorCoverType.DRM)
                    || (t_h.bWallHedgeBocage && _sectorCoverType == Types.SectorCoverType.WallHedge)
                    || (t_h.bHindranceNoDRM && !t_h.bWallHedgeBocage && _sectorCoverType == Types.SectorCoverType.Hindrance)
                    || (t_h.bIsTankMovableTerrain && !t_h.bWallHedgeBocage && _sectorCoverType == Types.SectorCoverType.Clear)) {
                    // Hexes already in this sector, already queued, or holding a victory location
                    // are never taken.
                    if (!aAllHex.Contains(t_h) && !aValidHex.Contains(t_h)) {
                        if (!t_h.bHasVictoryPointLocation) {
                            bool bValidHex = true;
                            foreach (Sector se in aNeighborSectors) {
                                // A same-type neighbour already holding the hex blocks it. A
                                // neighbour of another type loses the hex instead, and this sector
                                // takes it.
                                if (se.SectorCoverType == _sectorCoverType) {

                                    if (se.aAllHex.Contains(t_h)) {
                                        bValidHex = false;
                                    }
                                } else {
                                    if (se.aAllHex.Contains(t_h)) {
                                        se.aAllHex.Remove(t_h);
                                    }
                                }
                            }
                            if (bValidHex) {
                                aValidHex.Add(t_h);
                            }
                        }
                    }
                }
            }
        }
        // Additions are applied after the loop because adding to aAllHex while it is being
        // enumerated would throw.
        foreach (Hex h in aValidHex) {
            AddToAllHex(h);
        }
    }
    //-----------------------------------------------------------------
    public void GatherHex_3() {

        // Only hexes whose Sector is still null are claimed, and Sector is set immediately, so a
        // sector processed later in the same pass cannot take them again.
        if (m_bIsVP) {
            return;
        }


        List<Hex> aValidHex = new List<Hex>();
        foreach (Hex h in aAllHex) {
            List<Hex> aAdjacentHex = h.getAdjacentMovableHex();

            foreach (Hex t_h in aAdjacentHex) {
                if (t_h.Sector == null) {
                    if ((t_h.getTerrainDRM() > 0 && SectorCoverType == Types.SectorCoverType.DRM)
                        || (t_h.bWallHedgeBocage && SectorCoverType == Types.SectorCoverType.WallHedge)
                        || (t_h.bHindranceNoDRM && !t_h.bWallHedgeBocage && SectorCoverType == Types.SectorCoverType.Hindrance)
                        || (t_h.bIsTankMovableTerrain && !t_h.bWallHedgeBocage && SectorCoverType == Types.SectorCoverType.Clear)) {

                        t_h.Sector = this;
                        aValidHex.Add(t_h);
                    }
                }
            }
        }
        foreach (Hex h in aValidHex) {
            AddToAllHex(h);
        }


        aValidHex.Clear();
        foreach (Hex h in aAllHex) {
            List<Hex> aAdjacentHex = h.getAdjacentMovableHex();

            foreach (Hex t_h in aAdjacentHex) {
                if (t_h.Sector == null) {
                    // A second ring claims any unowned open terrain (clear, plowed field, orchard,
                    // hamada or beach) regardless of this sector's cover type. It starts from the
                    // set enlarged by the first ring.
                    if (t_h.terrainType == Types.TerrainType.Clear
                        || t_h.terrainType == Types.TerrainType.PlowedField
                        || t_h.terrainType == Types.TerrainType.Orchard
                        || t_h.terrainType == Types.TerrainType.Hamada
                        || t_h.terrainType == Types.TerrainType.Beach) {
                        t_h.Sector = this;
                        aValidHex.Add(t_h);
                    }
                }
            }
        }

        foreach (Hex h in aValidHex) {
            AddToAllHex(h);
        }
    }
    //-----------------------------------------------------------------
    public void GatherHex_4() {

        // Claims every unowned adjacent hex whatever its terrain, including for VP sectors.
        // Repeated calls over all sectors flood-fill the remaining map.
        List<Hex> aValidHex = new List<Hex>();
        aValidHex.Clear();
        foreach (Hex h in aAllHex) {
            List<Hex> aAdjacentHex = h.getAdjacentMovableHex();
            foreach (Hex t_h in aAdjacentHex) {
                if (t_h.Sector == null) {
                    t_h.Sector = this;
                    aValidHex.Add(t_h);
                }
            }
        }

        foreach (Hex h in aValidHex) {
            AddToAllHex(h);
        }
    }
    //-----------------------------------------------------------------
    public int SecondAdjust() {
        // Scores the start hex and its neighbours. Example: a start hex with DRM 2 gives 200, and
        // neighbours with DRM 1, one hedge and two tank-movable hexes add 100 + 10 + 2, giving
        // 312. VP sectors score 0 for their own hex.
        m_nPower = 0;
        if (m_bIsVP) {
            m_nPower = 0;
        } else if (m_InitialHex.getTerrainDRM() > 0) {
            m_nPower += 100 * m_InitialHex.getTerrainDRM();
        } else if (m_InitialHex.bWallHedgeBocage) {
            m_nPower += 10;
        } else if (!m_InitialHex.bIsTankMovableTerrain) {
            m_nPower += 1;
        }
        // For neighbours, tank-movable terrain adds 1, while for the start hex only
        // non-tank-movable terrain adds 1.
        List<Hex> aAdjacentHex = m_InitialHex.getAdjacentMovableHex();
        foreach (Hex h in aAdjacentHex) {
            if (h.getTerrainDRM() > 0) {
                m_nPower += 100 * h.getTerrainDRM();
            } else if (h.bWallHedgeBocage) {
                m_nPower += 10;
            } else if (h.bIsTankMovableTerrain) {
                m_nPower += 1;
            }
        }
        return m_nPower;
    }
    //-----------------------------------------------------------------
    public void SecondAdjust(List<Sector> aSector) {
        // Sectors already marked for deletion, and VP sectors, mark nothing.
        if (bToDelete) {
            return;
        }
        if (m_bIsVP) {
            return;
        }

        List<Hex> aAdjacentHex = m_InitialHex.getAdjacentMovableHex();
        foreach (Hex h in aAdjacentHex) {
            foreach (Sector se in aSector) {
                if (se.m_InitialHex == h) {
                    // Any non-VP sector whose start hex is adjacent and whose power is not higher
                    // gets marked. On equal powers, whichever sector comes first in the list marks
                    // the other, which then skips its own pass.
                    if (se.m_nPower <= m_nPower) {
                        if (!se.m_bIsVP) {
                            se.bToDelete = true;
                        }
                    }
                }
            }
        }


    }
    //-----------------------------------------------------------------
    public void FirstAdjust_VPL() {
        // A victory-location sector takes every hex of its building, when the start hex is a
        // building, and its start hex exactly once. It is flagged adjusted so no other sector
        // moves onto it.
        if (m_InitialHex.bHasVictoryPointLocation) {
            SectorCoverType = Types.SectorCoverType.VP;
            m_bIsVP = true;
            bIsAdjusted = true;
            if (m_InitialHex.bIsBuilding) {
                foreach (Hex h in m_InitialHex.VictoryLocation.aBuildingHex) {
                    AddToAllHex(h);
                }
            }
            if (!aAllHex.Contains(m_InitialHex)) {
                AddToAllHex(m_InitialHex);
            }
        }
    }
    //-----------------------------------------------------------------
    public void FirstAdjust_DRM(List<Sector> aSector, int nDRM) {
        // Adjusted sectors keep their start hex.
        if (bIsAdjusted) {
            return;
        }
        // A missing start hex is only logged, and the next line still dereferences it.
        if (m_InitialHex == null) {
            Debug.LogError("m_InitialHex== NULL in FirstAdjust_DRM");
        }
        List<Hex> aAdjacentHex = m_InitialHex.getAdjacentMovableHex();
        // The current start hex is itself a candidate, so a sector can stay put and still become
        // adjusted.
        aAdjacentHex.Add(m_InitialHex);
        // Each candidate is rated by its own cover and the cover around it. Example: a DRM 1 hex
        // with two DRM 1 neighbours and one hedge neighbour rates 100 + 200 + 10 = 310.
        foreach (Hex h in aAdjacentHex) {
            h.nCompare = 0;
            if (h.terrainType == Types.TerrainType.Bridge) {
                h.nCompare += 1000;
            }
            if (h.getTerrainDRM() > 0) {
                h.nCompare = 100 * h.getTerrainDRM();
            } else if (h.bWallHedgeBocage) {
                h.nCompare += 10;
            } else if (h.bIsTankMovableTerrain) {
                h.nCompare += 1;
            }
            if (h.nCompare > 0) {
                List<Hex> aAdjacentHex2 = h.getAdjacentMovableHex();
                foreach (Hex h2 in aAdjacentHex2) {
                    if (h2.terrainType == Types.TerrainType.Bridge) {
                        h2.nCompare += 1000;
                    }
                    if (h2.getTerrainDRM() > 0) {
                        h.nCompare += 100 * h2.getTerrainDRM();
                    } else if (h2.bWallHedgeBocage) {
                        h.nCompare += 10;
                    } else if (!h.bIsTankMovableTerrain) {
                        h.nCompare += 1;
                    }
                }
            }
        }
        // Candidates are visited in the order the Hex comparison gives for these ratings.
        aAdjacentHex.Sort();
        foreach (Hex h in aAdjacentHex) {
            // Only a candidate with exactly the requested DRM may become the start hex, so callers
            // can run this once per DRM level.
            if (h.getTerrainDRM() == nDRM) {
                bool bValidHex = true;
                foreach (Sector se in aSector) {
                    // A hex already serving as an adjusted sector's start hex is taken. Neither
                    // the current start hex nor the candidate may hold a victory location.
                    if (se.m_InitialHex == h && se.bIsAdjusted) {
                        bValidHex = false;
                    }
                }
                if (bValidHex) {
                    if (!m_InitialHex.bHasVictoryPointLocation) {
                        if (!h.bHasVictoryPointLocation) {
                            m_InitialHex = h;
                            bIsAdjusted = true;
                            return;
                        }
                    }
                }
            }
        }
    }
    //-----------------------------------------------------------------
    public void FirstAdjust_WallHedge(List<Sector> aSector) {
        // Runs only for sectors whose start hex is a wall or hedge hex that no earlier step has
        // adjusted.
        if (bIsAdjusted) {
            return;
        }
        if (m_InitialHex.bWallHedgeBocage == false) {
            return;
        }

        List<Hex> aAdjacentHex = m_InitialHex.getAdjacentMovableHex();
        aAdjacentHex.Add(m_InitialHex);
        // A wall or hedge candidate scores 10 plus 10 per wall or hedge neighbour, so one with two
        // such neighbours scores 30. Other candidates score 0.
        foreach (Hex h in aAdjacentHex) {
            h.nCompare = 0;
            if (h.bWallHedgeBocage) {
                h.nCompare += 10;
            }
        }
        foreach (Hex h in aAdjacentHex) {
            if (h.nCompare > 0) {
                List<Hex> aAdjacentHex2 = h.getAdjacentMovableHex();
                foreach (Hex h2 in aAdjacentHex2) {
                    if (h2.bWallHedgeBocage) {
                        h.nCompare += 10;
                    }
                }
            }
        }
        aAdjacentHex.Sort();

        foreach (Hex h in aAdjacentHex) {
            // Only candidates scoring above 0 may become the start hex.
            if (h.nCompare > 0) {

                bool bValidHex = true;
                foreach (Sector se in aSector) {
                    if (se.m_InitialHex == h && se.bIsAdjusted) {
                        bValidHex = false;
                    }
                }
                if (bValidHex) {
                    if (!m_InitialHex.bHasVictoryPointLocation) {
                        if (!h.bHasVictoryPointLocation) {
                            m_InitialHex = h;
                            bIsAdjusted = true;
                            return;
                        }
                    }
                }
            }
        }
    }
    //-----------------------------------------------------------------
    public void FirstAdjust_Hindrance(List<Sector> aSector) {
        // Runs only for unadjusted sectors whose start hex is a hindrance. Scoring follows the
        // wall pass but counts hindrance hexes that are not walls or hedges.
        if (bIsAdjusted) {
            return;
        }
        if (m_InitialHex.bHindranceNoDRM == false) {
            return;
        }

        List<Hex> aAdjacentHex = m_InitialHex.getAdjacentMovableHex();
        aAdjacentHex.Add(m_InitialHex);
        foreach (Hex h in aAdjacentHex) {
            h.nCompare = 0;
            if (h.bHindranceNoDRM && !h.bWallHedgeBocage) {
                h.nCompare += 10;
            }
        }
        foreach (Hex h in aAdjacentHex) {
            if (h.nCompare > 0) {
                List<Hex> aAdjacentHex2 = h.getAdjacentMovableHex();
                foreach (Hex h2 in aAdjacentHex2) {
                    if (h2.bHindranceNoDRM && !h2.bWallHedgeBocage) {
                        h.nCompare += 10;
                    }
                }
            }
        }
        aAdjacentHex.Sort();
        // Unlike the wall pass, every candidate is eligible even at score 0, so the first free one
        // in sort order wins.
        foreach (Hex h in aAdjacentHex) {
            bool bValidHex = true;
            foreach (Sector se in aSector) {
                if (se.m_InitialHex == h && se.bIsAdjusted) {
                    bValidHex = false;
                }
            }
            if (bValidHex) {
                if (!m_InitialHex.bHasVictoryPointLocation) {
                    if (!h.bHasVictoryPointLocation) {
                        m_InitialHex = h;
                        bIsAdjusted = true;
                        return;
                    }
                }
            }
        }
    }
    //-----------------------------------------------------------------
    public void FirstAdjust_Clear(List<Sector> aSector) {
        // Runs only for unadjusted sectors whose start hex is tank movable.
        if (bIsAdjusted) {
            return;
        }
        if (m_InitialHex.bIsTankMovableTerrain == false) {
            return;
        }

        List<Hex> aAdjacentHex = m_InitialHex.getAdjacentMovableHex();
        aAdjacentHex.Add(m_InitialHex);
        // Here the score counts nearby cover, meaning hexes that are neither tank movable, wall or
        // hedge, nor victory locations, at 10 each.
        foreach (Hex h in aAdjacentHex) {
            h.nCompare = 0;
            if (!h.bIsTankMovableTerrain && !h.bWallHedgeBocage && !h.bHasVictoryPointLocation) {
                h.nCompare += 10;
            }
        }
        foreach (Hex h in aAdjacentHex) {
            if (h.nCompare > 0) {
                List<Hex> aAdjacentHex2 = h.getAdjacentMovableHex();
                foreach (Hex h2 in aAdjacentHex2) {
                    if (!h2.bIsTankMovableTerrain && !h2.bWallHedgeBocage && !h.bHasVictoryPointLocation) {
                        h.nCompare += 10;
                    }
                }
            }
        }
        aAdjacentHex.Sort();
        foreach (Hex h in aAdjacentHex) {
            bool bValidHex = true;
            foreach (Sector se in aSector) {
                if (se.m_InitialHex == h && se.bIsAdjusted) {
                    bValidHex = false;
                }
            }
            if (bValidHex) {
                if (!m_InitialHex.bHasVictoryPointLocation) {
                    if (!h.bHasVictoryPointLocation) {
                        m_InitialHex = h;
                        bIsAdjusted = true;
                        return;
                    }
                }
            }
        }
    }
    //-----------------------------------------------------------------
    private static bool bIsBlockedTerrain(Hex h) {
        // True for blocked and water terrain only.
        if (h.terrainType == Types.TerrainType.Blocked
            || h.terrainType == Types.TerrainType.Water) {
            return true;
        }
        return false;
    }
    //-----------------------------------------------------------------
    public void ShowEnemies() {
        // Colours by control from Analyse_1: green friendly, red enemy, grey disputed. Neutral
        // sectors hide their crosses.
        Color showcolor = Color.white;
        if (bIsFriendly) {
            showcolor = RandomGreenColor();
        } else if (bIsEnemy) {
            showcolor = RandomRedColor();
        } else if (bIsDisputed) {
            showcolor = RandomGreyColor();
        }
        if (bIsNeutral == false) {
            foreach (Hex h in aAllHex) {
                h.debugCross.Show(showcolor);
            }
        } else {
            foreach (Hex h in aAllHex) {
                h.debugCross.Hide();
            }
        }
    }
    //-----------------------------------------------------------------
    private void ShowDRM_Open_Hindrance() {
        // The random colour is replaced at once, and the cover type picks red, yellow, green or
        // white.
        Color showcolor = RandomColor();
        showcolor = Color.white;

        switch (SectorCoverType) {
            case Types.SectorCoverType.DRM:
                showcolor = Color.red;
                break;
            case Types.SectorCoverType.WallHedge:
                showcolor = Color.yellow;
                break;
            case Types.SectorCoverType.Hindrance:
                showcolor = Color.green;
                break;
            case Types.SectorCoverType.Clear:
                showcolor = Color.white;
                break;
        }

        foreach (Hex h in aAllHex) {
            h.debugCross.Show(showcolor);
        }
    }
    //-----------------------------------------------------------------
    public void ShowBorder() {
        // Uses the same cover colours but marks only edge hexes, drawing a repeated hex more than
        // once.
        Color showcolor = RandomColor();
        showcolor = Color.white;

        switch (SectorCoverType) {
            case Types.SectorCoverType.DRM:
                showcolor = Color.red;
                break;
            case Types.SectorCoverType.WallHedge:
                showcolor = Color.yellow;
                break;
            case Types.SectorCoverType.Hindrance:
                showcolor = Color.green;
                break;
            case Types.SectorCoverType.Clear:
                showcolor = Color.white;
                break;
        }

        foreach (Hex h in aBorder) {
            h.debugCross.Show(showcolor);
        }
    }
    //-----------------------------------------------------------------
    public void SetBattle(Battle ba, bool bCPU) {
        // Stores the battle id and centre for ShowBattle.
        bBatleCPU = bCPU;
        nBattleID = ba.nID;
        BattleCenterHex = ba.CenterHex;
    }
    public void ShowBattle() {
        Color showcolor;
        // Only battles flagged as CPU are drawn. The battle centre hex is marked magenta, and the
        // rest use a colour derived from the id.
        if (nBattleID >= 0 && bBatleCPU) {
            showcolor = GetColor(nBattleID, bBatleCPU);
            foreach (Hex h in aAllHex) {
                if (h == BattleCenterHex) {
                    h.debugCross.Show(Color.magenta);
                } else {
                    h.debugCross.Show(showcolor);
                }
            }
        }
    }
    //-----------------------------------------------------------------
    //-----------------------------------------------------------------
    public void SetCluster(Cluster c, bool bCPU) {
        // Stores the cluster id and centre for ShowCluster.
        bClusterCPU = bCPU;
        nClusterID = c.nID;
        ClusterCenterHex = c.CenterHex;
    }
    public void ShowCluster() {
        Color showcolor;
        // Clusters of either side are drawn whenever an id has been assigned.
        if (nClusterID >= 0) {
            showcolor = GetColor(nClusterID, bClusterCPU);
            foreach (Hex h in aAllHex) {
                if (h == ClusterCenterHex) {
                    h.debugCross.Show(Color.magenta);
                } else {
                    h.debugCross.Show(showcolor);
                }
            }
        }
    }
    //-----------------------------------------------------------------
    public void ShowEnemyCanFireAt() {
        // Marks hexes the enemy can fire at, as collected by Analyse_1.
        Color showcolor;
        showcolor = Color.magenta;
        foreach (Hex h in aEnemyCanFireAtHex) {
            h.debugCross.Show(showcolor);
        }
    }
    //-----------------------------------------------------------------
    public void ShowEnemyCanFireAtNormalRange() {
        Color showcolor;
        showcolor = Color.magenta;
        foreach (Hex h in aEnemyCanFireAtNormalRangeHex) {
            h.debugCross.Show(showcolor);
        }
    }
    //-----------------------------------------------------------------
    public void ShowHinterland() {
        // Only hinterland sectors are drawn: yellow for central front, reddish for other front,
        // green when adjacent to the front, and blue otherwise.
        Color showcolor = Color.red;
        if (m_bIsHinterland) {
            if (bIsFront) {

                if (bIsCentralFront == true) {
                    showcolor = Color.yellow;
                } else {
                    showcolor = RandomRedColor();
                }
            } else if (bIsAdjacentToFront == true) {
                showcolor = RandomGreenColor();
            } else {
                showcolor = RandomBlueColor();
            }
            foreach (Hex h in aAllHex) {
                h.debugCross.Show(showcolor);
            }
        }
    }
    //-----------------------------------------------------------------
    public void ShowAllamo() {
        Color showcolor = Color.red;
        // Core sectors that were also marked as border are black, pure cores magenta, and pure
        // border sectors grey.
        if (m_bIsAllamo && m_bIsAllamoBorder) {
            showcolor = Color.black;
            foreach (Hex h in aAllHex) {
                h.debugCross.Show(showcolor);
            }
        } else if (m_bIsAllamo) {
            showcolor = Color.magenta;
            foreach (Hex h in aAllHex) {
                h.debugCross.Show(showcolor);
            }
        } else if (m_bIsAllamoBorder) {
            showcolor = Color.white;
            foreach (Hex h in aAllHex) {
                showcolor = RandomGreyColor();
            }
            foreach (Hex h in aAllHex) {
                h.debugCross.Show(showcolor);
            }
        }
    }
    //-----------------------------------------------------------------
    //-----------------------------------------------------------------
    public void ShowIsDefending() {
        // Defending sectors are red, other hinterland sectors blue, and the rest are left
        // unchanged.
        if (m_bIsDefending) {
            Color showcolor = Color.red;
            foreach (Hex h in aAllHex) {
                h.debugCross.Show(showcolor);
            }
        } else if (m_bIsHinterland) {
            Color showcolor = RandomBlueColor();
            foreach (Hex h in aAllHex) {
                h.debugCross.Show(showcolor);
            }
        }
    }
    //-----------------------------------------------------------------
    public void ShowTooFarAwayFromVPL() {
        // Sectors too far from their defended VP are black, hinterland blue, and all others white.
        if (bTooFarAwayFromDefendingVP) {
            Color showcolor = Color.black;
            foreach (Hex h in aAllHex) {
                h.debugCross.Show(showcolor);
            }
        } else if (m_bIsHinterland) {
            Color showcolor = RandomBlueColor();
            foreach (Hex h in aAllHex) {
                h.debugCross.Show(showcolor);
            }
        } else {
            foreach (Hex h in aAllHex) {
                h.debugCross.Show(Color.white);
            }
        }
    }

    public void ShowCanSeeEnemyMovement() {
        // Shows only the first four entries in the sorted list, the first two in magenta and the
        // next two in white.
        int i = 0;
        Color showcolor = Color.white;
        foreach (Hex h in aCanSeeEnemyMovement) {
            if (i < 2) {
                showcolor = Color.magenta;
            } else {
                showcolor = Color.white;
            }
            if (i < 4) {
                h.debugCross.Show(showcolor);
            }
            i++;
        }
    }
    //-----------------------------------------------------------------
    public void ShowRainbow() {
        // Gives each sector one random colour for telling sectors apart.
        Color showcolor = RandomColor(0, 0, 0.1f);
        foreach (Hex h in aAllHex) {
            h.debugCross.Show(showcolor);
        }
    }
    //-----------------------------------------------------------------
    public void ShowHexside() {
        // Draws the hexside triangles for the sector's wall and hedge hexes.
        foreach (Hex h in aWallHedgeHex) {
            h.debugCross.showHexSideTriangles(h);
        }
    }
    //-----------------------------------------------------------------
    public void ShowInitialHex() {
        // Hides the whole sector, then shows only the start hex in its cover colour.
        foreach (Hex h in aAllHex) {
            h.debugCross.Hide();
        }
        Color showcolor = Color.white;
        switch (SectorCoverType) {
            case Types.SectorCoverType.DRM:
                showcolor = Color.red;
                break;
            case Types.SectorCoverType.WallHedge:
                showcolor = Color.yellow;
                break;
            case Types.SectorCoverType.Hindrance:
                showcolor = Color.green;
                break;
            case Types.SectorCoverType.Clear:
                showcolor = Color.white;
                break;
        }

        m_InitialHex.debugCross.Show(showcolor);
    }
    //-----------------------------------------------------------------
    public void ShowBridge() {
        // Sector hexes are green when behind the bridge and yellow otherwise. Primary bridge hexes
        // are then redrawn red and important hexes magenta.
        if (bBehindTheBridge == false) {
            foreach (Hex h in aAllHex) {
                h.debugCross.Show(Color.yellow);
            }
        } else {
            foreach (Hex h in aAllHex) {
                h.debugCross.Show(Color.green);
            }
        }

        foreach (Hex h in aAllHex) {
            if (h.bIsPrimaryBridgeHex) {
                h.debugCross.Show(Color.red);
            } else if (h.bIsImportantHex) {
                h.debugCross.Show(Color.magenta);
            }
        }
    }
    //-----------------------------------------------------------------
    public void ShowEnemySectors() {
        Color showcolor = Color.white;

        // Colours follow the nearest ring holding an enemy: ring 1, then 2, then 3, each with its
        // own colour. Sectors with none are left unchanged.
        if (nEnemyNeighborSector_in_1 > 0) {
            showcolor = HexToColor("854D18");
            foreach (Hex h in aAllHex) {
                h.debugCross.Show(showcolor);
            }
        } else if (nEnemyNeighborSector_in_2 > 0) {
            showcolor = HexToColor("A4611F");
            foreach (Hex h in aAllHex) {
                h.debugCross.Show(showcolor);
            }
        } else if (nEnemyNeighborSector_in_3 > 0) {
            showcolor = HexToColor("EA9D53");
            foreach (Hex h in aAllHex) {
                h.debugCross.Show(showcolor);
            }
        }
    }
    //-----------------------------------------------------------------
    public int ShowAlerted() {
        // Returns 1 for an alerted sector so a caller can total them. Alerted sectors are shown in
        // one colour when attacking and another otherwise, and the rest are hidden.
        int result =0;
        if (bIsAlerted) {
            result = 1;
        }

        if(bIsAttacking) {
            foreach (Hex h in aAllHex) {
                if(bIsAlerted) {
                    h.debugCross.Show(HexToColor("9D201D"));
                } else {
                    h.debugCross.Hide();
                }
            }
        } else {
            foreach (Hex h in aAllHex) {
                if (bIsAlerted) {
                    h.debugCross.Show(HexToColor("0C6011"));
                } else {
                    h.debugCross.Hide();
                }
            }
        }
        return result;
    }

    public void ShowClear() {
        // Clear-type sectors show one random blue, and all others are hidden.
        Color showcolor = RandomBlueColor();
       
        foreach (Hex h in aAllHex) {
            if (SectorCoverType == Types.SectorCoverType.Clear) {
                h.debugCross.Show(showcolor);
            } else {
                h.debugCross.Hide();
            }
        }
    }
    //-----------------------------------------------------------------
    public void Show() {
        // The default view is the enemy-distance rings.
        ShowEnemySectors();
    }
    //-----------------------------------------------------------------
    public void Hide() {
        // Hides only the start hex's cross.
        m_InitialHex.debugCross.Hide();
    }
    //-----------------------------------------------------------------
}//public class
 //-----------------------------------------------------------------
