/*
 * Three integer fields, id, countType and value, all default to zero.
 */
using UnityEngine;
using DG.Tweening;



	public struct AttributeBase
	{
		public int id;
		public int countType;
		public int value;
	}//类 玩家基础属性表加载使用
