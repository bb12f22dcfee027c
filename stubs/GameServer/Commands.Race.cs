// The game-server stand-in's race replies (B2-B4, B7): the core check before a race, entering and restarting a level,
// the intro ("show level") race, the friends' ranking on a level, the revive and the level result (level.lt);
// computed from the player's state (Player.cs) and the config (GameData.cs).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;

namespace GameServer
{
    public sealed partial class Server
    {
        private const int ReviveSmall = 10, ReviveFull = 20;          // diamonds for the first revive of a race (half / full HP)
        private const int RacerHp = 400;
        private const int NotEnoughDiamonds = 10032, NotEnoughStamina = 10035;

        /// <summary>The race each player is running: race id, level id, revives taken.</summary>
        private sealed class Race { public int Id, Level, Revives; }
        private readonly Dictionary<string, Race> _races = new Dictionary<string, Race>();
        private readonly HashSet<int> _settledRaces = new HashSet<int>();

        private List<Frame> RaceCommand(int actId, NameValueCollection form)
        {
            Player p = ById(form["userId"]);
            switch (actId)
            {
                case 3016: return One(new Frame(3016).Byte(1).Byte(0));   // OnRaceCoreAsk: byte 1, byte 0 (the worn core is not worn out)
                case 3001: return LevelEnter(p, ToInt(form["levelId"]));
                case 3014: return LevelRestart(p, ToInt(form["levelId"]));
                case 3007: return FriendRank(p, ToInt(form["levelId"]));
                case 3025: return Revive(p, ToInt(form["rebornType"]), ToInt(form["littleOrMore"]));
                default: return null;
            }
        }

        private static int ToInt(string s) { int v; int.TryParse(s, out v); return v; }

        // A level the player may race: one of the open levels (won, or the next one).
        private bool CanEnter(Player p, int levelId)
        {
            return OpenLevels(p).Any(l => l.Id == levelId);
        }

        // 3001 LevelEnter (levelId; the level's stamina is spent): byte 1, int raceId, short n x RacePlayerInfo (the
        // player's racer), int small revive price, int full revive price (diamonds), short n x rabbit property (none).
        // Refused: byte 0, int error (no such level open to the player, or not enough stamina).
        private List<Frame> LevelEnter(Player p, int levelId)
        {
            GameData.Level level = _data.Levels.FirstOrDefault(l => l.Id == levelId);
            if (p == null || level == null || !CanEnter(p, levelId)) return One(new Frame(3001).Byte(0).Int(0));
            if (p.Stamina < level.VitCost) return One(new Frame(3001).Byte(0).Int(NotEnoughStamina));
            p.Stamina -= level.VitCost;
            Race race = new Race { Id = ++_raceId, Level = levelId };
            _races[p.PlayerId] = race;
            Frame f = new Frame(3001).Byte(1).Int(race.Id).Short(1);
            Racer(f, p);
            return One(f.Int(ReviveSmall).Int(ReviveFull).Short(0));
        }

        // 3014 LevelRestart (levelId; the level's stamina is spent again): byte 1, int raceId, byte 0 (the player's
        // racer is kept). Refused: byte 0, int error.
        private List<Frame> LevelRestart(Player p, int levelId)
        {
            GameData.Level level = _data.Levels.FirstOrDefault(l => l.Id == levelId);
            if (p == null || level == null || !CanEnter(p, levelId)) return One(new Frame(3014).Byte(0).Int(0));
            if (p.Stamina < level.VitCost) return One(new Frame(3014).Byte(0).Int(NotEnoughStamina));
            p.Stamina -= level.VitCost;
            Race race = new Race { Id = ++_raceId, Level = levelId };
            _races[p.PlayerId] = race;
            return One(new Frame(3014).Byte(1).Int(race.Id).Byte(0));
        }

