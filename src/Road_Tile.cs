/*
 * Drives one road, path or stream piece that sits on a hex. The six side flags record which hex
 * sides the piece connects, and sName encodes them, with a prefix for the side type. Each of the
 * three Init variants does the same work: it registers the tile with its Hex and the MapLoader,
 * fetches the material and writes the fog/snow/paved/desert state into the shader's "_Variation"
 * vector. Later calls to SnowOn, PavedOn, ShowFog and HideFog change one flag and write the whole
 * vector again. When a GPUInstancerPrefab is set, the vector goes to the instancer variation
 * "gpuiFloat4Variation" instead.
 */
using UnityEngine;
using Types;
using System.Resources;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.IO;
using GPUInstancer;

public class Road_Tile : MonoBehaviour
{
	/// <summary>
	/// One flag per hex side. sName and bFullHex read them in the fixed order NW, NO, O, SO, SW, W.
	/// </summary>
	public bool h_NW = false;
	public bool h_NO = false;
	public bool h_O  = false;
	public bool h_SO = false;
	public bool h_SW = false;
	public bool h_W  = false;
	/// <summary>
	/// Decides the shader vector layout. Road puts paved in the third slot, while every other type
	/// puts desert there and leaves the fourth slot at 0.
	/// </summary>
	private HexSideType m_HexSideType = HexSideType.Road;

	private MapLoader mapLoader;
	
	private Color ColorNormal;
	private Color ColorFog;
	
	private Material m_Material;
	
	Hex h;
	
	private MeshCollider MeshCollider;

	private MeshRenderer m_Renderer;
	private bool bIsHidden;
	private GPUInstancerPrefab GPUInstancerPrefab;
	private GPUInstancerPrefabManager GPUInstancerPrefabManager;
	private bool m_bFog = false;
	private bool m_bSnow = false;
	private bool m_bPaved;
	private bool m_bDesert;

	public bool bFullHex {get {return (h_NW && h_NO && h_O && h_SO && h_SW && h_W);}}


	/// <summary>
	/// Six '0'/'1' digits in side order, with "P" in front for Path or "S" for Stream and nothing
	/// for Road. For example, a Path with only NW and O set gives "P101000".
	/// </summary>
	public string sName
	{
		get
		{
			string s		= "";

			s = AddBool(s,h_NW);
			s = AddBool(s,h_NO);
			s = AddBool(s,h_O);
			s = AddBool(s,h_SO);
			s = AddBool(s,h_SW);
			s = AddBool(s,h_W);
			if(m_HexSideType == Types.HexSideType.Path)
			{
				s = "P" + s;
			}
			else if(m_HexSideType == Types.HexSideType.Stream)
			{
				s = "S" + s;
			}

			return s;
		}
	}
	public void Start()
	{
		getMaterial();
	}


	public void Init()
	{
		getMaterial();
	}
	/// <summary>
	/// The Hex callback runs before mapLoader is stored. DesertOn must run before the vector is
	/// written so that fDesert is already valid.
	/// </summary>
	public void InitFlat(MapLoader _mapLoader, Hex _h, Types.HexSideType _HexSideType)
	{
		m_HexSideType = _HexSideType;
		h = _h;
		_h.initRoad_Til_Flat(this);

		mapLoader = _mapLoader;

		DesertOn(mapLoader.bIsDesert);
		
		mapLoader.aRoadTiles.Add(this);

		ColorNormal = Color.white;

		getMaterial();
		
		if(m_Material)
		{
			if(m_HexSideType == Types.HexSideType.Road)
			{
				// With desert on and paved off this writes (fog, snow, 0, 1). Paved forces the
				// last slot to 0 through fDesert.
				m_Material.SetVector("_Variation", new Vector4(fFog, fSnow, fPaved, fDesert));
			}
			else
			{
				m_Material.SetVector("_Variation", new Vector4(fFog, fSnow, fDesert, 0));
			}
		}

		// MeshCollider is only assigned inside getMaterial, so this line must come after that
		// call. The collider is active only while editing a map or scenario.
		MeshCollider.enabled = mapLoader.bIsMapOrScenarioEdit;

	}


