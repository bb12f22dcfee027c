/*
 * Reads a server push packet that holds a counted list of typed entries, and applies each entry to
 * client state. Each entry is a type byte followed by a payload whose layout depends on the type.
 * All entries share one reader, so each case must read exactly its own payload for the next type
 * byte to line up. A type byte not handled by the switch reads nothing further. After all entries,
 * the background and the current canvas are refreshed once.
 */
using UnityEngine;
using System.Collections.Generic;

/***********
 * Communication with message to refresh PlayerInfo
 * 
 *///

public static class Message_Push
{
    /// <summary>
    /// Values must match the type byte the server writes. The cast in OnServerPushMessage does not
    /// check range, so an unknown byte falls through the switch.
    /// </summary>
    private enum ServerPushType
    {
        RefreshQuest = 1,           //成就刷新
        RefreshLevel = 2,           //关卡刷新
        RefreshCehckIn = 3,         //签到刷新
        Vip = 4,                    //时间到了
        FatigueChangeAttribute = 5, //疲劳产生变化
        AvatarChangeAttribute = 6,  //时间到了
        FirstShaderReward = 7,      //分享票刷新
        GoldFreeNums = 8,           //刷新金币
        RefreshLevelStamina = 9,    //刷新某关卡的体力
        EndlessKey = 10,            //无尽key
        FirstRecharge = 11,         //首冲
    }

    /// <summary>
    /// Server Push Message Receive
    /// </summary>
    public static void OnServerPushMessage(Notification notify)
    {
        ByteMessage bm = notify.GetBm();

        // A count of zero processes no entries, but the canvases are still refreshed at the end.
        short len = bm.readArrLength();
        for (short i = 0; i < len; i++)
        {
            byte typeFlag = bm.readByte();
            ServerPushType pushType = (ServerPushType)typeFlag;
            switch (pushType)
            {
                /// 关卡列表刷新
                case ServerPushType.RefreshLevel:
                    {
                        GameManager._Player.ResetOnMidnight();
                        break;
                    }
                /// 签到刷新
                case ServerPushType.RefreshCehckIn:
                    {
                        CheckInManager.Mgr.InitCheckInData(bm);
                        break;
                    }
                /// 任务刷新
                case ServerPushType.RefreshQuest:
                    {
                        // Payload: a counted list of quest records, then three bytes, passed to
                        // CacheBaseStatus. The last two count as true only when equal to 1. C#
                        // evaluates arguments left to right, so the three reads follow wire order.
                        short qLgth = bm.readArrLength();
                        List<QuestServerInfo> lstQsi = new List<QuestServerInfo>();
                        QuestInfoController qic = QuestInfoController.Instance;
                        for (int j = 0; j < qLgth; j++)
                        {
                            lstQsi.Add(MessagePackFactory.SynaQuestInfoBase(bm));
                        }
                        qic.InitQuestContent(lstQsi);
                        qic.CacheBaseStatus(bm.readByte(), bm.readByte() == 1, bm.readByte() == 1);
                        break;
                    }
                /// vip 结束
                case ServerPushType.Vip:
                    {
                        // Clears the player's VIP state and the VIP time held by the level
                        // controller together.
                        GameManager._Player.GetVip.SetVip(0, 0);
                        LevelInfoController.Instance.ClearVipLeftTime();
                        break;
                    }
                /// 兔子属性变换
                case ServerPushType.FatigueChangeAttribute:
                    {
                        // Payload is only a counted list of rabbit property records, each synced
                        // by SyncRabbitProp.
                        short rbtLeng = bm.readArrLength();
                        for (short j = 0; j < rbtLeng; j++)
                        {
                            MessagePackFactory.SyncRabbitProp(bm);
                        }
                        break;
                    }
                /// 时装属性变换
                case ServerPushType.AvatarChangeAttribute:
                    {
                        // Payload: rabbit id, avatar id, then a counted list of property records.
                        // The avatar is removed from that rabbit's time-limited avatars only after
                        // the records are read.
                        int rId = bm.readInt();
                        int av = bm.readInt();
                        short rbtLeng = bm.readArrLength();
                        for (short j = 0; j < rbtLeng; j++)
                        {
                            MessagePackFactory.SyncRabbitProp(bm);
                        }
                        GameManager._Player.GetRabbit(rId).RemoveTimeLimitAv(av);
                        break;
                    }
                /// 抽红包
                case ServerPushType.FirstShaderReward:
                    {
                        // Two bytes, each true only when exactly 1; any other value gives false.
                        GameManager._Player.IsShare = bm.readByte() == 1;
                        GameManager._Player.IsDailyShare = bm.readByte() == 1;
                        break;
                    }
                /// 金币免费刷新
                case ServerPushType.GoldFreeNums:
                    {
                        // The byte is read and discarded so that the following entry's type byte
                        // stays aligned.
                        byte tmp = bm.readByte();
                        break;
                    }
                case ServerPushType.RefreshLevelStamina:
                    {
                        // Payload: level id, then the current and next stamina costs as ints, in
                        // that order.
                        int lvId = bm.readInt();
                        LevelInfo lvInfo = LevelInfoController.Instance.GetLevelInfo(lvId);
                        lvInfo.StaminaCost = bm.readInt();
                        lvInfo.NextStaminaCost = bm.readInt();
                        break;
                    }
                case ServerPushType.EndlessKey:
                    {
                        int key = bm.readInt();
                        GameManager._Player.SetEndlessKey(key);
                        break;
                    }
                case ServerPushType.FirstRecharge:
                    {
                        GameManager._Player.flagInfo.ResetFirstFlag();
                        break;
                    }
            }            
        }
        // Runs once after all entries, not once per entry.
        LuaCavManager.OnBGRefresh();
        LuaCavManager.RefreshCurrCanvas();
    }
}
