/*
 * Abstract reward entry holding display paths, the id, needed and owned counts, type and quality.
 * Subclasses define how ownNum is refreshed and how needNum is spent or added.
 */
using UnityEngine;

public abstract class RewardLocalBase
{
	public string iconPath;
	public string namePath;
	public string framePath;
	public string bgPath;

    public int rewardId;
	public int needNum;
    public int ownNum;
    public BpRewardType type;
    public RewardQuality rwdQuality;
    public bool isDouble;
    public string des;

    //易变的部分需要
    public abstract void UpdateOwnValue();
    public abstract void SpendOwnNoCheck();
    public abstract void AddOwnNoCheck();

    public int GetRewardType()
    {
	    return (int) type;
    }
}
