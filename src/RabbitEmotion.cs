/// <summary>
/// Race emotions, passed as ints to PlayerEmotion: each value is a face of its 4 x 2 grid. 0 is the
/// resting face, 5 the win face and 7 the lose face (as PlayerEmotion uses them), 6 the shocked face
/// it shows at an obstacle.
/// </summary>
public enum RabbitEmotion
{
    PerfectObstacle = 1,
    TongXing = 2,
    NitroStart = 3,
    NitroCrager = 4,
    Exceed = 5,
    FailObstacle = 6,
    MarioEnd = 7,
}
