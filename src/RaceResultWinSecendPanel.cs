/*
 * Builds and animates the result panel shown after a won race, using a score layout or a rank
 * layout chosen by raceInfo.isRankRace. Initialize sets the localized button texts and wires the
 * clicks. The first OnImplent fills in targets, rewards, buttons and the PVE next-level choice
 * through ShowOtherLayer, and every OnImplent plays the win sound. OnEnable starts IEShowAni,
 * which reveals titles, score bar, rank rows, buttons and the first-perfect reward popup on a
 * fixed timeline. isPerfect and isFRwd, set during that reveal, make FixedUpdate spin Light and
 * FRwdHole, while nextLevelID and nextLevelStamina carry the next-level choice from ShowOtherLayer
 * to OnNextBtn.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RaceResultWinSecendPanel : UIScriptModule
{
    public GameObject SecendLayer;

    public GameObject PerfectTitleBg;

    public GameObject GoodTitleBg;

    public GameObject[] TitleImgs;

    public GameObject Light;

    public GameObject Star;

    public GameObject ScoreUI;

    public GameObject RankUI;

    public GameObject TargetItem;

    public GameObject RewardItem;

    public Transform ScoreTargetParent;

    public Transform RankTargetParent;

    public Transform ScoreRwdParent;

    public Transform RankRwdParent;

    public SingleUIResponse ShareBtn;

    public RaceResultSharePanel SharePanel;

    public SingleUIResponse BackBtn;

    public SingleUIResponse BackRepairBtn;

    public SingleUIResponse ReplayerBtn;

    public Text ReplayVitCost;

    public List<UGUITools> BtnTweenList = new List<UGUITools>();

    public List<RaceResultRankItem> RankItemList;

    public GameObject TimeIcon;

    public GameObject ScoreIcon;

    public Text ScoreValueText;

    public uGUICommonIcon RankFirstRwd;

    public uGUICommonIcon ScoreFirstRwd;

    public Text BackBtnStr;

    public Text ShareBtnStr;

    public Text ReplayeBtnStr;

    public Text FixBtnText;

    public GameObject PopRwdWind;

    public Transform FRwdHole;

    public uGUICommonIcon FPRwdPrefab;

    public SingleUIResponse PopRwdClose;

    public Text PopRwdTitleText;

    public Transform ScoreScoreBar;

    /// <summary>
    /// Set by ShowUI for a Perfecct finish; from then on FixedUpdate keeps turning Light.
    /// </summary>
    private bool isPerfect;

    /// <summary>
    /// Set by ShowFirstRwd when the first-perfect reward icon is shown, so FixedUpdate starts
    /// turning FRwdHole.
    /// </summary>
    private bool isFRwd;

    /// <summary>
    /// Guards ShowOtherLayer so that targets and rewards are created on the first OnImplent only.
    /// </summary>
    private bool isInit;

    public SingleUIResponse galleTec_ShareBtn;

    public Text galleTec_ShareBtnStr;

    public SingleUIResponse galleTec_NextBtn;

    public Text galleTec_NextTxt;

    /// <summary>
    /// Zero means there is no next level. ShowOtherLayer fills it for PVE races, and OnNextBtn
    /// reads it together with nextLevelStamina.
    /// </summary>
    private int nextLevelID;

    private int nextLevelStamina;

    public GameObject raceRankingPrefab;

    public GameObject raceRanking_Obj;

    private List<UITargetInfo> TargetItemList = new List<UITargetInfo>();

    private List<uGUICommonIcon> RewardItemList = new List<uGUICommonIcon>();

    /// <summary>
    /// Rows created by PopulateRankingList; they are hidden on enable and shown by IEShowAni once
    /// the score bar appears.
    /// </summary>
    private List<RaceRankingItem> raceRankingItem = new List<RaceRankingItem>();

    protected override void Initialize(UIScriptBase script)
    {
        InitString();
        Init();
        base.Initialize(script);
    }

    public override void OnImplent(UIScriptBase script)
    {
        // The building happens once per panel instance; later calls only replay the sound.
        if (!isInit)
        {
            ShowOtherLayer();
            isInit = true;
        }
        AudioManager.GetInstance().Play2DEffect(SoundConstant.EFFECT_WIN);
        base.OnImplent(script);
    }

    private void OnEnable()
    {
        // Ranking rows start hidden so that IEShowAni can reveal them 1.2 s into the animation.
        foreach (RaceRankingItem item in raceRankingItem)
        {
            ExtensionFunction.Visible(item, false);
        }
        ShowAni();
    }

    public override void OnUpdate(UIScriptBase script)
    {
        base.OnUpdate(script);
    }

    private void FixedUpdate()
    {
        // Turns at -10 degrees per second around z; with a 0.02 s fixed step, each call rotates
        // 0.2 degrees.
        if (isPerfect)
        {
            Light.transform.Rotate(0f, 0f, -10f * Time.fixedDeltaTime);
        }
        if (isFRwd)
        {
            FRwdHole.transform.Rotate(0f, 0f, -10f * Time.fixedDeltaTime);
        }
    }

    private void Init()
    {
        // TargetItem and RewardItem are templates that ShowOtherLayer clones, and the first-reward
        // icons stay hidden until ShowFirstRwd, so all four start invisible.
        ExtensionFunction.Visible(TargetItem, false);
        ExtensionFunction.Visible(RewardItem, false);
        ExtensionFunction.Visible(RankFirstRwd, false);
        ExtensionFunction.Visible(ScoreFirstRwd, false);
        galleTec_ShareBtn.AddEvent(OnShareBtn, EventTriggerType.PointerClick);
        galleTec_NextBtn.AddEvent(OnNextBtn, EventTriggerType.PointerClick);
        // Both back buttons share OnBackBtn, which picks the destination from MainShipManager
        // state.
        BackBtn.AddEvent(OnBackBtn, EventTriggerType.PointerClick);
        BackRepairBtn.AddEvent(OnBackBtn, EventTriggerType.PointerClick);
        ReplayerBtn.AddEvent(OnReRunBtn, EventTriggerType.PointerClick);
        PopRwdClose.AddEvent(delegate
        {
            ExtensionFunction.Visible(PopRwdWind, false);
        }, EventTriggerType.PointerClick);
    }

    private void InitString()
    {
        BackBtnStr.text = ExtensionFunction.GetLanguage("btn_return");
        ShareBtnStr.text = ExtensionFunction.GetLanguage("btn_share");
        galleTec_ShareBtnStr.text = ExtensionFunction.GetLanguage("btn_share");
        ReplayeBtnStr.text = ExtensionFunction.GetLanguage("btn_try_again");
        PopRwdTitleText.text = ExtensionFunction.GetLanguage("result_firsttime_diamond");
    }

    private void ShowOtherLayer()
    {
        // Visibility and scales are reset first so that the reveal coroutine grows each element
        // from zero.
        RestPanle();
        RestAni();
        RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
        RacePlayerInfo yourRacePlayerInfo = RaceManager.getInstance().yourRacePlayerInfo;
        bool isRankRace = raceInfo.isRankRace;
        ExtensionFunction.Visible(ScoreUI, !isRankRace);
        ExtensionFunction.Visible(RankUI, isRankRace);
        ReplayVitCost.text = LevelInfoController.Instance.GetLevelInfoWithChapterLevel(raceInfo.dataLevel.chapterId, raceInfo.dataLevel.levelId).NextStaminaCost.ToString();
        List<RaceTargetInfo> targetList = RaceTargetManager.getInstance().targetList;
        for (int i = 0; i < targetList.Count; i++)
        {
            // Targets fly in from x -500 one after another. With a delay of i*0.5 and a 0.5 s
            // duration, the third target (i=2) starts at 1.0 s and lands at 1.5 s.
            UITargetInfo uITargetInfo = ItemsCreater.getInstance().Create<UITargetInfo>(TargetItem, isRankRace ? RankTargetParent : ScoreTargetParent);
            ExtensionFunction.Visible(uITargetInfo, true);
            UGUITools component = uITargetInfo.GetComponent<UGUITools>();
            component.ReadyX(-500f);
            component.FlyInX(0.5f).SetDelay((float)i * 0.5f);
            TargetItemList.Add(uITargetInfo);
            uITargetInfo.ShowRaceResultTarget(targetList[i]);
        }
        List<RewardItem> rewardItemList = yourRacePlayerInfo.rewardItemList;
        // The return value of MergeReward isn't used, so any merge works on rewardItemList itself
        // before the list is converted.
        BpUtil.MergeReward(rewardItemList);
        List<RewardLocalBase> list = rewardItemList.ToLocalBaseList();
        for (int j = 0; j < list.Count; j++)
        {
            // Rewards pop in after the targets with a delay of 1.5 + j*0.3, so the third reward
            // (j=2) starts at 2.1 s and finishes its 0.3 s scale at 2.4 s.
            uGUICommonIcon uGUICommonIcon2 = ItemsCreater.getInstance().Create<uGUICommonIcon>(RewardItem, isRankRace ? RankRwdParent : ScoreRwdParent);
            uGUICommonIcon2.transform.localScale = Vector3.zero;
            ExtensionFunction.Visible(uGUICommonIcon2, true);
            uGUICommonIcon2.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(1.5f + (float)j * 0.3f);
            RewardItemList.Add(uGUICommonIcon2);
            uGUICommonIcon2.ShowIcon(list[j]);
        }
        if (isRankRace)
        {
            // The rank layout needs at least two RankItemList entries: the first gets
            // SetContent(true) and the second the rival name.
            RankItemList[0].SetContent(true);
            RankItemList[1].SetRivalName();
        }
        else
        {
            // Time races show the formatted run time; other races show the raw score.
            ScoreValueText.text = (raceInfo.isTimeRace ? BpUtil.TimeToString(yourRacePlayerInfo.runTime.GetValue()) : yourRacePlayerInfo.curScore.GetValue().ToString());
        }
        ExtensionFunction.Visible(ShareBtn, false);
        // The galleTec share button follows RaceBeforePass1002, while the plain ShareBtn stays
        // hidden.
        ExtensionFunction.Visible(galleTec_ShareBtn, LevelInfoController.Instance.RaceBeforePass1002);
        bool haveMainShipAni = MainShipManager.getInstance().HaveMainShipAni;
        bool allFixed = MainShipManager.getInstance().CheckAllFixedOk();
        // BackBtn and BackRepairBtn exclude each other: the repair variant appears only while
        // HaveMainShipAni holds.
        ExtensionFunction.Visible(BackBtn, !haveMainShipAni);
        if (raceInfo.raceType == RaceType.PVE)
        {
            PopulateRankingList();
            // The next button needs no main ship animation, a finish type other than 0, and
            // IsPassLevel1002 to hold; the checks below may still hide it.
            if (!haveMainShipAni && raceInfo.GetRaceResultFinishType() != 0 && LevelInfoController.Instance.IsPassLevel1002())
            {
                ExtensionFunction.Visible(galleTec_NextBtn, true);
            }
            else
            {
                ExtensionFunction.Visible(galleTec_NextBtn, false);
            }
            ChapterInfo curChapter = LevelInfoController.Instance.curChapter;
            nextLevelID = 0;
            nextLevelStamina = 0;
            // Finds the current level in the chapter list and takes the entry after it. For a
            // chapter [a, b, c], a race on b (k=1) gives c; a race on c fails k+1 < 3, so
            // nextLevelID stays 0.
            for (int k = 0; k < curChapter.levelInfoList.Count; k++)
            {
                int levelId = curChapter.levelInfoList[k].levelId;
                DataLevel levelInfo = ConfigDataModel.getInstance().GetLevelInfo(levelId);
                if (raceInfo.dataLevel.levelId == levelInfo.levelId && k + 1 < curChapter.levelInfoList.Count && (k + 1 < curChapter.levelInfoList.Count || curChapter.IsLastLevelUnlocked()))
                {
                    nextLevelID = curChapter.levelInfoList[k + 1].levelId;
                    nextLevelStamina = curChapter.levelInfoList[k + 1].StaminaCost;
                    galleTec_NextTxt.text = nextLevelStamina.ToString();
                }
            }
            // A missing next level or too little stamina hides the button, whatever the check
            // above decided.
            if (nextLevelID == 0 || !GameManager._Player.HaveEnoughRes(ResType.Stamina, nextLevelStamina))
            {
                ExtensionFunction.Visible(galleTec_NextBtn, false);
            }
        }
        ExtensionFunction.Visible(BackRepairBtn, haveMainShipAni);
        // The button label reads update_ship once every part is fixed, and repair_UFO otherwise.
        FixBtnText.text = (allFixed ? ExtensionFunction.GetLanguage("update_ship") : ExtensionFunction.GetLanguage("repair_UFO"));
    }

    /// <summary>
    /// Pops in the given first-reward icon while the level has fewer than 3 stars. At 3 stars it
    /// hides the icon instead and, if a first-perfect reward exists, shows its first entry in
    /// FPRwdPrefab and starts FRwdHole spinning. IEShowAni calls it only after HaveFirstPerfectRwd
    /// returned true.
    /// </summary>
    private void ShowFirstRwd(uGUICommonIcon icon)
    {
        RacePlayerInfo yourRacePlayerInfo = RaceManager.getInstance().yourRacePlayerInfo;
        LevelInfo levelInfo = LevelInfoController.Instance.GetLevelInfo(RaceManager.getInstance().raceInfo.dataLevel.levelId);
        if (levelInfo.NowStar < 3)
        {
            icon.transform.localScale = Vector3.zero;
            ExtensionFunction.Visible(icon, true);
            icon.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        }
        else
        {
            if (yourRacePlayerInfo.HaveFirstPerfectRwd())
            {
                isFRwd = true;
                ExtensionFunction.Visible(FPRwdPrefab, true);
                // firstRewardItemList must hold at least one entry here.
                FPRwdPrefab.ShowIcon(ResourceManager.PackRewardBasePara(yourRacePlayerInfo.firstRewardItemList[0]));
            }
            ExtensionFunction.Visible(icon, false);
        }
    }

    /// <summary>
    /// Default state before the reveal: the Good title background is on, and the perfect visuals,
    /// replay button and race-type icons are off.
    /// </summary>
    private void RestPanle()
    {
        ExtensionFunction.Visible(PerfectTitleBg, false);
        ExtensionFunction.Visible(GoodTitleBg, true);
        ExtensionFunction.Visible(Light, false);
        ExtensionFunction.Visible(Star, false);
        ExtensionFunction.Visible(ReplayerBtn, false);
        ExtensionFunction.Visible(TimeIcon, false);
        ExtensionFunction.Visible(ScoreIcon, false);
    }

    /// <summary>
    /// Picks the title, icons and replay button from the finish type. TitleImgs needs three
    /// entries, indexed 0 for Buzzer, 1 for Good and 2 for Perfecct; a Lose leaves every title
    /// hidden.
    /// </summary>
    private void ShowUI()
    {
        GameObject[] titleImgs = TitleImgs;
        foreach (GameObject target in titleImgs)
        {
            ExtensionFunction.Visible(target, false);
        }
        RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
        ExtensionFunction.Visible(TimeIcon, raceInfo.isTimeRace);
        ExtensionFunction.Visible(ScoreIcon, !raceInfo.isTimeRace);
        switch (raceInfo.GetRaceResultFinishType())
        {
            case RaceResultFinishType.Lose:
                break;
            case RaceResultFinishType.Buzzer:
                ExtensionFunction.Visible(GoodTitleBg, true);
                ExtensionFunction.Visible(TitleImgs[0], true);
                ExtensionFunction.Visible(ReplayerBtn, true);
                // Moving both back buttons to the end of their parent's child order places them
                // after their siblings in layout and draw order.
                BackBtn.transform.SetAsLastSibling();
                BackRepairBtn.transform.SetAsLastSibling();
                break;
            case RaceResultFinishType.Good:
                ExtensionFunction.Visible(GoodTitleBg, true);
                ExtensionFunction.Visible(TitleImgs[1], true);
                ExtensionFunction.Visible(ReplayerBtn, true);
                BackBtn.transform.SetAsLastSibling();
                BackRepairBtn.transform.SetAsLastSibling();
                break;
            case RaceResultFinishType.Perfecct:
                ExtensionFunction.Visible(PerfectTitleBg, true);
                ExtensionFunction.Visible(TitleImgs[2], true);
                ExtensionFunction.Visible(Light, true);
                ExtensionFunction.Visible(Star, true);
                Star.transform.localScale = Vector3.zero;
                Star.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
                isPerfect = true;
                break;
        }
    }

    private void OnReRunBtn()
    {
        // The restart is sent from the callback handed to SendNitroBrokenAsk rather than directly.
        Message_Core.SendNitroBrokenAsk(delegate
        {
            RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
            Message_Level.SendLevelRestartMessage(raceInfo.dataLevel.levelId);
        });
    }

    private void OnBackBtn()
    {
        // With a main ship animation the player goes to the homeland, after SetBackToLevel unless
        // IsCreatreRole is set; otherwise the player returns to the level scene.
        if (MainShipManager.getInstance().HaveMainShipAni)
        {
            if (!MainShipManager.getInstance().IsCreatreRole)
            {
                MainShipManager.getInstance().SetBackToLevel();
            }
            GameManager.ChangeScene(GameStateType.Game_Homeland);
        }
        else
        {
            GameManager.ChangeSceneToLevel();
        }
    }

    private void OnShareBtn()
    {
        SharePanel.ShowShareWin(RaceManager.getInstance().raceInfo.GetRaceResultWndType());
    }

    private void OnNextBtn()
    {
        // Re-checks the level and the stamina at click time, because the button's visibility was
        // decided only once, when the panel was built.
        if (nextLevelID != 0 && ResourceManager.HaveEnoughRes(ResType.Stamina, nextLevelStamina))
        {
            Message_Core.SendNitroBrokenAsk(delegate
            {
                GuideEventSender.SendEnterLevelEvt(nextLevelID);
                Message_Level.SendLevelEnterMessage(nextLevelID, RaceType.NextLevel, 0);
            });
        }
    }

    public void OnRuntimeUpdate(object arg)
    {
        // Refreshes the second rank row with SetContent(false); ShowOtherLayer filled the first
        // row with SetContent(true).
        RankItemList[1].SetContent(false);
    }

    /// <summary>
    /// The zero scales set here are the start points of the ScaleTween and BtnTween growths that
    /// IEShowAni plays.
    /// </summary>
    private void RestAni()
    {
        foreach (UGUITools btnTween in BtnTweenList)
        {
            btnTween.ReadyScaleY();
        }
        ScoreScoreBar.transform.localScale = Vector3.zero;
        foreach (RaceResultRankItem rankItem in RankItemList)
        {
            rankItem.transform.localScale = Vector3.zero;
        }
    }

    private void ShowAni()
    {
        StartCoroutine(IEShowAni());
    }

    /// <summary>
    /// Timeline: wait one frame; titles grow over 0.3 s; ShowUI runs at 0.3 s; score bar, ranking
    /// rows and staggered rank items appear at 1.2 s; button tweens run at 2.1 s; the first-perfect
    /// popup shows at 2.2 s.
    /// </summary>
    private IEnumerator IEShowAni()
    {
        yield return null;
        List<GameObject> list = new List<GameObject>
        {
            PerfectTitleBg,
            GoodTitleBg
        };
        foreach (GameObject item in list)
        {
            ScaleTween(item.transform, 0.3f);
        }
        GameObject[] titleImgs = TitleImgs;
        foreach (GameObject target in titleImgs)
        {
            ScaleTween(target.transform, 0.3f);
        }
        yield return new WaitForSeconds(0.3f);
        ShowUI();
        yield return new WaitForSeconds(0.9f);
        RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
        bool isRankRace = raceInfo.isRankRace;
        ScaleTween(ScoreScoreBar, 0.3f);
        foreach (RaceRankingItem rankingItem in raceRankingItem)
        {
            ExtensionFunction.Visible(rankingItem, true);
        }
        for (int i = 0; i < RankItemList.Count; i++)
        {
            // Rank items grow in turn: item i starts i*0.3 s after the first, so the third starts
            // 0.6 s later.
            ScaleTween(RankItemList[i].transform, 0.3f).SetDelay((float)i * 0.3f);
        }
        yield return new WaitForSeconds(0.9f);
        for (int j = 0; j < BtnTweenList.Count; j++)
        {
            BtnTweenList[j].BtnTween();
        }
        yield return new WaitForSeconds(0.1f);
        if (RaceManager.getInstance().yourRacePlayerInfo.HaveFirstPerfectRwd())
        {
            ExtensionFunction.Visible(PopRwdWind, true);
            if (isRankRace)
            {
                ShowFirstRwd(RankFirstRwd);
            }
            else
            {
                ShowFirstRwd(ScoreFirstRwd);
            }
        }
    }

    /// <summary>
    /// Forces the scale to zero and returns the OutBack grow tween, so callers can add a delay.
    /// </summary>
    private Tweener ScaleTween(Transform trans, float duration)
    {
        trans.transform.localScale = Vector3.zero;
        return trans.transform.DOScale(Vector3.one, duration).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Container and rows start hidden. The container reappears only when the rank list is
    /// non-empty, and a null info or null list leaves it hidden.
    /// </summary>
    private void PopulateRankingList()
    {
        PlayerLevelRankInfo levelRankInfo = GameManager._Player.GetLevelRankInfo();
        raceRanking_Obj.gameObject.SetActive(false);
        foreach (RaceRankingItem item in raceRankingItem)
        {
            ExtensionFunction.Visible(item, false);
        }
        if (levelRankInfo != null && levelRankInfo.levelRankList != null)
        {
            raceRanking_Obj.gameObject.SetActive(levelRankInfo.levelRankList.Count > 0);
            // Hands levelRankList, raceRankingPrefab and the raceRankingItem list to ItemsCreater;
            // IEShowAni later reveals the rows gathered there.
            ItemsCreater.getInstance().Create<RaceRankingItem, RankLevelInfo>("raceRankingList", raceRankingItem, levelRankInfo.levelRankList, raceRankingPrefab, (Transform)null, (UnityEngine.Events.UnityAction)null, true);
        }
    }
}
