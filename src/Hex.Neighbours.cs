/*
 * Manages a hex's links to its neighbours and the hex-side features along its edges, and answers
 * movement, fire-spread, line-of-sight, height and map-save questions from them. The six neighbour
 * fields hNO, hO, hSO, hSW, hW, hNW and the six side fields are addressed by an index 0 to 5 in
 * that order, and getHexByN, getNByHex, getHexSide and setHexSide all share that mapping.
 * findNeighbours fills the neighbour fields from m_hexField, with NullHex for directions off the
 * map, so it has to run before any lookup here that dereferences a neighbour. Side types are
 * stored on each hex separately, which is why setHexSideTypeBetween writes the shared edge on both
 * hexes. hUp and hDown link stacked story levels and are used for stairs, fire spread and
 * GroundHex.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public partial class Hex : IComparable<Hex>
{
    /// <summary>
    /// Builds a six-character mask with '1' for each side that is Wall, Bocage, Hedge or Cliff and
    /// '0' otherwise. The character order is NW, NO, O, SO, SW, W, which differs from the 0 to 5
    /// index order used by getHexSide. For example, a Wall on NW and a Cliff on O with all other
    /// sides plain gives "101000".
    /// </summary>
    public string getWallHedgeBocageCliffString()
    {
        string sValue = "";
        if (NWhexSide == Types.HexSideType.Wall || NWhexSide == Types.HexSideType.Bocage || NWhexSide == Types.HexSideType.Hedge || NWhexSide == Types.HexSideType.Cliff)
        {
            sValue += "1";
        }
        else
        {
            sValue += "0";
        }
        if (NOhexSide == Types.HexSideType.Wall || NOhexSide == Types.HexSideType.Bocage || NOhexSide == Types.HexSideType.Hedge || NOhexSide == Types.HexSideType.Cliff)
        {
            sValue += "1";
        }
        else
        {
            sValue += "0";
        }
        if (OhexSide == Types.HexSideType.Wall || OhexSide == Types.HexSideType.Bocage || OhexSide == Types.HexSideType.Hedge || OhexSide == Types.HexSideType.Cliff)
        {
            sValue += "1";
        }
        else
        {
            sValue += "0";
        }
        if (SOhexSide == Types.HexSideType.Wall || SOhexSide == Types.HexSideType.Bocage || SOhexSide == Types.HexSideType.Hedge || SOhexSide == Types.HexSideType.Cliff)
        {
            sValue += "1";
        }
        else
        {
            sValue += "0";
        }
        if (SWhexSide == Types.HexSideType.Wall || SWhexSide == Types.HexSideType.Bocage || SWhexSide == Types.HexSideType.Hedge || SWhexSide == Types.HexSideType.Cliff)
        {
            sValue += "1";
        }
        else
        {
            sValue += "0";
        }
        if (WhexSide == Types.HexSideType.Wall || WhexSide == Types.HexSideType.Bocage || WhexSide == Types.HexSideType.Hedge || WhexSide == Types.HexSideType.Cliff)
        {
            sValue += "1";
        }
        else
        {
            sValue += "0";
        }
        return sValue;
    }
    /// <summary>
    /// Same six-character mask and the same NW, NO, O, SO, SW, W order as
    /// getWallHedgeBocageCliffString, but a '1' marks only RowHouse sides. For example, RowHouse on
    /// SW alone gives "000010".
    /// </summary>
    public string getRowHouseString()
    {
        string sValue = "";
        if (NWhexSide == Types.HexSideType.RowHouse)
        {
            sValue += "1";
        }
        else
        {
            sValue += "0";
        }
        if (NOhexSide == Types.HexSideType.RowHouse)
        {
            sValue += "1";
        }
        else
        {
            sValue += "0";
        }
        if (OhexSide == Types.HexSideType.RowHouse)
        {
            sValue += "1";
        }
        else
        {
            sValue += "0";
        }
        if (SOhexSide == Types.HexSideType.RowHouse)
        {
            sValue += "1";
        }
        else
        {
            sValue += "0";
        }
        if (SWhexSide == Types.HexSideType.RowHouse)
        {
            sValue += "1";
        }
        else
        {
            sValue += "0";
        }
        if (WhexSide == Types.HexSideType.RowHouse)
        {
            sValue += "1";
        }
        else
        {
            sValue += "0";
        }
        return sValue;
    }

    /// <summary>
    /// Writes the side type on both hexes of the shared edge, each at its own index for the other
    /// hex, so the two stored sides stay in agreement. It returns false only when either hex is
    /// null. If the hexes are not neighbours, the failed lookup is logged and skipped, but the
    /// method still returns true.
    /// </summary>
    public static bool setHexSideTypeBetween(Hex a,Hex b,Types.HexSideType t)
    {
        if (a == null || b == null)
            return false;

        int n = a.getNByHex(b);
        if (n > -1)
        {
            a.setHexSide(n, t);
        }
        else
        {
            Debug.LogError("Not Adjacent getHexSideToHex " + a.sName + " " + b.sName);
        }
        n = b.getNByHex(a);
        if (n > -1)
        {
            b.setHexSide(n, t);
        }
        else
        {
            Debug.LogError("Not Adjacent getHexSideToHex " + a.sName + " " + b.sName);
        }
        return true;
    }
    /// <summary>
    /// Reads the edge only from a's side, so a must not be null. Because setHexSideTypeBetween
    /// writes both hexes, either order normally gives the same type.
    /// </summary>
    public static Types.HexSideType getHexSideTypeBetween(Hex a, Hex b)
    {
        return a.getHexSideToHex(b);
    }
    /// <summary>
    /// Returns none when a is not one of the six neighbours, which includes hUp and hDown. The null
    /// log runs only on that path, after getNByHex found no slot equal to a.
    /// </summary>
    public Types.HexSideType getHexSideToHex(Hex a)
    {
        Types.HexSideType t = Types.HexSideType.none;
        int n = getNByHex(a);
        if (n > -1)
        {
            t= getHexSide(n);
        }
        else
        {
            if (a == null)
                Debug.Log("null Adjacent " + sName);
        }
        return t;
    }
    /// <summary>
    /// Finds the direction between the ground-level hexes of both this and hTarget, then reads the
    /// side at that index from this hex's own side fields. The GroundHex calls happen before any
    /// null test, so both hexes need a valid story chain.
    /// </summary>
    public Types.HexSideType getGroundHexHexSideToHex(Hex hTarget)
    {
        //Nur für Bodenhexes gedacht
        Hex hRealHex = GroundHex();
        Hex hRealHexTarget = hTarget.GroundHex();

        Types.HexSideType t = Types.HexSideType.none;
        int n = hRealHex.getNByHex(hRealHexTarget);
        if (n > -1)
        {
            t = getHexSide(n);
        }
        else
        {
            if (hTarget == null)
                Debug.Log("null Adjacent " + sName);
        }
        return t;
    }
    /// <summary>
    /// True when any one of the six sides is RowHouse.
    /// </summary>
    public bool bHasRowhouse
    {
        get
        {
            if (NOhexSide == Types.HexSideType.RowHouse || OhexSide == Types.HexSideType.RowHouse || SOhexSide == Types.HexSideType.RowHouse || SWhexSide == Types.HexSideType.RowHouse
                || WhexSide == Types.HexSideType.RowHouse || NWhexSide == Types.HexSideType.RowHouse)
                return true;
            return false;
        }
    }
    /// <summary>
    /// A null neighbour is logged and counts as no obstacle. A NullHex is only logged and then
    /// checked like a real neighbour, which gives none and so false. Unlike
    /// getWallHedgeBocageCliffString, Cliff does not count here.
    /// </summary>
    public bool getWallHedgeBocageForLOStoHex(Hex b)
    {
        if (b == null) 
        {
            Debug.Log("null Adjacent " + sName);
            return false;
        }
        else if(m_hexField != null && b == m_hexField.NullHex)
        {
            Debug.Log("NullHex Adjacent " + sName);
        }
        Types.HexSideType type = getHexSideToHex(b);
        return (type == Types.HexSideType.Wall || type == Types.HexSideType.Hedge || type == Types.HexSideType.Bocage);
    }
    /// <summary>
    /// A height advantage means the side never blocks. Otherwise the side at index n counts only
    /// when the higher m_UnitLevel of this hex and that neighbour equals nStartLevel. For example,
    /// if this hex is at level 1, the neighbour is at level 0 and nStartLevel is 1, then nLevel is
    /// 1 and the Wall, Bocage or Hedge test is made.
    /// </summary>
    public bool getWallHedgeBocageForLOS(int n, int nStartLevel, bool bHeightAdvantage)
    {
        bool bReturn = false;
        if (bHeightAdvantage)
            return false;
        //MUSS nach Höhenstufe erfolgen!
        int nLevel = 0;
        // The neighbour for index n is dereferenced directly, so findNeighbours must already have
        // set it. For an n outside 0 to 5, nLevel stays 0, and the second switch then gives false.
        switch (n)
        {
            case 0:
                nLevel = Mathf.Max(m_UnitLevel, hNO.m_UnitLevel);
                break;
            case 1:
                nLevel = Mathf.Max(m_UnitLevel, hO.m_UnitLevel);
                break;
            case 2:
                nLevel = Mathf.Max(m_UnitLevel, hSO.m_UnitLevel);
                break;
            case 3:
                nLevel = Mathf.Max(m_UnitLevel, hSW.m_UnitLevel);
                break;
            case 4:
                nLevel = Mathf.Max(m_UnitLevel, hW.m_UnitLevel);
                break;
            case 5:
                nLevel = Mathf.Max(m_UnitLevel, hNW.m_UnitLevel);
                break;
            default:
                break;
        }
        if (nLevel != nStartLevel)
            return false;

        switch (n)
        {
            case 0:
                bReturn = (NOhexSide == Types.HexSideType.Wall || NOhexSide == Types.HexSideType.Bocage || NOhexSide == Types.HexSideType.Hedge);
                break;
            case 1:
                bReturn = (OhexSide == Types.HexSideType.Wall || OhexSide == Types.HexSideType.Bocage || OhexSide == Types.HexSideType.Hedge);
                break;
            case 2:
                bReturn = (SOhexSide == Types.HexSideType.Wall || SOhexSide == Types.HexSideType.Bocage || SOhexSide == Types.HexSideType.Hedge );
                break;
            case 3:
                bReturn = (SWhexSide == Types.HexSideType.Wall || SWhexSide == Types.HexSideType.Bocage || SWhexSide == Types.HexSideType.Hedge );
                break;
            case 4:
                bReturn = (WhexSide == Types.HexSideType.Wall || WhexSide == Types.HexSideType.Bocage || WhexSide == Types.HexSideType.Hedge );
                break;
            case 5:
                bReturn = (NWhexSide == Types.HexSideType.Wall || NWhexSide == Types.HexSideType.Bocage || NWhexSide == Types.HexSideType.Hedge);
                break;
            default:
                break;
        }
        return bReturn;
    }

    /// <summary>
    /// Each accepted case tests a pair of opposite sides for Road on both. Cases 20 and 8, 24 and
    /// 12, and 4 and 16 test the same pairs with the sides named in reverse order. Any other case
    /// is logged and gives false.
    /// </summary>
    public bool GetBothRoadsOnStraightCase(int nCase)//20er straight case
    {
        switch (nCase)
        {
            
            case 20:
                return NOhexSide == Types.HexSideType.Road && SWhexSide == Types.HexSideType.Road;
            case 24:
                return OhexSide == Types.HexSideType.Road && WhexSide == Types.HexSideType.Road;
            case 4:
                return SOhexSide == Types.HexSideType.Road && NWhexSide == Types.HexSideType.Road;
            case 8:
                return SWhexSide == Types.HexSideType.Road && NOhexSide == Types.HexSideType.Road;
            case 12:
                return WhexSide == Types.HexSideType.Road && OhexSide == Types.HexSideType.Road;
            case 16:
                return NWhexSide == Types.HexSideType.Road && SOhexSide == Types.HexSideType.Road;

            default:
                Debug.Log("wrong not straight case in GetBothRoadsOnStraightCase " + nCase.ToString());
                return false;
        }
    }
    /// <summary>
    /// Index n tests side n and its opposite side (n+3) mod 6 for Road on both, so n and n+3 give
    /// the same answer. For example, n = 1 tests O and W. Any index outside 0 to 5 gives false.
    /// </summary>
    public bool getWoodRoadForLOS(int n)
    {
        switch (n)
        {
            case 0:
                return NOhexSide == Types.HexSideType.Road && SWhexSide == Types.HexSideType.Road;
            case 1:
                return OhexSide == Types.HexSideType.Road && WhexSide == Types.HexSideType.Road;
            case 2:
                return SOhexSide == Types.HexSideType.Road && NWhexSide == Types.HexSideType.Road;
            case 3:
                return SWhexSide == Types.HexSideType.Road && NOhexSide == Types.HexSideType.Road;
            case 4:
                return WhexSide == Types.HexSideType.Road && OhexSide == Types.HexSideType.Road;
            case 5:
                return NWhexSide == Types.HexSideType.Road && SOhexSide == Types.HexSideType.Road;

            default:
                return false;
        } 
    }
    /// <summary>
    /// Tests only the single side at index n for Road. Any index outside 0 to 5 gives false.
    /// </summary>
    public bool getRoadForLOS(int n)
    {
        switch (n)
        {
            case 0:
                return NOhexSide == Types.HexSideType.Road;
            case 1:
                return OhexSide == Types.HexSideType.Road;
            case 2:
                return SOhexSide == Types.HexSideType.Road;
            case 3:
                return SWhexSide == Types.HexSideType.Road;
            case 4:
                return WhexSide == Types.HexSideType.Road;
            case 5:
                return NWhexSide == Types.HexSideType.Road;
               
            default:
                return false;
        }
    }
    /// <summary>
    /// nX and nZ start as this hex's coordinates, and each CompXX call moves them by reference to
    /// the neighbour's coordinates.
    /// </summary>
    public void findNeighbours()
    {
        int nX = m_s;
        int nZ = m_z;
        // The OnMap check is made on this hex's own coordinates before any offset is applied, so a
        // direction that leaves the map gets the NullHex sentinel and not a lookup off the map.
        if (m_hexField.OnMapCompNO(m_s, m_z))
        {
            HexField.CompNO(ref nX, ref nZ);
            hNO = m_hexField.getHex(nX, nZ);
            // This reset is needed because the Comp functions change the shared nX and nZ in
            // place. Without it, the next direction would be offset from the previous neighbour
            // and not from this hex.
            nX = m_s;
            nZ = m_z;
        }
        else hNO = m_hexField.NullHex;

        if (m_hexField.OnMapCompO(m_s, m_z))
        {
            HexField.CompO(ref nX, ref nZ);
            hO = m_hexField.getHex(nX, nZ);
            nX = m_s;
            nZ = m_z;
        }
        else hO = m_hexField.NullHex;

        if (m_hexField.OnMapCompSO(m_s, m_z))
        {
            HexField.CompSO(ref nX, ref nZ);
            hSO = m_hexField.getHex(nX, nZ);
            nX = m_s;
            nZ = m_z;
        }
        else hSO = m_hexField.NullHex;

        if (m_hexField.OnMapCompSW(m_s, m_z))
        {
            HexField.CompSW(ref nX, ref nZ);
            hSW = m_hexField.getHex(nX, nZ);
            nX = m_s;
            nZ = m_z;
        }
        else hSW = m_hexField.NullHex;

        if (m_hexField.OnMapCompW(m_s, m_z))
        {
            HexField.CompW(ref nX, ref nZ);
            hW = m_hexField.getHex(nX, nZ);
            nX = m_s;
            nZ = m_z;
        }
        else hW = m_hexField.NullHex;

        if (m_hexField.OnMapCompNW(m_s, m_z))
        {
            HexField.CompNW(ref nX, ref nZ);
            hNW = m_hexField.getHex(nX, nZ);
            nX = m_s;
            nZ = m_z;
        }
        else hNW = m_hexField.NullHex;
    }
    /// <summary>
    /// Uses the same index order as getHexByN. An index outside 0 to 5 is logged and nothing is
    /// changed.
    /// </summary>
    public void setHexByN(int n,Hex h)
    {
        switch (n)
        {
            case 0:
                hNO = h;
                break;
            case 1:
                hO = h;
                break;
            case 2:
                hSO = h;
                break;
            case 3:
                hSW = h;
                break;
            case 4:
                hW = h;
                break;
            case 5:
                hNW = h;
                break;
            default:
                Debug.LogError("Errror getHexByN:" + n.ToString());
                break;
        }
    }
    /// <summary>
    /// Changes only this hex's side. Use setHexSideTypeBetween to keep the neighbour's matching
    /// side in agreement. An index outside 0 to 5 is silently ignored.
    /// </summary>
    public void setHexSide(int n,Types.HexSideType t)
    {
        switch (n)
        {
            case 0:
                NOhexSide = t;
                break;
            case 1:
                OhexSide = t;
                break;
            case 2:
                SOhexSide = t;
                break;
            case 3:
                SWhexSide = t;
                break;
            case 4:
                WhexSide = t;
                break;
            case 5:
                NWhexSide = t;
                break;
                
        }
    }
    /// <summary>
    /// An index outside 0 to 5 returns none, so callers may pass -1 from getNByHex without a
    /// separate check.
    /// </summary>
    public Types.HexSideType getHexSide(int n)
    {
        Types.HexSideType t = Types.HexSideType.none;
        switch (n)
        {
            case 0:
                t = NOhexSide;
                break;
            case 1:
                t = OhexSide;
                break;
            case 2:
                t = SOhexSide;
                break;
            case 3:
                t = SWhexSide;
                break;
            case 4:
                t = WhexSide;
                break;
            case 5:
                t = NWhexSide;
                break;

        }
        return t;
    }
    /// <summary>
    /// Cliff and RowHouse do not count, and an index outside 0 to 5 gives false through the none
    /// returned by getHexSide.
    /// </summary>
    public bool bIsWallHedgeBocageHexSide(int n)
    {
        Types.HexSideType t = getHexSide(n);
        return (t == Types.HexSideType.Bocage || t == Types.HexSideType.Hedge  || t == Types.HexSideType.Wall);
    }
    /// <summary>
    /// An index outside 0 to 5 is logged and still returns null, so callers must be ready for a
    /// null result.
    /// </summary>
    public Hex getHexByN(int n)
    {
        if (n > 5 || n < 0)
        {
            Debug.LogError("Errror getHexByN:" + n.ToString());
        }
        Hex h = null;
        switch (n)
        {
            case 0:
                h = hNO;
                break;
            case 1:
                h = hO;
                break;
            case 2:
                h = hSO;
                break;
            case 3:
                h = hSW;
                break;
            case 4:
                h = hW;
                break;
            case 5:
                h = hNW;
                break;

        }
        return h;
    }
    /// <summary>
    /// The slots are compared by reference in index order and the first match wins. That matters
    /// when several slots hold the same object, such as NullHex on a map corner. No match,
    /// including hUp and hDown, returns -1.
    /// </summary>
    public int getNByHex(Hex h)
    {
        if (h == hNO)
            return 0;
        if (h == hO)
            return 1;
        if (h == hSO)
            return 2;
        if (h == hSW)
            return 3;
        if (h == hW)
            return 4;
        if (h == hNW)
            return 5;

        return -1;
    }
    /// <summary>
    /// Unlike getNByHex, this also treats the hexes directly above and below as adjacent.
    /// </summary>
    public bool bIsAdjacent(Hex h)
    {
        if (h == hNO)
            return true;
        if (h == hO)
            return true;
        if (h == hSO)
            return true;
        if (h == hSW)
            return true;
        if (h == hW)
            return true;
        if (h == hNW)
            return true;
        if (h == hUp)
            return true;
        if (h == hDown)
            return true;
        
        return false;
    }
    /// <summary>
    /// Lists the neighbours a unit can step into. A NullHex has none. A neighbour is left out when
    /// it is null, NullHex, Blocked or Water, when the climb is blocked, or when the shared side is
    /// RowHouse or Cliff.
    /// </summary>
    public List<Hex> getAdjacentMovableHex()
    {
        List<Hex> aHex=new List<Hex>();
        if (bIsNullHex)
            return aHex;

        for (int i = 0; i < 6; i++)
        {
            Hex h = getHexByN(i);
            if (h != null && !h.bIsNullHex && h.terrainType != Types.TerrainType.Blocked && h.terrainType != Types.TerrainType.Water)
            {
                if ( h.terrainType != Types.TerrainType.Blocked && h.terrainType != Types.TerrainType.Water)
                {
                    Types.HexSideType type = getHexSideToHex(h);
                    if (myFunctions.Functions.bUpDownHillBlocked(this, h, type) || type == Types.HexSideType.RowHouse || type == Types.HexSideType.Cliff)
                    {
                        //Kein Move
                    }
                    else
                    {
                        // A Bridge on either side of the edge can only be entered or left across a
                        // Road side. In the same way, a Bunker is reached only through a
                        // BunkerEntrance side.
                        if (h.terrainType == Types.TerrainType.Bridge && type != Types.HexSideType.Road)
                            continue;
                        if (terrainType == Types.TerrainType.Bridge && type != Types.HexSideType.Road)
                            continue;

                        if (h.terrainType == Types.TerrainType.Bunker && type != Types.HexSideType.BunkerEntrance)
                            continue;
                        if (terrainType == Types.TerrainType.Bunker && type != Types.HexSideType.BunkerEntrance)
                            continue;

                        aHex.Add(h);
                    }
                }
            }
        }

        // Vertical moves need stairs on both floors, and the target floor must not be NullHex or
        // Water. hUp and hDown are dereferenced here, so they must be set whenever bHasStairs is
        // true.
        if (bHasStairs) // also Adjacent Up down
        {
            if (!hUp.bIsNullHex && hUp.terrainType != Types.TerrainType.Water && hUp.bHasStairs)
                aHex.Add(hUp);
            if (!hDown.bIsNullHex && hDown.terrainType != Types.TerrainType.Water && hDown.bHasStairs)
                aHex.Add(hDown);
        }

        return aHex;
    }
    /// <summary>
    /// Lists the hexes a fire may spread to: neighbours whose terrain is not in the excluded list,
    /// that are not across a Cliff side and that are not already burning (flame or blaze).
    /// Neighbours are dereferenced without a null check, so findNeighbours must have run.
    /// </summary>
    public List<Hex> getAdjacentKindleHex() // Next Hex for Fire
    {
        List<Hex> aHex = new List<Hex>();

        for (int i = 0; i < 6; i++)
        {
            Hex h = getHexByN(i);
            if (!h.bIsNullHex && h.terrainType != Types.TerrainType.Blocked && h.terrainType != Types.TerrainType.Clear 
                && h.terrainType != Types.TerrainType.Beach  && h.terrainType != Types.TerrainType.PlowedField && h.terrainType != Types.TerrainType.Water
                && h.terrainType != Types.TerrainType.Marsh && h.terrainType != Types.TerrainType.ShallowWater && h.terrainType != Types.TerrainType.ShellHole
                      && h.terrainType != Types.TerrainType.WaterObstacle && h.terrainType != Types.TerrainType.Rock && h.terrainType != Types.TerrainType.GraveYard
                      && h.terrainType != Types.TerrainType.Bridge && h.terrainType != Types.TerrainType.Sangar && h.terrainType != Types.TerrainType.Hamada
                      && getHexSideToHex(h) != Types.HexSideType.Cliff
                      && !h.bIsFlame && !h.bIsBlaze)
            {
                aHex.Add(h);
            }
        }

        // The floors above and below are added whatever their terrain, as long as they are not
        // NullHex and not already burning, and hUp and hDown must be set.
        if (!hUp.bIsNullHex  && !hUp.bIsFlame && !hUp.bIsBlaze)
            aHex.Add(hUp);
        if (!hDown.bIsNullHex && !hDown.bIsFlame && !hDown.bIsBlaze)
            aHex.Add(hDown);
        return aHex;
    }

    /// <summary>
    /// Builds the full movable list on every call, so inside loops it is cheaper to call
    /// getAdjacentMovableHex once and reuse the list.
    /// </summary>
    public bool bIsAdjacentMovableHex(Hex h)
    {
        return getAdjacentMovableHex().Contains(h);
    }
    /// <summary>
    /// A small unit (bIsSMC) is counted as one MMC, anything else as one SMC, for the stacking
    /// test. A hex is kept when bOverstacked returns false for these counts.
    /// </summary>
    public List<Hex> getAdjacentMovableNotOverstackedHex(Counter c)
    {
        int nSMC = 0;
        int nMMC = 0;

        if (c.bIsSMC)
        {
            nSMC = 0;
            nMMC = 1;
        }
        else
        {
            nSMC = 1;
            nMMC = 0;
        }

        List<Hex> aHex = getAdjacentMovableHex();

        List<Hex> aReturnHex = new List<Hex>();

        foreach (var item in aHex)
        {
            // Arguments are passed in the order fraction, MMC count, SMC count.
            if (!item.bOverstacked(c.Fraction,nMMC, nSMC))
            {
                aReturnHex.Add(item);
            }
        }
        return aReturnHex;
    }

    /// <summary>
    /// Random.Range with int arguments excludes its upper bound, so the index is 0 to 5. At the map
    /// edge the result may be NullHex.
    /// </summary>
    public Hex getRandomAdjacentHex()
    {
        int n = Random.Range(0, 6);
        return getHexByN(n);
    }
    /// <summary>
    /// Filters only null and Blocked, so NullHex entries stay in the list unless their terrain is
    /// Blocked.
    /// </summary>
    public List<Hex> getAdjacentHex()
    {
        List<Hex> aHex = new List<Hex>();

        for (int i = 0; i < 6; i++)
        {
            Hex h = getHexByN(i);
            if (h != null && h.terrainType != Types.TerrainType.Blocked)
            {
                aHex.Add(h);
            }            
        }
        return aHex;
    }
    /// <summary>
    /// Collects the hexes two steps away. This hex, its direct neighbours and repeats are left out,
    /// so a hex reached through two different neighbours appears once.
    /// </summary>
    public List<Hex> getAdjacentAdjacentHex()
    {
        List<Hex> aHexAdjacent = getAdjacentHex();
        List<Hex> aHexAdjacentAdjacent = new List<Hex>();

        foreach (Hex item in aHexAdjacent)
        {
            List<Hex> aHexIt = item.getAdjacentHex();
            foreach (Hex itemIt in aHexIt)
            {
                if (itemIt != this && !aHexAdjacentAdjacent.Contains(itemIt)&& !aHexAdjacent.Contains(itemIt))
                {
                    aHexAdjacentAdjacent.Add(itemIt);
                }
            }
        }
        return aHexAdjacentAdjacent;
    }
    /// <summary>
    /// Adds m_InnerDrawPoints entries to aP for an outline passing through this hex toward nextHex
    /// and returns the index to pass in on the next call. nLastPoint of -1 starts the outline and
    /// adds only the point facing nextHex.
    /// </summary>
    public int getInnerPoints(Hex nextHex, List<Vector3> aP, int nLastPoint)
    {
        int n = 0;

        int nIt = 0;
        if (nLastPoint == -1)
        {
            n = getNByHex(nextHex);
            nIt = n;
            aP.Add(m_InnerDrawPoints[nIt]);
            nLastPoint = nIt;
        }
        else
        {
            // On later calls the index is first moved back with two MinusSix steps and then
            // advanced with PlusSix, adding each point, until it reaches the side facing nextHex.
            // That last point is added after the loop.
            nLastPoint = MinusSix(nLastPoint);
            nLastPoint = MinusSix(nLastPoint);
            nIt = nLastPoint;
            n = getNByHex(nextHex);
            // If nextHex is not a neighbour, no point is added and the stepped-back index is
            // returned.
            if (n >= 0)
            {
                while (nIt != n)
                {
                    aP.Add(m_InnerDrawPoints[nIt]);
                    nIt = PlusSix(nIt);
                    nLastPoint = nIt;
                }
                aP.Add(m_InnerDrawPoints[nIt]);
            }
        }          
        return nLastPoint;
    }
    /// <summary>
    /// Tests only whether this hex lies inside the inclusive S and Z bounding box of a and b, and
    /// not whether it is on the line between them. For example, with a at (2,5) and b at (4,3), any
    /// hex with S from 2 to 4 and Z from 3 to 5 passes, and both end hexes pass.
    /// </summary>
    public bool bIsBetween(Hex a,Hex b)
    {
        int nMaxS = Math.Max(a.S, b.S);
        int nMaxZ = Math.Max(a.Z, b.Z);

        int nMinS = Math.Min(a.S, b.S);
        int nMinZ = Math.Min(a.Z, b.Z);

        if (S < nMinS || S > nMaxS)
            return false;

        if (Z < nMinZ)
            return false;
        if (Z > nMaxZ)
            return false;

        return true;
    }
    /// <summary>
    /// The target lies on a shortest path when its distances to both end points add up to the
    /// end-to-end distance. For example, if the ends are 4 apart and the target is 1 from one end
    /// and 3 from the other, the result is true. An end point itself also passes, since 0 + 4 = 4.
    /// </summary>
    bool hexBetween(int s1, int z1, int s2, int z2, int sTarget, int zTarget)
    {
        int nDist1_2 = myFunctions.Functions.hexDistance(s1, z1, s2, z2) ;
        if (nDist1_2 <= 1)  // If e.g. an end point is right next to a hex
            return false;

        // Check if hex of target point is exactly in the middle of the line defined by sPosition and sTarget 
        if (nDist1_2 == myFunctions.Functions.hexDistance(s1, z1, sTarget, zTarget) + myFunctions.Functions.hexDistance(s2, z2, sTarget, zTarget))
            return true;

        return false;
    }

    /// <summary>
    /// True only when this hex is strictly lower than h in the order Depression, Zero, Hill_1 to
    /// Hill_4. For example, Zero against Hill_2 gives true, and equal levels give false. An
    /// Undefined elevation on either hex gives false.
    /// </summary>
    public bool bIsLowerElevation(Hex h)
    {
        switch (h.Elevation)
        {
            case Types.ElevationType.Depression:
                return false;
               
            case Types.ElevationType.Zero:
                return this.Elevation == Types.ElevationType.Depression;
                
            case Types.ElevationType.Hill_1:
                return this.Elevation == Types.ElevationType.Depression || this.Elevation == Types.ElevationType.Zero;
                
            case Types.ElevationType.Hill_2:
                return this.Elevation == Types.ElevationType.Depression || this.Elevation == Types.ElevationType.Zero || this.Elevation == Types.ElevationType.Hill_1;
                
            case Types.ElevationType.Hill_3:
                return this.Elevation == Types.ElevationType.Depression || this.Elevation == Types.ElevationType.Zero || this.Elevation == Types.ElevationType.Hill_1 || this.Elevation == Types.ElevationType.Hill_2;
                
            case Types.ElevationType.Hill_4:
                return this.Elevation == Types.ElevationType.Depression || this.Elevation == Types.ElevationType.Zero || this.Elevation == Types.ElevationType.Hill_1 || this.Elevation == Types.ElevationType.Hill_2 || this.Elevation == Types.ElevationType.Hill_3;
        }
        return false;
    }
    /// <summary>
    /// Building terrain without an m_Building object is logged and gives false. Water terrain that
    /// carries an m_Building also counts as a building.
    /// </summary>
    public bool bIsBuilding
    {
        get
        {
            if (terrainType == Types.TerrainType.StoneBuilding || terrainType == Types.TerrainType.Bunker || terrainType == Types.TerrainType.WooddenBuilding)
            {
                if (m_Building == null)  
                {
                    Debug.Log("no Building " + sName); 
                    return false;
                }
            }

            if (terrainType == Types.TerrainType.StoneBuilding || terrainType == Types.TerrainType.Bunker || terrainType == Types.TerrainType.WooddenBuilding)
                return true;

            if (terrainType == Types.TerrainType.Water && m_Building != null)
                return true;

            return false;
        }
    }
    public bool bIsTankMovableTerrain
    {
        get
        {
            // Because && binds tighter than ||, the debris check applies only to ShellHole. The
            // listed open terrains count whether or not they have debris.
            return (terrainType == Types.TerrainType.Clear || terrainType == Types.TerrainType.Bridge || terrainType == Types.TerrainType.PlowedField || terrainType == Types.TerrainType.Cactus || terrainType == Types.TerrainType.Grain || terrainType == Types.TerrainType.Orchard || terrainType == Types.TerrainType.Beach || terrainType == Types.TerrainType.Hamada || terrainType == Types.TerrainType.Sangar)
                || terrainType == Types.TerrainType.ShellHole && !bIsDekoDebris;
        }
    }
    /// <summary>
    /// True when the building's root ID is one of a fixed set of IDs. Building is dereferenced
    /// directly, so it must exist.
    /// </summary>
    public bool bIsYellowRoof
    {
        get
        {
            int nRootID = Building.BuildingRootBuildingID;
            switch (nRootID)
            {
                case 42:  // Athies
                case 54:  // Privat
                case 55:  // NWEurope
                case 56:
                case 57:
                case 110:
                    return true;
            }
            return false;
        }
    }
    /// <summary>
    /// A hex without a building reports Clear.
    /// </summary>
    public Types.TerrainType BuildingRootTerrainType
    {
        get
        {
            if (m_Building != null)
            {
                return m_Building.buildingRoot.terrainType;
            }
            return Types.TerrainType.Clear;
        }
    }
    public bool bIsRowHouse
    {
        get
        {
            if (m_Building != null && m_Building.bIsRowHouse)
                return true;
            return false;
        }
    }
    /// <summary>
    /// A hill tile on a Depression hex does not count as a hill.
    /// </summary>
    public bool bIsHill
    {
        get
        {
            return m_Hill_Tile != null && Elevation != Types.ElevationType.Depression;
        }
    }
    public bool bIsDepression
    {
        get
        {
            return Elevation == Types.ElevationType.Depression;
        }
    }
    public bool bIsZero
    {
        get
        {
            return Elevation == Types.ElevationType.Zero;
        }
    }
    /// <summary>
    /// Slopes exist only when a hill tile is present and does not fill the whole hex.
    /// </summary>
    public bool bHasSlopes
    {
        get
        {
            if (m_Hill_Tile == null)
                return false;
            return !m_Hill_Tile.bFullHex;
        }
    }
    /// <summary>
    /// Raises the flat centre by the height of the elevation level. Zero adds nothing, Depression
    /// is half of Hill_2 below it, Undefined is a full Hill_2 height below, and Hill_4 is twice
    /// Hill_2. fObjectHeight stays 0 here, so it never changes the result.
    /// </summary>
    public Vector3 getCenter()
    {
        float fObjectHeight = 0;
        float fHeight = 0;
        switch (Elevation)
        {
            case Types.ElevationType.Undefined:
                fHeight = -4.87f;
                break;
            case Types.ElevationType.Depression:
                fHeight = -2.435f;
                break;
            case Types.ElevationType.Zero:
                fHeight += fObjectHeight;
                break;
            case Types.ElevationType.Hill_1:
                fHeight = fHillHeight + fObjectHeight;
                break;
            case Types.ElevationType.Hill_2:
                fHeight = 4.87f + fObjectHeight;
                break;
            case Types.ElevationType.Hill_3:
                fHeight = (fHillHeight * 3f) + fObjectHeight;
                break;
            case Types.ElevationType.Hill_4:
                fHeight = 9.74f + fObjectHeight;
                break;

        }
        Vector3 v = m_centerFlat;
        v.y += fHeight;
        return v;
    }
    /// <summary>
    /// Adds a height bonus on top of the ground height from getCenter's table. Buildings get a
    /// storey bonus plus 4.87. Woods, Birchs, Scrub and Orchard get three times fHillHeight.
    /// </summary>
    public Vector3 getCenterTop()
    {
        float fObjectHeight = 0;
        float fHeight = 0;
        float fHeightBonus = 0;
        if (bIsBuilding)
        {
            switch (BuildingElevation)
            {
                // For example, a Building_2 on Hill_1 ends at fHillHeight + 4.87 + 4.87. A
                // building with any other BuildingElevation gets only the flat 4.87.
                case Types.BuildingElevationType.Building_1:
                    fHeightBonus = fHillHeight;
                    break;
                case Types.BuildingElevationType.Building_2:
                    fHeightBonus = 4.87f;
                    break;
                case Types.BuildingElevationType.Building_3:
                    fHeightBonus = (fHillHeight * 3f);
                    break;
            }
            fHeightBonus += 4.87f;
        }
        else if (terrainType == Types.TerrainType.Woods || terrainType == Types.TerrainType.Birchs 
            || terrainType == Types.TerrainType.Scrub || terrainType == Types.TerrainType.Orchard)
            fHeightBonus =  (fHillHeight * 3f);
        switch (Elevation)
        {
            case Types.ElevationType.Undefined:
                fHeight = -4.87f;
                break;
            case Types.ElevationType.Depression:
                fHeight = -2.435f;
                break;
            case Types.ElevationType.Zero:
                fHeight += fObjectHeight;
                break;
            case Types.ElevationType.Hill_1:
                fHeight = fHillHeight + fObjectHeight;
                break;
            case Types.ElevationType.Hill_2:
                fHeight = 4.87f + fObjectHeight;
                break;
            case Types.ElevationType.Hill_3:
                fHeight = (fHillHeight * 3f) + fObjectHeight;
                break;
            case Types.ElevationType.Hill_4:
                fHeight = 9.74f;
                
                break;

        }
        Vector3 v = m_centerFlat;
        v.y += fHeight + fHeightBonus;
        return v;
    }
    /// <summary>
    /// Writes a line of the form "S;Z;terrain;NO;O;SO;elevation;variant;", with the enums written
    /// as integers. Only the NO, O and SO sides are included.
    /// </summary>
    public string sGetMapTerrainValues()
    {
        string sValue = string.Format("{0};{1};", S,Z);
        int n = (int)terrainType;
        int n0 = (int)NOhexSide;
        int n1 = (int)OhexSide;
        int n2 = (int)SOhexSide;
        // RowHouse sides are written as none, so they are not saved here.
        if (NOhexSide == Types.HexSideType.RowHouse)
            n0 = (int)Types.HexSideType.none;
        if (OhexSide == Types.HexSideType.RowHouse)
            n1 = (int)Types.HexSideType.none;
        if (SOhexSide == Types.HexSideType.RowHouse)
            n2 = (int)Types.HexSideType.none;

        int n3 = (int)Elevation;
        // When this is true, the last field holds the rail road variant and direction joined by a
        // dot and not the tile variant. A Bridge always writes its tile variant and rail road
        // variant joined by a dot.
        bool b = Hex_Tile != null && terrainType != Types.TerrainType.Grain && terrainType != Types.TerrainType.GraveYard
            && terrainType != Types.TerrainType.Sangar && terrainType != Types.TerrainType.Bridge
            && terrainType != Types.TerrainType.PlowedField && terrainType != Types.TerrainType.Marsh
            && terrainType != Types.TerrainType.ShallowWater && terrainType != Types.TerrainType.WaterObstacle;

        if (terrainType == Types.TerrainType.Bridge)
            sValue += n.ToString() + ";" + n0.ToString() + ";" + n1.ToString() + ";" + n2.ToString() + ";" + n3.ToString() + ";" + TileVariant.ToString() + "." + nRailRoadVariant.ToString() + ";";
        else
        {
            if(b)
                sValue += n.ToString() + ";" + n0.ToString() + ";" + n1.ToString() + ";" + n2.ToString() + ";" + n3.ToString() + ";" + nRailRoadVariant.ToString() + "." + nRailRoadDirection.ToString() + ";";
            else
                sValue += n.ToString() + ";" + n0.ToString() + ";" + n1.ToString() + ";" + n2.ToString() + ";" + n3.ToString() + ";" + TileVariant.ToString() + ";";
        }
        return sValue;
    }
    /// <summary>
    /// Reads terrain from words[3], the three sides from words[4] to words[6], elevation from
    /// words[7] and the variant from words[8], so the array needs at least nine entries.
    /// bIsRailRoad is set on every path.
    /// </summary>
    public Types.TerrainType SetMapTerrainValues(string[] words, out bool bIsRailRoad)
    {
        terrainType = myFunctions.Functions.StringToTerainType(words[3]);
        if (terrainType == Types.TerrainType.Water)
            DebugHexSide("Load Water " + sName);
        NOhexSide = myFunctions.Functions.StringToHexSideType(words[4]);
        OhexSide = myFunctions.Functions.StringToHexSideType(words[5]);
        SOhexSide = myFunctions.Functions.StringToHexSideType(words[6]);
        Elevation = (Types.ElevationType)myFunctions.Functions.StringToInt(words[7]);
       if(terrainType == Types.TerrainType.Bridge)
        {
            bIsRailRoad = false;
            // A Bridge variant may be plain or "tile.railroad". Either way, the Elevation just
            // read is then replaced by Depression.
            if (words[8].Contains("."))
            {
                string[] vWords = words[8].Split('.');
                TileVariant = myFunctions.Functions.StringToInt(vWords[0]);
                nRailRoadVariant = myFunctions.Functions.StringToInt(vWords[1]);
            }
            else
            {
                TileVariant = myFunctions.Functions.StringToInt(words[8]);
            }
            Elevation = Types.ElevationType.Depression;
        }
        else if (words[8].Contains("."))
        {
            bIsRailRoad = true;
            string[] vWords = words[8].Split('.');
            nRailRoadVariant = myFunctions.Functions.StringToInt(vWords[0]);
            nRailRoadDirection = myFunctions.Functions.StringToInt(vWords[1]);
        }
        else
        {
            bIsRailRoad = false;
            TileVariant = myFunctions.Functions.StringToInt(words[8]);
        }

        // An undefined terrain is logged and stored as Clear only after all the other fields have
        // been loaded.
        if (terrainType == Types.TerrainType.undefined)
        {
            DebugHexSide("TerrainType.undefined " + sName);
            terrainType = Types.TerrainType.Clear;
        }
        return terrainType;
    }
    /// <summary>
    /// Writes "S;Z;hill;roadFlat;roadHill;roadValley;", leaving a field empty when there is no tile
    /// for it, and returns true if at least one tile was written. For example, a hex with only a
    /// hill tile named H gives "S;Z;H;;;;" and true.
    /// </summary>
    public bool sGetMapTileValues_forSave(ref string sValue)
    {
        bool bReturn = false;
        sValue = string.Format("{0};{1};", S, Z);
        if (m_Hill_Tile != null)
        {
            sValue += m_Hill_Tile.sName;
            bReturn = true;
        }
        sValue += ";";

        if (m_Road_Tile_Flat != null)
        {
            sValue += m_Road_Tile_Flat.sName;
            bReturn = true;
        }
        sValue += ";";
        if (m_Road_Tile_Hill != null)
        {
            sValue += m_Road_Tile_Hill.sName;
            bReturn = true;
        }
        sValue += ";";
        if (m_Road_Tile_Valley != null)
        {
            sValue += m_Road_Tile_Valley.sName;
            bReturn = true;
        }
        sValue += ";";
        return bReturn;
    }

    /// <summary>
    /// Builds a new list on every access from the Bocage objects on the NO, O and SO sides only.
    /// Wall and Hedge objects on those sides add nothing.
    /// </summary>
    public List<Tree> aBocageTrees
    {
        get
        {
            List<Tree> aTrees = new List<Tree>();
            if (NO_WallHedge != null)
            {
                if (NO_WallHedge.HexSideType == Types.HexSideType.Bocage)
                {
                    foreach (Tree item in NO_WallHedge.aBocageTrees)
                    {
                        aTrees.Add(item);
                    }
                }
            }
            if (O_WallHedge != null)
            {
                if (O_WallHedge.HexSideType == Types.HexSideType.Bocage)
                {
                    foreach (Tree item in O_WallHedge.aBocageTrees)
                    {
                        aTrees.Add(item);
                    }
                }
            }
            if (SO_WallHedge != null)
            {
                if (SO_WallHedge.HexSideType == Types.HexSideType.Bocage)
                {
                    foreach (Tree item in SO_WallHedge.aBocageTrees)
                    {
                        aTrees.Add(item);
                    }
                }
            }
            return aTrees;
        }
    }
    /// <summary>
    /// Follows hDown once per story level to reach the ground hex, so level 2 needs both lower
    /// links set. Any other story level returns null.
    /// </summary>
    public Hex GroundHex()
    {
        if (m_StoryLevel == 0)
            return this;
        else if (m_StoryLevel == 1)
            return hDown;
        else if (m_StoryLevel == 2)
            return hDown.hDown;

        return null;
    }
}