        // 3023 LevelShow: byte 1, int raceId, int levelId, short n x RacePlayerInfo: the player's racer and the devil's.
        private List<Frame> LevelShow(string userId)
        {
            Player p = ById(userId);
            if (p == null) return One(new Frame(3023).Byte(0));
            _races[p.PlayerId] = new Race { Id = ++_raceId, Level = _data.IntroLevel };
            Frame f = new Frame(3023).Byte(1).Int(_raceId).Int(_data.IntroLevel).Short(2);
            Racer(f, p);
            GameData.Rabbit devil = _data.Devil ?? RaceRabbit(p);
            RacerInfo(f, "Devil", "devil", 2, devil, devil.DefaultAvId, p.WornCore, new Player.OwnedCore { Star = 1 });
            return One(f);
        }

        // The player's racer (on track 1, or the track given): the rabbit chosen to race in its avatar, with the worn core.
        private void Racer(Frame f, Player p, int track = 1, float scoreBonus = 0)
        {
            GameData.Rabbit r = RaceRabbit(p);
            Player.OwnedCore core = p.Cores.ContainsKey(p.WornCore) ? p.Cores[p.WornCore] : new Player.OwnedCore { Star = 1 };
            RacerInfo(f, p.Name, p.PlayerId, track, r, p.Rabbits.ContainsKey(r.Id) ? p.Rabbits[r.Id].Avatar : r.DefaultAvId, p.WornCore, core, "", scoreBonus);
        }

        // One RacePlayerInfo (RacePlayerInfo.InitDataWithBm), field by field.
        private void RacerInfo(Frame f, string name, string id, int track, GameData.Rabbit r, int avatar, int coreId, Player.OwnedCore core, string replay = "", float scoreBonus = 0)
        {
            f.Str(name).Str(id).Str("0|1").Int(0).Short(track)                      // name, id, icon, vip, track
                .Int(r.Id).Int(avatar)                                              // rabbit, avatar
                .Int(coreId).Byte(0).Int(core.Level).Int(core.Star)                 // core, broken, level, star
                .Float(RacerHp).Float(RacerHp)                                      // hp now, hp total
                .Float(0.6f).Float(0.1f).Float(5).Float(3)                          // hit duration, accelerate, max/start speed
                .Float(450).Float(0.8f).Float(10).Float(1)                          // nitro max, jump height, gravity, slide gravity
                .Float(0).Float(0).Float(0)                                         // hp/exp restore per second, angle speed
                .Float(0).Float(scoreBonus).Float(0)                                // extra gold/score/energy
                .Int(0).Float(0.3f).Int(50)                                         // start nitro, nitro speed, nitro lost on hit
                .Float(2).Float(0.2f).Float(90)                                     // start run, QTE lead time, nitro consume speed
                .Str(replay)                                                        // replay: the AI's run ("": the player drives)
                .Short(0).Short(0).Short(0)                                         // start buffs, start items, skills
                .Short(-50).Short(50).Short(100)                                    // fall damage, combo 1, combo 2
                .Int(10).Int(20).Int(50).Int(1).Int(2).Int(3);                      // fruit scores, cake factors
        }

        // 3007 LevelFriendRank (levelId): byte 1, short the player's rank, short n x (short rank, string playerId,
        // string name, int rabbit, int rabbit level, string icon, int vip, blue VIP, float best score),
        // string the ranked players' login ids (comma list). Ranked: the player and the friends who raced the level.
        private List<Frame> FriendRank(Player p, int levelId)
        {
            if (p == null) return One(new Frame(3007).Byte(0));
            List<Player> ranked = _players.Where(x => x == p || (p.Friends.Contains(x.PlayerId) && x.Scores.ContainsKey(levelId)))
                .OrderByDescending(x => x.Scores.ContainsKey(levelId) ? x.Scores[levelId] : -1).ThenBy(x => x == p).ToList();
            Frame f = new Frame(3007).Byte(1).Short(ranked.IndexOf(p) + 1).Short(ranked.Count);
            for (int i = 0; i < ranked.Count; i++)
            {
                Player x = ranked[i];
                f.Short(i + 1).Str(x.PlayerId).Str(x.Name).Int(RaceRabbit(x).Id).Int(x.Level).Str("0|1").Int(0).BlueVip(x)
                    .Float(x.Scores.ContainsKey(levelId) ? x.Scores[levelId] : 0);
            }
            return One(f.Str(string.Join(",", ranked.Select(x => x.LoginId))));
        }

