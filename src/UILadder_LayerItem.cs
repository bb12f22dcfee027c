/*
 * Renders one reward row in two modes. SetContent1 shows a rank reward with its rank name as text.
 * SetContent shows a ladder layer with its level icon and stores the layer id for
 * SetSelfHighLight. Either highlight method toggles the selected marker and swaps rankTxt for
 * selfText.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class UILadder_LayerItem : UIScriptItem {

	public Text kingTxt;//可能用不到
	public Image icon;
	public GameObject selected;
	LadderPositionType ladderType;
	int ladderLayerId;

	public Text rankTxt;
	public Text selfText;
	public uGUICommonIcon[] rewardIconGrp = new uGUICommonIcon[3];

	void SetContent1(DataEndlessRankReward rankReward)
	{
		uGUIPlayTool.ToggleVisible(rankTxt, true);
		uGUIPlayTool.ToggleVisible(icon, false);

		rankTxt.text = rankReward.rankUIName;
		selfText.text = rankReward.rankUIName;

		List<RewardLocalBase> rwdList = rankReward.collection.GetRwdListSimple();
		// The loop writes rewardIconGrp[i] for every reward, so the reward count must not exceed
		// the array length, which is three by default.
		uGUIPlayTool.ToggleUnityComponent(rewardIconGrp, 0, rwdList.Count);
		
		for(int i = 0;i < rwdList.Count;i++){
			rewardIconGrp[i].ShowIcon(rwdList[i]);
		}
	}

	//高亮
	void SetSelfHighLight1(bool isHighLight)
	{
		uGUIPlayTool.ToggleVisible(selected, isHighLight);
		rankTxt.Visible(!isHighLight);
		selfText.Visible(isHighLight);
	}
	
	void SetContent(DataLadderLevel ladderInfo)
	{
		uGUIPlayTool.ToggleVisible(rankTxt,false);
		uGUIPlayTool.ToggleVisible(selfText, false);

		uGUIPlayTool.ToggleVisible(icon, true);
		// A ladderType of 2 counts as king, and only that case shows and fills kingTxt.
		bool isKing = ladderInfo.ladderType == 2;
		uGUIPlayTool.ToggleVisible(kingTxt, isKing);

		uGUIPlayTool.LoadTextruePrefab(ladderInfo.ladderUiLevelIcon, icon);
		if(isKing){
			kingTxt.text = GetLangConstant(ladderInfo.ladderUiName);
		}
		
		List<RewardLocalBase> rwdList = ladderInfo.seasonCollection.GetRwdListSimple();
		uGUIPlayTool.ToggleUnityComponent(rewardIconGrp, 0, rwdList.Count);

		for(int i = 0;i < rwdList.Count;i++){
			rewardIconGrp[i].ShowIcon(rwdList[i]);
		}
		
		ladderLayerId = ladderInfo.ladderId;
	}

	//高亮
	void SetSelfHighLight(int id)
	{
		bool isHighLight = ladderLayerId == id;
		uGUIPlayTool.ToggleVisible(selected, isHighLight);
		rankTxt.Visible(!isHighLight);
		selfText.Visible(isHighLight);
	}
}
