/*
 * Holds a rectangular grid of Hex objects indexed by column s and row z, built by createHexfield,
 * which places each hex's corner points with alternate columns staggered, links neighbours and
 * prepares a shared NullHex sentinel. World positions are mapped back to hexes by guessing a cell
 * from the offset to HexGridTopLeft, then testing that hex and its six neighbours. Many methods
 * are board-wide passes that forward to every ground hex or, through getAllHex, also to the
 * upper-level hexes reached by hUp. Neighbour passes must finish before hexside and counter-list
 * passes. The outermost cells form a border ring, and the inner-row and corner helpers work on the
 * ring just inside it.
 */
using myFunctions;
using System.Collections.Generic;
using UnityEngine;

public class HexField
{
    /// <summary>
    /// Rebuilt by getAllLandHex; holds ground hexes whose terrain is not wooden building, blocked
    /// or undefined.
    /// </summary>
    public List<Hex> aLandHex = new List<Hex>();

    private World m_world;
    private bool m_bWater = false;
    private bool m_bOcean = false;
    private bool m_bSnow = false;
    private bool m_bPavedRoads = false;
    private int m_nBorder;
    private int m_maxS, m_maxZ;

    /// <summary>
    /// Origin subtracted from every world position before the cell guess in the position lookups.
    /// </summary>
    public Vector3 HexGridTopLeft; //left up
    /// <summary>
    /// Indexed [s, z] with s in 0..maxS-1 and z in 0..maxZ-1; null until createHexfield runs, after
    /// which every cell holds a ground-level hex.
    /// </summary>
    private Hex[,] m_HexField;

    public theHexEdges TheHexEdges;

    /// <summary>
    /// Sentinel with coordinates -1, -1. getHex returns it for off-board coordinates, and it is
    /// compared against for absent neighbours and absent upper levels.
    /// </summary>
    public Hex NullHex = new Hex(-1, -1, null, -1, -1);
    private int nRangeInfos;
    private int m_max_RingSize;

    public World World
    {
        get { return m_world; }
    }

    public bool bWater
    {
        get { return m_bWater; }
    }

    public bool bOcean
    {
        get { return m_bOcean; }
    }

    public bool bSnow
    {
        get { return m_bSnow; }
    }

    public bool bPavedRoads
    {
        get { return m_bPavedRoads; }
    }

    public void SetSnowPavedRoads(bool _bSnow, bool _bPavedRoads)
    {
        m_bSnow = _bSnow;
        m_bPavedRoads = _bPavedRoads;
    }

    /// <summary>
    /// Encodes the flags as 0 for neither, 1 for water without ocean, and 2 whenever ocean is set,
    /// even if water is not.
    /// </summary>
    public int nWaterOcean
    {
        get
        {
            if (m_bWater && !m_bOcean)
                return 1;
            if (m_bOcean)
                return 2;
            return 0;
        }
    }

    public int nBorder { get { return m_nBorder; } }
    public int maxS { get { return m_maxS; } }
    public int maxZ { get { return m_maxZ; } }

    /// <summary>
    /// Larger grid dimension minus two, which leaves out the border on both sides; maxS 20 and maxZ
    /// 30 give 28, and equal sizes use maxS.
    /// </summary>
    public int nRingMax_S_or_Z()
    {
        if (m_maxS < m_maxZ)
            return m_maxZ - 2;
        return m_maxS - 2;
    }

    public Hex minHex { get { return m_HexField[0, 0]; } }
    /// <summary>
    /// Same cell as maximumHex: the last column and last row, inside the border ring.
    /// </summary>
    public Hex maxHex { get { return m_HexField[maxS - 1, maxZ - 1]; } }
    public float HexHight { get { return TheHexEdges.HexHight; } }

    public List<Hex> aFirstLevelHex = new List<Hex>();
    public List<Hex> aSecondLevelHex = new List<Hex>();
    public List<Hex> aDepressionLevelHex = new List<Hex>();
    /// <summary>
    /// Rebuilds the three lists from every hex getAllHex returns, upper levels included. The
    /// depression test is separate from the level tests, so a hex with UnitLevel -1 can land in a
    /// level list as well.
    /// </summary>
    public void gatherBuildingLevels()
    {
        aFirstLevelHex.Clear();
        aSecondLevelHex.Clear();
        aDepressionLevelHex.Clear();
        foreach (Hex h in getAllHex(true))
        {
            if (h != null)
            {
                // The first-level list takes story level 1 hexes with Building_2 or Building_3
                // elevation; the second-level list takes only story level 2 hexes with Building_3.
                if (h.StoryLevel == 1 &&
                    (h.BuildingElevation == Types.BuildingElevationType.Building_2 ||
                     h.BuildingElevation == Types.BuildingElevationType.Building_3))
                {
                    aFirstLevelHex.Add(h);
                }
                else if (h.StoryLevel == 2)
                {
                    if (h.BuildingElevation == Types.BuildingElevationType.Building_3)
                    {
                        aSecondLevelHex.Add(h);
                    }
                }
                if (h.UnitLevel == -1)
                {
                    aDepressionLevelHex.Add(h);
                }
            }
            else
            {
                Debug.LogError("h=null in createUpperLevels()");
            }
        }
    }

