/*
 * Holds the scene references and state flags for one vehicle or gun unit on a hex map, plus the
 * public read-only properties that report them. Awake finds child objects by name and stores them
 * in fields. Whether a part is present then sets the capability flags, such as m_bHasMA,
 * m_bHasAAMG, m_bHasSchuerzen and m_bTurreted. Guns and vehicles take separate lookup paths, and
 * guns use "_n"-suffixed part names. SetUpTank then applies a saved SetupPosition (turret
 * direction, hatch, stun, engine, wreck, weapon damage and skirts), so it relies on the fields
 * Awake has filled. LimberUnlimber swaps a gun between its wheeled and deployed models and points
 * Turret at whichever one is visible.
 */
using System;
using Cinemachine;
using GPUInstancer;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Dreamteck.Splines;
using Types;

public partial class pTank : MonoBehaviour
{
	bool bDebugSmoke;
	bool bDebugSound;

	[HideInInspector]
	private NavMeshObstacle NavMeshObstacle;

	[HideInInspector]
	public VehicleValuesDisplay m_vehicleValuesDisplay;

	Transform m_BaseParentTransform;

	private GameObject Base;

	private GameObject Cammo_Net;

	private GameObject GunWheels;

	private GameObject GunNormal;

	private GameObject Center;

	private GameObject Center_2;

	private GameObject Center_3;

	private GameObject Center_4;

	private GameObject Center_5;

	private Transform Root;

	private GameObject Gun;

	private Transform Gun_Side_Rotation;

	private GameObject TuTargetFlat;

	private GameObject TuTargetUp;

	private bool m_bHasGun_Side_Rotation;

	[HideInInspector]
	public bool bIsTuTarget;

	[HideInInspector]
	public Transform ShellEmitter;

	private Transform Muzzle;

	private Transform Muzzle_1;

	private Transform Muzzle_2;

	private Transform Muzzle_3;

	private Transform Muzzle_4;

	private Transform Flamethrower_Muzzle;

	private Transform Flamethrower_Muzzle_2;

	private Transform BMG_Muzzle;

	private const int nMax_MG_Range = 10;

	private bool m_bHasBMG;

	private bool m_bHasFT;

	private bool m_bIsBowFlameTrower;

	private Transform TMG_Muzzle;

	private Transform TMG_Muzzle_2;

	private bool m_bHasTMG;

	private Transform AAMG_Muzzle;

	private Transform AAMG_Muzzle_2;

	private Transform AAMG_Muzzle_3;

	private Transform AAMG_Muzzle_4;

	private bool m_bHasAAMG;

	private bool m_bHasRMG;

	private bool m_bHasMA;

	private Transform RMG_Muzzle;

	private Transform AAMG_Center;

	private Transform CrewBinocGroup;

	private Transform Exhaust;

	private Transform Exhaust_1;

	private Transform Exhaust_2;

	/// <summary>
	/// Renderer references found by child name in Awake; any of them stays null when the model has
	/// no child of that name, so presence tests like (bool)SandBags decide which features a unit
	/// has.
	/// </summary>
	private Renderer BaseRenderer;

	private Renderer TurretRenderer;

	private Renderer GunRenderer;

	private Renderer AAMGRenderer;

	private Renderer HatchOpen;

	private Renderer HatchClosed;

	private Renderer Driver_Hatch_Open;

	private Renderer Driver_Hatch_Closed;

	private Renderer Tank_Helmet;

	private Renderer Crew;

	private GameObject Crew_1;

	private Renderer Crew_2;

	private Renderer Crew_3;

	private Renderer Crew_4;

	private Renderer Crew_5;

	private Renderer Crew_6;

	private Renderer SandBags;

	private Renderer Driver_1;

	private Renderer Driver_2;

	private Renderer Driver_3;

	private Renderer Driver_4;

	private Renderer GunCrew_1_A;

	private Renderer GunCrew_2_A;

	private Renderer GunCrew_3_A;

	private Renderer GunCrew_4_A;

	private Renderer GunCrew_5_A;

	private Renderer GunCrew_6_A;

	private Renderer GunCrew_1_G;

	private Renderer GunCrew_2_G;

	private Renderer GunCrew_3_G;

	private Renderer GunCrew_4_G;

	private Renderer GunCrew_5_G;

	private Renderer GunCrew_6_G;

	private Renderer GunCrew_1_R;

	private Renderer GunCrew_2_R;

	private Renderer GunCrew_3_R;

	private Renderer GunCrew_4_R;