        // 3025 LevelPVERespawn (rebornType = the lose type, littleOrMore 0: half the HP or 10 s, 1: all of it or 20 s;
        // the price doubles with each revive of the race): byte 1, byte lose type, int HP (or seconds) given back,
        // int next small price, int next full price; then 2000 PlayerAsset (diamonds spent). Without the diamonds:
        // byte 0, int 10032.
        private List<Frame> Revive(Player p, int loseType, int full)
        {
            Race race;
            if (p == null || !_races.TryGetValue(p.PlayerId, out race)) return One(new Frame(3025).Byte(0).Int(0));
            int price = (full == 1 ? ReviveFull : ReviveSmall) << race.Revives;
            int diamonds = Has(p.Assets, 1002);
            if (diamonds < price) return One(new Frame(3025).Byte(0).Int(NotEnoughDiamonds));
            p.Assets[1002] = diamonds - price;
            race.Revives++;
            int given = loseType == 1 ? (full == 1 ? RacerHp : RacerHp / 2) : (full == 1 ? 20 : 10);
            return new List<Frame>
            {
                new Frame(3025).Byte(1).Byte(loseType).Int(given).Int(ReviveSmall << race.Revives).Int(ReviveFull << race.Revives),
                PlayerAsset(p),
            };
        }

        /// <summary>The plain LevelResult / LevelShowResult message (Message_Level.SendLevelResultMessage), as read here.</summary>
        private sealed class RaceResult
        {
            public int RaceId, LevelId, Rank, Jumps, Nitros, Score, Gold, Combo;
            /// <summary>Where the fields after the gold begin (energy, fruit counts, ...; Commands.Modes.cs reads them).</summary>
            public int AfterGold;
            public bool CompletedLoop;
            public float RunTime, Hp, Distance;
        }

