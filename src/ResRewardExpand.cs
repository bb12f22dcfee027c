/// <summary>
/// Resource reward whose update, spend and add hooks all do nothing.
/// </summary>
public class ResRewardExpand : RewardLocalBase
{
	public override void UpdateOwnValue()
    {
	}
    public override void SpendOwnNoCheck()
    {
	}
    public override void AddOwnNoCheck()
    {
	}
}
