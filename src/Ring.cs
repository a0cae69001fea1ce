using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Types;

/// <summary>
/// A fixed ring of RingNodes around a centre, peel by peel (peel 0 is the centre, peel p holds 6p
/// nodes, sector by sector), that is anchored to a hex of the HexField and spread with movement
/// points. It answers reachable hexes, RoLocs and costs, builds paths (target first, start last)
/// and, for LoadSaveLos, writes the LOS lines of a hex from the LosValues recipes.
/// </summary>
public class Ring
{
    public List<RingNode> aRing = new List<RingNode>();
    public List<RingNode> aRingAnchored = new List<RingNode>();
    public List<RingNode> aRingLevel1 = new List<RingNode>();
    public List<RingNode> aRingLevel2 = new List<RingNode>();
    public List<RingNode> aHexNodePath = new List<RingNode>();
    public List<Vector3> aRingPathPointsList = new List<Vector3>();
    /// <summary>
    /// MPs are doubled, so 2 is one real MP: below it a node is entered but the spread ends there.
    /// </summary>
    public int MinimumToMoveMPs = 2;
    public int nLastNode;
    public int nIterations;
    public Counter theCounter;
    public Types.RingUsageType m_RingUsageType;
    public bool bCanMoveOnIce;
    public bool bAnchored { get { return m_StartNode != null; } }

    private World m_world;
    private HexField m_hexField;
    private int m_nRange;
    private RingNode m_NullNode;
    private int[,] m_aLocal;
    private int[] m_aDq, m_aDr;
    private int[][] m_aLosLine;
    private int m_cq, m_cr;
    private Types.Fraction m_Fraction;
    private Hex m_StartHex;
    private RingNode m_StartNode;
    private int m_nStartMPs, m_nMMCs, m_nSMCs;
    private bool m_bHatchOpen, m_bMovedThisTurn;

    // Axial steps NO, O, SO, SW, W, NW (q = S, r = Z - (S+1)/2), the order of HexField.CompNO..CompNW.
    private static readonly int[] aDirQ = { 1, 0, -1, -1, 0, 1 };
    private static readonly int[] aDirR = { 0, 1, 1, 0, -1, -1 };
    // LosValues letters 'a'.. are the steps of distance 1 or 2 from the previous between-hex.
    private static readonly List<int[]> aLosStep = LosSteps();

    public Ring(World _world, HexField _hexField, int nRange, Counter owner)
        : this(_hexField, nRange, owner.bIsVehicle ? Types.RingUsageType.VehicleUsage : Types.RingUsageType.InfantryUsage)
    {
        m_world = _world;
        SetCounter(owner);
    }

    public Ring(World _world, HexField _hexField, int nRange)
        : this(_hexField, nRange, Types.RingUsageType.InfantryUsage)
    {
        m_world = _world;
    }

    /// <summary>
    /// Lays the nodes out on a local grid, links the six neighbours through RingNode.getNeighbours,
    /// adds the two storey levels and, for vehicle rings, the six facing locations.
    /// </summary>
    public Ring(HexField _hexField, int nRange, Types.RingUsageType _RingUsageType)
    {
        m_hexField = _hexField;
        m_world = _hexField != null ? _hexField.World : null;
        m_RingUsageType = _RingUsageType;
        m_nRange = Mathf.Max(0, nRange);
        int R = m_nRange;
        m_aLocal = new int[2 * R + 3, 3 * R + 3];
        for (int s = 0; s < 2 * R + 3; s++)
            for (int z = 0; z < 3 * R + 3; z++)
                m_aLocal[s, z] = -1;
        int nCount = 1 + 3 * R * (R + 1);
        m_aDq = new int[nCount];
        m_aDr = new int[nCount];
        int i = 0;
        for (int p = 0; p <= R; p++)
        {
            for (int k = 0; k < (p == 0 ? 1 : 6); k++)
            {
                for (int j = 0; j < (p == 0 ? 1 : p); j++)
                {
                    int dq = p * aDirQ[k] + j * aDirQ[(k + 2) % 6];
                    int dr = p * aDirR[k] + j * aDirR[(k + 2) % 6];
                    m_aDq[i] = dq; m_aDr[i] = dr;
                    int ls = R + 1 + dq;
                    int lz = R + dr + ((ls + 1) >> 1);
                    m_aLocal[ls, lz] = i;
                    RingNode n = new RingNode(i, m_RingUsageType, ls, lz, this, m_hexField, p, k, j, 0);
                    n.beamType = BeamOf(dq, dr);
                    aRing.Add(n);
                    i++;
                }
            }
        }
        m_NullNode = new RingNode(-1, m_RingUsageType, -1, -1, this, m_hexField, -1, -1, -1, 0);
        m_NullNode.Reset(m_hexField);
        foreach (RingNode n in aRing)
            n.getNeighbours(ref m_aLocal, ref aRing, ref m_NullNode);
        foreach (RingNode n in aRing)
            n.createUpperLevelRingNode(m_NullNode);
        foreach (RingNode n in aRing)
            n.getUpperLevelNeighbours(m_NullNode);
        if (m_RingUsageType == Types.RingUsageType.VehicleUsage || m_RingUsageType == Types.RingUsageType.VictoryLocationTankUsage)
        {
            foreach (RingNode n in aRing)
                n.initVehicleLocations();
        }
        AnchorAt(null, true);
    }

