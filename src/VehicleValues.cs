/*
 * A ScriptableObject holding one vehicle's stats as edited in the Inspector, along with values
 * derived from those stats. ConvertFromInput copies both the editable fields and the derived
 * private values from a VehicleValuesInput asset. Init can instead recompute them from the
 * editable fields, so it must run after those fields are set. Init builds display names from the
 * object name, derives turret and rear armor and the armor flags, and derives gun caliber, size
 * class and basic-to-kill numbers from the gun type. The read-only properties turn enum fields
 * into integers for the game's rules, such as armor bands, probability numbers and target size
 * modifiers.
 */
using System.Collections.Generic;
using System;
using myFunctions;
using UnityEngine;

public class VehicleValues : ScriptableObject, IComparable<VehicleValuesInput>{
	public string sAssetName 					= "";
	[HideInInspector]public int nCompare;
	[Header("Number in List")]
	public int NumberInList;

	[Header("Movement")]
	public Types.MovementType MovementType = Types.MovementType.TankType;

	[Header("Type")]
	public Types.UnitType UnitType = Types.UnitType.Tank;
	public Types.MilitaryType militaryType = Types.MilitaryType.T;
	public	Types.Nationality Nationality = Types.Nationality.Russian;

	public Types.DateMonthType StartMonth = Types.DateMonthType.Month1;
	public Types.DateYearType StartYear = Types.DateYearType.Year39;
	public Types.DateMonthType EndMonth = Types.DateMonthType.Month12;
	public Types.DateYearType EndYear = Types.DateYearType.Year45;

	[Header("Sprites")]
	public Sprite Hatch_Closed_Sprite;
	public Sprite Hatch_Open_Sprite;
	[Header("Gun")]
	public Sprite Limbered_Sprite;
	public Sprite UnLimberedCrew_Sprite;
	public Sprite UnLimbered_Sprite;

	public float WGT;
	public int BPV;

	public Types.TargetSize TargetSize = Types.TargetSize.Normal;

	[Header("Armor")]
	public Types.ArmorFactorType Af_Front_Hull;
	public Types.ArmorFactorType Af_Side_Hull;
	public bool	PartialUnprotected;
	public Types.AromrFactorTurretModificator FrontMod;
	public Types.AromrFactorTurretModificator SideMod;
	/// <summary>
	/// Not edited by hand: CalcArmorFactors fills these from the hull factors and FrontMod/SideMod
	/// during Init, or ConvertFromInput copies them.
	/// </summary>
	[HideInInspector]public Types.ArmorFactorType Af_Side_Turret;
	[HideInInspector]public Types.ArmorFactorType Af_Front_Turret;
	[HideInInspector]public Types.ArmorFactorType Af_Rear_Hull;
	[HideInInspector]public Types.ArmorFactorType Af_Rear_Turret;

	public bool OT;
	public Types.ProbaType CS = Types.ProbaType.P_4;
	/// <summary>
	/// Set only by Init, which uses 8, or copied by ConvertFromInput; read through nCrewMoral.
	/// </summary>
	private int m_nCrewMoral;
	public int MPs;
	public bool Stall;
	public Types.GroundPresureType GP;
	public Types.TurretType GT;

	[Header("Gun")]
	public Types.GunType GunType;
	/// <summary>
	/// Starts at -1 until CalcGunSize or ConvertFromInput writes a caliber.
	/// </summary>
	[HideInInspector] private int m_nGunCaliber = -1;
	public Types.RateType RateType = Types.RateType.Rate_1;
	public bool BowMounted;
	public Types.ProbaType GunMalfunction = Types.ProbaType.P_12;
	public bool MalfunctionIsX;
	public Types.RepairType RepairType = Types.RepairType.Repair_1;
	public bool NoIntensive;
	public bool LowAmmo;
	public bool QSU;
	public bool LimberedFire;
	public int MinRange;

	[Header("MGs")]
	public Types.BMG_FP BMG_FP;
	public Types.CMG_FP CMG_FP;
	public Types.AAMG_FP AAMG_FP;
	public Types.RMG_FP RMG_FP;
	public bool 	AA_no_fire_VCA;
	public bool 	TMG_VCA_only;
	public bool 	AAMG_VCA_only;
	public bool 	RC_AAMG;
	public Types.IFE_FP IFE_FP;

	[Header("Ammo")]
	public Types.ProbaType AP = Types.ProbaType.P_12;
	public Types.ProbaType HE = Types.ProbaType.P_12;
	public Types.ProbaType APCR_APDS = Types.ProbaType.P_12;
	public Types.ProbaType HEAT = Types.ProbaType.P_12;
	public bool No_AP;
	public bool No_HE;
	public bool Ilumination;
	public bool UsesAPCR;
	public bool UsesHEAT;
	[Header("Smoke")]
	public Types.ProbaType Smoke = Types.ProbaType.P_12;
	public Types.ProbaType WP = Types.ProbaType.P_12;
	[Header("Dispenser")]
	public Types.ProbaType SmokeDispenser = Types.ProbaType.P_12;
	public bool sN;
	public Types.DateYearType sNYear = Types.DateYearType.Year39;

