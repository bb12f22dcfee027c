/*
 * Lazy singleton that keeps the player's equipment instances keyed by instance string, and one
 * chip record per configured equipment keyed by equipment id. Key 0 holds the universal chip
 * record. ConstructEquipData fills both maps from a server message, and AddEquip, RemoveEquip and
 * GainSplitToMap keep them current afterwards. Forging reads and spends chips through the
 * per-equipment record and the universal record together. Clear drops the instance, so the next
 * Instance access starts empty.
 */
using System.Collections.Generic;

public class EquipInfoController
{
    private Dictionary<string, EquipInfo> mEquipInfoMap;
    private Dictionary<int, EquipSplitInfo> mEquipSplitMap;

    private static EquipInfoController instance;

    public EquipInfoController()
    {
        EquipIdCollectList = new List<int>();
        mEquipInfoMap = new Dictionary<string, EquipInfo>();
        mEquipSplitMap = new Dictionary<int, EquipSplitInfo>();
    }

    /// <summary>
    /// test server item id
    /// </summary>
    public List<int> EquipIdCollectList { get; private set; }

    public List<int> EquipTotalList { get; private set; }

    public static void Clear()
    {
        instance = null;
    }

    public List<EquipInfo> GetEquipOwnedData()
    {
        List<EquipInfo> sortedDataList = new List<EquipInfo>();

        foreach (EquipInfo item in mEquipInfoMap.Values)
        {
            sortedDataList.Add(item);
        }

        // Values are copied into a new list and sorted with CompareCmd.DoCompare, so reordering
        // the result leaves the map untouched.
        sortedDataList.Sort(CompareCmd.DoCompare);

        return sortedDataList;
    }

    public List<EquipSplitInfo> GetEquipSplitData()
    {
        List<EquipSplitInfo> resList = new List<EquipSplitInfo>();

        foreach (EquipSplitInfo it in mEquipSplitMap.Values)
        {
            // Chip records with a count of zero are left out.
            if (it.SplitNum == 0)
                continue;

            resList.Add(it);
        }

        resList.Sort(CompareCmd.DoCompare);

        return resList;
    }

    public void GainSplitToMap(int splitId, int splitNum)
    {
        // Matches on the chip item id, not on the dictionary key. The first match gains the chips,
        // and an id with no match is ignored.
        using (Dictionary<int, EquipSplitInfo>.ValueCollection.Enumerator it = mEquipSplitMap.Values.GetEnumerator())
        {
            while (it.MoveNext())
            {
                if (it.Current.SplitId == splitId)
                {
                    it.Current.GainSplit(splitNum);
                    break;
                }
            }
        }
    }

    public EquipSplitInfo GetEquipSplitInfo(int id)
    {
        return mEquipSplitMap[id];
    }

    public EquipInfo GetEquipInfo(string inst)
    {
        return mEquipInfoMap[inst];
    }

    public static EquipInfoController Instance
    {
        get
        {
            if (instance == null)
                instance = new EquipInfoController();
            return instance;
        }
    }

    public EquipForgeResult CanForgeEquip(int equipId)
    {
        EquipForgeResult equipForgeRes = new EquipForgeResult();
        // Passes the universal chip count so the equipment's record can report how many universal
        // chips it would need. An id not in the map throws.
        equipForgeRes.result = mEquipSplitMap[equipId].CanForgeEquip(mEquipSplitMap[0].SplitNum, out equipForgeRes.needUniveral);

        return equipForgeRes;
    }

    public int GetUniversalSplitNum()
    {
        return mEquipSplitMap[0].SplitNum;
    }

    public bool IsEquipOwned(int equipId)
    {
        return mEquipSplitMap[equipId].IsOwned;
    }

    public void ConstructEquipData(ByteMessage bm)
    {
        // Read order matters. Owned instances come first, then the chip map is built from config,
        // and only then can the owned equipment ids that follow be marked. Adding the same
        // instance string twice throws, so this runs once per controller.
        int equipCount = bm.readArrLength();
        for (int i = 0; i < equipCount; i++)
        {
            EquipInfo eqInfo = MessagePackFactory.SyncEquipBase(bm);
            MessagePackFactory.SyncEquipLv(bm, eqInfo);
            mEquipInfoMap.Add(eqInfo.Inst, eqInfo);
        }

        EquipTotalList = ConfigDataModel.getInstance().GetEquipSortedList();
        ConstructSplitData();
        equipCount = bm.readArrLength();
        for (int i = 0; i < equipCount; i++)
        {
            int id = bm.readInt();
            mEquipSplitMap[id].IsOwned = true;
        }
    }

