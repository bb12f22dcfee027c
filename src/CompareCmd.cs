/*
 * Comparison methods for sorting game lists, each shaped as a Comparison<T> where a negative
 * result puts the first argument first. Most sort by one or two fields and fall back to an id or
 * level. Several put higher quality or level first by subtracting in reverse order. Some read
 * extra data, such as the config model for avatars or the core controller for a predecessor core.
 */
using System;

public static class CompareCmd
{
    /// <summary>
    /// 天赋卡
    /// </summary>
    /// <param name="font">以youhua排序</param>
    /// <param name="behind"></param>
    /// <returns></returns>
    public static int DoCompare(DataStartItem font, DataStartItem behind)
    {
        // Sorts by ascending startItemId.
        return font.startItemId - behind.startItemId;
    }


    public static int DoCompare(DataStage font, DataStage behind)
    {
        return font.stageStar - behind.stageStar;
    }

    public static int DoCompare(DataLevel font, DataLevel behind)
    {
        return font.levelShortName - behind.levelShortName;
    }

    public static int DoCompare(DataEndlessRankReward font, DataEndlessRankReward behind)
    {
        // The operands are swapped, so higher rankId sorts first.
        return behind.rankId - font.rankId;
    }

    public static int DoCompare(MatEquipForgeInfo font, MatEquipForgeInfo behind)//锻造选择与兔子装备页面排序相同规则
    {
        // Higher lv goes first; at equal lv an equipped item goes ahead of an unequipped one.
        return font.lv == behind.lv ? 
            ((font.isEquiped == behind.isEquiped) ? 0 : (font.isEquiped ? -1 : 1))
            : behind.lv - font.lv ;
    }


    /// <summary>
    /// Owned avatars go first; then, using config data looked up by avId, higher avatQuality goes
    /// first and lower avatId breaks ties.
    /// </summary>
    public static int DoCompare(RabbitAvInfo font, RabbitAvInfo behind)
    {
        if (font.isOwn != behind.isOwn)
        {
            return font.isOwn ? -1 : 1;
        }
        ConfigDataModel model = ConfigDataModel.getInstance();
        DataRabbitAvatar f = model.GetRabbitAv(font.avId);
        DataRabbitAvatar b = model.GetRabbitAv(behind.avId);
        if (f.avatQuality == b.avatQuality)
        {
            return f.avatId - b.avatId;
        }
        return b.avatQuality - f.avatQuality;
    }

    public static int DoCompare(RabbitInfo font, RabbitInfo behind)
    {
        return font.BaseProp.rabbitOrder - behind.BaseProp.rabbitOrder;
    }

    public static int DoCompare(EquipInfo font, EquipInfo behind)
    {
        // Higher equipQuality goes first, then lower Id, then higher NowLv, then Inst by
        // String.Compare, which is culture-sensitive.
        return font.BaseProp.equipQuality == behind.BaseProp.equipQuality
            ? (font.Id == behind.Id ? (font.NowLv == behind.NowLv ? String.Compare(font.Inst, behind.Inst) : behind.NowLv - font.NowLv) : font.Id - behind.Id)
            : behind.BaseProp.equipQuality - font.BaseProp.equipQuality;
    }

    public static int DoCompare(DataEquipBase font, DataEquipBase behind)
    {
        return font.equipQuality == behind.equipQuality
            ? font.equipId - behind.equipId
            : behind.equipQuality - font.equipQuality;
    }

    public static int DoCompare(QuestInfo font, QuestInfo behind)
    {
        if (font.Status == behind.Status)
        {
            // Within one status, higher progress goes first and then lower taskWeight; across
            // statuses Finished leads and the rest follow their enum values in ascending order.
            return font.GetProcessValue() == behind.GetProcessValue() ? font.questBase.taskWeight - behind.questBase.taskWeight
                : (font.GetProcessValue() - behind.GetProcessValue() > 0 ? -1 : 1);
        }
        if (font.Status == QuestInfo.QuestStatus.Finished)
        {
            return -1;
        }
        if (behind.Status == QuestInfo.QuestStatus.Finished)
        {
            return 1;
        }
        return (int)font.Status - (int)behind.Status;
    }

    public static int DoCompare(DataRookieGuide font, DataRookieGuide behind)
    {
        return font.classifyItem.partIndex == behind.classifyItem.partIndex ? font.classifyItem.elementIndex - behind.classifyItem.elementIndex
            : font.classifyItem.partIndex - behind.classifyItem.partIndex;
    }

    public static int DoCompare(EquipSplitInfo font, EquipSplitInfo behind)
    {
        // Entries with SplitId 3000 go ahead of all others; the rest use higher equipQuality
        // first, then lower equipId.
        if (font.SplitId == 3000)
        {
            return behind.SplitId == 3000 ? 0 : -1;
        }
        if (behind.SplitId == 3000)
        {
            return 1;
        }
        if (font.EquipBase.equipQuality == behind.EquipBase.equipQuality)
        {
            return font.EquipBase.equipId - behind.EquipBase.equipId;
        }
        return behind.EquipBase.equipQuality - font.EquipBase.equipQuality;
    }

    public static int DoCompare(TravalFrdInfo me, TravalFrdInfo oth)
    {
        if (me.State != oth.State)
        {
            // When states differ, an entry in the Done state goes after the other; otherwise
            // higher RabbitLv goes first.
            return me.State == TravalRabbitType.Done ? 1 : -1;
        }
        if (me.RabbitLv == oth.RabbitLv)
        {
            return 0;
        }
        return (me.RabbitLv < oth.RabbitLv) ? 1 : -1;
    }

    public static int DoCompare(NitroCoreInfo font, NitroCoreInfo behind)
    {
        // Orders a chain by previousId. A core with no predecessor sorts first, and a core
        // directly following another sorts after it. Unrelated pairs, two cores with no
        // predecessor, and a core with itself, compare as 0.
        if (font.Id == behind.Id)
            return 0;
        var previousId = font.BaseInfo.previousId;
        if (previousId == 0)
            return behind.BaseInfo.previousId == 0 ? 0 : -1;
        var pre = NitroCoreInfoController.Instance.GetCoreInfo(previousId);
        // Before the chain checks, a core whose CoreType is nonzero but whose predecessor's
        // CoreType is 0 is placed first.
        if (font.BaseInfo.CoreType != 0 && pre.BaseInfo.CoreType == 0)
        {
            return -1;
        }
        if (previousId == behind.Id)
            return 1;
        return behind.BaseInfo.previousId == font.Id ? -1 : 0;
    }

    public static int DoCoreListCompare(NitroCoreInfo cur, NitroCoreInfo behind)
    {
        // Owned cores go first, ordered by higher NowLevel and then higher NowStar; unowned cores
        // follow in ascending Id.
        if (cur.IsHas)
        {
            if (behind.IsHas)
            {
                return cur.NowLevel != behind.NowLevel ? 
                    (cur.NowLevel > behind.NowLevel ? -1 : 1) : behind.NowStar - cur.NowStar;
            }
            return -1;
        }
        return behind.IsHas ? 1 : cur.Id - behind.Id;
    }
}
