/*
 * Plays a short flamethrower effect from a soldier or a vehicle toward a target hex, then removes
 * itself. One of the Fire methods must be called after creation. It stores the display container
 * and target, sets the particle lifetimes and hit delay from hex distance, and starts the first
 * audio clip. Update then counts down the hit delay and animates damage every frame afterwards.
 * When the destroy timer also runs out, it makes the soldier, if any, drop its weapon and destroys
 * the object.
 */
using System.Collections.Generic;
using UnityEngine;
using Types;

public class FlameThrowerEffect : MonoBehaviour
{
    private AudioSource AudioSource;

    // audio clips
    public List<AudioClip> aFlameThrowerFire_Clip = new List<AudioClip>();

    public ParticleSystem Flamethrower;
    public ParticleSystem Smoke;
    [HideInInspector] public Vector3 target;
    [HideInInspector] public Hex targetHex;

    /// <summary>
    /// Seconds until damage animation starts; the Fire methods replace it with 1.5 or 2.5.
    /// </summary>
    private float FlyToTargetDelayDelay = 1.0f;
    /// <summary>
    /// Seconds of damage animation after the delay, so total life is the delay plus 4.5, e.g. 1.5 +
    /// 4.5 = 6 seconds for an adjacent target.
    /// </summary>
    private float DestroyTime = 4.5f;
    private float startDelay;
    private Vector3 vTarget;

    private World world;
    private Soldier the_soldier;
    private DisplayContainer m_DisplayContainer;

    private void Awake()
    {
        // The Fire methods play through this AudioSource, so one must sit on the same object.
        AudioSource = GetComponent<AudioSource>();
    }

    private void InsertBulletInfo(DisplayContainer _DisplayContainer)
    {
        m_DisplayContainer = _DisplayContainer;

    }

    /// <summary>
    /// Needs a Fire method to have run first, so that m_DisplayContainer is set when the delay
    /// ends.
    /// </summary>
    void Update()
    {
        FlyToTargetDelayDelay -= Time.deltaTime;
        if (FlyToTargetDelayDelay <= 0)
        {
            m_DisplayContainer.AnimateDamage();

            DestroyTime -= Time.deltaTime;
            if (DestroyTime <= 0)
            {
                if (the_soldier != null)
                {
                    the_soldier.DropDownSmallWeapon();
                }
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Adjacent targets at distance 1 get a 1.5 s delay and 2.5 s particle lifetime; any other
    /// distance gets 2.5 s and 3.5 s. A null target hex is only logged. The soldier is kept so it
    /// can drop its weapon when the effect ends.
    /// </summary>
    public void FireSoldier_FT_At(World _world, Vector3 v, Hex FirerHex, Hex _FireAtTargetHex, float _startDelay, Nationality nat, DisplayContainer _DisplayContainer, Soldier _soldier)
    {

        world = _world;
        InsertBulletInfo(_DisplayContainer);
        the_soldier = _soldier;

        if (_FireAtTargetHex == null)
            Debug.Log("FireAt null");
        targetHex = _FireAtTargetHex;
        vTarget = v;

        // adjust speed according to vector length
        float f;
        int n;

        n = myFunctions.Functions.hexDistance(FirerHex, _FireAtTargetHex);
        // MainModule is a struct handle onto the particle system, so setting startLifetime on the
        // local copy still changes the system.
        ParticleSystem.MainModule FlamethrowerMain = Flamethrower.main;
        ParticleSystem.MainModule SmokeMain = Smoke.main ;

        if (n == 1)
        {
            FlyToTargetDelayDelay = 1.5f;
            FlamethrowerMain.startLifetime = 2.5f;
            SmokeMain.startLifetime = 2.5f;
        }
        else
        {
            FlyToTargetDelayDelay = 2.5f;
            FlamethrowerMain.startLifetime = 3.5f;
            SmokeMain.startLifetime = 3.5f;
        }
        f = myFunctions.Functions.hexVectorDistance(FirerHex, _FireAtTargetHex);

        // play clip
        List<AudioClip> af = aFlameThrowerFire_Clip;
        // Always plays the first clip, and an empty list throws here.
        AudioSource.clip = af[0];
        AudioSource.Play();
    }


    /// <summary>
    /// Works like the soldier version but keeps no soldier, so no weapon is dropped when the effect
    /// ends.
    /// </summary>
    public void FireTank_FT_At(World _world, Vector3 v, Hex FirerHex, Hex _FireAtTargetHex, float _startDelay, Nationality nat, DisplayContainer _DisplayContainer)
    {

        world = _world;
        InsertBulletInfo(_DisplayContainer);

        if (_FireAtTargetHex == null)
            Debug.Log("FireAt null");
        targetHex = _FireAtTargetHex;
        vTarget = v;

        // adjust speed according to vector length
        float f;
        int n;

        n = myFunctions.Functions.hexDistance(FirerHex, _FireAtTargetHex);

        ParticleSystem.MainModule FlamethrowerMain = Flamethrower.main;
        ParticleSystem.MainModule SmokeMain = Smoke.main;

        if (n == 1)
        {
            FlyToTargetDelayDelay = 1.5f;
            FlamethrowerMain.startLifetime = 2.5f;
            SmokeMain.startLifetime = 2.5f;
        }
        else
        {
            FlyToTargetDelayDelay = 2.5f;
            FlamethrowerMain.startLifetime = 3.5f;
            SmokeMain.startLifetime = 3.5f;
        }
        f = myFunctions.Functions.hexVectorDistance(FirerHex, _FireAtTargetHex);


        // play clip
        List<AudioClip> af = aFlameThrowerFire_Clip;
        AudioSource.clip = af[0];
        AudioSource.Play();
    }




}
