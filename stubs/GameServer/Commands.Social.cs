// The game-server stand-in's hub and social replies (A6, B13, C1-C3, C15-C18): profiles, friends, mail, likes,
// invites, gift codes, rankings, notices and the home tutorial's stages; computed from the players' state (Player.cs),
// the config (GameData.cs) and the stand-in's own lists (giftcodes.xml, notices.xml).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        private const int LastGuideStage = 13;      // RookieGuideManager: reaching stage 13 ends the home tutorial
        private const int MaxFriends = 50;
        // Word ids (languageData_*.xml) of the refusals
        private const int ErrFriendsFull = 100501, ErrNoSuchPlayer = 100502, ErrAlreadyFriend = 100503;
        private const int ErrBadCode = 10079, ErrCodeUsed = 10080;
        private int _mailId = 1000;
        private Social _socialLists;

        private Social _social { get { return _socialLists ?? (_socialLists = Social.Load(_resourcesPath, Log)); } }

        private List<Frame> SocialCommand(int actId, NameValueCollection form)
        {
            Player p = ById(form["userId"]);
            if (p == null) return null;
            switch (actId)
            {
                case 1008: return One(PlayerInfo(p, ById(form["lookUserId"]) ?? p));
                case 1009:
                    p.Icon = form["iconAdd"] ?? p.Icon;
                    return One(new Frame(1009).Byte(1));
                case 5001: return One(FriendList(p));
                case 5002: return One(Recommend(p));
                case 5003: return One(FriendApply(p, form["userShortId"]));
                case 5004: return One(new Frame(5004).Byte(Unfriend(p, ById(form["delUserId"])) ? 1 : 0));
                case 5005: return One(MailList(p, Int(form["mailType"])));
                case 5006: case 5007: case 5017: return MailOp(p, actId, Int(form["operateType"]), form["operateMailId"]);
                case 5008: return ClaimMail(p, form["mailId"]);
                case 5012:
                    for (int i = 0; i < Int(form["mailNumber"]); i++)
                        foreach (Player.Mail m in p.Mails.Where(m => m.Id == form["mailId" + i])) m.Read = true;
                    return One(new Frame(5012).Byte(1));
                case 5013: return One(new Frame(5013).Byte(AskStamina(p, Enumerable.Range(0, Int(form["applyNumber"])).Select(i => form["applyUserId" + i]))));
                case 5014: return One(new Frame(5014).Byte(SyncFriends(p, Enumerable.Range(0, Int(form["friendNumber"])).Select(i => form["loginId" + i]))));
                case 5019: return One(Like(p, ById(form["likePlayerId"])));
                case 6300: return One(Invites(p));
                case 6301: return OpenInviteBox(p, ById(form["reciveFriendId"]), Int(form["reciveBoxCode"]));
                case 6302: return Repay(p, form["userShortId"]);
                case 6304:
                    Frame repay = new Frame(6304).Byte(1).Short(_social.RepayRewards.Count);
                    foreach (int[] r in _social.RepayRewards) repay.Byte(r[0]).Int(r[1]).Int(r[2]);
                    return One(repay);
                case 8200: return GiftCode(p, (form["exchangeCode"] ?? "").Trim());
                case 3003: return One(Rank(p, Int(form["type"])));
                case 8011: return GuideSaved(p, Int(form["guideStage"]));
                default: return null;
            }
        }


        private bool AreFriends(Player a, Player b) { return a.Friends.Contains(b.PlayerId) && b.Friends.Contains(a.PlayerId); }

        private IEnumerable<Player> FriendsOf(Player p) { return p.Friends.Select(ById).Where(f => f != null); }

        // The ladder tier (ladderLevelData: 1, 2, then the king's tier 3): the player's ladder layer (Commands.Modes.cs).
        private static int LadderTier(Player p) { return p.LadderId; }

        // A ladder part (PlayerSelfRaceInfo / PlayerOtherRaceInfo): int tier, byte king, [short rank among the kings].
        private void Ladder(Frame f, Player p)
        {
            f.Int(LadderTier(p)).Byte(LadderTier(p) == 3 ? 1 : 0);
            if (LadderTier(p) == 3) f.Short(_players.Count(o => LadderTier(o) == 3 && o.LadderScore > p.LadderScore) + 1);
        }

        // 1008 PlayerInfo (lookUserId): byte 1, byte 0 (self): ladder part, int pvp wins, int pvp races, int endless best,
        // int best tier, int perfects, int best combo, int likes. Byte 1 (another player): string name, string icon, int vip,
        // blue VIP, string short id, string id, ladder part, int level percent, int pvp wins, int pvp races,
        // int endless best, int best tier, int perfects, int best combo, short n x int achievement, short m x (int rabbit,
        // int level), int likes, byte liked by the viewer.
        private Frame PlayerInfo(Player p, Player look)
        {
            Frame f = new Frame(1008).Byte(1);
            if (look == p)
            {
                f.Byte(0);
                Ladder(f, p);
                return f.Int(0).Int(0).Int(p.EndlessBest).Int(LadderTier(p)).Int(0).Int(0).Int(p.LikedBy.Count);
            }
            f.Byte(1).Str(look.Name).Str(look.Icon).Int(0).BlueVip(look).Str(look.PlayerId).Str(look.PlayerId);
            Ladder(f, look);
            int levels = Math.Max(1, _data.Levels.Count(l => l.ChapterId != 0));
            f.Int(look.Stars.Count * 100 / levels).Int(0).Int(0).Int(look.EndlessBest).Int(LadderTier(look)).Int(0).Int(0)
                .Short(0).Short(1).Int(RaceRabbit(look).Id).Int(look.Level);
            return f.Int(look.LikedBy.Count).Byte(look.LikedBy.Contains(p.PlayerId) ? 1 : 0);
        }

        // 5001 FriendList (no status byte): short n x (string platform id, string id, string name, string icon, int vip,
        // blue VIP, int rabbit, int rabbit level, int ship, byte 0 (not a ladder king), byte asked for stamina
        // today, byte last login (0 today, n days ago: n + 1, at most 6)).
        private Frame FriendList(Player p)
        {
            List<Player> friends = FriendsOf(p).ToList();
            Frame f = new Frame(5001).Short(friends.Count);
            foreach (Player o in friends)
                f.Str(o.LoginId).Str(o.PlayerId).Str(o.Name).Str(o.Icon).Int(0).BlueVip(o).Int(RaceRabbit(o).Id).Int(o.Level).Int(0)
                    .Byte(0).Byte(p.AskedVit.Contains(o.PlayerId) ? 1 : 0).Byte(o.DaysAway == 0 ? 0 : Math.Min(o.DaysAway, 5) + 1);
            return f;
        }

        // 5002 FriendReCommend: byte 1, short n x (string short id, string id, string name, string icon, int vip, blue VIP):
        // named players who are neither this player nor a friend.
        private Frame Recommend(Player p)
        {
            List<Player> others = _players.Where(o => o != p && o.Named && !p.Friends.Contains(o.PlayerId)).Take(10).ToList();
            Frame f = new Frame(5002).Byte(1).Short(others.Count);
            foreach (Player o in others) f.Str(o.PlayerId).Str(o.PlayerId).Str(o.Name).Str(o.Icon).Int(0).BlueVip(o);
            return f;
        }

        // 5003 FriendAdd (userShortId): byte 1, the other player gets a friend request mail; or byte 4, int word id.
        private Frame FriendApply(Player p, string shortId)
        {
            Player o = ById(shortId);
            int err = o == null || o == p ? ErrNoSuchPlayer : AreFriends(p, o) ? ErrAlreadyFriend
                : p.Friends.Count >= MaxFriends || o.Friends.Count >= MaxFriends ? ErrFriendsFull : 0;
            if (err != 0) return new Frame(5003).Byte(4).Int(err);
            if (!o.Mails.Any(m => m.Type == 1 && m.From == p.PlayerId)) o.Mails.Add(NewMail(1, p.PlayerId));
            return new Frame(5003).Byte(1);
        }

        private Player.Mail NewMail(int type, string from) { return new Player.Mail { Id = "m" + (++_mailId), Type = type, From = from }; }

        private static void MakeFriends(Player a, Player b)
        {
            if (!a.Friends.Contains(b.PlayerId)) a.Friends.Add(b.PlayerId);
            if (!b.Friends.Contains(a.PlayerId)) b.Friends.Add(a.PlayerId);
        }

        private bool Unfriend(Player p, Player o)
        {
            if (o == null || !p.Friends.Contains(o.PlayerId)) return false;
            p.Friends.Remove(o.PlayerId);
            o.Friends.Remove(p.PlayerId);
            return true;
        }

        // 5013 FriendApplyVit (applyNumber, applyUserId<i>): byte 1; each friend asked gets a stamina ask in the gift mail.
        private int AskStamina(Player p, IEnumerable<string> ids)
        {
            List<Player> asked = ids.Select(ById).Where(o => o != null && AreFriends(p, o) && !p.AskedVit.Contains(o.PlayerId)).ToList();
            foreach (Player o in asked)
            {
                p.AskedVit.Add(o.PlayerId);
                Player.Mail m = NewMail(2, p.PlayerId);
                m.Ask = true;
                o.Mails.Add(m);
            }
            return asked.Count > 0 ? 1 : 0;
        }

        // 5014 SyncFriendList (friendNumber, loginId<i>): byte 1; the platform's friends who play become friends.
        private int SyncFriends(Player p, IEnumerable<string> loginIds)
        {
            foreach (Player o in loginIds.Select(id => _players.FirstOrDefault(x => x.LoginId == id)).Where(o => o != null && o != p))
                MakeFriends(p, o);
            return 1;
        }

        // 5019 FriendLike (likePlayerId): byte 1, string the liked player's login id, int their likes; byte 0 when liked already.
        private Frame Like(Player p, Player o)
        {
            if (o == null || o == p || o.LikedBy.Contains(p.PlayerId)) return new Frame(5019).Byte(0);
            o.LikedBy.Add(p.PlayerId);
            return new Frame(5019).Byte(1).Str(o.LoginId).Int(o.LikedBy.Count);
        }

        // 5005 MailList (mailType), no status byte: byte type, short n x mail, then for the gift mail int gifts still to
        // receive, int to give. Friend request: string id, string from, string name, string icon, int vip, blue VIP, int ship,
        // long time. Gift: the same with byte 0 (an ask: give to) / 1 (a gift: receive) before the time. System: string id,
        // byte 1 notice / 2 rewards, byte read, string title word, string text word, short 0 (no parameters), rewards only:
        // short n x (byte type, short 1, int id, int count), long time. Level unlock: string id, string from, string name,
        // string icon, int vip, int ship, int level, byte 0 (an ask), long time.
        private Frame MailList(Player p, int type)
        {
            List<Player.Mail> mails = p.Mails.Where(m => m.Type == type).ToList();
            Frame f = new Frame(5005).Byte(type).Short(mails.Count);
            foreach (Player.Mail m in mails)
            {
                Player from = ById(m.From) ?? p;
                f.Str(m.Id);
                if (type == 3)
                {
                    f.Byte(m.SysType).Byte(m.Read ? 1 : 0).Str(m.Title).Str(m.Content).Short(0);
                    if (m.SysType == 2)
                    {
                        f.Short(m.Rewards.Count);
                        foreach (int[] r in m.Rewards) f.Byte(r[0]).Short(1).Int(r[1]).Int(r[2]);
                    }
                }
                else if (type == 4) f.Str(from.PlayerId).Str(from.Name).Str(from.Icon).Int(0).Int(0).Int(m.LevelId).Byte(0);
                else
                {
                    f.Str(from.PlayerId).Str(from.Name).Str(from.Icon).Int(0).BlueVip(from).Int(0);
                    if (type == 2) f.Byte(m.Ask ? 0 : 1);
                }
                f.Long(m.Time);
            }
            if (type == 2) f.Int(p.GiftsToReceive).Int(p.GiftsToGive);
            return f;
        }

        // 5006 friend requests / 5007 stamina gifts / 5017 level unlock asks (operateType 1 agree, 2 ignore, 3 agree all,
        // 4 ignore all; operateMailId for one): byte 1; for an agree-all that went through for some only: byte 2, short n x
        // string mail id. Agreeing makes friends, gives or receives one stamina, or helps the friend's level.
        private List<Frame> MailOp(Player p, int actId, int op, string mailId)
        {
            int type = actId == 5006 ? 1 : actId == 5007 ? 2 : 4;
            List<Player.Mail> mails = p.Mails.Where(m => m.Type == type && (op >= 3 || m.Id == mailId)).ToList();
            List<string> done = new List<string>();
            foreach (Player.Mail m in mails)
            {
                Player from = ById(m.From);
                bool ok = op == 2 || op == 4 || from != null && Agree(p, from, m);
                if (!ok) continue;
                p.Mails.Remove(m);
                done.Add(m.Id);
            }
            Frame f = new Frame((short)actId);
            if (done.Count == mails.Count) return One(f.Byte(mails.Count > 0 ? 1 : 0));
            f.Byte(2).Short(done.Count);
            foreach (string id in done) f.Str(id);
            return One(f);
        }

        private bool Agree(Player p, Player from, Player.Mail m)
        {
            if (m.Type == 1)
            {
                if (p.Friends.Count >= MaxFriends || from.Friends.Count >= MaxFriends) return false;
                MakeFriends(p, from);
            }
            else if (m.Type == 2 && m.Ask)
            {
                if (p.GiftsToGive <= 0) return false;
                p.GiftsToGive--;
                Player.Mail gift = NewMail(2, p.PlayerId);
                from.Mails.Add(gift);
            }
            else if (m.Type == 2)
            {
                if (p.GiftsToReceive <= 0) return false;
                p.GiftsToReceive--;
            }
            else if (m.Type == 4) from.Helpers.Add(p.PlayerId);                     // helps open the friend's region (3009)
            return true;
        }

        // 5008 the rewards of a system mail (mailId): byte 1, then 5000 RewardList: short n x (byte type, int id, int count).
        private List<Frame> ClaimMail(Player p, string mailId)
        {
            Player.Mail m = p.Mails.FirstOrDefault(x => x.Id == mailId && x.Type == 3 && x.SysType == 2);
            if (m == null) return One(new Frame(5008).Byte(0));
            p.Mails.Remove(m);
            return new List<Frame> { new Frame(5008).Byte(1), Reward(p, m.Rewards) };
        }

        // The rewards go to the player (Commands.Level.cs: Grant) and come back in a 5000 RewardList.
        private static Frame Reward(Player p, List<int[]> rewards)
        {
            Grant(p, rewards);
            return RewardList(rewards);
        }

        // 6300 GetInviteFrd: byte 1, byte bound to an inviter, short n x invitee (string id, string icon, int vip, blue VIP,
        // string name, short m x (int box, byte opened)): the boxes the invitee's level has reached.
        private Frame Invites(Player p)
        {
            List<Player> invitees = _players.Where(o => o.InvitedBy == p.PlayerId).ToList();
            Frame f = new Frame(6300).Byte(1).Byte(p.InvitedBy != null ? 1 : 0).Short(invitees.Count);
            foreach (Player o in invitees)
            {
                List<int> boxes = _social.InviteBoxes.Where(b => o.Level >= b.Level).Select(b => b.Id).ToList();
                f.Str(o.PlayerId).Str(o.Icon).Int(0).BlueVip(o).Str(o.Name).Short(boxes.Count);
                foreach (int box in boxes) f.Int(box).Byte(p.InviteBoxesOpened.Contains(o.PlayerId + "_" + box) ? 1 : 0);
            }
            return f;
        }

        // 6301 InviteGetReward (reciveBoxCode, reciveFriendId): byte 1 and the box's rewards (5000); byte 0 when the
        // invitee has not reached it or it is open already.
        private List<Frame> OpenInviteBox(Player p, Player invitee, int boxId)
        {
            Social.InviteBox box = _social.InviteBoxes.FirstOrDefault(b => b.Id == boxId);
            string key = invitee == null ? null : invitee.PlayerId + "_" + boxId;
            if (box == null || invitee == null || invitee.InvitedBy != p.PlayerId || invitee.Level < box.Level || p.InviteBoxesOpened.Contains(key))
                return One(new Frame(6301).Byte(0));
            p.InviteBoxesOpened.Add(key);
            return new List<Frame> { new Frame(6301).Byte(1), Reward(p, box.Rewards) };
        }

        // 6302 InviteRepay (userShortId, the inviter's code): byte 1 and the binding rewards (5000); or byte 4, int word id.
        private List<Frame> Repay(Player p, string shortId)
        {
            Player inviter = ById(shortId);
            if (inviter == null || inviter == p || p.InvitedBy != null)
                return One(new Frame(6302).Byte(4).Int(ErrNoSuchPlayer));
            p.InvitedBy = inviter.PlayerId;
            return new List<Frame> { new Frame(6302).Byte(1), Reward(p, _social.RepayRewards) };
        }

        // 8200 InvtCode (exchangeCode): byte 1 and the code's rewards (5000); or byte 0, int word id (unknown or used code).
        private List<Frame> GiftCode(Player p, string code)
        {
            Social.GiftCode gift = _social.GiftCodes.FirstOrDefault(c => string.Equals(c.Code, code, StringComparison.OrdinalIgnoreCase));
            if (gift == null) return One(new Frame(8200).Byte(0).Int(ErrBadCode));
            if (p.GiftCodesUsed.Contains(gift.Code)) return One(new Frame(8200).Byte(0).Int(ErrCodeUsed));
            p.GiftCodesUsed.Add(gift.Code);
            return new List<Frame> { new Frame(8200).Byte(1), Reward(p, gift.Rewards) };
        }

        // 3003 RankList (type 0 friends, 1 endless, 2 ladder, 3 nation, 4 likes): byte 1, byte 0 (not reset), long minutes
        // left in the season, string nation, short my rank (0: none), int my score, int rabbit, int rabbit level, int avatar,
        // short n x row (string nation, short rank, string id, string name, string icon, int vip, byte 0, int score,
        // int rabbit, int rabbit level, int avatar); the first 100 players by score.
        private Frame Rank(Player p, int type)
        {
            Func<Player, int> score = type == 2 ? (Func<Player, int>)(o => o.LadderScore) : type == 4 ? o => o.LikedBy.Count : o => o.EndlessBest;
            IEnumerable<Player> pool = type == 0 ? FriendsOf(p).Concat(new[] { p }) : _players.Where(o => o.Named);
            List<Player> rows = pool.Where(o => score(o) > 0 || o == p).OrderByDescending(score).ThenBy(o => o.PlayerId).Take(100).ToList();
            int mine = rows.IndexOf(p) + 1;
            GameData.Rabbit r = RaceRabbit(p);
            Frame f = new Frame(3003).Byte(1).Byte(0).Long(type == 2 ? 7 * 1440 : 0).Str("US").Short(mine).Int(score(p))
                .Int(r.Id).Int(p.Level).Int(r.DefaultAvId).Short(rows.Count);
            for (int i = 0; i < rows.Count; i++)
                f.Str("US").Short(i + 1).Str(rows[i].PlayerId).Str(rows[i].Name).Str(rows[i].Icon).Int(0).BlueVip(rows[i]).Int(score(rows[i]))
                    .Int(RaceRabbit(rows[i]).Id).Int(rows[i].Level).Int(RaceRabbit(rows[i]).DefaultAvId);
            return f;
        }

        // 9996 SystemNoticeGet: byte 1, short n x (string title, string text, byte button: 0 none, 1 link, 2 jump (both
        // + string target), 3 reward).
        private Frame Notices()
        {
            Frame f = new Frame(9996).Byte(1).Short(_social.Notices.Count);
            foreach (Social.Notice n in _social.Notices)
            {
                f.Str(n.Title).Str(n.Content).Byte(n.Button);
                if (n.Button == 1 || n.Button == 2) f.Str(n.Url);
            }
            return f;
        }

        // 8011 GuideComplete (guideStage): the stage is saved and the reply pushes the next one (8010 GuideStagePush:
        // int stage); the push of the stage that ends the tutorial ends it for the player.
        private List<Frame> GuideSaved(Player p, int stage)
        {
            if (!p.GuideOn || stage < p.GuideStage || stage >= LastGuideStage) return new List<Frame>();
            p.GuideStage = stage;
            p.GuideDone = true;
            p.GuideOn = stage + 1 < LastGuideStage;
            return One(new Frame(8010).Int(stage + 1));
        }
    }
}
