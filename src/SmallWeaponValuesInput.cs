/*
 * A Unity component that holds the inspector-set enum values for one small weapon and turns them
 * into the integers and strings other code reads. Each enum field (PP, INF_FP, INF_Range, their
 * dismantled counterparts and MTR_MinRange) is mapped to a number by a switch, and members not
 * listed fall back to 0. The type-check booleans group SmallWeaponType into categories, and
 * bCanFireIR and nFirePower build on them. The naming properties join the type, firepower, range
 * and Nationality into keys, labels and sprite tags. Nothing is cached: every property is
 * recomputed from the serialized fields each time it is read.
 */
using UnityEngine;


using Types;

public class SmallWeaponValuesInput : MonoBehaviour
{
    /// <summary>
    /// These defaults only seed a newly added component; values serialized in the scene or prefab
    /// replace them.
    /// </summary>
    public SmallWeaponType SmallWeaponType = SmallWeaponType.HMG;
    public SW_PP PP = SW_PP.PP_1;
    public INF_FP INF_FP = INF_FP.FP_4;
    public INF_Range INF_Range = INF_Range.Ra_8;
    public RateType RateType = RateType.Rate_3;
    public ProbaType Malfunction = ProbaType.P_12;
    public RepairType RepairType = RepairType.Repair_1;

    /// <summary>
    /// bCanFireSmoke treats Smoke == P_12 as no smoke, so with this default a mortar cannot fire
    /// smoke until the value is changed.
    /// </summary>
    [Header("Smoke")]
    public ProbaType Smoke = ProbaType.P_12;
    public ProbaType WP = ProbaType.P_12;
    // Values for general use
    public int BPV;

    public Nationality Nationality;

    public INF_Range MTR_MinRange;
    /// <summary>
    /// Only bCanFireIR reads this, testing 60 to 90 inclusive: 81 gives true for a mortar, 50 gives
    /// false.
    /// </summary>
    public int MTR_mm;
    public bool MalfunctionIsX;

    public bool CanDismantel;

    public SW_PP Dismanteld_PP;
    public INF_FP Dismanteld_FP;
    public INF_Range Dismanteld_Range;

    public Sprite Normal_Sprite;
    public Sprite Malfunctioned_Sprite;
    public Sprite Dismanteld_Sprite;
    public Renderer Dismanteld_Renderer;

    //Properites
    #region Weapon Types
    public bool bIsLATW => SmallWeaponType == SmallWeaponType.PSK || SmallWeaponType == SmallWeaponType.Bazooka || SmallWeaponType == SmallWeaponType.PF || SmallWeaponType == SmallWeaponType.ATR;
    public bool bIsATR => SmallWeaponType == SmallWeaponType.ATR;
    public bool bIsPF => SmallWeaponType == SmallWeaponType.PF;
    public bool bIsBazooka => SmallWeaponType == SmallWeaponType.Bazooka;
    public bool bIsPSK => SmallWeaponType == SmallWeaponType.PSK;

    /// <summary>
    /// The category sets overlap: HMG belongs to bIsMMG_HMG, bIsMMG_HMG_MTR and bIsMG alike.
    /// </summary>
    public bool bIsMMG_HMG => SmallWeaponType == SmallWeaponType.HMG || SmallWeaponType == SmallWeaponType.MMG;

    public bool bIsMMG_HMG_MTR => SmallWeaponType == SmallWeaponType.HMG || SmallWeaponType == SmallWeaponType.MMG || SmallWeaponType == SmallWeaponType.MTR;
    public bool bIsLMG => SmallWeaponType == SmallWeaponType.LMG;

    public bool bIsMG => SmallWeaponType == SmallWeaponType.HMG || SmallWeaponType == SmallWeaponType.MMG || SmallWeaponType == SmallWeaponType.LMG;
    public bool bIsFT => SmallWeaponType == SmallWeaponType.FT;
    public bool bIsDC => SmallWeaponType == SmallWeaponType.DC;
    public bool bIsRadio => SmallWeaponType == SmallWeaponType.Radio;
    public bool bIsMTR => SmallWeaponType == SmallWeaponType.MTR;