    /// <summary>
    /// Forwards the map-edit flag to each ground hex in column-then-row order.
    /// </summary>
    public void createUpperLevels(bool bMapEdit)
    {
        for (int s = 0; s < maxS; s++)
        {
            for (int z = 0; z < maxZ; z++)
            {
                m_HexField[s, z].createUpperLevels(bMapEdit);
            }
        }
    }

    /// <summary>
    /// Forwarded to each ground hex in column-then-row order, like the neighbouring passes.
    /// </summary>
    public void getNeighboursForUpperLevels()
    {
        for (int s = 0; s < maxS; s++)
        {
            for (int z = 0; z < maxZ; z++)
            {
                m_HexField[s, z].getNeighboursForUpperLevels();
            }
        }
    }

    public void getRowHouseHexsides()
    {
        for (int s = 0; s < maxS; s++)
        {
            for (int z = 0; z < maxZ; z++)
            {
                m_HexField[s, z].getRowHouseHexsides();
            }
        }
    }

    /// <summary>
    /// Counts non-null cells. Once createHexfield has filled the grid, this equals maxS * maxZ, so
    /// 20 by 30 gives 600; upper-level hexes are not counted.
    /// </summary>
    public int HexCount
    {
        get
        {
            int s;
            int z;
            int nCount = 0;

            for (s = 0; s < maxS; s++)
            {
                for (z = 0; z < maxZ; z++)
                {
                    if (m_HexField[s, z] != null)
                    {
                        nCount++;
                    }
                }
            }
            return nCount;
        }
    }

    /// <summary>
    /// Forwards cleanup to each ground hex; upper-level hexes are not visited directly by this
    /// loop.
    /// </summary>
    public void CleanUp()
    {
        for (int s = 0; s < maxS; s++)
        {
            for (int z = 0; z < maxZ; z++)
            {
                m_HexField[s, z].CleanUp();
            }
        }
    }

    /// <summary>
    /// Bounds-checked lookup that returns NullHex rather than null for off-board coordinates, so
    /// callers compare against NullHex. Any exception is logged and also yields NullHex.
    /// </summary>
    public Hex getHex(int _s, int _z)
    {
        try
        {
            if (_s >= 0 && _s < maxS && _z >= 0 && _z < maxZ)
            {
                return m_HexField[_s, _z];
            }
            else
            {
                return NullHex;
            }
        }
        catch
        {
            Debug.Log("Error in GetAnyHex s: " +_s.ToString() + " z: " + _z.ToString());
            return NullHex;
        }
    }

    /// <summary>
    /// Level 0 is the ground hex and level 1 its hUp. Any other level value, including 3 or a
    /// negative one, goes two steps up through hUp.hUp.
    /// </summary>
    public Hex getHex(int _s, int _z, int _nLevel)
    {
        try
        {
            if (_s >= 0 && _s < maxS && _z >= 0 && _z < maxZ)
            {
                if (_nLevel == 0)
                    return m_HexField[_s, _z];
                else if (_nLevel == 1)
                    return m_HexField[_s, _z].hUp;
                return m_HexField[_s, _z].hUp.hUp;
            }
            else
            {
                return NullHex;
            }
        }
        catch
        {
            Debug.Log("Error in GetAnyHex s: " +_s.ToString() + " z: " + _z.ToString() + " L: " + _nLevel.ToString());
            return NullHex;
        }
    }

    /// <summary>
    /// Same bounds rule and NullHex result as getHex(s, z), with its own log text.
    /// </summary>
    public Hex getRingHex(int _s, int _z)
    {
        try
        {
            if (_s >= 0 && _s < maxS && _z >= 0 && _z < maxZ)
            {
                return m_HexField[_s, _z];
            }
            else
            {
                return NullHex;
            }
        }
        catch
        {
            Debug.Log("Error in GetHex s: " +_s.ToString() + " z: " + _z.ToString());
            return NullHex;
        }
    }

    /// <summary>
    /// Marks the outermost ring as blocked depression border hexes and returns how many were
    /// changed. For maxS 10 and maxZ 8 that is 2*10 + 2*8 - 4 = 32, because each of the four
    /// corners meets two of the tests but is counted once.
    /// </summary>
    public int SetBlockedBorderHex()
    {
        int nCount = 0;

        for (int s = 0; s < maxS; s++)
        {
            for (int z = 0; z < maxZ; z++)
            {
                if (s == 0 || z == 0 || s == maxS -1 || z == maxZ -1)
                {
                    Hex h = m_HexField[s, z];
                    h.terrainType = Types.TerrainType.Blocked;
                    h.Elevation = Types.ElevationType.Depression;
                    h.bIsBorder = true;
                    nCount++;
                }

            }
        }
        return nCount;
    }

