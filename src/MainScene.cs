/*
 * Runs the chapter map: it loads and caches chapter scenes, moves the player's rabbit model
 * between level points, and keeps the map camera, effects and overlay UI in step. EnterLevelScene
 * must run first, because every other method uses the _curSceneChapter and _rabbitController it
 * sets. It applies the chapter's fog, ambient light and lightmap, places the rabbit, and places
 * the preloaded effects. A tap on a level point goes through OnLevelPointClick, which builds one
 * DOTween sequence (or a teleport coroutine) and ends in FinishRabbitAct. FinishRabbitAct commits
 * the move, frames the point with the camera and opens the level detail UI. ExitLevelScene
 * restores the global render state and stops any running walk.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.EventSystems;

public class MainScene : MonoBehaviour
{
	public Camera levelSceneCam;

	public GameObject defaultPlayerLight1;
	public GameObject defaultPlayerLight2;

	public Transform guideTopTrans;

	/// <summary>
	/// Chapter ids in the order they were first loaded. It is used as a queue: once more than three
	/// chapters are cached, the oldest is evicted.
	/// </summary>
	private List<int> _sceneKeyList = new List<int> ();
	/// <summary>
	/// One lightmap array per cached chapter, added and removed together with the matching
	/// _sceneChapterDict entry.
	/// </summary>
	private Dictionary<int, LightmapData[]> _sceneLightMapDict = new Dictionary<int, LightmapData[]> ();
	private Dictionary<int, SceneChapter> _sceneChapterDict = new Dictionary<int, SceneChapter>();

	private SceneChapter _curSceneChapter;
	/// <summary>
	/// Landing positions are raised by this height and walking mid-points are lowered by it, so
	/// each hop dips 0.08 units below its landing height.
	/// </summary>
	private float _fixedHeight = 0.04f;

	private PlayerControllerSimple _rabbitController;
	/// <summary>
	/// Zero-based index of the point the rabbit stands on; -1 means the chapter's start point.
	/// _targetPointIndex holds the index being moved to until FinishRabbitAct copies it over.
	/// </summary>
	private int _curPointIndex = 0;
	private int _targetPointIndex = 0;
	private Vector3 _camOldPos;
	private Quaternion _camOldRotate;
	/// <summary>
	/// Saved by MoveLevelSceneCam before the rabbit is turned toward the camera, and restored by
	/// ResetLevelSceneCam.
	/// </summary>
	private Quaternion _rabbitOldRotate;
	private Color _oldAmbientLight;

	private GameObject _effectLevelPointMark;
	private GameObject _effectUnlockLevelPoint;
	private GameObject _effectLevelScene;
	private GameObject _effectTeleport1;
	private GameObject _effectTeleport2;
	private GameObject _effectTreasureIdle;
	private GameObject _effectTreasureOpen;

	private static MainScene instance;

	/// <summary>
	/// Blocks new clicks while a walk or teleport runs; FinishRabbitAct clears it.
	/// </summary>
	private bool _isMoving = false;
	/// <summary>
	/// Kept so that ExitLevelScene can kill a walk that is still playing.
	/// </summary>
	private Sequence _seq;

	public static MainScene getInstance ()
	{
		return instance;
	}

	/// <summary>
	/// Sets the singleton, starts audio and records the ambient light that ExitLevelScene puts
	/// back. It then creates one inactive instance of each effect, which later code reuses by
	/// moving or reparenting it instead of creating new ones.
	/// </summary>
	void Awake ()
	{
		instance = this;
		AudioManager.GetInstance ().InitSFXPool ();
		AudioManager.GetInstance().PlayBgm("bgm_main", 0.5f);
		_oldAmbientLight = RenderSettings.ambientLight;

		Object effectPrefab = GameAssetManager.getInstance ().LoadPrefab ("iArts/Effect", "Effect_xuanguan_huxi");
		_effectLevelPointMark = Instantiate (effectPrefab) as GameObject;
		_effectLevelPointMark.SetActive (false);

		effectPrefab = GameAssetManager.getInstance ().LoadPrefab ("iArts/Effect", "Effect_xuanguan_jiesuo");
		_effectUnlockLevelPoint = Instantiate (effectPrefab) as GameObject;
		_effectUnlockLevelPoint.SetActive (false);

		effectPrefab = GameAssetManager.getInstance ().LoadPrefab ("iArts/Effect", "Effect_xuanguanchangjing");
		_effectLevelScene = Instantiate (effectPrefab) as GameObject;
		_effectLevelScene.SetActive (false);

		effectPrefab = GameAssetManager.getInstance ().LoadPrefab ("iArts/Effect", "Effect_xuanguan_chuansong");
		_effectTeleport1 = Instantiate (effectPrefab) as GameObject;
		_effectTeleport1.SetActive (false);

		effectPrefab = GameAssetManager.getInstance ().LoadPrefab ("iArts/Effect", "Effect_xuanguan_chuansong2");
		_effectTeleport2 = Instantiate (effectPrefab) as GameObject;
		_effectTeleport2.SetActive (false);

		effectPrefab = GameAssetManager.getInstance ().LoadPrefab ("iArts/Effect", "Effect_baoxiang_chixu");
		_effectTreasureIdle = Instantiate (effectPrefab) as GameObject;
		_effectTreasureIdle.SetActive (false);

		effectPrefab = GameAssetManager.getInstance ().LoadPrefab ("iArts/Effect", "Effect_baoxiang_dakai");
		_effectTreasureOpen = Instantiate (effectPrefab) as GameObject;
		_effectTreasureOpen.SetActive (false);
	}

	// Use this for initialization
	void Start ()
	{
		FingerGestures.GlobalTouchFilter = new FingerGestures.GlobalTouchFilterDelegate(this.ShouldProcessTouch);

		// This pose is the camera's home pose, which ResetLevelSceneCam tweens back to.
		_camOldPos = levelSceneCam.transform.position;
		_camOldRotate = levelSceneCam.transform.rotation;
	}

	void OnDestroy ()
	{
		// AudioManager is only reached when an instance already exists.
		if (Singleton.IsCreatedInstance ("AudioManager")) {
			AudioManager.GetInstance ().StopAllCoroutines ();	
		}
	}

	/// <summary>
	/// Places the camera at the given pose immediately; the cached home pose is left unchanged.
	/// </summary>
	public void RestMainShipCmr (Transform cmrPos)
	{
		levelSceneCam.Visible (true);
		levelSceneCam.transform.position = cmrPos.transform.position;
		levelSceneCam.transform.rotation = cmrPos.transform.rotation;
	}

	/// <summary>
	/// Global touch filter: touches are dropped when there is no EventSystem or when the pointer is
	/// over a UI object, so taps on the overlay do not reach the 3D level points.
	/// </summary>
	private bool ShouldProcessTouch (int fingerIndex, Vector2 position)
	{
		if (EventSystem.current == null) {
			return false;
		} else if (EventSystem.current.IsPointerOverGameObject (Input.GetTouch (0).fingerId)) {
			return false;
		}
		return true;
	}

	void OnTap (TapGesture gesture)
	{
		GameObject tapObj = gesture.Selection;
		// Only objects whose name contains the level-point marker count; the full name is passed
		// on so the index can be parsed from it.
		if (tapObj && tapObj.name.IndexOf ("LT_UI_Point_") != -1) { //点击关卡节点
			OnLevelPointClick (tapObj.name);
		}
	}

	/// <summary>
	/// Picks one of three ways to move: a teleport, a forward walk through each point in between,
	/// or a backward walk. Each way ends by calling FinishRabbitAct.
	/// </summary>
	public void OnLevelPointClick (string lpName, bool isTeleport = false)
	{
		if (_isMoving) {
			return;
		}

		string[] tmpArray = lpName.Split ('_');
		// The index comes from the last underscore-separated token and is one-based, so
		// "LT_UI_Point_5" gives index 4.
		_targetPointIndex = int.Parse (tmpArray [tmpArray.Length - 1]) - 1;

		// A tap on the current point skips movement and goes straight to camera framing and the
		// detail UI.
		if (_targetPointIndex == _curPointIndex) {
			FinishRabbitAct ();
			return;
		}

		_isMoving = true;

		if (_targetPointIndex < 0) {
			return;
		}

		// A new sequence replaces _seq; each tween appended below runs after the previous one, and
		// Join runs a tween alongside the last appended one.
		_seq = DOTween.Sequence ();
		Vector3 lastPos = _rabbitController.transform.position;
		LevelPoint lastPoint = _curSceneChapter.GetLevelPoint (_curPointIndex);
		// Running total, in seconds, of the tweens appended so far. It is passed to
		// MoveEvaOrShipDown and MoveEvaOrShipUp as the moment the rabbit leaves or reaches a
		// point.
		float appendTime = 0;
		// A teleport happens when forced, or when the chapter is finished and the jump spans more
		// than two points: from 1 to 4 the distance is 3, so the rabbit teleports; from 1 to 3 it
		// walks. The return skips the sequence completion steps, because TeleportRabbit calls
		// FinishRabbitAct itself.
		if ((LevelInfoController.Instance.curChapter.isFinish && Mathf.Abs (_targetPointIndex - _curPointIndex) > 2) || isTeleport) {
			if (lastPoint != null) {
				lastPoint.MoveEvaOrShipDown ();
			}
			_effectTeleport1.SetActive (true);
			_effectTeleport1.transform.position = _rabbitController.transform.position;
			_effectTeleport1.SendMessage ("PlayEffect");
			AudioManager.GetInstance ().Play2DEffect (SoundConstant.EFFECT_TELEPORT);
			StartCoroutine (TeleportRabbit ());
			return;
		} else if (_targetPointIndex > _curPointIndex) {
			// Forward walk: for each point from the next one up to the target, the path leading
			// into that point is walked (reverse flag false).
			for (int i = _curPointIndex+1; i <= _targetPointIndex; i++) {
				//绘制当前关卡的path，更新lastPos, lastPoint
				List<Vector3> thisPath = _curSceneChapter.GetLevelPointPath (i, false);
				LevelPoint nextPoint = _curSceneChapter.GetLevelPoint (i);

				//目标点所在的关卡
				for (int j = 0; j < thisPath.Count; j++) {
					Vector3 nowPos = thisPath [j];

					// The first sub-move goes 0.2 units along the hop direction to a point lowered
					// by _fixedHeight, so each hop starts with a dip.
					Vector3 dirVector = (nowPos - lastPos).normalized;
					Vector3 midPos1 = lastPos + dirVector * 0.2f - Vector3.up * _fixedHeight;
					Vector3 midPos2 = nowPos - dirVector * 0.2f - Vector3.up * _fixedHeight;
					Vector3 destinationPos = nowPos + Vector3.up * _fixedHeight;

					// Zeroing y keeps the turn to yaw only. The zero-duration rotation is joined
					// to the first sub-move, so the rabbit snaps to face the hop as it starts.
					dirVector.y = 0.0f;
					Quaternion lookRotation = Quaternion.LookRotation (dirVector, _rabbitController.transform.up);
					// The last path entry is the level point itself. The hop takes 0.1 + 0.3 + 0.1
					// = 0.5 s; the point being left gets MoveEvaOrShipDown at 0.1 s into the hop
					// and the point reached gets MoveEvaOrShipUp at the hop's end.
					if (j == thisPath.Count - 1) {
						_seq.Append (_rabbitController.transform.DOMove (midPos1, 0.1f).SetEase (Ease.Linear));
						appendTime += 0.1f;
						if (lastPoint != null) {
							lastPoint.MoveEvaOrShipDown (appendTime);
						}
						_seq.Join (_rabbitController.transform.DORotateQuaternion (lookRotation, 0f));
						_seq.Append (_rabbitController.transform.DOMove (midPos2, 0.3f).SetEase (Ease.Linear));
						_seq.Append (_rabbitController.transform.DOMove (destinationPos, 0.1f).SetEase (Ease.Linear));
						appendTime += 0.4f;
						nextPoint.MoveEvaOrShipUp (appendTime);
					} else {
						// An intermediate hop also takes 0.5 s (0.1 + 0.4) and ends on the raw
						// path position, without the height offset.
						_seq.Append (_rabbitController.transform.DOMove (midPos1, 0.1f).SetEase (Ease.Linear));
						_seq.Join (_rabbitController.transform.DORotateQuaternion (lookRotation, 0f));
						_seq.Append (_rabbitController.transform.DOMove (nowPos, 0.4f).SetEase (Ease.Linear));
						appendTime += 0.5f;
					}
					lastPos = nowPos;
				}
				lastPoint = nextPoint;
			}

			// After arriving, the rabbit turns toward the following point; a null transform means
			// there is no following point.
			Transform nextTrans = _curSceneChapter.GetLevelPointTrans (_targetPointIndex + 1);
			if (nextTrans != null) {
				Vector3 nextLookPos = nextTrans.position;
				_seq.Append (_rabbitController.transform.DOLookAt (nextLookPos, 0f));
			}
		} else {
			// Backward walk: first the current point's own path is walked in reverse, then each
			// lower point is reached by a direct hop.
			List<Vector3> thisPath = _curSceneChapter.GetLevelPointPath (_curPointIndex, true);
			for (int j = 0; j < thisPath.Count; j++) {
				Vector3 nowPos = thisPath [j];

				Vector3 dirVector = (nowPos - lastPos).normalized;
				Vector3 midPos = lastPos + dirVector * 0.2f - Vector3.up * _fixedHeight;
				dirVector.y = 0.0f;
				Quaternion lookRotation1 = Quaternion.LookRotation (dirVector, _rabbitController.transform.up);
				_seq.Append (_rabbitController.transform.DOMove (midPos, 0.1f).SetEase (Ease.Linear));
				appendTime += 0.1f;
				if (lastPoint != null) {
					lastPoint.MoveEvaOrShipDown (appendTime);
				}
				_seq.Join (_rabbitController.transform.DORotateQuaternion (lookRotation1, 0f));
				_seq.Append (_rabbitController.transform.DOMove (nowPos, 0.4f).SetEase (Ease.Linear));
				appendTime += 0.4f;

				lastPos = nowPos;
			}
			for (int i = _curPointIndex-1; i >= _targetPointIndex; i--) {
				Vector3 nowPos = _curSceneChapter.GetLevelPointTrans (i).position;
				LevelPoint nextPoint = _curSceneChapter.GetLevelPoint (i);

				//目标点所在的关卡
				Vector3 dirVector = (nowPos - lastPos).normalized;
				Vector3 midStart = lastPos + dirVector * 0.2f - Vector3.up * _fixedHeight;
				Vector3 midEnd = nowPos - dirVector * 0.2f - Vector3.up * _fixedHeight;
				Vector3 destinationPos = nowPos + Vector3.up * _fixedHeight;

				dirVector.y = 0.0f;
				Quaternion lookRotation = Quaternion.LookRotation (dirVector, _rabbitController.transform.up);
				_seq.Append (_rabbitController.transform.DOMove (midStart, 0.1f).SetEase (Ease.Linear));
				appendTime += 0.1f;
				if (lastPoint != null) {
					lastPoint.MoveEvaOrShipDown (appendTime);
				}
				_seq.Join (_rabbitController.transform.DORotateQuaternion (lookRotation, 0f));
				_seq.Append (_rabbitController.transform.DOMove (midEnd, 0.3f).SetEase (Ease.Linear));
				_seq.Append (_rabbitController.transform.DOMove (destinationPos, 0.1f).SetEase (Ease.Linear));
				appendTime += 0.4f;
				nextPoint.MoveEvaOrShipUp (appendTime);
				lastPos = nowPos;
				lastPoint = nextPoint;

				// The target's own path is skipped, because that path leads into the target from
				// the point below it.
				if (i > _targetPointIndex) {
					//绘制当前关卡的path，更新lastPos, lastPoint
					thisPath = _curSceneChapter.GetLevelPointPath (i, true);
					for (int j = 0; j < thisPath.Count; j++) {
						nowPos = thisPath [j];

						dirVector = (nowPos - lastPos).normalized;
						midStart = lastPos + dirVector * 0.2f - Vector3.up * _fixedHeight;

						dirVector.y = 0.0f;
						lookRotation = Quaternion.LookRotation (dirVector, _rabbitController.transform.up);
						_seq.Append (_rabbitController.transform.DOMove (midStart, 0.1f).SetEase (Ease.Linear));
						_seq.Join (_rabbitController.transform.DORotateQuaternion (lookRotation, 0f));
						_seq.Append (_rabbitController.transform.DOMove (nowPos, 0.4f).SetEase (Ease.Linear));
						appendTime += 0.5f;
						lastPos = nowPos;
					}
				}
			}

			if (_targetPointIndex - 1 >= 0) {
				Vector3 lookPos = _curSceneChapter.GetLevelPointTrans (_targetPointIndex + 1).position;
				_seq.Append (_rabbitController.transform.DOLookAt (lookPos, 0f));
			}
		}

		// FinishRabbitMove puts the animator back to state 0 as soon as the last move ends. After
		// a 0.2 s pause, FinishRabbitAct commits the move.
		_seq.AppendCallback (FinishRabbitMove);
		_seq.AppendInterval (0.2f);
		_seq.AppendCallback (FinishRabbitAct);
		// Walking animation state 2 is set when the sequence is built, so it covers the whole
		// walk.
		_rabbitController.ani.SetInteger (DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, 2);
	}

	private void FinishRabbitMove ()
	{
		_rabbitController.ani.SetInteger (DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, 0);
	}

	/// <summary>
	/// Also reached from a same-point tap and from TeleportRabbit. The detail panel is hidden
	/// before the LevelDetail node is pushed with the chapter and level ids, and _isMoving is
	/// released last.
	/// </summary>
	private void FinishRabbitAct ()
	{
		_curPointIndex = _targetPointIndex;
		
		int curChapterId = LevelInfoController.Instance.curChapter.chapterId;
		LevelInfo levelInfo = LevelInfoController.Instance.curChapter.GetLevelInfoWithIndex(_targetPointIndex);
		MoveLevelSceneCam (levelInfo);
		
		UILevelMapExcute.getInstance ().Hide4LevelDetail ();
		LuaCavManager.PushCavNode (UIRootType.LevelDetail, new int[] {curChapterId, levelInfo.levelId});
		_isMoving = false;
	}

	/// <summary>
	/// camFixPos holds four comma-separated floats: world forward, up and right offsets from the
	/// point, then the camera yaw. "-1.5,0.6,0.35,0" reproduces the default branch. Pitch is always
	/// 10 degrees, and both tweens take 0.5 s.
	/// </summary>
	public void MoveLevelSceneCam (LevelInfo levelInfo)
	{
		Transform targetTrans = _curSceneChapter.GetLevelPointTrans (_targetPointIndex);
		Vector3 destination;
		float camRotY = 0;
		if (!string.IsNullOrEmpty (levelInfo.levelBase.camFixPos)) {
			string [] cfgArray = levelInfo.levelBase.camFixPos.Split (',');
			destination = targetTrans.position 
				+ Vector3.forward * float.Parse (cfgArray [0])
				+ Vector3.up * float.Parse (cfgArray [1])
				+ Vector3.right * float.Parse (cfgArray [2]);
			camRotY = float.Parse (cfgArray [3]);
		} else {
			destination = targetTrans.position
				+ Vector3.forward * -1.5f
				+ Vector3.up * 0.6f
				+ Vector3.right * 0.35f;
		}

		levelSceneCam.transform.DOMove (destination, 0.5f).SetEase (Ease.Linear);
		levelSceneCam.transform.DORotateQuaternion (Quaternion.Euler (10f, camRotY, 0f), 0.5f).SetEase (Ease.Linear);

		// The rabbit turns to face the camera's destination at its own height. A second call
		// before ResetLevelSceneCam overwrites the saved rotation.
		destination.y = _rabbitController.transform.position.y;
		_rabbitOldRotate = _rabbitController.transform.rotation;
		_rabbitController.transform.LookAt (destination);
	}

	/// <summary>
	/// The camera tweens back over 0.5 s, while the rabbit's rotation is restored at once.
	/// </summary>
	public void ResetLevelSceneCam ()
	{
		levelSceneCam.transform.DOMove (_camOldPos, 0.5f).SetEase (Ease.Linear);
		levelSceneCam.transform.DORotateQuaternion (_camOldRotate, 0.5f).SetEase (Ease.Linear);
		_rabbitController.transform.rotation = _rabbitOldRotate;
	}

	/// <summary>
	/// True only after a chapter has been entered and while its object is active.
	/// </summary>
	public bool IsLevelSceneShow ()
	{
		if (_curSceneChapter != null && _curSceneChapter.gameObject.activeSelf) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// chapterId 0 keeps the current chapter; any other id becomes the current chapter. levelId 0
	/// drops the rabbit onto its standing point; any other id teleports it to that level.
	/// </summary>
	public void EnterLevelScene (int chapterId = 0, int levelId = 0)
	{
		MainShipManager.getInstance().BackToLevelDone ();
		LevelInfoController levelInfoCtr = LevelInfoController.Instance;
		ChapterInfo chapterInfo;
		if (chapterId == 0) {
			chapterInfo = levelInfoCtr.curChapter;
		} else {
			chapterInfo = levelInfoCtr.GetChapterInfo (chapterId);
			levelInfoCtr.curChapter = chapterInfo;
		}

		defaultPlayerLight1.SetActive (false);
		defaultPlayerLight2.SetActive (false);
		levelSceneCam.gameObject.SetActive (true);

		// The first visit instantiates the chapter prefab and caches it; later visits reactivate
		// the cached object.
		if (!_sceneChapterDict.ContainsKey (chapterInfo.chapterId)) {
			Object levelObj = GameAssetManager.getInstance ().LoadPrefab ("LevelScene/" + chapterInfo.chapterData.chapterScene, true);
			GameObject levelGo = Instantiate (levelObj) as GameObject;
			_curSceneChapter = levelGo.GetComponent<SceneChapter> ();
			_sceneChapterDict.Add (chapterInfo.chapterId, _curSceneChapter);
			_sceneKeyList.Add (chapterInfo.chapterId);
		} else {
			_curSceneChapter = _sceneChapterDict [chapterInfo.chapterId];
			_curSceneChapter.gameObject.SetActive (true);
		}
		_curSceneChapter.Show ();

		// A fogColor of "-1" turns fog off; otherwise fogType is cast directly to Unity's FogMode
		// (1 Linear, 2 Exponential, 3 ExponentialSquared).
		if (chapterInfo.chapterData.fogColor == "-1") {
			RenderSettings.fog = false;
		} else {
			RenderSettings.fog = true;
			RenderSettings.fogMode = (FogMode)chapterInfo.chapterData.fogType;
			RenderSettings.fogColor = BpUtil.GetColorWithRGBA (chapterInfo.chapterData.fogColor);
			RenderSettings.fogDensity = chapterInfo.chapterData.fogDensity;
		}

		RenderSettings.ambientLight = BpUtil.GetColorWithRGBA (chapterInfo.chapterData.ambientLight);
		int countOfLightMapGroup = chapterInfo.chapterData.lightmapCount;
		// Each chapter uses a single lightmap texture, loaded on the first visit and reused after
		// that.
		if (!_sceneLightMapDict.ContainsKey (chapterInfo.chapterId)) {
			LightmapData[] lightmapDataGroup = new LightmapData[1];
			LightmapData data = new LightmapData ();
			data.lightmapFar = GameAssetManager.getInstance ().LoadPrefab (chapterInfo.chapterData.lightmapName, true) as Texture2D;
			lightmapDataGroup [0] = data;
			_sceneLightMapDict.Add (chapterInfo.chapterId, lightmapDataGroup);
			LightmapSettings.lightmaps = lightmapDataGroup;
		} else {
			LightmapSettings.lightmaps = _sceneLightMapDict [chapterInfo.chapterId];
		}

		// The key list only grows on a first load, so eviction goes by load order. After chapters
		// 1, 2, 3 and 4 are loaded, the count is 4, so chapter 1's object is destroyed and its
		// lightmap unloaded; the chapter just entered is last in the list, so it is never the one
		// evicted.
		if (_sceneKeyList.Count > 3) {
			int tmpKey = _sceneKeyList [0];
			_sceneKeyList.RemoveAt (0);
			GameObject tmpLevel = _sceneChapterDict [tmpKey].gameObject;
			DestroyImmediate (tmpLevel);
			_sceneChapterDict.Remove (tmpKey);

			LightmapData[] dataGroup = _sceneLightMapDict [tmpKey];
			Resources.UnloadAsset (dataGroup [0].lightmapFar);
			_sceneLightMapDict.Remove (tmpKey);
		}

		// The rabbit model is loaded on every entry, using the avatar the player currently has
		// selected.
		int onRaceAv = GameManager._Player.GetOnRaceAv ();
		string modelPath = ConfigDataModel.getInstance ().GetRabbitAv (onRaceAv).modelPath;
		System.Action ac = null;
		_rabbitController = ModelObjectLoader.Instance.LoadRabbitAvModel (onRaceAv, modelPath, false, ref ac);
		// The action returned through the ref parameter has to run right after loading, before the
		// controller is positioned below.
		ac ();

		_curPointIndex = chapterInfo.standLevelPointIndex;
		Transform startLevelTrans;
		// The rabbit starts at the chapter's start point when no standing index is stored, or when
		// the chapter is finished and no chapter has just been unlocked; the stored index is reset
		// to -1 to match.
		if (_curPointIndex == -1 || (chapterInfo.isFinish && levelInfoCtr.justUnlockChapterId == 0)) {
			startLevelTrans = _curSceneChapter.startLevelPoint.transform;
			_curPointIndex = -1;
			chapterInfo.standLevelPointIndex = -1;
		} else {
			LevelPoint curPoint = _curSceneChapter.GetLevelPoint (_curPointIndex);
			startLevelTrans = curPoint.transform;
			curPoint.MoveEvaOrShipUp ();
		}

		if (_curSceneChapter.IsNeedBossMove ()) {
			DoBossMoveCoroutine ();
		} else {
			// When the next level exists and has no stars yet, the rabbit and the boss both show
			// bubbles for the current level.
			if (_curPointIndex != -1) {
				LevelInfo nextLevel = LevelInfoController.Instance.curChapter.GetLevelInfoWithIndex (_curPointIndex + 1);
				LevelInfo nowLevel = LevelInfoController.Instance.curChapter.GetLevelInfoWithIndex (_curPointIndex);
				if (nextLevel != null && nextLevel.NowStar == 0) {
					_rabbitController.ShowBubbleTalk4Player (nowLevel);
					_curSceneChapter.ShowBossBubble (nowLevel.levelId, true);
				} else {
					_curSceneChapter.ShowBossBubble (0, false);
				}
			}
		}

		// A walk killed by ExitLevelScene left _isMoving set; it is cleared before the forced
		// teleport below, which sets it until its coroutine finishes.
		_isMoving = false;
		if (levelId == 0) {
			_rabbitController.Fall2TargetPos (startLevelTrans.position + new Vector3 (0.0f, _fixedHeight, 0.0f));
		} else {
			LevelInfo levelInfo = LevelInfoController.Instance.GetLevelInfo (levelId);
			// levelIndex is one-based, hence the -1; passing true forces the teleport path
			// whatever the distance.
			LevelPoint lPoint = _curSceneChapter.GetLevelPoint (levelInfo.levelIndex - 1);
			OnLevelPointClick (lPoint.gameObject.name, true);
		}

		// From the start point (-1), this faces point 0.
		Transform nextPointTrans = _curSceneChapter.GetLevelPointTrans (_curPointIndex + 1);
		if (nextPointTrans != null) {
			Vector3 desPos = nextPointTrans.position;
			desPos.y = _rabbitController.transform.position.y;
			_rabbitController.transform.LookAt (desPos);
		}

		// The marker on the next point is shown only in unfinished chapters and is parented so
		// that it follows the point.
		if (nextPointTrans != null && !chapterInfo.isFinish) {
			_effectLevelPointMark.transform.parent = nextPointTrans;
			_effectLevelPointMark.transform.localPosition = Vector3.zero;
			_effectLevelPointMark.transform.localRotation = Quaternion.identity;
			_effectLevelPointMark.SetActive (true);
		}
		else {
			_effectLevelPointMark.SetActive (false);
		}

		if (_curSceneChapter.HasJustUnlockLevelPoint ()) {
			DoUnlockLevelPointCoroutine ();
		} else {
			_effectUnlockLevelPoint.SetActive (false);
		}

		if (levelInfoCtr.curChapter.IsLastLevelUnlocked ()) {
			UILevelMapExcute.getInstance ().HideUnlockLevelPoint ();
		} else {
			Transform lastLevelTrans = _curSceneChapter.GetLastLevelPoint ().transform;
			// The last level point is projected to viewport coordinates (0 to 1) for the overlay
			// indicator.
			Vector2 screenPos = levelSceneCam.WorldToViewportPoint (lastLevelTrans.position);
			UILevelMapExcute.getInstance ().ShowLevelPoint (screenPos, levelInfoCtr.totalStar, levelInfoCtr.curChapter.regionData.regionLevelStar);
		}

		if (levelInfoCtr.curChapter.isGotTreasure) {
			//宝箱
			UILevelMapExcute.getInstance ().HideTreasurePoint ();
			_curSceneChapter.OpenTreasureBox ();
			_effectTreasureIdle.SetActive (false);
		} else {
			//宝箱
			if (chapterInfo.evaSCount >= chapterInfo.needSCount) {
				_curSceneChapter.PlayTreasureBoxIdle ();
				_effectTreasureIdle.transform.position = _curSceneChapter.treasureBoxGo.transform.position;
				_effectTreasureIdle.SetActive (true);
			} else {
				_effectTreasureIdle.SetActive (false);
			}

			Transform treasureTrans = _curSceneChapter.treasureBoxGo.transform;
			Vector2 treasureScreenPos = levelSceneCam.WorldToViewportPoint (treasureTrans.position);
			UILevelMapExcute.getInstance ().ShowTreasurePoint (treasureScreenPos, chapterInfo.evaSCount, chapterInfo.needSCount);
		}
		_effectLevelScene.SetActive (true);
		UILevelMapExcute.getInstance ().MoveMaskCenter2Up ();
	}

	/// <summary>
	/// Reverses the global state set by EnterLevelScene. The chapter object is only deactivated and
	/// stays in the cache. The effects are detached from level points so they no longer follow
	/// chapter objects.
	/// </summary>
	public void ExitLevelScene ()
	{
		RenderSettings.fog = false;
		RenderSettings.ambientLight = _oldAmbientLight;
		LightmapSettings.lightmaps = null;
		if (_curSceneChapter != null) {
			_curSceneChapter.Hide ();
			_curSceneChapter.gameObject.SetActive (false);
		}

		defaultPlayerLight1.SetActive (true);
		defaultPlayerLight2.SetActive (true);

		_effectLevelScene.SetActive (false);
		_effectTreasureIdle.SetActive (false);

		_effectLevelPointMark.transform.parent = null;
		_effectLevelPointMark.SetActive (false);

		_effectUnlockLevelPoint.transform.parent = null;
		_effectUnlockLevelPoint.SetActive (false);

		if (_seq != null) {
			_seq.Kill ();
		}
	}

	public void DoBossMoveCoroutine ()
	{
		StartCoroutine (BossMoveCoroutine ());
	}

	/// <summary>
	/// After 0.5 s, a flying boss first shows bubble -1 for 4 s before moving; any other boss moves
	/// straight away.
	/// </summary>
	IEnumerator BossMoveCoroutine ()
	{
		yield return new WaitForSeconds (0.5f);
		if (_curSceneChapter.IsBossFly ()) {
			_curSceneChapter.ShowBossBubble (-1, false);
			yield return new WaitForSeconds (4f);
			_curSceneChapter.BossNextPos ();
		} else {
			_curSceneChapter.BossNextPos ();
		}
	}

	public void DoUnlockLevelPointCoroutine (bool isLast = false)
	{
		StartCoroutine (UnlockLevelPointCoroutine (isLast));
	}

	/// <summary>
	/// Timeline: 0.5 s wait, effect attached to the point, 0.5 s, unlock sound, 0.5 s, then the
	/// point is unlocked, 1.5 s in total. isLast also hides the unlock indicator.
	/// </summary>
	IEnumerator UnlockLevelPointCoroutine (bool isLast)
	{
		yield return new WaitForSeconds (0.5f);
		LevelPoint levelPoint = _curSceneChapter.GetJustUnlockLevelPoint ();
		if (levelPoint != null) {
			_effectUnlockLevelPoint.transform.parent = levelPoint.transform;
			_effectUnlockLevelPoint.transform.localPosition = Vector3.zero;
			_effectUnlockLevelPoint.transform.localRotation = Quaternion.identity;
			_effectUnlockLevelPoint.SetActive (true);

			yield return new WaitForSeconds (0.5f);
			//此处刚解锁关卡应该播播放开启音效。
			AudioManager.GetInstance ().Play2DEffect (SoundConstant.EFFECT_OPEN_LEVEL);
			yield return new WaitForSeconds (0.5f);

			_curSceneChapter.UnlockJustUnlockLevelPoint ();
			if (isLast) {
				UILevelMapExcute.getInstance ().HideUnlockLevelPoint ();
			}
		} else {
			_effectUnlockLevelPoint.SetActive (false);
		}
	}

	public void SetJustUnlockLevel (int levelIndex)
	{
		_curSceneChapter.SetJustUnlockLevel (levelIndex);
	}

	/// <summary>
	/// The idle effect is swapped for the open effect at the box position.
	/// </summary>
	public void PlayTreasureBoxOpen ()
	{
		_curSceneChapter.PlayTreasureBoxOpen ();
		_effectTreasureIdle.SetActive (false);
		_effectTreasureOpen.transform.position = _curSceneChapter.treasureBoxGo.transform.position;
		_effectTreasureOpen.SetActive (true);
		_effectTreasureOpen.SendMessage ("PlayEffect");
	}

	/// <summary>
	/// The rabbit vanishes, waits 0.6 s, is placed _fixedHeight above the target point and
	/// reappears with the second effect. FinishRabbitAct runs 0.8 s later, about 1.4 s after the
	/// start.
	/// </summary>
	IEnumerator TeleportRabbit ()
	{
		_rabbitController.Teleport (true);
		yield return new WaitForSeconds (0.6f);
		LevelPoint levelPoint0 = _curSceneChapter.GetLevelPoint (_targetPointIndex);
		Vector3 targetPos = levelPoint0.transform.position + new Vector3 (0.0f, _fixedHeight, 0.0f);
		_rabbitController.transform.position = targetPos;

		_effectTeleport2.transform.position = targetPos;
		_effectTeleport2.gameObject.SetActive (true);
		_effectTeleport2.SendMessage ("PlayEffect");
		Transform levelPoint1 = _curSceneChapter.GetLevelPointTrans (_curPointIndex + 1);
		if (levelPoint1 != null) {
			Vector3 lookPos = levelPoint1.position;
			lookPos.y = _rabbitController.transform.position.y;
			_rabbitController.transform.LookAt (lookPos);
		}
		levelPoint0.MoveEvaOrShipUp ();

		_rabbitController.Teleport (false, 0.3f);
		yield return new WaitForSeconds (0.8f);
		FinishRabbitAct ();
	}

	/// <summary>
	/// Moves the point onto the Guide3D layer and tells the guide system where it is;
	/// ResetLevelPoint puts it back on UI3D.
	/// </summary>
	public void HighlightLevelPoint (int levelId)
	{
		LevelInfo levelInfo = LevelInfoController.Instance.GetLevelInfo (levelId);
		LevelPoint levelPoint = _curSceneChapter.GetLevelPoint (levelInfo.levelIndex - 1);
		BpUtil.SetLayerRecursively (levelPoint.gameObject, LayerMask.NameToLayer ("Guide3D"));
        GuideEventSender.SendGuideWidgetSettleEvt(levelPoint.transform);
	}

	public void ResetLevelPoint (Transform lpTrans)
	{
		BpUtil.SetLayerRecursively (lpTrans.gameObject, LayerMask.NameToLayer ("UI3D"));
	}

	public LevelPoint GetLevelPoint (int index)
	{
		return _curSceneChapter.GetLevelPoint (index);
	}
}
