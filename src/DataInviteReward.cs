using System;
using System.Collections.Generic;
using System.Security;

/// <summary>
/// Reward box of the invite-friends page. Rows are in box order.
/// </summary>
public class DataInviteReward
{
    public int BoxId;
    public List<RewardLocalBase> Rewards = new List<RewardLocalBase>();

    public void initWithXml(SecurityElement child)
    {
        BoxId = int.Parse(child.Attribute("invite_box_id"));
        // invite_ui_reward is "type_id_num" joined by commas.
        string reward = child.Attribute("invite_ui_reward");
        Rewards = string.IsNullOrEmpty(reward)
            ? new List<RewardLocalBase>()
            : new RewardLocalCollection(reward).GetRwdListSimple();
    }
}
