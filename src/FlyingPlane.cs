/*
 * Flies a plane model of one nationality along a spline built from a hex path, and hands off to
 * the dive-bomb cutscene part of the way along. StartPlane stores the world and target and turns
 * on the chosen nationality's meshes. It then turns each path hex into a point at height 40, fits
 * a B-spline through the points and adds a one-shot trigger up to five hexes before the target.
 * When the follower passes that trigger, OnEnterBombRunHex slows the plane, hides it and asks the
 * world to start the dive bomb. Reaching the end clears the nationality and tells the strategic
 * map the plane is flying off.
 */
using UnityEngine;
using Dreamteck.Splines;
using System.Collections.Generic;
using Influence;

public class FlyingPlane : MonoBehaviour {

	SplineFollower m_SplineFollower;
	SplineComputer m_SplineComputer;

	Types.Nationality m_nationality = Types.Nationality.American;

	[Header("American Plane")]
	public MeshRenderer AmericanPlane;
	public MeshRenderer AmericanPropeller;
	public MeshRenderer AmericanCockpit;
	public MeshRenderer AmericanPilot_1;
	public MeshRenderer AmericanSeats;
	public MeshRenderer[] AmericanRockets;

	[Header("German Plane")]
	public MeshRenderer GermanPlane;
	public MeshRenderer GermanPropeller;
	public MeshRenderer GermanCockpit;
	public MeshRenderer GermanPilot_1;
	public MeshRenderer GermanPilot_2;
	public MeshRenderer GermanSeats;
	public MeshRenderer GermanBomb;

	[Header("Russian Plane")]
	public MeshRenderer RussianPlane;
	public MeshRenderer RussianPropeller;
	public MeshRenderer RussianCockpit;
	public MeshRenderer RussianPilot_1;
	public MeshRenderer RussianPilot2;
	public MeshRenderer RussianSeats;
	public MeshRenderer[] RussianBombs;

	private UnityEngine.Events.UnityAction EnterBombRunHex;
	private UnityEngine.Events.UnityAction EnterStrafingRunHex;
	/// <summary>
	/// Enables or disables every American mesh, including each rocket in the array.
	/// </summary>
	void switchOnAmerican(bool bOn)
	{
		AmericanPlane.enabled = bOn;
		AmericanPropeller.enabled = bOn;
		AmericanCockpit.enabled = bOn;
		AmericanPilot_1.enabled = bOn;
		AmericanSeats.enabled = bOn;
		foreach (MeshRenderer m in AmericanRockets) {
			m.enabled = bOn;
		}
	}

	void switchOnGerman(bool bOn)
	{
		GermanPlane.enabled = bOn;
		GermanPropeller.enabled = bOn;
		GermanCockpit.enabled = bOn;
		GermanPilot_1.enabled = bOn;
		GermanPilot_2.enabled = bOn;
		GermanSeats.enabled = bOn;
		GermanBomb.enabled = bOn;
	}

	void switchOnRussian(bool bOn)
	{
		RussianPlane.enabled = bOn;
		RussianPropeller.enabled = bOn;
		RussianPilot_1.enabled = bOn;
		RussianPilot2.enabled = bOn;
		RussianSeats.enabled = bOn;
		foreach (MeshRenderer m in RussianBombs) {
			m.enabled = bOn;
		}
	}

	/// <summary>
	/// Leaves only the current nationality's set switched on. Undefined turns all three sets off,
	/// which is how OnEndReached makes the plane vanish.
	/// </summary>
	void SetNationality()
	{
		switch (m_nationality) {
		case Types.Nationality.American:
			switchOnAmerican (true);
			switchOnGerman (false);
			switchOnRussian (false);
			break;
		case Types.Nationality.German:
			switchOnGerman (true);
			switchOnAmerican (false);
			switchOnRussian (false);
			break;
		case Types.Nationality.Russian:
			switchOnRussian (true);
			switchOnAmerican (false);
			switchOnGerman (false);
			break;
		case Types.Nationality.Undefined:
			switchOnAmerican (false);
			switchOnGerman (false);
			switchOnRussian (false);
			break;
		default:
			break;
		}
	}
		
	private int nForward;
	/// <summary>
	/// Restores the cruise speed of 32 after the slowdown in OnEnterBombRunHex and shows the meshes
	/// for the stored nationality. DiveBomb calls this through world.FlyingPlane when its cutscene
	/// stops.
	/// </summary>
	public void Show()
	{
		m_SplineFollower.followSpeed = 32.0f;
		SetNationality ();
	}

	public void Hide()
	{
		switchOnAmerican (false);
		switchOnGerman (false);
		switchOnRussian (false);
	}