    /// <summary>
    /// Maps a world position to a hex, returning null, not NullHex, when the grid is not built or
    /// no hex contains the point. Level1 and Level2 tags step up through hUp; Level0, Roof and any
    /// other tag give the ground hex.
    /// </summary>
    public Hex getHex(Vector3 worldPos, string sLevelTag)
    {
        if (m_HexField == null || TheHexEdges == null)
            return null; // Location argument was off the grid: no Hex

        Vector3 pos = worldPos - HexGridTopLeft;
        // The truncating division only guesses a cell. It rounds toward zero, so pos.x -0.3 with
        // bottomRight.x 1 gives s 0 rather than -1, and points near slanted edges can belong to a
        // neighbour.
        int s = (int)(pos.x / TheHexEdges.bottomRight.x);
        int z = (int)(pos.z / TheHexEdges.bottomRight.z) * -1;
        Hex theHex = null;
        if (OnBoard(s, z))
        {
            Hex h = m_HexField[s, z];
            if (h.PointInHex(worldPos))
            {
                theHex = h;
            }
            else
            {
                { //search the neighbours
                    // Tests the six neighbours in index order and keeps the first that contains
                    // the point; NullHex entries are skipped.
                    for (int i = 0; i < 6; i++)
                    {
                        Hex n = h.getHexByN(i);
                        if (n != NullHex && n.PointInHex(worldPos))
                        {
                            theHex = n;
                            break;
                        }
                    }
                }
            }
        }

        if (theHex == null)
        {
            return null;
        }

        if (sLevelTag == "Level0")
            return theHex;

        else if (sLevelTag == "Level1")
            return theHex.hUp;

        else if (sLevelTag == "Level2")
            return theHex.hUp.hUp;

        else if (sLevelTag == "Roof")
            return theHex;

        return theHex;
    }

    /// <summary>
    /// For Level0 to Level2 tags, a PositionHex found under the hit collider's parent decides the
    /// result directly, so the returned hex is that component's hex whatever level the tag names.
    /// Without one, it falls back to the position lookup.
    /// </summary>
    public Hex getHex(Vector3 worldPos, string sLevelTag, RaycastHit Hit)
    {
        if (m_HexField == null || TheHexEdges == null)
            return null; // Location argument was off the grid: no Hex

        if (sLevelTag == "Level0" || sLevelTag == "Level1" || sLevelTag =="Level2")
        {
            // From here on the lookup uses the hit object's position, not the passed worldPos.
            worldPos = Hit.collider.gameObject.transform.position;
            PositionHex hp = Hit.collider.gameObject.transform.parent.GetComponentInChildren<PositionHex>();
            if (hp != null)
            {
                // Logs the hex name only when a Level0 tag hits a story-level-1 hex; the hex is
                // returned either way.
                if (hp.theHex.StoryLevel == 1 && sLevelTag == "Level0")
                {
                    Debug.Log(hp.theHex.sName);
                }
                return hp.theHex;
            }
            Debug.Log(Hit.collider.gameObject.name);
        }

        Vector3 pos = worldPos - HexGridTopLeft;
        int s = (int)(pos.x / TheHexEdges.bottomRight.x);
        int z = (int)(pos.z / TheHexEdges.bottomRight.z) * -1;
        Hex theHex = null;
        if (OnBoard(s, z))
        {
            Hex h = m_HexField[s, z];
            if (h.PointInHex(worldPos))
            {
                theHex = h;
            }
            else
            {
                { //search the neighbours
                    for (int i = 0; i < 6; i++)
                    {
                        Hex n = h.getHexByN(i);
                        if (n != NullHex && n.PointInHex(worldPos))
                        {
                            theHex = n;
                            break;
                        }
                    }
                }
            }
        }

        if (theHex == null)
        {
            return null;
        }

        if(sLevelTag == "Level0")
            return theHex;

        else if(sLevelTag == "Level1")
            return theHex.hUp;

        else if(sLevelTag == "Level2")
            return theHex.hUp.hUp;

        else if(sLevelTag == "Roof")
            return theHex;

        return theHex;
    }

    /// <summary>
    /// Parses an s_z string: "12_7" looks up getHex(12, 7), so off-board values give NullHex. A
    /// string without an underscore throws when strFelder[1] is read.
    /// </summary>
    private Hex getHexFromMapValues(string sMapValue)
    {
        string[] strFelder = sMapValue.Split('_');

        int nC = myFunctions.Functions.StringToInt(strFelder[0]);
        int nZ = myFunctions.Functions.StringToInt(strFelder[1]);

        return getHex(nC, nZ);
    }

