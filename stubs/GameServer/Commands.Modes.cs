// The game-server stand-in's mode replies (B8 endless run, B9 cake league, B11 ladder, B12 treasure spaces and piece
// runs): start items, the modes' race entries, revives and results, the league's ranks, the ladder's layers, points,
// shop and treasure, the treasure spaces' runs and the piece runs; computed from the players' state (Player.cs) and the
// config (GameData.cs), and changing that state.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;

namespace GameServer
{
    public sealed partial class Server
    {
        private const int EndlessLevel = 999, LadderLevel = 998;
        private const int KeyCost = 1;                          // GlobalConstant.Endless_Key_Cost
        private const int EndlessRevivePrice = 10, EndlessReviveSeconds = 20;   // diamonds (doubling with each revive), seconds given
        private const int LadderStamina = 5;                    // the profile's SystemConstant (ladder stamina)
        private const int LadderWinPoints = 20, LadderLosePoints = 5;
        private const int CakeUpRanks = 3;                      // the top of a league group moves up
        private const int TreasureAp = 6;                       // stamina a treasure or piece run costs
        private const int TreasureGold = 1, TreasureEnergy = 2, TreasureBox = 3;
        private const int GoldRoom = 9001, EnergyRoom = 9002;   // the treasure spaces' tracks (LevelData)
        private const int EnergyCode = 1013;

        /// <summary>A mode race the player is running: its id, the level sent back with its result (999, 998 or the
        /// treasure space type), the league match type, revives taken, the ladder rival, a piece run's rabbit.</summary>
        private sealed class ModeRace { public int Id, Level, MatchType, Revives, Rabbit; public Player Rival; }
        private readonly Dictionary<string, ModeRace> _modeRaces = new Dictionary<string, ModeRace>();
        /// <summary>Each player's ladder rival from the last match (6002).</summary>
        private readonly Dictionary<string, Player> _ladderRivals = new Dictionary<string, Player>();

        private List<Frame> ModesCommand(int actId, NameValueCollection form)
        {
            Player p = ById(form["userId"]);
            if (actId == 3001)
            {
                int level = Int(form["levelId"]);
                if (p == null || (level != EndlessLevel && level != LadderLevel && (level < TreasureGold || level > TreasureBox))) return null;
                List<int> items = Enumerable.Range(0, Int(form["preMatchItemCodeNumber"])).Select(i => Int(form["preMatchItemCode" + i])).ToList();
                if (level == EndlessLevel) return EndlessEnter(p, Int(form["matchType"]), items);
                if (level == LadderLevel) return LadderEnter(p);
                return TreasureEnter(p, level, Int(form["rabbitId"]), items);
            }
            switch (actId)
            {
                case 8003: case 3004: case 3006: case 3032: case 6001: case 6002: case 6003: case 6004: case 3028: case 3031:
                    if (p == null) return One(new Frame((short)actId).Byte(0));
                    break;
                default: return null;
            }
            switch (actId)
            {
                case 8003: return StartItemBuy(p, Int(form["preMatchItemCode"]));
                case 3004: return EndlessRevive(p);
                case 3006: return One(EndlessFriends(new Frame(3006).Byte(1), p));
                case 3032: return One(CakeInfo(p, Int(form["applyMatchType"])));
                case 6001: return One(LadderRank(p));
                case 6002: return One(LadderMatch(p));
                case 6003: return LadderShopBuy(p, Int(form["converItemCode"]));
                case 6004: return LadderTreasureOpen(p);
                case 3028: return One(TreasureMain(p));
                default: return One(PieceMain(p));
            }
        }

        // ---- Start items (8002 is RacePrepare in Commands.cs) ----

        // 8003 RaceItemPurchase (preMatchItemCode, sourceType): one of the start item, at its start_item_price. Reply:
        // byte 1, byte 0 (bought with gold or diamonds, not the carrot treasure); then 2000 PlayerAsset. Refused (byte 0)
        // for an item with no price or too little to pay.
        private List<Frame> StartItemBuy(Player p, int itemId)
        {
            int[] price;
            if (!_data.StartItemPrices.TryGetValue(itemId, out price) || price[0] == 0 || Has(p.Assets, price[0]) < price[1]) return Refuse(8003);
            Add(p.Assets, price[0], -price[1]);
            Add(p.StartItems, itemId, 1);
            return new List<Frame> { new Frame(8003).Byte(1).Byte(0), PlayerAsset(p) };
        }

