using UnityEngine;

namespace Types {
    /// <summary>
    /// Which side, if any, a victory point marker belongs to.
    /// </summary>
    public enum EditVictoryPointMode {
        off,
        Axis,
        Allied,
    }
}
