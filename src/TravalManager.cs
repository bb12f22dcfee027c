/*
 * Drives the travel screen, showing either a running travel with a countdown and postcard
 * progress, or a setup view where rabbits fill my and friend slots, a duration toggle is chosen
 * and rewards are estimated. Awake caches cameras, parents and the player's travel model, and
 * InitPanel picks the view from the model's isTravel flag. ImplentOnRender hooks ViewAction into
 * the model and sends code 5101. The model's replies come back through ViewAction to rebuild the
 * panel, open a chooser or the postcard, or run the departure train. CloseOnRender undoes the
 * reward hook, reparents the train and destroys the pooled 3D rabbit models.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TravalManager : UIScriptBase {

    #region 语言
    private const string languageStr1 = "需要选择至少一个角色才可以出发！";
    private const string languageStr3 = "解锁明信片";
    //奖励通用
    private const string languageStr4 = "获得奖励";
    #endregion
    private TravalModel _model;
    /// <summary>
    /// Travel config keyed by the int value of TravalTimeType; CountReward looks up the chosen
    /// duration here, so every duration needs an entry.
    /// </summary>
    private Dictionary<int, DataTravel> travelDatas = new Dictionary<int, DataTravel>();
    //缓存的3dmodel
    private List<CheckRabbitUsed> tmpModel3d = new List<CheckRabbitUsed>();
    //摄像机，控制随动
    private Camera cmr3d, cmr2d;
    //需要对齐的对象
    #region UIPart
    public RectTransform Train;
    public GameObject NoTravelPanel;
    public Text TravalPerText, PlaceText, LeftTip;
    public GameObject NewTip;
    public SingleUIResponse PostcardBtn,GoBtn;
    public uGUICommonIcon Reward3;

    public GameObject TravelPanel;
    public Text TravalNamePerText;
    public Text CountTimeText;
    public GameObject CountTimePanel;
    public Image CardBg;
    public Text UnlockText;

    public List<TravalRabbitSlot> MyRabbitSlots = new List<TravalRabbitSlot>();
    public List<TravalRabbitSlot> FrdRabbitSlots = new List<TravalRabbitSlot>();
    public List<TravalTimeBtn> TimeBtns = new List<TravalTimeBtn>();
    public List<uGUICommonIcon> Rewards = new List<uGUICommonIcon>();
    public List<GameObject> TravalBgMask = new List<GameObject>();
    #endregion

    #region UI2
    public TravalPostcard PostcardPanel;
    public TravalChoseRabbit ChooseRabbitPanel;
    public TravalChoseRabbit FrdChooseRabbitPanel;
    public Color color, unLockColor;
    public Transform PopupWinParent;
    public Transform TrainParent;
    /// <summary>
    /// Train's anchored position captured in OnEnable; RestTrain and WaitSecTainParent put the
    /// train back there after tweens or reparenting.
    /// </summary>
    private Vector2 trainOriginPos;

    public GameObject Cloud;
    #endregion

    #region 用于按钮动画
    public List<WidgetEffectDesire> BtnEfList = new List<WidgetEffectDesire>();
    //将需要播动画的按钮开始动画
    private void StartEffect()
    {
        // Staggers the button effects by 0.2 s each, so entries 0, 1 and 2 get 0.2, 0.4 and 0.6.
        for (int i = 0; i < BtnEfList.Count; i++)
        {
            //开始框
            BtnEfList[i].SetToEffect((i+1) * 0.2f);
        }
    }
    #endregion

    /// <summary>
    /// Runs each time the screen is shown: ViewAction is hooked into the model before 5101 is sent,
    /// and panels are cleared after that request goes out.
    /// </summary>
    protected override void ImplentOnRender()
    {
        ExtensionFunction.Visible(Cloud, true);
        RestTrain();
        ModelObjectLoader.Instance.InactiveModels();
        ResourceManager.ResisterRewardEvt(OnRewardShow);
        _model.TravalViewAction = ViewAction;
        StartCoroutine(WaitSecTainParent());
        Message_Traval.SendMessageTraval(5101, null);
        RestAllPanel();
        StartEffect();
        base.ImplentOnRender();
    }

    private IEnumerator WaitSecTainParent()
    {
        yield return new WaitForSeconds(0.1f);
        // Setting Transform.parent keeps the world position, so after the move under
        // PopupWinParent the anchored position is restored from trainOriginPos.
        Train.transform.parent = PopupWinParent;
        Train.anchoredPosition = trainOriginPos;
    }

    protected override void CloseOnRender()
    {
        ResourceManager.UnResisterRewardEvt(OnRewardShow);
        ExtensionFunction.Visible(CountTimeText, true);
        ExtensionFunction.Visible(UnlockText, false);
        ExtensionFunction.Visible(Cloud, false);
        Train.transform.parent = TrainParent;
        TravalNamePerText.color = color;
        OnOffAllModel(false);
        // Walks the pool backward so removals do not shift entries still to be visited; models
        // still alive are destroyed after half a second, and the pool ends empty.
        for (int i = tmpModel3d.Count - 1; i >= 0; i--)
        {
            if (tmpModel3d[i] != null)
            {
                Destroy(tmpModel3d[i].gameObject, 0.5f);
            }
            tmpModel3d.Remove(tmpModel3d[i]);
        }
        RestTrain();
        base.CloseOnRender();
    }

    /// <summary>
    /// _model must be read before InitPanel and InitPostcard use it. PopupWinParent keeps its
    /// inspector value when DynamicWin/offset is not found, while TrainParent is always overwritten
    /// with the train's current parent.
    /// </summary>
    protected override void Awake()
    {
        cmr3d = Camera.main;
        cmr2d = GameObject.Find("HomelandWin/2DCam").GetComponent<Camera>();
        TrainParent = Train.transform.parent;
        GameObject go = GameObject.Find("DynamicWin/offset");
        if (go)
        {
            PopupWinParent =go.transform;
        }
        
        _model = GameManager._Player.GetTraval;
        travelDatas = ConfigDataModel.getInstance().GeTravelDatas();
        InitPanel();
        _model.InitPostcard();
        base.Awake();
    }

    private void OnEnable()
    {
        trainOriginPos = Train.anchoredPosition;
    }

    //初始化大面板
    public void InitPanel()
    {
        NewTip.SetActive(_model.HaveNewPoscard);
        // isTravel chooses between the running-travel view and the setup view; ViewAction's
        // GetTraval case calls this again to rebuild.
        if (_model.isTravel)
        {
            OpenTravelPanel();
        }
        else
        {
            OpenNoTravelPanel();
        }
    }
    private void RestTrain()
    {
        // DOKill stops the departure tweens from TrainTween, including delayed ones, so they
        // cannot move the train after it is reset.
        Train.DOKill();
        Train.anchoredPosition = trainOriginPos;
    }

    private void RefreshCountTime(TimeSpan span)
    {
        // Hours is unpadded while minutes and seconds use two digits, so 1 h 5 min 3 s shows as
        // 1:05:03.
        CountTimeText.text = span.Hours + ":" + span.Minutes.ToString("00") + ":" + span.Seconds.ToString("00");
    }

    #region 外出状态
    private void OpenTravelPanel()
    {
        ExtensionFunction.Visible(TravelPanel, true);
        ExtensionFunction.Visible(NoTravelPanel, false);
        TravalNamePerText.text = _model.PlaceName;
        ShowPostcardMask(_model.CurFinishPer);
        CardBg.overrideSprite = _model.GetSprite(_model.PlaceCode);

        // A travel already finished asks for fresh data one second later through WaitSec.
        if (_model.Info != null && _model.Info.IsFinish)
        {
            StartCoroutine(WaitSec());
        }
        // Counts down to Info.EndTime while TravelPanel stays active, with RefreshCountTime and
        // TimeOver passed as its update and finish callbacks.
        StartCoroutine(uGUIPlayTool.IECountTimeCoroutine(_model.Info.EndTime, () =>
        {
            return TravelPanel.activeSelf;
        }, RefreshCountTime, TimeOver));
    }

    private void TimeOver()
    {
        // Points the Lua back button at HandRefresh, which restores the default button after one
        // use.
        LuaCmdSender.SendLuaCommander(LuaCmdType.SetBackBtnCallback, new UnityAction(HandRefresh));
        // Unlock runs in parallel with WaitSec: the unlock text shows for 5 s while the refresh
        // request goes out after 1 s.
        if (_model.PlaceCode != _model.Info.NextTravalPlace)
        {
            //there is unlock effect
            StartCoroutine(Unlock());
        }
        StartCoroutine(WaitSec());
    }

    private IEnumerator Unlock()
    {
        OpenUnlockPanel(true);
        yield return new WaitForSeconds(5);
        OpenUnlockPanel(false);
    }

    private IEnumerator WaitSec()
    {
        yield return  new WaitForSeconds(1f);
        // Sends only if the screen is still rendered when the second has passed.
        if (RenderView)
        {
            Message_Traval.SendMessageTraval(5101, null);
        }
    }

    private void HandRefresh()
    {
        Message_Traval.SendMessageTraval(5101, null);
        LuaCmdSender.SendLuaCommander(LuaCmdType.SetBackBtnDefault);
    }

    private void OpenUnlockPanel(bool on)
    {
        ExtensionFunction.Visible(CountTimeText, !on);
        if (on)
        {
            UnlockText.text = "解锁明信片-"+ _model.PlaceName ;
            TravalNamePerText.text = _model.PlaceName;
            TravalNamePerText.color = unLockColor;
            // Forcing 100 percent turns off masks 0 through 9 in ShowPostcardMask.
            _model.CurFinishPer = 100;
            ShowPostcardMask(_model.CurFinishPer);
        }else
        {
            TravalNamePerText.color = color;
        }
    }

    private Tweener TrainTween()
    {
        // With a width of 400, startPos is 270: the train runs from 270 to -270 over 5 s and then
        // hides the models. It runs on to -1200 between 6 s and 11 s, and the returned tween snaps
        // it back to 270 at 11 s.
        float startPos = Train.sizeDelta.x / 2 + 70;
        ((Transform)Train).localPosition = new Vector2(startPos, ((Transform)Train).localPosition.y);
        Train.DOLocalMoveX(-startPos, 5).OnComplete(() => OnOffAllModel(false));
        Train.DOLocalMoveX(-Train.sizeDelta.x * 3, 5).SetDelay(6);
        // Slots are hidden at once, before the train moves.
        OpenSlots(false);
        // The caller chains onto this last tween, so its completion marks the end of the whole
        // sequence.
        return Train.DOLocalMoveX(startPos, 0).SetDelay(11);
    }

    #endregion

    //背景条计算
    private void ShowPostcardMask(float percent)
    {
        // Mask i stays active while percent is below (i+1)*10, so 35 percent turns off masks 0 to
        // 2 and leaves mask 3 onward active.
        for (int i = 0; i < TravalBgMask.Count; i++)
        {
            bool isOn = percent < (i + 1) * 10;
            TravalBgMask[i].SetActive(isOn);
        }
    }

    #region 非外出状态
    private void OpenNoTravelPanel()
    {
        ExtensionFunction.Visible(NoTravelPanel, true);
        ExtensionFunction.Visible(TravelPanel, false);
        OpenSlots(true);
        // The 0.## format drops trailing zeros, so 12.5 shows as 12.5% and 40 as 40%.
        TravalPerText.text = _model.CurFinishPer.ToString("0.##")+"%";
        PlaceText.text = _model.PlaceName;
        LeftTip.text = GetLangConstant("tip_travel");
        InitBtnEvent(true);
    }

    //按照time刷新，当改变的时候
    private void RefreshByTimeBtn(TravalTimeType type)
    {
        InitReward(type);
    }

    #region 奖励
    //初始化奖励
    private void InitReward(TravalTimeType type)
    {
        // Sums the estimates of both slot lists. Rewards needs at least two entries, the first
        // showing gold and the second stone, and Reward3 shows the configured reward for the
        // chosen duration.
        int gold = 0, stone = 0;
        int[] meCount = CountReward(MyRabbitSlots, type);
        int[] frdCount = CountReward(FrdRabbitSlots, type);
        gold += meCount[0] + frdCount[0];
        stone += meCount[1] + frdCount[1];
        Rewards[0].ShowIcon(1, gold);
        Rewards[1].ShowIcon(6, stone);
        Reward3.ShowIcon(ConfigDataModel.getInstance().GeTravelDatas()[(int)type].travelUiReward);
    }

    private int[] CountReward(List<TravalRabbitSlot> slots, TravalTimeType type)
    {
        int gold = 0;
        int stone = 0;
        int tu = (int)type;
        var td = travelDatas[tu];
        for (int i = 0; i < slots.Count; i++)
        {
            TravalFrdInfo fInfo = slots[i].Info;
            // Only slots marked On whose 3D model exists and is active count toward the estimate.
            if (fInfo != null && fInfo.CurState == TravalRabbitType.On)
            {
                if (slots[i].FollowTarget.model == null || !slots[i].FollowTarget.model.gameObject.activeSelf)
                    continue;
                DataRabbitBase rb = ConfigDataModel.getInstance().GetRabbitBase(fInfo.RabbitId);
                // With base 100, level 5 of 10 and rate 0.5, the result is 100 * (1 + 0.5 * 0.5) =
                // 125, truncated to int. The 1f factor keeps the level division in floating point,
                // since int division would give 0 below max level.
                gold += (int)(td.baseGold * (1f + (1f * fInfo.RabbitLv / rb.maxLvl) * td.goldRate));
                stone += (int)(td.baseStone * (1f + (1f * fInfo.RabbitLv / rb.maxLvl) * td.stoneRate));
            }
        }
        return new int[] { gold, stone };
    }

    #endregion

    //开始旅行的逻辑
    private void GoTravel()
    {
        // Without a selected duration the click does nothing.
        TravalTimeBtn tBtn = CheckTimeBtnOn();
        if (!tBtn)
            return;
        int time = (int)tBtn.TimeType;
        List<TravalFrdInfo> infos = GetChosenInfo(MyRabbitSlots);
        List<TravalFrdInfo> frdInfos = GetChosenInfo(FrdRabbitSlots);
        // No rabbit in either list shows a tip; otherwise code 5103 carries the duration value and
        // both chosen lists.
        if (infos.Count + frdInfos.Count == 0)
        {
            GameManager.DynamicWin.ShowTips(languageStr1, 2);
        }
        else
        {
            Message_Traval.SendMessageTraval(5103, new object[] { time, infos, frdInfos });
        }
    }

    //返回选中的信息
    private List<TravalFrdInfo> GetChosenInfo(List<TravalRabbitSlot> slots)
    {
        List<TravalFrdInfo> infos = new List<TravalFrdInfo>();
        foreach (var slot in slots)
        {
            // Chosen order follows slot order, and slots not switched on are left out.
            if (slot.ItsOn)
            {
                infos.Add(slot.Info);
            }
        }
        return infos;
    }

    //根据集合模型上下 
    private void ChoseFinish(List<TravalFrdInfo> infos, bool isMe)
    {
        // Both choose panels receive this as their finish callback, and it reassigns slots from
        // the chosen infos in order.
        List<TravalRabbitSlot> slots;
        if (isMe)
            slots = MyRabbitSlots;
        else
            slots = FrdRabbitSlots;
        for (int i = 0; i < slots.Count; i++)
        {
            // Each slot first releases its current model, calling Rest on its CheckRabbitUsed and
            // clearing the link, before any rabbit is shown again.
            if (slots[i].FollowTarget.model != null)
            {
                CheckRabbitUsed use = slots[i].FollowTarget.model.GetComponent<CheckRabbitUsed>();
                if (use)
                    use.Rest();
                slots[i].FollowTarget.model = null;
            }
            // The first infos.Count slots get rabbits, loaded or reused through GetModel3d; later
            // slots are hidden and switched off, and infos beyond the slot count are ignored.
            if (i < infos.Count)
            {
                slots[i].ShowRabbit(infos[i], cmr3d, cmr2d, GetModel3d);
            }
            else
            {
                slots[i].ShowOn(false);
                slots[i].ItsOn = false;
            }
        }
        OnOffAllModel(true);
        // Rewards are recomputed only when a duration is toggled on.
        TravalTimeBtn tBtn = CheckTimeBtnOn();
        if (tBtn)
        {
            RefreshByTimeBtn(tBtn.TimeType);
        }
    }


    private TravalTimeBtn CheckTimeBtnOn()
    {
        // Returns the first toggled-on button in list order, or null when none is on.
        foreach (var btn in TimeBtns)
        {
            if (btn.SelfTog.isOn)
                return btn;
        }
        return null;
    }

    /// <summary>
    /// With on true, only switched-on slots show; with false, every slot is hidden. The choose
    /// panels and postcard panel receive this method as a callback.
    /// </summary>
    private void OnOffAllModel(bool on)
    {
        for (int i = 0; i < MyRabbitSlots.Count; i++)
        {
            if (on && MyRabbitSlots[i].ItsOn)
            {
                MyRabbitSlots[i].ShowOn(true);
            }
            else
            {
                MyRabbitSlots[i].ShowOn(false);
            }
        }
        for (int i = 0; i < FrdRabbitSlots.Count; i++)
        {
            if (on && FrdRabbitSlots[i].ItsOn)
            {
                FrdRabbitSlots[i].ShowOn(true);
            }
            else
            {
                FrdRabbitSlots[i].ShowOn(false);
            }
        }
    }

    private void OpenSlots(bool On)
    {
        for (int i = 0; i < MyRabbitSlots.Count; i++)
        {
            MyRabbitSlots[i].Visible(On);
        }
        for (int i = 0; i < FrdRabbitSlots.Count; i++)
        {
            FrdRabbitSlots[i].Visible(On);
        }
    }

    /// <summary>
    /// Resets only the Rewards list texts to x0; Reward3 is left as it was.
    /// </summary>
    private void RestReward()
    {
        foreach (uGUICommonIcon r in Rewards)
        {
            r._rewardTxt.text = "x" + 0;
        }
    }

    private void RestSlot()
    {

    }

    private CheckRabbitUsed GetModel3d(int avId)
    {
        // Destroyed Unity objects compare equal to null, so models destroyed elsewhere drop out
        // before reuse is checked.
        tmpModel3d.RemoveAll(m => m == null);
        foreach (var rabbit3d in tmpModel3d)
        {
            // Reuses the first unused pooled model with the same avatar id and marks it used.
            if (rabbit3d.AvId == avId && rabbit3d.Used == false)
            {
                rabbit3d.Used = true;
                return rabbit3d;
            }
        }

        // Otherwise loads a new model from the configured path and makes sure it carries a reset
        // CheckRabbitUsed for this id before pooling it.
        string avPath = ConfigDataModel.getInstance().GetRabbitAv(avId).modelPath;
        var go = ModelObjectLoader.Instance.LoadRabbitAvModelSimple(avId, avPath);
        var checkUse = go.GetComponent<CheckRabbitUsed>();
        if (checkUse)
        {
            checkUse.Rest();
            checkUse.AvId = avId;
        }
        else
        {
            checkUse = go.AddComponent<CheckRabbitUsed>();
            checkUse.AvId = avId;
        }
        checkUse.Used = true;
        tmpModel3d.Add(checkUse);
        return checkUse;
    }
    #endregion

    #region 按钮的初始化注册
    private void InitBtnEvent(bool open)
    {
        // With open false, every toggle becomes non-interactive and the loop skips the rest. With
        // open true, the first toggle is switched on and each toggle reports changes to
        // RefreshByTimeBtn.
        for (int i = 0; i < TimeBtns.Count; i++)
        {
            TimeBtns[i].SelfTog.interactable = open;
            if (!open)
                continue;
            if (i == 0)
            {
                TimeBtns[i].SelfTog.isOn = true;
            }
            TimeBtns[i].DoAction = RefreshByTimeBtn;
        }
		
        if (open)
        {
            // AddEvent is called on every open, so the handlers stack, but SingleUIResponse runs only
            // the first click entry, so a click still acts once.
            PostcardBtn.AddEvent(() => Message_Traval.SendMessageTraval(5104, null), EventTriggerType.PointerClick);
            GoBtn.AddEvent(GoTravel, EventTriggerType.PointerClick);
            foreach (TravalRabbitSlot slot in MyRabbitSlots)
            {
                // My add buttons open the local chooser directly, with ChoseFinish and
                // OnOffAllModel as callbacks.
                slot.AddBtn.AddEvent(() =>
                {
                    //点击添加我的兔子按钮打开所有slot（会先播放关闭动画）                    
                    OnOffAllModel(false);
                    ChooseRabbitPanel.Init(_model.MyRabbitInfos, _model.MeMax, true, ChoseFinish, OnOffAllModel);
                    ChooseRabbitPanel.Visible(true); 
                }, EventTriggerType.PointerClick);
            }
            foreach (TravalRabbitSlot slot in FrdRabbitSlots)
            {
                // Friend add buttons only send 5102; the friend chooser opens later from
                // ViewAction's GetFriend case.
                slot.AddBtn.AddEvent(() => Message_Traval.SendMessageTraval(5102, null), EventTriggerType.PointerClick);
            }
        }
        else
        {
            // Closing clears the handlers the open branch added.
            PostcardBtn.ClearEvent();
            GoBtn.ClearEvent();
            foreach (TravalRabbitSlot slot in MyRabbitSlots)
            {
                slot.AddBtn.ClearEvent();
            }
            foreach (TravalRabbitSlot slot in FrdRabbitSlots)
            {
                slot.AddBtn.ClearEvent();
            }
        }
    }
    #endregion

    /// <summary>
    /// Clearing the Inited flags and the model's FriendInit makes the choosers and postcard panel
    /// set up again on next use.
    /// </summary>
    private void RestAllPanel()
    {
        ChooseRabbitPanel.Inited = false;
        FrdChooseRabbitPanel.Inited = false;
        _model.FriendInit = false;
        PostcardPanel.Inited = false;
        OnOffAllModel(false);
        RestReward();
        foreach (var slot in MyRabbitSlots)
        {
            slot.Rest();
        }
        foreach (var slot in FrdRabbitSlots)
        {
            slot.Rest();
        }
    }

    /// <summary>
    /// Runs when the departure sequence ends: it asks for fresh state with 5101, then empties slots
    /// and rewards.
    /// </summary>
    private void RefreshUI()
    {
        Message_Traval.SendMessageTraval(5101, null);
        RestAllPanel();
    }

    private static void OnRewardShow(RewardLocalCollection collection)
    {
        // Forwards each reward collection, headed by languageStr4, to the event controller's plan.
        DalsarexEventController.AddRewardInfoToPlan(collection, languageStr4);
    }

    #region 主面板回调函数
    public void ViewAction(TravalViewActType type, object objs)
    {
        switch (type)
        {
            case TravalViewActType.GetTraval:
                InitPanel();
                break;
            case TravalViewActType.GetFriend:
                // The friend chooser is set up with the model's friend rabbits and limit, and
                // models are hidden before it shows.
                FrdChooseRabbitPanel.Init(_model.FrdRabbitInfos, _model.FrdMax, false, ChoseFinish, OnOffAllModel);
                OnOffAllModel(false);
                FrdChooseRabbitPanel.Visible(true);
                break;
            case TravalViewActType.Begin:
                // Begin locks the buttons, plays the train and refreshes once the final tween
                // completes at 11 s.
                InitBtnEvent(false);
                TrainTween().OnComplete(RefreshUI);
                break;
            case TravalViewActType.GetPostcard:
                OnOffAllModel(false);
                PostcardPanel.Visible(true);
                PostcardPanel.Init(OnOffAllModel);
                break;
            default:
                break;
        }
    }
    #endregion
}
