using DG.Tweening;

/// <summary>
/// A row of the mail view. ItemsCreater calls Init with the mail, its index and, as objs[0],
/// whether the view was reopened; the row slides in, and DeleteTween slides it out once its mail
/// has been answered.
/// </summary>
public abstract class MailItemBase : UIScriptItem, IItems<MailInfoBase>, IMailItem<MailInfoBase>
{
    public MailInfoBase Info { get; set; }

    public string MailId
    {
        get { return Info != null ? Info.MailId : string.Empty; }
    }

    public void Init(MailInfoBase info, int index, object[] objs)
    {
        Info = info;
        bool isReopen = objs != null && objs.Length > 0 && objs[0] is bool && (bool)objs[0];
        Init();
        FlyInTween(index, isReopen);
    }

    /// <summary>
    /// Fills the row from Info.
    /// </summary>
    public abstract void Init();

    public void DeleteTween()
    {
        ShowFlyOut(-800, 0.5f).OnComplete(() =>
        {
            ExtensionFunction.Visible(this, false);
        });
    }

    /// <summary>
    /// Rows after index 30 show at once; the others start in turn, later when the view was reopened.
    /// </summary>
    public void FlyInTween(int index, bool isReopen)
    {
        if (index > 30)
            return;
        float startFade = isReopen ? 0.8f : 0.2f;
        ShowFadeInEffect(800,
            startFade + index * GlobalConstant.ItemFadeDelta,
            GlobalConstant.ItemDefaultEaseType,
            GlobalConstant.ItemFadeDuration);
    }

    /// <summary>
    /// The player's icon and name of a friend's mail; the blue VIP badge only for the QQ client.
    /// </summary>
    protected void ShowFriend(MailFriendApplyInfo info, UnityEngine.UI.Text nameText, UIPlayerIconItem playerIcon, BlueVipIcon blueVipIcon)
    {
        if (nameText) nameText.text = info.UserName;
        if (playerIcon) playerIcon.SetContent(info.UserIcon, info.UserId, info.VipId);
        if (blueVipIcon && GameManager.publisher == Publisher.QQClient) blueVipIcon.SetContent(info.blueVipInfo);
    }
}
