/*
 * Fires a burst from a gun position. A setup method stores the world, target hex, display
 * container and optional start delay. Update then spawns bullets and muzzle flashes at fixed
 * intervals until stopAfter seconds have passed. When a hex is given, each bullet and flash aims
 * at a fresh random point on it. Bullets carry the display container, so their impacts can animate
 * damage. The object destroys itself 30 seconds after Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class MGFire : MonoBehaviour
{
	[HideInInspector]
    public Vector3 target;
    [HideInInspector]
    public Hex targetHex;
	public GameObject MGMuzzleFire;
    public MGBullet MGBulletPrefab;

    float LifeTime = 30f;

	public List<AudioClip> aRifleFire_AmericanClip = new List<AudioClip>();
	public List<AudioClip> aRifleFire_GermanClip = new List<AudioClip>();
	public List<AudioClip> aRifleFire_RussianClip = new List<AudioClip>();
	/// <summary>
	/// Seconds between muzzle flashes. The soldier MG setup lowers both intervals to 0.2.
	/// </summary>
	float FireTimeIntervals = 0.4f;
    float BulletTimeIntervals = 0.4f;
    private float startDelay;
    private float FireTime;
    private float BulletTime;
    /// <summary>
    /// Burst length in seconds, counted from the first frame and including any start delay. A value
    /// of zero would instead stop after the first muzzle flash.
    /// </summary>
    private float stopAfter = 1.1f;
    private float totalTime;
    private bool stop;
	AudioSource AudioSource;
	Vector3 vTarget;
	World world;
	private float impactScale=1;
	DisplayContainer m_DisplayContainer = null;

	/// <summary>
	/// Cached in Awake, so a setup method called right after instantiation can already set and play
	/// the clip.
	/// </summary>
	private void Awake()
	{
		AudioSource = GetComponent<AudioSource>();
	}


    // Use this for initialization
    void Start ()
    {
		Destroy (this.gameObject, LifeTime);
    }

	private void InsertBulletInfo(DisplayContainer _DisplayContainer, string sSource)
	{
        m_DisplayContainer = _DisplayContainer;

		if (m_DisplayContainer == null)
		{
			Debug.Log(sSource+" m_DisplayContainer==null");
		}

    }
	public void FireSoldier_MG_At(World _world, Vector3 v, Hex _FireAtTargetHex, float _startDelay, Types.Nationality nat, DisplayContainer _displayContainer)
    {
        world = _world;

        InsertBulletInfo(_displayContainer, "FireSoldier_MG_At");

        if (_FireAtTargetHex == null)
        {
            Debug.Log("FireAt null");
        }
        targetHex = _FireAtTargetHex;
        vTarget = v;
        startDelay = _startDelay;

        // The clip list is the American one whatever nat holds.
        List<AudioClip> MGFire_Clips = aRifleFire_AmericanClip;
        FireTimeIntervals = 0.2f;
        BulletTimeIntervals = 0.2f;

        // Random.Range with ints excludes the upper bound, so r is a valid index. An empty list
        // makes the indexing throw.
        int r = Random.Range(0, MGFire_Clips.Count);


        AudioSource.clip = MGFire_Clips[r];
    }


	public void FireSoldierAt(World _world, Vector3 v, Hex _FireAtTargetHex, float _startDelay, Types.Nationality nat, DisplayContainer _DisplayContainer)
	{

        world = _world;

        InsertBulletInfo(_DisplayContainer, "FireSoldierAt");

        if (_FireAtTargetHex == null)
        {
			Debug.Log("FireAt null");
        }
        targetHex = _FireAtTargetHex;
        vTarget = v;
	    startDelay = _startDelay;

        List<AudioClip> MGFire_Clips = aRifleFire_AmericanClip;

        int r=Random.Range (0,MGFire_Clips.Count);


        AudioSource.clip = MGFire_Clips[r];
    }

	/// <summary>
	/// Starts the source's current clip at once and leaves startDelay at zero, so firing begins on
	/// the next frame. vTarget is not set here, so without a hex the shots aim at the zero vector.
	/// </summary>
	public void FireTank_MG_At(World _world, Hex _FireAtTargetHex, DisplayContainer _DisplayContainer)
	{
        world = _world;

        InsertBulletInfo(_DisplayContainer, "FireTank_MG_At");

        if (_FireAtTargetHex == null)
        {
            Debug.Log("FireAt null");
        }
        targetHex = _FireAtTargetHex;

		AudioSource.Play();

	}


	/// <summary>
	/// Like the tank setup, but with a start delay and a bullet scale. Sound starts when the delay
	/// runs out.
	/// </summary>
	public void Fire20L_x4_At(World _world, Hex _FireAtTargetHex, float _startDelay, float _impactScale, DisplayContainer _DisplayContainer)
	{
        world = _world;

        InsertBulletInfo(_DisplayContainer, "Fire20L_x4_At");

        if (_FireAtTargetHex == null)
        {
            Debug.Log("FireAt null");
        }
        targetHex = _FireAtTargetHex;
        startDelay = _startDelay;
        impactScale = _impactScale;
    }

    private void Update()
    {
		// All three timers also advance during the delay, so the delay eats into the burst length.
		// With a 0.5 s delay and 0.4 s intervals, bullets appear at about 0.5 and 0.9 s, and
		// firing stops after 1.1 s.
		FireTime += Time.deltaTime;
        BulletTime += Time.deltaTime;
        totalTime += Time.deltaTime;


        // Audio starts on the frame the delay expires, and no shots are made on that frame.
        if(startDelay>0)
        {
            startDelay -= Time.deltaTime;
            if(startDelay<=0)
            {
                AudioSource.Play();
            }

            return;
        }


        if (totalTime > stopAfter && stopAfter > 0)
        {
            stop = true;
        }

        if (BulletTime > BulletTimeIntervals && !stop)
        {
            CreateBullet();
            // Subtracting the interval, rather than zeroing the timer, keeps leftover time, so the
            // rate stays near one shot per interval.
            BulletTime -= BulletTimeIntervals;
        }

        if (FireTime > FireTimeIntervals && !stop)
        {
            CreateMuzzleFire();
            FireTime -= FireTimeIntervals;
            if (stopAfter == 0)
            {
                stop = true;
            }
        }
    }

    private void CreateBullet()
    {

        // Without a hex, the bullet reuses the last vTarget.
        if (targetHex != null)
        {
            vTarget = targetHex.getRandomFlatPoint();
        }

        MGBullet g = Instantiate(MGBulletPrefab, this.transform.position, transform.rotation);
		g.SetTargetHex(world, targetHex,m_DisplayContainer);
        g.transform.LookAt(vTarget);
        // Uniform scale from impactScale, which is 1 unless Fire20L_x4_At set it.
        g.transform.localScale = new Vector3(impactScale, impactScale, impactScale);
        // Set after SetTargetHex. The bullet reads target in its own Update to detect impact.
        g.target = vTarget;
    }

    private void CreateMuzzleFire()
    {
        if (targetHex != null)
        {
            vTarget = targetHex.getRandomFlatPoint();
        }
        GameObject mf = Instantiate(MGMuzzleFire, this.transform.position, transform.rotation);
        mf.transform.LookAt(vTarget);
    }

}