    /// <summary>
    /// Same cell guess and neighbour search as getHex(worldPos, tag), but always returns the
    /// ground-level hex or null.
    /// </summary>
    public Hex getHexForEditMap(Vector3 worldPos, string sLevelTag)
    {
        if (m_HexField == null || TheHexEdges == null)
            return null; // Location argument was off the grid: no Hex

        Vector3 pos = worldPos - HexGridTopLeft;
        int s = (int)(pos.x / TheHexEdges.bottomRight.x);
        int z = (int)(pos.z / TheHexEdges.bottomRight.z) * -1;
        Hex theHex = null;

        if (OnBoard(s, z))
        {
            Hex h = m_HexField[s, z];
            if (h.PointInHex(worldPos))
            {
                theHex = h;
            }
            else
            {
                { //search the neighbours
                    for (int i = 0; i < 6; i++)
                    {
                        Hex n = h.getHexByN(i);
                        if (n != NullHex && n.PointInHex(worldPos))
                        {
                            theHex = n;
                            break;
                        }
                    }
                }
            }
        }

        if (theHex == null)
        {
            return null;
        }

        return theHex;
    }

    /// <summary>
    /// Ground-level position lookup with the same steps and null result as getHexForEditMap.
    /// </summary>
    public Hex getHexForBuilding(Vector3 worldPos, string sLevelTag)
    {
        if (m_HexField == null || TheHexEdges == null)
            return null; // Location argument was off the grid: no Hex

        Vector3 pos = worldPos - HexGridTopLeft;
        int s = (int)(pos.x / TheHexEdges.bottomRight.x);
        int z = (int)(pos.z / TheHexEdges.bottomRight.z) * -1;
        Hex theHex = null;

        if (OnBoard(s, z))
        {
            Hex h = m_HexField[s, z];
            if (h.PointInHex(worldPos))
            {
                theHex = h;
            }
            else
            {
                { //search the neighbours
                    for (int i = 0; i < 6; i++)
                    {
                        Hex n = h.getHexByN(i);
                        if (n != NullHex && n.PointInHex(worldPos))
                        {
                            theHex = n;
                            break;
                        }
                    }
                }
            }
        }

        if (theHex == null)
        {
            return null;
        }

        return theHex;
    }

    /// <summary>
    /// Even-odd ray test in the x-z plane: for each edge from point j to point i that straddles
    /// p.z, it flips the result when p lies left of where that edge crosses p.z. A square with
    /// corners (0,0), (2,0), (2,2), (0,2) and p at (1,1) flips only on the right edge, giving true.
    /// </summary>
    public static bool pointInPolygon(Vector3 p, Vector3[] m_Points)
    {
        int j = (m_Points.Length) - 1;
        bool c = false;

        for (int i = 0; i < m_Points.Length; j = i++)
        {
            // The half-open comparison skips horizontal edges, so the division below never divides
            // by zero. A vertex lying exactly at p.z is counted by only one of its two edges.
            if (((m_Points[i].z <= p.z) && (p.z < m_Points[j].z)) || ((m_Points[j].z <= p.z) && (p.z < m_Points[i].z)))
            {
                if (p.x < (((m_Points[j].x - m_Points[i].x) * (p.z - m_Points[i].z)) / (m_Points[j].z - m_Points[i].z)) + m_Points[i].x)
                {
                    c = !c;
                }
            }
        }
        return c;
    }

    /// <summary>
    /// Only ground hexes are reset; hexsides and upper levels are untouched.
    /// </summary>
    public void setAllHexTo_Clear()
    {
        for (int s = 0; s < maxS; s++)
        {
            for (int z = 0; z < maxZ; z++)
            {
                m_HexField[s, z].terrainType = Types.TerrainType.Clear;
            }
        }
    }

    /// <summary>
    /// Resets every ground hex to clear terrain and clears three of its hexsides, then runs the
    /// neighbour passes. Each pass finishes for all hexes before the next starts, because hexside
    /// and counter-list setup read neighbours that must already be linked.
    /// </summary>
    public void getNeigbours()
    {
        int s, z;

        for (s = 0; s < maxS; s++)
        {
            for (z = 0; z < maxZ; z++)
            {
                Hex h = m_HexField[s, z];
                h.terrainType = Types.TerrainType.Clear;
                h.NOhexSide = Types.HexSideType.none;
                h.OhexSide = Types.HexSideType.none;
                h.SOhexSide = Types.HexSideType.none;
            }
        }

        for (s = 0; s < maxS; s++)
        {
            for (z = 0; z < maxZ; z++)
            {
                Hex h = m_HexField[s, z];
                h.findNeighbours();
            }
        }

        for (s = 0; s < maxS; s++)
        {
            for (z = 0; z < maxZ; z++)
            {
                Hex h = m_HexField[s, z];
                h.findNeighboursHexsides();
                h.createCounterLists();
            }
        }
    }

    /// <summary>
    /// NullHex is prepared as well, since neighbour and level lookups can hand it back to code that
    /// reads areas.
    /// </summary>
    public void createAreas(int MaxArea)
    {
        List<Hex> alHex = getAllHex(true);

        NullHex.createAreas(MaxArea);
        foreach (Hex h in alHex)
        {
            h.createAreas(MaxArea);
        }
    }

