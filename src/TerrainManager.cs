/*
 * Builds the 3D terrain of a hex map from prefabs and drives the preview objects shown while
 * editing it. Loader code passes a Hex and a MapLoader to the set* and Set* methods, which clone
 * the matching prefab, place it from the hex centre plus a fixed height offset, rotate it, call
 * its Init, and parent it under one of the loader's folders. Road, path and stream pieces are
 * chosen by matching six per-side flags, taken either from the hex's sides or from a string of
 * '0'/'1' characters, against the same six flags on each prefab. The inspector-assigned "Hoover"
 * objects are single scene instances that the ShowEdit* methods move to a hexside and mark as
 * placeable or not, and that Init and the Hide* methods hide again. Init has to run first so
 * building IDs are parsed and the previews start hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fields come in three kinds: prefabs that the set* and Set* methods clone into the map, "Fog"
/// variants cloned instead when mapLoader.bIsMapOrScenarioEdit is true, and "Hoover" objects, which
/// are single existing instances that are moved and shown rather than cloned. The road, path,
/// stream, railroad, bridge and building lists are searched in order, so when two entries carry the
/// same side flags or ID, the earlier one wins.
/// </summary>
public class TerrainManager : MonoBehaviour
{
	/// <summary>
	/// Picks which list GetStream_Valley_Prefab searches: aStreams_Water_Prefabs when true,
	/// aStreams_Valley_Prefabs when false. Neither overload falls back to the other list on a miss.
	/// </summary>
	[HideInInspector]
    public bool bWithWater = true;

	/// <summary>
	/// Read only by setBeach. setWater reads mapLoader.bWithOcean instead, and CreateSandWater has
	/// a parameter with the same name that hides this field inside that method.
	/// </summary>
	[HideInInspector]
    public bool bWithOcean = true;

	/// <summary>
	/// setGraveYard always clones GraveYardHex_TilePrefab and has no edit-mode branch.
	/// </summary>
	[HeaderAttribute("GraveYard Hex_Tile")]
    public Hex_Tile GraveYardHex_TilePrefab;
    public Hex_Tile GraveYardHexFog_TilePrefab;


    /// <summary>
    /// setBridge indexes aBridge_Prefabs with h.nRailRoadVariant, so the list needs an entry at
    /// every variant used by a bridge hex. HideAllEdit hides each entry of aBridge_Edit_Prefabs.
    /// </summary>
    [HeaderAttribute("Bridge Hex_Tile Prefabs")]
    public List<Hex_Tile> aBridge_Prefabs = new List<Hex_Tile>();
    public List<Hex_Tile> aBridge_Edit_Prefabs = new List<Hex_Tile>();

	/// <summary>
	/// setBeach uses BeachHex_TilePrefab when this class's bWithOcean or mapLoader.bIsDesert is
	/// true, and otherwise uses SquareHex_TilePrefab.
	/// </summary>
	[HeaderAttribute("Beach Hex_Tile")]
    public Hex_Tile BeachHex_TilePrefab;
    public Hex_Tile BeachHexFog_TilePrefab;
	
	[HeaderAttribute("Scrub Hex_Tile")]
    public Hex_Tile ScrubHex_TilePrefab;

	/// <summary>
	/// Used by setBeach as the beach replacement when there is neither ocean nor desert; that tile
	/// is raised by 0.14.
	/// </summary>
	[HeaderAttribute("Sqaure Hex_Tile")]
    public Hex_Tile SquareHex_TilePrefab;
	public Hex_Tile SquareHexFog_TilePrefab;
	
	/// <summary>
	/// Grain and plowed field each have a normal and a Fog prefab. The Fog one is cloned when
	/// mapLoader.bIsMapOrScenarioEdit is true.
	/// </summary>
	[HeaderAttribute("Grain Hex_Tile")]
    public Hex_Tile GrainHex_TilePrefab;
	public Hex_Tile GrainHexFog_TilePrefab;
    public Hex_Tile EditGrainHex_Tile;


    [HeaderAttribute("PlowedField Hex_Tile")]
    public Hex_Tile PlowedFieldHex_TilePrefab;
    public Hex_Tile PlowedFieldHexFog_TilePrefab;
    public Hex_Tile EditPlowedFieldHex_Tile;



    /// <summary>
    /// setIce clones the Fog prefab in map or scenario edit mode and passes true as the last Init
    /// argument only in that case.
    /// </summary>
    [HeaderAttribute("Ice Hex_Tile")]
    public Hex_Tile IceHex_TilePrefab;
	public Hex_Tile IceHexFog_TilePrefab;
	
	/// <summary>
	/// setWater always clones WaterHex_TilePrefab, whatever the edit mode.
	/// </summary>
	[HeaderAttribute("Water Hex_Tile")]
    public Hex_Tile WaterHex_TilePrefab;
	public Hex_Tile WaterHexFog_TilePrefab;
	
	[HeaderAttribute("Marsh Hex_Tile")]
    public Hex_Tile MarshHex_TilePrefab;
    public Hex_Tile MarshHexFog_TilePrefab;
    /// <summary>
    /// Shore, marsh and sangar follow the same normal/Fog split on mapLoader.bIsMapOrScenarioEdit
    /// as grain.
    /// </summary>
    [HeaderAttribute("Shore Hex_Tile")]
    public Hex_Tile ShoreHex_TilePrefab;
    public Hex_Tile ShoreHexFog_TilePrefab;
    [HeaderAttribute("Sangar Hex_Tile")]
    public Hex_Tile SangarHex_TilePrefab;
    public Hex_Tile SangarHexFog_TilePrefab;


    	/// <summary>
    	/// Preview instances that ShowEditWallHedge moves onto the hexside under the cursor. Init
    	/// and HideAllEdit test them for null before use, but ShowEditWallHedge and
    	/// HideEditWallHedgeCliff call them directly.
    	/// </summary>
    	[HeaderAttribute("Walls Hoover")]
    public WallHedge WallTop;
    public WallHedge WallMiddleRight;
    public WallHedge WallBottom;
    /// <summary>
    /// Cloned by SetWall, one per hexside direction. Top, MiddleRight and Bottom are the only three
    /// directions these methods handle.
    /// </summary>
    [HeaderAttribute("Walls Prefab")]
    public WallHedge WallTopPrefab;
    public WallHedge WallMiddleRightPrefab;
    public WallHedge WallBottomPrefab;



    /// <summary>
    /// Bocage previews are set up in Init and shown by ShowEditWallHedge. Of the Hide* methods
    /// shown here, neither HideAllEdit nor HideEditWallHedgeCliff hides them.
    /// </summary>
    [HeaderAttribute("Bocage Hoover")]
    public WallHedge BocageTop;
    public WallHedge BocageMiddleRight;
    public WallHedge BocageBottom;
    [HeaderAttribute("Bocage Prefab")]
    public WallHedge BocageTopPrefab;
    public WallHedge BocageMiddleRightPrefab;
    public WallHedge BocageBottomPrefab;


    /// <summary>
    /// LoadBuildingRoot matches these by BuildingID, and Init calls ParseBuildingID on each of them
    /// first.
    /// </summary>
    [HeaderAttribute("Building Prefab")]
    public List<BuildingRoot> aBuildingRoot_Prefabs = new List<BuildingRoot>();


    [HeaderAttribute("Hedges Hoover")]
    public WallHedge HedgesTop;
    public WallHedge HedgesMiddleRight;
    public WallHedge HedgesBottom;
    [HeaderAttribute("Hedges Prefab")]
    public WallHedge HedgesTopPrefab;
    public WallHedge HedgesMiddleRightPrefab;
    public WallHedge HedgesBottomPrefab;


    /// <summary>
    /// SetCliff clones these prefabs. The cliff previews are covered by Init, HideAllEdit and
    /// HideEditWallHedgeCliff.
    /// </summary>
    [HeaderAttribute("Cliffs Hoover")]
    public WallHedge CliffTop;
    public WallHedge CliffMiddleRight;
    public WallHedge CliffBottom;
    [HeaderAttribute("Cliffs Prefab")]
    public WallHedge CliffTopPrefab;
    public WallHedge CliffMiddleRightPrefab;
    public WallHedge CliffBottomPrefab;


    /// <summary>
    /// Dune previews are not touched by Init. HideEditWallHedgeCliff and ShowEditWallHedge are the
    /// methods here that hide them.
    /// </summary>
    [HeaderAttribute("Dune Hoover")]
    public WallHedge DuneTop;
    public WallHedge DuneMiddleRight;
    public WallHedge DuneBottom;
    [HeaderAttribute("Dune Prefab")]
    public WallHedge DuneTopPrefab;
    public WallHedge DuneMiddleRightPrefab;
    public WallHedge DuneBottomPrefab;


    /// <summary>
    /// Each Road_Tile carries six flags, h_NW, h_NO, h_O, h_SO, h_SW and h_W. A lookup returns the
    /// first prefab whose six flags all equal the wanted pattern, so every pattern in use needs its
    /// own entry.
    /// </summary>
    [HeaderAttribute("flat Roads Prefab")]
    public List<Road_Tile> aRoads_Flat_Prefabs = new List<Road_Tile>();
    [HeaderAttribute("Hill Roads Prefab")]
    public List<Road_Tile> aRoads_Hill_Prefabs = new List<Road_Tile>();
    [HeaderAttribute("Valley Roads Prefab")]
    public List<Road_Tile> aRoads_Valley_Prefabs = new List<Road_Tile>();
    /// <summary>
    /// Road preview objects moved and shown by ShowEditRoad and hidden by HideEditRoad and
    /// HideAllEdit.
    /// </summary>
    [HeaderAttribute("flat Roads Hoover")]
    public Road_Tile RoadTop;
    public Road_Tile RoadMiddleRight;
    public Road_Tile RoadBottom;



    /// <summary>
    /// Path lists are matched the same way as the road lists. Path strings carry a leading letter,
    /// so their flags are read from characters 1 to 6.
    /// </summary>
    [HeaderAttribute("flat Path Prefab")]
    public List<Road_Tile> aPaths_Flat_Prefabs = new List<Road_Tile>();
    [HeaderAttribute("Hill Path Prefab")]
    public List<Road_Tile> aPaths_Hill_Prefabs = new List<Road_Tile>();
    [HeaderAttribute("Valley Path Prefab")]
    public List<Road_Tile> aPaths_Valley_Prefabs = new List<Road_Tile>();
    [HeaderAttribute("flat Paths Hoover")]
    public Road_Tile PathTop;
    public Road_Tile PathMiddleRight;
    public Road_Tile PathBottom;


    /// <summary>
    /// The stream string overloads also read characters 1 to 6, after the leading letter.
    /// </summary>
    [HeaderAttribute("Flat Stream Prefab")]
    public List<Road_Tile> aStreams_Flat_Prefabs = new List<Road_Tile>();
    [HeaderAttribute("Hill Stream Prefab")]
    public List<Road_Tile> aStreams_Hill_Prefabs = new List<Road_Tile>();
    [HeaderAttribute("Valley Stream Prefab")]
    public List<Road_Tile> aStreams_Valley_Prefabs = new List<Road_Tile>();
    /// <summary>
    /// Searched in place of aStreams_Valley_Prefabs when bWithWater is true.
    /// </summary>
    [HeaderAttribute("Valley Water Prefab")]
    public List<Road_Tile> aStreams_Water_Prefabs = new List<Road_Tile>();
    [HeaderAttribute("flat Streams Hoover")]
    public Road_Tile StreamTop;
    public Road_Tile StreamMiddleRight;
    public Road_Tile StreamBottom;


	/// <summary>
	/// setRailroad indexes aRailRoad_Prefabs by h.nRailRoadVariant and returns without building
	/// anything when the index is at or past the end of the list.
	/// </summary>
	[HeaderAttribute("RailRoad Hex_Tile")]
	public List<Hex_Tile> aRailRoad_Prefabs = new List<Hex_Tile>();
	[HeaderAttribute("RailRoad Fog Hex_Tile")]
	public List<Hex_Tile> aRailRoad_Fog_Prefabs = new List<Hex_Tile>();
	[HeaderAttribute("RailRoad Edit Hex_Tile")]
	public List<Hex_Tile> aRailRoad_Edit_Prefabs = new List<Hex_Tile>();

	/// <summary>
	/// Hides the wall, hedge, road, path, stream and cliff previews, skipping any that are
	/// unassigned. It then hides every bridge edit prefab.
	/// </summary>
	public void HideAllEdit(Types.EditContentType editContentType)
	{
		if (WallTop) WallTop.Hide();
		if (WallMiddleRight) WallMiddleRight.Hide();
		if (WallBottom) WallBottom.Hide();

		if (HedgesTop) HedgesTop.Hide();
		if (HedgesMiddleRight) HedgesMiddleRight.Hide();
		if (HedgesBottom) HedgesBottom.Hide();

		if (RoadTop) RoadTop.Hide();
		if (RoadMiddleRight) RoadMiddleRight.Hide();
		if (RoadBottom) RoadBottom.Hide();

        if (PathTop) PathTop.Hide();
        if (PathMiddleRight) PathMiddleRight.Hide();
        if (PathBottom) PathBottom.Hide();

        if (StreamTop) StreamTop.Hide();
        if (StreamMiddleRight) StreamMiddleRight.Hide();
        if (StreamBottom) StreamBottom.Hide();

        if (CliffTop) CliffTop.Hide();
        if (CliffMiddleRight) CliffMiddleRight.Hide();
        if (CliffBottom) CliffBottom.Hide();

        // No null test is made per element, so every entry of aBridge_Edit_Prefabs must be
        // assigned. An empty list just skips the loop.
        foreach (Hex_Tile t in aBridge_Edit_Prefabs)
        {
            t.Hide();
        }
    }

	/// <summary>
	/// One-time setup. It parses the ID of each building prefab, runs Init on the hedge, wall,
	/// bocage and cliff previews that are assigned, and then hides the edit previews. The road,
	/// path, stream and dune previews get no Init call here.
	/// </summary>
	public void Init()
	{
        // LoadBuildingRoot later compares BuildingID against the parsed scenario value, so this
        // loop runs before any building is loaded.
        foreach (BuildingRoot b in aBuildingRoot_Prefabs)
        {
            b.ParseBuildingID();
        }

		if (HedgesTop) HedgesTop.Init();
		if (HedgesMiddleRight) HedgesMiddleRight.Init();
		if (HedgesBottom) HedgesBottom.Init();

		if (WallTop) WallTop.Init();
		if (WallMiddleRight) WallMiddleRight.Init();
		if (WallBottom) WallBottom.Init();

		if (BocageTop) BocageTop.Init();
		if (BocageMiddleRight) BocageMiddleRight.Init();
		if (BocageBottom) BocageBottom.Init();

        if (CliffTop) CliffTop.Init();
        if (CliffMiddleRight) CliffMiddleRight.Init();
        if (CliffBottom) CliffBottom.Init();

        // Called last so that previews initialised just above do not stay visible before the user
        // picks a hexside.
        HideAllEdit(Types.EditContentType.Buildings);
    }
	
	/// <summary>
	/// Debug helper that writes the prefab count, followed by one "ID name" line per building
	/// prefab, to the Unity log.
	/// </summary>
	private void TestBuildingBrefabs()
	{
        string s = "TestBuildingBrefabs " + aBuildingRoot_Prefabs.Count.ToString() + " " + System.Environment.NewLine;

        foreach (BuildingRoot b in aBuildingRoot_Prefabs)
		{
            s = s + b.BuildingID.ToString() + " " + b.name + System.Environment.NewLine;
        }

        Debug.Log(s);
	}
	
    void Start()
    {
		
	}

    /// <summary>
    /// Moves the preview of the chosen kind (cliff, wall, bocage, hedge or dune) to pos on the
    /// given hexside and shows it with the placeable state. It hides the other two sides of that
    /// same kind. Previews of other kinds are left as they are, so switching kind needs a separate
    /// Hide call. Unknown sides or kinds do nothing.
    /// </summary>
    public void ShowEditWallHedge(Vector3 pos,
                                Types.SelectedHexside sh,
                                bool bWallHedgeCanBePlaced, Types.EditWallsHedgesType wht)
    {
        switch (wht)
        {
            case Types.EditWallsHedgesType.Cliff:
                // In each branch the chosen side is positioned before ShowPlacable, so it appears
                // already at its new place. Example: MiddleRight moves CliffMiddleRight, hides
                // CliffBottom, shows CliffMiddleRight, then hides CliffTop.
                switch (sh)
                {
                    case Types.SelectedHexside.Top:
                        CliffTop.transform.position = pos;
                        CliffBottom.Hide();
                        CliffMiddleRight.Hide();
                        CliffTop.ShowPlacable(bWallHedgeCanBePlaced);
                        break;
                    case Types.SelectedHexside.MiddleRight:
                        CliffMiddleRight.transform.position = pos;
                        CliffBottom.Hide();
                        CliffMiddleRight.ShowPlacable(bWallHedgeCanBePlaced);
                        CliffTop.Hide();
                        break;
                    case Types.SelectedHexside.Bottom:
                        CliffBottom.transform.position = pos;
                        CliffBottom.ShowPlacable(bWallHedgeCanBePlaced);
                        CliffMiddleRight.Hide();
                        CliffTop.Hide();
                        break;
                    default:
                        break;
                }
                break;
            case Types.EditWallsHedgesType.Wall:
                switch (sh)
                {
                    case Types.SelectedHexside.Top:
                        WallTop.transform.position = pos;
                        WallBottom.Hide();
                        WallMiddleRight.Hide();
                        WallTop.ShowPlacable(bWallHedgeCanBePlaced);
                        break;

                    case Types.SelectedHexside.MiddleRight:
                        WallMiddleRight.transform.position = pos;
                        WallBottom.Hide();
                        WallMiddleRight.ShowPlacable(bWallHedgeCanBePlaced);
                        WallTop.Hide();
                        break;

                    case Types.SelectedHexside.Bottom:
                        WallBottom.transform.position = pos;
                        WallBottom.ShowPlacable(bWallHedgeCanBePlaced);
                        WallMiddleRight.Hide();
                        WallTop.Hide();
                        break;
                    default:
                        break;
                }
                break;
            case Types.EditWallsHedgesType.Bocage:
                switch (sh)
                {
                    case Types.SelectedHexside.Top:
                        BocageTop.transform.position = pos;
                        BocageBottom.Hide();
                        BocageMiddleRight.Hide();
                        BocageTop.ShowPlacable(bWallHedgeCanBePlaced);
                        break;

                    case Types.SelectedHexside.MiddleRight:
                        BocageMiddleRight.transform.position = pos;
                        BocageBottom.Hide();
                        BocageMiddleRight.ShowPlacable(bWallHedgeCanBePlaced);
                        BocageTop.Hide();
                        break;

                    case Types.SelectedHexside.Bottom:
                        BocageBottom.transform.position = pos;
                        BocageBottom.ShowPlacable(bWallHedgeCanBePlaced);
                        BocageMiddleRight.Hide();
                        BocageTop.Hide();
                        break;
                    default:
                        break;
                }
                break;
            case Types.EditWallsHedgesType.Hedge:
                switch (sh)
                {
                    case Types.SelectedHexside.Top:
                        HedgesTop.transform.position = pos;
                        HedgesBottom.Hide();
                        HedgesMiddleRight.Hide();
                        HedgesTop.ShowPlacable(bWallHedgeCanBePlaced);
                        break;

                    case Types.SelectedHexside.MiddleRight:
                        HedgesMiddleRight.transform.position = pos;
                        HedgesBottom.Hide();
                        HedgesMiddleRight.ShowPlacable(bWallHedgeCanBePlaced);
                        HedgesTop.Hide();
                        break;

                    case Types.SelectedHexside.Bottom:
                        HedgesBottom.transform.position = pos;
                        HedgesBottom.ShowPlacable(bWallHedgeCanBePlaced);
                        HedgesMiddleRight.Hide();
                        HedgesTop.Hide();
                        break;
                    default:
                        break;
                }
                break;
            case Types.EditWallsHedgesType.Dune:
                switch (sh)
                {
                    case Types.SelectedHexside.Top:
                        DuneTop.transform.position = pos;
                        DuneBottom.Hide();
                        DuneMiddleRight.Hide();
                        DuneTop.ShowPlacable(bWallHedgeCanBePlaced);
                        break;

                    case Types.SelectedHexside.MiddleRight:
                        DuneMiddleRight.transform.position = pos;
                        DuneBottom.Hide();
                        DuneMiddleRight.ShowPlacable(bWallHedgeCanBePlaced);
                        DuneTop.Hide();
                        break;

                    case Types.SelectedHexside.Bottom:
                        DuneBottom.transform.position = pos;
                        DuneBottom.ShowPlacable(bWallHedgeCanBePlaced);
                        DuneMiddleRight.Hide();
                        DuneTop.Hide();
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }
    }

	/// <summary>
	/// Hides all three sides of the wall, hedge, cliff and dune previews. There are no null tests,
	/// so all twelve must be assigned.
	/// </summary>
	public void HideEditWallHedgeCliff()
	{
        WallBottom.Hide();
        WallMiddleRight.Hide();
        WallTop.Hide();
        HedgesTop.Hide();
        HedgesMiddleRight.Hide();
        HedgesBottom.Hide();
        CliffTop.Hide();
        CliffMiddleRight.Hide();
        CliffBottom.Hide();
        DuneTop.Hide();
        DuneMiddleRight.Hide();
        DuneBottom.Hide();

    }

    /// <summary>
    /// Creates one cliff piece on hexside sh of h. It places it with getWallHedgePosition,
    /// initialises it with the hex and side, and parents it under HexTileFolder. Unlike the other
    /// Set* methods, it registers nothing with the GPU instancer.
    /// </summary>
    public void SetCliff(Hex h, Types.SelectedHexside sh, MapLoader mapLoader)
    {
        // A null hex or one flagged bIsNullHex produces nothing. The other Set* methods make no
        // such test before reading h.
        if (h == null) return;
        if (h.bIsNullHex) return;

        switch (sh)
        {
            case Types.SelectedHexside.Top:
                WallHedge t = Instantiate<WallHedge>(CliffTopPrefab);
                t.transform.position = getWallHedgePosition(h, sh);
                t.Init(mapLoader, h, sh);
                t.transform.parent = mapLoader.HexTileFolder.transform;


                break;
            case Types.SelectedHexside.MiddleRight:

                WallHedge m = Instantiate<WallHedge>(CliffMiddleRightPrefab);
                m.transform.position = getWallHedgePosition(h, sh);
                m.Init(mapLoader, h, sh);
                m.transform.parent = mapLoader.HexTileFolder.transform;


                break;
            case Types.SelectedHexside.Bottom:

                WallHedge b = Instantiate<WallHedge>(CliffBottomPrefab);
                b.transform.position = getWallHedgePosition(h, sh);
                b.Init(mapLoader, h, sh);
                b.transform.parent = mapLoader.HexTileFolder.transform;


                break;
            default:
                return;
        }
    }

    /// <summary>
    /// Creates a wall piece for hexside sh. The sequence is: clone the side's prefab, position it,
    /// Init it, pick the parent folder, then register its GPUInstancerPrefab component with
    /// mapLoader.asteroidInstances if it has one. Sides other than the three handled do nothing.
    /// </summary>
    public void SetWall(Hex h, Types.SelectedHexside sh, MapLoader mapLoader)
    {

        switch (sh)
        {
            case Types.SelectedHexside.Top:
                WallHedge t = Instantiate<WallHedge>(WallTopPrefab);
                t.transform.position = getWallHedgePosition(h, sh);
                t.Init(mapLoader, h, sh);
				// bAtDepressionHex is read after Init. Pieces with it set go under TreesFolder;
				// all others go under HexTileFolder.
				if (t.bAtDepressionHex)
				{
					t.transform.parent = mapLoader.TreesFolder.transform;
				}
				else
				{
                    t.transform.parent = mapLoader.HexTileFolder.transform;
                }
                // Only pieces that carry a GPUInstancerPrefab component are added to the loader's
                // asteroidInstances list. Pieces without one are still placed, just not
                // registered.
                GPUInstancer.GPUInstancerPrefab i = t.GetComponent<GPUInstancer.GPUInstancerPrefab>();
                if (i)
                {
                    mapLoader.asteroidInstances.Add(i);

                }
                break;
            case Types.SelectedHexside.MiddleRight:
                WallHedge m = Instantiate<WallHedge>(WallMiddleRightPrefab);
                m.transform.position = getWallHedgePosition(h, sh);
                m.Init(mapLoader, h, sh);
			
				if (m.bAtDepressionHex)
				{
					m.transform.parent = mapLoader.TreesFolder.transform;
				}
				else
				{
                    m.transform.parent = mapLoader.HexTileFolder.transform;
                }

                GPUInstancer.GPUInstancerPrefab i3 = m.GetComponent<GPUInstancer.GPUInstancerPrefab>();
                if (i3)
                {
                    mapLoader.asteroidInstances.Add(i3);

                }
                break;
            case Types.SelectedHexside.Bottom:
                WallHedge b = Instantiate<WallHedge>(WallBottomPrefab);
                b.transform.position = getWallHedgePosition(h, sh);
                b.Init(mapLoader, h, sh);
				if (b.bAtDepressionHex)
				{
					b.transform.parent = mapLoader.TreesFolder.transform;
				}
				else
				{
                    b.transform.parent = mapLoader.HexTileFolder.transform;
                }

                GPUInstancer.GPUInstancerPrefab i2 = b.GetComponent<GPUInstancer.GPUInstancerPrefab>();
                if (i2)
                {
                    mapLoader.asteroidInstances.Add(i2);

                }
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// Same steps as SetWall, using the bocage prefabs, including the depression-based folder
    /// choice and the GPU instancer registration.
    /// </summary>
    public void SetBocage(Hex h, Types.SelectedHexside sh, MapLoader mapLoader)
    {
        // Fixed to false inside the method, so the SetAdditonalTree calls below run only if this
        // local is changed.
        bool bDebug = false;
        switch (sh)
        {
            case Types.SelectedHexside.Top:
                WallHedge t = Instantiate<WallHedge>(BocageTopPrefab);
                t.transform.position = getWallHedgePosition(h, sh);
                t.Init(mapLoader, h, sh);
				if (t.bAtDepressionHex)
				{
					t.transform.parent = mapLoader.TreesFolder.transform;
				}
				else
				{
					t.transform.parent = mapLoader.HexTileFolder.transform;
				}

                if (bDebug) mapLoader.worldMapEdit.SetAdditonalTree(h, t);


                GPUInstancer.GPUInstancerPrefab i = t.GetComponent<GPUInstancer.GPUInstancerPrefab>();
                if (i)
                {
                    mapLoader.asteroidInstances.Add(i);

                }

                break;
            case Types.SelectedHexside.MiddleRight:
                WallHedge m = Instantiate<WallHedge>(BocageMiddleRightPrefab);
                m.transform.position = getWallHedgePosition(h, sh);
                m.Init(mapLoader, h, sh);
				if (m.bAtDepressionHex)
				{
					m.transform.parent = mapLoader.TreesFolder.transform;
				}
				else
				{
                    m.transform.parent = mapLoader.HexTileFolder.transform;
                }

				if (bDebug) mapLoader.worldMapEdit.SetAdditonalTree(h, m);

				
                GPUInstancer.GPUInstancerPrefab i3 = m.GetComponent<GPUInstancer.GPUInstancerPrefab>();
                if (i3)
                {
                    mapLoader.asteroidInstances.Add(i3);

                }
                break;
            case Types.SelectedHexside.Bottom:
                WallHedge b = Instantiate<WallHedge>(BocageBottomPrefab);
                b.transform.position = getWallHedgePosition(h, sh);
                b.Init(mapLoader, h, sh);
				if (b.bAtDepressionHex)
				{
					b.transform.parent = mapLoader.TreesFolder.transform;
				}
				else
				{
                    b.transform.parent = mapLoader.HexTileFolder.transform;
                }

                if (bDebug) mapLoader.worldMapEdit.SetAdditonalTree(h, b);


                GPUInstancer.GPUInstancerPrefab i2 = b.GetComponent<GPUInstancer.GPUInstancerPrefab>();
                if (i2)
                {
                    mapLoader.asteroidInstances.Add(i2);

                }

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Like SetWall, but hedge pieces always go under HexTileFolder, whatever their depression
    /// state, before GPU instancer registration.
    /// </summary>
    public void SetHedge(Hex h, Types.SelectedHexside sh, MapLoader mapLoader)
    {

        switch (sh)
        {
            case Types.SelectedHexside.Top:
                WallHedge t = Instantiate<WallHedge>(HedgesTopPrefab);
                t.transform.position = getWallHedgePosition(h, sh);
                t.Init(mapLoader, h, sh);
                t.transform.parent = mapLoader.HexTileFolder.transform;


                GPUInstancer.GPUInstancerPrefab i = t.GetComponent<GPUInstancer.GPUInstancerPrefab>();
                if (i)
                {
                    mapLoader.asteroidInstances.Add(i);

                }
                break;
            case Types.SelectedHexside.MiddleRight:
                WallHedge m = Instantiate<WallHedge>(HedgesMiddleRightPrefab);
                m.transform.position = getWallHedgePosition(h, sh);
                m.Init(mapLoader, h, sh);
                m.transform.parent = mapLoader.HexTileFolder.transform;


                GPUInstancer.GPUInstancerPrefab i3 = m.GetComponent<GPUInstancer.GPUInstancerPrefab>();
                if (i3)
                {
                    mapLoader.asteroidInstances.Add(i3);

                }
                break;
            case Types.SelectedHexside.Bottom:
                WallHedge b = Instantiate<WallHedge>(HedgesBottomPrefab);
                b.transform.position = getWallHedgePosition(h, sh);
                b.Init(mapLoader, h, sh);
                b.transform.parent = mapLoader.HexTileFolder.transform;


                GPUInstancer.GPUInstancerPrefab i2 = b.GetComponent<GPUInstancer.GPUInstancerPrefab>();
                if (i2)
                {
                    mapLoader.asteroidInstances.Add(i2);

                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Places a dune piece like the other Set* methods. It registers nothing with the GPU
    /// instancer.
    /// </summary>
    public void SetDune(Hex h, Types.SelectedHexside sh, MapLoader mapLoader)
    {

        switch (sh)
        {
            case Types.SelectedHexside.Top:
                WallHedge t = Instantiate<WallHedge>(DuneTopPrefab);
                t.transform.position = getWallHedgePosition(h, sh);
                t.Init(mapLoader, h, sh);
                t.transform.parent = mapLoader.HexTileFolder.transform;
                // On a hex whose Elevation is Hill_1, the piece is turned 180 degrees about the
                // vertical axis on top of the prefab's own rotation. Other elevations keep the
                // prefab rotation.
                if (h.Elevation == Types.ElevationType.Hill_1)
                {
                    t.transform.eulerAngles = t.transform.eulerAngles +(180.0f * Vector3.up);
                }
                break;
            case Types.SelectedHexside.MiddleRight:
                WallHedge m = Instantiate<WallHedge>(DuneMiddleRightPrefab);
                m.transform.position = getWallHedgePosition(h, sh);
                m.Init(mapLoader, h, sh);
                m.transform.parent = mapLoader.HexTileFolder.transform;
                if (h.Elevation == Types.ElevationType.Hill_1)
                {
                    m.transform.eulerAngles = m.transform.eulerAngles + (180.0f * Vector3.up);
                }
                break;
            case Types.SelectedHexside.Bottom:
                WallHedge b = Instantiate<WallHedge>(DuneBottomPrefab);
                b.transform.position = getWallHedgePosition(h, sh);
                b.Init(mapLoader, h, sh);
                b.transform.parent = mapLoader.HexTileFolder.transform;
                if (h.Elevation == Types.ElevationType.Hill_1)
                {
                    b.transform.eulerAngles = b.transform.eulerAngles + (180.0f * Vector3.up);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns the midpoint of the hexside edge between two of h.drawPoints: 0–1 for Top, 1–2 for
    /// MiddleRight, 2–3 for Bottom. The height is the higher of h's centre and the centre of the
    /// neighbour across that side. Example: own centre y 1.0 and hNO centre y 2.5 give a Top piece
    /// at y 2.5. Any other side returns the zero vector.
    /// </summary>
    private Vector3 getWallHedgePosition(Hex h, Types.SelectedHexside sh)
	{
        float fHexCenterHeight = h.getCenter().y;
        Vector3 vCenter = new Vector3();
        switch (sh)
        {
            case Types.SelectedHexside.Top:
                // Taking the maximum puts the piece on the higher of the two hexes that share the
                // edge. The neighbour field read must be non-null for the chosen side.
                fHexCenterHeight = Mathf.Max(fHexCenterHeight, h.hNO.getCenter().y);
                vCenter = CenterVector3(h.drawPoints[0], h.drawPoints[1], fHexCenterHeight);
                break;
            case Types.SelectedHexside.MiddleRight:
                fHexCenterHeight = Mathf.Max(fHexCenterHeight, h.hO.getCenter().y);
                vCenter = CenterVector3(h.drawPoints[1], h.drawPoints[2], fHexCenterHeight);
                break;
            case Types.SelectedHexside.Bottom:
                fHexCenterHeight = Mathf.Max(fHexCenterHeight, h.hSO.getCenter().y);
                vCenter = CenterVector3(h.drawPoints[2], h.drawPoints[3], fHexCenterHeight);
                break;
            default:
                return vCenter;
        }

        return vCenter;
    }

    /// <summary>
    /// Picks the flat road piece for h. On a sloped hex, a side counts only where it is a Road side
    /// and Hill_Tile marks it true. On a hex without slopes, every Road side counts. CheckMapBorder
    /// may then add paired sides. A hex with no counted side returns null silently. A pattern with
    /// no matching prefab logs its six-digit code and returns null.
    /// </summary>
    public Road_Tile GetRoad_Flat_Prefab(Hex h)
    {
        bool h_NW, h_NO, h_O, h_SO, h_SW, h_W;

        // The hill and valley lookups count the sides where Hill_Tile is false, so on a sloped hex
        // each Road side goes to exactly one of the flat or sloped pieces.
        if (h.bHasSlopes == true)
        {
            h_NW = h.NWhexSide == Types.HexSideType.Road && h.Hill_Tile.h_NW == true;
            h_NO = h.NOhexSide == Types.HexSideType.Road && h.Hill_Tile.h_NO == true;
            h_O = h.OhexSide == Types.HexSideType.Road && h.Hill_Tile.h_O == true;
            h_SO = h.SOhexSide == Types.HexSideType.Road && h.Hill_Tile.h_SO == true;
            h_SW = h.SWhexSide == Types.HexSideType.Road && h.Hill_Tile.h_SW == true;
            h_W = h.WhexSide == Types.HexSideType.Road && h.Hill_Tile.h_W == true;
                }
        else
        {
            h_NW = h.NWhexSide == Types.HexSideType.Road;
            h_NO = h.NOhexSide == Types.HexSideType.Road;
            h_O = h.OhexSide == Types.HexSideType.Road;
            h_SO = h.SOhexSide == Types.HexSideType.Road;
            h_SW = h.SWhexSide == Types.HexSideType.Road;
            h_W = h.WhexSide == Types.HexSideType.Road;
        }

        // Must run after the flags are set and before matching, because it can turn extra flags
        // on.
        CheckMapBorder(h, ref h_NW, ref h_NO, ref h_O, ref h_SO, ref h_SW, ref h_W);

        // The comparison binds only to h_W. Because a bool equals true exactly when it is true,
        // the test still means "any side set".
        if (h_NW || h_NO || h_O || h_SO || h_SW || h_W == true)
        {
            foreach (Road_Tile t in aRoads_Flat_Prefabs)
            {
                if (t.h_NW == h_NW && t.h_NO == h_NO && t.h_O == h_O && t.h_SO == h_SO && t.h_SW == h_SW && t.h_W == h_W)
                {
                    return t;
                }
            }

            // Builds the error text from the six flags in the order NW, NO, O, SO, SW, W. Example:
            // roads on NW and SO give "100100".
            string s = "";
            s = AddBool(s, h_NW);
            s = AddBool(s, h_NO);
            s = AddBool(s, h_O);
            s = AddBool(s, h_SO);
            s = AddBool(s, h_SW);
            s = AddBool(s, h_W);
            Debug.LogError("hill Prefab not found: " + s);
        }
        return null;
    }

    /// <summary>
    /// Matches a six-character '0'/'1' road code, read from indices 0 to 5 in the order NW, NO, O,
    /// SO, SW, W. A shorter string throws in getBool. "000000" searches for a prefab with no side
    /// set, and a miss returns null without logging.
    /// </summary>
    public Road_Tile GetRoad_Flat_Prefab(string sH)
    {
        bool h_NW = getBool(sH,0);
        bool h_NO = getBool(sH, 1);
        bool h_O = getBool(sH, 2);
        bool h_SO = getBool(sH, 3);
        bool h_SW = getBool(sH, 4);
        bool h_W = getBool(sH, 5);

        foreach (Road_Tile t in aRoads_Flat_Prefabs)
        {
            if (t.h_NW == h_NW && t.h_NO == h_NO && t.h_O == h_O && t.h_SO == h_SO && t.h_SW == h_SW && t.h_W == h_W)
            {
                return t;
            }
        }

        return null;
    }

    /// <summary>
    /// Feeds 999,999 random six-digit road codes to the string lookup and logs each distinct code
    /// that found no prefab. Only 64 codes exist, so the list of misses holds at most 64 entries.
    /// </summary>
    public void mainTest_Road_Flat()
    {
        string s = "";
        List<string> liS = new List<string>();
        for (int i = 1; i < 1000000; i++)
        {
            s = getRandomRoad();
            // The returned Road_Tile is a Unity object, and comparing it with false is true when
            // the lookup returned null.
            if (GetRoad_Flat_Prefab(s) == false)
            {
                if (liS.Contains(s) == false)
                {
                    liS.Add(s);
                }
            }
        }

        s = "Test > ";
        foreach (string sError in liS)
        {
            s = s + sError + "\n";
        }
        Debug.Log(s + " <");

    }

    /// <summary>
    /// Hill road piece for a sloped hex, taking the Road sides where Hill_Tile's flag is false. A
    /// hex without slopes returns null at once. CheckMapBorder runs here as it does for the flat
    /// lookup.
    /// </summary>
    public Road_Tile GetRoad_Hill_Prefab(Hex h)
    {
        if (h.bHasSlopes == false) return null;

        // The valley lookup builds the same six flags from the same hex, so hill and valley differ
        // only in the prefab list searched.
        bool h_NW = h.NWhexSide == Types.HexSideType.Road && h.Hill_Tile.h_NW == false;
        bool h_NO = h.NOhexSide == Types.HexSideType.Road && h.Hill_Tile.h_NO == false;
        bool h_O = h.OhexSide == Types.HexSideType.Road && h.Hill_Tile.h_O == false;
        bool h_SO = h.SOhexSide == Types.HexSideType.Road && h.Hill_Tile.h_SO == false;
        bool h_SW = h.SWhexSide == Types.HexSideType.Road && h.Hill_Tile.h_SW == false;
        bool h_W = h.WhexSide == Types.HexSideType.Road && h.Hill_Tile.h_W == false;

        CheckMapBorder(h, ref h_NW, ref h_NO, ref h_O, ref h_SO, ref h_SW, ref h_W);

        if (h_NW || h_NO || h_O || h_SO || h_SW || h_W == true)
        {
            foreach (Road_Tile t in aRoads_Hill_Prefabs)
            {
                if (t.h_NW == h_NW && t.h_NO == h_NO && t.h_O == h_O && t.h_SO == h_SO && t.h_SW == h_SW && t.h_W == h_W)
                {
                    return t;
                }
            }

            string s = "";
            s = AddBool(s, h_NW);
            s = AddBool(s, h_NO);
            s = AddBool(s, h_O);
            s = AddBool(s, h_SO);
            s = AddBool(s, h_SW);
            s = AddBool(s, h_W);
            Debug.LogError("hill Prefab not found: " + s);
        }
        return null;
    }

    public Road_Tile GetRoad_Hill_Prefab(string sH)
    {
        bool h_NW = getBool(sH, 0);
        bool h_NO = getBool(sH, 1);
        bool h_O = getBool(sH, 2);
        bool h_SO = getBool(sH, 3);
        bool h_SW = getBool(sH, 4);
        bool h_W = getBool(sH, 5);

        foreach (Road_Tile t in aRoads_Hill_Prefabs)
        {
            if (t.h_NW == h_NW && t.h_NO == h_NO && t.h_O == h_O && t.h_SO == h_SO && t.h_SW == h_SW && t.h_W == h_W)
            {
                return t;
            }
        }

        return null;
    }

    /// <summary>
    /// Same random sweep as mainTest_Road_Flat, run against aRoads_Hill_Prefabs.
    /// </summary>
    public void mainTest_Road_Hill()
    {
        string s = "";
        List<string> liS = new List<string>();
        for (int i = 1; i < 1000000; i++)
        {
            s = getRandomRoad();
            if (GetRoad_Hill_Prefab(s) == false)
            {
                if (liS.Contains(s) == false)
                {
                    liS.Add(s);
                }
            }
        }

        s = "Test > ";
        foreach (string sError in liS)
        {
            s = s + sError + "\n";
        }
        Debug.Log(s + " <");

    }

    /// <summary>
    /// Valley road piece for a sloped hex. The flags are the same as for the hill lookup, but no
    /// CheckMapBorder pass is made here, and the search runs over aRoads_Valley_Prefabs.
    /// </summary>
    public Road_Tile GetRoad_Valley_Prefab(Hex h)
    {
        if (h.bHasSlopes == false) return null;

        bool h_NW = h.NWhexSide == Types.HexSideType.Road && h.Hill_Tile.h_NW == false;
        bool h_NO = h.NOhexSide == Types.HexSideType.Road && h.Hill_Tile.h_NO == false;
        bool h_O = h.OhexSide == Types.HexSideType.Road && h.Hill_Tile.h_O == false;
        bool h_SO = h.SOhexSide == Types.HexSideType.Road && h.Hill_Tile.h_SO == false;
        bool h_SW = h.SWhexSide == Types.HexSideType.Road && h.Hill_Tile.h_SW == false;
        bool h_W = h.WhexSide == Types.HexSideType.Road && h.Hill_Tile.h_W == false;

        if (h_NW || h_NO || h_O || h_SO || h_SW || h_W == true)
        {
            foreach (Road_Tile t in aRoads_Valley_Prefabs)
            {
                if (t.h_NW == h_NW && t.h_NO == h_NO && t.h_O == h_O && t.h_SO == h_SO && t.h_SW == h_SW && t.h_W == h_W)
                {
                    return t;
                }
            }

            string s = "";
            s = AddBool(s, h_NW);
            s = AddBool(s, h_NO);
            s = AddBool(s, h_O);
            s = AddBool(s, h_SO);
            s = AddBool(s, h_SW);
            s = AddBool(s, h_W);
            Debug.LogError("Valley Road Prefab not found: " + s);
        }
        return null;
    }

    /// <summary>
    /// String form of the valley road lookup. It reads indices 0 to 5 and returns null without
    /// logging when nothing matches.
    /// </summary>
    public Road_Tile GetRoad_Valley_Prefab(string sH)
    {
        bool h_NW = getBool(sH, 0);
        bool h_NO = getBool(sH, 1);
        bool h_O = getBool(sH, 2);
        bool h_SO = getBool(sH, 3);
        bool h_SW = getBool(sH, 4);
        bool h_W = getBool(sH, 5);

        foreach (Road_Tile t in aRoads_Valley_Prefabs)
        {
            if (t.h_NW == h_NW && t.h_NO == h_NO && t.h_O == h_O && t.h_SO == h_SO && t.h_SW == h_SW && t.h_W == h_W)
            {
                return t;
            }
        }

        return null;
    }

    /// <summary>
    /// Random sweep over all road codes against the valley road list. It logs each distinct
    /// unmatched code once.
    /// </summary>
    public void mainTest_Road_Valley()
    {
        string s = "";
        List<string> liS = new List<string>();
        for (int i = 1; i < 1000000; i++)
        {
            s = getRandomRoad();
            if (GetRoad_Valley_Prefab(s) == false)
            {
                if (liS.Contains(s) == false)
                {
                    liS.Add(s);
                }
            }
        }

        s = "Test > ";
        foreach (string sError in liS)
        {
            s = s + sError + "\n";
        }
        Debug.Log(s + " <");

    }

    /// <summary>
    /// Moves the road preview for side sh to pos, shows it with the placeable state, and hides the
    /// other two road previews. There is no default branch, so any other side changes nothing.
    /// </summary>
    public void ShowEditRoad(Vector3 pos,
                                Types.SelectedHexside sh,
                                bool bRoadCanBePlaced)
    {
        switch (sh)
        {
            case Types.SelectedHexside.Top:
                RoadTop.transform.position = pos;
                RoadBottom.Hide();
                RoadMiddleRight.Hide();
                RoadTop.ShowPlacable(bRoadCanBePlaced);
                break;

            case Types.SelectedHexside.MiddleRight:
                RoadMiddleRight.transform.position = pos;
                RoadBottom.Hide();
                RoadMiddleRight.ShowPlacable(bRoadCanBePlaced);
                RoadTop.Hide();
                break;

            case Types.SelectedHexside.Bottom:
                RoadBottom.transform.position = pos;
                RoadBottom.ShowPlacable(bRoadCanBePlaced);
                RoadMiddleRight.Hide();
                RoadTop.Hide();
                break;
        }
    }

    /// <summary>
    /// Hides all three road previews. Each must be assigned, since there is no null test.
    /// </summary>
    public void HideEditRoad()
    {
        RoadBottom.Hide();
        RoadMiddleRight.Hide();
        RoadTop.Hide();
    }


    /// <summary>
    /// Builds up to three road-like pieces on h from stored codes, one each for the flat, hill and
    /// valley layers. An empty string skips its layer. The leading letter picks path ('P'), stream
    /// ('S') or road (neither), and the matching Get*_Prefab string overload picks the prefab. Each
    /// found prefab is cloned, lowered by roadDownShift, initialised with the layer's Init method
    /// and the side type, and parented under HexTileFolder.
    /// </summary>
    public void setRoadTiles(Hex h, string sFlatRoadTile, string sHillRoadTile, string sValleyRoadTile, MapLoader mapLoader)
    {
        // Neighbour hexsides are refreshed before the bHasRoad, bHasPath and bHasStream flags are
        // checked and before any piece Init reads the hex.
        h.findNeighboursHexsides();
        
        // A hex with none of road, path or stream gets nothing, even if the strings are not empty.
        if (h.bHasRoad == false &&
            h.bHasPath == false &&
            h.bHasStream == false)
        {
            return;
        }

		Road_Tile t = null;
        Types.HexSideType hst = Types.HexSideType.Road;


        // The flat layer checks only the first character, while the hill and valley layers use
        // Contains. A code such as "P010010" therefore goes to the path lookup in every layer, and
        // a road code, which has only digits, goes to the road lookup.
        if (sFlatRoadTile != "")
        {
            if (sFlatRoadTile[0] == 'P')
			{
				t = GetPath_Flat_Prefab(sFlatRoadTile);
				hst = Types.HexSideType.Path;
			}
            else if (sFlatRoadTile[0] == 'S')
			{
				t = GetStream_Flat_Prefab(sFlatRoadTile);
				hst = Types.HexSideType.Stream;
			}
			else
			{
				t = GetRoad_Flat_Prefab(sFlatRoadTile);
				hst = Types.HexSideType.Road;
			}

			if (t != null)
			{
				Road_Tile r_Instantiated = Instantiate<Road_Tile>(t);
				// roadDownShift drops every road-like piece 0.025 below the hex centre.
				r_Instantiated.transform.position = h.getCenter() + roadDownShift;
				r_Instantiated.InitFlat(mapLoader, h, hst);
				r_Instantiated.transform.parent = mapLoader.HexTileFolder.transform;
			}
        }
        // t is cleared between layers so that a miss in one layer cannot reuse the prefab found
        // for the layer before. hst is always reassigned before it is used.
        t = null;
        if (sHillRoadTile != "")
        {
            if (sHillRoadTile.Contains("P"))
            {
                t = GetPath_Hill_Prefab(sHillRoadTile);
                hst = Types.HexSideType.Path;

            }
            else if (sHillRoadTile.Contains("S"))
			{
				t = GetStream_Hill_Prefab(sHillRoadTile);
				hst = Types.HexSideType.Stream;
			}
			else
			{
				t = GetRoad_Hill_Prefab(sHillRoadTile);
				hst = Types.HexSideType.Road;
			}

			if (t != null)
			{
				Road_Tile r_Instantiated = Instantiate<Road_Tile>(t);
				r_Instantiated.transform.position = h.getCenter() + roadDownShift ;
				r_Instantiated.InitHill(mapLoader, h, hst);
				r_Instantiated.transform.parent = mapLoader.HexTileFolder.transform;
			}
		}
        t = null;

        if (sValleyRoadTile != "")
        {
            // Valley pieces sit 2.435 above the centre plus the common down shift. setWater and
            // setBridge use the same 2.435 offset.
            Vector3 vDown = new Vector3(0, 2.435f, 0);
            if (sValleyRoadTile.Contains("P"))
			{
				t = GetPath_Valley_Prefab(sValleyRoadTile);
				hst = Types.HexSideType.Path;
			}
            else if (sValleyRoadTile.Contains("S"))
			{
				t = GetStream_Valley_Prefab(sValleyRoadTile);
				hst = Types.HexSideType.Stream;
			}
			else
			{
				t = GetRoad_Valley_Prefab(sValleyRoadTile);
				hst = Types.HexSideType.Road;
			}

			if (t != null)
			{
				Road_Tile r_Instantiated = Instantiate<Road_Tile>(t);
				r_Instantiated.transform.position = h.getCenter() + vDown + roadDownShift;
				r_Instantiated.InitValley(mapLoader, h, hst);
				r_Instantiated.transform.parent = mapLoader.HexTileFolder.transform;
			}
		}
    }


    /// <summary>
    /// Flat path piece for h. Sides are counted like in the flat road lookup but for Path sides,
    /// and no CheckMapBorder pass is made. No counted side returns null quietly. A missing pattern
    /// logs its code and returns null.
    /// </summary>
    public Road_Tile GetPath_Flat_Prefab(Hex h)
    {
        bool h_NW, h_NO, h_O, h_SO, h_SW, h_W;

        if (h.bHasSlopes == true)
        {
            h_NW = h.NWhexSide == Types.HexSideType.Path && h.Hill_Tile.h_NW == true;
            h_NO = h.NOhexSide == Types.HexSideType.Path && h.Hill_Tile.h_NO == true;
            h_O = h.OhexSide == Types.HexSideType.Path && h.Hill_Tile.h_O == true;
            h_SO = h.SOhexSide == Types.HexSideType.Path && h.Hill_Tile.h_SO == true;
            h_SW = h.SWhexSide == Types.HexSideType.Path && h.Hill_Tile.h_SW == true;
            h_W = h.WhexSide == Types.HexSideType.Path && h.Hill_Tile.h_W == true;
        }
        else
        {
            h_NW = h.NWhexSide == Types.HexSideType.Path;
            h_NO = h.NOhexSide == Types.HexSideType.Path;
            h_O = h.OhexSide == Types.HexSideType.Path;
            h_SO = h.SOhexSide == Types.HexSideType.Path;
            h_SW = h.SWhexSide == Types.HexSideType.Path;
            h_W = h.WhexSide == Types.HexSideType.Path;
        }

        if (h_NW || h_NO || h_O || h_SO || h_SW || h_W == true)
        {
            foreach (Road_Tile t in aPaths_Flat_Prefabs)
            {
                if (t.h_NW == h_NW && t.h_NO == h_NO && t.h_O == h_O && t.h_SO == h_SO && t.h_SW == h_SW && t.h_W == h_W)
                {
                    return t;
                }
            }

            string s = "";
            s = AddBool(s, h_NW);
            s = AddBool(s, h_NO);
            s = AddBool(s, h_O);
            s = AddBool(s, h_SO);
            s = AddBool(s, h_SW);
            s = AddBool(s, h_W);
            Debug.LogError("hill Prefab not found: " + s);
        }
        return null;
    }

    /// <summary>
    /// Path codes start with a letter, so the flags are read from indices 1 to 6. Example:
    /// "P100100" sets NW and SO. Unlike the road string overload, a miss is logged with the full
    /// code.
    /// </summary>
    public Road_Tile GetPath_Flat_Prefab(string sH)
    {
        bool h_NW = getBool(sH, 1);
        bool h_NO = getBool(sH, 2);
        bool h_O = getBool(sH, 3);
        bool h_SO = getBool(sH, 4);
        bool h_SW = getBool(sH, 5);
        bool h_W = getBool(sH, 6);

        foreach (Road_Tile t in aPaths_Flat_Prefabs)
        {
            if (t.h_NW == h_NW && t.h_NO == h_NO && t.h_O == h_O && t.h_SO == h_SO && t.h_SW == h_SW && t.h_W == h_W)
            {
                return t;
            }
        }

        Debug.LogError("path flat Prefab not found " + sH);

        return null;
    }

    /// <summary>
    /// Random sweep of all "P" codes against the flat path list. Every miss also logs an error
    /// inside GetPath_Flat_Prefab, so a sweep with gaps writes many error lines before the summary.
    /// </summary>
    public void mainTest_Path_Flat()
    {
        string s = "";
        List<string> liS = new List<string>();
        for (int i = 1; i < 1000000; i++)
        {
            s = getRandomPath();
            if (GetPath_Flat_Prefab(s) == false)
            {
                if (liS.Contains(s) == false)
                {
                    liS.Add(s);
                }
            }
        }

        s = "Test > ";
        foreach (string sError in liS)
        {
            s = s + sError + "\n";
        }
        Debug.Log(s + " <");

    }

    /// <summary>
    /// Hill path piece: Path sides where Hill_Tile is false, on sloped hexes only. Hexes without
    /// slopes return null.
    /// </summary>
    public Road_Tile GetPath_Hill_Prefab(Hex h)
    {
        if (h.bHasSlopes == false) return null;

        bool h_NW = h.NWhexSide == Types.HexSideType.Path && h.Hill_Tile.h_NW == false;
        bool h_NO = h.NOhexSide == Types.HexSideType.Path && h.Hill_Tile.h_NO == false;
        bool h_O = h.OhexSide == Types.HexSideType.Path && h.Hill_Tile.h_O == false;
        bool h_SO = h.SOhexSide == Types.HexSideType.Path && h.Hill_Tile.h_SO == false;
        bool h_SW = h.SWhexSide == Types.HexSideType.Path && h.Hill_Tile.h_SW == false;
        bool h_W = h.WhexSide == Types.HexSideType.Path && h.Hill_Tile.h_W == false;

        if (h_NW || h_NO || h_O || h_SO || h_SW || h_W == true)
        {
            foreach (Road_Tile t in aPaths_Hill_Prefabs)
            {
                if (t.h_NW == h_NW && t.h_NO == h_NO && t.h_O == h_O && t.h_SO == h_SO && t.h_SW == h_SW && t.h_W == h_W)
                {
                    return t;
                }
            }

            string s = "";
            s = AddBool(s, h_NW);
            s = AddBool(s, h_NO);
            s = AddBool(s, h_O);
            s = AddBool(s, h_SO);
            s = AddBool(s, h_SW);
            s = AddBool(s, h_W);
            Debug.LogError("hill Prefab not found: " + s);
        }
        return null;
    }

    /// <summary>
    /// String form of the hill path lookup. It reads indices 1 to 6 and returns null without
    /// logging on a miss.
    /// </summary>
    public Road_Tile GetPath_Hill_Prefab(string sH)
    {
        bool h_NW = getBool(sH,1);
        bool h_NO = getBool(sH, 2);
        bool h_O = getBool(sH, 3);
        bool h_SO = getBool(sH, 4);
        bool h_SW = getBool(sH, 5);
        bool h_W = getBool(sH, 6);

        foreach (Road_Tile t in aPaths_Hill_Prefabs)
        {
            if (t.h_NW == h_NW && t.h_NO == h_NO && t.h_O == h_O && t.h_SO == h_SO && t.h_SW == h_SW && t.h_W == h_W)
            {
                return t;
            }
        }

        return null;
    }

    /// <summary>
    /// Random sweep of "P" codes against aPaths_Hill_Prefabs, logging each distinct miss once.
    /// </summary>
    public void mainTest_Path_Hill()
    {
        string s = "";
        List<string> liS = new List<string>();
        for (int i = 1; i < 1000000; i++)
        {
            s = getRandomPath();
            if (GetPath_Hill_Prefab(s) == false)
            {
                if (liS.Contains(s) == false)
                {
                    liS.Add(s);
                }
            }
        }

        s = "Test > ";
        foreach (string sError in liS)
        {
            s = s + sError + "\n";
        }
        Debug.Log(s + " <");

    }

    /// <summary>
    /// Valley path piece. It uses the same flags as the hill path lookup, searched in
    /// aPaths_Valley_Prefabs.
    /// </summary>
    public Road_Tile GetPath_Valley_Prefab(Hex h)
    {
        if (h.bHasSlopes == false) return null;

        bool h_NW = h.NWhexSide == Types.HexSideType.Path && h.Hill_Tile.h_NW == false;
        bool h_NO = h.NOhexSide == Types.HexSideType.Path && h.Hill_Tile.h_NO == false;
        bool h_O = h.OhexSide == Types.HexSideType.Path && h.Hill_Tile.h_O == false;
        bool h_SO = h.SOhexSide == Types.HexSideType.Path && h.Hill_Tile.h_SO == false;
        bool h_SW = h.SWhexSide == Types.HexSideType.Path && h.Hill_Tile.h_SW == false;
        bool h_W = h.WhexSide == Types.HexSideType.Path && h.Hill_Tile.h_W == false;

        if (h_NW || h_NO || h_O || h_SO || h_SW || h_W == true)
        {
            foreach (Road_Tile t in aPaths_Valley_Prefabs)
            {
                if (t.h_NW == h_NW && t.h_NO == h_NO && t.h_O == h_O && t.h_SO == h_SO && t.h_SW == h_SW && t.h_W == h_W)
                {
                    return t;
                }
            }

            string s = "";
            s = AddBool(s, h_NW);
            s = AddBool(s, h_NO);
            s = AddBool(s, h_O);
            s = AddBool(s, h_SO);
            s = AddBool(s, h_SW);
            s = AddBool(s, h_W);
            Debug.LogError("Valley Path Prefab not found: " + s);
        }
        return null;
    }

    /// <summary>
    /// String form of the valley path lookup. It reads indices 1 to 6 and does not log on a miss.
    /// </summary>
    public Road_Tile GetPath_Valley_Prefab(string sH)
    {
        bool h_NW = getBool(sH,1);
        bool h_NO = getBool(sH, 2);
        bool h_O = getBool(sH, 3);
        bool h_SO = getBool(sH, 4);
        bool h_SW = getBool(sH, 5);
        bool h_W = getBool(sH, 6);

        foreach (Road_Tile t in aPaths_Valley_Prefabs)
        {
            if (t.h_NW == h_NW && t.h_NO == h_NO && t.h_O == h_O && t.h_SO == h_SO && t.h_SW == h_SW && t.h_W == h_W)
            {
                return t;
            }
        }

        return null;
    }

    /// <summary>
    /// Random sweep of "P" codes against the valley path list.
    /// </summary>
    public void mainTest_Path_Valley()
    {
        string s = "";
        List<string> liS = new List<string>();
        for (int i = 1; i < 1000000; i++)
        {
            s = getRandomPath();
            if (GetPath_Valley_Prefab(s) == false)
            {
                if (liS.Contains(s) == false)
                {
                    liS.Add(s);
                }
            }
        }

        s = "Test > ";
        foreach (string sError in liS)
        {
            s = s + sError + "\n";
        }
        Debug.Log(s + " <");

    }

    /// <summary>
    /// Path counterpart of ShowEditRoad. It positions and shows the chosen side and hides the other
    /// two, and it has no default branch.
    /// </summary>
    public void ShowEditPath(Vector3 pos,
                            Types.SelectedHexside sh,
                            bool bPathCanBePlaced)
    {
        switch (sh)
        {
            case Types.SelectedHexside.Top:
                PathTop.transform.position = pos;
                PathBottom.Hide();
                PathMiddleRight.Hide();
                PathTop.ShowPlacable(bPathCanBePlaced);
                break;

            case Types.SelectedHexside.MiddleRight:
                PathMiddleRight.transform.position = pos;
                PathBottom.Hide();
                PathMiddleRight.ShowPlacable(bPathCanBePlaced);
                PathTop.Hide();
                break;

            case Types.SelectedHexside.Bottom:
                PathBottom.transform.position = pos;
                PathBottom.ShowPlacable(bPathCanBePlaced);
                PathMiddleRight.Hide();
                PathTop.Hide();
                break;
        }
    }

    /// <summary>
    /// Hides all three path previews. None of them may be null.
    /// </summary>
    public void HideEditPath()
    {
        PathBottom.Hide();
        PathMiddleRight.Hide();
        PathTop.Hide();
    }

    /// <summary>
    /// Flat stream piece for h, counting Stream sides. On sloped hexes only the sides where
    /// Hill_Tile is true count. Like the flat road lookup, it applies CheckMapBorder before
    /// matching.
    /// </summary>
    public Road_Tile GetStream_Flat_Prefab(Hex h)
    {
        bool h_NW, h_NO, h_O, h_SO, h_SW, h_W;

        if (h.bHasSlopes == true)
        {
            h_NW = h.NWhexSide == Types.HexSideType.Stream && h.Hill_Tile.h_NW == true;
            h_NO = h.NOhexSide == Types.HexSideType.Stream && h.Hill_Tile.h_NO == true;
            h_O = h.OhexSide == Types.HexSideType.Stream && h.Hill_Tile.h_O == true;
            h_SO = h.SOhexSide == Types.HexSideType.Stream && h.Hill_Tile.h_SO == true;
            h_SW = h.SWhexSide == Types.HexSideType.Stream && h.Hill_Tile.h_SW == true;
            h_W = h.WhexSide == Types.HexSideType.Stream && h.Hill_Tile.h_W == true;
        }
        else
        {
            h_NW = h.NWhexSide == Types.HexSideType.Stream;
            h_NO = h.NOhexSide == Types.HexSideType.Stream;
            h_O = h.OhexSide == Types.HexSideType.Stream;
            h_SO = h.SOhexSide == Types.HexSideType.Stream;
            h_SW = h.SWhexSide == Types.HexSideType.Stream;
            h_W = h.WhexSide == Types.HexSideType.Stream;
        }

        CheckMapBorder(h, ref h_NW, ref h_NO, ref h_O, ref h_SO, ref h_SW, ref h_W);

        if (h_NW || h_NO || h_O || h_SO || h_SW || h_W == true)
        {
            foreach (Road_Tile t in aStreams_Flat_Prefabs)
            {
                if (t.h_NW == h_NW && t.h_NO == h_NO && t.h_O == h_O && t.h_SO == h_SO && t.h_SW == h_SW && t.h_W == h_W)
                {
                    return t;
                }
            }

            string s = "";
            s = AddBool(s, h_NW);
            s = AddBool(s, h_NO);
            s = AddBool(s, h_O);
            s = AddBool(s, h_SO);
            s = AddBool(s, h_SW);
            s = AddBool(s, h_W);
            Debug.LogError("hill Prefab not found: " + s);
        }
        return null;
    }

    /// <summary>
    /// Stream codes carry a leading letter, so the flags come from indices 1 to 6. A miss is logged
    /// with the full code.
    /// </summary>
    public Road_Tile GetStream_Flat_Prefab(string sH)
    {
        bool h_NW = getBool(sH, 1);
        bool h_NO = getBool(sH, 2);
        bool h_O = getBool(sH, 3);
        bool h_SO = getBool(sH, 4);
        bool h_SW = getBool(sH, 5);
        bool h_W = getBool(sH, 6);

        foreach (Road_Tile t in aStreams_Flat_Prefabs)
        {
            if (t.h_NW == h_NW && t.h_NO == h_NO && t.h_O == h_O && t.h_SO == h_SO && t.h_SW == h_SW && t.h_W == h_W)
            {
                return t;
            }
        }

        Debug.LogError("Stream flat Prefab not found " + sH);

        return null;
    }

    /// <summary>
    /// Random sweep of "S" codes against the flat stream list. Each miss also logs inside the
    /// lookup.
    /// </summary>
    public void mainTest_Stream_Flat()
    {
        string s = "";
        List<string> liS = new List<string>();
        for (int i = 1; i < 1000000; i++)
        {
            s = getRandomStream();
            if (GetStream_Flat_Prefab(s) == false)
            {
                if (liS.Contains(s) == false)
                {
                    liS.Add(s);
                }
            }
        }

        s = "Test > ";
        foreach (string sError in liS)
        {
            s = s + sError + "\n";
        }
        Debug.Log(s + " <");

    }

    /// <summary>
    /// Hill stream piece: Stream sides where Hill_Tile is false, on sloped hexes only, with a
    /// CheckMapBorder pass before matching.
    /// </summary>
    public Road_Tile GetStream_Hill_Prefab(Hex h)
    {
        if (h.bHasSlopes == false) return null;

        bool h_NW = h.NWhexSide == Types.HexSideType.Stream && h.Hill_Tile.h_NW == false;
        bool h_NO = h.NOhexSide == Types.HexSideType.Stream && h.Hill_Tile.h_NO == false;
        bool h_O = h.OhexSide == Types.HexSideType.Stream && h.Hill_Tile.h_O == false;
        bool h_SO = h.SOhexSide == Types.HexSideType.Stream && h.Hill_Tile.h_SO == false;
        bool h_SW = h.SWhexSide == Types.HexSideType.Stream && h.Hill_Tile.h_SW == false;
        bool h_W = h.WhexSide == Types.HexSideType.Stream && h.Hill_Tile.h_W == false;

        CheckMapBorder(h, ref h_NW, ref h_NO, ref h_O, ref h_SO, ref h_SW, ref h_W);

        if (h_NW || h_NO || h_O || h_SO || h_SW || h_W == true)
        {
            foreach (Road_Tile t in aStreams_Hill_Prefabs)
            {
                if (t.h_NW == h_NW && t.h_NO == h_NO && t.h_O == h_O && t.h_SO == h_SO && t.h_SW == h_SW && t.h_W == h_W)
                {
                    return t;
                }
            }

            string s = "";
            s = AddBool(s, h_NW);
            s = AddBool(s, h_NO);
            s = AddBool(s, h_O);
            s = AddBool(s, h_SO);
            s = AddBool(s, h_SW);
            s = AddBool(s, h_W);
            Debug.LogError("hill Prefab not found: " + s);
        }
        return null;
    }

    /// <summary>
    /// String form of the hill stream lookup. It reads indices 1 to 6 and returns null silently on
    /// a miss.
    /// </summary>
    public Road_Tile GetStream_Hill_Prefab(string sH)
    {
        bool h_NW = getBool(sH, 1);
        bool h_NO = getBool(sH, 2);
        bool h_O = getBool(sH, 3);
        bool h_SO = getBool(sH, 4);
        bool h_SW = getBool(sH, 5);
        bool h_W = getBool(sH, 6);

        foreach (Road_Tile t in aStreams_Hill_Prefabs)
        {
            if (t.h_NW == h_NW && t.h_NO == h_NO && t.h_O == h_O && t.h_SO == h_SO && t.h_SW == h_SW && t.h_W == h_W)
            {
                return t;
            }
        }

        return null;
    }

    /// <summary>
    /// Random sweep of "S" codes against aStreams_Hill_Prefabs.
    /// </summary>
    public void mainTest_Stream_Hill()
    {
        string s = "";
        List<string> liS = new List<string>();
        for (int i = 1; i < 1000000; i++)
        {
            s = getRandomStream();
            if (GetStream_Hill_Prefab(s) == false)
            {
                if (liS.Contains(s) == false)
                {
                    liS.Add(s);
                }
            }
        }

        s = "Test > ";
        foreach (string sError in liS)
        {
            s = s + sError + "\n";
        }
        Debug.Log(s + " <");

    }

    /// <summary>
    /// Valley stream piece. It uses the same flags as the hill stream lookup without a
    /// CheckMapBorder pass, and bWithWater decides which of two lists is searched.
    /// </summary>
    public Road_Tile GetStream_Valley_Prefab(Hex h)
    {
        if (h.bHasSlopes == false) return null;

        bool h_NW = h.NWhexSide == Types.HexSideType.Stream && h.Hill_Tile.h_NW == false;
        bool h_NO = h.NOhexSide == Types.HexSideType.Stream && h.Hill_Tile.h_NO == false;
        bool h_O = h.OhexSide == Types.HexSideType.Stream && h.Hill_Tile.h_O == false;
        bool h_SO = h.SOhexSide == Types.HexSideType.Stream && h.Hill_Tile.h_SO == false;
        bool h_SW = h.SWhexSide == Types.HexSideType.Stream && h.Hill_Tile.h_SW == false;
        bool h_W = h.WhexSide == Types.HexSideType.Stream && h.Hill_Tile.h_W == false;

        if (h_NW || h_NO || h_O || h_SO || h_SW || h_W == true)
        {
            // Only one list is searched. A pattern present only in the other list still ends in
            // the error log and null.
            if (bWithWater)
            {
                foreach (Road_Tile t in aStreams_Water_Prefabs)
                {
                    if (t.h_NW == h_NW && t.h_NO == h_NO && t.h_O == h_O && t.h_SO == h_SO && t.h_SW == h_SW && t.h_W == h_W)
                    {
                        return t;
                    }
                }
            }
            else
            {
                foreach (Road_Tile t in aStreams_Valley_Prefabs)
                {
                    if (t.h_NW == h_NW && t.h_NO == h_NO && t.h_O == h_O && t.h_SO == h_SO && t.h_SW == h_SW && t.h_W == h_W)
                    {
                        return t;
                    }
                }

            }

            string s = "";
            s = AddBool(s, h_NW);
            s = AddBool(s, h_NO);
            s = AddBool(s, h_O);
            s = AddBool(s, h_SO);
            s = AddBool(s, h_SW);
            s = AddBool(s, h_W);
            Debug.LogError("Valley Stream Prefab not found: " + s);
        }
        return null;
    }

    /// <summary>
    /// String form of the valley stream lookup. It reads indices 1 to 6 and picks the list by
    /// bWithWater, like the hex overload.
    /// </summary>
    public Road_Tile GetStream_Valley_Prefab(string sH)
    {
        bool h_NW = getBool(sH, 1);
        bool h_NO = getBool(sH, 2);
        bool h_O = getBool(sH, 3);
        bool h_SO = getBool(sH, 4);
        bool h_SW = getBool(sH, 5);
        bool h_W = getBool(sH, 6);

        if (bWithWater)
        {
            foreach (Road_Tile t in aStreams_Water_Prefabs)
            {
                if (t.h_NW == h_NW && t.h_NO == h_NO && t.h_O == h_O && t.h_SO == h_SO && t.h_SW == h_SW && t.h_W == h_W)
                {
                    return t;
                }
            }
        }
        else
        {
            foreach (Road_Tile t in aStreams_Valley_Prefabs)
            {
                if (t.h_NW == h_NW && t.h_NO == h_NO && t.h_O == h_O && t.h_SO == h_SO && t.h_SW == h_SW && t.h_W == h_W)
                {
                    return t;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Random sweep of "S" codes against whichever valley stream list bWithWater currently selects.
    /// </summary>
    public void mainTest_Stream_Valley()
    {
        string s = "";
        List<string> liS = new List<string>();
        for (int i = 1; i < 1000000; i++)
        {
            s = getRandomStream();
            if (GetStream_Valley_Prefab(s) == false)
            {
                if (liS.Contains(s) == false)
                {
                    liS.Add(s);
                }
            }
        }

        s = "Test > ";
        foreach (string sError in liS)
        {
            s = s + sError + "\n";
        }
        Debug.Log(s + " <");

    }

    /// <summary>
    /// Stream counterpart of ShowEditRoad. It positions and shows one stream preview and hides the
    /// other two.
    /// </summary>
    public void ShowEditStream(Vector3 pos,
                            Types.SelectedHexside sh,
                            bool bStreamCanBePlaced)
    {
        switch (sh)
        {
            case Types.SelectedHexside.Top:
                StreamTop.transform.position = pos;
                StreamBottom.Hide();
                StreamMiddleRight.Hide();
                StreamTop.ShowPlacable(bStreamCanBePlaced);
                break;

            case Types.SelectedHexside.MiddleRight:
                StreamMiddleRight.transform.position = pos;
                StreamBottom.Hide();
                StreamMiddleRight.ShowPlacable(bStreamCanBePlaced);
                StreamTop.Hide();
                break;

            case Types.SelectedHexside.Bottom:
                StreamBottom.transform.position = pos;
                StreamBottom.ShowPlacable(bStreamCanBePlaced);
                StreamMiddleRight.Hide();
                StreamTop.Hide();
                break;
        }
    }

    /// <summary>
    /// Hides all three stream previews. Each must be assigned.
    /// </summary>
    public void HideEditStream()
    {
        StreamBottom.Hide();
        StreamMiddleRight.Hide();
        StreamTop.Hide();
    }

    /// <summary>
    /// Places one ice tile 2.2549999 above the hex centre under HexTileFolder. Outside edit mode it
    /// uses the normal prefab with Init(..., false). In map or scenario edit mode it uses the Fog
    /// prefab with Init(..., true). This method does not change h.terrainType.
    /// </summary>
    public void setIce(Hex h,MapLoader mapLoader)
    {
        Vector3 vCenter = h.getCenter() + new Vector3(0, 2.2549999f, 0);
        if (mapLoader.bIsMapOrScenarioEdit == false)
        {

            Hex_Tile t = Instantiate<Hex_Tile>(IceHex_TilePrefab);
            t.transform.parent = mapLoader.HexTileFolder.transform;
            t.transform.position = vCenter;
            t.Init(mapLoader, h,false);
        }
        else
        {
            Hex_Tile tF = Instantiate<Hex_Tile>(IceHexFog_TilePrefab);
            tF.transform.parent = mapLoader.HexTileFolder.transform;
            tF.transform.position = vCenter;
            tF.Init(mapLoader, h, true);
        }
    }

    /// <summary>
    /// Places a water tile under TreesNoFogFolder, so it is not grouped with the other tiles in
    /// HexTileFolder. The height depends on mapLoader.bWithOcean: 2.435 above the centre with
    /// ocean, 1.635 without.
    /// </summary>
    public void setWater(Hex h, MapLoader mapLoader)
    {
        Hex_Tile t = null;
		Vector3 vCenter = Vector3.zero;
		if (mapLoader.bWithOcean)
		{
			vCenter = h.getCenter() + new Vector3(0, 2.435f, 0);
		}
		else
		{
			vCenter = h.getCenter() + new Vector3(0, 1.635f, 0);
		}

		t = Instantiate<Hex_Tile>(WaterHex_TilePrefab);
		t.transform.parent = mapLoader.TreesNoFogFolder.transform;
		t.transform.position = vCenter;
		t.Init(mapLoader, h, false);
		// Ocean foam is switched on only when the loader has an ocean, using the loader's
		// nOceanDirection.
		if (mapLoader.bWithOcean)
		{
			t.SetOceanFoam(true,mapLoader.nOceanDirection);
		}
	}

    /// <summary>
    /// Places a grain tile 0.38 above the hex centre, turned by TileVariant, and then marks the hex
    /// as Grain. The Fog prefab is used in map or scenario edit mode.
    /// </summary>
    public void setGrain(Hex h, MapLoader mapLoader)
    {

        float r = 0.0f;
        // The rotation is (TileVariant + 1) × 60 degrees, wrapped at 360. For example, 0 gives 60,
        // 2 gives 180 and 5 gives 0. Any value outside 0–5 logs an error and leaves the rotation
        // at 0.
        switch (h.TileVariant)
        {
            case 0:
                r = 60.0f;
                break;
            case 1:
                r = 120.0f;
                break;
            case 2:
                r = 180.0f;
                break;
            case 3:
                r = 240.0f;
                break;
            case 4:
                r = 300.0f;
                break;
            case 5:
                r = 0.0f;
                break;
            default:
                Debug.LogError(" n != 0-6 " + h.TileVariant.ToString());
                break;
        }


        Vector3 vCenter = h.getCenter();
        vCenter.y = vCenter.y + 0.38f;

        if (mapLoader.bIsMapOrScenarioEdit == false)
        {
            Hex_Tile t = Instantiate<Hex_Tile>(GrainHex_TilePrefab);
            t.transform.parent = mapLoader.HexTileFolder.transform;
            t.transform.position = vCenter;
            t.transform.rotation = Quaternion.Euler(0.0f, r, 0.0f);
            t.Init(mapLoader, h,false);
        }
        else
        {
            Hex_Tile tF = Instantiate<Hex_Tile>(GrainHexFog_TilePrefab);
            tF.transform.parent = mapLoader.HexTileFolder.transform;
            tF.transform.position = vCenter;
            tF.transform.rotation = Quaternion.Euler(0.0f, r, 0.0f);
            tF.Init(mapLoader, h, false);
        }
        // The terrain type is set after the tile's Init, so Init still sees the hex's earlier
        // terrainType.
        h.terrainType = Types.TerrainType.Grain;
    }

    /// <summary>
    /// Places a bridge 2.435 above the hex centre. The prefab is picked by nRailRoadVariant and
    /// turned by TileVariant with the same 60-degree mapping as setGrain. InitBridge is called
    /// before parenting and Init after, and then the hex becomes Bridge.
    /// </summary>
    public void setBridge(Hex h, MapLoader mapLoader)
    {
        Hex_Tile t = null;
        
        float r = 0.0f;
        // A variant outside aBridge_Prefabs makes the list indexer throw before anything is
        // placed. setRailroad tests this bound, but this method does not.
        t = Instantiate<Hex_Tile>(aBridge_Prefabs[h.nRailRoadVariant]);

        switch (h.TileVariant)
        {
            case 0:
                r = 60.0f;
                break;
            case 1:
                r = 120.0f;
                break;
            case 2:
                r = 180.0f;
                break;
            case 3:
                r = 240.0f;
                break;
            case 4:
                r = 300.0f;
                break;
            case 5:
                r = 0.0f;
                break;
            default:
                Debug.LogError(" n != 0-6 " + h.TileVariant.ToString());
                break;
        }

        Vector3 vCenter = new Vector3(0, 2.435f, 0) + h.getCenter() ;
        t.transform.position = vCenter;
        t.transform.rotation = Quaternion.Euler(0.0f, r, 0.0f);
        t.InitBridge(mapLoader, h);
        t.transform.parent = mapLoader.HexTileFolder.transform;
        t.Init(mapLoader, h, false);

        h.terrainType = Types.TerrainType.Bridge;
    }

    /// <summary>
    /// Same placement as setGrain (0.38 raise, TileVariant rotation, Fog prefab in edit mode) with
    /// the plowed field prefabs. It sets the hex to PlowedField afterwards.
    /// </summary>
    public void setPlowedField(Hex h, MapLoader mapLoader)
    {

        float r = 0.0f;
        switch (h.TileVariant)
        {
            case 0:
                r = 60.0f;
                break;
            case 1:
                r = 120.0f;
                break;
            case 2:
                r = 180.0f;
                break;
            case 3:
                r = 240.0f;
                break;
            case 4:
                r = 300.0f;
                break;
            case 5:
                r = 0.0f;
                break;
            default:
                Debug.LogError(" n != 0-6 " + h.TileVariant.ToString());
                break;
        }

        Vector3 vCenter = h.getCenter();
        vCenter.y = vCenter.y + 0.38f;

        if (mapLoader.bIsMapOrScenarioEdit == false)
        {
            Hex_Tile t = Instantiate<Hex_Tile>(PlowedFieldHex_TilePrefab);
            t.transform.parent = mapLoader.HexTileFolder.transform;
            t.transform.position = vCenter;
            t.transform.rotation = Quaternion.Euler(0.0f, r, 0.0f);
            t.Init(mapLoader, h, false);
        }
        else
        {
            Hex_Tile tF = Instantiate<Hex_Tile>(PlowedFieldHexFog_TilePrefab);
            tF.transform.parent = mapLoader.HexTileFolder.transform;
            tF.transform.position = vCenter;
            tF.transform.rotation = Quaternion.Euler(0.0f, r, 0.0f);
            tF.Init(mapLoader, h, false);
        }
        h.terrainType = Types.TerrainType.PlowedField;
    }

    /// <summary>
    /// Places a shore tile 1.255 above the centre, with the Fog prefab in edit mode, and marks the
    /// hex as ShallowWater.
    /// </summary>
    public void setShore(Hex h, MapLoader mapLoader)
    {
        Vector3 vShore = new Vector3(0, 1.255f, 0);

        if (mapLoader.bIsMapOrScenarioEdit == false)
        {
            Hex_Tile t = Instantiate<Hex_Tile>(ShoreHex_TilePrefab);
            t.transform.position = h.getCenter() + vShore;
            t.Init(mapLoader, h, false);
            t.transform.parent = mapLoader.HexTileFolder.transform;
        }
        else
        {
            Hex_Tile tF = Instantiate<Hex_Tile>(ShoreHexFog_TilePrefab);
            tF.transform.position = h.getCenter() + vShore;
            tF.Init(mapLoader, h, false);
            tF.transform.parent = mapLoader.HexTileFolder.transform;
        }
        h.terrainType = Types.TerrainType.ShallowWater;

    }

    /// <summary>
    /// Places a sangar tile exactly at the hex centre, with the Fog prefab in edit mode, and marks
    /// the hex as Sangar.
    /// </summary>
    public void setSangar(Hex h, MapLoader mapLoader)
    {
        Vector3 vCenter = new Vector3(0, 0f, 0);

        if (mapLoader.bIsMapOrScenarioEdit == false)
        {
            Hex_Tile t = Instantiate<Hex_Tile>(SangarHex_TilePrefab);
            t.transform.position = h.getCenter() + vCenter;
            t.Init(mapLoader, h, false);
            t.transform.parent = mapLoader.HexTileFolder.transform;
        }
        else
        {
            Hex_Tile tF = Instantiate<Hex_Tile>(SangarHexFog_TilePrefab);
            tF.transform.position = h.getCenter() + vCenter;
            tF.Init(mapLoader, h, false);
            tF.transform.parent = mapLoader.HexTileFolder.transform;
        }
        h.terrainType = Types.TerrainType.Sangar;

    }
    /// <summary>
    /// Places a marsh tile 1.255 above the centre, the same height as shore, with the Fog prefab in
    /// edit mode, and marks the hex as Marsh.
    /// </summary>
    public void setMarsh(Hex h, MapLoader mapLoader)
    {
        Vector3 vMarsh = new Vector3(0, 1.255f, 0);
        if (mapLoader.bIsMapOrScenarioEdit == false)
        {
            Hex_Tile t = Instantiate<Hex_Tile>(MarshHex_TilePrefab);
            t.transform.position = h.getCenter() + vMarsh;
            t.Init(mapLoader, h, false);
            t.transform.parent = mapLoader.HexTileFolder.transform;
        }
        else
        {
            Hex_Tile tF = Instantiate<Hex_Tile>(MarshHexFog_TilePrefab);
            tF.transform.position = h.getCenter() + vMarsh;
            tF.Init(mapLoader, h, false);
            tF.transform.parent = mapLoader.HexTileFolder.transform;
        }
        h.terrainType = Types.TerrainType.Marsh;

    }

    /// <summary>
    /// Places the graveyard tile 0.1 above the hex centre in every mode and marks the hex as
    /// GraveYard.
    /// </summary>
    public void setGraveYard(Hex h, MapLoader mapLoader)
    {
        Hex_Tile t = Instantiate<Hex_Tile>(GraveYardHex_TilePrefab);

        Vector3 vMarsh = h.getCenter();
        vMarsh.y = vMarsh.y + 0.1f;
        t.transform.position = vMarsh;

        t.Init(mapLoader, h, false);
        t.transform.parent = mapLoader.HexTileFolder.transform;
        
        h.terrainType = Types.TerrainType.GraveYard;
    }


    /// <summary>
    /// Places the scrub tile at the hex centre with no offset and marks the hex as Scrub.
    /// </summary>
    public void setScrub(Hex h, MapLoader mapLoader)
    {
        Hex_Tile t = Instantiate<Hex_Tile>(ScrubHex_TilePrefab);

        Vector3 vScrub = h.getCenter();
        t.transform.position = vScrub;

        t.Init(mapLoader, h, false);
        t.transform.parent = mapLoader.HexTileFolder.transform;

        h.terrainType = Types.TerrainType.Scrub;
    }

    /// <summary>
    /// Places a beach tile at the hex centre. With neither ocean nor desert it places the square
    /// tile instead, raised by 0.14. The hex is marked Beach only when this class's bWithOcean is
    /// false, so with an ocean its terrainType stays as it was.
    /// </summary>
    public void setBeach(Hex h, MapLoader mapLoader)
    {
        Hex_Tile t = null;
        if (bWithOcean || mapLoader.bIsDesert)
        {
            t = Instantiate<Hex_Tile>(BeachHex_TilePrefab);
        }
        else
        {
            t = Instantiate<Hex_Tile>(SquareHex_TilePrefab);
        }

        Vector3 vSqaure = h.getCenter();

        if (bWithOcean == false && mapLoader.bIsDesert ==false)
        {
            vSqaure.y = vSqaure.y + 0.14f;
        }

        t.transform.position = vSqaure;
        t.Init(mapLoader, h, false);
        t.transform.parent = mapLoader.HexTileFolder.transform;

        if (bWithOcean == false)
        {
            h.terrainType = Types.TerrainType.Beach;
        }
    }


    /// <summary>
    /// Outside map or scenario edit mode, for a flat hex that is not water-like, blocked, a bridge
    /// or ice, it adds one SandWater piece toward each adjacent water-like hex. With an ocean,
    /// Water neighbours count too; without one, only Marsh, ShallowWater and WaterObstacle do. Each
    /// piece goes into mapLoader.aSandWater.
    /// </summary>
    public void CreateSandWater(Hex h, MapLoader mapLoader,bool bWithOcean)
    {
        if (mapLoader.bIsMapOrScenarioEdit == false)
        {
            if (h.Elevation == Types.ElevationType.Flat &&
                h.terrainType != Types.TerrainType.Water &&
                h.terrainType != Types.TerrainType.Marsh &&
                h.terrainType != Types.TerrainType.ShallowWater &&
                h.terrainType != Types.TerrainType.WaterObstacle &&
                h.terrainType != Types.TerrainType.Blocked &&
                h.terrainType != Types.TerrainType.Bridge &&
                h.bIsIce == false)
            {
                foreach (Hex d in h.getAdjacentHex())
                {
                    if (bWithOcean)
                    {
                        if (d.terrainType == Types.TerrainType.Water ||
                            d.terrainType == Types.TerrainType.Marsh ||
                            d.terrainType == Types.TerrainType.ShallowWater ||
                            d.terrainType == Types.TerrainType.WaterObstacle)
                        {
                            // The piece is placed from the neighbour's flat centre and this hex's
                            // centre, then turned with LookAt to face the neighbour. The foam
                            // direction comes from the loader's nOceanDirection.
                            Vector3 vCenter = myFunctions.Functions.CenterVector3(d.centerFlat, h.getCenter(), 0);
                            SandWater s = Instantiate<SandWater>(mapLoader.SandWaterPrefab);
                            mapLoader.aSandWater.Add(s);
                            s.SetOceanFoam(true, bWithOcean, mapLoader.nOceanDirection);
                            s.transform.position = vCenter;
                            s.transform.LookAt(d.centerFlat);
                        }
                    }
                    else
                    {
                        if (d.terrainType == Types.TerrainType.Marsh ||
                            d.terrainType == Types.TerrainType.ShallowWater ||
                            d.terrainType == Types.TerrainType.WaterObstacle)
                        {
                            Vector3 vCenter = myFunctions.Functions.CenterVector3(d.centerFlat, h.getCenter(), 0);
                            SandWater s = Instantiate<SandWater>(mapLoader.SandWaterPrefab);
                            mapLoader.aSandWater.Add(s);
                            s.SetOceanFoam(true, bWithOcean, mapLoader.nOceanDirection);
                            s.transform.position = vCenter;
                            s.transform.LookAt(d.centerFlat);
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Adds a trench stair halfway between the trench hex centre and the building hex's flat
    /// centre, taken at the trench's height so the midpoint stays level. It faces the trench centre
    /// and is recorded in both the trench tile's list and the loader's list.
    /// </summary>
    public void CreateTrenchStair(Hex hTrench,Hex hBuilding, MapLoader mapLoader, Trench_Tile tz)
    {
        

        Vector3 vTrechPos = hTrench.getCenter();
        // Only x and z come from the building hex. y is copied from the trench so the midpoint is
        // not pulled up or down by the building's height.
        Vector3 s1 = new Vector3(hBuilding.centerFlat.x, vTrechPos.y, hBuilding.centerFlat.z);
        Vector3 vCenterStair = myFunctions.Functions.CenterVector3(vTrechPos, s1);

        Deko t = Instantiate<Deko>(mapLoader.TrenchStairPrefab);
        t.transform.parent = mapLoader.HexTileFolder.transform;
        t.transform.position = vCenterStair;
        t.transform.LookAt(vTrechPos);
        t.Show();
        tz.aTrenchStairs.Add(t);
        mapLoader.aTrenchStairs.Add(t);
    }

    /// <summary>
    /// Adds a connector halfway between two trench hex centres, facing the first one, and lowers it
    /// by 1.2. It is recorded in the same stair lists as CreateTrenchStair.
    /// </summary>
    public void CreateTrenchConector(Hex hTrench, Hex hSecondTrench, MapLoader mapLoader, Trench_Tile tz)
    {
        Deko t = Instantiate<Deko>(mapLoader.TrenchConectorPrefab);
        t.transform.parent = mapLoader.HexTileFolder.transform;

        Vector3 vPos = new Vector3(0, -1.2f, 0);
        Vector3 vCenterStair = myFunctions.Functions.CenterVector3(hTrench.center, hSecondTrench.center);

        t.transform.position = vCenterStair;
        t.transform.LookAt(hTrench.center);
        // The 1.2 drop is applied after LookAt, so the facing is worked out from the unshifted
        // midpoint and is not tilted by the drop.
        t.transform.position = t.transform.position + vPos;
        t.Show();
        
        tz.aTrenchStairs.Add(t);
        mapLoader.aTrenchStairs.Add(t);
    }


    /// <summary>
    /// Places the railroad tile of h.nRailRoadVariant at the hex centre, turned by
    /// nRailRoadDirection, under HexTileFolder. A variant at or past the end of aRailRoad_Prefabs
    /// returns before the hex is changed.
    /// </summary>
    public void setRailroad(Hex h, MapLoader mapLoader)
    {
        if (h.nRailRoadVariant >= aRailRoad_Prefabs.Count)
        {
            return;
            
        }

        Hex_Tile t = null;
        
        // Called on the hex before the tile is cloned and before its Init runs.
        h.SetRailRoad();
        float f = 0.0f;

		t = Instantiate<Hex_Tile>(aRailRoad_Prefabs[h.nRailRoadVariant]);

		t.transform.parent = mapLoader.HexTileFolder.transform;

		// Same 60-degree mapping as TileVariant: direction 0 gives 60 and 5 gives 0. Values
		// outside 0–5 log an error and keep 0 degrees.
		switch (h.nRailRoadDirection)
        {
            case 0:
                f = 60.0f;
                break;
            case 1:
                f = 120.0f;
                break;
            case 2:
                f = 180.0f;
                break;
            case 3:
                f = 240.0f;
                break;
            case 4:
                f = 300.0f;
                break;
            case 5:
                f = 0.0f;
                break;
            default:
                Debug.LogError(" n != 0-6 " + h.nRailRoadDirection.ToString());
                break;
        }

        Vector3 vCenter = h.getCenter();
        t.transform.position = vCenter;
        t.transform.rotation = Quaternion.Euler(0.0f, f, 0.0f);
        t.Init(mapLoader, h,false);

        
    }

    /// <summary>
    /// Appends '1' for true or '0' for false. It builds the six-digit codes used in error messages
    /// and random tests.
    /// </summary>
    private string AddBool(string s, bool b)
	{
        if (b == true)
        {
            s = s + "1";
        }
        else
        {
            s = s + "0";
        }
        return s;
    }

    /// <summary>
    /// True only when character n is '1'. Any other character reads as false, and an index past the
    /// string's end throws.
    /// </summary>
    private bool getBool(string s, int n)
    {
        if (s[n] == '1')
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Six random digits with no letter, matching the 0–5 layout of the road string lookups.
    /// </summary>
    private string getRandomRoad()
    {
        string s = "";
        for (int i = 0; i < 6; i++)
        {
            s = AddBool(s, myFunctions.Functions.getRandomBool());
        }
        return s;
    }

    /// <summary>
    /// Leading 'P' plus six random digits, matching the 1–6 layout of the path string lookups.
    /// </summary>
    private string getRandomPath()
    {
        string s = "P";
        for (int i = 0; i < 6; i++)
        {
            s = AddBool(s, myFunctions.Functions.getRandomBool());
        }
        return s;
    }

    /// <summary>
    /// Leading 'S' plus six random digits, matching the 1–6 layout of the stream string lookups.
    /// </summary>
    private string getRandomStream()
    {
        string s = "S";
        for (int i = 0; i < 6; i++)
        {
            s = AddBool(s, myFunctions.Functions.getRandomBool());
        }
        return s;
    }

    /// <summary>
    /// Midpoint in x and z with a given height. Example: (0, _, 0) and (4, _, 2) at height 3 give
    /// (2, 3, 1).
    /// </summary>
    private Vector3 CenterVector3(Vector3 p1, Vector3 p2, float height)
    {
        return new Vector3(p1.x / 2 + p2.x / 2, height, p1.z / 2 + p2.z / 2);
    }


    /// <summary>
    /// Vertical offset added by setRoadTiles to every road, path and stream piece.
    /// </summary>
    private Vector3 roadDownShift = new Vector3(0, -0.025f, 0);

    /// <summary>
    /// When a road-like piece enters on one side and the paired side (NW–SO, NO–SW, O–W) is a Cliff
    /// toward a Blocked neighbour, the paired side is also marked. That makes the lookup choose the
    /// prefab that runs through to that side.
    /// </summary>
    private static void CheckMapBorder(Hex h, ref bool h_NW, ref bool h_NO, ref bool h_O, ref bool h_SO, ref bool h_SW, ref bool h_W)
    {
        // The first three lines can set h_SO, h_SW or h_W. The last three then see those new
        // values. Example: h_NW true, SO a Cliff with hSO Blocked makes h_SO true, and the next
        // test may then set h_NW, which is already true.
        if (h_NW && h.SOhexSide == Types.HexSideType.Cliff && h.hSO.terrainType == Types.TerrainType.Blocked) h_SO = true;
        if (h_NO && h.SWhexSide == Types.HexSideType.Cliff && h.hSW.terrainType == Types.TerrainType.Blocked) h_SW = true;
        if (h_O && h.WhexSide == Types.HexSideType.Cliff && h.hW.terrainType == Types.TerrainType.Blocked) h_W = true;

        // Reads the neighbour on the paired side only when its hexside is Cliff. With &&
        // evaluation, that neighbour has to be non-null only in that case.
        if (h_SO && h.NWhexSide == Types.HexSideType.Cliff && h.hNW.terrainType == Types.TerrainType.Blocked) h_NW = true;
        if (h_SW && h.NOhexSide == Types.HexSideType.Cliff && h.hNO.terrainType == Types.TerrainType.Blocked) h_NO = true;
        if (h_W && h.OhexSide == Types.HexSideType.Cliff && h.hO.terrainType == Types.TerrainType.Blocked) h_O = true;
    }

    /// <summary>
    /// Finds the first building prefab whose BuildingID equals the parsed ID. It clones it at the
    /// hex centre under HexTileFolder, rotated by the parsed direction, and returns whatever
    /// SetBuildings returns. When no prefab matches, it logs the ID and returns null.
    /// </summary>
    public List<Hex> LoadBuildingRoot(Hex h, string sBuildingID, string snBuidlingDirection, MapLoader mapLoader)
    {
        int nBuildingID = 0;
        int nBuidlingDirection = 0;

        // TryParse leaves 0 on text it cannot parse, so a bad ID searches for BuildingID 0 and a
        // bad direction uses direction 0.
        int.TryParse(sBuildingID, out nBuildingID);
        int.TryParse(snBuidlingDirection, out nBuidlingDirection);

        BuildingRoot p = null;
        foreach (BuildingRoot bRoot in aBuildingRoot_Prefabs)
        {
            if (bRoot.BuildingID == nBuildingID)
            {
                p = bRoot;
                break;
            }
        }

        if (p != null)
        {
            BuildingRoot b = Instantiate<BuildingRoot>(p);
            b.transform.position = h.getCenter();
            b.transform.parent = mapLoader.HexTileFolder.transform;
            // The rotation is set before SetBuildings, so any code inside it that reads the root's
            // transform sees the final orientation.
            b.transform.rotation = mapLoader.DirectionToRotation(nBuidlingDirection);
            return b.SetBuildings(h,nBuidlingDirection,mapLoader);
        }
        else
        {
            Debug.LogError("LoadBuildingRoot Building not found " + nBuildingID.ToString());
        }
        return null;
    }
}
