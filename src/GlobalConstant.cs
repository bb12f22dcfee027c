/*
 * Holds game-wide settings and lookup tables as static fields, plus small data types that are
 * filled from ByteMessage reads or passed to Lua-facing UI code. GlobalConstant is the shared
 * store: its const and readonly members are fixed, but its other statics are ordinary mutable
 * fields that any code can reassign. PlayerFlagInfo, PlayerSelfRaceInfo and PlayerOtherRaceInfo
 * each read their fields from a ByteMessage in one fixed order, so that order must match the
 * layout of the incoming message. The remaining structs and classes only bundle constructor
 * arguments into fields.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Members mix compile-time const values, static readonly values fixed after type initialization,
/// and plain static fields that stay writable at runtime.
/// </summary>
public class GlobalConstant {

	public const int NitroTriggerStorage = 60;
	public const float staminaMoveTotalTime = 1.8f;
	public const float rivalMatchLeastTime = 1f;
	public const float SCREEN_MODEL_DRAG_WIDTH = 200f;
	public const float SCREEN_MODEL_DRAG_HEIGHT = 300f;
	public const int GUIDE_MAX_STAGE_COUNT = 13;
	public const string SysMailTitleHead = "msg_mail_title_";
	public const string SysMailContentHead = "msg_mail_content_";
	public const string CoreFrameWithLvPath = "Frame/Core/core_frame_lv";
	public const string CoreFrameNoLvPath = "Frame/Core/core_frame";

	public static string CLIENT_VER = "v1.1.2";
	public static int Defult_Build = 31;
	public static int Client_Build_QQ = 31;
	/// <summary>
	/// Static initializers run in textual order, so Defult_Build is already 31 here and
	/// CLIENT_BUILD starts at 31; later assignments to Defult_Build do not change CLIENT_BUILD.
	/// </summary>
	public static int CLIENT_BUILD = Defult_Build;

	public static string[] LANG_ARR = new string[] { "chs", "cht", "eng", "kr", "jp" };

	public static int DESIGN_WIDTH = 1136;
	public static int DESIGN_HEIGHT = 640;

	public static string SERVER_LOCAL = "http://192.168.8.19:9080/gameserver";
	public static string SERVER_DEFAULT = "http://appstore.game.example/gameserver";
	public static string SERVER_DEFAULT_GALLETEC = "http://web.publisher.example:8080/gameserver";
	public static string SERVER_DEFAULT_QQ = "http://cloud.game.example/gameserver";
	public static string GALLETEC_IMG_SERVER = "http://img.publisher.example/Image/Game/Generator";

	public static bool INIT_BUGLY_DONE = false;
	public static int SERVER_TIMEOUT = 20;
	public static int LOGIN_NEW_PLAYER = 2;
	public static int LOGIN_OK = 1;

	public static int LAYER_DEFAULT = 0;
	public static int LAYER_DP_CARD = 9;
	public static int LAYER_TOP_3D = 10;

	/// <summary>
	/// A y offset of 5000 lies far beyond the 640-unit DESIGN_HEIGHT.
	/// </summary>
	public static readonly Vector2 AnchoredHidenPosition = new Vector2(0f, 5000f);
	public static readonly float ItemFadeDuration = 0.3f;
	public static readonly float ItemFadeDelta = 0.1f;
	public static readonly float ItemOriginPos = 500f;
	public static readonly int ItemDefaultEaseType = 2;

	/// <summary>
	/// Index 0 is "NONE", so the grade letters sit at indices 1 to 5, one above their positions in
	/// the five-entry C-to-SS arrays IconSplitBgPaths and RabbitStarPaths.
	/// </summary>
	public static string[] EquipUnlockConditionStrs = new string[] { "NONE", "C", "B", "A", "S", "SS" };

	/// <summary>
	/// Five rows of three paths each; rows 3 and 4 repeat row 0's friend sprites, and a lookup
	/// needs a row below 5 and a column below 3.
	/// </summary>
	public static readonly string[][] RankMetalSpritePath = new string[][] {
		new string[] { "Rank/friend_1", "Rank/friend_2", "Rank/friend_3" },
		new string[] { "Rank/world_1", "Rank/world_2", "Rank/world_3" },
		new string[] { "Rank/ladder_1", "Rank/ladder_2", "Rank/ladder_3" },
		new string[] { "Rank/friend_1", "Rank/friend_2", "Rank/friend_3" },
		new string[] { "Rank/friend_1", "Rank/friend_2", "Rank/friend_3" }
	};

	public static readonly string[] IconSplitBgPaths = new string[] {
		"Frame/EquipSplit/quality_split_bg_c",
		"Frame/EquipSplit/quality_split_bg_b",
		"Frame/EquipSplit/quality_split_bg_a",
		"Frame/EquipSplit/quality_split_bg_s",
		"Frame/EquipSplit/quality_split_bg_ss"
	};

	/// <summary>
	/// Only four entries, so valid indices run from 0 to 3.
	/// </summary>
	public static readonly string[] IconAvFramePaths = new string[] {
		"Frame/Av/icon_avat_bg_1",
		"Frame/Av/icon_avat_bg_2",
		"Frame/Av/icon_avat_bg_3",
		"Frame/Av/icon_avat_bg_4"
	};

	public static readonly string[] RabbitTypePaths = new string[] { "tip_char_speed", "tip_char_skill", "tip_char_strong" };
	public static readonly string[] RabbitStarPaths = new string[] { "Char_Star_C", "Char_Star_B", "Char_Star_A", "Char_Star_S", "Char_Star_SS" };

	public static readonly string PlayerIconFolder = "Icon/Player/";
	/// <summary>
	/// Names "1" to "8" as strings, so index 0 holds "1".
	/// </summary>
	public static readonly string[] PlayerLocalIconPath = new string[] { "1", "2", "3", "4", "5", "6", "7", "8" };

	public static string TARGET_SCENE;

	/// <summary>
	/// Euler angles in degrees: Vector3.right * -90f gives (-90, 0, 0) and Vector3.up * 180f gives
	/// (0, 180, 0); these are shared, writable statics.
	/// </summary>
	public static Vector3 OB_GEM_ROCATE = Vector3.right * -90f;
	public static Vector3 OB_BARREL_ROCATE = Vector3.right * -90f;
	public static Vector3 OB_SPINE_ROCATE = Vector3.right * -90f;
	public static Vector3 OB_HIGHWALL_ROCATE = Vector3.up * 180f;
	public static Vector3 OB_LOWWALL_ROCATE = Vector3.right * -90f;
	public static Vector3 OB_BALANCE_ROCATE = Vector3.up * 180f;
	public static Vector3 OB_DECCERATE_ROCATE = new Vector3(-90f, -180f, 0f);
	public static Vector3 OB_CAKE_ROCATE = Vector3.right * -90f;

	public static Vector2 QTE_CURVE_C_RANGE = new Vector2(0f, 120f);
	public static float NITRO_COLLECT_DAMPING = 10f;

	public static string EFFECT_PATH = "iArts/Effect";
	/// <summary>
	/// The {0} placeholder is meant for string.Format, e.g. an argument of 5 yields
	/// "NitroEquipment/UI/ne_5".
	/// </summary>
	public static readonly string CORE_MODEL_PATH = "NitroEquipment/UI/ne_{0}";
	public static string OB_XML_DIR = "obsxml";
	public static string WP_XML_DIR = "wpxml";
	public static string CONFIG_XML_DIR = "configDatas";

	public static Vector3 worldModelPos = Vector3.zero;

	/// <summary>
	/// Fields without an initializer start at the int default of 0.
	/// </summary>
	public static int PVP_STAMINA_COST;
	public static int LADDER_STAMINA_COST;
	public static int ENDLESS_STAMINA_COST;
	public static int Endless_Key_Cost = 1;
	public static int WIPE_OUT_MAX_COUNT;
	public static int LEVEL_CHALLEGE_RESET_COST;
	public static int RACE_CORE_ENERGY_ADDITON;

	public static string PLAY_PREF_LOGIN_UID = "loginUId";
	public static string PLAY_PREF_IS_BGM_ON = "isBGMOn";
	public static string PLAY_PREF_IS_SFX_ON = "isSFXOn";
	public static string PLAY_PREF_GRAPHIC_1 = "graphic1";
	public static string PLAY_PREF_GRAPHIC_2 = "graphic2";
	public static string PLAY_PREF_GRAPHIC_3 = "graphic3";
	public static string PLAY_PREF_JPUSH_ALIAS = "jpushAlias";
	public static string PLAY_PREF_PATCH = "patchInfo";
	public static string PLAY_PREF_SERVER = "server";
	public static string PLAY_PREF_ORDERID = "orderId";
	public static string PLAY_PREF_RECEIPT = "receipt";
	public static string PLAY_PREF_PAY_PLAYER_ID = "payPlayerId";
	public static string PLAY_PREF_BASE64_RECEIPT = "base64Receipt";
	public static string PLAY_PREF_LANGUAGE = "language";
	public static string PLAY_PREF_AUTH_TYPE = "authType";
	public static string Play_KeyOrder = "keyOrder";

	/// <summary>
	/// Each folder path is built once during static initialization and ends with a slash, so a file
	/// name can be appended directly.
	/// </summary>
	public static string PATCH_FILE_FOLDER = Application.persistentDataPath + "/ab/";
	public static string HEAD_PIC_FOLDER = Application.persistentDataPath + "/head/";
	public static string NOTICE_PIC_FOLDER = Application.persistentDataPath + "/noticePic/";
	public static string SCREENSHOT_FOLDER = Application.persistentDataPath + "/screenshots/";
	public static string FLAGS_FOLDER = Application.persistentDataPath + "/flags/";

	public static string IMG_URL_9S = "http://img.cdn.publisher.example/Pictures/Flags/{0}.png";

	public static int SHARE_JOKE_COUNT = 120;

	/// <summary>
	/// Default bindings are plain statics, so they can be rebound at runtime.
	/// </summary>
	public static KeyCode StartKey = KeyCode.W;
	public static KeyCode JumpKey = KeyCode.Space;
	public static KeyCode NitroKey = KeyCode.S;
	public static KeyCode LeftKey = KeyCode.A;
	public static KeyCode RightKey = KeyCode.D;

	/// <summary>
	/// Keys are not contiguous: 1008, 1010 and 1014 to 1016 are absent, and 4001 has an entry here
	/// but is not listed in LOADING_KEYS.
	/// </summary>
	public static Dictionary<int, string> LOADING_IMG_DICT = new Dictionary<int, string> {
		{ 1001, "loading_1001" },
		{ 1002, "loading_1002" },
		{ 1003, "loading_1003" },
		{ 1004, "loading_1004" },
		{ 1005, "loading_1005" },
		{ 1006, "loading_1006" },
		{ 1007, "loading_1007" },
		{ 1009, "loading_1009" },
		{ 1011, "loading_1011" },
		{ 1012, "loading_1012" },
		{ 1013, "loading_1013" },
		{ 1017, "loading_1017" },
		{ 1018, "loading_1018" },
		{ 4001, "loading_4001" }
	};

	/// <summary>
	/// All 13 ids are keys of LOADING_IMG_DICT, so a lookup with any of them finds an entry; 4001
	/// is left out.
	/// </summary>
	public static int[] LOADING_KEYS = new int[] { 1001, 1002, 1003, 1004, 1005, 1006, 1007, 1009, 1011, 1012, 1013, 1017, 1018 };

	/// <summary>
	/// Adds key 1010, and several ids share the same QQGame image path.
	/// </summary>
	public static Dictionary<int, string> LOADING_IMG_DICT_QQ = new Dictionary<int, string> {
		{ 1001, "QQGame/qq_loading2" },
		{ 1002, "loading_1002" },
		{ 1003, "loading_1003" },
		{ 1004, "loading_1004" },
		{ 1005, "QQGame/qq_loading3" },
		{ 1006, "loading_1006" },
		{ 1007, "loading_1007" },
		{ 1009, "loading_1009" },
		{ 1010, "QQGame/qq_loading3" },
		{ 1011, "loading_1011" },
		{ 1012, "loading_1012" },
		{ 1013, "QQGame/qq_loading1" },
		{ 1017, "loading_1017" },
		{ 1018, "QQGame/qq_loading1" },
		{ 4001, "QQGame/qq_loading2" }
	};

	/// <summary>
	/// All 14 ids are keys of LOADING_IMG_DICT_QQ; like LOADING_KEYS it leaves out 4001.
	/// </summary>
	public static int[] LOADING_KEYS_QQ = new int[] { 1001, 1002, 1003, 1004, 1005, 1006, 1007, 1009, 1010, 1011, 1012, 1013, 1017, 1018 };

	public enum BATTLE_TYPE {
		CVC = 0,
		CVB = 1,
	}
}

/// <summary>
/// Value type holding an id and a parameter; assignments and list reads produce copies.
/// </summary>
public struct SpawnBase {
	public int id;
	public int para;

	public SpawnBase(int id, int para) {
		this.id = id;
		this.para = para;
	}

	/// <summary>
	/// Parses "id_para", e.g. "12_3" gives id 12 and para 3; parts after the second are ignored, a
	/// missing '_' throws IndexOutOfRangeException, and a non-numeric part makes int.Parse throw
	/// FormatException.
	/// </summary>
	public SpawnBase(string attribute) {
		string[] parts = attribute.Split(new char[] { '_' });
		id = int.Parse(parts[0]);
		para = int.Parse(parts[1]);
	}

	/// <summary>
	/// Because SpawnBase is a struct, calling Reset on a copy, such as a value read from a list,
	/// leaves the stored element unchanged.
	/// </summary>
	public void Reset(int id, int para) {
		this.id = id;
		this.para = para;
	}

	/// <summary>
	/// Restores the fixed default of id 10 and para 1.
	/// </summary>
	public void Reset() {
		id = 10;
		para = 1;
	}
}

public class PlayerFlagInfo {
	public bool isFirstRecharge;
	/// <summary>
	/// Indexed by PlayerFlagType, so its length of 3 matches PlayerFlagType.Count.
	/// </summary>
	private bool[] flagArr;

	public PlayerFlagInfo() {
		flagArr = new bool[3];
	}

	/// <summary>
	/// Reads three bytes in enum order: CloseMallShowFR, CloseShopShowFR, NotEnoughDiamondShowFR.
	/// </summary>
	public void UnpackLoginFRMsg(ByteMessage bm) {
		flagArr[0] = ExtensionFunction.ToBool(bm.readByte());
		flagArr[1] = ExtensionFunction.ToBool(bm.readByte());
		flagArr[2] = ExtensionFunction.ToBool(bm.readByte());
	}

	/// <summary>
	/// One-shot check: a set flag returns true once and is cleared, so later calls return false
	/// until ResetFirstFlag or another unpack sets it again; an index of 3 (Count) or more throws
	/// IndexOutOfRangeException.
	/// </summary>
	public bool CheckFlag(PlayerFlagType type) {
		if (!flagArr[(int)type]) {
			return false;
		}
		flagArr[(int)type] = false;
		return true;
	}

	/// <summary>
	/// The cast from int has no range check, so an out-of-range id fails only at the array access.
	/// </summary>
	public bool CheckFlag(int typeId) {
		return CheckFlag((PlayerFlagType)typeId);
	}

	public void ResetFirstFlag() {
		flagArr[0] = true;
		flagArr[1] = true;
		flagArr[2] = true;
	}

	public enum PlayerFlagType {
		CloseMallShowFR = 0,
		CloseShopShowFR = 1,
		NotEnoughDiamondShowFR = 2,
		Count = 3,
	}
}

/// <summary>
/// Value type: a copy assigned elsewhere does not see later Refresh calls on the original.
/// </summary>
public struct PlayerSelfRaceInfo {
	public int endlessDistance;
	public int pvpWinTime;
	public int pvpTotalTime;
	public int perfectSum;
	public int comboMax;
	public int likeCount;
	public int ladderMaxId;
	public int ladderId;
	public bool isKing;
	public int ladderRank;

	/// <summary>
	/// Any byte other than 1 means false, and ladderRank is read only when isKing is true,
	/// otherwise it keeps its previous value; the reads must follow the message layout exactly.
	/// </summary>
	public void Refresh(ByteMessage bm) {
		ladderId = bm.readInt();
		isKing = bm.readByte() == 1;
		if (isKing) {
			ladderRank = bm.readShort();
		}
		pvpWinTime = bm.readInt();
		pvpTotalTime = bm.readInt();
		endlessDistance = bm.readInt();
		ladderMaxId = bm.readInt();
		perfectSum = bm.readInt();
		comboMax = bm.readInt();
		likeCount = bm.readInt();
	}
}

public class PlayerOtherRaceInfo {
	public PlayerSelfRaceInfo baseInfo;
	public string playerId;
	public string playerName;
	public int levelPercent;
	public int ladderId;
	public bool isKing;
	public int ladderRank;
	public string playerIcon;
	public int vipId;
	public List<SpawnBase> rabbitList;
	public List<int> taskList;
	public bool isLike;
	public QQBlueVipInfo blueVipInfo = new QQBlueVipInfo();

	public PlayerOtherRaceInfo() {
		rabbitList = new List<SpawnBase>();
		taskList = new List<int>();
	}

	/// <summary>
	/// The string read right after blueVipInfo is not stored, but reading it still moves the
	/// position past it so the following fields line up.
	/// </summary>
	public void Refresh(ByteMessage bm) {
		playerName = bm.readString();
		playerIcon = bm.readString();
		vipId = bm.readInt();
		blueVipInfo.Unpack(bm);
		bm.readString();
		playerId = bm.readString();
		ladderId = bm.readInt();
		isKing = bm.readByte() == 1;
		if (isKing) {
			ladderRank = bm.readShort();
		}
		levelPercent = bm.readInt();
		// baseInfo is a struct field of a class, so these assignments change it in place; its own
		// ladderId, isKing and ladderRank are not set here, because this class keeps separate
		// copies of them.
		baseInfo.pvpWinTime = bm.readInt();
		baseInfo.pvpTotalTime = bm.readInt();
		baseInfo.endlessDistance = bm.readInt();
		baseInfo.ladderMaxId = bm.readInt();
		baseInfo.perfectSum = bm.readInt();
		baseInfo.comboMax = bm.readInt();

		// Cleared before refilling so a repeated Refresh does not keep older entries.
		taskList.Clear();
		short length = bm.readArrLength();
		for (short i = 0; i < length; i++) {
			taskList.Add(bm.readInt());
		}

		// Each slot is replaced with a new SpawnBase because struct elements cannot be modified in
		// place through the list indexer; C# evaluates arguments left to right, so the first int
		// read becomes id and the second para.
		length = bm.readArrLength();
		uGUIPlayTool.ModifyStructListLength<SpawnBase>(rabbitList, length);
		for (short i = 0; i < length; i++) {
			rabbitList[i] = new SpawnBase(bm.readInt(), bm.readInt());
		}

		baseInfo.likeCount = bm.readInt();
		isLike = ExtensionFunction.ToBool(bm.readByte());
	}
}

public struct LuaRewardInfo {
	public RewardLocalCollection collection;
	public RewardLuaType type;
	public string tittle;
	public int equipId;
	public int coreId;

	/// <summary>
	/// Declares a new GetType with the same name as object.GetType: on a LuaRewardInfo-typed value
	/// it returns type as an int, but through an object reference the System.Type version runs.
	/// </summary>
	public int GetType() {
		return (int)type;
	}
}

public class LuaSkillPopInfo {
	public LuaUIObject targetObj;
	public int rbtSkillId;

	public LuaSkillPopInfo(int id, LuaUIObject target) {
		rbtSkillId = id;
		targetObj = target;
	}
}

public struct LuaRabbitSkillEffectInfo {
	public int rabbitSkillId;
	public bool isUpgrade;

	public LuaRabbitSkillEffectInfo(int id, bool isUgr) {
		rabbitSkillId = id;
		isUpgrade = isUgr;
	}
}

public struct LinkWndPara {
	public UIRootType wndType;
	public object args;

	public LinkWndPara(UIRootType wndType, object args) {
		this.wndType = wndType;
		this.args = args;
	}
}

public class LuaSystemEffectInfo {
	public LuaUIObject target;
	public object onLua;
	public int systemId;

	public LuaSystemEffectInfo(LuaUIObject target, int systemId, object onLua) {
		this.target = target;
		this.onLua = onLua;
		this.systemId = systemId;
	}
}
