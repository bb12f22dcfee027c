using UnityEngine.UI;

/// <summary>
/// A friend request in the mail view: agree or ignore it.
/// </summary>
public class MailItem1 : MailItemBase
{
    public Text Name;
    public UIPlayerIconItem PlayerIcon;
    public BlueVipIcon blueVipIcon;
    public SingleUIResponse AgreeBtn;
    public SingleUIResponse IgnoreBtn;

    public override void Init()
    {
        ShowFriend((MailFriendApplyInfo)Info, Name, PlayerIcon, blueVipIcon);
        // The row slides out only once the server has accepted the answer.
        AgreeBtn.ResetEvent(() => { Message_Mail.SendApplyMail(MailOpType.Agree, DeleteTween, MailId); });
        IgnoreBtn.ResetEvent(() => { Message_Mail.SendApplyMail(MailOpType.Ignore, DeleteTween, MailId); });
    }
}
