using UnityEngine;

namespace Types {
    /// <summary>
    /// The unit categories offered in the scenario editor.
    /// </summary>
    public enum EditScenarioContentType {
        Vehicle,
        Infantry,
        SmallWeapon,
    }
}
