/*
 * Drives the level-map screen: it enters or re-enters the level scene for a chapter, places the
 * unlock lock, the treasure box and friends' icons over scene points by turning viewport positions
 * into root-rect positions, and runs the slide-up chapter picker. Switching chapters is done with
 * a mask that slides in, swaps the scene in its tween callback, and slides out again;
 * `_isMaskMoving` keeps the two slides from overlapping, and `isChanging` stays true from the
 * start of the switch until the slide-out ends. Unlocking a chapter scrolls and opens the picker,
 * then offers a share that requests a generated image and posts a feed entry with it.
 */
using DG.Tweening;
using JalraVio;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One instance is reached through getInstance; Awake stores it and wires the four buttons.
/// </summary>
public class UILevelMapExcute : UIScriptBase
{
	public RectTransform chapterPanel;

	public SingleUIResponse btnTab;

	public Image imgTabArrow;

	public GameObject chapterItemGo;

	public Transform lockTreasureParent;

	public RectTransform lockPointTrans;

	public Text lbUnlockStar;

	public Image imgUnlockBubble;

	public SingleUIResponse btnUnlock;

	public SingleUIResponse btnClosePanel;

	public Text lbChapterName;

	public RectTransform treasurePointTrans;

	public Image imgTreasureBubble;

	public SingleUIResponse btnTreasure;

	public Text lbEvaS;

	public Image imgLock;

	public RectTransform levelMask;

	public RectTransform chapterContent;

	public RectTransform friendParent;

	public UIPlayerIconItem friendIconItem;

	/// <summary>
	/// Size of this UI root; viewport coordinates in 0..1 are multiplied by its width and height to
	/// get anchored positions.
	/// </summary>
	private RectTransform _rootRect;

	/// <summary>
	/// Filled by UpdateChapterPanel in the same order as GetChapterInfoList, so an index in that
	/// list is also an index here.
	/// </summary>
	private List<UIChapterItem> _chapterItemList = new List<UIChapterItem>();

	/// <summary>
	/// Whether the chapter picker is raised (y 194) rather than lowered (y -98); the tab button
	/// toggles on it.
	/// </summary>
	private bool _isChapterPanelShow;

	/// <summary>
	/// True from MoveMaskDown2Center until FinishMaskMove2Up, covering the whole chapter switch.
	/// </summary>
	public bool isChanging;

	private Animator _lockAnimator;

	private Animator _unlockBubbleAnimtor;

	private Animator _treasureBubbleAnimtor;

	/// <summary>
	/// Lock image position saved in Awake; ShowLevelPoint puts it back there when the shake
	/// animation is stopped.
	/// </summary>
	private Vector2 _oldImgLockPos;

	/// <summary>
	/// Remembers that the lock point was placed, so ShowUnlockAndTreasure only brings back points
	/// that were showing.
	/// </summary>
	private bool _isShowUnlock;

	private bool _isShowTreasure;

	/// <summary>
	/// Set when a mask tween starts and cleared in its OnComplete; each mask coroutine waits while
	/// it is set.
	/// </summary>
	private bool _isMaskMoving;

	/// <summary>
	/// Chapter to enter once the mask has covered the screen.
	/// </summary>
	private int _targetChapterId;

	private List<UIBubbleFollow> _uiTalkList = new List<UIBubbleFollow>();

	private List<UIPlayerIconItem> _friendIconList = new List<UIPlayerIconItem>();

	/// <summary>
	/// Friend icons grouped by the friend's last level id, at most five per level; the first in
	/// each list is the visible one.
	/// </summary>
	private Dictionary<int, List<UIPlayerIconItem>> _friendIconDict = new Dictionary<int, List<UIPlayerIconItem>>();

	/// <summary>
	/// While true, ImplentOnRender leaves the chapter panel at its level-detail position instead of
	/// resetting it.
	/// </summary>
	private bool _isLevelDetail;

	private static UILevelMapExcute instance = null;

	public static UILevelMapExcute getInstance()
	{
		return UILevelMapExcute.instance;
	}