	[Header("PP T M")]
	public int PP;
	public Types.ProbaType SmokeMortar = Types.ProbaType.P_12;
	public Types.ProbaType TNumber = Types.ProbaType.P_12;
	public Types.ProbaType MNumber = Types.ProbaType.P_12;

	/// <summary>
	/// Compares the other object's nCompare with this one's, which reverses the usual order: with
	/// this at 5 and that at 3, 3.CompareTo(5) is negative, so the higher nCompare sorts first.
	/// </summary>
	public int CompareTo (VehicleValuesInput that)
	{
		return that.nCompare.CompareTo(nCompare);
	}
	/// <summary>
	/// Plain field-by-field copy. sAssetName takes the input's Unity object name, and the derived
	/// values (armor flags, caliber, basic-to-kill numbers, one-man turret) are copied as already
	/// computed rather than recalculated. sName and the display names are not touched here.
	/// </summary>
	public void ConvertFromInput(VehicleValuesInput v)
	{
		sAssetName                               = v.name;
		NumberInList                             = v.NumberInList;
		MovementType                             = v.MovementType;
		Hatch_Closed_Sprite                      = v.Hatch_Closed_Sprite;
		Hatch_Open_Sprite                        = v.Hatch_Open_Sprite;
		Limbered_Sprite                          = v.Limbered_Sprite;
		UnLimberedCrew_Sprite                    = v.UnLimberedCrew_Sprite;
		UnLimbered_Sprite                        = v.UnLimbered_Sprite;
		UnitType                                 = v.UnitType;
		WGT                                      = v.WGT;
		militaryType                             = v.militaryType;
		BPV                                      = v.BPV;
		Nationality                              = v.Nationality;
		StartMonth                               = v.StartMonth;
		StartYear                                = v.StartYear;
		EndMonth                                 = v.EndMonth;
		EndYear                                  = v.EndYear;
		TargetSize                               = v.TargetSize;
		Af_Front_Hull                            = v.Af_Front_Hull;
		Af_Side_Hull                             = v.Af_Side_Hull;
		PartialUnprotected                       = v.PartialUnprotected;
		FrontMod                                 = v.FrontMod;
		SideMod                                  = v.SideMod;
		OT                                       = v.OT;
		CS                                       = v.CS;
		m_nCrewMoral                             = v.nCrewMoral;
		MPs                                      = v.MPs;
		Stall                                    = v.Stall;
		GP                                       = v.GP;
		GT                                       = v.GT;
		GunType                                  = v.GunType;
		BowMounted                               = v.BowMounted;
		RateType                                 = v.RateType;
		GunMalfunction                           = v.GunMalfunction;
		MalfunctionIsX                           = v.MalfunctionIsX;
		RepairType                               = v.RepairType;
		NoIntensive                              = v.NoIntensive;
		LowAmmo                                  = v.LowAmmo;
		QSU                                      = v.QSU;
		LimberedFire                             = v.LimberedFire;
		MinRange                                 = v.MinRange;
		BMG_FP                                   = v.BMG_FP;
		CMG_FP                                   = v.CMG_FP;
		AAMG_FP                                  = v.AAMG_FP;
		RMG_FP                                   = v.RMG_FP;
		AA_no_fire_VCA                           = v.AA_no_fire_VCA;
		TMG_VCA_only                             = v.TMG_VCA_only;
		AAMG_VCA_only                            = v.AAMG_VCA_only;
		RC_AAMG                                  = v.RC_AAMG;
		IFE_FP                                   = v.IFE_FP;
		AP                                       = v.AP;
		HE                                       = v.HE;
		APCR_APDS                                = v.APCR_APDS;
		HEAT                                     = v.HEAT;
		No_AP                                    = v.No_AP;
		No_HE                                    = v.No_HE;
		Ilumination                              = v.Ilumination;
		UsesAPCR                                 = v.UsesAPCR;
		UsesHEAT                                 = v.UsesHEAT;
		Smoke                                    = v.Smoke;
		WP                                       = v.WP;
		SmokeDispenser                           = v.SmokeDispenser;
		sN                                       = v.sN;
		sNYear                                   = v.sNYear;
		SmokeMortar                              = v.SmokeMortar;
		PP                                       = v.PP;
		TNumber                                  = v.TNumber;
		MNumber                                  = v.MNumber;
		Af_Side_Turret                           = v.Af_Side_Turret;
		Af_Front_Turret                          = v.Af_Front_Turret;
		Af_Rear_Hull                             = v.Af_Rear_Hull;
		Af_Rear_Turret                           = v.Af_Rear_Turret;
		m_bUnarmored                              =v.bUnArmored;
		m_bPartialArmored                         = v.bPartialArmored;
		VehicleAudioSetType                      = v.VehicleAudioSetType;
		GunSize                                  = v.GunSize;
		m_nGunCaliber                            =v.nGunCaliber;
		m_nAPBasicToKill                          = v.nAPBasicToKill;
		m_nHEATBasicToKill                        = v.nHEATBasicToKill;
		m_nHEBasicToKill                          = v.nHEBasicToKill;
		m_nHEBasicToKill_vs_Unarmored             = v.nHEBasicToKill_vs_Unarmored;
		m_bOneManTurret                           =v.bOneManTurret;
	}
	/// <summary>
	/// Maps CS to the number 2–12; a value outside these cases yields 0, whereas nGunMalfuction and
	/// nManHandling fall back to 12.
	/// </summary>
	public int nCrewSurvival{
		get{
			switch(CS)
			{
			case Types.ProbaType.P_2:  return 2;
			case Types.ProbaType.P_3:  return 3;
			case Types.ProbaType.P_4:  return 4;
			case Types.ProbaType.P_5:  return 5;
			case Types.ProbaType.P_6:  return 6;
			case Types.ProbaType.P_7:  return 7;
			case Types.ProbaType.P_8:  return 8;
			case Types.ProbaType.P_9:  return 9;
			case Types.ProbaType.P_10:  return 10;
			case Types.ProbaType.P_11:  return 11;
			case Types.ProbaType.P_12:  return 12;
			}
			return 0;
		}
	}
	public int nCrewMoral{
		get{
			return m_nCrewMoral;
		}
	}

