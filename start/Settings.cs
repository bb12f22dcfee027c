// The settings the missing scenes and build would give: folders, the server URL, the host map, the scene table, the
// login scene's inspector values and the platform the publisher's bridge runs on.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Settings
{
    /// <summary>Hosts that the code names; all are served by the game-server stand-in on this machine.</summary>
    public static readonly string[] Hosts =
    {
        "ltpatch.patchhost.example", "lt.cdn.partnerpatch.example", "ltpatchreview.patchhost.example",
        "appstore.game.example", "web.publisher.example", "cloud.game.example", "img.publisher.example",
        "img.cdn.publisher.example", "img.studio-share.example", "www.studio-share.example", "avatar.example",
        "api.gamebackend.example", "192.168.8.19",
        AndroidSdk.JavaSide.PayHost    // not the code's: the payment service that the Android SDK stand-ins charge
    };

    /// <summary>LoginScene's inspector values: the publisher and the dev switches (start options).</summary>
    public static Publisher Publisher = Publisher.NoSDK;
    public static bool LoginId, Local = true, ShowServer, ResetPatch;

    public static void Apply(int port, string dataFolder)
    {
        Engine.DataPath = Path.Combine(dataFolder, "data");
        Engine.PersistentDataPath = Path.Combine(dataFolder, "persistent");
        Engine.PlayerPrefsPath = Path.Combine(dataFolder, "playerprefs.txt");
        Directory.CreateDirectory(Engine.DataPath);
        Directory.CreateDirectory(Engine.PersistentDataPath);
        Engine.HostMap.Clear();
        foreach (string host in Hosts) Engine.HostMap[host] = "127.0.0.1:" + port;
        GlobalConstant.SERVER_LOCAL = "http://127.0.0.1:" + port + "/gameserver";
        GameManager.SERVER_PVP_IP = "127.0.0.1";
        // Mi (and China Mobile, which MiBP serves) and GalleTec run their SDKs only on Android: there the Java side is
        // the SDK stand-ins
        if (Publisher == Publisher.Mi || Publisher == Publisher.CM10086 || Publisher == Publisher.GalleTec)
            Engine.Platform = RuntimePlatform.Android;
        AndroidSdk.MiBridge.Register();
        AndroidSdk.GalleTecActivity.Register();
        Scenes.Register();
    }
}
