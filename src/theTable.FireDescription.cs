/*
 * Estimates the outcome of fire by an infantry counter's DC weapon at a target hex and formats the
 * estimate, with other fire data, as rich-text strings of sprite, size and color tags.
 * Calc_FirePower_DC gets the firer's firepower from the counter and sums modifiers from hindrance,
 * hill, smoke and the firer's and target's movement. When a description is requested, it converts
 * IFT result percentages for each kind of target in the hex into lines under an "Aiming" heading.
 * The static helpers turn enum or integer values (hindrance codes, armor facings, range modifiers,
 * armor factors, gun size, rate of fire, DRM counts) into sprite tags, and two formatters print
 * probabilities as tab-ended percent text. Calc_FirePower_DC hands its results back through ref
 * parameters, so callers read FirePower, FirePowerVsConcealed, nFinalDRM and the flags after the
 * call returns.
 */
using System.Collections.Generic;
using UnityEngine;
using myFunctions;

public partial class theTable
{
	/// <summary>
	/// Returns the DC firepower and fills the ref outputs. FirePower is reset to 0, but
	/// FirePowerVsConcealed is only added to and sDebugDRM is only appended to, so the caller must
	/// set both before the call. bImuneToCowering and bInexperienced are only ever set to true
	/// here, never cleared.
	/// </summary>
	public float Calc_FirePower_DC(ref string sDebugDRM, Hex hTarget, int nRange, Counter DC_Firer, ref pSmallWeapon pDC, Types.ActionType TargetMoveActionType, Types.ActionType FireActionType, ref float FirePower, ref float FirePowerVsConcealed, ref int nFinalDRM, ref bool bImuneToCowering, ref bool bInexperienced, bool bIsFirstFire, ref string sFireDescription, bool bWithFireDescription)
	{
		// Cleared first so that both the early return and a call with bWithFireDescription false
		// leave an empty description.
		sFireDescription = "";
		// Any action other than Fire_DC, or a missing firer, logs the reason and returns 0 without
		// touching nFinalDRM or the other ref outputs.
		if (FireActionType != Types.ActionType.Fire_DC || DC_Firer == null)
		{
			Debug.Log("not ActionType.Fire_DC or null ");
			if (DC_Firer == null)
			{
				Debug.Log("DC_Firer = null ");
			}
			if (FireActionType != Types.ActionType.Fire_DC)
			{
				Debug.Log("FireActionType != ActionType.Fire_DC " + FireActionType.ToString());
			}
			return 0f;
		}
		string sInfantryDescription = "";
		string sHindranceDRM = "";
		float ConcealedDRM = 0f;
		int nStunDRM = 0;
		int nHill = 0;
		bool bRunDRM = false;
		bool bPinDRM = false;
		bool bCowerDRM = false;
		bool bLongRangeDRM = false;
		bool bInvDRM = false;
		int nHard = 0;
		bool bFFMO = false;
		bool bFFMODRM = false;
		bool bHill = false;
		bool bTarget_is_Concealed = false;
		bool bDefilade = false;
		bool bPN = false;
		bool bHM = false;
		bool bHS = false;
		bool bIsFVG = false;
		bool bIsCVG = false;
		bool bIsVHarassment = false;
		bool bFFNAM = false;
		FirePower = 0f;
		string sSmoke = "";
		string sSmokeDirect = "";
		string sSmokeGun = "";
		// Stays null unless the hex holds an enemy vehicle outside melee. On first fire the
		// vehicle must also have bIsFirstFireAt set.
		Counter theTargetVehicle = null;
		Hex FirerHex = DC_Firer.actualCounterHex;
		Types.Fraction DC_Firer_Fraction = DC_Firer.Fraction;
		if (hTarget.bHasEnemyVehicle(DC_Firer_Fraction) && !hTarget.bIsMelee)
		{
			if (bIsFirstFire)
			{
				if (hTarget.TheVehicleInHex.bIsFirstFireAt)
				{
					theTargetVehicle = hTarget.TheVehicleInHex;
				}
			}
			else
			{
				theTargetVehicle = hTarget.TheVehicleInHex;
			}
			// Sorts the vehicle into one class, testing in order: gun (bIsFVG); AFV with riders
			// (bIsCVG, plus harassment if its hatch is open); AFV with open hatch (harassment,
			// plus bInvDRM if it carries passengers); unarmored (bHM, plus bInvDRM if it carries
			// passengers).
			if (theTargetVehicle != null)
			{
				if (theTargetVehicle.bIsGun)
				{
					bIsFVG = true;
				}
				else if (theTargetVehicle.bIsAFV && theTargetVehicle.bHasLoadedRiders)
				{
					bIsCVG = true;
					if (theTargetVehicle.bHatchIsOpen)
					{
						bIsVHarassment = true;
					}
				}
				else if (theTargetVehicle.bIsAFV && theTargetVehicle.bHatchIsOpen)
				{
					bIsVHarassment = true;
					if (theTargetVehicle.bHasLoadedPassengers)
					{
						bInvDRM = true;
					}
				}
				else if (theTargetVehicle.bUnArmored)
				{
					if (theTargetVehicle.bHasLoadedPassengers)
					{
						bInvDRM = true;
					}
					bHM = true;
				}
				else
				{
					// Any other vehicle, such as an AFV with a closed hatch and no riders, is
					// dropped. It then adds no weight to the overall percentage and gets no
					// description line.
					theTargetVehicle = null;
				}
			}
		}
		// Only unbroken infantry that can fire gets firepower. Otherwise FirePower stays 0, yet
		// the modifiers and the description are still built.
		if (DC_Firer.bIsInfantry && !DC_Firer.pInfantry.bIsBroken_OR_Desperate && DC_Firer.bCanFire_DC)
		{
			FirePower = DC_Firer.Get_Infantry_DC_FirePowerAtRange(ref pDC, FireActionType, nRange, ref ConcealedDRM, bIsFirstFire, "Calc_FirePower_DC", ref sInfantryDescription, bWithFireDescription);
			// The value the call returns through ConcealedDRM is added to, not assigned to,
			// FirePowerVsConcealed.
			FirePowerVsConcealed += ConcealedDRM;
			// Range beyond 1 only turns on the long-range icon in the display. It does not change
			// nFinalDRM here.
			if (nRange > 1)
			{
				bLongRangeDRM = true;
			}
			// A running firer adds +1 only when it actually has firepower. A firer with 0
			// firepower gets neither the modifier nor the icon.
			if (DC_Firer.bIsRunning && FirePower > 0f)
			{
				bRunDRM = true;
			}
			if (DC_Firer.bIsLeader)
			{
				bImuneToCowering = true;
			}
			if (DC_Firer.bInexperienced)
			{
				bInexperienced = true;
			}
		}
		// Returns the hindrance modifier and sets bFFMO, bDefilade, bPN and bHill. It also writes
		// the hindrance code string that sGetHindranceString later turns into sprites.
		int nHindranceTo = FirerHex.GetHindranceTo(hTarget, ref bFFMO, ref bDefilade, ref bPN, ref sHindranceDRM, ref bHill, Types.ActionType.undefinded);
		// The terrain value is later passed through getWallHedgeTerrain. It feeds only the
		// no-cover test below and is never added to nFinalDRM.
		nHard = hTarget.getTerrainDRM(ref bTarget_is_Concealed, Types.ActionType.undefinded);
		int nDirectSmokeDrm = 0;
		int nGunSmokeDrm = 0;
		GetSmokeDRM(FirerHex, hTarget, ref nDirectSmokeDrm, ref nGunSmokeDrm, ref sSmokeDirect, ref sSmokeGun);
		// A hill adds exactly 1, however it was found.
		if (bHill)
		{
			nHill = 1;
		}
		nHard = getWallHedgeTerrain(hTarget, nHard, bFFMO, bDefilade, bPN, ref bHS, ref sSmoke);
		if (nHindranceTo != 0)
		{
			sDebugDRM += " Hindrance:" + nHindranceTo;
		}
		if (bHill)
		{
			sDebugDRM += " Hill" + nHill;
		}
		if (nDirectSmokeDrm + nGunSmokeDrm > 0)
		{
			// The two smoke values are joined as text, not summed: direct 1 and gun 2 log "
			// Smoke12".
			sDebugDRM += " Smoke" + nDirectSmokeDrm + nGunSmokeDrm;
		}
		// Example: hindrance 1, a hill and direct smoke 2 give 1+1+2+0 = 4, and a running firer
		// raises it to 5.
		nFinalDRM = nHindranceTo + nHill + nDirectSmokeDrm + nGunSmokeDrm;
		if (bRunDRM)
		{
			nFinalDRM++;
			sDebugDRM += " Run+1";
		}
		// Applies only to first fire at infantry that is running, moving or assault-moving. With
		// no hindrance, smoke, terrain, concealment or hill it takes -1 (FFMO), and any movement
		// except assault move takes another -1 (FFNAM). A target running in the open with no other
		// modifiers ends at -2; one assault-moving there ends at -1.
		if (bIsFirstFire && (TargetMoveActionType == Types.ActionType.RunInfantry || TargetMoveActionType == Types.ActionType.MoveInfantry || TargetMoveActionType == Types.ActionType.AssaultMoveInfantry))
		{
			if (nHindranceTo + nDirectSmokeDrm + nGunSmokeDrm + nHard == 0 && !bTarget_is_Concealed && !bHill)
			{
				nFinalDRM--;
				sDebugDRM += " FFMO-1";
				bFFMODRM = true;
			}
			if (TargetMoveActionType != Types.ActionType.AssaultMoveInfantry)
			{
				nFinalDRM--;
				sDebugDRM += " FFNAM-1";
				bFFNAM = true;
			}
		}
		if (bWithFireDescription)
		{
			// The vehicle counts as one weighted target in the overall percentage, alongside each
			// infantry counter.
			int nVehicle = 0;
			float fVehiclePercent = 0f;
			float fVehicleIFTPercent = 0f;
			if (theTargetVehicle != null)
			{
				nVehicle = 1;
				// A concealed vehicle is fired at with FirePowerVsConcealed. fVehiclePercent uses
				// the IFT table for a gun and the vehicle line for an unarmored vehicle; for the
				// other classes it stays 0.
				if (theTargetVehicle.bConcealed)
				{
					if (bIsFVG)
					{
						fVehiclePercent = getIFTResultPercent(FirePowerVsConcealed, nFinalDRM);
					}
					else if (bHM)
					{
						fVehiclePercent = getVehicleLinePercent(FirePowerVsConcealed, nFinalDRM);
					}
					// The plain IFT chance, used below for the line about passengers (bInvDRM).
					fVehicleIFTPercent = getIFTResultPercent(FirePowerVsConcealed, nFinalDRM);
				}
				else
				{
					if (bIsFVG)
					{
						fVehiclePercent = getIFTResultPercent(FirePower, nFinalDRM);
					}
					else if (bHM)
					{
						fVehiclePercent = getVehicleLinePercent(FirePower, nFinalDRM);
					}
					fVehicleIFTPercent = getIFTResultPercent(FirePower, nFinalDRM);
				}
			}
			float fConcealedPercent = getIFTResultPercent(FirePowerVsConcealed, nFinalDRM);
			// Counters manning a gun are left out of both lists. A crewed gun is covered only
			// through the vehicle line.
			List<Counter> aConcealed = hTarget.aEnemy_Concealed_InfantryCounter_NotManningGun(DC_Firer_Fraction);
			int nConcealed = aConcealed.Count;
			float fNonConcealedPercent = getIFTResultPercent(FirePower, nFinalDRM);
			List<Counter> aNonConcealed = hTarget.aEnemy_Non_Concealed_InfantryCounter_NotManningGun(DC_Firer_Fraction);
			int nNonConcealed = aNonConcealed.Count;
			// Averages the target chances weighted by count. Example: a vehicle at 0.5, two
			// concealed counters at 0.2 and one other at 0.4 give (0.5 + 0.4 + 0.4) / 4 = 0.325.
			float fPercent = ((float)nVehicle * fVehiclePercent + (float)nConcealed * fConcealedPercent + (float)nNonConcealed * fNonConcealedPercent) / (float)(nVehicle + nConcealed + nNonConcealed);
			// This icon suffix starts with a space and is appended unchanged to every target line
			// below.
			string sDRMDisplay = " ";
			if (bFFMODRM)
			{
				sDRMDisplay += "<sprite=" + (int)Types.FireSymbolType.FireOnRunningNoCover + ">";
			}
			if (bFFNAM)
			{
				sDRMDisplay += "<sprite=" + (int)Types.FireSymbolType.FireOnRunningGreen + ">";
			}
			if (nStunDRM > 0)
			{
				sDRMDisplay += sStunDRM(nStunDRM);
			}
			if (bRunDRM)
			{
				sDRMDisplay += "<sprite=" + (int)Types.FireSymbolType.Running + ">";
			}
			if (bCowerDRM)
			{
				sDRMDisplay += "<sprite=" + 145 + "><sprite=" + 145 + ">";
			}
			if (bLongRangeDRM)
			{
				sDRMDisplay += sLongRange();
			}
			if (bPinDRM)
			{
				sDRMDisplay = sDRMDisplay + sPinDRM() + sPinDRM();
			}
			// The first line holds the overall chance, the firer's flag and the infantry
			// description from the firepower call, followed by the translated "Aiming" heading.
			string sDescription = OverAllPercentToString(fPercent);
			sDescription = sDescription + Functions.sGetFlagSymbol(DC_Firer) + " " + sInfantryDescription;
			HeadLine(ref sDescription, "Aiming");
			// Writes one line for each class the vehicle fits, so one vehicle can produce two
			// lines. An unarmored vehicle with passengers gets a bHM line and a passenger line; an
			// AFV with riders and an open hatch gets a crew line and a rider line.
			if (theTargetVehicle != null)
			{
				if (theTargetVehicle.bUnArmored)
				{
					sDescription += PercentToString(fVehiclePercent);
					sDescription += Functions.sGetFlagSymbol(theTargetVehicle);
					sDescription += sDRMDisplay;
					sDescription += sGetHindranceString(sSmokeDirect);
					if (bHill)
					{
						sDescription += "<sprite=" + (int)Types.FireSymbolType.HighAdvantage + ">";
					}
					sDescription += sGetHindranceString(sHindranceDRM);
					sDescription += sGetHindranceString(sSmokeGun);
					if (theTargetVehicle.bConcealed)
					{
						sDescription += sConcealed();
					}
					sDescription += sNewLine;
				}
				if (bIsFVG)
				{
					sDescription += PercentToString(fVehiclePercent);
					sDescription += Functions.sGetFlagSymbol(theTargetVehicle.theCrewMannedBy);
					sDescription += sDRMDisplay;
					sDescription += sGetHindranceString(sSmokeDirect);
					if (bHill)
					{
						sDescription += "<sprite=" + (int)Types.FireSymbolType.HighAdvantage + ">";
					}
					sDescription += sGetHindranceString(sHindranceDRM);
					sDescription += sGetHindranceString(sSmokeGun);
					if (theTargetVehicle.bConcealed)
					{
						sDescription += sConcealed();
					}
					sDescription += sNewLine;
				}
				// The crew line uses fNonConcealedPercent, the chance at plain FirePower, even
				// when the vehicle itself is concealed.
				if (theTargetVehicle.bIsAFV && theTargetVehicle.bHatchIsOpen)
				{
					sDescription += PercentToString(fNonConcealedPercent);
					sDescription += sGetCrewFlagSymbol(theTargetVehicle);
					sDescription += sDRMDisplay;
					sDescription += sGetHindranceString(sSmokeDirect);
					if (bHill)
					{
						sDescription += "<sprite=" + (int)Types.FireSymbolType.HighAdvantage + ">";
					}
					sDescription += sGetHindranceString(sHindranceDRM);
					sDescription += sGetHindranceString(sSmokeGun);
					if (theTargetVehicle.bConcealed)
					{
						sDescription += sConcealed();
					}
					sDescription += sNewLine;
				}
				if (bIsCVG)
				{
					sDescription += PercentToString(fNonConcealedPercent);
					sDescription += sGetPassengerFlagSymbol(theTargetVehicle);
					sDescription += sDRMDisplay;
					sDescription += sGetHindranceString(sSmokeDirect);
					if (bHill)
					{
						sDescription += "<sprite=" + (int)Types.FireSymbolType.HighAdvantage + ">";
					}
					sDescription += sGetHindranceString(sHindranceDRM);
					sDescription += sGetHindranceString(sSmokeGun);
					if (theTargetVehicle.bConcealed)
					{
						sDescription += sConcealed();
					}
					sDescription += sNewLine;
				}
				// The passenger line uses fVehicleIFTPercent, which was computed with
				// FirePowerVsConcealed when the vehicle is concealed.
				if (bInvDRM)
				{
					sDescription += PercentToString(fVehicleIFTPercent);
					sDescription += sGetPassengerFlagSymbol(theTargetVehicle);
					sDescription += sDRMDisplay;
					sDescription += sGetHindranceString(sSmokeDirect);
					if (bHill)
					{
						sDescription += "<sprite=" + (int)Types.FireSymbolType.HighAdvantage + ">";
					}
					sDescription += sGetHindranceString(sHindranceDRM);
					sDescription += sGetHindranceString(sSmokeGun);
					if (theTargetVehicle.bConcealed)
					{
						sDescription += sConcealed();
					}
					sDescription += sNewLine;
				}
			}
			if (nNonConcealed > 0)
			{
				sDescription += PercentToString(fNonConcealedPercent);
				foreach (Counter item in aNonConcealed)
				{
					sDescription += Functions.sGetFlagSymbol(item);
				}
				sDescription += sDRMDisplay;
				sDescription += sGetHindranceString(sSmokeDirect);
				if (bHill)
				{
					sDescription += "<sprite=" + (int)Types.FireSymbolType.HighAdvantage + ">";
				}
				sDescription += sGetHindranceString(sHindranceDRM);
				sDescription += sGetHindranceString(sSmokeGun);
				sDescription += sNewLine;
			}
			// The concealed group always comes last and gets no sNewLine. Its concealed marker
			// sits right after the direct smoke icons rather than at the end of the line.
			if (nConcealed > 0)
			{
				sDescription += PercentToString(fConcealedPercent);
				foreach (Counter item2 in aConcealed)
				{
					sDescription += Functions.sGetFlagSymbol(item2);
				}
				sDescription += sDRMDisplay;
				sDescription += sGetHindranceString(sSmokeDirect);
				sDescription += sConcealed();
				if (bHill)
				{
					sDescription += "<sprite=" + (int)Types.FireSymbolType.HighAdvantage + ">";
				}
				sDescription += sGetHindranceString(sHindranceDRM);
				sDescription += sGetHindranceString(sSmokeGun);
			}
			sDescription = Functions.RemoveLastChar(sDescription);
			sDescription = Functions.RemoveLastChar(sDescription);
			sDescription += sGetOutOfAmmoPercentShellGun(DC_Firer, FireActionType, pDC);
			sFireDescription = sDescription;
		}
		return FirePower;
	}

