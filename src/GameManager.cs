using UnityEngine;
using System;
using System.Collections;
using LuaInterface;
using iLua;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using JalraVio;
using DG.Tweening;

public class GameManager : MonoBehaviour
{
    public const string LUA_PORTAL = "Global";
    public const string LUA_PORTAL_affix = LUA_PORTAL + ".lua";
    public static Publisher publisher;
    public static int publisherLua;
    public static LoginSubType loginSubType;
    public static int patchRandom = -1;
    public static string updateURL;
    public static string encKey = "1234567812345678";
    public static string encIV = "1234567812345678";
    public static ServerType serverType = ServerType.Normal;
    public static int serverTypeLua = 0;
#if UNITY_EDITOR || UNITY_ANDROID || UNITY_IPHONE || UNITY_QQPLAY
    /// <summary>
    /// 当前语言的简称 ch-cn,en-us...
    /// </summary>
    public static string languageShortName = "chs";
#else
    public static string languageShortName = "chs";
#endif
    public static float camScaleHeight = 1f;
    public static GraphicSetting graphicSetting;

    private LocationInfo _gpsInfo;

    private static PlayerManager _player;
    public static PlayerManager _Player
    {
        get { return _player; }
    }

    private static TimeManager _timer;
    public static TimeManager _Timer
    {
        get { return _timer; }
    }

    public float lastHttpTime;
    public float lastSocketTime;

    private static GameStateType _lastState = GameStateType.Game_Login;
    private static GameStateType _currState = GameStateType.Game_Login;
    private static GameStateType _targetState;

    public static GameStateType LastState
    {
        get { return _lastState; }
    }

    public static GameStateType CurrState
    {
        get { return _currState; }
    }

    //action on click popup window
    private static UIPopBase _popBase;
    private static UIHomelandBase _landBase;
    private static UIAidBase _aidBase;

    public ByteMessage lastRaceBm;
    public int lastRaceLevelId;
    public int newRaceId;
    public RaceType lastRaceType;
    public RacePlayerInfo restartYourRacePlayerInfo;
    /// <summary>
    /// for customing tank. while you click choose tank, but not enter race, last tank will previoud uplink to avoid mismatch between client and server.
    /// if no choose any tank then abort, this cached aera is useful.
    /// </summary>
    public int tmpChoosenCoreId = 0;

    private static bool isSceneDone = false;
    private static Action onSceneDone;
    private static bool isPlayerOnLine = false;
    public static bool isCheat = false;
    private float _pauseTime = 0;
    private static string targetScene = null;

    public GameManager()
    {

    }

    public static GameManager getInstance()
    {
        GameManager gameManager = Singleton.getInstance("GameManager") as GameManager;
        return gameManager;
    }

    public void ShowUITip(string langId)
    {
        string checkTip = ConfigDataModel.getInstance().GetBpWordById(langId);
        DynamicWin.ShowTips(checkTip);
    }

    public static void RegisterRwdPanel()
    {
        UnregisterRwdPanel();
        ResourceManager.ResisterRewardEvt(ShowFirstRechargeRwd);
    }

    public static void UnregisterRwdPanel()
    {
        ResourceManager.UnResisterRewardEvt(ShowFirstRechargeRwd);
    }

    private static void ShowFirstRechargeRwd(RewardLocalCollection collection)
    {
        DalsarexEventController.AddRewardInfoToPlan(collection, ExtensionFunction.GetLanguage("first_recharge_3"));
        GameManager.UnregisterRwdPanel();
    }

    public static void CopyStringToClipboard(String content)
    {
        MiBP.getInstance().CopyToClipboard(content);
    }

    public static void LoadLuaScript(string luaFullName)
    {
        LuaUnityInteraction.loadLua(luaFullName);
    }

    public static void SetServerModel(int modelType)
    {
    }

    #region Event Listeners

