using UnityEngine;
using DataTable;
using DalsarexGames;
using DalsarexGames.Animation;
using DalsarexGames.AssetMgr;
using DalsarexGames.UIElement;

	/// <summary>
	/// None is 0, the value a default LoseType takes.
	/// </summary>
	public enum LoseType
	{
		None = 0,
		Hp = 1,
		RemainTime = 2
	}
