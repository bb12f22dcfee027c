/// <summary>
/// Builds guide events from configuration strings or typed arguments, and checks whether a guide
/// event's goal is already met in the player's current state. The string form "type_arg1_arg2" is
/// split on underscores, each part parsed as an integer, and passed to the typed PackEvent
/// overloads, which attach the argument object that matches the event type. IsGuideEventComplete
/// casts those argument objects back and queries the level, equipment, rabbit, core, system or race
/// preparation controller for the current value.
/// </summary>
public static class GuideEventPacker
{
	//解析xml中的事件属性组合
	public static DalsarexEvent PackEvent(string xmlData)
	{
		// Example: "5_101_2" gives eType 5 and xmlArgs {101, 2}, then calls PackEvent(5, 101, 2).
		// An empty or non-integer part, as in "5__2", makes int.Parse throw a FormatException.
		string[] paramArray = xmlData.Split('_');
		int eType = int.Parse(paramArray[0]);
		if(paramArray.Length > 1)
		{
			int[] xmlArgs = new int[paramArray.Length - 1];
			for (int i = 1; i < paramArray.Length; i++)
			{
				xmlArgs[i-1] = int.Parse(paramArray[i]);
			}
			return PackEvent((DalsarexEventType)eType, xmlArgs);
		}
		else
		{
			// A string with no underscore yields an event carrying plain GuideEventArgs.
			return PackEvent((DalsarexEventType)eType);
		}
	}

    public static bool IsGuideEventComplete(DalsarexEvent gEvent)
	{
		// Each case casts args to the type PackEvent attaches for that event type, so events built
		// another way can fail with an InvalidCastException.
		switch(gEvent.eventType)
		{
			case DalsarexEventType.GoLevelDetail:
				GoLevelDetailArgs levelDParas = (GoLevelDetailArgs)gEvent.args;
				return LevelInfoController.Instance.IsLevelGuideComplete(levelDParas.levelId, levelDParas.levelStage);
			// These navigation and UI types have no state to inspect, so they are never reported
			// as already complete.
			case DalsarexEventType.ShowCanvas:
			case DalsarexEventType.CloseCanvas:
			case DalsarexEventType.EnterLevel:
            case DalsarexEventType.GuideSpriteClose:
            case DalsarexEventType.GoEndless:
            case DalsarexEventType.EquipSelect:
            case DalsarexEventType.GoLadder:
                case DalsarexEventType.RabbitAvatarOpen:
				return false;
			case DalsarexEventType.EquipWear:
				EquipWearAgrs equipWearPara = (EquipWearAgrs)gEvent.args;
				return GameManager._Player.IsRabbitWearEquip(GameManager._Player.GetOnRaceRabbitId(), equipWearPara.equipId);
			case DalsarexEventType.SystemUnlock:
				SystemUnlockArgs systemUnlockPara = (SystemUnlockArgs)gEvent.args;
				return SystemInfoManager.Instance.IsSystemEffectStatus(systemUnlockPara.systemId);
			case DalsarexEventType.RabbitUpgrade:
				RabbitUpgradeArgs rabUpPara = (RabbitUpgradeArgs)gEvent.args;
				// Compares with >=, so a target of 10 is met when NowLv is 10 or higher.
				return GameManager._Player.GetRabbit(rabUpPara.rabbitId).NowLv >= rabUpPara.targetLevel;
			case DalsarexEventType.EquipForge:
				EquipForgeArgs equipForgePara = (EquipForgeArgs)gEvent.args;
				return EquipInfoController.Instance.HaveThisEquip(equipForgePara.equipId);
			case DalsarexEventType.EquipUpgrade:
				EquipUpgradeArgs equipUpPara = (EquipUpgradeArgs)gEvent.args;
				return EquipInfoController.Instance.IsEquipInTargetLv(equipUpPara.equipId, equipUpPara.targetLv);
			case DalsarexEventType.CoreUpgrade:
				CoreUpgradeArgs coreUpPara = (CoreUpgradeArgs)gEvent.args;
				return NitroCoreInfoController.Instance.GetCoreInfo(coreUpPara.coreId).NowLevel >= coreUpPara.targetLv;
            case DalsarexEventType.CoreForge:
				CoreForgeArgs coreForgePara = (CoreForgeArgs)gEvent.args;
				// A core forge counts as complete once the core can no longer be summoned.
				return NitroCoreInfoController.Instance.GetCoreInfo(coreForgePara.coreId).CanSummon == false;
			case DalsarexEventType.CoreWear:
				CoreWearAgrs coreWearPara = (CoreWearAgrs)gEvent.args;
				return NitroCoreInfoController.Instance.OnWearedCore == coreWearPara.coreId;
			case DalsarexEventType.RabbitEvolute:
				RabbitEvoluteArgs rabEvoluPara = (RabbitEvoluteArgs)gEvent.args;
				return GameManager._Player.GetRabbit(rabEvoluPara.rabbitId).Quality >= rabEvoluPara.quality;
			case DalsarexEventType.BuyRaceItem:
				BuyRaceItemArgs buyItemPara = (BuyRaceItemArgs)gEvent.args;
				return RacePrepareManager.Instance.HaveItemSelectedOption(buyItemPara.raceItemId);
			case DalsarexEventType.SelectAvatar:
				SelectAvatarArgs selectAvatarPara = (SelectAvatarArgs)gEvent.args;
                DataRabbitAvatar avatarData = ConfigDataModel.getInstance().GetRabbitAv(selectAvatarPara.avatarId);
				return GameManager._Player.GetRabbit(avatarData.rabbitId).NowAvId == avatarData.avatId;
			case DalsarexEventType.RabbitSelected:
				RabbitSelectArgs rabbitSelectPara = (RabbitSelectArgs)gEvent.args;
				return rabbitSelectPara.rabbitId == GameManager._Player.GetOnRaceRabbitId();
			case DalsarexEventType.RabbitSelectWithUpgrade:
				RabbitSelectWithUpgradeArgs rabbitSelectUpgradePara = (RabbitSelectWithUpgradeArgs)gEvent.args;
				// Met if the rabbit is already the one on race or has reached targetLv, whichever
				// is true first.
				return rabbitSelectUpgradePara.rabbitId == GameManager._Player.GetOnRaceRabbitId() ||
					GameManager._Player.GetRabbit(rabbitSelectUpgradePara.rabbitId).NowLv >= rabbitSelectUpgradePara.targetLv;
			default:
				// Types without a case, including several that PackEvent builds, such as
				// CoreSelect and EquipTabSelect, are never complete.
				return false;
		}
	}

