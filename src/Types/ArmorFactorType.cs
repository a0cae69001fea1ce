/*
 * Front armor factors. Each AF_n member has the value n, so casting to int gives the factor, and
 * AF_unprotected stands apart at 99.
 */
using UnityEngine;

namespace Types {
    public enum ArmorFactorType {
        AF_0 = 0,
        AF_1 = 1,
        AF_2 = 2,
        AF_3 = 3,
        AF_4 = 4,
        AF_6 = 6,
        AF_8 = 8,
        AF_11 = 11,
        AF_14 = 14,
        AF_18 = 18,
        AF_26 = 26,
        AF_unprotected = 99,
    }
}
