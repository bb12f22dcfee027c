/*
 * Mall enums whose trailing Count member equals the number of real members: 4 for MallGoodType, 3
 * for both status enums.
 */
using System.Collections.Generic;
using UnityEngine;
using LuaInterface;

	public enum MallGoodType
    {
        Suggest = 0, //精选
        Rabbit = 1, //兔子商品
		Avatar = 2, //头像框
		Core=3,
		Count=4,
    }
	public enum MallITemStatusType
    {
        HighLight=0,
        Normal=1,
        Inactive=2,
		Count=3
    }
	public enum MallBtnStatusType
	{
		Discount=0,
		Noraml=1,
		Inactive=2,
		Count=3
	}
//物品限制类型
	public enum MallGoodLimitType
	{
		None=0,//无限制
		TotalLimit=1,//总限量
		DaylyLimit=2,//每日限量
		OwnLimit=3,//拥有数限制
		
	}
//物品类型
	public enum MallGoodTipType
	{
		None=0,
		Hot=1,//热卖
		Discount=2,//折扣
	}
	/// <summary>
	/// Callback that receives one List&lt;MallServerInfo&gt; and returns nothing.
	/// </summary>
	public delegate void MallInfoCallbackDel(List<MallServerInfo> list);
