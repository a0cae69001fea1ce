/*
 * Kinds of fire and smoke effects, with undefinde at 0.
 */
using UnityEngine;

namespace Types { 
    public enum FireSmokeType 
    {
        undefinde,
		FlameSetup,		
		Blaze,	
		BurningWreckSmoke,
		SmokeShell,
		DispenserSmoke,
		Flame,
		DriftingBlazeSmoke,
		DriftingBurningWreckSmoke,
    }
}
