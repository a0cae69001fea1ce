/*
 * Keeps the group of counters a player has activated on the hex map and carries out what that
 * group does: activation and deactivation, movement, routing, pushing guns, loading, weapon
 * handling and fire. The activation methods fill aActiveCounter, and the passenger list for a
 * vehicle, then call getLeadCounter. getLeadCounter picks the lead counter plus the vehicle, LATW,
 * flamethrower and demolition-charge firers that the move, fire and description methods read
 * later. Moves and fire are resolved through the shared World, the rules table and the current
 * display container, then ReActivate or DeActivateAll rebuilds the group and refreshes hex
 * markers, fog and the unit panel. m_bBusy brackets activations and moves, m_bFiring brackets fire
 * resolution, and bFirstFireOn marks a move cut short so that FirstFireAt can resolve the pending
 * enemy fire before anything else is activated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using myFunctions;

public class ActivCounterSet
{
	private World world;

	private GameUI GameUI;

	private theTable theTable;

	private MapStrategic MapStrategic;

	/// <summary>
	/// The active group. bIsVehicle, bIsInfantry and activeUnitsType look only at element 0, so the
	/// first counter added decides what kind of group this is. getLeadCounter also removes killed
	/// counters from this list.
	/// </summary>
	private List<Counter> aActiveCounter = new List<Counter>();

	/// <summary>
	/// Passengers of the active vehicle. The list is cleared and refilled from the vehicle whenever
	/// it is activated. CanUnLoad and bCanMoveStopAndUnload refuse while it is empty.
	/// </summary>
	private List<Counter> aActivePassengerCounter = new List<Counter>();

	/// <summary>
	/// The lead counter chosen by getLeadCounter. Paths, movement points, hatch, engine and
	/// dispenser actions all go through it. It is null when nothing is active.
	/// </summary>
	private  Counter m_LeadCounter;

	/// <summary>
	/// The last vehicle that getLeadCounter found in the group. When it is set, FireAt resolves
	/// every shot as vehicle fire and ignores the infantry branch.
	/// </summary>
	private  Counter m_TheVehicle;

	/// <summary>
	/// Firers chosen by getLeadCounter for LATW, flamethrower and demolition-charge fire. Each one
	/// is null when no active counter qualifies.
	/// </summary>
	private  Counter m_the_LATWFirer;

	private  Counter m_the_FT_Firer;

	private  Counter m_the_DC_Firer;

	private gamePlayer m_gamePlayer;

	/// <summary>
	/// Numbers of squads (MMC) and SMCs in the group, counted by getLeadCounter and passed to
	/// SpreadMovementPoints. The movement methods log an error when there are more than three
	/// squads or more than two SMCs.
	/// </summary>
	private int m_nMovingSquads;

	private int m_nMovingSMCs;

	/// <summary>
	/// Side of the owning player, set by SetPlayer. It selects friendly and enemy counters in hex
	/// queries throughout the class.
	/// </summary>
	private Types.Fraction m_fraction = Types.Fraction.Undefined;

	/// <summary>
	/// Set while an activation, deactivation or move is in progress. The CPU-side activation
	/// methods and DeActivate log an error when they are entered while it is set, and routTo
	/// returns at once.
	/// </summary>
	private bool m_bBusy;

	private bool m_bFiring;

	/// <summary>
	/// True when an active infantry counter mans a gun that can be pushed. bCheckPushGunMovment
	/// recomputes it, and it switches group kind, fire choice and path drawing over to the gun.
	/// </summary>
	private bool m_bIsGunPushingInfantry;

	public Counter DebugRoutModeCounter;

	private int TestMps;

	/// <summary>
	/// Facing stored by PushGun so that MoveThePushedGun can give the gun the same direction later
	/// in the move.
	/// </summary>
	private Types.VehicleDirection m_PushedGunDirection = Types.VehicleDirection.undefined;

	/// <summary>
	/// Display containers that collect damage results for animation. CreateDisplayContainer adds
	/// new entries and ClearDisplayContainerAndShowUnanimated prunes them.
	/// </summary>
	private List<DisplayContainer> aDisplayContainer = new List<DisplayContainer>();

	/// <summary>
	/// Set by MoveTo when enemy first fire interrupts a move. While it is set, Activate refuses new
	/// counters and DeActivateAll keeps the hex markers on screen. FirstFireAt clears it.
	/// </summary>
	private bool m_bFirstFireOn;

	[HideInInspector]
	public bool bInterdictionFireOn;

	/// <summary>
	/// First-fire groups filled by CheckForFirstFire during a move in the preparatory movement
	/// phase and consumed by FirstFireAt.
	/// </summary>
	private List<FirstFireGroup> aFFG = new List<FirstFireGroup>();

	/// <summary>
	/// Remaining forced rolls for the extra-dice debug helpers. Each private SetExtra call uses one
	/// count, and setting one mode zeroes the other.
	/// </summary>
	private int nExtraHighDice;

	private int nExtraDice;

	/// <summary>
	/// The container that setBulletInfo_* and DisplayContainer_AnimateDamage write to. Those calls
	/// log an error and do nothing until CreateDisplayContainer has run.
	/// </summary>
	private DisplayContainer m_actualDisplayContainer;

	/// <summary>
	/// True while ReActivate rebuilds the group, so that the inner DeActivateAll skips its fog
	/// redraw.
	/// </summary>
	private bool bReactivatioON;

	/// <summary>
	/// Hexes currently marked as targets, so that HideTargetsOfActive can clear exactly those
	/// markers.
	/// </summary>
	private List<Hex> m_aShowTargtesHex = new List<Hex>();

	/// <summary>
	/// Range to the hex last checked by bCanFireAt. getFireDescription and several cases of
	/// GetButtonFireDescription use it instead of measuring again, so it is stale if bCanFireAt did
	/// not run for that hex.
	/// </summary>
	private int m_nTempRangeForButton;

	/// <summary>
	/// Re-entrancy guard for GetButtonFireDescription. A nested call returns null with an empty
	/// text.
	/// </summary>
	private bool m_bBusyOnDescription;

	/// <summary>
	/// Number of hexes marked by ShowTargetsOfActiveByPanelUnits. HideTargetsOfActive resets it to
	/// zero.
	/// </summary>
	public int m_nCanFireAt;

	/// <summary>
	/// Logs the debug names of the active counters, one per line. It logs nothing when
	/// world.bIsNotMe is true.
	/// </summary>
	public void DebugActives()
	{
		if (world.bIsNotMe) {
			return;
		}
		string text = "No aActiveCounter ";
		if (aActiveCounter.Count > 0) {
			text = aActiveCounter.Count.ToString() + " aActiveCounter: " + Environment.NewLine;
			foreach (Counter item in aActiveCounter) {
				text = text + item.sDebugName + Environment.NewLine;
			}
		}
		Debug.Log(text);
	}

	/// <summary>
	/// Read fresh from the close combat phase on each access and passed to the close combat
	/// descriptions.
	/// </summary>
	private bool bIsHtoH {
		get {
			return MapStrategic.CloseCombatPhase.bIsHtoH;
		}
	}

	/// <summary>
	/// Caches GameUI, the rules table and the strategic map from the world, so the world must
	/// already have them when this object is built. SetPlayer must be called before any method that
	/// reads m_gamePlayer.
	/// </summary>
	public ActivCounterSet(World _world)
	{
		world = _world;
		GameUI = world.GameUI;
		theTable = world.THETable;
		MapStrategic = world.MapStrategic;
	}

	public void DebugActivePassengers()
	{
		string text = "";
		foreach (Counter item in aActivePassengerCounter) {
			text = text + item.sName + Environment.NewLine;
		}
		if (text == "") {
			Debug.Log("aActivePassengerCounter empty");
		} else {
			Debug.Log(text);
		}
	}

	public Counter LeadCounter {
		get {
			return m_LeadCounter;
		}
	}

	public Counter TheLATWFirer {
		get {
			return m_the_LATWFirer;
		}
	}

	public Counter The_FT_Firer {
		get {
			return m_the_FT_Firer;
		}
	}

	/// <summary>
	/// Picks the infantry counter best placed to fire a mortar (Fire_MTR) or mortar smoke
	/// (Fire_Smoke) at nRange. Counters in melee are skipped. The penalty is 2 for moving to a new
	/// hex, 2 for being pinned and 1 for running, and the lowest penalty wins. Example: the first
	/// candidate is pinned (2) and the second is only running (1), so the second is returned. Any
	/// other action type, or no qualifying counter, returns null.
	/// </summary>
	public Counter Get_Best_MTR_InfantryFirer(List<Counter> aC, Types.ActionType actionType, int nRange)
	{
		Counter counter = null;
		if (actionType == Types.ActionType.Fire_MTR) {
			foreach (Counter item in aC) {
				if (item.bIsInfantry && !item.bIsInMelee && item.bCanFirerMTR(nRange)) {
					if (counter != null) {
						int nBestPenalty = 0;
						if (counter.bHasMovedToNewHex) {
							nBestPenalty += 2;
						}
						if (counter.bIsPinned) {
							nBestPenalty += 2;
						}
						if (counter.bIsRunning) {
							nBestPenalty++;
						}
						int nPenalty = 0;
						if (item.bHasMovedToNewHex) {
							nPenalty += 2;
						}
						if (item.bIsPinned) {
							nPenalty += 2;
						}
						if (item.bIsRunning) {
							nPenalty++;
						}
						// Only a strictly lower penalty replaces the current choice, so among
						// equal penalties the earliest counter in the list is kept.
						if (nPenalty < nBestPenalty) {
							counter = item;
						}
					} else {
						counter = item;
					}
				}
			}
		} else if (actionType == Types.ActionType.Fire_Smoke) {
			foreach (Counter item2 in aC) {
				if (item2.bIsInfantry && !item2.bIsInMelee && item2.bCanFirerMTR_Smoke(nRange)) {
					if (counter != null) {
						int nBestPenalty = 0;
						if (counter.bHasMovedToNewHex) {
							nBestPenalty += 2;
						}
						if (counter.bIsPinned) {
							nBestPenalty += 2;
						}
						if (counter.bIsRunning) {
							nBestPenalty++;
						}
						int nPenalty = 0;
						if (item2.bHasMovedToNewHex) {
							nPenalty += 2;
						}
						if (item2.bIsPinned) {
							nPenalty += 2;
						}
						if (item2.bIsRunning) {
							nPenalty++;
						}
						if (nPenalty < nBestPenalty) {
							counter = item2;
						}
					} else {
						counter = item2;
					}
				}
			}
		}
		return counter;
	}

	public Counter the_DC_Firer {
		get {
			return m_the_DC_Firer;
		}
	}

	public Types.Fraction Fraction {
		get {
			return m_fraction;
		}
	}

	/// <summary>
	/// Must run before most other methods, because they read m_gamePlayer and m_fraction.
	/// </summary>
	public void SetPlayer(gamePlayer _gamePlayer)
	{
		m_gamePlayer = _gamePlayer;
		m_fraction = _gamePlayer.Fraction;
	}

	public bool bBusy {
		get {
			return m_bBusy;
		}
	}

	public bool bFiring {
		get {
			return m_bFiring;
		}
	}

	/// <summary>
	/// Null for an empty group. Otherwise it is the lead counter's hex, so it depends on
	/// getLeadCounter having run since the group last changed.
	/// </summary>
	public Hex actualCounterHex {
		get {
			if (aActiveCounter.Count == 0) {
				return null;
			}
			return m_LeadCounter.actualCounterHex;
		}
	}

	/// <summary>
	/// The checks run in order, so a group with an infantry counter pushing a gun reports
	/// InfantryAndGun even though its first counter is infantry.
	/// </summary>
	public Types.Counter_Combination Counter_Combination {
		get {
			if (m_bIsGunPushingInfantry) {
				return Types.Counter_Combination.InfantryAndGun;
			}
			if (bIsVehicle) {
				return Types.Counter_Combination.Vehicle;
			}
			if (bIsInfantry) {
				return Types.Counter_Combination.Infantry;
			}
			return Types.Counter_Combination.Non;
		}
	}

	/// <summary>
	/// Decided by the first active counter only. A gun that cannot be pushed counts as a vehicle
	/// here, as well as a real vehicle.
	/// </summary>
	public bool bIsVehicle {
		get {
			if (aActiveCounter.Count == 0) {
				return false;
			}
			if (aActiveCounter[0].bIsVehicleNotGun) {
				return true;
			}
			if (aActiveCounter[0].bIsGunCanNotBePushed) {
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// False while the infantry are pushing a gun, so that such a group is handled through the gun
	/// paths instead.
	/// </summary>
	public bool bIsInfantry {
		get {
			if (aActiveCounter.Count == 0) {
				return false;
			}
			return aActiveCounter[0].bIsInfantry && !m_bIsGunPushingInfantry;
		}
	}

	/// <summary>
	/// Classifies by the first counter. When that counter is a pushable gun, the loop checks for
	/// any infantry counter not manning a gun. Example: gun first plus a free squad gives
	/// GunCanBePushed_andInfantry; gun and its crew only gives GunCanBePushed.
	/// </summary>
	public Types.ActiveUnitsType activeUnitsType {
  		get {
			if (aActiveCounter.Count == 0) {
				return Types.ActiveUnitsType.Non;
			}
			if (aActiveCounter[0].bIsVehicleNotGun) {
				return Types.ActiveUnitsType.Vehicle;
			}
			if (aActiveCounter[0].bIsGunCanNotBePushed) {
				return Types.ActiveUnitsType.GunCanNotBePushed;
			}
			if (aActiveCounter[0].bCanBePushed) {
				foreach (Counter item in aActiveCounter) {
					if (item.bIsInfantry && !item.bIsManningGun) {
						return Types.ActiveUnitsType.GunCanBePushed_andInfantry;
					}
				}
				return Types.ActiveUnitsType.GunCanBePushed;
			}
			return Types.ActiveUnitsType.Infantry;
		}
	}

	public bool bIsGunPushingInfantry {
		get {
			if (aActiveCounter.Count == 0) {
				return false;
			}
			return m_bIsGunPushingInfantry;
		}
	}

	/// <summary>
	/// True if any active counter is still moving. An empty group logs an error and reports false.
	/// </summary>
	public bool bMoving {
		get {
			if (aActiveCounter.Count == 0) {
				Debug.LogError("No Counter in bMoving");
				return false;
			}
			foreach (Counter item in aActiveCounter) {
				if (item.bMoving) {
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// True if any active counter moved this turn. An empty group logs an error and reports true,
	/// so it is treated as having moved.
	/// </summary>
	public bool bMovedThisTurn {
		get {
			if (aActiveCounter.Count == 0) {
				Debug.LogError("No Counter in bMoving");
				return true;
			}
			foreach (Counter item in aActiveCounter) {
				if (item.bMovedThisTurn) {
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Removing a passenger that is not in the list only logs a message.
	/// </summary>
	public void DeactivatePassenger(Counter c)
	{
		if (!aActivePassengerCounter.Contains(c)) {
			Debug.Log("DeactivatePassenger deactivate not found");
		} else {
			aActivePassengerCounter.Remove(c);
		}
	}

	/// <summary>
	/// A duplicate passenger is not added twice.
	/// </summary>
	public void ActivatePassenger(Counter c)
	{
		if (aActivePassengerCounter.Contains(c)) {
			Debug.Log("ActivatePassenger activate found in list");
			return;
		}
		Debug.Log("ActivatePassenger Add " + c.sName);
		aActivePassengerCounter.Add(c);
	}

	/// <summary>
	/// Removes c and clears the path line, range lines, fog, target markers, unit panel and
	/// active-hex marker. It returns true only when c was active and that cleanup ran without an
	/// exception. Other active counters stay in the list, but the lead is cleared and not
	/// recomputed.
	/// </summary>
	public bool DeActivateForExit(Counter c)
	{
		if (aActiveCounter.Contains(c)) {
			aActiveCounter.Remove(c);
			try {
				DestroyPathline();
				DestroyRangeLines();
				HideAllFog();
				m_LeadCounter = null;
				GameUI.PanelUnits.SetHex(null, null);
				HideTargetsOfActive();
				world.ActiveHex.Hide("DeActivateForExit");
				return true;
			} catch {
				Debug.Log("Error DeActivateForExit " + c.sName);
			}
		}
		return false;
	}
	/// <summary>
	/// Removes one counter from the group and rebuilds the rest. Path and range lines are dropped
	/// first. c's audio is switched off only if it was actually in the group.
	/// </summary>
	public void DeActivate(Counter c)
	{
		if (m_bBusy)
		{
			Debug.LogError("busy while DeActivate ");
		}
		m_bBusy = true;
		if (bHasActives)
		{
			DestroyPathline();
			DestroyRangeLines();
			if (aActiveCounter.Contains(c))
			{
				if (c.bIsVehicle)
				{
					c.pTank.tankAudio.DeActivate();
				}
				else
				{
					c.pInfantry.DeActivateAudio();
				}

				aActiveCounter.Remove(c);
			}
			// Leader movement bonuses in c's hex are recalculated, because the group composition
			// there has changed. This is skipped for a killed counter.
			if (!c.bIsKIAed)
			{
				foreach (Counter item in c.actualCounterHex.aGetCounter(c.Fraction))
				{
					item.getLeaderMovementBonusPPmalus();
				}
			}
			// A human player gets a new lead and a redistribution of movement points among the
			// remaining counters. If the group is now empty, the hex markers, fog and panel are
			// cleared instead. For the CPU, only its target marker is hidden.
			if (m_gamePlayer.bHuman)
			{
				if (bHasActives)
				{
					getLeadCounter();
					GameUI.PanelUnits.SetHex(m_LeadCounter.actualCounterHex, m_LeadCounter);
					foreach (Counter item2 in aActiveCounter)
					{
						item2.SpreadMovementPoints(m_nMovingSquads, m_nMovingSMCs, "DeActivate");
					}
				}
				else
				{
					world.ActiveHex.Hide("Deactivate");
					world.AquiredtHex.Hide("Deactivate");
					world.ActiveTargetHex.Hide("Deactivate");
					HideAllFog();
					m_LeadCounter = null;
					GameUI.PanelUnits.SetHex(null, null);
				}
			}
			else
			{
				world.ActiveCPUTargetHex.Hide("Deactivate");
			}
		}
		m_bBusy = false;
	}

	/// <summary>
	/// Empties the group and passenger list and clears the lines, panel and target markers.
	/// </summary>
	public void DeActivateAll()
	{
		aActiveCounter.Clear();
		aActivePassengerCounter.Clear();
		// bCPULead only feeds the warning below, which fires when a CPU counter led the group
		// while a human player acts outside the undefined and rout phases.
		bool bCPULead = false;
		if ((bool)m_LeadCounter)
		{
			if (m_LeadCounter.bCPU)
			{
				bCPULead = true;
			}
			if (m_LeadCounter.bIsVehicle)
			{
				m_LeadCounter.pTank.tankAudio.DeActivate();
			}
			if (!world.AquiredtHex.bIsHidden)
			{
				world.AquiredtHex.Hide("DeActivateAll");
			}
		}
		else
		{
			foreach (Counter item in aActiveCounter)
			{
				item.pInfantry.DeActivateAudio();
			}
		}
		m_LeadCounter = null;
		DestroyRangeLines();
		DestroyPathline();
		GameUI.PanelUnits.SetHex(null, null);
		// Fog is redrawn for a human player only when neither first fire nor ReActivate is
		// running, since both go on to rebuild the view themselves.
		if (m_gamePlayer.bHuman && !bFirstFireOn && !bReactivatioON)
		{
			if ((world.bIsMe && bCPULead) && world.Phase != Types.Phase.Undefinde && world.Phase != Types.Phase.RoutPhase)
			{
				Debug.LogWarning(" CPU counter when player is human " + world.sPhase);
			}
			HideAllFog();
		}
		// During first fire, the active-hex and target markers stay visible so the interrupted
		// move's position remains marked.
		if (!bFirstFireOn)
		{
			world.ActiveHex.Hide("DeActivateAll");
			world.ActiveTargetHex.Hide("DeActivateAll");
		}
		HideTargetsOfActive();
	}

	/// <summary>
	/// Applies a Breaks result from a rout source to c and animates it. It returns early while a
	/// counter is already recorded. In debug rout mode, c is recorded as DebugRoutModeCounter
	/// unless c is already active.
	/// </summary>
	public void ActivateDebugRout(Counter c)
	{
		CreateDisplayContainer();
		c.TakeInfantryDamage(Types.IFTResult.Breaks, Types.HeadOfBattleResult.NoEffect, Types.IFT_Source.Rout, false);
		DisplayContainer_AnimateDamage();
		if (DebugRoutModeCounter != null)
		{
			return;
		}
		if (world.bDebugRoutMode)
		{
			if (aActiveCounter.Contains(c))
			{
				return;
			}
			if (DebugRoutModeCounter != null && DebugRoutModeCounter != c)
			{
				DebugRoutModeCounter.bDebugRout = false;
			}
			else
			{
				DebugRoutModeCounter = c;
			}
			if (!DebugRoutModeCounter.bIsActiv && !DebugRoutModeCounter.bDebugRout)
			{
				CreateDisplayContainer();
				c.TakeInfantryDamage(Types.IFTResult.Breaks, Types.HeadOfBattleResult.NoEffect, Types.IFT_Source.Rout, false);
				DisplayContainer_AnimateDamage();
			}
		}
		else if (DebugRoutModeCounter != null)
		{
			DebugRoutModeCounter.bDebugRout = false;
			DebugRoutModeCounter = null;
		}
	}

	/// <summary>
	/// Sums TestSoldiers over every counter on all three sides and passes the total to the UI.
	/// </summary>
	public void TestSoldiers()
	{
		int movingSoldiers = 0;
		foreach (Counter aAlliedCounter in world.aAlliedCounters)
		{
			movingSoldiers += aAlliedCounter.TestSoldiers();
		}
		foreach (Counter aAxisCounter in world.aAxisCounters)
		{
			movingSoldiers += aAxisCounter.TestSoldiers();
		}
		foreach (Counter aNeutralCounter in world.aNeutralCounters)
		{
			movingSoldiers += aNeutralCounter.TestSoldiers();
		}
		GameUI.SetMovingSoldiers(movingSoldiers);
	}

	/// <summary>
	/// Shows the acquired-target marker for a vehicle that has an acquisition and hides it
	/// otherwise. A null counter leaves the marker unchanged.
	/// </summary>
	public void ShowAquiredHex(Counter c)
	{
		if (!(c != null))
		{
			return;
		}
		if (c.bHasAquisition)
		{
			world.AquiredtHex.Show(c.hAquiredHex, "ShowAquiredHex");
			return;
		}
		world.AquiredtHex.Hide("ShowAquiredHex");
	}

	/// <summary>
	/// Adds c to the active group for a human or CPU player. Nothing happens during first fire or
	/// when c is already active. A human player's camera turns to c.
	/// </summary>
	public void Activate(Counter c)
	{
		if (bFirstFireOn)
		{
			return;
		}
		if (m_gamePlayer.bCPU && m_bBusy)
		{
			Debug.LogError("busy while Activate ");
		}
		if (m_gamePlayer.bCPU && bHasActives)
		{
			Debug.LogError("Acitvateing while has activs");
		}
		if (!world.bDebugRoutMode && DebugRoutModeCounter != null)
		{
			DebugRoutModeCounter.bDebugRout = false;
			DebugRoutModeCounter = null;
		}
		if (aActiveCounter.Contains(c))
		{
			return;
		}
		if (!m_gamePlayer.bCPU)
		{
			world.CameraManager.SetCamera(c, Types.CameraCounterType.PlayerActivate, null);
		}
		m_bBusy = true;
		if (!bHas(c))
		{
			// The current group is dropped first unless c shares its hex and both
			// c.bIsVehicleNotGun and c.bIsGunCanNotBePushed equal the group's bIsVehicle. So
			// infantry can join infantry in the same hex, but a vehicle replaces an infantry
			// group.
			if (bHasActives && !bHas(c) && (actualCounterHex != c.actualCounterHex || bIsVehicle != c.bIsVehicleNotGun || bIsVehicle != c.bIsGunCanNotBePushed))
			{
				DeActivateAll();
			}
			aActiveCounter.Add(c);
			// The passenger list always follows the most recently activated counter: it is
			// emptied, then filled if c carries passengers.
			aActivePassengerCounter.Clear();
			if (c.bHasLoadedPassengers)
			{
				c.GetPassengersCounter(aActivePassengerCounter);
			}
			c.ActivateAudio();			
		}
		// In preparatory movement, every friendly counter in c's hex recomputes its leader
		// movement bonus, since the group now has one more member.
		if (MapStrategic.Phase == Types.Phase.PrepMovementPhase)
		{
			foreach (Counter item in c.actualCounterHex.aGetCounter(c.Fraction))
			{
				item.getLeaderMovementBonusPPmalus();
			}
		}
		// The lead and the squad and SMC counts must be recomputed before movement points are
		// spread, because SpreadMovementPoints uses those counts.
		getLeadCounter();
		if (c.owningPlayer.bHuman)
		{
			world.MapStraHexCursor.Counter_Combination = Counter_Combination;
			if (c.bIsLeadCounter)
			{
				actualCounterHex.ShowLOSHex(world);
			}
		}
		foreach (Counter item2 in aActiveCounter)
		{
			item2.SpreadMovementPoints(m_nMovingSquads, m_nMovingSMCs, "Activate");
		}
		if (m_LeadCounter != null && m_gamePlayer.bHuman && MapStrategic.Phase == Types.Phase.PrepMovementPhase || MapStrategic.Phase == Types.Phase.AdvancePhase || MapStrategic.Phase == Types.Phase.DefensiveFirePhase)
		{
			GameUI.PanelUnits.SetHex(actualCounterHex, m_LeadCounter);
			world.ActiveHex.Show(actualCounterHex, "Activate");
			ShowAquiredHex(m_TheVehicle);
		}
		MapStrategic.ResetLasthex();
		m_bBusy = false;
	}

	/// <summary>
	/// Activates a whole list at once, skipping duplicates. It is meant for an empty group and logs
	/// an error otherwise. An empty list logs an error and clears the busy flag.
	/// </summary>
	public void ActivateRange(List<Counter> aCounter)
	{
		if (m_bBusy)
		{
			Debug.LogError("busy while ActivateRange ");
		}
		m_bBusy = true;
		if (bHasActives)
		{
			Debug.LogError("ActivateRange while has activs");
		}
		if (aCounter.Count == 0)
		{
			Debug.LogError("ActivateRange no Counter in List");
			m_bBusy = false;
			return;
		}
		foreach (Counter item in aCounter)
		{
			if (!aActiveCounter.Contains(item))
			{
				aActiveCounter.Add(item);
			}
			// Each vehicle in the list resets the passenger list, so with several vehicles only
			// the last one's passengers remain.
			if (item.bIsVehicle)
			{
				aActivePassengerCounter.Clear();
				if (item.bHasLoadedPassengers)
				{
					item.GetPassengersCounter(aActivePassengerCounter);
				}
			}
		}
		foreach (Counter item2 in aActiveCounter)
		{
			item2.getLeaderMovementBonusPPmalus();
		}
		getLeadCounter();
		// Larger stacks are only logged, and only on the local instance; activation still goes
		// ahead.
		if (m_nMovingSquads > 3 || m_nMovingSMCs > 2)
		{
			if (world.bIsMe)
			{
				Debug.LogError(actualCounterHex.sName + " Squads " + m_nMovingSquads.ToString() + " Leader " + m_nMovingSMCs.ToString());
			}
		}
		foreach (Counter item3 in aActiveCounter)
		{
			item3.SpreadMovementPoints(m_nMovingSquads, m_nMovingSMCs, "Activate Range");
		}
		if (m_gamePlayer.bHuman && MapStrategic.Phase == Types.Phase.PrepMovementPhase || MapStrategic.Phase == Types.Phase.AdvancePhase || MapStrategic.Phase == Types.Phase.DefensiveFirePhase)
		{
			GameUI.PanelUnits.SetHex(m_LeadCounter.actualCounterHex, m_LeadCounter);
			world.ActiveHex.Show(actualCounterHex, "Activate Range");
			ShowAquiredHex(m_TheVehicle);
		}
		m_bBusy = false;
	}

	/// <summary>
	/// CPU-side activation through the counter's Hunter. It returns the lead counter's Hunter, or
	/// null if the counter was already active or no lead could be found.
	/// </summary>
	public Hunter Activate(Hunter hu, bool bForMove, string sSource)
	{
		if (m_gamePlayer.bCPU && m_bBusy)
		{
			Debug.LogError("busy while Activate ");
		}
		if (m_gamePlayer.bCPU && bHasActives)
		{
			Debug.LogError("Acitvateing while has activs");
		}
		if (aActiveCounter.Contains(hu.theCounter))
		{
			Debug.Log("Allready Activated");
			return null;
		}
		m_bBusy = true;
		// A vehicle group is always replaced. A gun is also activated on its own unless the call
		// is for movement.
		if (bIsVehicle || (hu.bIsGun && !bForMove))
		{
			DeActivateAll();
		}
		aActiveCounter.Add(hu.theCounter);
		bool bIsLeader = false;
		bool bHasMTR = false;
		bool bIsSniper = false;
		if (hu.bIsSniper)
		{
			bIsSniper = true;
		}
		if (hu.bIsLeader)
		{
			bIsLeader = true;
		}
		if (hu.bHasMTR)
		{
			bHasMTR = true;
		}
		foreach (Counter item in hu.actualCounterHex.aGetCounter(hu.m_Fraction))
		{
			item.getLeaderMovementBonusPPmalus();
		}
		getLeadCounter();
		if (world.Phase == Types.Phase.AdvancePhase || world.Phase == Types.Phase.PrepMovementPhase)
		{
			foreach (Counter item2 in aActiveCounter)
			{
				item2.SpreadMovementPoints(m_nMovingSquads, m_nMovingSMCs, "Hunter Activate");
			}
		}
		// The active-hex marker is not shown when the lead is hidden (bHIP) or has bIsTuTarget
		// set.
		if (!m_LeadCounter.bIsTuTarget && !m_LeadCounter.bHIP)
		{
			world.ActiveHex.Show(actualCounterHex, "Hunter Activate");
		}
		m_bBusy = false;
		if (world.bIsMe && sSource != "PrepareAnalyse")
		{
			if (bIsSniper)
			{
				string sSniper = "Sniper " + sSource + " ";
				foreach (Counter item3 in aActiveCounter)
				{
					sSniper = sSniper + Environment.NewLine + item3.sDebugName;
				}
			}
			if (bIsLeader && bHasMTR)
			{
				string sMortar = "Mortar " + sSource + " ";
				foreach (Counter item4 in aActiveCounter)
				{
					sMortar = sMortar + Environment.NewLine + item4.sDebugName;
				}
			}
		}
		if (m_LeadCounter != null)
		{
			return m_LeadCounter.Hunter;
		}
		Debug.Log("no leadhunter Activated " + hu.sDebugName);
		return null;
	}

	/// <summary>
	/// CPU-side activation of several Hunters, skipping duplicates. An empty list logs an error and
	/// returns null.
	/// </summary>
	public Hunter ActivateRange(List<Hunter> aHunter, bool bForMove, string sSource)
	{
		if (m_gamePlayer.bCPU && m_bBusy)
		{
			Debug.LogError("busy while ActivateRange ");
		}
		m_bBusy = true;
		if (m_gamePlayer.bCPU && bHasActives)
		{
			Debug.LogError("ActivateRange while has activs");
		}
		if (aHunter.Count == 0)
		{
			Debug.LogError("ActivateRange no Hunter in List");
			m_bBusy = false;
			return null;
		}
		foreach (Hunter item in aHunter)
		{
			if (!aActiveCounter.Contains(item.theCounter))
			{
				aActiveCounter.Add(item.theCounter);
			}
		}
		// Leader bonuses are not recomputed in the advance and defensive-fire phases, so earlier
		// values stay in place there.
		if (MapStrategic.Phase != Types.Phase.AdvancePhase && MapStrategic.Phase != Types.Phase.DefensiveFirePhase)
		{
			foreach (Counter item2 in aActiveCounter)
			{
				item2.getLeaderMovementBonusPPmalus();
			}
		}
		getLeadCounter();
		if (m_nMovingSquads > 3 || m_nMovingSMCs > 2)
		{
			Debug.LogError(actualCounterHex.sName + " Squads " + m_nMovingSquads.ToString() + " Leader " + m_nMovingSMCs.ToString());
		}
		// Movement points are spread only in the advance and preparatory movement phases. In the
		// other phases the counters keep the points they had.
		if (world.Phase == Types.Phase.AdvancePhase || world.Phase == Types.Phase.PrepMovementPhase)
		{
			foreach (Counter item3 in aActiveCounter)
			{
				bool bIsSniper = item3.bIsSniper;
				bool bIsLeader = item3.bIsLeader;
				bool bHasMTR = item3.bHasMTR;
				item3.SpreadMovementPoints(m_nMovingSquads, m_nMovingSMCs, "Hunter Activate Range " + sSource);
			}
		}
		// The active-hex marker is shown only for a move, and not when the lead is hidden or has
		// bIsTuTarget set.
		if (bForMove && !m_LeadCounter.bIsTuTarget && !m_LeadCounter.bHIP)
		{
			world.ActiveHex.Show(actualCounterHex, "Hunter Activate Range");
		}
		m_bBusy = false;
		return m_LeadCounter.Hunter;
	}

	/// <summary>
	/// Recomputes everything derived from the group: it drops killed counters, then picks the
	/// special-weapon firers, the vehicle, the squad and SMC counts, and the lead. It ends by
	/// rechecking gun pushing. An empty group logs an error and leaves the lead null.
	/// </summary>
	private void getLeadCounter()
	{
		if (aActiveCounter.Count == 0)
		{
			Debug.LogError("No Counter in getLeadCounter");
			m_LeadCounter = null;
			return;
		}
		m_nMovingSquads = 0;
		m_nMovingSMCs = 0;
		int nLowestMps = 999;
		// Killed counters are gathered first and removed afterwards, because removing them inside
		// the foreach would break the enumeration.
		List<Counter> aKilled = new List<Counter>();
		foreach (Counter item2 in aActiveCounter)
		{
			if (item2.bIsKIAed)
			{
				aKilled.Add(item2);
			}
		}
		foreach (Counter item3 in aKilled)
		{
			aActiveCounter.Remove(item3);
		}
		// All derived fields are reset, so a counter that left the group or lost its weapon cannot
		// stay selected from an earlier call.
		m_LeadCounter = null;
		m_TheVehicle = null;
		m_the_LATWFirer = null;
		m_the_FT_Firer = null;
		m_the_DC_Firer = null;
		foreach (Counter item4 in aActiveCounter)
		{
			// Picks the LATW firer with the same penalties as Get_Best_MTR_InfantryFirer: 2 for a
			// new hex, 2 for pinned and 1 for running. The first qualifying counter is taken at
			// 887, and later ones replace it only with a strictly lower penalty.
			if (m_the_LATWFirer != null && item4.bCanFirerLATW)
			{
				int nBestPenalty = 0;
				if (m_the_LATWFirer.bHasMovedToNewHex)
				{
					nBestPenalty += 2;
				}
				if (m_the_LATWFirer.bIsPinned)
				{
					nBestPenalty += 2;
				}
				if (m_the_LATWFirer.bIsRunning)
				{
					nBestPenalty++;
				}
				int nPenalty = 0;
				if (item4.bHasMovedToNewHex)
				{
					nPenalty += 2;
				}
				if (item4.bIsPinned)
				{
					nPenalty += 2;
				}
				if (item4.bIsRunning)
				{
					nPenalty++;
				}
				if (nPenalty < nBestPenalty)
				{
					m_the_LATWFirer = item4;
				}
			}
			if (m_the_LATWFirer == null && item4.bCanFirerLATW)
			{
				m_the_LATWFirer = item4;
			}
			// The flamethrower firer is simply the first counter that has one and can fire it. No
			// penalty comparison is made.
			if (m_the_FT_Firer == null && item4.bHasFT && item4.bCanFire_FT)
			{
				m_the_FT_Firer = item4;
			}
			// The demolition-charge firer is compared on 1 for inexperienced and 1 for running.
			// Example: an inexperienced, running holder (2) is replaced by a steady one (0), but
			// not by one that is only running (1).
			if (m_the_DC_Firer != null && item4.bCanFire_DC)
			{
				int nBestPenalty = 0;
				if (m_the_DC_Firer.pInfantry.bInexperienced)
				{
					nBestPenalty++;
				}
				if (m_the_DC_Firer.bIsRunning)
				{
					nBestPenalty++;
				}
				int nPenalty = 0;
				if (item4.pInfantry.bInexperienced)
				{
					nPenalty++;
				}
				if (item4.bIsRunning)
				{
					nPenalty++;
				}
				if (nPenalty < nBestPenalty)
				{
					m_the_DC_Firer = item4;
				}
			}
			if (m_the_DC_Firer == null && item4.bHasDC && item4.bCanFire_DC)
			{
				m_the_DC_Firer = item4;
			}
		}
		// m_TheVehicle ends up as the last vehicle in list order. A counter counts as a squad
		// (MMC) or an SMC, never both.
		foreach (Counter item5 in aActiveCounter)
		{
			if (item5.bIsVehicle)
			{
				m_TheVehicle = item5;
			}
			if (item5.bIsMMC)
			{
				m_nMovingSquads++;
			}
			else if (item5.bIsSMC)
			{
				m_nMovingSMCs++;
			}
			// The lead is the non-gun counter with the fewest movement points, because the group
			// moves at the pace of its slowest member. Example: a squad with 4 MP and a leader
			// with 6 MP make the squad the lead. Ties keep the earlier counter.
			if (item5.getMps() < nLowestMps && !item5.bIsGun)
			{
				nLowestMps = item5.getMps();
				m_LeadCounter = item5;
			}
		}
		// A group made only of a gun has no non-gun candidate, so its single counter becomes the
		// lead.
		if (m_LeadCounter == null && aActiveCounter.Count == 1)
		{
			m_LeadCounter = aActiveCounter[0];
		}
		// Gun-pushing state depends on the lead's owner, so it must be rechecked after the lead
		// changes.
		bCheckPushGunMovment();
	}

	/// <summary>
	/// Debug text listing the lead with its MPs first, then every other active counter with its
	/// MPs.
	/// </summary>
	public string sDebugLeadCounter {
		get {
			string text = " ";
			if (null != m_LeadCounter)
			{
				text = text + "(" + m_LeadCounter.getMps().ToString() + ") LeadCounter " + m_LeadCounter.sName + Environment.NewLine;
			}
			else
			{
				text += "Lead Counter null";
			}
			foreach (Counter item in aActiveCounter)
			{
				if (item != m_LeadCounter)
				{
					text = text + "(" + item.getMps().ToString() + ") " + item.sName + Environment.NewLine;
				}
			}
			return text;
		}
	}

	/// <summary>
	/// True unless an infantry counter cannot advance. Non-infantry counters are ignored, and an
	/// empty group returns true.
	/// </summary>
	public bool bCanAdvance()
	{
		foreach (Counter item in aActiveCounter)
		{
			if (item.bIsInfantry && !item.bCanAdvance)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// True if any infantry counter must run after spending UsedMPs. A single such counter makes
	/// the whole group run.
	/// </summary>
	public bool bInfantryMustRun(int UsedMPs)
	{
		foreach (Counter item in aActiveCounter)
		{
			if (item.bIsInfantry && item.InfantryMustRun(UsedMPs))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True unless an infantry counter cannot run. An empty group returns true.
	/// </summary>
	public bool bInfantryCanRun()
	{
		foreach (Counter item in aActiveCounter)
		{
			if (item.bIsInfantry && !item.bCanRun)
			{
				return false;
			}
		}
		return true;
	}

	public bool bInfantryCanWalk()
	{
		foreach (Counter item in aActiveCounter)
		{
			if (item.bIsInfantry && !item.bCanWalk)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Decided by the first counter that mans a gun: true for a quick-setup (bQSU) gun, otherwise
	/// the gun's limbered state. No crewed gun in the group returns false.
	/// </summary>
	public bool bCanPushGun()
	{
		foreach (Counter item in aActiveCounter)
		{
			if (item.bIsManningGun)
			{
				if (item.theGunManned.bQSU)
				{
					return true;
				}
				return item.theGunManned.bIsLimbered;
			}
		}
		return false;
	}

	public bool bIsTi()
	{
		foreach (Counter item in aActiveCounter)
		{
			if (item.bIsTi)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Every active counter, infantry or not, must be walking. An empty group returns true.
	/// </summary>
	public bool bIsWalking()
	{
		foreach (Counter item in aActiveCounter)
		{
			if (!item.bIsWalking)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Always returns false. What it produces is the side effect on m_bIsGunPushingInfantry and on
	/// each infantry counter's movement mode. The flag is reset first, so during the rout phase or
	/// with a CPU lead it stays false and movement modes are left as they are.
	/// </summary>
	public bool bCheckPushGunMovment()
	{
		m_bIsGunPushingInfantry = false;
		if (world.Phase == Types.Phase.RoutPhase)
		{
			return false;
		}
		if (m_LeadCounter != null && !m_LeadCounter.owningPlayer.bCPU)
		{
			foreach (Counter item in aActiveCounter)
			{
				if (item.bIsManningGun && !item.theGunManned.bIsGunCanNotBePushed)
				{
					m_bIsGunPushingInfantry = true;
				}
			}
			if (m_bIsGunPushingInfantry)
			{
				foreach (Counter item2 in aActiveCounter)
				{
					if (item2.bIsInfantry)
					{
						item2.SetGunPushingMovment();
					}
				}
			}
			else
			{
				// Without a pushed gun, every infantry counter is set back to normal infantry
				// movement, in case an earlier group pushed a gun.
				int i = 0;
				for (int nCount = aActiveCounter.Count; i < nCount; i++)
				{
					if (aActiveCounter[i].bIsInfantry)
					{
						aActiveCounter[i].SetInfantryMovment();
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// An assault move is allowed into an adjacent movable hex, outside the advance phase, by a
	/// group that has not moved this turn. It needs at least 2 movement points left. Water hexes
	/// are refused. A bridge on either side may only be crossed through a road hex side. Example:
	/// LeftMPs 2 into an adjacent open hex gives true, and LeftMPs 1 gives false.
	/// </summary>
	public bool bCanAssaultMove(Hex h, int LeftMPs)
	{
		if (MapStrategic.Phase != Types.Phase.AdvancePhase && actualCounterHex.bIsAdjacentMovableHex(h) && !bMovedThisTurn)
		{
			if (h.bIsInWater)
			{
				return false;
			}
			if (h.terrainType == Types.TerrainType.Bridge || actualCounterHex.terrainType == Types.TerrainType.Bridge)
			{
				if (actualCounterHex.getHexSideToHex(h) != Types.HexSideType.Road)
				{
					return false;
				}
				return LeftMPs >= 2;
			}
			return LeftMPs >= 2;
		}
		return false;
	}

	/// <summary>
	/// Only the lead spends the start MP. It then redistributes with zero squad and SMC counts, and
	/// the panel is refreshed to show the new total.
	/// </summary>
	public void ExpendOneStartMP()
	{
		m_bBusy = true;
		m_LeadCounter.ExpendOneStartMP();
		m_LeadCounter.SpreadMovementPoints(0, 0, "Start MP");
		GameUI.PanelUnits.SetHex(m_LeadCounter.actualCounterHex, m_LeadCounter);
		m_bBusy = false;
	}

	public void ExpendOneStopMP()
	{
		m_bBusy = true;
		m_LeadCounter.ExpendOneStopMP();
		m_LeadCounter.SpreadMovementPoints(0, 0, "Stop MP");
		GameUI.PanelUnits.SetHex(m_LeadCounter.actualCounterHex, m_LeadCounter);
		m_bBusy = false;
	}

	/// <summary>
	/// Does nothing when the group has no vehicle.
	/// </summary>
	public void RotateTurretToZero_HunterStartsMoveAction()
	{
		if (m_TheVehicle != null)
		{
			m_TheVehicle.RotateTurretToZero();
			m_TheVehicle.pTank.RotateGunToZero();
		}
	}

	/// <summary>
	/// Turns the vehicle's turret toward h and redraws the unit panel so the new facing shows.
	/// </summary>
	public void RotateTurretTo_ActionButton(Hex h)
	{
		if (m_TheVehicle != null)
		{
			m_TheVehicle.RotateTurretTo_ActionButton(h);
			GameUI.PanelUnits.SetHex(actualCounterHex, m_LeadCounter);
		}
	}

	/// <summary>
	/// For a CPU-owned vehicle, the marker is shown unless the vehicle is hidden, and the Hunter
	/// recomputes what it can prep-fire at with the new turret facing.
	/// </summary>
	public void RotateTurretTo_Hunter_Action(Types.VehicleDirection _newTurretDirection)
	{
		if (m_TheVehicle != null)
		{
			m_TheVehicle.RotateTurretTo_CPU(_newTurretDirection);
			if (m_TheVehicle.owningPlayer.bCPU)
			{
				if (!m_TheVehicle.bHIP)
				{
					world.ActiveHex.Show(actualCounterHex, "RotateTurretTo");
				}
				m_TheVehicle.Hunter.GatherCanPrepFireAt("after RotateTurretTo");
			}
		}
	}

	/// <summary>
	/// Without a vehicle, every hex counts as inside the turret covered arc, so infantry are never
	/// limited by it.
	/// </summary>
	public bool isHexInTCA(Hex h)
	{
		if (m_TheVehicle == null)
		{
			return true;
		}
		return m_TheVehicle.isHexInTCA(h);
	}

	/// <summary>
	/// Movement points of the lead counter, or 0 for an empty group.
	/// </summary>
	public int getMps {
		get {
			if (bHasActives)
			{
				return m_LeadCounter.getMps();
			}
			return 0;
		}
	}

	/// <summary>
	/// Like the properties that follow, this forwards to the lead counter and is false when nothing
	/// is active.
	/// </summary>
	public bool bUnArmored {
		get {
			return bHasActives && m_LeadCounter.bUnArmored;
		}
	}

	public bool bHasHatch {
		get {
			return bHasActives && m_LeadCounter.bHasHatch;
		}
	}

	public bool bHandled_Hatch_This_Phase {
		get {
			return bHasActives && m_LeadCounter.bHandled_Hatch_This_Phase;
		}
	}

	public bool bHatchIsOpen {
		get {
			return bHasActives && m_LeadCounter.bHatchIsOpen;
		}
	}

	/// <summary>
	/// After the hatch changes, the hex recomputes what the vehicle can fire, and the panel is
	/// redrawn.
	/// </summary>
	public void OpenHatch()
	{
		if (bHasActives)
		{
			m_LeadCounter.OpenHatch();
		}
		m_LeadCounter.actualCounterHex.AdjustCanFire(m_LeadCounter);
		GameUI.PanelUnits.SetHex(m_LeadCounter.actualCounterHex, m_LeadCounter);
	}

	public void CloseHatch()
	{
		if (bHasActives)
		{
			m_LeadCounter.CloseHatch();
		}
		m_LeadCounter.actualCounterHex.AdjustCanFire(m_LeadCounter);
		GameUI.PanelUnits.SetHex(m_LeadCounter.actualCounterHex, m_LeadCounter);
	}

	/// <summary>
	/// Applies the end-of-vehicle hatch handling to every counter of the player. When the call
	/// comes from a hatch action, the lead counter is skipped.
	/// </summary>
	public void HandleLastVehicleHatch(bool bIsHatchAction)
	{
		foreach (Counter item in m_gamePlayer.aCounters)
		{
			if (item == LeadCounter && !bIsHatchAction)
			{
				item.HandleLastVehicleHatch();
			}
			else if (item != LeadCounter)
			{
				item.HandleLastVehicleHatch();
			}
		}
	}

	public bool bCanUseDispenser {
		get {
			return bHasActives && m_LeadCounter.bCanUseDispenser;
		}
	}

	/// <summary>
	/// Plays a success or failure sound depending on the dispenser result, then rebuilds the group
	/// through ReActivate.
	/// </summary>
	public void UseDispenser()
	{
		if (bHasActives)
		{
			if (m_LeadCounter.UseDispenser())
			{
				GameUI.AudioSmokeDispenserOK();
			}
			else
			{
				GameUI.AudioSmokeDispenserFail();
			}
			ReActivate();
		}
	}

	public bool bIsEngineStarted {
		get {
			return bHasActives && m_LeadCounter.bIsEngineStarted;
		}
	}

	public void StopEngine()
	{
		if (bHasActives)
		{
			m_LeadCounter.StopEngine(Types.ActionType.StopVehicle);
		}
	}

	public void StartEngine()
	{
		if (bHasActives)
		{
			m_LeadCounter.StartEngine(Types.ActionType.StartVehicle);
		}
	}

	public bool bIsGun {
		get {
			return bHasActives && m_LeadCounter.bIsGun;
		}
	}

	public bool bIsTurreted {
		get {
			return bHasActives && m_LeadCounter.bIsTurreted;
		}
	}

	public bool bIsLimbered {
		get {
			return bHasActives && m_LeadCounter.bIsLimbered;
		}
	}

	/// <summary>
	/// The lead's turret covered-arc direction, or undefined when nothing is active.
	/// </summary>
	public Types.VehicleDirection TurretDirection {
		get {
			if (bHasActives)
			{
				return m_LeadCounter.Turret_CA_Direction;
			}
			return Types.VehicleDirection.undefined;
		}
	}

	/// <summary>
	/// True if any active counter is a crew.
	/// </summary>
	public bool bHasCrew()
	{
		foreach (Counter item in aActiveCounter)
		{
			if (item.bIsCrew)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true at the first turreted vehicle or at any gun, whatever the gun's turret or
	/// limber state. Only a group with neither returns false.
	/// </summary>
	public bool bCanRotate()
	{
		foreach (Counter item in aActiveCounter)
		{
			if (item.bIsVehicleNotGun && item.bIsTurreted)
			{
				return true;
			}
			if (item.bIsGun)
			{
				if (item.bIsTurreted)
				{
					if (item.bIsLimbered)
					{
						return true;
					}
					return true;
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when some active gun that cannot be pushed is unlimbered and not bIsTi.
	/// </summary>
	public bool bCanLimber()
	{
		foreach (Counter item in aActiveCounter)
		{
			if (item.bIsGun && item.bIsGunCanNotBePushed && !item.bIsLimbered && !item.bIsTi)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Limbers the first gun that qualifies under bCanLimber. Both the gun and its crew are marked
	/// as having fired and moved. The group is then rebuilt around the gun, and the loop breaks at
	/// once because DeActivateAll has emptied the list being enumerated.
	/// </summary>
	public void LimberGun()
	{
		Counter counter;
		foreach (Counter item in aActiveCounter)
		{
			if (item.bIsGun && item.bIsGunCanNotBePushed && !item.bIsLimbered && !item.bIsTi)
			{
				item.pTank.LimberUnlimber();
				item.pTank.setWeaponsTo_Has_Fired();
				item.theCrewMannedBy.SetToHasFiredThisTurn_AndStopMovment();
				item.theCrewMannedBy.SetToHasMoved();
				item.theCrewMannedBy.SetStatus("LimberGun");
				item.SetToHasFiredThisTurn_AndStopMovment();
				item.SetToHasMoved();
				item.SetStatus("LimberGun");
				counter = item;
				DeActivateAll();
				Activate(counter);
				break;
			}
		}
	}

	/// <summary>
	/// True when some active limbered gun is not quick-setup and not bIsTi.
	/// </summary>
	public bool bCanUnLimber()
	{
		foreach (Counter item in aActiveCounter)
		{
			if (item.bIsGun && !item.bQSU && item.bIsLimbered && !item.bIsTi)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The gun is found first and changed after the loop ends, so emptying the group with
	/// DeActivateAll does not disturb the enumeration. The gun and its crew both count as having
	/// fired and moved.
	/// </summary>
	public void UnLimberGun()
	{
		Counter counter = null;
		foreach (Counter item in aActiveCounter)
		{
			if (item.bIsGun && !item.bQSU && item.bIsLimbered && !item.bIsTi)
			{
				counter = item;
				break;
			}
		}
		if (counter != null)
		{
			counter.pTank.LimberUnlimber();
			counter.pTank.setWeaponsTo_Has_Fired();
			counter.SetToHasFiredThisTurn_AndStopMovment();
			counter.SetToHasMoved();
			counter.SetStatus("UnLimberGun");
			counter.theCrewMannedBy.SetToHasFiredThisTurn_AndStopMovment();
			counter.theCrewMannedBy.SetToHasMoved();
			counter.theCrewMannedBy.SetStatus("UnLimberGun");
			DeActivateAll();
			Activate(counter);
		}
	}

	/// <summary>
	/// True when the hex holds an unmanned gun and the group has a crew that is not bIsTi.
	/// </summary>
	public bool bCanGrab()
	{
		if (actualCounterHex.GetUnmannedGun() != null)
		{
			foreach (Counter item in aActiveCounter)
			{
				if (item.bIsCrew && !item.bIsTi)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// The first active crew mans cGun. The group is rebuilt and the crew activated, and the loop
	/// breaks because the group changed. A null gun does nothing.
	/// </summary>
	public void TryPicUpGunFromGround(Counter cGun)
	{
		if (!(cGun != null))
		{
			return;
		}
		foreach (Counter item in aActiveCounter)
		{
			if (item.bIsCrew)
			{
				item.Crew_ManGun(cGun);
				ReActivate();
				Activate(item);
				GameUI.SWonGroundManager.setHex(actualCounterHex);
				MapStrategic.ResetLasthex();
				break;
			}
		}
	}

	/// <summary>
	/// Like TryPicUpGunFromGround, but it takes the hex's unmanned gun and activates the gun
	/// instead of the crew.
	/// </summary>
	public void Grab()
	{
		Counter unmannedGun = actualCounterHex.GetUnmannedGun();
		if (!(unmannedGun != null))
		{
			return;
		}
		foreach (Counter item in aActiveCounter)
		{
			if (item.bIsCrew)
			{
				item.Crew_ManGun(unmannedGun);
				ReActivate();
				Activate(unmannedGun);
				MapStrategic.ResetLasthex();
				GameUI.SWonGroundManager.setHex(actualCounterHex);
				GameUI.ToolTip.Hide();
				break;
			}
		}
	}

	/// <summary>
	/// Searches the whole hex, not just the group, for the first friendly crew manning a gun. That
	/// crew leaves the gun and is activated.
	/// </summary>
	public void DropGun()
	{
		foreach (Counter item in actualCounterHex.aFriendlyCounter(m_fraction))
		{
			if (item.bIsCrew && item.bIsManningGun)
			{
				item.Crew_UnManGun();
				Activate(item);
				ReActivate();
				GameUI.SWonGroundManager.setHex(actualCounterHex);
				GameUI.ToolTip.Hide();
				MapStrategic.ResetLasthex();
				break;
			}
		}
	}

	/// <summary>
	/// True if a crew mans a gun or any counter holds active small weapons.
	/// </summary>
	public bool bCanDrop()
	{
		foreach (Counter item in aActiveCounter)
		{
			if (item.bIsCrew && item.bIsManningGun)
			{
				return true;
			}
			if (item.bHasSmallWeapons && item.pInfantry.bHasActiveSmallWeapons)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Every active counter drops its active small weapons. Then DropGun frees a manned gun in the
	/// hex, and the group is rebuilt.
	/// </summary>
	public void Drop()
	{
		foreach (Counter item in aActiveCounter)
		{
			if (item.bHasSmallWeapons && item.pInfantry.bHasActiveSmallWeapons)
			{
				item.pInfantry.DropActiveSmallWeapons();
			}
		}
		GameUI.AudioPlayDrop();
		DropGun();
		ReActivate();
		MapStrategic.ResetLasthex();
	}

	/// <summary>
	/// The first infantry counter able to take sw picks it up, and only that one.
	/// </summary>
	public void TryPicUpFromGround(pSmallWeapon sw)
	{
		foreach (Counter item in aActiveCounter)
		{
			if (item.bIsInfantry && item.pInfantry.bCanPickUp(sw))
			{
				item.PickUpFromGround(sw, actualCounterHex, false);
				GameUI.PanelUnits.SetHex(item.actualCounterHex, m_LeadCounter);
				ReActivate();
				GameUI.AudioPlayGrab();
				GameUI.ToolTip.Hide();
				break;
			}
		}
	}

	/// <summary>
	/// Needs a friendly non-gun vehicle in the hex, which then decides whether it can take the
	/// whole active group.
	/// </summary>
	public bool CanLoad()
	{
		if (!actualCounterHex.bHasFriendly_VehicleNotGun(m_fraction))
		{
			return false;
		}
		return actualCounterHex.TheVehicleInHex.bCanLoad(aActiveCounter);
	}

	/// <summary>
	/// Only a vehicle group with passengers can unload. The lead decides and fills leftMPs.
	/// </summary>
	public bool CanUnLoad(int _nUsedMPs, ref int leftMPs)
	{
		if (bIsVehicle && aActivePassengerCounter.Count != 0)
		{
			return m_LeadCounter.bCanUnLoad(actualCounterHex, _nUsedMPs, ref leftMPs);
		}
		return false;
	}

	public bool bCanMoveStopAndUnload(Hex h, int _nUsedMPs, ref int leftMPs)
	{
		if (bIsVehicle && aActivePassengerCounter.Count != 0)
		{
			return m_LeadCounter.bCanMoveStopAndUnload(h, _nUsedMPs, ref leftMPs);
		}
		return false;
	}

	/// <summary>
	/// After loading, the vehicle is deactivated if needed and activated again, so that Activate
	/// refills the passenger list from the new load.
	/// </summary>
	public void Load()
	{
		if (actualCounterHex.bHasFriendly_VehicleNotGun(m_fraction))
		{
			Counter theVehicleInHex = actualCounterHex.TheVehicleInHex;
			theVehicleInHex.Load(aActiveCounter);
			if (theVehicleInHex.bIsActiv)
			{
				DeActivate(theVehicleInHex);
			}
			Activate(theVehicleInHex);
			GameUI.AudioPlayDismount();
		}
	}

	public void UnLoad()
	{
		if (bIsVehicle)
		{
			m_LeadCounter.UnLoad();
			ActivateAfterUnload();
			GameUI.AudioPlayDismount();
		}
	}

	/// <summary>
	/// The hex is stored first, because actualCounterHex returns null once DeActivateAll has
	/// emptied the group. Each infantry counter in the hex that is not broken, stunned or in melee
	/// is then activated, so the unloaded passengers form the new group.
	/// </summary>
	public void ActivateAfterUnload()
	{
		Hex hLeadHex = actualCounterHex;
		DeActivateAll();
		foreach (Counter item in hLeadHex.aGetCounter(m_fraction))
		{
			if (item.bIsInfantry && !item.bIsBroken_OR_Desperate_OR_StunShock && !item.bIsInMelee)
			{
				Activate(item);
			}
		}
	}

	/// <summary>
	/// Delegates to the first active counter, which for a vehicle group is the vehicle.
	/// </summary>
	public bool VehiclePathPossible(Hex h, Types.VehicleDirection nDirection, ref RingNode DirNode)
	{
		return aActiveCounter[0].VehiclePathPossible(h, nDirection, ref DirNode);
	}

	public void DestroyRangeLines()
	{
		world.DestroyRangeLines();
	}

	public void DestroyPathline()
	{
		world.PathFollowLine.Hide();
	}

	/// <summary>
	/// The lead finds the path first. The others follow only if it succeeded. All of them write
	/// into the same usedMPs and leftMPs, so the values returned are from the last counter
	/// processed. On a null lead, a null target or an empty group, the errors are logged and false
	/// is returned.
	/// </summary>
	public bool getPath(Hex h, Types.VehicleDirection nDirection, ref int usedMPs, ref int leftMPs)
	{
		bool bPathFound = false;
		bool bError = false;
		if (m_LeadCounter == null)
		{
			Debug.LogError("m_LeadCounter Null " + world.sPhase);
			bError = true;
		}
		if (h == null)
		{
			Debug.LogError("h Null " + world.sPhase);
			bError = true;
		}
		if (!bError && aActiveCounter.Count == 0)
		{
			Debug.LogError("aActiveCounter.Count==0" + world.sPhase + " " + m_LeadCounter.sName);
			bError = true;
		}
		if (!bError)
		{
			bPathFound = m_LeadCounter.getPath(h, nDirection, ref usedMPs, ref leftMPs);
			if (bPathFound)
			{
				foreach (Counter item in aActiveCounter)
				{
					if (item != m_LeadCounter)
					{
						item.getPath(h, nDirection, ref usedMPs, ref leftMPs);
					}
				}
			}
		}
		else
		{
			foreach (Counter item2 in aActiveCounter)
			{
				Debug.LogError(item2.sName);
			}
		}
		return bPathFound;
	}

	/// <summary>
	/// When infantry push a gun, the lead's path is copied into the gun and the line is drawn from
	/// the gun. A missing gun only logs and returns. Otherwise the lead draws the line and copies
	/// its path into every other counter, so they all follow it.
	/// </summary>
	public void makePathFollowLine(Types.VehicleDirection nDirection)
	{
		if (m_bIsGunPushingInfantry)
		{
			Counter counter = null;
			foreach (Counter item in aActiveCounter)
			{
				if (item.bIsManningGun)
				{
					counter = item.theGunManned;
				}
			}
			if (counter == null)
			{
				Debug.Log("theGun==null in makePathFollowLine");
				return;
			}
			m_LeadCounter.CopyPathInTo(counter);
			counter.makePathFollowLine(nDirection);
			return;
		}
		m_LeadCounter.makePathFollowLine(nDirection);
		foreach (Counter item2 in aActiveCounter)
		{
			if (item2 != m_LeadCounter)
			{
				m_LeadCounter.CopyPathInTo(item2);
			}
		}
	}

	public bool bHasActives {
		get {
			return aActiveCounter.Count > 0;
		}
	}

	/// <summary>
	/// Hex distance from the first active counter to h, or 0 when the group is empty or owned by
	/// the CPU.
	/// </summary>
	public int nRangeToActivePlayerCounter(Hex h)
	{
		int result = 0;
		if (aActiveCounter.Count > 0)
		{
			Counter counter = aActiveCounter[0];
			if (counter.owningPlayer.bHuman)
			{
				result = Functions.hexDistance(counter.actualCounterHex, h);
			}
		}
		return result;
	}

	public int nActives {
		get {
			return aActiveCounter.Count;
		}
	}

	public bool bHasPassenger(Counter c)
	{
		return aActivePassengerCounter.Contains(c);
	}

	public bool bHas(Counter c)
	{
		return aActiveCounter.Contains(c);
	}

	public bool bIsLeadCounter(Counter c)
	{
		return c == m_LeadCounter;
	}

	/// <summary>
	/// Moves infantry together with the gun they man. PushGunCheckEnd decides where the push really
	/// ends and whether full MPs are used or a move is started. The counters then get their bIsTi
	/// state, and a push that spent its full MPs leaves the group deactivated.
	/// </summary>
	public void PushGun(Hex moveTargetHex, Types.VehicleDirection _nDirection, Types.ActionType _MoveActionType)
	{
		GameUI.FireResultDescription.Clear();
		m_PushedGunDirection = _nDirection;
		Counter counter = null;
		int usedMPs = 0;
		int leftMPs = 0;
		if (_nDirection == Types.VehicleDirection.undefined)
		{
			return;
		}
		string sPushGunDescription = "";
		// A copy is kept because MoveTo and DeActivateAll can change aActiveCounter while these
		// counters still need updating.
		List<Counter> list = new List<Counter>(aActiveCounter);
		foreach (Counter item in aActiveCounter)
		{
			if (item.bIsManningGun)
			{
				counter = item.theGunManned;
				break;
			}
		}
		RingNode DirNode = null;
		bool bUseFullMPS = false;
		bool bStartMove = false;
		moveTargetHex = m_LeadCounter.PushGunCheckEnd(_MoveActionType, list, counter, ref DirNode, ref bUseFullMPS, ref bStartMove, ref sPushGunDescription, false);
		Hex hex = null;
		// A real move resets labor status and bIsTi before the move. When the push stays in place,
		// each squad shows a working flyer instead.
		if (moveTargetHex != actualCounterHex)
		{
			getPath(moveTargetHex, _nDirection, ref usedMPs, ref leftMPs);
			hex = MoveTo(moveTargetHex, _nDirection, _MoveActionType, Types.VehicleDirection.undefined);
			foreach (Counter item2 in list)
			{
				item2.nLaborStatus = 0;
				item2.bIsTi = false;
			}
		}
		else
		{
			foreach (Counter item3 in list)
			{
				if (item3.bIsMMC)
				{
					int nDiceC_TH = 0;
					ResultFlyer resultFlyer = world.CreateResultFlyer(item3.actualCounterHex, ref nDiceC_TH);
					resultFlyer.FlyToTarget(Types.OtherEventType.Working, item3, item3.FlagPosition, nDiceC_TH);
				}
			}
		}
		// If MoveTo stopped somewhere other than the checked end, for example because of first
		// fire, the full-MP and start-move results no longer apply.
		if (moveTargetHex != hex && hex != null)
		{
			bUseFullMPS = false;
			bStartMove = false;
		}
		foreach (Counter item4 in list)
		{
			item4.Set_Ti(bUseFullMPS, bStartMove);
		}
		if (!bUseFullMPS)
		{
			return;
		}
		// With full MPs spent, each surviving counter in bIsTi is stopped. A push that did not
		// start a move marks labor status -1.
		foreach (Counter item5 in list)
		{
			if (!item5.bIsKIAed)
			{
				if (item5.bIsTi)
				{
					item5.SetTiStopped();
				}
				if (!bStartMove)
				{
					item5.nLaborStatus = -1;
				}
			}
		}
		DeActivateAll();
	}

	/// <summary>
	/// Turns the gun to zero, starts its quick setup, hides sandbags, and moves it along the lead's
	/// path with the facing saved by PushGun. It assumes an active counter mans a gun.
	/// </summary>
	public void MoveThePushedGun(Hex moveTargetHex, Types.VehicleDirection _nDirection)
	{
		Counter gun = null;
		foreach (Counter item in aActiveCounter)
		{
			if (item.bIsManningGun)
			{
				gun = item.theGunManned;
				break;
			}
		}
		gun.RotateTurretToZero();
		gun.pTank.QuickSetupStartMove();
		gun.pTank.HideSandBags();
		m_LeadCounter.CopyPathInTo(gun);
		gun.MoveTo(moveTargetHex, m_PushedGunDirection, Types.ActionType.MoveVehicle, 0, gun, Types.VehicleDirection.undefined);
	}

	public bool bFirstFireOn {
		get {
			return m_bFirstFireOn;
		}
		set {
			m_bFirstFireOn = value;
		}
	}

	/// <summary>
	/// Moves the whole group to moveTargetHex and returns the hex actually reached, which may be
	/// nearer because of grounding or first fire. It returns null when nothing moves. Along the way
	/// it runs the advance-phase anti-armor check, detects first fire, moves a pushed gun, and
	/// updates movement points, leader bonuses, reinforcements and follow-up activation.
	/// </summary>
	public Hex MoveTo(Hex moveTargetHex, Types.VehicleDirection _nDirection, Types.ActionType _MoveActionType, Types.VehicleDirection turretDirection)
	{
		m_bBusy = true;
		if (moveTargetHex == null || actualCounterHex == null)
		{
			Debug.LogError("actualCounterHex  null in moveTo");
			m_bBusy = false;
			return null;
		}
		if (m_nMovingSquads > 3 || m_nMovingSMCs > 2)
		{
			Debug.LogError(actualCounterHex.sName + " Squads " + m_nMovingSquads.ToString() + " Leader " + m_nMovingSMCs.ToString());
		}
		if (aActiveCounter.Count == 0)
		{
			Debug.LogError("No Counter in moveTo");
			m_bBusy = false;
			return null;
		}
		// Infantry ordered into their own hex do nothing, and null is returned.
		if (LeadCounter.bIsInfantry && moveTargetHex == actualCounterHex)
		{
			m_bBusy = false;
			return null;
		}
		if (LeadCounter.bCPU)
		{
			if (moveTargetHex != actualCounterHex)
			{
				world.AICam.SetMoveToFront(LeadCounter);
			}
			else
			{
				world.AICam.RemoveFrontFlag(LeadCounter);
			}
		}
		// A vehicle ordered to its own hex and current facing has nothing to do, so null is
		// returned. A change of facing alone is still a move.
		if (_MoveActionType == Types.ActionType.MoveVehicle || _MoveActionType == Types.ActionType.MoveVehicleAndStop || _MoveActionType == Types.ActionType.MoveVehicleAndStop_OpenHatch || _MoveActionType == Types.ActionType.MoveVehicle_OpenHatch || _MoveActionType == Types.ActionType.MoveStopUnload || _MoveActionType == Types.ActionType.MoveStopUnload_OpenHatch || _MoveActionType == Types.ActionType.MoveVehicle_withRiders || _MoveActionType == Types.ActionType.MoveVehicle_OpenHatch_withRiders || _MoveActionType == Types.ActionType.MoveVehicleAndStop_withRiders || _MoveActionType == Types.ActionType.MoveVehicleAndStop_OpenHatch_withRiders || _MoveActionType == Types.ActionType.MoveStopUnload_withRiders || _MoveActionType == Types.ActionType.MoveStopUnload_OpenHatch_withRiders)
		{
			if (m_LeadCounter.actualCounterHex == moveTargetHex && m_LeadCounter.VCA_Direction == _nDirection)
			{
				m_bBusy = false;
				return null;
			}
		}
		bool bGrounded = false;
		RingNode DirNode = null;
		// A landing craft that would ground is redirected to the grounding hex and facing. Its
		// path is recomputed and the action type becomes whatever SetToGrounded returns. A
		// grounded move skips the first-fire cut-off below.
		if (bIsVehicle && m_LeadCounter.bIsLC)
		{
			Hex hex2 = null;
			if (m_LeadCounter.CheckForLC_Grounded(ref DirNode, moveTargetHex, ref hex2))
			{
				moveTargetHex = hex2;
				_nDirection = DirNode.vehicleDirection;
				int usedMPs = 0;
				int leftMPs = 0;
				bGrounded = true;
				DestroyPathline();
				VehiclePathPossible(hex2, DirNode.vehicleDirection, ref DirNode);
				m_LeadCounter.getPath(hex2, DirNode.vehicleDirection, ref usedMPs, ref leftMPs);
				_MoveActionType = m_LeadCounter.SetToGrounded();
			}
		}
		HideTargetsOfActive();
		// The start hex is kept for the camera check, leader bonus recalculation, advance cleanup
		// and reinforcements after the counters have left it.
		Hex hex3 = m_LeadCounter.actualCounterHex;
		foreach (Counter item in aActiveCounter)
		{
			if (item.owningPlayer.bCPU)
			{
				item.Hunter.PrepareSecondMove(moveTargetHex);
			}
			item.bIsFirstFireAt = false;
			// Except when pushing a gun, a change of hex resets labor status and every gun crew
			// leaves its gun, since the gun does not come along.
			switch (_MoveActionType)
			{
			case Types.ActionType.PushGun:
			case Types.ActionType.PushGunRunning:
				break;
			default:
				if (m_LeadCounter.actualCounterHex != moveTargetHex)
				{
					item.nLaborStatus = 0;
				}
				if (item.bIsManningGun)
				{
					item.Crew_UnManGun();
				}
				break;
			}
		}
		world.ActiveHex.Hide("MoveTo");
		world.ActiveTargetHex.Hide("MoveTo");
		world.ActiveCPUTargetHex.Hide("MoveTo");
		bFirstFireOn = false;
		// Advancing into a hex with an enemy armored fighting vehicle makes each counter take the
		// anti-armor check. Those that fail are dropped from the group.
		if (MapStrategic.Phase == Types.Phase.AdvancePhase && moveTargetHex.bHasEnemyVehicle(m_fraction) && moveTargetHex.TheVehicleInHex.pTank.bIsAFV)
		{
			bool bHasSquad = false;
			bool bSquadPassed = false;
			List<Counter> aFailed = new List<Counter>();
			List<Counter> aPassed = new List<Counter>();
			foreach (Counter item2 in aActiveCounter)
			{
				if (item2.bIsMMC)
				{
					bHasSquad = true;
				}
				if (!theTable.bStandsPAATC(item2))
				{
					aFailed.Add(item2);
				}
				else
				{
					aPassed.Add(item2);
					if (item2.bIsMMC)
					{
						bSquadPassed = true;
					}
				}
			}
			// If squads were present but none passed, leaders that passed are made to fail as
			// well. Example: a squad fails and its leader passes, so both are dropped, the group
			// is empty and null is returned.
			if (bHasSquad && aPassed.Count > 0 && !bSquadPassed)
			{
				foreach (Counter item3 in aPassed)
				{
					if (item3.bIsLeader)
					{
						theTable.LeaderFailsPAATC(item3);
						aFailed.Add(item3);
					}
				}
			}
			// The busy flag is cleared around DeActivate because DeActivate sets and clears it
			// itself and logs an error if it is already set.
			m_bBusy = false;
			foreach (Counter item4 in aFailed)
			{
				DeActivate(item4);
			}
			m_bBusy = true;
			if (!bHasActives)
			{
				m_bBusy = false;
				return null;
			}
			getLeadCounter();
		}
		// In preparatory movement, the move is checked for enemy first fire. A hit shortens the
		// move to that hex, marks every counter as first-fire target and sets bFirstFireOn so
		// FirstFireAt resolves the shot.
		if (MapStrategic.Phase == Types.Phase.PrepMovementPhase)
		{
			aFFG.Clear();
			Types.VehicleDirection undefined2 = Types.VehicleDirection.undefined;
			if (bIsVehicle)
			{
				m_LeadCounter.SetToHasMovedToNewHex();
			}
			Hex hex4 = m_LeadCounter.CheckForFirstFire(ref aFFG, _MoveActionType, aActiveCounter, ref DirNode);
			if (hex4 != null && aFFG.Count > 0 && !bGrounded)
			{
				int usedMPs2 = 0;
				int leftMPs2 = 0;
				if (bIsVehicle)
				{
					undefined2 = DirNode.vehicleDirection;
					VehiclePathPossible(hex4, DirNode.vehicleDirection, ref DirNode);
				}
				if (getPath(hex4, undefined2, ref usedMPs2, ref leftMPs2))
				{
					// A vehicle stopped short, or facing differently than ordered, has not reached
					// its planned stop. Stop and unload actions are therefore turned into the
					// matching plain move actions.
					if (bIsVehicle && (hex4 != moveTargetHex || _nDirection != undefined2))
					{
						if (_MoveActionType == Types.ActionType.MoveVehicleAndStop || _MoveActionType == Types.ActionType.MoveStopUnload)
						{
							_MoveActionType = Types.ActionType.MoveVehicle;
						}
						else if (_MoveActionType == Types.ActionType.MoveVehicleAndStop_OpenHatch || _MoveActionType == Types.ActionType.MoveStopUnload_OpenHatch)
						{
							_MoveActionType = Types.ActionType.MoveVehicle_OpenHatch;
						}
						else if (_MoveActionType == Types.ActionType.MoveVehicleAndStop_withRiders || _MoveActionType == Types.ActionType.MoveStopUnload_withRiders)
						{
							_MoveActionType = Types.ActionType.MoveVehicle_withRiders;
						}
						else if (_MoveActionType == Types.ActionType.MoveVehicleAndStop_OpenHatch_withRiders || _MoveActionType == Types.ActionType.MoveStopUnload_OpenHatch_withRiders)
						{
							_MoveActionType = Types.ActionType.MoveVehicle_OpenHatch_withRiders;
						}
					}
				}
				else
				{
					Debug.Log("FirstFire No Path");
				}
				moveTargetHex = hex4;
				if (_MoveActionType != Types.ActionType.PushGun || _MoveActionType == Types.ActionType.PushGunRunning)
				{
					_nDirection = undefined2;
				}
				foreach (Counter item5 in aActiveCounter)
				{
					item5.bIsFirstFireAt = true;
				}
				bFirstFireOn = true;
			}
		}
		// The gun goes ahead on its own path, and the infantry then move with the plain walk or
		// run action.
		if (_MoveActionType == Types.ActionType.PushGun || _MoveActionType == Types.ActionType.PushGunRunning)
		{
			MoveThePushedGun(moveTargetHex, _nDirection);
			switch (_MoveActionType)
			{
			case Types.ActionType.PushGun:
				_MoveActionType = Types.ActionType.MoveInfantry;
				break;
			case Types.ActionType.PushGunRunning:
				_MoveActionType = Types.ActionType.RunInfantry;
				break;
			}
		}
		// Non-lead counters move first, each with a rising index, and the lead moves last. Guns
		// are skipped. Example: squads A and B (lead) with leader C gives A index 0, C index 1 and
		// B index 2.
		int nCounter = 0;
		int nMoving = 0;
		foreach (Counter item6 in aActiveCounter)
		{
			if (!item6.bIsGun && item6 != LeadCounter)
			{
				nMoving += item6.MoveTo(moveTargetHex, _nDirection, _MoveActionType, nCounter, m_LeadCounter, turretDirection);
				nCounter++;
			}
		}
		foreach (Counter item7 in aActiveCounter)
		{
			if (!item7.bIsGun && item7 == LeadCounter)
			{
				nMoving += item7.MoveTo(moveTargetHex, _nDirection, _MoveActionType, nCounter, m_LeadCounter, turretDirection);
				nCounter++;
			}
		}
		// The CPU camera follows the lead only when it left its hex.
		if (!m_gamePlayer.bHuman && moveTargetHex != hex3)
		{
			world.CameraManager.SetCamera(m_LeadCounter, Types.CameraCounterType.Move, null);
		}
		// An advance ends the group's action: every counter is set as fired and stopped, and the
		// old hex's advance marker is hidden when no one left there can advance.
		if (MapStrategic.Phase == Types.Phase.AdvancePhase)
		{
			foreach (Counter item8 in aActiveCounter)
			{
				item8.SetToHasFiredThisTurn_AndStopMovment();
			}
			CheckAdvancePhase(hex3);
		}
		m_LeadCounter.nMovingVehiclesOrSoldiers = nMoving;
		// During first fire, movement points are not redistributed, because FirstFireAt and
		// ReActivate rebuild the group afterwards.
		if (m_gamePlayer.bHuman && !bFirstFireOn)
		{
			foreach (Counter item9 in aActiveCounter)
			{
				item9.SpreadMovementPoints(m_nMovingSquads, m_nMovingSMCs, "Move To");
			}
		}
		// Counters left behind recompute their leader bonus, since the group has gone.
		foreach (Counter item10 in hex3.aGetCounter(m_fraction))
		{
			item10.getLeaderMovementBonusPPmalus();
		}
		// Moving off a reinforcement entry hex lets its arrow bring in the next reinforcements.
		if (MapStrategic.Phase == Types.Phase.AdvancePhase || MapStrategic.Phase == Types.Phase.PrepMovementPhase)
		{
			if (hex3.bHasReinForcementArrow)
			{
				hex3.ReinForcementArrow.ReinForce(world);
			}
		}
		m_bBusy = false;
		// For a human infantry move, counters already in the target hex are activated too. In the
		// advance phase, those that cannot advance are dropped and the lead is recomputed each
		// time. In other phases, only fresh counters that have not fired are added, and not during
		// first fire.
		if (m_LeadCounter.bIsInfantry && m_gamePlayer.bHuman)
		{
			foreach (Counter item11 in moveTargetHex.aGetCounter(world.ActiveFraction))
			{
				if (MapStrategic.Phase == Types.Phase.AdvancePhase)
				{
					if (!item11.bIsActiv && !item11.bIsVehicle && !item11.bIsBroken_OR_Desperate_OR_StunShock && !item11.bIsPinned && !item11.bIsInMelee && item11.bCanAdvance)
					{
						Activate(item11);
					}
					else if (item11.bIsActiv)
					{
						DeActivate(item11);
					}
					if (bHasActives)
					{
						getLeadCounter();
					}
				}
				else if (!bFirstFireOn && !item11.bIsActiv && !item11.bIsVehicle && !item11.bIsBroken_OR_Desperate_OR_StunShock && !item11.bIsPinned && !item11.bIsInMelee && !item11.bFiredThisTurn)
				{
					Activate(item11);
				}
			}
		}
		// The unit panel shows the new group, or is cleared during rout, first fire, for the CPU,
		// or when nothing is active.
		if (m_gamePlayer.bHuman && MapStrategic.Phase != Types.Phase.RoutPhase && !bFirstFireOn && bHasActives)
		{
			GameUI.PanelUnits.SetHex(m_LeadCounter.actualCounterHex, m_LeadCounter);
		}
		else
		{
			GameUI.PanelUnits.SetHex(null, null);
		}
		return moveTargetHex;
	}

	public void InHexAction(Hex FirstFireTarget)
	{
	}

	public void SetInterdictionOff()
	{
		bInterdictionFireOn = false;
	}

	/// <summary>
	/// Shows a rout-result flyer over Target. A missing prefab or flyer only logs an error.
	/// </summary>
	public void ShowEndOfRout(Hex Target, Types.RoutType routType)
	{
		if (world.ResultFlyerPrefab != null)
		{
			int nDiceC_TH = 0;
			ResultFlyer resultFlyer = world.CreateResultFlyer(Target, ref nDiceC_TH);
			if (resultFlyer != null)
			{
				resultFlyer.FlyToTarget(routType, Target.center, nDiceC_TH, 0f);
			}
			else
			{
				Debug.LogError("fhr null");
			}
		}
		else
		{
			Debug.LogError("ResultFlyerPrefab null");
		}
	}

	/// <summary>
	/// Applies the interdiction result to the lead and removes it if it was killed. Then every
	/// enemy counter in the firing hex plays its fire: infantry fire normally, and vehicles fire
	/// each machine gun their fire combination allows. The vehicle weapons are then reset to not
	/// fired, so this display does not use up their fire.
	/// </summary>
	public void FireInterdiction(Hex hTarget, Types.IFTResult ir, Types.HeadOfBattleResult hr, bool bLastHex)
	{
		CreateDisplayContainer();
		m_LeadCounter.TakeInfantryDamage(ir, hr, Types.IFT_Source.Interdiction, false);
		DisplayContainer_AnimateDamage();
		if (m_LeadCounter.bIsKIAed)
		{
			m_LeadCounter.KillCounter();
		}
		bool bIsFirstFire = false;
		bool bSmoke = false;
		Hex interdictionFirerHex = hTarget.getInterdictionFirerHex(m_fraction);
		if (hTarget != null && interdictionFirerHex != null)
		{
			int range = Functions.hexDistance(hTarget, interdictionFirerHex);
			foreach (Counter item in interdictionFirerHex.aEnemyCounter(m_fraction))
			{
				if (item.bIsInfantry)
				{
					item.InfantryFireAt(hTarget, 0, 0, range, Types.ActionType.FireInfantryNormalRange, null, bIsFirstFire, ref bSmoke, null);
				}
				else if (item.bIsVehicle)
				{
					bool hasHMG = false;
					Types.FireVehicle_Combination fireVehicle_Combination = item.Vehicle_GetFireCombination(hTarget, range, Types.TargetType.InfantryAndTank, ref hasHMG, bIsFirstFire);
					if (Functions.HasFireVehicle_Combination(fireVehicle_Combination, Types.FireVehicle_Combination.IFE))
					{
						item.VehicleFireAt(hTarget, range, Types.ActionType.Fire_IFE, 0, 0, bIsFirstFire, null);
					}
					if (Functions.HasFireVehicle_Combination(fireVehicle_Combination, Types.FireVehicle_Combination.BMG))
					{
						item.VehicleFireAt(hTarget, range, Types.ActionType.Fire_BMG, 0, 0, bIsFirstFire, null);
					}
					if (Functions.HasFireVehicle_Combination(fireVehicle_Combination, Types.FireVehicle_Combination.TMG))
					{
						item.VehicleFireAt(hTarget, range, Types.ActionType.Fire_TMG, 0, 0, bIsFirstFire, null);
					}
					if (Functions.HasFireVehicle_Combination(fireVehicle_Combination, Types.FireVehicle_Combination.AAMG))
					{
						item.VehicleFireAt(hTarget, range, Types.ActionType.Fire_AAMG, 0, 0, bIsFirstFire, null);
					}
					if (Functions.HasFireVehicle_Combination(fireVehicle_Combination, Types.FireVehicle_Combination.RMG))
					{
						item.VehicleFireAt(hTarget, range, Types.ActionType.Fire_RMG, 0, 0, bIsFirstFire, null);
					}
					item.pTank.setWeaponsTo_Not_Fired();
				}
			}
		}
	}

	/// <summary>
	/// Moves the active group in a rout. It returns at once while another action is busy. Null or
	/// empty input is only logged.
	/// </summary>
	public void routTo(Hex moveTargetHex, Types.ActionType MoveActionType)
	{
		if (m_bBusy)
		{
			Debug.Log("busy in rout");
			return;
		}
		m_bBusy = true;
		Types.VehicleDirection undefined = Types.VehicleDirection.undefined;
		if (moveTargetHex == null || actualCounterHex == null)
		{
			Debug.LogError("actualCounterHex  null in routTo");
		}
		if (m_nMovingSquads > 3 || m_nMovingSMCs > 2)
		{
			Debug.LogError(actualCounterHex.sName + " Squads " + m_nMovingSquads.ToString() + " Leader " + m_nMovingSMCs.ToString());
		}
		if (aActiveCounter.Count == 0)
		{
			Debug.LogError("No Counter in moveTo");
		}
		// Routing crews leave their guns. CPU crews first let their Hunter remember the gun.
		foreach (Counter item in aActiveCounter)
		{
			if (item.bIsManningGun)
			{
				if (item.owningPlayer.bCPU)
				{
					item.Hunter.RememberMyGun();
				}
				item.Crew_UnManGun();
			}
		}
		getLeadCounter();
		world.CameraManager.SetCamera(m_LeadCounter, Types.CameraCounterType.Move, null);
		// Routing infantry may be stopped by interdiction. The move is then cut to the
		// interdiction hex and the path line redrawn, and bInterdictionFireOn tells the caller to
		// resolve it.
		if (m_LeadCounter.bIsInfantry && MoveActionType != Types.ActionType.AssaultMoveInfantry)
		{
			Hex hex = m_LeadCounter.CheckForInterdiction(moveTargetHex);
			if (hex != null)
			{
				bInterdictionFireOn = true;
				int usedMPs = 0;
				int leftMPs = 0;
				if (getPath(hex, undefined, ref usedMPs, ref leftMPs))
				{
					makePathFollowLine(undefined);
				}
				moveTargetHex = hex;
			}
		}
		// Overstacking in the rout hex is only reported and does not stop the move.
		if (moveTargetHex.bOverstacked(m_fraction, m_nMovingSMCs, m_nMovingSquads))
		{
			Debug.LogWarning("Rout to " + m_LeadCounter.routDirectionType.ToString() + " Overstack in " + moveTargetHex.sName);
		}
		int nCounter = 0;
		// Unlike MoveTo, every counter moves in list order, the lead included and not held back.
		foreach (Counter item2 in aActiveCounter)
		{
			item2.MoveTo(moveTargetHex, Types.VehicleDirection.undefined, MoveActionType, nCounter, m_LeadCounter, Types.VehicleDirection.undefined);
			nCounter++;
		}
		m_bBusy = false;
	}

	/// <summary>
	/// Hides the advance marker of the hex the group left when no friendly counter there can
	/// advance, and clears path and range lines.
	/// </summary>
	private void CheckAdvancePhase(Hex h)
	{
		bool bCanAdvance = false;
		foreach (Counter item in h.aGetCounter(m_fraction))
		{
			if (item.bCanAdvance)
			{
				bCanAdvance = true;
			}
		}
		if (!bCanAdvance && h.AdvancePossibleHex != null)
		{
			h.AdvancePossibleHex.Hide();
		}
		DestroyPathline();
		DestroyRangeLines();
	}

	/// <summary>
	/// Redraws fog for the human player's side from what that side has seen: seen hexes are cleared
	/// and unseen ones fogged. It does nothing during the rout phase or when the human side is
	/// neither Axis nor Allied.
	/// </summary>
	public void HideAllFog()
	{
		if (MapStrategic.Phase == Types.Phase.RoutPhase)
		{
			return;
		}
		Types.Fraction humanPlayerFraction = world.getHumanPlayerFraction();
		List<Hex> allHex = world.HexFieldStra.getAllHex(true);
		if (humanPlayerFraction == Types.Fraction.Axis)
		{
			foreach (Hex item in allHex)
			{
				if (item.bAxisSeen)
				{
					item.HideFog();
				}
				else
				{
					item.ShowFog();
				}
			}
			return;
		}
		if (humanPlayerFraction == Types.Fraction.Allied)
		{
			foreach (Hex item2 in allHex)
			{
				if (item2.bAlliedSeen)
				{
					item2.HideFog();
				}
				else
				{
					item2.ShowFog();
				}
			}
			return;
		}
	}

	/// <summary>
	/// Clears the busy, firing and first-fire flags and zeroes any vehicle turret.
	/// </summary>
	public void Panik()
	{
		m_bBusy = false;
		m_bFiring = false;
		m_bFirstFireOn = false;
		RotateTurretToZero_HunterStartsMoveAction();
	}

	/// <summary>
	/// Debug helper: the next three private calls each force a 5 and a 6. Each FireAt uses two
	/// calls, so the first shot gets 5 and 6 on both pairs, the second shot on its C/D pair only,
	/// and later shots roll normally.
	/// </summary>
	public void SetExtraHighDice()
	{
		nExtraDice = 0;
		nExtraHighDice = 3;
		Debug.Log("Extra High Dice ");
	}

	private void SetExtraHighDice(ref int nDiceA, ref int nDiceB)
	{
		if (nExtraHighDice > 0)
		{
			nDiceA = 5;
			nDiceB = 6;
			nExtraHighDice--;
		}
	}

	/// <summary>
	/// Debug helper, same as SetExtraHighDice but forcing a 1 and a 2. Setting one mode clears the
	/// other's count.
	/// </summary>
	public void SetExtraDice()
	{
		nExtraHighDice = 0;
		nExtraDice = 3;
		Debug.Log("Extra Dice " + nExtraDice.ToString());
	}

	private void SetExtraDice(ref int nDiceA, ref int nDiceB)
	{
		if (nExtraDice > 0)
		{
			nDiceA = 1;
			nDiceB = 2;
			nExtraDice--;
		}
	}

	/// <summary>
	/// Resolves fire by the active group at hex h, then rebuilds the group and shows the
	/// calculation text. With a vehicle in the group, the vehicle fires. Otherwise the infantry
	/// branch runs if the lead is infantry.
	/// </summary>
	public void FireAt(Hex h, Types.ActionType FireActionType)
	{
		theTable.sDebug = "";
		string sFireResultDesc = "";
		string sResultDescription = "";
		if (h == null || actualCounterHex == null)
		{
			Debug.Log("Fire At Null" + FireActionType.ToString() + " " + sDebugLeadCounter);
			return;
		}
		m_bFiring = true;
		Types.ActionType MoveActionTypeCPU = Types.ActionType.undefinded;
		bool bFireFlag1 = false;
		bool bToHitFlag = false;
		bool bFireFlag2 = false;
		int nWeaponMalFunction = 0;
		int nDRM = 0;
		int nDiceC_TH = 0;
		int AreaLength = 0;
		// Both extra-dice helpers run for each pair, but at most one of the two counts is
		// non-zero.
		int nDiceA = myFunctions.Functions.Dice6();
		int nDiceB = myFunctions.Functions.Dice6();
		int nDiceC = myFunctions.Functions.Dice6();
		int nDiceD = myFunctions.Functions.Dice6();
		SetExtraDice(ref nDiceC, ref nDiceD);
		SetExtraHighDice(ref nDiceC, ref nDiceD);
		SetExtraDice(ref nDiceA, ref nDiceB);
		SetExtraHighDice(ref nDiceA, ref nDiceB);
		int range = Functions.hexDistance(actualCounterHex, h);
		int TK = 0;
		float Calc_FirePower = 0f;
		float DRM = 0f;
		float TH_DRM = 0f;
		bool IsMalfunctionGun = false;
		bool IsKillTheCrew = false;
		Counter counter = null;
		List<pSmallWeapon> aMG = new List<pSmallWeapon>();
		pSmallWeapon pSWUsed = null;
		pSmallWeapon pSmallWeaponUsed = null;
		Counter adjusterBraveHeroFirer = null;
		bool bBattleHardenedHero = false;
		Types.VehicleStatusResult vehicleStatusResult = Types.VehicleStatusResult.Miss;
		CreateDisplayContainer();
		// The vehicle fires by action type. Main-gun AP, HEAT and HE against vehicles use the hit
		// table and damage the target vehicle. HE, area and mortar fire against infantry apply an
		// IFT result. Smoke damages the hex. Machine guns, flamethrower and IFE build firepower
		// from the group.
		if (m_TheVehicle != null)
		{
			Hex hex = m_TheVehicle.actualCounterHex;
			world.CameraManager.SetCamera(m_TheVehicle, Types.CameraCounterType.Fire, h);
			switch (FireActionType)
			{
			case Types.ActionType.Fire_AP:
			case Types.ActionType.Fire_HEAT:
				theTable.Desc_MainGun_VehicleAPHEToHit(h, null, Types.VehicleDirection.undefined, range, m_TheVehicle, m_TheVehicle.actualCounterHex, FireActionType, ref nDiceC_TH, ref sResultDescription, true, ref adjusterBraveHeroFirer, false);
				SetFireDescription(sResultDescription, hex, h, m_TheVehicle);
				vehicleStatusResult = theTable.Calc_AP_HE_Hit(m_TheVehicle, m_TheVehicle.actualCounterHex, ref pSWUsed, h, range, FireActionType, nDiceA, nDiceB, nDiceC, nDiceD, ref IsMalfunctionGun, ref IsKillTheCrew, Types.ActionType.undefinded, ref TK);
				h.TheVehicleInHex.TakeVehicleDamage(FireActionType, vehicleStatusResult, IsMalfunctionGun, IsKillTheCrew, Types.VehicleSource.AP);
				m_TheVehicle.VehicleFireAt(h, range, FireActionType, nDiceC, nDiceD, false, aMG);
				m_TheVehicle.AquireTarget(FireActionType, h);
				break;
			case Types.ActionType.Fire_HE_Vehicle:
				theTable.Desc_MainGun_VehicleAPHEToHit(h, null, Types.VehicleDirection.undefined, range, m_TheVehicle, m_TheVehicle.actualCounterHex, FireActionType, ref nDiceC_TH, ref sResultDescription, true, ref adjusterBraveHeroFirer, false);
				SetFireDescription(sResultDescription, hex, h, m_TheVehicle);
				vehicleStatusResult = theTable.Calc_AP_HE_Hit(m_TheVehicle, m_TheVehicle.actualCounterHex, ref pSWUsed, h, range, FireActionType, nDiceA, nDiceB, nDiceC, nDiceD, ref IsMalfunctionGun, ref IsKillTheCrew, Types.ActionType.undefinded, ref TK);
				h.TheVehicleInHex.TakeVehicleDamage(FireActionType, vehicleStatusResult, IsMalfunctionGun, IsKillTheCrew, Types.VehicleSource.HE_Vehicle);
				m_TheVehicle.VehicleFireAt(h, range, FireActionType, nDiceC, nDiceD, false, aMG);
				m_TheVehicle.AquireTarget(FireActionType, h);
				break;
			case Types.ActionType.Fire_HE_Infantry:
				theTable.Desc_MainGun_InfantryToHit(h, range, m_TheVehicle, FireActionType, MoveActionTypeCPU, ref bToHitFlag, ref bToHitFlag, ref nDiceC_TH, ref sResultDescription, true, false, ref adjusterBraveHeroFirer);
				SetFireDescription(sResultDescription, hex, h, m_TheVehicle);
				Calc_FirePower = theTable.Calc_MainGun_FirePower(h, range, m_TheVehicle, m_TheVehicle.actualCounterHex, ref pSmallWeaponUsed, FireActionType, Types.ActionType.undefinded, false, nDiceC, nDiceD, ref DRM, ref TH_DRM, ref IsKillTheCrew, ref nDRM, ref AreaLength);
				theTable.Calc_Apply_IFTResult(h, FireActionType, m_TheVehicle, pSmallWeaponUsed, m_fraction, nDiceA, nDiceB, sFireResultDesc, Calc_FirePower, DRM, TH_DRM, nWeaponMalFunction, nDRM, true, false, IsKillTheCrew, false);
				m_TheVehicle.AquireTarget(FireActionType, h);
				m_TheVehicle.VehicleFireAt(h, range, FireActionType, nDiceC, nDiceD, false, aMG);
				break;
			case Types.ActionType.Fire_Area:
			case Types.ActionType.Fire_MTR:
				theTable.Desc_MainGun_InfantryToHit(h, range, m_TheVehicle, FireActionType, MoveActionTypeCPU, ref bToHitFlag, ref bToHitFlag, ref nDiceC_TH, ref sResultDescription, true, false, ref adjusterBraveHeroFirer);
				SetFireDescription(sResultDescription, hex, h, m_TheVehicle);
				Calc_FirePower = theTable.Calc_MainGun_FirePower(h, range, m_TheVehicle, m_TheVehicle.actualCounterHex, ref pSmallWeaponUsed, FireActionType, Types.ActionType.undefinded, false, nDiceC, nDiceD, ref DRM, ref TH_DRM, ref IsKillTheCrew, ref nDRM, ref AreaLength);
				theTable.Calc_Apply_IFTResult(h, FireActionType, m_TheVehicle, pSmallWeaponUsed, m_fraction, nDiceA, nDiceB, sFireResultDesc, Calc_FirePower, DRM, TH_DRM, AreaLength, nDRM, true, false, IsKillTheCrew, false);
				m_TheVehicle.VehicleFireAt(h, range, FireActionType, nDiceC, nDiceD, false, aMG);
				m_TheVehicle.AquireTarget(FireActionType, h);
				break;
			case Types.ActionType.Fire_Smoke:
				theTable.Desc_MainGun_Smoke_ToHit(Types.ActionType.Fire_Smoke, h, range, m_TheVehicle, ref pSmallWeaponUsed, Types.ActionType.undefinded, ref bToHitFlag, ref nDiceC_TH, ref sResultDescription, true);
				SetFireDescription(sResultDescription, hex, h, m_TheVehicle);
				Calc_FirePower = theTable.Calc_MainGun_FirePower(h, range, m_TheVehicle, m_TheVehicle.actualCounterHex, ref pSmallWeaponUsed, FireActionType, Types.ActionType.undefinded, false, nDiceC, nDiceD, ref DRM, ref TH_DRM, ref IsKillTheCrew, ref nDRM, ref AreaLength);
				h.TakeSmokeDamage(world, Calc_FirePower != 1f);
				m_TheVehicle.VehicleFireAt(h, range, FireActionType, nDiceC, nDiceD, false, aMG);
				m_TheVehicle.AquireTarget(FireActionType, h);
				break;
			case Types.ActionType.Fire_MG:
			case Types.ActionType.Fire_BMG:
			case Types.ActionType.Fire_TMG:
			case Types.ActionType.Fire_AAMG:
			case Types.ActionType.Fire_RMG:
			case Types.ActionType.Fire_PRC:
			case Types.ActionType.Fire_FT_Infantry:
			case Types.ActionType.Fire_IFE:
				if (FireActionType == Types.ActionType.Fire_FT_Infantry)
				{
					pSmallWeapon pSmallWeapon = null;
					theTable.Calc_FirePower_FlameThrower(ref sFireResultDesc, h, range, m_TheVehicle, ref pSmallWeapon, MoveActionTypeCPU, FireActionType, ref Calc_FirePower, ref DRM, ref nWeaponMalFunction, ref bFireFlag1, ref bFireFlag2, false, ref sResultDescription, true);
				}
				else
				{
					theTable.Calc_FirePower_IFT(ref sFireResultDesc, h, range, aActiveCounter, MoveActionTypeCPU, FireActionType, ref Calc_FirePower, ref DRM, ref nWeaponMalFunction, ref nDRM, ref bFireFlag1, ref bFireFlag2, false, ref sResultDescription, true, aMG, ref adjusterBraveHeroFirer);
					if (FireActionType == Types.ActionType.Fire_PRC)
					{
						SetFiring_Leader_HeroToHasFired(adjusterBraveHeroFirer);
					}
				}
				// Machine-gun fire needs positive firepower to resolve. Otherwise the MGs are only
				// marked as fired.
				if (Calc_FirePower > 0f)
				{
					SetFireDescription(sResultDescription, hex, h, m_TheVehicle);
					theTable.Calc_Apply_IFTResult(h, FireActionType, m_TheVehicle, pSmallWeaponUsed, m_fraction, nDiceA, nDiceB, sFireResultDesc, Calc_FirePower, DRM, Calc_FirePower, nWeaponMalFunction, nDRM, bFireFlag1, bFireFlag2, false, false);
					m_TheVehicle.VehicleFireAt(h, range, FireActionType, nDiceA, nDiceB, false, aMG);
				}
				else
				{
					m_TheVehicle.pTank.setMGsTo_Has_Fired();
				}
				break;
			}
			// Whatever was fired, the vehicle and a gun's crew count as having fired. A CPU
			// vehicle may then fire again, and the fire marker is shown unless the firer is
			// hidden.
			m_TheVehicle.SetToHasFiredThisTurn_AndStopMovment();
			m_TheVehicle.SetStatus("ActiveCounter Vehicle FireAt");
			if (m_TheVehicle.bIsGun)
			{
				m_TheVehicle.theCrewMannedBy.SetToHasFiredThisTurn_AndStopMovment();
				m_TheVehicle.theCrewMannedBy.SetStatus("ActiveCounter Vehicle FireAt");
			}
			if (m_TheVehicle.owningPlayer.bCPU)
			{
				m_TheVehicle.Hunter.SetCanSecondFire_AfterFire();
			}
			if (!m_TheVehicle.bHIP)
			{
				world.ActiveFireHex.ShowTime(actualCounterHex);
			}
		}
		else if (m_LeadCounter.bIsInfantry)
		{
			Hex hex2 = m_LeadCounter.actualCounterHex;
			world.CameraManager.SetCamera(m_LeadCounter, Types.CameraCounterType.Fire, h);
			world.ActiveFireHex.ShowTime(actualCounterHex);
			switch (FireActionType)
			{
			case Types.ActionType.Fire_MTR:
				// With no mortar firer in range, nothing is fired and only a warning is logged.
				counter = Get_Best_MTR_InfantryFirer(aActiveCounter, Types.ActionType.Fire_MTR, range);
				if (counter != null)
				{
					theTable.Desc_MainGun_InfantryToHit(h, range, counter, FireActionType, MoveActionTypeCPU, ref bToHitFlag, ref bToHitFlag, ref nDiceC_TH, ref sResultDescription, true, false, ref adjusterBraveHeroFirer);
					SetFireDescription(sResultDescription, hex2, h, counter);
					Calc_FirePower = theTable.Calc_MainGun_FirePower(h, range, counter, counter.actualCounterHex, ref pSmallWeaponUsed, FireActionType, Types.ActionType.undefinded, false, nDiceC, nDiceD, ref DRM, ref TH_DRM, ref IsKillTheCrew, ref nDRM, ref AreaLength);
					theTable.Calc_Apply_IFTResult(h, FireActionType, counter, pSmallWeaponUsed, m_fraction, nDiceA, nDiceB, sFireResultDesc, Calc_FirePower, DRM, TH_DRM, AreaLength, nDRM, true, false, IsKillTheCrew, false);
					counter.InfantryFireAt(h, nDiceC, nDiceD, range, FireActionType, pSmallWeaponUsed, false, ref bBattleHardenedHero, null);
					SetFiring_Leader_HeroToHasFired(adjusterBraveHeroFirer);
					counter.AquireTarget(FireActionType, h);
					counter.Infantry_SetToHasFiredThisTurn(1, FireActionType, bBattleHardenedHero, pSmallWeaponUsed, null, false);
					counter.SetStatus("ActiveCounter Infantry MTR FireAt");
					if (counter != null && counter.owningPlayer.bCPU)
					{
						counter.Hunter.SetCanSecondFire_AfterFire();
					}
				}
				else
				{
					Debug.LogWarning("the_MTR_Firer == null " + range.ToString() + " " + h.sName);
				}
				break;
			case Types.ActionType.Fire_Smoke:
				counter = Get_Best_MTR_InfantryFirer(aActiveCounter, Types.ActionType.Fire_Smoke, range);
				// As in the mortar case, nothing is fired when no smoke firer qualifies.
				if (counter == null)
				{
					Debug.LogWarning("the_Smoke_Firer == null " + range.ToString() + " " + h.sName);
					break;
				}
				theTable.Desc_MainGun_Smoke_ToHit(Types.ActionType.Fire_Smoke, h, range, counter, ref pSmallWeaponUsed, Types.ActionType.undefinded, ref bToHitFlag, ref nDiceC_TH, ref sResultDescription, true);
				SetFireDescription(sResultDescription, hex2, h, counter);
				Calc_FirePower = theTable.Calc_MainGun_FirePower(h, range, counter, counter.actualCounterHex, ref pSmallWeaponUsed, FireActionType, Types.ActionType.undefinded, false, nDiceC, nDiceD, ref DRM, ref TH_DRM, ref IsKillTheCrew, ref nDRM, ref AreaLength);
				h.TakeSmokeDamage(world, Calc_FirePower != 1f);
				counter.InfantryFireAt(h, nDiceC, nDiceD, range, FireActionType, pSmallWeaponUsed, false, ref bBattleHardenedHero, null);
				SetFiring_Leader_HeroToHasFired(adjusterBraveHeroFirer);
				counter.AquireTarget(FireActionType, h);
				counter.Infantry_SetToHasFiredThisTurn(1, FireActionType, bBattleHardenedHero, pSmallWeaponUsed, null, false);
				counter.SetStatus("ActiveCounter Infantry MTR FireAt");
				if (counter != null && counter.owningPlayer.bCPU)
				{
					counter.Hunter.SetCanSecondFire_AfterFire();
				}
				break;
			case Types.ActionType.Fire_LATW:
			case Types.ActionType.Fire_LATW_OutDoor:
				// The description is built only once an LATW firer is known.
				if (m_the_LATWFirer != null)
				{
					theTable.Desc_MainGun_VehicleAPHEToHit(h, null, Types.VehicleDirection.undefined, range, m_the_LATWFirer, m_the_LATWFirer.actualCounterHex, FireActionType, ref nDiceC_TH, ref sResultDescription, true, ref adjusterBraveHeroFirer, false);
					SetFireDescription(sResultDescription, hex2, h, m_the_LATWFirer);
					vehicleStatusResult = theTable.Calc_AP_HE_Hit(m_the_LATWFirer, m_the_LATWFirer.actualCounterHex, ref pSWUsed, h, range, FireActionType, nDiceA, nDiceB, nDiceC, nDiceD, ref IsMalfunctionGun, ref IsKillTheCrew, Types.ActionType.undefinded, ref TK);
					h.TheVehicleInHex.TakeVehicleDamage(FireActionType, vehicleStatusResult, IsMalfunctionGun, IsKillTheCrew, Types.VehicleSource.LATW);
					SetFiring_Leader_HeroToHasFired(adjusterBraveHeroFirer);
					m_the_LATWFirer.InfantryFireAt(h, nDiceC, nDiceD, range, FireActionType, pSWUsed, false, ref bBattleHardenedHero, null);
					if (m_the_LATWFirer != null)
					{
						m_the_LATWFirer.Infantry_SetToHasFiredThisTurn(1, FireActionType, bBattleHardenedHero, pSWUsed, null, false);
						m_the_LATWFirer.SetStatus("ActiveCounter Infantry LATW FireAt");
						if (m_the_LATWFirer.owningPlayer.bCPU)
						{
							m_the_LATWFirer.Hunter.SetCanSecondFire_AfterFire();
						}
					}
				}
				else
				{
					Debug.Log("m_the_LATWFirer == null");
					if (m_LeadCounter != null && m_LeadCounter.owningPlayer.bCPU)
					{
						m_LeadCounter.Hunter.SetToDone();
					}
				}
				break;
			case Types.ActionType.Fire_FT_Infantry:
				theTable.Calc_FirePower_FlameThrower(ref sFireResultDesc, h, range, m_the_FT_Firer, ref pSmallWeaponUsed, MoveActionTypeCPU, FireActionType, ref Calc_FirePower, ref DRM, ref nWeaponMalFunction, ref bFireFlag1, ref bFireFlag2, false, ref sResultDescription, true);
				SetFireDescription(sResultDescription, hex2, h, m_the_FT_Firer);
				theTable.Calc_Apply_IFTResult(h, FireActionType, m_the_FT_Firer, pSmallWeaponUsed, m_fraction, nDiceA, nDiceB, sFireResultDesc, Calc_FirePower, DRM, Calc_FirePower, nWeaponMalFunction, nDRM, bFireFlag1, bFireFlag2, false, false);
				m_the_FT_Firer.InfantryFireAt(h, nDiceA, nDiceB, range, FireActionType, pSmallWeaponUsed, false, ref bBattleHardenedHero, null);
				m_the_FT_Firer.Infantry_SetToHasFiredThisTurn(1, FireActionType, bBattleHardenedHero, pSmallWeaponUsed, null, false);
				m_the_FT_Firer.SetStatus("ActiveCounter Infantry LATW FireAt");
				if (m_the_FT_Firer != null && m_the_FT_Firer.owningPlayer.bCPU)
				{
					m_the_FT_Firer.Hunter.SetCanSecondFire_AfterFire();
				}
				break;
			case Types.ActionType.Fire_DC:
				theTable.Calc_FirePower_DC(ref sFireResultDesc, h, range, m_the_DC_Firer, ref pSmallWeaponUsed, MoveActionTypeCPU, FireActionType, ref Calc_FirePower, ref DRM, ref nWeaponMalFunction, ref bFireFlag1, ref bFireFlag2, false, ref sResultDescription, true);
				// The charge is placed only with positive firepower and a weapon. The weapon is
				// then destroyed and silently dropped, because a thrown charge is used up.
				if (Calc_FirePower > 0f && pSmallWeaponUsed != null)
				{
					SetFireDescription(sResultDescription, hex2, h, m_the_DC_Firer);
					setBulletInfo_For_Hex(h, false, false, false, false, true);
					pSmallWeaponUsed.Thrown_DC = world.PlaceTheDC(h, m_the_DC_Firer, pSmallWeaponUsed, nWeaponMalFunction, sResultDescription);
					m_the_DC_Firer.InfantryFireAt(h, nDiceA, nDiceB, range, FireActionType, pSmallWeaponUsed, false, ref bBattleHardenedHero, null);
					pSmallWeaponUsed.SetDCDestroid();
					m_the_DC_Firer.pInfantry.DropOneSmallWeaponSilentDestroy(pSmallWeaponUsed);
					m_the_DC_Firer.SetStatus("ActiveCounter DC FireAt");
					if (m_the_DC_Firer != null && m_the_DC_Firer.owningPlayer.bCPU)
					{
						m_the_DC_Firer.Hunter.SetCanSecondFire_AfterFire();
					}
				}
				else
				{
					Debug.Log("Not Throw DC " + Calc_FirePower.ToString() + " " + m_the_DC_Firer.sName);
				}
				break;
			case Types.ActionType.Fire_Sniper:
			{
				// The best sniper fires alone. Firepower is computed over the whole group, and the
				// shot only goes ahead if it is positive and a sniper was found.
				Counter counter2 = Functions.GetBestSniper(FireActionType, aActiveCounter, range);
				theTable.Calc_FirePower_IFT(ref sFireResultDesc, h, range, aActiveCounter, MoveActionTypeCPU, FireActionType, ref Calc_FirePower, ref DRM, ref nWeaponMalFunction, ref nDRM, ref bFireFlag1, ref bFireFlag2, false, ref sResultDescription, true, aMG, ref adjusterBraveHeroFirer);
				if (!(Calc_FirePower > 0f) || !(counter2 != null))
				{
					break;
				}
				SetFireDescription(sResultDescription, hex2, h, counter2);
				theTable.Calc_Apply_IFTResult(h, FireActionType, counter2, null, m_fraction, nDiceA, nDiceB, sFireResultDesc, Calc_FirePower, DRM, Calc_FirePower, nWeaponMalFunction, nDRM, bFireFlag1, bFireFlag2, false, false);
				counter2.InfantryFireAt(h, nDiceA, nDiceB, range, FireActionType, null, false, ref bBattleHardenedHero, null);
				counter2.Infantry_SetToHasFiredThisTurn(0, FireActionType, bBattleHardenedHero, null, null, false);
				counter2.SetStatus("ActiveCounter Sniper FireAt");
				break;
			}
			case Types.ActionType.Fire_MG:
			case Types.ActionType.FireInfantryAdjacent:
			case Types.ActionType.FireInfantryNormalRange:
			case Types.ActionType.FireInfantryLonglRange:
				theTable.Calc_FirePower_IFT(ref sFireResultDesc, h, range, aActiveCounter, MoveActionTypeCPU, FireActionType, ref Calc_FirePower, ref DRM, ref nWeaponMalFunction, ref nDRM, ref bFireFlag1, ref bFireFlag2, false, ref sResultDescription, true, aMG, ref adjusterBraveHeroFirer);
				// Group fire needs firepower of at least 1. Every non-sniper counter fires, and
				// each is marked with the number of support weapons it used.
				if (Calc_FirePower >= 1f)
				{
					SetFiring_Leader_HeroToHasFired(adjusterBraveHeroFirer);
					SetFireDescription(sResultDescription, hex2, h, aActiveCounter);
					theTable.Calc_Apply_IFTResult(h, FireActionType, null, null, m_fraction, nDiceA, nDiceB, sFireResultDesc, Calc_FirePower, DRM, Calc_FirePower, nWeaponMalFunction, nDRM, bFireFlag1, bFireFlag2, false, false);
					int nAllSWsUsed = 0;
					foreach (Counter item in aActiveCounter)
					{
						if (!item.bIsSniper)
						{
							int nSWsUsed = 0;
							nSWsUsed = item.InfantryFireAt(h, nDiceA, nDiceB, range, FireActionType, null, false, ref bBattleHardenedHero, aMG);
							nAllSWsUsed += nSWsUsed;
							item.Infantry_SetToHasFiredThisTurn(nSWsUsed, FireActionType, bBattleHardenedHero, null, aMG, false);
							item.SetStatus("ActiveCounter Infantry FireAt");
						}
					}
					// An MG malfunction is rolled only when some support weapon took part.
					if (nAllSWsUsed > 0)
					{
						Malfunction_MG_RandomSelection(nDiceA, nDiceB, aMG, actualCounterHex);
					}
					if (m_LeadCounter != null && m_LeadCounter.owningPlayer.bCPU)
					{
						m_LeadCounter.Hunter.SetCanSecondFire_AfterFire();
					}
				}
				else if (m_LeadCounter != null && m_LeadCounter.owningPlayer.bCPU)
				{
					m_LeadCounter.Hunter.SetToDone();
				}
				break;
			}
		}
		// After any shot, the path and range lines are cleared, the group is rebuilt, killed
		// counters are removed and defensive-fire hexes are rechecked.
		MapStrategic.ResetLasthex();
		DestroyPathline();
		DestroyRangeLines();
		ReActivate();
		m_bFiring = false;
		CleanUpAfterFire(h, false);
		world.GameUI.showFireCalculation(theTable.sDebug);
	}

	/// <summary>
	/// A null firer, meaning no leader or hero took part, is ignored.
	/// </summary>
	private void SetFiring_Leader_HeroToHasFired(Counter FiringLeader)
	{
		if (FiringLeader != null)
		{
			FiringLeader.ShowFlyingStars();
			FiringLeader.Leader_SetToHasFiredThisTurn();
			FiringLeader.SetStatus("Leader_SetToHasFiredThisTurn");
		}
	}

	public bool bHasDisplayContainers()
	{
		return aDisplayContainer.Count > 0;
	}

	/// <summary>
	/// True if any container still has to play its damage animation.
	/// </summary>
	public bool bHasUnAnimatedDisplayContainers()
	{
		if (aDisplayContainer.Count > 0)
		{
			foreach (DisplayContainer item in aDisplayContainer)
			{
				if (!item.bHasAnimated)
				{
					return true;
				}
			}
		}
		return false;
	}

	public DisplayContainer actualDisplayContainer {
		get {
			return m_actualDisplayContainer;
		}
	}

	/// <summary>
	/// Drops the containers that have animated and plays the rest now, so that no result is left
	/// unseen. It returns whether any containers remain, which after this call are only those that
	/// were not yet animated.
	/// </summary>
	public bool ClearDisplayContainerAndShowUnanimated()
	{
		List<DisplayContainer> aAnimated = new List<DisplayContainer>();
		List<DisplayContainer> aUnanimated = new List<DisplayContainer>();
		foreach (DisplayContainer item in aDisplayContainer)
		{
			if (item.bHasAnimated)
			{
				aAnimated.Add(item);
			}
			else
			{
				aUnanimated.Add(item);
			}
		}
		foreach (DisplayContainer item2 in aAnimated)
		{
			aDisplayContainer.Remove(item2);
		}
		foreach (DisplayContainer item3 in aUnanimated)
		{
			if (!item3.bHasAnimated)
			{
				if (world.bDebugDisplayResult && world.bIsMe)
				{
					Debug.LogWarning("Not animated " + item3.sName);
				}
				item3.AnimateDamage();
			}
		}
		if (world.bDebugDisplayResult && aUnanimated.Count == 0)
		{
			Debug.Log("Ok all animated ");
		}
		return bHasDisplayContainers();
	}

	/// <summary>
	/// The new container becomes the target of the setBulletInfo_* and
	/// DisplayContainer_AnimateDamage calls. Every damage path here calls this before applying
	/// damage.
	/// </summary>
	public void CreateDisplayContainer()
	{
		m_actualDisplayContainer = new DisplayContainer(aDisplayContainer, world);
	}

	public void DisplayContainer_AnimateDamage()
	{
		if (m_actualDisplayContainer == null)
		{
			Debug.LogError("actualDisplayContainer == null  use CreateDisplayContainer()");
			return;
		}
		m_actualDisplayContainer.AnimateDamage();
	}

	public void setBulletInfo_For_Infantry(pInfantry pInfantry, Types.IFTResult ir, Types.HeadOfBattleResult hr, Types.IFT_Source iFT_Source, bool bCriticalHit, int _nCVP)
	{
		if (m_actualDisplayContainer == null)
		{
			Debug.LogError("actualDisplayContainer == null  use CreateDisplayContainer()");
			return;
		}
		m_actualDisplayContainer.setBulletInfo_For_Infantry(pInfantry, ir, hr, iFT_Source, bCriticalHit, _nCVP);
	}

	public void setBulletInfo_For_Tank(pTank pTank, Types.VehicleStatusResult _vr, bool _bCrewSurvives, bool bPassengerSurvives, bool bRidersSurvives, bool _bMustCloseHatch, bool _bWreck, bool _bBurningWreck, bool _bGunMalfunction, bool _bGunDestroid, bool _bImmobilized, bool bTurretHit, bool bCriticalHit, Types.VehicleSource vehicleSource, int _nCVP)
	{
		if (m_actualDisplayContainer == null)
		{
			Debug.LogError("actualDisplayContainer == null  use CreateDisplayContainer()");
			return;
		}
		m_actualDisplayContainer.setBulletInfo_For_Tank(pTank, _vr, _bCrewSurvives, bPassengerSurvives, bRidersSurvives, _bMustCloseHatch, _bWreck, _bBurningWreck, _bGunMalfunction, _bGunDestroid, _bImmobilized, bTurretHit, bCriticalHit, vehicleSource, _nCVP);
	}

	public void setBulletInfo_For_Hex(Hex h, bool _bSmokeDamge, bool _bFireDamage, bool _bBuildingDamage, bool _bIsSmokeMiss, bool _bIsDC_thrown)
	{
		if (m_actualDisplayContainer == null)
		{
			Debug.LogError("actualDisplayContainer == null  use CreateDisplayContainer()");
			return;
		}
		m_actualDisplayContainer.setBulletInfo_For_Hex(h, _bSmokeDamge, _bFireDamage, _bBuildingDamage, _bIsSmokeMiss, _bIsDC_thrown);
	}

	/// <summary>
	/// Drops every display container without animating it.
	/// </summary>
	public void CleanUpMap()
	{
		aDisplayContainer.Clear();
	}

	/// <summary>
	/// Resolves the first fire that interrupted a move into h. The groups are sorted, and the first
	/// one that wants to fire shoots. If there are none, bFirstFireOn is cleared and the method
	/// returns. The targets then lose their first-fire mark, and CPU targets still able to act may
	/// move and fire again.
	/// </summary>
	public void FirstFireAt(Hex h, Types.ActionType LeadCounterMoveActionType)
	{
		if (h == null)
		{
			Debug.LogError("null in FirstFireAt");
			return;
		}
		m_bFiring = true;
		DestroyPathline();
		DestroyRangeLines();
		theTable.sDebug = "";
		bool IsKillTheCrew = false;
		bool IsMalfunctionGun = false;
		bool bToHitFlag = false;
		int nDiceC_TH = 0;
		int AreaLength = 0;
		float Calc_FirePower = 0f;
		float DRM = 0f;
		float TH_DRM = 0f;
		Counter adjusterBraveHeroFirer = null;
		FirstFireGroup firstFireGroup = null;
		// Sorting decides which group fires, since only the first group with bWantFire fires in
		// this call.
		aFFG.Sort();
		if (aFFG.Count > 0)
		{
			foreach (FirstFireGroup item in aFFG)
			{
				if (item.bWantFire)
				{
					firstFireGroup = item;
					break;
				}
			}
			if (firstFireGroup == null)
			{
				bFirstFireOn = false;
				m_bFiring = false;
				return;
			}
		}
		else
		{
			bFirstFireOn = false;
			m_bFiring = false;
			return;
		}
		int nDiceA = myFunctions.Functions.Dice6();
		int nDiceB = myFunctions.Functions.Dice6();
		int nDiceC = myFunctions.Functions.Dice6();
		int nDiceD = myFunctions.Functions.Dice6();
		pSmallWeapon pSWUsed = null;
		pSmallWeapon pSmallWeaponUsed = null;
		List<pSmallWeapon> aMG = new List<pSmallWeapon>();
		bool bBattleHardenedHero = false;
		int TK = 0;
		SetExtraDice(ref nDiceC, ref nDiceD);
		SetExtraHighDice(ref nDiceC, ref nDiceD);
		SetExtraDice(ref nDiceA, ref nDiceB);
		SetExtraHighDice(ref nDiceA, ref nDiceB);
		Types.Fraction fraction = firstFireGroup.Fraction;
		CreateDisplayContainer();
		if (firstFireGroup.bIsVehicle)
		{
			Types.ActionType FireCA = Types.ActionType.undefinded;
			// Fire resolves only while h still holds enemy counters marked as first-fire targets.
			// Otherwise the group's shot is skipped.
			if (h.bContainsEnemyFirstFireOn_Counter(fraction))
			{
				bool bFireFlag1 = true;
				bool bFireFlag2 = false;
				int nRange = firstFireGroup.m_nRange;
				int nWeaponMalFunction = 0;
				int nDRM = 0;
				string sFireResultDesc = "";
				string sResultDescription = "";
				Types.VehicleStatusResult vehicleStatusResult = Types.VehicleStatusResult.Miss;
				Counter theVehicle = firstFireGroup.theVehicle;
				world.CameraManager.SetCamera(theVehicle, Types.CameraCounterType.FirstFire, h);
				Hex firerHex = theVehicle.actualCounterHex;
				// A vehicle group uses the first weapon its combination offers, in this order:
				// HEAT, AP, HE against vehicles, HE and mortar (only when IFT fire is not wanted),
				// IFE, flamethrower, and otherwise machine guns.
				if (myFunctions.Functions.HasFireVehicle_Combination(firstFireGroup.fireVehicle_Combination, Types.FireVehicle_Combination.HEAT))
				{
					FireCA = Types.ActionType.Fire_HEAT;
					theTable.Desc_MainGun_VehicleAPHEToHit(h, null, Types.VehicleDirection.undefined, nRange, theVehicle, theVehicle.actualCounterHex, FireCA, ref nDiceC_TH, ref sResultDescription, true, ref adjusterBraveHeroFirer, false);
					SetFireDescription(sResultDescription, firerHex, h, theVehicle);
					vehicleStatusResult = theTable.Calc_AP_HE_Hit(theVehicle, theVehicle.actualCounterHex, ref pSWUsed, h, nRange, FireCA, nDiceA, nDiceB, nDiceC, nDiceD, ref IsMalfunctionGun, ref IsKillTheCrew, Types.ActionType.undefinded, ref TK);
					h.TheVehicleInHex.TakeVehicleDamage(FireCA, vehicleStatusResult, IsMalfunctionGun, IsKillTheCrew, Types.VehicleSource.HEAT);
					theVehicle.VehicleFireAt(h, nRange, FireCA, nDiceC, nDiceD, true, aMG);
					theVehicle.AquireTarget(FireCA, h);
				}
				else if (myFunctions.Functions.HasFireVehicle_Combination(firstFireGroup.fireVehicle_Combination, Types.FireVehicle_Combination.AP))
				{
					FireCA = Types.ActionType.Fire_AP;
					theTable.Desc_MainGun_VehicleAPHEToHit(h, null, Types.VehicleDirection.undefined, nRange, theVehicle, theVehicle.actualCounterHex, FireCA, ref nDiceC_TH, ref sResultDescription, true, ref adjusterBraveHeroFirer, false);
					SetFireDescription(sResultDescription, firerHex, h, theVehicle);
					vehicleStatusResult = theTable.Calc_AP_HE_Hit(theVehicle, theVehicle.actualCounterHex, ref pSWUsed, h, nRange, FireCA, nDiceA, nDiceB, nDiceC, nDiceD, ref IsMalfunctionGun, ref IsKillTheCrew, LeadCounterMoveActionType, ref TK);
					h.TheVehicleInHex.TakeVehicleDamage(FireCA, vehicleStatusResult, IsMalfunctionGun, IsKillTheCrew, Types.VehicleSource.AP);
					theVehicle.VehicleFireAt(h, nRange, FireCA, nDiceC, nDiceD, true, aMG);
					theVehicle.AquireTarget(FireCA, h);
				}
				else if (myFunctions.Functions.HasFireVehicle_Combination(firstFireGroup.fireVehicle_Combination, Types.FireVehicle_Combination.HE_Vehicle))
				{
					FireCA = Types.ActionType.Fire_HE_Vehicle;
					theTable.Desc_MainGun_VehicleAPHEToHit(h, null, Types.VehicleDirection.undefined, nRange, theVehicle, theVehicle.actualCounterHex, Types.ActionType.Fire_HE_Vehicle, ref nDiceC_TH, ref sResultDescription, true, ref adjusterBraveHeroFirer, false);
					SetFireDescription(sResultDescription, firerHex, h, theVehicle);
					vehicleStatusResult = theTable.Calc_AP_HE_Hit(theVehicle, theVehicle.actualCounterHex, ref pSWUsed, h, nRange, FireCA, nDiceA, nDiceB, nDiceC, nDiceD, ref IsMalfunctionGun, ref IsKillTheCrew, LeadCounterMoveActionType, ref TK);
					h.TheVehicleInHex.TakeVehicleDamage(FireCA, vehicleStatusResult, IsMalfunctionGun, IsKillTheCrew, Types.VehicleSource.HE_Vehicle);
					theVehicle.VehicleFireAt(h, nRange, FireCA, nDiceC, nDiceD, true, aMG);
					theVehicle.AquireTarget(FireCA, h);
				}
				else if (myFunctions.Functions.HasFireVehicle_Combination(firstFireGroup.fireVehicle_Combination, Types.FireVehicle_Combination.HE_Infantry) && !firstFireGroup.bWantFireIFT)
				{
					FireCA = Types.ActionType.Fire_HE_Infantry;
					theTable.Desc_MainGun_InfantryToHit(h, nRange, theVehicle, FireCA, LeadCounterMoveActionType, ref bToHitFlag, ref bToHitFlag, ref nDiceC_TH, ref sResultDescription, true, true, ref adjusterBraveHeroFirer);
					SetFireDescription(sResultDescription, firerHex, h, theVehicle);
					Calc_FirePower = theTable.Calc_MainGun_FirePower(h, nRange, theVehicle, theVehicle.actualCounterHex, ref pSmallWeaponUsed, FireCA, LeadCounterMoveActionType, true, nDiceC, nDiceD, ref DRM, ref TH_DRM, ref IsKillTheCrew, ref nDRM, ref AreaLength);
					theTable.Calc_Apply_IFTResult(h, FireCA, theVehicle, pSmallWeaponUsed, fraction, nDiceA, nDiceB, sFireResultDesc, Calc_FirePower, DRM, TH_DRM, AreaLength, nDRM, true, false, IsKillTheCrew, true);
					theVehicle.VehicleFireAt(h, nRange, FireCA, nDiceC, nDiceD, true, aMG);
					theVehicle.AquireTarget(FireCA, h);
				}
				else if (myFunctions.Functions.HasFireVehicle_Combination(firstFireGroup.fireVehicle_Combination, Types.FireVehicle_Combination.MTR) && !firstFireGroup.bWantFireIFT)
				{
					FireCA = Types.ActionType.Fire_MTR;
					theTable.Desc_MainGun_InfantryToHit(h, nRange, theVehicle, FireCA, LeadCounterMoveActionType, ref bToHitFlag, ref bToHitFlag, ref nDiceC_TH, ref sResultDescription, true, true, ref adjusterBraveHeroFirer);
					SetFireDescription(sResultDescription, firerHex, h, theVehicle);
					Calc_FirePower = theTable.Calc_MainGun_FirePower(h, nRange, theVehicle, theVehicle.actualCounterHex, ref pSmallWeaponUsed, FireCA, LeadCounterMoveActionType, true, nDiceC, nDiceD, ref DRM, ref TH_DRM, ref IsKillTheCrew, ref nDRM, ref AreaLength);
					theTable.Calc_Apply_IFTResult(h, FireCA, theVehicle, pSmallWeaponUsed, fraction, nDiceA, nDiceB, sFireResultDesc, Calc_FirePower, DRM, TH_DRM, AreaLength, nDRM, true, false, IsKillTheCrew, true);
					theVehicle.VehicleFireAt(h, nRange, FireCA, nDiceC, nDiceD, true, aMG);
					theVehicle.AquireTarget(FireCA, h);
				}
				else if (myFunctions.Functions.HasFireVehicle_Combination(firstFireGroup.fireVehicle_Combination, Types.FireVehicle_Combination.IFE))
				{
					FireCA = Types.ActionType.Fire_IFE;
					theTable.Calc_FirePower_IFT(ref sFireResultDesc, h, nRange, firstFireGroup.aFiringCounter, LeadCounterMoveActionType, FireCA, ref Calc_FirePower, ref DRM, ref nWeaponMalFunction, ref nDRM, ref bFireFlag1, ref bFireFlag2, true, ref sResultDescription, true, aMG, ref adjusterBraveHeroFirer);
					SetFireDescription(sResultDescription, firerHex, h, theVehicle);
					theTable.Calc_Apply_IFTResult(h, FireCA, theVehicle, pSmallWeaponUsed, fraction, nDiceA, nDiceB, sFireResultDesc, Calc_FirePower, DRM, Calc_FirePower, nWeaponMalFunction, nDRM, bFireFlag1, bFireFlag2, false, true);
					theVehicle.VehicleFireAt(h, nRange, Types.ActionType.Fire_IFE, nDiceA, nDiceB, true, aMG);
				}
				else if (myFunctions.Functions.HasFireVehicle_Combination(firstFireGroup.fireVehicle_Combination, Types.FireVehicle_Combination.FT_Infantry))
				{
					pSmallWeapon pSmallWeapon = null;
					FireCA = Types.ActionType.Fire_FT_Infantry;
					theTable.Calc_FirePower_FlameThrower(ref sFireResultDesc, h, nRange, theVehicle, ref pSmallWeapon, LeadCounterMoveActionType, FireCA, ref Calc_FirePower, ref DRM, ref nWeaponMalFunction, ref bFireFlag1, ref bFireFlag2, true, ref sResultDescription, true);
					SetFireDescription(sResultDescription, firerHex, h, theVehicle);
					theTable.Calc_Apply_IFTResult(h, FireCA, theVehicle, pSmallWeaponUsed, fraction, nDiceA, nDiceB, sFireResultDesc, Calc_FirePower, DRM, Calc_FirePower, nWeaponMalFunction, nDRM, bFireFlag1, bFireFlag2, false, true);
					theVehicle.VehicleFireAt(h, nRange, Types.ActionType.Fire_FT_Infantry, nDiceA, nDiceB, true, aMG);
				}
				else
				{
					FireCA = Types.ActionType.Fire_MG;
					theTable.Calc_FirePower_IFT(ref sFireResultDesc, h, nRange, firstFireGroup.aFiringCounter, LeadCounterMoveActionType, FireCA, ref Calc_FirePower, ref DRM, ref nWeaponMalFunction, ref nDRM, ref bFireFlag1, ref bFireFlag2, true, ref sResultDescription, true, aMG, ref adjusterBraveHeroFirer);
					SetFireDescription(sResultDescription, firerHex, h, theVehicle);
					theTable.Calc_Apply_IFTResult(h, FireCA, null, null, fraction, nDiceA, nDiceB, sFireResultDesc, Calc_FirePower, DRM, Calc_FirePower, nWeaponMalFunction, nDRM, bFireFlag1, bFireFlag2, false, true);
					if (myFunctions.Functions.HasFireVehicle_Combination(firstFireGroup.fireVehicle_Combination, Types.FireVehicle_Combination.BMG))
					{
						theVehicle.VehicleFireAt(h, nRange, Types.ActionType.Fire_BMG, nDiceA, nDiceB, true, aMG);
					}
					if (myFunctions.Functions.HasFireVehicle_Combination(firstFireGroup.fireVehicle_Combination, Types.FireVehicle_Combination.TMG))
					{
						theVehicle.VehicleFireAt(h, nRange, Types.ActionType.Fire_TMG, nDiceA, nDiceB, true, aMG);
					}
					if (myFunctions.Functions.HasFireVehicle_Combination(firstFireGroup.fireVehicle_Combination, Types.FireVehicle_Combination.AAMG))
					{
						theVehicle.VehicleFireAt(h, nRange, Types.ActionType.Fire_AAMG, nDiceA, nDiceB, true, aMG);
					}
					if (myFunctions.Functions.HasFireVehicle_Combination(firstFireGroup.fireVehicle_Combination, Types.FireVehicle_Combination.RMG))
					{
						theVehicle.VehicleFireAt(h, nRange, Types.ActionType.Fire_RMG, nDiceA, nDiceB, true, aMG);
					}
					if (myFunctions.Functions.HasFireVehicle_Combination(firstFireGroup.fireVehicle_Combination, Types.FireVehicle_Combination.PRC))
					{
						theVehicle.VehicleFireAt(h, nRange, Types.ActionType.Fire_PRC, nDiceA, nDiceB, true, aMG);
						SetFiring_Leader_HeroToHasFired(adjusterBraveHeroFirer);
					}
				}
				// The vehicle is marked as having first fired. A gun's crew is marked too, and the
				// hex recomputes what the firer can still do.
				theVehicle.Vehicle_SetToHas_FirstFired_ThisTurn();
				if (theVehicle.bIsGun)
				{
					theVehicle.theCrewMannedBy.SetToHasFiredThisTurn_AndStopMovment();
					theVehicle.theCrewMannedBy.SetStatus("Gun Crew FirstFireAt");
				}
				theVehicle.actualCounterHex.AdjustCanFire(theVehicle);
				theVehicle.SetStatus("FirstFireAt Firer");
				foreach (Counter item2 in h.aEnemyFirstFireOn_Counter(fraction))
				{
					item2.bIsFirstFireAt = false;
					if (item2.owningPlayer.bCPU && !item2.bIsPinned && !item2.bIsBroken_OR_Desperate_OR_StunShock && !item2.bIsKIAed)
					{
						item2.Hunter.EnableSecondMove(h);
						item2.Hunter.SetCanSecondFire_AfterFire();
					}
				}
				if (!theVehicle.bHIP)
				{
					world.ActiveFireHex.ShowTime(theVehicle.actualCounterHex);
				}
			}
		}
		else if (h.bContainsEnemyFirstFireOn_Counter(fraction))
		{
			Hex firerHex2 = firstFireGroup.actualCounterHex;
			world.ActiveFireHex.ShowTime(firstFireGroup.actualCounterHex);
			// An infantry group uses, in order: the sniper, the LATW firer, the mortar firer, the
			// flamethrower firer, and otherwise combined rifle and MG fire by all its firing
			// counters.
			if (myFunctions.Functions.HasFireInfantry_Combination(firstFireGroup.fireInfantry_Combination, Types.FireInfantry_Combination.Sniper))
			{
				Types.ActionType FireCA2 = Types.ActionType.Fire_Sniper;
				Counter theSniper = firstFireGroup.theSniper;
				int nRange2 = firstFireGroup.m_nRange;
				string sResultDescription2 = "";
				bool bFireFlag3 = false;
				bool bFireFlag4 = false;
				int nWeaponMalFunction2 = 0;
				int nDRM2 = 0;
				string sFireResultDesc2 = "";
				world.CameraManager.SetCamera(theSniper, Types.CameraCounterType.FirstFire, h);
				theTable.Calc_FirePower_IFT(ref sFireResultDesc2, h, nRange2, firstFireGroup.aFiringCounter, LeadCounterMoveActionType, FireCA2, ref Calc_FirePower, ref DRM, ref nWeaponMalFunction2, ref nDRM2, ref bFireFlag3, ref bFireFlag4, true, ref sResultDescription2, true, aMG, ref adjusterBraveHeroFirer);
				if (Calc_FirePower > 0f && theSniper != null)
				{
					SetFireDescription(sResultDescription2, firerHex2, h, theSniper);
					theTable.Calc_Apply_IFTResult(h, FireCA2, null, null, fraction, nDiceA, nDiceB, sFireResultDesc2, Calc_FirePower, DRM, Calc_FirePower, nWeaponMalFunction2, nDRM2, bFireFlag3, bFireFlag4, false, true);
					theSniper.InfantryFireAt(h, nDiceA, nDiceB, nRange2, FireCA2, null, true, ref bBattleHardenedHero, null);
					SetFiring_Leader_HeroToHasFired(theSniper);
					theSniper.Infantry_SetToHasFiredThisTurn(0, FireCA2, bBattleHardenedHero, null, null, true);
					theSniper.SetStatus("FirstFireAt Sniper firer");
					theSniper.actualCounterHex.AdjustCanFire(theSniper);
				}
			}
			else if (myFunctions.Functions.HasFireInfantry_Combination(firstFireGroup.fireInfantry_Combination, Types.FireInfantry_Combination.LATW))
			{
				Types.ActionType FireCA3 = Types.ActionType.Fire_LATW;
				Counter theLATWFirer = firstFireGroup.theLATWFirer;
				int nRange3 = firstFireGroup.m_nRange;
				string sResultDescription3 = "";
				Types.VehicleStatusResult vehicleStatusResult2 = Types.VehicleStatusResult.Miss;
				theTable.Desc_MainGun_VehicleAPHEToHit(h, null, Types.VehicleDirection.undefined, nRange3, theLATWFirer, theLATWFirer.actualCounterHex, FireCA3, ref nDiceC_TH, ref sResultDescription3, true, ref adjusterBraveHeroFirer, false);
				SetFiring_Leader_HeroToHasFired(adjusterBraveHeroFirer);
				SetFireDescription(sResultDescription3, firerHex2, h, theLATWFirer);
				vehicleStatusResult2 = theTable.Calc_AP_HE_Hit(theLATWFirer, theLATWFirer.actualCounterHex, ref pSWUsed, h, nRange3, FireCA3, nDiceA, nDiceB, nDiceC, nDiceD, ref IsMalfunctionGun, ref IsKillTheCrew, LeadCounterMoveActionType, ref TK);
				h.TheVehicleInHex.TakeVehicleDamage(FireCA3, vehicleStatusResult2, IsMalfunctionGun, IsKillTheCrew, Types.VehicleSource.LATW);
				theLATWFirer.InfantryFireAt(h, nDiceC, nDiceD, nRange3, FireCA3, pSWUsed, false, ref bBattleHardenedHero, null);
				if (theLATWFirer != null)
				{
					theLATWFirer.Infantry_SetToHasFiredThisTurn(1, FireCA3, bBattleHardenedHero, pSWUsed, null, true);
					theLATWFirer.SetStatus("First Fire LATW");
					theLATWFirer.actualCounterHex.AdjustCanFire(theLATWFirer);
				}
			}
			else if (myFunctions.Functions.HasFireInfantry_Combination(firstFireGroup.fireInfantry_Combination, Types.FireInfantry_Combination.MTR))
			{
				Types.ActionType FireCA4 = Types.ActionType.Fire_MTR;
				Counter the_MTR_Firer = firstFireGroup.the_MTR_Firer;
				int nRange4 = firstFireGroup.m_nRange;
				string sResultDescription4 = "";
				string sFireResultDesc4 = "";
				int nDRM4 = 0;
				theTable.Desc_MainGun_InfantryToHit(h, nRange4, the_MTR_Firer, FireCA4, LeadCounterMoveActionType, ref bToHitFlag, ref bToHitFlag, ref nDiceC_TH, ref sResultDescription4, true, true, ref adjusterBraveHeroFirer);
				SetFireDescription(sResultDescription4, firerHex2, h, the_MTR_Firer);
				Calc_FirePower = theTable.Calc_MainGun_FirePower(h, nRange4, the_MTR_Firer, the_MTR_Firer.actualCounterHex, ref pSmallWeaponUsed, FireCA4, LeadCounterMoveActionType, true, nDiceC, nDiceD, ref DRM, ref TH_DRM, ref IsKillTheCrew, ref nDRM4, ref AreaLength);
				SetFiring_Leader_HeroToHasFired(adjusterBraveHeroFirer);
				theTable.Calc_Apply_IFTResult(h, FireCA4, the_MTR_Firer, pSmallWeaponUsed, fraction, nDiceA, nDiceB, sFireResultDesc4, Calc_FirePower, DRM, TH_DRM, AreaLength, nDRM4, true, false, IsKillTheCrew, true);
				the_MTR_Firer.InfantryFireAt(h, nDiceC, nDiceD, nRange4, FireCA4, pSmallWeaponUsed, true, ref bBattleHardenedHero, null);
				the_MTR_Firer.AquireTarget(FireCA4, h);
				the_MTR_Firer.Infantry_SetToHasFiredThisTurn(1, FireCA4, bBattleHardenedHero, pSmallWeaponUsed, null, true);
				the_MTR_Firer.SetStatus("ActiveCounter Infantry MTR FirstFireAt");
				the_MTR_Firer.actualCounterHex.AdjustCanFire(the_MTR_Firer);
			}
			else if (myFunctions.Functions.HasFireInfantry_Combination(firstFireGroup.fireInfantry_Combination, Types.FireInfantry_Combination.FT_Infantry))
			{
				Types.ActionType FireCA5 = Types.ActionType.Fire_FT_Infantry;
				Counter the_FT_Firer = firstFireGroup.the_FT_Firer;
				bool bFireFlag5 = false;
				bool bFireFlag6 = false;
				int nRange5 = firstFireGroup.m_nRange;
				int nWeaponMalFunction5 = 0;
				int nDRM5 = 0;
				string sFireResultDesc5 = "";
				string sResultDescription5 = "";
				world.CameraManager.SetCamera(the_FT_Firer, Types.CameraCounterType.FirstFire, h);
				pSmallWeapon pSmallWeapon2 = null;
				theTable.Calc_FirePower_FlameThrower(ref sFireResultDesc5, h, nRange5, the_FT_Firer, ref pSmallWeapon2, LeadCounterMoveActionType, FireCA5, ref Calc_FirePower, ref DRM, ref nWeaponMalFunction5, ref bFireFlag5, ref bFireFlag6, true, ref sResultDescription5, true);
				SetFireDescription(sResultDescription5, firerHex2, h, the_FT_Firer);
				theTable.Calc_Apply_IFTResult(h, FireCA5, the_FT_Firer, pSmallWeapon2, fraction, nDiceA, nDiceB, sFireResultDesc5, Calc_FirePower, DRM, Calc_FirePower, nWeaponMalFunction5, nDRM5, bFireFlag5, bFireFlag6, false, true);
				the_FT_Firer.InfantryFireAt(h, nDiceA, nDiceB, nRange5, FireCA5, pSmallWeapon2, false, ref bBattleHardenedHero, null);
				the_FT_Firer.Infantry_SetToHasFiredThisTurn(1, FireCA5, bBattleHardenedHero, pSmallWeapon2, null, true);
				the_FT_Firer.SetStatus("ActiveCounter Infantry FT FirstFireAt");
				the_FT_Firer.actualCounterHex.AdjustCanFire(the_FT_Firer);
			}
			else
			{
				// The counters set the action type one after another through the ref argument, so
				// the value left by the last non-sniper decides the range band used.
				Types.ActionType CounterFire_CA = Types.ActionType.undefinded;
				bool bFireFlag7 = false;
				bool bFireFlag8 = false;
				int nRange6 = firstFireGroup.m_nRange;
				int nWeaponMalFunction6 = 0;
				int nDRM6 = 0;
				string sFireResultDesc6 = "";
				string sResultDescription6 = "";
				world.CameraManager.SetCamera(firstFireGroup.aFiringCounter[0], Types.CameraCounterType.FirstFire, h);
				foreach (Counter item3 in firstFireGroup.aFiringCounter)
				{
					if (!item3.bIsSniper)
					{
						item3.GetFire_IFT_ActionType(ref CounterFire_CA, nRange6);
					}
				}
				theTable.Calc_FirePower_IFT(ref sFireResultDesc6, h, nRange6, firstFireGroup.aFiringCounter, LeadCounterMoveActionType, CounterFire_CA, ref Calc_FirePower, ref DRM, ref nWeaponMalFunction6, ref nDRM6, ref bFireFlag7, ref bFireFlag8, true, ref sResultDescription6, true, aMG, ref adjusterBraveHeroFirer);
				SetFireDescription(sResultDescription6, firerHex2, h, firstFireGroup.aFiringCounter);
				theTable.Calc_Apply_IFTResult(h, CounterFire_CA, null, null, fraction, nDiceA, nDiceB, sFireResultDesc6, Calc_FirePower, DRM, Calc_FirePower, nWeaponMalFunction6, nDRM6, bFireFlag7, bFireFlag8, false, true);
				int nAllSWsUsed = 0;
				SetFiring_Leader_HeroToHasFired(adjusterBraveHeroFirer);
				foreach (Counter item4 in firstFireGroup.aFiringCounter)
				{
					int nSWsUsed = 0;
					nSWsUsed += item4.InfantryFireAt(h, nDiceA, nDiceB, nRange6, CounterFire_CA, null, true, ref bBattleHardenedHero, aMG);
					nAllSWsUsed += nSWsUsed;
					item4.Infantry_SetToHasFiredThisTurn(nSWsUsed, CounterFire_CA, bBattleHardenedHero, null, aMG, true);
					item4.SetStatus("FirstFireAt MG Rifle firer");
					item4.actualCounterHex.AdjustCanFire(item4);
				}
				if (nAllSWsUsed > 0)
				{
					Malfunction_MG_RandomSelection(nDiceA, nDiceB, aMG, firstFireGroup.actualCounterHex);
				}
			}
			foreach (Counter item5 in h.aEnemyFirstFireOn_Counter(fraction))
			{
				item5.bIsFirstFireAt = false;
				if (item5.owningPlayer.bCPU && !item5.bIsPinned && !item5.bIsBroken_OR_Desperate_OR_StunShock && !item5.bIsKIAed)
				{
					item5.Hunter.EnableSecondMove(h);
					item5.Hunter.SetCanSecondFire_AfterFire();
				}
			}
		}
		// Cleanup runs even when no shot was resolved, and bFirstFireOn is cleared so the group
		// can be activated again.
		CleanUpAfterFire(h, true);
		bFirstFireOn = false;
		DestroyPathline();
		DestroyRangeLines();
		ReActivate();
		world.GameUI.showFireCalculation(world.THETable.sDebug);
		m_bFiring = false;
	}

	/// <summary>
	/// MG malfunction happens only on a dice total of 12. A single MG always fails. With several,
	/// each MG rolls a die and every MG tied for the highest roll fails. Example: rolls of 4, 6 and
	/// 6 make the last two fail. Forced high dice of 5 and 6 total 11 and never trigger it.
	/// </summary>
	private void Malfunction_MG_RandomSelection(int nDiceA, int nDiceB, List<pSmallWeapon> _aMGs, Hex h)
	{
		if (nDiceA == 0 && nDiceB == 0)
		{
			return;
		}
		if (_aMGs == null || _aMGs.Count == 0)
		{
			return;
		}
		if (nDiceA + nDiceB != 12)
		{
			return;
		}
		if (_aMGs.Count == 1)
		{
			pSmallWeapon pSmallWeapon = _aMGs[0];
			pSmallWeapon.SetMG_malfunction();
			int nDiceC_TH = 0;
			ResultFlyer resultFlyer = world.CreateResultFlyer(h, ref nDiceC_TH);
			resultFlyer.FlyToTarget(Types.WeaponActionType.Malfunction, pSmallWeapon, h.center, nDiceC_TH);
			return;
		}
		foreach (pSmallWeapon _aMG in _aMGs)
		{
			_aMG.nCompare = myFunctions.Functions.Dice6();
		}
		float fHighestCompare = 0f;
		foreach (pSmallWeapon _aMG2 in _aMGs)
		{
			if (fHighestCompare < _aMG2.nCompare)
			{
				fHighestCompare = _aMG2.nCompare;
			}
		}
		_aMGs.Sort();
		int nFlyerNumber = 0;
		foreach (pSmallWeapon _aMG3 in _aMGs)
		{
			if (fHighestCompare == _aMG3.nCompare)
			{
				_aMG3.SetMG_malfunction();
				ResultFlyer resultFlyer2 = world.CreateResultFlyer(h, ref nFlyerNumber);
				resultFlyer2.FlyToTarget(Types.WeaponActionType.Malfunction, _aMG3, h.center, nFlyerNumber);
				nFlyerNumber++;
			}
		}
	}

	/// <summary>
	/// Removes killed counters from the target hex, then lets the defensive fire phase recheck its
	/// hexes for this side.
	/// </summary>
	private void CleanUpAfterFire(Hex hTarget, bool bISFirstFire)
	{
		RemoveKIA(hTarget);
		if (MapStrategic.Phase == Types.Phase.DefensiveFirePhase)
		{
			MapStrategic.DefensiveFirePhase.CheckAllDefensiveFireHex(m_fraction);
		}
	}

	/// <summary>
	/// Kills off every killed counter in h, including any passengers carried by a killed vehicle.
	/// Crews and guns are separated first so neither keeps a link to a removed counter. Killed
	/// neutral infantry are left in place. It returns true if a killed counter belongs to the
	/// active side.
	/// </summary>
	public bool RemoveKIA(Hex h)
	{
		bool bActiveSideKilled = false;
		List<Counter> aKilled = new List<Counter>();
		foreach (Counter aAxisCounter in h.aAxisCounter)
		{
			if (aAxisCounter.bIsKIAed)
			{
				aKilled.Add(aAxisCounter);
				if (aAxisCounter.Fraction == world.ActiveFraction)
				{
					bActiveSideKilled = true;
				}
			}
		}
		foreach (Counter aAlliedCounter in h.aAlliedCounter)
		{
			if (aAlliedCounter.bIsKIAed)
			{
				aKilled.Add(aAlliedCounter);
				if (aAlliedCounter.Fraction == world.ActiveFraction)
				{
					bActiveSideKilled = true;
				}
			}
		}
		foreach (Counter aNeutralCounter in h.aNeutralCounter)
		{
			if (aNeutralCounter.bIsKIAed && !aNeutralCounter.bIsInfantry)
			{
				aKilled.Add(aNeutralCounter);
				if (aNeutralCounter.Fraction == world.ActiveFraction)
				{
					bActiveSideKilled = true;
				}
			}
		}
		foreach (Counter item in aKilled)
		{
			if (item.bIsManningGun)
			{
				item.Crew_UnManGun();
			}
			if (item.bIsGun && item.bIsMannedByCrew)
			{
				item.theCrewMannedBy.Crew_UnManGun();
			}
			if (item.bIsVehicle && item.bHasLoadedPassengers)
			{
				foreach (Counter aPassengersCounter in item.pTank.aPassengersCounter)
				{
					aPassengersCounter.KillCounter();
				}
			}
			item.KillCounter();
		}
		return bActiveSideKilled;
	}

	/// <summary>
	/// Rebuilds a human player's group after an action. Infantry keep counters that are neither
	/// pinned nor broken and pick up fresh friendly non-vehicles in the lead's hex that have not
	/// final-fired. A vehicle is activated again unless broken or killed. The CPU player is
	/// skipped.
	/// </summary>
	public void ReActivate()
	{
		if (!m_gamePlayer.bHuman)
		{
			return;
		}
		if (bHasActives)
		{
			if (bIsInfantry || m_bIsGunPushingInfantry)
			{
				bReactivatioON = true;
				List<Counter> list = new List<Counter>();
				foreach (Counter item in aActiveCounter)
				{
					// Units that are pinned or broken are dropped.
					if (!item.bIsPinned && !item.bIsBroken_OR_Desperate_OR_StunShock)
					{
						// Unmanned guns are left out, so they cannot become the lead after their
						// crew has gone.
						if (!item.bIsUnMannedGun)
						{
							list.Add(item);
						}
					}
				}
				if (bHasActives)
				{
					foreach (Counter item2 in m_LeadCounter.actualCounterHex.aFriendlyCounter(m_fraction))
					{
						if (!item2.bIsActiv && !item2.bIsBroken_OR_Desperate_OR_StunShock && !item2.bIsPinned && !item2.bHas_Final_Fired && !item2.bIsVehicle)
						{
							list.Add(item2);
						}
					}
				}
				DeActivateAll();
				if (list.Count > 0)
				{
					ActivateRange(list);
					MapStrategic.ResetLasthex();
				}
				bReactivatioON = false;
				return;
			}
			if (bIsVehicle)
			{
				bReactivatioON = true;
				Counter leadCounter = m_LeadCounter;
				DeActivateAll();
				if (!leadCounter.bIsBroken_OR_Desperate_OR_StunShock && !leadCounter.bIsKIAed)
				{
					Activate(leadCounter);
				}
				MapStrategic.ResetLasthex();
				bReactivatioON = false;
			}
		}
		else
		{
			world.ActiveHex.Hide("ReActivate");
			world.ActiveTargetHex.Hide("ReActivate");
			HideAllFog();
			HideTargetsOfActive();
			m_LeadCounter = null;
			GameUI.PanelUnits.SetHex(null, null);
		}
	}

	public bool bIsFireRotating()
	{
		return m_LeadCounter.bIsFireRotating;
	}


	public int nTempRangeForButton {
		get {
			return m_nTempRangeForButton;
		}
	}

	/// <summary>
	/// Checks whether the group can fire at h and returns the weapon combinations through the ref
	/// arguments, which are reset to Non first. It refuses the group's own hex for infantry, melee
	/// hexes, the advance phase, a human group still rotating, and hexes out of line of sight. The
	/// range found is stored for the description methods.
	/// </summary>
	public bool bCanFireAt(Hex h, ref Types.FireVehicle_Combination _fireVehicle_Combination, ref Types.FireInfantry_Combination _fireInfantry_Combination, bool bIsFirstFire)
	{
		if (h == null)
		{
			return false;
		}
		bool bCanFire = false;
		bool result = false;
		_fireInfantry_Combination = Types.FireInfantry_Combination.Non;
		_fireVehicle_Combination = Types.FireVehicle_Combination.Non;
		if (bIsInfantry || bIsGunPushingInfantry)
		{
			if (h == actualCounterHex)
			{
				return false;
			}
		}
		if (!m_gamePlayer.bCPU && bIsFireRotating())
		{
			return false;
		}
		if (h.bIsMelee || actualCounterHex.bIsMelee)
		{
			return false;
		}
		if (MapStrategic.Phase == Types.Phase.AdvancePhase)
		{
			return false;
		}
		// Out of line of sight, the enemy panel still shows the hex, and a vehicle's target armor
		// is reset.
		if (!h.bInLOS)
		{
			if (h.bHasVehicle)
			{
				h.TheVehicleInHex.ResetTargetArmor();
			}
			GameUI.PanelEnemyUnits.SetHexEnemyUnits(h, world.non_activePlayer.Fraction);
			return false;
		}
		int range = Functions.hexDistance(actualCounterHex, h);
		Types.TargetType targetTyp = h.getTargetTyp(m_fraction);
		// Vehicle groups, and infantry pushing a gun, are decided by the vehicle counters. The
		// combination of the last vehicle counter is the one kept.
		if (bIsVehicle || m_bIsGunPushingInfantry)
		{
			bool hasHMG = false;
			if (targetTyp == Types.TargetType.Tank || targetTyp == Types.TargetType.InfantryAndTank)
			{
				GameUI.PanelEnemyUnits.SetHexEnemyUnits(h, world.non_activePlayer.Fraction);
			}
			foreach (Counter item in aActiveCounter)
			{
				if (item.bIsVehicle)
				{
					_fireVehicle_Combination = item.Vehicle_GetFireCombination(h, range, targetTyp, ref hasHMG, bIsFirstFire);
					if (_fireVehicle_Combination != Types.FireVehicle_Combination.Non)
					{
						m_nTempRangeForButton = range;
						result = true;
					}
				}
			}
		}
		else if (targetTyp != 0)
		{
			Types.FireInfantry_Combination fireInfantry_Combination = Types.FireInfantry_Combination.Non;
			foreach (Counter item2 in aActiveCounter)
			{
				if (item2.bIsInfantry)
				{
					fireInfantry_Combination |= item2.Infantry_GetFireCombination(h, range, targetTyp, true);
				}
			}
			if (fireInfantry_Combination != Types.FireInfantry_Combination.Non)
			{
				_fireInfantry_Combination = fireInfantry_Combination;
				bCanFire = true;
			}
			if (bCanFire)
			{
				m_nTempRangeForButton = range;
			}
			// LATW alone sets the result directly. The other weapons go through bCanFire, and both
			// end up in the same result.
			if (Functions.HasFireInfantry_Combination(fireInfantry_Combination, Types.FireInfantry_Combination.LATW))
			{
				m_nTempRangeForButton = range;
				result = true;
			}
			if (Functions.HasFireInfantry_Combination(fireInfantry_Combination, Types.FireInfantry_Combination.MTR))
			{
				m_nTempRangeForButton = range;
				bCanFire = true;
			}
			if (Functions.HasFireInfantry_Combination(fireInfantry_Combination, Types.FireInfantry_Combination.FT_Infantry))
			{
				m_nTempRangeForButton = range;
				bCanFire = true;
			}
			if (Functions.HasFireInfantry_Combination(fireInfantry_Combination, Types.FireInfantry_Combination.Smoke))
			{
				m_nTempRangeForButton = range;
				bCanFire = true;
			}
		}
		else
		{
			Types.FireInfantry_Combination fireInfantry_Combination2 = Types.FireInfantry_Combination.Non;
			foreach (Counter item3 in aActiveCounter)
			{
				if (item3.bIsInfantry)
				{
					fireInfantry_Combination2 |= item3.Infantry_GetFireCombination(h, range, targetTyp, true);
				}
			}
			if (Functions.HasFireInfantry_Combination(fireInfantry_Combination2, Types.FireInfantry_Combination.Smoke))
			{
				m_nTempRangeForButton = range;
				bCanFire = true;
				_fireInfantry_Combination = fireInfantry_Combination2;
			}
		}
		result |= bCanFire;
		return result;
	}

	/// <summary>
	/// Builds the attack description for the combination found by bCanFireAt, using the range it
	/// stored. With bOnlyEmptyHexSmokeHE, only a vehicle's smoke is described; other groups get
	/// null. When no case produced a description, a non-firing one is returned.
	/// </summary>
	public Types.FireAttackDescription getFireDescription(Types.Counter_Combination Counter_Combination, Hex h, Types.FireVehicle_Combination _fireVehicle_Combination, Types.FireInfantry_Combination _fireInfantry_Combination, ref string sFireDescription, bool bOnlyEmptyHexSmokeHE)
	{
		Types.FireAttackDescription fireAttackDescription = null;
		int TK = 0;
		Counter Ifantry_LeaderInCommand_AdjustCanFire = null;
		float TH_Difference_DRM = 0f;
		bool bBuildingDefense = false;
		bool bBuildingAdvantage = false;
		string ground_RealDesc = "";
		float calc_FirePower = 0f;
		sFireDescription = "";
		bool bHasTankWall = false;
		int nToHit = 0;
		int nDRM4 = 0;
		List<pSmallWeapon> aMG = null;
		if (!h.bInLOS)
		{
			fireAttackDescription = new Types.FireAttackDescription(h);
			fireAttackDescription.bCanFire = false;
			return fireAttackDescription;
		}
		if (bOnlyEmptyHexSmokeHE)
		{
			if (Counter_Combination == Types.Counter_Combination.Vehicle)
			{
				if (myFunctions.Functions.HasFireVehicle_Combination(_fireVehicle_Combination, Types.FireVehicle_Combination.Smoke))
				{
					pSmallWeapon pSWUsed = null;
					theTable.Desc_MainGun_Smoke_ToHit(Types.ActionType.Fire_Smoke, h, m_nTempRangeForButton, m_TheVehicle, ref pSWUsed, Types.ActionType.undefinded, ref bHasTankWall, ref nToHit, ref sFireDescription, true);
					fireAttackDescription = new Types.FireAttackDescription(h);
					fireAttackDescription.bCanFire = true;
					return fireAttackDescription;
				}
				fireAttackDescription = new Types.FireAttackDescription(h);
				fireAttackDescription.bCanFire = false;
				return fireAttackDescription;
			}
			return null;
		}
		// Vehicle and gun groups take the first weapon in the same order FirstFireAt uses.
		if (Counter_Combination == Types.Counter_Combination.Vehicle || Counter_Combination == Types.Counter_Combination.InfantryAndGun)
		{
			_ = m_TheVehicle.Fraction;
			if (myFunctions.Functions.HasFireVehicle_Combination(_fireVehicle_Combination, Types.FireVehicle_Combination.HEAT))
			{
				fireAttackDescription = theTable.Desc_MainGun_VehicleAPHEToHit(h, null, Types.VehicleDirection.undefined, m_nTempRangeForButton, m_TheVehicle, m_TheVehicle.actualCounterHex, Types.ActionType.Fire_HEAT, ref nToHit, ref sFireDescription, true, ref Ifantry_LeaderInCommand_AdjustCanFire, false);
			}
			else if (myFunctions.Functions.HasFireVehicle_Combination(_fireVehicle_Combination, Types.FireVehicle_Combination.AP))
			{
				fireAttackDescription = theTable.Desc_MainGun_VehicleAPHEToHit(h, null, Types.VehicleDirection.undefined, m_nTempRangeForButton, m_TheVehicle, m_TheVehicle.actualCounterHex, Types.ActionType.Fire_AP, ref nToHit, ref sFireDescription, true, ref Ifantry_LeaderInCommand_AdjustCanFire, false);
			}
			else if (myFunctions.Functions.HasFireVehicle_Combination(_fireVehicle_Combination, Types.FireVehicle_Combination.HE_Vehicle))
			{
				fireAttackDescription = theTable.Desc_MainGun_VehicleAPHEToHit(h, null, Types.VehicleDirection.undefined, m_nTempRangeForButton, m_TheVehicle, m_TheVehicle.actualCounterHex, Types.ActionType.Fire_HE_Vehicle, ref nToHit, ref sFireDescription, true, ref Ifantry_LeaderInCommand_AdjustCanFire, false);
			}
			else if (myFunctions.Functions.HasFireVehicle_Combination(_fireVehicle_Combination, Types.FireVehicle_Combination.HE_Infantry))
			{
				fireAttackDescription = theTable.Desc_MainGun_InfantryToHit(h, m_nTempRangeForButton, m_TheVehicle, Types.ActionType.Fire_HE_Infantry, Types.ActionType.undefinded, ref bHasTankWall, ref bHasTankWall, ref nToHit, ref sFireDescription, true, false, ref Ifantry_LeaderInCommand_AdjustCanFire);
			}
			else if (myFunctions.Functions.HasFireVehicle_Combination(_fireVehicle_Combination, Types.FireVehicle_Combination.MTR))
			{
				fireAttackDescription = theTable.Desc_MainGun_InfantryToHit(h, m_nTempRangeForButton, m_TheVehicle, Types.ActionType.Fire_MTR, Types.ActionType.undefinded, ref bHasTankWall, ref bHasTankWall, ref nToHit, ref sFireDescription, true, false, ref Ifantry_LeaderInCommand_AdjustCanFire);
			}
			else if (myFunctions.Functions.HasFireVehicle_Combination(_fireVehicle_Combination, Types.FireVehicle_Combination.Smoke))
			{
				pSmallWeapon pSWUsed2 = null;
				theTable.Desc_MainGun_Smoke_ToHit(Types.ActionType.Fire_Smoke, h, m_nTempRangeForButton, m_TheVehicle, ref pSWUsed2, Types.ActionType.undefinded, ref bHasTankWall, ref nToHit, ref sFireDescription, true);
				fireAttackDescription = new Types.FireAttackDescription(h);
				fireAttackDescription.bCanFire = true;
			}
			else if (myFunctions.Functions.HasFireVehicle_Combination(_fireVehicle_Combination, Types.FireVehicle_Combination.FT_Infantry))
			{
				pSmallWeapon pSmallWeapon = null;
				theTable.Calc_FirePower_FlameThrower(ref ground_RealDesc, h, m_nTempRangeForButton, m_TheVehicle, ref pSmallWeapon, Types.ActionType.undefinded, Types.ActionType.Fire_FT_Infantry, ref calc_FirePower, ref TH_Difference_DRM, ref TK, ref bBuildingDefense, ref bBuildingAdvantage, false, ref sFireDescription, true);
				if (calc_FirePower >= 1f)
				{
					fireAttackDescription = new Types.FireAttackDescription(h);
					fireAttackDescription.bCanFire = true;
				}
			}
			else if (myFunctions.Functions.HasFireVehicle_Combination(_fireVehicle_Combination, Types.FireVehicle_Combination.IFE))
			{
				theTable.Calc_FirePower_IFT(ref ground_RealDesc, h, m_nTempRangeForButton, aActiveCounter, Types.ActionType.undefinded, Types.ActionType.Fire_IFE, ref calc_FirePower, ref TH_Difference_DRM, ref TK, ref nDRM4, ref bBuildingDefense, ref bBuildingAdvantage, false, ref sFireDescription, true, aMG, ref Ifantry_LeaderInCommand_AdjustCanFire);
				if (calc_FirePower >= 1f)
				{
					fireAttackDescription = new Types.FireAttackDescription(h);
					fireAttackDescription.bCanFire = true;
				}
			}
			else
			{
				theTable.Calc_FirePower_IFT(ref ground_RealDesc, h, m_nTempRangeForButton, aActiveCounter, Types.ActionType.undefinded, Types.ActionType.Fire_MG, ref calc_FirePower, ref TH_Difference_DRM, ref TK, ref nDRM4, ref bBuildingDefense, ref bBuildingAdvantage, false, ref sFireDescription, true, aMG, ref Ifantry_LeaderInCommand_AdjustCanFire);
				if (calc_FirePower >= 1f)
				{
					fireAttackDescription = new Types.FireAttackDescription(h);
					fireAttackDescription.bCanFire = true;
				}
			}
		}
		else if (Counter_Combination == Types.Counter_Combination.Infantry)
		{
			if (myFunctions.Functions.HasFireInfantry_Combination(_fireInfantry_Combination, Types.FireInfantry_Combination.LATW))
			{
				Counter counter = null;
				foreach (Counter item in aActiveCounter)
				{
					if (item.bCanFirerLATW)
					{
						counter = item;
						fireAttackDescription = theTable.Desc_MainGun_VehicleAPHEToHit(h, null, Types.VehicleDirection.undefined, m_nTempRangeForButton, counter, counter.actualCounterHex, Types.ActionType.Fire_LATW, ref nToHit, ref sFireDescription, true, ref Ifantry_LeaderInCommand_AdjustCanFire, false);
						fireAttackDescription.bCanFire = true;
						break;
					}
				}
			}
			else if (myFunctions.Functions.HasFireInfantry_Combination_Rifle_MG(_fireInfantry_Combination))
			{
				theTable.Calc_FirePower_IFT(ref ground_RealDesc, h, m_nTempRangeForButton, aActiveCounter, Types.ActionType.undefinded, Types.ActionType.FireInfantryNormalRange, ref calc_FirePower, ref TH_Difference_DRM, ref TK, ref nDRM4, ref bBuildingDefense, ref bBuildingAdvantage, false, ref sFireDescription, true, aMG, ref Ifantry_LeaderInCommand_AdjustCanFire);
				fireAttackDescription = new Types.FireAttackDescription(h);
				if (calc_FirePower < 1f)
				{
					fireAttackDescription.bCanFire = false;
				}
				else
				{
					fireAttackDescription.bCanFire = true;
				}
			}
			else if (myFunctions.Functions.HasFireInfantry_Combination(_fireInfantry_Combination, Types.FireInfantry_Combination.FT_Infantry))
			{
				pSmallWeapon pSmallWeapon = null;
				theTable.Calc_FirePower_FlameThrower(ref ground_RealDesc, h, m_nTempRangeForButton, m_the_FT_Firer, ref pSmallWeapon, Types.ActionType.undefinded, Types.ActionType.Fire_FT_Infantry, ref calc_FirePower, ref TH_Difference_DRM, ref TK, ref bBuildingDefense, ref bBuildingAdvantage, false, ref sFireDescription, true);
				fireAttackDescription = new Types.FireAttackDescription(h);
				if (calc_FirePower < 1f)
				{
					fireAttackDescription.bCanFire = false;
				}
				else
				{
					fireAttackDescription.bCanFire = true;
				}
			}
			else if (myFunctions.Functions.HasFireInfantry_Combination(_fireInfantry_Combination, Types.FireInfantry_Combination.Sniper))
			{
				theTable.Calc_FirePower_IFT(ref ground_RealDesc, h, m_nTempRangeForButton, aActiveCounter, Types.ActionType.undefinded, Types.ActionType.Fire_Sniper, ref calc_FirePower, ref TH_Difference_DRM, ref TK, ref nDRM4, ref bBuildingDefense, ref bBuildingAdvantage, false, ref sFireDescription, true, aMG, ref Ifantry_LeaderInCommand_AdjustCanFire);
				fireAttackDescription = new Types.FireAttackDescription(h);
				if (calc_FirePower < 1f)
				{
					fireAttackDescription.bCanFire = false;
				}
				else
				{
					fireAttackDescription.bCanFire = true;
				}
			}
			else if (myFunctions.Functions.HasFireInfantry_Combination(_fireInfantry_Combination, Types.FireInfantry_Combination.DC_Infantry))
			{
				pSmallWeapon pSmallWeapon = null;
				theTable.Calc_FirePower_DC(ref ground_RealDesc, h, m_nTempRangeForButton, m_the_DC_Firer, ref pSmallWeapon, Types.ActionType.undefinded, Types.ActionType.Fire_DC, ref calc_FirePower, ref TH_Difference_DRM, ref TK, ref bBuildingDefense, ref bBuildingAdvantage, false, ref sFireDescription, true);
				fireAttackDescription = new Types.FireAttackDescription(h);
				if (calc_FirePower < 1f)
				{
					fireAttackDescription.bCanFire = false;
				}
				else
				{
					fireAttackDescription.bCanFire = true;
				}
			}
			else if (myFunctions.Functions.HasFireInfantry_Combination(_fireInfantry_Combination, Types.FireInfantry_Combination.MTR))
			{
				Counter counter2 = null;
				foreach (Counter item2 in aActiveCounter)
				{
					if (item2.bCanFirerMTR(m_nTempRangeForButton))
					{
						counter2 = item2;
						fireAttackDescription = theTable.Desc_MainGun_InfantryToHit(h, m_nTempRangeForButton, counter2, Types.ActionType.Fire_MTR, Types.ActionType.undefinded, ref bHasTankWall, ref bHasTankWall, ref nToHit, ref sFireDescription, true, false, ref Ifantry_LeaderInCommand_AdjustCanFire);
						fireAttackDescription.bCanFire = true;
						break;
					}
				}
			}
			else if (myFunctions.Functions.HasFireInfantry_Combination(_fireInfantry_Combination, Types.FireInfantry_Combination.Smoke))
			{
				Counter counter3 = null;
				foreach (Counter item3 in aActiveCounter)
				{
					if (item3.bCanFirerMTR_Smoke(m_nTempRangeForButton))
					{
						counter3 = item3;
						pSmallWeapon pSWUsed3 = null;
						float fHit = theTable.Desc_MainGun_Smoke_ToHit(Types.ActionType.Fire_Smoke, h, m_nTempRangeForButton, counter3, ref pSWUsed3, Types.ActionType.undefinded, ref bHasTankWall, ref nToHit, ref sFireDescription, true);
						fireAttackDescription = new Types.FireAttackDescription(h);
						if (fHit > 0f)
						{
							fireAttackDescription.bCanFire = true;
							break;
						}
						fireAttackDescription.bCanFire = false;
						break;
					}
				}
			}
		}
		if (fireAttackDescription == null)
		{
			if (world.bIsMe)
			{
				Debug.Log("fad==null " + Environment.NewLine + Counter_Combination.ToString() + Environment.NewLine + " " + _fireVehicle_Combination.ToString() + " " + Environment.NewLine + _fireInfantry_Combination.ToString() + " " + Environment.NewLine + sFireDescription);
			}
			fireAttackDescription = new Types.FireAttackDescription(h);
			fireAttackDescription.bCanFire = false;
		}
		return fireAttackDescription;
	}

	public bool bBusyOnDescription {
		get {
			return m_bBusyOnDescription;
		}
	}

	/// <summary>
	/// Describes one specific fire button's action at h. A call made while another is still running
	/// returns null with an empty text. The busy flag is cleared on every return path.
	/// </summary>
	public Types.FireAttackDescription GetButtonFireDescription(Hex h, Types.ActionType actionType, ref string sFireDescription)
	{
		if (m_bBusyOnDescription)
		{
			sFireDescription = "";
			return null;
		}
		m_bBusyOnDescription = true;
		Types.FireAttackDescription fireAttackDescription = null;
		int nRange = Functions.hexDistance(actualCounterHex, h);
		sFireDescription = "";
		if (!h.bInLOS)
		{
			fireAttackDescription = new Types.FireAttackDescription(h);
			fireAttackDescription.bCanFire = false;
			m_bBusyOnDescription = false;
			return fireAttackDescription;
		}
		List<pSmallWeapon> aMGs = null;
		string sDRM = "";
		Counter adjusterBraveHeroFirer = null;
		Types.ActionType MoveActionType = Types.ActionType.undefinded;
		bool bBuildingDefense = false;
		bool errorSniper = false;
		float FireRate = 0f;
		int DRM = 0;
		bool bUnused = false;
		int nDiceC_TH = 0;
		int MaxShootHero2 = 0;
		float calc_FirePower = 0f;
		pSmallWeapon pSWUsed = null;
		switch (actionType)
		{
		case Types.ActionType.Fire_MG:
		case Types.ActionType.FireInfantryAdjacent:
		case Types.ActionType.Fire_BMG:
		case Types.ActionType.Fire_TMG:
		case Types.ActionType.Fire_AAMG:
		case Types.ActionType.FireInfantryNormalRange:
		case Types.ActionType.FireInfantryLonglRange:
		case Types.ActionType.Fire_RMG:
		case Types.ActionType.Fire_PRC:
		case Types.ActionType.Fire_Sniper:
		case Types.ActionType.Fire_IFE:
			theTable.Calc_FirePower_IFT(ref sDRM, h, nRange, aActiveCounter, MoveActionType, actionType, ref calc_FirePower, ref FireRate, ref DRM, ref MaxShootHero2, ref bBuildingDefense, ref errorSniper, false, ref sFireDescription, true, aMGs, ref adjusterBraveHeroFirer);
			fireAttackDescription = new Types.FireAttackDescription(h);
			if (calc_FirePower >= 1f)
			{
				fireAttackDescription.bCanFire = true;
			}
			else
			{
				fireAttackDescription.bCanFire = false;
			}
			break;
		case Types.ActionType.Fire_FT_Infantry:
		{
			pSmallWeapon pSmallWeapon3 = null;
			if (m_TheVehicle != null)
			{
				theTable.Calc_FirePower_FlameThrower(ref sDRM, h, nRange, m_TheVehicle, ref pSmallWeapon3, MoveActionType, actionType, ref calc_FirePower, ref FireRate, ref DRM, ref bBuildingDefense, ref errorSniper, false, ref sFireDescription, true);
				if (calc_FirePower >= 1f)
				{
					fireAttackDescription = new Types.FireAttackDescription(h);
					fireAttackDescription.bCanFire = true;
				}
			}
			else if (m_the_FT_Firer != null)
			{
				theTable.Calc_FirePower_FlameThrower(ref sDRM, h, nRange, m_the_FT_Firer, ref pSmallWeapon3, MoveActionType, actionType, ref calc_FirePower, ref FireRate, ref DRM, ref bBuildingDefense, ref errorSniper, false, ref sFireDescription, true);
				if (calc_FirePower >= 1f)
				{
					fireAttackDescription = new Types.FireAttackDescription(h);
					fireAttackDescription.bCanFire = true;
				}
			}
			break;
		}
		case Types.ActionType.Fire_DC:
		{
			pSmallWeapon pSmallWeapon2 = null;
			if (m_the_DC_Firer != null)
			{
				theTable.Calc_FirePower_DC(ref sDRM, h, nRange, m_the_DC_Firer, ref pSmallWeapon2, MoveActionType, actionType, ref calc_FirePower, ref FireRate, ref DRM, ref bBuildingDefense, ref errorSniper, false, ref sFireDescription, true);
				if (calc_FirePower >= 1f)
				{
					fireAttackDescription = new Types.FireAttackDescription(h);
					fireAttackDescription.bCanFire = true;
				}
			}
			break;
		}
		case Types.ActionType.Fire_HE_Infantry:
			fireAttackDescription = theTable.Desc_MainGun_InfantryToHit(h, nRange, m_TheVehicle, actionType, MoveActionType, ref bUnused, ref bUnused, ref nDiceC_TH, ref sFireDescription, true, false, ref adjusterBraveHeroFirer);
			break;
		case Types.ActionType.Fire_Area:
			fireAttackDescription = theTable.Desc_MainGun_InfantryToHit(h, nRange, m_TheVehicle, actionType, MoveActionType, ref bUnused, ref bUnused, ref nDiceC_TH, ref sFireDescription, true, false, ref adjusterBraveHeroFirer);
			break;
		case Types.ActionType.Fire_Smoke:
			if (m_TheVehicle != null)
			{
				theTable.Desc_MainGun_Smoke_ToHit(actionType, h, m_nTempRangeForButton, m_TheVehicle, ref pSWUsed, MoveActionType, ref bUnused, ref nDiceC_TH, ref sFireDescription, true);
				fireAttackDescription = new Types.FireAttackDescription(h);
				fireAttackDescription.bCanFire = true;
			}
			else
			{
				Counter counter = Get_Best_MTR_InfantryFirer(aActiveCounter, Types.ActionType.Fire_Smoke, m_nTempRangeForButton);
				if (counter != null)
				{
					theTable.Desc_MainGun_Smoke_ToHit(actionType, h, m_nTempRangeForButton, counter, ref pSWUsed, MoveActionType, ref bUnused, ref nDiceC_TH, ref sFireDescription, true);
					fireAttackDescription = new Types.FireAttackDescription(h);
					fireAttackDescription.bCanFire = true;
				}
			}
			break;
		case Types.ActionType.Fire_HEAT:
			fireAttackDescription = theTable.Desc_MainGun_VehicleAPHEToHit(h, null, Types.VehicleDirection.undefined, m_nTempRangeForButton, m_TheVehicle, m_TheVehicle.actualCounterHex, Types.ActionType.Fire_HEAT, ref nDiceC_TH, ref sFireDescription, true, ref adjusterBraveHeroFirer, false);
			break;
		case Types.ActionType.Fire_AP:
			fireAttackDescription = theTable.Desc_MainGun_VehicleAPHEToHit(h, null, Types.VehicleDirection.undefined, m_nTempRangeForButton, m_TheVehicle, m_TheVehicle.actualCounterHex, Types.ActionType.Fire_AP, ref nDiceC_TH, ref sFireDescription, true, ref adjusterBraveHeroFirer, false);
			break;
		case Types.ActionType.Fire_LATW:
			fireAttackDescription = theTable.Desc_MainGun_VehicleAPHEToHit(h, null, Types.VehicleDirection.undefined, m_nTempRangeForButton, m_the_LATWFirer, m_the_LATWFirer.actualCounterHex, Types.ActionType.Fire_LATW, ref nDiceC_TH, ref sFireDescription, true, ref adjusterBraveHeroFirer, false);
			break;
		case Types.ActionType.Fire_LATW_OutDoor:
			fireAttackDescription = theTable.Desc_MainGun_VehicleAPHEToHit(h, null, Types.VehicleDirection.undefined, m_nTempRangeForButton, m_the_LATWFirer, m_the_LATWFirer.actualCounterHex, Types.ActionType.Fire_LATW_OutDoor, ref nDiceC_TH, ref sFireDescription, true, ref adjusterBraveHeroFirer, false);
			break;
		case Types.ActionType.Fire_HE_Vehicle:
			fireAttackDescription = theTable.Desc_MainGun_VehicleAPHEToHit(h, null, Types.VehicleDirection.undefined, m_nTempRangeForButton, m_TheVehicle, m_TheVehicle.actualCounterHex, Types.ActionType.Fire_HE_Vehicle, ref nDiceC_TH, ref sFireDescription, true, ref adjusterBraveHeroFirer, false);
			break;
		case Types.ActionType.Fire_MTR:
			if (m_TheVehicle != null)
			{
				fireAttackDescription = theTable.Desc_MainGun_InfantryToHit(h, m_nTempRangeForButton, m_TheVehicle, actionType, MoveActionType, ref bUnused, ref bUnused, ref nDiceC_TH, ref sFireDescription, true, false, ref adjusterBraveHeroFirer);
			}
			else
			{
				Counter counter2 = Get_Best_MTR_InfantryFirer(aActiveCounter, Types.ActionType.Fire_MTR, nRange);
				if (counter2 != null)
				{
					fireAttackDescription = theTable.Desc_MainGun_InfantryToHit(h, m_nTempRangeForButton, counter2, actionType, MoveActionType, ref bUnused, ref bUnused, ref nDiceC_TH, ref sFireDescription, true, false, ref adjusterBraveHeroFirer);
				}
			}
			break;
		}
		// A description flagged with bWallVehicle also shows the tank-wall indicator in the enemy
		// panel.
		if (fireAttackDescription != null && fireAttackDescription.bWallVehicle)
		{
			GameUI.PanelEnemyUnits.ShowTankWall();
		}
		m_bBusyOnDescription = false;
		return fireAttackDescription;
	}

	/// <summary>
	/// Close combat odds are only given in the advance phase. In other phases the result is 0.
	/// </summary>
	public float getMoveIntoCloseCombat_Description(Hex h, ref string sCloseCombat_Description)
	{
		if (MapStrategic.Phase != Types.Phase.AdvancePhase)
		{
			return 0f;
		}
		return getCloseCombatDescription(aActiveCounter, h, ref sCloseCombat_Description);
	}

	/// <summary>
	/// Returns the close combat chance against h for aCounter and fills the description text. There
	/// are separate tables for vehicle plus infantry, vehicle alone and infantry alone. A vehicle
	/// that can be captured is a certain 100%. A hex without enemies gives 0.
	/// </summary>
	public float getCloseCombatDescription(List<Counter> aCounter, Hex h, ref string sCloseCombat_Description)
	{
		sCloseCombat_Description = "";
		Types.Fraction fraction = m_fraction;
		if (!h.bHasEnemyCounters(fraction))
		{
			return 0f;
		}
		float fChance = 0f;
		if (h.bHasVehicleNotGun())
		{
			if (h.bHasEnemyInfantry(fraction))
			{
				fChance = theTable.GetsCloseCombatDescription_vs_Vehicle_and_Infantry(fraction, aCounter, h, true, ref sCloseCombat_Description, bIsHtoH);
			}
			else if (h.TheVehicleInHex.pTank.bCanBeCaptured)
			{
				fChance = 1f;
				sCloseCombat_Description = "100% <sprite=" + ((int)Types.FireSymbolType.CaptureVehicle).ToString() + ">";
			}
			else
			{
				fChance = theTable.GetsCloseCombatDescription_vs_Vehicle(fraction, aCounter, h, true, ref sCloseCombat_Description, bIsHtoH);
			}
		}
		else
		{
			fChance = theTable.GetsCloseCombatDescription_vs_Infantry(fraction, aCounter, h, true, ref sCloseCombat_Description, bIsHtoH);
		}
		return fChance;
	}

	/// <summary>
	/// Fills the push description for the gun manned by the group. The final true argument asks
	/// PushGunCheckEnd for the text only.
	/// </summary>
	public void GetPushGunDescription(Hex h, ref string sPushGunDescription)
	{
		Counter counter = null;
		foreach (Counter item in aActiveCounter)
		{
			if (item.bIsManningGun)
			{
				counter = item.theGunManned;
				break;
			}
		}
		if (counter == null)
		{
			sPushGunDescription = "";
		}
		RingNode DirNode = null;
		Types.ActionType MoveActionType = Types.ActionType.PushGun;
		bool bUseFullMPS = false;
		bool bStartMove = false;
		m_LeadCounter.PushGunCheckEnd(MoveActionType, aActiveCounter, counter, ref DirNode, ref bUseFullMPS, ref bStartMove, ref sPushGunDescription, true);
	}

	public void ActivateTheVehicle(Counter _theVehicle)
	{
		Activate(_theVehicle);
		if (m_LeadCounter != null)
		{
			GameUI.PanelUnits.SetHex(m_LeadCounter.actualCounterHex, m_LeadCounter);
		}
	}

	public void Recombine()
	{
		GameUI.AudioRecombine();
		GameUI.PanelUnits.Recombine();
	}

	public bool CanRecombine()
	{
		return GameUI.PanelUnits.bCanRecombine();
	}

	/// <summary>
	/// Backblast applies only to LATW fire from a building by a firer that has not moved. The
	/// to-hit die and firepower 1 give an IFT result, which is applied to every friendly counter in
	/// the firer's hex. Killed counters are then removed. The text is empty otherwise.
	/// </summary>
	public string Backblast(Types.ActionType FireActionType, Counter LATW_Firer, int nDiceC_TH)
	{
		Hex actualCounterHex = LATW_Firer.actualCounterHex;
		if (actualCounterHex.bIsBuilding && FireActionType == Types.ActionType.Fire_LATW && !LATW_Firer.bMovedThisTurn)
		{
			string text = "";
			CreateDisplayContainer();
			List<Counter> list = actualCounterHex.aFriendlyCounter(LATW_Firer.Fraction);
			Types.tIFT nIFT = Types.tIFT.NE__;
			Types.tIFT nAddIFT = Types.tIFT.NE__;
			Types.tIFT nFinalIFTResult = theTable.CalcIFTResult(nDiceC_TH, 0, text, 1f, 0, 0, true, false, ref nIFT, ref nAddIFT);
			text = "Backblast " + nFinalIFTResult.ToString();
			theTable.ApplyIFTResult(list, Types.ActionType.Fire_MG, 0f, 0, 0, nFinalIFTResult, nIFT, nAddIFT, false, 0);
			foreach (Counter item in list)
			{
				item.SetStatus("Backblast");
			}
			DisplayContainer_AnimateDamage();
			RemoveKIA(actualCounterHex);
			return text;
		}
		return "";
	}

	/// <summary>
	/// Resolves a demolition charge at h with fresh dice and firepower 30 plus nFinalDRM against
	/// enemy counters there. The explosion effect plays even when the hex is empty. Killed counters
	/// are removed.
	/// </summary>
	public string DC_Explode(Types.ActionType FireActionType, Types.Fraction fraction, pSmallWeapon _pDC, Hex h, int nFinalDRM, Vector3 _position)
	{
		string text = "";
		CreateDisplayContainer();
		List<Counter> list = h.aEnemyCounter(fraction);
		int nDiceA = myFunctions.Functions.Dice6();
		int nDiceB = myFunctions.Functions.Dice6();
		if (list != null && list.Count > 0)
		{
			Types.tIFT nIFT = Types.tIFT.NE__;
			Types.tIFT nAddIFT = Types.tIFT.NE__;
			Types.tIFT value = theTable.CalcIFTResult(nDiceA, nDiceB, text, 30f, nFinalDRM, 0, true, true, ref nIFT, ref nAddIFT);
			text = h.sName + " DC Explosion " + value.ToString();
			theTable.ApplyIFTResult(list, Types.ActionType.Fire_MG, 0f, 0, 0, value, nIFT, nAddIFT, false, 0);
			foreach (Counter item in list)
			{
				item.SetStatus("DC Explosion ");
			}
		}
		world.CreateExplosionPrefab(null, Types.ActionType.Fire_DC, m_actualDisplayContainer, h).Play(world, h, 100, Types.ActionType.Fire_DC, _position);
		DisplayContainer_AnimateDamage();
		RemoveKIA(h);
		return text;
	}

	public int nCanFireAt {
		get {
			return m_nCanFireAt;
		}
	}

	/// <summary>
	/// Marks every hex in the lead hex's line of sight that holds enemies the group can fire at. It
	/// works only for a human player in a started game, outside the scenario editor, in preparatory
	/// movement or defensive fire, and not from a melee hex. The count is kept in m_nCanFireAt.
	/// </summary>
	public void ShowTargetsOfActiveByPanelUnits()
	{
		m_nCanFireAt = 0;
		if (!world.activePlayer.bHuman || world.bIsScenarioEdit || actualCounterHex == null || !world.bStarted)
		{
			return;
		}
		if (MapStrategic.Phase == Types.Phase.PrepMovementPhase || MapStrategic.Phase == Types.Phase.DefensiveFirePhase)
		{
			if (actualCounterHex.bIsMelee)
			{
				return;
			}
			foreach (Hex item in m_aShowTargtesHex)
			{
				item.HideCanFireAt();
			}
			m_aShowTargtesHex.Clear();
			foreach (LOStoHex aLOStoHex in actualCounterHex.aLOStoHex)
			{
				if (aLOStoHex.m_LOSHex.bHasEnemyCounters(m_fraction) && bCanFireAtForShowTarget(aActiveCounter, aLOStoHex, m_fraction, "ShowTargetsOfActiveByPanelUnits"))
				{
					m_aShowTargtesHex.Add(aLOStoHex.m_LOSHex);
				}
			}
			foreach (Hex item2 in m_aShowTargtesHex)
			{
				item2.ShowCanFireAt();
				m_nCanFireAt++;
			}
		}
	}

	public void HideTargetsOfActive()
	{
		m_nCanFireAt = 0;
		foreach (Hex item in m_aShowTargtesHex)
		{
			item.HideCanFireAt();
		}
		m_aShowTargtesHex.Clear();
	}

	public  bool old_bCanFireAtForShowTarget(List<Counter> _aCounter, LOStoHex LOS, Types.Fraction _Fraction)
	{
		if (LOS.m_LOSHex == null || LOS.m_LOSHex.bIsMelee)
		{
			return false;
		}
		Hex lOSHex = LOS.m_LOSHex;
		int nRange = LOS.nRange;
		if (_aCounter.Count == 0)
		{
			return false;
		}
		if (lOSHex == _aCounter[0].actualCounterHex)
		{
			return false;
		}
		if (_aCounter[0].actualCounterHex.bIsMelee)
		{
			return false;
		}
		Types.TargetType targetTyp = lOSHex.getTargetTyp(_Fraction);
		if (targetTyp != 0)
		{
			foreach (Counter item in _aCounter)
			{
				if (item.bIsVehicle)
				{
					bool hasHMG = false;
					if ((int)item.Vehicle_GetFireCombination(lOSHex, nRange, targetTyp, ref hasHMG, false) != 0)
					{
						return true;
					}
				}
				else if (item.bIsInfantry && (int)item.Infantry_GetFireCombination(lOSHex, nRange, targetTyp, true) != 0)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Decides whether a target hex is worth marking. The first vehicle with any fire option
	/// decides alone: gun, flamethrower or mortar options mark the hex, and MG or IFE options need
	/// positive group firepower. Otherwise, infantry mortar or LATW marks it, and failing that the
	/// group's combined IFT firepower must be positive.
	/// </summary>
	public bool bCanFireAtForShowTarget(List<Counter> _aCounter, LOStoHex LOS, Types.Fraction _Fraction, string sSource)
	{
		if (LOS.m_LOSHex == null || LOS.m_LOSHex.bIsMelee)
		{
			return false;
		}
		Hex lOSHex = LOS.m_LOSHex;
		if (!lOSHex.bHasEnemyCounters(_Fraction))
		{
			return false;
		}
		int nRange = LOS.nRange;
		if (_aCounter.Count == 0)
		{
			return false;
		}
		if (lOSHex == _aCounter[0].actualCounterHex)
		{
			return false;
		}
		if (_aCounter[0].actualCounterHex.bIsMelee)
		{
			return false;
		}
		Types.FireInfantry_Combination fireInfantry_Combination = Types.FireInfantry_Combination.Non;
		Types.FireVehicle_Combination fireVehicle_Combination = Types.FireVehicle_Combination.Non;
		Types.TargetType targetTyp = lOSHex.getTargetTyp(_Fraction);
		if (targetTyp != 0)
		{
			bool hasHMG = false;
			int nDRM3 = 0;
			foreach (Counter item in _aCounter)
			{
				if (item.bIsVehicle)
				{
					bool hasHMG2 = false;
					fireVehicle_Combination = item.Vehicle_GetFireCombination(lOSHex, nRange, targetTyp, ref hasHMG2, false);
					if (fireVehicle_Combination != Types.FireVehicle_Combination.Non)
					{
						if (Functions.HasFireVehicle_Combination_Gun_FT_MTR(fireVehicle_Combination))
						{
							return true;
						}
						if (Functions.HasFireVehicle_Combination_MG_IFE(fireVehicle_Combination))
						{
							return theTable.Calc_FGG_IFT_Percent(_Fraction, _aCounter, lOSHex, nRange, ref nDRM3, ref hasHMG, Types.ActionType.undefinded, lOSHex.aEnemyCounter(_Fraction), ref fireVehicle_Combination, ref fireInfantry_Combination, ref hasHMG, ref hasHMG, ref hasHMG, false, false) > 0f;
						}
						return false;
					}
				}
			}
			foreach (Counter item2 in _aCounter)
			{
				if (item2.bIsInfantry)
				{
					fireInfantry_Combination = item2.Infantry_GetFireCombination(lOSHex, nRange, targetTyp, true);
					if (Functions.HasFireInfantry_Combination(fireInfantry_Combination, Types.FireInfantry_Combination.MTR))
					{
						return true;
					}
					if (Functions.HasFireInfantry_Combination(fireInfantry_Combination, Types.FireInfantry_Combination.LATW))
					{
						return true;
					}
				}
			}
			bool bResult1 = false;
			bool bResult2 = false;
			bool bResult3 = false;
			if (theTable.Calc_FGG_IFT_Percent(_Fraction, _aCounter, LOS.m_LOSHex, LOS.nRange, ref nDRM3, ref hasHMG, Types.ActionType.undefinded, LOS.m_LOSHex.aEnemyCounter(_Fraction), ref fireVehicle_Combination, ref fireInfantry_Combination, ref bResult1, ref bResult2, ref bResult3, false, false) > 0f)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Starts the after-shot music and shows the description. The AI camera faces a human firer, or
	/// a CPU firer only when it is the lead and not hidden.
	/// </summary>
	private void SetFireDescription(string sFireDescription, Hex hFrom, Hex hTo, Counter c)
	{
		world.MusicAndAmbient.Start_Music_Scenario_AfterShot();
		GameUI.SetFireResultDescription(sFireDescription);
		if (c.bCPU)
		{
			if (c.bIsLeadCounter && !c.bHIP)
			{
				world.AICam.SetFirerFront(c);
			}
		}
		else
		{
			world.AICam.SetFirerFront(c);
		}
	}

	/// <summary>
	/// Same as the single-counter version, but the camera faces only the first counter in the list
	/// that qualifies.
	/// </summary>
	private void SetFireDescription(string sFireDescription, Hex hFrom, Hex hTo, List<Counter> a)
	{
		world.MusicAndAmbient.Start_Music_Scenario_AfterShot();
		GameUI.SetFireResultDescription(sFireDescription);
		if (a.Count <= 0)
		{
			return;
		}
		foreach (Counter item in a)
		{
			if (item.bCPU)
			{
				if (!item.bIsLeadCounter || item.bHIP)
				{
					continue;
				}
				world.AICam.SetFirerFront(item);
			}
			else
			{
				world.AICam.SetFirerFront(item);
			}
			break;
		}
	}
}
