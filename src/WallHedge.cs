/*
 * Controls one hex-side piece. Init records the piece on its hex under the chosen hexside slot,
 * adjusts it according to its HexSideType, and adds it to the map loader's list. Show, Hide,
 * ShowFog and HideFog work through the renderer and its material, which getMaterial fetches lazily
 * if they run before Init. InitGPUI registers the piece with the map loader's GPU instancing list
 * when both components exist, and OnDestroy destroys the material.
 */
using UnityEngine;
using System.Collections.Generic;
using GPUInstancer;

public class WallHedge : MonoBehaviour
{
	public Types.HexSideType HexSideType;

	MeshRenderer MeshRenderer;
	MeshCollider m_MeshCollider;
	Color ColorNormal, ColorFog;
	/// <summary>
	/// m_Material comes from MeshRenderer.material, which gives this renderer its own material
	/// instance. Colour and fog changes therefore affect only this piece, and OnDestroy destroys
	/// that instance.
	/// </summary>
	Material m_Material;

	/// <summary>
	/// Set in Init for walls and bocage when the two hexes differ in elevation or either one is
	/// marsh or shallow water; nothing in this class resets it to false.
	/// </summary>
	bool m_bAtDepressionHex;

	[HideInInspector]
	public List<Tree> aBocageTrees = new List<Tree>();
	[HideInInspector]
	public List<Tree> aBocageFogTrees = new List<Tree>();

	Types.SelectedHexside m_SelectedHexside;

	GPUInstancerPrefab GPUInstancerPrefab;
	GPUInstancerPrefabManager GPUInstancerPrefabManager;
	bool m_bHasGPUI;

	public MeshCollider TheMeshCollider => m_MeshCollider;
	public bool bAtDepressionHex => m_bAtDepressionHex;
	public Types.SelectedHexside SelectedHexside { get => m_SelectedHexside; set => m_SelectedHexside = value; }

	public void Start() {}
	public void Show()
	{
		// Fetching on first use lets Show and Hide work before any Init has run.
		if (MeshRenderer == null) getMaterial();

		MeshRenderer.enabled = true;
	}

	public void Hide()
	{
		if (MeshRenderer == null) getMaterial();
		MeshRenderer.enabled = false;
	}

	public void Init() { getMaterial(); }

	public void Init(MapLoader mapLoader, Hex h, Types.SelectedHexside sh)
	{
		m_SelectedHexside = sh;

		getMaterial();

		// Only Top, MiddleRight and Bottom are stored on the hex, in its NO_, O_ and SO_ slots;
		// other hexsides are not recorded on h.
		switch (sh)
		{
			case Types.SelectedHexside.Top: h.NO_WallHedge = this; break;
			case Types.SelectedHexside.MiddleRight: h.O_WallHedge = this; break;
			case Types.SelectedHexside.Bottom: h.SO_WallHedge = this; break;
		}

		m_MeshCollider = GetComponent<MeshCollider>();
		if (HexSideType == Types.HexSideType.Wall ||
			HexSideType == Types.HexSideType.Bocage)
		{
			m_MeshCollider.enabled = true;
			m_MeshCollider.convex = true;

			Hex hex = GetHexInDirection(h, sh);
			// A bocage between a Zero hex and a Hill_1 neighbour sets the flag. With no neighbour,
			// the flag is set only if h itself is marsh or shallow water.
			if (hex != null && h.Elevation != hex.Elevation) m_bAtDepressionHex = true;
			if (h.terrainType == Types.TerrainType.Marsh ||
				(hex != null && hex.terrainType == Types.TerrainType.Marsh))
				m_bAtDepressionHex = true;
			if (h.terrainType == Types.TerrainType.ShallowWater ||
				(hex != null && hex.terrainType == Types.TerrainType.ShallowWater))
				m_bAtDepressionHex = true;
		}
		else if (HexSideType == Types.HexSideType.Cliff)
		{
			Hex hex = GetHexInDirection(h, sh);
			// A missing neighbour counts as Undefined. The piece turns 180 degrees about the
			// vertical axis when the neighbour ranks above h. For example, h at Zero with a Hill_2
			// neighbour rotates, while a missing neighbour rotates nothing unless h is Undefined.
			if (bIsHigherElevation(h.Elevation, hex != null ? hex.Elevation : Types.ElevationType.Undefined))
			{
				gameObject.transform.Rotate(Vector3.up, 180.0F);
			}
		}
		else if (HexSideType == Types.HexSideType.Dune)
		{
			// Dunes have their fog switched off as soon as they are created.
			HideFog();
		}
		mapLoader.aWallsHedges.Add(this);
	}