        /// <summary>Spends one of each start item named for a race (those the player holds).</summary>
        private static void SpendStartItems(Player p, List<int> items)
        {
            foreach (int id in items.Where(id => Has(p.StartItems, id) > 0)) Add(p.StartItems, id, -1);
        }

        // ---- B8 Endless run ----

        // 3001 LevelEnter for the endless run (levelId 999, matchType: the cake league's, preMatchItemCode0..): a key and
        // the start items named are spent. Reply: byte 1, int raceId, short 1 x RacePlayerInfo (the player's racer), then
        // RaceInfo.InitEndlessRace: short 0 (the plain background: track Waypoints_D1), int the best score of all players,
        // short n x FriendEndlessInfo (EndlessFriends), string the laps' difficulties, string their damage factors, int
        // the first revive's price (diamonds), float first checkpoint's distance, float checkpoint spacing, float
        // seconds a checkpoint adds, float starting seconds, string reward boxes (none); short 0 rabbit properties.
        // Without a key: byte 0, int 0.
        private List<Frame> EndlessEnter(Player p, int matchType, List<int> items)
        {
            if (p.EndlessKeys < KeyCost) return One(new Frame(3001).Byte(0).Int(0));
            p.EndlessKeys -= KeyCost;
            SpendStartItems(p, items);
            ModeRace race = new ModeRace { Id = ++_raceId, Level = EndlessLevel, MatchType = matchType };
            _modeRaces[p.PlayerId] = race;
            Frame f = new Frame(3001).Byte(1).Int(race.Id).Short(1);
            Racer(f, p);
            f.Short(0).Int(_players.Max(x => x.EndlessBest));
            EndlessFriends(f, p);
            return One(f.Str("1_1_2_2_3").Str("1_1_1_2_2").Int(EndlessRevivePrice)
                .Float(40).Float(10).Float(5).Float(20).Str("").Short(0));
        }

        // The friends who have run the endless track, as markers on it: short n x (string id, string name, string icon,
        // int vip, blue VIP, int rabbit, int avatar, float best distance), nearest first.
        private Frame EndlessFriends(Frame f, Player p)
        {
            List<Player> friends = _players.Where(x => p.Friends.Contains(x.PlayerId) && x.EndlessBestDistance > 0)
                .OrderBy(x => x.EndlessBestDistance).ToList();
            f.Short(friends.Count);
            foreach (Player x in friends)
            {
                GameData.Rabbit r = RaceRabbit(x);
                f.Str(x.PlayerId).Str(x.Name).Str("0|1").Int(0).BlueVip(x).Int(r.Id)
                    .Int(x.Rabbits.ContainsKey(r.Id) ? x.Rabbits[r.Id].Avatar : r.DefaultAvId).Float(x.EndlessBestDistance);
            }
            return f;
        }

        // 3004 LevelRespawn (the endless run's revive; its price doubles with each revive): byte 1, int seconds given
        // back, int the next revive's price; then 2000 PlayerAsset. Without the diamonds: byte 0, int 10032.
        private List<Frame> EndlessRevive(Player p)
        {
            ModeRace race;
            if (!_modeRaces.TryGetValue(p.PlayerId, out race) || race.Level != EndlessLevel) return One(new Frame(3004).Byte(0).Int(0));
            int price = EndlessRevivePrice << race.Revives;
            if (Has(p.Assets, 1002) < price) return One(new Frame(3004).Byte(0).Int(NotEnoughDiamonds));
            Add(p.Assets, 1002, -price);
            race.Revives++;
            return new List<Frame> { new Frame(3004).Byte(1).Int(EndlessReviveSeconds).Int(EndlessRevivePrice << race.Revives), PlayerAsset(p) };
        }

