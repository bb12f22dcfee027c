/*
 * Holds the player's lottery state: costs, free-draw timers, the remaining gold free count and the
 * lucky-item list. Free status is worked out on each read from the end times and counters.
 * BuyOkRefresh updates them locally after a purchase goes through. ViewAction is the hook a view
 * registers so it can be told to refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LotteryModel
{
    public bool                 Inited;

    public DateTime             GoldEndTime;
    public DateTime             DiamondEndTime;

    public int                  GoldFreeNum;// 剩余免费购买次数
    public int                  GoldFreeNumMax = 5;// 免费购买次数上限

    public int                  LuckItemType;
    public List<RewardLocalBase> LuckItems = new List<RewardLocalBase>();

    public int                  GoldCost;
    public int                  GoldTenCost;
    public int                  DiamondCost;
    public int                  DiaTenCost;

    public int                  GoldFreeInterval;
    public int                  DiaFreeInterval;

    public System.Action<LotteryViewType> ViewAction;


    /// <summary>
    /// 是否拥有金免费次数
    /// 是否满足开启金免费的条件
    /// 时间已经到了
    /// </summary>
    public bool HasGoldNum
    {
        // Before Inited is set, the value comes from the setter; afterwards the setter is ignored
        // and the answer follows GoldFreeNum.
        get
        {
            if ( Inited )
            {
                return GoldFreeNum > 0;
            }
            else
            {
                return _hasGoldNum;
            }
        }

        set
        {
            _hasGoldNum = value;
        }
    }

    private bool    _hasGoldNum;

    private bool    _hasFree;

    /// <summary>
    /// 是否拥有免费次数
    /// 按钮上没有免费字样了
    /// </summary>
    public bool HasFree
    {
        get
        {
            return IsGoldFree || IsDiaFree;
        }
    }

    public int GoldRemaining
    {
        get
        {
            // Seconds left until the gold free draw, truncated and clamped: 90.7 s left gives 90,
            // and a past end time gives 0.
            TimeSpan ts = GoldEndTime - DateTime.Now;
            return ts.TotalSeconds > 0 ? (int)ts.TotalSeconds : 0;
        }
    }

    /// <summary>
    /// 
    /// 是否开放免费模式
    /// </summary>
    public bool IsGoldFree
    {
        // Needs both the flag, which is cleared after a free gold draw, and a remaining free
        // count.
        get { return _isGoldFree && HasGoldNum ; }
        set { _isGoldFree = value; }
    }
    private bool _isGoldFree;

    public bool IsDiaFree
    {
        // Free once the end time has passed; an unset DateTime (MinValue) therefore counts as
        // free.
        get { return (DiamondEndTime - DateTime.Now).TotalSeconds <= 0; }
    }

    public int GetCost(LotteryType type)
    {
        switch ( type )
        {
            case LotteryType.GoldOnece:
                return GoldCost;
            case LotteryType.GoldTen:
                return GoldTenCost;
            case LotteryType.DiamondOnece:
                return DiamondCost;
            case LotteryType.DiamondTen:
                return DiaTenCost;
        }
        return 999999999;
    }


    public int GetNum(LotteryType type)
    {
        // Any type other than the two single draws counts as ten.
        return ( type == LotteryType.GoldOnece || type == LotteryType.DiamondOnece ) ? 1 : 10;
    }

    public void BuyOkRefresh(LotteryType t)
    {
        // Mirrors the spend locally. A free gold single uses up one count, clears the flag and
        // restarts the timer; for example, GoldFreeInterval 600 sets GoldEndTime ten minutes
        // ahead. Paid draws subtract the cost with SpendNoCheck, because LotteryView.CheckCanBuy
        // tests affordability before buying.
        switch ( t )
        {
            case LotteryType.GoldOnece:
                if ( IsGoldFree )
                {
                    GoldFreeNum--;
                    IsGoldFree = false;
                    GoldEndTime = System.DateTime.Now.AddSeconds( GoldFreeInterval );
                }
                else
                {
                    ResourceManager.SpendNoCheck(ResType.Gold, GoldCost);
                }
                break;
            case LotteryType.GoldTen:
                ResourceManager.SpendNoCheck(ResType.Gold, GoldTenCost);
                break;
            case LotteryType.DiamondOnece:
                // A free diamond single only restarts its timer; diamonds have no count, so
                // whether they are free depends on DiamondEndTime alone.
                if ( IsDiaFree )
                {
                    DiamondEndTime = System.DateTime.Now.AddSeconds( DiaFreeInterval );
                }
                else
                {
                    ResourceManager.SpendNoCheck(ResType.Diamond, DiamondCost);
                }
                break;
            case LotteryType.DiamondTen:
                ResourceManager.SpendNoCheck(ResType.Diamond, DiaTenCost);
                break;

            default:
                break;
        }
    }
}
