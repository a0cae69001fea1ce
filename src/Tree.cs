/*
 * Drives one vegetation or terrain prop placed on a hex, such as trees, brush, rocks, hamada,
 * cactus or shell holes. The Init variants set position and yaw, parent the object under the
 * MapLoader's fog or no-fog folder, register it with MapLoader.aTrees and, in most cases, with the
 * hex. They also enable colliders only while editing. Fog and snow are packed into a (fog, snow,
 * 0, 0) vector and written to the material, or through GPU Instancer after InitGPUI has registered
 * a variation. sGetTreeValues serializes the placement, and SetToBocageHexSide attaches the tree
 * to a bocage hedge on its side.
 */
using UnityEngine;
using Types;
using System.Resources;
using System.Globalization;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using GPUInstancer;

public class Tree : MonoBehaviour
{
	/// <summary>
	/// Selects collider kind, snow rules and the special cases used throughout the class. ShellHole
	/// skips fog, colliders and GPU instancing.
	/// </summary>
	public TreeType treeType;
	
	[HideInInspector]
	public int nID;
	[HideInInspector]
	public float fEulerRotation;
	
	[HideInInspector]
	private MeshRenderer[] m_Renderer;
	[HideInInspector]
	private SelectedHexside m_SelectedHexside = SelectedHexside.None;

	private GPUInstancerPrefab GPUInstancerPrefab;
	private GPUInstancerPrefabManager GPUInstancerPrefabManager;
	private bool m_bFog = false;
	private bool m_bSnow = false;
	private Hex m_h;
	private bool m_bIsShown;
	private Material m_Material;
	private Material FogMaterial;
	private bool bColidersSet;
	private CapsuleCollider[] aCollider;
	private SphereCollider[] aSphereCollider;
	private MeshCollider[] aMeshCollider;
	private Vector3 pos;
	/// <summary>
	/// Set only by InitGPUI. It decides whether ShowFog and HideFog use the instancer or the
	/// material.
	/// </summary>
	private bool m_bHasGPUI;

	public SelectedHexside SelectedHexside{
        get{
            return m_SelectedHexside;
        }
        set{
            m_SelectedHexside = value;
        }
    }

	public GPUInstancerPrefabPrototype GPUInstancerPrefabPrototype
	{
		get
		{
			return GetComponent<GPUInstancerPrefab>().prefabPrototype;
		}
	}
	
