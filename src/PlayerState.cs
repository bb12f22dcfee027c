/// <summary>
/// Racer animation state. A state's number is its index in DalsarexConstant.ANIMATION_STATE and the
/// value written to the animator's playerState parameter, so the numbers follow that table. Entries
/// the code does not name (29, 30, 32, 33: Curve_Right1/2, Curve_Left1/2) are left out.
/// BonusFlyHit is a state of the companion's animator with no entry in the table, so it takes the
/// next free number; None (no state, -1 as a config value) and Invalid (parks a network racer's
/// animator) are never indexed into the table and sit below 0.
/// </summary>
public enum PlayerState
{
    Invalid = -2,
    None = -1,
    Idle = 0,
    Walk = 1,
    Running = 2,
    Jumping1st = 3,
    Jumping2nd = 4,
    AirSliding = 5,
    AirSlideDash = 6,
    NitroCore01 = 7,
    Hit01 = 8,
    Climbing = 9,
    Stumble = 10,
    Falling = 11,
    ObstacleStay = 12,
    BuffDash = 13,
    BuffSlowRun = 14,
    BuffBananaPeel = 15,
    ReadyMove = 16,
    ReadyShow = 17,
    StartRun = 18,
    FinishRaceWin = 19,
    FinishRaceLose = 20,
    AirSlideFall = 21,
    BalanceBeam = 22,
    Hit02 = 23,
    Hit03 = 24,
    NitroCore02 = 25,
    Running1 = 26,
    Running2 = 27,
    CurveRight0 = 28,
    CurveLeft0 = 31,
    Fly = 34,
    NitroCore03 = 35,
    Landing1 = 36,
    Landing2 = 37,
    ShowDead = 38,
    BossAttack = 39,
    InvertedFly = 40,
    BonusFlyHit = 41,
}
