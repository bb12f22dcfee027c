/*
 * Reads one ranking row from a message, starting with the nation code. Construct builds a new
 * instance and Refresh refills an existing one, and both read the fields in the same order.
 */
using UnityEngine;

public class RankSystemInfo
{
    public short num;       //排名
    public string userName; //名字
    public string userId;   //id
    public string userIcon; //icon
    public string nationCode;   //国家
    public int score;   //积分
    public int rbtId;   //兔子ID
    public int avId;    //形象Id
    public int rbtLv;   //兔子等级
    public int vipId;  //玩家vip等级
    public RankType rankType;   //排行榜类型
    public QQBlueVipInfo blueVipInfo;

    public static RankSystemInfo Construct(ByteMessage bm)
    {
        // Object initializer assignments run in the order written, so these reads follow the
        // message layout; the order has to stay identical to Refresh.
        return new RankSystemInfo
        {
            nationCode = bm.readString(),
            num = bm.readShort(),
            userId = bm.readString(),
            userName = bm.readString(),
            userIcon = bm.readString(),
            vipId = bm.readInt(),
            blueVipInfo = new QQBlueVipInfo(bm),
            score = bm.readInt(),
            rbtId = bm.readInt(),
            rbtLv = bm.readInt(),
            avId = bm.readInt()
        };
    }

    public void Refresh(ByteMessage bm)
    {
        nationCode = bm.readString();
        num = bm.readShort();
        userId = bm.readString();
        userName = bm.readString();
        userIcon = bm.readString();
        vipId = bm.readInt();
        // Refresh unpacks into the existing blueVipInfo, where Construct creates a new one.
        blueVipInfo.Unpack(bm);
        score = bm.readInt();
        rbtId = bm.readInt();
        rbtLv = bm.readInt();
        avId = bm.readInt();
    }
}
