/// <summary>
/// Which control layout the race UI is showing.
/// </summary>
public enum RaceUIType
{
    Default = 0,
    QTE_StartRun = 1,
    QTE_Curve = 2,
}
