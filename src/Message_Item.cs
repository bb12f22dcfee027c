/*
 * Handles item, equipment and reward notifications and sends equipment actions. List notifications
 * rebuild the player's item packet or equipment data from the ByteMessage. Upgrade, sell, dress,
 * remove and forge requests post an object[] or Lua callback as context, and the matching handler
 * reads it back with ProtoMsgCheckState.GetParas using the same command constant. Each handler
 * applies the server data, runs the Lua callback, refreshes the current canvas, and for some
 * actions notifies the guide module or the reward display.
 */
using System;
using System.Collections;
using UnityEngine;


public static class Message_Item
{
  public static void OnItemListRcv(Notification notify)
  {
    ByteMessage bm = notify.GetBm();
    int itemSize = bm.readArrLength();
    // The packet is reset before the loop, so this notification's code and count pairs are added
    // to a packet cleared by RestItemPacket.
    GameManager._Player.RestItemPacket();
    ItemPacket itemPack = GameManager._Player.GetItemPacket();
    for (int i = 0; i < itemSize; i++)
    {
      int itemCode = bm.readInt();
      int count = bm.readInt();
      itemPack.AddItemToPacket(itemCode, count);
    }
  }

  public static void OnEquipListRcv(Notification notify)
  {
    ByteMessage bm = notify.GetBm();
    EquipInfoController.Clear();
    EquipInfoController.Instance.ConstructEquipData(bm);
    // After rebuilding, the next step depends on state: Create_Player requests the level show,
    // Game_Login goes to Homeland if the level show is finished and otherwise requests it,
    // Game_QQLoading goes straight to Homeland, and any other state refreshes the current canvas.
    if (GameManager.CurrState == GameStateType.Create_Player)
    {
      Message_Level.SendLevelShow();
      return;
    }
    if (GameManager.CurrState == GameStateType.Game_Login)
    {
      if (GameManager._Player.isFinishShowLevel)
      {
        GameManager.ChangeScene(GameStateType.Game_Homeland);
      }
      else
      {
        Message_Level.SendLevelShow();
      }
      return;
    }
    if (GameManager.CurrState == GameStateType.Game_QQLoading)
    {
      GameManager.ChangeScene(GameStateType.Game_Homeland);
      return;
    }
    else
    {
      LuaCavManager.RefreshCurrCanvas();
      return;
    }
  }

  public static void OnRewardListRcv(Notification notify)
  {
    ByteMessage bm = notify.GetBm();
    int rewardSize = bm.readArrLength();
    RewardItem[] rewardArr = new RewardItem[rewardSize];
    // Every entry is parsed before the state check, so HanlderRewardContentFromSrv runs in any
    // state; only the dispatch below is limited to Game_Homeland.
    for (int i = 0; i < rewardSize; i++)
    {
      int type = bm.readByte();
      rewardArr[i] = ResourceManager.HanlderRewardContentFromSrv(type, bm);
    }
    if (GameManager.CurrState != GameStateType.Game_Homeland)
    {
      return;
    }
    // If a reward event is already running, the new rewards are queued with AddSpecialRwdList and
    // the flag is cleared; otherwise they are executed at once.
    if (ResourceManager.isRewardExcuting)
    {
      ResourceManager.AddSpecialRwdList(rewardArr);
      ResourceManager.isRewardExcuting = false;
    }
    else
    {
      ResourceManager.ExcuteRewardEvt(rewardArr);
    }
    LuaCavManager.OnBGRefresh();
    LuaCavManager.RefreshCanvas(UIRootType.Rabbit);
  }

  public static void SendUpgradeMessage(String inst, object lua)
  {
    Hashtable hashHead = new Hashtable();
    hashHead.Add("actId", CmdConstant.EquipUpgrade.ToString());
    hashHead.Add("userId", GameManager._Player.PlayerId);
    hashHead.Add("equipId", inst);
    // objs[0] holds the equip instance id and objs[1] the Lua callback; OnUpgradeRcv reads them
    // back by these indices.
    object[] objs = new object[] { inst, lua };

    HttpClient.getInstance().post(hashHead, CmdConstant.EquipUpgrade, objs);
  }

