/*
 * Marks a hex as a possible AI gun position. It keeps the hex it sits on, the hex it came from and
 * its facing, and draws a position marker and a firing-arc marker. SetValue fills the data first.
 * SetOnHex and RemoveOnHex then register or clear this marker in the hex's own slot. The Show
 * methods switch materials on both renderers to show the active, inactive or not-placeable state.
 */
using UnityEngine;

public class AI_Gun_Location : MonoBehaviour {

	public MeshRenderer PositionRenderer;
	public MeshRenderer ArcRenderer;

	public Material PositionNotPlacabel_Material;

	public Material PositionActive_Material;
	public Material PositionNonActive_Material;
	public Material ArcActive_Material;
	public Material ArcNonActive_Material;


	private Camera m_MainCamera;

	private int m_nVictoryPoints;
	public bool bEditVictoryLocation = false;

	public Hex hSetupHex;
	private bool bIsBuilding;
	public Hex OriginalHex;
	private World world;


	Types.VehicleDirection m_vehicleDirection;
	public Types.VehicleDirection Direction
	{
		get
		{
			return m_vehicleDirection;
		}
	}

	string sDebug
	{
		get
		{
			return " " + hSetupHex.sName;
		}
	}

	/// <summary>
	/// hSetupHex must already be set by SetValue, or this dereferences null.
	/// </summary>
	public void SetOnHex()
	{
		hSetupHex.AI_Gun_Location = this;
	}
	public void RemoveOnHex()
	{
		hSetupHex.AI_Gun_Location = null;
	}

	int nBuildingID = -1;
	public void SetValue(Hex h, Hex _OriginalHex, Types.VehicleDirection _vehicleDirection)
	{
		hSetupHex = h;
		OriginalHex = _OriginalHex;
		m_vehicleDirection = _vehicleDirection;


	}

	public void ShowActive()
	{
		// Only the position renderer is null-checked, so the arc renderer must be assigned
		// whenever the position one is.
		if (PositionRenderer) 
		{
			PositionRenderer.enabled = true;
			ArcRenderer.enabled = true;

			PositionRenderer.material = PositionActive_Material;
			ArcRenderer.material = ArcActive_Material;
		}
	}

	public void ShowNonActive()
	{
		if (PositionRenderer) 
		{
			PositionRenderer.enabled = true;
			ArcRenderer.enabled = true;

			PositionRenderer.material = PositionNonActive_Material;
			ArcRenderer.material = ArcNonActive_Material;
		}
	}

	public void ShowNotPlacabel()
	{
		if (PositionRenderer) 
		{
			PositionRenderer.enabled = true;
			ArcRenderer.enabled = true;

			PositionRenderer.material = PositionNotPlacabel_Material;
			// The arc reuses the position's not-placeable material, so both parts look the same in
			// this state.
			ArcRenderer.material = PositionNotPlacabel_Material;
		}
	}

	/// <summary>
	/// Unlike the Show methods, Hide checks neither renderer, so both must be assigned.
	/// </summary>
	public void Hide()
	{
		PositionRenderer.enabled = false;
		ArcRenderer.enabled = false;
	}

}
