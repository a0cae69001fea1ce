/*
 * Sets up the map editor scene and runs its file jobs, all through MapLoader and the HexField it
 * holds. Start initialises the loader, cursor, panel and MapEdit, and only then opens input
 * through MapEdit.bStarted. New, load and shift each clear the active tool with ChangeEditMode,
 * rebuild the field, and end in AfterMapLoaded. AfterMapLoaded centres the camera, fills the
 * panel, enables the save buttons and sets MapLoader.bIsDirty, which the panel shows as the
 * finalize state. While a map is open, ActiveEditScrollToggle picks which hover handler runs and
 * how rotation steps, and HideAllEdit and ShowAllEdit switch its previews.
 */
using System.Collections.Generic;
using System.IO;
using myFunctions;
using TMPro;
using UnityEngine;

/// <summary>
/// Core of the map editor scene: references, edit state, scene start, and the file jobs (new,
/// load, save, save as, shift, finalize).
/// </summary>
public partial class WorldMapEdit : MonoBehaviour
{
    [Header("References")]
    public MapLoader MapLoader;
    public MapEdit MapEdit;
    public PanelMainEditMap panelMainEditMap;
    public StrategyCam StrategyCam;
    public MapBuildingHexCursor MapBuildingHexCursor;
    public Camera MainCamera;
    public AudioSource AudioSource;
    public TMP_FontAsset ChineseFont;
    [HideInInspector] public Localization Localization;

    /// <summary>
    /// Read through MapLoader on every access, so it always follows the field the loader holds at
    /// that moment; nothing is cached here.
    /// </summary>
    public HexField HexFieldMapEdit { get { return MapLoader.HexField; } }

    [Header("Folders")]
    public GameObject HexTileFolder;
    public GameObject TreesFolder;
    public GameObject DepotFolder;
    public GameObject DebugCrossFolder;
    public DebugCross DebugCrossPrefab;
    public Material MaterialPlacable;
    public Material Material_Not_Placable;

    [Header("Default Tools")]
    public EditScrollToggle Default_Terrain_ActiveEditScrollToggle;
    public EditScrollToggle Default_Building_ActiveEditScrollToggle;
    public EditScrollToggle Default_WallHedge_ActiveEditScrollToggle;
    public EditScrollToggle Default_Elevation_ActiveEditScrollToggle;
    public EditScrollToggle Default_Road_ActiveEditScrollToggle;
    public EditScrollToggle Default_Deko_ActiveEditScrollToggle;
    public EditScrollToggle Default_Facade_ActiveEditScrollToggle;
    /// <summary>
    /// SetActiveEditScrollToggle records here the tool last chosen on whichever panel is active.
    /// </summary>
    [HideInInspector] public EditScrollToggle Old_Terrain_ActiveEditScrollToggle;
    [HideInInspector] public EditScrollToggle Old_Building_ActiveEditScrollToggle;
    [HideInInspector] public EditScrollToggle Old_WallHedge_ActiveEditScrollToggle;
    [HideInInspector] public EditScrollToggle Old_Elevation_ActiveEditScrollToggle;
    [HideInInspector] public EditScrollToggle Old_Road_ActiveEditScrollToggle;
    [HideInInspector] public EditScrollToggle Old_Deko_ActiveEditScrollToggle;
    [HideInInspector] public EditScrollToggle Old_Facade_ActiveEditScrollToggle;

    [Header("Layers")]
    public LayerMask PathLayerMask;
    public LayerMask RoadLayerMask;
    public LayerMask RockLayerMask;
    public LayerMask TreeLayerMask;
    public LayerMask GroundayerMask;
    public LayerMask GroundLayerMask;
    public LayerMask BrushLayerMask;
    public LayerMask DebrisLayerMask;
    public LayerMask OrchardLayerMask;
    public LayerMask HillLayerMask;
    public LayerMask DragonLayerMask;