    private void ConstructSplitData()
    {
        // Each EquipSplitInfo constructor absorbs its chips out of the item packet, so chip counts
        // move from ItemPacket into this map here.
        for (int i = 0; i < EquipTotalList.Count; i++)
        {
            EquipSplitInfo eqSpInfo = new EquipSplitInfo(EquipTotalList[i]);
            mEquipSplitMap.Add(eqSpInfo.EquipBase.equipId, eqSpInfo);
        }
        mEquipSplitMap.Add(0, new EquipSplitInfo());
    }

    public void AddEquip(EquipInfo equipInfo, bool isFromForge = false)
    {
        mEquipInfoMap.Add(equipInfo.Inst, equipInfo);
        mEquipSplitMap[equipInfo.Id].IsOwned = true;

        // Forging spends chips. The universal count is copied out, reduced by
        // SpendEquipForgeSplit, and written back to entry 0. Example: 10 needed, 7 owned and 5
        // universal leave the record at 0 and universal at 2.
        if (isFromForge)
        {
            int univeralNum = mEquipSplitMap[0].SplitNum;
            mEquipSplitMap[equipInfo.Id].SpendEquipForgeSplit(ref univeralNum);
            mEquipSplitMap[0].ResetUniveral(univeralNum);
        }
    }

    public void RemoveEquip(string inst)
    {
        mEquipInfoMap.Remove(inst);
    }

    public DataEquipBase GetEquipClient(int id)
    {
        return ConfigDataModel.getInstance().GetEquipinfo(id);
    }

    public List<string> CollectEquipInstInNewStatus(bool alterStatus)
    {
        List<string> resList = new List<string>();

        // With alterStatus true, the new flag is cleared while collecting, so a second call
        // returns an empty list.
        foreach (EquipInfo it in mEquipInfoMap.Values)
        {
            if (it.IsNew)
            {
                if (alterStatus)
                {
                    it.IsNew = false;
                }
                resList.Add(it.Inst);
            }
        }

        return resList;
    }

    public bool IsEquiqServerDataNewStatus
    {
        get
        {
            using (Dictionary<string, EquipInfo>.ValueCollection.Enumerator it = mEquipInfoMap.Values.GetEnumerator())
            {
                while (it.MoveNext())
                {

                    if (it.Current.IsNew)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }

    public bool IsEquipSplitDataNewStatus
    {
        get
        {
            foreach (EquipSplitInfo it in mEquipSplitMap.Values)
            {
                if (it.HaveNewTip)
                    return true;
            }

            return false;
        }
    }

    public bool HaveThisEquip(int equipId)
    {
        // Scans by config id. Several instances of one id may exist, and GetEquipInfoById returns
        // the first one found in dictionary order.
        using (var it = mEquipInfoMap.Values.GetEnumerator())
        {
            while (it.MoveNext())
            {
                if (it.Current.Id == equipId)
                {
                    return true;
                }
            }
        }

        return false;
    }


    public bool HaveNewTip
    {
        get
        {
            // Same test as IsEquiqServerDataNewStatus: true if any instance is new.
            using (Dictionary<string, EquipInfo>.ValueCollection.Enumerator it = mEquipInfoMap.Values.GetEnumerator())
            {
                while (it.MoveNext())
                {

                    if (it.Current.IsNew)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }

    public bool IsEquipInTargetLv(int equipId, int targetLv)
    {
        using (var it = mEquipInfoMap.Values.GetEnumerator())
        {
            while (it.MoveNext())
            {
                if (it.Current.Id == equipId && it.Current.NowLv >= targetLv)
                {
                    return true;
                }
            }
        }
        
        return false;
    }
	
	public EquipInfo GetEquipInfoById(int equipId)
	{
		using (var it = mEquipInfoMap.Values.GetEnumerator())
        {
            while (it.MoveNext())
            {
                if (it.Current.Id == equipId)
                {
                    return it.Current;
                }
            }
        }
        
        return null;
	}
	
	public string GetEquipInstById( int equipId )
	{
		// Needs an owned instance with this id; otherwise info is null and reading Inst throws.
		EquipInfo info = GetEquipInfoById(equipId);
		return info.Inst;
	}
}
