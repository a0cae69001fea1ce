/*
 * Edits hex terrain on the world map for scrub, sangar, graveyard, square (stored as Beach),
 * woods, birchs, orchard and cactus. The tile setters share one pattern: they run a
 * RejectForTerrain check (SetScrub does not), clear the hex, then either instantiate a tile prefab
 * at the hex centre under HexTileFolder or scatter Tree objects by repeated random sampling. Only
 * after that do they write h.terrainType. Each remover acts only when terrainType matches its own
 * kind, destroys the tile or trees and resets the type to Clear. Scattered trees are registered
 * both in the hex's aTrees and in MapLoader.aTrees, so removal has to take them out of both lists
 * before destroying them.
 */
using System.Collections.Generic;
using myFunctions;
using UnityEngine;
using Cinemachine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.VFX;
using TMPro;

public partial class WorldMapEdit : MonoBehaviour
{

    private void RemoveScrub(Hex h)
    {
        // The tile is only looked for when the hex is marked Scrub, so calling this on any other
        // terrain does nothing.
        if (h.terrainType == Types.TerrainType.Scrub)
        {
            //Remove Scrub-Hex-Tile:
            if (h.Hex_Tile_2 != null)
            {
                // The scrub tile is stored in the hex's second tile slot (Hex_Tile_2), not in
                // Hex_Tile. It is unregistered from MapLoader before its GameObject is destroyed.
                Hex_Tile Tile = h.Hex_Tile_2;
                Tile.Remove_Hex_Tile(MapLoader);
                Destroy(Tile.gameObject);
            }
            // The type is reset to Clear even when no tile was found in Hex_Tile_2.
            h.terrainType = Types.TerrainType.Clear;
        }
    }

    private void ReplaceScrub(Hex h)
    {
        // Rebuilds a scrub hex from scratch: the old tile is removed and SetScrub places a new
        // one. Other terrain types are left untouched.
        if (h.terrainType == Types.TerrainType.Scrub)
        {

            RemoveScrub(h);
            SetScrub(h);
        }
    }


    private bool SetScrub(Hex h)
    {

        // Clearing and dropping road hex sides both happen before the Beach check below, so a hex
        // that is rejected still comes back cleared and without road sides.
        SetClear(h);

        RemoveAllRoadHexSidess(h);
        // A Beach tile in the second slot blocks scrub. The method then returns false and
        // terrainType is not set to Scrub.
        if (h.Hex_Tile_2 != null && h.Hex_Tile_2.Hex_Tile_Type == Types.Hex_Tile_Type.Beach)
        {
            return false;
        }
        if (bDebugElevation)
        {
            Debug.Log("Set Scrub");
        }
        Hex_Tile Hex_Tile = Instantiate(MapLoader.TerrainManager.ScrubHex_TilePrefab);
        Hex_Tile.Init(MapLoader, h, false);
        Hex_Tile.transform.parent = HexTileFolder.transform;
        // DesertOn(true) is called on every scrub tile. Fog is shown and then hidden straight
        // after.
        Hex_Tile.DesertOn(true);
        Hex_Tile.ShowFog();
        Hex_Tile.HideFog();


        // The tile sits exactly at the hex centre with no height offset, unlike the square tile,
        // which is raised by 0.14.
        Vector3 newSkirmishPosition = h.getCenter();
        Hex_Tile.transform.position = newSkirmishPosition;
        Hex_Tile.transform.parent = HexTileFolder.transform;

        h.terrainType = Types.TerrainType.Scrub;
        return true;
    }

    private void RemoveSangar(Hex h)
    {
        if (h.terrainType == Types.TerrainType.Sangar)
        {
            // Sangar uses the primary Hex_Tile slot, while scrub and square use Hex_Tile_2.
            if (h.Hex_Tile != null)
            {
                Hex_Tile Tile = h.Hex_Tile;
                Tile.Remove_Hex_Tile(MapLoader);
                Destroy(Tile.gameObject);
            }

            h.terrainType = Types.TerrainType.Clear;
        }
    }




    private bool SetSangar(Hex h)
    {

        // RejectForTerrain is asked first, so a refused hex keeps its current terrain: SetClear is
        // never reached.
        if (RejectForTerrain(h, Types.TerrainType.Sangar))
        {
            return false;
        }
        SetClear(h);
        // Here the position is set before Init, whereas SetScrub sets the position after Init.
        Hex_Tile Tile = Instantiate(MapLoader.TerrainManager.SangarHex_TilePrefab);
        Tile.transform.position = h.getCenter();
        Tile.Init(MapLoader, h, false);

        Tile.transform.parent = HexTileFolder.transform;


        h.terrainType = Types.TerrainType.Sangar;

        return true;
    }