    [Header("Audio")]
    public AudioClip StandardEditorButton_AudioClip;
    public AudioClip SaveLOS_AudioClip;
    public AudioClip Remove_AudioClip;
    public AudioClip Rejected_AudioClip;
    public AudioClip Clear_AudioClip;
    public AudioClip GraveYard_AudioClip;
    public AudioClip Woods_AudioClip;
    public AudioClip Trench_AudioClip;
    public AudioClip Stone_AudioClip;
    public AudioClip Grain_AudioClip;
    public AudioClip Bridge_AudioClip;
    public AudioClip Curch_AudioClip;
    public AudioClip Windmill_AudioClip;
    public AudioClip StoneBuilding_AudioClip;
    public AudioClip WoodenBuilding_AudioClip;
    public AudioClip Wall_AudioClip;
    public AudioClip Hedge_AudioClip;
    public AudioClip Road_AudioClip;
    public AudioClip Path_AudioClip;
    public AudioClip Stream_AudioClip;
    public AudioClip RailRoad_AudioClip;
    public AudioClip Elevation_AudioClip;
    public AudioClip Deco_AudioClip;

    // Trees keep at least this distance to paths and roads.
    [Header("Edit")]
    public float fPathDistanceWoods = 1.5f;
    public bool bDebugElevation;
    [HideInInspector] public bool bOceanMapOn;
    [HideInInspector] public bool bWaterMapOn;
    [HideInInspector] public bool bDesertOn;

    /// <summary>
    /// Null means no tool: HooverHex and RotateDecoOrBuilding then do nothing. The file jobs clear
    /// it through ChangeEditMode.
    /// </summary>
    [HideInInspector] public EditScrollToggle ActiveEditScrollToggle;
    [HideInInspector] public BuildingRoot ActiveEditBuildingRoot;
    [HideInInspector] public Deko ActiveEditDeko;
    [HideInInspector] public Hex_Tile ActiveEditHexTile;
    [HideInInspector] public Hex EditRoadHex;
    [HideInInspector] public Hex EditRoadSecondHex;
    [HideInInspector] public Hex EditWallHedgeHex;
    [HideInInspector] public Hex EditWallHedgeOtherHex;
    [HideInInspector] public Hex EditDuneHillHex;
    [HideInInspector] public Types.SelectedHexside EditSelectedHexside;
    [HideInInspector] public Types.HexSideType EditHexSideType;
    [HideInInspector] public Vector3 EditWallsHedgePos;
    [HideInInspector] public Vector3 EditWallsHedgeDrawPoin1;
    [HideInInspector] public Vector3 EditWallsHedgeDrawPoin2;
    private bool m_bOnRemoving;

    /// <summary>
    /// Hex size passed to createHexfield when a new map is built.
    /// </summary>
    private const float HexWidth = 3.42f;
    /// <summary>
    /// PlayerPrefs key holding the last loaded, saved or shifted draft name, with its ".map"
    /// extension.
    /// </summary>
    private const string sLastMapKey = "LastMapEditMap";

    #region Scene

    void Start()
    {
        // Falls back to searching the scene when the Inspector reference is empty.
        if (!MapEdit)
        {
            MapEdit = (MapEdit)FindObjectOfType(typeof(MapEdit));
        }
        // Without a saved "UI_Size" the CanvasScaler keeps its own scale factor.
        if (PlayerPrefs.HasKey("UI_Size"))
        {
            panelMainEditMap.CanvasScaler.scaleFactor = PlayerPrefs.GetFloat("UI_Size");
        }
        Localization = new Localization(Types.LocalizationScene.Mapedit, this, ChineseFont);
        MapLoader.Init(true, this);
        MapBuildingHexCursor.InitBuilding(this, Types.MapStraHexCurserType.Building);
        panelMainEditMap.Init(this);
        MapEdit.init("Map Edit", this);
        // No map is loaded yet, so Save, Save As and Shift start disabled.
        SetMapButtons(false);
        // Set last, so input only reaches the editor once every part above is initialised.
        MapEdit.bStarted = true;
    }

