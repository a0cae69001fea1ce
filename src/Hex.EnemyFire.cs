/*
 * Answers fire questions about one hex and keeps its fire data current. Each hex seen from here
 * holds, per side, an array of AreaInfo slots indexed by counter ID. SetCanFire fills a counter's
 * slot in every seen hex with firepower, to-hit and range flags, and raises that hex's can-fire
 * counts. SetCanNotFire lowers those counts and resets the slots. AdjustCanFire runs clear, then
 * fill, then ConsolidateFire, which folds each seen hex's slots into best per-side risk values;
 * the query methods scan this hex's slots, mostly those of the side opposite the given Fraction.
 */
using UnityEngine;
using System.Collections.Generic;
using myFunctions;
using Types;

public partial class Hex : System.IComparable<Hex> {

	/// <summary>
	/// Returns true unless some opposing slot on this hex can fire and lacks bWallHedgeBocage. With
	/// no opposing slots, or for Fraction.Neutral, nothing clears the flag, so the result is true.
	/// </summary>
	public bool bAllEnemy_Fire_ViaWallHedgeBocage(Fraction f) {
		bool bResult = true;
		switch (f) {
		case Fraction.Allied:
			foreach (AreaInfo ai in aAreaAxis) {
				if (ai.bCanFireAt && !ai.bWallHedgeBocage) {
					bResult = false;
				}
			}
			break;
		case Fraction.Axis:
			foreach (AreaInfo ai in aAreaAllied) {
				if (ai.bCanFireAt && !ai.bWallHedgeBocage) {
					bResult = false;
				}
			}
			break;
		}
		return bResult;
	}
	public bool bAllEnemy_AP_FireViaWallHedgeBocage(Fraction f, int AF) {
		bool bResult = true;
		// The threshold is AF + 6, and only slots whose kill number is strictly below it count.
		// For example, AF 4 gives 10: a firing slot with nVehicle_FinalToKill 9 and no wall flag
		// makes the result false, while one with 10 is ignored.
		int FinalToKill = AF + 6;
		switch (f) {
		case Fraction.Allied:
			foreach (AreaInfo ai in aAreaAxis) {
				if (ai.bCanFireAt && (ai.nVehicle_FinalToKill < FinalToKill) && !ai.bWallHedgeBocage) {
					bResult = false;
				}
			}
			break;
		case Fraction.Axis:
			foreach (AreaInfo ai in aAreaAllied) {
				if (ai.bCanFireAt && (ai.nVehicle_FinalToKill < FinalToKill) && !ai.bWallHedgeBocage) {
					bResult = false;
				}
			}
			break;
		}
		return bResult;
	}

