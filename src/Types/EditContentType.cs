using UnityEngine;

namespace Types {
    /// <summary>
    /// The content classes the map editor works on, with undefined last.
    /// </summary>
    public enum EditContentType { 
        Terrain,
        Buildings,
        WallsHedges,
        Elevation,
        Road,
        Deko,
        Railway,
        undefined
    }
}