    /// <summary>
    /// A modal dialog is open: the map takes no mouse or key input.
    /// </summary>
    public void SetDialogOn()
    {
        // Previews are hidden first so none stays on screen under the dialog; SetDialogOff turns
        // input back on.
        HideAllEdit();
        MapEdit.bStarted = false;
    }

    public void SetDialogOff()
    {
        MapEdit.bStarted = true;
    }

    /// <summary>
    /// Without a map Save, Save As and Shift are off, so Exit leaves at once.
    /// </summary>
    private void SetMapButtons(bool bOn)
    {
        panelMainEditMap.SaveButton.interactable = bOn;
        panelMainEditMap.SaveAsButton.interactable = bOn;
        panelMainEditMap.ShiftMapButton.interactable = bOn;
        // Turning the buttons off also clears the finalize indication, since no map is open to
        // finalize.
        if (!bOn) panelMainEditMap.SetNotNeedFinalize();
    }

    /// <summary>
    /// Shared last step of new, load and shift. bNeedsFinalize true marks the map dirty and offers
    /// finalize; false marks it as just loaded.
    /// </summary>
    private void AfterMapLoaded(bool bCenterCamera, bool bNeedsFinalize)
    {
        makeDebugCross(HexFieldMapEdit);
        if (bCenterCamera) StrategyCam.SetToCenterOfMap(HexFieldMapEdit, null);
        panelMainEditMap.setWaterDesertContent(MapLoader.bWithWater, MapLoader.bWithOcean, MapLoader.nOceanDirection, MapLoader.bIsDesert);
        panelMainEditMap.SetMapName(MapLoader.sMapName);
        SetMapButtons(true);
        if (bNeedsFinalize)
            bSetDirty();
        else
            bSetJustLoaded();
    }

    private void SetMapNames(string sName)
    {
        // All four names come from one base; for example "Valley" gives Valley.map, Valley.final
        // and Valley.los.
        MapLoader.sMapName = sName;
        MapLoader.sMapFileName = sName + ".map";
        MapLoader.sMapFinalFileName = sName + ".final";
        MapLoader.sLOSFileName = sName + ".los";
    }

    /// <summary>
    /// The map changed in a way that needs a new LOS: finalize is offered.
    /// </summary>
    public void bSetDirty(bool b = true)
    {
        // A false argument leaves the current state as it is; only bSetJustLoaded clears the dirty
        // flag.
        if (!b) return;
        MapLoader.bIsDirty = true;
        panelMainEditMap.SetNeedFinalize();
    }

    public void bSetJustLoaded()
    {
        MapLoader.bIsDirty = false;
        panelMainEditMap.SetNotNeedFinalize();
    }

    /// <summary>
    /// True when h holds something that counts for line of sight, so changing it needs a new LOS.
    /// </summary>
    public bool CheckNeedsDirty(Hex h)
    {
        // Any tree counts, whatever the terrain. Without trees, only these four open terrain types
        // return false; every other terrain type returns true.
        if (h.aTrees.Count > 0) return true;
        switch (h.terrainType)
        {
            case Types.TerrainType.Clear:
            case Types.TerrainType.Beach:
            case Types.TerrainType.PlowedField:
            case Types.TerrainType.ShellHole:
                return false;
        }
        return true;
    }

    /// <summary>
    /// At least a quarter of the playable hexes must have elevation or LOS-blocking terrain.
    /// </summary>
    public bool Check_TooManyEmptyHex_Ok()
    {
        // Border hexes count in neither total. Example: 100 playable hexes with 25 filled gives
        // 100 >= 100, true; with 24 filled, 96 < 100, false. An empty field fails because nAll is
        // 0.
        int nAll = 0, nFilled = 0;
        foreach (Hex h in HexFieldMapEdit.getAllGroundHex())
        {
            if (h.bIsBorder) continue;
            nAll++;
            if (h.Elevation != Types.ElevationType.Zero || h.bIsBuilding
                || h.terrainType == Types.TerrainType.Woods || h.terrainType == Types.TerrainType.Birchs
                || h.terrainType == Types.TerrainType.Scrub || h.terrainType == Types.TerrainType.Orchard
                || h.terrainType == Types.TerrainType.Grain)
            {
                nFilled++;
            }
        }
        return nAll > 0 && nFilled * 4 >= nAll;
    }

