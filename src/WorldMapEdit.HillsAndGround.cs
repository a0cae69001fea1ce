/*
 * Editor code that changes a hex's height (depression, level zero, hill levels 1 to 4) and its
 * ground cover (grain, plowed field, shore, marsh, sand) by swapping tile GameObjects under
 * HexTileFolder and updating the Hex record. Each SetHill_Level_X checks the allowed starting
 * elevation and uses RejectForConnectedHills to refuse a two-level jump across an open side. It
 * then rebuilds the hex's Hill_Tile through the matching setHillTile_Level_X, stores the new
 * Elevation, and re-tiles same-level neighbours so their edges fit. The water and beach overlay in
 * Hex_Tile_2 follows the bWaterMapOn, bOceanMapOn and bDesertOn flags. Ground setters call
 * RejectForTerrain, then SetClear to strip every other cover, then place the new tile and set
 * terrainType.
 */
using System.Collections.Generic;
using myFunctions;
using UnityEngine;
using Types;
using UnityEngine.UI;
using static Hex;
using System;
using TMPro;

public partial class WorldMapEdit : MonoBehaviour
{
    #region Studio Editmode

    /// <summary>
    /// Re-places every height-dependent feature on h in a fixed order: vegetation and ground
    /// clutter first, then cliff sides, then roads, streams, paths, railroads and adjacent
    /// trenches.
    /// </summary>
    private void AllReplaceForElevation(Hex h)
    {
        ReplaceWoods(h);
        ReplaceBirchs(h);
        ReplaceOrchard(h);
        ReplaceRock(h);
        ReplaceBrush(h);
        ReplaceDebris(h);
        ReplaceScrub(h);
        ReplaceHamada(h);
        ReplaceCactus(h);

        LevelCliffForElevation(h);

        ReplaceRoadHex(h);
        ReplaceStreamHex(h);
        ReplacePathHex(h);
        ReplaceRailRoadHex(h);
        ReplaceAdjacentTrenchForEleevation(h);

    }
    /// <summary>
    /// Removes what cannot survive a height change. Unlike AllReplaceForElevation, it strips
    /// buildings, walls, hedges, field and water cover, bridges and decoration rather than
    /// rebuilding them; woods and the other vegetation are left untouched here.
    /// </summary>
    private void AllRemoveForElevatio(Hex h)
    {
        // Buildings on all six neighbours are removed as well as those on h.
        foreach (Hex h1 in h.getAdjacentHex())
        {
            RemoveBuilding(h1);
        }

        RemoveAllWallsHedges(h);
        RemoveBuilding(h);
        RemoveGrain(h);
        RemovePlowedField(h);
        RemoveMarsh(h);
        RemoveShore(h);
        RemoveGraveYard(h);
        RemoveSquare(h);
        RemoveSand(h);
        RemoveSangar(h);
        RemoveBridge(h);
        RemoveAllDekoForElevation(h);
    }

   

    /// <summary>
    /// Returns false if any side of h marked as a cliff leads to a neighbour for which
    /// bIsOneElevationLower holds against h's current elevation; with no cliff sides at all,
    /// lowering is always allowed.
    /// </summary>
    private bool bCanLevelDown(Hex h)
    {

        ElevationType elevationType = h.Elevation;


        // The NO, O and SO sides are read from h itself.
        if(h.NOhexSide == HexSideType.Cliff)
        {
            if (bIsOneElevationLower(elevationType, h.hNO.Elevation))
            {
                return false;
            }
        }

        if (h.OhexSide == HexSideType.Cliff)
        {
            if (bIsOneElevationLower(elevationType, h.hO.Elevation))
            {
                return false;
            }
        }

        if (h.SOhexSide == HexSideType.Cliff)
        {
            if (bIsOneElevationLower(elevationType, h.hSO.Elevation))
            {
                return false;
            }
        }

        // The SW, W and NW sides are read from the neighbour's record for the opposite direction
        // (SW from hSW.NO, W from hW.O, NW from hNW.SO), so each shared side is looked up on only
        // one of the two hexes.
        if (h.hSW.NOhexSide == HexSideType.Cliff)
        {
            if (bIsOneElevationLower(elevationType, h.hSW.Elevation))
            {
                return false;
            }
        }

        if (h.hW.OhexSide == HexSideType.Cliff)
        {
            if (bIsOneElevationLower(elevationType, h.hW.Elevation))
            {
                return false;
            }
        }

        if (h.hNW.SOhexSide == HexSideType.Cliff)
        {
            if (bIsOneElevationLower(elevationType, h.hNW.Elevation))
            {
                return false;
            }
        }

        return true;
    }
    /// <summary>
    /// Mirrors bCanLevelDown with bIsOneElevationHigher over the same six cliff sides. It adds one
    /// more rule: a Depression hex cannot be raised while any neighbour holds a trench.
    /// </summary>
    private bool bCanLevelUp(Hex h)
    {
        ElevationType elevationType = h.Elevation;


        if (h.NOhexSide == HexSideType.Cliff)
        {
            if (bIsOneElevationHigher(elevationType, h.hNO.Elevation))
            {
                return false;
            }
        }

        if (h.OhexSide == HexSideType.Cliff)
        {
            if (bIsOneElevationHigher(elevationType, h.hO.Elevation))
            {
                return false;
            }
        }

        if (h.SOhexSide == HexSideType.Cliff)
        {
            if (bIsOneElevationHigher(elevationType, h.hSO.Elevation))
            {
                return false;
            }
        }

        if (h.hSW.NOhexSide == HexSideType.Cliff)
        {
            if (bIsOneElevationHigher(elevationType, h.hSW.Elevation))
            {
                return false;
            }
        }

        if (h.hW.OhexSide == HexSideType.Cliff)
        {
            if (bIsOneElevationHigher(elevationType, h.hW.Elevation))
            {
                return false;
            }
        }

        if (h.hNW.SOhexSide == HexSideType.Cliff)
        {
            if (bIsOneElevationHigher(elevationType, h.hNW.Elevation))
            {
                return false;
            }
        }

        // The trench rule applies only when h is a Depression; at other heights neighbouring
        // trenches never block raising.
        if (h.Elevation == ElevationType.Depression)
        {
            foreach (Hex h1 in h.getAdjacentHex())
            {
                if (h1.bIsTrench)
                {
                    return false;
                }
            }
                
        }

        return true;
    }

