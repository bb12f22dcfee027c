/// <summary>
/// What a QTE result was graded for.
/// </summary>
public enum QTEInfoType
{
    StartRun = 0,
    Obstacle = 1,
    SlideDash = 2,
    Curve = 3,
}