        private static RaceResult ReadResult(byte[] inner)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(inner));
            RaceResult res = new RaceResult();
            r.ReadInt16();                                                          // actId
            res.RaceId = r.ReadInt32();
            res.LevelId = r.ReadInt32();
            r.ReadInt32(); r.ReadInt32();                                           // match type, rabbit id
            r.ReadBytes(r.ReadInt32());                                             // the player's replay
            res.CompletedLoop = r.ReadByte() == 1;
            res.Combo = r.ReadInt32();                                              // max combo
            res.Rank = r.ReadByte();
            res.RunTime = r.ReadSingle();
            r.ReadSingle(); r.ReadInt32();                                          // pause time, fire circles
            res.Jumps = r.ReadInt32();
            r.ReadInt32();                                                          // slides
            res.Nitros = r.ReadInt32();
            r.ReadSingle(); r.ReadInt32(); r.ReadInt32(); r.ReadInt32(); r.ReadSingle();   // nitro time, cools, shoe jumps, big, top speed
            res.Hp = r.ReadSingle();
            res.Distance = r.ReadSingle();
            res.Score = r.ReadInt32();
            res.Gold = r.ReadInt32();
            res.AfterGold = (int)r.BaseStream.Position;
            return res;
        }

        // LevelResult 3002 (level.lt). Stars: the level's targets met (1: finished within the seconds, 2: nitro used so
        // often, 5: that score), none if the race was not finished or the HP ran out; gold: what was collected, up to
        // the level's most; the first win gives the level's first-clear rewards. Reply: byte 1, byte x 3 target met,
        // byte stars, int score, float run time, byte grade, int fruit counts and bests (3 x 2), int cakes and best,
        // int max combo and best, int % of the players who did worse, short n x reward (byte type, int id, int num),
        // short n x first-clear reward; then 2000 PlayerAsset, and 8000 GameUnlock (byte 3 = level, short 1, int level, int
        // stamina, int next stamina) for the level the win opens. A race already settled: byte 3; unknown: byte 4.
        private List<Frame> LevelResult(Player p, byte[] inner)
        {
            RaceResult res = ReadResult(inner);
            Race race;
            if (!_races.TryGetValue(p.PlayerId, out race) || race.Id != res.RaceId || race.Level != res.LevelId)
                return One(new Frame(3002).Byte(_settledRaces.Contains(res.RaceId) ? 3 : 4));
            _races.Remove(p.PlayerId);
            _settledRaces.Add(res.RaceId);
            GameData.LevelRace rules;
            _data.Races.TryGetValue(res.LevelId, out rules);
            bool finished = res.CompletedLoop && res.Hp > 0;
            int[] met = (rules == null ? new string[0] : rules.Targets).Select(t => finished && TargetMet(t, res) ? 1 : 0).ToArray();
            int stars = met.Sum();
            bool firstWin = stars > 0 && !p.Stars.ContainsKey(res.LevelId);
            int grade = stars == 3 ? 4 : stars;                                     // 4: S rank
            List<GameData.Level> wasOpen = OpenLevels(p);
            if (stars > 0)
            {
                p.Stars[res.LevelId] = Math.Max(stars, Has(p.Stars, res.LevelId));
                p.Evas[res.LevelId] = Math.Max(grade, Has(p.Evas, res.LevelId));
            }
            int worse = _players.Count(x => x != p && x.Scores.ContainsKey(res.LevelId) && x.Scores[res.LevelId] < res.Score);
            int others = _players.Count(x => x != p && x.Scores.ContainsKey(res.LevelId));
            if (finished) p.Scores[res.LevelId] = Math.Max(res.Score, Has(p.Scores, res.LevelId));
            List<int[]> rewards = new List<int[]>();
            int gold = Math.Min(res.Gold, rules == null ? 0 : rules.MaxCoin);
            if (gold > 0) rewards.Add(new[] { 1, 1001, gold });
            List<int[]> first = firstWin && rules != null
                ? rules.FirstReward.Split(',').Where(s => s.Count(c => c == '_') == 2).Select(s => s.Split('_').Select(int.Parse).ToArray()).ToList()
                : new List<int[]>();
            foreach (int[] item in rewards.Concat(first)) p.Assets[item[1]] = Has(p.Assets, item[1]) + item[2];
            Frame f = new Frame(3002).Byte(1).Byte(met.ElementAtOrDefault(0)).Byte(met.ElementAtOrDefault(1)).Byte(met.ElementAtOrDefault(2))
                .Byte(stars).Int(res.Score).Float(res.RunTime).Byte(grade)
                .Int(0).Int(0).Int(0).Int(0).Int(0).Int(0).Int(0).Int(0).Int(0).Int(0)
                .Int(others == 0 ? 100 : 100 * worse / others);
            f.Short(rewards.Count);
            foreach (int[] item in rewards) f.Byte(item[0]).Int(item[1]).Int(item[2]);
            f.Short(first.Count);
            foreach (int[] item in first) f.Byte(item[0]).Int(item[1]).Int(item[2]);
            List<Frame> frames = new List<Frame> { f, PlayerAsset(p) };
            foreach (GameData.Level next in OpenLevels(p).Except(wasOpen))
                frames.Add(new Frame(8000).Short(1).Byte(3).Short(1).Int(next.Id).Int(next.VitCost).Int(next.VitCost));
            return frames;
        }

        private static bool TargetMet(string target, RaceResult res)
        {
            string[] t = target.Split('_');
            if (t.Length < 2) return false;
            float value = float.Parse(t[1], System.Globalization.CultureInfo.InvariantCulture);
            switch (t[0])
            {
                case "1": return res.RunTime <= value;
                case "2": return res.Nitros >= value;
                case "5": return res.Score >= value;
                default: return false;
            }
        }
    }
}
