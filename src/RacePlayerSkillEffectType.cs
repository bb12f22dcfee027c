/// <summary>
/// Skill FX kinds (the fxType of the skill config) passed to PlayerSkillController.DoSkillFXStart/Stop,
/// which take the plain int.
/// </summary>
public static class RacePlayerSkillEffectType
{
    public const int Offense = 1;
}
