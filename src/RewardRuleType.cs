/// <summary>
/// Which reward rules the PopRule screen lists.
/// </summary>
public enum RewardRuleType
{
    Ladder = 0,
    World = 1,
    Friend = 2,
}
