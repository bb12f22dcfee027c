/// <summary>
/// Reads a friend's name, icon, vip id and blue vip data from a message, preceded by an id only
/// when withId is set.
/// </summary>
public struct FriendBriefInfo
{
    public string playerName;
    public string playerIcon;
    public string playerId;
    public int vipId;
    public QQBlueVipInfo blueVipInfo;

    public FriendBriefInfo(ByteMessage bm, bool withId)
    {
        if (withId)
        {
            playerId = bm.readString();
        }
        else
        {
            playerId = System.String.Empty;
        }

        playerName = bm.readString();
        playerIcon = bm.readString();
        vipId = bm.readInt();
        blueVipInfo = new QQBlueVipInfo(bm);

    }

    /// <summary>
    /// Refills this instance in place and returns a copy of it. Unlike the constructor, it leaves
    /// playerId at its previous value when withId is false.
    /// </summary>
    public FriendBriefInfo ReadBm(ByteMessage bm, bool withId)
    {
        if (withId)
        {
            playerId = bm.readString();
        }

        playerName = bm.readString();
        playerIcon = bm.readString();
        vipId = bm.readInt();
        blueVipInfo = new QQBlueVipInfo(bm);
        return this;
    }
}
