/*
 * Editor-side rules and helpers for a hex map: which terrain may go on a hex, previewing and
 * placing railroad tiles, finding the hexside under the pointer, labelling hexes with debug
 * crosses, and turning text map and LOS files into draft and final files. The railroad path runs
 * PrepareEditHexTile_Railroad to choose a preview, HooverRailroad to move it while hovering, and
 * SetRailroad to place the real tile, which first clears the hex through RemoveRailroad. The
 * preview lives in ActiveEditHexTile, and the debug crosses are owned by aDebugCross. The file
 * helpers copy "... Map.txt" and "... LOS.txt" into draft ".map" and ".los" files, which
 * CreateTheFinal then merges into one ".final" file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using myFunctions;

public partial class WorldMapEdit : MonoBehaviour
{
    /// <summary>
    /// When false, makeDebugCross returns false at once and builds no crosses.
    /// </summary>
    public bool bMakeDebugCross = true;

    private bool bBuildingCanBePlaced = true;
    private bool bWallHedgeCanBePlaced =true;
    private bool bPathCanBePlaced = true;


    public List<Sprite> aBuildingSprites = new List<Sprite>();

    [HideInInspector]
    public List<string> aLOSValues = new List<string>();
    [HideInInspector]
    public List<string> aHexLOSValues = new List<string>();
    


    /// <summary>
    /// Direction index from 0 to 5 used by HooverRailroad; the default 4 turns the preview by 300
    /// degrees.
    /// </summary>
    private int nEditBuidlingDirection = 4;
    private int nEditDekoDirection = 4;

    /// <summary>
    /// Scratch triangle for getHexside: the hex centre plus two neighbouring corners. It is
    /// overwritten on every test so no array is allocated per call.
    /// </summary>
    private Vector3[] aPoints = new Vector3[3];
    [HideInInspector]
    public List<DebugCross> aDebugCross = new List<DebugCross>();


    /// <summary>
    /// Returns true when terrain t may not be put on hex h. Buildings, bunkers and blocked hexes
    /// refuse everything, then come the water-map elevation rules, the full-hex rule for field
    /// types, and last the clashes of single types with roads, paths, streams or railroads.
    /// </summary>
    bool RejectForTerrain(Hex h, Types.TerrainType t)
    {
        if (h.terrainType==Types.TerrainType.Blocked)
            return true;

        if(h.terrainType==Types.TerrainType.StoneBuilding)
            return true;

        if(h.terrainType==Types.TerrainType.Bunker)
            return true;

        if (h.terrainType == Types.TerrainType.WooddenBuilding)
            return true;

        // On a water map a depression hex takes only Rock, Marsh, ShallowWater or Bridge; the next
        // check refuses those three water types on any hex that is not a depression.
        if (bWaterMapOn &&(h.Elevation==Types.ElevationType.Depression) && (t!=Types.TerrainType.Rock)
                       && (t != Types.TerrainType.Marsh) && (t != Types.TerrainType.ShallowWater)&& (t != Types.TerrainType.Bridge))
            return true;

        if(bWaterMapOn&&(h.Elevation != Types.ElevationType.Depression))
        {
            if((t == Types.TerrainType.Bridge)|| (t == Types.TerrainType.Marsh)||(t ==Types.TerrainType.ShallowWater))
                    return true;
        }

        // Graveyards, grain, ploughed fields and beaches need a hill tile that covers the full
        // hex; a partial hill slope refuses them.
        switch(t)
        {
            case Types.TerrainType.GraveYard:
            case Types.TerrainType.Grain:
            case Types.TerrainType.PlowedField:
            case Types.TerrainType.Beach:
               if( ! h.Hill_Tile.bFullHex)
                    return true;
                break;
            default:
                break;
        }


        if (t == Types.TerrainType.GraveYard)
        {
            if (h.bHasRoad || h.bHasPath || h.bHasStream)
                return true;
        }

        if (t == Types.TerrainType.Sangar)
        {
            if (h.bHasRoad || h.bHasPath || h.bHasStream || h.bHasRailroad)
                return true;
        }

        // Trenches are refused on sand as bOceanDesertMapSand sees it, on road, path or stream
        // hexes, and on depression hexes with slopes.
        if (t == Types.TerrainType.Trench)
        {
            if (bOceanDesertMapSand(h))
                return true;
            if (h.bHasRoad || h.bHasPath || h.bHasStream)
                return true;
            if (h.Elevation==Types.ElevationType.Depression && h.bHasSlopes)
                return true;
        }


        return false;
    }

    /// <summary>
    /// Sets to none every Stream, Road or Path hexside from h to a neighbour unless it equals t.
    /// Passing Road keeps the roads and clears streams and paths. A null hex does nothing.
    /// </summary>
    void RemoveAllRoadsPathStreamsButNot(Hex h, Types.HexSideType t)
    {
        if (h == null)
            return;

        Types.HexSideType hst;
        foreach (Hex n in h.getAdjacentHex())
        {
            hst = h.getHexSideToHex(n);
            if (hst !=t)
            {
                if ((hst == Types.HexSideType.Stream)
            || (hst == Types.HexSideType.Road)
            || (hst == Types.HexSideType.Path))
                    Hex.setHexSideTypeBetween(h, n, Types.HexSideType.none);
            }
        }
    }

    /// <summary>
    /// Parks the preview at (-100,-300,0), hides it and drops the reference. The object comes from
    /// a TerrainManager prefab array and is not destroyed, so it can be shown again later.
    /// </summary>
    public void DisableEditHexTile()
    {
        if (ActiveEditHexTile)
        {
            Vector3 v3 = new Vector3(-100, -300, 0);
            ActiveEditHexTile.transform.position = v3;
            ActiveEditHexTile.gameObject.SetActive(false);
            
            ActiveEditHexTile = null;
        }
    }
    /// <summary>
    /// Hides any old preview first. A new one is chosen only for Railway content, indexed by the
    /// toggle's HexRange. For other content ActiveEditHexTile stays null, and HooverRailroad then
    /// logs and returns.
    /// </summary>
    private void PrepareEditHexTile_Railroad()
    {
        DisableEditHexTile();


        if (ActiveEditScrollToggle.EditContentType == Types.EditContentType.Railway)
        {
            ActiveEditHexTile = MapLoader.TerrainManager.aRailRoad_Edit_Prefabs[ActiveEditScrollToggle.HexRange];
            ActiveEditHexTile.gameObject.SetActive(true);
        }
    }


    /// <summary>
    /// Puts the preview at the hex centre raised by 1.3 on y, so it sits above the placed tiles,
    /// and turns it by the current edit direction.
    /// </summary>
    private void HooverRailroad(Hex h, bool bNewHex)
    {
        if (ActiveEditHexTile == null)
        {
            Debug.Log("ActiveEditHexTile == null in HooverRailroad");
            return;
        }

        Vector3 v3offset = Vector3.zero;
        v3offset.y = 1.3f;

        ActiveEditHexTile.transform.position = h.getCenter() + v3offset;

        float fOffsetRot = 0;
        // Yaw is (direction+1)*60 mod 360: 0 gives 60, 4 gives 300 and 5 gives 0. This matches the
        // table in SetRailroad, so the preview shows what will be placed. Any other value logs an
        // error and leaves the yaw at 0.
        switch (nEditBuidlingDirection)
        {
            case 0: fOffsetRot = 60;
                break;
            case 1: fOffsetRot = 120;
                break;
            case 2: fOffsetRot = 180;
                break;
            case 3: fOffsetRot = 240;
                break;
            case 4: fOffsetRot = 300;
                break;
            case 5: fOffsetRot = 0;
                break;
            default:
                Debug.LogError(" n != 0-6 " + nEditBuidlingDirection.ToString());
                break;
        }
        ActiveEditHexTile.transform.rotation = Quaternion.Euler(0, fOffsetRot,0);

    }
    /// <summary>
    /// Clears field-like overlays, lets the old tile unregister through Remove_Hex_Tile before its
    /// object is destroyed, then resets the tile variant and the railroad variant and direction to
    /// 0.
    /// </summary>
    private void RemoveRailroad(Hex h)
    {
        RemoveGrain(h);
        RemoveGraveYard(h);
        RemovePlowedField(h);
        RemoveSangar(h);
        if (h.Hex_Tile != null)
        {
            Hex_Tile rht = h.Hex_Tile;
            rht.Remove_Hex_Tile(MapLoader);
            Destroy(rht.gameObject);
        }
        h.TileVariant = 0;
        h.nRailRoadVariant = 0;
        h.nRailRoadDirection = 0;
    }

    /// <summary>
    /// Moves a railroad hex's tile back to the hex centre; this relies on Hex_Tile being set
    /// whenever bHasRailroad is true.
    /// </summary>
    void ReplaceRailRoadHex(Hex h)
    {
        if (h.bHasRailroad)
        {
            h.Hex_Tile.transform.position = h.getCenter();
        }
    }
        /// <summary>
        /// Returns false and changes nothing on trench, water, marsh, shallow water, blocked,
        /// bridge, building or bunker hexes; otherwise places a tile and returns true. The variant
        /// and direction are stored on the hex, so the tile can be rebuilt from those two numbers.
        /// </summary>
        bool SetRailroad(Hex h, int nHexRange, int nDirection)
    {
    
        if((h.terrainType== Types.TerrainType.Trench)
            ||(h.terrainType==Types.TerrainType.Water)||(h.terrainType==Types.TerrainType.Marsh)
            ||(h.terrainType==Types.TerrainType.ShallowWater)||(h.terrainType==Types.TerrainType.Blocked)
            || (h.terrainType==Types.TerrainType.Bridge)||(h.terrainType==Types.TerrainType.StoneBuilding)
            ||(h.terrainType==Types.TerrainType.WooddenBuilding)||(h.terrainType==Types.TerrainType.Bunker))
            return false;

        float fOffsetRot = 0;


        // Clears the hex first so an earlier tile is destroyed and two tiles never stack on one
        // hex.
        RemoveRailroad(h);

        Hex_Tile rht = null;
        rht = Instantiate(MapLoader.TerrainManager.aRailRoad_Prefabs[nHexRange]);
        h.nRailRoadVariant = nHexRange;
        h.nRailRoadDirection = nDirection;
        switch (nDirection)
        {
            case 0: fOffsetRot = 60;
                break;
            case 1: fOffsetRot = 120;
                break;
            case 2: fOffsetRot = 180;
                break;
            case 3: fOffsetRot = 240;
                break;
            case 4: fOffsetRot = 300;
                break;
            case 5: fOffsetRot = 0;
                break;
            default:
                Debug.LogError(" n != 0-6 " + nDirection.ToString());
                break;
        }

        // The placed tile sits at the plain centre, without the 1.3 lift of the preview.
        Vector3 v3offset = h.getCenter();
        

        rht.transform.position = v3offset;
        rht.transform.rotation = Quaternion.Euler(0, fOffsetRot, 0);
        rht.transform.parent = HexTileFolder.transform;

        // Init runs only after position, rotation and parent are set.
        rht.Init(MapLoader, h, false);

        return true;
    }

 


    
    /// <summary>
    /// Counts as sand on a desert map for a Beach hex, or on an ocean map for any hex at elevation
    /// Zero.
    /// </summary>
    bool bOceanDesertMapSand(Hex h)
    {
        if (MapLoader.bIsDesert && h.terrainType == Types.TerrainType.Beach)
            return true;

        return bOceanMapOn && h.Elevation == Types.ElevationType.Zero;
    }
    

    /// <summary>
    /// True only when there is exactly one step above here in the order Undefined, Depression,
    /// Zero, Hill_1 to Hill_4. For example Zero to Hill_1 gives true, Zero to Hill_2 gives false,
    /// and Hill_4 always gives false.
    /// </summary>
    private static bool bIsOneElevationHigher(Types.ElevationType here, Types.ElevationType there)
    {
        bool ret = false;
        switch(here)
        {
            case Types.ElevationType.Undefined:
                if (there == Types.ElevationType.Depression) ret = true;
                break;
            case Types.ElevationType.Depression:
                if (there == Types.ElevationType.Zero) ret = true;
                break;
            case Types.ElevationType.Zero:
                if (there == Types.ElevationType.Hill_1) ret = true;
                break;
            case Types.ElevationType.Hill_1:
                if (there == Types.ElevationType.Hill_2) ret = true;
                break;
            case Types.ElevationType.Hill_2:
                if (there == Types.ElevationType.Hill_3) ret = true;
                break;
            case Types.ElevationType.Hill_3:
                if (there == Types.ElevationType.Hill_4) ret = true;
                break;
            case Types.ElevationType.Hill_4:
            default:
                break;
        }
        return ret;
    }

    /// <summary>
    /// Mirror of bIsOneElevationHigher: Hill_2 to Hill_1 gives true, and Undefined as here always
    /// gives false.
    /// </summary>
    private static bool bIsOneElevationLower(Types.ElevationType here, Types.ElevationType there)
    {
        bool ret = false;
        switch (here)
        {
            case Types.ElevationType.Depression:
                if (there == Types.ElevationType.Undefined) ret = true;
                break;
            case Types.ElevationType.Zero:
                if (there == Types.ElevationType.Depression) ret = true;
                break;
            case Types.ElevationType.Hill_1:
                if (there == Types.ElevationType.Zero) ret = true;
                break;
            case Types.ElevationType.Hill_2:
                if (there == Types.ElevationType.Hill_1) ret = true;
                break;
            case Types.ElevationType.Hill_3:
                if (there == Types.ElevationType.Hill_2) ret = true;
                break;
            case Types.ElevationType.Hill_4:
                if (there == Types.ElevationType.Hill_3) ret = true;
                break;
            default:
                break;
        }
        return ret;
    }

  



    /// <summary>
    /// Tests worldpos against six triangles, each made of the centre and two consecutive corners. A
    /// hit in corners 0 to 3 keeps h and sets nextHex to the neighbour across that side. A hit in
    /// corners 3 to 0 sets nextHex to the original hex and swaps h to that neighbour. In every case
    /// the side is given only as Top, MiddleRight or Bottom.
    /// </summary>
    Types.SelectedHexside getHexside(ref Hex h, Vector3 worldpos, ref Hex nextHex)
    {
        aPoints[0] = h.getCenter();

        aPoints[1] = h.drawPoints[0];
        aPoints[2] = h.drawPoints[1];
        if (HexField.pointInPolygon(worldpos, aPoints))
        {
            nextHex = h.hNO;
            return Types.SelectedHexside.Top;
        }

        aPoints[1] = h.drawPoints[1];
        aPoints[2] = h.drawPoints[2];
        if (HexField.pointInPolygon(worldpos, aPoints))
        {
            nextHex = h.hO;
            return Types.SelectedHexside.MiddleRight;
        }

        aPoints[1] = h.drawPoints[2];
        aPoints[2] = h.drawPoints[3];
        if (HexField.pointInPolygon(worldpos, aPoints))
        {
            nextHex = h.hSO;
            return Types.SelectedHexside.Bottom;
        }

        // nextHex must take the original hex before h is reassigned below. If no triangle is hit,
        // it stays the original hex and unselected is returned.
        nextHex = h;

        aPoints[1] = h.drawPoints[3];
        aPoints[2] = h.drawPoints[4];
        if (HexField.pointInPolygon(worldpos, aPoints))
        {
            h = h.hSW;
            return Types.SelectedHexside.Top;
        }

        aPoints[1] = h.drawPoints[4];
        aPoints[2] = h.drawPoints[5];
        if (HexField.pointInPolygon(worldpos, aPoints))
        {
            h = h.hW;
            return Types.SelectedHexside.MiddleRight;
        }

        aPoints[1] = h.drawPoints[5];
        aPoints[2] = h.drawPoints[0];
        if (HexField.pointInPolygon(worldpos, aPoints))
        {
            h = h.hNW;
            return Types.SelectedHexside.Bottom;
        }

        return Types.SelectedHexside.unselected;
    }

    public void DebugToHexText(string sLine)
    {
        panelMainEditMap.HexText.text = sLine;
    }

    public void LevelAllSame()
    {
        foreach (Hex h in MapLoader.HexField.getAllGroundHex())
        {
            LevelSame(h);
        }
    }

    /// <summary>
    /// Returns false with nothing changed when crosses are off or there is no prefab. Each hex from
    /// getAllHex(false) gets a cross labelled "S.Z". Story level 1 adds " L1" in black, level 2
    /// adds " L2" in red, and other levels get no label. Labels start hidden.
    /// </summary>
    public bool makeDebugCross(HexField hf)
    {
        if (bMakeDebugCross == false) return false;

        if (!DebugCrossPrefab) return false;

        foreach (DebugCross dbc in aDebugCross)
        {
            Destroy(dbc.gameObject);
        }
        aDebugCross.Clear();

        foreach (Hex h in hf.getAllHex(false))
        {
            DebugCross dbc = Instantiate(DebugCrossPrefab, h.getCenterTop(), Quaternion.identity);
            dbc.transform.parent = DebugCrossFolder.transform;
            aDebugCross.Add(dbc);
            h.debugCross = dbc;

            dbc.m_Camera = MainCamera;

            switch (h.StoryLevel)
            {
                case 0: h.debugCross.setInfoText(h.S.ToString() + "." + h.Z.ToString()); break;
                case 1: h.debugCross.setInfoText(h.S.ToString() + "." + h.Z.ToString() + " L1", DebugCross.DebugColor.Black); break;
                case 2: h.debugCross.setInfoText(h.S.ToString() + "." + h.Z.ToString() + " L2", DebugCross.DebugColor.Red); break;
            }
            h.debugCross.hideInfoText();
        }
        return true;
    }

    /// <summary>
    /// Hides every cross, then shows the debug text for each accessible ring node whose anchor hex
    /// has a cross. Crosses must already exist from makeDebugCross.
    /// </summary>
    public void SetDebugCross(List<RingNode> a)
    {

        foreach (DebugCross dc in aDebugCross)
        {
            dc.Hide();
        }
        foreach (RingNode rn in a)
        {
            if (rn.bAccessible)
            {
                Hex h = rn.AnchorHex;
                if (h.debugCross)
                {
                    h.debugCross.setInfoText(rn.sDebugText);
                    h.debugCross.Show();
                }
            }
        }
    }

    public void ShowDebugHexPoints(List<RingNode> a)
    {
    }
    void MoveMaps()
    {
    }
    /// <summary>
    /// Copies "&lt;name&gt; Map.txt" to "&lt;name&gt;.map" in the draft folder only when the
    /// matching LOS file exists. For example "Hill Map.txt" needs "Hill LOS.txt" and writes
    /// "Hill.map". FileMode.Create overwrites an existing draft, the source stays in place, and
    /// errors are only logged.
    /// </summary>
    public static void MoveMap(string sPath, string sFilename)
    {
        try
        {
            if (File.Exists(sPath + myFunctions.Functions.sGetFolderSeperator() + sFilename.Replace(" Map.txt", " LOS.txt")))
            {
                string sOld = sPath + myFunctions.Functions.sGetFolderSeperator() + sFilename;
                sFilename = sFilename.Replace(" Map.txt", ".map");
                string sNew = myFunctions.Functions.MakePathToDraft(sFilename);
                byte[] data = File.ReadAllBytes(sOld);
                FileStream fs = new FileStream(sNew, FileMode.Create);
                fs.Write(data, 0, data.Length);
                fs.Close();
                Debug.Log("Move Map " + sFilename);
            }
        }
        catch (Exception e)
        {
            Debug.Log("Error in Move Map " + sFilename + " " + e.Message);
        }
    }
    /// <summary>
    /// Takes the map file name and copies the LOS file beside it: "Hill Map.txt" reads "Hill
    /// LOS.txt" and writes draft "Hill.los". A missing LOS file is logged.
    /// </summary>
    public static void MoveLOS(string sPath, string sFilename)
    {
        try
        {
            sFilename = sFilename.Replace(" Map.txt", " LOS.txt") ;
            string sOld = sPath + myFunctions.Functions.sGetFolderSeperator() + sFilename;
            if (File.Exists(sOld))
            {
                sFilename = sFilename.Replace(" LOS.txt", ".los");
                string sNew = myFunctions.Functions.MakePathToDraft(sFilename);
                byte[] data = File.ReadAllBytes(sOld);
                FileStream fs = new FileStream(sNew, FileMode.Create);
                fs.Write(data, 0, data.Length);
                fs.Close();
            }
            else
            {
                Debug.Log("LOS NOT found " + sFilename);
            }
        }
        catch (Exception e)
        {
            Debug.Log("Error in move LOS " + sFilename + " " + e.Message);
        }
    }

    /// <summary>
    /// Returns bare file names without folders, taken from the streaming assets root.
    /// </summary>
    List<string> ListMaps() // find all txt ending in *Map.txt
    {
        List<string> aFound = new List<string>();
        DirectoryInfo dir = new DirectoryInfo(myFunctions.Functions.getStreamingAssetsPath());
        FileInfo[] info = dir.GetFiles("*Map.txt");
        foreach (FileInfo f in info)
        {
            aFound.Add(f.Name);
        }
        return aFound;
    }


    void CreateFinal()
    {
    }

     /// <summary>
     /// Writes the non-blank lines of the draft map, then a line "LOS", then the non-blank lines of
     /// the LOS file. For "Hill.map" it reads "Hill.los" and writes "Hill.final". Paths are joined
     /// by plain concatenation, so both folders need a trailing separator. Kept lines are not
     /// trimmed.
     /// </summary>
     void CreateTheFinal(string sDraftPath, string sFinalPath, string sMapName)
    {
        string sMap = sDraftPath + sMapName;

        string sLOS = sDraftPath + sMapName.Replace(".map", ".los");

        string sNewFile = sFinalPath + sMapName.Replace(".map", ".final");

        StreamReader sr = new StreamReader(sMap);

        List<string> aNewFile = new List<string>();

        if (sr != null)
        {
            string s = "";
            while ((s = sr.ReadLine()) != null)
            {
                if ("" != s.Trim()) aNewFile.Add(s);
            }
            sr.Close();
        }

        aNewFile.Add("LOS");

        StreamReader los = new StreamReader(sLOS);

        if (los != null)
        {
            string s = "";
            while ((s = los.ReadLine()) != null)
            {
                if ("" != s.Trim()) aNewFile.Add(s);
            }
            los.Close();
        }
        StreamWriter w = new StreamWriter(sNewFile);

        foreach (string line in aNewFile)
        {
            w.WriteLine(line);
        }
        w.Close();
    }


     /// <summary>
     /// Lists "*.map" names in StreamingAssets/Maps/Draft, the map names that CreateTheFinal
     /// expects.
     /// </summary>
     List<string> ListDrafts() // Drafts
    {
        List<string> aFound = new List<string>();
        string sSepa = myFunctions.Functions.sGetFolderSeperator();
        DirectoryInfo dir = new DirectoryInfo(Application.streamingAssetsPath + sSepa + "Maps" + sSepa + "Draft" + sSepa  );
        FileInfo[] info = dir.GetFiles("*.map");
        foreach (FileInfo f in info)
        {
            aFound.Add(f.Name);

        }
        return aFound;
    }
}