    private void RemoveGraveYard(Hex h)
    {
        if (h.terrainType == Types.TerrainType.GraveYard)
        {
            // The graveyard ground tile lives in Hex_Tile, and the graves are kept as Tree objects
            // in h.aTrees.
            if (h.Hex_Tile != null)
            {
                Hex_Tile Tile = h.Hex_Tile;
                Tile.Remove_Hex_Tile(MapLoader);
                Destroy(Tile.gameObject);
            }
            // The graves are copied into a separate list so that h.aTrees can be emptied before
            // anything is destroyed. Each grave is also taken out of MapLoader.aTrees, so no list
            // keeps a reference to an object that is about to be destroyed. Unity defers Destroy
            // until the end of the frame, so the objects still exist for the rest of this frame.
            List<Tree> trees = new List<Tree>();
            h.terrainType = Types.TerrainType.Clear;
            foreach (Tree t in h.aTrees)
            {
                MapLoader.aTrees.Remove(t);
                t.ColliderOff(); // Remove Collider via Destroy at different place couse sometime Update again colliders for unknown reason
                trees.Add(t);
            }
            h.aTrees.Clear();
            foreach (Tree t in trees)
            {
                Destroy(t.gameObject);
            }

            // terrainType is set to Clear a second time here, which has the same result as the
            // assignment above.
            h.terrainType = Types.TerrainType.Clear;
        }
    }

    private bool SetGraveYard(Hex h)
    {
        // RejectForTerrain gets the first say. SetClear only runs for an accepted hex.
        if (RejectForTerrain(h, Types.TerrainType.GraveYard))
        {
            return false;
        }

        SetClear(h);

        Hex_Tile Tile = Instantiate(MapLoader.TerrainManager.GraveYardHex_TilePrefab);
        Tile.transform.position = h.getCenter();
        Tile.Init(MapLoader, h, false);

        Tile.transform.parent = HexTileFolder.transform;



        // Unity's integer Random.Range excludes its upper bound, so 15 to 19 graves are attempted.
        // Attempts that find no free spot return null and are skipped, so the final count can be
        // lower.
        int nNumberOfGrave = Random.Range(15, 20);
        for (int i = 0; i < nNumberOfGrave; i++)
        {
            // Each grave is added to h.aTrees straight away, because SetOneGrave checks spacing
            // against that list. Without the immediate add, graves in the same call could overlap.
            Tree Tree = SetOneGrave(h);
            if (Tree != null)
            {
                h.aTrees.Add(Tree);
            }
        }
        h.terrainType = Types.TerrainType.GraveYard;
        return true;
    }



    private Tree SetOneGrave(Hex h)
    {
        Tree Tree = null;
        float fHeightOffset = 0.01f;
        Vector3 vRandomOffset;
        Vector3 vTreePos = new Vector3();
        int nCounter = 0;
        // Graves are placed inside a disc of radius 5.2 around the hex centre, lifted 0.01 above
        // the centre height.
        float fGraveYardRange = 5.2f;
        bool bFlip = false;
        bool bFreePos = true;

        do
        {
            bFreePos = true;
            // The counter is tested before it is incremented. It reads 2001 only after 2001
            // positions have been rejected, so at most 2001 samples are tried before the method
            // gives up and returns null.
            if (nCounter > 2000)
            {
                return null;
            }

            // insideUnitCircle gives a 2D point within radius 1. Scaled by 5.2, its x and y become
            // the x and z offsets on the ground plane.
            vRandomOffset = Random.insideUnitCircle * fGraveYardRange;
            vTreePos = h.getCenter();
            vTreePos.x = vTreePos.x + vRandomOffset.x;
            vTreePos.z = vTreePos.z + vRandomOffset.y;
            vTreePos.y = vTreePos.y + fHeightOffset;
            nCounter += 1;



            //ceck If The Position of this one is free for making this tree
            foreach (Tree tree in h.aTrees)
            {
                // Spacing is checked by plain distance against this hex's own trees only, with no
                // physics query. For example, an existing grave at offset (1, 0) and a candidate
                // at (2, 0.5) are 1.12 apart, so the candidate is rejected because that is under
                // 1.4.
                if ((tree.transform.position - vTreePos).magnitude < 1.4f)
                {
                    bFreePos = false;
                    break;
                }
            }
        }
        while (bFreePos == false);

        // A position is chosen before a grave prefab is picked. If getRandomGrave returns null,
        // the free position is thrown away and null is returned.
        Tree = MapLoader.TreeManager.getRandomGrave();

        if (Tree != null)
        {
            Tree Tree_Object = Instantiate(Tree);
            Tree_Object.transform.position = vTreePos;
            Tree_Object.transform.parent = TreesFolder.transform;
            //set Rotation Random
            Tree_Object.fEulerRotation = Functions.setRandomRotation90Y(Tree_Object.transform, 30f);
            //Register Tree_Object Tree to MapLoader
            MapLoader.aTrees.Add(Tree_Object);

            return Tree_Object;
        }

        return null;
    }




