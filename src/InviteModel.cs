/*
 * Holds the invite state shared through GameManager._Player.GetInvite(): the friend list, the
 * binding flag and whether a reward waits to be claimed. Item scripts call ViewAction, which
 * forwards to whatever handler InviteView registered in _ModelViewAction, and does nothing if none
 * is set.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 邀请数据的总数据
/// </summary>
public class InviteModel  {

    /// <summary>
    /// 数据加载完成
    /// </summary>
    public bool Inited = false;
    //是否被绑定
    public bool IsRepay = false;
    //当前信息
    public List<InviteFriendInfo> InviteFriendInfos = new List<InviteFriendInfo>();
    //New:是否显示红点
    public bool HasBox = false;

    //提供给外界的方法
    public UnityEngine.Events.UnityAction<InviteActType, object[]> _ModelViewAction { private get; set; }

    public void ViewAction(InviteActType type, params object[] objs)
    {
        if (_ModelViewAction != null)
        {
            _ModelViewAction(type, objs);
        }
    }

    //检查是否有待领取的礼品
    public void CheckHasReward() {
        // HasBox turns true at the first box that is earned but not claimed, and turns false only
        // after every box has been checked.
        for (int i = 0; i < InviteFriendInfos.Count; i++)
        {
            if (InviteFriendInfos.ContianIndex(i) && InviteFriendInfos[i] != null && InviteFriendInfos[i].Boxes != null)
            {
                //如果有一个领取了但是没有领取奖励
                foreach (var item in InviteFriendInfos[i].Boxes)
                {
                    if (item.Got && (!item.Used)) {
                        HasBox = true;
                        return;
                    }
                }
            }
        }
        HasBox = false;
    }

}
