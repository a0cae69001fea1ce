using UnityEngine;

namespace Types {
    /// <summary>
    /// What the hex cursor shows the player can do in the hovered hex.
    /// </summary>
    public enum HexCursorActionType{
        CanNotDoAnything,
        CanMove,
        CanAttack,
        ShowOrder,
        MapEdit

    }
}