    //////////////////// PP
    public int nPP =>
        PP switch
        {
            SW_PP.PP_0 => 0,
            SW_PP.PP_1 => 1,
            SW_PP.PP_2 => 2,
            SW_PP.PP_3 => 3,
            SW_PP.PP_4 => 4,
            SW_PP.PP_5 => 5,
            SW_PP.PP_Max => 9,

            _ => 0,
        };

    /// <summary>
    /// Unlike nPP, which maps PP_Max to 9, this switch has no PP_Max case, so a dismantled PP_Max
    /// reads as 0.
    /// </summary>
    public int nDismanteld_PP =>
        Dismanteld_PP switch
        {
            SW_PP.PP_0 => 0,
            SW_PP.PP_1 => 1,
            SW_PP.PP_2 => 2,
            SW_PP.PP_3 => 3,
            SW_PP.PP_4 => 4,
            SW_PP.PP_5 => 5,

            _ => 0,
        };

    /// <summary>
    /// Both checks are needed: a non-mortar with MTR_mm 60 still returns false.
    /// </summary>
    public bool bCanFireIR => bIsMTR && MTR_mm >= 60 && MTR_mm <= 90;
    public bool bCanFireSmoke => bIsMTR && Smoke != ProbaType.P_12;

    #endregion

    #region Inf Stats

    //////////////////// FP
    public int nFirePower
    {
        get
        {
            // DC (30) and FT (24) ignore INF_FP entirely, so changing INF_FP on these types has no
            // effect here.
            if (bIsDC)
                return 30;

            if (bIsFT)
                return 24;

            // FP_0 to FP_8 return their digit; any other member returns 0.
            switch (INF_FP)
            {
                case INF_FP.FP_0:
                    return 0;
                case INF_FP.FP_1:
                    return 1;
                case INF_FP.FP_2:
                    return 2;
                case INF_FP.FP_3:
                    return 3;
                case INF_FP.FP_4:
                    return 4;
                case INF_FP.FP_5:
                    return 5;
                case INF_FP.FP_6:
                    return 6;
                case INF_FP.FP_7:
                    return 7;
                case INF_FP.FP_8:
                    return 8;

                default:
                    return 0;
            }
        }
    }
    /// <summary>
    /// No DC or FT override here: a dismantled value always comes straight from Dismanteld_FP.
    /// </summary>
    public int nDismanteldFirePower =>
        Dismanteld_FP switch
        {
            INF_FP.FP_0 => 0,
            INF_FP.FP_1 => 1,
            INF_FP.FP_2 => 2,
            INF_FP.FP_3 => 3,
            INF_FP.FP_4 => 4,
            INF_FP.FP_5 => 5,
            INF_FP.FP_6 => 6,
            INF_FP.FP_7 => 7,
            INF_FP.FP_8 => 8,

            _ => 0,
        };

    //////////////////// Range
    public int nLongRange => nNormalRange * 2;

    /// <summary>
    /// Ra_8 gives 8, so nLongRange gives 16. Ra_50 is handled only in this switch;
    /// nDismantledNormalRange and nMinRange return 0 for it.
    /// </summary>
    public int nNormalRange => INF_Range switch
    {
        INF_Range.Ra_0 => 0,
        INF_Range.Ra_1 => 1,
        INF_Range.Ra_2 => 2,
        INF_Range.Ra_3 => 3,
        INF_Range.Ra_4 => 4,
        INF_Range.Ra_5 => 5,
        INF_Range.Ra_6 => 6,
        INF_Range.Ra_7 => 7,
        INF_Range.Ra_8 => 8,
        INF_Range.Ra_10 => 10,
        INF_Range.Ra_12 => 12,
        INF_Range.Ra_13 => 13,
        INF_Range.Ra_16 => 16,
        INF_Range.Ra_18 => 18,
        INF_Range.Ra_20 => 20,
        INF_Range.Ra_45 => 45,
        INF_Range.Ra_50 => 50,

        _ => 0,
    };