    /// <summary>
    /// Applies the counter cleanup to NullHex and every hex from getAllHex, the same set
    /// createAreas prepares.
    /// </summary>
    public void CleanUpAreasForCounter(Counter c)
    {
        List<Hex> alHex = getAllHex(true);

        NullHex.CleanUpArea(c);
        foreach (Hex h in alHex)
        {
            h.CleanUpArea(c);
        }
    }

    /// <summary>
    /// Same reach as createAreas: NullHex plus every hex from getAllHex.
    /// </summary>
    public void createVPandRangeInfos(int nMaxVictoryPointLocations)
    {
        List<Hex> alHex = getAllHex(true);

        NullHex.creatVPInfos(nMaxVictoryPointLocations);
        foreach (Hex h in alHex)
        {
            h.creatVPInfos(nMaxVictoryPointLocations);
        }
    }

    /// <summary>
    /// Unlike the create passes, this does not reset NullHex.
    /// </summary>
    public void ResetRangeInfos()
    {
        List<Hex> alHex = getAllHex(true);

        foreach (Hex h in alHex)
        {
            h.ResetRangeInfo();
        }
    }

    public void createRangeInfo(int nID)
    {
        List<Hex> alHex = getAllHex(true);

        foreach (Hex h in alHex)
        {
            h.CreateRangeInfo(nID);
        }
    }

    /// <summary>
    /// Rebuilds aLandHex from ground hexes only. It leaves out wooden buildings, undefined terrain
    /// and blocked hexes, which include the border once SetBlockedBorderHex has run.
    /// </summary>
    public void getAllLandHex()
    {
        aLandHex.Clear();

        for (int s = 0; s < maxS; s++)
        {
            for (int z = 0; z < maxZ; z++)
            {
                Hex h = m_HexField[s, z];

                if (h.terrainType != Types.TerrainType.WooddenBuilding &&
                    h.terrainType != Types.TerrainType.Blocked &&
                    h.terrainType != Types.TerrainType.undefined)
                {
                    aLandHex.Add(h);
                }
            }
        }
    }

    /// <summary>
    /// Same two neighbour passes as getNeigbours, without first resetting terrain and hexsides.
    /// </summary>
    public void getHexNeigbours()
    {
        int s, z;

        for (s = 0; s < maxS; s++)
        {
            for (z = 0; z < maxZ; z++)
            {
                Hex h = m_HexField[s, z];
                h.findNeighbours();
            }
        }

        for (s = 0; s < maxS; s++)
        {
            for (z = 0; z < maxZ; z++)
            {
                Hex h = m_HexField[s, z];
                h.findNeighboursHexsides();
                h.createCounterLists();
            }
        }
    }

    /// <summary>
    /// Integer halves of the dimensions; a 21 by 15 grid gives hex (10, 7).
    /// </summary>
    public Hex centerHex
    {
        get
        {
            int s, z;
            s = m_maxS / 2;
            z = m_maxZ / 2;
            return m_HexField[s, z];
        }
    }

    public Hex maximumHex
    {
        get
        {
            int s, z;
            s = m_maxS - 1;
            z = m_maxZ - 1;
            return m_HexField[s, z];
        }
    }

    /// <summary>
    /// First hex inside the border ring; BottomRight is the last one.
    /// </summary>
    public Hex TopLeft
    {
        get
        {
            return m_HexField[1, 1];
        }
    }

    public Hex BottomRight
    {
        get
        {
            int s, z;
            s = m_maxS - 2;
            z = m_maxZ - 2;
            return m_HexField[s, z];
        }
    }

    /// <summary>
    /// Returns row z = 1 from s = 1 to maxS - 2, so the border corners are left out; maxS 10 gives
    /// 8 hexes. The other three inner-row methods follow the same rule for their side.
    /// </summary>
    public List<Hex> Get_Top_InnerRow()
    {
        int z = 1;
        List<Hex> aHexRow = new List<Hex>();

        for (int s = 1; s <= m_maxS - 2; s++)
        {
            aHexRow.Add(m_HexField[s, z]);
        }

        return aHexRow;
    }

    public List<Hex> Get_Bottom_InnerRow()
    {
        int z = m_maxZ - 2;
        List<Hex> aHexRow = new List<Hex>();

        for (int s = 1; s <= m_maxS - 2; s++)
        {
            aHexRow.Add(m_HexField[s, z]);
        }

        return aHexRow;
    }

    public List<Hex> Get_Left_InnerRow()
    {
        int s = 1;
        List<Hex> aHexRow = new List<Hex>();

        for (int z = 1; z <= m_maxZ - 2; z++)
        {
            aHexRow.Add(m_HexField[s, z]);
        }

        return aHexRow;
    }

    public List<Hex> Get_Right_InnerRow()
    {
        int s = maxS - 2;

        List<Hex> aHexRow = new List<Hex>();

        for (int z = 1; z <= m_maxZ - 2; z++)
        {
            aHexRow.Add(m_HexField[s, z]);
        }

        return aHexRow;
    }