	/// <summary>
	/// Same sequence as InitFlat; only the Hex callback differs.
	/// </summary>
	public void InitHill(MapLoader _mapLoader, Hex _h, Types.HexSideType _HexSideType)
	{
		m_HexSideType = _HexSideType;
		h = _h;
		_h.initRoad_Til_Hill(this);
		
		mapLoader = _mapLoader;

		DesertOn(mapLoader.bIsDesert);
		mapLoader.aRoadTiles.Add(this);

		ColorNormal = Color.white;

		getMaterial();
		
		if(m_Material)
		{
			if(m_HexSideType == Types.HexSideType.Road)
			{
				m_Material.SetVector("_Variation", new Vector4(fFog, fSnow, fPaved, fDesert));
			}
			else
			{
				m_Material.SetVector("_Variation", new Vector4(fFog, fSnow, fDesert, 0));
			}
		}

		MeshCollider.enabled = mapLoader.bIsMapOrScenarioEdit;

	}


	/// <summary>
	/// Same sequence as InitFlat, but registers through initRoad_Til_Valley.
	/// </summary>
	public void InitValley(MapLoader _mapLoader, Hex _h, Types.HexSideType _HexSideType)
	{
		m_HexSideType = _HexSideType;
		h = _h;
		_h.initRoad_Til_Valley(this);
		
		mapLoader = _mapLoader;

		DesertOn(mapLoader.bIsDesert);
		mapLoader.aRoadTiles.Add(this);

		ColorNormal = Color.white;

		getMaterial();

		if(m_Material)
		{
			if(m_HexSideType == Types.HexSideType.Road)
			{
				m_Material.SetVector("_Variation", new Vector4(fFog, fSnow, fPaved, fDesert));
			}
			else
			{
				m_Material.SetVector("_Variation", new Vector4(fFog, fSnow, fDesert, 0));
			}
		}

		MeshCollider.enabled = mapLoader.bIsMapOrScenarioEdit;
	}

	/// <summary>
	/// Tints the tile white when placeable and magenta when not, then makes it visible in both
	/// cases.
	/// </summary>
	public void ShowPlacable(bool bPlaceAble)
	{
		if(bPlaceAble)
		{
			if(m_Material)
			{
				m_Material.SetColor("_BaseColor", Color.white);
			}
		}
		else 
		{
			if(m_Material)
			{
				m_Material.SetColor("_BaseColor", Color.magenta);
			}
		}
		Show();
	}


	/// <summary>
	/// Lazily fetches the renderer on first use. bIsHidden mirrors the renderer's enabled state.
	/// </summary>
	public void Hide()
	{
		if (m_Renderer == null)
		{
			getMaterial();
			
		}
		m_Renderer.enabled = false;
		bIsHidden = true;
	}
	
	public void Show()
	{
		if (m_Renderer == null)
		{
			getMaterial();
		}
		m_Renderer.enabled = true;
		bIsHidden = false;
	}
	
	public GPUInstancerPrefabPrototype GPUInstancerPrefabPrototype
	{
		get
		{
			return GetComponent<GPUInstancerPrefab>().prefabPrototype;
		}
	}

	/// <summary>
	/// On the GPU-instanced path only Road tiles push an update. Other side types store the flag
	/// and leave the instance variation as it was.
	/// </summary>
	public void SnowOn(bool b)
	{
		m_bSnow = b;
		if(!GPUInstancerPrefab)
		{
			if(m_Material == null)
			{
				getMaterial();
			}
			if(m_Material)
			{
				if(m_HexSideType == Types.HexSideType.Road)
				{
					m_Material.SetVector("_Variation", new Vector4(fFog, fSnow, fPaved, fDesert));
				}
				else
				{
					m_Material.SetVector("_Variation", new Vector4(fFog, fSnow, fDesert, 0));
				}
			}
		}
		else if(GPUInstancerPrefab && m_Material)
		{
			if(m_HexSideType == Types.HexSideType.Road)
			{
				GPUInstancerAPI.UpdateVariation<Vector4>(GPUInstancerPrefabManager, GPUInstancerPrefab, "gpuiFloat4Variation", (new Vector4(fFog, fSnow, fPaved, fDesert)));
			}
		}
	}