	/// <summary>
	/// Starts at 1, adds the armor band from nAF_CVPs, adds 1 if there is a gun and adds 2 unless
	/// the unit is a truck. Example: band 2 on an armed tank gives 1+2+1+2 = 6; an unarmed,
	/// unarmored truck gives 1.
	/// </summary>
	public int nCVP_Vehicle()
	{
		int v = 1;
		v += nAF_CVPs();
		if(GunType != Types.GunType.Gun_NoGun)
			v += 1;
		if(UnitType != Types.UnitType.Truck)
			v += 2;
		return v;
	}
	/// <summary>
	/// Drops the remainder of PP over 5 and gives two per full 5: PP 12 has remainder 2, (12-2)/5 =
	/// 2, times 2 = 4; any PP from 0 to 4 gives 0.
	/// </summary>
	public int nPassengerCapacity{
		get{
			int n 	= PP;
			int v 	= 0;
			v = n%5;
			v 	= (n-v)/5;
			v *= 2;
			return v;
		}
	}
	/// <summary>
	/// These getters return the enum member's underlying integer with no lookup, so the result is
	/// whatever number each member is declared with.
	/// </summary>
	public int nAAMG_FP{
		get{
			return (int)AAMG_FP;
		}
	}
	public int nCMG_FP{
		get{
			return (int)CMG_FP;
		}
	}
	public int nBMG_FP{
		get{
			return (int)BMG_FP;
		}
	}
	public int nRMG_FP{
		get{
			return (int)RMG_FP;
		}
	}
	public int nIFE_FP{
		get{
			return (int)IFE_FP;
		}
	}
	/// <summary>
	/// The armor factors as integers, which nAF_CVPs compares to find the strongest face.
	/// </summary>
	public int nAf_Side_Turret{
		get{
			return (int)Af_Side_Turret;
		}
	}
	public int nAf_Front_Turret{
		get{
			return (int)Af_Front_Turret;
		}
	}
	public int nAf_Rear_Turret{
		get{
			return (int)Af_Rear_Turret;
		}
	}
	public int nAf_Rear_Hull{
		get{
			return (int)Af_Rear_Hull;
		}
	}
	public int nAf_Front_Hull{
		get{
			return (int)Af_Front_Hull;
		}
	}
	public int nAf_Side_Hull{
		get{
			return (int)Af_Side_Hull;
		}
	}
	/// <summary>
	/// Returns 0 for an unarmored vehicle; otherwise it takes the largest integer among front and
	/// side hull and turret factors and maps it to a band. Rear factors do not take part.
	/// </summary>
	public int nAF_CVPs()
	{
		if(bUnArmored) return 0;
		int n = 0;
		int v = 0;

		// The AF_unprotected test keeps an unprotected face out of the maximum, whatever integer
		// that member has.
		if(nAf_Front_Hull > v && Af_Front_Hull != Types.ArmorFactorType.AF_unprotected)
			v = nAf_Front_Hull;
		if(nAf_Front_Turret > v && Af_Front_Turret != Types.ArmorFactorType.AF_unprotected)
			v = nAf_Front_Turret;
		if(nAf_Side_Hull > v && Af_Side_Hull != Types.ArmorFactorType.AF_unprotected)
			v = nAf_Side_Hull;
		if(nAf_Side_Turret > v && Af_Side_Turret != Types.ArmorFactorType.AF_unprotected)
			v = nAf_Side_Turret;

		// Bands of five: 1–5 gives 1, 6–10 gives 2, up to 26–30 giving 6. Example: a largest
		// factor of 11 fails ≤10, passes ≤15 and gives 3.
		if(v == 0)
			n = 0;
		else if(v >= 1 && v <= 5)
			n = 1;
		else if(v <= 10)
			n = 2;
		else if(v <= 15)
			n = 3;
		else if(v <= 20)
			n = 4;
		else if(v <= 25)
			n = 5;
		else if(v <= 30)
			n = 6;
		return n;
	}
	public bool bUnArmored{
		get{
			return m_bUnarmored;
		}
	}
	public bool bPartialArmored{
		get{
			return m_bPartialArmored;
		}
	}

