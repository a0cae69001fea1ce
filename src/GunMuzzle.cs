/*
 * Drives a short muzzle flash for one gun shot. One of the two start methods picks and plays a
 * firing sound and sets how many blink steps remain. Update then toggles the plane and cone
 * renderers every 0.11 seconds until those steps run out. While the flash is on, each frame grows
 * a shared size value, rescales the plane and cone, and spawns a smoke effect. The object destroys
 * itself 17 seconds after Start.
 */
using UnityEngine;
using UnityEngine.VFX;

public class GunMuzzle : MonoBehaviour
{
	/// <summary>
	/// Seconds after Start at which the whole object, with its flash and sound, is destroyed.
	/// </summary>
	float LifeTime = 17f;
	public VisualEffect GunMuzzleSmoke;
	/// <summary>
	/// Growing flash scale. Update adds to it on every frame the flash is on, and sets it back to 1
	/// when the flash turns off.
	/// </summary>
	float fSize = 1;

	public MeshRenderer PlaneRender;
	public Transform PlaneTransform;
	/// <summary>
	/// Growth of fSize per second while the flash is on.
	/// </summary>
	float PlaneSpeed = 10.1f;
    Vector3 PlaneSize = new Vector3(1, 1, 1);

	public MeshRenderer ConeRender;
    public Transform ConeTransform;
    Vector3 ConeSize = new Vector3(1, 1, 1);

	AudioSource AudioSource;

	public AudioClip Mortar_Muzzle;

	public AudioClip mm_20_Muzzle_3;
	public AudioClip mm_20_Muzzle_4;
	public AudioClip mm_20_Muzzle_5;
	public AudioClip mm_20_Muzzle_6;
	public AudioClip mm_20_Muzzle_7;

	public AudioClip mm_30_Muzzle;

	public AudioClip mm_37_Muzzle_2;
	public AudioClip mm_37_Muzzle_3;
	public AudioClip mm_37_Muzzle_4;
	public AudioClip mm_37_Muzzle_5;
	public AudioClip mm_37_Muzzle_6;
	public AudioClip mm_37_Muzzle_7;

	public AudioClip mm_40_Muzzle;

	public AudioClip mm_50_Muzzle;
	public AudioClip mm_60_Muzzle;
	public AudioClip mm_70_Muzzle_1;
	public AudioClip mm_70_Muzzle_2;
	public AudioClip mm_70_Muzzle_3;
	public AudioClip mm_70_Muzzle_4;
	public AudioClip mm_80_Muzzle_1;
	public AudioClip mm_80_Muzzle_2;
	public AudioClip mm_80_Muzzle_3;
	public AudioClip mm_80_Muzzle_4;
	
	public AudioClip mm_100_Muzzle;
	public AudioClip mm_120_Muzzle;
    public AudioClip mm_150_Muzzle;
	public AudioClip mm_170_Muzzle;

    /// <summary>
    /// Whether the plane and cone are shown. It starts false, so the first blink toggle turns them
    /// on.
    /// </summary>
    bool m_bFlash=false;
	/// <summary>
	/// Remaining blink toggles. Each toggle counts down one, so a value of 2N gives N on phases and
	/// N off phases.
	/// </summary>
	int m_nShots=0;
    const float m_fPlaneBlinkTime = 0.11f;
    /// <summary>
    /// Countdown to the next toggle, reset to m_fPlaneBlinkTime at each toggle.
    /// </summary>
    float m_fUpdateBlinkTime;

	/// <summary>
	/// Caliber used for sound choice, volume and flash growth. It keeps its earlier value when no
	/// tank is passed.
	/// </summary>
	int m_nGunCaliber;

