using UnityEngine;

namespace Types {
    /// <summary>
    /// Which building levels are hidden, from all shown to roof off.
    /// </summary>
    public enum BuildingLevelState {
        allOn,
        SecondLevelOff,
        FirstLevelOff,
        RoofOff,
    }
}
