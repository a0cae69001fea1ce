using UnityEngine;

namespace Types {
    /// <summary>
    /// Hexside obstacle kinds in the editor, with undefined at 0.
    /// </summary>
    public enum EditWallsHedgesType {
        undefined,
        Wall,
        Hedge,
        Cliff,
        Bocage,
        Dune,
    }
}
