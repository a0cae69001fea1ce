/*
 * Handles the world-map editor's placement, previewing and removal of paths, streams and
 * decorative objects on hexes. Each hover method resolves the hexside under the cursor and
 * validates it. It then stores the two hexes and the side in shared fields (EditRoadHex,
 * EditRoadSecondHex, EditSelectedHexside, bPathCanBePlaced). The Set and Remove methods later act
 * on those stored fields. Changing a side rebuilds the flat, hill and valley tiles of the affected
 * hexes and then rebuilds their vegetation. Decoration placement uses a cached preview object,
 * ActiveEditDeko, prepared by PrepareEditDeko and moved by HooverDeko.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using myFunctions;

public partial class WorldMapEdit : MonoBehaviour
{
    /// <summary>
    /// Clears whatever type the selected hexside carries between the two stored hexes, then
    /// rebuilds their path tiles and vegetation. The parameter is not read; the hexes come from the
    /// last HooverPaths call. Nothing happens unless the last hover found a placeable side.
    /// </summary>
    private void RemovePaths(Hex h)
    {
        // m_bOnRemoving blocks a nested removal from starting while this one is still rebuilding
        // tiles. It is cleared again only at the very end.
        if (!m_bOnRemoving)
        {
            if (bPathCanBePlaced)
            {
                m_bOnRemoving = true;
                // Each selected side maps to a pair of opposite edges: Top is the first hex's NO
                // edge and the second's SW edge, MiddleRight is O and W, and Bottom is SO and NW.
                // Both edges are cleared so that the shared side reads the same from either hex.
                switch (EditSelectedHexside)
                {
                    case Types.SelectedHexside.Top:
                        if(EditRoadHex.NOhexSide != Types.HexSideType.none)
                        {
                            EditRoadHex.NOhexSide = Types.HexSideType.none;
                            EditRoadSecondHex.SWhexSide = Types.HexSideType.none;
                            // The tiles are rebuilt after the edge is cleared so the prefab lookup
                            // sees the new edge state. If no prefab comes back, the tile setter
                            // still destroys the old tile.
                            SetPathTileFlat(EditRoadHex);
                            SetPathTileFlat(EditRoadSecondHex);
                            SetPathTileHill(EditRoadHex);
                            SetPathTileHill(EditRoadSecondHex);
                            SetPathTileValley(EditRoadHex);
                            SetPathTileValley(EditRoadSecondHex);
                            MapLoader.TerrainManager.HideEditRoad();
                        }
                        break;
                    case Types.SelectedHexside.MiddleRight:
                        if (EditRoadHex.OhexSide != Types.HexSideType.none)
                        {
                            EditRoadHex.OhexSide = Types.HexSideType.none;
                            EditRoadSecondHex.WhexSide = Types.HexSideType.none;
                            SetPathTileFlat(EditRoadHex);
                            SetPathTileFlat(EditRoadSecondHex);
                            SetPathTileHill(EditRoadHex);
                            SetPathTileHill(EditRoadSecondHex);
                            SetPathTileValley(EditRoadHex);
                            SetPathTileValley(EditRoadSecondHex);
                            MapLoader.TerrainManager.HideEditRoad();
                        }
                        break;
                    case Types.SelectedHexside.Bottom:
                        if (EditRoadHex.SOhexSide != Types.HexSideType.none)
                        {
                            EditRoadHex.SOhexSide = Types.HexSideType.none;
                            EditRoadSecondHex.NWhexSide = Types.HexSideType.none;
                            SetPathTileFlat(EditRoadHex);
                            SetPathTileFlat(EditRoadSecondHex);
                            SetPathTileHill(EditRoadHex);
                            SetPathTileHill(EditRoadSecondHex);
                            SetPathTileValley(EditRoadHex);
                            SetPathTileValley(EditRoadSecondHex);
                            MapLoader.TerrainManager.HideEditRoad();
                        }
                        break;
                }
                // Vegetation and rock are rebuilt for both hexes even when the side was already
                // empty and nothing changed.
                ReplaceWoods(EditRoadHex);
                ReplaceWoods(EditRoadSecondHex);
                ReplaceBirchs(EditRoadHex);
                ReplaceBirchs(EditRoadSecondHex);
                ReplaceOrchard(EditRoadHex);
                ReplaceOrchard(EditRoadSecondHex);
                ReplaceRock(EditRoadHex);
                ReplaceRock(EditRoadSecondHex);
                ReplaceBrush(EditRoadHex);
                ReplaceBrush(EditRoadSecondHex);
                ReplaceHamada(EditRoadHex);
                ReplaceHamada(EditRoadSecondHex);
                ReplaceCactus(EditRoadHex);
                ReplaceCactus(EditRoadSecondHex);
                m_bOnRemoving = false;
            }
        }
    }
    /// <summary>
    /// Tracks the cursor for path editing. getHexside may replace h and fills h2 with the hex
    /// across the chosen side. The result is stored in the shared edit fields that SetPathHexes and
    /// RemovePaths rely on.
    /// </summary>
    private void HooverPaths(Hex h, Vector3 worldpos)
    {
        Hex h2 = null;
        Types.SelectedHexside nOldsel = getHexside(ref h, worldpos, ref h2);
        // A missing hex, a Blocked or Trench hex, or no resolvable side hides the preview and
        // clears the stored hexes. This leaves RemovePaths with bPathCanBePlaced false, so it does
        // nothing.
        if (h == null || h2 == null || h.terrainType == Types.TerrainType.Blocked
                      || h2.terrainType == Types.TerrainType.Blocked
                      || h.terrainType == Types.TerrainType.Trench
                      || h2.terrainType == Types.TerrainType.Trench
                      || nOldsel == Types.SelectedHexside.None)
        {
            MapLoader.TerrainManager.HideEditRoad();
            EditRoadHex = EditRoadSecondHex = null;
            bPathCanBePlaced = false;
            EditSelectedHexside = nOldsel;
            return;
        }
        else
        {
            // If the hex and side are the same as last time, the method returns early. The preview
            // is then not rebuilt each time the cursor moves within the same side.
            if (nOldsel == EditSelectedHexside && EditRoadHex == h)
            {
                return; 
            }
            else
            {
                bPathCanBePlaced = true;
                // check void street
                Types.HexSideType type = h.getHexSideToHex(h2);

                // A side that already holds a barrier type (wall, bocage, hedge, cliff or dune)
                // rejects a path.
                if (type == Types.HexSideType.Wall ||
                        type == Types.HexSideType.Bocage ||
                        type == Types.HexSideType.Hedge ||
                        type == Types.HexSideType.Cliff ||
                        type == Types.HexSideType.Dune)
                {
                    bPathCanBePlaced = false;
                }
                else if (h.bIsBuilding || h2.bIsBuilding || h.terrainType == Types.TerrainType.GraveYard || h2.terrainType == Types.TerrainType.GraveYard
                            || (bWaterMapOn && (h.terrainType == Types.TerrainType.Bridge || h2.terrainType == Types.TerrainType.Bridge))
                            || (bWaterMapOn && (h.Elevation == Types.ElevationType.Depression || h2.Elevation == Types.ElevationType.Depression))
                            || (bOceanDesertMapSand(h) || bOceanDesertMapSand(h2)))
                {
                    bPathCanBePlaced = false;
                }
                // The marker sits at the higher of the two hex centres. For example, centres at y
                // 1.0 and 2.5 put it at 2.5, so it is not hidden under the raised hex.
                float y = Mathf.Max(h.getCenter().y, h2.getCenter().y);
                Vector3 spawn;
                switch (nOldsel)
                {
                    case Types.SelectedHexside.Top:
                        // Each side uses a different pair of the hex's draw points: 0–1 for Top,
                        // 1–2 for MiddleRight and 2–3 for Bottom. The marker goes at their
                        // midpoint.
                        spawn = Functions.CenterVector3(h.drawPoints[0], h.drawPoints[1], y);
                        // The preview is shown even when placement is refused; the flag is passed
                        // so the marker can show the invalid state.
                        MapLoader.TerrainManager.ShowEditPath(spawn, nOldsel, bPathCanBePlaced);
                        break;
                    case Types.SelectedHexside.MiddleRight:
                        spawn = Functions.CenterVector3(h.drawPoints[1], h.drawPoints[2], y);
                        MapLoader.TerrainManager.ShowEditPath(spawn, nOldsel, bPathCanBePlaced);
                        break;
                    case Types.SelectedHexside.Bottom:
                        spawn = Functions.CenterVector3(h.drawPoints[2], h.drawPoints[3], y);
                        MapLoader.TerrainManager.ShowEditPath(spawn, nOldsel, bPathCanBePlaced);
                        break;
                }
                // The hexes are stored even when placement is refused, so later calls still know
                // which side is under the cursor.
                EditSelectedHexside = nOldsel;
                EditRoadHex = h;
                EditRoadSecondHex = h2;
            }
        }
    }
	
	/// <summary>
	/// Rebuilds the path tiles of a hex and of every neighbouring hex that has a path, then hides
	/// the path preview. Neighbour tiles can depend on the shared sides, so they are rebuilt as
	/// well.
	/// </summary>
	private void ReplacePathHex(Hex h)
	{
		if (h.bHasPath)
		{
            SetPathTileFlat(h);
            SetPathTileHill(h);
            SetPathTileValley(h);
		}
		foreach(Hex h2 in h.getAdjacentHex())
		{
			if (h2.bHasPath)
			{
                SetPathTileFlat(h2);
                SetPathTileHill(h2);
                SetPathTileValley(h2);
			}
		}
        MapLoader.TerrainManager.HideEditPath();
	}

    /// <summary>
    /// Commits a path on the stored side. It assumes the last HooverPaths call set both EditRoadHex
    /// and EditRoadSecondHex; it does not check bPathCanBePlaced itself.
    /// </summary>
    private void SetPathHexes()
    {
        Hex.setHexSideTypeBetween(EditRoadHex, EditRoadSecondHex, Types.HexSideType.Path);

        // Other side types on both hexes are stripped, keeping only Path. The road and stream
        // tiles around the pair are then rebuilt to match what was removed.
        RemoveAllRoadsPathStreamsButNot(EditRoadHex, Types.HexSideType.Path);
        RemoveAllRoadsPathStreamsButNot(EditRoadSecondHex, Types.HexSideType.Path);
        ReplaceRoad(EditRoadHex, EditRoadSecondHex);
        ReplaceStream(EditRoadHex, EditRoadSecondHex);


        // The pair's own path tiles are built after the neighbours' road and stream tiles, and
        // vegetation is rebuilt last.
        SetPathTileFlat(EditRoadHex);
        SetPathTileFlat(EditRoadSecondHex);
        SetPathTileHill(EditRoadHex);
        SetPathTileHill(EditRoadSecondHex);
        SetPathTileValley(EditRoadHex);
        SetPathTileValley(EditRoadSecondHex);

        ReplaceWoods(EditRoadHex);
        ReplaceWoods(EditRoadSecondHex);
        ReplaceBirchs(EditRoadHex);
        ReplaceBirchs(EditRoadSecondHex);
        ReplaceOrchard(EditRoadHex);
        ReplaceOrchard(EditRoadSecondHex);
        ReplaceRock(EditRoadHex);
        ReplaceRock(EditRoadSecondHex);
        ReplaceBrush(EditRoadHex);
        ReplaceBrush(EditRoadSecondHex);
        ReplaceHamada(EditRoadHex);
        ReplaceHamada(EditRoadSecondHex);
        ReplaceCactus(EditRoadHex);
        ReplaceCactus(EditRoadSecondHex);
    }
	
	/// <summary>
	/// Rebuilds the path tiles of every hex around the pair h1 and h2. h1 is skipped when
	/// collecting h2's neighbours.
	/// </summary>
	private void ReplacePath(Hex h1, Hex h2)
	{
		// The neighbours are first gathered into one list, so a single loop rebuilds all of them.
		List<Hex> aHex = new List<Hex>();
		foreach (Hex h  in h1.getAdjacentHex())
		{
			aHex.Add(h);
		}
		foreach (Hex h  in h2.getAdjacentHex())
		{
			if (h != h1)
			{
				aHex.Add(h);
			}
		}
		foreach (Hex h in aHex)
		{
			if (h.bHasPath)
			{
                SetPathTileFlat(h);
                SetPathTileHill(h);
                SetPathTileValley(h);
			}
		}
	}
	
	/// <summary>
	/// Replaces a hex's hill path tile. A new tile is made from the prefab for the hex's current
	/// state, and then the tile the hex held on entry is destroyed.
	/// </summary>
	private void SetPathTileHill(Hex h)
	{
		Road_Tile oldtile = null;
		if (h.Road_Tile_Hill != null)
		{
			// The old tile is read before the new tile is initialised, so the tile that gets
			// destroyed is the one from before this call.
			oldtile = h.Road_Tile_Hill;
		}
		
		Road_Tile t = MapLoader.TerrainManager.GetPath_Hill_Prefab(h);
		// A null prefab means no tile is wanted. No new tile is made, but the old one is still
		// removed below, so the hex ends up without a hill path tile.
		if (t != null)
		{
			Road_Tile t1 = Instantiate(t);
			t1.transform.position = h.getCenter();
			t1.InitHill(MapLoader, h, Types.HexSideType.Path);
			t1.transform.parent = HexTileFolder.transform;
		}
		if (oldtile != null)
		{
			// The tile is taken out of MapLoader.aRoadTiles before its object is destroyed, so the
			// list holds no reference to a destroyed tile.
			MapLoader.aRoadTiles.Remove(oldtile);
			Destroy(oldtile.gameObject);
		}
	}

    /// <summary>
    /// Same replace-then-destroy order as the hill variant, using the flat path prefab.
    /// </summary>
    private void SetPathTileFlat(Hex h)
	{
		Road_Tile oldtile = null;
		if (h.Road_Tile_Flat != null)
		{
			oldtile = h.Road_Tile_Flat;
		}
		
		Road_Tile t = MapLoader.TerrainManager.GetPath_Flat_Prefab(h);
		if (t != null)
		{
			Road_Tile t1 = Instantiate(t);
			t1.transform.position = h.getCenter();
			t1.InitFlat(MapLoader, h, Types.HexSideType.Path);
			t1.transform.parent = HexTileFolder.transform;
		}
		if (oldtile != null)
		{
			MapLoader.aRoadTiles.Remove(oldtile);
			Destroy(oldtile.gameObject);
		}
	}

    /// <summary>
    /// Valley tiles exist only on Depression hexes; any other elevation returns at once and keeps
    /// whatever valley tile it has.
    /// </summary>
    private void SetPathTileValley(Hex h)
    {
        if (h.Elevation != Types.ElevationType.Depression) { return; }
        Road_Tile oldtile = null;
        if (h.Road_Tile_Valley != null)
        {
            oldtile = h.Road_Tile_Valley;
        }
        Road_Tile t = MapLoader.TerrainManager.GetPath_Valley_Prefab(h);
        if (t != null)
        {
            Road_Tile t1 = Instantiate(t);
            // Valley tiles are raised by a fixed 2.435 above the hex centre. A centre at y 0 puts
            // the tile at y 2.435.
            Vector3 shift = new Vector3(0, 2.435f, 0);
            t1.transform.position = h.getCenter() + shift;
            t1.InitValley(MapLoader, h, Types.HexSideType.Path);
            t1.transform.parent = HexTileFolder.transform;
        }
        if (oldtile != null)
        {
            MapLoader.aRoadTiles.Remove(oldtile);
            Destroy(oldtile.gameObject);
        }
    }

    /// <summary>
    /// The stream counterpart of RemovePaths. It clears the selected side on both stored hexes
    /// using the same edge pairs, then rebuilds their stream tiles and vegetation.
    /// </summary>
    private void RemoveStreams(Hex h)
    {
        if (!m_bOnRemoving)
        {
            if (bPathCanBePlaced)
            {
                // The same re-entry guard as RemovePaths, shared through the same field.
                m_bOnRemoving = true;
                switch (EditSelectedHexside)
                {
                    case Types.SelectedHexside.Top:
                        if (EditRoadHex.NOhexSide != Types.HexSideType.none)
                        {
                            EditRoadHex.NOhexSide = Types.HexSideType.none;
                            EditRoadSecondHex.SWhexSide = Types.HexSideType.none;
                            SetStreamTileFlat(EditRoadHex);
                            SetStreamTileFlat(EditRoadSecondHex);
                            SetStreamTileHill(EditRoadHex);
                            SetStreamTileHill(EditRoadSecondHex);
                            SetStreamTileValley(EditRoadHex);
                            SetStreamTileValley(EditRoadSecondHex);
                            MapLoader.TerrainManager.HideEditRoad();
                        }
                        break;
                    case Types.SelectedHexside.MiddleRight:
                        if (EditRoadHex.OhexSide != Types.HexSideType.none)
                        {
                            EditRoadHex.OhexSide = Types.HexSideType.none;
                            EditRoadSecondHex.WhexSide = Types.HexSideType.none;
                            SetStreamTileFlat(EditRoadHex);
                            SetStreamTileFlat(EditRoadSecondHex);
                            SetStreamTileHill(EditRoadHex);
                            SetStreamTileHill(EditRoadSecondHex);
                            SetStreamTileValley(EditRoadHex);
                            SetStreamTileValley(EditRoadSecondHex);
                            MapLoader.TerrainManager.HideEditRoad();
                        }
                        break;
                    case Types.SelectedHexside.Bottom:
                        if (EditRoadHex.SOhexSide != Types.HexSideType.none)
                        {
                            EditRoadHex.SOhexSide = Types.HexSideType.none;
                            EditRoadSecondHex.NWhexSide = Types.HexSideType.none;
                            SetStreamTileFlat(EditRoadHex);
                            SetStreamTileFlat(EditRoadSecondHex);
                            SetStreamTileHill(EditRoadHex);
                            SetStreamTileHill(EditRoadSecondHex);
                            SetStreamTileValley(EditRoadHex);
                            SetStreamTileValley(EditRoadSecondHex);
                            MapLoader.TerrainManager.HideEditRoad();
                        }
                        break;
                }
                ReplaceWoods(EditRoadHex);
                ReplaceWoods(EditRoadSecondHex);
                ReplaceBirchs(EditRoadHex);
                ReplaceBirchs(EditRoadSecondHex);
                ReplaceOrchard(EditRoadHex);
                ReplaceOrchard(EditRoadSecondHex);
                ReplaceRock(EditRoadHex);
                ReplaceRock(EditRoadSecondHex);
                ReplaceBrush(EditRoadHex);
                ReplaceBrush(EditRoadSecondHex);
                ReplaceHamada(EditRoadHex);
                ReplaceHamada(EditRoadSecondHex);
                ReplaceCactus(EditRoadHex);
                ReplaceCactus(EditRoadSecondHex);
                m_bOnRemoving = false;
            }
        }
    }
    /// <summary>
    /// Tracks the cursor for stream editing and fills the same shared edit fields as HooverPaths.
    /// It shows and hides the stream preview instead of the path preview.
    /// </summary>
    private void HooverStreams(Hex h, Vector3 worldpos)
    {
        Hex h2 = null;
        Types.SelectedHexside nOldsel = getHexside(ref h, worldpos, ref h2);
        // A missing hex, a Blocked or Trench hex, or no resolvable side hides the stream preview
        // and clears the selection.
        if (h == null || h2 == null || h.terrainType == Types.TerrainType.Blocked
                      || h2.terrainType == Types.TerrainType.Blocked
                      || h.terrainType == Types.TerrainType.Trench
                      || h2.terrainType == Types.TerrainType.Trench
                      || nOldsel == Types.SelectedHexside.None)
        {
            MapLoader.TerrainManager.HideEditStream();
            EditRoadHex = EditRoadSecondHex = null;
            bPathCanBePlaced = false;
            EditSelectedHexside = nOldsel;
            return;
        }
        else
        {
            if (nOldsel == EditSelectedHexside && EditRoadHex == h)
            {
                return;
            }
            else
            {
                bPathCanBePlaced = true;
                // check void street
                Types.HexSideType type = h.getHexSideToHex(h2);

                // The barrier side types block a stream in the same way as they block a path.
                if (type == Types.HexSideType.Wall ||
                        type == Types.HexSideType.Bocage ||
                        type == Types.HexSideType.Hedge ||
                        type == Types.HexSideType.Cliff ||
                        type == Types.HexSideType.Dune)
                {
                    bPathCanBePlaced = false;
                }
                else if (h.bIsBuilding || h2.bIsBuilding || h.terrainType == Types.TerrainType.GraveYard || h2.terrainType == Types.TerrainType.GraveYard
                        || (bWaterMapOn && (h.terrainType == Types.TerrainType.Bridge || h2.terrainType == Types.TerrainType.Bridge))
                        || (bWaterMapOn && (h.Elevation == Types.ElevationType.Depression && h2.Elevation == Types.ElevationType.Depression))
                        || (bOceanDesertMapSand(h) || bOceanDesertMapSand(h2)))
                {
                    bPathCanBePlaced = false;
                }
                // The marker height is the higher of the two hex centres, as for paths.
                float y = Mathf.Max(h.getCenter().y, h2.getCenter().y);
                Vector3 spawn;
                switch (nOldsel)
                {
                    case Types.SelectedHexside.Top:
                        spawn = Functions.CenterVector3(h.drawPoints[0], h.drawPoints[1], y);
                        MapLoader.TerrainManager.ShowEditStream(spawn, nOldsel, bPathCanBePlaced);
                        break;
                    case Types.SelectedHexside.MiddleRight:
                        spawn = Functions.CenterVector3(h.drawPoints[1], h.drawPoints[2], y);
                        MapLoader.TerrainManager.ShowEditStream(spawn, nOldsel, bPathCanBePlaced);
                        break;
                    case Types.SelectedHexside.Bottom:
                        spawn = Functions.CenterVector3(h.drawPoints[2], h.drawPoints[3], y);
                        MapLoader.TerrainManager.ShowEditStream(spawn, nOldsel, bPathCanBePlaced);
                        break;
                }
                EditSelectedHexside = nOldsel;
                EditRoadHex = h;
                EditRoadSecondHex = h2;
            }
        }
    }

    /// <summary>
    /// Rebuilds the stream tiles of a hex and of every neighbour that has a stream, then hides the
    /// stream preview.
    /// </summary>
    private void ReplaceStreamHex(Hex h)
    {
        if (h.bHasStream)
        {
            SetStreamTileFlat(h);
            SetStreamTileHill(h);
            SetStreamTileValley(h);
        }
        foreach (Hex h2 in h.getAdjacentHex())
        {
            if (h2.bHasStream)
            {
                SetStreamTileFlat(h2);
                SetStreamTileHill(h2);
                SetStreamTileValley(h2);
            }
        }
        MapLoader.TerrainManager.HideEditStream();
    }

    /// <summary>
    /// Commits a stream on the stored side. It keeps only Stream on both hexes, then rebuilds the
    /// surrounding road and path tiles, and finally rebuilds the pair's own stream tiles and
    /// vegetation.
    /// </summary>
    private void SetStreamHexes()
    {
        Hex.setHexSideTypeBetween(EditRoadHex, EditRoadSecondHex, Types.HexSideType.Stream);

        RemoveAllRoadsPathStreamsButNot(EditRoadHex, Types.HexSideType.Stream);
        RemoveAllRoadsPathStreamsButNot(EditRoadSecondHex, Types.HexSideType.Stream);
        ReplaceRoad(EditRoadHex, EditRoadSecondHex);
        ReplacePath(EditRoadHex, EditRoadSecondHex);

        SetStreamTileFlat(EditRoadHex);
        SetStreamTileFlat(EditRoadSecondHex);
        SetStreamTileHill(EditRoadHex);
        SetStreamTileHill(EditRoadSecondHex);
        SetStreamTileValley(EditRoadHex);
        SetStreamTileValley(EditRoadSecondHex);
        ReplaceWoods(EditRoadHex);
        ReplaceWoods(EditRoadSecondHex);
        ReplaceBirchs(EditRoadHex);
        ReplaceBirchs(EditRoadSecondHex);
        ReplaceOrchard(EditRoadHex);
        ReplaceOrchard(EditRoadSecondHex);
        ReplaceRock(EditRoadHex);
        ReplaceRock(EditRoadSecondHex);
        ReplaceBrush(EditRoadHex);
        ReplaceBrush(EditRoadSecondHex);
        ReplaceHamada(EditRoadHex);
        ReplaceHamada(EditRoadSecondHex);
        ReplaceCactus(EditRoadHex);
        ReplaceCactus(EditRoadSecondHex);
    }

    /// <summary>
    /// Rebuilds stream tiles around the pair h1 and h2, gathering neighbours the same way as
    /// ReplacePath.
    /// </summary>
    private void ReplaceStream(Hex h1, Hex h2)
    {
        List<Hex> aHex = new List<Hex>();
        foreach (Hex h in h1.getAdjacentHex())
        {
            aHex.Add(h);
        }
        foreach (Hex h in h2.getAdjacentHex())
        {
            if (h != h1)
            {
                aHex.Add(h);
            }
        }
        foreach (Hex h in aHex)
        {
            if (h.bHasStream)
            {
                SetStreamTileFlat(h);
                SetStreamTileHill(h);
                SetStreamTileValley(h);
            }
        }
    }

    /// <summary>
    /// Stream hill tiles are skipped on Depression hexes, so a depressed hex keeps any existing
    /// hill tile untouched. Valley stream tiles cover those hexes instead.
    /// </summary>
    private void SetStreamTileHill(Hex h)
    {
        if (h.Elevation == Types.ElevationType.Depression) { return; }
        Road_Tile oldtile = null;
        if (h.Road_Tile_Hill != null)
        {
            oldtile = h.Road_Tile_Hill;
        }

        // A null prefab leaves the hex with no hill stream tile, because the old tile is still
        // destroyed.
        Road_Tile t = MapLoader.TerrainManager.GetStream_Hill_Prefab(h);
        if (t != null)
        {
            Road_Tile t1 = Instantiate(t);
            t1.transform.position = h.getCenter();
            t1.InitHill(MapLoader, h, Types.HexSideType.Stream);
            t1.transform.parent = HexTileFolder.transform;
        }
        if (oldtile != null)
        {
            MapLoader.aRoadTiles.Remove(oldtile);
            Destroy(oldtile.gameObject);
        }
    }
    /// <summary>
    /// Same replace-then-destroy order, using the flat stream prefab.
    /// </summary>
    private void SetStreamTileFlat(Hex h)
    {
        Road_Tile oldtile = null;
        if (h.Road_Tile_Flat != null)
        {
            oldtile = h.Road_Tile_Flat;
        }

        Road_Tile t = MapLoader.TerrainManager.GetStream_Flat_Prefab(h);
        if (t != null)
        {
            Road_Tile t1 = Instantiate(t);
            t1.transform.position = h.getCenter();
            t1.InitFlat(MapLoader, h, Types.HexSideType.Stream);
            t1.transform.parent = HexTileFolder.transform;
        }
        if (oldtile != null)
        {
            MapLoader.aRoadTiles.Remove(oldtile);
            Destroy(oldtile.gameObject);
        }
    }
    /// <summary>
    /// Only Depression hexes get a valley stream tile, raised by the same 2.435 as valley path
    /// tiles.
    /// </summary>
    private void SetStreamTileValley(Hex h)
    {
        if (h.Elevation != Types.ElevationType.Depression) { return; }
        Road_Tile oldtile = null;
        if (h.Road_Tile_Valley != null)
        {
            oldtile = h.Road_Tile_Valley;
        }

        Road_Tile t = MapLoader.TerrainManager.GetStream_Valley_Prefab(h);
        if (t != null)
        {
            Road_Tile t1 = Instantiate(t);
            Vector3 shift = new Vector3(0, 2.435f, 0);
            t1.transform.position = h.getCenter() + shift;
            t1.InitValley(MapLoader, h, Types.HexSideType.Stream);
            t1.transform.parent = HexTileFolder.transform;
        }
        if (oldtile != null)
        {
            MapLoader.aRoadTiles.Remove(oldtile);
            Destroy(oldtile.gameObject);
        }
    }
    
    /// <summary>
    /// Parks the current preview far from the map at (-100, -300, 0), deactivates it and drops the
    /// reference. The object stays in MapLoader.aEditDekos, so PrepareEditDeko can reuse it later.
    /// </summary>
    public void DisableEditDeko()
    {
        if (ActiveEditDeko)
        {
            Vector3 f = new Vector3(-100, -300, 0);
            ActiveEditDeko.transform.position = f;
            ActiveEditDeko.gameObject.SetActive(false);
            ActiveEditDeko = null;
        }
    }
    /// <summary>
    /// Makes the preview match the selected toggle's decoration ID. A cached preview with that ID
    /// is reused and reactivated; otherwise a new one is made and cached.
    /// </summary>
    private void PrepareEditDeko()
    {
        bool bFound = false;
        // The previous preview is parked first, so that only one preview is ever the active
        // reference.
        DisableEditDeko();
        foreach (Deko d in MapLoader.aEditDekos)
        {
            if (d.nID == ActiveEditScrollToggle.DekoID)
            {
                ActiveEditDeko = d;
                ActiveEditDeko.gameObject.SetActive(true);
                bFound = true;
                break;
            }
        }
        if (!bFound)
        {
            // A new preview is placed under DepotFolder and added to aEditDekos. The next
            // selection of the same ID then finds it in the loop above.
            Deko d = MapLoader.DekoManager.getMast(ActiveEditScrollToggle.DekoID);

            ActiveEditDeko = Instantiate(d);
            ActiveEditDeko.transform.parent = DepotFolder.transform;
            MapLoader.aEditDekos.Add(ActiveEditDeko);
        }
        // The rotation is reapplied every time, so a reused preview picks up the current edit
        // direction.
        ActiveEditDeko.transform.rotation = MapLoader.Direction12ToRotation(nEditDekoDirection);
    }
    
    /// <summary>
    /// Removes every Mast or Center decoration from the hex, but only when the selected toggle is
    /// of one of those types; other toggle types do nothing.
    /// </summary>
    private void RemoveAllDeko(Hex h)
    {
        switch (ActiveEditScrollToggle.DekoType)
        {
            case Types.DekoType.Mast:
            case Types.DekoType.Center:
                // Matches are collected into a separate list first, because removing items from
                // h.aDekos while iterating it with foreach would throw.
                List<Deko> temp = new List<Deko>();
                foreach (Deko d in h.aDekos)
                {
                    if (d.dekoType == Types.DekoType.Mast || d.dekoType == Types.DekoType.Center)
                    {
                        temp.Add(d);
                    }
                }

                foreach (Deko d in temp)
                {
                    // Each decoration is removed from both the global and the hex list before any
                    // object is destroyed, so neither list keeps a destroyed decoration.
                    MapLoader.aDekos.Remove(d);
                    h.aDekos.Remove(d);
                }
                foreach (Deko d in temp)
                {
                    Destroy(d.gameObject);
                }
                break;
            default: break;
        }
    }
    /// <summary>
    /// Removes a single Mast or Center decoration from the hex. The loop keeps overwriting remove,
    /// so the last match in list order is taken. For example, with [Mast A, Center B], B is removed
    /// and A stays.
    /// </summary>
    private void RemoveDeko(Hex h)
    {
        switch(ActiveEditScrollToggle.DekoType)
        {
            case Types.DekoType.Center:
            case Types.DekoType.Mast:
                Deko remove = null;
                foreach (Deko d in h.aDekos)
                {
                    if (d.dekoType == Types.DekoType.Mast || d.dekoType == Types.DekoType.Center)
                    {
                        remove = d;
                    }
                }

                if (remove != null)
                {
                    MapLoader.aDekos.Remove(remove);
                    h.aDekos.Remove(remove);
                    Destroy(remove.gameObject);
                }
                break;
            default: break;
        }
    }
    /// <summary>
    /// Places the selected decoration on the hex. It returns true only when a fortification is
    /// refused because the hex holds a building or woods, birch or scrub. In every other case it
    /// returns false, whether or not anything was placed.
    /// </summary>
    private bool SetDeko(Hex h, Vector3 worldpos)
    {
        // The fortification check comes before the type switch, so a refused fortification places
        // nothing and removes nothing.
        if (bIsFortification(ActiveEditScrollToggle.DekoID))
        {
            if(h.bIsBuilding || h.bWoodsBirchsScrub){
                return true;
            }
        }
        switch (ActiveEditScrollToggle.DekoType)
        {
            // A Mast decoration is placed at the cursor position, so several can share a hex.
            case Types.DekoType.Mast:
                SetOneDeko(h, worldpos);
                break;
            case Types.DekoType.Center:
                // Center decorations on the hex are removed first, so placing a Center decoration
                // replaces any that were already there.
                RemoveAllCenterDeko(h);
                SetOneDeko(h, h.center);
                break;
            default: break;
        }
        return false;
    }

    /// <summary>
    /// Tests the ID against a fixed set of fifteen values; any other ID, including zero or a
    /// negative one, returns false.
    /// </summary>
    private bool bIsFortification(int m_nID)
    {
        if(m_nID == 154 || 
           m_nID == 155 ||
           m_nID == 156 ||
           m_nID == 157 ||
           m_nID == 158 ||
           m_nID == 159 ||
           m_nID == 160 ||
           m_nID == 16  ||
           m_nID == 153 ||
           m_nID == 152 ||
           m_nID == 74  ||
           m_nID == 100 ||
           m_nID == 101 ||
           m_nID == 141 ||
           m_nID == 75)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Creates a fresh decoration for the selected ID and registers it in both the hex's list and
    /// the global list. ActiveEditDeko must be set, because its type decides where the new
    /// decoration goes.
    /// </summary>
    private void SetOneDeko(Hex h, Vector3 worldpos)
    {
        int t_DekoID = ActiveEditScrollToggle.DekoID;

        Deko d_selected = Instantiate(MapLoader.DekoManager.getMast(t_DekoID));

        // The height offset depends on the terrain. Beach adds 0.14, and Trench subtracts 0.94
        // except for wire, hedgehog and sandbag decorations, which stay at centre height. Shallow
        // water adds 1.724 only when the ocean map is on. For example, a beach hex with its centre
        // at y 2.0 puts the decoration at 2.14.
        float shift = 0;
        if (h.terrainType == Types.TerrainType.Beach)
        {
            shift = 0.14f;
        }
        else if (h.terrainType == Types.TerrainType.Trench)
        {
            if (!d_selected.bIsWire && !d_selected.bIsHedgehog && !d_selected.bIsSandBag)
            {
                shift = -0.94f;
            }
        }
        else if (bOceanMapOn && h.terrainType == Types.TerrainType.ShallowWater)
        {
            shift = 1.724f;
        }
        // Only the height is replaced; x and z keep the cursor position passed in.
        worldpos.y = h.getCenter().y + shift;

        Vector3 pos = worldpos;
        // The placement mode comes from the preview's type, not from the new object's type: a
        // Center preview uses the hex centre, and a Mast preview uses the adjusted cursor
        // position.
        switch (ActiveEditDeko.dekoType)
        {
            case Types.DekoType.Center:
                pos = h.getCenter();
                break;
            case Types.DekoType.Mast:
                pos = worldpos;
                break;
            default: break;
        }
        d_selected.transform.position = pos;
        d_selected.transform.parent = HexTileFolder.transform;
        d_selected.transform.rotation = MapLoader.Direction12ToRotation(nEditDekoDirection);
        // Init runs after the transform is set, so it sees the final position and rotation.
        d_selected.Init(MapLoader, h);
        h.aDekos.Add(d_selected);
        MapLoader.aDekos.Add(d_selected);
    }

    /// <summary>
    /// Removes and destroys every Center decoration on the hex, using the same copy-first pattern
    /// so the hex list is not changed while it is being iterated. Each one is hidden before its
    /// object is destroyed.
    /// </summary>
    private void RemoveAllCenterDeko(Hex h)
    {
        List<Deko> temp = new List<Deko>();
        foreach (Deko d in h.aDekos)
        {
            if (d.dekoType == Types.DekoType.Center)
            {
                temp.Add(d);
            }
        }
        foreach (Deko d in temp)
        {
            MapLoader.aDekos.Remove(d);
            h.aDekos.Remove(d);
        }
        foreach (Deko d in temp)
        {
            d.Hide();
            Destroy(d.gameObject);
        }
    }
    /// <summary>
    /// Removes every decoration on the hex whatever its type. The copy is made first so the hex
    /// list can be emptied safely while walking over the copy.
    /// </summary>
    private void RemoveAllDekoForElevation(Hex h)
    {
        List<Deko> temp = new List<Deko>();
        foreach (Deko d in h.aDekos)
        {
            temp.Add(d);
        }
        foreach (Deko d in temp)
        {
            MapLoader.aDekos.Remove(d);
            h.aDekos.Remove(d);
        }
        foreach (Deko d in temp)
        {
            Destroy(d.gameObject);
        }
    }
    /// <summary>
    /// Moves the preview to follow the cursor and does nothing when no preview is prepared. It uses
    /// the same terrain height offsets as SetOneDeko.
    /// </summary>
    private void HooverDeko(Hex h, Vector3 worldpos)
    {
        if (ActiveEditDeko == null) { return; }
        float shift = 0;
        if (h.terrainType == Types.TerrainType.Beach)
        {
            shift = 0.14f;
        }
        else if (h.terrainType == Types.TerrainType.Trench)
        {
            // Wire, hedgehog and sandbag previews stay at centre height in a trench; any other
            // preview is lowered by 0.94.
            if (ActiveEditDeko.bIsWire || ActiveEditDeko.bIsHedgehog || ActiveEditDeko.bIsSandBag)
            {
                shift = 0f;
            }
            else
            {
                shift = -0.94f;
            }
        }
        else if (bOceanMapOn && h.terrainType == Types.TerrainType.ShallowWater)
        {
            shift = 1.724f;
        }
        Vector3 pos = worldpos;
        switch (ActiveEditDeko.dekoType)
        {
            case Types.DekoType.Center:
                pos = h.center;
                break;
            case Types.DekoType.Mast:
                pos = worldpos;
                break;
            default: break;
        }

        // The height is applied after the position is chosen, so a Center preview still gets the
        // terrain offset. For example, a trench hex at y 1.0 puts a non-wire Center preview at
        // 0.06.
        pos.y = h.getCenter().y + shift;
        ActiveEditDeko.transform.position = pos;
    }
}