    public int max_RingSize
    {
        get { return m_max_RingSize; }
    }

    /// <summary>
    /// Builds a fresh grid and returns the corner at index 4 of hex (0, 0). Order matters: every
    /// Hex object exists before any corner points are set, and neighbours are linked only after
    /// every hex is placed.
    /// </summary>
    public Vector3 createHexfield(Vector3 start, float width, int _maxS, int _maxZ, int _nBorder, bool _bWater, bool _bWithOcean, World _world)
    {
        m_world = _world;
        m_bWater = _bWater;
        m_bOcean = _bWithOcean;

        m_nBorder = _nBorder;
        m_maxS = _maxS; //nRows;
        m_maxZ = _maxZ; //nColumns;
        // Drops the reference to any previous grid and forces a collection before the new array is
        // allocated.
        m_HexField = new Hex[1, 1];

        m_HexField = null;
        System.GC.Collect();

        m_HexField = new Hex[maxS, maxZ];
        TheHexEdges = new theHexEdges();
        TheHexEdges.createCorners(width, start.y); //HexPointEdge
        // One more than the larger dimension, for example 21 for a 20 by 15 grid.
        m_max_RingSize = System.Math.Max(m_maxS, m_maxZ) + 1;
        int s, z;
        float HexRohHight = start.y;

        for (s = 0; s < maxS; s++)
        {
            for (z = 0; z < maxZ; z++)
            {
                m_HexField[s, z] = new Hex(s, z, this, 0, 0);
            }
        }
        // Shifts the start z by the centerRight corner offset before the column start values below
        // are derived from it.
        start.z += TheHexEdges.centerRight.z; //The hight from one Hex
        float rowX = start.x + TheHexEdges.topRight.x;
        float firstColumnZ = start.z;
        float width2 = TheHexEdges.topRight.x;
        float hight = TheHexEdges.bottomLeft.z;

        float zOdd = firstColumnZ - TheHexEdges.centerRight.z;
        float nextColumnZ = firstColumnZ - TheHexEdges.bottomRight.z;
        float theColumnZ = nextColumnZ;

        // Lays out columns left to right. Each z step moves one row height along z, each column
        // moves topRight.x along x, and the starting z alternates between nextColumnZ and zOdd,
        // which staggers neighbouring columns.
        for (s = 0; s < maxS; s++)
        {
            for (z = 0; z < maxZ; z++)
            {
                m_HexField[s, z].makePoints(rowX, HexRohHight, theColumnZ, TheHexEdges);
                theColumnZ -= hight;
            }
            // After an even column the next, odd column starts at zOdd; after an odd one it
            // returns to nextColumnZ, which column 0 also uses.
            if (s % 2 != 0)
            {
                theColumnZ = nextColumnZ;
            }
            else
            {
                theColumnZ = zOdd;
            }
            rowX += width2;
        }
        for (s = 0; s < maxS; s++)
        {
            for (z = 0; z < maxZ; z++)
            {
                m_HexField[s, z].findNeighbours();
            }
        }

        // Runs last, so NullHex gets its blocked terrain, walls and counter lists after the real
        // grid is linked.
        createNullHex();
        return m_HexField[0, 0].Points[4]; //the second Point from start
    }

    /// <summary>
    /// Adds the grid origin to the cursor position; any exception yields Vector3.zero.
    /// </summary>
    public Vector3 getHexgridPos(World world, Vector3 cursorPos)
    {
        try
        {
            return cursorPos + HexGridTopLeft;
        }
        catch
        {
            return Vector3.zero;
        }
    }
    
    /// <summary>
    /// Same cell guess and neighbour search as the position lookups, at ground level only; off-grid
    /// positions and any exception both return null.
    /// </summary>
    public Hex getMouseHex(Vector3 cursorPos)
    {
        try
        {
            int nS, nZ;

            // Find the square the mouse cursor is on:
            Vector3 worldPos = cursorPos;
            Vector3 pos = worldPos - HexGridTopLeft;
            nS = (int)(pos.x / TheHexEdges.bottomRight.x);
            nZ = (int)(pos.z / TheHexEdges.bottomRight.z) * -1;
            if (OnBoard(nS, nZ))
            {
                Hex h = m_HexField[nS, nZ];
                if (h.PointInHex(worldPos)) // are we in this hex?
                {
                    return h;
                }
                else
                { //search the neighbours
                    for (int i = 0; i < 6; i++)
                    {
                        Hex hn = h.getHexByN(i);
                        if (hn != NullHex && hn.PointInHex(worldPos))
                        {
                            return hn;
                        }
                    }
                }
            }
            return null; // Location argument was off the grid: no Hex
        }
        catch
        {
            return null; // Location argument was off the grid: no Hex
        }
    }

    /// <summary>
    /// Plain bounds test; unlike the OnMapComp checks, it does not move the coordinates first.
    /// </summary>
    public bool OnBoard(int s, int z)
    {
        return (s < maxS && s >= 0 && z < maxZ && z >= 0);
    }

