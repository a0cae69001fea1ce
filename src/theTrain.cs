/*
 * Sets up a two-point spline for one of two trains. Init enables the spline components and runs
 * the spline between the centres of two fixed hexes chosen by nTrain.
 */
using UnityEngine;
using Dreamteck.Splines;

public class theTrain : MonoBehaviour
{
	public Motion_Smoke Top_Motion_SmokePrefab;
	public Motion_Smoke Wheels_Motion_SmokePrefab;

	SplineComputer SplineComputer;
	SplineFollower SplineFollower;

	public void Init(HexField hexField, int nTrain)
	{
		Hex h1 = null, h2 = null;

		SplineComputer = GetComponent<SplineComputer>();
		SplineComputer.enabled = true;
		SplineFollower = GetComponent<SplineFollower>();
		SplineFollower.enabled = true;

		if (nTrain == 1)
		{
			h1 = hexField.getHex(1, 29);
			h2 = hexField.getHex(44, 7);
		}
		else if (nTrain == 2)
		{
			h1 = hexField.getHex(32, 29);
			h2 = hexField.getHex(32, 50);
		}

		// nTrain must be 1 or 2; any other value leaves h1 null when its centre is read.
		SplinePoint[] sp = new SplinePoint[2];
		sp[0] = new SplinePoint(h1.getCenter());
		sp[1] = new SplinePoint(h2.getCenter());

		SplineComputer.SetPoints(sp);
	}
}
