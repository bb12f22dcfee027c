/*
 * Shows the rewards of a chest draw as a popup. A single reward goes to one slot; more are
 * revealed one by one in the ten-slot panel, each with its quality effect and sound. Parameters
 * arrive as an object array from LotteryView.OnRewardShow. The rebuy button calls back into that
 * view's BuyLottery with the same draw type, and OK restores its bottom panel through
 * BottomBtnShow. Both buttons close the popup by popping its canvas node.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

/// <summary>
/// 宝箱奖励显示界面
/// </summary>
public class LotteryRwdShow : UIScriptBase
{
    public List<EFXRewardItem>          RewardGoList = new List<EFXRewardItem>();
    public EFXRewardItem                RewardOneceGo;
    public GameObject                   RewardOnecePanel;
    public GameObject                   RewardTenPanel;
    public Text                         ReBuyBtnCost;
    public Text                         ReBuyBtnNum;
    public GameObject                   DiaIcon;
    public GameObject                   GoldIcon;
    public SingleUIResponse             ReBuyBtn;
    public SingleUIResponse             OkBtn;
    public Image                        BtnImg;
    public Text                         Tip;

    public RectTransform                rectTransform;

    public Sprite                       GoldBtnSprite;
    public Sprite                       DiaBtnSprite;

    string                              languageStr1 = "确定";
    public UnityEngine.Events.UnityAction<bool> BottomBtnShow;

    LotteryType     lastLotteryType;

    protected override void Awake()
    {
        base.Awake();
        // BottomBtnShow is only set later, in ShowRwd, so the null check covers a click that comes
        // before any rewards were shown.
        OkBtn.AddEvent(() =>
        {
            if ( BottomBtnShow != null )
            {
                BottomBtnShow( true );
            }
            LuaCavManager.PopCavNode(UIRootType.PopLotteryRwd);
        }, EventTriggerType.PointerClick);
        Tip.text = ConfigDataModel.getInstance().GetBpWordById( "tip_convert" );
    }

    private void Rest()
    {
        // Zeroing the position and both offsets puts the rect back on its anchors before each
        // showing.
        rectTransform.anchoredPosition = Vector2.zero;
        rectTransform.offsetMax = Vector2.zero;
        rectTransform.offsetMin = Vector2.zero;
    }

    protected override void ImplentOnRender()
    {
        Rest();
        // Index order must match the array that LotteryView.OnRewardShow pushes: reward list, draw
        // type, rebuy callback, bottom-panel callback.
        object[] para = GetPara() as object[];
        var list = para[0] as List<RewardLocalBase>;
        var type = (LotteryType)(int)para[1];
        var buyAct = para[2] as UnityEngine.Events.UnityAction<LotteryType>;
        var bottomShow = para[3] as UnityEngine.Events.UnityAction<bool>;

        ShowRwd(list, type, buyAct, bottomShow);
        base.ImplentOnRender();
    }

    protected override void CloseOnRender()
    {
        // StopCoroutine by name works here because the reveal was started with the string overload
        // of StartCoroutine.
        StopCoroutine("IEWaitScendShow");
        base.CloseOnRender();
    }


    public void ShowRwd( List<RewardLocalBase> list, LotteryType type, UnityEngine.Events.UnityAction<LotteryType> buyAct, UnityEngine.Events.UnityAction<bool> bottomBtnShow )
    {
        BottomBtnShow = bottomBtnShow;

        lastLotteryType = type;
        // The ticket tip is decided before shuffling; it only looks for any ExchangeTicket entry,
        // so order does not matter.
        TipCtrl(list);

        // Sorting with a random comparer reorders the caller's list in place, so the reveal order
        // differs between draws.
        list.Sort(RandomItem);

        // An empty list falls into the else branch, where the reveal coroutine has nothing to
        // show.
        if ( list.Count == 1 )
        {
            RewardOnecePanel.SetActive( true );
            RewardTenPanel.SetActive( false );

            RewardOneceGo.ShowIcon(list[0]);
            RewardOneceGo.gameObject.SetActive( true );

            RewardOneceGo.ShowEFX(GetEFXIndex(list[0].rwdQuality));
            QualityAutio(list[0].rwdQuality);
        }
        else
        {
            // Every ten-panel slot is hidden first so slots left over from an earlier, longer
            // result do not stay visible.
            DisableAll();

            RewardOnecePanel.SetActive( false );
            RewardTenPanel.SetActive( true );

            StartCoroutine( "IEWaitScendShow", list );
        }

        var lotteryModel = GameManager._Player.GetLottery;
        ReBuyBtnNum.text = string.Format(ConfigDataModel.getInstance().GetBpWordById( "tip_transfer_again" ),  lotteryModel.GetNum( type ));
        ReBuyBtnCost.text = lotteryModel.GetCost(type).ToString();

        // Starts true, so a type outside the four cases shows the gold icon.
        bool isGold = true;
        switch ( type )
        {
            case LotteryType.GoldOnece:
            case LotteryType.GoldTen:
                isGold = true;
                break;
            case LotteryType.DiamondOnece:
            case LotteryType.DiamondTen:
                isGold = false;
                break;
            default:
                break;
        }

        GoldIcon.SetActive( isGold );
        DiaIcon.SetActive( !isGold );

        // The handler reads lastLotteryType, so a rebuy repeats the draw type just shown.
        ReBuyBtn.AddEvent(()=>
        {
            if ( buyAct != null )
            {
                buyAct( lastLotteryType );
            }
            LuaCavManager.PopCavNode(UIRootType.PopLotteryRwd);
        }, EventTriggerType.PointerClick);
    }

    int RandomItem(RewardLocalBase a, RewardLocalBase b)
    {
        return UnityEngine.Random.Range( -2,1);
    }


    System.Collections.IEnumerator IEWaitScendShow(List<RewardLocalBase> list)
    {
        // Stops at the shorter of the rewards and the slots; with ten of each, the last slot
        // appears 4.5 s after the first.
        for ( int i = 0 ;i < list.Count && i < RewardGoList.Count; i++)
        {
            RewardGoList[i].ShowIcon(list[i]);
            RewardGoList[i].gameObject.SetActive( true );
            RewardGoList[i].ShowEFX( GetEFXIndex( list[i].rwdQuality ) );
            QualityAutio(list[i].rwdQuality);

            yield return new WaitForSeconds( 0.5f );
        }
    }

    void QualityAutio(RewardQuality quality)
    {
        switch ( quality )
        {
            case RewardQuality.Q1:
                AudioManager.GetInstance().Play2DEffect( AudioOriginType.sound_ui_junior_transfer );
                break;
            case RewardQuality.Q2:
                AudioManager.GetInstance().Play2DEffect( AudioOriginType.sound_ui_senior_transfer );
                break;
        }
    }

    void DisableAll()
    {
        foreach ( var item in RewardGoList )
        {
            item.gameObject.SetActive( false );
        }
    }

    int GetEFXIndex(RewardQuality type)
    {
        // Effect index 1 is only for Q2; Q1 and every other quality use 0, and ShowEFX ignores an
        // index that EFXList lacks.
        switch ( type )
        {
            case RewardQuality.Q1:
                return 0;
            case RewardQuality.Q2:
                return 1;
            default:
                return 0;
        }
    }

    void TipCtrl(List<RewardLocalBase> list)
    {
        for ( int i = 0 ;i < list.Count; i++)
        {
            // Null entries are skipped; the first exchange ticket shows the tip and ends the scan.
            if ( list[i] != null && list[i].type == BpRewardType.ExchangeTicket )
            {
                Tip.Visible(true);
                return;
            }
        }

        Tip.Visible( false );
    }
}
