/*
 * Elevation levels with fixed values, where several names share 0.
 */
using UnityEngine;

namespace Types {
    public enum ElevationType {
        /// <summary>
        /// Undefined is 8 rather than 0, so the default value is Zero.
        /// </summary>
        Undefined = 8,
        Zero = 0,
        Hill_1 = 1,
        Hill_2 = 2,
        Hill_3 = 3,
        Hill_4 = 12,
        Depression = 7,
        /// <summary>
        /// Ground, Flat, NoElevation, Low and Sea are aliases of Zero, so they all compare equal to
        /// it.
        /// </summary>
        Ground = Zero,
        Flat = Zero,
        NoElevation = Zero,
        Low = Zero,
        Sea = Zero,
        m20 = 13,
        m40 = 14,
        m60 = 15
    }
}
