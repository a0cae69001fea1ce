using UnityEngine;

namespace Types {
    /// <summary>
    /// How a map is made: loaded from a file, started new, or shifted.
    /// </summary>
    public enum CreateMapType {
        fromFile,
        NewMap,
        ShiftMap,
    }
}
