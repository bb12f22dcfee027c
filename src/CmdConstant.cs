/// <summary>
/// Holds the numeric ids of every server request and push, plus a few int race-target and result
/// codes and some string field names. CmdMessage.init reflects over all public Int16 fields here,
/// const or static, and maps each value to "do" plus the field name. Each short declared here
/// therefore becomes a handler name, while int and string fields never enter that table. When two
/// short fields share a value, only one of their names stays in the table.
/// </summary>
public class CmdConstant
{
	/// <summary>
	/// CoreBuy and OnBuyCore at the end reuse this value, so three short names share 8109.
	/// </summary>
	public const short NitroCoreBuy = 8109;

	/// <summary>
	/// Race-target codes are int, so CmdMessage never maps them; they run 1 to 10 and 17 to 21,
	/// with 200 set apart as RACE_TARGET_RACE_ITEM_BASE.
	/// </summary>
	public const int RACE_TARGET_RUNTIME = 1;

	public const int RACE_TARGET_NITRO_DURATION = 2;

	public const int RACE_TARGET_CURVE_PERFECT = 3;

	public const int RACE_TARGET_AIRSLIDE_COUNT = 4;

	public const int RACE_TARGET_SCORE = 5;

	public const int RACE_TARGET_RANK = 6;

	public const int RACE_TARGET_COMBO_COUNT = 7;

	public const int RACE_TARGET_PERFECT_COUNT = 8;

	public const int RACE_TARGET_COOL_COUNT = 9;

	public const int RACE_TARGET_HP = 10;

	public const int RACE_TARGET_RACE_ITEM_BASE = 200;

	public const int RACE_TARGET_JUMP_WITH_SHOE = 17;

	public const int RACE_TARGET_BIG_MARIO = 18;

	public const int RACE_TARGET_TOP_SPEED = 19;

	public const int RACE_TARGET_FIRE_CIRCLE = 20;

	public const int RACE_TARGET_REMAIN_TIME = 21;

	/// <summary>
	/// Friend ids. The const shorts from here to GetCakeInfo are what the alias block at the end
	/// refers to, since a const can only be initialised from another const.
	/// </summary>
	public const short ApplyFriendList = 5001;

	public const short FriendReCommend = 5002;

	public const short FriendAdd = 5003;

	public const short FriendDel = 5004;

	public const short FriendApplyVit = 5013;

	public const short SyncFriendList = 5014;

	public const short FriendLike = 5019;

	public const short FriendLikeReward = 5020;

	public const short FriendLikeViaNotification = 5021;

	/// <summary>
	/// Mail ids are not in numeric order: MailRead 5012 comes before MailSystem 5011, and 5016 is
	/// LevelStarFriendRequest further down.
	/// </summary>
	public const short MailList = 5005;

	public const short MailYesOrNo = 5006;

	public const short MailGiveOrRecive = 5007;

	public const short MailReciveReward = 5008;

	public const short MailAddFriend = 5009;

	public const short MailGiveVit = 5010;

	public const short MailRead = 5012;

	public const short MailSystem = 5011;

	public const short MailFrdUnlock = 5017;

	public const short MailUnlockPush = 5018;

	public const short SystemNoticeGet = 9996;

	/// <summary>
	/// Travel ids 5101 to 5104 sit between the mail and lottery blocks.
	/// </summary>
	public const short GetTraval = 5101;

	public const short TravalGetFrdInfos = 5102;

	public const short TravalBegin = 5103;

	public const short TravalGetPostcard = 5104;

	public const short GetLottery = 5200;

	public const short BuyLottery = 5201;

	/// <summary>
	/// VIP ids 1010 and 1011 fall among the player ids in the 1000s declared further down.
	/// </summary>
	public const short BuyVip = 1010;

	public const short VipLvUp = 1011;

	/// <summary>
	/// Invite ids run 6300 to 6305 and skip 6303.
	/// </summary>
	public const short GetInviteFrd = 6300;

	public const short InviteGetReward = 6301;

	public const short InviteRepay = 6302;

	public const short InviteGetRepay = 6304;

	public const short ShareOk = 6305;

	/// <summary>
	/// These two are reused below as QQSignAward and QQSignState respectively.
	/// </summary>
	public const short QQCheckInEnter = 1015;

	public const short QQCheckInGetRwd = 1016;

	public const short SyncMainShipAni = 3026;

	public const short PlayMainShipAni = 3027;

	public const short GetCakeInfo = 3032;

	/// <summary>
	/// Result codes are static int, not short, so they stay out of CMD_TABLE; there is no code 2.
	/// </summary>
	public static int CMD_RESULT_FAIL = 0;

	public static int CMD_RESULT_SUCCESS = 1;

	public static int CMD_RESULT_ALREADY_DONE = 3;

	public static int CMD_RESULT_ERROR = 4;

	/// <summary>
	/// From here on the ids are static rather than const, so they can be reassigned at run time.
	/// init reads whatever value each holds when it runs, so later changes do not reach CMD_TABLE.
	/// </summary>
	public static short RACE_START = 3017;

	public static short RACE_RUN = 3018;

	public static short APP_PAUSE = 3019;

