/*
 * Bridges the game to the GalleTec SDK from a single persistent Unity component: it schedules
 * local push notifications, fetches CPM reward offers and shows them through the Lua UI, plays
 * reward video ads, and reads and claims daily quests. Static entry points, many called from Lua,
 * all go through getInstance. Asynchronous SDK calls return to instance callbacks, and a Hashtable
 * passed as userData carries the Lua callback and the ids between the two. The instance holds
 * three pieces of shared state: CpmGiftInfo, which caches the current CPM offer, QuestSetInfo, a
 * local table of quest display and reward data filled at creation, and a read-once Facebook
 * sign-in flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LuaInterface;
using JalraVio;

/// <summary>
/// Push notification.
/// 1. local
/// 2. cpm
/// </summary>
public class GalleTecPush : MonoBehaviour
{
	/// <summary>
	/// QueryCPM casts a member to int and uses it as an index into CpmRewardId, so the order of
	/// members decides which reward id is looked up. A member with no matching string would throw
	/// IndexOutOfRangeException.
	/// </summary>
	public enum CpmActType
	{
		ShopCoin,
		NormalCoin,
		ShopDiamond,
		Gift,
		GiftFree,
		GiftEndless,
	}

	// NOTE: must corresponding to CpmActType
	public static string[] CpmRewardId = {
		"reward.lt.coin",
		"reward.lt.coin2",
		"reward.lt.diamond",
		"reward.lt.gift",
		"reward.lt.giftfree",
		"reward.lt.item",
	};

	public static bool isAtMainShip = false;

	private static GalleTecPush _instance = null;
	private static GameObject bridgeGameObject = null;
	/// <summary>
	/// Non-null only while OnAskCPM has found an active, unexpired offer. While it is null,
	/// SetCPMGiftBtn asks the SDK again and ShowCPMGiftAdLua does nothing.
	/// </summary>
	private GalleTec.CPMInfo CpmGiftInfo = null;

	// questId, {description, icon, itemId, itemNum, btnEvent}
	private Hashtable QuestSetInfo = null;


	/// <summary>
	/// Read-once: the getter returns the stored value and clears it, so a second read returns false
	/// until SetFirstFacebookSignInRewardFlag sets it again.
	/// </summary>
	public bool IsHasRewardWhenFacebookSignIn
	{
		get
		{
			bool ret = isHasRewardWhenFacebookSignIn;
			isHasRewardWhenFacebookSignIn = false;
			return ret;
		}
	}

	private bool isHasRewardWhenFacebookSignIn = false;

	public static GalleTecPush getInstance ()
	{
		if (_instance == null)
		{
			if (bridgeGameObject == null)
			{
				bridgeGameObject = new GameObject ();
				bridgeGameObject.name = "GalleTecPush";
				DontDestroyOnLoad (bridgeGameObject);
			}

			// InitDailyQuestSet must run here because QueryDailyQuestLua and OnDoQuestReward index
			// QuestSetInfo without a null check.
			_instance = bridgeGameObject.AddComponent (typeof(GalleTecPush)) as GalleTecPush;
			_instance.InitDailyQuestSet ();
		}

		return _instance;
	}

	/// <summary>
	/// Destroys the whole bridge object. Unity's overloaded equality then reports both statics as
	/// null, so the next getInstance builds a fresh object, losing the cached CPM offer and the
	/// Facebook flag.
	/// </summary>
	public static void Clean ()
	{
		if (_instance != null)
		{
			Destroy (_instance.gameObject);
		}
	}

	/// <summary>
	/// Registers ten notifications in all. The first loop sets days 1, 2, 3, 5 and 8 at noon, and
	/// the second sets days 9, 10, 11 and 13, reusing texts 1 to 4. A last one fires at the next
	/// 21:00.
	/// </summary>
	public void Init ()
	{
		string strTitle = ConfigDataModel.getInstance ().GetBpWordById ("tip_push_title");
		int delayDay;
		string strContent;
		int seconds;

		// 1~5 day timer notification
		for (int i = 1; i <= 5; i++)
		{
			strContent = ConfigDataModel.getInstance ().GetBpWordById ("tip_push_" + i);
			delayDay = i;
			// Remaps the fourth and fifth texts to days 5 and 8, so the series is 1, 2, 3, 5, 8
			// rather than 1 to 5.
			if (i == 4)
			{
				delayDay = 5;
			}
			else if (i == 5)
			{
				delayDay = 8;
			}
			seconds = GalleTecConversion (delayDay);
			GalleTec.RegisterLocalNotification (strTitle, strContent, seconds);
		}

		// fixed notification
		for (int i = 1; i <= 4; i++)
		{
			strContent = ConfigDataModel.getInstance ().GetBpWordById ("tip_push_" + i);
			// Gives days 9, 10 and 11, then for i = 4 the increment turns 12 into 13.
			delayDay = 8 + i;
			if (i == 4)
			{
				delayDay++;
			}
			seconds = GalleTecConversion (delayDay);
			GalleTec.RegisterLocalNotification (strTitle, strContent, seconds);
		}

		System.DateTime checkDate;
		// At or after 21:00 the target is 21:00 tomorrow, so the delay is never negative. For
		// example, at 21:30 the delay is 23.5 hours, and at 20:59 it is about 60 seconds.
		if (System.DateTime.Now.Hour >= 21)
		{
			checkDate = System.DateTime.Now.AddDays (1);
			checkDate = new System.DateTime (checkDate.Year, checkDate.Month, checkDate.Day, 21, 0, 0);
		}
		else
		{
			checkDate = System.DateTime.Now;
			checkDate = new System.DateTime (checkDate.Year, checkDate.Month, checkDate.Day, 21, 0, 0);
		}

		System.TimeSpan diff = checkDate.Subtract (System.DateTime.Now);

		GalleTec.RegisterLocalNotification (ExtensionFunction.GetLanguage ("btn_event"), 
			ExtensionFunction.GetLanguage ("invite_title_12"), (int)diff.TotalSeconds);
	}

	/// <summary>
	/// Returns the seconds from now until local noon delayDay days after today. For example, at
	/// 18:00 with delayDay 1 the target is tomorrow at 12:00, which gives 64800.
	/// </summary>
	int GalleTecConversion (int delayDay)
	{
		int theYear = System.DateTime.Now.Year;
		int theMonth = System.DateTime.Now.Month;
		int theDay = System.DateTime.Now.Day;
		System.DateTime checkDate = new System.DateTime (theYear, theMonth, theDay, 12, 0, 0);
		checkDate = checkDate.AddDays (delayDay);

		System.TimeSpan diff = checkDate.Subtract (System.DateTime.Now);

		return (int)diff.TotalSeconds;
	}

	public void CleanNotification ()
	{
		GalleTec.ClearLocalNotification ();
	}

	/// <summary>
	/// Asynchronous; the result arrives in OnAskCPM.
	/// </summary>
	private void randomCPMGift ()
	{
		GalleTec.AskCPMRewardInfo (OnAskCPM);
	}

	private void OnAskCPM (bool isSuccess, object userData)
	{
		GalleTec.DebugLog ("GalleTecPush.OnAskCPM, isSuccess=" + isSuccess);
		if (isSuccess)
		{
			bool isFree;
			GalleTec.CPMInfo info;

			// Random.Range with int bounds excludes the upper bound, so it yields 1 to 100. Values
			// 1 to 70 pick the paid Gift (70%), and 71 to 100 pick GiftFree (30%).
			if (Random.Range (1, 100 + 1) < 71)
			{
				info = QueryCPM (CpmActType.Gift);
				isFree = false;
			}
			else
			{
				info = QueryCPM (CpmActType.GiftFree);
				isFree = true;
			}

			GalleTec.DebugLog ("SetCPMGiftBtn, rewardId=" + info.rewardId);

			// Current Unix time in seconds, the unit info.expired is compared in here and in
			// SetCPMGiftBtn.
			int now_time = (int)(System.DateTime.UtcNow.Subtract (new System.DateTime (1970, 1, 1))).TotalSeconds;

			// Seconds left on the offer. For example, expired = 1000 and now = 940 give 60.
			int durationSec = (info.expired - now_time);
			bool hasCPM = (info.isActive && (durationSec > 0));

			GalleTec.DebugLog ("SetCPMGiftBtn, hasCPM=" + hasCPM);
			GalleTec.DebugLog ("SetCPMGiftBtn, durationSec=" + durationSec);
			GalleTec.DebugLog ("SetCPMGiftBtn, isFree=" + isFree);

			// The offer is cached only when it is usable. Otherwise the cache is cleared, so the
			// next SetCPMGiftBtn asks the SDK again.
			if (hasCPM)
			{
				GalleTecPush.getInstance ().CpmGiftInfo = info;
			}
			else
			{
				GalleTecPush.getInstance ().CpmGiftInfo = null;
			}

			// Without the Lua UI the offer is still cached but no button is updated.
			if (LuaCavManager.BG)
			{
				LuaCavManager.BG.func ("SetCPMBtn", hasCPM, durationSec, isFree, info.rewardId);
			}
		}
	}

	/// <summary>
	/// With an offer cached, it asks again only when expired is positive and already reached: it
	/// hides the button first, then asks. An unexpired cached offer leaves the button as it is.
	/// With nothing cached, it always asks.
	/// </summary>
	public static void SetCPMGiftBtn ()
	{
		GalleTec.CPMInfo info = GalleTecPush.getInstance ().CpmGiftInfo;
		if (info != null)
		{
			bool reSet = false;
			if (info.expired > 0)
			{
				// 確定本地 CPM 以過時
				int now_time = (int)(System.DateTime.UtcNow.Subtract (new System.DateTime (1970, 1, 1))).TotalSeconds;
				if (now_time >= info.expired)
				{
					reSet = true;
				}
			}

			if (reSet)
			{
				LuaCavManager.BG.func ("SetCPMBtn", false, 0, true, string.Empty);
				GalleTecPush.getInstance ().randomCPMGift ();
			}
		}
		else
		{
			GalleTecPush.getInstance ().randomCPMGift ();
		}
	}

	/// <summary>
	/// Forces the next SetCPMGiftBtn to query the SDK.
	/// </summary>
	public static void ReSetCpmGiftInfo ()
	{
		GalleTecPush.getInstance ().CpmGiftInfo = null;
	}

	/// <summary>
	/// Calls the Lua function once after time seconds. The coroutine runs on this component, so
	/// destroying it through Clean cancels pending calls.
	/// </summary>
	public void regTickLua (
		float time,
		object fnLua
	)
	{
		StartCoroutine (fnTick (
			time,
			fnLua
		));
	}

	private static IEnumerator fnTick (float waitTime, object fnLua)
	{
		yield return new WaitForSeconds (waitTime);
		// fnLua must be a LuaFunction, or this cast throws.
		LuaFunction func = (LuaFunction)fnLua;
		func.Call ();
	}

	/// <summary>
	/// Shows a confirm dialog with the cached reward item and count. Confirming closes the dialog
	/// and plays a Gift video ad, and OnShowVideoAdLua then claims the rewardId packed in tempData.
	/// With nothing cached, the Lua callback is never called.
	/// </summary>
	public static void ShowCPMGiftAdLua (object luaCallback)
	{
		if (GalleTecPush.getInstance ().CpmGiftInfo != null)
		{
			Hashtable tempData = new Hashtable ();
			tempData.Add ("luaCallback", luaCallback);
			tempData.Add ("rewardId", GalleTecPush.getInstance ().CpmGiftInfo.rewardId);

			string strDes = ExtensionFunction.GetLanguage ("tw_2");

			MessageExRewardConfirm confirmInfo = MessageArgsFactory.CreateExRewardConfirmArg (
				                                     strDes, GalleTecPush.getInstance ().CpmGiftInfo.rewardItemId, GalleTecPush.getInstance ().CpmGiftInfo.rewardNum,
				                                     () => {
					LuaCavManager.PopCavNode ((int)UIRootType.TipMessage);

					GalleTec.ShowVideoAd (
						AdType.Gift,
						GalleTecPush.getInstance ().OnShowVideoAdLua,
						tempData
					);
				}
			                                 );
			LuaCavManager.PushCavNode (UIRootType.TipMessage, confirmInfo);
		}
	}

	/// <summary>
	/// Never returns null: a missing SDK info, an empty table or an absent key all give a new
	/// default CPMInfo, so callers read its fields without checks.
	/// </summary>
	public static GalleTec.CPMInfo QueryCPM (CpmActType actType)
	{
		GalleTec.CPMRewardInfo info = GalleTec.GetCPMRewardInfo ();
		if (info != null && info.cpmInfos.Count > 0)
		{
			string key = CpmRewardId [(int)actType];
			if (info.cpmInfos.ContainsKey (key))
			{
				return (GalleTec.CPMInfo)info.cpmInfos [key];
			}
		}

		return new GalleTec.CPMInfo ();
	}

	/// <summary>
	/// Claims a CPM reward on the server. The loading layer opened here is closed in the SDK
	/// callback whether or not the claim succeeded, and the Lua callback, if any, gets the success
	/// flag.
	/// </summary>
	public static void CPMRewardLua (string rewardId, object luaCallback = null)
	{
		GalleTec.DebugLog ("Go to ask CPM reward API");

		// PlayerPrefs.GetInt returns 0 for a missing key, so the server id then becomes "0".
		string server = PlayerPrefs.GetInt (GlobalConstant.PLAY_PREF_SERVER).ToString ();
		GameManager.DynamicWin.DisplaySecondLayer (true);

		GalleTec.DebugLog ("rewardId=" + rewardId);
		GalleTec.DoCPMReward (
            (isSucc, rewardUserData) => {
                if (isSucc)
                {
                    Hashtable hashtableData = (Hashtable)rewardUserData;
                    string itemId = JalraVio.Utilities.LoadString(hashtableData["itemId"], string.Empty);
                    string itemNum = JalraVio.Utilities.LoadString(hashtableData["itemNum"], string.Empty);

                    GalleTec.DebugLog("reward itemId=" + itemId);
                    GalleTec.DebugLog("reward itemNum=" + itemNum);

                    // 獎勵domo
                    GalleTecPush.getInstance().CPMRewardEffect(itemId, itemNum);
                }

                GameManager.DynamicWin.CloseLoadingModule();

                if (luaCallback != null)
                {
                    LuaFunction func = (LuaFunction)luaCallback;
                    func.Call(isSucc);
                }
            },
            rewardId,
            server,
            null
        );
	}

	public void CPMRewardEffect (
		string itemId,
		string itemNum
	)
	{
		StartCoroutine (doCPMRewardEffect (
			itemId,
			itemNum
		));
	}

	private IEnumerator doCPMRewardEffect (
		string itemId,
		string itemNum
	)
	{
		// The half-second wait defers the reward display and the asset refresh.
		yield return new WaitForSeconds (0.5f);

		// Joins id and count with an underscore. For example, "2_1002" and "5" give "2_1002_5".
		RewardLocalCollection collection = new RewardLocalCollection (itemId + "_" + itemNum);
		DalsarexEventController.AddRewardInfoToPlan (collection, LanguageConstantType.tw_51);

		Message_Login.PlayerAssetRefresh ();
	}

	/// <summary>
	/// Plays a video ad of any type. The rewardId and Lua callback travel in tempData to
	/// OnShowVideoAdLua, which closes the loading layer opened here.
	/// </summary>
	public static void ShowVideoAdLua (AdType adType, string rewardId, object luaCallback)
	{
		Hashtable tempData = new Hashtable ();
		tempData.Add ("luaCallback", luaCallback);
		tempData.Add ("rewardId", rewardId);

		GameManager.DynamicWin.DisplaySecondLayer (true);

		GalleTec.ShowVideoAd (
			adType,
			getInstance ().OnShowVideoAdLua,
			tempData
		);
	}

	/// <summary>
	/// On a rewarded view it claims through CPMRewardLua, which opens its own loading layer, and
	/// also reports the daily ad quest. Both failure paths only show an error tip; the Lua callback
	/// is not called.
	/// </summary>
	private void OnShowVideoAdLua (bool isSuccess, object userData)
	{
		MessageServerError errorInfo = null;
		GameManager.DynamicWin.CloseLoadingModule ();

		Hashtable hashtableData = (Hashtable)userData;

		if (isSuccess)
		{
			JalraVio.GalleTec.VideoAdRewardInfo info = GalleTec.GetVideoAdRewardInfo ();

			if (info.hasReward)
			{
				string rewardId = JalraVio.Utilities.LoadString(hashtableData["rewardId"], string.Empty);

				GalleTecPush.CPMRewardLua (
					rewardId,
					hashtableData ["luaCallback"]
				);

				// check daily quest
				GalleTecPush.DoDailyQuestReward ("Job.Daily.Advertisement.Movie");
			}
			else
			{
				// 播放廣告成功但是還是沒有 reward
				GalleTec.DebugLog ("hasReward=false!");
				errorInfo = MessageArgsFactory.CreateSrvErrorArg ("system_busy_tip");
				GameManager.DynamicWin.ShowServerModule (errorInfo);
			}
		}
		else
		{
			GalleTec.DebugLog ("No Ad!");
			errorInfo = MessageArgsFactory.CreateSrvErrorArg ("system_busy_tip");
			GameManager.DynamicWin.ShowServerModule (errorInfo);
		}
	}

	/// <summary>
	/// Do initialization, invoke at first
	/// </summary>
	private void InitDailyQuestSet ()
	{
		// Each entry holds five strings in a fixed order: description key, icon path, item id,
		// item count and button event key. The order must match, because QueryDailyQuestLua and
		// OnDoQuestReward read them by index 0 to 4. Every entry here grants the same item and
		// count.
		QuestSetInfo = new Hashtable ();
		QuestSetInfo ["Job.Daily.Friend.Stamina"] = new string[] { "tw_34", "Icon/Task/icon_task_31", "2_1002", "5", "name_task_14" };
		QuestSetInfo ["Job.Daily.Friend.Recall"] = new string[] { "tw_35", "Icon/Task/icon_task_31", "2_1002", "5", "name_task_14" };
		QuestSetInfo ["Job.Daily.Advertisement.Movie"] = new string[] { "tw_36", "Icon/Task/icon_task_14", "2_1002", "5", "name_task_7" };
		QuestSetInfo ["Job.Daily.Facebook.Wall"] = new string[] { "tw_37", "Icon/Task/icon_task_31", "2_1002", "5", "name_task_14" };
		QuestSetInfo ["Job.Daily.Game.Sweep"] = new string[] { "tw_38", "Icon/Task/icon_task_2", "2_1002", "5", "name_task_1" };
		QuestSetInfo ["Job.Daily.Game.Treasure"] = new string[] { "tw_39", "Icon/Task/icon_task_2", "2_1002", "5", "name_task_1" };
		QuestSetInfo ["Job.Daily.Game.Endless"] = new string[] { "tw_40", "Icon/Task/icon_task_2", "2_1002", "5", "name_task_1" };
		QuestSetInfo ["Job.Daily.Rabbit.Level"] = new string[] { "tw_41", "Icon/Task/icon_task_23", "2_1002", "5", "name_task_11" };
		QuestSetInfo ["Job.Daily.Core.Level"] = new string[] { "tw_42", "Icon/Task/icon_task_35", "2_1002", "5", "name_task_15" };
		QuestSetInfo ["Job.Daily.Friend.Like"] = new string[] { "tw_57", "Icon/Task/icon_task_30", "2_1002", "5", "name_task_13" };
	}

	/// <summary>
	/// Closes the quest UI, then opens the matching screen from the close callback. Three quests
	/// navigate only when their system is open, and unknown ids do nothing.
	/// </summary>
	public static void GoToDailyQuest (string questId)
	{
		switch (questId)
		{
			case "Job.Daily.Friend.Stamina":
				LuaCavManager.PopCavNode (UIRootType.Quest, () => {
					GameHomeland.Ghl.OnFriendEnter (0);
				});
				break;

			case "Job.Daily.Friend.Recall":
				LuaCavManager.PopCavNode (UIRootType.Quest, () => {
					GameHomeland.Ghl.OnFriendEnter(0);
				});
				break;

			case "Job.Daily.Advertisement.Movie":
				LuaCavManager.PopCavNode (UIRootType.Quest, () => {
					GameHomeland.Ghl.OnStoreEnter (1);
				});
				break;

			case "Job.Daily.Facebook.Wall":
				LuaCavManager.PopCavNode (UIRootType.Quest, () => {
					GameHomeland.Ghl.OnLevelEnter1(false);
				});
				break;
				
			case "Job.Daily.Game.Sweep":
				LuaCavManager.PopCavNode (UIRootType.Quest, () => {
					GameHomeland.Ghl.OnLevelEnter1(false);
				});
				break;

			case "Job.Daily.Game.Treasure":
				LuaCavManager.PopCavNode (UIRootType.Quest, () => {
					GameHomeland.Ghl.OnTreasureMainEnter(false);
				});
				break;

			case "Job.Daily.Game.Endless":
				LuaCavManager.PopCavNode (UIRootType.Quest, () => {
					if (SystemInfoManager.Instance.IsSystemOpenStatus ((int)MenuEvent.SYS_3_CAKE))
					{
						GameHomeland.Ghl.OnCakeEnter ();
					}
				});
				break;

			case "Job.Daily.Rabbit.Level":
				LuaCavManager.PopCavNode (UIRootType.Quest, () => {
					if (SystemInfoManager.Instance.IsSystemOpenStatus ((int)MenuEvent.SYS_1_RABBIT))
					{
						GameHomeland.Ghl.OnRabbitEnter ();
					}
				});
				break;

			case "Job.Daily.Core.Level":
				LuaCavManager.PopCavNode (UIRootType.Quest, () => {
					if (SystemInfoManager.Instance.IsSystemOpenStatus ((int)MenuEvent.SYS_8_CORE))
					{
						GameHomeland.Ghl.OnCoreEnter (0);
					}
				});
				break;
				
			case "Job.Daily.Friend.Like":
				LuaCavManager.PopCavNode (UIRootType.Quest, () => {
					GameHomeland.Ghl.OnFriendEnter (0);
				});
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// hasReward depends only on whether the SDK's quest table has the id. A quest known to the
	/// server but absent from QuestSetInfo still reports true, with empty display strings. When
	/// hasReward is false, the Lua callback gets a default QuestInfo.
	/// </summary>
	public static void QueryDailyQuestLua (string questId, object luaCallback)
	{
		bool hasReward = false;
		string[] extraInfo = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
		GalleTec.QuestInfo info = new GalleTec.QuestInfo ();
		GalleTec.QuestRewardInfo questInfo = GalleTec.GetQuestRewardInfo ();

		if (questInfo != null && questInfo.questInfos.Count > 0 && questInfo.questInfos.ContainsKey (questId))
		{
			info = (GalleTec.QuestInfo)questInfo.questInfos [questId];
			if (GalleTecPush.getInstance ().QuestSetInfo.ContainsKey (questId))
			{
				extraInfo = (string[])GalleTecPush.getInstance ().QuestSetInfo [questId];
			}
			hasReward = true;
		}

		// return lua result
		if (luaCallback != null)
		{
			// Turns both the full-width and the ASCII {0} placeholder into %s, so the text can be
			// formatted on the Lua side.
			string strDes = extraInfo [0] != string.Empty ? ExtensionFunction.GetLanguage (extraInfo [0]).Replace ("｛0｝", "%s").Replace ("{0}", "%s") : string.Empty;
			string strIco = extraInfo [1];
			string itemId = extraInfo [2];
			string itemNum = extraInfo [3];
			string btnEvent = extraInfo [4];
			LuaFunction func = (LuaFunction)luaCallback;
			func.Call (hasReward, info.questId, info.targetTimes, info.doneTimes, strDes, strIco, itemId, itemNum, btnEvent);
		}
	}

	/// <summary>
	/// The loading layer opened here is closed in OnGetDailyQuestListLua.
	/// </summary>
	public static void GetDailyQuestListLua (object luaCallback)
	{
		Hashtable hashtableData = new Hashtable ();
		hashtableData.Add ("luaCallback", luaCallback);

		GameManager.DynamicWin.DisplaySecondLayer (true);

		string server = PlayerPrefs.GetInt (GlobalConstant.PLAY_PREF_SERVER).ToString ();
		GalleTec.AskQuestRewardInfo (getInstance ().OnGetDailyQuestListLua, server, hashtableData);
	}

	/// <summary>
	/// On success it collects every quest id from the SDK table, in Hashtable order, which is
	/// unspecified. On failure it shows an error tip and passes an empty list. In both cases the
	/// Lua callback, if set, is called.
	/// </summary>
	private void OnGetDailyQuestListLua (bool isSuccess, object userData)
	{
		MessageServerError errorInfo = null;
		GameManager.DynamicWin.CloseLoadingModule ();

		ArrayList questIdList = new ArrayList ();
		GalleTec.QuestRewardInfo info = null;
		if (isSuccess)
		{
			info = GalleTec.GetQuestRewardInfo ();

			foreach (DictionaryEntry entry in info.questInfos)
			{
				questIdList.Add (entry.Key);
				GalleTec.DebugLog (string.Format ("Key = {0}", entry.Key));
			}
		}
		else
		{
			errorInfo = MessageArgsFactory.CreateSrvErrorArg ("system_busy_tip");
			GameManager.DynamicWin.ShowServerModule (errorInfo);
		}

		Hashtable hashtableData = (Hashtable)userData;
		if (hashtableData ["luaCallback"] != null)
		{
			LuaFunction func = (LuaFunction)hashtableData ["luaCallback"];
			func.Call (isSuccess, questIdList);
		}
	}

	/// <summary>
	/// @Do daily quest reward
	/// </summary>
	/// <param name="questID">Quest I.</param>
	/// <param name="isShowRewardEffect">If set to <c>true</c> is show reward effect.</param>
	public static void DoDailyQuestReward (
		string questID,
		bool isShowRewardEffect = true
	)
	{
		// Packs the id and the effect flag as userData so that OnDoQuestReward can read them back.
		Hashtable hashtableData = new Hashtable ();
		hashtableData.Add ("questID", questID);
		hashtableData.Add ("isShowRewardEffect", isShowRewardEffect);

		string server = PlayerPrefs.GetInt (GlobalConstant.PLAY_PREF_SERVER).ToString ();
		GalleTec.DoQuestReward (
			getInstance ().OnDoQuestReward,
			server, questID,
			hashtableData
		);

		GalleTec.DebugLog ("!!!DoDailyQuestReward questID=" + questID);
	}

	/// <summary>
	/// Rewards locally only when the server reports a reward and the id is in QuestSetInfo. The
	/// item shown comes from that local table, not from the server. Without the effect, only the
	/// player's assets are refreshed.
	/// </summary>
	private void OnDoQuestReward (bool isSuccess, object userData)
	{
		Hashtable hashtableData = (Hashtable)userData;
		string questID = (string)hashtableData ["questID"];
		bool isShowRewardEffect = (bool)hashtableData ["isShowRewardEffect"];

		GalleTec.DebugLog ("OnDoQuestReward=" + isSuccess + ", id=" + questID + ", isShowRewardEffect=" + isShowRewardEffect);
		GalleTec.QuestRewardInfo info = new GalleTec.QuestRewardInfo ();
		if (isSuccess)
		{
			info = GalleTec.GetQuestRewardInfo ();
			if (info.hasReward && GalleTecPush.getInstance ().QuestSetInfo.ContainsKey (questID))
			{
				if (isShowRewardEffect)
				{
					string[] extraInfo = (string[])GalleTecPush.getInstance ().QuestSetInfo [questID];
					string itemId = extraInfo [2];
					string itemNum = extraInfo [3];

					GalleTec.DebugLog ("reward itemId=" + itemId);
					GalleTec.DebugLog ("reward itemNum=" + itemNum);

					// 獎勵domo
					CPMRewardEffect (itemId, itemNum);
				}
				else
				{
					Message_Login.PlayerAssetRefresh ();
				}
			}
		}
	}

	/// <summary>
	/// Sets the flag on the singleton, creating it if needed; IsHasRewardWhenFacebookSignIn reads
	/// it once.
	/// </summary>
	public static void SetFirstFacebookSignInRewardFlag (bool flag)
	{
		getInstance ().isHasRewardWhenFacebookSignIn = flag;
	}
}
