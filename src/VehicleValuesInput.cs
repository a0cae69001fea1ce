/*
 * Holds the inspector-set statistics of one vehicle or gun and turns them into the numbers that
 * game code reads. The n-prefixed properties map enum fields to integers, while armor, gun
 * caliber, gun size and the to-kill values are derived once by Init. Init builds the display names
 * from the object's name, calls CalcArmorFactors to fill the hidden turret and rear armor and the
 * unarmored flags, then calls CalcGunSize to fill caliber, GunSize and the AP, HE and HEAT to-kill
 * numbers. Until Init runs, those members read as zero, false or a caliber of -1. CompareTo orders
 * instances by nCompare, highest first.
 */
using UnityEngine;
using System.Collections.Generic;


public class VehicleValuesInput : MonoBehaviour, System.IComparable<VehicleValuesInput>
{ 
    
    ///  for python sorting
	[HideInInspector]	public	int nCompare;   
	/// <summary>
	/// Compares the other instance's nCompare against this one's, so sorting puts larger nCompare
	/// first. With this at 5 and that at 3, 3.CompareTo(5) is negative, so this sorts before that.
	/// </summary>
	public int CompareTo(VehicleValuesInput that)
		{
		return that.nCompare.CompareTo(nCompare);
		}


    [Header ("Movement")]
    public Types.MovementType MovementType = Types.MovementType.TankType;
    //  Movement Wheel means Vehicle will use LimitTerrainCategory.Track
    //  Movement Truck means Vehicle will use LimitTerrainCategory.Truck

    [Header("Number in List")]
    public int NumberInList = 0; /// not used anymore since simple name search



    [Header("Type")]
    public Types.UnitType UnitType = Types.UnitType.Tank;
    /// <summary>
    /// Read by calc_CVP_Vehicle, where the AT and AA types get a fixed value instead of the armor
    /// and gun sum.
    /// </summary>
    public Types.MilitaryType militaryType = Types.MilitaryType.T;
    public Types.Nationality Nationality = Types.Nationality.Russian;

    /// <summary>
    /// Start and end of the service window. bDateIsBetweenStartAndEnd and sGetDateFromTo turn the
    /// year enums into years by adding their integer values to 1900.
    /// </summary>
    public Types.DateMonthType StartMonth = Types.DateMonthType.Month1;
    public Types.DateYearType StartYear = Types.DateYearType.Year39;
    public Types.DateMonthType EndMonth = Types.DateMonthType.Month12;
    public Types.DateYearType EndYear = Types.DateYearType.Year45;

    /// <summary>
    /// Vehicles whose WGT is 6 or less may cross ice. WGT defaults to 0, so an instance left unset
    /// counts as light enough.
    /// </summary>
    public bool bCanMoveOnIce
	{
        get
		{
            return (WGT <= 6);
			}
	    }


    /// <summary>
    /// Flags specific vehicles to be left out, matched by exact display or internal name. Both
    /// names are only filled by Init, so before it runs every instance returns false.
    /// </summary>
    public bool bVehicleNotWant()
	{
		if (sDisplayName == "Sdkfz 251 16") return true;
		if (sDisplayName == "T35") return true;
		if (sName == "M3_Medium_Tank") return true;
		if (sName == "M3A1_Satan")  return true;
		if (sName == "M1A1_90mm_AA_Gun") return true;

		return false;
	    }




    /// <summary>
    /// Checks whether a year and month fall inside the service window, with both ends inclusive.
    /// Months are compared by the month enum's integer values, so callers must pass months on that
    /// same scale. Example: with a start year of 1941 and a StartMonth integer of 6, a query for
    /// 1941 month 5 is rejected, while 1942 month 1 passes on to the end checks.
    /// </summary>
    public bool bDateIsBetweenStartAndEnd(int nYear,int nMonth)
    {
        int nFirstYear = -1;
        int nLastYear = -1;

        nFirstYear = 1900 + (int)StartYear;
        nLastYear = 1900 + (int)EndYear;


        // Outside the year range the date fails at once; inside it, only the first and last years
        // need a month check.
        if ((nYear >= nFirstYear) && (nYear <= nLastYear))
        {
            if ((nYear == nFirstYear) && (nMonth < (int)StartMonth)) return false;
            if ((nYear == nLastYear) && (nMonth > (int)EndMonth)) return false;
            return true;
        }            

        return false;
    }

    /// <summary>
    /// Builds a "month year - month year" text. Month names are looked up by the month enums'
    /// integer values, so aMonthNames must hold an entry at each of those indexes or the lookup
    /// throws.
    /// </summary>
    public string sGetDateFromTo(string[] aMonthNames)
        {
        int nFirstYear = -1;
        int nLastYear = -1;

        nFirstYear = 1900 + (int)StartYear;
        nLastYear = 1900 + (int)EndYear;
        int nStartMonth = (int)StartMonth;
        int nEndMonth = (int)EndMonth;

       return aMonthNames[nStartMonth] + " " + nFirstYear.ToString()+ " - " + aMonthNames[nEndMonth] + " " + nLastYear.ToString();
    }



    [Header("Sprites")]
    public Sprite Hatch_Closed_Sprite;
    public Sprite Hatch_Open_Sprite;

    
    [Header("Gun")]
    public Sprite Limbered_Sprite;
    public Sprite UnLimberedCrew_Sprite;
    public Sprite UnLimbered_Sprite;


    public float WGT = 0f;
    public Types.TargetSize TargetSize = Types.TargetSize.Normal;

