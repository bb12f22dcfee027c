// The game-server stand-in (see README): a plain HTTP server on 127.0.0.1 for <base>/demo.do (url-encoded form with
// actId, userId, ...) and <base>/level.lt (binary body), answering in the client's frames (Frames.cs), plus the patch
// (update XML and pieces, Patch.cs), the GalleTec web service (GalleTec.cs, GalleTecPlatform.cs), the share-picture
// generators and the payment service the billing stand-ins charge (/billing/charge; Commands.Platform.cs), and the PvP
// sockets (Pvp.cs). Players live in memory (Player.cs); the replies are in Commands*.cs.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace GameServer
{
    public sealed partial class Server
    {
        private readonly int _port;
        private readonly string _resourcesPath;
        private readonly string _logPath;
        private readonly object _lock = new object(), _logLock = new object();
        private readonly List<Player> _players = new List<Player>();
        private HttpListener _listener;
        private Thread _thread;
        private GameData _data;
        private Patch _patch;

        /// <summary>The minimum client build of the 9994 reply: a client below it shows the update dialog.</summary>
        public int MinBuild { get; set; } = 31;

        public Server(int port, string resourcesPath, string logPath)
        {
            _port = port;
            _resourcesPath = resourcesPath;
            _logPath = logPath;
        }

        public void Start()
        {
            if (!string.IsNullOrEmpty(_logPath)) Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_logPath)));
            _data = GameData.Load(_resourcesPath, Log);
            _patch = Patch.Build();
            lock (_lock) _players.AddRange(Player.LoadSeeded());
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + _port + "/");
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
            _thread.Start();
            StartPvp();
            Log("started on 127.0.0.1:" + _port + ", config " + Path.Combine(_resourcesPath ?? "", "configDatas"));
        }

        public void Stop()
        {
            if (_listener == null) return;
            StopPvp();
            _listener.Close();
            _listener = null;
            _thread.Join(2000);
            Log("stopped");
        }

        /// <summary>For tests: adds a player (replacing one with the same login id) and returns it.</summary>
        public Player SeedPlayer(Player player)
        {
            lock (_lock)
            {
                _players.RemoveAll(p => p.LoginId == player.LoginId);
                _players.Add(player);
            }
            return player;
        }

        /// <summary>For tests: the player with this login id or player id, or null.</summary>
        public Player GetPlayer(string id)
        {
            lock (_lock) return _players.FirstOrDefault(p => p.LoginId == id || p.PlayerId == id);
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = _listener.GetContext(); }
                catch (Exception) { return; }
                try { Handle(ctx); }
                catch (Exception e)
                {
                    Log("error " + ctx.Request.Url.AbsolutePath + ": " + e);
                    try { Reply(ctx, 500, new byte[0], "text/plain"); } catch (Exception) { }
                }
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath;
            byte[] body;
            using (MemoryStream ms = new MemoryStream())
            {
                ctx.Request.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            if (path.EndsWith("/demo.do"))
            {
                NameValueCollection form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
                List<Frame> frames;
                lock (_lock) frames = Command(form);
                Reply(ctx, 200, Join(frames), "application/octet-stream");
                Log(ctx.Request.Headers["X-Forwarded-Host"] + path + " " + string.Join(" ", form.AllKeys.Select(k => k + "=" + Short(form[k]))) + " -> " + Describe(frames));
            }
            else if (path.EndsWith("/level.lt"))
            {
                List<Frame> frames;
                lock (_lock) frames = Binary(body);
                Reply(ctx, 200, Join(frames), "application/octet-stream");
                Log(path + " " + body.Length + " bytes -> " + Describe(frames));
            }
            else if (path.EndsWith(".xml") && Path.GetFileName(path).StartsWith("update_"))
            {
                Reply(ctx, 200, Encoding.UTF8.GetBytes(_patch.UpdateXml), "text/xml");
                Log("GET " + path + " -> update XML");
            }
            else if (path.StartsWith("/ab/") && _patch.Pieces.ContainsKey(Path.GetFileName(path)))
            {
                byte[] piece = _patch.Pieces[Path.GetFileName(path)];
                Reply(ctx, 200, piece, "application/octet-stream");
                Log("GET " + path + " -> piece " + piece.Length + " bytes");
            }
            else if (IsGalleTec(path))
            {
                NameValueCollection form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
                string json;
                lock (_lock) json = GalleTecApi(path, form);
                string line = "POST " + (ctx.Request.Headers["X-Forwarded-Host"] ?? ctx.Request.Url.Host) + path + " -> " + Short(json);
                if (path.StartsWith("/SignBook/")) { AnswerBookLater(ctx, Encoding.UTF8.GetBytes(json), line); return; }
                Reply(ctx, 200, Encoding.UTF8.GetBytes(json), "application/json");
                _platformAnswered = DateTime.UtcNow;
                Log(line);
            }
            else if (path == "/Image/Game/Generator" || path == "/Image/Dalsarex/Generator")
            {
                string json = ShareImage(ctx.Request.QueryString);
                Reply(ctx, 200, Encoding.UTF8.GetBytes(json), "application/json");
                Log("GET " + ctx.Request.Headers["X-Forwarded-Host"] + path + " tt=" + ctx.Request.QueryString["tt"] + " -> " + json);
            }
            else if (path == "/billing/charge")
            {
                NameValueCollection form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
                string json;
                lock (_lock) json = Charge(form);
                Reply(ctx, 200, Encoding.UTF8.GetBytes(json), "application/json");
                Log("POST " + ctx.Request.Headers["X-Forwarded-Host"] + path + " " + string.Join(" ", form.AllKeys.Select(k => k + "=" + form[k])) + " -> " + json);
            }
            else
            {
                Reply(ctx, 404, new byte[0], "text/plain");
                Log(ctx.Request.HttpMethod + " " + ctx.Request.Url.Host + path + " -> 404");
            }
        }

        private static void Reply(HttpListenerContext ctx, int status, byte[] body, string type)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.OutputStream.Close();
        }

        private static byte[] Join(List<Frame> frames)
        {
            MemoryStream ms = new MemoryStream();
            foreach (Frame f in frames)
            {
                byte[] b = f.ToBytes();
                ms.Write(b, 0, b.Length);
            }
            return ms.ToArray();
        }

        private static string Describe(List<Frame> frames)
        {
            return frames.Count == 0 ? "(empty)" : string.Join(" ", frames.Select(f => f.ActId + "(" + f.Payload.Length + ")"));
        }

        private static string Short(string s)
        {
            return s != null && s.Length > 120 ? s.Substring(0, 120) + "..." : s;
        }

        private void Log(string line)
        {
            if (string.IsNullOrEmpty(_logPath)) return;
            lock (_logLock) File.AppendAllText(_logPath, DateTime.Now.ToString("HH:mm:ss.fff") + " " + line + "\n");
        }
    }
}
