using UnityEngine;

namespace Types {
    /// <summary>
    /// Road and stream kinds you can draw, with undefined at 0.
    /// </summary>
    public enum EditRoadsType {
        undefined,
        Dirt,
        Path,
        Stream,
    }
}