    private void RemoveSquare(Hex h)
    {
        // The whole removal, including shell holes and deko, is skipped in ocean or desert map
        // mode.
        if (bOceanMapOn || bDesertOn)
        {
            return;
        }
        // Shell holes and deko are removed whatever the terrain type is. Only the tile itself
        // depends on the Beach check.
        RemoveShellHole(h);
        RemoveAllDeko(h);
        // A square is stored as terrain type Beach, and its tile lives in Hex_Tile_2. That tile is
        // released through Remove_Hex_Tile_2, not Remove_Hex_Tile.
        if (h.terrainType == Types.TerrainType.Beach)
        {
            if (h.Hex_Tile_2 != null)
            {
                Hex_Tile Tile = h.Hex_Tile_2;
                Tile.Remove_Hex_Tile_2(MapLoader);
                Destroy(Tile.gameObject);
            }
            Debug.Log("Remove Beach");
            h.terrainType = Types.TerrainType.Clear;
        }
    }



    private bool SetSquare(Hex h)
    {
        // In ocean map mode no square is placed and false is returned. Unlike RemoveSquare, desert
        // mode does not block placement.
        if (bOceanMapOn)
        {
            return false;
        }
        if (bDebugElevation)
        {
            Debug.Log("Set Square");
        }
        // The square clears its hex with an explicit chain of removers instead of SetClear. Each
        // remover checks its own terrain type, so only the matching one has any effect.
        // RemoveSquare runs last and drops any existing square tile before the new one is made.
        if (RejectForTerrain(h, Types.TerrainType.Beach))
        {
            return false;
        }

        RemoveGrain(h);
        RemoveMarsh(h);
        RemoveShore(h);

        RemoveGraveYard(h);

        RemoveWoods(h);
        RemoveBirchs(h);
        RemoveOrchard(h);
        RemoveRock(h);
        RemoveBrush(h);
        RemoveDebris(h);
        RemovePlowedField(h);
        RemoveBridge(h);

        RemoveSand(h);
        RemoveHamada(h);
        RemoveCactus(h);
        RemoveAllWallsHedges(h);
        RemoveSangar(h);
        RemoveSquare(h);
        Hex_Tile Tile = Instantiate(MapLoader.TerrainManager.SquareHex_TilePrefab);
        Tile.Init(MapLoader, h, false);
        Tile.transform.parent = HexTileFolder.transform;

        Vector3 newSkirmishPosition = h.getCenter();
        // The square tile is raised 0.14 above the hex centre.
        newSkirmishPosition.y = newSkirmishPosition.y + 0.14f;
        Tile.transform.position = newSkirmishPosition;
        Tile.transform.parent = HexTileFolder.transform;

        // A placed square is recorded as Beach, which is the same value RemoveSquare and SetScrub
        // test for.
        h.terrainType = Types.TerrainType.Beach;
        return true;
    }

    /// <summary>
    /// nHexRange picks how many rings are covered. With 3, the second ring, the first ring and the
    /// centre are all set. With 2, only the first ring and the centre. Any other value sets only
    /// the centre.
    /// </summary>
    private bool SetWoods(Hex h, int nHexRange)
    {
        List<Hex> aAdjacentAdjacentHexTiles = h.getAdjacentAdjacentHex();
        List<Hex> aAdjacentHexTiles = h.getAdjacentHex();

        bool bSpawnedOn = false;
        if (nHexRange == 3)
        {
            foreach (Hex hex in aAdjacentAdjacentHexTiles)
            {
                // Each neighbour goes through the single-hex SetWoods, including its own
                // RejectForTerrain check. One refused hex does not stop the rest.
                if (SetWoods(hex)) bSpawnedOn = true;
            }
        }
        if (nHexRange >= 2)
        {
            foreach (Hex hex in aAdjacentHexTiles)
            {
                if (SetWoods(hex)) bSpawnedOn = true;
            }
        }
        // The result is true if at least one hex accepted woods. A hex that accepts but gets no
        // trees still counts as true here.
        if (SetWoods(h)) bSpawnedOn = true;
        return bSpawnedOn;
    }

    /// <summary>
    /// Uses the same ring rule as SetWoods(h, nHexRange). A hex that is not Woods is simply skipped
    /// by the single-hex remover.
    /// </summary>
    private void RemoveWoods(Hex h, int nHexRange)
    {

        List<Hex> aAdjacentAdjacentHexTiles = h.getAdjacentAdjacentHex();
        List<Hex> aAdjacentHexTiles = h.getAdjacentHex();

        if (nHexRange == 3)
        {
            foreach (Hex hex in aAdjacentAdjacentHexTiles)
            {
                RemoveWoods(hex);
            }
        }
        if (nHexRange >= 2)
        {
            foreach (Hex hex in aAdjacentHexTiles)
            {
                RemoveWoods(hex);
            }
        }
        RemoveWoods(h);
    }

    public void RemoveWoods(Hex h)
    {
        // Only Woods hexes are touched. Trees of other kinds (birchs, orchard, cactus, graves) are
        // left alone.
        if (h.terrainType == Types.TerrainType.Woods)
        {
            // The trees are copied so that h.aTrees can be cleared and each tree taken out of
            // MapLoader.aTrees before Destroy runs on the copies.
            List<Tree> trees = new List<Tree>();
            foreach (Tree t in h.aTrees)
            {
                MapLoader.aTrees.Remove(t);
                t.ColliderOff();
                trees.Add(t);
            }
            h.aTrees.Clear();
            foreach (Tree t in trees)
            {
                Destroy(t.gameObject);
            }
            h.terrainType = Types.TerrainType.Clear;
        }
    }

