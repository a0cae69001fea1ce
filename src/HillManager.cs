/*
 * Chooses and spawns hex tile prefabs for raised, sunken and trench terrain. Each hex's six sides,
 * in the order NW, NO, O, SO, SW, W, are reduced to six booleans, and the first prefab in an
 * Inspector-filled list whose h_NW to h_W flags equal them is chosen. Lookups that take a Hex
 * derive the flags from neighbour elevation, terrain and side types, and log the pattern when
 * nothing matches. Lookups that take a string read the same flags from a six-character '0'/'1'
 * pattern in the format AddBool writes. setHillTile and setTrenchTile take such a pattern, pick a
 * list by the hex's elevation, instantiate the match and parent it under a MapLoader folder. The
 * private mainTest methods feed random patterns into the string lookups and log the ones no prefab
 * covers.
 */
using System.Collections.Generic;
using UnityEngine;
using Types;

/// <summary>
/// Holds eleven prefab lists (five hill, six trench) that are filled in the Unity Inspector and
/// only ever read here. List order alone decides which prefab wins when two entries carry the same
/// six flags, because every lookup returns its first match.
/// </summary>
public class HillManager : MonoBehaviour
{
    /// <summary>
    /// Searched for Hill_1 hexes by both GetHill_Level_1_Prefab overloads. In the Hex overload a
    /// slot is set when the neighbour across that side is Hill_1 or Hill_2, or when the side is a
    /// cliff.
    /// </summary>
    [Header("Level 1 Hill")]
    public List<Hill_Tile> aHillLevel_1_Prefabs = new List<Hill_Tile>();

    /// <summary>
    /// Searched for Hill_2 hexes. A neighbour at Hill_2 or Hill_3, or a cliff side, sets the slot;
    /// a Hill_1 neighbour leaves it clear.
    /// </summary>
    [Header("Level 2 Hill")]
    public List<Hill_Tile> aHillLevel_2_Prefabs = new List<Hill_Tile>();

    /// <summary>
    /// Searched for Hill_3 hexes. A neighbour at Hill_3 or Hill_4, or a cliff side, sets the slot.
    /// </summary>
    [Header("Level 3 Hill")]
    public List<Hill_Tile> aHillLevel_3_Prefabs = new List<Hill_Tile>();

    /// <summary>
    /// Searched for Hill_4 hexes. Only a Hill_4 neighbour or a cliff side sets a slot, because no
    /// higher level is tested.
    /// </summary>
    [Header("Level 4 Hill")]
    public List<Hill_Tile> aHillLevel_4_Prefabs = new List<Hill_Tile>();

    /// <summary>
    /// Searched for Depression hexes. A slot is set when the neighbour is also a Depression or the
    /// side is a cliff.
    /// </summary>
    [Header("Level 0 Valley")]
    public List<Hill_Tile> aHillLevel_0_Prefabs = new List<Hill_Tile>();

    /// <summary>
    /// Trench prefabs for hexes at ElevationType.Zero. A slot means that side joins a trench, a
    /// bunker entrance or a building, unless a row-house side clears it.
    /// </summary>
    [Header("Trench Flat")]
    public List<Trench_Tile> aTrench_Flat_Tiles = new List<Trench_Tile>();

    /// <summary>
    /// Trench prefabs for Hill_1 hexes. The next three lists carry the same header text, so the
    /// field name is what tells the levels apart in the Inspector.
    /// </summary>
    [Header("Trench Hill")]
    public List<Trench_Tile> aTrench_Hill_1_Tiles = new List<Trench_Tile>();

    /// <summary>
    /// Trench prefabs for Hill_2 hexes, chosen by the same connection flags as the flat list.
    /// </summary>
    [Header("Trench Hill")]
    public List<Trench_Tile> aTrench_Hill_2_Tiles = new List<Trench_Tile>();

    /// <summary>
    /// Trench prefabs for Hill_3 hexes.
    /// </summary>
    [Header("Trench Hill")]
    public List<Trench_Tile> aTrench_Hill_3_Tiles = new List<Trench_Tile>();

    /// <summary>
    /// Trench prefabs for Hill_4 hexes.
    /// </summary>
    [Header("Trench Hill")]
    public List<Trench_Tile> aTrench_Hill_4_Tiles = new List<Trench_Tile>();

    /// <summary>
    /// Trench prefabs for Depression hexes. In the Hex lookup only trench neighbours and row-house
    /// sides affect these flags; bunker entrances and buildings do not.
    /// </summary>
    [Header("Trench Valley")]
    public List<Trench_Tile> aTrench_Valley_Tiles = new List<Trench_Tile>();


    // Start is called before the first frame update
    void Start()
    {
    }

   /*
    *  GetHillPrefab
    *  ===============================================================================================
    */

    public Hill_Tile GetHill_Level_0_Prefab(Hex h)
    {

        // Matches a Depression hex against aHillLevel_0_Prefabs. A side counts when its neighbour
        // is also a Depression or the side is a cliff, so a cliff behaves like continuing low
        // ground. All six neighbour references h.hNW to h.hW are dereferenced, so every one must
        // be set before the call. There is no all-sides shortcut here, so a fully enclosed hex
        // needs a "111111" entry in the list.
        bool bNW = false;
        bool bNO = false;
        bool bO = false;
        bool bSO = false;
        bool bSW = false;
        bool bW = false;

        // Each flag pairs one neighbour with the side type facing it. For example, a Depression
        // neighbour to the NW gives bNW true, and so does a Hill_3 neighbour there if NWhexSide is
        // Cliff.
        bNW = h.hNW.Elevation == ElevationType.Depression || h.NWhexSide == HexSideType.Cliff;
        bNO = h.hNO.Elevation == ElevationType.Depression || h.NOhexSide == HexSideType.Cliff;
        bO  = h.hO.Elevation  == ElevationType.Depression || h.OhexSide  == HexSideType.Cliff;
        bSO = h.hSO.Elevation == ElevationType.Depression || h.SOhexSide == HexSideType.Cliff;
        bSW = h.hSW.Elevation == ElevationType.Depression || h.SWhexSide == HexSideType.Cliff;
        bW  = h.hW.Elevation  == ElevationType.Depression || h.WhexSide  == HexSideType.Cliff;

        // Linear scan in list order. The first prefab whose six flags all equal the computed ones
        // is returned, so an identical entry later in the list is never reached.
        foreach(Hill_Tile h_tile in aHillLevel_0_Prefabs)
        {
           if(  h_tile.h_NW == bNW &&
                h_tile.h_NO == bNO &&
                h_tile.h_O == bO &&
                h_tile.h_SO == bSO &&
                h_tile.h_SW == bSW &&
                h_tile.h_W == bW  )
            {
                return h_tile;
            }
        }

        // On a miss the flags are written in the same NW-to-W order that getBool reads. For
        // example, NW and W set gives "100001", so the logged text can be passed straight to the
        // string overload to check a fix in the list.
        string s = "";
        s = AddBool(s, bNW);
        s = AddBool(s, bNO);
        s = AddBool(s, bO);
        s = AddBool(s, bSO);
        s = AddBool(s, bSW);
        s = AddBool(s, bW);

        Debug.LogError("Depression Prefab not found: " + s);

        // Callers get null after the error is logged and have to cope with it themselves.
        return null;

    }

    /// <summary>
    /// Matches a Hill_1 hex. A neighbour at Hill_1 or Hill_2, or a cliff side, counts as joined.
    /// When all six sides count, the hex is enclosed and the MapLoader's level 1 fog prefab is
    /// returned without looking at aHillLevel_1_Prefabs.
    /// </summary>
    public Hill_Tile GetHill_Level_1_Prefab(Hex h, MapLoader mapLoader)
    {

        // This condition is the same as all six flags computed below being true, that is the
        // pattern "111111". Because it is checked first, that pattern never reaches the list
        // search in this overload.
        if((h.hNW.Elevation == ElevationType.Hill_1 || h.hNW.Elevation == ElevationType.Hill_2 || h.NWhexSide == HexSideType.Cliff) &&
            (h.hNO.Elevation == ElevationType.Hill_1 || h.hNO.Elevation == ElevationType.Hill_2 || h.NOhexSide == HexSideType.Cliff) &&
            (h.hO.Elevation == ElevationType.Hill_1 || h.hO.Elevation == ElevationType.Hill_2 || h.OhexSide == HexSideType.Cliff) &&
            (h.hSO.Elevation == ElevationType.Hill_1 || h.hSO.Elevation == ElevationType.Hill_2 || h.SOhexSide == HexSideType.Cliff) &&
            (h.hSW.Elevation == ElevationType.Hill_1 || h.hSW.Elevation == ElevationType.Hill_2 || h.SWhexSide == HexSideType.Cliff) &&
            (h.hW.Elevation == ElevationType.Hill_1 || h.hW.Elevation == ElevationType.Hill_2 || h.WhexSide == HexSideType.Cliff) )
        {
            return mapLoader.Hex_Tile_Level_1_FogPrefab;
        }

        bool bNW = false;
        bool bNO = false;
        bool bO = false;
        bool bSO = false;
        bool bSW = false;
        bool bW = false;

        // Example: a Hill_2 neighbour to the NW, a Zero neighbour behind a cliff to the NO, and
        // Zero neighbours with ordinary sides elsewhere give true, true, false, false, false,
        // false, which is "110000".
        bNW = h.hNW.Elevation == ElevationType.Hill_1 || h.hNW.Elevation == ElevationType.Hill_2 || h.NWhexSide == HexSideType.Cliff;
        bNO = h.hNO.Elevation == ElevationType.Hill_1 || h.hNO.Elevation == ElevationType.Hill_2 || h.NOhexSide == HexSideType.Cliff;
        bO  = h.hO.Elevation  == ElevationType.Hill_1 || h.hO.Elevation  == ElevationType.Hill_2 || h.OhexSide  == HexSideType.Cliff;
        bSO = h.hSO.Elevation == ElevationType.Hill_1 || h.hSO.Elevation == ElevationType.Hill_2 || h.SOhexSide == HexSideType.Cliff;
        bSW = h.hSW.Elevation == ElevationType.Hill_1 || h.hSW.Elevation == ElevationType.Hill_2 || h.SWhexSide == HexSideType.Cliff;
        bW  = h.hW.Elevation  == ElevationType.Hill_1 || h.hW.Elevation  == ElevationType.Hill_2 || h.WhexSide  == HexSideType.Cliff;

        // Returns the first prefab whose flags all match; list order settles duplicates.
        foreach(Hill_Tile h_tile in aHillLevel_1_Prefabs)
        {
           if(  h_tile.h_NW == bNW &&
                h_tile.h_NO == bNO &&
                h_tile.h_O == bO &&
                h_tile.h_SO == bSO &&
                h_tile.h_SW == bSW &&
                h_tile.h_W == bW  )
            {
                return h_tile;
            }
        }

        // Builds the unmatched pattern for the log in NW, NO, O, SO, SW, W order, one '1' or '0'
        // per side.
        string s = "";
        s = AddBool(s, bNW);
        s = AddBool(s, bNO);
        s = AddBool(s, bO);
        s = AddBool(s, bSO);
        s = AddBool(s, bSW);
        s = AddBool(s, bW);

        Debug.LogError("hill Prefab not found: " + s);

        return null;
    }

