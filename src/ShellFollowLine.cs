/*
 * Moves a projectile along a three-point spline from muzzle to target for three kinds: thrown
 * grenade, mortar shell and gun round. ThrowToTarget, MortarFlyToTarget and FlyToTarget store the
 * target, delay and display container and set bStartDelay. Update then counts the delay down and
 * builds the spline for the chosen kind, and the SplineFollower on the same object travels it.
 * When the follower reaches the end, OnEndReached hides the bullet and trail, makes the
 * DisplayContainer animate damage, spawns an explosion or shows the thrown object, and schedules
 * destruction after LifeTime.
 */
using UnityEngine;
using Dreamteck.Splines;
using myFunctions;
using Types;

public class ShellFollowLine : MonoBehaviour
{
    float LifeTime = 17.0f;
    /// <summary>
    /// One-shot flag: the first Update turns the trail on and wipes it, so no streak is drawn from
    /// the spawn point.
    /// </summary>
    bool bClearTrailRenderer = true;
    bool bDebugShellFollowLine = false;

    public MeshRenderer Bullet;
    SplineComputer m_SplineComputer;
    SplineFollower m_SplineFollower;
    TrailRenderer TrailRenderer;
    Vector3 target, muzzle;
    PlayDirt m_ExplosionPrefab;
    Hex m_TargetHex;
    int m_nGunCaliber;
    Types.ActionType m_actionType;

    float fArcHight = 4.3f;
    /// <summary>
    /// Height offset added to the explosion position; only FlyToTarget sets it, so for the other
    /// kinds it stays zero.
    /// </summary>
    Vector3 aLittleUp = new Vector3();
    float fStartDelay;
    bool bStartDelay;
    Types.AnimateDamageType animateDamageType;
    World m_world;
    DisplayContainer m_DisplayContainer;
    bool bEndReached = false;
    bool bIsGrenade = false, bIsMortar = false, bIsGun = false;
    Thrown_DC m_Thrown_DC = null;

    /// <summary>
    /// Links the container and the shell both ways, so the container can reach the shell and
    /// OnEndReached can trigger its damage animation.
    /// </summary>
    void InsertBulletInfo(DisplayContainer _DisplayContainer)
    {
        m_DisplayContainer = _DisplayContainer;
        m_DisplayContainer.ShellFollowLine = this;

        if (m_world.bDebugDisplayResult)
            Debug.Log("Insert in Shell " + m_DisplayContainer.sName);

        if (m_DisplayContainer == null)
        {
            Debug.Log("ShellFollowLine m_DisplayContainer==null");
        }
    }


    private void Awake()
    {
        m_SplineComputer = GetComponent<SplineComputer>();
        // Spline points are given in world coordinates, matching the SetPoints calls.
        m_SplineComputer.space = SplineComputer.Space.World;
        m_SplineFollower = GetComponent<SplineFollower>();
        // Subscribed once here, so every projectile's landing runs through OnEndReached.
        m_SplineFollower.onEndReached += OnEndReached;

        TrailRenderer = GetComponent<TrailRenderer>();
        // The trail stays off until one of the entry methods activates it.
        TrailRenderer.gameObject.SetActive(false);
    }
    void Start()
    {
        TrailRenderer.Clear();
    }

    void OnEndReached()
    {
        bEndReached = true;

        Bullet.enabled = false;
        TrailRenderer.enabled = false;

        if (bDebugShellFollowLine)
            Debug.Log("OnEndReached " + animateDamageType.ToString());

        if (m_world.bDebugDisplayResult)
            Debug.Log("OnEndReached Shell " + m_DisplayContainer.sName);


        m_DisplayContainer.AnimateDamage();

        // An explosion prefab takes priority; a grenade has none, so its thrown object is shown at
        // the target.
        if (m_ExplosionPrefab != null)
        {
            PlayDirt eg = Instantiate(m_ExplosionPrefab, target + aLittleUp, Quaternion.identity);
            eg.Play(m_world, m_TargetHex, m_nGunCaliber, m_actionType);
            float fRadomTurn = Functions.getRandomRange(-5f, 5f);
            // The explosion faces the shell's yaw turned by a random amount between -5 and 5
            // degrees.
            eg.transform.eulerAngles = new Vector3(0.0f, this.transform.eulerAngles.y + fRadomTurn, 0.0f);
        }
        else
        if (m_Thrown_DC != null)
        {
            m_Thrown_DC.Show(target);

        }
  
        Destroy(this.gameObject, LifeTime);
    }

    private void OnDestroy()
    {
        // Logs shells destroyed before landing, except grenades (DC).
        if (!bEndReached)
        {
            if (animateDamageType != AnimateDamageType.DC)
                Debug.Log("Not EndReached " + animateDamageType.ToString());
        }
    }