    private void ReplaceWoods(Hex h)
    {
        // Woods are regenerated only when the hex holds trees. A Woods hex with an empty list is
        // left as it is.
        if (h.terrainType == Types.TerrainType.Woods && h.aTrees.Count > 0)
        {
            SetWoods(h);
        }
    }

    private bool SetWoods(Hex h)
    {
        if (RejectForTerrain(h, Types.TerrainType.Woods))
        {
            return false;
        }
        // The hill and depression flags are read before SetClear runs. Tree placement therefore
        // uses the flags the hex had on entry.
        bool bIsHill = h.bIsHill;
        bool bIsInDepression = h.bIsDepression;

        SetClear(h);
        // terrainType is set to Woods before any tree is placed. It falls back to Clear below if
        // every attempt fails.
        h.terrainType = Types.TerrainType.Woods;
        // Random.Range(10, 14) gives 10 to 13 tree attempts, because the upper bound is excluded.
        int nNumberOfTrees = Random.Range(10, 14);

        for (int i = 0; i < nNumberOfTrees; i++)
        {
            Tree Tree = SetOneTree(h, bIsHill, bIsInDepression);
            if (Tree != null)
            {
                h.aTrees.Add(Tree);
            }
        }
        if (h.aTrees.Count == 0)
        {
            h.terrainType = Types.TerrainType.Clear;
        }
        // true means the hex was not rejected, not that any tree was placed.
        return true;
    }



    private Tree SetOneTree(Hex h, bool bIsOnHill, bool bIsInDepression)
    {
        Tree Tree = null;
        float fHeightOffset = 0.00f;

        // The terrain picks the branch. Flat hexes sample within 6.1 with a spacing margin of 0.7.
        // Depressions sample within 4.1 with a margin of 0.4. Hills sample within 5.9 with a
        // margin of 0.4, and the point must also lie on the ground layer.
        if (!bIsOnHill && !bIsInDepression)
        {

            Vector3 vRandomOffset;
            Vector3 vTreePos = new Vector3();
            int nCounter = 0;
            float fSandRange = 6.1f;
            float fHeightRange = 0.0f;

            do
            {
                // A new random prefab is drawn on every try, so the spacing sphere uses that
                // prefab's Radius. This draw happens before the counter check.
                Tree = MapLoader.TreeManager.getRandomWoodsTree();
                // The counter reads 1001 only after 1001 rejected samples. At that point null is
                // returned and SetWoods just skips this tree.
                if (nCounter > 1000)
                {
                    return null;
                }

                // The sample is a random point in a 6.1-radius disc around the centre. Its height
                // stays at the centre height because both offsets are zero.
                vRandomOffset = Random.insideUnitCircle * fSandRange;
                vTreePos = h.getCenter();
                vTreePos.x = vTreePos.x + vRandomOffset.x;
                vTreePos.z = vTreePos.z + vRandomOffset.y;
                vTreePos.y = vTreePos.y + fHeightOffset + fHeightRange;
                nCounter += 1;
            }
            while (Physics.CheckSphere(vTreePos, Tree.Radius + 0.7f, TreeLayerMask) || Physics.CheckSphere(vTreePos, fPathDistanceWoods, PathLayerMask));



            if (Tree != null)
            {
                // The chosen prefab is cloned under TreesFolder and added to MapLoader.aTrees. The
                // caller adds the same clone to h.aTrees.
                Tree Tree_Object = Instantiate(Tree);
                Tree_Object.transform.position = vTreePos;
                Tree_Object.transform.parent = TreesFolder.transform;
                //set Rotation Random
                Tree_Object.fEulerRotation = Functions.setRandomRotationY(Tree_Object.transform);
                //Register Tree_Object Tree to MapLoader
                MapLoader.aTrees.Add(Tree_Object);

                return Tree_Object;
            }

        }
        else if (bIsInDepression)
        {

            Vector3 vRandomOffset;
            Vector3 vTreePos = new Vector3();
            int nCounter = 0;
            // Depression hexes use a smaller disc (4.1) and a tighter spacing margin of 0.4.
            float fSandRange = 4.1f;


            do
            {
                Tree = MapLoader.TreeManager.getRandomWoodsTree();
                if (nCounter > 1000)
                {
                    return null;
                }
                vRandomOffset = Random.insideUnitCircle * fSandRange;
                vTreePos = h.getCenter();
                vTreePos.x = vTreePos.x + vRandomOffset.x;
                vTreePos.z = vTreePos.z + vRandomOffset.y;
                // The height offset is subtracted here instead of added. Because it is zero, the
                // tree still sits at centre height.
                vTreePos.y = vTreePos.y - fHeightOffset;
                nCounter += 1;
            }
            while (Physics.CheckSphere(vTreePos, Tree.Radius + 0.4f, TreeLayerMask) || Physics.CheckSphere(vTreePos, fPathDistanceWoods, PathLayerMask));

            if (Tree != null)
            {
                Tree Tree_Object = Instantiate(Tree);
                Tree_Object.transform.position = vTreePos;
                Tree_Object.transform.parent = TreesFolder.transform;
                //set Rotation Random
                Tree_Object.fEulerRotation = Functions.setRandomRotationY(Tree_Object.transform);
                //Register Tree_Object Tree to MapLoader
                MapLoader.aTrees.Add(Tree_Object);

                return Tree_Object;
            }



        }
        else
        {

            Vector3 vRandomOffset;
            Vector3 vTreePos = new Vector3();
            int nCounter = 0;
            // Hill hexes use a 5.9 disc. The ground test below rejects points where no ground
            // collider lies within 0.15 of the sampled centre-height point.
            float fRange = 5.9f;
            float fHeightRange = 0.0f;

            do
            {
                Tree = MapLoader.TreeManager.getRandomWoodsTree();
                if (nCounter > 1000)
                {
                    return null;
                }

                vRandomOffset = Random.insideUnitCircle * fRange;
                vTreePos = h.getCenter();
                vTreePos.x = vTreePos.x + vRandomOffset.x;
                vTreePos.z = vTreePos.z + vRandomOffset.y;
                vTreePos.y = vTreePos.y + fHeightOffset + fHeightRange;
                nCounter += 1;
            }
            while (Physics.CheckSphere(vTreePos, Tree.Radius + 0.4f, TreeLayerMask) || !Physics.CheckSphere(vTreePos, 0.15f, GroundayerMask) || Physics.CheckSphere(vTreePos, fPathDistanceWoods, PathLayerMask));

            if (Tree != null)
            {
                Tree Tree_Object = Instantiate(Tree);
                Tree_Object.transform.position = vTreePos;
                Tree_Object.transform.parent = TreesFolder.transform;
                //set Rotation Random
                Tree_Object.fEulerRotation = Functions.setRandomRotationY(Tree_Object.transform);
                //Register Tree_Object Tree to MapLoader
                MapLoader.aTrees.Add(Tree_Object);

                return Tree_Object;
            }
        }

        return null;
    }




