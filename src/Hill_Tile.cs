/*
 * Controls one hill tile on a hex. Six direction flags record which sides the hill covers; sName
 * encodes them as a 0/1 string, and bFullHex checks all six. Init links the tile to its Hex, adds
 * it to the loader's hill list, enables a trigger collider, moves it to the hex's flat center and
 * caches a material. Fog, snow and desert flags go to that material or, after InitGPUI, to the GPU
 * instancer. Non-flat instanced tiles show fog by moving the object away and restoring the saved
 * position.
 */
using UnityEngine;
using System.Collections.Generic;
using GPUInstancer;

using Types;
using myFunctions;

public class Hill_Tile : MonoBehaviour
{
    public bool h_NW;
    public bool h_NO;
    public bool h_O;
    public bool h_SO;
    public bool h_SW;
    public bool h_W;
    public bool bFullHex
    {
        get { return h_NW && h_NO && h_O && h_SO && h_SW && h_W; }
    }

    /// <summary>
    /// Digits follow the order NW, NO, O, SO, SW, W. For example, only h_NW and h_O set gives
    /// "101000".
    /// </summary>
    public string sName
    {
        get
        {
            string sConnections = "";
            sConnections = AddBool(sConnections, h_NW);
            sConnections = AddBool(sConnections, h_NO);
            sConnections = AddBool(sConnections, h_O);
            sConnections = AddBool(sConnections, h_SO);
            sConnections = AddBool(sConnections, h_SW);
            sConnections = AddBool(sConnections, h_W);

            return sConnections;
        }
    }

    public ElevationType ElevationType = ElevationType.Hill_1;

    private World world;

    private MapLoader mapLoader;

    private Material m_Material;

    private MeshRenderer[] m_Renderer;

    public void DesertOn(bool b)
    {
        m_bDesert = b;
    }

    private float fDesert
    {
        get
        {
            if (m_bDesert)
                return 1;
            else
                return 0;

        }
    }

    public void SnowOn(bool b)
    {
        m_bSnow = b;
    }

    private float fSnow
    {
        get
        {
            if (m_bSnow)
                return 1;
            else
                return 0;

        }
    }

    private float fFog
    {
        get
        {
            if (m_bFog)
                return 1;
            else
                return 0;
        }
    }
    private Hex h;

    private MeshCollider MeshCollider;

    /// <summary>
    /// Set by the three-argument Init. For instanced tiles it chooses whether fog is shown through
    /// the variation (true) or by relocating the tile (false).
    /// </summary>
    private bool m_bisFlatGPUI_Tile;
    /// <summary>
    /// Tracks whether a relocating instanced tile sits at its saved position, so it is never moved
    /// twice in a row.
    /// </summary>
    private bool m_bIsShown;

    private bool m_bDesert;
    private bool m_bSnow;
    private bool m_bFog;
    private GPUInstancerPrefab GPUInstancerPrefab;
    private GPUInstancerPrefabManager GPUInstancerPrefabManager;

    private bool m_bHasGPUI;

    public GPUInstancerPrefabPrototype GPUInstancerPrefabPrototype
    {
        get
        {
            return GetComponent<GPUInstancerPrefab>().prefabPrototype;
        }
    }

    /// <summary>
    /// On desert maps this Init also turns desert on and writes it to the material immediately.
    /// </summary>
    public void Init(MapLoader _mapLoader, Hex _h)
    {
        h = _h;

        h.initHill_Tile(this);

        mapLoader = _mapLoader;
        mapLoader.aHillTiles.Add(this);

        MeshCollider = GetComponent<MeshCollider>();

        ColliderOn();

        gameObject.transform.position = h.centerFlat;
        // Saved so that HideFog can put a relocated tile back.
        pos = gameObject.transform.position;

       
        getMaterial();

        if (_mapLoader.bIsDesert)
        {
            DesertOn(true);
            if (m_Material)
            {
                m_Material.SetVector("_Variation", new Vector4(fFog, fSnow, fDesert, 0));
            }
        }
        m_bIsShown = true;
    }

    /// <summary>
    /// Variant for instanced setups. It stores the flat-tile choice, starts with fog off and skips
    /// the desert handling.
    /// </summary>
    public void Init(MapLoader _mapLoader, Hex _h, bool _bisFlatGPUI_Tile)
    {
        m_bisFlatGPUI_Tile = _bisFlatGPUI_Tile;

        m_bFog = false;

        h = _h;

        h.initHill_Tile(this, m_bFog);

        mapLoader = _mapLoader;
        mapLoader.aHillTiles.Add(this);


        MeshCollider = GetComponent<MeshCollider>();

        ColliderOn();

        getMaterial();

        gameObject.transform.position = h.centerFlat;
        pos = gameObject.transform.position;
    }

    Vector3 pos;


    /// <summary>
    /// Adds a zero variation under the same name that the fog methods later update, and registers
    /// the instance with the loader.
    /// </summary>
    public void InitGPUI(MapLoader _mapLoader)
    {
        GPUInstancerPrefab = GetComponent<GPUInstancerPrefab>();
        GPUInstancerPrefabManager  = _mapLoader.prefabManager;
        if (GPUInstancerPrefab)
        {
            m_bHasGPUI = true;
            _mapLoader.asteroidInstances.Add(GPUInstancerPrefab);
            GPUInstancerPrefab.AddVariation<Vector4>("gpuiFloat4Variation", new Vector4(0, 0, 0, 0));
        }

        m_bIsShown = true;
    }


