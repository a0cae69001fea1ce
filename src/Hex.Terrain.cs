/*
 * Terrain side of the partial Hex class: it holds the hex's elevation, decoration lists, AI lookup
 * lists and references to the visual tiles, the building and the stair cliff placed on it. Tile
 * references come in through the init and Set methods and are dropped by the Remove methods, while
 * ShowFog, HideFog, SnowOn, DesertOn and PavedOn pass a visual switch on to whichever references
 * are currently set. Most of the boolean properties classify the hex from terrainType, the six
 * hex-side types, the building root's BuildingID or the debris ID. getTerrainDRM turns terrainType
 * into an integer modifier, and its second overload also works out an FFMO cancel flag.
 * VehicleLeaveMelee clears melee state and re-runs fire checks when a vehicle leaves a hex that no
 * longer holds infantry from both sides.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Hex : System.IComparable<Hex>
{
#region new
    public string sAxisDebug = "", sAlliedDebug = "";
    public List<RangeInfo> aRangeInfos = new List<RangeInfo>();
    private List<VPInfo> aVPInfos = new List<VPInfo>();
    public List<AreaInfo> aAreaAllied = new List<AreaInfo>();  //für die ki, für jeden Distance Wert die Liste mit den Hexes wo man von dieser Position aus erreichbar ist.
    public List<AreaInfo> aAreaAxis = new List<AreaInfo>();  //für die ki, für jeden Distance Wert die Liste mit den Hexes wo man von dieser Position aus erreichbar ist.
    /// <summary>
    /// Six entries, the same count as the direction list that the constructor builds.
    /// </summary>
    public float[] fEnemyTankCanMoveToCase = new float[6];
    /// <summary>
    /// The constructor adds one DirectionPercent for each n from 0 to 5, so a constructed hex
    /// always holds six entries here.
    /// </summary>
    private List<Types.DirectionPercent> m_aDirectionPercent = new List<Types.DirectionPercent>();
    public List<LOStoHex> aLOStoHex = new List<LOStoHex>();
#endregion

    /// <summary>
    /// Stays Undefined until something assigns it; GetDunes only collects dunes when this is
    /// Hill_1.
    /// </summary>
    public Types.ElevationType Elevation = Types.ElevationType.Undefined;
    public Types.BuildingElevationType BuildingElevation = Types.BuildingElevationType.Undefined;
    /// <summary>
    /// Filled only by GetDunes; ShowFog and HideFog walk this list, so dunes only follow fog
    /// changes after GetDunes has run.
    /// </summary>
    private List<WallHedge> aDunes = new List<WallHedge>();
    public List<Deko> aDekos = new List<Deko>();
    public List<Tree> aTrees = new List<Tree>();

    Vector3[] m_Points = new Vector3[6];
    float GizmoHeight = 16;
    int nLastPoint = -1;

    
    /// <summary>
    /// Rebuilds aDunes from the dune wall pieces on the edges of a Hill_1 hex; for any other
    /// elevation the list ends up empty. The NO, O and SO edges are read from this hex, while the
    /// SW, W and NW edges are read from the neighbour's opposite side (hSW.NO, hW.O, hNW.SO). A
    /// side counts only when its type is Dune and it has a WallHedge object. For a Hill_1 hex, hSW,
    /// hW and hNW must be set, because they are dereferenced without a null check.
    /// </summary>
    public void GetDunes() {
        // Clearing first makes repeated calls replace the list instead of appending duplicates.
        aDunes.Clear();


        if (Elevation == Types.ElevationType.Hill_1) {

            if (NOhexSide == Types.HexSideType.Dune && NO_WallHedge != null)
                aDunes.Add(NO_WallHedge);
            if (OhexSide == Types.HexSideType.Dune && O_WallHedge != null)
                aDunes.Add(O_WallHedge);
            if (SOhexSide == Types.HexSideType.Dune && SO_WallHedge != null)
                aDunes.Add(SO_WallHedge);


            // Edges west of this hex are read from the neighbours' east-facing fields, so this hex
            // has no own fields for them.
            if (hSW.NOhexSide == Types.HexSideType.Dune && hSW.NO_WallHedge != null)
                aDunes.Add(hSW.NO_WallHedge);
            if (hW.OhexSide == Types.HexSideType.Dune && hW.O_WallHedge != null)
                aDunes.Add(hW.O_WallHedge);
            if (hNW.SOhexSide == Types.HexSideType.Dune && hNW.SO_WallHedge != null)
                aDunes.Add(hNW.SO_WallHedge);
        }
    }

    /// <summary>
    /// The m_bFogOn guard makes a second ShowFog a no-op, and the flag is set before the children
    /// are touched. The call then reaches every tree, every deko, each tile reference that is set,
    /// the building and the collected dunes. The implicit bool tests skip references that are
    /// unset.
    /// </summary>
    public void ShowFog() { DebugFog("ShowFog()");
        if (m_bFogOn) return;
        m_bFogOn = true;
        foreach (Tree t in aTrees)
            t.ShowFog();
        foreach (Deko d in aDekos)
            d.ShowFog();
        if (m_Trench_Tile) m_Trench_Tile.ShowFog();
        if (m_StairCliff) m_StairCliff.ShowFog();
        if (m_Hex_Tile) m_Hex_Tile.ShowFog();
        if (m_Hex_Tile_2) m_Hex_Tile_2.ShowFog();
        if (m_Hill_Tile) m_Hill_Tile.ShowFog();
        if (Building) Building.ShowFog();
        if (m_Road_Tile_Flat) m_Road_Tile_Flat.ShowFog();
        if (m_Road_Tile_Hill) m_Road_Tile_Hill.ShowFog();
        if (m_Road_Tile_Valley) m_Road_Tile_Valley.ShowFog();

        if (aDunes.Count > 0) {
            foreach (WallHedge w in aDunes) {
                w.ShowFog();
            }
        }
    }

    /// <summary>
    /// Mirror of ShowFog: it does nothing while fog is already off, otherwise it clears m_bFogOn
    /// and calls HideFog on the same set of children.
    /// </summary>
    public void HideFog() { DebugFog("HideFog()");
        if (!m_bFogOn) return;
        m_bFogOn = false;
        foreach (Tree t in aTrees)
            t.HideFog();
        foreach (Deko d in aDekos)
            d.HideFog();
        if (m_Trench_Tile) m_Trench_Tile.HideFog();
        if (m_StairCliff) m_StairCliff.HideFog();
        if (m_Hex_Tile) m_Hex_Tile.HideFog();
        if (m_Hex_Tile_2) m_Hex_Tile_2.HideFog();
        if (m_Hill_Tile) m_Hill_Tile.HideFog();
        if (Building) Building.HideFog();
        if (m_Road_Tile_Flat) m_Road_Tile_Flat.HideFog();
        if (m_Road_Tile_Hill) m_Road_Tile_Hill.HideFog();
        if (m_Road_Tile_Valley) m_Road_Tile_Valley.HideFog();
        if (aDunes.Count > 0) {
            foreach (WallHedge w in aDunes) {
                w.HideFog();
            }
        }
    }

    /// <summary>
    /// Has no guard flag, so it forwards b on every call. It reaches trees and the tile references,
    /// but not dekos, the building or dunes.
    /// </summary>
    public void SnowOn(bool b) {
        foreach (Tree t in aTrees) {
            t.SnowOn(b);
        }
        if (m_Trench_Tile) m_Trench_Tile.SnowOn(b);
        if (m_StairCliff) m_StairCliff.SnowOn(b);
        if (m_Hex_Tile) m_Hex_Tile.SnowOn(b);
        if (m_Hex_Tile_2) m_Hex_Tile_2.SnowOn(b);
        if (m_Hill_Tile) m_Hill_Tile.SnowOn(b);
        if (m_Road_Tile_Flat) m_Road_Tile_Flat.SnowOn(b);
        if (m_Road_Tile_Hill) m_Road_Tile_Hill.SnowOn(b);
        if (m_Road_Tile_Valley) m_Road_Tile_Valley.SnowOn(b);


    }

    /// <summary>
    /// Forwards b to the two ground tiles and the hill tile through their DesertOn.
    /// </summary>
    public void DesertOn(bool b) {
        if (m_Hex_Tile) m_Hex_Tile.DesertOn(b);
        if (m_Hex_Tile_2) m_Hex_Tile_2.DesertOn(b);
        if (m_Hill_Tile) m_Hill_Tile.DesertOn(b);
        if (m_Trench_Tile) m_Trench_Tile.SnowOn(b);
    }

    /// <summary>
    /// Only the three road tiles take part; the ground, hill and trench tiles are not touched.
    /// </summary>
    public void PavedOn(bool b) {
        if (m_Road_Tile_Flat) m_Road_Tile_Flat.PavedOn(b);
        if (m_Road_Tile_Hill) m_Road_Tile_Hill.PavedOn(b);
        if (m_Road_Tile_Valley) m_Road_Tile_Valley.PavedOn(b);
    }

    public void Init(World _world) {
        
    }
    /// <summary>
    /// Stores both objects together; they are read back through the PosGrid and PosGridFlag
    /// properties.
    /// </summary>
    public void SetPosGrid(PosGrid p, PosGridFlag pf) {
        m_PosGrid = p;
        m_PosGridFlag = pf;
    }

    public void initStairCliff(StairCliff d) {
        m_StairCliff = d;
    }
    public void RemoveStairCliff() {
        m_StairCliff = null;
    }

    /// <summary>
    /// Only stores the reference; unlike the road init methods, it does not change the tile's fog
    /// state.
    /// </summary>
    public void initHex_Tile(Hex_Tile d, bool bFog) {
        m_Hex_Tile = d;
    }
    public void RemoveHex_Tile() {
        m_Hex_Tile = null;
    }

    public void initHex_Tile_2(Hex_Tile d, bool bFog) {
        m_Hex_Tile_2 = d;
    }
    public void RemoveHex_Tile_2() {
        m_Hex_Tile_2 = null;
    }

    /// <summary>
    /// Both initHill_Tile overloads just assign the reference, so they have the same effect.
    /// </summary>
    public void initHill_Tile(Hill_Tile d) {
        m_Hill_Tile = d;
    }

    public void initHill_Tile(Hill_Tile d, bool bFog) {
        m_Hill_Tile = d;
    }

    public void RemoveHill_Tile() {
        m_Hill_Tile = null;
    }

    public bool bIsTrench { get { return terrainType == Types.TerrainType.Trench; } }
    public void initTrench_Tile(Trench_Tile d) {
        m_Trench_Tile = d;
    }

    public void RemoveTrench_Tile() {
        m_Trench_Tile = null;
    }

    /// <summary>
    /// Calls HideFog on the new tile straight away, so d must not be null. The tile starts in its
    /// no-fog look no matter what m_bFogOn currently holds on this hex.
    /// </summary>
    public void initRoad_Til_Flat(Road_Tile d) {
        m_Road_Tile_Flat = d;
        m_Road_Tile_Flat.HideFog();
    }

    public void RemoveRoad_Tile_Flat() {
        // The tile is hidden before the reference is dropped, so it does not stay visible while
        // nothing points to it.
        if (m_Road_Tile_Flat) m_Road_Tile_Flat.Hide();
        m_Road_Tile_Flat = null;
    }

    public void initRoad_Til_Hill(Road_Tile d) {
        m_Road_Tile_Hill = d;
        m_Road_Tile_Hill.HideFog();
    }

    /// <summary>
    /// Only the reference is cleared here; the tile itself is not hidden by this method.
    /// </summary>
    public void RemoveRoad_Tile_Hill() {
        m_Road_Tile_Hill = null;
    }

    public void initRoad_Til_Valley(Road_Tile d) {
        m_Road_Tile_Valley = d;
        m_Road_Tile_Valley.HideFog();
    }

    public void RemoveRoad_Tile_Valley() {
        if (m_Road_Tile_Valley) m_Road_Tile_Valley.Hide();
        m_Road_Tile_Valley = null;
    }

    /// <summary>
    /// Does nothing when no FireForcast object is attached; otherwise it shows it with the given
    /// range.
    /// </summary>
    public void ShowForecast(int nRange) {
        if (FireForcast != null){
            FireForcast.Show(nRange);
        }
    }
    public void HideForecast() {
        if (FireForcast != null){
            FireForcast.Hide();
        }
    }

    /// <summary>
    /// CanFireAT is used without a null check, so it has to be set before ShowCanFireAt or
    /// HideCanFireAt is called.
    /// </summary>
    public void ShowCanFireAt() {
        CanFireAT.Show("");
    }
    public void HideCanFireAt() {
        CanFireAT.Hide("");
    }


    public PosGrid PosGrid { get { return m_PosGrid; } }
    public PosGridFlag PosGridFlag { get { return m_PosGridFlag; } }

    public StairCliff StairCliff { get { return m_StairCliff; } }
    public Hex_Tile Hex_Tile { get { return m_Hex_Tile; } }
    public Hex_Tile Hex_Tile_2 { get { return m_Hex_Tile_2; } }
    public Hill_Tile Hill_Tile { get { return m_Hill_Tile; } }
    public Road_Tile Road_Tile_Flat { get { return m_Road_Tile_Flat; } }
    public Road_Tile Road_Tile_Hill { get { return m_Road_Tile_Hill; } }
    public Road_Tile Road_Tile_Valley { get { return m_Road_Tile_Valley; } }
    public Trench_Tile Trench_Tile { get { return m_Trench_Tile; } }

    public void SetBuilding(Building b) {
        m_Building = b;
    }
    public Building Building { get { return m_Building; } }

    /// <summary>
    /// True only when all three values are -1. The constructor already marks s = -1, z = -1 as
    /// Blocked and border for any story level, so Hex(-1, -1, f, 0, 0) is a border hex but not a
    /// null hex.
    /// </summary>
    public bool bIsNullHex { get { return m_s == -1 && m_z == -1 && m_StoryLevel == -1; } }
    /// <summary>
    /// Needs both the water flag and terrainType Water, so a ShallowWater hex gives false.
    /// </summary>
    public bool bIsInDeepWater { get { return bIsInWater && terrainType == Types.TerrainType.Water; } }

    /// <summary>
    /// Each building-root check below gives false when m_BuildingRoot is null; otherwise it
    /// compares BuildingID with the fixed ID or IDs listed in that property.
    /// </summary>
    public bool bIsOilTank { get { return m_BuildingRoot != null && m_BuildingRoot.BuildingID == 64; } }

    public bool bIsLocomotive { get {
        return m_BuildingRoot != null && m_BuildingRoot.BuildingID == 81; } } 

    public bool bIsOilCar { get {
        return m_BuildingRoot !=null && (m_BuildingRoot.BuildingID == 70 || m_BuildingRoot.BuildingID == 71 || m_BuildingRoot.BuildingID == 76); } }

    public bool bIsCoalCar { get {
        return m_BuildingRoot != null && (m_BuildingRoot.BuildingID == 61 || m_BuildingRoot.BuildingID == 62); } }

    public bool bIsGreenCar { get {
        return m_BuildingRoot != null && (m_BuildingRoot.BuildingID == 59 || m_BuildingRoot.BuildingID == 60); } }

    public bool bIsBrownCar { get {
        return m_BuildingRoot != null && (m_BuildingRoot.BuildingID == 72 || m_BuildingRoot.BuildingID == 73 || m_BuildingRoot.BuildingID == 74 || m_BuildingRoot.BuildingID == 75); } }

    public bool bIsTramway {
        get {
            return m_BuildingRoot != null && (m_BuildingRoot.BuildingID == 123 || m_BuildingRoot.BuildingID == 118 || m_BuildingRoot.BuildingID == 139 || m_BuildingRoot.BuildingID == 140);
        }
    }
    public bool bIsGoodsPile {
        get {
            return m_BuildingRoot != null && m_BuildingRoot.BuildingID == 119;
        }
    }
    public bool bIsOilBarrels {
        get {
            return m_BuildingRoot != null && m_BuildingRoot.BuildingID == 117;
        }
    }
    public bool bIsPipeLine {
        get {
            return m_BuildingRoot != null && m_BuildingRoot.BuildingID == 65;
        }
    }


    /// <summary>
    /// Any positive m_nDekoDebris counts as debris; 0 or a negative value does not.
    /// </summary>
    public bool bIsDekoDebris { get { return m_nDekoDebris > 0; } }  //Barbedwire, einzelnes Gras,...
    public int nDekoDebrisID { get { return m_nDekoDebris; } }  //Barbedwire, einzelnes Gras,...
    public bool bIsHedgehog { get { return m_nDekoDebris == 153; } }
    public bool bIsLogRamp { get { return m_nDekoDebris == 152; } }
    /// <summary>
    /// Same result as bIsHedgehog || bIsLogRamp, since it tests exactly their two IDs.
    /// </summary>
    public bool bIsTankObstacle { get { return m_nDekoDebris == 152 || m_nDekoDebris == 153; } }

    public bool bWoodsBirchsScrub { get { return terrainType == Types.TerrainType.Woods || terrainType == Types.TerrainType.Birchs || terrainType == Types.TerrainType.Scrub; } }
    /// <summary>
    /// Defined by exclusion: every terrain type except the seven listed counts as concealment. A
    /// TerrainType value added later would count as well, and so does Blocked, which the
    /// constructor gives to border hexes.
    /// </summary>
    public bool bConcealmentTerrain {

        get{
            return terrainType != Types.TerrainType.Clear 
                && terrainType != Types.TerrainType.Bridge 
                && terrainType != Types.TerrainType.PlowedField
                && terrainType != Types.TerrainType.Sangar
                && terrainType != Types.TerrainType.Beach
                && terrainType != Types.TerrainType.ShellHole
                && terrainType != Types.TerrainType.Hamada; }
    }

    public bool bFlatHindrance { get {return  terrainType == Types.TerrainType.Rock
                                || terrainType == Types.TerrainType.Grain
                                || terrainType == Types.TerrainType.Marsh
                                || terrainType == Types.TerrainType.GraveYard
                                || terrainType == Types.TerrainType.Brush
                                || terrainType == Types.TerrainType.Debris
                                || terrainType == Types.TerrainType.Cactus;} }

    /// <summary>
    /// Fixed table: Bunker 4, StoneBuilding 3, WooddenBuilding 2, Trench 2, the other listed types
    /// 1, and any other type 0. The same table is repeated in the overload below, so a change has
    /// to be made in both.
    /// </summary>
    public int getTerrainDRM() {
        int nValue = 0;
        switch (terrainType) {

            case Types.TerrainType.Bunker: nValue = 4; break;
            case Types.TerrainType.StoneBuilding: nValue = 3; break;
            case Types.TerrainType.WooddenBuilding: nValue = 2; break;
            case Types.TerrainType.Woods: nValue = 1; break;
            case Types.TerrainType.Birchs: nValue = 1; break;
            case Types.TerrainType.GraveYard: nValue = 1; break;
            case Types.TerrainType.Rock: nValue = 1; break;
            case Types.TerrainType.Debris: nValue = 1; break;
            case Types.TerrainType.Trench: nValue = 2; break;
            case Types.TerrainType.Scrub: nValue = 1; break;
            case Types.TerrainType.Sangar: nValue = 1; break;
        }
        return nValue;
    }
    /// <summary>
    /// Starts from the same terrain table, then sets bCancelsFFMO in fixed steps, each able to
    /// overwrite the last. Example: a Grain hex with smoke and one wreck gives table 0, cancel true
    /// from Grain, then false from smoke, then 1 and true from the wreck step.
    /// </summary>
    public int getTerrainDRM(ref bool bCancelsFFMO, Types.ActionType actionType) {
        int nTargetValue = 0;
        switch (terrainType) {

            case Types.TerrainType.Bunker: nTargetValue = 4; break;
            case Types.TerrainType.StoneBuilding: nTargetValue = 3; break;
            case Types.TerrainType.WooddenBuilding: nTargetValue = 2; break;
            case Types.TerrainType.Woods: nTargetValue = 1; break;
            case Types.TerrainType.Birchs: nTargetValue = 1; break;
            case Types.TerrainType.GraveYard: nTargetValue = 1; break;
            case Types.TerrainType.Rock: nTargetValue = 1; break;
            case Types.TerrainType.Debris: nTargetValue = 1; break;
            case Types.TerrainType.Trench: nTargetValue = 2; break;
            case Types.TerrainType.Scrub: nTargetValue = 1; break;
            case Types.TerrainType.Sangar: nTargetValue = 1; break;
        }

        // The out flag is reset on every call, so the caller's earlier value never leaks into the
        // result.
        bCancelsFFMO = false;
        // Only types that are 0 in the table can cancel at this step.
        if (nTargetValue == 0 && (terrainType == Types.TerrainType.Orchard
              || terrainType == Types.TerrainType.Brush
              || terrainType == Types.TerrainType.Grain
              || terrainType == Types.TerrainType.Cactus 
              )) {
            bCancelsFFMO = true;
        }

        // Smoke removes only the cancel set by hindrance terrain; the wreck and vehicle step below
        // can still set it again.
        if (bSmoke) {
            bCancelsFFMO = false;
        }



        // Runs only when the terrain gave neither a modifier nor a cancel. Wrecks take precedence
        // over a vehicle in the hex.
        if (nTargetValue == 0 && !bCancelsFFMO) {
            if (nHindranceWrecks > 0) {
                bCancelsFFMO = true;
                nTargetValue = 1;
            }
            else if (TheVehicleInHex != null) {
                if (TheVehicleInHex.bIsVehicleNotGun) {
                    if (TheVehicleInHex.bHasMovedToNewHex && !TheVehicleInHex.bIsEngineStarted) {
                        bCancelsFFMO = true;
                        nTargetValue = 1;
                    }
                }
            }

        }
        // Checked last, so it overrides everything above. A ShellHole under AssaultMoveInfantry
        // always gives 0 with a cancel, even when wrecks had raised the value to 1.
        if (terrainType == Types.TerrainType.ShellHole
            && actionType == Types.ActionType.AssaultMoveInfantry) {
            bCancelsFFMO = true;
            nTargetValue = 0;
        }

        return nTargetValue;
    }

    /// <summary>
    /// All five types map to 0 in getTerrainDRM, which matches the name.
    /// </summary>
    public bool bHindranceNoDRM { get {return terrainType == Types.TerrainType.Grain
        || terrainType == Types.TerrainType.Marsh
        || terrainType == Types.TerrainType.Brush
        || terrainType == Types.TerrainType.Orchard
        || terrainType == Types.TerrainType.Cactus; }}

    /// <summary>
    /// getVehicleCoverDRM returns 0, so here the answer depends only on terrainType.
    /// </summary>
    public bool bNoCover {
        get {
            return  (terrainType == Types.TerrainType.Clear
                || terrainType == Types.TerrainType.Grain
                || terrainType == Types.TerrainType.Brush
                || terrainType == Types.TerrainType.ShellHole
                || terrainType == Types.TerrainType.ShallowWater
                || terrainType == Types.TerrainType.Orchard
                || terrainType == Types.TerrainType.PlowedField
                || terrainType == Types.TerrainType.Beach
                || terrainType == Types.TerrainType.Hamada
                || terrainType == Types.TerrainType.Cactus 
                )
                && getVehicleCoverDRM() == 0;
        }
    }
    /// <summary>
    /// &amp;&amp; binds tighter than ||, so this reads (all ten inequalities) || vehicle cover !=
    /// 0, which is exactly the negation of bNoCover.
    /// </summary>
    public bool bHasCover {
        get {
            return terrainType != Types.TerrainType.Clear
                    && terrainType != Types.TerrainType.Grain
                    && terrainType != Types.TerrainType.Brush
                    && terrainType != Types.TerrainType.ShellHole
                    && terrainType != Types.TerrainType.ShallowWater
                    && terrainType != Types.TerrainType.Orchard
                    && terrainType != Types.TerrainType.PlowedField
                    && terrainType != Types.TerrainType.Beach
                    && terrainType != Types.TerrainType.Hamada
                    && terrainType != Types.TerrainType.Cactus
                    || getVehicleCoverDRM() != 0;
        }
    }

    /// <summary>
    /// Returns 0 on every call as written, so callers that add it to a modifier get no change.
    /// </summary>
    public int getVehicleCoverDRM() {
        int nCoverDRM = 0;
        return nCoverDRM;
    }

    public bool bIsRailroad { get { return m_bIsRailroad; } }

    /// <summary>
    /// Can only set the flag; no method here clears it. bHasRailroad is separate and reads the
    /// ground tile's type instead.
    /// </summary>
    public void SetRailRoad() {
        m_bIsRailroad = true;
    }

    /// <summary>
    /// Same set as bWoodsOrBuildingForPositionHex below, plus Trench.
    /// </summary>
    public bool bWoodsOrBuildingOrTrenchOrScrub {
        get {
            return terrainType == Types.TerrainType.Woods
                || terrainType == Types.TerrainType.Birchs
                || terrainType == Types.TerrainType.Scrub
                || terrainType == Types.TerrainType.WooddenBuilding
                || terrainType == Types.TerrainType.StoneBuilding
                || terrainType == Types.TerrainType.Bunker
                || terrainType == Types.TerrainType.Trench;
        }
    }
    public bool bWoodsOrBuildingForPositionHex {
        //für das Anzeigen der Infantrie, Trench nicht, der Bunker selbst ist ein eigenes Hex, für dieses muss das Trenchspacing gemacht werden
        get {
            return terrainType == Types.TerrainType.Woods
                || terrainType == Types.TerrainType.Birchs
                || terrainType == Types.TerrainType.WooddenBuilding
                || terrainType == Types.TerrainType.Scrub
                || terrainType == Types.TerrainType.StoneBuilding
                || terrainType == Types.TerrainType.Bunker; 
        }
    }
    public bool bWoodenBuilding { get { return terrainType == Types.TerrainType.WooddenBuilding; } }
    public bool bStoneBuilding { get { return terrainType == Types.TerrainType.StoneBuilding; } }
    public bool bBunker { get { return terrainType == Types.TerrainType.Bunker; } }

    public int S { get { return m_s; } }
    public int Z { get { return m_z; } }
    public int StoryLevel { get { return m_StoryLevel; } }
    public bool bIsGroundLevel { get { return m_StoryLevel == 0; } }
    public int UnitLevel { get { return m_UnitLevel; } }
    /// <summary>
    /// The setter writes the field directly, with none of the clean-up that VehicleLeaveMelee does.
    /// </summary>
    public bool bIsMelee { get { return m_bIsMelee; } set { m_bIsMelee = value; } }
    /// <summary>
    /// Can only turn melee on, when both counter lists are non-empty; it never clears the flag.
    /// </summary>
    public void CheckMelee() {
        if (aAxisCounter.Count > 0 && aAlliedCounter.Count > 0) {
            m_bIsMelee = true;
        }
    }

    /// <summary>
    /// Acts only if the hex is in melee and c is a vehicle, and only when at least one side has no
    /// friendly infantry left. It clears melee on c and on the hex, and when a
    /// CloseCombatPossibleHex marker exists it hides and destroys it. It then frees every infantry
    /// counter from melee, refreshes its status and fire ability, and consolidates fire for the
    /// infantry's side through c.world.THETable. If there is no marker, it only logs an error, and
    /// the hex flag is already false by then.
    /// </summary>
    public void VehicleLeaveMelee(Counter c) {
        if (m_bIsMelee && c.bIsVehicle) {
            if (!bHasFriendlyInfantry(Types.Fraction.Axis) || !bHasFriendlyInfantry(Types.Fraction.Allied)) {
                c.bIsInMelee = false;
                m_bIsMelee = false;
                if (CloseCombatPossibleHex != null) {
                    CloseCombatPossibleHex.Hide();
                    UnityEngine.Object.Destroy(CloseCombatPossibleHex);
                    m_bIsMelee = false;
                    List< Counter> l=aGetAllCounter();
                    Types.Fraction fraction = Types.Fraction.Undefined;

                    // fraction is overwritten for each infantry counter, so the last one in
                    // aGetAllCounter order decides which side's fire is consolidated.
                    foreach (Counter cc in l) {
                        if (cc.bIsInfantry) {
                            fraction = cc.Fraction;
                            cc.bIsInMelee = false;
                            Debug.Log("VehicleLeaveMelee " + cc.sName);
                            cc.SetStatus("VehicleLeaveMelee");
                            AdjustCanFire(cc);
                        }
                    }
                    // When the hex holds no infantry at all, fraction stays Undefined and
                    // ConsolidateFire is skipped.
                    if (fraction != Types.Fraction.Undefined) {
                        if (c != null) {
                            ConsolidateFire(fraction, c.world.THETable);
                        }
                    }
                }
                else {
                    Debug.LogError("No CloseCombatPossibleHex " + sName);
                }
            }
        }
    }


    public int nBlockingLOSLevel { get { return m_nBlockingLOSLevel; } }

    /// <summary>
    /// Dot-separated s, z and story level, for example s 12, z 7, level 0 gives "12.7.0".
    /// </summary>
    public string sName { get         {            return m_s.ToString() + "." + m_z.ToString() + "." + m_StoryLevel.ToString();        }    }
    /// <summary>
    /// Packs the coordinates: s 12, z 7, level 0 gives 120000 + 70 + 0 = 120070. The number stays
    /// distinct only while the story level is 0 to 9 and z * 10 + level is below 10000. For
    /// example, (0, 1, 0) and (0, 0, 10) both give 10. The null hex (-1, -1, -1) gives -10011.
    /// </summary>
    public int nName { get {            return m_s * 10000 + m_z * 10 + m_StoryLevel;        }    }


    /// <summary>
    /// The border check runs first and gives any hex at s = -1, z = -1 terrainType Blocked and the
    /// border flag, whatever its story level.
    /// </summary>
    public Hex(int s, int z, HexField _hexField, int _Storylevel, int _UnitLevel) {
        if (s == -1 && z == -1) {
            terrainType = Types.TerrainType.Blocked;
            m_bIsBorder = true;
        }
        m_hexField = _hexField;
        m_StoryLevel = _Storylevel;
        m_UnitLevel = _UnitLevel;

        m_s = s;
        m_z = z;

        // Builds the six direction entries, numbered 0 to 5.
        for (int n = 0; n < 6; n++)
            m_aDirectionPercent.Add(new Types.DirectionPercent(n));
    }

    /// <summary>
    /// Logs the six side types one per line, in the order NO, O, SO, SW, W, NW, after the title and
    /// sName.
    /// </summary>
    public void DebugHexSide(string sTitel) {
        string s = "";
        s += "NO " + NOhexSide.ToString() + System.Environment.NewLine;
        s += "O  " + OhexSide.ToString() + System.Environment.NewLine;
        s += "SO " + SOhexSide.ToString() + System.Environment.NewLine;
        s += "SW " + SWhexSide.ToString() + System.Environment.NewLine;
        s += "W  " + WhexSide.ToString() + System.Environment.NewLine;
        s += "NW " + NWhexSide.ToString() + System.Environment.NewLine;
        Debug.Log(sTitel + " " + sName + System.Environment.NewLine + s);
    }

    public bool bIsWire { get { return m_bIsWire; } }
    /// <summary>
    /// Gives false when there is no ground tile, and looks only at the first tile, not Hex_Tile_2.
    /// </summary>
    public bool bHasRailroad {
        get {
            if (Hex_Tile == null) return false;
            if (Hex_Tile.Hex_Tile_Type == Types.Hex_Tile_Type.Railroad)
                return true;
            else
                return false;
        }
    }
    /// <summary>
    /// True if any of the six sides is Road; bHasPath and bHasStream below use the same pattern.
    /// </summary>
    public bool bHasRoad { get { return NOhexSide == Types.HexSideType.Road
                || OhexSide == Types.HexSideType.Road
                || SOhexSide == Types.HexSideType.Road
                || SWhexSide == Types.HexSideType.Road
                || WhexSide == Types.HexSideType.Road
                || NWhexSide == Types.HexSideType.Road; } }

    public bool bHasPath { get { return NOhexSide == Types.HexSideType.Path
                || OhexSide == Types.HexSideType.Path
                || SOhexSide == Types.HexSideType.Path
                || SWhexSide == Types.HexSideType.Path
                || WhexSide == Types.HexSideType.Path
                || NWhexSide == Types.HexSideType.Path; } }

    public bool bHasStream { get { return NOhexSide == Types.HexSideType.Stream
                || OhexSide == Types.HexSideType.Stream
                || SOhexSide == Types.HexSideType.Stream
                || SWhexSide == Types.HexSideType.Stream
                || WhexSide == Types.HexSideType.Stream
                || NWhexSide == Types.HexSideType.Stream; } }

    /// <summary>
    /// Equals bWall || bBocage || bHedge, written out over all six sides.
    /// </summary>
    public bool bWallHedgeBocage { get { return NOhexSide == Types.HexSideType.Wall
                    || OhexSide == Types.HexSideType.Wall
                    || SOhexSide == Types.HexSideType.Wall
                    || SWhexSide == Types.HexSideType.Wall
                    || WhexSide == Types.HexSideType.Wall
                    || NWhexSide == Types.HexSideType.Wall

                    || NOhexSide == Types.HexSideType.Bocage
                    || OhexSide == Types.HexSideType.Bocage
                    || SOhexSide == Types.HexSideType.Bocage
                    || SWhexSide == Types.HexSideType.Bocage
                    || WhexSide == Types.HexSideType.Bocage
                    || NWhexSide == Types.HexSideType.Bocage

                    || NOhexSide == Types.HexSideType.Hedge
                    || OhexSide == Types.HexSideType.Hedge
                    || SOhexSide == Types.HexSideType.Hedge
                    || SWhexSide == Types.HexSideType.Hedge
                    || WhexSide == Types.HexSideType.Hedge
                    || NWhexSide == Types.HexSideType.Hedge;                    } }

    public bool bWall { get { return NOhexSide == Types.HexSideType.Wall
                    || OhexSide == Types.HexSideType.Wall
                    || SOhexSide == Types.HexSideType.Wall
                    || SWhexSide == Types.HexSideType.Wall
                    || WhexSide == Types.HexSideType.Wall
                    || NWhexSide == Types.HexSideType.Wall;                    } }

    public bool bCliff { get { return NOhexSide == Types.HexSideType.Cliff
                    || OhexSide == Types.HexSideType.Cliff
                    || SOhexSide == Types.HexSideType.Cliff
                    || SWhexSide == Types.HexSideType.Cliff
                    || WhexSide == Types.HexSideType.Cliff
                    || NWhexSide == Types.HexSideType.Cliff;                    } }
    
    public bool bBocage { get { return NOhexSide == Types.HexSideType.Bocage
                    || OhexSide == Types.HexSideType.Bocage
                    || SOhexSide == Types.HexSideType.Bocage
                    || SWhexSide == Types.HexSideType.Bocage
                    || WhexSide == Types.HexSideType.Bocage
                    || NWhexSide == Types.HexSideType.Bocage;                    } }

    public bool bHedge { get { return NOhexSide == Types.HexSideType.Hedge
                    || OhexSide == Types.HexSideType.Hedge
                    || SOhexSide == Types.HexSideType.Hedge
                    || SWhexSide == Types.HexSideType.Hedge
                    || WhexSide == Types.HexSideType.Hedge
                    || NWhexSide == Types.HexSideType.Hedge; } }

    /// <summary>
    /// Gives false when no building is set, otherwise the building's stair flag; bIsHall works the
    /// same way.
    /// </summary>
    public bool bHasStairs { get {
            if (m_Building != null && m_Building.bStairs) return true;
            return false;
        } }
    public bool bIsHall { get {
            if (m_Building != null && m_Building.bHall) return true;
            return false;
        } }

    /// <summary>
    /// Builds a six-character code in the order NW, NO, O, SO, SW, W, with R for Road, P for Path,
    /// S for Stream and 0 for anything else. For example, a road entering at NO and leaving at SW
    /// gives "0R00R0". The order starts at NW, unlike DebugHexSide, which starts at NO.
    /// </summary>
    public string getRoadString() {


        string sValue = "";

        if (NWhexSide == Types.HexSideType.Road) sValue += "R";
        else if (NWhexSide == Types.HexSideType.Path) sValue += "P";
        else if (NWhexSide == Types.HexSideType.Stream) sValue += "S";
        else sValue += "0";

        if (NOhexSide == Types.HexSideType.Road) sValue += "R";
        else if (NOhexSide == Types.HexSideType.Path) sValue += "P";
        else if (NOhexSide == Types.HexSideType.Stream) sValue += "S";
        else sValue += "0";

        if (OhexSide == Types.HexSideType.Road) sValue += "R";
        else if (OhexSide == Types.HexSideType.Path) sValue += "P";
        else if (OhexSide == Types.HexSideType.Stream) sValue += "S";
        else sValue += "0";

        if (SOhexSide == Types.HexSideType.Road) sValue += "R";
        else if (SOhexSide == Types.HexSideType.Path) sValue += "P";
        else if (SOhexSide == Types.HexSideType.Stream) sValue += "S";
        else sValue += "0";

        if (SWhexSide == Types.HexSideType.Road) sValue += "R";
        else if (SWhexSide == Types.HexSideType.Path) sValue += "P";
        else if (SWhexSide == Types.HexSideType.Stream) sValue += "S";
        else sValue += "0";

        if (WhexSide == Types.HexSideType.Road) sValue += "R";
        else if (WhexSide == Types.HexSideType.Path) sValue += "P";
        else if (WhexSide == Types.HexSideType.Stream) sValue += "S";
        else sValue += "0";

        return sValue;
    }
}
