/*
 * Puts a native Android layer, the Facebook Unity SDK, Google Mobile Ads rewarded video and a set
 * of HTTP form endpoints behind one static facade, hosted on a lazily created MonoBehaviour that
 * survives scene loads. Most public static calls first register a ListenPack keyed by their
 * CallbackType. They then call a Java method on the current activity (passing this object's name
 * and a handler name), call the FB SDK, or, off mobile, post a form through PostAPI. Replies come
 * back as JSON strings or FBResult to the private On* handlers, which parse them into the cached
 * m*Info objects and then fire and remove the matching pack. Callers read the parsed data through
 * the Get*Info accessors once their callback fires. Facebook actions that need a login park their
 * arguments in a tagged Hashtable so OnFBUserInfo can replay them after the login finishes.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;

namespace JalraVio{
	public class GalleTec : MonoBehaviour {
		
		/// <summary>
		/// Signature handed back to callers: isSuccess is the outcome and userData is whatever
		/// state the handler chose, usually the pack's stored userData, so the actual results must
		/// be read from the Get*Info accessors.
		/// </summary>
		public delegate void OnCallback(bool isSuccess, object userData);
		/// <summary>
		/// Handlers take one JSON string so that PostAPI replies on desktop and Java replies on
		/// Android reach the same On* method with the same {code, info} shape.
		/// </summary>
		private delegate void OnApiCallback(string userData);
		/// <summary>
		/// Name of the hidden host GameObject; it is passed to Java together with a handler name so
		/// the native reply can be routed back to that method on this object, and Instance() must
		/// create the object under exactly this name.
		/// </summary>
		private const string GAME_OBJECT_NAME = "_GalleTecRuntime";
		// PlayerPrefs key: 1 once the player has been asked to rate the game (GameManager.ChangeSceneToLevel).
		public const string PREF_LIKE = "PREF_LIKE";
		
		/// <summary>
		/// Gates every DebugLog call; Init overwrites it with its argument.
		/// </summary>
		public static bool IsDebug = true;
		
		/// <summary>
		/// Profile of the signed-in player: OnGalletecAuth sets uid, name and avatar, OnFBUserInfo
		/// later overwrites name, gender and avatar, and uid is sent as sender, account or receiver
		/// in most desktop requests.
		/// </summary>
		public class UserInfo
		{
			public string uid;
			public string name;
			public int gender;
			public string avatarURL;
			public string country;
			public string error;
			public object userData;

			public UserInfo()
			{
				uid = string.Empty;
				name = string.Empty;
				gender = 1; //0=female,1=male
				avatarURL = string.Empty;
				country = string.Empty;
				error = string.Empty;
			}
		}
		
		/// <summary>
		/// Replaced wholesale by OnFBLogin on every login result; isLoggedIn gates the Facebook
		/// request helpers, and OnFBTokenCheck can also set it to true from a saved token without a
		/// new login.
		/// </summary>
		public class FBLoginInfo
		{
			public bool isLoggedIn;
			public string userID;
			public string accessToken;
			/// <summary>
			/// Produced by Utilities.GetTimestamp from the access_token_expires_at text in the
			/// login result.
			/// </summary>
			public long tokenExpiration;
			public string error;
			
			public FBLoginInfo()
			{
				isLoggedIn = false;
				userID = string.Empty;
				accessToken = string.Empty;
				tokenExpiration = 0;
				error = string.Empty;
			}
		}
		
		/// <summary>
		/// Rebuilt by OnFBFeed on every share result; postID and isCancelled come from the id and
		/// cancelled fields.
		/// </summary>
		public class FBFeedInfo
		{
			public string postID;
			public bool isCancelled;
			/// <summary>
			/// Stays true unless the share was replayed by OnFBUserInfo after a login, which passes
			/// wasLoggedIn false inside a wrapper table that OnFBFeed unwraps.
			/// </summary>
			public bool wasLoggedIn;
			public string error;
			
			public FBFeedInfo()
			{
				postID = string.Empty;
				isCancelled = false;
				wasLoggedIn = true;
				error = string.Empty;
			}
		}
		
		/// <summary>
		/// Rebuilt by OnFBAppRequest on each dialog result; requestID comes from the request field
		/// and toIDs from Utilities.ToStringArray of the to field.
		/// </summary>
		public class FBAppRequestInfo
		{
			public string requestID;
			public string[] toIDs;
			public bool isCancelled;
			public bool wasLoggedIn;
			public string error;
			
			public FBAppRequestInfo()
			{
				requestID = string.Empty;
				toIDs = null;
				isCancelled = false;
				wasLoggedIn = false;
				error = string.Empty;
			}
		}
		
		/// <summary>
		/// One incoming request stored by OnFBAppRequestsQuery; type holds the whole raw data
		/// string of the request, separators included, not only the gift type.
		/// </summary>
		public class FBAppRequests
		{
			public string requestID;
			public string fromID;
			public string fromName;
			public string type;
			
			public FBAppRequests()
			{
				requestID = string.Empty;
				fromID = string.Empty;
				fromName = string.Empty;
				type = string.Empty;
			}
		}
		
		/// <summary>
		/// Result of querying incoming requests: fbAppRequests is sized to every returned request
		/// but only stamina gifts from the configured app get an element, the rest stay null;
		/// giftTable holds the de-duplicated gift list with the player's own uid and name, and
		/// giftJson is its JSON text sent on Android.
		/// </summary>
		public class FBAppRequestQueryInfo
		{
			public Hashtable giftTable;
			public string giftJson;
			public FBAppRequests[] fbAppRequests;
			public string error;
			
			public FBAppRequestQueryInfo()
			{
				giftTable = new Hashtable();
				giftJson = string.Empty;
				fbAppRequests = new FBAppRequests[0];
				error = string.Empty;
			}
		}
		
		/// <summary>
		/// Result of OnFBGetFriends; gameFriends is filled from the friends batch and completed
		/// with uids by OnFBGetFriendsUID.
		/// </summary>
		public class FBFriendsInfo
		{
			public FBFriends[] gameFriends;
			public FBFriends[] noGameFriends;
			public string error;
			
			public FBFriendsInfo()
			{
				gameFriends = new FBFriends[0];
				noGameFriends = new FBFriends[0];
				error = string.Empty;
			}
		}
		
		/// <summary>
		/// id is the Facebook id from the friends batch; uid stays empty until OnFBGetFriendsUID
		/// finds a matching fbid in the conversion reply.
		/// </summary>
		public class FBFriends
		{
			public string uid;
			public string id;
			public string name;
			public string avatarURL;
			
			public FBFriends()
			{
				uid = string.Empty;
				id = string.Empty;
				name = string.Empty;
				avatarURL = string.Empty;
			}
		}
		
		/// <summary>
		/// FBFeed passes these fields positionally to FB.Feed; empty strings are sent as they are.
		/// </summary>
		public class FBFeedContent
		{
			public string link;
			public string linkName;
			public string linkCaption;
			public string linkDescription;
			public string picture;
			public string mediaSource;
			
			public FBFeedContent()
			{
				link = string.Empty;
				linkName = string.Empty;
				linkCaption = string.Empty;
				linkDescription = string.Empty;
				picture = string.Empty;
				mediaSource = string.Empty;
			}
		}
		
		/// <summary>
		/// FBAppRequestDirect forwards message, to, filters, maxRecipients, data and title to
		/// FB.AppRequest, while the friend-selector path uses only message.
		/// </summary>
		public class FBAppRequestContent
		{
			public string message;
			public string[] to;
			public List<object> filters;
			public string[] excludeIDs;
			public int? maxRecipients;
			public string data;
			public string title = string.Empty;
			
			public FBAppRequestContent()
			{
				message = string.Empty;
				to = null;
				filters = null;
				excludeIDs = null;
				maxRecipients = null;
				data = string.Empty;
				title = string.Empty;
			}
		}
		
		/// <summary>
		/// Rebuilt by OnGalleTecPurchase; on success diamond is int.Parse of info, which throws
		/// when info is not an integer string, and on failure the info text becomes error.
		/// </summary>
		public class PurchaseInfo
		{
			public int diamond;
			public string orderID;
			public string price;
			public string error;
			
			public PurchaseInfo()
			{
				diamond = 0;
				orderID = string.Empty;
				price = string.Empty;
				error = string.Empty;
			}
		}

		/// <summary>
		/// Filled by OnGalleTecInviteReward from the Progress and Maximum tables; only one of
		/// hasInviteReward and hasFriendReward is set per call, chosen by the string userData given
		/// to InviteReward.
		/// </summary>
		public class InviteRewardInfo
		{
			public int totalRequest;
			public int totalFriend;
			public int requestLimit;
			public int friendLimit;
			public bool hasInviteReward;
			public bool hasFriendReward;
			public string error;
			
			public InviteRewardInfo()
			{
				totalRequest = 0;
				totalFriend = 0;
				requestLimit = 0;
				hasInviteReward = false;
				hasFriendReward = false;
				error = string.Empty;
			}
		}
		
		/// <summary>
		/// count sizes the array up front so OnRefreshNotification can fill it by index; the
		/// default 0 gives an empty list.
		/// </summary>
		public class NotificationInfo
		{
			public Notification[] notifications;
			public string error;
			
			public NotificationInfo(int count = 0)
			{
				notifications = new Notification[count];
				error = string.Empty;
			}
		}
		
		/// <summary>
		/// id is the server Reference that DeleteNotification sends and OnDeleteNotification
		/// matches; type is parsed as an int from Content, and content comes from Text.
		/// </summary>
		public class Notification
		{
			public string id;
			public string uid;
			public string name;
			public string avatarURL;
			public int type;
			public string content;
			
			public Notification()
			{
				id = string.Empty;
				uid = string.Empty;
				name = string.Empty;
				avatarURL = string.Empty;
				type = 0;
				content = string.Empty;
			}
		}
		
		/// <summary>
		/// Shared by three handlers: OnSignIn fills current, slot and total status plus times,
		/// OnQueryDailySignInReward fills dailySignInRewards and OnQueryTotalSignInReward fills
		/// totalSignInRewards, so each call leaves the others' fields as they were.
		/// </summary>
		public class DailySignInInfo
		{
			public SignInInfo currentSignInInfo;
			public SignInInfo[] signInInfos;
			public TotalSignInInfo totalSignInInfo;

			/// <summary>
			/// Jagged array: one row per entry of the reward list, each row holding exactly three
			/// rewards that share that entry's signdate.
			/// </summary>
			public DailySignInReward[][] dailySignInRewards;
			public TotalSignInReward[] totalSignInRewards;
			
			public bool canSign;
			public string nextTime;
			public string[] allTimes;
			public string error;

			public DailySignInInfo()
			{
				currentSignInInfo = new SignInInfo();
				signInInfos = new SignInInfo[0];
				totalSignInInfo = new TotalSignInInfo();

				dailySignInRewards = new DailySignInReward[0][];
				totalSignInRewards = new TotalSignInReward[0];

				canSign = false;
				nextTime = string.Empty;
				allTimes = new string[0];
				error = string.Empty;
			}
		}
		
		/// <summary>
		/// For currentSignInInfo, status is true only when the server named a sign-in item; for the
		/// three slots it comes from the sign{n}_ok fields.
		/// </summary>
		public class SignInInfo
		{
			public string id;
			public int reward_Count;
			public bool status;
			
			public SignInInfo()
			{
				id = string.Empty;
				reward_Count = 0;
				status = false;
			}
		}
		
		/// <summary>
		/// current_Count comes from sign_count and target_Count from long_sum; id and reward_Count
		/// from long_id and long_num.
		/// </summary>
		public class TotalSignInInfo
		{
			public string id;
			public int reward_Count;
			public int current_Count;
			public int target_Count;
			
			public TotalSignInInfo()
			{
				id = string.Empty;
				reward_Count = 0;
				current_Count = 0;
				target_Count = 0;
			}
		}

		/// <summary>
		/// One of the three daily rewards of a list entry; id from dayitem{n}, reward_Count from
		/// giftnum{n}, date shared by the row.
		/// </summary>
		public class DailySignInReward
		{
			public string id;
			public int reward_Count;
			public string date;
			
			public DailySignInReward()
			{
				id = string.Empty;
				reward_Count = 0;
				date = string.Empty;
			}
		}
		
		/// <summary>
		/// A cumulative reward from the long list: id from itemid, reward_Count from itemnum,
		/// target_Count from daysum.
		/// </summary>
		public class TotalSignInReward
		{
			public string id;
			public int reward_Count;
			public int target_Count;
			
			public TotalSignInReward()
			{
				id = string.Empty;
				reward_Count = 0;
				target_Count = 0;
			}
		}
		
		/// <summary>
		/// Rebuilt by OnRecallReward on success with reward_Count from the Reward field; on failure
		/// only error is written.
		/// </summary>
		public class RecallRewardInfo
		{
			public int reward_Count;
			public string error;
			
			public RecallRewardInfo()
			{
				reward_Count = 0;
				error = string.Empty;
			}
		}
		
		/// <summary>
		/// Rebuilt on each ad event: a load failure or the first preload sets error to No Ad with
		/// hasReward false, a reward sets type and count from the Google Mobile Ads Reward.
		/// </summary>
		public class VideoAdRewardInfo
		{
			public bool hasReward;
			public string type;
			public double count;
			public string error;
			
			public VideoAdRewardInfo()
			{
				hasReward = false;
				type = string.Empty;
				count = 0;
				error = string.Empty;
			}
		}

		/// <summary>
		/// cpmInfos maps rewardId to CPMInfo and is rebuilt on each successful CPM reply;
		/// DoCPMReward reads it, so an Ask call must have succeeded first.
		/// </summary>
		public class CPMRewardInfo
		{
			public Hashtable cpmInfos;
			public string error;

			public CPMRewardInfo()
			{
				cpmInfos = new Hashtable();
				error = string.Empty;
			}
		}

		/// <summary>
		/// One entry of the Rewards list: isActive is true only when status equals 1, gotNum and
		/// maxNum come from usedcount and allcount, and adid is what DoCPMReward sends to claim it.
		/// </summary>
		public class CPMInfo
		{
			public string rewardId;
			public string rewardItemId;
			public int rewardNum;
			public int gotNum;
			public int maxNum;
			public int expired;
			public bool isActive;
			public string adid;

			public CPMInfo()
			{
				rewardId = string.Empty;
				rewardItemId = string.Empty;
				rewardNum = 0;
				gotNum = 0;
				maxNum = 0;
				expired = 0;
				isActive = false;
				adid = string.Empty;
			}
		}

		/// <summary>
		/// questInfos maps questId to QuestInfo; hasReward is refreshed by both quest handlers,
		/// questInfos only by OnQuestRewardInfo.
		/// </summary>
		public class QuestRewardInfo
		{
			public Hashtable questInfos;
			public string error;
			public bool hasReward;

			public QuestRewardInfo()
			{
				questInfos = new Hashtable();
				hasReward = false;
				error = string.Empty;
			}
		}

		/// <summary>
		/// targetTimes comes from Qualification and doneTimes from Progress; questId comes from
		/// Event and is the key in questInfos.
		/// </summary>
		public class QuestInfo
		{
			public string questId;
			public int targetTimes;
			public int doneTimes;

			public QuestInfo()
			{
				questId = string.Empty;
				targetTimes = 0;
				doneTimes = 0;
			}
		}

		/// <summary>
		/// Every log line in this class goes through here, so Init(false) silences them all.
		/// </summary>
		public static void DebugLog(object log)
		{
			if(IsDebug == true)
			{
				Debug.Log(log);
			}
		}
		
		/// <summary>
		/// Pending-callback record: packID is the CallbackType cast to int and doubles as its key
		/// in listenPackPool, so at most one request of each type can be waiting at a time.
		/// </summary>
		private class ListenPack
		{
			public int packID;
			public OnCallback callback;
			public object userData;
			
			public ListenPack()
			{
				
			}

			/// <summary>
			/// Removes the pack before invoking the callback, so a callback that starts another
			/// request of the same type can register a fresh pack instead of hitting the duplicate
			/// check.
			/// </summary>
			public void callAction(bool isSuccess, object userData)
			{
				if( GalleTec.Instance().listenPackPool != null )
				{
					GalleTec.Instance().listenPackPool.Remove(packID);
				}

				if(callback != null)
				{
					callback(isSuccess,userData);
				}
			}

			/// <summary>
			/// Unregisters without invoking; handlers use it when they pass the flow on to a login,
			/// token check or replay, or answer the stored callback themselves.
			/// </summary>
			public void callNoAction()
			{
				if( GalleTec.Instance().listenPackPool != null )
				{
					GalleTec.Instance().listenPackPool.Remove(packID);
				}
			}
		}
		
		/// <summary>
		/// The single live component; Instance() creates it on first use and Init assigns it again.
		/// </summary>
		public static GalleTec _instance;

		private int listenPackIDCount;
		
		/// <summary>
		/// Maps packID to ListenPack; created lazily by createListenPack, which is why
		/// GetListenPack treats a null pool as empty.
		/// </summary>
		private Hashtable listenPackPool;

		private ArrayList fbInvitedIDs = new ArrayList();

		/// <summary>
		/// Set once RegisterAdEvent has subscribed the ad events, so repeated Init calls neither
		/// preload again nor add the handlers twice.
		/// </summary>
		public static bool IsAdInitialized = false;
		/// <summary>
		/// Set only by OniOSIAPInit when the reply code is 1.
		/// </summary>
		public static bool IsIAPInitialized = false;
		/// <summary>
		/// The rewarded video object from Google Mobile Ads, shared by the preload in
		/// RegisterAdEvent and every ShowVideoAd call.
		/// </summary>
		private static RewardBasedVideoAd rewardVideoAd = RewardBasedVideoAd.Instance;
		/// <summary>
		/// True until the first OnAdLoaded event; that first load is the preload from
		/// RegisterAdEvent, which is reported as No Ad instead of shown.
		/// </summary>
		private bool isFirstAd = true;

		/// <summary>
		/// Cached results returned by the Get*Info accessors; handlers replace or mutate them
		/// before firing a callback, so a callback sees the new data through the accessor.
		/// </summary>
		private UserInfo mUserInfo = new UserInfo();
		private FBLoginInfo mFBLoginInfo = new FBLoginInfo();
		private FBFeedInfo mFBFeedInfo = new FBFeedInfo();
		private FBAppRequestInfo mFBAppRequestInfo = new FBAppRequestInfo();
		private FBAppRequestQueryInfo mFBAppRequestQueryInfo = new FBAppRequestQueryInfo();
		private FBFriendsInfo mFBFriendsInfo = new FBFriendsInfo();
		private PurchaseInfo mPurchaseInfo = new PurchaseInfo();
		private InviteRewardInfo mInviteRewardInfo = new InviteRewardInfo();
		private NotificationInfo mNotificationInfo = new NotificationInfo();
		private DailySignInInfo mDailySignInInfo = new DailySignInInfo();
		private RecallRewardInfo mRecallRewardInfo = new RecallRewardInfo();
		private VideoAdRewardInfo mVideoAdRewardInfo = new VideoAdRewardInfo();
		private CPMRewardInfo mCPMRewardInfo = new CPMRewardInfo();
		private QuestRewardInfo mQuestRewardInfo = new QuestRewardInfo();
		
		/// <summary>
		/// Creates a GameObject named GAME_OBJECT_NAME holding this component and marks it
		/// DontDestroyOnLoad, so the same object outlives scene loads and native replies addressed
		/// by that name keep reaching it.
		/// </summary>
		public static GalleTec Instance ()
		{
			if(_instance == null)
			{
				GameObject container = new GameObject(GAME_OBJECT_NAME);
				_instance = container.AddComponent<GalleTec>();
				DontDestroyOnLoad(container);
				DebugLog("GalleTec Initialized");
			}
			return _instance;
		}

		/// <summary>
		/// Call at startup before other calls: FBInit and RegisterAdEvent run on the instance, and
		/// RegisterAdEvent starts the first ad load. A second Init re-runs FB.Init but the ad setup
		/// is skipped by IsAdInitialized.
		/// </summary>
		public static void Init(bool isDebug)
		{
			IsDebug = isDebug;
			_instance = Instance();
			Instance().FBInit();
			Instance().RegisterAdEvent();
		}


		/// <summary>
		/// The pack's userData is a table tagged type GalletecAuth holding the caller's callback,
		/// so if auth continues into an FB token check or login, OnFBLogin and OnFBUserInfo can
		/// find that callback in the table and answer it after the FB step.
		/// </summary>
		public static void GalletecAuth(OnCallback callBack, object userData = null)
		{
			Hashtable hashTable = new Hashtable ();
			hashTable.Add ("callBack", callBack);
			hashTable.Add ("type", "GalletecAuth");
			hashTable.Add ("userData", userData);
			Instance().createListenPack(callBack, CallbackType.GalletecAuth, hashTable );
			// Auth answers at once with failure off Android and iPhone; on Android the Java reply
			// arrives in OnGalletecAuth.
			Instance().Auth();
		}
		
		/// <summary>
		/// Registers under FBAuth and OnFBLogin reads the result. Internal callers pass a null
		/// callback and a tagged table as userData, which lets OnFBLogin and OnFBUserInfo resume
		/// the parked action after the login.
		/// </summary>
		public static void FBLogin(OnCallback callBack, object userData = null)
		{
			Instance().createListenPack(callBack, CallbackType.FBAuth, userData );
			FB.Login("public_profile,user_friends,user_likes", Instance().OnFBLogin);
		}

		/// <summary>
		/// Tags the pack with type Feed plus the content and callback, so a not-logged-in error in
		/// OnFBFeed can log in and OnFBUserInfo can replay the same share afterwards.
		/// </summary>
		public static void FBFeed(FBFeedContent content, OnCallback callBack, object userData = null)
		{
			Hashtable hashTable = new Hashtable ();
			hashTable.Add ("content", content);
			hashTable.Add ("callBack", callBack);
			hashTable.Add ("type", "Feed");
			hashTable.Add ("userData", userData);

			Instance().createListenPack(callBack, CallbackType.Share, hashTable );
			
			// Only the link fields of content are used; the other positional parameters are empty
			// strings or null.
			FB.Feed(string.Empty, content.link, content.linkName,
			        content.linkCaption, content.linkDescription, content.picture,
			        content.mediaSource, string.Empty, string.Empty, string.Empty,
			        null, Instance().OnFBFeed);
		}
		
		/// <summary>
		/// With FB logged in it opens the request dialog using only the message; otherwise it logs
		/// in with the tagged table as userData, and OnFBUserInfo calls this method again with the
		/// same content and callback once user info is loaded.
		/// </summary>
		public static void FBAppRequestFriendSelector(FBAppRequestContent content, OnCallback callBack, object userData = null)
		{
			Hashtable hashTable = new Hashtable ();
			hashTable.Add ("content", content);
			hashTable.Add ("callBack", callBack);
			hashTable.Add ("type", "FriendSelector");
			hashTable.Add ("userData", userData);

			if(Instance().mFBLoginInfo.isLoggedIn == true)
			{
				Instance().createListenPack(callBack, CallbackType.AppRequest, hashTable );
				FB.AppRequest(content.message, null, null, null,
				              null, "Applink", string.Empty, Instance().OnFBAppRequest);
			}
			else
			{
				DebugLog("FB is not logged in");
				DebugLog("Attempting to Login");
				FBLogin(null, hashTable );
			}
		}
		
		/// <summary>
		/// Same login-then-replay pattern as the friend selector, but the dialog gets the
		/// recipients, filters, limit, data and title from content; OnFBUserInfo replays it under
		/// the Direct tag.
		/// </summary>
		public static void FBAppRequestDirect(FBAppRequestContent content, OnCallback callBack, object userData = null)
		{
			Hashtable hashTable = new Hashtable ();
			hashTable.Add ("content", content);
			hashTable.Add ("callBack", callBack);
			hashTable.Add ("type", "Direct");
			hashTable.Add ("userData", userData);

			if(Instance().mFBLoginInfo.isLoggedIn == true)
			{
				Instance().createListenPack(callBack, CallbackType.AppRequest, hashTable );
				FB.AppRequest(content.message, content.to, content.filters,
				              null, content.maxRecipients, content.data, content.title,
				              Instance().OnFBAppRequest);
			}
			else
			{
				DebugLog("FB is not logged in");
				DebugLog("Attempting to Login");
				FBLogin(null, hashTable );
			}
		}
		
		/// <summary>
		/// While a query is already pending the call is dropped silently and callBack is never
		/// invoked for it. OnFBUserInfo also calls this after every successful user info load, and
		/// OnFBAppRequestsQuery forwards found gifts to the server.
		/// </summary>
		public static void FBAppRequesetsQuery(OnCallback callBack, object userData = null)
		{
			if(Instance().mFBLoginInfo.isLoggedIn == true)
			{
				DebugLog("Get FB AppRequests");
				ListenPack pack = Instance().GetListenPack((int) CallbackType.QueryAppRequests);
				if(pack == null)
				{
					Instance().createListenPack(callBack, CallbackType.QueryAppRequests, userData );
					FB.API("/me/apprequests", Facebook.HttpMethod.GET, Instance().OnFBAppRequestsQuery, (Dictionary<string, string>) null);
				}
			}
			else
			{
				DebugLog("FB is not logged in");
			}
		}
		
		/// <summary>
		/// requestID is used as the Graph path of the DELETE; no pack is registered and
		/// OnFBAppRequestsDelete only logs, so callBack and userData have no effect on the result.
		/// </summary>
		public static void FBAppRequesetsDelete(string requestID, OnCallback callBack, object userData = null)
		{
			if(Instance().mFBLoginInfo.isLoggedIn == true)
			{
				DebugLog("Delete FB AppRequests");
				var dict = new Dictionary<string, string>();
				dict.Add("access_token", Instance().mFBLoginInfo.accessToken );
				FB.API(requestID, Facebook.HttpMethod.DELETE, Instance().OnFBAppRequestsDelete, dict);
			}
			else
			{
				DebugLog("FB is not logged in");
			}
		}

		/// <summary>
		/// Sends a one-entry Graph batch asking for up to 40 friends with 100x100 pictures.
		/// OnFBGetFriends fills gameFriends, then FBGetFriendsUID resolves their uids, and the
		/// Friends pack is answered only after that second step.
		/// </summary>
		public static void FBGetFriends(OnCallback callBack, object userData = null)
		{
			if(Instance().mFBLoginInfo.isLoggedIn == true)
			{
				Instance().createListenPack(callBack, CallbackType.Friends, userData );
				string batchParam = "[{\"method\":\"GET\", \"relative_url\":\"me/friends?fields=id,name,picture.height(100).width(100)&limit=40\"}]";
				WWWForm wwwf = new WWWForm();
				wwwf.AddField("accessToken", Instance().mFBLoginInfo.accessToken);
				wwwf.AddField("batch", batchParam);
				FB.API(string.Empty, Facebook.HttpMethod.POST, Instance().OnFBGetFriends, wwwf);
			}
			else
			{
				DebugLog("FB is not logged in");
			}
		}
		
		/// <summary>
		/// Returns the native app link on Android; every other platform gets an empty string.
		/// </summary>
		public static string GetAppLink()
		{
			string appData = string.Empty;
			switch(Application.platform)
			{
			case RuntimePlatform.Android:
				AndroidJavaObject obj;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					obj = jc.GetStatic<AndroidJavaObject>("currentActivity");
				}
				appData = obj.Call<string>("nsNewClient_GetAppLink");
				break;
			}
			return appData;
		}
		
		public static void iOSIAPInit(string[] productIDs, OnCallback callBack, object userData = null)
		{
			switch(Application.platform)
			{
			case RuntimePlatform.IPhonePlayer:
				break;
			default:
				DebugLog("Not on iOS");
				break;
			}
		}
		
		/// <summary>
		/// On Android OnGalleTecPurchase fills PurchaseInfo; on a platform other than Android or
		/// iPhone GalleTecPurchase fails the pack immediately.
		/// </summary>
		public static void Purchase(string productID, string orderInfo, string serverID, string playerID, OnCallback callBack, object userData = null)
		{
			Instance().createListenPack(callBack, CallbackType.Purchase, userData );
			Instance().GalleTecPurchase(productID, orderInfo, serverID, playerID);
		}
		
		/// <summary>
		/// Only the level type is mapped: AchievementUnlock("level", "5") sends
		/// achievements_level_5, so args[0] must exist for that type. Any other type returns early,
		/// and platforms other than Android do nothing.
		/// </summary>
		public static void AchievementUnlock(string achievementType, params string[] args)
		{
			string type = string.Empty;
			
			switch(achievementType)
			{
			case "level":
				type = string.Format("achievements_level_{0}", args[0]);
				break;
			default:
				break;
			}
			
			if(type == string.Empty)
				return;
			
			switch(Application.platform)
			{
			case RuntimePlatform.Android:
				AndroidJavaObject obj;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					obj = jc.GetStatic<AndroidJavaObject>("currentActivity");
				}
				obj.Call("nsNewClient_AchievementUnlock", type);
				break;
			default:
				break;
			}
		}
		
		public static void EventLog(string eventType, params string[] args)
		{
			// The Java method always gets an array, so missing or empty args become a single empty
			// string.
			if (args == null || args.Length == 0) {
				args = new string[]{string.Empty};
			}

			switch(Application.platform)
			{
			case RuntimePlatform.Android:
				AndroidJavaObject obj;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					obj = jc.GetStatic<AndroidJavaObject>("currentActivity");
				}
					obj.Call("nsNewClient_GalleTecEventLog", eventType, args);
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Opens the native support screen with the server and player ids; off Android nothing
		/// happens.
		/// </summary>
		public static void GalleTecSupport(string serverID, string playerID)
		{
			switch(Application.platform)
			{
			case RuntimePlatform.Android:
				AndroidJavaObject obj;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					obj = jc.GetStatic<AndroidJavaObject>("currentActivity");
				}
					obj.Call("nsNewClient_StartSupportCenter", serverID, playerID);
					DebugLog("Support Opened");
				break;
			default:
				break;
			}
		}
		
		/// <summary>
		/// delaySecond is passed unchanged to the Java side; off Android nothing is scheduled.
		/// </summary>
		public static void RegisterLocalNotification(string title, string message, int delaySecond)
		{
			switch(Application.platform)
			{
			case RuntimePlatform.Android:
				AndroidJavaObject obj;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					obj = jc.GetStatic<AndroidJavaObject>("currentActivity");
				}
				obj.Call("nsNewClient_AddLocalNotification", title, message, delaySecond);
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Clears notifications through the Java side; off Android it does nothing.
		/// </summary>
		public static void ClearLocalNotification()
		{
			switch(Application.platform)
			{
			case RuntimePlatform.Android:
				AndroidJavaObject obj;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					obj = jc.GetStatic<AndroidJavaObject>("currentActivity");
				}
				obj.Call("nsNewClient_ClearNotificationInfo");
				DebugLog("Notification Cleared");
				break;
			default:
				break;
			}
		}
		
		/// <summary>
		/// Opens the store page only on Android; other platforms do nothing.
		/// </summary>
		public static void OpenStore()
		{
			switch(Application.platform)
			{
			case RuntimePlatform.Android:
				Application.OpenURL("market://details?id=com.galletec.lt.android");
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// userData should be the string Request or Invite, because OnGalleTecInviteReward uses it
		/// to choose which HasReward flag to set. A negative count leaves the Valid field out of
		/// the desktop form.
		/// </summary>
		public static void InviteReward(string[] args, int count, string serverID, OnCallback callBack, object userData = null)
		{
			Instance().createListenPack(callBack, CallbackType.InviteReward, userData );
			Instance().GalleTecInviteReward(args, count, serverID);
		}
		
		/// <summary>
		/// The reply goes to OnGalleTecLoginReward, which checks only the result code.
		/// </summary>
		public static void LoginReward(OnCallback callBack, object userData = null)
		{
			Instance().createListenPack(callBack, CallbackType.LoginReward, userData );
			Instance().GalleTecLoginReward();
		}
		
		/// <summary>
		/// The five values travel to Java as one array in the order name, url, toUID, type, args;
		/// the desktop path maps them to named fields and adds the current uid as sender.
		/// </summary>
		public static void SendNotification(string name, string url, string toUID, string type, string args, OnCallback callBack, object userData = null)
		{
			DebugLog("!!!SendNotification");
			DebugLog("name=" + name);
			DebugLog("url=" + url);
			DebugLog("toUID=" + toUID);
			DebugLog("type=" + type);
			DebugLog("args=" + args);

			Instance().createListenPack(callBack, CallbackType.Notification, userData );
			string[] notificationArray = new string[]{name, url, toUID, type, args};

			switch(Application.platform)
			{
				case RuntimePlatform.Android:
				AndroidJavaObject obj;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					obj = jc.GetStatic<AndroidJavaObject>("currentActivity");
				}
				obj.Call("nsNewClient_NoticeSend", GAME_OBJECT_NAME, "OnSendNotification", notificationArray );
				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			default:
				Dictionary<string,string> dict = new Dictionary<string, string>();
				dict.Add("Sender", Instance().mUserInfo.uid);
				dict.Add("Name", name);
				dict.Add("Avatar", url);
				dict.Add("Receiver", toUID);
				dict.Add("Content", type);
				dict.Add("Stuff", args);
				Instance().PostAPI("http://api.gamebackend.example/Dalsarex/Notice/Send", dict, Instance().OnSendNotification);
				break;
			}
		}
		
		/// <summary>
		/// While a pack is registered under RefreshNotification the call only logs and sends
		/// nothing; OnRefreshNotification rebuilds the cached list from the reply.
		/// </summary>
		public static void RefreshNotification(OnCallback callBack, object userData = null)
		{
			ListenPack pack = Instance().GetListenPack((int) CallbackType.RefreshNotification);
			if(pack == null)
			{
				Instance().createListenPack(callBack, CallbackType.Notification, userData );
				
				switch(Application.platform)
				{
				case RuntimePlatform.Android:
					AndroidJavaObject obj;
					using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
					{
						obj = jc.GetStatic<AndroidJavaObject>("currentActivity");
					}
					obj.Call("nsNewClient_NoticeRecv", GAME_OBJECT_NAME, "OnRefreshNotification" );
					break;
				case RuntimePlatform.IPhonePlayer:
					break;
				default:
					Dictionary<string,string> dict = new Dictionary<string, string>();
					dict.Add("Receiver", Instance().mUserInfo.uid);
					Instance().PostAPI("http://api.gamebackend.example/Dalsarex/Notice/Retrieve", dict,Instance().OnRefreshNotification);
					break;
				}
			}
			else
			{
				DebugLog("Waiting for Notification callback");
			}
		}
		
		/// <summary>
		/// Stores the IDs in the pack's table next to the caller's userData so the handler can drop
		/// the same entries from the cached list once the server confirms.
		/// </summary>
		public static void DeleteNotification(string[] args, OnCallback callBack, object userData = null)
		{
			Hashtable hashTable = new Hashtable ();
			hashTable.Add ("deleteIDs", args );
			hashTable.Add ("userData", userData );

			Instance().createListenPack(callBack, CallbackType.Notification, hashTable );
			
			switch(Application.platform)
			{
			case RuntimePlatform.Android:
				AndroidJavaObject obj;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					obj = jc.GetStatic<AndroidJavaObject>("currentActivity");
				}
				obj.Call("nsNewClient_NoticeDel", GAME_OBJECT_NAME, "OnDeleteNotification", args );
				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			default:
				// A key/value list instead of a Dictionary because each ID goes out as another
				// Reference field under the same key.
				List<KeyValuePair<string,string>> dict = new List<KeyValuePair<string,string>>();
				for( int i = 0; i < args.Length; i++ )
				{
					dict.Add(new KeyValuePair<string,string>("Reference", args[i]));
				}
				Instance().PostAPI("http://api.gamebackend.example/Dalsarex/Notice/Remove", dict, Instance().OnDeleteNotification);
				break;
			}
		}
		
		/// <summary>
		/// The Java side and the desktop form both get the UTC offset in hours and the server id;
		/// the reply is parsed by OnSignIn.
		/// </summary>
		public static void SignIn(string serverID, OnCallback callBack, object userData = null)
		{
			Instance().createListenPack(callBack, CallbackType.SignIn, userData );
			
			switch(Application.platform)
			{
			case RuntimePlatform.Android:
				AndroidJavaObject obj;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					obj = jc.GetStatic<AndroidJavaObject>("currentActivity");
				}
				obj.Call("nsNewClient_doSignIn", GAME_OBJECT_NAME, "OnSignIn", Utilities.GetUtcOffsetHour().ToString(), serverID);
				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			default:
				string utcOffset = Utilities.GetUtcOffsetHour().ToString();
				string utcTimestamp = Utilities.GetUtcTimestamp().ToString();
				Dictionary<string,string> dict = new Dictionary<string, string>();
				dict.Add("appid", "LT" );
				dict.Add("uid", Instance().mUserInfo.uid );
				dict.Add("timezone", utcOffset );
				dict.Add("ts", utcTimestamp );
				// The signature is the lowercase MD5 of LT + uid + offset + timestamp + uid, built
				// from the same values placed in the form; for uid 42, offset 8 and timestamp 1000
				// it hashes LT428100042.
				string md5Sum = Utilities.Md5Sum("LT" + Instance().mUserInfo.uid + utcOffset + utcTimestamp + Instance().mUserInfo.uid).ToLower();
				dict.Add("sign", md5Sum );
				dict.Add("serverid", serverID );
				Instance().PostAPI("http://api.gamebackend.example/SignBook/Signin", dict, Instance().OnSignIn);
				break;
			}
		}
		
		/// <summary>
		/// Skips the request while a pack is registered under QuerySignIn; the reply is parsed by
		/// the same OnSignIn as SignIn, with the same signed desktop form minus serverid.
		/// </summary>
		public static void QuerySignInInfo(OnCallback callBack, object userData = null)
		{
			ListenPack pack = Instance().GetListenPack((int) CallbackType.QuerySignIn);
			if(pack == null)
			{
				Instance().createListenPack(callBack, CallbackType.SignIn, userData );
				
				switch(Application.platform)
				{
				case RuntimePlatform.Android:
					AndroidJavaObject obj;
					using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
					{
						obj = jc.GetStatic<AndroidJavaObject>("currentActivity");
					}
					obj.Call("nsNewClient_signInRewardStatus", GAME_OBJECT_NAME, "OnSignIn", Utilities.GetUtcOffsetHour().ToString());
					break;
				case RuntimePlatform.IPhonePlayer:
					break;
				default:
					string utcOffset = Utilities.GetUtcOffsetHour().ToString();
					string utcTimestamp = Utilities.GetUtcTimestamp().ToString();
					Dictionary<string,string> dict = new Dictionary<string, string>();
					dict.Add("appid", "LT" );
					dict.Add("uid", Instance().mUserInfo.uid );
					dict.Add("timezone", utcOffset );
					dict.Add("ts", utcTimestamp );
					string md5Sum = Utilities.Md5Sum("LT" + Instance().mUserInfo.uid + utcOffset + utcTimestamp + Instance().mUserInfo.uid).ToLower();
					dict.Add("sign", md5Sum );
					Instance().PostAPI("http://api.gamebackend.example/SignBook/GetStatus", dict, Instance().OnSignIn);
					break;
				}
			}
		}
		
		/// <summary>
		/// Has no pending check; the reply fills dailySignInRewards through
		/// OnQueryDailySignInReward, and the desktop form is signed like SignIn.
		/// </summary>
		public static void QueryDailySignInReward(OnCallback callBack, object userData = null)
		{
			Instance().createListenPack(callBack, CallbackType.SignIn, userData );

			switch(Application.platform)
			{
			case RuntimePlatform.Android:
				AndroidJavaObject obj;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					obj = jc.GetStatic<AndroidJavaObject>("currentActivity");
				}
				obj.Call("nsNewClient_signInRewardList", GAME_OBJECT_NAME, "OnQueryDailySignInReward", Utilities.GetUtcOffsetHour().ToString());
				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			default:
				string utcOffset = Utilities.GetUtcOffsetHour().ToString();
				string utcTimestamp = Utilities.GetUtcTimestamp().ToString();
				Dictionary<string,string> dict = new Dictionary<string, string>();
				dict.Add("appid", "LT" );
				dict.Add("uid", Instance().mUserInfo.uid );
				dict.Add("timezone", utcOffset );
				dict.Add("ts", utcTimestamp );
				string md5Sum = Utilities.Md5Sum("LT" + Instance().mUserInfo.uid + utcOffset + utcTimestamp + Instance().mUserInfo.uid).ToLower();
				dict.Add("sign", md5Sum );
				Instance().PostAPI("http://api.gamebackend.example/SignBook/SignList", dict, Instance().OnQueryDailySignInReward);
				break;
			}
		}
		
		/// <summary>
		/// Needs no user or timezone: the desktop form carries only appid and the Java call passes
		/// no offset.
		/// </summary>
		public static void QueryTotalSignInReward(OnCallback callBack, object userData = null)
		{
			Instance().createListenPack(callBack, CallbackType.SignIn, userData );

			switch(Application.platform)
			{
			case RuntimePlatform.Android:
				AndroidJavaObject obj;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					obj = jc.GetStatic<AndroidJavaObject>("currentActivity");
				}
				obj.Call("nsNewClient_signInRewardLongList", GAME_OBJECT_NAME, "OnQueryTotalSignInReward");
				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			default:
				Dictionary<string,string> dict = new Dictionary<string, string>();
				dict.Add("appid", "LT" );
				Instance().PostAPI("http://api.gamebackend.example/SignBook/SignLongList", dict, Instance().OnQueryTotalSignInReward);
				break;
			}
		}
		
		/// <summary>
		/// ids go to Java as one array; on desktop each becomes a repeated Receiver field next to
		/// the sender uid, offset and server.
		/// </summary>
		public static void RecallReward(string[] ids, string serverID, OnCallback callBack, object userData = null)
		{
			Instance().createListenPack(callBack, CallbackType.Recall, userData );
			
			switch(Application.platform)
			{
			case RuntimePlatform.Android:
				AndroidJavaObject obj;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					obj = jc.GetStatic<AndroidJavaObject>("currentActivity");
				}
				obj.Call("nsNewClient_FriendRecall", GAME_OBJECT_NAME, "OnRecallReward", Utilities.GetUtcOffsetHour().ToString(), serverID, ids);
				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			default:
				string utcOffset = Utilities.GetUtcOffsetHour().ToString();
				List<KeyValuePair<string,string>> dict = new List<KeyValuePair<string,string>>();
				dict.Add(new KeyValuePair<string,string>("Sender", Instance().mUserInfo.uid));
				dict.Add(new KeyValuePair<string,string>("TimeOffset", utcOffset));
				dict.Add(new KeyValuePair<string,string>("Server", serverID));
				for(int i = 0; i < ids.Length; i++)
				{
					dict.Add(new KeyValuePair<string,string>("Receiver", ids[i]));
				}
				Instance().PostAPI("http://api.gamebackend.example/Dalsarex/Friend/Recall", dict, Instance().OnRecallReward);
				break;
			}
		}
		
		/// <summary>
		/// Starts loading a new rewarded ad for the unit tied to type; the ad is shown in
		/// OnVideoAdLoaded when loading finishes. An AdType without a case leaves the unit ID
		/// empty.
		/// </summary>
		public static void ShowVideoAd(AdType type, OnCallback callBack, object userData = null)
		{
			Instance().createListenPack(callBack, CallbackType.Ad, userData );

			string AdUnitId = string.Empty;
			switch(type)
			{
			case AdType.Shop:
				AdUnitId = "YOUR_ADMOB_SHOP_AD_UNIT_ID";
				break;
			case AdType.Stamina:
				AdUnitId = "YOUR_ADMOB_STAMINA_AD_UNIT_ID";
				break;
			case AdType.Gift:
				AdUnitId = "YOUR_ADMOB_GIFT_AD_UNIT_ID";
				break;
			case AdType.Item:
				AdUnitId = "YOUR_ADMOB_ITEM_AD_UNIT_ID";
				break;
			}
			
			AdRequest request = new AdRequest.Builder().Build();
			rewardVideoAd.LoadAd(request, AdUnitId);
		}

		/// <summary>
		/// Registers under CPMInfoViaStore, separate from AskCPMRewardInfo, so a store query and a
		/// regular query can both be pending; a second call of the same kind is dropped without a
		/// callback.
		/// </summary>
		public static void AskCPMRewardInfoViaStore(OnCallback callBack)
		{
			ListenPack pack = Instance().GetListenPack((int) CallbackType.CPMInfoViaStore);
			if(pack == null)
			{
				doAskCPMRewardInfo(CallbackType.CPMInfoViaStore, callBack);
			}
		}

		public static void AskCPMRewardInfo(OnCallback callBack)
		{
			ListenPack pack = Instance().GetListenPack((int) CallbackType.CPMInfo);
			if(pack == null)
			{
				doAskCPMRewardInfo(CallbackType.CPMInfo, callBack);
			}
		}

		/// <summary>
		/// Picks the handler name from callType; for any other type it fails an existing pack of
		/// that type at once and sends nothing. Both valid types hit the same desktop URL and
		/// differ only in which handler parses the reply.
		/// </summary>
		private static void doAskCPMRewardInfo(CallbackType callType, OnCallback callBack)
		{
			string callName = string.Empty;
			if (callType == CallbackType.CPMInfo) {
				callName = "OnCPMRewardInfo";
			} else if (callType == CallbackType.CPMInfoViaStore) {
				callName = "OnCPMRewardInfoViaStore";
			} else {
				ListenPack pack = Instance ().GetListenPack ((int)callType);
				Instance ().CallAction (pack, false, null);
			}

			if(callName != string.Empty)
			{
				Instance().createListenPack(callBack, callType, null );

				switch(Application.platform)
				{
				case RuntimePlatform.Android:
					AndroidJavaObject obj;
					using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
					{
						obj = jc.GetStatic<AndroidJavaObject>("currentActivity");
					}
					obj.Call("nsNewClient_CpmInfo", GAME_OBJECT_NAME, callName, Utilities.GetUtcOffsetHour().ToString());
					break;
				case RuntimePlatform.IPhonePlayer:
					break;
				default:
					Dictionary<string,string> dict = new Dictionary<string, string>();
					// The sender here is the player's SDK user id from GameManager, not
					// mUserInfo.uid.
					dict.Add("Sender", GameManager._Player.SdkUserId );
					dict.Add("PackageName", "com.galletec.lt.android" );
					dict.Add("TimeOffset", Utilities.GetUtcOffsetHour().ToString() );
					if (callType == CallbackType.CPMInfo) {
						Instance ().PostAPI ("http://api.gamebackend.example/Dalsarex/Advertisement/Inquire", dict, Instance ().OnCPMRewardInfo);
					} else {
						Instance ().PostAPI ("http://api.gamebackend.example/Dalsarex/Advertisement/Inquire", dict, Instance ().OnCPMRewardInfoViaStore);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Works from the cached cpmInfos, so AskCPMRewardInfo must have succeeded before; an
		/// unknown rewardID returns without a pack or a callback. The reward's id, item and count
		/// are stored in the pack table, while the request itself sends only the adid.
		/// </summary>
		public static void DoCPMReward(OnCallback callBack, string rewardID, string serverID, object userData = null)
		{
			Hashtable cpmInfos = GalleTec.GetCPMRewardInfo().cpmInfos;
			if (!cpmInfos.ContainsKey (rewardID)) {
				return;
			}
			Hashtable hashTable = new Hashtable ();
			hashTable ["rewardId"] = ((CPMInfo)cpmInfos [rewardID]).rewardId;
			hashTable ["itemId"] = ((CPMInfo)cpmInfos [rewardID]).rewardItemId;
			hashTable ["itemNum"] = ((CPMInfo)cpmInfos [rewardID]).rewardNum;
			hashTable ["userData"] = userData;

			Instance().createListenPack(callBack, CallbackType.CPMReward, hashTable );

			switch(Application.platform)
			{
			case RuntimePlatform.Android:
				AndroidJavaObject obj;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					obj = jc.GetStatic<AndroidJavaObject>("currentActivity");
				}
				obj.Call("nsNewClient_CpmReward", GAME_OBJECT_NAME, "OnCPMGiftReward", Utilities.GetUtcOffsetHour().ToString(), serverID, ((CPMInfo)cpmInfos[rewardID]).adid);
				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			default:
				Dictionary<string,string> dict = new Dictionary<string, string>();
				dict.Add("Sender", GameManager._Player.SdkUserId );
				dict.Add("PackageName", "com.galletec.lt.android" );
				dict.Add("TimeOffset", Utilities.GetUtcOffsetHour().ToString() );
				dict.Add("Server", serverID );
				dict.Add("Identity", ((CPMInfo)cpmInfos[rewardID]).adid );
				Instance().PostAPI("http://api.gamebackend.example/Dalsarex/Advertisement/Reward", dict, Instance().OnCPMGiftReward);
				break;
			}
		}

		/// <summary>
		/// The reply fills questInfos and hasReward through OnQuestRewardInfo.
		/// </summary>
		public static void AskQuestRewardInfo(OnCallback callBack, string serverID, object userData = null)
		{
			Instance().createListenPack(callBack, CallbackType.QuestInfo, userData );
			switch(Application.platform)
			{
			case RuntimePlatform.Android:
				AndroidJavaObject obj;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					obj = jc.GetStatic<AndroidJavaObject>("currentActivity");
				}
				obj.Call("nsNewClient_QuestInfo", GAME_OBJECT_NAME, "OnQuestRewardInfo", Utilities.GetUtcOffsetHour().ToString(), serverID);
				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			default:
				Dictionary<string,string> dict = new Dictionary<string, string>();
				dict.Add("Sender", GameManager._Player.SdkUserId );
				dict.Add("PackageName", "com.galletec.lt.android" );
				dict.Add("TimeOffset", Utilities.GetUtcOffsetHour().ToString() );
				dict.Add("Server", serverID );
				Instance().PostAPI("http://api.gamebackend.example/Dalsarex/Job/Daily/Inquire", dict, Instance().OnQuestRewardInfo);
				break;
			}
		}

		/// <summary>
		/// questID should be a questInfos key from AskQuestRewardInfo; the reply only refreshes
		/// hasReward.
		/// </summary>
		public static void DoQuestReward(OnCallback callBack, string serverID, string questID, object userData = null)
		{
			Instance().createListenPack(callBack, CallbackType.QuestReward, userData );

			switch(Application.platform)
			{
			case RuntimePlatform.Android:
				AndroidJavaObject obj;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					obj = jc.GetStatic<AndroidJavaObject>("currentActivity");
				}
				obj.Call("nsNewClient_QuestReward", GAME_OBJECT_NAME, "OnQuestReward", Utilities.GetUtcOffsetHour().ToString(), serverID, questID);
				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			default:
				Dictionary<string,string> dict = new Dictionary<string, string>();
				dict.Add("Sender", GameManager._Player.SdkUserId );
				dict.Add("PackageName", "com.galletec.lt.android" );
				dict.Add("TimeOffset", Utilities.GetUtcOffsetHour().ToString() );
				dict.Add("Server", serverID );
				dict.Add("Identity", questID );
				Instance().PostAPI("http://api.gamebackend.example/Dalsarex/Job/Daily/Register", dict, Instance().OnQuestReward);
				break;
			}
		}

		/// <summary>
		/// Android only, with empty object and method names and an empty array, so no handler in
		/// this class receives a reply.
		/// </summary>
		public static void GalletecSignOut()
		{
			switch(Application.platform)
			{
				case RuntimePlatform.Android:
				AndroidJavaObject obj;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					obj = jc.GetStatic<AndroidJavaObject>("currentActivity");
				}
				string[] strArgs = new string[]{};
				obj.Call("nsNewClient_SignOut", string.Empty, string.Empty, strArgs);
				break;
			default:
				break;
			}
		}
		
		/// <summary>
		/// Each accessor returns the live cached object, not a copy; handlers may replace the field
		/// later, so re-read after each callback instead of keeping the reference.
		/// </summary>
		public static UserInfo GetUserInfo()
		{
			return Instance().mUserInfo;
		}
		
		public static FBLoginInfo GetFBLoginInfo()
		{
			return Instance().mFBLoginInfo;
		}
		
		public static FBFeedInfo GetFBFeedInfo()
		{
			return Instance().mFBFeedInfo;
		}
		
		public static FBAppRequestInfo GetFBAppRequestInfo()
		{
			return Instance().mFBAppRequestInfo;
		}
		
		public static FBAppRequestQueryInfo GetFBAppRequestQueryInfo()
		{
			return Instance().mFBAppRequestQueryInfo;
		}
		
		public static FBFriendsInfo GetFBFriendsInfo()
		{
			return Instance().mFBFriendsInfo;
		}
		
		public static PurchaseInfo GetPurchaseInfo()
		{
			return Instance().mPurchaseInfo;
		}

		public static InviteRewardInfo GetInviteRewardInfo()
		{
			return Instance().mInviteRewardInfo;
		}
		
		public static NotificationInfo GetNotificationInfo()
		{
			return Instance().mNotificationInfo;
		}

		public static DailySignInInfo GetDailySignInInfo()
		{
			return Instance().mDailySignInInfo;
		}
		
		public static RecallRewardInfo GetRecallRewardInfo()
		{
			return Instance().mRecallRewardInfo;
		}
		
		public static VideoAdRewardInfo GetVideoAdRewardInfo()
		{
			return Instance().mVideoAdRewardInfo;
		}

		public static CPMRewardInfo GetCPMRewardInfo()
		{
			return Instance().mCPMRewardInfo;
		}

		public static QuestRewardInfo GetQuestRewardInfo()
		{
			return Instance().mQuestRewardInfo;
		}

		private ListenPack createListenPack(OnCallback callback, CallbackType type)
		{
			return createListenPack (callback, type, null);
		}

		/// <summary>
		/// Registers a pack under the int value of type only if none is pending. Otherwise it logs
		/// and returns a fresh pack that is not in the pool, so its callback is never invoked and
		/// the earlier caller's callback fires when the reply arrives; two Purchase calls before a
		/// reply leave only the first callback registered.
		/// </summary>
		private ListenPack createListenPack(OnCallback callback, CallbackType type, object userData)
		{
			ListenPack pack = new ListenPack();
			if( GetListenPack((int) type) == null )
			{
				pack.packID = (int) type;
				pack.callback = callback;
				pack.userData = userData;
				
				if( Instance().listenPackPool == null)
				{
					Instance().listenPackPool = new Hashtable();
				}
				
				Instance().listenPackPool.Add(pack.packID, pack);
			}
			else
			{
				DebugLog("Listen Pack already existed");
			}
			return pack;
		}
		
		/// <summary>
		/// Returns null when the pool has not been created or no pack of that id is pending;
		/// handlers treat null as nobody waiting, and CallAction ignores it.
		/// </summary>
		private ListenPack GetListenPack(int packID)
		{
			if( Instance().listenPackPool == null )
				return null;
			
			if ( !Instance().listenPackPool.Contains(packID) )
				return null;
			else
				return (ListenPack) Instance().listenPackPool[packID];
		}
		
		/// <summary>
		/// Android passes a null args array to the Java auth call; on desktop the GalletecAuth pack
		/// is answered false at once with its own userData.
		/// </summary>
		private void Auth()
		{
			switch(Application.platform)
			{
			case RuntimePlatform.Android:
				AndroidJavaObject obj;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					obj = jc.GetStatic<AndroidJavaObject>("currentActivity");
				}
				string[] strArgs = null;
				obj.Call("nsNewClient_Auth", GAME_OBJECT_NAME, "OnGalletecAuth", strArgs);

				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			default:
				DebugLog("GalletecAuth only works on mobile devices");
				ListenPack tempPack = GetListenPack((int) CallbackType.GalletecAuth);
				object state = tempPack == null ? null : tempPack.userData;
                CallAction(tempPack, false, state );
				break;
			}
		}
		
		/// <summary>
		/// Preloads the shop ad once and subscribes the three ad events; the isFirstAd flag makes
		/// the result of this preload report No Ad instead of showing it.
		/// </summary>
		private void RegisterAdEvent()
		{
			if(IsAdInitialized == false)
			{
				AdRequest request = new AdRequest.Builder().Build();
				rewardVideoAd.LoadAd(request, "YOUR_ADMOB_SHOP_AD_UNIT_ID");
				
				rewardVideoAd.OnAdLoaded += OnVideoAdLoaded;
				rewardVideoAd.OnAdFailedToLoad += OnVideoAdFailedToLoad;
				rewardVideoAd.OnAdRewarded += OnVideoAdRewarded;
				IsAdInitialized = true;
			}
		}

		#region FB Methods

		/// <summary>
		/// FB is initialised only on iPhone and Android; OnHideUnity pauses game time while FB UI
		/// covers the game.
		/// </summary>
		private void FBInit()
		{
			switch(Application.platform)
			{
				case RuntimePlatform.IPhonePlayer:
				case RuntimePlatform.Android:
				FB.Init(OnFBInit, OnHideUnity );
				break;
			default:
				DebugLog("dalviTro and FB only work on Mobile devices");
				break;
			}
		}

		/// <summary>
		/// Reloads the saved token from PlayerPrefs and checks it against /me; an empty token sends
		/// nothing, so OnFBTokenCheck does not run.
		/// </summary>
		private void FBTokenCheck()
		{
			mFBLoginInfo.accessToken = PlayerPrefs.GetString("FB_AccessToken", string.Empty);
			if(string.IsNullOrEmpty(mFBLoginInfo.accessToken) == false)
			{
				DebugLog("Token Check");
				var dict = new Dictionary<string, string>();
				dict.Add("access_token", mFBLoginInfo.accessToken );
				FB.API("/me", Facebook.HttpMethod.GET, OnFBTokenCheck, dict);
			}
		}

		/// <summary>
		/// With non-null userData it registers an FBAuth pack so OnFBUserInfo can resume; on the
		/// login path an FBAuth pack already exists and keeps its table. The picture is requested
		/// with redirect(false) so the reply carries picture.data.url.
		/// </summary>
		private void FBUserInfo(object userData)
		{
			if(mFBLoginInfo.isLoggedIn == true)
			{
				DebugLog("Get FB UserInfo");
				if (userData != null) {
					createListenPack (null, CallbackType.FBAuth, userData);
				}
				var dict = new Dictionary<string, string>();
				dict.Add("fields", "name,id,gender,picture.height(100).width(100).redirect(false)" );
				FB.API("/me", Facebook.HttpMethod.GET, OnFBUserInfo, dict);
			}
			else
			{
				DebugLog("FB is not logged in");
			}
		}

		/// <summary>
		/// Links the Facebook id to the current uid and server; OnFBAccountLinked uses only
		/// HasReward from the reply.
		/// </summary>
		private void FBLinkGalleTec(string serverID)
		{
			switch(Application.platform)
			{
				case RuntimePlatform.Android:
				AndroidJavaObject obj;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					obj = jc.GetStatic<AndroidJavaObject>("currentActivity");
				}
				obj.Call("nsNewClient_SaveFacebookUID", GAME_OBJECT_NAME, "OnFBAccountLinked", new string[]{ mFBLoginInfo.userID , serverID} );
				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			default:
				Dictionary<string,string> dict = new Dictionary<string, string>();
				dict.Add("Facebook", mFBLoginInfo.userID );
				dict.Add("GalleTec", mUserInfo.uid );
				dict.Add("Server", serverID );
				dict.Add("PackageName", "com.galletec.lt.android" );
				Instance().PostAPI("http://api.gamebackend.example/Dalsarex/Facebook/Login", dict, Instance().OnFBAccountLinked);
				break;
			}
		}
		
		/// <summary>
		/// Collects the Facebook ids of gameFriends in array order and sends them for conversion;
		/// an empty friend list still sends the request.
		/// </summary>
		private void FBGetFriendsUID()
		{
			string[] fbUIDs = new string[mFBFriendsInfo.gameFriends.Length];
			for(int i = 0; i < fbUIDs.Length; i++)
			{
				fbUIDs[i] = mFBFriendsInfo.gameFriends[i].id;
			}

			switch(Application.platform)
			{
			case RuntimePlatform.Android:
				AndroidJavaObject obj;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					obj = jc.GetStatic<AndroidJavaObject>("currentActivity");
				}
				obj.Call("nsNewClient_QueryGalleTecUID", GAME_OBJECT_NAME, "OnFBGetFriendsUID", fbUIDs );
				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			default:
				// Repeated FacebookIdentity keys, one per friend, which a Dictionary could not
				// hold.
				List<KeyValuePair<string,string>> dict = new List<KeyValuePair<string,string>>();
				dict.Add(new KeyValuePair<string,string>("Application", "LT"));
				for( int i = 0; i < fbUIDs.Length; i++ )
				{
					dict.Add(new KeyValuePair<string,string>("FacebookIdentity", fbUIDs[i]));
				}
				Instance().PostAPI("http://api.gamebackend.example/Facebook/Identity/Converter", dict, Instance().OnFBGetFriendsUID);
				break;
			}
		}
		#endregion
		
		/// <summary>
		/// Sends the gifts found by OnFBAppRequestsQuery to the server. Android sends the prepared
		/// giftJson and guards against a second send with a CompleteAppRequests pack; desktop
		/// rebuilds one signed JSON field per gift.
		/// </summary>
		private void CompletePendingAppRequests()
		{
			switch(Application.platform)
			{
			case RuntimePlatform.Android:
				ListenPack pack = GetListenPack((int) CallbackType.CompleteAppRequests);
				if(pack == null)
				{
					Instance().createListenPack(null, CallbackType.CompleteAppRequests, null );
					AndroidJavaObject obj;
					using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
					{
						obj = jc.GetStatic<AndroidJavaObject>("currentActivity");
					}
					DebugLog("JSON : " + mFBAppRequestQueryInfo.giftJson);
					obj.Call("nsNewClient_Gift", GAME_OBJECT_NAME, "OnCompletePendingAppRequests", new string[]{mFBAppRequestQueryInfo.giftJson} );
				}
				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			default:
				List<KeyValuePair<string,string>> dict = new List<KeyValuePair<string,string>>();
				// giftTable data holds only the de-duplicated stamina gifts, each a table with id,
				// uid, type, qty and server.
				ArrayList dataArray = (ArrayList) mFBAppRequestQueryInfo.giftTable["data"];
				for(int i = 0; i < dataArray.Count; i++)
				{
					Hashtable innerHashTable = (Hashtable) dataArray[i];
					
					Hashtable postInfo = new Hashtable();
					postInfo.Add("Event", Utilities.LoadString(innerHashTable["id"],String.Empty) );
					// From and FromName are the player's own uid and name, stored in giftTable by
					// the query handler; the name is URL-escaped as UTF-8 before it goes into the
					// JSON.
					postInfo.Add("From", Utilities.LoadString(mFBAppRequestQueryInfo.giftTable["from"],String.Empty) );
					postInfo.Add("FromName", WWW.EscapeURL(Utilities.LoadString(mFBAppRequestQueryInfo.giftTable["name"],string.Empty),Encoding.UTF8) );
					postInfo.Add("To", Utilities.LoadString(innerHashTable["uid"],String.Empty) );
					postInfo.Add("GiftID", Utilities.LoadString(innerHashTable["type"],String.Empty) );
					postInfo.Add("GiftQty", Utilities.LoadInt(innerHashTable["qty"],0) );
					postInfo.Add("Platform", "1" );
					postInfo.Add("Server", Utilities.LoadInt(innerHashTable["server"],0) );
					// Concatenates id + uid + type + from + qty; for id r1, uid u1, type stamina,
					// from p9 and qty 2 it hashes r1u1staminap92.
					string md5Sum = Utilities.Md5Sum(
						Utilities.LoadString(innerHashTable["id"],String.Empty) +
						Utilities.LoadString(innerHashTable["uid"],String.Empty) +
						Utilities.LoadString(innerHashTable["type"],String.Empty) +
						Utilities.LoadString(mFBAppRequestQueryInfo.giftTable["from"],String.Empty) +
						Utilities.LoadInt(innerHashTable["qty"],0)
					);
					postInfo.Add("sign", md5Sum );
					string postJSON = MiniJSON.jsonEncode(postInfo);
					dict.Add(new KeyValuePair<string,string>("Gift", postJSON));
				}
				Instance().PostAPI("http://api.gamebackend.example/Dalsarex/Gift", dict, OnCompletePendingAppRequests);
				break;
			}
		}
		
		/// <summary>
		/// Arguments go to Java in the order productID, orderInfo, serverID, playerID; on desktop
		/// the Purchase pack is answered false immediately.
		/// </summary>
		private void GalleTecPurchase(string productID, string orderInfo, string serverID, string playerID)
		{
			switch(Application.platform)
			{
			case RuntimePlatform.Android:
				AndroidJavaObject obj;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					obj = jc.GetStatic<AndroidJavaObject>("currentActivity");
				}
				string[] strArgs = new string[]{productID, orderInfo, serverID, playerID};
				obj.Call("nsNewClient_BuyProduct", GAME_OBJECT_NAME, "OnGalleTecPurchase", strArgs );
				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			default:
				ListenPack pack = GetListenPack((int) CallbackType.Purchase);
				object state = pack == null ? null : pack.userData;
                CallAction(pack, false, state );
            	break;
			}
		}

		/// <summary>
		/// Android passes count as an int with the uid and server; desktop sends one Receiver field
		/// per id and adds Valid only for a count of 0 or more.
		/// </summary>
		private void GalleTecInviteReward(string[] args, int count, string serverID)
		{
			switch(Application.platform)
			{
			case RuntimePlatform.Android:
				AndroidJavaObject obj;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					obj = jc.GetStatic<AndroidJavaObject>("currentActivity");
				}
				obj.Call("nsNewClient_InviteReward", GAME_OBJECT_NAME, "OnGalleTecInviteReward", mUserInfo.uid, args, count, serverID );
				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			default:
				List<KeyValuePair<string,string>> dict = new List<KeyValuePair<string,string>>();
				dict.Add(new KeyValuePair<string,string>("Sender", mUserInfo.uid));
				for(int i = 0; i < args.Length; i++)
				{
					dict.Add(new KeyValuePair<string,string>("Receiver", args[i]));
				}
				if(count >= 0)
				{
					dict.Add(new KeyValuePair<string,string>("Valid", count.ToString()));
				}
				dict.Add(new KeyValuePair<string,string>("Server", serverID));
				Instance().PostAPI("http://api.gamebackend.example/Dalsarex/Friend/Invitation", dict, Instance().OnGalleTecInviteReward);
				break;
			}
		}
		
		/// <summary>
		/// Android gets the offset truncated to int while desktop sends GetUtcOffsetHour as text,
		/// so an offset of 5.5 would reach Android as 5 and desktop as 5.5.
		/// </summary>
		private void GalleTecLoginReward()
		{
			int timeOffset = (int)Utilities.GetUtcOffsetHour();

			switch(Application.platform)
			{
			case RuntimePlatform.Android:
				AndroidJavaObject obj;
				using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					obj = jc.GetStatic<AndroidJavaObject>("currentActivity");
				}
				obj.Call("nsNewClient_LoginReward", GAME_OBJECT_NAME, "OnGalleTecLoginReward", timeOffset.ToString() );
				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			default:
				Dictionary<string,string> dict = new Dictionary<string, string>();
				dict.Add("Account", mUserInfo.uid );
				dict.Add("TimeOffset", Utilities.GetUtcOffsetHour().ToString() );
				Instance().PostAPI("http://api.gamebackend.example/Dalsarex/FlashSignIn", dict, Instance().OnGalleTecLoginReward);
				break;
			}
		}
		
		#region Callback Methods

		/// <summary>
		/// Success is code 1: it stores uid, name and photo, and if a saved FB token exists and FB
		/// is ready it defers the answer to the token check, otherwise it answers true at once. Any
		/// other code is stored as the error and answered false.
		/// </summary>
		private void OnGalletecAuth(string arg)
		{
			DebugLog(arg);
			
			Hashtable jsonTable = (Hashtable) MiniJSON.jsonDecode(arg);
			int resultCode = Utilities.LoadInt(jsonTable["code"], 0);
			
			ListenPack pack = GetListenPack( (int) CallbackType.GalletecAuth );
			object state = pack == null ? null : pack.userData;
			if(resultCode == 1)
			{
				mUserInfo.uid = Utilities.LoadString(jsonTable["uid"],string.Empty);
				mUserInfo.name = Utilities.LoadString(jsonTable["name"],string.Empty);
				mUserInfo.avatarURL = Utilities.LoadString(jsonTable["photo"],string.Empty);
				
				DebugLog("Galletec Auth Success");
				DebugLog("Checking FB status");
				
				if(!string.IsNullOrEmpty(PlayerPrefs.GetString("FB_AccessToken", string.Empty)))
				{
					DebugLog("Has FB Access Token");
					if(FB.IsInitialized == true)
					{
						// The GalletecAuth pack stays registered here; OnFBTokenCheck reads its
						// table and removes it, and the caller is answered later from OnFBLogin or
						// OnFBUserInfo.
						FBTokenCheck();
					}
					else
					{	
						DebugLog("FB is not initialized");
						CallAction(pack, true, state);
					}
				}
				else
				{
					DebugLog("Doesn't have FB Access Token");
					CallAction(pack, true, state);
				}
			}
			else
			{
				mUserInfo.error = resultCode.ToString();
				DebugLog("Galletec Auth Failed");
                CallAction(pack, false, state);
			}
		}
		
		/// <summary>
		/// ActivateApp runs only after a successful FB init; a failed init is only logged.
		/// </summary>
		private void OnFBInit()
		{
			if(FB.IsInitialized == true)
			{
				FB.ActivateApp();
			}
			else
			{
				DebugLog("Failed to Initialize FB SDK");
			}
		}

		/// <summary>
		/// The result replaces mFBLoginInfo, and an error from the SDK or the JSON answers false.
		/// Otherwise the token is saved to PlayerPrefs for FBTokenCheck. A cancelled login with a
		/// tagged table answers only the GalletecAuth case, with true, and drops parked Feed,
		/// selector and direct actions; a successful one goes on to FBUserInfo with the pack's
		/// userData.
		/// </summary>
		private void OnFBLogin(FBResult result)
		{
			ListenPack pack = GetListenPack( (int) CallbackType.FBAuth );
			object state = pack == null ? null : pack.userData;

			Hashtable jsonTable = (Hashtable) MiniJSON.jsonDecode(result.Text);
			mFBLoginInfo = new FBLoginInfo();
			mFBLoginInfo.error = !string.IsNullOrEmpty(result.Error) ? result.Error : Utilities.LoadString(jsonTable["error"], string.Empty);

			if(!string.IsNullOrEmpty(mFBLoginInfo.error))
			{
				DebugLog("Error Response:\n" + mFBLoginInfo.error);
                CallAction(pack, false, state);
			}
			else
			{				
				mFBLoginInfo.isLoggedIn = Utilities.LoadBool(jsonTable["is_logged_in"], false);
				mFBLoginInfo.userID = Utilities.LoadString(jsonTable["user_id"],string.Empty);
				mFBLoginInfo.accessToken = Utilities.LoadString(jsonTable["access_token"],string.Empty);
				// Convert.ToDateTime throws on text it cannot parse, so the result must carry a
				// usable access_token_expires_at.
				mFBLoginInfo.tokenExpiration =
					Utilities.GetTimestamp(Convert.ToDateTime(
					Utilities.LoadString(jsonTable["access_token_expires_at"],string.Empty)));
				PlayerPrefs.SetString("FB_AccessToken", mFBLoginInfo.accessToken);
				
				if(mFBLoginInfo.isLoggedIn == false)
				{
					DebugLog("Login cancelled by Player");
					// Reads pack directly, so the FBAuth pack registered by FBLogin must exist;
					// the table's type says which action was parked.
					if( pack.userData != null && pack.userData.GetType () == typeof(Hashtable) ) {

						Hashtable tempTable = (Hashtable)pack.userData;
						pack.callNoAction();

						string type = Utilities.LoadString (tempTable ["type"], string.Empty);
						switch (type) {
						case "GalletecAuth":
							OnCallback tempCallback = (OnCallback)tempTable ["callBack"];
							tempCallback (true, state);
							break;
						case "Feed":
							break;
						case "FriendSelector":
							break;
						case "Direct":
							break;
						}

					} else {
						CallAction(pack, false, state);
					}
				}
				else
				{
					DebugLog("Login was successful!");
					DebugLog("IsLoggedIn : " + mFBLoginInfo.isLoggedIn);
					DebugLog("UserId : " + mFBLoginInfo.userID);
					DebugLog("Token Expiration : " + mFBLoginInfo.tokenExpiration);
					FBUserInfo(state);
				}
			}
		}
		
		/// <summary>
		/// On a not-logged-in error the tagged table goes to FBLogin so the share is retried after
		/// login; other errors and cancels answer false. When the pack table holds a nested
		/// userData table, the caller's data and wasLoggedIn come from that inner table.
		/// </summary>
		private void OnFBFeed(FBResult result)
		{
			ListenPack pack = GetListenPack( (int) CallbackType.Share );
			object state = pack == null ? null : pack.userData;
			
			DebugLog(result.Text);
			
			Hashtable jsonTable = (Hashtable) MiniJSON.jsonDecode(result.Text);
			mFBFeedInfo = new FBFeedInfo();
			mFBFeedInfo.error = !string.IsNullOrEmpty(result.Error) ? result.Error : Utilities.LoadString(jsonTable["error"], string.Empty);
			
			if(!string.IsNullOrEmpty(mFBFeedInfo.error))
			{
				DebugLog("Error Response:\n" + mFBFeedInfo.error);
				
				if(mFBFeedInfo.error == "not logged in")
				{
					pack.callNoAction();
					DebugLog("Attempting to Login");
					FBLogin(null, pack.userData );
				}
				else
				{
					if( pack.userData != null )
					{
						Hashtable tempTable = (Hashtable) pack.userData;
						// The nested shape comes from the replay: OnFBUserInfo calls FBFeed with
						// {userData: original, wasLoggedIn: false}, FBFeed stores that as the
						// userData of its own table, so inner userData is the caller's original
						// value.
						if( tempTable.ContainsKey("userData") && tempTable["userData"] != null && tempTable["userData"].GetType () == typeof(Hashtable) )
						{
							Hashtable innerTable = (Hashtable) tempTable["userData"];
							state = innerTable["userData"];
						}
						else
						{
							// A plain table means a first-try share, so its userData is the
							// caller's own value.
							state = tempTable["userData"] == null ? null : tempTable["userData"];
						}
					}
					CallAction(pack, false, state);
				}
			}
			else
			{
				mFBFeedInfo.postID = Utilities.LoadString(jsonTable["id"],string.Empty);
				mFBFeedInfo.isCancelled = Utilities.LoadBool(jsonTable["cancelled"], false);

				if( pack.userData != null )
				{
					Hashtable tempTable = (Hashtable) pack.userData;
					if( tempTable.ContainsKey("userData") && tempTable["userData"] != null && tempTable["userData"].GetType () == typeof(Hashtable) )
					{
						Hashtable innerTable = (Hashtable) tempTable["userData"];
						mFBFeedInfo.wasLoggedIn = Utilities.LoadBool(innerTable["wasLoggedIn"], true );
						state = innerTable["userData"];
					}
					else
					{
						state = tempTable["userData"] == null ? null : tempTable["userData"];
					}
				}
				
				if(mFBFeedInfo.isCancelled == true)
				{
					DebugLog("Share cancelled by Player");
					CallAction(pack, false, state);
				}
				else
				{
					DebugLog("Share was successful!");
					DebugLog("Post ID : " + mFBFeedInfo.postID);
					CallAction(pack, true, state);	
				}
			}
		}
		
		/// <summary>
		/// Same pattern as OnFBFeed: a not-logged-in error retries through FBLogin, other errors
		/// and cancels answer false, and the caller's userData is taken one level down from the
		/// pack's tagged table.
		/// </summary>
		private void OnFBAppRequest(FBResult result)
		{
			ListenPack pack = GetListenPack( (int) CallbackType.AppRequest );
			object state = pack == null ? null : pack.userData;
			
			DebugLog(result.Text);
			DebugLog(result.Error);

			Hashtable jsonTable = (Hashtable) MiniJSON.jsonDecode(result.Text);
			mFBAppRequestInfo = new FBAppRequestInfo();
			mFBAppRequestInfo.error = !string.IsNullOrEmpty(result.Error) ? result.Error : Utilities.LoadString(jsonTable["error"], string.Empty);
			
			if(!string.IsNullOrEmpty(mFBAppRequestInfo.error))
			{
				DebugLog("Error Response:\n" + mFBAppRequestInfo.error);
				
				if(mFBAppRequestInfo.error == "not logged in")
				{
					pack.callNoAction();
					DebugLog("Attempting to Login");
					FBLogin(null, state);
				}
				else
				{
					if( pack.userData != null )
					{
						Hashtable tempTable = (Hashtable) pack.userData;
						if( tempTable.ContainsKey("userData") && tempTable["userData"] != null )
						{
							state = tempTable["userData"];
						}
					}
					CallAction(pack, false, state);
				}
			}
			else
			{
				// requestID comes from request and toIDs from Utilities.ToStringArray of to; the
				// loop below indexes toIDs, so that call must return an array.
				mFBAppRequestInfo.requestID = Utilities.LoadString(jsonTable["request"],string.Empty);
				mFBAppRequestInfo.isCancelled = Utilities.LoadBool(jsonTable["cancelled"], false);
				mFBAppRequestInfo.toIDs = Utilities.ToStringArray(jsonTable["to"]);

				if( pack.userData != null )
				{
					Hashtable tempTable = (Hashtable) pack.userData;
					if( tempTable.ContainsKey("userData") && tempTable["userData"] != null )
					{
						state = tempTable["userData"];
					}
				}
				
				if(mFBAppRequestInfo.isCancelled == true)
				{
					DebugLog("Share cancelled by Player");
					CallAction(pack, false, state);
				}
				else
				{
					DebugLog("AppRequest was successful!");
					DebugLog("Request ID : " + mFBAppRequestInfo.requestID);
					for(int i = 0; i < mFBAppRequestInfo.toIDs.Length; i++)
					{
						DebugLog( string.Format("ToIDs Index[{0}]: {1}", i, mFBAppRequestInfo.toIDs[i]) );
					}
					CallAction(pack, true, state);
				}
			}
		}
		
		/// <summary>
		/// An error means the saved token was rejected, so it falls back to a full login carrying
		/// the auth table; success marks FB logged in and fetches user info with the same table.
		/// Both calls only start asynchronous requests, so the GalletecAuth pack is removed before
		/// their replies arrive.
		/// </summary>
		private void OnFBTokenCheck(FBResult result)
		{
			ListenPack pack = GetListenPack( (int) CallbackType.GalletecAuth );
			object state = pack == null ? null : pack.userData;

			if (!string.IsNullOrEmpty (result.Error)) {
				DebugLog("Access Token might be invalid");
				DebugLog("OnFBTokenCheck Error : " + result.Error);
				FBLogin (null, state);
			} else {
				DebugLog(result.Text);
				mFBLoginInfo.isLoggedIn = true;
				mFBLoginInfo.accessToken = PlayerPrefs.GetString("FB_AccessToken");
				DebugLog("Token is still valid");
				FBUserInfo(state);
			}

			// Reads pack directly, so the GalletecAuth pack must exist; the check is only reached
			// from OnGalletecAuth, which leaves it registered.
			pack.callNoAction();
		}
		
		/// <summary>
		/// After storing profile data it links the account and queries pending requests, then
		/// resumes the parked action by the table's type: GalletecAuth answers the auth callback,
		/// Feed re-shares with a wrapper marking wasLoggedIn false, FriendSelector and Direct
		/// re-send now that isLoggedIn is true. Without a table it answers the pack directly; an
		/// error only removes it.
		/// </summary>
		private void OnFBUserInfo(FBResult result)
		{
			ListenPack pack = GetListenPack( (int) CallbackType.FBAuth );
			object state = pack == null ? null : pack.userData;

			if (!string.IsNullOrEmpty (result.Error)) {
				DebugLog("OnFBUserInfo Error : " + result.Error);
				mUserInfo.error = result.Error;
				pack.callNoAction ();
			} else {
				DebugLog(result.Text);

				Hashtable jsonTable = (Hashtable) MiniJSON.jsonDecode(result.Text);
				// Requires picture.data in the reply, which the redirect(false) field asked for in
				// FBUserInfo provides.
				Hashtable tempTable = (Hashtable) jsonTable["picture"];
				Hashtable innerTable = (Hashtable) tempTable["data"];

				mFBLoginInfo.userID = Utilities.LoadString(jsonTable["id"],string.Empty);
				mUserInfo.name = Utilities.LoadString(jsonTable["name"],string.Empty);
				// Any gender other than male, including a missing one, becomes 0.
				mUserInfo.gender = Utilities.LoadString(jsonTable["gender"],string.Empty) == "male" ? 1 : 0;
				mUserInfo.avatarURL = Utilities.LoadString(innerTable["url"],string.Empty);
				
				DebugLog("Name : " + mUserInfo.name);
				DebugLog("Gender : " + mUserInfo.gender);
				DebugLog("Profile Pic : " + mUserInfo.avatarURL);
				DebugLog("User Info retrieved");

				// Server id saved in PlayerPrefs; GetInt returns 0 when none was saved.
				string serverID = PlayerPrefs.GetInt( GlobalConstant.PLAY_PREF_SERVER ).ToString();
				FBLinkGalleTec (serverID);
				FBAppRequesetsQuery(null);
				
				if (pack != null) {
					if( pack.userData != null && pack.userData.GetType () == typeof(Hashtable) ) {
						
						Hashtable packTable = (Hashtable)pack.userData;
						// The FBAuth pack is removed before the replay so a later login can
						// register FBAuth again; the replayed calls register their own packs of
						// other types.
						pack.callNoAction();
						
						string type = Utilities.LoadString (packTable ["type"], string.Empty);
						switch (type) {
						case "GalletecAuth":
							OnCallback tempCallback = (OnCallback)packTable ["callBack"];
							tempCallback (true, state);
							break;
						case "Feed":
							FBFeedContent feedContent = (FBFeedContent) packTable ["content"];
							OnCallback feedCallback = (OnCallback)packTable ["callBack"];
							state = packTable ["userData"];
							Hashtable feedPackageTable = new Hashtable();
							feedPackageTable.Add("userData", state );
							feedPackageTable.Add("wasLoggedIn", false );
							FBFeed(feedContent, feedCallback, feedPackageTable );
							break;
						case "FriendSelector":
							FBAppRequestContent selectorContent = (FBAppRequestContent) packTable ["content"];
							OnCallback selectorCallback = (OnCallback)packTable ["callBack"];
							state = packTable ["userData"];
							FBAppRequestFriendSelector(selectorContent, selectorCallback, state );
							break;
						case "Direct":
							FBAppRequestContent directContent = (FBAppRequestContent) packTable ["content"];
							OnCallback directCallback = (OnCallback)packTable ["callBack"];
							state = packTable ["userData"];
							FBAppRequestDirect(directContent, directCallback, state );
							break;
						}
						
					} else {
						CallAction(pack, true, state);
					}
				}
			}
		}
		
		/// <summary>
		/// Keeps only requests from the configured app whose data splits on &lt;sp&gt; into at
		/// least four parts with stamina as the third; the parts are uid, qty, type, server, so
		/// u1&lt;sp&gt;2&lt;sp&gt;stamina&lt;sp&gt;7 gives uid u1, qty 2, server 7. A later gift
		/// from the same uid is kept in fbAppRequests but left out of the list sent on.
		/// </summary>
		private void OnFBAppRequestsQuery(FBResult result)
		{
			ListenPack pack = GetListenPack( (int) CallbackType.QueryAppRequests );
			object state = pack == null ? null : pack.userData;
			
			DebugLog(result.Text);
			
			if (!string.IsNullOrEmpty (result.Error)) {
				DebugLog("OnFBAppRequestsQuery Error : " + result.Error);
				mFBAppRequestQueryInfo.error = result.Error;
				CallAction( pack, false, state );
			} else {
				Hashtable jsonTable = (Hashtable)MiniJSON.jsonDecode(result.Text);
				ArrayList dataArray = (ArrayList) jsonTable["data"];

				// The result object is replaced only on success; the error path above writes into
				// the previous one.
				mFBAppRequestQueryInfo = new FBAppRequestQueryInfo();
				if(dataArray != null)
				{
					mFBAppRequestQueryInfo.fbAppRequests = new FBAppRequests[dataArray.Count];
					ArrayList filterDataArray = new ArrayList ();
					for(int i = 0; i < dataArray.Count; i++)
					{
						Hashtable innerTable = (Hashtable) dataArray[i];
						Hashtable appInfo = (Hashtable) innerTable["application"];
						string appID = Utilities.LoadString( appInfo["id"], string.Empty );
						if( appID == "YOUR_FACEBOOK_APP_ID" )
						{
							string iOSRequestDataString = Utilities.LoadString( innerTable["data"], string.Empty );
							// RemoveEmptyEntries drops empty parts, so an empty field shifts the
							// later ones down by one index.
							string[] clientData = iOSRequestDataString.Split(new string[]{"<sp>"},StringSplitOptions.RemoveEmptyEntries);
							if(clientData.Length > 3 )
							{
								string giftType = clientData[2];
								switch(giftType)
								{
								case "stamina":
									Hashtable fromTable = (Hashtable) innerTable["from"];
									mFBAppRequestQueryInfo.fbAppRequests[i] = new FBAppRequests();
									mFBAppRequestQueryInfo.fbAppRequests[i].requestID = Utilities.LoadString(innerTable["id"],string.Empty);
									mFBAppRequestQueryInfo.fbAppRequests[i].fromID = Utilities.LoadString(fromTable["id"],string.Empty);
									mFBAppRequestQueryInfo.fbAppRequests[i].fromName = Utilities.LoadString(fromTable["name"],string.Empty);
									mFBAppRequestQueryInfo.fbAppRequests[i].type = Utilities.LoadString(innerTable["data"],string.Empty);
									DebugLog("Index : " + i);
									DebugLog(mFBAppRequestQueryInfo.fbAppRequests[i].requestID);
									DebugLog(mFBAppRequestQueryInfo.fbAppRequests[i].fromID);
									DebugLog(mFBAppRequestQueryInfo.fbAppRequests[i].fromName);
									DebugLog(mFBAppRequestQueryInfo.fbAppRequests[i].type);
									Hashtable dataTable = new Hashtable();
									dataTable.Add("id", mFBAppRequestQueryInfo.fbAppRequests[i].requestID );
									dataTable.Add("uid", clientData[0] );
									dataTable.Add("type", clientData[2] );
									dataTable.Add("qty", clientData[1] );
									dataTable.Add("server", clientData[3] );

									// Scans the gifts kept so far for the same uid; one match is
									// enough, hence the break, and a match keeps this gift out of
									// the forwarded list.
									int dulplicateCount = 0;
									for(int k = 0; k < filterDataArray.Count; k++)
									{
										Hashtable filterHashTable = (Hashtable) filterDataArray[k];
										if( Utilities.LoadString(filterHashTable["uid"],String.Empty) == clientData[0] )
										{
											dulplicateCount++;
											break;
										}
									}
									DebugLog("OnFBAppRequestsQuery, dulplicateCount="+dulplicateCount);
									if (dulplicateCount <= 0) {
										filterDataArray.Add (dataTable);
									}
									break;
								}
							}
						}
					}

					// giftTable is rebuilt with the filtered list plus the player's own uid and
					// name, which CompletePendingAppRequests sends as the gift sender.
					mFBAppRequestQueryInfo.giftTable = new Hashtable();
					mFBAppRequestQueryInfo.giftTable.Add("data", filterDataArray);
					mFBAppRequestQueryInfo.giftTable.Add("from", mUserInfo.uid);
					mFBAppRequestQueryInfo.giftTable.Add("name", mUserInfo.name);
					mFBAppRequestQueryInfo.giftJson = MiniJSON.jsonEncode(mFBAppRequestQueryInfo.giftTable);

					DebugLog("OnFBAppRequestsQuery, dataArray.Count="+filterDataArray.Count);
					// Only a non-empty list triggers CompletePendingAppRequests; the pack is
					// answered true either way, also when data is missing.
					if(filterDataArray.Count > 0)
					{
						CompletePendingAppRequests();
					}
				}
				
				CallAction( pack, true, state );
			}
		}
		
		private void OnFBAppRequestsDelete(FBResult result)
		{
			if(!string.IsNullOrEmpty(result.Error))
			{
				DebugLog("OnFBAppRequestsDelete Error : " + result.Error);
			}
			else
			{
				DebugLog("RequestID Deleted");
			}
		}
		
		/// <summary>
		/// A batch reply is a JSON array whose first element's body is itself a JSON string, so it
		/// is decoded twice. On success the Friends pack is not answered here; the reply to
		/// FBGetFriendsUID does that.
		/// </summary>
		private void OnFBGetFriends(FBResult result)
		{
			ListenPack pack = GetListenPack( (int) CallbackType.Friends );
			object state = pack == null ? null : pack.userData;

			mFBFriendsInfo = new FBFriendsInfo();

			DebugLog(result.Text);
			if (!string.IsNullOrEmpty (result.Error)) {
				mFBFriendsInfo.error = null;
				DebugLog("OnFBGetFriends Error : " + result.Error);
				CallAction (pack, false, state);
			}
			else {
				ArrayList batchArray = (ArrayList) MiniJSON.jsonDecode(result.Text);
				Hashtable batchResponseTable = (Hashtable)batchArray[0];
				Hashtable innerTable = (Hashtable)MiniJSON.jsonDecode( Utilities.LoadString(batchResponseTable["body"],string.Empty) );
				ArrayList dataArray = (ArrayList) innerTable["data"];
				mFBFriendsInfo.gameFriends = new FBFriends[dataArray != null ? dataArray.Count : 0];

				FillFriendsData(ref mFBFriendsInfo.gameFriends, dataArray);
				FBGetFriendsUID();
			}
		}
		
		/// <summary>
		/// info may arrive as a table from Java or as a JSON string from PostAPI, so both forms are
		/// accepted; only HasReward is used.
		/// </summary>
		private void OnFBAccountLinked(string arg)
		{
			DebugLog(arg);

			Hashtable tempHashtable = (Hashtable) MiniJSON.jsonDecode(arg);
			int resultCode = Utilities.LoadInt( tempHashtable["code"], 0 );

			if( resultCode == 1 )
			{
				DebugLog("FB Account Link Success");
				Hashtable infoHashTable;
				if((tempHashtable["info"].GetType() == typeof(Hashtable))){
					infoHashTable = (Hashtable)tempHashtable["info"];
				}else{
					infoHashTable = (Hashtable) MiniJSON.jsonDecode( Utilities.LoadString(tempHashtable["info"],string.Empty) );
				}
				bool hasReward = Utilities.LoadBool( infoHashTable["HasReward"], false );
				GalleTecPush.SetFirstFacebookSignInRewardFlag(hasReward);
			}
			else
			{
				DebugLog("FB Account Link Failed");	
			}
		}
		
		/// <summary>
		/// Matches each returned fbid to gameFriends by Facebook id and fills uid from the 9sid
		/// field; friends without a match keep an empty uid. On desktop info is the data string
		/// that DoPostAPI extracted, and the fallback text is an empty JSON array.
		/// </summary>
		private void OnFBGetFriendsUID(string arg)
		{
			DebugLog(arg);

			ListenPack pack = GetListenPack( (int) CallbackType.Friends );
			object state = pack == null ? null : pack.userData;

			Hashtable tempHashtable = (Hashtable) MiniJSON.jsonDecode(arg);
			int resultCode = Utilities.LoadInt( tempHashtable["code"], 0 );
			
			if( resultCode == 1 )
			{
				ArrayList infoArray = tempHashtable["info"] as ArrayList ?? (ArrayList) MiniJSON.jsonDecode(Utilities.LoadString(tempHashtable["info"], "[]"));
				for(int i = 0; i < infoArray.Count; i++)
				{
					Hashtable infoTable = (Hashtable) infoArray[i];
					string fbid = Utilities.LoadString( infoTable["fbid"], string.Empty );
					for(int j = 0; j < mFBFriendsInfo.gameFriends.Length; j++)
					{
						if (mFBFriendsInfo.gameFriends[j].id == fbid)
						{
							mFBFriendsInfo.gameFriends[j].uid = Utilities.LoadString(infoTable["9sid"],string.Empty);
							DebugLog ("Name : " + mFBFriendsInfo.gameFriends[j].name);
							DebugLog ("dalviTro UID : " + mFBFriendsInfo.gameFriends[j].uid);
							DebugLog ("FB ID : " + mFBFriendsInfo.gameFriends[j].id);
						}
					}
				}
				CallAction(pack, true, state) ;
			}
			else
			{
				CallAction(pack, false, state);
				DebugLog("FB Get Friends dalvitro UID Failed");	
			}
		}
		
		/// <summary>
		/// Replaces PurchaseInfo on every reply; on failure the info text becomes the error before
		/// the pack is answered false.
		/// </summary>
		private void OnGalleTecPurchase(string arg)
		{
			DebugLog(arg);

			ListenPack pack = GetListenPack( (int) CallbackType.Purchase );
			object state = pack == null ? null : pack.userData;

			Hashtable tempHashtable = (Hashtable) MiniJSON.jsonDecode(arg);
			int resultCode = Utilities.LoadInt( tempHashtable["code"], 0 );
			
			mPurchaseInfo = new PurchaseInfo();
			if( resultCode == 1 )
			{
				string info = Utilities.LoadString(tempHashtable["info"],string.Empty);
				mPurchaseInfo.diamond = int.Parse(info) ;
				mPurchaseInfo.orderID = Utilities.LoadString(tempHashtable["order"],string.Empty);
				mPurchaseInfo.price = Utilities.LoadString(tempHashtable["cash"],string.Empty);
				
				DebugLog("Purchase Success");
				CallAction(pack, true, state);			
			}
			else
			{
				mPurchaseInfo.error = Utilities.LoadString(tempHashtable["info"],string.Empty);
                CallAction(pack, false, state);	
				DebugLog("Purchase Failed");	
				DebugLog("Error : " + mPurchaseInfo.error);
			}
		}
		
		/// <summary>
		/// The CompleteAppRequests pack is removed first so a later query can send again. info is
		/// decoded from a string here, and its Gift list gives a Status for each Event id.
		/// </summary>
		private void OnCompletePendingAppRequests(string arg)
		{
			DebugLog(arg);

			Hashtable tempHashtable = (Hashtable) MiniJSON.jsonDecode(arg);

			ListenPack pack = GetListenPack( (int) CallbackType.CompleteAppRequests );
			if(pack != null)
			{
				pack.callNoAction();
			}

			int resultCode = Utilities.LoadInt(tempHashtable["code"],0);
			if(resultCode == 1)
			{
				Hashtable json = (Hashtable) MiniJSON.jsonDecode(Utilities.LoadString(tempHashtable["info"],string.Empty));
				ArrayList giftArray = (ArrayList) json["Gift"];
				for(int i = 0; i < giftArray.Count; i++)
				{
					Hashtable giftTable = (Hashtable) giftArray[i];
					string status = Utilities.LoadString(giftTable["Status"],string.Empty);
					switch(status)
					{
					// Statuses 200 and 731, like unknown ones, delete the FB request at once so it
					// is not sent again.
					case "200":
					case "731":
						FBAppRequesetsDelete(Utilities.LoadString(giftTable["Event"],string.Empty), null, null);
						break;
					case "500":
						string status500EventID = Utilities.LoadString(giftTable["Event"],string.Empty);
						// Counts 500 replies per event in PlayerPrefs: stored counts go 0 to 5
						// over five replies, and the sixth 500 reply finds 5 and deletes the
						// request; the count is not reset after that.
						int errorCount = PlayerPrefs.GetInt( status500EventID, 0 );
						if(errorCount >= 5)
						{
							DebugLog("Delete Unresolved Requests");
							FBAppRequesetsDelete(status500EventID, null, null);
						}
						else
						{
							PlayerPrefs.SetInt( status500EventID, errorCount + 1 ) ;
						}
						break;
					default:
						FBAppRequesetsDelete(Utilities.LoadString(giftTable["Event"],string.Empty), null, null);
						break;
					}
				}

				DebugLog("PendingAppRequests Completed");
			}
			else
			{
				DebugLog("Error : " + Utilities.LoadString(tempHashtable["info"],string.Empty));
			}
		}
		
		/// <summary>
		/// Reads pack.userData directly, so the InviteReward pack must exist. Progress and limits
		/// come from the Progress and Maximum tables, and info may arrive as a table or a JSON
		/// string.
		/// </summary>
		private void OnGalleTecInviteReward(string arg)
		{
			DebugLog(arg);

			ListenPack pack = GetListenPack( (int) CallbackType.InviteReward );
			object state = pack == null ? null : pack.userData;

			Hashtable tempHashtable = (Hashtable) MiniJSON.jsonDecode(arg);
			int resultCode = Utilities.LoadInt( tempHashtable["code"], 0 );
			
			if( resultCode == 1 )
			{
				Hashtable inviteInfo = new Hashtable();
				if((tempHashtable["info"].GetType() == typeof(Hashtable))){
					inviteInfo = (Hashtable)tempHashtable["info"];
				}else{
					inviteInfo = (Hashtable) MiniJSON.jsonDecode( Utilities.LoadString(tempHashtable["info"],string.Empty) );
				}

				DebugLog("Reward Data : " + inviteInfo);
				
				mInviteRewardInfo = new InviteRewardInfo();
				mInviteRewardInfo.totalRequest = Utilities.LoadInt( ((Hashtable) inviteInfo["Progress"])["Invitation"], 0 );
				mInviteRewardInfo.totalFriend = Utilities.LoadInt( ((Hashtable) inviteInfo["Progress"])["Valid"], 0 );
				mInviteRewardInfo.requestLimit = Utilities.LoadInt( ((Hashtable) inviteInfo["Maximum"])["Invitation"], 0 );
				mInviteRewardInfo.friendLimit = Utilities.LoadInt( ((Hashtable) inviteInfo["Maximum"])["Valid"], 0 );

				if(pack.userData != null)
				{
					string paraType = Utilities.LoadString( pack.userData, string.Empty );
					switch(paraType)
					{
					case "Request":
						mInviteRewardInfo.hasFriendReward = Utilities.LoadBool( inviteInfo["HasReward"], false );
						break;
					case "Invite":
						mInviteRewardInfo.hasInviteReward = Utilities.LoadBool( inviteInfo["HasReward"], false );
						break;
					}
				}

				CallAction(pack, true, state);	
			}
			else
			{
				mInviteRewardInfo.error = "Error";
				CallAction(pack, false, state);	
			}
		}

		/// <summary>
		/// Only the result code matters; nothing from info is kept.
		/// </summary>
		private void OnGalleTecLoginReward(string arg)
		{
			ListenPack pack = GetListenPack( (int) CallbackType.LoginReward );
			object state = pack == null ? null : pack.userData;
			
			mInviteRewardInfo = new InviteRewardInfo();
			Hashtable tempHashtable = (Hashtable) MiniJSON.jsonDecode(arg);
			int resultCode = Utilities.LoadInt( tempHashtable["code"], 0 );
			
			if( resultCode == 1 )
			{
				CallAction(pack, true, state);	
			}
			else
			{
				mInviteRewardInfo.error = "Error";
				CallAction(pack, false, state);	
			}
		}
		
		#region Notification Callback
		
		/// <summary>
		/// The info text is only logged; the result code alone picks success or failure.
		/// </summary>
		private void OnSendNotification(string arg)
		{
			DebugLog(arg);
			
			ListenPack pack = GetListenPack( (int) CallbackType.RefreshNotification );
			object state = pack == null ? null : pack.userData;

			Hashtable tempHashtable = (Hashtable) MiniJSON.jsonDecode(arg);
			int resultCode = Utilities.LoadInt( tempHashtable["code"], 0 );
			
			if( resultCode == 1 )
			{
				DebugLog("Send Info : " + Utilities.LoadString( tempHashtable["info"],string.Empty ));
				CallAction(pack, true, state);
			}
			else
			{
				CallAction(pack, false, state);
			}
		}
		
		/// <summary>
		/// Replaces the cached list with one Notification per Notices entry, mapping Reference,
		/// Sender, Name, Avatar, Content and Text; on failure the old list stays and only error
		/// changes.
		/// </summary>
		private void OnRefreshNotification(string arg)
		{
			DebugLog(arg);
			
			ListenPack pack = GetListenPack( (int) CallbackType.RefreshNotification );
			object state = pack == null ? null : pack.userData;
			
			Hashtable tempHashtable = (Hashtable) MiniJSON.jsonDecode(arg);
			int resultCode = Utilities.LoadInt( tempHashtable["code"], 0 );
			
			if( resultCode == 1 )
			{
				Hashtable infoHashTable = new Hashtable ();
				if((tempHashtable["info"].GetType() == typeof(Hashtable))){
					infoHashTable = (Hashtable)tempHashtable["info"];
				}else{
					infoHashTable = (Hashtable) MiniJSON.jsonDecode( Utilities.LoadString(tempHashtable["info"],string.Empty) );
				}

				ArrayList innerArray = (ArrayList) infoHashTable["Notices"];
				mNotificationInfo = new NotificationInfo(innerArray.Count);
				mNotificationInfo.error = string.Empty;
				
				for(int i = 0; i < mNotificationInfo.notifications.Length; i++)
				{
					Hashtable tempTable = (Hashtable) innerArray[i];
					mNotificationInfo.notifications[i] = new Notification();
					mNotificationInfo.notifications[i].id = Utilities.LoadString( tempTable["Reference"], string.Empty );
					mNotificationInfo.notifications[i].uid = Utilities.LoadString( tempTable["Sender"], string.Empty );
					mNotificationInfo.notifications[i].name = Utilities.LoadString( tempTable["Name"], string.Empty );
					mNotificationInfo.notifications[i].avatarURL = Utilities.LoadString( tempTable["Avatar"], string.Empty );
					mNotificationInfo.notifications[i].type = Utilities.LoadInt( tempTable["Content"], 0 );
					mNotificationInfo.notifications[i].content = Utilities.LoadString( tempTable["Text"], string.Empty );
				}
				
				CallAction(pack, true, state);
			}
			else
			{
				mNotificationInfo.error = Utilities.LoadString( tempHashtable["info"], string.Empty );
				CallAction(pack, false, state);
			}
		}
		
		/// <summary>
		/// Drops from the cached list every notification whose id is among the deleted IDs, so
		/// cached ids a, b, c with deleteIDs b leave a, c. The pack's userData must be a table
		/// holding a deleteIDs string array, the shape DeleteNotification builds.
		/// </summary>
		private void OnDeleteNotification(string arg)
		{
			DebugLog(arg);
			
			ListenPack pack = GetListenPack( (int) CallbackType.RefreshNotification );
			object state = pack == null ? null : pack.userData;
			
			Hashtable tempHashtable = (Hashtable) MiniJSON.jsonDecode(arg);
			int resultCode = Utilities.LoadInt( tempHashtable["code"], 0 );
			
			if( resultCode == 1 )
			{
				Hashtable deleteArgHashtable = (Hashtable) pack.userData;
				string[] deleteIDs = (string[]) deleteArgHashtable["deleteIDs"];

				List <Notification> tempNotificationList = new List<Notification>();
				tempNotificationList.AddRange(mNotificationInfo.notifications);
				tempNotificationList.RemoveAll(notification => Array.IndexOf(deleteIDs, notification.id) >= 0);
				
				mNotificationInfo.notifications = tempNotificationList.ToArray();
				
				DebugLog("Delete Notification Info : " + Utilities.LoadString( tempHashtable["info"],string.Empty ));
				CallAction(pack, true, state);
			}
			else
			{
				CallAction(pack, false, state);
			}
		}
		
		#endregion

		#region DailySignIn Callback
		
		/// <summary>
		/// Success is code 1. It fills the current item, whether signing is allowed, the next time,
		/// all times, three reward slots and the cumulative progress; on failure it resets only
		/// currentSignInInfo and error.
		/// </summary>
		private void OnSignIn(string arg)
		{
			DebugLog(arg);
			
			ListenPack pack = GetListenPack( (int) CallbackType.QuerySignIn );
			object state = pack == null ? null : pack.userData;
			
			Hashtable tempHashtable = (Hashtable) MiniJSON.jsonDecode(arg);

			int resultCode = Utilities.LoadInt( tempHashtable["code"], 0 );
			
			if( resultCode == 1 )
			{
				Hashtable infoHashtable = new Hashtable();
				if((tempHashtable["info"].GetType() == typeof(Hashtable))){
					infoHashtable = (Hashtable)tempHashtable["info"];
				}else{
					infoHashtable = (Hashtable) MiniJSON.jsonDecode( Utilities.LoadString(tempHashtable["info"],string.Empty) );
				}
				
				mDailySignInInfo.currentSignInInfo = new SignInInfo();
				if( !string.IsNullOrEmpty( Utilities.LoadString( infoHashtable["sign_itemid"],string.Empty ) ) )
				{
					mDailySignInInfo.currentSignInInfo.id = Utilities.LoadString( infoHashtable["sign_itemid"],string.Empty );
					mDailySignInInfo.currentSignInInfo.reward_Count = Utilities.LoadInt( infoHashtable["sign_itemnum"],0 );
					mDailySignInInfo.currentSignInInfo.status = true;
				}
				
				mDailySignInInfo.canSign = Utilities.LoadBool( infoHashtable["accept_sign"],false );
				mDailySignInInfo.nextTime = Utilities.LoadString( infoHashtable["next_time"],string.Empty );

				ArrayList tempArray = new ArrayList();
				// all_times may be a list already or a JSON string to decode.
				if((infoHashtable["all_times"].GetType() == typeof(ArrayList)))
				{
					tempArray = (ArrayList)infoHashtable["all_times"];
				}
				else{
					tempArray = (ArrayList) MiniJSON.jsonDecode( Utilities.LoadString(infoHashtable["all_times"],string.Empty) );
				}

				mDailySignInInfo.allTimes = new string[tempArray.Count];
				
				for(int i = 0; i < mDailySignInInfo.allTimes.Length; i++)
				{
					mDailySignInInfo.allTimes[i] = Utilities.LoadString( tempArray[i],string.Empty );
				}
				
				// Always three slots; for i = 0 the keys read are item_id1, item_num1 and
				// sign1_ok, for i = 2 item_id3, item_num3 and sign3_ok.
				mDailySignInInfo.signInInfos = new SignInInfo[3];
				
				for(int i = 0; i < mDailySignInInfo.signInInfos.Length; i++)
				{
					mDailySignInInfo.signInInfos[i] = new SignInInfo();
					mDailySignInInfo.signInInfos[i].id =  Utilities.LoadString( infoHashtable["item_id" +(i+1).ToString()],string.Empty );
					mDailySignInInfo.signInInfos[i].reward_Count = Utilities.LoadInt( infoHashtable["item_num" +(i+1).ToString()], 0 );
					mDailySignInInfo.signInInfos[i].status = Utilities.LoadBool( infoHashtable["sign" +(i+1).ToString() +"_ok" ], false );
				}

				mDailySignInInfo.totalSignInInfo = new TotalSignInInfo();
				mDailySignInInfo.totalSignInInfo.id = Utilities.LoadString( infoHashtable["long_id"],string.Empty );
				mDailySignInInfo.totalSignInInfo.reward_Count = Utilities.LoadInt( infoHashtable["long_num"],0 );
				mDailySignInInfo.totalSignInInfo.current_Count = Utilities.LoadInt( infoHashtable["sign_count"],0 );
				mDailySignInInfo.totalSignInInfo.target_Count = Utilities.LoadInt( infoHashtable["long_sum"],0 );
				
				mDailySignInInfo.error = string.Empty;
				CallAction(pack, true, state);
			}
			else
			{
				mDailySignInInfo.currentSignInInfo = new SignInInfo();
				mDailySignInInfo.error = Utilities.LoadString( tempHashtable["info"],string.Empty );
				DebugLog("Error : " + Utilities.LoadString( tempHashtable["info"],string.Empty ));
				CallAction(pack, false, state);
			}
		}
		
		/// <summary>
		/// info must be a JSON string here, since it is decoded directly; each list element may be
		/// a table or a JSON string. For j = 0 the keys read are dayitemid1 and giftnum1.
		/// </summary>
		private void OnQueryDailySignInReward(string arg)
		{
			DebugLog(arg);

			ListenPack pack = GetListenPack( (int) CallbackType.QuerySignIn );
			object state = pack == null ? null : pack.userData;
			
			Hashtable tempHashtable = (Hashtable) MiniJSON.jsonDecode(arg);
			int resultCode = Utilities.LoadInt( tempHashtable["code"], 0 );
			
			if( resultCode == 1 )
			{
				ArrayList tempArray = new ArrayList();
				tempArray = (ArrayList)MiniJSON.jsonDecode( Utilities.LoadString(tempHashtable["info"],string.Empty) );

				mDailySignInInfo.dailySignInRewards = new DailySignInReward[tempArray.Count][];

				for(int i = 0; i < mDailySignInInfo.dailySignInRewards.Length; i++)
				{
					Hashtable infoHashtable = new Hashtable();
					if((tempArray[i].GetType() == typeof(Hashtable))){
						infoHashtable = (Hashtable)tempArray[i];
					}else{
						infoHashtable = (Hashtable) MiniJSON.jsonDecode( Utilities.LoadString(tempArray[i],string.Empty) );
					}

					mDailySignInInfo.dailySignInRewards[i] = new DailySignInReward[3];
					for(int j = 0; j < 3; j++)
					{
						mDailySignInInfo.dailySignInRewards[i][j] = new DailySignInReward();
						mDailySignInInfo.dailySignInRewards[i][j].id =  Utilities.LoadString( infoHashtable["dayitemid" +(j+1).ToString()],string.Empty );
						mDailySignInInfo.dailySignInRewards[i][j].reward_Count = Utilities.LoadInt( infoHashtable["giftnum" +(j+1).ToString()],0 );
						mDailySignInInfo.dailySignInRewards[i][j].date = Utilities.LoadString( infoHashtable["signdate"],string.Empty );
					}
				}
				
				mDailySignInInfo.error = string.Empty;
				CallAction(pack, true, state);
			}
			else
			{
				mDailySignInInfo.error = Utilities.LoadString( tempHashtable["info"],string.Empty ) ;
				DebugLog("Error : " + mDailySignInInfo.error);
				CallAction(pack, false, state);
			}
		}
		
		/// <summary>
		/// info must be a JSON string whose list gives one cumulative reward per element; each
		/// element may be a table or a JSON string.
		/// </summary>
		private void OnQueryTotalSignInReward(string arg)
		{
			DebugLog(arg);

			ListenPack pack = GetListenPack( (int) CallbackType.QuerySignIn );
			object state = pack == null ? null : pack.userData;
			
			Hashtable tempHashtable = (Hashtable) MiniJSON.jsonDecode(arg);
			int resultCode = Utilities.LoadInt( tempHashtable["code"], 0 );
			
			if( resultCode == 1 )
			{
				ArrayList tempArray = new ArrayList();
				tempArray = (ArrayList)MiniJSON.jsonDecode( Utilities.LoadString(tempHashtable["info"],string.Empty) );

				mDailySignInInfo.totalSignInRewards = new TotalSignInReward[tempArray.Count];

				for(int i = 0; i < mDailySignInInfo.totalSignInRewards.Length; i++)
				{
					Hashtable infoHashtable = new Hashtable();
					if((tempArray[i].GetType() == typeof(Hashtable))){
						infoHashtable = (Hashtable)tempArray[i];
					}else{
						infoHashtable = (Hashtable) MiniJSON.jsonDecode( Utilities.LoadString(tempArray[i],string.Empty) );
					}
					
					mDailySignInInfo.totalSignInRewards[i] = new TotalSignInReward();
					mDailySignInInfo.totalSignInRewards[i].id = Utilities.LoadString( infoHashtable["itemid"],string.Empty );
					mDailySignInInfo.totalSignInRewards[i].reward_Count = Utilities.LoadInt( infoHashtable["itemnum"],0 );
					mDailySignInInfo.totalSignInRewards[i].target_Count = Utilities.LoadInt( infoHashtable["daysum"],0 );
				}
				
				mDailySignInInfo.error = string.Empty;
				CallAction(pack, true, state);
			}
			else
			{
				mDailySignInInfo.error = Utilities.LoadString( tempHashtable["info"],string.Empty ) ;
				DebugLog("Error : " + Utilities.LoadString( tempHashtable["info"],string.Empty ));
				CallAction(pack, false, state);
			}
		}
		
		#endregion
		
		/// <summary>
		/// The Reward field gives the count; the failure path writes error into the previous
		/// object.
		/// </summary>
		private void OnRecallReward(string arg)
		{
			DebugLog(arg);
			
			ListenPack pack = GetListenPack( (int) CallbackType.Recall );
			object state = pack == null ? null : pack.userData;
			
			Hashtable tempHashtable = (Hashtable) MiniJSON.jsonDecode(arg);
			int resultCode = Utilities.LoadInt( tempHashtable["code"], 0 );
			
			if( resultCode == 1 )
			{
				Hashtable infoHashtable = new Hashtable();

				if((tempHashtable["info"].GetType() == typeof(Hashtable))){
					infoHashtable = (Hashtable)tempHashtable["info"];
				}else{
					infoHashtable = (Hashtable) MiniJSON.jsonDecode( Utilities.LoadString(tempHashtable["info"],string.Empty) );
				}

				mRecallRewardInfo = new RecallRewardInfo();
				mRecallRewardInfo.reward_Count = Utilities.LoadInt( infoHashtable["Reward"], 0 );
				
				CallAction(pack, true, state);
			}
			else
			{
				mRecallRewardInfo.error = Utilities.LoadString( tempHashtable["info"],string.Empty );
				DebugLog("Error : " + Utilities.LoadString( tempHashtable["info"],string.Empty ));
				CallAction(pack, false, state);
			}
		}
		
		/// <summary>
		/// The first load after RegisterAdEvent is never shown and is reported as No Ad; later
		/// loads, started by ShowVideoAd, are shown at once. isFirstAd is cleared after the first
		/// event either way.
		/// </summary>
		private void OnVideoAdLoaded(object sender, EventArgs args)
		{
			if(rewardVideoAd.IsLoaded() == true && isFirstAd == false)
			{
				rewardVideoAd.Show();
			}
			else
			{
				ListenPack pack = GetListenPack( (int) CallbackType.VideoAdReward );
				object state = pack == null ? null : pack.userData;

				mVideoAdRewardInfo = new VideoAdRewardInfo();
				mVideoAdRewardInfo.error = "No Ad";
				CallAction(pack, false, state);
			}
			isFirstAd = false;
		}
		
		/// <summary>
		/// Any load failure rebuilds the ad info with the No Ad error before answering false.
		/// </summary>
		private void OnVideoAdFailedToLoad(object sender, EventArgs args)
		{
			ListenPack pack = GetListenPack( (int) CallbackType.VideoAdReward );
			object state = pack == null ? null : pack.userData;
			
			mVideoAdRewardInfo = new VideoAdRewardInfo();
			mVideoAdRewardInfo.error = "No Ad";
			CallAction(pack, false, state);
		}
		
		/// <summary>
		/// The reward type and amount come from the Google Mobile Ads Reward arguments.
		/// </summary>
		private void OnVideoAdRewarded(object sender, Reward args)
		{
			DebugLog("Video Ad Rewarded");
			ListenPack pack = GetListenPack( (int) CallbackType.VideoAdReward );
			object state = pack == null ? null : pack.userData;
			
			mVideoAdRewardInfo = new VideoAdRewardInfo();
			mVideoAdRewardInfo.hasReward = true;
			mVideoAdRewardInfo.type = args.Type;
			mVideoAdRewardInfo.count = args.Amount;
			CallAction(pack, true, state);
		}

		/// <summary>
		/// The three CPM replies share procCPMRewardInfo and differ only in the pack they answer
		/// and the log tag.
		/// </summary>
		private void OnCPMRewardInfoViaStore(string arg)
		{
			DebugLog("OnCPMRewardInfoViaStore=" + arg);

			ListenPack pack = GetListenPack( (int) CallbackType.CPMInfoViaStore );
			procCPMRewardInfo(arg, pack, "OnCPMRewardInfoViaStore, ");
		}

		private void OnCPMRewardInfo(string arg)
		{
			DebugLog("OnCPMRewardInfo=" + arg);
			
			ListenPack pack = GetListenPack( (int) CallbackType.CPMInfo );
			procCPMRewardInfo(arg, pack, "OnCPMRewardInfo, ");
		}

		/// <summary>
		/// The reward reply goes through the same parsing, so it rebuilds cpmInfos from a Rewards
		/// list and needs that shape.
		/// </summary>
		private void OnCPMGiftReward(string arg)
		{
			DebugLog("OnCPMGiftReward=" + arg);

			ListenPack pack = GetListenPack( (int) CallbackType.CPMReward );
			procCPMRewardInfo(arg, pack, "OnCPMGiftReward, ");
		}

		/// <summary>
		/// Success needs outer code 1, a non-empty info table and inner Code 200; then cpmInfos is
		/// rebuilt keyed by rewardid, and Hashtable.Add throws on a repeated rewardid. Every
		/// failure branch stores the raw info text as error and keeps the previous cpmInfos.
		/// </summary>
		private void procCPMRewardInfo(string arg, ListenPack pack, string logTag)
		{
			object state = pack == null ? null : pack.userData;

			Hashtable jsonTable = (Hashtable) MiniJSON.jsonDecode(arg);
			int resultCode = Utilities.LoadInt(jsonTable["code"],0);

			if(resultCode == 1)
			{
				Hashtable tempTable = new Hashtable();

				if((jsonTable["info"].GetType() == typeof(Hashtable))){
					tempTable = (Hashtable)jsonTable["info"];
				}else{
					tempTable = (Hashtable)MiniJSON.jsonDecode(Utilities.LoadString(jsonTable["info"], string.Empty));
				}
				
				if(tempTable != null && tempTable.Count > 0)
				{
					int innerResultCode = Utilities.LoadInt(tempTable["Code"],0);
					if(innerResultCode == 200)
					{
						ArrayList tempArray = (ArrayList)tempTable["Rewards"];
						mCPMRewardInfo = new CPMRewardInfo();
						foreach(Hashtable hashTable in tempArray)
						{
							CPMInfo info = new CPMInfo();
							info.rewardId = Utilities.LoadString(hashTable["rewardid"],string.Empty);
							info.rewardItemId = Utilities.LoadString(hashTable["itemid"],string.Empty);
							info.rewardNum = Utilities.LoadInt(hashTable["itemnum"],0);
							info.gotNum = Utilities.LoadInt(hashTable["usedcount"],0);
							info.maxNum = Utilities.LoadInt(hashTable["allcount"],0);
							info.expired = Utilities.LoadInt(hashTable["expired"],0);
							// A status of 1 gives true; any other value, or a missing one read as
							// 0, gives false.
							info.isActive = Utilities.LoadInt(hashTable["status"],0) == 1 ? true : false;
							info.adid = Utilities.LoadString(hashTable["adid"],string.Empty);

							mCPMRewardInfo.cpmInfos.Add(info.rewardId, info);
						}
						CallAction(pack, true, state);
					}
					else
					{
						mCPMRewardInfo.error = Utilities.LoadString(jsonTable["info"],string.Empty);
						DebugLog(logTag +"Error : " + Utilities.LoadString( jsonTable["info"],string.Empty ));
						CallAction(pack, false, state);
					}
				}
				else
				{
					mCPMRewardInfo.error = Utilities.LoadString(jsonTable["info"],string.Empty);
					DebugLog(logTag +"Error : " + Utilities.LoadString( jsonTable["info"],string.Empty ));
					CallAction(pack, false, state);
				}
			}
			else
			{
				mCPMRewardInfo.error = Utilities.LoadString(jsonTable["info"],string.Empty);
				DebugLog(logTag +"Error : " + Utilities.LoadString( jsonTable["info"],string.Empty ));
                CallAction(pack, false, state);
			}
		}

		/// <summary>
		/// Same checks as the CPM parser (code 1, non-empty info, inner Code 200); questInfos is
		/// rebuilt from Jobs keyed by Event, where a repeated Event throws, and hasReward comes
		/// from HasReward.
		/// </summary>
		private void OnQuestRewardInfo(string arg)
		{
			DebugLog("OnQuestRewardInfo=" + arg);

			ListenPack pack = GetListenPack( (int) CallbackType.QuestInfo );
			object state = pack == null ? null : pack.userData;
			
			Hashtable jsonTable = (Hashtable) MiniJSON.jsonDecode(arg);
			int resultCode = Utilities.LoadInt(jsonTable["code"],0);
			
			if(resultCode == 1)
			{
				Hashtable tempTable = new Hashtable();

				if((jsonTable["info"].GetType() == typeof(Hashtable))){
					tempTable = (Hashtable)jsonTable["info"];
				}else{
					tempTable = (Hashtable) MiniJSON.jsonDecode(Utilities.LoadString(jsonTable["info"], string.Empty));
				}
				
				if(tempTable != null && tempTable.Count > 0)
				{
					int innerResultCode = Utilities.LoadInt(tempTable["Code"],0);
					if(innerResultCode == 200)
					{
						ArrayList tempArray = (ArrayList)tempTable["Jobs"];
						mQuestRewardInfo = new QuestRewardInfo();
						foreach(Hashtable hashTable in tempArray)
						{
							QuestInfo info = new QuestInfo();
							info.questId = Utilities.LoadString(hashTable["Event"],string.Empty);
							info.targetTimes = Utilities.LoadInt(hashTable["Qualification"],0);
							info.doneTimes = Utilities.LoadInt(hashTable["Progress"],0);
							
							mQuestRewardInfo.questInfos.Add(info.questId, info);
						}
						mQuestRewardInfo.hasReward = Utilities.LoadBool(tempTable["HasReward"], false);
						CallAction(pack, true, state);
					}
					else
					{
						mQuestRewardInfo.error = Utilities.LoadString(jsonTable["info"],string.Empty);
						DebugLog("OnQuestRewardInfo Error : " + Utilities.LoadString( jsonTable["info"],string.Empty ));
						CallAction(pack, false, state);
					}
				}
				else
				{
					mQuestRewardInfo.error = Utilities.LoadString(jsonTable["info"],string.Empty);
					DebugLog("OnQuestRewardInfo Error : " + Utilities.LoadString( jsonTable["info"],string.Empty ));
					CallAction(pack, false, state);
				}
			}
			else
			{
				mQuestRewardInfo.error = Utilities.LoadString(jsonTable["info"],string.Empty);
				DebugLog("OnQuestRewardInfo Error : " + Utilities.LoadString( jsonTable["info"],string.Empty ));
				CallAction(pack, false, state);
			}
		}
		
		/// <summary>
		/// Same checks as OnQuestRewardInfo, but it only refreshes hasReward and keeps the existing
		/// questInfos.
		/// </summary>
		private void OnQuestReward(string arg)
		{
			DebugLog("OnQuestReward=" + arg);

			ListenPack pack = GetListenPack( (int) CallbackType.QuestReward );
			object state = pack == null ? null : pack.userData;
			
			Hashtable jsonTable = (Hashtable) MiniJSON.jsonDecode(arg);
			int resultCode = Utilities.LoadInt(jsonTable["code"],0);
			if(resultCode == 1)
			{
				Hashtable tempTable = new Hashtable();

				if((jsonTable["info"].GetType() == typeof(Hashtable))){
					tempTable = (Hashtable)jsonTable["info"];
				}else{
					tempTable = (Hashtable) MiniJSON.jsonDecode(Utilities.LoadString(jsonTable["info"], string.Empty));
				}
				
				if(tempTable != null && tempTable.Count > 0)
				{
					int innerResultCode = Utilities.LoadInt(tempTable["Code"],0);
					if(innerResultCode == 200)
					{
						if(mQuestRewardInfo == null)
						{
							mQuestRewardInfo = new QuestRewardInfo();
						}
						mQuestRewardInfo.hasReward = Utilities.LoadBool(tempTable["HasReward"], false);
						CallAction(pack, true, state);
					}
					else
					{
						mQuestRewardInfo.error = Utilities.LoadString(jsonTable["info"],string.Empty);
						DebugLog("OnQuestReward Error : " + Utilities.LoadString( jsonTable["info"],string.Empty ));
						CallAction(pack, false, state);
					}
				}
				else
				{
					mQuestRewardInfo.error = Utilities.LoadString(jsonTable["info"],string.Empty);
					DebugLog("OnQuestReward Error : " + Utilities.LoadString( jsonTable["info"],string.Empty ));
					CallAction(pack, false, state);
				}
			}
			else
			{
				mQuestRewardInfo.error = Utilities.LoadString(jsonTable["info"],string.Empty);
				DebugLog("OnQuestReward Error : " + Utilities.LoadString( jsonTable["info"],string.Empty ));
                CallAction(pack, false, state);
			}
		}
		
		/// <summary>
		/// Code 1 sets IsIAPInitialized before answering true.
		/// </summary>
		private void OniOSIAPInit(string arg)
		{
			DebugLog(arg);
			
			ListenPack pack = GetListenPack( (int) CallbackType.IOSIAPInit );
			object state = pack == null ? null : pack.userData;
			
			Hashtable tempHashtable = (Hashtable) MiniJSON.jsonDecode(arg);
			int resultCode = Utilities.LoadInt( tempHashtable["code"], 0 );
			
			if( resultCode == 1 )
			{
				IsIAPInitialized = true;
				CallAction(pack, true, state);
			}
			else
			{
				CallAction(pack, false, state);
			}
		}
		
		/// <summary>
		/// The app link reply is only logged.
		/// </summary>
		private void OniOSAppLink(string arg)
		{
			DebugLog(arg);
		}
		#endregion
		
		#region Private Methods
		
		/// <summary>
		/// friendsInfo must already be sized to friendsArray.Count; each element may be a table or
		/// a JSON string and must contain picture.data.url. A null array leaves friendsInfo
		/// untouched.
		/// </summary>
		private void FillFriendsData(ref FBFriends[] friendsInfo, ArrayList friendsArray)
		{
			if(friendsArray != null)
			{
				for(int i = 0; i < friendsArray.Count; i++)
				{
					Hashtable innerTable = new Hashtable();
					if((friendsArray[i].GetType() == typeof(Hashtable))){
						innerTable = (Hashtable)friendsArray[i];
					}else{
						innerTable = (Hashtable) MiniJSON.jsonDecode( Utilities.LoadString(friendsArray[i],string.Empty) );
					}
					
					friendsInfo[i] = new FBFriends();
					friendsInfo[i].id = Utilities.LoadString(innerTable["id"],string.Empty);
					friendsInfo[i].name = Utilities.LoadString(innerTable["name"],string.Empty);
					Hashtable tempTable = (Hashtable) innerTable["picture"];
					Hashtable dataTable = (Hashtable) tempTable["data"];
					friendsInfo[i].avatarURL = Utilities.LoadString(dataTable["url"],string.Empty);
					
					DebugLog("Index : " + i);
					DebugLog("Friends ID : " + friendsInfo[i].id);
					DebugLog("Friends Name : " + friendsInfo[i].name);
					DebugLog("Friends URL : " + friendsInfo[i].avatarURL);
				}
			}
		}
		
		#endregion

		/// <summary>
		/// Freezes game time while FB UI hides the game and sets it back to 1 when the game shows
		/// again; a different timeScale set earlier is not restored.
		/// </summary>
		private void OnHideUnity(bool isGameShown)
		{
			DebugLog("OnHideUnity : " + isGameShown);
			if(!isGameShown)
			{
				Time.timeScale = 0;
			}
			else
			{
				Time.timeScale = 1;
			}
		}
		
		/// <summary>
		/// Handlers pass the pack they looked up, which may be null when no caller is waiting;
		/// callAction then unregisters it before invoking its callback.
		/// </summary>
		private void CallAction(ListenPack pack, bool isSuccess, object userData)
		{
			if (pack != null) {
				pack.callAction (isSuccess, userData);
			}
		}
		
		/// <summary>
		/// Runs the request as a coroutine on the singleton, so the reply reaches callBack later,
		/// on Unity's main thread.
		/// </summary>
		private void PostAPI(string apiUrl, IEnumerable<KeyValuePair<string,string>> apiForm, OnApiCallback callBack)
		{
			StartCoroutine(Instance().DoPostAPI(apiUrl, apiForm, callBack));
		}
		
		/// <summary>
		/// Posts the fields as a form and turns every reply into {code, info} JSON, the shape Java
		/// replies use, so one On* handler serves both. code 1 means success, an HTTP status other
		/// than 200 gives -99 with info Error, and a transport error keeps the GetResponseCode
		/// value with empty info.
		/// </summary>
		IEnumerator DoPostAPI(string apiUrl, IEnumerable<KeyValuePair<string,string>> apiForm, OnApiCallback callBack)
		{
			WWWForm form = new WWWForm ();
			// Repeated keys in apiForm become repeated form fields, which the list-based callers
			// rely on.
			foreach (KeyValuePair<string,string> post_arg in apiForm) {
				form.AddField(post_arg.Key, post_arg.Value);
			}
			WWW w = new WWW (apiUrl, form);
			// Polls every 10 ms and stops early on an error, so the result check below sees either
			// a finished request or an error.
			while (!w.isDone && w.error == null) {
				yield return new WaitForSeconds (0.01f);
			}
			
			string jsonInfo = string.Empty;
			int code = Utilities.GetResponseCode(w);
			
			if(w.error == null )
			{
				if(w.isDone == true && code == 200)
				{
					// The conversion reply counts as success without checking its content; info is
					// its data value as text.
					if (apiUrl == "http://api.gamebackend.example/Facebook/Identity/Converter")
					{
						code = 1;
						Hashtable tempTable = (Hashtable) MiniJSON.jsonDecode(w.text);
						jsonInfo = Utilities.LoadString(tempTable["data"],string.Empty);
					}
					else if(apiUrl == "http://api.gamebackend.example/SignBook/Signin" || apiUrl == "http://api.gamebackend.example/SignBook/GetStatus")
					{
						// These replies use a lowercase code with 1 for success and message for
						// errors, so {code: 0, message: x} becomes code 0 with info x.
						Hashtable tempTable = (Hashtable) MiniJSON.jsonDecode(w.text);
						int tempCode = Utilities.LoadInt(tempTable["code"],0);
						if(tempCode != 1)
						{
							code = tempCode;
							jsonInfo = Utilities.LoadString(tempTable["message"],string.Empty);
						}
						else
						{
							code = 1;
							jsonInfo = w.text;
						}
					}
					
					else if(
						apiUrl == "http://api.gamebackend.example/Dalsarex/Job/Daily/Inquire" ||
						apiUrl == "http://api.gamebackend.example/Dalsarex/Job/Daily/Register" ||
						apiUrl == "http://api.gamebackend.example/Dalsarex/Facebook/Login" ||
						apiUrl == "http://api.gamebackend.example/Dalsarex/Friend/Invitation" ||
						apiUrl == "http://api.gamebackend.example/Dalsarex/Friend/Recall" ||
						apiUrl == "http://api.gamebackend.example/Dalsarex/Notice/Send" ||
						apiUrl == "http://api.gamebackend.example/Dalsarex/Notice/Retrieve" ||
						apiUrl == "http://api.gamebackend.example/Dalsarex/Notice/Remove"
						)
					{
						// These replies use Code 200 and Exception, so Code 500 with Exception x
						// becomes code 500 with info x, while Code 200 becomes code 1 with the
						// whole body as info.
						Hashtable tempTable = (Hashtable) MiniJSON.jsonDecode(w.text);
						int tempCode = Utilities.LoadInt(tempTable["Code"],0);
						if(tempCode != 200)
						{
							code = tempCode;
							jsonInfo = Utilities.LoadString(tempTable["Exception"],string.Empty);
						}
						else
						{
							code = 1;
							jsonInfo = w.text;
						}
					}
					
					else
					{
						// Any other URL counts as success whenever HTTP is 200; the CPM replies
						// land here and their handler checks the inner Code itself.
						code = 1;
						jsonInfo = w.text;
					}
				}
				else
				{
					code = -99;
					jsonInfo = "Error";
				}
			}
			
			Hashtable jsonTable = new Hashtable();
			jsonTable.Add("code", code);
			jsonTable.Add("info",jsonInfo);
			// info is stored as text inside the JSON, which is why handlers decode info again when
			// it is not already a table.
			string tempJson = MiniJSON.jsonEncode(jsonTable);
			callBack(tempJson);
		}
	}
}
