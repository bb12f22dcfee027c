/// <summary>
/// A notice with title, content and URL; the base class holds the tab, the jump type and a button
/// flag that defaults to true.
/// </summary>
public class SysNoticeInfo : SysNoticeInfoBase
{
	public string Title;
	public string Content;
	public string URL;
}


public class SysNoticeInfoBase
{
	public SysNoticeTabType TabType;
	public SysNoticeJumpType JumpType;
	public bool HaveBtn = true;
}