    /// <summary>
    /// Same ring rule as SetWoods(h, nHexRange), applied with the birch setter: 3 adds the second
    /// ring and 2 adds the first ring.
    /// </summary>
    private bool SetBirchs(Hex h, int nHexRange)
    {
        List<Hex> aAdjacentAdjacentHexTiles = h.getAdjacentAdjacentHex();
        List<Hex> aAdjacentHexTiles = h.getAdjacentHex();

        bool bSpawnedOn = false;
        if (nHexRange == 3)
        {
            foreach (Hex hex in aAdjacentAdjacentHexTiles)
            {
                if (SetBirchs(hex)) bSpawnedOn = true;
            }
        }
        if (nHexRange >= 2)
        {
            foreach (Hex hex in aAdjacentHexTiles)
            {
                if (SetBirchs(hex)) bSpawnedOn = true;
            }
        }
        if (SetBirchs(h)) bSpawnedOn = true;
        return bSpawnedOn;
    }

    /// <summary>
    /// Same ring rule as RemoveWoods(h, nHexRange). Only Birchs hexes are affected.
    /// </summary>
    private void RemoveBirchs(Hex h, int nHexRange)
    {

        List<Hex> aAdjacentAdjacentHexTiles = h.getAdjacentAdjacentHex();
        List<Hex> aAdjacentHexTiles = h.getAdjacentHex();

        if (nHexRange == 3)
        {
            foreach (Hex hex in aAdjacentAdjacentHexTiles)
            {
                RemoveBirchs(hex);
            }
        }
        if (nHexRange >= 2)
        {
            foreach (Hex hex in aAdjacentHexTiles)
            {
                RemoveBirchs(hex);
            }
        }
        RemoveBirchs(h);
    }

    public void RemoveBirchs(Hex h)
    {
        // Only Birchs hexes are touched, with the same copy, clear and destroy order used for
        // woods.
        if (h.terrainType == Types.TerrainType.Birchs)
        {
            List<Tree> trees = new List<Tree>();
            foreach (Tree t in h.aTrees)
            {
                MapLoader.aTrees.Remove(t);
                t.ColliderOff();
                trees.Add(t);
            }
            h.aTrees.Clear();
            foreach (Tree t in trees)
            {
                Destroy(t.gameObject);
            }
            h.terrainType = Types.TerrainType.Clear;
        }
    }

    private void ReplaceBirchs(Hex h)
    {
        // Birchs are regenerated only when the hex currently holds trees.
        if (h.terrainType == Types.TerrainType.Birchs && h.aTrees.Count > 0)
        {
            SetBirchs(h);
        }
    }

