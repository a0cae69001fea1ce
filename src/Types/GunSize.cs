using UnityEngine;

namespace Types {
    /// <summary>
    /// Gun barrel lengths, with undefined last.
    /// </summary>
    public enum GunSize{
        Normal,
        Long,
        VeryLong,
        Short,
        undefined
    }
}
