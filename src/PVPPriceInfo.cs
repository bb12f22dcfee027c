/// <summary>
/// Four integer fields for a price and a reward, all default to zero.
/// </summary>
public struct PVPPriceInfo
{
	public int priceType;
	public int priceNum;
	public int rewardType;
	public int rewardNum;
}