    public void SetFraction(Types.Fraction f)
    {
        m_Fraction = f;
    }

    public void SetCounter(Counter c)
    {
        theCounter = c;
        if (c == null)
            return;
        m_Fraction = c.Fraction;
        bCanMoveOnIce = !c.bIsVehicle || (c.pTank != null && c.pTank.vehicleValuesInput != null && c.pTank.vehicleValuesInput.bCanMoveOnIce);
    }

    private Types.Fraction Fraction { get { return theCounter != null ? theCounter.Fraction : m_Fraction; } }

    #region spread

    /// <summary>
    /// Anchors the ring on start, prices every anchored node with RingNode's cost rules for the
    /// movement type and floods the MPs from the start node (vehicles from their facing, or from
    /// all six facings when none is known).
    /// </summary>
    public void spreadBig(Hex start, int nMPs, Types.MovementType movementType, bool bHatchOpen, bool bMovedThisTurn, int nMMCs, int nSMCs)
    {
        m_nStartMPs = Mathf.Max(0, nMPs);
        m_bHatchOpen = bHatchOpen; m_bMovedThisTurn = bMovedThisTurn; m_nMMCs = nMMCs; m_nSMCs = nSMCs;
        nIterations = 0;
        nLastNode = 0;
        aHexNodePath.Clear();
        if (!AnchorAt(start, true))
            return;
        if (theCounter != null)
            SetCounter(theCounter);
        bool bVehicle = bIsVehicleMovement(movementType);
        bool bCPU = theCounter != null && theCounter.owningPlayer != null && theCounter.owningPlayer.bCPU;
        Types.Fraction f = Fraction;
        theTable table = m_world != null ? m_world.THETable : null;
        bool bSMC = theCounter != null ? theCounter.bIsSMC : (nSMCs > 0 && nMMCs == 0);
        float fMaxRisk = RingNode.fLowRiskInfantry;
        if (bCPU && theCounter.Hunter != null && theCounter.Hunter.Front != null && theCounter.Hunter.Front.bHighRisk)
            fMaxRisk = RingNode.fHighRiskInfantry;
        foreach (RingNode n in aRingAnchored)
        {
            Hex h = n.AnchorHex;
            if (h == null || h.bIsNullHex)
                continue;
            bool bAdjacent = h.bIsAdjacent(start);
            if (bVehicle)
            {
                if (n.m_nLevel > 0)
                    continue;
                if (bCPU)
                {
                    n.GetRiskOn_Vehicle_Movement(f, table, theCounter);
                    n.SetMaxVehicleRisk(fMaxRisk);
                }
                n.getVehicleMovementCostsToEnterThisHex(bHatchOpen, movementType, bAdjacent, f, bCPU, start);
            }
            else
            {
                n.bAdvanceAble = bAdvanceAble(movementType, h, start, f, bSMC);
                if (bCPU)
                    n.m_fRisk = h.GetRiskOn_Infantry_Movement(start, f, table, theCounter.pInfantry != null ? theCounter.pInfantry.nMoral : 7, movementType == Types.MovementType.AdvanceType, bAdjacent);
                n.getInfantryMovementCostsToEnterThisHex(bHatchOpen, movementType, bAdjacent, bMovedThisTurn, f, bCPU, nMMCs, nSMCs, start);
            }
        }
        m_StartNode.bAccessible = true;
        if (bVehicle)
        {
            if (m_StartNode.aRoLoc == null)
                return;
            int nDir = theCounter != null ? (int)theCounter.VCA_Direction : -1;
            List<RoLoc> aStart = new List<RoLoc>();
            for (int i = 0; i < 6; i++)
            {
                if (nDir < 0 || nDir > 5 || nDir == i)
                {
                    RoLoc r = m_StartNode.injectVehicle(m_nStartMPs, (Types.VehicleDirection)i);
                    r.bAccessible = true;
                    aStart.Add(r);
                }
            }
            foreach (RoLoc r in aStart)
                r.expendMPs();
        }
        else
        {
            m_StartNode.injectInfantry(m_nStartMPs);
            m_StartNode.expendMPsInfantry(movementType, bMovedThisTurn, null);
        }
        for (int i = aRing.Count - 1; i > 0; i--)
        {
            if (aRing[i].bAccessible)
            {
                nLastNode = i;
                break;
            }
        }
    }

