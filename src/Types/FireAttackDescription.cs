/*
 * Carries the figures of one fire attack against a target hex; the constructor sets only the hex,
 * and every other field is filled in by the caller afterwards.
 */
using UnityEngine;

namespace Types
{
    public class FireAttackDescription
    {
        public float firePower;
        public float fPercent;
        public bool bWallVehicle;
        public bool bIntensive;
        public bool bCanFire;
        public Target_VCAarmor Target_VCAarmor;
        public Target_TCAarmor Target_TCAarmor;
        public Hex targetHex;
        public int nCase;
        public int nFinalToHit;
        public int FinalToKill;
        public string sDebug = "";

        public FireAttackDescription(Hex h)
        {
            targetHex = h;
        }
        public string sDebugString()
        {
            // A null hex still yields a readable line, with the percent formatted to three
            // decimals, e.g. 0.5 gives NULL! 0.500 under a culture that uses a dot.
            if (targetHex == null)
            {
                return "NULL! " + this.fPercent.ToString("F3");
            }
            return targetHex.sName + " " + this.fPercent.ToString("F3");
        }
    }
}
