/*
 * Fills one row of the invite list with a friend's icon, name, progress slider and reward boxes.
 * When there is no friend, NoPlayer and SetBtnDefultEvent turn the row into a placeholder instead.
 * Init routes each InviteBoxInfo to the InviteBox at list position Id minus one, then gives every
 * box still lacking info a closed state and a tip on click. Start sets each box's condition label
 * from the language ids tip_invite_level_1 onward.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 邀请得到的好友，脱卸到panel里去显示物体
/// </summary>
public class InviteFriendItem : MonoBehaviour, IItems<InviteFriendInfo>
{
    public Text Name;
    public Text NoInvite;
    public GameObject PlayerPanel;
    public UIPlayerIconItem PlayerIcon;
    public Slider TargetSlider;
    public Sprite NoPlayerIcon;
    public BlueVipIcon blueVipIcon;

    //三个宝箱
    public List<InviteBox> Boxes = new List<InviteBox>();
    //进度条应该表示的位置
    List<float> sliderPer = new List<float>(){ 
        0,0.28f,0.5f,0.71f,1,
    };

    void Start() {
        InitAllBoxString();
    }

    public void Init(InviteFriendInfo info, int index, object[] obj) {      
        ExtensionFunction.Visible(PlayerPanel, true);
        ExtensionFunction.Visible(NoInvite, false);

        //头像
        this.PlayerIcon.SetContent(info.Icon, info.Id, info.VipId);

        //名字
        Name.text = info.Name;
        //进度条
        TargetSlider.value = sliderPer.ContianIndex(info.Rate) ? sliderPer[info.Rate] : 0;
        //宝箱数量
        InitBox(info.Boxes, info);
    }

    private void InitBox(InviteBoxInfo[] list,InviteFriendInfo info) {
        //刷新
        for (int i = 0; i < list.Length; i++) {
            // Ids 1 to 4 from InviteFriendInfo need four entries in Boxes, or indexing throws.
            int id = list[i].Id - 1;
            Boxes[id].Refresh(list[i], info.Id);
        }

        for (int i = 0; i < Boxes.Count; i++)
        {
            if (Boxes[i]._boxInfo == null) {
                Boxes[i].AniOpen(false);
                Boxes[i].BoxBtn.AddEvent(() => {
                GameManager.DynamicWin.ShowTips("还未获得宝箱！");
            }, EventTriggerType.PointerClick);
            }
        }

    }
    //没有玩家
    public void NoPlayer() {
        ExtensionFunction.Visible(PlayerPanel, false);
        ExtensionFunction.Visible(NoInvite, true);
        if (NoPlayerIcon)
        {
            PlayerIcon.icon.overrideSprite = NoPlayerIcon;
        }
        TargetSlider.value = 0;
    }

    /// <summary>
    /// 设置默认值
    /// </summary>
    public void SetBtnDefultEvent() {
        var data = ConfigDataModel.getInstance().GetInviteDatas();

        // Stops at the shorter of the two lists, so boxes beyond the config count get no preview
        // here.
        for (int i = 0; i < Boxes.Count && i < data.Count; i++)
        {
            Boxes[i].SetBtnEvent(data[i].Rewards);
        }
    }

    /// <summary>
    /// 初始化宝箱的提示
    /// </summary>
    private void InitAllBoxString() {
        for (int i = 0; i < Boxes.Count; i++)
        {
            Boxes[i].Condition.text = ConfigDataModel.getInstance().GetBpWordById("tip_invite_level_" + (i + 1));
        }
    }
}
