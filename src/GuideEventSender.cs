/*
 * Turns player actions in the UI into guide events so the running guide can react to them. Each
 * public method packs an event type and its ids with GuideEventPacker.PackEvent and fires it at
 * once through DalsarexEventHandler.FireEvent. Nearly all of them first check IsInGuideStatus,
 * which reads RookieGuideManager.Instance.IsInGuideState, so nothing is fired while the guide is
 * off. SendSpriteCloseEvt is the only sender with no such check. No state is kept here, and each
 * call packs a fresh event.
 */
using UnityEngine;

public static class GuideEventSender
{
    public static void SendGoLevelDetailEvt(int levelId)
    {
        // Uses the three-argument PackEvent with a trailing 0, where SendEnterLevelEvt passes the
        // level id alone.
        if(IsInGuideStatus())
        {
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.GoLevelDetail, levelId, 0);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendSpriteCloseEvt()
    {
        // There is no guide-state check here, so this close event fires even when the guide is not
        // running.
        DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.GuideSpriteClose);
        DalsarexEventHandler.FireEvent(evt);
    }

    public static void SendCanvasOpenEvt(UIRootType rType)
    {
        if (IsInGuideStatus())
        {
            // The UIRootType is cast to int so that canvas events carry a plain integer like the
            // other senders.
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.ShowCanvas, (int)rType);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendCanvasCloseEvt(UIRootType rType)
    {
        if (IsInGuideStatus())
        {
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.CloseCanvas, (int)rType);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendEnterRabbitListEvt()
    {
        if (IsInGuideStatus())
        {
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.RabbitSelectedOpen);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendRabbitSelectEvt(int rabbitId)
    {
        if (IsInGuideStatus())
        {
            // Fires two events in this order, RabbitSelected with the id alone and then
            // RabbitSelectWithUpgrade with the id and 0. A step waiting on either type is matched
            // by the same selection.
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.RabbitSelected, rabbitId);
            DalsarexEventHandler.FireEvent(evt);
            evt = GuideEventPacker.PackEvent(DalsarexEventType.RabbitSelectWithUpgrade, rabbitId, 0);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendRabbitUpgradeEvt(int rabbitId, int targetLv)
    {
        if (IsInGuideStatus())
        {
            // The target level goes in as the second packed value, after the rabbit id.
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.RabbitUpgrade, rabbitId, targetLv);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendRabbitEvoluteEvt(int rabbitId, int nowQuality)
    {
        if (IsInGuideStatus())
        {
            // The second value is the quality passed in by the caller, packed the same way as the
            // level in the upgrade event.
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.RabbitEvolute, rabbitId, nowQuality);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendEnterLevelEvt(int levelId)
    {
        if (IsInGuideStatus())
        {
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.EnterLevel, levelId);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendEnterLadderEvt()
    {
        if(IsInGuideStatus())
        {
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.GoLadder);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendEnterEndlessEvt()
    {
        if (IsInGuideStatus())
        {
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.GoEndless);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendEnterAvatarListEvt()
    {
        if (IsInGuideStatus())
        {
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.RabbitAvatarOpen);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendSelectAvatarEvt(int avId)
    {
        if (IsInGuideStatus())
        {
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.SelectAvatar, avId);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendEquipUpgradeEvt(int equipId, int targetLv)
    {
        if (IsInGuideStatus())
        {
            // The equipment id comes first and the target level second, matching the order used
            // for rabbit and core upgrades.
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.EquipUpgrade, equipId, targetLv);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendEquipSelectedEvt(string inst)
    {
        if (IsInGuideStatus())
        {
            // Maps the instance string to the numeric equipment id. This fires the same
            // EquipSelect event that SendEquipSelectedEvt1 fires for callers that already hold the
            // id.
            int equipId = EquipInfoController.Instance.GetEquipInfo(inst).Id;
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.EquipSelect, equipId);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendGoEquipForgeEvt()
    {
        if (IsInGuideStatus())
        {
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.EquipForgeOpen);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendEquipForgeEvt(int equipId)
    {
        if (IsInGuideStatus())
        {
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.EquipForge, equipId);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendCoreForgeEvt(int coreId)
    {
        if (IsInGuideStatus())
        {
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.CoreForge, coreId);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendCoreUpgradeEvt(int coreId, int nowLv)
    {
        if (IsInGuideStatus())
        {
            // The core id comes first and the current level second.
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.CoreUpgrade, coreId, nowLv);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendCoreSelectedEvt(int coreId)
    {
        if (IsInGuideStatus())
        {
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.CoreSelect, coreId);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendCoreTabSelectedEvt(int tabIndex)
    {
        if (IsInGuideStatus())
        {
            // Tab selection packs only the tab index, so equal indexes in the core and equip tabs
            // stay apart by event type alone.
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.CoreTabSelect, tabIndex);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendCoreWeardEvt(int coreId)
    {
        if (IsInGuideStatus())
        {
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.CoreWear, coreId);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendBuyRaceItemEvt(int raceItemId)
    {
        if (IsInGuideStatus())
        {
            // Only the race item id is packed, with no count or price.
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.BuyRaceItem, raceItemId);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendGuideWidgetSettleEvt(LuaUIObject widget)
    {
        // Reads widget.transform before any guide-state check and forwards it, so the check
        // happens only in the Transform overload.
        SendGuideWidgetSettleEvt(widget.transform);
    }

    public static void SendGuideWidgetSettleEvt(Transform widget)
    {
        if (IsInGuideStatus())
        {
            // Packs the Transform object itself rather than an int, so the event can point the
            // guide arrow at that exact widget.
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.SetGuideArrowWidget, widget);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendAchieveOpenEvt()
    {
        if (IsInGuideStatus())
        {
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.AcheiveOpen);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendSystemUnlockEvt(int systemId)
    {
        if (IsInGuideStatus())
        {
            // Only the system id is packed. UnlockEffectTutorial casts this event's args to
            // SystemUnlockArgs.
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.SystemUnlock, systemId);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendEquipForgeConfirmEvt()
    {
        if (IsInGuideStatus())
        {
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.EquipForgeConfirm);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendGetRewardEvt()
    {
        if (IsInGuideStatus())
        {
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.GetReward);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendEquipWearEvt(int equipId, int rabbitId)
    {
        if (IsInGuideStatus())
        {
            // The equipment id comes first and the receiving rabbit's id second.
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.EquipWear, equipId, rabbitId);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendEquipUpgradeOpenEvt()
    {
        if (IsInGuideStatus())
        {
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.EquipUpgradeOpen);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendEquipTabSelectedEvt(int tabIndex)
    {
        if (IsInGuideStatus())
        {
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.EquipTabSelect,tabIndex);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendEquipSelectedEvt1(int equipId)
    {
        if (IsInGuideStatus())
        {
            // Fires the same EquipSelect event as the string overload, so listeners cannot tell
            // which overload sent it.
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.EquipSelect, equipId);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    public static void SendRabbitInfoTabSelectedEvt()
    {
        if (IsInGuideStatus())
        {
            DalsarexEvent evt = GuideEventPacker.PackEvent(DalsarexEventType.RabbitInfoTabOpen);
            DalsarexEventHandler.FireEvent(evt);
        }
    }

    /// <summary>
    /// This is the shared gate for the senders. Instance creates the manager lazily, and its state
    /// stays false until SetGuideState sets it.
    /// </summary>
    private static bool IsInGuideStatus()
    {
        return RookieGuideManager.Instance.IsInGuideState;
    }
}
