/*
 * Runs the building, terrain and elevation tools of the map editor on single hexes. ChangeTerrain
 * and RemoveTerrain are the entry points for a place or remove action on a hex: they branch on the
 * content type of ActiveEditScrollToggle and end by playing a sound. The building tool works in
 * two steps: PrepareEditBuilding picks a preview BuildingRoot, HooverBuilding moves it and sets
 * bBuildingCanBePlaced, and setBuildingRoot later trusts that flag and the preview's footprint and
 * rotation. The direction set through ChangeEditDirection is shared by building previews,
 * directional terrain previews, railroads, grain, plowed fields and bridges.
 */
#define StandardRenderPipeline 
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
public partial class WorldMapEdit : MonoBehaviour
{
    /// <summary>
    /// Stores a new direction only while a tool toggle is active; the building preview is rotated
    /// at once, while other tools read nEditBuidlingDirection on their next hover or placement.
    /// </summary>
    public void ChangeEditDirection(int nNewDirection)
    {
        if (ActiveEditScrollToggle != null)
        {
            nEditBuidlingDirection = nNewDirection;
            // Only building tools have a preview BuildingRoot to turn; for other content types the
            // stored value is enough.
            if (ActiveEditScrollToggle.EditContentType == Types.EditContentType.Buildings && ActiveEditBuildingRoot != null)
            {
                ActiveEditBuildingRoot.transform.rotation = MapLoader.DirectionToRotation(nNewDirection);
            }
        }
    }
    /// <summary>
    /// Hides the preview and parks it at (-100, -300, 0).
    /// </summary>
    public void HideEditBuilding()
    {
        if (ActiveEditBuildingRoot)
        {
            ActiveEditBuildingRoot.Hide();
            Vector3 pos = new Vector3(-100, -300, 0);
            ActiveEditBuildingRoot.transform.position= pos;
            // Clearing the flag means a click that arrives after hiding is rejected by
            // setBuildingRoot until HooverBuilding checks a hex again.
            bBuildingCanBePlaced = false;
        }
    }
    public void ShowEditBuilding()
    {
        if (ActiveEditBuildingRoot)
        {
            ActiveEditBuildingRoot.Show();
        }
    }
    /// <summary>
    /// Selects the preview for the building on the active toggle. Previews are cached in
    /// MapLoader.aEditBuildingRoots and found again by BuildingID, so each building type is
    /// instantiated at most once as a preview. Needs ActiveEditScrollToggle and its buildingRoot to
    /// be set.
    /// </summary>
    private void PrepareEditBuilding()
    {
        // Every newly selected building starts at direction 0, whatever direction the previous
        // tool used.
        nEditBuidlingDirection = 0;
        bool bFound = false;
        HideEditBuilding();

        // The old preview stays in the cache but is deactivated, so only the chosen one is
        // visible.
        if (ActiveEditBuildingRoot)
        {
            ActiveEditBuildingRoot.gameObject.SetActive(false);
            ActiveEditBuildingRoot = null;
        }
        foreach (var oBuildingRoot in MapLoader.aEditBuildingRoots)
        {
            if (oBuildingRoot.BuildingID == ActiveEditScrollToggle.buildingRoot.BuildingID)
            {
                ActiveEditBuildingRoot = oBuildingRoot;
                ActiveEditBuildingRoot.gameObject.SetActive(true);
                bFound = true;
                break;
            }
        }
        // On a cache miss a copy of the toggle's prefab is made with its colliders off, kept under
        // DepotFolder and added to the cache for later selections.
        if (!bFound)
        {
            ActiveEditBuildingRoot = Instantiate<BuildingRoot>(ActiveEditScrollToggle.buildingRoot);
            ActiveEditBuildingRoot.SetCollidersOff();
            ActiveEditBuildingRoot.transform.parent = DepotFolder.transform;
            MapLoader.aEditBuildingRoots.Add(ActiveEditBuildingRoot);
        }
        ActiveEditBuildingRoot.transform.rotation = MapLoader.DirectionToRotation(nEditBuidlingDirection);
        // The preview waits below the map until the first HooverBuilding call moves it onto a hex.
        ActiveEditBuildingRoot.transform.position = new Vector3(0, -100, 0);

        ActiveEditBuildingRoot.ShowPlacable(true, MaterialPlacable, Material_Not_Placable);
    }
    /// <summary>
    /// Returns true when hex h may not carry part of a building whose anchor hex is hPlacementHex.
    /// A null h, a different elevation from the anchor, Blocked terrain, any road tile, and on
    /// water maps a depression or a bridge all reject. Example: anchor at Hill_1 and a footprint
    /// hex at Zero gives true, so the building is refused.
    /// </summary>
    private bool RejectForBuilding(Hex h, Hex hPlacementHex)
    {
        if (h == null)
        {
            return true;
        }
        // Comparing with the anchor rather than a fixed level keeps every hex of a multi-hex
        // building on one elevation.
        if (h.Elevation != hPlacementHex.Elevation)
        {
            return true;
        }
        if (ActiveEditBuildingRoot.bIsRailCar || ActiveEditBuildingRoot.bIsBunker)
        {
            if (h.terrainType == Types.TerrainType.Blocked)
            {
                return true;
            }
        }
        else
        {
            if (h.terrainType == Types.TerrainType.Blocked)
            {
                return true;
            }
        }
        if (bWaterMapOn)
        {
            if(h.Elevation  == Types.ElevationType.Depression || h.terrainType == Types.TerrainType.Bridge)
            {
                return true;
            }
        }
        // A hex that holds a flat, hill or valley road tile is refused, whatever its terrain.
        if (h.Road_Tile_Flat != null || h.Road_Tile_Hill != null || h.Road_Tile_Valley != null)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Moves the preview onto h and colours it by whether it can be placed. The anchor hex is
    /// checked against itself, then each hex of the footprint is checked against the anchor; one
    /// failing hex is enough to refuse. A null or empty footprint also refuses.
    /// </summary>
    private void HooverBuilding(Hex h, bool bNewHex)
    {
        if (ActiveEditBuildingRoot == null)
        {
            return;
        }
        // Passing h twice makes the elevation test trivially pass, so only the other rules apply
        // to the anchor.
        bBuildingCanBePlaced = !RejectForBuilding(h, h);

        // The preview is moved before getPlacementHex is called, and the footprint is taken with
        // the preview at this position.
        ActiveEditBuildingRoot.transform.position = h.getCenter();
        if (bBuildingCanBePlaced)
        {
            List<Hex> oPlacementHex = ActiveEditBuildingRoot.getPlacementHex(MapLoader);
            if (oPlacementHex != null && oPlacementHex.Count > 0)
            {
                foreach (var oHex in oPlacementHex)
                {
                    // The loop keeps running after a failure but the flag only ever goes from true
                    // to false here.
                    if(RejectForBuilding(oHex,h))
                    {
                        bBuildingCanBePlaced = false;
                    }
                }
            }
            else
            {
                bBuildingCanBePlaced = false;
            }
        }
        // Shows either the placeable or the not-placeable material on the preview.
        ActiveEditBuildingRoot.ShowPlacable(bBuildingCanBePlaced, MaterialPlacable, Material_Not_Placable);
    }
    /// <summary>
    /// Places a copy of the selected building at h and returns whether it was placed. It relies on
    /// the last HooverBuilding call for both bBuildingCanBePlaced and the preview's footprint and
    /// rotation, so it must follow a hover over the same hex.
    /// </summary>
    private bool setBuildingRoot(Hex h)
    {
        if (bBuildingCanBePlaced)
        {
            List<Hex> oPlacementHex = ActiveEditBuildingRoot.getPlacementHex(MapLoader);
            if (oPlacementHex != null && oPlacementHex.Count > 0)
            {
                // Existing buildings and terrain in the footprint are removed first, and trenches
                // are rebuilt only after the whole footprint is cleared.
                foreach (var oHex in oPlacementHex)
                {
                    RemoveBuilding(oHex);
                    SetClear(oHex);
                }
                foreach (var oHex in oPlacementHex)
                {
                    ReplaceAdjacentTrench(oHex);    
                }
            }
            // The placed building is a new copy of the toggle's prefab, not the cached preview,
            // and it is parented to HexTileFolder with the preview's rotation.
            BuildingRoot oBuildingRoot = Instantiate<BuildingRoot>(ActiveEditScrollToggle.buildingRoot);

            
            oBuildingRoot.transform.position = h.getCenter();
            oBuildingRoot.transform.parent = HexTileFolder.transform;
            oBuildingRoot.transform.rotation = ActiveEditBuildingRoot.transform.rotation;
            // SetBuildings returns the hexes the building actually occupies; walls and hedges on
            // them are removed and their terrain type set to the building root's terrain type.
            List<Hex> oBuildingHex = oBuildingRoot.SetBuildings(h, nEditBuidlingDirection, MapLoader);
            foreach (var oHex in oBuildingHex)
            {
                RemoveAllWallsHedges(oHex);
                oHex.terrainType = oBuildingRoot.terrainType;
            }
            // Trenches next to the footprint are rebuilt again now that the building's terrain
            // types are in place.
            foreach (var oHex in oPlacementHex)
            {
                ReplaceAdjacentTrench(oHex);
            }            
            // Each factory door first gets its outside hex resolved and the side between the
            // outside hex and its ground hex marked as Road.
            foreach (var oBuilding in oBuildingRoot.aBuildings)
            {
                if (oBuilding.FactoryDoor != null && oBuilding.GroundHex != null)
                {
                    oBuilding.FactoryDoor.GetHexOutside(MapLoader, oBuilding.GroundHex);
                    Hex.setHexSideTypeBetween(oBuilding.FactoryDoor.OutsideHex, oBuilding.FactoryDoor.GroundHex, Types.HexSideType.Road);
                }
            }
            // All door sides are marked in the loop above before any trench is removed or road
            // rebuilt here.
            foreach (var oBuilding in oBuildingRoot.aBuildings)
            {
                if (oBuilding.FactoryDoor != null && oBuilding.GroundHex != null)
                {
                    RemoveTrench(oBuilding.GroundHex);
                    ReplaceRoad(oBuilding.FactoryDoor.GroundHex, oBuilding.FactoryDoor.OutsideHex);
                }
            }
            // Called on every successful placement before the result is returned.
            oBuildingRoot.DebugBuildingRoot(MapLoader);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Removes the whole building that covers h, not only the part on h; hexes without a building
    /// are left alone. The steps undo placement in reverse: door road sides and road tiles, then
    /// the hex sides around row houses and bunkers, then the road beyond each door, then the
    /// building itself, then trenches, and the GameObject is destroyed last.
    /// </summary>
    private void RemoveBuilding(Hex h)
    {
        if (h.bIsBuilding)
        {
            // The dirty flag is set before anything changes, even though RemoveTerrain sets it
            // again afterwards.
            bSetDirty();
            BuildingRoot oBuildingRoot = h.m_BuildingRoot;
            foreach (var oBuilding in oBuildingRoot.aBuildings)
            {
                if (oBuilding.FactoryDoor != null)
                {
                    // Door sides go back to none before the road tiles on both door hexes are
                    // removed, so the road tiles are rebuilt without the door link.
                    Hex.setHexSideTypeBetween(oBuilding.FactoryDoor.OutsideHex, oBuilding.FactoryDoor.GroundHex, Types.HexSideType.none);
                }
            }
            foreach (var oBuilding in oBuildingRoot.aBuildings)
            {
                if(oBuilding.FactoryDoor != null)
                {
                    RemoveAllRoadTiles(oBuilding.FactoryDoor.GroundHex);
                    RemoveAllRoadTiles(oBuilding.FactoryDoor.OutsideHex);
                }
            }

            foreach (var oBuilding in oBuildingRoot.aBuildings)
            {
                if (oBuilding.bIsRowHouse)
                {
                    List<Hex> oAdjacentHex = oBuilding.GroundHex.getAdjacentHex();
                    foreach (var oNeighbour in oAdjacentHex)
                    {
                        // Cliff sides around a row house are kept; every other side of its ground
                        // hex is reset to none.
                        if (oBuilding.GroundHex.getHexSideToHex(oNeighbour) != Types.HexSideType.Cliff)
                        {
                            Hex.setHexSideTypeBetween(oBuilding.GroundHex, oNeighbour, Types.HexSideType.none);
                        }
                    }
                }
                if (oBuilding.buildingRoot.terrainType == Types.TerrainType.Bunker)
                {
                    List<Hex> oAdjacentHex = oBuilding.GroundHex.getAdjacentHex();
                    foreach (var oNeighbour in oAdjacentHex)
                    {
                        // Bunkers get the same reset, chosen by their root's terrain type rather
                        // than a flag on the building.
                        if (oBuilding.GroundHex.getHexSideToHex(oNeighbour) != Types.HexSideType.Cliff)
                        {
                            Hex.setHexSideTypeBetween(oBuilding.GroundHex, oNeighbour, Types.HexSideType.none);
                        }
                    }
                }
            }
            // Ground floor hexes are collected while the buildings are still attached, because
            // trenches around them can only be rebuilt after the root has removed itself from the
            // map.
            List<Hex> oReplaceTrenchHexLit = new List<Hex>();
            foreach (var oBuilding in oBuildingRoot.aBuildings)
            {
                if (oBuilding.FactoryDoor != null && oBuilding.FactoryDoor.OutsideHex != null)
                {
                    ReplaceRoadHex(oBuilding.FactoryDoor.OutsideHex);
                }
                if (oBuilding.BuildingLevel == Types.BuildingLevelType.GroundFloor)
                {
                    oReplaceTrenchHexLit.Add(oBuilding.GroundHex);
                }
            }


            h.m_BuildingRoot.RemoveBuilding(MapLoader);
            foreach (var oHex in oReplaceTrenchHexLit)
            {
                ReplaceAdjacentTrench(oHex);
            }
            // The GameObject goes only after the root has detached from the map and the trenches
            // are rebuilt.
            Destroy(oBuildingRoot.gameObject);
        }
    }
    /// <summary>
    /// Scatters woods over the map: for each non-Blocked hex a random draw of 1 turns that hex and
    /// each of its neighbours into woods.
    /// </summary>
    public void RandomMap()
    {
        List<Hex> List = HexFieldMapEdit.getAllHex(true);
        foreach (var hex in List)
        {
            if (hex.terrainType != Types.TerrainType.Blocked)
            {
                // Neighbours are treated with the same helper, so a woods hex can grow a cluster
                // of up to seven hexes around a hit.
                if (myFunctions.Functions.getRandomRange(0, 9) == 1)
                {
                    SetOneRandomWoodsHex(hex);
                    List<Hex> AdjacentHex = hex.getAdjacentHex();
                    foreach (var item in AdjacentHex)
                    {
                        SetOneRandomWoodsHex(item);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Turns one hex into woods with 10 to 13 tree attempts, as Unity's integer Random.Range
    /// excludes its upper bound. Hexes that are already woods or Blocked are skipped, so
    /// overlapping clusters do not add trees twice.
    /// </summary>
    private void SetOneRandomWoodsHex(Hex h)
    {
        if (h.terrainType != Types.TerrainType.Woods && h.terrainType != Types.TerrainType.Blocked)
        {
            h.terrainType = Types.TerrainType.Woods;
            int nRand = Random.Range(10, 14);
            for (int i = 0; i < nRand; i++)
            {
                Tree oTree = SetOneTree(h, false, false);
                if (oTree != null)
                {
                    h.aTrees.Add(oTree);
                }
            }
            // When SetOneTree returned null on every attempt, the hex goes back to Clear so no
            // woods hex is left without trees.
            if (h.aTrees.Count == 0)
            {
                h.terrainType = Types.TerrainType.Clear;
            }
        }
    }
    public void PlayButtonClickAudio()
    {
        AudioSource.PlayOneShot(StandardEditorButton_AudioClip);
    }
    public void PlayEndLoadSaveAudio()
    {
        AudioSource.PlayOneShot(SaveLOS_AudioClip);
    }
    public void PlayAudioRemove()
    {
        AudioSource.PlayOneShot(Remove_AudioClip);
    }
    /// <summary>
    /// Plays Rejected_AudioClip when the action failed, otherwise a clip chosen by the active
    /// tool's content type and subtype. Subtypes without a case play nothing.
    /// </summary>
    public void PlayAudio(bool bNotRejected)
    {
        if (!bNotRejected)
        {
            AudioSource.PlayOneShot(Rejected_AudioClip);
        }
        else
        {
            switch (ActiveEditScrollToggle.EditContentType)
            {
                case Types.EditContentType.Terrain:
                    switch (ActiveEditScrollToggle.TerrainType)
                    {
                        case Types.EditTerrainType.Clear:
                        case Types.EditTerrainType.Beach:
                            AudioSource.PlayOneShot(Clear_AudioClip);
                            break;
                        case Types.EditTerrainType.GraveYard:
                            AudioSource.PlayOneShot(GraveYard_AudioClip);
                            break;
                        case Types.EditTerrainType.Woods:
                            AudioSource.PlayOneShot(Woods_AudioClip);
                            break;
                        case Types.EditTerrainType.Scrub:
                            AudioSource.PlayOneShot(Woods_AudioClip);
                            break;
                        case Types.EditTerrainType.Birchs:
                            AudioSource.PlayOneShot(Woods_AudioClip);
                            break;
                        case Types.EditTerrainType.Orchard:
                            AudioSource.PlayOneShot(Woods_AudioClip);
                            break;
                        case Types.EditTerrainType.Brush:
                            AudioSource.PlayOneShot(Woods_AudioClip);
                            break;
                        case Types.EditTerrainType.ShellHole:
                            AudioSource.PlayOneShot(Woods_AudioClip);
                            break;
                        case Types.EditTerrainType.Trench:
                            AudioSource.PlayOneShot(Trench_AudioClip);
                            break;
                        case Types.EditTerrainType.Debris:
                            AudioSource.PlayOneShot(Stone_AudioClip);
                            break;
                        case Types.EditTerrainType.Hamada:
                            AudioSource.PlayOneShot(Stone_AudioClip);
                            break;
                        case Types.EditTerrainType.Cactus:
                            AudioSource.PlayOneShot(Grain_AudioClip);
                            break;
                        case Types.EditTerrainType.Grain:
                            AudioSource.PlayOneShot(Grain_AudioClip);
                            break;
                        case Types.EditTerrainType.PlowedField:
                            AudioSource.PlayOneShot(Clear_AudioClip);
                            break;
                        case Types.EditTerrainType.Bridge:
                            AudioSource.PlayOneShot(Bridge_AudioClip);
                            break;
                        case Types.EditTerrainType.Marsh:
                            AudioSource.PlayOneShot(Woods_AudioClip);
                            break;
                        case Types.EditTerrainType.Rock:
                            AudioSource.PlayOneShot(Stone_AudioClip);
                            break;
                    }
                    break;
                case Types.EditContentType.Buildings:
                    // Buildings are first matched by BuildingID: 25, 49 and 58 share
                    // Curch_AudioClip and 33 plays Windmill_AudioClip; any other ID falls back to
                    // the toggle's stone or wooden building type.
                    switch (ActiveEditScrollToggle.buildingRoot.BuildingID)
                    {
                        case 25:
                        case 49:
                        case 58:
                            AudioSource.PlayOneShot(Curch_AudioClip);
                            break;
                        case 33:
                            AudioSource.PlayOneShot(Windmill_AudioClip);
                            break;
                        default:
                            switch (ActiveEditScrollToggle.TerrainType)
                            {
                                case Types.EditTerrainType.StoneBuilding:
                                    AudioSource.PlayOneShot(StoneBuilding_AudioClip);
                                    break;
                                case Types.EditTerrainType.WooddenBuilding:
                                    AudioSource.PlayOneShot(WoodenBuilding_AudioClip);
                                    break;
                            }
                            break;
                    }
                    break;
                case Types.EditContentType.WallsHedges:
                    switch (ActiveEditScrollToggle.WallsHedgesType)
                    {
                        case Types.EditWallsHedgesType.Cliff:
                            AudioSource.PlayOneShot(Wall_AudioClip);
                            break;
                        case Types.EditWallsHedgesType.Wall:
                            AudioSource.PlayOneShot(Wall_AudioClip);
                            break;
                        case Types.EditWallsHedgesType.Hedge:
                            AudioSource.PlayOneShot(Hedge_AudioClip);
                            break;
                        case Types.EditWallsHedgesType.Bocage:
                            AudioSource.PlayOneShot(Hedge_AudioClip);
                            break;
                        default:
                            break;
                    }
                    break;
                case Types.EditContentType.Road:
                    switch (ActiveEditScrollToggle.RoadsType)
                    {
                        case Types.EditRoadsType.Dirt:
                            AudioSource.PlayOneShot(Road_AudioClip);
                            break;
                        case Types.EditRoadsType.Path:
                            AudioSource.PlayOneShot(Path_AudioClip);
                            break;
                        case Types.EditRoadsType.Stream:
                            AudioSource.PlayOneShot(Stream_AudioClip);
                            break;
                    }
                    break;
                case Types.EditContentType.Railway:
                    AudioSource.PlayOneShot(RailRoad_AudioClip);
                    break;
                case Types.EditContentType.Elevation:
                    AudioSource.PlayOneShot(Elevation_AudioClip);
                    break;
                case Types.EditContentType.Deko:
                    AudioSource.PlayOneShot(Deco_AudioClip);
                    break;
            }
        }
    }
    /// <summary>
    /// Applies the active tool to h at worldpos and plays the matching sound. Each branch sets
    /// bNotRejected to the outcome, and only some branches pass it to bSetDirty. Does nothing when
    /// no tool toggle is active.
    /// </summary>
    public void ChangeTerrain(Hex h, Vector3 worldpos)
    {
        bool bNotRejected=true;
        if (!ActiveEditScrollToggle)
        {
            return;
        }
        switch (ActiveEditScrollToggle.EditContentType)
        {
            case Types.EditContentType.Terrain:
               bNotRejected= setTerrain(h);
                break;
            case Types.EditContentType.Railway:
                bNotRejected=SetRailroad(h, ActiveEditScrollToggle.HexRange, nEditBuidlingDirection);
                break;
            case Types.EditContentType.Buildings:
                // The ruins slider is switched off before any building placement, whether or not
                // the building is then placed.
                panelMainEditMap.SetSliderRuinsOnOff_ToOff();
                bNotRejected = setBuildingRoot(h);
                bSetDirty(bNotRejected);
                break;
            case Types.EditContentType.WallsHedges:
                bNotRejected = setWallsHedges(h, ActiveEditScrollToggle.WallsHedgesType, worldpos);
                bSetDirty(bNotRejected);
                break;
            // The road variants only set EditHexSideType and build the path when bPathCanBePlaced
            // allows it; otherwise the click counts as rejected. The hexes of the path come from
            // SetRoadHexes, SetPathHexes or SetStreamHexes, not from h.
            case Types.EditContentType.Road:
                switch (ActiveEditScrollToggle.RoadsType)
                {
                    case Types.EditRoadsType.Dirt:
                        EditHexSideType = Types.HexSideType.Road;
                        if (bPathCanBePlaced)
                        {
                            // Only a dirt road over a hex with woods, birches or scrub marks the
                            // map dirty here.
                            if (h.bWoodsBirchsScrub)
                            {
                                bSetDirty();
                            }
                            SetRoadHexes();
                        }
                        else
                        {
                            bNotRejected = false;
                        }
                        break;
                    case Types.EditRoadsType.Path:
                        EditHexSideType = Types.HexSideType.Path;
                        if (bPathCanBePlaced)
                        {
                            SetPathHexes();
                        }
                        else
                        {
                            bNotRejected = false;
                        }
                        break;
                    case Types.EditRoadsType.Stream:
                        EditHexSideType = Types.HexSideType.Stream;
                        if (bPathCanBePlaced)
                        {
                            SetStreamHexes();
                        }
                        else
                        {
                            bNotRejected = false;
                        }
                        break;
                    default:
                        break;
                }
                break;
            // Elevation changes always count as accepted and always mark the map dirty.
            case Types.EditContentType.Elevation:
                setElevation(h);
                bSetDirty();
                break;
            case Types.EditContentType.Deko:
                bNotRejected = SetDeko(h, worldpos);
                break;
        }
        PlayAudio(bNotRejected);
    }
    /// <summary>
    /// Undoes the active tool on h. Most branches clear the hex or remove the matching feature and
    /// mark the map dirty. The remove sound plays even when there was nothing to remove.
    /// </summary>
    [HideInInspector]
    public void RemoveTerrain(Hex h, Vector3 worldpos, bool bControlKeyDwon)
    {
        if (!ActiveEditScrollToggle)
        {
            return;
        }
        switch (ActiveEditScrollToggle.EditContentType)
        {
            case Types.EditContentType.Terrain:
                switch (ActiveEditScrollToggle.TerrainType)
                {
                    case Types.EditTerrainType.Woods:
                        RemoveWoods(h, ActiveEditScrollToggle.HexRange);
                        bSetDirty();
                        break;
                    case Types.EditTerrainType.Birchs:
                        RemoveBirchs(h, ActiveEditScrollToggle.HexRange);
                        bSetDirty();
                        break;
                    case Types.EditTerrainType.Marsh:
                    case Types.EditTerrainType.GraveYard:
                    case Types.EditTerrainType.Orchard:
                    case Types.EditTerrainType.Rock:
                    case Types.EditTerrainType.Grain:
                    case Types.EditTerrainType.Brush:
                    case Types.EditTerrainType.Debris:
                    case Types.EditTerrainType.PlowedField:
                    case Types.EditTerrainType.Trench:
                        SetClear(h);
                        bSetDirty();
                        break;
                    // Removing a sangar clears the hex without marking the map dirty.
                    case Types.EditTerrainType.Sangar:
                        SetClear(h);
                        break;
                    // On a Beach hex only the shell hole is removed so the beach stays; on other
                    // hexes the whole hex is cleared.
                    case Types.EditTerrainType.ShellHole:
                        if(h.terrainType == Types.TerrainType.Beach)
                        {
                            RemoveShellHole(h);
                        }
                        else
                        {
                            SetClear(h);
                        }
                        break;
                    case Types.EditTerrainType.Bridge:
                        RemoveBridge(h);
                        bSetDirty();
                        break;
                    case Types.EditTerrainType.Beach:
                        SetClear(h);
                        bSetDirty();
                        break;
                    case Types.EditTerrainType.Shore:
                        SetClear(h);
                        bSetDirty();
                        break;
                    case Types.EditTerrainType.Scrub:
                    case Types.EditTerrainType.Hamada:
                    case Types.EditTerrainType.Cactus:
                        SetClear(h);
                        bSetDirty();
                        break;
                    default:
                        break;
                }
                break;
            case Types.EditContentType.Railway:
                RemoveRailroad(h);
                break;
            case Types.EditContentType.Buildings:
                RemoveBuilding(h);
                bSetDirty();
                break;
            case Types.EditContentType.WallsHedges:
                RemoveWallHedgeCliff(h, worldpos);
                break;
            case Types.EditContentType.Road:
                switch (ActiveEditScrollToggle.RoadsType)
                {
                    case Types.EditRoadsType.Dirt:
                        RemoveRoads(h);
                        break;
                    case Types.EditRoadsType.Path:
                        RemovePaths(h);
                        break;
                    case Types.EditRoadsType.Stream:
                        RemoveStreams(h);
                        break;
                }
                bSetDirty();
                break;
            case Types.EditContentType.Elevation:
                // Removing with an elevation tool reverses it: a raise tool lowers and a lower
                // tool raises.
                setNegativElevation(h);
                bSetDirty();
                break;
            case Types.EditContentType.Deko:
                // With the control key held every decoration on the hex is removed, otherwise
                // RemoveDeko is called for a single removal.
                if (bControlKeyDwon)
                {
                    RemoveAllDeko(h);
                }
                else
                {
                    RemoveDeko(h);
                }
                break;
        }
        PlayAudioRemove();
    }
    /// <summary>
    /// Applies the selected terrain type to h and returns whether it was accepted; types without a
    /// case return false.
    /// </summary>
    private bool setTerrain(Hex h)
    {
        bool bNotRejected = false;
        bool bDirty;
        switch (ActiveEditScrollToggle.TerrainType)
        {
            case Types.EditTerrainType.Clear:
                // For Clear, ShellHole, PlowedField and Trench the dirty check runs before the
                // change, as it inspects the hex in its old state; the others use the placement
                // result instead.
                bDirty = CheckNeedsDirty(h);
                SetClear(h);
                bSetDirty(bDirty);
                bNotRejected = true;
                break;
            case Types.EditTerrainType.Beach:
                // Beach becomes sand on desert maps and a square on other maps, except ocean maps,
                // where nothing is placed and false is returned.
                if(bDesertOn)
                {
                    bNotRejected=SetSand(h);
                }
                else if (!bOceanMapOn)
                {
                    bNotRejected=SetSquare(h);
                }
                break;
            case Types.EditTerrainType.GraveYard:
                bNotRejected = SetGraveYard(h);
                break;
            case Types.EditTerrainType.Sangar:
                bNotRejected = SetSangar(h);
                break;
            case Types.EditTerrainType.Woods:
                bNotRejected = SetWoods(h, ActiveEditScrollToggle.HexRange);
                bSetDirty(bNotRejected);
                break;
            case Types.EditTerrainType.Birchs:
                bNotRejected = SetBirchs(h, ActiveEditScrollToggle.HexRange);
                bSetDirty(bNotRejected);
                break;
            case Types.EditTerrainType.Orchard:
                bNotRejected = SetOrchard(h);
                bSetDirty(bNotRejected);
                break;
            case Types.EditTerrainType.Brush:
                bNotRejected = SetBrush(h);
                bSetDirty(bNotRejected);
                break;
            case Types.EditTerrainType.ShellHole:
                bDirty = CheckNeedsDirty(h);
                bNotRejected = SetShellHole(h);
                bSetDirty(bDirty);
                break;
            case Types.EditTerrainType.Debris:
                bNotRejected = SetDebris(h);
                bSetDirty(bNotRejected);
                break;
            case Types.EditTerrainType.Grain:
                // Grain, plowed fields and bridges take the current direction, and bridges and
                // woods also take the toggle's hex range.
                bNotRejected = SetGrain(h, nEditBuidlingDirection);
                bSetDirty(bNotRejected);
                break;
            case Types.EditTerrainType.PlowedField:
                bDirty = CheckNeedsDirty(h);
                bNotRejected = SetPlowedField(h, nEditBuidlingDirection);
                bSetDirty(bDirty);
                break;
            case Types.EditTerrainType.Bridge:
                bNotRejected = SetBridge(h, nEditBuidlingDirection, ActiveEditScrollToggle.HexRange);
                bSetDirty(bNotRejected);
                break;
            case Types.EditTerrainType.Marsh:
                bNotRejected = SetMarsh(h);
                bSetDirty(bNotRejected);
                break;
            case Types.EditTerrainType.Shore:
                bNotRejected = SetShore(h);
                bSetDirty(bNotRejected);
                break;
            case Types.EditTerrainType.Rock:
                bNotRejected = SetRock(h);
                bSetDirty(bNotRejected);
                break;
            case Types.EditTerrainType.Scrub:
                bNotRejected = SetScrub(h);
                bSetDirty(bNotRejected);
                break;
            case Types.EditTerrainType.Hamada:
                bNotRejected = SetHamada(h);
                bSetDirty(bNotRejected);
                break;
            case Types.EditTerrainType.Cactus:
                bNotRejected = SetCactus(h);
                bSetDirty(bNotRejected);
                break;
            case Types.EditTerrainType.Trench:
                bDirty = CheckNeedsDirty(h);
                bNotRejected = SetTrench(h);
                bSetDirty(bDirty);
                break;
            // Raising or lowering through the terrain tool is always accepted and always marks the
            // map dirty.
            case Types.EditTerrainType.ElevationUp:
                bNotRejected = true;
                ElevationUp(h, ActiveEditScrollToggle.HexRange);
                bSetDirty();
                break;
            case Types.EditTerrainType.ElevationDown:
                bNotRejected = true;
                ElevationDown(h, ActiveEditScrollToggle.HexRange);
                bSetDirty();
                break;
        }
        return bNotRejected;
    }
    /// <summary>
    /// Turns off the current directional preview tile and activates the one for t. Bridges choose
    /// their prefab by indexing aBridge_Edit_Prefabs with nHexRange, so each range has its own
    /// preview; other terrain types activate no tile.
    /// </summary>
    private void PrepareEditTerrain(Types.EditTerrainType t, int nHexRange)
    {
        DisableEditHexTile();

        switch (t)
        {
            case Types.EditTerrainType.Bridge:
                {
                    ActiveEditHexTile = MapLoader.TerrainManager.aBridge_Edit_Prefabs[nHexRange];
                    ActiveEditHexTile.gameObject.SetActive(true);
                }
                break;
            case Types.EditTerrainType.Grain:
                {
                    ActiveEditHexTile = MapLoader.TerrainManager.EditGrainHex_Tile;
                    ActiveEditHexTile.gameObject.SetActive(true);
                }
                break;
            case Types.EditTerrainType.PlowedField:
                {
                    ActiveEditHexTile = MapLoader.TerrainManager.EditPlowedFieldHex_Tile;
                    ActiveEditHexTile.gameObject.SetActive(true);
                }
                break;
        }
    }
    /// <summary>
    /// Moves and turns the directional preview tile over h. Only toggles with bWithDirection are
    /// handled, so ActiveEditHexTile is only used for them.
    /// </summary>
    private void HooverTerrain(Hex h, Vector3 worldpos, Types.EditTerrainType t)
    {
        if (!ActiveEditScrollToggle.bWithDirection)
        {
            return;
        }
        Vector3 pos = Vector3.zero;
        switch (t)
        {
            case Types.EditTerrainType.Bridge:
                // A bridge preview floats 1.0 above the hex centre, or 3.0 over a depression;
                // grain sits at 0.9 and a plowed field at 1.3.
                pos.y = 1.0f;
                if (h.bIsDepression)
                {
                    pos.y = pos.y + 2;
                }
                break;
            case Types.EditTerrainType.Grain:
                pos.y = 0.9f;
                break;
            case Types.EditTerrainType.PlowedField:
                pos.y = 1.3f;
                break;
        }
        ActiveEditHexTile.transform.position = h.getCenter() + pos;
        float fAngel = 0f;
        // Direction n maps to a yaw of (n + 1) × 60 degrees wrapped at 360: direction 0 gives 60,
        // direction 4 gives 300 and direction 5 gives 0.
        switch (nEditBuidlingDirection)
        {
            case 0:
                fAngel = 60f;
                break;
            case 1:
                fAngel = 120f;
                break;
            case 2:
                fAngel = 180f;
                break;
            case 3:
                fAngel = 240f;
                break;
            case 4:
                fAngel = 300f;
                break;
            case 5:
                fAngel = 0f;
                break;
            default:
                // For a value outside 0 to 5 an error is logged and the angle stays 0.
                UnityEngine.Debug.LogError(" n != 0-6 " + nEditBuidlingDirection);
                break;
        }
        ActiveEditHexTile.transform.rotation = Quaternion.Euler(0, fAngel, 0);
    }
    /// <summary>
    /// Raises or lowers the hexes around h according to the selected elevation type; other terrain
    /// types change nothing.
    /// </summary>
    public void setElevation(Hex h)
    {
        switch (ActiveEditScrollToggle.TerrainType)
        {
            case Types.EditTerrainType.ElevationUp:
                ElevationUp(h, ActiveEditScrollToggle.HexRange);
                break;
            case Types.EditTerrainType.ElevationDown:
                ElevationDown(h, ActiveEditScrollToggle.HexRange);
                break;
        }
    }
    /// <summary>
    /// The mirror of setElevation, used by RemoveTerrain: each elevation type runs the opposite
    /// change.
    /// </summary>
    public void setNegativElevation(Hex h)
    {
        switch (ActiveEditScrollToggle.TerrainType)
        {
            case Types.EditTerrainType.ElevationUp:
                ElevationDown(h, ActiveEditScrollToggle.HexRange);
                break;
            case Types.EditTerrainType.ElevationDown:
                ElevationUp(h, ActiveEditScrollToggle.HexRange);
                break;
        }
    }
    /// <summary>
    /// Raises h and, by range, its neighbours. Range 1 touches only h, 2 adds getAdjacentHex, 3
    /// adds getAdjacentAdjacentHex as well. Work runs in three passes over every affected hex:
    /// strip the content that must go before a level change, change the level, then restore the
    /// content.
    /// </summary>
    private void ElevationUp(Hex h, int nHexRange)
    {
        List<Hex> aAdjacentAdjacentHex = h.getAdjacentAdjacentHex();
        List<Hex> aAdjacentHex = h.getAdjacentHex();
        if (nHexRange == 3)
        {
            foreach (var hex in aAdjacentAdjacentHex)
            {
                AllRemoveForElevatio(hex);
            }
        }
        // The passes go from the outer hexes to h; all hexes are stripped before any level
        // changes, so no hex is rebuilt while a neighbour still has its old level.
        if (nHexRange >= 2)
        {
            foreach (var hex in aAdjacentHex)
            {
                AllRemoveForElevatio(hex);
            }
        }
        AllRemoveForElevatio(h);
        if (nHexRange == 3)
        {
            foreach (var hex in aAdjacentAdjacentHex)
            {
                LevelUp(hex);
            }
        }
        if (nHexRange >= 2)
        {
            foreach (var hex in aAdjacentHex)
            {
                LevelUp(hex);
            }
        }
        LevelUp(h);
        if (nHexRange == 3)
        {
            foreach (var hex in aAdjacentAdjacentHex)
            {
                AllReplaceForElevation(hex);
            }
        }
        if (nHexRange >= 2)
        {
            foreach (var hex in aAdjacentHex)
            {
                AllReplaceForElevation(hex);
            }
        }
        AllReplaceForElevation(h);

    }
    /// <summary>
    /// Lowers the same set of hexes as ElevationUp with the same strip, change and restore passes,
    /// using LevelDown in the middle pass.
    /// </summary>
    private void ElevationDown(Hex h, int nHexRange)
    {
        List<Hex> aAdjacentAdjacentHex = h.getAdjacentAdjacentHex();
        List<Hex> aAdjacentHex = h.getAdjacentHex();
        if (nHexRange == 3)
        {
            foreach (var hex in aAdjacentAdjacentHex)
            {
                AllRemoveForElevatio(hex);
            }
        }
        if (nHexRange >= 2)
        {
            foreach (var hex in aAdjacentHex)
            {
                AllRemoveForElevatio(hex);
            }
        }
        AllRemoveForElevatio(h);
        if (nHexRange == 3)
        {
            foreach (var hex in aAdjacentAdjacentHex)
            {
                LevelDown(hex);
            }
        }
        if (nHexRange >= 2)
        {
            foreach (var hex in aAdjacentHex)
            {
                LevelDown(hex);
            }
        }
        LevelDown(h);
        if (nHexRange == 3)
        {
            foreach (var hex in aAdjacentAdjacentHex)
            {
                AllReplaceForElevation(hex);
            }
        }
        if (nHexRange >= 2)
        {
            foreach (var hex in aAdjacentHex)
            {
                AllReplaceForElevation(hex);
            }
        }
        AllReplaceForElevation(h);

    }
    /// <summary>
    /// Rebuilds the hill tile of h at its current level and then the trenches next to it. The
    /// levels m20, m40 and m60 get no tile change, only the trench update.
    /// </summary>
    private void LevelSame(Hex h)
    {
        switch (h.Elevation)
        {
            case Types.ElevationType.Depression:
                SetHill_Level_Depression(h);
                break;
            case Types.ElevationType.Zero:
                SetHill_Level_Zero(h);
                break;
            case Types.ElevationType.Hill_1:
                setHillTile_Level_1(h);
                break;
            case Types.ElevationType.Hill_2:
                setHillTile_Level_2(h);
                break;
            case Types.ElevationType.Hill_3:
                setHillTile_Level_3(h);
                break;
            case Types.ElevationType.Hill_4:
                setHillTile_Level_4(h);
                break;
            case Types.ElevationType.m20:
                break;
            case Types.ElevationType.m40:
                break;
            case Types.ElevationType.m60:
                break;
        }
        ReplaceAdjacentTrenchForEleevation(h);
    }
    /// <summary>
    /// Raises h by one level when bCanLevelUp allows it: Depression to Zero, Zero to Hill_1 and so
    /// on up to Hill_4, where it stops. The levels m20, m40 and m60 are left as they are.
    /// </summary>
    private void LevelUp(Hex h)
    {
        if (bCanLevelUp(h))
        {
            switch (h.Elevation)
            {
                case Types.ElevationType.m20:
                case Types.ElevationType.m40:
                case Types.ElevationType.m60:
                case Types.ElevationType.Hill_4:
                    break;
                case Types.ElevationType.Depression:
                    SetHill_Level_Zero(h);
                    break;
                case Types.ElevationType.Zero:
                    SetHill_Level_1(h);
                    break;
                case Types.ElevationType.Hill_1:
                    SetHill_Level_2(h);
                    break;
                case Types.ElevationType.Hill_2:
                    SetHill_Level_3(h);
                    break;
                case Types.ElevationType.Hill_3:
                    SetHill_Level_4(h);
                    break;
            }
        }
        // Adjacent trenches are refreshed even when the level did not change.
        ReplaceAdjacentTrenchForEleevation(h);
    }
    /// <summary>
    /// Lowers h by one level when bCanLevelDown allows it, from Hill_4 down to Depression, where it
    /// stops. The levels m20, m40 and m60 are left as they are.
    /// </summary>
    private void LevelDown(Hex h)
    {
        if (bCanLevelDown(h))
        {
            switch (h.Elevation)
            {
                case Types.ElevationType.m20:
                case Types.ElevationType.m40:
                case Types.ElevationType.m60:
                    break;
                case Types.ElevationType.Depression:
                    break;
                case Types.ElevationType.Zero:
                    // On water maps a hex that becomes a depression loses its road hex sides, road
                    // tiles and terrain first, matching the rule in RejectForBuilding that refuses
                    // depressions on water maps.
                    if(bWaterMapOn)
                    {
                        RemoveAllRoadHexSidess(h);
                        RemoveAllRoadTiles(h);
                        SetClear(h);
                    }
                    SetHill_Level_Depression(h);
                    break;
                case Types.ElevationType.Hill_1:
                    SetHill_Level_Zero(h);
                    break;
                case Types.ElevationType.Hill_2:
                    SetHill_Level_1(h);
                    break;
                case Types.ElevationType.Hill_3:
                    SetHill_Level_2(h);
                    break;
                case Types.ElevationType.Hill_4:
                    SetHill_Level_3(h);
                    break;
            }
        }
        // As in LevelUp, the trench update runs whether or not the level changed.
        ReplaceAdjacentTrenchForEleevation(h);
    }
}
