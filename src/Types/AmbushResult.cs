/*
 * Says whether there was an ambush and, if so, which side made it.
 */
using UnityEngine;

namespace Types {
    public enum AmbushResult { 
        noAmbush,
        AlliedAmbush,
        AxisAmbush,
    }
}