	/// <summary>
	/// Builds a fixed line of three unknown "?%" chances, each followed by a sprite. The last two
	/// sit inside a 70% size grey span.
	/// </summary>
	public static string sGetConcealedChances()
	{
		return string.Concat(" ", "?%<sprite=", 404, ">", "<size=70%><color=#CECECE>", "?%<sprite=", 442, ">", "?%<sprite=", 403, ">", "</color></size>");
	}

	/// <summary>
	/// Needs theVehicle.pTank. Returns an empty string unless the sN flag is set.
	/// </summary>
	public string sGetWooferString(Counter theVehicle)
	{
		if (theVehicle.pTank.vehicleValuesInput.sN)
		{
			// The shown chance is the product of the two getLowerThanPercent results. If they were
			// 0.5 and 0.4, the line would start with "20%".
			string sWoofer = PercentToString(getLowerThanPercent(10) * getLowerThanPercent(theVehicle.pTank.vehicleValuesInput.SmokeDispenser)) + "<sprite=" + (int)Types.FireSymbolType.Woofer + ">";
			return sWoofer + " " + sBullets(7) + System.Environment.NewLine;
		}
		return "";
	}

	/// <summary>
	/// Rounds to the nearest whole percent by adding 0.005, scaling by 100 and truncating. Example:
	/// 0.4567 gives 46.17, printed as "46%".
	/// </summary>
	public static string PercentToString(float fPercent)
	{
		// An exact 1 is lowered to 0.98, so a certain result prints as "98%" rather than "100%".
		if (fPercent == 1f)
		{
			fPercent = 0.98f;
		}
		fPercent += 0.005f;
		fPercent *= 100f;
		string text = ((int)fPercent).ToString() + "%";
		// Single-digit results such as "3%" get two spaces before the tab, so the columns of the
		// following lines stay aligned.
		if (text.Length < 3)
		{
			text += "  ";
		}
		text += "\t";
		return text;
	}