	/// <summary>
	/// Derived by Init from the object name; hidden from the Inspector.
	/// </summary>
	[HideInInspector]public string sName	= "";
	[HideInInspector]public string sDisplayName	= "";
	[HideInInspector]public string sShortDisplayName	= "";

	/// <summary>
	/// The enum name without its "Gun_" prefix, so Gun_75L reads "75L".
	/// </summary>
	public string sGunType{
		get{
			return GunType.ToString().Replace("Gun_","");
		}
	}
	public int nGunCaliber{
		get{
			return m_nGunCaliber;
		}
	}
	/// <summary>
	/// Holds only a unit suffix plus a length word; the caliber number is not part of it. Long
	/// gives "mm ,long"; Normal or an unlisted size gives just "mm ".
	/// </summary>
	public string sGunCliberSize{
		get{
			string s = "mm ";
			switch(GunSize)
			{
			case Types.GunSize.Short:
				s += ",short";
				break;
			case Types.GunSize.Long:
				s += ",long";
				break;
			case Types.GunSize.VeryLong:
				s += ",very long";
				break;
			}
			return s;
		}
	}
	/// <summary>
	/// P_12 counts as having no dispenser; any other chance means one is fitted.
	/// </summary>
	public bool bHasSmokeDispenser{
		get{
			return SmokeDispenser != Types.ProbaType.P_12;
		}
	}
	/// <summary>
	/// Turns size into a modifier: smaller targets give +1 or +2, bigger ones −1 or −2, and Normal
	/// or an unmatched value gives 0.
	/// </summary>
	public int nTargetSize{
		get{
			switch(TargetSize)
			{
			case Types.TargetSize.VerySmall:
				return 2;
			case Types.TargetSize.Small:
				return 1;
			case Types.TargetSize.Normal:
				return 0;
			case Types.TargetSize.Big:
				return -1;
			case Types.TargetSize.VeryBig:
				return -2;
			}
			return 0;
		}
	}
	
	/// <summary>
	/// Hidden because CalcGunSize derives it from the gun type.
	/// </summary>
	[HideInInspector]public Types.GunSize GunSize;

	[Header("VehicleAudioSetType")]
	public Types.VehicleAudioSetType VehicleAudioSetType = Types.VehicleAudioSetType.Light_Tank;

	/// <summary>
	/// Derived state written by Init (through CalcArmorFactors and CalcGunSize) or by
	/// ConvertFromInput, and read through the matching properties.
	/// </summary>
	bool m_bUnarmored		= false;
	bool m_bPartialArmored	= false;
	int m_nAPBasicToKill		= 0;
	int m_nHEATBasicToKill		= 0;
	int m_nHEBasicToKill		= 0;
	int m_nHEBasicToKill_vs_Unarmored		= 0;
	bool m_bOneManTurret		= false;

