using UnityEngine;

namespace Types {
    /// <summary>
    /// How the game is played: against the AI, hot seat, or network.
    /// </summary>
    public enum GameMode { 
        undefined,
        HumanVsAi,
        HotSeat,
        NetworkPlay,
    }
}
