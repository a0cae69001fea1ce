using UnityEngine.Playables;
using UnityEngine;

/// <summary>
/// Cutscene host for a strafing run over one hex; UI and camera are restored when the timeline
/// stops.
/// </summary>
public class StrafingRun : MonoBehaviour {

	public PlayableDirector playableDirector;
	public StrategyCam StrategyCam;
	public World world;
	public GameObject Stuka;
	public MGFirePlane MGFirePlane1;
	public MGFirePlane MGFirePlane2;

	// Use this for initialization
	public void Start () {
		playableDirector.played += Director_Played;
		playableDirector.stopped += Director_Stopped;

		Stuka.SetActive (false);

	}

	//Use this for callbacks
	void Director_Played(PlayableDirector obj)
	{
	}
	void Director_Stopped(PlayableDirector obj)
	{
		StrategyCam.AirAttack_Off ();
		StrategyCam.bIsDialog = false;
		Stuka.SetActive (false);
		world.GameUI.gameObject.SetActive (true);
		// Only the first gun's hit count is reset here.
		MGFirePlane1.EndMGFire ();
	}

	public void StartStrafingRun(Hex h)
	{

		Hex hStuka = world.HexFieldStra.centerHex;
		Vector3 vStuka = h.getCenterTop ();

		if (h != hStuka) {
			// The rotation is computed from the target hex toward the center hex and applied to the object.
			gameObject.transform.rotation = Quaternion.LookRotation (hStuka.centerFlat - h.centerFlat, Vector3.up);
		}
		
		gameObject.transform.position = vStuka;

		StrategyCam.AirAttack_On ();
		Stuka.SetActive (true);
		world.GameUI.gameObject.SetActive (false);

		StrategyCam.bIsDialog = true;
		
		playableDirector.Play ();
	}

}