    //当任何地方的代码发送Http事件，都会派发到这个函数。这里用来监听从外部发来的Http事件
    private void InitHttpNotification()
    {
        NotificationDelegateCenter nc = NotificationDelegateCenter.getInstance();

        nc.AddObserver(CmdMessage.getCmd(CmdConstant.GamePrewarm), new OnNotificationDelegate(Message_Game.OnGamePrewarm));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.ENCRYPT_INFO), new OnNotificationDelegate(Message_Game.OnEncryptInfo));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.ServerTime), new OnNotificationDelegate(Message_Game.OnServerTimeRefresh));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.PayQQ), new OnNotificationDelegate(Message_Pay.OnQQpayRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.GameLogin), new OnNotificationDelegate(Message_Login.OnRoleLogin)); //角色登录
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.GameRelogin), new OnNotificationDelegate(Message_Login.OnReloginRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.PlayerAsset), new OnNotificationDelegate(Message_Login.OnPlayerAssetReflesh)); //更新资源
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.LevelList), new OnNotificationDelegate(Message_Login.OnLevelListRefresh));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.EquipPacket), new OnNotificationDelegate(Message_Item.OnEquipListRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.OnRaceCoreAsk), new OnNotificationDelegate(Message_Core.OnNitroBrokenRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.RoleCreate), new OnNotificationDelegate(Message_Login.OnRoleCreate));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.ChangeName), new OnNotificationDelegate(Message_Login.OnChangeName));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.RandomRoleName), new OnNotificationDelegate(Message_Login.OnRoleNameRandom));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.LevelEnter), new OnNotificationDelegate(Message_Level.OnLevelEnterRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.LevelResult), new OnNotificationDelegate(Message_Level.OnLevelResultRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.LevelShow), new OnNotificationDelegate(Message_Level.OnLevelShowRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.LevelShowResult), new OnNotificationDelegate(Message_Level.OnLevelShowResultRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.LevelRespawn), new OnNotificationDelegate(Message_Level.OnLevelRespawnRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.LevelPVERespawn), new OnNotificationDelegate(Message_Level.OnLevelPVERespawnRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.LevelRestart), new OnNotificationDelegate(Message_Level.OnLevelRestartRcv));
        //pvp
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.PVP_MATCH_RESULT), new OnNotificationDelegate(Message_Level.OnPVPMatchResult));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.PVP_OPP_RESULT_INFO), new OnNotificationDelegate(Message_Level.OnPVPOppResultInfo));
        //endless buddy
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.LevelEndlessFriend), new OnNotificationDelegate(Message_Level.OnLevelEndlessFriendRcv));
        //UFO
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.LEVEL_UFO), new OnNotificationDelegate(Message_Level.OnLevelUFORcv));

        nc.AddObserver(CmdMessage.getCmd(CmdConstant.TreasureMain), new OnNotificationDelegate(Message_Level.OnTreasureMainRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.TreasureChangeRabbit), new OnNotificationDelegate(Message_Level.OnTreasureChangeRabbitRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.TreasureChangeCore), new OnNotificationDelegate(Message_Level.OnTreasureChangeCoreRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.PieceMain), new OnNotificationDelegate(Message_Level.OnPieceMainRcv));

        nc.AddObserver(CmdMessage.getCmd(CmdConstant.ChapterFriend), new OnNotificationDelegate(Message_Level.OnChapterFriendListRcv));

        nc.AddObserver(CmdMessage.getCmd(CmdConstant.RaceItem_DATA), new OnNotificationDelegate(Message_Rank.OnRacePrepareDataRcv));

        nc.AddObserver(CmdMessage.getCmd(CmdConstant.RabbitUpgrade), new OnNotificationDelegate(Message_Rabbit.OnRabbitUpgradeRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.RabbutSummon), new OnNotificationDelegate(Message_Rabbit.OnRabbitPurchaseRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.RabbitGoRace), new OnNotificationDelegate(Message_Rabbit.OnRabbitGoRaceRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.RabbitAvPurchase), new OnNotificationDelegate(Message_Rabbit.OnRabbitAvPurchaseRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.RabbitDress), new OnNotificationDelegate(Message_Rabbit.OnRabbitDressRcv));


        nc.AddObserver(CmdMessage.getCmd(CmdConstant.RankList), new OnNotificationDelegate(Message_Rank.OnRankRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.InvtCode), new OnNotificationDelegate(Message_Quest.OnInvtCodeRcv));


        nc.AddObserver(CmdMessage.getCmd(CmdConstant.EquipUpgrade), new OnNotificationDelegate(Message_Item.OnUpgradeRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.EquipSell), new OnNotificationDelegate(Message_Item.OnSellRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.EquipDress), new OnNotificationDelegate(Message_Item.OnDressRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.EquipRemove), new OnNotificationDelegate(Message_Item.OnRemoveRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.ItemList), new OnNotificationDelegate(Message_Item.OnItemListRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.EquipForge), new OnNotificationDelegate(Message_Item.OnForgeRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.RewardList), new OnNotificationDelegate(Message_Item.OnRewardListRcv));

        nc.AddObserver(CmdMessage.getCmd(CmdConstant.GameUnlock), new OnNotificationDelegate(Message_Game.OnGameUnlock));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.GameAlert), new OnNotificationDelegate(Message_Game.OnGameAlert));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.QuestList), new OnNotificationDelegate(Message_Login.OnQuestListRcv));//任务列表
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.QuestRefresh), new OnNotificationDelegate(Message_Quest.OnQuestRefreshRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.QuestProcessPush), new OnNotificationDelegate(Message_Quest.OnQuestProcessBitchUpdate));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.AchieveReceive), new OnNotificationDelegate(Message_Quest.OnQuestReceiveRcvMessage));


        //排行榜
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.RacePrepareList), new OnNotificationDelegate(Message_Rank.OnRacePrepareRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.LadderShopList), new OnNotificationDelegate(Message_Rank.OnLadderShopListRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.LadderRank), new OnNotificationDelegate(Message_Rank.OnLadderRankRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.LadderRivalMatch), new OnNotificationDelegate(Message_Rank.OnLadderRivalMatchRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.LadderShopPurchase), new OnNotificationDelegate(Message_Rank.OnLadderShopPurchaseRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.RaceItemPurchase), new OnNotificationDelegate(Message_Rank.OnRaceItemPurchase));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.PvpPriceSearch), new OnNotificationDelegate(Message_Rank.OnPvpPriceRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.PvpPriceSearch_DATA), new OnNotificationDelegate(Message_Rank.OnPvpPriceDataRcv));

        nc.AddObserver(CmdMessage.getCmd(CmdConstant.PVP_MATCH_ENTER), new OnNotificationDelegate(Message_Pvp.OnPVPMatchEnter));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.PVP_MATCH_SUCCESS), new OnNotificationDelegate(Message_Pvp.OnPVPMatchSuccess));


        nc.AddObserver(CmdMessage.getCmd(CmdConstant.CheckInPush), new OnNotificationDelegate(Message_Quest.OnCheckInDataPushRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.CheckInReward), new OnNotificationDelegate(Message_Quest.OnCheckInRewardRcv));

        nc.AddObserver(CmdMessage.getCmd(CmdConstant.StorePurchase), new OnNotificationDelegate(Message_Game.OnStorePurchaseReceive));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.SystemUnlock), new OnNotificationDelegate(Message_Game.OnSystemUnlockRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.GuideStagePush), new OnNotificationDelegate(Message_Guide.OnGuideStageRcv));

        nc.AddObserver(CmdMessage.getCmd(CmdConstant.LevelFriendRank), new OnNotificationDelegate(Message_Level.OnLevelEnterRequestRcv));


        nc.AddObserver(CmdMessage.getCmd(CmdConstant.CoreList), new OnNotificationDelegate(Message_Core.OnNitroCoreListRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.CoreRepair), new OnNotificationDelegate(Message_Core.OnNitroRepairRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.CoreWear), new OnNotificationDelegate(Message_Core.OnNitroWearRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.CoreUpgrade), new OnNotificationDelegate(Message_Core.OnNitroUpgradeRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.CoreEnergyPurchase), new OnNotificationDelegate(Message_Core.OnNitroEnergyPurchaseRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.CoreEvolute), new OnNotificationDelegate(Message_Core.OnNitroEvoluteRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.CoreForge), new OnNotificationDelegate(Message_Core.OnNitroForgeRcv));

        nc.AddObserver(CmdMessage.getCmd(CmdConstant.CoreBuy), new OnNotificationDelegate(Message_Core.OnCoreBuy));

        nc.AddObserver(CmdMessage.getCmd(CmdConstant.LevelListOpen), new OnNotificationDelegate(Message_Level.OnLevelListOpenRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.LevelListOpen_DATA), new OnNotificationDelegate(Message_Level.OnLevelListOpenDataRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.LevelTreasure), new OnNotificationDelegate(Message_Level.OnLevelTreasureRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.LevelUnlockRegion), new OnNotificationDelegate(Message_Level.OnLevelRegionUnlockRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.LevelStarFriendRequest), new OnNotificationDelegate(Message_Level.OnLevelFriendRequestRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.LevelSweep), new OnNotificationDelegate(Message_Level.OnLevelSweepRcv));

        nc.AddObserver(CmdMessage.getCmd(CmdConstant.PlayerInfo), new OnNotificationDelegate(Message_Player.OnPlayerInfoRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.PlayerIcon), new OnNotificationDelegate(Message_Player.OnPlayerIconRcv));

        nc.AddObserver(CmdMessage.getCmd(CmdConstant.ServerPush), new OnNotificationDelegate(Message_Push.OnServerPushMessage));

        nc.AddObserver(CmdMessage.getCmd(CmdConstant.FriendLevelUnlock), new OnNotificationDelegate(Message_Level.OnLevelFriendUnlockRcv));

        nc.AddObserver(CmdMessage.getCmd(CmdConstant.LevelChanllageReset), new OnNotificationDelegate(Message_Level.OnLevelChallengeResetRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.DiamondStore), new OnNotificationDelegate(Message_Game.OnDimaondListRcv));

        //ladder treasure
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.LadderTreasure), new OnNotificationDelegate(Message_Rank.OnLadderTreasureRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.LadderRank_DATA), new OnNotificationDelegate(Message_Rank.OnLadderRankDataRcv));

        //friend
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.FriendList_DATA), new OnNotificationDelegate(Message_Friend.RcvFriendList));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.RecommendFriends_DATA), new OnNotificationDelegate(Message_Friend.RcvFriendRecommend));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.ApplyFriend_DATA), new OnNotificationDelegate(Message_Friend.RcvFriendApply));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.DeleteFriend_DATA), new OnNotificationDelegate(Message_Friend.RcvFriendDelete));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.ApplyVitFriend_DATA), new OnNotificationDelegate(Message_Friend.RcvFriendApplyVit));
		nc.AddObserver(CmdMessage.getCmd(CmdConstant.SYNC_FRIEND_LIST_DATA), new OnNotificationDelegate(Message_Friend.RcvSyncFriendList));
		
        //mail
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.MAIL_LIST), new OnNotificationDelegate(Message_Mail.RcvMaillList));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.APPLY_MAIL), new OnNotificationDelegate(Message_Mail.RcvApplyMail));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.GIVE_MAIL_AND_RECIVE), new OnNotificationDelegate(Message_Mail.RcvGiveAndRecive));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.RECIVE_MAIL_REWARD), new OnNotificationDelegate(Message_Mail.RcvReciveReward));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.APPLY_MAIL_PUSH), new OnNotificationDelegate(Message_Mail.RcvPushApplyMail));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.GIVE_VIT_MAIL), new OnNotificationDelegate(Message_Mail.RcvGiveVit));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.READ_MAIL), new OnNotificationDelegate(Message_Mail.RcvReadMail));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.SYSTEM_MAIL_PUSH), new OnNotificationDelegate(Message_Mail.RcvSysMailPush));
		nc.AddObserver(CmdMessage.getCmd(CmdConstant.UNLOCK_MAIL_PUSH), new OnNotificationDelegate(Message_Mail.RcvUnlockMail));
		nc.AddObserver(CmdMessage.getCmd(CmdConstant.UNLOCK_MAIL_REWARD), new OnNotificationDelegate(Message_Mail.RcvUnlockPush));
		

        //system notice
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.SYSTEM_NOTICE), new OnNotificationDelegate(Message_SysNotice.RcvGetSysNotice));

        //Traval
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.GET_TRAVAL), new OnNotificationDelegate(Message_Traval.RcvGetTraval));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.GET_END_TRAVAL), new OnNotificationDelegate(Message_Traval.RcvTravalGetFrdInfos));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.TRAVAL_BEGIN), new OnNotificationDelegate(Message_Traval.RcvTravalBegin));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.GET_POST_CARD), new OnNotificationDelegate(Message_Traval.RcvPostcard));

        //lottery
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.GET_LOTTERY), new OnNotificationDelegate(Message_Lottery.RcvGetLottery));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.BUY_LOTTERY), new OnNotificationDelegate(Message_Lottery.RcvBuyLottery));
        //vip
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.PLAYER_BUY_VIP), new OnNotificationDelegate(Message_Vip.RcvBuyVip));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.PLAYER_VIP_UP), new OnNotificationDelegate(Message_Vip.RcvVipUpgrade));


        //invite
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.GET_INVITE), new OnNotificationDelegate(Message_InvitationFriend.RcvGetInvite));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.INVITE_BOX_REWARD), new OnNotificationDelegate(Message_InvitationFriend.RcvBoxReward));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.INVITE_FRIEND_REPAY_VIT), new OnNotificationDelegate(Message_InvitationFriend.RcvRepay));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.GET_INVITE_REPAY_VIT), new OnNotificationDelegate(Message_InvitationFriend.RcvGetRepay));

        //Share
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.SHARE_FRIEND_OK), new OnNotificationDelegate(Message_Share.RcvShareOk));

        //pay
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.PayOrder), new OnNotificationDelegate(Message_Pay.OnPayOrderRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.PayResult), new OnNotificationDelegate(Message_Pay.OnPayResultRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.PaySMS), new OnNotificationDelegate(Message_Pay.OnPaySMSRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.PayApple), new OnNotificationDelegate(Message_Pay.OnPayAppStoreRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.GalleTecBilling), new OnNotificationDelegate(Message_Pay.OnPurchaseUpdate));

