/*
 * Drives the in-race HUD for every race type and acts as the one point other race code uses to
 * reach it, through the static Instance. Awake wires the pause, lookback and full-screen buttons
 * and moves the combo view off-screen. Start reads RaceManager's raceInfo and, by race type, shows
 * or hides the widgets and instantiates the endless friend panel, the target-ready and talk
 * panels, or the eye overlay. After that, callers switch UI states (start run, default controls,
 * curve QTE, scene show), hand input handlers to the jump, start, curve and nitro buttons, and
 * push values such as score, speed, laps, run time, HP and progress. Lock and hide flags plus
 * raceUIType carry state between these calls, so a lock set by one call holds until the matching
 * unlock.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

////////////////////////////////////////////////////
// 比赛界面：左上中右上中，具体内容看子脚本
////////////////////////////////////////////////////
public class UIRacePlayerController : MonoBehaviour
{
	/// <summary>
	/// Awake hooks up lookback and pause itself, while jump and start only get handlers from
	/// callers through AddJumpButton_* and AddStartButton_Down.
	/// </summary>
	public UIButtonImage 		btnJump;
	public UIButtonImage 		btnStart;
	public UIButtonImage 		btnLookback;
	public UIButtonImage 		btnPause;

	// 名次进度
	public UIRaceProgress 		uiRaceProgress;
	// 排名名字
	public Text[] 				rankPlayerName;
	// 分数
	public UITextNumber 		score;
	// 分数加成提示
	public Text					scoreBonusX;
	// 分数加成
	public UITextNumber 		scoreBonus;
	// 速度图标
	public Image 				speedTxt;
	// 速度数值
	public UITextNumber 		speedValue;
	// 圈数图标
	public Image 				lapTxt;
	// 圈数数值
	public Text 				lapValue;
	// 血量
	public UIHpHeartBar			hpHeartBar;
	// 倒计时 
	public Image				imgRunTime;
	public Text					labelRunTime;
	// 无尽模式：倒计时增加+...
	public Text					labelAddRunTime; 
	// 无尽模式：分数+...
	public Text					labelExtraScore;
	// 无尽模式：宝箱
	public Image 				imgEndlessBox;
	// 无尽模式：宝箱数
	public Text					labelEndlessBox;
	// 非无尽模式：终点旗
	public Image 				imgFlag;

	// 场景切换
	public GameObject			leftUpGo;
	public GameObject			centerUpGo;
	public GameObject			rightUpGo;

	// 右中 - 无尽模式：好友数据 
	private UIEndlessFriendInfo _uiEndlessFriendInfo;

	// combo：b中 
	public UICombo 					uiCombo;
	// qte连击：右中
	public UIQTEResultGroup 		uiQTEResultGroup;

	// 无尽模式：距离终点
	public Text 				lbEndlessTarget;
	/// <summary>
	/// Shown only in Endless races; UpdateEndlessProgress writes the player's distance into it.
	/// </summary>
	public Text 				lbEndlessDist;

	// 小游戏 Treasure 
	public Image 				imgTreasureGold;
	/// <summary>
	/// Start shows at most one of the two treasure images, chosen by TreasureSpaceManager's current
	/// type, and both stay hidden outside Treasure races.
	/// </summary>
	public Image				imgTreasureEnergy;
	public Text					lbTreasure;

	// 比赛前介绍
	private UIRaceTargetReady 	_uiRaceTargetReady;
	/// <summary>
	/// These three are created in Start only for some race types: target-ready and talk in Race
	/// (talk only when the level has talk lists), eye only in ShowLevel. In every other case they
	/// stay null, so the eye methods below expect a ShowLevel race.
	/// </summary>
	private UIRaceTalk 			_uiRaceTalk;
	private UIEye 				_uiEye;

	//  ------------- 其他模块 -------------
	public UICurveModule 		curveQTE_Imp;
	public UINitroModule 		nitroModule_Imp;
	public UIPauseModule		pauseModule;
	public UIRaceTargetModule	raceTargetModule;
	public UIPVERespawn			pveRespawn;
	/// <summary>
	/// Full-screen touch area that Awake binds to OnBtnScreenClick; DoFinishSceneShow hides it.
	/// </summary>
	public SingleUIResponse		btnScreen;
	public RectTransform		effectWaitTrans;

	/// <summary>
	/// _isLockJump stops ShowDefault from showing the jump button again, _isLockNitro is passed on
	/// to ShowNitroFunc, and _isHideNitroBar lets the bar be restored only once after HideNitroBar.
	/// </summary>
	private bool				_isLockJump = false;
	private bool				_isLockNitro = false;
	private bool				_isHideNitroBar = false;

	/// <summary>
	/// Assigned in Awake, so it refers to the most recently awakened HUD.
	/// </summary>
	public	static UIRacePlayerController Instance;

	/// <summary>
	/// Holds the combo view's rect and its start position, so Show4FinishSceneShow can undo the
	/// off-screen shift made in Awake.
	/// </summary>
	private RectTransform 		_uiQteRectTrans;
	private Vector2 			_uiQteOldPos;

	/// <summary>
	/// Written by ShowStartRun (QTE_StartRun), ShowCurveQTEUI (QTE_Curve) and ShowDefault
	/// (Default).
	/// </summary>
	private RaceUIType			raceUIType;



	private bool 		isShowItemBtn = false;

	void Awake()
	{
		Instance = this;
		raceUIType = RaceUIType.Default;

		// Down and up are paired: holding turns the camera to look back, and releasing resets it
		// through OnBtnLookbackUp.
		this.btnLookback.AddEvent( this.OnBtnLookbackDown, EventTriggerType.PointerDown);
		this.btnLookback.AddEvent( this.OnBtnLookbackUp, EventTriggerType.PointerUp);

		this.btnPause.AddEvent( this.OnBtnPauseClick, EventTriggerType.PointerClick);
		this.btnScreen.AddEvent( this.OnBtnScreenClick, EventTriggerType.PointerDown);		// down比较快，缩短对白时间，提升玩家体验

		labelAddRunTime.gameObject.SetActive( false);
		labelExtraScore.gameObject.SetActive( false);

		// Shifting the combo 1000 units left keeps it off-screen during the intro; an anchored
		// position of (50, 0) becomes (-950, 0) until Show4FinishSceneShow restores it.
		_uiQteRectTrans = uiCombo.GetComponent<RectTransform>();
		_uiQteOldPos = _uiQteRectTrans.anchoredPosition;
		_uiQteRectTrans.anchoredPosition = _uiQteRectTrans.anchoredPosition - new Vector2(1000f, 0);

		// ShowQTEResult and ShowEffectWait scale viewport coordinates by this rect's size, so it
		// must be set before either runs.
		_rootRect = transform.GetComponent<RectTransform>();

		pveRespawn.gameObject.SetActive( false);
	}
	
	/// <summary>
	/// Resets the score and speed readouts, then sets up the widgets for the race type; the type
	/// blocks run in order, so a later block can override an earlier one.
	/// </summary>
	void Start ()
	{
		score.SetNumber( 0);
		speedValue.SetNumber( 0);

		ClearQTEResult();
		if( curveQTE_Imp)
		{
			curveQTE_Imp.HideQTECurve();
		}

		var raceInfo = RaceManager.getInstance().raceInfo;
		// The pause button shows a quit image here, and OnBtnPauseClick does not pause these two
		// race types.
		if(raceInfo.raceType==RaceType.PVP || raceInfo.raceType==RaceType.Ladder)
		{
			btnPause.SetImage( "btn_quit");
		}

		// 无尽模式
		if( raceInfo.raceType == RaceType.Endless)
		{
			// The friend panel goes under the right-up group as first sibling so it draws beneath
			// the other children, then gets a fixed offset and a unit local scale.
			UnityEngine.Object endlessObj=GameAssetManager.getInstance().LoadPrefab( "2D/EndlessFriendInfo");
			GameObject endlessGo=UnityEngine.Object.Instantiate(endlessObj) as GameObject;
			RectTransform endlessTrans=endlessGo.GetComponent<RectTransform>();
			endlessTrans.SetParent( rightUpGo.GetComponent<RectTransform>());
			endlessTrans.SetAsFirstSibling();
			endlessTrans.anchoredPosition3D = new Vector3( 33, -20, 0);
			endlessTrans.localScale = Vector3.one;
			_uiEndlessFriendInfo = endlessGo.GetComponent<UIEndlessFriendInfo>();

			imgEndlessBox.gameObject.SetActive( true);
			labelEndlessBox.gameObject.SetActive( true);
			imgFlag.gameObject.SetActive(false);
			labelEndlessBox.text = "0";
			_uiEndlessFriendInfo.gameObject.SetActive(true);

			lapTxt.gameObject.SetActive(false);
			lapValue.gameObject.SetActive(false);

			lbEndlessTarget.gameObject.SetActive(true);
			lbEndlessDist.gameObject.SetActive(true);

			lbEndlessDist.text = "0";

			raceTargetModule.gameObject.SetActive(false);
		}
		else
		{
			imgEndlessBox.gameObject.SetActive( false);
			labelEndlessBox.gameObject.SetActive( false);
			imgFlag.gameObject.SetActive(true);
			// Non-endless races start the lap display at 1 of loopCount.
			UpdateRaceLap( 1,raceInfo.loopCount);

			lbEndlessTarget.gameObject.SetActive(false);
			lbEndlessDist.gameObject.SetActive(false);

			raceTargetModule.gameObject.SetActive(true);
		}

		// This block runs after the Endless/else block, so in Treasure races it hides
		// raceTargetModule again even though the else branch showed it. If the type is neither
		// Gold nor Energy, the images and label keep their prefab state.
		if( raceInfo.raceType == RaceType.Treasure)
		{
			raceTargetModule.gameObject.SetActive(false);
			var type = TreasureSpaceManager.getInstance().curType;
			lbTreasure.text = "0";
			if( type == TreasureSpaceType.Gold)
			{
				imgTreasureGold.gameObject.SetActive(true);
				imgTreasureEnergy.gameObject.SetActive(false);
				lbTreasure.gameObject.SetActive( true);
			}
			else if( type == TreasureSpaceType.Energy)
			{
				imgTreasureGold.gameObject.SetActive(false);
				imgTreasureEnergy.gameObject.SetActive(true);
				lbTreasure.gameObject.SetActive( true);
			}
		}
		else
		{
			imgTreasureGold.gameObject.SetActive(false);
			imgTreasureEnergy.gameObject.SetActive(false);
			lbTreasure.gameObject.SetActive( false);
		}

		// talk
		if( raceInfo.raceType == RaceType.Race)
		{
			// The target-ready panel is created, initialised, attached to this canvas's parent and
			// hidden; it appears later through ShowRaceTalk or ShowTargetRaceReady.
			UnityEngine.Object readyObj=GameAssetManager.getInstance().LoadPrefab( "2D/Cav_RaceTargetReady");
			GameObject readyGo=UnityEngine.Object.Instantiate(readyObj) as GameObject;
			_uiRaceTargetReady = readyGo.GetComponent<UIRaceTargetReady>();
			_uiRaceTargetReady.InitRaceTarget();

			uGUIPlayTool.SetRectParentFrame( readyGo.transform,this.transform.parent,true);

			var startList = ConfigDataModel.getInstance().GetStartTalkListByLevelId( raceInfo.dataLevel.levelId);
			var endList = ConfigDataModel.getInstance().GetEndTalkListByLevelId( raceInfo.dataLevel.levelId);
			// A talk panel is built if the level has either a start or an end talk list.
			if( startList != null || endList != null)
			{
				UnityEngine.Object talkObj=GameAssetManager.getInstance().LoadPrefab( "2D/Cav_RaceTalk");
				GameObject talkGo=UnityEngine.Object.Instantiate(talkObj) as GameObject;
				_uiRaceTalk = talkGo.GetComponent<UIRaceTalk>();
				_uiRaceTalk.InitTalk( raceInfo.dataLevel.levelId, startList,endList);

				uGUIPlayTool.SetRectParentFrame( talkGo.transform,this.transform.parent,true);
			}
			_uiRaceTargetReady.HideSelf();
		}
		else
		{
			// Marking the target done for other race types keeps OnBtnScreenClick from waiting on
			// a target that never appears.
			raceInfo.isRaceTargetDone = true;
		}

		if( raceInfo.raceType == RaceType.ShowLevel)
		{
			// ShowLevel adds the eye overlay, hidden at first, and removes the target module and
			// the run-time widgets.
			UnityEngine.Object eyeObj=GameAssetManager.getInstance().LoadPrefab( "2D/Cav_Eye");
			GameObject eyeGo=UnityEngine.Object.Instantiate(eyeObj) as GameObject;
			_uiEye = eyeGo.GetComponent<UIEye>();
			_uiEye.Hide();

			uGUIPlayTool.SetRectParentFrame( eyeGo.transform,this.transform.parent,true);

			raceTargetModule.gameObject.SetActive(false);
			labelRunTime.gameObject.SetActive(false);
			imgRunTime.gameObject.SetActive(false);
		}
	}

	//////////////////////////////////////////////////////////
	// public 接口部分 
	//////////////////////////////////////////////////////////

	// 操作类：具体动作由对应模块处理
	public void AddJumpButton_Up( UnityAction action)
	{
		btnJump.AddEvent( action, EventTriggerType.PointerUp);
	}
	public void AddJumpButton_Down( UnityAction action)
	{
		btnJump.AddEvent( action, EventTriggerType.PointerDown);
	}

	public void AddItemOption_PointClick( UnityAction action)
	{
	}

	public void AddStartButton_Down( UnityAction action)
	{
		btnStart.AddEvent( action, EventTriggerType.PointerDown);
	}

	public void AddLeftButton_Down( UnityAction action)
	{
		// The curve and nitro buttons go through ResetEvent, while the jump and start buttons
		// above use AddEvent.
		curveQTE_Imp.leftOptionBtn.ResetEvent( action, EventTriggerType.PointerDown);
	}

	public void AddLeftButton_Up( UnityAction action)
	{
		curveQTE_Imp.leftOptionBtn.ResetEvent( action, EventTriggerType.PointerUp);
	}

	public void AddRightButton_Down( UnityAction action)
	{
		curveQTE_Imp.rightOptionBtn.ResetEvent( action, EventTriggerType.PointerDown);
	}

	public void AddRightButton_Up( UnityAction action)
	{
		curveQTE_Imp.rightOptionBtn.ResetEvent( action, EventTriggerType.PointerUp);
	}

	public void AddNitroButton_Down( UnityAction action)
	{
		nitroModule_Imp.triggerBtn.ResetEvent( action, EventTriggerType.PointerDown);
	}

	public void AddNitroButton_Up( UnityAction action)
	{
		nitroModule_Imp.triggerBtn.ResetEvent( action, EventTriggerType.PointerUp);
	}

	//////////////////////////////////////////////////////////
	// public 接口部分 
	//////////////////////////////////////////////////////////

	// UI切换
	public void ShowStartRun()
	{
		btnStart.ShowButton();
		btnStart.DisableButton();
		HideDefault();

		raceUIType = RaceUIType.QTE_StartRun;
	}

	public void EnableStartRun()
	{
		btnStart.EnableButton();
	}

	public void DisableStartRun()
	{
		btnStart.DisableButton();
	}

	/// <summary>
	/// Hides the start button, all three top groups and the default controls while the scene is
	/// shown.
	/// </summary>
	public void Hide4SceneShow()
	{
		btnStart.HideButton();

		rightUpGo.SetActive(false);
		leftUpGo.SetActive(false);
		centerUpGo.SetActive(false);
		
		HideDefault();
	}

	/// <summary>
	/// Restores the top groups and the combo position, then enters the start-run state; in Race
	/// mode the target-ready panel is hidden again.
	/// </summary>
	public void Show4FinishSceneShow()
	{
		rightUpGo.SetActive(true);
		leftUpGo.SetActive(true);
		centerUpGo.SetActive(true);
		
		_uiQteRectTrans.anchoredPosition = _uiQteOldPos;
		ShowStartRun();

		if( _uiRaceTargetReady != null)
		{
			_uiRaceTargetReady.HideSelf();
		}
	}

	/// <summary>
	/// Jump is shown only when not locked. Unless isHideNitroFunc is set, the nitro lock flag is
	/// passed straight to ShowNitroFunc.
	/// </summary>
	public void ShowDefault( bool isHideNitroFunc=false)
	{
		if( !_isLockJump)
		{
			btnJump.ShowButton();
		}

		if (!isHideNitroFunc)
		{
			if (_isLockNitro)
				nitroModule_Imp.ShowNitroFunc(true);
			else
				nitroModule_Imp.ShowNitroFunc(false);
		}

		btnStart.HideButton();
		
		btnLookback.ShowButton();
		
		raceUIType = RaceUIType.Default;
	}

	public void HideDefault()
	{
		btnJump.HideButton();
		nitroModule_Imp.CloseNitroFunc();
		// HideBtnLookback first releases the lookback, so the camera is not left turned back while
		// the button is hidden.
		HideBtnLookback();
	}

	public void HideAllRaceUI()
	{
		gameObject.SetActive(false);
	}

	public void ShowAllRaceUI()
	{
		gameObject.SetActive(true);
	}

	// 锁住操作UI
	public void LockJumpBtn()
	{
		btnJump.HideButton();
		_isLockJump = true;
	}

	public void LockNitroBtn()
	{
		nitroModule_Imp.StopNitroEffect();
		nitroModule_Imp.HideTriggerBtn();
		_isLockNitro = true;
	}

	public void HideNitroBar()
	{
		nitroModule_Imp.HideNitroSliderBar();
		_isHideNitroBar = true;
	}

	public void ShowNitroBar()
	{
		// Only restores the bar if HideNitroBar hid it, so a repeated call does nothing.
		if( _isHideNitroBar)
		{
			nitroModule_Imp.ShowNitroSliderBar();
			_isHideNitroBar = false;
		}
	}

	public void UnlockJumpBtn()
	{
		btnJump.ShowButton();
		_isLockJump = false;
	}

	public void UnlockNitroBtn()
	{
		// ShowNitroUI runs first so the module is active, then the trigger and bar are restored
		// only if they were locked or hidden.
		ShowNitroUI();
		
		if( _isLockNitro)
		{
			nitroModule_Imp.ShowTriggerBtn();
			_isLockNitro = false;
		}

		if( _isHideNitroBar)
		{
			nitroModule_Imp.ShowNitroSliderBar();
			_isHideNitroBar = false;
		}
	}
	
	/// <summary>
	/// 11.11 关闭本界面暂停按钮
	/// </summary>
	public void HidePauseBtn()
	{
		btnPause.gameObject.SetActive(false);
	}

	/// <summary>
	/// 11.11 显示本界面暂停按钮
	/// </summary>
	public void ShowPauseBtn()
	{
		// Showing the pause button also clears IsPaused.
		IsPaused = false;
		btnPause.gameObject.SetActive(true);
	}

	public bool IsPauseButtonVisible()
	{
		return btnPause.gameObject.activeSelf;
	}

	public void OnBtnPauseClick()
	{
		var raceInfo = RaceManager.getInstance().raceInfo;
		// PVP and Ladder only open the pause UI; the race keeps running and IsPaused stays false.
		if(raceInfo.raceType!=RaceType.PVP && raceInfo.raceType != RaceType.Ladder)
		{
			IsPaused = true;
			RaceManager.getInstance().PauseRace(true);
		}
		pauseModule.ShowPauseUI();
	}

	public void ShowBtnItem()
	{
		isShowItemBtn = true;
	}

	public void HideBtnItem()
	{
		isShowItemBtn = false;
	}

	public void ShowCurveQTEUI()
	{
		curveQTE_Imp.ShowQTECurve();

		HideDefault();
		ClearQTEResult();
		raceUIType = RaceUIType.QTE_Curve;
	}

	public void HideCurveQTEUI()
	{
		curveQTE_Imp.HideQTECurve();

		// ShowDefault already shows lookback and sets raceUIType back to Default.
		ShowDefault();
		ClearQTEResult();
		btnLookback.ShowButton();
	}

	public void StartCurveQTE( CurveInfo curveInfo)
	{
		curveQTE_Imp.StartCurve(curveInfo);
	}

	public void EndCurveQTE()
	{
		curveQTE_Imp.EndCurve();
	}
	
	public void CurveBtnUp4Guide()
	{
		curveQTE_Imp.Up4Guide();
	}

	public void ClearQTEResult()
	{
	}

	// 显示combo结果
	public void ShowQTEResult( QTEResult result, QTEInfoType qteInfo, int fruitType=0)
	{
		// The player controller processes the result first, then the combo view and the floating
		// result group show it.
		var playerController = RaceScene.getInstance().GetYourPlayerController();
		playerController.ProcessQteResult( result);

		uiCombo.Show( result, qteInfo, playerController.racePlayerInfo);

		Vector2 viewPos = Camera.main.WorldToViewportPoint( playerController.transform.position);
		// The player's viewport position is scaled to canvas size and moved 100 left; a viewport
		// of (0.5, 0.25) on a 1280x720 root gives (540, 180).
		Vector2 newPos = new Vector2( viewPos.x*_rootRect.rect.width-100, viewPos.y*_rootRect.rect.height);
		uiQTEResultGroup.Show( result, fruitType, newPos);
	}

	//////////////////////////////////////////////////////////
	// 氮气模块：要初始化（数据方面），其他均不用管
	//////////////////////////////////////////////////////////

	public void InitNitroModule()
	{
		nitroModule_Imp.Initialize();
	}

	public void ShowNitroUI()
	{
		if(!nitroModule_Imp.gameObject.activeSelf)
			nitroModule_Imp.ShowNitroFunc();
	}

	public void StopPlayerNitro()
	{
		nitroModule_Imp.StopNitroEffect();
	}

	public void UpdateNitroMaxEffect()
	{
		nitroModule_Imp.UpdateNitroMaxEffect();
	}

	//////////////////////////////////////////////////////////
	// 训练模式
	//////////////////////////////////////////////////////////

	// 不设置秒表的毫秒值：播放动画效果之后
	public void ShowReactionTime( float time)
	{
		string timeStr = BpUtil.TimeToStringNoMin( time);
	}

	//////////////////////////////////////////////////////////
	// 各个进度条相关
	//////////////////////////////////////////////////////////

	public void InitRank( int playerCount)
	{
	}

	public void UpdateRankName( int i, string playerName)
	{
	}

	//////////////////////////////////////////////////////////
	// 无尽模式
	//////////////////////////////////////////////////////////
	
	public void InitRaceProgress4Endless( float dist)
	{
		uiRaceProgress.Init4Endless(dist);
	}

	public void UpdateEndlessDist( float dist)
	{
		uiRaceProgress.UpdateEndlessDist(dist);
	}

	public void UpdateEndlessProgress( RacePlayerInfo racePlayerInfo)
	{
		uiRaceProgress.UpdateEndlessProgress(racePlayerInfo);
		// The cast drops the fraction, so a distance of 123.9 shows as "123".
		lbEndlessDist.text = ((int)racePlayerInfo.distance.GetValue()).ToString();
	}
	
	//////////////////////////////////////////////////////////
	// set方法
	//////////////////////////////////////////////////////////
	
	public void InitRaceProgress( int loop, int totalWpCount)
	{
		uiRaceProgress.Init(loop, totalWpCount);
	}

	public void UpdatePlayerProgress( RacePlayerInfo racePlayerInfo, int curWpIndex, int wpLoopCount)
	{
		// Progress updates are skipped while the progress bar is inactive.
		if( uiRaceProgress.gameObject.activeSelf)
			uiRaceProgress.UpdatePlayerProgress(racePlayerInfo, curWpIndex, wpLoopCount);
	}

	public void InitRaceTarget()
	{
		raceTargetModule.InitRaceTarget();
	}

	public void ShowNextTarget()
	{
		raceTargetModule.ShowNextTarget();
	}

	public void SetCurTargetIndex( int index)
	{
		raceTargetModule.SetCurTargetIndex(index);
	}

	// 数值
	public void UpdateScore(int value)
	{
		score.SetNumber(value);
	}

	// 展示当前状态：正常或过热。用颜色+数值
	public void ShowDisplaySpeed( int value, Color color)
	{
		// The number and the speed icon get the same colour, so both change together.
		speedValue.SetNumber( value, color);
		speedTxt.color = color;
	}

	public void ShowScoreBonus( float times)
	{
		// Any positive multiplier shows the bonus; zero or less hides both the "x" label and the
		// number.
		if( times > 0)
		{
			scoreBonusX.enabled = true;
			scoreBonus.Show();
			scoreBonus.SetNumber(times);
		}
		else
		{
			scoreBonusX.enabled = false;
			scoreBonus.Hide();
		}
	}

	public void UpdateEndlessBox( int value)
	{
		labelEndlessBox.text = value.ToString();
	}

	public void ShowRunTime( float delay=0)
	{
		// With a delay, the coroutine waits and then calls this method with delay 0; Unity stops
		// the coroutine if this GameObject is deactivated first.
		if( delay == 0)
		{
			labelRunTime.gameObject.SetActive( true);
			imgRunTime.gameObject.SetActive( true);
		}
		else
		{
			StartCoroutine( ShowRunTimeCoroutine( delay));
		}
	}

	IEnumerator ShowRunTimeCoroutine( float delay)
	{
		yield return new WaitForSeconds( delay);
		ShowRunTime();
	}

	// set
	public void UpdateRaceLap( int curLap, int totalLap)
	{
		// The current lap is clamped to the total, so 4 of 3 laps shows "3/3".
		curLap = Mathf.Min( curLap, totalLap);
		lapValue.text = curLap + "/" + totalLap;
	}

	/// <summary>
	/// 11.11 下班界面自动出现场景：点击事件监听
	/// </summary>
	void OnBtnScreenClick()
	{
		// Taps are ignored until the scene, talk and race target are all done.
		if( !RaceScene.getInstance().isSceneDone)
			return;

		var raceInfo = RaceManager.getInstance().raceInfo;
		if( !raceInfo.isTalkDone)
			return;
		if( !raceInfo.isRaceTargetDone)
			return;

		if( raceInfo.raceType == RaceType.Race)
		{
			// 目标：静止不动
			_uiRaceTargetReady.HideInAnimation();
		}
		else
		{
			// 进入比赛
			DoFinishSceneShow();
		}
	}

	public void DoFinishSceneShow()
	{
		//掉头场景可能在玩家前面不见了，直接结束。
		RaceScene.getInstance().cameraController.EndFollow();
		// The camera stops following and the motor's top speed is set to 10 before the 1.5 second
		// wait that ends in FinishSceneShow.
		RaceScene.getInstance().GetYourPlayerController().SetMotorMaxSpeed(10);

		StartCoroutine( FinishSceneShowCoroutine());
		HideBtnScreen();	//防止玩家狂点滤掉，误操作
	}

	IEnumerator FinishSceneShowCoroutine()
	{
		yield return new WaitForSeconds(1.5f);
		RaceScene.getInstance().FinishSceneShow();
	}

	/// <summary>
	/// 11.11 隐藏UI
	/// </summary>
	public void HideBtnScreen()
	{
		btnScreen.gameObject.SetActive(false);
	}

	public void ShowEffectWait( Vector3 pos)
	{
		Vector3 viewPos = Camera.main.WorldToViewportPoint( pos);
		// The position is converted as in ShowQTEResult but moved 200 up; a viewport of (0.5, 0.5)
		// on 1280x720 gives (640, 560).
		Vector2 effectPos = new Vector2( viewPos.x*_rootRect.rect.width, viewPos.y*_rootRect.rect.height+200);
		effectWaitTrans.anchoredPosition = effectPos;
		effectWaitTrans.gameObject.SetActive( true);
	}

	public void HideEffectWait()
	{
		effectWaitTrans.gameObject.SetActive( false);
	}

	/// <summary>
	/// 时间不足前：红字闪烁
	/// </summary>
	public void PlayLessTimeEffect()
	{
		// The flag stops repeated calls from stacking tweens. The label starts red at alpha 0.3,
		// then fades to full alpha and scales to 1.1 every 0.5 s, looping back and forth without
		// end, while the music pitch rises to 1.2.
		if( !_isLessTime)
		{
			labelRunTime.color = new Color( 1,0,0,0.3f);
			labelRunTime.DOFade( 1, 0.5f).SetLoops(-1,LoopType.Yoyo);
			labelRunTime.rectTransform.DOScale(new Vector3(1.1f,1.1f,1.1f), 0.5f).SetLoops(-1, LoopType.Yoyo);

			AudioManager.GetInstance().DoPitchBgm(1.2f);
			_isLessTime = true;
		}
	}

	public void StopLessTimeEffect()
	{
		// Kills the tweens by their targets, the label and its rect, then resets the colour to
		// white and the music pitch to 1.
		DOTween.Kill( labelRunTime);
		DOTween.Kill( labelRunTime.rectTransform);
		labelRunTime.color = Color.white;

		AudioManager.GetInstance().DoPitchBgm(1f);
		_isLessTime = false;
	}
	//////////////////////////////////////////////////////////
	// 替换图片
	//////////////////////////////////////////////////////////

	private bool 					imageChange = false;
	private bool 					hpChange = false;
	private Vector2 				_imgComboOldPos;

	public void UpdateRunTime( RacePlayerInfo racePlayerInfo)
	{
		// Reads the player's current run time and formats it through the float overload.
		UpdateRunTime( racePlayerInfo.runTime.GetValue());
	}

	public void UpdateRunTime( float v)
	{
		string xstr = BpUtil.TimeToString(v);
		labelRunTime.text = xstr;
	}

	private bool 					_isLessTime = false;
	private int 					_curHpLayer;

	//////////////////////////////////////////////////////////
	// 无尽模式：连击时间 / 好友成绩
	//////////////////////////////////////////////////////////
	
	public void AddEndlessRunTime( float v)
	{
		// Shows the added time as "+ v"; Awake starts this label hidden.
		labelAddRunTime.text = "+ " + v.ToString();
		labelAddRunTime.gameObject.SetActive(true);
	}

	/// <summary>
	/// 更新血量信息
	/// </summary>
	/// <param name="curValue">当前值</param>
	/// <param name="totalValue">总和</param>
	public void InitHpBar( float curValue, float totalValue)
	{
		hpHeartBar.InitHp( curValue, totalValue);
	}

	public void UpdateHpBar( float value, float totalValue, float deltaValue)
	{
		hpHeartBar.UpdateHp( value, totalValue, deltaValue);
	}

	public void UpdateEndlessFriendInfo( FriendEndlessInfo friendInfo)
	{
		_uiEndlessFriendInfo.UpdateInfo( friendInfo);
	}

	public void ShowRaceTalk(TalkType talkType)
	{
		if( _uiRaceTalk != null)
		{
			// 正常播放对白
			bool hasGoOn = _uiRaceTalk.ShowTalk(talkType);
			if( hasGoOn)
			{
				// 对白出完了，展示target
				ShowTargetRaceReady( 1);
			}
		}
		// 没有对白的情况
		else if( _uiRaceTargetReady != null)
		{
			ShowTargetRaceReady( 1);
		}
	}

	private RectTransform 			_rootRect;
	
	/// <summary>
	/// Records an actual press, so a release or HideBtnLookback resets the camera only after the
	/// camera was turned back.
	/// </summary>
	private bool 					_isLookback = false;

	public void HideBtnLookback()
	{
		OnBtnLookbackUp();
		btnLookback.HideButton();
	}

	public void OnBtnLookbackDown()
	{
		_isLookback = true;
		RaceScene.getInstance().cameraController.AdjustLookback();
	}

	public void OnBtnLookbackUp()
	{
		if( _isLookback)
		{
			_isLookback = false;
			RaceScene.getInstance().cameraController.ResetCameraImmediate();
		}
	}

	// 假复活
	public void ShowPVERaiseUI( LoseType loseType)
	{
		// The respawn panel is activated before Show so its content is set while it is visible.
		pveRespawn.gameObject.SetActive( true);
		pveRespawn.Show( loseType);
	}

	public void HidePVERaiseUI()
	{
		pveRespawn.gameObject.SetActive( false);
	}

	// 只剩下短跑这样的冗余模式
	public void ShowSimpleRaceResult(RaceInfo raceInfo)
	{
		// Only level modes 1 and 2 show the bonus.
		if( raceInfo.dataLevel.levelMode == 2 || raceInfo.dataLevel.levelMode == 1)
		{
			// The bonus is remaining seconds times 1000 times the player's extra percentage,
			// truncated: 12.5 s and 0.02 give 250.
			var extraScore = (int)(raceInfo.remainTime*1000* RaceManager.getInstance().yourRacePlayerInfo.extraPercentScore.GetValue());
			labelExtraScore.text = ConfigDataModel.getInstance().GetBpWordById("tip_time_score") + " " + "<size=36>"+extraScore + "</size> " + ConfigDataModel.getInstance().GetBpWordById("tip_score_text");
			labelExtraScore.gameObject.SetActive( true);

			// The label starts flat on Y; after 1 second it grows to 1.5, drops to 0.8 and settles
			// at 1, each step taking 0.2 s.
			labelExtraScore.rectTransform.localScale = new Vector3(1, 0, 1);
			Sequence s = DOTween.Sequence();
			s.AppendInterval(1f);
			s.Append(labelExtraScore.rectTransform.DOScaleY(1.5f, 0.2f));
			s.Append(labelExtraScore.rectTransform.DOScaleY(0.8f, 0.2f));
			s.Append(labelExtraScore.rectTransform.DOScaleY(1f, 0.2f));
		}
	}

	public void ShowTargetRaceReady( float delayTime)
	{
		StartCoroutine( ShowTargetRaceReadyCoroutine( delayTime));
	}

	IEnumerator ShowTargetRaceReadyCoroutine( float delayTime)
	{
		yield return new WaitForSeconds( delayTime);
		// The null check runs after the wait, so a call in a race without the panel just ends.
		if( _uiRaceTargetReady != null)
			_uiRaceTargetReady.ShowInAnimation();
	}

	public void ShowEyeMask()
	{
		_uiEye.ShowMask();
	}

	public void PlayEye()
	{
		_uiEye.PlayEye();

	}

	public void ShowEyeText( string langId)
	{
		_uiEye.ShowEyeText( langId);
	}

	public void HideEyeText()
	{
		_uiEye.HideEyeText();
	}

	//  ------------- 气泡 -------------
	public UIBubbleFollow ShowTalkBubble(string prefabName)
	{
		UnityEngine.Object bubbleObj=GameAssetManager.getInstance().LoadPrefab( prefabName);
		GameObject bubbleGo=UnityEngine.Object.Instantiate(bubbleObj) as GameObject;
		UIBubbleFollow result = bubbleGo.GetComponent<UIBubbleFollow>();
		// Unlike the other prefabs, the bubble is attached to this transform rather than its
		// parent; the caller gets the component back and owns the bubble.
		uGUIPlayTool.SetRectParentFrame( bubbleGo.transform, this.transform, false);
		return result;
	}


	//////////////////////////////////////////////////////////
	// 金币奔跑：特殊数字处理
	//////////////////////////////////////////////////////////

	public void UpdateTreasureSpaceValue( int value)
	{
		lbTreasure.text = value.ToString();
	}

	/// <summary>
	/// OnBtnPauseClick sets this in pausable race types, and ShowPauseBtn clears it.
	/// </summary>
	public bool IsPaused;

	public Transform friendInfo_Transform;
	public void SetFriendInfo()
	{
		PlayerLevelRankInfo info = GameManager._Player.GetLevelRankInfo ();
		// current_Rank is set to -99 first and the panel hidden, so both stay that way unless a
		// rival is found.
		GameManager._Player.current_Rank = -99;
		if (info != null)
		{
			bool haveFriend = GameManager._Player.HaveFriend();
			friendInfo_Transform.gameObject.SetActive(false);
			// The rival is looked for only when a target level id is set, the player is not first
			// and has friends.
			if(info.targetLevelId != 0 && info.selfRankNo != 1) // 只有一人本关和下一关都没有标记ID
			{
				LevelInfo targetLevelInfo = LevelInfoController.Instance.GetLevelInfo(info.targetLevelId);

				if(haveFriend)
				{
					GameManager._Player.current_Rank = info.selfRankNo;
					for (int i = 0; i < info.levelRankList.Count; i++)
					{
						// The rival is the entry ranked one place above the player; self rank 5
						// picks rankNo 4. If selfRankNo is below 1, the last list entry is used.
						// If several entries match, each fills the panel in turn and the last one
						// is what shows.
						bool targetFriend = info.selfRankNo > 1 ?
								info.levelRankList[i].rankNo == info.selfRankNo - 1 :
									i == info.levelRankList.Count - 1;
						if (targetFriend) 
						{
							friendInfo_Transform.gameObject.SetActive(true);
							UIPlayerIconItem playerIcon = friendInfo_Transform.FindChild("playerIcon").GetComponent<UIPlayerIconItem>();
							// Icon strings get a "1|" prefix unless they are longer than two
							// characters and already start with it.
							if(info.levelRankList[i].playerIcon.Length > 2 && info.levelRankList[i].playerIcon.Substring(0,2) == "1|") 
							{
								playerIcon.SetContent(info.levelRankList[i].playerIcon, string.Empty, 0, null);
							}
							else
							{
								playerIcon.SetContent("1|" + info.levelRankList[i].playerIcon, string.Empty, 0, null);
							}
							Text name = friendInfo_Transform.FindChild("txt_friend_name").GetComponent<Text>();
							name.text = info.levelRankList[i].playerName;
							
							Text score = friendInfo_Transform.FindChild("txt_score").GetComponent<Text>();
							score.text = info.levelRankList[i].score.ToString();
							
							Image bgImage = friendInfo_Transform.FindChild("img_rank").GetComponent<Image>();
							Text rankText = friendInfo_Transform.FindChild("txt_rank").GetComponent<UnityEngine.UI.Text>();
							// Ranks 1 to 3 use their own rank icon with the number text hidden;
							// lower ranks use the default icon and show the number.
							if(info.levelRankList[i].rankNo <= 3)
							{
								rankText.gameObject.SetActive(false);
								string bgImageFile = "Rank/rank_icon_" + info.levelRankList[i].rankNo;
								uGUIPlayTool.LoadTextruePrefab(bgImageFile, bgImage, true);
							}
							else
							{
								rankText.gameObject.SetActive(true);
								uGUIPlayTool.LoadTextruePrefab("Rank/rank_icon_default", bgImage, true);
								rankText.text = info.levelRankList[i].rankNo.ToString();
							}
						}
					}
				}	
			}
		}
	}
	public void DisableFriendInfo()
	{
		friendInfo_Transform.gameObject.SetActive(false);
	}

	float hpBaseValue = 250;
}
