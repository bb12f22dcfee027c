/*
 * Sends share requests and, on a successful share reply, marks the player as shared and keeps a
 * per-device daily share counter in PlayerPrefs. The counter and the time of the last share,
 * stored as seconds since 1970 UTC, decide IsDailyShare through isTodayDailyShared. The share type
 * sent with message 6305 is kept as the request parameter and read back in RcvShareOk to choose
 * which tip to show.
 */
using System;
using System.Collections;
using UnityEngine;

public static class Message_Share
    {
        /// <summary>
        /// Only id 6305 gets a parameter (the share type); other ids post with null. Any exception
        /// while packing or posting is caught and dropped, so a failed send has no visible effect.
        /// </summary>
        public static void SendMessageShare(short messageId, FirstShareType type)
        {
            try
            {
                Hashtable hashtable = MessageUtil.PackHashMessageBase(messageId);
                object parameters = null;
                switch (messageId)
                {
                    case 6305:
                        parameters = type;
                        break;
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

        public static void RcvShareOk(Notification notify)
        {
            ByteMessage bm = notify.GetBm();
            if (MessageUtil.PackNormalMessage(out bm, notify))
            {
                // Reads the type stored by SendMessageShare for 6305, which also clears it.
                var par = ProtoMsgCheckState.GetParas(6305);
                FirstShareType type = (FirstShareType)(int)par;
                GameManager._Player.IsShare = true;
                // The counter is bumped and the timestamp set to now before isTodayDailyShared
                // runs, so here the time check passes and the result turns on the count alone: a
                // count of 5 gives true, 4 gives false.
                addTodayDailyShareTimes();
                GameManager._Player.IsDailyShare = isTodayDailyShared();
                JalraVio.GalleTec.DebugLog(string.Format("GalleTec, RcvShareOk, IsShare={0}, IsDailyShare={1}", GameManager._Player.IsShare, GameManager._Player.IsDailyShare));
                JalraVio.GalleTec.DebugLog(string.Format("GalleTec, DailyShare, times={0}, last={1}", PlayerPrefs.GetInt(GALLETEC_KEY_DAILY_SHARE_TIMES), UTCtimeStampToDateTime(PlayerPrefs.GetInt(GALLETEC_KEY_LAST_DAILY_SHARE_TIME))));              
                switch (type)
                {
                    case FirstShareType.FirstShare:
                        {
                            GameManager.DynamicWin.ShowTips(ConfigDataModel.getInstance().GetBpWordById("tip_share_display_1"), 2);


                            break;
                        }
                    case FirstShareType.DailyShare:
                        {
                            GameManager.DynamicWin.ShowTips(ConfigDataModel.getInstance().GetBpWordById("tip_share_display_2"), 2);

                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Number of shares needed before the daily share counts as done.
        /// </summary>
        private static int GALLETEC_DAILY_SHARE_REWARD_TIMES = 5;
        private static string GALLETEC_KEY_DAILY_SHARE_TIMES = "galletec_todayDailySharedTimes";
        private static string GALLETEC_KEY_LAST_DAILY_SHARE_TIME = "galletec_lastDailySharedTimeStamp";
        
        /// <summary>
        /// Returns true only when a share time is stored, less than a full 24-hour span has passed
        /// since it, and the counter has reached GALLETEC_DAILY_SHARE_REWARD_TIMES. span.Days
        /// counts whole 24-hour periods, not calendar days: a share at 23:00 checked at 08:00 next
        /// morning gives Days 0. After a day or more the counter is reset to 0. PlayerPrefs returns
        /// 0 for a missing key, so a device that never shared gets false.
        /// </summary>
        public static bool isTodayDailyShared()
        {
            bool result = true;
            int curTimes = PlayerPrefs.GetInt(GALLETEC_KEY_DAILY_SHARE_TIMES);
            int lastTime = PlayerPrefs.GetInt(GALLETEC_KEY_LAST_DAILY_SHARE_TIME);
            if(lastTime > 0) {
                DateTime lastShareDate = UTCtimeStampToDateTime(lastTime);
                TimeSpan span = System.DateTime.Now - lastShareDate;
                if (span.Days > 0) {
                    PlayerPrefs.SetInt(GALLETEC_KEY_DAILY_SHARE_TIMES, 0);
                    result = false;
                }
                else
                {
                    if(curTimes < GALLETEC_DAILY_SHARE_REWARD_TIMES) {
                        result = false;
                    }
                }
            } else {
                result = false;
            }
         
            return result;
        }

        private static void addTodayDailyShareTimes() {
            int time = PlayerPrefs.GetInt(GALLETEC_KEY_DAILY_SHARE_TIMES);
            time++;
            PlayerPrefs.SetInt(GALLETEC_KEY_DAILY_SHARE_TIMES, time);
            PlayerPrefs.SetInt(GALLETEC_KEY_LAST_DAILY_SHARE_TIME,dateTimeToUTCtimeStamp(System.DateTime.Now));
        }

        /// <summary>
        /// Seconds from 1970-01-01 to the given time converted to UTC, cut to int.
        /// </summary>
        static int dateTimeToUTCtimeStamp(DateTime currTime)
        {
            return (int)(currTime.ToUniversalTime().Subtract(new System.DateTime(1970, 1, 1))).TotalSeconds;
        }

         /// <summary>
         /// Inverse of dateTimeToUTCtimeStamp. The 1970 base has an unspecified Kind, which
         /// ToLocalTime treats as UTC, so the result is local time comparable with DateTime.Now.
         /// </summary>
         static System.DateTime UTCtimeStampToDateTime(int srcTimestamp)
	    {
		    System.DateTime dtStart = new System.DateTime(1970, 1, 1).AddSeconds(srcTimestamp);
		    return dtStart.ToLocalTime();
        }

        public enum FirstShareType
        {
            FirstShare,
            DailyShare
        }
    }
