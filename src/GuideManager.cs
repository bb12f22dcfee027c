/*
 * Runs the race tutorial. ShowGuide reads a guide entry from config, pauses the race, and lifts
 * the control, obstacle or UI element being taught onto a separate guide canvas with a looping
 * pointer animation; DoGuide later resumes the race and puts each lifted element back. Between the
 * two calls, state is shared through fields: each moved element's old parent and sibling index,
 * the highlighted obstacle's old layer, and the current guide id. A guide ends either by a tap on
 * the full-screen button while time is paused or by a direct DoGuide call. Every tween ignores
 * time scale, so the pointer keeps moving while the race sits at timeScale 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// 引导控制器
/// </summary>
public class GuideManager : MonoBehaviour
{
	public Text guideText;
	public Image guideTalkFrame;
	public RectTransform guideArrowTrans;
	public Image guideArrow;
	public Image guideArrowHit;
	/// <summary>
	/// Canvas for whatever the current guide lifts out of the normal UI; ShowGuide turns it on and
	/// DoGuide turns it off except during curve guides.
	/// </summary>
	public RectTransform cavGuideTrans;
	/// <summary>
	/// Canvas for the pointer and bubble; GuideArrowAnimation shows it and HideGuideArrow hides it.
	/// </summary>
	public RectTransform cavArrowTrans;
	public RectTransform btnStartTrans;
	public RectTransform btnJumpTrans;
	public RectTransform btnNitroTrans;
	public RectTransform nitroSlideTrans;
	public RectTransform qteResultTrans;
	public RectTransform curveTrans;
	public RectTransform btnLeftTrans;
	public RectTransform btnRightTrans;
	public RectTransform leftPerfectTrans;
	public RectTransform rightPerfectTrans;
	public RectTransform imgBubble;
	public Image imgLongTap;
	public Image imgRelease;
	public Image imgReleaseText;
	public Text screenTxt;
	public SingleUIResponse btnScreen;

	/// <summary>
	/// Id of the last completed guide; ShowGuide will not show it again unless forced, and 0 means
	/// none yet.
	/// </summary>
	private int _lastPassedGuide;
	/// <summary>
	/// One shared slot for the parent and sibling index of whichever control DoShowGuideBtn lifted,
	/// so only one control can be lifted at a time; DoHideGuideBtn restores it from here.
	/// </summary>
	private Transform _oldParentGuideBtn;
	private int _oldSiblingIndexGuideBtn;
	private Transform _oldParentQte;
	private int _oldSiblingIndexQte;
	private Transform _oldParentNitroSlide;
	private int _oldSiblingIndexNitroSlide;
	/// <summary>
	/// Obstacle moved to the Guide3D layer by ShowGuide; its previous layer is held in
	/// _oldObsLayer.
	/// </summary>
	private ObstacleModelBase _guideObsModel;
	private int _oldObsLayer;

	//箭头表现
	private Animator _arrorAnimator;
	/// <summary>
	/// Resting anchored position of the pointer image, read once in Awake; the tap and long-tap
	/// animations reset to it before starting, so repeated guides do not drift.
	/// </summary>
	private Vector2 _oldPos;
	/// <summary>
	/// Pointer movement, hit scale and hit fade tweens, always killed together; _bubbleTween is
	/// handled separately.
	/// </summary>
	private Tween _arrowTween1;
	private Tween _arrowTween2;
	private Tween _arrowTween3;
	private Tween _bubbleTween;

	public bool isInGuide;	//是否在引导状态
	public bool isCurveGuide;	//是否是弯曲引导
	public int curGuideId;	//当前引导ID
	public bool isLongTap;	//长按还是点击
	public FingerType curFingerType;	//当前手指类型
	public FingerPosType curFingerPosType;	//当前手指要点击的按钮
	public bool isJumpGapLimit;	//是否是跳跃间距限制引导

    /// <summary>
    /// Registers the singleton and the screen tap handler; both canvases start hidden, so nothing
    /// shows until ShowGuide.
    /// </summary>
    void Awake()
    {
		instance = this;
		cavGuideTrans.gameObject.SetActive (false);
		cavArrowTrans.gameObject.SetActive (false);
		_lastPassedGuide = 0;
		btnScreen.AddEvent (OnBtnScreenDown, EventTriggerType.PointerDown);
		_arrorAnimator = guideArrowTrans.GetComponent<Animator> ();
		_oldPos = guideArrow.rectTransform.anchoredPosition;
	}

	void Start(){
		// Default prompt for screen-tap guides; DoShowGuideBtn blanks it for release guides and
		// sets it back for the others.
		screenTxt.text = ConfigDataModel.getInstance ().GetBpWordById ("tip_guide_desc_1");
	}

	PlayerInput _playerInput;

	/// <summary>
	/// Caches the local player's PlayerInput; call only after RaceScene has created the player
	/// controller, since the lookup goes through it.
	/// </summary>
	public void DoStart()
	{
		_playerInput = RaceScene.getInstance().GetYourPlayerController().transform.GetComponent<PlayerInput>();
	}

    /// <summary>
    /// Description:显示引导
    /// </summary>
    /// <param name="guideId">引导编号</param>
    public void ShowGuide(int guideId,bool isForceLongTap=false)
    {
        // -1 is a command, not a guide: it only clears the long-tap flag and leaves any guide on
        // screen as it is.
        if (guideId==-1)   // 隐藏长按
        {
			isLongTap = false;
            return;
        }
        // A completed guide is not shown twice in a row unless forced, e.g. ShowGuide(5, true)
        // right after DoGuide(5) shows guide 5 again.
        if (!isForceLongTap && _lastPassedGuide==guideId)
        {
            return;
        }
        DataGuide dataGuide = ConfigDataModel.getInstance().GetGuide(guideId);
        if (dataGuide == null)
            return;
        curGuideId = guideId;
		// Resets the pulsing prompt and hides the screen button; DoShowGuideBtn turns them back on
		// only for guides with showFinger 0.
		ScreenTextAnimationStop ();
		btnScreen.Visiable = false;
		isInGuide = true;
		cavGuideTrans.gameObject.SetActive(true);

        if (string.IsNullOrEmpty(dataGuide.realGuideDesc))
        {
            guideTalkFrame.gameObject.SetActive (false);
        }
        else
        {
			guideTalkFrame.gameObject.SetActive (true);
			guideText.text = dataGuide.realGuideDesc;
		}

		//解锁玩家按钮
		if ((UnlockBtnType)dataGuide.unlockBtnType == UnlockBtnType.ALL) {
			UIRacePlayerController.Instance.UnlockJumpBtn ();
			UIRacePlayerController.Instance.UnlockNitroBtn ();
		} else if ((UnlockBtnType)dataGuide.unlockBtnType == UnlockBtnType.Jump) {
			UIRacePlayerController.Instance.UnlockJumpBtn ();
		} else if ((UnlockBtnType)dataGuide.unlockBtnType == UnlockBtnType.Nitro) {
			UIRacePlayerController.Instance.UnlockNitroBtn ();
			UIRacePlayerController.Instance.ShowNitroBar ();	//需要显示氮气条
		}

        //引导表现
		if ((PauseType)dataGuide.pauseType == PauseType.Immediate) {
			RaceManager.getInstance().PauseRace4Guide (true);
			DoShowGuideBtn (dataGuide);
		} else {
			RaceManager.getInstance().PauseRace4Guide (false);
			StartCoroutine (ShowGuideBtn (dataGuide));
		}

		if (dataGuide.highlightObs == 1) {
			// The nearest obstacle is moved to the Guide3D layer, and its old layer is kept so
			// DoGuide can restore it; with no obstacle in the group, none is highlighted.
			_guideObsModel = ObstacleManager.getInstance ().GetNearestObs (RaceScene.getInstance ().GetYourPlayerController ().transform.position);
			if (_guideObsModel != null) {
				_oldObsLayer = _guideObsModel.gameObject.layer;
				_guideObsModel.SetLayer4Guide (LayerMask.NameToLayer ("Guide3D"));
			}
		}
		// Each highlight saves the element's parent and sibling index before moving it under the
		// guide canvas; DoGuide reads these back to restore its exact place in the hierarchy.
		if (dataGuide.highlightNitroSlide == 1) {
			_oldParentNitroSlide = nitroSlideTrans.parent;
			_oldSiblingIndexNitroSlide = nitroSlideTrans.GetSiblingIndex ();
			nitroSlideTrans.SetParent (cavGuideTrans);
			UIRacePlayerController.Instance.ShowNitroBar ();	//需要显示氮气条
			UIRacePlayerController.Instance.ShowNitroUI ();
		}
		if (dataGuide.highlightQte == 1) {
			_oldParentQte = qteResultTrans.parent;
			_oldSiblingIndexQte = qteResultTrans.GetSiblingIndex ();
			qteResultTrans.SetParent (cavGuideTrans);
		}
		// curveAct 1 starts a curve guide, which keeps the guide canvas and the curve control up
		// after DoGuide; 2 and 3 end it; any other value leaves the flag unchanged.
		if (dataGuide.curveAct == 1) {
			isCurveGuide = true;
		} else if (dataGuide.curveAct == 2) {
			isCurveGuide = false;
		} else if (dataGuide.curveAct == 3) {
			isCurveGuide = false;
		}
		// Cleared here and set again only by DoGuide for guide 200203.
		isJumpGapLimit = false;
    }
    
    /// <summary>
    /// Description:执行引导
    /// </summary>
    /// <param name="guideId">Guide identifier.</param>
	public void DoGuide(int guideId=0)
    {
		// 0 means the guide currently shown; the screen tap calls DoGuide() and relies on this.
		if (guideId==0) {
			guideId = curGuideId;
		}
		//跳跃间距限制引导触发
		if (guideId == 200203) {
			isJumpGapLimit = true;
		}
        DataGuide dataGuide = ConfigDataModel.getInstance().GetGuide(guideId);
        if (dataGuide == null)
            return;
        // With the guide canvas off nothing is showing, e.g. a second call after a non-curve guide
        // finished, so the call does nothing.
        if (!cavGuideTrans.gameObject.activeSelf)
        {
            return;
        }
		// Recording the id keeps ShowGuide from showing this same guide again unless forced.
		_lastPassedGuide = guideId;
		isInGuide = false;
		curGuideId = 0;
		RaceManager.getInstance ().ResumeRace (true);
		// All restores read slots filled by ShowGuide and DoShowGuideBtn, so this call should
		// follow ShowGuide for the same guide id.
		DoHideGuideBtn (dataGuide);
		// Curve guides leave the guide canvas on, which keeps the curve control lifted as well.
		if (!isCurveGuide) {
			cavGuideTrans.gameObject.SetActive(false);
		}
		if (dataGuide.highlightObs == 1 && _guideObsModel != null) {
			_guideObsModel.SetLayer4Guide (_oldObsLayer);
			_guideObsModel = null;
		}
		if (dataGuide.highlightNitroSlide == 1) {
			nitroSlideTrans.SetParent (_oldParentNitroSlide);
			nitroSlideTrans.SetSiblingIndex (_oldSiblingIndexNitroSlide);
		}
		if (dataGuide.highlightQte == 1) {
			qteResultTrans.SetParent (_oldParentQte);
			qteResultTrans.SetSiblingIndex (_oldSiblingIndexQte);
		}
    }

    /// <summary>
    /// Description:显示引导按钮
    /// </summary>
    private void DoShowGuideBtn(DataGuide guideData)
	{
		// Config ints map to the enums by position, e.g. fingerPosType 3 is Nitro and fingerType 1
		// is LONG_TAP.
		curFingerType = (FingerType)guideData.fingerType;
		curFingerPosType = (FingerPosType)guideData.fingerPosType;
		// showFinger 0 means no pointer: the whole screen becomes the tap target, with a pulsing
		// prompt.
		if (guideData.showFinger == 0) {
			btnScreen.Visiable = true;
			ScreenTextAnimationStart ();
		} else {
			switch ((FingerPosType)guideData.fingerPosType) {
			case FingerPosType.Free:
				break;
			case FingerPosType.Start:
				_oldParentGuideBtn = btnStartTrans.parent;
				_oldSiblingIndexGuideBtn = btnStartTrans.GetSiblingIndex ();
				btnStartTrans.SetParent (cavGuideTrans);
				GuideArrowAnimation (btnStartTrans, curFingerType);
				break;
			case FingerPosType.Jump:
				_oldParentGuideBtn = btnJumpTrans.parent;
				_oldSiblingIndexGuideBtn = btnJumpTrans.GetSiblingIndex ();
				btnJumpTrans.SetParent (cavGuideTrans);
				GuideArrowAnimation (btnJumpTrans, curFingerType);
				break;
			case FingerPosType.Nitro:
				_oldParentGuideBtn = btnNitroTrans.parent;
				_oldSiblingIndexGuideBtn = btnNitroTrans.GetSiblingIndex ();
				btnNitroTrans.SetParent (cavGuideTrans);
				if (!UIRacePlayerController.Instance.nitroModule_Imp.triggerBtn.enabled) {	//没有氮气按钮，值设置为50
					UIRacePlayerController.Instance.nitroModule_Imp.CollectNitro (50, false);
				}
				GuideArrowAnimation (btnNitroTrans, curFingerType);
				break;
			case FingerPosType.Left:
				// Guides 102198 and 102199 do not lift the curve control; they release the held
				// curve button instead, yet the pointer still goes to the left or right button.
				if (guideData.guideId != 102198) {
					_oldParentGuideBtn = curveTrans.parent;
					_oldSiblingIndexGuideBtn = curveTrans.GetSiblingIndex ();
					curveTrans.SetParent (cavGuideTrans);
				} else {
					UIRacePlayerController.Instance.CurveBtnUp4Guide();	//抬起左转弯按键，第二次触发的时候，由引导来接管
				}
				GuideArrowAnimation (btnLeftTrans, curFingerType);
				break;
			case FingerPosType.Right:
				if (guideData.guideId != 102199) {
					_oldParentGuideBtn = curveTrans.parent;
					_oldSiblingIndexGuideBtn = curveTrans.GetSiblingIndex ();
					curveTrans.SetParent (cavGuideTrans);
				} else {
					UIRacePlayerController.Instance.CurveBtnUp4Guide();	//抬起右转弯按键，第二次触发的时候，由引导来接管
				}
				GuideArrowAnimation (btnRightTrans, curFingerType);
				break;
			default:
				break;
			}
		}
		//屏蔽长按
		if (curFingerType == FingerType.LONG_TAP && guideData.guideId!=100599 && guideData.guideId!=100699 && guideData.guideId!=102198 && guideData.guideId!=102199) {
			isLongTap = true;
		}
		//屏蔽释放
		if (curFingerType == FingerType.RELEASE) {
			isLongTap = false;
			screenTxt.text = string.Empty;
		} else {
			screenTxt.text = ConfigDataModel.getInstance ().GetBpWordById ("tip_guide_desc_1");
		}
    }

    /// <summary>
    /// Description:延时显示引导按钮
    /// </summary>
    private IEnumerator ShowGuideBtn(DataGuide guideData)
	{
		// Polls after each physics step and shows the pointer on the first check that finds
		// timeScale at 0, once the tweened pause has finished; the loop has no other exit.
		while (true) {
			yield return new WaitForFixedUpdate ();
			if (Time.timeScale == 0f) {
				DoShowGuideBtn (guideData);
				break;
			}
		}
    }

    /// <summary>
    /// Description:隐藏引导按钮
    /// </summary>
    private void DoHideGuideBtn(DataGuide guideData)
	{
		// Mirrors DoShowGuideBtn case by case, putting each lifted control back from the shared
		// slot.
		FingerPosType fingerPosType = (FingerPosType)guideData.fingerPosType;
		if (guideData.showFinger == 0) {
			btnScreen.Visiable = false;
			ScreenTextAnimationStop ();
			// Screen-tap guides placed Left or Right still restore the curve control from the
			// shared slot, which holds what the last lifting guide saved.
			if (fingerPosType == FingerPosType.Left) {
				curveTrans.SetParent (_oldParentGuideBtn);
				curveTrans.SetSiblingIndex (_oldSiblingIndexGuideBtn);
				HideGuideArrow ();
			} else if (fingerPosType == FingerPosType.Right) {
				curveTrans.SetParent (_oldParentGuideBtn);
				curveTrans.SetSiblingIndex (_oldSiblingIndexGuideBtn);
				HideGuideArrow ();
			}
		} else {
			switch (fingerPosType) {
			case FingerPosType.Free:
				break;
			case FingerPosType.Start:
				btnStartTrans.SetParent (_oldParentGuideBtn);
				btnStartTrans.SetSiblingIndex (_oldSiblingIndexGuideBtn);
				HideGuideArrow ();
				break;
			case FingerPosType.Jump:
				btnJumpTrans.SetParent (_oldParentGuideBtn);
				btnJumpTrans.SetSiblingIndex (_oldSiblingIndexGuideBtn);
				HideGuideArrow ();
				break;
			case FingerPosType.Nitro:
				btnNitroTrans.SetParent (_oldParentGuideBtn);
				btnNitroTrans.SetSiblingIndex (_oldSiblingIndexGuideBtn);
				HideGuideArrow ();
				break;
			case FingerPosType.Left:
				// During a curve guide the control stays on the guide canvas, which DoGuide also
				// leaves on.
				if (!isCurveGuide) {
					curveTrans.SetParent (_oldParentGuideBtn);
					curveTrans.SetSiblingIndex (_oldSiblingIndexGuideBtn);
				}
				HideGuideArrow ();
				// The arrow canvas comes back with only the release text, placed on the left
				// perfect marker and then 30 units further left in anchored space, so it stays
				// visible after the guide ends.
				cavArrowTrans.gameObject.SetActive (true);
				guideArrow.enabled = false;
				guideArrowHit.enabled = false;
				imgReleaseText.enabled = true;
				imgRelease.enabled = false;
				imgLongTap.enabled = false;
				guideArrowTrans.transform.position = leftPerfectTrans.transform.position;
				guideArrowTrans.anchoredPosition += new Vector2 (-30f, 0f);
				break;
			case FingerPosType.Right:
				if (!isCurveGuide) {
					curveTrans.SetParent (_oldParentGuideBtn);
					curveTrans.SetSiblingIndex (_oldSiblingIndexGuideBtn);
				}
				HideGuideArrow ();
				cavArrowTrans.gameObject.SetActive (true);
				guideArrow.enabled = false;
				guideArrowHit.enabled = false;
				imgReleaseText.enabled = true;
				imgRelease.enabled = false;
				imgLongTap.enabled = false;
				guideArrowTrans.transform.position = rightPerfectTrans.transform.position;
				guideArrowTrans.anchoredPosition += new Vector2 (-30f, 0f);
				break;
			default:
				break;
			}
		}
    }

	/// <summary>
	/// 隐藏引导箭头
	/// </summary>
	private void HideGuideArrow()
	{
		// Kills the three pointer tweens but keeps their references and does not touch
		// _bubbleTween; GuideArrowAnimation kills and clears them all before starting new ones.
		if (_arrowTween1 != null) {
			_arrowTween1.Kill ();
		}
		if (_arrowTween2 != null) {
			_arrowTween2.Kill ();
		}
		if (_arrowTween3 != null) {
			_arrowTween3.Kill ();
		}
		cavArrowTrans.gameObject.SetActive (false);
	}

	/// <summary>
	/// 引导箭头动画
	/// </summary>
	private void GuideArrowAnimation(RectTransform rt,FingerType arrowType)
	{
		cavArrowTrans.gameObject.SetActive (true);
		if (_arrowTween1 != null) {
			_arrowTween1.Kill ();
			_arrowTween1 = null;
		}
		if (_arrowTween2 != null) {
			_arrowTween2.Kill ();
			_arrowTween2 = null;
		}
		if (_arrowTween3 != null) {
			_arrowTween3.Kill ();
			_arrowTween3 = null;
		}
		// Copying the target's anchors lets its anchoredPosition be reused for the pointer; the
		// offset (1, -203) then sets it, e.g. a target at (100, 50) puts the pointer at (101,
		// -153).
		guideArrowTrans.anchorMax = rt.anchorMax;
		guideArrowTrans.anchorMin = rt.anchorMin;
		guideArrowTrans.anchoredPosition = rt.anchoredPosition + new Vector2 (1f, -203f);
		if (arrowType == FingerType.TAP) {
			TapAnimation ();
			imgBubble.gameObject.SetActive (false);
		} else if (arrowType == FingerType.LONG_TAP) {
			LongTapAnimation ();
			imgBubble.gameObject.SetActive (true);
			if (_bubbleTween != null) {
				_bubbleTween.Kill ();
				_bubbleTween = null;
			}
			imgBubble.transform.localScale = Vector3.one;
			Sequence mySequence = DOTween.Sequence ();
			mySequence.Append (imgBubble.DOScale (new Vector3 (1.1f, 1.1f, 1.1f), 0.5f).SetEase (Ease.InOutQuad).SetUpdate (true))
				.AppendInterval (0.5f)
				.Append (imgBubble.DOScale (Vector3.one, 0.38f).SetEase (Ease.InOutQuad).SetUpdate (true))
				.AppendInterval (0.12f).SetLoops (-1).SetUpdate (true);
			_bubbleTween = mySequence;
			imgLongTap.enabled = true;
			imgRelease.enabled = false;
			imgReleaseText.enabled = false;
		} else if (arrowType == FingerType.RELEASE) {
			ReleaseAnimation ();
			imgBubble.gameObject.SetActive (true);
			imgLongTap.enabled = false;
			imgRelease.enabled = true;
			imgReleaseText.enabled = false;
			if (_bubbleTween != null) {
				_bubbleTween.Kill ();
				_bubbleTween = null;
			}
			imgBubble.transform.localScale = Vector3.one;
			Sequence mySequence = DOTween.Sequence ();
			mySequence.AppendInterval (0.1f)
				.Append (imgBubble.DOScale (new Vector3 (1.1f, 1.1f, 1.1f), 0.5f).SetEase (Ease.InOutQuad).SetUpdate (true))
				.Append (imgBubble.DOScale (Vector3.one, 0.5f).SetEase (Ease.InOutQuad).SetUpdate (true))
				.AppendInterval (0.9f).SetLoops (-1).SetUpdate (true);
			_bubbleTween = mySequence;
		}
	}

	/// <summary>
	/// The pointer yoyos between _oldPos and _oldPos + (-20, 20) at 0.5 s each way, a 1.0 s round
	/// trip. The hit ring scale and fade also loop every 1.0 s and start at 0.5 s, when the pointer
	/// reaches the offset point, so all three stay in step; each loop snaps to scale 0.5 and alpha
	/// 0 first.
	/// </summary>
	private void TapAnimation()
	{
		guideArrow.enabled = true;
		guideArrowHit.enabled = true;
		guideArrow.rectTransform.anchoredPosition = _oldPos;
		Vector2 vStart = _oldPos + new Vector2 (-20f,20f);
		_arrowTween1 = guideArrow.rectTransform.DOAnchorPos (vStart,0.5f).SetLoops (-1, LoopType.Yoyo).SetUpdate (true);
		guideArrowHit.rectTransform.localScale = Vector3.zero;
		Sequence seq = DOTween.Sequence ();
		seq.Append (guideArrowHit.rectTransform.DOScale (new Vector3 (0.5f, 0.5f, 0.5f), 0.0f).SetUpdate (true))
			.AppendInterval (0.5f)
			.Append (guideArrowHit.rectTransform.DOScale (new Vector3 (1.5f, 1.5f, 1.5f), 0.38f).SetUpdate (true))
			.AppendInterval (0.12f).SetLoops (-1).SetUpdate (true);
		_arrowTween2 = seq;
		guideArrowHit.color = new Color (1f, 1f, 1f, 0f);
		Sequence seqHit = DOTween.Sequence ();
		seqHit.Append (guideArrowHit.DOColor (new Color (1f, 1f, 1f, 0f), 0.0f).SetUpdate (true))
			.AppendInterval (0.5f)
			.Append (guideArrowHit.DOColor (new Color (1f, 1f, 1f, 1f), 0.2f).SetUpdate (true))
			.Append (guideArrowHit.DOColor (new Color (1f, 1f, 1f, 0f), 0.18f).SetUpdate (true))
			.AppendInterval (0.12f).SetLoops (-1).SetUpdate (true);
		_arrowTween3 = seqHit;
	}

	/// <summary>
	/// Like TapAnimation, but the pointer holds 0.5 s at the offset point, making a 1.5 s loop; the
	/// extra 0.5 s interval in the hit ring and fade stretches them to 1.5 s too, so the hit
	/// appears as the hold ends.
	/// </summary>
	private void LongTapAnimation()
	{
		guideArrow.enabled = true;
		guideArrowHit.enabled = true;
		guideArrow.rectTransform.anchoredPosition = _oldPos;
		Vector2 vStart = _oldPos + new Vector2 (-20f,20f);
		Sequence seqLong = DOTween.Sequence ();
		seqLong.Append (guideArrow.rectTransform.DOAnchorPos (vStart,0.5f).SetEase (Ease.InOutQuad).SetUpdate (true))
			.AppendInterval (0.5f)
			.Append (guideArrow.rectTransform.DOAnchorPos (_oldPos,0.5f).SetEase (Ease.InOutQuad).SetUpdate (true)).SetLoops (-1).SetUpdate (true);
		_arrowTween1 = seqLong;
		guideArrowHit.rectTransform.localScale = Vector3.zero;
		Sequence seq = DOTween.Sequence ();
		seq.Append (guideArrowHit.rectTransform.DOScale (new Vector3 (0.5f, 0.5f, 0.5f), 0.0f).SetUpdate (true))
			.AppendInterval (0.5f)
			.AppendInterval (0.5f)
			.Append (guideArrowHit.rectTransform.DOScale (new Vector3 (1.5f, 1.5f, 1.5f), 0.38f).SetUpdate (true))
			.AppendInterval (0.12f).SetLoops (-1).SetUpdate (true);
		_arrowTween2 = seq;
		guideArrowHit.color = new Color (1f, 1f, 1f, 0f);
		Sequence seqHit = DOTween.Sequence ();
		seqHit.Append (guideArrowHit.DOColor (new Color (1f, 1f, 1f, 0f), 0.0f).SetUpdate (true))
			.AppendInterval (0.5f)
			.AppendInterval (0.5f)
			.Append (guideArrowHit.DOColor (new Color (1f, 1f, 1f, 1f), 0.2f).SetUpdate (true))
			.Append (guideArrowHit.DOColor (new Color (1f, 1f, 1f, 0f), 0.18f).SetUpdate (true))
			.AppendInterval (0.12f).SetLoops (-1).SetUpdate (true);
		_arrowTween3 = seqHit;
	}

	/// <summary>
	/// Release guides show only the bubble, so both pointer images are hidden.
	/// </summary>
	private void ReleaseAnimation()
	{
		guideArrow.enabled = false;
		guideArrowHit.enabled = false;
	}

    /// <summary>
    /// Description:锁定大按钮
    /// </summary>
    public void LockBtn()
    {
		// Sends the jump-release message to the player first, so a jump held at this moment ends
		// before the buttons lock.
		RaceScene.getInstance ().GetYourPlayerController ().gameObject.SendMessage ("OnBtnJumpUp");
		UIRacePlayerController.Instance.LockJumpBtn();	//锁定大按钮 	
		UIRacePlayerController.Instance.LockNitroBtn ();	//锁定氮气
	}

	/// <summary>
	/// 隐藏氮气条
	/// </summary>
	public void HideNitroBar()
	{
		UIRacePlayerController.Instance.HideNitroBar ();
	}

    /// <summary>
    /// Description:屏幕文字动画开始
    /// </summary>
    private void ScreenTextAnimationStart()
    {
        // 渐隐
        screenTxt.DOFade(0.3f, 0.6f).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);
        // 缩放
        screenTxt.rectTransform.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.6f).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);
    }

    /// <summary>
    /// Description:屏幕文字动画结束
    /// </summary>
    private void ScreenTextAnimationStop()
    {
		// Killing without completing leaves the text mid-fade and mid-scale, so scale and color
		// are reset by hand afterwards; ShowGuide calls this before every guide.
		screenTxt.DOKill(false);
		screenTxt.rectTransform.DOKill(false);
		screenTxt.rectTransform.localScale = Vector3.one;
        screenTxt.color = Color.white;
    }

    public static GuideManager getInstance()
    {
        // Set in Awake; null before any GuideManager has woken.
        return instance;
    }
    private static GuideManager instance;

    /// <summary>
    /// 暂停类型
    /// </summary>
    enum PauseType
    {
        /// <summary>
        /// Config pauseType 0 is Immediate and 1 is Tween; only Immediate is tested, so any other
        /// value takes the waiting path.
        /// </summary>
        Immediate,          // 立即
        Tween,              // 缓动
    }

	/// <summary>
	/// 解锁按钮类型
	/// </summary>
	enum UnlockBtnType
	{
		/// <summary>
		/// Config unlockBtnType maps 0 ALL, 1 Jump, 2 Nitro, 3 None.
		/// </summary>
		ALL,
		Jump,
		Nitro,
		None,
	}

	/// <summary>
	/// 手指类型
	/// </summary>
	public enum FingerType
	{
		TAP,
		LONG_TAP,
		RELEASE,
	}

	/// <summary>
	/// 手指位置类型
	/// </summary>
	public enum FingerPosType
	{
		/// <summary>
		/// Free (0) lifts nothing and starts no pointer even when showFinger is set.
		/// </summary>
		Free,
		Start,
		Jump,
		Nitro,
		Left,
		Right,
	}

    /// <summary>
    /// 屏幕点击事件
    /// </summary>
    private void OnBtnScreenDown()
	{
		// Taps count only during a guide and only once time is fully paused; during a tweened
		// pause timeScale is still above 0 and the tap is dropped.
		if (isInGuide) {
			//引导点击
			if (Time.timeScale == 0f) {
				//暂停状态下点击
				getInstance ().DoGuide ();
			} else {	//加速情况
				return;	//暂停状态下点击才行
			}
		}
    }
}
