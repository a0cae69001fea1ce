/*
 * Reads a map text file into a HexField and turns its records into scene pieces through
 * TerrainManager, HillManager, TreeManager and DekoManager, each of which is handed this loader.
 * It can also write a HexField back out as a draft. LoadFromTextFile first clears the previous map
 * with CleanUp, then sorts the records by tag and replays them in a fixed order, because each kind
 * depends on the ones before it. It keeps the loaded HexField, the header fields and the world for
 * later calls. LoadLosHexValuesForLevel, StartGPUInstancer, CheckNavMesh and the look toggles all
 * work on that loaded state. Init sets the edit flags that the load reads.
 */
using System.Collections.Generic;
using System.IO;
using GPUInstancer;
using myFunctions;
using UnityEngine;

/// <summary>
/// Owns the map of a scene: reads a map file into a HexField and builds its pieces through the
/// managers, keeps the lists every placed piece adds itself to, and writes a HexField back.
/// Map file: a "Map;" header line, then "Hex", "Tile", "Trench", "Building", "Tree" and "Deko"
/// records; a final map adds a "LOS" line followed by the LOS section.
/// </summary>
public class MapLoader : MonoBehaviour
{
    /// <summary>
    /// Every manager call in this class passes this loader as an argument.
    /// </summary>
    [Header("Managers")]
    public TerrainManager TerrainManager;
    public TreeManager TreeManager;
    public HillManager HillManager;
    public DekoManager DekoManager;
    public GPUInstancerPrefabManager prefabManager;

    [Header("Folders")]
    public GameObject HexTileFolder;
    public GameObject HexFolder;
    public GameObject TreesFolder;
    public GameObject TreesNoFogFolder;
    public GameObject TreesFogFolder;

    [Header("Prefabs")]
    public Hill_Tile Hex_TilePrefab;
    public Hill_Tile Hex_Tile_Level_1_Prefab;
    public Hill_Tile Hex_Tile_Level_2_Prefab;
    public Hill_Tile Hex_TileFogPrefab;
    public Hill_Tile Hex_Tile_Level_1_FogPrefab;
    public Hill_Tile Hex_Tile_Level_2_FogPrefab;
    public SandWater SandWaterPrefab;
    public StairCliff StairCliffPrefab;
    public Deko TrenchStairPrefab;
    public Deko TrenchConectorPrefab;
    /// <summary>
    /// CreatePosGrids builds nothing unless both PosGridPrefab and PosGridFlagPrefab are set.
    /// InfantryPositionHexPrefab is optional.
    /// </summary>
    [SerializeField] private PosGrid PosGridPrefab;
    [SerializeField] private PosGridFlag PosGridFlagPrefab;
    [SerializeField] private PositionHex InfantryPositionHexPrefab;

    [Header("Layers")]
    public LayerMask HillLayerMask;
    /// <summary>
    /// These three masks go unchanged into every PosGrid.Init.
    /// </summary>
    [SerializeField] private LayerMask BuildingLayerMask;
    [SerializeField] private LayerMask VehicleLayerMask;
    [SerializeField] private LayerMask GroundLayerMask;

    /// <summary>
    /// LoadFromTextFile replaces this with the field it is given. ToggleRuin and the look toggles
    /// act on whatever is held here.
    /// </summary>
    [HideInInspector] public HexField HexField = new HexField();
    [HideInInspector] public WorldMapEdit worldMapEdit;

    /// <summary>
    /// Cleared and refilled by StartGPUInstancer, then registered with prefabManager as one list.
    /// </summary>
    [HideInInspector] public List<GPUInstancerPrefab> asteroidInstances = new List<GPUInstancerPrefab>();
    [HideInInspector] public List<Tree> aTrees = new List<Tree>();
    [HideInInspector] public List<WallHedge> aWallsHedges = new List<WallHedge>();
    [HideInInspector] public List<Road_Tile> aRoadTiles = new List<Road_Tile>();
    [HideInInspector] public List<Hill_Tile> aHillTiles = new List<Hill_Tile>();
    [HideInInspector] public List<Hex_Tile> aHexTiles = new List<Hex_Tile>();
    [HideInInspector] public List<Trench_Tile> aTrenchTiles = new List<Trench_Tile>();
    [HideInInspector] public List<Deko> aDekos = new List<Deko>();
    [HideInInspector] public List<Deko> aTrenchStairs = new List<Deko>();
    [HideInInspector] public List<Deko> aEditDekos = new List<Deko>();
    [HideInInspector] public List<Building> aBuildings = new List<Building>();
    [HideInInspector] public List<BuildingRoot> aBuildingRoots = new List<BuildingRoot>();
    [HideInInspector] public List<BuildingRoot> aEditBuildingRoots = new List<BuildingRoot>();
    [HideInInspector] public List<SandWater> aSandWater = new List<SandWater>();
    /// <summary>
    /// Filled only by CreatePosGrids, so it stays empty for loads made in the map editor.
    /// </summary>
    private List<PosGrid> aPosGrids = new List<PosGrid>();

