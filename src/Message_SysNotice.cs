/*
 * Requests the system notice list with message 9996 and parses the reply into the player's
 * SysNoticeModel, then invokes GetNoticeOkAction if it is set.
 */
using System;
using System.Collections;

public static class Message_SysNotice
    {
        public static Action GetNoticeOkAction;

        /// <summary>
        /// Builds the request table by hand, with the action id as the string "9996" and the player
        /// id, rather than through MessageUtil.PackHashMessageBase.
        /// </summary>
        public static void GetSysNotice()
        {
            Hashtable hashtable = new Hashtable
            {
                {
                    "actId",
                    9996.ToString()
                },
                {
                    "userId",
                    GameManager._Player.PlayerId
                }
            };
            HttpClient.getInstance().post(hashtable, 9996, null);
        }

        /// <summary>
        /// Only a leading byte of 1 means a list follows; any other value leaves the stored notices
        /// untouched and skips the callback. The list is cleared before filling, so afterwards it
        /// holds exactly the notices from this reply.
        /// </summary>
        public static void RcvGetSysNotice(Notification notify)
        {
            ByteMessage bm = notify.GetBm();
            byte type = bm.readByte();
            if (type == 1)
            {
                short length = bm.readShort();
                SysNoticeModel list = GameManager._Player.GetNotice;
                list.SysNoticeInfos.Clear();
                for (int i = 0; i < (int)length; i++)
                {
                    SysNoticeInfo info = new SysNoticeInfo();
                    info.Title = bm.readString();
                    info.Content = bm.readString();
                    // The tab is derived by the model from the notice content, not read from the
                    // reply.
                    info.TabType = list.GetType(info.Content);
                    byte relaytype = bm.readByte();
                    // Url and Jump notices carry one extra string, which is read into URL. NoBtn,
                    // Reward and unknown types have no extra field, so the reply layout must match
                    // these cases or the following notices are read from the wrong position.
                    switch (relaytype)
                    {
                        case (int)SysNoticeMsgType.NoBtn:
                            info.HaveBtn = false;
                            break;
                        case (int)SysNoticeMsgType.Url:
                            info.URL = bm.readString();
                            break;
                        case (int)SysNoticeMsgType.Jump:
                            info.URL = bm.readString();
                            break;
                        case (int)SysNoticeMsgType.Reward:
                            break;
                        default:
                            break;
                    }
                    list.SysNoticeInfos.Add(info);

                }
                if (GetNoticeOkAction != null)
                {
                    GetNoticeOkAction();
                }
            }
        }
    }
