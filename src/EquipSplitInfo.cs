/*
 * Holds the chip count for one equipment's forge chips, or for the universal chip when made with
 * the parameterless constructor. Both constructors take the chip count out of the player's item
 * packet with AbsorbItem, which removes it there. The universal record has SplitId 3000 and no
 * EquipBase, so the display and full checks test SplitId first.
 */
using UnityEngine;

public class EquipSplitInfo
{
    public EquipSplitInfo(int equipId)
    {
        EquipBase = ConfigDataModel.getInstance().GetEquipinfo(equipId);

        SplitId = EquipBase.equipChipId;
        SplitNum = GameManager._Player.GetItemPacket().AbsorbItem(EquipBase.equipChipId);
        DataItem chipItem = ConfigDataModel.getInstance().GetItemInfo(EquipBase.equipChipId);
        OriginInfo = chipItem.OriginInfo;
        SplitIcon = chipItem.itemIcon;
        EquipId = EquipBase.equipId;
    }

    public EquipSplitInfo()
    {
        SplitId = 3000;
        SplitNum = GameManager._Player.GetItemPacket().AbsorbItem(SplitId);
    }

    public int SplitId { get; private set; }

    public int SplitNum { get; private set; }

    public int EquipId { get; private set; }

    /// <summary>
    /// 默认不存在本地config中
    /// </summary>
    public DataEquipBase EquipBase { get; private set; }

    public bool IsOwned { get; set; }

    public string GetSplitWord()
    {
        if (SplitId == 3000)
            return SplitNum.ToString();
        else
            return string.Format("{0}/{1}", SplitNum, EquipBase.equipChipCount);
    }

    public bool IsSplitFull
    {
        get
        {
            if (SplitId == 3000) return false;

            return SplitNum >= EquipBase.equipChipCount;
        }
    }

    public bool CanForgeEquip(int universalNum, out int needUniversal)
    {
        needUniversal = 0;

        // Own chips alone suffice, with no universal chips needed. Otherwise universal chips fill
        // the shortfall, capped at equipUniversalChipCount. Example: need 10, own 6, universal 9
        // and cap 3 give needUniversal 3 and false, since 6 + 3 < 10.
        if (SplitNum >= EquipBase.equipChipCount)
        {
            return true;
        }
        if ((SplitNum + universalNum) < EquipBase.equipChipCount)
        {
            return false;
        }

        needUniversal = Mathf.Min(EquipBase.equipChipCount - SplitNum, EquipBase.equipUniversalChipCount);
        return SplitNum + needUniversal >= EquipBase.equipChipCount;
    }

    public void SpendEquipForgeSplit(ref int universalNum)
    {
        if (SplitNum >= EquipBase.equipChipCount)
        {
            SplitNum -= EquipBase.equipChipCount;
        }
        else
        {
            // Any shortfall is taken from the caller's universal count, and the own chips drop to
            // zero.
            universalNum = universalNum - (EquipBase.equipChipCount - SplitNum);
            SplitNum = 0;
        }
    }

    public void ResetUniveral(int splitNum)
    {
        // Only the universal record accepts a reset.
        if (SplitId == 3000)
            SplitNum = splitNum;
    }

    public void GainSplit(int num)
    {
        SplitNum += num;
    }

    public string SplitIcon { get; private set; }

    public ItemOriginArgInfo[] OriginInfo { get; private set; }

    public bool HaveNewTip
    {
        get
        {
            return false;
        }
    }
}
