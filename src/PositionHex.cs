/*
 * Controls visibility of a hex's overlay mesh. Show and Hide set the renderer and its remembered
 * state. ShowLevel and HideLevel toggle the collider and, only for hexes marked shown, the
 * renderer. CameraHide and CameraShow save and restore the renderer around a camera hide. The
 * renderer, and for cage hexes the collider, are looked up on first use.
 */
using UnityEngine;

public class PositionHex : MonoBehaviour
{
    public Types.PositionHex_Type positionHex_Type;

    public MeshCollider MeshCollider;
    MeshRenderer MeshRenderer;

    bool m_bShown = false;
    Hex m_theHex;

    [HideInInspector]
    public bool bHiddenByCamera = false;

    // What CameraShow restores: taken by CameraHide and kept current by Show and Hide.
    bool m_bRendererEnabledBeforeCamera = false;

    public bool bShown => m_bShown;

    public void SetShown()
    {
        m_bShown = true;
    }
    public void SetNotShown()
    {
        m_bShown = false;
    }
    public Hex theHex => m_theHex;
    public void SetHex(Hex h)
    {
        m_theHex = h;
    }

    /// <summary>
    /// Cage hexes start hidden; the collider is enabled only if one is assigned or found.
    /// </summary>
    public void Start()
    {
        GetMeshRenderer_GetMeshCollider();
        if (MeshCollider)
        {
            MeshCollider.enabled = true;
        }
        if (positionHex_Type == Types.PositionHex_Type.CageHex)
        {
            Hide();
        }
    }


    public void Show()
    {
        GetMeshRenderer_GetMeshCollider();
        MeshRenderer.enabled = true;
        m_bRendererEnabledBeforeCamera = true;
    }

    public void Hide()
    {
        GetMeshRenderer_GetMeshCollider();
        MeshRenderer.enabled = false;
        m_bRendererEnabledBeforeCamera = false;
    }

    public void ShowLevel()
    {
        GetMeshRenderer_GetMeshCollider();
        // For non-cage types the collider is never looked up, so it must be assigned before
        // ShowLevel or HideLevel runs.
        MeshCollider.enabled = true;
        if (m_bShown)
            MeshRenderer.enabled = true;
    }

    public void HideLevel()
    {
        GetMeshRenderer_GetMeshCollider();
        MeshCollider.enabled = false;
        if (m_bShown)
            MeshRenderer.enabled = false;
    }

    public bool bRendererEnabled => MeshRenderer.enabled;


    void GetMeshRenderer_GetMeshCollider()
    {
        if (MeshRenderer == null)
        {
            MeshRenderer = GetComponent<MeshRenderer>();
        }
        if (positionHex_Type == Types.PositionHex_Type.CageHex)
        {
            if (MeshCollider == null)
            {
                MeshCollider = GetComponentInChildren<MeshCollider>();
            }
        }
    }

    public void CameraHide()
    {
        if (bHiddenByCamera)
            return;

        bHiddenByCamera = true;
        // MeshRenderer is not looked up here, so Start or a Show, Hide or level call must have run
        // first.
        m_bRendererEnabledBeforeCamera = MeshRenderer.enabled;
        MeshRenderer.enabled = false;
    }

    public void CameraShow()
    {
        // A CameraShow without a preceding CameraHide does nothing.
        if (!bHiddenByCamera)
            return;

        bHiddenByCamera = false;
        MeshRenderer.enabled = m_bRendererEnabledBeforeCamera;
    }
}
