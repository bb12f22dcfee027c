/// <summary>
/// Why a level race was lost, as shown by the lose panel.
/// </summary>
public enum RaceLoseType
{
    HpLimit = 0,
    TimeLimit = 1,
    TargetNotReach = 2,
}
