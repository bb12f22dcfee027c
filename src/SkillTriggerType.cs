/// <summary>
/// When a skill fires, parsed from the skill config's trigger type. TimeSec is 1: the skill list
/// under key 1 is the one polled every frame.
/// </summary>
public enum SkillTriggerType
{
    TimeSec = 1,
    HpPercent = 2,
    StartRun = 3,
    Nitro = 4,
    InAir = 5,
    TopSpeed = 6,
    Perfect = 7,
}