	/// <summary>
	/// Same rounding and padding as PercentToString but without the 0.98 cap, so an exact 1 prints
	/// as "100%".
	/// </summary>
	public static string OverAllPercentToString(float fPercent)
	{
		fPercent += 0.005f;
		fPercent *= 100f;
		string text = ((int)fPercent).ToString() + "%";
		if (text.Length < 3)
		{
			text += "  ";
		}
		text += "\t";
		return text;
	}

	/// <summary>
	/// Every side that is not Allied gets the German sprite. For Allied, the sprite follows
	/// m_AlliedNation, and any nation other than Russian or American returns the literal "Error".
	/// </summary>
	public string sGetNatinalitySymbol(Types.Fraction f)
	{
		if (f != Types.Fraction.Allied)
		{
			return "<sprite=" + (int)Types.FireSymbolType.German + ">";
		}
		if (m_AlliedNation == Types.Nationality.Russian)
		{
			return "<sprite=" + (int)Types.FireSymbolType.Russian + ">";
		}
		if (m_AlliedNation == Types.Nationality.American)
		{
			return "<sprite=" + (int)Types.FireSymbolType.American + ">";
		}
		return "Error";
	}

	private static string sGetHightAdvantageString(bool bHighAdvantage)
	{
		if (bHighAdvantage)
		{
			return "<sprite=" + (int)Types.FireSymbolType.HighAdvantage + ">";
		}
		return "";
	}