    /// <summary>
    /// When set, the load skips sand water and trench stairs.
    /// </summary>
    [HideInInspector] public bool bIsMapOrScenarioEdit;
    /// <summary>
    /// True exactly when Init received a WorldMapEdit. It also gates areas and pos grids, and is
    /// passed to createUpperLevels.
    /// </summary>
    [HideInInspector] public bool bIsMapEdit;
    /// <summary>
    /// Set as the last step of a successful load and cleared by CleanUp. ToggleRuin does nothing
    /// while it is false.
    /// </summary>
    [HideInInspector] public bool bMapIsLoaded;
    [HideInInspector] public bool bIsDirty;
    /// <summary>
    /// Also forced on for the Africa theater, whatever the header's desert flag says.
    /// </summary>
    [HideInInspector] public bool bIsDesert;
    [HideInInspector] public bool bWithWater;
    [HideInInspector] public bool bWithOcean;
    [HideInInspector] public int nOceanDirection;
    [HideInInspector] public Types.ScenarioTheater ScenarioTheater = Types.ScenarioTheater.European;
    [HideInInspector] public MusicClip.AmbientMapType AmbientMapType = MusicClip.AmbientMapType.Country;

    /// <summary>
    /// SetNames derives all four names from one bare name. For example, "Hill.final" gives "Hill",
    /// "Hill.map", "Hill.final" and "Hill.los".
    /// </summary>
    [HideInInspector] public string sMapName = "";
    [HideInInspector] public string sMapFileName = "";
    [HideInInspector] public string sMapFinalFileName = "";
    [HideInInspector] public string sLOSFileName = "";
    /// <summary>
    /// When non-empty, final maps are read from this folder instead of the final folder. Draft
    /// names ending in ".map" ignore it.
    /// </summary>
    [HideInInspector] public string sInstalledLocalFolder = "";

    // Header fields kept from the last load so a save writes them back.
    private int m_nShift_S, m_nShift_Z;
    private Types.ShiftMapDirectionType m_ShiftMapDirectionType = Types.ShiftMapDirectionType.Undefined;
    private string m_sShiftedFromMapName = "";
    /// <summary>
    /// Taken from Init, or from LoadFromTextFile when that gets a non-null world. It is passed to
    /// createHexfield and supplies the pos grid debug flag.
    /// </summary>
    private World m_world;
    /// <summary>
    /// Remembered so LoadLosHexValuesForLevel reads the LOS section from the same source as the
    /// map.
    /// </summary>
    private bool m_bFromResource;

    /// <summary>
    /// The hex size handed to createHexfield.
    /// </summary>
    private const float HexWidth = 3.42f;

    /// <summary>
    /// Does not touch the lists or any loaded map.
    /// </summary>
    public void Init(bool _bIsMapOrScenarioEdit, WorldMapEdit _worldMapEdit = null, World _world = null)
    {
        bIsMapOrScenarioEdit = _bIsMapOrScenarioEdit;
        worldMapEdit = _worldMapEdit;
        bIsMapEdit = _worldMapEdit != null;
        m_world = _world;
        TerrainManager.Init();
    }

    /// <summary>
    /// The double modulo also folds negative and large values. For example, -1 becomes 5 and gives
    /// 0 degrees, and 7 becomes 1 and gives 120 degrees.
    /// </summary>
    public Quaternion DirectionToRotation(int nDirection)
    {
        // Same table as the tile variants: direction n turns (n + 1) * 60 degrees, 5 gives 0.
        int n = ((nDirection % 6) + 6) % 6;
        return Quaternion.Euler(0, ((n + 1) % 6) * 60f, 0);
    }

    /// <summary>
    /// Twelve steps of 30 degrees. For example, -3 folds to 9 and gives 270 degrees.
    /// </summary>
    public Quaternion Direction12ToRotation(int nDirection)
    {
        return Quaternion.Euler(0, (((nDirection % 12) + 12) % 12) * 30f, 0);
    }

    #region Save

