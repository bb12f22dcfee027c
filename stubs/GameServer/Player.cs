// A player of the game-server stand-in, kept in memory: ids, name, intro/naming state, level and level stars, and the
// shop's state (lottery free draws, VIP ship, QQ blue VIP and its claimed gifts, travel).
// The seeded players come from players.xml (embedded); new ones are made by RoleCreate.
using System;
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
        /// <summary>Currencies by item code (gold 1001, diamonds 1002, carrots 1003, tickets 1012, equip stones 1014).</summary>
        public Dictionary<int, int> Assets = new Dictionary<int, int> { { 1001, 5000 }, { 1002, 200 }, { 1003, 100 }, { 1012, 5 }, { 1014, 50 } };
        /// <summary>The days signed in (the sign-in book the GalleTec stand-in keeps for this player), oldest first.</summary>
        public List<DateTime> SignedDays = new List<DateTime>();
        /// <summary>Lottery: when the next free gold / diamond draw opens, and the free gold draws used on GoldFreeDay.</summary>
        public DateTime GoldFreeAt, DiamondFreeAt;
        public int GoldFreeUsed;
        public DateTime GoldFreeDay;
        /// <summary>VIP ship (shipData id, 0: none) and when it runs out.</summary>
        public int VipShip;
        public DateTime VipEnd;
        /// <summary>QQ blue VIP (from the QQ stand-in): level (0: not a member), annual, super member.</summary>
        public int QQVipLevel;
        public bool QQVipYear, QQVipSuper;
        /// <summary>QQ gifts claimed: tencent ids of one-time gifts, and the day of the last claim of each daily one.</summary>
        public HashSet<int> QQClaimed = new HashSet<int>();
        public Dictionary<int, DateTime> QQClaimedOn = new Dictionary<int, DateTime>();
        /// <summary>Travel: the place (travelCityData id, 0: the first), experience toward the next place, postcards got,
        /// a postcard not yet seen; the trip under way (travelData id, 0: none), its end, its rabbits, friends taken on TravelFriendsDay.</summary>
        public int TravelPlace;
        public int TravelExp;
        public HashSet<int> Postcards = new HashSet<int>();
        public bool NewPostcard;
        public int TravelType;
        public DateTime TravelEnd;
        public List<int> TravelRabbits = new List<int>();
        public HashSet<string> TravelFriendsTaken = new HashSet<string>();
        public DateTime TravelFriendsDay;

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
                    QQVipLevel = (int?)e.Attribute("qqVip") ?? 0,
                    Stars = ((string)e.Attribute("stars") ?? "").Split(',').Where(p => p.Contains('_'))
                        .ToDictionary(p => int.Parse(p.Split('_')[0]), p => int.Parse(p.Split('_')[1])),
                }).ToList();
            }
        }
    }
}
