/*
 * Handles server notifications and sends client requests for unlocks, server alerts, time sync,
 * store and diamond purchases, the pre-login prewarm handshake, app lifecycle and cheat reports,
 * and exception reports. Receive handlers read fields from the notification's ByteMessage in a
 * fixed order, so each read is only correct if the earlier ones consumed exactly their bytes.
 * Request/reply pairs pass context as the last argument of HttpClient.post and get it back in the
 * handler through ProtoMsgCheckState.GetParas, keyed by the same CmdConstant. Results are written
 * into GameManager, ResourceManager, SystemInfoManager and LoginScene, and errors are shown
 * through GameManager.DynamicWin.ShowServerModule.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using JalraVio;

public class Message_Game : MonoBehaviour
{
  /// <summary>
  /// Reads an array count, then a category byte per entry;
  /// ResourceManager.HanlderUnlockContentFromSrv must consume the rest of that entry from bm, or
  /// the next category byte is read from the wrong position.
  /// </summary>
  public static void OnGameUnlock(Notification notify)
  {
    ByteMessage bm = notify.GetBm();
    short len = bm.readArrLength();
    for (int i = 0; i < len; i++)
    {
      byte cate = bm.readByte();
      ResourceManager.HanlderUnlockContentFromSrv(cate, bm);
    }
  }

  public static void OnSystemUnlockRcv(Notification notify)
  {

    // Runs before any code is added, so both arrays below are applied after
    // SystemInfoManager.Clear rather than on top of an earlier notification's codes.
    SystemInfoManager.Clear();
    ByteMessage bm = notify.GetBm();
    short len = bm.readArrLength();
    PlayerManager player = GameManager._Player;
    for (short i = 0; i < len; i++)
    {
      int code = bm.readInt();
      SystemInfoManager.Instance.AddToSystemOpenStatus(code);
    }
    // The same message carries a second array of effect-status codes, and each one is added with
    // false.
    len = bm.readArrLength();
    for (short i = 0; i < len; i++)
    {
      int code = bm.readInt();
      SystemInfoManager.Instance.AddToSystemEffectStatus(code, false);
    }
    DebugUtils.WLog("System Unlock Come in");
  }

  public static void OnGameAlert(Notification notify)
  {
    ByteMessage bm = notify.GetBm();
    String errorId = bm.readString();
    // An alert that arrives while the game is in Game_Loading is only logged and shows no dialog.
    if (GameManager.CurrState == GameStateType.Game_Loading)
    {
      DebugUtils.WLog("Game Alert Come in loading:{0}", new object[] { errorId });
      return;
    }
    // Only this error id gets a dialog whose action is GameManager.QuitApp, and it also re-enables
    // the current event behaviour; every other id is looked up as display text and shown without
    // an action.
    if (errorId == "10022")
    {
      MessageServerError msgSrvErr = MessageArgsFactory.CreateSrvErrorArg(errorId, new UnityAction(GameManager.QuitApp));
      GameManager.DynamicWin.ShowServerModule(msgSrvErr);
      ((Behaviour)GameManager.CurrEvent).enabled = true;
    }
    else
    {
      String errWord = ConfigDataModel.getInstance().GetBpWordById(errorId);
      MessageServerError msgSrvErr1 = MessageArgsFactory.CreateSrvErrorArg1(errWord);
      GameManager.DynamicWin.ShowServerModule(msgSrvErr1);
    }

  }

  public static void OnServerTimeRefresh(Notification notify)
  {
    // The message holds a single long, which is handed to the timer before the stamina and
    // online-status syncs run.
    ByteMessage bm = notify.GetBm();
    GameManager._Timer.SyncServerLongTime(bm.readLong());
    GameManager._Player.GetStamina().SyncStaminaFromClt();
    QQBP.SyncQQOnLine();
  }

  /// <summary>
  /// The store id is sent as storeCode and is also kept as the request parameter, so
  /// OnStorePurchaseReceive can look up the same package's price.
  /// </summary>
  public static void SendStorePurchase(int id)
  {
    Hashtable hashHead = MessageUtil.PackHashMessageBase(CmdConstant.StorePurchase);
    hashHead.Add("storeCode", id);
    HttpClient.getInstance().post(hashHead, CmdConstant.StorePurchase, id);
  }

  public static void OnStorePurchaseReceive(Notification notify)
  {
    ByteMessage bm;
    // Registering the reward callback and spending only happen when PackNormalMessage returns
    // true.
    if (MessageUtil.PackNormalMessage(out bm, notify))
    {
      // Registered before spending; OnStorePurchaseRewardShow unregisters itself on its first
      // call, so each registration shows the reward once.
      ResourceManager.ResisterRewardEvt(OnStorePurchaseRewardShow);
      // Retrieves the id that SendStorePurchase passed to post, so the cast only works while that
      // parameter is a boxed int.
      int packageId = (int)ProtoMsgCheckState.GetParas(CmdConstant.StorePurchase);
      DataStore store = ConfigDataModel.getInstance().GetSotreInfo(packageId);
      // Deducts the package price from local resources through SpendNoCheck.
      ResourceManager.SpendNoCheck(store.price);
    }
  }

  private static void OnStorePurchaseRewardShow(RewardLocalCollection collection)
  {
    ResourceManager.UnResisterRewardEvt(OnStorePurchaseRewardShow);
    DalsarexEventController.AddRewardInfoToPlan(collection, LanguageConstantType.tip_buy_success);
  }

  /// <summary>
  /// luaFunc travels with the request and is returned to OnDimaondListRcv through GetParas; it may
  /// be null.
  /// </summary>
  public static void SendDiamondListMsg(object luaFunc)
  {
    Hashtable hashHead = MessageUtil.PackHashMessageBase(CmdConstant.DiamondStore);
    HttpClient.getInstance().post(hashHead, CmdConstant.DiamondStore, luaFunc);
  }

  public static void OnDimaondListRcv(Notification notify)
  {
    ByteMessage bm;
    if (MessageUtil.PackNormalMessage(out bm, notify))
    {
      // The store list is rebuilt from bm before the Lua callback runs, so the callback sees the
      // new list.
      GameManager._Player.ResetDiamondStoreList(bm);
      object func = ProtoMsgCheckState.GetParas(CmdConstant.DiamondStore);
      if (func != null)
      {
        LuaCmdSender.OnLua(func);
      }

    }
  }

  /// <summary>
  /// Routes the purchase by GameManager.publisher; rmb goes as a string to one SDK call and as an
  /// int to another, and only one branch uses payMoneyCode with diamond.
  /// </summary>
  public static void SendRMBPayMsg(string payId, string payMoneyCode, int rmb,
                                      int diamond)
  {

    if (GameManager.publisher == Publisher.APPSTORE_BP)
    {
    }
    else if (GameManager.publisher == Publisher.QQClient)
    {
      QQBP.QQRMBPurchase(payId, rmb.ToString());
    }
    else if (GameManager.publisher == Publisher.Mi)
    {
      MiBP.getInstance().PayOrder(payMoneyCode, rmb, diamond);
    }
    else if (GameManager.publisher == Publisher.GalleTec)
    {
      //// GalleTec SDK : Channel 
      GameManager.DynamicWin.DisplaySecondLayer(true);

      // The saved server preference is read as an int and sent as a string with the short user id;
      // the outcome arrives in OnGalleTecPurchase.
      string servId = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_SERVER).ToString();
      GalleTec.Purchase(payMoneyCode, string.Empty, servId, GameManager._Player.ShortUserId, OnGalleTecPurchase, null);
    }
    else
    {
    }
  }

  private static void OnGalleTecPurchase(bool isSuccess, object userData)
  {
    // Purchase info is fetched before branching so the success path can report its order id,
    // diamond count and price.
    GalleTec.PurchaseInfo purchase = GalleTec.GetPurchaseInfo();
    if (isSuccess)
    {
      GalleTec.DebugLog("Purchase Success");
      // Forwards the order id with a value of 0f before logging the store event.
      MiBP.getInstance().PurchaseUpdate(purchase.orderID, 0f);
      string[] array = {
                "",
                "1",
                "", // Reserved
                "", // Reserved
                purchase.diamond.ToString(), // number of gems
                "TWD", // currency code
                purchase.price  // value
            };
      GalleTec.EventLog("STORE_COIN", array);
    }
    else
    {
      // On failure the loading module is closed first, then an error dialog with no action
      // callback is shown.
      GameManager.DynamicWin.CloseLoadingModule();
      MessageServerError msgSrvErr = MessageArgsFactory.CreateSrvErrorArg("galletec_purchase_failed", null);
      GameManager.DynamicWin.ShowServerModule(msgSrvErr);

    }
  }

  /// <summary>
  /// Builds the header directly instead of through MessageUtil.PackHashMessageBase; both branches
  /// add the same three keys and differ only in the deviceId value.
  /// </summary>
  public static void SendGamePrewarm()
  {
    Hashtable hashHead = new Hashtable();
    hashHead.Add("actId", CmdConstant.GamePrewarm);
    if (GameManager.publisher == Publisher.Mi)
    {
      hashHead.Add("deviceId", MiBP.getInstance().GetUDID());
      hashHead.Add("loginType", (int)GameManager.publisher);
      hashHead.Add("buildVer", GlobalConstant.CLIENT_BUILD);
    }
    else
    {
      hashHead.Add("deviceId", "abc");
      hashHead.Add("loginType", (int)GameManager.publisher);
      hashHead.Add("buildVer", GlobalConstant.CLIENT_BUILD);
    }
    HttpClient.getInstance().post(hashHead);
  }

  public static void OnGamePrewarm(Notification notify)
  {
    // Read order is a result byte, then on success patchRandom, the minimum build, the update URL,
    // the server array and a flag byte, or on failure an error id string.
    ByteMessage bm = notify.GetBm();
    int res = bm.readByte();
    if (res == CmdConstant.CMD_RESULT_SUCCESS)
    {
      GameManager.patchRandom = bm.readInt();
      int buildVer_Min = bm.readInt();
      GameManager.updateURL = bm.readString();
      // Example: CLIENT_BUILD 5 with buildVer_Min 6 shows the update dialog and returns before the
      // server list is read.
      if (GlobalConstant.CLIENT_BUILD < buildVer_Min)
      {
        string errWord = ConfigDataModel.getInstance().GetBpWordById("tip_btn_update");
        MessageServerError msgServerError = new MessageServerError(
            GameManager.OpenUpdateURL, "10018", errWord);
        GameManager.DynamicWin.ShowServerModule(msgServerError);
        return;
      }
      List<ServerInfo> srvlist = new List<ServerInfo>();
      short servCount = bm.readArrLength();
      // An empty server list stops here with a reconnect dialog, so UpdateServerList and
      // StartPatch are not reached.
      if (servCount == 0)
      {
        MessageServerError msgSrvErr = MessageArgsFactory.CreateSrvErrorArg("tip_no_server", GameManager.ReconnectServer);
        GameManager.DynamicWin.ShowServerModule(msgSrvErr);
        return;
      }
      for (short i = 0; i < servCount; i++)
      {
        ServerInfo srv = new ServerInfo();
        // Each ServerInfo reads its own fields from bm; the flag byte after the loop is only in
        // the right place if InitWithBm consumes exactly one entry.
        srv.InitWithBm(bm);
        srvlist.Add(srv);
      }
      // A byte of 1 selects ServerType.AppReview with serverTypeLua 1; any other value selects
      // Normal with 0.
      bool isBW = (bm.readByte() == 1) ? true : false;
      LoginScene.getInstance().UpdateServerList(srvlist);
      if (isBW)
      {
        GameManager.serverType = ServerType.AppReview;
        GameManager.serverTypeLua = 1;
      }
      else
      {
        GameManager.serverType = ServerType.Normal;
        GameManager.serverTypeLua = 0;
      }
      // Patching starts only after the server list and server type have been set.
      LoginScene.getInstance().StartPatch();
    }
    else
    {
      String errorId = bm.readString();
      MessageServerError msgSrvErr = MessageArgsFactory.CreateSrvErrorArg(errorId, GameManager.ReconnectServer);
      GameManager.DynamicWin.ShowServerModule(msgSrvErr);
    }
  }


  /// <summary>
  /// Returns without sending before a player id exists. In GameFight it adds level and waypoint
  /// fields from RaceManager and RaceScene, and Endless and Ladder races send the fixed level ids
  /// 999 and 998 instead of dataLevel.levelId.
  /// </summary>
  public static void SendAppPause(GameStateType curr)
  {
    if (GameManager._Player.PlayerId == null)
    {
      return;
    }
    Hashtable hashHead = new Hashtable();
    hashHead.Add("actId", CmdConstant.APP_PAUSE.ToString());
    hashHead.Add("userId", GameManager._Player.PlayerId);
    hashHead.Add("sceneId", (int)curr);

    if (curr == GameStateType.GameFight)
    {
      RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
      PlayerController playCtrl = RaceScene.getInstance().GetYourPlayerController();
      if (raceInfo.raceType == RaceType.Endless)
      {
        hashHead.Add("levelId", 999);
      }
      else if (raceInfo.raceType == RaceType.Ladder)
      {
        hashHead.Add("levelId", 998);
      }
      else
      {
        hashHead.Add("levelId", raceInfo.dataLevel.levelId);
      }
      hashHead.Add("levelSeq", raceInfo.raceId);
      hashHead.Add("wpName", playCtrl.GetWaypointsName());
      hashHead.Add("wpIndex", playCtrl.GetCurrentWaypointIndex());
    }
    HttpClient.getInstance().post(hashHead);
  }

  /// <summary>
  /// Builds the same payload as SendAppPause, with APP_RESUME as the actId.
  /// </summary>
  public static void SendAppResume(GameStateType curr)
  {
    if (GameManager._Player.PlayerId == null)
    {
      return;
    }
    Hashtable hashHead = new Hashtable();
    hashHead.Add("actId", CmdConstant.APP_RESUME.ToString());
    hashHead.Add("userId", GameManager._Player.PlayerId);
    hashHead.Add("sceneId", (int)curr);

    if (curr == GameStateType.GameFight)
    {
      RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
      PlayerController playCtrl = RaceScene.getInstance().GetYourPlayerController();
      if (raceInfo.raceType == RaceType.Endless)
      {
        hashHead.Add("levelId", 999);
      }
      else if (raceInfo.raceType == RaceType.Ladder)
      {
        hashHead.Add("levelId", 998);
      }
      else
      {
        hashHead.Add("levelId", raceInfo.dataLevel.levelId);
      }
      hashHead.Add("levelSeq", raceInfo.raceId);
      hashHead.Add("wpName", playCtrl.GetWaypointsName());
      hashHead.Add("wpIndex", playCtrl.GetCurrentWaypointIndex());
    }
    HttpClient.getInstance().post(hashHead);
  }

  /// <summary>
  /// Builds the same payload as SendAppPause, with APP_QUIT as the actId.
  /// </summary>
  public static void SendAppQuit(GameStateType curr)
  {
    if (GameManager._Player.PlayerId == null)
    {
      return;
    }
    Hashtable hashHead = new Hashtable();
    hashHead.Add("actId", CmdConstant.APP_QUIT.ToString());
    hashHead.Add("userId", GameManager._Player.PlayerId);
    hashHead.Add("sceneId", (int)curr);

    if (curr == GameStateType.GameFight)
    {
      RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
      PlayerController playCtrl = RaceScene.getInstance().GetYourPlayerController();
      if (raceInfo.raceType == RaceType.Endless)
      {
        hashHead.Add("levelId", 999);
      }
      else if (raceInfo.raceType == RaceType.Ladder)
      {
        hashHead.Add("levelId", 998);
      }
      else
      {
        hashHead.Add("levelId", raceInfo.dataLevel.levelId);
      }
      hashHead.Add("levelSeq", raceInfo.raceId);
      hashHead.Add("wpName", playCtrl.GetWaypointsName());
      hashHead.Add("wpIndex", playCtrl.GetCurrentWaypointIndex());
    }
    HttpClient.getInstance().post(hashHead);
  }

  /// <summary>
  /// Builds the same payload as the lifecycle senders and adds the cheatType value.
  /// </summary>
  public static void SendCheatRecord(GameStateType curr, int type)
  {
    if (GameManager._Player.PlayerId == null)
    {
      return;
    }
    Hashtable hashHead = new Hashtable();
    hashHead.Add("actId", CmdConstant.CHEAT_RECORD.ToString());
    hashHead.Add("userId", GameManager._Player.PlayerId);
    hashHead.Add("sceneId", (int)curr);
    hashHead.Add("cheatType", type);

    if (curr == GameStateType.GameFight)
    {
      RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
      PlayerController playCtrl = RaceScene.getInstance().GetYourPlayerController();
      if (raceInfo.raceType == RaceType.Endless)
      {
        hashHead.Add("levelId", 999);
      }
      else if (raceInfo.raceType == RaceType.Ladder)
      {
        hashHead.Add("levelId", 998);
      }
      else
      {
        hashHead.Add("levelId", raceInfo.dataLevel.levelId);
      }
      hashHead.Add("levelSeq", raceInfo.raceId);
      hashHead.Add("wpName", playCtrl.GetWaypointsName());
      hashHead.Add("wpIndex", playCtrl.GetCurrentWaypointIndex());
    }
    HttpClient.getInstance().post(hashHead);
  }

  public static void OnEncryptInfo(Notification notify)
  {
    // Reads two strings in order, the first into encKey and the second into encIV.
    ByteMessage bm = notify.GetBm();
    GameManager.encKey = bm.readString();
    GameManager.encIV = bm.readString();
  }

  public static void SendGameException(string exception, byte[] data = null)
  {
    Hashtable hashHead = new Hashtable();
    hashHead.Add("actId", CmdConstant.GameException.ToString());
    hashHead.Add("exception", exception);
    // When data is given it is Base64-encoded into exception_bmdata; with null only the exception
    // text is sent.
    if (data != null)
    {
      string bmdata = System.Convert.ToBase64String(data);
      hashHead.Add("exception_bmdata", bmdata);
    }
    HttpClient.getInstance().post(hashHead);
  }
}
