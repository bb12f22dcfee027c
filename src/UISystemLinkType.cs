using UnityEngine;
using LuaInterface;

/// <summary>
/// A default instance has originType Equip_forging, since that member is 0.
/// </summary>
public struct ItemOriginArgInfo
{
    public UISystemLinkType originType;
    public int arg1;
    public int arg2;
}
//和lua表位置对应的系统枚举
public enum UISystemLinkType
{
	/// <summary>
	/// Values are implicit, from 0 for Equip_forging to 35 for BoxTreasure. Inserting or
	/// reordering members shifts every later value; new members go at the end.
	/// </summary>
	Equip_forging,
	Equip_upgrade,
	Nitro_core,
	Rabbit_upgrad_material,
	ladder,
	rocket,
	lottery_wheel_of_good_luck,
	shop_avatar,
	equip_matrix,
	daily_mission,
	Ship,
	Avatar,
	Rabbit,
	Level,
	OutSideItem,
	Sweep,
	LevelReward,
	Sign,
	LikeDialog,
	CumulativeLogin,
	RankTop,
	ReceiveAssets,
	OnlyLow,
	OpenEquipGet,//开启道具来源
	Portal,
	Travel,
	LadderShop,
	Endless,
	StarTreasure,
	Mall,
	DalsarexPieces,
	XiaoHuaPieces,
	SiCongPieces,
	GoldTreasure,
	EnergyTreasure,
	BoxTreasure
}
