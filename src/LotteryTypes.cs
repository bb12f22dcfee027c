/// <summary>
/// Lottery draws numbered 1 to 4 and view actions 0 to 3.
/// </summary>
public enum LotteryType
{
    GoldOnece = 1,
    GoldTen = 2,
    DiamondOnece = 3,
    DiamondTen = 4,
}

public enum LotteryViewType
{
    GetLottery = 0,
    BuyLottery = 1,
    RefreshNums = 2,
    RestPanel = 3,
}
