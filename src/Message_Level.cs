/*
 * Sends level and race requests to the game server and applies the replies to the local player,
 * race and level state. Most Send methods build a Hashtable with actId and userId and post it
 * through HttpClient with a command id and an optional context object. The matching On...Rcv
 * handler checks the reply with MessageUtil.PackNormalMessage and gets that context back with
 * ProtoMsgCheckState.GetParas, so the shape a sender posts must match the casts its handler makes.
 * Reply bodies are read field by field from a ByteMessage, so each handler's read order must
 * follow the server layout exactly. PVP results and PVP UFO events go out as raw ByteMessages over
 * SocketClient instead. A PVE run passes through DisposeLevelEnterRequest, SendLevelEnterMessage,
 * OnLevelEnterRcv and FillRaceData, then SendLevelResultMessage and OnLevelResultRcv.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Permissions;
using UnityEngine;
using UnityEngine.Events;
using LuaInterface;

/// <summary>
/// Holds only static methods and no fields; all shared state lives in the managers and singletons
/// it calls.
/// </summary>
public class Message_Level
{
	// 关卡好友排行榜
	public static void SendLevelFriendRankMessage(int levelId,object luaFunc)
	{
		Hashtable para = new Hashtable();
		para.Add("actId", CmdConstant.LevelFriendRank.ToString());
		para.Add("userId", GameManager._Player.PlayerId);
		para.Add("levelId",levelId);
		// The context array is {levelId, true, luaFunc}; the true flag tells
		// OnLevelEnterRequestRcv to pass paras[2] to LuaCmdSender.OnLua instead of invoking it as
		// a C# delegate.
		HttpClient.getInstance().post(para, CmdConstant.LevelFriendRank,new object[]{levelId,true,luaFunc});
	}
    /// <summary>
    /// This overload is hidden from Lua and posts false as the flag, so the reply handler casts
    /// paras[2] to System.Action and calls it; a null action is skipped there.
    /// </summary>
    [NoToLua]
    public static void SendLevelFriendRankMessage(int levelId, System.Action action)
    {
        Hashtable para = new Hashtable();
        para.Add("actId", CmdConstant.LevelFriendRank.ToString());
        para.Add("userId", GameManager._Player.PlayerId);
        para.Add("levelId", levelId);
        HttpClient.getInstance().post(para, CmdConstant.LevelFriendRank, new object[] { levelId, false, action });
    }

    // 关卡挑战次数重置
    public static void SendLevelChallengeTimeReset(int levelId)
	{
		// GetLevelInfo's result is used without a null check, so levelId must name a known level.
		LevelInfo info = LevelInfoController.Instance.GetLevelInfo(levelId);
		// With no VIP resets left, one of two tips is shown and nothing is sent: one when ShipId
		// is 3, the other for any other ship id.
		if (info.VipLeftTime <= 0)
		{
			//判断小飞船状态
			if (GameManager._Player.GetVip.MyVipInfo.ShipId == 3)
			{
				GameManager.PushErrorMessage(LanguageConstantType.tip_none_restTime);
			}
			else
			{
				GameManager.PushErrorMessage(LanguageConstantType.tip_buy_more_ship);
			}

			return;
		}

		// The diamond balance is checked here, before sending. The deduction happens in
		// OnLevelChallengeResetRcv once the server accepts, using the same GlobalConstant cost.
		if ( !ResourceManager.HaveEnoughRes(ResType.Diamond, GlobalConstant.LEVEL_CHALLEGE_RESET_COST))
		{
			return;
		}

		Hashtable para = new Hashtable();
		para.Add("actId", CmdConstant.LevelChanllageReset.ToString());
		para.Add("userId", GameManager._Player.PlayerId);
		// The level goes out under the key levelCode. The bare levelId int is posted as the reply
		// context.
		para.Add("levelCode", levelId);
		HttpClient.getInstance().post(para, CmdConstant.LevelChanllageReset, levelId);
	}

	public static void OnLevelChallengeResetRcv(Notification notify)
	{
		ByteMessage data;
		if (MessageUtil.PackNormalMessage(out data, notify))
		{
			// The context is the bare int posted by SendLevelChallengeTimeReset, so it is cast
			// directly.
			int levelId = (int) ProtoMsgCheckState.GetParas(CmdConstant.LevelChanllageReset);

			LevelInfo info = LevelInfoController.Instance.GetLevelInfo(levelId);
			info.UpdateVipLeftTime();

			// Deducts the cost checked before sending, now that the server has accepted the reset.
			// The screen is then refreshed.
			ResourceManager.SpendNoCheck(ResType.Diamond, GlobalConstant.LEVEL_CHALLEGE_RESET_COST);
			///刷新界面
			LuaCavManager.RefreshCurrCanvas();
			LuaCavManager.OnBGRefresh();
		}
	}


	//  关卡进入请求
	public static void OnLevelEnterRequestRcv(Notification notify)
	{
		ByteMessage data;
		if (MessageUtil.PackNormalMessage(out data, notify))
		{
            // Handles the LevelFriendRank reply. paras is the {levelId, isLua, callback} array
            // posted by one of the two SendLevelFriendRankMessage overloads.
            object[] paras = ProtoMsgCheckState.GetParas(CmdConstant.LevelFriendRank) as System.Object[];
			int levelId = (int) paras[0];
			bool isLua = (bool) paras[1];
			PlayerLevelRankInfo playerLevelRankInfo =  GameManager._Player.GetLevelRankInfo();
			// The rank info is first aimed at this level and then refilled from the reply body.
			// Callbacks run only after both steps, so they see the new data.
			playerLevelRankInfo.targetLevelId = levelId;
			playerLevelRankInfo.RefreshFromSrv(data);
          
			if(isLua)
            {
				// For Lua callers the stored object is handed to the Lua bridge as is, with no
				// null check.
				LuaCmdSender.OnLua(paras[2]);
			}
			else if(paras[2]!=null)
            {
                System.Action callabck = paras[2] as System.Action;
                if (callabck != null)
                {
                    callabck();
                }
            }
		}
	}

	/// <summary>
	/// Entry point for starting a PVE level. If the CORE system is open and OnWearedCore is above
	/// zero, the enter request waits for the SendNitroBrokenAsk confirmation. Otherwise it is sent
	/// at once. In both paths the level guide event is sent before the request.
	/// </summary>
	public static void DisposeLevelEnterRequest(int levelId)
	{
		//如果在当前场景中给出询问是否脱卸核心
		if (SystemInfoManager.Instance.IsSystemOpenStatus(SystemType.CORE) && NitroCoreInfoController.Instance.OnWearedCore > 0)
		{
			// The callback captures levelId. In this branch the enter request is sent only from
			// this callback.
			UnityAction yesCallback = () =>
			{
				//监听进入关卡引导事件
				GuideEventSender.SendEnterLevelEvt(levelId);
				//请求进入关卡
				Message_Level.SendLevelEnterMessage(levelId, RaceType.PVE);
			};
			Message_Core.SendNitroBrokenAsk(yesCallback);
		}
		else
		{
			//监听进入关卡引导事件
			GuideEventSender.SendEnterLevelEvt(levelId);

			//请求进入关卡
			Message_Level.SendLevelEnterMessage(levelId, RaceType.PVE);
		}
	}

	// 关卡进入
	public static void SendLevelEnterMessage(int levelId , RaceType raceType , int matchType = 0)
	{
		/*
		 * 进入无尽请求
		 * 上行消息格式:
			userId int
			levelId int 999-表示无尽
			preMatchItemCodeNumber short
			preMatchItemCode1 byte
			......
			预匹配道具编号
		 */

		Hashtable para = new Hashtable();
		para.Add("actId", CmdConstant.LevelEnter.ToString());
		para.Add("userId", GameManager._Player.PlayerId);

		// randomItemList stays null for PVE, Ladder and any other type not handled below, which
		// makes preMatchItemCodeNumber 0.
		List<int> randomItemList = null;
		//当前关卡id记录
		int curLevelId = levelId;
		//兔子拼图id
		int rabbitId = 0;
		// 关卡类型
		if (raceType == RaceType.Endless)
		{
			// Endless sends its pre-match item buffer and replaces the wire levelId with 999.
			// curLevelId still keeps the caller's id for the reply context.
			randomItemList = GameManager._Player.GetRaceItemBufferList((int)RaceType.Endless);
			levelId = 999;
		}
		else if (raceType == RaceType.Ladder)
		{
			// Ladder sends 998 as its levelId and no items.
			levelId = 998;
		}
		else if(raceType == RaceType.Treasure)
		{
			// Treasure looks up the item buffer by the treasure space type instead of the race
			// type, adds the piece rabbit id from GetTSInfo, and keeps levelId as passed.
			randomItemList = GameManager._Player.GetRaceItemBufferList((int)TreasureSpaceManager.getInstance().GetTSInfo().tsType);
			rabbitId = TreasureSpaceManager.getInstance().GetTSInfo().pieceRabbitId;
		}
		para.Add("levelId", levelId);
		para.Add("rabbitId", rabbitId);
		para.Add("matchType", matchType);
		// Items are flattened into numbered keys. With 2 items the table gets
		// preMatchItemCodeNumber = 2 as a short, plus preMatchItemCode0 and preMatchItemCode1.
		if (randomItemList == null || randomItemList.Count == 0)
		{
			para.Add("preMatchItemCodeNumber", 0);
		}
		else
		{
			para.Add("preMatchItemCodeNumber", (short)randomItemList.Count);
			for (int i = 0; i < randomItemList.Count; i++)
			{
				para.Add("preMatchItemCode" + i, randomItemList[i]);
			}
		}

		// The context holds the caller's id (not 999 or 998), raceType and matchType.
		// OnLevelEnterRcv unpacks them in this order.
		HttpClient.getInstance().post(para, CmdConstant.LevelEnter,new object[]{curLevelId, raceType, matchType});
	}

	public static void OnLevelEnterRcv(Notification notify)
	{
		ByteMessage data;
		if (MessageUtil.PackNormalMessage(out data, notify))
		{
			object paras = ProtoMsgCheckState.GetParas(CmdConstant.LevelEnter);
			object[] pp = (object[])paras;
			int levelId = (int)pp[0];
			// pp[1] holds the boxed raceType and pp[2] the boxed matchType int. The enum casts
			// that follow pick the cost branch and the Facebook flag.
			RaceType raceType = (RaceType)(int)pp[1];
			RaceMatchType raceMatchType = (RaceMatchType)(int) pp[2];
			// 预设关卡玩法，扣除消耗
			if (raceType == RaceType.Endless)
			{
				// Costs are charged only after the server accepts the entry. Endless spends an
				// endless key and marks each item in its buffer as used; this is the same buffer
				// that went out with the request.
				GuideEventSender.SendEnterEndlessEvt();
				ResourceManager.SpendNoCheck(ResType.EndlessKey, GlobalConstant.Endless_Key_Cost);

				List<int> randomItemList = GameManager._Player.GetRaceItemBufferList((int)RaceType.Endless);
				foreach (int raceItemCode in randomItemList)
				{
					RacePrepareManager.Instance.UsedItem(raceItemCode);
				}
			}
			else if (raceType == RaceType.Ladder)
			{
				// 扣除精力
				ResourceManager.SpendNoCheck(ResType.Stamina, GlobalConstant.LADDER_STAMINA_COST);
				GuideEventSender.SendEnterLadderEvt();
			}
			else if (raceType == RaceType.PVP)
			{
			}
			else if(raceType == RaceType.Treasure)
			{
				TreasureSpaceInfo tsInfo = TreasureSpaceManager.getInstance().GetTSInfo();
				// Treasure spends the stamina amount in tsInfo.ap and uses up the item buffer for
				// its treasure type.
				ResourceManager.SpendNoCheck(ResType.Stamina, tsInfo.ap);
				List<int> randomItemList = GameManager._Player.GetRaceItemBufferList((int)tsInfo.tsType);
				foreach (int raceItemCode in randomItemList)
				{
					RacePrepareManager.Instance.UsedItem(raceItemCode);
				}
			}
			else
			{
				//监听进入关卡引导事件
				GuideEventSender.SendEnterLevelEvt(levelId);


				// Every type not matched above, including PVE and NextLevel, sends the level guide
				// event and spends this level's stamina through its LevelInfo.
				LevelInfoController.Instance.GetLevelInfo(levelId).SpendStamina();
			}

			// Body after the status, in order: the new race id, the race data read by
			// FillRaceData, then a length-prefixed list of rabbit props.
			int newRaceId = data.readInt();
			if (raceType == RaceType.NextLevel)
			{
				// NextLevel is filled as a PVE race, so FillRaceData reads the PVE-only respawn
				// fields.
				FillRaceData(newRaceId, levelId, RaceType.PVE, data);
			}
			else
			{
				FillRaceData(newRaceId, levelId, raceType, data);
			}
			

			short rabbitPropArrLen = data.readArrLength();
			for (short i = 0; i < rabbitPropArrLen; i++)
			{
				MessagePackFactory.SyncRabbitProp(data);
			}

			if (raceMatchType == RaceMatchType.Facebook)
			{
				RaceManager.getInstance().raceInfo.isFacebookRace = true;
			}
			// Ladder and PVP change scene after a 2 second delay. NextLevel saves the race on
			// GameManager, rebinds the UI and changes scene from the friend rank callback. All
			// other types change scene at once.
			if (raceType == RaceType.Ladder || raceType == RaceType.PVP)
			{
				GameManager.getInstance().ChangeSceneDelay(2.0f, GameStateType.GameFight);
			}
			else if(raceType == RaceType.NextLevel)
			{
				GameManager.getInstance().lastRaceLevelId = levelId;
				GameManager.getInstance().lastRaceType = (raceType == RaceType.NextLevel) ? RaceType.PVE : raceType;
				GameManager.getInstance().newRaceId = newRaceId;

				//重新绑定更新UI的区域
                RaceManager.getInstance().ResumeUI();

				//重启挑战好友挂件、闯关好友排行
				Message_Level.SendLevelFriendRankMessage(levelId, new System.Action(() =>
				{
					// The scene change waits for the rank reply, through the Action overload of
					// SendLevelFriendRankMessage.
					GameManager.ChangeScene(GameStateType.GameFight);
				}));
			}
			else
			{
                GameManager.ChangeScene(GameStateType.GameFight);
			}
		}
	}

	/// <summary>
	/// Resets the race in RaceManager and reads the shared race body from bm. The first player
	/// record read is the local one. If restartYourRacePlayerInfo is given, it replaces that record
	/// only after its bytes are read, so the stream stays aligned. The trailing fields depend on
	/// raceType: Endless hands bm to InitEndlessRace, PVE reads two respawn diamond ints, and
	/// Treasure reads a room id plus the same two ints. Other types read nothing more.
	/// </summary>
	public static void FillRaceData(int raceId, int lvId, RaceType raceType, ByteMessage bm , RacePlayerInfo restartYourRacePlayerInfo = null)
	{
		RaceManager.getInstance().InitRaceData(raceId, lvId, raceType, null);
		
		//保存场次信息的data ； 为了在血量没有耗尽的时候按返回键返回游戏场景用的
		GameManager.getInstance().lastRaceBm = bm;

        //挑战好友信息
		RacePlayerInfo player = new RacePlayerInfo();
		
		// The player count is read as a short; a count of 0 adds no players.
		int raceInfoLength = bm.readShort();
		for (int i = 0; i < raceInfoLength; i++)
		{
			RacePlayerInfo raceInfo = new RacePlayerInfo();
			raceInfo.InitDataWithBm(bm);
			if (i == 0)
			{
				raceInfo.isPlayer = true;
				if (restartYourRacePlayerInfo != null)
				{
					raceInfo = restartYourRacePlayerInfo;
				}
				player = raceInfo;
			}
			else
			{
				raceInfo.isPlayer = false;
			}
			RaceManager.getInstance().AddRacePlayer(raceInfo);
		}

		if(raceType==RaceType.Endless)
		{
			RaceManager.getInstance().raceInfo.InitEndlessRace(bm);
        }
		else if(raceType==RaceType.PVE)
        {
			RaceManager.getInstance().raceInfo.pveRespawnDiamond1 = bm.readInt();
			RaceManager.getInstance().raceInfo.pveRespawnDiamond2 = bm.readInt();
        }
		else if(raceType == RaceType.Treasure)
		{
			int tsRoomId = bm.readInt();
			// For treasure runs the level data is loaded from the room id read here, not from
			// lvId.
			RaceManager.getInstance().InitLevelData(tsRoomId);
			RaceManager.getInstance().raceInfo.treasureType = TreasureSpaceManager.getInstance().curType;
			RaceManager.getInstance().raceInfo.pveRespawnDiamond1 = bm.readInt();
			RaceManager.getInstance().raceInfo.pveRespawnDiamond2 = bm.readInt();
		}
	}


	// SendRaceStart开始  CmdConstant.RACE_START
	public static void SendRaceStart(RaceInfo raceInfo)
	{
        // A request with no reply context. levelId uses the same 999/998 mapping as the enter
        // request; any other race type reads raceInfo.dataLevel, which must then be set.
        Hashtable para = new Hashtable();
        para.Add("actId", CmdConstant.RACE_START.ToString());
       
        para.Add("userId", GameManager._Player.PlayerId);
		para.Add("levelSeq", raceInfo.raceId);
		if (raceInfo.raceType == RaceType.Endless)
		{
			para.Add("levelId", 999);
		}
		else if (raceInfo.raceType == RaceType.Ladder)
		{
			para.Add("levelId", 998);
		}
		else
		{
			para.Add("levelId", raceInfo.dataLevel.levelId);
		}
		HttpClient.getInstance().post(para);
	}

	// sendRaceRun 运行  CmdConstant.RACE_RUN
	public static void SendRaceRun(RaceInfo raceInfo)
	{
		// Same body and level mapping as SendRaceStart; only the actId differs.
		Hashtable para = new Hashtable();
		para.Add("actId", CmdConstant.RACE_RUN.ToString());
		
		para.Add("userId", GameManager._Player.PlayerId);
		para.Add("levelSeq", raceInfo.raceId);
		if (raceInfo.raceType == RaceType.Endless)
		{
			para.Add("levelId", 999);
		}
		else if (raceInfo.raceType == RaceType.Ladder)
		{
			para.Add("levelId", 998);
		}
		else
		{
			para.Add("levelId", raceInfo.dataLevel.levelId);
		}
		HttpClient.getInstance().post(para);
	}

	// sendResumeRun联网复位  CmdConstant.RESUME_RUN
	public static void SendResumeRun(RaceInfo raceInfo)
	{
		// Same body and level mapping as SendRaceStart, under the RESUME_RUN actId.
		Hashtable para = new Hashtable();
		para.Add("actId", CmdConstant.RESUME_RUN.ToString());
		
		para.Add("userId", GameManager._Player.PlayerId);
		para.Add("levelSeq", raceInfo.raceId);
		if (raceInfo.raceType == RaceType.Endless)
		{
			para.Add("levelId", 999);
		}
		else if (raceInfo.raceType == RaceType.Ladder)
		{
			para.Add("levelId", 998);
		}
		else
		{
			para.Add("levelId", raceInfo.dataLevel.levelId);
		}
		HttpClient.getInstance().post(para);
	}

	// 重新开始关卡
	public static void SendLevelRestartMessage(int levelId)
	{
		RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
		// rabbitId is non-zero only for Treasure races; other types send 0.
		int rabbitId = 0;
		if(raceInfo.raceType == RaceType.Treasure)
		{
			rabbitId = TreasureSpaceManager.getInstance().GetTSInfo().pieceRabbitId;
		}

		Hashtable para = new Hashtable();
		para.Add("actId", CmdConstant.LevelRestart.ToString());
		para.Add("userId", GameManager._Player.PlayerId);
		para.Add("levelId", levelId);
		para.Add("rabbitId", rabbitId);
		// No context is posted. OnLevelRestartRcv reads everything it needs from the current
		// RaceManager state.
		HttpClient.getInstance().post(para, CmdConstant.LevelRestart, null);
	}

	public static void OnLevelRestartRcv(Notification notify)
	{
		ByteMessage data;
		if (MessageUtil.PackNormalMessage(out data, notify))
		{
			// Stamina is charged only after the server accepts the restart: PVE by the level's
			// cost, Treasure by tsInfo.ap. Other race types are charged nothing here.
			RaceInfo raceInfo = RaceManager.getInstance().raceInfo;

			if (raceInfo.raceType == RaceType.PVE)
			{
				int levelId = raceInfo.dataLevel.levelId;

				LevelInfoController.Instance.GetLevelInfo(levelId).SpendStamina();
			}
			else if (raceInfo.raceType == RaceType.Treasure)
			{
				TreasureSpaceInfo tsInfo = TreasureSpaceManager.getInstance().GetTSInfo();
				ResourceManager.SpendNoCheck(ResType.Stamina, tsInfo.ap);
			}

			int newRaceId = data.readInt();

			// A flag byte of 1 means a fresh local player record and a rabbit prop list follow;
			// the record is stored on GameManager before RestartRace runs. Any other value clears
			// the stored record.
			int isHaveYourPlayer = data.readByte();
			//重置主角的信息
			if ( isHaveYourPlayer == 1)
			{
                RacePlayerInfo player = new RacePlayerInfo();
				player.InitDataWithBm(data);
				player.isPlayer = true;
				GameManager.getInstance().restartYourRacePlayerInfo = player;

                
                short rabbitPropArrLen = data.readArrLength();
				for (short i = 0; i < rabbitPropArrLen; i++)
				{
					MessagePackFactory.SyncRabbitProp(data);
				}
			}
			else
			{
				GameManager.getInstance().restartYourRacePlayerInfo = null;
			}

			RaceScene.getInstance().RestartRace(newRaceId);

            RaceManager.getInstance().ResumeUI();
		}
		else
		{
			// On failure the first int of the body is used as a message id after the race canvas
			// node is popped. Id 10035 shows the tip_actionpoint_error tip; any other id is used
			// as the tip key through its number text.
			int msgId = data.readInt();
			LuaCavManager.PopCavNodeInRace();
			if (msgId == 10035)
			{
				MessageServerError messageServerError = MessageArgsFactory.CreateSrvErrorArg("tip_actionpoint_error", null as UnityAction);
				GameManager.DynamicWin.ShowServerModule(messageServerError);
			}
			else
			{
				MessageServerError messageServerError = MessageArgsFactory.CreateSrvErrorArg(msgId.ToString(), null as UnityAction);
				GameManager.DynamicWin.ShowServerModule(messageServerError);
			}
		}
	}

	// 关卡结果
	public static void SendLevelResultMessage(RaceInfo raceInfo, RacePlayerInfo racePlayerInfo)
	{
		//PVP结果
		if (raceInfo.raceType == RaceType.PVP)
		{
			// PVP results go over the socket instead of HTTP: room id, race id, run time, current
			// HP, then each eatObstacleDict entry as a name plus an int.
			ByteMessage message = new ByteMessage(CmdConstant.PVP_MATCH_RESULT);
			message.writeString(raceInfo.pvpRoomId);
			message.writeInt(raceInfo.raceId);

			message.writeFloat(racePlayerInfo.runTime.GetValue());
			message.writeFloat(racePlayerInfo.curHp.GetValue());

			// 撞到障碍信息
			message.writeArrLength(racePlayerInfo.eatObstacleDict.Count);
			foreach (string itemName in racePlayerInfo.eatObstacleDict.Keys)
			{
				message.writeString(itemName);
				message.writeInt(racePlayerInfo.eatObstacleDict[itemName].GetValue());
			}
			SocketClient.GetInstance().SendMessage(message);
		}
		else
		{
			// ShowLevel races post under LevelShowResult and all others under LevelResult. The
			// same cmd also keys the reply context.
			short cmd;
           
            if(raceInfo.raceType == RaceType.ShowLevel)
            {
                cmd = CmdConstant.LevelShowResult;
            }
            else
            {
                cmd = CmdConstant.LevelResult;
            }

            //PVE结果
            ByteMessage message = new ByteMessage(cmd);
			message.writeInt(raceInfo.raceId);
			int currLevel;
			int rabbitId = 0;
			// currLevel follows the 999/998 mapping. Treasure sends the current treasure type as
			// an int instead of a level id, together with its piece rabbit id.
			if (raceInfo.raceType == RaceType.Endless)
			{
				currLevel = 999;
			}
			else if (raceInfo.raceType == RaceType.Ladder)
			{
				currLevel = 998;
			}
			else if (raceInfo.raceType == RaceType.Treasure)
			{
				currLevel = (int) TreasureSpaceManager.getInstance().curType;
				rabbitId = TreasureSpaceManager.getInstance().GetTSInfo().pieceRabbitId;
			}
			else
			{
				currLevel = raceInfo.dataLevel.levelId;
			}

			message.writeInt(currLevel);

			message.writeInt((int)CakeReadyManager.getInstance().GetMatchType);

			message.writeInt(rabbitId);

			// The writes from here down form the wire layout the server decodes. Adding, removing
			// or reordering any write shifts every later field.
			message.writeBigString(racePlayerInfo.actReplay);
			message.writeByte(racePlayerInfo.isCompleteLoop);

			message.writeInt(racePlayerInfo.maxCombo.GetValue());
			message.writeByte(racePlayerInfo.raceRank.GetValue());
			message.writeFloat(racePlayerInfo.runTime.GetValue());
			message.writeFloat(raceInfo.totalPauseTime);
			message.writeInt(racePlayerInfo.fireCircle.GetValue());
			message.writeInt(racePlayerInfo.jumpCount.GetValue());
			message.writeInt(racePlayerInfo.slideCount.GetValue());
			message.writeInt(racePlayerInfo.nitroCount.GetValue());
			message.writeFloat(racePlayerInfo.nitroTotalDuration.GetValue());
			message.writeInt(racePlayerInfo.coolCount.GetValue());
			message.writeInt(racePlayerInfo.jumpWithShoeCount.GetValue());
			message.writeInt(racePlayerInfo.bigMarioCount.GetValue());
			message.writeFloat(racePlayerInfo.lastTopSpeedDuration.GetValue());
			message.writeFloat(racePlayerInfo.curHp.GetValue());
			message.writeFloat(racePlayerInfo.distance.GetValue());
			message.writeInt(racePlayerInfo.curScore.GetValue());
			message.writeInt(racePlayerInfo.curGold.GetValue());
			message.writeInt(racePlayerInfo.curEnergy.GetValue());
			message.writeInt(racePlayerInfo.watermelonCount.GetValue());
			message.writeInt(racePlayerInfo.pineappleCount.GetValue());
			message.writeInt(racePlayerInfo.appleCount.GetValue());
			message.writeInt(racePlayerInfo.perfectCount.GetValue());
			message.writeInt(racePlayerInfo.goodCount.GetValue());
			message.writeInt(racePlayerInfo.badCount.GetValue());
			message.writeInt(racePlayerInfo.missCount.GetValue());
			message.writeInt(racePlayerInfo.curvePerfectCount.GetValue());
			message.writeInt(racePlayerInfo.curveGoodCount.GetValue());
			message.writeInt(racePlayerInfo.curveBadCount.GetValue());
			message.writeInt(racePlayerInfo.curveMissCount.GetValue());
			message.writeInt(racePlayerInfo.shieldCount);
			message.writeByte(racePlayerInfo.isNitroFinish?1:0);
			message.writeFloat(racePlayerInfo.totalTopSpeedDuration);
			message.writeInt(racePlayerInfo.nitroExceed);
			message.writeFloat(racePlayerInfo.airNitroTotalDuration);
			message.writeInt(racePlayerInfo.failObsCount);
            message.writeInt(racePlayerInfo.nitroFailObsCount);
            message.writeInt(racePlayerInfo.marioHitObsCount);
			// 撞到障碍信息
			message.writeInt(racePlayerInfo.eatObstacleDict.Count);
			foreach (string itemName in racePlayerInfo.eatObstacleDict.Keys)
			{
				message.writeString(itemName);
				message.writeInt(racePlayerInfo.eatObstacleDict[itemName].GetValue());
			}

            // 比赛结果加密
            if (GameManager.encKey.Length != 16 || GameManager.encIV.Length != 16)
            {
                // encKey and encIV must both be exactly 16 long. Otherwise Cheat1Quit is called
                // and no result is sent.
                GameManager.Cheat1Quit();
                return;
            }
            // The whole plain body is encrypted into one string and wrapped in a second message
            // that carries only the player id and that string.
            string encRes = Encryption.Encrypt(message.getData(), GameManager.encKey, GameManager.encIV);
            ByteMessage mm = new ByteMessage();
            mm.writeString(racePlayerInfo.playerId);
            // The context {currLevel, raceType} is what OnLevelResultRcv unpacks. For Treasure,
            // currLevel is the treasure type value, not a level id.
            mm.writeBigString(encRes);

            //发送HTTP
            HttpClient.getInstance().post(mm, cmd, new object[] { currLevel, raceInfo.raceType });
		}
	}


	// PVP结果8025
	public static void OnPVPMatchResult(Notification notify)
	{
		// Reads the status byte itself instead of calling PackNormalMessage. Only success and
		// CMD_RESULT_ALREADY_DONE are handled; any other status is ignored.
		ByteMessage data = notify.GetBm();
		int respondValue = data.readByte();
		if (respondValue == CmdConstant.CMD_RESULT_SUCCESS)
		{
			// 自己
			RacePlayerInfo yourRacePlayerInfo = RaceManager.getInstance().yourRacePlayerInfo;

			// Stays true only if no listed entry reported rank 0. The PVP result and result screen
			// are updated only in that case.
			bool isPVPOppResultWait = true;
			
			int playNum = data.readShort();

			for (int i = 0; i < playNum; i++)
			{
				string oppPlayerId = data.readString();

				int raceRank = data.readByte();
				float runTime = data.readFloat();

				// Each listed entry gets its rank and run time overwritten, with no isPlayer
				// check, unlike OnPVPOppResultInfo.
				RacePlayerInfo oppRacePlayerInfo = RaceManager.getInstance().racePlayerDict[oppPlayerId];
				oppRacePlayerInfo.raceRank.SetValue(raceRank);
				oppRacePlayerInfo.runTime.SetValue(runTime);

				if (raceRank == 0)
				{
					isPVPOppResultWait = false;
				}
			}
			RaceManager.getInstance().raceInfo.isWin = data.readByte() == 1 ? true : false;

			//自己的奖励列表
			//奖励数目
			yourRacePlayerInfo.rewardItemList.Clear();
			int rewardItems = data.readArrLength();
			for (int i = 0; i < rewardItems; i++)
			{
				RewardItem reward;
				reward.rewardType = data.readByte();
				reward.rewardId = data.readInt();
				// A type 1 reward is added to curGold and a type 3 reward to curExp before the
				// item is listed. Other types are only listed.
				reward.rewardNum = data.readInt();
				//自动计算涨幅
				if (reward.rewardType == 1)
				{
					yourRacePlayerInfo.curGold.AddValue(reward.rewardNum);
				}
				else if (reward.rewardType == 3)
				{
					yourRacePlayerInfo.curExp += reward.rewardNum;
				}
				yourRacePlayerInfo.rewardItemList.Add(reward);
			}

			//更新结果界面表现
			if (isPVPOppResultWait)
			{
				RaceManager.getInstance().UpdatePVPResult();
				RaceScene.getInstance().ShowResult();
			}
		}
		else if (respondValue == CmdConstant.CMD_RESULT_ALREADY_DONE)
		{
			//对方已经跑完了
		}
	}

	// PvpResultInfoOppReplay[RcvGSC]  推送:PVP对手结果[修正已得到结果的玩家跑动时间，名次] 8028
	public static void OnPVPOppResultInfo(Notification notify)
	{
		ByteMessage data;

		if (MessageUtil.PackNormalMessage(out data, notify))
		{
			// Push that corrects ranks and run times after the result is in. Entries for the local
			// player are skipped, and each opponent updates its own row on the result screen.
			RacePlayerInfo yourRacePlayerInfo = RaceManager.getInstance().yourRacePlayerInfo;

			bool isPVPOppResultWait = true;
           
			int playNum = data.readShort();

			for (int i = 0; i < playNum; i++)
			{
				string oppPlayerId = data.readString();

				int raceRank = data.readByte();
				float runTime = data.readFloat();

				RacePlayerInfo oppRacePlayerInfo = RaceManager.getInstance().racePlayerDict[oppPlayerId];
				if(!oppRacePlayerInfo.isPlayer)
                {
					oppRacePlayerInfo.raceRank.SetValue(raceRank);
					oppRacePlayerInfo.runTime.SetValue(runTime);
					RaceScene.getInstance().UpdateOppRuntimeInResult(oppRacePlayerInfo);
				}
			}
		}
	}

	// 关卡结果 CmdConstant.LevelResult
	public static void OnLevelResultRcv(Notification notify)
	{
        ByteMessage data = notify.GetBm();
        int respondValue = data.readByte();
        // Reads the status byte directly. On success the body layout depends on the raceType in
        // the request context, and each branch must read exactly the server's fields in order.
        if (respondValue == CmdConstant.CMD_RESULT_SUCCESS)
        {
			// The {currLevel, raceType} array posted by SendLevelResultMessage.
			object[] paras = (object[])ProtoMsgCheckState.GetParas(CmdConstant.LevelResult);
			//关卡ID
			int levelId = (int)paras[0];
			RaceType raceType = (RaceType)(int)paras[1];

			if (raceType == RaceType.Endless)
			{
				//自己
				RacePlayerInfo yourRacePlayerInfo = RaceManager.getInstance().yourRacePlayerInfo;
				// Endless body: checkpoint count, distance record type and distance, fruit counts,
				// cake total, combo, exceed percent, score record data, activity flag, an optional
				// winning friend, then score and gold with their extras.
				yourRacePlayerInfo.eatCheckPointCount = data.readInt();
				yourRacePlayerInfo.distRecordType = data.readByte();
				yourRacePlayerInfo.distance.SetValue(data.readFloat());
				yourRacePlayerInfo.watermelonCount.SetValue(data.readInt());
				yourRacePlayerInfo.pineappleCount.SetValue(data.readInt());
				yourRacePlayerInfo.appleCount.SetValue(data.readInt());
				yourRacePlayerInfo.totalCakeCount = data.readInt();
				yourRacePlayerInfo.maxCombo.SetValue(data.readInt());

                yourRacePlayerInfo.exceedPercent = data.readInt();
				
				yourRacePlayerInfo.scoreRecordType = data.readByte();
				yourRacePlayerInfo.selfHistoryBestScore = data.readInt();
				yourRacePlayerInfo.isActivity = data.readByte() == 1 ? true : false;
				int isWinningFriend = data.readByte();
                if (isWinningFriend == 1)
                {
                    FriendEndlessInfo feInfo_winEndless = new FriendEndlessInfo();
                    feInfo_winEndless.InitWithBmSimple1(data);
					feInfo_winEndless.score = data.readInt();
					yourRacePlayerInfo.winEndlessFriend = feInfo_winEndless;
                }
                else
                {
					yourRacePlayerInfo.winEndlessFriend = null;
                }


				yourRacePlayerInfo.curScore.SetValue(data.readInt());
				// extraScore is added onto curScore, so curScore ends as base plus extra. For
				// example, a base of 1200 and an extra of 300 gives 1500.
				yourRacePlayerInfo.extraScore = data.readInt();
				//叠加额外分数到当前分数上
				yourRacePlayerInfo.curScore.AddValue(yourRacePlayerInfo.extraScore);
				yourRacePlayerInfo.extraScoreType = data.readString();
                yourRacePlayerInfo.curGold.SetValue(data.readInt());
				yourRacePlayerInfo.extraGold = data.readInt();
				yourRacePlayerInfo.extraGoldType = data.readString();

                //自己的奖励列表
                yourRacePlayerInfo.rewardItemList.Clear();
                //第一个为金币
                int totalGold = yourRacePlayerInfo.curGold.GetValue() +yourRacePlayerInfo.extraGold;
                // Gold becomes the first reward only when base plus extra is positive. For
                // example, 80 plus 20 adds one item of 100 with type 1 and id 1001; a total of 0
                // adds nothing.
                if ( totalGold> 0)
                {
                    RewardItem reward;
                    reward.rewardType = 1;
                    reward.rewardId = 1001;
                    reward.rewardNum = totalGold;
                    yourRacePlayerInfo.rewardItemList.Add(reward);
                }

                // Each box entry is a flag int and a short-counted reward list. Its rewards go
                // into box3ItemList as one group and also into the flat rewardItemList.
                int box3Num = data.readShort();
				for (int i = 0; i < box3Num; i++)
				{
					int rewardFlag = data.readInt();
					List<RewardItem> rewardItemsList = new List<RewardItem>();
					//奖励数目
					int rewardItems = data.readShort();
					for (int j = 0; j < rewardItems; j++)
					{
						RewardItem reward;
						reward.rewardType = data.readByte();
						reward.rewardId = data.readInt();
						reward.rewardNum = data.readInt();
						
                        rewardItemsList.Add(reward);
                        yourRacePlayerInfo.rewardItemList.Add(reward);
                    }
					yourRacePlayerInfo.box3ItemList.Add(rewardItemsList);
				}
				// Endless runs are always marked as a win.
				RaceManager.getInstance().raceInfo.isWin = true;

                //超越好友
                byte isExceed = data.readByte();
                // When the byte is non-zero a friend block follows, and the exceeded friend is
                // stored on CakeReadyManager with the exceed type set.
                if (ExtensionFunction.ToBool(isExceed))
                {
                    FriendEndlessInfo feInfo_exceedEndless = new FriendEndlessInfo();
                    feInfo_exceedEndless.InitWithBmSimple2(data);
					feInfo_exceedEndless.ranking += 1; //因为好友排名从零开始，故显示加一
					Debug.Log("ExceedFriend name:" + feInfo_exceedEndless.playerName);
                    CakeReadyManager.getInstance().SetExceedInfo(feInfo_exceedEndless);
                    CakeReadyManager.getInstance().SetExceedTmpType();
                }
            }
			else if (raceType == RaceType.Ladder)
			{
				//赢了还是输了
				int isWin = data.readByte();
				//连胜了还是断胜了
				int isWinningStreak = data.readByte();

				RaceManager.getInstance().raceInfo.isWin = isWin == 1 ? true : false;
				//自己
				RacePlayerInfo yourRacePlayerInfo = RaceManager.getInstance().yourRacePlayerInfo;

				// Ladder body after the status: a win byte, a streak byte, then the group info
				// read by InitWithBm. The streak flag is stored on that group.
				RaceLadderGroupInfo raceLadderGroupInfo = new RaceLadderGroupInfo();
				raceLadderGroupInfo.InitWithBm(data);

				raceLadderGroupInfo.isWinningStreak = isWinningStreak == 1 ? true : false;
				yourRacePlayerInfo.raceLadderGroupInfo = raceLadderGroupInfo;
			}
			else if (raceType == RaceType.PVE)
			{
				RacePlayerInfo yourRacePlayerInfo = RaceManager.getInstance().yourRacePlayerInfo;

				// Three target results are read as bytes. An array initializer evaluates left to
				// right, so they fill slots 0, 1 and 2 in wire order.
				RaceTargetManager.getInstance().UpdateTargetResult(new int[] {data.readByte(), data.readByte(), data.readByte()});

				int star = data.readByte();
				RaceManager.getInstance().raceInfo.star = star;
				yourRacePlayerInfo.curScore.SetValue(data.readInt());
				yourRacePlayerInfo.runTime.SetValue(data.readFloat());
				yourRacePlayerInfo.evaluation = data.readByte();

				yourRacePlayerInfo.watermelonCount.SetValue(data.readInt());
				yourRacePlayerInfo.maxWatermelonCount = data.readInt();
				yourRacePlayerInfo.pineappleCount.SetValue(data.readInt());
				yourRacePlayerInfo.maxPineappleCount = data.readInt();
				yourRacePlayerInfo.appleCount.SetValue(data.readInt());
				yourRacePlayerInfo.maxAppleCount = data.readInt();
				yourRacePlayerInfo.totalCakeCount = data.readInt();
				yourRacePlayerInfo.maxCakeCount = data.readInt();
				yourRacePlayerInfo.maxCombo.SetValue(data.readInt());
				yourRacePlayerInfo.maxLevelCombo = data.readInt();
                yourRacePlayerInfo.exceedPercent = data.readInt();//超越百分比因为计算要求必须是整数

                // curExp is set to 0 and rebuilt from the type 3 rewards in both lists. curGold is
                // not reset and only grows by type 1 rewards.
                yourRacePlayerInfo.curExp = 0;
				//奖励数目
				yourRacePlayerInfo.rewardItemList.Clear();
				int rewardItems = data.readShort();
				for (int i = 0; i < rewardItems; i++)
				{
					RewardItem reward;
					reward.rewardType = data.readByte();
					reward.rewardId = data.readInt();
					reward.rewardNum = data.readInt();
					//自动计算涨幅
					if (reward.rewardType == 1)
					{
						yourRacePlayerInfo.curGold.AddValue(reward.rewardNum);
					}
					else if (reward.rewardType == 3)
					{
						yourRacePlayerInfo.curExp += reward.rewardNum;
					}
					yourRacePlayerInfo.rewardItemList.Add(reward);
				}

				// 首通奖励数目
				rewardItems = data.readShort();
				for (int i = 0; i < rewardItems; i++)
				{
					RewardItem reward;
					reward.rewardType = data.readByte();
					reward.rewardId = data.readInt();
					reward.rewardNum = data.readInt();
					//自动计算涨幅
					if (reward.rewardType == 1)
					{
						yourRacePlayerInfo.curGold.AddValue(reward.rewardNum);
					}
					else if (reward.rewardType == 3)
					{
						yourRacePlayerInfo.curExp += reward.rewardNum;
					}
					yourRacePlayerInfo.firstRewardItemList.Add(reward);
				}
				// Any star count above 0 is a win: the stars and evaluation are stored for the
				// level and its achievement is unlocked. Zero stars is a loss.
				if (RaceManager.getInstance().raceInfo.star > 0)
				{
					RaceManager.getInstance().raceInfo.isWin = true;
					yourRacePlayerInfo.isWin = true;

					//更新通关等级状态
					LevelInfoController.Instance.UpdateLevelStar(levelId, star, yourRacePlayerInfo.evaluation);

					JalraVio.GalleTec.AchievementUnlock("level", new string[] { levelId.ToString() });
				}
				else
				{
					RaceManager.getInstance().raceInfo.isWin = false;
					yourRacePlayerInfo.isWin = false;
				}

				// For level 4001 a ROLE_CREATE event is also logged and that level's achievement
				// is unlocked.
				if (levelId == 4001)
				{
					string[] eArgs = new string[] { "1" };
					JalraVio.GalleTec.EventLog(NPEventEnum.ROLE_CREATE.ToString(), eArgs);

					string[] eArgs2 = new string[] { levelId.ToString() };
					JalraVio.GalleTec.AchievementUnlock("level", eArgs2);
				}

			}
			else if(raceType == RaceType.Treasure)
			{
				TreasureSpaceType type = TreasureSpaceManager.getInstance().curType;
				TreasureSpaceInfo tsInfo = TreasureSpaceManager.getInstance().GetTSInfo();
				RacePlayerInfo yourRacePlayerInfo = RaceManager.getInstance().yourRacePlayerInfo;

				// Treasure body: double-gold flag, base score, total score, gold or energy
				// depending on the treasure type, a reward list, a best-score flag, then an extra
				// percent for gold or energy.
				TreasureSpaceManager.getInstance().isDoubleGold = data.readBool();

				//存储的score为总值 减去基础值才得到附加值
				yourRacePlayerInfo.curScore.SetValue(data.readInt());
				int nowScore = data.readInt();
				// extraScore is the total minus the base. For example, a base of 900 and a total
				// of 1200 give 300.
				yourRacePlayerInfo.extraScore = nowScore - yourRacePlayerInfo.curScore.GetValue();
				if (type == TreasureSpaceType.Gold)
				{
					yourRacePlayerInfo.curGold.SetValue(data.readInt());
				}
				else
				{
					yourRacePlayerInfo.curEnergy.SetValue(data.readInt());
				}

				// bestScore only rises, and is taken from the total score.
				if (nowScore > tsInfo.bestScore)
				{
					tsInfo.bestScore = nowScore;
				}
				//奖励数目
				int rewardItems = data.readArrLength();
				for (int i = 0; i < rewardItems; i++)
				{
					RewardItem reward;
					reward.rewardType = data.readByte();
					reward.rewardId = data.readInt();
					reward.rewardNum = data.readInt();
					//不计算
					yourRacePlayerInfo.firstRewardItemList.Add(reward);
				}

				yourRacePlayerInfo.isBestScore = data.readBool();


				if (type == TreasureSpaceType.Gold)
				{
					yourRacePlayerInfo.extraPercentGold.SetValue(data.readFloat());
				}
				else
				{
					yourRacePlayerInfo.extraPercentEnergy.SetValue(data.readFloat());
				}

				//刷新剩余次数
				if (TreasureSpaceManager.getInstance().GetTSInfo().pieceRabbitId == 0)
				{
					// With no piece rabbit, the space's own remainCount drops by one; otherwise
					// the piece counter drops by one.
					TreasureSpaceManager.getInstance().GetTSInfo().remainCount--;
				}
				else
				{
					TreasureSpaceManager.getInstance().pieceRemainCount--;
				}
			}

			//服务器数据计算完成后的表现
			RaceScene.getInstance().ShowResult();
			// Set after ShowResult has run, once the server data is applied.
			RaceManager.getInstance().raceInfo.isGotRaceResult = true;
		}
		else if (respondValue == CmdConstant.CMD_RESULT_ALREADY_DONE)
		{
			// ALREADY_DONE and ERROR each show a tip whose confirm action returns home through
			// RaceResultError. Other statuses do nothing.
			MessageServerError messageServerError = MessageArgsFactory.CreateSrvErrorArg("tip_race_error_0", new UnityAction(RaceResultError));
			GameManager.DynamicWin.ShowServerModule(messageServerError);
		}
		else if (respondValue == CmdConstant.CMD_RESULT_ERROR)
		{
			MessageServerError messageServerError = MessageArgsFactory.CreateSrvErrorArg("tip_race_error_1", new UnityAction(RaceResultError));
			GameManager.DynamicWin.ShowServerModule(messageServerError);
		}
	}

	/// <summary>
	/// Confirm callback for race result errors; it leaves the race for the homeland scene.
	/// </summary>
	public static void RaceResultError()
	{
		GameManager.ChangeScene(GameStateType.Game_Homeland);
	}


	// SendLevelRespawnMessage复活--用了钻石 CmdConstant.LevelRespawn
	public static void SendLevelRespawnMessage()
	{
		Hashtable para = new Hashtable();
		para.Add("actId", CmdConstant.LevelRespawn.ToString());
		para.Add("userId", GameManager._Player.PlayerId);
		HttpClient.getInstance().post(para, CmdConstant.LevelRespawn, null);
	}


	// 无尽复活 7034
	public static void OnLevelRespawnRcv(Notification notify)
	{
		ByteMessage data;
		if (MessageUtil.PackNormalMessage(out data, notify))
		{
			// The reply gives the extra endless time and the next respawn diamond cost, in that
			// order.
			int time = data.readInt();
			int curDiamondCost = data.readInt();

			//复活时间增加
			if (RaceManager.getInstance().raceInfo.endlessTime < 0)
			{
				// A negative endlessTime is raised to 0 before the bonus is added. For example, -3
				// with a bonus of 10 ends at 10, not 7.
				RaceManager.getInstance().raceInfo.endlessTime = 0;
			}
			RaceManager.getInstance().raceInfo.endlessTime += time;

			//复活点数增加
			RaceManager.getInstance().raceInfo.respawnDiamond = curDiamondCost;

			//复活血量重置
			RacePlayerInfo yourPlayerInfo = RaceManager.getInstance().yourRacePlayerInfo;
			// pveRespawnHp goes back to 0 on each accepted respawn.
			yourPlayerInfo.pveRespawnHp.SetValue(0);

			//刷新
			RaceScene.getInstance().ResetResultEndless();
		}
		else
		{
			// On failure only message id 10032 shows the tip_diamond_error tip; other ids show
			// nothing.
			int msgId = data.readInt();
			if (msgId == 10032)
			{
				MessageServerError messageServerError = MessageArgsFactory.CreateSrvErrorArg("tip_diamond_error", null as UnityAction);
				GameManager.DynamicWin.ShowServerModule(messageServerError);
			}
		}
	}

	// 关卡复活
	public static void SendLevelPVERespawnMessage(int levelId, int respawnType, int respawnClass)
	{
		RaceInfo raceInfo = RaceManager.getInstance().raceInfo;

		int rabbitId = 0;
		if(raceInfo.raceType == RaceType.Treasure)
		{
			rabbitId = TreasureSpaceManager.getInstance().GetTSInfo().pieceRabbitId;
		}

		Hashtable para = new Hashtable();
		para.Add("actId", CmdConstant.LevelPVERespawn.ToString());
		para.Add("userId", GameManager._Player.PlayerId);
		// levelCode, rebornType and littleOrMore carry the caller's values unchanged. rabbitId is
		// non-zero only in Treasure races.
		para.Add("levelCode", levelId);
		para.Add("rebornType", respawnType);
		para.Add("littleOrMore", respawnClass);
		para.Add("rabbitId", rabbitId);
		
		HttpClient.getInstance().post(para, CmdConstant.LevelPVERespawn, null);
	}


	// 关卡复活 7024
	public static void OnLevelPVERespawnRcv(Notification notify)
	{
		ByteMessage data;
		if (MessageUtil.PackNormalMessage(out data, notify))
		{
			// Reply fields in order: lose type byte, HP added, distance cost and money cost, all
			// passed to ResetResultPVE.
			int type = data.readByte();
			int hpAdd = data.readInt();
			int distCost = data.readInt();
			int moneyCost = data.readInt();

			//刷新
			RaceScene.getInstance().ResetResultPVE((LoseType) type, hpAdd, distCost, moneyCost);
		}
		else
		{
			// Same failure handling as OnLevelRespawnRcv: only id 10032 shows a tip.
			int msgId = data.readInt();
			if (msgId == 10032)
			{
				MessageServerError messageServerError = MessageArgsFactory.CreateSrvErrorArg("tip_diamond_error", null as UnityAction);
				GameManager.DynamicWin.ShowServerModule(messageServerError);
			}
		}
	}

	// endless friend 无尽好友 5060
	public static void SendLevelEndlessFriendMessage()
	{
		Hashtable para = new Hashtable();
		para.Add("actId", CmdConstant.LevelEndlessFriend.ToString());
		para.Add("userId", GameManager._Player.PlayerId);
		HttpClient.getInstance().post(para);
	}

	public static void OnLevelEndlessFriendRcv(Notification notify)
	{
		ByteMessage data;
		if (MessageUtil.PackNormalMessage(out data, notify))
		{
			// Reading the friend list is left to RaceInfo, which reads the rest of the body.
			RaceManager.getInstance().raceInfo.InitFriendEndlessList(data);
		}
	}

	// UFO
	public static void SendLevelUFOMessage(RaceInfo raceInfo, float dist1, float dist2)
	{
		// PVP sends over the socket with the room id. Other races post over HTTP with the local
		// player id, dist1 as userDistance and dist2 as otherUserDistance.
		if (raceInfo.raceType == RaceType.PVP)
		{
			ByteMessage para = new ByteMessage(CmdConstant.LEVEL_UFO);
			para.writeString(RaceManager.getInstance().raceInfo.pvpRoomId);
			para.writeFloat(dist1);
			para.writeFloat(dist2);
			SocketClient.GetInstance().SendMessage(para);
		}
		else
		{
			Hashtable para = new Hashtable();
			para.Add("actId", CmdConstant.LEVEL_UFO.ToString());
			para.Add("userId", RaceManager.getInstance().yourRacePlayerInfo.playerId);
			para.Add("userDistance", dist1);
			para.Add("otherUserDistance", dist2);
			HttpClient.getInstance().post(para);
		}
	}
	
	public static void OnLevelUFORcv(Notification notify)
	{
		ByteMessage data;
		if (MessageUtil.PackNormalMessage(out data, notify))
		{
			string playerId = data.readString();
			int ufoType = data.readInt();
			int invokePos = data.readInt();

			RaceInfo raceInfo = RaceManager.getInstance().raceInfo;

			// In PVP the local player's UFO runs DoUFO and an opponent's runs DoUFO4PvpOpp.
			// Outside PVP the named player's controller runs DoUFO.
			if (raceInfo.raceType == RaceType.PVP)
			{
				if (RaceManager.getInstance().yourRacePlayerInfo.playerId == playerId)
				{
					RaceScene.getInstance().GetYourPlayerBuffController().DoUFO(ufoType, invokePos);
				}
				else
				{
					RaceScene.getInstance().GetPlayerBuffController(playerId).DoUFO4PvpOpp(ufoType, invokePos);
				}
			}
			else
			{
				RaceScene.getInstance().GetPlayerBuffController(playerId).DoUFO(ufoType, invokePos);
			}
		}
	}

	// 请求当前已完成关卡中的宝箱数
	public static void SendLevelListOpenMessage(object args)
	{
		// args becomes the reply context read by OnLevelListOpenRcv, so it must be null, an
		// Action, or an object[] whose first item is an int.
		Hashtable para = MessageUtil.PackHashMessageBase(CmdConstant.LevelListOpen);
		HttpClient.getInstance().post(para, CmdConstant.LevelListOpen, args);
	}

    public static void SendLevelListOpenMessageToLevel(int levelId)
    {
        Hashtable para = MessageUtil.PackHashMessageBase(CmdConstant.LevelListOpen);
        HttpClient.getInstance().post(para, CmdConstant.LevelListOpen, null);
    }

    public static void SendLevelListOpenMessageToTreasure()
    {
        Hashtable para = MessageUtil.PackHashMessageBase(CmdConstant.LevelListOpen);

        //一次性跳转
        System.Action act = () =>
        {
            LuaCavManager.BroadcastCsharpNote("OnTreasureAutoClick");
        };
        // The Action runs after the level screen is pushed and broadcasts OnTreasureAutoClick to
        // Lua.
        HttpClient.getInstance().post(para, CmdConstant.LevelListOpen, act);
    }

    /// <summary>
    /// Shared parse for both LevelListOpen handlers; it returns false when PackNormalMessage
    /// rejects the reply. A positive count means totalStar and a helped-friend list follow.
    /// Otherwise the helped list is updated with no data.
    /// </summary>
    public static bool ProcessLevelListOpenData(Notification notify)
	{
		ByteMessage data;
		if (MessageUtil.PackNormalMessage(out data, notify))
		{
			int num = data.readInt();
			if (num > 0)
			{
				LevelInfoController.Instance.totalStar = data.readInt();
				LevelInfoController.Instance.UpdateFriendHelpedList(data);
			}
			else
			{
				LevelInfoController.Instance.UpdateFriendHelpedList();
			}
			return true;
		}
		return false;
	}


	// 关卡开始数据
	public static void OnLevelListOpenDataRcv(Notification notify)
	{
		// Applies the data but ignores the result and opens no screen, unlike OnLevelListOpenRcv.
		ProcessLevelListOpenData(notify);
	}


	public static void OnLevelListOpenRcv(Notification notify)
	{
		bool success = ProcessLevelListOpenData(notify);
		if (success)
		{
			//提前定义
			int ownerLevelId = 0;
			// Args are an array of [owner level id, UnityAction], or an Action run once the level
			// screen is open with id 0. Without args the level screen opens with id 0.
			object paras = ProtoMsgCheckState.GetParas(CmdConstant.LevelListOpen);
			System.Action then = paras as System.Action;
			// An array context runs its UnityAction through BpUtil.DoAction before the screen is
			// pushed. An Action context runs after the push.
			if (paras != null && then == null)
			{
				object[] ps = paras as object[];
				ownerLevelId = (int)ps[0];
				UnityAction action = ps[1] as UnityAction;
				BpUtil.DoAction(action);
			}
			LuaCavManager.PushCavNode(UIRootType.Level , ownerLevelId);
			if (then != null) then();
		}
	}

    

    // 服务器生成宝箱奖励 7044
    public static void SendLevelTreasureMessage(int chapterId,System.Action onComplete)
    {
        Hashtable para = new Hashtable();
        para.Add("actId", CmdConstant.LevelTreasure.ToString());
        para.Add("userId", GameManager._Player.PlayerId);
        para.Add("chapterId", chapterId);
        HttpClient.getInstance().post(para, CmdConstant.LevelTreasure,onComplete);
    }

    public static void OnLevelTreasureRcv(Notification notify)
    {
        ByteMessage data;
        if (MessageUtil.PackNormalMessage(out data, notify))
        {
            // onComplete is called without a null check, so the sender must pass a non-null
            // Action.
            System.Action onComplete = ProtoMsgCheckState.GetParas(CmdConstant.LevelTreasure) as System.Action;
            onComplete();
            // The reward listener is registered after onComplete has run, and it removes itself on
            // its first event.
            ResourceManager.ResisterRewardEvt(OnLevelTreasureRcv);
        }
    }
    /// <summary>
    /// A same-named overload used as the one-time reward handler. It unregisters first, then queues
    /// the collected rewards with the tip_get_reward4 announcement.
    /// </summary>
    private static void OnLevelTreasureRcv(RewardLocalCollection collection)
    {
        ResourceManager.UnResisterRewardEvt(OnLevelTreasureRcv);
        LanguageConstantType announceType = LanguageConstantType.tip_get_reward4;
        DalsarexEventController.AddRewardInfoToPlan(collection, announceType);
    }




    // 好友通关 7040
	public static void SendFriendLevelUnlockMessage(System.Action callback)	
	{
		Hashtable para = new Hashtable();
		para.Add("actId", CmdConstant.FriendLevelUnlock.ToString());
		para.Add("userId", GameManager._Player.PlayerId);
		HttpClient.getInstance().post(para, CmdConstant.FriendLevelUnlock, callback);
	}
	// FriendLevelUnlock[ReqGSDToSelf] 返回:更新好友帮助关卡列表
	public static void OnLevelFriendUnlockRcv(Notification notify)
	{
		ByteMessage data;
		if (MessageUtil.PackNormalMessage(out data, notify))
		{
			// The callback is called without a null check after the helpful-friend list is
			// updated, so SendFriendLevelUnlockMessage needs a non-null Action.
			System.Action callback = ProtoMsgCheckState.GetParas(CmdConstant.FriendLevelUnlock) as System.Action;

			LevelInfoController.Instance.UpdateFriendHelphfullList(data);

			callback();
		}
	}


    // 领取区域宝箱
    public static void SendRegionUnlockMessage()
    {
        Hashtable para = new Hashtable();
        para.Add("actId", CmdConstant.LevelUnlockRegion.ToString());
        para.Add("userId", GameManager._Player.PlayerId);
        HttpClient.getInstance().post(para, CmdConstant.LevelUnlockRegion,null);
    }

    public static void OnLevelRegionUnlockRcv(Notification notify)
    {
        ByteMessage data;
        if (MessageUtil.PackNormalMessage(out data, notify))
        {
            LevelInfoController info = LevelInfoController.Instance;
            info.UpdateFriendHelpedList();
            int unlockId = data.readInt();
        }
    }

    


    // 批量好友申请
    public static void SendLevelStarFriendRequestMessage(int regionId,List<string> playerList)
    {
        Hashtable para = new Hashtable();
        para.Add("actId", CmdConstant.LevelStarFriendRequest.ToString());
        para.Add("userId", GameManager._Player.PlayerId);
        para.Add("reagionCode", regionId);
        // Ids are flattened as applyNumber, then applyUserId0 to applyUserId(N-1). The list object
        // itself is the reply context, so the handler removes exactly the requested ids.
        para.Add("applyNumber", playerList.Count);
        for(int i=0;i<playerList.Count;i++)
        {
            para.Add("applyUserId"+i.ToString(), playerList[i]);
        }
        HttpClient.getInstance().post(para, CmdConstant.LevelStarFriendRequest,playerList);
    }

    public static void OnLevelFriendRequestRcv(Notification notify)
    {
        ByteMessage data;
        if (MessageUtil.PackNormalMessage(out data, notify))
        {
            // Removes the ids that were requested, then refreshes the current screen.
            List<string > playerIdList= ProtoMsgCheckState.GetParas(CmdConstant.LevelStarFriendRequest) as List<string>;
            LevelInfoController info = LevelInfoController.Instance;
            info.DeleteFriendHelpfullList(playerIdList);
            ///刷新界面
            LuaCavManager.RefreshCurrCanvas();
        }
    }


    // 扫荡7042
    public static void SendLevelSweepMessage(int levelId, int sweepTime)
    {
        Hashtable para = new Hashtable();

        // sweepType is 1 for a single sweep and 2 for any count above 1. So a sweepTime of 1 or
        // less sends 1 and 5 sends 2; the exact count is not sent.
        byte sweepType = 1;

        if (sweepTime > 1)
        {
            sweepType = 2;
        }

        para.Add("actId", CmdConstant.LevelSweep.ToString());
        para.Add("userId", GameManager._Player.PlayerId);
        para.Add("levelId", levelId);
        para.Add("sweepType", sweepType);
        HttpClient.getInstance().post(para, CmdConstant.LevelSweep, levelId);
    }

    public static void OnLevelSweepRcv(Notification notify)
    {
        ByteMessage data;
        if (MessageUtil.PackNormalMessage(out data, notify))
        {
            int levelId = (int)ProtoMsgCheckState.GetParas(CmdConstant.LevelSweep);

            // Stamina is charged as the per-level cost times the number of reward groups the
            // server returned. For example, a cost of 6 and 5 groups spends 30.
            int singleLevelCost = LevelInfoController.Instance.GetLevelInfo(levelId).StaminaCost;

            short sweepCount = data.readArrLength();

            List<RewardItem>[] result = new List<RewardItem>[sweepCount];
            for (short i = 0; i < sweepCount; i++)
            {
				
                result[i] = new List<RewardItem>();
                short itemCount = data.readArrLength();
                for (short j = 0; j < itemCount; j++)
                {
                    result[i].Add(new RewardItem(data));
                }
            }

            ResourceManager.SpendNoCheck(ResType.Stamina, singleLevelCost * (int)sweepCount);
            // SpendWipeOutCount is called once per reply, whatever sweepCount is.
            LevelInfoController.Instance.GetLevelInfo(levelId).SpendWipeOutCount();
			// The array of per-sweep reward lists is handed to the PopSweep screen.
			LuaCavManager.PushCavNode(UIRootType.PopSweep,result);
        }
    }


    // 关卡码消息7200
    public static void SendLevelShow()
    {
        Hashtable para = new Hashtable();
        para.Add("actId", CmdConstant.LevelShow.ToString());
        para.Add("userId", GameManager._Player.PlayerId);
        HttpClient.getInstance().post(para, CmdConstant.LevelShow, null);
    }

    public static void OnLevelShowRcv(Notification notify)
    {
        ByteMessage data;
        if (MessageUtil.PackNormalMessage(out data, notify))
        {
            // The show-level reply carries its own race id and level id before the race body, so
            // no request context is needed.
            int raceId = data.readInt();
            int levelId = data.readInt();

            FillRaceData(raceId, levelId, RaceType.ShowLevel, data);

            if (GameManager.CurrState == GameStateType.Create_Player)
            {
                //人物创建状态,因为不对服务器做跳转，所以光靠推送是不能获得场景状态变化的，需要直接逻辑跳转
                CreatePlayerScene.getInstance().isLoginDataDone = true;
            }
            else
            {
                GameManager.ChangeScene(GameStateType.GameFight);
            }




        }
    }


    public static void OnLevelShowResultRcv(Notification notify)
    {
        ByteMessage data;
        if (MessageUtil.PackNormalMessage(out data, notify))
        {
            RaceScene.getInstance().FinishShowLevel();
        }
    }


    // 8030宝箱拼图[SendReq]  8031[RcvGSC]
    public static void SendTreasureMain(bool flag)
    {
        Hashtable para = new Hashtable();
        para.Add("actId", CmdConstant.TreasureMain.ToString());
        para.Add("userId", GameManager._Player.PlayerId);
        HttpClient.getInstance().post(para,CmdConstant.TreasureMain,flag);
    }

    // [Main.宝箱拼图]
    public static void OnTreasureMainRcv(Notification notify)
    {
        ByteMessage data;
        if (MessageUtil.PackNormalMessage(out data, notify))
        {
            TreasureSpaceManager.getInstance().InitTSData(data);
            // The bool context says whether the TreasureReady screen is removed before
            // TreasureMain is pushed.
            bool isNeedReady = (bool) ProtoMsgCheckState.GetParas(CmdConstant.TreasureMain);
            if (isNeedReady)
            {
                LuaCavManager.RemoveCavNode(UIRootType.TreasureReady);
            }
            LuaCavManager.PushCavNode(UIRootType.TreasureMain);
        }
    }

    //  ［8032宝箱拼图更换道具-兔子］[SendReq]  8033[RcvGSC]
    public static void SendTreasureChangeRabbit(int tsType, int rabbitId)
    {
        Hashtable para = new Hashtable();
        para.Add("actId", CmdConstant.TreasureChangeRabbit.ToString());
        para.Add("userId", GameManager._Player.PlayerId);
        para.Add("type", tsType);
        para.Add("afterRabbit", rabbitId);
        HttpClient.getInstance().post(para,CmdConstant.TreasureChangeRabbit);
    }

    // [宝箱拼图更换道具-兔子]
    public static void OnTreasureChangeRabbitRcv(Notification notify)
    {
        ByteMessage data;
        if (MessageUtil.PackNormalMessage(out data, notify))
        {
            //比赛需要的兔子ID
            int nowId = data.readInt();
            // The reply gives the rabbit now in use plus the new score and extra factors; the core
            // change reply uses the same layout.
            TreasureSpaceInfo tsInfo = TreasureSpaceManager.getInstance().GetTSInfo();
            tsInfo.lastRabbitId = nowId;
            tsInfo.scoreFactor = data.readFloat();
            tsInfo.extraFactor = data.readFloat();
            LuaCavManager.RefreshCurrCanvas();
        }
    }


    // 8034[SendReq]  8035[RcvGSC]
    public static void SendTreasureChangeCore(TreasureSpaceType type ,int coreId)
    {
        Hashtable para = new Hashtable();
        para.Add("actId", CmdConstant.TreasureChangeCore.ToString());
        para.Add("userId", GameManager._Player.PlayerId);
        para.Add("type", (int)type);
        para.Add("afterCore", coreId);
        HttpClient.getInstance().post(para, CmdConstant.TreasureChangeCore);
    }

    public static void OnTreasureChangeCoreRcv(Notification notify)
    {
        ByteMessage data;
        if (MessageUtil.PackNormalMessage(out data, notify))
        {
            // Stores the core now in use and the factors from the reply, then refreshes the
            // screen.
            int nowId = data.readInt();
            TreasureSpaceInfo tsInfo = TreasureSpaceManager.getInstance().GetTSInfo();
            tsInfo.lastCoreId = nowId;
            tsInfo.scoreFactor = data.readFloat();
            tsInfo.extraFactor = data.readFloat();
            LuaCavManager.RefreshCurrCanvas();
        }
    }


    // 点击拼图按钮 7030[SendReq]  7031[RcvGSC]
    public static void SendPieceMain(bool flag,int rabbitId = 0)
    {
        Hashtable para = new Hashtable();
        para.Add("actId", CmdConstant.PieceMain.ToString());
        para.Add("userId", GameManager._Player.PlayerId);
        // rabbitId is kept only as reply context and is not sent. With a non-zero id the reply
        // jumps straight to that piece's ready screen.
        HttpClient.getInstance().post(para,CmdConstant.PieceMain,new object[]{flag,rabbitId});
    }

    // 点击拼图按钮
    public static void OnPieceMainRcv(Notification notify)
    {
        ByteMessage data;
        if (MessageUtil.PackNormalMessage(out data, notify))
        {
            TreasureSpaceManager tsMgr = TreasureSpaceManager.getInstance();
            tsMgr.InitTSData4Piece(data);
            
            object[] pp = (object[])ProtoMsgCheckState.GetParas(CmdConstant.PieceMain);
            bool flag = (bool)pp[0];
            int rabbitId = (int)pp[1];

            if (flag)
            {
                LuaCavManager.RemoveCavNode(UIRootType.TreasureReady);
            }

            //不带兔子消息
            if (rabbitId == 0)
            {
                LuaCavManager.PushCavNode(UIRootType.PieceMain);
            }
            //带了兔子消息，直接跳
            else
            {
                // Finds the first piece with that rabbit. If none matches, no screen is opened.
                int index = -1;
                for (int i = 0; i < tsMgr.pieceList.Count;i++ )
                {
                    if(tsMgr.pieceList[i].pieceRabbitId == rabbitId)
                    {
                        index = i;
                        break;
                    }
                }
                if(index != -1)
                {
                    TreasureSpaceManager.getInstance().SetCurPiece(index);
                    GameManager.PushCavNode(UIRootType.TreasureReady);
                }                
            }            
        }
    }

    // 发送章节好友列表请求
    public static void SendChapterFriendList(int chapterId)
    {
        Hashtable para = new Hashtable();
        para.Add("actId", CmdConstant.ChapterFriend.ToString());
        para.Add("userId", GameManager._Player.PlayerId);
        para.Add("chapterId", chapterId);
        HttpClient.getInstance().post(para,CmdConstant.ChapterFriend);
    }

    // 响应章节好友列表
    public static void OnChapterFriendListRcv(Notification notify)
    {
        ByteMessage data;
        if (MessageUtil.PackNormalMessage(out data, notify))
        {
            // The reply carries the chapter id, so no context is needed. That chapter's friend
            // list is cleared and rebuilt before it is shown.
            int chapterId = data.readInt();
            ChapterInfo chapterInfo = LevelInfoController.Instance.GetChapterInfo(chapterId);
            chapterInfo.ClearChapterFriend();

            int len = data.readArrLength();
            for(int i=0;i<len;i++)
            {
                PlayerSimpleInfo psInfo = new PlayerSimpleInfo();
                psInfo.InitWithBm(data);
                chapterInfo.AddChapterFriendInfo(psInfo);
            }
            UILevelMapExcute.getInstance().ShowChapterFriendList(chapterInfo.chapterFriendList);
        }
    }
}