    #endregion

    #region Files

    /// <summary>
    /// S and Z include the blocked outer ring; the new map is flat clear ground.
    /// </summary>
    public void createNewMap(int nS, int nZ, int nBorder, string sName, bool bRandom, bool bWater, bool bOcean, Types.ScenarioTheater theater)
    {
        // Clears previews and the active tool before the old map is torn down.
        ChangeEditMode();
        MapLoader.cleanUpMap();
        // An ocean map is always a water map as well.
        MapLoader.bWithWater = bWater || bOcean;
        MapLoader.bWithOcean = bOcean;
        MapLoader.ScenarioTheater = theater;
        // Only the Africa theater makes a desert map; the ocean direction always starts at 0 for a
        // new map.
        MapLoader.bIsDesert = theater == Types.ScenarioTheater.Africa;
        MapLoader.nOceanDirection = 0;
        MapLoader.TerrainManager.bWithWater = MapLoader.bWithWater;
        MapLoader.TerrainManager.bWithOcean = bOcean;
        bWaterMapOn = MapLoader.bWithWater;
        bOceanMapOn = bOcean;
        bDesertOn = MapLoader.bIsDesert;
        SetMapNames(sName);

        HexField hf = HexFieldMapEdit;
        // The returned top-left hex is stored on the field; neighbour links are built next, before
        // the border ring is blocked and the upper levels are created.
        hf.HexGridTopLeft = hf.createHexfield(Vector3.zero, HexWidth, nS, nZ, nBorder, MapLoader.bWithWater, bOcean, null);
        hf.getNeigbours();
        hf.SetBlockedBorderHex();
        foreach (Hex h in hf.getAllGroundHex())
        {
            // Only playable hexes are set flat; border hexes keep what createHexfield gave them.
            if (!h.bIsBorder) h.Elevation = Types.ElevationType.Zero;
        }
        hf.createUpperLevels(true);
        // The ground is levelled as the elevation tool levels it (beach removal reads the tool).
        ActiveEditScrollToggle = Default_Elevation_ActiveEditScrollToggle;
        LevelAllSame();
        // The tool is cleared again so no tool stays selected after the new map appears.
        ActiveEditScrollToggle = null;
        // Set before RandomMap and AfterMapLoaded; StartSaveMap writes nothing while this is
        // false.
        MapLoader.bMapIsLoaded = true;
        if (bRandom)
        {
            RandomMap();
        }
        // A new map always starts dirty, with the camera centred and finalize offered.
        AfterMapLoaded(true, true);
    }

    public void StartLoadingMap(string sFile)
    {
        // Every ".map" is removed and one is appended, so "Hill" and "Hill.map" both become
        // "Hill.map".
        string sFileName = sFile.Replace(".map", "") + ".map";
        // A missing draft is logged and the method returns before ChangeEditMode, so the open map
        // and tool stay unchanged.
        if (!Functions.FileExists(Functions.MakePathToDraft(sFileName)))
        {
            Debug.LogError("Map not found " + sFileName);
            return;
        }
        ChangeEditMode();
        MapLoader.LoadFromTextFile(HexFieldMapEdit, sFileName);
        bWaterMapOn = MapLoader.bWithWater;
        bOceanMapOn = MapLoader.bWithOcean;
        bDesertOn = MapLoader.bIsDesert;
        PlayerPrefs.SetString(sLastMapKey, sFileName);
        // The map needs finalizing unless its final map exists.
        AfterMapLoaded(true, !Functions.FileExists(Functions.MakePathToFinal(MapLoader.sMapFinalFileName)));
        PlayEndLoadSaveAudio();
    }

