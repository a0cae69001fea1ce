using UnityEngine;

namespace Types {
    /// <summary>
    /// Unit filters in the garage view. HalfTrack is 3, so value 2 names nothing. Inf and MMC are
    /// aliases of Leader (8) and Squad (7), while Ldr is a separate member at 12.
    /// </summary>
    public enum GarageUnitMode {
        Tank,
        AssaultGun,
        HalfTrack = 3,
        ArmoredCar,
        Truck,
        Gun,
        Squad,
        Leader,
        SW,
        Vehicle,
        SF,
        Ldr,
        Inf = Leader,
        MMC = Squad
    }
}
