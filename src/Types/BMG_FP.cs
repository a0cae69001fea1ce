/*
 * Firepower levels where each FP_n member has the value n, from 0 to 4.
 */
using UnityEngine;

namespace Types {
    public enum BMG_FP {
        FP_0 = 0,
        FP_1 = 1,
        FP_2 = 2,
        FP_3 = 3,
        FP_4 = 4,
    }
}
