/// <summary>
/// The byte after each notice's content: Url and Jump carry one more string.
/// </summary>
public enum SysNoticeMsgType
{
    NoBtn = 0,
    Url = 1,
    Jump = 2,
    Reward = 3,
}
