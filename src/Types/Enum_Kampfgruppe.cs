/*
 * Declares the plain integer enumerations used across the Types namespace: map terrain and
 * hexsides, infantry and vehicle traits, fire and rally results, turn phases, scenario setup,
 * symbols and UI hints. There are no methods or shared state. Stored numbers, casts and switches
 * all depend on each member's numeric value, not on its position in the list. Several enums set
 * explicit values out of declaration order, skip numbers, or give one value two names. An unset
 * field takes whichever member equals 0, and that member is not always the one called undefined.
 */
namespace Types
{
    /// <summary>
    /// Values run from none = 0 to Dune = 12. None is a second name for 0, so none and None compare
    /// equal and both parse to the same value.
    /// </summary>
    public enum HexSideType
    {
        none,
        Wall,
        Hedge,
        Water,
        Cliff,
        Road,
        RowHouse,
        Path,
        Stream,
        Bocage,
        BunkerEntrance,  
        Trench,
        Dune,
        None = none
    }


    /// <summary>
    /// Numbered from undefined = 0 to Sangar = 12. Water here is 9 but HexSideType.Water is 3, so a
    /// cast between the two types does not keep the meaning.
    /// </summary>
    public enum Hex_Tile_Type
    {
        undefined,
        Railroad,
        Bridge,
        Grain,
        Graveyard,
        Marsh,
        PlowedField,
        Beach,
        Ice,
        Water,
        Shore,
        Scrub,
        Sangar
    }





    /// <summary>
    /// The zero member is LOSTool, so an unset field selects LOSTool rather than Undefinde, which
    /// sits at 14. Values run to ResignTool = 31.
    /// </summary>
    public enum HintButtonType
    {
        LOSTool,
        Button_NextPhase,
        Options,
        Camera,
        PickupSW,
        Building,
        OpenCloseHatch,
        EngineOnOff,
        SmokeDispenser,
        HelpTool,
        Merge,
        Drop_SW,
        Collapse_SW,
        Assemble_SW,
        /// <summary>
        /// Undefinde gets its value from its position, so inserting a member above it renumbers it
        /// and every member after it.
        /// </summary>
        Undefinde,
        Temperatur,
        PlayerVictoryPoints,
        NumberOfEnemyHexesCanSee,
        BringBackHits,
        PlayerValues,
        CPUValues,
        VictoryPointsLeft,
        /// <summary>
        /// The Phase_ members take 22 through 27, while Phase.RallyPhase is 1. Converting between
        /// the two enums therefore needs an explicit mapping, not a cast.
        /// </summary>
        Phase_PrepMovementPhase,
        Phase_DefensiveFirePhase,
        Phase_RoutPhase,
        Phase_AdvancePhase,
        Phase_CloseCombatPhase_And_RallyPhase,
        Phase_RallyPhase,
        RotateMapLeft,
        RotateMapRight,
        VictoryGoal,
        ResignTool
    }





    /// <summary>
    /// Numbered 0 to 3, with Undefinde as the default.
    /// </summary>
    public enum HunterActionType
    {
        Undefinde,
        Move,
        Fire,
        Rotate
    }   //  HunterActionType


    /// <summary>
    /// Each value equals the number in its name, so 10, 14 and other numbers in between have no
    /// name. Casting such an int gives a value that Enum.IsDefined rejects.
    /// </summary>
    public enum IFE_FP
    //  FP steht für Fire Power
    {
        FP_0 = 0,
        FP_4 = 4,
        FP_6 = 6,
        FP_8 = 8,
        FP_12 = 12,
        FP_16 = 16,
        FP_20 = 20,
        FP_24 = 24
    }


    /// <summary>
    /// NoEffect, Pins and Breaks are 0 to 2. KIAed is then forced to 4, so 3 has no name. None is a
    /// second name for 0.
    /// </summary>
    public enum IFTResult
    {
        NoEffect,
        Pins,
        Breaks,
        /// <summary>
        /// Because of the explicit 4, each member below sits one above its position: Ked is 5, Miss
        /// is 13 and NotShow is 14.
        /// </summary>
        KIAed = 4,
        Ked,
        Wounds,
        UnBreaks,
        KedBroken,
        BreaksELR,
        KedBrokenELR,
        WoundsBroken,
        WoundsBrokenELR,
        Miss,
        NotShow,
        None = NoEffect
    }


    /// <summary>
    /// Values count up from undefinde = 0 to IFT_vs_Gun = 11 in declaration order. Inserting a
    /// member shifts every later number, including ones already stored.
    /// </summary>
    public enum IFT_Source
    {
        undefinde,
        IFT,
        LLMC,    //  Low Level Morale Check
        LLTC,    //  Low Level Task Check
        Rout,
        Interdiction,  //  Directe Attack on Truck
        CC,    //  Close Combat
        PassengerKIA,
        PAATC,  //  PanzerArtillery-Attack-Table-Check
        PRC,  //  Power Reduction Check
        BailOut,
        IFT_vs_Gun
    }   //  IFT_Source  


    /// <summary>
    /// without is 0 and is the default.
    /// </summary>
    public enum INF_Box
    {
        without,
        Square,
        Circle,
        SSRunes
    }


    /// <summary>
    /// Values equal the digit in each name, from 0 to 8 with no gaps, so any int from 0 to 8 casts
    /// to a named member.
    /// </summary>
    public enum INF_FP
    //  FP steht für Fire Power
    {
        FP_0 = 0,
        FP_1 = 1,
        FP_2 = 2,
        FP_3 = 3,
        FP_4 = 4,
        FP_5 = 5,
        FP_6 = 6,
        FP_7 = 7,
        FP_8 = 8
    }