    /*
     * Prefab Level 2 Hill
     */

    public Hill_Tile GetHill_Level_2_Prefab(Hex h, MapLoader mapLoader)
    {

        // Matches a Hill_2 hex. A side counts when its neighbour is Hill_2 or Hill_3 or the side
        // is a cliff, so a Hill_1 neighbour leaves the slot false. If all six count, the
        // MapLoader's level 2 fog prefab is returned before the list is searched.
        if((h.hNW.Elevation == ElevationType.Hill_2 || h.hNW.Elevation == ElevationType.Hill_3 || h.NWhexSide == HexSideType.Cliff) &&
            (h.hNO.Elevation == ElevationType.Hill_2 || h.hNO.Elevation == ElevationType.Hill_3 || h.NOhexSide == HexSideType.Cliff) &&
            (h.hO.Elevation == ElevationType.Hill_2 || h.hO.Elevation == ElevationType.Hill_3 || h.OhexSide == HexSideType.Cliff) &&
            (h.hSO.Elevation == ElevationType.Hill_2 || h.hSO.Elevation == ElevationType.Hill_3 || h.SOhexSide == HexSideType.Cliff) &&
            (h.hSW.Elevation == ElevationType.Hill_2 || h.hSW.Elevation == ElevationType.Hill_3 || h.SWhexSide == HexSideType.Cliff) &&
            (h.hW.Elevation == ElevationType.Hill_2 || h.hW.Elevation == ElevationType.Hill_3 || h.WhexSide == HexSideType.Cliff) )
        {
            return mapLoader.Hex_Tile_Level_2_FogPrefab;
        }

        bool bNW = false;
        bool bNO = false;
        bool bO = false;
        bool bSO = false;
        bool bSW = false;
        bool bW = false;

        // Applies the shortcut's test one side at a time; reaching this point means at least one
        // flag comes out false.
        bNW = h.hNW.Elevation == ElevationType.Hill_2 || h.hNW.Elevation == ElevationType.Hill_3 || h.NWhexSide == HexSideType.Cliff;
        bNO = h.hNO.Elevation == ElevationType.Hill_2 || h.hNO.Elevation == ElevationType.Hill_3 || h.NOhexSide == HexSideType.Cliff;
        bO =  h.hO.Elevation  == ElevationType.Hill_2 || h.hO.Elevation  == ElevationType.Hill_3 || h.OhexSide  == HexSideType.Cliff;
        bSO = h.hSO.Elevation == ElevationType.Hill_2 || h.hSO.Elevation == ElevationType.Hill_3 || h.SOhexSide == HexSideType.Cliff;
        bSW = h.hSW.Elevation == ElevationType.Hill_2 || h.hSW.Elevation == ElevationType.Hill_3 || h.SWhexSide == HexSideType.Cliff;
        bW =  h.hW.Elevation  == ElevationType.Hill_2 || h.hW.Elevation  == ElevationType.Hill_3 || h.WhexSide  == HexSideType.Cliff;

        // First match in list order wins.
        foreach(Hill_Tile h_tile in aHillLevel_2_Prefabs)
        {
           if(  h_tile.h_NW == bNW &&
                h_tile.h_NO == bNO &&
                h_tile.h_O == bO &&
                h_tile.h_SO == bSO &&
                h_tile.h_SW == bSW &&
                h_tile.h_W == bW  )
            {
                return h_tile;
            }
        }

        // Logs the unmatched pattern in the format the string overload accepts.
        string s = "";
        s = AddBool(s, bNW);
        s = AddBool(s, bNO);
        s = AddBool(s, bO);
        s = AddBool(s, bSO);
        s = AddBool(s, bSW);
        s = AddBool(s, bW);

        Debug.LogError("hill Prefab not found: " + s);

        return null;
    }


    /*
     * Prefab Level 3 Hill
     */

    public Hill_Tile GetHill_Level_3_Prefab(Hex h)
    {

        // Matches a Hill_3 hex. A side counts when its neighbour is Hill_3 or Hill_4 or the side
        // is a cliff. Unlike levels 1 and 2 there is no fog shortcut, so an enclosed hex is
        // searched for in aHillLevel_3_Prefabs like any other pattern. If the list has no "111111"
        // entry, that search logs an error.
        bool bNW = false;
        bool bNO = false;
        bool bO = false;
        bool bSO = false;
        bool bSW = false;
        bool bW = false;

        // Example: Hill_4 neighbours to the SO and SW, with every other neighbour lower and no
        // cliffs, give "000110".
        bNW = h.hNW.Elevation == ElevationType.Hill_3 || h.hNW.Elevation == ElevationType.Hill_4 || h.NWhexSide == HexSideType.Cliff;
        bNO = h.hNO.Elevation == ElevationType.Hill_3 || h.hNO.Elevation == ElevationType.Hill_4 || h.NOhexSide == HexSideType.Cliff;
        bO =  h.hO.Elevation  == ElevationType.Hill_3 || h.hO.Elevation  == ElevationType.Hill_4 || h.OhexSide  == HexSideType.Cliff;
        bSO = h.hSO.Elevation == ElevationType.Hill_3 || h.hSO.Elevation == ElevationType.Hill_4 || h.SOhexSide == HexSideType.Cliff;
        bSW = h.hSW.Elevation == ElevationType.Hill_3 || h.hSW.Elevation == ElevationType.Hill_4 || h.SWhexSide == HexSideType.Cliff;
        bW  = h.hW.Elevation  == ElevationType.Hill_3 || h.hW.Elevation  == ElevationType.Hill_4 || h.WhexSide  == HexSideType.Cliff;

        // First matching prefab in list order is returned.
        foreach(Hill_Tile h_tile in aHillLevel_3_Prefabs)
        {
           if(  h_tile.h_NW == bNW &&
                h_tile.h_NO == bNO &&
                h_tile.h_O == bO &&
                h_tile.h_SO == bSO &&
                h_tile.h_SW == bSW &&
                h_tile.h_W == bW  )
            {
                return h_tile;
            }
        }

        // Unmatched pattern is logged, then null is returned.
        string s = "";
        s = AddBool(s, bNW);
        s = AddBool(s, bNO);
        s = AddBool(s, bO);
        s = AddBool(s, bSO);
        s = AddBool(s, bSW);
        s = AddBool(s, bW);

        Debug.LogError("hill Prefab not found: " + s);

        return null;
    }


    /*
     * Prefab Level 4 Hill
     */

    public Hill_Tile GetHill_Level_4_Prefab(Hex h)
    {

        // Matches a Hill_4 hex. Only a Hill_4 neighbour or a cliff side counts, since nothing
        // above Hill_4 is tested. As at level 3, an enclosed hex is looked up in the list rather
        // than short-circuited to a fog prefab.
        bool bNW = false;
        bool bNO = false;
        bool bO = false;
        bool bSO = false;
        bool bSW = false;
        bool bW = false;

        // Example: a Hill_3 neighbour to the NW counts only if NWhexSide is Cliff; otherwise bNW
        // stays false.
        bNW = h.hNW.Elevation == ElevationType.Hill_4 || h.NWhexSide == HexSideType.Cliff;
        bNO = h.hNO.Elevation == ElevationType.Hill_4 || h.NOhexSide == HexSideType.Cliff;
        bO =  h.hO.Elevation  == ElevationType.Hill_4 || h.OhexSide  == HexSideType.Cliff;
        bSO = h.hSO.Elevation == ElevationType.Hill_4 || h.SOhexSide == HexSideType.Cliff;
        bSW = h.hSW.Elevation == ElevationType.Hill_4 || h.SWhexSide == HexSideType.Cliff;
        bW =  h.hW.Elevation  == ElevationType.Hill_4 || h.WhexSide  == HexSideType.Cliff;

        // First match in list order wins.
        foreach(Hill_Tile h_tile in aHillLevel_4_Prefabs)
        {
           if(  h_tile.h_NW == bNW &&
                h_tile.h_NO == bNO &&
                h_tile.h_O == bO &&
                h_tile.h_SO == bSO &&
                h_tile.h_SW == bSW &&
                h_tile.h_W == bW  )
            {
                return h_tile;
            }
        }

        // Logs the unmatched pattern before returning null.
        string s = "";
        s = AddBool(s, bNW);
        s = AddBool(s, bNO);
        s = AddBool(s, bO);
        s = AddBool(s, bSO);
        s = AddBool(s, bSW);
        s = AddBool(s, bW);

        Debug.LogError("hill Prefab not found: " + s);

        return null;
    }


