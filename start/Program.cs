// The start: sets the engine stand-in's settings, starts the game-server stand-in (unless --no-server), creates
// the first scene (or, with --race-debug [REPLAY], the race scene in its debug setup) and runs the frames with the
// console reading standard input. A first argument that is no option is the launch parameters a client passes the
// game (the QQ client's "ID=..,Key=..,PROCPARA=.."); the code reads it itself (Environment.GetCommandLineArgs()[1]).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        int port = 18080;
        string data = Path.GetFullPath("run");
        bool server = true;
        int pvpTcp = 0, pvpUdp = 0;
        bool raceDebug = false;
        string rival = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--port") port = int.Parse(args[++i]);
            else if (args[i] == "--data") data = Path.GetFullPath(args[++i]);
            else if (args[i] == "--no-server") server = false;
            else if (args[i] == "--pvp-tcp-port") pvpTcp = int.Parse(args[++i]);
            else if (args[i] == "--pvp-udp-port") pvpUdp = int.Parse(args[++i]);
            else if (args[i] == "--race-debug")
            {
                raceDebug = true;
                if (i + 1 < args.Length && !args[i + 1].StartsWith("--")) rival = args[++i];
            }
            // the login scene's inspector values (LoginScene's dev switches and publisher)
            else if (args[i] == "--publisher") Settings.Publisher = (Publisher)Enum.Parse(typeof(Publisher), args[++i], true);
            else if (args[i] == "--login-id") Settings.LoginId = true;
            else if (args[i] == "--no-local") Settings.Local = false;
            else if (args[i] == "--show-server") Settings.ShowServer = true;
            else if (args[i] == "--reset-patch") Settings.ResetPatch = true;
        }
        Settings.Apply(port, data);
        GameServer.Server standIn = null;
        if (server)
        {
            standIn = new GameServer.Server(port, Engine.ResourcesPath, Path.Combine(data, "server.log")) { PvpTcpPort = pvpTcp, PvpUdpPort = pvpUdp };
            standIn.Start();
        }
        if (raceDebug) Scenes.StartRaceDebug(rival);
        else Engine.LoadNow("GameLogin");
        new GameConsole(Console.In, Console.Out).Run();
        System.Threading.Thread.Sleep(300);   // lets the requests sent on quit reach the server stand-in
        if (standIn != null) standIn.Stop();
        return 0;
    }
}