    private bool SetBirchs(Hex h)
    {
        if (RejectForTerrain(h, Types.TerrainType.Birchs))
        {
            return false;
        }
        // The flags are read before SetClear, just as in SetWoods.
        bool bIsHill = h.bIsHill;
        bool bIsInDepression = h.bIsDepression;

        SetClear(h);
        h.terrainType = Types.TerrainType.Birchs;
        // Random.Range(40, 42) yields 40 or 41 attempts, which makes birch hexes much denser than
        // woods.
        int nNumberOfTrees = Random.Range(40, 42);
        for (int i = 0; i < nNumberOfTrees; i++)
        {
            Tree Tree = SetOneBirchsTree(h, bIsHill, bIsInDepression);
            if (Tree != null)
            {
                h.aTrees.Add(Tree);
            }
        }
        if (h.aTrees.Count == 0)
        {
            h.terrainType = Types.TerrainType.Clear;
        }
        return true;
    }

    /// <summary>
    /// Works like SetOneTree but draws birch prefabs. It always checks path distance with a fixed
    /// 0.15 instead of fPathDistanceWoods.
    /// </summary>
    private Tree SetOneBirchsTree(Hex h, bool bIsOnHill, bool bIsInDepression)
    {
        Tree Tree = null;
        float fHeightOffset = 0.00f;

        if (!bIsOnHill && !bIsInDepression)
        {

            Vector3 vRandomOffset;
            Vector3 vTreePos = new Vector3();
            int nCounter = 0;
            // Flat hexes use the 6.1 disc and a tree margin of Radius + 0.7.
            float fSandRange = 6.1f;
            float fHeightRange = 0.0f;

            do
            {
                Tree = MapLoader.TreeManager.getRandomBirchsTree();
                // The counter reaches 1001 only after 1001 rejections, and then null is returned.
                if (nCounter > 1000)
                {
                    return null;
                }

                vRandomOffset = Random.insideUnitCircle * fSandRange;
                vTreePos = h.getCenter();
                vTreePos.x = vTreePos.x + vRandomOffset.x;
                vTreePos.z = vTreePos.z + vRandomOffset.y;
                vTreePos.y = vTreePos.y + fHeightOffset + fHeightRange;
                nCounter += 1;
            }
            while (Physics.CheckSphere(vTreePos, Tree.Radius + 0.7f, TreeLayerMask) || Physics.CheckSphere(vTreePos, 0.15f, PathLayerMask));



            if (Tree != null)
            {
                Tree Tree_Object = Instantiate(Tree);
                Tree_Object.transform.position = vTreePos;
                Tree_Object.transform.parent = TreesFolder.transform;
                //set Rotation Random
                Tree_Object.fEulerRotation = Functions.setRandomRotationY(Tree_Object.transform);
                //Register Tree_Object Tree to MapLoader
                MapLoader.aTrees.Add(Tree_Object);

                return Tree_Object;
            }

        }
        else if (bIsInDepression)
        {

            Vector3 vRandomOffset;
            Vector3 vTreePos = new Vector3();
            int nCounter = 0;
            // Depressions use the 4.1 disc with a margin of Radius + 0.4.
            float fSandRange = 4.1f;


            do
            {
                Tree = MapLoader.TreeManager.getRandomBirchsTree();
                if (nCounter > 1000)
                {
                    return null;
                }
                vRandomOffset = Random.insideUnitCircle * fSandRange;
                vTreePos = h.getCenter();
                vTreePos.x = vTreePos.x + vRandomOffset.x;
                vTreePos.z = vTreePos.z + vRandomOffset.y;
                vTreePos.y = vTreePos.y - fHeightOffset;
                nCounter += 1;
            }
            while (Physics.CheckSphere(vTreePos, Tree.Radius + 0.4f, TreeLayerMask) || Physics.CheckSphere(vTreePos, 0.15f, PathLayerMask));

            if (Tree != null)
            {
                Tree Tree_Object = Instantiate(Tree);
                Tree_Object.transform.position = vTreePos;
                Tree_Object.transform.parent = TreesFolder.transform;
                //set Rotation Random
                Tree_Object.fEulerRotation = Functions.setRandomRotationY(Tree_Object.transform);
                //Register Tree_Object Tree to MapLoader
                MapLoader.aTrees.Add(Tree_Object);

                return Tree_Object;
            }



        }
        else
        {

            Vector3 vRandomOffset;
            Vector3 vTreePos = new Vector3();
            int nCounter = 0;
            // Hills sample in a 5.9 disc and also need ground within 0.15 of the sampled point.
            float fRange = 5.9f;
            float fHeightRange = 0.0f;

            do
            {
                Tree = MapLoader.TreeManager.getRandomBirchsTree();
                if (nCounter > 1000)
                {
                    return null;
                }

                vRandomOffset = Random.insideUnitCircle * fRange;
                vTreePos = h.getCenter();
                vTreePos.x = vTreePos.x + vRandomOffset.x;
                vTreePos.z = vTreePos.z + vRandomOffset.y;
                vTreePos.y = vTreePos.y + fHeightOffset + fHeightRange;
                nCounter += 1;
            }
            // All three tests must pass before the loop ends: tree spacing, ground contact and
            // path clearance.
            while (Physics.CheckSphere(vTreePos, Tree.Radius + 0.4f, TreeLayerMask) || !Physics.CheckSphere(vTreePos, 0.15f, GroundayerMask)
                || Physics.CheckSphere(vTreePos, 0.15f, PathLayerMask));

            if (Tree != null)
            {
                Tree Tree_Object = Instantiate(Tree);
                Tree_Object.transform.position = vTreePos;
                Tree_Object.transform.parent = TreesFolder.transform;
                //set Rotation Random
                Tree_Object.fEulerRotation = Functions.setRandomRotationY(Tree_Object.transform);
                //Register Tree_Object Tree to MapLoader
                MapLoader.aTrees.Add(Tree_Object);

                return Tree_Object;
            }
        }

        return null;
    }




