/// <summary>
/// Ring node neighbours, numbered as RingNode.getMpsPathInfantry counts them.
/// </summary>
public enum HexSideDirection
{
    NO = 0,
    O_ = 1,
    SO = 2,
    SW = 3,
    W_ = 4,
    NW = 5,
    Up = 6,
    Down = 7
}