    /// <summary>
    /// Turns the size class into a signed modifier, from +2 for VerySmall down to -2 for VeryBig.
    /// Normal gives 0, and so does any value the switch does not list.
    /// </summary>
    public int nTargetSize
    {
        get
        {
            switch (TargetSize)
            {
                case Types.TargetSize.VerySmall: return 2;
                case Types.TargetSize.Small: return 1;
                case Types.TargetSize.Normal: return 0;
                case Types.TargetSize.Big: return -1;
                case Types.TargetSize.VeryBig: return -2;
            }
            return 0;
        }
    }

    public Types.Track_Size Track_Size = Types.Track_Size.Track_Normal_3;

    /// <summary>
    /// Maps the five track sizes to 0 through 4 in order. An unlisted value also gives 0, the same
    /// as the smallest size.
    /// </summary>
    public int nTrack_Size
    {
        get
        {
            switch (Track_Size)
            {
                case Types.Track_Size.Track_VerySmall_1: return 0;
                case Types.Track_Size.Track_Small_2: return 1;
                case Types.Track_Size.Track_Normal_3: return 2;
                case Types.Track_Size.Track_Big_4: return 3;
                case Types.Track_Size.Track_VeryBig_5: return 4;
            }
            return 0;
        }
    }

    public int BPV = 0;
    public Types.ProbaType CS = Types.ProbaType.P_4;
    /// <summary>
    /// Returns the number in the ProbaType name for P_2 to P_12; any other value gives 0.
    /// </summary>
    public int nCrewSurvival
    {
        get
        {
            switch(CS)
            {
                case Types.ProbaType.P_2: return 2;
                case Types.ProbaType.P_3: return 3;
                case Types.ProbaType.P_4: return 4;
                case Types.ProbaType.P_5: return 5;
                case Types.ProbaType.P_6: return 6;
                case Types.ProbaType.P_7: return 7;
                case Types.ProbaType.P_8: return 8;
                case Types.ProbaType.P_9: return 9;
                case Types.ProbaType.P_10: return 10;
                case Types.ProbaType.P_11: return 11;
                case Types.ProbaType.P_12: return 12;
            }
            return 0;
        }
    }
    /// <summary>
    /// Set to 8 by Init and never changed here, so it reads 0 until Init runs.
    /// </summary>
    int m_nCrewMoral;
    public int nCrewMoral
        {
        get { return m_nCrewMoral; }
        }   

    public Types.RateType RateType = Types.RateType.Rate_1;
    public Types.RepairType RepairType = Types.RepairType.Repair_1;

/// <summary>
/// Sums 1, the armor points from nAF_CVPs, 1 if the vehicle has a gun, and 2 unless it is a truck.
/// Example: an armored tank whose best facing maps to 2 armor points and which carries a gun gives
/// 1 + 2 + 1 + 2 = 6. Armor points depend on CalcArmorFactors, so this needs Init first.
/// </summary>
public int nCVP_Vehicle()
	{
	int nResult = 1;
	nResult += nAF_CVPs();


	if (GunType != Types.GunType.Gun_NoGun) nResult += 1;


	if (UnitType != Types.UnitType.Truck)	nResult += 2;


	return nResult;
	}


/// <summary>
/// AT and AA military types always score 2. Others get 1, plus the armor points, plus 1 for a gun,
/// plus a further 2 when that gun sits on an armored vehicle. So an unarmored vehicle with a gun
/// scores 1 + 0 + 1 = 2, and an armored one with 2 armor points and a gun scores 1 + 2 + 1 + 2 = 6.
/// </summary>
public int calc_CVP_Vehicle()
	{
	if ((militaryType != Types.MilitaryType.AT) && (militaryType != Types.MilitaryType.AA))
		{
		int nResult = 1;
		nResult += nAF_CVPs();

		if (GunType != Types.GunType.Gun_NoGun) nResult += 1;

		if ((GunType != Types.GunType.Gun_NoGun) && !bUnArmored) nResult += 2;

		return nResult;
		}
	return 2;
	}




	/// <summary>
	/// Rounds PP down to a whole multiple of 5 and gives 2 per 5. For PP 12 the remainder is 2, (12
	/// - 2) / 5 = 2, and 2 times 2 = 4; any PP below 5 gives 0.
	/// </summary>
	public int nPassengerCapacity
	{
		get
		{
		int nInput = PP;
		int n = 0;

		n = nInput % 5;

		n = (nInput - n) / 5;
		n *= 2;


		return  n;
		}
        }



    /// <summary>
    /// The MG firepower properties return the enum's underlying integer directly, so each MG enum's
    /// values must be declared as the firepower numbers they stand for.
    /// </summary>
    public int nAAMG_FP
    {
        get { return (int)AAMG_FP; }
    }
    public int nCMG_FP
    {
        get { return (int)CMG_FP; }
    }
    public int nBMG_FP
    {
        get { return (int)BMG_FP; }
    }
    public int nRMG_FP
    {
        get { return (int)RMG_FP; }
    }
    /// <summary>
    /// Unlike the MG values, IFE firepower is mapped case by case; FP_0 and any unlisted value give
    /// 0.
    /// </summary>
    public int nIFE_FP
	{
		get
		{
		switch (IFE_FP)
			{
			case Types.IFE_FP.FP_0: return 0;
			case Types.IFE_FP.FP_4: return 4;
			case Types.IFE_FP.FP_6: return 6;
			case Types.IFE_FP.FP_8: return 8;
			case Types.IFE_FP.FP_12: return 12;
			case Types.IFE_FP.FP_16: return 16;
			case Types.IFE_FP.FP_20: return 20;
			case Types.IFE_FP.FP_24: return 24;
			}
		return 0;
		}
	}


