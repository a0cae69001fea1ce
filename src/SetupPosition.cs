/*
 * Holds one piece of scenario state (a unit, small weapon, vehicle, marker or terrain effect on a
 * hex) and converts it to and from a semicolon-separated record. One constructor fills the fields
 * from a split text line and a HexField. The other copies them from live objects such as a
 * Counter, its pTank or pInfantry, a pSmallWeapon or a VictoryLocation. sGetSetupPositionValues
 * writes the fields back in the same column order the loading constructor reads, so the two must
 * change together. Infantry keys are written in a nationality-prefixed coded form and decoded on
 * read through two static tables. ShiftToNewHex clears SetupHex, which stays null until
 * GetShiftedHex resolves it against a HexField.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using Functions = myFunctions.Functions;

/// <summary>
/// Which fields are meaningful depends on setupPositionType, which is fixed by the constructor;
/// fields for other types keep their defaults and are neither read nor written for that type.
/// </summary>
public class SetupPosition
{
    /// <summary>
    /// Maps a nationality letter plus a plain infantry key to a coded value, e.g. "G" + "2_3_6"
    /// gives "G22". The coded numbers run without gaps from A0 to R67, so no two entries share a
    /// coded value.
    /// </summary>
    private static Dictionary<String, string> aCode = new Dictionary<string, string>( ) {
     {"A1_2_6","A0"},
     {"A2_3_6","A1"},
     {"A3_4_6","A2"},
     {"A3_4_7","A3"},
     {"A3_3_7","A4"},
     {"A3_3_6","A5"},
     {"A5_4_6","A6"},
     {"A6_6_6","A7"},
     {"A6_6_7","A8"},
     {"A7_4_7","A9"},
     {"A2_2_7_c","A10"},
     {"A1_2_6_c","A11"},
     {"A70","A12"},
     {"A80","A13"},
     {"A8-1","A14"},
     {"A9-1","A15"},
     {"A9-2","A16"},
     {"A10-2","A17"},
     {"A10-3","A18"},
     {"A61","A19"},
     {"A1_4_9","A20"},
     {"A1_8_8","A21"},
     {"G2_3_6","G22"},
     {"G2_3_7","G23"},
     {"G2_4_7","G24"},
     {"G2_4_8","G25"},
     {"G2_3_8","G26"},
     {"G3_3_8","G27"},
     {"G4_3_6","G28"},
     {"G4_4_7","G29"},
     {"G4_6_7","G30"},
     {"G4_6_8","G31"},
     {"G5_4_8","G32"},
     {"G8_3_8","G33"},
     {"G2_2_8_c","G34"},
     {"G1_2_7_c","G35"},
     {"G70","G36"},
     {"G80","G37"},
     {"G8-1","G38"},
     {"G9-1","G39"},
     {"G9-2","G40"},
     {"G10-2","G41"},
     {"G10-3","G42"},
     {"G61","G43"},
     {"G1_4_9","G44"},
     {"G1_8_8","G45"},
     {"R2_2_6","R46"},
     {"R2_2_7","R47"},
     {"R2_3_7","R48"},
     {"R2_4_8","R49"},
     {"R3_2_8","R50"},
     {"R4_2_6","R51"},
     {"R5_2_7","R52"},
     {"R4_4_7","R53"},
     {"R4_5_8","R54"},
     {"R6_2_8","R55"},
     {"R2_2_8_c","R56"},
     {"R1_2_7_c","R57"},
     {"R70","R58"},
     {"R80","R59"},
     {"R8-1","R60"},
     {"R9-1","R61"},
     {"R9-2","R62"},
     {"R10-2","R63"},
     {"R10-3","R64"},
     {"R61","R65"},
     {"R1_4_9","R66"},
     {"R1_8_8","R67"}
    };
    /// <summary>
    /// Inverse of aCode with the nationality letter dropped, e.g. "G22" gives "2_3_6". Inputs here
    /// are coded values, not prefixed plain keys: "R61" in this table gives "9-1", while "R61" as
    /// an aCode key means Russian key "61" and gives "R65". The two tables are never mixed, so this
    /// overlap does no harm.
    /// </summary>
    private static Dictionary<String, string> aDeCode = new Dictionary<string, string>( ) {
     {"A0","1_2_6"},
     {"A1","2_3_6"},
     {"A2","3_4_6"},
     {"A3","3_4_7"},
     {"A4","3_3_7"},
     {"A5","3_3_6"},
     {"A6","5_4_6"},
     {"A7","6_6_6"},
     {"A8","6_6_7"},
     {"A9","7_4_7"},
     {"A10","2_2_7_c"},
     {"A11","1_2_6_c"},
     {"A12","70"},
     {"A13","80"},
     {"A14","8-1"},
     {"A15","9-1"},
     {"A16","9-2"},
     {"A17","10-2"},
     {"A18","10-3"},
     {"A19","61"},
     {"A20","1_4_9"},
     {"A21","1_8_8"},
     {"G22","2_3_6"},
     {"G23","2_3_7"},
     {"G24","2_4_7"},
     {"G25","2_4_8"},
     {"G26","2_3_8"},
     {"G27","3_3_8"},
     {"G28","4_3_6"},
     {"G29","4_4_7"},
     {"G30","4_6_7"},
     {"G31","4_6_8"},
     {"G32","5_4_8"},
     {"G33","8_3_8"},
     {"G34","2_2_8_c"},
     {"G35","1_2_7_c"},
     {"G36","70"},
     {"G37","80"},
     {"G38","8-1"},
     {"G39","9-1"},
     {"G40","9-2"},
     {"G41","10-2"},
     {"G42","10-3"},
     {"G43","61"},
     {"G44","1_4_9"},
     {"G45","1_8_8"},
     {"R46","2_2_6"},
     {"R47","2_2_7"},
     {"R48","2_3_7"},
     {"R49","2_4_8"},
     {"R50","3_2_8"},
     {"R51","4_2_6"},
     {"R52","5_2_7"},
     {"R53","4_4_7"},
     {"R54","4_5_8"},
     {"R55","6_2_8"},
     {"R56","2_2_8_c"},
     {"R57","1_2_7_c"},
     {"R58","70"},
     {"R59","80"},
     {"R60","8-1"},
     {"R61","9-1"},
     {"R62","9-2"},
     {"R63","10-2"},
     {"R64","10-3"},
     {"R65","61"},
     {"R66","1_4_9"},
     {"R67","1_8_8"}
    };

    /// <summary>
    /// Builds the lookup key from the nationality letter and the infantry key. Returns "" for an
    /// empty key; for a nationality with no letter here, or a key missing from aCode, the plain key
    /// is returned, which De_CodeInfantryKey passes through.
    /// </summary>
    private string CodeInfantryKey(string sInfKey, Types.Nationality nat)
    {
        // An empty key (for example a small weapon with no owner) stays empty, so an empty field
        // is written.
        if (sInfKey == "") { return ""; }
        string test = "";
        switch (nat)
        {
            case (Types.Nationality.American):
                // Only these three nationalities have rows in aCode. For any other nationality
                // test stays "", the lookup misses and the plain key is returned.
                test = "A" + sInfKey;
                break;
            case (Types.Nationality.German):
                test = "G" + sInfKey;
                break;
            case (Types.Nationality.Russian):
                test = "R" + sInfKey;
                break;
        }
        string sResult;
        // TryGetValue leaves sResult null on a miss, which the null-coalescing return turns into
        // the unchanged key. Example: American "9-1" becomes "A9-1" and is found as "A15";
        // American "5_5_5" is not in the table, so "5_5_5" is written.
        aCode.TryGetValue(test, out sResult);
        return sResult ?? sInfKey;
    }
    private string De_CodeInfantryKey(string sInfKey)
    {
        // Nationality is not needed here, because the coded value carries its own letter and the
        // table drops it.
        if (sInfKey == "") { return ""; }
        // Plain keys in the tables begin with a digit, so only values starting with one of the
        // three letters are treated as coded; anything else passes through unchanged.
        if (sInfKey[0] == 'A' || sInfKey[0] == 'G' || sInfKey[0] == 'R')
        {
            string sResult;
            aDeCode.TryGetValue(sInfKey, out sResult);
            return sResult;
        }
        return sInfKey;
    }

    /// <summary>
    /// Set from the prefab name with any "(Clone)" suffix removed, so it matches the asset name
    /// FindInfantryPrefab compares against.
    /// </summary>
    public string sInfantryPrefabName = "";
    public string sInfantryKey { get { return m_sInfantryKey; } }
    /// <summary>
    /// Always holds the plain, decoded key: the loading constructor decodes it and the live
    /// constructor copies pInfantry.sKey. Only sGetSetupPositionValues produces the coded form.
    /// </summary>
    private string m_sInfantryKey = "";
    /// <summary>
    /// True whenever the prefab name contains "Leader", independent of the key test in bIsLeader.
    /// </summary>
    public bool bIsSMC { get { return sInfantryPrefabName.Contains("Leader"); } }
    public bool bIsLeader
    {
        get
        {
            string t = m_sInfantryKey;
            // Compares against plain keys, so it works the same whether the position was loaded
            // from file or captured live.
            if (t == "61" || t == "70" || t == "80" || t == "8-1" || t == "9-2" || t == "9-1" || t =="10-2" || t =="10-3") return true;
            return false;
        }}
    public Hex SetupHex;
    public Hex OriginalHex;
    public pTank pTank;
    public bool bIsGun;
    public string sTankPrefabName;
    public Vector3 vWreckPosition;
    public Vector3 vWreckRotation;
    public int nPrefabsOfThis;
    public int nTurnETA;
    public pInfantry pInfantry;
    public string sLoadingID = "";
    public string sPassengerVehicleID = "";
    /// <summary>
    /// Derived entirely from sPassengerVehicleID: any non-empty ID counts as loaded.
    /// </summary>
    public bool bIsLoadedInVehicle { get { return sPassengerVehicleID != ""; } }
    public string sLeaderName;

    private string sSmallWeaponPrefabName = "";
    public string sSmallWeaponKey = "";
    public pSmallWeapon pSmallWeapon;
    private string m_sOwnerInfantryKey = "";
    public string sOwnerInfantryKey { get { return m_sOwnerInfantryKey; } }

    public string sDamagedTerrainKey = "";
    public Types.Nationality Nationality;
    public Types.Nationality AtStart_Nationality;

    public Types.VehicleDirection vehicledirection;
    public int nVictoryPointValue;
    public Types.InfantryStatus InfantryStatus;
    public bool bWasRunning;
    public bool bIsFanatic;
    public int nLaborStatus;
    public bool bIsTi;
    public bool bIsWounded;

    /// <summary>
    /// Builds a readable label rather than a unique ID. Only the prefab name that matches the type
    /// is normally set, so the concatenation shows just that one; the loading and passenger IDs sit
    /// between the &gt; &lt; markers.
    /// </summary>
    public string sName
    {
        get
        {
            string sName = "";
            // Covers a position whose hex was cleared by ShiftToNewHex or by an unresolved shift.
            if (SetupHex == null)
            {
                sName = "Null ";
            }
            else
            {
                sName = SetupHex.sName + " ";
            }
            return sName
                + setupPositionType.ToString() + " "
                + sSmallWeaponPrefabName + sInfantryPrefabName + sTankPrefabName
                + " >" + sLoadingID + "<>" + sPassengerVehicleID + "<";
        }
    }

    public Counter theCounter;
    public bool bConcealed;

    public Types.TurretDirection turretDirection;
    public bool bIsClosedHatch;
    public int nStunResults;
    public bool bIsEngineStarted;
    public bool bIsImmobilized;
    public bool bIsUnMannedGun;
    public bool bHasAquiredTwice;
    public bool bIslimbered;
    public bool bIsEmplaced;
    public bool bOutOfHEAT;
    public bool bOutOfHE;
    public bool bOutOfSmoke;
    public bool bOutOfAP;
    public Hex hAquiredHex;
    public bool bIsWreck;
    public bool bIsBurningWreck;
    public bool bis_malfunction_MA;
    public bool bis_malfunction_BMG;
    public bool bis_malfunction_TMG;
    public bool bis_malfunction_AAMG;
    public bool bis_malfunction_RMG;
    public bool bis_destroid_MA;
    public bool bis_destroid_BMG;
    public bool bis_destroid_TMG;
    public bool bis_destroid_AAMG;
    public bool bis_destroid_RMG;
    public bool bHas_Schuerzen;
    public bool bIsHIP;
    public bool bDoorRampOpen;
    
    public bool bis_malfunction_SW;
    public bool bis_destroid_SW;
    public bool bIsDismantled_SW;
    public bool m_bIsBlaze;
    public bool m_bIsFlame;
    public bool m_bIsSmokeGrenade;
    public bool m_bIsDispersed;
    public bool m_bIsDriftingBlazeSmoke;
    public bool m_bIsDriftingBurningWreckSmoke;
    public Types.Fraction m_firerFraction;

    public Types.Fraction Fraction
    {
        get
        {
            // Picks the side from the current Nationality, not AtStart_Nationality, so a captured
            // victory location reports its new owner's side.
            switch (Nationality)
            {
                case Types.Nationality.Britain:
                    return Types.Fraction.Allied;
                case Types.Nationality.German:
                    return Types.Fraction.Axis;
                case Types.Nationality.Russian:
                    return Types.Fraction.Allied;
                case Types.Nationality.American:
                    return Types.Fraction.Allied;
                case Types.Nationality.Italian:
                    return Types.Fraction.Axis;
                case Types.Nationality.Japanese:
                    return Types.Fraction.Axis;
                case Types.Nationality.Undefined:
                    return Types.Fraction.Neutral;
                // Any nationality not listed logs an error and is treated as Neutral rather than
                // throwing.
                default:
                    Debug.LogError("no Fraction found in Fraction");
                    return Types.Fraction.Neutral;        
            }
        }
    }

    private Types.SetupPositionType m_setupPositionType;
    public Types.SetupPositionType setupPositionType { get { return m_setupPositionType; } }
    public VictoryLocation pVictoryLocation;
    public AI_Gun_Location AI_Gun_Location;
    public AI_HIP_Location AI_HIP_Location;
    public bool bShiftedToGroundHex;
    public bool bShiftedToNewHex;
    private Types.ShiftMapDirectionType m_Counter_ShiftMapDirectionType;
    private int m_Shift_s;
    private int m_Shift_z;
    private int m_Shift_Story;
    public bool bLoadFromFile;

    /// <summary>
    /// Needs SetupHex to be non-null. The target is stored as absolute coordinates: from S=5, Z=7
    /// on story 1 with offsets +2 and -1, the stored target is (7, 6, 1).
    /// </summary>
    public void ShiftToNewHex(int _Shift_s, int _Shift_z, Types.ShiftMapDirectionType _Counter_ShiftMapDirectionType)
    {
        // we save the shift insted of the hex because we cant find the hex that easy from here.
        m_Counter_ShiftMapDirectionType = _Counter_ShiftMapDirectionType;
        bShiftedToNewHex = true;
        m_Shift_s = SetupHex.S + _Shift_s;
        m_Shift_z = SetupHex.Z + _Shift_z;
        // The story level is kept, so GetShiftedHex can first try the same level and fall back to
        // the ground.
        m_Shift_Story = SetupHex.m_StoryLevel;
        // Any code reading SetupHex between this call and GetShiftedHex sees null.
        SetupHex = null; // resolved later through GetShiftedHex.
    }
    public void SetToNewReinfArrow(ReinForcementArrow rf )
    {
        // Moves the position onto the arrow's hex and registers it in the arrow's list. Calling
        // this twice adds the same position twice.
        SetupHex =rf.setupHex;
        rf.aSetupPosition.Add(this);
    }
    /// <summary>
    /// Resolves the target stored by ShiftToNewHex. It leaves SetupHex null when the map direction
    /// is Unchanged or no usable hex exists; a hex counts as unusable if it is NullHex or a border
    /// hex.
    /// </summary>
    public void GetShiftedHex(HexField _HexField)
    {
        if (m_Counter_ShiftMapDirectionType == Types.ShiftMapDirectionType.Unchanged)
        {
            SetupHex = null;
            return;
        }
        // Looks up the target on its stored story level first.
        Hex wishHex = _HexField.getHex(m_Shift_s, m_Shift_z, m_Shift_Story);
        // Reset on every call, so the flag only reflects the latest resolution.
        bShiftedToGroundHex = false;
        // A ground-level target has no fallback: if it is unusable, SetupHex stays null.
        if (m_Shift_Story == 0)
        {
            // we look for surface hexes
            if (wishHex == _HexField.NullHex || wishHex.bIsBorder)
            {
                SetupHex = null;
                return;
            }
            SetupHex = wishHex;
            return;
        }
        // we look for storyhexes or underground (-1)
        if (wishHex == _HexField.NullHex || wishHex.bIsBorder)
        {
            // or ground.
            wishHex = _HexField.getHex(m_Shift_s, m_Shift_z, 0);
            if (wishHex == _HexField.NullHex || wishHex.bIsBorder )
            {
                // then null.
                SetupHex = null;
                return;
            }

            bShiftedToGroundHex = true;
            SetupHex = wishHex;
            return;
        }
        SetupHex = wishHex;
    }

    /// <summary>
    /// Marks the position as loaded from file and fills it from one split record. Index 0 is not
    /// read here. Column positions must match sGetSetupPositionValues exactly, and a record shorter
    /// than the highest index read for its type throws.
    /// </summary>
    public SetupPosition( Types.SetupPositionType _setupPositionType, string[] words, HexField _HexField)
    {
        bLoadFromFile = true;
        m_setupPositionType = _setupPositionType;
        // Vehicle records store the hex in two columns without a story level, so their fields
        // start one column earlier (prefab at 3) than every other type (prefab or data at 4).
        if (m_setupPositionType == Types.SetupPositionType.VehicleType)
        {
            SetupHex = Functions.StringToHex(_HexField, words[1], words[2]);
        } else
        {
            SetupHex = Functions.StringToHex(_HexField, words[1], words[2], words[3]);
        }

        switch (m_setupPositionType)
        {
            case Types.SetupPositionType.InfantryType:
                {
                    sInfantryPrefabName = words[4];
                    // The nationality is first taken from the prefab name and is only replaced by
                    // column 13 when that column is non-empty.
                    Nationality = Functions.StringToNationality(words[4]);
                    // Column 5 holds the coded key written by CodeInfantryKey, e.g. "A15" is
                    // stored as "9-1".
                    m_sInfantryKey = De_CodeInfantryKey(words[5]); 
                    sLoadingID = words[6];
                    sPassengerVehicleID = words[7];
                    InfantryStatus = Functions.StringToInfantryStatus(words[8]);
                    bWasRunning = Functions.StringToBool(words[9]);
                    bIsWounded = Functions.StringToBool(words[10]);
                    bConcealed = Functions.StringToBool(words[11]);
                    nTurnETA = Functions.StringToInt(words[12]);
                    if (words[13] != "")
                    {
                        Nationality = Functions.StringToNationality(words[13]);    
                    }
                    bIsFanatic = Functions.StringToBool(words[14]);
                    sLeaderName = words[15];
                    nLaborStatus = Functions.StringToInt(words[16]);
                    bIsTi = Functions.StringToBool(words[17]);
                    bIsHIP = Functions.StringToBool(words[18]);
                    break;
                }
            case Types.SetupPositionType.SmallWeaponType:
                {
                    sSmallWeaponPrefabName = words[4];
                    sSmallWeaponKey = words[5];
                    // The owner key is coded like an infantry key. An empty column gives an empty
                    // owner, which makes bUnposesed true.
                    m_sOwnerInfantryKey = De_CodeInfantryKey(words[6]);   
                    sLoadingID = words[7];
                    bis_malfunction_SW = Functions.StringToBool(words[8]);
                    bis_destroid_SW = Functions.StringToBool(words[9]);
                    bIsDismantled_SW = Functions.StringToBool(words[10]);
                    nTurnETA = Functions.StringToInt(words[11]); 
                    if (words[12] != "")
                    {
                        Nationality = Functions.StringToNationality(words[12]); ;
                    }
                    break;
                }
            case Types.SetupPositionType.VehicleType:
                {
                    sTankPrefabName = words[3];
                    // Direction and turret are written as integers and mapped back through the
                    // local switch helpers below.
                    vehicledirection = StringToVehicleDirection(words[4]);
                    sLoadingID = words[5];
                    turretDirection = StringToTurretDirection(words[6]);
                    bIsClosedHatch = Functions.StringToBool(words[7]);
                    nStunResults = Functions.StringToInt(words[8]);
                    bIsEngineStarted = Functions.StringToBool(words[9]);
                    bIsImmobilized = Functions.StringToBool(words[10]);
                    bConcealed = Functions.StringToBool(words[11]);
                    bIsWreck = Functions.StringToBool(words[12]);
                    bIsBurningWreck = Functions.StringToBool(words[13]);
                    bHas_Schuerzen = Functions.StringToBool(words[14]);
                    nTurnETA = Functions.StringToInt(words[15]);
                    if (words[16] != "")
                    {
                        Nationality = Functions.StringToNationality(words[16]);    
                    }
                    // The acquired-target hex uses the single-column overload, matching
                    // Functions.HexToString on write.
                    hAquiredHex = Functions.StringToHex(words[17], _HexField);
                    bHasAquiredTwice = Functions.StringToBool(words[18]);
                    bOutOfHEAT = Functions.StringToBool(words[19]);
                    bOutOfHE = Functions.StringToBool(words[20]);
                    bOutOfSmoke = Functions.StringToBool(words[21]);
                    bOutOfAP = Functions.StringToBool(words[22]);
                    bIsUnMannedGun = Functions.StringToBool(words[23]);
                    bIslimbered = Functions.StringToBool(words[24]);
                    bIsEmplaced = Functions.StringToBool(words[25]);
                    bIsHIP = Functions.StringToBool(words[26]);
                    bDoorRampOpen = Functions.StringToBool(words[27]);

                    // Columns 28 to 30 are skipped; the writer emits three empty fields there, so
                    // the malfunction flags start at 31.
                    bis_malfunction_MA = Functions.StringToBool(words[31]);
                    bis_malfunction_BMG = Functions.StringToBool(words[32]);
                    bis_malfunction_TMG = Functions.StringToBool(words[33]);
                    bis_malfunction_AAMG = Functions.StringToBool(words[34]);
                    bis_malfunction_RMG = Functions.StringToBool(words[35]);
                    bis_destroid_MA = Functions.StringToBool(words[36]);
                    bis_destroid_BMG = Functions.StringToBool(words[37]);
                    bis_destroid_TMG = Functions.StringToBool(words[38]);
                    bis_destroid_AAMG = Functions.StringToBool(words[39]);
                    bis_destroid_RMG = Functions.StringToBool(words[40]);
                    // Three columns per vector, matching Functions.Vector3ToString on write.
                    vWreckPosition = Functions.StringToVector3(words[41], words[42], words[43]);
                    vWreckRotation = Functions.StringToVector3(words[44], words[45], words[46]);
                    break;
                }
            case Types.SetupPositionType.VictoryLocationType:
                {
                    Nationality = Functions.StringToNationality(words[4]);
                    nVictoryPointValue = Functions.StringToInt(words[5]);
                    // An empty start-nationality column falls back to the current owner, so a
                    // location with no recorded change starts as its present owner.
                    if (words[6] != "")
                    {
                        AtStart_Nationality = Functions.StringToNationality(words[6]); 
                    }
                    else
                    {
                        AtStart_Nationality = Nationality;
                    }
                    break;
                }
            case Types.SetupPositionType.AI_Gun_LocationType:
                {
                    pTank = null;
                    pInfantry = null;
                    // The original hex is a second three-column hex following the setup hex, in
                    // the same order the writer emits them.
                    OriginalHex = Functions.StringToHex(_HexField, words[4],words[5], words[6]);
                    vehicledirection = StringToVehicleDirection(words[7]);
                    break;
                }
            case Types.SetupPositionType.AI_HIP_LocationType:
                {
                    pTank = null;
                    pInfantry = null;
                    OriginalHex = Functions.StringToHex(_HexField, words[4], words[5], words[6]);
                    break;
                }
            case Types.SetupPositionType.FlameBlazeSmoke:
                {
                    m_bIsFlame = Functions.StringToBool(words[4]);
                    m_bIsBlaze = Functions.StringToBool(words[5]);
                    m_bIsDispersed = Functions.StringToBool(words[6]);
                    m_bIsSmokeGrenade = Functions.StringToBool(words[7]);
                    m_firerFraction = Functions.StringToFraction(words[8]);
                    m_bIsDriftingBlazeSmoke = Functions.StringToBool(words[9]);
                    m_bIsDriftingBurningWreckSmoke = Functions.StringToBool(words[10]);
                    break;
                }
            case Types.SetupPositionType.ReinForcementArrow:
                {
                    Nationality = Functions.StringToNationality(words[4]);
                    break;
                }
            case Types.SetupPositionType.ExitArrow:
                {
                    Nationality = Functions.StringToNationality(words[4]);
                    break;
                }
            // Ruin and Noutused records carry nothing beyond the hex.
            case Types.SetupPositionType.Ruin:
                {
                    break;
                }
            case Types.SetupPositionType.Noutused:
                {
                    break;
                }
        }
    }
    /// <summary>
    /// Captures the live state of a unit or marker for saving; bLoadFromFile is false. Which
    /// arguments are used depends on the type: vehicles and infantry need c, small weapons need
    /// pSW, victory locations need vpl, and the flame, reinforcement-arrow and exit-arrow cases
    /// read from h.
    /// </summary>
    public SetupPosition(Types.SetupPositionType _setupPositionType, Hex h, Counter c, pSmallWeapon pSW, Types.VehicleDirection _vehicleDirection, Hex _OriginalHex, VictoryLocation vpl, int _nTurnETA)
    {
        nTurnETA = _nTurnETA;
        m_setupPositionType = _setupPositionType;
        SetupHex = h;
        bLoadFromFile = false;
        switch (m_setupPositionType)
        {
            case Types.SetupPositionType.VehicleType:
                {
                    if (c == null)
                    {
                        Debug.Log("SetupPosition: Vehicle theCounter is null");
                    }
                    Nationality = c.m_Nationality;
                    {
                        pInfantry = null;
                        pTank = c.pTank;
                        bIsGun = c.bIsGun;
                        // The "(Clone)" suffix that instantiation adds is stripped, so the saved
                        // name can be matched against prefab names when loading.
                        sTankPrefabName = pTank.name.Replace("(Clone)", "");
                        theCounter = c;
                        sLoadingID = c.sLoadingID;
                        vehicledirection = _vehicleDirection;
                        turretDirection = pTank.TurretDirection;
                        // The tank stores an open-hatch flag while this class keeps a closed-hatch
                        // flag, hence the negation.
                        bIsClosedHatch = !pTank.bHatchIsOpen;
                        nStunResults = pTank.nStunResults;
                        bIsEngineStarted = pTank.bIsEngineStarted;
                        bIsImmobilized = c.bIsImmobilized;
                        bConcealed = c.bConcealed;
                        bIsHIP = c.bHIP;
                        bDoorRampOpen = pTank.bDoorRampOpen;
                        bIsWreck = pTank.bIsWreck;
                        bIsBurningWreck = pTank.bIsBurningWreck;
                        if (bIsWreck || bIsBurningWreck)
                        {
                            // Only wrecks store an offset and rotation. The offset is the hex
                            // center minus the tank's world position; intact vehicles keep zero
                            // vectors, which are still written out.
                            vWreckPosition = theCounter.actualCounterHex.getCenter() - pTank.transform.position;
                            vWreckRotation = pTank.transform.eulerAngles;
                        }
                        bis_malfunction_MA = pTank.bis_malfunction_MA;
                        bis_malfunction_BMG = pTank.bis_malfunction_BMG;
                        bis_malfunction_TMG = pTank.bis_malfunction_TMG;
                        bis_malfunction_AAMG = pTank.bis_malfunction_AAMG;
                        bis_malfunction_RMG = pTank.bis_malfunction_RMG;
                        bis_destroid_MA = pTank.bis_destroid_MA;
                        bis_destroid_BMG = pTank.bis_destroid_BMG;
                        bis_destroid_TMG = pTank.bis_destroid_TMG;
                        bis_destroid_AAMG = pTank.bis_destroid_AAMG;
                        bis_destroid_RMG = pTank.bis_destroid_RMG;
                        hAquiredHex = c.hAquiredHex;
                        bHasAquiredTwice = c.bHasAquiredTwice;
                        // None of the four bOutOf flags is set directly in this constructor; this
                        // call passes the position itself to the tank.
                        pTank.GetAmmoStatus(this);
                        bIsUnMannedGun = c.bIsUnMannedGun;
                        bHas_Schuerzen = pTank.bSchuerzenOn;
                        bIslimbered = pTank.bIsLimbered;
                        bIsEmplaced = pTank.bEmplaced;
                    }

                    break;
                }
            case Types.SetupPositionType.InfantryType:
                {
                    Nationality = c.m_Nationality;
                    pTank = null;
                    pInfantry = c.pInfantry;
                    sInfantryPrefabName = pInfantry.name.Replace("(Clone)", "");
                    m_sInfantryKey = pInfantry.sKey;
                    theCounter = c;
                    sLoadingID = c.sLoadingID;
                    // The passenger field gets the carrying vehicle's loading ID and stays empty
                    // otherwise, which is what bIsLoadedInVehicle tests.
                    if (c.bIsLoadedInVehicle)
                    {
                        sPassengerVehicleID = c.TheVehicleLoadedIn.sLoadingID;
                    }
                    InfantryStatus = pInfantry.InfantryStatus;

                    bWasRunning = c.bWasRunningLastTurn;
                    bIsWounded = c.pInfantry.bIsWounded;

                    bConcealed = c.bConcealed;
                    bIsHIP = c.bHIP;
                    bIsFanatic = c.bIsFanatic;
                    sLeaderName = pInfantry.sLeaderName;
                    nLaborStatus = c.nLaborStatus;
                    bIsTi = c.bIsTi;
                    break;
                }
            case Types.SetupPositionType.SmallWeaponType:
                {
                    pTank = null;
                    pInfantry = null;

                    // A weapon with no counter is saved as unowned: empty owner key, no loading
                    // ID, no counter, and Nationality left at its default.
                    if (c != null)
                    {
                        m_sOwnerInfantryKey = c.pInfantry.sKey;
                        Nationality = c.m_Nationality;
                    }
                    else
                    {
                        m_sOwnerInfantryKey = "";
                    }
                    sSmallWeaponKey = pSW.sKey;
                    pSmallWeapon = pSW;
                    sSmallWeaponPrefabName = pSmallWeapon.name.Replace("(Clone)", "");
                    bis_malfunction_SW = pSW.bis_malfunction;
                    bis_destroid_SW = pSW.bis_destroid_SW;
                    bIsDismantled_SW = pSW.bIsDismantled;
                    if (c != null)
                    {
                        sLoadingID = c.sLoadingID;
                    }
                    if (c != null)
                    {
                        theCounter = c;
                    }
                    break;
                }
            case Types.SetupPositionType.VictoryLocationType:
                {
                    nVictoryPointValue = vpl.nVictoryPoints;
                    // Uses the current owner when one is set. An Undefined owner logs a warning
                    // and falls back to the start nationality, so the saved nationality is never
                    // Undefined unless both are.
                    if (vpl.Nationality != Types.Nationality.Undefined)
                    {
                        Nationality = vpl.Nationality;
                    }
                    else
                    {
                        Debug.LogWarning("m_Nationality== Nationality.Undefined");
                        Nationality = vpl.At_Start_Nationality;
                    }
                    AtStart_Nationality = vpl.At_Start_Nationality;
                    break;
                }
            case Types.SetupPositionType.AI_Gun_LocationType:
                {
                    vehicledirection = _vehicleDirection;
                    OriginalHex = _OriginalHex;
                    break;
                }
            case Types.SetupPositionType.AI_HIP_LocationType:
                {
                    OriginalHex = _OriginalHex;
                    break;
                }
            case Types.SetupPositionType.FlameBlazeSmoke:
                {
                    // Requires h to carry a FlameBlazeSmoke. Its smoke-shell flag is stored under
                    // the smoke-grenade name.
                    FlameBlazeSmoke tFlameBlazeSmoke = h.GetFlameBlazeSmoke();
                    m_bIsFlame = tFlameBlazeSmoke.bIsFlame;
                    m_bIsBlaze = tFlameBlazeSmoke.bIsBlaze;
                    m_bIsDispersed = tFlameBlazeSmoke.bIsDispersed;
                    m_bIsSmokeGrenade = tFlameBlazeSmoke.bIsSmokeShell;
                    m_firerFraction = tFlameBlazeSmoke.firerFraction;
                    m_bIsDriftingBlazeSmoke = tFlameBlazeSmoke.bIsDriftingBlazeSmoke;
                    m_bIsDriftingBurningWreckSmoke = tFlameBlazeSmoke.bIsDriftingBurningWreckSmoke;
                    break;
                }
            case Types.SetupPositionType.ReinForcementArrow:
                {
                    // The arrow cases read the nationality from the hex's own arrow, so h must
                    // carry that arrow.
                    Nationality = h.ReinForcementArrow.Nationality;
                    break;
                }
            case Types.SetupPositionType.ExitArrow:
                {
                    Nationality = h.ExitArrow.Nationality;
                    break;
                }
            case Types.SetupPositionType.Ruin:
                {
                    break;
                }
            

        }
    }
    /// <summary>
    /// Serializes the position into one semicolon-separated record, in the column order the loading
    /// constructor reads, and passes it through Functions.FillEndStrings before returning. Any
    /// field added here needs a matching index in the loading constructor.
    /// </summary>
    public string sGetSetupPositionValues()
    {
        string sB = "";
        switch (m_setupPositionType)
        {
            case Types.SetupPositionType.InfantryType:
                {
                    sB = Functions.SetupHexToString(SetupHex);
                    sB +=
                        sInfantryPrefabName + ";" +
                        CodeInfantryKey(m_sInfantryKey, Nationality) + ";" +
                        sLoadingID + ";" +
                        sPassengerVehicleID + ";";
                    sB += Functions.InfantryStatusToString(InfantryStatus) + ";";
                    sB += Functions.BoolToString(bWasRunning) + ";";
                    sB += Functions.BoolToString(bIsWounded) + ";";
                    sB += Functions.BoolToString(bConcealed) + ";";
                    sB += Functions.IntToString(nTurnETA) + ";";
                    // The nationality is written separately from the prefab name so that, on load,
                    // it can override the one taken from the name.
                    sB += Functions.NationalityToString(Nationality) + ";";
                    sB += Functions.BoolToString(bIsFanatic) + ";";
                    sB += sLeaderName + ";";
                    sB += Functions.IntToString(nLaborStatus) + ";";
                    sB += Functions.BoolToString(bIsTi) + ";";
                    sB += Functions.BoolToString(bIsHIP)+ ";";
                    return Functions.FillEndStrings(sB);
                }
            case Types.SetupPositionType.SmallWeaponType:
                {
                    sB = Functions.SetupHexToString(SetupHex);
                    sB += 
                        sSmallWeaponPrefabName + ";"
                        +sSmallWeaponKey+";"+CodeInfantryKey(m_sOwnerInfantryKey, Nationality)+";"
                        + sLoadingID + ";";
                    sB += Functions.BoolToString(bis_malfunction_SW) + ";";
                    sB += Functions.BoolToString(bis_destroid_SW) + ";";
                    sB += Functions.BoolToString(bIsDismantled_SW) + ";";
                    sB += Functions.IntToString(nTurnETA) + ";";
                    sB += Functions.NationalityToString(Nationality) + ";";
                    return Functions.FillEndStrings(sB);
                }
            case Types.SetupPositionType.VehicleType:
                {
                    // Only S and Z are written, with no story level, matching the two-column hex
                    // read for vehicles.
                    sB = string.Format("{0};{1};", SetupHex.S, SetupHex.Z);
                    string snVehicleDirection = ((int)vehicledirection).ToString();
                    sB += sTankPrefabName + ";" + snVehicleDirection + ";"
                        + sLoadingID + ";";
                    sB += ((int)turretDirection).ToString() + ";";
                    sB += Functions.BoolToString(bIsClosedHatch) + ";";
                    sB += nStunResults.ToString() + ";";
                    sB += Functions.BoolToString(bIsEngineStarted) + ";";
                    sB += Functions.BoolToString(bIsImmobilized) + ";";
                    sB += Functions.BoolToString(bConcealed) + ";";
                    sB += Functions.BoolToString(bIsWreck) + ";";
                    sB += Functions.BoolToString(bIsBurningWreck) + ";";
                    sB += Functions.BoolToString(bHas_Schuerzen) + ";";
                    sB += Functions.IntToString(nTurnETA) + ";";

                    sB += Functions.NationalityToString(Nationality) + ";";
                    sB += Functions.HexToString(hAquiredHex) + ";";
                    sB += Functions.BoolToString(bHasAquiredTwice) + ";";
                    sB += Functions.BoolToString(bOutOfHEAT) + ";";
                    sB += Functions.BoolToString(bOutOfHE) + ";";
                    sB += Functions.BoolToString(bOutOfSmoke) + ";";
                    sB += Functions.BoolToString(bOutOfAP) + ";";
                    sB += Functions.BoolToString(bIsUnMannedGun) + ";";
                    sB += Functions.BoolToString(bIslimbered) + ";";
                    sB += Functions.BoolToString(bIsEmplaced) + ";";
                    sB += Functions.BoolToString(bIsHIP) + ";";
                    sB += Functions.BoolToString(bDoorRampOpen) + ";";
                    // These three empty fields fill columns 28 to 30, which the loader skips;
                    // removing them shifts every later column.
                    sB += ";";
                    sB += ";";
                    sB += ";";
                    sB += Functions.BoolToString(bis_malfunction_MA) + ";";
                    sB += Functions.BoolToString(bis_malfunction_BMG) + ";";
                    sB += Functions.BoolToString(bis_malfunction_TMG) + ";";
                    sB += Functions.BoolToString(bis_malfunction_AAMG) + ";";
                    sB += Functions.BoolToString(bis_malfunction_RMG) + ";";
                    sB += Functions.BoolToString(bis_destroid_MA) + ";";
                    sB += Functions.BoolToString(bis_destroid_BMG) + ";";
                    sB += Functions.BoolToString(bis_destroid_TMG) + ";";
                    sB += Functions.BoolToString(bis_destroid_AAMG) + ";";
                    sB += Functions.BoolToString(bis_destroid_RMG) + ";";
                    {
                        // Always written, including for intact vehicles, so the record length does
                        // not depend on wreck state.
                        sB += Functions.Vector3ToString(vWreckPosition);
                        sB += Functions.Vector3ToString(vWreckRotation);
                    }
                    return Functions.FillEndStrings(sB);

                }
            case Types.SetupPositionType.VictoryLocationType:
                {
                    sB = Functions.SetupHexToString(SetupHex);
                    sB += Functions.NationalityToString(Nationality) + ";";
                    sB += Functions.IntToString(nVictoryPointValue) + ";";
                    sB += Functions.NationalityToString(AtStart_Nationality) +";";
                    return Functions.FillEndStrings(sB);
                }
            case Types.SetupPositionType.AI_Gun_LocationType:
                {
                    sB = Functions.SetupHexToString(SetupHex);
                    sB += Functions.SetupHexToString(OriginalHex);
                    sB += Functions.IntToString((int)vehicledirection) + ";";
                    return Functions.FillEndStrings(sB);
                }
            case Types.SetupPositionType.AI_HIP_LocationType:
                {
                    sB = Functions.SetupHexToString(SetupHex);
                    sB += Functions.SetupHexToString(OriginalHex);
                    return Functions.FillEndStrings(sB);
                }
            case Types.SetupPositionType.ReinForcementArrow:
                {
                    sB = Functions.SetupHexToString(SetupHex);
                    // The nationality comes from the hex's arrow, not from the Nationality field,
                    // so SetupHex must be non-null and carry a ReinForcementArrow.
                    sB += Functions.NationalityToString(SetupHex.ReinForcementArrow.Nationality);
                    return Functions.FillEndStrings(sB);
                }
            case Types.SetupPositionType.ExitArrow:
                {
                    sB = Functions.SetupHexToString(SetupHex);
                    sB += Functions.NationalityToString(SetupHex.ExitArrow.Nationality);
                    return Functions.FillEndStrings(sB);
                }
            case Types.SetupPositionType.Ruin:
                {
                    sB = Functions.SetupHexToString(SetupHex);
                    return Functions.FillEndStrings(sB);
                }
            case Types.SetupPositionType.FlameBlazeSmoke:
                {
                    sB = Functions.SetupHexToString(SetupHex);
                    sB += Functions.BoolToString(m_bIsFlame) + ";";
                    sB += Functions.BoolToString(m_bIsBlaze) + ";";
                    sB += Functions.BoolToString(m_bIsDispersed) + ";";
                    sB += Functions.BoolToString(m_bIsSmokeGrenade) + ";";
                    sB += Functions.FractionToString(m_firerFraction) + ";";
                    sB += Functions.BoolToString(m_bIsDriftingBlazeSmoke) + ";";
                    sB += Functions.BoolToString(m_bIsDriftingBurningWreckSmoke) + ";";
                    return Functions.FillEndStrings(sB);
                }
            default:
                {
                    // Reached by types with no case here, such as Noutused.
                    return "Not Found";
                }
        }
    }
    /// <summary>
    /// Maps the integer text written by sGetSetupPositionValues back to a direction: "0" to "5" in
    /// order NO, O, SO, SW, W, NW. Any other text logs an error and gives NO.
    /// </summary>
    private Types.VehicleDirection StringToVehicleDirection(string s)
    {
        Types.VehicleDirection tvd = Types.VehicleDirection.NO;
        switch (s)
        {
            case "0":
                tvd = Types.VehicleDirection.NO;
                break;
            case "1":
                tvd = Types.VehicleDirection.O;
                break;
            case "2":
                tvd = Types.VehicleDirection.SO;
                break;
            case "3":
                tvd = Types.VehicleDirection.SW;
                break;
            case "4":
                tvd = Types.VehicleDirection.W;
                break;
            case "5":
                tvd = Types.VehicleDirection.NW;
                break;
            default:
                Debug.LogError("VehicleDirection " + s + "not found");
                break;
        }
        return tvd;
    }
    /// <summary>
    /// Maps "-2" to "3" onto the matching turret direction. Any other text, including an unknown
    /// value, gives Zero without logging.
    /// </summary>
    private Types.TurretDirection StringToTurretDirection(string s)
    {
        Types.TurretDirection t = Types.TurretDirection.Zero;
        switch (s)
        {
            case "-2":
                t = Types.TurretDirection.Minus2;
                break;
            case "-1":
                t = Types.TurretDirection.Minus1;
                break;
            case "0":
                t = Types.TurretDirection.Zero;
                break;
            case "1":
                t = Types.TurretDirection.Plus1;
                break;
            case "2":
                t = Types.TurretDirection.Plus2;
                break;
            case "3":
                t = Types.TurretDirection.Plus3;
                break;
            // An empty field is accepted explicitly and treated as Zero.
            case "":
                t = Types.TurretDirection.Zero; // for damaged vehicles.
                break;
        }
        return t;
    }

    // Ownership
    public bool bUnposesed { get { return sOwnerInfantryKey == ""; } }
    /// <summary>
    /// Set only through SetOwnedBy; separate from the saved owner key that bUnposesed tests.
    /// </summary>
    private pInfantry pOwningInfantry;

    public void SetOwnedBy(pInfantry pInf)
    {
        pOwningInfantry = pInf;
    }
    /// <summary>
    /// Matches the prefab name exactly and case-sensitively, returning the first match. On a miss
    /// it logs an error, lists every available name to help diagnose the mismatch, and returns
    /// null.
    /// </summary>
    public pInfantry FindInfantryPrefab(ScenarioLoader _ScenarioLoader)
    {
        foreach (pInfantry pi in _ScenarioLoader.aInfantryPrefabs)
        {
            if (pi.name == sInfantryPrefabName) { return pi; }
        }
        Debug.LogError("FindInfantryPrefab not found " + sInfantryPrefabName);
        foreach (pInfantry pi in _ScenarioLoader.aInfantryPrefabs)
        {
            Debug.Log(pi.name);
        }
        return null;
    }
    /// <summary>
    /// Case-insensitive match, searching the tank prefabs before the target prefabs, so a name
    /// present in both lists resolves to the tank prefab. Returns null after logging if neither
    /// list matches.
    /// </summary>
    public pTank FindTankPrefab(ScenarioLoader _ScenarioLoader)
    {
        foreach (pTank pi in _ScenarioLoader.aTankPrefabs)
        {
            if (pi.name.ToLower() == sTankPrefabName.ToLower()) { return pi; }
        }
        foreach (pTank pi in _ScenarioLoader.aTargetPrefabs)
        {
            if (pi.name.ToLower() == sTankPrefabName.ToLower()) { return pi; }
        }
        Debug.LogError("sTankPrefabName not found " + sTankPrefabName);
        return null;
    }
    /// <summary>
    /// Gives the victory-point value of this position when it counts under the given exit rule:
    /// vehicles unless only infantry count, infantry unless only vehicles count, and 0 for every
    /// other type or excluded case.
    /// </summary>
    public int nCalc_nCVPs_ForVictory(ScenarioLoader _ScenarioLoader,Types.ExitVictoryPointType exitVictoryPointType)
    {
        if ( setupPositionType == Types.SetupPositionType.VehicleType && exitVictoryPointType != Types.ExitVictoryPointType.InfantryOnly)
        {
            // The prefab is looked up by name on every call; a missing prefab makes FindTankPrefab
            // return null, so GetComponent is then called on null.
            VehicleValuesInput t = FindTankPrefab(_ScenarioLoader).GetComponent<VehicleValuesInput>();
            if (t != null)
            {
                return t.calc_CVP_Vehicle();
            }
            // A vehicle prefab without VehicleValuesInput logs this message and falls through; the
            // infantry test below then fails, so the result is 0.
            Debug.Log("VehicleValuesInput not found");
        }
        if (setupPositionType == Types.SetupPositionType.InfantryType && exitVictoryPointType != Types.ExitVictoryPointType.VehiclesOnly)
        {
            // Depends on FindInfantryPrefab finding the prefab; there is no null check before the
            // call.
            return FindInfantryPrefab(_ScenarioLoader).calc_CVP_Infantry();
        }
        return 0;
    }
}
