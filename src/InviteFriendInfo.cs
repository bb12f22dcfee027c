/*
 * Holds one invited friend's display data and four reward boxes with ids 1 to 4. The constructor
 * fills each box's Rewards from ConfigDataModel by its id, so that config must be loaded before
 * any friend is built.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 邀请好友信息
/// </summary>
public class InviteFriendInfo {

    public string Id;

    public string Icon;

    public int VipId;

    public string Name;

    public int Rate;

    public QQBlueVipInfo blueVipInfo;

    //Boxes
    public InviteBoxInfo[] Boxes = new InviteBoxInfo[4];

	public InviteFriendInfo () {
        for (int i = 0; i < Boxes.Length; i++)
        {
            Boxes[i] = new InviteBoxInfo();
            Boxes[i].Id = i + 1;
            Boxes[i].Rewards.Clear();
            var data = ConfigDataModel.getInstance().GetInviteReward(Boxes[i].Id);
            for (int j = 0; j < data.Count; j++)
            {
                Boxes[i].Rewards.Add(data[j]);
            }
        } 
    }

}
public class InviteBoxInfo{ 
    public int Id;
    public bool Used;
    /// <summary>
    /// Used and Got start false, so a new box is neither earned nor claimed.
    /// </summary>
    public bool Got;
    public List<RewardLocalBase> Rewards = new List<RewardLocalBase>();
    public InviteBoxInfo() { 
    }
}
