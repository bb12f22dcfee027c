/*
 * Shows the popup of score reward bands. The render parameter selects both the reward list and the
 * title, and one ScoreRewardItem is created for each band. The close button pops the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class TreasureRewardView : UIScriptBase
{
    public SingleUIResponse closeResponse;
    public Text lbTitle;
    public GameObject scoreRewardPrefab;

    List<ScoreRewardItem> scoreRewardItemList = new List<ScoreRewardItem>();

    protected override void Awake()
    {
        // The template stays hidden; only the created copies are shown.
        scoreRewardPrefab.SetActive(false);

        closeResponse.AddEvent(() =>
        {
            LuaCavManager.PopCavNode(UIRootType.PopTreasureReward);
        }, UnityEngine.EventSystems.EventTriggerType.PointerClick);

        base.Awake();
    }

    protected override void ImplentOnRender()
    {
        // The parameter must be a boxed int; null or any other type throws at this cast.
        int rewardType = (int)GetPara();

        List<DataScoreReward> drSreList = ConfigDataModel.getInstance().GetScoreRewardList(rewardType);
        if (rewardType == 997)
        {
            lbTitle.text = ExtensionFunction.GetLanguage("gold_title_5");
        }
        else if (rewardType == 996)
        {
            lbTitle.text = ExtensionFunction.GetLanguage("energy_title_5");
        }
        else
        {
            // Here the title key comes from the current info's sysId, not from rewardType.
            lbTitle.text = ExtensionFunction.GetLanguage("charchip_title_" + TreasureSpaceManager.getInstance().GetTSInfo().sysId);
        }
            
        ItemsCreater.getInstance().Create<ScoreRewardItem, DataScoreReward>("ScoreRewardList",
           scoreRewardItemList, drSreList, scoreRewardPrefab, null, null,
           true);
        base.ImplentOnRender();
    }
}
