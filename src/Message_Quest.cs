/*
 * Sends quest, check-in and invitation-code requests over HTTP and applies the replies to
 * QuestInfoController and CheckInManager. Quest requests post the quest id, and the reply handler
 * reads it back with GetParas as an int. The batch handler reads a counted list of quest records
 * pushed by the server. It sends evolution quests to RabbitMergeHelper and all others to the
 * controller, then resorts achievements once. The invitation-code reply registers a reward handler
 * that unregisters itself when the first reward event arrives.
 */
using UnityEngine;
using System.Collections;

public static class Message_Quest
{

    public static void SendQuestRefreshMessage(int questId)
    {
        Hashtable head = new Hashtable();
        head.Add("actId", CmdConstant.QuestRefresh.ToString());
        head.Add("userId", GameManager._Player.PlayerId);
        head.Add("taskCode", questId);
        // The boxed questId is what OnQuestRefreshRcv unboxes, so it must stay an int.
        HttpClient.getInstance().post(head, CmdConstant.QuestRefresh, questId);
    }

    public static void OnQuestRefreshRcv(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            int proId = (int)ProtoMsgCheckState.GetParas(CmdConstant.QuestRefresh);

            QuestServerInfo targetQ = MessagePackFactory.SynaQuestInfoBase(bm);
            // The quest record is read before the byte, so the byte after the record is passed as
            // the refresh result.
            QuestInfoController.Instance.SetQuestRefreshAck(proId, bm.readByte(), targetQ);
            LuaCavManager.RefreshCurrCanvas(UIRootType.Quest);
        }
    }

    /****
     * QuestInfoGet start
     */
    public static void SendQuestReceiveMessage(int questId)
    {
        Hashtable head = new Hashtable();
        head.Add("actId", CmdConstant.AchieveReceive.ToString());
        head.Add("userId", GameManager._Player.PlayerId);
        head.Add("taskCode", questId);
        // Posts questId as the parameter that OnQuestReceiveRcvMessage unboxes.
        HttpClient.getInstance().post(head, CmdConstant.AchieveReceive, questId);
    }

    public static void OnQuestReceiveRcvMessage(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            int questId = (int)ProtoMsgCheckState.GetParas(CmdConstant.AchieveReceive);
            QuestServerInfo targetQ;

            #region Local Curr Update 
            // The reply body is not read. The record is built locally from the requested id, with
            // param set to int.MaxValue and status Received.
            targetQ = new QuestServerInfo();
            targetQ.id = questId;
            targetQ.param = int.MaxValue;
            targetQ.status = (byte)QuestInfo.QuestStatus.Received;
            #endregion
            QuestInfoController.Instance.UpdateQuestProcess(targetQ);
            LuaCavManager.RefreshCurrCanvas(UIRootType.Quest);
        }
    }

    public static void OnQuestProcessBitchUpdate(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        short qLength = bm.readArrLength();
        QuestInfoController qic = QuestInfoController.Instance;
        for (short i = 0; i < qLength; i++)
        {
            QuestServerInfo tmp = MessagePackFactory.SynaQuestInfoBase(bm);
            // Evolution quests go only to RabbitMergeHelper and are not passed to the quest
            // controller.
            if (ConfigDataModel.getInstance().IsEvoluteQuest(tmp.id))
            {
                RabbitMergeHelper.UpdateEvoluteQuest(tmp);
            }
            else
            {
                qic.UpdateQuestProcess(tmp);
            }
        }
        // Resorting once after the loop, rather than per record, orders the achievements after all
        // updates.
        qic.ResortAchieveContent();
        LuaCavManager.RefreshCurrCanvas(UIRootType.Quest);
    }
    /****
     * QuestInfoGet end
     */

    /// <summary>
    /// Check In Reward
    /// </summary>
    public static void OnCheckInDataPushRcv(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        // The push body is passed whole to the check-in manager, which reads its own layout.
        CheckInManager.Mgr.InitCheckInData(bm);
    }

    public static void SendCheckInRewardMessage()
    {
        Hashtable head = MessageUtil.PackHashMessageBase(CmdConstant.CheckInReward);
        HttpClient.getInstance().post(head, CmdConstant.CheckInReward, null);
    }

    public static void OnCheckInRewardRcv(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            CheckInManager.Mgr.SetCurrAck();
            CheckInManager.Mgr.SetRewardAck();
            LuaCavManager.RefreshCurrCanvas();
        }
    }

    /// <summary>
    /// Send Invt Code
    /// </summary>
    public static void SendInvtCodeMessage(string code)
    {
        Hashtable head = MessageUtil.PackHashMessageBase(CmdConstant.InvtCode);
        head.Add("exchangeCode", code);
        HttpClient.getInstance().post(head, CmdConstant.InvtCode, null);
    }

    public static void OnInvtCodeRcv(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            // The handler stays registered until OnInvtRewardRcv removes it, so it serves only the
            // next reward event.
            ResourceManager.ResisterRewardEvt(OnInvtRewardRcv);
        }
        else
        {
            string id = bm.readInt().ToString();
            GameManager.DynamicWin.ShowTips(ConfigDataModel.getInstance().GetBpWordById(id), 2f);
        }
    }

    private static void OnInvtRewardRcv(RewardLocalCollection clt)
    {
        // Unregistering first keeps later reward events from reaching this handler again.
        ResourceManager.UnResisterRewardEvt(OnInvtRewardRcv);
        DalsarexEventController.AddRewardInfoToPlan(clt, LanguageConstantType.tip_get_reward_6);
    }
}