    /// <summary>
    /// Looks up a level 1 prefab from a pattern string instead of a hex. Characters 0 to 5 stand
    /// for NW, NO, O, SO, SW and W; '1' means set and any other character means clear. The string
    /// needs at least six characters, and anything after the sixth is ignored. A miss returns null
    /// silently, and this overload applies no fog shortcut; setHillTile handles "111111" itself
    /// before calling it.
    /// </summary>
    public Hill_Tile GetHill_Level_1_Prefab(string sH)
    {

        // Example: "101000" sets bNW and bO and leaves the other four false.
        bool bNW = getBool(sH, 0);
        bool bNO = getBool(sH, 1);
        bool bO  = getBool(sH, 2);
        bool bSO = getBool(sH, 3);
        bool bSW = getBool(sH, 4);
        bool bW  = getBool(sH, 5);

        // Same first-match scan as the Hex overload, over the same list.
        foreach(Hill_Tile h_tile in aHillLevel_1_Prefabs)
        {
           if(  h_tile.h_NW == bNW &&
                h_tile.h_NO == bNO &&
                h_tile.h_O == bO &&
                h_tile.h_SO == bSO &&
                h_tile.h_SW == bSW &&
                h_tile.h_W == bW  )
            {
                return h_tile;
            }
        }

        // Nothing is logged here, unlike the Hex overload.
        return null;
    }


    /// <summary>
    /// Draws 999,999 random patterns (i runs from 1 up to 1,000,000 exclusive) and records each
    /// distinct one that GetHill_Level_1_Prefab(string) cannot match. Only 64 six-bit patterns
    /// exist, so the recorded list never grows past 64 entries, and the log shows which ones the
    /// level 1 list lacks.
    /// </summary>
    private void mainTest_Level_1()
    {
        string sH = "";

        List<string> aPrefabNotAvailable = new List<string>();

        for (int i = 1; i < 1000000; i++)
        {
            // Each draw is six random '0'/'1' characters in NW-to-W order.
            sH = getRandomHill();

            if(GetHill_Level_1_Prefab(sH) == null)
            {
                // The Contains check keeps each missing pattern in the list only once, however
                // often it is drawn.
                if(!aPrefabNotAvailable.Contains(sH))
                {
                    aPrefabNotAvailable.Add(sH);
                }

            }

        }

        // Joins the missing patterns one per line between "Test > " and " <". Nothing between the
        // markers means every pattern that was drawn found a prefab.
        string test = "Test > ";
        foreach (string s in aPrefabNotAvailable)
        {
            test += s + "\n";
        }

        Debug.Log(test + " <");
    }


    /// <summary>
    /// String-pattern lookup over aHillLevel_2_Prefabs, with the same index order and six-character
    /// minimum as the level 1 version. It returns null on a miss without logging.
    /// </summary>
    public Hill_Tile GetHill_Level_2_Prefab(string sH)
    {

        // Index 0 is NW and index 5 is W, matching the order AddBool writes.
        bool bNW = getBool(sH, 0);
        bool bNO = getBool(sH, 1);
        bool bO  = getBool(sH, 2);
        bool bSO = getBool(sH, 3);
        bool bSW = getBool(sH, 4);
        bool bW =  getBool(sH, 5);

        // First match in list order wins.
        foreach(Hill_Tile h_tile in aHillLevel_2_Prefabs)
        {
           if(  h_tile.h_NW == bNW &&
                h_tile.h_NO == bNO &&
                h_tile.h_O == bO &&
                h_tile.h_SO == bSO &&
                h_tile.h_SW == bSW &&
                h_tile.h_W == bW  )
            {
                return h_tile;
            }
        }

        return null;
    }


    /// <summary>
    /// Same coverage check as mainTest_Level_1 for the level 2 list, but with 99,999 draws (i from
    /// 1 to below 100,000).
    /// </summary>
    private void mainTest_Level_2()
    {
        string sH = "";

        List<string> aPrefabNotAvailable = new List<string>();

        for (int i = 1; i < 100000; i++)
        {
            sH = getRandomHill();

            // A null result marks a pattern the level 2 list has no prefab for.
            if(GetHill_Level_2_Prefab(sH) == null)
            {
                if(!aPrefabNotAvailable.Contains(sH))
                {
                    aPrefabNotAvailable.Add(sH);
                }

            }

        }

        // Logs the distinct missing patterns, one per line.
        string test = "Test > ";
        foreach (string s in aPrefabNotAvailable)
        {
            test += s + "\n";
        }

        Debug.Log(test + " <");
    }


    /// <summary>
    /// String-pattern lookup over aHillLevel_3_Prefabs; it returns null silently on a miss, and
    /// setHillTile then places nothing.
    /// </summary>
    public Hill_Tile GetHill_Level_3_Prefab(string sH)
    {

        // Each character is read by getBool, so only '1' sets a flag.
        bool bNW = getBool(sH, 0);
        bool bNO = getBool(sH, 1);
        bool bO =  getBool(sH, 2);
        bool bSO = getBool(sH, 3);
        bool bSW = getBool(sH, 4);
        bool bW =  getBool(sH, 5);

        // First match in list order wins.
        foreach(Hill_Tile h_tile in aHillLevel_3_Prefabs)
        {
           if(  h_tile.h_NW == bNW &&
                h_tile.h_NO == bNO &&
                h_tile.h_O == bO &&
                h_tile.h_SO == bSO &&
                h_tile.h_SW == bSW &&
                h_tile.h_W == bW  )
            {
                return h_tile;
            }
        }

        return null;
    }


    /// <summary>
    /// Coverage check for the level 3 list: 99,999 random patterns, with distinct misses logged.
    /// </summary>
    private void mainTest_Level_3()
    {
        string sH = "";

        List<string> aPrefabNotAvailable = new List<string>();

        for (int i = 1; i < 100000; i++)
        {
            sH = getRandomHill();

            // The string overload is used here, so neighbour elevation plays no part; only the
            // drawn bits matter.
            if(GetHill_Level_3_Prefab(sH) == null)
            {
                if(!aPrefabNotAvailable.Contains(sH))
                {
                    aPrefabNotAvailable.Add(sH);
                }

            }

        }

        // Missing patterns are joined one per line for a single log call.
        string test = "Test > ";
        foreach (string s in aPrefabNotAvailable)
        {
            test += s + "\n";
        }

        Debug.Log(test + " <");
    }

    /// <summary>
    /// String-pattern lookup over aHillLevel_4_Prefabs; it returns null on a miss without logging.
    /// </summary>
    public Hill_Tile GetHill_Level_4_Prefab(string sH)
    {

        // Reads the six flags in NW, NO, O, SO, SW, W order.
        bool bNW = getBool(sH, 0);
        bool bNO = getBool(sH, 1);
        bool bO  = getBool(sH, 2);
        bool bSO = getBool(sH, 3);
        bool bSW = getBool(sH, 4);
        bool bW  = getBool(sH, 5);

        // First match in list order wins.
        foreach(Hill_Tile h_tile in aHillLevel_4_Prefabs)
        {
           if(  h_tile.h_NW == bNW &&
                h_tile.h_NO == bNO &&
                h_tile.h_O == bO &&
                h_tile.h_SO == bSO &&
                h_tile.h_SW == bSW &&
                h_tile.h_W == bW  )
            {
                return h_tile;
            }
        }

        return null;
    }


    /// <summary>
    /// Coverage check for the level 4 list: 99,999 random patterns, with distinct misses logged.
    /// </summary>
    private void mainTest_Level_4()
    {
        string sH = "";

        List<string> aPrefabNotAvailable = new List<string>();

        for (int i = 1; i < 100000; i++)
        {
            sH = getRandomHill();

            // A null result records the pattern once in the list below.
            if(GetHill_Level_4_Prefab(sH) == null)
            {
                if(!aPrefabNotAvailable.Contains(sH))
                {
                    aPrefabNotAvailable.Add(sH);
                }

            }

        }

        // One log line lists every distinct missing pattern.
        string test = "Test > ";
        foreach (string s in aPrefabNotAvailable)
        {
            test += s + "\n";
        }

        Debug.Log(test + " <");
    }

    /// <summary>
    /// String-pattern lookup over aHillLevel_0_Prefabs, used by setHillTile for Depression hexes.
    /// It returns null on a miss without logging.
    /// </summary>
    public Hill_Tile GetHill_Level_0_Prefab(string sH)
    {

        // Flags are read from indices 0 to 5, so a string shorter than six characters throws
        // before the scan starts.
        bool bNW = getBool(sH, 0);
        bool bNO = getBool(sH, 1);
        bool bO  = getBool(sH, 2);
        bool bSO = getBool(sH, 3);
        bool bSW = getBool(sH, 4);
        bool bW  = getBool(sH, 5);

        // First match in list order wins.
        foreach(Hill_Tile h_tile in aHillLevel_0_Prefabs)
        {
           if(  h_tile.h_NW == bNW &&
                h_tile.h_NO == bNO &&
                h_tile.h_O == bO &&
                h_tile.h_SO == bSO &&
                h_tile.h_SW == bSW &&
                h_tile.h_W == bW  )
            {
                return h_tile;
            }
        }

        return null;
    }