    /// <summary>
    /// Checks whether the CompNO step from (s, z) stays on the map. The parameters are copies, so
    /// the caller's values are unchanged; the five checks below work the same way for their steps.
    /// </summary>
    public bool OnMapCompNO(int _s, int _z)
    {
        if (_s % 2 == 0)
        {
            _z += 1;
        }
        _s += 1;

        return (_s >= 0 && _s < m_maxS && _z >= 0 && _z < m_maxZ);
    }

    public bool OnMapCompO(int _s, int _z)
    {
        _z += 1;

        return (_s >= 0 && _s < m_maxS && _z >= 0 && _z < m_maxZ);
    }

    public bool OnMapCompSO(int _s, int _z)
    {
        if (_s % 2 == 0)
        {
            _z += 1;
        }
        _s -= 1;

        return (_s >= 0 && _s < m_maxS && _z >= 0 && _z < m_maxZ);
    }

    public bool OnMapCompSW(int _s, int _z)
    {
        if (_s % 2 != 0)
        {
            _z -= 1;
        }
        _s -= 1;

        return (_s >= 0 && _s < m_maxS && _z >= 0 && _z < m_maxZ);
    }

    public bool OnMapCompW(int _s, int _z)
    {
        _z -= 1;

        return (_s >= 0 && _s < m_maxS && _z >= 0 && _z < m_maxZ);
    }

    public bool OnMapCompNW(int _s, int _z)
    {
        if (_s % 2 != 0)
        {
            _z -= 1;
        }
        _s += 1;

        return (_s >= 0 && _s < m_maxS && _z >= 0 && _z < m_maxZ);
    }

    /// <summary>
    /// The six Comp steps move a coordinate pair in place. Column s + 1 holds the CompNO and CompNW
    /// targets and column s - 1 the CompSO and CompSW targets, with even columns using the higher
    /// pair of z values. From (2, 5), CompNO gives (3, 6) and CompNW gives (3, 5); from (3, 5) they
    /// give (4, 5) and (4, 4). CompO and CompW stay in the same column.
    /// </summary>
    public static void CompNO(ref int _s, ref int _z)
    {
        // The C# remainder keeps the sign, so s = -1 gives -1, not 0, and a negative column is
        // handled as odd.
        if (_s % 2 == 0)
        {
            _z += 1;
        }
        _s += 1;
    }

    public static void CompO(ref int _s, ref int _z)
    {
        _z += 1;
    }

    public static void CompSO(ref int _s, ref int _z)
    {
        if (_s % 2 == 0)
        {
            _z += 1;
        }
        _s -= 1;
    }

    public static void CompSW(ref int _s, ref int _z)
    {
        if (_s % 2 != 0)
        {
            _z -= 1;
        }
        _s -= 1;
    }

    public static void CompW(ref int _s, ref int _z)
    {
        _z -= 1;
    }

    public static void CompNW(ref int _s, ref int _z)
    {
        if (_s % 2 != 0)
        {
            _z -= 1;
        }
        _s += 1;
    }

    /// <summary>
    /// Makes the sentinel impassable: blocked terrain, a wall on each of its six sides, and its own
    /// counter lists.
    /// </summary>
    private void createNullHex()
    {
        NullHex.terrainType = Types.TerrainType.Blocked;
        NullHex.NOhexSide = Types.HexSideType.Wall;
        NullHex.OhexSide = Types.HexSideType.Wall;
        NullHex.SOhexSide = Types.HexSideType.Wall;
        NullHex.SWhexSide = Types.HexSideType.Wall;
        NullHex.WhexSide = Types.HexSideType.Wall;
        NullHex.NWhexSide = Types.HexSideType.Wall;
        NullHex.createCounterLists();
    }

    /// <summary>
    /// Only hexes whose debugCross converts to true are hidden; upper-level hexes are included.
    /// </summary>
    public void HideDebugCross()
    {
        foreach (Hex h in getAllHex(true))
        {
            if (h.debugCross)
                h.debugCross.Hide();
        }
    }
    public void DebugDraw()
    {
        if (m_HexField == null)
        {
            Debug.Log("m_HexField == null");
            return;
        }

        for (int s = 0; s < maxS; s++)
        {
            for (int z = 0; z < maxZ; z++)
            {
                m_HexField[s, z].DebugDraw();
            }
        }
    }

    public void TestCanFireCanSee()
    {
        // Hides all crosses before any hex runs its test.
        HideDebugCross();

        foreach (Hex h in getAllHex(true))
        {
            h.TestCanFireCanSee();
        }
    }

    /// <summary>
    /// Centre-to-centre offset between (1, 1) and (1, 2), one z step within a column. The grid
    /// needs maxS of at least 2 and maxZ of at least 3, or the array access throws.
    /// </summary>
    public Vector3 Hex_1_DownDistance()
    {
        Hex a = m_HexField[1, 1];
        Hex b = m_HexField[1, 2];

        return (b.centerFlat - a.centerFlat);
    }

