/// <summary>
/// Race dialogue before (Start) and after (End) a race; UIRaceTalk saves the names, so keep them.
/// </summary>
public enum TalkType
{
    Start = 0,
    End = 1,
}