	/// <summary>
	/// Paved is only meaningful for Road; any other type is forced unpaved. The vector is rewritten
	/// only for Road tiles.
	/// </summary>
	public void PavedOn(bool b)
	{
		if(m_HexSideType == Types.HexSideType.Road)
		{
			m_bPaved = b;
		}
		else
		{
			m_bPaved = false;
		}
		if(!GPUInstancerPrefab)
		{
			if(m_Material == null)
			{
				getMaterial();
			}
			if(m_Material && m_HexSideType == Types.HexSideType.Road)
			{
				m_Material.SetVector("_Variation", new Vector4(fFog, fSnow, fPaved, fDesert));
			}
		}
		else if(GPUInstancerPrefab && m_Material && m_HexSideType == Types.HexSideType.Road)
		{
			GPUInstancerAPI.UpdateVariation<Vector4>(GPUInstancerPrefabManager, GPUInstancerPrefab, "gpuiFloat4Variation", (new Vector4(fFog, fSnow, fPaved, fDesert)));
		}
	}

	private float fSnow
	{
		get
		{
			if(m_bSnow)	{return 1;}
			else 		{return 0;}
		}
	}

	private float fFog
	{
		get
		{
			if(m_bFog)	{return 1;}
			else 		{return 0;}
		}
	}

	private float fPaved
	{
		get
		{
			if(m_bPaved)	{return 1;}
			else 			{return 0;}
		}
	}

	public void DesertOn(bool b)
	{
		m_bDesert = b;
	}

	/// <summary>
	/// Desert shading is suppressed on paved roads: desert on and paved on still gives 0.
	/// </summary>
	private float fDesert
	{
		get
		{
			if(m_bDesert && !m_bPaved) {return 1;}
			else 			{return 0;}
		}
	}

	/// <summary>
	/// Toggling fog on a paved tile also clears its snow flag, so a paved road loses snow here even
	/// if SnowOn(true) ran earlier.
	/// </summary>
	public void ShowFog()
	{
		m_bFog = true;
		if(m_bPaved)
		{
			m_bSnow = false;
		}
		if(!m_Material)
		{
			getMaterial();
		}
		if(m_Material)
		{
			if(m_HexSideType == Types.HexSideType.Road)
			{
				m_Material.SetVector("_Variation", new Vector4(fFog, fSnow, fPaved, fDesert));
			}
			else
			{
				m_Material.SetVector("_Variation", new Vector4(fFog, fSnow, fDesert, 0));
			}
		}
	}


	public void HideFog()
	{
		m_bFog = false;
		if(m_bPaved)
		{
			m_bSnow = false;
		}
		if(m_Material == null)
		{
			getMaterial();
		}
		if(m_Material)
		{
			if(m_HexSideType == Types.HexSideType.Road)
			{
				m_Material.SetVector("_Variation", new Vector4(fFog, fSnow, fPaved, fDesert));
			}
			else
			{
				m_Material.SetVector("_Variation", new Vector4(fFog, fSnow, fDesert, 0));
			}
		}
	}

	/// <summary>
	/// Runs only while m_Renderer is unset. It caches the collider, the renderer and the renderer's
	/// per-object material instance together.
	/// </summary>
	private void getMaterial()
	{
		if (m_Renderer == null)
		{
			MeshCollider = GetComponent<MeshCollider>();
			m_Renderer = GetComponent<MeshRenderer>();
			
			if(m_Renderer != null)
			{
				m_Material = m_Renderer.material;
			}
			else
			{
				Debug.Log("Null in getMaterial " + name);
			}
		}
	}
	
	/// <summary>
	/// Renderer.material creates a per-object material copy that Unity does not free on its own, so
	/// it is destroyed with the tile.
	/// </summary>
	void OnDestroy() {
		Destroy (m_Material);
	}
	
	/// <summary>
	/// Appends "1" for true and "0" for false and returns the new string.
	/// </summary>
	private string AddBool(string s, bool b)
	{
		if(b)
		{
			s += "1";
		}
		else
		{
			s += "0";
		}
		return s;
	}
} // Road_Tile
