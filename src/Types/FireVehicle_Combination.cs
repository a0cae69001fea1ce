using UnityEngine;

namespace Types {
    /// <summary>
    /// Vehicle fire options as bit flags that combine with |. For example, AP | BMG gives 33.
    /// NotDefinedYet sits at bit 30, apart from every weapon bit.
    /// </summary>
    [System.Flags]
    public enum FireVehicle_Combination {
        Non = 0,
        AP = 1,
        HE_Vehicle = 2,
        HE_Infantry = 8,
        Smoke = 16,
        BMG = 32,
        TMG = 64,
        AAMG = 128,
        RMG = 256,
        PRC = 512,
        HEAT = 1024,
        MTR = 2048,
        FT_Infantry = 4096,
        FT_Vehicle = 8192,
        IFE = 16384,
        None = Non,
        NotDefinedYet = 1 << 30
    }
}
