// Stand-in for the Mi SDK's Java bridge (com.brivonex.dalsarex3d.MiBridge, with China Mobile's device queries) that
// MiBP reaches through AndroidJavaClass on Android. LoginMi signs in a local test user; PayMi charges the payment
// service and answers "pay_0" only when it is paid, else "pay_-18003" (failed); ExitMi confirms; the device queries
// answer fixed local values (no IMSI: no SIM); the MiData reports and the clipboard are kept nowhere.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AndroidSdk
{
    public static class MiBridge
    {
        public const string ClassName = "com.brivonex.dalsarex3d.MiBridge";
        /// <summary>The local test user's Mi account id (a player's login id on the server stand-in).</summary>
        public const long UserId = 20001;
        private static string gameObject, callback;

        public static void Register() { Engine.JavaClasses[ClassName] = Member; }

        private static object Member(string name, object[] a)
        {
            switch (name)
            {
                case "getInstance": return (Func<string, object[], object>)Member;
                case "InitMi": gameObject = (string)a[0]; callback = (string)a[1]; return null;
                case "LoginMi": JavaSide.SendMessage(gameObject, callback, "login_0"); return null;
                case "getSdkUserId": return UserId;
                case "getSdkSessionId": return "mi-local-session";
                case "ExitMi": JavaSide.SendMessage(gameObject, callback, "exit_0"); return null;
                case "PayMi":
                    // PayMi(orderId, productCode, name, playerId, diamond, vipLv)
                    Dictionary<string, string> purchase = new Dictionary<string, string>
                    {
                        { "channel", "Mi" }, { "order", (string)a[0] }, { "product", (string)a[1] }, { "player", (string)a[3] },
                    };
                    JavaSide.Charge(purchase, paid => JavaSide.SendMessage(gameObject, callback, paid != null ? "pay_0" : "pay_-18003"));
                    return null;
                case "getIMSI": return string.Empty;
                case "getMac": return "02:00:00:00:00:00";
                case "getIP": return "127.0.0.1";
                case "getUDID": return "local-device-udid";
                case "getAndroidVer": return "4.4";
                case "getDeviceModel": return "stand-in";
                default: return null;   // MiData*, CopyToClipboard
            }
        }
    }
}
