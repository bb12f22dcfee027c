/*
 * Runs the chest purchase screen. On each render it reloads the shared LotteryModel, wires the
 * buttons and the gold and diamond countdowns, and cycles the lucky-item preview. A buy first
 * checks currency or free status, then plays the gate tween. After time1 plus time2 seconds,
 * OpenTransferCallback sends the purchase message and waits for the reward event. The reward
 * handler opens the LotteryRwdShow popup with BuyLottery and BottomPanelTween as its callbacks.
 * isTween marks a purchase in progress and blocks closing and bottom-panel resets until the reward
 * arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// 宝箱购买界面
/// </summary>
public class LotteryView : UIScriptBase
{
    const string languageStr1 = "后免费";
    const string languageStr2 = "免费";
    const string languageStr3 = "当前免费";

    public Text                 TvTip;

    public uGUICommonIcon       LuckyItem;

    public SingleUIResponse[]   BuyButtons;

    public Text[]               BtnTips;

    public Text[]               CountTimeTips;
    public Text[]               BtnsCost;

    public Text                 GoldFreeTimes;
    public Text                 DiaFreeTimes;

    public GameObject           GoldBuyEFX;
    public GameObject           DiaBuyEFX;

    public CountTime            GoldCountTime;
    public CountTime            DiaCountTime;


    public UI3DFollowTarget     FollowTarget;
    public RectTransform        TransferGate;

    public RectTransform        BottomPanel;
    bool    isGoldCount;
    bool    isDiaCount;

    GameObject model3D;
    Camera cmr2d;

    LotteryModel    _model;

    /// <summary>
    /// True from a passed buy check until OnRewardShow runs; CloseFunc and RestBottom do nothing
    /// while it is set.
    /// </summary>
    bool    isTween;

    Sequence tweenSeq;

    public GameObject Cloud;

    [SerializeField]
    public float time1 = 0.6f;
    [SerializeField]
    public float time2 = 1f;

    /// <summary>
    /// Cleared when a gate animation starts and set again at the end of waitSecRotateOn, so a
    /// second buy during the animation plays no tween.
    /// </summary>
    bool GateOpenFinsh = true;

    LotteryType lastBuyType = LotteryType.GoldOnece;

    /// <summary>
    /// While true, FixedUpdate keeps the gate spinning slowly; the purchase coroutine turns it off
    /// so the tween has sole control of the gate.
    /// </summary>
    bool rotation = true;

    public List<WidgetEffectDesire>  EffectList = new List<WidgetEffectDesire>();

    void StartEffect()
    {
        for ( int i = 0 ;i < EffectList.Count; i++)
        {
            EffectList[i].SetToEffect( i* 0.2f );
        }
    }

    void GetModel()
    {
        _model = GameManager._Player.GetLottery;
        // Registers this view's ViewAction on the model so code holding the model can ask the view
        // to refresh.
        _model.ViewAction = ViewAction;
    }

    void Awake()
    {
        GetModel();

        // GameObject.Find needs the HomelandWin/2DCam object to exist when Awake runs. The penguin
        // model is instantiated once per Awake and later tracked by FollowTarget.
        cmr2d = GameObject.Find( "HomelandWin/2DCam" ).GetComponent<Camera>();
        var o = Resources.Load( "Misc/Penguin" );
        model3D = Instantiate( o ) as GameObject;
        base.Awake();
    }

    void Start()
    {
        base.Awake();
    }

    void FollowPenguim()
    {
        Camera.main.enabled = true;
        FollowTarget.Init( cmr2d,  Camera.main, model3D.transform);
        FollowTarget.FollowOnOff( true );
    }

    public void CloseFunc()
    {
        // Closing is refused during a purchase, so the screen cannot be popped before the reward
        // popup opens.
        if (isTween)
            return;
        LuaCavManager.PopCavNode(1);
    }

    protected override void ImplentOnRender()
    {
        LuaCmdSender.SendLuaCommander( LuaCmdType.SetBackBtnCallback, new UnityAction( CloseFunc ) );
        GetModel();
        RestBottom();

        ModelObjectLoader.Instance.InactiveModels();//由于之前的页面的原因  会有添加其他物体的可能性
        rotation = true;

        ExtensionFunction.Visible(GoldCountTime ,true);
        ExtensionFunction.Visible( DiaCountTime, true );

        FollowPenguim();
        // GetLottery runs Init, which wires buttons and countdowns and fills the costs and tip
        // text; this happens on every render.
        ViewAction( LotteryViewType.GetLottery );

        // Started by name so CloseOnRender can stop it with the string overload of StopCoroutine.
        StartCoroutine("ShowLuckyItem");
        StartEffect();

        Cloud.Visible(true);
        base.ImplentOnRender();
    }

    protected override void CloseOnRender()
    {
        StopCoroutine("ShowLuckyItem");
        FollowTarget.FollowOnOff( false );
        rotation = false;

        Cloud.Visible(false);
        LuaCmdSender.SendLuaCommander( LuaCmdType.SetBackBtnDefault );
        base.CloseOnRender();
    }

    void Init()
    {
        InitBtnEvent();
        // Each countdown gets a getter for its end time, a getter for RenderView and a refresh
        // callback taking a TimeSpan. Only the gold one also gets SetGoldFree, which sets the
        // model's IsGoldFree flag.
        GoldCountTime.SetParameter(() => 
        {
            return _model.GoldEndTime;
        },()=>
        {
            return RenderView;
        }, 
        RefreshGoldBtn,
        SetGoldFree );
        GoldCountTime.StartCountTime();
        DiaCountTime.SetParameter(() => 
        {
            return _model.DiamondEndTime;
        },()=>
        {
            return RenderView;
        }, RefreshDiaBtn);
        DiaCountTime.StartCountTime();

        InitBtn();

        var luckItem = ConfigDataModel.getInstance().GetLotteryLuckyItem(_model.LuckItemType);
        // If no lucky-item config exists for LuckItemType, the tip is left empty.
        TvTip.text = luckItem == null?string.Empty: GetLangConstant(luckItem.tip).ReplaceNewLine();
    }

    void SetGoldFree()
    {
        GameManager._Player.GetLottery.IsGoldFree = true;
    }

    void InitBtn()
    {
        // Array slots follow button order: 0 gold single, 1 gold ten, 2 diamond single, 3 diamond
        // ten.
        BtnsCost[0].text = _model.GoldCost.ToString();
        BtnsCost[1].text = _model.GoldTenCost.ToString();
        BtnsCost[2].text = _model.DiamondCost.ToString();
        BtnsCost[3].text = _model.DiaTenCost.ToString();
        BtnTips[0].text = GetLangConstant("tip_chest_ten_gold");
        BtnTips[1].text = GetLangConstant("tip_chest_ten_diamond");
    }

    void InitBtnEvent()
    {
        BuyButtons[0].AddEvent(() =>
        {
            BuyLottery( LotteryType.GoldOnece );
        }, EventTriggerType.PointerClick);
        BuyButtons[1].AddEvent(() =>
        {
            BuyLottery( LotteryType.GoldTen );
        }, EventTriggerType.PointerClick);
        BuyButtons[2].AddEvent(()=>
        {
            BuyLottery(LotteryType.DiamondOnece);
        }, EventTriggerType.PointerClick);
        BuyButtons[3].AddEvent(()=>
        {
            BuyLottery(LotteryType.DiamondTen);
        }, EventTriggerType.PointerClick);
    }

    IEnumerator ShowLuckyItem()
    {
        List<RewardLocalBase> items = _model.LuckItems;
        int i = 0;
        // Cycles through the lucky items every 5 s while the view renders. With 3 items the order
        // is 0, 1, 2, 0, because i is set to -1 before the increment to wrap. An empty list ends
        // the loop at once.
        while (RenderView && i < items.Count)
        {
            LuckyItem.ShowIcon(items[i]);
            LuckyItemFade(LuckyItem._bg);
            LuckyItemFade(LuckyItem._frame);
            LuckyItemFade(LuckyItem._icon);
            yield return new WaitForSeconds(5f);
            LuckyItem.ShowIcon(items[i]);
            if (i == items.Count - 1)
                i = -1;
            i++;
        }
    }

    void LuckyItemFade(Image img , float duration = 2f ) 
    {
        // Kills running tweens without completing them, snaps alpha to 0, fades in over 2 s, then
        // fades out over 2 s after a 1 s delay. That is 5 s in all, matching the wait in
        // ShowLuckyItem.
        img.DOKill( false );
        img.DOFade( 0, 0 );
        img.DOFade( 1, duration ).OnComplete( () =>
        {
            img.DOFade( 0, duration ).SetDelay(1);
        } );
    }

    void RefreshGoldBtn( TimeSpan span )
    {
        bool isFree;
        // While the gold countdown runs, the cost shows along with the remaining time and the 后免费
        // suffix, and the free count is hidden.
        if ( span.TotalSeconds > 0 )
        {
            CountTimeTips[0].text = uGUIPlayTool.TimeSpanToString( span ) + languageStr1;
            isFree = true;
        }
        else
        {
            // Once the time is up, the free count text shows only if GoldFreeNum is above 0, for
            // example 免费3/5 with 3 left of 5; otherwise the cost stays visible.
            isFree = _model.GoldFreeNum <= 0;
            if ( !isFree )
            {
                GoldFreeTimes.text = languageStr2 + _model.GoldFreeNum + "/" + _model.GoldFreeNumMax;
            }
            CountTimeTips[0].text = languageStr3;
        }
        GoldFreeTimes.Visible( !isFree );
        BtnsCost[0].Visible( isFree );
        
        // With no free draws left, the countdown label is cleared whichever branch ran.
        if(_model.GoldFreeNum <= 0)
        {
            CountTimeTips[0].text = string.Empty;
        }
    }

    void RefreshDiaBtn( TimeSpan span )
    {
        // The diamond button has no count: a running timer shows the cost, and an expired one
        // shows the free label instead.
        if ( span.TotalSeconds > 0 )
        {
            CountTimeTips[1].text = uGUIPlayTool.TimeSpanToString( span ) + languageStr1;
            BtnsCost[2].Visible( true );
            DiaFreeTimes.Visible( false );
        }
        else
        {
            CountTimeTips[1].text =  languageStr3;
            BtnsCost[2].Visible( false );
            DiaFreeTimes.Visible( true );
        }
        
    }


    void BuyLottery( LotteryType type )
    {
        // A failed check just brings the bottom panel back. A passing one records the type for the
        // reward popup and hides the panel while the gate plays.
        if ( CheckCanBuy( type ) )
        {
            isTween = true;
            lastBuyType = type;
            OpenTransferTween(type, OpenTransferCallback);
            BottomPanelTween(false);
        }
        else
        {
            BottomPanelTween(true);
        }
    }

    #region --openDoor--

    public void OpenTransferCallback(LotteryType type)
    {
        Message_Lottery.SendMessageLottery(5201, new object[] { type });
        // OnRewardShow unregisters itself on its first call, so each purchase opens one reward
        // popup.
        ResourceManager.ResisterRewardEvt(OnRewardShow);
    }

    bool CheckCanBuy(LotteryType type)
    {
        // Any open reward popup is closed first, since its rebuy button calls BuyLottery directly.
        LuaCavManager.PopCavNode(UIRootType.PopLotteryRwd);

        switch (type)
        {
            case LotteryType.GoldOnece:
                // Free single draws skip the currency check; the others need HaveEnoughRes for the
                // matching cost.
                if (_model.IsGoldFree)
                {
                    return true;
                }
                else
                {
                    return ResourceManager.HaveEnoughRes(ResType.Gold, _model.GoldCost);
                }
            case LotteryType.GoldTen:
                return ResourceManager.HaveEnoughRes(ResType.Gold, _model.GoldTenCost);
            case LotteryType.DiamondOnece:
                if (_model.IsDiaFree)
                {
                    return true;
                }
                else
                {
                    return ResourceManager.HaveEnoughRes(ResType.Diamond, _model.DiamondCost);
                }
            case LotteryType.DiamondTen:
                return ResourceManager.HaveEnoughRes(ResType.Diamond, _model.DiaTenCost);
            default:
                break;
        }
        return false;
    }

    public void OpenTransferTween(LotteryType type, UnityAction<LotteryType> action)
    {
        if(!GateOpenFinsh)
        {
            return;
        }
        GateOpenFinsh = false;

        TransferAudio(type);

        StartCoroutine(waitSecRotateOn(action,type));

        GoldBuyEFX.Visible(false);
        DiaBuyEFX.Visible(false);
        
        tweenSeq = DOTween.Sequence();

        // Timeline: spin -400° over 1 s; then scale to 3 over 0.8 s, with a +150° turn inserted at
        // 1 s; then scale back to 1 after a 0.2 s delay, with a -150° turn at 2 s plus 0.2 s.
        tweenSeq.Append(TransferGate.transform.DOLocalRotate(new Vector3(0, 0, -400f), 1.0f,RotateMode.LocalAxisAdd));
        // Moving the lucky item far up keeps it out of view during the animation;
        // BottomPanelTween(true) puts it back at zero.
        LuckyItem.transform.localPosition = new Vector3(0, 10000, 0);
        tweenSeq.Append(TransferGate.transform.DOScale(3f, 0.8f));
        tweenSeq.Insert(1f, TransferGate.transform.DORotate(new Vector3(0, 0, 150f), 0.8f, RotateMode.LocalAxisAdd));
        tweenSeq.Append(TransferGate.transform.DOScale(1, 0.8f).SetDelay(0.2f));
        tweenSeq.Insert(2f, TransferGate.transform.DORotate(new Vector3(0, 0, -150f), 0.8f, RotateMode.LocalAxisAdd).SetDelay(0.2f));
    }

    IEnumerator waitSecRotateOn(UnityAction<LotteryType> action , LotteryType type)
    {

        // With the default timings, the currency effect appears 0.6 s in and the callback runs 1.6
        // s after the buy; the gate auto-spin and GateOpenFinsh are restored just before it.
        rotation = false;
        
        yield return new WaitForSeconds(time1);
        switch (type)
        {
            case LotteryType.GoldOnece:
            case LotteryType.GoldTen:
                GoldBuyEFX.SetActive(true);
                break;
            case LotteryType.DiamondOnece:
            case LotteryType.DiamondTen:
                DiaBuyEFX.SetActive(true);
                break;
            default:
                break;
        }

        yield return new WaitForSeconds(time2);

        rotation = true;

        GateOpenFinsh = true;

        GoldBuyEFX.Visible(false);
        DiaBuyEFX.Visible(false);

        if (action != null)
        {
            action(type);
        }
    }

    #endregion


    void TransferAudio(LotteryType type)
    {
        switch (type)
        {
            case LotteryType.GoldOnece:
            case LotteryType.GoldTen:
                AudioManager.GetInstance().Play2DEffect(AudioOriginType.sound_ui_diamond_transfer);
                break;
            case LotteryType.DiamondOnece:
            case LotteryType.DiamondTen:
                AudioManager.GetInstance().Play2DEffect(AudioOriginType.sound_ui_role_electricity_02);
                break;
        }
    }

    void OnRewardShow( RewardLocalCollection collection )
    {
        // Unregistering first keeps later reward events from reopening this popup. The array order
        // must match what LotteryRwdShow.ImplentOnRender reads.
        ResourceManager.UnResisterRewardEvt( OnRewardShow );
        LuaCavManager.PushCavNode(UIRootType.PopLotteryRwd, new object[] { collection.GetRwdListSimple(), lastBuyType, new UnityEngine.Events.UnityAction<LotteryType>( BuyLottery ), new UnityEngine.Events.UnityAction<bool>( BottomPanelTween ) });
        isTween = false;
    }


    void FixedUpdate()
    {
        if ( rotation )
        {
            // Spins the gate at 25 degrees per second, scaled by the fixed step so the speed does
            // not depend on the physics rate.
            TransferGate.transform.Rotate( 0, 0, -25 * Time.fixedDeltaTime, Space.Self );
        }
    }

    void BottomPanelTween( bool show )
    {
        // Earlier tweens are killed first so a show and a hide never run together; hiding slides
        // the panel 160 units down over 0.5 s.
        BottomPanel.DOKill( false );
        if ( show )
        {
            BottomPanel.DOLocalMoveY( 0, 0.5f );
            LuckyItem.transform.localPosition = Vector3.zero;
        }
        else
        {
            BottomPanel.DOLocalMoveY( -160, 0.5f );
        }
    }

    void RestBottom()
    {
        // During a purchase the hidden panel is left as it is; otherwise pending tweens stop and
        // the panel snaps back to its resting position.
        if ( isTween )
            return;
        BottomPanel.DOKill( false );
        BottomPanel.anchoredPosition = Vector2.zero;
    }

    public void ViewAction( LotteryViewType type )
    {
        GetModel();
        switch ( type )
        {
            case LotteryViewType.GetLottery:
                Init();
                break;
            case LotteryViewType.BuyLottery:
                GoldCountTime.StartCountTime();
                DiaCountTime.StartCountTime();
                break;
            case LotteryViewType.RefreshNums:
                // A zero TimeSpan drives RefreshGoldBtn down its time-up branch, which refreshes
                // the free count text.
                RefreshGoldBtn(default(TimeSpan));
                break;
            case LotteryViewType.RestPanel:
                BottomPanelTween(true);
                break;
            default:
                break;
        }
    }
}
