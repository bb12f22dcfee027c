/*
 * Creates, parents and switches the visual effects attached to one racer, keyed off the sibling
 * PlayerController. Awake caches that controller, and InitEffect must run after it, once
 * racePlayerInfo is filled in, to instantiate most effect objects from prefabs through
 * GameAssetManager. After that, PlayStateEffect maps each new PlayerState to effects, and the
 * public DoEffect methods let other classes play or stop single effects, mostly by toggling
 * SetActive and sending "PlayEffect" or "StopEffect" messages to the effect instance. A few
 * effects, such as shield, magnet and fire circle, are created lazily on their first request and
 * reused afterwards.
 */
using UnityEngine;

public class PlayerEffectController : MonoBehaviour 
{
	/// <summary>
	/// Optional prop shown only while air sliding or flying; when null, PlayerExtraTrans skips all
	/// umbrella handling.
	/// </summary>
	public Transform extraUmbrella;
	/// <summary>
	/// Optional prop whose presence also decides whether InitEffect builds the four extra effects;
	/// PlayerExtraTrans uses those effects whenever this is set, so it must not go from null to set
	/// after InitEffect has run.
	/// </summary>
	public Transform extraBag;
	/// <summary>
	/// Parent for the extra nitro, air slide and curve effects, which are attached here rather than
	/// to the bag itself.
	/// </summary>
	public Transform extraEffectTrans;	
	/// <summary>
	/// Each entry's GameObject is deactivated by InitEffect when the particle level is Low.
	/// </summary>
	public Transform[] rmbEffectTrans;
	
	/// <summary>
	/// Parent for the lazily created fire circle effect; DoEffectFireCircle does nothing while this
	/// is null.
	/// </summary>
	public GameObject effectFireParent;
	
	/// <summary>
	/// Cached in Awake; InitEffect and most DoEffect methods read it, so they must not run before
	/// Awake.
	/// </summary>
	private PlayerController _playerController  = null;

	private GameObject _effectJump              = null;
	private GameObject _effectJump2nd           = null;
	private GameObject _effectSprint            = null;
	private GameObject _effectDrift             = null;
	private GameObject _effectSlowRun           = null;
	private GameObject _effectNitroHead         = null;
	private GameObject _effectNitroTail         = null;
	private GameObject _effectSpeedLineH        = null;
	private GameObject _effectSpeedLineV        = null;

	/// <summary>
	/// Stores the UFOBig component rather than its GameObject, so DoEffectUFO and DoEffectUFOResult
	/// can call it directly.
	/// </summary>
	private UFOBig     _effectUFO               = null;
	/// <summary>
	/// This field and the ones below up to _effectShieldSkill2 (except _effectMarioHit,
	/// _effectMarioRun, _effectMarioLand and _effectFinishLineHit) stay null until their DoEffect
	/// method first creates them.
	/// </summary>
	private GameObject _effectFireCircle        = null;
	private GameObject _effectScoreTimes        = null;
	private GameObject _effectGoldTimes         = null;
	private GameObject _effectShield            = null;
	private GameObject _effectShieldEnd         = null;
	private GameObject _effectJumpBuff          = null;
	private GameObject _effectMagnet            = null;
	private GameObject _effectMarioHit          = null;
	private GameObject _effectMarioRun          = null;
	private GameObject _effectMarioLand         = null;
	private GameObject _effectFinishLineHit     = null;
	private GameObject _effectShieldSkill       = null;
	private GameObject _effectShieldSkillEnd    = null;
	private GameObject _effectShieldSkill2      = null;
	private GameObject _effectHeadMark          = null;

	//Extra Effect
	private GameObject _effectExtraNitro		= null;
	private GameObject _effectExtraAirSlide		= null;
	private GameObject _effectExtraCurveLeft	= null;
	private GameObject _effectExtraCurveRight	= null;
	private GameObject _effectTeleport			= null;
	private GameObject _effectLanding			= null;
	private GameObject _effectBossAttack		= null;

	void Awake()
	{
		// Only looked up here, so the PlayerController must be on the same GameObject.
		_playerController = GetComponent<PlayerController>();
	}
	
