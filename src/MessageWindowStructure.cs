/*
 * NormalMessageType skips 3, going from CostConfirm at 2 to ErrorNor at 4.
 */
using UnityEngine;

	public enum NormalMessageType
	{
	    Error=1,
		CostConfirm=2,
		ErrorNor = 4,
	}
	public enum MessageWndType
	{
		TipNormal = 0,
		ResTipLink = 1,
		CostConfirm=2,
		NormalConfirm = 3,
		TwoChoiceConfirm = 4,//二选一的框
		RewardConfirm = 5,//奖励框
		StaminaConfirm=6,//购买框
		ExRewardConfirm=7,//额外奖励框
	}
