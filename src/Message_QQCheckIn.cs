/*
 * Requests and parses QQ VIP check-in rewards, and claims single rewards. The check-in reply first
 * calls RestTencentVipRwd and fetches the annual, luxe and one-time reward entries. Then, only if
 * a tip byte is set, it reads flags that set each reward to Can or Already. It stores the QQ VIP
 * level and uses it to find the daily reward. Finally it opens the check-in view. Claiming posts a
 * reward id. That reply marks the reward Already and recomputes whether any reward remains.
 */
using UnityEngine;
using System.Collections;

public class Message_QQCheckIn
{
    private const short QQCheckInCmd = 1015;
    private const short QQCheckInPullCmd = 1016;

    public Message_QQCheckIn()
    {

    }

    public static void SendQQCheckIn()
    {
        Hashtable head = new Hashtable();
        head.Add("actId", QQCheckInCmd.ToString());
        head.Add("userId", GameManager._Player.PlayerId);
        HttpClient.getInstance().post(head, QQCheckInCmd, null);
    }

    public static void RcvSendQQCheckIn(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            ConfigDataModel.getInstance().RestTencentVipRwd();
            DataVipTencentReward annualVip = ConfigDataModel.getInstance().GetTencentDataByType(DataVipTencentReward.TencentRwdType.Annual);
            DataVipTencentReward luxeVip = ConfigDataModel.getInstance().GetTencentDataByType(DataVipTencentReward.TencentRwdType.Luxe);
            DataVipTencentReward onece = ConfigDataModel.getInstance().GetTencentDataByType(DataVipTencentReward.TencentRwdType.Onece);
            // Every later byte is read only when this flag is true. Otherwise the view opens with
            // the states left by RestTencentVipRwd.
            byte haveTip = bm.readByte(); //昨天有提示
            if (haveTip.ToBool())
            {
                byte oneceP = bm.readByte(); //首次无奖励
                onece.state = oneceP.ToBool() ? DataVipTencentReward.State.Can : DataVipTencentReward.State.Already;
                // Annual and luxe each have a presence byte, and their state byte follows only
                // when present. An absent reward therefore takes one byte and a present one takes
                // two.
                byte haveAnnual = bm.readByte();
                if (haveAnnual.ToBool())
                {
                    byte anP = bm.readByte();
                    annualVip.state = anP.ToBool() ? DataVipTencentReward.State.Can : DataVipTencentReward.State.Already;
                }
                byte haveLuxe = bm.readByte();
                if (haveLuxe.ToBool())
                {
                    byte luxeP = bm.readByte();
                    luxeVip.state = luxeP.ToBool() ? DataVipTencentReward.State.Can : DataVipTencentReward.State.Already;
                }
                int discQqVip = bm.readInt();
                QQBP.getInstance().TmpQQCheckInVipLv = discQqVip;
                // Read before the daily lookup, so the byte is consumed even when no daily reward
                // matches the level.
                byte notCommpletedDailyPack = bm.readByte();
                DataVipTencentReward daily = ConfigDataModel.getInstance().GetTencentDailyData(discQqVip);
                // No daily reward for this VIP level leaves the read flag unused.
                if (daily != null)
                {
                    daily.state = notCommpletedDailyPack.ToBool() ? DataVipTencentReward.State.Can : DataVipTencentReward.State.Already;
                }
            }
            //加载界面
            LuaCavManager.PushCavNode(UIRootType.QQCheckIn);
        }    
    }

    public static void PullRwd(int id)
    {
        Hashtable head = new Hashtable();
        head.Add("actId", QQCheckInPullCmd.ToString());
        head.Add("userId", GameManager._Player.PlayerId);
        head.Add("id", id);
        HttpClient.getInstance().post(head, QQCheckInPullCmd, null);
    }

    public static void RcvPullRwd(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            GameManager.RegisterRwdPanel();
            int idPull = bm.readInt();
            DataVipTencentReward dtvr = ConfigDataModel.getInstance().GetTencentDailyDataById(idPull);
            // The id comes from the reply, not from the posted request.
            dtvr.state = DataVipTencentReward.State.Already;
            // Recomputes HaveBlueVipRwd from the updated states, so it must follow the state
            // change.
            CheckHaveRwd();
            LuaCavManager.RefreshCurrCanvas();
        }
    }

    public static void CheckHaveRwd()
    {
        GameManager._Player.HaveBlueVipRwd = ConfigDataModel.getInstance().HaveTencentVipRwd();
    }
}
