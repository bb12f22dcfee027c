// Stand-in for the JPush (JiGuang push) Unity plug-in. No push service: it keeps the values it is given, and
// setAlias reports success ("alias ok") on the next frame to the GameObject method named in initJPush, as the
// native side does through UnitySendMessage. Local notifications are never shown.
using UnityEngine;

namespace JPush
{
    public static class JPushBinding
    {
        private static string gameObjectName, callbackName, alias;
        private static bool debug;

        public static bool isInited;

        public static void Init() { isInited = true; }

        public static void setDebug(bool enable) { debug = enable; }

        public static void initJPush(string gameObject, string func)
        {
            gameObjectName = gameObject;
            callbackName = func;
        }

        public static void addLocalNotification(int id, string title, string content, int delay)
        {
            if (debug) Debug.Log("JPush local notification " + id + " in " + delay + ": " + title);
        }

        public static void setAlias(string value)
        {
            alias = value;
            if (debug) Debug.Log("JPush alias " + alias);
            if (gameObjectName == null) return;
            string go = gameObjectName, method = callbackName;
            lock (Engine.MainThread)
                Engine.MainThread.Enqueue(() =>
                {
                    GameObject target = GameObject.Find(go);
                    if (target != null) target.SendMessage(method, "alias ok", SendMessageOptions.DontRequireReceiver);
                });
        }
    }
}