    public void RemoveOrchard(Hex h)
    {
        // Unlike the woods and birchs removers, Clear is set before the trees are released.
        // Nothing in between reads terrainType, so the order has no effect on the result.
        if (h.terrainType == Types.TerrainType.Orchard)
        {
            List<Tree> trees = new List<Tree>();
            h.terrainType = Types.TerrainType.Clear;
            foreach (Tree t in h.aTrees)
            {
                MapLoader.aTrees.Remove(t);
                t.ColliderOff();
                trees.Add(t);
            }
            h.aTrees.Clear();
            foreach (Tree t in trees)
            {
                Destroy(t.gameObject);
            }
        }
    }

    private void ReplaceOrchard(Hex h)
    {
        // Orchards are regenerated only when the hex holds trees.
        if (h.terrainType == Types.TerrainType.Orchard && h.aTrees.Count > 0)
        {
            SetOrchard(h);
        }
    }

    private bool SetOrchard(Hex h)
    {
        if (RejectForTerrain(h, Types.TerrainType.Orchard))
        {
            return false;
        }
        bool bIsHill = h.bIsHill;
        bool bIsInDepression = h.bIsDepression;


        SetClear(h);
        h.terrainType = Types.TerrainType.Orchard;
        // Exactly six orchard trees are attempted. Failed attempts are skipped, and the hex
        // reverts to Clear only if none succeed.
        int nNumberOfTrees = 6;
        for (int i = 0; i < nNumberOfTrees; i++)
        {
            Tree Tree = SetOneOrchard(h, bIsHill, bIsInDepression);
            if (Tree != null)
            {
                h.aTrees.Add(Tree);
            }
        }
        if (h.aTrees.Count == 0)
        {
            h.terrainType = Types.TerrainType.Clear;
        }
        return true;
    }



