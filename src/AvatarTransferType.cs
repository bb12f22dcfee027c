/// <summary>
/// Three explicit codes, 1 to 3, with no zero member, so default(AvatarTransferType) matches none.
/// </summary>
public enum AvatarTransferType
{
		RewardTransferToTicket = 1, //后端奖励由优化为折算换票奖励
		OldTransferToTicketNotInList = 2,//老版本头像折算折扣后的换票奖励，头像已经不在allList内
		OldTransferToTicketInList = 3,//老版本头像折算折扣后的换票奖励，并且头像还在allList内
}
