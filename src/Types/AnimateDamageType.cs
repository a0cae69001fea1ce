/*
 * Picks the damage animation to play. Every value is written out, so reordering the members leaves
 * their numbers unchanged.
 */
using UnityEngine;

namespace Types {
    public enum AnimateDamageType {
        Non = 0,
        CC = 1,
        PAATC = 2,
        Backblast = 3,
        MainGun = 4,
        Bailout = 5,
        MGBullet = 6,
        Mortar = 7,
        LATW = 8,
        Passenger = 9,
        Rout = 10,
        FT = 11,
        DC = 12,
        Grenade = 13,
    }
}
