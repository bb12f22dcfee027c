// The GalleTec web service's platform calls (GalleTec.cs has its sign-in book): notices between players (Notice/Send,
// Retrieve, Remove), the video-ad offers and their rewards (Advertisement/Inquire, Reward), the daily jobs (Job/Daily/
// Inquire, Register), the Facebook link and the players among Facebook friends (Facebook/Login, Identity/Converter),
// invites and recalls of Facebook friends (Friend/Invitation, Recall), gifts and the login reward (Gift, FlashSignIn).
// The user is the player whose login id is the GalleTec id given (the GalleTec SDK's account is a login id), else the
// local user (the player who logged in last). The offers, jobs and rewards are platform.xml's. JSON as GalleTec's
// readers take it: "Code" 200 when done.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        private Platform _platformLists;
        private int _noticeId = 1000;

        private Platform Lists { get { return _platformLists ?? (_platformLists = Platform.Load()); } }

        private static readonly Dictionary<string, object> Done = new Dictionary<string, object> { { "Code", 200 } };

        private string GalleTecPlatformApi(string path, NameValueCollection form)
        {
            switch (path)
            {
                case "/Dalsarex/Notice/Send": return NoticeSend(User(form["Sender"]), User(form["Receiver"], null), form);
                case "/Dalsarex/Notice/Retrieve": return Json(NoticeList(User(form["Receiver"])));
                case "/Dalsarex/Notice/Remove":
                    Player r = User(null);
                    if (r != null) r.Notices.RemoveAll(n => (form.GetValues("Reference") ?? new string[0]).Contains(n.Reference));
                    return Json(Done);
                case "/Dalsarex/Advertisement/Inquire": return Json(AdOffers(User(form["Sender"])));
                case "/Dalsarex/Advertisement/Reward": return AdReward(User(form["Sender"]), form["Identity"]);
                case "/Dalsarex/Job/Daily/Inquire": return Json(Jobs(User(form["Sender"]), false));
                case "/Dalsarex/Job/Daily/Register": return JobDone(User(form["Sender"]), form["Identity"]);
                case "/Dalsarex/Facebook/Login": return FacebookLink(User(form["GalleTec"]), form["Facebook"]);
                case "/Facebook/Identity/Converter":
                    // data: the players among the Facebook users, as JSON text (fbid, 9sid: their GalleTec id)
                    string[] fbIds = form.GetValues("FacebookIdentity") ?? new string[0];
                    return Json(new Dictionary<string, object> { { "data", Json(_players.Where(x => x.FacebookId != null && fbIds.Contains(x.FacebookId))
                        .Select(x => new Dictionary<string, object> { { "fbid", x.FacebookId }, { "9sid", x.LoginId } })) } });
                case "/Dalsarex/Friend/Invitation": return Invited(User(form["Sender"]), form.GetValues("Receiver") ?? new string[0]);
                case "/Dalsarex/Friend/Recall": return Recalled(User(form["Sender"]), form.GetValues("Receiver") ?? new string[0]);
                case "/Dalsarex/Gift": return Json(new Dictionary<string, object> { { "Code", 200 }, { "Gift", new object[0] } });
                case "/Dalsarex/FlashSignIn": return Json(Done);
                default: return Json(new Dictionary<string, object> { { "Code", 404 }, { "Exception", "unknown " + path } });
            }
        }

        /// <summary>The player with this GalleTec id (login id); without one, the fallback (the local user).</summary>
        private Player User(string galleTecId) { return User(galleTecId, _lastLogin); }

        private Player User(string galleTecId, Player fallback)
        {
            return string.IsNullOrEmpty(galleTecId) ? fallback : _players.FirstOrDefault(x => x.LoginId == galleTecId);
        }

        private static Dictionary<string, object> Refused(int code, string why) { return new Dictionary<string, object> { { "Code", code }, { "Exception", why } }; }

        // Notice/Send (Sender, Name, Avatar, Receiver, Content: 2 a like, 4 a like back, Stuff): kept for the receiver.
        private string NoticeSend(Player from, Player to, NameValueCollection form)
        {
            if (to == null) return Json(Refused(404, "no such user"));
            to.Notices.Add(new Player.Notice
            {
                Reference = "n" + (++_noticeId), Sender = from != null ? from.LoginId : "", Name = form["Name"], Avatar = form["Avatar"] ?? "",
                Content = Int(form["Content"]),
            });
            return Json(Done);
        }

        // Notice/Retrieve: Notices, each Reference, Sender, Name, Avatar, Content (its kind) and Text (a language template,
        // "#99#word id#99#").
        private Dictionary<string, object> NoticeList(Player p)
        {
            if (p == null) return Refused(404, "no such user");
            return new Dictionary<string, object>
            {
                { "Code", 200 },
                { "Notices", p.Notices.Select(n => new Dictionary<string, object>
                    {
                        { "Reference", n.Reference }, { "Sender", n.Sender }, { "Name", n.Name }, { "Avatar", n.Avatar }, { "Content", n.Content },
                        { "Text", n.Content == 2 ? "#99#notice_like#99#" : n.Content == 4 ? "#99#notice_like_back#99#" : "" },
                    }) },
            };
        }

        // Advertisement/Inquire and Reward: Rewards, an offer each: rewardid, itemid "type_id", itemnum, usedcount (videos
        // watched today), allcount (a day), expired (unix seconds), status (1 open), adid.
        private Dictionary<string, object> AdOffers(Player p)
        {
            if (p == null) return Refused(404, "no such user");
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            return new Dictionary<string, object>
            {
                { "Code", 200 },
                { "Rewards", Lists.Ads.Select(a => new Dictionary<string, object>
                    {
                        { "rewardid", a.RewardId }, { "itemid", a.Reward[0] + "_" + a.Reward[1] }, { "itemnum", a.Reward[2] },
                        { "usedcount", Views(p, a.RewardId) }, { "allcount", a.Daily }, { "expired", now + a.Hours * 3600 },
                        { "status", Views(p, a.RewardId) < a.Daily ? 1 : 0 }, { "adid", a.RewardId },
                    }) },
            };
        }

        private static int Views(Player p, string rewardId) { int n; return p.AdViews.TryGetValue(rewardId, out n) ? n : 0; }

        // Advertisement/Reward (Identity: the offer's adid): a video watched gives its reward; the offers come back.
        private string AdReward(Player p, string adId)
        {
            Platform.Ad ad = Lists.Ads.FirstOrDefault(a => a.RewardId == adId);
            if (p == null || ad == null) return Json(Refused(404, "no such offer"));
            if (Views(p, ad.RewardId) >= ad.Daily) return Json(Refused(403, "no videos left today"));
            p.AdViews[ad.RewardId] = Views(p, ad.RewardId) + 1;
            Grant(p, new List<int[]> { ad.Reward });
            return Json(AdOffers(p));
        }

        // Job/Daily/Inquire and Register: Jobs, each Event, Qualification (times), Progress; HasReward: this one just done.
        private Dictionary<string, object> Jobs(Player p, bool hasReward)
        {
            if (p == null) return Refused(404, "no such user");
            return new Dictionary<string, object>
            {
                { "Code", 200 }, { "HasReward", hasReward },
                { "Jobs", Lists.Jobs.Select(j => new Dictionary<string, object> { { "Event", j.Event }, { "Qualification", j.Times }, { "Progress", Progress(p, j.Event) } }) },
            };
        }

        private static int Progress(Player p, string job) { int n; return p.JobProgress.TryGetValue(job, out n) ? n : 0; }

        // Job/Daily/Register (Identity: the job's event): one more time; the time that completes it gives its reward.
        private string JobDone(Player p, string job)
        {
            Platform.Job j = Lists.Jobs.FirstOrDefault(x => x.Event == job);
            if (p == null || j == null) return Json(Refused(404, "no such job"));
            bool completes = Progress(p, job) + 1 == j.Times;
            if (Progress(p, job) < j.Times) p.JobProgress[job] = Progress(p, job) + 1;
            if (completes) Grant(p, new List<int[]> { j.Reward });
            return Json(Jobs(p, completes));
        }

        // Facebook/Login (Facebook, GalleTec, Server): links the Facebook user; HasReward the first time.
        private string FacebookLink(Player p, string facebookId)
        {
            if (p == null || string.IsNullOrEmpty(facebookId)) return Json(Refused(404, "no such user"));
            bool first = p.FacebookId == null;
            foreach (Player other in _players.Where(x => x.FacebookId == facebookId)) other.FacebookId = null;
            p.FacebookId = facebookId;
            if (first) Grant(p, Lists.FacebookLink);
            return Json(new Dictionary<string, object> { { "Code", 200 }, { "HasReward", first } });
        }

        // Friend/Invitation (Sender, Receiver: Facebook ids invited, Valid, Server): Progress and Maximum (Invitation: friends
        // invited, Valid: invited friends who play); HasReward when new friends were invited (each gives the invite reward).
        private string Invited(Player p, string[] facebookIds)
        {
            if (p == null) return Json(Refused(404, "no such user"));
            int added = facebookIds.Count(id => p.FacebookInvited.Add(id));
            for (int i = 0; i < added; i++) Grant(p, Lists.Invite);
            int playing = _players.Count(x => x.FacebookId != null && p.FacebookInvited.Contains(x.FacebookId));
            return Json(new Dictionary<string, object>
            {
                { "Code", 200 }, { "HasReward", added > 0 },
                { "Progress", new Dictionary<string, object> { { "Invitation", p.FacebookInvited.Count }, { "Valid", playing } } },
                { "Maximum", new Dictionary<string, object> { { "Invitation", Lists.MaxInvites }, { "Valid", Lists.MaxFriends } } },
            });
        }

        // Friend/Recall (Sender, TimeOffset, Server, Receiver: the recalled friends' ids): Reward, the stamina given.
        private string Recalled(Player p, string[] ids)
        {
            if (p == null) return Json(Refused(404, "no such user"));
            int stamina = ids.Length * Lists.RecallStamina;
            p.Stamina += stamina;
            return Json(new Dictionary<string, object> { { "Code", 200 }, { "Reward", stamina } });
        }
    }
}
