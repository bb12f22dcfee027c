// Stand-in for the GalleTec SDK's Android side: the game activity (com.unity3d.player.UnityPlayer.currentActivity) with
// the nsNewClient_* methods that GalleTec calls on Android. nsNewClient_Auth signs in a local test user; BuyProduct
// charges the payment service and answers unpaid unless it is paid; the local reminders are listed on the console
// (Debug.Log) when added and when cleared; the service calls (sign-in book, notices, ads, daily jobs, friends, Facebook
// link, gifts, login reward) go to the GalleTec web service with the fields its off-device calls send, and come back
// to the named method as {code, info}, code 1 on success, as GalleTec's own off-device calls normalise them. Event
// logs, achievements, the support centre and sign-out do nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AndroidSdk
{
    public static class GalleTecActivity
    {
        /// <summary>The local test user's GalleTec account (a player's login id on the server stand-in).</summary>
        public const string UserId = "gt_tester", UserName = "GT Tester";
        private const string Api = "http://api.gamebackend.example";
        private static readonly List<string> reminders = new List<string>();
        private static string uid = string.Empty;

        public static void Register()
        {
            Func<string, object[], object> activity = Member;
            Engine.JavaClasses["com.unity3d.player.UnityPlayer"] = (name, a) => name == "currentActivity" ? activity : null;
        }

        private static object Member(string name, object[] a)
        {
            switch (name)
            {
                case "nsNewClient_Auth":
                    uid = UserId;
                    Answer(a, "{\"code\":1,\"uid\":\"" + UserId + "\",\"name\":\"" + UserName + "\",\"photo\":\"\"}");
                    return null;
                case "nsNewClient_BuyProduct":
                    string[] buy = (string[])a[2];    // productID, orderInfo, serverID, playerID
                    Dictionary<string, string> purchase = new Dictionary<string, string>
                    {
                        { "channel", "GalleTec" }, { "product", buy[0] }, { "server", buy[2] }, { "player", buy[3] },
                    };
                    JavaSide.Charge(purchase, paid => Answer(a, paid == null ? "{\"code\":0,\"info\":\"not paid\"}"
                        : MiniJSON.jsonEncode(new Hashtable { { "code", 1 }, { "info", Convert.ToString(paid["diamonds"]) }, { "order", paid["order"] }, { "cash", paid["cash"] } })));
                    return null;
                case "nsNewClient_AddLocalNotification":
                    reminders.Add(a[0] + ": " + a[1]);
                    Debug.Log("local notification " + reminders.Count + " in " + a[2] + " s: " + a[0] + ": " + a[1]);
                    return null;
                case "nsNewClient_ClearNotificationInfo":
                    Debug.Log("local notifications cleared (" + reminders.Count + ")");
                    reminders.Clear();
                    return null;
                case "nsNewClient_GetAppLink": return string.Empty;
                case "nsNewClient_NoticeSend":
                    string[] n = (string[])a[2];       // name, url, toUID, type, args
                    return Forward(a, "/Dalsarex/Notice/Send", "Sender", uid, "Name", n[0], "Avatar", n[1], "Receiver", n[2], "Content", n[3], "Stuff", n[4]);
                case "nsNewClient_NoticeRecv": return Forward(a, "/Dalsarex/Notice/Retrieve", "Receiver", uid);
                case "nsNewClient_NoticeDel": return Forward(a, "/Dalsarex/Notice/Remove", Each("Reference", a[2]));
                case "nsNewClient_doSignIn": return Forward(a, "/SignBook/Signin", "appid", "LT", "uid", uid, "timezone", a[2], "serverid", a[3]);
                case "nsNewClient_signInRewardStatus": return Forward(a, "/SignBook/GetStatus", "appid", "LT", "uid", uid, "timezone", a[2]);
                case "nsNewClient_signInRewardList": return Forward(a, "/SignBook/SignList", "appid", "LT", "uid", uid, "timezone", a[2]);
                case "nsNewClient_signInRewardLongList": return Forward(a, "/SignBook/SignLongList", "appid", "LT");
                case "nsNewClient_FriendRecall":
                    return Forward(a, "/Dalsarex/Friend/Recall", new object[] { "Sender", uid, "TimeOffset", a[2], "Server", a[3] }.Concat(Each("Receiver", a[4])).ToArray());
                case "nsNewClient_CpmInfo": return Forward(a, "/Dalsarex/Advertisement/Inquire", "Sender", uid, "PackageName", "com.galletec.lt.android", "TimeOffset", a[2]);
                case "nsNewClient_CpmReward":
                    return Forward(a, "/Dalsarex/Advertisement/Reward", "Sender", uid, "PackageName", "com.galletec.lt.android", "TimeOffset", a[2], "Server", a[3], "Identity", a[4]);
                case "nsNewClient_QuestInfo": return Forward(a, "/Dalsarex/Job/Daily/Inquire", "Sender", uid, "PackageName", "com.galletec.lt.android", "TimeOffset", a[2], "Server", a[3]);
                case "nsNewClient_QuestReward":
                    return Forward(a, "/Dalsarex/Job/Daily/Register", "Sender", uid, "PackageName", "com.galletec.lt.android", "TimeOffset", a[2], "Server", a[3], "Identity", a[4]);
                case "nsNewClient_SaveFacebookUID":
                    string[] fb = (string[])a[2];      // Facebook user id, serverID
                    return Forward(a, "/Dalsarex/Facebook/Login", "Facebook", fb[0], "GalleTec", uid, "Server", fb[1], "PackageName", "com.galletec.lt.android");
                case "nsNewClient_QueryGalleTecUID": return Forward(a, "/Facebook/Identity/Converter", new object[] { "Application", "LT" }.Concat(Each("FacebookIdentity", a[2])).ToArray());
                case "nsNewClient_Gift": return Forward(a, "/Dalsarex/Gift", "Gift", ((string[])a[2])[0]);
                case "nsNewClient_InviteReward":
                    // uid, receivers, count, serverID
                    return Forward(a, "/Dalsarex/Friend/Invitation", new object[] { "Sender", a[2], "Valid", a[4], "Server", a[5] }.Concat(Each("Receiver", a[3])).ToArray());
                case "nsNewClient_LoginReward": return Forward(a, "/Dalsarex/FlashSignIn", "Account", uid, "TimeOffset", a[2]);
                default: return null;   // event log, achievement, support centre, sign-out
            }
        }

        // a[0], a[1]: the GameObject and method the answer goes to (UnitySendMessage)
        private static void Answer(object[] a, string json) { JavaSide.SendMessage((string)a[0], (string)a[1], json); }

        private static object[] Each(string field, object values)
        {
            return ((IEnumerable<string>)values ?? new string[0]).SelectMany(v => new object[] { field, v }).ToArray();
        }

        // Posts field/value pairs to the web service and answers {code, info}: a reply with "Code" (200 = done) or "code"
        // (1 = done) gives its "Exception"/"message" on failure, the whole reply on success; the identity converter
        // gives its "data"; a failed call gives code -99.
        private static object Forward(object[] a, string path, params object[] fields)
        {
            List<KeyValuePair<string, string>> form = new List<KeyValuePair<string, string>>();
            for (int i = 0; i + 1 < fields.Length; i += 2) form.Add(new KeyValuePair<string, string>((string)fields[i], Convert.ToString(fields[i + 1])));
            JavaSide.Post(Api + path, form, text =>
            {
                Hashtable reply = text == null ? null : MiniJSON.jsonDecode(text) as Hashtable;
                object code = -99, info = "Error";
                if (text != null)
                {
                    code = 1;
                    info = text;
                    if (reply != null && reply.ContainsKey("Code") && Convert.ToInt32(reply["Code"]) != 200) { code = Convert.ToInt32(reply["Code"]); info = reply["Exception"]; }
                    else if (reply != null && reply.ContainsKey("code") && Convert.ToInt32(reply["code"]) != 1) { code = Convert.ToInt32(reply["code"]); info = reply["message"]; }
                    else if (path == "/Facebook/Identity/Converter" && reply != null) info = Convert.ToString(reply["data"]);
                }
                Answer(a, MiniJSON.jsonEncode(new Hashtable { { "code", code }, { "info", info ?? string.Empty } }));
            });
            return null;
        }
    }
}
