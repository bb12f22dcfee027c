/*
 * Holds the game's shared constants as static fields: Lua folders, prefab names and paths, speeds
 * and QTE timings, buff ids, tags, animator parameters, colors, pool names and sizes, and an
 * animator state table. A second class holds music and sound effect names. Nothing here computes;
 * other code reads these values by name, so each string has to match the asset, tag, parameter or
 * sound it refers to. The fields are static but not readonly, so a reassignment anywhere is seen
 * by every later reader.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 游戏内所有常量
/// </summary>
public class DalsarexConstant
{
    public static string LUA_SRC_PATH = "iLua";
    public static string LUA_BIN_PATH = "luaBin";

    public static float MAX_APEX_SPEED = 20f;

    // search name
    public static string PREFAB_WAYPOINT_NAME = "Waypoint";
    /// <summary>
    /// Like the entry above, each name in this group is the last segment of its matching path in
    /// the next group, for example WaypointEvent and Waypoints/WaypointEvent, so renaming one side
    /// breaks that pairing.
    /// </summary>
    public static string PREFAB_WAYPOINT_EVENT_NAME = "WaypointEvent";
    public static string PREFAB_WAYPOINTS_PARENT_NAME = "WaypointsParent";
    public static string PREFAB_CHECK_POINT_NAME = "CheckPoint";
    public static string PREFAB_OBS_GROUP_NAME = "ObstacleGroup";
    public static string PREFAB_EFFECT_CHECK_POINT_HIT_NAME = "Effect_obj_checkpoint_hit";
    public static string PREFAB_TRAFFIC_SIGNS_NAME = "TrafficSigns";

    // search path
    public static string PREFAB_WAYPOINT = "Waypoints/Waypoint";
    /// <summary>
    /// The talk bubble and player entries here have no matching name in the group above, and _Race
    /// bubble variants exist only for 1 and 2.
    /// </summary>
    public static string PREFAB_WAYPOINT_EVENT = "Waypoints/WaypointEvent";
    public static string PREFAB_WAYPOINTS_PARENT = "Waypoints/WaypointsParent";
    public static string PREFAB_CHECK_POINT = "Waypoints/CheckPoint";
    public static string PREFAB_OBS_GROUP = "Obstacle/ObstacleGroup";
    public static string PREFAB_EFFECT_CHECK_POINT_HIT = "iArts/Effect/Effect_obj_checkpoint_hit";
    public static string PREFAB_TRAFFIC_SIGNS = "Obstacle/TrafficSigns";
    public static string PREFAB_BUBBLE_1 = "2D/Talk_bubble_1";
    public static string PREFAB_BUBBLE_2 = "2D/Talk_bubble_2";
    public static string PREFAB_BUBBLE_3 = "2D/Talk_bubble_3";
    public static string PREFAB_BUBBLE_1_Race = "2D/Talk_bubble_1_Race";
    public static string PREFAB_BUBBLE_2_Race = "2D/Talk_bubble_2_Race";
    public static string PREFAB_PLAYER_MEC = "Player_mec";

    /// <summary>
    /// Initial speeds rise 3, 5, 7, and the two change speeds below, 4 and 6, fall between
    /// neighbouring initial speeds.
    /// </summary>
    public static float PLAYER_INIT_SPEED0 = 3f;
    public static float PLAYER_INIT_SPEED1 = 5f;
    public static float PLAYER_INIT_SPEED2 = 7f;
    public static float PLAYER_CHANGE_RUN_STYLE_SPEED1 = 4f;
    public static float PLAYER_CHANGE_RUN_STYLE_SPEED2 = 6f;

    public static float ANIMATION_MAX_SPEED = 2f;

    /// <summary>
    /// Balance beam speeds rise from bad to perfect (0.8, 1, 1.5) while the matching QTE times
    /// shrink (1, 0.5, 0.2); the show lower and upper values bound a range from 0.5 to 0.8.
    /// </summary>
    public static float SPEED_BALANCE_BEAM_BAD = .8f;
    public static float SPEED_BALANCE_BEAM_GOOD = 1f;
    public static float SPEED_BALANCE_BEAM_PERFECT = 1.5f;
    public static float TIME_QTE_BALANCE_BEAM_PERFECT = 0.2f;
    public static float TIME_QTE_BALANCE_BEAM_GOOD = 0.5f;
    public static float TIME_QTE_BALANCE_BEAM_BAD = 1f;
    public static float TIME_QTE_BALANCE_BEAM_SHOW_LOWER = .5f;
    public static float TIME_QTE_BALANCE_BEAM_SHOW_UPPER = .8f;

    public static float TIME_FINISH_LINE = 1f;// 到终点开始播放胜利动画

    /// <summary>
    /// A full heart is 20 HP and a half heart 10, so 50 HP corresponds to two and a half hearts.
    /// </summary>
    public static float HP_ONE_HEART = 20;
    public static float HP_HALF_HEART = 10;

    /// <summary>
    /// Start reaction values are 0 for bad, 0.1 for good and 0.2 for perfect; only the good rating
    /// has a time constant here.
    /// </summary>
    public static float SPEED_START_REACTION_BAD = 0;
    public static float SPEED_START_REACTION_GOOD = 0.1f;
    public static float SPEED_START_REACTION_PERFECT = 0.2f;
    public static float TIME_QTE_START_REACTION_GOOD = 0.5f;

    /// <summary>
    /// The curve QTE has a duration of 2, a base value of 0.1, and separate extra values of 0.15
    /// for good and 0.3 for perfect.
    /// </summary>
    public static float DURATION_QTE_CURVE = 2f;
    public static float SPEED_CURVE_BASE = 0.1f;
    public static float SPEED_CURVE_EXTRA_GOOD = 0.15f;
    public static float SPEED_CURVE_EXTRA_PERFECT = 0.3f;

    public static int PERFECT_NITRO_BASE = 50;
    public static float MIN_MOTOR_SPEED = 1f; // 霸王龙最低速

    public static int RACE_COUNT_DOWN = 3;

    // 水晶球招财 弯道神马
    public static int BUFF_ID_GOD = 10023;

    // 好凶险，好耀眼 combo1
    public static int BUFF_ID_COMBO1 = 10034;

    // 极速的考验 combo2
    public static int BUFF_ID_COMBO2_1 = 10035;
    /// <summary>
    /// Combo 2 uses two buff ids, 10035 and 10036, while combo 1 uses the single id 10034.
    /// </summary>
    public static int BUFF_ID_COMBO2_2 = 10036;

    public static string CHECKPOINT_KEY = "99_1";

    /// <summary>
    /// Tag strings have to match the tags defined in the Unity project exactly, because Unity
    /// compares tags by their name.
    /// </summary>
    public static string TAG_RACE_PLAYER = "RacePlayer";
    public static string TAG_RACE_PLAYER_MODEL = "RacePlayerModel";
    public static string TAG_OBSTACLE = "Obstacle";
    public static string TAG_PLATFORM = "Platform";
    public static string TAG_SPECIAL_PASS_TRIGGER = "SpecialPassTrigger";
    public static string TAG_BALANCE_BEAM = "BalanceBeam";
    public static string TAG_BUILDING = "Building";
    public static string TAG_SCENE_TRIGGER = "SceneTrigger";


    /// <summary>
    /// Animator parameter names have to match the parameters in the animator controllers, because
    /// Unity looks parameters up by string.
    /// </summary>
    public static string ANIMATOR_PARAM_PLAYER_STATE = "playerState";
    public static string ANIMATOR_PARAM_CLIMB_STATE = "climbState";
    public static string ANIMATOR_PARAM_IS_THROW = "isThrow";
    public static string ANIMATOR_PARAM_IS_JUMP_2ND_END = "isJump2ndEnd";
    public static string ANIMATOR_PARAM_IS_COOL1 = "isCool1";
    public static string ANIMATOR_PARAM_IS_COOL2 = "isCool2";
    public static string ANIMATOR_PARAM_IS_START_CURVE = "isStartCurve";
    public static string ANIMATOR_PARAM_IS_JUMP_FALL = "isJumpFall";
    public static string ANIMATOR_PARAM_IS_EMOTION = "isEmotion";
    public static string ANIMATOR_PARAM_IS_HIT03 = "isHit03";

    /// <summary>
    /// Unity's Color takes channels from 0 to 1, so each 0 to 255 value is divided by 255; the hex
    /// comment beside each line gives the same color.
    /// </summary>
    public static Color COLOR_SPEED_1 = new Color(255f / 255, 252f / 255, 245f / 255);//FFFCF5
    public static Color COLOR_SPEED_2 = new Color(246f / 255, 255f / 255, 0f / 255);//F6FF00
    public static Color COLOR_SPEED_3 = new Color(253f / 255, 65f / 255, 78f / 255);//FD414E

    /// <summary>
    /// Five layer colors indexed 0 to 4; an index of 5 or more throws IndexOutOfRangeException.
    /// </summary>
    public static Color[] HP_COLOR_LAYER = {
		new Color(252f/255, 207f/255, 3f/255) //FCCF03
        , new Color(171f/255, 227f/255, 0f/255) //ABE300
        , new Color(77f/255, 163f/255, 244f/255) //4DA3F4
        , new Color(132f/255, 72f/255, 253f/255) //8448FD
        , new Color(193f/255, 67f/255, 252f/255) //C143FC
    };

    public static Color COLOR_RANK_1ST = new Color(255f / 255, 205f / 255, 0f / 255);//FFCD00


    /// <summary>
    /// Two field of view values: 70 for nitro and 75 for off-screen.
    /// </summary>
    public static float NITRO_FOV = 70f;
    public static float OUT_SCREEN_FOV = 75f;

    /// <summary>
    /// Each pool name string equals its own field name, which keeps the four keys distinct.
    /// </summary>
    public static string BP_POOL = "BP_POOL";
    public static string BP_SFX_POOL = "BP_SFX_POOL";
    public static string BP_WP_POOL = "BP_WP_POOL";
    public static string BP_OBS_POOL = "BP_OBS_POOL";

    /// <summary>
    /// The trailing number on each entry is its array index, so inserting or removing an entry
    /// shifts every later index and any code that indexes by number. Every entry passes 0 as its
    /// first argument and a full state path of the form Layer.State, under Base Layer, RunFSM,
    /// ReadyFSM or FinishFSM.
    /// </summary>
    public static AnimatorState[] ANIMATION_STATE ={
        new AnimatorState(0 ,"Base Layer.Idle"),//0 
        new AnimatorState(0, "Base Layer.Walk"),//1 
        new AnimatorState(0, "RunFSM.Run0"),//2
        new AnimatorState(0, "Base Layer.Jump1st"),//3 
        new AnimatorState(0, "Base Layer.Jump_2nd_up"),//4 
        new AnimatorState(0, "Base Layer.AirSlide"),//5 
        new AnimatorState(0, "Base Layer.AirSlideDash"),//6 
        new AnimatorState(0, "Base Layer.NitroCore01"),//7 
        new AnimatorState(0, "Base Layer.Hit01"),//8 
        new AnimatorState(0, "Base Layer.Climb_Hang"),//9 
        new AnimatorState(0, "Base Layer.Stumble"),//10 
        new AnimatorState(0, "Base Layer.Fall"),//11 
        new AnimatorState(0, "Base Layer.ObstacleStay"),//12 
        new AnimatorState(0, "Base Layer.BuffDash"),//13 
        new AnimatorState(0, "Base Layer.BuffSlowRun"),//14 
        new AnimatorState(0, "Base Layer.BuffBananaPeel"),//15 
        new AnimatorState(0, "ReadyFSM.MoveToStartLine"),//16 
        new AnimatorState(0, "ReadyFSM.ReadyShow"),//17 
        new AnimatorState(0, "ReadyFSM.StartRun"),//18 
        new AnimatorState(0, "FinishFSM.FinishRaceWin"),//19 
        new AnimatorState(0, "FinishFSM.FinishRaceLose"),//20 
        new AnimatorState(0, "Base Layer.AirSlideFall"),//21 
        new AnimatorState(0, "Base Layer.BalanceBeam"),//22 
        new AnimatorState(0, "Base Layer.Hit02"),//23 
        new AnimatorState(0, "Base Layer.Hit03"),//24 
        new AnimatorState(0, "Base Layer.NitroCore02"),//25 
        new AnimatorState(0, "RunFSM.Run1"),//26 
        new AnimatorState(0, "RunFSM.Run2"),//27 
        new AnimatorState(0, "Base Layer.Curve_Right0"),//28 
        new AnimatorState(0, "Base Layer.Curve_Right1"),//29 
        new AnimatorState(0, "Base Layer.Curve_Right2"),//30 
        new AnimatorState(0, "Base Layer.Curve_Left0"),//31 
        new AnimatorState(0, "Base Layer.Curve_Left1"),//32 
        new AnimatorState(0, "Base Layer.Curve_Left2"),//33 
        new AnimatorState(0, "Base Layer.Fly"),//34 
        new AnimatorState(0, "Base Layer.NitroCore03"),//35 
        new AnimatorState(0, "Base Layer.Landing1"),//36 
        new AnimatorState(0, "Base Layer.Landing2"),//37 
        new AnimatorState(0, "FinishFSM.ShowDead"),//38 
        new AnimatorState(0, "Base Layer.BossAttack"), //39 BP 出招状态
        new AnimatorState(0,"Base Layer.InvertedFly"),//40 睡眠飞行
    };
    /// <summary>
    /// Seven player states grouped as combo breaking: the three hit states, climbing, obstacle stay
    /// and two buff states.
    /// </summary>
    public static PlayerState[] STATE_BREAK_COMBO = {
        PlayerState.Hit01,
        PlayerState.Climbing,
        PlayerState.ObstacleStay,
        PlayerState.BuffSlowRun,
        PlayerState.BuffBananaPeel,
        PlayerState.Hit02,
        PlayerState.Hit03
    };

    public static int SHOW_LEVEL_ID = 4001;

    /// <summary> 预测后方交通标志的waypoint数量 </summary>
    public static int TRAFFIC_SIGN_PREDICTION_WP_COUNT = 15;

    #region pvp

    //pvp相关
    public static int PVP_FRAME_GAP = 3;    //一个帧的时间间隔 *0.0167=0.05秒

    #endregion

    /// <summary> 道具池大小 道具名 _ [池子初始化大小,池子最大容量] </summary>
    public static Dictionary<string, int[]> OBS_POOL_SIZE_DICT = new Dictionary<string, int[]>()
    {
        {"Bomb",new int[]{1,15}},
        {"Bomb_01",new int[]{1,10}},
        {"Cake01",new int[]{1,20}},
        {"Cake02",new int[]{1,10}},
        {"Cake03",new int[]{1,10}},
        {"Gem1",new int[]{1,50}},
        {"Gem2",new int[]{1,10}},
        {"HighWall",new int[]{1,10}},
        {"LowWall",new int[]{1,10}},
        {"NitroSprite",new int[]{1,20}},
        {"Spine_0",new int[]{1,20}},
        {"Spine_1",new int[]{1,20}},
        {"Spine_2",new int[]{1,20}},
        {"Spine_3",new int[]{1,20}},
    };
}

/// <summary>
/// BGM_RACE_PREFIX and BGM_CP_PREFIX end in an underscore, unlike the full names beside them;
/// bgm_cp_pk itself begins with the cp prefix.
/// </summary>
public class SoundConstant
{
    public static string BGM_CREATE_PLAYER = "bgm_create_player";
    public static string BGM_MAIN = "bgm_main";
    public static string BGM_RACE_PREFIX = "bgm_race_";
    public static string BGM_CP_PREFIX = "bgm_cp_";
    public static string BGM_CP_PK = "bgm_cp_pk";


    /// <summary>
    /// Field names and sound strings differ in places: EFFECT_GET_CAKE is sound_race_get_score and
    /// EFFECT_MARIO is sound_race_huge, so search by the string when tracing a sound asset.
    /// </summary>
    public static string EFFECT_SHIP_BOOM = "sound_ship_boom";
    public static string EFFECT_SHIP_PUNCH = "sound_ship_punch";
    public static string EFFECT_HAHA_BOSS = "sound_haha_boss";
    public static string EFFECT_GET_COIN = "sound_race_get_gold";
    public static string EFFECT_GET_CAKE = "sound_race_get_score";
    public static string EFFECT_GET_RACE_ITEM = "sound_race_get_prop";
    public static string EFFECT_JUMP_1ST = "sound_race_jump";
    public static string EFFECT_JUMP_2ND = "sound_race_jumptwo";
    public static string EFFECT_DRIFT = "sound_race_drift";
    public static string EFFECT_NITRO = "sound_race_nitrogen_sprint";
    public static string EFFECT_SCORE_BONUS = "sound_race_combodouble";
    public static string EFFECT_LOSE = "sound_ui_race_fail";
    public static string EFFECT_WIN = "sound_ui_race_victory";
    public static string EFFECT_SPRINT = "sound_race_speedup";
    public static string EFFECT_TRAMPOLINE = "sound_race_getmat";
    public static string EFFECT_BOMB = "sound_race_hitboom";
    public static string EFFECT_BARREL = "sound_race_woodcask";
    public static string EFFECT_MARIO = "sound_race_huge";
    public static string EFFECT_MARIO_LAND = "sound_race_huge_falltoground";
    public static string EFFECT_CAR_HIT = "sound_race_impact_1";
    public static string EFFECT_CAR_CAM_HIT = "sound_race_impact_2";
    public static string EFFECT_PORTAL = "sound_race_transfer2";
    public static string EFFECT_RACE_READY = "sound_ui_race_ready";
    public static string EFFECT_OPEN_LEVEL = "sound_ui_open_level";
    public static string EFFECT_TELEPORT = "sound_ui_teleport";
    public static string EFFECT_NITRO_BOSS = "sound_nitro_boss";
}
