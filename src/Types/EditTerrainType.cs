/*
 * Terrain brushes for the map editor. Some values are written out and the others follow in order.
 */
using UnityEngine;

namespace Types {
	public enum EditTerrainType {		
        Clear,
        Woods,
        undefined,
        StoneBuilding,
        /// <summary>
        /// Marsh is fixed at 5 and WooddenBuilding at 7, so Bridge becomes 8 and GraveYard 9.
        /// </summary>
        Marsh = 5,
        WooddenBuilding = 7,
        Bridge,
        GraveYard,
        /// <summary>
        /// Hill_1 takes the free value 4. Hill_2 starts again at 10, right after GraveYard, so no
        /// value repeats and the list runs up to Sangar at 32.
        /// </summary>
        Hill_1 = 4,
        Hill_2 = 10,
        Hill_3,
        Hill_4,
        Depression,
        Orchard,
        Rock,
        ElevationUp,
        ElevationDown,
        Grain,
        Brush,
        Debris,
        PlowedField,
        Birchs,
        Railway,
        ShellHole,
        Beach,
        Trench,
        Shore,
        ShoreObstacle,
        Scrub,
        Hamada,
        Cactus,
        Sangar,
    }
}
