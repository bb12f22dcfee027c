// The game-server stand-in's level-map replies (B1, B5, B6): the chapter list's stars, friends on the map, sweeps,
// attempt resets, regions, chapter treasures and friends' help; computed from the player's progress (Player.cs) and the
// config (GameData.cs), and changing that progress.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        private const int MaxSweeps = 3, ResetCost = 20;     // sent in the profile's SystemConstant (sweeps a day, challenge reset cost)

        private List<Frame> LevelCommand(int actId, NameValueCollection form)
        {
            Player p = ById(form["userId"]);
            if (p == null) return null;
            switch (actId)
            {
                case 3010: return One(LevelListOpen(p));
                case 3033: return One(ChapterFriends(p, Int(form["chapterId"])));
                case 3008: return Sweep(p, Int(form["levelId"]), Int(form["sweepType"]));
                case 3013: return ChallengeReset(p, Int(form["levelCode"]));
                case 3012: return RegionUnlock(p);
                case 3011: return Treasure(p, Int(form["chapterId"]));
                case 3009: return One(FriendHelp(p));
                case 5016:
                    // LevelStarFriendRequest (reagionCode, applyNumber, applyUserId0..): byte 1; each friend asked gets a
                    // mail asking for help with the region's level (agreeing there makes them a helper, 5017)
                    GameData.Region region = _data.Regions.FirstOrDefault(r => r.Id == Int(form["reagionCode"]));
                    for (int i = 0; i < Int(form["applyNumber"]); i++)
                    {
                        Player friend = ById(form["applyUserId" + i]);
                        if (friend == null || !p.Friends.Contains(friend.PlayerId) || !p.Asked.Add(friend.PlayerId)) continue;
                        Player.Mail ask = NewMail(4, p.PlayerId);
                        ask.LevelId = region == null ? 0 : region.LevelIdStart;
                        friend.Mails.Add(ask);
                    }
                    return One(new Frame(5016).Byte(1));
                default: return null;
            }
        }

        private static int Int(string s) { int v; return int.TryParse(s, out v) ? v : 0; }

        private int TotalStars(Player p) { return p.Stars.Values.Sum(); }

        // sweeps come with a level's three stars (ChapterInfo.UpdateLevelStarEva)
        private int SweepsLeft(Player p, int levelId)
        {
            return Has(p.Stars, levelId) < 3 ? 0 : MaxSweeps - Has(p.Sweeps, levelId);
        }

        private int SCount(Player p, int chapter) { return _data.LevelsOf(chapter).Count(l => Has(p.Evas, l.Id) == 4); }

        private GameData.Chapter ChapterRow(int chapter) { return _data.ChapterRows.FirstOrDefault(c => c.Id == chapter) ?? new GameData.Chapter { Id = chapter }; }

        /// <summary>The levels open to the player, chapter by chapter: those won, then the first one not won, unless it is
        /// a region's level whose region is still shut.</summary>
        private List<GameData.Level> OpenLevels(Player p)
        {
            List<GameData.Level> open = new List<GameData.Level>();
            foreach (int chapter in _data.Chapters.Where(c => c != 0))
                foreach (GameData.Level l in _data.LevelsOf(chapter))
                {
                    if (p.Stars.ContainsKey(l.Id)) { open.Add(l); continue; }
                    GameData.Region region = _data.RegionOf(chapter);
                    if (region == null || region.LevelIdStart != l.Id || p.Regions.Contains(region.Id)) open.Add(l);
                    return open;
                }
            return open;
        }

        // 3010 LevelListOpen: byte 1, int 1, int total stars, short n x FriendBriefInfo (no id) of the friends who helped.
        private Frame LevelListOpen(Player p)
        {
            Frame f = new Frame(3010).Byte(1).Int(1).Int(TotalStars(p));
            List<Player> helpers = _players.Where(x => p.Helpers.Contains(x.PlayerId)).ToList();
            f.Short(helpers.Count);
            foreach (Player h in helpers) f.Str(h.Name).Str("0|1").Int(0).BlueVip(h);
            return f;
        }

        // 3033 ChapterFriend: byte 1, int chapter, short n x PlayerSimpleInfo (string id, name, icon, int last level,
        // int vip, byte blue vip) of the friends whose furthest level is in that chapter.
        private Frame ChapterFriends(Player p, int chapter)
        {
            Frame f = new Frame(3033).Byte(1).Int(chapter);
            var there = _players.Where(x => p.Friends.Contains(x.PlayerId))
                .Select(x => new { Friend = x, Last = OpenLevels(x).LastOrDefault() })
                .Where(x => x.Last != null && x.Last.ChapterId == chapter).ToList();
            f.Short(there.Count);
            foreach (var x in there) f.Str(x.Friend.PlayerId).Str(x.Friend.Name).Str("0|1").Int(x.Last.Id).Int(0).BlueVip(x.Friend);
            return f;
        }

        // 3008 LevelSweep (levelId, sweepType 1 = once, 2 = as many as are left): byte 1, short n x (short m x (byte type,
        // int id, int num)), one list per sweep; then 2000 with the new totals. A reply spends one sweep count, as the
        // client does (Message_Level.OnLevelSweepRcv). A level not won with three stars, no sweeps left or too little
        // stamina: byte 0.
        private List<Frame> Sweep(Player p, int levelId, int sweepType)
        {
            GameData.Level level = _data.LevelById(levelId);
            int times = sweepType == 2 ? SweepsLeft(p, levelId) : 1;
            if (level == null || Has(p.Stars, levelId) < 3 || SweepsLeft(p, levelId) < times || times < 1 || p.Stamina < level.VitCost * times)
                return One(new Frame(3008).Byte(0));
            List<int[]> rewards = GameData.Rewards(level.UiReward);
            Frame f = new Frame(3008).Byte(1).Short(times);
            for (int i = 0; i < times; i++)
            {
                f.Short(rewards.Count);
                foreach (int[] r in rewards) f.Byte(r[0]).Int(r[1]).Int(r[2]);
                Grant(p, rewards);
            }
            p.Stamina -= level.VitCost * times;
            p.Sweeps[levelId] = Has(p.Sweeps, levelId) + 1;
            return new List<Frame> { f, PlayerAsset(p) };
        }

        // 3013 LevelChanllageReset (levelCode): byte 1 with the reset cost spent; byte 0 without the diamonds.
        private List<Frame> ChallengeReset(Player p, int levelId)
        {
            if (Has(p.Assets, 1002) < ResetCost || _data.LevelById(levelId) == null) return One(new Frame(3013).Byte(0));
            p.Assets[1002] -= ResetCost;
            return One(new Frame(3013).Byte(1));
        }

        // 3012 LevelUnlockRegion: opens the first shut region whose previous level is won, with enough stars: byte 1,
        // int region id; then 8000 GameUnlock (byte 3 = level, short 1, int level, int stamina, int next stamina). Else byte 0.
        private List<Frame> RegionUnlock(Player p)
        {
            foreach (GameData.Region region in _data.Regions.Where(r => !p.Regions.Contains(r.Id)))
            {
                GameData.Level level = _data.LevelById(region.LevelIdStart);
                List<GameData.Level> levels = level == null ? new List<GameData.Level>() : _data.LevelsOf(level.ChapterId).ToList();
                int index = levels.IndexOf(level);
                if (index < 1 || !p.Stars.ContainsKey(levels[index - 1].Id)) continue;
                if (TotalStars(p) < region.LevelStar) break;
                p.Regions.Add(region.Id);
                return new List<Frame>
                {
                    new Frame(3012).Byte(1).Int(region.Id),
                    new Frame(8000).Short(1).Byte(3).Short(1).Int(level.Id).Int(level.VitCost).Int(level.VitCost),
                };
            }
            return One(new Frame(3012).Byte(0));
        }

        // 3011 LevelTreasure (chapterId): byte 1, then 5000 RewardList (short n x (byte type, int id, int num)) with the
        // chapter's reward, granted. Taken already or too few S ranks: byte 0.
        private List<Frame> Treasure(Player p, int chapter)
        {
            GameData.Chapter row = ChapterRow(chapter);
            if (p.Treasures.Contains(chapter) || row.RewardRankS == 0 || SCount(p, chapter) < row.RewardRankS) return One(new Frame(3011).Byte(0));
            p.Treasures.Add(chapter);
            List<int[]> rewards = GameData.Rewards(row.UiReward);
            Grant(p, rewards);
            return new List<Frame> { new Frame(3011).Byte(1), RewardList(rewards) };
        }

        // 3009 FriendLevelUnlock: byte 1, int friends who helped, short n x FriendBriefInfo with id of the friends still to ask.
        private Frame FriendHelp(Player p)
        {
            List<Player> toAsk = _players.Where(x => p.Friends.Contains(x.PlayerId) && !p.Helpers.Contains(x.PlayerId) && !p.Asked.Contains(x.PlayerId)).ToList();
            Frame f = new Frame(3009).Byte(1).Int(p.Helpers.Count).Short(toAsk.Count);
            foreach (Player x in toAsk) f.Str(x.PlayerId).Str(x.Name).Str("0|1").Int(0).BlueVip(x);
            return f;
        }

        // 5000 RewardList: short n x (byte type, int id, int num) for gold, diamonds, carrots and items.
        private static Frame RewardList(List<int[]> rewards)
        {
            Frame f = new Frame(5000).Short(rewards.Count);
            foreach (int[] r in rewards) f.Byte(r[0]).Int(r[1]).Int(r[2]);
            return f;
        }

        /// <summary>Adds rewards (type, code, num) to the player: stamina (type 4) to the stamina, items (type 5) to the bag, the
        /// rest to the assets.</summary>
        private static void Grant(Player p, List<int[]> rewards)
        {
            foreach (int[] r in rewards)
                if (r[0] == 4) p.Stamina += r[2];
                else Add(r[0] == 5 ? p.Items : p.Assets, r[1], r[2]);
        }
    }
}