	/// <summary>
	/// Turns each character of the hindrance code string into one sprite, keeping order and
	/// repeats: "OS" gives the orchard sprite then the smoke sprite. Characters with no case are
	/// skipped, and an empty string returns an empty string.
	/// </summary>
	private static string sGetHindranceString(string sHindranceDRM)
	{
		string text = "";
		if (sHindranceDRM != "")
		{
			string sHindranceCodes = sHindranceDRM;
			for (int i = 0; i < sHindranceCodes.Length; i++)
			{
				switch (sHindranceCodes[i])
				{
				case 'O':
					text += "<sprite=" + (int)Types.FireSymbolType.Orchard + ">";
					break;
				case 'G':
					text += "<sprite=" + (int)Types.FireSymbolType.Grain + ">";
					break;
				case 'R':
					text += "<sprite=" + (int)Types.FireSymbolType.Rock + ">";
					break;
				case 'M':
					text += "<sprite=" + (int)Types.FireSymbolType.Marsh + ">";
					break;
				case 'Y':
					text += "<sprite=" + (int)Types.FireSymbolType.GrayveYard + ">";
					break;
				case 'B':
					text += "<sprite=" + (int)Types.FireSymbolType.Brush + ">";
					break;
				case 'D':
					text += "<sprite=" + (int)Types.FireSymbolType.Debris + ">";
					break;
				case 'F':
					text += "<sprite=" + (int)Types.FireSymbolType.Debris + ">";
					break;
				case 'S':
					text += "<sprite=" + (int)Types.FireSymbolType.Smoke + ">";
					break;
				case 'T':
					text += "<sprite=" + (int)Types.FireSymbolType.Hindrance_Tank + ">";
					break;
				case 'L':
					text += "<sprite=" + (int)Types.FireSymbolType.Hindrance_AssaultGun + ">";
					break;
				case 'U':
					text += "<sprite=" + (int)Types.FireSymbolType.Hindrance_Truck + ">";
					break;
				case 'H':
					text += "<sprite=" + (int)Types.FireSymbolType.Hindrance_Halftrack + ">";
					break;
				case 'C':
					text += "<sprite=" + (int)Types.FireSymbolType.Hindrance_ArmoredCar + ">";
					break;
				case 'K':
					text += "<sprite=" + (int)Types.FireSymbolType.Hindrance_AATruck + ">";
					break;
				}
			}
		}
		return text;
	}