#if UNITY_WP8
		nc.AddObserver(CmdMessage.getCmd(CmdConstant.PayCMWap), new OnNotificationDelegate(Message_Pay.OnPaySMSRcv ));
#endif
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.QQ_GET_USER_INFO), new OnNotificationDelegate(QQBP.OnUserInfoRcv));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.QQ_IS_LOGIN), new OnNotificationDelegate(QQBP.OnIsLoginMsgRcv));
        //Mall
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.MallPurchase), new OnNotificationDelegate(Message_Mall.OnMallPurchase));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.MallTabInfo), new OnNotificationDelegate(Message_Mall.OnMallTabQuery));

        //MainShip
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.MainShipAni), new OnNotificationDelegate(Message_MainShip.RcvMainShipAni));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.PlayShipUseFault), new OnNotificationDelegate(Message_MainShip.RcvPlayShipAni));

        //QQcheckin
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.QQSignAward), new OnNotificationDelegate(Message_QQCheckIn.RcvSendQQCheckIn));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.QQSignState), new OnNotificationDelegate(Message_QQCheckIn.RcvPullRwd));

        //cake
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.GET_CAKE_INFO), new OnNotificationDelegate(Message_Cake.RcvGetCakeInfo));

        nc.AddObserver(CmdMessage.getCmd(CmdConstant.FRIEND_LIKE_PUSH), new OnNotificationDelegate(UIPlayerInfoExcute.RcvFriendLike));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.GIVE_FRIEND_LIKE_REWARD), new OnNotificationDelegate(Message_Friend.RcvFriendLikeReward));
        nc.AddObserver(CmdMessage.getCmd(CmdConstant.FRIEND_LIKE_GOT_REWARD), new OnNotificationDelegate(Message_Mail.RcvFriendLikeViaNotification));
    }
    #endregion

    #region PopWin
    public static UIAidBase AidWin
    {
        get
        {
            if (_aidBase == null)
            {
                GameObject g = LuaCavManager.CreateUIPrefab(UIRootType.AidWin);
                _aidBase = g.GetComponent<UIAidBase>();
            }
            return _aidBase;
        }
    }

    public static UIDynamicMsgExcute DynamicWin
    {
        get
        {
            if (_dynamic == null)
            {
                GameObject g = LuaCavManager.CreateUIPrefab(UIRootType.DynamicMessage);
                _dynamic = g.GetComponent<UIDynamicMsgExcute>();
                _dynamic.RenderView = true;
            }
            return _dynamic;
        }
    }

    public static void ClearAid()
    {
        if (_aidBase)
        {
            _aidBase.Clear();
        }
    }

    public static UIPopBase PopWin
    {
        get
        {
            if (_popBase == null)
            {
                GameObject g = LuaCavManager.CreateUIPrefab(UIRootType.PopWIn);
                _popBase = g.GetComponent<UIPopBase>();
            }
            return _popBase;
        }
    }

    public static void LoadBaseWin()
    {
        GameObject g = GameObject.Find("HomelandWin");
        _landBase = g.GetComponent<UIHomelandBase>();
    }

    public static UIHomelandBase HomelandWin
    {
        get
        {
            if (_landBase == null)
            {
                LoadBaseWin();
            }
            return _landBase;
        }
    }

    private static UIRookieGuideBase _guideBase;

    public static UIRookieGuideBase GuideWin
    {
        get
        {
            if (_guideBase == null)
            {
                GameObject g = LuaCavManager.CreateUIPrefab(UIRootType.RookieGuide);
                _guideBase = g.GetComponent<UIRookieGuideBase>();
                g.transform.SetRectParentFrame(PopWin.hang, true);
            }
            return _guideBase;
        }
    }

    public static void PushCavNode(UIRootType rType)
    {
        LuaCavManager.PushCavNode(rType);
    }

    public static void PushCavNode(UIRootType rType, object para)
    {
        LuaCavManager.PushCavNode(rType, para);
    }

    public static void PopCanvasBack(int num)
    {
        LuaCavManager.PopCavNode(num);
    }

    public static void PopCanvasBack(UIRootType rType)
    {
        LuaCavManager.PopCavNode(rType, null);
    }

    public static void PopCanvasBack(UIRootType rType, object func)
    {
        LuaCavManager.PopCavNode(rType, () =>
        {
            MessageUtil.OnLua(func);
        });
    }

    public static void PopCanvasBack(int num, object func)
    {
        LuaCavManager.PopCavNode(() =>
        {
            MessageUtil.OnLua(func);
        }, num);
    }

    public static void PushErrorMessage(LanguageConstantType constant, ResType resType)
    {
        LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateResErrorArg(resType, constant));
    }

    public static void PushErrorMessage(LanguageConstantType constant)
    {
        LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateErrorNorArg(constant));
    }

    /// <summary>
    /// 向当前显示的界面发送OnShow事件
    /// </summary>
    public static void SendCurrWndShowEvent()
    {
        GameManager.getInstance()._SendCurrWndShowEvent();
    }

    private void _SendCurrWndShowEvent()
    {
        StartCoroutine(YieldOnShowFrame());
    }

    /// <summary>
    /// 1.每次UIRootType.OnShow之前，都要确保所有UI元素已知
    /// </summary>
    /// <returns></returns>
    private IEnumerator YieldOnShowFrame()
    {
        yield return new WaitForEndOfFrame();//wait for frame compute unity_gui.root.childcount for get right Offset
        UIRootType rootType = LuaCavManager.GetCurrentCavType();
        GuideEventSender.SendCanvasOpenEvt(rootType);
    }

    public static UnityEngine.EventSystems.EventSystem CurrEvent
    {
        get
        {
            if (curr == null)
            {
                curr = EventSystem.current;
            }
            return curr;
        }
    }

    private static EventSystem curr;
    private static UIDynamicMsgExcute _dynamic;
    #endregion

    // 初始化并设置当前的语言环境,先判断plist是否已存在当前语言，如果存在则使用plist
    // 如果不存在则使用手机系统的语言，没有的语言则使用英文，
    public static void InitLanguage()
    {
        int language = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_LANGUAGE);

        if (language == 0)
        {
            int localLanguage = 1;

            switch (Application.systemLanguage)
            {
                case SystemLanguage.ChineseTraditional:
                    localLanguage = 2;
                    break;
                case SystemLanguage.Korean:
                    localLanguage = 4;
                    break;
                case SystemLanguage.Japanese:
                    localLanguage = 5;
                    break;
                default:
                    localLanguage = 3;
                    break;
            }
            PlayerPrefs.SetInt(GlobalConstant.PLAY_PREF_LANGUAGE, localLanguage);
            language = localLanguage;
        }
        language = language - 1;
        if (language < 0 || language >= GlobalConstant.LANG_ARR.Length)
        {
            language = 3;
        }
        languageShortName = GlobalConstant.LANG_ARR[language];
        ConfigDataModel.getInstance().InitLanguage();
    }

    public static void ShareResultOk()
    {
        _player.IsDailyShare = Message_Share.isTodayDailyShared();
        GalleTec.DebugLog("Share Result Ok! IsShare:" + _player.IsShare + " DailyShare:" + _player.IsDailyShare);
        switch (CurrState)
        {
            case GameStateType.Game_Homeland:
            case GameStateType.GameFight:
                if (!_player.IsShare)
                {
                    Message_Share.SendMessageShare(CmdConstant.SHARE_FRIEND_OK, Message_Share.FirstShareType.FirstShare);
                }
                else if (!_player.IsDailyShare)
                {
                    Message_Share.SendMessageShare(CmdConstant.SHARE_FRIEND_OK, Message_Share.FirstShareType.DailyShare);
                }
                break;
            default:
                break;
        }
    }

    public static void ShareFail()
    {
        DynamicWin.ShowTips(ConfigDataModel.getInstance().GetBpWordById("tip_share_display_3"));
    }

    public static void SetCurrState(GameStateType state)
    {
        _currState = state;
    }

    public static void FinishChangeScene()
    {
        isSceneDone = false;
        if (onSceneDone != null)
        {
            onSceneDone();
        }
    }

    private static Dictionary<GameStateType, string> iScenceMap = new Dictionary<GameStateType, string>()
	{
		{GameStateType.Game_Homeland,"Main"},
		{GameStateType.Game_Login,"GameLogin"},
		{GameStateType.GameFight,"GameDemo"},
		{GameStateType.Create_Player,"CreatePlayer"},
		{GameStateType.Game_Loading,"Loading"},
	};

    #region Unity Call
    private void Awake()
    {
        float currScreenRatio = Convert.ToSingle(Screen.width) / Screen.height;
        float designRatio = Convert.ToSingle(GlobalConstant.DESIGN_WIDTH) / GlobalConstant.DESIGN_HEIGHT;
        camScaleHeight = currScreenRatio / designRatio;

        _player = new PlayerManager();
        _timer = new TimeManager();

        LuaCmdSender.InitCmd();

        LuaUnityInteraction.init(BpUtil.LoadLuaSource);
        LoadLuaScript(GameManager.LUA_PORTAL_affix);
        LuaUnityInteraction.callLua("GameInit");//初始化后，才能用Lua完全接管UI系统
        CmdMessage.init();
        InitHttpNotification();

        graphicSetting = new GraphicSetting();
        graphicSetting.Init();
        StartCoroutine(StartGPS());
    }

    // Update is called once per frame
    private void Update()
    {
        if (isSceneDone && Application.loadedLevelName == SceneUtil.TARGET_SCENE)
        {
            FinishChangeScene();
        }
        _player.UpdateResData();
        NitroCoreInfoController.Instance.TickCoreFatigue();
        if (_Player.GetStamina().Tick())
        {
            if (CurrState == GameStateType.Game_Homeland)
            {
                LuaCavManager.OnBGRefresh(_player.GetStamina(), false);
            }
        }

        //heartbeat
        if (isPlayerOnLine)
        {
            float lateTime = Time.time - lastHttpTime;
            if (lateTime > 120)
            {
                Hashtable parms = new Hashtable();
                parms.Add("actId", CmdConstant.HeartHttp.ToString());
                parms.Add("userId", _Player.PlayerId);
                HttpClient.getInstance().post(parms);
            }

            if (SocketClient.GetInstance().IsConnected())
            {
                lateTime = Time.time - lastSocketTime;
                if (lateTime > 120)
                {
                    ByteMessage bm = new ByteMessage(CmdConstant.HeartSocket);
                    bm.writeString(_Player.PlayerId);
                    SocketClient.GetInstance().SendMessage(bm);
                }
            }
        }

#if UNITY_EDITOR || UNITY_WEBPLAYER
        if (Input.GetKeyDown(KeyCode.Escape) && !RookieGuideManager.Instance.IsRookieGuideShow())
#else
        if (Application.platform != RuntimePlatform.IPhonePlayer && Input.GetKeyDown(KeyCode.Escape) && !RookieGuideManager.Instance.IsRookieGuideShow())
#endif
        {
            if (publisher == Publisher.Mi)
            {
                MiBP.getInstance().ExitMi();
            }
            else if (publisher == Publisher.CM10086)
            {
                MiBP.getInstance().ExitCM();
            }
            else
            {
                if (LuaCavManager.canvasOrderList.Count > 0)
                {
                    LuaCavManager.PopCavNode(1);
                }
                else
                {
                    if (_currState == GameStateType.Game_Homeland)
                    {
                        string txt = ConfigDataModel.getInstance().GetBpWordById("tip_quit_game");
                        LuaCavManager.PushCavNode(UIRootType.TipMessage, MessageArgsFactory.CreateNormalConfirmArg(txt, () =>
                        {
                            Application.Quit();
                        }, null));
                    }
                    else if (_currState == GameStateType.GameFight)
                    {
                        if (UIRacePlayerController.Instance.IsPauseButtonVisible() && !UIRacePlayerController.Instance.IsPaused)
                        {
                            UIRacePlayerController.Instance.OnBtnPauseClick();
                        }
                        else
                        {
                            UIRacePlayerController.Instance.pauseModule.OnBtnResumeClick();
                        }
                    }
                    else
                    {
                        GameManager.PopCanvasBack(1);
                    }
                }
            }
        }
    }

    void LateUpdate()
    {
        RookieGuideManager.Instance.Excute();
    }

    void OnDestroy()
    {
        if (Singleton.IsCreatedInstance("NotificationDelegateCenter"))
        {
            NotificationDelegateCenter nc = NotificationDelegateCenter.getInstance();
            nc.ClearObserver();
        }
    }

    /// <summary>
    /// 这个函数只会在关闭时进入一次
    /// </summary>
    void OnApplicationQuit()
    {
        Message_Game.SendAppQuit(_currState);
        PlayerPrefs.Save();
    }

    private IEnumerator StartGPS()
    {
        if (!Input.location.isEnabledByUser)
        {
            yield break;
        }

        Input.location.Start(10, 10);

        int maxWait = 20;
        while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
        {
            yield return new WaitForSeconds(1);
            maxWait--;
        }

        if (maxWait < 1)
        {
            yield break;
        }

        if (Input.location.status == LocationServiceStatus.Failed)
        {
            yield break;
        }

        _gpsInfo = Input.location.lastData;
    }

    public LocationInfo RefreshGPSInfo()
    {
        _gpsInfo = Input.location.lastData;
        return _gpsInfo;
    }
    #endregion

    #region Change Scene
    public static UIRootType targetUI;
    public static List<Vector2> backToBgList = new List<Vector2>();

    public static void SetOnLineState(bool value)
    {
        isPlayerOnLine = value;
    }

    public static void ChangeSceneToLevel(bool isElite = false)
    {

        bool isbackToBg = false;
        if (RaceManager.getInstance().raceInfo.raceType == RaceType.Level)
        {
            int currLevelId = RaceManager.getInstance().raceInfo.dataLevel.levelId;
            if (RookieGuideManager.Instance.IsInGuideState)
            {
                RookieGuideManager rookie = RookieGuideManager.Instance;
                foreach (Vector2 key in backToBgList)
                {
                    if (currLevelId == (int)key.x && rookie.NextGuideStage == (int)key.y)
                    {
                        isbackToBg = true;
                    }
                }
            }

        }
        if (!isbackToBg)
        {
            DalsarexEventController.AddPlan(GuideType.WinLink, new LinkWndPara(UIRootType.Level, false));
            targetUI = UIRootType.Level;
        }
        int levelId = RaceManager.getInstance().raceInfo.dataLevel.levelId;
        JalraVio.GalleTec.DebugLog("ChangeSceneToLevel, levelId=" + levelId);
        if (levelId == 1005)
        {
            int val = PlayerPrefs.GetInt(JalraVio.GalleTec.PREF_LIKE);
            if (val < 1)
            {
                PlayerPrefs.SetInt(JalraVio.GalleTec.PREF_LIKE, 1);
                isPopGoToStoreUI = true;
            }
        }
        GameManager.ChangeScene(GameStateType.Game_Homeland, null);
    }

    private static bool haveWndLinkState = false;

    public static bool HaveWndLinkState
    {
        get
        {
            if (!haveWndLinkState)
            {
                haveWndLinkState = true;
                return true;
            }
            else
            {
                return false;
            }
        }
        set
        {
            haveWndLinkState = value;
        }
    }

    public static void ChangeScene(int type)
    {
        GameStateType sType = (GameStateType)type;
        ChangeScene(sType, null);
    }

    /// <summary>
    /// 1.如果是回到Homeland，清除当前引导
    /// </summary>
    /// <param name="type"></param>
    /// <param name="callback"></param>
    public static void ChangeScene(GameStateType type, Action callback = null)
    {
        if (_currState == GameStateType.Game_Homeland)
        {
            RookieGuideManager.Instance.ClearCurrGuide();
        }
        _currState = GameStateType.Game_Loading;
        _targetState = type;

        LuaCavManager.Clear();
        EffectObjectLoader.Clear();
        _landBase = null;
        _popBase = null;
        _dynamic = null;
        _aidBase = null;
        _guideBase = null;

        isSceneDone = true;
        SceneUtil.changeScene(iScenceMap[type]);
        if (callback == null)
        {
            onSceneDone = OnSceneChangeDone;
        }
        else
        {
            onSceneDone = callback;
        }
    }

    private static void OnSceneChangeDone()
    {
        _lastState = _currState;
        _currState = _targetState;
    }

    public void ChangeSceneDelay(float delay, GameStateType type, Action callback = null)
    {
        StartCoroutine(ChangeSceneCoroutine(delay, type, callback));
    }

    private IEnumerator ChangeSceneCoroutine(float delay, GameStateType type, Action callback = null)
    {
        yield return new WaitForSeconds(delay);

        ChangeScene(type, callback);
    }

    public static bool IsSceneDone
    {
        get
        {
            return isSceneDone;
        }
    }
    #endregion

    public static void ShowPopGuide(int guideId)
    {
        LuaCavManager.PushCavNode(UIRootType.PopGuide, guideId);
    }

    public static void ShowLoginFirstPopWnd()
    {
        if (FlagShowFirstPopWin && !RookieGuideManager.Instance.IsInGuideState)
        {
            FlagShowFirstPopWin = false;
            if (LuaCavManager.orderLength == 0)
            {
                if (CheckInManager.Mgr.CurrentDayState)
                {
                    DynamicWin.DisplaySecondLayer(true);
                    GalleTec.QuerySignInInfo(OnSignIn, true);
                }
                else
                {
                    isCheckingSignIn = false;
                    LuaCavManager.PushCavNode(UIRootType.PopSysNotice, "1");
                }
            }
        }
        else
        {
            isCheckingSignIn = false;
        }
    }

    private static void OnSignIn(bool isSuccess, object userData)
    {
        isCheckingSignIn = false;
        DynamicWin.CloseLoadingModule();
        if (isSuccess)
        {
            GalleTec.DailySignInInfo info = GalleTec.GetDailySignInInfo();
            if (info.canSign)
            {
                LuaCavManager.PushCavNode(UIRootType.SignIn);
            }
            else
            {
                LuaCavManager.PushCavNode(UIRootType.PopSysNotice, "1");
            }
        }
        else
        {
            LuaCavManager.PushCavNode(UIRootType.PopSysNotice, "1");
        }
    }

    #region Reconnect Mechanise

    public static bool FlagFirstLogin = true;

    public static bool FlagShowFirstPopWin = true;

    public static bool isPopGoToStoreUI = false;

    public static bool isCheckingSignIn = true;

    public static string SERVER_PVP_IP = "192.168.8.19";
    public static int SERVER_PVP_TCP_PORT = 16112;
    public static int SERVER_PVP_UDP_PORT = 16222;

    //Clear Unity LifeCycle Sataic Variables  Like IsSystemunlisted
    public static void StaticClear()
    {
        FlagFirstLogin = false;
    }

    public void StartSocket(ByteMessage bm)
    {
        StartCoroutine(CheckIsConnected(bm));
    }

    private IEnumerator CheckIsConnected(ByteMessage bm)
    {
        while (true)
        {
            yield return new WaitForSeconds(0.3f);
            if (SocketClient.GetInstance().IsConnected())
            {
                SocketDispatcher.getInstance().StartDispatch();
                if (bm != null)
                {
                    SocketClient.GetInstance().SendMessage(bm);
                }
                break;
            }
        }
    }
    #endregion

    #region Timer
    public void CallDelayAction(float delay, Action callBefore, Action callAfter)
    {
        StartCoroutine(YieldCallAction(delay, callBefore, callAfter));
    }

    public void CallDelayAction(float delay, Action callback)
    {
        StartCoroutine(YieldCallAction(delay, null, callback));
    }

    public void CallLuaDelayAction(float delay, object luaFunc)
    {
        StartCoroutine(YieldCallAction(delay, null, () =>
        {
            LuaCmdSender.OnLua(luaFunc);
        }));
    }

    private IEnumerator YieldCallAction(float delay, Action callBefore, Action callAfter)
    {
        if (callBefore != null)
        {
            callBefore();
        }
        yield return new WaitForSeconds(delay);
        if (callAfter != null)
        {
            callAfter();
        }
    }
    #endregion

    #region UI
    public static void OpenUpdateURL()
    {
        Application.OpenURL(GameManager.updateURL);
    }
    #endregion

    #region Error Handle

    public static void ReconnectServer()
    {
        DynamicWin.CloseLoadingModule();
        if (Singleton.IsCreatedInstance("TaskProtoMgr"))
        {
            Singleton.Content.RemoveInstance("TaskProtoMgr");
        }
        Message_Game.SendGamePrewarm();
    }

    public static void ResetClient()
    {
        _player.RestModelFlag();
    }

    public static void QuitApp()
    {
        SetOnLineState(false);
        GameManager.ChangeScene(GameStateType.Game_Login);
        Singleton.Content.ClearAllInstance();
        ShareBP.Clean();
        MiBP.Clean();
        GalleTecPush.Clean();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            _pauseTime = Time.realtimeSinceStartup;
            if (_currState == GameStateType.GameFight)
            {
                RaceManager.getInstance().PauseRace4App();
            }
            Message_Game.SendAppPause(_currState);
            if (publisher == Publisher.Mi)
            {
                MiBP.getInstance().MiDataOnPause();
            }
            GalleTec.EventLog("GAME_QUIT");
        }
    }

    void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {
            Debug.Log("_pauseTime=" + _pauseTime);
            if (_pauseTime == 0)
            {
                return;
            }
            _player.GetStamina().SyncStaminaFromClt();
            Message_Game.SendAppResume(_currState);
            float s = Time.realtimeSinceStartup - _pauseTime;
            Debug.Log("diff=" + s);
            if (_currState == GameStateType.Game_Homeland || _currState == GameStateType.GameFight)
            {
                if (s >= 180)
                {
                    string accId = _Player.SdkUserId;
                    string accSid = _Player.SdkSessionId;
                    Message_Login.SendReloginMessage(accId, accSid);
                }
            }
            _pauseTime = 0;
            if (publisher == Publisher.Mi)
            {
                MiBP.getInstance().MiDataOnResume();
            }
            GalleTecPush.getInstance().CleanNotification();
            GalleTec.EventLog("GAME_RESUME");
        }
        else
        {
            GalleTecPush.getInstance().Init();
        }
    }

    public static void Cheat0Quit()
    {
        if (!isCheat)
        {
            Message_Game.SendCheatRecord(_currState, 0);
            isCheat = true;
            MessageServerError errorWin = MessageArgsFactory.CreateSrvErrorArg("tip_cheat_error0", QuitApp);
            DynamicWin.ShowServerModule(errorWin);
            CurrEvent.enabled = true;
        }
    }

    public static void Cheat1Quit()
    {
        if (!isCheat)
        {
            Message_Game.SendCheatRecord(_currState, 1);
            isCheat = true;
            MessageServerError errorWin = MessageArgsFactory.CreateSrvErrorArg("tip_cheat_error1", QuitApp);
            DynamicWin.ShowServerModule(errorWin);
            CurrEvent.enabled = true;
        }
    }
    #endregion
}
