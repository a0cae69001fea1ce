using UnityEngine;

namespace Types {
    /// <summary>
    /// Decoration kinds, where NotSet is an alias of undefined at 0.
    /// </summary>
    public enum DekoType {
        undefined,
        Center,
        Grass,
        Mast,
        NotSet = undefined
    }
}