	/// <summary>
	/// Front, Side and Rear map to turret sprites, and non maps to a fixed sprite index. Any other
	/// value leaves the index at 0.
	/// </summary>
	public static string sTurretArmorDisplay(Types.Target_TCAarmor Target_TCAarmor)
	{
		int nSprite = 0;
		switch (Target_TCAarmor)
		{
		case Types.Target_TCAarmor.Front:
			nSprite = (int)Types.FireSymbolType.Turret_F;
			break;
		case Types.Target_TCAarmor.Side:
			nSprite = (int)Types.FireSymbolType.Turret_S;
			break;
		case Types.Target_TCAarmor.Rear:
			nSprite = (int)Types.FireSymbolType.Turret_R;
			break;
		case Types.Target_TCAarmor.non:
			nSprite = 76;
			break;
		}
		return "<sprite=" + nSprite + ">";
	}

	/// <summary>
	/// Same mapping as sTurretArmorDisplay, using hull sprites instead of turret sprites.
	/// </summary>
	public static string sHullArmorDisplay(Types.Target_VCAarmor Target_VCAarmor)
	{
		int nSprite = 0;
		switch (Target_VCAarmor)
		{
		case Types.Target_VCAarmor.Front:
			nSprite = (int)Types.FireSymbolType.Hull_F;
			break;
		case Types.Target_VCAarmor.Side:
			nSprite = (int)Types.FireSymbolType.Hull_S;
			break;
		case Types.Target_VCAarmor.Rear:
			nSprite = (int)Types.FireSymbolType.Hull_R;
			break;
		case Types.Target_VCAarmor.non:
			nSprite = 76;
			break;
		}
		return "<sprite=" + nSprite + ">";
	}

	/// <summary>
	/// Positive modifiers 1 to 3 get green distance sprites and -1 to -5 get red ones; any other
	/// value returns an empty string. A modifier of 0 shows the empty flag, except when turretArmor
	/// is 99, the armor value sGetArmorSprite shows as Unarmored.
	/// </summary>
	public static string sGunSizeRange_ToKillDRM(int nRange_ToKillDRM, int turretArmor)
	{
		string text = "";
		switch (nRange_ToKillDRM)
		{
		case 0:
			if (turretArmor != 99)
			{
				text += "<sprite=" + (int)Types.FireSymbolType.emptyFlag + ">";
			}
			break;
		case 1:
			text += "<sprite=" + (int)Types.FireSymbolType.Distance_1_Green + ">";
			break;
		case 2:
			text += "<sprite=" + (int)Types.FireSymbolType.Distance_2_Green + ">";
			break;
		case 3:
			text += "<sprite=" + (int)Types.FireSymbolType.Distance_3_Green + ">";
			break;
		case -1:
			text += "<sprite=" + (int)Types.FireSymbolType.Distance_1_Red + ">";
			break;
		case -2:
			text += "<sprite=" + (int)Types.FireSymbolType.Distance_2_Red + ">";
			break;
		case -3:
			text += "<sprite=" + (int)Types.FireSymbolType.Distance_3_Red + ">";
			break;
		case -4:
			text += "<sprite=" + (int)Types.FireSymbolType.Distance_4_Red + ">";
			break;
		case -5:
			text += "<sprite=" + (int)Types.FireSymbolType.Distance_5_Red + ">";
			break;
		}
		return text;
	}

	/// <summary>
	/// Right-facing variant of sGunSizeRange_ToKillDRM. Here a modifier of 0 always shows the empty
	/// flag.
	/// </summary>
	public static string sGunSizeRange_ToKillDRM_Right(int nRange_ToKillDRM)
	{
		string text = "";
		switch (nRange_ToKillDRM)
		{
		case 0:
			text += "<sprite=" + (int)Types.FireSymbolType.emptyFlag + ">";
			break;
		case 1:
			text += "<sprite=" + (int)Types.FireSymbolType.Distance_1_Green_Right + ">";
			break;
		case 2:
			text += "<sprite=" + (int)Types.FireSymbolType.Distance_2_Green_Right + ">";
			break;
		case 3:
			text += "<sprite=" + (int)Types.FireSymbolType.Distance_3_Green_Right + ">";
			break;
		case -1:
			text += "<sprite=" + (int)Types.FireSymbolType.Distance_1_Red_Right + ">";
			break;
		case -2:
			text += "<sprite=" + (int)Types.FireSymbolType.Distance_2_Red_Right + ">";
			break;
		case -3:
			text += "<sprite=" + (int)Types.FireSymbolType.Distance_3_Red_Right + ">";
			break;
		case -4:
			text += "<sprite=" + (int)Types.FireSymbolType.Distance_4_Red_Right + ">";
			break;
		case -5:
			text += "<sprite=" + (int)Types.FireSymbolType.Distance_5_Red_Right + ">";
			break;
		}
		return text;
	}

	/// <summary>
	/// Only the listed armor factors have sprites, with 99 shown as Unarmored. Any other value,
	/// such as 5, yields sprite index 0.
	/// </summary>
	public static string sGetArmorSprite(int af)
	{
		int nSprite = 0;
		switch (af)
		{
		case 0:
			nSprite = (int)Types.FireSymbolType.AF_0;
			break;
		case 1:
			nSprite = (int)Types.FireSymbolType.AF_1;
			break;
		case 2:
			nSprite = (int)Types.FireSymbolType.AF_2;
			break;
		case 3:
			nSprite = (int)Types.FireSymbolType.AF_3;
			break;
		case 4:
			nSprite = (int)Types.FireSymbolType.AF_4;
			break;
		case 6:
			nSprite = (int)Types.FireSymbolType.AF_6;
			break;
		case 8:
			nSprite = (int)Types.FireSymbolType.AF_8;
			break;
		case 11:
			nSprite = (int)Types.FireSymbolType.AF_11;
			break;
		case 14:
			nSprite = (int)Types.FireSymbolType.AF_14;
			break;
		case 18:
			nSprite = (int)Types.FireSymbolType.AF_18;
			break;
		case 26:
			nSprite = (int)Types.FireSymbolType.AF_26;
			break;
		case 99:
			nSprite = (int)Types.FireSymbolType.Unarmored;
			break;
		}
		return "<sprite=" + nSprite + ">";
	}

