/*
 * Describes a reward by type, id and count. It is built from a message (type byte, id, count),
 * from "type_id_count" text, or from an id and type with a count of one.
 */
using System;

public struct RewardItem
{
    public int rewardId;
    public int rewardType;
    public int rewardNum;

    public RewardItem(ByteMessage bm)
    {
        rewardType = bm.readByte();
        rewardId = bm.readInt();
        rewardNum = bm.readInt();
    }
    //UI里面从a_b_c解析
    public RewardItem(string uiReward)
    {
        // "3_1001_5" gives type 3, id 1001 and count 5; fewer than three parts throws
        // IndexOutOfRangeException.
        string[] s = uiReward.Split('_');
        rewardType = int.Parse(s[0]);
        rewardId = int.Parse(s[1]);
        rewardNum = int.Parse(s[2]);
    }
    //按ID类型构造，数量都是1个
    public RewardItem(int id, int type)
    {
        rewardType = type;
        rewardId = id;
        rewardNum = 1;
    }
    public void Init(BpRewardType type, ByteMessage bm)
    {
        // Here the caller supplies the type, and the message supplies only the id and count.
        rewardType = (int)type;
        rewardId = bm.readInt();
        rewardNum = bm.readInt();
    }
    public void Init(BpRewardType type, int id)
    {
        rewardType = (int)type;
        rewardId = id;
        rewardNum = 1;
    }
}
