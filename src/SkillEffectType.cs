/// <summary>
/// What a skill does, cast from the skill config's effect type list.
/// </summary>
public enum SkillEffectType
{
    Buff = 1,
    MotorSpeed = 2,
    ObstacleType = 3,
    NitroConsume = 4,
    NitroSpeed = 5,
    NitroHp = 6,
}
