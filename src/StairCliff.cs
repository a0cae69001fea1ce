/*
 * Turns on the stair pieces around a ground hex. For each of the six neighbours that is not
 * Blocked, StairOn activates the matching Stairs entry if that neighbour passes its elevation and
 * side tests. Later snow and fog calls reach only entries that are active, so they change nothing
 * until SwitchOnStairs has activated some.
 */
using System.Collections.Generic;
using UnityEngine;

public class StairCliff : MonoBehaviour
{
    /// <summary>
    /// Indexed by direction in the order SwitchOnStairs passes it: 0 hNO, 1 hO, 2 hSO, 3 hSW, 4 hW,
    /// 5 hNW, so at least six entries are needed.
    /// </summary>
    public List<Stair_Cliff_Level> Stairs = new List<Stair_Cliff_Level>();
    private Material m_Material;
    private MeshRenderer m_Renderer;

    public void SwitchOnStairs(Hex m_GroundHex)
    {
        // Runs before any stair check, so the ground hex is linked to this component even when no
        // stair ends up shown.
        m_GroundHex.initStairCliff(this);

        if (m_GroundHex.hNO.terrainType != Types.TerrainType.Blocked)
        {            
            StairOn(m_GroundHex, m_GroundHex.hNO, 0);
        }
        if (m_GroundHex.hO.terrainType != Types.TerrainType.Blocked)
        {            
            StairOn(m_GroundHex, m_GroundHex.hO, 1);
        }
        if (m_GroundHex.hSO.terrainType != Types.TerrainType.Blocked)
        {            
            StairOn(m_GroundHex, m_GroundHex.hSO, 2);
        }
        if (m_GroundHex.hSW.terrainType != Types.TerrainType.Blocked)
        {            
            StairOn(m_GroundHex, m_GroundHex.hSW, 3);
        }
        if (m_GroundHex.hW.terrainType != Types.TerrainType.Blocked)
        {            
            StairOn(m_GroundHex, m_GroundHex.hW, 4);
        }
        if (m_GroundHex.hNW.terrainType != Types.TerrainType.Blocked)
        {            
            StairOn(m_GroundHex, m_GroundHex.hNW, 5);
        }
    }

    private void StairOn(Hex m_GroundHex, Hex h, int n)
    {
        // A stair shows only when bIsLowerElevation holds for the neighbour, the neighbour is not
        // a Depression, and the shared side is not a Cliff; a neighbour across a Cliff side stays
        // hidden.
        if (h.bIsLowerElevation(m_GroundHex)
            && h.Elevation != Types.ElevationType.Depression
            && Types.HexSideType.Cliff != m_GroundHex.getHexSideToHex(h))
        {
            Stairs[n].gameObject.SetActive(true);
            Stairs[n].SetStair_Cliff_LeveOn(m_GroundHex);
        }
    }

    public void SnowOn(bool b)
    {
        foreach (Stair_Cliff_Level stair in Stairs)
        {
            if (stair.gameObject.activeSelf)
            {
                stair.SnowOn(b);
            }
        }
    }

    public void ShowFog()
    {
        foreach (Stair_Cliff_Level stair in Stairs)
        {
            if (stair.gameObject.activeSelf)
            {
                stair.ShowFog();
            }
        }
    }
    public void HideFog()
    {
        foreach (Stair_Cliff_Level stair in Stairs)
        {
            if (stair.gameObject.activeSelf)
            {
                stair.HideFog();
            }
        }
    }
}