    void Update()
    {
        if (bClearTrailRenderer)
        {
            TrailRenderer.enabled = true;
            TrailRenderer.Clear();
            bClearTrailRenderer = false;
        }

        if (bStartDelay)
        {
            // The countdown runs only while the delay is not negative and launches once when it
            // crosses zero, then clears bStartDelay.
            if (fStartDelay >= 0.0f)
            {
                fStartDelay -= Time.deltaTime;
                if (fStartDelay <= 0.0f)
                {
                    if (bIsGrenade)
                    {
                        StartThrowingGrenade();
                    }
                    if (bIsMortar)
                    {
                        StartLaunchingMortar();
                    }
                    if (bIsGun)
                    {
                        StartLaunchingGun();
                    }

                    bStartDelay = false;
                }
            }
        }
        else
        {
            // Once no delay is pending, destruction is scheduled LifeTime seconds ahead, even if
            // the flight has not ended.
            Destroy(this.gameObject, LifeTime);
        }
    }
    void StartThrowingGrenade()
    {
        Vector3 aMidPoint = new Vector3();
        aMidPoint = (muzzle + target) / 2;
        // The arc peak is the higher end plus fArcHight: muzzle y 1 and target y 3 give a peak at
        // 7.3.
        if (muzzle.y >target.y)
        {
            aMidPoint.y = muzzle.y;
        }
        else
        {
            aMidPoint.y = target.y;
        }
        aMidPoint.y += fArcHight;

        SplinePoint[] points =
        {
            new SplinePoint(muzzle),
            new SplinePoint(aMidPoint),
            new SplinePoint(target)
        };

        m_SplineComputer.SetPoints(points, SplineComputer.Space.World);
        Bullet.enabled = true;

    }
    public void ThrowToTarget(World _world,Hex _FireAtTargetHex, Vector3 _muzzle, Vector3 _target, Thrown_DC  _Thrown_DC, float _fStartDelay,
        DisplayContainer _DisplayContainer)
    {
        bIsGrenade = true;
        m_world = _world;
        animateDamageType =  AnimateDamageType.DC;

        InsertBulletInfo(_DisplayContainer);

        m_TargetHex = _FireAtTargetHex;
        fStartDelay = _fStartDelay;
        m_Thrown_DC = _Thrown_DC;

        target = _target;
        muzzle = _muzzle;

        // Raises the grenade's landing point by one unit.
        target.y++;
        Bullet.enabled = false;
        fArcHight = 4.3f;
        m_SplineFollower.followSpeed = 30;
 
        bStartDelay = true;
        TrailRenderer.gameObject.SetActive(true);
    }

    void StartLaunchingMortar()
    {
        Vector3 aMidPoint = new Vector3();
        // The mortar raises its target by one unit at launch, not when the shot is set up.
        target.y++;

        // A much higher arc than a grenade: with ends at y 0 and 2 the peak is 36.
        fArcHight = 34;
        aMidPoint = (muzzle + target) / 2;
        if (muzzle.y > target.y)
        {
            aMidPoint.y = muzzle.y;
        }
        else
        {
            aMidPoint.y = target.y;
        }
        aMidPoint.y += fArcHight;

        SplinePoint[] points =
        {
            new SplinePoint(muzzle),
            new SplinePoint(aMidPoint),
            new SplinePoint(target)
        };
        m_SplineComputer.SetPoints(points, SplineComputer.Space.World);
        Bullet.enabled = true;
        m_SplineFollower.followSpeed = 40;

    }

    public void MortarFlyToTarget(World _world, Hex _FireAtTargetHex, Vector3 _muzzle, Vector3 _target, PlayDirt _ExplosionPrefab, int _nGunCaliber, DisplayContainer _DisplayContainer)
    {
        bIsMortar = true;
        m_nGunCaliber = _nGunCaliber;
        m_world = _world;
        animateDamageType = AnimateDamageType.Mortar;
        m_actionType = Types.ActionType.Fire_MTR;

        InsertBulletInfo(_DisplayContainer);

        m_TargetHex = _FireAtTargetHex;
        // Mortars use a fixed launch delay instead of one from the caller.
        fStartDelay = 0.764f;
        m_ExplosionPrefab = _ExplosionPrefab;
        // Mortar and gun targets are snapped to the nav mesh; the grenade target is used as given.
        target = Functions.GetNavMeshPosition(_target);
        muzzle = _muzzle;


        Bullet.enabled = false;


        bStartDelay = true;
        TrailRenderer.gameObject.SetActive(true);
    }

    public void FlyToTarget(float _fStartdelay, World _world, Types.AnimateDamageType _animateDamageType, Hex _FireAtTargetHex, Vector3 _muzzle, Vector3 _target, 
        float fUp, PlayDirt _ExplosionPrefab, int _nGunCaliber, Types.ActionType _actionType, DisplayContainer _DisplayContainer)
    {
        bStartDelay = true;
        fStartDelay = _fStartdelay;
        // A zero delay becomes 0.01, so the launch still goes through the countdown in Update.
        if (fStartDelay == 0.0f)
            fStartDelay = 0.01f;

        m_nGunCaliber = _nGunCaliber;
        m_actionType = _actionType;
        animateDamageType = _animateDamageType;
        m_world = _world;

        InsertBulletInfo(_DisplayContainer);

        bIsGun = true;
        Bullet.enabled = false;

        m_TargetHex = _FireAtTargetHex;
        m_ExplosionPrefab = _ExplosionPrefab;
        target = Functions.GetNavMeshPosition(_target);
        muzzle = _muzzle;


        if (bDebugShellFollowLine)
            Debug.Log("FlyToTarget " + fStartDelay.ToString() + animateDamageType.ToString());

        aLittleUp = new Vector3(0.0f, fUp, 0.0f);

        TrailRenderer.gameObject.SetActive(true);
    }
    void StartLaunchingGun()
    {
        Vector3 aMidPoint = new Vector3();

        Bullet.enabled = true;

        aMidPoint = (muzzle + target) / 2;
        // Only a 0.3 rise over the average of both ends, so gun rounds fly almost straight.
        aMidPoint.y += 0.3f;

        SplinePoint[] points =
        {
            new SplinePoint(muzzle),
            new SplinePoint(aMidPoint),
            new SplinePoint(target)
        };

        // Speeds differ by kind: 30 for grenades, 40 for mortars and 60 for guns.
        m_SplineFollower.followSpeed = 60;
        m_SplineComputer.SetPoints(points, SplineComputer.Space.World);
    }
}