        /// <summary>The players ranked by a score, best first (ties: the player first).</summary>
        private static List<Player> Ranked(IEnumerable<Player> players, Func<Player, int> score, Player me)
        {
            return players.OrderByDescending(score).ThenBy(x => x != me).ToList();
        }

        // LevelResult 3002 of an endless run (level.lt, level 999): the gold collected is given, the best score and
        // distance kept, and in a league match type (1 league, 2 friends) the round's cake score. Reply: byte 1, int 0
        // checkpoints, byte distance record (2: a new best, 1: not), float distance, int watermelons, pineapples, apples,
        // int 0 cakes, int max combo, int % of the other runners whose best is lower, byte score record (2: new best),
        // int the best before, byte 0 (no activity), byte 1 + (string name, string icon, int vip, int score) of the best
        // friend this run passed | byte 0, int score, int 0 extra score, string "", int gold, int 0 extra gold, string
        // "", short 0 reward boxes, byte 1 + (int the player's new place among friends from 0, string name, string icon,
        // int score) of that friend | byte 0; then 2000 PlayerAsset.
        private List<Frame> EndlessResult(Player p, ModeRace race, RaceResult res, int[] afterGold)
        {
            int oldBest = p.EndlessBest;
            List<Player> runners = _players.Where(x => x != p && x.EndlessBest > 0).ToList();
            int worse = runners.Count(x => x.EndlessBest < res.Score);
            Player passed = _players.Where(x => p.Friends.Contains(x.PlayerId) && x.EndlessBest >= oldBest && x.EndlessBest < res.Score)
                .OrderByDescending(x => x.EndlessBest).FirstOrDefault();
            bool bestScore = res.Score > oldBest, bestDistance = res.Distance > p.EndlessBestDistance;
            if (bestScore) p.EndlessBest = res.Score;
            if (bestDistance) p.EndlessBestDistance = res.Distance;
            if (race.MatchType == 1 || race.MatchType == 2) p.CakeScore = Math.Max(p.CakeScore, res.Score);
            Add(p.Assets, 1001, res.Gold);
            Frame f = new Frame(3002).Byte(1).Int(0).Byte(bestDistance ? 2 : 1).Float(res.Distance)
                .Int(afterGold[1]).Int(afterGold[2]).Int(afterGold[3]).Int(0).Int(res.Combo)
                .Int(runners.Count == 0 ? 100 : 100 * worse / runners.Count)
                .Byte(bestScore ? 2 : 1).Int(oldBest).Byte(0);
            if (passed == null) f.Byte(0);
            else f.Byte(1).Str(passed.Name).Str("0|1").Int(0).Int(passed.EndlessBest);
            f.Int(res.Score).Int(0).Str("").Int(res.Gold).Int(0).Str("").Short(0);
            if (passed == null) f.Byte(0);
            else
            {
                List<Player> friends = Ranked(_players.Where(x => x == p || p.Friends.Contains(x.PlayerId)), x => x.EndlessBest, p);
                f.Byte(1).Int(friends.IndexOf(p)).Str(passed.Name).Str("0|1").Int(passed.EndlessBest);
            }
            return new List<Frame> { f, PlayerAsset(p) };
        }

        // ---- B9 Cake league ----

