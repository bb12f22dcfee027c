/*
 * Loading panel for a ladder match. OnImplent fills slot 0 with the local player, hides the rival
 * side and calls matchMach.ReCalWorkRate(true). While matchMach plays, Update ticks it every
 * frame. Once its time has arrived and NoteRivalAck has set isRivalArrive, ShowRivalLadderInfo
 * fills slot 1 with the rival and calls ReCalWorkRate(false). It then sends the level enter
 * message. Every per-player array uses index 0 for self and 1 for the rival, so each needs at
 * least two entries.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILadder_FightLoading : UIScriptModule {

	public GameObject[] kingGo;
	public GameObject[] outsideGo;
	public UIPlayerIconItem[] playerItems;

	public Text[] playerName;
	public Text[] kingOrderTxt;
	public Text[] kingScoreTxt;
	public Image[] ladderImage;
	public Toggle[] flowerGrp1;
	public Toggle[] flowerGrp2;

	public GameObject rivalGo;
	public GameObject effectGo;
	public Text[] addressTxt;

	bool isRivalArrive = false;
	
	TimeMachine matchMach = new TimeMachine(0f,1f);

	public override void OnImplent (UIScriptBase script)
	{
		base.OnImplent (script);

		GameManager.CurrEvent.enabled = false;

		LuaCmdSender.SendLuaCommander(LuaCmdType.ShieldBackBtn);

		ShowLadderInfo(GameManager._Player.PlayerName, GameManager._Player.PlayerIcon,GameManager._Player.GetVip.MyVipInfo.ShipId,
		               LadderInfoManager.Instance.GetLadderBase(), 0);

		uGUIPlayTool.ToggleVisible(rivalGo, false);
		matchMach.ReCalWorkRate(true);
		isRivalArrive = false;
		uGUIPlayTool.ToggleVisible(effectGo, true);
	}

	void ShowLadderInfo(string name,string playeIcon, int vipLv,LadderRankInfo info,int index)
	{
		playerName[index].text = name;

		// King players show rank number and score text. Anyone else shows a star group and a level
		// icon from the ladder layer config, using flowerGrp1 for slot 0 and flowerGrp2 for slot
		// 1.
		bool isKing = info.groupType == LadderPositionType.King;
		uGUIPlayTool.ToggleVisible(kingGo[index], isKing);
		uGUIPlayTool.ToggleVisible(outsideGo[index], !isKing);

		playerItems[index].ShowIcon(playeIcon,vipLv);

		if(isKing){
			kingOrderTxt[index].text = GetLangConstant(LanguageConstantType.tip_ladder_rank_num, info.ladderNo);
			kingScoreTxt[index].text = GetLangConstant(LanguageConstantType.tip_ladder_score, info.ladderScore);
		}
		else{
			DataLadderLevel ladderInfo = ConfigDataModel.getInstance().GetLadderLayerData(info.ladderId);
			uGUIPlayTool.ToggleLadderStarGrp(index == 0 ? flowerGrp1 : flowerGrp2, ladderInfo, info.ladderStar);
			uGUIPlayTool.LoadTextruePrefab(ladderInfo.ladderUiLevelIcon, ladderImage[index]);
		}
	}
	
	void ShowRivalLadderInfo()
	{
		uGUIPlayTool.ToggleVisible(effectGo, false);

		LadderRivalInfo info = LadderInfoManager.Instance.GetRivalLadderBase();
		
		uGUIPlayTool.ToggleVisible(rivalGo, true);
		ShowLadderInfo(info.playerName, info.playerIcon,info.vipLv,info.baseInfo,1);
		addressTxt[0].text = "来自:" + info.selfAdress;
		addressTxt[1].text = "来自:" + info.rivalAdress;
		// The flag is cleared so a later round waits for a fresh acknowledgement.
		isRivalArrive = false;
		matchMach.ReCalWorkRate(false);

		Message_Level.SendLevelEnterMessage (info.levelId,RaceType.Ladder);
	}

	void NoteRivalAck()
	{
		isRivalArrive = true;
	}

	void Update(){
		if(!matchMach.IsPlay) return;
		matchMach.ManualClick();
		// Both conditions are needed: an early acknowledgement waits for the timer, and an elapsed
		// timer waits for the acknowledgement.
		if(matchMach.IsTimeArrive && isRivalArrive){
			ShowRivalLadderInfo();
		}
	}
}
