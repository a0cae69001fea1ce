/*
 * Watches a tracer bullet heading for a ground point set by MGFirePlane. Once the bullet is within
 * 4 units of that point horizontally, it spawns an impact effect, reports a hit to its MGFirePlane
 * and destroys itself. A bullet still alive after destroyTime seconds is destroyed without
 * counting a hit.
 */
using UnityEngine;

public class MGBulletPlane : MonoBehaviour {
    
	[HideInInspector]
	public Vector3 target;
	Hex TargetHex;
	public GameObject ImpactExplosion;
	public float destroyTime = 3.0f;
	float time = 0;
	public MGFirePlane MGFirePlane;

	public void SetTrailTime(float f)
	{
		GetComponent<TrailRenderer> ().time = f;
	}

	void Update () {
		// Height is dropped from both points, so a bullet passing above the target still counts as
		// arriving.
		Vector3 v1 = new Vector3 (transform.position.x, 0, transform.position.z);;
		Vector3 v2 = new Vector3 (target.x, 0, target.z);
		if ((v1-v2).magnitude < 4f) {
			// The effect spawns 0.2 above the hit point and is scaled to 2.
			Vector3 v3 = new Vector3 (target.x, target.y + 0.2f, target.z);
			GameObject g = Instantiate (ImpactExplosion, v3, Quaternion.identity) as GameObject;

			float f = 2.0f;
			g.transform.localScale = new Vector3 (f, f, f);
			// MGFirePlane must be assigned before the bullet arrives. CreateBullet in MGFirePlane
			// sets it on every bullet it spawns.
			MGFirePlane.CountHits ();
			Destroy (this.gameObject);
			return;
		}


		time += Time.deltaTime;
		if (time > destroyTime) {
			Destroy (this.gameObject);
		}
	}

}
