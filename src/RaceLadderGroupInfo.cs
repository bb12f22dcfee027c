/*
 * Reads a ladder race's result message: the player's old and new group rank, the player's time and
 * point change, the reward items, and the opponent's name, time and point change. The field order
 * in the message is fixed, and strings that are not stored are still read so later fields line up.
 */
using System.Collections.Generic;

//阶梯赛的数据同步
public class RaceLadderGroupInfo
{
    public RaceLadderGroupInfo()
    {
    }

    /// <summary>
    /// Read order: old rank, new rank, two player ids, own time and points, reward count as a short
    /// with its items, another unused string, then the opponent's fields.
    /// </summary>
    public void InitWithBm(ByteMessage bm)
    {
        oldGroup = new LadderRankInfo();
        oldGroup.Init(bm);
        curGroup = new LadderRankInfo();
        curGroup.Init(bm);
        // Read and dropped to move past them.
        bm.readString();        //（旧的）的playerId
        bm.readString();        //（新的）的playerId
        this.myRunTime = bm.readFloat();
        this.myPointDelta = bm.readInt();
        rewardItemList = new List<RewardItem>();
        int length = bm.readShort();
        for (int i = 0; i < length; i++)
        {
            RewardItem rewardItem;
            // Each reward is a byte for type followed by two ints, for id and count.
            rewardItem.rewardType = bm.readByte();
            rewardItem.rewardId = bm.readInt();
            rewardItem.rewardNum = bm.readInt();

            rewardItemList.Add(rewardItem);
        }
        bm.readString();
        this.oppPlayerName = bm.readString();
        this.oppRunTime = bm.readFloat();
        this.oppPointDelta = bm.readInt();
    }

    public LadderRankInfo oldGroup;
    public LadderRankInfo curGroup;
    //正常能获得物品的
    public float myRunTime;
    public int myPointDelta;

    public string oppPlayerName;
    public float oppRunTime;
    public int oppPointDelta;
    /// <summary>
    /// Not filled by InitWithBm. It keeps false unless set elsewhere.
    /// </summary>
    public bool isWinningStreak;
    public List<RewardItem> rewardItemList;
}
