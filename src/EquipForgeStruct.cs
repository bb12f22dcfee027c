/*
 * Two plain structs; all fields default to zero, false or null.
 */
using UnityEngine;

	public struct MatEquipForgeInfo
	{
		public string equipInst;
		public int lv;
		public bool isEquiped;
	}

	public struct EquipForgeResult{
		public int needUniveral;
		public bool result;
	}
