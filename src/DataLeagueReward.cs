/*
 * Holds one league reward row from XML together with the reward objects its UI string describes.
 * initWithXml reads the attributes, then rebuilds rewardList from scoreUiReward by splitting on
 * commas and packing each part through ResourceManager.
 */
using System;
using System.Collections.Generic;
using System.Security;

public class DataLeagueReward
{
    #region Properties
    public int leagueId { get; set; }
    public int leagueType { get; set; }
    public int leagueRank { get; set; }
    public string scoreUiReward { get; set; }
    public int rewardId { get; set; }
    public int leagueAdvantage { get;set; }
    #endregion

    public List<RewardLocalBase> rewardList = new List<RewardLocalBase>();
    #region Methods

    public void initWithXml(SecurityElement child)
    {
        leagueId = int.Parse(child.Attribute("league_id"));
        leagueType = int.Parse(child.Attribute("league_type"));
        leagueRank = int.Parse(child.Attribute("league_rank"));
        scoreUiReward = child.Attribute("score_ui_reward");
        rewardId = int.Parse(child.Attribute("reward_id"));
        leagueAdvantage = int.Parse(child.Attribute("league_advantage"));
        // Clearing first keeps a reload from appending to earlier rewards. scoreUiReward must be
        // non-null, and an empty string still yields one element after Split.
        rewardList.Clear();
        string[] strs = scoreUiReward.Split(',');
        for (int i = 0; i < strs.Length; i++)
            rewardList.Add(ResourceManager.PackRewardBasePara(new RewardItem(strs[i])));
    }

    public static DataLeagueReward DeepClone(DataLeagueReward srcData)
    {
        // The new list holds the same reward references, so adding to or removing from the clone's
        // list leaves the source list unchanged.
        DataLeagueReward cloneData = new DataLeagueReward()
        {
            leagueId = srcData.leagueId,
            leagueType = srcData.leagueType,
            leagueRank = srcData.leagueRank,
            scoreUiReward = srcData.scoreUiReward,
            rewardId = srcData.rewardId,
            leagueAdvantage = srcData.leagueAdvantage,
            rewardList = new List<RewardLocalBase>(srcData.rewardList)
        };
        return cloneData;
    }

    #endregion
}
