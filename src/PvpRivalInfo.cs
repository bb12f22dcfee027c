/// <summary>
/// Reads a rival's id, name, icon, vip level and address from a message in that order, overwriting
/// every field.
/// </summary>
public struct PvpRivalInfo
{
    public string playerId;
    public string playerName;
    public string playerIcon;
    public int playerVip;
    public string address;

    public void Init(ByteMessage bm)
    {
        playerId = bm.readString();
        playerName = bm.readString();
        playerIcon = bm.readString();
        playerVip = bm.readInt();
        address = bm.readString();
    }
}