    /// <summary>
    /// Each value is a count of hexes. At 40 m per hex, Ra_8 gives 8 × 40 = 320 m and Ra_50 gives
    /// 2000 m. The numbers 9, 11, 14, 15, 17, 19, 21–44 and 46–49 have no name.
    /// </summary>
    public enum INF_Range
    //  All Distance are define from Setup_Plan, a Hex is 40 meter
    {
        Ra_0 = 0,
        Ra_1 = 1,
        Ra_2 = 2,
        Ra_3 = 3,
        Ra_4 = 4,
        Ra_5 = 5,
        Ra_6 = 6,
        Ra_7 = 7,
        Ra_8 = 8, // ~ 320 Meters
        Ra_10 = 10,
        Ra_12 = 12,
        Ra_13 = 13,
        Ra_16 = 16, // ~ 640 Meters
        Ra_18 = 18,
        Ra_20 = 20,
        Ra_45 = 45,
        Ra_50 = 50 // ~ 2000 Meters
    }


    /// <summary>
    /// Counting starts at FirstLine = 1 and no member is 0, so default(InfantryQuality) is unnamed.
    /// The numbers differ from SquadType: Elite is 4 here but 3 there, and Green is 10 here but 6
    /// there.
    /// </summary>
    public enum InfantryQuality
    {
        FirstLine = 1, //  1  MA 7   Max 2
        SecondLine,    //  2   
        Conscripts,    //  3  MA 5   Max 1
        Elite,         //  4  MA 8  
        Engeneers,     //  5  MA 7   Max 3
        Paratrooper,   //  6  MA 7   Max 3
        Specialist,    //  7 MA 5
        FirstLine_Square, //  8  MA 7 Max 3
        Elite_Square,  //  9  MA 8 Max 3
        Green          //  10 MA 6 Max 1
    }


    /// <summary>
    /// Squad is 0, so an unset size reads as Squad.
    /// </summary>
    public enum InfantrySize
    {
        Squad,  //  0
        HalfSquad,
        Crew,   //  2
        Leader, //  3
        Hero,    //  4
        Sniper    //  5
    }   //  InfantrySize


    /// <summary>
    /// Every value is written out, so reordering these lines does not change stored numbers.
    /// GoodOrder = 0 is the default.
    /// </summary>
    public enum InfantryStatus
    {
        GoodOrder = 0,
        Pinned = 1,
        BrokenDesperate = 2,
        Broken = 3,
        Berserk = 4,
        KIA = 5,
        MissingInAction = 6
    }   //  InfantryStatus


    public enum LC_OpenRampType
    {
        Undefinde,
        Beach,
        Shore,
        Ocean
    }   //  LC_OpenRampType


    /// <summary>
    /// flat is 0 and is the default; up is 1 and down is 2.
    /// </summary>
    public enum LOSUpDown
    {
        flat,
        up,
        down
    }   //  LOSupDown


    /// <summary>
    /// EN is a second name for English, which is 0 and the default.
    /// </summary>
    public enum Language
    {
        English,
        German,
        French,
        Russian,
        Polish,
        Spanish,
        Simplified_Chinese,
        EN = English
    }


    /// <summary>
    /// The values are set explicitly and do not follow the names: Zero is 3, Three is 4 and PlusOne
    /// is 5. Together the members cover 0 to 7 with no gaps, and NotDefined is another name for 0.
    /// Compare by value, not by the word in the name.
    /// </summary>
    public enum LeaderType
    //
    //      ---
    //      |3|
    //      ---
    //      -+-
    //      |2|
    //      -+-
    //      -|-
    //      |1|
    //      ---
    {
        undefined = 0,  //  0
        Sniper = 7,     //  7
        Hero = 6,       //  6
        PlusOne = 5,    //  5
        Zero = 3,       //  3
        Three = 4,      //  4
        One = 1,        //  1
        Two = 2,         //  2
        NotDefined = undefined
    }


    /// <summary>
    /// Numbered 0 to 6 in declaration order, with Undefined as the default.
    /// </summary>
    public enum LoadScenarioDialogType
    {
        Undefined,
        Load_Scenario,
        Victory_Scenario,
        Defeat_Scenario,
        Victory_and_next_Scenario,
        Defeat_and_next_Scenario,
        Load_Tutorial
    }


    public enum LoadingMode
    {
        undefined,
        fromFile,
        fromAsset
    }   //   LoadingMode


    public enum LocalizationScene
    {
        Undefined,
        Main,
        ScenarioEdit,
        Mapedit,
        Garage
    }


    public enum MapStraHexCurserType
    {
        undefined,
        Vehicle,
        Building,
        Plane
    }   //   MapStraHexCurserType


    /// <summary>
    /// MT is 0 and there is no undefined member, so an unset field reads as MT. HT is 4 and ht is
    /// 7; their names differ only in case, so text parsed into this type must be matched
    /// case-sensitively.
    /// </summary>
    public enum MilitaryType
    {
        MT,
        T,
        Tt,
        LT,
        HT,
        AG,
        TD,
        ht,
        SC,
        AC,
        SPA,
        SP,
        AA,
        tr,
        APC,
        MTR,
        AT,
        ART,
        Car
    }


