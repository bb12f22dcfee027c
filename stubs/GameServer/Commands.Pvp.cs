// The game-server stand-in's PvP reply over HTTP (B10): the two entry prices and where the PvP server is (7009). The
// race itself runs on the PvP sockets (Pvp.cs).
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        /// <summary>The two PvP entries (UIPvp_Main; the code takes the gold one, 1001, as the first): price code, price,
        /// the winner's reward code, reward.</summary>
        private static readonly int[][] PvpPrices = { new[] { 1001, 500, 1001, 1000 }, new[] { 1002, 10, 1002, 20 } };

        private List<Frame> PvpCommand(int actId, NameValueCollection form)
        {
            if (actId != 7009) return null;
            return One(PvpPriceSearch());
        }

        // 7009 PvpPriceSearch: short n x (int price code, int price), short n x (int reward code, int reward), then the
        // PvP server: string IP, int TCP port, int UDP port (this machine and the ports the stand-in listens on).
        private Frame PvpPriceSearch()
        {
            Frame f = new Frame(7009).Short(PvpPrices.Length);
            foreach (int[] price in PvpPrices) f.Int(price[0]).Int(price[1]);
            f.Short(PvpPrices.Length);
            foreach (int[] price in PvpPrices) f.Int(price[2]).Int(price[3]);
            return f.Str("127.0.0.1").Int(PvpTcpPort).Int(PvpUdpPort);
        }

        private static int[] PvpPrice(int code) { return PvpPrices.FirstOrDefault(p => p[0] == code); }
    }
}
