/*
 * Lists the outcomes an aiming result can have, from KIA to Stun.
 */
using UnityEngine;

namespace Types {
    public enum AimingDialogResutlType {
        KIA,
        Halfsquaded,
        Broken_Desperate,
        Pin ,
        Wounded ,
        Stun,
    }
}