	/// <summary>
	/// Uses the editable fields, so it must be called after they are set; it also overwrites any
	/// derived values that ConvertFromInput copied.
	/// </summary>
	public void Init(string _pEditTankName)
	{
		// Removes the "(Clone)" suffix Unity gives instantiated copies, so "A_B(Clone)" becomes
		// sName "A_B" and display name "A B".
		sName 			= _pEditTankName.Replace("(Clone)","");
		sDisplayName	= sName.Replace("_"," ");

		// Each Replace removes every occurrence of the word as a substring, and the spaces around
		// it are left in place.
		sShortDisplayName	= sDisplayName;
		sShortDisplayName = sShortDisplayName.Replace("Tank",		"");
		sShortDisplayName = sShortDisplayName.Replace("Halftrack",	"");
		sShortDisplayName = sShortDisplayName.Replace("Tank",		"");
		sShortDisplayName = sShortDisplayName.Replace("Heavy",		"");
		sShortDisplayName = sShortDisplayName.Replace("Medium",		"");
		sShortDisplayName = sShortDisplayName.Replace("Light",		"");
		sShortDisplayName = sShortDisplayName.Replace("Flame",		"");
		sShortDisplayName = sShortDisplayName.Replace("Gun",		"");
		sShortDisplayName = sShortDisplayName.Replace("Scout Car",	"");
		sShortDisplayName = sShortDisplayName.Replace("Armored Car","");
		sShortDisplayName = sShortDisplayName.Replace("Reconnaissance Vehicle","");

		// Joins these numbers to the text before them, so "A 50" becomes "A.50"; this runs after
		// the word removal.
		sShortDisplayName = sShortDisplayName.Replace(" 75",".75");
		sShortDisplayName = sShortDisplayName.Replace(" 50",".50");

		// Armor goes first so the turret, rear and unarmored values are ready; CalcGunSize then
		// sets caliber, size and the basic-to-kill numbers.
		CalcArmorFactors();
		CalcGunSize(GunType);

		// Replaces any morale copied by ConvertFromInput with 8.
		m_nCrewMoral = 8;
		// MT1 and RST mark a one-man turret; for other types the flag keeps its current value.
		if(GT == Types.TurretType.MT1 || GT == Types.TurretType.RST)
		{
			m_bOneManTurret = true;
		}
	}
	public bool bOneManTurret{
		get{
			return m_bOneManTurret;
		}
	}
	/// <summary>
	/// Each turret face takes the hull factor, one step up or one step down according to FrontMod
	/// or SideMod, and a modifier outside these three cases leaves it unchanged. The rear faces are
	/// one step below the side faces, so the side turret must be set before the rear turret.
	/// </summary>
	private void CalcArmorFactors()
	{
		switch(FrontMod)
		{
		case Types.AromrFactorTurretModificator.Normal:
			Af_Front_Turret = Af_Front_Hull;
			break;
		case Types.AromrFactorTurretModificator.Up:
			Af_Front_Turret = UpOneFactor(Af_Front_Hull);
			break;
		case Types.AromrFactorTurretModificator.Down:
			Af_Front_Turret = DownOneFactor(Af_Front_Hull);
			break;
		}

		switch(SideMod)
		{
		case Types.AromrFactorTurretModificator.Normal:
			Af_Side_Turret = Af_Side_Hull;
			break;
		case Types.AromrFactorTurretModificator.Up:
			Af_Side_Turret = UpOneFactor(Af_Side_Hull);
			break;
		case Types.AromrFactorTurretModificator.Down:
			Af_Side_Turret = DownOneFactor(Af_Side_Hull);
			break;
		}

		Af_Rear_Hull = DownOneFactor(Af_Side_Hull);
		Af_Rear_Turret = DownOneFactor(Af_Side_Turret);

		// Unarmored only when both front and side hull are unprotected, and partially armored when
		// exactly one is; for an unarmored vehicle m_bPartialArmored is left as it was.
		m_bUnarmored = (Af_Front_Hull == Types.ArmorFactorType.AF_unprotected && Af_Side_Hull == Types.ArmorFactorType.AF_unprotected);
		if(!m_bUnarmored)
		{
			m_bPartialArmored = (Af_Front_Hull == Types.ArmorFactorType.AF_unprotected || Af_Side_Hull == Types.ArmorFactorType.AF_unprotected);
		}
	}
	/// <summary>
	/// Moves one step up the scale 0, 1, 2, 3, 4, 6, 8, 11, 14, 18, 26, so AF_4 gives AF_6. AF_26
	/// stays at the top, AF_unprotected stays unprotected and any other value becomes
	/// AF_unprotected.
	/// </summary>
	private Types.ArmorFactorType UpOneFactor(Types.ArmorFactorType n)
	{
		switch(n)
		{
		case Types.ArmorFactorType.AF_0:
			return Types.ArmorFactorType.AF_1;
		case Types.ArmorFactorType.AF_1:
			return Types.ArmorFactorType.AF_2;
		case Types.ArmorFactorType.AF_2:
			return Types.ArmorFactorType.AF_3;
		case Types.ArmorFactorType.AF_3:
			return Types.ArmorFactorType.AF_4;
		case Types.ArmorFactorType.AF_4:
			return Types.ArmorFactorType.AF_6;
		case Types.ArmorFactorType.AF_6:
			return Types.ArmorFactorType.AF_8;
		case Types.ArmorFactorType.AF_8:
			return Types.ArmorFactorType.AF_11;
		case Types.ArmorFactorType.AF_11:
			return Types.ArmorFactorType.AF_14;
		case Types.ArmorFactorType.AF_14:
			return Types.ArmorFactorType.AF_18;
		case Types.ArmorFactorType.AF_18:
			return Types.ArmorFactorType.AF_26;
		case Types.ArmorFactorType.AF_26:
			return Types.ArmorFactorType.AF_26;
		case Types.ArmorFactorType.AF_unprotected:
			return Types.ArmorFactorType.AF_unprotected;
		}
		return Types.ArmorFactorType.AF_unprotected;
	}
	/// <summary>
	/// Moves one step down the same scale, with AF_0 staying at the bottom; a side hull of AF_11
	/// gives a rear hull of AF_8.
	/// </summary>
	private Types.ArmorFactorType DownOneFactor(Types.ArmorFactorType n)
	{
		switch(n)
		{
		case Types.ArmorFactorType.AF_0:
			return Types.ArmorFactorType.AF_0;
		case Types.ArmorFactorType.AF_1:
			return Types.ArmorFactorType.AF_0;
		case Types.ArmorFactorType.AF_2:
			return Types.ArmorFactorType.AF_1;
		case Types.ArmorFactorType.AF_3:
			return Types.ArmorFactorType.AF_2;
		case Types.ArmorFactorType.AF_4:
			return Types.ArmorFactorType.AF_3;
		case Types.ArmorFactorType.AF_6:
			return Types.ArmorFactorType.AF_4;
		case Types.ArmorFactorType.AF_8:
			return Types.ArmorFactorType.AF_6;
		case Types.ArmorFactorType.AF_11:
			return Types.ArmorFactorType.AF_8;
		case Types.ArmorFactorType.AF_14:
			return Types.ArmorFactorType.AF_11;
		case Types.ArmorFactorType.AF_18:
			return Types.ArmorFactorType.AF_14;
		case Types.ArmorFactorType.AF_26:
			return Types.ArmorFactorType.AF_18;
		case Types.ArmorFactorType.AF_unprotected:
			return Types.ArmorFactorType.AF_unprotected;
		}
		return Types.ArmorFactorType.AF_unprotected;
	}
	/// <summary>
	/// Works in three stages: a table from gun type to the AP basic-to-kill number, then caliber
	/// and size class, then HE and HEAT numbers chosen by caliber. Gun types missing from the first
	/// table get an AP number of 0.
	/// </summary>
	private void CalcGunSize(Types.GunType _gunType)
	{
		int n = 0;
		switch(_gunType)
		{
		case Types.GunType.Gun_NoGun:	n = 0;	break;
		case Types.GunType.Gun_AAMG:
		case Types.GunType.Gun_CMG:		n = 4;	break;

		case Types.GunType.Gun_12_7:
		case Types.GunType.Gun_15:
		case Types.GunType.Gun_ATR:		n = 5;	break;

		case Types.GunType.Gun_ATR_Russian:
		case Types.GunType.Gun_20L:
		case Types.GunType.Gun_20L_x4:	n = 6;	break;

		case Types.GunType.Gun_20LL:
		case Types.GunType.Gun_25LL:
		case Types.GunType.Gun_37_Star: n = 7;	break;
		
		case Types.GunType.Gun_28LL:	n = 12;	break;
		case Types.GunType.Gun_37:
		case Types.GunType.Gun_47_Star:
		case Types.GunType.Gun_57_Star:
		case Types.GunType.Gun_70_Star: n = 8;	break;

		case Types.GunType.Gun_37L:
		case Types.GunType.Gun_40:
		case Types.GunType.Gun_57:
		case Types.GunType.Gun_65_Star:
		case Types.GunType.Gun_76_Star: n = 9;	break;

		case Types.GunType.Gun_40L:
		case Types.GunType.Gun_45L:
		case Types.GunType.Gun_47:
		case Types.GunType.Gun_75_Star:	n = 10;	break;

		case Types.GunType.Gun_37LL:
		case Types.GunType.Gun_45LL:
		case Types.GunType.Gun_47L:
		case Types.GunType.Gun_50:
		case Types.GunType.Gun_88_Star:	n = 11;	break;

		case Types.GunType.Gun_76:
		case Types.GunType.Gun_84_Star:	n = 12;	break;

		case Types.GunType.Gun_50L:
		case Types.GunType.Gun_76L_Russian:
		case Types.GunType.Gun_88:
		case Types.GunType.Gun_120_Star:n = 13;	break;

		case Types.GunType.Gun_75:
		case Types.GunType.Gun_105:
		case Types.GunType.Gun_40LL:	n = 14;	break;

		case Types.GunType.Gun_57L:
		case Types.GunType.Gun_57LL:	n = 15;	break;
		case Types.GunType.Gun_76LL_Russian:	n = 16;	break;

		case Types.GunType.Gun_75L:
		case Types.GunType.Gun_76L:
		case Types.GunType.Gun_85L:
		case Types.GunType.Gun_150_Star:
		case Types.GunType.Gun_152_Star:
		case Types.GunType.Gun_122:		n = 17;	break;

		case Types.GunType.Gun_77L:		n = 19;	break;
		case Types.GunType.Gun_200L:	n = 19;	break;

		case Types.GunType.Gun_88L:
		case Types.GunType.Gun_90L_Italian:	n = 20;	break;
		case Types.GunType.Gun_90L:
		case Types.GunType.Gun_105L:
		case Types.GunType.Gun_150:
		case Types.GunType.Gun_152:
		case Types.GunType.Gun_155:		n = 21;	break;

		case Types.GunType.Gun_75LL:
		case Types.GunType.Gun_76LL:	n = 23;	break;

		case Types.GunType.Gun_122L:	n = 25;	break;

		case Types.GunType.Gun_88LL:
		case Types.GunType.Gun_100L:
		case Types.GunType.Gun_120L:	n = 27;	break;

		case Types.GunType.Gun_150L:
		case Types.GunType.Gun_155L:	n = 28;	break;

		case Types.GunType.Gun_140L:	n = 32;	break;

		case Types.GunType.Gun_128L:
		case Types.GunType.Gun_170L:	n = 33;	break;
		}
		m_nAPBasicToKill = n;

		// The listed types get a fixed caliber and size; every other type has both read from its
		// enum name.
		int nw;
		switch(GunType)
		{
		case Types.GunType.Gun_NoGun:
		case Types.GunType.Gun_AAMG:
		case Types.GunType.Gun_ATR:
		case Types.GunType.Gun_ATR_Russian:
			m_nGunCaliber = 0;
			GunSize = Types.GunSize.Normal;
			break;
		case Types.GunType.Gun_12_7:
			m_nGunCaliber = 12;
			GunSize = Types.GunSize.Normal;
			break;
		case Types.GunType.Gun_20L_x4:
			GunSize = Types.GunSize.Long;
			m_nGunCaliber = 20;
			break;
		default:
			// Example: Gun_76L_Russian loses "_Russian" and becomes "Gun_76L", which contains "L"
			// and so is Long; with "L" and "Gun_" stripped, 76 is left. Gun_75_Star is Short with
			// caliber 75.
			string w2 = _gunType.ToString();
			
			w2 = w2.Replace("_Russian","");
			w2 = w2.Replace("_Italian","");

			// "LL" is tested before "L" because any name with "LL" also contains "L".
			if(w2.Contains("_Star"))
				GunSize = Types.GunSize.Short;
			else if(w2.Contains("LL"))
				GunSize = Types.GunSize.VeryLong;
			else if(w2.Contains("L"))
				GunSize = Types.GunSize.Long;
			else
				GunSize = Types.GunSize.Normal;

			w2 = w2.Replace("_Star","");
			w2 = w2.Replace("L","");
			w2 = w2.Replace("Gun_","");
			// If the remaining text is not a number, TryParse leaves nw at 0, so the caliber
			// becomes 0.
			int.TryParse(w2, out nw);
			m_nGunCaliber = nw;
			break;
		}

		// Caliber bands for HE. Caliber 76 is under 80, giving 7 here and 12 on the unarmored
		// ladder below; calibers under 20 give 0 on both.
		if(m_nGunCaliber < 20)
			m_nHEBasicToKill = 0;
		else if(m_nGunCaliber < 30)
			m_nHEBasicToKill = 3;
		else if(m_nGunCaliber < 40)
			m_nHEBasicToKill = 4;
		else if(m_nGunCaliber < 50)
			m_nHEBasicToKill = 5;
		else if(m_nGunCaliber < 70)
			m_nHEBasicToKill = 6;
		else if(m_nGunCaliber < 80)
			m_nHEBasicToKill = 7;
		else if(m_nGunCaliber < 100)
			m_nHEBasicToKill = 8;
		else if(m_nGunCaliber < 120)
			m_nHEBasicToKill = 10;
		else if(m_nGunCaliber < 150)
			m_nHEBasicToKill = 12;
		else
			m_nHEBasicToKill = 16;


		if(m_nGunCaliber < 20)
			m_nHEBasicToKill_vs_Unarmored = 0;
		else if(m_nGunCaliber < 30)
			m_nHEBasicToKill_vs_Unarmored = 6;
		else if(m_nGunCaliber < 40)
			m_nHEBasicToKill_vs_Unarmored = 8;
		else if(m_nGunCaliber < 50)
			m_nHEBasicToKill_vs_Unarmored = 9;
		else if(m_nGunCaliber < 70)
			m_nHEBasicToKill_vs_Unarmored = 10;
		else if(m_nGunCaliber < 80)
			m_nHEBasicToKill_vs_Unarmored = 12;
		else if(m_nGunCaliber < 100)
			m_nHEBasicToKill_vs_Unarmored = 14;
		else if(m_nGunCaliber < 120)
			m_nHEBasicToKill_vs_Unarmored = 16;
		else if(m_nGunCaliber < 150)
			m_nHEBasicToKill_vs_Unarmored = 18;
		else
			m_nHEBasicToKill_vs_Unarmored = 20;

		// HEAT is only computed when its chance is not P_12, and calibers not listed give 0 (75
		// gives 13). When HEAT is P_12, m_nHEATBasicToKill keeps its previous value.
		if(HEAT != Types.ProbaType.P_12)
		{
			n = 0;
			switch(m_nGunCaliber)
			{
			case 57:
			case 65:
			case 94:
				n = 11;	break;
			case 70:
				n = 12;	break;
			case 75:
			case 76:
				n = 13;	break;
			case 100:
				n = 14;	break;
			case 105:
				n = 15;	break;
			case 95:
				n = 16;	break;
			case 122:
				n = 17;	break;
			case 150:
				n = 21;	break;
			case 37:
			case 40:
			case 47:	
				n = 26;	break;
			}
			m_nHEATBasicToKill = n;
		}
		if(m_nGunCaliber == -1)
		{
			Debug.LogError(_gunType.ToString());
		}
	}
	/// <summary>
	/// Runs CalcGunSize for every GunType and logs one line each with type, caliber, size and AP
	/// number; this overwrites the object's derived gun fields as it goes.
	/// </summary>
	private void TestGunSize()
	{
		List<Types.GunType> _list = new List<Types.GunType>();
		foreach (Types.GunType v in Enum.GetValues(typeof(Types.GunType)))
		{
			_list.Add(v);
		}

		string w = "";
		foreach(Types.GunType u in _list)
		{
			CalcGunSize(u);
			w += u.ToString() +" "+ m_nGunCaliber.ToString() +" "+ GunSize.ToString() +" "+ m_nAPBasicToKill.ToString()+"\n";
		}
		Debug.Log(w);
	}

