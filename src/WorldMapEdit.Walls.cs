/*
 * Places and removes hexside features (walls, bocage, hedges, dunes, cliffs) and scatters debris
 * and bocage trees on the hex map being edited. setWallsHedges is the entry point: it clears
 * whatever sits at worldpos, stores the requested type in EditHexSideType and dispatches to a Set*
 * method. Those methods read shared editor fields (EditSelectedHexside, EditWallHedgeHex,
 * EditWallHedgeOtherHex, EditWallsHedgePos) that must be filled before the call. Each edge is
 * written on both hexes it separates, and its object reference is kept on the hex for which it is
 * the NO, O or SO side, so removal and cliff levelling visit the hex's own three sides plus those
 * stored on hSW, hW and hNW. Trees go into MapLoader.aTrees, and bocage trees also into their
 * WallHedge's aBocageTrees, so removal has to undo both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public partial class WorldMapEdit : MonoBehaviour
{
    #region Set Trees

    /// <summary>
    /// Picks a random debris prefab and a free spot near the center of h, then instantiates and
    /// registers it, or returns null when no free spot is found. The disc searched depends on the
    /// terrain: radius 6.1 for a plain hex, 4.1 in a depression and 5.9 on a hill. When both flags
    /// are true, the depression branch is taken.
    /// </summary>
    Tree SetOneDebris(Hex h, bool bIsOnHill, bool bIsInDepression)
    {
        Tree DebrisTree = null;
        // fHeight stays 0 here, so the depression and hill branches leave the center's y
        // unchanged.
        float fHeight = 0;
        // Extra clearance added to the prefab's own Radius when testing for overlapping debris; a
        // prefab with Radius 0.5 needs a 0.6 sphere free of the debris layer.
        float fRadius = 0.1f;
        if (bIsOnHill == false && bIsInDepression == false)
        {
            //Bright Hex
            Vector3 vRandomPos3D;
            Vector3 vPos = new Vector3();
            int r = 0;
            float fMaxRange = 6.1f;
            float fHeightOffset = 0f;
            // Each attempt draws a new prefab as well as a new position, so the clearance test
            // uses the radius of the prefab that will actually be placed. The loop retries while
            // the candidate overlaps existing debris or lies within 0.15 of a road or path
            // collider.
            do
            {
                DebrisTree = MapLoader.TreeManager.getRandomDebris();

                //only try 1000 times to find a position, then return
                if (r > 1000)
                {
                    return null;
                }

                // insideUnitCircle is a 2D point whose x goes to world x and whose y goes to world
                // z, giving a spot in a disc of radius fMaxRange on the ground plane; (0.5, -0.2)
                // * 6.1 shifts the center by 3.05 in x and -1.22 in z.
                vRandomPos3D = Random.insideUnitCircle * fMaxRange;
                vPos = h.getCenter();
                vPos.x += vRandomPos3D.x;
                vPos.z += vRandomPos3D.y;
                vPos.y += fHeightOffset;
                r += 1;
            } while (Physics.CheckSphere(vPos, DebrisTree.Radius + fRadius,
                         DebrisLayerMask) ||
                     Physics.CheckSphere(vPos, .15f, RoadLayerMask) ||
                     Physics.CheckSphere(vPos, .15f, PathLayerMask)
                    );


            if (DebrisTree != null)
            {
                // The clone is placed at the tested spot, grouped under TreesFolder and given a
                // random Y rotation whose angle is kept in fEulerRotation. It is then added to
                // MapLoader.aTrees so the map's tree list includes it.
                Tree t = Instantiate(DebrisTree);
                t.transform.position = vPos;
                t.transform.parent = TreesFolder.transform;
                t.fEulerRotation = myFunctions.Functions.setRandomRotationY(t.transform);
                MapLoader.aTrees.Add(t);
                return t;
            }
        }
        else if (bIsInDepression == true)
        {
            //Depression
            Vector3 vRandomPos3D;
            Vector3 vPos = new Vector3();
            int r = 0;
            // A smaller disc than on a plain hex keeps depression debris closer to the hex center.
            float fMaxRange = 4.1f;
            do
            {
                DebrisTree = MapLoader.TreeManager.getRandomDebris();
                //only try 1000 times to find a position, then return
                if (r > 1000)
                {
                    return null;
                }

                vRandomPos3D = Random.insideUnitCircle * fMaxRange;
                vPos = h.getCenter();
                vPos.x += vRandomPos3D.x;
                vPos.z += vRandomPos3D.y;
                vPos.y -= fHeight;
                r += 1;
            } while (Physics.CheckSphere(vPos, DebrisTree.Radius + fRadius,
                         DebrisLayerMask) ||
                     Physics.CheckSphere(vPos, .15f, RoadLayerMask) ||
                     Physics.CheckSphere(vPos, .15f, PathLayerMask)
                    );


            if (DebrisTree != null)
            {
                Tree t = Instantiate(DebrisTree);
                t.transform.position = vPos;
                t.transform.parent = TreesFolder.transform;
                t.fEulerRotation = myFunctions.Functions.setRandomRotationY(t.transform);
                MapLoader.aTrees.Add(t);
                return t;
            }
        }
        else
        {
            //Hill Hex
            Vector3 vRandomPos3D;
            Vector3 vPos = new Vector3();
            int r = 0;
            // A radius slightly under the plain hex's 6.1; this branch also requires ground near
            // the candidate.
            float fMaxRange = 5.9f;
            do
            {
                DebrisTree = MapLoader.TreeManager.getRandomDebris();
                //only try 1000 times to find a position, then return
                if (r > 1000)
                {
                    return null;
                }

                vRandomPos3D = Random.insideUnitCircle * fMaxRange;
                vPos = h.getCenter();
                vPos.x += vRandomPos3D.x;
                vPos.z += vRandomPos3D.y;
                vPos.y += fHeight;
                r += 1;
            } while (Physics.CheckSphere(vPos, DebrisTree.Radius + fRadius,
                         DebrisLayerMask) ||
                     Physics.CheckSphere(vPos, .15f, GroundayerMask) == false ||
                     Physics.CheckSphere(vPos, .15f, RoadLayerMask) ||
                     Physics.CheckSphere(vPos, .15f, PathLayerMask)
                    );

            if (DebrisTree != null)
            {
                Tree t = Instantiate(DebrisTree);
                t.transform.position = vPos;
                t.transform.parent = TreesFolder.transform;
                t.fEulerRotation = myFunctions.Functions.setRandomRotationY(t.transform);
                MapLoader.aTrees.Add(t);
                return t;
            }
        }

        return null;
    }

    #endregion


    #region WallsHedge

    /// <summary>
    /// Returns false without changing anything when bWallHedgeCanBePlaced is not set. Otherwise it
    /// clears the feature at worldpos, builds the requested one and returns true, even for an
    /// unhandled type, where only the removal happens.
    /// </summary>
    private bool setWallsHedges(Hex h, Types.EditWallsHedgesType wht, Vector3 worldpos)
    {
        if (!bWallHedgeCanBePlaced)
            return false;

        // Removal runs before the type switch and for every type, so whatever stood at worldpos is
        // cleared before the new object is created.
        RemoveWallHedgeCliff(h, worldpos); //always remove cliffs


        // EditHexSideType is assigned before each Set* call because those methods write it into
        // the side fields of both hexes.
        switch (wht)
        {
            case Types.EditWallsHedgesType.Wall:
                EditHexSideType = Types.HexSideType.Wall;
                SetWall(h);
                break;
            case Types.EditWallsHedgesType.Bocage:
                EditHexSideType = Types.HexSideType.Bocage;
                SetBocage(h);
                break;
            case Types.EditWallsHedgesType.Dune:
                EditHexSideType = Types.HexSideType.Dune;
                SetDune(h);
                break;
            case Types.EditWallsHedgesType.Hedge:
                EditHexSideType = Types.HexSideType.Hedge;
                SetHedge(h);
                break;
            case Types.EditWallsHedgesType.Cliff:
                EditHexSideType = Types.HexSideType.Cliff;
                SetCliff(h);
                break;
            default:
                break;
        }

        return true;
    }

    /// <summary>
    /// Lifts every cliff on the six edges of h to 0.1 above the higher of the two hex centers it
    /// separates; centers at y 2.0 and 3.5 put the cliff at 3.6. Blocked hexes are skipped. The
    /// neighbour behind each tested edge must exist, and each side marked Cliff must have its
    /// object set, since neither is checked.
    /// </summary>
    private void LevelCliffForElevation(Hex h)
    {
        float yElevAdd = 0.1f;
        Vector3 w;
        if (h.terrainType == Types.TerrainType.Blocked) return;

        if (h.NOhexSide == Types.HexSideType.Cliff)
        {
            // A Component is enough here because only its transform is moved.
            Component hedge = h.NO_WallHedge;
            w = hedge.transform.position;
            w.y = yElevAdd + Mathf.Max(h.getCenter().y, h.hNO.getCenter().y);
            hedge.transform.position = w;
        }

        if (h.OhexSide == Types.HexSideType.Cliff)
        {
            Component hedge = h.O_WallHedge;
            w = hedge.transform.position;
            w.y = yElevAdd + Mathf.Max(h.getCenter().y, h.hO.getCenter().y);
            hedge.transform.position = w;
        }

        if (h.SOhexSide == Types.HexSideType.Cliff)
        {
            Component hedge = h.SO_WallHedge;
            w = hedge.transform.position;
            w.y = yElevAdd + Mathf.Max(h.getCenter().y, h.hSO.getCenter().y);
            hedge.transform.position = w;
        }

        // The edge shared with the SW neighbour is stored as that neighbour's NO side, so it is
        // read from there; the W and NW edges below follow the same rule.
        if (h.hSW.NOhexSide == Types.HexSideType.Cliff)
        {
            Component hedge = h.hSW.NO_WallHedge;
            w = hedge.transform.position;
            w.y = yElevAdd + Mathf.Max(h.getCenter().y, h.hSW.getCenter().y);
            hedge.transform.position = w;
        }

        if (h.hW.OhexSide == Types.HexSideType.Cliff)
        {
            Component hedge = h.hW.O_WallHedge;
            w = hedge.transform.position;
            w.y = yElevAdd + Mathf.Max(h.getCenter().y, h.hW.getCenter().y);
            hedge.transform.position = w;
        }

        if (h.hNW.SOhexSide == Types.HexSideType.Cliff)
        {
            Component hedge = h.hNW.SO_WallHedge;
            w = hedge.transform.position;
            w.y = yElevAdd + Mathf.Max(h.getCenter().y, h.hNW.getCenter().y);
            hedge.transform.position = w;
        }
    }

    /// <summary>
    /// Marks the selected edge as EditHexSideType on both hexes (Top: NO here and SW on the other;
    /// MiddleRight: O and W; Bottom: SO and NW). It then creates the matching cliff prefab at
    /// EditWallsHedgePos, initialises it for EditWallHedgeHex and parents it under HexTileFolder.
    /// Any other side value skips straight to the levelling.
    /// </summary>
    private void SetCliff(Hex h)
    {
        switch (EditSelectedHexside)
        {
            case Types.SelectedHexside.Top:
                EditWallHedgeHex.NOhexSide = EditHexSideType;
                EditWallHedgeOtherHex.SWhexSide = EditHexSideType;

                var Cliffhedge = Instantiate(MapLoader.TerrainManager.CliffTopPrefab);
                Cliffhedge.transform.position = EditWallsHedgePos;
                Cliffhedge.Init(MapLoader, EditWallHedgeHex, EditSelectedHexside);
                Cliffhedge.transform.parent = HexTileFolder.transform;
                break;
            case Types.SelectedHexside.MiddleRight:
                EditWallHedgeHex.OhexSide = EditHexSideType;
                EditWallHedgeOtherHex.WhexSide = EditHexSideType;

                var Cliffhedge2 = Instantiate(MapLoader.TerrainManager.CliffMiddleRightPrefab);
                Cliffhedge2.transform.position = EditWallsHedgePos;
                Cliffhedge2.Init(MapLoader, EditWallHedgeHex, EditSelectedHexside);
                Cliffhedge2.transform.parent = HexTileFolder.transform;
                break;
            case Types.SelectedHexside.Bottom:
                EditWallHedgeHex.SOhexSide = EditHexSideType;
                EditWallHedgeOtherHex.NWhexSide = EditHexSideType;

                var Cliffhedge3 = Instantiate(MapLoader.TerrainManager.CliffBottomPrefab);
                Cliffhedge3.transform.position = EditWallsHedgePos;
                Cliffhedge3.Init(MapLoader, EditWallHedgeHex, EditSelectedHexside);
                Cliffhedge3.transform.parent = HexTileFolder.transform;
                break;
            default:
                break;
        }

        // Both hexes on the edge go through LevelSame, in this order, after the cliff has been
        // recorded, whatever side was selected.
        LevelSame(EditWallHedgeHex);
        LevelSame(EditWallHedgeOtherHex);
    }

    /// <summary>
    /// Follows the same marking and prefab pattern as SetCliff using the wall prefabs, but has no
    /// levelling step.
    /// </summary>
    private void SetWall(Hex h)
    {
        switch (EditSelectedHexside)
        {
            case Types.SelectedHexside.Top:
                EditWallHedgeHex.NOhexSide = EditHexSideType;
                EditWallHedgeOtherHex.SWhexSide = EditHexSideType;

                var wallhedge = Instantiate(MapLoader.TerrainManager.WallTopPrefab);
                wallhedge.transform.position = EditWallsHedgePos;
                wallhedge.Init(MapLoader, EditWallHedgeHex, EditSelectedHexside);
                wallhedge.transform.parent = HexTileFolder.transform;
                break;
            case Types.SelectedHexside.MiddleRight:
                EditWallHedgeHex.OhexSide = EditHexSideType;
                EditWallHedgeOtherHex.WhexSide = EditHexSideType;

                var wallhedge2 = Instantiate(MapLoader.TerrainManager.WallMiddleRightPrefab);
                wallhedge2.transform.position = EditWallsHedgePos;
                wallhedge2.Init(MapLoader, EditWallHedgeHex, EditSelectedHexside);
                wallhedge2.transform.parent = HexTileFolder.transform;
                break;
            case Types.SelectedHexside.Bottom:
                EditWallHedgeHex.SOhexSide = EditHexSideType;
                EditWallHedgeOtherHex.NWhexSide = EditHexSideType;

                var wallhedge3 = Instantiate(MapLoader.TerrainManager.WallBottomPrefab);
                wallhedge3.transform.position = EditWallsHedgePos;
                wallhedge3.Init(MapLoader, EditWallHedgeHex, EditSelectedHexside);
                wallhedge3.transform.parent = HexTileFolder.transform;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Builds the bocage like the other features but keeps the created object so trees can be
    /// attached to it. The trees use EditWallsHedgeDrawPoin1 and EditWallsHedgeDrawPoin2, which
    /// must already describe the selected edge.
    /// </summary>
    private void SetBocage(Hex h)
    {
        WallHedge wallhedge = null;

        switch (EditSelectedHexside)
        {
            case Types.SelectedHexside.Top:
                EditWallHedgeHex.NOhexSide = EditHexSideType;
                EditWallHedgeOtherHex.SWhexSide = EditHexSideType;

                wallhedge = Instantiate(MapLoader.TerrainManager.BocageTopPrefab);
                wallhedge.transform.position = EditWallsHedgePos;
                wallhedge.Init(MapLoader, EditWallHedgeHex, EditSelectedHexside);
                wallhedge.transform.parent = HexTileFolder.transform;
                break;
            case Types.SelectedHexside.MiddleRight:
                EditWallHedgeHex.OhexSide = EditHexSideType;
                EditWallHedgeOtherHex.WhexSide = EditHexSideType;

                wallhedge = Instantiate(MapLoader.TerrainManager.BocageMiddleRightPrefab);
                wallhedge.transform.position = EditWallsHedgePos;
                wallhedge.Init(MapLoader, EditWallHedgeHex, EditSelectedHexside);
                wallhedge.transform.parent = HexTileFolder.transform;
                break;
            case Types.SelectedHexside.Bottom:
                EditWallHedgeHex.SOhexSide = EditHexSideType;
                EditWallHedgeOtherHex.NWhexSide = EditHexSideType;

                wallhedge = Instantiate(MapLoader.TerrainManager.BocageBottomPrefab);
                wallhedge.transform.position = EditWallsHedgePos;
                wallhedge.Init(MapLoader, EditWallHedgeHex, EditSelectedHexside);
                wallhedge.transform.parent = HexTileFolder.transform;
                break;
            default:
                break;
        }

        // s is uniform in [1, 100]: above 20 gives one tree and above 60 a second, so about 81% of
        // bocages get at least one tree and about 40% get two; s = 45 gives exactly one.
        float s = Random.Range(1f, 100f);
        if (s > 20)
            SetOneBocageTree(h, wallhedge);
        if (s > 60)
            SetOneBocageTree(h, wallhedge);
    }

    /// <summary>
    /// Adds zero to two trees to an existing bocage with the same odds as SetBocage. It first sets
    /// the draw points to the two corners of h that bound the bocage's side (Top: corners 0 and 1,
    /// MiddleRight: 1 and 2, Bottom: 2 and 3). An unknown side leaves the previous draw points in
    /// place.
    /// </summary>
    public void SetAdditonalTree(Hex h, WallHedge WallHedgeForTree)
    {
        var s = Random.Range(1f, 100f);
        switch (WallHedgeForTree.SelectedHexside)
        {
            case Types.SelectedHexside.Top:
                EditWallsHedgeDrawPoin1 = h.drawPoints[0];
                EditWallsHedgeDrawPoin2 = h.drawPoints[1];
                break;
            case Types.SelectedHexside.MiddleRight:
                EditWallsHedgeDrawPoin1 = h.drawPoints[1];
                EditWallsHedgeDrawPoin2 = h.drawPoints[2];
                break;
            case Types.SelectedHexside.Bottom:
                EditWallsHedgeDrawPoin1 = h.drawPoints[2];
                EditWallsHedgeDrawPoin2 = h.drawPoints[3];
                break;
        }

        // The side is copied into the editor state because SetOneBocageTree stamps the new tree
        // with EditSelectedHexside rather than with the bocage's side; this overwrites the current
        // selection.
        EditSelectedHexside = WallHedgeForTree.SelectedHexside;

        if (s > 20)
            SetOneBocageTree(h, WallHedgeForTree);
        if (s > 60)
            SetOneBocageTree(h, WallHedgeForTree);
    }

    /// <summary>
    /// Places one random bocage tree near the edge between the two draw points, without any
    /// collision test. It registers the tree in both the bocage's aBocageTrees and MapLoader.aTrees
    /// and returns it, or returns null when no prefab comes back.
    /// </summary>
    Tree SetOneBocageTree(Hex h, WallHedge WallHedgeForTree)
    {
        Tree DebrisTree = null;
        Vector3 vRandomPos3D;
        Vector3 vPos = new Vector3();
        float fHeight = 1f;
        float fRadius = 1.1f;
        float fDistToPath = fPathDistanceWoods;

        DebrisTree = MapLoader.TreeManager.getRandomBocageTree();
        // GetRandomVector3Between receives fPathDistanceWoods for both distance arguments. The
        // result is then jittered within a 1.1 disc on x/z and raised by a random 0 to 1.
        vPos = myFunctions.Functions.GetRandomVector3Between(EditWallsHedgeDrawPoin1, EditWallsHedgeDrawPoin2,
            fDistToPath, fDistToPath);
        vRandomPos3D = Random.insideUnitCircle * fRadius;
        vPos.x += vRandomPos3D.x;
        vPos.z += vRandomPos3D.y;
        vPos.y += Random.Range(0, fHeight);

        if (DebrisTree != null)
        {
            Tree t = Instantiate(DebrisTree);
            t.transform.position = vPos;
            t.transform.parent = TreesFolder.transform;
            t.fEulerRotation = myFunctions.Functions.setRandomRotationY(t.transform);
            // The tree's side comes from the current editor selection, which callers set to the
            // bocage's side beforehand.
            t.SelectedHexside = EditSelectedHexside;
            WallHedgeForTree.aBocageTrees.Add(t);
            MapLoader.aTrees.Add(t);
            return t;
        }

        return null;
    }

    /// <summary>
    /// Undoes both registrations made by SetOneBocageTree; a null bocage does nothing. Each tree is
    /// removed from MapLoader.aTrees and has ColliderOff called while it is collected into a
    /// separate list.
    /// </summary>
    private void RemoveBocageTrees(WallHedge WallHedgeForTree)
    {
        if (WallHedgeForTree == null) return;

        List<Tree> trees = new List<Tree>();
        foreach (var t in WallHedgeForTree.aBocageTrees)
        {
            MapLoader.aTrees.Remove(t);
            t.ColliderOff();
            trees.Add(t);
        }

        // The bocage's list is cleared before the objects are destroyed, so it never holds
        // references to trees being destroyed; Unity's Destroy only takes effect later in the
        // frame.
        WallHedgeForTree.aBocageTrees.Clear();
        foreach (var t in trees)
        {
            Destroy(t.gameObject);
        }
    }


    /// <summary>
    /// Hedge version of the shared edge pattern: marks both hexes and creates the Top, MiddleRight
    /// or Bottom hedge prefab.
    /// </summary>
    private void SetHedge(Hex h)
    {
        switch (EditSelectedHexside)
        {
            case Types.SelectedHexside.Top:
                EditWallHedgeHex.NOhexSide = EditHexSideType;
                EditWallHedgeOtherHex.SWhexSide = EditHexSideType;

                var wallhedge = Instantiate(MapLoader.TerrainManager.HedgesTopPrefab);
                wallhedge.transform.position = EditWallsHedgePos;
                wallhedge.Init(MapLoader, EditWallHedgeHex, EditSelectedHexside);
                wallhedge.transform.parent = HexTileFolder.transform;
                break;
            case Types.SelectedHexside.MiddleRight:
                EditWallHedgeHex.OhexSide = EditHexSideType;
                EditWallHedgeOtherHex.WhexSide = EditHexSideType;

                var wallhedge2 = Instantiate(MapLoader.TerrainManager.HedgesMiddleRightPrefab);
                wallhedge2.transform.position = EditWallsHedgePos;
                wallhedge2.Init(MapLoader, EditWallHedgeHex, EditSelectedHexside);
                wallhedge2.transform.parent = HexTileFolder.transform;
                break;
            case Types.SelectedHexside.Bottom:
                EditWallHedgeHex.SOhexSide = EditHexSideType;
                EditWallHedgeOtherHex.NWhexSide = EditHexSideType;

                var wallhedge3 = Instantiate(MapLoader.TerrainManager.HedgesBottomPrefab);
                wallhedge3.transform.position = EditWallsHedgePos;
                wallhedge3.Init(MapLoader, EditWallHedgeHex, EditSelectedHexside);
                wallhedge3.transform.parent = HexTileFolder.transform;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Dune version of the edge pattern. When the hex being edited is EditDuneHillHex (a reference
    /// comparison), the dune is turned 180 degrees around the Y axis, so its facing depends on
    /// which of the two hexes is the hill.
    /// </summary>
    private void SetDune(Hex h)
    {
        switch (EditSelectedHexside)
        {
            case Types.SelectedHexside.Top:
                EditWallHedgeHex.NOhexSide = EditHexSideType;
                EditWallHedgeOtherHex.SWhexSide = EditHexSideType;

                var wallhedge = Instantiate(MapLoader.TerrainManager.DuneTopPrefab);
                wallhedge.transform.position = EditWallsHedgePos;
                wallhedge.Init(MapLoader, EditWallHedgeHex, EditSelectedHexside);
                wallhedge.transform.parent = HexTileFolder.transform;
                if (EditWallHedgeHex == EditDuneHillHex)
                    wallhedge.transform.eulerAngles = wallhedge.transform.eulerAngles + 180 * Vector3.up;
                break;
            case Types.SelectedHexside.MiddleRight:
                EditWallHedgeHex.OhexSide = EditHexSideType;
                EditWallHedgeOtherHex.WhexSide = EditHexSideType;

                var wallhedge2 = Instantiate(MapLoader.TerrainManager.DuneMiddleRightPrefab);
                wallhedge2.transform.position = EditWallsHedgePos;
                wallhedge2.Init(MapLoader, EditWallHedgeHex, EditSelectedHexside);
                wallhedge2.transform.parent = HexTileFolder.transform;
                if (EditWallHedgeHex == EditDuneHillHex)
                    wallhedge2.transform.eulerAngles = wallhedge2.transform.eulerAngles + 180 * Vector3.up;
                break;
            case Types.SelectedHexside.Bottom:
                EditWallHedgeHex.SOhexSide = EditHexSideType;
                EditWallHedgeOtherHex.NWhexSide = EditHexSideType;

                var wallhedge3 = Instantiate(MapLoader.TerrainManager.DuneBottomPrefab);
                wallhedge3.transform.position = EditWallsHedgePos;
                wallhedge3.Init(MapLoader, EditWallHedgeHex, EditSelectedHexside);
                wallhedge3.transform.parent = HexTileFolder.transform;
                if (EditWallHedgeHex == EditDuneHillHex)
                    wallhedge3.transform.eulerAngles = wallhedge3.transform.eulerAngles + 180 * Vector3.up;

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Clears walls, bocage, hedges and dunes, but not cliffs, on all six edges of h: its own NO, O
    /// and SO sides and the sides stored on hSW, hW and hNW, which must exist. Each found object is
    /// hidden, unlinked from its hex, removed from MapLoader.aWallsHedges and destroyed.
    /// </summary>
    public void RemoveAllWallsHedges(Hex h)
    {
        if (h.NOhexSide == Types.HexSideType.Wall ||
            h.NOhexSide == Types.HexSideType.Bocage ||
            h.NOhexSide == Types.HexSideType.Hedge ||
            h.NOhexSide == Types.HexSideType.Dune)
        {
            var tmpWH = h.NO_WallHedge;
            // Unity's bool conversion is false for null and for destroyed objects. The side type
            // is cleared only when an object is attached, so a typed side without an object keeps
            // its type.
            if (tmpWH)
            {
                h.NOhexSide = Types.HexSideType.none;
                tmpWH.Hide();
                h.NO_WallHedge = null;
                MapLoader.aWallsHedges.Remove(tmpWH);
                Destroy(tmpWH.gameObject);
            }
        }

        if (h.OhexSide == Types.HexSideType.Wall ||
            h.OhexSide == Types.HexSideType.Bocage ||
            h.OhexSide == Types.HexSideType.Hedge ||
            h.OhexSide == Types.HexSideType.Dune)
        {
            var tmpWH = h.O_WallHedge;
            if (tmpWH)
            {
                h.OhexSide = Types.HexSideType.none;
                tmpWH.Hide();
                h.O_WallHedge = null;
                MapLoader.aWallsHedges.Remove(tmpWH);
                Destroy(tmpWH.gameObject);
            }
        }

        if (h.SOhexSide == Types.HexSideType.Wall ||
            h.SOhexSide == Types.HexSideType.Bocage ||
            h.SOhexSide == Types.HexSideType.Hedge ||
            h.SOhexSide == Types.HexSideType.Dune)
        {
            var tmpWH = h.SO_WallHedge;
            if (tmpWH)
            {
                h.SOhexSide = Types.HexSideType.none;
                tmpWH.Hide();
                h.SO_WallHedge = null;
                MapLoader.aWallsHedges.Remove(tmpWH);
                Destroy(tmpWH.gameObject);
            }
        }

        if (h.hSW.NOhexSide == Types.HexSideType.Wall ||
            h.hSW.NOhexSide == Types.HexSideType.Bocage ||
            h.hSW.NOhexSide == Types.HexSideType.Hedge ||
            h.hSW.NOhexSide == Types.HexSideType.Dune)
        {
            // For this edge the side is reset to none before the object check, so it is cleared
            // even when no object is attached.
            h.hSW.NOhexSide = Types.HexSideType.none;
            var tmpWH = h.hSW.NO_WallHedge;
            if (tmpWH)
            {
                tmpWH.Hide();
                h.hSW.NO_WallHedge = null;
                MapLoader.aWallsHedges.Remove(tmpWH);
                Destroy(tmpWH.gameObject);
            }
        }

        if (h.hW.OhexSide == Types.HexSideType.Wall ||
            h.hW.OhexSide == Types.HexSideType.Bocage ||
            h.hW.OhexSide == Types.HexSideType.Hedge ||
            h.hW.OhexSide == Types.HexSideType.Dune)
        {
            var tmpWH = h.hW.O_WallHedge;
            if (tmpWH)
            {
                h.hW.OhexSide = Types.HexSideType.none;
                tmpWH.Hide();
                h.hW.O_WallHedge = null;
                MapLoader.aWallsHedges.Remove(tmpWH);
                Destroy(tmpWH.gameObject);
            }
        }

        if (h.hNW.SOhexSide == Types.HexSideType.Wall ||
            h.hNW.SOhexSide == Types.HexSideType.Bocage ||
            h.hNW.SOhexSide == Types.HexSideType.Hedge ||
            h.hNW.SOhexSide == Types.HexSideType.Dune)
        {
            var tmpWH = h.hNW.SO_WallHedge;
            if (tmpWH)
            {
                h.hNW.SOhexSide = Types.HexSideType.none;
                tmpWH.Hide();
                h.hNW.SO_WallHedge = null;
                MapLoader.aWallsHedges.Remove(tmpWH);
                Destroy(tmpWH.gameObject);
            }
        }
    }

    /// <summary>
    /// Cliff-only counterpart of RemoveAllWallsHedges over the same six edges. The side type is
    /// reset first and its object is then used without a null check, so every side marked Cliff
    /// must have its object set.
    /// </summary>
    public void RemoveAllCliffs(Hex h)
    {
        if (h.NOhexSide == Types.HexSideType.Cliff)
        {
            h.NOhexSide = Types.HexSideType.none;
            var tmpWH = h.NO_WallHedge;
            tmpWH.Hide();
            h.NO_WallHedge = null;
            MapLoader.aWallsHedges.Remove(tmpWH);
            Destroy(tmpWH.gameObject);
        }

        if (h.OhexSide == Types.HexSideType.Cliff)
        {
            h.OhexSide = Types.HexSideType.none;
            var tmpWH = h.O_WallHedge;
            tmpWH.Hide();
            h.O_WallHedge = null;
            MapLoader.aWallsHedges.Remove(tmpWH);
            Destroy(tmpWH.gameObject);
        }

        if (h.SOhexSide == Types.HexSideType.Cliff)
        {
            h.SOhexSide = Types.HexSideType.none;
            var tmpWH = h.SO_WallHedge;
            tmpWH.Hide();
            h.SO_WallHedge = null;
            MapLoader.aWallsHedges.Remove(tmpWH);
            Destroy(tmpWH.gameObject);
        }

        if (h.hSW.NOhexSide == Types.HexSideType.Cliff)
        {
            h.hSW.NOhexSide = Types.HexSideType.none;
            var tmpWH = h.hSW.NO_WallHedge;
            tmpWH.Hide();
            h.hSW.NO_WallHedge = null;
            MapLoader.aWallsHedges.Remove(tmpWH);
            Destroy(tmpWH.gameObject);
        }

        if (h.hW.OhexSide == Types.HexSideType.Cliff)
        {
            h.hW.OhexSide = Types.HexSideType.none;
            var tmpWH = h.hW.O_WallHedge;
            tmpWH.Hide();
            h.hW.O_WallHedge = null;
            MapLoader.aWallsHedges.Remove(tmpWH);
            Destroy(tmpWH.gameObject);
        }

        if (h.hNW.SOhexSide == Types.HexSideType.Cliff)
        {
            h.hNW.SOhexSide = Types.HexSideType.none;
            var tmpWH = h.hNW.SO_WallHedge;
            tmpWH.Hide();
            h.hNW.SO_WallHedge = null;
            MapLoader.aWallsHedges.Remove(tmpWH);
            Destroy(tmpWH.gameObject);
        }
    }

    #endregion
}
