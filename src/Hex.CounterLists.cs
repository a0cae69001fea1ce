/*
 * Resolves fire, smoke and rubble effects on a hex and answers questions about the counters in it,
 * sorted by side. TakeFireRubbleDamage and TakeSmokeDamage decide the outcome at once, set the
 * m_bMustAnimate flags and report to world.activeCounter. The Animate methods later play the
 * result flyers and start the shared FlameBlazeSmoke object, which is created only the first time
 * it is needed. The counter queries read the aAlliedCounter, aAxisCounter and aNeutralCounter
 * lists and choose the friendly or enemy list from the Fraction passed in. Some return those live
 * lists, so changes to the result change the hex; others build new lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Hex : IComparable<Hex>
{
	/// <summary>
	/// Rolls for rubble and for kindling when high-explosive, flamethrower, mortar or area fire
	/// hits this hex. Returns true only when the hex was rubbled; a kindled fire does not change
	/// the result.
	/// </summary>
	public bool TakeFireRubbleDamage(World world, Counter cFirer, pSmallWeapon pSW, float nFirePower, Types.ActionType actionType, int nDiceA, int nDiceB)
	{
		bool bRubbled = false;
		// Victory point hexes, melee hexes, the listed open or water terrains and fire with no
		// positive fire power skip both rolls completely.
		if (!bHasVictoryPointLocation && !m_bIsMelee && terrainType != Types.TerrainType.Bridge && terrainType != Types.TerrainType.Blocked && terrainType != Types.TerrainType.PlowedField && terrainType != Types.TerrainType.Beach && terrainType != Types.TerrainType.Hamada && terrainType != Types.TerrainType.Sangar && terrainType != Types.TerrainType.GraveYard && terrainType != Types.TerrainType.Marsh && terrainType != Types.TerrainType.ShallowWater && terrainType != Types.TerrainType.ShellHole && terrainType != Types.TerrainType.WaterObstacle && terrainType != Types.TerrainType.Rock && nFirePower > 0f)
		{
			// Any other action type falls through the switch, so the method returns false with no
			// effect.
			switch (actionType)
			{
			case Types.ActionType.Fire_FT_Infantry:
			case Types.ActionType.Fire_HE_Infantry:
			case Types.ActionType.Fire_MTR:
			case Types.ActionType.Fire_Area:
				// Flamethrower fire cannot rubble a building, but it still takes the kindling
				// check below.
				if (bIsBuilding && actionType != Types.ActionType.Fire_FT_Infantry)
				{
					int nRubbleNumber = theTable.nGetRubbleNumber(this, cFirer, pSW, actionType, nDiceA, nDiceB);
					// Rubble needs a d6 roll at or below the table number, so a rubble number of 2
					// succeeds on rolls of 1 or 2.
					if (myFunctions.Functions.Dice6() <= nRubbleNumber)
					{
						bRubbled = true;
						// The single true flag sits in the same position as _bBuildingDamage in
						// Animate_Hex_Damage.
						world.activeCounter.setBulletInfo_For_Hex(this, false, false, true, false, false);
					}
				}
				// A hex that already has flame or blaze is not kindled again.
				if (!bIsFlame && !bIsBlaze && theTable.HE_FT_Kindling(this, cFirer, pSW, nFirePower, actionType, nDiceA, nDiceB))
				{
					int nKindlingNumber = theTable.nGetKindlingNumber(this, world.nScenarioEC_DRM);
					// Kindling needs a 2d6 total at or above the number, so a kindling number of
					// 10 succeeds on 10, 11 or 12.
					if (myFunctions.Functions.Dice2x6() >= nKindlingNumber)
					{
						// The flame is only set up here; AnimateFireDamage clears this flag and
						// calls StartFlame later.
						m_bMustAnimateFireDamage = true;
						world.activeCounter.setBulletInfo_For_Hex(this, false, true, false, false, false);
						if (FlameBlazeSmoke == null)
						{
							FlameBlazeSmoke = world.CreatFlameBlazeSmoke(center);
						}
						// A kindled flame belongs to no side, so it is given the Neutral fraction.
						FlameBlazeSmoke.Init(this, Types.FireSmokeType.Flame, world.nScenarioEC_DRM, Types.Fraction.Neutral);
					}
				}
				break;
			}
		}
		return bRubbled;
	}

	/// <summary>
	/// Records a smoke hit or a smoke miss on this hex and reports it to the active counter for
	/// animation.
	/// </summary>
	public void TakeSmokeDamage(World world, bool _bIsSmokeMiss)
	{
		m_bMustAnimateSmokeDamage = true;
		if (_bIsSmokeMiss)
		{
			// This only ever sets the miss flag to true; nothing in this method clears it.
			m_bIsSmokeMiss = _bIsSmokeMiss;
		}
		else
		{
			// Smoke is always placed on the ground-level hex, even when this hex is an upper
			// level.
			Hex hex = GroundHex();
			if (FlameBlazeSmoke == null)
			{
				FlameBlazeSmoke = world.CreatFlameBlazeSmoke(hex.center);
			}
			FlameBlazeSmoke.Init(hex, Types.FireSmokeType.SmokeShell, world.nScenarioEC_DRM, world.ActiveFraction);
			// Up to two levels above the ground hex are rechecked for firing, because the new
			// smoke can change what they can fire at. Null hexes and null-marker hexes stop the
			// walk.
			if (hex.hUp != null && !hex.hUp.bIsNullHex)
			{
				hex.hUp.AdjustCanFireAll();
				if (hex.hUp.hUp != null && !hex.hUp.hUp.bIsNullHex)
				{
					hex.hUp.hUp.AdjustCanFireAll();
				}
			}
		}
		// The report names this hex, not the ground hex, with the smoke flag set and the miss flag
		// passed through.
		world.activeCounter.setBulletInfo_For_Hex(this, true, false, false, _bIsSmokeMiss, false);
	}

	/// <summary>
	/// Lays dispenser smoke on the ground-level hex for the active side, creating the shared effect
	/// object if needed.
	/// </summary>
	public void TakeSmokeDispenser(World world)
	{
		if (FlameBlazeSmoke == null)
		{
			FlameBlazeSmoke = world.CreatFlameBlazeSmoke(GroundHex().center);
		}
		FlameBlazeSmoke.Init(GroundHex(), Types.FireSmokeType.DispenserSmoke, world.nScenarioEC_DRM, world.ActiveFraction);
	}

	/// <summary>
	/// Passes the spread-fire setup to the fire object. A hex with no FlameBlazeSmoke does nothing.
	/// </summary>
	public void PrepareSpreadFire()
	{
		if (FlameBlazeSmoke != null)
		{
			FlameBlazeSmoke.PrepareSpreadFire();
		}
	}

	/// <summary>
	/// Rolls 2d6 against nSpreadFireNumber to see whether fire spreads into this hex. Numbers above
	/// 12 cannot be reached, so the roll is skipped. A number of 8 succeeds on 8 to 12.
	/// </summary>
	public void SpreadFire(World world)
	{
		if (nSpreadFireNumber <= 12 && myFunctions.Functions.Dice2x6() >= nSpreadFireNumber)
		{
			if (FlameBlazeSmoke == null)
			{
				FlameBlazeSmoke = world.CreatFlameBlazeSmoke(center);
			}
			FlameBlazeSmoke.Init(this, Types.FireSmokeType.Flame, world.nScenarioEC_DRM, Types.Fraction.Neutral);
			// Unlike kindling in TakeFireRubbleDamage, spread fire starts its flame at once
			// instead of waiting for AnimateFireDamage.
			FlameBlazeSmoke.StartFlame();
		}
	}

	/// <summary>
	/// The calls below only forward the non-active side to the fire object, and each does nothing
	/// when no FlameBlazeSmoke exists.
	/// </summary>
	public void FlameKindle(Types.Fraction NonActivePlayerFraction)
	{
		if (FlameBlazeSmoke != null)
		{
			FlameBlazeSmoke.FlameKindle(NonActivePlayerFraction);
		}
	}

	public void RemoveDispersed(Types.Fraction NonActivePlayerFraction)
	{
		if (FlameBlazeSmoke != null)
		{
			FlameBlazeSmoke.RemoveDispersed(NonActivePlayerFraction);
		}
	}

	public void ConverToDispersed(Types.Fraction NonActivePlayerFraction)
	{
		if (FlameBlazeSmoke != null)
		{
			FlameBlazeSmoke.ConverToDispersed(NonActivePlayerFraction);
		}
	}

	/// <summary>
	/// Plays the flame flyer for this hex and starts the flame set up by TakeFireRubbleDamage. i is
	/// passed through to FlyToTargetHex.
	/// </summary>
	public void AnimateFireDamage(int i)
	{
		m_bMustAnimateFireDamage = false;
		// index is only needed as the ref argument; its value after the call is not used.
		int index = 0;
		m_hexField.World.CreateResultFlyer(this, ref index).FlyToTargetHex(Types.OtherEventType.Flame, this, center, i);
		if (FlameBlazeSmoke != null)
		{
			FlameBlazeSmoke.StartFlame();
		}
	}

	/// <summary>
	/// Plays the smoke or smoke-miss flyer. A miss returns early, so no smoke grenade effect starts
	/// for it.
	/// </summary>
	public void AnimateSmokeDamage(int i, bool _bIsSmokeMiss)
	{
		m_bMustAnimateSmokeDamage = false;
		int index = 0;
		if (_bIsSmokeMiss)
		{
			m_hexField.World.CreateResultFlyer(this, ref index).FlyToTargetHex(Types.OtherEventType.SmokeMiss, this, center, i);
			return;
		}
		m_hexField.World.CreateResultFlyer(this, ref index).FlyToTargetHex(Types.OtherEventType.Smoke, this, center, i);
		if (FlameBlazeSmoke != null)
		{
			FlameBlazeSmoke.StartSmokeGrenade();
		}
	}

	/// <summary>
	/// Turns the hex into a ruin. A bridge also becomes Blocked terrain and its tile is destroyed.
	/// </summary>
	public void AnimateBuildingDamage(int i)
	{
		SwitchToRuin();
		if (terrainType == Types.TerrainType.Bridge)
		{
			// Blocked is one of the terrains TakeFireRubbleDamage skips, so a destroyed bridge is
			// not rolled for rubble again there.
			terrainType = Types.TerrainType.Blocked;
			Hex_Tile.DestroyBridgeOrRailway();
		}
	}

	public void AnimateDCthrown(int i)
	{
		int index = 0;
		m_hexField.World.CreateResultFlyer(this, ref index).FlyToTargetHex(Types.OtherEventType.thrown_DC, this, center, i);
	}

	/// <summary>
	/// Runs every animation whose flag is set, in a fixed order: smoke, fire, building, then
	/// demolition charge. Several can play for one hex.
	/// </summary>
	public void Animate_Hex_Damage(bool _bSmokeDamge, bool _bFireDamage, bool _bBuildingDamage, bool _bIsSmokeMiss, bool _bIsDC_thrown, int i)
	{
		if (_bSmokeDamge)
		{
			AnimateSmokeDamage(i, _bIsSmokeMiss);
		}
		if (_bFireDamage)
		{
			AnimateFireDamage(i);
		}
		if (_bBuildingDamage)
		{
			AnimateBuildingDamage(i);
		}
		if (_bIsDC_thrown)
		{
			AnimateDCthrown(i);
		}
	}

	/// <summary>
	/// Logs the hex name, the caller's label and the names of every counter, wrecks included, one
	/// per line.
	/// </summary>
	public void DebugHex(string sSource)
	{
		string text = sName + "  " + sSource + Environment.NewLine;
		foreach (Counter item in aAxisCounter)
		{
			text = text + item.sName + Environment.NewLine;
		}
		foreach (Counter item2 in aAlliedCounter)
		{
			text = text + item2.sName + Environment.NewLine;
		}
		foreach (Counter item3 in aNeutralCounter)
		{
			text = text + item3.sName + Environment.NewLine;
		}
		foreach (Counter aWreck in aWrecks)
		{
			text = text + aWreck.sName + Environment.NewLine;
		}
		Debug.Log(text);
	}

	/// <summary>
	/// Returns the live list of the given side, so callers that change it change the hex. Neutral
	/// or any other fraction gives null.
	/// </summary>
	public List<Counter> aGetCounter(Types.Fraction f)
	{
		switch (f)
		{
		case Types.Fraction.Allied:
			return aAlliedCounter;
		case Types.Fraction.Axis:
			return aAxisCounter;
		default:
			return null;
		}
	}

	/// <summary>
	/// Builds a new list of the side's counters that are not hidden in place. Any fraction other
	/// than Allied or Axis gives an empty list, not null.
	/// </summary>
	public List<Counter> aGetCounter_NotHIP(Types.Fraction f)
	{
		List<Counter> list = new List<Counter>();
		switch (f)
		{
		case Types.Fraction.Allied:
			foreach (Counter item in aAlliedCounter)
			{
				if (!item.bHIP)
				{
					list.Add(item);
				}
			}
			break;
		case Types.Fraction.Axis:
			foreach (Counter item2 in aAxisCounter)
			{
				if (!item2.bHIP)
				{
					list.Add(item2);
				}
			}
			break;
		}
		return list;
	}

	/// <summary>
	/// Builds a new list of the side's counters whose bIsActiv is set. Other fractions give an
	/// empty list.
	/// </summary>
	public List<Counter> aGetActiveCounter(Types.Fraction f)
	{
		List<Counter> list = new List<Counter>();
		switch (f)
		{
		case Types.Fraction.Allied:
			foreach (Counter item in aAlliedCounter)
			{
				if (item.bIsActiv)
				{
					list.Add(item);
				}
			}
			break;
		case Types.Fraction.Axis:
			foreach (Counter item2 in aAxisCounter)
			{
				if (item2.bIsActiv)
				{
					list.Add(item2);
				}
			}
			break;
		}
		return list;
	}

	/// <summary>
	/// Returns the opposing side's live list. Neutral and other fractions have no enemy here and
	/// give null.
	/// </summary>
	public List<Counter> aGetEnemyCounter(Types.Fraction f)
	{
		switch (f)
		{
		case Types.Fraction.Allied:
			return aAxisCounter;
		case Types.Fraction.Axis:
			return aAlliedCounter;
		default:
			return null;
		}
	}

	/// <summary>
	/// Copies Allied, Axis and Neutral counters into a new list, in that order. Wrecks are not
	/// included.
	/// </summary>
	public List<Counter> aGetAllCounter()
	{
		List<Counter> list = new List<Counter>();
		foreach (Counter item in aAlliedCounter)
		{
			list.Add(item);
		}
		foreach (Counter item2 in aAxisCounter)
		{
			list.Add(item2);
		}
		foreach (Counter item3 in aNeutralCounter)
		{
			list.Add(item3);
		}
		return list;
	}

	/// <summary>
	/// Counts Allied and Axis counters that are not hidden in place. Neutral counters are not
	/// counted.
	/// </summary>
	public int nCounterNotHIP()
	{
		int nCount = 0;
		foreach (Counter item in aAlliedCounter)
		{
			if (!item.bHIP)
			{
				nCount++;
			}
		}
		foreach (Counter item2 in aAxisCounter)
		{
			if (!item2.bHIP)
			{
				nCount++;
			}
		}
		return nCount;
	}

	/// <summary>
	/// Collects the Hunter of every counter on the given side, one entry per counter.
	/// </summary>
	public List<Hunter> aGetHunter(Types.Fraction f)
	{
		List<Hunter> list = new List<Hunter>();
		switch (f)
		{
		case Types.Fraction.Allied:
			foreach (Counter item in aAlliedCounter)
			{
				list.Add(item.Hunter);
			}
			break;
		case Types.Fraction.Axis:
			foreach (Counter item2 in aAxisCounter)
			{
				list.Add(item2.Hunter);
			}
			break;
		}
		return list;
	}

	/// <summary>
	/// Builds a new list of the side's infantry. Other fractions give an empty list.
	/// </summary>
	public List<Counter> aFriendlyInfantry(Types.Fraction f)
	{
		List<Counter> list = new List<Counter>();
		switch (f)
		{
		case Types.Fraction.Allied:
			foreach (Counter item in aAlliedCounter)
			{
				if (item.bIsInfantry)
				{
					list.Add(item);
				}
			}
			break;
		case Types.Fraction.Axis:
			foreach (Counter item2 in aAxisCounter)
			{
				if (item2.bIsInfantry)
				{
					list.Add(item2);
				}
			}
			break;
		}
		return list;
	}

	/// <summary>
	/// Same as aFriendlyInfantry but for the opposing side, except that other fractions give null
	/// instead of an empty list.
	/// </summary>
	public List<Counter> aEnemyInfantry(Types.Fraction f)
	{
		List<Counter> list = new List<Counter>();
		switch (f)
		{
		case Types.Fraction.Allied:
			foreach (Counter item in aAxisCounter)
			{
				if (item.bIsInfantry)
				{
					list.Add(item);
				}
			}
			return list;
		case Types.Fraction.Axis:
			foreach (Counter item2 in aAlliedCounter)
			{
				if (item2.bIsInfantry)
				{
					list.Add(item2);
				}
			}
			return list;
		default:
			return null;
		}
	}

	/// <summary>
	/// Enemy infantry not manning a gun whose bIsFirstFireAt matches the flag exactly, so passing
	/// false keeps only counters with that flag unset.
	/// </summary>
	public List<Counter> aEnemyInfantryNotManningGun(Types.Fraction f, bool bIsFirstFire)
	{
		List<Counter> list = new List<Counter>();
		switch (f)
		{
		case Types.Fraction.Allied:
			foreach (Counter item in aAxisCounter)
			{
				if (item.bIsInfantry && !item.bIsManningGun && item.bIsFirstFireAt == bIsFirstFire)
				{
					list.Add(item);
				}
			}
			return list;
		case Types.Fraction.Axis:
			foreach (Counter item2 in aAlliedCounter)
			{
				if (item2.bIsInfantry && !item2.bIsManningGun && item2.bIsFirstFireAt == bIsFirstFire)
				{
					list.Add(item2);
				}
			}
			return list;
		default:
			return null;
		}
	}

	/// <summary>
	/// Returns the first counter of a side that has counters. When both sides have counters, the
	/// Axis list is checked last and wins.
	/// </summary>
	public Counter TheCounterInHex
	{
		get
		{
			if (!bHasCounters)
			{
				return null;
			}
			List<Counter> list = null;
			if (aAlliedCounter.Count > 0)
			{
				list = aAlliedCounter;
			}
			if (aAxisCounter.Count > 0)
			{
				list = aAxisCounter;
			}
			return list[0];
		}
	}

	/// <summary>
	/// Finds the first CPU-owned counter whose Hunter has a non-empty last action, checking Allied
	/// counters before Axis ones. Null when none matches.
	/// </summary>
	public Counter TheCounterInHexWithLastAction
	{
		get
		{
			if (!bHasCounters)
			{
				return null;
			}
			foreach (Counter item in aAlliedCounter)
			{
				if (item.owningPlayer.bCPU && item.Hunter.sLastAction != "")
				{
					return item;
				}
			}
			foreach (Counter item2 in aAxisCounter)
			{
				if (item2.owningPlayer.bCPU && item2.Hunter.sLastAction != "")
				{
					return item2;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Tells whether the hex holds another counter of c's side, compared by reference. An empty hex
	/// logs an error and returns false.
	/// </summary>
	public bool bOtherFriendlyCounterInHexNotThis(Counter c)
	{
		if (!bHasCounters)
		{
			Debug.LogError(sName + "TheCounterInHex bNoCounters");
			return false;
		}
		switch (c.Fraction)
		{
		case Types.Fraction.Allied:
		{
			foreach (Counter item in aAlliedCounter)
			{
				if (item != c)
				{
					return true;
				}
			}
			break;
		}
		case Types.Fraction.Axis:
		{
			foreach (Counter item2 in aAxisCounter)
			{
				if (item2 != c)
				{
					return true;
				}
			}
			break;
		}
		case Types.Fraction.Neutral:
		{
			foreach (Counter item3 in aNeutralCounter)
			{
				if (item3 != c)
				{
					return true;
				}
			}
			break;
		}
		}
		return false;
	}

	/// <summary>
	/// True when any counter of the side is hidden in place. Neutral and other fractions give
	/// false.
	/// </summary>
	public bool bFriendlyHIP(Types.Fraction f)
	{
		switch (f)
		{
		case Types.Fraction.Allied:
		{
			foreach (Counter item in aAlliedCounter)
			{
				if (item.bHIP)
				{
					return true;
				}
			}
			break;
		}
		case Types.Fraction.Axis:
		{
			foreach (Counter item2 in aAxisCounter)
			{
				if (item2.bHIP)
				{
					return true;
				}
			}
			break;
		}
		}
		return false;
	}

	/// <summary>
	/// Returns the first counter of c's side that is not c itself. Null when c is alone or the hex
	/// is empty, and an empty hex also logs an error.
	/// </summary>
	public Counter TheCounterInHexNotThis(Counter c)
	{
		if (!bHasCounters)
		{
			Debug.LogError(sName + "TheCounterInHex bNoCounters");
			return null;
		}
		switch (c.Fraction)
		{
		case Types.Fraction.Allied:
		{
			foreach (Counter item in aAlliedCounter)
			{
				if (item != c)
				{
					return item;
				}
			}
			break;
		}
		case Types.Fraction.Axis:
		{
			foreach (Counter item2 in aAxisCounter)
			{
				if (item2 != c)
				{
					return item2;
				}
			}
			break;
		}
		case Types.Fraction.Neutral:
		{
			foreach (Counter item3 in aNeutralCounter)
			{
				if (item3 != c)
				{
					return item3;
				}
			}
			break;
		}
		}
		return null;
	}

	/// <summary>
	/// True when all six neighbours are empty. Neighbours that getHexByN returns as null, such as
	/// off the map, count as empty.
	/// </summary>
	public bool bNoAdjacentCounters()
	{
		int nEmpty = 0;
		for (int i = 0; i < 6; i++)
		{
			Hex hexByN = getHexByN(i);
			if (hexByN == null)
			{
				nEmpty++;
			}
			else if (hexByN.bNoCounters)
			{
				nEmpty++;
			}
		}
		return nEmpty == 6;
	}

	/// <summary>
	/// Adds up every enemy counter in the six neighbours, hidden ones included. Neutral and other
	/// fractions always give 0.
	/// </summary>
	public int nAdjacentEnemyCounters(Types.Fraction f)
	{
		int nCount = 0;
		for (int i = 0; i < 6; i++)
		{
			Hex hexByN = getHexByN(i);
			if (hexByN == null)
			{
				continue;
			}
			switch (f)
			{
			case Types.Fraction.Allied:
				nCount += hexByN.aAxisCounter.Count;
				break;
			case Types.Fraction.Axis:
				nCount += hexByN.aAlliedCounter.Count;
				break;
			default:
				// This continue skips to the next neighbour; it does not end the loop.
				continue;
			}
		}
		return nCount;
	}

	/// <summary>
	/// Like aGetCounter but also returns the live Neutral list. Only unknown fractions give null.
	/// </summary>
	public List<Counter> aFriendlyCounter(Types.Fraction f)
	{
		switch (f)
		{
		case Types.Fraction.Allied:
			return aAlliedCounter;
		case Types.Fraction.Axis:
			return aAxisCounter;
		case Types.Fraction.Neutral:
			return aNeutralCounter;
		default:
			return null;
		}
	}

	/// <summary>
	/// True when the opposing side has any counter here. Neutral and other fractions give false.
	/// </summary>
	public bool bContainsEnemyCounter(Types.Fraction f)
	{
		switch (f)
		{
		case Types.Fraction.Allied:
			return aAxisCounter.Count > 0;
		case Types.Fraction.Axis:
			return aAlliedCounter.Count > 0;
		default:
			return false;
		}
	}

	/// <summary>
	/// Hides every unit and every unpossessed small weapon in the hex.
	/// ShowCounter_for_BuildingState below reverses it with the same lists.
	/// </summary>
	public void HideCounter_for_BuildingState()
	{
		foreach (Counter item in aAlliedCounter)
		{
			item.HideTankOrSoldiers();
		}
		foreach (Counter item2 in aAxisCounter)
		{
			item2.HideTankOrSoldiers();
		}
		foreach (Counter item3 in aNeutralCounter)
		{
			item3.HideTankOrSoldiers();
		}
		foreach (pSmallWeapon aUnpossessedSmallWeapon in aUnpossessedSmallWeapons)
		{
			aUnpossessedSmallWeapon.Hide();
		}
	}

	public void ShowCounter_for_BuildingState()
	{
		foreach (Counter item in aAlliedCounter)
		{
			item.ShowTankOrSoldiers();
		}
		foreach (Counter item2 in aAxisCounter)
		{
			item2.ShowTankOrSoldiers();
		}
		foreach (Counter item3 in aNeutralCounter)
		{
			item3.ShowTankOrSoldiers();
		}
		foreach (pSmallWeapon aUnpossessedSmallWeapon in aUnpossessedSmallWeapons)
		{
			aUnpossessedSmallWeapon.Show();
		}
	}

	/// <summary>
	/// The counting methods below each walk one side's list and return 0 for any fraction other
	/// than Allied or Axis.
	/// </summary>
	public int nMMCs(Types.Fraction f)
	{
		int nCount = 0;
		switch (f)
		{
		case Types.Fraction.Allied:
			foreach (Counter item in aAlliedCounter)
			{
				if (item.bIsMMC)
				{
					nCount++;
				}
			}
			return nCount;
		case Types.Fraction.Axis:
			foreach (Counter item2 in aAxisCounter)
			{
				if (item2.bIsMMC)
				{
					nCount++;
				}
			}
			return nCount;
		default:
			return 0;
		}
	}

	public int nBrokenMMCs(Types.Fraction f)
	{
		int nCount = 0;
		switch (f)
		{
		case Types.Fraction.Allied:
			foreach (Counter item in aAlliedCounter)
			{
				if (item.bIsMMC && item.bIsBroken_OR_Desperate_OR_StunShock)
				{
					nCount++;
				}
			}
			return nCount;
		case Types.Fraction.Axis:
			foreach (Counter item2 in aAxisCounter)
			{
				if (item2.bIsMMC && item2.bIsBroken_OR_Desperate_OR_StunShock)
				{
					nCount++;
				}
			}
			return nCount;
		default:
			return 0;
		}
	}

	public int nPinnedMMCs(Types.Fraction f)
	{
		int nCount = 0;
		switch (f)
		{
		case Types.Fraction.Allied:
			foreach (Counter item in aAlliedCounter)
			{
				if (item.bIsMMC && item.bIsPinned)
				{
					nCount++;
				}
			}
			return nCount;
		case Types.Fraction.Axis:
			foreach (Counter item2 in aAxisCounter)
			{
				if (item2.bIsMMC && item2.bIsPinned)
				{
					nCount++;
				}
			}
			return nCount;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Good-order MMCs exclude broken, desperate or stunned ones and also any that are manning a
	/// gun.
	/// </summary>
	public int nUnBrokenMMCs(Types.Fraction f)
	{
		int nCount = 0;
		switch (f)
		{
		case Types.Fraction.Allied:
			foreach (Counter item in aAlliedCounter)
			{
				if (item.bIsMMC && !item.bIsBroken_OR_Desperate_OR_StunShock && !item.bIsManningGun)
				{
					nCount++;
				}
			}
			return nCount;
		case Types.Fraction.Axis:
			foreach (Counter item2 in aAxisCounter)
			{
				if (item2.bIsMMC && !item2.bIsBroken_OR_Desperate_OR_StunShock && !item2.bIsManningGun)
				{
					nCount++;
				}
			}
			return nCount;
		default:
			return 0;
		}
	}

	public int nGoodOrderLeaders(Types.Fraction f)
	{
		int nCount = 0;
		switch (f)
		{
		case Types.Fraction.Allied:
			foreach (Counter item in aAlliedCounter)
			{
				if (item.bIsLeader && !item.bIsBroken_OR_Desperate_OR_StunShock)
				{
					nCount++;
				}
			}
			return nCount;
		case Types.Fraction.Axis:
			foreach (Counter item2 in aAxisCounter)
			{
				if (item2.bIsLeader && !item2.bIsBroken_OR_Desperate_OR_StunShock)
				{
					nCount++;
				}
			}
			return nCount;
		default:
			return 0;
		}
	}

	public int nMMCsMovedThisTurn(Types.Fraction f)
	{
		int nCount = 0;
		switch (f)
		{
		case Types.Fraction.Allied:
			foreach (Counter item in aAlliedCounter)
			{
				if (item.bIsMMC && item.bMovedThisTurn)
				{
					nCount++;
				}
			}
			return nCount;
		case Types.Fraction.Axis:
			foreach (Counter item2 in aAxisCounter)
			{
				if (item2.bIsMMC && item2.bMovedThisTurn)
				{
					nCount++;
				}
			}
			return nCount;
		default:
			return 0;
		}
	}

	public int nSMCs(Types.Fraction f)
	{
		int nCount = 0;
		switch (f)
		{
		case Types.Fraction.Allied:
			foreach (Counter item in aAlliedCounter)
			{
				if (item.bIsSMC)
				{
					nCount++;
				}
			}
			return nCount;
		case Types.Fraction.Axis:
			foreach (Counter item2 in aAxisCounter)
			{
				if (item2.bIsSMC)
				{
					nCount++;
				}
			}
			return nCount;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Counts SMCs of the opposing side.
	/// </summary>
	public int nEnemySMCs(Types.Fraction f)
	{
		int nCount = 0;
		switch (f)
		{
		case Types.Fraction.Allied:
			foreach (Counter item in aAxisCounter)
			{
				if (item.bIsSMC)
				{
					nCount++;
				}
			}
			return nCount;
		case Types.Fraction.Axis:
			foreach (Counter item2 in aAlliedCounter)
			{
				if (item2.bIsSMC)
				{
					nCount++;
				}
			}
			return nCount;
		default:
			return 0;
		}
	}

	/// <summary>
	/// True when the side has a leader here in any state, or a friendly vehicle carries passengers
	/// that include a leader.
	/// </summary>
	public bool bFriendlyLeader_forRally(Types.Fraction f)
	{
		switch (f)
		{
		case Types.Fraction.Allied:
		{
			foreach (Counter item in aAlliedCounter)
			{
				if (item.bIsLeader)
				{
					return true;
				}
			}
			break;
		}
		case Types.Fraction.Axis:
		{
			foreach (Counter item2 in aAxisCounter)
			{
				if (item2.bIsLeader)
				{
					return true;
				}
			}
			break;
		}
		}
		if (bHasFriendly_Vehicle(f) && TheVehicleInHex.bHasLoadedPassengers)
		{
			int DRM = 0;
			int Hero_DRM = 0;
			if (TheVehicleInHex.Get_nPassengerLeader_Hero_DRM(ref Hero_DRM, ref DRM) != null)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same as bFriendlyLeader_forRally, but the leader, whether in the hex or a passenger, must
	/// not be broken, desperate or stunned.
	/// </summary>
	public bool bFriendlyUnBrokenLeader_forRally(Types.Fraction f)
	{
		switch (f)
		{
		case Types.Fraction.Allied:
		{
			foreach (Counter item in aAlliedCounter)
			{
				if (item.bIsLeader && !item.bIsBroken_OR_Desperate_OR_StunShock)
				{
					return true;
				}
			}
			break;
		}
		case Types.Fraction.Axis:
		{
			foreach (Counter item2 in aAxisCounter)
			{
				if (item2.bIsLeader && !item2.bIsBroken_OR_Desperate_OR_StunShock)
				{
					return true;
				}
			}
			break;
		}
		}
		if (bHasFriendly_Vehicle(f) && TheVehicleInHex.bHasLoadedPassengers)
		{
			int Hero_DRM = 0;
			int DRM = 0;
			Counter counter = TheVehicleInHex.Get_nPassengerLeader_Hero_DRM(ref Hero_DRM, ref DRM);
			if (counter != null && !counter.bIsBroken_OR_Desperate_OR_StunShock)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Builds the Hunters of the side's leaders. Unknown fractions give an empty list.
	/// </summary>
	public List<Hunter> aGetFriendlyLeader(Types.Fraction f)
	{
		List<Hunter> list = new List<Hunter>();
		switch (f)
		{
		case Types.Fraction.Allied:
		{
			foreach (Counter item in aAlliedCounter)
			{
				if (item.bIsLeader)
				{
					list.Add(item.Hunter);
				}
			}
			return list;
		}
		case Types.Fraction.Axis:
		{
			foreach (Counter item2 in aAxisCounter)
			{
				if (item2.bIsLeader)
				{
					list.Add(item2.Hunter);
				}
			}
			return list;
		}
		default:
			return list;
		}
	}

	/// <summary>
	/// Works out the rally modifier and sets Leader to the counter that supplies it. Lower is
	/// better, so the smaller leader value wins. Self rally adds 1. Good cover subtracts 1 in both
	/// cases.
	/// </summary>
	public int GetRallyDRM(Types.Fraction f, bool bSelfRally, ref Counter Leader)
	{
		Leader = null;
		int nDRM = 0;
		if (!bSelfRally)
		{
			List<Counter> list = new List<Counter>();
			Counter counter = null;
			Counter counter2 = null;
			switch (f)
			{
			case Types.Fraction.Allied:
			{
				foreach (Counter item in aAlliedCounter)
				{
					if (item.bIsLeader)
					{
						list.Add(item);
					}
				}
				break;
			}
			case Types.Fraction.Axis:
			{
				foreach (Counter item2 in aAxisCounter)
				{
					if (item2.bIsLeader)
					{
						list.Add(item2);
					}
				}
				break;
			}
			}
			// Only the first two leaders are considered; with three or more, both stay null, so no
			// leader modifier applies and nDRM stays 0.
			switch (list.Count)
			{
			case 0:
				break;
			case 1:
				counter = list[0];
				break;
			case 2:
				counter = list[0];
				counter2 = list[1];
				break;
			}
			int nFirstLeaderDRM = 0;
			int nSecondLeaderDRM = 0;
			// A leader counts only when it is not broken, pinned or killed. A wounded leader's
			// modifier goes up by 1, so -2 becomes -1.
			if (counter != null && !counter.bIsBroken_OR_Desperate_OR_StunShock && !counter.pInfantry.bIsPinned && !counter.pInfantry.bIsKIAed)
			{
				nFirstLeaderDRM = counter.pInfantry.nLeaderDRM;
				if (counter.pInfantry.bIsWounded)
				{
					nFirstLeaderDRM++;
				}
			}
			if (counter2 != null && !counter2.bIsBroken_OR_Desperate_OR_StunShock && !counter2.pInfantry.bIsPinned && !counter2.pInfantry.bIsKIAed)
			{
				nSecondLeaderDRM = counter2.pInfantry.nLeaderDRM;
				if (counter2.pInfantry.bIsWounded)
				{
					nSecondLeaderDRM++;
				}
			}
			// On a tie the first leader is kept. For example, first -2 and second -1 gives nDRM -2
			// with the first leader.
			if (nSecondLeaderDRM < nFirstLeaderDRM)
			{
				nDRM = nSecondLeaderDRM;
				Leader = counter2;
			}
			else
			{
				nDRM = nFirstLeaderDRM;
				Leader = counter;
			}
			// A passenger leader in a friendly vehicle replaces the hex leader only if its hero
			// value, with 1 added when wounded, is strictly lower.
			if (bHasFriendly_Vehicle(f) && TheVehicleInHex.bHasLoadedPassengers)
			{
				int Hero_DRM = 0;
				int DRM = 0;
				Counter counter3 = TheVehicleInHex.Get_nPassengerLeader_Hero_DRM(ref Hero_DRM, ref DRM);
				if (counter3 != null)
				{
					if (counter3.pInfantry.bIsWounded)
					{
						Hero_DRM++;
					}
					if (Hero_DRM < nDRM)
					{
						nDRM = Hero_DRM;
						Leader = counter3;
					}
				}
			}
		}
		else
		{
			// Self rally uses no leader and starts from +1, with Leader left null.
			nDRM++;
		}
		// Each listed cover terrain subtracts 1. Self rally in woods gives 0, and a -2 leader in a
		// stone building gives -3.
		if (terrainType == Types.TerrainType.StoneBuilding || terrainType == Types.TerrainType.Bunker || terrainType == Types.TerrainType.WooddenBuilding || terrainType == Types.TerrainType.Woods || terrainType == Types.TerrainType.Birchs || terrainType == Types.TerrainType.Trench || terrainType == Types.TerrainType.Scrub)
		{
			nDRM--;
		}
		return nDRM;
	}

	/// <summary>
	/// Counts enemy infantry that is not hidden in place. Other fractions give 0.
	/// </summary>
	public int nEnemy_NotHIP_Infantry(Types.Fraction f)
	{
		int nCount = 0;
		switch (f)
		{
		case Types.Fraction.Allied:
			foreach (Counter item in aAxisCounter)
			{
				if (item.bIsInfantry && !item.bHIP)
				{
					nCount++;
				}
			}
			return nCount;
		case Types.Fraction.Axis:
			foreach (Counter item2 in aAlliedCounter)
			{
				if (item2.bIsInfantry && !item2.bHIP)
				{
					nCount++;
				}
			}
			return nCount;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Counts enemy targets for infantry fire. A vehicle with an open hatch or loaded riders counts
	/// once, and so does each good-order infantry counter. Broken infantry is added to the ref
	/// counter instead, which is never reset here, so callers must start it themselves. One open
	/// vehicle, two good squads and one broken squad return 3 and add 1.
	/// </summary>
	public int nEnemyInfantryTargets(Types.Fraction f, ref int nBrokenInfantryTargets)
	{
		int nCount = 0;
		switch (f)
		{
		case Types.Fraction.Allied:
			foreach (Counter item in aAxisCounter)
			{
				if (item.bIsVehicle && (item.bHatchIsOpen || item.bHasLoadedRiders))
				{
					nCount++;
				}
				if (item.bIsInfantry)
				{
					if (!item.bIsBroken_OR_Desperate_OR_StunShock)
					{
						nCount++;
					}
					else if (item.bIsBroken_OR_Desperate_OR_StunShock)
					{
						nBrokenInfantryTargets++;
					}
				}
			}
			return nCount;
		case Types.Fraction.Axis:
			foreach (Counter item2 in aAlliedCounter)
			{
				if (item2.bIsVehicle && (item2.bHatchIsOpen || item2.bHasLoadedRiders))
				{
					nCount++;
				}
				if (item2.bIsInfantry)
				{
					if (!item2.bIsBroken_OR_Desperate_OR_StunShock)
					{
						nCount++;
					}
					else if (item2.bIsBroken_OR_Desperate_OR_StunShock)
					{
						nBrokenInfantryTargets++;
					}
				}
			}
			return nCount;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Any fraction other than Allied scans the Allied list, so Neutral is treated like Axis.
	/// Counters in melee do not count.
	/// </summary>
	public bool bHasEnemy_UnBroken_MMCs(Types.Fraction f)
	{
		if (f == Types.Fraction.Allied)
		{
			foreach (Counter item in aAxisCounter)
			{
				if (item.bIsMMC && !item.bIsBroken_OR_Desperate_OR_StunShock && !item.bIsInMelee)
				{
					return true;
				}
			}
		}
		else
		{
			foreach (Counter item2 in aAlliedCounter)
			{
				if (item2.bIsMMC && !item2.bIsBroken_OR_Desperate_OR_StunShock && !item2.bIsInMelee)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Looks at both sides together. Needs infantry in the hex and a leader of either side, then
	/// any non-leader counter of either side, not only MMCs, makes it true.
	/// </summary>
	public bool bHasLeaderAndMMCs()
	{
		if (bHasInfantry)
		{
			bool bHasLeader = false;
			foreach (Counter item in aAxisCounter)
			{
				if (item.bIsLeader)
				{
					bHasLeader = true;
				}
			}
			foreach (Counter item2 in aAlliedCounter)
			{
				if (item2.bIsLeader)
				{
					bHasLeader = true;
				}
			}
			if (bHasLeader)
			{
				foreach (Counter item3 in aAxisCounter)
				{
					if (!item3.bIsLeader)
					{
						return true;
					}
				}
				foreach (Counter item4 in aAlliedCounter)
				{
					if (!item4.bIsLeader)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Needs bHasInfantry first. Any fraction other than Axis checks the Allied list.
	/// </summary>
	public bool bHasLeader(Types.Fraction f)
	{
		if (bHasInfantry)
		{
			if (f == Types.Fraction.Axis)
			{
				foreach (Counter item in aAxisCounter)
				{
					if (item.bIsLeader)
					{
						return true;
					}
				}
			}
			else
			{
				foreach (Counter item2 in aAlliedCounter)
				{
					if (item2.bIsLeader)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// True when the side has a leader other than k. The default null for k excludes no counter.
	/// </summary>
	public bool bHasFriendlyLeader(Types.Fraction f, Counter k = null)
	{
		if (f == Types.Fraction.Axis)
		{
			foreach (Counter item in aAxisCounter)
			{
				if (item.bIsLeader && item != k)
				{
					return true;
				}
			}
		}
		else
		{
			foreach (Counter item2 in aAlliedCounter)
			{
				if (item2.bIsLeader && item2 != k)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Measures the hex distance to the nearest leader of the player that has not been killed,
	/// searching every counter the player owns.
	/// </summary>
	public int getRangeToClosestFriendlyLeader(gamePlayer player)
	{
		int nClosestRange = int.MaxValue;
		foreach (Counter aCounter in player.aCounters)
		{
			if (aCounter.bIsLeader && !aCounter.bIsKIAed)
			{
				int nRange = myFunctions.Functions.hexDistance(this, aCounter.actualCounterHex);
				if (nRange < nClosestRange)
				{
					nClosestRange = nRange;
				}
			}
		}
		// With no such leader the method returns 0, the same value as a leader standing in this
		// hex.
		if (nClosestRange == int.MaxValue)
		{
			return 0;
		}
		return nClosestRange;
	}
}