	//根据类型创建事件
	public static DalsarexEvent PackEvent(DalsarexEventType gType)
	{
		return new DalsarexEvent(gType){args = new GuideEventArgs()};
	}
	//根据类型和参数创建事件
	public static DalsarexEvent PackEvent(DalsarexEventType gType, UnityEngine.Transform target)
	{
		DalsarexEvent evt = new DalsarexEvent(gType);
		// Only SetGuideArrowWidget is accepted; any other type returns null rather than an event.
		if(gType == DalsarexEventType.SetGuideArrowWidget)
		{
			SetGuideArrowWidgetAgrs args = new SetGuideArrowWidgetAgrs();
			args.widget = target;
			evt.args = args;
		}
		else
		{
			return null;
		}
		return evt;
	}
    /// <summary>
    /// paras must hold as many values as the chosen type reads, for example two for GoLevelDetail;
    /// fewer values throw an IndexOutOfRangeException.
    /// </summary>
    public static DalsarexEvent PackEvent(DalsarexEventType gType, params int[] paras)
    {
	    DalsarexEvent evt = new DalsarexEvent(gType);

        switch (gType)
        {
            case DalsarexEventType.GoLevelDetail:
	            var lvdArgs = new GoLevelDetailArgs();
	            lvdArgs.levelId = paras[0];
	            lvdArgs.levelStage = paras[1];
                evt.args = lvdArgs;
                break;
            case DalsarexEventType.EnterLevel:
	            var elArgs = new EnterLevelArgs();
	            elArgs.levelId = paras[0];
                evt.args = elArgs;
                break;
            case DalsarexEventType.CloseCanvas:
	            var ccArgs = new CloseUIArgs();
	            ccArgs.closedRootType = (UIRootType)paras[0];
                evt.args = ccArgs;
                break;
            case DalsarexEventType.ShowCanvas:
	            ShowUIArgs suiArgs = new ShowUIArgs();
	            suiArgs.rootType = (UIRootType)paras[0];
                evt.args = suiArgs;
                break;
            case DalsarexEventType.RabbitSelected:
	            var rsArgs = new RabbitSelectArgs();
	            rsArgs.rabbitId = paras[0];
                evt.args = rsArgs;
                break;
            case DalsarexEventType.RabbitSelectWithUpgrade:
	            var rsuArgs = new RabbitSelectWithUpgradeArgs();
	            rsuArgs.rabbitId = paras[0];
	            rsuArgs.targetLv = paras[1];
                evt.args = rsuArgs;
                break;
            case DalsarexEventType.RabbitUpgrade:
	            var ruArgs = new RabbitUpgradeArgs();
	            ruArgs.rabbitId = paras[0];
	            ruArgs.targetLevel = paras[1];
	            evt.args = ruArgs;
	            break;
			case DalsarexEventType.EquipForge:
				var efArgs = new EquipForgeArgs();
                efArgs.equipId = paras[0];
				evt.args = efArgs;
				break;
			case DalsarexEventType.EquipUpgrade:
				var euArgs = new EquipUpgradeArgs();
                euArgs.equipId = paras[0];
				euArgs.targetLv = paras[1];
				evt.args = euArgs;
				break;
			case DalsarexEventType.EquipSelect:
				var esArgs = new EquipSelectArgs();
				esArgs.equipId = paras[0];
				evt.args = esArgs;
				break;
			case DalsarexEventType.SelectAvatar:
				var saArgs = new SelectAvatarArgs();
				saArgs.avatarId = paras[0];
				evt.args = saArgs;
				break;
			case DalsarexEventType.RaceItemBuffDetail:
				var dvArgs = new RaceItemDetailAgrs();
				dvArgs.raceItemId = paras[0];
				evt.args = dvArgs;
				break;
			case DalsarexEventType.SystemUnlock:
				var suArgs = new SystemUnlockArgs();
				suArgs.systemId = paras[0];
				evt.args = suArgs;
				break;
			case DalsarexEventType.BuyRaceItem:
				var briArgs = new BuyRaceItemArgs();
				briArgs.raceItemId = paras[0];
				evt.args = briArgs;
				break;
			case DalsarexEventType.EquipWear:
				var ewArgs = new EquipWearAgrs();
				ewArgs.equipId = paras[0];
				evt.args = ewArgs;
				break;
			case DalsarexEventType.RabbitEvolute:
				var reArgs = new RabbitEvoluteArgs();
				reArgs.rabbitId = paras[0];
				reArgs.quality = paras[1];
				evt.args = reArgs;
				break;
			case DalsarexEventType.CoreForge:
				var cfArgs = new CoreForgeArgs();
				cfArgs.coreId = paras[0];
				evt.args = cfArgs;
				break;
			case DalsarexEventType.CoreSelect:
				var cselArgs = new CoreSelectArgs();
				cselArgs.coreId = paras[0];
				evt.args = cselArgs;
				break;
			case DalsarexEventType.CoreTabSelect:
				var ctabArgs = new CoreTabSelectd();
                ctabArgs.coreTabIndex = paras[0];
				evt.args = ctabArgs;
				break;
			case DalsarexEventType.CoreUpgrade:
				var cuArgs = new CoreUpgradeArgs();
				cuArgs.coreId = paras[0];
				// With one argument the core id also serves as targetLv: (CoreUpgrade, 3) gives
				// coreId 3 and targetLv 3.
				cuArgs.targetLv = paras.Length > 1 ? paras[1] : paras[0];
				evt.args = cuArgs;
				break;
			case DalsarexEventType.CoreWear:
				var cwArgs = new CoreWearAgrs();
				cwArgs.coreId = paras[0];
				evt.args = cwArgs;
				break;
			case DalsarexEventType.EquipTabSelect:
				var etsIndex = new EquipTabSelect();
				etsIndex.tabSelectIndex = paras[0];
				evt.args = etsIndex;
				break;
            // Types not listed here get no argument object assigned, and the paras are ignored.
            default:
                break;
        }
        return evt;
    }
}
