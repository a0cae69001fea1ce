/*
 * Sorts the active units by kind, with push-able guns kept apart from fixed guns.
 */
using UnityEngine;

namespace Types {
    public enum ActiveUnitsType {
        Non,
        Infantry,
        Vehicle,
        GunCanBePushed,
        GunCanNotBePushed,
        GunCanBePushed_andInfantry,
    }
}
