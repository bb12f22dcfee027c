// Stand-in for UnityEngine.Application (4.6/5.0): platform, paths from Engine's settings, level loading through
// Engine's scene table, OpenURL (logged) and Quit.
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

    public enum SystemLanguage { Chinese = 6, Japanese = 22, Korean = 23, ChineseTraditional = 41 }

    public static class Application
    {
        public static RuntimePlatform platform { get { return Engine.Platform; } }
        public static bool isPlaying { get { return true; } }
        public static string dataPath { get { Directory.CreateDirectory(Engine.DataPath); return Engine.DataPath; } }
        public static string persistentDataPath { get { Directory.CreateDirectory(Engine.PersistentDataPath); return Engine.PersistentDataPath; } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        /// <summary>
        /// These are fixed answers, whatever the host: always LAN reachability, and Chinese as the
        /// system language.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.Chinese; } }
        public static int targetFrameRate { get; set; }
        public static string loadedLevelName { get { return Engine.loadedLevelName; } }

        /// <summary>
        /// This only logs the URL, and nothing is opened.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        public static void Quit()
        {
            // This only sets the flag that ends Engine.RunUntil and sends OnApplicationQuit once,
            // and the process keeps running.
            if (Engine.QuitRequested) return;
            Engine.QuitRequested = true;
            Engine.SendToAll("OnApplicationQuit", null);
        }

        public static void LoadLevel(string name) { Engine.RequestLoad(name, false, false); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.RequestLoad(levelName, false, true); }
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Engine.RequestLoad(levelName, true, true); }
    }

    public static class Screen
    {
        public static int width { get { return 1136; } }
        public static int height { get { return 640; } }
        public static int sleepTimeout { get; set; }
    }
}