    /// <summary>
    /// Spreads again from the same start with the same MPs, only the movement type changes.
    /// </summary>
    public void Inject(Types.MovementType movementType)
    {
        if (m_StartHex == null)
            return;
        Hex start = theCounter != null && theCounter.actualCounterHex != null ? theCounter.actualCounterHex : m_StartHex;
        spreadBig(start, m_nStartMPs, movementType, m_bHatchOpen, m_bMovedThisTurn, m_nMMCs, m_nSMCs);
    }

    /// <summary>
    /// LOS tool: anchors the ring on h and marks every node up to range n, with its case from h.
    /// </summary>
    public void spreadSmall(Hex h, int n)
    {
        aHexNodePath.Clear();
        nLastNode = 0;
        if (!AnchorAt(h, true))
            return;
        foreach (RingNode rn in aRing)
        {
            if (rn.bAnchored() && rn.m_nPeel <= n)
            {
                rn.bAccessible = true;
                rn.injectInfantry(n - rn.m_nPeel);
                rn.m_nCase = myFunctions.Functions.getCase(aRing[0].AnchorHex, rn.AnchorHex);
                nLastNode = rn.nRingNum;
            }
        }
    }

    private static bool bIsVehicleMovement(Types.MovementType mt)
    {
        switch (mt)
        {
            case Types.MovementType.TankType:
            case Types.MovementType.HalfTrackType:
            case Types.MovementType.ArmoredCarType:
            case Types.MovementType.TruckType:
            case Types.MovementType.WaterMovement:
            case Types.MovementType.AmphibiousMovement:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Rout and interdiction avoidance may not end closer to a seeing enemy, low crawl and advance
    /// go one hex; the rout, low crawl and stairs costs read this flag.
    /// </summary>
    private bool bAdvanceAble(Types.MovementType mt, Hex h, Hex start, Types.Fraction f, bool bSMC)
    {
        switch (mt)
        {
            case Types.MovementType.RoutType:
            case Types.MovementType.AvoidInterdictionType:
                return h.GetRoutAbleStart(f, start, bSMC);
            case Types.MovementType.LowCrallType:
                return (h == start || h.bIsAdjacent(start)) && h.GetLowCrallAble(f, start, bSMC);
            case Types.MovementType.AdvanceType:
                return h.GetAdvanceAble(f, start, theCounter);
        }
        return false;
    }

    /// <summary>
    /// Clears every node and anchors the ground nodes on the hexes around the ground hex of h; the
    /// storey nodes follow through RingNode.Anchor. False when h is no hex of the field.
    /// </summary>
    private bool AnchorAt(Hex h, bool bResetMPs)
    {
        aRingAnchored.Clear();
        m_StartNode = null;
        m_StartHex = h;
        ResetNodes(aRing, bResetMPs);
        ResetNodes(aRingLevel1, bResetMPs);
        ResetNodes(aRingLevel2, bResetMPs);
        if (h == null || m_hexField == null || h.bIsNullHex)
        {
            m_StartHex = null;
            return false;
        }
        Hex ground = m_hexField.getHex(h.S, h.Z);
        m_cq = ground.S;
        m_cr = ground.Z - ((ground.S + 1) >> 1);
        for (int i = 0; i < aRing.Count; i++)
        {
            Hex a = HexAt(m_aDq[i], m_aDr[i]);
            if (a != null && !a.bIsNullHex)
                aRing[i].Anchor(ref a, i);
        }
        m_StartNode = FindNode(h);
        if (m_StartNode == null)
            m_StartHex = null;
        return m_StartNode != null;
    }

    private void ResetNodes(List<RingNode> a, bool bResetMPs)
    {
        if (m_hexField == null)
            return;
        foreach (RingNode n in a)
        {
            n.Reset(m_hexField);
            if (bResetMPs)
                n.ResetMPs();
        }
    }

    private Hex HexAt(int dq, int dr)
    {
        int q = m_cq + dq;
        return m_hexField.getHex(q, m_cr + dr + ((q + 1) >> 1));
    }

    /// <summary>
    /// The node anchored on h (a storey hex gives the node of its level), or null.
    /// </summary>
    private RingNode FindNode(Hex h)
    {
        if (h == null || h.bIsNullHex || m_hexField == null || aRingAnchored.Count == 0)
            return null;
        int dq = h.S - m_cq;
        int dr = h.Z - ((h.S + 1) >> 1) - m_cr;
        if (nDistance(dq, dr) > m_nRange)
            return null;
        int ls = m_nRange + 1 + dq;
        RingNode n = aRing[m_aLocal[ls, m_nRange + dr + ((ls + 1) >> 1)]];
        for (int l = 0; l < h.StoryLevel && n != m_NullNode; l++)
            n = n.Up_node;
        return n.AnchorHex == h ? n : null;
    }

    private static int nDistance(int dq, int dr)
    {
        return (Mathf.Abs(dq) + Mathf.Abs(dr) + Mathf.Abs(dq + dr)) / 2;
    }

    private static RingNode.BeamType BeamOf(int dq, int dr)
    {
        int ds = -dq - dr;
        int d = nDistance(dq, dr);
        if (d == 0) return RingNode.BeamType.nullBeam;
        if (d == 1) return RingNode.BeamType.adjacent;
        if (dq == 0 || dr == 0 || ds == 0) return RingNode.BeamType.straight;
        if (dq == dr || dr == ds || dq == ds) return RingNode.BeamType.center;
        return RingNode.BeamType.odd;
    }

    #endregion

    #region reachable

    public bool getReachableHex(List<Hex> aReachable)
    {
        aReachable.Clear();
        bool bMoves = false;
        foreach (RingNode n in aRingAnchored)
        {
            if (n.bAccessible)
            {
                aReachable.Add(n.AnchorHex);
                bMoves |= n != m_StartNode;
            }
        }
        return bMoves;
    }

    /// <summary>
    /// Walk: first move while running is possible costs 4 MPs more, so the node must keep 4. Creep:
    /// the reachable hexes next to the start (one hex assault move).
    /// </summary>
    public void getReachableHex(List<Hex> aReachable, List<Hex> aReachableWalk, List<Hex> aReachableCreep)
    {
        getReachableHex(aReachable);
        aReachableWalk.Clear();
        aReachableCreep.Clear();
        bool bWalkMalus = theCounter != null && !m_bMovedThisTurn && theCounter.bCanRun;
        foreach (RingNode n in aRingAnchored)
        {
            if (!n.bAccessible)
                continue;
            if (!bWalkMalus || n.MPs >= 4 || n == m_StartNode)
                aReachableWalk.Add(n.AnchorHex);
            if (n != m_StartNode && n.AnchorHex.bIsAdjacent(m_StartHex))
                aReachableCreep.Add(n.AnchorHex);
        }
    }

    public List<RingNode> getReachableNode()
    {
        List<RingNode> a = new List<RingNode>();
        foreach (RingNode n in aRingAnchored)
        {
            if (n.bAccessible)
                a.Add(n);
        }
        return a;
    }

    public void getReachableRoLoc(List<RoLoc> aReachableRoLocs, List<Hex> aReachable)
    {
        aReachableRoLocs.Clear();
        aReachable.Clear();
        foreach (RingNode n in aRingAnchored)
        {
            if (n.aRoLoc == null || n.m_nLevel > 0)
                continue;
            bool bFound = false;
            foreach (RoLoc r in n.aRoLoc)
            {
                if (r.bAccessible)
                {
                    aReachableRoLocs.Add(r);
                    bFound = true;
                }
            }
            if (bFound)
                aReachable.Add(n.AnchorHex);
        }
    }

    /// <summary>
    /// MPs left on the node; for vehicles the best facing. -1 when not reached.
    /// </summary>
    private static int nBestMPs(RingNode n)
    {
        if (n.aRoLoc == null)
            return n.bAccessible ? n.MPs : -1;
        int nBest = -1;
        foreach (RoLoc r in n.aRoLoc)
        {
            if (r.bAccessible && r.m_MPs > nBest)
                nBest = r.m_MPs;
        }
        return nBest;
    }

    public void SetReinforecementsPoint(ReinForcementsPoint rfp, Types.MovementType movementType)
    {
        if (m_hexField == null)
            return;
        foreach (Hex h in m_hexField.getAllHex(true))
            h.SetRPInfos(movementType, rfp, -1);
        foreach (RingNode n in aRingAnchored)
        {
            int nMPs = nBestMPs(n);
            if (nMPs >= 0)
                n.AnchorHex.SetRPInfos(movementType, rfp, nMPs);
        }
    }

    public void SetVictoryPointLocation(VictoryLocation vpl, Types.MovementType movementType)
    {
        if (m_hexField == null)
            return;
        foreach (Hex h in m_hexField.getAllHex(true))
            h.SetVPInfos(movementType, vpl, -1);
        foreach (RingNode n in aRingAnchored)
        {
            int nMPs = nBestMPs(n);
            if (nMPs >= 0)
                n.AnchorHex.SetVPInfos(movementType, vpl, nMPs);
        }
    }

    public bool getSector(Hex h, out int nSector, out int nRange)
    {
        nSector = 0;
        nRange = 99;
        RingNode n = FindNode(h);
        if (n == null)
            return false;
        nSector = n.m_nSector;
        nRange = n.m_nPeel;
        return true;
    }

    public List<RingNode> getCenterBeamHex(int n) { return getBeamHex(RingNode.BeamType.center, n); }
    public List<RingNode> getOddBeamHex(int n) { return getBeamHex(RingNode.BeamType.odd, n); }
    public List<RingNode> getStraightBeamHex(int n) { return getBeamHex(RingNode.BeamType.straight, n); }

    private List<RingNode> getBeamHex(RingNode.BeamType beamType, int n)
    {
        List<RingNode> a = new List<RingNode>();
        foreach (RingNode rn in aRing)
        {
            if (rn.beamType == beamType && rn.m_nPeel <= n && rn.bAnchored())
                a.Add(rn);
        }
        return a;
    }

    #endregion

    #region path

    /// <summary>
    /// Walks back from the target to the start through the neighbour whose MPs minus the entry cost
    /// gives the target's MPs. Returns the MPs left at the target, -1 (and no path) when unreached.
    /// </summary>
    public int getPathInfantry(Hex target, Hex from)
    {
        aHexNodePath.Clear();
        aRingPathPointsList.Clear();
        RingNode node = FindNode(target);
        if (node == null || !node.bAccessible || m_StartNode == null)
            return -1;
        HashSet<RingNode> visited = new HashSet<RingNode>();
        RingNode cur = node;
        while (true)
        {
            cur.vehicleDirection = Types.VehicleDirection.undefined;
            aHexNodePath.Add(cur);
            visited.Add(cur);
            if (cur == m_StartNode)
                break;
            RingNode prev = null;
            for (int d = 0; d < 8; d++)
            {
                RingNode p = cur.getNode(d);
                if (p == null || visited.Contains(p) || !p.bAnchored() || !p.bAccessible || p.MPs <= 0)
                    continue;
                int v = p.MPs - cur.getMpsPathInfantry(d);
                if (v < 0)
                    continue;
                int got = (v >= MinimumToMoveMPs && !bFromWire(cur, d)) ? v : 0;
                if (got == cur.MPs && (prev == null || p.MPs > prev.MPs))
                    prev = p;
            }
            if (prev == null)
            {
                aHexNodePath.Clear();
                return -1;
            }
            cur = prev;
        }
        SetPathPoints();
        return node.MPs;
    }

    private static bool bFromWire(RingNode n, int d)
    {
        switch (d)
        {
            case 0: return n.NO_fromWire;
            case 1: return n.O_fromWire;
            case 2: return n.SO_fromWire;
            case 3: return n.SW_fromWire;
            case 4: return n.W_fromWire;
            case 5: return n.NW_fromWire;
        }
        return false;
    }

    /// <summary>
    /// Same walk over the facing locations: a turn costs 2, a forward move costs the target node's
    /// left or right price of the side it is entered by. Each path node keeps the facing it is
    /// entered with; the target the asked facing (the best one when undefined).
    /// </summary>
    public int getPathVehicle(Hex target, Types.VehicleDirection nDirection)
    {
        aHexNodePath.Clear();
        aRingPathPointsList.Clear();
        RingNode node = FindNode(target);
        if (node == null || node.aRoLoc == null || m_StartNode == null)
            return -1;
        int nDir = (int)nDirection;
        if (nDir < 0 || nDir > 5)
        {
            nDir = -1;
            for (int i = 0; i < 6; i++)
            {
                if (node.aRoLoc[i].bAccessible && (nDir < 0 || node.aRoLoc[i].m_MPs > node.aRoLoc[nDir].m_MPs))
                    nDir = i;
            }
            if (nDir < 0)
                return -1;
        }
        RoLoc r = node.aRoLoc[nDir];
        if (!r.bAccessible)
            return -1;
        node.vehicleDirection = (Types.VehicleDirection)nDir;
        aHexNodePath.Add(node);
        HashSet<RoLoc> visited = new HashSet<RoLoc>();
        while (!(r.ringNode == m_StartNode && r.m_MPs == m_nStartMPs))
        {
            visited.Add(r);
            RoLoc prev = null;
            RingNode x = r.ringNode;
            int d = (int)r.vehicleDirection;
            for (int c = 0; c < 4; c++)
            {
                RoLoc p = null;
                int nCost = 2;
                if (c < 2)
                    p = x.aRoLoc[(d + (c == 0 ? 1 : 5)) % 6];
                else
                {
                    int nSide = (d + (c == 2 ? 3 : 2)) % 6;
                    RingNode from = x.getNode(nSide);
                    if (from.bAnchored() && from.aRoLoc != null)
                        p = from.aRoLoc[d];
                    nCost = nSideCost(x, nSide, c == 2);
                }
                if (p != null && p.bAccessible && !visited.Contains(p) && p.m_MPs - nCost == r.m_MPs && (prev == null || p.m_MPs > prev.m_MPs))
                    prev = p;
            }
            if (prev == null)
            {
                aHexNodePath.Clear();
                return -1;
            }
            r = prev;
            if (r.ringNode != aHexNodePath[aHexNodePath.Count - 1])
                aHexNodePath.Add(r.ringNode);
            if (r.ringNode != node)
                r.ringNode.vehicleDirection = r.vehicleDirection;
        }
        SetPathPoints();
        return node.aRoLoc[nDir].m_MPs;
    }

    private static int nSideCost(RingNode n, int nSide, bool bLeft)
    {
        switch (nSide)
        {
            case 0: return bLeft ? n.NOmps_Left : n.NOmps_Right;
            case 1: return bLeft ? n.Omps_Left : n.Omps_Right;
            case 2: return bLeft ? n.SOmps_Left : n.SOmps_Right;
            case 3: return bLeft ? n.SWmps_Left : n.SWmps_Right;
            case 4: return bLeft ? n.Wmps_Left : n.Wmps_Right;
            default: return bLeft ? n.NWmps_Left : n.NWmps_Right;
        }
    }

    private void SetPathPoints()
    {
        aRingPathPointsList.Clear();
        foreach (RingNode n in aHexNodePath)
            aRingPathPointsList.Add(new Vector3(n.AnchorHex.center.x, n.AnchorHex.center.y + 1.5f, n.AnchorHex.center.z));
    }

    public void SetPathPossibleRoLoc(RoLoc r)
    {
        if (r != null)
            getPathVehicle(r.Hex, r.vehicleDirection);
    }

    /// <summary>
    /// The node of target (facing set to nDirection); true when it was reached in any facing.
    /// </summary>
    public bool VehiclePathPossible(Hex target, Types.VehicleDirection nDirection, ref RingNode DirNode)
    {
        DirNode = FindNode(target);
        if (DirNode == null)
            return false;
        DirNode.vehicleDirection = nDirection;
        return DirNode.bAccessible;
    }

    /// <summary>
    /// True when target was reached; the node's facing is set to the facing with most MPs left.
    /// </summary>
    public bool VehiclePathToHexPossible(Hex target, ref RingNode DirNode)
    {
        DirNode = FindNode(target);
        if (DirNode == null || DirNode.aRoLoc == null || !DirNode.bAccessible)
            return false;
        int nBest = -1;
        for (int i = 0; i < 6; i++)
        {
            if (DirNode.aRoLoc[i].bAccessible && (nBest < 0 || DirNode.aRoLoc[i].m_MPs > DirNode.aRoLoc[nBest].m_MPs))
                nBest = i;
        }
        if (nBest < 0)
            return false;
        DirNode.vehicleDirection = (Types.VehicleDirection)nBest;
        return true;
    }

    public bool bCheckHexInPath(Hex TargetHex, bool bIsVehicle)
    {
        return aHexNodePath.Count > (bIsVehicle ? 0 : 1) && aHexNodePath[0].AnchorHex == TargetHex;
    }

    /// <summary>
    /// The path hex h was entered from; h itself when it has none.
    /// </summary>
    public Hex GetLastHex(Hex h)
    {
        for (int i = 0; i < aHexNodePath.Count - 1; i++)
        {
            if (aHexNodePath[i].AnchorHex == h)
                return aHexNodePath[i + 1].AnchorHex;
        }
        return h;
    }

    public string sGetHexNodePath(Hex h)
    {
        StringBuilder sb = new StringBuilder("Path:");
        foreach (RingNode n in aHexNodePath)
            sb.Append(' ').Append(n.AnchorHex.sName).Append('(').Append(nBestMPs(n)).Append(')');
        RingNode t = FindNode(h);
        if (t == null)
            sb.Append(" target not in ring");
        else
            sb.Append(" target ").Append(t.sDebugText).Append(" MPs ").Append(nBestMPs(t)).Append(" accessible ").Append(t.bAccessible);
        return sb.ToString();
    }

    public void DebugHexNodePath()
    {
        Debug.Log(sGetHexNodePath(aHexNodePath.Count > 0 ? aHexNodePath[0].AnchorHex : m_StartHex));
    }

    /// <summary>
    /// Shows the path on the world's PathFollowLine, drawn from the target (at its facing for
    /// vehicles) back toward the start.
    /// </summary>
    public void makePathFollowLine(bool bIsVehicle, Types.VehicleDirection nDirection, bool bHuman)
    {
        SetPathPoints();
        if (m_world == null || m_world.PathFollowLine == null || aHexNodePath.Count == 0)
            return;
        Hex target = aHexNodePath[0].AnchorHex;
        if (nDirection == Types.VehicleDirection.undefined)
            nDirection = aHexNodePath[0].vehicleDirection;
        m_world.PathFollowLine.SetPathPoints(target, aRingPathPointsList, bIsVehicle, nDirection);
        m_world.PathFollowLine.setColor(target);
        m_world.PathFollowLine.Show();
    }

    /// <summary>
    /// Hides the line only; the path stays for the move that follows.
    /// </summary>
    public void DestroyPathline()
    {
        if (m_world != null && m_world.PathFollowLine != null)
            m_world.PathFollowLine.Hide();
    }

    /// <summary>
    /// Outlines the reached area with range lines (the outer one, then holes) and marks the reached
    /// storey hexes as cage hexes.
    /// </summary>
    public void getRangeLines()
    {
        if (m_world == null || m_StartNode == null)
            return;
        m_world.DestroyRangeLines();
        foreach (RingNode n in aRingAnchored)
        {
            if (n.m_nLevel > 0 && n.bAccessible && n.AnchorHex.PositionHex != null)
            {
                n.AnchorHex.PositionHex.SetShown();
                m_world.aCageHexes.Add(n.AnchorHex);
            }
        }
        if (nLastNode == 0)
            return;
        // RangeLine's border walk never ends on a reached node without a reached neighbour (one
        // reached only by stairs), so no lines then.
        foreach (RingNode n in aRing)
        {
            if (n.bAccessible && !n.NO_node.bAccessible && !n.O__node.bAccessible && !n.SO_node.bAccessible
                && !n.SW_node.bAccessible && !n.W__node.bAccessible && !n.NW_node.bAccessible)
                return;
        }
        bool bOuter = true;
        for (int i = 0; i < 8; i++)
        {
            if (!m_world.CreateRangeLine(this).getRangeLinePoints(bOuter))
                break;
            bOuter = false;
        }
    }

    #endregion

    #region along the path

    /// <summary>
    /// The first hex entered on the path where the enemy wants to fire; rn is its path node.
    /// </summary>
    public Hex GetFirstFireHexInPath(ref List<FirstFireGroup> aFFG, Types.ActionType MoveActionType, List<Counter> aActiveCounter, ref RingNode rn, bool bIsFirstFire)
    {
        if (m_world == null)
            return null;
        for (int i = aHexNodePath.Count - 2; i >= 0; i--)
        {
            RingNode n = aHexNodePath[i];
            if (n.AnchorHex.bEnemyWantFireAt(ref aFFG, Fraction, m_world.THETable, MoveActionType, aActiveCounter, n.vehicleDirection, bIsFirstFire))
            {
                rn = n;
                return n.AnchorHex;
            }
        }
        return null;
    }

    /// <summary>
    /// The hexes entered after start that the enemy interdicts, in travel order.
    /// </summary>
    public List<Hex> GetInterdictionHexInPath(Hex start)
    {
        List<Hex> a = new List<Hex>();
        for (int i = aHexNodePath.Count - 1; i >= 0; i--)
        {
            Hex h = aHexNodePath[i].AnchorHex;
            if (h != start && h.bInterdictedByEnemy(Fraction))
                a.Add(h);
        }
        return a;
    }

    /// <summary>
    /// A landing craft runs aground in the first shallow water or marsh hex it enters.
    /// </summary>
    public bool GetLC_GroundedHexInPath(ref RingNode rn, Hex movetarget, ref Hex LCGroundedHex)
    {
        for (int i = aHexNodePath.Count - 2; i >= 0; i--)
        {
            RingNode n = aHexNodePath[i];
            if (n.AnchorHex.terrainType == Types.TerrainType.ShallowWater || n.AnchorHex.terrainType == Types.TerrainType.Marsh)
            {
                rn = n;
                LCGroundedHex = n.AnchorHex;
                return true;
            }
            if (n.AnchorHex == movetarget)
                break;
        }
        return false;
    }

    /// <summary>
    /// Where a pushed gun ends: the path target, or the start when there is no path or the gun can
    /// not be pushed (bCanNotEnter, the pushers labor). bStopped: the push uses all MPs.
    /// </summary>
    public Hex GetPushGunEndHexInPath(List<Counter> aActiveCounter, Counter theGun, ref RingNode rn, ref bool bStopped, ref bool bCanNotEnter, ref string sDescription, bool bDescriptionOnly)
    {
        bStopped = false;
        bCanNotEnter = false;
        if (aHexNodePath.Count < 2 || theGun == null || !theGun.bCanBePushed)
        {
            bCanNotEnter = true;
            rn = m_StartNode;
            sDescription = "Gun can not be pushed there: labor";
            return theCounter != null ? theCounter.actualCounterHex : m_StartHex;
        }
        rn = aHexNodePath[0];
        bStopped = rn.MPs < MinimumToMoveMPs;
        sDescription = "Push gun to " + rn.AnchorHex.sName + (bStopped ? ": all MPs used" : "");
        return rn.AnchorHex;
    }

    #endregion

    #region LOS

    private static List<int[]> LosSteps()
    {
        List<int[]> a = new List<int[]>();
        for (int dq = -2; dq <= 2; dq++)
            for (int dr = -2; dr <= 2; dr++)
                if (nDistance(dq, dr) >= 1 && nDistance(dq, dr) <= 2)
                    a.Add(new int[] { dq, dr });
        return a;
    }

    /// <summary>
    /// One LosValues line per ring node after the centre, in ring order: the beam letter (A, S, C,
    /// O) and one letter per hex between centre and node, the step from the hex before. Lines past
    /// the ring are ignored, nodes past the table get no LOS.
    /// </summary>
    public void loadLosValues(List<string> aLOSValues)
    {
        m_aLosLine = new int[aRing.Count][];
        for (int i = 1; i < aRing.Count && i <= aLOSValues.Count; i++)
        {
            string s = aLOSValues[i - 1];
            aRing[i].sDirCode = s;
            int[] a = new int[2 * (s.Length - 1)];
            int q = 0, r = 0;
            for (int k = 1; k < s.Length && a != null; k++)
            {
                int n = s[k] - 'a';
                if (n < 0 || n >= aLosStep.Count)
                {
                    a = null;
                    break;
                }
                q += aLosStep[n][0];
                r += aLosStep[n][1];
                a[2 * k - 2] = q;
                a[2 * k - 1] = r;
            }
            m_aLosLine[i] = s.Length > 0 ? a : null;
        }
    }

    /// <summary>
    /// The LOS section block of hex h: "H;S;Z;level", then one line per hex in sight up to nRange
    /// (storeys included): code;S.Z.L;between S.Z,...;range;case;0 flat|1 up|2 down. A hex between
    /// blocks when its blocking level is above the sight line there; hexes at the same distance
    /// (the line runs along their hexside) only block together.
    /// </summary>
    public string getLOSListOfLists(Hex h, int nRange)
    {
        if (h == null || m_aLosLine == null || m_hexField == null)
            return "";
        Hex ground = m_hexField.getHex(h.S, h.Z);
        if (!AnchorAt(ground, false))
            return "";
        string nl = System.Environment.NewLine;
        StringBuilder sb = new StringBuilder();
        sb.Append("H;").Append(h.S).Append(';').Append(h.Z).Append(';').Append(h.StoryLevel).Append(nl);
        int ls = h.UnitLevel;
        List<Hex> aBetween = new List<Hex>();
        List<int> aDist = new List<int>();
        StringBuilder sLine = new StringBuilder();
        for (int i = 1; i < aRing.Count; i++)
        {
            RingNode n = aRing[i];
            int[] line = m_aLosLine[i];
            if (line == null || n.m_nPeel > nRange || !n.bAnchored() || n.AnchorHex.terrainType == Types.TerrainType.Blocked)
                continue;
            aBetween.Clear();
            aDist.Clear();
            sLine.Clear();
            for (int k = 0; k < line.Length; k += 2)
            {
                Hex b = HexAt(line[k], line[k + 1]);
                if (b == null || b.bIsNullHex)
                    continue;
                aBetween.Add(b);
                aDist.Add(nDistance(line[k], line[k + 1]));
                if (sLine.Length > 0)
                    sLine.Append(',');
                sLine.Append(b.S).Append('.').Append(b.Z);
            }
            n.m_nCase = myFunctions.Functions.getCase(ground, n.AnchorHex);
            int D = n.m_nPeel;
            for (Hex t = n.AnchorHex; t != null && !t.bIsNullHex; t = t.hUp)
            {
                int lt = t.UnitLevel;
                bool bBlocked = false;
                for (int k = 0; k < aBetween.Count && !bBlocked; )
                {
                    bool bStep = true;
                    int d = aDist[k];
                    for (; k < aBetween.Count && aDist[k] == d; k++)
                        bStep &= aBetween[k].nBlockingLOSLevel * D > ls * D + (lt - ls) * d;
                    bBlocked = bStep;
                }
                if (bBlocked)
                    continue;
                sb.Append(n.sDirCode[0]).Append(';').Append(t.S).Append('.').Append(t.Z).Append('.').Append(t.StoryLevel).Append(';')
                  .Append(sLine).Append(';').Append(D).Append(';').Append(n.m_nCase).Append(';')
                  .Append(lt == ls ? '0' : (lt > ls ? '1' : '2')).Append(nl);
            }
        }
        return sb.ToString();
    }

    #endregion
}
