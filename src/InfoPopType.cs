using UnityEngine;
using LuaInterface;



/// <summary>
/// Count is 10, the number of pop types listed before it. A new type goes before Count and moves
/// Count to 11.
/// </summary>
public enum InfoPopType
{
    MatDesc = 0, //材料详情
    RaceItemDesc = 1, //道具详情
    EquipDetail = 2, //装备详情
    CheckIn = 3, //签到
    RewardDetail = 4, //奖励详情
    SkilLDetail = 5, //技能详情
    CoreDetail = 6, //核心详情
    Rabbit = 7,
    Avatar = 8,
	Gift=9,
    Count = 10, //总数量
}