    /// <summary>
    /// True for every IFE setting except FP_0.
    /// </summary>
    public bool bHasIFE
    {
        get
        {
            return ( IFE_FP != Types.IFE_FP.FP_0);
        }
    }



    [Header ("Armor")]
    public Types.ArmorFactorType Af_Front_Hull;
    public Types.ArmorFactorType Af_Side_Hull;
    public bool PartialUnprotected = false; /// For Things like Lec1940 which ignored Turret frontal armor
    public Types.AromrFactorTurretModificator FrontMod;
    public Types.AromrFactorTurretModificator SideMod;
    public bool OT = false;

        
    /// <summary>
    /// Filled by CalcArmorFactors during Init from the hull values and turret modifiers, so values
    /// set in the inspector are overwritten there.
    /// </summary>
    [HideInInspector] public Types.ArmorFactorType Af_Side_Turret;
    [HideInInspector] public Types.ArmorFactorType Af_Front_Turret;
    [HideInInspector] public Types.ArmorFactorType Af_Rear_Hull;
    [HideInInspector] public Types.ArmorFactorType Af_Rear_Turret;

    /// <summary>
    /// Each nAf_ property returns its armor enum's integer value, so the comparisons and CVP bands
    /// below work on those integers.
    /// </summary>
    public int nAf_Side_Turret
    {
        get { return (int)Af_Side_Turret; }
    }
    public int nAf_Front_Turret
    {
        get { return (int)Af_Front_Turret; }
    }
    public int nAf_Rear_Turret
    {
        get { return (int)Af_Rear_Turret; }
    }
    public int nAf_Rear_Hull
    {
        get { return (int)Af_Rear_Hull; }
    }
    public int nAf_Front_Hull
    {
        get { return (int)Af_Front_Hull; }
    }
    public int nAf_Side_Hull
    {
        get { return (int)Af_Side_Hull; }
    }

    /// <summary>
    /// Converts armor into points. It takes the highest front or side value over hull and turret,
    /// skipping unprotected facings and ignoring rear armor. That maximum is bucketed so 1 to 5
    /// give 1 and each further band of 5 adds one, up to 6 for 26 to 30; for example, a best facing
    /// of 8 gives 2. Unarmored vehicles score 0 without the values being read.
    /// </summary>
    public int nAF_CVPs()
    {
        if (bUnArmored) return 0;

        int nResult = 0;
        int nMax = 0;

        if ((nAf_Front_Hull > nMax) && (Af_Front_Hull != Types.ArmorFactorType.AF_unprotected)) nMax = nAf_Front_Hull;
        if ((nAf_Front_Turret > nMax) && (Af_Front_Turret != Types.ArmorFactorType.AF_unprotected)) nMax = nAf_Front_Turret;
        if ((nAf_Side_Hull > nMax) && (Af_Side_Hull != Types.ArmorFactorType.AF_unprotected)) nMax = nAf_Side_Hull;
        if ((nAf_Side_Turret > nMax) && (Af_Side_Turret != Types.ArmorFactorType.AF_unprotected)) nMax = nAf_Side_Turret;

        if (nMax == 0) nResult = 0;
        else if (nMax == 1) nResult = 1;
        else if ((nMax > 1) && (nMax <= 5)) nResult = 1;
        else if (nMax <= 10) nResult = 2;
        else if (nMax <= 15) nResult = 3;
        else if (nMax <= 20) nResult = 4;
        else if (nMax <= 25) nResult = 5;
        else if (nMax <= 30) nResult = 6;

        return nResult;
    }

    /// <summary>
    /// Requires all six facings, including the derived turret and rear values, to exceed 1, so the
    /// result is only meaningful after Init.
    /// </summary>
    public bool bAllArmorValuesGreaterOne
	{
        get
		{
			if (nAf_Front_Hull <= 1) return false;
			if (nAf_Front_Turret <= 1) return false;
			if (nAf_Side_Hull <= 1) return false;
			if (nAf_Side_Turret <= 1) return false;
			if (nAf_Rear_Hull <= 1) return false;
			if (nAf_Rear_Turret <= 1) return false;
			return true;
			}
	    }