	/// <summary>
	/// Start has to run before StartPlane, because StartPlane uses the spline components and
	/// trigger delegates created here.
	/// </summary>
	private void Start () {

		m_SplineFollower = GetComponent<SplineFollower>();
		m_SplineComputer = GetComponent<SplineComputer> ();
		m_SplineComputer.type = Spline.Type.BSpline;

		m_SplineFollower.resolution = 0.75;
		m_SplineFollower.onEndReached += OnEndReached;


		// The delegates are created once and kept in fields, so every StartPlane call passes the
		// same instances to AddTrigger.
		EnterBombRunHex = new UnityEngine.Events.UnityAction(this.OnEnterBombRunHex);
		EnterStrafingRunHex = new UnityEngine.Events.UnityAction(this.OnEnterStrafingRunHex);

		SetNationality ();

	}

	private World world;

	Hex hPlane_Target;
	Hex hPlane_DiveBombStart;
	Hex hPlane_EndHex;
	List<Hex> m_HexPath = new List<Hex> ();

	void OnEnterBombRunHex()
	{
		if (world.bIsMe) {
			Debug.Log ("OnEnterBombRunHex");
		}

		// Slows from 32 to 20 while the plane is hidden during the cutscene.
		m_SplineFollower.followSpeed = 20.0f;
		Hide ();

		// Passes the end hex along with the target so the dive can face along the flight path.
		world.StartDiveBomb (hPlane_Target, hPlane_EndHex, m_nationality);

	}

	void OnEnterStrafingRunHex()
	{
	}


	void OnEndReached()
	{

		// Undefined makes SetNationality hide all meshes. The next StartPlane sets a real
		// nationality again.
		m_nationality = Types.Nationality.Undefined;
		SetNationality ();
		world.MapStrategic.SetPlaneIsFlyingOff ();

		if (world.bIsMe) 
		{
			Debug.Log ("End Reached");
		}
	}

	List<PathPoint> aPathPointsList = new List<PathPoint>();

	/// <summary>
	/// _HexPath must contain at least one hex, because its last entry becomes the end hex.
	/// </summary>
	public void StartPlane (World _world, Hex _hPlane_Target, Types.Nationality nat, int _nForward, List<Hex> _HexPath) 
	{
		world = _world;
		m_nationality = nat;
		SetNationality ();
		hPlane_Target = _hPlane_Target;
		nForward = _nForward;

		m_HexPath.Clear ();
		m_HexPath.AddRange (_HexPath);

		int nIndex = 0;
		hPlane_DiveBombStart = null;

		aPathPointsList.Clear ();


		hPlane_EndHex = m_HexPath [m_HexPath.Count - 1];


		int nAddTarget = 0;
		// Finds the target's index in the path. If the target appears twice, the last match wins.
		// If it is absent, the index stays 0 and the dive starts at the first hex.
		foreach (Hex h in m_HexPath) {
			if (h == hPlane_Target) {
				nAddTarget = nIndex;
			}
			nIndex++;
		}

		// Moves the dive start back 5 hexes only when the result stays positive. For example, a
		// target at index 8 gives 3. A target at index 5 fails the check because 0 > 0 is false,
		// so the start stays on the target itself.
		if (nAddTarget-5 > 0) {
			nAddTarget -= 5;
		}

		hPlane_DiveBombStart = m_HexPath [nAddTarget];

		foreach (Hex h in m_HexPath) {
			Vector3 vHexCenter = h.centerFlat;
			// Every point flies at a fixed height of 40 above the hex centre.
			vHexCenter.y = 40.0f;
			// Only points on the dive-start hex are tagged EnterHex, so only they get a trigger
			// below.
			if (h == hPlane_DiveBombStart) {
				PathPoint aPThExit = new PathPoint (h, vHexCenter, PathPointType.EnterHex);
				aPathPointsList.Add (aPThExit);
			} else {
				PathPoint aPThExit = new PathPoint (h, vHexCenter, PathPointType.LeaveHex);
				aPathPointsList.Add (aPThExit);
			}

		}

		SplinePoint[] aPoints = new SplinePoint[aPathPointsList.Count];
		for(int i = 0; i < aPoints.Length; i++)
		{
			Vector3 vPos = aPathPointsList[i].Position;
			aPoints[i] = new SplinePoint(vPos);
		}


		m_SplineComputer.SetPoints (aPoints, SplineComputer.Space.World);

		double dDiveTriggerPosition = 0;


		// Clears the triggers from a previous flight so an old dive position cannot fire again.
		m_SplineFollower.triggers = new Trigger[]{
		};

		foreach (PathPoint aPoint in aPathPointsList)
		{
			if (aPoint.PathPointType == PathPointType.EnterHex)
			{
				// Project turns the world position into the spline position where the trigger
				// sits.
				dDiveTriggerPosition = m_SplineComputer.Project(aPoint.Position);
				m_SplineFollower.AddTrigger (Trigger.Type.Forward, EnterBombRunHex, dDiveTriggerPosition, Trigger.Type.Double);

				// The code treats the last array element as the trigger just added. workOnce then
				// stops it from firing again on the same flight.
				m_SplineFollower.triggers[m_SplineFollower.triggers.Length - 1].workOnce = true;
			}
		}


		m_SplineFollower.followSpeed = 32.0f;
		// Restart(0) puts the follower back at the start of the newly built spline.
		m_SplineFollower.Restart(0);
		m_SplineFollower.motion.applyRotation = true;
	}

}
