/*
 * Defines the argument payloads carried by DalsarexEvent, plus a static controller that queues and
 * triggers guide-style popups. Each args struct implements ArgsEquals by unboxing the other
 * argument to its own type and comparing selected fields, so comparing args of different struct
 * types throws InvalidCastException. DalsarexEventController keeps one EventInstance per GuideType
 * slot. AddPlan routes a payload to that slot's queue, and the Fire methods drain one entry at a
 * time. The AddRewardInfoToPlan helpers build LuaRewardInfo records for the reward popup queue.
 */
using UnityEngine;

#region Event DataStructure

public struct EnterLevelArgs : IDalsarexEventArgs
{
    public int levelId;

    public bool ArgsEquals(IDalsarexEventArgs args)
    {
        // The unbox requires args to be an EnterLevelArgs; the same pattern repeats in every
        // struct below except the two that never cast.
        EnterLevelArgs l = (EnterLevelArgs)args;
        return levelId == l.levelId;
    }
}

/// <summary>
/// ArgsEquals never reports equal, not even against a copy of itself, so an event carrying this
/// payload never matches in EventEquals.
/// </summary>
public struct SetGuideArrowWidgetAgrs : IDalsarexEventArgs
{
    public Transform widget;
    public bool ArgsEquals(IDalsarexEventArgs args)
    {
        return false;
    }
}

/// <summary>
/// Only levelId takes part in equality.
/// </summary>
public struct GoLevelDetailArgs : IDalsarexEventArgs
{
    public int levelId;
    public int levelStage;

    public bool ArgsEquals(IDalsarexEventArgs args)
    {
        GoLevelDetailArgs l = (GoLevelDetailArgs)args;
        // Two payloads with the same levelId but different levelStage compare equal.
        return levelId == l.levelId;
    }
}

public struct RabbitUpgradeArgs : IDalsarexEventArgs
{
    public int rabbitId;
    public int targetLevel;

    public bool ArgsEquals(IDalsarexEventArgs args)
    {
        RabbitUpgradeArgs l = (RabbitUpgradeArgs)args;
        return rabbitId == l.rabbitId && targetLevel == l.targetLevel;
    }
}

public struct RabbitSelectArgs : IDalsarexEventArgs
{
    public int rabbitId;
    public bool ArgsEquals(IDalsarexEventArgs args)
    {
        RabbitSelectArgs l = (RabbitSelectArgs)args;
        return rabbitId == l.rabbitId;
    }
}

/// <summary>
/// Equality uses rabbitId alone.
/// </summary>
public struct RabbitSelectWithUpgradeArgs : IDalsarexEventArgs
{
    public int rabbitId;
    public int targetLv;
    public bool ArgsEquals(IDalsarexEventArgs args)
    {
        RabbitSelectWithUpgradeArgs l = (RabbitSelectWithUpgradeArgs)args;
        // targetLv is not compared, so selections of the same rabbit at different target levels
        // are equal.
        return rabbitId == l.rabbitId;
    }
}

public struct CloseUIArgs : IDalsarexEventArgs
{
    public UIRootType closedRootType;

    public bool ArgsEquals(IDalsarexEventArgs args)
    {
        CloseUIArgs l = (CloseUIArgs)args;
        return closedRootType == l.closedRootType;
    }
}

public struct ShowUIArgs : IDalsarexEventArgs
{
    public UIRootType rootType;

    public bool ArgsEquals(IDalsarexEventArgs args)
    {
        ShowUIArgs l = (ShowUIArgs)args;
        return rootType == l.rootType;
    }
}

public struct SelectAvatarArgs : IDalsarexEventArgs
{
    public int avatarId;

    public bool ArgsEquals(IDalsarexEventArgs args)
    {
        SelectAvatarArgs sa = (SelectAvatarArgs)args;
        return avatarId == sa.avatarId;
    }
}

public struct RabbitEvoluteArgs : IDalsarexEventArgs
{
    public int rabbitId;
    public int quality;

    public bool ArgsEquals(IDalsarexEventArgs args)
    {
        RabbitEvoluteArgs a = (RabbitEvoluteArgs)args;
        return rabbitId == a.rabbitId && quality == a.quality;
    }
}
public struct EquipForgeArgs : IDalsarexEventArgs
{
    public int equipId;
    public bool ArgsEquals(IDalsarexEventArgs args)
    {
        EquipForgeArgs l = (EquipForgeArgs)args;
        return equipId == l.equipId;
    }
}