    public void ShowFog()
    {
        // Hidden tiles ignore fog changes; the flags keep their old values.
        if (bIsHidden)
            return;

        if (!m_bHasGPUI)
        {
            m_bFog = true;
            if (m_Material)
            {
                m_Material.SetVector("_Variation", new Vector4(fFog, fSnow, fDesert, 0));
                return;
            }
        }
        else if (m_bisFlatGPUI_Tile)  //Gpu Instanced Mesh and Fog
        {
            m_bFog = true;

            if (GPUInstancerPrefabManager != null && GPUInstancerPrefabManager.isActiveAndEnabled && GPUInstancerPrefab != null)
                GPUInstancerAPI.UpdateVariation(GPUInstancerPrefabManager, GPUInstancerPrefab, "gpuiFloat4Variation", new Vector4(fFog, fSnow, fDesert, 0));

                return;
        }
        else  //Gpu Instanced Mesh but no Fog
        {
            if (!m_bIsShown)
                return;

            m_bIsShown = false;

            // Moves the object to height -1500 and pushes the new transform to the instancer.
            // HideFog restores it from pos.
            gameObject.transform.position = new Vector3(gameObject.transform.position.x, -1500, gameObject.transform.position.y);

            // The transform is pushed only when the manager is active and the instance has a
            // nonzero instancer id.
            if (GPUInstancerPrefabManager != null && GPUInstancerPrefabManager.isActiveAndEnabled && GPUInstancerPrefab != null && GPUInstancerPrefab.gpuInstancerID != 0)
                GPUInstancerPrefabManager.UpdateTransformDataForInstance(GPUInstancerPrefab);
        }
    }

    public void HideFog()
    {
        if (bIsHidden)
            return;

        if (!m_bHasGPUI)
        {
            m_bFog = false;
            if (m_Material)
            {
                m_Material.SetVector("_Variation", new Vector4(fFog, fSnow, fDesert, 0));
                return;
            }
        }
        else
        {
            if (m_bisFlatGPUI_Tile)
            {
                m_bFog = false;

                            GPUInstancerAPI.UpdateVariation(GPUInstancerPrefabManager, GPUInstancerPrefab, "gpuiFloat4Variation", new Vector4(fFog, fSnow, fDesert, 0));

                return;
            }
            else
            {
                // Already at its saved position, so there is nothing to restore.
                if (m_bIsShown)
                    return;

                m_bIsShown = true;

                gameObject.transform.position = pos;

                if (GPUInstancerPrefabManager != null && GPUInstancerPrefabManager.isActiveAndEnabled && GPUInstancerPrefab != null && GPUInstancerPrefab.gpuInstancerID != 0)
                    GPUInstancerPrefabManager.UpdateTransformDataForInstance(GPUInstancerPrefab);
            }
        }
    }

    /// <summary>
    /// Caches the material again once the object starts.
    /// </summary>
    void Start()
    {
        getMaterial();
    }

    /// <summary>
    /// Writes only to the material, never to the instancer variation, and does nothing while the
    /// tile is hidden.
    /// </summary>
    public void ShowSnow()
    {
        if (bIsHidden)
            return;

        m_bSnow = true;
        if (m_Material)
        {
            m_Material.SetVector("_Variation", new Vector4(fFog, fSnow, fDesert, 0));
        }
    }

    public void HideSnow()
    {
        if (bIsHidden)
            return;

        m_bSnow = false;
        if (m_Material)
        {
            m_Material.SetVector("_Variation", new Vector4(fFog, fSnow, fDesert, 0));
        }
    }

    /// <summary>
    /// Caches all child mesh renderers for Hide and Show. The material comes from the MeshRenderer
    /// on this object itself, as a per-renderer copy.
    /// </summary>
    void getMaterial()
    {
        m_Renderer = gameObject.GetComponentsInChildren<MeshRenderer>();
        if (m_Renderer != null)
            m_Material = GetComponent<MeshRenderer>().material;
        else
            Debug.Log("Null in getMaterial " + name);
    }

    /// <summary>
    /// Releases the material copy taken by getMaterial.
    /// </summary>
    void OnDestroy()
    {
        Destroy(m_Material);
    }

    /// <summary>
    /// Unlinks the tile from its hex and removes it from the loader's hill list without destroying
    /// it.
    /// </summary>
    public void Remove()
    {
        h.RemoveHill_Tile();

        mapLoader.aHillTiles.Remove(this);
    }

    void ColliderOn()
    {
        MeshCollider.enabled = true;
        MeshCollider.convex = true;
        MeshCollider.isTrigger = true;
    }

    void ColliderOff()
    {
    }

    /// <summary>
    /// Appends "1" for true and "0" for false; used to build sName.
    /// </summary>
    string AddBool(string s, bool b)
    {
        if (b)
            s += "1";
        else
            s += "0";

        return s;
    }

    private bool bIsHidden;

    /// <summary>
    /// The collider is disabled on every call, but the renderers only on the first call after a
    /// Show.
    /// </summary>
    public void Hide()
    {
        MeshCollider.enabled = false;

        if (m_Renderer == null)
        {
            getMaterial();
        }
        if (!bIsHidden)
        {
            foreach (MeshRenderer r in m_Renderer)
            {
                r.enabled = false;
            }
        }
        bIsHidden = true;
    }

    /// <summary>
    /// Re-enables the collider every call, and the renderers only when a Hide preceded this call.
    /// </summary>
    public void Show()
    {
        MeshCollider.enabled = true;

        if (m_Renderer == null)
        {
            getMaterial();
        }
        if (bIsHidden)
        {
            foreach (MeshRenderer r in m_Renderer)
            {
                r.enabled = true;
            }
        }
        bIsHidden = false;
    }
}
