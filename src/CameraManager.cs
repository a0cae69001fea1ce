/*
 * Drives the Cinemachine virtual cameras that follow one game counter while a "brain" flag is on.
 * Init pulls the world, strategy camera and active counter from the world. After that, SetPhase
 * and the SetCameraBrain methods switch the brain on or off, and SetCamera picks one of three
 * virtual cameras for the counter it is given. EndFire arms a 1.5 second timer that Update counts
 * down before it shows the end-of-fire view. The followed counter in m_CameraCounter is shared by
 * SetCamera, ToggleCameraBrain and InfantryReachedTarget, so whatever SetCamera last stored is
 * what a later toggle or end-of-move call shows again.
 */
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    private bool bDebug;
    private World world;
    private const float fOptimalDistance = 60f;

	private StrategyCam StrategyCam;
    public CinemachineVirtualCamera InfantryFireCCV;
    public Transform InfantryFireCCVTransform;
    public Transform InfantryMoveCCVTransform;
    public Transform InfantryMoveRigTransform;

    public CinemachineVirtualCamera Tank_CCV;
    public CinemachineVirtualCamera Hex_CCV;
    public GameObject TargetGameObject;


	/// <summary>
	/// Candidate positions for Hex_CCV. CreateVirtual_Hex_CameraPoints fills it, SetCamera searches
	/// it for the point nearest the infantry rig, and CleanUp empties it.
	/// </summary>
	private List<Vector3> aHexPoints = new List<Vector3>();

	private bool m_bBrainOn;
    private bool m_bToggleCamOnEnemy;

	private ActivCounterSet activeCounter;
	private Counter m_OldCameraCounter;
	private Counter m_CameraCounter;
	private Counter m_FirstFireCounter;
	private Hex m_FirstFireTargetHex;
	/// <summary>
	/// Countdown in seconds used by Update; it is reset to 1.5 after it runs out, so the next delay
	/// lasts as long as the first.
	/// </summary>
	private float fWaitTime = 1.5f;
	private bool m_bWait;
	/// <summary>
	/// Must run before any other method, because they all dereference world, StrategyCam or
	/// activeCounter.
	/// </summary>
	public void Init(World _world)
	{
		this.world = _world;
		this.StrategyCam = this.world.StrategyCam;
		this.activeCounter = this.world.activeCounter;
	}

    /// <summary>
    /// Moves both camera objects back under this manager, so they no longer hang off a counter's
    /// transform, then switches the brain off.
    /// </summary>
    public void CleanUp()
    {
        this.Tank_CCV.gameObject.transform.SetParent(this.transform, false);
        this.InfantryMoveCCVTransform.gameObject.transform.SetParent(this.transform, false);
        this.aHexPoints.Clear();

        this.SetCameraBrain_Off();
    }

    /// <summary>
    /// Keeps only ground-level hexes where both S and Z are even, which gives one point per 2x2
    /// block of coordinates, raised 20 units above the hex top. For example, S=4, Z=6 at StoryLevel
    /// 0 is kept and S=3 is skipped. Points are appended, so calling this again without CleanUp
    /// adds duplicates.
    /// </summary>
    public void CreateVirtual_Hex_CameraPoints(List<Hex> a)
    {
        Vector3 addPoint = new Vector3(0f, 20f, 0f);
        foreach (Hex h in a)
        {
            if (h.StoryLevel == 0 && h.S % 2 == 0 && h.Z % 2 == 0)
            {
                Vector3 p = h.getCenterTop() + addPoint;
                this.aHexPoints.Add(p);
            }
        }

    }
       

	public bool bBrainOn
    {
        get { return this.m_bBrainOn; }
    }

    public bool bToggleCamOnEnemy
    {
        get { return this.m_bToggleCamOnEnemy; }
    }
  

    public void ToggleCamOnEnemy()
    {
        this.m_bToggleCamOnEnemy = !this.m_bToggleCamOnEnemy;
    }

    /// <summary>
    /// Acts only while the enemy toggle is on. RallyPhase forces the brain off and RoutPhase forces
    /// it on. PrepMovement, DefensiveFire and Advance follow the active player: on for a CPU
    /// player, off for a human one. All other phases leave the state as it is.
    /// </summary>
    public void SetPhase(Types.Phase _Phase)
	{
		if (this.m_bToggleCamOnEnemy)
        {
            bool b = false;
            switch(_Phase)
            {
                case Types.Phase.RallyPhase:
		            this.SetCameraBrain_Off();
                    break;
                case Types.Phase.PrepMovementPhase:
                    b = true;
                    break;
                case Types.Phase.DefensiveFirePhase:
                    b = true;
                     break;
                case Types.Phase.RoutPhase:
		            this.SetCameraBrain_On();
                    break;
                case Types.Phase.AdvancePhase:
                        b = true;
                        break;
                case Types.Phase.Undefinde:
                 break;
                case Types.Phase.CloseCombatPhase:
                break;
                case Types.Phase.EndTurnPhase:
                    break;
            }

            if(b)
            {
	            if (this.world.activePlayer.bCPU)
	            {
	                this.SetCameraBrain_On();
	            }
	            else
	            {
	                this.SetCameraBrain_Off();
	            }
            }

		}

	}


	/// <summary>
	/// The early return keeps a repeated call from flipping the brain back off.
	/// </summary>
	public void SetCameraBrain_On()
	{
        if (this.m_bBrainOn == true)  return;
		this.ToggleCameraBrain();
		this.world.GameUI.setSpriteCam();
	}

	/// <summary>
	/// m_CameraCounter is cleared first, so the SetCamera call inside ToggleCameraBrain stores null
	/// and the brain forgets the followed counter.
	/// </summary>
	public void SetCameraBrain_Off()
	{
        if(this.m_bBrainOn == false) return;
        this.m_CameraCounter = null;
  		this.ToggleCameraBrain();
		this.world.GameUI.setSpriteCam();
	}

	/// <summary>
	/// The flag is flipped before SetCamera runs. Switching on therefore aims at the stored counter
	/// right away. Switching off returns early inside SetCamera because the flag is already false.
	/// </summary>
	public void ToggleCameraBrain()
	{
		this.m_bBrainOn = !this.m_bBrainOn;
		this.SetCamera(this.m_CameraCounter, Types.CameraCounterType.PlayerActivate, null);
		this.StrategyCam.BrainOn(this.m_bBrainOn);
		this.world.GameUI.setSpriteCam();
	}



	/// <summary>
	/// Runs only while EndFire has set m_bWait. Time.deltaTime is subtracted each frame; at 60 fps
	/// the 1.5 s delay lasts about 90 frames. After that the camera is aimed at the stored firing
	/// counter with EndFirstFire, and the reference is dropped.
	/// </summary>
	public void Update()
	{
		if (this.m_bWait)
		{
			if (this.fWaitTime <= 0f)
			{
				this.m_bWait = false;
				this.fWaitTime = 1.5f;
                
                this.SetCamera(this.m_FirstFireCounter, Types.CameraCounterType.EndFirstFire, null);

				this.m_FirstFireCounter = null;
			}
            else
            {
                this.fWaitTime -= Time.deltaTime;
            }

		}
	}

	/// <summary>
	/// Ignored when the brain is off, when a CPU player is active or when the firing counter
	/// belongs to a CPU player. The delay is armed only when the counter's hex differs from the
	/// remembered one, so fire from the same hex does not restart it. The fire branches in
	/// SetCamera clear that hex, which lets the delay arm again.
	/// </summary>
	public void EndFire(Counter _FirstFireCounter)
	{
		if(this.m_bBrainOn == false || this.world.activePlayer.bCPU || _FirstFireCounter.owningPlayer.bCPU)
        {
            return;
        }

		if (this.m_FirstFireTargetHex != _FirstFireCounter.actualCounterHex)
		{
			this.m_FirstFireCounter = _FirstFireCounter;
			this.m_FirstFireTargetHex = _FirstFireCounter.actualCounterHex;
			this.m_bWait = true;
 		}


	}

	/// <summary>
	/// Skipped in the Rout and Advance phases and on CPU turns. It is also skipped while an
	/// end-of-fire delay is pending or first fire is on, so the end-of-move view does not replace a
	/// fire view.
	/// </summary>
	public void InfantryReachedTarget()
	{
		if(this.m_bBrainOn == false || this.world.activePlayer.bCPU ||
            this.world.Phase == Types.Phase.RoutPhase || this.world.Phase == Types.Phase.AdvancePhase )
        {
            return;
        }
        if (this.m_bWait == false && this.world.activeCounter.bFirstFireOn == false)
		{
			this.SetCamera(this.m_CameraCounter, Types.CameraCounterType.EndMove, null);
		}
		
	}


	/// <summary>
	/// The counter is stored before the guards, so a call that returns early still sets what
	/// ToggleCameraBrain will show later. A null counter leaves the current cameras untouched.
	/// </summary>
	public void SetCamera(Counter _CameraCounter, Types.CameraCounterType cameraCounterType, Hex _TargetHex)
	{
        this.m_OldCameraCounter = _CameraCounter;
        this.m_CameraCounter = _CameraCounter;

        if (!this.m_bBrainOn || this.world.bStarted == false ||
            (this.world.activePlayer.bCPU && cameraCounterType == Types.CameraCounterType.FirstFire))
        {
            return;
        }

        if(_CameraCounter == null)
        {
            return;
        }

        // All three cameras are switched off first, so only the one chosen below ends up active.
        this.InfantryFireCCV.gameObject.SetActive(false);
        this.Tank_CCV.gameObject.SetActive(false);
        this.Hex_CCV.gameObject.SetActive(false);

        if (this.bDebug)
        {
            Debug.Log(this.m_CameraCounter.sName + " " + cameraCounterType.ToString());
        }



        if (this.m_CameraCounter.bIsVehicle)
        {
            // Fire view: used for FirstFire with a target hex, or for Fire. The marker object
            // moves to the target hex center, and the tank camera, mounted on ccvTop, looks at it.
            // Clearing m_FirstFireTargetHex lets the next EndFire arm again.
            if((_TargetHex != null && cameraCounterType == Types.CameraCounterType.FirstFire) 
                || cameraCounterType == Types.CameraCounterType.Fire)
            {
                this.m_FirstFireTargetHex = null;
                this.TargetGameObject.transform.position = _TargetHex.center;

    			this.Tank_CCV.gameObject.transform.SetParent(this.m_CameraCounter.pTank.ccvTop.transform, false);
                this.Tank_CCV.gameObject.SetActive(true);
                
                this.Tank_CCV.m_LookAt = this.TargetGameObject.transform;
                // Cinemachine makes the live virtual camera with the highest Priority the active
                // shot; the infantry fire view uses 20.
                this.Tank_CCV.Priority = 11;
                this.Tank_CCV.enabled = true;
            }
            else
            {
                // Otherwise the camera sits on the same mount but looks at the tank's own
                // CameraTarget.
                this.Tank_CCV.gameObject.transform.SetParent(this.m_CameraCounter.pTank.ccvTop.transform, false);
                this.Tank_CCV.gameObject.SetActive(true);

                this.Tank_CCV.m_LookAt = this.m_CameraCounter.pTank.CameraTarget.transform;
                this.Tank_CCV.Priority = 11;
                this.Tank_CCV.enabled = true;
            }
        }
        else
        {
            if ((_TargetHex != null && cameraCounterType == Types.CameraCounterType.FirstFire) 
            || cameraCounterType == Types.CameraCounterType.Fire)
            {
               
                this.m_FirstFireTargetHex = null;
                this.TargetGameObject.transform.position = _TargetHex.center;
                // The infantry fire camera is placed at the firing counter's hex center and then
                // turned toward the target marker.
                this.InfantryFireCCVTransform.position = 
                this.m_CameraCounter.actualCounterHex.center;

                this.InfantryFireCCVTransform.LookAt(this.TargetGameObject.transform);
                
                this.InfantryFireCCV.gameObject.SetActive(true);
                this.InfantryFireCCV.enabled = true;
                this.InfantryFireCCV.m_LookAt = this.TargetGameObject.transform;
                this.InfantryFireCCV.Priority = 20;
            }
            else
            {
                // Move view: the rig follows the counter, and a linear scan picks the stored hex
                // point nearest the rig. For example, with points (0,20,0) and (10,20,0) and the
                // rig near x=8, the second point wins. With an empty list, Hex_CCV goes to the
                // origin.
                this.InfantryMoveCCVTransform.SetParent(this.m_CameraCounter.PositionTransform, false);
   
                
                Vector3 NearestPoint = new Vector3();
                float MinDistance = 99999f;
                float distance = 0f;
                foreach (Vector3 p in this.aHexPoints)
                {
                    distance = Vector3.Distance(p, this.InfantryMoveRigTransform.position);
                    if (distance <MinDistance)
                    {
                        MinDistance = distance;
                        NearestPoint = p;
                    }

                }
                this.Hex_CCV.gameObject.transform.position = NearestPoint;
                this.Hex_CCV.gameObject.SetActive(true);
                this.Hex_CCV.m_LookAt = this.m_CameraCounter.PositionTransform;
                this.Hex_CCV.Priority = 11;
                this.Hex_CCV.enabled = true;


            }

        }

	}
}