    /// <summary>
    /// Writes the draft; the lines written are returned (finalize puts them in the final map).
    /// </summary>
    public List<string> StartSaveMap(bool bWriteFile)
    {
        // With no map or no file name nothing is written, and the empty list tells StartShiftMap
        // to stop.
        if (!MapLoader.bMapIsLoaded || MapLoader.sMapFileName == "")
        {
            return new List<string>();
        }
        // The draft is written whatever bWriteFile is; the flag decides only whether the save
        // sound plays.
        MapLoader.SaveFromHexField(HexFieldMapEdit, MapLoader.sMapFileName);
        PlayerPrefs.SetString(sLastMapKey, MapLoader.sMapFileName);
        if (bWriteFile)
        {
            PlayEndLoadSaveAudio();
        }
        // The lines are read back from disk, so the caller gets exactly what was written, header
        // line first.
        return new List<string>(File.ReadAllLines(Functions.MakePathToDraft(MapLoader.sMapFileName)));
    }

    public void StartSaveMapAs(string sName)
    {
        // ".map" is stripped first, then illegal characters, then surrounding spaces.
        sName = Functions.RemoveIllegalChars(sName.Replace(".map", "")).Trim();
        // An empty result or no loaded map saves nothing and leaves the names unchanged.
        if (sName == "" || !MapLoader.bMapIsLoaded)
        {
            return;
        }
        // The names change before saving, so the draft goes to the new file and the old file is
        // left as it was.
        SetMapNames(sName);
        StartSaveMap(true);
        panelMainEditMap.SetMapName(sName);
        // The map becomes dirty only when the new name has no final map; otherwise the previous
        // state is kept, because bSetDirty(false) does nothing.
        bSetDirty(!Functions.FileExists(Functions.MakePathToFinal(MapLoader.sMapFinalFileName)));
    }

    /// <summary>
    /// Up and Down move along S (always an even count, so the columns keep their parity), Left
    /// and Right along Z; nAdd enlarges the map on that axis.
    /// </summary>
    private static void GetShift(int nShift, int nAdd, Types.ShiftMapDirectionType dir, out int ds, out int dz, out int nAddS, out int nAddZ)
    {
        // A direction not handled below leaves all four at 0: no shift and no growth.
        ds = dz = nAddS = nAddZ = 0;
        switch (dir)
        {
            // Example: Up with nShift 2 and nAdd 4 gives ds 2, dz 0, nAddS 4, nAddZ 0.
            case Types.ShiftMapDirectionType.Up: ds = nShift; nAddS = nAdd; break;
            case Types.ShiftMapDirectionType.Down: ds = -nShift; nAddS = nAdd; break;
            case Types.ShiftMapDirectionType.Right: dz = nShift; nAddZ = nAdd; break;
            case Types.ShiftMapDirectionType.Left: dz = -nShift; nAddZ = nAdd; break;
        }
    }

    /// <summary>
    /// Hexes whose content would leave the map are shown in fog.
    /// </summary>
    public void ShiftMapPreview(int nShift, int nAdd, Types.ShiftMapDirectionType dir)
    {
        int ds, dz, nAddS, nAddZ;
        GetShift(nShift, nAdd, dir, out ds, out dz, out nAddS, out nAddZ);
        HexField hf = HexFieldMapEdit;
        foreach (Hex h in hf.getAllGroundHex())
        {
            if (h.bIsBorder) continue;
            // Target of the hex's content after the shift. Targets from 1 to max + add − 2 stay on
            // the map; for example, with maxS 20, nAddS 0 and ds 2, S 17 moves to 19 and is
            // fogged, while S 16 moves to 18 and stays clear.
            int s = h.S + ds, z = h.Z + dz;
            if (s < 1 || z < 1 || s > hf.maxS + nAddS - 2 || z > hf.maxZ + nAddZ - 2)
                h.ShowFog();
            else
                h.HideFog();
        }
    }

