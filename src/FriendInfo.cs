/// <summary>
/// Extends FriendInfoBase with more friend data held as plain get/set properties and public fields:
/// RabbitCode, RabbitLv, TableCode, IsApplyVit, Loginstate, Hours, galleTecID, and IsKing with
/// KingRanking, where IsKing starts false. No property does more than store its value.
/// </summary>
public class FriendInfo : FriendInfoBase
{
	private int rabbitCode;
	private int tableCode;
	private bool isApplyVit;
	private LastLoginState loginstate;
	private short hours;
	public int RabbitLv;
	
	public int RabbitCode
	{
		get {
			return rabbitCode;
		}
		set {
			rabbitCode = value;
		}
	}
	
	public int TableCode
	{
		get {
			return tableCode;
		}
		set {
			tableCode = value;
		}
	}
	
	public bool IsApplyVit
	{
		get {
			return isApplyVit;
		}
		set {
			isApplyVit = value;
		}
	}
	
	public LastLoginState Loginstate
	{
		get {
			return loginstate;
		}
		set {
			loginstate = value;
		}
	}
	
	public short Hours
	{
		get {
			return hours;
		}
		set {
			hours = value;
		}
	}
	
	public string galleTecID;
	
	public bool IsKing = false;
	public int KingRanking;
	
	public FriendInfo()
	{
	}
}
