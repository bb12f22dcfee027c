using System.Collections;
using System.Collections.Generic;
using System.Security;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class RaceScene : MonoBehaviour
{
	/// <summary>
	/// Fetched from this GameObject only after the loading waits in InitScene, so calls that send
	/// FSM events fail before that point.
	/// </summary>
	private PlayMakerFSM raceFSM;

	/// <summary>
	/// The local racer's controller, set by InitPlayer when racePlayerInfo.isPlayer is true.
	/// InitScene, ranking, timers and camera code dereference it, so the racer list must contain
	/// exactly one local player entry.
	/// </summary>
	private PlayerController _playerController;

	private PlayerBuffController _playerBuffController;

	private PlayerSkillController _playerSkillController;

	/// <summary>
	/// Keyed by trackId, as is the skill dictionary below; the buff dictionary and both AI
	/// dictionaries are keyed by playerId. Dictionary.Add throws on a repeated key, so track ids
	/// and player ids must be unique within a race.
	/// </summary>
	private Dictionary<int, PlayerController> _playerControllerDict = new Dictionary<int, PlayerController>();

	private Dictionary<string, PlayerBuffController> _playerBuffControllerDict = new Dictionary<string, PlayerBuffController>();

	private Dictionary<int, PlayerSkillController> _playerSkillControllerDict = new Dictionary<int, PlayerSkillController>();

	/// <summary>
	/// Created only for ShowLevel races and used by the closing cutscene in
	/// FinishShowLevelCoroutine.
	/// </summary>
	private QieController _qieController;

	/// <summary>
	/// Becomes true as the last step of InitScene, after the loading screen is destroyed.
	/// </summary>
	public bool isInitDone;

	public Camera uiCam;

	[SerializeField]
	private Transform resultUITrans;

	[SerializeField]
	private UIResultEndless resultEndless;

	[SerializeField]
	private UICountDown countDown;

	[SerializeField]
	private GameObject exploderGo;

	public FadeInOut fadeInOut;

	public GameObject flareSetup;

	public bool haveObstacleDesign;

	public bool isDebug;

	public bool isSkipCamPath;

	public bool isDebugWP;

	[HideInInspector]
	public bool isRecordAct;

	[HideInInspector]
	public int sceneResId;

	[HideInInspector]
	public RaceSceneDebug raceSceneDebug;

	public CameraController cameraController;

	[HideInInspector]
	public CameraLeaderController cameraLeaderController;

	[HideInInspector]
	public bool isSceneDone;

	/// <summary>
	/// Filled per racer in InitPlayer alongside the network AI dictionary.
	/// </summary>
	private Dictionary<string, PlayerAI> playerAIDict = new Dictionary<string, PlayerAI>();

	public Dictionary<string, PlayerAINetwork> playerAINetworkDict = new Dictionary<string, PlayerAINetwork>();

	/// <summary>
	/// Together with a Racing state, this flag makes isDoingAI return true; StartDevilAI sets it
	/// and DoBossAttack clears it.
	/// </summary>
	private bool _isDoingDevilAI;

	[HideInInspector]
	public RaceInfo raceInfo;

	[HideInInspector]
	public SplinePathWaypoints waypointParent;

	[HideInInspector]
	public SplinePathWaypoints nextWaypointParent1;

	[HideInInspector]
	public SplinePathWaypoints nextWaypointParent2;

	[HideInInspector]
	public SplinePathWaypoints lastWaypointParent;

	/// <summary>
	/// Counts per-racer completion callbacks in the ready-move and ready-show phases; it is reset
	/// to 0 once every racer has reported, so both phases can reuse it.
	/// </summary>
	private int curReadyCount;

	/// <summary>
	/// Finish order counter: the first racer through FinishRacing gets rank 1, the next rank 2, and
	/// so on.
	/// </summary>
	private int curFinishRank;

	/// <summary>
	/// Zero means bullet time is off; otherwise Update calls EndBulletTime on the first frame where
	/// Time.time passes this value.
	/// </summary>
	private float _bulletEndTime;

	private GameObject sceneGo;

	private GameObject sceneSpecialGo;

	private GameObject _shipPartGo;

	private GameObject _shipPartBallGo;

	private GameObject _shipPartEffectGo;

	/// <summary>
	/// Points at the start gate, or at the finish gate when a separate one is built for a non-loop,
	/// non-endless track.
	/// </summary>
	private FinishGo finishGoScript;

	/// <summary>
	/// Created lazily on the first GenFriend call and reused for every later friend marker.
	/// </summary>
	private FriendBalloon _friendBalloon;

	/// <summary>
	/// Last value pushed to the timer UI, shared by the endless and remaining-time countdowns so
	/// the UI only refreshes when the value changes.
	/// </summary>
	private float lastRemainTime;

	/// <summary>
	/// Assigned in InitScene after its first 0.1 second wait, so getInstance returns null during
	/// Awake, Start and that delay.
	/// </summary>
	private static RaceScene instance;

	private LuaCavManager.CanvasExtract raceResultExtract;

	/// <summary>
	/// Reused every frame by RefreshRank so ranking does not allocate a new list.
	/// </summary>
	private List<PlayerController> _tempRankList = new List<PlayerController>();

	/// <summary>
	/// Scratch list for ClearLastWp, holding despawned waypoints until they are reparented.
	/// </summary>
	private List<Transform> wpTempList = new List<Transform>();

	/// <summary>
	/// Pending delayed pause-button display for Ladder races; FinishRacing stops it once the local
	/// player finishes.
	/// </summary>
	private Coroutine _coroutinePauseBtn;

	private Coroutine _coroutineResume;

	public static RaceScene getInstance()
	{
		return instance;
	}

	/// <summary>
	/// In debug mode, sets up the game state, local server URL, config data and dummy race data
	/// from RaceSceneDebug so the scene can run on its own. FinishChangeScene runs in either mode.
	/// </summary>
	private void Awake()
	{
		if (isDebug)
		{
			GameManager.SetCurrState(GameStateType.GameFight);
			GameManager.getInstance();
			HttpClient.getInstance().SetServerUrl(GlobalConstant.SERVER_LOCAL);
			ConfigDataModel.getInstance().initData();
			raceSceneDebug = GetComponent<RaceSceneDebug>();
			isRecordAct = raceSceneDebug.isRecord;
			RaceManager.getInstance().InitDummyData(raceSceneDebug);
			RaceManager.getInstance().raceInfo.SetEndlessDifficulty(raceSceneDebug.endlessDifficulty);
			RaceManager.getInstance().raceInfo.SetEndlessDamageFactor(raceSceneDebug.endlessDamageFactor);
			GameManager.graphicSetting.shadowType = raceSceneDebug.shadowType;
			GameManager.graphicSetting.canExplode = raceSceneDebug.canExplode;
			Application.targetFrameRate = raceSceneDebug.FPS;
		}
		GameManager.FinishChangeScene();
	}

	private void Start()
	{
		// The UI camera stays off until InitScene finishes, so no race UI renders over the loading
		// sequence.
		uiCam.enabled = false;
		StartCoroutine(InitScene());
	}

	/// <summary>
	/// Builds the whole race. The loading-screen waits at 70, 80 and 100 percent split the work
	/// into stages, and every wait is skipped in debug mode. The FSM is started near the end, and
	/// isInitDone plus the UI camera are switched on last.
	/// </summary>
	private IEnumerator InitScene()
	{
		yield return new WaitForSeconds(0.1f);
		UIRacePlayerController.Instance.DisableFriendInfo();
		if (GameManager.graphicSetting.canExplode)
		{
			exploderGo.SetActive(true);
		}
		else
		{
			exploderGo.SetActive(false);
		}
		AudioManager.GetInstance().InitSFXPool();
		AudioManager.GetInstance().InitClip4Race();
		// Layer ignores are set up before any players or obstacles exist. Players also ignore each
		// other and the camera-leader layer.
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Ignore Collider"), LayerMask.NameToLayer("Player"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Ignore Collider"), LayerMask.NameToLayer("NormalObs"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Ignore Collider"), LayerMask.NameToLayer("Flares"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Ignore Collider"), LayerMask.NameToLayer("Default"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Ignore Collider"), LayerMask.NameToLayer("Platform"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Ignore Collider"), LayerMask.NameToLayer("SceneGo"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("GroundCamLeader"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Player"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("SceneGo"));
		instance = this;
		curReadyCount = 0;
		curFinishRank = 0;
		raceInfo = RaceManager.getInstance().raceInfo;
		if (isDebug)
		{
			sceneResId = raceSceneDebug.sceneResId;
		}
		else
		{
			sceneResId = raceInfo.sceneResId;
		}
		// Every race type except Endless records actions; Endless keeps the value from Awake,
		// which is the debug record flag or the default false.
		if (raceInfo.raceType != RaceType.Endless)
		{
			isRecordAct = true;
		}
		// raceInfo must already be assigned here because SetRaceState writes into it.
		SetRaceState(RaceState.None);
		ClearControllerInfo();
		Object shaderPrefab = GameAssetManager.getInstance().LoadPrefab("Misc/ShadersList", true);
		Object.Instantiate(shaderPrefab);
		// The flare prefab is optional per scene: for sceneResId 3 it loads "Flare/Flare_3", and a
		// null result just turns flareSetup off.
		Object flarePrefab = GameAssetManager.getInstance().LoadPrefab("Flare/Flare_" + sceneResId, true);
		if (flarePrefab != null)
		{
			flareSetup.SetActive(true);
			Object.Instantiate(flarePrefab);
		}
		else
		{
			flareSetup.SetActive(false);
		}
		DataSceneRes sceneResData = ConfigDataModel.getInstance().GetSceneRes(sceneResId);
		// PVP and Ladder play the PK track, ShowLevel plays no background music here, and other
		// types play the camera-path track. The race track is only preloaded for later use.
		if (raceInfo.raceType == RaceType.PVP || raceInfo.raceType == RaceType.Ladder)
		{
			AudioManager.GetInstance().PlayBgm(SoundConstant.BGM_CP_PK, 0.5f, true);
		}
		else if (raceInfo.raceType != RaceType.ShowLevel)
		{
			AudioManager.GetInstance().PlayBgm(sceneResData.GetCamPathBGM(), 0.5f, true);
		}
		if (raceInfo.raceType == RaceType.ShowLevel)
		{
			AudioManager.GetInstance().PreloadBgm("bgm_race_ice");
		}
		else
		{
			AudioManager.GetInstance().PreloadBgm(sceneResData.GetRaceBGM());
		}
		string finalPrefabName = sceneResData.prefabName;
		int finalLightmapCount = sceneResData.lightmapCount;
		string lightmapSuffix = string.Empty;
		// On low scene quality, "_low" is appended to the prefab name when hasLow is 1. A
		// lightmapCountLow other than -1 replaces the lightmap count and adds the "Low_" suffix,
		// so lightmap 0 of name "X" loads as "XLow_0".
		if (GameManager.graphicSetting.sceneQuality == GraphicSetting.SettingLevel.Low)
		{
			if (sceneResData.hasLow == 1)
			{
				finalPrefabName += "_low";
			}
			if (sceneResData.lightmapCountLow != -1)
			{
				finalLightmapCount = sceneResData.lightmapCountLow;
				lightmapSuffix = "Low_";
			}
		}
		Object scenePrefab = GameAssetManager.getInstance().LoadPrefab(finalPrefabName, true);
		sceneGo = Object.Instantiate(scenePrefab) as GameObject;
		SceneLight sceneLight = sceneGo.GetComponent<SceneLight>();
		// The optional special object is named from the base prefab name: "Scene_05_go" gives
		// "Scene_05_SpecialGo". It is not affected by the low-quality suffix.
		string specialName = sceneResData.prefabName.Replace("_go", string.Empty) + "_SpecialGo";
		Object sceneSpecialPrefab = GameAssetManager.getInstance().LoadPrefab(specialName, true);
		if (sceneSpecialPrefab != null)
		{
			sceneSpecialGo = Object.Instantiate(sceneSpecialPrefab) as GameObject;
		}
		RenderSettings.skybox = GameAssetManager.getInstance().LoadPrefab(sceneResData.skyBoxName, true) as Material;
		// A fogColor of "0" turns fog off; any other value is parsed as an RGBA color along with
		// the fog type and density.
		if (sceneResData.fogColor == "0")
		{
			RenderSettings.fog = false;
		}
		else
		{
			RenderSettings.fog = true;
			RenderSettings.fogMode = (FogMode)sceneResData.fogType;
			RenderSettings.fogColor = BpUtil.GetColorWithRGBA(sceneResData.fogColor);
			RenderSettings.fogDensity = sceneResData.fogDensity;
		}
		RenderSettings.ambientLight = BpUtil.GetColorWithRGBA(sceneResData.ambientLight);
		// Each lightmap texture is loaded as name + suffix + index, and the whole array replaces
		// LightmapSettings.lightmaps in one assignment.
		LightmapData[] mapDataArr = new LightmapData[finalLightmapCount];
		for (int i = 0; i < finalLightmapCount; i++)
		{
			LightmapData lightMapData = new LightmapData();
			lightMapData.lightmapFar = GameAssetManager.getInstance().LoadPrefab(sceneResData.lightmapName + lightmapSuffix + i, true) as Texture2D;
			mapDataArr[i] = lightMapData;
		}
		LightmapSettings.lightmaps = mapDataArr;
		if (!isDebug)
		{
			LoadingScene.getInstance().SetLoadingPercentageAni(70);
			while (LoadingScene.getInstance().isLoading)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		// Pools must be created before InitWaypoints, because GenWaypoints spawns every waypoint
		// from the waypoint pool.
		raceFSM = GetComponent<PlayMakerFSM>();
		BPPoolManager.getInstance().InitBPPool();
		BPPoolManager.getInstance().InitWpPool(raceInfo);
		BPPoolManager.getInstance().InitObsPool(raceInfo);
		// Endless builds the current path plus one look-ahead path chosen by the next difficulty
		// index, each with its own obstacle set. Other types build only the level path.
		if (raceInfo.raceType == RaceType.Endless)
		{
			InitWaypoints(raceInfo.waypointName + ".xml");
			ObstacleManager.getInstance().InitObstacle(waypointParent.endlessObstacle, raceInfo.waypointName, true);
			WpTriggerController.getInstance().InitTriggerObsPool(true);
			string nextWaypoints = waypointParent.GetNextWaypoints(raceInfo.GetNextDifficultyIndex());
			raceInfo.nextWaypointName1 = nextWaypoints;
			InitNextWaypoints1(nextWaypoints + ".xml");
			ObstacleManager.getInstance().InitObstacle1(nextWaypointParent1.endlessObstacle, raceInfo.nextWaypointName1);
		}
		else
		{
			InitWaypoints(raceInfo.waypointName + ".xml");
			ObstacleManager.getInstance().InitObstacle(raceInfo.levelObstacle, raceInfo.waypointName, false);
			WpTriggerController.getInstance().InitTriggerObsPool(false);
		}
		// The gates depend on waypointParent, so this must follow InitWaypoints.
		InitStartFinishGo(sceneResData.finishPrefab);
		// Racers are placed relative to the first waypoint. ShowLevel stacks them at the waypoint
		// itself, 8 units back for the local player and 7 for others. Other types use the
		// trackId's starting-line slot, 1.5 units back. All are raised 2 units.
		Transform firstWpTran = waypointParent.allWpGoList[0].transform;
		for (int i = 0; i < raceInfo.totalPlayerCount; i++)
		{
			RacePlayerInfo racePlayerInfo = RaceManager.getInstance().racePlayerList[i];
			racePlayerInfo.waypointsName = raceInfo.waypointName;
			Vector3 pos;
			if (raceInfo.raceType == RaceType.ShowLevel)
			{
				pos = firstWpTran.position;
			}
			else
			{
				pos = BpUtil.GetStartingLinePos(firstWpTran, racePlayerInfo.trackId);
			}
			Vector3 initPos;
			if (raceInfo.raceType == RaceType.ShowLevel)
			{
				if (racePlayerInfo.isPlayer)
				{
					initPos = pos - 8f * firstWpTran.forward + Vector3.up * 2f;
				}
				else
				{
					initPos = pos - 7f * firstWpTran.forward + Vector3.up * 2f;
				}
			}
			else
			{
				initPos = pos - 1.5f * firstWpTran.forward + Vector3.up * 2f;
			}
			racePlayerInfo.initPos = initPos;
			InitPlayer(racePlayerInfo);
		}
		// This runs as a separate pass because _playerController is only known once the local
		// player has been spawned. Any opponent wearing the same avatar id forces the local
		// player's head mark to stay visible.
		for (int i = 0; i < raceInfo.totalPlayerCount; i++)
		{
			RacePlayerInfo racePlayerInfo = RaceManager.getInstance().racePlayerList[i];
			if (!racePlayerInfo.isPlayer && racePlayerInfo.rabbitAvatar.avatId == _playerController.racePlayerInfo.rabbitAvatar.avatId)
			{
				_playerController.SetIsAlwaysShowHeadMark(true);
			}
		}
		if (!isDebug)
		{
			LoadingScene.getInstance().SetLoadingPercentageAni(80);
			while (LoadingScene.getInstance().isLoading)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		UIRacePlayerController.Instance.InitNitroModule();
		// A non-loop track counts one lap of finishLineWpIndex + 1 waypoints, and a loop counts
		// loopCount laps over every waypoint. Endless shows distance to the next checkpoint
		// instead.
		if (raceInfo.raceType != RaceType.Endless)
		{
			if (!waypointParent.isLoop)
			{
				UIRacePlayerController.Instance.InitRaceProgress(1, waypointParent.finishLineWpIndex + 1);
			}
			else
			{
				UIRacePlayerController.Instance.InitRaceProgress(waypointParent.loopCount, waypointParent.allWpGoList.Count);
			}
		}
		else
		{
			UIRacePlayerController.Instance.InitRaceProgress4Endless(raceInfo.nextCheckPointDist);
		}
		if (raceInfo.raceType == RaceType.Level)
		{
			UIRacePlayerController.Instance.InitRaceTarget();
		}
		UIRacePlayerController.Instance.HidePauseBtn();
		UIRacePlayerController.Instance.Hide4SceneShow();
		ObstacleManager.getInstance().HideObs();
		fadeInOut.gameObject.SetActive(true);
		resultEndless.gameObject.SetActive(false);
		// A start below height 15 hides the scene's upper parts; ProcessFinishRaceReadyShow sends
		// "ShowUpper" to restore them.
		if (_playerController.racePlayerInfo.initPos.y < 15f)
		{
			sceneGo.SendMessage("HideUpper", SendMessageOptions.DontRequireReceiver);
		}
		// The ship part only appears on a Level never starred whose data names a part. For part 7
		// the name formats as "ShipPart/ShipPart_07". It stays inactive until ShipPartShow, and
		// its effect is prewarmed under this object.
		if (!isDebug && raceInfo.raceType == RaceType.Level)
		{
			LevelInfo levelInfo = LevelInfoController.Instance.GetLevelInfo(raceInfo.dataLevel.levelId);
			if (levelInfo.NowStar == 0 && levelInfo.levelBase.shipPart != 0)
			{
				string prefabName = string.Format("ShipPart/ShipPart_{0:00}", levelInfo.levelBase.shipPart);
				Object shipPartPrefab = GameAssetManager.getInstance().LoadPrefab(prefabName, true);
				_shipPartGo = Object.Instantiate(shipPartPrefab) as GameObject;
				_shipPartGo.transform.position = Vector3.zero;
				_shipPartGo.transform.localRotation = Quaternion.identity;
				_shipPartGo.transform.localScale = Vector3.one;
				_shipPartGo.SetActive(false);
				_shipPartBallGo = _shipPartGo.transform.FindChild("Effectshuiqiu_new").gameObject;
				Object effectPrefab = GameAssetManager.getInstance().LoadPrefab("iArts/Effect", "Effect_feichuanbujian_baodian");
				_shipPartEffectGo = Object.Instantiate(effectPrefab) as GameObject;
				_shipPartEffectGo.transform.parent = base.transform;
				_shipPartEffectGo.transform.localPosition = Vector3.zero;
				_shipPartEffectGo.transform.localRotation = Quaternion.identity;
				_shipPartEffectGo.transform.localScale = Vector3.one;
				_shipPartEffectGo.SendMessage("PrewarmEffect");
			}
			Message_Level.SendLevelFriendRankMessage(levelInfo.levelId, delegate
			{
				UIRacePlayerController.Instance.SetFriendInfo();
			});
		}
		BPPoolManager.getInstance().InitEffectPool(raceInfo);
		raceResultExtract = LuaCavManager.LoadUIPrefab(UIRootType.RaceResult, false);
		// Loaded here so later result updates, such as UpdateOppRuntimeInResult, have a target.
		if (!isDebug)
		{
			LevelInfoController.Instance.SetRaceBeforePass1002();
		}
		uGUIPlayTool.SetRectParentFrame(raceResultExtract.Trans, resultUITrans, true);
		if (raceInfo.raceType == RaceType.Endless)
		{
			UIRacePlayerController.Instance.UpdateEndlessFriendInfo(raceInfo.GetCurFriendInfo());
		}
		else if (raceInfo.raceType == RaceType.ShowLevel)
		{
			Object qiePrefab = GameAssetManager.getInstance().LoadPrefab("Misc/qielaoban", true);
			GameObject qieGo = Object.Instantiate(qiePrefab) as GameObject;
			_qieController = qieGo.GetComponent<QieController>();
			_qieController.Hide();
		}
		// The FSM is started before the final loading wait, so "FinishInit" can arrive 0.1 seconds
		// later while isInitDone is still false.
		StartCoroutine(DoStartFSM());
		if (!isDebug)
		{
			LoadingScene.getInstance().SetLoadingPercentageAni(100);
			while (LoadingScene.getInstance().isLoading)
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(0.3f);
		}
		// Camera, guide, camera leader and scene light only start after the loading screen reaches
		// 100 percent.
		cameraController.DoStart();
		GuideManager.getInstance().DoStart();
		cameraLeaderController.pauseUpdate = false;
		sceneLight.DoStart();
		sceneGo.SendMessage("InitWindEffect", SendMessageOptions.DontRequireReceiver);
		if (raceInfo.raceType == RaceType.ShowLevel)
		{
			// ShowLevel fades in here because FinishSceneShow skips the fade for that type.
			fadeInOut.BlackScene(false);
			fadeInOut.ClearScene(0.5f, 1f);
		}
		if (!isDebug)
		{
			LoadingScene.getInstance().DestorySelf();
			yield return new WaitForSeconds(0.2f);
		}
		isInitDone = true;
		uiCam.enabled = true;
	}

	/// <summary>
	/// Removes the race-scoped singletons so the next race creates fresh ones. Each is checked with
	/// IsCreatedInstance first, so teardown only touches instances that exist.
	/// </summary>
	private void OnDestroy()
	{
		if (Singleton.IsCreatedInstance("AudioManager"))
		{
			AudioManager.GetInstance().StopAllCoroutines();
			AudioManager.GetInstance().ClearRaceAudio();
		}
		if (Singleton.IsCreatedInstance("RaceManager"))
		{
			Singleton.Content.RemoveInstance("RaceManager");
		}
		if (Singleton.IsCreatedInstance("RaceTargetManager"))
		{
			RaceTargetManager.getInstance().ClearTargetObserver();
			Singleton.Content.RemoveInstance("RaceTargetManager");
		}
		if (Singleton.IsCreatedInstance("WpTriggerController"))
		{
			Singleton.Content.RemoveInstance("WpTriggerController");
		}
		if (Singleton.IsCreatedInstance("ObstacleManager"))
		{
			Singleton.Content.RemoveInstance("ObstacleManager");
		}
		if (Singleton.IsCreatedInstance("SocketDispatcher"))
		{
			Singleton.Content.RemoveInstance("SocketDispatcher");
		}
		if (Singleton.IsCreatedInstance("UdpDispatcher"))
		{
			Singleton.Content.RemoveInstance("UdpDispatcher");
		}
	}

	/// <summary>
	/// Timers and ranking only advance in the Racing state. Endless runs its time and friend-marker
	/// progress, and other types recompute ranks. Level modes 1, 2 and 4 and Treasure races count
	/// down the remaining time. Mode 2 also posts target notification 21 on frames where the timer
	/// UI refreshed.
	/// </summary>
	private void Update()
	{
		if (raceInfo != null && raceInfo.raceState == RaceState.Racing)
		{
			if (raceInfo.raceType == RaceType.Endless)
			{
				UpdateEndlessTime();
				bool isNextFriend = raceInfo.NextFriendInfo(RaceManager.getInstance().yourRacePlayerInfo.distance.GetValue());
				if (isNextFriend)
				{
					UIRacePlayerController.Instance.UpdateEndlessFriendInfo(raceInfo.GetCurFriendInfo());
					// When the friend target moves on, a marker is placed on the current path
					// starting from the local player's current waypoint.
					GenFriend(null, _playerController.GetCurrentWaypointIndex());
				}
			}
			else
			{
				RefreshRank();
			}
			if (raceInfo.raceType == RaceType.Level)
			{
				if (raceInfo.dataLevel.levelMode == 1)
				{
					UpdateRemainTime();
				}
				else if (raceInfo.dataLevel.levelMode == 2)
				{
					bool result = UpdateRemainTime();
					if (result)
					{
						NotificationDelegateCenter.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + 21, NotificationPool.GetInstance().GetNote(21));
					}
				}
				else if (raceInfo.dataLevel.levelMode == 4)
				{
					UpdateRemainTime();
				}
			}
			else if (raceInfo.raceType == RaceType.Treasure)
			{
				UpdateRemainTime();
			}
		}
		// Bullet time expiry is checked in every race state, not only while racing.
		if (_bulletEndTime != 0f && Time.time > _bulletEndTime)
		{
			EndBulletTime();
		}
	}

	private void ClearControllerInfo()
	{
		_playerControllerDict.Clear();
		_playerBuffControllerDict.Clear();
		_playerSkillControllerDict.Clear();
	}

	public void SetRaceState(RaceState state)
	{
		raceInfo.raceState = state;
	}

	/// <summary>
	/// In Endless, the first checkpoint and friend marker are placed from index 0 of the new path,
	/// but only once the waypoint pool exists.
	/// </summary>
	public void InitWaypoints(string xmlName)
	{
		waypointParent = GenWaypoints(xmlName);
		if (raceInfo.raceType == RaceType.Endless && PoolManager.Pools.ContainsKey(DalsarexConstant.BP_WP_POOL))
		{
			GenCheckPoint(waypointParent, 0);
			GenFriend(waypointParent, 0);
		}
	}

	public void InitNextWaypoints1(string xmlName)
	{
		nextWaypointParent1 = GenWaypoints(xmlName);
	}

	/// <summary>
	/// Advances the difficulty index and then picks the path that follows nextWaypointParent1, so
	/// the chain grows current, next1, next2.
	/// </summary>
	public void InitNextWaypoints2()
	{
		raceInfo.NextDifficultyIndex();
		string nextWaypoints = nextWaypointParent1.GetNextWaypoints(raceInfo.GetNextDifficultyIndex());
		raceInfo.nextWaypointName2 = nextWaypoints;
		nextWaypointParent2 = GenWaypoints(nextWaypoints + ".xml");
	}

	/// <summary>
	/// Rotates the chain one step: the current path becomes lastWaypointParent until ClearLastWp,
	/// next1 becomes current, and next2 becomes next1. InitNextWaypoints2 must have filled
	/// nextWaypointParent2 first, or next1 takes whatever value it still holds.
	/// </summary>
	public string UseNextWaypoints()
	{
		lastWaypointParent = waypointParent;
		waypointParent = nextWaypointParent1;
		nextWaypointParent1 = nextWaypointParent2;
		raceInfo.waypointName = waypointParent.name;
		raceInfo.nextWaypointName1 = raceInfo.nextWaypointName2;
		if (raceInfo.raceType == RaceType.Endless && PoolManager.Pools.ContainsKey(DalsarexConstant.BP_WP_POOL))
		{
			GenCheckPoint(waypointParent, 0);
			GenFriend(waypointParent, 0);
		}
		return waypointParent.name;
	}

	/// <summary>
	/// Builds a path from XML. Root attributes configure the pooled parent, and each child element
	/// becomes a pooled waypoint in file order. Required attributes use Parse, which throws on
	/// missing or malformed values, while optional ones use TryParse and fall back to 0 or false.
	/// </summary>
	private SplinePathWaypoints GenWaypoints(string xmlName)
	{
		var wpListElement = XmlUtil.readXml(GlobalConstant.WP_XML_DIR, xmlName, true);
		string enclosingWpName = wpListElement.Attribute("wp_root_name");
		GameObject waypointsParentGo = PoolManager.Pools[DalsarexConstant.BP_WP_POOL].Spawn(DalsarexConstant.PREFAB_WAYPOINTS_PARENT_NAME).gameObject;
		waypointsParentGo.name = enclosingWpName;
		AIWaypointBaseInfo aIWaypointBaseInfo = waypointsParentGo.GetComponent<AIWaypointBaseInfo>();
		aIWaypointBaseInfo.parentName = waypointsParentGo.name;
		aIWaypointBaseInfo.prefixName = wpListElement.Attribute("wp_prefix_name");
		SplinePathWaypoints wayPointsScript = waypointsParentGo.GetComponent<SplinePathWaypoints>();
		// The parent comes from a pool, so its lists and settings are reset before this path's
		// data is loaded into it.
		wayPointsScript.ResetData();
		wayPointsScript.defaultSteps = int.Parse(wpListElement.Attribute("default_steps"));
		wayPointsScript.loopCount = int.Parse(wpListElement.Attribute("loop_count"));
		wayPointsScript.InitNextWpWithStr(wpListElement.Attribute("wp_next_waypoints"));
		wayPointsScript.InitRoundWpWithStr(wpListElement.Attribute("wp_round_waypoints"));
		wayPointsScript.endlessObstacle = wpListElement.Attribute("endless_obstacle");
		wayPointsScript.sceneObsInfo = wpListElement.Attribute("scene_obs");
		bool result = false;
		bool.TryParse(wpListElement.Attribute("close_loop"), out result);
		wayPointsScript.isCloseLoop = result;
		wayPointsScript.show = false;
		int count = wpListElement.Children.Count;
		for (int i = 0; i < count; i++)
		{
			var wpElement = wpListElement.Children[i] as SecurityElement;
			string waypointName = wpElement.Attribute("wp_name");
			Transform allocatedTrans;
			// Names starting with "E_" are event waypoints: they use a separate prefab and go into
			// the event lists instead of allWpGoList, so they do not count toward waypoint
			// indices.
			if (waypointName.IndexOf("E_") == 0)
			{
				allocatedTrans = PoolManager.Pools[DalsarexConstant.BP_WP_POOL].Spawn(DalsarexConstant.PREFAB_WAYPOINT_EVENT_NAME);
			}
			else
			{
				allocatedTrans = PoolManager.Pools[DalsarexConstant.BP_WP_POOL].Spawn(DalsarexConstant.PREFAB_WAYPOINT_NAME);
			}
			AIWaypoint aIWaypoint = allocatedTrans.GetComponent<AIWaypoint>();
			aIWaypoint.Init();
			allocatedTrans.name = waypointName;
			allocatedTrans.position = new Vector3(float.Parse(wpElement.Attribute("pos_x")), float.Parse(wpElement.Attribute("pos_y")), float.Parse(wpElement.Attribute("pos_z")));
			aIWaypoint.speed = float.Parse(wpElement.Attribute("speed"));
			aIWaypoint.useTrigger = bool.Parse(wpElement.Attribute("use_trigger"));
			aIWaypoint.step = int.Parse(wpElement.Attribute("step"));
			aIWaypoint.fixedFollowWP = bool.Parse(wpElement.Attribute("fixed_follow_wp"));
			int result2;
			int.TryParse(wpElement.Attribute("guide_id"), out result2);
			aIWaypoint.guideId = result2;
			int.TryParse(wpElement.Attribute("teleport"), out result2);
			aIWaypoint.teleportKeyWpIndex = result2;
			int.TryParse(wpElement.Attribute("wp_index"), out result2);
			aIWaypoint.eventWpIndex = result2;
			result = false;
			bool.TryParse(wpElement.Attribute("lock_btn"), out result);
			aIWaypoint.lockBtn = result;
			result = false;
			bool.TryParse(wpElement.Attribute("hide_nitro_bar"), out result);
			aIWaypoint.hideNitroBar = result;
			result = false;
			bool.TryParse(wpElement.Attribute("is_danger"), out result);
			aIWaypoint.isDangerous = result;
			result = false;
			bool.TryParse(wpElement.Attribute("is_kill_trigger"), out result);
			aIWaypoint.isKillTrigger = result;
			float futureSpeed = 0f;
			float.TryParse(wpElement.Attribute("speed_follow_wp"), out futureSpeed);
			// A missing or zero speed_follow_wp leaves the waypoint's existing speedFollowWP value
			// in place.
			if (futureSpeed != 0f)
			{
				aIWaypoint.speedFollowWP = futureSpeed;
			}
			result = false;
			bool.TryParse(wpElement.Attribute("finish_line"), out result);
			aIWaypoint.isFinishLine = result;
			aIWaypoint.curve.InitWithString(wpElement.Attribute("wp_curve_info"));
			aIWaypoint.waypointCam.InitWithString(wpElement.Attribute("wp_cam_info"));
			aIWaypoint.triggerInfo.InitWithString(wpElement.Attribute("wp_trigger_info"));
			allocatedTrans.parent = waypointsParentGo.transform;
			if (waypointName.IndexOf("E_") == 0)
			{
				SplineKeyInfo eventInfo = new SplineKeyInfo();
				eventInfo.position = allocatedTrans.transform.position;
				eventInfo.startIndex = aIWaypoint.eventWpIndex;
				wayPointsScript.eventInfoList.Add(eventInfo);
				wayPointsScript.eventWpGoList.Add(aIWaypoint);
			}
			else
			{
				wayPointsScript.allWpGoList.Add(aIWaypoint);
			}
		}
		// Init runs only after every waypoint is parented and listed, since it works from the
		// completed lists.
		wayPointsScript.Init(isDebugWP);
		return wayPointsScript;
	}

	/// <summary>
	/// Returns the previous path's waypoints and its parent to the pool. The first pass despawns
	/// each child and collects it, and only the second pass reparents them. Reparenting inside the
	/// first loop would shrink the child list while it is being indexed.
	/// </summary>
	public void ClearLastWp()
	{
		if (!(lastWaypointParent == null))
		{
			wpTempList.Clear();
			for (int i = 0, childCount = lastWaypointParent.transform.childCount; i < childCount; i++)
			{
				Transform allocatedTrans = lastWaypointParent.transform.GetChild(i);
				PoolManager.Pools[DalsarexConstant.BP_WP_POOL].Despawn(allocatedTrans);
				wpTempList.Add(allocatedTrans);
			}
			int wpTempListCount = wpTempList.Count;
			for (int j = 0; j < wpTempListCount; j++)
			{
				Transform allocatedTrans = wpTempList[j];
				allocatedTrans.parent = PoolManager.Pools[DalsarexConstant.BP_WP_POOL].transform;
			}
			PoolManager.Pools[DalsarexConstant.BP_WP_POOL].Despawn(lastWaypointParent.transform);
		}
	}

	/// <summary>
	/// Needs at least two waypoints. ShowLevel builds a fixed ship-and-stone start and no FinishGo.
	/// Otherwise the start gate sits on waypoint 0, facing waypoint 1 with the height difference
	/// flattened out.
	/// </summary>
	private void InitStartFinishGo(string prefabName)
	{
		Transform startWpTran = waypointParent.allWpGoList[0].transform;
		Transform endWpTran = waypointParent.allWpGoList[1].transform;
		if (raceInfo.raceType == RaceType.ShowLevel)
		{
			Object finishShipPrefab = GameAssetManager.getInstance().LoadPrefab("Misc/FinishShipGo", true);
			GameObject finishShipGo = Object.Instantiate(finishShipPrefab) as GameObject;
			Object stonePrefab = GameAssetManager.getInstance().LoadPrefab("Scene/Scene_01_2_stone", true);
			GameObject stoneGo = Object.Instantiate(stonePrefab) as GameObject;
			stoneGo.transform.parent = finishShipGo.transform;
			stoneGo.transform.localPosition = Vector3.zero;
			stoneGo.transform.localRotation = Quaternion.identity;
			finishShipGo.transform.name = "startGo";
		}
		else
		{
			Object prefab = GameAssetManager.getInstance().LoadPrefab(prefabName, true);
			GameObject go = Object.Instantiate(prefab) as GameObject;
			go.transform.name = "startGo";
			Vector3 pos = startWpTran.position;
			go.transform.position = pos;
			Vector3 lookPos = endWpTran.position;
			lookPos.y = startWpTran.position.y;
			go.transform.LookAt(lookPos);
			finishGoScript = go.GetComponent<FinishGo>();
			if (!waypointParent.isLoop && raceInfo.raceType != RaceType.Endless)
			{
				Transform endWpTrans;
				Transform endPrevWpTrans;
				// A finishLineWpIndex of 0 means the last waypoint is the finish. The gate faces
				// along the incoming segment, extended: for a previous waypoint at (0,0,0) and an
				// end at (0,0,10) it looks at (0,0,20).
				if (waypointParent.finishLineWpIndex == 0)
				{
					int wpCount = waypointParent.allWpGoList.Count;
					endWpTrans = waypointParent.allWpGoList[wpCount - 1].transform;
					endPrevWpTrans = waypointParent.allWpGoList[wpCount - 2].transform;
				}
				else
				{
					endWpTrans = waypointParent.allWpGoList[waypointParent.finishLineWpIndex].transform;
					endPrevWpTrans = waypointParent.allWpGoList[waypointParent.finishLineWpIndex - 1].transform;
				}
				GameObject endGo = Object.Instantiate(prefab) as GameObject;
				endGo.transform.name = "finishGo";
				pos = endWpTrans.position;
				endGo.transform.position = pos;
				lookPos = endWpTrans.position + (endWpTrans.position - endPrevWpTrans.position);
				lookPos.y = endWpTrans.position.y;
				endGo.transform.LookAt(lookPos);
				finishGoScript = endGo.GetComponent<FinishGo>();
			}
		}
		// Copies the path's lap count into raceInfo for the rest of the race.
		raceInfo.loopCount = waypointParent.loopCount;
	}

	/// <summary>
	/// Spawns one racer and indexes its controllers. For the local player, the camera follows the
	/// scene object named "CameraLeader", which must exist. The camera leader is also placed on
	/// this racer's path at index 0.
	/// </summary>
	public void InitPlayer(RacePlayerInfo racePlayerInfo)
	{
		Object prefab = GameAssetManager.getInstance().LoadPrefab(racePlayerInfo.playerPrefabName, true);
		GameObject go = Object.Instantiate(prefab) as GameObject;
		go.tag = DalsarexConstant.TAG_RACE_PLAYER;
		go.name = "player_" + racePlayerInfo.trackId;
		go.transform.position = racePlayerInfo.initPos;
		SplineInput splineInput = go.GetComponent<SplineInput>();
		splineInput.SetWaypointsName(waypointParent);
		PlayerController playerController = go.GetComponent<PlayerController>();
		playerController.Init(racePlayerInfo);
		PlayerAI playerAI = go.GetComponent<PlayerAI>();
		PlayerAINetwork playerAINetwork = go.GetComponent<PlayerAINetwork>();
		PlayerBuffController playerBuffController = go.GetComponent<PlayerBuffController>();
		PlayerSkillController playerSkillController = go.GetComponent<PlayerSkillController>();
		_playerControllerDict.Add(racePlayerInfo.trackId, playerController);
		_playerBuffControllerDict.Add(racePlayerInfo.playerId, playerBuffController);
		_playerSkillControllerDict.Add(racePlayerInfo.trackId, playerSkillController);
		playerAIDict.Add(racePlayerInfo.playerId, playerAI);
		playerAINetworkDict.Add(racePlayerInfo.playerId, playerAINetwork);
		if (racePlayerInfo.isPlayer)
		{
			GameObject cameraLeaderGo = GameObject.Find("CameraLeader");
			cameraController.SetTarget(cameraLeaderGo.transform, go.transform, Vector3.zero);
			_playerController = playerController;
			_playerBuffController = playerBuffController;
			_playerSkillController = playerSkillController;
			cameraLeaderController = cameraLeaderGo.GetComponent<CameraLeaderController>();
			cameraLeaderController.InitPos(go, racePlayerInfo.waypointsName, 0);
		}
	}

	/// <summary>
	/// Throws KeyNotFoundException for a trackId that InitPlayer never registered; the two lookups
	/// below behave the same for their keys.
	/// </summary>
	public PlayerController GetPlayerControllerByTrackId(int trackId)
	{
		return _playerControllerDict[trackId];
	}

	public PlayerBuffController GetPlayerBuffController(string playerId)
	{
		return _playerBuffControllerDict[playerId];
	}

	public PlayerSkillController GetPlayerSkillControllerByTrackId(int trackId)
	{
		return _playerSkillControllerDict[trackId];
	}

	public PlayerController GetYourPlayerController()
	{
		return _playerController;
	}

	public PlayerBuffController GetYourPlayerBuffController()
	{
		return _playerBuffController;
	}

	public PlayerSkillController GetYourPlayerSkillController()
	{
		return _playerSkillController;
	}

	/// <summary>
	/// Counts down endless time and clamps it at 0. The UI updates only on even frames and only
	/// when the value changed. If the time hits 0 on an odd frame, the next even frame still sees a
	/// change and ends the race as a time loss. Under 10 seconds the warning effect plays.
	/// </summary>
	private void UpdateEndlessTime()
	{
		raceInfo.endlessTime -= Time.deltaTime;
		if (raceInfo.endlessTime < 0f)
		{
			raceInfo.endlessTime = 0f;
		}
		if (Time.frameCount % 2 == 0 && lastRemainTime != raceInfo.endlessTime)
		{
			UIRacePlayerController.Instance.UpdateRunTime(raceInfo.endlessTime);
			lastRemainTime = raceInfo.endlessTime;
			if (raceInfo.endlessTime == 0f)
			{
				FinishRacingWithResult(false, _playerController, false, LoseType.RemainTime);
				UIRacePlayerController.Instance.StopLessTimeEffect();
			}
			else if (0f < raceInfo.endlessTime && raceInfo.endlessTime < 10f)
			{
				UIRacePlayerController.Instance.PlayLessTimeEffect();
			}
			else
			{
				UIRacePlayerController.Instance.StopLessTimeEffect();
			}
		}
	}

	/// <summary>
	/// Same countdown for remainTime, and it returns true only on frames where the UI was
	/// refreshed. Example: remainTime 0.01 with a deltaTime of 0.016 goes to -0.006, is clamped to
	/// 0, and the race ends on the next even frame.
	/// </summary>
	private bool UpdateRemainTime()
	{
		raceInfo.remainTime -= Time.deltaTime;
		if (raceInfo.remainTime < 0f)
		{
			raceInfo.remainTime = 0f;
		}
		if (Time.frameCount % 2 == 0 && lastRemainTime != raceInfo.remainTime)
		{
			UIRacePlayerController.Instance.UpdateRunTime(raceInfo.remainTime);
			lastRemainTime = raceInfo.remainTime;
			if (raceInfo.remainTime == 0f)
			{
				FinishRacingWithResult(false, _playerController, false, LoseType.RemainTime);
				UIRacePlayerController.Instance.StopLessTimeEffect();
			}
			else if (0f < raceInfo.remainTime && raceInfo.remainTime < 10f)
			{
				UIRacePlayerController.Instance.PlayLessTimeEffect();
			}
			else
			{
				UIRacePlayerController.Instance.StopLessTimeEffect();
			}
			return true;
		}
		return false;
	}

	private IEnumerator DoStartFSM()
	{
		yield return new WaitForSeconds(0.1f);
		raceFSM.SendEvent("FinishInit");
	}

	/// <summary>
	/// Has no effect while raceState is None. ShowLevel skips straight to FinishSceneShow.
	/// Otherwise the camera orbits the local player, and isSceneDone turns true two seconds later.
	/// </summary>
	public void DoSceneShow()
	{
		if (raceInfo.raceState == RaceState.None)
		{
			return;
		}
		if (raceInfo.raceType == RaceType.ShowLevel)
		{
			FinishSceneShow();
			return;
		}
		SetRaceState(RaceState.SceneShow);
		_playerController.DoSceneShow();
		cameraController.SetTarget(_playerController.transform, _playerController.transform, Vector3.up);
		CameraInfo defaultCam = new CameraInfo();
		defaultCam.DefaultSceneShow();
		cameraController.AdjustCameraImmediate(defaultCam);
		cameraController.StartFollow();
		UIRacePlayerController.Instance.ShowRaceTalk(TalkType.Start);
		StartCoroutine(MarkSceneIsDone());
	}

	private IEnumerator MarkSceneIsDone()
	{
		yield return new WaitForSeconds(2f);
		isSceneDone = true;
	}

	/// <summary>
	/// Sends the FSM event first, then hands the camera back to the camera leader. A solo race
	/// plays a fall camera, and multi-racer races pan the face camera at the racer's readySpeed.
	/// Obstacles hidden during loading are activated here.
	/// </summary>
	public void FinishSceneShow()
	{
		raceFSM.SendEvent("FinishSceneShow");
		cameraController.SetTarget(cameraLeaderController.transform, _playerController.transform, Vector3.zero);
		_playerController.DoReadyShow();
		cameraController.ResetCameraImmediate();
		cameraController.EndFollow();
		UIRacePlayerController.Instance.HideBtnScreen();
		UIRacePlayerController.Instance.Show4FinishSceneShow();
		if (raceInfo.raceType == RaceType.ShowLevel)
		{
		}
		else if (raceInfo.totalPlayerCount == 1)
		{
			cameraController.StartFollow();
			CameraInfo defaultCam = new CameraInfo();
			defaultCam.DefaultSceneFall();
			cameraController.AdjustCameraImmediate(defaultCam);
			cameraController.ResetCamera(1f);
		}
		else
		{
			cameraController.AdjustFacePos(true, RaceManager.getInstance().yourRacePlayerInfo.rabbitBase.readySpeed);
		}
		ObstacleManager.getInstance().ActiveObs();
		if (raceInfo.raceType != RaceType.ShowLevel)
		{
			fadeInOut.BlackScene(false);
			fadeInOut.ClearScene(0.5f, 1f);
		}
		AudioManager.GetInstance().TurnDownBgm(0.05f);
	}

	/// <summary>
	/// Only Level races ask the special scene object to play its sound.
	/// </summary>
	public void DoRaceReadyMove()
	{
		SetRaceState(RaceState.ReadyMove);
		if (raceInfo.raceType == RaceType.Level)
		{
			sceneSpecialGo.SendMessage("PlaySceneSound", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Each racer reports once. The FSM event fires when the count reaches totalPlayerCount, and
	/// the counter resets for the next phase. The camera stop calls run on every report.
	/// </summary>
	public void FinishRaceReadyMove(RacePlayerInfo racePlayerInfo)
	{
		curReadyCount++;
		if (curReadyCount >= raceInfo.totalPlayerCount)
		{
			raceFSM.SendEvent("FinishReadyMove");
			curReadyCount = 0;
		}
		cameraController.StopFacePos();
		cameraController.StopShowLevelStartPos();
	}

	public void DoRaceReadyShow()
	{
		SetRaceState(RaceState.ReadyShow);
	}

	/// <summary>
	/// ShowLevel forces the count to the total, so its single callback completes the phase.
	/// </summary>
	public void FinishRaceReadyShow(RacePlayerInfo racePlayerInfo)
	{
		curReadyCount++;
		if (raceInfo.raceType == RaceType.ShowLevel)
		{
			curReadyCount = raceInfo.totalPlayerCount;
		}
		if (curReadyCount >= raceInfo.totalPlayerCount)
		{
			ProcessFinishRaceReadyShow();
		}
	}

	/// <summary>
	/// Solo and ShowLevel races skip the countdown: the FSM gets "FinishLanding", racing starts at
	/// once and the local player starts running. Multi-racer races hand over to the FSM with
	/// "FinishReadyShow".
	/// </summary>
	private void ProcessFinishRaceReadyShow()
	{
		if (raceInfo.totalPlayerCount == 1 || raceInfo.raceType == RaceType.ShowLevel)
		{
			raceFSM.SendEvent("FinishLanding");
			FinishRaceReadyCountDown();
			_playerController.StartRun(true);
		}
		else
		{
			raceFSM.SendEvent("FinishReadyShow");
		}
		sceneGo.SendMessage("ShowUpper", SendMessageOptions.DontRequireReceiver);
		curReadyCount = 0;
	}

	public void DoRaceReadyPose()
	{
		SetRaceState(RaceState.ReadyPose);
	}

	/// <summary>
	/// PVP reports the scene as loaded and shows wait markers instead of counting down. Every other
	/// type starts the countdown immediately.
	/// </summary>
	public void DoRaceReadyCountDown()
	{
		if (raceInfo.raceType == RaceType.PVP)
		{
			RaceManager.getInstance().RaceSceneLoaded();
			StartCoroutine(ShowWaitInfo());
		}
		else
		{
			StartCountDown();
		}
	}

	/// <summary>
	/// Switches to Racing. The pause button appears except in PVP and Ladder. PVP initialises every
	/// racer for network play and starts syncing. A racer that has respawned before takes the
	/// respawn path; otherwise multi-racer races enable the start-run input and a Level may show
	/// the guide tied to waypoint 0.
	/// </summary>
	public void FinishRaceReadyCountDown()
	{
		if (!isDebug)
		{
			Message_Level.SendRaceStart(raceInfo);
		}
		SetRaceState(RaceState.Racing);
		if (raceInfo.raceType != RaceType.PVP && raceInfo.raceType != RaceType.Ladder)
		{
			UIRacePlayerController.Instance.ShowPauseBtn();
		}
		if (raceInfo.raceType == RaceType.PVP)
		{
			List<RacePlayerInfo> racePlayerList = RaceManager.getInstance().racePlayerList;
			for (int i = 0; i < racePlayerList.Count; i++)
			{
				RacePlayerInfo racePlayerInfo = racePlayerList[i];
				PlayerController playerController = _playerControllerDict[racePlayerInfo.trackId];
				playerController.Init4PVP();
			}
			PVPNetwork.getInstance().StartSyncUpdate();
		}
		if (RaceManager.getInstance().yourRacePlayerInfo.respawnCount > 0)
		{
			_playerController.PlayerRespawn();
			AudioManager.GetInstance().TurnDownBgm(0.5f);
		}
		else
		{
			if (raceInfo.totalPlayerCount > 1)
			{
				UIRacePlayerController.Instance.EnableStartRun();
			}
			AIWaypoint waypointGo = _playerController.GetWaypoint(0);
			if (raceInfo.raceType == RaceType.Level && waypointGo.guideId != 0)
			{
				GuideManager.getInstance().ShowGuide(waypointGo.guideId, false);
			}
		}
	}

	/// <summary>
	/// Waits two frames; if StartCountDown has not moved the state to ReadyCountDown by then, a
	/// wait effect is shown above each opponent.
	/// </summary>
	private IEnumerator ShowWaitInfo()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		if (raceInfo.raceState != RaceState.ReadyCountDown)
		{
			List<RacePlayerInfo> racePlayerList = RaceManager.getInstance().racePlayerList;
			if (racePlayerList.Count > 1)
			{
				for (int i = 0; i < racePlayerList.Count; i++)
				{
					RacePlayerInfo racePlayerInfo = racePlayerList[i];
					if (!racePlayerInfo.isPlayer)
					{
						PlayerController playerController = _playerControllerDict[racePlayerInfo.trackId];
						UIRacePlayerController.Instance.ShowEffectWait(playerController.transform.position);
					}
				}
			}
		}
	}

	/// <summary>
	/// CountDown first runs after one second and then once per second until it cancels itself.
	/// </summary>
	public void StartCountDown()
	{
		SetRaceState(RaceState.ReadyCountDown);
		InvokeRepeating("CountDown", 1f, 1f);
		if (raceInfo.raceType == RaceType.PVP)
		{
			UIRacePlayerController.Instance.HideEffectWait();
		}
		AudioManager.GetInstance().TurnDownBgm(0f);
	}

	/// <summary>
	/// With countDown at 3, the ticks show 3, 2, 1, then 0, which starts the race and stamps
	/// startTime. One second later -1 cancels the repeat, still passing -1 to the UI. Camera
	/// start-position moves only happen before the first respawn.
	/// </summary>
	public void CountDown()
	{
		if (RaceManager.getInstance().yourRacePlayerInfo.respawnCount == 0)
		{
			cameraController.AdjustStartPos(raceInfo.countDown);
		}
		if (raceInfo.countDown == -1)
		{
			CancelInvoke("CountDown");
		}
		else if (raceInfo.countDown == 0)
		{
			raceFSM.SendEvent("FinishRaceReadyCountDown");
			FinishRaceReadyCountDown();
			raceInfo.startTime = Time.time;
		}
		countDown.UpdateCountDown(raceInfo.countDown);
		raceInfo.countDown--;
	}

	/// <summary>
	/// In debug mode with level mode 1, the time bonus is added to the score and the result is
	/// shown after one second.
	/// </summary>
	public void DoShowRaceResult()
	{
		SetRaceState(RaceState.RaceEnd);
		if (isDebug && raceInfo.dataLevel.levelMode == 1)
		{
			RacePlayerInfo ypi = RaceManager.getInstance().yourRacePlayerInfo;
			int timeScore = ypi.GetTimeExtraScore(raceInfo.remainTime);
			ypi.curScore.AddValue(timeScore);
			Invoke("ShowResult", 1f);
		}
		raceFSM.SendEvent("FinishShowRaceResult");
	}

	/// <summary>
	/// Arms the finish line on the gate that InitStartFinishGo stored; Endless and ShowLevel have
	/// no finish line to arm.
	/// </summary>
	public void LastLoop()
	{
		if (raceInfo.raceType != RaceType.Endless && raceInfo.raceType != RaceType.ShowLevel)
		{
			finishGoScript.ActiveFinishLine();
		}
	}

	/// <summary>
	/// Ranks racers by laps, then by waypoint index, then by distance past the previous waypoint,
	/// with larger values first. The comparer never returns 0, even for equal entries. Ranks are
	/// 1-based: a racer moving from rank 3 to list position 1 becomes rank 2 and triggers
	/// PlayerExceed.
	/// </summary>
	private void RefreshRank()
	{
		List<RacePlayerInfo> racePlayerList = RaceManager.getInstance().racePlayerList;
		if (racePlayerList.Count <= 1)
		{
			return;
		}
		_tempRankList.Clear();
		for (int i = 0; i < racePlayerList.Count; i++)
		{
			RacePlayerInfo racePlayerInfo = racePlayerList[i];
			PlayerController playerController = _playerControllerDict[racePlayerInfo.trackId];
			RaceRankInfo raceRankInfo = playerController.racePlayerInfo.raceRankInfo;
			raceRankInfo.wpLoop = playerController.GetWpLoopCount();
			raceRankInfo.currentWpIndex = playerController.GetCurrentWaypointIndex();
			raceRankInfo.distanceToPrevWp = playerController.GetDistanceToPrevWp();
			_tempRankList.Add(playerController);
		}
		_tempRankList.Sort(delegate(PlayerController p1, PlayerController p2)
		{
			RaceRankInfo rank1 = p1.racePlayerInfo.raceRankInfo;
			RaceRankInfo rank2 = p2.racePlayerInfo.raceRankInfo;
			if (rank1.wpLoop > rank2.wpLoop)
			{
				return -1;
			}
			if (rank1.wpLoop == rank2.wpLoop)
			{
				if (rank1.currentWpIndex > rank2.currentWpIndex)
				{
					return -1;
				}
				if (rank1.currentWpIndex == rank2.currentWpIndex)
				{
					if (rank1.distanceToPrevWp > rank2.distanceToPrevWp)
					{
						return -1;
					}
					return 1;
				}
				return 1;
			}
			return 1;
		});
		for (int j = 0; j < _tempRankList.Count; j++)
		{
			PlayerController playerController2 = _tempRankList[j];
			int oldRank = playerController2.racePlayerInfo.raceRank.GetValue();
			if (oldRank > j + 1)
			{
				playerController2.PlayerExceed();
			}
			playerController2.racePlayerInfo.raceRank.SetValue(j + 1);
			UIRacePlayerController.Instance.UpdateRankName(j, playerController2.racePlayerInfo.playerName);
			// Within 0.4 units, both the opponent and the local player are flagged as too close.
			// Because each opponent sets the local player's state, the last opponent in rank order
			// decides it.
			if (!playerController2.isPlayer)
			{
				float dist = Vector3.Distance(_playerController.transform.position, playerController2.transform.position);
				if (dist < 0.4f)
				{
					playerController2.PlayerDistTooClose();
					_playerController.PlayerDistTooClose();
				}
				else
				{
					playerController2.PlayerDistReset();
					_playerController.PlayerDistReset();
				}
			}
			else
			{
				playerController2.racePlayerInfo.progressMark.UpdateRank(j + 1);
			}
		}
	}

	/// <summary>
	/// Places the next checkpoint raceInfo.curDist along the path from startIndex, with null
	/// meaning the current path. If the path is too short, the unused remainder is subtracted from
	/// curDist so the search can carry on into the next path.
	/// </summary>
	public void GenCheckPoint(SplinePathWaypoints wpParent, int startIndex)
	{
		if (wpParent == null)
		{
			wpParent = waypointParent;
		}
		float dist = raceInfo.curDist;
		float remainDist;
		Transform genTarget = wpParent.GetWpWithDistStartIndex(startIndex, dist, out remainDist);
		if (genTarget != null)
		{
			Transform tempGo = PoolManager.Pools[DalsarexConstant.BP_WP_POOL].Spawn(DalsarexConstant.PREFAB_CHECK_POINT_NAME, base.transform.position, Quaternion.identity);
			tempGo.position = genTarget.position;
		}
		else
		{
			raceInfo.curDist -= remainDist;
		}
	}

	/// <summary>
	/// Works like GenCheckPoint for the current friend's distance. The balloon is created even when
	/// no friend is left, and the method then returns without showing it.
	/// </summary>
	public void GenFriend(SplinePathWaypoints wpParent, int startIndex)
	{
		if (wpParent == null)
		{
			wpParent = waypointParent;
		}
		if (_friendBalloon == null)
		{
			Object balloonPrefab = GameAssetManager.getInstance().LoadPrefab("Obstacle/FriendBalloon", true);
			GameObject balloonGo = Object.Instantiate(balloonPrefab) as GameObject;
			_friendBalloon = balloonGo.GetComponent<FriendBalloon>();
		}
		FriendEndlessInfo friendInfo = raceInfo.GetCurFriendInfo();
		if (friendInfo == null)
		{
			return;
		}
		float dist = friendInfo.curDistance;
		float remainDist;
		Transform genTarget = wpParent.GetWpWithDistStartIndex(startIndex, dist, out remainDist);
		if (genTarget != null)
		{
			_friendBalloon.ShowBalloon(friendInfo, genTarget);
		}
		else
		{
			friendInfo.curDistance -= remainDist;
		}
	}

	/// <summary>
	/// Only records the end time; Update clears it once that time passes.
	/// </summary>
	public void StartBulletTime(float duration)
	{
		_bulletEndTime = Time.time + duration;
	}

	public void EndBulletTime()
	{
		_bulletEndTime = 0f;
	}

	public void SendMessageToScene(string message)
	{
		if (sceneSpecialGo != null)
		{
			sceneSpecialGo.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}
	}

	public float DistMinToPlayer(Vector3 pos)
	{
		bool isPlayer;
		return DistMinToPlayer(pos, out isPlayer);
	}

	/// <summary>
	/// Returns the smallest distance from pos to any racer, and isPlayer tells whether that nearest
	/// racer is the local one. With no racers it returns float.MaxValue.
	/// </summary>
	public float DistMinToPlayer(Vector3 pos, out bool isPlayer)
	{
		isPlayer = false;
		float minDist = float.MaxValue;
		for (int i = 0; i < raceInfo.totalPlayerCount; i++)
		{
			RacePlayerInfo racePlayerInfo = RaceManager.getInstance().racePlayerList[i];
			PlayerController playerController = _playerControllerDict[racePlayerInfo.trackId];
			float dist = Vector3.Distance(playerController.transform.position, pos);
			if (dist < minDist)
			{
				minDist = dist;
				isPlayer = racePlayerInfo.isPlayer;
			}
		}
		return minDist;
	}

	/// <summary>
	/// Called once per racer crossing the line; a repeated call returns curFinishRank without
	/// changing it. Ranks follow finish order. The Level win rule depends on the mode: 3 compares
	/// rank, 1 compares score, 2 compares run time. Other modes and other race types leave isWin
	/// unchanged and report failure.
	/// </summary>
	public int FinishRacing(PlayerController playerController)
	{
		RacePlayerInfo racePlayerInfo = playerController.racePlayerInfo;
		if (racePlayerInfo.isFinish)
		{
			return curFinishRank;
		}
		curFinishRank++;
		racePlayerInfo.raceRank.SetValue(curFinishRank);
		if (racePlayerInfo.curCombo.GetValue() > racePlayerInfo.maxCombo.GetValue())
		{
			racePlayerInfo.maxCombo.SetValue(racePlayerInfo.curCombo.GetValue());
		}
		bool isSuccess = false;
		if (raceInfo.raceType == RaceType.Level)
		{
			if (raceInfo.dataLevel != null)
			{
				if (raceInfo.dataLevel.levelMode == 3)
				{
					if (racePlayerInfo.raceRank.GetValue() <= raceInfo.levelTargetValue1st)
					{
						isSuccess = true;
						racePlayerInfo.isWin = true;
					}
					else
					{
						isSuccess = false;
						racePlayerInfo.isWin = false;
					}
				}
				else if (raceInfo.dataLevel.levelMode == 1)
				{
					// Mode 1 adds the remaining-time bonus to the current score: a bonus of 200
					// plus a score of 800 meets a target of 1000 and wins.
					int timeScore = racePlayerInfo.GetTimeExtraScore(raceInfo.remainTime);
					timeScore += racePlayerInfo.curScore.GetValue();
					if (timeScore >= raceInfo.levelTargetValue1st)
					{
						isSuccess = true;
						racePlayerInfo.isWin = true;
					}
					else
					{
						isSuccess = false;
						racePlayerInfo.isWin = false;
					}
				}
				else if (raceInfo.dataLevel.levelMode == 2)
				{
					if (racePlayerInfo.runTime.GetValue() <= raceInfo.levelTargetValue1st)
					{
						isSuccess = true;
						racePlayerInfo.isWin = true;
					}
					else
					{
						isSuccess = false;
						racePlayerInfo.isWin = false;
					}
				}
				if (racePlayerInfo.isPlayer)
				{
					NotificationDelegateCenter.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + 10, NotificationPool.GetInstance().GetNote(10));
					NotificationDelegateCenter.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + 6, NotificationPool.GetInstance().GetNote(6));
					NotificationDelegateCenter.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + 1, NotificationPool.GetInstance().GetNote(1));
				}
			}
			else
			{
				isSuccess = false;
				racePlayerInfo.isWin = false;
			}
		}
		else if (raceInfo.raceType == RaceType.Ladder)
		{
			if (racePlayerInfo.raceRank.GetValue() <= 1)
			{
				isSuccess = true;
				racePlayerInfo.isWin = true;
			}
			else
			{
				isSuccess = false;
				racePlayerInfo.isWin = false;
			}
		}
		FinishRacingWithResult(isSuccess, playerController, true, LoseType.None);
		// When a Ladder opponent finishes first, the local player gets a pause button after one
		// second. A local finish below stops that pending display.
		if (raceInfo.raceType == RaceType.Ladder && !racePlayerInfo.isPlayer)
		{
			ShowPause4PVPLadder();
		}
		if (racePlayerInfo.isPlayer && _coroutinePauseBtn != null)
		{
			StopCoroutine(_coroutinePauseBtn);
			_coroutinePauseBtn = null;
		}
		if (RaceManager.getInstance().raceInfo.raceType == RaceType.PVP && racePlayerInfo.isPlayer)
		{
			PVPNetwork.getInstance().DoSyncAction(PlayerActType.PVPFinish);
		}
		return curFinishRank;
	}

	/// <summary>
	/// Ends a racer's run once, guarded by isFinish. FinishRacing passes isFinishLoop true, and the
	/// timers pass false as a time loss. For the local player it ends the race and routes the
	/// result. An opponent finishing after the local player only updates the result screen, and
	/// never in PVP.
	/// </summary>
	public void FinishRacingWithResult(bool isSuccess, PlayerController playerController, bool isFinishLoop, LoseType loseType, bool isPlatform = false)
	{
		RacePlayerInfo racePlayerInfo = playerController.racePlayerInfo;
		if (racePlayerInfo.isFinish)
		{
			return;
		}
		racePlayerInfo.isFinish = true;
		playerController.PlayerStopRun(isFinishLoop);
		if (racePlayerInfo.isPlayer)
		{
			UIRacePlayerController.Instance.HidePauseBtn();
			raceInfo.isWin = isSuccess;
			SetRaceState(RaceState.RaceEnd);
			raceFSM.SendEvent("FinishRacing");
			if (isSuccess)
			{
				cameraController.ShowFinishCamEffect();
				if (finishGoScript != null)
				{
					finishGoScript.FinishEffect();
				}
			}
			if (raceSceneDebug != null && raceSceneDebug.isRecord)
			{
				playerController.SaveReplay();
			}
			cameraLeaderController.StopCamLeaderRun(isFinishLoop);
			if (raceInfo.raceType == RaceType.Level)
			{
				UIRacePlayerController.Instance.HideDefault();
			}
			else
			{
				UIRacePlayerController.Instance.HideDefault();
			}
			if (raceInfo.raceType != RaceType.ShowLevel)
			{
				CameraInfo camInfo = new CameraInfo();
				camInfo.DefaultFinishLine(isPlatform);
				cameraController.AdjustCamera(camInfo);
			}
			EndBulletTime();
			if (!isDebug)
			{
				playerController.SaveReplayToString();
				// In Endless, a respawnDiamond of -1 means no respawn offer, so the result is sent
				// at once; any other value shows the respawn screen. Level and Treasure send the
				// result if the line was crossed or pveRespawnDiamond1 is -1, and otherwise offer
				// a PVE respawn.
				if (raceInfo.raceType == RaceType.Endless)
				{
					resultEndless.gameObject.SetActive(true);
					if (raceInfo.respawnDiamond != -1)
					{
						resultEndless.ShowDetail1();
					}
					else
					{
						resultEndless.HideAll();
						Message_Level.SendLevelResultMessage(raceInfo, RaceManager.getInstance().yourRacePlayerInfo);
					}
				}
				else if (raceInfo.raceType == RaceType.Level || raceInfo.raceType == RaceType.Treasure)
				{
					if (isFinishLoop)
					{
						Message_Level.SendLevelResultMessage(raceInfo, RaceManager.getInstance().yourRacePlayerInfo);
					}
					else if (raceInfo.pveRespawnDiamond1 == -1)
					{
						Message_Level.SendLevelResultMessage(raceInfo, RaceManager.getInstance().yourRacePlayerInfo);
					}
					else
					{
						ShowPVERaise(loseType);
					}
				}
				else
				{
					Message_Level.SendLevelResultMessage(raceInfo, RaceManager.getInstance().yourRacePlayerInfo);
				}
			}
			if (raceInfo.raceType == RaceType.PVP)
			{
				PVPNetwork.getInstance().StopSyncUpdate();
				if (!isFinishLoop)
				{
					PVPNetwork.getInstance().DoSyncAction(PlayerActType.PVPDead);
				}
			}
		}
		else if (raceInfo.raceState == RaceState.RaceEnd && raceInfo.raceType != RaceType.PVP)
		{
			UpdateOppRuntimeInResult(racePlayerInfo);
		}
	}

	/// <summary>
	/// Sends the opponent's rank and run time to the Lua result UI as a two-element array.
	/// </summary>
	public void UpdateOppRuntimeInResult(RacePlayerInfo opp)
	{
		raceResultExtract.BroadCastNote("OnRuntimeUpdate", (object)new object[2]
		{
			opp.raceRank.GetValue(),
			opp.runTime.GetValue()
		});
	}

	/// <summary>
	/// Endless chooses between the reward-box screen and the plain result. With gold and more than
	/// one reward item it shows detail 3, and with gold and fewer items the result UI. Without
	/// gold, any reward item shows detail 3. So gold 0 with 1 item gives detail 3, and gold 50 with
	/// 1 item gives the result UI.
	/// </summary>
	public void ShowResult()
	{
		cameraController.ActiveGaussBlur();
		if (raceInfo.raceType == RaceType.Endless)
		{
			RacePlayerInfo ypi = RaceManager.getInstance().yourRacePlayerInfo;
			if (ypi.curGold.GetValue() + ypi.extraGold > 0)
			{
				if (ypi.rewardItemList.Count > 1)
				{
					ShowResult3Endless();
				}
				else
				{
					ShowResultUI();
				}
			}
			else if (ypi.rewardItemList.Count > 0)
			{
				ShowResult3Endless();
			}
			else
			{
				ShowResultUI();
			}
		}
		else
		{
			ShowResultUI();
		}
	}

	public void ShowResultUI()
	{
		if (raceInfo.raceType == RaceType.Endless)
		{
			resultEndless.HideAll();
			UIRacePlayerController.Instance.HideAllRaceUI();
			if (raceResultExtract == null)
			{
				raceResultExtract = LuaCavManager.LoadUIPrefab(UIRootType.RaceResult, false);
			}
			raceResultExtract.ToggleCanvas(true);
		}
		else
		{
			StartCoroutine(ShowResultUICoroutine());
		}
	}

	/// <summary>
	/// Waits for the race talk to finish, polling every half second, and then waits another half
	/// second before showing the result canvas.
	/// </summary>
	private IEnumerator ShowResultUICoroutine()
	{
		if (raceInfo.raceType == RaceType.Level && raceInfo.isWin)
		{
			UIRacePlayerController.Instance.ShowRaceTalk(TalkType.End);
		}
		if (!raceInfo.isTalkDone)
		{
			while (!raceInfo.isTalkDone)
			{
				yield return new WaitForSeconds(0.5f);
			}
			yield return new WaitForSeconds(0.5f);
		}
		UIRacePlayerController.Instance.HideAllRaceUI();
		if (raceResultExtract == null)
		{
			raceResultExtract = LuaCavManager.LoadUIPrefab(UIRootType.RaceResult, false);
		}
		raceResultExtract.ToggleCanvas(true);
	}

	public void ShowResult2Endless(bool isBtnShow)
	{
		resultEndless.ShowDetail2(isBtnShow);
	}

	public void ShowResult3Endless()
	{
		resultEndless.ShowDetail3();
	}

	public void ShowResult4Endless(int boxType)
	{
		resultEndless.ShowDetail4(boxType);
	}

	public void ShowResult5Endless()
	{
		resultEndless.ShowDetail5();
	}

	public void StopCountDown4Resume()
	{
		if (_coroutineResume != null)
		{
			StopCoroutine(_coroutineResume);
		}
	}

	/// <summary>
	/// Resets the counter, hides the pause button and starts the resume countdown;
	/// StopCountDown4Resume can stop it.
	/// </summary>
	public void CountDown4Resume()
	{
		countDown.ResetCountDown();
		raceInfo.countDown = DalsarexConstant.RACE_COUNT_DOWN;
		UIRacePlayerController.Instance.HidePauseBtn();
		_coroutineResume = StartCoroutine(DoCountDown4Resume());
	}

	/// <summary>
	/// Ticks through BpUtil.WaitForRealSeconds instead of WaitForSeconds, which would follow
	/// Time.timeScale. At 0 it restores timeScale to 1, unpauses and notifies the server. Starting
	/// from 3 it shows 3, 2, 1, 0 and exits on the next tick without showing -1.
	/// </summary>
	private IEnumerator DoCountDown4Resume()
	{
		while (true)
		{
			if (raceInfo.countDown == -1)
			{
				break;
			}
			if (raceInfo.countDown == 0)
			{
				EndBulletTime();
				Time.timeScale = 1f;
				RaceManager.getInstance().isPause = false;
				RaceManager.getInstance().isPause4UI = false;
				UIRacePlayerController.Instance.ShowPauseBtn();
				if (!isDebug)
				{
					Message_Level.SendResumeRun(raceInfo);
				}
			}
			countDown.UpdateCountDown(raceInfo.countDown);
			raceInfo.countDown--;
			yield return StartCoroutine(BpUtil.WaitForRealSeconds(1f));
		}
		_coroutineResume = null;
	}

	/// <summary>
	/// Raising respawnCount makes FinishRaceReadyCountDown take the respawn path and makes
	/// CountDown skip camera start moves. The FSM "Respawn" event restarts the run.
	/// </summary>
	public void ResetResultEndless()
	{
		RaceManager.getInstance().yourRacePlayerInfo.respawnCount++;
		cameraController.ResetGaussBlur();
		resultEndless.gameObject.SetActive(false);
		countDown.ResetCountDown();
		raceInfo.countDown = DalsarexConstant.RACE_COUNT_DOWN;
		raceFSM.SendEvent("Respawn");
		UIRacePlayerController.Instance.ShowAllRaceUI();
		UIRacePlayerController.Instance.ShowDefault(false);
		_playerController.EndCurveForce();
		cameraController.ResetCamera(0f);
	}

	/// <summary>
	/// An HP loss sets respawn HP to deltaValue, and any other loss adds deltaValue seconds to
	/// remainTime. The new diamond costs are stored for the next respawn offer.
	/// </summary>
	public void ResetResultPVE(LoseType loseType, int deltaValue, int respawnCost1, int respawnCost2)
	{
		if (loseType == LoseType.Hp)
		{
			RaceManager.getInstance().yourRacePlayerInfo.pveRespawnHp.SetValue(deltaValue);
		}
		else
		{
			raceInfo.remainTime += deltaValue;
			RaceTargetManager.getInstance().UpdateRemainTimeTarget();
		}
		raceInfo.pveRespawnDiamond1 = respawnCost1;
		raceInfo.pveRespawnDiamond2 = respawnCost2;
		RaceManager.getInstance().yourRacePlayerInfo.respawnCount++;
		cameraController.ResetGaussBlur();
		countDown.ResetCountDown();
		raceInfo.countDown = DalsarexConstant.RACE_COUNT_DOWN;
		raceFSM.SendEvent("Respawn");
		UIRacePlayerController.Instance.HidePVERaiseUI();
		UIRacePlayerController.Instance.ShowAllRaceUI();
		UIRacePlayerController.Instance.ShowDefault(false);
		_playerController.EndCurveForce();
		cameraController.ResetCamera(0f);
	}

	public void ShowPlayerEndingPose(RacePlayerInfo racePlayerInfo)
	{
		_playerControllerDict[racePlayerInfo.trackId].PlayerEnding(racePlayerInfo.isWin);
	}

	/// <summary>
	/// Runs only while the local player is still racing; the handle is kept so FinishRacing can
	/// stop it.
	/// </summary>
	public void ShowPause4PVPLadder()
	{
		RacePlayerInfo racePlayerInfo = RaceManager.getInstance().yourRacePlayerInfo;
		if (!racePlayerInfo.isFinish)
		{
			_coroutinePauseBtn = StartCoroutine(DoShowPause4PVPLadder());
		}
	}

	private IEnumerator DoShowPause4PVPLadder()
	{
		yield return new WaitForSeconds(1f);
		UIRacePlayerController.Instance.ShowPauseBtn();
	}

	/// <summary>
	/// LoseType.None shows no respawn UI.
	/// </summary>
	private void ShowPVERaise(LoseType loseType)
	{
		if (loseType != LoseType.None)
		{
			UIRacePlayerController.Instance.ShowPVERaiseUI(loseType);
		}
	}

	/// <summary>
	/// When the part is showing, it flies along a Catmull-Rom path over the midpoint raised 1.5
	/// units to 0.4 units above the player in 0.8 seconds and then hides. The callback runs after a
	/// further 0.8 seconds, at 1.6 seconds, and the effect plays on the player. Without a visible
	/// part, the callback runs at once.
	/// </summary>
	public void ShipPartFly(UnityEngine.Events.UnityAction cbAction)
	{
		if (_shipPartGo != null && _shipPartGo.activeSelf)
		{
			Transform playerTrans = _playerController.transform;
			Vector3 from = _shipPartGo.transform.position;
			Vector3 center = (_shipPartGo.transform.position + playerTrans.position) / 2f + Vector3.up * 1.5f;
			Vector3 to = playerTrans.position + playerTrans.up * 0.4f;
			Vector3[] path = new Vector3[3] { from, center, to };
			Sequence seq = DOTween.Sequence();
			seq.Append(_shipPartGo.transform.DOPath(path, 0.8f, PathType.CatmullRom, PathMode.Full3D, 10).OnComplete(delegate
			{
				_shipPartGo.SetActive(false);
			}));
			seq.AppendInterval(0.8f);
			seq.AppendCallback(delegate
			{
				cbAction();
			});
			_shipPartEffectGo.gameObject.SetActive(true);
			_shipPartEffectGo.transform.parent = playerTrans;
			_shipPartEffectGo.transform.localPosition = Vector3.zero;
			_shipPartEffectGo.transform.localRotation = Quaternion.identity;
			_shipPartEffectGo.SendMessage("PlayEffectDelay", 0.8f);
		}
		else
		{
			cbAction();
		}
	}

	/// <summary>
	/// Drops the part from 3 units above to 0.5 units above a point one unit behind the player over
	/// one second, with an OutBack ease.
	/// </summary>
	public void ShipPartShow()
	{
		if (_shipPartGo != null)
		{
			Transform playerTrans = _playerController.transform;
			_shipPartGo.SetActive(true);
			Vector3 to = playerTrans.position + playerTrans.forward * -1f + playerTrans.up * 0.5f;
			_shipPartGo.transform.position = playerTrans.position + playerTrans.forward * -1f + playerTrans.up * 3f;
			_shipPartGo.transform.DOMove(to, 1f).SetEase(Ease.OutBack);
		}
	}

	public bool isDoingAI()
	{
		return raceInfo.raceState == RaceState.Racing || _isDoingDevilAI;
	}

	public void StartDevilAI()
	{
		_isDoingDevilAI = true;
	}

	/// <summary>
	/// Stores the level, race type and new race id for the next scene only when level data exists,
	/// then reloads the fight scene in every case.
	/// </summary>
	public void RestartRace(int raceId)
	{
		if (raceInfo.dataLevel != null)
		{
			GameManager.getInstance().lastRaceLevelId = raceInfo.dataLevel.levelId;
			GameManager.getInstance().lastRaceType = raceInfo.raceType;
			GameManager.getInstance().newRaceId = raceId;
		}
		GameManager.ChangeScene(GameStateType.GameFight, null);
	}

	public void DoBossAttack(int keyWpIndex)
	{
		CameraInfo defaultCam = new CameraInfo();
		defaultCam.DefaultBossAttack();
		cameraController.AdjustCamera(defaultCam);
		_isDoingDevilAI = false;
		StartCoroutine(BossAttackCoroutine(keyWpIndex));
	}

	/// <summary>
	/// The boss is the racer with trackId 2, so the lookup throws without one. It grows from 0 to
	/// scale 2 in 0.5 seconds at the key waypoint, 1.2 units up. After 1 second it copies the local
	/// player's speed and attacks, and 1.5 seconds later it shrinks back to 0.
	/// </summary>
	private IEnumerator BossAttackCoroutine(int keyWpIndex)
	{
		PlayerController bossController = GetPlayerControllerByTrackId(2);
		bossController.transform.localScale = Vector3.zero;
		bossController.transform.DOScale(new Vector3(2f, 2f, 2f), 0.5f).SetEase(Ease.OutBack);
		bossController.PutPlayerToKeyWp(keyWpIndex, Vector3.up * 1.2f);
		bossController.BossInvertedFly();
		yield return new WaitForSeconds(1f);
		bossController.SetRacePlayerSpeed(_playerController.racePlayerInfo.curSpeed);
		bossController.BossAttack();
		yield return new WaitForSeconds(1.5f);
		bossController.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack);
	}

	public void FinishShowLevel()
	{
		StartCoroutine(FinishShowLevelCoroutine());
	}

	/// <summary>
	/// Scripted ShowLevel ending of roughly 18 seconds of scaled time: eye mask and captions, a
	/// death camera, the qie character placed facing the player, double vision. It ends by loading
	/// the homeland scene, and needs the _qieController that InitScene only creates for ShowLevel.
	/// </summary>
	private IEnumerator FinishShowLevelCoroutine()
	{
		yield return new WaitForSeconds(3.5f);
		UIRacePlayerController.Instance.ShowEyeMask();
		yield return new WaitForSeconds(1f);
		UIRacePlayerController.Instance.ShowEyeText("movie_1");
		_playerController.BackToRace();
		yield return new WaitForSeconds(1f);
		CameraInfo cameraInfo = new CameraInfo();
		cameraInfo.DefaultShowDead();
		cameraController.AdjustCamera(cameraInfo);
		cameraLeaderController.SetCamLeaderPos(new Vector3(-0.2f, 0.3f, -1.1f));
		cameraLeaderController.SetCamLeaderDamping(0.5f);
		yield return new WaitForSeconds(2f);
		UIRacePlayerController.Instance.HideEyeText();
		yield return new WaitForSeconds(0.5f);
		UIRacePlayerController.Instance.PlayEye();
		fadeInOut.gameObject.SetActive(false);
		Transform playerTrans = _playerController.transform;
		_qieController.transform.position = playerTrans.position + playerTrans.forward + Vector3.up * 0.2f + playerTrans.right * -0.2f;
		_qieController.transform.forward = -playerTrans.forward;
		_qieController.PlayLookAct();
		yield return new WaitForSeconds(2f);
		_playerController.SetShowDeadNoLoop();
		cameraController.ChangeDoubleVision(0f);
		yield return new WaitForSeconds(1f);
		cameraController.ChangeDoubleVision(1f);
		yield return new WaitForSeconds(3f);
		UIRacePlayerController.Instance.ShowEyeText("movie_2");
		yield return new WaitForSeconds(3f);
		UIRacePlayerController.Instance.HideEyeText();
		yield return new WaitForSeconds(1f);
		GameManager.ChangeScene(GameStateType.Game_Homeland, null);
	}
}
