using UnityEngine;

namespace Types {
    /// <summary>
    /// Firepower levels where each FP_n member's value equals n, with gaps between them.
    /// </summary>
    public enum CMG_FP {
        FP_0 = 0,
        FP_2 = 2,
        FP_3 = 3,
        FP_4 = 4,
        FP_5 = 5,
        FP_6 = 6,
        FP_8 = 8,
        FP_12 = 12,
    }
}
