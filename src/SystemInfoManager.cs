/*
 * Tracks game systems by id in two lists, one for opened systems and one for systems waiting for
 * an unlock effect. The two lists are kept apart: adding an id to one list removes it from the
 * other. The lazily created instance lives until Clear drops it, after which the next Instance
 * access starts over with both lists empty. Query methods filter the open list by
 * SystemOpenEventType. IsSystemUnlockWithDescTips shows the configured unlock description as a tip
 * when a system is not yet open.
 */
using UnityEngine;

using System;
using System.Collections.Generic;



public class SystemInfoManager
{
	private static SystemInfoManager instance;
	

	/// <summary>
	/// Ids of opened systems in the order they were added; List.Add does not check for duplicates,
	/// and Remove drops only the first match.
	/// </summary>
	private List<int> gameSystemDefaultOpenStatus=new List<int>();
	private List<int> gameUnlockEffectSysytemStatus=new List<int>();


	public static void Clear()
	{
		
		instance = null;
	}

	public static SystemInfoManager Instance {
		get {
			if(instance==null)
			{
				instance=new SystemInfoManager();
			}
			
			return instance;}
	
	}

	public void AddToSystemOpenStatus(int systemId)
	{
		this.gameSystemDefaultOpenStatus.Add(systemId);
		this.gameUnlockEffectSysytemStatus.Remove(systemId);
	}

	public void AddToSystemEffectStatus(int systemId,bool isFromRace=false)
	{
		this.gameUnlockEffectSysytemStatus.Add(systemId);
		this.gameSystemDefaultOpenStatus.Remove(systemId);
		
	}

    /// <summary>
    /// Keeps open ids whose enum value is one of six types, ignores the rest, and sorts them
    /// ascending, so kept ids 9, 2, 5 come back as 2, 5, 9.
    /// </summary>
    public List<int> GetBottomOpenSystem() 
    {
        List<int> chooseEventIDs = new List<int>();
        foreach (var id in gameSystemDefaultOpenStatus)
        {
            SystemOpenEventType type = SystemOpenEventType.None;
            type = (SystemOpenEventType)id;
            switch (type)
            {
                case SystemOpenEventType.Equip:
                case SystemOpenEventType.Rabbit:
                case SystemOpenEventType.Quest:
                case SystemOpenEventType.Core:
                case SystemOpenEventType.Transfer:
                case SystemOpenEventType.Travel:
                    {
                        chooseEventIDs.Add(id);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
        chooseEventIDs.Sort(delegate(int m1, int m2) { return m1 - m2; });
        return chooseEventIDs;
    }

    /// <summary>
    /// Uses the same filter as GetBottomOpenSystem plus Rank, but the result keeps the open list's
    /// insertion order, unsorted.
    /// </summary>
    public List<int> GetFunctionOpenSystem()
    {
        List<int> ret = new List<int>();

        foreach (var id in gameSystemDefaultOpenStatus)
        {
            SystemOpenEventType type = SystemOpenEventType.None;
            type = (SystemOpenEventType)id;
            switch (type)
            {
                case SystemOpenEventType.Equip:
                case SystemOpenEventType.Rabbit:
                case SystemOpenEventType.Quest:
                case SystemOpenEventType.Core:
                case SystemOpenEventType.Transfer:
                case SystemOpenEventType.Travel:
                case SystemOpenEventType.Rank:
                    {
                        ret.Add(id);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
        return ret;
    }

	public bool IsSystemOpenStatus(int systemId)
	{
		return this.gameSystemDefaultOpenStatus.Contains(systemId);
		
	}
	
	/// <summary>
	/// Returns false only when the id waits in the effect list; every other id, whether open or
	/// never seen, gives true.
	/// </summary>
	public bool IsSystemEffectStatus(int systemId)
	{
		if (this.gameUnlockEffectSysytemStatus.Contains(systemId))
		{
			return false;
		}
		
		if (this.gameSystemDefaultOpenStatus.Contains(systemId))
		{
            return true;
		}

        return true;
		
	}

	public bool IsSystemUnlockWithDescTips(SystemOpenEventType type)
	{
		return IsSystemUnlockWithDescTips1((int)type);
	}

    public bool IsSystemUnlockWithDescTips1(int id)
    {
        bool isfinish = SystemInfoManager.Instance.IsSystemOpenStatus(id);
        if (!isfinish)
        {
            string tips = ConfigDataModel.getInstance().GetUnlockDesc(id);
            GameManager.DynamicWin.ShowTips(tips,1.5f);
        }
        return isfinish;
    }
}
