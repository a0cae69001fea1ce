/*
 * Records hex distances from one front's centre to other fronts and sums them over a candidate
 * set. GetRangeTo appends one entry per call, and getCummulatedRange later reads those entries.
 */
using System.Collections.Generic;
using UnityEngine;
using Types;
using static myFunctions.Functions;
public class FrontRangeList
{
    public FrontRangeList(Front _fromFront)
    {
        fromFront = _fromFront;
    }
    public int nCummulatedRange = 0;
    public struct FrontRange
    {
        public int nID;
        public Front toFront;
        public int nRange;
        public string sDebugName
        {
            get
            {
                return "R: " + nRange.ToString() + " " + toFront.sName;
            }
        }
    }
    public List<FrontRange> aFrontRanges = new List<FrontRange>();
    public Front fromFront;
    public void GetRangeTo(Front _toFront)
    {
        FrontRange range = new FrontRange()
        {
            nRange = hexDistance(fromFront.CenterHex, _toFront.CenterHex),
            toFront =_toFront
        };
        aFrontRanges.Add(range);
    }
    /// <summary>
    /// If fromFront is not in the set the sum is int.MaxValue; otherwise it adds the first recorded
    /// range to each front in the set, and fronts with no entry add 0. E.g. from A with ranges 3 to
    /// B and 5 to C, the set {A, B, C} gives 8.
    /// </summary>
    public void getCummulatedRange(List<Front> aFrontToMoveToCluster)
    {
        if (aFrontToMoveToCluster.Contains(fromFront) == false)
        {
            nCummulatedRange = int.MaxValue;
            return;
        }
        nCummulatedRange = 0;
        foreach (Front f in aFrontToMoveToCluster)
        {
            foreach (FrontRange range in aFrontRanges)
            {
                if (range.toFront == f)
                {
                    nCummulatedRange += range.nRange;
                    break;
                }
            }
        }
    }
}
