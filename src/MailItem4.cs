using UnityEngine.UI;

/// <summary>
/// A friend's level-unlock mail. A request (IsAsk) can be agreed or ignored; otherwise the mail only
/// tells of a friend's answer and its agree button just clears it.
/// </summary>
public class MailItem4 : MailItemBase
{
    public Text Name;
    public Text LevelText;
    public UIPlayerIconItem PlayerIcon;
    public SingleUIResponse AgreeBtn;
    public SingleUIResponse IgnoreBtn;

    public override void Init()
    {
        MailUnlockInfo info = (MailUnlockInfo)Info;
        ShowFriend(info, Name, PlayerIcon, null);
        if (LevelText)
        {
            ConfigDataModel config = ConfigDataModel.getInstance();
            LevelText.text = config.ContianLevelInfo(info.LevelId)
                ? config.GetLevelInfo(info.LevelId).levelName.GetLanguage()
                : string.Empty;
        }
        IgnoreBtn.Visible(info.IsAsk);
        AgreeBtn.ResetEvent(() => { Message_Mail.SendUnlockMail(MailOpType.Agree, MailId, DeleteTween); });
        IgnoreBtn.ResetEvent(() => { Message_Mail.SendUnlockMail(MailOpType.Ignore, MailId, DeleteTween); });
    }
}
