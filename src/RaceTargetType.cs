/// <summary>
/// Level goal ids (target_id of DataTarget), posted as RACE_TARGET_PREFIX + id. DisToEnd is the run
/// time goal 1 that time races refresh every other frame.
/// </summary>
public enum RaceTargetType
{
    DisToEnd = 1,
    Nitro = 2,
    Curve = 3,
    Slide = 4,
    Score = 5,
    Combo = 7,
    Perfect = 8,
    Cool = 9,
    Shoe = 17,
    BigMario = 18,
    MaxSpeeding = 19,
    FireCircle = 20,
}
