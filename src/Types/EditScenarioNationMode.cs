using UnityEngine;

namespace Types {
    /// <summary>
    /// The nations you can pick in the scenario editor.
    /// </summary>
    public enum EditScenarioNationMode {
        German,
        Russian,
        American,
    }
}
