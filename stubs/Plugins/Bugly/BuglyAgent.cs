// Stand-in for the Tencent Bugly crash-reporting Unity agent. Nothing is reported anywhere: it keeps the values it is
// given and logs them when debug mode is on.
using UnityEngine;

public static class BuglyAgent
{
    private static bool debugMode;
    private static string appId;

    public static void ConfigDebugMode(bool enable) { debugMode = enable; }

    public static void InitWithAppId(string id)
    {
        appId = id;
        if (debugMode) Debug.Log("Bugly init " + appId);
    }

    public static void EnableExceptionHandler()
    {
        if (debugMode) Debug.Log("Bugly exception handler on for " + appId);
    }
}
