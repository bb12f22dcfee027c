/*
 * Holds a list of reward entries built from reward items, a single entry or a formatted reward
 * string, and applies each entry's hooks across the list. GetRwdList refreshes every entry's owned
 * count before returning the list, while GetRwdListSimple returns it unchanged. SpendRwdCustom
 * spends each entry in list order. IsCollectionOwnWearedEquip reports whether any equipment entry
 * has a worn instance.
 */
using System.Collections.Generic;

public class RewardLocalCollection
{
	//////奖励简单处理
	private List<RewardLocalBase> normalRwdList;

	public RewardLocalCollection(RewardItem[] items)
	{
		normalRwdList = new List<RewardLocalBase>();
		Init (items);
    }
    public RewardLocalCollection(RewardLocalBase item)
    {
	    // The list holds the passed entry itself, so later changes through either reference are
	    // shared.
	    normalRwdList = new List<RewardLocalBase>(){item};
    }

    public RewardLocalCollection(string cmpStr)
    {
	    normalRwdList = new List<RewardLocalBase>();
        RewardItem[] ret = ResourceManager.GetRewardFormatItems(cmpStr);
        Init(ret);
    }

    public List<RewardLocalBase> GetRwdListSimple()
    {
	    return normalRwdList;
    }

	//奖励列表
	public List<RewardLocalBase> GetRwdList()
	{
		UpdateRwdList();        
      	return normalRwdList;
	}

	public void Init(RewardItem[] rItems)
	{
		// Clearing first means a repeated Init replaces the entries rather than appending to them.
		if (normalRwdList.Count > 0)
			normalRwdList.Clear();

		for (int i = 0; i < rItems.Length; i++)
		{
			normalRwdList.Add (ResourceManager.PackRewardBasePara(rItems[i]));
		}
	}

	public void SpendRwdCustom()
	{
		foreach (RewardLocalBase rwd in normalRwdList)
		{			
            rwd.SpendOwnNoCheck();
        }
	}

	public void UpdateRwdList()
	{
        foreach (RewardLocalBase rwd in normalRwdList)
        {
	        rwd.UpdateOwnValue();
		}
	}



    //用以判别背包里面的装备是否被佩戴
	public bool IsCollectionOwnWearedEquip()
	{
        foreach (RewardLocalBase rwd in normalRwdList)
        {			
			if(rwd.type == BpRewardType.Equip)
			{
				// Relies on every entry typed Equip being an EquipRewardExpand.
				EquipRewardExpand equip = rwd as EquipRewardExpand;
                if(equip.IsEquipInstsWeared())
                {
                    return true;
                }
			}
        }
        return false;
	}
}
