// Runs the game-server stand-in on its own: GameServer --port N --resources DIR --log FILE [--min-build N]
// [--pvp-tcp-port N] [--pvp-udp-port N] (the PvP sockets; default: free ports, named in the 7009 reply)
// (resources: the Assets/Resources folder whose configDatas/ it reads); runs until Ctrl+C or SIGTERM.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 18080;
            string resources = "Assets/Resources";
            string log = "server.log";
            int minBuild = -1, pvpTcp = 0, pvpUdp = 0;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[++i]);
                else if (args[i] == "--resources") resources = args[++i];
                else if (args[i] == "--log") log = args[++i];
                else if (args[i] == "--min-build") minBuild = int.Parse(args[++i]);
                else if (args[i] == "--pvp-tcp-port") pvpTcp = int.Parse(args[++i]);
                else if (args[i] == "--pvp-udp-port") pvpUdp = int.Parse(args[++i]);
            }
            Server server = new Server(port, resources, log);
            if (minBuild >= 0) server.MinBuild = minBuild;
            server.PvpTcpPort = pvpTcp;
            server.PvpUdpPort = pvpUdp;
            server.Start();
            Console.WriteLine("game-server stand-in on http://127.0.0.1:" + port + "/ (log " + log + "); Ctrl+C stops it");
            ManualResetEventSlim done = new ManualResetEventSlim();
            using (PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; done.Set(); }))
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; done.Set(); }))
                done.Wait();
            server.Stop();
            return 0;
        }
    }
}
