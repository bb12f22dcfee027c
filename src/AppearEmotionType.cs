/// <summary>
/// Face shown when a companion model appears; the value is a face index of PlayerEmotion's 4 x 2
/// grid (0 is the resting face, so Start uses 1).
/// </summary>
public enum AppearEmotionType
{
    Start = 1,
}
