/*
 * Marks a hex as a possible AI hidden position, with a position marker and a question-mark marker
 * drawn over it. SetValue records the current and original hexes. SetOnHex and RemoveOnHex
 * register or clear this marker on the current hex. The Show methods enable both renderers with
 * the material for the active, inactive or not-placeable state.
 */
using UnityEngine;

public class AI_HIP_Location : MonoBehaviour {

	public MeshRenderer PositionRenderer;
	public MeshRenderer QuestionMarksRenderer;

	public Material PositionActive_Material;
	public Material PositionNonActive_Material;
	public Material QuestionMarkActive_Material;
	public Material QuestionMarkNonActive_Material;

	public Material PositionNotPlaceable_Material;


	private Camera m_MainCamera;

	private int m_nVictoryPoints;

	public Hex hSetupHex;
	private bool bIsBuilding;
	public Hex OriginalHex;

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
		hSetupHex.AI_HIP_Location = this;
	}
	public void RemoveOnHex()
	{
		hSetupHex.AI_HIP_Location = null;
	}

	int nBuildingID = -1;
	public void SetValue(Hex h, Hex _OriginalHex)
	{
		hSetupHex = h;
		OriginalHex = _OriginalHex;


	}

	/// <summary>
	/// True while the current hex equals the original one. For example, it is true right after
	/// SetValue(h, h) and false after SetValue(other, h).
	/// </summary>
	public bool bIsOriginalLocation
	{
		get 
		{
			return (hSetupHex == OriginalHex);  
		}
	}

	/// <summary>
	/// Each renderer is checked separately, so a marker without its question marks still shows its
	/// position.
	/// </summary>
	public void ShowActive()
	{
		if (PositionRenderer) 
		{
			PositionRenderer.enabled = true;
			PositionRenderer.material = PositionActive_Material;
		}
		if (QuestionMarksRenderer) 
		{
			QuestionMarksRenderer.enabled = true;
			QuestionMarksRenderer.material = QuestionMarkActive_Material;
		}
	}

	public void ShowNotPlacabel()
	{
		if (PositionRenderer) 
		{
			PositionRenderer.enabled = true;
			PositionRenderer.material = PositionNotPlaceable_Material;
		}
		if (QuestionMarksRenderer) 
		{
			QuestionMarksRenderer.enabled = true;
			// The question marks take the position's not-placeable material too, so the whole
			// marker shows one colour in this state.
			QuestionMarksRenderer.material = PositionNotPlaceable_Material;
		}
	}

	public void ShowNonActive()
	{
		if (PositionRenderer) 
		{
			PositionRenderer.enabled = true;
			PositionRenderer.material = PositionNonActive_Material;
		}
		if (QuestionMarksRenderer) 
		{
			QuestionMarksRenderer.enabled = true;
			QuestionMarksRenderer.material = QuestionMarkNonActive_Material;
		}
	}

	/// <summary>
	/// Hide skips the null checks that the Show methods make, so both renderers must be assigned.
	/// </summary>
	public void Hide()
	{
		PositionRenderer.enabled = false;
		QuestionMarksRenderer.enabled = false;
	}

}
