/// <summary>Request ids posted as actId; each equals its CmdConstant id, under which the reply comes back.</summary>
public enum MessageId : short
{
    /// <summary>
    /// Each initializer is a CmdConstant compile-time constant converted to short, so every id used
    /// here must lie between -32768 and 32767 or the enum will not compile; changing a CmdConstant
    /// value changes the request id too.
    /// </summary>
    CMsgFriendListReq = CmdConstant.ApplyFriendList,
    CMsgFriendRecommendReq = CmdConstant.FriendReCommend,
    CMsgApplyFriendReq = CmdConstant.FriendAdd,
    CMsgFrinedDeleteReq = CmdConstant.FriendDel,
    CMsgFriendApplyVitReq = CmdConstant.FriendApplyVit,
    CMsgFriendLikeSendReq = CmdConstant.FriendLike,
    CMsgFriendLikeReward = CmdConstant.FriendLikeReward,
    CMsgFriendsLikeNotification = CmdConstant.FriendLikeViaNotification,
    CMsgMailListReq = CmdConstant.MailList,
    CMsgApplyMailOpReq = CmdConstant.MailYesOrNo,
    CMsgFriendGiveReceiveReq = CmdConstant.MailGiveOrRecive,
    COpSystemMailReq = CmdConstant.MailReciveReward,
    CMsgMailRead = CmdConstant.MailRead,
    CMsgLevelUnlockFriendSendReq = CmdConstant.MailFrdUnlock,
    CMsgLotteryReq = CmdConstant.BuyLottery,
    CMsgGetInviteReward = CmdConstant.GetInviteFrd,
    CMsgSendBoxReq = CmdConstant.InviteGetReward,
    CMsgScanInviteReq = CmdConstant.InviteRepay,
}
