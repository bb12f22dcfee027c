// The start: sets the engine stand-in's settings, starts the game-server stand-in (unless --no-server), creates
// the first scene (or, with --race-debug [REPLAY], the race scene in its debug setup) and runs the frames with the
// console reading standard input.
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
