/*
 * Sends the VIP purchase request (1010) and applies its reply to the player's VIP model, then
 * chooses which view action to show. The VIP code, current level EXP and an upgrade flag are kept
 * as the request parameter and read back in RcvBuyVip.
 */
using System;
using System.Collections;
using UnityEngine;

public static class Message_Vip {
        /// <summary>
        /// For 1010, objs must be {int VIP code, int EXP, bool upgrade flag}. The code goes through
        /// a byte cast, so values above 255 wrap (300 becomes 44), and only vipCode is sent.
        /// Exceptions are swallowed, so a bad argument sends nothing.
        /// </summary>
        public static void SendMessageVip(short messageId, params object[] objs)
        {
            try
            {
                Hashtable hashtable = MessageUtil.PackHashMessageBase(messageId);
                object parameters = null;
                switch (messageId)
                {
                    case 1010:
                        {
                            int vCode = (byte)(int)objs[0];
                            int curLvEXP = (int)objs[1];
                            hashtable.Add("vipCode", vCode);
                            parameters = new object[] { vCode, curLvEXP, objs[2] };
                            break;
                        }
                }
                if (parameters == null)
                {
                    HttpClient.getInstance().post(hashtable, messageId, null);
                }
                else
                {
                    HttpClient.getInstance().post(hashtable, messageId, parameters);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The stored parameters are fetched, and so cleared, before the status check, so even a
        /// failed reply uses them up. The old VIP id is read before SetVip so that 0 marks a first
        /// purchase, and the upgrade flag takes precedence over the first-buy case.
        /// </summary>
        public static void RcvBuyVip(Notification notify)
        {
            var binObjArr = ProtoMsgCheckState.GetParas(1010) as object[];

            int ucode = (int)binObjArr[0];
            int curLvEXP =  (int)binObjArr[1];
            var isUgrade = (bool)binObjArr[2];

            ByteMessage bm;
            if (MessageUtil.PackNormalMessage(out bm, notify))
            {
                var validDays = bm.readInt();
                var vipEXP = bm.readInt();

                int oldVipId = GameManager._Player.GetVip.VipShipId;
                GameManager._Player.GetVip.SetVip(ucode, validDays);

                // Runs after SetVip, so the rest count comes from the newly set VIP info.
                LevelInfoController.Instance.ResetVipLeftTime(GameManager._Player.GetVip.MyVipInfo.LevelRestNumMax);

                if (isUgrade)
                {
                    GameManager._Player.GetVip.ViewAction(VipShipView.VipViewActType.VipUp, new object[] { ucode, vipEXP });
                }
                else if (oldVipId == 0)
                {
                    GameManager._Player.GetVip.ViewAction(VipShipView.VipViewActType.FirstBuy);
                }
                else
                {
                    GameManager._Player.GetVip.ViewAction(VipShipView.VipViewActType.BuyOk);
                }
            }
        }

        public static void RcvVipUpgrade(Notification notify)
        {
        }

        public static void RcvVipEnd(Notification notify)
        {
        }
}