	/// <summary>
	/// Collects the counter IDs (slot ID is set from the counter ID in SetCanFire) of opposing
	/// slots that can fire at normal range. The list is empty for Neutral or when none qualify.
	/// </summary>
	public List<int> aEnemysCanFireAtNormalRange(Fraction f) {
		List<int> aResult = new List<int>();
		switch (f) {
		case Fraction.Allied:
			foreach (AreaInfo ai in aAreaAxis) {
				if (ai.bCanFireAt && ai.bNormalRange) {
					aResult.Add(ai.ID);
				}
			}
			break;
		case Fraction.Axis:
			foreach (AreaInfo ai in aAreaAllied) {
				if (ai.bCanFireAt && ai.bNormalRange) {
					aResult.Add(ai.ID);
				}
			}
			break;
		}
		return aResult;
	}
	/// <summary>
	/// Stops at the first opposing slot with bCanInterdict. Neutral falls through to false.
	/// </summary>
	public bool bInterdictedByEnemy(Fraction f) {
		switch (f) {
		case Fraction.Allied:
			foreach (AreaInfo ai in aAreaAxis) {
				if (ai.bCanInterdict) {
					return true;
				}
			}
			break;
		case Fraction.Axis:
			foreach (AreaInfo ai in aAreaAllied) {
				if (ai.bCanInterdict) {
					return true;
				}
			}
			break;
		}
		return false;
	}
	/// <summary>
	/// Returns the firing hex of the first interdicting slot in array order, so with several
	/// interdictors the lowest counter ID wins. Returns null when none interdict or for Neutral.
	/// </summary>
	public Hex getInterdictionFirerHex(Fraction f) {
		switch (f) {
		case Fraction.Allied:
			foreach (AreaInfo ai in aAreaAxis) {
				if (ai.bCanInterdict) {
					return ai.fromHex;
				}
			}
			break;
		case Fraction.Axis:
			foreach (AreaInfo ai in aAreaAllied) {
				if (ai.bCanInterdict) {
					return ai.fromHex;
				}
			}
			break;
		}
		return null;
	}
	/// <summary>
	/// Reads the Allied-indexed slots despite the Axis name, and bAlliedFFMO reads the Axis slots;
	/// callers rely on that pairing as written.
	/// </summary>
	public bool bAxisFFMO {
		get {
			foreach (AreaInfo ai in aAreaAllied) {
				if (ai.bFFMO) {
					return true;
				}
			}
			return false;
		}
	}
	public bool bAlliedFFMO {
		get {
			foreach (AreaInfo ai in aAreaAxis) {
				if (ai.bFFMO) {
					return true;
				}
			}
			return false;
		}
	}
	/// <summary>
	/// Unlike bEnemyFFMO, this scans the slots of the side that was passed in, not the opposing
	/// side.
	/// </summary>
	public bool bOwnFFMO(Fraction f) {
		switch (f) {
		case Fraction.Allied:
			foreach (AreaInfo ai in aAreaAllied) {
				if (ai.bFFMO) {
					return true;
				}
			}
			break;
		case Fraction.Axis:
			foreach (AreaInfo ai in aAreaAxis) {
				if (ai.bFFMO) {
					return true;
				}
			}
			break;
		}
		return false;
	}
	public bool bEnemyFFMO(Fraction f) {
		switch (f) {
		case Fraction.Allied:
			foreach (AreaInfo ai in aAreaAxis) {
				if (ai.bFFMO) {
					return true;
				}
			}
			break;
		case Fraction.Axis:
			foreach (AreaInfo ai in aAreaAllied) {
				if (ai.bFFMO) {
					return true;
				}
			}
			break;
		}
		return false;
	}
	/// <summary>
	/// Only ever sets the ref flags to true and never clears them, so the caller must start them
	/// false. Several calls can accumulate results over many hexes. bFFMO is raised only by a slot
	/// that already passed the HIP, concealment and can-fire test.
	/// </summary>
	public void bEnemyCanFireAT_Infantry_NotHIP_NotConcealed(Fraction f, ref bool bCanFire, ref bool bFFMO) {
		switch (f) {
		case Fraction.Allied:
			foreach (AreaInfo ai in aAreaAxis) {
				if (!ai.bHIP && !ai.bConcealed && ai.bCanFireAt) {
					bCanFire = true;
					if (ai.bFFMO) {
						bFFMO = true;
					}
				}
			}
			break;
		case Fraction.Axis:
			foreach (AreaInfo ai in aAreaAllied) {
				if (!ai.bHIP && !ai.bConcealed && ai.bCanFireAt) {
					bCanFire = true;
					if (ai.bFFMO) {
						bFFMO = true;
					}
				}
			}
			break;
		}
	}
	/// <summary>
	/// Needs bCanSeeAt as well, so a slot that was reset, with bCanSeeAt not set, never counts.
	/// </summary>
	public bool bEnemyNoTerrainDRM(Fraction f) {
		switch (f) {
		case Fraction.Allied:
			foreach (AreaInfo ai in aAreaAxis) {
				if (ai.bCanSeeAt && ai.bNoTerrainDRM) {
					return true;
				}
			}
			break;
		case Fraction.Axis:
			foreach (AreaInfo ai in aAreaAllied) {
				if (ai.bCanSeeAt && ai.bNoTerrainDRM) {
					return true;
				}
			}
			break;
		}
		return false;
	}
	/// <summary>
	/// True only if at least one opposing slot can see this hex and every such slot has
	/// bHighAdvantage. For example, 3 seeing slots with 2 advantaged give false; 0 seeing slots
	/// also give false through the nTotal &gt; 0 test.
	/// </summary>
	public bool bHighAdvantage_vs_AllEnemy(Fraction f) {
		int nTotal = 0;
		int nSum = 0;
		switch (f) {
		case Fraction.Allied:
			foreach (AreaInfo ai in aAreaAxis) {
				if (ai.bCanSeeAt) {
					nTotal++;
					if (ai.bHighAdvantage) {
						nSum++;
					}
				}
			}
			break;
		case Fraction.Axis:
			foreach (AreaInfo ai in aAreaAllied) {
				if (ai.bCanSeeAt) {
					nTotal++;
					if (ai.bHighAdvantage) {
						nSum++;
					}
				}
			}
			break;
		}
		if (nTotal > 0 && nTotal == nSum) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// Recomputes fire for every counter standing in this hex, Axis counters first and then Allied.
	/// </summary>
	private void AdjustCanFireAll() {
		foreach (Counter c in aAxisCounter) {
			AdjustCanFire(c);
		}
		foreach (Counter c in aAlliedCounter) {
			AdjustCanFire(c);
		}
	}
	private void RemoveFire(Counter c) {
		SetCanNotSee(c);
		SetCanNotFire(c);
	}
	/// <summary>
	/// SetCanNotFire must run before SetCanFire, because it lowers the can-fire counts that the
	/// previous SetCanFire raised; skipping it would count the same slot twice. Neutral counters
	/// only get the clearing step.
	/// </summary>
	public void AdjustCanFire(Counter c) { // Adminster FFMO
		SetCanNotFire(c);
		if (c.Fraction == Fraction.Neutral) {
			return;
		}
		SetCanFire(c);
		// Rebuilds the counter's side's risk values on every seen hex, after all of its slots are
		// refilled.
		ConsolidateFire(c.Fraction, c.world.THETable);
		// In this phase, for the active player's counter, enemy counters in seen hexes that still
		// pass their own fire test have their fire recomputed on their own hex. Each such call
		// runs this whole method again for that counter.
		if (c.world.Phase == Phase.PrepMovementPhase && c.owningPlayer.bActive) {
			foreach (LOStoHex losHex in aLOStoHex) {
				if (c.Fraction == Fraction.Allied) {
					foreach (Counter e in losHex.m_LOSHex.aAxisCounter) {
						if (e.bHas_FirstFired_Can_SubS_Fired) {
							if (e.getClosestKnownEnemyRange()) {
								e.actualCounterHex.AdjustCanFire(e);
							}
						}
					}
				} else if (c.Fraction == Fraction.Axis) {
					foreach (Counter f in losHex.m_LOSHex.aAlliedCounter) {
						if (f.bHas_FirstFired_Can_SubS_Fired) {
							if (f.getClosestKnownEnemyRange()) {
								f.actualCounterHex.AdjustCanFire(f);
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// For each seen hex the side's risk fields are zeroed first, so a hex that no slot can fire at
	/// ends with zero risk. Vehicle, flamethrower and sniper slots are rated one by one. Other
	/// slots are grouped by firing hex, and their firepower is summed into one attack per hex. Only
	/// the highest break probability is kept, with its firepower and DRM.
	/// </summary>
	private void ConsolidateFire(Fraction fra, theTable theTable) {
		float fProb;
		float fFP = 0;
		int nDRM = 0;
		List<Hex> hexs = new List<Hex>();
		if (fra == Fraction.Allied) {
			foreach (LOStoHex loh in aLOStoHex) {
				loh.m_LOSHex.m_fAllied_Infantry_by_Vehicle_RiskPercent = 0;
				loh.m_LOSHex.m_fAlliedRiskPercent = 0;
				loh.m_LOSHex.m_fAlliedFirePower = 0;
				loh.m_LOSHex.m_fAllied_Vehicle_RiskPercent = 0;
				loh.m_LOSHex.m_nAllied_Vehicle_FinalToHit = 0;
				loh.m_LOSHex.sAlliedDebug = "";
				if (loh.m_LOSHex.m_nAlliedCanFire > 0) {
					fProb = 0;
					hexs.Clear();
					foreach (AreaInfo ai in loh.m_LOSHex.aAreaAllied) {
						// These slot types are rated alone with their own FP and DRM, and are
						// never added to a hex group.
						if (ai.bIsVehicle || ai.bIsFlameThrower || ai.bIsSniper) {
							fFP = ai.nFP;
							nDRM = ai.nFP_DRM;
							fProb = theTable.fGetProbabilityToBreak(fFP, 7, nDRM);
							if (fProb > loh.m_LOSHex.m_fAlliedRiskPercent) {
								loh.m_LOSHex.m_fAlliedRiskPercent = fProb;
								loh.m_LOSHex.m_fAlliedFirePower = fFP;
								loh.m_LOSHex.m_nAllied_DRM = nDRM;
							}
						} else if (ai.fromHex != null) {
							if (!hexs.Contains(ai.fromHex)) {
								hexs.Add(ai.fromHex);
							}
						}
						// Vehicle to-hit and infantry-by-vehicle chances are taken as the maximum
						// over all slots of the side, whatever their weapon type. The debug text
						// follows the slot with the best vehicle to-hit.
						fProb = ai.fVehicleToHit_Percent;
						if (fProb > loh.m_LOSHex.m_fAllied_Vehicle_RiskPercent) {
							loh.m_LOSHex.m_fAllied_Vehicle_RiskPercent = fProb;
							loh.m_LOSHex.m_nAllied_Vehicle_FinalToHit = ai.nVehicleToHit_FinalToHit;
							loh.m_LOSHex.sAlliedDebug = ai.sDebug;
						}
						fProb = ai.fInfantryToHit_Percent;
						if (fProb > loh.m_LOSHex.m_fAllied_Infantry_by_Vehicle_RiskPercent) {
							loh.m_LOSHex.m_fAllied_Infantry_by_Vehicle_RiskPercent = fProb;
						}
					}
					foreach (Hex hex in hexs) {
						// nDRM starts at 100 so that the first matching slot's DRM always replaces
						// it, and the group then uses its lowest DRM. For example, two squads in
						// one hex with FP 4 and 6 and DRM 1 and -1 give fFP 10 and nDRM -1.
						fFP = 0;
						nDRM = 100;
						foreach (AreaInfo ai in loh.m_LOSHex.aAreaAllied) {
							if (hex == ai.fromHex && ai.bCanFireAt && !ai.bIsVehicle && !ai.bIsFlameThrower && !ai.bIsSniper) {
								fFP += ai.nFP;
								if (nDRM > ai.nFP_DRM) {
									nDRM = ai.nFP_DRM;
								}
							}
						}
						fProb = theTable.fGetProbabilityToBreak(fFP, 7, nDRM);
						if (fProb > loh.m_LOSHex.m_fAlliedRiskPercent) {
							loh.m_LOSHex.m_fAlliedRiskPercent = fProb;
							loh.m_LOSHex.m_fAlliedFirePower = fFP;
							loh.m_LOSHex.m_nAllied_DRM = nDRM;
						}
					}
				}
			}
		} else {
			// Same procedure as the Allied branch, using the Axis slot array and the Axis fields.
			foreach (LOStoHex loh in aLOStoHex) {
				loh.m_LOSHex.m_fAxis_Infantry_by_Vehicle_RiskPercent = 0;
				loh.m_LOSHex.m_fAxisRiskPercent = 0;
				loh.m_LOSHex.m_fAxisFirePower = 0;
				loh.m_LOSHex.m_fAxis_Vehicle_RiskPercent = 0;
				loh.m_LOSHex.m_nAxis_Vehicle_FinalToHit = 0;
				loh.m_LOSHex.sAxisDebug = "";
				if (loh.m_LOSHex.m_nAxisCanFire > 0) {
					fProb = 0;
					hexs.Clear();
					foreach (AreaInfo ai in loh.m_LOSHex.aAreaAxis) {
						if (ai.bIsVehicle || ai.bIsFlameThrower || ai.bIsSniper) {
							fFP = ai.nFP;
							nDRM = ai.nFP_DRM;
							fProb = theTable.fGetProbabilityToBreak(fFP, 7, nDRM);
							if (fProb > loh.m_LOSHex.m_fAxisRiskPercent) {
								loh.m_LOSHex.m_fAxisRiskPercent = fProb;
								loh.m_LOSHex.m_fAxisFirePower = fFP;
								loh.m_LOSHex.m_nAxis_DRM = nDRM;
							}
						} else if (ai.fromHex != null) {
							if (!hexs.Contains(ai.fromHex)) {
								hexs.Add(ai.fromHex);
							}
						}
						fProb = ai.fVehicleToHit_Percent;
						if (fProb > loh.m_LOSHex.m_fAxis_Vehicle_RiskPercent) {
							loh.m_LOSHex.m_fAxis_Vehicle_RiskPercent = fProb;
							loh.m_LOSHex.m_nAxis_Vehicle_FinalToHit = ai.nVehicleToHit_FinalToHit;
							loh.m_LOSHex.sAxisDebug = ai.sDebug;
						}
						fProb = ai.fInfantryToHit_Percent;
						if (fProb > loh.m_LOSHex.m_fAxis_Infantry_by_Vehicle_RiskPercent) {
							loh.m_LOSHex.m_fAxis_Infantry_by_Vehicle_RiskPercent = fProb;
						}
					}
					foreach (Hex hex in hexs) {
						fFP = 0;
						nDRM = 100;
						foreach (AreaInfo ai in loh.m_LOSHex.aAreaAxis) {
							if (hex == ai.fromHex && ai.bCanFireAt && !ai.bIsVehicle && !ai.bIsFlameThrower && !ai.bIsSniper) {
								fFP += ai.nFP;
								if (nDRM > ai.nFP_DRM) {
									nDRM = ai.nFP_DRM;
								}
							}
						}
						fProb = theTable.fGetProbabilityToBreak(fFP, 7, nDRM);
						if (fProb > loh.m_LOSHex.m_fAxisRiskPercent) {
							loh.m_LOSHex.m_fAxisRiskPercent = fProb;
							loh.m_LOSHex.m_fAxisFirePower = fFP;
							loh.m_LOSHex.m_nAxis_DRM = nDRM;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Fills this counter's slot in every hex seen from here and raises that hex's can-fire counts
	/// once for each slot that can fire. Later weapon checks overwrite values from earlier ones, so
	/// the order of the checks decides which firepower and range flag remain.
	/// </summary>
	private void SetCanFire(Counter c) {
		int Range = 0;
		int nLongRange = c.nLongRange;
		int nNormalRange = c.nNormalRange;
		bool b12inch = false;
		bool bFFMO = false;
		Fraction fra = c.Fraction;
		if (fra == Fraction.Neutral) {
			Debug.Log("Neutral ? " + c.sDebugName);
			return;
		}
		AreaInfo ai;
		bool bUnarmedFire = false;
		bool bUnarmed = false;
		if (c.bIsInfantry) {
			int nMGLR = c.pInfantry.nGetMG_LongRange();
			if (nMGLR > nLongRange) {
				nLongRange = nMGLR;
			}
		} else if (c.bUnArmed_notTransporting) {
			bUnarmed = true;
		}
		// A CPU counter's Hunter list is rebuilt from scratch below with every hex this counter
		// can fire at.
		if (c.owningPlayer.bCPU) {
			if (c.Hunter != null) {
				c.Hunter.aCanFireAtHex.Clear();
			} else {
				Debug.Log("Hunter NULL in " + c.sName);
			}
		}
		foreach (LOStoHex hexToHex in aLOStoHex) {
			if (fra == Fraction.Allied) {
				// The slot index is the counter ID, so each counter owns exactly one slot per side
				// array in each seen hex.
				ai = hexToHex.m_LOSHex.aAreaAllied[c.ID];
			} else {
				ai = hexToHex.m_LOSHex.aAreaAxis[c.ID];
			}
			// The slot is reset before it is filled, so flags from an earlier pass cannot survive
			// into this one.
			ai.Reset();
			ai.ID = c.ID;
			ai.bHIP = c.bHIP;
			ai.bConcealed = c.bConcealed;
			Range = hexToHex.nRange;
			ai.nRange = Range;
			ai.nCase = hexToHex.nCase;
			ai.bCanSeeAt = true;
			ai.bUnArmed = bUnarmed;
			bool bFFNAM = false;
			ai.fromHex = this;
			// High advantage needs both an upward line of sight and a target hex with terrain DRM
			// 0.
			if (hexToHex.updown == LOSUpDown.up && hexToHex.m_LOSHex.getTerrainDRM() == 0) {
				ai.bHighAdvantage = true;
			} else {
				ai.bHighAdvantage = false;
			}
			if (c.bIsVehicle) {
				ai.bIsVehicle = true;
				if (c.bIsVehicleNotGun && !c.bUnArmored && (ai.nCase != 0)) {
					ai.SetTargetArmorValues(c);
				}
			}
			if (c.bIsInfantry) {
				// Infantry that is in melee, broken or similar, bIsTi, loaded in a vehicle or
				// already final-fired gets a reset slot. Such a slot has no fire flags and does
				// not raise the counts.
				if (!c.bIsInMelee && !c.bIsBroken_OR_Desperate_OR_StunShock && !c.bIsTi && !c.bIsLoadedInVehicle && !c.bHas_Final_Fired) {
					// Normal range here is the counter's own nNormalRange. The MTR branch below
					// uses a fixed 12 instead.
					b12inch = Range <= nNormalRange;
					ai.nFP = c.Calc_oneInfantry_FirePower_ForSetCanFire(hexToHex.m_LOSHex, Range, ref ai.nFP_DRM, ref ai.nTemHindranceDRM, ref ai.bNoTerrainDRM, ref bFFMO, ref bFFNAM, ref ai.bIsFlameThrower, ref ai.bIsSniper);
					// A firepower below 1 leaves the slot unable to fire from small arms, though
					// the LATW or MTR checks may still enable it.
					if (ai.nFP >= 1) {
						ai.bFFMO = bFFMO;
						ai.bWallHedgeBocage = bFFNAM;
						ai.bCanInterdict = c.bInfantryCanInterdict(Range, bFFMO);
						ai.bCanFireAt = true;
						ai.bNormalRange = b12inch;
					}
					// A LATW is only checked for range above 0. Its result fills the vehicle-hit
					// fields, and the counters are bumped once below after all weapons are tried.
					if (c.bCanFirerLATW && Range > 0) {
						FireAttackDescription LATW = null;
						int nMTH = 0;
						c.MainGunToHit(hexToHex.m_LOSHex, Range, ActionType.Fire_LATW, ref bFFMO, ref bFFNAM, ref nMTH, ref LATW);
						// A LATW shot fills the vehicle to-hit fields and always counts as normal
						// range, but it leaves nFP unchanged.
						if (LATW.fPercent > 0) {
							ai.bWallHedgeBocage = bFFNAM;
							ai.bCanFireAt = true;
							ai.bNormalRange = true;
							ai.nVehicleToHit_FinalToHit = LATW.nFinalToHit;
							ai.fVehicleToHit_Percent = LATW.fPercent;
							ai.sDebug = LATW.sDebug;
							ai.nVehicle_FinalToKill = LATW.FinalToKill;
							ai.bWallVehicle = LATW.bWallVehicle;
						}
					}
					if (c.bCanFirerMTR(Range)) {
						FireAttackDescription MTR = null;
						ai.fInfantryToHit_Percent = c.MainGunToHit(hexToHex.m_LOSHex, Range, ActionType.Fire_MTR, ref bFFMO, ref bFFNAM, ref ai.nInfantryToHit_FinalToHit, ref MTR);
						// A successful MTR shot replaces the small-arms firepower with the MTR
						// firepower and ties interdiction to bFFMO.
						if (ai.fInfantryToHit_Percent > 0) {
							ai.nFP = MTR.firePower;
							ai.bWallHedgeBocage = bFFNAM;
							ai.bFFMO = bFFMO;
							ai.bCanInterdict = bFFMO;
							ai.bCanFireAt = true;
							ai.bNormalRange = Range <= 12;
						}
					}
					// The counts are raised once per slot, with the final bNormalRange.
					// SetCanNotFire later lowers them with this same stored flag.
					if (ai.bCanFireAt) {
						hexToHex.m_LOSHex.CanFire(fra, ai.bNormalRange);
					}
					// Hunter is used here only when set; the null case is logged above.
					if (ai.bCanFireAt && c.owningPlayer.bCPU && c.Hunter != null) {
						c.Hunter.aCanFireAtHex.Add(hexToHex);
						hexToHex.bHasEnemies = hexToHex.m_LOSHex.bHasEnemyCounters(c.Fraction);
					}
				}
			} else if (c.bIsVehicle && !c.bHas_Final_Fired) {
				float fFP = 0;
				string sNotUsed = "";
				int nMTH = 0;
				ai.nFP = 0;
				FireVehicle_Combination fvc = FireVehicle_Combination.Non;
				fvc = c.Vehicle_GetFireCombination(hexToHex.m_LOSHex, Range, TargetType.InfantryAndTank, ref b12inch, bUnarmedFire);
				FireAttackDescription MTR = null;
				if (fvc != FireVehicle_Combination.Non) {
					if (Functions.HasFireVehicle_Combination(fvc, FireVehicle_Combination.IFE)) {
						// Firepower from each MG or IFE mount in the combination is added together
						// into one nFP.
						ai.nFP += c.VehicleGet_One_MG_IFE_FirePower(Range, ActionType.Fire_IFE, bUnarmedFire, ref sNotUsed);
					}
					if (Functions.HasFireVehicle_Combination(fvc, FireVehicle_Combination.BMG)) {
						ai.nFP += c.VehicleGet_One_MG_IFE_FirePower(Range, ActionType.Fire_BMG, bUnarmedFire, ref sNotUsed);
					}
					if (Functions.HasFireVehicle_Combination(fvc, FireVehicle_Combination.TMG)) {
						ai.nFP += c.VehicleGet_One_MG_IFE_FirePower(Range, ActionType.Fire_TMG, bUnarmedFire, ref sNotUsed);
					}
					if (Functions.HasFireVehicle_Combination(fvc, FireVehicle_Combination.AAMG)) {
						ai.nFP += c.VehicleGet_One_MG_IFE_FirePower(Range, ActionType.Fire_AAMG, bUnarmedFire, ref sNotUsed);
					}
					if (Functions.HasFireVehicle_Combination(fvc, FireVehicle_Combination.RMG)) {
						ai.nFP += c.VehicleGet_One_MG_IFE_FirePower(Range, ActionType.Fire_RMG, bUnarmedFire, ref sNotUsed);
					}
					if (Functions.HasFireVehicle_Combination(fvc, FireVehicle_Combination.PRC)) {
						ai.nFP += c.VehicleGet_One_MG_IFE_FirePower(Range, ActionType.Fire_PRC, bUnarmedFire, ref sNotUsed);
					}
					if (ai.nFP > 0) {
						c.Calc_oneVehicle_FirePowerDRM_forSetCanFire(hexToHex.m_LOSHex, ref ai.nFP_DRM, ref bFFMO, ref bFFNAM);
						ai.bWallHedgeBocage = bFFNAM;
						ai.bFFMO = bFFMO;
						ai.bCanInterdict = bFFMO;
						ai.bCanFireAt = true;
						if (b12inch) {
							ai.bNormalRange = true;
						}
					}
					// HE and MTR are checked in this order, so if both hit, the MTR firepower and
					// range flag are kept.
					if (Functions.HasFireVehicle_Combination(fvc, FireVehicle_Combination.HE_Infantry)) {
						ai.fInfantryToHit_Percent = c.MainGunToHit(hexToHex.m_LOSHex, Range, ActionType.Fire_HE_Infantry, ref bFFMO, ref bFFNAM, ref ai.nInfantryToHit_FinalToHit, ref MTR);
						if (ai.fInfantryToHit_Percent > 0) {
							ai.nFP = MTR.firePower;
							ai.bWallHedgeBocage = bFFNAM;
							ai.bFFMO = bFFMO;
							ai.bCanInterdict = bFFMO;
							ai.bCanFireAt = true;
							ai.bNormalRange = Range <= 12;
						}
					}
					if (Functions.HasFireVehicle_Combination(fvc, FireVehicle_Combination.MTR)) {
						ai.fInfantryToHit_Percent = c.MainGunToHit(hexToHex.m_LOSHex, Range, ActionType.Fire_MTR, ref bFFMO, ref bFFNAM, ref ai.nInfantryToHit_FinalToHit, ref MTR);
						if (ai.fInfantryToHit_Percent > 0) {
							ai.nFP = MTR.firePower;
							ai.bWallHedgeBocage = bFFNAM;
							ai.bFFMO = bFFMO;
							ai.bCanInterdict = bFFMO;
							ai.bCanFireAt = true;
							ai.bNormalRange = Range <= 12;
						}
					}
					// HEAT takes priority over AP: when the combination holds HEAT, AP is never
					// checked, even if the HEAT shot has zero chance.
					if (Functions.HasFireVehicle_Combination(fvc, FireVehicle_Combination.HEAT)) {
						c.MainGunToHit(hexToHex.m_LOSHex, Range, ActionType.Fire_HEAT, ref bFFMO, ref bFFNAM, ref nMTH, ref MTR);
						if (MTR.fPercent > 0) {
							ai.bWallHedgeBocage = bFFNAM;
							ai.bCanFireAt = true;
							ai.bNormalRange = Range <= 12;
							ai.nVehicleToHit_FinalToHit = MTR.nFinalToHit;
							ai.fVehicleToHit_Percent = MTR.fPercent;
							ai.sDebug = MTR.sDebug;
							ai.nVehicle_FinalToKill = MTR.FinalToKill;
							ai.bWallVehicle = MTR.bWallVehicle;
						}
					} else if (Functions.HasFireVehicle_Combination(fvc, FireVehicle_Combination.AP)) {
						c.MainGunToHit(hexToHex.m_LOSHex, Range, ActionType.Fire_AP, ref bFFMO, ref bFFNAM, ref nMTH, ref MTR);
						if (MTR.fPercent > 0) {
							ai.bWallHedgeBocage = bFFNAM;
							ai.bCanFireAt = true;
							ai.bNormalRange = Range <= 12;
							ai.nVehicleToHit_FinalToHit = MTR.nFinalToHit;
							ai.fVehicleToHit_Percent = MTR.fPercent;
							ai.sDebug = MTR.sDebug;
							ai.nVehicle_FinalToKill = MTR.FinalToKill;
							ai.bWallVehicle = MTR.bWallVehicle;
						}
					}
					// The flamethrower replaces the existing firepower only when it is strictly
					// larger. Its DRM and bFFMO then come from a fresh DRM calculation.
					if (Functions.HasFireVehicle_Combination(fvc, FireVehicle_Combination.FT_Infantry) && c.bHasFT) {
						float f = c.VehicleGetFT_FirePower(hexToHex.m_LOSHex, Range, ref fFP, ref b12inch, ActionType.Fire_FT_Infantry, bUnarmedFire, ref sNotUsed);
						if (f > ai.nFP) {
							c.Calc_oneVehicle_FirePowerDRM_forSetCanFire(hexToHex.m_LOSHex, ref ai.nFP_DRM, ref bFFMO, ref bFFNAM);
							ai.nFP = f;
							ai.bFFMO = bFFMO;
							ai.bCanInterdict = bFFMO;
							ai.bCanFireAt = true;
							if (b12inch) {
								ai.bNormalRange = true;
							}
						}
					}
					// The combination is stored only for slots that can fire. Counts and the
					// Hunter list are updated once per seen hex.
					if (ai.bCanFireAt) {
						hexToHex.bHasEnemies = hexToHex.m_LOSHex.bHasEnemyCounters(c.Fraction);
						ai.fireVehicle_Combination = fvc;
						hexToHex.m_LOSHex.CanFire(fra, ai.bNormalRange);
						if (c.owningPlayer.bCPU && c.Hunter != null) {
							c.Hunter.aCanFireAtHex.Add(hexToHex);
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Uses this hex's own counters of the given side. The leader that theTable finds is discarded
	/// here; GetBestLeader returns it instead. Neutral gives 0.
	/// </summary>
	public int GetLeaderDRM(Fraction f) {
		Counter lc = null;
		switch (f) {
		case Fraction.Allied:
			return theTable.GetLeaderDRM(aAlliedCounter, ref lc);
		case Fraction.Axis:
			return theTable.GetLeaderDRM(aAxisCounter, ref lc);
		}
		return 0;
	}
	/// <summary>
	/// Returns whatever theTable.GetLeaderDRM placed in lc, which stays null for Neutral.
	/// </summary>
	public Counter GetBestLeader(Fraction f) {
		Counter lc = null;
		switch (f) {
		case Fraction.Allied:
			theTable.GetLeaderDRM(aAlliedCounter, ref lc);
			break;
		case Fraction.Axis:
			theTable.GetLeaderDRM(aAxisCounter, ref lc);
			break;
		}
		return lc;
	}
	public int GetHeroDRM(Fraction f) {
		switch (f) {
		case Fraction.Allied:
			return theTable.GetHeroDRM(aAlliedCounter);
		case Fraction.Axis:
			return theTable.GetHeroDRM(aAxisCounter);
		}
		return 0;
	}
	/// <summary>
	/// Sums the opposing side's counters in this hex, starting from 1: each infantry adds its CVP
	/// and each vehicle with an open hatch adds 2. For example, squads of CVP 3 and 2 plus one
	/// open-hatch vehicle give 1 + 3 + 2 + 2 = 8. Neutral returns 0, below the minimum of 1 for an
	/// empty hex.
	/// </summary>
	public int GetEnemyInfantryCVP(Fraction f) {
		int nSumCVP = 1;
		switch (f) {
		case Fraction.Allied:
			foreach (Counter c in aAxisCounter) {
				if (c.bIsInfantry) {
					nSumCVP += c.calc_CVP_Infantry();
				}
				if (c.bIsVehicle && c.bHatchIsOpen) {
					nSumCVP += 2;
				}
			}
			return nSumCVP;
		case Fraction.Axis:
			foreach (Counter c in aAlliedCounter) {
				if (c.bIsInfantry) {
					nSumCVP += c.calc_CVP_Infantry();
				}
				if (c.bIsVehicle && c.bHatchIsOpen) {
					nSumCVP += 2;
				}
			}
			return nSumCVP;
		}
		return 0;
	}
	/// <summary>
	/// Starts at 2 and adds calc_CVP_Vehicle(false) for each opposing vehicle in this hex. Neutral
	/// returns 0.
	/// </summary>
	public int GetEnemyVehicleCVP(Fraction f) {
		int nSumCVP = 2;
		switch (f) {
		case Fraction.Allied:
			foreach (Counter c in aAxisCounter) {
				if (c.bIsVehicle) {
					nSumCVP += c.calc_CVP_Vehicle(false);
				}
			}
			return nSumCVP;
		case Fraction.Axis:
			foreach (Counter c in aAlliedCounter) {
				if (c.bIsVehicle) {
					nSumCVP += c.calc_CVP_Vehicle(false);
				}
			}
			return nSumCVP;
		}
		return 0;
	}
	/// <summary>
	/// Same pattern as GetEnemyInfantryCVP, but uses calc_BVP_Infantry with a base of 1.
	/// </summary>
	public int nGetBPVInfantryForRotation(Fraction f) {
		int nResult = 1;
		switch (f) {
		case Fraction.Allied:
			foreach (Counter c in aAxisCounter) {
				if (c.bIsInfantry) {
					nResult += c.calc_BVP_Infantry();
				}
				if (c.bIsVehicle && c.bHatchIsOpen) {
					nResult += 2;
				}
			}
			return nResult;
		case Fraction.Axis:
			foreach (Counter c in aAlliedCounter) {
				if (c.bIsInfantry) {
					nResult += c.calc_BVP_Infantry();
				}
				if (c.bIsVehicle && c.bHatchIsOpen) {
					nResult += 2;
				}
			}
			return nResult;
		}
		return 0;
	}
	public int nGetBPVInfantryForFire(Fraction f, Front front) {
		int nResult = 1;
		// On attacking, assaulting, draw-fire and reinforce-attacking fronts, broken, desperate or
		// stunned infantry counts a third of its BVP, truncated. For example, BVP 8 adds (int)(8 /
		// 3f) = 2. On all other fronts it counts in full.
		if (front.FrontType == FrontType.Attacking || front.FrontType == FrontType.Assaulting || front.FrontType == FrontType.DrawFire || front.FrontType == FrontType.ReinforceAttacking) {
			switch (f) {
			case Fraction.Allied:
				foreach (Counter c in aAxisCounter) {
					if (c.bIsInfantry) {
						if (c.bIsBroken_OR_Desperate_OR_StunShock) {
							nResult += (int)(c.calc_BVP_Infantry() / 3f);
						} else {
							nResult += c.calc_BVP_Infantry();
						}
					}
					if (c.bIsVehicle && c.bHatchIsOpen) {
						nResult += 2;
					}
				}
				return nResult;
			case Fraction.Axis:
				foreach (Counter c in aAlliedCounter) {
					if (c.bIsInfantry) {
						if (c.bIsBroken_OR_Desperate_OR_StunShock) {
							nResult += (int)(c.calc_BVP_Infantry() / 3f);
						} else {
							nResult += c.calc_BVP_Infantry();
						}
					}
					if (c.bIsVehicle && c.bHatchIsOpen) {
						nResult += 2;
					}
				}
				return nResult;
			}
		} else {
			switch (f) {
			case Fraction.Allied:
				foreach (Counter c in aAxisCounter) {
					if (c.bIsInfantry) {
						nResult += c.calc_BVP_Infantry();
					}
					if (c.bIsVehicle && c.bHatchIsOpen) {
						nResult += 2;
					}
				}
				return nResult;
			case Fraction.Axis:
				foreach (Counter c in aAlliedCounter) {
					if (c.bIsInfantry) {
						nResult += c.calc_BVP_Infantry();
					}
					if (c.bIsVehicle && c.bHatchIsOpen) {
						nResult += 2;
					}
				}
				return nResult;
			}
		}
		return 0;
	}
	/// <summary>
	/// Starts at 20 and adds another 20 at range 1, then the BVP of each opposing vehicle. For
	/// example, one vehicle of BVP 15 at range 1 gives 55.
	/// </summary>
	public int nGetBVPVehicle(Fraction f, int nRange) {
		int nResult = 20;
		if (nRange == 1) {
			nResult += 20;
		}
		switch (f) {
		case Fraction.Allied:
			foreach (Counter c in aAxisCounter) {
				if (c.bIsVehicle) {
					nResult += c.calc_BVP_Vehicle();
				}
			}
			return nResult;
		case Fraction.Axis:
			foreach (Counter c in aAlliedCounter) {
				if (c.bIsVehicle) {
					nResult += c.calc_BVP_Vehicle();
				}
			}
			return nResult;
		}
		return 0;
	}
	/// <summary>
	/// Clears this counter's slot in every hex it sees, and decrements the can-fire counters only
	/// for slots that were able to fire. Normal range is taken from the slot's stored flag, so it
	/// matches the value used when the counters were raised.
	/// </summary>
	public void SetCanNotFire(Counter c) {
		try {
			// On a null hex nothing is cleared, and only a log line is written.
			if (!this.bIsNullHex) {
				Fraction fra = c.Fraction;
				bool b = c.owningPlayer.bCPU;
				int nNormalRange = c.nNormalRange;
				bool b12Inch = false;
				AreaInfo ai;
				foreach (LOStoHex losHex in aLOStoHex) {
					b12Inch = losHex.nRange <= nNormalRange;
					if (fra == Fraction.Allied) {
						ai = losHex.m_LOSHex.aAreaAllied[c.ID];
					} else {
						ai = losHex.m_LOSHex.aAreaAxis[c.ID];
					}
					// Only slots that were able to fire were counted by CanFire, so only those are
					// subtracted. This keeps the per-hex counts from going below what was added.
					if (ai.bCanFireAt) {
						losHex.m_LOSHex.CanNotFire(fra, ai.bNormalRange);
					}
					ai.Reset();
				}
			} else {
				Debug.Log(" Null Hex " + c.ID.ToString() + " " + c.sName + " " + this.sName);
			}
		} catch (System.Exception ex) {
			Debug.LogError(ex.Message + " " + c.ID.ToString() + " " + c.sName + " " + this.sName);
		}
	}
	/// <summary>
	/// Counts how many slots for the given ID, across the hexes seen from here, are still marked
	/// able to fire, and logs that number with the prefix s.
	/// </summary>
	private void TestCanFire(int ID, string s, Fraction f) {
		int nBad = 0;
		AreaInfo ai;
		foreach (LOStoHex losHex in aLOStoHex) {
			if (f == Fraction.Allied) {
				ai = losHex.m_LOSHex.aAreaAllied[ID];
			} else {
				ai = losHex.m_LOSHex.aAreaAxis[ID];
			}
			if (ai.bCanFireAt) {
				nBad++;
			}
		}
		Debug.Log(s + ID.ToString() + "can fire " + nBad.ToString());
	}
	/// <summary>
	/// Runs on the hex being fired at. The normal-range count is a subset of the total count, and
	/// CanNotFire must be called with the same flag to undo it.
	/// </summary>
	private void CanFire(Fraction f, bool bNormalRange) {
		switch (f) {
		case Fraction.Allied:
			m_nAlliedCanFire += 1;
			if (bNormalRange) {
				m_nAlliedCanFireNormalRange += 1;
			}
			break;
		case Fraction.Axis:
			m_nAxisCanFire += 1;
			if (bNormalRange) {
				m_nAxisCanFireNormalRange += 1;
			}
			break;
		}
	}
}
