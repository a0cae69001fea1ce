/*
 * Drives one trench piece on a hex. The six side flags and sName encode which sides connect. Init
 * registers the tile with its hex and the MapLoader, hides the hex's hill tile, applies desert
 * shading and sets up a trigger collider. Fog, snow and desert go to the material as (fog, snow,
 * desert, 0), and fog and snow changes are also passed on to the Deko stair objects in
 * aTrenchStairs. While hidden, fog calls only record the flag, and Show applies it again.
 */
using System.Collections.Generic;
using UnityEngine;
using Types;
using System.Resources;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using GPUInstancer;

public class Trench_Tile : MonoBehaviour
{
    public bool h_NW = false;
    public bool h_NO = false;
    public bool h_O = false;
    public bool h_SO = false;
    public bool h_SW = false;
    public bool h_W = false;
    /// <summary>
    /// Stair decorations that follow the trench's fog and snow state.
    /// </summary>
    public List<Deko> aTrenchStairs = new List<Deko>();

    private MapLoader mapLoader;

    private Color ColorNormal;
    private Color ColorFog;

    private Material m_Material;

    Hex m_h;

    private MeshCollider MeshCollider;

    private MeshRenderer m_Renderer;
    private bool bIsHidden;
    private GPUInstancerPrefab GPUInstancerPrefab;
    private GPUInstancerPrefabManager GPUInstancerPrefabManager;
    private bool m_bFog = false;
    private bool m_bSnow = false;
    private bool m_bDesert;

    public bool bFullHex { get { return (h_NW && h_NO && h_O && h_SO && h_SW && h_W); } }


    /// <summary>
    /// Six '0'/'1' digits in NW, NO, O, SO, SW, W order, with no type prefix. For example, NO and
    /// SW set gives "010010".
    /// </summary>
    public string sName
    {
        get
        {
            string s = "";

            s = AddBool(s,h_NW);
			s = AddBool(s,h_NO);
			s = AddBool(s,h_O);
			s = AddBool(s,h_SO);
			s = AddBool(s,h_SW);
			s = AddBool(s,h_W);

            return s;
        }
    }

    public void Init(MapLoader _mapLoader, Hex _h)
    {
        m_h = _h;
        m_h.initTrench_Tile(this);

        mapLoader = _mapLoader;

        mapLoader.aTrenchTiles.Add(this);

        // hide hill tile
        if(m_h.Hill_Tile != null)
        {
            m_h.Hill_Tile.Hide();
        }

        getMaterial();
		
        // ShowFog followed by HideFog writes the vector twice. The one left is (0, snow, 1, 0),
        // with desert on and fog off. Both calls need the material fetched just above.
        if(_mapLoader.bIsDesert)
        {
            m_bDesert = true;
            ShowFog();
            HideFog();
        }
        MeshCollider = GetComponent<MeshCollider>();
        ColliderOn();
    }

    /// <summary>
    /// Unity only allows a MeshCollider to be a trigger when it is convex, so convex is set
    /// alongside isTrigger.
    /// </summary>
    private void ColliderOn()
    {
        MeshCollider.enabled = true;
        MeshCollider.convex = true;
        MeshCollider.isTrigger = true;
    }
    public void Hide()
    {
        if (m_Renderer == null)
        {
            getMaterial();

        }
        m_Renderer.enabled = false;
        bIsHidden = true;
    }

    /// <summary>
    /// Fog changes made while hidden only stored m_bFog, so the stored state is applied again here.
    /// </summary>
    public void Show()
    {
        if (m_Renderer == null)
        {
            getMaterial();
        }
        m_Renderer.enabled = true;
        bIsHidden = false;
        if (m_bFog) { ShowFog(); } else { HideFog(); }
    }

    public GPUInstancerPrefabPrototype GPUInstancerPrefabPrototype
    {
        get
        {
            return GetComponent<GPUInstancerPrefab>().prefabPrototype;
        }
    }

    /// <summary>
    /// Unlike fog, a hidden tile neither stores nor forwards the snow flag.
    /// </summary>
    public void SnowOn(bool b)
    {
        if(bIsHidden)
        {
            return;
        }

        foreach(Deko i in aTrenchStairs)
        {
            i.SnowOn(b);
        }

        m_bSnow = b;
        if(!GPUInstancerPrefab)
        {
            if(m_Material == null)
            {
                getMaterial();
            }
            if(m_Material)
            {
                m_Material.SetVector("_Variation", new Vector4(fFog, fSnow, fDesert, 0));
            }
        }
        else if(GPUInstancerPrefab && m_Material)
        {
            GPUInstancerAPI.UpdateVariation<Vector4>(GPUInstancerPrefabManager, GPUInstancerPrefab, "gpuiFloat4Variation", (new Vector4(fFog, fSnow, fDesert, 0)));
        }
    }

    private float fSnow
    {
        get
        {
            if (m_bSnow) { return 1; }
            else { return 0; }
        }
    }

    private float fFog
    {
        get
        {
            if (m_bFog) { return 1; }
            else { return 0; }
        }
    }

    public void DesertOn(bool b)
    {
        m_bDesert = b;
    }

    private float fDesert
    {
        get
        {
            if (m_bDesert) { return 1; }
            else { return 0; }
        }
    }

    /// <summary>
    /// The flag is stored first so that Show can apply it later even if the tile is hidden now.
    /// </summary>
    public void ShowFog()
    {
        m_bFog = true;
        if(bIsHidden)
        {
            return;
        }
        foreach(Deko i in aTrenchStairs)
        {
            i.ShowFog();
        }
        m_Material.SetVector("_Variation", new Vector4(fFog, fSnow, fDesert, 0));
    }


    public void HideFog()
    {
        m_bFog = false;
        if(bIsHidden)
        {
            return;
        }
        foreach(Deko i in aTrenchStairs)
        {
            i.HideFog();
        }
        if (m_Material)
        {
            m_Material.SetVector("_Variation", new Vector4(fFog, fSnow, fDesert, 0));
        }
    }

    /// <summary>
    /// Refetches the renderer and its per-object material instance on every call, with no caching
    /// guard.
    /// </summary>
    private void getMaterial()
    {
        m_Renderer = GetComponent<MeshRenderer>();

        if (m_Renderer != null)
        {
            m_Material = m_Renderer.material;
        }
        else
        {
            Debug.Log("Null in getMaterial " + name);
        }
    }

    void OnDestroy()
    {
    }

    private string AddBool(string s, bool b)
    {
        if (b)
        {
            s += "1";
        }
        else
        {
            s += "0";
        }
        return s;
    }
}//Trench_Tile
