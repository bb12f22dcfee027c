/*
 * Invite actions numbered 0 to 5, with GetInvite as the default.
 */
using UnityEngine;


public enum InviteActType
{
    GetInvite = 0,
    GetRepay = 1,
    RepayOk = 2,
    Invite = 3,
    RewardPreview=4,
    RewardPreviewOver=5,
}
