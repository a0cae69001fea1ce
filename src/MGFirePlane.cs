/*
 * Fires machine-gun bullets from this object at fixed intervals, aiming each one at the point
 * where a ray straight ahead meets the ground layer. Update adds up time, waits out startDelay,
 * then spawns an MGBulletPlane every BulletTimeIntervals seconds until stop is set. Each bullet
 * that lands calls CountHits, and EndMGFire resets the count. OnEnable clears stop, so the gun
 * fires again each time it is re-enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class MGFirePlane : MonoBehaviour {
    
	[HideInInspector]
	public Vector3 target;
	[HideInInspector]
	public Hex targetHex;
	public GameObject MGMuzzleFire;
	public MGBulletPlane MGBulletPlanePrefab;

	public List<AudioClip> aRifleFire_AmericanClip = new List<AudioClip>();
	public List<AudioClip> aRifleFire_GermanClip = new List<AudioClip>();
	public List<AudioClip> aRifleFire_RussianClip = new List<AudioClip>();

	float LifeTime = 30f;
	float stopAfter;
	float startDelay;
	float FireTimeIntervals = 0.4f;
	float BulletTimeIntervals = 0.1f;
	float FireTime;
	float BulletTime;
	float totalTime;
	bool stop;
	public bool FireOne;
	AudioSource AudioSource;

	Transform MGMuzzle;
	float impactScale = 1f;

	public LayerMask GroundLayerMask;
	public LayerMask BuildingLayerMask;

	private int nHitCounts;


	void Awake()
	{
		AudioSource = GetComponent<AudioSource>();
		nHitCounts = 0;
	}

	void Start()
	{
		nHitCounts = 0;
	}

	void OnEnable()
	{
		stop = false;
	}

	public void FirePlaneMG(World _world, Transform _MGMuzzle)
	{
		MGMuzzle = _MGMuzzle;
	}

	void Update () 
	{
		FireTime += Time.deltaTime;
		BulletTime += Time.deltaTime;
		totalTime += Time.deltaTime;

		// The timers above still advance during the delay. If the delay lasts longer than one
		// interval, the first bullet comes on the first frame after it ends.
		if (startDelay > 0) {
			startDelay -= Time.deltaTime;
			return;
		}

		// A stopAfter of zero or less means no time limit. Otherwise firing stops once totalTime
		// passes it.
		if (totalTime > stopAfter && stopAfter > 0) {
			stop = true;
		}
		// Subtracting the interval instead of zeroing keeps the leftover time. With a 0.1 interval
		// and a 0.13 frame, 0.03 carries into the next shot. At most one bullet is made per frame,
		// even if several intervals have passed.
		if (BulletTime > BulletTimeIntervals && !stop) {
			CreateBullet ();
			BulletTime -= BulletTimeIntervals;
			if (FireOne)
				stop = true;
		}
	}

	void CreateBullet()
	{
			// Vector3.zero doubles as the no-hit result, so no bullet is made when the ray misses
			// the ground.
			Vector3 target = RacastForward();
			if (target != Vector3.zero)
			{
				MGBulletPlane bullet = Instantiate (MGBulletPlanePrefab, transform.position, transform.rotation) as MGBulletPlane;
				bullet.transform.localScale = new Vector3 (impactScale, impactScale, impactScale);
				bullet.target = target;
				// Giving the bullet a link back here lets its hit be counted by CountHits.
				bullet.MGFirePlane = this;
			}
	}

	public void EndMGFire()
	{
		nHitCounts = 0;
	}

	public void CountHits()
	{
		nHitCounts ++;
	}

	Vector3 RacastForward()
	{
		RaycastHit hit;
		if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hit, Mathf.Infinity, GroundLayerMask))
		{
			return hit.point;
		}
		return Vector3.zero;
	}

	void DebugRayCast()
	{
		RaycastHit hit;
		if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hit, Mathf.Infinity, GroundLayerMask))
		{
			Debug.DrawRay(transform.position, transform.TransformDirection(Vector3.forward) * hit.distance, Color.yellow);
		}
		else
		{
			Debug.DrawRay(transform.position, transform.TransformDirection(Vector3.forward) * 1000, Color.white);
		}
	}

	void CreateMuzzleFire()
	{
	}

}
