/*
 * PVP loading screen. Opening it shows the local player in slot 0, hides the rival panel, starts
 * matchMach and shows the effect. Update ticks matchMach while it plays. Once its time has arrived
 * and NoteRivalAck has set isRivalArrive, in either order, it swaps the effect for the rival's
 * info in slot 1 and stops the flow.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPvp_FightLoading : UIScriptModule {

	public UIPlayerIconItem[] playerImage;

	public Text[] playerName;
	public Text[] addressTxt;

	public GameObject rivalGo;

	public GameObject effectGo;

	bool isRivalArrive = false;

	TimeMachine matchMach = new TimeMachine(0, 1);


	public override void OnImplent (UIScriptBase script)
	{
		base.OnImplent (script);

		// Index 0 is the local player and index 1 the rival, across all three arrays.
		ShowPvpInfo(GameManager._Player.PlayerName, GameManager._Player.PlayerIcon, GameManager._Player.GetVipLv(), GameManager._Player.Address, 0);
		uGUIPlayTool.ToggleVisible(rivalGo, false);

		//start to match
		matchMach.ReCalWorkRate(true);
		// Clears any arrival flag left from an earlier match before waiting again.
		isRivalArrive = false;
		uGUIPlayTool.ToggleVisible(effectGo, true);
	}

	void ShowPvpInfo(string name, string playerIcon, int vipLv, string address, int index)
	{
		playerName[index].text = name;
		addressTxt[index].text = "来自:" + address;
		playerImage[index].ShowIcon(playerIcon, vipLv);
	}


	#region music
	void NoteSelfPvpAdress()
	{
		addressTxt[0].text = "来自:" + GameManager._Player.Address;
	}
	#endregion

	void ShowRivalPvpInfo()
	{
		uGUIPlayTool.ToggleVisible(effectGo, false);
		uGUIPlayTool.ToggleVisible(rivalGo, true);
		PvpRivalInfo rivalInfo = GameManager._Player.MatchRivalInfo;
		ShowPvpInfo(rivalInfo.playerName, rivalInfo.playerIcon, rivalInfo.playerVip, rivalInfo.address, 1);
		// Reset here so later frames don't show the rival again.
		isRivalArrive = false;
		matchMach.ReCalWorkRate(false);
	}

	void NoteRivalAck()
	{
		isRivalArrive = true;
		//show closeButton
		LuaCmdSender.SendLuaCommander(LuaCmdType.ShieldBackBtn);
	}

	#region effectHelper
	void Update()
	{
		if(!matchMach.IsPlay)
		{
			return;
		}
		// Advanced once per frame before IsTimeArrive is read.
		matchMach.ManualClick();
		if(matchMach.IsTimeArrive && isRivalArrive)
		{
			ShowRivalPvpInfo();
		}
	}
	#endregion
}