        // 3032 GetCakeInfo (applyMatchType 1: the player's league group, 2: friends): byte 1, byte 0 (no alert), byte
        // match type, int group, long ms to the round's end (Monday 00:00 UTC), string nation, short the player's rank,
        // int round score, byte moving up, int best endless score, short n x CakeRankInfo (string nation, short rank,
        // string id, string name, string icon, int vip, blue VIP, int score, byte moving up), then in the
        // league byte 0 (no piece alert). Ranked by the round's best endless score in the league's match types; the
        // group's top three who have raced move up.
        private Frame CakeInfo(Player p, int type)
        {
            if (type != 1 && type != 2) type = 1;
            List<Player> ranked = Ranked(type == 1 ? _players.Where(x => x.CakeGroup == p.CakeGroup)
                : _players.Where(x => x == p || p.Friends.Contains(x.PlayerId)), x => x.CakeScore, p);
            Func<Player, bool> up = x => type == 1 && x.CakeScore > 0 && ranked.IndexOf(x) < CakeUpRanks;
            DateTime now = DateTime.UtcNow;
            int days = ((int)DayOfWeek.Monday - (int)now.DayOfWeek + 7) % 7;
            DateTime end = now.Date.AddDays(days == 0 ? 7 : days);
            Frame f = new Frame(3032).Byte(1).Byte(0).Byte(type).Int(p.CakeGroup).Long((long)(end - now).TotalMilliseconds)
                .Str("US").Short(ranked.IndexOf(p) + 1).Int(p.CakeScore).Byte(up(p) ? 1 : 0).Int(p.EndlessBest).Short(ranked.Count);
            for (int i = 0; i < ranked.Count; i++)
            {
                Player x = ranked[i];
                f.Str("US").Short(i + 1).Str(x.PlayerId).Str(x.Name).Str("0|1").Int(0).BlueVip(x).Int(x.CakeScore).Byte(up(x) ? 1 : 0);
            }
            if (type == 1) f.Byte(0);
            return f;
        }

        // ---- B11 Ladder ----

        private GameData.Ladder Layer(int id) { return _data.Ladders.FirstOrDefault(l => l.Id == id) ?? new GameData.Ladder { Id = id, Stars = 3 }; }

        // LadderRankInfo: byte 1 (a layer with stars), byte layer, byte stars, int layer id | byte 2 (the king layer),
        // short rank among its players by ladder points, short ladder points, int layer id.
        private void LadderRankInfo(Frame f, Player p)
        {
            if (Layer(p.LadderId).Type == 2)
            {
                List<Player> kings = Ranked(_players.Where(x => x.LadderId == p.LadderId), x => x.LadderScore, p);
                f.Byte(2).Short(kings.IndexOf(p) + 1).Short(p.LadderScore).Int(p.LadderId);
            }
            else f.Byte(1).Byte(p.LadderId).Byte(p.LadderStar).Int(p.LadderId);
        }

        /// <summary>The layer whose treasure the ladder window names: the one reached and not yet opened, else the next.</summary>
        private int TreasureLayer(Player p)
        {
            if (p.LadderTreasure > 0) return p.LadderTreasure;
            return _data.Ladders.Any(l => l.Id == p.LadderId + 1) ? p.LadderId + 1 : 0;
        }

        // 6000 LadderShopList (pushed at login: the client only adds to its lists, which 6003 and 8000 then change): short
        // n x int shop row exchanged this season, short m x int shop row whose layer the player has not reached.
        private Frame LadderShopList(Player p)
        {
            Frame f = new Frame(6000).Short(p.LadderBought.Count);
            foreach (int id in p.LadderBought) f.Int(id);
            List<GameData.LadderShop> locked = _data.LadderShops.Where(s => s.NeedLayer > p.LadderId).ToList();
            f.Short(locked.Count);
            foreach (GameData.LadderShop s in locked) f.Int(s.Id);
            return f;
        }

        // 6001 LadderRank (LadderInfoManager.RefreshFromSrv, no status byte): byte 0 (no new season), short days left
        // in the season (a calendar month), short year, short season (month), int treasure layer, byte its treasure may
        // be opened, long season start, long season end (ms), short streak, short best streak, short races, short wins,
        // LadderRankInfo, byte on a streak (2 wins or more).
        private Frame LadderRank(Player p)
        {
            DateTime now = DateTime.UtcNow, start = new DateTime(now.Year, now.Month, 1, 0, 0, 0, DateTimeKind.Utc), end = start.AddMonths(1);
            Frame f = new Frame(6001).Byte(0).Short((int)Math.Ceiling((end - now).TotalDays)).Short(now.Year).Short(now.Month)
                .Int(TreasureLayer(p)).Byte(p.LadderTreasure > 0 ? 1 : 0)
                .Long(new DateTimeOffset(start).ToUnixTimeMilliseconds()).Long(new DateTimeOffset(end).ToUnixTimeMilliseconds())
                .Short(p.LadderStreak).Short(p.LadderBestStreak).Short(p.LadderRaces).Short(p.LadderWins);
            LadderRankInfo(f, p);
            return f.Byte(p.LadderStreak >= 2 ? 1 : 0);
        }