  public static void OnUpgradeRcv(Notification notify)
  {
    ByteMessage bm;
    if (MessageUtil.PackNormalMessage(out bm, notify))
    {
      object[] objs = ProtoMsgCheckState.GetParas(CmdConstant.EquipUpgrade) as object[];
      PlayerManager player = GameManager._Player;
      String itemInst = objs[0] as String;
      EquipInfo epmInfo = EquipInfoController.Instance.GetEquipInfo(itemInst);
      // The equip is found by the instance id sent with the request, and its stored upgrade cost
      // is spent before the new level is synced from bm.
      epmInfo.UgrRes.Spend();
      MessagePackFactory.SyncEquipLv(bm, epmInfo);
      // After the level data, bm holds a count of rabbit property records, and each one is applied
      // by SyncRabbitProp.
      short size = bm.readArrLength();
      for (short i = 0; i < size; i++)
      {
        MessagePackFactory.SyncRabbitProp(bm);
      }
      if (objs[1] != null)
      {
        MessageUtil.OnLua(objs[1]);
      }
      LuaCavManager.RefreshCurrCanvas();
      AudioManager.GetInstance().Play2DEffect(AudioOriginType.sound_ui_upgrade_1);
      // 通知引导模块
      GuideEventSender.SendEquipUpgradeEvt(epmInfo.Id, epmInfo.NowLv);
    }
  }

  public static void SendSellMessage(String inst, object luaFunc)
  {
    Hashtable hashHead = new Hashtable();
    hashHead.Add("actId", CmdConstant.EquipSell.ToString());
    hashHead.Add("userId", GameManager._Player.PlayerId);
    hashHead.Add("equipId", inst);
    HttpClient.getInstance().post(hashHead, CmdConstant.EquipSell, new object[] { inst, luaFunc });
  }

  public static void OnSellRcv(Notification notify)
  {
    ByteMessage bm;
    if (MessageUtil.PackNormalMessage(out bm, notify))
    {
      object[] objs = ProtoMsgCheckState.GetParas(CmdConstant.EquipSell) as object[];
      String instance = objs[0].ToString();
      // Removes the equip locally, syncs the rabbit properties from bm, then unloads the equip
      // from owned rabbits before running the callback.
      EquipInfoController.Instance.RemoveEquip(instance);

      short size = bm.readArrLength();
      for (short i = 0; i < size; i++)
      {
        MessagePackFactory.SyncRabbitProp(bm);
      }
      GameManager._Player.UnloadOwnedRabbitsEquip(instance);
      MessageUtil.OnLua(objs[1]);
      // Registered after the reply is applied; OnSellRewardShow unregisters itself on its first
      // call.
      ResourceManager.ResisterRewardEvt(OnSellRewardShow);
      LuaCavManager.RefreshCurrCanvas();
    }
  }

  private static void OnSellRewardShow(RewardLocalCollection collection)
  {
    ResourceManager.UnResisterRewardEvt(OnSellRewardShow);
    DalsarexEventController.AddRewardInfoToPlan(collection, LanguageConstantType.tip_sell_success);
  }

  public static void SendDressMessage(String inst, int rbtId, int slotIndex, object luaFunc)
  {
    Hashtable hashHead = new Hashtable();
    hashHead.Add("actId", CmdConstant.EquipDress.ToString());
    hashHead.Add("userId", GameManager._Player.PlayerId);
    hashHead.Add("equipId", inst);
    hashHead.Add("rabbitCode", rbtId);
    // slotIndex is cast to byte, so only 0 to 255 go through unchanged; for example 256 is sent as
    // 0.
    hashHead.Add("index", (byte)slotIndex);
    // The equip's Id is looked up now and stored at objs[0] with rbtId and luaFunc, because the
    // reply handler needs it for the guide event.
    int equipCode = EquipInfoController.Instance.GetEquipInfo(inst).Id;
    HttpClient.getInstance().post(hashHead, CmdConstant.EquipDress, new object[] { equipCode, rbtId, luaFunc });
  }

