using UnityEngine;

namespace Types {
    /// <summary>
    /// Infantry fire options as bit flags, so several can be combined. For example, Adjacent | MG
    /// gives 9. Non is 0, and NotDefinedYet uses bit 30 (1073741824) so it never overlaps a real
    /// option.
    /// </summary>
    [System.Flags]
    public enum FireInfantry_Combination {
        Non = 0,
        Adjacent = 1,
        NormalRange = 2,
        LongRange = 4,
        MG = 8,
        LATW = 16,
        MTR = 32,
        Smoke = 64,
        FT_Infantry = 128,
        FT_Vehicle = 256,
        Sniper = 512,
        DC_Infantry = 1024,
        None = Non,
        NotDefinedYet = 1 << 30
    }
}