        /// <summary>The rival's run on the ladder's track: the first replay the stand-in holds (replays/<level>_<run
        /// time>_<file time>.lrp, as PlayerReplay saves it), whose level is the track; none: the first level.</summary>
        private string[] LadderRun
        {
            get
            {
                if (_ladderRun != null) return _ladderRun;
                Assembly a = Assembly.GetExecutingAssembly();
                string res = a.GetManifestResourceNames().Where(n => n.StartsWith("replays/")).OrderBy(n => n).FirstOrDefault();
                if (res == null) return _ladderRun = new[] { _data.Levels.Where(l => l.ChapterId != 0).Select(l => l.Id.ToString()).DefaultIfEmpty("0").First(), "" };
                using (StreamReader r = new StreamReader(a.GetManifestResourceStream(res)))
                    return _ladderRun = new[] { Path.GetFileName(res).Split('_')[0], r.ReadToEnd().Trim() };
            }
        }
        private string[] _ladderRun;

        private int LadderTrack { get { return int.Parse(LadderRun[0]); } }

        // 6002 LadderRivalMatch: the rival is the other player on the nearest layer (then stars). Reply: byte 1, string
        // the player's nation, string the rival's, int the track's level, string rival id, string name, string icon, int
        // vip, LadderRankInfo of the rival. No other player: byte 0.
        private Frame LadderMatch(Player p)
        {
            Player rival = _players.Where(x => x != p).OrderBy(x => Math.Abs(x.LadderId - p.LadderId))
                .ThenBy(x => Math.Abs(x.LadderStar - p.LadderStar)).FirstOrDefault();
            if (rival == null) return new Frame(6002).Byte(0);
            _ladderRivals[p.PlayerId] = rival;
            Frame f = new Frame(6002).Byte(1).Str("US").Str("US").Int(LadderTrack).Str(rival.PlayerId).Str(rival.Name).Str("0|1").Int(0);
            LadderRankInfo(f, rival);
            return f;
        }

        // 3001 LevelEnter for the ladder (levelId 998, after a match): the ladder's stamina is spent. Reply: byte 1, int
        // raceId, short 2 x RacePlayerInfo (the player's racer, the rival's running LadderRun as its AI), short 0 rabbit
        // properties. Without a
        // match: byte 0, int 0; without the stamina: byte 0, int 10035.
        private List<Frame> LadderEnter(Player p)
        {
            Player rival;
            if (!_ladderRivals.TryGetValue(p.PlayerId, out rival)) return One(new Frame(3001).Byte(0).Int(0));
            if (p.Stamina < LadderStamina) return One(new Frame(3001).Byte(0).Int(NotEnoughStamina));
            p.Stamina -= LadderStamina;
            _modeRaces[p.PlayerId] = new ModeRace { Id = ++_raceId, Level = LadderLevel, Rival = rival };
            Frame f = new Frame(3001).Byte(1).Int(_raceId).Short(2);
            Racer(f, p);
            OwnDefaults(rival);
            GameData.Rabbit r = RaceRabbit(rival);
            Player.OwnedCore core = rival.Cores.ContainsKey(rival.WornCore) ? rival.Cores[rival.WornCore] : new Player.OwnedCore { Star = 1 };
            RacerInfo(f, rival.Name, rival.PlayerId, 2, r, rival.Rabbits.ContainsKey(r.Id) ? rival.Rabbits[r.Id].Avatar : r.DefaultAvId, rival.WornCore, core, LadderRun[1]);
            return One(f.Short(0));
        }

