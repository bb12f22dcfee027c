/*
 * Loss causes 1 and 2, with None at 0.
 */
using UnityEngine;

	public enum LoseType
	{
		None = 0,
		Hp = 1,
		RemainTime = 2
	}
