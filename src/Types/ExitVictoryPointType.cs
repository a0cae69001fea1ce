using UnityEngine;

namespace Types {
    /// <summary>
    /// Which unit kinds can score exit victory points.
    /// </summary>
    public enum ExitVictoryPointType {
        all,
        InfantryOnly,
        VehiclesOnly,
        Undefined
    }
}
