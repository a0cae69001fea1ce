/*
 * Flies a rocket along a two-point spline, from where it is enabled to the point straight ahead
 * where a ray meets the ground layer. Awake fetches the spline components and hides the mesh. Each
 * OnEnable shows the mesh and rebuilds the path from the current position, and reaching the end
 * hides it again.
 */
using UnityEngine;
using Dreamteck.Splines;

public class PlaneRocket : MonoBehaviour
{
	SplineFollower m_SplineFollower;
	SplineComputer m_SplineComputer;

	public LayerMask GroundLayerMask;
	public LayerMask BuildingLayerMask;
	public MeshRenderer theRocket;

	/// <summary>
	/// Setup happens in Awake rather than Start because Unity runs OnEnable, which uses these
	/// components, before Start.
	/// </summary>
	public void Awake()
	{
		 m_SplineFollower = GetComponent<SplineFollower>();
		 m_SplineComputer = GetComponent<SplineComputer> ();
		 m_SplineComputer.type = Spline.Type.BSpline;

		m_SplineFollower.autoFollow = false;
		m_SplineFollower.resolution = 0.75;
		m_SplineFollower.onEndReached += OnEndReached;
		theRocket.enabled = false;
	}

	private void Start () 
	{

	}

	private void OnEnable()
	{
		Debug.Log ("Start");
		theRocket.enabled = true;
		setPath (transform.position);

	}

	void OnEndReached()
	{
		theRocket.enabled = false;
		Debug.Log ("End Reached");
	}

	void setPath(Vector3 vStart)
	{
		SplinePoint[] aPoints = new SplinePoint[2];
		aPoints[0] = new SplinePoint(vStart);

		// The end point is the first ground hit along this object's forward axis at the moment of
		// enabling.
		Vector3 vEnd = RayCastForward ();
		aPoints [1] = new SplinePoint (vEnd);

		Debug.Log ("set Path " +vEnd.ToString());
			
		m_SplineComputer.SetPoints (aPoints, SplineComputer.Space.World);

		// Sets a speed of 80, and Restart(0) puts the rocket at the start of the freshly built
		// path.
		m_SplineFollower.followSpeed = 80;
		m_SplineFollower.Restart(0);
		m_SplineFollower.motion.applyRotation = true;

	}



	Vector3 RayCastForward()
	{
		RaycastHit hit;
		if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hit, Mathf.Infinity, GroundLayerMask))
		{
			return hit.point;
		}
		return Vector3.zero;
	}


}
