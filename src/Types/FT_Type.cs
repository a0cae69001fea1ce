using UnityEngine;

namespace Types {
    /// <summary>
    /// Flamethrower kinds, numbered 0 to 3. These values differ from the FT_ members of GunType, so
    /// convert between the two by name, not by cast.
    /// </summary>
    public enum FT_Type
    {
        Non,
        FT_24,
        FT_30,
        FT_32,
    }
}
