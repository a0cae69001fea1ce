using UnityEngine;

namespace Types {
    /// <summary>
    /// War years, each stored as the two-digit number in its name (39 to 45).
    /// </summary>
    public enum DateYearType {
        Year39 = 39,
        Year40 = 40,
        Year41 = 41,
        Year42 = 42,
        Year43 = 43,
        Year44 = 44,
        Year45 = 45,
    }
}
