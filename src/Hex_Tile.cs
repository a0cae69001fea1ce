/*
 * Controls one hex tile object on the map. It links the tile to its Hex and to the MapLoader's
 * tile list, then drives its look through a four-float shader variation of fog, snow and desert
 * flags. Init or InitBridge does the linking and caches a material through getMaterial. InitGPUI
 * then switches a tile that has a GPUInstancerPrefab to instanced mode, after which ShowFog and
 * HideFog write through GPUInstancerAPI instead of the material. Bridge and railroad tiles keep a
 * normal child renderer and a ruin child renderer, and the ruin methods swap which one is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using GPUInstancer;

using Types;
using myFunctions;

public class Hex_Tile : MonoBehaviour
{
    [Header("Type")]
    public Hex_Tile_Type Hex_Tile_Type;

    /// <summary>
    /// Looks up the attached GPUInstancerPrefab on every access. Returns null, after logging the
    /// object name, when the component is absent.
    /// </summary>
    public GPUInstancerPrefabPrototype GPUInstancerPrefabPrototype
    {
        get
        {
            GPUInstancerPrefab prefab = GetComponent<GPUInstancerPrefab>();
            if(prefab != null)
            {
                return prefab.prefabPrototype;
            }
            Debug.Log("Null " + name);
            return null;
        }
    }

    /// <summary>
    /// Set only in InitGPUI. It stays null when the object has no GPUInstancerPrefab.
    /// </summary>
    private GPUInstancerPrefab GPUInstancerPrefab;
    private GPUInstancerPrefabManager GPUInstancerPrefabManager;

    Color ColorNormal;
    Color ColorFog;

    private Material m_Material;
    private MeshRenderer[] m_Renderer;

    /// <summary>
    /// The map hex this tile belongs to, assigned by Init or InitBridge. The Remove_Hex_Tile
    /// methods call back into it, so they need one of those to have run first.
    /// </summary>
    private Hex h;

    MeshCollider MeshCollider;

    private Vector3 pos;

    [HideInInspector]
    public int nHexRange;
    /// <summary>
    /// Children for the intact and ruined look of bridge and railroad tiles. They stay null for
    /// other tile types.
    /// </summary>
    private Renderer RuinRenderer;
    private Renderer NormalRenderer;

    /// <summary>
    /// Bridge variant of Init. It links the tile with fog off, registers it and caches the
    /// material, but leaves the collider and the fog flag unchanged.
    /// </summary>
    public void InitBridge(MapLoader mapLoader, Hex _h)
    {
        MeshCollider = GetComponent<MeshCollider>();

        h = _h;

        h.initHex_Tile(this, false);

        mapLoader.aHexTiles.Add(this);
        getMaterial();
    }

    void Awake()
    {

        if (Hex_Tile_Type == Hex_Tile_Type.Bridge)
        {
            // The child names come from the object name. For example, "Bridge Fog(Clone)" becomes
            // "Bridge" before Functions.RemoveLeadingNumber; that result names the normal child,
            // and the result plus "_R" names the ruin child.
            string baseName = name.Replace("(Clone)", "");
            baseName = baseName.Replace(" Fog", "");
            baseName = Functions.RemoveLeadingNumber(baseName);

            NormalRenderer = getChildRenderer(baseName);
            RuinRenderer = getChildRenderer(baseName + "_R");

            if (!NormalRenderer)
            {
                Debug.Log("NoBridge  NormalRenderer " + name);
            }

            if (!RuinRenderer)
            {
                Debug.Log("No RuinRenderer " + name);
                // Without a ruin child the method stops here, so the tile only ever has its normal
                // look.
                return;
            }

            // Tiles start intact; the ruin child stays off until DestroyBridgeOrRailway or
            // ToggleRuin enables it.
            RuinRenderer.enabled = false;
        }
        else if (Hex_Tile_Type == Hex_Tile_Type.Railroad)
        {
            string baseName = name.Replace("(Clone)", "");
            baseName = baseName.Replace(" Fog", "");
            baseName = Functions.RemoveLeadingNumber(baseName);

            NormalRenderer = getChildRenderer(baseName);
            RuinRenderer = getChildRenderer(baseName + "_R");

            if (!NormalRenderer)
            {
                Debug.Log("No Railroad NormalRenderer " + name);
            }

            if (!RuinRenderer)
            {
                Debug.Log("No RuinRenderer " + name);
                return;
            }

            RuinRenderer.enabled = false;
        }
    }

    /// <summary>
    /// Swaps to the ruin look only when a ruin child exists. Otherwise the renderers are untouched
    /// and a message is logged.
    /// </summary>
    public void DestroyBridgeOrRailway()
    {
        if (RuinRenderer)
        {
            NormalRenderer.enabled = false;
            RuinRenderer.enabled = true;
        }
        if (!NormalRenderer)
        {
            Debug.Log("No RUinRenderer " + name);
        }
        if (!RuinRenderer)
        {
            Debug.Log("No DestroidBridgeRenderer " + name);
        }
    }

    /// <summary>
    /// True only when a ruin child exists and is enabled, so tiles without one always read as
    /// intact.
    /// </summary>
    public bool bIsRuin() 
    {
        return RuinRenderer && RuinRenderer.enabled;
    }

    /// <summary>
    /// Flips both children, then re-reads the material. For bridges, getMaterial takes the material
    /// of whichever child is now enabled, so later fog and snow writes land on the visible mesh.
    /// </summary>
    public void ToggleRuin()
    {
        if (RuinRenderer)
        {
            NormalRenderer.enabled = !NormalRenderer.enabled;
            RuinRenderer.enabled = !RuinRenderer.enabled;
        }
        if (!NormalRenderer)
        {
            Debug.Log("No BridgeRenderer " + name);
        }
        if (!RuinRenderer)
        {
            Debug.Log("No DestroidBridgeRenderer " + name);
        }
        getMaterial();
    }

    /// <summary>
    /// Same steps as ToggleRuin.
    /// </summary>
    public void ToggleRuinInEditMode()
    {
        if (RuinRenderer)
        {
            NormalRenderer.enabled = !NormalRenderer.enabled;
            RuinRenderer.enabled = !RuinRenderer.enabled;
        }
        if (!NormalRenderer)
        {
            Debug.Log("No BridgeRenderer " + name);
        }
        if (!RuinRenderer)
        {
            Debug.Log("No DestroidBridgeRenderer " + name);
        }
        getMaterial();
    }

    /// <summary>
    /// Compares names case-insensitively across all child renderers, inactive ones included. The
    /// first match wins, and it returns null when none matches.
    /// </summary>
    private Renderer getChildRenderer(string withName)
    {
        foreach (Renderer r in gameObject.transform.GetComponentsInChildren<Renderer>(true))
        {
            if (r.gameObject.name.ToLower() == withName.ToLower())
            {
                return r;
            }
        }

        return null;
    }

    public void Init(MapLoader mapLoader, Hex _h, bool _bFog)
    {
        h = _h;

        pos = gameObject.transform.position;

        m_bFog = _bFog;

        // Beach, ice, water and scrub tiles are linked through initHex_Tile_2, all other types
        // through initHex_Tile. Remove_Hex_Tile_2 and Remove_Hex_Tile are the matching removal
        // calls.
        if (Hex_Tile_Type == Hex_Tile_Type.Beach || Hex_Tile_Type == Hex_Tile_Type.Ice || Hex_Tile_Type == Hex_Tile_Type.Water || Hex_Tile_Type == Hex_Tile_Type.Scrub)
        {
            h.initHex_Tile_2(this, _bFog);
        }
        else
        {
            h.initHex_Tile(this, _bFog);
        }

        if(Hex_Tile_Type == Hex_Tile_Type.Sangar)
        {
            SetSangar(h);
        }

        h.getCenter();

        mapLoader.aHexTiles.Add(this);
        getMaterial();
        // In map or scenario edit the collider keeps its prefab state; otherwise it is switched
        // off below.
        if (mapLoader.bIsMapOrScenarioEdit)
            return;

        MeshCollider = GetComponent<MeshCollider>();

        if(MeshCollider)
            ColliderOff();
    }

    /// <summary>
    /// Caches the material first. If a GPUInstancerPrefab is present, it marks the tile as
    /// instanced, registers the instance with the loader and writes the current fog and snow flags,
    /// with desert sent as 0.
    /// </summary>
    public void InitGPUI(MapLoader _mapLoader)
    {
        GPUInstancerPrefab = GetComponent<GPUInstancerPrefab>();
        GPUInstancerPrefabManager = _mapLoader.prefabManager;
        getMaterial();

        if (GPUInstancerPrefab)
        {
            m_bHasGPUI = true;
            _mapLoader.asteroidInstances.Add(GPUInstancerPrefab);
            GPUInstancerAPI.UpdateVariation(GPUInstancerPrefabManager, GPUInstancerPrefab, "gpuiFloat4Variation", new Vector4(fFog, fSnow, 0, 0));
        }
    }


    /// <summary>
    /// Unlinks the tile from its hex and removes it from the loader's list. The GameObject itself
    /// is not destroyed here.
    /// </summary>
    public void Remove_Hex_Tile(MapLoader mapLoader)
    {
        h.RemoveHex_Tile();

        mapLoader.aHexTiles.Remove(this);
    }

    public void Remove_Hex_Tile_2(MapLoader mapLoader)
    {
        h.RemoveHex_Tile_2();

        mapLoader.aHexTiles.Remove(this);
    }

    void ColliderOn()
    {
        MeshCollider.enabled = true;
        // A trigger MeshCollider has to be convex in Unity, so convex is set before isTrigger.
        // ColliderOff clears them in the reverse order.
        MeshCollider.convex = true;
        MeshCollider.isTrigger = true;
    }

    void ColliderOff()
    {
        MeshCollider.convex = false;
        MeshCollider.isTrigger = false;
        MeshCollider.enabled = false;
    }

    /// <summary>
    /// Decides where ShowFog and HideFog write: the instancer variation when true, this tile's own
    /// material when false.
    /// </summary>
    private bool m_bHasGPUI;
    
    private bool m_bDesert;
    public void DesertOn(bool b) 
    {       
        m_bDesert = b;
    }

    /// <summary>
    /// Turns a flag into 0 or 1 for a slot of the variation vector.
    /// </summary>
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
    private bool m_bSnow;
    private bool m_bFog;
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

    /// <summary>
    /// Ignored for bridge, railroad, marsh, ice and water tiles, so their snow slot stays 0. It
    /// only stores the flag; the next ShowFog or HideFog sends it.
    /// </summary>
    public void SnowOn(bool b)
    {
        if (Hex_Tile_Type != Hex_Tile_Type.Bridge &&
            Hex_Tile_Type != Hex_Tile_Type.Railroad &&
            Hex_Tile_Type != Hex_Tile_Type.Marsh &&
            Hex_Tile_Type != Hex_Tile_Type.Ice &&
            Hex_Tile_Type != Hex_Tile_Type.Water)
            m_bSnow = b;
    }

    /// <summary>
    /// Packs fog, snow and desert into x, y and z; for example, fog on, snow off and desert on
    /// gives (1, 0, 1, 0). Without a cached material the flag still changes, but nothing is
    /// written.
    /// </summary>
    public void ShowFog()
    {
        if (!m_bHasGPUI)
        {
            m_bFog = true;
            if (m_Material)
            {
                m_Material.SetVector("_Variation", new Vector4(fFog, fSnow, fDesert, 0));
                return;
            }
        }
        else
        {
            m_bFog = true;

            if (GPUInstancerPrefab)
            {
                GPUInstancerAPI.UpdateVariation(GPUInstancerPrefabManager, GPUInstancerPrefab, "gpuiFloat4Variation", new Vector4(fFog, fSnow, fDesert, 0));
            }
            return;
        }
    }

    public void HideFog()
    {
        if (!m_bHasGPUI)
        {
            m_bFog = false;

            if (Hex_Tile_Type == Hex_Tile_Type.Bridge)
            {
                if (m_Material == null)
                    Debug.Log("Material Null " + name + " " + fFog + " " + fSnow);
            }
            if (m_Material)
            {
                m_Material.SetVector("_Variation", new Vector4(fFog, fSnow, fDesert, 0));
                return;
            }
        }
        else
        {
            m_bFog = false;

            if (GPUInstancerPrefab)
            {
                GPUInstancerAPI.UpdateVariation(GPUInstancerPrefabManager, GPUInstancerPrefab, "gpuiFloat4Variation", new Vector4(fFog, fSnow, fDesert, 0));
            }
            return;
        }
    }

    /// <summary>
    /// Only water tiles react. The direction integer is written as the foam rotation float, and
    /// switching foam off keeps the last rotation value.
    /// </summary>
    public void SetOceanFoam(bool bOn, int _nDirection)
    {
        if (Hex_Tile_Type == Hex_Tile_Type.Water)
        {
            if (m_Material != null)
            {
                if (bOn)
                {
                    m_Material.SetFloat("_FoamOn", 1);
                    m_Material.SetFloat("_FoamRotation", _nDirection);
                }
                else
                {
                    m_Material.SetFloat("_FoamOn", 0);
                }
            }
            else
            {
                Debug.Log("Material Null " + name + " " + fFog + " " + fSnow + " " + fDesert);
            }
        }
    }

    private void getMaterial()
    {
        if (Hex_Tile_Type == Hex_Tile_Type.Bridge)
        {
            // When Awake has not found the bridge children, they are looked up here and bIsHidden
            // is reset to false.
            if (NormalRenderer == null)
            {
                string baseName = name.Replace("(Clone)", "");
                baseName = baseName.Replace(" Fog", "");
                baseName = Functions.RemoveLeadingNumber(baseName);

                NormalRenderer = getChildRenderer(baseName);
                RuinRenderer = getChildRenderer(baseName + "_R");

                bIsHidden = false;
            }

            // Renderer.material returns a copy owned by that renderer, which OnDestroy releases.
            if (NormalRenderer.enabled == true)
                m_Material = NormalRenderer.material;

            else
                m_Material = RuinRenderer.material;
        }
        else {
            // Non-bridge tiles take the first MeshRenderer found under the object, and keep the
            // full array for Hide, Show and SetSangar.
            m_Renderer = gameObject.GetComponentsInChildren<MeshRenderer>();
            m_Material = m_Renderer[0].material;
        }
    }

    /// <summary>
    /// Gives the tile a random rotation and chooses a child mesh: Sangar_L is hidden on sloped
    /// hexes, and Sangar_S on flat ones.
    /// </summary>
    void SetSangar(Hex h)
    {
        getMaterial();

        transform.rotation = Functions.getRandomRotation();

        if (h.bHasSlopes)
        {
            foreach (MeshRenderer r in m_Renderer)
            {
                if(r.gameObject.name == "Sangar_L")
                {
                    r.enabled = false;
                }
                else
                {
                    r.enabled = true;
                }
            }
        }
        else
        {
            foreach (MeshRenderer r in m_Renderer)
            {
                if (r.gameObject.name == "Sangar_S")
                {
                    r.enabled = false;
                }
                else
                {
                    r.enabled = true;
                }
            }
        }
    }

    private void OnDestroy()
    {
        Destroy(m_Material);
    }

    /// <summary>
    /// For bridges, only the normal child is disabled, and bIsHidden is set before the generic loop
    /// so that the loop is skipped. Other tiles disable every cached renderer once.
    /// </summary>
    public void Hide()
    {
        if (Hex_Tile_Type == Hex_Tile_Type.Bridge)
        {
            if (NormalRenderer == null)
            {
                getMaterial();
            }
            NormalRenderer.enabled = false;
            bIsHidden = true;
        }

        if (m_Renderer == null)
        {
            getMaterial();
        }
        if (!bIsHidden)
        {
            if (m_Renderer != null)
            {
                foreach (MeshRenderer r in m_Renderer)
                {
                    r.enabled = false;
                }
            }
        }
        bIsHidden = true;
    }

    public void Show()
    {
        if (Hex_Tile_Type == Hex_Tile_Type.Bridge)
        {
            if (NormalRenderer == null)
            {
                getMaterial();
            }
            NormalRenderer.enabled = !bIsRuin();
            // Same ordering as Hide: for bridges only the normal renderer is re-enabled, unless the
            // ruin renderer is showing, and the ruin renderer is left as it is.
            bIsHidden = false;
        }
        if (m_Renderer == null)
        {
            getMaterial();
        }
        // The loop runs only after a Hide, so calling Show on a visible tile leaves the renderers
        // alone.
        if (bIsHidden)
        {
            if (m_Renderer != null)
            {
                foreach (MeshRenderer r in m_Renderer)
                {
                    r.enabled = true;
                }
            }
        }
        bIsHidden = false;
    }

    /// <summary>
    /// True from Hide until Show, and false at start.
    /// </summary>
    private bool bIsHidden;
}
