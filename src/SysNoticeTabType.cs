/// <summary>
/// A notice's content kind, from the digit before '|' in its content ("1|pic" is a local picture);
/// content with no prefix is text.
/// </summary>
public enum SysNoticeTabType
{
    Text = 0,
    LocalImg = 1,
    UrlImg = 2,
}
