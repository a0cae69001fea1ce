using UnityEngine;

namespace Types {
    /// <summary>
    /// The map editor's mode: terrain, hexside, or elevation.
    /// </summary>
    public enum DesignMode {
        TerrainMode,
        HexsideMode,
        ElevationMode,
    }
}
