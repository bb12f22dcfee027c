/*
 * Stages the create-player cutscene: a ship attack with a devil, then a final step where the boss
 * lands, speaks and sends the create-player request. Awake hides every effect, bubble, background
 * animator and devil mesh except the normal ship effect. Start builds the final-step scene under
 * stepFinalGo. The public step methods are called from outside and move the visuals forward.
 * ShowStepFinal starts a timed chain that ends in the create-player message; DoCreatePlayer
 * handles the reply, and FinishCreateCoroutine waits for isLoginDataDone before switching to the
 * fight scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Colorful;

public class CreatePlayerScene : MonoBehaviour {
	public Animation shipAnimation;
	public Animator devilAnimator;
	
	public Animator imgBgAnimator;
	public Animator dalsarex04Animator;
	private PlayerEmotion _dalsarex04Emotion;
	
	public GameObject devilMesh1;
	public GameObject devilMesh2;
	/// <summary>
	/// End point of the arc that PlayDevil moves the devil along.
	/// </summary>
	private Vector3 _devilTargetPos = new Vector3(-0.77f, 0.25f, 6.28f);
	
	public UnityEngine.UI.Image mask;
	public UIEye uiEye;
	
	public GameObject effectShipNormal;
	public GameObject effectShipBoom;
    public GameObject effectFork;
	public GameObject effectBoss1;
	public Animator rabbitsAnimator;
	public Animator exclamationPointAnimator;
	
	public UIBubbleFollow uiTalk1;
	public UIBubbleFollow uiTalk1_1;
	public UIBubbleFollow uiTalk2;
	
	public GameObject effectBossLanding;
	public Animator effectBossAnimator;
	public GameObject stepFinalGo;
	/// <summary>
	/// Start resets this to false. FinishCreateCoroutine polls it every 0.3 s and leaves the scene
	/// only after it becomes true.
	/// </summary>
	[HideInInspector]
	public bool isLoginDataDone; // 是否已经登录
	
	private PlayMakerFSM _fsm;
	private AudioSource _shipMusicAudio;
	private GaussianBlur _gaussianBlur;
	private float _blurPasses;
	private bool _isGaussianAct;
	
	private Animator _camAnimator;
	
	// Create the singleton
	private static CreatePlayerScene _instance;
	/// <summary>
	/// Returns whichever instance ran Awake last, or null if no Awake has run yet.
	/// </summary>
	public static CreatePlayerScene getInstance(){
		return _instance;
	}
	
	/// <summary>
	/// Puts the scene in its opening state. Only the normal ship effect stays visible, the
	/// background and rabbit animators stay disabled until PlayDevilPunch, and every speech bubble
	/// is hidden.
	/// </summary>
	void Awake() {
		_instance = this;
		
		AudioManager.GetInstance().InitSFXPool();
		AudioManager.GetInstance().StopBgm(false);

		_camAnimator = Camera.main.GetComponent<Animator>();
		_fsm = this.GetComponent<PlayMakerFSM>();
		_dalsarex04Emotion = this.dalsarex04Animator.gameObject.GetComponent<PlayerEmotion>();
		_dalsarex04Emotion.ShowEmotion(7, 12);
		devilMesh1.SetActive(false);
		devilMesh2.SetActive(false);
		
		// Ship
		effectShipNormal.SetActive(true);
		effectShipBoom.SetActive(false);
        effectFork.SetActive(false);
		
		this.effectBoss1.SetActive(false);
		this.effectBossLanding.SetActive(false);
		
		// Bg
		this.imgBgAnimator.enabled = false;
		this.rabbitsAnimator.enabled = false;
		this.rabbitsAnimator.gameObject.SetActive(false);
		this.exclamationPointAnimator.enabled = false;
		this.exclamationPointAnimator.gameObject.SetActive(false);
		
		this.uiTalk1.HideAct();
		this.uiTalk1_1.HideAct();
		this.uiTalk2.HideAct();
	}

	// Use this for initialization
	void Start () {
		_isGaussianAct = false;
		isLoginDataDone = false;
		this.uiEye.InitMask4CreatePlayer();
		
		// load scene
		Object objScene = GameAssetManager.getInstance().LoadPrefab("Scene/Scene_01_2_simple");
		GameObject sceneObject = Instantiate(objScene) as GameObject;
		sceneObject.transform.parent = stepFinalGo.transform;
		sceneObject.transform.localPosition = Vector3.zero;
		sceneObject.transform.localRotation = Quaternion.identity;
		// Replaces the whole lightmap array with four night textures whose file suffixes are 0 to
		// 3. Lightmap indices stored on the scene's renderers therefore point into this array.
		LightmapData[] lightDatas = new LightmapData[4];
		for (int i=0; i<4; i++) {
			LightmapData newLightData = new LightmapData();
			newLightData.lightmapFar = GameAssetManager.getInstance().LoadPrefab("Scene/LT_Scene_Desert/Shamo_Night_" + i) as Texture2D;
			lightDatas[i] = newLightData;
		}
		LightmapSettings.lightmaps = lightDatas;
		RenderSettings.skybox = GameAssetManager.getInstance().LoadPrefab("Scene/Skybox/sky_desert_night_1") as Material;
	}
	
	void OnDestroy() {
		// Checks for an existing instance first, so teardown never asks for an AudioManager just
		// to stop its coroutines.
		if (Singleton.IsCreatedInstance("AudioManager")) {
			AudioManager.GetInstance().StopAllCoroutines();
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void StartStep0()
	{
		// The music plays as an effect on the ship's transform, so it is positional. The source is
		// kept so EffectForkAttackShip can fade it out. minDistance is set only when a source
		// comes back.
		_shipMusicAudio = AudioManager.GetInstance().PlayEffect(SoundConstant.BGM_CREATE_PLAYER, 
			this.shipAnimation.transform, 1);
		if (_shipMusicAudio != null) {
			_shipMusicAudio.minDistance = 3;
		}
		
		Sequence seq = DOTween.Sequence();
	}
	
	public void PlayDevil()
	{
		devilMesh1.SetActive(true);
		devilMesh2.SetActive(false);
		float time = 1.1666666f;
		Vector3 startPos = this.devilAnimator.transform.position;
		// Midpoint of the arc: halfway between start and target, raised 5 units. For a start of
		// (-0.77, 0.25, -3.72), the midpoint is (-0.77, 0.25, 1.28) + (0, 5, 0) = (-0.77, 5.25,
		// 1.28).
		Vector3 mediumPos = (this.devilAnimator.transform.position + this._devilTargetPos) / 2 + new Vector3(0, 5, 0);
		Vector3 endPos = this._devilTargetPos;
		Vector3[] waypoints = new Vector3[] {
            startPos,
            mediumPos,
            endPos
        };
		// CatmullRom passes through all three waypoints. OutExpo puts most of the motion at the
		// start of the tween.
		this.devilAnimator.transform.DOPath(waypoints, time, PathType.CatmullRom).
			SetEase(Ease.OutExpo);
		
		this.effectBoss1.SetActive(true);
	}
	
	public void PlayDevilPunch()
	{
		this.imgBgAnimator.enabled = true;
		this.rabbitsAnimator.gameObject.SetActive(true);
		this.rabbitsAnimator.enabled = true;
		AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_SHIP_PUNCH, 
			Camera.main.transform, 0.5f);
	}
	
	public void PlayShip()
	{
		// Starts the ship's legacy Animation and the devil's "AttackShip" Animator state on the
		// same frame.
		this.shipAnimation.Play();
		this.devilAnimator.Play("AttackShip");
	}
	
	public void SendFinishStep0()
	{
		// Tells the PlayMakerFSM on this GameObject that step 0 is finished, so the FSM can move
		// to its next state.
		_fsm.SendEvent("finishStep0");
	}
	
	public void ShowStepFinal()
	{
		this.imgBgAnimator.gameObject.SetActive(false);
		this.rabbitsAnimator.gameObject.SetActive(false);
		
		this.uiEye.HideMask4CreatePlayer();
		// Switches the camera to skybox clearing and a fixed pose before its Animator state
		// starts, so that state begins from a known position.
		Camera.main.clearFlags = CameraClearFlags.Skybox;
		Camera.main.transform.position = new Vector3(19.32f, 0.34f, 14.16f);
		Camera.main.transform.rotation = Quaternion.Euler(new Vector3(351.5661f, 0, 0));
		Camera.main.fieldOfView = 58f;
		this.uiEye.PlayEye4CreatePlayer();
		this._camAnimator.Play("shexiangjizhenyan");
		
		Vector3 pos = Camera.main.transform.position;
		
		// ShowDevilEffect runs 5 s after this call. stepFinalGo, which holds the loaded scene
		// prefab, becomes active right away.
		Sequence seq = DOTween.Sequence();
		seq.AppendInterval(5f);
		seq.AppendCallback(this.ShowDevilEffect);
		
		this.stepFinalGo.SetActive(true);
	}
	
	public void ResumeBgm()
	{
		AudioManager.GetInstance().PlayBgm(SoundConstant.BGM_CREATE_PLAYER, 0.05f, false);
	}
	
	public void ShowDevilEffect()
	{
		StartCoroutine(ChangeToRaceCoroutine());
	}
	
	IEnumerator CamGaussianCoroutine()
	{
		yield return new WaitForSeconds(1f);
		this._isGaussianAct = true;
	}
	
	/// <summary>
	/// Timeline after the 5 s delay: 0.5 s boss sound and animator; 1.0 s landing effect and devil
	/// placed; 2.5 s laugh and first bubbles; 4.5 s StandState 2; 5.0 s second bubble; 7.0 s boss
	/// leaves; 8.0 s characters hidden and create-player message sent.
	/// </summary>
	IEnumerator ChangeToRaceCoroutine()
	{
		yield return new WaitForSeconds(0.5f);
		AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_NITRO_BOSS, 
			this.effectBossAnimator.transform, 1);
		this.effectBossAnimator.enabled = true;
		
		yield return new WaitForSeconds(0.5f);
		this.effectBossLanding.SetActive(true);
		this.devilAnimator.gameObject.SetActive(true);
		this.devilMesh1.gameObject.SetActive(true);
		this.devilMesh2.gameObject.SetActive(false);
		// Reparenting before setting local position, rotation and scale makes those values
		// relative to stepFinalGo, not to the devil's old parent.
		devilAnimator.transform.parent = this.stepFinalGo.transform;
		devilAnimator.transform.localPosition = new Vector3(19.56f, 0.034f, 15.553f);
		devilAnimator.transform.localRotation = Quaternion.Euler(0, 180, 0);
		devilAnimator.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);		
		this.devilAnimator.SetInteger("StandState", 1);
		yield return new WaitForSeconds(1.5f);
		AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_HAHA_BOSS, 
			this.effectBossAnimator.transform, 1);
		this.uiTalk1.ShowAct();
		this.uiTalk1_1.ShowAct();
		
		yield return new WaitForSeconds(2f);
		this.devilAnimator.SetInteger("StandState", 2);
		this.uiTalk1.HideAct();
		this.uiTalk1_1.HideAct();
		yield return new WaitForSeconds(0.5f);
		this.uiTalk2.ShowAct();
		
		yield return new WaitForSeconds(2f);
		this.effectBossAnimator.Play("bosszou");
		this.devilAnimator.SetInteger("StandState", 3);
		AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_NITRO_BOSS, 
			this.effectBossAnimator.transform, 1);
		this.uiTalk2.HideAct();
		yield return new WaitForSeconds(1f);
		this.dalsarex04Animator.gameObject.SetActive(false);
		this.devilAnimator.gameObject.SetActive(false);
		// Sends the create-player message with the player's SDK id and name. The reply is expected
		// to reach DoCreatePlayer.
		Message_Login.SendCreatePlayerMessage(GameManager._Player.SdkUserId, GameManager._Player.PlayerName);
	}
	
	/// <summary>
	/// The camera push runs whether or not creation succeeded; only success starts the scene
	/// change. LookTarget is disabled first so it does not fight the tweens. The target is 0.5
	/// units ahead along the camera's current forward direction, reached over 3 s, while rotation
	/// eases to zero over 1 s.
	/// </summary>
	public void DoCreatePlayer(bool isSuccess)
	{
		if (isSuccess) {
			// Play effect
			StartCoroutine(FinishCreateCoroutine());
		}
		Camera.main.GetComponent<LookTarget>().enabled = false;
		Vector3 targetPos = Camera.main.transform.position + Camera.main.transform.forward * 0.5f;
		Camera.main.transform.DORotate(Vector3.zero, 1f);
		Camera.main.transform.DOMove(targetPos, 3f);
	}
	
	/// <summary>
	/// Waits at least 2.2 s, then checks isLoginDataDone every 0.3 s for as long as it stays false.
	/// DOKill stops any camera tween still running before the mask and the 0.5 s pause that come
	/// before the scene change.
	/// </summary>
	IEnumerator FinishCreateCoroutine()
	{
		yield return new WaitForSeconds(2.2f);
		// wait data loaded
		while (!isLoginDataDone) {
			yield return new WaitForSeconds(0.3f);
		}
		Camera.main.transform.DOKill();
		this.uiEye.ShowMask4CreatePlayer();
		yield return new WaitForSeconds(0.5f);
		GameManager.ChangeScene(GameStateType.GameFight, null);
	}
	
    /// <summary>
    /// Swaps the normal ship effect for the explosion effect and fades the stored ship music to
    /// silence over 0.3 s, if a source was returned.
    /// </summary>
    public void EffectForkAttackShip(){
		effectShipNormal.SetActive(false);
		effectShipBoom.SetActive(true);
		if (_shipMusicAudio != null) {
			_shipMusicAudio.DOFade(0, 0.3f);
		}
		AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_SHIP_BOOM, 
			Camera.main.transform, 0.5f);
    }
    public void EffectFork(){
        effectFork.SetActive(true);
    }
}
