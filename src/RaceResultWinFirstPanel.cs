/*
 * Shows the first page of a race-win result: it slides in from the right, reveals five target
 * items one after another, counts the score up, scales in the history-best badge and stamps the
 * grade. ShowFirstLayer fills the texts and the five show flags, and IEAni and SkipAni read those
 * flags when they reveal the items. One full-screen background click does two things: while
 * isAniPlaying is true it jumps every step to its end state; after that it flies the ship parts
 * once. It then either opens the friend ranking or toggles the next module through Jump2Sec.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RaceResultWinFirstPanel : UIScriptModule
{
    /// <summary>
    /// The same click target both skips the animation and moves on, depending on isAniPlaying.
    /// </summary>
    public SingleUIResponse FirstBlackBg;  //图层1黑色的触发背景BUTTON


    public Image Gride;              //图层1评级
    public Text ScoreAdditionText;     //图层1分数加成数值
    public Text FirstScoreValueText;   //图层1数总分
    public Text RemainingValueText;    //图层1剩余时间数值
    public Text ExceedPercenText;      //图层1超越比例百分比
    public GameObject Cup;
    //文本
    public Text FirstTitleStr;        //图层1关卡结果文字
    public Text MostComboStr;         //图层1为最大连击文字
    public Text RemainingStr;         //图层1据剩余
    public Text ExccedLeftStr;        //图层1超
    public Text ExccedRightStr;       //图层1而过的玩家

    //图标
    public List<RaceResultFirstTargetItem> targetItems = new List<RaceResultFirstTargetItem>();

    public UGUITools HistoryBestBg;
    public UGUITools GrideAni;

    /// <summary>
    /// Set on the first click after the animation, so further clicks cannot start ShipPartFly
    /// again; nothing shown here resets it.
    /// </summary>
    bool isClicked = false;
    /// <summary>
    /// show0 to show4 map to targetItems 0 to 4 (watermelon, pineapple, apple, cake, combo) and are
    /// passed as the second ShowNormal argument.
    /// </summary>
    bool show0;
    bool show1;
    bool show2;
    bool show3;
    bool show4;

    AudioSource grideAudio;
    AudioSource scoreAudio;

    /// <summary>
    /// Once true, the score loop sound and the grade stamp sound are no longer started.
    /// </summary>
    private bool skip = false;
    /// <summary>
    /// Starts true so that a click landing before IEAni finishes is treated as a skip request.
    /// </summary>
    private bool isAniPlaying = true;

    /// <summary>
    /// Filled only for Level races in OnImplent, and used for the friend-rank request and the
    /// ranking node.
    /// </summary>
    private int currentLevelID;

    /// <summary>
    /// Passed to uGUIPlayTool.NumberTween as the count-up speed of the total score.
    /// </summary>
    [SerializeField]
    private int scoreSpeed = 2;

    //收集协程, 集中stop
    List<Coroutine> tmpCorList = new List<Coroutine>();

    /// <summary>
    /// Puts the panel into its off-screen start pose before the first OnEnable runs ShowAni.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        RestAni();
    }

    protected override void Initialize(UIScriptBase script)
    {
        // PointerClick handler: skip while animating, otherwise continue exactly once.
        FirstBlackBg.AddEvent(() =>
        {
            if (isAniPlaying)
            {
                SkipAni();
            }
            else {
                if (!isClicked)
                {
                    isClicked = true;
                    // RetrieveRankInfo runs only in the callback, so the next page opens after the
                    // ship parts have flown.
                    RaceScene.getInstance().ShipPartFly(()=>{
                        RetrieveRankInfo(script);
                    });
                }
            }
        }, EventTriggerType.PointerClick);
        Init();
        base.Initialize(script);
    }

    #region 离线按钮优化

    /// <summary>
    /// Stops the grade tween and any running grade or score sound, then hides this view. With
    /// shouldJump false no module is toggled, which lets the caller wait for a server reply first.
    /// </summary>
    public void Jump2Sec(UIScriptBase script, bool shouldJump = false)
    {
        GrideAni.DoKill();
        if (grideAudio && grideAudio.isPlaying) AudioManager.GetInstance().StopEffect(grideAudio);
        if (scoreAudio && scoreAudio.isPlaying) AudioManager.GetInstance().StopLoopEffect(scoreAudio);
        if (shouldJump)
        {
            //判断是否无限模式
            //无限模式不弹第二层,跳转到第一层
            if (RaceManager.getInstance().raceInfo.GetRaceResultWndType() == RaceResultWndType.EndLessRaceWin)
            {
                // Endless wins toggle module 3 and other results toggle module 1.
                script.OnModuleToggle(3, true);
            }
            else
            {
                script.OnModuleToggle(1, true);
            }
        }
        RenderView = false;
    }

    #endregion

    private void OnEnable()
    {
        // Each enable starts a fresh IEAni and adds it to tmpCorList.
        ShowAni();
    }

    public override void OnImplent(UIScriptBase script)
    {
        base.OnImplent(script);

        RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
        ChapterInfo info = LevelInfoController.Instance.curChapter;
        // Walks the chapter's levels and keeps the ID whose config entry matches the raced level.
        // If nothing matches, currentLevelID keeps its earlier value.
        if (raceInfo.raceType == RaceType.Level)
        {
            for (int j = 0; j < info.levelInfoList.Count; j++)
            {
                int levelID = info.levelInfoList[j].levelId;
                DataLevel levelInfo = ConfigDataModel.getInstance().GetLevelInfo(levelID);
                if (raceInfo.dataLevel.levelId == levelInfo.levelId)
                {
                    currentLevelID = info.levelInfoList[j].levelId;
                }
            }

        }
        ShowFirstLayer();
    }

    public override void OnUpdate(UIScriptBase script)
    {
        base.OnUpdate(script);
    }

    private void Init()
    {
        //文字
        ExccedLeftStr.text = ExtensionFunction.GetLanguage("level_result_1");
        ExccedRightStr.text = ExtensionFunction.GetLanguage("level_result_2");
        // Endless results show the cup and hide every item's max label and max value.
        bool isEndless = RaceManager.getInstance().raceInfo.GetRaceResultWndType() == RaceResultWndType.EndLessRaceWin;

        if (isEndless)
        {
            FirstTitleStr.text = ExtensionFunction.GetLanguage("title_endless_result");
            ExtensionFunction.Visible(Cup, true);
            foreach (var item in targetItems)
            {
                ExtensionFunction.Visible(item.maxText, false);
                ExtensionFunction.Visible(item.MaxValueText, false);
            }
        }
        else
        {
            FirstTitleStr.text = ExtensionFunction.GetLanguage("level_result_title_1");
            ExtensionFunction.Visible(Cup, false);
        }
    }

    private void ShowFirstLayer()
    {
        //取管理器数据
        RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
        RacePlayerInfo raceInfo_you = RaceManager.getInstance().yourRacePlayerInfo;


        //判断是否有采集任务
        if (RaceManager.getInstance().raceInfo.GetRaceResultWndType() == RaceResultWndType.EndLessRaceWin)
        {
            // Endless results highlight no item.
            show0 = show1 = show2 = show3 = show4 = false;
        }
        else
        {
            // A flag is true only when the count is nonzero and at least its max. Example: count
            // 5, max 5 gives true; count 3, max 5 gives false; count 0, max 0 gives false.
            show0 = !(raceInfo_you.watermelonCount.GetValue() == 0 || raceInfo_you.watermelonCount.GetValue() < raceInfo_you.maxWatermelonCount);
            show1 = !(raceInfo_you.pineappleCount.GetValue() == 0 || raceInfo_you.pineappleCount.GetValue() < raceInfo_you.maxPineappleCount);
            show2 = !(raceInfo_you.appleCount.GetValue() == 0 || raceInfo_you.appleCount.GetValue() < raceInfo_you.maxAppleCount);
            show3 = !(raceInfo_you.totalCakeCount == 0 || raceInfo_you.totalCakeCount < raceInfo_you.maxCakeCount);
            show4 = !(raceInfo_you.maxCombo.GetValue() == 0 || raceInfo_you.maxCombo.GetValue() < raceInfo_you.maxLevelCombo);
        }

        //2 根据值显示对应图片
        //评级
        uGUIPlayTool.GetRaceLevelGrideSpr(raceInfo_you.evaluation, Gride);

        //历史最高积分
        targetItems[0].MaxValueText.text = raceInfo_you.maxWatermelonCount.ToString();
        targetItems[1].MaxValueText.text = raceInfo_you.maxPineappleCount.ToString();
        targetItems[2].MaxValueText.text = raceInfo_you.maxAppleCount.ToString();
        targetItems[3].MaxValueText.text = raceInfo_you.maxCakeCount.ToString();
        targetItems[4].MaxValueText.text = raceInfo_you.maxLevelCombo.ToString();


        //剩余时间
        RemainingValueText.text = BpUtil.TimeToString(raceInfo.remainTime);
        RemainingStr.text = (GetLangConstant("tip_match_time"));

        //超越百分比
        ExceedPercenText.text = raceInfo_you.exceedPercent.ToString() + "%";

        //分数加成
        ScoreAdditionText.text = ExtensionFunction.GetLanguage("tip_score_add") + BpUtil.GetAdditionStr(raceInfo_you.extraPercentScore.GetValue());

        int scoreRace = raceInfo_you.curScore.GetValue();
        float timer = raceInfo_you.runTime.GetValue();
        //分数总和
        FirstScoreValueText.text = scoreRace.ToString();

    }

    /// <summary>
    /// Brings every element to its final state without waiting. It stops the collected coroutines,
    /// finishes the item tweens, writes the final counts and score directly and stamps the grade.
    /// </summary>
    private void SkipAni()
    {
        skip = true;
        isAniPlaying = false;

        foreach (var item in tmpCorList)
        {
            // Null entries in the list are passed over.
            if (item != null) StopCoroutine(item);
        }

        foreach (var item in targetItems)
        {
            item.uguiTools.Skip();
        }

        RacePlayerInfo raceInfo_you = RaceManager.getInstance().yourRacePlayerInfo;
        // The last argument false asks ShowNormal for the non-animated form that IEAni requests
        // with true.
        targetItems[0].ShowNormal(raceInfo_you.watermelonCount.GetValue(), show0, false);
        targetItems[1].ShowNormal(raceInfo_you.pineappleCount.GetValue(), show1, false);
        targetItems[2].ShowNormal(raceInfo_you.appleCount.GetValue(), show2, false);
        targetItems[3].ShowNormal(raceInfo_you.totalCakeCount, show3, false);
        targetItems[4].ShowNormal(raceInfo_you.maxCombo.GetValue(), show4, false);

        int scoreRace = raceInfo_you.curScore.GetValue();
        FirstScoreValueText.text = scoreRace.ToString();

        HistoryBestBg.Skip();
        ShowGride();
    }

    private void RestAni()
    {
        FirstScoreValueText.text = string.Empty;
        Gride.transform.localScale = Vector3.zero;
        HistoryBestBg.ReadyScale();
        // Offsets x by 500 from its current value. IEAni's DOLocalMoveX(0) then slides the panel
        // back to x = 0.
        transform.localPosition = new Vector3(transform.localPosition.x+500, transform.localPosition.y);

        foreach (var item in targetItems)
        {
            // Each item starts 500 units off along x, ready for its own entrance.
            item.uguiTools.ReadyX(500);
        }

    }

    public void ShowAni()
    {
        isAniPlaying = true;

        tmpCorList.Add(StartCoroutine(IEAni()));
    }

    /// <summary>
    /// Timeline after start: slide 0–0.5 s, items at 0.5, 1.0, 1.5, 2.0 and 2.5 s, score count at
    /// 3.0 s, history best at 3.5 s, and isAniPlaying cleared at 5.0 s, after which a click
    /// continues.
    /// </summary>
    IEnumerator IEAni()
    {
        RacePlayerInfo raceInfo_you = RaceManager.getInstance().yourRacePlayerInfo;

        //出右侧
        transform.DOLocalMoveX(0, 0.5f);

        //依照2图顺序出现
        yield return new WaitForSeconds(0.5f);
        targetItems[0].ShowNormal(raceInfo_you.watermelonCount.GetValue(), show0, true);
        yield return new WaitForSeconds(0.5f);
        targetItems[1].ShowNormal(raceInfo_you.pineappleCount.GetValue(), show1, true);
        yield return new WaitForSeconds(0.5f);
        targetItems[2].ShowNormal(raceInfo_you.appleCount.GetValue(), show2, true);
        yield return new WaitForSeconds(0.5f);
        targetItems[3].ShowNormal(raceInfo_you.totalCakeCount, show3, true);
        yield return new WaitForSeconds(0.5f);
        targetItems[4].ShowNormal(raceInfo_you.maxCombo.GetValue(), show4, true);

        yield return new WaitForSeconds(0.5f);
        FinalScoreAni();

        yield return new WaitForSeconds(0.5f);
        ShowHistoryBest();

        yield return new WaitForSeconds(0.5f);

        yield return new WaitForSeconds(1f);

        isAniPlaying = false;
    }

    #region 跳第二层方式

    //总分动画
    private void FinalScoreAni()
    {
        RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
        RacePlayerInfo raceInfo_you = RaceManager.getInstance().yourRacePlayerInfo;

        int scoreRace = raceInfo_you.curScore.GetValue();
        float timer = raceInfo_you.runTime.GetValue();
        FirstScoreValueText.text = "0";

        if (!skip)
        {
            scoreAudio = AudioManager.GetInstance().Play2DEffect("sound_raceResult_score", true);
        }

        uGUIPlayTool.NumberTween(FirstScoreValueText, scoreRace, scoreSpeed, true, () =>
        {
            ShowGride();
            if (scoreAudio)
            {
                AudioManager.GetInstance().StopLoopEffect(scoreAudio);
            }
        });
    }
    //历史最高分
    private void ShowHistoryBest()
    {
        // Grows the badge from the scale set by ReadyScale in RestAni to full size over 0.3 s,
        // with an overshoot.
        HistoryBestBg.RectTrans.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
    }
    //评级
    private void ShowGride()
    {
        // Endless wins get no grade stamp. Otherwise the 0.5 s stamp plays its sound on completion
        // unless skipped, and the panel shakes after a 0.75 s delay.
        if (RaceManager.getInstance().raceInfo.GetRaceResultWndType() != RaceResultWndType.EndLessRaceWin)
        {
            GrideAni.StampAni(0.5f).OnComplete(() => { if (!skip) grideAudio = AudioManager.GetInstance().Play2DEffect("sound_raceResult_gride"); });
            transform.DOShakePosition(0.4f, 5f, 10, 50, false).SetDelay(0.75f);
        }
    }

    #endregion

    /// <summary>
    /// A player with friends in a Level race hides this panel without toggling any module, asks the
    /// server for the friend ranking and decides in ShowRaceRanking. Every other case jumps
    /// straight on.
    /// </summary>
    private void RetrieveRankInfo(UIScriptBase script)
    {
        bool isFriend = GameManager._Player.HaveFriend();
        if (isFriend && RaceManager.getInstance().raceInfo.raceType == RaceType.Level)
        {
            //先跳
            Jump2Sec(script);

            //跳完再请求
            Message_Level.SendLevelFriendRankMessage(currentLevelID, () =>
            {
                ShowRaceRanking(script);
            });
        }
        else
        {
            Jump2Sec(script, true);
        }
    }

    private void ShowRaceRanking(UIScriptBase script)
    {
        //显示处理
        PlayerLevelRankInfo info = GameManager._Player.GetLevelRankInfo();
        RankLevelInfo self = null;
        RankLevelInfo friend = null;
        bool isFriend = GameManager._Player.HaveFriend();
        // Continues only if current_Rank is not -99, the player has friends and selfRankNo is
        // below current_Rank. Example: selfRankNo 3 and current_Rank 5 continue, and the loop
        // looks for the entries ranked 3 and 4.
        if (GameManager._Player.current_Rank != -99
            && isFriend == true
            && info.selfRankNo < GameManager._Player.current_Rank)
        {
            for (int i = 0; i < info.levelRankList.Count; i++)
            {
                if (info.selfRankNo == info.levelRankList[i].rankNo)
                {
                    self = info.levelRankList[i];
                }
                // The friend shown is the entry ranked one place after the player's new rank.
                if (info.levelRankList[i].rankNo == info.selfRankNo + 1)
                {
                    friend = info.levelRankList[i];
                }
            }

            if (self != null && friend != null)
            {
                //切换节点信息
                Hashtable node = new Hashtable();
                node.Add("Self", self);
                node.Add("Friend", friend);
                node.Add("Script", script);
                node.Add("LevelID", currentLevelID);

                LuaCavManager.PushCavNode(UIRootType.RaceRanking, node);
            }
            else
            {
                // Without both entries, falls back to the normal jump to the next module.
                Jump2Sec(script, true);
            }
        }
        else
        {
            Jump2Sec(script, true);
        }
    }

}