    /// <summary>
    /// The values do not follow declaration order. undefined through HalfTrackType are 0 to 3, and
    /// the four explicit members fill 4 to 8.
    /// </summary>
    public enum MovementType
    {
        undefined,
        TankType,
        InfantryType,
        HalfTrackType,
        /// <summary>
        /// TruckType = 6 and ArmoredCarType = 7 come before RoutType = 4 and DepotAreaMovementType
        /// = 5. LowCrallType = 8 restarts the count, so AdvanceType is 9 and AmphibiousMovement is
        /// 15. Each number from 0 to 15 has exactly one name.
        /// </summary>
        TruckType = 6,
        ArmoredCarType = 7,
        RoutType = 4,
        DepotAreaMovementType = 5,
        LowCrallType = 8,
        AdvanceType,
        AvoidInterdictionType,
        GunPushing,
        GunType,
        VictoryLocationInfantryMovment,
        WaterMovement,
        AmphibiousMovement
    }


    public enum NationVsNationType
    {
        undefined,
        GermanyVsRussian,
        GermanyVsUsa,
        RussianVsGerman,
        UsaVsGermany
    }


    /// <summary>
    /// Values are explicit and out of order up to Italian = 10. The members after it count on from
    /// there, so US_Marines is 11 and Theys is 20. The numbers 2, 6, 8 and 9 have no name.
    /// Undefined = 0 is the default.
    /// </summary>
    public enum Nationality
    {
        Russian = 3,
        German = 4,
        Undefined = 0,
        Britain = 5,
        Japanese = 1,
        American = 7,
        Italian = 10,
        US_Marines,
        USSR_Marines,
        German_Marines,
        German_Afrika_Corps,
        National,
        Finish,
        French,
        British,
        Hungarian,
        Theys
    }   //  Nationality


    /// <summary>
    /// Members come in groups of three with the suffixes _S, _G and _A. For values below 117, the
    /// suffix follows value mod 3: Tank_S is 18, Tank_G is 19 and Tank_A is 20. These values are
    /// separate from SymbolType.
    /// </summary>
    public enum NationalitySymbolType
    {
        Sniper_S,
        Sniper_G,
        Sniper_A,
        Headquarter_0_S,
        Headquarter_0_G,
        Headquarter_0_A,
        Headquarter_1_S,
        Headquarter_1_G,
        Headquarter_1_A,
        Headquarter_2_S,
        Headquarter_2_G,
        Headquarter_2_A,
        Headquarter_3_S,
        Headquarter_3_G,
        Headquarter_3_A,
        Headquarter_Minus_S,
        Headquarter_Minus_G,
        Headquarter_Minus_A,
        Tank_S,
        Tank_G,
        Tank_A,
        Assault_S,
        Assault_G,
        Assault_A,
        Armored_S,
        Armored_G,
        Armored_A,
        Halftrack_S,
        Halftrack_G,
        Halftrack_A,
        Gun_S,
        Gun_G,
        Gun_A,
        Truck_S,
        Truck_G,
        Truck_A,
        AA_Gun_S,
        AA_Gun_G,
        AA_Gun_A,
        Infantry_S,
        Infantry_G,
        Infantry_A,
        Unknown_Unit_S,
        Unknown_Unit_G,
        Unknown_Unit_A,
        AA_Truck_S,
        AA_Truck_G,
        AA_Truck_A,
        Car_S,
        Car_G,
        Car_A,
        Car_Inf_S,
        Car_Inf_G,
        Car_Inf_A,
        Halftrack_Inf_S,
        Halftrack_Inf_G,
        Halftrack_Inf_A,
        Truck_Inf_S,
        Truck_Inf_G,
        Truck_Inf_A,
        Plane_S,
        Plane_G,
        Plane_A,
        Hero_S,
        Hero_G,
        Hero_A,
        Infantry_1_S,
        Infantry_1_G,
        Infantry_1_A,
        Infantry_1_Square_S,
        Infantry_1_Square_G,
        Infantry_1_Square_A,
        Infantry_2_S,
        Infantry_2_G,
        Infantry_2_A,
        Infantry_C_S,
        Infantry_C_G,
        Infantry_C_A,
        Infantry_E_S,
        Infantry_E_G,
        Infantry_E_A,
        Infantry_E_Square_S,
        Infantry_E_Square_G,
        Infantry_E_Square_A,
        Infantry_G_S,
        Infantry_G_G,
        Infantry_G_A,
        Infantry_Para_S,
        Infantry_Para_G,
        Infantry_Para_A,
        Halfsquad_1_S,
        Halfsquad_1_G,
        Halfsquad_1_A,
        Halfsquad_1_Square_S,
        Halfsquad_1_Square_G,
        Halfsquad_1_Square_A,
        Halfsquad_2_S,
        Halfsquad_2_G,
        Halfsquad_2_A,
        Halfsquad_C_S,
        Halfsquad_C_G,
        Halfsquad_C_A,
        Halfsquad_E_S,
        Halfsquad_E_G,
        Halfsquad_E_A,
        Halfsquad_E_Square_S,
        Halfsquad_E_Square_G,
        Halfsquad_E_Square_A,
        Halfsquad_G_S,
        Halfsquad_G_G,
        Halfsquad_G_A,
        Halfsquad_Para_S,
        Halfsquad_Para_G,
        Halfsquad_Para_A,
        Crew_S,
        Crew_G,
        Crew_A,
        /// <summary>
        /// The explicit 118 skips 117. From here on the mod-3 pattern no longer holds:
        /// Halftrack_Unarmored_Inf_S is 119, Empty is 139 and Neutral_LC is 146.
        /// </summary>
        American_ArmoredCar_inf = 118,
        Halftrack_Unarmored_Inf_S,
        Halftrack_Unarmored_Inf_G,
        Halftrack_Unarmored_Inf_A,
        Neutral_Gun,
        Neutral_Tank,
        Neutral_AssaultGun,
        Neutral_ArmoredCar,
        Neutral_Halftrack,
        Neutral_Truck,
        Neutral_AA_Truck,
        Neutral_Car_S,
        Neutral_Car_G,
        Neutral_Car_A,
        Neutral_AA_Gun,
        Tank_Unarmored_Inf_S,
        Tank_Unarmored_Inf_G,
        Tank_Unarmored_Inf_A,
        AssaultGun_Unarmored_Inf_S,
        AssaultGun_Unarmored_Inf_G,
        AssaultGun_Unarmored_Inf_A,
        Empty,
        LC_S,
        LC_G,
        LC_A,  //  => Landing Craft
        LC_Inf_S,
        LC_Inf_G,
        LC_Inf_A,
        Neutral_LC,
    }


