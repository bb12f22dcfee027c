// A player of the game-server stand-in, kept in memory: ids, name, intro/naming state, level, level stars and scores,
// stamina, the collection (rabbits, pieces, equipment, cores, core energy, quests), the shop's state (lottery free draws,
// VIP ship, QQ blue VIP and its claimed gifts, travel), the social state (icon, friends, mail, likes, invites, ranks,
// home tutorial stage, gift codes used) and the modes (endless keys, start items, the cake league, the ladder's layer,
// treasure spaces and piece runs).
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
        /// <summary>Evaluation of the levels won (4 = S rank), by level id.</summary>
        public Dictionary<int, int> Evas = new Dictionary<int, int>();
        /// <summary>Sweeps done today, by level id.</summary>
        public Dictionary<int, int> Sweeps = new Dictionary<int, int>();
        /// <summary>Regions (the star-locked last level of a chapter) opened, by region id.</summary>
        public HashSet<int> Regions = new HashSet<int>();
        /// <summary>Chapters whose treasure has been taken.</summary>
        public HashSet<int> Treasures = new HashSet<int>();
        /// <summary>Friends by player id; those who helped open a region; those asked for help.</summary>
        public List<string> Friends = new List<string>();
        public HashSet<string> Helpers = new HashSet<string>(), Asked = new HashSet<string>();
        public int Stamina = 30;
        /// <summary>VIP ship (shipData id, 0: none).</summary>
        public int VipShip;
        /// <summary>Best race score by level id (the friends' ranking on a level).</summary>
        public Dictionary<int, int> Scores = new Dictionary<int, int>();
        /// <summary>Currencies by item code (gold 1001, diamonds 1002, carrots 1003, tickets 1012, equip stones 1014).</summary>
        public Dictionary<int, int> Assets = new Dictionary<int, int> { { 1001, 5000 }, { 1002, 200 }, { 1003, 100 }, { 1012, 5 }, { 1014, 50 } };
        /// <summary>Pieces and other bag items by item code (the 2020 ItemList).</summary>
        public Dictionary<int, int> Items = new Dictionary<int, int>();

        // The collection; the server gives a player without rabbits the config's first rabbit and core (OwnDefaults).
        public sealed class OwnedRabbit { public int Level = 1, Avatar; public HashSet<int> Avatars = new HashSet<int>(); }
        public sealed class OwnedEquip { public string Inst; public int Id, Level = 1, Rabbit, Slot; }
        public sealed class OwnedCore { public int Star, Level = 1, Fatigue = 100; }
        public sealed class Quest { public int Status = 1, Progress; }
        public Dictionary<int, OwnedRabbit> Rabbits = new Dictionary<int, OwnedRabbit>();
        /// <summary>The rabbit chosen to race.</summary>
        public int Racer;
        public List<OwnedEquip> Equips = new List<OwnedEquip>();
        /// <summary>The durability the first core starts with (OwnDefaults).</summary>
        public int SeedFatigue = 100;
        public Dictionary<int, OwnedCore> Cores = new Dictionary<int, OwnedCore>();
        public int WornCore;
        /// <summary>Core energy now and collected today.</summary>
        public int Energy = 50, EnergyToday;
        /// <summary>Quests by id (status 1 unfinished, 2 finished, 3 received); the daily quests in order; refreshes left today.</summary>
        public Dictionary<int, Quest> Quests = new Dictionary<int, Quest>();
        public List<int> DailyQuests = new List<int>();
        public int QuestRefreshes = 3;
        /// <summary>The days signed in (the sign-in book the GalleTec stand-in keeps for this player), oldest first.</summary>
        public List<DateTime> SignedDays = new List<DateTime>();
        /// <summary>Lottery: when the next free gold / diamond draw opens, and the free gold draws used on GoldFreeDay.</summary>
        public DateTime GoldFreeAt, DiamondFreeAt;
        public int GoldFreeUsed;
        public DateTime GoldFreeDay;
        /// <summary>When the VIP ship runs out.</summary>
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
        /// <summary>Portrait: "0|n" is local icon n.</summary>
        public string Icon = "0|1";
        public List<Mail> Mails = new List<Mail>();
        /// <summary>Player ids that liked this player.</summary>
        public List<string> LikedBy = new List<string>();
        /// <summary>Friends asked for stamina today (5013).</summary>
        public List<string> AskedVit = new List<string>();
        /// <summary>Stamina gifts still to receive / give today.</summary>
        public int GiftsToReceive = 5, GiftsToGive = 5;
        /// <summary>The player whose invite code this one entered (6302), or null.</summary>
        public string InvitedBy;
        /// <summary>Invite boxes opened, as "inviteePlayerId_boxId".</summary>
        public List<string> InviteBoxesOpened = new List<string>();
        /// <summary>Best endless score and ladder points (rankings; the ladder's races add to the points).</summary>
        public int EndlessBest, LadderScore;
        /// <summary>Home tutorial: on, the stage reached and whether it is done (login guide flag).</summary>
        public bool GuideOn, GuideDone;
        public int GuideStage;
        public List<string> GiftCodesUsed = new List<string>();

        /// <summary>A mail in a player's box: 1 friend request, 2 stamina gift or ask, 3 system (notice or rewards), 4 level unlock ask.</summary>
        public sealed class Mail
        {
            public string Id, From;
            public int Type;
            public int SysType, LevelId;
            public string Title, Content;
            public List<int[]> Rewards = new List<int[]>();   // (reward type, id, count)
            public bool Read, Ask;
            public long Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        // The modes (Commands.Modes.cs).
        /// <summary>Endless keys held; start items held by start item id.</summary>
        public int EndlessKeys = 5;
        public Dictionary<int, int> StartItems = new Dictionary<int, int>();
        /// <summary>The best endless run's distance (the friends' markers on the track).</summary>
        public float EndlessBestDistance;
        /// <summary>Cake league: the group and the best score of this round (endless runs in the league's match types).</summary>
        public int CakeGroup = 1, CakeScore;
        /// <summary>Ladder: layer (ladder_id), stars on it, streak and best streak, races and wins; the layer whose
        /// treasure may be opened (0: none); shop rows exchanged this season.</summary>
        public int LadderId = 1, LadderStar, LadderStreak, LadderBestStreak, LadderRaces, LadderWins, LadderTreasure;
        public HashSet<int> LadderBought = new HashSet<int>();
        /// <summary>Treasure runs left today by space type (1 gold, 2 energy); piece runs left today; best scores by
        /// space type, or by rabbit id + 100 for a rabbit's piece run.</summary>
        public Dictionary<int, int> TreasureRuns = new Dictionary<int, int> { { 1, 3 }, { 2, 3 } };
        public int PieceRuns = 5;
        public Dictionary<int, int> TreasureBest = new Dictionary<int, int>();

        // The platform state (Commands.Platform.cs, GalleTecPlatform.cs)
        /// <summary>Real money paid at all (the first recharge done).</summary>
        public bool Recharged;
        /// <summary>Shared at all (the first share rewarded), and daily shares rewarded today.</summary>
        public bool Shared;
        public int SharesToday;
        /// <summary>Notices from other players (the GalleTec web service's), oldest first.</summary>
        public List<Notice> Notices = new List<Notice>();
        /// <summary>Videos watched today by ad offer (reward id); daily jobs' progress today by event.</summary>
        public Dictionary<string, int> AdViews = new Dictionary<string, int>(), JobProgress = new Dictionary<string, int>();
        /// <summary>The Facebook user linked (null: none); Facebook friends invited (ids).</summary>
        public string FacebookId;
        /// <summary>Days since the last login (0: today; a login sets it to 0).</summary>
        public int DaysAway;
        public HashSet<string> FacebookInvited = new HashSet<string>();

        /// <summary>A notice: its reference, the sender's GalleTec id (login id), name and portrait, its kind (2 a like, 4 a like back).</summary>
        public sealed class Notice { public string Reference, Sender, Name, Avatar; public int Content; }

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
                    Stars = Split(e, "stars").ToDictionary(p => p[0], p => p[1]),
                    Evas = Split(e, "stars").Where(p => p.Length > 2).ToDictionary(p => p[0], p => p[2]),
                    Regions = new HashSet<int>(Split(e, "regions").Select(p => p[0])),
                    Treasures = new HashSet<int>(Split(e, "treasures").Select(p => p[0])),
                    Friends = ((string)e.Attribute("friends") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList(),
                    Helpers = new HashSet<string>(((string)e.Attribute("helpers") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)),
                    Stamina = (int?)e.Attribute("stamina") ?? 30,
                    VipShip = (int?)e.Attribute("vip") ?? 0,
                    Items = Split(e, "items").ToDictionary(p => p[0], p => p[1]),
                    Equips = ((string)e.Attribute("equips") ?? "").Split(',').Where(id => id != "")
                        .Select((id, i) => new OwnedEquip { Inst = "e" + (i + 1), Id = int.Parse(id) }).ToList(),
                    SeedFatigue = (int?)e.Attribute("fatigue") ?? 100,
                    Scores = Split(e, "scores").ToDictionary(p => p[0], p => p[1]),
                    StartItems = Split(e, "startItems").ToDictionary(p => p[0], p => p[1]),
                    EndlessBestDistance = (float?)e.Attribute("endlessDistance") ?? 0,
                    CakeScore = (int?)e.Attribute("cake") ?? 0,
                    LadderId = (int?)e.Attribute("ladderLayer") ?? 1,
                    LadderStar = (int?)e.Attribute("ladderStar") ?? 0,
                    QQVipLevel = (int?)e.Attribute("qqVip") ?? 0,
                    FacebookId = (string)e.Attribute("facebook"),
                    DaysAway = (int?)e.Attribute("away") ?? 0,
                    Icon = (string)e.Attribute("icon") ?? "0|1",
                    LikedBy = ((string)e.Attribute("likedBy") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList(),
                    InvitedBy = (string)e.Attribute("invitedBy"),
                    EndlessBest = (int?)e.Attribute("endless") ?? 0,
                    LadderScore = (int?)e.Attribute("ladder") ?? 0,
                    GuideOn = e.Attribute("guide") != null,
                    GuideStage = (int?)e.Attribute("guide") ?? 0,
                    Mails = e.Elements("mail").Select((m, i) => new Mail
                    {
                        Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - i * 60000L,    // a minute apart, the first newest
                        Id = (string)m.Attribute("id"), Type = (int)m.Attribute("type"), From = (string)m.Attribute("from"),
                        SysType = (int?)m.Attribute("sys") ?? 0, LevelId = (int?)m.Attribute("level") ?? 0,
                        Title = (string)m.Attribute("title"), Content = (string)m.Attribute("content"), Ask = (string)m.Attribute("ask") == "1",
                        Rewards = ((string)m.Attribute("rewards") ?? "").Split(',').Where(r => r.Contains('_'))
                            .Select(r => r.Split('_').Select(int.Parse).ToArray()).ToList(),
                    }).ToList(),
                }).ToList();
            }
        }

        // "a_b_c,d_e" -> [[a,b,c],[d,e]]
        private static IEnumerable<int[]> Split(XElement e, string name)
        {
            return ((string)e.Attribute(name) ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split('_').Select(int.Parse).ToArray());
        }
    }
}
