/*
 * Holds one travel entry from XML: base gold, stone and experience amounts with their float rates,
 * a reward id, and a UI reward decoded into a RewardLocalBase.
 */
using System;
using System.Security;

public class DataTravel
{
    public int travelId;
    public int baseGold;
    public float goldRate;
    public int baseStone;
    public float stoneRate;
    public int baseExp;
    public float expRate;
    public int travelReward;
    public RewardLocalBase travelUiReward;


    public void initWithXml(SecurityElement child)
    {

        this.travelId = int.Parse(child.Attribute("travel_id"));
        this.baseGold = int.Parse(child.Attribute("travel_base_gold"));
        this.goldRate = float.Parse(child.Attribute("travel_gold_rate"));
        this.baseStone = int.Parse(child.Attribute("travel_base_stone"));
        this.stoneRate = float.Parse(child.Attribute("travel_stone_rate"));
        this.baseExp = int.Parse(child.Attribute("travel_base_exp"));
        this.expRate = float.Parse(child.Attribute("travel_exp_rate"));
        this.travelReward = int.Parse(child.Attribute("travel_reward"));

        // The UI reward has the form type_id_count. "1_2_30" becomes a RewardItem with type 1, id
        // 2 and count 30 before ResourceManager packs it. Fewer than three parts throws.
        string[] rewardBlocks = child.Attribute("travel_ui_reward").Split('_');
        this.travelUiReward = ResourceManager.PackRewardBasePara(new RewardItem
        {
            rewardType = int.Parse(rewardBlocks[0]),
            rewardId = int.Parse(rewardBlocks[1]),
            rewardNum = int.Parse(rewardBlocks[2])
        });
    }
}