    /// <summary>
    /// Doubles the dismantled normal range the same way nLongRange does: Ra_6 gives 12.
    /// </summary>
    public int nDismantledLongRange => nDismantledNormalRange * 2;

    public int nDismantledNormalRange => Dismanteld_Range switch
    {
        INF_Range.Ra_0 => 0,
        INF_Range.Ra_1 => 1,
        INF_Range.Ra_2 => 2,
        INF_Range.Ra_3 => 3,
        INF_Range.Ra_4 => 4,
        INF_Range.Ra_5 => 5,
        INF_Range.Ra_6 => 6,
        INF_Range.Ra_7 => 7,
        INF_Range.Ra_8 => 8,
        INF_Range.Ra_10 => 10,
        INF_Range.Ra_12 => 12,
        INF_Range.Ra_13 => 13,
        INF_Range.Ra_16 => 16,
        INF_Range.Ra_18 => 18,
        INF_Range.Ra_20 => 20,
        INF_Range.Ra_45 => 45,

        _ => 0,
    };

    /// <summary>
    /// Reads MTR_MinRange, which keeps its default member unless set, whatever the weapon type.
    /// </summary>
    public int nMinRange => MTR_MinRange switch
    {
        INF_Range.Ra_0 => 0,
        INF_Range.Ra_1 => 1,
        INF_Range.Ra_2 => 2,
        INF_Range.Ra_3 => 3,
        INF_Range.Ra_4 => 4,
        INF_Range.Ra_5 => 5,
        INF_Range.Ra_6 => 6,
        INF_Range.Ra_7 => 7,
        INF_Range.Ra_8 => 8,
        INF_Range.Ra_10 => 10,
        INF_Range.Ra_12 => 12,
        INF_Range.Ra_13 => 13,
        INF_Range.Ra_16 => 16,
        INF_Range.Ra_18 => 18,
        INF_Range.Ra_20 => 20,
        INF_Range.Ra_45 => 45,

        _ => 0,
    };

    #endregion
    /// <summary>
    /// Unity appends "(Clone)" to instantiated object names; removing it gives an instance the same
    /// key as its prefab.
    /// </summary>
    public string sKey => gameObject.name.Replace("(Clone)", "");
    public string sName
    {
        get
        {
            // DC is labelled "TNT" only here; sDisplayName still uses the raw enum name "DC".
            if (SmallWeaponType == SmallWeaponType.DC)
                return "TNT";

            return SmallWeaponType.ToString();
        }
    }
    /// <summary>
    /// HMG with FP_4 and Ra_8 yields "HMG4_8_" followed by the Nationality name; for DC and FT the
    /// number is the override (30 or 24), not INF_FP.
    /// </summary>
    public string sDisplayName => SmallWeaponType.ToString() + nFirePower.ToString().Trim() + "_" + nNormalRange.ToString().Trim() + "_" + Nationality.ToString().Trim();
    public string sNameSprite
    {
        get
        {
            // Each listed type returns a fixed rich-text sprite tag; any type not listed falls
            // back to sName. The default label comes first, but switch order does not change which
            // case matches.
            switch (SmallWeaponType)
            {
                default:
                    return sName;

                case SmallWeaponType.ATR:
                    return "<sprite=169>";
                case SmallWeaponType.Bazooka:
                    return "<sprite=170>";
                case SmallWeaponType.DC:
                    return "<sprite=171>";
                case SmallWeaponType.FT:
                    return "<sprite=172>";
                case SmallWeaponType.HMG:
                    return "<sprite=173>";
                case SmallWeaponType.LMG:
                    return "<sprite=174>";
                case SmallWeaponType.MMG:
                    return "<sprite=175>";
                case SmallWeaponType.MTR:
                    return "<sprite=176>";
                case SmallWeaponType.PF:
                    return "<sprite=177>";
                case SmallWeaponType.PSK:
                    return "<sprite=178>";
                case SmallWeaponType.Radio:
                    return "<sprite=179>";

            }
        }
    }
}
