using UnityEngine;

namespace Types {
    /// <summary>
    /// Possible outcomes of a battle event, where eNone is an alias of NoEffect.
    /// </summary>
    public enum HeadOfBattleResult {
        NoEffect,
        Hero,
        BattleHardening,
        BattleHardening_Hero,
        Berserk,
        Surrender,
        eNone = NoEffect
    }
}