	/// <summary>
	/// Translates the title through world.Localization and appends it in a 50% size, dark-colored
	/// span that always ends with a line break. A non-empty description also gets a break before
	/// the title, so the heading starts on its own line.
	/// </summary>
	public void HeadLine(ref string sDescription, string sTitel)
	{
		sTitel = world.Localization.Translate(world.gameObject, Types.Translation_Type.Label_Text, sTitel);
		if (sDescription != "")
		{
			sDescription = sDescription + "<size=50%><color=#001F33>" + System.Environment.NewLine + sTitel + System.Environment.NewLine + "</color></size>";
		}
		else
		{
			sDescription = sDescription + "<size=50%><color=#001F33>" + sTitel + System.Environment.NewLine + "</color></size>";
		}
	}

	/// <summary>
	/// The flags are tested in order PSK, PF, Bazooka, ATR, and the first one set picks the end and
	/// barrel sprites. A weapon with none set returns an empty string.
	/// </summary>
	public static string sGetLATWSymbol(pSmallWeapon pLATW)
	{
		string text = "";
		string text2 = "";
		if (pLATW.bIsPSK)
		{
			text = text + "<sprite=" + (int)Types.FireSymbolType.PSK_End + ">" + text2 + "<sprite=" + (int)Types.FireSymbolType.PSK_Barrel + ">";
		}
		else if (pLATW.bIsPF)
		{
			text = text + "<sprite=" + (int)Types.FireSymbolType.PF_End + ">" + text2 + "<sprite=" + (int)Types.FireSymbolType.PF_Barrel + ">";
		}
		else if (pLATW.bIsBazooka)
		{
			text = text + "<sprite=" + (int)Types.FireSymbolType.BAZ_End + ">" + text2 + "<sprite=" + (int)Types.FireSymbolType.BAZ_Barrel + ">";
		}
		else if (pLATW.bIsATR)
		{
			text = text + "<sprite=" + (int)Types.FireSymbolType.ATR_End + ">" + text2 + "<sprite=" + (int)Types.FireSymbolType.ATR_Barrel + ">";
		}
		return text;
	}

	/// <summary>
	/// Both LATW actions return the literal "LATW" before any other check.
	/// </summary>
	public static string sGetGunSymbol(Counter cFirer, Types.ActionType FireActionType, pSmallWeapon pMTR)
	{
		string text = "";
		if (FireActionType == Types.ActionType.Fire_LATW || FireActionType == Types.ActionType.Fire_LATW_OutDoor)
		{
			return "LATW";
		}
		// An infantry mortar or smoke shot draws the weapon's malfunction text between a barrel
		// end and a short barrel, then a reload sprite. Rate_1, Rate_2 and Rate_3 show 17%, 33%
		// and 50%; any other rate adds no figure. With a null pMTR the result is an empty string.
		if (cFirer.bIsInfantry && (FireActionType == Types.ActionType.Fire_MTR || FireActionType == Types.ActionType.Fire_Smoke))
		{
			if (pMTR != null)
			{
				text = "<sprite=" + (int)Types.FireSymbolType.Barrel_End + ">";
				// Opens a voffset and two nested 70% size tags. The two size closes and the
				// voffset close below must stay in step with these.
				text += "<voffset=0.15em><size=70%>";
				text += Functions.sBreakDownToString(pMTR.Malfunction);
				text += "</size></voffset>";
				text = text + "<sprite=" + (int)Types.FireSymbolType.Barrel_Short + ">";
				text += "<voffset=0.15em><size=70%>";
				text += "<size=70%>";
				text = text + "<sprite=" + (int)Types.FireSymbolType.Reload + ">";
				switch (pMTR.RateType)
				{
				case Types.RateType.Rate_1:
					text += "17%";
					break;
				case Types.RateType.Rate_2:
					text += "33%";
					break;
				case Types.RateType.Rate_3:
					text += "50%";
					break;
				}
				text += "</size>";
				text += "</size></voffset>";
			}
			else
			{
				Debug.Log("pMTR = null");
			}
			return text;
		}
		// Every other firer, including infantry with any other action, goes through pTank here, so
		// the counter must have one.
		VehicleValuesInput vehicleValuesInput = cFirer.pTank.vehicleValuesInput;
		Types.GunSize gunSize = vehicleValuesInput.GunSize;
		// When the main armament must use intensive fire, hot barrel sprites and the
		// intensive-fire malfunction text are shown in dark red, and no reload rate is added.
		if (cFirer.pTank.bMustIntensive_Fire_MA)
		{
			text = "<sprite=" + (int)Types.FireSymbolType.Barrel_Hot_End + ">";
			text += "<voffset=0.15em><size=70%><color=#571B21>";
			text += Functions.sBreakDownToString(vehicleValuesInput.GunIntensiveFireMalfunction);
			text += "</color>";
			text += "</size></voffset>";
			switch (gunSize)
			{
			case Types.GunSize.Normal:
				text = text + "<sprite=" + (int)Types.FireSymbolType.Barrel_Hot_Normal + ">";
				break;
			case Types.GunSize.Short:
				text = text + "<sprite=" + (int)Types.FireSymbolType.Barrel_Hot_Short + ">";
				break;
			case Types.GunSize.Long:
				text = text + "<sprite=" + (int)Types.FireSymbolType.Barrel_Hot_Long + ">";
				break;
			case Types.GunSize.VeryLong:
				text = text + "<sprite=" + (int)Types.FireSymbolType.Barrel_Hot_VeryLong + ">";
				break;
			}
		}
		else
		{
			text = "<sprite=" + (int)Types.FireSymbolType.Barrel_End + ">";
			text += "<voffset=0.15em><size=70%>";
			text += Functions.sBreakDownToString(vehicleValuesInput.GunMalfunction);
			text += "</size></voffset>";
			switch (gunSize)
			{
			case Types.GunSize.Normal:
				text = text + "<sprite=" + (int)Types.FireSymbolType.Barrel_Normal + ">";
				break;
			case Types.GunSize.Short:
				text = text + "<sprite=" + (int)Types.FireSymbolType.Barrel_Short + ">";
				break;
			case Types.GunSize.Long:
				text = text + "<sprite=" + (int)Types.FireSymbolType.Barrel_Long + ">";
				break;
			case Types.GunSize.VeryLong:
				text = text + "<sprite=" + (int)Types.FireSymbolType.Barrel_VeryLong + ">";
				break;
			}
			// The reload rate is skipped for smoke and for any firer with NoRate that is not a
			// vehicle mortar. A vehicle mortar shows it even with NoRate, though that rate adds no
			// percent figure.
			if ((!cFirer.bIsVehicleMortar && vehicleValuesInput.RateType == Types.RateType.NoRate) || FireActionType == Types.ActionType.Fire_Smoke)
			{
				return text;
			}
			text += "<voffset=0.15em><size=70%>";
			text += "<size=70%>";
			text = text + "<sprite=" + (int)Types.FireSymbolType.Reload + ">";
			switch (vehicleValuesInput.RateType)
			{
			case Types.RateType.Rate_1:
				text += "17%";
				break;
			case Types.RateType.Rate_2:
				text += "33%";
				break;
			case Types.RateType.Rate_3:
				text += "50%";
				break;
			}
			text += "</size>";
			text += "</size></voffset>";
		}
		return text;
	}