    /// <summary>
    /// Writes the draft "Maps/Draft/fileName"; the header names the map after the file.
    /// </summary>
    public void SaveFromHexField(HexField hexField, string fileName)
    {
        List<string> aLines = new List<string>();
        // The field order must match the indices LoadFromTextFile reads: 1 name, 2 maxS, 3 maxZ, 4
        // border, 5 water, 6 ocean, 7 and 8 shift, 9 shift type, 10 ocean direction, 11 desert, 12
        // shifted-from name, 13 theater. The shift fields are the ones kept from the last load.
        aLines.Add("Map;" + fileName.Replace(".map", "") + ";" + hexField.maxS + ";" + hexField.maxZ + ";" + hexField.nBorder + ";"
            + Functions.BoolToString(bWithWater) + ";" + Functions.BoolToString(bWithOcean) + ";"
            + m_nShift_S + ";" + m_nShift_Z + ";" + (int)m_ShiftMapDirectionType + ";" + nOceanDirection + ";"
            + Functions.BoolToString(bIsDesert) + ";" + m_sShiftedFromMapName + ";" + Functions.ScenarioTheaterToString(ScenarioTheater) + ";");

        // The file holds all Hex lines first, then Tile and Trench, then Building, then Tree and
        // Deko. The loader regroups records by tag, so only the order within one tag carries over.
        List<Hex> aHex = hexField.getAllGroundHex();
        foreach (Hex h in aHex)
        {
            aLines.Add("Hex;" + h.sGetMapTerrainValues());
        }
        // sTiles is refilled through ref for each hex. A Tile line is written only when the call
        // returns true.
        string sTiles = "";
        foreach (Hex h in aHex)
        {
            if (h.sGetMapTileValues_forSave(ref sTiles))
            {
                aLines.Add("Tile;" + sTiles);
            }
            if (h.Trench_Tile != null)
            {
                aLines.Add("Trench;" + h.S + ";" + h.Z + ";" + h.Trench_Tile.sName + ";");
            }
        }
        // Buildings come from aBuildingRoots rather than from the hexes. Each record's hex
        // coordinates come from the root's own values.
        foreach (BuildingRoot b in aBuildingRoots)
        {
            aLines.Add("Building;" + b.sGetBuildingRootValues());
        }
        foreach (Hex h in aHex)
        {
            foreach (Tree t in h.aTrees)
            {
                aLines.Add("Tree;" + t.sGetTreeValues(h));
            }
            // Bocage trees are saved as ordinary Tree records. On load, trees of type BocageTree
            // are moved back onto their hexside.
            foreach (Tree t in h.aBocageTrees)
            {
                aLines.Add("Tree;" + t.sGetTreeValues(h));
            }
            foreach (Deko d in h.aDekos)
            {
                aLines.Add("Deko;" + d.sGetDekoValues(h));
            }
        }
        // Overwrites any draft file of the same name.
        File.WriteAllLines(Functions.MakePathToDraft(fileName), aLines);
    }

    #endregion

    #region Load

