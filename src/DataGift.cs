using System;
using System.Collections.Generic;
using System.Security;

/// <summary>
/// Gift box: name, icon and contents.
/// </summary>
public class DataGift
{
    public int giftId;
    public string giftName;
    public string giftIcon;
    /// <summary>Contents as "type_id_num" joined by commas.</summary>
    public string giftUiReward;

    /// <summary>
    /// The contents for display, built on each call: gifts are read before the item and other
    /// tables their contents refer to.
    /// </summary>
    public List<RewardLocalBase> GetRewardLocalBases()
    {
        if (string.IsNullOrEmpty(giftUiReward))
            return new List<RewardLocalBase>();
        return new RewardLocalCollection(giftUiReward).GetRwdListSimple();
    }

    public void initWithXml(SecurityElement child)
    {
        giftId = int.Parse(child.Attribute("gift_id"));
        giftName = child.Attribute("gift_name");
        giftIcon = child.Attribute("gift_icon");
        giftUiReward = child.Attribute("gift_ui_reward");
    }
}
