/*
 * Plays a shell impact. Play picks a random explosion clip by caliber and starts the child visual
 * effects, set up for water or land and building hexes. It then queues the sound, which Update
 * starts 0.1 seconds later. Update also brightens the light for half a second before switching it
 * off. An instance with bPlayOnAwake plays itself from Awake with caliber 200 and no world or hex.
 * Any other instance is destroyed 17 seconds after Start.
 */
using UnityEngine;
using UnityEngine.VFX;

public class PlayDirt : MonoBehaviour
{
    /// <summary>
    /// Seconds the light stays on.
    /// </summary>
    float LightTime=0.5f;
    /// <summary>
    /// Intensity added per second while the light is on.
    /// </summary>
    float LightSpeed=100;
    public bool bPlayOnAwake;
    AudioSource AudioSource;
    public AudioClip HE_37mm_1;
    public AudioClip HE_37mm_2;
    public AudioClip HE_37mm_3;
    public AudioClip HE_37mm_4;

    public AudioClip HE_70mm_1;
    public AudioClip HE_70mm_2;
    public AudioClip HE_70mm_3;
    public AudioClip HE_70mm_4;

    public AudioClip HE_100mm_1;
    public AudioClip HE_100mm_2;
    public AudioClip HE_100mm_3;
    public AudioClip HE_100mm_4;

    public AudioClip HE_150mm_1;
    public AudioClip HE_150mm_2;
    public AudioClip HE_150mm_3;
    public AudioClip HE_150mm_4;
    public Light theLight;

    /// <summary>
    /// Calibers below 40 use the 37 mm set, 40 to 69 the 70 mm set, 70 to 99 the 100 mm set, and
    /// 100 or more the 150 mm set. For example, a caliber of 75 picks from HE_100mm.
    /// </summary>
    AudioClip GetClip(int _nGunCaliber, Types.ActionType _actionType)
	{
        // Random pick among the four clips of a set. A value outside 1 to 4 matches no case and
        // leaves the clip null, which is logged as an error.
        int rValue = myFunctions.Functions.getRandomRange(1, 4);

        AudioClip GunfireClip=null;
        if (_nGunCaliber == 37)
        {
            switch (rValue)
            {
                case 1:
                    GunfireClip = HE_37mm_1;
                    break;
                case 2:
                    GunfireClip = HE_37mm_2;
                    break;
                case 3:
                    GunfireClip = HE_37mm_3;
                    break;
                case 4:
                    GunfireClip = HE_37mm_4;
                    break;
            }
        }
        else if (_nGunCaliber < 40)
        {
            switch (rValue)
            {
                case 1:
                    GunfireClip = HE_37mm_1;
                    break;
                case 2:
                    GunfireClip = HE_37mm_2;
                    break;
                case 3:
                    GunfireClip = HE_37mm_3;
                    break;
                case 4:
                    GunfireClip = HE_37mm_4;
                    break;
            }
        }
        else if (_nGunCaliber < 70)
        {
            switch (rValue)
            {
                case 1:
                    GunfireClip = HE_70mm_1;
                    break;
                case 2:
                    GunfireClip = HE_70mm_2;
                    break;
                case 3:
                    GunfireClip = HE_70mm_3;
                    break;
                case 4:
                    GunfireClip = HE_70mm_4;
                    break;
            }
        }
		else if (_nGunCaliber < 100)
        {
            switch (rValue)
            {
                case 1:
                    GunfireClip = HE_100mm_1;
                    break;
                case 2:
                    GunfireClip = HE_100mm_2;
                    break;
                case 3:
                    GunfireClip = HE_100mm_3;
                    break;
                case 4:
                    GunfireClip = HE_100mm_4;
                    break;
            }
        }
        else
        {
            switch (rValue)
            {
                case 1:
                    GunfireClip = HE_150mm_1;
                    break;
                case 2:
                    GunfireClip = HE_150mm_2;
                    break;
                case 3:
                    GunfireClip = HE_150mm_3;
                    break;
                case 4:
                    GunfireClip = HE_150mm_4;
                    break;
            }
        }


        if (GunfireClip == null)
            Debug.LogError("No Explosion Clip");

        return GunfireClip;
	}// GetClip


    VisualEffect[] Bursts;

    // Use this for initialization
    void Start()
    {
        if (!bPlayOnAwake)
            Destroy(this.gameObject, 17f);
    }

	void Awake()
	{
 		if (bPlayOnAwake)
        {
            // The world is null here. Play tests bPlayOnAwake before it would read _world, so the
            // null is never dereferenced.
            Play(null,null, 200, Types.ActionType.Fire_Area);
        }
	}




