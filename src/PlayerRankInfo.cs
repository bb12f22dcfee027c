/*
 * Refreshes a ranking from a server message. Header fields are read in a fixed order: time left,
 * nation code, own rank and score, three ids and a level. Entries are then updated in place or
 * appended and tagged with the rank type, and the list is never shrunk.
 */
using System.Collections.Generic;

/// <summary>
/// Player rank info. 这个类是跟据数据服务器返回的数据填出来的
/// </summary>
public class PlayerRankInfo
{
    public int rankRbtId;
    public int rankAvId;
    public string nationCode;
    public int rankNo;
    public int rankLength;
    public int rankScore;
    public bool haveMe;

    public List<RankSystemInfo> rankList = new List<RankSystemInfo>();
    public int rabbitLv;

    public RankType rType;
    public long rankTimeLeft;

    public void Refresh(ByteMessage bm, RankType rankType)
    {
        rType = rankType;
        rankTimeLeft = bm.readLong();   //有效期
        nationCode = bm.readString();
        rankNo = bm.readShort();
        rankScore = bm.readInt();
        rankRbtId = bm.readInt();
        rabbitLv = bm.readInt();
        rankAvId = bm.readInt();

        rankLength = bm.readArrLength();

        // haveMe requires a non-empty list and an own rank from 1 to 99. For example, rankNo 150
        // or 0 gives false.
        haveMe = rankLength > 0 && rankNo < 100 && rankNo > 0; //rankNo并不是real length


        // Entries past rankLength may remain from an earlier refresh with a longer list.
        int selfListLength = rankList.Count;
        for (int i = 0; i < rankLength; i++)
        {
            if (i < selfListLength)
            {
                //因为玩家数据可以能排名发生变化，服务器推送玩家数据不会改表引用，所以不重新new.
                rankList[i].Refresh(bm);
            }
            else
            {
                var info = RankSystemInfo.Construct(bm);
                info.rankType = rankType;
                rankList.Add(info);
            }
        }


        // When haveMe is false, rankLength ends up one more than the number of entries decoded in
        // this call. For example, 10 decoded entries give a rankLength of 11.
        if (!haveMe)
        {
            rankLength++;
        }

    }


}
