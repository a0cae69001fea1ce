using UnityEngine;

namespace Types {
    /// <summary>
    /// How long a formatted result line is: long, short, or very short.
    /// </summary>
    public enum FormatResultLineType {
        Long,
        Short,
        VeryShort,
    }
}