public struct EquipUpgradeArgs : IDalsarexEventArgs
{
    public int equipId;
    public int targetLv;

    public bool ArgsEquals(IDalsarexEventArgs args)
    {
        EquipUpgradeArgs l = (EquipUpgradeArgs)args;
        return equipId == l.equipId && targetLv == l.targetLv;
    }
}

public struct EquipSelectArgs : IDalsarexEventArgs
{
    public int equipId;

    public bool ArgsEquals(IDalsarexEventArgs args)
    {
        EquipSelectArgs l = (EquipSelectArgs)args;
        return equipId == l.equipId;
    }
}

public struct BuyRaceItemArgs : IDalsarexEventArgs
{
    public int raceItemId;
    public bool ArgsEquals(IDalsarexEventArgs args)
    {
        BuyRaceItemArgs l = (BuyRaceItemArgs)args;
        return raceItemId == l.raceItemId;
    }
}

public struct RaceItemDetailAgrs : IDalsarexEventArgs
{
    public int raceItemId;
    public bool ArgsEquals(IDalsarexEventArgs args)
    {
        RaceItemDetailAgrs l = (RaceItemDetailAgrs)args;
        return raceItemId == l.raceItemId;
    }
}

/// <summary>
/// Equality uses the equip only, not the rabbit.
/// </summary>
public struct EquipWearAgrs : IDalsarexEventArgs
{
    public int equipId;
    public int rabbitId;
    public bool ArgsEquals(IDalsarexEventArgs args)
    {
        EquipWearAgrs l = (EquipWearAgrs)args;
        // The same equipId worn on different rabbits compares equal.
        return equipId == l.equipId;
    }
}

public struct SystemUnlockArgs : IDalsarexEventArgs
{
    public int systemId;

    public bool ArgsEquals(IDalsarexEventArgs args)
    {
        SystemUnlockArgs s = (SystemUnlockArgs)args;
        return systemId == s.systemId;
    }
}

public struct CoreForgeArgs : IDalsarexEventArgs
{
    public int coreId;
    public bool ArgsEquals(IDalsarexEventArgs args)
    {
        CoreForgeArgs l = (CoreForgeArgs)args;
        return coreId == l.coreId;
    }
}

public struct CoreSelectArgs : IDalsarexEventArgs
{
    public int coreId;
    public bool ArgsEquals(IDalsarexEventArgs args)
    {
        CoreSelectArgs l = (CoreSelectArgs)args;
        return coreId == l.coreId;
    }
}

public struct CoreUpgradeArgs : IDalsarexEventArgs
{
    public int coreId;
    public int targetLv;

    public bool ArgsEquals(IDalsarexEventArgs args)
    {
        CoreUpgradeArgs l = (CoreUpgradeArgs)args;
        return coreId == l.coreId && targetLv == l.targetLv;
    }
}

public struct CoreTabSelectd : IDalsarexEventArgs
{
    public int coreTabIndex;

    public bool ArgsEquals(IDalsarexEventArgs args)
    {
        CoreTabSelectd l = (CoreTabSelectd)args;
        return coreTabIndex == l.coreTabIndex;
    }
}

public struct EquipTabSelect : IDalsarexEventArgs
{
    public int tabSelectIndex;
    public bool ArgsEquals(IDalsarexEventArgs args)
    {
        EquipTabSelect l = (EquipTabSelect)args;
        return tabSelectIndex == l.tabSelectIndex;
    }
}

/// <summary>
/// Equality uses the core only, not the rabbit.
/// </summary>
public struct CoreWearAgrs : IDalsarexEventArgs
{
    public int coreId;
    public int rabbitId;
    public bool ArgsEquals(IDalsarexEventArgs args)
    {
        CoreWearAgrs l = (CoreWearAgrs)args;
        // The same coreId on different rabbits compares equal.
        return coreId == l.coreId;
    }
}

/// <summary>
/// Carries no data and matches any args without casting, so it never throws on a payload of another
/// type.
/// </summary>
public struct GuideEventArgs : IDalsarexEventArgs
{
    public bool ArgsEquals(IDalsarexEventArgs args)
    {
        return true;
    }
}

