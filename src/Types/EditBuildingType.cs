using UnityEngine;

namespace Types {
    /// <summary>
    /// Building material choices in the editor, with undefined at 0.
    /// </summary>
    public enum EditBuildingType {
        undefined,
        Wodden,
        Stone,
    }
}
