/*
 * Shows one invite reward box. Refresh takes an InviteBoxInfo, plays the opening animation while
 * the box is earned but not yet claimed, and picks the open or closed sprite depending on whether
 * the box has been used. Clicking an earned box sends message 6301 with the box and the friend id,
 * and passes RewardBox as the callback; RewardBox marks the box used and stops the animation.
 * Holding the button for 0.1 seconds asks the shared InviteModel to show a reward preview at the
 * box's position, and releasing it hides the preview.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// 每一个邀请宝箱，三个界面都不一样
/// </summary>
public class InviteBox : MonoBehaviour
{

    public Image BoxImg;
    public SingleUIResponse BoxBtn;
    public Text Condition;

    //打开关闭的图片
    public Sprite OpenSpr;
    public Sprite CloseSpr;

    //控制动画打开控制
    public Animator OpenAni;

    public InviteBoxInfo _boxInfo = null;

    private string friendId;
  

    void Start()
    {
        
    }

    /// <summary>
    /// 刷新之后可用
    /// </summary>
    public void Refresh(InviteBoxInfo BoxInfo, string friendId) {
        _boxInfo = BoxInfo;

        // Example: Got true and Used false animates the box. Once Used is true, the box stays
        // still and shows OpenSpr.
        bool isOpen = BoxInfo.Got && (!BoxInfo.Used);
        AniOpen(isOpen);
        //首先设置图片材质
        RefreshBoxImg();

        this.friendId = friendId;

        //点击这个礼品
        if (BoxInfo.Got)
        {               
            BoxBtn.AddEvent(()=> { 
                Message_InvitationFriend.SendMessageInvite(6301, _boxInfo, this.friendId,
                     new UnityEngine.Events.UnityAction(RewardBox));            
                 }, EventTriggerType.PointerClick);
        }

        //预览礼品
        SetBtnEvent(_boxInfo.Rewards);
    }

    public void SetBtnEvent(List<RewardLocalBase> list)
    {
        InviteModel model = GameManager._Player.GetInvite();

        BoxBtn.SetLongResponseEvt(0.1f, () =>
        {
            model.ViewAction(InviteActType.RewardPreview, list, transform.position);
        },
        () => {
            model.ViewAction(InviteActType.RewardPreviewOver);

        });

    }

    /// <summary>
    /// 领取宝箱
    /// </summary>
    public void RewardBox()
    {
        //刷新
        _boxInfo.Used = true;

        RefreshBoxImg();

        AniOpen(false);
    }

  

    //刷新宝箱贴图
    public void RefreshBoxImg() {

        if (_boxInfo == null)
            return;

        bool open = _boxInfo.Used;

        BoxImg.overrideSprite = open ? OpenSpr : CloseSpr;
        BoxImg.SetNativeSize();
    }

    //开启关闭动画
    public void AniOpen(bool open)
    {
        OpenAni.SetBool("Open", open);
    }
}
