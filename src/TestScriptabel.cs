/*
 * ScriptableObject holding a name, hatch sprites, a value and a unit type; CompareTo returns a
 * negative value when its own nCompare is larger, reversing the usual order.
 */
using UnityEngine;

public class TestScriptabel : ScriptableObject, System.IComparable<VehicleValuesInput>
{
	public string sName = "";
	[HideInInspector]
	public int nCompare;
	public Sprite Hatch_Closed_Sprite;
	public Sprite Hatch_Open_Sprite;
	public int Value;

	public Types.UnitType UnitType;

	public int CompareTo(VehicleValuesInput that)
	{
		return that.nCompare.CompareTo(nCompare);
	}

}