#endregion

public static class DalsarexEventController
{
    /// <summary>
    /// Slot positions must agree with the GuideType values cast to int below; FireAwakeEvent also
    /// scans exactly these three slots, in this order.
    /// </summary>
    static EventInstance[] guideFolder = new EventInstance[]
    {
        new WndLinkInstance(),
        new RewardPopInstance(),
        new SystemOpenInstance()
    };

    /// <summary>
    /// Passes the Lua refresh callback to the reward handler, which either feeds it the next queued
    /// reward or closes the popup when none remain.
    /// </summary>
    public static void FireRewardEvent(object onRefresh)
    {
        guideFolder[(int)GuideType.RewardPop].ProcessInstance(onRefresh);
    }

    /// <summary>
    /// Shows at most one queued system-unlock effect, and only when no Lua canvas is current.
    /// </summary>
    public static void FireSystemOpenEvent()
    {
        guideFolder[(int)GuideType.SystemOpen].ProcessInstance();
    }

    public static void AddPlan(GuideType type, object para)
    {
        guideFolder[(int)type].AddPlan(para);
    }

    /// <summary>
    /// Runs only the first slot in array order that has pending work. For example, with both a
    /// window link and a reward pending, only the window link is processed on this call.
    /// </summary>
    public static void FireAwakeEvent()
    {
        for (int i = 0; i < 3; i++)
        {
            if (guideFolder[i].HavePlan)
            {
                guideFolder[i].ProcessInstance();
                break;
            }
        }
    }

    /// <summary>
    /// The title is the localized word for langType.
    /// </summary>
    public static void AddRewardInfoToPlan(RewardLocalCollection collection, LanguageConstantType langType)
    {
        LuaRewardInfo tempLuaTreasureInfo = new LuaRewardInfo();
        tempLuaTreasureInfo.collection = collection;
        tempLuaTreasureInfo.type = RewardLuaType.Other;
        tempLuaTreasureInfo.tittle = ConfigDataModel.getInstance().GetBpWord(langType);

        AddPlan(GuideType.RewardPop, tempLuaTreasureInfo);
    }

    /// <summary>
    /// The localized text is used as a format string with value as its single argument, {0}.
    /// </summary>
    public static void AddRewardInfoToPlan(RewardLocalCollection collection, LanguageConstantType langType, object value)
    {
        LuaRewardInfo tempLuaTreasureInfo = new LuaRewardInfo();
        tempLuaTreasureInfo.collection = collection;
        tempLuaTreasureInfo.type = RewardLuaType.Other;
        tempLuaTreasureInfo.tittle = string.Format(ConfigDataModel.getInstance().GetBpWord(langType), value);

        AddPlan(GuideType.RewardPop, tempLuaTreasureInfo);
    }

    /// <summary>
    /// Uses title as given, with no localized lookup.
    /// </summary>
    public static void AddRewardInfoToPlan(RewardLocalCollection collection, string title)
    {
        LuaRewardInfo tempLuaTreasureInfo = new LuaRewardInfo();
        tempLuaTreasureInfo.collection = collection;
        tempLuaTreasureInfo.type = RewardLuaType.Other;
        tempLuaTreasureInfo.tittle = title;

        AddPlan(GuideType.RewardPop, tempLuaTreasureInfo);
    }


    /// <summary>
    /// Equip rewards carry only the equip id; collection and title stay unset.
    /// </summary>
    public static void AddEquipRewardInfoToPlan(int equipId)
    {
        LuaRewardInfo tempLuaTreasureInfo = new LuaRewardInfo();
        tempLuaTreasureInfo.type = RewardLuaType.Equip;
        tempLuaTreasureInfo.equipId = equipId;

        AddPlan(GuideType.RewardPop, tempLuaTreasureInfo);
    }

    /// <summary>
    /// Core rewards carry only the core id; collection and title stay unset.
    /// </summary>
    public static void AddCoreRewardInfoToPlan(int coreId)
    {
        LuaRewardInfo tempLuaTreasureInfo = new LuaRewardInfo();
        tempLuaTreasureInfo.type = RewardLuaType.Core;
        tempLuaTreasureInfo.coreId = coreId;

        AddPlan(GuideType.RewardPop, tempLuaTreasureInfo);
    }
}
