/*
 * Handles the vehicle's visual, audio and passenger state for a pTank MonoBehaviour. Start hooks
 * the spline follower and hex callbacks. Init, which needs a Counter and World, creates the child
 * objects (spurs, arrows, camera points, exhaust smoke, flag, audio), caches renderers and sets
 * the amphibious pose for the current hex. Crew binocular, door and ramp, and float-screen visuals
 * are switched by enabling renderers or GameObjects, and HandleUpDowAmphibious also lowers or
 * raises Root. Passengers sit in three slots, Loaded_Infantry_A, B and C, which feed fire-power
 * sums, fire animation, kill handling and the leader modifier lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Cinemachine;
using UnityEngine.AI;
using TMPro;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public partial class pTank : MonoBehaviour
{
	/// <summary>
	/// Switches between the binocular crew pose and the normal crew, and stores a random duration
	/// in m_fBinocTime: 6 to 9 when the binocular group is shown, 10 to 13 when it is hidden.
	/// </summary>
	private void AnimateBinoc()
		{
			if (!CrewBinocGroup.gameObject.activeSelf)
			{
				// Turns the group to a random Y rotation before showing it, so each time it
				// appears it faces a different way.
				myFunctions.Functions.setRandomRotationY(CrewBinocGroup);
				CrewBinocOn();
				m_fBinocTime = 6f + UnityEngine.Random.Range(0f, 3f);
			}
			else
			{
				CrewBinocOff();
				m_fBinocTime = 10f + UnityEngine.Random.Range(0f, 3f);
			}
		}
		/// <summary>
		/// Hides Crew if it is assigned, and otherwise Crew_1, so at most one crew variant is
		/// hidden and Crew takes priority.
		/// </summary>
		private void CrewBinocOn()
		{
			if (Crew)
			{
				Crew.gameObject.SetActive( false );
			}
			else if (Crew_1)
			{
				Crew_1.SetActive(false);
			}
			if (CrewBinocGroup)
			{
				CrewBinocGroup.gameObject.SetActive( true );
			}
		}
		/// <summary>
		/// Mirrors CrewBinocOn and uses the same Crew-before-Crew_1 priority, so the variant that
		/// was hidden is the one shown again.
		/// </summary>
		private void CrewBinocOff()
		{
			if (Crew)
			{
				Crew.gameObject.SetActive(true);
			}
			else if (Crew_1)
			{
				Crew_1.SetActive(true);
			}

			if (CrewBinocGroup)
			{
				CrewBinocGroup.gameObject.SetActive( false );
			}
		}

		/// <summary>
		/// Unlike CrewBinocOff, hides both crew variants and the binocular group together, and sets
		/// the short duration 2.
		/// </summary>
		public void DisableBinoc()
		{
			if (Crew)
			{
				Crew.gameObject.SetActive( false );
			}

			if (Crew_1)
			{
				Crew_1.SetActive(false);
			}

			if (CrewBinocGroup)
			{
				CrewBinocGroup.gameObject.SetActive( false );
			}

			m_fBinocTime = 2f;
		}



		/// <summary>
		/// Case-insensitive name match over every descendant Transform, including inactive ones and
		/// this object's own Transform. Returns the first match in hierarchy order, or null when
		/// nothing matches.
		/// </summary>
		private Transform getChildTransform(String withName)
		{
			for (int i = 0; i < this.gameObject.transform.GetComponentsInChildren<Transform>(true).Length; i++)
			{
				if (this.gameObject.transform.GetComponentsInChildren<Transform>(true)[i].gameObject.name.ToLower() == withName.ToLower())
				{
					return this.gameObject.transform.GetComponentsInChildren<Transform>(true)[i];
				}
			}

			return null;
		}

		/// <summary>
		/// Same search as getChildTransform, but returns the matching GameObject.
		/// </summary>
		private GameObject getChildGameObject(String withName)
		{
			for (int i = 0; i < this.gameObject.transform.GetComponentsInChildren<Transform>(true).Length; i++)
			{
				if (this.gameObject.transform.GetComponentsInChildren<Transform>(true)[i].gameObject.name.ToLower() == withName.ToLower())
				{
					return this.gameObject.transform.GetComponentsInChildren<Transform>(true)[i].gameObject;
				}
			}

			return null;
		}

		/// <summary>
		/// Same search over Renderer components, so an object with a matching name but no Renderer
		/// is not found.
		/// </summary>
		private Renderer getChildRenderer(String withName)
		{
			for (int i = 0; i < this.gameObject.transform.GetComponentsInChildren<Renderer>(true).Length; i++)
			{
				if (this.gameObject.transform.GetComponentsInChildren<Renderer>(true)[i].gameObject.name.ToLower() == withName.ToLower())
				{
					return this.gameObject.transform.GetComponentsInChildren<Renderer>(true)[i];
				}
			}

			return null;

		}

		/// <summary>
		/// Disables up to five exhaust arrow renderers found by name; any name that is not found is
		/// skipped.
		/// </summary>
		private void diableExhaust_Arrow()
		{
			Renderer r = getChildRenderer( "Exhaust_Arrow" );
			if (r != null)
			{
				r.enabled = false;
			}

			r = getChildRenderer( "Exhaust_Arrow_1" );
			if (r != null)
			{
				r.enabled = false;
			}

			r = getChildRenderer( "Exhaust_Arrow_2" );
			if (r != null)
			{
				r.enabled = false;
			}

			r = getChildRenderer( "Exhaust_Arrow_3" );
			if (r != null)
			{
				r.enabled = false;
			}

			r = getChildRenderer( "Exhaust_Arrow_4" );
			if (r != null)
			{
				r.enabled = false;
			}
		}

		/// <summary>
		/// Subscribes to the spline follower's end event, adds one linear offset key, wires the hex
		/// callbacks to their handlers, and then switches the spline off.
		/// </summary>
		private void Start()
		{
			m_SplineFollower.onEndReached += OnEndReached;
			
			// The offset vector is (0, -1) over the range 0 to 1; "+-1" is simply -1.
			m_SplineFollower.customOffsets.AddKey( new Vector2( 0, +-1 ), 0.00d, 1.00d, 0.5f);
			m_SplineFollower.customOffsets.keys[0].interpolation = AnimationCurve.Linear(1f, 1f, 1f, 1f);

			EnterHex = OnEnterHex;
			LeaveHex = OnLeaveHex;
			CenterHex = OnCenterHex;
			StartHex = OnStartHex;
			PreRotation = OnPreRotation;
			SplineOff();
		}

		

		/// <summary>
		/// vehicleValuesInput.Init must run first, because UnitType, PP, nPassengerCapacity and the
		/// turret flags read below come from it.
		/// </summary>
		public void Init( Counter c, World _world, Types.Fraction f )
		{
			m_theCounter = c;
			world = _world;
			vehicleValuesInput.Init( this );

			if (!world.bIsScenarioEdit)
			{
				// Spurs are made only outside scenario editing, and only for assault guns,
				// half-tracks and tanks. They sit 1.5 units below the vehicle pivot.
				if (vehicleValuesInput.UnitType == Types.UnitType.AssaultGun ||
				    vehicleValuesInput.UnitType == Types.UnitType.HalfTrack ||
				    vehicleValuesInput.UnitType == Types.UnitType.Tank)
				{
					this.TankSpurs = GameObject.Instantiate<TankSpurs>( world.TankSpursPrefab );
					this.TankSpurs.theTank = this.transform;
					this.TankSpurs.StopSpurs();
					this.TankSpurs.transform.SetParent( this.transform );
					this.TankSpurs.transform.localPosition = new Vector3( 0, -1.5f, 0 );
				}
			}

			m_theCounter.SetTypeValues( MovementType, MovementPoints );

			m_AmmoLevel = world.ScenarioLoader.GetAmmoLevelType( theCounter.Fraction  );

			m_nPP = vehicleValuesInput.PP;

			// A vehicle that carries riders but has a PP of 0 gets 14; for example PP 0 with
			// riders becomes 14, while PP 5 stays 5.
			if (m_nPP == 0 && m_bHasRiders)
			{
				m_nPP = 14;
			}

			// Trucks are treated as having an open hatch, and water movers as having no hatch.
			// These flags later decide whether passengers can fire.
			if (MovementType == Types.MovementType.TruckType)
			{
				m_bHasHatch = true;
				m_bHatchIsOpen = true;
			}

			if (MovementType == Types.MovementType.WaterMovement)
			{
				m_bHasHatch = false;
				m_bHatchIsOpen = false;
			}

			// The facing arrows are created only when bIsTuTarget is false; they take the hull's
			// rotation.
			if ( !(bIsTuTarget) )
			{
				this.TCA_Arrow = GameObject.Instantiate<TCA_Arrow>( world.TCA_ArrowPrefab, this.transform.position, this.transform.rotation );
				this.TCA_Arrow.transform.parent = this.transform;
				this.TCA_Arrow.transform.localRotation = this.transform.localRotation;

				this.VCA_Arrow = GameObject.Instantiate<VCA_Arrow>( world.VCA_ArrowPrefab, this.transform.position, this.transform.rotation );
				this.VCA_Arrow.transform.parent = this.transform;
				this.VCA_Arrow.transform.localRotation = this.transform.localRotation;
			}

			// v is the world position where the camera point is spawned. v_1 places the camera
			// target 10 units along world z from the turret or hull pivot.
			Vector3 v = new Vector3( 0, 20, -30 );
			Vector3 v_1 = new Vector3( 0, 0, 10 );

			// On turreted vehicles both camera points are parented to Turret, so they turn with
			// the turret; otherwise they follow the hull.
			if (m_bTurreted)
			{
				ccvTop = GameObject.Instantiate<GameObject>( world.CameraPoint, v, Quaternion.identity );
				ccvTop.transform.SetParent( Turret.transform );
				ccvTop.transform.localRotation = Turret.transform.localRotation;
				ccvTop.name = c.sName + " CCV";

				CameraTarget = GameObject.Instantiate<GameObject>( world.CameraPoint, Turret.transform.position + v_1, Quaternion.identity );
				CameraTarget.transform.SetParent( Turret.transform );
			}
			else
			{
				ccvTop = GameObject.Instantiate<GameObject>( world.CameraPoint, v, Quaternion.identity );
				ccvTop.transform.SetParent( this.transform );
				ccvTop.transform.localRotation = this.transform.localRotation;
				ccvTop.name = c.sName + " CCV";

				CameraTarget = GameObject.Instantiate<GameObject>( world.CameraPoint, this.transform.position + v_1, Quaternion.identity );
				CameraTarget.transform.SetParent( this.transform );
			}

			// Guns hide the VCA arrow and show their crew and drivers.
			if (m_bIsGun)
			{
				this.VCA_Arrow.Hide();
				ShowCrewAndDrivers();
			}

			// Smoke is attached to a single Exhaust if present, or else to the Exhaust_1 and
			// Exhaust_2 pair. Each localPosition is reset after parenting so the smoke sits
			// exactly on the exhaust point. HideSmoke then starts it hidden.
			if (!m_bIsGun)
			{
				if (Exhaust)
				{
					Motion_Smoke_1 = GameObject.Instantiate<Motion_Smoke>( world.Motion_SmokePrefab, Vector3.zero,
					                                                       Exhaust.localRotation );
					Motion_Smoke_1.transform.parent = Exhaust;
					Motion_Smoke_1.transform.localPosition = Vector3.zero;
				}
				else if (Exhaust_1 && Exhaust_2)
				{
					Motion_Smoke_1 = GameObject.Instantiate<Motion_Smoke>( world.Motion_SmokePrefab, Exhaust_1.localPosition,
					                                                       Exhaust_1.localRotation );

					Motion_Smoke_1.transform.parent = Exhaust_1;
					Motion_Smoke_1.transform.localPosition = Vector3.zero;

					Motion_Smoke_2 = GameObject.Instantiate<Motion_Smoke>( world.Motion_SmokePrefab, Exhaust_2.localPosition,
					                                                       Exhaust_2.localRotation );

					Motion_Smoke_2.transform.parent = Exhaust_2;
					Motion_Smoke_2.transform.localPosition = Vector3.zero;
				}
				else
				{
					if (!(bIsTuTarget))
					{
						Debug.Log( "no Exhaust" );
					}
				}

				HideSmoke();
			}

			// The flag is created only when bIsTuTarget is false, and is given the fraction passed
			// to Init.
			if ( !(bIsTuTarget) )
			{
				m_FlagTank = GameObject.Instantiate<Flag>( world.FlagPrefab, this.transform.position, this.transform.rotation );

				m_FlagTank.transform.parent = this.transform;
				m_FlagTank.Init( m_theCounter, world, f);
			}
			
			// Audio is created for every vehicle, including when bIsTuTarget is set.
			m_tankAudio = GameObject.Instantiate<TankAudio>( world.TankAudioPrefab, this.transform.position, this.transform.rotation );
			m_tankAudio.transform.parent = this.transform;
			m_tankAudio.Init(world,  vehicleValuesInput,  theCounter);

			// Passenger and rider models start hidden on vehicles that can carry anyone.
			if (vehicleValuesInput.nPassengerCapacity > 0 || m_bHasRiders)
			{
				HidePassengers();
			}

			// One-man-turret vehicles start with the hatch closed unless CMG_BU_NA is set.
			if (vehicleValuesInput.bOneManTurret && !(vehicleValuesInput.CMG_BU_NA))
			{
				CloseHatch();
			}

			// The parameterless GetComponentsInChildren skips inactive objects, so renderers under
			// objects inactive at this point are not cached.
			m_aRenderer.Clear();
			foreach (Renderer r in this.GetComponentsInChildren<Renderer>())
			{
				m_aRenderer.Add( r );
			}

			// Uses the counter's current hex, falling back to its start hex; a null from both
			// still gives the null-hex pose.
			if (theCounter.actualCounterHex != null)
			{
				this.HandleUpDowAmphibious( theCounter.actualCounterHex );
			}
			else
			{
				this.HandleUpDowAmphibious( theCounter.startGameHex );
			}
		}

		public bool bDoorRampOpen
		{
			get
			{
				return m_bDoorOpen;
			}
		}
		/// <summary>
		/// Flips the door based on which renderer is enabled, not on m_bDoorOpen, and keeps the two
		/// renderers and the flag in step. It does nothing when bHasDoor is false.
		/// </summary>
		public void OpenCloseDoor()
		{
			if (!bHasDoor)
			{
				return;
			}

			if (Door_Open.enabled)
			{
				m_bDoorOpen = false;
				Door_Open.enabled = false;
				Door_Closed.enabled = true;
			}
			else
			{
				m_bDoorOpen = true;
				Door_Open.enabled = true;
				Door_Closed.enabled = false;
			}
		}

		/// <summary>
		/// Landing craft are routed to the ramp logic before the bHasDoor check. Other vehicles
		/// toggle only when the door is currently closed, so repeated calls are harmless.
		/// </summary>
		private void OpenDoor()
		{
			if (m_bIsLC)
			{
				OpenDoorLC();
				return;
			}

			if (!(bHasDoor))
			{
				return;
			}

			if (Door_Open.enabled)
			{
				return;
			}

			OpenCloseDoor();
		}

		/// <summary>
		/// Mirror of OpenDoor: it toggles only when the open renderer is enabled.
		/// </summary>
		private void CloseDoor()
		{
			if (m_bIsLC)
			{
				CloseDoorLC();
				return;
			}

			if (!(bHasDoor))
			{
				return;
			}

			if (!Door_Open.enabled)
			{
				return;
			}

			OpenCloseDoor();
		}

		/// <summary>
		/// Closes the landing craft ramp directly, also disabling the lowered-ramp renderer.
		/// </summary>
		private void CloseDoorLC()
		{
			Door_Open.enabled = false;
			Door_Closed.enabled = true;
			Door_Down_Open.enabled = false;
			m_bDoorOpen = false;
		}

		/// <summary>
		/// Ramp pose depends on what lies ahead. Beach shows the open ramp, shallow terrain shows
		/// the lowered ramp, and open water keeps it closed with m_bDoorOpen false.
		/// </summary>
		private void OpenDoorLC()
		{
			Door_Down_Open.enabled = false;
			switch (this.GetFrontalHexIsBeach())
			{
				case Types.LC_OpenRampType.Beach:
					Door_Open.enabled = true;
					Door_Closed.enabled = false;
					Door_Down_Open.enabled = false;
					m_bDoorOpen = true;
					break;

				case Types.LC_OpenRampType.Shore:
					Door_Open.enabled = false;
					Door_Closed.enabled = false;
					Door_Down_Open.enabled = true;
					m_bDoorOpen = true;
					break;

				case Types.LC_OpenRampType.Ocean:
					Door_Open.enabled = false;
					Door_Closed.enabled = true;
					Door_Down_Open.enabled = false;
					m_bDoorOpen = false;
					break;
			}
		}

		/// <summary>
		/// Returns Ocean when the counter, its hex or its facing is missing. Otherwise it collects
		/// the adjacent hexes that bHexIsInFacing accepts for the counter's facing.
		/// </summary>
		Types.LC_OpenRampType GetFrontalHexIsBeach()
		{
			if (this.theCounter == null)
			{
				return Types.LC_OpenRampType.Ocean;
			}

			if (this.theCounter.actualCounterHex == null)
			{
				return Types.LC_OpenRampType.Ocean;
			}

			if (this.theCounter.VCA_Direction == Types.VehicleDirection.undefined)
			{
				return Types.LC_OpenRampType.Ocean;
			}

			List<Hex> aAdj = this.theCounter.actualCounterHex.getAdjacentHex();
			List<Hex> aFrontAdj = new List<Hex>();
			foreach (Hex h in aAdj)
			{
				if (myFunctions.Functions.bHexIsInFacing( this.theCounter.actualCounterHex, h, theCounter.VCA_Direction, theCounter ))
				{
					aFrontAdj.Add( h );
				}
			}

			// With no frontal hexes both loops below are skipped, and the result is Ocean.
			if (aFrontAdj.Count == 0)
			{
				Debug.Log( "not found frontal hex" );
			}

			// Beach wins over shallow terrain: if the frontal hexes include one Marsh and one
			// Beach, the result is Beach whatever their order.
			foreach (Hex h in aFrontAdj)
			{
				if (h.terrainType == Types.TerrainType.Beach)
				{
					return Types.LC_OpenRampType.Beach;
				}
			}

			foreach (Hex h in aFrontAdj)
			{
				if (h.terrainType == Types.TerrainType.Marsh ||
				    h.terrainType == Types.TerrainType.ShallowWater ||
				    h.terrainType == Types.TerrainType.WaterObstacle)
				{
					return Types.LC_OpenRampType.Shore;
				}
			}

			return Types.LC_OpenRampType.Ocean;
		}

		/// <summary>
		/// Sets Root's local height by terrain. Null hex: a DD tank floats at -1. Marsh, shallow
		/// water or water obstacle: every non-LC vehicle sits at -1. Water: a DD tank sits at -2.48
		/// with its cover up. Other terrain: Root is raised to 0.
		/// </summary>
		public void HandleUpDowAmphibious( Hex h)
		{
			// Local switch that turns on the Debug.Log traces below.
			bool debugLog = false;

			if (h == null)
			{
				if (m_bIsDD_Tank)
				{
					if (debugLog) {Debug.Log( " null HandleUpDowAmphibious" );}
					Float_Closed.enabled = false;
					Float_Open.enabled = true;
					Tank_Cover.enabled = false;

					// Vector3 is a struct, so the copy must be written back to Root.localPosition
					// for the change to apply.
					Vector3 v = Root.localPosition;

					v.y = -1;
					Root.localPosition = v;
				}

				return;
			}

			if (h.terrainType == Types.TerrainType.Marsh ||
			    h.terrainType == Types.TerrainType.ShallowWater ||
			    h.terrainType == Types.TerrainType.WaterObstacle)
			{
				if (m_bIsDD_Tank)
				{
					if (debugLog) {
						Debug.Log( h.terrainType + " DD HandleUpDowAmphibious" );}
					Tank_Cover.enabled = false;
					Float_Closed.enabled = false;
					Float_Open.enabled = true;
				}

				// The check excludes only landing craft, so ordinary vehicles are lowered to -1
				// here too.
				if (!(m_bIsLC))
				{
					if (debugLog) {Debug.Log( h.terrainType + " LC HandleUpDowAmphibious" );}
					Vector3 v = Root.localPosition;

					v.y = -1;
					Root.localPosition = v;
				}
			}
			else if (h.terrainType == Types.TerrainType.Water)
			{
				if (m_bIsDD_Tank)
				{
					if (debugLog) {Debug.Log( h.terrainType + " DD Water HandleUpDowAmphibious" );}
					Tank_Cover.enabled = true;
					Float_Closed.enabled = true;
					Float_Open.enabled = false;

					Vector3 v = Root.localPosition;

					v.y = -2.48f;
					Root.localPosition = v;
				}
			}
			else
			{
				if (m_bIsDD_Tank)
				{
					if (debugLog) {Debug.Log( "LC Water HandleUpDowAmphibious" );}
					Tank_Cover.enabled = false;
					Float_Closed.enabled = false;
					Float_Open.enabled = true;
				}

				// Only a negative height is reset to 0; a positive Root height is left as it is.
				Vector3 v = Root.localPosition;    // Regular ground

				if (v.y < 0)
				{
					if (debugLog) {Debug.Log( "HandleUpDowAmphibious" );}
					v.y = 0;
					Root.localPosition = v;
				}
			}

			// Wrecked DD tanks and landing craft instead keep Root at 0 and lower the whole
			// transform (-1 in shallow terrain, -2.48 in Water). All float or door renderers are
			// then turned off. On other terrain the transform height is not touched.
			if (m_bIsDD_Tank || m_bIsLC)
			{
				if (m_bIsWreck)
				{
					Vector3 v = Root.localPosition;
					Vector3 p = this.transform.localPosition;

					if (h.terrainType == Types.TerrainType.Marsh ||
					    h.terrainType == Types.TerrainType.ShallowWater ||
					    h.terrainType == Types.TerrainType.WaterObstacle)
					{
						if (debugLog) {Debug.Log( h.terrainType + " DD LC HandleUpDowAmphibious " + Root.name );}

						v.y = 0;
						Root.localPosition = v;

						p.y = -1;
						this.transform.localPosition = p;
					}
					else if (h.terrainType == Types.TerrainType.Water)
					{
						if (debugLog)
						{
							Debug.Log( h.terrainType + " DD LC HandleUpDowAmphibious " + Root.name );

							print( "Root y  " + Root.localPosition.y );
							print( "pTank y " + this.transform.localPosition.y );
							print( " y " + (this.transform.localPosition.y + Root.localPosition.y) );
						}

						v.y = 0;
						Root.localPosition = v;

						p.y = -2.48F;
						this.transform.localPosition = p;

					}

					if (m_bIsDD_Tank)
					{
						Tank_Cover.enabled = false;
						Float_Closed.enabled = false;
						Float_Open.enabled = false;
					}
					else if (m_bIsLC)
					{
						Door_Open.enabled = false;
						Door_Closed.enabled = false;
						Door_Down_Open.enabled = false;
						// A wrecked landing craft also hides its passenger models.
						HidePassengers();
					}
				}
			}
		}

		/// <summary>
		/// Case-insensitive search over PassengerRider components, including inactive ones; returns
		/// the first match or null.
		/// </summary>
		private PassengerRider getPassengerRider( String withName )
		{
			foreach (PassengerRider r in this.gameObject.transform.GetComponentsInChildren<PassengerRider>( true ))
			{
				if (r.gameObject.name.ToLower() == withName.ToLower())
				{
					return r;
				}
			}

			return null;
		}



		/// <summary>
		/// Adds the rider and every descendant whose name contains "Rifle_Muzzle" (a case-sensitive
		/// match). FireOnePassenger looks up the muzzle by rider index, so the lists line up only
		/// while each added rider has exactly one such child.
		/// </summary>
		private void AddAimingPassenger( PassengerRider r )
		{
			if (r != null)
			{
				aAimingPassengers.Add( r );


				for (int i = 0; i < r.gameObject.transform.GetComponentsInChildren<Transform>(true).Length; i++)
				{
					if (r.gameObject.transform.GetComponentsInChildren<Transform>
						    ( true )[i].gameObject.name.Contains( "Rifle_Muzzle" ))
					{
						aAimingPassengerMuzzle.Add( r.gameObject.transform.GetComponentsInChildren<Transform>( true )[i] );
					}
				}
			}
		}

		/// <summary>
		/// Turns the rider toward a random flat point in the target hex at height 0. It spawns
		/// rifle fire at the rider's muzzle with a random value from 0.1 to 1.3, and returns true
		/// in every case.
		/// </summary>
		private bool FireOnePassenger( GameObject g, Hex h, int nRange, int i  )
		{
			Vector3 vHI = h.getRandomFlatPoint();
			g.transform.LookAt( new Vector3(vHI.x, 0, vHI.z) );
			var myMuzzle = aAimingPassengerMuzzle[i];
			MGFire m = null;
			m = GameObject.Instantiate<MGFire>( theCounter.world.RifleFire_Prefab, myMuzzle.position, myMuzzle.rotation );
			m.FireSoldierAt( world, vHI, h,  UnityEngine.Random.Range(.1f,1.3f) , theCounter.m_Nationality, m_DisplayContainer);

			return true;
		}

		/// <summary>
		/// Applies results only when both dice are nonzero. Each weapon gets a random target point
		/// and a 1-based index. Each passenger counter that is not broken, desperate or stunned is
		/// marked as having fired, with bIn true when nRange is within its long range.
		/// </summary>
		private void Animate_FirePRC(Hex h, Types.ActionType actionType, int nRange,int nDiceA, int nDiceB, bool bIsFirstFire, List<pSmallWeapon> _aMGs )
		{
			float CenterDistance = 0.0f;
			if (nDiceA != 0 && nDiceB != 0)
			{
				int i = 1;
				foreach (pSmallWeapon mg in _aMGs)
				{
					Vector3 v = h.getRandomFlatPoint();
					mg.SetRate_HasFired_Malfunction( world, this.m_theCounter, nDiceA, nDiceB, h, actionType, v, i++ );
				}

				foreach (Counter c in aPassengersCounter)
				{
					bool bIn = false;
					if (nRange <= c.nLongRange)
					{
						bIn = true;
					}

					if ( !(c.bIsBroken_OR_Desperate_OR_StunShock))
					{
						// Counts only those of the counter's weapons that are in this fire's _aMGs
						// list.
						int nWeapons = 0;
						if (c.pInfantry.bHasSmallWeapons)
						{
							foreach (pSmallWeapon mg in c.pInfantry.GetSmallWeapons())
							{
								if (_aMGs.Contains( mg ))
								{
									nWeapons++;
								}
							}
						}


						c.Infantry_SetToHasFiredThisTurn( nWeapons, actionType, bIn, null, _aMGs, bIsFirstFire );
					}
				}
			}

			// Makes sure the aiming pose is on before the aiming list is read.
			if ( !(m_bAimingPassengers) )
			{
				ToggleAimingPassengers();
			}

			CenterDistance = 0.0f;
			// Riders at or nearer than the mean squared distance to the hex center fire. For
			// example, with squared distances 100 and 300 the mean is 200, so only the first
			// fires. At least one rider always qualifies.
			if (aAimingPassengers.Count > 0)
			{
				foreach (PassengerRider r in aAimingPassengers)
				{
					CenterDistance += (r.transform.position - h.getCenter()).sqrMagnitude;
				}

				CenterDistance = CenterDistance / aAimingPassengers.Count;


				int nHits = 0;
				int nShot = 0;
				int n = 0;
				foreach (PassengerRider r in aAimingPassengers)
				{
					if ((r.gameObject.transform.position - h.getCenter()).sqrMagnitude <= CenterDistance)
					{
						nShot++;
						if (FireOnePassenger( r.gameObject, h , nRange, n))
						{
							nHits++;
						}
					}

					// n advances for every rider, fired or not, so it stays the rider's index into
					// the muzzle list.
					n ++;
				}
			}
			else
			{
				Debug.Log( "NO aAimingPassenger " + aAimingPassengers.Count );
			}
		}

		/// <summary>
		/// True when any filled passenger slot has final fired.
		/// </summary>
		private bool bPassengers_bHas_FinalFired()
		{
			bool bMixedFinalFired = false;
			if (this.Loaded_Infantry_A != null)
			{
				if (Loaded_Infantry_A.bHas_Final_Fired)
				{
					bMixedFinalFired = true;
				}
			}

			if (this.Loaded_Infantry_B != null)
			{
				if (Loaded_Infantry_B.bHas_Final_Fired)
				{
					bMixedFinalFired = true;
				}
			}

			if (this.Loaded_Infantry_C != null)
			{
				if (Loaded_Infantry_C.bHas_Final_Fired)
				{
					bMixedFinalFired = true;
				}
			}

			return bMixedFinalFired;
		}

		/// <summary>
		/// Passengers add fire power only when the hatch is open or the vehicle is unarmored, and
		/// only when m_bHasRiders is false. The three filled slots are summed, and each one can
		/// append to sFirerFireDescription.
		/// </summary>
		private float Get_PRC_FirePowerAtRange( int nRange, bool bIsFirstFire, ref string sFirerFireDescription, bool bWithFireDescription, List<pSmallWeapon> _aMGs )
		{
			float f = 0f;
			if (m_bHatchIsOpen || bUnArmored)
			{
				if ( !(m_bHasRiders))
				{
					if (this.Loaded_Infantry_A != null)
					{
						f += Get_one_PRC_FirePowerAtRange( nRange, this.Loaded_Infantry_A, bIsFirstFire, ref sFirerFireDescription,
						                                 bWithFireDescription, _aMGs );
					}

					if (this.Loaded_Infantry_B != null)
					{
						f += Get_one_PRC_FirePowerAtRange( nRange, this.Loaded_Infantry_B, bIsFirstFire, ref sFirerFireDescription,
						                                 bWithFireDescription, _aMGs );
					}

					if (this.Loaded_Infantry_C != null)
					{
						f += Get_one_PRC_FirePowerAtRange( nRange, this.Loaded_Infantry_C, bIsFirstFire, ref sFirerFireDescription,
						                                 bWithFireDescription, _aMGs );
					}
				}
			}
			return f;
		}


		/// <summary>
		/// Broken, desperate or sniper counters add 0. Otherwise normal-range infantry fire power
		/// is used, with this unit's first-fire flag taken from whether it has final fired. The
		/// half-stack and debug outputs are dropped.
		/// </summary>
		private static float Get_one_PRC_FirePowerAtRange( int nRange, Counter c, bool bIsFirstFire, ref string sFirerFireDescription, bool bWithFireDescription, List<pSmallWeapon> _aMGs )
		{
			if (c.pInfantry.bIsBroken_OR_Desperate ||
				c.bIsSniper)
			{
				return 0f;
			}
			else
			{
				bool bIsTerror = false;
				bool bDebugEnhanced = false;
				bool bDebugVehicles = false;
				bool bIsFirstFire_thisUnit = !(c.bHas_Final_Fired);

				float m_fHalfStack = 0f;
				return c.Get_Infantry_FirePowerAtRange( Types.ActionType.FireInfantryNormalRange, nRange,
				                             ref m_fHalfStack, bIsFirstFire, ref bIsTerror, ref bDebugEnhanced, ref bDebugVehicles,
				                             bIsFirstFire_thisUnit, "Get_one_PRC", ref sFirerFireDescription, bWithFireDescription, _aMGs );
			}
		}


		public Counter Passenger_A
		{
			get
			{
				return Loaded_Infantry_A;
			}
		}

		public Counter Passenger_B
		{
			get
			{
				return Loaded_Infantry_B;
			}
		}

		public Counter Passenger_C
		{
			get
			{
				return Loaded_Infantry_C;
			}
		}

		/// <summary>
		/// Compacts the slots, dropping KIA counters. The list is built from the slots before they
		/// are nulled, so it still holds the old occupants. For example, a KIA squad in A, a half
		/// squad in B and a leader in C become a half squad in A and a leader in B, with 2 soldiers
		/// and 1 leader.
		/// </summary>
		private void RearangePassengers()
		{
			List<Counter> aRider = this.aPassengersCounter;

			this.m_nLoadedPassengersSoldiers = 0;
			this.m_nLoadedPassengersLeaders = 0;
			Loaded_Infantry_A = null;
			Loaded_Infantry_B = null;
			Loaded_Infantry_C = null;

			foreach (Counter c in aRider)
			{
				if ( !(c.bIsKIAed) )
				{
					if (Loaded_Infantry_A == null)
					{
						Loaded_Infantry_A = c;
					}
					else if (Loaded_Infantry_B == null)
					{
						Loaded_Infantry_B = c;
					}
					else if (Loaded_Infantry_C == null)
					{
						Loaded_Infantry_C = c;
					}

					// Half squads count 2 soldiers, squads count 4 and single-man counters count 1
					// leader; any other counter adds nothing.
					if ( !(c.bIsSMC) )
					{
						if (c.bIsHalfSquad)
						{
							m_nLoadedPassengersSoldiers += 2;
						}
						else if (c.bIsSquad)
						{
							m_nLoadedPassengersSoldiers += 4;
						}
					}
					else
					{
						m_nLoadedPassengersLeaders += 1;
					}
				}
			}
		}

		/// <summary>
		/// Kills every filled slot and sums the CVP returned. The slots themselves are not cleared
		/// here.
		/// </summary>
		public int KillAllPassengers()
		{
			int numKilled = 0;
			int victimCount = 0;

			if (Loaded_Infantry_A != null)
			{
				numKilled += KillOnePassengers( Loaded_Infantry_A );
				victimCount += 1;
			}

			if (Loaded_Infantry_B != null)
			{
				numKilled += KillOnePassengers( Loaded_Infantry_B );
				victimCount += 1;
			}

			if (Loaded_Infantry_C != null)
			{
				numKilled += KillOnePassengers( Loaded_Infantry_C );
				victimCount += 1;
			}

			// One KIA in Passengers counts as a KIA event
			// and gets visualized
			if (0 < victimCount)
			{
				this.world.activeCounter.RemoveKIA(this.theCounter.actualCounterHex );
			} 

			return numKilled;
		}

		/// <summary>
		/// Weapons are dropped silently before the KIA damage, and the CVP is calculated after the
		/// damage.
		/// </summary>
		private int KillOnePassengers(Counter c)
		{
			c.pInfantry.DropAllSmallWeaponSilentDestroy();
			c.TakeInfantryDamage( Types.IFTResult.KIAed, Types.HeadOfBattleResult.NoEffect, Types.IFT_Source.PassengerKIA, false );
			return c.calc_CVP_Infantry();
		}

		/// <summary>
		/// True only when all three slots are filled.
		/// </summary>
		bool bAllLoaded
		{
			get
			{
				return this.Loaded_Infantry_A != null && this.Loaded_Infantry_B != null && this.Loaded_Infantry_C != null;
			}
		}

		/// <summary>
		/// Requires the rider flag as well as at least one filled slot, unlike
		/// bHasLoadedPassengers.
		/// </summary>
		public bool bHasLoadedRiders
		{
			get
			{
				bool b = this.m_bHasRiders && (
					         this.Loaded_Infantry_A != null ||
					         this.Loaded_Infantry_B != null ||
					         this.Loaded_Infantry_C != null);
				return b;
			}
		}

		public bool bHasLoadedPassengers
		{
			get
			{
				return this.Loaded_Infantry_A != null ||
				       this.Loaded_Infantry_B != null ||
				       this.Loaded_Infantry_C != null;
			}
		}

		/// <summary>
		/// True as soon as any filled slot is broken or desperate, checked in A, B, C order.
		/// </summary>
		public bool bHasLoadedBrokenDesperatePassengers
		{
			get
			{
				if (this.Loaded_Infantry_A != null && this.Loaded_Infantry_A.bIsBrokenDesperate)
					return true;

				if (this.Loaded_Infantry_B != null && this.Loaded_Infantry_B.bIsBrokenDesperate)
					return true;

				if (this.Loaded_Infantry_C != null && this.Loaded_Infantry_C.bIsBrokenDesperate)
					return true;

				return false;
			}
		}

		/// <summary>
		/// Counts the filled slots, 0 to 3; an empty slot between two filled ones is skipped.
		/// </summary>
		public int nLoadedPassengers
		{
			get
			{
				int n = 0;

				if (this.Loaded_Infantry_A != null)
				{
					n++;
				}

				if (this.Loaded_Infantry_B != null)
				{
					n++;
				}

				if (this.Loaded_Infantry_C != null)
				{
					n++;
				}

				return n;
			}
		}

		/// <summary>
		/// Gets both modifiers from theTable over the filled slots. The returned leader is whatever
		/// GetLeaderDRM set through leader, and it can be null.
		/// </summary>
		public Counter Get_nPassengerLeaderDRM(ref int nLeaderDRM,ref  int nHeroDRM)
		{
			Counter leader = null;
			List<Counter> aPassengers = new List<Counter>();

			if (this.Loaded_Infantry_A != null)
			{
				aPassengers.Add( Loaded_Infantry_A );
			}

			if (this.Loaded_Infantry_B != null)
			{
				aPassengers.Add( Loaded_Infantry_B );
			}

			if ( this.Loaded_Infantry_C != null)
			{
				aPassengers.Add( Loaded_Infantry_C );
			}

			nLeaderDRM = theTable.GetLeaderDRM( aPassengers, ref leader );
			nHeroDRM = theTable.GetHeroDRM( aPassengers );

			return leader;
		}

		/// <summary>
		/// Appends to the caller's list without clearing it, so calling twice with the same list
		/// adds each passenger twice.
		/// </summary>
		public void GetPassengersCounter( List<Counter> a )
		{
			if (this.Loaded_Infantry_A != null)
			{
				a.Add( Loaded_Infantry_A );
			}

			if (this.Loaded_Infantry_B != null)
			{
				a.Add( Loaded_Infantry_B );
			}

			if (this.Loaded_Infantry_C != null)
			{
				a.Add( Loaded_Infantry_C );
			}
		}

		/// <summary>
		/// Builds a new list in A, B, C order on every read, so changing it does not change the
		/// slots.
		/// </summary>
		public List<Counter> aPassengersCounter
		{
			get
			{
				List<Counter> a = new List<Counter>();

				if (this.Loaded_Infantry_A != null)
				{
					a.Add( this.Loaded_Infantry_A );
				}

				if (this.Loaded_Infantry_B != null)
				{
					a.Add( this.Loaded_Infantry_B );
				}

				if (this.Loaded_Infantry_C != null)
				{
					a.Add( this.Loaded_Infantry_C );
				}

				return a;
			}
		}

	}
