/*
 * Homeland scene controller that mostly forwards calls, several marked for Lua, to the homeland
 * window, the LuaCavManager canvas stack or network message senders. A lazily found or created
 * singleton, Ghl, gives other code access to it. Awake loads the base window and initializes
 * canvases for the homeland state. Start disables the current event component, then after one
 * second either sends the race prepare message on first login or loads the next guide stage, which
 * re-enables it. The On...Enter methods open feature screens either by pushing a canvas node
 * directly or by sending a request message.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

public class GameHomeland : MonoBehaviour
{
	/// <summary>
	/// Cached instance behind Ghl; stays null until the property is first read.
	/// </summary>
	private static GameHomeland ghl;
	public Camera sceneCmr;
	public GameObject avatarReserve;
	public GameObject avatar;
	private Transform selectedTrans;
	public bool tempInit = false;
	

	public static GameHomeland Ghl
	{
		get		
		{
			// On first access, looks up an object named "_homeland" and, if none exists, creates
			// one with this component attached before caching it.
			if (GameHomeland.ghl == null)
			{
				GameObject obj = GameObject.Find ("_homeland");
				
				if (obj == null)
				{
					obj = new GameObject("_homeland");
					obj.AddComponent<GameHomeland>();
				}
				
				GameHomeland.ghl = obj.GetComponent<GameHomeland>();
			} 
			
			return GameHomeland.ghl;
		}
	}

	#region obsolate
	public void SetGlobalButtonBack2 ()
	{
		
	}
	#endregion

	#region cmr

	public void OpenCmr()
	{
		GameManager.HomelandWin.OpenCmr();
	}

	public void RestMainShipCmr(bool ani)
	{
		// root main ship
		GameManager.HomelandWin.RestMainShipCmr(ani);
	}

	public void Close3DCam()
	{
		GameManager.HomelandWin.Close3DCam();
	}

	public void Toggle3DPlatform(bool status, bool showTable = true)
	{
		GameManager.HomelandWin.Toggle3dPlatform(status, showTable);
	}

	#endregion

	#region set target && CMR target

	//----------------------for lua calling----------------------
	public void SetLuaSlot(LuaUIObject target, float zAxis, int depth)
	{
		GameManager.HomelandWin.SetSlotTrans(target.transform, zAxis, depth);
	}

	public void SetluaTransSlot(Transform target, float zAxis, int depth)
	{
		GameManager.HomelandWin.SetSlotTrans(target, zAxis, depth);
	}

	public void SetSlotTrans(Transform trans, float zAxis)
	{
        // Uses a fixed depth of 3 for the slot, unlike the Lua variants that pass depth in.
        GameManager.HomelandWin.SetSlotTrans(trans, zAxis, 3);
	}
	
	public Transform SetCmrTarget(int avId, bool is3D = false)
	{
		return SetCmrTarget1(avId, false, is3D);
	}

	/// <summary>
	/// Ids -1 and -2 load a special model, with -2 passing true to the loader, and return early.
	/// Any other id looks up the avatar's model path in config and loads its controller, which
	/// becomes the camera target.
	/// </summary>
	public Transform SetCmrTarget1(int avId, bool isAvUpdate, bool is3D = false)
	{
		Transform ret = null;

		if (avId == -1 
		    || avId == -2)
		{
			ret = ModelObjectLoader.Instance.LoadRabbitBurnModel(avId == -2);
			GameManager.HomelandWin.SetCmrTarget(ret, is3D);
			return ret;
		}
		string pth = ConfigDataModel.getInstance().GetRabbitAv(avId).modelPath;

		// 设置动画完成函数
		System.Action act = null;
		// The loader fills act through the ref parameter; it must be assigned there, because it is
		// invoked below without a null check.
		PlayerControllerSimple contol = ModelObjectLoader.Instance.LoadRabbitAvModel(avId, pth, isAvUpdate, ref act);
		ret = contol.transform;
		GameManager.HomelandWin.SetCmrTarget(ret, is3D);

		// Runs after the camera target has been set.
		act();
		return ret;
	}

	public void StopCmr()
	{
		GameManager.HomelandWin.StopCmr();
	}

	public void BgShipOpen(bool isOpen)
	{
		GameManager.HomelandWin.OpenMainShip(isOpen);
	}

	public void ShipRotation(bool start)
	{
		GameManager.HomelandWin.ShipRotation(start);
	}

	public void RestBgShipRabbitPos()
	{
		GameManager.HomelandWin.RestRabbitPos();
	}
	#endregion

	public void OnFadeTxt(int id)
	{
		GameManager.HomelandWin.PlayTextFade(id);
	}

	void Awake()
	{
		GameManager.LoadBaseWin();
		LuaCavManager.Init(GameStateType.Game_Homeland);
		// Only when returning with targetUI set to Level: fires the awake event, then resets
		// targetUI to None so the event fires once per return.
		if (GameManager.targetUI == UIRootType.Level)
		{
			DalsarexEventController.FireAwakeEvent();
			GameManager.targetUI = UIRootType.None;
		}
	}

	// Use this for initialization
	void Start ()
	{
		// Stays disabled until LoadNextGuideStage runs; on the first-login path it is not
		// re-enabled here.
		GameManager.CurrEvent.enabled = false;
		if(GameManager.FlagFirstLogin)
		{
			GameManager.getInstance().CallDelayAction(1f, ()=>
			{
				Message_Rank.SendRacePrepareMessage();
			});
		}
		else
		{
			GameManager.getInstance().CallDelayAction(1f, LoadNextGuideStage);
		}
	}

	public void LoadNextGuideStage()
	{
		// The guide advances only when no canvas is open and the state is still homeland, but
		// CurrEvent is re-enabled in every case.
		if(LuaCavManager.Current == null && GameManager.CurrState == GameStateType.Game_Homeland)
		{
			RookieGuideManager.Instance.LoadNextGuideStage();
		}
		GameManager.CurrEvent.enabled = true;
	}

	private void OnCharAsymptotic(Transform target)
	{
	}

	public void OnLevelEnter1(bool isElite = false, int lvId = 0, UnityEngine.Events.UnityAction act = null)
	{
		// The level id and callback travel together as an object array in the level list message.
		Message_Level.SendLevelListOpenMessage(new object[]{lvId, act});
		ToggleScenceCmr();
	}

	public void OnTreasureMainEnter(bool flag=false)
	{
		Message_Level.SendTreasureMain(flag);
	}

	public void OnPieceMainEnter(bool flag = false)
	{
		Message_Level.SendPieceMain(flag);
	}

	public void OnPieceViewEnter(int rabbitId)
	{
		Message_Level.SendPieceMain(false, rabbitId);
	}

	public void OnEndlessEnter()
	{
		LuaCavManager.PushCavNode(UIRootType.Endless, RaceOriginType.Endless);
	}

	public void OnRabbitEnter()
	{
		OnRabbitEnterWithParam(GameManager._Player.GetOnRaceRabbitId(), 0);
	}

	public void OnRabbitEnterWithParam(int rabbitId, int from)
	{
		LuaCavManager.PushCavNode(UIRootType.Rabbit, rabbitId, from);
		ToggleScenceCmr();
	}

	public void OnEquipEnter()
	{
		LuaCavManager.PushCavNode(UIRootType.Equip, GameManager._Player.GetOnRaceRabbitId());
		ToggleScenceCmr();
    }

	public void OnRankEnter()
	{
		Message_Rank.SendRankMessage(0, 99, RankType.Endless, true);
	}

	public void OnCheckEnter()
	{
		LuaCavManager.PushCavNode(UIRootType.SignIn);
	}

	public void OnQuestEnter()
	{
		LuaCavManager.PushCavNode(UIRootType.Quest);
	}

	public void OnConfigEnter()
	{
		LuaCavManager.PushCavNode(UIRootType.Config);
	}

	public void OnStoreEnter(int type)
	{
		GameManager.DynamicWin.DisplaySecondLayer(true);		
		// The loading module is closed whatever the result, but the store opens only when the
		// reward info request reports success.
		JalraVio.GalleTec.AskCPMRewardInfoViaStore((bool isSuccess, System.Object userData) =>
		{
			
			GameManager.DynamicWin.CloseLoadingModule();
			
			JalraVio.GalleTec.DebugLog("AskCPMRewardInfoViaStore flag=" + isSuccess);
			
			if(isSuccess)
			{
				doOpenStore(type);
			}
		});
	}
	
	private void doOpenStore(int type)
	{
		StartCoroutine(coOpenStore(type));
	}
	
	IEnumerator coOpenStore(int type)
	{
		// The store canvas is pushed 0.25 seconds after the successful reply.
		yield return new UnityEngine.WaitForSeconds(0.25f);
		
		JalraVio.GalleTec.DebugLog("coOpenStore, type=" + type);
		
		LuaCavManager.PushCavNode(UIRootType.Store, type);
	}

	public void OnCoreEnter(int type = 0)
	{
		// Pushes the core node with 0 followed by the requested type.
		LuaCavManager.PushCavNode(UIRootType.Core, 0, type);
	}

	public void OnLadderEnter()
	{
		Message_Rank.SendLadderRankMessage(0);
	}

    void OnLadderRealEnter()
    {
		// Pops the rank layer before sending the same ladder request as OnLadderEnter.
		LuaCavManager.PopCavNode(LuaCavManager.CavPopLayerType.POP_RANK);
		Message_Rank.SendLadderRankMessage(0);
    }

    public void OnPvpEnter()
    {
        Message_Rank.SendPvpPriceSearchMessage();
    }

    void OnPvpRealEnter()
    {
		// Pops the rank layer before sending the same price search request as OnPvpEnter.
		LuaCavManager.PopCavNode(LuaCavManager.CavPopLayerType.POP_RANK);
        Message_Rank.SendPvpPriceSearchMessage();
    }

	public void OnFriendEnter(int type = 0)
	{
		LuaCavManager.PushCavNode(UIRootType.PopFriend, type);
	}

	public void OnMailEnter()
	{
		LuaCavManager.PushCavNode(UIRootType.PopMail);
	}

	public void OnTravalEnter()
	{
		LuaCavManager.PushCavNode(UIRootType.Traval);
	}

	public void OnVipEnter()
	{
		LuaCavManager.PushCavNode(UIRootType.Vip);
	}

	public void OnEnergyEnter()
	{
		LuaCavManager.PushCavNode(UIRootType.PopEnergy);
	}

	public void OnNoticeEnter()
	{
		LuaCavManager.PushCavNode(UIRootType.PopSysNotice);
	}

	public void OnPlayerEnter()
	{
		Message_Player.SendPlayerInfoMessage();
	}

	public void OnLotteryEnter()
	{
		Message_Lottery.SendMessageLottery(5200);
	}

	public void OnInviteEnter()
	{
		Message_InvitationFriend.SendMessageInvite(6300);
	}

	public void OnInvtCodeEnter()
	{
		LuaCavManager.PushCavNode(UIRootType.PopInvtCode);
	}

	public void OnMallEnter()
	{
		LuaCavManager.PushCavNode(UIRootType.Mall);
	}

	public void OnFirstPayEnter()
	{
	}

	public void OnFirstRecharge()
	{
		LuaCavManager.PushCavNode(UIRootType.FirstRecharge);
	}

    public void OnQQCheckInEnter()
    {
		Message_QQCheckIn.SendQQCheckIn();
    }

    public void OnSetKeyEnter()
    {
        LuaCavManager.PushCavNode(UIRootType.QQSetKey);
    }

	public void OnCakeEnter()
	{
		Message_Cake.SendCakeInit(RaceMatchType.League);
	}

	public void ToggleScenceCmr()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
