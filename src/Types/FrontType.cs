using UnityEngine;

namespace Types {
    /// <summary>
    /// Stances a front can take, from defending through to attacking.
    /// </summary>
    public enum FrontType {
        Undefined,
        ReinforceDefending,
        Defending,
        Retreating,
        Alerted,
        AllamoDefense,
        DrawFire,
        ReinforceAttacking,
        Assaulting,
        Attacking,
    }
}
