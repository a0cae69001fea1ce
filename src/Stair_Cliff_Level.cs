/*
 * Activates the child meshes of one stair piece and keeps their renderers so snow and fog can be
 * written to their materials. SetStair_Cliff_LeveOn picks a cliff side by the ground hex
 * elevation, then both stair halves, each found by name through SetGameObjectOn. SnowOn, ShowFog
 * and HideFog then push both flags to every collected renderer.
 */
using System.Collections.Generic;
using UnityEngine;


public class Stair_Cliff_Level : MonoBehaviour
{
    Renderer StairsLeft;
    Renderer StairsRight;
    Renderer CliffSide;
    bool m_bFog;
    bool m_bSnow;


    public void SetStair_Cliff_LeveOn(Hex m_GroundHex)
    {        
        // Passing true includes inactive children, so hidden pieces can still be found and
        // switched on.
        Transform[] ts = transform.GetComponentsInChildren<Transform>(true);

        // Elevations other than Hill_1 to Hill_4 activate no cliff side and leave CliffSide
        // unchanged.
        switch (m_GroundHex.Elevation)
        {
            #region GraphicChange
            case Types.ElevationType.Hill_1:
                CliffSide = SetGameObjectOn("Cliff_Side_Level1", ts);
                break;
            case Types.ElevationType.Hill_2:
                CliffSide = SetGameObjectOn("Cliff_Side_Level2", ts);
                break;
            case Types.ElevationType.Hill_3:
                CliffSide = SetGameObjectOn("Cliff_Side_Level3", ts);
                break;

            case Types.ElevationType.Hill_4:
                CliffSide = SetGameObjectOn("Cliff_Side_Level4", ts);
                break;
            #endregion
        }
        StairsLeft = SetGameObjectOn("Stair_Cliff_Level1_Left", ts);
        StairsRight = SetGameObjectOn("Stair_Cliff_Level1_Right", ts);
    }

    /// <summary>
    /// Returns the renderer of the first child whose name matches exactly, or null with nothing
    /// activated; each match is also appended to aStairCliffRenderer, so calling again adds it
    /// again.
    /// </summary>
    Renderer SetGameObjectOn(string withName, Transform[] ts)
    {        
        foreach (Transform t in ts)
        {
            if (t.name == withName)
            {
                t.gameObject.SetActive(true);
                aStairCliffRenderer.Add(t.GetComponent<Renderer>());
                return t.GetComponent<Renderer>();
            }
        }

        return null;
    }

    private float fSnow
    {
        get
        {
            if (m_bSnow)
            {
                return 1.0f;
            }
            else
            {
                return 0.0f;
            }
        }
    }
    private float fFog
    {
        get
        {
            if (m_bFog)
            {
                return 1.0f;
            }
            else
            {
                return 0.0f;
            }
        }
    }

    private List<Renderer> aStairCliffRenderer = new List<Renderer>();

    public void SnowOn(bool b)
    {
        m_bSnow = b;

        foreach (Renderer r in aStairCliffRenderer)
        {
            // x carries fog and y snow as 1 or 0, so both flags are rewritten together;
            // Renderer.material gives this renderer its own material instance.
            r.material.SetVector("_Variation", new Vector4(fFog, fSnow, 0, 0));
        }

    }
    public void ShowFog()
    {
        m_bFog = true;

        foreach (Renderer r in aStairCliffRenderer)
        {
            r.material.SetVector("_Variation", new Vector4(fFog, fSnow, 0, 0));
        }
    }
    public void HideFog()
    {
        m_bFog = false;

        foreach (Renderer r in aStairCliffRenderer)
        {
            r.material.SetVector("_Variation", new Vector4(fFog, fSnow, 0, 0));
        }
    }
}