	/// <summary>
	/// Picks a sound by caliber band. Up to 20, and 21 to 37, choose by shot count. 38 to 40 and 41
	/// to 50 each use a single clip. 51 to 80 and 81 to 100 each use a random pick among four
	/// clips. Single clips follow for up to 105, 120, 150 and above. A shot count with no case
	/// leaves the clip null.
	/// </summary>
	public void SetGunSizeAndStart(pTank pTank, int _nShots)
	{
        m_fUpdateBlinkTime = m_fPlaneBlinkTime;
		m_nShots = _nShots;

		if (pTank != null)
        	m_nGunCaliber = pTank.vehicleValuesInput.nGunCaliber;

		AudioClip GunfireClip=null;
		
		// Hides the flash at start. With m_bFlash false, the first toggle in Update shows it.
		PlaneRender.enabled = m_bFlash;
        ConeRender.enabled = m_bFlash;


		// Random choice among the four clips of a band. It is used only for calibers 51 to 100.
		int rValue = myFunctions.Functions.getRandomRange(1, 4);
		

        if (m_nGunCaliber <= 20)
		{
			switch (m_nShots)
			{
				case 3:
					GunfireClip = mm_20_Muzzle_3;
				break;
                case 4:
                    GunfireClip = mm_20_Muzzle_4;
				break;
                case 5:
                    GunfireClip = mm_20_Muzzle_5;
				break;
                case 6:
                    GunfireClip = mm_20_Muzzle_6;
				break;
                case 7:
                    GunfireClip = mm_20_Muzzle_7;
				break;

			}
        }
		else if (m_nGunCaliber<=37)
		{
			switch (m_nShots)
			{
				case 2:
					GunfireClip = mm_37_Muzzle_2;
				break;
                case 3:
                    GunfireClip = mm_37_Muzzle_3;
				break;
                case 4:
                    GunfireClip = mm_37_Muzzle_4;
				break;
                case 5:
                    GunfireClip = mm_37_Muzzle_5;
				break;
                case 6:
                    GunfireClip = mm_37_Muzzle_6;
				break;
                case 7:
                    GunfireClip = mm_37_Muzzle_7;
				break;

			}
		}
		else if (m_nGunCaliber<=40)
		{
            GunfireClip = mm_40_Muzzle;
		}
		else if (m_nGunCaliber <= 50)
		{
            GunfireClip = mm_50_Muzzle;
		}
        else if (m_nGunCaliber <= 80)
        {
            switch (rValue)
            {
                case 1:
                    GunfireClip = mm_70_Muzzle_1;
                    break;
                case 2:
                    GunfireClip = mm_70_Muzzle_2;
                    break;
                case 3:
                    GunfireClip = mm_70_Muzzle_3;
                    break;
                case 4:
                    GunfireClip = mm_70_Muzzle_4;
                    break;
            }

        }
        else if (m_nGunCaliber <= 100)
        {
            switch (rValue)
            {
                case 1:
                    GunfireClip = mm_80_Muzzle_1;
                    break;
                case 2:
                    GunfireClip = mm_80_Muzzle_2;
                    break;
                case 3:
                    GunfireClip = mm_80_Muzzle_3;
                    break;
                case 4:
                    GunfireClip = mm_80_Muzzle_4;
                    break;
            }
        }
        else if (m_nGunCaliber <= 105)
        {
            GunfireClip = mm_100_Muzzle;
        }
        else if (m_nGunCaliber <= 120)
        {
            GunfireClip = mm_120_Muzzle;
        }
        else if (m_nGunCaliber <= 150)
        {
            GunfireClip = mm_150_Muzzle;
        }
        else
        {
            GunfireClip = mm_170_Muzzle;
        }

		// Doubled because each shot takes one on toggle and one off toggle in Update. For example,
		// 3 shots give 6 toggles, about 0.66 seconds of blinking.
		m_nShots *=2;

        AudioSource = GetComponent<AudioSource>();
        AudioSource.clip = GunfireClip;
        // Random pitch between 0.8 and 1.2 varies the sound of each shot.
        AudioSource.pitch = Random.Range(0.8f, 1.2f);

        // Volume rises with caliber toward 1. Caliber 20 gives 1 - 1/20 = 0.95, and caliber 100
        // gives 0.99.
        float	fPerc = 1.0f - (1.0f / m_nGunCaliber);
        AudioSource.volume = fPerc;
		
        AudioSource.Play();

    }

	/// <summary>
	/// Starts a single flash with the 50 mm clip, since m_nShots of 2 means one on toggle and one
	/// off toggle. No tank is read here, so volume depends on a caliber set earlier. The volume is
	/// left unchanged while that caliber is zero or less.
	/// </summary>
	public void SetLATWSizeAndStart()
	{
        m_fUpdateBlinkTime = m_fPlaneBlinkTime;
		AudioClip GunfireClip=null;
		
		PlaneRender.enabled = m_bFlash;
        ConeRender.enabled = m_bFlash;

            GunfireClip = mm_50_Muzzle;

        m_nShots = 2;

        AudioSource = GetComponent<AudioSource>();
        AudioSource.clip = GunfireClip;
        AudioSource.pitch = Random.Range(0.8f, 1.2f);

        float	fPerc = 1.0f - (1.0f / m_nGunCaliber);
        if (m_nGunCaliber > 0)
            AudioSource.volume = fPerc;
		
        AudioSource.Play();

    }


    // Use this for initialization
    void Start()
	{
		Destroy(this.gameObject, LifeTime);
	}

    // Update is called once per frame
    void Update()
    {
        // Blinking runs only while toggles remain. Once m_nShots reaches 0 the flash keeps its
        // last state, which is off after an even count.
        if (PlaneRender && m_nShots>0)
		{

			m_fUpdateBlinkTime -= Time.deltaTime;
			if (m_fUpdateBlinkTime < 0)
			{
				m_bFlash = !m_bFlash;
                PlaneRender.enabled = m_bFlash;
                ConeRender.enabled = m_bFlash;

                if (m_nShots > 0)
				{
                    m_fUpdateBlinkTime = m_fPlaneBlinkTime;
					m_nShots -= 1;
				}

				// Turning off resets the size, so the next on phase grows from 1 again.
				if (!m_bFlash)
				{
					fSize = 1;

					PlaneSize = new Vector3(1,1,1);
					ConeSize = new Vector3(1,1,1);
					PlaneTransform.localScale = PlaneSize;
				}
			}
        }


		if (m_bFlash)
        {
			// Grows per frame by elapsed time and by caliber. At 60 frames per second, a 75 mm gun
			// adds about 0.17 + 0.75 each frame.
			fSize+=Time.deltaTime * PlaneSpeed;
			fSize+=(m_nGunCaliber / 100f);


			// A new smoke effect is spawned on every frame the flash is on, at the muzzle position
			// with no rotation.
			VisualEffect GunMuzzeSmokeA=Object.Instantiate<VisualEffect>(GunMuzzleSmoke,this.transform.position,Quaternion.identity);
			// Calibers up to 37 keep smoke at size 1, while larger ones follow the growing flash.
			if (m_nGunCaliber<=37)
				GunMuzzeSmokeA.SetFloat("Size",1);
			else
            	GunMuzzeSmokeA.SetFloat("Size",fSize*0.75f);

			GunMuzzeSmokeA.Play();

            // The plane is stretched along z by the full size, and along x and y by three quarters
            // of it.
            PlaneSize = new Vector3(fSize*0.75f,fSize*0.75f,fSize);
			PlaneTransform.localScale = PlaneSize;

            ConeSize = new Vector3(fSize*0.75f,fSize*0.75f,1);
            ConeTransform.localScale = PlaneSize;
        }

    }
}
