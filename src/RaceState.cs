/// <summary>
/// Phase of the race, in the order RaceScene goes through them.
/// </summary>
public enum RaceState
{
    None = 0,
    SceneShow = 1,
    ReadyMove = 2,
    ReadyShow = 3,
    ReadyPose = 4,
    ReadyCountDown = 5,
    Racing = 6,
    RaceEnd = 7,
}