	public GPUInstancerPrefabPrototype GPUInstancerPrefabPrototype
	{
		get
		{
			GPUInstancerPrefab prefab = GetComponent<GPUInstancerPrefab>();
			if (prefab != null) return prefab.prefabPrototype;
			else
			{
				Debug.Log("Null " + name);
				return null;
			}
		}
	}

	public void InitGPUI(MapLoader _mapLoader)
	{
		GPUInstancerPrefab = GetComponent<GPUInstancerPrefab>();
		GPUInstancerPrefabManager = _mapLoader.prefabManager;
		getMaterial();

		// Unity objects convert to bool as "not destroyed and not null", so GPUI is flagged only
		// when both the component and the manager exist.
		if (GPUInstancerPrefab && GPUInstancerPrefabManager)
		{
			m_bHasGPUI = true;
			_mapLoader.asteroidInstances.Add(GPUInstancerPrefab);
		}
	}


	public void ShowPlacable(bool bPlaceAble)
	{
		if (bPlaceAble)
		{
			// Placement preview tints the piece white when it can be placed and magenta when it
			// cannot, then shows it.
			if (m_Material) m_Material.SetColor("_BaseColor", Color.white);
		}
		else
		{
			if (m_Material) m_Material.SetColor("_BaseColor", Color.magenta);
		}
		Show();
	}

	public void ShowFog()
	{
		if (MeshRenderer == null) getMaterial();

		if (m_Material != null)
		{
			// Only the first component of _Variation differs between fog (1) and no fog (0).
			m_Material.SetVector("_Variation", new Vector4(1.0f, 0.0f, 1.0f, 0.0f));
		}
	}

	public void HideFog()
	{
		if (MeshRenderer == null) getMaterial();

		if (m_Material != null)
		{
			m_Material.SetVector("_Variation", new Vector4(0.0f, 0.0f, 1.0f, 0.0f));
		}
	}

	void getMaterial()
	{
		MeshRenderer = GetComponent<MeshRenderer>();
		if (MeshRenderer != null)
		{
			m_Material = MeshRenderer.material;
		}
		else
		{
			Debug.Log("Null in getMaterial " + name);
		}
	}

	void OnDestroy()
	{
		Destroy(m_Material);
	}

	/// <summary>
	/// Returns true when there ranks above here in the order Depression, Zero, Hill_1 to Hill_4. An
	/// Undefined here always returns true, and Hill_4 never does.
	/// </summary>
	static bool bIsHigherElevation(Types.ElevationType here, Types.ElevationType there)
	{
		switch (here)
		{
			case Types.ElevationType.Undefined:
				return true;
			case Types.ElevationType.Depression:
				if (there == Types.ElevationType.Zero ||
					there == Types.ElevationType.Hill_1 ||
					there == Types.ElevationType.Hill_2 ||
					there == Types.ElevationType.Hill_3 ||
					there == Types.ElevationType.Hill_4) return true;
				break;
			case Types.ElevationType.Zero:
				if (there == Types.ElevationType.Hill_1 ||
					there == Types.ElevationType.Hill_2 ||
					there == Types.ElevationType.Hill_3 ||
					there == Types.ElevationType.Hill_4) return true;
				break;
			case Types.ElevationType.Hill_1:
				if (there == Types.ElevationType.Hill_2 ||
					there == Types.ElevationType.Hill_3 ||
					there == Types.ElevationType.Hill_4) return true;
				break;
			case Types.ElevationType.Hill_2:
				if (there == Types.ElevationType.Hill_3 ||
					there == Types.ElevationType.Hill_4) return true;
				break;
			case Types.ElevationType.Hill_3:
				if (there == Types.ElevationType.Hill_4) return true;
				break;
			case Types.ElevationType.Hill_4:
				break;
		}

		return false;
	}

	/// <summary>
	/// Maps the three stored hexsides to h's neighbour fields; any other hexside yields null.
	/// </summary>
	static Hex GetHexInDirection(Hex h, Types.SelectedHexside sh)
	{
		switch (sh)
		{
			case Types.SelectedHexside.Top: return h.hNO;
			case Types.SelectedHexside.MiddleRight: return h.hO;
			case Types.SelectedHexside.Bottom: return h.hSO;
		}

		return null;
	}
}
