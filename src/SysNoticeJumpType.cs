/// <summary>
/// Where a notice's button leads; it picks the button's label.
/// </summary>
public enum SysNoticeJumpType
{
    reward = 0,
    recharge = 1,
    goShop = 2,
    goSweep = 3,
}
