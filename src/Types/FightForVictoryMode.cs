using UnityEngine;

namespace Types {
    /// <summary>
    /// Victory modes. Mixed is fixed at 3, so OwnTwoEndZones is 4, and VictoryPoints is an alias of
    /// FightForVP at 0.
    /// </summary>
    public enum FightForVictoryMode {
        FightForVP,
        BreakThrough,
        Mixed = 3,
        OwnTwoEndZones,
        VictoryPoints = FightForVP
    }
}