    public enum OKCancelType
    {
        Undefined,
        RemoveReinfArrow,
        RemoveReinfArrowWithUnits,
        RemoveExitArrow,
    }


    /// <summary>
    /// Numbered from 0 to Grounded = 17. None is another name for Undefinde (0).
    /// </summary>
    public enum OtherEventType
    {
        Undefinde,
        CrewSurvival,
        Working,
        Stop,
        Destroyed,
        Ok,
        Capture,
        Unknown,
        LeaderCreation,
        SmokeMiss,
        MissedDispenser,
        UsedDispenser,
        Smoke,
        Flame,
        thrown_DC,
        PassengerSurvival,
        RiderSurvival,
        Grounded,
        None = Undefinde
    }   //  OtherEventType   


    /// <summary>
    /// Undefinde = 0 is the default; HE through Smoke are 1 to 4.
    /// </summary>
    public enum OutOfMainGunAmmoType
    {
        Undefinde,
        HE,
        AP,
        HEAT,
        Smoke       //  DNA_158
    }   //  OutOfMainGunAmmoType


    /// <summary>
    /// SMC, HS and Squad each come in three poses, so the Sitting members are 0, 3 and 6, the
    /// Sitting_Truck members 1, 4 and 7, and the Standing members 2, 5 and 8. The three Rider
    /// members follow at 9 to 11.
    /// </summary>
    public enum PassengerPictureType
    {
        SMC_Sitting,
        SMC_Sitting_Truck,
        SMC_Standing,
        HS_Sitting,
        HS_Sitting_Truck,
        HS_Standing,
        Squad_Sitting,
        Squad_Sitting_Truck,
        Squad_Standing,
        SMC_Rider,
        HS_Rider,
        Squad_Rider
    }   //  PassengerPictureType


    public enum PassengerRiderType
    {
        Undefinde,
        Passenger,
        AimingPassenger,
        Driver
    }


    /// <summary>
    /// Undefinde is 0 and the named phases are 1 to 7, ending with EndTurnPhase = 7.
    /// </summary>
    public enum Phase
    {
        Undefinde,
        RallyPhase,
        PrepMovementPhase,
        DefensiveFirePhase,
        RoutPhase,
        AdvancePhase,
        CloseCombatPhase,
        EndTurnPhase
    }


    /// <summary>
    /// undefinde is 0 and is the default; Neutral is 4.
    /// </summary>
    public enum PlayerType {
        undefinde,
        Human,
        CPU,
        Network,
        Neutral
    }


    /// <summary>
    /// Values are 1 to 4 with no zero member, so an unset field is unnamed.
    /// </summary>
    public enum PoseType
    {
        Guarding = 1,
        Proning = 2,
        Crouching = 3,
        Killed = 4
    }


    /// <summary>
    /// Numbered 0 to 5; an unset field reads as undefined.
    /// </summary>
    public enum PositionHex_Type
    {
        //  Die Enumeration wird genutzt für die der Anzeige der Wegstrecke
        //  c.g. tf = TrackFarbe
        //
        //              basiert auf Hexfronte können unterschieden werden
        //
        undefined,          //  tf Aqua
        CageHex,            //  tf MediumPurple
        AdvanceHex,         //  tf Orange/Gold
        MeeleHex,           //  tf DarkRed
        DFF_Hex,            //  tf DarkGreen
        InfantryPosition    //  tf AbsoluteZero
    }


    /// <summary>
    /// Each P_n member has the value n, so P_2 is 2 and P_12 is 12. No member is 0 or 1, so
    /// default(ProbaType) is unnamed.
    /// </summary>
    public enum ProbaType
    {
        P_2 = 2,
        P_3,
        P_4,
        P_5,
        P_6,
        P_7,
        P_8,
        P_9,
        P_10,
        P_11,
        P_12,
        /// <summary>
        /// D2 carries no explicit value and follows P_12, so it is 13.
        /// </summary>
        D2
    }


    /// <summary>
    /// Values equal the digit in each name, from 0 to 4.
    /// </summary>
    public enum RMG_FP
    //  FP steht für Fire Power
    {
        FP_0 = 0,
        FP_1 = 1,
        FP_2 = 2,
        FP_3 = 3,
        FP_4 = 4
    }


    /// <summary>
    /// Undefinde through FailedByLeader are 0 to 4. eNone is another name for 0.
    /// </summary>
    public enum RallyType
    {
        Undefinde,
        Rallied,
        Failed,
        RalliedByLeader,
        FailedByLeader,
        /// <summary>
        /// SelfRally = 6 leaves 5 without a name.
        /// </summary>
        SelfRally = 6,
        eNone = Undefinde
    }


    /// <summary>
    /// NoRate is 0 and None is another name for it; Rate_n has the value n.
    /// </summary>
    public enum RateType
    {
        NoRate,
        Rate_1,
        Rate_2,
        Rate_3,
        None = NoRate
    }


    /// <summary>
    /// Undefinde comes last and is 5, so an unset field reads as Center (0), not Undefinde.
    /// </summary>
    public enum ReinforcementPointType
    {
        Center,
        Left,
        Right,
        AI_Cluster,
        Human_Cluster,
        Undefinde
    }