    /// <summary>
    /// A name ending in ".map" is a draft; any other name is a final map, with or without
    /// ".final", from the final folder, the workshop folder or the resources. bShiftMap moves
    /// every record by the shift in the header (used once, when a shifted map is made).
    /// </summary>
    public void LoadFromTextFile(HexField hexField, string mapName, PanelProgress panelProgress = null, World world = null, bool bShiftMap = false, bool bFromResource = false)
    {
        if (world != null) m_world = world;
        m_bFromResource = bFromResource;
        // Only the map part is read here; the LOS part is read later by LoadLosHexValuesForLevel.
        List<string> aLines = ReadMapLines(mapName, bFromResource, false);
        if (aLines.Count == 0)
        {
            Debug.LogError("Map not found or empty " + mapName);
            // This return comes before CleanUp, so a failed load leaves the previous map, its
            // names and bMapIsLoaded as they were.
            return;
        }
        if (panelProgress != null) panelProgress.SetSubTitel(mapName);

        CleanUp();
        // The name comes from mapName, not from header field 1.
        SetNames(mapName.Replace(".map", "").Replace(".final", ""));
        HexField = hexField;

        // Older headers are shorter: missing fields read as empty.
        List<string> aHeader = new List<string>(aLines[0].Split(';'));
        while (aHeader.Count < 14) aHeader.Add("");
        // The header was padded to 14 fields just above, so indices up to 13 are always present.
        // For example, an 11-field header reads "" for the desert flag, the shifted-from name and
        // the theater.
        int maxS = Functions.StringToInt(aHeader[2]);
        int maxZ = Functions.StringToInt(aHeader[3]);
        int nBorder = Functions.StringToInt(aHeader[4]);
        bWithWater = Functions.StringToBool(aHeader[5]);
        bWithOcean = Functions.StringToBool(aHeader[6]);
        m_nShift_S = Functions.StringToInt(aHeader[7]);
        m_nShift_Z = Functions.StringToInt(aHeader[8]);
        m_ShiftMapDirectionType = Functions.StringToShiftMapDirectionType(aHeader[9]);
        nOceanDirection = Functions.StringToInt(aHeader[10]);
        m_sShiftedFromMapName = aHeader[12];
        ScenarioTheater = Functions.StringToScenarioTheater(aHeader[13]);
        bIsDesert = ScenarioTheater == Types.ScenarioTheater.Africa || Functions.StringToBool(aHeader[11]);
        TerrainManager.bWithWater = bWithWater;
        TerrainManager.bWithOcean = bWithOcean;

        // The whole grid is built before any record is read, so record lookups only need OnBoard
        // and getHex.
        hexField.HexGridTopLeft = hexField.createHexfield(Vector3.zero, HexWidth, maxS, maxZ, nBorder, bWithWater, bWithOcean, m_world);
        hexField.getNeigbours();
        hexField.SetBlockedBorderHex();
        foreach (Hex h in hexField.getAllGroundHex())
        {
            // Non-border ground hexes start at Zero; their Hex records then set the real terrain
            // values.
            if (!h.bIsBorder) h.Elevation = Types.ElevationType.Zero;
        }

        // Records are gathered by kind first, because each kind needs the ones before it.
        int ds = bShiftMap ? m_nShift_S : 0;
        int dz = bShiftMap ? m_nShift_Z : 0;
        Vector3 vShift = new Vector3(ds * hexField.TheHexEdges.topRight.x, 0, -dz * hexField.TheHexEdges.bottomLeft.z);
        Dictionary<string, List<KeyValuePair<Hex, string[]>>> aRecords = new Dictionary<string, List<KeyValuePair<Hex, string[]>>>();
        for (int i = 1; i < aLines.Count; i++)
        {
            string[] w = aLines[i].Split(';');
            // A record needs at least a tag, S, Z and one value. Shorter lines are dropped.
            if (w.Length < 4) continue;
            int s = Functions.StringToInt(w[1]) + ds;
            int z = Functions.StringToInt(w[2]) + dz;
            // Records that fall off the board, or onto a border hex when shifting, are dropped
            // without notice.
            if (!hexField.OnBoard(s, z)) continue;
            Hex h = hexField.getHex(s, z);
            if (bShiftMap && h.bIsBorder) continue;
            // Any tag is stored, but only Hex, Tile, Building, Trench, Tree and Deko are ever read
            // back.
            if (!aRecords.ContainsKey(w[0])) aRecords[w[0]] = new List<KeyValuePair<Hex, string[]>>();
            aRecords[w[0]].Add(new KeyValuePair<Hex, string[]>(h, w));
        }

        // Railroad hexes are noted during the Hex pass but laid only after the roads.
        List<Hex> aRailRoad = new List<Hex>();
        foreach (var r in Records(aRecords, "Hex"))
        {
            bool bIsRailRoad;
            r.Key.SetMapTerrainValues(r.Value, out bIsRailRoad);
            if (bIsRailRoad) aRailRoad.Add(r.Key);
        }
        // Hexside neighbours can only be found once every Hex record has set its terrain.
        List<Hex> aGround = hexField.getAllGroundHex();
        foreach (Hex h in aGround)
        {
            h.findNeighboursHexsides();
        }
        // Upper levels must exist before hill tiles and buildings are placed on them.
        hexField.createUpperLevels(bIsMapEdit);

        // Tile records are read twice. Field 3 places the hill tile now, and fields 4 to 6 place
        // roads after buildings and trenches.
        foreach (var r in Records(aRecords, "Tile"))
        {
            HillManager.setHillTile(r.Key, r.Value[3], this);
        }
        foreach (var r in Records(aRecords, "Building"))
        {
            TerrainManager.LoadBuildingRoot(r.Key, r.Value[3], r.Value[4], this);
        }
        // Upper-level neighbours and row-house hexsides depend on the buildings just loaded.
        hexField.getNeighboursForUpperLevels();
        hexField.getRowHouseHexsides();
        foreach (var r in Records(aRecords, "Trench"))
        {
            HillManager.setTrenchTile(r.Key, r.Value[3], this);
        }
        foreach (var r in Records(aRecords, "Tile"))
        {
            TerrainManager.setRoadTiles(r.Key, r.Value[4], r.Value[5], r.Value[6], this);
        }
        foreach (Hex h in aRailRoad)
        {
            TerrainManager.setRailroad(h, this);
        }
        // Each hex passes only its NO, O and SO sides. Its SW, W and NW sides are the NO, SO and O
        // sides of its neighbours, so each shared side is handled once.
        foreach (Hex h in aGround)
        {
            SetTerrainTiles(h);
            SetWallsHedges(h, h.NOhexSide, Types.SelectedHexside.Top);
            SetWallsHedges(h, h.OhexSide, Types.SelectedHexside.MiddleRight);
            SetWallsHedges(h, h.SOhexSide, Types.SelectedHexside.Bottom);
        }
        foreach (var r in Records(aRecords, "Tree"))
        {
            string[] w = r.Value;
            TreeManager.SetTree(r.Key, w[3], w[4], w[5], w[6], w[7], w[8], w[9], this, vShift);
        }
        // Moved only after all Tree records are placed.
        foreach (Tree t in aTrees)
        {
            if (t.treeType == Types.TreeType.BocageTree) t.SetToBocageHexSide();
        }
        foreach (var r in Records(aRecords, "Deko"))
        {
            string[] w = r.Value;
            DekoManager.SetDeko(r.Key, w[3], w[4], w[5], w[6], w[7], w[8], this, vShift);
        }
        // This last per-hex pass runs after trees and dekos. Sand water and trench stairs are
        // built only outside editing.
        foreach (Hex h in aGround)
        {
            h.GetDunes();
            h.CheckTheWire();
            h.Set_DebrisDeko_ID();
            if (!bIsMapOrScenarioEdit)
            {
                TerrainManager.CreateSandWater(h, this, bWithOcean);
                if (h.Trench_Tile != null) SetTrenchStairs(h);
            }
        }
        hexField.gatherBuildingLevels();

        // Areas and pos grids exist only outside the map editor, so CheckNavMesh finds no grids
        // after an editor load.
        if (!bIsMapEdit)
        {
            hexField.createAreas(World.MaxArea);
            CreatePosGrids(hexField);
        }
        AmbientMapType = GetAmbientMapType(aGround);
        // Applies the loaded desert, snow and paved flags to the pieces that were just built.
        SetDesertOn(bIsDesert);
        SetSnowOn(hexField.bSnow);
        SetPavedRoadsOn(hexField.bPavedRoads);
        // Set last, so a load that throws part way leaves the flag false.
        bMapIsLoaded = true;
    }