	public void InitEffect()
	{		
		// The scene resource supplies effectSuffix, which picks scene-specific variants of the run
		// and land effects below.
		DataSceneRes dataSceneRes = ConfigDataModel.getInstance().GetSceneRes(RaceScene.getInstance().sceneResId);
	
 		//Mario eat fruit run fast effect AND big run effect
		Object obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect/Effect_Big_Run_" + dataSceneRes.effectSuffix, true);
		// Falls back to the "_des" prefab when the current scene has no variant for its suffix.
		if(obj==null) 
			obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect/Effect_Big_Run_des",true);
		// Each parented effect is reset to zero local position, identity rotation and unit scale
		// so it sits exactly on the player regardless of where Instantiate put it.
		_effectMarioRun = Instantiate(obj,transform.position,Quaternion.identity) as GameObject;
		_effectMarioRun.transform.parent = transform;
		_effectMarioRun.transform.localPosition = Vector3.zero;
		_effectMarioRun.transform.localRotation = Quaternion.identity;
		_effectMarioRun.transform.localScale = Vector3.one;
		
		obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect/Effect_Big_Land_" + dataSceneRes.effectSuffix, true);
		if(obj==null) 
			obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect/Effect_Big_Land_des",true);
		_effectMarioLand = Instantiate(obj,transform.position,Quaternion.identity) as GameObject;
		_effectMarioLand.transform.parent = transform;
		_effectMarioLand.transform.localPosition = Vector3.zero;
		_effectMarioLand.transform.localRotation = Quaternion.identity;
		_effectMarioLand.transform.localScale = Vector3.one;
		
		//Jump effect
		obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect","EffectJump");
		// The jump effects are not parented; they stay in world space and PlayStateEffect moves
		// them to 0.2 units in front of the player on every jump, so the burst does not follow the
		// player afterwards.
		_effectJump = Instantiate(obj,transform.position + transform.forward * 0.2f,Quaternion.identity) as GameObject;
		_effectJump.transform.localScale = Vector3.one;
		// Every SendMessage in this class uses Unity's default RequireReceiver option, so each
		// prefab must carry a component with the named method or Unity logs an error.
		_effectJump.SendMessage("PlayEffect");
		obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect","EffectJump2nd");
		_effectJump2nd = Instantiate(obj,transform.position + transform.forward * 0.2f,Quaternion.identity) as GameObject;
		_effectJump2nd.transform.localScale = Vector3.one;
		_effectJump2nd.SendMessage("PlayEffect");			
		
		//Drift Effect
		obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect","Effect_char_drift");
		_effectDrift = Instantiate(obj) as GameObject;
		_effectDrift.transform.parent = transform;
		_effectDrift.transform.localPosition = Vector3.zero;
		_effectDrift.transform.localRotation = Quaternion.identity;
		_effectDrift.transform.localScale = Vector3.one;
		// Starts hidden; DoEffectDrift turns it on for curve states.
		_effectDrift.SetActive(false);
		
		//Sprint Effect
		obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect","EffectSprint");
		_effectSprint = Instantiate(obj) as GameObject;
		_effectSprint.transform.parent = transform;
		_effectSprint.transform.localPosition = Vector3.zero;
		_effectSprint.transform.localRotation = Quaternion.identity;
		_effectSprint.transform.localScale = Vector3.one;
		// Sprint is left active after this first play; DoEffectSprint only restarts it once it has
		// been deactivated.
		_effectSprint.SendMessage("PlayEffect");
		
		//SlowRun Effect
		obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect","Effect_char_speeddown");
		_effectSlowRun = Instantiate(obj) as GameObject;
		_effectSlowRun.transform.parent = transform;
		_effectSlowRun.transform.localPosition = Vector3.zero;
		_effectSlowRun.transform.localRotation = Quaternion.identity;
		_effectSlowRun.transform.localScale = Vector3.one;
		// Only toggled by DoEffectSlowRun, which never sends a play message, so the prefab must
		// animate on its own when activated.
		_effectSlowRun.SetActive(false);
		
		//Teleport Effect
		obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect","Effect_chengshi_chukou");
		_effectTeleport = Instantiate(obj) as GameObject;
		_effectTeleport.transform.parent = transform;
		_effectTeleport.transform.localPosition = Vector3.zero;
		_effectTeleport.transform.localRotation = Quaternion.identity;
		_effectTeleport.transform.localScale = Vector3.one;
		_effectTeleport.SendMessage("PlayEffect");
		
		//Nitro Effect
		if(_playerController.racePlayerInfo.rabbitBase.rabbitId == 15) 
		{
			obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect","effect_nitro_1500_1");
			_effectNitroHead = Instantiate(obj) as GameObject;
			_effectNitroHead.transform.parent = transform;
			_effectNitroHead.transform.localPosition = Vector3.zero;
			_effectNitroHead.transform.localRotation = Quaternion.identity;
			_effectNitroHead.transform.localScale = Vector3.one;
			_effectNitroHead.SetActive(false);

			obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect","effect_nitro_1500_2");
			_effectNitroTail = Instantiate(obj) as GameObject;
			_effectNitroTail.transform.parent = transform;
			_effectNitroTail.transform.localPosition = Vector3.zero;
			_effectNitroTail.transform.localRotation = Quaternion.identity;
			_effectNitroTail.transform.localScale = Vector3.one;
			// The tail is prewarmed and left active here, unlike the head, which starts hidden.
			_effectNitroTail.SendMessage("PrewarmEffect");
			// The boss attack effect exists only on this path, so DoEffectBossAttack is valid only
			// for rabbitId 15 in a level where isShowLevel is true.
			if(_playerController.isShowLevel)
            {
				obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect", "Effect_kaichang_boss1_b");
				_effectBossAttack = Instantiate(obj) as GameObject;
				_effectBossAttack.transform.parent = transform;
				_effectBossAttack.transform.localPosition = Vector3.zero;
				_effectBossAttack.transform.localRotation = Quaternion.identity;
				_effectBossAttack.transform.localScale = Vector3.one;
				_effectBossAttack.SetActive(false);
			}
		}
		else if(_playerController.racePlayerInfo.nitroEquipment != null	&& _playerController.racePlayerInfo.nitroEquipmentStar >= 3)
		{
			obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect", _playerController.racePlayerInfo.nitroEquipment.effect1);
			_effectNitroHead = Instantiate(obj) as GameObject;
			_effectNitroHead.transform.parent = transform;
			// The equipment supplies a per-rabbit local offset for its head effect instead of the
			// zero offset used elsewhere.
			_effectNitroHead.transform.localPosition = _playerController.racePlayerInfo.nitroEquipment.GetEffect1PosAdjust(_playerController.racePlayerInfo.rabbitBase.rabbitId);
			_effectNitroHead.transform.localRotation = Quaternion.identity;
			_effectNitroHead.transform.localScale = Vector3.one;
			_effectNitroHead.SetActive(false);
		}
		
		//Rabbit speedup effect
		obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect", "Effect_char_nitro_2");
		_effectSpeedLineH = Instantiate(obj) as GameObject;
		_effectSpeedLineH.transform.parent = transform;
		_effectSpeedLineH.transform.localPosition = Vector3.zero;
		_effectSpeedLineH.transform.localRotation = Quaternion.identity;
		_effectSpeedLineH.transform.localScale = Vector3.one;
		_effectSpeedLineH.SetActive(false);
		
		obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect", "Effect_char_nitro_3");
		_effectSpeedLineV = Instantiate(obj) as GameObject;
		_effectSpeedLineV.transform.parent = transform;
		_effectSpeedLineV.transform.localPosition = Vector3.zero;
		// The vertical speed lines are the same kind of setup as the horizontal ones but rotated
		// 90 degrees about the local X axis.
		_effectSpeedLineV.transform.localRotation = Quaternion.Euler(new Vector3(90f,0f, 0f));
		_effectSpeedLineV.transform.localScale = Vector3.one;
		_effectSpeedLineV.SetActive(false);	
		
		obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect", "Effect_Bighit");
		_effectMarioHit = Instantiate(obj) as GameObject;
		_effectMarioHit.transform.parent = transform;
		_effectMarioHit.transform.localPosition = Vector3.zero;
		_effectMarioHit.transform.localRotation = Quaternion.identity;
		_effectMarioHit.transform.localScale = Vector3.one;
		_effectMarioHit.SetActive(false);

		// This overload takes one full path with a boolean flag, while the two-string overload
		// takes a folder and a prefab name.
		obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect/Effect_sprintline_hit",true);
		_effectFinishLineHit = Instantiate(obj) as GameObject;
		_effectFinishLineHit.transform.parent = transform;
		_effectFinishLineHit.transform.localPosition = Vector3.zero;
		_effectFinishLineHit.transform.localRotation = Quaternion.identity;
		_effectFinishLineHit.transform.localScale = Vector3.one;
		_effectFinishLineHit.SendMessage("PlayEffect");
		
		//score times effect
		obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect/Effect_prop_double_score",true);
		_effectScoreTimes = Instantiate(obj) as GameObject;
		_effectScoreTimes.transform.parent = transform;
		_effectScoreTimes.transform.localPosition = Vector3.zero;
		_effectScoreTimes.transform.localRotation = Quaternion.identity;
		_effectScoreTimes.transform.localScale = Vector3.one;
		_effectScoreTimes.SendMessage("PrewarmEffect");
		
		//复活落地源文件
		obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect/Effect_luodi_" + _playerController.racePlayerInfo.rabbitAvatar.avatType,true);
		if(obj==null) 
			obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect/Effect_luodi_" + _playerController.racePlayerInfo.rabbitBase.rabbitId,true);
		if(obj!=null)
		{
			_effectLanding = Instantiate(obj) as GameObject;
			_effectLanding.transform.parent = transform;
			_effectLanding.transform.localPosition = Vector3.zero;
			_effectLanding.transform.localRotation = Quaternion.identity;
			_effectLanding.transform.localScale = Vector3.one;
		}

		//UFO big
		obj = GameAssetManager.getInstance().LoadPrefab("Obstacle/UFO_big",true);
		GameObject effectUFO = Instantiate(obj) as GameObject;
		effectUFO.transform.parent = transform;
		// Placed 1.27 units above the player's origin and hidden until UFOBig is told to show it.
		effectUFO.transform.localPosition = new Vector3(0f, 1.27f, 0f);
		effectUFO.transform.localRotation = Quaternion.identity;
		effectUFO.transform.localScale = Vector3.one;
		effectUFO.SetActive(false);
		_effectUFO = effectUFO.GetComponent<UFOBig>();

		//1st effect of extra view of players equipped with special items.
		//SpeedBooster
		if (extraBag != null)
		{
			string res = "Effect_GSC_PS_danqi";
			// If any skill in the list has id 132 the resource switches to the alternative prefab;
			// the loop does not break, but later matches assign the same name, so the result does
			// not depend on order or duplicates.
			for (int i = 0; i < _playerController.racePlayerInfo.skillInfoList.Count; ++i)
			{
				RacePlayerSkillInfo skillInfo = _playerController.racePlayerInfo.skillInfoList[i];
				if (skillInfo.skillId == 132) //0.5s的加速
				{
					res = "Effect_GSC_jineng2";
				}
			}
			obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect", res);
			_effectExtraNitro = Instantiate(obj) as GameObject;
			// The four extra effects are created only when extraBag is set, which is the same
			// check PlayerExtraTrans uses before touching them.
			_effectExtraNitro.transform.parent = extraEffectTrans;
			_effectExtraNitro.transform.localPosition = Vector3.zero;
			_effectExtraNitro.transform.localRotation = Quaternion.identity;
			_effectExtraNitro.transform.localScale = Vector3.one;
			_effectExtraNitro.SetActive(false);
			//AirSlide
			obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect", "Effect_GSC_PS_huaxiang");
			_effectExtraAirSlide = Instantiate(obj) as GameObject;
			_effectExtraAirSlide.transform.parent = extraEffectTrans;
			_effectExtraAirSlide.transform.localPosition = Vector3.zero;
			_effectExtraAirSlide.transform.localRotation = Quaternion.identity;
			_effectExtraAirSlide.transform.localScale = Vector3.one;
			_effectExtraAirSlide.SetActive(false);
			//Left
			obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect", "Effect_GSC_PS_piaoyiL");
			_effectExtraCurveLeft = Instantiate(obj) as GameObject;
			_effectExtraCurveLeft.transform.parent = extraEffectTrans;
			_effectExtraCurveLeft.transform.localPosition = Vector3.zero;
			_effectExtraCurveLeft.transform.localRotation = Quaternion.identity;
			_effectExtraCurveLeft.transform.localScale = Vector3.one;
			_effectExtraCurveLeft.SetActive(false);
			//Right
			obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect", "Effect_GSC_PS_piaoyiR");
			_effectExtraCurveRight = Instantiate(obj) as GameObject;
			_effectExtraCurveRight.transform.parent = extraEffectTrans;
			_effectExtraCurveRight.transform.localPosition = Vector3.zero;
			_effectExtraCurveRight.transform.localRotation = Quaternion.identity;
			_effectExtraCurveRight.transform.localScale = Vector3.one;
			_effectExtraCurveRight.SetActive(false);
		}
		

		//head mark
		if(_playerController.isPlayer)
		{
			obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect", "Effect_biaoji");
			_effectHeadMark = Instantiate(obj) as GameObject;
			_effectHeadMark.transform.parent = transform;
			// Raised by the rabbit's headYAdjust, for example 0.5 gives a local position of (0,
			// 0.5, 0).
			_effectHeadMark.transform.localPosition = Vector3.zero + Vector3.up * _playerController.racePlayerInfo.rabbitBase.headYAdjust;
			
			_effectHeadMark.transform.localRotation = Quaternion.identity;
			_effectHeadMark.transform.localScale = Vector3.one;
			_effectHeadMark.SetActive(true);
		}
		//Turn off all particle system of rmbEffect for low quality setting
		if(GameManager.graphicSetting.particleLevel == GraphicSetting.SettingLevel.Low)
		{
			// Disables whole GameObjects, not just their particle systems, so anything else under
			// those transforms is hidden too.
			for(int i = 0; i < rmbEffectTrans.Length; ++i)
			{
				rmbEffectTrans[i].gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Runs on each state change; for a big racer it first refreshes the run effect, which
	/// DoEffectMarioRun plays only while IsRunningState is true and otherwise stops.
	/// </summary>
	public void PlayStateEffect(PlayerState state)
	{
		if(_playerController.racePlayerInfo.isBigMario)
		{
			DoEffectMarioRun(EffectOpType.Play);
		}	
		
		if(state == PlayerState.Jumping1st)
		{
			// The jump effect is moved to the player's current spot before replaying because it is
			// not parented.
			_effectJump.transform.position = transform.position + transform.forward * 0.2f;
			_effectJump.SetActive(true);
			_effectJump.SendMessage("PlayEffect");
		}
		else if(state == PlayerState.Jumping2nd)
		{
			_effectJump2nd.transform.position = transform.position + transform.forward * 0.2f;
			_effectJump2nd.SetActive(true);
			_effectJump2nd.SendMessage("PlayEffect");
		}	
		else if(state == PlayerState.CurveLeft0 || state == PlayerState.CurveRight0)
		{
			// Only the two curve states start drift; nothing in this method stops it, so callers
			// must stop it through DoEffectDrift.
			DoEffectDrift(EffectOpType.Play);
		}
		else if(state == PlayerState.BuffSlowRun)
		{
			DoEffectSlowRun(EffectOpType.Play);
		}
		else if(state == PlayerState.AirSlideDash)
		{
			// AirSlideDash and BuffDash both start the sprint effect, which DoEffectSprint will
			// not restart if it is already active.
			DoEffectSprint(EffectOpType.Play);
		}
		else if(state == PlayerState.BuffDash)
		{
			DoEffectSprint(EffectOpType.Play);
		}

		//1st effect of extra view of players equipped with special items.
		PlayerExtraTrans(state);
	} 

	/// <summary>
	/// Recomputes the umbrella, bag and extra effects from the current state alone, so every state
	/// change leaves exactly the set that matches the new state.
	/// </summary>
	private void PlayerExtraTrans(PlayerState state)
    {
		if (extraUmbrella != null)
		{
			// The umbrella shows for AirSliding and Fly and is hidden in every other state.
			if (state == PlayerState.AirSliding || state == PlayerState.Fly)
			{
				extraUmbrella.gameObject.SetActive(true);
			}
			else {
				extraUmbrella.gameObject.SetActive(false);
			}
		}
		if (extraBag != null)
		{
			// The bag shows for AirSliding and both curve states and is hidden in every other
			// state.
			if (state == PlayerState.AirSliding || state == PlayerState.CurveLeft0 || state == PlayerState.CurveRight0) {
				extraBag.gameObject.SetActive(true);
			}
            else {
				extraBag.gameObject.SetActive(false);
			}
			//滑翔
			if (state == PlayerState.AirSliding)
			{
				// Each branch activates and plays its own effect only if it is not already active,
				// so repeated calls for the same state do not restart the animation, and each
				// branch turns the other extra effects off.
				if (!_effectExtraAirSlide.activeSelf)
				{
					_effectExtraAirSlide.SetActive(true);
					_effectExtraAirSlide.SendMessage("PlayEffect");
				}
				// The extra nitro effect is switched off in every branch of this chain.
				_effectExtraNitro.SetActive(false);
				_effectExtraCurveLeft.SetActive(false);
				_effectExtraCurveRight.SetActive(false);
			}
			else if (state == PlayerState.CurveLeft0)
			{
				if (!_effectExtraCurveLeft.activeSelf)
				{
					_effectExtraCurveLeft.SetActive(true);
					_effectExtraCurveLeft.SendMessage("PlayEffect");
				}
				_effectExtraAirSlide.SetActive(false);
				_effectExtraNitro.SetActive(false);
				_effectExtraCurveRight.SetActive(false);
			}
			//右侧漂移
			else if (state == PlayerState.CurveRight0)
			{
				if (!_effectExtraCurveRight.activeSelf)
				{
					_effectExtraCurveRight.SetActive(true);
					_effectExtraCurveRight.SendMessage("PlayEffect");
				}
				_effectExtraAirSlide.SetActive(false);
				_effectExtraNitro.SetActive(false);
				_effectExtraCurveLeft.SetActive(false);
			}
			else {
				// Any state other than air sliding or the two curves clears all four extra
				// effects.
				_effectExtraAirSlide.SetActive(false);
				_effectExtraNitro.SetActive(false);
				_effectExtraCurveLeft.SetActive(false);
				_effectExtraCurveRight.SetActive(false);
			}
		}
	}

	//Public method for other class to call ////////////////////////////////////////////
	
	public void DoEffectSprint(EffectOpType opType)
	{
		if(opType == EffectOpType.Play)
		{
			// Guarded so a repeated Play does not restart a sprint that is already running, and
			// Stop on an inactive sprint does nothing.
			if(!_effectSprint.gameObject.activeSelf)
			{
				_effectSprint.gameObject.SetActive(true);
				_effectSprint.SendMessage("PlayEffect");
			}
		}
		else if(opType == EffectOpType.Stop)
		{
			if(_effectSprint.gameObject.activeSelf)
			{
				_effectSprint.gameObject.SetActive(false);
			}
		}
	}
	
	public void DoEffectDrift(EffectOpType opType)
	{
		if(opType == EffectOpType.Play)
		{
			// Unlike sprint, drift is replayed from the start on every Play call.
			_effectDrift.SetActive(true);
			_effectDrift.SendMessage("PlayEffect");
		}
		else if(opType == EffectOpType.Stop)
		{
			_effectDrift.SetActive(false);
		}
	}
	
	public void DoEffectSlowRun(EffectOpType opType)
	{
		if(opType == EffectOpType.Play)
		{
			_effectSlowRun.SetActive(true);
		}
		else if(opType == EffectOpType.Stop)
		{
			_effectSlowRun.SetActive(false);
		}
	}
	
	public void DoEffectNitro(EffectOpType opType)
	{
		if(opType == EffectOpType.Play)
		{
			//Nitro head bright
			if(_effectNitroHead != null)
			{
				_effectNitroHead.SetActive(true);
			}
			
			//Nitro tail burn
			if(_effectNitroTail != null)
			{
				_effectNitroTail.SetActive(true);
				_effectNitroTail.SendMessage("PlayEffect");
			}
			
			// The controller's own nitro tail is shown and hidden together with these effects.
			_playerController.ShowNitroTail();
		}
		else if(opType == EffectOpType.Stop)
		{
			if(_effectNitroHead != null)
			{
				_effectNitroHead.SetActive(false);
			}
			
			//Nitro tail burn
			if(_effectNitroTail != null)
			{
				_effectNitroTail.SetActive(false);
			}
			
			_playerController.HideNitroTail();
		}
		
		// Nitro always drives the horizontal speed lines with the same operation, so stopping
		// nitro also stops them.
		DoEffectSpeedLineH(opType);
	}
	
	public void DoEffectSpeedLineH(EffectOpType opType)
	{
		if(opType == EffectOpType.Play)
		{
			// Speed lines play only for the local player, but Stop hides them for anyone.
			if(_playerController.isPlayer)
			{
				_effectSpeedLineH.SetActive(true);
				_effectSpeedLineH.SendMessage("PlayEffect");
			}
		}
		else if(opType == EffectOpType.Stop)
		{
			_effectSpeedLineH.SetActive(false);
		}
	}
	
	public void DoEffectSpeedLineV(EffectOpType opType)
	{
		if(opType == EffectOpType.Play)
		{
			// Same rule as the horizontal lines: only the local player sees them played.
			if(_playerController.isPlayer)
			{
				_effectSpeedLineV.SetActive(true);
				_effectSpeedLineV.SendMessage("PlayEffect");
			}
		}
		else if(opType == EffectOpType.Stop)
		{
			_effectSpeedLineV.SetActive(false);
		}
	}
	
	public void DoEffectMarioHit(Vector3 pos, float height)
	{
		// The hit point is turned into player-local space so only its height is used; the effect
		// keeps its previous local X and Z, which start at zero.
		Vector3 hitPos = transform.InverseTransformPoint(pos);
		Vector3 tmp = _effectMarioHit.transform.localPosition;

		// A hit below the player's origin is clamped to 0, and a higher hit is capped at 0.02
		// below the given height; for example with height 1.5, a local y of 2.0 becomes 1.48, 0.7
		// stays 0.7 and -0.3 becomes 0.
		if (hitPos.y < 0f)
		{
			tmp.y = 0f;
		}
        else {
			tmp.y = Mathf.Min(hitPos.y, height - 0.02f);
		}

		_effectMarioHit.transform.localPosition = tmp;
		// The hit effect is activated and replayed on every call and is never deactivated by this
		// class.
		_effectMarioHit.SetActive(true);
		_effectMarioHit.SendMessage("PlayEffect");
	}
	
	public void DoEffectMarioLand(EffectOpType opType)
	{
		if(opType == EffectOpType.Play)
		{
			_effectMarioLand.SetActive(true);
			_effectMarioLand.SendMessage("PlayEffect");
		}
		else if(opType == EffectOpType.Stop)
		{
			_effectMarioLand.SetActive(false);
		}
	}
	
	public void DoEffectFinishLineHit(EffectOpType opType)
	{
		if(opType == EffectOpType.Play)
		{
			_effectFinishLineHit.SetActive(true);
			_effectFinishLineHit.SendMessage("PlayEffect");
		}
		else if(opType == EffectOpType.Stop)
		{
			_effectFinishLineHit.SetActive(false);
		}
	}

	public void DoEffectHeadMark(EffectOpType opType)
	{
		if(opType == EffectOpType.Play)
		{
			_effectHeadMark.SetActive(true);
		}
		else if(opType == EffectOpType.Stop)
		{
			_effectHeadMark.SetActive(false);
		}
	}
	
	public void DoEffectMarioRun(EffectOpType opType)
	{
		if(opType == EffectOpType.Play)
		{
			// Play only starts the run effect while the controller reports a running state;
			// otherwise an active effect is sent StopEffect but left active.
			if(_playerController.IsRunningState())
			{
				_effectMarioRun.SetActive(true);
				_effectMarioRun.SendMessage("PlayEffect");
			}
			else
			{
				if(_effectMarioRun.activeSelf)
					_effectMarioRun.SendMessage("StopEffect");
			}
		}
		else if(opType == EffectOpType.Stop)
		{
			// Stop sends StopEffect instead of deactivating, leaving the effect object active.
			if(_effectMarioRun.activeSelf)
				_effectMarioRun.SendMessage("StopEffect");
		}
	}

	public void DoEffectFireCircle()
    {
		if (effectFireParent == null)
        {
			return;
        }
		// Created on first use under effectFireParent and played at once; later calls reactivate
		// and replay the same instance.
		if(_effectFireCircle == null)
		{
			Object obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect", "Effect_obj_firecircle_hit");
			_effectFireCircle = Instantiate(obj) as GameObject;
			_effectFireCircle.transform.parent = effectFireParent.transform;
			_effectFireCircle.transform.localPosition = Vector3.zero;
			_effectFireCircle.transform.localRotation = Quaternion.identity;
			_effectFireCircle.transform.localScale = Vector3.one;
			_effectFireCircle.SendMessage("PlayEffect");
		}
		else
		{
			_effectFireCircle.SetActive(true);
			_effectFireCircle.SendMessage("PlayEffect");
		}
	}

	public void DoEffectScoreTimes(EffectOpType opType)
	{
		if(opType == EffectOpType.Play)
		{
			// Only toggles visibility; the instance was prewarmed in InitEffect and gets no play
			// message here.
			_effectScoreTimes.SetActive(true);
		}
		else if(opType == EffectOpType.Stop)
		{
			_effectScoreTimes.SetActive(false);
		}
	}

	public void DoEffectGoldTimes(EffectOpType opType)
	{
		if(opType == EffectOpType.Play)
		{
			// The first Play only instantiates the object and does not call SetActive, so its
			// initial visibility comes from the prefab; later Play calls reactivate the same
			// instance.
			if(_effectGoldTimes == null)
			{
				// Loads the same prefab path as _effectScoreTimes but as its own instance, so
				// score and gold effects can be shown and hidden separately.
				Object obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect/Effect_prop_double_score",true);
				_effectGoldTimes = Instantiate(obj) as GameObject;
				_effectGoldTimes.transform.parent = transform;
				_effectGoldTimes.transform.localPosition = Vector3.zero;
				_effectGoldTimes.transform.localRotation = Quaternion.identity;
				_effectGoldTimes.transform.localScale = Vector3.one;
			}
			else
			{
				_effectGoldTimes.SetActive(true);
			}
		}
		else if(opType == EffectOpType.Stop)
		{
			// Stop before any Play does nothing, since the effect has not been created yet.
			if(_effectGoldTimes != null)
				_effectGoldTimes.SetActive(false);
		}
	}

	public void DoEffectShield(EffectOpType opType)
	{
		if(opType == EffectOpType.Play)
		{
			// The first Play creates the shield; later Play calls reactivate it and send StopBlink
			// so a blink started by DoEffectShieldBlink is cleared.
			if(_effectShield == null)
			{
				Object obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect", "Effect_prop_shield");
				_effectShield = Instantiate(obj) as GameObject;
				_effectShield.transform.parent = transform;
				_effectShield.transform.localPosition = Vector3.zero;
				_effectShield.transform.localRotation = Quaternion.identity;
				_effectShield.transform.localScale = Vector3.one;
			}
			else
			{
				_effectShield.SetActive(true);
				_effectShield.SendMessage("StopBlink");
			}
		}
		else if(opType == EffectOpType.Stop)
		{
			if(_effectShield != null)
				_effectShield.SetActive(false);
		}
	}

	public void DoEffectShieldBlink()
	{
		// Does nothing until the shield has been created by DoEffectShield.
		if(_effectShield != null)
			_effectShield.SendMessage("StartBlink");
	}

	public void DoEffectShieldEnd()
	{
		// Created and played on first call; later calls reactivate and replay it, and this class
		// never deactivates it.
		if(_effectShieldEnd == null)
		{
			Object obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect", "Effect_prop_shield_end");
			_effectShieldEnd = Instantiate(obj) as GameObject;
			_effectShieldEnd.transform.parent = transform;
			_effectShieldEnd.transform.localPosition = Vector3.zero;
			_effectShieldEnd.transform.localRotation = Quaternion.identity;
			_effectShieldEnd.transform.localScale = Vector3.one;
			_effectShieldEnd.SendMessage("PlayEffect");
		}
		else
		{
			_effectShieldEnd.SetActive(true);
			_effectShieldEnd.SendMessage("PlayEffect");
		}
	}

	public void DoEffectJumpBuff(EffectOpType opType)
	{
		if(opType == EffectOpType.Play)
		{
			// Created on first Play and only toggled afterwards, with no play message.
			if(_effectJumpBuff == null)
			{
				Object obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect", "Effect_prop_springshoe");
				_effectJumpBuff = Instantiate(obj) as GameObject;
				_effectJumpBuff.transform.parent = transform;
				_effectJumpBuff.transform.localPosition = Vector3.zero;
				_effectJumpBuff.transform.localRotation = Quaternion.identity;
				_effectJumpBuff.transform.localScale = Vector3.one;
			}
			else
			{
				_effectJumpBuff.SetActive(true);
			}
		}
		else if(opType == EffectOpType.Stop)
		{
			if(_effectJumpBuff != null)
				_effectJumpBuff.SetActive(false);
		}
	}

	public void DoEffectMagnet(EffectOpType opType)
	{
		if(opType == EffectOpType.Play)
		{
			if(_effectMagnet == null)
			{
				Object obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect", "Effect_prop_magnet");
				_effectMagnet = Instantiate(obj) as GameObject;
				_effectMagnet.transform.parent = transform;
				_effectMagnet.transform.localPosition = Vector3.zero;
				_effectMagnet.transform.localRotation = Quaternion.identity;
				_effectMagnet.transform.localScale = Vector3.one;
				// Both the first creation and later reactivations send PlayEffect.
				_effectMagnet.SendMessage("PlayEffect");
			}
			else
			{
				_effectMagnet.SetActive(true);
				_effectMagnet.SendMessage("PlayEffect");
			}
		}
		else if(opType == EffectOpType.Stop)
		{
			// Stop acts only on an active magnet, sending StopEffect before deactivating it.
			if(_effectMagnet != null && _effectMagnet.activeSelf)
			{
				_effectMagnet.SendMessage("StopEffect");
				_effectMagnet.SetActive(false);
			}
		}
	}

	public void DoEffectShieldSkill(EffectOpType opType)
	{
		if(opType == EffectOpType.Play)
		{
			// Follows the same create-once, then toggle pattern as the jump buff.
			if(_effectShieldSkill == null)
			{
				Object obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect", "Effect_LT_jineng1");
				_effectShieldSkill = Instantiate(obj) as GameObject;
				_effectShieldSkill.transform.parent = transform;
				_effectShieldSkill.transform.localPosition = Vector3.zero;
				_effectShieldSkill.transform.localRotation = Quaternion.identity;
				_effectShieldSkill.transform.localScale = Vector3.one;
			}
			else
			{
				_effectShieldSkill.SetActive(true);
			}
		}
		else if(opType == EffectOpType.Stop)
		{
			if(_effectShieldSkill != null)
				_effectShieldSkill.SetActive(false);
		}
	}

	public void DoEffectShieldSkillEnd()
	{
		// Same create-or-replay pattern as DoEffectShieldEnd, with no matching stop.
		if(_effectShieldSkillEnd == null)
		{
			Object obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect", "Effect_LT_jineng1XS");
			_effectShieldSkillEnd = Instantiate(obj) as GameObject;
			_effectShieldSkillEnd.transform.parent = transform;
			_effectShieldSkillEnd.transform.localPosition = Vector3.zero;
			_effectShieldSkillEnd.transform.localRotation = Quaternion.identity;
			_effectShieldSkillEnd.transform.localScale = Vector3.one;
			_effectShieldSkillEnd.SendMessage("PlayEffect");
		}
		else
		{
			_effectShieldSkillEnd.SetActive(true);
			_effectShieldSkillEnd.SendMessage("PlayEffect");
		}
	}

	public void DoEffectShieldSkill2()
	{
		// Created and played on first call, reactivated and replayed afterwards, and never stopped
		// here.
		if(_effectShieldSkill2 == null)
		{
			Object obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect", "Effect_LT_jineng2");
			_effectShieldSkill2 = Instantiate(obj) as GameObject;
			_effectShieldSkill2.transform.parent = transform;
			_effectShieldSkill2.transform.localPosition = Vector3.zero;
			_effectShieldSkill2.transform.localScale = Vector3.one;
			_effectShieldSkill2.SendMessage("PlayEffect");
		}
		else
		{
			_effectShieldSkill2.SetActive(true);
			_effectShieldSkill2.SendMessage("PlayEffect");
		}
	}

	public void DoEffectUFO(PlayerBuffController playerBuffController)
	{
		// Delegates to the UFOBig component found in InitEffect, so InitEffect must have run
		// first.
		_effectUFO.ShowUFOBig(playerBuffController);
	}

	public void DoEffectUFOResult(int boxId, int itemId)
	{
		// Passes the box and item ids through to the same UFOBig component.
		_effectUFO.SetBoxIdItemId(boxId, itemId);
	}

	public void DoEffectTeleport()
	{
		// Reactivates and replays the teleport instance created and first played in InitEffect.
		_effectTeleport.gameObject.SetActive(true);
		_effectTeleport.SendMessage("PlayEffect");
	}

	public void DoEffectLanding()
    {
        if(_effectLanding != null)
        {
			_effectLanding.gameObject.SetActive(true);
			// The 0.1 value is passed as the message argument to PlayEffectDelay on the landing
			// prefab.
			_effectLanding.SendMessage("PlayEffectDelay", 0.1f);
		}
	}

	public void DoEffectBossAttack()
    {
		// Has no null check, so it relies on InitEffect having created the boss attack effect for
		// rabbitId 15 with isShowLevel set.
		_effectBossAttack.SetActive(true);
    }
}
