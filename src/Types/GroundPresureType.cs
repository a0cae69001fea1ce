using UnityEngine;

namespace Types {
    /// <summary>
    /// Ground pressure classes, with Normal at 0.
    /// </summary>
    public enum GroundPresureType {
        Normal,
        L,
        H,
    }
}