    /// <summary>
    /// Values are 1 to 3, and 0 has no name.
    /// </summary>
    public enum RepairType
    {
        Repair_1 = 1,
        Repair_2 = 2,
        Repair_3 = 3
    }


    /// <summary>
    /// VictoryLocationInfantryUsage = 3 skips 2. The members after it are LoadSaveLos 4,
    /// VictoryLocationTankUsage 5 and VehicleUsage 6.
    /// </summary>
    public enum RingUsageType
    {
        undefined,            
        InfantryUsage,
        VictoryLocationInfantryUsage = 3,
        LoadSaveLos,
        VictoryLocationTankUsage,
        VehicleUsage
    }   //  RingUsageType


    /// <summary>
    /// The numbers differ from RoutType even where the names look alike: LowCrawll is 3 here but
    /// LowCrall is 2 in RoutType.
    /// </summary>
    public enum RoutDirectionType
    {
        undefined,
        Rout,
        Faraway,
        LowCrawll,
        Anywhere
    }   // RoutDirectionType


    /// <summary>
    /// undefinde is fixed at 0; Rout through Surrender are 1 to 5.
    /// </summary>
    public enum RoutType
    {
        undefinde = 0,
        Rout,
        LowCrall,
        FailureToRout,
        Interdiction,
        Surrender
    }   // RoutType


    /// <summary>
    /// PP_0 to PP_5 equal their digits, and PP_Max jumps to 9, so 6 to 8 have no name.
    /// </summary>
    public enum SW_PP
    {
        PP_0 = 0, 
        PP_1 = 1,
        PP_2 = 2,
        PP_3 = 3,
        PP_4 = 4,
        PP_5 = 5,
        PP_Max = 9
    }


    // Ingame
    public enum ScenarioBranch
    {
        /// <summary>
        /// Branche_n has the value n, and undefined is 0.
        /// </summary>
        undefined,
        Branche_1,
        Branche_2,
        Branche_3,
        Branche_4,
        Branche_5
    }

    /// <summary>
    /// Undefinde is 0, and VeryCold through VeryHot are 1 to 5.
    /// </summary>
    public enum ScenarioEC
    {
        Undefinde,
        VeryCold,
        Cold,
        Moderate,
        Hot,
        VeryHot
    }   //  ScenarioEC
    // Ingame


    public enum ScenarioIconType
    {
        /// <summary>
        /// There is no undefined member, so an unset field reads as American_v_German_Attack (0).
        /// The last member, Russian_v_German_Defense, is 16.
        /// </summary>
        American_v_German_Attack,
        American_v_German_Break_AI,
        American_v_German_Break_Player,
        American_v_German_Defense,
        American_v_German_LC,
        German_v_American_Attack,
        German_v_American_Break_AI,
        German_v_American_Break_Player,
        German_v_American_Defense, 
        German_v_Russian_Attack,
        German_v_Russian_Break_AI,
        German_v_Russian_Break_Player,
        German_v_Russian_Defense,
        Russian_v_German_Attack,
        Russian_v_German_Break_AI,
        Russian_v_German_Break_Player,
        Russian_v_German_Defense
    }   //  ScenarioIconType


    /// <summary>
    /// Undefined is 3, so an unset field reads as European (0).
    /// </summary>
    public enum ScenarioTheater
    {
        European,
        Africa,
        Asia,
        Undefined
    }   //  ScenarioTheater


    /// <summary>
    /// These four members have the same values, 0 to 3, as the first four of ScenarioTypeToLoad, so
    /// a cast between the two types keeps them.
    /// </summary>
    public enum ScenarioType
    {
        SingleScenario,
        CampaignScenario,
        TutorialScenario,
        TestScenario
    }   //  ScenarioType


    /// <summary>
    /// Workshop (4) and AutoSave (5) exist only here. Casting them to ScenarioType gives unnamed
    /// values.
    /// </summary>
    public enum ScenarioTypeToLoad
    {
        SingleScenario,     //  0
        CampaignScenario,   //  1
        TutorialScenario,   //  2
        TestScenario,       //  3
        Workshop,
        AutoSave
    }


    /// <summary>
    /// Locked is 0 and is the default.
    /// </summary>
    public enum ScenarioUnlockType
    {
        Locked,
        Unlocked,
        UnlockedAndWon
    }   //  ScenarioUnlockType


    /// <summary>
    /// Undefined is 0; Clear through VP are 1 to 5.
    /// </summary>
    public enum SectorCoverType
    {
        Undefined,
        Clear,
        Hindrance,
        WallHedge,
        DRM,
        VP
    }   //  SectorCoverType


    /// <summary>
    /// unselected is 0, with both None and none as further names. Top is 1, MiddleRight 2 and
    /// Bottom 3.
    /// </summary>
    public enum SelectedHexside
    //
    //          **    **
    //      **  **  **  **
    //      ---------------  
    //      + ++ ++ ++ ++ +
    //      ---------------
    //      **  **  **  **
    //          **    **
    {
        unselected,
        Top,
        MiddleRight,
        Bottom,
        None = unselected,
        none = unselected
    }


    /// <summary>
    /// Counted in declaration order, so Noutused is 8, ReinForcementArrow 9 and ExitArrow 11.
    /// </summary>
    public enum SetupPositionType
    {
        Undefined,
        InfantryType,
        VehicleType,
        VictoryLocationType,
        AI_Gun_LocationType,
        SmallWeaponType,
        Ruin,
        FlameBlazeSmoke,
        Noutused,
        ReinForcementArrow,
        AI_HIP_LocationType,
        ExitArrow
    }

    
    /// <summary>
    /// none and Unchanged are both other names for Undefined (0); Up through Right are 1 to 4.
    /// </summary>
    public enum ShiftMapDirectionType
    {
        Undefined,
        Up,
        Down,
        Left,
        Right,
        none = Undefined,
        Unchanged = Undefined
    }   //  ShiftMapDirectionType