    public void PreviewShiftMapOff()
    {
        foreach (Hex h in HexFieldMapEdit.getAllGroundHex())
        {
            h.HideFog();
        }
    }

    /// <summary>
    /// Makes the follow-up map: the current draft is copied under the new name with the shift in
    /// its header, loaded with the shift applied, its hill tiles rebuilt and saved.
    /// </summary>
    public void StartShiftMap(int nShift, int nAdd, Types.ShiftMapDirectionType dir, string sNewFile, string sShiftedFrom)
    {
        int ds, dz, nAddS, nAddZ;
        GetShift(nShift, nAdd, dir, out ds, out dz, out nAddS, out nAddZ);
        // Removes the preview fog before the map is rebuilt.
        PreviewShiftMapOff();
        ChangeEditMode();
        HexField hf = HexFieldMapEdit;
        // The old sizes are kept here because the reload below replaces the field.
        int maxS = hf.maxS, maxZ = hf.maxZ;

        // Buildings that would not fit after the shift are left out.
        List<string> aExcluded = new List<string>();
        foreach (BuildingRoot b in MapLoader.aBuildingRoots)
        {
            // A non-null hex means the building is left out; the "S;Z;" key matches the test on
            // Building lines below.
            Hex hEx = b.getHex_Exlude_From_Shift(MapLoader, ds, dz);
            if (hEx != null) aExcluded.Add(hEx.S + ";" + hEx.Z + ";");
        }

        // The current map is first saved to its own draft without sound, and those lines are the
        // source of the copy; an empty list means no map is loaded, so the shift stops.
        List<string> aLines = StartSaveMap(false);
        if (aLines.Count == 0) return;
        List<string> aNew = new List<string>();
        List<string> aHeader = new List<string>(aLines[0].Split(';'));
        while (aHeader.Count < 14) aHeader.Add("");
        // Only name, size, shift, direction and source fields are replaced; every other header
        // field is copied unchanged.
        aHeader[1] = sNewFile.Replace(".map", "");
        aHeader[2] = (maxS + nAddS).ToString();
        aHeader[3] = (maxZ + nAddZ).ToString();
        aHeader[7] = ds.ToString();
        aHeader[8] = dz.ToString();
        aHeader[9] = ((int)dir).ToString();
        aHeader[12] = sShiftedFrom;
        aNew.Add(string.Join(";", aHeader));
        for (int i = 1; i < aLines.Count; i++)
        {
            string[] w = aLines[i].Split(';');
            // Body lines carry type, S and Z in their first three fields. Coordinates are copied
            // unshifted, since the shift travels in header fields 7 and 8, and lines outside the
            // old playable range 1 to max − 2 are dropped.
            int s = Functions.StringToInt(w[1]), z = Functions.StringToInt(w[2]);
            if (s < 1 || z < 1 || s > maxS - 2 || z > maxZ - 2) continue;
            if (w[0] == "Building" && aExcluded.Contains(s + ";" + z + ";")) continue;
            aNew.Add(aLines[i]);
        }
        File.WriteAllLines(Functions.MakePathToDraft(sNewFile), aNew);

        // Reads back the file just written. The save below uses the file name MapLoader holds
        // after this load.
        MapLoader.LoadFromTextFile(hf, sNewFile, null, null, true);
        // The ground is levelled as in createNewMap, with the elevation tool set only for the
        // call.
        ActiveEditScrollToggle = Default_Elevation_ActiveEditScrollToggle;
        LevelAllSame();
        ActiveEditScrollToggle = null;
        MapLoader.SaveFromHexField(hf, MapLoader.sMapFileName);
        PlayerPrefs.SetString(sLastMapKey, MapLoader.sMapFileName);
        // A shifted map always starts dirty, so finalize is offered.
        AfterMapLoaded(true, true);
    }

