/// <summary>
/// Which result window a finished race opens.
/// </summary>
public enum RaceResultWndType
{
    Null = 0,
    EndLessRaceWin = 1,
    PVPRaceWin = 2,
    PVPRaceLose = 3,
    LadderRaceWin = 4,
    LadderRaceLose = 5,
    TimeRaceWin = 6,
    TimeRaceLose = 7,
    SpeedRaceWin = 8,
    SpeedRaceLose = 9,
    NormalRaceWin = 10,
    NormalRaceLose = 11,
    ScoreRaceWin = 12,
}
