/*
 * Builds the login-stage requests and parses their replies. Each Send method fills a Hashtable
 * keyed by actId and posts it through the HttpClient singleton. Each On method reads a ByteMessage
 * from a Notification field by field and stores the values on GameManager._Player and related
 * managers. Login runs SendRoleLoginMessage and then OnRoleLogin. A new-player result switches to
 * the Create_Player scene, SendCreatePlayerMessage follows, and OnRoleCreate sends the login again
 * using the uid that SendRoleLoginMessage saved to PlayerPrefs. Every reader consumes fields in a
 * fixed order, so one skipped or extra read shifts all later fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using JalraVio;

using UnityEngine;
using Random = System.Random;

    public static class Message_Login
    {
        /// <summary>
        /// Callback type carried through the PlayerAsset request and invoked by
        /// OnPlayerAssetReflesh after the asset reply has been applied.
        /// </summary>
        public delegate void PlayerAssetRefleshCallbackDel();
        
        /// <summary>
        /// One-shot callback: OnLuaFunc invokes it at most once and then clears it.
        /// </summary>
        static Action onLuaCallback;
		
		/// <summary>
		/// Login request for Publisher.QQClient, also sent again by CreateRoleRcvQQ after a
		/// successful create. It carries the same core fields as SendRoleLoginMessage, but with
		/// fixed 0/0 coordinates, a literal token, an empty androidVer and a head URL taken from
		/// the QQ user info.
		/// </summary>
		public static void SendQQRoleLoginMsgOneKey(string qqOpendId)
		{
			Hashtable data = new Hashtable();
			
			data.Add("actId", CmdConstant.GameLogin.ToString());
			data.Add("deviceId", "abc");
			data.Add("loginType", (int)GameManager.publisher);
			data.Add("loginId", qqOpendId);
			data.Add("token", "aaa");
			data.Add("macId", "abc");
			data.Add("buildVer", GlobalConstant.CLIENT_BUILD);
			data.Add("luaVer", "222");
			data.Add("resVer", "333");
			data.Add("deviceName", "aaa");
			data.Add("latitude", 0f);
			data.Add("longitude", 0f);
			data.Add("androidVer", string.Empty);
			
			// Prefix 1 marks a URL, the same format as the GalleTec branch of
			// SendRoleLoginMessage, where prefix 0 is followed by a random number instead.
			data.Add("headUrl", 1 + "|" + QQBP.getInstance().QQUserInfo.figureurl);
			
			// Only the SDK ids on the player are updated here; unlike SendRoleLoginMessage, the
			// uid is not written to PlayerPrefs and SdkSessionId is cleared rather than set to the
			// token.
			GameManager._Player.SdkUserId = qqOpendId;
			GameManager._Player.SdkSessionId = string.Empty;
			
			HttpClient.getInstance().post(data);
		}
		
		private static void CreateQQRole()
		{
			
		}
		
        /// <summary>
        /// Sends the main login request. isShowLoading picks the post overload: true passes
        /// CmdConstant.GameLogin as a key, while false posts the bare table, which is the form
        /// OnRoleCreate's re-login uses. loginSubType is sent as its integer value.
        /// </summary>
        public static void SendRoleLoginMessage(string sdkUserId, string sessionId = "", bool isShowLoading = true, LoginSubType loginSubType = LoginSubType.None)
        {
            Hashtable data = new Hashtable();

            data.Add("actId", CmdConstant.GameLogin.ToString());
            // Which optional fields are added depends on the publisher: Mi sends its own device
            // id, App Store sends no device id at all, and GalleTec also sends head and location.
            if (GameManager.publisher == Publisher.Mi)
            {
                data.Add("deviceId", MiBP.getInstance().GetUDID());
            }
			else if (GameManager.publisher == Publisher.APPSTORE_BP)
            {
                
            }
            else if (GameManager.publisher == Publisher.GalleTec)
            {
                data.Add("deviceId", "abc");
                // With no SDK head URL a random head is chosen: Next(1, 11) yields 1 to 10, giving
                // for example "0|7". Otherwise the URL is sent as "1|" followed by the URL.
                if (ShareBP.getInstance().sdkHeadUrl == string.Empty)
                {
                    Random rd = new Random();
                    data.Add("headUrl", 0 + "|" + rd.Next(1, 11).ToString());
                }
                else
                {
                    data.Add("headUrl", 1 + "|" + ShareBP.getInstance().sdkHeadUrl);
                }
                // The SDK location is sent in addition to the GPS latitude and longitude added
                // below.
                data.Add("location", ShareBP.getInstance().sdkLocation);
            }
			else
			{
				data.Add("deviceId", "abc");
			}
			
            // loginType is the publisher enum's integer value; every request in this class that
            // identifies the account sends it the same way.
            data.Add("loginType", (int)GameManager.publisher);
            data.Add("loginSubType", (int)loginSubType);
            data.Add("loginId", sdkUserId);
            data.Add("token", sessionId);
            data.Add("macId", "abc");
            data.Add("buildVer", GlobalConstant.CLIENT_BUILD);
            data.Add("luaVer", "222");
            data.Add("resVer", "333");

            // RefreshGPSInfo is called on every send, and its current latitude and longitude go
            // into the request.
            LocationInfo curLocation = GameManager.getInstance().RefreshGPSInfo();
            data.Add("latitude", curLocation.latitude);
            data.Add("longitude", curLocation.longitude);
			
			if (isShowLoading)
			{
				HttpClient.getInstance().post(data, CmdConstant.GameLogin, null);
			}
			else
			{
				HttpClient.getInstance().post(data);
			}
			
            // Saved after posting so a later role-create reply can repeat the login without the
            // caller passing the uid again.
            PlayerPrefs.SetString(GlobalConstant.PLAY_PREF_LOGIN_UID, sdkUserId);
            GameManager._Player.SdkUserId = sdkUserId;
            GameManager._Player.SdkSessionId = sessionId;
        }

        /// <summary>
        /// Asks for a random role name; it relies on SdkUserId, which a login send has already set.
        /// </summary>
        public static void SendRoleNameRandomMessage()
        {
            Hashtable data = new Hashtable();

            data.Add("actId", CmdConstant.RandomRoleName.ToString());
            data.Add("loginType", (int)GameManager.publisher);
            data.Add("loginId", GameManager._Player.SdkUserId);

            HttpClient.getInstance().post(data);
        }

        /// <summary>
        /// Result 1 carries the name string; any other result leaves RandomName unchanged. The name
        /// input is refreshed only if UICreatePlayer has an instance.
        /// </summary>
        public static void OnRoleNameRandom(Notification notify)
        {
            ByteMessage rcvMessage = notify.GetBm();
            byte result = rcvMessage.readByte();
            if (result == 1)
            {
                GameManager._Player.RandomName = rcvMessage.readString();

                if (UICreatePlayer.getInstance() != null)
                {
                    UICreatePlayer.getInstance().UpdatePlayerNameInput();
                }
            }
        }

        /// <summary>
        /// Handles the login reply. LOGIN_NEW_PLAYER reads one name and moves to player creation;
        /// LOGIN_OK reads the full profile in wire order; any other result reads nothing more. Key
        /// bindings are initialized from PlayerPrefs on every path except new player, because that
        /// branch returns early.
        /// </summary>
        public static void OnRoleLogin(Notification notify)
        {
            ByteMessage rcvMessage = notify.GetBm();
            byte result = rcvMessage.readByte();
            if (result == GlobalConstant.LOGIN_NEW_PLAYER)
            {
                {
                    string playerNameTemp = rcvMessage.readString();
                    // The name field is read on both branches; QQClient ignores it and uses the QQ
                    // nickname instead.
                    if (GameManager.publisher == Publisher.QQClient)
                    {
                        GameManager._Player.PlayerName = QQBP.getInstance().QQUserInfo.nickname;
                        GameManager.ChangeScene(GameStateType.Create_Player);
                    }
                    else
                    {
                        GameManager._Player.PlayerName = playerNameTemp;
                        GameManager.ChangeScene(GameStateType.Create_Player);
                    }
                    GalleTec.EventLog("ROLE_CREATE", "0");
                    // The literal name compared here is replaced by the localized level_result_2
                    // text unless the language is cht or chs. The same rule is applied to the
                    // LOGIN_OK name below.
                    if (GameManager._Player.PlayerName == "玩家")
                    {
                        if (GameManager.languageShortName != "cht" && GameManager.languageShortName != "chs")
                            GameManager._Player.PlayerName = ExtensionFunction.GetLanguage("level_result_2");
                    }
                    return;
                }
            }
            else if (result == GlobalConstant.LOGIN_OK)
            {
                GameManager.SetOnLineState(true);
                PlayerManager player = GameManager._Player;
                // From here the read order must match the server: rank, name, avatar URL, short
                // id, nation code, first-recharge byte, flag data, rename type, secure code, then
                // the rest.
                int rankUp = rcvMessage.readInt();
                string playerName = rcvMessage.readString();
                string avatarUrl = rcvMessage.readString();
                player.ShortUserId = rcvMessage.readString();

                player.NationCode = rcvMessage.readString();
                if (playerName == "玩家")
                {
                    if (GameManager.languageShortName != "cht" && GameManager.languageShortName != "chs")
                        playerName = ExtensionFunction.GetLanguage("level_result_2");
                }
                // UnpackLoginFRMsg reads its own section directly after the first-recharge byte;
                // OnReloginRcv reads the same section first.
                player.flagInfo.isFirstRecharge = rcvMessage.readByte().ToBool();
                player.flagInfo.UnpackLoginFRMsg(rcvMessage);
                // Rename type 0 means no rename and 1 allows renaming. Type 2 also allows renaming
                // and is followed by an extra RandomName string, so that string is read only for
                // 2, which keeps later fields aligned.
                int changeNameType = rcvMessage.readByte();
                bool canChangeName = false;
                if (changeNameType >= 1)
                {
                    canChangeName = true;
                    if (changeNameType == 2)
                    {
                        GameManager._Player.RandomName = rcvMessage.readString();
                        MainShipManager.getInstance().SetCreateRoleTrigger();
                    }
                }

                string secureCode = rcvMessage.readString();

                byte haveFriend = rcvMessage.readByte();
                GameManager._Player.GetFriend.HaveFriend = haveFriend == (byte)1;

                // The VIP block has a variable length; see RcvDataVip.
                RcvDataVip(rcvMessage);

                byte isCourseFinish = rcvMessage.readByte();
                // A value of 1 enables the guide state and is followed by an int step and a done
                // byte; any other value has no trailing guide fields.
                bool isFirstInstallGuide = isCourseFinish == (byte)1;
                GameManager.FlagFirstLogin = true;
                RookieGuideManager.Clear();
                RookieGuideManager.Instance.SetGuideState(isFirstInstallGuide);

                if (isFirstInstallGuide)
                {
                    int guideStep = rcvMessage.readInt();
                    bool guideDone = rcvMessage.readByte() == 1;
                    RookieGuideManager.Instance.InitGuideStage(guideStep, guideDone);
                }
				GameManager._Player.RestModelFlag();
                RcvDataMail(rcvMessage);
                
                byte blueVipRcv = rcvMessage.readByte();
                GameManager._Player.HaveBlueVipRwd = blueVipRcv.ToBool();
                
                bool isShared = rcvMessage.readByte().ToBool();
                
                // Three remaining times in milliseconds, read in the order gold, diamond, travel.
                long goldLeftTime = rcvMessage.readLong();
                long diamondLeftTime = rcvMessage.readLong();
                long traveLeftTime = rcvMessage.readLong();
                bool isShareSocial = rcvMessage.readByte().ToBool();
                bool isShareDaily = rcvMessage.readByte().ToBool();
                int endlessKey = rcvMessage.readInt();
                bool isEndlessActive = rcvMessage.readByte().ToBool();

                player.SetEndlessKey(endlessKey);
                player.SetEndlessAct(isEndlessActive);
                player.IsShare = isShareSocial;
                player.IsDailyShare = isShareDaily;

                // A negative travel time means not travelling. For example, 90000 marks travelling
                // and sets TravelLeftTime 90 seconds after now; -1 sets isTravel false.
                player.GetTraval.isTravel = (traveLeftTime >= 0);
                player.TravelLeftTime = DateTime.Now.AddMilliseconds(traveLeftTime);
                player.GetLottery.HasGoldNum = ExtensionFunction.ServerRemind(goldLeftTime, out player.GetLottery.GoldEndTime);
                bool hasDia = ExtensionFunction.ServerRemind(diamondLeftTime, out player.GetLottery.DiamondEndTime);
                player.GetInvite().HasBox = isShared;
                // Each of these two helpers consumes its own section of the stream at this point,
                // between the share data and the race-rabbit id, so their calls must stay here.
                MessagePackFactory.SyncSystemConstant(rcvMessage, ref player);
                RabbitMergeHelper.InitEquipSlotCondition(rcvMessage);
                int onRaceRabbit = rcvMessage.readInt();
                player.SetOnRaceRabbit(onRaceRabbit);
                // Name, avatar and secure code arrive early in the stream but are applied together
                // only here, once rank and rename permission are also known.
                player.SetPlayerInfo(avatarUrl, playerName, secureCode, rankUp, canChangeName);

                // Rabbit list: a short count, then one AnalyzeRabits record for each rabbit.
                // Sorting happens once, after all rabbits are added.
                short rabbitCount = rcvMessage.readShort();
                for (short i = 0; i < rabbitCount; i++)
                {
                    RabbitInfo info = AnalyzeRabits(rcvMessage);
                    player.AddRabbit(info);
                }
                player.SortRabbits();
                if (GameManager.publisher == Publisher.Mi)
                {
                    // Reports the player id and the highest rabbit level to the Mi SDK; this
                    // relies on the rabbit list filled just above.
                    MiBP.getInstance().MiDataLogin(player.PlayerId, player.GetMaxLvRabbit().NowLv);
                }
                // Requests the login reward; the callback only logs the outcome.
                GalleTec.LoginReward(OnGalleTecLoginReward, null);
            }
            else
            {

            }
            //初始化新的按键
            SetKeyManager.getInstance().FirstInitKeyCodeByPlayerPrefs();
        }
        private static void OnGalleTecLoginReward(bool isSuccess, object userData)
        {
            GalleTec.DebugLog("OnGalleTecLoginReward, ret=" + isSuccess);
        }

        /// <summary>
        /// Sends role creation. Gender is added only for GalleTec; APPSTORE_BP and every other
        /// publisher send just the four base fields.
        /// </summary>
        public static void SendCreatePlayerMessage(string sdkUserId, string playerName)
        {
            Hashtable data = new Hashtable();

            data.Add("actId", CmdConstant.RoleCreate.ToString());
            data.Add("loginType", (int)GameManager.publisher);
            data.Add("loginId", sdkUserId);
            data.Add("userName", playerName);
			
			if (GameManager.publisher == Publisher.APPSTORE_BP)
            {
                //do nothing
            }
            else if (GameManager.publisher == Publisher.GalleTec)
            {
                data.Add("gender", ShareBP.getInstance().sdkGender);
            }
			
            HttpClient.getInstance().post(data);
        }

		/// <summary>
		/// QQClient create reply. On success DoCreatePlayer gets true and a fresh login is sent
		/// with the QQ openId; on failure it gets false.
		/// </summary>
		private static void CreateRoleRcvQQ(Notification notify)
		{
			ByteMessage rcvMessage;
			// PackNormalMessage fills rcvMessage and returns the bool that picks the branch.
			if (MessageUtil.PackNormalMessage(out rcvMessage, notify))
			{
				string result = rcvMessage.readString();
				
				CreatePlayerScene.getInstance().DoCreatePlayer(true);
				
				SendQQRoleLoginMsgOneKey(QQBP.getInstance().OpenInfo.openId);
			}
			else
			{
				CreatePlayerScene.getInstance().DoCreatePlayer(false);
			}
		}
		
        /// <summary>
        /// Routes the create reply by publisher; on success, both paths end by sending a login
        /// again.
        /// </summary>
        public static void OnRoleCreate(Notification notify)
        {
			if (GameManager.publisher == Publisher.QQClient)
			{
				CreateRoleRcvQQ(notify);
			}
			else
			{
				CreateRoleRcvNoromal(notify);
			}
        }

        private static void CreateRoleRcvNoromal(Notification notify)
        {
            ByteMessage rcvMessage;
            if (MessageUtil.PackNormalMessage(out rcvMessage, notify))
            {
                string result = rcvMessage.readString();

                CreatePlayerScene.getInstance().DoCreatePlayer(true);
                
                // Reads the uid saved by SendRoleLoginMessage, so that send must have run earlier.
                // The re-login posts without the loading overload and reuses
                // GameManager.loginSubType.
                SendRoleLoginMessage(PlayerPrefs.GetString(GlobalConstant.PLAY_PREF_LOGIN_UID),"",false,GameManager.loginSubType);
                if (GameManager.publisher == Publisher.Mi)
                {
                    // The create reply string goes to the Mi SDK only after the re-login has been
                    // posted.
                    MiBP.getInstance().MiDataCreatePlayer(result);
                }
            }
            else
            {
                CreatePlayerScene.getInstance().DoCreatePlayer(false);
            }
        }

        private static void SendRoleStartMessage(string roleId)
        {
            Hashtable data = new Hashtable();

            data.Add("actId", CmdConstant.GameStart.ToString());
            data.Add("roleId", roleId);

            HttpClient.getInstance().post(data);
        }

        public static void OnGameStart(Notification notify)
        {

        }

        /// <summary>
        /// Requests a resource refresh. The optional callback is passed to post under
        /// CmdConstant.PlayerAsset and is retrieved later by OnPlayerAssetReflesh.
        /// </summary>
        public static void PlayerAssetRefresh(PlayerAssetRefleshCallbackDel callback = null)
        {
            Hashtable data = new Hashtable();

            data.Add("actId", CmdConstant.PlayerAsset);
            data.Add("userId", GameManager._Player.PlayerId);

            HttpClient.getInstance().post(data, CmdConstant.PlayerAsset, callback);
        }

        /// <summary>
        /// Applies the asset reply in this order: count pairs of item id and amount, then the
        /// stamina, fatigue and energy blocks, then the UI refresh, and finally the stored
        /// callback.
        /// </summary>
        public static void OnPlayerAssetReflesh(Notification notify)
        {
			

            ByteMessage rcvMessage = notify.GetBm();
            int count = rcvMessage.readArrLength();
            PlayerManager player = GameManager._Player;
            for (int i = 0; i < count; i++)
            {
				int itemId = rcvMessage.readInt();
				int itemNum = rcvMessage.readInt();
                player.HandlerPlayerAsset(itemId, itemNum);
            }
            MessagePackFactory.SyncStaminaData(rcvMessage);
            MessagePackFactory.SyncCoreFatigueData(rcvMessage);
            MessagePackFactory.SyncCoreEnergyData(rcvMessage);
            LuaCavManager.OnBGRefresh();

            GameManager._Player.CompleteOnResRcv();
            // The stored callback runs only when GetProtoState reports false for PlayerAsset and a
            // non-null parameter was saved; if no callback was passed at send time, nothing runs.
            if (!ProtoMsgCheckState.GetProtoState(CmdConstant.PlayerAsset))
            {
                object callback = ProtoMsgCheckState.GetParas(CmdConstant.PlayerAsset);
                if (callback != null)
                {
                    PlayerAssetRefleshCallbackDel refeshFunc = callback as PlayerAssetRefleshCallbackDel;
                    refeshFunc();
                    
                }
            }
        }

        public static void OnPlayerInfoReflesh(Notification notify)
        {
        }

        /// <summary>
        /// Parses one rabbit record: rabbit id, two avatar ints, an avatar list, an owned flag,
        /// then owner-specific or non-owner data. Each avatar starts unlocked with timeLeft -1, and
        /// its own byte decides which fields follow.
        /// </summary>
        private static RabbitInfo AnalyzeRabits(ByteMessage bm)
        {
            int rabbitId = bm.readInt();
            int avId = bm.readInt();
            int avTopId = bm.readInt();
            int avSpanCount = bm.readArrLength();

            RabbitInfo rabbitInfo = new RabbitInfo();
            rabbitInfo.Id = rabbitId;
			rabbitInfo.AvTopId = avTopId;
            RabbitAvInfo[] avArray = new RabbitAvInfo[avSpanCount];
            for (int i = 0; i < avSpanCount; i++)
            {
                avArray[i].avId = bm.readInt();
                avArray[i].timeLeft = -1;
                avArray[i].isUnLocked = true;
                avArray[i].isOwn = bm.readByte() == 1;
                // canTicketBuy comes from config, not from the stream: any nonzero
                // unlockTicketPrice allows ticket purchase.
                avArray[i].canTicketBuy = ConfigDataModel.getInstance().GetRabbitAv(avArray[i].avId).unlockTicketPrice != 0;

                // An owned avatar has a flag byte, followed by a long time limit if the flag is 1.
                // An unowned avatar has a flag byte with an optional long, an unlocked byte, and a
                // discount flag with optional discount data. For example, an unowned, locked,
                // undiscounted avatar with no timer reads bytes 0, 0, 0, 0 after its id.
                if (avArray[i].isOwn)
                {
                    if(bm.readByte()==1)
                    {
                        avArray[i].isTimeLimit = true;
                    avArray[i].timeLeft = bm.readLong();
                    }
                   
                }
                else
                {
                    if (bm.readByte() == 1)
                    {
                        avArray[i].timeLeft = bm.readLong();
                    }
                    avArray[i].isUnLocked = bm.readByte() == 1;
                    avArray[i].discount = new DiscountInfo();
                    avArray[i].discount.isDiscount = bm.readByte().ToBool();
                    if (avArray[i].discount.isDiscount)
                    {
                        avArray[i].discount.UnpackMsg(bm);
                    }
                }

            }
            rabbitInfo.SetAvList(avArray);
            rabbitInfo.IsOwn = bm.readByte() == 1;
            // Owned rabbits read base, level and skill-unlock data. Unowned rabbits get NowAvId 0,
            // read unlocked and discount fields first, and then read base and level.
            if (rabbitInfo.IsOwn)
            {
                MessagePackFactory.SyncRabbitBase(rabbitInfo, bm);
                MessagePackFactory.SyncRabbitLv(rabbitInfo, bm);
                rabbitInfo.SetSkillUnlockInfo(bm);
            }
            else
            {
                rabbitInfo.NowAvId = 0;
                rabbitInfo.IsUnlocked = bm.readByte() == 1;

                rabbitInfo.discount = new DiscountInfo();
                rabbitInfo.discount.isDiscount = bm.readByte().ToBool();
                if (rabbitInfo.discount.isDiscount)
                {
                    rabbitInfo.discount.UnpackMsg(bm);
                }

                MessagePackFactory.SyncRabbitBase(rabbitInfo, bm);
                MessagePackFactory.SyncRabbitLv(rabbitInfo, bm);
            }
            return rabbitInfo;
        }

        /// <summary>
        /// Rebuilds the chapter list: every configured chapter plus one dummy entry is added first,
        /// then each server entry is read into the chapter with the matching id.
        /// </summary>
        public static void OnLevelListRefresh(Notification notify)
        {
            ByteMessage rcvMessage = notify.GetBm();
            int count = rcvMessage.readArrLength();
            LevelInfoController.Clear();
            LevelInfoController controller = LevelInfoController.Instance;
            bool isVip = GameManager._Player.GetVip.IsVip;
            List<DataChapter> chapterList = ConfigDataModel.getInstance().GetChapterList();
            for (int i = 0, iLen = chapterList.Count; i < iLen; i++)
            {
                DataChapter dataChapter = chapterList[i];
                ChapterInfo chapterInfo = new ChapterInfo();
                chapterInfo.InitWithData(dataChapter);
                controller.AddChapterInfo(chapterInfo);
            }
            ChapterInfo dummyInfo = new ChapterInfo();
            dummyInfo.Dummy();
            controller.AddChapterInfo(dummyInfo);
            for (int i = 0; i < count; i++)
            {
                int chapterId = rcvMessage.readInt();
                ChapterInfo chapterInfo = controller.GetChapterInfo(chapterId);
                // An id with no registered chapter is still read into a new, unregistered
                // ChapterInfo so that the following entries stay aligned.
                if (chapterInfo == null)
                    chapterInfo = new ChapterInfo();
                chapterInfo.FillWithBm(rcvMessage);
                // Only the last server entry can become curChapter, and only if none is set yet;
                // with a count of 0 the loop is skipped and curChapter is untouched.
                if (i == count - 1)
                {
                    if (controller.curChapter == null)
                        controller.curChapter = chapterInfo;
                }
            }


        }

        public static void OnItemPackageRefresh(Notification notify)
        {
            ByteMessage rcvMessage = notify.GetBm();

            int count = rcvMessage.readArrLength();
            for (int i = 0; i < count; i++)
            {
                string itemId = rcvMessage.readString();
                int itemNum = rcvMessage.readInt();
                bool isNew = rcvMessage.readByte() == 1;
                int position = rcvMessage.readInt();
            }
        }
        

        /// <summary>
        /// Runs onLuaCallback if it is set and clears it afterwards, so each assignment fires at
        /// most once.
        /// </summary>
        static void OnLuaFunc()
        {
            if (onLuaCallback != null)
            {
                onLuaCallback();
            }

            onLuaCallback = null;
        }

        /// <summary>
        /// Rebuilds quests from a count of records followed by a pass-count byte, an
        /// achievement-done byte and a rookie-closed byte. The base status is cached after the
        /// content is initialized.
        /// </summary>
        public static void OnQuestListRcv(Notification notify)
        {
            ByteMessage rcvMessage = notify.GetBm();
            short count = rcvMessage.readArrLength();
            List<QuestServerInfo> infoList = new List<QuestServerInfo>();
            QuestInfoController.Clear();
            QuestInfoController controller = QuestInfoController.Instance;
            for (int i = 0; i < count; i++)
            {
                infoList.Add(MessagePackFactory.SynaQuestInfoBase(rcvMessage));
            }
            controller.InitQuestContent(infoList);
            byte passCount = rcvMessage.readByte();
            bool isAchDone = rcvMessage.readByte() == 1;
            bool isRookieClosed = rcvMessage.readByte() == 1;
            controller.CacheBaseStatus(passCount, isAchDone, isRookieClosed);
        }

        /// <summary>
        /// Uses the same fields as SendRoleLoginMessage's default branch, but with actId
        /// GameRelogin and no loginSubType, and always posts with the keyed overload. The uid is
        /// saved to PlayerPrefs and the player just as in the login send.
        /// </summary>
        public static void SendReloginMessage(string sdkUserId, string sessionId = "")
        {
            Hashtable data = new Hashtable();

            data.Add("actId", CmdConstant.GameRelogin.ToString());
            data.Add("deviceId", "abc");
            data.Add("loginType", (int)GameManager.publisher);
            data.Add("loginId", sdkUserId);
            data.Add("token", sessionId);
            data.Add("macId", "abc");
            data.Add("buildVer", GlobalConstant.CLIENT_BUILD);
            data.Add("luaVer", "222");
            data.Add("resVer", "333");

            LocationInfo curLocation = GameManager.getInstance().RefreshGPSInfo();
            data.Add("latitude", curLocation.latitude);
            data.Add("longitude", curLocation.longitude);

            HttpClient.getInstance().post(data, CmdConstant.GameRelogin, null);

            PlayerPrefs.SetString(GlobalConstant.PLAY_PREF_LOGIN_UID, sdkUserId);
            GameManager._Player.SdkUserId = sdkUserId;
            GameManager._Player.SdkSessionId = sessionId;
        }

        /// <summary>
        /// Reads a VIP level and, only when it is above 0, a cost record. Level 0 reads one int and
        /// sets the cost to 0; level 3 reads a second int.
        /// </summary>
        private static void RcvDataVip(ByteMessage bm)
        {
            int vipLv = bm.readInt();
            int costRecord = 0;
            if (vipLv > 0)
            {
                costRecord = bm.readInt();
            }
            GameManager._Player.GetVip.SetVip(vipLv, costRecord);
            
        }
        
        /// <summary>
        /// Mail block: a short count, then a type byte and an unread-count int for each entry. A
        /// count of 0 reads just the short.
        /// </summary>
        private static void RcvDataMail(ByteMessage bm)
        {
            short count = bm.readShort();
            for (int i = 0; i < count; i++)
            {
                MailListType mailType = (MailListType) bm.readByte();
                int noReadNum = bm.readInt();
                GameManager._Player.GetMail.SetNoReadNum(mailType, noReadNum,true);
            }
        }

        //重登建立消息
        public static void OnReloginRcv(Notification notify)
        {
            // Handles a reconnect reply. The result byte is read and the client is reset first;
            // then flags, share flags, endless data, VIP, mail, the blue-VIP byte and discounts
            // follow in that order.
            PlayerManager player = GameManager._Player;
            ByteMessage rcvMessage = notify.GetBm();
            byte result = rcvMessage.readByte();
            GameManager.ResetClient();
            player.flagInfo.UnpackLoginFRMsg(rcvMessage);
            bool isShared = rcvMessage.readByte().ToBool();
            bool isShareSocial = rcvMessage.readByte().ToBool();
            bool isShareDaily = rcvMessage.readByte().ToBool();

            player.IsShare = isShareSocial;
            player.IsDailyShare = isShareDaily;
            player.GetInvite().HasBox = isShared;

            int endlessKey = rcvMessage.readInt();
            bool isEndlessActive = rcvMessage.readByte().ToBool();

            player.SetEndlessKey(endlessKey);
            player.SetEndlessAct(isEndlessActive);

            RcvDataVip(rcvMessage);
            RcvDataMail(rcvMessage);

            byte blueVipRcv = rcvMessage.readByte();
            
            short rbtDiscountCount = rcvMessage.readShort();
            // RestAllRbtDiscount runs before the listed rabbit discounts are unpacked; each entry
            // names the rabbit by id.
            GameManager._Player.RestAllRbtDiscount();
            for (int i = 0; i < rbtDiscountCount; i++)
            {
                int rbtId = rcvMessage.readInt();
                RabbitInfo rbt = GameManager._Player.GetRabbit(rbtId);
                rbt.discount.UnpackMsg(rcvMessage);
            }

            // Avatar discounts carry only the avatar id; the owning rabbit is found through the
            // rabbitId that config stores for that avatar.
            short avDiscountCount = rcvMessage.readShort();
            for (int i = 0; i < avDiscountCount; i++)
            {
                int avId = rcvMessage.readInt();
                DataRabbitAvatar avData = ConfigDataModel.getInstance().GetRabbitAv(avId);
                RabbitInfo rbt = GameManager._Player.GetRabbit(avData.rabbitId);
                rbt.GetAvInfo(avId).discount.UnpackMsg(rcvMessage);
            }
        }

        /// <summary>
        /// PlayerName is set locally before any reply arrives; OnChangeName only updates the input
        /// UI and notifies Lua.
        /// </summary>
        public static void SendChangeNameMessage(string playerName)
        {
            Hashtable data = new Hashtable();

            data.Add("actId", CmdConstant.ChangeName.ToString());
            data.Add("userId", GameManager._Player.PlayerId);
            data.Add("newUserName", playerName);

            GameManager._Player.PlayerName = playerName;

            HttpClient.getInstance().post(data, CmdConstant.ChangeName, null);
        }

        /// <summary>
        /// On success, hides the name input and sends UpdatePlayerName to Lua; on failure, resets
        /// the input.
        /// </summary>
        public static void OnChangeName(Notification notify)
        {
            ByteMessage rcvMessage;
            if (MessageUtil.PackNormalMessage(out rcvMessage, notify))
            {
                UICreatePlayer.getInstance().HideInput();

                LuaCmdSender.SendLuaCommander(LuaCmdType.UpdatePlayerName);
            }
            else
            {
                UICreatePlayer.getInstance().ResetInput();
            }
        }
    }
