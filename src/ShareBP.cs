/*
 * Drives third-party sign-in and sharing and stores the signed-in user's id, nickname, gender,
 * avatar URL and location in public fields. Start connects ShareSDK's callbacks, so Auth and
 * IsAuthed need Start to have run first. A ShareSDK sign-in either authorizes or, when already
 * authorized, fetches the profile; both callbacks go through FillSdkUserInfo, which sends the
 * role-login message. GalleTec sign-in takes its own path through OnGalleTecAuth. Screenshot and
 * text shares pass through DoShare, and their result is stored in shareResult and reported to
 * GameManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using cn.sharesdk.unity3d;
using JalraVio;
using cn;
using cn.sharesdk;

/// <summary>
/// Persistent singleton wrapping ShareSDK and GalleTec for sign-in and sharing. Whichever instance
/// ran Awake last becomes the one getInstance returns.
/// </summary>
public class ShareBP : MonoBehaviour {
	private int reqID;
	private ShareSDK ssdk;
	/// <summary>
	/// Set to Begin when a share starts and overwritten by ShareResultHandler, so callers can poll
	/// it for the outcome.
	/// </summary>
	public ResponseState shareResult;
	
	private static ShareBP _instance;
	/// <summary>
	/// Overwritten by each successful sign-in, from either the ShareSDK or the GalleTec path.
	/// </summary>
	public string sdkUid;
	public string sdkNickname;
	public int sdkGender;
	public string sdkHeadUrl;
	public string sdkLocation;
	
	public static ShareBP getInstance()
	{
		return _instance;
	}
	
	/// <summary>
	/// Destroys the GameObject of the current instance; does nothing when no instance has been set.
	/// </summary>
	public static void Clean()
	{
		if(_instance != null)
			Destroy(_instance.gameObject);
	}
	
	void Awake(){
		_instance = this;
		// Keeps this object alive across scene loads, so sign-in data survives into later scenes.
		DontDestroyOnLoad(this.gameObject);
	}
	
	// Use this for initialization
	void Start () {
		// The ShareSDK component must sit on this same GameObject. Each SDK callback is routed to
		// one handler below.
		ssdk = this.gameObject.GetComponent<ShareSDK>();
		ssdk.authHandler = new ShareSDK.EventHandler(AuthResultHandler);
		ssdk.shareHandler = new ShareSDK.EventHandler(ShareResultHandler);
		ssdk.showUserHandler = new ShareSDK.EventHandler(GetUserInfoResultHandler);
		ssdk.getFriendsHandler = new ShareSDK.EventHandler(GetFriendsResultHandler);
		ssdk.followFriendHandler = new ShareSDK.EventHandler(FollowFriendResultHandler);
	}
	
	// 判断是否已经授权
	public bool IsAuthed(PlatformType sharePlatform)
	{
		// Unknown returns false at once without asking the SDK.
		if (sharePlatform == PlatformType.Unknown) {
			return false;
		}
		return ssdk.IsAuthorized(sharePlatform);
	}
	
	/// <summary>
	/// Auth the specified sharePlatform.
	/// </summary>
	/// <param name='sharePlatform'>
	/// Share platform (你所要授权的平台 ).
	/// </param>
	public bool Auth(PlatformType sharePlatform)
	{
		// When WeChat's client check fails, an error dialog is shown and false is returned before
		// the loading layer opens.
		if (sharePlatform == PlatformType.WeChat && !ssdk.IsClientValid(sharePlatform)) {
			MessageServerError errArg = MessageArgsFactory.CreateSrvErrorArg("tip_wechat_error0");
			GameManager.DynamicWin.ShowServerModule(errArg);
			return false;
		}
		// Both handlers close this loading layer by calling CloseLoadingModule. If already
		// authorized, only the profile is fetched; otherwise authorization is requested. The true
		// return means a request was sent, not that it succeeded.
		GameManager.DynamicWin.DisplaySecondLayer(true);
		if (ssdk.IsAuthorized(sharePlatform)) {
			ssdk.GetUserInfo(sharePlatform);
		} else {
			ssdk.Authorize(sharePlatform);
		}
		return true;
	}
	
	//退出授权
	public void QuitAuth(PlatformType sharePlatform)
	{
		ssdk.CancelAuthorize(sharePlatform);
	}
	
	public void AuthFoo()
	{
		// Fills the SDK fields with fixed values and sends a WeChat-tagged role login without
		// contacting ShareSDK.
		GalleTec.UserInfo userInfo = JalraVio.GalleTec.GetUserInfo();
		userInfo.uid = "1000016_1000";
		// do send
		this.sdkUid = "1000016_1000";
		this.sdkHeadUrl = "http://avatar.example/test_user.png";
		this.sdkNickname = "testuser";
		this.sdkLocation = "Test City";
		this.sdkGender = 1;
		Message_Login.SendRoleLoginMessage(sdkUid, string.Empty, true, LoginSubType.Wechat);
	}
	
//share pic
	public void SharePic(PlatformType sharePlatform)
	{
		// Passing null text tells DoShare to share the screenshot that Capture is producing.
		shareResult = ResponseState.Begin; 
		CaptureCam.getInstance().Capture();
		StartCoroutine(DoShare(sharePlatform, null));
	}
	
	public void ShareText(PlatformType sharePlatform, string text)
	{
		shareResult = ResponseState.Begin;
		StartCoroutine(DoShare(sharePlatform, text));
	}
	
	IEnumerator DoShare(PlatformType sharePlatform, string text)
	{
		bool isPic = false;
		// Only null selects picture mode; an empty string is shared as text. Picture mode checks
		// the capture flag every 0.5 s until it is set. A text share has no yield, so it runs to
		// the end inside StartCoroutine.
		if (text == null) {
			isPic = true;
			while (!CaptureCam.getInstance().isCaptureDone) {
				yield return new WaitForSeconds(0.5f);
			}
		}
		string path = GlobalConstant.SCREENSHOT_FOLDER + "ScreenShot.png";
		ShareContent content = new ShareContent();
		if (isPic) {
			content.SetImagePath(path);
			content.SetShareType(ContentType.Image);
			content.SetText(ConfigDataModel.getInstance().GetBpWordById("tip_share_content_android"));
		} else {
			content.SetShareType(ContentType.Text);
			content.SetText(text);
		}
		// Title and description both use the same localized word.
		content.SetTitle(ConfigDataModel.getInstance().GetBpWordById("tip_share_title"));
		content.SetDesc(ConfigDataModel.getInstance().GetBpWordById("tip_share_title"));
		content.SetUrl("http://dalsarex3d.brivonex.com");
		content.SetSite("brivonex");
		ssdk.ShareContent(sharePlatform, content);
	}
	
	void FillSdkUserInfo(PlatformType type, Hashtable result)
	{
		sdkUid = (string) result["sdk_uid"];
		sdkNickname = (string) result["sdk_nickname"];
		// Gender is swapped: 0 becomes 1, 1 becomes 0, and any other value (for example 2) is
		// kept.
		sdkGender = System.Convert.ToInt32(result["sdk_gender"]);
		sdkHeadUrl = string.Empty;
		sdkLocation = string.Empty;
		if (sdkGender == 0) {
			sdkGender = 1;
		} else if (sdkGender == 1) {
			sdkGender = 0;
		}
		if (type == PlatformType.SinaWeibo) {
			sdkHeadUrl = (string)result["avatar_large"];
			sdkLocation = (string)result["location"];
		} else if (type == PlatformType.QQ) {
			sdkHeadUrl = (string)result["figureurl_qq_2"];
			// The Hashtable indexer returns null for a missing key. Concatenating null strings
			// gives "", so a missing province and city leave just " ".
			sdkLocation = (string)result["province"] + " " + (string)result["city"];
		} else if (type == PlatformType.WeChat) {
			sdkHeadUrl = (string)result["headimgurl"];
			// Drops the last character of the WeChat avatar URL and appends 132; for example
			// ".../0" becomes ".../132".
			sdkHeadUrl = sdkHeadUrl.Substring(0, sdkHeadUrl.Length - 1) + 132;
			sdkLocation = (string)result["province"] + " " + (string)result["city"];
		}
		//gender 0：女；1：男；2：无
		sdkUid = WWW.UnEscapeURL(sdkUid);
		sdkNickname = WWW.UnEscapeURL(sdkNickname);
		sdkHeadUrl = WWW.UnEscapeURL(sdkHeadUrl);
		sdkLocation = WWW.UnEscapeURL(sdkLocation);		
		// The login message is sent only for these three platforms. Any other type fills the
		// fields but sends nothing.
		if (type == PlatformType.SinaWeibo) {
			Message_Login.SendRoleLoginMessage(sdkUid, string.Empty, true, LoginSubType.SinaWeibo);
		} else if (type == PlatformType.QQ) {
			Message_Login.SendRoleLoginMessage(sdkUid, string.Empty, true, LoginSubType.QQ);
		} else if (type == PlatformType.WeChat) {
			Message_Login.SendRoleLoginMessage(sdkUid, string.Empty, true, LoginSubType.Wechat);
		}
	}
	
	/// <summary>
	/// On success, also saves the platform type as an int in PlayerPrefs. On failure, shows a
	/// localized error with the SDK error code for the three known platforms. Cancel shows nothing.
	/// Every state closes the loading view and clears LoginScene's isAuthing flag.
	/// </summary>
	void AuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
	{
		if (state == ResponseState.Success) {
			FillSdkUserInfo(type, result);
			PlayerPrefs.SetInt(GlobalConstant.PLAY_PREF_AUTH_TYPE, (int)type);
			PlayerPrefs.Save();
		} else if (state == ResponseState.Fail) {
			if (type == PlatformType.WeChat) {
				string msg = ConfigDataModel.getInstance().GetBpWordById("tip_wechat_error1") + " code=" + result["error_code"];
				MessageServerError errArg = MessageArgsFactory.CreateSrvErrorArg(msg);
				GameManager.DynamicWin.ShowServerModule(errArg);
			}
			else if (type == PlatformType.QQ) {
				string msg = ConfigDataModel.getInstance().GetBpWordById("tip_qq_error1") + " code=" + result["error_code"];
				MessageServerError errArg = MessageArgsFactory.CreateSrvErrorArg(msg);
				GameManager.DynamicWin.ShowServerModule(errArg);
			}
			else if (type == PlatformType.SinaWeibo) {
				string msg = ConfigDataModel.getInstance().GetBpWordById("tip_weibo_error1") + " code=" + result["error_code"];
				MessageServerError errArg = MessageArgsFactory.CreateSrvErrorArg(msg);
				GameManager.DynamicWin.ShowServerModule(errArg);
			}
		} else if (state == ResponseState.Cancel) {
		}
		GameManager.DynamicWin.CloseLoadingModule();		
		LoginScene.getInstance().isAuthing = false;
	}
	
	/// <summary>
	/// Same outcome handling as AuthResultHandler, but a successful profile fetch does not write
	/// the platform type to PlayerPrefs.
	/// </summary>
	void GetUserInfoResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
	{
		if (state == ResponseState.Success) {
			FillSdkUserInfo(type, result);
		} else if (state == ResponseState.Fail) {
			if (type == PlatformType.WeChat) {
				string msg = ConfigDataModel.getInstance().GetBpWordById("tip_wechat_error1") + " code=" + result["error_code"];
				MessageServerError errArg = MessageArgsFactory.CreateSrvErrorArg(msg);
				GameManager.DynamicWin.ShowServerModule(errArg);
			}
			else if (type == PlatformType.QQ) {
				string msg = ConfigDataModel.getInstance().GetBpWordById("tip_qq_error1") + " code=" + result["error_code"];
				MessageServerError errArg = MessageArgsFactory.CreateSrvErrorArg(msg);
				GameManager.DynamicWin.ShowServerModule(errArg);
			}
			else if (type == PlatformType.SinaWeibo) {
				string msg = ConfigDataModel.getInstance().GetBpWordById("tip_weibo_error1") + " code=" + result["error_code"];
				MessageServerError errArg = MessageArgsFactory.CreateSrvErrorArg(msg);
				GameManager.DynamicWin.ShowServerModule(errArg);
			}
		} else if (state == ResponseState.Cancel) {
		
		}
		GameManager.DynamicWin.CloseLoadingModule();
		LoginScene.getInstance().isAuthing = false;
	}
	
	/// <summary>
	/// Success and failure are both reported to GameManager. Cancel only logs, leaving shareResult
	/// at Cancel.
	/// </summary>
	void ShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
	{
		Debug.Log("dev ShareResultHandler " + state);
		shareResult = state;
		if (state == ResponseState.Success)
		{
			UnityEngine.Debug.Log("share successfully - share result :");
			GameManager.ShareResultOk();
		}
		else if (state == ResponseState.Fail)
		{	
			UnityEngine.Debug.Log ("fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);
			GameManager.ShareFail();
		}
		else if (state == ResponseState.Cancel) 
		{
			UnityEngine.Debug.Log ("cancel !");
		}
	}
	
	/// <summary>
	/// Friend-list and follow results are only printed to the log.
	/// </summary>
	void GetFriendsResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
	{
	    if (state == ResponseState.Success)
        {
            print ("get friend list result :");
            print (MiniJSON.jsonEncode(result));
        }
        else if (state == ResponseState.Fail)
        {	
            print ("fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);
        }
        else if (state == ResponseState.Cancel) 
        {
            print ("cancel !");
        }
	}
	
	void FollowFriendResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
	{
	    if (state == ResponseState.Success)
        {
            print ("Follow friend successfully !");
        }
        else if (state == ResponseState.Fail)
        {	
            print ("fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);
        }
        else if (state == ResponseState.Cancel) 
        {
            print ("cancel !");
        }
	}
	public void GalleTecLogin()
	{
		// The loading layer opened here is closed at the top of OnGalleTecAuth.
		GameManager.DynamicWin.DisplaySecondLayer(true);
		GalleTec.GalletecAuth(OnGalleTecAuth, null);
	}
    
	/// <summary>
	/// The loading view closes before the result is checked. On failure the error dialog's retry
	/// calls GalleTecLogin again.
	/// </summary>
	void OnGalleTecAuth(bool isSuccess, System.Object userData)
	{
		GameManager.DynamicWin.CloseLoadingModule();
		GalleTec.UserInfo userInfo = GalleTec.GetUserInfo();
		if (isSuccess) {
            // Unlike FillSdkUserInfo, gender is copied unchanged here.
            sdkUid = userInfo.uid;
            sdkNickname = userInfo.name;
            sdkGender = userInfo.gender;
            sdkHeadUrl = userInfo.avatarURL;
            sdkLocation = userInfo.country;		
			
			sdkUid = WWW.UnEscapeURL(sdkUid);
			sdkNickname = WWW.UnEscapeURL(sdkNickname);
			sdkHeadUrl = WWW.UnEscapeURL(sdkHeadUrl);
			sdkLocation = WWW.UnEscapeURL(sdkLocation);	
            GalleTec.DebugLog("uid=" + sdkUid + ", headurl=" + sdkHeadUrl + ", nickName=" + sdkNickname + ", location=" + sdkLocation + ", gender=" + sdkGender);
			
			// GalleTec logins are sent with LoginSubType.None.
			Message_Login.SendRoleLoginMessage(sdkUid, string.Empty, true, LoginSubType.None);
		} else {
			MessageServerError msgErrArg = MessageArgsFactory.CreateSrvErrorArg("galletec_login_failed", GalleTecLogin);
			GameManager.DynamicWin.ShowServerModule(msgErrArg);
		}
	}
    
	public void GalleTecFBFeed(string text, string picUrl, GameObject go, bool shouldPopTip = true)
	{
		// Removes any tip message on screen first, so a repeat call from the confirm dialog does
		// not stack tips.
		LuaCavManager.PopCavNode(UIRootType.TipMessage);
		GalleTec.FBLoginInfo info = GalleTec.GetFBLoginInfo();
		// Posts when the Facebook session is logged in or when the prompt is suppressed. The
		// confirm button calls this method again with shouldPopTip false, so the second call posts
		// without asking again.
		if (info.isLoggedIn || !shouldPopTip) {
			GalleTec.FBFeedContent content = new GalleTec.FBFeedContent();
			content.link = "http://www.dalvitro.com/LT";
			content.linkName = "冷兔快跑";
			content.linkCaption = string.Empty;
			content.picture = picUrl;
			content.mediaSource = string.Empty;
			// Removes only these two colour tags and their closing tag; other rich-text tags stay.
			// For example, "<color=#e33d48>5</color> pts" becomes "5 pts".
			text = text.Replace("<color=#e33d48>", string.Empty);
			text = text.Replace("<color=#3d3dff>", string.Empty);
			text = text.Replace("</color>", string.Empty);
	        content.linkDescription = text;
			GalleTec.FBFeed(content, OnGalleTecFBFeed);
		} else {
			string msg = ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("invite_title_27"));
			MessageNormalConfirm normalArg = MessageArgsFactory.CreateNormalConfirmArg(msg, 
				delegate {
					GalleTecFBFeed(text, picUrl, go, false);
				},
				delegate {
					// Cancelling makes the caller's share button show again through OpenShareBtn.
					this.OpenShareBtn(go, true);
				}
			);
			LuaCavManager.PushCavNode(UIRootType.TipMessage, normalArg);
		}
	}
	
	private void OpenShareBtn(GameObject go, bool shouldOpen)
	{
		LuaCavManager.PopCavNode(1);
		// DontRequireReceiver lets the call pass without error when go has no ShowShareBtn method.
		go.SendMessage("ShowShareBtn", shouldOpen, SendMessageOptions.DontRequireReceiver);
	}
	
	void OnGalleTecFBFeed(bool isSuccess, System.Object userData)
	{
		if (isSuccess) {
			GalleTec.FBFeedInfo feedInfo = GalleTec.GetFBFeedInfo();
            GalleTec.DebugLog("share success");
			GameManager.ShareResultOk();
			// When the user was not already logged in to Facebook before the feed, the player icon
			// is set to the GalleTec avatar URL.
			if (!feedInfo.wasLoggedIn) {
				GalleTec.UserInfo userInfo = GalleTec.GetUserInfo();
				// set icon url
				Message_Player.SendPlayerIconMessage("1|" + userInfo.avatarURL);
			}
            // A successful post also turns off the result screen's share button and asks
            // GalleTecPush for the daily Facebook quest reward.
            RaceResultView.ShareButtonState(false);
			GalleTecPush.DoDailyQuestReward("Job.Daily.Facebook.Wall", true);
        } else {
            GalleTec.DebugLog("share fail");
            GameManager.ShareFail();
        }
	}
}
