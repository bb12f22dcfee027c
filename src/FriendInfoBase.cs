/// <summary>
/// Base player data shared by friend records: user id, short id, name and icon as plain get/set
/// properties. It also has a VIP id field and a QQBlueVipInfo created with each instance.
/// </summary>
public class FriendInfoBase
{
	private string userId;
	private string shortId;
	private string userName;
	private string userIcon;
	public int VipId;
	public QQBlueVipInfo blueVipInfo = new QQBlueVipInfo();
	
	public string UserId
	{
		get {
			return userId;
		}
		set {
			userId = value;
		}
	}
	
	public string ShortId
	{
		get {
			return shortId;
		}
		set {
			shortId = value;
		}
	}
	
	public string UserName
	{
		get {
			return userName;
		}
		set {
			userName = value;
		}
	}
	
	public string UserIcon
	{
		get {
			return userIcon;
		}
		set {
			userIcon = value;
		}
	}
	
	public FriendInfoBase()
	{
	}
}