	private Renderer GunCrew_5_R;

	private Renderer GunCrew_6_R;

	private Renderer Crew_Binoc;

	private Renderer Binoc;

	private Renderer Door_Open;

	private Renderer Door_Closed;

	private Renderer Door_Down_Open;

	private Renderer Tank_Cover;

	private Renderer Float_Closed;

	private Renderer Float_Open;

	private Renderer Schurzen_Left;

	private Renderer Schurzen_Right;

	private Renderer Schurzen_Turret_Back;

	private Renderer Schurzen_Turret_Left;

	private Renderer Schurzen_Turret_Right;

	/// <summary>
	/// Set only when a "Schurzen_Left" renderer is found on a vehicle; the other skirt pieces are
	/// looked up only in that case.
	/// </summary>
	private bool m_bHasSchuerzen;

	private bool m_bCrew_Binoc;

	[HideInInspector]
	public VehicleValuesInput vehicleValuesInput;

	[HideInInspector]
	public GameObject ccvTop;

	[HideInInspector]
	public GameObject CameraTarget;

	[Header("Tank Values")]
	public Types.MovementType MovementType;

	public int MovementPoints;

	private TankAudio m_tankAudio;

	private Transform Turret;

	private World world;

	private SplineFollower m_SplineFollower;

	private SplineComputer m_SplineComputer;

	private UnityAction EnterHex;

	private UnityAction CenterHex;

	private UnityAction LeaveHex;

	private UnityAction StartHex;

	private UnityAction PreRotation;

	private int nPathPointReached;

	private Hex m_FireAtTargetHex;

	private Types.ActionType m_FireActionType;

	/// <summary>
	/// These rotation flags, together with m_bRotating, are what bRotating reports; the garage
	/// rotation flags below are not part of that test.
	/// </summary>
	private bool m_bTurretRotating;

	private bool m_bTurretFireRotating;

	private bool m_bGunFireRotating;

	private bool m_bGun_Side_FireRotating;

	private bool m_bAssaultGun_Side_FireRotating;

	private bool m_bWasTurretFireRotating;

	private bool m_bStartGunShell;

	private bool m_bAAMGFireRotating;

	private Types.TurretDirection m_turretDirection;

	private Quaternion m_toRotation;

	private Quaternion m_toTurretRotation;

	private Quaternion m_toTurretFireRotation;

	private Quaternion m_toAAMGFireRotation;

	private Quaternion m_toGun_UpDown_FireRotation;

	private Quaternion m_toGun_Side_FireRotation;

	private Quaternion m_toAssautlGun_Side_FireRotation;

	private bool m_bIsWreck;

	private bool m_bIsBurningWreck;

	private Vector3 target;

	private int nHexInPath;

	private Hex m_firstHex;

	private Hex m_lastHex;

	private Hex m_reorderHex;

	private Hex m_TargetHex;

	private bool m_bIsLC;

	private bool m_bIsAmphibious;

	private bool m_bIsDD_Tank;

	private bool m_bIsGun;

	/// <summary>
	/// Starts false, so a gun begins unlimbered, matching Awake hiding the "Wheels" object.
	/// </summary>
	private bool m_bIslimbered;

	private bool m_bTurreted;

	private bool bStarted;

	private bool bAnimStarted;

	private bool m_bMoving;

	private bool m_bRotating;

	private bool m_bGarageRotating;

	private bool m_bGarageRotatingBarrelUp;

	private bool m_bGarageRotatingBarrelDown;

	private bool m_bGarageRotatingAAMGLeft;

	private bool m_bGarageRotatingAAMGRight;

	private bool m_bGarageRotatingTCALeft;

	private bool m_bGarageRotatingTCARight;

	private bool m_bGarageRotatingVCALeft;

	private bool m_bGarageRotatingVCARight;

	private float fRotationTime;

	private const float fRotationMaxTime = 2f;

	private Quaternion m_MoveRotation;

	/// <summary>
	/// True only for a vehicle whose "Gun" child exists and which also has a child named
	/// "Rotation".
	/// </summary>
	public bool bHasGun_Side_Rotation => m_bHasGun_Side_Rotation; 

	public bool bHasBarrel
	{
		get
		{
			// Unity's bool conversion makes an unassigned or destroyed object count as false.
			if ((bool)Gun)
			{
				return true;
			}
			return false;
		}
	}

	public bool bHasShellEmitter
	{
		get
		{
			if ((bool)ShellEmitter)
			{
				return true;
			}
			return false;
		}
	}

