/*
 * Drives the friend popup, which has three tabs: game friends, FB friends not yet in the game to
 * invite, and friends to recall whose last login state is three to five days. It also shows an
 * invite/friend reward progress bar. Start localises texts, loads the row prefab if unassigned,
 * wires buttons and shows the friend tab without building its list. Later tab clicks go through
 * TabCheck, which toggles panels and hands list building to ItemsCreater; its completion callback,
 * OnListGenerated, re-enables the tab buttons and closes the loading module. FB requests are built
 * from toggled rows and sent through JalraVio.GalleTec, whose callbacks chain into dialogs, reward
 * claims and exclusion lists kept in PlayerPrefs. Reward progress animates through CocosAction
 * tweens that call private methods by string name.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using  JalraVio ;

public class FriendView : MonoBehaviour 
{
	#region Constant Mark
	/// <summary>
	/// Tab identifiers used as switch labels in TabCheck, RewardTabCheck and OnListGenerated, and
	/// embedded as text in the argument SetSlider passes to OnSliderAnimationComplete; FRIEND_TAB
	/// also names the friend reward tab.
	/// </summary>
	private const string INVITE_TAB = "Invite_Tab";
	
	private const string FRIEND_TAB = "Friend_Tab";
	
	private const string RECALL_TAB = "Recall_Tab";
	#endregion
	
    /// <summary>
    /// Static labels filled once by InitString from LanguageConstantType keys.
    /// </summary>
    public Text StrText1;
	public Text StrText2;
	public Text StrText3;
	public Text StrText4;
	public Text StrText5;
	public Text StrText6;
	public Text StrText7; //邀请FB好友的字
	public Text StrText8;
	
	public GameObject Gride;

	public MaskCtrl Mask;
	public Image AddBtnImg;
	public Material ImgGray;
		
	public SingleUIResponse AddBtn;
	public SingleUIResponse DeleteBtn;	// 删除好友
	public SingleUIResponse AskVitBtn;
	public SingleUIResponse BackBtn;
	public Text FriendCounText;
	
	public GameObject FriendItemPrefab;
	public Button NoFriendBtn; //连接Facebook
	public Text NoFriendText;
	public Text NoFriendBtnText;
	
	/// <summary>
	/// Friend tab rows, filled by ItemsCreater from the model's FriendList; AskEnergyAllFB reads
	/// their fbID values.
	/// </summary>
	List<FriendItem> friendItems = new List<FriendItem>();//好友项

	public GameObject NoFriendRemind;

	public SingleUIResponse friendIn_Button;
	public SingleUIResponse inviteIn_Button;
	public SingleUIResponse recallIn_Button;
	public SingleUIResponse all_Button;
	public SingleUIResponse cancel_Button;
	public SingleUIResponse invite_Button;
	public SingleUIResponse recallAll_Button;
	public SingleUIResponse recallCancel_Button;
	public SingleUIResponse recallInvite_Button;
	public SingleUIResponse askEnergyAll_Button;

	public GameObject friendAc_Button;
	public GameObject inviteAc_Button;
	public GameObject recallAc_Button;

	public GameObject tab_Obj;
	public GameObject galleTec_Obj;
	public GameObject galleTecRecall_Obj;
	public GameObject bpJoy_Obj;
	public GameObject friend_Obj;
	public GameObject invite_Obj;
	public GameObject recall_Message;
	public GameObject recall_Obj;
	public GameObject fbIcon_Obj;

	public GameObject inviteFBItemPrefab;
	public GameObject recallItemPrefab;

	public Text[] galleTec_Texts;
	public Text recall_Text;

	public Slider reward_Slider;
	public Text reward_Text;
	public Transform reward_Transform;

	public SingleUIResponse inviteReward_Button;
	public SingleUIResponse friendReward_Button;

	public GameObject inviteRewardAc_Obj;
	public GameObject friendRewardAc_Obj;
	public GameObject inviteReward_Obj;
	public GameObject friendReward_Obj;

	public GameObject[] inviteReward_Check;
	public GameObject[] friendReward_Check;

	/// <summary>
	/// inviteFBItems holds the invite tab rows and recallItems the recall tab rows; the invite and
	/// recall sends read the id of each row whose friend_Toggle is on.
	/// </summary>
	List<InviteFBItem> inviteFBItems = new List<InviteFBItem>();
	List<InviteFBItem> recallItems = new List<InviteFBItem>();
	/// <summary>
	/// Rebuilt from the friend model every time the recall tab opens, then used as the data for the
	/// recall list.
	/// </summary>
	List<JalraVio.GalleTec.FBFriends> recall_FriendList = new List<JalraVio.GalleTec.FBFriends>();
	List<string> fbInvitedIDs = new List<string>();


	FriendManager _manager = null;
	/// <summary>
	/// Returns the assigned manager when set; otherwise it searches the scene with FindObjectOfType
	/// on every get without storing the result, so it yields null when no FriendManager exists.
	/// </summary>
	public FriendManager Manager
	{
		get 
		{
			return _manager ? _manager : FindObjectOfType<FriendManager>();
		}
		set
		{
			_manager = value;
		}
	}

	/// <summary>
	/// Runs once, after the first OnEnable. Texts are localised and the prefab loaded before
	/// InitBtnEvent. TabCheck gets isInit true, so the friend tab shows without building its list
	/// or disabling the tab buttons.
	/// </summary>
	void Start()
	{
		ExtensionFunction.Visible(NoFriendRemind, false);
        InitString();
		FindGameObject();
        InitBtnEvent();

		tab_Obj.SetActive(true);

		galleTec_Obj.SetActive(true);
        galleTecRecall_Obj.SetActive(false);

		bpJoy_Obj.SetActive(false);

		TabCheck(FRIEND_TAB, true);
		fbIcon_Obj.SetActive(true);
	}


    /// <summary>
    /// Loads the row prefab from the 2D_Editor asset group only when none is assigned in the
    /// inspector.
    /// </summary>
    private void FindGameObject()
    {
        if (!this.FriendItemPrefab)
        {
            FriendItemPrefab = GameAssetManager.getInstance().LoadPrefab("2D_Editor", "FriendListItem") as GameObject;
        }
    }

	/// <summary>
	/// Runs on every activation: flags the guide manager that the friend UI is open, sends the
	/// canvas-open event for PopFriend and resets to the main panel layout (type 1).
	/// </summary>
	void OnEnable()
    {
        JalraVio.GalleTec.DebugLog("!!!FriendView OnEnable");

	    RookieGuideManager.Instance.isInFriendUI = true;
	    GuideEventSender.SendCanvasOpenEvt(UIRootType.PopFriend);

        ChangePanelType(1);
	}

	/// <summary>
	/// Reads the count and cap from the player's FriendModel, updates the empty-list hint and
	/// HaveFriend, and switches the no-friend area by FB login state. Example: 20 friends with a
	/// cap of 20 makes CheckCanAdd false, so AddBtnImg gets the gray material and the counter reads
	/// 20/20.
	/// </summary>
	public  void RefreshFriendCountText()
    {		
		//目前的好友人数
		FriendModel friendmodel = GameManager._Player.GetFriend;
		int friendCount = friendmodel.FriendList.Count;
        int maxcount = friendmodel.MaxFriendCount;
		ExtensionFunction.Visible(NoFriendRemind, friendCount <= 0);
		friendmodel.HaveFriend = friendCount > 0;
        //No Friend
		if(NoFriendBtn)
		{
			if(friendCount <= 0)
			{
				// With no friends there is nothing to ask stamina from. The button is hidden
				// before SetGalleTecButton reads its active state.
				askEnergyAll_Button.gameObject.SetActive(false);

				JalraVio.GalleTec.FBLoginInfo fbinfo = JalraVio.GalleTec.GetFBLoginInfo();
				// Logged in with no friends: only the connect button area is hidden. Not logged
				// in: both GalleTec panels are hidden and the connect button area is shown so the
				// player can log in.
				if(fbinfo.isLoggedIn)
				{
					ExtensionFunction.Visible(NoFriendBtn.transform.parent, false);
				}
				else
				{
					galleTec_Obj.SetActive(false);
					galleTecRecall_Obj.SetActive(false);
					ExtensionFunction.Visible(NoFriendBtn.transform.parent, true);
				}

				SetGalleTecButton();
			}
			else
			{
				askEnergyAll_Button.gameObject.SetActive(true);

				ExtensionFunction.Visible(NoFriendBtn.transform.parent, false);

				SetGalleTecButton();
			}
		}

		// A null material restores the default look; the gray material is loaded on first need and
		// cached in ImgGray.
		if (CheckCanAdd ())
        {
			AddBtnImg.material = null;
		}
        else
        {
			if(ImgGray == null) 
			{
                ImgGray = GameAssetManager.getInstance().LoadPrefab("iShader", "UIGrayScale") as Material;
            }
			AddBtnImg.material = ImgGray;
		}		
		FriendCounText.text = friendCount + "/" + maxcount;
	}

	/// <summary>
	/// True while the friend count is strictly below MaxFriendCount; 19 of 20 allows adding, 20 of
	/// 20 does not.
	/// </summary>
	bool CheckCanAdd()
	{
		int friendCount = GameManager._Player.GetFriend.FriendList.Count;
		int maxcount = GameManager._Player.GetFriend.MaxFriendCount;
		return friendCount < maxcount;
	}
	
	void InitString()
	{
		StrText1.text = uGUIPlayTool.FormatLang(LanguageConstantType.tip_seek_vit);
		StrText2.text = uGUIPlayTool.FormatLang(LanguageConstantType.tip_my_id);
		StrText3.text = uGUIPlayTool.FormatLang(LanguageConstantType.btn_copy);
		StrText4.text = uGUIPlayTool.FormatLang(LanguageConstantType.tip_enter_id);
		StrText5.text = uGUIPlayTool.FormatLang(LanguageConstantType.btn_add);
		StrText6.text = uGUIPlayTool.FormatLang(LanguageConstantType.tip_seek_vit);
		StrText7.text = uGUIPlayTool.FormatLang(LanguageConstantType.btn_send_quest);
		StrText8.text = uGUIPlayTool.FormatLang(LanguageConstantType.tip_already_seek);
		
		// These two texts use raw language keys through ExtensionFunction rather than
		// LanguageConstantType.
		NoFriendText.text = ExtensionFunction.GetLanguage("tw_25");
		NoFriendBtnText.text = ExtensionFunction.GetLanguage("mission_tip_16");
	}

	/// <summary>
	/// Registers click handlers and sets the initial tab button states, which mirror the FRIEND_TAB
	/// branch of TabCheck: the friend tab shows its active graphic and the recall tab its clickable
	/// button.
	/// </summary>
	void InitBtnEvent()
	{
        friendIn_Button.AddEvent(() => { TabCheck(FRIEND_TAB); }, EventTriggerType.PointerClick);

        recallIn_Button.AddEvent(() => { TabCheck(RECALL_TAB); }, EventTriggerType.PointerClick);

        invite_Button.AddEvent(() => { InviteFriendFB(); }, EventTriggerType.PointerClick);

        recallAll_Button.AddEvent(() => { RecallSelector(true); }, EventTriggerType.PointerClick);

        recallCancel_Button.AddEvent(() => { RecallSelector(false); }, EventTriggerType.PointerClick);

        recallInvite_Button.AddEvent(() => { RecallFriendFB(); }, EventTriggerType.PointerClick);

        friendAc_Button.SetActive(true);
        friendIn_Button.gameObject.SetActive(false);

        inviteAc_Button.SetActive(false);
        inviteIn_Button.gameObject.SetActive(false);

        recallAc_Button.SetActive(false);
        recallIn_Button.gameObject.SetActive(true);

        inviteReward_Button.AddEvent(() => { RewardTabCheck(INVITE_TAB); }, EventTriggerType.PointerClick);

        friendReward_Button.AddEvent(() => { RewardTabCheck(FRIEND_TAB); }, EventTriggerType.PointerClick);

        ExtensionFunction.AddEvent(NoFriendBtn, FBAskLogin);

        askEnergyAll_Button.AddEvent(AskEnergyAllFB, EventTriggerType.PointerClick);

        AskVitBtn.AddEvent(() => { Manager.OpenFriendAskPanel(); }, EventTriggerType.PointerClick);

        // Back returns both the rows and the panel to type 1, undoing the layout
        // ChangePanelType(2) leaves.
        BackBtn.AddEvent(() => 
        { 
            ChangeItemsType (1); 
            ChangePanelType (1); 
        }, EventTriggerType.PointerClick);
	}
    /// <summary>
    /// Slider value and count where the last reward animation ended for each reward tab, so the
    /// next SetSlider starts from there; written in OnSliderAnimationComplete and zeroed by
    /// CloseRest.
    /// </summary>
    float inviteReward_Value = 0;
    float friendReward_Value = 0;
    int inviteReward_Current = 0;
    int friendReward_Current = 0;
    /// <summary>
    /// FB
    /// </summary>
    private void FBAskLogin()
    {
		// Closes any guide sprite, then asks for confirmation; only the confirm callback, FBLogin,
		// starts the login.
		GuideEventSender.SendSpriteCloseEvt();

		string tips = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("invite_title_27"));
		LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateNormalConfirmArg(tips, FBLogin, null));
    }
    /// <summary>
    /// 1、登录Facebook 2、上传图片 3、找回朋友列表
    /// </summary>
    private void FBLogin()
    {
        // Removes the confirmation dialog before the login starts.
        LuaCavManager.PopCavNode(UIRootType.TipMessage);

        JalraVio.GalleTec.FBLogin(OnFBLogin, null);
    }

    /// <summary>
    /// On success, the avatar URL prefixed with "1|" is sent as the player icon, the second layer
    /// is shown and the manager's GetFBFriends coroutine starts on this component. On failure, the
    /// loading module closes and a login-failed server message appears.
    /// </summary>
    private void OnFBLogin(bool isSuccess, object userData)
    {
        JalraVio.GalleTec.UserInfo userInfo = JalraVio.GalleTec.GetUserInfo();

        if (isSuccess == true)
        {
            string iconSourceUri = "1" + "|" + userInfo.avatarURL;

            Message_Player.SendPlayerIconMessage(iconSourceUri);

            GameManager.DynamicWin.DisplaySecondLayer();
            StartCoroutine(Manager.GetFBFriends(false));
        }
        else
        {
            GameManager.DynamicWin.CloseLoadingModule();
            MessageServerError srvErrArg = MessageArgsFactory.CreateSrvErrorArg("galletec_login_failed");
            GameManager.DynamicWin.ShowServerModule(srvErrArg);
        }
    }

    /// <summary>
    /// Opens the add panel only below the friend cap; otherwise it shows tip 100501.
    /// </summary>
    private void OpenAddFriend()
    {
        if (CheckCanAdd())
        {
            Manager.OpenFriendAddPanel();
        }
        else
        {
            GameManager.getInstance().ShowUITip("100501");
        }
    }

	/// <summary>
	/// Passes the type to every non-null friend row.
	/// </summary>
	void ChangeItemsType(int type)
	{
		for(int i = 0; i < friendItems.Count; i++)
		{
			FriendItem item = friendItems[i];
			if(item != null)
			{
				item.ChangeBtnType(type);
			}
		}
	}
	
	/// <summary>
	/// Type 1 shows the add, ask-stamina and counter widgets and hides Back; type 2, or any other
	/// value, does the reverse.
	/// </summary>
	public void ChangePanelType(int type)
	{
		bool bo = false;
		if(type == 1)
		{
			bo = true;
		}
		else if(type == 2)
		{
			bo = false;
		}
		
		ExtensionFunction.Visible(AddBtn, bo);
		ExtensionFunction.Visible(AskVitBtn, bo);
		ExtensionFunction.Visible(FriendCounText, bo);

        ExtensionFunction.Visible(BackBtn, !bo);
	}
	
	/// <summary>
	/// Builds the friend list without activating friend_Obj and without a completion callback, so
	/// OnListGenerated does not run from here.
	/// </summary>
	public void  CreateFriendList()
	{
        RefreshFriendCountText();

        //创建好友列表Grid
        ItemsCreater.getInstance().Create<FriendItem, FriendInfo>("friendList",  friendItems, GameManager._Player.GetFriend.FriendList, FriendItemPrefab);
	}

    private void RefreshUI()
    {
        ChangePanelType(1);
        ChangeItemsType(1);
        RefreshFriendCountText();
    }
	
	/// <summary>
	/// Returns the panel to type 1, hides every row of all three lists and their containers, and
	/// zeroes the stored reward values so the next slider animation starts from empty.
	/// </summary>
	public void  CloseRest(){

        RefreshUI();

		foreach (FriendItem item in friendItems){
			ExtensionFunction.Visible(item, false);
		}
		foreach (InviteFBItem item in inviteFBItems) {
			ExtensionFunction.Visible(item, false);
		}
		foreach (InviteFBItem item in recallItems) {
			ExtensionFunction.Visible(item, false);
		}

		friend_Obj.SetActive(false);
		invite_Obj.SetActive(false);
		recall_Obj.SetActive(false);

		inviteReward_Value = 0;
		friendReward_Value = 0;
		inviteReward_Current = 0;
		friendReward_Current = 0;
    }
    #region GalleTec

	/// <summary>
	/// Builds the friend tab list; OnListGenerated runs on completion and re-enables the tab
	/// buttons that TabCheck disabled.
	/// </summary>
	public void  CreateFBFriendList()
	{
        RefreshFriendCountText();

		friend_Obj.SetActive(true);

        //创建好友列表Grid
		ItemsCreater.getInstance().Create<FriendItem, FriendInfo>("friendList",  friendItems, GameManager._Player.GetFriend.FriendList, FriendItemPrefab,
			null, () =>
			{
				OnListGenerated(FRIEND_TAB);
			});
	}
	
    /// <summary>
    /// Prefixes each non-game FB friend's avatarURL with "1|" inside the info object returned by
    /// GetFBFriendsInfo, then copies those entries into a new list for the invite rows.
    /// </summary>
    public void CreateInviteList()
	{
		invite_Obj.SetActive(true);

        //创建好友列表Grid
		List<JalraVio.GalleTec.FBFriends> friendLists = new List<JalraVio.GalleTec.FBFriends>();
		JalraVio.GalleTec.FBFriendsInfo info = JalraVio.GalleTec.GetFBFriendsInfo();
		for(int i = 0; i < info.noGameFriends.Length; i++)
		{
			info.noGameFriends[i].avatarURL = "1" + "|" + info.noGameFriends[i].avatarURL;
		}
		friendLists.AddRange(info.noGameFriends);

		ItemsCreater.getInstance().Create<InviteFBItem, JalraVio.GalleTec.FBFriends>("inviteList",  inviteFBItems, friendLists, inviteFBItemPrefab,
			null, () =>
			{
				OnListGenerated(INVITE_TAB);
            });
	}

	/// <summary>
	/// Uses recall_FriendList as prepared by the RECALL_TAB branch of TabCheck, so it must run
	/// after that branch fills the list.
	/// </summary>
	public void CreateRecallList()
	{
		recall_Obj.SetActive(true);

		ItemsCreater.getInstance().Create<InviteFBItem, JalraVio.GalleTec.FBFriends>("recallList",  recallItems, recall_FriendList, recallItemPrefab,
			null, () =>
			{
				OnListGenerated(RECALL_TAB);
			});
	}
	
	/// <summary>
	/// Completion step for all three lists: re-enables the three tab buttons and closes the loading
	/// module. Recall rows also get this GameObject in go and start fully selected.
	/// </summary>
	void OnListGenerated(string type)
	{
		friendIn_Button.enabled = true;
		inviteIn_Button.enabled = true;
		recallIn_Button.enabled = true;

		GameManager.DynamicWin.CloseLoadingModule();

		switch(type)
		{
		case RECALL_TAB:
			for(int i = 0; i < recallItems.Count; i++)
			{
				recallItems[i].go = this.gameObject;
			}
			RecallSelector(true);
			break;
		}
	}
	
	/// <summary>
	/// Switches tabs by toggling panels, the active and clickable tab graphics, and the rows of the
	/// other lists, then builds the chosen list. Every call refreshes the GalleTec texts and hides
	/// AddBtn and DeleteBtn. On the friend and invite tabs, the tab buttons stay disabled until
	/// OnListGenerated turns them back on.
	/// </summary>
	public void TabCheck(string type, bool isInit = false)
	{
		SetLanguage();

		AddBtn.gameObject.SetActive(false);
        DeleteBtn.gameObject.SetActive(false);

		switch(type)
		{
		case FRIEND_TAB:
            recall_Message.SetActive(false);
			galleTec_Obj.SetActive(true);
			galleTecRecall_Obj.SetActive(false);

			friendAc_Button.SetActive(true);
			friendIn_Button.gameObject.SetActive(false);

			inviteAc_Button.SetActive(false);
			inviteIn_Button.gameObject.SetActive(false);

			recallAc_Button.SetActive(false);
			recallIn_Button.gameObject.SetActive(true);

			foreach (InviteFBItem item in inviteFBItems) 
			{
				ExtensionFunction.Visible(item, false);
			}
			foreach (InviteFBItem item in recallItems) 
			{
				ExtensionFunction.Visible(item, false);
			}

			invite_Obj.SetActive(false);

			// At start the friend list is not built here, so only the panel states change.
			if(!isInit)
			{
				friendIn_Button.enabled = false;
				inviteIn_Button.enabled = false;

				CreateFBFriendList();
			}
			break;
		case INVITE_TAB:
            galleTecRecall_Obj.SetActive(false);

            // Clears the invite toggles of the existing rows before the list is rebuilt.
            FriendSelector(false);

            recall_Message.SetActive(false);

            JalraVio.GalleTec.FBLoginInfo fbInfo = JalraVio.GalleTec.GetFBLoginInfo();

            // The GalleTec panel is shown on the invite tab only when FB is logged in.
            if (fbInfo.isLoggedIn)
            {
                galleTec_Obj.SetActive(true);
            }
            else
            {
                galleTec_Obj.SetActive(false);
            }

			friend_Obj.SetActive(false);

			friendAc_Button.SetActive(false);
			friendIn_Button.gameObject.SetActive(true);

			inviteAc_Button.SetActive(true);
			inviteIn_Button.gameObject.SetActive(false);

			recallAc_Button.SetActive(false);
			recallIn_Button.gameObject.SetActive(true);

			recall_Obj.SetActive(false);

			foreach (FriendItem item in friendItems) {
				ExtensionFunction.Visible(item, false);
			}
			foreach (InviteFBItem item in recallItems) {
                ExtensionFunction.Visible(item, false);
			}

			friendIn_Button.enabled = false;
			inviteIn_Button.enabled = false;
			
			CreateInviteList();
			break;
		case RECALL_TAB:
            galleTec_Obj.SetActive(false);

            FriendSelector(false);
			
			// Recall candidates are rebuilt from scratch on each visit.
			recall_FriendList.Clear();

			recall_Obj.SetActive(false);

            JalraVio.GalleTec.FBFriendsInfo fbInfos = JalraVio.GalleTec.GetFBFriendsInfo();

            for (int i = 0; i < GameManager._Player.GetFriend.FriendList.Count; i++)
			{
				LastLoginState isCanRecall = GameManager._Player.GetFriend.FriendList[i].Loginstate;
				// Only friends whose Loginstate is ThreeDay, FourDay or FiveDay qualify. Their
				// galleTecID becomes uid, and id comes from the gameFriends entry with the same
				// uid; with several matches the last one wins, with none id keeps its default.
				if(isCanRecall == LastLoginState.ThreeDay || isCanRecall == LastLoginState.FourDay || isCanRecall == LastLoginState.FiveDay)
				{
					JalraVio.GalleTec.FBFriends recall = new JalraVio.GalleTec.FBFriends();
					recall.uid = GameManager._Player.GetFriend.FriendList[i].galleTecID;
					for(int j = 0; j < fbInfos.gameFriends.Length; j++)
					{
						if(fbInfos.gameFriends[j].uid == recall.uid)
						{
							recall.id = fbInfos.gameFriends[j].id;
						}
					}
					recall.name = GameManager._Player.GetFriend.FriendList[i].UserName;
					recall.avatarURL = GameManager._Player.GetFriend.FriendList[i].UserIcon;
					recall_FriendList.Add(recall);
				}
			}
			
			foreach (InviteFBItem item in inviteFBItems) {
				ExtensionFunction.Visible(item, false);
			}
			foreach (FriendItem item in friendItems) {
				ExtensionFunction.Visible(item, false);
			}
			
			invite_Obj.SetActive(false);

			friend_Obj.SetActive(false);

			friendAc_Button.SetActive(false);
			friendIn_Button.gameObject.SetActive(true);

			inviteAc_Button.SetActive(false);
			inviteIn_Button.gameObject.SetActive(false);

			recallAc_Button.SetActive(true);
			recallIn_Button.gameObject.SetActive(false);

			// With candidates, the recall panels are shown and the list is built; with none, the
			// hint appears only while the connect button area is hidden.
			if(recall_FriendList.Count > 0)
			{
				galleTecRecall_Obj.SetActive(true);
				recall_Obj.SetActive(true);

				CreateRecallList();
			}
			else
			{
				// 没有符合条件的玩家，显示提示信息。
				if(!NoFriendBtn.transform.parent.gameObject.activeSelf)
				{
					galleTecRecall_Obj.SetActive(false);
					recall_Obj.SetActive(false);

                    recall_Text.text = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("invite_title_16"));
					recall_Message.SetActive(true);
				}
			}
			break;
		}
	}

	/// <summary>
	/// Shows one reward panel and animates the shared slider. The cap falls back to 100 invites or
	/// 50 friends when the server limit is not positive. Example: totalRequest 30 with requestLimit
	/// 0 gives max 100, a slider target of 0.3, a 30/100 counter and only the 20 mark checked.
	/// </summary>
	public void RewardTabCheck(string type)
	{
		JalraVio.GalleTec.InviteRewardInfo reward_info = JalraVio.GalleTec.GetInviteRewardInfo();
		JalraVio.GalleTec.FBFriendsInfo fb_info = JalraVio.GalleTec.GetFBFriendsInfo();

		switch (type)
		{
		case INVITE_TAB:
			friendRewardAc_Obj.SetActive(false);
			friendReward_Button.gameObject.SetActive(true);

			inviteRewardAc_Obj.SetActive(true);
			inviteReward_Button.gameObject.SetActive(false);
			
			inviteReward_Obj.SetActive(true);
			friendReward_Obj.SetActive(false);

			int inviteCurrent = reward_info.totalRequest;
			int inviteMax = reward_info.requestLimit > 0 ? reward_info.requestLimit : 100;
			
			SetSlider(inviteReward_Value, inviteReward_Current, inviteCurrent, inviteMax, reward_info.hasInviteReward, INVITE_TAB);
			
			inviteReward_Check[0].SetActive(inviteCurrent >= 20);
			inviteReward_Check[1].SetActive(inviteCurrent >= 50);
			inviteReward_Check[2].SetActive(inviteCurrent >= 100);

			break;
		case FRIEND_TAB:
			friendRewardAc_Obj.SetActive(true);
			friendReward_Button.gameObject.SetActive(false);

			inviteRewardAc_Obj.SetActive(false);
			inviteReward_Button.gameObject.SetActive(true);
			
			inviteReward_Obj.SetActive(false);
			friendReward_Obj.SetActive(true);

			// Example: totalFriend 35 with friendLimit 0 gives max 50, a slider target of 0.7, and
			// the 10 and 30 marks checked.
			int itemCurrent = reward_info.totalFriend;
			int itemMax = reward_info.friendLimit > 0 ? reward_info.friendLimit : 50;
			
			SetSlider(friendReward_Value, friendReward_Current, itemCurrent, itemMax, reward_info.hasFriendReward, FRIEND_TAB);
			
			friendReward_Check[0].SetActive(itemCurrent >= 10);
			friendReward_Check[1].SetActive(itemCurrent >= 30);
			friendReward_Check[2].SetActive(itemCurrent >= 50);
			
			break;
		}
	}

	/// <summary>
	/// Sets every invite row's toggle to the given value.
	/// </summary>
	private void FriendSelector(bool isAll)
	{
		for(int i = 0; i < inviteFBItems.Count; i++)
		{
			inviteFBItems[i].friend_Toggle.isOn = isAll;
		}
	}

	/// <summary>
	/// Select-all or clear-all for the recall rows; used by the two recall buttons, after list
	/// creation and after a successful recall.
	/// </summary>
	private void RecallSelector(bool isAll)
	{
		for(int i = 0; i < recallItems.Count; i++)
		{
			recallItems[i].friend_Toggle.isOn = isAll;
		}
	}
	
	//FB
	private void InviteFriendFB()
	{
		// Collects the ids of toggled invite rows, leaving to null when none are toggled. Selected
		// ids are saved as JSON under TempExclude_IDs before sending, so OnInviteFriendFB can
		// merge them into Exclude_IDs after success.
		GuideEventSender.SendSpriteCloseEvt();


		JalraVio.GalleTec.FBAppRequestContent request = new JalraVio.GalleTec.FBAppRequestContent();
		JalraVio.GalleTec.UserInfo userInfo = JalraVio.GalleTec.GetUserInfo ();

		List<string> ids = new List<string>();
		
		for(int i = 0; i < inviteFBItems.Count; i++)
		{
			if(inviteFBItems[i].friend_Toggle.isOn)
			{
				ids.Add(inviteFBItems[i].id);
			}
		}
		string[] toIDs = ids.Count > 0 ? ids.ToArray() : null;
		if(toIDs != null && toIDs.Length > 0 )
		{
			string exclude_IDs = MiniJSON.jsonEncode(toIDs);
			PlayerPrefs.SetString("TempExclude_IDs", exclude_IDs);
		}
		request.to = toIDs;
		request.message = ExtensionFunction.GetLanguage("fb_invite_message");
		// Request data joins fields with <sp>: uid, 0, invite and the server number from
		// PlayerPrefs, which is 0 when unset. Example: uid abc on server 3 gives
		// abc<sp>0<sp>invite<sp>3.
		request.data = userInfo.uid + "<sp>0<sp>invite<sp>" + PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_SERVER);

		JalraVio.GalleTec.FBAppRequestDirect(request, OnInviteFriendFB, null);
	}

	/// <summary>
	/// Sends a stamina request to every friend row with a non-empty fbID, without reading toggles;
	/// with no such rows, to is an empty array.
	/// </summary>
	private void AskEnergyAllFB()
	{
		GuideEventSender.SendSpriteCloseEvt();


		JalraVio.GalleTec.FBAppRequestContent request = new JalraVio.GalleTec.FBAppRequestContent();
		JalraVio.GalleTec.UserInfo userInfo = JalraVio.GalleTec.GetUserInfo ();

		List<string> ids = new List<string>();

		for(int i = 0; i < friendItems.Count; i++)
		{
			if(!String.IsNullOrEmpty(friendItems[i].fbID))
			{
				ids.Add(friendItems[i].fbID);
			}
		}
		request.to = ids.ToArray();
		request.message = ExtensionFunction.GetLanguage("fb_ask_energy_message");
		request.data = userInfo.uid + "<sp>1<sp>stamina<sp>" + PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_SERVER);

		JalraVio.GalleTec.FBAppRequestDirect(request, OnFBAskEnergy, null);
	}

	/// <summary>
	/// Success shows the success message and reports the daily stamina-ask quest; failure shows the
	/// failed message.
	/// </summary>
	private void OnFBAskEnergy(bool isSuccess, object userData)
	{
		MessageServerError srvErrArg = null;
		if(isSuccess == true)
		{
			srvErrArg = MessageArgsFactory.CreateSrvErrorArg("fb_ask_energy_success");
			GalleTecPush.DoDailyQuestReward("Job.Daily.Friend.Stamina", true);
		}
		else
		{
			srvErrArg = MessageArgsFactory.CreateSrvErrorArg("fb_ask_energy_failed");
		}
		GameManager.DynamicWin.ShowServerModule(srvErrArg);
	}

	/// <summary>
	/// Sends only when at least one recall row is toggled; otherwise the invite_title_33 message
	/// appears and no request is made. Data uses the same &lt;sp&gt; layout as invites, with recall
	/// as the third field.
	/// </summary>
	private void RecallFriendFB()
	{
		JalraVio.GalleTec.FBAppRequestContent request = new JalraVio.GalleTec.FBAppRequestContent();
		JalraVio.GalleTec.UserInfo userInfo = JalraVio.GalleTec.GetUserInfo ();

		List<string> ids = new List<string>();

		for(int i = 0; i < recallItems.Count; i++)
		{
			if(recallItems[i].friend_Toggle.isOn)
			{
				ids.Add(recallItems[i].id);
			}
		}
		request.to = ids.ToArray();
		request.message = ExtensionFunction.GetLanguage("fb_invite_message");
		request.data = userInfo.uid + "<sp>0<sp>recall<sp>" + PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_SERVER);
	
		if(ids.Count > 0)
		{
			JalraVio.GalleTec.FBAppRequestDirect(request, OnRecallFriendFB, null);
		}
		else
		{
			MessageServerError srvErrArg = MessageArgsFactory.CreateSrvErrorArg("invite_title_33");
			GameManager.DynamicWin.ShowServerModule(srvErrArg);
		}
	}

	/// <summary>
	/// On success, the toggles are cleared and the success dialog gets RecallReward as its
	/// callback, so the reward is claimed from that dialog; the daily recall quest is reported too.
	/// </summary>
	private void OnRecallFriendFB(bool isSuccess, object userData)
	{
		MessageServerError srvErrArg = null;
		if (isSuccess == true)
		{
			RecallSelector(false);
			srvErrArg = MessageArgsFactory.CreateSrvErrorArg("fb_invite_success", RecallReward);
			GalleTecPush.DoDailyQuestReward("Job.Daily.Friend.Recall", true);
		}
		else
		{
			srvErrArg = MessageArgsFactory.CreateSrvErrorArg("fb_invite_failed");
		}
		GameManager.DynamicWin.ShowServerModule(srvErrArg);
	}

	/// <summary>
	/// Claims the recall reward for the toIDs of the last app request, passing the server number as
	/// text; the second layer stays shown until OnRecallReward closes it.
	/// </summary>
	private void RecallReward()
	{
        JalraVio.GalleTec.FBAppRequestInfo info = JalraVio.GalleTec.GetFBAppRequestInfo();
		string server = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_SERVER).ToString();

		GameManager.DynamicWin.DisplaySecondLayer();

		JalraVio.GalleTec.RecallReward(info.toIDs, server, OnRecallReward, null);
	}

	/// <summary>
	/// On success, shows a stamina reward confirmation with the returned count and refreshes player
	/// assets; on failure, only the loading module is closed.
	/// </summary>
	private void OnRecallReward(bool isSuccess, object userData)
	{
		GameManager.DynamicWin.CloseLoadingModule();

		if(isSuccess == true)
		{
			JalraVio.GalleTec.RecallRewardInfo info = JalraVio.GalleTec.GetRecallRewardInfo ();

            MessageRewardConfirm arg = MessageArgsFactory.CreateRewardConfirmArg(ExtensionFunction.GetLanguage("msg_share_reward"), ResType.Stamina, info.reward_Count);
			LuaCavManager.PushCavNode(UIRootType.TipMessage, arg);

			Message_Login.PlayerAssetRefresh (null);
		}
	}
	
	/// <summary>
	/// Claims the invite reward for the given ids with 0 and the server number, passing "Invite" as
	/// user data.
	/// </summary>
	private void InviteReward(string[] args)
	{
		string server = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_SERVER).ToString();
		
		JalraVio.GalleTec.InviteReward(args, 0, server, OnInviteReward, "Invite");
	}
	
	/// <summary>
	/// Reached from the invite success dialog: shows the second layer, hides the invite rows and
	/// refreshes the FB friends before the reward call.
	/// </summary>
	private void FBGetFriends()
	{
		GameManager.DynamicWin.DisplaySecondLayer();
		foreach (InviteFBItem item in inviteFBItems) {
			ExtensionFunction.Visible(item, false);
		}
		JalraVio.GalleTec.FBGetFriends(OnFBGetFriends, null);
	}
	
	/// <summary>
	/// On success, claims the invite reward for the toIDs of the last app request; on failure,
	/// closes loading and shows a busy message.
	/// </summary>
	private void OnFBGetFriends(bool isSuccess, object userData)
	{
		if(isSuccess)
		{
			JalraVio.GalleTec.FBAppRequestInfo request = JalraVio.GalleTec.GetFBAppRequestInfo();
			InviteReward(request.toIDs);
		}
		else
		{
			GameManager.DynamicWin.CloseLoadingModule();
			MessageServerError srvErrArg = MessageArgsFactory.CreateSrvErrorArg("system_busy_tip");
			GameManager.DynamicWin.ShowServerModule(srvErrArg);
		}
	}

	/// <summary>
	/// After a successful request with recipients, the saved TempExclude_IDs are appended to
	/// Exclude_IDs, or replace it when it is empty or unreadable, and the success dialog chains
	/// into FBGetFriends. A success with no recipients shows the plain success dialog.
	/// </summary>
	private void OnInviteFriendFB(bool isSuccess, object userData)
	{
		MessageServerError srvErrArg = null;
		if(isSuccess == true)
		{
			JalraVio.GalleTec.FBAppRequestInfo request = JalraVio.GalleTec.GetFBAppRequestInfo();
			if(request.toIDs.Length > 0)
			{
                ArrayList excludeList = MiniJSON.jsonDecode(PlayerPrefs.GetString("Exclude_IDs", string.Empty)) as ArrayList;
				
                ArrayList oldList = MiniJSON.jsonDecode(PlayerPrefs.GetString("TempExclude_IDs", string.Empty)) as ArrayList;
				if(excludeList != null && excludeList.Count > 0)
				{
					excludeList.AddRange(oldList);
				}
				else
				{
					excludeList = oldList;	
				}
				string exclude_IDs = MiniJSON.jsonEncode(excludeList);
				PlayerPrefs.SetString("Exclude_IDs", exclude_IDs);
				
				srvErrArg = MessageArgsFactory.CreateSrvErrorArg("fb_invite_success", FBGetFriends);
			}
			else
			{
				srvErrArg = MessageArgsFactory.CreateSrvErrorArg("fb_invite_success");
			}
		}
		else
		{
			srvErrArg = MessageArgsFactory.CreateSrvErrorArg("fb_invite_failed");
		}
		GameManager.DynamicWin.ShowServerModule(srvErrArg);
	}

	/// <summary>
	/// Reward granted: if reward_Transform has scale 0, the panel first pops open through
	/// OpenReward, whose end calls RewardTabCheck; otherwise the tab is refreshed directly.
	/// </summary>
	private void OnInviteReward(bool isSuccess, object userData)
	{
		GameManager.DynamicWin.CloseLoadingModule();
		
		if(isSuccess == true)
		{
			JalraVio.GalleTec.InviteRewardInfo info = JalraVio.GalleTec.GetInviteRewardInfo();
			if(info.hasInviteReward)
			{
				if (reward_Transform.localScale.x == 0)
				{
					OpenReward(INVITE_TAB);
				}
				else
				{
					RewardTabCheck(INVITE_TAB);
				}
			}
			else
			{
				RewardTabCheck(INVITE_TAB);
			}
		}
	}

	/// <summary>
	/// Each text's GameObject name is its language key; the Recall_Invite text gets " Get"
	/// appended.
	/// </summary>
	private void SetLanguage()
	{
		for(int i = 0; i < galleTec_Texts.Length; i++)
		{
			string name = galleTec_Texts[i].transform.name;
			galleTec_Texts[i].text = ExtensionFunction.GetLanguage(name);

			if(name == "Recall_Invite")
			{
				galleTec_Texts[i].text = galleTec_Texts[i].text + " Get";
			}
		}
	}

	/// <summary>
	/// Tweens the slider from original to current/max with an ease-back over 0.5 s while the
	/// counter counts from originalText to current, then calls OnSliderAnimationComplete with
	/// hasReward and type joined by &lt;sp&gt;. Handlers are looked up by string name, so renaming
	/// them breaks the animation. RewardTabCheck's fallbacks keep max positive.
	/// </summary>
	private void SetSlider(float original, float originalText, float current, float max, bool hasReward, string type)
	{
		CocosAction.RunAction(this.gameObject,
		CCSequence.Create(new CCFiniteTimeAction[] {
			CCSpawn.Create(new CCFiniteTimeAction[] {
				CCEaseBackOut.Create(
					CCActionTween.Create(0.5f, this.gameObject, "OnSliderAnimation", reward_Slider, original, current / max)),
				CCActionTween.Create(0.5f, this.gameObject, "OnTextAnimation", new object[] { reward_Text, max }, originalText, (int)current) }),
			CCCallFunc.Create(this.gameObject, "OnSliderAnimationComplete", hasReward + "<sp>" + type) }));
	}

	/// <summary>
	/// Scales reward_Transform from 0 to 1 over 0.25 s with an ease-back, then calls OnOpenReward
	/// with the tab type.
	/// </summary>
	public void OpenReward(string type)
	{
		CocosAction.RunAction(this.gameObject,
		CCSequence.Create(new CCFiniteTimeAction[] {
			CCEaseBackOut.Create(
				CCActionTween.Create(0.25f, this.gameObject, "OnRewardAnimation", reward_Transform, 0 ,1)),CCCallFunc.Create(this.gameObject, "OnOpenReward", type) }));
	}

	/// <summary>
	/// Tween handler: the first element is the interpolated value and the second is the payload
	/// passed to CCActionTween.Create, here the slider.
	/// </summary>
	private void OnSliderAnimation(object[] paras)
	{  
		float curve = JalraVio.Utilities.LoadFloat(paras[0], 0f);
		var dispAry = (Slider)paras[1];
		dispAry.value = curve;
	}

	/// <summary>
	/// Applies the tweened value to all three scale axes, so x stays 0 until the open animation
	/// runs.
	/// </summary>
	private void OnRewardAnimation(object[] paras)
	{
		float curve = JalraVio.Utilities.LoadFloat(paras[0], 0f);
		Transform dispAry2 = (Transform)paras[1];
		dispAry2.localScale = new Vector3(curve,curve,curve);
	}

	private void OnOpenReward(string type)
	{
		RewardTabCheck(type);
	}

	/// <summary>
	/// The payload is {text, max}; max is read as an int, and both the payload text and reward_Text
	/// show count/max, such as 30/100.
	/// </summary>
	private void OnTextAnimation(object[] paras)
	{
		int curve = JalraVio.Utilities.LoadInt(paras[0], 0);
		object[] texts = (object[])paras[1];
		Text dispAry = (Text)texts[0];
		int small = JalraVio.Utilities.LoadInt(texts[1], 0);
		dispAry.text = reward_Text.text = string.Format("{0}/{1}", curve, small);
	}

	/// <summary>
	/// Splits arguments such as "True&lt;sp&gt;Invite_Tab" into a flag and a tab name. When a
	/// reward was pending, the matching flag on the returned info is cleared and a message shown.
	/// In both cases the slider value and total are stored as the start of that tab's next
	/// animation.
	/// </summary>
	private void OnSliderAnimationComplete(string arg)
	{
		string[] reward_type = arg.Split(new string[] { "<sp>" }, StringSplitOptions.RemoveEmptyEntries);
		object tempobj = reward_type[0];

		bool hasReward = JalraVio.Utilities.LoadBool(tempobj, false);

		MessageServerError srvErrArg = null;

		JalraVio.GalleTec.InviteRewardInfo info = JalraVio.GalleTec.GetInviteRewardInfo();

		if (hasReward)
		{

			switch (reward_type[1])
			{
			case INVITE_TAB:
				info.hasInviteReward = false;
				inviteReward_Value = reward_Slider.value;
				inviteReward_Current = info.totalRequest;

				srvErrArg = MessageArgsFactory.CreateSrvErrorArg("invite_title_10");
				break;
			case FRIEND_TAB:
				info.hasFriendReward = false;
				friendReward_Value = reward_Slider.value;
				friendReward_Current = info.totalFriend;

				srvErrArg = MessageArgsFactory.CreateSrvErrorArg("invite_title_11");
				break;
			}
			GameManager.DynamicWin.ShowServerModule(srvErrArg);
		}
		else
		{
			switch (reward_type[1])
			{
			case INVITE_TAB:
				inviteReward_Value = reward_Slider.value;
				inviteReward_Current = info.totalRequest;
				break;
			case FRIEND_TAB:
				friendReward_Value = reward_Slider.value;
				friendReward_Current = info.totalFriend;
				break;
			}
		}
	}

	/// <summary>
	/// Moves the invite button to x 152 when the ask-all button is active and to 240 otherwise,
	/// both at y -60, so it must run after askEnergyAll_Button's state is set.
	/// </summary>
	private void SetGalleTecButton()
	{
		RectTransform rect = invite_Button.transform as RectTransform;
		if(askEnergyAll_Button.gameObject.activeSelf)
		{
			rect.anchoredPosition = new Vector2(152.0f, -60.0f);
		}
		else
		{
			rect.anchoredPosition = new Vector2(240.0f, -60.0f);
		}
	}
	#endregion
}