	public int nAPBasicToKill{
		get{
			return m_nAPBasicToKill;
		}
	}
	public int nHEATBasicToKill{
		get{
			return m_nHEATBasicToKill;
		}
	}
	public int nHEBasicToKill{
		get{
			return m_nHEBasicToKill;
		}
	}
	public int nHEBasicToKill_vs_Unarmored{
		get{
			return m_nHEBasicToKill_vs_Unarmored;
		}
	}

	/// <summary>
	/// Maps the malfunction chance to 2–12, falling back to 12 for unmatched values.
	/// </summary>
	public int nGunMalfuction
	{
		get{
			switch(GunMalfunction)
			{
			case Types.ProbaType.P_2: 	return 2;
			case Types.ProbaType.P_3: 	return 3;
			case Types.ProbaType.P_4: 	return 4;
			case Types.ProbaType.P_5: 	return 5;
			case Types.ProbaType.P_6: 	return 6;
			case Types.ProbaType.P_7: 	return 7;
			case Types.ProbaType.P_8:	return 8;
			case Types.ProbaType.P_9: 	return 9;
			case Types.ProbaType.P_10: 	return 10;
			case Types.ProbaType.P_11: 	return 11;
			case Types.ProbaType.P_12: 	return 12;
			}
			return 12;
		}
	}
	/// <summary>
	/// Under intensive fire the chance drops two steps and stops at P_2: P_8 gives P_6 and P_4
	/// gives P_2. An unmatched value gives P_10, the same as P_12.
	/// </summary>
	public Types.ProbaType GunIntensiveFireMalfunction
	{
		get{
			switch(GunMalfunction)
			{
			case Types.ProbaType.P_2: 	return Types.ProbaType.P_2;
			case Types.ProbaType.P_3: 	return Types.ProbaType.P_2;
			case Types.ProbaType.P_4: 	return Types.ProbaType.P_2;
			case Types.ProbaType.P_5: 	return Types.ProbaType.P_3;
			case Types.ProbaType.P_6: 	return Types.ProbaType.P_4;
			case Types.ProbaType.P_7: 	return Types.ProbaType.P_5;
			case Types.ProbaType.P_8:	return Types.ProbaType.P_6;
			case Types.ProbaType.P_9: 	return Types.ProbaType.P_7;
			case Types.ProbaType.P_10: 	return Types.ProbaType.P_8;
			case Types.ProbaType.P_11: 	return Types.ProbaType.P_9;
			case Types.ProbaType.P_12: 	return Types.ProbaType.P_10;
			}
			return Types.ProbaType.P_10;
		}
	}

	/// <summary>
	/// Maps MNumber to 2–12, with 12 as the fallback.
	/// </summary>
	public int nManHandling
	{
		get{
			switch(MNumber)
			{
			case Types.ProbaType.P_2: 	return 2;
			case Types.ProbaType.P_3: 	return 3;
			case Types.ProbaType.P_4: 	return 4;
			case Types.ProbaType.P_5: 	return 5;
			case Types.ProbaType.P_6: 	return 6;
			case Types.ProbaType.P_7: 	return 7;
			case Types.ProbaType.P_8:	return 8;
			case Types.ProbaType.P_9: 	return 9;
			case Types.ProbaType.P_10: 	return 10;
			case Types.ProbaType.P_11: 	return 11;
			case Types.ProbaType.P_12: 	return 12;
			}
			return 12;
		}
	}
}