    /// <summary>
    /// Reloads the map just saved, so the LOS is computed on the hexes as the game will read them.
    /// </summary>
    public void LoadMapForFinalize()
    {
        // Reads MapLoader.sMapFileName, so the draft must be saved first. Unlike AfterMapLoaded,
        // this moves no camera and changes no panel or dirty state.
        ChangeEditMode();
        MapLoader.LoadFromTextFile(HexFieldMapEdit, MapLoader.sMapFileName);
        makeDebugCross(HexFieldMapEdit);
    }

    public void LoadLOSValuesFromResouceFile()
    {
        // Cleared first so a second read does not append duplicates; if the asset is missing the
        // list stays empty.
        aLOSValues.Clear();
        TextAsset ta = Resources.Load<TextAsset>("LosValues");
        if (ta == null)
        {
            Debug.LogError("Error reading the LosValues ! ");
            return;
        }
        foreach (string s in ta.text.Split('\n'))
        {
            // Strips the carriage return and trailing spaces from each line, so CRLF and LF files
            // read the same; blank lines are skipped.
            string str = s.Replace('\r', ' ').TrimEnd();
            if (str != "") aLOSValues.Add(str);
        }
    }

    #endregion

    #region Edit tools

    /// <summary>
    /// Leaving a mode: previews of the old tool are hidden, the tool of the new mode is set next.
    /// </summary>
    public void ChangeEditMode()
    {
        HideAllEdit();
        DisableEditDeko();
        DisableEditHexTile();
        ActiveEditScrollToggle = null;
    }

    public void SetActiveEditScrollToggle(EditScrollToggle t)
    {
        // The first active panel in this order receives t; if none is active, no stored tool
        // changes.
        if (panelMainEditMap.PanelTerrain.activeSelf) Old_Terrain_ActiveEditScrollToggle = t;
        else if (panelMainEditMap.PanelBuildings.activeSelf) Old_Building_ActiveEditScrollToggle = t;
        else if (panelMainEditMap.PanelWallsHedges.activeSelf) Old_WallHedge_ActiveEditScrollToggle = t;
        else if (panelMainEditMap.PanelElevation.activeSelf) Old_Elevation_ActiveEditScrollToggle = t;
        else if (panelMainEditMap.PanelRoadBridges.activeSelf) Old_Road_ActiveEditScrollToggle = t;
        else if (panelMainEditMap.PanelDeko.activeSelf) Old_Deko_ActiveEditScrollToggle = t;
        else if (panelMainEditMap.PanelFasade.activeSelf) Old_Facade_ActiveEditScrollToggle = t;

        HideAllEdit();
        DisableEditDeko();
        DisableEditHexTile();
        // A building preview is discarded when a non-building tool is chosen, and kept when
        // another building tool is chosen.
        if (ActiveEditBuildingRoot && t.EditContentType != Types.EditContentType.Buildings)
        {
            ActiveEditBuildingRoot.gameObject.SetActive(false);
            ActiveEditBuildingRoot = null;
        }
        ActiveEditScrollToggle = t;
        // Only these content types need preparation; any other type just becomes the active tool.
        // A building toggle without a buildingRoot prepares nothing.
        switch (t.EditContentType)
        {
            case Types.EditContentType.Buildings:
                if (t.buildingRoot != null) PrepareEditBuilding();
                break;
            case Types.EditContentType.Terrain:
                PrepareEditTerrain(t.TerrainType, t.HexRange);
                break;
            case Types.EditContentType.Railway:
                PrepareEditHexTile_Railroad();
                break;
            case Types.EditContentType.Deko:
                PrepareEditDeko();
                break;
        }
        // HideAllEdit above hid the direction cursor; only tools with a direction bring it back.
        if (t.bWithDirection) MapBuildingHexCursor.Show();
        PlayButtonClickAudio();
    }

