using UnityEngine;

namespace Types {
    /// <summary>
    /// Fire doctrines, from holding fire to firing at everything.
    /// </summary>
    public enum DoctrineType {
        CeaseFire,
        AllFire,
        FFMO_Fire,
    }
}