	public static short APP_RESUME = 3020;

	public static short APP_QUIT = 3021;

	public static short RESUME_RUN = 3022;

	/// <summary>
	/// PVP ids fill 7001 to 7014, with 7018 outside that run; PVP_SCENE_LOADED (7002) is listed
	/// after PVP_MATCH_SUCCESS (7003).
	/// </summary>
	public static short PVP_MATCH_ENTER = 7001;

	public static short PVP_MATCH_SUCCESS = 7003;

	public static short PVP_SCENE_LOADED = 7002;

	public static short PVP_START = 7004;

	public static short PVP_SYNC_ACT = 7005;

	public static short PVP_EXIT = 7006;

	public static short PVP_KICKOUT = 7007;

	public static short PVP_MATCH_RESULT = 7008;

	public static short PvpPriceSearch = 7009;

	public static short PvpPriceSearch_DATA = 7018;

	public static short PVP_OPP_RESULT_INFO = 7010;

	public static short PVP_SYNC_UPDATE = 7011;

	public static short PVP_SERVER_TIME = 7012;

	public static short LEVEL_UFO = 7013;

	public static short PVP_SYNC_UDP_INIT = 7014;

	/// <summary>
	/// Player and role ids run 1000 to 1014; RandomRoleName (1002) is listed before RoleCreate
	/// (1001).
	/// </summary>
	public static short RandomRoleName = 1002;

	public static short RoleCreate = 1001;

	public static short ChangeName = 1014;

	public static short GameLogin = 1000;

	/// <summary>
	/// 10004 sits among the payment ids further down (10000 to 10006), not beside GameLogin.
	/// </summary>
	public static short GameRelogin = 10004;

	public static short PlayerAsset = 2000;

	public static short EquipPacket = 2010;

	public static short GameStart = 3;

	public static short GameVersion = 5;

	public static short RabbitDress = 1006;

	public static short UserIdGen = 34;

	public static short RabbitUpgrade = 1003;

	public static short RabbutSummon = 1004;

	public static short RabbitGoRace = 1005;

	public static short RabbitAvPurchase = 1007;

	/// <summary>
	/// Level ids mostly fall in 3000 to 3033 and share that range with RACE_START to RESUME_RUN
	/// (3017 to 3022) above.
	/// </summary>
	public static short LevelList = 3000;

	public static short LevelEnter = 3001;

	public static short LevelResult = 3002;

	public static short LevelRespawn = 3004;

	public static short LevelEndlessFriend = 3006;

	public static short LevelFriendRank = 3007;

	public static short LevelListOpen = 3010;

	/// <summary>
	/// These _DATA names, like PvpPriceSearch_DATA, LadderRank_DATA and RaceItem_DATA, have values
	/// of their own, unlike the alias block at the end.
	/// </summary>
	public static short LevelListOpen_DATA = 3015;

	public static short LevelTreasure = 3011;

	public static short LevelUnlockRegion = 3012;

	public static short LevelChanllageReset = 3013;

	public static short LevelRestart = 3014;

	public static short LevelStarFriendRequest = 5016;

	public static short LevelSweep = 3008;

	public static short LevelPVERespawn = 3025;

	public static short LevelShow = 3023;

	public static short LevelShowResult = 3024;

	public static short TreasureMain = 3028;

	public static short TreasureChangeRabbit = 3029;

	public static short TreasureChangeCore = 3030;

	public static short PieceMain = 3031;

	public static short ChapterFriend = 3033;

	public static short ItemList = 2020;

	public static short EquipDress = 2012;

	public static short EquipRemove = 2013;

	public static short EquipSell = 2014;

	public static short EquipUpgrade = 2011;

	public static short EquipForge = 2015;

	public static short ClearNewStatus = 8001;

	public static short RewardList = 5000;

	public static short GameUnlock = 8000;

	public static short RankList = 3003;

	public static short OnRaceCoreAsk = 3016;

	public static short DiamondStore = 2001;

	public static short QuestRefresh = 4002;

	public static short AchieveReceive = 4003;

	public static short QuestList = 4000;

	public static short QuestProcessPush = 4001;

	public static short CheckInPush = 6100;

	public static short CheckInReward = 6101;

	public static short StorePurchase = 6200;

	public static short SystemUnlock = 6201;

	public static short InvtCode = 8200;

	public static short LadderShopList = 6000;

	public static short LadderRank = 6001;

	public static short LadderRank_DATA = 6005;

	public static short RacePrepareList = 8002;

	public static short RaceItemPurchase = 8003;

	public static short LadderRivalMatch = 6002;

	public static short LadderShopPurchase = 6003;

	public static short LadderTreasure = 6004;

	public static short PlayerInfo = 1008;

	public static short PlayerIcon = 1009;

	public static short GuideComplete = 8011;

	public static short GuideStagePush = 8010;

	/// <summary>
	/// Core ids 8100 to 8107 continue with RaceItem_DATA (8108) and the const NitroCoreBuy (8109).
	/// </summary>
	public static short CoreList = 8100;

	public static short CoreUpgrade = 8101;

	public static short CoreWear = 8102;

