// The game-server stand-in's level-map replies (B1, B5, B6): the chapter list, sweeps, attempts, regions, treasures,
// friends' help; computed from the player's progress (Player.cs) and the config (GameData.cs).
using System.Collections.Generic;
using System.Collections.Specialized;

namespace GameServer
{
    public sealed partial class Server
    {
        private List<Frame> LevelCommand(int actId, NameValueCollection form)
        {
            switch (actId)
            {
                default: return null;
            }
        }
    }
}
