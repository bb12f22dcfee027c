// A player of the game-server stand-in, kept in memory: ids, name, intro/naming state, level, level stars and scores,
// stamina, friends.
// The seeded players come from players.xml (embedded); new ones are made by RoleCreate.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace GameServer
{
    public sealed class Player
    {
        /// <summary>The id typed at login (loginId).</summary>
        public string LoginId;
        /// <summary>The server-side player id: the client's PlayerId, sent back as userId.</summary>
        public string PlayerId;
        public string Name;
        /// <summary>Finished the intro ("show level") race.</summary>
        public bool FinishedIntro;
        /// <summary>Has chosen a name (ChangeName); after the intro, an unnamed player gets changeNameType 2.</summary>
        public bool Named;
        public int Level = 1;
        /// <summary>Stars of the levels won, by level id.</summary>
        public Dictionary<int, int> Stars = new Dictionary<int, int>();
        /// <summary>Stamina (action points) that entering a level spends.</summary>
        public int Stamina = 30;
        /// <summary>Best race score by level id (the friends' level ranking).</summary>
        public Dictionary<int, int> Scores = new Dictionary<int, int>();
        /// <summary>Login ids of the player's friends.</summary>
        public List<string> Friends = new List<string>();
        /// <summary>Currencies by item code (gold 1001, diamonds 1002, carrots 1003, tickets 1012, equip stones 1014).</summary>
        public Dictionary<int, int> Assets = new Dictionary<int, int> { { 1001, 5000 }, { 1002, 200 }, { 1003, 100 }, { 1012, 5 }, { 1014, 50 } };

        internal static List<Player> LoadSeeded()
        {
            using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("players.xml"))
            {
                return XDocument.Load(s).Root.Elements("player").Select(e => new Player
                {
                    LoginId = (string)e.Attribute("loginId"),
                    PlayerId = (string)e.Attribute("playerId"),
                    Name = (string)e.Attribute("name"),
                    FinishedIntro = (string)e.Attribute("intro") == "1",
                    Named = (string)e.Attribute("named") == "1",
                    Level = (int?)e.Attribute("level") ?? 1,
                    Stars = ((string)e.Attribute("stars") ?? "").Split(',').Where(p => p.Contains('_'))
                        .ToDictionary(p => int.Parse(p.Split('_')[0]), p => int.Parse(p.Split('_')[1])),
                    Scores = ((string)e.Attribute("scores") ?? "").Split(',').Where(p => p.Contains('_'))
                        .ToDictionary(p => int.Parse(p.Split('_')[0]), p => int.Parse(p.Split('_')[1])),
                    Friends = ((string)e.Attribute("friends") ?? "").Split(',').Where(f => f.Length > 0).ToList(),
                }).ToList();
            }
        }
    }
}