	protected override void Awake()
	{
		UILevelMapExcute.instance = this;
		this.btnTab.AddEvent(new UnityAction(this.OnBtnTabClick), EventTriggerType.PointerClick);
		this.btnUnlock.AddEvent(new UnityAction(this.OnBtnUnlockClick), EventTriggerType.PointerClick);
		this.btnTreasure.AddEvent(new UnityAction(this.OnBtnTreasureClick), EventTriggerType.PointerClick);
		this.btnClosePanel.AddEvent(new UnityAction(this.OnBtnClosePanelClick), EventTriggerType.PointerClick);
		this._isChapterPanelShow = false;
		this._rootRect = base.transform.GetComponent<RectTransform>();
		this._lockAnimator = this.imgLock.GetComponent<Animator>();
		this._unlockBubbleAnimtor = this.imgUnlockBubble.GetComponent<Animator>();
		this._treasureBubbleAnimtor = this.imgTreasureBubble.GetComponent<Animator>();
		this._oldImgLockPos = this.imgLock.rectTransform.anchoredPosition;
		this.btnClosePanel.gameObject.SetActive(false);
		this.friendIconItem.gameObject.SetActive(false);
	}

	/// <summary>
	/// Each time the screen is shown, the panel is reset to its lowered state unless a level detail
	/// is open. The level scene is entered only if not already showing: a null or zero para enters
	/// with (0, 0), any other para is read as a level id whose chapter is looked up in config.
	/// </summary>
	protected override void ImplentOnRender()
	{
		base.ImplentOnRender();
		GameHomeland.Ghl.Close3DCam();
		if (!this._isLevelDetail)
		{
			this.chapterPanel.anchoredPosition = new Vector2(0f, -98f);
			this.imgTabArrow.rectTransform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
		}
		this._isChapterPanelShow = false;
		if (!MainScene.getInstance().IsLevelSceneShow())
		{
			if (this.para == null || (int)this.para == 0)
			{
				MainScene.getInstance().EnterLevelScene(0, 0);
			}
			else
			{
				int levelId = (int)this.para;
				DataLevel levelInfo = ConfigDataModel.getInstance().GetLevelInfo(levelId);
				MainScene.getInstance().EnterLevelScene(levelInfo.chapterId, levelId);
			}
		}
		this.UpdateChapterPanel();
		GuideEventSender.SendCanvasOpenEvt(UIRootType.Level);
		LuaCmdSender.SendLuaCommander(LuaCmdType.ShowTopBar, new object[0]);
		// Sorting layer is moved to "UI" here and set back to "Top" in CloseOnRender.
		LuaCavManager.TopBarCanvasExtract.cav.sortingLayerName = "UI";
		this.btnUnlock.gameObject.SetActive(true);
		if (GameManager.isPopGoToStoreUI)
		{
			GameManager.isPopGoToStoreUI = false;
			GalleTec.DebugLog("pop-up GoToAppStoreConfirm");
			MessageNormalConfirm para = MessageArgsFactory.CreateGoToAppStoreConfirmArg(ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("survey_1")));
			LuaCavManager.PushCavNode(UIRootType.TipMessage, para);
		}
		this.UpdateFriendIcon();
	}

	/// <summary>
	/// Leaves the level scene and turns off its camera before the base close, then returns the top
	/// bar to its "Top" sorting layer.
	/// </summary>
	protected override void CloseOnRender()
	{
		LuaCavManager.ClearAidWin();
		MainScene.getInstance().ExitLevelScene();
		MainScene.getInstance().levelSceneCam.gameObject.SetActive(false);
		this.HideAllTalkBubble();
		base.CloseOnRender();
		LuaCavManager.TopBarCanvasExtract.cav.sortingLayerName = "Top";
	}

	public void HideAllTalkBubble()
	{
		for (int i = 0; i < this._uiTalkList.Count; i++)
		{
			this._uiTalkList[i].gameObject.SetActive(false);
		}
	}

	public void HideAllFriendIcon()
	{
		for (int i = 0; i < this._friendIconList.Count; i++)
		{
			this._friendIconList[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Zero scale hides the icons without deactivating them, so their active state is kept for
	/// ShowAllFriendIconScale.
	/// </summary>
	public void HideAllFriendIconScale()
	{
		for (int i = 0; i < this._friendIconList.Count; i++)
		{
			this._friendIconList[i].transform.localScale = Vector3.zero;
		}
	}

	public void ShowAllFriendIconScale()
	{
		for (int i = 0; i < this._friendIconList.Count; i++)
		{
			// 0.5 matches the scale ShowChapterFriendList gives each icon.
			this._friendIconList[i].transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		}
	}

	private void OnBtnClosePanelClick()
	{
		this.HideChapterPanel(true);
	}

	private void OnBtnTabClick()
	{
		if (this._isChapterPanelShow)
		{
			this.HideChapterPanel(true);
		}
		else
		{
			this.ShowChapterPanel();
		}
	}

	/// <summary>
	/// Three outcomes: if the chapter can be unlocked, the request is sent, the unlock effect plays
	/// and the button is hidden so it can't be sent twice; if level 9 is passed, the level pop-up
	/// opens with false; otherwise a two-second tip is shown.
	/// </summary>
	private void OnBtnUnlockClick()
	{
		ChapterInfo curChapter = LevelInfoController.Instance.curChapter;
		if (curChapter.IsCanUnlock())
		{
			Message_Level.SendRegionUnlockMessage();
			this.OnLevelUnlockEffect();
			this.btnUnlock.gameObject.SetActive(false);
		}
		else if (curChapter.IsPassLevel9())
		{
			LuaCavManager.PushCavNode(UIRootType.PopLevel, false);
		}
		else
		{
			string bpWordById = ConfigDataModel.getInstance().GetBpWordById("level_condition_tip_1");
			GameManager.DynamicWin.ShowTips(bpWordById, 2f);
		}
	}

	private void OnLevelUnlockEffect()
	{
		this._lockAnimator.Play("ui_jiesuo");
		this._unlockBubbleAnimtor.Play("Default");
		base.StartCoroutine(this.UnlockLastlevelCoroutine());
	}

	/// <summary>
	/// The one-second wait lets the lock animation play before the whole lock point is hidden.
	/// </summary>
	private IEnumerator UnlockLastlevelCoroutine()
	{
		yield return new WaitForSeconds(1f);
		this.lockPointTrans.gameObject.SetActive(false);
		yield break;
	}

	/// <summary>
	/// The box opens only when the chapter's S count reaches the needed count; UpdateTreasure runs
	/// as the message callback. Below that count the level pop-up opens with true, where the unlock
	/// button passes false.
	/// </summary>
	private void OnBtnTreasureClick()
	{
		ChapterInfo curChapter = LevelInfoController.Instance.curChapter;
		if (curChapter.evaSCount >= curChapter.needSCount)
		{
			Message_Level.SendLevelTreasureMessage(curChapter.chapterId, new Action(this.UpdateTreasure));
			MainScene.getInstance().PlayTreasureBoxOpen();
			this.HideTreasurePoint();
		}
		else
		{
			LuaCavManager.PushCavNode(UIRootType.PopLevel, true);
		}
	}

	// The star treasure's one-time jump (Message_Level.SendLevelListOpenMessageToTreasure) clicks the box.
	private void OnTreasureAutoClick()
	{
		this.OnBtnTreasureClick();
	}

	/// <summary>
	/// Marks the treasure as taken locally and rebuilds the chapter list so its items show the new
	/// state.
	/// </summary>
	private void UpdateTreasure()
	{
		LevelInfoController.Instance.curChapter.isGotTreasure = true;
		this.imgTreasureBubble.gameObject.SetActive(false);
		this.UpdateChapterPanel();
	}

	/// <summary>
	/// With isAct false both tweens get zero duration, for hiding instantly during a chapter
	/// switch. Either way the back button goes back to its default handler.
	/// </summary>
	private void HideChapterPanel(bool isAct = true)
	{
		if (isAct)
		{
			this.chapterPanel.DOAnchorPosY(-98f, 0.5f, false).SetEase(Ease.InBack);
			this.imgTabArrow.rectTransform.DORotate(new Vector3(0f, 0f, 180f), 0.5f, RotateMode.Fast);
		}
		else
		{
			this.chapterPanel.DOAnchorPosY(-98f, 0f, false);
			this.imgTabArrow.rectTransform.DORotate(new Vector3(0f, 0f, 180f), 0f, RotateMode.Fast);
		}
		this.btnClosePanel.gameObject.SetActive(false);
		this._isChapterPanelShow = false;
		LuaCmdSender.SendLuaCommander(LuaCmdType.SetBackBtnDefault, new object[0]);
	}

	/// <summary>
	/// While raised, the back button is pointed at OnBtnClosePanelClick so back lowers the panel
	/// first.
	/// </summary>
	private void ShowChapterPanel()
	{
		this.chapterPanel.DOAnchorPosY(194f, 0.5f, false).SetEase(Ease.OutBack);
		this.imgTabArrow.rectTransform.DORotate(new Vector3(0f, 0f, 0f), 0.5f, RotateMode.Fast);
		this._isChapterPanelShow = true;
		this.btnClosePanel.gameObject.SetActive(true);
		LuaCmdSender.SendLuaCommander(LuaCmdType.SetBackBtnCallback, new object[]
		{
			new UnityAction(this.OnBtnClosePanelClick)
		});
	}

	private void UpdateChapterPanel()
	{
		string bpWordById = ConfigDataModel.getInstance().GetBpWordById(LevelInfoController.Instance.curChapter.chapterData.chapterShortName);
		this.lbChapterName.text = bpWordById;
		// Rebuilds the chapter items from the chapter info list into _chapterItemList, reusing
		// chapterItemGo as the template.
		ItemsCreater.getInstance().Create<UIChapterItem, ChapterInfo>("LevelChapter", this._chapterItemList, LevelInfoController.Instance.GetChapterInfoList(), this.chapterItemGo, null, null, true, new object[0]);
	}

	/// <summary>
	/// An empty cached friend list asks the server for the chapter's friends instead of drawing
	/// anything.
	/// </summary>
	private void UpdateFriendIcon()
	{
		this.HideAllFriendIcon();
		ChapterInfo curChapter = LevelInfoController.Instance.curChapter;
		if (curChapter.chapterFriendList.Count == 0)
		{
			Message_Level.SendChapterFriendList(curChapter.chapterId);
		}
		else
		{
			this.ShowChapterFriendList(curChapter.chapterFriendList);
		}
	}

	/// <summary>
	/// Chapter id 0 is ignored.
	/// </summary>
	public void UnlockChapter(int chapterId)
	{
		if (chapterId == 0)
		{
			return;
		}
		base.StartCoroutine(this.UnlockChapterCoroutine(chapterId));
	}

	/// <summary>
	/// Picker items are 253 units apart; past the fourth item the content is scrolled so the target
	/// sits at the left, e.g. index 5 gives x = -1265. An index of -1 (chapter not in the list)
	/// skips both the scroll and the unlock step.
	/// </summary>
	private IEnumerator UnlockChapterCoroutine(int chapterId)
	{
		yield return new WaitForSeconds(0.1f);
		ChapterInfo chapterInfo = LevelInfoController.Instance.GetChapterInfo(chapterId);
		List<ChapterInfo> chapterInfoList = LevelInfoController.Instance.GetChapterInfoList();
		int index = chapterInfoList.IndexOf(chapterInfo);
		if (index > 3)
		{
			Vector2 oldPos = this.chapterContent.anchoredPosition;
			oldPos.x = -253 * index;
			this.chapterContent.anchoredPosition = oldPos;
		}
		yield return new WaitForSeconds(0.5f);
		this.ShowChapterPanel();
		yield return new WaitForSeconds(0.5f);
		if (0 <= index && index < this._chapterItemList.Count)
		{
			this._chapterItemList[index].UnlockChapter();
			chapterInfo.UnlockChapter();
			// Clearing justUnlockChapterId after the unlock runs keeps the same chapter from being
			// unlocked again.
			LevelInfoController.Instance.justUnlockChapterId = 0;
			GalleTec.DebugLog(string.Format("pop-up GoToShareConfirm, ChapterId={0}, Name={1}", chapterInfo.chapterId, chapterInfo.chapterData.chapterShortName));
			MessageNormalConfirm shareConfirm = MessageArgsFactory.CreateNormalConfirmArg(ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage("invite_title_29")), new UnityAction(delegate
			{
				LuaCavManager.PopCavNode(UIRootType.TipMessage, null);
				string chapterName = ConfigDataModel.getInstance().GetBpWordById(chapterInfo.chapterData.chapterShortName);
				GalleTec.DebugLog("share chapterName=" + chapterName);
				// The loading layer opened here is closed in GenGalleTecImageUrlAndFeed once the
				// request ends, whether it succeeded or not.
				GameManager.DynamicWin.DisplaySecondLayer(true);
				this.StartCoroutine(this.GenGalleTecImageUrlAndFeed(chapterName, chapterInfo.chapterId));
			}), null);
			LuaCavManager.PushCavNode(UIRootType.TipMessage, shareConfirm);
		}
	}

	/// <summary>
	/// Builds an image-generator request from the player name, chapter name, a random joke, the
	/// avatar, the worn core and the chapter's g value, with the text parts URL-escaped. It polls
	/// every 0.01 s until done or failed, then reads "Uri" from the JSON reply as the feed picture.
	/// </summary>
	private IEnumerator GenGalleTecImageUrlAndFeed(string chapterName, int chapterId)
	{
		GalleTec.DebugLog("GenGalleTecImageUrlAndFeed, chapterName=" + chapterName);
		string _titleType = "7";
		string text = string.Format(BpUtil.ReplaceRichText(ExtensionFunction.GetLanguage("invite_title_32")), GameManager._Player.PlayerName, chapterName);
		string _avId = GameManager._Player.GetOnRaceRabbit().NowAvId.ToString();
		string _coreId = NitroCoreInfoController.Instance.OnWearedCore.ToString();
		string _bgId = this.getCityId(chapterId).ToString();
		string _jest = this.getJest();
		string reqUrl = "http://img.studio-share.example/Image/Dalsarex/Generator?tt=" + _titleType;
		reqUrl = string.Concat(new string[]
		{
			reqUrl,
			"&p1=",
			WWW.EscapeURL(GameManager._Player.PlayerName),
			"&p2=",
			WWW.EscapeURL(chapterName),
			"&tag=&joke=",
			WWW.EscapeURL(_jest),
			"&a=",
			_avId,
			"&d=",
			_coreId,
			"&g=",
			_bgId,
			"&lng=",
			GameManager.languageShortName
		});
		GalleTec.DebugLog("reqUrl=" + reqUrl);
		WWW w = new WWW(reqUrl);
		while (!w.isDone && w.error == null)
		{
			yield return new WaitForSeconds(0.01f);
		}
		GameManager.DynamicWin.CloseLoadingModule();
		if (w.error == null)
		{
			if (w.isDone)
			{
				GalleTec.DebugLog("GenGalleTecImageUrlAndFeed=" + w.text);
				string response = w.text;
				Hashtable jsonHash = (Hashtable)MiniJSON.jsonDecode(response);
				string url = (string)jsonHash["Uri"];
				GalleTec.FBFeedContent fbFeed = new GalleTec.FBFeedContent();
				fbFeed.link = "http://www.studio-share.example/LT";
				fbFeed.linkName = "冷兔快跑";
				fbFeed.linkCaption = string.Empty;
				fbFeed.picture = url;
				fbFeed.mediaSource = string.Empty;
				// The two color tags and closing tags are stripped so the feed description is
				// plain text.
				text = text.Replace("<color=#e33d48>", string.Empty);
				text = text.Replace("<color=#3d3dff>", string.Empty);
				text = text.Replace("</color>", string.Empty);
				fbFeed.linkDescription = text;
				GalleTec.FBFeed(fbFeed, new GalleTec.OnCallback(this.OnGalleTecFBFeed), null);
			}
		}
		else
		{
			Debug.Log(w.error);
		}
		yield break;
	}

	/// <summary>
	/// On success, a player who wasn't logged in before the feed has their avatar URL sent as the
	/// player icon, prefixed with "1|".
	/// </summary>
	private void OnGalleTecFBFeed(bool isSuccess, object userData)
	{
		if (isSuccess)
		{
			GalleTec.FBFeedInfo feedInfo = GalleTec.GetFBFeedInfo();
			GalleTec.DebugLog("share success");
			GameManager.ShareResultOk();
			if (!feedInfo.wasLoggedIn)
			{
				GalleTec.UserInfo userInfo = GalleTec.GetUserInfo();
				Message_Player.SendPlayerIconMessage("1|" + userInfo.avatarURL, null);
			}
		}
		else
		{
			GalleTec.DebugLog("share fail");
			GameManager.ShareFail();
		}
	}

	/// <summary>
	/// Unity's integer Random.Range excludes its upper bound, so the key suffix runs from 1 to
	/// SHARE_JOKE_COUNT - 1.
	/// </summary>
	private string getJest()
	{
		int jokeCount = GlobalConstant.SHARE_JOKE_COUNT;
		int jokeIndex = UnityEngine.Random.Range(1, jokeCount);
		string text = "tip_joke_language_";
		return ExtensionFunction.GetLanguage(text + jokeIndex);
	}

	/// <summary>
	/// Chapters 1 to 6 map to fixed values; any other id falls back to 100, e.g. chapter 4 gives
	/// 121 and chapter 9 gives 100. The result is sent as the g parameter of the share request.
	/// </summary>
	private int getCityId(int chapterId)
	{
		Dictionary<int, int> dictionary = new Dictionary<int, int>
		{
			{
				1,
				100
			},
			{
				2,
				110
			},
			{
				3,
				120
			},
			{
				4,
				121
			},
			{
				5,
				130
			},
			{
				6,
				131
			}
		};
		int result;
		if (!dictionary.TryGetValue(chapterId, out result))
		{
			result = 100;
		}
		return result;
	}

	/// <summary>
	/// Hides only points whose flag is set and leaves the flags alone, so ShowUnlockAndTreasure can
	/// restore them.
	/// </summary>
	public void HideUnlockAndTreasure()
	{
		if (this._isShowUnlock)
		{
			this.lockPointTrans.gameObject.SetActive(false);
		}
		if (this._isShowTreasure)
		{
			this.treasurePointTrans.gameObject.SetActive(false);
		}
	}

	public void ShowUnlockAndTreasure()
	{
		if (this._isShowUnlock)
		{
			this.lockPointTrans.gameObject.SetActive(true);
		}
		if (this._isShowTreasure)
		{
			this.treasurePointTrans.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Moves the panel down to -200, below its lowered spot at -98, and hides the map overlays
	/// while a level detail is open.
	/// </summary>
	public void Hide4LevelDetail()
	{
		this.chapterPanel.DOAnchorPosY(-200f, 0.3f, false).SetEase(Ease.InBack);
		this.HideUnlockAndTreasure();
		this.HideAllFriendIconScale();
		this._isLevelDetail = true;
	}

	public void Show4LevelDetail()
	{
		this.chapterPanel.DOAnchorPosY(-98f, 0.3f, false).SetEase(Ease.OutBack);
		base.StartCoroutine(this.Show4LevelDetailOther());
		this._isLevelDetail = false;
	}

	/// <summary>
	/// The 0.5 s wait lets the 0.3 s panel tween finish before the overlays come back.
	/// </summary>
	private IEnumerator Show4LevelDetailOther()
	{
		yield return new WaitForSeconds(0.5f);
		this.ShowUnlockAndTreasure();
		this.ShowAllFriendIconScale();
		yield break;
	}

	public void HideUnlockLevelPoint()
	{
		this.lockPointTrans.gameObject.SetActive(false);
		this._isShowUnlock = false;
	}

	/// <summary>
	/// The point is placed 30 units above the projected position, e.g. viewport (0.5, 0.4) on a
	/// 720x1280 root gives (360, 542). The 3D anchored position is zeroed first so any z offset is
	/// cleared. The label shows the star total in orange over the needed count.
	/// </summary>
	public void ShowLevelPoint(Vector2 viewPortPos, int totalStar, int needStar)
	{
		Vector2 size = new Vector2(viewPortPos.x * this._rootRect.rect.width, viewPortPos.y * this._rootRect.rect.height + 30f);
		this.lockPointTrans.gameObject.SetActive(true);
		this.lockPointTrans.anchoredPosition3D = Vector3.zero;
		this.lockPointTrans.anchoredPosition = size;
		this.lbUnlockStar.text = string.Concat(new object[]
		{
			"<color=#f2a03d>",
			totalStar,
			"</color>/",
			needStar
		});
		// An unlockable chapter plays the shake and glow; otherwise the lock is put back to its
		// saved position and rotation and both animators stop.
		if (LevelInfoController.Instance.curChapter.IsCanUnlock())
		{
			this.imgUnlockBubble.gameObject.SetActive(true);
			this._lockAnimator.Play("ui_jiesuodoudong");
			this._unlockBubbleAnimtor.Play("guogongxiaoguo");
		}
		else
		{
			this.imgLock.rectTransform.anchoredPosition = this._oldImgLockPos;
			this.imgLock.rectTransform.localRotation = Quaternion.identity;
			this.imgUnlockBubble.gameObject.SetActive(false);
			this._lockAnimator.StopPlayback();
			this._unlockBubbleAnimtor.StopPlayback();
		}
		this._isShowUnlock = true;
	}

	public void HideTreasurePoint()
	{
		this.treasurePointTrans.gameObject.SetActive(false);
		this._isShowTreasure = false;
	}

	/// <summary>
	/// Placed with the same viewport-to-root mapping and 30-unit lift as ShowLevelPoint; the bubble
	/// appears only when the S count has reached the needed count.
	/// </summary>
	public void ShowTreasurePoint(Vector2 viewPortPos, int evaSCount, int needSCount)
	{
		Vector2 size = new Vector2(viewPortPos.x * this._rootRect.rect.width, viewPortPos.y * this._rootRect.rect.height + 30f);
		this.treasurePointTrans.gameObject.SetActive(true);
		this.treasurePointTrans.anchoredPosition3D = Vector3.zero;
		this.treasurePointTrans.anchoredPosition = size;
		this.lbEvaS.text = string.Concat(new object[]
		{
			"<color=#f2a03d>",
			evaSCount,
			"</color>/",
			needSCount
		});
		if (evaSCount >= needSCount)
		{
			this.imgTreasureBubble.gameObject.SetActive(true);
		}
		else
		{
			this.imgTreasureBubble.gameObject.SetActive(false);
		}
		this._isShowTreasure = true;
	}

	/// <summary>
	/// The coroutine runs up to its first yield before the target is stored, but it only reads
	/// _targetChapterId later, in FinishMaskMove2Center.
	/// </summary>
	public void MoveMaskDown2Center(int targetChapterId)
	{
		base.StartCoroutine(this.MoveMaskDown2CenterCoroutine());
		this.isChanging = true;
		this._targetChapterId = targetChapterId;
		LuaCavManager.TopBarCanvasExtract.luaScript.func("HideTopBarEffect", new object[0]);
	}

	/// <summary>
	/// Waits for the end of the frame and then for any running mask tween, then drops the mask in
	/// from y -900 to 0 over 0.5 s.
	/// </summary>
	private IEnumerator MoveMaskDown2CenterCoroutine()
	{
		yield return new WaitForEndOfFrame();
		while (this._isMaskMoving)
		{
			yield return new WaitForSeconds(0.1f);
		}
		this.levelMask.anchoredPosition = new Vector2(0f, -900f);
		this.levelMask.DOAnchorPosY(0f, 0.5f, false).OnComplete(new TweenCallback(this.FinishMaskMove2Center));
		this._isMaskMoving = true;
		yield break;
	}

	/// <summary>
	/// Runs with the screen covered: the panel snaps down, the level scene is re-entered for the
	/// target chapter at level 0, and the chapter list and friend icons are rebuilt for it.
	/// </summary>
	private void FinishMaskMove2Center()
	{
		this._isMaskMoving = false;
		this.HideChapterPanel(false);
		MainScene.getInstance().ExitLevelScene();
		MainScene.getInstance().EnterLevelScene(this._targetChapterId, 0);
		this.UpdateChapterPanel();
		this.UpdateFriendIcon();
	}

	/// <summary>
	/// Puts the mask at the centre at once, then after a 0.1 s wait and any running tween it slides
	/// up to 900 over 0.7 s.
	/// </summary>
	public void MoveMaskCenter2Up()
	{
		this.levelMask.anchoredPosition = Vector2.zero;
		LuaCavManager.TopBarCanvasExtract.luaScript.func("HideTopBarEffect", new object[0]);
		base.StartCoroutine(this.MoveMaskCenter2UpCoroutine());
	}

	private IEnumerator MoveMaskCenter2UpCoroutine()
	{
		yield return new WaitForSeconds(0.1f);
		while (this._isMaskMoving)
		{
			yield return new WaitForSeconds(0.1f);
		}
		this.levelMask.DOAnchorPosY(900f, 0.7f, false).OnComplete(new TweenCallback(this.FinishMaskMove2Up));
		this._isMaskMoving = true;
		yield break;
	}

	/// <summary>
	/// The chapter switch ends here, so isChanging is cleared and the top bar effect comes back.
	/// </summary>
	private void FinishMaskMove2Up()
	{
		this._isMaskMoving = false;
		this.isChanging = false;
		LuaCavManager.TopBarCanvasExtract.luaScript.func("ShowTopBarEffect", new object[0]);
	}

	/// <summary>
	/// Each bubble is instantiated under this UI root and tracked so HideAllTalkBubble can hide it
	/// when the screen closes.
	/// </summary>
	public UIBubbleFollow ShowTalkBubble(string prefabName)
	{
		UnityEngine.Object prefab = GameAssetManager.getInstance().LoadPrefab(prefabName, true);
		GameObject gameObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
		UIBubbleFollow component = gameObject.GetComponent<UIBubbleFollow>();
		uGUIPlayTool.SetRectParentFrame(gameObject.transform, base.transform, false);
		this._uiTalkList.Add(component);
		return component;
	}

	/// <summary>
	/// Each friend takes the pooled icon at the same index as the friend in the list, or a new
	/// clone added to the pool. Per level only the first icon is shown (arrow hidden); later ones
	/// are kept hidden, and once a second is added the first shows its arrow to mark a group.
	/// Friends past five on one level get no icon.
	/// </summary>
	public void ShowChapterFriendList(List<PlayerSimpleInfo> friendList)
	{
		this._friendIconDict.Clear();
		for (int i = 0; i < friendList.Count; i++)
		{
			PlayerSimpleInfo friendInfo = friendList[i];
			List<UIPlayerIconItem> list;
			if (this._friendIconDict.ContainsKey(friendInfo.lastLevelId))
			{
				list = this._friendIconDict[friendInfo.lastLevelId];
			}
			else
			{
				list = new List<UIPlayerIconItem>();
				this._friendIconDict.Add(friendInfo.lastLevelId, list);
			}
			if (list.Count < 5)
			{
				LevelInfo levelInfo = LevelInfoController.Instance.GetLevelInfo(friendInfo.lastLevelId);
				LevelPoint levelPoint = MainScene.getInstance().GetLevelPoint(levelInfo.levelIndex - 1);
				// Projects the level point's friend-icon spot through the level scene camera, then
				// scales it by the root size as ShowLevelPoint does.
				Vector2 vector = MainScene.getInstance().levelSceneCam.WorldToViewportPoint(levelPoint.GetFriendIconPos());
				Vector2 finalPos = new Vector2(vector.x * this._rootRect.rect.width, vector.y * this._rootRect.rect.height);
				UIPlayerIconItem iconItem;
				if (i < this._friendIconList.Count)
				{
					iconItem = this._friendIconList[i];
					iconItem.gameObject.SetActive(true);
				}
				else
				{
					GameObject gameObject = uGUIPlayTool.CloneSingleObject(this.friendIconItem.gameObject, this.friendParent);
					iconItem = gameObject.GetComponent<UIPlayerIconItem>();
					this._friendIconList.Add(iconItem);
				}
				RectTransform component = iconItem.gameObject.GetComponent<RectTransform>();
				component.anchoredPosition3D = Vector3.zero;
				component.SetAsFirstSibling();
				component.anchoredPosition = finalPos;
				iconItem.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
				iconItem.SetContent(friendInfo.playerIcon, friendInfo.playerId, 0, null);
				if (GameManager.publisher == Publisher.QQClient && iconItem.blueVipIcon != null)
				{
					iconItem.blueVipIcon.SetContent(friendInfo.blueVipInfo);
				}
				// Clicks pass the group key and base position so OnClickFriendIcon can fold or
				// spread that level's icons.
				iconItem.AddIconEvent(delegate
				{
					this.OnClickFriendIcon(friendInfo.lastLevelId, finalPos);
				});
				if (list.Count > 0)
				{
					iconItem.gameObject.SetActive(false);
				}
				else
				{
					iconItem.gameObject.SetActive(true);
					iconItem.HideArrow();
				}
				list.Add(iconItem);
				if (list.Count > 1)
				{
					list[0].ShowArrow();
				}
			}
		}
	}

	/// <summary>
	/// Groups of one do nothing. The second icon's active state tells the mode: if visible, all
	/// icons slide back to the base in 0.2 s, the others hide when done and the first shows its
	/// arrow again. If hidden, icons spread right 38 units apart from the base, e.g. at 0, 38 and
	/// 76 for three, and the first hides its arrow.
	/// </summary>
	private void OnClickFriendIcon(int levelId, Vector2 centerPos)
	{
		List<UIPlayerIconItem> list = this._friendIconDict[levelId];
		if (list.Count <= 1)
		{
			return;
		}
		UIPlayerIconItem secondItem = list[1];
		int spacing = 38;
		if (secondItem.gameObject.activeSelf)
		{
			for (int i = 0; i < list.Count; i++)
			{
				UIPlayerIconItem iconItem = list[i];
				RectTransform component = iconItem.GetComponent<RectTransform>();
				if (i > 0)
				{
					component.DOAnchorPos(centerPos, 0.2f, false).SetEase(Ease.InBack).OnComplete(delegate
					{
						iconItem.gameObject.SetActive(false);
					});
				}
				else
				{
					component.DOAnchorPos(centerPos, 0.2f, false).SetEase(Ease.InBack).OnComplete(delegate
					{
						iconItem.ShowArrow();
					});
				}
			}
		}
		else
		{
			Vector2 startPos = centerPos;
			for (int j = 0; j < list.Count; j++)
			{
				UIPlayerIconItem spreadItem = list[j];
				RectTransform component2 = spreadItem.GetComponent<RectTransform>();
				Vector2 endValue = startPos + Vector2.right * (float)j * (float)spacing;
				component2.DOAnchorPos(endValue, 0.2f, false).SetEase(Ease.OutBack);
				spreadItem.gameObject.SetActive(true);
				if (j == 0)
				{
					spreadItem.HideArrow();
				}
			}
		}
	}
}