    // Update is called once per frame
    void Update()
    {
		// The light brightens at LightSpeed per second until LightTime runs out, then stays
		// disabled.
		if (theLight && theLight.enabled)
		{
			theLight.intensity += Time.deltaTime * LightSpeed;
			LightTime -= Time.deltaTime;
			if (LightTime < 0)
			{
				theLight.enabled = false;
			}
		}



        // Counts down every frame. The sound plays once, on the first frame after Play where the
        // wait has passed.
        WaitAudiTime -= Time.deltaTime;
        if (bStartPlayAudio && WaitAudiTime<0)
        {
            bStartPlayAudio = false;
            AudioSource.Play();
        }
    }

    bool bStartPlayAudio;

    /// <summary>
    /// Moves the object to the impact position first, so the effects and sound start there.
    /// </summary>
    public void Play(World _world, Hex h, int _nGunCaliber, Types.ActionType _actionType, Vector3 _position)
    {
        transform.position = _position;

        Play(_world, h, _nGunCaliber, _actionType);
    }

	[HideInInspector]
	public bool bBuilding;
	public VisualEffect CenterBeam;

    public void Play(World _world, Hex h, int _nGunCaliber, Types.ActionType _actionType)
    {
        // Fetched on each call. The clip may be null, and a disabled source is switched on.
        AudioSource = GetComponent<AudioSource>();
        AudioSource.clip = GetClip( _nGunCaliber,_actionType);
        if (!AudioSource.enabled)
        {
            Debug.Log(name + " not enabled");
            AudioSource.enabled = true;
        }

        // Play-on-awake instances always show their effects and skip the quality check.
        if (bPlayOnAwake)
        {

			// Water hits show only CenterBeam, with its decal off and water look on. The other
			// bursts are not started.
			if (h!=null && h.bIsInWater)
			{
                if (CenterBeam)
                {
                    CenterBeam.SetBool("With Decal", false);
                    CenterBeam.SetBool("Water", true);
                    CenterBeam.Play();
                }
            }
			else
			{
			
                // Collects the VisualEffect components on this object and its children. Each gets
                // the hex's building flag and, where the effect has them, decal on and water off.
                Bursts = GetComponentsInChildren<VisualEffect>();
                foreach (VisualEffect ve in Bursts)
                {
	                if (h!=null)
	                    ve.SetBool("Building", h.bIsBuilding);
						
                    if (ve.HasBool("With Decal"))
                    {
                        ve.SetBool("With Decal", true);
                    }

                    if (ve.HasBool("Water"))
                    {
                        ve.SetBool("Water", false);
                    }
                    ve.Play();
                }//Burst
			}//in water
        }//play on awake
		else if (true == _world.bQualityLevel_Low)
		{
            if (CenterBeam)
            {
                CenterBeam.Stop();
            }
            Bursts = GetComponentsInChildren<VisualEffect>();
            foreach (VisualEffect ve in Bursts)
            {
                ve.Stop();
            }
        }
        else
        {
			if (h!=null && h.bIsInWater)
			{
                if (CenterBeam)
                {
                    CenterBeam.SetBool("With Decal", false);
                    CenterBeam.SetBool("Water", true);
                    CenterBeam.Play();
                }
            }
			else
			{
	            Bursts = GetComponentsInChildren<VisualEffect>();
	            foreach (VisualEffect ve in Bursts)
	            {
	                if (h!=null)
	                    ve.SetBool("Building", h.bIsBuilding);

	                if (ve.HasBool("With Decal"))
	                {
	                    ve.SetBool("With Decal", true);
	                }
	                if (ve.HasBool("Water"))
	                {
	                    ve.SetBool("Water", false);
	                }

                    ve.Play();
	            }//Burst
			}//in water
		}

        // The audio waits 0.1 seconds, so Update starts it just after the effects.
        bStartPlayAudio = true;
        WaitAudiTime = 0.1f;
    }//Play		

    /// <summary>
    /// This large starting value matters only before Play, which resets it to 0.1.
    /// </summary>
    float WaitAudiTime=10.05f;

    /// <summary>
    /// Returns a scale with each axis picked between 0.9 and 1.1.
    /// </summary>
    private Vector3 GetRandomSize()
    {
        float x = Random.Range(0.9f, 1.1f);

        float y = Random.Range(0.9f, 1.1f);
        float z = Random.Range(0.9f, 1.1f);
        Vector3 v = new Vector3(x, y, z);
        return v;
    }

}
