/*
 * Ammo levels, with Undefinde at 0 as the default.
 */
using UnityEngine;

namespace Types {
    public enum AmmoLevelType {
        Undefinde,
        Low,
        Normal,
        Max,
    }
}
