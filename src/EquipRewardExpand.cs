/*
 * Equipment reward entry whose ownership hooks do nothing. It reads the first needNum entries of
 * equipOwnList to list the equipment instances to forge and to check whether any of them is worn.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipRewardExpand : RewardLocalBase 
{
	//本地只存储本次获得的装备数量，这样可以表征当前的预备选中状况，单继承中已经存储朋友相关的equiplist
	private List<MatEquipForgeInfo> equipOwnList;

	public override void UpdateOwnValue ()
    {
	}

	public override void SpendOwnNoCheck()
    {
        
	}

	public override void AddOwnNoCheck()
	{
	}

	public List<string> GetInstsToForge()
	{
		List<string> retLis = new List<string> ();
		// Both loops read indices 0 to needNum-1, so equipOwnList must already hold at least
		// needNum entries.
		for (int i = 0; i < needNum; i++)
		{
			retLis.Add(equipOwnList[i].equipInst);
		}
		return retLis;
	}

	public bool IsEquipInstsWeared()
	{
		for (int i = 0; i < needNum; i++)
		{
            if(equipOwnList[i].isEquiped)
            {
				return true;
            }
		}
		return false;
	}
}