    /// <summary>
    /// Undefined is 0 and MTR is 11. MilitaryType also has an MTR, but it is a different type with
    /// its own value.
    /// </summary>
    public enum SmallWeaponType
    {
        Undefined,
        LMG,
        MMG,
        HMG,
        ATR,
        Bazooka,
        PSK,
        PF,
        FT,
        DC,
        Radio,
        MTR
    }


    /// <summary>
    /// undefined is declared last but is 0, so it is still the default.
    /// </summary>
    public enum SniperType
    {
        Sniper_1 = 1,
        Sniper_2 = 2,
        undefined = 0
    }


    public enum SoldierWeaponMode
    {
        undefined,
        LMG,
        Rifle,
        LATW,
        Flamethrower,
        PF
    }


    /// <summary>
    /// FirstLine to Partisans are 1 to 7, and undefined = 0 is the default.
    /// </summary>
    public enum SquadType
    {
        FirstLine = 1,
        SecondLine,
        Elite,
        Engenieer,
        Conscript,
        Green,
        Partisans,
        undefined = 0
    }   //  SquadTyp


    /// <summary>
    /// Star to Wall (0 to 13) are single members. After them, every _B member has an even value and
    /// its _R partner the next odd value, for example Headquarter_0_B 14 and Headquarter_0_R 15.
    /// </summary>
    public enum SymbolType
    {
        Star,
        Star_negative,
        Star_zero,
        RedCross,
        Building_Stone,
        Building_Wood,
        Brush,
        Grain,
        Graveyard,
        Hedges,
        Orchard,
        Rocks,
        Woods,
        Wall,
        Headquarter_0_B,  //  B = Blue
        Headquarter_0_R,  //  R = Red
        Headquarter_1_B,
        Headquarter_1_R,
        Headquarter_2_B,
        Headquarter_2_R,
        Headquarter_3_B,
        Headquarter_3_R,
        Headquarter_Minus_B,
        Headquarter_Minus_R,
        Tank_B,
        Tank_R,
        Assault_B,
        Assault_R,
        Armored_B,
        Armored_R,
        Halftrack_B,
        Halftrack_R,
        Gun_B,
        Gun_R,
        Truck_B,
        Truck_R,
        Armour_B,
        Armour_R,
        Infantry_B, 
        Infantry_R,
        Unknown_Unit_B,
        Unknown_Unit_R,
        Anti_Armour_B,
        Anti_Armour_R,
        Mechanized_Infantry_B,
        Mechanized_Infantry_R,
        Artillery_B,
        Artillery_R,
        Engineers_B,
        Engineers_R,
        Support_Weapon_B,
        Support_Weapon_R,
        /// <summary>
        /// Marsh (52) and HeroSpade (53) are single members, so InfantryHalfSquad_B is 54 and the
        /// even _B, odd _R pattern continues through Crew_R = 91. This Marsh is not
        /// TerrainType.Marsh, which is 5.
        /// </summary>
        Marsh,
        HeroSpade,
        InfantryHalfSquad_B,
        InfantryHalfSquad_R,
        Hero_B,
        Hero_R,
        Squad_1_B,
        Squad_1_R,
        Squad_1_Square_B,
        Squad_1_Square_R,
        Squad_2_B,
        Squad_2_R,
        Squad_C_B,
        Squad_C_R,
        Squad_E_B,
        Squad_E_R,
        Squad_E_Square_B,
        Squad_E_Square_R,
        Squad_G_B,
        Squad_G_R,
        Squad_Para_B,
        Squad_Para_R,
        HalfSquad_1_B,
        HalfSquad_1_R,
        HalfSquad_1_Square_B,
        HalfSquad_1_Square_R,
        HalfSquad_2_B,
        HalfSquad_2_R,
        HalfSquad_C_B,
        HalfSquad_C_R,
        HalfSquad_E_B,
        HalfSquad_E_R, 
        HalfSquad_E_Square_B,
        HalfSquad_E_Square_R,
        HalfSquad_G_B,
        HalfSquad_G_R,
        HalfSquad_Para_B,
        HalfSquad_Para_R,
        Crew_B, 
        Crew_R
    }   //  SymbolType


    public enum TH_TargetType
    {
        VehicleTargetType,
        InfantryTargetType,
        AreaTargetType
    }


    /// <summary>
    /// VerySmall to VeryBig are 0 to 4, the same order and values as Track_Size.
    /// </summary>
    public enum TargetSize
    {
        VerySmall,
        Small,
        Normal,
        Big,
        VeryBig
    }


    /// <summary>
    /// non is 0 and Non is another name for it; InfantryAndTank is 3.
    /// </summary>
    public enum TargetType
    {
        non,
        Infantry,
        Tank,
        InfantryAndTank,
        Non = non
    }


    /// <summary>
    /// This enum has the same members and values as Target_VCAarmor, so a cast between them keeps
    /// Front, Side and Rear.
    /// </summary>
    public enum Target_TCAarmor
    {
        non,
        Front,
        Side,
        Rear,
        None = non
    }


    public enum Target_VCAarmor
    {
        non,
        Front,
        Side,
        Rear,
        None = non
    }


