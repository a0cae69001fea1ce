/*
 * Records hex distances from one fromCounter to other counters and sums them over a chosen group.
 * GetRangeTo must be called for each target first, because getCummulatedRange adds only ranges
 * already stored in aCounterRanges. A group member with no stored range adds nothing to the sum.
 */
using System;
using System.Collections.Generic;
using Types;

namespace myFunctions
{
    public class CounterRangeList
    {
        public List<CounterRange> aCounterRanges = new();
        public int nCummulatedRange;

        public Counter fromCounter;

        public struct CounterRange
        {
            public Counter toCounter;
            public int nID;
            public int nRange;

            public string sDebugName
            {
                get
                {
                    return "R: " + nRange + " " + toCounter.sDebugName;
                }
            }
        }

        public CounterRangeList(Counter _fromCounter)
        {
            this.fromCounter = _fromCounter;
        }

        // get the range between the fromCounter and another counter
        public void GetRangeTo(Counter _toCounter)
        {
            CounterRange cr = new CounterRange();
            cr.nRange = Functions.hexDistance(fromCounter.actualCounterHex, _toCounter.actualCounterHex);
            cr.toCounter = _toCounter;
            aCounterRanges.Add(cr);
        }

        
        public void getCummulatedRange(List<Counter> aCounterToMoveToFronts)
        {
            // When fromCounter is not in the group, the sum becomes int.MaxValue and no ranges are
            // added.
            if (!aCounterToMoveToFronts.Contains(this.fromCounter))
            {
                nCummulatedRange = int.MaxValue;
                return;
            }
            
            nCummulatedRange = 0;

            foreach (Counter c1 in aCounterToMoveToFronts)
            {
                // Only the first stored range to each member counts, so repeated GetRangeTo calls
                // do not double it; ranges 2 and 5 to two members give 7.
                foreach (CounterRange cr in aCounterRanges)
                {
                    if (cr.toCounter == c1)
                    {
                        nCummulatedRange += cr.nRange;
                        break;
                    }
                }
            }
        }
    }
}
