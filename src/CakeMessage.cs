/*
 * Carries arena ranking data. CakeAlertInfo bundles an alert type with a rank and a group.
 * CakeRankInfo fills one ranking row from a ByteMessage and marks the row whose uid equals the
 * local player's id.
 */
using System;

public class CakeAlertInfo
{
    public CakeAlertType inviType;

    public int rank;

    public int group;

    public CakeAlertInfo(CakeAlertType type, int rank, int group) {
        this.inviType = type;
        this.rank = rank;
        this.group = group;
    }
}
public class CakeMyRankInfo
{
    public int matchGroup;
    public string countryCode;
    public int rank;
    public int score;
    public bool isUp;
    public int historyBestScore;

}

public class CakeRankInfo : CakeMyRankInfo {
    public string uid;
    public string name;
    public string icon;
    public int vip;

    public bool isMe;

    public QQBlueVipInfo blueVipInfo;
    /*
    在竞技场界面添加玩家QQ蓝钻QQ超级会员信息
    级竞技场的界面将所有参与排名的玩家QQ蓝钻信息在竞技场排名信息中带下来，如果是本人将使用玩家QQ蓝钻
    的玩家头像墙显示玩家QQ蓝钻和超级会员信息，其他玩家QQ蓝钻信息已经在竞技场查询的时候带下来了
    */
    public void SetInfoByBm(ByteMessage bm) {
        // Reads are sequential, so this order must match the message layout: a string, a short
        // rank, three strings, an int vip, the blueVipInfo block, an int score, then one byte for
        // isUp.
        this.countryCode = bm.readString();
        this.rank = bm.readShort();
        this.uid = bm.readString();
        this.name = bm.readString();
        this.icon = bm.readString();
        this.vip = bm.readInt();
        // This runs even when the value is replaced just below, so whatever the constructor
        // consumes from bm still sits before score in the layout.
        this.blueVipInfo = new QQBlueVipInfo(bm);
        if (GameManager.publisher == Publisher.QQClient && string.Equals(this.uid,GameManager._Player.PlayerId))
        {
          this.blueVipInfo= QQBP.getInstance().QQUserInfo.blueVipInfo;
        }
        this.score = bm.readInt();
        byte isUp = bm.readByte();
        this.isUp = ExtensionFunction.ToBool(isUp);
        this.isMe = string.Equals(this.uid,GameManager._Player.PlayerId);
        UnityEngine.Debug.Log("^^^ CakeRankInfo : " + this.uid + " " + this.rank + " " + this.name + " " + this.icon);
    }

}
