// The Java side of the Android SDK stand-ins (MiBridge, GalleTecActivity): UnitySendMessage, by which the native SDKs
// answer the game on a later frame, and the web calls they make -- to the GalleTec web service and to the payment
// service, both the server stand-in's (through the host map). A purchase is paid only when the payment service says
// so, which it does only after a test's own call (GameServer.Server.TestPayNext); unreachable, it counts as unpaid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace AndroidSdk
{
    public static class JavaSide
    {
        /// <summary>The payment service's host (not one the code names): the Google Play and Mi billing that the SDKs charge.</summary>
        public const string PayHost = "pay.example";
        private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

        /// <summary>UnitySendMessage(gameObject, method, arg), delivered on the next frame.</summary>
        public static void SendMessage(string gameObject, string method, string arg)
        {
            Later(() =>
            {
                GameObject target = GameObject.Find(gameObject);
                if (target != null) target.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
            });
        }

        /// <summary>Posts the form to the URL; the answer (the reply's text, or null when it fails) comes on a later frame.</summary>
        public static void Post(string url, IEnumerable<KeyValuePair<string, string>> form, Action<string> answer)
        {
            Task.Run(async () =>
            {
                string text = null;
                try
                {
                    string real = WWW.MapUrl(url);
                    if (real != null)
                    {
                        HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Post, real) { Content = new FormUrlEncodedContent(form) };
                        req.Headers.TryAddWithoutValidation("X-Forwarded-Host", new Uri(url).Authority);
                        HttpResponseMessage resp = await http.SendAsync(req);
                        if (resp.IsSuccessStatusCode) text = await resp.Content.ReadAsStringAsync();
                    }
                }
                catch (Exception) { }
                Later(() => answer(text));
            });
        }

        /// <summary>Charges a purchase: the payment service's answer (paid, order, diamonds, cash), or null when unpaid.</summary>
        public static void Charge(Dictionary<string, string> purchase, Action<Hashtable> answer)
        {
            Post("http://" + PayHost + "/billing/charge", purchase, text =>
            {
                Hashtable reply = text == null ? null : MiniJSON.jsonDecode(text) as Hashtable;
                answer(reply != null && true.Equals(reply["paid"]) ? reply : null);
            });
        }

        private static void Later(Action action)
        {
            lock (Engine.MainThread) Engine.MainThread.Enqueue(action);
        }
    }
}
