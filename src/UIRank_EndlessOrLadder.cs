/*
 * Drives the endless, ladder and like ranking page: it reads the rank type from the hosting
 * UIRankExcute, builds the scrolling list from the player's cached PlayerRankInfo and loads up to
 * three top-rank models. When no cached rank data exists it empties the list and sends a rank
 * request instead. Rows are filled through the OnRankItemHandler and OnItemComplete callbacks,
 * which record the player's row in selfIndex for the Me button. On the endless type a switch
 * button flips between endless and like ranks, tracked in isLikeRankShow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIRank_EndlessOrLadder : UIScriptModule
{
    RankType rankType;
    public RectTransform gridTrans;
    public GameObject Template;
    public Text rankDescTxt;
    public SingleUIResponse top;
    public SingleUIResponse me;
    public SingleUIResponse ruleBtn;
    List<GameObject> mRankList = new List<GameObject>();
    private int selfIndex = 0;
    public SingleUIResponse rankSwitch;
    public Text rankSwitchTxt;
    private bool isLikeRankShow = false;
    private UIRankExcute rankExcuter;

    protected override void Initialize(UIScriptBase script)
    {
        // The mInit guard makes sure the listeners are registered only once.
        if (mInit) return;
        base.Initialize(script);
        mInit = true;
        top.AddEvent(OnTopClick, EventTriggerType.PointerClick);
        me.AddEvent(OnMeClick, EventTriggerType.PointerClick);
        // SWITCH
        isLikeRankShow = false;
        if (rankSwitch != null)
        {
            rankSwitch.AddEvent(OnRankSwitchClick, EventTriggerType.PointerClick);
        }

        if (rankSwitchTxt != null)
        {
            rankSwitchTxt.text = ExtensionFunction.GetLanguage("invite_title_48");
        }
    }

    private void OnTopClick()
    {
        var pos = gridTrans.anchoredPosition;
        gridTrans.anchoredPosition = new Vector2(pos.x, 0);
    }

    private void OnMeClick()
    {
        var pos = gridTrans.anchoredPosition;
        // selfIndex is set in OnItemComplete; the grid moves to the absolute value of that row's y
        // plus 43, which brings the player's row into view.
        var cell = mRankList[selfIndex].transform as RectTransform;
        gridTrans.anchoredPosition = new Vector2(pos.x, Mathf.Abs(cell.anchoredPosition.y + 43f));
    }

    private void OnRankSwitchClick()
    {
        JalraVio.GalleTec.DebugLog("OnRankSwitchClick, isLikeRankShow=" + isLikeRankShow);
        // The first press switches to the like ranking and hides the description, the rule button
        // and tab 3; the next press restores endless and its rule button.
        if (!isLikeRankShow)
        {
            JalraVio.GalleTec.DebugLog("OnRankSwitchClick, show Like...");
            isLikeRankShow = true;

            // REFRESH RANK PART
            rankType = RankType.Like;
            rankSwitchTxt.text = ExtensionFunction.GetLanguage("tip_world_list");
            JalraVio.GalleTec.DebugLog("OnRankSwitchClick, get rank type=" + rankType);
            if (RefreshRankPart() == false) return;
            JalraVio.GalleTec.DebugLog("OnRankSwitchClick, get rank done...");

            uGUIPlayTool.ToggleVisible(rankDescTxt, false);
            uGUIPlayTool.ToggleVisible(ruleBtn, false);
            uGUIPlayTool.ToggleVisible(rankExcuter.tabResponseGrp[3], false);

            // Load top3 hub
            PlayerRankInfo playerRank = GameManager._Player.GetPlayerRankInfo(rankType);
            // Min(3, count) caps the models: with two entries only two are loaded. The model list
            // and flag on the excuter are reset first.
            int top3 = Mathf.Min(3, playerRank.rankList.Count);
            rankExcuter.SendMessage("ResetRankModelList");
            rankExcuter.SendMessage("ResetRankModelFlag");
            for (int i = 0; i < top3; ++i)
            {
                JalraVio.GalleTec.DebugLog("LoadModel, i=" + i);
                int rbtId = playerRank.rankList[i].avId;
                var rbtData = ConfigDataModel.getInstance().GetRabbitAv(rbtId);
                string path = rbtData.modelPath;
                rankExcuter.LoadModel(i, rbtId, path, playerRank.rankList[i].userName);
            }
        }
        else
        {
            JalraVio.GalleTec.DebugLog("OnRankSwitchClick, back endless...");
            isLikeRankShow = false;

            // REFRESH RANK PART
            RankType origin = RankType.Endless;
            rankType = RankType.Endless;
            rankSwitchTxt.text = ExtensionFunction.GetLanguage("invite_title_48");
            uGUIPlayTool.ToggleVisible(ruleBtn, true);
            // origin is fixed to Endless here, so the rule button opens the World reward rules.
            if (origin != RankType.Ladder)
            {
                RewardRuleType ruleType = origin == RankType.Endless ? RewardRuleType.World : RewardRuleType.Friend;
                ruleBtn.ResetEvent(() =>
                {
                    LuaCavManager.PushCavNode(UIRootType.PopRule, ruleType);
                });
            }
            if (RefreshRankPart() == false) return;
            PlayerRankInfo playerRank = GameManager._Player.GetPlayerRankInfo(rankType);
            uGUIPlayTool.ToggleVisible(rankDescTxt, playerRank.rankTimeLeft > 0);
            uGUIPlayTool.ToggleVisible(rankExcuter.tabResponseGrp[3], true);
            // Shows rankTimeLeft divided by 1440, never less than 1; a value of 720 gives a
            // quotient under 1, so 1 is shown.
            rankDescTxt.text = GetLangConstant(LanguageConstantType.tip_rank_desc, Mathf.Max(1f, playerRank.rankTimeLeft / 1440));

            int top3 = Mathf.Min(3, playerRank.rankList.Count);
            rankExcuter.SendMessage("ResetRankModelList");
            rankExcuter.SendMessage("ResetRankModelFlag");
            for (int i = 0; i < top3; ++i)
            {
                JalraVio.GalleTec.DebugLog("LoadModel, i=" + i);
                int rbtId = playerRank.rankList[i].avId;
                var rbtData = ConfigDataModel.getInstance().GetRabbitAv(rbtId);
                string path = rbtData.modelPath;
                rankExcuter.LoadModel(i, rbtId, path, playerRank.rankList[i].userName);
            }
        }
    }

    /// <summary>
    /// Empty override with no base call, so the base OnEnable logic does not run for this module.
    /// </summary>
    protected override void OnEnable()
    {
    }

    public override void OnImplent(UIScriptBase script)
    {
        // SWITCH
        isLikeRankShow = false;
        if (rankSwitchTxt != null)
        {
            rankSwitchTxt.text = ExtensionFunction.GetLanguage("invite_title_48");
        }

        Dispose(script);
        CloseButtonToIdle();
        ShowButtonEffect(0f);
    }

    private void Dispose(UIScriptBase script)
    {
        // Full refresh shared by OnImplent and OnUpdate; the script parameter is read as a
        // RankType.
        base.OnImplent(script);

        RankType tmp = (RankType)(int)script.GetPara();
        
        // The rule button is hidden for ladder ranks; endless maps to World rules and any other
        // non-ladder type to Friend rules.
        uGUIPlayTool.ToggleVisible(ruleBtn, tmp != RankType.Ladder);
        if (tmp != RankType.Ladder)
        {
            RewardRuleType ruleType = tmp == RankType.Endless ? RewardRuleType.World : RewardRuleType.Friend;
            ruleBtn.ResetEvent(() =>
            {
                LuaCavManager.PushCavNode(UIRootType.PopRule, ruleType);
            });
        }
        rankType = (RankType)(int)script.GetPara();
        // While the like view is active, an endless request is served as the like rank, with the
        // rule button and tab 3 hidden.
        if (rankType == RankType.Endless && isLikeRankShow)
        {
            rankType = RankType.Like;
            uGUIPlayTool.ToggleVisible(ruleBtn, false);
            uGUIPlayTool.ToggleVisible(((UIRankExcute)script).tabResponseGrp[3], false);

            script.SendMessage("ResetRankModelList");
        }
        JalraVio.GalleTec.DebugLog("UIRank_EndlessOrLadder, Dispose, rankType=" + rankType);
        // On false the method returns before the top models, the switch visibility and the
        // rankExcuter cache are updated.
        if (RefreshRankPart() == false) return;
        PlayerRankInfo playerRank = GameManager._Player.GetPlayerRankInfo(rankType);
        uGUIPlayTool.ToggleVisible(rankDescTxt, playerRank.rankTimeLeft > 0);
        rankDescTxt.text = GetLangConstant(LanguageConstantType.tip_rank_desc, Mathf.Max(1f, playerRank.rankTimeLeft / 1440));

        int top3 = Mathf.Min(3, playerRank.rankList.Count);
        script.SendMessage("ResetRankModelFlag");
        for (int i = 0; i < top3; ++i)
        {
            int rbtId = playerRank.rankList[i].avId;
            var rbtData = ConfigDataModel.getInstance().GetRabbitAv(rbtId);
            string path = rbtData.modelPath;
            UIRankExcute excute = script as UIRankExcute;
            excute.LoadModel(i, rbtId, path, playerRank.rankList[i].userName);
        }

        // The switch is shown only for endless requests.
        if (rankSwitch != null)
        {
            uGUIPlayTool.ToggleVisible(rankSwitch, tmp == RankType.Endless);
        }
        // OnRankSwitchClick uses this reference, so it is set only after a refresh has got past
        // RefreshRankPart.
        rankExcuter = script as UIRankExcute;
    }

    public override void OnUpdate(UIScriptBase script)
    {
        Dispose(script);
    }

    bool RefreshRankPart()
    {
        // With no cached data the list is emptied and a rank request is sent with arguments 0 and
        // 99; false tells callers to stop before reading rank info.
        PlayerRankInfo playerRank = GameManager._Player.GetPlayerRankInfo(rankType);
        if (playerRank == null)
        {
            uGUIPlayTool.SyncDynamicScrList(mRankList, Template, gridTrans, 0);
            Message_Rank.SendRankMessage(0, 99, rankType);
            return false;
        }
        // rankLength rows are built; each goes through OnRankItemHandler, and OnItemComplete is
        // passed as the final callback.
        ItemsCreater.getInstance().Create(mRankList, playerRank.rankLength, Template, gridTrans, OnRankItemHandler, OnItemComplete);
        return true;
    }

    void OnRankItemHandler(GameObject go, int index)
    {
        PlayerRankInfo playerRank = GameManager._Player.GetPlayerRankInfo(rankType);
        if (playerRank != null)
        {
            // When the player is not in the list, the last row is left for OnItemComplete: with
            // rankLength 10 and haveMe false, rows 0 to 8 get SetDetail and row 9 gets the
            // player's own summary.
            if (playerRank.haveMe || index < playerRank.rankLength - 1)
            {
                go.SendMessage("SetDetail", playerRank.rankList[index]);
            }
        }
    }

    void OnItemComplete()
    {
        PlayerRankInfo playerRank = GameManager._Player.GetPlayerRankInfo(rankType);
        // With haveMe, rankNo is 1-based: rankNo 5 sets selfIndex to 4 and marks row 4 as the
        // player's.
        if (playerRank.haveMe)
        {
            selfIndex = playerRank.rankNo - 1;
            mRankList[selfIndex].BroadcastMessage("SetSelfStatus");
        }
        else
        {
            mRankList[playerRank.rankLength - 1].BroadcastMessage("SetSelfDetail", playerRank);
            selfIndex = playerRank.rankLength - 1;
        }
    }
}
