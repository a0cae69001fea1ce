using UnityEngine;

namespace Types {
    /// <summary>
    /// The scenario editor's placement modes, covering units, victory markers, fires,
    /// reinforcements, unit states, and AI setup. Numbers follow member order.
    /// </summary>
    public enum EditScenarioUnitSpecialMode {
        Units,
        Victory,
        Special,
        Bomb,
        Schuerzen,
        AIGunSetup,
        SmallWeapons,
        Fire,
        Blaze,
        Reinforecements,
        Broken,
        Immobilized,
        AI_HIP_InfantrySetup,
        ExitArrow,
        UnManGun,
        Fanatic,
    }
}
