/*
 * Ties one placed structure made of child Building components to the hex map and classifies it by
 * BuildingID, a number parsed from the start of the GameObject name. SetBuildings registers the
 * root with the MapLoader and gives it an ID. It then collects the child buildings and stamps
 * their ground hexes with terrain, elevation and a back-reference before building upper levels.
 * After that it records each building's LevelHex in aBuildingHex and resolves neighbours;
 * RemoveBuilding reverses the ground-hex stamping. FindOtherFactory uses aBuildingHex to gather
 * adjacent factories of one group, and Hide/Show, ShowPlacable and GetRuin change the children's
 * visuals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;


public class BuildingRoot : MonoBehaviour
{
    /// <summary>
    /// Copied onto every ground hex in SetBuildings.
    /// </summary>
    public Types.TerrainType terrainType = Types.TerrainType.undefined;
    [HideInInspector]
    public int BuildingID;
    [HideInInspector]
    public int nBuidlingDirection;
    public Types.BuildingElevationType BuildingElevation = Types.BuildingElevationType.Undefined;
    [HideInInspector]
    public List<Building> aBuildings = new List<Building>();
    /// <summary>
    /// Filled in SetBuildings with the LevelHex of each building that has one; FindOtherFactory,
    /// AddBuildingHex, RotatePosGrids and DebugBuildingRoot read it.
    /// </summary>
    List<Hex> aBuildingHex = new List<Hex>();
    /// <summary>
    /// Set in SetBuildings to the count of aBuildingRoots right after this root is added, so the
    /// third root registered gets 3.
    /// </summary>
    int m_nID = 0;
    Hex m_PlacementHex;
    /// <summary>
    /// Set by Hide; Show only calls Building.Show when this is true.
    /// </summary>
    bool bIsHidden;
    /// <summary>
    /// Starts true, so a first ShowPlacable(true) changes nothing and only a switch to false
    /// triggers recolouring.
    /// </summary>
    bool m_bPlaceAble = true;
    public void TestBuildingRoot()
    {
        foreach (Building b in aBuildings)
        {
            b.TestBuilding();
        }
    }
    /// <summary>
    /// Category checks compare BuildingID with fixed lists, and one ID can fall into several: 61 is
    /// a rail car, a non-walkable rail car and a coal car, and 123 is both a factory and a tramway.
    /// </summary>
    public bool bIsBunker { get { return BuildingID == 78 || BuildingID == 79 || BuildingID == 80 || BuildingID == 141 || BuildingID == 142 || BuildingID == 143 || BuildingID == 144; } }
    public bool bIsRailCar { get { return BuildingID == 59 || BuildingID == 60 || BuildingID == 61 || BuildingID == 62 || BuildingID == 70 || BuildingID == 71 || BuildingID == 72 || BuildingID == 73 || BuildingID == 74 || BuildingID == 75 || BuildingID == 76 || BuildingID == 118 || BuildingID == 139 || BuildingID == 140; } }
    public bool bNotWalkableRailCar { get { return BuildingID == 61 || BuildingID == 62 || BuildingID == 70 || BuildingID == 71 || BuildingID == 76 || BuildingID == 81; } }
    public bool bIsOilTank { get { return BuildingID == 64; } }
    public bool bIsLocomotive { get { return BuildingID == 81; } }
    public bool bIsOilCar { get { return BuildingID == 70 || BuildingID == 71 || BuildingID == 76; } }
    public bool bIsCoalCar { get { return BuildingID == 61 || BuildingID == 62; } }
    public bool bIsGreenCar { get { return BuildingID == 59 || BuildingID == 60; } }
    public bool bIsBrownCar { get { return BuildingID == 72 || BuildingID == 73 || BuildingID == 74 || BuildingID == 75; } }
    public bool bIsTramway { get { return BuildingID == 123 || BuildingID == 118 || BuildingID == 139 || BuildingID == 140; } }
    public bool bIsGoodsPile { get { return BuildingID == 119; } }
    public bool bIsOilBarrels { get { return BuildingID == 117; } }
    public bool bIsPipeLine { get { return BuildingID == 65; } }
    public bool bIsFactory { get { return BuildingID == 48 || BuildingID == 67 || BuildingID == 68 || BuildingID == 69 || BuildingID == 82 || BuildingID == 83 || BuildingID == 84 || BuildingID == 120 || BuildingID == 121 || BuildingID == 122 || BuildingID == 123 || BuildingID == 124 || BuildingID == 125 || BuildingID == 126 || BuildingID == 127 || BuildingID == 128 || BuildingID == 132 || BuildingID == 129 || BuildingID == 130 || BuildingID == 131; } }
    /// <summary>
    /// True only when this root and the building on h are both factories whose IDs sit in the same
    /// group below. For example, 67 with 69 gives true and 67 with 82 gives false. A null hex, a
    /// non-building hex or a non-factory gives false.
    /// </summary>
    public bool bIsSameFactoryType(Hex h)
    {
        if (!bIsFactory || h == null || !h.bIsBuilding || !h.Building.bIsFactory)
        {
            return false;
        }

        int typeOfH = h.Building.BuildingRootBuildingID;

        //isolierte Metallfabrik    nicht erweiterbar
        if (BuildingID == 48 || typeOfH == 48)
        {
            // ID 48 is in bIsFactory but belongs to no group, so it never matches, not even
            // another 48.
            return false;
        }

        //Textilfabrik 1   erweiterbar
        if (BuildingID == 67 || BuildingID == 68 || BuildingID == 69)
        {
            if (typeOfH == 67 || typeOfH == 68 || typeOfH == 69 )
            {
                return true;
            }
        }

        //Textilfabrik 2   erweiterbar
        if (BuildingID == 82 || BuildingID == 83 || BuildingID == 84)
        {
            if (typeOfH == 82 || typeOfH == 83 || typeOfH == 84)
            {
                return true;
            }
        }

        //Metallfabrik 1    erweiterbar
        if (BuildingID == 120 || BuildingID == 121 || BuildingID == 122 || BuildingID == 123 || BuildingID == 124)
        {
            if (typeOfH == 120 || typeOfH == 121 || typeOfH == 122 || typeOfH == 123 || typeOfH == 124)
            {
                return true;
            }
        }

        //Metallfabrik 2    erweiterbar
        if (BuildingID == 125 || BuildingID == 126 || BuildingID == 127 || BuildingID == 128 || BuildingID == 132)
        {
            if (typeOfH == 125 || typeOfH == 126 || typeOfH == 127 || typeOfH == 128 || typeOfH == 132)
            {
                return true;
            }
        }

        //Holzfabrik    erweiterbar
        if (BuildingID == 129 || BuildingID == 130 || BuildingID == 131)
        {
            if (typeOfH == 129 || typeOfH == 130 || typeOfH == 131)
            {
                return true;
            }
        }

        // Both are factories, but their IDs are in different groups.
        return false;

    }
    /// <summary>
    /// False for oil tanks, pipelines, rail cars, tramways, goods piles, oil barrels and
    /// locomotives; ShowPlacable skips recolouring for these.
    /// </summary>
    public bool bIsRealBuilding { get { return !bIsOilTank && !bIsPipeLine && !bIsRailCar && !bIsTramway && !bIsGoodsPile && !bIsOilBarrels && !bIsLocomotive; } }
    public int ID { get { return m_nID; } }
    public Hex PlacementHex { get { return m_PlacementHex; } }
    // Start is called before the first frame update
    void Start()
    {
        // If parsing yields 0, the name is logged so the unparsable prefab can be found.
        BuildingID = myFunctions.Functions.ParseLeadingNumber(this.name);
        if (BuildingID == 0) Debug.Log(this.name);
    }
    /// <summary>
    /// Depth-first flood fill over hex adjacency; when it finishes, the list holds every root
    /// reachable through chains of adjacent same-group factory hexes. Each root is added before its
    /// neighbours are visited, and the Contains check returns early on a repeat visit, so loops of
    /// mutually adjacent factories end.
    /// </summary>
    public void FindOtherFactory(List<BuildingRoot> aBuildingRoots)
    {
        if (aBuildingRoots.Contains(this)) return;
        aBuildingRoots.Add(this);
        foreach (Hex hGround in this.aBuildingHex)
        {
            foreach(Hex h in hGround.getAdjacentHex())
            {
                // Neighbours whose building carries the same ID as this hex's building are
                // skipped, so a root does not link to itself.
                if(h.bIsBuilding && h.Building.ID != hGround.Building.ID) {
                    if(h.Building.bIsSameFactoryType(hGround))
                    {
                        h.Building.buildingRoot.FindOtherFactory(aBuildingRoots);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Appends this root's hexes to the shared list without duplicates; a hex already present, for
    /// example one already added from another root, is logged as a warning instead.
    /// </summary>
    public void AddBuildingHex(List<Hex> aTemp)
    {
        foreach (Hex h in this.aBuildingHex)
        {
            if (!aTemp.Contains(h))
            {
                aTemp.Add(h);
            }
            else {
                Debug.LogWarning(h.sName + " in List ");
            }
        }
    }
    /// <summary>
    /// Same parsing as Start, but callable at any time, for example before Start has run or after
    /// the object was renamed.
    /// </summary>
    public void ParseBuildingID()
    {
        BuildingID = myFunctions.Functions.ParseLeadingNumber(this.name);
    }
    /// <summary>
    /// The whole loop is inside the try, so an exception on one hex stops rotation of the rest; it
    /// is caught and logged with the elevation.
    /// </summary>
    public void RotatePosGrids(MapLoader mapLoader)
    {
        try
        {
            foreach (Hex hGround in this.aBuildingHex)
            {
                hGround.PosGrid.transform.rotation = mapLoader.DirectionToRotation(nBuidlingDirection);
            }
        }
        catch { Debug.Log("RotatePosGrids Error " + BuildingElevation.ToString()); }
    }
    /// <summary>
    /// Serialises as S;Z;BuildingID;direction, so placement at S=3, Z=7 with ID 48 and direction 2
    /// gives "3;7;48;2", with no trailing separator.
    /// </summary>
    public string sGetBuildingRootValues()
    {
        if(m_PlacementHex == null)
        {
            Debug.LogError("m_PlacementHex = null");
        }
        return string.Format("{0};{1};",m_PlacementHex.S, m_PlacementHex.Z) + BuildingID.ToString() + ";" + nBuidlingDirection.ToString();
    }
    /// <summary>
    /// Moves each ground hex by (m_Shift_s, m_Shift_z) and checks the target in the hex field.
    /// Returns the placement hex when any target is missing, a border or Blocked, and null when
    /// every target is usable. A non-null result therefore marks this root as one that cannot be
    /// moved by that shift.
    /// </summary>
    public Hex getHex_Exlude_From_Shift(MapLoader mapLoader, int m_Shift_s, int m_Shift_z)
    {
        int s_Shift = 0;
        int z_Shift = 0;
        List<Hex> aTestHexs = new List<Hex>();
        foreach(Building b in aBuildings)
        {
            if(b.BuildingLevel == Types.BuildingLevelType.GroundFloor)
            {
                Hex h = b.GetGroundHex(mapLoader);
                aTestHexs.Add(h);
            }
        }
        if (BuildingID == 8) Debug.Log("==");
        foreach (Hex hTest in aTestHexs)
        {
            s_Shift = hTest.S + m_Shift_s;
            z_Shift = hTest.Z + m_Shift_z;
            Hex h_Neighbour = mapLoader.HexField.getHex(s_Shift, z_Shift);
            if (BuildingID == 8 && h_Neighbour != null) Debug.Log(hTest.sName + " to " + h_Neighbour.sName);
            if (h_Neighbour == null || h_Neighbour.bIsBorder || h_Neighbour.terrainType == Types.TerrainType.Blocked)
            {
                return this.m_PlacementHex;
            }
        }
        return null;
    }
    /// <summary>
    /// Order matters here. The root is added to the map list before its ID is read from the count,
    /// and the buildings are collected before SetID. Ground hexes get terrain and the root
    /// reference before createUpperLevels. LevelHex is read only after SetBuildingToHex, and
    /// neighbour and row-house lookups run only once every building of this root is attached.
    /// Returns the ground hexes.
    /// </summary>
    public List<Hex> SetBuildings(Hex _h, int _nBuidlingDirection, MapLoader mapLoader)
    {
        nBuidlingDirection = _nBuidlingDirection;
        m_PlacementHex = _h;
        if (m_PlacementHex == null) Debug.LogError("m_PlacementHex = null");
        mapLoader.aBuildingRoots.Add(this);
        m_nID = mapLoader.aBuildingRoots.Count;
        GetBuildings();
        List<Hex> aHexes = new List<Hex>();
        foreach (Building b in aBuildings)
        {
            b.SetID(m_nID, BuildingID);
            if (b.BuildingLevel == Types.BuildingLevelType.GroundFloor)
            {
                Hex hGround = b.GetGroundHex(mapLoader);
                // The ground hex takes its elevation from the building standing on it.
                hGround.BuildingElevation = b.BuildingElevation;
                aHexes.Add(hGround);
            }
        }
        foreach (Hex h in aHexes)
        {
            h.terrainType = this.terrainType;
            h.m_BuildingRoot = this;
            h.createUpperLevels(mapLoader.bIsMapEdit);
        }
        foreach (Building b in aBuildings)
        {
            b.SetBuildingToHex(mapLoader, this);
            // Each building is also registered in the map-wide list, which RemoveBuilding removes
            // it from again.
            mapLoader.aBuildings.Add(b);
        }
        foreach (Building b in aBuildings)
        {
            if(b.LevelHex != null)
            {
                // Buildings without a LevelHex add nothing here, so aBuildingHex can be shorter
                // than aBuildings; DebugBuildingRoot logs when it ends up empty.
                this.aBuildingHex.Add(b.LevelHex);
            }
        }
        foreach (Hex h in aHexes)
        {
            h.getNeighboursForUpperLevels();
        }
        foreach (Hex h in aHexes)
        {
            h.getRowHouseHexsides();
        }
        // Only logs inconsistencies; it does not change state.
        DebugBuildingRoot(mapLoader);
        return aHexes;
    }
    /// <summary>
    /// Undoes SetBuildings on the map: ground hexes go back to Clear terrain with Undefined
    /// elevation and no root. Buildings and the root leave the MapLoader lists. Upper levels are
    /// rebuilt on each freed hex after all of them are cleared. It uses the stored GroundHex rather
    /// than looking the hex up again.
    /// </summary>
    public void RemoveBuilding(MapLoader mapLoader )
    {
        mapLoader.aBuildingRoots.Remove(this);
        List<Hex> aHexes = new List<Hex>();
        foreach (Building b in aBuildings)
        {
            if (b.BuildingLevel == Types.BuildingLevelType.GroundFloor)
            {
                aHexes.Add(b.GroundHex);
                b.GroundHex.terrainType = Types.TerrainType.Clear;
                b.GroundHex.BuildingElevation = Types.BuildingElevationType.Undefined;
                b.GroundHex.m_BuildingRoot = null;
            }
            mapLoader.aBuildings.Remove(b);
        }
        foreach (Hex h in aHexes)
        {
            h.createUpperLevels(mapLoader.bIsMapEdit);
        }
    }
    /// <summary>
    /// Logs child buildings whose ID differs from this root's ID, and an empty aBuildingHex. For
    /// each hex it also logs an Undefined elevation, a missing Building and absence from the hex
    /// field's full list.
    /// </summary>
    public void DebugBuildingRoot(MapLoader mapLoader)
    {
        List<Hex> aAllHexs = mapLoader.HexField.getAllHex(true);
        Building[] aTempBuildings = this.GetComponentsInChildren<Building>();
        foreach (Building b in aTempBuildings)
        {
            if (b.ID != this.ID)
            {
                b.DebugBuilding("wrong ID");
            }
        }
        if (aBuildingHex.Count == 0) Debug.Log("aBuildingHex.Count==0");

        foreach (Hex h in aBuildingHex)
        {
            if (h.Building.BuildingLevel == Types.BuildingLevelType.GroundFloor)
            {
                string s = h.terrainType.ToString() + " " + h.sName + " ";
                if (h.hUp != null)
                {
                    s += h.hUp.sName + " ";
                }
            }
            if (h.BuildingElevation == Types.BuildingElevationType.Undefined)
            {
                Debug.Log("Undefined "+ h.sName + " Building "+ h.Building.name);
            }
            if(h.Building != null)
            {
                if(h.Building.BuildingLevel == Types.BuildingLevelType.FirstLevel)
                {
                }
            }
            else
            {
                Debug.Log("Hex " + h.sName + " no Building ");
            }
            if (!aAllHexs.Contains(h))
            {
                Debug.Log("Not in Hexfield");
            }
        }

    }
    /// <summary>
    /// Finds the hexes under the current ground-floor buildings without stamping them; only
    /// aBuildings is refreshed.
    /// </summary>
    public List<Hex> getPlacementHex(MapLoader mapLoader)
    {
        GetBuildings();
        List<Hex> aHexes = new List<Hex>();
        foreach(Building  b in aBuildings)
        {
            if(b.BuildingLevel == Types.BuildingLevelType.GroundFloor)
            {
                aHexes.Add(b.GetGroundHex(mapLoader));
            }
        }
        return aHexes;
    }
    /// <summary>
    /// Acts only when the requested state differs from the stored one, so repeated calls with the
    /// same value do nothing. For roots that are not real buildings, the flag still changes but the
    /// materials are left as they are.
    /// </summary>
    public void ShowPlacable(bool bPlaceAble, Material MaterialPlacable, Material Material_Not_Placable)
    {
        if (m_bPlaceAble != bPlaceAble)
        {
            m_bPlaceAble = bPlaceAble;
            GetBuildings();
            if (this.bIsRealBuilding)
            {
                foreach (Building b in aBuildings)
                {
                    b.ShowPlacable(bPlaceAble, MaterialPlacable, Material_Not_Placable);
                }
            }
        }
    }
    /// <summary>
    /// Collects all Building components in children, nested ones included, and calls init(this) on
    /// each before storing it; it logs an error when none exist.
    /// </summary>
    void GetBuildings()
    {
        aBuildings.Clear();
        if (aBuildings.Count == 0)
        {
            Building[] aTemp = this.GetComponentsInChildren<Building>();
            foreach (Building b in aTemp)
            {
                b.init(this);
                aBuildings.Add(b);
            }
        }
        if (aBuildings.Count == 0)
        {
            Debug.LogError("No Buildings");
        }
    }
    /// <summary>
    /// Disables every MeshCollider under this root, nested ones included.
    /// </summary>
    public void SetCollidersOff()
    {
        MeshCollider[] aMeshColliders = GetComponentsInChildren<MeshCollider>();
        foreach(var col in aMeshColliders)
        {
            col.enabled = false;
        }
    }
    /// <summary>
    /// The ruin is a second child renderer with the same name as the building's own renderer. It is
    /// disabled and returned, and null is returned when there is none. The missing-ruin log is
    /// suppressed for bunkers and IDs 81 and 145.
    /// </summary>
    public MeshRenderer GetRuin(Building b)
    {
        MeshRenderer[] aMeshRenderer = GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer meshRenderer in aMeshRenderer)
        {
            if(meshRenderer.name == b.MeshRenderer.name)
            {
                if (meshRenderer != b.MeshRenderer)
                {
                    meshRenderer.enabled = false;
                    return meshRenderer;
                }
            }
        }
        if (!bIsBunker && BuildingID != 81 && BuildingID != 145) Debug.Log("No Ruin found in BuildingID " + b.name);
        return null;
    }
    
    /// <summary>
    /// aBuildings is filled on demand in case SetBuildings or GetBuildings has not run yet.
    /// </summary>
    public void Hide()
    {
        if (aBuildings.Count == 0) GetBuildings();
        foreach (Building b in aBuildings)
        {
            b.Hide();
        }
        bIsHidden = true;
    }
    /// <summary>
    /// The flag is cleared even when nothing was hidden, so a second Show does no work.
    /// </summary>
    public void Show()
    {
        if (aBuildings.Count == 0) GetBuildings();
        if (bIsHidden)
        {
            foreach (Building b in aBuildings)
            {
                b.Show();
            }
        }
        bIsHidden = false;
    }

}
