/*
 * Shows one recommended player. Init fades the row in, staggered by index, and binds a profile
 * request to the background. The Add button sends a friend application, then flies the row out and
 * hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class FriendAddItem : UIScriptItem, IItems<FriendInfoBase>
{
    public Text Name;
    public SingleUIResponse AddBtn;

    public FriendInfoBase Info;

    public UIPlayerIconItem PlayerIcon;

    public Button BgBtn;

    public BlueVipIcon blueVipIcon;

    public void Init(FriendInfoBase info, int index, params object[] obj)
    {
        // The delay is (index + 1) * 0.1 s, so the third row (index 2) starts at 0.3 s.
        ShowFadeInEffect(400, (index + 1) * 0.1f, GlobalConstant.ItemDefaultEaseType, GlobalConstant.ItemFadeDuration, false);
 
        Info = info;
        Name.text = Info.UserName;
        PlayerIcon.SetContent(Info.UserIcon, Info.UserId, Info.VipId, null);
        BgBtn.AddEvent(() =>
        {
            Message_Player.SendPlayerInfoMessage(Info.UserId);
        });

        AddBtn.AddEvent(() =>
        {
            Message_Friend.FriendApply(Info.ShortId);
            this.ShowFlyOut(-400, 0.5f).OnComplete(() =>
            {
                this.Visible( false);
            });
        }, UnityEngine.EventSystems.EventTriggerType.PointerClick);

        // The blue VIP badge is filled only for the QQClient publisher.
        if (GameManager.publisher == Publisher.QQClient) blueVipIcon.SetContent(info.blueVipInfo);
    }
}
