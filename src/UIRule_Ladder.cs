/*
 * Shows reward rule tables chosen by the RewardRuleType parameter: ladder layers from config, or
 * world or friend rank rewards. Each case resizes the shared row list with SyncDynamicScrList,
 * fills the rows by SendMessage and highlights the row that matches the player's current ladder
 * layer or rank. For ladder rules a coroutine then scrolls the grid to the player's layer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIRule_Ladder : UIScriptModule
{ 
    public GameObject Template;
    public RectTransform gridTrans;

    public Image icon;
    public Text metalLvTxt;
    public Text rewardTxt;
    public Text tittle;
    public Text ruleTxt;

    List<GameObject> mList = new List<GameObject>();

    protected override void Initialize(UIScriptBase script)
    {
        if (mInit) return;

        // The texts are set before base.Initialize, and only on the first call.
        mInit = true;
        ruleTxt.text = GetLangConstant(LanguageConstantType.tip_rule_ladder_reward);
        rewardTxt.text = GetLangConstant(LanguageConstantType.tip_reward);
        base.Initialize(script);
    }

    UILadder_LayerItem GetItem(int index)
    {
        return mList[index].GetComponent<UILadder_LayerItem>();
    }

    public override void OnImplent(UIScriptBase script)
    {
        base.OnImplent(script);
        RewardRuleType ruleType = (RewardRuleType)((int)script.GetPara());
        // The rule text appears only for ladder rules.
        uGUIPlayTool.ToggleVisible(ruleTxt, ruleType == RewardRuleType.Ladder);

        int counter = 0;
        switch (ruleType)
        {
            case RewardRuleType.Ladder:
                var ladderRules = ConfigDataModel.getInstance().GetLadderLayerData();
                // One row fewer than config entries, matching the loop's skip of Evolute layers;
                // counter indexes rows, so the data is expected to hold exactly one Evolute entry.
                int listCount = ladderRules.Count - 1;  // 手动去掉一条数据（神格进化）
                uGUIPlayTool.SyncDynamicScrList(mList, Template, gridTrans, listCount);

                counter = 0;
                foreach (DataLadderLevel data in ladderRules)
                {
                    LadderPositionType positionType = (LadderPositionType) data.ladderType;
                    if (positionType == LadderPositionType.Evolute) continue;

                    mList[counter].SendMessage("SetContent", data);
                    counter ++;
                }
                tittle.text = GetLangConstant(LanguageConstantType.tip_ladder_detail);
                metalLvTxt.text = GetLangConstant(LanguageConstantType.tip_ladder_metal_level);

                LadderRankInfo ladderInfo = LadderInfoManager.Instance.GetLadderBase();
                for(int i = 0; i < mList.Count; i++)
                {
                    // Only active rows get the highlight call, which passes the player's ladderId.
                    if (mList[i].activeSelf != true) continue;
                    mList[i].SendMessage("SetSelfHighLight", ladderInfo.ladderId);
                }

                // Scrolling is deferred to a coroutine so row positions are read at the end of the
                // frame.
                StartCoroutine(YieldListAnchor(ladderInfo.ladderId));
                break;
            case RewardRuleType.Friend:
                tittle.text = GetLangConstant(LanguageConstantType.tip_rule_friend_rank);
                metalLvTxt.text = GetLangConstant(LanguageConstantType.tip_rank);
                var friendRules = ConfigDataModel.getInstance().GetRankRewardByType(WorldOrFriend.Friend);
                uGUIPlayTool.SyncDynamicScrList(mList, Template, gridTrans, friendRules.Count);

                // Each reward row is highlighted when IsInRange reports the player's friend rank
                // inside it.
                int friendRankNo = GameManager._Player.GetPlayerRankInfo(RankType.Friend).rankNo;
                counter = 0;
                foreach (DataEndlessRankReward data in friendRules)
                {
                    mList[counter].SendMessage("SetContent1", data);
                    mList[counter].SendMessage("SetSelfHighLight1", data.IsInRange(friendRankNo));
                    counter ++;
                }
                break;
            case RewardRuleType.World:
                var endlesslRules = ConfigDataModel.getInstance().GetRankRewardByType(WorldOrFriend.World);
                tittle.text = GetLangConstant(LanguageConstantType.tip_rule_world_rank);
                metalLvTxt.text = GetLangConstant(LanguageConstantType.tip_rank);
                uGUIPlayTool.SyncDynamicScrList(mList, Template, gridTrans, endlesslRules.Count);

                // Same as the friend case, but using the endless rank number.
                int endlessRankNo = GameManager._Player.GetPlayerRankInfo(RankType.Endless).rankNo;
                counter = 0;
                foreach (DataEndlessRankReward data in endlesslRules)
                {
                    mList[counter].SendMessage("SetContent1", data);
                    mList[counter].SendMessage("SetSelfHighLight1", data.IsInRange(endlessRankNo));
                    counter++;
                }
                break;
        }
    }

    IEnumerator YieldListAnchor(int ladderId)
    {
        yield return new WaitForEndOfFrame();

        // The row index comes from the order of the config ladder list; the grid's vertical
        // position is set to the absolute y of that row.
        int counter = ConfigDataModel.getInstance().GetLadderListIndexOfId(ladderId);
        RectTransform rect = mList[counter].transform as RectTransform;
        gridTrans.anchoredPosition = new Vector2(gridTrans.anchoredPosition.x, Mathf.Abs(rect.anchoredPosition.y));
    }
}
