/*
 * Moves a turret armor factor up or down, or keeps it normal.
 */
using UnityEngine;

namespace Types {
    public enum AromrFactorTurretModificator {
        Normal,
        Up,
        Down,
    }
}