	/// <summary>
	/// Steps armor one rung up the ladder 0, 1, 2, 3, 4, 6, 8, 11, 14, 18, 26. AF_26 stays at the
	/// top and AF_unprotected stays unprotected; any value outside the switch also becomes
	/// AF_unprotected.
	/// </summary>
	private Types.ArmorFactorType UpOneFactor(Types.ArmorFactorType n)
		{

		switch (n)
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
	/// Steps one rung down the same ladder as UpOneFactor, with AF_0 as the floor. AF_unprotected
	/// is kept, and unlisted values become AF_unprotected.
	/// </summary>
	private Types.ArmorFactorType DownOneFactor(Types.ArmorFactorType n)
		{
		switch (n)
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
	/// Set only by CalcArmorFactors; m_bPartialArmored is assigned only when the vehicle is not
	/// fully unarmored.
	/// </summary>
	bool m_bUnarmored = false;
    bool m_bPartialArmored = false;

    /// <summary>
    /// Derives the hidden armor values from the two inspector-set hull values. Each turret facing
    /// copies its hull facing or moves one rung according to FrontMod or SideMod, and rear hull and
    /// rear turret sit one rung below side hull and side turret. Side turret must be set before
    /// rear turret is derived from it. Example: front hull AF_8 with Up gives front turret AF_11;
    /// side hull AF_4 with Down gives side turret AF_3, rear hull AF_3 and rear turret AF_2.
    /// </summary>
    private void CalcArmorFactors()
	{
		switch (FrontMod)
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

		switch (SideMod)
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



        // Fully unarmored needs both front and side hull unprotected; exactly one unprotected
        // facing makes the vehicle partially armored.
        m_bUnarmored = (Af_Front_Hull == Types.ArmorFactorType.AF_unprotected) && (Af_Side_Hull == Types.ArmorFactorType.AF_unprotected);
        if (!m_bUnarmored)
            m_bPartialArmored = (Af_Front_Hull == Types.ArmorFactorType.AF_unprotected) || (Af_Side_Hull == Types.ArmorFactorType.AF_unprotected);
        
        }

    /// <summary>
    /// Unarmored in AI terms
    /// </summary>
    public bool bUnArmored
    {
        get { return m_bUnarmored; }
    }

    /// <summary>
    /// Partial armored in AI terms ( also if one armor is zero )
    /// </summary>
    public bool bPartialArmored
    {
        get { return m_bPartialArmored; }
    }


    public int MPs;
    public bool Stall;
    public Types.GroundPresureType GP;
    public Types.TurretType GT;


    [Header ("Gun")]
    public Types.GunType GunType;

    /// <summary>
    /// Gun enum name without its "Gun_" prefix, so Gun_75L becomes "75L". Names without that prefix
    /// pass through unchanged.
    /// </summary>
    public string sGunType
    {
        get
        {
            string s = GunType.ToString();
            s = s.Replace("Gun_", "");
            return s;
        }        
    }

    /// <summary>
    /// Set by CalcGunSize from the gun enum's name, so any inspector value is overwritten by Init.
    /// </summary>
    [HideInInspector] public Types.GunSize GunSize;
    
    /// <summary>
    /// The to-kill numbers and the caliber are all written by CalcGunSize. Before Init the to-kill
    /// values are 0 and the caliber is -1.
    /// </summary>
    private int m_nAPBasicToKill = 0;
    private int m_nAPBasicToKill_vs_Unarmored = 0;
    [HideInInspector]    private int m_nGunCaliber = -1;
	private int m_nHEATBasicToKill = 0;
    private int m_nHEBasicToKill = 0;
    private int m_nHEBasicToKill_vs_Unarmored = 0;

	public int nGunCaliber
	{
        get { return m_nGunCaliber; }
	}

    public int nAPBasicToKill
    {
        get { return m_nAPBasicToKill; }
    }

    public int nAPBasicToKill_vs_Unarmored
    {
        get { return m_nAPBasicToKill_vs_Unarmored; }
    }

    public int nHEATBasicToKill
    {
        get { return m_nHEATBasicToKill; }
    }

    public int nHEBasicToKill
    {
        get { return m_nHEBasicToKill; }
    }

    public int nHEBasicToKill_vs_Unarmored
    {
        get { return m_nHEBasicToKill_vs_Unarmored; }
    }

	public bool BowMounted = false;
    public bool MalfunctionIsX = false;
    public bool NoIntensive = false;

	/// <summary>
	/// P_12 doubles as "none" for the dispenser, so any other probability means one is fitted.
	/// </summary>
	public bool bHasSmokeDispenser
        {
        get
            {
	        return  SmokeDispenser != Types.ProbaType.P_12;
            }
	    }


    public bool LowAmmo = false;
    public bool QSU = false;
    public bool LimberedFire = false;
    public int MinRange = 0;
    public bool Mortar = false;


	[Header("MGs")]
	public Types.BMG_FP BMG_FP;
    public Types.CMG_FP CMG_FP;
    public Types.AAMG_FP AAMG_FP;
    public Types.RMG_FP RMG_FP;

    public bool AA_no_fire_VCA = false;

    public bool TMG_VCA_only = false;
    public bool AAMG_VCA_only = false;
    public bool CMG_BU_NA = false;
    public bool RC_AAMG = false;


    public Types.IFE_FP IFE_FP = Types.IFE_FP.FP_0;
    public bool No_AP = false;
    public bool No_HE = false;

    public bool Ilumination = false;

    public bool UsesAPCR = false;
    public bool UsesHEAT = false;

    public bool FlameThrower_3_HexRange = false;
    public bool bowMountedFT = false;
    public Types.FT_Type FT_Type;
    /// <summary>
    /// True only when the main gun type itself is one of the three flamethrower entries.
    /// Flamethrower firepower comes separately from FT_Type through nFT_FP.
    /// </summary>
    public bool bFT_is_MA
	{
		get{
		return GunType == Types.GunType.FT_24 || GunType == Types.GunType.FT_30 || GunType == Types.GunType.FT_32;
		}
	}



    public int nFT_FP
	{
        get
        {
            switch (FT_Type)
            {

                case Types.FT_Type.FT_24: return 24;
                case Types.FT_Type.FT_30: return 30;
                case Types.FT_Type.FT_32: return 32;
                default:
                    return 0;
            }
        }
    }




    [Header("PP T M")]
    public int PP = 0; /// passangers
    [Header("Ammo")]
    public Types.ProbaType AP = Types.ProbaType.P_12;
    public Types.ProbaType HE = Types.ProbaType.P_12;
    public Types.ProbaType APCR_APDS = Types.ProbaType.P_12;
    public Types.ProbaType HEAT = Types.ProbaType.P_12;
    
    public Types.ProbaType GunMalfunction = Types.ProbaType.P_12;



    /// <summary>
    /// Same P_2 to P_12 mapping as nCrewSurvival, except that an unlisted value gives 12 instead of
    /// 0.
    /// </summary>
    public int nGunMalfuction
		{
		get
			{
			switch (GunMalfunction)
				{
				case Types.ProbaType.P_2:
					return 2;
				case Types.ProbaType.P_3:
					return 3;
				case Types.ProbaType.P_4:
					return 4;
				case Types.ProbaType.P_5:
					return 5;
				case Types.ProbaType.P_6:
					return 6;
				case Types.ProbaType.P_7:
					return 7;
				case Types.ProbaType.P_8:
					return 8;
				case Types.ProbaType.P_9:
					return 9;
				case Types.ProbaType.P_10:
					return 10;
				case Types.ProbaType.P_11:
					return 11;
				case Types.ProbaType.P_12:
					return 12;
				}

			return 12;
			}
		}

    [Header("Flamethrower")]
    public Types.ProbaType FT_Malfunction = Types.ProbaType.P_12;

    public int nFT_Malfuction
    {
        get
        {
            switch (FT_Malfunction)
            {
                case Types.ProbaType.P_2:
                    return 2;
                case Types.ProbaType.P_3:
                    return 3;
                case Types.ProbaType.P_4:
                    return 4;
                case Types.ProbaType.P_5:
                    return 5;
                case Types.ProbaType.P_6:
                    return 6;
                case Types.ProbaType.P_7:
                    return 7;
                case Types.ProbaType.P_8:
                    return 8;
                case Types.ProbaType.P_9:
                    return 9;
                case Types.ProbaType.P_10:
                    return 10;
                case Types.ProbaType.P_11:
                    return 11;
                case Types.ProbaType.P_12:
                    return 12;
            }

            return 12;
        }
    }


    /// <summary>
    /// Worsens the malfunction number by two steps for intensive fire, stopping at P_2. P_12 gives
    /// P_10, P_5 gives P_3, and P_2 to P_4 all give P_2; an unlisted value gives P_10.
    /// </summary>
    public Types.ProbaType GunIntensiveFireMalfunction
    {
        get
        {
            switch (GunMalfunction)
            {
                case Types.ProbaType.P_2:
                    return Types.ProbaType.P_2;
                case Types.ProbaType.P_3:
                    return Types.ProbaType.P_2;
                case Types.ProbaType.P_4:
                    return Types.ProbaType.P_2;
                case Types.ProbaType.P_5:
                    return Types.ProbaType.P_3;
                case Types.ProbaType.P_6:
                    return Types.ProbaType.P_4;
                case Types.ProbaType.P_7:
                    return Types.ProbaType.P_5;
                case Types.ProbaType.P_8:
                    return Types.ProbaType.P_6;
                case Types.ProbaType.P_9:
                    return Types.ProbaType.P_7;
                case Types.ProbaType.P_10:
                    return Types.ProbaType.P_8;
                case Types.ProbaType.P_11:
                    return Types.ProbaType.P_9;
                case Types.ProbaType.P_12:
                    return Types.ProbaType.P_10;
            }

            return Types.ProbaType.P_10;
        }
    }


    public 	bool	sN = false;

	[Header("Smoke")]
	public Types.ProbaType Smoke = Types.ProbaType.P_12;
    public Types.ProbaType WP = Types.ProbaType.P_12;

    [Header("Dispenser")]
    public Types.ProbaType SmokeDispenser = Types.ProbaType.P_12;
    public Types.DateYearType sNYear = Types.DateYearType.Year39;

    public Types.ProbaType SmokeMortar = Types.ProbaType.P_12;


    public Types.ProbaType TNumber = Types.ProbaType.P_12;
    public Types.ProbaType MNumber = Types.ProbaType.P_12;

    /// <summary>
    /// Reads MNumber, not TNumber, with the same mapping and fallback of 12 as nGunMalfuction.
    /// </summary>
    public int nManHandling
    {
        get
        {
            switch (MNumber)
            {
                case Types.ProbaType.P_2:
                    return 2;
                case Types.ProbaType.P_3:
                    return 3;
                case Types.ProbaType.P_4:
                    return 4;
                case Types.ProbaType.P_5:
                    return 5;
                case Types.ProbaType.P_6:
                    return 6;
                case Types.ProbaType.P_7:
                    return 7;
                case Types.ProbaType.P_8:
                    return 8;
                case Types.ProbaType.P_9:
                    return 9;
                case Types.ProbaType.P_10:
                    return 10;
                case Types.ProbaType.P_11:
                    return 11;
                case Types.ProbaType.P_12:
                    return 12;
            }

            return 12;
        }
    }

    [Header("VehicleAudioSetType")]
    public Types.VehicleAudioSetType VehicleAudioSetType = Types.VehicleAudioSetType.Light_Tank;

    /// <summary>
    /// Filled by Init from the object's name and left empty until then.
    /// </summary>
    [HideInInspector] public string sName = "";
    [HideInInspector] public string sDisplayName = "";
    [HideInInspector] public string sOriginalDisplayName = "";
    [HideInInspector] public string sShortDisplayName = "";

    private bool m_bOneManTurret;
    public bool bOneManTurret
    {
        get { return m_bOneManTurret; }
    }

    /// <summary>
    /// Prepares the instance from its pTank by building the names, then deriving armor and gun
    /// values. For a target, only sName and sDisplayName become "Target", and sShortDisplayName is
    /// not assigned. Otherwise a name like "T_34_85(Clone)" gives sName "T_34_85" and sDisplayName
    /// "T 34 85".
    /// </summary>
    public void Init(pTank pTank)
        {
		string sFullName = pTank.name;
		if (pTank.bIsTuTarget)
			{
			sName = "Target";
			sDisplayName = "Target";
			}
		else
			{
			//  remove (Clone) from name
			sName = sFullName.Replace("(Clone)", "");

			sDisplayName = sName.Replace("_", " ");

			// The short name drops vehicle-class words wherever they appear and turns " 75" and "
			// 50" into ".75" and ".50". Removed words leave their spaces behind, so "X Medium
			// Tank" becomes "X  ".
			sShortDisplayName = sDisplayName;
			sShortDisplayName = sShortDisplayName.Replace("Tank", "");
			sShortDisplayName = sShortDisplayName.Replace("Halftrack", "");
			sShortDisplayName = sShortDisplayName.Replace("Tank", "");
			sShortDisplayName = sShortDisplayName.Replace("Heavy", "");
			sShortDisplayName = sShortDisplayName.Replace("Medium", "");
			sShortDisplayName = sShortDisplayName.Replace("Light", "");
			sShortDisplayName = sShortDisplayName.Replace("Flame", "");
			sShortDisplayName = sShortDisplayName.Replace("Gun", "");
			sShortDisplayName = sShortDisplayName.Replace("Scout Car", "");
			sShortDisplayName = sShortDisplayName.Replace("Armored Car", "");
			sShortDisplayName = sShortDisplayName.Replace("Reconnaissance Vehicle", "");
			sShortDisplayName = sShortDisplayName.Replace(" 75", ".75");
			sShortDisplayName = sShortDisplayName.Replace(" 50", ".50");
			
			}
		
		
		// Captured before the renames below, so it keeps the name derived from the object even
		// when sDisplayName is replaced.
		sOriginalDisplayName = sDisplayName;



		// Rename all VA Scripted Vehicles if Duplicates are needed
		if (sDisplayName == "25mm ZP obr 40" )   { sDisplayName = "25mm 72-K"; sShortDisplayName = sDisplayName; }
		else if (sDisplayName == "37mm PTP obr 30" )   { sDisplayName = "37mm 1-K"; sShortDisplayName = sDisplayName; }
		else if (sDisplayName == "37mm ZP obr 39" )   { sDisplayName = "37mm 61-K"; sShortDisplayName = sDisplayName; }
		else if (sDisplayName == "45mm PTP obr 32" )   { sDisplayName = "45mm 19-K"; sShortDisplayName = sDisplayName; }
		else if (sDisplayName == "45mm PTP obr 42" )   { sDisplayName = "45mm M-42"; sShortDisplayName = sDisplayName; }
		else if (sDisplayName == "57mm PTP obr 43" )   { sDisplayName = "57mm ZIS-2"; sShortDisplayName = sDisplayName; }
		else if (sDisplayName == "76 2mm obr 36" )   { sDisplayName = "76.2mm ZIS-3"; sShortDisplayName = sDisplayName; }
		else if (sDisplayName == "76 2mm ZP obr 38" )   { sDisplayName = "76.2mm 34-K"; sShortDisplayName = sDisplayName; }
		else if (sDisplayName == "85mm ZP obr 39" )   { sDisplayName = "85mm 52-K"; sShortDisplayName = sDisplayName; }
		else if (sDisplayName == "100mm PTP obr 44" )   { sDisplayName = "100mm BS-3"; sShortDisplayName = sDisplayName; }

		

		// Armor must be derived before anything reads bUnArmored or the turret and rear facings.
		// CalcGunSize reads only the gun type and the HEAT field, not the armor, so it does not
		// depend on the armor step.
		CalcArmorFactors();
		CalcGunSize(GunType);
		



		m_nCrewMoral = 8;


        /// 910  stationary one men turret weapons got morale penealty

        if ((GT == Types.TurretType.MT1) || (GT == Types.TurretType.RST))
		{
        // Only the MT1 and RST turret types set the one-man flag. Nothing here clears it, so it
        // stays false for every other type.
        m_bOneManTurret = true;
		}
	   
        }


    /// <summary>
    /// Derives AP to-kill, caliber, GunSize and the HE and HEAT to-kill values from one gun type.
    /// The first switch assigns the AP value per type, and types it does not list, such as the
    /// flamethrower entries, leave it at 0.
    /// </summary>
    private void CalcGunSize(Types.GunType _gunType)
	{
		int nRes = 0;
		switch (_gunType)
			{
			case Types.GunType.Gun_NoGun:
				nRes = 0;
				break;


			//  MG's - wont kill vehicle
			case Types.GunType.Gun_AAMG:
				nRes = 4;		//HMG
				break;


			case Types.GunType.Gun_CMG:
				nRes = 4;		//HMG
				break;


			case Types.GunType.Gun_12_7:
				nRes = 5;		//Shorter, bullet
				break;
			case Types.GunType.Gun_15:
				nRes = 5;		//same
				break;


			case Types.GunType.Gun_ATR:
				nRes = 5;
				break;
			case Types.GunType.Gun_ATR_Russian:
				nRes = 6;
				break;


			/// AT guns start here


			case Types.GunType.Gun_20L:
				nRes = 6;		//same
				break;
			case Types.GunType.Gun_20L_x4:
				nRes = 6;		//same
				break;
			case Types.GunType.Gun_20LL:
				nRes = 7;
				break;
			case Types.GunType.Gun_25LL:
				nRes = 7;
				break;
			case Types.GunType.Gun_28LL:
				nRes = 12;
				break;


			case Types.GunType.Gun_37_Star:
				nRes = 7;
				break;
			case Types.GunType.Gun_37:
				nRes = 8;
				break;
			case Types.GunType.Gun_37L:
				nRes = 9;
				break;
			case Types.GunType.Gun_37LL:
				nRes = 11;
				break;


			case Types.GunType.Gun_40:
				nRes = 9;
				break;
			case Types.GunType.Gun_40L:
				nRes = 10;
				break;
			case Types.GunType.Gun_40LL:
			nRes = 14;
				break;
			case Types.GunType.Gun_45L:
				nRes = 10;		//cannon length 10
				break;
			case Types.GunType.Gun_45LL:
				nRes = 11;
				break;


			case Types.GunType.Gun_47_Star:
				nRes = 8;
				break;
			case Types.GunType.Gun_47:
				nRes = 10;
				break;
			case Types.GunType.Gun_47L:
				nRes = 11;
				break;


			case Types.GunType.Gun_50:
				nRes = 11;
				break;
			case Types.GunType.Gun_50L:
				nRes = 13;
				break;


			case Types.GunType.Gun_57_Star:
				nRes = 8;
				break;
			case Types.GunType.Gun_57:
				nRes = 9;
				break;
			case Types.GunType.Gun_57L:
				nRes = 15;
				break;
			case Types.GunType.Gun_57LL:
				nRes = 15;
				break;


			case Types.GunType.Gun_65_Star:
				nRes = 9;
				break;
			
			case Types.GunType.Gun_70_Star:
				nRes = 8;
				break;


			case Types.GunType.Gun_75_Star:
				nRes = 10;
				break;
			case Types.GunType.Gun_75:
			nRes = 14;
			break;
			case Types.GunType.Gun_76:
				nRes = 12;           //76.25mm Light
				break;
			case Types.GunType.Gun_76_Star:
				nRes = 9;           // 76.25mm Short
				break;
			case Types.GunType.Gun_76L_Russian:
						nRes = 13;		 //76.25:41.5+ 1/f-32
						break;
			case Types.GunType.Gun_76LL_Russian:
						nRes = 16;
						break;



			case Types.GunType.Gun_75L:
				nRes = 17;
				break;
			case Types.GunType.Gun_76L:
				nRes = 17;
				break;
			case Types.GunType.Gun_75LL:
				nRes = 23;
				break;
			case Types.GunType.Gun_76LL:
				nRes = 23;
				break;


			case Types.GunType.Gun_77L:
				nRes = 19;
				break;


			case Types.GunType.Gun_84_Star:
				nRes = 12;
				break;
			case Types.GunType.Gun_85L:
				nRes = 17;
				break;
			


			case Types.GunType.Gun_88_Star:
				nRes = 11;
				break;
			case Types.GunType.Gun_88:
				nRes = 13;
				break;
			case Types.GunType.Gun_88L:
				nRes = 20;
				break;
			case Types.GunType.Gun_88LL:
				nRes = 27;
				break;


			case Types.GunType.Gun_105:
				nRes = 14;
				break;
			case Types.GunType.Gun_105L:
				nRes = 21;
				break;


			case Types.GunType.Gun_120_Star:
				nRes = 13;
				break;


			case Types.GunType.Gun_122:
				nRes = 17;
				break;
			case Types.GunType.Gun_122L:
				{
					nRes = 25;
					break;
				}

			case Types.GunType.Gun_100L:
				nRes = 27;
				break;
			case Types.GunType.Gun_120L:
				nRes = 27;
				break;

			case Types.GunType.Gun_90L:
				nRes = 21;
				break;


			case Types.GunType.Gun_128L:
				{
					nRes = 33;
					break;
				}
			case Types.GunType.Gun_170L:
				nRes = 33;
				break;

			case Types.GunType.Gun_150:
				nRes = 21;
				break;
			case Types.GunType.Gun_150_Star:
				nRes = 17;
				break;
			case Types.GunType.Gun_150L:
				nRes = 28;
				break;


			case Types.GunType.Gun_152:
				nRes = 21;
				break;
			case Types.GunType.Gun_152_Star:
				nRes = 17;
				break;


			case Types.GunType.Gun_155:
				nRes = 21;
				break;
			case Types.GunType.Gun_155L:
				nRes = 28;
				break;

			/// OP artillery
			case Types.GunType.Gun_200L:
				{
					nRes = 19;
					break;
				}

			case Types.GunType.Gun_140L:
				nRes = 32;
				break;
			case Types.GunType.Gun_90L_Italian:
				nRes = 20;
				break;

			}

		// Later steps reuse nRes for HEAT, so the AP value is stored here first.
		m_nAPBasicToKill = nRes;


		// Caliber and size come from the enum name unless the type is listed here. Types with no
		// usable number are fixed at caliber 0, and Gun_20L_x4 is set by hand because its "_x4"
		// suffix would stop the parse.
		switch (_gunType)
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
					// Strips the nation suffixes, then classes the gun by name, checking "_Star"
					// before "LL" before "L" since "LL" also contains "L". It then removes
					// "_Star", every "L" and "Gun_" and parses what is left; for example,
					// Gun_76LL_Russian becomes "Gun_76LL", is VeryLong, and parses to 76. A name
					// that still holds other text, such as Gun_CMG, fails the parse, and
					// int.TryParse sets the caliber to 0.
					string sName = _gunType.ToString();
					sName = sName.Replace("_Russian", "");
					sName = sName.Replace("_Italian", "");

					if (sName.Contains("_Star"))
					{
					GunSize = Types.GunSize.Short;
					}
					else if (sName.Contains("LL"))
					{
					GunSize = Types.GunSize.VeryLong;
					}
					else if (sName.Contains("L"))
					{
					GunSize = Types.GunSize.Long;
					}

					else
					{
					GunSize = Types.GunSize.Normal;
					}


					sName = sName.Replace("_Star", "");
					sName = sName.Replace("L", "");
					sName = sName.Replace("Gun_", "");

					int.TryParse(sName, out m_nGunCaliber);
					break;
				}




		// BASIC HEavy Fragmentation

		if (m_nGunCaliber < 20)
			{
			// HE to-kill rises with caliber in bands with exclusive upper bounds. Under 20 gives
			// 0, a 75 falls in 70 to 79 and gives 7, and 150 or more gives 16.
			m_nHEBasicToKill = 0;
			}
		else if (m_nGunCaliber < 30)
			{
			m_nHEBasicToKill = 3;
			}
		else if (m_nGunCaliber < 40)
			{
			m_nHEBasicToKill = 4;
			}
		else if (m_nGunCaliber < 50)
			{
			m_nHEBasicToKill = 5;
			}
		else if (m_nGunCaliber < 70)
			{
			m_nHEBasicToKill = 6;
			}
        else if (m_nGunCaliber < 80)
			{
			m_nHEBasicToKill = 7;
			}
		else if (m_nGunCaliber < 100)
			{
			m_nHEBasicToKill = 8;
			}
		else if (m_nGunCaliber < 120)
			{
			m_nHEBasicToKill = 10;
			}
		else if (m_nGunCaliber < 150)
			{
			m_nHEBasicToKill = 12;
			}
		else
			{
            m_nHEBasicToKill = 16;
            }


        if (m_nGunCaliber < 20)
			{
			// Same caliber bands against unarmored targets, with larger values: a 75 gives 12, and
			// a caliber of 0 from a failed parse gives 0.
			m_nHEBasicToKill_vs_Unarmored = 0;
			}
		else if (m_nGunCaliber < 30)
			{
			m_nHEBasicToKill_vs_Unarmored = 6;
			}
		else if (m_nGunCaliber < 40)
			{
			m_nHEBasicToKill_vs_Unarmored = 8;
			}
		else if (m_nGunCaliber < 50)
			{
			m_nHEBasicToKill_vs_Unarmored = 9;
			}
		else if (m_nGunCaliber < 70)
			{
			m_nHEBasicToKill_vs_Unarmored = 10;
			}
		else if (m_nGunCaliber < 80)
			{
			m_nHEBasicToKill_vs_Unarmored = 12;
			}
		else if (m_nGunCaliber < 100)
			{
			m_nHEBasicToKill_vs_Unarmored = 14;
			}
		else if (m_nGunCaliber < 120)
			{
			m_nHEBasicToKill_vs_Unarmored = 16;
			}
		else if (m_nGunCaliber < 150)
			{
			m_nHEBasicToKill_vs_Unarmored = 18;
			}
		else
			{
			m_nHEBasicToKill_vs_Unarmored = 20;
			}


		//  Basic AP vs Unarmored
		if (m_nGunCaliber <= 20)
			{
			// AP against unarmored uses different band edges, some inclusive. Up to 20 gives 6, 21
			// to 36 gives 7, 37 to 57 gives 8, 58 to 83 gives 9, 84 to 95 gives 10, and anything
			// larger gives 11; a caliber of 0 still gets 6.
			m_nAPBasicToKill_vs_Unarmored = 6;
			}
		else if (m_nGunCaliber < 37)
			{
			m_nAPBasicToKill_vs_Unarmored = 7;
			}
		else if (m_nGunCaliber <= 57)
			{
			m_nAPBasicToKill_vs_Unarmored = 8;
			}
		else if (m_nGunCaliber <= 83)
			{
			m_nAPBasicToKill_vs_Unarmored = 9;
			}
		else if (m_nGunCaliber <= 95)
			{
			m_nAPBasicToKill_vs_Unarmored = 10;
			}
		else
			{
			m_nAPBasicToKill_vs_Unarmored = 11;
			}


		// HEAT to-kill is set only for guns whose HEAT probability is not P_12, chosen by exact
		// caliber, and unlisted calibers give 0. When HEAT is P_12 the field keeps its earlier
		// value. Example: a caliber of 75 gives 13, and 37 gives 26.
		if (HEAT != Types.ProbaType.P_12)
			{
			nRes = 0;
			switch (m_nGunCaliber)
				{
				// tank HEAT
				case 57:
				case 65:
				case 94:
				nRes = 11;
				break;
				case 70:
				nRes = 12;		// 2.95 inch (75mm)		(M20 Recoilless Rifle
				break;
				case 75:
				case 76:
				nRes = 13;
				break;
				case 100:
				nRes = 14;		//    100mm HEAT (M63)
				break;
				case 105:
				nRes = 15;
				break;
				case 95:	
				nRes = 16;
				break;
				case 122:
				nRes = 17;
				break;

				// AT HEAT
				case 150:
				nRes = 21;
				break;

				case 37:
				case 40:
				case 47:
				nRes = 26;
				break;
				}

			m_nHEATBasicToKill = nRes;
			}

		if (m_nGunCaliber == -1)
			{
			Debug.LogError(_gunType.ToString());
			}
		}
	


	/// <summary>
	/// Runs CalcGunSize on every gun type and logs the caliber, size and AP to-kill, one line each.
	/// It overwrites this instance's gun fields, leaving those of the last enum value.
	/// </summary>
	private void TestGunSize()
		{
		List<Types.GunType> lst = new List<Types.GunType>();
		foreach (Types.GunType it in System.Enum.GetValues(typeof(Types.GunType)))
			{	lst.Add(it);		}

		string sRes = "";
		foreach (Types.GunType it in lst)
			{
			CalcGunSize(it);
			 sRes += it.ToString() + " " + m_nGunCaliber.ToString() + " " + GunSize.ToString() + " " + m_nAPBasicToKill.ToString() + "\n";
			}
		Debug.Log(sRes);
		}

  
		}