	public bool bHasBMG => m_bHasBMG;

	public bool bHasFT => m_bHasFT;

	public bool bFT_is_MA => vehicleValuesInput.bFT_is_MA;

	public bool bHasTMG => m_bHasTMG;

	public bool bHasAAMG => m_bHasAAMG;

	public bool bHasRMG => m_bHasRMG;

	public bool bHasMA => m_bHasMA;

	private bool bDebugTank;

	public bool bHasSchuerzen => m_bHasSchuerzen;

	public bool bHasDoor
	{
		get
		{
			if ((bool)Door_Open)
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Dereferences Door_Open directly, so call this only when bHasDoor is true; the open
	/// renderer's enabled state is what records the door as open.
	/// </summary>
	public bool bDoorIsOpen
	{
		get
		{
			if (Door_Open.enabled)
			{
				return true;
			}
			return false;
		}
	}

	public TankAudio tankAudio => m_tankAudio;

	public VehicleAudioSet VehicleAudioSet => m_tankAudio.VehicleAudioSet;

	public Types.TurretDirection TurretDirection => m_turretDirection;

	public bool bIsWreck => m_bIsWreck;

	public bool bIsBurningWreck => m_bIsBurningWreck;

	public bool bIsImmobilized => theCounter.bIsImmobilized;

	/// <summary>
	/// Restores a unit from a SetupPosition in a fixed order: turret, hatch, stun results, engine
	/// smoke, wreck state, per-weapon malfunction and destroyed flags, then skirts.
	/// </summary>
	public void SetUpTank(SetupPosition sp)
	{
		m_turretDirection = sp.turretDirection;
		// Zero is the enum's default member; the turret is rotated only for any other direction.
		if (m_turretDirection != 0)
		{
			RotateTurretTo(m_turretDirection);
		}
		// The WithoutSound variants set the hatch state without playing audio.
		if (sp.bIsClosedHatch)
		{
			CloseHatchWithoutSound();
		}
		else
		{
			OpenHatchWithoutSound();
		}
		m_nStunResults = sp.nStunResults;
		m_bIsEngineStarted = sp.bIsEngineStarted;
		// A unit saved with its engine running shows its exhaust smoke straight away.
		if (m_bIsEngineStarted)
		{
			ShowSmoke();
		}
		// Exactly one of the two wreck flags must be set for a conversion to happen; with both
		// true or both false, neither branch runs and the unit keeps its intact model.
		if (sp.bIsWreck && !sp.bIsBurningWreck)
		{
			// The unit is marked killed before the conversion, and bySetup passes the setup as the
			// conversion source.
			bIsKIAed = true;
			Turn_Into_Wreck(sp.vWreckPosition, sp.vWreckRotation, Types.TurnIntoWreckSource.bySetup);
		}
		else if (!sp.bIsWreck && sp.bIsBurningWreck)
		{
			bIsKIAed = true;
			Turn_Into_BurningWreck(sp.vWreckPosition, sp.vWreckRotation, Types.TurnIntoWreckSource.bySetup);
		}
		m_bis_malfunction_MA = sp.bis_malfunction_MA;
		m_bis_malfunction_BMG = sp.bis_malfunction_BMG;
		m_bis_malfunction_TMG = sp.bis_malfunction_TMG;
		m_bis_malfunction_AAMG = sp.bis_malfunction_AAMG;
		m_bis_malfunction_RMG = sp.bis_malfunction_RMG;
		m_bis_destroid_MA = sp.bis_destroid_MA;
		m_bis_destroid_BMG = sp.bis_destroid_BMG;
		m_bis_destroid_TMG = sp.bis_destroid_TMG;
		m_bis_destroid_AAMG = sp.bis_destroid_AAMG;
		m_bis_destroid_RMG = sp.bis_destroid_RMG;
		// Skirt visibility is applied only to models that actually have skirt renderers; otherwise
		// sp.bHas_Schuerzen is ignored.
		if (bHasSchuerzen)
		{
			if (sp.bHas_Schuerzen)
			{
				ShowSchuerzen();
			}
			else
			{
				HideSchuerzen();
			}
		}
	}

	public bool bIsTruck => vehicleValuesInput.militaryType == Types.MilitaryType.tr;

	public bool bIsLC => m_bIsLC;

	public bool bIsAmphibious => m_bIsAmphibious;

	public bool bIsDD_Tank => m_bIsDD_Tank;

	public bool bIsGun => m_bIsGun;

	/// <summary>
	/// Needs both the wheeled and the deployed model objects, because LimberUnlimber activates one
	/// and deactivates the other.
	/// </summary>
	public bool bCanLimberUnLimber
	{
		get
		{
			if (!m_bIsGun)
			{
				return false;
			}
			if ((bool)GunWheels && (bool)GunNormal)
			{
				return true;
			}
			return false;
		}
	}

	public bool bIsATgun
	{
		get
		{
			if (!m_bIsGun)
			{
				return false;
			}
			if (vehicleValuesInput.militaryType == Types.MilitaryType.AT)
			{
				return true;
			}
			return false;
		}
	}

	public bool bQSU
	{
		get
		{
			if (!m_bIsGun)
			{
				return false;
			}
			if (vehicleValuesInput.QSU)
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Paired with QuickSetupEndMove: each call toggles the limber state once, so a start followed
	/// by an end returns the gun to the state it had before the move.
	/// </summary>
	public void QuickSetupStartMove()
	{
		if (bQSU)
		{
			HideCrewAndDrivers();
			LimberUnlimber();
		}
	}

	public void QuickSetupEndMove()
	{
		if (bQSU)
		{
			ShowCrewAndDrivers();
			LimberUnlimber();
		}
	}

	public bool bIsLimbered => m_bIslimbered;

	/// <summary>
	/// Toggles between limbered and deployed. GunNormal, GunWheels and Center must be non-null,
	/// which bCanLimberUnLimber checks. The incoming model copies the outgoing one's local rotation
	/// so the facing carries over. For example, a deployed gun turned 90° hands 90° to the wheels,
	/// Turret becomes the wheels' transform, and m_bIslimbered becomes true.
	/// </summary>
	public void LimberUnlimber()
	{
		if (m_bIslimbered)
		{
			GunNormal.SetActive(true);
			Center.transform.localRotation = GunWheels.transform.localRotation;
			// Turret must follow the visible model, so later turret rotations turn the object that
			// is actually shown.
			Turret = Center.transform;
			GunWheels.SetActive(false);
		}
		else
		{
			GunWheels.SetActive(true);
			GunWheels.transform.localRotation = Center.transform.localRotation;
			Turret = GunWheels.transform;
			GunNormal.SetActive(false);
		}
		m_bIslimbered = !m_bIslimbered;
		ShowGunCrew();
	}

	public bool bIsTurreted => m_bTurreted;

	public bool bMoving => m_bMoving;

	/// <summary>
	/// True while any movement, turret, gun, assault-gun side or AA machine-gun rotation flag is
	/// set; it is false only when all seven are clear.
	/// </summary>
	public bool bRotating
	{
		get
		{
			if (!m_bRotating && !m_bTurretRotating && !m_bTurretFireRotating && !m_bGun_Side_FireRotating && !m_bGunFireRotating && !m_bAssaultGun_Side_FireRotating && !m_bAAMGFireRotating)
			{
				return false;
			}
			return true;
		}
	}

	private Flag m_FlagTank;

	public Flag FlagTank => m_FlagTank;

	public Transform RootTransform => Root;

	private Counter m_theCounter;

	public Counter theCounter => m_theCounter;

	private TCA_Arrow TCA_Arrow;

	private VCA_Arrow VCA_Arrow;

	private Motion_Smoke Motion_Smoke_1;

	private Motion_Smoke Motion_Smoke_2;

	private Vector3 lookAtTarget;

	private Types.VehicleDirection m_nDirection;

	public Types.VehicleDirection nDirection => m_nDirection;

	private Types.ActionType m_actionType;

	private Quaternion rot;

	private Types.Nationality m_OriginalNationality;

	private bool m_bDoorOpen;

	private bool m_bDebugLoad;

	private int m_nPP;

	private int m_nLoadedPassengersSoldiers;

	private int m_nLoadedPassengersLeaders;

	private Counter Loaded_Infantry_A;

	private Counter Loaded_Infantry_B;

	private Counter Loaded_Infantry_C;

	private bool m_bHasHatch;

	private bool m_bHatchIsOpen;

	private bool m_bHasUsedDispenser;

	private bool m_bEmplaced;

	private bool m_bSchuerzenOn;

	private bool m_bGarageRidersOn;

	private bool m_bAimingPassengers;

	private bool m_bHasRiders;

	private bool m_bIsEngineStarted;

	private bool m_bIsKIAed;

	private int m_nStunResults;

	private bool m_bStunned;

	private bool m_bUnKonfirmedKill;

	private bool m_bShocked;

	private bool bDebugPath;

	private bool bInHexRotation;

	private Counter m_LeadCounter;

	private const float m_fGarageRotateSpeed = 35f;

	private const float m_fMaxGunUp = -0.12f;

	private const float m_fMaxGunDown = 0.09f;

	private const float m_fMaxGunLeft = 0.25f;

	private const float m_fMaxGunRigth = -0.25f;

	private bool bGarageInit;

	private Types.FireVehicle_Combination m_fireVehicle_Combination;

	private DisplayContainer m_DisplayContainer;

	private bool m_bWasCaptured;

	private bool m_bHas_Fired_MA;

	private bool m_bOutOfHEAT;

	private bool m_bOutOfHE;

	private bool m_bOutOfSmoke;

	private bool m_bOutOfAP;

	private bool m_bHas_Intensive_Fired_MA;

	private bool m_bHas_Fired_FT;

	private bool m_bHas_Fired_BMG;

	private bool m_bHas_Fired_TMG;

	private bool m_bHas_Fired_AAMG;

	private bool m_bHas_Fired_RMG;

	private bool m_bis_malfunction_MA;

	private bool m_bis_malfunction_FT;

	private bool m_bis_malfunction_BMG;

	private bool m_bis_malfunction_TMG;

	private bool m_bis_malfunction_AAMG;

	private bool m_bis_malfunction_RMG;

	private bool m_bis_destroid_MA;

	private bool m_bis_destroid_FT;

	private bool m_bis_destroid_BMG;

	private bool m_bis_destroid_TMG;

	private bool m_bis_destroid_AAMG;

	private bool m_bis_destroid_RMG;

	/// <summary>
	/// Rich-text sprite tags, one for each secondary weapon type.
	/// </summary>
	private const string sSymbol_BMG = "<sprite=180>";

	private const string sSymbol_RMG = "<sprite=181>";

	private const string sSymbol_TMG = "<sprite=182>";

	private const string sSymbol_AAMG = "<sprite=183>";

	private const string sSymbol_FT = "<sprite=172>";

	private Counter cCrewSurvives;

	private TankSpurs TankSpurs;

	private bool m_bSpursOn;

	public Types.AmmoLevelType AmmoLevel
	{
		get
		{
			return m_AmmoLevel;
		}
		set
		{
			m_AmmoLevel = value;
		}
	}

	/// <summary>
	/// Looks for "Muzzle" first and falls back to "Muzzle_1"; it returns true if either exists. The
	/// "_n" names used by guns are not checked here.
	/// </summary>
	public bool bHasTestMuzzle()
	{
		Transform childTransform = getChildTransform("Muzzle");
		if (!childTransform)
		{
			childTransform = getChildTransform("Muzzle_1");
			if ((bool)childTransform)
			{
				return true;
			}
			return false;
		}
		if ((bool)childTransform)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Lookups here run before any other use of the fields. A missing VehicleValuesInput or
	/// NavMeshObstacle is only logged, and execution continues.
	/// </summary>
	private void Awake()
	{
		vehicleValuesInput = GetComponent<VehicleValuesInput>();
		if (!vehicleValuesInput)
		{
			Debug.LogError(" vehicleValuesInput not found");
		}
		NavMeshObstacle = GetComponent<NavMeshObstacle>();
		if (!NavMeshObstacle)
		{
			Debug.LogError(" NavMeshObstacle not found");
		}
		// The spline components are assumed present; their curve type is set to B-spline and the
		// follower's resolution to 0.75.
		m_SplineFollower = GetComponent<SplineFollower>();
		m_SplineComputer = GetComponent<SplineComputer>();
		m_SplineComputer.type = Spline.Type.BSpline;
		m_SplineFollower.resolution = 0.75;
		// With no argument, GetComponentsInChildren skips inactive children, so only renderers
		// active at this point are collected.
		Renderer[] componentsInChildren = GetComponentsInChildren<Renderer>();
		foreach (Renderer renderer in componentsInChildren)
		{
			m_aRenderer.Add(renderer);
		}
		// UnitType alone decides whether the gun path or the vehicle path below is taken.
		m_bIsGun = vehicleValuesInput.UnitType == Types.UnitType.Gun;
		m_OriginalNationality = vehicleValuesInput.Nationality;
		// The shell emitter is looked up the same way for both guns and vehicles.
		ShellEmitter = getChildTransform("Shell_Emitter");
		if (m_bIsGun)
		{
			// The camouflage net starts hidden; a gun without one only produces a log message.
			Cammo_Net = getChildGameObject("Cammo_Net");
			if ((bool)Cammo_Net)
			{
				Cammo_Net.SetActive(value: false);
			}
			else
			{
				Debug.Log("NOT found net " + base.name);
			}
			// A gun's hatch is treated as open from the start.
			m_bHatchIsOpen = true;
			Base = getChildGameObject("Base_n");
			BaseRenderer = getChildRenderer("Base_n");
			Root = Base.transform.parent;
			// Sandbags on the model mark the gun as emplaced.
			SandBags = getChildRenderer("Sandbags");
			if ((bool)SandBags)
			{
				m_bEmplaced = true;
			}
			if ((bool)Base)
			{
				Base.SetActive(value: true);
				// The wheeled model starts hidden, which matches m_bIslimbered starting false.
				GunWheels = getChildGameObject("Wheels");
				if ((bool)GunWheels)
				{
					GunWheels.SetActive(value: false);
				}
				GunNormal = getChildGameObject("Normal");
				Center = getChildGameObject("Center_n");
				// Without a "Center_n" pivot, the whole deployed model serves as the rotating
				// part.
				if (!Center)
				{
					Center = GunNormal;
				}
				Gun = getChildGameObject("Gun_n");
				// A single muzzle is preferred; otherwise up to four numbered muzzles are fetched.
				Muzzle = getChildTransform("Muzzle_n");
				if (!Muzzle)
				{
					Muzzle = getChildTransform("Muzzle_1_n");
					Muzzle_2 = getChildTransform("Muzzle_2_n");
					Muzzle_3 = getChildTransform("Muzzle_3_n");
					Muzzle_4 = getChildTransform("Muzzle_4_n");
				}
				// A single crew renderer is preferred. If none is found, or the "_n" numbered
				// lookup also finds no Crew_1, the numbered crew is looked up again without the
				// suffix.
				Crew = getChildRenderer("Crew_n");
				if (!Crew)
				{
					Crew_1 = getChildGameObject("Crew_1_n");
					Crew_2 = getChildRenderer("Crew_2_n");
					Crew_3 = getChildRenderer("Crew_3_n");
					Crew_4 = getChildRenderer("Crew_4_n");
					Crew_5 = getChildRenderer("Crew_5_n");
					Crew_6 = getChildRenderer("Crew_6_n");
				}
				if (!Crew_1)
				{
					Crew_1 = getChildGameObject("Crew_1");
					Crew_2 = getChildRenderer("Crew_2");
					Crew_3 = getChildRenderer("Crew_3");
					Crew_4 = getChildRenderer("Crew_4");
					Crew_5 = getChildRenderer("Crew_5");
					Crew_6 = getChildRenderer("Crew_6");
				}
			}
			// Gun crew figures are chosen by the nationality captured above.
			Get_GunCrew(m_OriginalNationality);
		}
		else
		{
			diableExhaust_Arrow();
			Base = getChildGameObject("Base");
			BaseRenderer = getChildRenderer("Base");
			if (Base == null)
			{
				// A vehicle without "Base" is accepted only when its name contains "Target_". In
				// that case it becomes a tutorial target whose flat model starts hidden and serves
				// as Root.
				if (base.name.Contains("Target_"))
				{
					bIsTuTarget = true;
					TuTargetFlat = getChildGameObject("Target_R");
					TuTargetFlat.SetActive(value: false);
					TuTargetUp = getChildGameObject("Target_N");
					Root = TuTargetFlat.transform;
				}
				else
				{
					Debug.LogError(" Base not found " + base.name);
				}
			}
			else
			{
				Root = Base.transform.parent;
				if (Root == null)
				{
					Debug.Log("Root null " + base.name);
				}
				m_bIsLC = vehicleValuesInput.UnitType == Types.UnitType.LandingCraft;
				// Water and amphibious movement both count as amphibious. The DD float and cover
				// parts are fetched only for a non-landing-craft unit whose root name contains the
				// DD model name.
				if (vehicleValuesInput.MovementType == Types.MovementType.WaterMovement || vehicleValuesInput.MovementType == Types.MovementType.AmphibiousMovement)
				{
					m_bIsAmphibious = true;
					if ((bool)Base && !m_bIsLC && Root.name.Contains("M4_Sherman_DD"))
					{
						m_bIsDD_Tank = true;
						Float_Closed = getChildRenderer("Float_Closed");
						Float_Open = getChildRenderer("Float_Open");
						Tank_Cover = getChildRenderer("Tank_Cover");
					}
				}
			}
			if ((bool)Base)
			{
				Base.SetActive(value: true);
			}
			Flamethrower_Muzzle = getChildTransform("Flamethrower_Muzzle");
			if ((bool)Flamethrower_Muzzle)
			{
				m_bHasFT = true;
				// The range is set to 3 only when this flag is on; otherwise
				// m_nFlameThrowerMaxRange keeps its existing value.
				if (vehicleValuesInput.FlameThrower_3_HexRange)
				{
					m_nFlameThrowerMaxRange = 3;
				}
				if (vehicleValuesInput.bowMountedFT)
				{
					m_bIsBowFlameTrower = true;
				}
				Flamethrower_Muzzle_2 = getChildTransform("Flamethrower_Muzzle_2");
			}
			// Extra pivots are chained: each one is looked up only if the previous one was found,
			// so Center_4 needs Center_2 and Center_3.
			Center = getChildGameObject("Center");
			Center_2 = getChildGameObject("Center_2");
			if (Center_2 != null)
			{
				Center_3 = getChildGameObject("Center_3");
			}
			if (Center_3 != null)
			{
				Center_4 = getChildGameObject("Center_4");
			}
			if (Center_4 != null)
			{
				Center_5 = getChildGameObject("Center_5");
			}
			TurretRenderer = getChildRenderer("Turret");
			Gun = getChildGameObject("Gun");
			if (Gun != null)
			{
				GunRenderer = getChildRenderer("Gun");
				// A side-rotation pivot is searched for only when a gun barrel exists.
				Gun_Side_Rotation = getChildTransform("Rotation");
				if (Gun_Side_Rotation != null)
				{
					m_bHasGun_Side_Rotation = true;
				}
			}
			Muzzle = getChildTransform("Muzzle");
			if (!Muzzle)
			{
				Muzzle = getChildTransform("Muzzle_1");
				Muzzle_2 = getChildTransform("Muzzle_2");
				Muzzle_3 = getChildTransform("Muzzle_3");
				Muzzle_4 = getChildTransform("Muzzle_4");
			}
			// The AA machine-gun renderer is fetched only when its "MG" pivot exists.
			AAMG_Center = getChildTransform("MG");
			if (AAMG_Center != null)
			{
				AAMGRenderer = getChildRenderer("AAMG");
			}
			// As with the main gun, a single muzzle is preferred over numbered ones; the flag
			// depends only on the first muzzle being found.
			AAMG_Muzzle = getChildTransform("AAMG_Muzzle");
			if (!AAMG_Muzzle)
			{
				AAMG_Muzzle = getChildTransform("AAMG_Muzzle_1");
				AAMG_Muzzle_2 = getChildTransform("AAMG_Muzzle_2");
				AAMG_Muzzle_3 = getChildTransform("AAMG_Muzzle_3");
				AAMG_Muzzle_4 = getChildTransform("AAMG_Muzzle_4");
			}
			if ((bool)AAMG_Muzzle)
			{
				m_bHasAAMG = true;
			}
			TMG_Muzzle = getChildTransform("TMG_Muzzle");
			if (!TMG_Muzzle)
			{
				TMG_Muzzle = getChildTransform("TMG_Muzzle_1");
				TMG_Muzzle_2 = getChildTransform("TMG_Muzzle_2");
			}
			if ((bool)TMG_Muzzle)
			{
				m_bHasTMG = true;
			}
			BMG_Muzzle = getChildTransform("BMG_Muzzle");
			if ((bool)BMG_Muzzle)
			{
				m_bHasBMG = true;
			}
			RMG_Muzzle = getChildTransform("RMG_Muzzle");
			if ((bool)RMG_Muzzle)
			{
				m_bHasRMG = true;
			}
			HatchOpen = getChildRenderer("Hatch_Open");
			HatchClosed = getChildRenderer("Hatch_Closed");
			Driver_Hatch_Open = getChildRenderer("Driver_Hatch_Open");
			Driver_Hatch_Closed = getChildRenderer("Driver_Hatch_Closed");
			Tank_Helmet = getChildRenderer("Tank_Helmet");
			Crew = getChildRenderer("Crew");
			Crew_1 = getChildGameObject("Crew_1");
			Crew_2 = getChildRenderer("Crew_2");
			Crew_3 = getChildRenderer("Crew_3");
			Crew_4 = getChildRenderer("Crew_4");
			Crew_5 = getChildRenderer("Crew_5");
			Crew_6 = getChildRenderer("Crew_6");
			Driver_1 = getChildRenderer("Driver_1");
			Driver_2 = getChildRenderer("Driver_2");
			Driver_3 = getChildRenderer("Driver_3");
			Driver_4 = getChildRenderer("Driver_4");
			// Compares the two passenger list counts and logs both when they differ; Awake carries
			// on either way.
			if (aAimingPassengers.Count != aAimingPassengerMuzzle.Count)
			{
				string sMessage = "Aiming Not Found ";
				int nCount = aAimingPassengers.Count;
				string sPassengerCount = nCount.ToString();
				string sSeparator = " ";
				nCount = aAimingPassengerMuzzle.Count;
				Debug.LogError(sMessage + sPassengerCount + sSeparator + nCount.ToString());
			}
			// Doors start closed: the open renderer is disabled and the closed one is enabled.
			Door_Open = getChildRenderer("Door_Open");
			if ((bool)Door_Open)
			{
				Door_Open.enabled = false;
			}
			Door_Closed = getChildRenderer("Door_Closed");
			if ((bool)Door_Closed)
			{
				Door_Closed.enabled = true;
			}
			// Landing craft also have a lowered-door renderer, and CloseDoor sets their initial
			// door state.
			if (m_bIsLC)
			{
				Door_Down_Open = getChildRenderer("Door_Down_Open");
				CloseDoor();
			}
			Schurzen_Left = getChildRenderer("Schurzen_Left");
			if ((bool)Schurzen_Left)
			{
				m_bHasSchuerzen = true;
				Schurzen_Right = getChildRenderer("Schurzen_Right");
				Schurzen_Turret_Back = getChildRenderer("Schurzen_Turret_Back");
				Schurzen_Turret_Left = getChildRenderer("Schurzen_Turret_Left");
				Schurzen_Turret_Right = getChildRenderer("Schurzen_Turret_Right");
			}
			Crew_Binoc = getChildRenderer("CrewBinoc");
			if ((bool)Crew_Binoc)
			{
				CrewBinocGroup = getChildTransform("CrewBinocGroup");
				Binoc = getChildRenderer("Binoc");
				m_bCrew_Binoc = true;
			}
			// A single exhaust is preferred; otherwise two numbered exhausts are fetched.
			Exhaust = getChildTransform("Exhaust");
			if (!Exhaust)
			{
				Exhaust_1 = getChildTransform("Exhaust_1");
				Exhaust_2 = getChildTransform("Exhaust_2");
			}
		}
		// Applies to both paths, so a gun with "Muzzle_n" or "Muzzle_1_n" also counts as having a
		// main armament.
		if ((bool)Muzzle)
		{
			m_bHasMA = true;
		}
		bStarted = false;
		bAnimStarted = false;
		m_bMoving = false;
		m_bRotating = false;
		// Any unit with a Center is turreted, and for guns Center may be the whole deployed model.
		if ((bool)Center)
		{
			m_bTurreted = true;
			Turret = Center.transform;
		}
		// Landing craft never get a hatch and have their AA machine gun switched off, even if an
		// AAMG muzzle was found.
		if (m_bIsLC)
		{
			m_bHasHatch = false;
			m_bHatchIsOpen = false;
			m_bHasAAMG = false;
		}
		else
		{
			// Either a hatch renderer pair or a first or second crew figure marks the unit as
			// having a hatch; when both apply, OpenHatch runs twice.
			if ((bool)HatchClosed && (bool)HatchOpen)
			{
				m_bHasHatch = true;
				OpenHatch();
			}
			if ((bool)Crew_1 || (bool)Crew_2)
			{
				m_bHasHatch = true;
				OpenHatch();
			}
		}
		// The binocular crew starts hidden, and its timer is 4 plus a random value from 0 to 3;
		// for example, a draw of 1.5 gives 5.5.
		if ((bool)Crew_Binoc)
		{
			CrewBinocOff();
			m_fBinocTime = 4f + UnityEngine.Random.Range(0f, 3f);
		}
		// Passengers and riders are set up last, using the nationality captured at the start of
		// Awake.
		Get_Passengers_Riders(m_OriginalNationality);
	}

	private void SplineOff()
	{
	}

	/// <summary>
	/// Only enables the spline computer; the follower is left unchanged.
	/// </summary>
	private void SplineOn()
	{
		m_SplineComputer.enabled = true;
	}
}
