/*
 * Drives a display character's animations, emotions, effects and speech bubbles outside gameplay.
 * Init must run first: it reads the avatar config, sets selfScale and rabbitId, wraps the animator
 * in an override controller that swaps in a per-avatar ReadyShow clip, and spawns a tail effect
 * for one rabbit id. The emotion methods show an emotion and share one coroutine slot that resets
 * it to emotion 0 after 2 seconds. While _isIdle is set and a sub controller exists, Update fires
 * an idle trigger on both animators every 7 to 14 seconds. The Boss methods set the same animator
 * state on both controllers, and bubble methods reuse up to three lazily created bubbles.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 首页和选酷跑装备里的兔子表演控制器
/// </summary>
public class PlayerControllerSimple : MonoBehaviour
{
	/// <summary>
	/// 添加表情的爸爸
	/// </summary>
	public GameObject go;

	public EffectLife effect;

	/// <summary>
	/// 显示idle表情
	/// </summary>
	public bool playeEffectInIdle;


	// anim
	public Animator ani;

	/// <summary>
	/// Renderers whose materials all get outline width 0.4 and anisotropic level 3 in Start.
	/// </summary>
	public GameObject[] modelGoArr;

	/// <summary>
	/// The "Bip001" transform under the animator, found in Awake and passed to each nitro model as
	/// its parent bone.
	/// </summary>
	private Transform _neParent;

	public PlayerSubController playerSubController;
	
	/// <summary>
	/// PlayerEmotion on this same GameObject, fetched in Awake; the emotion methods fail without
	/// it.
	/// </summary>
	private PlayerEmotion emotionImp;

	// generate action
	private AnimatorOverrideController _overrideController;
	/// <summary>
	/// The nitro model currently shown; a replaced one is deactivated, not destroyed.
	/// </summary>
	private NitroEquipmentController _neController;
	/// <summary>
	/// Created in Init only for rabbitId 15, so for other rabbits it stays null and BossNitro and
	/// BossIdle skip it.
	/// </summary>
	private GameObject _effectNitroTail;

	/// <summary>
	/// AvId设置去表情表演
	/// </summary>

    public int AvId
    {
        // Write-only: it resolves rabbitId from the avatar config, and the emotion calls pass that
        // rabbitId on.
        set
        {
			rabbitId = ConfigDataModel.getInstance().GetRabbitAv(value).rabbitId;
			avId = value;
        }
    }
	[HideInInspector]
	public float selfScale;
	private int avId;
	private int rabbitId;

	public DataRabbitBase rabbitBase;

	/// <summary>
	/// The pending reset coroutine; it is stopped before a new one starts, so an older timer cannot
	/// cut a newer emotion short.
	/// </summary>
	private Coroutine emotionCor;
	private int lastEmotionType;
	void Awake()
	{
		emotionImp = GetComponent<PlayerEmotion>();
		_neParent = ani.transform.FindChild("Bip001");
		// The int overload of Random.Range excludes the upper bound, so the first idle trigger
		// comes after 7 to 14 seconds.
		_idleTime = UnityEngine.Random.Range(7, 15);
	}

	void Start()
	{
		for (int i = 0; i < modelGoArr.Length; i++)
		{
			GameObject go = modelGoArr[i];
			for (int j = 0; j < go.renderer.materials.Length; j++)
			{
				Material mat = go.renderer.materials[j];
				mat.SetFloat("_Outline", 0.4f);
				mat.mainTexture.anisoLevel = 3;
			}
		}
	}
	
	private float _idleTime;
    /// <summary>
    /// Counts down only with a sub controller assigned and while idle; the countdown pauses, not
    /// resets, while BossNitro holds _isIdle false.
    /// </summary>
    private void Update()
    {
        if (playerSubController != null)
        {
            if (_isIdle)
            {
                _idleTime -= Time.deltaTime;
                if (_idleTime <= 0)
                {
                    // Both animators get the idle trigger together, then a new 7 to 14 second
                    // delay is rolled.
                    ani.SetTrigger("idleTrigger");
                    playerSubController.SetIdleTrigger();
                    _idleTime = UnityEngine.Random.Range(7, 15);
                }
            }
        }
    }

	/// <summary>
	/// Must run before StartNitroAct or the emotion methods, which read rabbitBase and rabbitId.
	/// </summary>
	public void Init(int avatarId)
	{
		DataRabbitAvatar rabbitAv = ConfigDataModel.getInstance().GetRabbitAv(avatarId);
		rabbitBase = ConfigDataModel.getInstance().GetRabbitBase(rabbitAv.rabbitId);

		selfScale = rabbitBase.scaleFactor;
		AvId = avatarId;

		// override animator
		this._overrideController = new AnimatorOverrideController();
		this._overrideController.runtimeAnimatorController = ani.runtimeAnimatorController;

		AnimationClip avatarReadyShowClip = GameAssetManager.getInstance().LoadPrefab("iArts/ReadyShow/ReadyShow_" + rabbitAv.avatType, true) as AnimationClip;
		if (avatarReadyShowClip != null)
		{
			_overrideController["ReadyShow"] = avatarReadyShowClip;
		}
		
		ani.runtimeAnimatorController = _overrideController;

		// 兔子15有拖尾
		if (rabbitAv.rabbitId == 15)
		{
			// Parented with zero offset, identity rotation and unit scale so it moves with the
			// character; DontRequireReceiver keeps the prewarm message from erroring when no
			// script handles it.
			_effectNitroTail = Instantiate(GameAssetManager.getInstance().LoadPrefab("iArts/Effect", "effect_nitro_1500_2")) as GameObject;
			_effectNitroTail.transform.parent = transform;
			_effectNitroTail.transform.localPosition = Vector3.zero;
			_effectNitroTail.transform.localRotation = Quaternion.identity;
			_effectNitroTail.transform.localScale = Vector3.one;
			_effectNitroTail.SendMessage("PrewarmEffect", SendMessageOptions.DontRequireReceiver);
		}
	}
	

	/// <summary>
	/// Shows the emotion in spawn.
	/// </summary>
	public void ShowRandomEmotion()
	{
		// Coroutines cannot start on an inactive GameObject, so the call is skipped entirely.
		if (!gameObject.activeSelf) return;

		emotionImp.ShowRandomEmotion(rabbitId);
		if (emotionCor != null) StopCoroutine(emotionCor);
		emotionCor = StartCoroutine(EmotionDelayBack());
	}

	IEnumerator EmotionDelayBack()
	{
		yield return new WaitForSeconds(2f);
		emotionImp.ShowEmotion(0, rabbitId);
	}
	/// <summary>
	/// 切换到制定的表情
	/// </summary>
	/// <param name="type">Type.</param>
	public void ShowTargetEmotion(int type)
	{
		if (!gameObject.activeSelf) return;
		
		emotionImp.ShowEmotion(type,rabbitId);
		if (emotionCor != null) StopCoroutine(emotionCor);
		emotionCor = StartCoroutine(EmotionDelayBack());
	}
	/// <summary>
	/// Starts 10 units above the target and tweens down over 1 second; the Stay state is set at 0.7
	/// seconds, 0.3 seconds before the tween ends.
	/// </summary>
	public void Fall2TargetPos(Vector3 targetPos){
    	this.transform.position = targetPos + Vector3.up * 10;        
        this.transform.DOMove(targetPos, 1f,false).SetEase(Ease.InQuad);
        ani.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, (int)PlayerSubState.Landing);
        StartCoroutine(LandingCoroutine());
	}
    IEnumerator LandingCoroutine()
    {
        yield return new WaitForSeconds(0.7f);
        ani.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, (int)PlayerSubState.Stay);
    }

	/// <summary>
	/// 空间移动出现、消失动画表现
	/// </summary>
	/// <param name="isSmall">If set to <c>true</c> is small.</param>
	/// <param name="delay">Delay.</param>
	public void Teleport(bool isSmall, float delay = 0f)
	{
		// 缩放
		if (isSmall)
		{
			// Shrinks to zero over 0.3 seconds with a back ease of overshoot 3 after the delay;
			// the other branch grows back to uniform scale 1, not selfScale.
			this.transform.DOScale(0.0f, 0.3f).SetEase(Ease.InBack, 3f).SetDelay(delay);
		}
		else
		{
			this.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack, 3f).SetDelay(delay);
		}

	}

    /// <summary>
    /// A coreId of 0 means the core currently worn, as reported by NitroCoreInfoController.
    /// </summary>
    public void StartNitroAct(int coreId = 0)
    {
        NitroCoreInfo coreInfo;
        if (coreId == 0)
        {
            coreInfo = NitroCoreInfoController.Instance.GetCoreInfo(NitroCoreInfoController.Instance.OnWearedCore);
        }
        else
        {
            coreInfo = NitroCoreInfoController.Instance.GetCoreInfo(coreId);
        }

        // Special only for animationType 1 on rabbit 11 or 14; it selects the tail effect name and
        // is passed to the model's init.
        bool isSpecial = false;
        // 装备表演idel 方式
        if (coreInfo.BaseInfo.animationType == 1)
        {
            if (rabbitBase.rabbitId == 11 || rabbitBase.rabbitId == 14)
            {
                isSpecial = true;
            }
        }

        string nitroActTail = coreInfo.GetNitroTailEffectName(isSpecial);

        // 打开推进器
        if (_neController != null)
        {
            _neController.gameObject.SetActive(false);
        }
        _neController = ModelObjectLoader.Instance.LoadCoreModel(coreInfo.BaseInfo);
        _neController.InitWithBase(coreInfo.BaseInfo, rabbitBase, nitroActTail, this.transform, _neParent, false, isSpecial);

        // 切换表演动作
        if (coreInfo.BaseInfo.rabbitActType == 1)
        {
            ani.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, (int)PlayerSubState.NitroCore01);
        }
        else if (coreInfo.BaseInfo.rabbitActType == 2)
        {
            ani.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, (int)PlayerSubState.ReadyDashActNitroCore04);
        }
        else
        {
            ani.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, (int)PlayerSubState.NitroEquip);
        }

        _neController.Show();
    }

    /// <summary>
    /// Hides the model but keeps the reference, so the next StartNitroAct deactivates it before
    /// loading another.
    /// </summary>
    public void StopNitroAct()
    {
        ani.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, (int)PlayerSubState.Idle);

        if (_neController)
        {
            _neController.Hide();
        }
    }

    /// <summary>
    /// Starts true; BossNitro clears it and BossIdle sets it, while BossRun leaves it unchanged.
    /// </summary>
    private bool _isIdle = true;

	/// <summary>
	/// 神器BOSS
	/// 跑动
	/// </summary>
	public void BossRun()
	{
		ani.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, (int)PlayerSubState.Running);
		if (playerSubController != null)
        {
            playerSubController.SetPlayerState(PlayerState.Running);
        }
	}
	
	/// <summary>
	/// 神器BOSS
	/// 氮气
	/// </summary>
	public void BossNitro()
	{
		ani.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, (int)PlayerSubState.NitroCore01);
        if (playerSubController != null)
        {
            playerSubController.SetPlayerState(PlayerState.NitroCore01);
        }

        if (_effectNitroTail != null)
        {
            _effectNitroTail.SetActive(true);
            _effectNitroTail.SendMessage("PlayEffect");
	    }
		_isIdle = false;
	}
	
	/// <summary>
	/// 神器BOSS
	/// 待机
	/// </summary>
	public void BossIdle()
	{
		ani.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, (int)PlayerSubState.Idle);
        if (playerSubController != null)
        {
            playerSubController.SetPlayerState(PlayerState.Idle);
        }

        if (_effectNitroTail != null)
        {
            _effectNitroTail.SetActive(false);
        }

        _isIdle = true;
	}
	
	/// <summary>
	/// 显示关卡bubble话
	/// </summary>
	private UIBubbleFollow _talkBubble1;
	/// <summary>
	/// One bubble per type, each created on first use and then reused; type 1 is shared with the
	/// level talk below.
	/// </summary>
	private UIBubbleFollow _talkBubble2;
	private UIBubbleFollow _talkBubble3;
    public void ShowBubbleTalk4Player(LevelInfo levelInfo)
    {
        if (levelInfo.levelBase.talkList.Count > 0)
        {
			// Random.Range on ints excludes Count, so r is always a valid index.
			int r = UnityEngine.Random.Range(0, levelInfo.levelBase.talkList.Count);
			string content = ConfigDataModel.getInstance().GetBpWordById(levelInfo.levelBase.talkList[r]);

			if (_talkBubble1 == null)
			{
				_talkBubble1 = UILevelMapExcute.getInstance().ShowTalkBubble(DalsarexConstant.PREFAB_BUBBLE_1);
			}
			_talkBubble1.SetTalk(content);
			// By the argument order used in ShowBubbleCoroutine, the bubble lasts 3 seconds after
			// a 2 second delay.
			_talkBubble1.StartFollow(transform,new Vector3(0f,0.8f,0f),new Vector2(-80f, 0f),5f,false, 3f, 2f);
        }
    }

    public void ShowBubbleTalk4Devil(DataDevilTalk devilTalk, bool isDelay)
    {
        StartCoroutine(ShowBubbleCoroutine(devilTalk, isDelay));
    }

	/// <summary>
	/// Each entry is "talker^bubbleType^langId"; e.g. "1^2^X" shows text X in bubble 2 on this
	/// character, and any other talker anchors to playerSubController with a mirrored offset.
	/// </summary>
	IEnumerator ShowBubbleCoroutine(DataDevilTalk devilTalk, bool isDelay)
	{
		for (int i = 0; i < devilTalk.talkList.Count; i++)
		{
			string[] temp = devilTalk.talkList[i].Split('^');

			// Non-numeric fields throw a FormatException and fewer than three fields throw
			// IndexOutOfRangeException, ending the coroutine.
			int talker = int.Parse(temp[0]);
			int bubbleType = int.Parse(temp[1]);
			string langId = temp[2];

			UIBubbleFollow bubbleFollow = GenUIBubble(bubbleType);
			if (bubbleFollow == null)
			{
				// An unknown bubble type is skipped without waiting, so the next line shows
				// immediately.
				continue;
			}

			string content = ConfigDataModel.getInstance().GetBpWordById(langId);
			bubbleFollow.SetTalk(content);

			var delayTime = 0f;
			// Only the first line is delayed, by 2 seconds when isDelay is set and 1 second
			// otherwise.
			if (i == 0)
			{
				if (isDelay)
				{
					delayTime = 2f;
				}
				else
				{
					delayTime = 1f;
				}
			}

			var duration = 2f;
			if (talker == 1)
			{
				bubbleFollow.StartFollow(transform,new Vector3(0f,0.8f,0f),new Vector2(-80f, 0f),5f,false, duration, delayTime);
			}
			else
			{
				// Here playerSubController must be set, unlike in Update.
				bubbleFollow.StartFollow(playerSubController.transform,new Vector3(0f,0.8f,0f),new Vector2(80f, 0f),5f,true, duration, delayTime);
            }
            
			// Waiting duration plus delay keeps lines in sequence: the first waits 3 or 4 seconds,
			// later ones 2.
			yield return new WaitForSeconds(duration + delayTime);
		}
	}

    /// <summary>
    /// Types 1 to 3 map to their bubble slot; any other type returns null.
    /// </summary>
    private UIBubbleFollow GenUIBubble(int bubbleType)
    {
	    UIBubbleFollow followBubble = null;
	    if(bubbleType == 1)
	    {
		    if (_talkBubble1 == null)
		    {
			    _talkBubble1 = UILevelMapExcute.getInstance().ShowTalkBubble(DalsarexConstant.PREFAB_BUBBLE_1);
		    }
			
		    followBubble = _talkBubble1;
	    }else if(bubbleType == 2)
	    {
		    if (_talkBubble2 == null)
		    {
			    _talkBubble2 = UILevelMapExcute.getInstance().ShowTalkBubble(DalsarexConstant.PREFAB_BUBBLE_2);
		    }
			
		    followBubble = _talkBubble2;
	    }else if(bubbleType == 3)
	    {
		    if (_talkBubble3 == null)
		    {
			    _talkBubble3 = UILevelMapExcute.getInstance().ShowTalkBubble(DalsarexConstant.PREFAB_BUBBLE_3);
		    }
			
		    followBubble = _talkBubble3;
        }

	    return followBubble;
    }
}