    /// <summary>
    /// Offset between (1, 1) and (3, 1). Two columns apart share the same parity and therefore the
    /// same starting z, so the stagger does not enter; maxS must be at least 4.
    /// </summary>
    public Vector3 Hex_2_RightDistance()
    {
        Hex a = m_HexField[1, 1];
        Hex b = m_HexField[3, 1];

        return (b.centerFlat - a.centerFlat);
    }

    /// <summary>
    /// Lists each ground hex followed by its hUp and then its hUp.hUp. An upper hex is added only
    /// when it is not NullHex, and the second level is checked only when a first level exists.
    /// </summary>
    public List<Hex> getAllHex(bool _bOnBoard = true)
    {
        int nS, nZ;
        List<Hex> aAllHex;
        if (_bOnBoard)
        {
            aAllHex = new List<Hex>();

            for (nS = 0; nS < maxS; nS++)
            {
                for (nZ = 0; nZ < maxZ; nZ++)
                {
                    Hex h = m_HexField[nS, nZ];

                    if (nS < maxS && nS >= 0 && nZ < maxZ && nZ >= 0)
                    {
                        aAllHex.Add(h);

                        if (h.hUp != NullHex)
                        {
                            aAllHex.Add(h.hUp);
                            if (h.hUp.hUp != NullHex)
                            {
                                aAllHex.Add(h.hUp.hUp);
                            }
                        }
                    }
                }
            }
            return aAllHex;

        }
        List<Hex> aNextAllHex = new List<Hex>();
        for (nS = 0; nS < maxS; nS++)
        {
            for (nZ = 0; nZ < maxZ; nZ++)
            {
                Hex h = m_HexField[nS, nZ];

                aNextAllHex.Add(h);

                if (h.hUp != NullHex)
                {
                    aNextAllHex.Add(h.hUp);
                    if (h.hUp.hUp != NullHex)
                    {
                        aNextAllHex.Add(h.hUp.hUp);
                    }
                }
            }
        }
        return aNextAllHex;
    }

    /// <summary>
    /// Ground hexes only, in column-then-row order.
    /// </summary>
    public List<Hex> getAllGroundHex()
    {
        int nS, nZ;
        List<Hex> aGroundHex = new List<Hex>();

        for (nS = 0; nS < maxS; nS++)
        {
            for (nZ = 0; nZ < maxZ; nZ++)
            {
                Hex h = m_HexField[nS, nZ];

                aGroundHex.Add(h);
            }
        }
        return aGroundHex;
    }

    /// <summary>
    /// Same outer ring that SetBlockedBorderHex changes, returned without modifying it.
    /// </summary>
    public List<Hex> getAllBorderHex()
    {
        int nS, nZ;
        List<Hex> aBorderHex = new List<Hex>();

        for (nS = 0; nS < maxS; nS++)
        {
            for (nZ = 0; nZ < maxZ; nZ++)
            {
                if (nS == 0 || nZ == 0 || nS == maxS - 1 || nZ == maxZ - 1)
                {
                    Hex h = m_HexField[nS, nZ];
                    aBorderHex.Add(h);
                }
            }
        }
        return aBorderHex;
    }

    /// <summary>
    /// Consistency check over ground hexes. It logs an error when more than one axis counter exists
    /// across the whole board, or when a single hex holds more than one allied counter.
    /// </summary>
    public void Test()
    {
        if (m_HexField == null)
            return;

        int s, z;
        List<Hex> aList = new List<Hex>();
        List<Counter> aListResults = new List<Counter>();
        List<Counter> aListClear = new List<Counter>();

        for (s = 0; s < maxS; s++)
        {
            for (z = 0; z < maxZ; z++)
            {
                Hex h = m_HexField[s, z];

                aListClear.Clear();
                foreach (Counter c in h.aAxisCounter)
                {
                    aListResults.Add(c);
                    // The hex is added once per axis counter, so the logged hex list lines up with
                    // the counter list.
                    aList.Add(h);
                }
                foreach (Counter c in h.aAlliedCounter)
                {
                    aListClear.Add(c);
                }
                // aListClear is cleared for every hex, so this count is per hex.
                if (aListClear.Count > 1)
                {
                    string s2 = "";
                    foreach (Counter c in aListClear)
                    {
                        s2 += c.sName + " " + c.actualCounterHex.sName + ", ";
                    }
                    Debug.LogError(aListClear.Count.ToString() + " Destroyers on the Hexfield: " + s2);
                }
            }
        }
        if (aListResults.Count > 1)
        {
            string s1 = "";
            foreach (Counter c in aListResults)
            {
                s1 += c.sName + " " + c.actualCounterHex.sName + ", ";
            }
            s1 += " Hexes: ";
            foreach (Hex h in aList)
            {
                s1 += h.sName + ", ";
            }

            Debug.LogError(aListResults.Count.ToString() + " Uboats on the Hexfield: " + s1);
        }
    }
}
