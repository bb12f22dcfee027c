/*
 * Shows one incoming friend entry with its toggle preselected. Entries with IsApplyVit set are
 * hidden instead, though Info is still stored.
 */
using UnityEngine;
using UnityEngine.UI;



public class FriendAskItem : MonoBehaviour, IItems<FriendInfo>
{
    public Text NameText;
    public Toggle Tog;

    public FriendInfo Info;

    public UIPlayerIconItem PlayerIcon;

    public void Init(FriendInfo info, int index, params object[] objs)
    {
        Info = info;
        if (info.IsApplyVit)
        {
            this.Visible( false);
            return;
        }
        NameText.text = info.UserName;
        Tog.isOn = true;
        PlayerIcon.SetContent(Info.UserIcon, Info.UserId, Info.VipId, null);
        // The blue VIP badge is set only for the QQClient publisher.
        if (GameManager.publisher == Publisher.QQClient) PlayerIcon.blueVipIcon.SetContent(info.blueVipInfo);
    }
}