	/// <summary>
	/// Mud never takes snow, whatever b is.
	/// </summary>
	public void SnowOn(bool b)
	{
		if(treeType != TreeType.Mud)
		{
			m_bSnow = b;
		}
		else
		{
			m_bSnow = false;
		}
		if(!GPUInstancerPrefab)
		{
			if(m_Material == null)
			{
				getMaterial();
			}
			if(m_Material)
			{
				m_Material.SetVector("_Variation", new Vector4(fFog, fSnow, 0, 0));
			}
		}
		else if(GPUInstancerPrefab)
		{
			GPUInstancerAPI.UpdateVariation<Vector4>(GPUInstancerPrefabManager, GPUInstancerPrefab, "gpuiFloat4Variation", (new Vector4(fFog, fSnow, 0, 0)));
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


	/// <summary>
	/// Brush and Marsh report a fixed radius of 1. Other types use the first capsule collider's
	/// radius, and any failure, such as no capsule array or an empty one, falls back to 1.
	/// </summary>
	public float Radius
	{
		get
		{
			if(treeType == TreeType.Brush || treeType == TreeType.Marsh)
			{
				return 1;
			}
			getCollider();
			try
			{
				return aCollider[0].radius;
			}
			catch
			{
				return 1;
			}
		}
	}

	/// <summary>
	/// Standard placement. The height is forced to -0.57 whatever _Pos.y is, and the tree is added
	/// to both the MapLoader and the hex lists.
	/// </summary>
	public void Init(int _nID, MapLoader _MapLoader, Hex h, Material _FogMaterial, float _fEulerRotation, Vector3 _Pos)
	{
		m_h = h;
		nID = _nID;
		transform.parent = _MapLoader.TreesNoFogFolder.transform;
		float yOffSet = -0.57f;
		
		_Pos.y = yOffSet;
		
		fEulerRotation = _fEulerRotation;
		Vector3 vTreeRotation = new Vector3(0, fEulerRotation, 0);
		gameObject.transform.position = _Pos;
		gameObject.transform.eulerAngles = vTreeRotation;
		pos = gameObject.transform.position;
		
		FogMaterial = _FogMaterial;
		
		// The collider arrays must be fetched before ColliderOff or ColliderOn, which only touch
		// arrays that are non-null.
		getCollider();
		
		if(!_MapLoader.bIsMapOrScenarioEdit)
		{
			ColliderOff();
		}
		else
		{
			ColliderOn();
		}
		
		_MapLoader.aTrees.Add(this);
		
		h.aTrees.Add(this);
		
		getMaterial();
		m_bIsShown = true;
	}

	/// <summary>
	/// For Top, MiddleRight and Bottom, if the hex has a hedge on that side of Bocage type, the
	/// tree joins the hedge's fog or non-fog list according to m_bFog. Other sides, or a missing or
	/// non-bocage hedge, add nothing.
	/// </summary>
	public void SetToBocageHexSide()
	{
		if(m_SelectedHexside == SelectedHexside.Top)
		{
			if(m_h.NO_WallHedge != null)
			{
				if(m_h.NO_WallHedge.HexSideType == Types.HexSideType.Bocage)
				{
					if(m_bFog) 
					{
						m_h.NO_WallHedge.aBocageFogTrees.Add(this);
					}
					else
					{
						m_h.NO_WallHedge.aBocageTrees.Add(this);
					}
				}
			}
		}
		else if(m_SelectedHexside == SelectedHexside.MiddleRight)
		{
			if(m_h.O_WallHedge != null)
			{
				if(m_h.O_WallHedge.HexSideType == Types.HexSideType.Bocage)
				{
					if(m_bFog)
					{
						m_h.O_WallHedge.aBocageFogTrees.Add(this);
					}
					else
					{
						m_h.O_WallHedge.aBocageTrees.Add(this);
					}
				}
			}
		}
		else if(m_SelectedHexside == SelectedHexside.Bottom)
		{
			if(m_h.SO_WallHedge != null)
			{
				if(m_h.SO_WallHedge.HexSideType == Types.HexSideType.Bocage)
				{
					if(m_bFog)
					{
						m_h.SO_WallHedge.aBocageFogTrees.Add(this);
					}
					else
					{
						m_h.SO_WallHedge.aBocageTrees.Add(this);
					}
				}
			}
		}
	}

	/// <summary>
	/// Bocage placement keeps _Pos as given, picks the parent folder from bFog and is not added to
	/// h.aTrees. It also skips collider and material setup.
	/// </summary>
	public void InitBocage(int _nID, MapLoader _MapLoader, Hex h, float _fEulerRotation, Vector3 _Pos, bool bFog, SelectedHexside selectedHexside)
	{
		nID = _nID;
		
		m_h = h;
		
		m_bFog = bFog;

		m_SelectedHexside = selectedHexside;
		
		if(bFog)
		{
			transform.parent = _MapLoader.TreesFogFolder.transform;
		}
		else
		{
			transform.parent = _MapLoader.TreesNoFogFolder.transform;
		}

		fEulerRotation = _fEulerRotation;
		Vector3 vTreeRotation = new Vector3(0, fEulerRotation, 0);
		gameObject.transform.position = _Pos;
		gameObject.transform.eulerAngles = vTreeRotation;
		pos = gameObject.transform.position;
		
		FogMaterial = null;
		
		_MapLoader.aTrees.Add(this);

		m_bIsShown = true;
	}

	/// <summary>
	/// Same as the first Init except that the height is not overridden and no fog material is kept.
	/// </summary>
	public void Init(int _nID, MapLoader _MapLoader, Hex h, float _fEulerRotation, Vector3 _Pos)
	{
		nID = _nID;
		
		m_h = h;
		
		h.aTrees.Add(this);
		
		transform.parent = _MapLoader.TreesNoFogFolder.transform;

		fEulerRotation = _fEulerRotation;
		Vector3 vTreeRotation = new Vector3(0, fEulerRotation, 0);
		gameObject.transform.position = _Pos;
		gameObject.transform.eulerAngles = vTreeRotation;
		pos = gameObject.transform.position;
		
		FogMaterial = null;
		
		getCollider();
		
		if(!_MapLoader.bIsMapOrScenarioEdit)
		{
			ColliderOff();
		}
		else
		{
			ColliderOn();
		}
		
		_MapLoader.aTrees.Add(this);

		m_bIsShown = true;

		RaycastHit hit;
        // Hamada casts a ray down up to 15 units on the hill layer. Only a hit whose normal has a
        // nonzero x moves the object onto the hit point.
        if (treeType == TreeType.Hamada && Physics.Raycast(pos, Vector3.down, out hit, 15.0f, (int)_MapLoader.HillLayerMask) && hit.normal.x != 0)
        {
            transform.position = hit.point;
            transform.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
            transform.eulerAngles = vTreeRotation;
		}
	}
	
	/// <summary>
	/// The variation slot is created with a zero vector. Later UpdateVariation calls from SnowOn,
	/// ShowFog and HideFog write into this slot.
	/// </summary>
	public void InitGPUI(MapLoader _MapLoader)
	{
		if(treeType != TreeType.ShellHole)
		{
			GPUInstancerPrefab = GetComponent<GPUInstancerPrefab>();
			if(GPUInstancerPrefab)
			{
				m_bHasGPUI = true;
				GPUInstancerPrefabManager = _MapLoader.prefabManager;
				_MapLoader.asteroidInstances.Add(GPUInstancerPrefab);
				GPUInstancerPrefab.AddVariation<Vector4>("gpuiFloat4Variation", (new Vector4(0, 0, 0, 0)));
			}
			getMaterial();
		}
	}

	/// <summary>
	/// Produces "S;Z;nID;x;y;z;rotation;type;side;" with a trailing separator. Floats use
	/// round-trip "R" format in the invariant culture, so the decimal point is always '.'.
	/// </summary>
	public string sGetTreeValues(Hex h)
	{
		string s = string.Format("{0};{1};", h.S, h.Z);

		CultureInfo customCulture = System.Globalization.CultureInfo.InvariantCulture;
		float f1, f2, f3;
		int n1, n2;
		
		f1 = this.transform.position.x;
		f2 = this.transform.position.y;
		f3 = this.transform.position.z;

		n1 = (int)treeType;
		n2 = (int)m_SelectedHexside;

		s += nID.ToString() + ";" 
			+ f1.ToString("R", customCulture) + ";" 
			+ f2.ToString("R", customCulture) + ";" 
			+ f3.ToString("R", customCulture) + ";" 
			+ fEulerRotation.ToString("R", customCulture) + ";" 
			+ n1.ToString() + ";"
			+ n2.ToString() + ";";

		return s;
	}
	
	/// <summary>
	/// Shell holes ignore fog entirely. Otherwise the flag is stored and sent to either the
	/// material or the instancer.
	/// </summary>
	public void ShowFog()
	{
		if(treeType == TreeType.ShellHole)
		{
			return;
		}

		if(!m_bHasGPUI)
		{
			m_bFog = true;
			if(m_Material)
			{
				m_Material.SetVector("_Variation", new Vector4(fFog, fSnow, 0, 0));
			}
		}
		else
		{
			m_bFog = true;
			if(GPUInstancerPrefab)
			{
				GPUInstancerAPI.UpdateVariation<Vector4>(GPUInstancerPrefabManager, GPUInstancerPrefab, "gpuiFloat4Variation", (new Vector4(fFog, fSnow, 0, 0)));
			}
		}

	}

	public void HideFog()
	{
		if(treeType == TreeType.ShellHole)
		{
			return;
		}

		if(!m_bHasGPUI)
		{
			m_bFog = false;
			if(m_Material)
			{
				m_Material.SetVector("_Variation", new Vector4(fFog, fSnow, 0, 0));
			}
		}
		else
		{
			m_bFog = false;
			if(GPUInstancerPrefab)
			{
				GPUInstancerAPI.UpdateVariation<Vector4>(GPUInstancerPrefabManager, GPUInstancerPrefab, "gpuiFloat4Variation", (new Vector4(fFog, fSnow, 0, 0)));
			}
		}
	}

	/// <summary>
	/// Takes the first MeshRenderer among the object and its children. Reading .material gives that
	/// renderer its own material instance, which OnDestroy frees.
	/// </summary>
	private void getMaterial()
	{
		m_Renderer = GetComponentsInChildren<MeshRenderer>();
		m_Material = m_Renderer[0].material;
	}

	void OnDestroy() {
		Destroy (m_Material);
	}

	/// <summary>
	/// Fetches the colliders once, guarded by bColidersSet. Brush uses SphereColliders, Rock uses
	/// CapsuleColliders on the object itself, Hamada and Cactus use MeshColliders, and every other
	/// type uses CapsuleColliders from the object and its children.
	/// </summary>
	public void getCollider()
	{
		if(treeType == TreeType.ShellHole)
		{
			return;
		}
		if(bColidersSet)
		{
			return;
		}
		if(treeType == TreeType.Brush)
		{
			aSphereCollider = GetComponents<SphereCollider>();
		}
		else if(treeType == TreeType.Rock)
		{
			aCollider = GetComponents<CapsuleCollider>();
		}
		else if(treeType == TreeType.Hamada || treeType == TreeType.Cactus)
		{
			aMeshCollider = GetComponents<MeshCollider>();
		}
		else
		{
			aCollider = GetComponentsInChildren<CapsuleCollider>();
		}
		bColidersSet = true;
	}

	/// <summary>
	/// Non-Brush types enable whichever capsule and mesh arrays were fetched; Brush enables its
	/// sphere colliders.
	/// </summary>
	public void ColliderOn()
	{
		if(treeType == TreeType.ShellHole)
		{
			return;
		}
		if(treeType != TreeType.Brush)
		{
			if(aCollider != null)
			{
				foreach(CapsuleCollider col in aCollider)
				{
					col.enabled = true;
				}
			}
			if(aMeshCollider != null)
			{
				foreach(MeshCollider col in aMeshCollider)
				{
					col.enabled = true;
				}
			}
		}
		else
		{
			foreach(SphereCollider col in aSphereCollider)
			{
				col.enabled = true;
			}
		}
	}

	/// <summary>
	/// Disables every collider array that was fetched. Mesh colliders are only touched for Hamada
	/// and Cactus.
	/// </summary>
	public void ColliderOff()
	{
		if(treeType == TreeType.ShellHole)
		{
			return;
		}
		if(treeType == TreeType.Hamada || treeType == TreeType.Cactus)
		{
			if(aMeshCollider != null)
			{
				foreach(MeshCollider col in aMeshCollider)
				{
					col.enabled = false;
				}
			}
		}

		if(aCollider != null)
		{
			foreach(CapsuleCollider col in aCollider)
			{
				col.enabled = false;
			}
		}

		if(aSphereCollider != null)
		{
			foreach(SphereCollider col in aSphereCollider)
			{
				col.enabled = false;
			}
		}
	}
} // Tree