  public static void OnDressRcv(Notification notify)
  {
    ByteMessage bm;
    if (MessageUtil.PackNormalMessage(out bm, notify))
    {
      object[] objs = ProtoMsgCheckState.GetParas(CmdConstant.EquipDress) as object[];
      // Unboxes in the order SendDressMessage packed them: equipCode, rbtId, then the Lua callback
      // at index 2.
      int equipCode = (int)objs[0];
      int rbtId = (int)objs[1];
      RabbitInfo rabbit = GameManager._Player.GetRabbit(rbtId);
      // The reply carries the rabbit's updated properties, which are read by UpdateCurrProperty.
      rabbit.UpdateCurrProperty(bm);

      MessageUtil.OnLua(objs[2]);
      LuaCavManager.RefreshCurrCanvas();
      GameManager._Player.ClearRabbitAttributeClerp();
      // 通知引导模块
      GuideEventSender.SendEquipWearEvt(equipCode, rbtId);
    }
  }

  public static void SenRemoveMessage(int rbtId, int slotIndex, object luaFunc)
  {
    Hashtable hashHead = new Hashtable();
    hashHead.Add("actId", CmdConstant.EquipRemove.ToString());
    hashHead.Add("userId", GameManager._Player.PlayerId);
    hashHead.Add("rabbitCode", rbtId);
    hashHead.Add("index", (byte)slotIndex);
    // objs[0] is the rabbit id and objs[1] the Lua callback, matching the indices OnRemoveRcv
    // reads.
    HttpClient.getInstance().post(hashHead, CmdConstant.EquipRemove, new object[] { rbtId, luaFunc });
  }

  public static void OnRemoveRcv(Notification notify)
  {
    ByteMessage bm;
    if (MessageUtil.PackNormalMessage(out bm, notify))
    {
      object[] objs = ProtoMsgCheckState.GetParas(CmdConstant.EquipRemove) as object[];
      int rbtId = (int)objs[0];
      RabbitInfo rabbit = GameManager._Player.GetRabbit(rbtId);
      rabbit.UpdateCurrProperty(bm);
      MessageUtil.OnLua(objs[1]);

      LuaCavManager.RefreshCurrCanvas();
      GameManager._Player.ClearRabbitAttributeClerp();
    }
  }

  public static void SendForgeMessage(int id, object luaFunc)
  {
    Hashtable hashHead = new Hashtable();
    hashHead.Add("actId", CmdConstant.EquipForge.ToString());
    hashHead.Add("userId", GameManager._Player.PlayerId);
    hashHead.Add("equipCode", id);
    HttpClient.getInstance().post(hashHead, CmdConstant.EquipForge, luaFunc);
  }

  /// <summary>
  /// Overload with no Lua callback; OnForgeRcv skips the callback when the stored parameter is
  /// null.
  /// </summary>
  public static void SendForgeMessage(int id)
  {
    SendForgeMessage(id, null);
  }

  public static void OnForgeRcv(Notification notify)
  {
    ByteMessage bm;
    if (MessageUtil.PackNormalMessage(out bm, notify))
    {
      object luaFunc = ProtoMsgCheckState.GetParas(CmdConstant.EquipForge);
      PlayerManager player = GameManager._Player;
      // The forged equip is built from the base data in bm, then its level is read from the bytes
      // that follow, and only then is it added to EquipInfoController.
      EquipInfo forgeUnit = MessagePackFactory.SyncEquipBase(bm);
      MessagePackFactory.SyncEquipLv(bm, forgeUnit);
      EquipInfoController.Instance.AddEquip(forgeUnit, true);
      if (luaFunc != null)
      {
        MessageUtil.OnLua(luaFunc);
      }
      // 通知引导模块
      GuideEventSender.SendEquipForgeEvt(forgeUnit.Id);
      // After the guide event, the forged equip's Id is added to the reward display plan.
      DalsarexEventController.AddEquipRewardInfoToPlan(forgeUnit.Id);
    }
  }

}
