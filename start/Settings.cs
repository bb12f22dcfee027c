// The settings the missing scenes and build would give: folders, the server URL, the host map, the scene table.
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
        "api.gamebackend.example", "192.168.8.19"
    };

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
        Scenes.Register();
    }
}
