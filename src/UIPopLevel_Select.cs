/*
 * Level popup module that shows one of two panels, chosen by a bool from the owning script's
 * parameter. True shows the chapter treasure panel: S ratings still needed, the chapter rewards
 * and the levels not yet rated S. False shows the unlock panel: chapters not yet full, stars still
 * needed for the region, and a friend-help button that hides once the help limit is reached.
 * Initialize binds buttons and fixed texts only once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPopLevel_Select : UIScriptModule
{
    public GameObject treasureContentGo;
    public GameObject friendContentGo;
    /// <summary>
    /// 进入宝箱界面的参数
    /// </summary>
    public Text regionNeedStar; //剩余需要奖杯数量

    public SingleUIResponse friendAskBtn;
    public GameObject friendLimitGo;
    public Text friendLimitTxt;
    public Text friendAskTxt;
    public UIChapterItemSimple[] chapterArr;
    public Text lbBtnFriend; //确定(按钮)


    /// <summary>
    /// 宝箱打开的参数
    /// </summary>

    public SingleUIResponse btnFriendConfirm; //确认

    public Text treasureNeedEvaS; //剩余评价S数量

    public Text lbBtnTreasure; //确定(按钮)

	public SingleUIResponse btnTreasureConfirm; //确认
    public uGUICommonIcon[] rewardArr;
    public UILevelItemSimple[] levelArr;

    public SingleUIResponse closeBtn;
	public Text needLevelTxt;
    public Text tittle;

    protected override void Initialize(UIScriptBase script)
    {
        if (mInit)
        {
            return;
        }
        mInit = true;
        lbBtnFriend.text = GetLangConstant(LanguageConstantType.btn_confirm);
        lbBtnTreasure.text = GetLangConstant(LanguageConstantType.btn_confirm);

        closeBtn.AddEvent(()=>{
			LuaCavManager.PopCavNode(UIRootType.PopLevel);
			});
        btnFriendConfirm.AddEvent(() =>
        {
            LuaCavManager.PopCavNode(1);
        });
        btnTreasureConfirm.AddEvent(() =>
        {
            LuaCavManager.PopCavNode(1);
        });


        needLevelTxt.text = GetLangConstant(LanguageConstantType.tip_get_level_star);
        friendLimitTxt.text = GetLangConstant(LanguageConstantType.tip_friend_help_limit);
        friendAskTxt.text = GetLangConstant(LanguageConstantType.tip_ask_friend_help);

        // Asking a friend sends the unlock message, and its callback calls OnModuleToggle(1,
        // false) on the owning script.
        friendAskBtn.AddEvent(()=> {
            Message_Level.SendFriendLevelUnlockMessage(() => {
                script.OnModuleToggle(1, false);
            });
        });
        base.Awake();
    }

    public override void OnImplent(UIScriptBase script)
    {
        base.OnImplent(script);
        // The parameter must be a boxed bool, and any other type throws on this cast.
        bool hasTreasure =(bool) script.GetPara();

        uGUIPlayTool.ToggleVisible(treasureContentGo, hasTreasure);
        uGUIPlayTool.ToggleVisible(friendContentGo, !hasTreasure);

        LevelInfoController controller = LevelInfoController.Instance;
        if (hasTreasure)
        {
            tittle.text = GetLangConstant(LanguageConstantType.tip_level_treasure);
            //1 lenSet
            string rs1 = GetLangConstant(LanguageConstantType.tip_level_treasure_remaind);
            // Remaining S count is required minus earned, so 5 required and 3 earned shows 2. It
            // is not clamped at zero.
            var evaCount = controller.curChapter.chapterData.rewardRankSCount - controller.curChapter.evaSCount;
            treasureNeedEvaS.text = (string.Format(rs1, evaCount)).ReplaceRichText();

            var rwds = controller.curChapter.chapterData.collection.GetRwdList();
            uGUIPlayTool.ToggleUnityComponent(rewardArr, 0, rwds.Count);
            for (int i = 0; i < rwds.Count; i++)
            {
                rewardArr[i].ShowIcon(rwds[i]);
            }
			
            var levels = controller.curChapter.GetNotSLevelList();
            uGUIPlayTool.ToggleUnityComponent(levelArr, 0, levels.Count);
            for (int i = 0; i < levels.Count; i++)
            {
                var levelInfo = levels[i];
                // Each level row is set up from the level's index rather than from the level info
                // itself.
                levelArr[i].InitWithLevelPointIndex(levelInfo.levelIndex);
            }
        }
        else
        {
            var lockChapters = controller.GetUnfullChapter();
            uGUIPlayTool.ToggleUnityComponent(chapterArr, 0, lockChapters.Count);
            for (int i = 0; i < lockChapters.Count; i++)
            {
                chapterArr[i].InitWithChapterInfo(lockChapters[i]);
            }
            string rs1 = GetLangConstant(LanguageConstantType.tip_level_unlock_remaind);
            var region = controller.curChapter.regionData;
            // Stars still needed is the region requirement minus the player's total, so 30 and 24
            // shows 6.
            var txt = string.Format(rs1, (region.regionLevelStar - controller.totalStar));
            regionNeedStar.text = txt.ReplaceRichText();

            // Help counts as received once the helped count reaches the region's friend-star
            // requirement. The ask button then hides and the limit notice shows.
            bool gotFriendStar = controller.PlayerHelpedNum >= region.regionFriendStar;
            //是否拿到星星?
            uGUIPlayTool.ToggleVisible(friendAskBtn, !gotFriendStar);
            tittle.text = GetLangConstant(LanguageConstantType.tip_star_request);

            //设置是否好友助力限制
            uGUIPlayTool.ToggleVisible(friendLimitGo, gotFriendStar);
            
        }
    }

}