        // LevelResult 3002 of a ladder race (level.lt, level 998). A win (first over the line) adds a star, or with the
        // layer's stars full lifts the player to the next layer, whose treasure may then be opened; a loss takes a star
        // where the layer says so; the king layer has no stars. Ladder points, to spend in the ladder's shop (carrots)
        // and the ladder board's score: 20 a win, 5 a loss. Reply: byte 1, byte won, byte on a streak, LadderRankInfo before, LadderRankInfo after, string id x 2,
        // float run time, int points, short n x reward (byte type, int id, int num), string rival id, string rival name,
        // float 0 (the rival's time is not known here), int the rival's points; then 2000 PlayerAsset, and on a new layer
        // 8000 GameUnlock (byte 4 = ladder shop rows, short n x int row) with the shop rows that layer opens.
        private List<Frame> LadderResult(Player p, ModeRace race, RaceResult res)
        {
            bool won = res.CompletedLoop && res.Hp > 0 && res.Rank == 1;
            Frame f = new Frame(3002).Byte(1).Byte(won ? 1 : 0).Byte(won && p.LadderStreak >= 1 ? 1 : 0);
            LadderRankInfo(f, p);
            p.LadderRaces++;
            if (won) { p.LadderWins++; p.LadderStreak++; p.LadderBestStreak = Math.Max(p.LadderBestStreak, p.LadderStreak); }
            else p.LadderStreak = 0;
            GameData.Ladder layer = Layer(p.LadderId);
            List<int> opened = new List<int>();
            if (layer.Type != 2)
            {
                if (won && p.LadderStar < layer.Stars) p.LadderStar++;
                else if (won && _data.Ladders.Any(l => l.Id == p.LadderId + 1))
                {
                    p.LadderId++;
                    p.LadderStar = 0;
                    p.LadderTreasure = p.LadderId;
                    opened = _data.LadderShops.Where(s => s.NeedLayer == p.LadderId).Select(s => s.Id).ToList();
                }
                else if (!won && layer.LoseStar && p.LadderStar > 0) p.LadderStar--;
            }
            int points = won ? LadderWinPoints : LadderLosePoints;
            Add(p.Assets, 1003, points);
            p.LadderScore += points;
            LadderRankInfo(f, p);
            f.Str(p.PlayerId).Str(p.PlayerId).Float(res.RunTime).Int(points)
                .Short(1).Byte(9).Int(1003).Int(points)
                .Str(race.Rival.PlayerId).Str(race.Rival.Name).Float(0).Int(won ? LadderLosePoints : LadderWinPoints);
            List<Frame> frames = new List<Frame> { f, PlayerAsset(p) };
            if (opened.Count > 0)
            {
                Frame unlock = new Frame(8000).Short(1).Byte(4).Short(opened.Count);
                foreach (int id in opened) unlock.Int(id);
                frames.Add(unlock);
            }
            return frames;
        }

        // 6003 LadderShopPurchase (converItemCode: the shop row): its price in ladder points (carrots) is spent and its
        // item given, once a season. Reply: byte 1, byte 0 (the row is exchanged); then 5000 RewardList with the item.
        // Refused (byte 0): an unknown row, one exchanged, one whose layer the player has not reached, too few points.
        private List<Frame> LadderShopBuy(Player p, int id)
        {
            GameData.LadderShop row = _data.LadderShops.FirstOrDefault(s => s.Id == id);
            if (row == null || p.LadderBought.Contains(id) || row.NeedLayer > p.LadderId || Has(p.Assets, 1003) < row.Price) return Refuse(6003);
            Add(p.Assets, 1003, -row.Price);
            p.LadderBought.Add(id);
            List<int[]> item = GameData.Rewards(row.Item);
            Grant(p, item);
            return new List<Frame> { new Frame(6003).Byte(1).Byte(0), RewardList(item) };
        }

        // 6004 LadderTreasure: the treasure of the layer reached (ladder_ui_level_reward) is given. Reply: byte 1, int
        // the next treasure's layer, byte 0 (not yet to open); then 5000 RewardList. Nothing to open: byte 0.
        private List<Frame> LadderTreasureOpen(Player p)
        {
            if (p.LadderTreasure == 0) return Refuse(6004);
            List<int[]> rewards = GameData.Rewards(Layer(p.LadderTreasure).Reward);
            p.LadderTreasure = 0;
            Grant(p, rewards);
            return new List<Frame> { new Frame(6004).Byte(1).Int(TreasureLayer(p)).Byte(0), RewardList(rewards) };
        }

        // ---- B12 Treasure spaces and piece runs ----

