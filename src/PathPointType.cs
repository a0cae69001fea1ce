/// <summary>
/// Kind of a point on a movement path; the spline triggers act on it.
/// </summary>
public enum PathPointType
{
    StartHex,
    EnterHex,
    CenterHex,
    LeaveHex,
    PreRotation,
    End,
    Wall
}