    /// <summary>
    /// Reads the LOS section (after the "LOS" line) of the final map: "H;S;Z;level" selects the
    /// source hex, each following line adds one line of sight to it.
    /// </summary>
    public void LoadLosHexValuesForLevel(string sMapName, PanelProgress panelProgress)
    {
        // Uses the HexField and source of the last LoadFromTextFile, so it must run after it.
        if (panelProgress != null) panelProgress.SetSubTitel("LOS");
        Hex hFrom = null;
        int nNotFound = 0;
        foreach (string s in ReadMapLines(sMapName, m_bFromResource, true))
        {
            string[] t = s.Split(';');
            // An "H" line with a hex that getHex cannot find leaves hFrom null, so the lines after
            // it are counted as not found.
            if (t[0] == "H" && t.Length > 3)
            {
                hFrom = HexField.getHex(Functions.StringToInt(t[1]), Functions.StringToInt(t[2]), Functions.StringToInt(t[3]));
            }
            else if (hFrom != null && t.Length >= 6)
            {
                hFrom.AddLOStoHex(t[0], t[1], t[2], t[3], t[4], t[5], HexField);
            }
            else
            {
                // Also counts short lines and any lines before the first "H" line.
                nNotFound++;
            }
        }
        if (nNotFound > 0)
        {
            Debug.Log(sMapName + " LOS lines without hex: " + nNotFound);
        }
    }

    /// <summary>
    /// bReadable is set when the final map cannot be played: no map header or no LOS section.
    /// </summary>
    public void ReadHeader(string mapName, ref bool bReadable, ref string sDebugName)
    {
        // Always reads from files, never from resources.
        List<string> aLines = ReadMapLines(mapName, false, false);
        // A valid header needs the "Map;" prefix and at least 14 fields.
        bool bHeader = aLines.Count > 0 && aLines[0].Split(';').Length > 13 && aLines[0].StartsWith("Map;");
        sDebugName = bHeader ? aLines[0].Split(';')[1] : mapName;
        // For example, a final map with a full header but no "LOS" line gives an empty LOS list,
        // so bReadable is set.
        bReadable = !bHeader || ReadMapLines(mapName, false, true).Count == 0;
    }

    /// <summary>
    /// Non-empty lines of the map part, or of the LOS part when bLOS is set.
    /// </summary>
    private List<string> ReadMapLines(string mapName, bool bFromResource, bool bLOS)
    {
        List<string> aLines = new List<string>();
        string[] aAll;
        // Both suffixes are stripped for resource and final paths. The draft test below looks at
        // the unstripped name.
        string sBare = mapName.Replace(".final", "").Replace(".map", "");
        if (bFromResource)
        {
            TextAsset ta = Resources.Load<TextAsset>("Maps/" + sBare);
            if (ta == null) return aLines;
            // Splitting on '\n' leaves '\r' on Windows line endings; the TrimEnd below removes it.
            aAll = ta.text.Split('\n');
        }
        else
        {
            string sPath;
            if (mapName.EndsWith(".map"))
                sPath = Functions.MakePathToDraft(mapName);
            else if (!string.IsNullOrEmpty(sInstalledLocalFolder))
                sPath = sInstalledLocalFolder + Functions.sGetFolderSeperator() + sBare + ".final";
            else
                sPath = Functions.MakePathToFinal(sBare + ".final");
            // A missing file gives an empty list, which callers treat as not found.
            if (!File.Exists(sPath)) return aLines;
            aAll = File.ReadAllLines(sPath);
        }
        bool bInLOS = false;
        foreach (string s in aAll)
        {
            string sLine = s.TrimEnd('\r');
            // Blank lines are never returned. The "LOS" marker line itself is returned by neither
            // part.
            if (sLine.Trim() == "") continue;
            if (sLine.Trim() == "LOS")
            {
                bInLOS = true;
                continue;
            }
            // Lines before the marker belong to the map part and lines after it to the LOS part.
            if (bInLOS == bLOS) aLines.Add(sLine);
        }
        return aLines;
    }

