/// <summary>
/// Reads a player summary from a ByteMessage in fixed order: id, name and icon strings, last level
/// and VIP ints, then blue-VIP data.
/// </summary>
public class PlayerSimpleInfo
{
	public string playerId;
	public string playerName;
	public string playerIcon;
	public int lastLevelId;
	public int playerVip;
	public QQBlueVipInfo blueVipInfo;

	public void InitWithBm(ByteMessage bm)
	{
		playerId = bm.readString();
		playerName = bm.readString();
		playerIcon = bm.readString();
		lastLevelId = bm.readInt();
		playerVip = bm.readInt();
		blueVipInfo = new QQBlueVipInfo(bm);
	}
}