	/// <summary>
	/// Returns a dark-red footer with a translated heading and the breakdown text for the
	/// ammunition the action uses. Any action with no case here returns an empty string, as does a
	/// vehicle whose value for that ammunition is P_12. Because text starts as a space, HeadLine
	/// always puts a line break before the heading.
	/// </summary>
	private string sGetOutOfAmmoPercentShellGun(Counter cFirer, Types.ActionType fireActionType, pSmallWeapon pSmallWeapon)
	{
		string text = " ";
		switch (fireActionType)
		{
		case Types.ActionType.Fire_AP:
		{
			if (cFirer.pTank.vehicleValuesInput.AP != Types.ProbaType.P_12)
			{
				HeadLine(ref text, "Out of Ammo");
				text = text + Functions.sBreakDownToString(cFirer.pTank.vehicleValuesInput.AP, cFirer.pTank.AmmoLevel) + " <sprite=" + (int)GameSpriteEnum.AP_icon + ">";
				return "<color=#571B21>" + text + "</color>";
			}
			break;
		}
		case Types.ActionType.Fire_Area:
		case Types.ActionType.Fire_HE_Infantry:
		case Types.ActionType.Fire_HE_Vehicle:
		case Types.ActionType.Fire_IFE:
		{
			// The HE footer is shown only when no small weapon is given, so those actions made
			// with a small weapon get none.
			if (pSmallWeapon == null && cFirer.pTank.vehicleValuesInput.HE != Types.ProbaType.P_12)
			{
				HeadLine(ref text, "Out of Ammo");
				text = text + Functions.sBreakDownToString(cFirer.pTank.vehicleValuesInput.HE, cFirer.pTank.AmmoLevel) + " <sprite=" + (int)GameSpriteEnum.HE_icon + ">";
				return "<color=#571B21>" + text + "</color>";
			}
			break;
		}
		case Types.ActionType.Fire_Smoke:
		{
			// Infantry smoke is always shown, whatever its probability, and reads pSmallWeapon,
			// which must not be null on this path.
			if (cFirer.bIsInfantry)
			{
				HeadLine(ref text, "Out of Smoke");
				text = text + Functions.sBreakDownToString(pSmallWeapon.Smoke, pSmallWeapon.AmmoLevel) + " <sprite=" + (int)GameSpriteEnum.Smoke_icon + ">";
				return "<color=#571B21>" + text + "</color>";
			}
			if (cFirer.pTank.vehicleValuesInput.Smoke != Types.ProbaType.P_12)
			{
				HeadLine(ref text, "Out of Smoke");
				text = text + Functions.sBreakDownToString(cFirer.pTank.vehicleValuesInput.Smoke, cFirer.pTank.AmmoLevel) + " <sprite=" + (int)GameSpriteEnum.Smoke_icon + ">";
				return "<color=#571B21>" + text + "</color>";
			}
			break;
		}
		case Types.ActionType.Fire_FT_Infantry:
		case Types.ActionType.Fire_FT_Vehicle:
		{
			if (cFirer.bIsInfantry && pSmallWeapon != null)
			{
				HeadLine(ref text, "Out of Fuel");
				// Fuel breakdown for both infantry and vehicles is read at the Normal ammo level,
				// not the counter's current level.
				text += Functions.sBreakDownToString(pSmallWeapon.Malfunction, Types.AmmoLevelType.Normal);
				return "<color=#571B21>" + text + "</color>";
			}
			if (cFirer.bIsVehicle && cFirer.pTank.vehicleValuesInput.FT_Malfunction != Types.ProbaType.P_12)
			{
				HeadLine(ref text, "Out of Fuel");
				text += Functions.sBreakDownToString(cFirer.pTank.vehicleValuesInput.FT_Malfunction, Types.AmmoLevelType.Normal);
				return "<color=#571B21>" + text + "</color>";
			}
			break;
		}
		case Types.ActionType.Fire_LATW:
		case Types.ActionType.Fire_LATW_OutDoor:
		{
			// An ATR returns an empty string. Any other LATW shows its Malfunction value with the
			// HEAT icon, so pSmallWeapon must not be null here.
			if (pSmallWeapon.bIsATR)
			{
				return "";
			}
			HeadLine(ref text, "Out of Ammo");
			text = text + Functions.sBreakDownToString(pSmallWeapon.Malfunction) + " <sprite=" + (int)GameSpriteEnum.HEAT_icon + ">";
			return "<color=#571B21>" + text + "</color>";
		}
		case Types.ActionType.Fire_HEAT:
		{
			if (cFirer.pTank.vehicleValuesInput.HEAT != Types.ProbaType.P_12)
			{
				HeadLine(ref text, "Out of Ammo");
				text = text + Functions.sBreakDownToString(cFirer.pTank.vehicleValuesInput.HEAT, cFirer.pTank.AmmoLevel) + " <sprite=" + (int)GameSpriteEnum.HEAT_icon + ">";
				return "<color=#571B21>" + text + "</color>";
			}
			break;
		}
		}
		return "";
	}