        /// <summary>The rabbit a run recommends (the player's highest-level rabbit) and the core (the highest star).</summary>
        private static int[] Recommended(Player p)
        {
            int rabbit = p.Rabbits.OrderByDescending(r => r.Value.Level).Select(r => r.Key).FirstOrDefault();
            int core = p.Cores.OrderByDescending(c => c.Value.Star).Select(c => c.Key).FirstOrDefault();
            return new[] { rabbit, core };
        }

        // The bonuses of a run: the score's (5% a level of the racing rabbit; the racer's extra score in 3001, which the
        // client applies as it scores) and the gold's or energy's (10% a star of the worn core, given with the result).
        private static float ScoreBonus(Player p) { return p.Rabbits.ContainsKey(p.Racer) ? 0.05f * p.Rabbits[p.Racer].Level : 0; }

        private static float ExtraBonus(Player p) { return p.Cores.ContainsKey(p.WornCore) ? 0.1f * p.Cores[p.WornCore].Star : 0; }

        // A run's block after "unlocked": int recommended rabbit, int recommended core, int the racer, int the worn core,
        // float score bonus, float gold/energy bonus, int best score.
        private void RunBlock(Frame f, Player p, int bestKey)
        {
            int[] rec = Recommended(p);
            f.Int(rec[0]).Int(rec[1]).Int(p.Racer).Int(p.WornCore).Float(ScoreBonus(p)).Float(ExtraBonus(p)).Int(Has(p.TreasureBest, bestKey));
        }

        // 3028 TreasureMain: int ap (the stamina a run costs), then the spaces gold, energy, box: short system id (the
        // type), byte unlocked, byte 0 (no double), and when unlocked: byte 1 (its effect played), int runs left today,
        // the run block. The box space is shut.
        private Frame TreasureMain(Player p)
        {
            Frame f = new Frame(3028).Byte(1).Int(TreasureAp);
            foreach (int type in new[] { TreasureGold, TreasureEnergy })
            {
                f.Short(type).Byte(1).Byte(0).Byte(1).Int(Has(p.TreasureRuns, type));
                RunBlock(f, p, type);
            }
            return f.Short(TreasureBox).Byte(0).Byte(0);
        }

        // 3031 PieceMain: int piece runs left today (all rabbits together), byte 0 (no double), short n x piece run (one
        // per rabbit): short system id (the rabbit), int rabbit, int space type (1 gold for odd rabbits, 2 energy), byte
        // unlocked (the player holds the rabbit or its pieces), and when unlocked: byte 1 (its effect played), byte 0
        // (no double), int ap, the run block.
        private Frame PieceMain(Player p)
        {
            Frame f = new Frame(3031).Byte(1).Int(p.PieceRuns).Byte(0).Short(_data.Rabbits.Count);
            foreach (GameData.Rabbit r in _data.Rabbits)
            {
                bool open = p.Rabbits.ContainsKey(r.Id) || Has(p.Items, r.ChipId) > 0;
                f.Short(r.Id).Int(r.Id).Int(r.Id % 2 == 1 ? TreasureGold : TreasureEnergy).Byte(open ? 1 : 0);
                if (!open) continue;
                f.Byte(1).Byte(0).Int(TreasureAp);
                RunBlock(f, p, 100 + r.Id);
            }
            return f;
        }

        // 3001 LevelEnter for a treasure space (levelId: the space type; rabbitId: a piece run's rabbit, or 0): the ap
        // (stamina) and the start items named are spent. Reply: byte 1, int raceId, short 1 x RacePlayerInfo (its extra
        // score: the run's score bonus), int the space's track (level), int -1, int -1 (no revive); short 0 rabbit
        // properties. Refused: byte 0, int 10035 without the stamina, byte 0, int 0 without runs left or for a shut space.
        private List<Frame> TreasureEnter(Player p, int type, int rabbit, List<int> items)
        {
            int runs = rabbit == 0 ? Has(p.TreasureRuns, type) : p.PieceRuns;
            if (runs <= 0 || type == TreasureBox) return One(new Frame(3001).Byte(0).Int(0));
            if (p.Stamina < TreasureAp) return One(new Frame(3001).Byte(0).Int(NotEnoughStamina));
            p.Stamina -= TreasureAp;
            SpendStartItems(p, items);
            _modeRaces[p.PlayerId] = new ModeRace { Id = ++_raceId, Level = type, Rabbit = rabbit };
            Frame f = new Frame(3001).Byte(1).Int(_raceId).Short(1);
            Racer(f, p, 1, ScoreBonus(p));
            return One(f.Int(type == TreasureGold ? GoldRoom : EnergyRoom).Int(-1).Int(-1).Short(0));
        }

