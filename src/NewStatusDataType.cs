/*
 * Count, 3, shares its value with DaylyQust, so both names compare equal.
 */
using UnityEngine;

    public enum NewStatusDataType
    {
		Count=3,
		EquipOwnIcon=1,
		EquipForgeIcon=2,
		DaylyQust=3,
		Achievement = 4,
		SysytemUnlock=5,
    }
