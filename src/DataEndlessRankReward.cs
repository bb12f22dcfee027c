using System;
using System.Security;

/// <summary>
/// Reward of a rank band of the endless ranking (rankType 0 world, otherwise friends).
/// </summary>
public class DataEndlessRankReward
{
    public int rankId;
    public int rankType;
    public int rankMin;
    /// <summary>-1 means no upper bound.</summary>
    public int rankMax;
    /// <summary>Text of rank_ui_name (the word itself when it is no language id, e.g. "4-10").</summary>
    public string rankUIName;
    public RewardLocalCollection collection;

    /// <summary>True when the rank number lies in [rankMin, rankMax]; 0 or less means unranked.</summary>
    public bool IsInRange(int rankNo)
    {
        return rankNo > 0 && rankNo >= rankMin && (rankMax == -1 || rankNo <= rankMax);
    }

    public void initWithXml(SecurityElement child)
    {
        rankId = int.Parse(child.Attribute("rank_id"));
        rankType = int.Parse(child.Attribute("rank_type"));
        rankMin = int.Parse(child.Attribute("rank_min"));
        rankMax = int.Parse(child.Attribute("rank_max"));
        rankUIName = ConfigDataModel.getInstance().GetBpWordById(child.Attribute("rank_ui_name"));
        string reward = child.Attribute("rank_ui_reward");
        collection = string.IsNullOrEmpty(reward)
            ? new RewardLocalCollection(new RewardItem[0])
            : new RewardLocalCollection(reward);
    }
}
