/*
 * Shows the result of a treasure-space race: the score with its bonus, a best-score mark and up to
 * two reward icons. OnImplent fills the texts and builds the main reward as energy or gold, by
 * treasure type. It adds an optional second reward from the first-clear list, then scales the
 * first icon in. When that finishes, ScoreTween waits 0.5 s, tweens the score by the extra score,
 * then scales in the second icon if there is one. FinishRewardItem2 ends the chain by showing the
 * hidden back button.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RaceResultTreasurePanel : UIScriptModule
{

    public Text scoreText;

    public Text extraScorePercentText;
    public RectTransform bestTrans;

    public uGUICommonIcon rewardItem1;
    public uGUICommonIcon rewardItem2;

    public Text extraGoldPercentText;

    public SingleUIResponse btnBack;

    /// <summary>
    /// True when firstRewardItemList was empty, so the chain skips the second icon's tween.
    /// </summary>
    private bool _isNoReward2;

    protected override void Awake()
    {
        base.Awake();
    }

    void OnEnable()
    {

    }

    public override void OnImplent(UIScriptBase script)
    {
        RacePlayerInfo pInfo = RaceManager.getInstance().yourRacePlayerInfo;
        TreasureSpaceInfo tsInfo = TreasureSpaceManager.getInstance().GetTSInfo();

        scoreText.text = pInfo.curScore.GetValue().ToString();
        // Score bonus is stored as a multiplier, e.g. 1.25 shows +25%; RoundToInt rounds to the
        // nearest whole percent.
        extraScorePercentText.text = ConfigDataModel.getInstance().GetBpWordById("tip_attr_1018") + "+" + Mathf.RoundToInt((pInfo.extraPercentScore.GetValue() - 1) * 100) + "%";

        if (pInfo.isBestScore)
        {
            bestTrans.gameObject.SetActive(true);
        }
        else
        {
            bestTrans.gameObject.SetActive(false);
        }

        RaceInfo rInfo = RaceManager.getInstance().raceInfo;

        RewardItem reward;
        // Energy treasure races pay the run's energy and show its bonus; every other treasure type
        // pays the run's gold.
        if(rInfo.treasureType == TreasureSpaceType.Energy)
        {
            reward.rewardType = 15;
            reward.rewardId = 1013;
            reward.rewardNum = pInfo.curEnergy.GetValue();
            // Unlike the score bonus, this value is used as a fraction, so 0.25 shows +25%.
            extraGoldPercentText.text = ConfigDataModel.getInstance().GetBpWordById("name_item_1013") + "+" + Mathf.RoundToInt((pInfo.extraPercentEnergy.GetValue()) * 100) + "%";
        }
        else
        {
            reward.rewardType = 1;
            reward.rewardId = 1001;
            reward.rewardNum = pInfo.curGold.GetValue();
            extraGoldPercentText.text = ConfigDataModel.getInstance().GetBpWordById("name_item_1001") + "+" + Mathf.RoundToInt((pInfo.extraPercentGold.GetValue()) * 100) + "%";
        }

        RewardLocalBase r1 = ResourceManager.PackRewardBasePara(reward);
        RewardLocalBase r2 = null;

        if (pInfo.firstRewardItemList.Count > 0)
        {
            r2 = ResourceManager.PackRewardBasePara(pInfo.firstRewardItemList[0]);
            _isNoReward2 = false;
        }
        else
        {
            _isNoReward2 = true;
        }

        // When double gold is active, the double flag goes on both rewards, including an energy
        // reward.
        if (TreasureSpaceManager.getInstance().isDoubleGold)
        {
            r1.isDouble = true;
            if (r2 != null)
            {
                r2.isDouble = true;
            }
        }

        rewardItem1.ShowIcon(r1);
        if (r2 != null)
        {
            rewardItem2.ShowIcon(r2);
        }
        
        // Both icons start at zero scale; the second stays invisible when there is no second
        // reward.
        rewardItem1.transform.localScale = Vector3.zero;
        rewardItem2.transform.localScale = Vector3.zero;

        rewardItem1.transform.DOScale(1,0.5f).SetEase(Ease.OutBack).OnComplete(FinishRewardItem1);
        // The back button stays hidden until FinishRewardItem2 runs at the end of the reward
        // animations.
        btnBack.gameObject.SetActive(false);
        base.OnImplent(script);
    }


    public override void OnUpdate(UIScriptBase script)
    {
        base.OnUpdate(script);
    }


    protected override void Initialize(UIScriptBase script)
    {
        btnBack.AddEvent(OnBackBtn, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        base.Initialize(script);
    }

    private void FinishRewardItem1()
    {
        StartCoroutine(ScoreTween());
    }

    private IEnumerator ScoreTween()
    {
        yield return new WaitForSeconds(0.5f);

        RacePlayerInfo pInfo = RaceManager.getInstance().yourRacePlayerInfo;
        // The cast truncates, so 12.9 becomes 12; a result of 0 skips the number tween.
        int finalAddScore = (int)pInfo.extraScore;
        if (finalAddScore != 0)
        {
            // Tweens the score text over 3 s, then moves on to the second-icon step once it
            // finishes.
            uGUIPlayTool.NumberTween(scoreText, string.Empty, finalAddScore, 3.0f, () =>
            {
                if (_isNoReward2)
                {
                    FinishRewardItem2();
                }
                else
                {
                    // Scales in after a 0.5 s delay; FinishRewardItem2 runs when the tween
                    // completes.
                    rewardItem2.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack).SetDelay(0.5f).OnComplete(FinishRewardItem2);
                }
            });
        }
        else
        {
            if (_isNoReward2)
            {
                FinishRewardItem2();
            }
            else
            {
                rewardItem2.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack).SetDelay(0.5f).OnComplete(FinishRewardItem2);
            }
        }
    }


    private void FinishRewardItem2()
    {
        btnBack.gameObject.SetActive(true);
        GalleTecPush.DoDailyQuestReward("Job.Daily.Game.Treasure");  //每日任务
    }

    private void OnBackBtn()
    {

        // Queues a WinLink plan toward the treasure-ready window before returning to the homeland
        // scene.
        DalsarexEventController.AddPlan(GuideType.WinLink, new LinkWndPara(UIRootType.TreasureReady, 1));
        GameManager.ChangeScene(GameStateType.Game_Homeland);
    }
}
