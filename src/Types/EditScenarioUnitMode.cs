using UnityEngine;

namespace Types {
    /// <summary>
    /// The unit kinds you can place in the scenario editor.
    /// </summary>
    public enum EditScenarioUnitMode {
        Vehicle,
        Infantry,
        Gun,
    }
}
