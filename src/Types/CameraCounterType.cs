using UnityEngine;

namespace Types {
    /// <summary>
    /// Events that can move the camera to a counter, with Undefinded at 0.
    /// </summary>
    public enum CameraCounterType {
        Undefinded,
        PlayerActivate,
        Move,
        Fire,
        FirstFire,
        EndFirstFire,
        EndMove,
    }
}