    /// <summary>
    /// Clear is 0 and is the default; undefined is 2.
    /// </summary>
    public enum TerrainType
    {
        Clear,
        Woods,
        undefined,
        StoneBuilding,
        Blocked,
        Marsh, // DNA_067
        /// <summary>
        /// The explicit 7 skips 6. Bridge is then 8, Water 14 and Cliff_Squares 32.
        /// </summary>
        WooddenBuilding = 7,
        Bridge,
        GraveYard,
        Orchard,
        Rock,
        Brush,
        Grain,
        Water,  // DNA_057
        Debris,
        PlowedField,    // DNA_067
        Birchs,
        ShellHole,
        Beach,
        Bunker,
        Trench,
        WaterObstacle,  // DNA_228
        ShallowWater,   // DNA_236
        Scrub,          // DNA_254
        Hamada,
        Cactus,
        Sangar,
        Cliff,
        Nothing,
        Ice,
        river_end,
        Cliff_Squares
    }


    /// <summary>
    /// The digit in each name is one above its value: Track_VerySmall_1 is 0 and Track_VeryBig_5 is
    /// 4.
    /// </summary>
    public enum Track_Size
    {
        Track_VerySmall_1,
        Track_Small_2,
        Track_Normal_3,
        Track_Big_4,
        Track_VeryBig_5
    }


    public enum TransitionToNextScenarioType
    {
        Transition_All,
        Transition_NoUnits,
        Transition_OnlyLeaders,
        Transition_NoWeapons
    }   //  TransitionToNextScenarioType]


    public enum Translation_Type
    {
        undefined,
        Label_Text,
        Label_TMP_Text,
        Button,
        ButtonAnimate,
        HintButton,
        ActionType,
        SpriteToolTip,
        HexDescription
    }


    /// <summary>
    /// Rock = 3 skips 2, so Brush is 4, Debris 8 and Cactus 13.
    /// </summary>
    public enum TreeType
    {
        WoodsTree,
        OrchardTree,
        Rock = 3,
        Brush,
        Marsh,
        Mud,
        Grave,
        Debris, // DNA_243
        BirchsTree,
        ShellHole,
        BocageTree,
        Hamada,
        Cactus
    }


    // Ingame
    public enum TurnIntoWreckSource
    {
        /// <summary>
        /// bySetup is 0 and is the default.
        /// </summary>
        bySetup,
        byRecuperation,
        byFireOn,
        bySmooth
    }
    // Ingame


    public enum TurretDirection
    //   --------------> Hull Nose
    //   !\___MG___/!
    //   !!\______/!!  <---HullMount  GunBase on HullMount usage SW of Infantry
    //   !  CrewHatch !  <---HCD HatchCoverDirection
    //   !! /     \\! !  <---GunBase on HullMount      usage Gun and Inf Beispiel Nhu
    //   !!/_______\!!!  <---Hull/Chassis/GunBase
    //    /         \
    //   /           \
    //  /_____________\
    {
        /// <summary>
        /// Values are signed steps from the hull nose, from -2 to 3, with no Minus3. Zero is the
        /// default.
        /// </summary>
        Minus2 = -2,    //  Turret turn 2 to the left
        Minus1 = -1,    //  Turret turn 1 to the left
        Zero = 0,       //  Turret turn to hull nose
        Plus1 = 1,      //  Turret turn 1 to the right
        Plus2 = 2,      //  Turret turn 2 to the right
        Plus3 = 3       //  See above
    }


    /// <summary>
    /// T is 0, so an unset field reads as T.
    /// </summary>
    public enum TurretType
    {
        T,
        ST,
        RST,
        NT,
        MT1 // Eintoener Lafette
    }


    public enum TutorialEndsAfter
    {
        AfterFirstMovmentPhase,         //  0
        AfterFirstAdvancePhasePhase,    //  1
        AfterTurn_1,                    //  2
        AfterTurn_2,                    //  3
        AfterTurn_3,                    //  4
        AfterTurn_4                     //  5
    }


    public enum UnitAudioType
    {
        undefined,
        Cavalry,
        Infantry,
        MixedInfCav
    }


    /// <summary>
    /// undefined is 0; Tank through LandingCraft are 1 to 12.
    /// </summary>
    public enum UnitType
    {
        undefined,
        Tank,           // Panzer    
        MMC,            // Infantry
        Gun,            // Gun        
        Crew,
        Leader,
        Hero,
        AssaultGun,
        Truck,
        ArmoredCar,
        HalfTrack,
        Sniper,
        LandingCraft    //  Fahrzeug
    }


    public enum VPType
    //  vp = Victory Point
    {
        undefined,
        isKill,         //  1
        isInitial,      //  2
        isExchange      //  3
    }


    /// <summary>
    /// undefinde is 0 and Jeep is 12.
    /// </summary>
    public enum VehicleAudioSetType
    {
        undefinde,
        Very_Light_Tank,
        Light_Tank,
        Medium_Tank_German,
        Medium_Tank_American,
        Medium_Tank_Russian,
        Heavy_Tank,
        Heavy_Tank_Russian,
        HalfTrack,
        Truck,
        Armored_Car,
        Gun,
        Jeep
    }   //  VehicleAudioSetType