        // LevelResult 3002 of a treasure run (level.lt, level = the space type, rabbit = a piece run's). The score sent
        // (its bonus applied in the race) is the run's; the gold (gold space) or core energy (energy space) collected is
        // given with its bonus; a space run gives its score tier's reward (scoreRewardData), a piece run the rabbit's
        // pieces (one, and one more each 1000 points); a run is counted. Reply: byte 1, byte 0 (no double gold), int score
        // without its bonus, int score with bonus, int gold/energy given, short n x reward (byte type, int id, int num),
        // byte a new best, float the gold/energy bonus; then 2000 PlayerAsset.
        private List<Frame> TreasureResult(Player p, ModeRace race, RaceResult res, int energy)
        {
            int total = res.Score, score = (int)Math.Round(total / (1 + ScoreBonus(p)));
            int gathered = (int)((race.Level == TreasureGold ? res.Gold : energy) * (1 + ExtraBonus(p)));
            if (race.Level == TreasureGold) Add(p.Assets, 1001, gathered);
            else p.Energy += gathered;
            List<int[]> rewards = new List<int[]>();
            if (race.Rabbit != 0)
            {
                GameData.Rabbit r = _data.RabbitById(race.Rabbit);
                if (r != null) rewards.Add(new[] { 5, r.ChipId, 1 + total / 1000 });
                p.PieceRuns--;
            }
            else
            {
                GameData.ScoreReward tier = _data.ScoreRewards.LastOrDefault(t => t.Type == race.Level && t.Min < total && (t.Max == -1 || total < t.Max));
                if (tier != null) rewards.AddRange(GameData.Rewards(tier.Reward));
                Add(p.TreasureRuns, race.Level, -1);
            }
            Grant(p, rewards);
            int bestKey = race.Rabbit != 0 ? 100 + race.Rabbit : race.Level;
            bool best = total > Has(p.TreasureBest, bestKey);
            if (best) p.TreasureBest[bestKey] = total;
            Frame f = new Frame(3002).Byte(1).Byte(0).Int(score).Int(total).Int(gathered).Short(rewards.Count);
            foreach (int[] r in rewards) f.Byte(r[0]).Int(r[1]).Int(r[2]);
            return new List<Frame> { f.Byte(best ? 1 : 0).Float(ExtraBonus(p)), PlayerAsset(p) };
        }

        // ---- The modes' results (level.lt 3002) ----

        /// <summary>The result's fields after the gold that the modes read: int energy, watermelons, pineapples, apples.</summary>
        private static int[] AfterGold(byte[] inner, RaceResult res)
        {
            return Enumerable.Range(0, 4).Select(i => BitConverter.ToInt32(inner, res.AfterGold + 4 * i)).ToArray();
        }

        /// <summary>The result of a mode race (endless, ladder, treasure); null for a level's race (Commands.Race.cs).</summary>
        private List<Frame> ModeResult(Player p, byte[] inner)
        {
            ModeRace race;
            if (!_modeRaces.TryGetValue(p.PlayerId, out race)) return null;
            RaceResult res = ReadResult(inner);
            if (race.Id != res.RaceId) return null;
            if (race.Level != res.LevelId) return One(new Frame(3002).Byte(4));
            _modeRaces.Remove(p.PlayerId);
            _settledRaces.Add(res.RaceId);
            if (race.Level == EndlessLevel) return EndlessResult(p, race, res, AfterGold(inner, res));
            if (race.Level == LadderLevel) return LadderResult(p, race, res);
            return TreasureResult(p, race, res, AfterGold(inner, res)[0]);
        }
    }
}
