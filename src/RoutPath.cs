/*
 * Holds a candidate route to RoutTarget, sortable by score, and picks its furthest hex that is not
 * overstacked.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class RoutPath : System.IComparable<RoutPath>
{
    public List<Hex> aRoutPathToHexInSix = new List<Hex>();
    public int nCompare, nHexInterdicted;
    public Hex RoutTarget, HexInSix;
    public bool bCanReachTarget, bOverstacked;

    public int CompareTo(RoutPath that)
    {
        // Reversed operands give descending order: scores 5 and 3 sort as 5, then 3.
        return that.nCompare.CompareTo(this.nCompare);
    }
    public bool GetLastNotOverstacked(Types.Fraction _Fraction, int nSMCs, int nMMCs)
    {
        // Scans from the path's end; skipped overstacked hexes set bOverstacked, and an empty or
        // fully overstacked path returns false.
        for (int i = aRoutPathToHexInSix.Count - 1; i >= 0; i--)
        {
            Hex h = aRoutPathToHexInSix[i];
            if (!h.bOverstacked(_Fraction, nSMCs, nMMCs))
            {
                HexInSix = h;
                return true;
            }
            else
            {
                bOverstacked = true;
            }
        }
        return false;
    }
}
