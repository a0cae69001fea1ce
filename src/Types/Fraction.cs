using UnityEngine;

namespace Types {
    /// <summary>
    /// The sides in a game, including Neutral at 0 and Undefined.
    /// </summary>
    public enum Fraction { 
        Neutral,
        Allied,
        Axis,
        Undefined,
    }
}