	public static short CoreUnload = 8103;

	public static short CoreEnergyPurchase = 8104;

	public static short CoreForge = 8105;

	public static short CoreRepair = 8106;

	public static short CoreEvolute = 8107;

	/// <summary>
	/// System and server ids sit in 9992 to 9999, with SystemNoticeGet (9996) declared near the
	/// top.
	/// </summary>
	public static short ServerPush = 9995;

	public static short PayOrder = 10000;

	public static short PayResult = 10001;

	public static short PayApple = 10002;

	public static short PaySMS = 10003;

	public static short PayQQ = 10005;

	public static short GalleTecBilling = 10006;

	public static short GameAlert = 9000;

	public static short GameException = 9001;

	public static short CHEAT_RECORD = 9993;

	/// <summary>
	/// HttpClient.post compares the actId form field with this value's text to spot heartbeat posts
	/// and skip their callback.
	/// </summary>
	public static short HeartHttp = 9999;

	public static short ServerTime = 9998;

	public static short HeartSocket = 9997;

	public static short GamePrewarm = 9994;

	public static short ENCRYPT_INFO = 9992;

	public static short RaceItem_DATA = 8108;

	public static short MallTabInfo = 2002;

	public static short MallPurchase = 2003;

	/// <summary>
	/// A string, so CmdMessage skips it.
	/// </summary>
	public static string RACE_TARGET_PREFIX = "race_target_";

	public static short FriendLevelUnlock = 3009;

	public static short QQ_GET_USER_INFO = 1012;

	public static short QQ_IS_LOGIN = 1013;

	// Form field names of every request.
	public const string STR_ACTID = "actId";

	public const string STR_USERID = "userId";

	// Names the handlers are registered under. Each is the id of the request it answers (or of the
	// push it reads), so it shares its value with the name above; CmdMessage maps a value to one
	// handler name, and registration and dispatch both go through that value.
	public const short FriendList_DATA = ApplyFriendList;

	public const short RecommendFriends_DATA = FriendReCommend;

	public const short ApplyFriend_DATA = FriendAdd;

	public const short DeleteFriend_DATA = FriendDel;

	public const short ApplyVitFriend_DATA = FriendApplyVit;

	public const short SYNC_FRIEND_LIST_DATA = SyncFriendList;

	public const short FRIEND_LIKE_PUSH = FriendLike;

	public const short GIVE_FRIEND_LIKE_REWARD = FriendLikeReward;

	public const short FRIEND_LIKE_GOT_REWARD = FriendLikeViaNotification;

	public const short MAIL_LIST = MailList;

	public const short APPLY_MAIL = MailYesOrNo;

	public const short GIVE_MAIL_AND_RECIVE = MailGiveOrRecive;

	public const short RECIVE_MAIL_REWARD = MailReciveReward;

	public const short APPLY_MAIL_PUSH = MailAddFriend;

	public const short GIVE_VIT_MAIL = MailGiveVit;

	public const short SYSTEM_MAIL_PUSH = MailSystem;

	public const short READ_MAIL = MailRead;

	// The reply to the unlock-mail operation (Message_Mail.RcvUnlockMail).
	public const short UNLOCK_MAIL_PUSH = MailFrdUnlock;

	// The pushed unlock-request mail (Message_Mail.RcvUnlockPush).
	public const short UNLOCK_MAIL_REWARD = MailUnlockPush;

	public const short SYSTEM_NOTICE = SystemNoticeGet;

	public const short GET_TRAVAL = GetTraval;

	public const short GET_END_TRAVAL = TravalGetFrdInfos;

	public const short TRAVAL_BEGIN = TravalBegin;

	public const short GET_POST_CARD = TravalGetPostcard;

	public const short GET_LOTTERY = GetLottery;

	public const short BUY_LOTTERY = BuyLottery;

	public const short PLAYER_BUY_VIP = BuyVip;

	public const short PLAYER_VIP_UP = VipLvUp;

	public const short GET_INVITE = GetInviteFrd;

	public const short INVITE_BOX_REWARD = InviteGetReward;

	public const short INVITE_FRIEND_REPAY_VIT = InviteRepay;

	public const short GET_INVITE_REPAY_VIT = InviteGetRepay;

	public const short SHARE_FRIEND_OK = ShareOk;

	public const short MainShipAni = SyncMainShipAni;

	public const short PlayShipUseFault = PlayMainShipAni;

	public const short QQSignAward = QQCheckInEnter;

	public const short QQSignState = QQCheckInGetRwd;

	public const short GET_CAKE_INFO = GetCakeInfo;

	/// <summary>
	/// Reuses GetCakeInfo (3032), the same value as GET_CAKE_INFO, so only one of these two names
	/// can be the handler name for 3032.
	/// </summary>
	public const short SYS_RACE_MATCH_APPLY = GetCakeInfo;

	/// <summary>
	/// CoreBuy and OnBuyCore both reuse NitroCoreBuy (8109), giving three short fields one value
	/// and one surviving handler name.
	/// </summary>
	public const short CoreBuy = NitroCoreBuy;

	public const short OnBuyCore = NitroCoreBuy;
}
