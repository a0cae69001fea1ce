using UnityEngine;

namespace Types {
    /// <summary>
    /// Building floors, where Undefined is an alias of undefined at 0.
    /// </summary>
    public enum BuildingLevelType {
        undefined,
        GroundFloor,
        FirstLevel,
        SecondLevel,
        Roof,
        Undefined = undefined
    }
}
