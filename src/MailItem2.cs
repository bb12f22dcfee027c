using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A stamina mail from a friend: either the friend sent stamina to take (Recive) or asks for some
/// (GiveTo); agree takes or gives it, ignore drops the mail.
/// </summary>
public class MailItem2 : MailItemBase
{
    public Text Name;
    public UIPlayerIconItem PlayerIcon;
    public BlueVipIcon blueVipIcon;
    public GameObject ReceiveTip;
    public GameObject GiveTip;
    public SingleUIResponse AgreeBtn;
    public SingleUIResponse IgnoreBtn;

    public override void Init()
    {
        MailFriendGiftInfo info = (MailFriendGiftInfo)Info;
        ShowFriend(info, Name, PlayerIcon, blueVipIcon);
        bool isReceive = info.GiveReciveType == MailGiveReciveType.Recive;
        if (ReceiveTip) ReceiveTip.SetActive(isReceive);
        if (GiveTip) GiveTip.SetActive(!isReceive);
        AgreeBtn.ResetEvent(() => { Message_Mail.SendGiftMail(MailOpType.Agree, DeleteTween, MailId); });
        IgnoreBtn.ResetEvent(() => { Message_Mail.SendGiftMail(MailOpType.Ignore, DeleteTween, MailId); });
    }
}
