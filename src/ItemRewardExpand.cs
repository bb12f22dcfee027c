/*
 * Item reward that reads the owned count into ownNum from the player's item packet and spends
 * needNum of it there, but adds rewards to race preparation instead of the packet.
 */
using UnityEngine;

public class ItemRewardExpand : RewardLocalBase
{
	public override void UpdateOwnValue()
	{
		GameManager._Player.GetItemPacket().HaveEnoughItem(rewardId, needNum, out ownNum);
	}

	public override void SpendOwnNoCheck()
	{
		GameManager._Player.GetItemPacket().SpendItem(rewardId, needNum);
	}

	public override void AddOwnNoCheck()
	{
		//本地只需要实现类型添加就行
		RacePrepareManager.Instance.AddItemFromCollection(rewardId, needNum);
	}
}
