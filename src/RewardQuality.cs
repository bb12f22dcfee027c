/// <summary>
/// Q1 (0, the default) is an ordinary reward; Q2 (1) a senior one: permanent avatars and cores.
/// </summary>
public enum RewardQuality
{
    Q1 = 0,
    Q2 = 1,
}
