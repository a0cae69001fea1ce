/*
 * Edits the hexside features of a hex map: walls, hedges, cliffs and dunes, roads and bridges.
 * Hover methods work out which edge the cursor is on, find the hex across it and decide whether
 * placement is allowed. They show a preview there and cache the side, the two hexes and the
 * allowed flag in fields. Removal and placement then act only on those cached fields, so a hover
 * must run before them. A side is stored on both hexes as a mirror pair: NO with SW, O with W, SO
 * with NW. Road tiles are rebuilt per hex by creating the new tile before destroying the old one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;
using GPUInstancer;
using myFunctions;

public partial class WorldMapEdit : MonoBehaviour
{
    //
    //  Remove Cliffs/Walls/Hedges
    //
    private void RemoveWallHedgeCliff(Hex h, Vector3 worldpos)
    {
        // m_bOnRemoving is set on entry and cleared at the end, so a call that arrives while a
        // removal is already running returns without changing anything.
        if (m_bOnRemoving == true)
        {
            return;
        }

        m_bOnRemoving = true;

        // The edge comes entirely from the fields cached by the last HooverWallsHedges call, the
        // side plus the two hexes sharing it, not from the h and worldpos arguments.
        Types.SelectedHexside SelSide = EditSelectedHexside;

        if (EditWallHedgeHex == EditWallHedgeOtherHex)
        {
            Debug.LogError("Same hex");
        }


        // Only Top, MiddleRight and Bottom are handled, each with its own mirror pair: Top clears
        // NOhexSide on the hovered hex and SWhexSide on the other, MiddleRight O and W, Bottom SO
        // and NW. Any other value removes nothing.
        switch (SelSide)
        {
            case Types.SelectedHexside.Top:

                if (EditWallHedgeHex.NOhexSide == Types.HexSideType.none)
                {

                }
                else
                {
                    // The map is marked dirty whenever the side holds any feature, before the
                    // cliff elevation test below.
                    bSetDirty();
                    if (EditWallHedgeHex.NOhexSide == Types.HexSideType.Cliff)
                    {
                        // A cliff is removed only when the two hexes differ by exactly one
                        // elevation step, in either direction. Otherwise the cliff side, its
                        // object and both hexes stay as they are. After removal, both hexes are
                        // passed to LevelSame.
                        if (bIsOneElevationHigher(EditWallHedgeHex.Elevation, EditWallHedgeOtherHex.Elevation) || bIsOneElevationLower(EditWallHedgeHex.Elevation, EditWallHedgeOtherHex.Elevation))
                        {
                            EditWallHedgeHex.NOhexSide = Types.HexSideType.none;
                            EditWallHedgeOtherHex.SWhexSide = Types.HexSideType.none;

                            // Hiding the object, nulling the hex field, removing it from
                            // MapLoader.aWallsHedges and destroying its GameObject keep the hex,
                            // the global list and the scene in step. Without the list removal,
                            // aWallsHedges would keep a reference to a destroyed object.
                            WallHedge Wh_2 = EditWallHedgeHex.NO_WallHedge;
                            if (Wh_2 != null)
                            {
                                Wh_2.Hide();
                                EditWallHedgeHex.NO_WallHedge = null;
                                MapLoader.aWallsHedges.Remove(Wh_2);
                                Destroy(Wh_2.gameObject);
                            }

                            MapLoader.TerrainManager.HideEditWallHedgeCliff();
                            LevelSame(EditWallHedgeHex);
                            LevelSame(EditWallHedgeOtherHex);
                        }
                    }
                    else
                    {
                        // Bocage trees are removed first because NO_WallHedge still points at the
                        // object here. Once the field is nulled a few lines below, the object can
                        // no longer be passed on.
                        RemoveBocageTrees(EditWallHedgeHex.NO_WallHedge);
                        EditWallHedgeHex.NOhexSide = Types.HexSideType.none;
                        EditWallHedgeOtherHex.SWhexSide = Types.HexSideType.none;

                        WallHedge Wh_2 = EditWallHedgeHex.NO_WallHedge;
                        if (Wh_2 != null)
                        {
                            Wh_2.Hide();
                            EditWallHedgeHex.NO_WallHedge = null;
                            MapLoader.aWallsHedges.Remove(Wh_2);
                            Destroy(Wh_2.gameObject);
                        }

                        MapLoader.TerrainManager.HideEditWallHedgeCliff();
                    }
                }
                break;

            // Same steps as Top, using the O and W pair and O_WallHedge.
            case Types.SelectedHexside.MiddleRight:
                if (EditWallHedgeHex.OhexSide == Types.HexSideType.none)
                {

                }
                else
                {
                    bSetDirty();
                    if (EditWallHedgeHex.OhexSide == Types.HexSideType.Cliff)
                    {
                        if (bIsOneElevationHigher(EditWallHedgeHex.Elevation, EditWallHedgeOtherHex.Elevation) || bIsOneElevationLower(EditWallHedgeHex.Elevation, EditWallHedgeOtherHex.Elevation))
                        {
                            EditWallHedgeHex.OhexSide = Types.HexSideType.none;
                            EditWallHedgeOtherHex.WhexSide = Types.HexSideType.none;

                            WallHedge Wh_2 = EditWallHedgeHex.O_WallHedge;
                            if (Wh_2 != null)
                            {
                                Wh_2.Hide();
                                EditWallHedgeHex.O_WallHedge = null;
                                MapLoader.aWallsHedges.Remove(Wh_2);
                                Destroy(Wh_2.gameObject);
                            }

                            MapLoader.TerrainManager.HideEditWallHedgeCliff();
                            LevelSame(EditWallHedgeHex);
                            LevelSame(EditWallHedgeOtherHex);
                        }
                    }
                    else
                    {
                        RemoveBocageTrees(EditWallHedgeHex.O_WallHedge);
                        EditWallHedgeHex.OhexSide = Types.HexSideType.none;
                        EditWallHedgeOtherHex.WhexSide = Types.HexSideType.none;

                        WallHedge Wh_2 = EditWallHedgeHex.O_WallHedge;
                        if (Wh_2 != null)
                        {
                            Wh_2.Hide();
                            EditWallHedgeHex.O_WallHedge = null;
                            MapLoader.aWallsHedges.Remove(Wh_2);
                            Destroy(Wh_2.gameObject);
                        }

                        MapLoader.TerrainManager.HideEditWallHedgeCliff();
                    }
                }

                break;

            // Same steps as Top, using the SO and NW pair and SO_WallHedge.
            case Types.SelectedHexside.Bottom:
                if (EditWallHedgeHex.SOhexSide == Types.HexSideType.none)
                {

                }
                else
                {
                    bSetDirty();
                    if (EditWallHedgeHex.SOhexSide == Types.HexSideType.Cliff)
                    {
                        if (bIsOneElevationHigher(EditWallHedgeHex.Elevation, EditWallHedgeOtherHex.Elevation) || bIsOneElevationLower(EditWallHedgeHex.Elevation, EditWallHedgeOtherHex.Elevation))
                        {
                            EditWallHedgeHex.SOhexSide = Types.HexSideType.none;
                            EditWallHedgeOtherHex.NWhexSide = Types.HexSideType.none;

                            WallHedge Wh_2 = EditWallHedgeHex.SO_WallHedge;
                            if (Wh_2 != null)
                            {
                                Wh_2.Hide();
                                EditWallHedgeHex.SO_WallHedge = null;
                                MapLoader.aWallsHedges.Remove(Wh_2);
                                Destroy(Wh_2.gameObject);
                            }

                            MapLoader.TerrainManager.HideEditWallHedgeCliff();
                            LevelSame(EditWallHedgeHex);
                            LevelSame(EditWallHedgeOtherHex);
                        }
                    }
                    else
                    {
                        RemoveBocageTrees(EditWallHedgeHex.SO_WallHedge);
                        EditWallHedgeHex.SOhexSide = Types.HexSideType.none;
                        EditWallHedgeOtherHex.NWhexSide = Types.HexSideType.none;

                        WallHedge Wh_2 = EditWallHedgeHex.SO_WallHedge;
                        if (Wh_2 != null)
                        {
                            Wh_2.Hide();
                            EditWallHedgeHex.SO_WallHedge = null;
                            MapLoader.aWallsHedges.Remove(Wh_2);
                            Destroy(Wh_2.gameObject);
                        }

                        MapLoader.TerrainManager.HideEditWallHedgeCliff();
                    }
                }
                break;
        }


        // No return sits between setting the flag and this line, so every normal path through the
        // method clears it.
        m_bOnRemoving = false;
    }

    //
    //  Hoover Walls and Hedges
    //
    private void HooverWallsHedges(Hex h, Vector3 worldpos, Types.EditWallsHedgesType wht)
    {
        // CliffPos stays zero unless one of the three side cases below sets it, so rejected edges
        // cache a zero position in EditWallsHedgePos.
        Vector3 CliffPos = new Vector3();
        CliffPos = Vector3.zero;


        Hex HoverHex1 = null;

        // getHexside receives h by ref, so from here on h is whatever hex getHexside left there.
        // HoverHex1 is the hex across the returned side.
        Types.SelectedHexside SelSide = getHexside(ref h, worldpos, ref HoverHex1);



        // When there is no valid edge, the cached side, hexes and position are still updated, so
        // the next valid hover is not taken for the same edge.
        if (h == null || HoverHex1 == null || h.terrainType == Types.TerrainType.Blocked || HoverHex1.terrainType == Types.TerrainType.Blocked ||
            SelSide == Types.SelectedHexside.none)
        {
            MapLoader.TerrainManager.HideEditWallHedgeCliff();
            EditSelectedHexside = SelSide;
            EditWallsHedgePos = CliffPos;
            EditWallHedgeHex = h;
            EditWallHedgeOtherHex = HoverHex1;
            bWallHedgeCanBePlaced = false;

            return;
        }

        // same Hexside, same Hex => same Cliff, => do nothing
        if (SelSide == EditSelectedHexside && EditWallHedgeHex == h) { return; }


        // Trench hexes on either side reject every type except Cliff. Cliffs skip this test.
        if (wht != Types.EditWallsHedgesType.Cliff)
        {
            if (h.terrainType == Types.TerrainType.Trench || HoverHex1.terrainType == Types.TerrainType.Trench)
            {
                MapLoader.TerrainManager.HideEditWallHedgeCliff();
                EditSelectedHexside = SelSide;
                EditWallsHedgePos = CliffPos;
                EditWallHedgeHex = h;
                EditWallHedgeOtherHex = HoverHex1;
                bWallHedgeCanBePlaced = false;

                return;
            }
        }
      

        if (wht == Types.EditWallsHedgesType.Dune)
        {

            // The two elevations are compared by their integer enum values. Only a pair whose
            // values add up to exactly 1 passes. Any other pair hides the preview and caches the
            // edge as not placeable.
            int i = (int)(h.Elevation) + (int)(HoverHex1.Elevation);



            if (i != 1)
            {
                MapLoader.TerrainManager.HideEditWallHedgeCliff();
                EditSelectedHexside = SelSide;
                EditWallsHedgePos = CliffPos;
                EditWallHedgeHex = h;
                EditWallHedgeOtherHex = HoverHex1;
                bWallHedgeCanBePlaced = false;

                return;
            }

            // EditDuneHillHex records whichever of the two hexes is at Hill_1, testing h first. It
            // is null when neither is, a case the sum test above does not exclude.
            if (h.Elevation == Types.ElevationType.Hill_1)
            {
                EditDuneHillHex = h;
            }
            else if (HoverHex1.Elevation == Types.ElevationType.Hill_1)
            {
                EditDuneHillHex = HoverHex1;
            }
            else
            {
                EditDuneHillHex = null;
            }
        }


        // Hexes are fine, let's take a look if player can place it
        float fOffSet = 0.1f;
        // The preview height is 0.1 above the higher hex centre. For example, centres at y 2.0 and
        // 4.5 give 0.1 + 4.5 = 4.6.
        fOffSet += Mathf.Max(h.getCenter().y, HoverHex1.getCenter().y);

        // Placement starts as allowed, and the else-if chain below turns it off at the first
        // matching rule. Beach pairs, existing road or path sides and building hexes always block.
        // An existing cliff side accepts only Wall, Bocage or Hedge. Because the
        // depression-to-zero pair is tested before both elevation rules, such a pair skips those
        // rules entirely.
        bWallHedgeCanBePlaced = true;

        Types.HexSideType hexside = h.getHexSideToHex(HoverHex1);

        if (h.terrainType == Types.TerrainType.Beach && HoverHex1.terrainType == Types.TerrainType.Beach)
        {
            bWallHedgeCanBePlaced = false;
        }
        else if (hexside == Types.HexSideType.Cliff && wht != Types.EditWallsHedgesType.Wall &&
            wht != Types.EditWallsHedgesType.Bocage && wht != Types.EditWallsHedgesType.Hedge)
        {
            bWallHedgeCanBePlaced = false;
        }
        else if (hexside == Types.HexSideType.Road || hexside == Types.HexSideType.Path)
        {
            bWallHedgeCanBePlaced = false;
        }
        else if (h.bIsBuilding || HoverHex1.bIsBuilding)
        {
            bWallHedgeCanBePlaced = false;
        }
        else if((h.bIsDepression && HoverHex1.bIsZero) ||
            (h.bIsZero && HoverHex1.bIsDepression ))
        {
            // wallhedge from lowlands to zero
        }
        else if (h.Elevation != HoverHex1.Elevation && wht != Types.EditWallsHedgesType.Cliff && wht != Types.EditWallsHedgesType.Dune)
        {
            bWallHedgeCanBePlaced = false;
        }

        // don't instanciate Cliff when elevations are the same
        else if (h.Elevation == HoverHex1.Elevation && wht == Types.EditWallsHedgesType.Cliff)
        {
            bWallHedgeCanBePlaced = false;
        }


        // Each side's preview is placed from two consecutive draw points of h: Top uses points 0
        // and 1, MiddleRight 1 and 2, Bottom 2 and 3. Those points are cached too. The preview is
        // shown even when placement is not allowed, with bWallHedgeCanBePlaced passed along.
        switch (SelSide)
        {
            case Types.SelectedHexside.Top:

                CliffPos = Functions.CenterVector3(h.drawPoints[0], h.drawPoints[1], fOffSet);
                MapLoader.TerrainManager.ShowEditWallHedge(CliffPos, SelSide, bWallHedgeCanBePlaced, wht);

                EditWallsHedgeDrawPoin1 = h.drawPoints[0];
                EditWallsHedgeDrawPoin2 = h.drawPoints[1];


                break;

            case Types.SelectedHexside.MiddleRight:

                CliffPos = Functions.CenterVector3(h.drawPoints[1], h.drawPoints[2], fOffSet);

                MapLoader.TerrainManager.ShowEditWallHedge(CliffPos, SelSide, bWallHedgeCanBePlaced, wht);

                EditWallsHedgeDrawPoin1 = h.drawPoints[1];
                EditWallsHedgeDrawPoin2 = h.drawPoints[2];

                break;

            case Types.SelectedHexside.Bottom:

                CliffPos = Functions.CenterVector3(h.drawPoints[2], h.drawPoints[3], fOffSet);

                EditWallsHedgeDrawPoin1 = h.drawPoints[2];
                EditWallsHedgeDrawPoin2 = h.drawPoints[3];

                MapLoader.TerrainManager.ShowEditWallHedge(CliffPos, SelSide, bWallHedgeCanBePlaced, wht);

                break;
        }

        // Cached after a full evaluation too. RemoveWallHedgeCliff and placement read these
        // fields.
        EditSelectedHexside = SelSide;
        EditWallsHedgePos = CliffPos;
        EditWallHedgeHex = h;
        EditWallHedgeOtherHex = HoverHex1;
    }


    /// <summary>
    /// Turns a bridge hex back into a plain one. The tile is removed and destroyed, Road sides are
    /// cleared on the hex and on the neighbour fields mirroring its SW, W and NW sides, and the hex
    /// becomes Clear at Depression elevation. A hex that is not a Bridge is left untouched.
    /// </summary>
    void RemoveBridge(Hex h)
    {

        if (h.terrainType == Types.TerrainType.Bridge)
        {
            bSetDirty();
            // Remove_Hex_Tile is called with MapLoader before the tile's GameObject is destroyed.
            if (h.Hex_Tile != null)
            {
                Hex_Tile ht = h.Hex_Tile;
                ht.Remove_Hex_Tile(MapLoader);
                Destroy(ht.gameObject);
            }

            h.TileVariant = 0;

            if (h.NOhexSide == Types.HexSideType.Road)
            {
                h.NOhexSide = Types.HexSideType.none;
            }
            if (h.OhexSide == Types.HexSideType.Road)
            {
                h.OhexSide = Types.HexSideType.none;
            }
            if (h.SOhexSide == Types.HexSideType.Road)
            {
                h.SOhexSide = Types.HexSideType.none;
            }
            if (h.SWhexSide == Types.HexSideType.Road)
            {
                h.SWhexSide = Types.HexSideType.none;
            }
            if (h.WhexSide == Types.HexSideType.Road)
            {
                h.WhexSide = Types.HexSideType.none;
            }
            if (h.NWhexSide == Types.HexSideType.Road)
            {
                h.NWhexSide = Types.HexSideType.none;
            }
            // These three neighbour fields mirror h's SWhexSide, WhexSide and NWhexSide (NO with
            // SW, O with W, SO with NW), so they are cleared on the neighbour as well.
            if (h.hSW.NOhexSide == Types.HexSideType.Road)
            {
                h.hSW.NOhexSide = Types.HexSideType.none;
            }
            if (h.hW.OhexSide == Types.HexSideType.Road)
            {
                h.hW.OhexSide = Types.HexSideType.none;
            }
            if (h.hNW.SOhexSide == Types.HexSideType.Road)
            {
                h.hNW.SOhexSide = Types.HexSideType.none;
            }


            h.terrainType = Types.TerrainType.Clear;
            h.TileVariant = 0;
            // Depression matches the test in SetBridge, which links a Depression neighbour by road
            // only when that neighbour is itself a bridge.
            h.Elevation = Types.ElevationType.Depression;

            RemoveAllRoadHexSidess(h);
            RemoveAllRoadTiles(h);

            // findNeighboursHexsides runs on every neighbour first. A second pass then strips road
            // sides and tiles only from neighbours that are not Depression, so Depression
            // neighbours keep theirs.
            List<Hex> aNeighbors = h.getAdjacentHex();

            foreach (Hex eH in aNeighbors)
            {
                eH.findNeighboursHexsides();
            }

            foreach (Hex eH in aNeighbors)
            {
                if (eH.Elevation != Types.ElevationType.Depression)
                {
                    RemoveAllRoadHexSidess(eH);
                    RemoveAllRoadTiles(eH);
                }
            }
        }
    }

    bool SetBridge(Hex h, int nEditBuidlingDirection, int nHexRange)
    {
        // When RejectForTerrain refuses, the method returns false before anything is changed.
        if (RejectForTerrain(h, Types.TerrainType.Bridge))
        {
            return false;
        }

        SetClear(h);

        h.terrainType = Types.TerrainType.Bridge;

        Hex h4 = null;
        Hex h5 = null;

        Hex_Tile Bridge_Tile = null;

        // nHexRange indexes aBridge_Prefabs directly and must be a valid index into it. It is also
        // stored in h.nRailRoadVariant.
        Bridge_Tile = Instantiate(MapLoader.TerrainManager.aBridge_Prefabs[nHexRange]);
        h.nRailRoadVariant = nHexRange;



        float fZ = 0;

        // Directions 0 to 5 map to a yaw of 60 times (n + 1) modulo 360 degrees: 0 gives 60, 4
        // gives 300, 5 gives 360, which wraps to 0. Any other value logs an error and leaves the
        // yaw at 0.
        switch (nEditBuidlingDirection)
        {
            case 0:
                fZ = 60;
                break;
            case 1:
                fZ = 120;
                break;
            case 2:
                fZ = 180;
                break;
            case 3:
                fZ = 240;
                break;
            case 4:
                fZ = 300;
                break;
            case 5:
                fZ = 0;
                break;
            default:
                Debug.LogError(" n != 0-6 " + this.nEditBuidlingDirection.ToString());
                break;
        }

        h.TileVariant = nEditBuidlingDirection;

        // Opposite directions share an axis: 2 and 5 join the O and W neighbours, 0 and 3 join SO
        // and NW, 1 and 4 join NO and SW. h4 and h5 are the two ends the bridge connects.
        switch (nEditBuidlingDirection)
        {
            case 2:
            case 5:
                {
                    h4 = h.hO;
                    h5 = h.hW;
                    break;
                }
            case 0:
            case 3:
                {
                    h4 = h.hSO;
                    h5 = h.hNW;
                    break;
                }
            case 1:
            case 4:
                {
                    h4 = h.hNO;
                    h5 = h.hSW;
                    break;
                }
        }



        // This 2.435 lift is the same one SetRoadTileValley uses, so bridge tiles and valley road
        // tiles sit at the same height above their hex centres.
        Vector3 Plus = new Vector3(0f, 2.435f, 0f);

        Bridge_Tile.transform.position = h.getCenter() + Plus;

        Bridge_Tile.Init(MapLoader, h, false);
        Bridge_Tile.transform.parent = HexTileFolder.transform;
        Bridge_Tile.transform.rotation = Quaternion.Euler(0, fZ, 0);

        // An end gets a Road side when it is not a Depression or is itself a bridge. That lets two
        // bridges over the same depression link to each other. Only ends that are not Depression
        // also get their flat and hill road tiles rebuilt and AllReplaceForElevation.
        if (h4.Elevation != Types.ElevationType.Depression || (h4.Elevation == Types.ElevationType.Depression && h4.terrainType == Types.TerrainType.Bridge))
        {
            Hex.setHexSideTypeBetween(h, h4, Types.HexSideType.Road);

            if (h4.Elevation != Types.ElevationType.Depression)
            {
                SetRoadTileFlat(h4);
                SetRoadTileHill(h4);

                AllReplaceForElevation(h4);
            }
        }

        if (h5.Elevation != Types.ElevationType.Depression || (h5.Elevation == Types.ElevationType.Depression && h5.terrainType == Types.TerrainType.Bridge))
        {
            Hex.setHexSideTypeBetween(h, h5, Types.HexSideType.Road);

            if (h5.Elevation != Types.ElevationType.Depression)
            {

                SetRoadTileFlat(h5);
                SetRoadTileHill(h5);

                AllReplaceForElevation(h5);
            }
        }


        return true;
    }


    //
    //  Remove Roads
    //
    private void RemoveRoads(Hex h)
    {
        if (m_bOnRemoving == true)
        {
            return;
        }


        // The removal is refused when the last road hover marked the edge as not placeable.
        if (bPathCanBePlaced == false)
        {
            return;
        }

        m_bOnRemoving = true;

        Types.SelectedHexside eSelSide = EditSelectedHexside;

        // This check catches edges rejected by the first hover test, which nulls both road hexes
        // without resetting bPathCanBePlaced.
        if (EditRoadHex == null || EditRoadSecondHex == null)
        {
            // The flag must be cleared on this early exit, or every later removal would stop at
            // the first check.
            m_bOnRemoving = false;
            return;
        }

        // Each side clears its mirror pair, as in RemoveWallHedgeCliff. Both hexes then rebuild
        // their flat, hill and valley road tiles from the sides they still have.
        switch (eSelSide)
        {
            case Types.SelectedHexside.Top:

                if (EditRoadHex.NOhexSide == Types.HexSideType.none)
                {

                }
                else
                {
                    EditRoadHex.NOhexSide = Types.HexSideType.none;
                    EditRoadSecondHex.SWhexSide = Types.HexSideType.none;

                    SetRoadTileFlat(EditRoadHex);
                    SetRoadTileFlat(EditRoadSecondHex);
                    
                    SetRoadTileHill(EditRoadHex);
                    SetRoadTileHill(EditRoadSecondHex);

                    SetRoadTileValley(EditRoadHex);
                    SetRoadTileValley(EditRoadSecondHex);



                    MapLoader.TerrainManager.HideEditRoad();
                }
                break;

            case Types.SelectedHexside.MiddleRight:
                if (EditRoadHex.OhexSide == Types.HexSideType.none)
                {

                }
                else
                {

                    EditRoadHex.OhexSide = Types.HexSideType.none;
                    EditRoadSecondHex.WhexSide = Types.HexSideType.none;



                    SetRoadTileFlat(EditRoadHex);
                    SetRoadTileFlat(EditRoadSecondHex);

                    SetRoadTileHill(EditRoadHex);
                    SetRoadTileHill(EditRoadSecondHex);

                    SetRoadTileValley(EditRoadHex);
                    SetRoadTileValley(EditRoadSecondHex);

                    MapLoader.TerrainManager.HideEditRoad();
                }

                break;

            case Types.SelectedHexside.Bottom:
                if (EditRoadHex.SOhexSide == Types.HexSideType.none)
                {

                }
                else
                {
                    EditRoadHex.SOhexSide = Types.HexSideType.none;
                    EditRoadSecondHex.NWhexSide = Types.HexSideType.none;


                    SetRoadTileFlat(EditRoadHex);
                    SetRoadTileFlat(EditRoadSecondHex);

                    SetRoadTileHill(EditRoadHex);
                    SetRoadTileHill(EditRoadSecondHex);

                    SetRoadTileValley(EditRoadHex);
                    SetRoadTileValley(EditRoadSecondHex);

                    MapLoader.TerrainManager.HideEditRoad();
                }
                break;
        }



        // The vegetation Replace calls run on both hexes after the road tiles are rebuilt. They
        // also run when the side was already none and nothing was removed.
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

    //
    //  Hoover Roads / Paths
    //
    private void HooverRoads(Hex h, Vector3 worldpos)
    {
        Vector3 fCliffPos = new Vector3();
        fCliffPos = Vector3.zero;


        Hex HoverHex1 = null;

        Types.SelectedHexside SelSide;
        SelSide = getHexside(ref h, worldpos, ref HoverHex1);



        // An invalid edge hides the preview and nulls both road hexes, unlike the wall hover,
        // which caches them. Trench terrain blocks roads here, while Blocked terrain is not
        // tested.
        if (h == null || HoverHex1 == null || h.terrainType == Types.TerrainType.Trench || HoverHex1.terrainType == Types.TerrainType.Trench ||
            SelSide == Types.SelectedHexside.none)
        {
            MapLoader.TerrainManager.HideEditRoad();
            EditRoadHex = null;
            EditRoadSecondHex = null;
            EditSelectedHexside = SelSide;

            return;
        }

        // same Hexside, same Hex => same Cliff, => do nothing
        if (SelSide == EditSelectedHexside && EditRoadHex == h) { return; }


        // bPathCanBePlaced is reset to true for each newly evaluated edge. It is then turned off
        // when the edge already holds a wall, bocage, hedge, cliff or dune, or when either hex is
        // a building, a graveyard or sand under bOceanDesertMapSand. On water maps, bridges and
        // depressions block it too.
        bPathCanBePlaced = true;


        if (h.getHexSideToHex(HoverHex1) == Types.HexSideType.Wall ||
            h.getHexSideToHex(HoverHex1) == Types.HexSideType.Bocage ||
            h.getHexSideToHex(HoverHex1) == Types.HexSideType.Hedge ||
            h.getHexSideToHex(HoverHex1) == Types.HexSideType.Cliff ||
            h.getHexSideToHex(HoverHex1) == Types.HexSideType.Dune)

        {
            bPathCanBePlaced = false;

        }
        else
        {
            if (h.bIsBuilding || HoverHex1.bIsBuilding ||

                h.terrainType == Types.TerrainType.GraveYard || HoverHex1.terrainType == Types.TerrainType.GraveYard ||

              (bWaterMapOn && (h.terrainType == Types.TerrainType.Bridge || HoverHex1.terrainType == Types.TerrainType.Bridge)) ||
              (bWaterMapOn && (h.Elevation == Types.ElevationType.Depression || HoverHex1.Elevation == Types.ElevationType.Depression)) ||

              (bOceanDesertMapSand(h) || bOceanDesertMapSand(HoverHex1))
                )
            {

                bPathCanBePlaced = false;
            }

        }



        // Hexes are fine, let's take a look if player can place it
        float fOffSet = Mathf.Max(h.getCenter().y, HoverHex1.getCenter().y);

        // Unlike the wall preview, no 0.1 is added, so the road preview sits at the higher hex
        // centre height.
        switch (SelSide)
        {
            case Types.SelectedHexside.Top:

                fCliffPos = Functions.CenterVector3(h.drawPoints[0], h.drawPoints[1], fOffSet);

                MapLoader.TerrainManager.ShowEditRoad(fCliffPos, SelSide, bPathCanBePlaced); 

                break;

            case Types.SelectedHexside.MiddleRight:

                fCliffPos = Functions.CenterVector3(h.drawPoints[1], h.drawPoints[2], fOffSet);

                MapLoader.TerrainManager.ShowEditRoad(fCliffPos, SelSide, bPathCanBePlaced);
                break;

            case Types.SelectedHexside.Bottom:

                fCliffPos = Functions.CenterVector3(h.drawPoints[2], h.drawPoints[3], fOffSet);
  
                MapLoader.TerrainManager.ShowEditRoad(fCliffPos, SelSide, bPathCanBePlaced);
                break;
        }

        // These cached values are what RemoveRoads and SetRoadHexes act on.
        EditSelectedHexside = SelSide;
        EditRoadHex = h;
        EditRoadSecondHex = HoverHex1;
    }

    /// <summary>
    /// Rebuilds the road tiles of h and of every neighbour that has a road, then hides the road
    /// preview. Valley tiles appear only where SetRoadTileValley allows them.
    /// </summary>
    void ReplaceRoadHex(Hex h)
    {
        if (h.bHasRoad)
        {
            SetRoadTileFlat(h);
            SetRoadTileHill(h);
            SetRoadTileValley(h);
        }

        List<Hex> aHex = h.getAdjacentHex();

        foreach (Hex neighbor in aHex)
        {
            if (neighbor.bHasRoad)
            {
                SetRoadTileFlat(neighbor);
                SetRoadTileHill(neighbor);
                SetRoadTileValley(neighbor);
            }
        }


        MapLoader.TerrainManager.HideEditRoad();
    }

    /// <summary>
    /// Works only on the hexes cached by HooverRoads. The shared side is set to Road first, and
    /// other roads, paths and streams on each hex are handled next. The tile builders run after
    /// that because they take the hex and read its sides. Vegetation is refreshed last.
    /// </summary>
    void SetRoadHexes()
    {
        Hex.setHexSideTypeBetween(EditRoadHex, EditRoadSecondHex, Types.HexSideType.Road);

        RemoveAllRoadsPathStreamsButNot(EditRoadHex, Types.HexSideType.Road);
        RemoveAllRoadsPathStreamsButNot(EditRoadSecondHex, Types.HexSideType.Road);

        ReplacePath(EditRoadHex, EditRoadSecondHex);
        ReplaceStream(EditRoadHex, EditRoadSecondHex);

        SetRoadTileFlat(EditRoadHex);
        SetRoadTileFlat(EditRoadSecondHex);

        SetRoadTileHill(EditRoadHex);
        SetRoadTileHill(EditRoadSecondHex);

        SetRoadTileValley(EditRoadHex);
        SetRoadTileValley(EditRoadSecondHex);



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
    /// Collects h1's neighbours plus h2's neighbours except h1, then rebuilds the road tiles of
    /// those that have a road. A hex next to both may appear twice and is then rebuilt twice. h1
    /// and h2 are included only if they are adjacent to each other.
    /// </summary>
    void ReplaceRoad(Hex h1, Hex h2)
    {
        if (h1 == null || h2 == null)
        {
            return;
        }

        List<Hex> aHex = new List<Hex>();

        foreach (Hex adjacentHex in h1.getAdjacentHex())
        {
            aHex.Add(adjacentHex);
        }

        foreach (Hex adjacentHex in h2.getAdjacentHex())
        {
            if (adjacentHex != h1)
            {
                aHex.Add(adjacentHex);
            }
        }

        foreach (Hex neighbor in aHex)
        {
            if (neighbor.bHasRoad)
            {
                SetRoadTileFlat(neighbor);
                SetRoadTileHill(neighbor);
                SetRoadTileValley(neighbor);
            }
        }


    }
    /// <summary>
    /// Clears every side between h1 and a neighbour that reads as Road. Path and other side types
    /// are left as they are.
    /// </summary>
    void RemoveAllRoadHexSidess(Hex h1)
    {
        List<Hex> aHex = new List<Hex>();

        foreach (Hex adjacentHex in h1.getAdjacentHex())
        {
            aHex.Add(adjacentHex);
        }
       
        foreach (Hex adjacentHex in aHex)
        {
            if (Types.HexSideType.Road == h1.getHexSideToHex(adjacentHex))
            {
                Hex.setHexSideTypeBetween(h1, adjacentHex, Types.HexSideType.none);
            }
        }
    }


    /// <summary>
    /// The old hill tile is captured before the new one is made and is always removed from
    /// aRoadTiles and destroyed. When GetRoad_Hill_Prefab returns null, this call therefore leaves
    /// the hex with no hill tile.
    /// </summary>
    void SetRoadTileHill(Hex h)
    {
        Road_Tile OldDirectional_Tile = null;
        if (h.Road_Tile_Hill != null)
        {
            OldDirectional_Tile = h.Road_Tile_Hill;
        }

        Road_Tile Tile = null;
        Tile = MapLoader.TerrainManager.GetRoad_Hill_Prefab(h);

        if (Tile != null)
        {
            Road_Tile Road_Tile = Instantiate(Tile);

            Road_Tile.transform.position = h.getCenter();
            Road_Tile.InitHill(MapLoader, h, Types.HexSideType.Road);
            Road_Tile.transform.parent = HexTileFolder.transform;
        }

        if (OldDirectional_Tile != null)
        {
            MapLoader.aRoadTiles.Remove(OldDirectional_Tile);
            Destroy(OldDirectional_Tile.gameObject);
        }
    }
    /// <summary>
    /// Same pattern as SetRoadTileHill, for the flat slot. A null prefab leaves no flat tile.
    /// </summary>
    void SetRoadTileFlat(Hex h)
    {
        Road_Tile OldDirectional_Tile = null;
        if (h.Road_Tile_Flat != null)
        {
            OldDirectional_Tile = h.Road_Tile_Flat;
        }

        Road_Tile Tile = null;
        Tile = MapLoader.TerrainManager.GetRoad_Flat_Prefab(h);

        if (Tile != null)
        {
            Road_Tile Road_Tile = Instantiate(Tile);

            Road_Tile.transform.position = h.getCenter();
            Road_Tile.InitFlat(MapLoader, h, Types.HexSideType.Road);
            Road_Tile.transform.parent = HexTileFolder.transform;
        }


        if (OldDirectional_Tile != null)
        {
            MapLoader.aRoadTiles.Remove(OldDirectional_Tile);
            Destroy(OldDirectional_Tile.gameObject);
        }

       
    }

    /// <summary>
    /// Valley tiles exist only for Depression hexes and only when the water map is off. Otherwise
    /// the method returns without touching any existing valley tile.
    /// </summary>
    void SetRoadTileValley(Hex h)
    {
        if (h.Elevation != Types.ElevationType.Depression)
        {
            return;
        }

        if (bWaterMapOn)
        {
            return;
        }


        Road_Tile OldDirectional_Tile = null;
        if (h.Road_Tile_Valley != null)
        {
            OldDirectional_Tile = h.Road_Tile_Valley;
        }

        Road_Tile Tile = null;
        Tile = MapLoader.TerrainManager.GetRoad_Valley_Prefab(h);



        if (Tile != null)
        {
            Road_Tile Road_Tile = Instantiate(Tile);

            // Valley tiles are lifted by the same 2.435 used for bridge tiles in SetBridge.
            Vector3 Plus = new Vector3(0f, 2.435f, 0f);
            Road_Tile.transform.position = h.getCenter() + Plus;
            Road_Tile.InitValley(MapLoader, h, Types.HexSideType.Road);
            Road_Tile.transform.parent = HexTileFolder.transform;
        }

        if (OldDirectional_Tile != null)
        {
            MapLoader.aRoadTiles.Remove(OldDirectional_Tile);
            Destroy(OldDirectional_Tile.gameObject);
        }
    }


    /// <summary>
    /// A null hex is ignored. Existing flat, hill and valley tiles are removed from aRoadTiles and
    /// destroyed, but the hex's own tile fields are not assigned here.
    /// </summary>
    void RemoveAllRoadTiles(Hex h)
    {
        if ( h == null)
        {
            return;
        }

        Road_Tile OldDirectional_Tile = null;
        if (h.Road_Tile_Flat != null)
        {
            OldDirectional_Tile = h.Road_Tile_Flat;
        }
        if (OldDirectional_Tile != null)
        {
            MapLoader.aRoadTiles.Remove(OldDirectional_Tile);
            Destroy(OldDirectional_Tile.gameObject);
        }

        if (h.Road_Tile_Hill != null)
        {
            OldDirectional_Tile = h.Road_Tile_Hill;
        }
        if (OldDirectional_Tile != null)
        {
            MapLoader.aRoadTiles.Remove(OldDirectional_Tile);
            Destroy(OldDirectional_Tile.gameObject);
        }

        if (h.Road_Tile_Valley != null)
        {
            OldDirectional_Tile = h.Road_Tile_Valley;
        }
        if (OldDirectional_Tile != null)
        {
            MapLoader.aRoadTiles.Remove(OldDirectional_Tile);
            Destroy(OldDirectional_Tile.gameObject);
        }
    }


}