    private static List<KeyValuePair<Hex, string[]>> Records(Dictionary<string, List<KeyValuePair<Hex, string[]>>> a, string sTag)
    {
        List<KeyValuePair<Hex, string[]>> r;
        // An absent tag yields an empty list, so the load loops need no check of their own.
        return a.TryGetValue(sTag, out r) ? r : new List<KeyValuePair<Hex, string[]>>();
    }

    private void SetNames(string sName)
    {
        sMapName = sName;
        sMapFileName = sName + ".map";
        sMapFinalFileName = sName + ".final";
        sLOSFileName = sName + ".los";
    }

    /// <summary>
    /// The hex tiles that follow from the terrain type; trees, graves and reeds come as records.
    /// </summary>
    private void SetTerrainTiles(Hex h)
    {
        switch (h.terrainType)
        {
            case Types.TerrainType.Grain: TerrainManager.setGrain(h, this); break;
            case Types.TerrainType.PlowedField: TerrainManager.setPlowedField(h, this); break;
            case Types.TerrainType.GraveYard: TerrainManager.setGraveYard(h, this); break;
            case Types.TerrainType.Bridge: TerrainManager.setBridge(h, this); break;
            case Types.TerrainType.Marsh: TerrainManager.setMarsh(h, this); break;
            case Types.TerrainType.ShallowWater: TerrainManager.setShore(h, this); break;
            case Types.TerrainType.Sangar: TerrainManager.setSangar(h, this); break;
            case Types.TerrainType.Scrub: TerrainManager.setScrub(h, this); break;
            case Types.TerrainType.Beach:
                // On ocean maps a Beach hex is not handled here. The check below covers it when
                // its elevation is Zero.
                if (!bWithOcean) TerrainManager.setBeach(h, this);
                break;
        }
        // On ocean maps every Zero-elevation hex gets a beach, whatever its terrain type.
        if (bWithOcean && h.Elevation == Types.ElevationType.Zero)
        {
            TerrainManager.setBeach(h, this);
        }
        // Water is laid only in depressions, and only on maps with water.
        if (bWithWater && h.Elevation == Types.ElevationType.Depression)
        {
            TerrainManager.setWater(h, this);
        }
    }

    private void SetWallsHedges(Hex h, Types.HexSideType hst, Types.SelectedHexside sh)
    {
        switch (hst)
        {
            case Types.HexSideType.Wall: TerrainManager.SetWall(h, sh, this); break;
            case Types.HexSideType.Bocage: TerrainManager.SetBocage(h, sh, this); break;
            case Types.HexSideType.Hedge: TerrainManager.SetHedge(h, sh, this); break;
            case Types.HexSideType.Cliff: TerrainManager.SetCliff(h, sh, this); break;
            case Types.HexSideType.Dune: TerrainManager.SetDune(h, sh, this); break;
        }
    }

    /// <summary>
    /// A stair where the trench runs into a building, a connector on each of its own three sides
    /// where it joins another trench.
    /// </summary>
    private void SetTrenchStairs(Hex h)
    {
        Trench_Tile tz = h.Trench_Tile;
        // Both arrays use the order NO, O, SO, SW, W, NW, so index i names the same side in each.
        bool[] aOpen = { tz.h_NO, tz.h_O, tz.h_SO, tz.h_SW, tz.h_W, tz.h_NW };
        Hex[] aNext = { h.hNO, h.hO, h.hSO, h.hSW, h.hW, h.hNW };
        for (int i = 0; i < 6; i++)
        {
            Hex n = aNext[i];
            if (!aOpen[i] || n == null || n.bIsNullHex) continue;
            if (n.bIsBuilding)
            {
                // Stairs are placed on any of the six open sides.
                TerrainManager.CreateTrenchStair(h, n, this, tz);
            }
            else if (i < 3 && n.terrainType == Types.TerrainType.Trench)
            {
                TerrainManager.CreateTrenchConector(h, n, this, tz);
            }
        }
    }

