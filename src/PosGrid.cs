/*
 * Manages a hex's soldier spots and the mini-flag sprites for unpossessed small weapons. Init
 * classifies the hex by building ID, elevation and terrain, passes those flags to every Pos.Init
 * and counts the open spots. CheckNavMesh relies on those same flags to pick each spot's navmesh
 * snap, and TestNavMesh then closes spots that still lack navmesh. Soldiers are placed by random
 * or rally selection, which marks a Pos taken and returns a world point. UnSetSoldier frees a spot
 * by the index the soldier carries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
public class PosGrid : MonoBehaviour {

    /// <summary>
    /// Controls whether failing grids force gizmos on and whether debug messages are logged.
    /// </summary>
    private bool bDebugPosGrid;

    /// <summary>
    /// Renderer i shows the i-th unpossessed weapon of the hex; weapons beyond the renderer count
    /// get no flag.
    /// </summary>
    public List<SpriteRenderer> aMiniFlags = new List<SpriteRenderer>();

    /// <summary>
    /// The list index equals the position number that Init gives each Pos, which is what
    /// UnSetSoldier indexes by.
    /// </summary>
    public List<Pos> aPositions = new List<Pos>();
    /// <summary>
    /// Rally placement reads rows 1, 2, 3 and 5, so the list must hold at least six rows.
    /// </summary>
    public List<PosRow> aPosRows = new List<PosRow>();

    public Transform Flag;

    [Header("Mini Flags")]
    public Sprite Sprite_LMG;
    public Sprite Sprite_MMG;
    public Sprite Sprite_HMG;
    public Sprite Sprite_MTR;
    public Sprite Sprite_DC;
    public Sprite Sprite_FT;
    public Sprite Sprite_BAZ;
    public Sprite Sprite_PSK;
    public Sprite Sprite_PF;
    public Sprite Sprite_ATR;
    public Sprite Sprite_Radio;
    public Sprite Sprite_MMG_Dismantled;
    public Sprite Sprite_HMG_Dismantled;

    FlagSymbols flagSymbols;

    public bool bHiddenByCamera = false;

    bool bIsBuilding;

    private bool bIsBridge;
    private bool bIsHill;
    private bool bIsZero;
    private bool bIsDepression;
    private bool bIsTrainCar = false;
    private bool bIsMarshShallowWater;
    private bool bIsTrench;
    private bool bIsBunker;
    private bool bIsLogPileOrWatchTower;
    Hex m_Hex;
    LayerMask m_layerMaskVehicles;
    LayerMask m_BuildinglayerMask;

    /// <summary>
    /// Hides only the first N renderers, where N is the weapon count capped by the renderer count;
    /// the rest are already disabled by Refresh_SW_MiniFlags. The flag makes repeated calls do
    /// nothing.
    /// </summary>
    public void CameraHide()
    {
        if (this.bHiddenByCamera)
            return;

        bHiddenByCamera = true;
        int count = 0;
        foreach (pSmallWeapon sw in m_Hex.aUnpossessedSmallWeapons)
        {
            if (count < aMiniFlags.Count)
            {
                aMiniFlags[count].enabled = false;
            }
            count++;
        }
    }

    /// <summary>
    /// Re-enables the same first N renderers without reassigning sprites, so it relies on the
    /// weapon list matching the last refresh.
    /// </summary>
    public void CameraShow()
    {
        if (!bHiddenByCamera)
            return;

        bHiddenByCamera = false;
        int count = 0;
        foreach (pSmallWeapon sw in m_Hex.aUnpossessedSmallWeapons)
        {
            if (count < aMiniFlags.Count)
            {
                aMiniFlags[count].enabled = true;
            }
            count++;
        }
    }

    /// <summary>
    /// Every renderer is disabled first so that flags for removed weapons disappear. countFlags
    /// counts every weapon, not just those shown; for example, five weapons with four renderers
    /// gives 5.
    /// </summary>
    public void Refresh_SW_MiniFlags()
    {
        int countFlags = 0;
        foreach (SpriteRenderer flag in aMiniFlags)
        {
            flag.enabled = false;
        }
        foreach (pSmallWeapon sw in m_Hex.aUnpossessedSmallWeapons)
        {
            if (countFlags < aMiniFlags.Count)
            {
                aMiniFlags[countFlags].sprite = GetOneMiniMapSprite(sw);
                aMiniFlags[countFlags].enabled = true;
            }
            countFlags++;
        }

        // Keeps FlagSymbols' list holding this grid exactly once while the hex has any unpossessed
        // weapon, and not at all when it has none.
        if (flagSymbols != null)
        {
            bool bAlreadyIn = flagSymbols.aPosGridWith_SW.Contains(this);
            if (countFlags > 0 && !bAlreadyIn)
            {
                flagSymbols.aPosGridWith_SW.Add(this);
            }
            else if (countFlags == 0 && bAlreadyIn)
            {
                flagSymbols.aPosGridWith_SW.Remove(this);
            }
        }
    }

    private Sprite GetOneMiniMapSprite(pSmallWeapon sw)
    {
        // Dismantled German MG status is checked before the weapon type. Any type not listed
        // returns null, leaving that renderer enabled with no sprite.
        if (sw.bIsGermanDismantledMMG_HMG)
        {
            if (sw.bIsHMG)
                return Sprite_HMG_Dismantled;
            else
                return Sprite_MMG_Dismantled;
        }
        switch (sw.SmallWeaponType)
        {
            case Types.SmallWeaponType.HMG:
                return Sprite_HMG;
            case Types.SmallWeaponType.MMG:
                return Sprite_MMG;
            case Types.SmallWeaponType.LMG:
                return Sprite_LMG;
            case Types.SmallWeaponType.MTR:
                return Sprite_MTR;
            case Types.SmallWeaponType.DC:
                return Sprite_DC;
            case Types.SmallWeaponType.FT:
                return Sprite_FT;
            case Types.SmallWeaponType.Bazooka:
                return Sprite_BAZ;
            case Types.SmallWeaponType.PSK:
                return Sprite_PSK;
            case Types.SmallWeaponType.PF:
                return Sprite_PF;
            case Types.SmallWeaponType.ATR:
                return Sprite_ATR;
            case Types.SmallWeaponType.Radio:
                return Sprite_Radio;
            default:
                return null;
        }
    }

    public void SetFlagSymbols(FlagSymbols f)
    {
        this.flagSymbols = f;
    }

    /// <summary>
    /// Returns the number of spots still open after Pos.Init, before any navmesh checks.
    /// CheckNavMesh and TestNavMesh can later change that number.
    /// </summary>
    public int Init(Hex _h, LayerMask _layerMaskBuildings, LayerMask _layerMaskVehicles, LayerMask _GroundlayerMask, bool _bDebugPosGrid)
    {
        bDebugPosGrid = _bDebugPosGrid;
        m_Hex = _h;
        m_layerMaskVehicles = _layerMaskVehicles;
        m_BuildinglayerMask = _layerMaskBuildings;
        int nPos = 0;
        int nOpenPosCount = 0;
        int nBuildingID = 0;
        // nBuildingID stays 0 unless the hex is a building with a Building set.
        if (m_Hex.bIsBuilding && m_Hex.Building != null)
        {
            bIsBuilding = true;
            nBuildingID = m_Hex.Building.BuildingRootBuildingID;
            if (nBuildingID == 59 || nBuildingID == 60 || nBuildingID == 61 || nBuildingID == 62 || nBuildingID == 70 || nBuildingID == 71 || nBuildingID == 72 || nBuildingID == 73 || nBuildingID == 74 || nBuildingID == 75 || nBuildingID == 76 || nBuildingID == 118 || nBuildingID == 123 || nBuildingID == 139 || nBuildingID == 140 || nBuildingID == 119 || nBuildingID == 120 || nBuildingID == 121 || nBuildingID == 122 || nBuildingID == 124)
            {
                bIsTrainCar = true;
            }


            // IDs 145, 147 and 148 are treated as log pile or watch tower; such hexes skip the
            // building branch of Pos.Init.
            switch (nBuildingID)
            {
                case 145:
                case 147:
                case 148:
                    bIsLogPileOrWatchTower = true;
                    break;
            }
        }

        // Any elevation other than none or depression counts as hill.
        if (m_Hex.Elevation != Types.ElevationType.NoElevation && m_Hex.Elevation != Types.ElevationType.Depression)
        {
            bIsHill = true;
        }

        if (m_Hex.Elevation == Types.ElevationType.Depression)
        {
            bIsDepression = true;
        }

        if (m_Hex.terrainType == Types.TerrainType.Marsh || m_Hex.terrainType == Types.TerrainType.ShallowWater)
        {
            bIsMarshShallowWater = true;
        }

        // A flat hex counts as zero only when it is neither water nor a building.
        if (m_Hex.Elevation == Types.ElevationType.NoElevation && !bIsMarshShallowWater && !bIsBuilding)
        {
            bIsZero = true;
        }

        if(m_Hex.terrainType == Types.TerrainType.Bunker)
        {
            bIsBunker = true;
        }

        if (m_Hex.terrainType == Types.TerrainType.Bridge)
        {
            bIsBridge = true;
        }

        // Blocked clears most flags but leaves the marsh, train car and log pile flags. Pos.Init
        // reads h.bIsBuilding itself, so clearing bIsBuilding here changes only this grid's gizmo
        // choices.
        if (m_Hex.terrainType == Types.TerrainType.Blocked)
        {
            bIsHill = false;
            bIsBuilding = false;
            bIsDepression = false;
            bIsZero = false;
            bIsBridge = false;
            bIsTrench = false;
        }

        // A trench is handled as a depression, never as hill or flat ground.
        if (m_Hex.terrainType == Types.TerrainType.Trench)
        {
            bIsTrench = true;
            bIsHill = false;
            bIsZero = false;
            bIsDepression = true;
        }

        foreach (Pos pos in aPositions)
        {
            pos.Init(nPos, m_Hex, _layerMaskBuildings,
                bIsHill,
                bIsDepression,
                bIsMarshShallowWater,
                bIsTrainCar, 
                bIsLogPileOrWatchTower,
                bIsBridge,
                bIsTrench,
                _GroundlayerMask,
                nBuildingID);
            // Counted straight after Pos.Init, so spots that the navmesh checks later close or
            // reopen are not reflected.
            if (!pos.bClosed)
                nOpenPosCount++;
            nPos++;
        }

        // Bridge spots always show gizmos; building, water and trench spots show them only when
        // fewer than 28 spots are open.
        foreach (Pos pos in aPositions)
        {
            if (bIsBridge)
                pos.bIsShowGizmo = true;

            if (bIsBuilding && nOpenPosCount < 28)
                pos.bIsShowGizmo = true;

            if (bIsMarshShallowWater && nOpenPosCount < 28)
                pos.bIsShowGizmo = true;

            if (bIsTrench && nOpenPosCount < 28)
                pos.bIsShowGizmo = true;
        }

        Refresh_SW_MiniFlags();
        return nOpenPosCount;
    }

    /// <summary>
    /// Terrain hexes that are not train cars or trenches use the plain check. Buildings not already
    /// checked use the train car or plain check, and log pile, water and trench hexes then get
    /// their own pass. For example, a building on a hill takes the terrain branch, so the building
    /// branch is skipped. A marsh on a hill runs both the plain and the marsh check.
    /// </summary>
    public void CheckNavMesh()
    {
        if (m_Hex.terrainType == Types.TerrainType.Blocked)
            return;

        bool bTerrainChecked = false;

        if (!bIsTrainCar)
        {
            if (bIsDepression || bIsHill || bIsZero)
            {
                if (!bIsTrench)
                {
                    foreach (Pos pos in aPositions)
                    {

                        pos.CheckNavMesh();
                    }
                    bTerrainChecked = true;
                }
            }
        }

        if (!bTerrainChecked && bIsBuilding && !bIsLogPileOrWatchTower)
        {
            if (bIsTrainCar)
            {
                foreach (Pos pos in aPositions)
                {
                    pos.CheckNavMeshTrainCar();
                }
            }
            else
            {
                foreach (Pos pos in aPositions)
                {
                    pos.CheckNavMesh();
                }
            }
        }

        if (bIsLogPileOrWatchTower)
        {
            foreach (Pos pos in aPositions)
            {
                pos.CheckNavMeshLogPile(m_BuildinglayerMask);
            }
        }
        else if (bIsMarshShallowWater)
        {
            foreach (Pos pos in aPositions)
            {

                pos.CheckNavMeshMarsh();
            }
        }
        else if (bIsTrench)
        {
            foreach (Pos pos in aPositions)
            {
                pos.CheckNavMeshTrench();
            }
        }
    }

    public void TestNavMesh()
    {
        if (m_Hex.terrainType == Types.TerrainType.Blocked)
            return;

        bool bTestOk = true;
        string sPosNo = "";
        // Every failing spot is closed, and its number is appended for the debug log.
        foreach (Pos pos in aPositions)
        {
            if (!pos.TestNavMesh())
            {
                bTestOk = false;
                pos.SetClosed();
                sPosNo += " " + pos.nPositionNumber.ToString();
            }
        }

        if (!bTestOk)
        {
            foreach (Pos pos in aPositions)
            {
                if (bDebugPosGrid)
                    pos.bIsShowGizmo = true;
            }
            if (bDebugPosGrid)
                Debug.Log("PosGrid not bTestOk " + m_Hex.sName + " " + sPosNo);
        }
    }

    /// <summary>
    /// Reused on each placement to avoid a new list; it is cleared at the start of every call.
    /// </summary>
    List<Pos> aFreePositions = new List<Pos>();

    public Vector3 SetSoldierOnRandomPoint(Soldier s)
    {
        aFreePositions.Clear();

        // With a vehicle present, free spots within 0.6 of vehicle-layer colliders are excluded.
        if (m_Hex.bHasVehicle)
        {
            Counter v = m_Hex.TheVehicleInHex;
            foreach (Pos pos in aPositions)
            {
                if (pos.bFree && !Physics.CheckSphere(pos.transform.position, 0.6f, m_layerMaskVehicles))
                {
                    aFreePositions.Add(pos);
                }
            }
        }
        else
        {

            foreach (Pos pos in aPositions)
            {
                if (pos.bFree)
                {
                    aFreePositions.Add(pos);
                }
            }
        }

        // With no free spot, no Pos is claimed and the soldier's position number is not set here.
        // The hex centre is snapped within 1, then 3, or returned unchanged.
        if (aFreePositions.Count == 0)
        {
            Vector3 hitPosition = m_Hex.center;
            NavMeshHit hit;
            if (NavMesh.SamplePosition(hitPosition, out hit, 1f, NavMesh.AllAreas))
            {
                hitPosition = hit.position;
            }
            else if (NavMesh.SamplePosition(hitPosition, out hit, 3f, NavMesh.AllAreas))
            {
                hitPosition = hit.position;
            }
            else
            {
                Debug.Log("no pos found " + m_Hex.sName + " " + m_Hex.terrainType.ToString());
                hitPosition = m_Hex.center;
            }
            return hitPosition;
        }



        // The integer overload excludes its upper bound, giving an index from 0 to Count-1.
        int nNo = UnityEngine.Random.Range(0, aFreePositions.Count);

        // The spot is claimed before snapping, so it stays taken even when both samples fail and
        // the raw point is returned.
        Vector3 hitPosition1 = m_Hex.center + aFreePositions[nNo].SetSoldier(s);
        NavMeshHit hit1;
        if (NavMesh.SamplePosition(hitPosition1, out hit1, 1f, NavMesh.AllAreas))
        {
            hitPosition1 = hit1.position;
        }
        else if (NavMesh.SamplePosition(hitPosition1, out hit1, 3f, NavMesh.AllAreas))
        {
            hitPosition1 = hit1.position;
        }
        else
        {
            Debug.Log(aFreePositions.Count.ToString() + "no sample Pos " + m_Hex.sName);
        }
        return hitPosition1;
    }

    /// <summary>
    /// Non-leaders take the first free odd index in row 3, then row 2, then row 1. Leaders take
    /// even indices from 4 in row 5. For example, a seven-spot row is checked at 1, 3 and 5 for
    /// non-leaders, or at 4 and 6 for leaders. If nothing is found, placement falls back to random.
    /// </summary>
    public Vector3 SetSoldierOnRallyPositionPoint(Soldier s, int _nSoldierNumber)
    {
        Pos examinedPosRow;

        bool bAlsoOverloaded = false;

        if(!s.bIsLeader)
        {
            for (int i = 1; i < aPosRows[3].aPositions.Count; i+=2)
            {
                examinedPosRow = aPosRows[3].aPositions[i];
                if (examinedPosRow.bFree)
                {
                    return m_Hex.center + examinedPosRow.SetSoldier(s);
                }
            }

            for (int i = 1; i < aPosRows[2].aPositions.Count; i += 2)
            {
                examinedPosRow = aPosRows[2].aPositions[i];
                if (examinedPosRow.bFree)
                {
                    return m_Hex.center + examinedPosRow.SetSoldier(s);
                }
            }

            for (int i = 1; i < aPosRows[1].aPositions.Count; i += 2)
            {
                examinedPosRow = aPosRows[1].aPositions[i];
                if (examinedPosRow.bFree)
                {
                    return m_Hex.center + examinedPosRow.SetSoldier(s);
                }
            }
        }
        else
        {
            for (int i = 4; i < aPosRows[5].aPositions.Count; i += 2)
            {
                examinedPosRow = aPosRows[5].aPositions[i];
                if (examinedPosRow.bFree)
                {
                    return m_Hex.center + examinedPosRow.SetSoldier(s);
                }
            }
        }

        if (!bAlsoOverloaded)
            return SetSoldierOnRandomPoint(s);
        
        return m_Hex.center;
    }
    

    public void UnSetSoldier(Soldier s)
    {
        // A negative number means the soldier holds no spot; otherwise it must be a valid
        // aPositions index.
        if (s.nPositionNumber >= 0)
        {
            aPositions[s.nPositionNumber].UnSetSoldier(s);
        }
        else
        {
            if(bDebugPosGrid)
                Debug.Log("Can not Unset " + s.sName);
        }
    }

    /// <summary>
    /// Counts spots that are both open and unoccupied.
    /// </summary>
    public int nFreePos()
    {
        int n = 0;
        foreach (Pos pos in aPositions)
        {
            if (pos.bFree)
                n++;
        }
        return n;
    }
}