	private static string sGetBasicToKill(int nBasicToKill, Types.ActionType fireActionType, pSmallWeapon pLATW)
	{
		string text = "";
		// Turns the basic to-kill number into a count of middle segments: 12 gives (12 - 4) / 2 =
		// 4, drawn as a left cap, 3 middle sprites and a shell cap. With 7, integer division gives
		// 1 and no middle sprites. Actions with no case return an empty string.
		nBasicToKill -= 4;
		nBasicToKill /= 2;
		switch (fireActionType)
		{
		case Types.ActionType.Fire_AP:
		{
			text = text + "<sprite=" + (int)Types.FireSymbolType.BasicTokill_AP_Left + ">";
			if (nBasicToKill > 1)
			{
				for (int j = 1; j < nBasicToKill; j++)
				{
					text = text + "<sprite=" + (int)Types.FireSymbolType.BasicTokill_AP + ">";
				}
			}
			text = text + "<sprite=" + (int)Types.FireSymbolType.BasicTokill_AP_Shell + ">";
			break;
		}
		case Types.ActionType.Fire_HE_Vehicle:
		{
			text = text + "<sprite=" + (int)Types.FireSymbolType.BasicTokill_HE_Left + ">";
			if (nBasicToKill > 1)
			{
				for (int l = 1; l < nBasicToKill; l++)
				{
					text = text + "<sprite=" + (int)Types.FireSymbolType.BasicTokill_HE + ">";
				}
			}
			text = text + "<sprite=" + (int)Types.FireSymbolType.BasicTokill_HE_Shell + ">";
			break;
		}
		case Types.ActionType.Fire_HEAT:
		case Types.ActionType.Fire_LATW:
		case Types.ActionType.Fire_LATW_OutDoor:
		{
			// An ATR, even under a HEAT or LATW action, is drawn with the AP sprites; every other
			// weapon there uses the HEAT sprites.
			if (pLATW != null && pLATW.bIsATR)
			{
				text = text + "<sprite=" + (int)Types.FireSymbolType.BasicTokill_AP_Left + ">";
				if (nBasicToKill > 1)
				{
					for (int k = 1; k < nBasicToKill; k++)
					{
						text = text + "<sprite=" + (int)Types.FireSymbolType.BasicTokill_AP + ">";
					}
				}
				text = text + "<sprite=" + (int)Types.FireSymbolType.BasicTokill_AP_Shell + ">";
			}
			else
			{
				text = text + "<sprite=" + (int)Types.FireSymbolType.BasicTokill_HEAT_Left + ">";
				if (nBasicToKill > 1)
				{
					for (int i = 1; i < nBasicToKill; i++)
					{
						text = text + "<sprite=" + (int)Types.FireSymbolType.BasicTokill_HEAT + ">";
					}
				}
				text = text + "<sprite=" + (int)Types.FireSymbolType.BasicTokill_HEAT_Shell + ">";
			}
			break;
		}
		}
		return text;
	}

	private static string sBullets(int n)
	{
		return "";
	}

	/// <summary>
	/// A negative modifier draws one Leader sprite per point, so -2 gives two. Any positive value
	/// draws a single NegativeLeader sprite, and 0 draws nothing.
	/// </summary>
	private static string sLeaderDRM(int nLeaderDRM)
	{
		string text = "";
		if (nLeaderDRM < 0)
		{
			for (int i = nLeaderDRM; i < 0; i++)
			{
				text = text + "<sprite=" + (int)Types.FireSymbolType.Leader + ">";
			}
		}
		else if (nLeaderDRM > 0)
		{
			text = text + "<sprite=" + (int)Types.FireSymbolType.NegativeLeader + ">";
		}
		return text;
	}

	/// <summary>
	/// Draws one Hero sprite per negative point. Zero or positive values return an empty string.
	/// </summary>
	private static string sHeroDRM(int nHeroDRM)
	{
		string text = "";
		if (nHeroDRM < 0)
		{
			for (int i = nHeroDRM; i < 0; i++)
			{
				text = text + "<sprite=" + (int)Types.FireSymbolType.Hero + ">";
			}
		}
		return text;
	}

	/// <summary>
	/// Draws one Sniper sprite per negative point. Zero or positive values return an empty string.
	/// </summary>
	private static string sSniperDRM(int nSniperDRM)
	{
		string text = "";
		if (nSniperDRM < 0)
		{
			for (int i = nSniperDRM; i < 0; i++)
			{
				text = text + "<sprite=" + (int)Types.FireSymbolType.Sniper + ">";
			}
		}
		return text;
	}

	/// <summary>
	/// Draws one Stun sprite per positive point, so 3 gives three sprites.
	/// </summary>
	private static string sStunDRM(int nStunDRM)
	{
		string text = "";
		if (nStunDRM > 0)
		{
			for (int i = 0; i < nStunDRM; i++)
			{
				text = text + "<sprite=" + (int)Types.FireSymbolType.Stun + ">";
			}
		}
		return text;
	}

	/// <summary>
	/// Any positive value gives a single Pin_v2 sprite, whatever its size.
	/// </summary>
	private static string sPinDRM(int nPinDRM)
	{
		string text = "";
		if (nPinDRM > 0)
		{
			text = text + "<sprite=" + (int)Types.FireSymbolType.Pin_v2 + ">";
		}
		return text;
	}

	/// <summary>
	/// Returns the Pin sprite with no condition. Calc_FirePower_DC calls it twice in a row.
	/// </summary>
	private static string sPinDRM()
	{
		return "<sprite=" + (int)Types.FireSymbolType.Pin + ">";
	}
}
