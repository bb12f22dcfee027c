// Stand-in for the GalleTec web service that the game's own GalleTec class posts to off-device (api.gamebackend.example,
// which the host map points at this server): the sign-in book (SignBook/GetStatus, Signin, SignList, SignLongList) of
// the local user -- the player who logged in last; GalleTec grants the sign-in rewards to that player; the platform
// calls are GalleTecPlatform.cs's. The sign-in book answers a beat after the platform calls. JSON as GalleTec's readers
// take it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;

namespace GameServer
{
    public sealed partial class Server
    {
        private static bool IsGalleTec(string path) { return path.StartsWith("/SignBook/") || path.StartsWith("/Dalsarex/") || path == "/Facebook/Identity/Converter"; }

        // The sign-in book is slower than the platform calls: it answers a beat after the later of its request and the last
        // platform answer. At a login the hub asks for the day's sign-in and for its notices in one frame and counts on the
        // notices first (MainShip.OnCallBack: while the sign-in check runs it asks for the offers alone; once the check has
        // opened the sign-in window, that window's query is pending and the hub's is dropped); a client sees the replies
        // only between its frames, so the beat spans frames.
        private static readonly TimeSpan BookBeat = TimeSpan.FromSeconds(0.5);
        private DateTime _platformAnswered;

        private void AnswerBookLater(HttpListenerContext ctx, byte[] body, string line)
        {
            DateTime asked = DateTime.UtcNow;
            Task.Run(async () =>
            {
                TimeSpan wait;
                while ((wait = (asked > _platformAnswered ? asked : _platformAnswered) + BookBeat - DateTime.UtcNow) > TimeSpan.Zero) await Task.Delay(wait);
                Reply(ctx, 200, body, "application/json");
                Log(line);
            });
        }

        /// <summary>The GalleTec reply for this path.</summary>
        private string GalleTecApi(string path, NameValueCollection form)
        {
            Player p = _lastLogin;
            switch (path)
            {
                case "/SignBook/GetStatus":
                    return p == null ? Json(new Dictionary<string, object> { { "code", 0 }, { "message", "no user" } }) : Json(SignStatus(p, null));
                case "/SignBook/Signin":
                    if (p == null) return Json(new Dictionary<string, object> { { "code", 0 }, { "message", "no user" } });
                    List<string> rewards = SignToday(p);
                    if (rewards == null) return Json(new Dictionary<string, object> { { "code", 2 }, { "message", "signed already" } });
                    foreach (string r in rewards)
                    {
                        string[] part = r.Split('_');
                        Gain(p, int.Parse(part[1]), int.Parse(part[2]));
                    }
                    return Json(SignStatus(p, rewards[0]));
                case "/SignBook/SignList":
                    return p == null ? "[]" : Json(SignWeek(p));
                case "/SignBook/SignLongList":
                    return Json(Shop.SignLongs.Select(l => new Dictionary<string, object> { { "itemid", l.Item }, { "itemnum", l.Num }, { "daysum", l.Days } }));
                default:
                    return GalleTecPlatformApi(path, form);
            }
        }

        private static string Json(object o) { return JsonSerializer.Serialize(o); }

        private static string SignItem(string reward) { return reward.Substring(0, reward.LastIndexOf('_')); }

        private static int SignNum(string reward) { return int.Parse(reward.Substring(reward.LastIndexOf('_') + 1)); }

        /// <summary>The reward of the cycle day this many days after today's.</summary>
        private string SignAhead(Player p, int days) { return _data.Signs[(SignIndex(p) + days) % _data.Signs.Count]; }

        // GetStatus / Signin: code 1, accept_sign, next_time, the window of three days from today (item_id<i> "type_id",
        // item_num<i>, sign<i>_ok, all_times their dates), the next cumulative reward (long_id, long_num, long_sum days)
        // and sign_count; Signin adds the reward just given (sign_itemid, sign_itemnum).
        private Dictionary<string, object> SignStatus(Player p, string given)
        {
            bool signed = SignedToday(p);
            ShopData.SignLong next = Shop.SignLongs.FirstOrDefault(l => l.Days > p.SignedDays.Count) ?? Shop.SignLongs.Last();
            Dictionary<string, object> d = new Dictionary<string, object>
            {
                { "code", 1 }, { "accept_sign", !signed }, { "next_time", DateTime.Today.AddDays(1).ToString("yyyy-MM-dd HH:mm") },
                { "all_times", Enumerable.Range(0, 3).Select(i => DateTime.Today.AddDays(i).ToString("MM/dd")).ToArray() },
                { "long_id", next.Item }, { "long_num", next.Num }, { "long_sum", next.Days }, { "sign_count", p.SignedDays.Count },
            };
            for (int i = 0; i < 3; i++)
            {
                d["item_id" + (i + 1)] = SignItem(SignAhead(p, i));
                d["item_num" + (i + 1)] = SignNum(SignAhead(p, i));
                d["sign" + (i + 1) + "_ok"] = i == 0 && signed;
            }
            if (given != null)
            {
                d["sign_itemid"] = SignItem(given);
                d["sign_itemnum"] = SignNum(given);
            }
            return d;
        }

        // SignList: the coming week, a row per day (signdate) with the window of three days seen that day (dayitemid<i>, giftnum<i>).
        private List<Dictionary<string, object>> SignWeek(Player p)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            for (int day = 0; day < _data.Signs.Count; day++)
            {
                Dictionary<string, object> row = new Dictionary<string, object> { { "signdate", DateTime.Today.AddDays(day).ToString("yyyy-MM-dd") } };
                for (int i = 0; i < 3; i++)
                {
                    row["dayitemid" + (i + 1)] = SignItem(SignAhead(p, day + i));
                    row["giftnum" + (i + 1)] = SignNum(SignAhead(p, day + i));
                }
                rows.Add(row);
            }
            return rows;
        }
    }
}