    /// <summary>
    /// Coverage check for the Depression list: 99,999 random patterns, with distinct misses logged.
    /// </summary>
    private void mainTest_Level_0()
    {
        string sH = "";

        List<string> aPrefabNotAvailable = new List<string>();

        for (int i = 1; i < 100000; i++)
        {
            sH = getRandomHill();

            // A null result marks a pattern with no Depression prefab.
            if(GetHill_Level_0_Prefab(sH) == null)
            {
                if(!aPrefabNotAvailable.Contains(sH))
                {
                    aPrefabNotAvailable.Add(sH);
                }

            }

        }

        // Distinct misses are joined one per line for the log.
        string test = "Test > ";
        foreach (string s in aPrefabNotAvailable)
        {
            test += s + "\n";
        }

        Debug.Log(test + " <");
    }


    /// <summary>
    /// Appends '1' for true or '0' for false and returns the longer string. Six calls in NW-to-W
    /// order produce the pattern format that getBool and the string lookups read.
    /// </summary>
    private string AddBool(string s, bool b)
    {
        if(b)
        {
            s += "1";
        }
        else
        {
            s += "0";
        }
        return s;
    }


    /// <summary>
    /// Returns true only for the character '1' at index n; '0' or any other character gives false.
    /// An index at or past the string's length throws IndexOutOfRangeException, so callers need
    /// strings of at least n+1 characters.
    /// </summary>
    private bool getBool(string s, int n)
    {

        if(s[n] == '1')
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds a six-character pattern from six calls to myFunctions.Functions.getRandomBool, one
    /// per side in NW-to-W order, for the coverage checks.
    /// </summary>
    private string getRandomHill()
    {

        string s = "";
        
        // Exactly six iterations, matching the six sides the lookups read.
        for(int i = 0; i < 6; i++)
        {
            s = AddBool(s, myFunctions.Functions.getRandomBool());
        }

        return s;
    }

    /*
    *  Hill Manager
    *  ============================================
    */

    public void setHillTile(Hex h, string s, MapLoader mapLoader)
    {
        // Places the hill tile for h from pattern s, choosing the prefab by h.Elevation. An empty
        // pattern returns at once. An elevation with no case, or any pattern lookup that misses,
        // leaves hAdd null, so nothing is instantiated and nothing is logged here.
        if(s == "")
        {
            return;
        }

        Hill_Tile hAdd = null;

        // Set when a full tile is placed outside map or scenario editing, or when a non-trench
        // Zero hex gets Hex_TilePrefab. It sends the tile to HexFolder and makes Init receive
        // true.
        bool bWater_placeAlways = false;

        switch(h.Elevation)
        {

            case ElevationType.Depression:
                // Depression patterns go straight to the list lookup, with no all-sides special
                // case.
                hAdd = GetHill_Level_0_Prefab(s);
            break;

            case ElevationType.Hill_1:

                // An all-sides pattern bypasses the list. Outside map or scenario editing a trench
                // hex gets the fog prefab; otherwise the plain level 1 prefab is used.
                if(s == "111111")
                {
                    if(!mapLoader.bIsMapOrScenarioEdit && h.terrainType == TerrainType.Trench)
                    {
                        hAdd = mapLoader.Hex_Tile_Level_1_FogPrefab;
                    }
                    else
                    {
                        if(!mapLoader.bIsMapOrScenarioEdit)
                        {
                            // Only outside edit mode does the full tile take the HexFolder path
                            // with Init(..., true); in edit mode it falls through to
                            // HexTileFolder.
                            bWater_placeAlways = true;
                        }
                        hAdd = mapLoader.Hex_Tile_Level_1_Prefab;
                    }

                }
                else
                {
                    // Any other pattern is matched against aHillLevel_1_Prefabs, and a miss there
                    // places no tile.
                    hAdd = GetHill_Level_1_Prefab(s);
                }

            break;

            case ElevationType.Hill_2:

                // Same all-sides handling as Hill_1, using the level 2 fog and plain prefabs from
                // the MapLoader.
                if(s == "111111")
                {
                    if(!mapLoader.bIsMapOrScenarioEdit && h.terrainType == TerrainType.Trench)
                    {
                        hAdd = mapLoader.Hex_Tile_Level_2_FogPrefab;
                    }
                    else
                    {
                        if(!mapLoader.bIsMapOrScenarioEdit)
                        {
                            // As for Hill_1, the HexFolder route applies only outside map or
                            // scenario editing.
                            bWater_placeAlways = true;
                        }
                        hAdd = mapLoader.Hex_Tile_Level_2_Prefab;
                    }

                }
                else
                {
                    // Partial level 2 patterns use the list lookup and place nothing on a miss.
                    hAdd = GetHill_Level_2_Prefab(s);
                }

            break;

            case ElevationType.Hill_3:
                // Hill_3 and Hill_4 have no all-sides special case, so "111111" must exist in
                // their lists to place a tile.
                hAdd = GetHill_Level_3_Prefab(s);
            break;

            case ElevationType.Hill_4:
                hAdd = GetHill_Level_4_Prefab(s);
            break;

            // Zero hexes never use the pattern. A non-trench hex always gets Hex_TilePrefab and a
            // trench hex gets the fog prefab, whatever s holds, as long as s is not empty.
            case ElevationType.Zero:

                if(h.terrainType != TerrainType.Trench)
                {
                    hAdd = mapLoader.Hex_TilePrefab;
                    bWater_placeAlways = true;
                }
                else
                {
                    hAdd = mapLoader.Hex_TileFogPrefab;
                }

            break;

        }


        // A null hAdd, from a missed lookup or an elevation without a case, skips placement.
        if(hAdd != null)
        {

            // C# lets the literal 0 be compared with any enum, so this is true when Elevation's
            // underlying value is 0. Those tiles, like the flagged ones in the next branch, get
            // Init with true and are parented under HexFolder.
            if(h.Elevation == 0)
            {
                Hill_Tile hNew = Instantiate(hAdd);
                hNew.Init(mapLoader, h, true);
                hNew.transform.parent = mapLoader.HexFolder.transform;
            }
            else if(bWater_placeAlways)
            {
                Hill_Tile hNew = Instantiate(hAdd);
                hNew.Init(mapLoader, h, true);
                hNew.transform.parent = mapLoader.HexFolder.transform;
            }
            else
            {
                // Every other placed tile calls Init without the third argument and goes under
                // HexTileFolder instead.
                Hill_Tile hNew = Instantiate(hAdd);
                hNew.Init(mapLoader, h);
                hNew.transform.parent = mapLoader.HexTileFolder.transform;
            }

        }

    }


    /// <summary>
    /// Places the trench tile for h from pattern s, picking the trench list by h.Elevation through
    /// the public string lookups. An empty pattern returns at once. Unlike setHillTile, every
    /// placed trench tile goes under HexFolder, and any miss is logged, including one caused by an
    /// elevation without a case.
    /// </summary>
    public void setTrenchTile(Hex h, string s, MapLoader mapLoader)
    {
        if(s == "")
        {
            return;
        }

        Trench_Tile hAdd = null;

        switch(h.Elevation)
        {

            case ElevationType.Depression:
                // Depression hexes are matched against the valley trench list.
                hAdd = GetTrench_Valley_Prefab(s);
            break;

            case ElevationType.Hill_1:
                hAdd = GetTrench_Hill_1_Prefab(s);
            break;

            case ElevationType.Hill_2:
                hAdd = GetTrench_Hill_2_Prefab(s);
            break;

            case ElevationType.Hill_3:
                hAdd = GetTrench_Hill_3_Prefab(s);
            break;

            case ElevationType.Hill_4:
                hAdd = GetTrench_Hill_4_Prefab(s);
            break;

            case ElevationType.Zero:
                // Zero hexes use the flat trench list.
                hAdd = GetTrench_Flat_Prefab(s);
            break;

        }


        if(hAdd != null)
        {
            // The instance is initialised with the map loader and hex before it is reparented.
            Trench_Tile hNew = Instantiate(hAdd);
            hNew.Init(mapLoader, h);
            hNew.transform.parent = mapLoader.HexFolder.transform;
        }
        else
        {
            // Example: a Hill_2 hex with pattern "010010" and no matching entry logs "No Trench
            // prefab found 010010 Hill_2", because enum ToString gives the member name.
            Debug.LogError("No Trench prefab found " + s + " " + h.Elevation.ToString());
        }


    }

    /// <summary>
    /// Computes a trench prefab from the hex's neighbours rather than a pattern, dispatching by
    /// elevation to the private Hex overloads, which log their own misses. An elevation without a
    /// case returns null and logs nothing.
    /// </summary>
    public Trench_Tile GetTrench_Prefab(Hex h)
    {

        Trench_Tile hAdd = null;

        switch(h.Elevation)
        {

            case ElevationType.Depression:
                // The valley lookup ignores bunker entrances and buildings, unlike the five other
                // cases.
                hAdd = GetTrench_Valley_Prefab(h);
            break;

            case ElevationType.Hill_1:
                hAdd = GetTrench_Hill_1_Prefab(h);
            break;

            case ElevationType.Hill_2:
                hAdd = GetTrench_Hill_2_Prefab(h);
            break;

            case ElevationType.Hill_3:
                hAdd = GetTrench_Hill_3_Prefab(h);
            break;

            case ElevationType.Hill_4:
                hAdd = GetTrench_Hill_4_Prefab(h);
            break;

            case ElevationType.Zero:
                hAdd = GetTrench_Flat_Prefab(h);
            break;

        }

        // Null either from a logged miss in the chosen overload or from an elevation without a
        // case.
        return hAdd;

    }


    /// <summary>
    /// Pattern lookup over aTrench_Flat_Tiles, with the same six-character format as the hill
    /// lookups. It returns null on a miss without logging; setTrenchTile then reports the miss.
    /// </summary>
    public Trench_Tile GetTrench_Flat_Prefab(string sH)
    {

        // Index 0 is NW through index 5 is W.
        bool bNW = getBool(sH, 0);
        bool bNO = getBool(sH, 1);
        bool bO  = getBool(sH, 2);
        bool bSO = getBool(sH, 3);
        bool bSW = getBool(sH, 4);
        bool bW  = getBool(sH, 5);

        // First match in list order wins.
        foreach(Trench_Tile h_tile in aTrench_Flat_Tiles)
        {
           if(  h_tile.h_NW == bNW &&
                h_tile.h_NO == bNO &&
                h_tile.h_O == bO &&
                h_tile.h_SO == bSO &&
                h_tile.h_SW == bSW &&
                h_tile.h_W == bW  )
            {
                return h_tile;
            }
        }

        return null;
    }


    /// <summary>
    /// Pattern lookup over aTrench_Hill_1_Tiles; null on a miss, with no log.
    /// </summary>
    public Trench_Tile GetTrench_Hill_1_Prefab(string sH)
    {

        // Same six-flag decoding as every string lookup.
        bool bNW = getBool(sH, 0);
        bool bNO = getBool(sH, 1);
        bool bO  = getBool(sH, 2);
        bool bSO = getBool(sH, 3);
        bool bSW = getBool(sH, 4);
        bool bW  = getBool(sH, 5);

        // First match in list order wins.
        foreach(Trench_Tile h_tile in aTrench_Hill_1_Tiles)
        {
           if(  h_tile.h_NW == bNW &&
                h_tile.h_NO == bNO &&
                h_tile.h_O == bO &&
                h_tile.h_SO == bSO &&
                h_tile.h_SW == bSW &&
                h_tile.h_W == bW  )
            {
                return h_tile;
            }
        }

        return null;
    }


    /// <summary>
    /// Pattern lookup over aTrench_Hill_2_Tiles; null on a miss, with no log.
    /// </summary>
    public Trench_Tile GetTrench_Hill_2_Prefab(string sH)
    {

        bool bNW = getBool(sH, 0);
        bool bNO = getBool(sH, 1);
        bool bO  = getBool(sH, 2);
        bool bSO = getBool(sH, 3);
        bool bSW = getBool(sH, 4);
        bool bW  = getBool(sH, 5);

        // First match in list order wins.
        foreach(Trench_Tile h_tile in aTrench_Hill_2_Tiles)
        {
           if(  h_tile.h_NW == bNW &&
                h_tile.h_NO == bNO &&
                h_tile.h_O == bO &&
                h_tile.h_SO == bSO &&
                h_tile.h_SW == bSW &&
                h_tile.h_W == bW  )
            {
                return h_tile;
            }
        }

        return null;
    }


    /// <summary>
    /// Pattern lookup over aTrench_Hill_3_Tiles; null on a miss, with no log.
    /// </summary>
    public Trench_Tile GetTrench_Hill_3_Prefab(string sH)
    {

        bool bNW = getBool(sH, 0);
        bool bNO = getBool(sH, 1);
        bool bO =  getBool(sH, 2);
        bool bSO = getBool(sH, 3);
        bool bSW = getBool(sH, 4);
        bool bW =  getBool(sH, 5);

        // First match in list order wins.
        foreach(Trench_Tile h_tile in aTrench_Hill_3_Tiles)
        {
           if(  h_tile.h_NW == bNW &&
                h_tile.h_NO == bNO &&
                h_tile.h_O == bO &&
                h_tile.h_SO == bSO &&
                h_tile.h_SW == bSW &&
                h_tile.h_W == bW  )
            {
                return h_tile;
            }
        }

        return null;
    }


    /// <summary>
    /// Pattern lookup over aTrench_Hill_4_Tiles; null on a miss, with no log.
    /// </summary>
    public Trench_Tile GetTrench_Hill_4_Prefab(string sH)
    {

        bool bNW = getBool(sH, 0);
        bool bNO = getBool(sH, 1);
        bool bO  = getBool(sH, 2);
        bool bSO = getBool(sH, 3);
        bool bSW = getBool(sH, 4);
        bool bW  = getBool(sH, 5);

        // First match in list order wins.
        foreach(Trench_Tile h_tile in aTrench_Hill_4_Tiles)
        {
           if(  h_tile.h_NW == bNW &&
                h_tile.h_NO == bNO &&
                h_tile.h_O == bO &&
                h_tile.h_SO == bSO &&
                h_tile.h_SW == bSW &&
                h_tile.h_W == bW  )
            {
                return h_tile;
            }
        }

        return null;
    }


    /// <summary>
    /// Pattern lookup over aTrench_Valley_Tiles; null on a miss, with no log.
    /// </summary>
    public Trench_Tile GetTrench_Valley_Prefab(string sH)
    {

        bool bNW = getBool(sH, 0);
        bool bNO = getBool(sH, 1);
        bool bO =  getBool(sH, 2);
        bool bSO = getBool(sH, 3);
        bool bSW = getBool(sH, 4);
        bool bW =  getBool(sH, 5);

        // First match in list order wins.
        foreach(Trench_Tile h_tile in aTrench_Valley_Tiles)
        {
           if(  h_tile.h_NW == bNW &&
                h_tile.h_NO == bNO &&
                h_tile.h_O == bO &&
                h_tile.h_SO == bSO &&
                h_tile.h_SW == bSW &&
                h_tile.h_W == bW  )
            {
                return h_tile;
            }
        }

        return null;
    }



    /*
    *  Get Trench Prefab
    *  ===============================================================================================
    */

    private Trench_Tile GetTrench_Flat_Prefab(Hex h)
    {

        // Derives the six trench connections of a Zero hex in three passes, and their order
        // matters. Trench neighbours across non-cliff sides set flags, then bunker entrances and
        // adjoining buildings can only add more, and finally row-house sides clear flags. Because
        // the row-house pass runs last, it overrides both earlier passes for the same side.
        // Neighbour elevation plays no part.
        bool bNW = false;
        bool bNO = false;
        bool bO = false;
        bool bSO = false;
        bool bSW = false;
        bool bW = false;

        // A trench behind a cliff does not connect. For example, a trench neighbour to the east
        // with OhexSide Cliff leaves bO false at this point.
        bNW = h.hNW.terrainType == TerrainType.Trench && h.NWhexSide != HexSideType.Cliff;
        bNO = h.hNO.terrainType == TerrainType.Trench && h.NOhexSide != HexSideType.Cliff;
        bO =  h.hO.terrainType == TerrainType.Trench  && h.OhexSide  != HexSideType.Cliff;
        bSO = h.hSO.terrainType == TerrainType.Trench && h.SOhexSide != HexSideType.Cliff;
        bSW = h.hSW.terrainType == TerrainType.Trench && h.SWhexSide != HexSideType.Cliff;
        bW =  h.hW.terrainType == TerrainType.Trench  && h.WhexSide  != HexSideType.Cliff;

        // north west
        if(h.getHexSideToHex(h.hNW) == HexSideType.BunkerEntrance)
        {bNW = true;}

        // north east
        if(h.getHexSideToHex(h.hNO) == HexSideType.BunkerEntrance)
        {bNO = true;}

        // east
        if(h.getHexSideToHex(h.hO) == HexSideType.BunkerEntrance)
        {bO = true;}

        // south east
        if(h.getHexSideToHex(h.hSO) == HexSideType.BunkerEntrance)
        {bSO = true;}

        // south west
        if(h.getHexSideToHex(h.hSW) == HexSideType.BunkerEntrance)
        {bSW = true;}

        // west
        if(h.getHexSideToHex(h.hW) == HexSideType.BunkerEntrance)
        {bW = true;}



        // North West
        if(h.NWhexSide != HexSideType.Cliff)
        {
            // A building neighbour connects only across a non-cliff side. The bunker pass just
            // above has no cliff test; it sets a flag whenever getHexSideToHex reports
            // BunkerEntrance for that neighbour.
            if(h.hNW.terrainType == TerrainType.StoneBuilding || h.hNW.terrainType == TerrainType.WooddenBuilding)
            {
                bNW = true;
            }
        }

        // North East
        if(h.NOhexSide != HexSideType.Cliff)
        {
            if(h.hNO.terrainType == TerrainType.StoneBuilding || h.hNO.terrainType == TerrainType.WooddenBuilding)
            {
                bNO = true;
            }
        }

        // East
        if(h.OhexSide != HexSideType.Cliff)
        {
            if(h.hO.terrainType == TerrainType.StoneBuilding || h.hO.terrainType == TerrainType.WooddenBuilding)
            {
                bO = true;
            }
        }

        // South East
        if(h.SOhexSide != HexSideType.Cliff)
        {
            if(h.hSO.terrainType == TerrainType.StoneBuilding || h.hSO.terrainType == TerrainType.WooddenBuilding)
            {
                bSO = true;
            }
        }

        // South West
        if(h.SWhexSide != HexSideType.Cliff)
        {
            if(h.hSW.terrainType == TerrainType.StoneBuilding || h.hSW.terrainType == TerrainType.WooddenBuilding)
            {
                bSW = true;
            }
        }

        // West
        if(h.WhexSide != HexSideType.Cliff)
        {
            if(h.hW.terrainType == TerrainType.StoneBuilding || h.hW.terrainType == TerrainType.WooddenBuilding)
            {
                bW = true;
            }
        }


        // row house
        if(h.getHexSideToHex(h.hNW) == HexSideType.RowHouse)
        {bNW = false;}

        // Row-house sides clear a flag last. For example, a stone building to the NO behind a
        // RowHouse side ends with bNO false, even though the building pass set it true.
        if(h.getHexSideToHex(h.hNO) == HexSideType.RowHouse)
        {bNO = false;}

        if(h.getHexSideToHex(h.hO) == HexSideType.RowHouse)
        {bO = false;}

        if(h.getHexSideToHex(h.hSO) == HexSideType.RowHouse)
        {bSO = false;}

        if(h.getHexSideToHex(h.hSW) == HexSideType.RowHouse)
        {bSW = false;}

        if(h.getHexSideToHex(h.hW) == HexSideType.RowHouse)
        {bW = false;}





        // First match in aTrench_Flat_Tiles wins.
        foreach(Trench_Tile h_tile in aTrench_Flat_Tiles)
        {
           if(  h_tile.h_NW == bNW &&
                h_tile.h_NO == bNO &&
                h_tile.h_O == bO &&
                h_tile.h_SO == bSO &&
                h_tile.h_SW == bSW &&
                h_tile.h_W == bW  )
            {
                return h_tile;
            }
        }

        // The logged pattern uses the same format as the string overload, so it can be checked
        // there directly.
        string s = "";
        s = AddBool(s, bNW);
        s = AddBool(s, bNO);
        s = AddBool(s, bO);
        s = AddBool(s, bSO);
        s = AddBool(s, bSW);
        s = AddBool(s, bW);

        Debug.LogError("Flat Trench Prefab not found: " + s);

        return null;

    }


    /// <summary>
    /// Same three-pass derivation as the flat version, for Hill_1 hexes, searched in
    /// aTrench_Hill_1_Tiles. Only neighbour terrain and side types matter; neighbour elevation is
    /// not read.
    /// </summary>
    private Trench_Tile GetTrench_Hill_1_Prefab(Hex h)
    {

        bool bNW = false;
        bool bNO = false;
        bool bO = false;
        bool bSO = false;
        bool bSW = false;
        bool bW = false;

        // The trench pass is the base; the later passes only add or clear individual flags.
        bNW = h.hNW.terrainType == TerrainType.Trench && h.NWhexSide != HexSideType.Cliff;
        bNO = h.hNO.terrainType == TerrainType.Trench && h.NOhexSide != HexSideType.Cliff;
        bO =  h.hO.terrainType == TerrainType.Trench  && h.OhexSide  != HexSideType.Cliff;
        bSO = h.hSO.terrainType == TerrainType.Trench && h.SOhexSide != HexSideType.Cliff;
        bSW = h.hSW.terrainType == TerrainType.Trench && h.SWhexSide != HexSideType.Cliff;
        bW =  h.hW.terrainType == TerrainType.Trench  && h.WhexSide  != HexSideType.Cliff;

        // north west
        if(h.getHexSideToHex(h.hNW) == HexSideType.BunkerEntrance)
        {bNW = true;}

        // north east
        if(h.getHexSideToHex(h.hNO) == HexSideType.BunkerEntrance)
        {bNO = true;}

        // east
        if(h.getHexSideToHex(h.hO) == HexSideType.BunkerEntrance)
        {bO = true;}

        // south east
        if(h.getHexSideToHex(h.hSO) == HexSideType.BunkerEntrance)
        {bSO = true;}

        // south west
        if(h.getHexSideToHex(h.hSW) == HexSideType.BunkerEntrance)
        {bSW = true;}

        // west
        if(h.getHexSideToHex(h.hW) == HexSideType.BunkerEntrance)
        {bW = true;}




        // North West
        if(h.NWhexSide != HexSideType.Cliff)
        {
            // Buildings add a connection only across a non-cliff side; bunker entrances above add
            // one regardless.
            if(h.hNW.terrainType == TerrainType.StoneBuilding || h.hNW.terrainType == TerrainType.WooddenBuilding)
            {
                bNW = true;
            }
        }

        // North East
        if(h.NOhexSide != HexSideType.Cliff)
        {
            if(h.hNO.terrainType == TerrainType.StoneBuilding || h.hNO.terrainType == TerrainType.WooddenBuilding)
            {
                bNO = true;
            }
        }

        // East
        if(h.OhexSide != HexSideType.Cliff)
        {
            if(h.hO.terrainType == TerrainType.StoneBuilding || h.hO.terrainType == TerrainType.WooddenBuilding)
            {
                bO = true;
            }
        }

        // South East
        if(h.SOhexSide != HexSideType.Cliff)
        {
            if(h.hSO.terrainType == TerrainType.StoneBuilding || h.hSO.terrainType == TerrainType.WooddenBuilding)
            {
                bSO = true;
            }
        }

        // South West
        if(h.SWhexSide != HexSideType.Cliff)
        {
            if(h.hSW.terrainType == TerrainType.StoneBuilding || h.hSW.terrainType == TerrainType.WooddenBuilding)
            {
                bSW = true;
            }
        }

        // West
        if(h.WhexSide != HexSideType.Cliff)
        {
            if(h.hW.terrainType == TerrainType.StoneBuilding || h.hW.terrainType == TerrainType.WooddenBuilding)
            {
                bW = true;
            }
        }


        // row house
        if(h.getHexSideToHex(h.hNW) == HexSideType.RowHouse)
        {bNW = false;}

        // The row-house clearing runs after every adding pass, so it has the last word for its
        // side.
        if(h.getHexSideToHex(h.hNO) == HexSideType.RowHouse)
        {bNO = false;}

        if(h.getHexSideToHex(h.hO) == HexSideType.RowHouse)
        {bO = false;}

        if(h.getHexSideToHex(h.hSO) == HexSideType.RowHouse)
        {bSO = false;}

        if(h.getHexSideToHex(h.hSW) == HexSideType.RowHouse)
        {bSW = false;}

        if(h.getHexSideToHex(h.hW) == HexSideType.RowHouse)
        {bW = false;}




        // First match in aTrench_Hill_1_Tiles wins.
        foreach(Trench_Tile h_tile in aTrench_Hill_1_Tiles)
        {
           if(  h_tile.h_NW == bNW &&
                h_tile.h_NO == bNO &&
                h_tile.h_O == bO &&
                h_tile.h_SO == bSO &&
                h_tile.h_SW == bSW &&
                h_tile.h_W == bW  )
            {
                return h_tile;
            }
        }

        // Unmatched pattern is logged in NW-to-W order before returning null.
        string s = "";
        s = AddBool(s, bNW);
        s = AddBool(s, bNO);
        s = AddBool(s, bO);
        s = AddBool(s, bSO);
        s = AddBool(s, bSW);
        s = AddBool(s, bW);

        Debug.LogError("Hill Trench Prefab not found: " + s);

        return null;
    }

    /*
     * Prefab Level 2 Hill
     */

    private Trench_Tile GetTrench_Hill_2_Prefab(Hex h)
    {

        // Same three-pass derivation for Hill_2 hexes, searched in aTrench_Hill_2_Tiles. The order
        // of trench, then bunker and building additions, then row-house clearing, decides the
        // final flags.
        bool bNW = false;
        bool bNO = false;
        bool bO = false;
        bool bSO = false;
        bool bSW = false;
        bool bW = false;

        // Trench neighbours across non-cliff sides start the flags.
        bNW = h.hNW.terrainType == TerrainType.Trench && h.NWhexSide != HexSideType.Cliff;
        bNO = h.hNO.terrainType == TerrainType.Trench && h.NOhexSide != HexSideType.Cliff;
        bO =  h.hO.terrainType == TerrainType.Trench  && h.OhexSide  != HexSideType.Cliff;
        bSO = h.hSO.terrainType == TerrainType.Trench && h.SOhexSide != HexSideType.Cliff;
        bSW = h.hSW.terrainType == TerrainType.Trench && h.SWhexSide != HexSideType.Cliff;
        bW =  h.hW.terrainType == TerrainType.Trench  && h.WhexSide  != HexSideType.Cliff;

        // north west
        if(h.getHexSideToHex(h.hNW) == HexSideType.BunkerEntrance)
        {bNW = true;}

        // north east
        if(h.getHexSideToHex(h.hNO) == HexSideType.BunkerEntrance)
        {bNO = true;}

        // east
        if(h.getHexSideToHex(h.hO) == HexSideType.BunkerEntrance)
        {bO = true;}

        // south east
        if(h.getHexSideToHex(h.hSO) == HexSideType.BunkerEntrance)
        {bSO = true;}

        // south west
        if(h.getHexSideToHex(h.hSW) == HexSideType.BunkerEntrance)
        {bSW = true;}

        // west
        if(h.getHexSideToHex(h.hW) == HexSideType.BunkerEntrance)
        {bW = true;}




        // North West
        if(h.NWhexSide != HexSideType.Cliff)
        {
            // Building neighbours add a connection only where the side is not a cliff.
            if(h.hNW.terrainType == TerrainType.StoneBuilding || h.hNW.terrainType == TerrainType.WooddenBuilding)
            {
                bNW = true;
            }
        }

        // North East
        if(h.NOhexSide != HexSideType.Cliff)
        {
            if(h.hNO.terrainType == TerrainType.StoneBuilding || h.hNO.terrainType == TerrainType.WooddenBuilding)
            {
                bNO = true;
            }
        }

        // East
        if(h.OhexSide != HexSideType.Cliff)
        {
            if(h.hO.terrainType == TerrainType.StoneBuilding || h.hO.terrainType == TerrainType.WooddenBuilding)
            {
                bO = true;
            }
        }

        // South East
        if(h.SOhexSide != HexSideType.Cliff)
        {
            if(h.hSO.terrainType == TerrainType.StoneBuilding || h.hSO.terrainType == TerrainType.WooddenBuilding)
            {
                bSO = true;
            }
        }

        // South West
        if(h.SWhexSide != HexSideType.Cliff)
        {
            if(h.hSW.terrainType == TerrainType.StoneBuilding || h.hSW.terrainType == TerrainType.WooddenBuilding)
            {
                bSW = true;
            }
        }

        // West
        if(h.WhexSide != HexSideType.Cliff)
        {
            if(h.hW.terrainType == TerrainType.StoneBuilding || h.hW.terrainType == TerrainType.WooddenBuilding)
            {
                bW = true;
            }
        }


        // row house
        if(h.getHexSideToHex(h.hNW) == HexSideType.RowHouse)
        {bNW = false;}

        // Row-house sides clear flags set by any earlier pass.
        if(h.getHexSideToHex(h.hNO) == HexSideType.RowHouse)
        {bNO = false;}

        if(h.getHexSideToHex(h.hO) == HexSideType.RowHouse)
        {bO = false;}

        if(h.getHexSideToHex(h.hSO) == HexSideType.RowHouse)
        {bSO = false;}

        if(h.getHexSideToHex(h.hSW) == HexSideType.RowHouse)
        {bSW = false;}

        if(h.getHexSideToHex(h.hW) == HexSideType.RowHouse)
        {bW = false;}




        // First match in list order wins.
        foreach(Trench_Tile h_tile in aTrench_Hill_2_Tiles)
        {
           if(  h_tile.h_NW == bNW &&
                h_tile.h_NO == bNO &&
                h_tile.h_O == bO &&
                h_tile.h_SO == bSO &&
                h_tile.h_SW == bSW &&
                h_tile.h_W == bW  )
            {
                return h_tile;
            }
        }

        // Unmatched pattern is logged, then null is returned.
        string s = "";
        s = AddBool(s, bNW);
        s = AddBool(s, bNO);
        s = AddBool(s, bO);
        s = AddBool(s, bSO);
        s = AddBool(s, bSW);
        s = AddBool(s, bW);

        Debug.LogError("Hill Trench Prefab not found: " + s);

        return null;
    }


    /*
     * Prefab Level 3 Hill
     */

    private Trench_Tile GetTrench_Hill_3_Prefab(Hex h)
    {

        // Same three-pass derivation for Hill_3 hexes, searched in aTrench_Hill_3_Tiles.
        bool bNW = false;
        bool bNO = false;
        bool bO = false;
        bool bSO = false;
        bool bSW = false;
        bool bW = false;

        // Example: trench neighbours NW and SW with ordinary sides give "100010" before the later
        // passes.
        bNW = h.hNW.terrainType == TerrainType.Trench && h.NWhexSide != HexSideType.Cliff;
        bNO = h.hNO.terrainType == TerrainType.Trench && h.NOhexSide != HexSideType.Cliff;
        bO =  h.hO.terrainType == TerrainType.Trench  && h.OhexSide  != HexSideType.Cliff;
        bSO = h.hSO.terrainType == TerrainType.Trench && h.SOhexSide != HexSideType.Cliff;
        bSW = h.hSW.terrainType == TerrainType.Trench && h.SWhexSide != HexSideType.Cliff;
        bW =  h.hW.terrainType == TerrainType.Trench  && h.WhexSide  != HexSideType.Cliff;

        // north west
        if(h.getHexSideToHex(h.hNW) == HexSideType.BunkerEntrance)
        {bNW = true;}

        // north east
        if(h.getHexSideToHex(h.hNO) == HexSideType.BunkerEntrance)
        {bNO = true;}

        // east
        if(h.getHexSideToHex(h.hO) == HexSideType.BunkerEntrance)
        {bO = true;}

        // south east
        if(h.getHexSideToHex(h.hSO) == HexSideType.BunkerEntrance)
        {bSO = true;}

        // south west
        if(h.getHexSideToHex(h.hSW) == HexSideType.BunkerEntrance)
        {bSW = true;}

        // west
        if(h.getHexSideToHex(h.hW) == HexSideType.BunkerEntrance)
        {bW = true;}




        // North West
        if(h.NWhexSide != HexSideType.Cliff)
        {
            // Building neighbours add a connection only where the side is not a cliff.
            if(h.hNW.terrainType == TerrainType.StoneBuilding || h.hNW.terrainType == TerrainType.WooddenBuilding)
            {
                bNW = true;
            }
        }

        // North East
        if(h.NOhexSide != HexSideType.Cliff)
        {
            if(h.hNO.terrainType == TerrainType.StoneBuilding || h.hNO.terrainType == TerrainType.WooddenBuilding)
            {
                bNO = true;
            }
        }

        // East
        if(h.OhexSide != HexSideType.Cliff)
        {
            if(h.hO.terrainType == TerrainType.StoneBuilding || h.hO.terrainType == TerrainType.WooddenBuilding)
            {
                bO = true;
            }
        }

        // South East
        if(h.SOhexSide != HexSideType.Cliff)
        {
            if(h.hSO.terrainType == TerrainType.StoneBuilding || h.hSO.terrainType == TerrainType.WooddenBuilding)
            {
                bSO = true;
            }
        }

        // South West
        if(h.SWhexSide != HexSideType.Cliff)
        {
            if(h.hSW.terrainType == TerrainType.StoneBuilding || h.hSW.terrainType == TerrainType.WooddenBuilding)
            {
                bSW = true;
            }
        }

        // West
        if(h.WhexSide != HexSideType.Cliff)
        {
            if(h.hW.terrainType == TerrainType.StoneBuilding || h.hW.terrainType == TerrainType.WooddenBuilding)
            {
                bW = true;
            }
        }


        // row house
        if(h.getHexSideToHex(h.hNW) == HexSideType.RowHouse)
        {bNW = false;}

        // Row-house sides clear flags last.
        if(h.getHexSideToHex(h.hNO) == HexSideType.RowHouse)
        {bNO = false;}

        if(h.getHexSideToHex(h.hO) == HexSideType.RowHouse)
        {bO = false;}

        if(h.getHexSideToHex(h.hSO) == HexSideType.RowHouse)
        {bSO = false;}

        if(h.getHexSideToHex(h.hSW) == HexSideType.RowHouse)
        {bSW = false;}

        if(h.getHexSideToHex(h.hW) == HexSideType.RowHouse)
        {bW = false;}




        // First match in list order wins.
        foreach(Trench_Tile h_tile in aTrench_Hill_3_Tiles)
        {
           if(  h_tile.h_NW == bNW &&
                h_tile.h_NO == bNO &&
                h_tile.h_O == bO &&
                h_tile.h_SO == bSO &&
                h_tile.h_SW == bSW &&
                h_tile.h_W == bW  )
            {
                return h_tile;
            }
        }

        // Unmatched pattern is logged, then null is returned.
        string s = "";
        s = AddBool(s, bNW);
        s = AddBool(s, bNO);
        s = AddBool(s, bO);
        s = AddBool(s, bSO);
        s = AddBool(s, bSW);
        s = AddBool(s, bW);

        Debug.LogError("Hill Trench Prefab not found: " + s);

        return null;
    }

    /*
     * Prefab Level 4 Hill
     */

    private Trench_Tile GetTrench_Hill_4_Prefab(Hex h)
    {

        // Same three-pass derivation for Hill_4 hexes, searched in aTrench_Hill_4_Tiles.
        bool bNW = false;
        bool bNO = false;
        bool bO = false;
        bool bSO = false;
        bool bSW = false;
        bool bW = false;

        // Trench neighbours across non-cliff sides start the flags.
        bNW = h.hNW.terrainType == TerrainType.Trench && h.NWhexSide != HexSideType.Cliff;
        bNO = h.hNO.terrainType == TerrainType.Trench && h.NOhexSide != HexSideType.Cliff;
        bO =  h.hO.terrainType == TerrainType.Trench  && h.OhexSide  != HexSideType.Cliff;
        bSO = h.hSO.terrainType == TerrainType.Trench && h.SOhexSide != HexSideType.Cliff;
        bSW = h.hSW.terrainType == TerrainType.Trench && h.SWhexSide != HexSideType.Cliff;
        bW =  h.hW.terrainType == TerrainType.Trench  && h.WhexSide  != HexSideType.Cliff;

        // north west
        if(h.getHexSideToHex(h.hNW) == HexSideType.BunkerEntrance)
        {bNW = true;}

        // north east
        if(h.getHexSideToHex(h.hNO) == HexSideType.BunkerEntrance)
        {bNO = true;}

        // east
        if(h.getHexSideToHex(h.hO) == HexSideType.BunkerEntrance)
        {bO = true;}

        // south east
        if(h.getHexSideToHex(h.hSO) == HexSideType.BunkerEntrance)
        {bSO = true;}

        // south west
        if(h.getHexSideToHex(h.hSW) == HexSideType.BunkerEntrance)
        {bSW = true;}

        // west
        if(h.getHexSideToHex(h.hW) == HexSideType.BunkerEntrance)
        {bW = true;}




        // North West
        if(h.NWhexSide != HexSideType.Cliff)
        {
            // Building neighbours add a connection only where the side is not a cliff.
            if(h.hNW.terrainType == TerrainType.StoneBuilding || h.hNW.terrainType == TerrainType.WooddenBuilding)
            {
                bNW = true;
            }
        }

        // North East
        if(h.NOhexSide != HexSideType.Cliff)
        {
            if(h.hNO.terrainType == TerrainType.StoneBuilding || h.hNO.terrainType == TerrainType.WooddenBuilding)
            {
                bNO = true;
            }
        }

        // East
        if(h.OhexSide != HexSideType.Cliff)
        {
            if(h.hO.terrainType == TerrainType.StoneBuilding || h.hO.terrainType == TerrainType.WooddenBuilding)
            {
                bO = true;
            }
        }

        // South East
        if(h.SOhexSide != HexSideType.Cliff)
        {
            if(h.hSO.terrainType == TerrainType.StoneBuilding || h.hSO.terrainType == TerrainType.WooddenBuilding)
            {
                bSO = true;
            }
        }

        // South West
        if(h.SWhexSide != HexSideType.Cliff)
        {
            if(h.hSW.terrainType == TerrainType.StoneBuilding || h.hSW.terrainType == TerrainType.WooddenBuilding)
            {
                bSW = true;
            }
        }

        // West
        if(h.WhexSide != HexSideType.Cliff)
        {
            if(h.hW.terrainType == TerrainType.StoneBuilding || h.hW.terrainType == TerrainType.WooddenBuilding)
            {
                bW = true;
            }
        }


        // row house
        if(h.getHexSideToHex(h.hNW) == HexSideType.RowHouse)
        {bNW = false;}

        // Row-house sides override the additions above.
        if(h.getHexSideToHex(h.hNO) == HexSideType.RowHouse)
        {bNO = false;}

        if(h.getHexSideToHex(h.hO) == HexSideType.RowHouse)
        {bO = false;}

        if(h.getHexSideToHex(h.hSO) == HexSideType.RowHouse)
        {bSO = false;}

        if(h.getHexSideToHex(h.hSW) == HexSideType.RowHouse)
        {bSW = false;}

        if(h.getHexSideToHex(h.hW) == HexSideType.RowHouse)
        {bW = false;}




        // First match in list order wins.
        foreach(Trench_Tile h_tile in aTrench_Hill_4_Tiles)
        {
           if(  h_tile.h_NW == bNW &&
                h_tile.h_NO == bNO &&
                h_tile.h_O == bO &&
                h_tile.h_SO == bSO &&
                h_tile.h_SW == bSW &&
                h_tile.h_W == bW  )
            {
                return h_tile;
            }
        }

        // Unmatched pattern is logged, then null is returned.
        string s = "";
        s = AddBool(s, bNW);
        s = AddBool(s, bNO);
        s = AddBool(s, bO);
        s = AddBool(s, bSO);
        s = AddBool(s, bSW);
        s = AddBool(s, bW);

        Debug.LogError("Hill Trench Prefab not found: " + s);

        return null;
    }


    /// <summary>
    /// For Depression hexes only two passes apply: trench neighbours across non-cliff sides set
    /// flags, and row-house sides clear them. Bunker entrances and buildings add no connection
    /// here. For example, a stone building to the W with an ordinary side leaves bW false.
    /// </summary>
    private Trench_Tile GetTrench_Valley_Prefab(Hex h)
    {

        bool bNW = false;
        bool bNO = false;
        bool bO = false;
        bool bSO = false;
        bool bSW = false;
        bool bW = false;

        // The trench pass is the only source of set flags in this overload.
        bNW = h.hNW.terrainType == TerrainType.Trench && h.NWhexSide != HexSideType.Cliff;
        bNO = h.hNO.terrainType == TerrainType.Trench && h.NOhexSide != HexSideType.Cliff;
        bO =  h.hO.terrainType == TerrainType.Trench  && h.OhexSide  != HexSideType.Cliff;
        bSO = h.hSO.terrainType == TerrainType.Trench && h.SOhexSide != HexSideType.Cliff;
        bSW = h.hSW.terrainType == TerrainType.Trench && h.SWhexSide != HexSideType.Cliff;
        bW =  h.hW.terrainType == TerrainType.Trench  && h.WhexSide  != HexSideType.Cliff;


        // row house
        if(h.getHexSideToHex(h.hNW) == HexSideType.RowHouse)
        {bNW = false;}

        // Clearing on row-house sides runs after the trench pass, so a RowHouse side to a trench
        // neighbour ends false.
        if(h.getHexSideToHex(h.hNO) == HexSideType.RowHouse)
        {bNO = false;}

        if(h.getHexSideToHex(h.hO) == HexSideType.RowHouse)
        {bO = false;}

        if(h.getHexSideToHex(h.hSO) == HexSideType.RowHouse)
        {bSO = false;}

        if(h.getHexSideToHex(h.hSW) == HexSideType.RowHouse)
        {bSW = false;}

        if(h.getHexSideToHex(h.hW) == HexSideType.RowHouse)
        {bW = false;}




        // First match in aTrench_Valley_Tiles wins.
        foreach(Trench_Tile h_tile in aTrench_Valley_Tiles)
        {
           if(  h_tile.h_NW == bNW &&
                h_tile.h_NO == bNO &&
                h_tile.h_O == bO &&
                h_tile.h_SO == bSO &&
                h_tile.h_SW == bSW &&
                h_tile.h_W == bW  )
            {
                return h_tile;
            }
        }

        // Unmatched pattern is logged, then null is returned.
        string s = "";
        s = AddBool(s, bNW);
        s = AddBool(s, bNO);
        s = AddBool(s, bO);
        s = AddBool(s, bSO);
        s = AddBool(s, bSW);
        s = AddBool(s, bW);

        Debug.LogError("Valley Trench Prefab not found: " + s);

        return null;
    }

    /// <summary>
    /// Coverage check for the flat trench list: 999,999 random patterns through the string lookup,
    /// with each distinct miss recorded once and logged one per line.
    /// </summary>
    private void mainTest_Flat_Trench()
    {
        string sH = "";

        List<string> aPrefabNotAvailable = new List<string>();

        for (int i = 1; i < 1000000; i++)
        {
            sH = getRandomHill();

            // The public string overload is chosen by its string argument; the private Hex
            // overload is not involved.
            if(GetTrench_Flat_Prefab(sH) == null)
            {
                if(!aPrefabNotAvailable.Contains(sH))
                {
                    aPrefabNotAvailable.Add(sH);
                }

            }

        }

        // Nothing between "Test > " and " <" means every drawn pattern had a flat trench prefab.
        string test = "Test > ";
        foreach (string s in aPrefabNotAvailable)
        {
            test += s + "\n";
        }

        Debug.Log(test + " <");
    }

    /// <summary>
    /// Coverage check for the Hill_1 trench list: 999,999 random patterns, with distinct misses
    /// logged.
    /// </summary>
    private void mainTest_Hill_1_Trench()
    {
        string sH = "";

        List<string> aPrefabNotAvailable = new List<string>();

        for (int i = 1; i < 1000000; i++)
        {
            sH = getRandomHill();

            if(GetTrench_Hill_1_Prefab(sH) == null)
            {
                // Each missing pattern is stored once.
                if(!aPrefabNotAvailable.Contains(sH))
                {
                    aPrefabNotAvailable.Add(sH);
                }

            }

        }

        string test = "Test > ";
        foreach (string s in aPrefabNotAvailable)
        {
            test += s + "\n";
        }

        Debug.Log(test + " <");
    }

    /// <summary>
    /// Coverage check for the Hill_2 trench list: 999,999 random patterns, with distinct misses
    /// logged.
    /// </summary>
    private void mainTest_Hill_2_Trench()
    {
        string sH = "";

        List<string> aPrefabNotAvailable = new List<string>();

        for (int i = 1; i < 1000000; i++)
        {
            sH = getRandomHill();

            if(GetTrench_Hill_2_Prefab(sH) == null)
            {
                // Each missing pattern is stored once.
                if(!aPrefabNotAvailable.Contains(sH))
                {
                    aPrefabNotAvailable.Add(sH);
                }

            }

        }

        string test = "Test > ";
        foreach (string s in aPrefabNotAvailable)
        {
            test += s + "\n";
        }

        Debug.Log(test + " <");
    }

    /// <summary>
    /// Coverage check for the Hill_3 trench list: 999,999 random patterns, with distinct misses
    /// logged.
    /// </summary>
    private void mainTest_Hill_3_Trench()
    {
        string sH = "";

        List<string> aPrefabNotAvailable = new List<string>();

        for (int i = 1; i < 1000000; i++)
        {
            sH = getRandomHill();

            if(GetTrench_Hill_3_Prefab(sH) == null)
            {
                // Each missing pattern is stored once.
                if(!aPrefabNotAvailable.Contains(sH))
                {
                    aPrefabNotAvailable.Add(sH);
                }

            }

        }

        string test = "Test > ";
        foreach (string s in aPrefabNotAvailable)
        {
            test += s + "\n";
        }

        Debug.Log(test + " <");
    }

    /// <summary>
    /// Coverage check for the Hill_4 trench list: 999,999 random patterns, with distinct misses
    /// logged.
    /// </summary>
    private void mainTest_Hill_4_Trench()
    {
        string sH = "";

        List<string> aPrefabNotAvailable = new List<string>();

        for (int i = 1; i < 1000000; i++)
        {
            sH = getRandomHill();

            if(GetTrench_Hill_4_Prefab(sH) == null)
            {
                // Each missing pattern is stored once.
                if(!aPrefabNotAvailable.Contains(sH))
                {
                    aPrefabNotAvailable.Add(sH);
                }

            }

        }

        string test = "Test > ";
        foreach (string s in aPrefabNotAvailable)
        {
            test += s + "\n";
        }

        Debug.Log(test + " <");
    }

    /// <summary>
    /// Coverage check for the valley trench list: 999,999 random patterns, with distinct misses
    /// logged. At most 64 patterns can appear.
    /// </summary>
    private void mainTest_Valley_Trench()
    {
        string sH = "";

        List<string> aPrefabNotAvailable = new List<string>();

        for (int i = 1; i < 1000000; i++)
        {
            sH = getRandomHill();

            // A null result from the valley string lookup marks a missing pattern.
            if(GetTrench_Valley_Prefab(sH) == null)
            {
                if(!aPrefabNotAvailable.Contains(sH))
                {
                    aPrefabNotAvailable.Add(sH);
                }

            }

        }

        // Distinct misses are joined one per line for a single log call.
        string test = "Test > ";
        foreach (string s in aPrefabNotAvailable)
        {
            test += s + "\n";
        }

        Debug.Log(test + " <");
    }

}