    private Tree SetOneOrchard(Hex h, bool bIsOnHill, bool bIsInDepression)
    {
        Tree Tree = null;
        float fHeightOffset = 0.00f;
        // The 4.0 added to each tree's Radius sets the minimum gap to other orchard trees, which
        // gives the orchard its sparse layout.
        float fTreeMinRange = 4.0f; //This is fixed

        if (!bIsOnHill && !bIsInDepression)
        {

            Vector3 vRandomOffset;
            Vector3 vTreePos = new Vector3();
            int nCounter = 0;
            float fDeepForestRange = 6.1f;
            float fHeightRange = 0.0f;

            // Same sampling loop as SetOneTree, but spacing is tested against OrchardLayerMask,
            // and both roads and paths must be at least 0.15 away.
            do
            {
                Tree = MapLoader.TreeManager.getRandomOrchardTree();
                // After 1001 rejected samples, null is returned. The wide 4.0 margin makes this
                // more likely once several orchard trees already stand.
                if (nCounter > 1000)
                {
                    return null;
                }

                vRandomOffset = Random.insideUnitCircle * fDeepForestRange;
                vTreePos = h.getCenter();
                vTreePos.x = vTreePos.x + vRandomOffset.x;
                vTreePos.z = vTreePos.z + vRandomOffset.y;
                vTreePos.y = vTreePos.y + fHeightOffset + fHeightRange;
                nCounter += 1;
            }
            while (Physics.CheckSphere(vTreePos, Tree.Radius + fTreeMinRange, OrchardLayerMask) || Physics.CheckSphere(vTreePos, 0.15f, RoadLayerMask) || Physics.CheckSphere(vTreePos, 0.15f, PathLayerMask));



            if (Tree != null)
            {
                Tree Tree_Object = Instantiate(Tree);
                Tree_Object.transform.position = vTreePos;
                Tree_Object.transform.parent = TreesFolder.transform;
                //set Rotation Random
                Tree_Object.fEulerRotation = Functions.setRandomRotationY(Tree_Object.transform);
                //Register Tree_Object Tree to MapLoader
                MapLoader.aTrees.Add(Tree_Object);

                return Tree_Object;
            }

        }
        else if (bIsInDepression)
        {

            Vector3 vRandomOffset;
            Vector3 vTreePos = new Vector3();
            int nCounter = 0;
            // Depressions shrink the sampling disc to 4.1 but keep the full Radius + 4.0 orchard
            // spacing.
            float fDeepForestRange = 4.1f;


            do
            {
                Tree = MapLoader.TreeManager.getRandomOrchardTree();
                if (nCounter > 1000)
                {
                    return null;
                }
                vRandomOffset = Random.insideUnitCircle * fDeepForestRange;
                vTreePos = h.getCenter();
                vTreePos.x = vTreePos.x + vRandomOffset.x;
                vTreePos.z = vTreePos.z + vRandomOffset.y;
                vTreePos.y = vTreePos.y - fHeightOffset;
                nCounter += 1;
            }
            while (Physics.CheckSphere(vTreePos, Tree.Radius + fTreeMinRange, OrchardLayerMask) || Physics.CheckSphere(vTreePos, 0.15f, RoadLayerMask) || Physics.CheckSphere(vTreePos, 0.15f, PathLayerMask));

            if (Tree != null)
            {
                Tree Tree_Object = Instantiate(Tree);
                Tree_Object.transform.position = vTreePos;
                Tree_Object.transform.parent = TreesFolder.transform;
                //set Rotation Random
                Tree_Object.fEulerRotation = Functions.setRandomRotationY(Tree_Object.transform);
                //Register Tree_Object Tree to MapLoader
                MapLoader.aTrees.Add(Tree_Object);

                return Tree_Object;
            }

        }
        else
        {
            Vector3 vRandomOffset;
            Vector3 vTreePos = new Vector3();
            int nCounter = 0;
            
            // Hills use a 5.9 disc and also require a ground collider within 0.15.
            float fRange = 5.9f;
            float fHeightRange = 0.0f;

            do
            {
                Tree = MapLoader.TreeManager.getRandomOrchardTree();
                if (nCounter > 1000)
                {
                    return null;
                }

                vRandomOffset = Random.insideUnitCircle * fRange;
                vTreePos = h.getCenter();
                vTreePos.x = vTreePos.x + vRandomOffset.x;
                vTreePos.z = vTreePos.z + vRandomOffset.y;
                vTreePos.y = vTreePos.y + fHeightOffset + fHeightRange;
                nCounter += 1;
            }
            // There are four conditions: orchard spacing, ground contact, road clearance and path
            // clearance. All must pass before the point is used.
            while (Physics.CheckSphere(vTreePos, Tree.Radius + fTreeMinRange, OrchardLayerMask) || !Physics.CheckSphere(vTreePos, 0.15f, GroundayerMask)
                || Physics.CheckSphere(vTreePos, 0.15f, RoadLayerMask) || Physics.CheckSphere(vTreePos, 0.15f, PathLayerMask));

            if (Tree != null)
            {
                Tree Tree_Object = Instantiate(Tree);
                Tree_Object.transform.position = vTreePos;
                Tree_Object.transform.parent = TreesFolder.transform;
                //set Rotation Random
                Tree_Object.fEulerRotation = Functions.setRandomRotationY(Tree_Object.transform);
                //Register Tree_Object Tree to MapLoader
                MapLoader.aTrees.Add(Tree_Object);

                return Tree_Object;
            }
        }

        return null;
    }






    public void RemoveCactus(Hex h)
    {
        // Only Cactus hexes are cleared. The type is set to Clear before the trees are collected.
        if (h.terrainType == Types.TerrainType.Cactus)
        {
            List<Tree> trees = new List<Tree>();
            h.terrainType = Types.TerrainType.Clear;
            foreach (Tree t in h.aTrees)
            {
                MapLoader.aTrees.Remove(t);
                t.ColliderOff();
                trees.Add(t);
            }
            h.aTrees.Clear();
            foreach (Tree t in trees)
            {
                Destroy(t.gameObject);
            }
        }
    }

    private void ReplaceCactus(Hex h)
    {
        // Cacti are regenerated only when the hex currently holds trees.
        if (h.terrainType == Types.TerrainType.Cactus && h.aTrees.Count > 0)
        {
            SetCactus(h);
        }
    }

    private bool SetCactus(Hex h)
    {
        if (RejectForTerrain(h, Types.TerrainType.Cactus))
        {
            return false;
        }
        bool bIsHill = h.bIsHill;
        bool bIsInDepression = h.bIsDepression;
        // A hex without slopes is treated as flat for placement, even if its hill or depression
        // flag is set.
        if (!h.bHasSlopes)
        {
            bIsHill = false;
            bIsInDepression = false;
        }
        SetClear(h);
        h.terrainType = Types.TerrainType.Cactus;
        // Random.Range(14, 24) gives 14 to 23 cactus attempts.
        int nNumberOfTrees = Random.Range(14, 24);
        for (int i = 0; i < nNumberOfTrees; i++)
        {
            Tree Tree = SetOneCactus(h, bIsHill, bIsInDepression);
            if (Tree != null)
            {
                h.aTrees.Add(Tree);
                // getCollider is called on each cactus right after it is recorded in h.aTrees.
                Tree.getCollider();
            }
        }
        // Unlike the woods, birchs and orchard setters, terrainType stays Cactus even if no cactus
        // was placed.
        return true;
    }
    
}
