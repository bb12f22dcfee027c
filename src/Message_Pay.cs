/*
 * Sends payment requests and handles their replies. SendPayOrderMessage asks for an order.
 * OnPayOrderRcv hands the order id to the Mi SDK, does nothing for APPSTORE_BP and QQClient, and
 * for other publishers posts a PayApple request with empty receipts. The result handlers read a
 * status byte, plus an int product code on success, and drive MiBP or the QQBP flags.
 * OnPurchaseUpdate handles the diamond credit and its reward display.
 */
using System.Collections;
using JalraVio;
using UnityEngine;

public class Message_Pay
{
    public Message_Pay()
    {
    }

    public static void SendPayOrderMessage(string productCode)
    {
        Hashtable data = new Hashtable();

        data.Add("actId", CmdConstant.PayOrder.ToString());
        data.Add("userId", GameManager._Player.PlayerId);
        data.Add("loginType", (int)GameManager.publisher);
        data.Add("productCode", productCode);
        HttpClient.getInstance().post(data);
    }

    public static void SendPayResultMessage(string orderId)
    {
        Hashtable data = new Hashtable();
        data.Add("actId", CmdConstant.PayResult.ToString());
        data.Add("userId", GameManager._Player.PlayerId);
        data.Add("orderId", orderId);
        HttpClient.getInstance().post(data);
    }

    public static void SendPaySMSMessage(string orderId, string productCode)
    {
        Hashtable data = new Hashtable();
        data.Add("actId", CmdConstant.PaySMS.ToString());
        data.Add("userId", GameManager._Player.PlayerId);
        data.Add("orderId", orderId);
        data.Add("productCode", productCode);
        HttpClient.getInstance().post(data);
    }

    /// <summary>
    /// Unlike the other senders here, it takes the player id as a parameter instead of reading
    /// GameManager._Player.
    /// </summary>
    public static void SendPayAppStore(string playerId, string orderId, string receipt, string base64Receipt)
    {
        Debug.Log("SendPayAppStore");
        Hashtable data = new Hashtable();
        data.Add("actId", CmdConstant.PayApple.ToString());
        data.Add("userId", playerId);
        data.Add("orderId", orderId);
        data.Add("receipt", receipt);
        data.Add("bas64Receipt", base64Receipt);
        HttpClient.getInstance().post(data);
    }

    public static void OnPayOrderRcv(Notification notify)
    {
        ByteMessage rcvMessage;
        if (MessageUtil.PackNormalMessage(out rcvMessage, notify))
        {
            string orderId = rcvMessage.readString();
            if (GameManager.publisher == Publisher.APPSTORE_BP)
            {
                //do nothing
            }
			else if (GameManager.publisher == Publisher.QQClient)
			{
				
			}
            else if (GameManager.publisher == Publisher.Mi)
            {
                MiBP.getInstance().PaySDK(orderId);
            }
            else
            {
                // Any publisher not named above reaches this branch, with both receipt fields
                // empty.
                SendPayAppStore(GameManager._Player.PlayerId, orderId, string.Empty, string.Empty);
            }
        }
        else
        {
            // A failed order closes the loading module; the success branches leave it open.
            GameManager.DynamicWin.CloseLoadingModule();
        }
    }

    public static void OnPayResultRcv(Notification notify)
    {
        ByteMessage rcvMessage = notify.GetBm();
        // Status 1 means success and is followed by an int product code; 2 means still processing,
        // with no extra fields; any other value means failure.
        int rateStatus = rcvMessage.readByte();
        if (rateStatus == 1)
        {
            int productCode = rcvMessage.readInt();
            MiBP.getInstance().FinishPay(productCode);
        }
        else if (rateStatus == 2)
        {
            MiBP.getInstance().DoingPay();
        }
        else
        {
            MiBP.getInstance().FailPay();
        }
    }

    public static void OnPaySMSRcv(Notification notify)
    {
        ByteMessage rcvMessage = notify.GetBm();
        // Same as OnPayResultRcv but without a pending state: anything other than 1 fails.
        int rateStatus = rcvMessage.readByte();
        if (rateStatus == 1)
        {
            int productCode = rcvMessage.readInt();
            MiBP.getInstance().FinishPay(productCode);
        }
        else
        {
            MiBP.getInstance().FailPay();
        }
    }

    public static void OnPayAppStoreRcv(Notification notify)
    {
        //do nothing
    }
	
	public static void SendQQPayCheck(string token)
    {
        Hashtable data = new Hashtable();
        data.Add("actId", CmdConstant.PayQQ.ToString());
        data.Add("userId", GameManager._Player.PlayerId);
		data.Add("token", token);
        HttpClient.getInstance().post(data);
    }
	
	public static void OnQQpayRcv(Notification notify)
    {
        ByteMessage rcvMessage = notify.GetBm();
        // Status 1 sets QQPayOk and clears QQPayWait, 2 sets QQPayWait, and 0 clears it; any other
        // value changes no flag and reads nothing more.
        int rateStatus = rcvMessage.readByte();
        if (rateStatus == 1)
        {
            QQBP.QQPayOk = true;
			QQBP.QQPayWait = false; 
            int productCode = rcvMessage.readInt();
            
            GameManager.DynamicWin.ShowTips("成功充值" + productCode + "钻石", 2);
			
            Debug.Log("充值成功!" + productCode);
        }
        else if (rateStatus == 2)
        {
			QQBP.QQPayWait = true; 
			
			Debug.Log("充值等待中...!");
        }
        else if (rateStatus == 0)
        {
			QQBP.QQPayWait = false; 
            Debug.Log("充值失败!");
        }
    }

    public static void OnPurchaseUpdate(Notification notify)
    {
        ByteMessage rcvMessage = notify.GetBm();
        int result = rcvMessage.readByte();
        // isRewardExcuting is cleared on entry. In the CloseShopShowFR branch it stays true until
        // the diamond reward has been added to the plan.
        ResourceManager.isRewardExcuting = false;
        if (result == 1)
        {
            LuaCavManager.CloseFirstRecharge();
            if (GameManager._Player.flagInfo.CheckFlag(PlayerFlagInfo.PlayerFlagType.CloseShopShowFR))
            {
                ResourceManager.isRewardExcuting = true;
                GameManager.RegisterRwdPanel();
                GameManager._Player.flagInfo.CheckFlag(PlayerFlagInfo.PlayerFlagType.CloseMallShowFR);
            }
            else
                ResourceManager.ClearExcuteRewardEvt();
            GameManager.DynamicWin.CloseLoadingModule();
            int rechargeDia = rcvMessage.readInt();
            // The reward string joins the fixed prefix and the credited amount; for example, 300
            // gives "2_1002_300".
            RewardLocalCollection collection = new RewardLocalCollection("2_1002_" + rechargeDia);
            DalsarexEventController.AddRewardInfoToPlan(collection, LanguageConstantType.tip_buy_success);
            GalleTec.DebugLog("Diamond Update Success");
            ResourceManager.isRewardExcuting = false;
        }
        else if (result == 2)
        {
            // Pending: the current purchase's order id is passed to MiBP with status 2, and the
            // loading module stays open.
            GalleTec.PurchaseInfo info = GalleTec.GetPurchaseInfo();
            MiBP.getInstance().PurchaseUpdate(info.orderID, 2);
            GalleTec.DebugLog("Waiting for Diamond Update");

        }
        else
        {
            GameManager.DynamicWin.CloseLoadingModule();
            GalleTec.DebugLog("Diamond Update Failed");
        }
        

    }
}
