/*
 * Race item reward whose only effect is adding needNum of rewardId to the item packet.
 */
using UnityEngine;

public class RaceItemRewardExpand : RewardLocalBase
{
	public override void UpdateOwnValue()
	{
	}

	public override void SpendOwnNoCheck()
	{
	}

	public override void AddOwnNoCheck()
	{
		GameManager._Player.GetItemPacket().AddItemToPacket(rewardId, needNum);
	}
}
