/// <summary>
/// Guide enums numbered from 0; GuideType ends with Count, 3, equal to its real members.
/// </summary>
public enum GuideShowType
{
    Dialog = 0,
    ShowArrow = 1,
    UnlockEffect = 2,
    ShowReward = 3,
}

public enum GuideTaskStatusType
{
    Init = 0,
    Process = 1,
    WaitForEnd = 2,
}

public enum GuideType
{
    WinLink = 0,
    RewardPop = 1,
    SystemOpen = 2,
    Count = 3,
}
