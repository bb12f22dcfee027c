/*
 * Holds one player's row in a level ranking, filled from a message by Refresh in a fixed field
 * order; Construct creates an instance and refreshes it. Refresh always sets score mode, reads the
 * score as a float truncated to int, and clears loginId, which SetLoginId can set afterwards.
 */
using System;

//关卡阶段排行榜玩家信息
[System.Serializable]
public class RankLevelInfo
{
    public string playerId;   //玩家ID
    public string playerIcon;     //玩家头像
    public string playerName; //玩家名字
    public short rankNo;  //排名
    public int score;   //积分或者赛跑分数
    public float runTime;   //段位赛跑总时间
    public bool IsScoreModel;    //是否是积分模式
    public int rabbitId;    //兔子ID
    public int rabbitLv;    //兔子等级
    public int vipLv; // vip等级
    public QQBlueVipInfo blueVipInfo; // 蓝钻信息
    public string loginId; // rt平台登录id

    public RankLevelInfo() { }
    public void Refresh(ByteMessage bm)
    {
        rankNo = bm.readShort();
        playerId = bm.readString();
        playerName = bm.readString();
        rabbitId = bm.readInt();
        rabbitLv = bm.readInt();
        playerIcon = bm.readString();
        vipLv = bm.readInt();
        blueVipInfo = new QQBlueVipInfo(bm);
        IsScoreModel = true;
        // The cast truncates toward zero, so 12.9 becomes 12.
        score = (int)bm.readFloat();
        loginId = string.Empty;
    }
    public static RankLevelInfo Construct(ByteMessage bm)
    {
        RankLevelInfo player = new RankLevelInfo();
        player.Refresh(bm);
        return player;
    }

    public void SetLoginId(string _loginId)
    {
        loginId = _loginId;
    }
}
