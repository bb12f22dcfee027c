/*
 * Shows the player's current ladder standing. Each refresh reads rank and season data from
 * LadderInfoManager and chooses between the top-group (King) panel and the outside panel. It then
 * fills season dates, streak and race counts, loads the tier model at the camera point and decides
 * which treasure button to show. Initialize wires labels and button events once. OnImplent clears
 * earlier models before calling Dispose, and OnUpdate calls Dispose again so each update repaints
 * from the manager's latest state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//  ź￯────?
public class UILadder_LayerList : UIScriptModule
{
	public GameObject kingGo; //  źţ→?
	public GameObject outsideGo; //  ─▀▓┐
	public Text kingOrderTxt; //  źţ→˙┼┼├¹
	public Text kingScoreTxt; //  źţ→˙╣¾╗²╩²
	public Text outsideLayerTxt; //  └Å┴Ğ
	public Toggle[] flowerGrp; //  └Å┴Ğ─Ż╩²
	public Text tip_mul_play, tip_continue_win, tip_upgrade_treasure, tip_season_result, tip_season_final_remaind, tip_curr_continue_win, tip_max_continue_win, tip_win_time, tip_total_time, curr_continue_win, max_continue_win, win_time, total_time;
	public Text seaonDuration;
	public Text raceShopTxt, enterRaceTxt;
	public Text ladderTittle;
	public SingleUIResponse treasureOpenBtn, treasureInfoBtn, ruleBtn;
	public SingleUIResponse shopResponse, raceResponse;
	public GameObject rewardPreview;
	public uGUICommonIcon[] rewardIcons;
	public Image icon;
	public GameObject continueGo;

	//  ╗¶┴Ğ
	public Camera cmrObj;
	public Transform metalPoint;

	private List<GameObject> mList = new List<GameObject>();//  List item

	/// <summary>
	/// The body runs once per instance: after mInit is set, later calls return before any listener
	/// is added, so button events are never registered twice.
	/// </summary>
	protected override void Initialize(UIScriptBase script)
	{
		if (mInit)
			return;
		mInit = true;
		tip_mul_play.text = GetLangConstant(LanguageConstantType.tip_mul_play);
		tip_continue_win.text = GetLangConstant(LanguageConstantType.tip_continue_win);
		tip_upgrade_treasure.text = GetLangConstant(LanguageConstantType.tip_upgrade_treasure);
		tip_season_result.text = GetLangConstant(LanguageConstantType.tip_season_result);
		tip_season_final_remaind.text = GetLangConstant(LanguageConstantType.tip_season_final_remaind);
		raceShopTxt.text = GetLangConstant(LanguageConstantType.btn_ladder_shop);
		enterRaceTxt.text = GetLangConstant(LanguageConstantType.btn_ladder_enter);
		tip_curr_continue_win.text = GetLangConstant(LanguageConstantType.tip_curr_continue_win);
		tip_max_continue_win.text = GetLangConstant(LanguageConstantType.tip_max_continue_win);
		tip_win_time.text = GetLangConstant(LanguageConstantType.tip_win_time);
		tip_total_time.text = GetLangConstant(LanguageConstantType.tip_total_time);
		treasureOpenBtn.AddEvent(OnTreasureGet, UnityEngine.EventSystems.EventTriggerType.PointerClick);
		// Passes the preview and close handlers as the long-response pair, so one button both
		// shows and hides the reward panel.
		treasureInfoBtn.SetLongResponseEvt(0.1f, OnTreasureRewardPreview, OnTreasureClose);
		ruleBtn.AddEvent(() => { LuaCavManager.PushCavNode(UIRootType.PopRule, RewardRuleType.Ladder); }, UnityEngine.EventSystems.EventTriggerType.PointerClick);

		// The shop click forwards LadderExcuteModule.SHOP to the owning UILadderExcute so it
		// switches modules instead of opening a new canvas.
		UILadderExcute uiLadder = script as UILadderExcute;
		shopResponse.AddArgEvent<int>(m => uiLadder.OnModuleToggle(m, false), (int)LadderExcuteModule.SHOP, UnityEngine.EventSystems.EventTriggerType.PointerClick);
		raceResponse.AddEvent(() => { LuaCavManager.PushCavNode(UIRootType.RacePrepare, RaceOriginType.Ladder); }, UnityEngine.EventSystems.EventTriggerType.PointerClick);

		base.Initialize(script);
	}

	/// <summary>
	/// An update rebuilds the whole view through Dispose, rereading every value from the manager
	/// rather than applying a change.
	/// </summary>
	public override void OnUpdate(UIScriptBase script)
	{
		Dispose();
	}

	/// <summary>
	/// This is the single refresh path shared by OnImplent and OnUpdate; it writes every ladder
	/// field from the manager's current state.
	/// </summary>
	private void Dispose()
	{
		// Restores the default back action, replacing the callback that UILadder_Shop installs
		// when it opens.
		LuaCmdSender.SendLuaCommander(LuaCmdType.SetBackBtnDefault);
		LadderRankInfo rankInfo = LadderInfoManager.Instance.GetLadderBase();
		LadderInfoManager ldInst = LadderInfoManager.Instance;
		// King-group players get their rank number and score; everyone else gets the tier icon
		// instead.
		bool isKing = rankInfo.groupType == LadderPositionType.King;
		uGUIPlayTool.ToggleVisible(kingGo, isKing);
		uGUIPlayTool.ToggleVisible(outsideGo, !isKing);
		DataLadderLevel currLadder = ConfigDataModel.getInstance().GetLadderLayerData(rankInfo.ladderId);
		uGUIPlayTool.ToggleLadderStarGrp(flowerGrp, currLadder, rankInfo.ladderStar);

		string seasonStart = GameManager._Timer.GetServerDataToStr_Month(ldInst.SeasonStartTime);

		 //  źţ→▓Ņ Metal data
		ModelObjectLoader.Instance.LoadMetalModel(rankInfo.ladderId, cmrObj, metalPoint);
		
		string seasonEnd = GameManager._Timer.GetServerDataToStr_Month(ldInst.SeasonEndTime);
		seaonDuration.text = string.Format("{0}--{1}", seasonStart, seasonEnd);
		// The localized title template is filled with the manager's year and season index.
		ladderTittle.text = string.Format(GetLangConstant(LanguageConstantType.title_ladder), ldInst.Year, ldInst.SeasonTime);
		curr_continue_win.text = ldInst.CurrContinue.ToString();
		max_continue_win.text = ldInst.MaxContinue.ToString();
		total_time.text = ldInst.TotalRaceTime.ToString();
		win_time.text = ldInst.WinRaceTime.ToString();
		continueGo.SetActive(ldInst.FlagContinue);
		tip_season_final_remaind.text = GetLangConstant(LanguageConstantType.tip_season_final_remaind, LadderInfoManager.Instance.SeasonRemain);
		if (isKing)
		{
			kingOrderTxt.text = GetLangConstant(LanguageConstantType.tip_ladder_rank_num, rankInfo.ladderNo);
			kingScoreTxt.text = GetLangConstant(LanguageConstantType.tip_ladder_score, rankInfo.ladderScore);
		}
		else
		{
			// The small icon is found by appending "s" to the tier's configured icon path, so
			// "ui/tier3" loads "ui/tier3s".
			string iconUrl = ConfigDataModel.getInstance().GetLadderLayerData(rankInfo.ladderId).ladderUiLevelIcon + "s";
			uGUIPlayTool.LoadTextruePrefab(iconUrl, icon, true);
		}

		// The open button appears only when a treasure tier id is above zero and the manager
		// reports it claimable. Otherwise the info button shows, and it reacts only while an id
		// exists. With TreasureLadderId 0, the info button is visible but disabled.
		bool canGet = ldInst.TreasureLadderId > 0 && ldInst.CanGetTreasure;
		uGUIPlayTool.ToggleVisible(treasureOpenBtn, canGet);
		uGUIPlayTool.ToggleVisible(treasureInfoBtn, !canGet);
		treasureInfoBtn.enabled = ldInst.TreasureLadderId > 0;
	}

	/// <summary>
	/// Earlier metal models are deactivated before Dispose loads the current tier's model; only
	/// then are the guide event and button resets sent.
	/// </summary>
	public override void OnImplent(UIScriptBase script)
	{
		base.OnImplent(script);
		//  źţ→▓Ņ Metal data
		ModelObjectLoader.Instance.InactiveMetalModels();
		Dispose();
		GuideEventSender.SendCanvasOpenEvt(UIRootType.Ladder);
		CloseButtonToIdle();
		ShowButtonEffect(0f);
	}

	/// <summary>
	/// Previews the rewards of the treasure tier, not the player's current tier. With no collection
	/// configured, the panel stays hidden.
	/// </summary>
	private void OnTreasureRewardPreview()
	{
		int ladderId = LadderInfoManager.Instance.TreasureLadderId;
		DataLadderLevel dlvl = ConfigDataModel.getInstance().GetLadderLayerData(ladderId);
		RewardLocalCollection rewards = dlvl.levelCollection;
		if (rewards == null)
			return;

		rewardPreview.SetActive(true);
		List<RewardLocalBase> rewardList = rewards.GetRwdList();
		// Enables the first Count icons and hides the rest; the loop needs rewardIcons to hold at
		// least as many entries as the list.
		uGUIPlayTool.ToggleUnityComponent(rewardIcons, 0, rewardList.Count);
		for (int i = 0; i < rewardList.Count; i++)
		{
			rewardIcons[i].ShowIcon(rewardList[i]);
		}
	}

	private void OnTreasureClose()
	{
		rewardPreview.SetActive(false);
	}

	private void OnTreasureGet()
	{
		// Sends the claim request without a local check; the button is visible only when canGet
		// was true in Dispose.
		Message_Rank.SendLadderTreasureMessage();
	}
}
