/*
 * Level enums with explicit values; several start at 1, so a zero default matches no member.
 */
using UnityEngine;

public enum LevelType
{
    Normal = 1,
    New = 2,
    Reward = 3,
    Adorn = 4
}
/// <summary>
/// Repeats the first three LevelType numbers, Normal 1, New 2 and Reward 3, but has no Adorn.
/// </summary>
public enum LevelModelType
{
    Normal = 1, //原本的
    New = 2,    //新地图
    Reward = 3, //奖励
}
public enum LevelMode
{
    ScoreMode = 1,
    TimeMode = 2,
    RankMode = 3,
    CollectMode = 4,
}
public enum LevelTargetType
{
    Score = 0, //得分
    Speed = 1, //速度
    Time = 2,  //记时 
}
public enum LevelUITargetType
{
    level_ui_score = 1,//得分
    level_ui_time = 2,//倒计时
    level_ui_speed = 3,//速度
    level_ui_new = 4,//new
    level_ui_reward = 5,//奖励
    level_ui_adorn = 6,//装饰
}
/// <summary>
/// Values are not in listing order: level_ui_land is 10 though listed third, so 10 to 13 is the
/// full range.
/// </summary>
public enum Level2DModelType
{
    level_ui_ice = 11,
    level_ui_grass = 12,
    level_ui_land = 10,
    level_ui_city = 13,
}
/// <summary>
/// Star kinds 0 to 2, so a zero default reads as level_star_p.
/// </summary>
public enum Level2DStarType
{
    level_star_p = 0,
    level_star_y = 1,
    level_star_i = 2,
}


public enum LevelPointType
{
    Normal = 1,
    Start = 2,
    Bridge = 3
}

public enum LevelTemplateType
{
    Normal = 0,
    Elite = 1
}
public enum LevelAdviseType
{
    Speed = 0,
    Score = 1
}