    /// <summary>
    /// The six compass members are 0 to 5, and the two undefined markers are negative. That keeps
    /// them apart from every real direction when an int is range-checked.
    /// </summary>
    public enum VehicleDirection
    //  unUndefined für den WM ist bei mir undefined
    //
    //                NO
    //            SW     SO
    //                  xxx
    //                x-----x
    //          x-----x       x-----x
    //          x   0 x       x   2 x
    //          x     x       x     x
    //    x-----x       x-----x       x-----x
    //    x   3 x       x   1 x       x   5 x
    //    x     x       x     x       x     x
    //    x-----x       x-----x       x-----x
    //          x   4 x       x   0 x
    //          x     x       x     x
    //            x-----x   x-----x
    //                  x---x
    {
        NO,         //  0
        O,          //  1
        SO,         //  2  
        SW,         //  3
        W,          //  4
        NW,         //  5
        /// <summary>
        /// undefined is -1 and unUndefined is -2, so a test such as value &gt;= 0 separates real
        /// directions from both markers.
        /// </summary>
        undefined = -1,     // Ingame during Wait4Network
        unUndefined = -2,   // Wm = Web Map
        /// <summary>
        /// Left through RightDown are second names for 0 to 5. Once stored, a value cannot tell
        /// which name was used: Right and SW are both 3.
        /// </summary>
        Left = NO,
        LeftUp = O,
        LeftDown = SO,
        Right = SW,
        RightUp = W,
        RightDown = NW
    }   //  VehicleDirection


    /// <summary>
    /// AP is 0 and is the default; FT_Vehicle is 10.
    /// </summary>
    public enum VehicleSource
    //  DNA_197
    {
        AP,
        HEAT,
        LATW,
        HE,
        HE_Vehicle,
        CC,
        UnpossestGun,
        IFT_vs_Unarmored,
        IFT_vs_Gun,
        IFT_vs_PRC,  //  Power Reduction Check
        FT_Vehicle
    }   //  VehicleSource


    /// <summary>
    /// Miss is 0 and is the default. The explicit values leave 3, 7 and 9 without names. undefined
    /// is 11, and the members after it run on to MissWater = 17.
    /// </summary>
    public enum VehicleStatusResult
    {
        Miss,
        Ricochet,
        Wreck,
        BurningWreck = 4,
        Immobilized,
        Shocked,
        Dud = 8,
        MissWall = 10,
        undefined,
        Stun,       //  DNA_179
        BigStun,    //  DNA_179
        NoEffect_OnCrew,
        GunMalfunction,
        GunDestroid,
        MissWater   //  DNA_326
    }   //  VehicleStatusResult


    /// <summary>
    /// Sdkfz251 = 2 leaves 1 unnamed. Counting continues up to PSW_222 = 18.
    /// </summary>
    public enum VehicleType
    {
        undefined,
        Sdkfz251 = 2,
        Panther,
        Stug3g,
        PanzerIV_H,
        Sdkfz251_PAK40,
        T34_85,
        OpelBlitz,
        T34_40,
        T34_41,
        T34_43,
        JgdPz_38t,       // PzJager_38t(d),
        Marder_III_H,
        Marder_III_M,
        PzKpfw_38t_A,    // Panzer_38t,
        PzKpfw_38t_E,    // Panzer_38t(d),
        PSW_221,
        PSW_222,
    }   //  VehicleType


    /// <summary>
    /// Undefinde is 0 and OutOfAmmo is 6.
    /// </summary>
    public enum WeaponActionType
    //  Reihenfolge der Meldungen & Antworten im Summery Window                   
    {
        Undefinde,
        Repaired,
        Malfunction,
        Reload,         //  Reload is valid for Mortar and may be for hand thrwon satchel
        FailedRepair,
        Destroyed,
        OutOfAmmo
    }   //  WeaponActionType


    /// <summary>
    /// undefined is 0 and FT is 6.
    /// </summary>
    public enum WeaponType
    {
        undefined,
        MA,
        AAMG,   //  Antiair Machine Gun
        TMG,    //  Tank Machine Gun
        BMG,
        RMG,
        FT
    }


    /// <summary>
    /// inSpain's explicit 5 equals its position, so the list has no gap and inRussia is 6.
    /// </summary>
    public enum eAttritonTableDRM
    {
        undefinded,
        FrenchAndFrenchSattelite,    // A7V 
        TroopsInHomeCountry,
        DuringWinter,
        unsupplied,
        inSpain = 5,        //  Underflat
        inRussia            //  OverFlat
    }   //  Supply_Status_For_DieRolls - Kategorie


    /// <summary>
    /// Like-named members have different values from eAttritonTableDRM: DuringWinter is 2 here but
    /// 3 there, and inSpain is 4 here but 5 there. A cast between the two types does not keep the
    /// names.
    /// </summary>
    public enum eForcedMarchTableDRM
    {
        undefinded,
        French,   //  A7V, MECC
        DuringWinter,
        unsupplied,
        inSpain,        //  Underflat
        inRussia,       //  OverFlat
        byCommandingMarshall,
        byCommandingGenerall
    }  //  Supply_Status_For_DieRolls - Kategorie


    /// <summary>
    /// Header is 0; setNation is 3.
    /// </summary>
    public enum scLineType
    {
        Header,
        CreateCounter,
        setVictoryPointHex,
        setNation   //   setNation Nation_1 / setNation(Nation_1
    }



    /// <summary>
    /// CreateCounter_Undefined is 0 and is the default.
    /// </summary>
    public enum scSubLineType
    {
        CreateCounter_Undefined,
        CreateCounter_Leader,
        CreateCounter_Squad,
        CreateCounter_Vehicle
    }

    /// <summary>
    /// Numbered from NE__ = 0 to CTC_ = 18, with No_Effect_ as another name for 0. Every name
    /// except that second name is exactly four characters long.
    /// </summary>
    public enum tIFT
    {
        NE__,
        PTC_,
        MC0_,
        MC1_,
        MC2_,
        MC3_,
        MC4_,
        K1__,
        K2__,
        K3__,
        K4__,
        KIA1,
        KIA2,
        KIA3,
        KIA4,
        KIA5,
        KIA6,
        KIA7,
        CTC_,
        No_Effect_ = NE__
    }   //  tIFT

}
