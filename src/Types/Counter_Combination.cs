using UnityEngine;

namespace Types {
    /// <summary>
    /// The kinds of units a stack of counters can hold together.
    /// </summary>
    public enum Counter_Combination {
        Non,
        Vehicle,
        Infantry,
        InfantryAndGun,
        Gun
    }
}