    private void CreatePosGrids(HexField hexField)
    {
        if (PosGridPrefab == null || PosGridFlagPrefab == null) return;
        bool bDebug = m_world != null && m_world.bDebugPosGrid;
        foreach (Hex h in hexField.getAllHex(true))
        {
            PosGrid p = Instantiate(PosGridPrefab, h.center, Quaternion.identity);
            PosGridFlag pf = Instantiate(PosGridFlagPrefab, h.center, Quaternion.identity);
            // The flag, and any infantry marker, hang under the grid, so destroying the grid in
            // CleanUp removes them with it.
            p.transform.parent = HexFolder.transform;
            pf.transform.parent = p.transform;
            h.SetPosGrid(p, pf);
            p.Init(h, BuildingLayerMask, VehicleLayerMask, GroundLayerMask, bDebug);
            pf.Init(h);
            aPosGrids.Add(p);
            // Woods and building hexes carry the marker shown while infantry holds a position there.
            if (h.bWoodsOrBuildingForPositionHex && InfantryPositionHexPrefab != null)
            {
                h.InfantryPositionHex = Instantiate(InfantryPositionHexPrefab, h.center, Quaternion.identity);
                h.InfantryPositionHex.transform.parent = p.transform;
                h.InfantryPositionHex.SetHex(h);
                h.InfantryPositionHex.Hide();
            }
        }
        // Runs only after every hex has its grid.
        foreach (BuildingRoot b in aBuildingRoots)
        {
            b.RotatePosGrids(this);
        }
        // Each storey's hex takes the cage hex its building part carries.
        foreach (Building b in aBuildings)
        {
            // Skips storeys with no level hex, and hexes that already have a position hex.
            if (b.LevelHex == null || b.LevelHex.PositionHex != null) continue;
            b.LevelHex.PositionHex = b.GetComponentInChildren<PositionHex>(true);
            if (b.LevelHex.PositionHex != null) b.LevelHex.PositionHex.SetHex(b.LevelHex);
        }
    }

    private MusicClip.AmbientMapType GetAmbientMapType(List<Hex> aGround)
    {
        // An ocean map is always Beach, however much land it has.
        if (bWithOcean) return MusicClip.AmbientMapType.Beach;
        int nBuilding = 0, nWoods = 0, nLand = 0;
        foreach (Hex h in aGround)
        {
            if (h.bIsBorder) continue;
            nLand++;
            if (h.bIsBuilding) nBuilding++;
            if (h.terrainType == Types.TerrainType.Woods || h.terrainType == Types.TerrainType.Birchs) nWoods++;
        }
        // Town needs buildings on more than a sixth of the non-border ground hexes. With 120 such
        // hexes, 21 buildings gives 126 > 120 and Town, while 20 gives 120 and falls through.
        // Forest then needs more than 30 woods. With no land hexes, both tests are 0 > 0 and the
        // map is Country.
        if (nBuilding * 6 > nLand) return MusicClip.AmbientMapType.Town;
        if (nWoods * 4 > nLand) return MusicClip.AmbientMapType.Forest;
        return MusicClip.AmbientMapType.Country;
    }

    #endregion

    #region Scene

    /// <summary>
    /// Each placed piece registers its GPU prefab; the manager then draws them instanced.
    /// </summary>
    public void StartGPUInstancer()
    {
        // Needs a loaded map, because it walks the piece lists.
        if (prefabManager == null) return;
        // Cleared so the list holds only what these InitGPUI calls add. Only hex tiles, hill
        // tiles, trees and walls or hedges are registered.
        asteroidInstances.Clear();
        foreach (Hex_Tile t in aHexTiles) t.InitGPUI(this);
        foreach (Hill_Tile t in aHillTiles) t.InitGPUI(this);
        foreach (Tree t in aTrees) t.InitGPUI(this);
        foreach (WallHedge w in aWallsHedges) w.InitGPUI(this);
        GPUInstancerAPI.RegisterPrefabInstanceList(prefabManager, asteroidInstances);
        GPUInstancerAPI.InitializeGPUInstancer(prefabManager);
    }

    /// <summary>
    /// Runs after the NavMesh is built: moves each soldier spot onto it.
    /// </summary>
    public void CheckNavMesh(List<Hex> aHex)
    {
        foreach (Hex h in aHex)
        {
            // Hexes without a grid, such as all hexes after an editor load, are skipped.
            if (h.PosGrid != null) h.PosGrid.CheckNavMesh();
        }
    }

    /// <summary>
    /// The upper storeys of a ruined building are gone: they take Water terrain and cannot be
    /// entered.
    /// </summary>
    public void AllRuin(List<Hex> aHex)
    {
        foreach (Hex h in aHex)
        {
            // Ground storeys, with StoryLevel 0, keep their terrain.
            if (h.StoryLevel != 0 && h.GroundHex() != null && h.GroundHex().bIsRuin)
            {
                h.terrainType = Types.TerrainType.Water;
            }
        }
    }