    /// <summary>
    /// Returns true when any neighbour reached through a non-cliff side already sits at LevelUp.
    /// Callers pass the level two steps from their target, so an open side never joins heights two
    /// apart. For example, SetHill_Level_1 passes Hill_3: raising a Zero hex beside a Hill_3
    /// neighbour with no cliff between them is refused, while a cliff on that side lets it through.
    /// </summary>
    private bool RejectForConnectedHills(Hex h, ElevationType LevelUp)
    {

        if (h.NOhexSide != HexSideType.Cliff)
        {
            if (h.hNO.Elevation == LevelUp)
            {
                return true;
            }
        }

        if (h.OhexSide != HexSideType.Cliff)
        {
            if (h.hO.Elevation == LevelUp)
            {
                return true;
            }
        }
        if (h.SOhexSide != HexSideType.Cliff)
        {
            if (h.hSO.Elevation == LevelUp)
            {
                return true;
            }
        }

        if (h.hSW.NOhexSide != HexSideType.Cliff)
        {
            if (h.hSW.Elevation == LevelUp)
            {
                return true;
            }
        }

        if (h.hW.OhexSide != HexSideType.Cliff)
        {
            if (h.hW.Elevation == LevelUp)
            {
                return true;
            }
        }

        if (h.hNW.SOhexSide != HexSideType.Cliff)
        {
            if (h.hNW.Elevation == LevelUp)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Brings h to level zero from Depression, Zero or Hill_1, refused next to an open-sided
    /// Hill_2. If h has a hill tile, the elevation is changed first and the Hill_1 and Depression
    /// neighbours are re-tiled. A plain Hex_TilePrefab then replaces the old tile. Water is cleared
    /// on water maps and a beach is laid on ocean maps.
    /// </summary>
    private void SetHill_Level_Zero(Hex h)
    {
        if (h.Elevation != ElevationType.Depression && h.Elevation != ElevationType.Zero && h.Elevation != ElevationType.Hill_1)
        {
            return;
        }
        if (RejectForConnectedHills(h, ElevationType.Hill_2))
        {
            return;
        }

        Hill_Tile OldHillTile = null;
        if (h.Hill_Tile != null)
        {
            OldHillTile = h.Hill_Tile;
            // Elevation is changed before the neighbour loop so that the neighbour tiles are
            // rebuilt against h's new height rather than its old one.
            h.Elevation = Types.ElevationType.Zero;
            foreach (Hex h1 in h.getAdjacentHex())
            {

                if (h1.Elevation == ElevationType.Hill_1)
                {
                    setHillTile_Level_1(h1);
                    if (bDebugElevation)
                    {
                        Debug.Log("Set Hill for clear Hill 1" + h1.sName);
                    }
                    
                }
                else if (h1.Elevation == ElevationType.Depression)
                {
                    setHillTile_Level_Depression(h1);
                    if (bDebugElevation)
                    {
                        Debug.Log("Set Hill for clear Depression" + h1.sName);
                    }
                }
            }
            
        }


        // The new tile is created before the old one is destroyed; OldHillTile keeps the reference
        // even if Init rebinds h.Hill_Tile.
        Hill_Tile NewHill = Instantiate(MapLoader.Hex_TilePrefab);
        NewHill.transform.position = h.centerFlat;
        NewHill.Init(MapLoader, h);
        NewHill.transform.parent = HexTileFolder.transform;

        if (OldHillTile != null)
        {
            // Dropping the old tile from MapLoader.aHillTiles before Destroy keeps the shared list
            // free of an object that is about to vanish.
            MapLoader.aHillTiles.Remove(OldHillTile);
            Destroy(OldHillTile.gameObject);
        }

        if (bWaterMapOn)
        {
            RemoveWater(h);
        }
        if (bOceanMapOn)
        {
            SetBeach(h);
        }
    }
    /// <summary>
    /// Raises Zero to Hill_1 or lowers Hill_2 to Hill_1; a Depression must first pass through level
    /// zero. The tile is rebuilt while h still holds its old elevation, and only then is Elevation
    /// set. Neighbours at Hill_1 and Hill_2 are re-tiled afterwards so their slopes match the
    /// changed hex.
    /// </summary>
    private void SetHill_Level_1(Hex h)
    {
        if (h.Elevation != ElevationType.Hill_2 && h.Elevation != ElevationType.Zero)
        {
            return;
        }
        if (RejectForConnectedHills(h, ElevationType.Hill_3))
        {
            return;
        }

        setHillTile_Level_1(h);
        h.Elevation = ElevationType.Hill_1;


        foreach (Hex h1 in h.getAdjacentHex())
        {
            if (h1.Elevation == ElevationType.Hill_1)
            {
                setHillTile_Level_1(h1);
            }else if (h1.Elevation == ElevationType.Hill_2)
            {
                setHillTile_Level_2(h1);
            }
        }
    }

    /// <summary>
    /// Replaces h's hill tile with whatever HillManager picks for level 1 at this hex. If the
    /// prefab is null no new tile is made, yet the old one is still destroyed, leaving h without a
    /// hill tile. Water and beach overlays are cleared, because a hill hex carries neither.
    /// </summary>
    private void setHillTile_Level_1(Hex h)
    {
        Hill_Tile OldHillTile = null;
        if (h.Hill_Tile != null)
        {
            OldHillTile = h.Hill_Tile;
        }



        Hill_Tile Level_1_Tile = MapLoader.HillManager.GetHill_Level_1_Prefab(h, MapLoader);

        if (Level_1_Tile != null)
        {
            Hill_Tile NewHill = Instantiate(Level_1_Tile);
            NewHill.Init(MapLoader, h);
            NewHill.transform.parent = HexTileFolder.transform;
        }


        if (OldHillTile != null)
        {
            MapLoader.aHillTiles.Remove(OldHillTile);
            Destroy(OldHillTile.gameObject);

        }
        if (bWaterMapOn)
        {
            RemoveWater(h);
        }
        if (bOceanMapOn || bDesertOn)
        {
            RemoveBeach(h);
        }
    }

    /// <summary>
    /// Moves h to Hill_2 from Hill_1 or Hill_3, refused beside an open-sided Hill_4. A missing hill
    /// tile is logged as an error and aborts, since levels above zero expect one to exist.
    /// </summary>
    private void SetHill_Level_2(Hex h)
    {
        if (h.Elevation != ElevationType.Hill_1 && h.Elevation != ElevationType.Hill_3 )
        {
            return;
        }
        if (RejectForConnectedHills(h, ElevationType.Hill_4))
        {
            return;
        }



        Hill_Tile OldHillTile = null;
        if (h.Hill_Tile != null)
        {
            OldHillTile = h.Hill_Tile;
            // Only a climb from Hill_1 needs the existing tile to be a full hex (bFullHex); a
            // partial slope tile stops the climb silently, while lowering from Hill_3 skips this
            // check.
            if (h.Elevation == ElevationType.Hill_1)
            {
                if (!OldHillTile.bFullHex)
                {
                    return;
                }
            }
        }
        else
        {
            Debug.LogError("Hill_Tile == null set Level 2");
            return;
        }

        // Tile first, then Elevation, then the Hill_2 neighbours and the Hill_3 neighbours whose
        // lower edge touches this hex.
        setHillTile_Level_2(h);
        h.Elevation = ElevationType.Hill_2;

        foreach (Hex h1 in h.getAdjacentHex())
        {
            if (h1.Elevation == ElevationType.Hill_2)
            {
                setHillTile_Level_2(h1);
            }
            else if (h1.Elevation == ElevationType.Hill_3)
            {
                setHillTile_Level_3(h1);
            }
        }
    }

    /// <summary>
    /// Same swap as setHillTile_Level_1 for level 2, but the new tile is also placed at
    /// h.centerFlat before Init.
    /// </summary>
    private void setHillTile_Level_2(Hex h)
    {
        Hill_Tile OldHillTile = null;
        if (h.Hill_Tile != null)
        {
            OldHillTile = h.Hill_Tile;
        }



        Hill_Tile Level_1_Tile = MapLoader.HillManager.GetHill_Level_2_Prefab(h, MapLoader);

        if (Level_1_Tile != null)
        {
            Hill_Tile NewHill = Instantiate(Level_1_Tile);
            NewHill.transform.position = h.centerFlat;
            NewHill.Init(MapLoader, h);
            NewHill.transform.parent = HexTileFolder.transform;
        }


        if (OldHillTile != null)
        {
            MapLoader.aHillTiles.Remove(OldHillTile);
            Destroy(OldHillTile.gameObject);

        }
        if (bWaterMapOn)
        {
            RemoveWater(h);
        }
        if (bOceanMapOn || bDesertOn)
        {
            RemoveBeach(h);
        }
    }

    /// <summary>
    /// Moves h to Hill_3 from Hill_2 or Hill_4. It is refused beside an open-sided Hill_1, which is
    /// two levels below. As with level 2, climbing requires the current tile to be a full hex.
    /// </summary>
    private void SetHill_Level_3(Hex h)
    {
        if (h.Elevation != ElevationType.Hill_2 && h.Elevation != ElevationType.Hill_4 )
        {
            return;
        }
        if (RejectForConnectedHills(h, ElevationType.Hill_1))
        {
            return;
        }


        Hill_Tile OldHillTile = null;
        if (h.Hill_Tile != null)
        {
            OldHillTile = h.Hill_Tile;
            if (h.Elevation == ElevationType.Hill_2)
            {
                if (!OldHillTile.bFullHex)
                {
                    return;
                }
            }
        }
        else
        {
            Debug.LogError("Hill_Tile == null set Level 3");
            return;
        }

        setHillTile_Level_3(h);
        h.Elevation = ElevationType.Hill_3;

        foreach (Hex h1 in h.getAdjacentHex())
        {
            if (h1.Elevation == ElevationType.Hill_3)
            {
                setHillTile_Level_3(h1);
            }
            else if (h1.Elevation == ElevationType.Hill_4)
            {
                setHillTile_Level_4(h1);
            }
        }
    }

    /// <summary>
    /// Level 3 swap; HillManager is asked with h alone, without MapLoader, unlike the level 1 and 2
    /// lookups.
    /// </summary>
    private void setHillTile_Level_3(Hex h)
    {
        Hill_Tile OldHillTile = null;
        if (h.Hill_Tile != null)
        {
            OldHillTile = h.Hill_Tile;
        }



        Hill_Tile Level_3_Tile = MapLoader.HillManager.GetHill_Level_3_Prefab(h);

        if (Level_3_Tile != null)
        {
            Hill_Tile NewHill = Instantiate(Level_3_Tile);
            NewHill.transform.position = h.centerFlat;
            NewHill.Init(MapLoader, h);
            NewHill.transform.parent = HexTileFolder.transform;
        }


        if (OldHillTile != null)
        {
            MapLoader.aHillTiles.Remove(OldHillTile);
            Destroy(OldHillTile.gameObject);

        }
        if (bWaterMapOn)
        {
            RemoveWater(h);
        }
        if (bOceanMapOn || bDesertOn)
        {
            RemoveBeach(h);
        }
    }

    /// <summary>
    /// Hill_4 is the top level and can only be reached from Hill_3; an open-sided Hill_2 neighbour
    /// refuses it.
    /// </summary>
    private void SetHill_Level_4(Hex h)
    {
        if (h.Elevation != ElevationType.Hill_3)
        {
            return;
        }
        if (RejectForConnectedHills(h, ElevationType.Hill_2))
        {
            return;
        }



        Hill_Tile OldHillTile = null;
        if (h.Hill_Tile != null)
        {
            OldHillTile = h.Hill_Tile;
            // The guard above already limits h to Hill_3, so the full-hex requirement applies on
            // every call that gets this far.
            if (h.Elevation == ElevationType.Hill_3)
            {
                if (!OldHillTile.bFullHex)
                {
                    return;
                }
            }
        }
        else
        {
            Debug.LogError("Hill_Tile == null set Level 3");
            return;
        }

        setHillTile_Level_4(h);
        h.Elevation = ElevationType.Hill_4;

        // With no level above 4, only Hill_4 neighbours need re-tiling.
        foreach (Hex h1 in h.getAdjacentHex())
        {
            if (h1.Elevation == ElevationType.Hill_4)
            {
                setHillTile_Level_4(h1);
            }
        }
    }

    private void setHillTile_Level_4(Hex h)
    {
        Hill_Tile OldHillTile = null;
        if (h.Hill_Tile != null)
        {
            OldHillTile = h.Hill_Tile;
        }



        Hill_Tile Level_4_Tile = MapLoader.HillManager.GetHill_Level_4_Prefab(h);

        if (Level_4_Tile != null)
        {
            Hill_Tile NewHill = Instantiate(Level_4_Tile);
            NewHill.transform.position = h.centerFlat;
            NewHill.Init(MapLoader, h);
            NewHill.transform.parent = HexTileFolder.transform;
        }


        if (OldHillTile != null)
        {
            MapLoader.aHillTiles.Remove(OldHillTile);
            Destroy(OldHillTile.gameObject);

        }
        if (bWaterMapOn)
        {
            RemoveWater(h);
        }
        if (bOceanMapOn || bDesertOn)
        {
            RemoveBeach(h);
        }
    }

    /// <summary>
    /// Sinks h into a Depression from Zero, or refreshes an existing one. No connected-hill check
    /// is made, so any neighbour height is accepted. Depression neighbours are re-tiled, any beach
    /// is removed, and on water maps the hex is flooded with SetWater.
    /// </summary>
    private void SetHill_Level_Depression(Hex h)
    {
        if (h.Elevation != ElevationType.Depression && h.Elevation != ElevationType.Zero)
        {
            return;
        }
        if (bDebugElevation)
        {
            Debug.Log("Set Depression Level 0 " + h.sName);
        }

        setHillTile_Level_Depression(h);
        h.Elevation = ElevationType.Depression;


        foreach (Hex h1 in h.getAdjacentHex())
        {
            if (h1.Elevation == ElevationType.Depression)
            {
                setHillTile_Level_Depression(h1);
            }
        }
        if (bOceanMapOn || bDesertOn)
        {
            RemoveBeach(h);
        }
        if (bWaterMapOn)
        {
            SetWater(h);
        }
    }

    /// <summary>
    /// Swaps h's hill tile for the depression prefab. Unlike the hill levels, it adds water on
    /// water maps instead of removing it, and clears the beach on ocean or desert maps.
    /// </summary>
    private void setHillTile_Level_Depression(Hex h)
    {
        Hill_Tile OldHillTile = null;
        if (h.Hill_Tile != null)
        {
            OldHillTile = h.Hill_Tile;
        }



        Hill_Tile Level_0_Tile = MapLoader.HillManager.GetHill_Level_0_Prefab(h);

        if (Level_0_Tile != null)
        {
            Hill_Tile NewHill = Instantiate(Level_0_Tile);
            NewHill.transform.parent = HexTileFolder.transform;
            NewHill.Init(MapLoader, h);
        }


        if (OldHillTile != null)
        {
            MapLoader.aHillTiles.Remove(OldHillTile);
            // Destroy takes effect only at the end of the frame, so the old tile is moved to the
            // origin to clear this hex's place for the rest of the frame.
            OldHillTile.transform.position = Vector3.zero;
            Destroy(OldHillTile.gameObject);
        }
        if (bOceanMapOn || bDesertOn)
        {
            RemoveBeach(h);
        }
        if (bWaterMapOn)
        {
            SetWater(h);
        }

    }

    /// <summary>
    /// Removes the second-layer tile only when it is water; a beach or other overlay in Hex_Tile_2
    /// is left in place. Remove_Hex_Tile_2 unregisters the tile before its GameObject is destroyed.
    /// </summary>
    private void RemoveWater(Hex h)
    {
        if (h.Hex_Tile_2 != null)
        {
            if (h.Hex_Tile_2.Hex_Tile_Type == Hex_Tile_Type.Water)
            {                
                Hex_Tile RemoveTile = h.Hex_Tile_2;
                RemoveTile.Remove_Hex_Tile_2(MapLoader);
                Destroy(RemoveTile.gameObject);
                if (bDebugElevation)
                {
                    Debug.Log("Remove Water ");
                }
            }
        }

    }
    /// <summary>
    /// Adds a water overlay unless h already has one, so repeated calls do nothing. The height
    /// depends on map type and elevation: on ocean maps a Depression gets +2.435 and other hexes
    /// +0. On other maps a Depression gets +1.635 and other hexes −0.8, relative to h.getCenter().
    /// </summary>
    private void SetWater(Hex h)
    {
        float fFogRotationY = 0;
        if (h.Hex_Tile_2 != null)
        {
            if (h.Hex_Tile_2.Hex_Tile_Type == Hex_Tile_Type.Water)
            {
                return;
            }
        }
        if (bDebugElevation)
        {
            Debug.Log("Set Water ");
        }

        

        Hex_Tile NewTile = Instantiate(MapLoader.TerrainManager.WaterHexFog_TilePrefab);

        Vector3 v = Vector3.zero;

        if (bOceanMapOn)
        {
            if (h.Elevation == ElevationType.Depression)
            {
                v = h.getCenter() + new Vector3(0f, 2.435f, 0);
            }
            else
            {
                v = h.getCenter() + new Vector3(0f, 0f, 0);
            }
        }
        else
        {
            if (h.Elevation == ElevationType.Depression)
            {
                v = h.getCenter() + new Vector3(0f, 1.635f, 0);
            }
            else
            {
                v = h.getCenter() + new Vector3(0f, -0.8f, 0);
            }
        }
        

        NewTile.transform.position = v;

        // fFogRotationY stays 0, so the water tile keeps its unrotated orientation.
        NewTile.transform.rotation = Quaternion.Euler(0, fFogRotationY, 0);

        NewTile.Init(MapLoader, h, false);
        NewTile.transform.parent = HexTileFolder.transform;

        h.HideFog();
    }

    /// <summary>
    /// On ocean or desert maps, removes a beach overlay along with the shell holes and decoration
    /// on h. Any non-beach overlay, such as water, makes it return untouched. With no overlay at
    /// all, shell holes and decoration are still removed.
    /// </summary>
    private void RemoveBeach(Hex h)
    {
        if (bOceanMapOn || bDesertOn)
        {
            if (h.Hex_Tile_2 != null)
            {
                if (h.Hex_Tile_2.Hex_Tile_Type != Hex_Tile_Type.Beach)
                {
                    return;
                }
            }

            RemoveShellHole(h);
            RemoveAllDeko(h);

            if (h.Hex_Tile_2 != null)
            {
                Hex_Tile RemoveTile = h.Hex_Tile_2;
                RemoveTile.Remove_Hex_Tile_2(MapLoader);
                Destroy(RemoveTile.gameObject);
                if (bDebugElevation)
                {
                    Debug.Log("Remove Sand");
                }
            }
        }
    }
    /// <summary>
    /// Lays a beach overlay at the hex centre, only on ocean maps and only if none is present. Init
    /// runs before the tile is positioned.
    /// </summary>
    private void SetBeach(Hex h)
    {
        if (!bOceanMapOn)
        {
            return;
        }

        if (h.Hex_Tile_2 != null)
        {
            if (h.Hex_Tile_2.Hex_Tile_Type == Hex_Tile_Type.Beach)
            {
                return;
            }
        }

        if (bDebugElevation)
        {
            Debug.Log("Set Sand");
        }

        Hex_Tile NewTile = null;
        
        NewTile = Instantiate(MapLoader.TerrainManager.BeachHexFog_TilePrefab);
        

        NewTile.Init(MapLoader, h, false);
        NewTile.transform.parent = HexTileFolder.transform;

        Vector3 v = h.getCenter();

        NewTile.transform.position = v;
        NewTile.transform.parent = HexTileFolder.transform;
    }
    /// <summary>
    /// Returns h to clear ground by running every ground remover. The dirty flag is computed before
    /// anything is removed, so CheckNeedsDirty sees the hex as it was. Afterwards the neighbours'
    /// trenches are re-placed, since clearing h can change how they connect.
    /// </summary>
    private void SetClear(Hex h)
    {
        bool bDirty = CheckNeedsDirty(h);
        bSetDirty(bDirty);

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
        RemoveSquare(h);
        RemoveSand(h);
        RemoveScrub(h);
        RemoveHamada(h);
        RemoveCactus(h);
        RemoveShellHole(h);
        RemoveTrench(h);
        RemoveSangar(h);

        if (bDesertOn)
        {
            RemoveBeach(h);
        }

        foreach (Hex h1 in h.getAdjacentHex())
        {
            ReplaceTrench(h1);
        }

        h.terrainType = TerrainType.Clear;
    }

    /// <summary>
    /// Acts only when h is Grain: the tile is unregistered and destroyed, and terrainType and
    /// TileVariant are reset so that a later SetGrain starts from zero.
    /// </summary>
    private void RemoveGrain(Hex h)
    {
        if (h.terrainType == TerrainType.Grain)
        {
            if (h.Hex_Tile != null)
            {
                Hex_Tile RemoveTile = h.Hex_Tile;
                RemoveTile.Remove_Hex_Tile(MapLoader);
                Destroy(RemoveTile.gameObject);
            }

            h.terrainType = TerrainType.Clear;
            h.TileVariant = 0;
        }
    }
    /// <summary>
    /// Places a grain field oriented by nHexRange. Values 0 to 4 give 60° × (n + 1) and 5 gives 0°;
    /// for example, 2 gives 180°. Any other value is logged and leaves the rotation at 0, yet
    /// TileVariant still stores the raw value. Returns false only when RejectForTerrain refuses the
    /// hex.
    /// </summary>
    private bool SetGrain(Hex h, int nHexRange)
    {
        if (RejectForTerrain(h, TerrainType.Grain))
        {
            return false;
        }

        float fEulerRotation = 0;
        SetClear(h);
        switch (nHexRange)
        {
            case 0:
                fEulerRotation = 60f;
                break;
            case 1:
                fEulerRotation = 120f;
                break;
            case 2:
                fEulerRotation = 180f;
                break;
            case 3:
                fEulerRotation = 240f;
                break;
            case 4:
                fEulerRotation = 300f;
                break;
            case 5:
                fEulerRotation = 0f;
                break;
            default:
                Debug.LogError(" n != 0-6 " + nEditBuidlingDirection.ToString());
                break;
        }
        Hex_Tile NewTile = Instantiate(MapLoader.TerrainManager.GrainHexFog_TilePrefab);
        h.TileVariant = nHexRange;
        Vector3 v = h.getCenter();
        // The field sits 0.38 above the hex centre.
        v.y = v.y + 0.38f;
        NewTile.transform.position = v;
        NewTile.transform.rotation = Quaternion.Euler(0, fEulerRotation, 0);
        NewTile.Init(MapLoader, h, false);
        NewTile.transform.parent = HexTileFolder.transform;
        h.terrainType = TerrainType.Grain;

        h.HideFog();
        return true;
    }

    /// <summary>
    /// Same as RemoveGrain, with an extra HideFog call on the hex after the field is removed.
    /// </summary>
    private void RemovePlowedField(Hex h)
    {
        if (h.terrainType == TerrainType.PlowedField)
        {
            if (h.Hex_Tile != null)
            {
                Hex_Tile RemoveTile = h.Hex_Tile;
                RemoveTile.Remove_Hex_Tile(MapLoader);
                Destroy(RemoveTile.gameObject);
            }

            h.terrainType = TerrainType.Clear;
            h.TileVariant = 0;
            h.HideFog();
        }
    }
    /// <summary>
    /// Same placement as SetGrain with the same direction table and 0.38 lift, using the
    /// plowed-field prefab. The tile is instantiated before the rotation is worked out.
    /// </summary>
    private bool SetPlowedField(Hex h, int nHexRange)
    {
        if (RejectForTerrain(h, TerrainType.PlowedField))
        {
            return false;
        }


        float fEulerRotation = 0;
        SetClear(h);

        Hex_Tile NewTile = Instantiate(MapLoader.TerrainManager.PlowedFieldHexFog_TilePrefab);

        switch (nHexRange)
        {
            case 0:
                fEulerRotation = 60f;
                break;
            case 1:
                fEulerRotation = 120f;
                break;
            case 2:
                fEulerRotation = 180f;
                break;
            case 3:
                fEulerRotation = 240f;
                break;
            case 4:
                fEulerRotation = 300f;
                break;
            case 5:
                fEulerRotation = 0f;
                break;
            default:
                Debug.LogError(" n != 0-6 " + nEditBuidlingDirection.ToString());
                break;
        }
        h.TileVariant = nHexRange;

        Vector3 v = h.getCenter();
        v.y = v.y + 0.38f;
        NewTile.transform.position = v;
        NewTile.transform.rotation = Quaternion.Euler(0, fEulerRotation, 0);

        NewTile.Init(MapLoader, h,false);
        NewTile.transform.parent = HexTileFolder.transform;

        h.terrainType = TerrainType.PlowedField;

        return true;
    }

    /// <summary>
    /// Only the tile is removed; terrainType stays ShallowWater until SetClear sets Clear at its
    /// end.
    /// </summary>
    private void RemoveShore(Hex h)
    {
        if (h.terrainType == TerrainType.ShallowWater)
        {
            if (h.Hex_Tile != null)
            {
                Hex_Tile RemoveTile = h.Hex_Tile;
                RemoveTile.Remove_Hex_Tile(MapLoader);
                Destroy(RemoveTile.gameObject);
            }
        }
    }
    /// <summary>
    /// Places the shallow-water tile 1.455 above the hex centre after clearing the hex.
    /// </summary>
    private bool SetShore(Hex h)
    {
        if (RejectForTerrain(h, TerrainType.ShallowWater))
        {
            return false;
        }


        SetClear(h);

        Hex_Tile NewTile = Instantiate(MapLoader.TerrainManager.ShoreHex_TilePrefab);
        Vector3 v = new Vector3(0, 1.455f, 0);
        NewTile.transform.position = h.getCenter() + v;

        NewTile.Init(MapLoader, h, false);
        NewTile.transform.parent = HexTileFolder.transform;

        h.terrainType = TerrainType.ShallowWater;
        return true;
    }

    /// <summary>
    /// Removes the marsh tile and every object listed in h.aTrees, including the mud pieces from
    /// SetOneMud. Each tree leaves MapLoader.aTrees and has its collider turned off right away.
    /// h.aTrees is emptied before the deferred Destroy calls, so the hex never lists an object that
    /// is being destroyed.
    /// </summary>
    private void RemoveMarsh(Hex h)
    {
        if (h.terrainType == TerrainType.Marsh)
        {
            if (h.Hex_Tile != null)
            {
                Hex_Tile RemoveTile = h.Hex_Tile;
                RemoveTile.Remove_Hex_Tile(MapLoader);
                Destroy(RemoveTile.gameObject);
            }

            List<Tree> aTrees = new List<Tree>();

            h.terrainType = TerrainType.Clear;
            foreach(Tree t in h.aTrees)
            {
                MapLoader.aTrees.Remove(t);
                // Destroy waits until the end of the frame; turning colliders off now keeps these
                // trees out of later same-frame physics checks, such as the CheckSphere in
                // SetOneMarsh after SetClear.
                t.ColliderOff();
                aTrees.Add(t);
            }

            h.aTrees.Clear();

            foreach(Tree t in aTrees)
            {
                Destroy(t.gameObject);
            }
            
        }
    }
    /// <summary>
    /// Places the marsh tile 1.455 above centre. On non-ocean maps it scatters plants over the hex,
    /// and every object created is recorded in h.aTrees so RemoveMarsh can clear it.
    /// </summary>
    private bool SetMarsh(Hex h)
    {
        if (RejectForTerrain(h, TerrainType.Marsh))
        {
            return false;
        }


        SetClear(h);

        Hex_Tile NewTile = Instantiate(MapLoader.TerrainManager.MarshHex_TilePrefab);
        Vector3 v = new Vector3(0, 1.455f, 0);

        NewTile.transform.position = h.getCenter() + v;

        NewTile.Init(MapLoader, h, false);
        NewTile.transform.parent = HexTileFolder.transform;        

        h.terrainType = TerrainType.Marsh;

        if (!bOceanMapOn)
        {
            // Random.Range with integers excludes the upper bound, so this draws 25 to 34 marsh
            // plants; the mud pass below draws 5 or 6. Placements that return null are skipped.
            int TreeNumber = UnityEngine.Random.Range(25, 35);


            for (int i = 0; i < TreeNumber; i++)
            {
                Tree t = SetOneMarsh(h);
                if (t != null)
                {
                    h.aTrees.Add(t);
                }
            }

            TreeNumber = UnityEngine.Random.Range(5, 7);

            for (int i = 0; i < TreeNumber; i++)
            {
                Tree t = SetOneMud(h);
                if (t != null)
                {
                    h.aTrees.Add(t);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Places one random mud object at a single random point within 4.1 of the hex's flat centre,
    /// with no overlap check and no retry.
    /// </summary>
    private Tree SetOneMud(Hex h)
    {
        Tree t = null;
        float fMinusHeight = -0.57f;

        Vector3 vOffset, vTreePos = new Vector3();

        int nCount = 0; float Radius = 4.1f;

        t = MapLoader.TreeManager.getRandomMud();


        if (nCount > 1000)
        {
            return null;
        }

        vOffset = UnityEngine.Random.insideUnitCircle * Radius;
        vTreePos = h.centerFlat;
        vTreePos.x = vTreePos.x + vOffset.x;
        vTreePos.z = vTreePos.z + vOffset.y;
        // Height is set to an absolute −0.57, not an offset from the hex centre.
        vTreePos.y = fMinusHeight;

        nCount++;


        if(t != null)
        {
            Tree Newtree = Instantiate(t);
            Newtree.transform.parent = TreesFolder.transform;

            Newtree.transform.position = vTreePos;
            Newtree.fEulerRotation = Functions.setRandomRotationY(Newtree.transform);

            MapLoader.aTrees.Add(Newtree);

            return Newtree;
        }
        
       
        return null;
    }

    /// <summary>
    /// Draws a marsh plant and a random point within 6.1 of the hex centre. It repeats while the
    /// BrushLayerMask sphere check, sized to the plant's Radius plus 0.1, finds anything. Attempts
    /// run with nCount 0 to 1000, so 1001 draws fail before it returns null. Each retry draws a new
    /// prefab, so the clearance radius can change between attempts.
    /// </summary>
    private Tree SetOneMarsh(Hex h)
    {
        Tree t = null;
        float fMinusHeight = -0.5f;
        float fMinimalDistance = 0.1f;


        Vector3 vOffset, vTreePos = new Vector3();

        int nCount = 0; float Radius = 6.1f;
        do
        {
            t = MapLoader.TreeManager.getRandomMarsh();
            
            
            if (nCount > 1000)
            {
                return null;
            }

            vOffset = UnityEngine.Random.insideUnitCircle * Radius;
            vTreePos = h.getCenter();
            vTreePos.x = vTreePos.x + vOffset.x;
            vTreePos.z = vTreePos.z + vOffset.y;
            // fMinusHeight is negative, so subtracting it lifts the plant 0.5 above the hex
            // centre.
            vTreePos.y = vTreePos.y - fMinusHeight;

            nCount++;


        } while (Physics.CheckSphere(vTreePos, t.Radius + fMinimalDistance, BrushLayerMask));

        if(t != null)
        {
            Tree Newtree = Instantiate(t);

            Newtree.transform.position = vTreePos;
            Newtree.transform.parent = TreesFolder.transform;
            Newtree.fEulerRotation = Functions.setRandomRotationY(Newtree.transform);

            MapLoader.aTrees.Add(Newtree);

            return Newtree;
        }
        return null;
    }

    /// <summary>
    /// Acts only on desert maps that are not ocean maps. It removes a beach-type overlay and then
    /// clears the hex; an overlay of any other type is left alone.
    /// </summary>
    private void RemoveSand(Hex h)
    {
        if(bOceanMapOn || !bDesertOn)
        {
            return;
        }

        if (h.Hex_Tile_2 != null)
        {
            if (h.Hex_Tile_2.Hex_Tile_Type == Hex_Tile_Type.Beach)
            {              
                if (h.Hex_Tile_2 != null)
                {
                    Hex_Tile RemoveTile = h.Hex_Tile_2;
                    RemoveTile.Remove_Hex_Tile_2(MapLoader);
                    Destroy(RemoveTile.gameObject);
                }

                h.terrainType = TerrainType.Clear;
                SetClear(h);
            }
        }
    }

    /// <summary>
    /// Lays desert sand on a non-ocean desert map. It clears the hex and its road sides first, and
    /// returns false if a beach overlay is still present afterwards. The sand uses the non-fog
    /// beach prefab switched to desert mode, and terrainType becomes Beach.
    /// </summary>
    private bool SetSand(Hex h)
    {
        if (bOceanMapOn || !bDesertOn)
        {
            return false;
        }
        if (RejectForTerrain(h, TerrainType.GraveYard))
        {
            return false;
        }

        SetClear(h);

        RemoveAllRoadHexSidess(h);

        if (h.Hex_Tile_2 != null)
        {
            if (h.Hex_Tile_2.Hex_Tile_Type == Hex_Tile_Type.Beach)
            {
                return false;
            }
        }

        if (bDebugElevation)
        {
            Debug.Log("Set Sand");
        }

        Hex_Tile NewTile = null;
       
            NewTile = Instantiate(MapLoader.TerrainManager.BeachHex_TilePrefab);
        
        

        NewTile.Init(MapLoader, h, false);
        NewTile.transform.parent = HexTileFolder.transform;
        NewTile.DesertOn(true);


        NewTile.ShowFog();
        NewTile.HideFog();

        Vector3 v = h.getCenter();
        
        NewTile.transform.position = v;
        NewTile.transform.parent = HexTileFolder.transform;
        h.terrainType = TerrainType.Beach;

        return true;
    }
    #endregion
}