    public Sprite FindBuildingSprite(int nBuildingID)
    {
        foreach (Sprite s in aBuildingSprites)
        {
            // The first sprite whose name begins with the ID wins, null entries are skipped, and
            // no match returns null.
            if (s != null && Functions.ParseLeadingNumber(s.name) == nBuildingID) return s;
        }
        return null;
    }

    public void HooverHex(Hex h, Vector3 hitPoint, bool bNewHex)
    {
        // With no tool selected, hovering does nothing, and content types not listed below have no
        // preview.
        if (!ActiveEditScrollToggle) return;
        switch (ActiveEditScrollToggle.EditContentType)
        {
            case Types.EditContentType.Terrain:
                HooverTerrain(h, hitPoint, ActiveEditScrollToggle.TerrainType);
                break;
            case Types.EditContentType.Buildings:
                HooverBuilding(h, bNewHex);
                break;
            case Types.EditContentType.Railway:
                HooverRailroad(h, bNewHex);
                break;
            case Types.EditContentType.WallsHedges:
                HooverWallsHedges(h, hitPoint, ActiveEditScrollToggle.WallsHedgesType);
                break;
            case Types.EditContentType.Road:
                switch (ActiveEditScrollToggle.RoadsType)
                {
                    // Road types other than these three show no preview.
                    case Types.EditRoadsType.Dirt: HooverRoads(h, hitPoint); break;
                    case Types.EditRoadsType.Path: HooverPaths(h, hitPoint); break;
                    case Types.EditRoadsType.Stream: HooverStreams(h, hitPoint); break;
                }
                break;
            case Types.EditContentType.Deko:
                HooverDeko(h, hitPoint);
                break;
        }
    }

    /// <summary>
    /// The cursor left the map or went over the GUI: every preview is hidden.
    /// </summary>
    public void HideAllEdit()
    {
        // With no tool selected, the terrain previews are the ones hidden.
        MapLoader.TerrainManager.HideAllEdit(ActiveEditScrollToggle ? ActiveEditScrollToggle.EditContentType : Types.EditContentType.Terrain);
        HideEditBuilding();
        if (ActiveEditDeko) ActiveEditDeko.gameObject.SetActive(false);
        if (ActiveEditHexTile) ActiveEditHexTile.gameObject.SetActive(false);
        MapBuildingHexCursor.Hide();
    }

    public void ShowAllEdit()
    {
        ShowEditBuilding();
        if (ActiveEditDeko) ActiveEditDeko.gameObject.SetActive(true);
        if (ActiveEditHexTile) ActiveEditHexTile.gameObject.SetActive(true);
        // The direction cursor comes back only for tools with a direction.
        if (ActiveEditScrollToggle && ActiveEditScrollToggle.bWithDirection) MapBuildingHexCursor.Show();
    }

    public void DecoOrBuildingRotateRight()
    {
        RotateDecoOrBuilding(1);
    }

    public void DecoOrBuildingRotateLeft()
    {
        RotateDecoOrBuilding(-1);
    }

    /// <summary>
    /// Decorations turn in 12 steps of 30 degrees, buildings and directed tiles in 6 steps.
    /// </summary>
    private void RotateDecoOrBuilding(int nStep)
    {
        if (!ActiveEditScrollToggle) return;
        if (ActiveEditScrollToggle.EditContentType == Types.EditContentType.Deko)
        {
            // Adding 12 keeps a left turn from 0 non-negative: (0 − 1 + 12) % 12 = 11.
            nEditDekoDirection = (nEditDekoDirection + nStep + 12) % 12;
            if (ActiveEditDeko) ActiveEditDeko.transform.rotation = MapLoader.Direction12ToRotation(nEditDekoDirection);
        }
        else if (ActiveEditScrollToggle.bWithDirection)
        {
            // The same wrap in 6 steps: (0 − 1 + 6) % 6 = 5. The decoration check runs first, so a
            // decoration tool always turns in 12 steps, even when it has a direction.
            ChangeEditDirection((nEditBuidlingDirection + nStep + 6) % 6);
        }
    }

    #endregion
}
