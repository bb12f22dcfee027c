/*
 * Item data kinds numbered 1 to 6, with no zero member.
 */
using UnityEngine;

    public enum DataItemType
    {
        Res = 1,
        Mat = 2, //升级材料
        RaceItem = 3,//跑步道具
        RaceCollection = 4,
		NitroSplit = 5,
		EquipSplit = 6
    }
