/// <summary>
/// Finish grade of a level race, cast from the star count (0 to 3) of the result reply.
/// </summary>
public enum RaceResultFinishType
{
    Lose = 0,
    Buzzer = 1,
    Good = 2,
    Perfecct = 3,
}
