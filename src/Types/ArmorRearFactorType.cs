/*
 * Rear armor factors with fixed values. A cast to int yields the written value, not the number in
 * the name, and AF_unprotected is 99.
 */
using UnityEngine;

namespace Types {
    public enum ArmorRearFactorType {
        AF_0 = 0,
        AF_1 = 1,
        AF_2 = 2,
        AF_3 = 3,
        AF_7 = 5,
        AF_8 = 7,
        AF_10 = 10,
        AF_13 = 13,
        AF_17 = 17,
        AF_unprotected = 99,
    }
}
