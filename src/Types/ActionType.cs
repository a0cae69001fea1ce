/*
 * Names each kind of order a unit can be given, including infantry moves, vehicle moves with or
 * without open hatch or riders, the fire types, and gun handling. Members up to Fire_MTR have
 * fixed numbers. Members after it take the next number in order.
 */
using UnityEngine;

namespace Types {
    public enum ActionType {
        undefinded = 0,
        MoveInfantry = 1,
        RunInfantry = 2,
        AssaultMoveInfantry = 3,
        AdvanceInf = 4,
        /// <summary>
        /// Vehicle and weapon actions restart at 20, so the values 5 to 19 name no action.
        /// </summary>
        HatchOpen = 20,
        HatchClose = 21,
        RotateTurret = 22,
        MoveVehicle = 23,
        MoveVehicleAndStop = 24,
        StartVehicle = 25,
        StopVehicle = 26,
        Rally = 27,
        Fire_MG = 28,
        FireInfantryAdjacent = 29,
        Fire_AP = 30,
        Fire_HE_Infantry = 31,
        Fire_HE_Vehicle = 32,
        Fire_BMG = 33,
        Fire_TMG = 34,
        Fire_AAMG = 35,
        FireInfantryNormalRange= 36,
        FireInfantryLonglRange = 37,
        MoveVehicle_OpenHatch = 38,
        MoveVehicleAndStop_OpenHatch = 39,
        Fire_RMG = 40,
        Grab = 41,
        PushGun = 42,
        Drop = 43,
        PushGunRunning = 44,
        TryDispenser = 45,
        Load = 46,
        UnLoad = 47,
        LimberGun = 48,
        UnLimberGun = 49,
        MoveStopUnload = 50,
        MoveStopUnload_OpenHatch = 51,
        Fire_PRC = 52,
        Fire_Smoke = 53,
        MoveVehicle_withRiders = 54,
        MoveVehicle_OpenHatch_withRiders = 55,
        MoveVehicleAndStop_withRiders = 56,
        MoveVehicleAndStop_OpenHatch_withRiders = 57,
        MoveStopUnload_withRiders = 58,
        MoveStopUnload_OpenHatch_withRiders = 59,
        Fire_Area = 60,
        Recombine = 61,
        Fire_LATW = 62,
        Fire_HEAT = 63,
        Fire_LATW_OutDoor = 64,
        Fire_MTR = 65,
        /// <summary>
        /// From here on no value is written, so numbering continues from Fire_MTR: Fire_FT_Infantry
        /// is 66, and MoveVehicleAndStop_onRoad ends up at 73.
        /// </summary>
        Fire_FT_Infantry,
        Fire_FT_Vehicle,
        Fire_Sniper,
        Fire_IFE,
        Fire_DC,
        MoveAndStop,
        MoveAndStop_onRoad,
        MoveVehicleAndStop_onRoad,
        /// <summary>
        /// Sits after every action, so its value is 74, one above the highest action. New actions
        /// belong above it so that this still holds.
        /// </summary>
        LastEnumValue,
        /// <summary>
        /// Alias of undefinded, so both are 0 and compare equal. It is also the default value of
        /// the type.
        /// </summary>
        none = undefinded
    }
}
