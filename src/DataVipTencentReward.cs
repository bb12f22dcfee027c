/*
 * Holds one reward tier from XML with an id, a type, a level and a reward id. It expands the
 * ui_reward string into a list of RewardLocalBase items for display.
 */
using System.Collections.Generic;
using System.Security;
public class DataVipTencentReward
{
    /// <summary>
    /// The type attribute is stored as a plain int and is never checked against these values in
    /// this class.
    /// </summary>
    public enum TencentRwdType
    {
        Normal = 1,
        Luxe = 2,
        Annual = 3,
        Onece = 4
    }
    /// <summary>
    /// state is not read from XML, so every instance loaded from XML starts as Normal (0).
    /// </summary>
    public enum State
    {
        Normal = 0,
        Can = 1,
        Already = 2
    }
    public int tencentId { get; set; }
    public int tencentType { get; set; }
    public int tencentLevel { get; set; }
    public string uiReward { get; set; }
    public int rewardId { get; set; }
    public List<RewardLocalBase> rewardList = new List<RewardLocalBase>();//ui显示
    public State state;

    public void initWithXml(SecurityElement child)
    {
        this.tencentId = int.Parse(child.Attribute("tencent_id"));
        this.tencentType = int.Parse(child.Attribute("tencent_type"));
        this.tencentLevel = int.Parse(child.Attribute("tencent_level"));
        this.uiReward = child.Attribute("ui_reward");
        this.rewardId = int.Parse(child.Attribute("reward_id"));

        // RewardLocalCollection parses the reward string, and its list replaces the empty list
        // created by the field initializer.
        RewardLocalCollection rwds = new RewardLocalCollection(this.uiReward);
        this.rewardList = rwds.GetRwdListSimple();
    }

    /// <summary>
    /// The reward list goes into a new List, so adding or removing entries on the clone leaves the
    /// source list unchanged. state is copied too, so the clone keeps the source's current State.
    /// </summary>
    public static DataVipTencentReward DeepClone(DataVipTencentReward srcData)
    {
        return new DataVipTencentReward
        {
            tencentId = srcData.tencentId,
            tencentType = srcData.tencentType,
            tencentLevel = srcData.tencentLevel,
            uiReward = srcData.uiReward,
            rewardId = srcData.rewardId,
            rewardList = new List<RewardLocalBase>(srcData.rewardList),
            state = srcData.state,
        };
    }


}
