/*
 * Shows the end-of-run screen for an endless race: score, best score, distance, merged rewards
 * and, when there is one, the friend whose endless score was beaten. Initialize sets the localized
 * labels, wires the share and back buttons and calls ReadyAni to shrink or offset the animated
 * parts. OnImplent then fills the texts from the player's RacePlayerInfo, and OnEnable starts
 * IeAni to bring everything in. The history-best stamp and the panel shake play only when the run
 * set a new score record. The back button queues a link to the cake-ready window and leaves for
 * the homeland scene once SendCakeInit calls back.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RaceResultEndlessPanel : UIScriptModule
{

    public List<UGUITools> BtnTweenList = new List<UGUITools>();

    public Text HistoryBesText;
    public Text ScoreText;
    public Text DisValueText;

    public Text TopTileText;
    public GameObject RwdScrollRect;
    public GameObject RewardItem;



    public Text HistoryBestTagText;
    public Text MidTitleText;



    public UIPlayerIconItem PlayerIcon; //好友图标
    public GameObject CupGo; //奖杯
    public Text FriendScoreText;



    public SingleUIResponse ShareBtn;
    public RaceResultSharePanel SharePanel;

    public SingleUIResponse BackBtn;



    public Transform titleBg;

    public Transform lightImg;
    public Transform starImg;

    public Transform upBg;
    public Transform downBg;

    public UGUITools historyBest;

    public SingleUIResponse galleTec_ShareBtn;


    /// <summary>
    /// IeAni scales each entry in from zero, 0.3 s apart by index.
    /// </summary>
    private List<uGUICommonIcon> RewardItems = new List<uGUICommonIcon>();


    protected override void Awake()
    {
        base.Awake();
    }

    private void OnEnable()
    {
        // Replays the intro each time the panel becomes active, so the collapsed state from
        // ReadyAni must already be in place.
        ShowAni();
    }


    public override void OnImplent(UIScriptBase script)
    {
        // Fills the texts and reward icons from the player's race info before the base module
        // handling runs.
        ShowEndlessLayer();
        base.OnImplent(script);
    }


    public override void OnUpdate(UIScriptBase script)
    {
        base.OnUpdate(script);
    }


    protected override void Initialize(UIScriptBase script)
    {
        InitString();

        // The visible share button is galleTec_ShareBtn; ShareBtn is hidden and gets no click
        // handler here.
        ExtensionFunction.Visible(galleTec_ShareBtn, true);
        ExtensionFunction.Visible(ShareBtn, false);
        galleTec_ShareBtn.AddEvent(OnShareBtn, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        BackBtn.AddEvent(OnBackBtn, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        // Shrinks and offsets the animated parts so IeAni has a start state to tween from; without
        // this they would already sit in place before the intro.
        ReadyAni();
        base.Initialize(script);
    }

    private void InitString()
    {
        HistoryBestTagText.text = GetLangConstant(LanguageConstantType.tip_history_best);
        TopTileText.text = GetLangConstant("tip_reward");
        MidTitleText.text = GetLangConstant("endless_result_title_2");
    }

    private void ShowEndlessLayer()
    {
        RacePlayerInfo info = RaceManager.getInstance().yourRacePlayerInfo;

        ScoreText.text = info.curScore.ToString();
        // Shows the current score when this run is the new best, otherwise the stored best; for
        // example, a score of 900 against a best of 1200 shows 1200.
        HistoryBesText.text = string.Format(ExtensionFunction.GetLanguage("endless_result_title_1"), info.isScoreHistoryBest ? info.curScore.GetValue() : info.selfHistoryBestScore);
        DisValueText.text = uGUIPlayTool.GetFloatPrecision(info.distance.GetValue(), 2).ToString();

        //奖励显示
        BpUtil.MergeReward(info.rewardItemList);
        // Rewards are merged through BpUtil before the list is converted to local entries for
        // display.
        List<RewardLocalBase> rewardLocalList = info.rewardItemList.ToLocalBaseList();

        // The reward area stays hidden here; IeAni reveals it about 0.7 s into the intro.
        ExtensionFunction.Visible(RwdScrollRect, false);
        for (int i = 0; i < rewardLocalList.Count; i++)
        {
            // Each reward gets a fresh copy of the RewardItem template. A copy without a
            // uGUICommonIcon is still shown but stays empty.
            var go = ItemsCreater.getInstance().Create<uGUICommonIcon>(RewardItem);
            ExtensionFunction.Visible(go, true);
            var item = go.GetComponent<uGUICommonIcon>();

            if (item)
            {
                item.ShowIcon(rewardLocalList[i]);
            }

        }



        // The best-score badge is shown only for a new record, matching the stamp animation at the
        // end of IeAni.
        ExtensionFunction.Visible(historyBest, info.isScoreHistoryBest);

        var winFri = info.winEndlessFriend;

        // With no beaten friend, the icon, cup and friend score are hidden; otherwise they are
        // filled with that friend's icon, id, VIP level, name and score.
        if (winFri == null)
        {
            ExtensionFunction.Visible(PlayerIcon, false);
            ExtensionFunction.Visible(CupGo, false);
            ExtensionFunction.Visible(FriendScoreText, false);
        }
        else
        {
            PlayerIcon.SetContent(winFri.playerIcon, winFri.playerId, winFri.playerVip, null);
            PlayerIcon.nameTxt.text = winFri.playerName;
            FriendScoreText.text = winFri.score.ToString();
        }

        // Reports the endless daily quest each time the result is filled in.
        GalleTecPush.DoDailyQuestReward("Job.Daily.Game.Endless");  //每日任务
    }

    private void OnBackBtn()
    {
        // Queues a WinLink plan toward the cake-ready window with the current match type, then
        // changes scene only inside the SendCakeInit callback.
        DalsarexEventController.AddPlan(GuideType.WinLink, new LinkWndPara(UIRootType.CakeReady, CakeReadyManager.getInstance().GetMatchType));
        Message_Cake.SendCakeInit(CakeReadyManager.getInstance().GetMatchType, () =>
        {
            GameManager.ChangeScene(GameStateType.Game_Homeland);
        });
    }


    private void OnShareBtn()
    {
        // The share window type comes from the race info rather than being fixed to the endless
        // type.
        SharePanel.ShowShareWin(RaceManager.getInstance().raceInfo.GetRaceResultWndType());
    }

    private void FixedUpdate()
    {
        if (lightImg)
        {
            // Turns the light by -10 degrees per second of fixed time; with a 0.02 s fixed step
            // that is -0.2 degrees per call.
            lightImg.Rotate(0f, 0f, -10 * Time.fixedDeltaTime, Space.Self);
        }
    }


    public void ReadyAni()
    {
        titleBg.localScale = Vector3.zero;
        // upBg is raised by 156 units here, and IeAni later tweens its local y back to 0.
        upBg.localPosition = new Vector3(upBg.localPosition.x, upBg.localPosition.y + 156, 0);
        downBg.localPosition = new Vector3(upBg.localPosition.x, upBg.localPosition.y + 164, 0);

        ExtensionFunction.Visible(starImg, false);
        starImg.localScale = Vector3.zero;

        ExtensionFunction.Visible(lightImg, false);
        lightImg.localScale = Vector3.zero;

        // The badge and buttons are set to their pre-tween scale so StampAni and BtnTween can play
        // from it.
        historyBest.ReadyScale();
        foreach (var btn in BtnTweenList)
        {
            btn.ReadyScaleY();
        }
    }


    private void ShowAni()
    {
        StartCoroutine(IeAni());
    }

    /// <summary>
    /// Timeline from the coroutine start: the title at 0.1 s, the star and light 0.3 s later, upBg
    /// at 0.4 s, rewards and downBg at 0.7 s, buttons at 1.0 s staggered 0.1 s apart, and the
    /// record stamp at 1.3 s.
    /// </summary>
    public IEnumerator IeAni()
    {
        yield return new WaitForSeconds(0.1f);

        titleBg.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        ExtensionFunction.Visible(starImg, true);
        starImg.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(0.3f);

        ExtensionFunction.Visible(lightImg, true);
        lightImg.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(0.3f);

        yield return new WaitForSeconds(0.3f);

        upBg.DOLocalMoveY(0, 0.3f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.3f);

        ExtensionFunction.Visible(RwdScrollRect, true);
        for (int i = 0; i < RewardItems.Count; i++)
        {
            RewardItems[i].transform.localScale = Vector3.zero;
            ExtensionFunction.Visible(RewardItems[i], true);
            // Each reward starts 0.3 s after the one before it; for example, the third (i = 2)
            // waits 0.6 s.
            RewardItems[i].transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(i * 0.3f);
        }

        downBg.DOLocalMoveY(0, 0.3f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(0.3f);

        for (int i = 0; i < BtnTweenList.Count; i++)
        {
            BtnTweenList[i].BtnTween().SetDelay(i * 0.1f);
        }

        yield return new WaitForSeconds(0.3f);

        if (RaceManager.getInstance().yourRacePlayerInfo.isScoreHistoryBest)
        {
            historyBest.StampAni(0);
            // The shake lasts 0.4 s, with strength 5 and vibrato 10, and starts 0.45 s after the
            // stamp begins.
            transform.DOShakePosition(0.4f, 5, 10).SetDelay(0.45f);
        }
    }


}
