/*
 * Plays a dive-bomb cutscene over a target hex through a PlayableDirector. StartDiveBomb places
 * and turns this object at the target, switches the camera into air-attack mode, hides the game UI
 * and starts playback. When the director stops, Director_Stopped reverses those steps and shows
 * the flying plane again.
 */
using UnityEngine.Playables;
using UnityEngine;

public class DiveBomb : MonoBehaviour {

	public PlayableDirector playableDirector;
	public StrategyCam StrategyCam;
	public World world;
	public GameObject Stuka;

	// Use this for initialization
	public void Start () {
		// Both handlers must be attached before StartDiveBomb is first called, or the cleanup on
		// stop will not run.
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
		StrategyCam.bIsDialog = false;
		world.GameUI.gameObject.SetActive (true);
		Stuka.SetActive (false);
		StrategyCam.AirAttack_Off ();

		world.FlyingPlane.Show ();


	}

	public void StartDiveBomb(Hex hTarget, Hex hEndRun)
	{
		Hex hStuka = world.HexFieldStra.centerHex;
		Vector3 vStuka = hTarget.getCenterTop ();

		// Faces from the target toward the end-of-run hex, so the cutscene points the way the
		// plane was flying.
		Quaternion q = Quaternion.LookRotation(hEndRun.centerFlat - hTarget.centerFlat, Vector3.up);
		transform.rotation = q;
		gameObject.transform.position = vStuka;

		StrategyCam.AirAttack_On ();
		Stuka.SetActive (true);
		world.GameUI.gameObject.SetActive (false);

		// This is set just before playback and cleared in Director_Stopped, so the camera is in
		// dialog mode for the whole cutscene.
		StrategyCam.bIsDialog = true;

		playableDirector.Play ();
	
	}

}
