/// <summary>
/// Value type holding a ladder match rival: name, icon, id, VIP level, level id, two address
/// strings and a LadderRankInfo. The int constructor sets empty strings, level id 1 and a fresh
/// rank info.
/// </summary>
public struct LadderRivalInfo
{
    public LadderRankInfo baseInfo;
    public int levelId;
    public string playerName;
    public string playerIcon;
    public string playerId;
    public int vipLv;
    public string rivalAdress;
    public string selfAdress;
    public LadderRivalInfo(int i)
    {
        levelId = 1;
        playerId = string.Empty;
        playerName = string.Empty;
        rivalAdress = string.Empty;
        selfAdress = string.Empty;
        playerIcon = string.Empty;
        vipLv = 0;
        baseInfo = new LadderRankInfo(); 
    }
    public void Init(ByteMessage bm)
    {
        // Fields are read in stream order, with the rank info last.
        selfAdress = bm.readString();
        rivalAdress = bm.readString();
        levelId = bm.readInt();
        playerId = bm.readString();
        playerName = bm.readString();
        playerIcon = bm.readString();
        vipLv = bm.readInt();
        baseInfo = new LadderRankInfo();
        baseInfo.Init(bm);
    }
}
