using UnityEngine;

namespace Types {
    /// <summary>
    /// Calendar months. Each MonthN member has the value N, so a month number from 1 to 12 casts
    /// straight to it. The default value 0 has no name.
    /// </summary>
    public enum DateMonthType {
        Month1 = 1,
        Month2 = 2,
        Month3 = 3,
        Month4 = 4,
        Month5 = 5,
        Month6 = 6,
        Month7 = 7,
        Month8 = 8,
        Month9 = 9,
        Month10 = 10,
        Month11 = 11,
        Month12 = 12,
    }
}