    public void ToggleRuin()
    {
        if (!bMapIsLoaded) return;
        foreach (Hex h in HexField.getAllGroundHex())
        {
            h.ToggleRuinInEditMode();
        }
    }

    public void SetOceanDirection(int nDirection)
    {
        nOceanDirection = nDirection;
        foreach (Hex_Tile t in aHexTiles)
        {
            t.SetOceanFoam(bWithOcean, nOceanDirection);
        }
        foreach (SandWater s in aSandWater)
        {
            s.SetOceanFoam(true, bWithOcean, nOceanDirection);
        }
    }

    public void SetDayNight(bool bNight)
    {
        foreach (Deko d in aDekos)
        {
            d.SetSearchLightOn(bNight);
        }
    }

    public void SetDesertOn(bool b)
    {
        bIsDesert = b;
        foreach (Hex h in HexField.getAllGroundHex())
        {
            h.DesertOn(b);
            RefreshLook(h);
        }
        foreach (Road_Tile r in aRoadTiles)
        {
            r.DesertOn(b);
        }
    }

    public void SetSnowOn(bool b)
    {
        // Keeps the current paved flag while changing snow.
        HexField.SetSnowPavedRoads(b, HexField.bPavedRoads);
        foreach (Tree t in aTrees)
        {
            t.SnowOn(b);
        }
        foreach (Deko d in aDekos)
        {
            d.SnowOn(b);
        }
        foreach (Building bu in aBuildings)
        {
            if (b) bu.ShowSnow(); else bu.HideSnow();
        }
        foreach (Hex h in HexField.getAllGroundHex())
        {
            h.SnowOn(b);
            RefreshLook(h);
        }
    }

    public void SetPavedRoadsOn(bool b)
    {
        // Keeps the current snow flag while changing paving.
        HexField.SetSnowPavedRoads(HexField.bSnow, b);
        foreach (Hex h in HexField.getAllGroundHex())
        {
            h.PavedOn(b);
        }
    }

    /// <summary>
    /// Material flags are applied on the next fog change, so the fog state is flipped and back.
    /// </summary>
    private static void RefreshLook(Hex h)
    {
        // The order of the two calls returns each hex to its original fog state: shown in LOS ends
        // with fog hidden, and out of LOS ends with fog shown.
        if (h.bInLOS)
        {
            h.ShowFog();
            h.HideFog();
        }
        else
        {
            h.HideFog();
            h.ShowFog();
        }
    }

    /// <summary>
    /// Destroys every piece of the map and empties the lists; the preview caches of the editor stay.
    /// </summary>
    public void CleanUp()
    {
        // The implicit bool test skips pieces that Unity has already destroyed. Destroy itself is
        // deferred to the end of the frame.
        foreach (Hex_Tile t in aHexTiles) if (t) Destroy(t.gameObject);
        foreach (Hill_Tile t in aHillTiles) if (t) Destroy(t.gameObject);
        foreach (Road_Tile t in aRoadTiles) if (t) Destroy(t.gameObject);
        foreach (Trench_Tile t in aTrenchTiles) if (t) Destroy(t.gameObject);
        foreach (WallHedge w in aWallsHedges) if (w) Destroy(w.gameObject);
        foreach (Tree t in aTrees) if (t) Destroy(t.gameObject);
        foreach (Deko d in aDekos) if (d) Destroy(d.gameObject);
        foreach (Deko d in aTrenchStairs) if (d) Destroy(d.gameObject);
        foreach (SandWater s in aSandWater) if (s) Destroy(s.gameObject);
        foreach (BuildingRoot b in aBuildingRoots) if (b) Destroy(b.gameObject);
        foreach (PosGrid p in aPosGrids) if (p) Destroy(p.gameObject);
        aHexTiles.Clear();
        aHillTiles.Clear();
        aRoadTiles.Clear();
        aTrenchTiles.Clear();
        aWallsHedges.Clear();
        aTrees.Clear();
        aDekos.Clear();
        aTrenchStairs.Clear();
        aSandWater.Clear();
        aBuildingRoots.Clear();
        // aBuildings is only emptied here; its buildings are not destroyed in this method.
        aBuildings.Clear();
        aPosGrids.Clear();
        asteroidInstances.Clear();
        // HexField itself is not reset here.
        bMapIsLoaded = false;
    }

    /// <summary>
    /// CleanUp plus forgetting which map was loaded.
    /// </summary>
    public void cleanUpMap()
    {
        CleanUp();
        sMapName = sMapFileName = sMapFinalFileName = sLOSFileName = "";
        // Resetting the shift fields means the next SaveFromHexField writes zero shift and an
        // Undefined type.
        m_nShift_S = 0;
        m_nShift_Z = 0;
        m_ShiftMapDirectionType = Types.ShiftMapDirectionType.Undefined;
        m_sShiftedFromMapName = "";
        bIsDirty = false;
    }

    #endregion
}
