using System;
using System.Security;

/// <summary>
/// Lucky items of a lottery activity, keyed by the activity type the server sends.
/// </summary>
public class DataChestActive
{
    public int Id;
    /// <summary>Language id of the activity tip.</summary>
    public string tip;
    public RewardItem[] RewardItems;

    public void initWithXml(SecurityElement child)
    {
        Id = int.Parse(child.Attribute("chest_id"));
        tip = child.Attribute("chest_tip");
        // chest_reward is "type_id_num" joined by commas.
        string reward = child.Attribute("chest_reward");
        RewardItems = string.IsNullOrEmpty(reward) ? new RewardItem[0] : ResourceManager.GetRewardFormatItems(reward);
    }
}
