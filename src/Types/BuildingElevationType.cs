using UnityEngine;

namespace Types {
    /// <summary>
    /// Building heights 1 to 3, with Undefined at -1. The default value 0 has no name.
    /// </summary>
    public enum BuildingElevationType {
        Undefined = -1,
        Building_1 = 1,
        Building_2 = 2,
        Building_3 = 3,
    }
}
