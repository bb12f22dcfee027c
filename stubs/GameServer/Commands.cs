// The game-server stand-in's replies: for each command the client sends, the frames it reads back (layouts follow the
// client's Message_* readers field by field). Only what the jobs need; the rest is logged and answered empty.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
    public sealed partial class Server
    {
        private static readonly string[] RandomNames = { "Swift Carrot", "Lucky Hopper", "Moon Dash", "Clover Jet", "Berry Bolt", "Sunny Leap" };
        private const string EncKey = "1234567812345678";    // GameManager.encKey/encIV defaults (no 9992 sent)
        private readonly Random _random = new Random();
        private int _raceId = 1000;

        private List<Frame> Command(NameValueCollection form)
        {
            int actId;
            int.TryParse(form["actId"], out actId);
            switch (actId)
            {
                case 9994: return Prewarm(form);
                case 1000: return Login(form["loginId"]);
                case 1001: return RoleCreate(form["loginId"], form["userName"]);
                case 1002: return One(new Frame(1002).Byte(1).Str(RandomName()));
                case 1014: return ChangeName(form["userId"], form["newUserName"]);
                case 3023: return LevelShow(form["userId"]);
                case 8002: return One(RacePrepare(ById(form["userId"])));
                case 9996: return One(Notices());
                case 5020: return One(new Frame(5020).Byte(0));      // FriendLikeReward (hub start): no likes to reward
                case 9001:
                    string data = form["exception_bmdata"];
                    Log("client exception: " + form["exception"] + (data == null ? "" : " (frame " + Convert.FromBase64String(data).Length + " bytes)"));
                    return new List<Frame>();
                case 9999:                          // HeartHttp: the reply is not read
                case 3017: case 3018: case 3019: case 3020: case 3021: case 3022: case 9993:   // race/app reports
                    return new List<Frame>();
                default:
                    // Each area's replies (Commands.<Area>.cs) answer null for a command that is not theirs.
                    List<Frame> reply = LevelCommand(actId, form) ?? CollectionCommand(actId, form) ?? ShopCommand(actId, form) ?? ModesCommand(actId, form) ?? RaceCommand(actId, form)
                        ?? PvpCommand(actId, form);
                    if (reply != null) return reply;
                    if ((reply = SocialCommand(actId, form)) != null) return reply;
                    if ((reply = PlatformCommand(actId, form)) != null) return reply;
                    Log("no answer for actId " + actId);
                    return new List<Frame>();
            }
        }

        /// <summary>/level.lt: string playerId, int32-length string Base64(AES(inner message)); the inner one starts with its actId.</summary>
        private List<Frame> Binary(byte[] body)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(body));
            string playerId = Encoding.UTF8.GetString(r.ReadBytes(r.ReadInt16()));
            string enc = Encoding.UTF8.GetString(r.ReadBytes(r.ReadInt32()));
            byte[] cipher = Convert.FromBase64String(enc), inner;
            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(EncKey);
                aes.IV = Encoding.UTF8.GetBytes(EncKey);
                inner = aes.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length);
            }
            short actId = BitConverter.ToInt16(inner, 0);
            Player p = ById(playerId);
            if (actId == 3024 && p != null)
            {
                p.FinishedIntro = true;                 // LevelShowResult: the intro race is done
                return One(new Frame(3024).Byte(1));
            }
            if (actId == 3002 && p != null) return ModeResult(p, inner) ?? LevelResult(p, inner);
            Log("no answer for level.lt actId " + actId);
            return new List<Frame>();
        }

        private static List<Frame> One(Frame f) { return new List<Frame> { f }; }

        private string RandomName() { return RandomNames[_random.Next(RandomNames.Length)]; }

        private Player ById(string playerId) { return _players.FirstOrDefault(p => p.PlayerId == playerId); }

        // 9994 GamePrewarm: byte 1, int patchRandom, int buildVer_Min, string updateURL, short n x ServerInfo
        // (int id, string name, string url, byte isNew, byte isDefault, byte isOpen), byte isReview.
        private List<Frame> Prewarm(NameValueCollection form)
        {
            string self = "http://127.0.0.1:" + _port;
            return One(new Frame(9994).Byte(1).Int(_random.Next(1, 100000)).Int(MinBuild).Str(self + "/update")
                .Short(2)
                .Int(1).Str("Carrot Valley").Str(self + "/gameserver").Byte(0).Byte(1).Byte(1)
                .Int(2).Str("Clover Hill").Str(self + "/gameserver2").Byte(1).Byte(0).Byte(1)
                .Byte(0));
        }

        // 1000 GameLogin. New login id: byte 2, string name. Known: byte 1 + the profile, then the pushes, EquipPacket last.
        // No login id: refused (byte 0, which the client passes over) with a 9000 GameAlert naming the word to show.
        private List<Frame> Login(string loginId)
        {
            if (string.IsNullOrEmpty(loginId)) return new List<Frame> { new Frame(1000).Byte(0), new Frame(9000).Str("tip_login_id_empty") };
            Player p = _players.FirstOrDefault(x => x.LoginId == loginId);
            if (p == null) return One(new Frame(1000).Byte(2).Str(RandomName()));
            OwnDefaults(p);
            _lastLogin = p;
            p.DaysAway = 0;
            List<Frame> frames = new List<Frame>
            {
                Profile(p), ItemList(p), CoreList(p), PlayerAsset(p), LevelList(p), QuestList(p), SystemUnlock(), CheckInPush(p), LadderShopList(p),
                new Frame(9998).Long(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()),
            };
            if (p.GuideOn && p.GuideDone && p.GuideStage < LastGuideStage) frames.Add(new Frame(8010).Int(p.GuideStage + 1));   // the next tutorial stage
            frames.Add(EquipList(p));
            return frames;
        }

        // 1001 RoleCreate (loginType, loginId, userName): byte 1, string playerId (CreateRoleRcvNoromal).
        private List<Frame> RoleCreate(string loginId, string userName)
        {
            Player p = _players.FirstOrDefault(x => x.LoginId == loginId);
            if (p == null)
            {
                int next = _players.Select(x => { int n; return int.TryParse(x.PlayerId, out n) ? n : 0; }).DefaultIfEmpty(100000).Max() + 1;
                p = new Player { LoginId = loginId, PlayerId = next.ToString(), Name = string.IsNullOrEmpty(userName) ? RandomName() : userName };
                _players.Add(p);
            }
            return One(new Frame(1001).Byte(1).Str(p.PlayerId));
        }

        // 1014 ChangeName (userId, newUserName): byte status (1 = done).
        private List<Frame> ChangeName(string userId, string name)
        {
            Player p = ById(userId);
            bool ok = p != null && !string.IsNullOrWhiteSpace(name);
            if (ok)
            {
                p.Name = name.Trim();
                p.Named = true;
            }
            return One(new Frame(1014).Byte(ok ? 1 : 0));
        }

        // 8002 RacePrepareList (RacePrepareManager.RefreshPrepareData): short n x (int startItemId, int ownCount: the
        // player's), short m x (byte raceOrigin, int priceResId, int priceAmount).
        private Frame RacePrepare(Player p)
        {
            Frame f = new Frame(8002).Short(_data.StartItems.Count);
            foreach (int id in _data.StartItems) f.Int(id).Int(p == null ? 0 : Has(p.StartItems, id));
            f.Short(3);
            foreach (int origin in new[] { 1, 4, 5 }) f.Byte(origin).Int(1001).Int(100);
            return f;
        }

        private GameData.Rabbit RaceRabbit(Player p) { return _data.RabbitById(p.Racer) ?? _data.Rabbits.FirstOrDefault() ?? new GameData.Rabbit { Id = 1, DefaultAvId = 101, MaxLv = 10 }; }

        // The login profile (Message_Login.OnRoleLogin), field by field.
        private Frame Profile(Player p)
        {
            Frame f = new Frame(1000).Byte(1)
                .Int(p.Level).Str(p.Name).Str(p.PlayerId).Str(p.PlayerId).Str("US")   // lv, name, PlayerId, shortUserId, nation
                .Byte(p.Recharged ? 1 : 0).Byte(0).Byte(0).Byte(0);                  // first recharge done, 3 first-recharge flags
            if (!p.FinishedIntro) f.Byte(0);                                         // changeNameType: intro race still to run
            else if (p.Named) f.Byte(1);                                             // intro done, named
            else f.Byte(2).Str(RandomName());                                        // intro done, to be named (+ suggestion)
            f.Str(p.Icon)                                                            // icon ("0|n": local icon n)
                .Byte(p.Friends.Count > 0 ? 1 : 0)                                   // haveFriend
                .Int(p.VipShip);                                                     // VIP ship (0: none) [+ days left]
            if (p.VipShip != 0) f.Int(VipDaysLeft(p));
            if (p.GuideOn) f.Byte(1).Int(p.GuideStage).Byte(p.GuideDone ? 1 : 0);   // home tutorial: stage, saved
            else f.Byte(0);
            int[] mailTypes = p.Mails.Where(m => !m.Read).Select(m => m.Type).Distinct().ToArray();
            f.Short(mailTypes.Length);                                               // unread mail: byte type, int count
            foreach (int t in mailTypes) f.Byte(t).Int(p.Mails.Count(m => !m.Read && m.Type == t));
            f.Byte(QQGiftWaits(p) ? 1 : 0).Byte(0)                                   // blueVip reward, isShared
                .Long(MsLeft(p.GoldFreeAt)).Long(MsLeft(p.DiamondFreeAt)).Long(TravelLeft(p))   // lottery free in (ms), trip left
                .Byte(p.Shared ? 1 : 0).Byte(p.SharesToday >= Lists.DailyShares ? 1 : 0)   // shared at all / daily shares used up
                .Int(p.EndlessKeys).Byte(1);                                         // endless keys, endless active
            // SystemConstant: stamina s/point, max stamina, ladder/pvp/endless stamina, sweeps, daily energy max,
            // fatigue s/point, energy per diamond, challenge reset cost, lottery gold/diamond free intervals (s),
            // then the first-recharge rewards (byte type, int id, int num).
            f.Float(360).Int(30).Int(5).Int(5).Int(5).Int(MaxSweeps).Int(DailyEnergy).Float(FatigueSeconds).Int(EnergyPerDiamond).Int(ResetCost).Int(Shop.GoldFreeSeconds).Int(Shop.DiamondFreeSeconds)
                .Short(FirstRechargeRewards.Count);
            foreach (int[] r in FirstRechargeRewards) f.Byte(r[0]).Int(r[1]).Int(r[2]);
            f.Short(0);                                                              // equip slot unlock conditions
            f.Int(RaceRabbit(p).Id);                                                 // onRaceRabbit
            f.Short(_data.Rabbits.Count);
            foreach (GameData.Rabbit r in _data.Rabbits) Rabbit(f, p, r);
            return f;
        }

        // 2000 PlayerAsset: short n x (int code, int num); stamina int now, long ms to next point (a point per 6 min), long server time;
        // core fatigue short n x (int core, byte 0 = full | byte 1, int now, long ms to the next point, long server
        // time); core energy int now, int collected today.
        private Frame PlayerAsset(Player p)
        {
            List<int[]> known = p.Assets.Where(a => _data.Items.ContainsKey(a.Key)).Select(a => new[] { a.Key, a.Value }).ToList();
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            Frame f = new Frame(2000).Pairs(known).Int(p.Stamina).Long(p.Stamina < 30 ? 360000 : 0).Long(now);
            f.Short(p.Cores.Count);
            foreach (KeyValuePair<int, Player.OwnedCore> c in p.Cores)
            {
                f.Int(c.Key);
                if (c.Value.Fatigue >= MaxFatigue) f.Byte(0);
                else f.Byte(1).Int(c.Value.Fatigue).Long(FatigueSeconds * 1000L).Long(now);
            }
            return f.Int(p.Energy).Int(p.EnergyToday);
        }

        // 3000 LevelList: short n x chapter (int id, short m x (int level, int sweeps left, byte eva, byte stars, int stamina,
        // int next stamina), byte treasure taken, [int S count, int S needed]). Levels won and the next one are open; a
        // chapter's star-locked last level (its region) only once the region is opened (3012).
        private Frame LevelList(Player p)
        {
            List<GameData.Level> open = OpenLevels(p);
            List<int> chapters = _data.Chapters.Where(c => open.Any(l => l.ChapterId == c)).ToList();
            Frame f = new Frame(3000).Short(chapters.Count);
            foreach (int chapter in chapters)
            {
                List<GameData.Level> levels = open.Where(l => l.ChapterId == chapter).ToList();
                f.Int(chapter).Short(levels.Count);
                foreach (GameData.Level l in levels)
                    f.Int(l.Id).Int(SweepsLeft(p, l.Id)).Byte(Has(p.Evas, l.Id)).Byte(Has(p.Stars, l.Id)).Int(l.VitCost).Int(l.VitCost);
                if (p.Treasures.Contains(chapter)) f.Byte(1);
                else f.Byte(0).Int(SCount(p, chapter)).Int(ChapterRow(chapter).RewardRankS);
            }
            return f;
        }

        // 6201 SystemUnlock: short n x int open system, short m x int system with a "new" effect.
        private Frame SystemUnlock()
        {
            Frame f = new Frame(6201).Short(_data.SystemUnlocks.Count);
            foreach (int id in _data.SystemUnlocks) f.Int(id);
            return f.Short(0);
        }
    }
}
