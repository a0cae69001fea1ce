/*
 * Names the behaviors units can choose, grouped as infantry, leader, gun, vehicle, and mortar
 * cases. No value is written, so each member's number is its position, from Undefined at 0 to
 * With_OWN_VPL at 46. Inserting or reordering members shifts every number after that point. Adding
 * new members only at the end keeps the existing values.
 */
using UnityEngine;

namespace Types {
    public enum BehaviorType {
        Undefined,
        Fire,
        Rotate,
        With_Moved_Infantry_WithoutLeaders,
        Leader_Adjacent_to_MovedInfantry_Without_Leaders,
        Stay_Alone_with_broken,
        Stay_Alone_with_pinned,
        to_BrokenInfantry,
        Closer_to_Front,
        BackUp_To_VPL,
        Closer_To_Enemy_VPL,
        Assautlmove_Attacking,
        Stay_Assautlmove_Attacking,
        With_or_adjacent_to_Enemy_VPL,
        Closer_To_RFP,
        Leader_take_cover,
        Leader_go_to_Infantry,
        Leader_go_Adjacent_to_Infantry,
        Adjacent_To_UnposesdGun,
        with_unposesd_Gun,
        Stay_UpperLevel_by_Setup,
        Adjacent_To_BROKEN_Enemys,
        Can_Fire_At_Enemies,
        Adjacent_to_Can_Fire_OOL,
        Adjacent_to_Can_Fire,
        Can_See_Enemies,
        Take_cover,
        Adjacent_To_Enemy,
        Creep_Closer_to_CC,
        Advance_in_to_CC,
        /// <summary>
        /// The Vehicle_ members form one run, from Vehicle_Capture_VP at 30 to
        /// Vehicle_Can_Fire_At_Infantry_two_Hex_Range at 41.
        /// </summary>
        Vehicle_Capture_VP,
        Vehicle_Can_PointBlank_Fire_At_Infantry,
        Vehicle_Can_Fire_At_Infantry,
        Vehicle_Can_Fire_At_Tank,
        Vehicle_Can_See_Enemies,
        Vehicle_Can_See_Enemies_can_move_to,
        Vehicle_Closer_To_Front_to_unload,
        Vehicle_Unarmed_away_from_Front,
        Vehicle_Closer_To_Front_not_on_Front,
        Vehicle_Closer_To_Front,
        Vehicle_Backup_To_VPL,
        Vehicle_Can_Fire_At_Infantry_two_Hex_Range,
        /// <summary>
        /// After the vehicle run come mortar and attacking cases, starting with this member at 42.
        /// </summary>
        MortarStayToFireOnAquired,
        Can_Fire_Mortar_At_Enemies,
        Can_Fire_At_Enemies_Attacking,
        With_or_adjacent_to_EMPTY_VPL,
        With_OWN_VPL,
    }
}
