// The game-server stand-in's PvP sockets (B10): a TCP and a UDP server on 127.0.0.1 (ports: PvpTcpPort/PvpUdpPort, 0 =
// a free port; the 7009 reply names them) in the client's socket frames: client -> server [int32 N][int16 actId][payload]
// with N = 2 + payload (SocketClient/BpUdpClient.SendMessage), server -> client [int32 L][int16 actId][payload] with
// L = 6 + payload (their SplitPackage). A player who asks for a match (7001) races a second player who asks within
// PvpBotWait seconds, else a rival the stand-in drives itself from a replay as PlayerReplay writes it
// (replays/<level>_<run time>_<file time>.lrp). The stand-in starts the race once all have loaded (7002 -> 7004),
// relays the racers' actions (7005, TCP) and positions (7011, UDP) to the room and decides the result from the runs
// (7008). A player whose socket closes leaves the queue, or the race (the others see it fall out: PVPDead).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        private const int ActPvpFinish = 12, ActPvpDead = 13;      // PlayerActType
        private const float CountDownSeconds = 4f;                  // RaceScene.StartCountDown: 3, 2, 1, 0 a second apart, 1 s after 7004
        private const float BotTick = 0.1f;                         // the replay rival's position every 0.1 s, as PVPNetwork sends at 30 fps

        /// <summary>The PvP TCP and UDP ports (0: a free port, chosen at Start).</summary>
        public int PvpTcpPort { get; set; }
        public int PvpUdpPort { get; set; }
        /// <summary>Seconds a player waits in the queue for a second player before racing the replay rival.</summary>
        public float PvpBotWait { get; set; } = 5f;

        /// <summary>A connected PvP client: its player, the price it pays, its room and its run.</summary>
        private sealed class PvpConn
        {
            public TcpClient Tcp;
            public readonly object WriteLock = new object();
            public Player Player;
            public int[] Price;
            public DateTime Queued;
            public PvpRoom Room;
            public IPEndPoint Udp;
            public bool Loaded, Done, Left;
            public float RunTime, Hp, Distance;
        }

        /// <summary>A race: its players (human) and the replay rival if there is one.</summary>
        private sealed class PvpRoom
        {
            public string Id;
            public int RaceId, Level;
            public List<PvpConn> Players = new List<PvpConn>();
            public PvpBot Bot;
            public DateTime Start;
            public bool Started, Decided;
        }

        /// <summary>The replay rival: whose name it races under, its run, the acts sent so far.</summary>
        private sealed class PvpBot
        {
            public Player Rival;
            public Replay Run;
            public int NextAct, Pack;
            public bool Done;
        }

        /// <summary>A replay (PlayerReplay.GetStrData: "distance2ndKeyWp*act#act...", each act PlayerActionInfo.ToString:
        /// distance, actTime, actType, x, y, z, qteResult[, wpIndex, extInfo, speed, motorSpeed]) and its file's level and run time.</summary>
        private sealed class Replay
        {
            public int Level;
            public float RunTime;
            public List<float[]> Acts = new List<float[]>();   // distance, time, type, x, y, z, qte, wp
            public List<string> Ext = new List<string>();
            /// <summary>The level's track (its wpxml path waypoints): x, y, z and the length run up to each.</summary>
            public List<float[]> Waypoints = new List<float[]>();

            public static Replay Parse(string fileName, string text)
            {
                string[] name = Path.GetFileNameWithoutExtension(fileName).Split('_');
                Replay r = new Replay { Level = int.Parse(name[0]), RunTime = F(name[1]) };
                string[] parts = text.Trim().Split('*');
                foreach (string act in parts[parts.Length - 1].Split('#'))
                {
                    string[] a = act.Split(',');
                    if (a.Length < 7) continue;
                    r.Acts.Add(new[] { F(a[0]), F(a[1]), F(a[2]), F(a[3]), F(a[4]), F(a[5]), F(a[6]), a.Length > 7 ? F(a[7]) : -1 });
                    r.Ext.Add(a.Length > 8 ? a[8] : "");
                }
                return r;
            }

            private static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
        }

        private TcpListener _pvpTcp;
        private UdpClient _pvpUdp;
        private Thread _pvpTick;
        private volatile bool _pvpRunning;
        private readonly List<PvpConn> _pvpConns = new List<PvpConn>(), _pvpQueue = new List<PvpConn>();
        private readonly List<PvpRoom> _pvpRooms = new List<PvpRoom>();
        private readonly List<Replay> _replays = new List<Replay>();
        private int _roomId;

        private void StartPvp()
        {
            Assembly a = Assembly.GetExecutingAssembly();
            foreach (string res in a.GetManifestResourceNames().Where(n => n.StartsWith("replays/")))
                using (StreamReader r = new StreamReader(a.GetManifestResourceStream(res)))
                {
                    Replay replay = Replay.Parse(res, r.ReadToEnd());
                    replay.Waypoints = Track(_data.LevelById(replay.Level));
                    _replays.Add(replay);
                }
            _pvpTcp = new TcpListener(IPAddress.Loopback, PvpTcpPort);
            _pvpTcp.Start();
            PvpTcpPort = ((IPEndPoint)_pvpTcp.LocalEndpoint).Port;
            _pvpUdp = new UdpClient(new IPEndPoint(IPAddress.Loopback, PvpUdpPort));
            PvpUdpPort = ((IPEndPoint)_pvpUdp.Client.LocalEndPoint).Port;
            _pvpRunning = true;
            new Thread(AcceptPvp) { IsBackground = true, Name = "PvpTcp" }.Start();
            new Thread(ReceiveUdp) { IsBackground = true, Name = "PvpUdp" }.Start();
            _pvpTick = new Thread(TickPvp) { IsBackground = true, Name = "PvpTick" };
            _pvpTick.Start();
            Log("PvP on 127.0.0.1 TCP " + PvpTcpPort + ", UDP " + PvpUdpPort + ", " + _replays.Count + " replay(s)");
        }

        private void StopPvp()
        {
            if (!_pvpRunning) return;
            _pvpRunning = false;
            _pvpTcp.Stop();
            _pvpUdp.Close();
            lock (_lock)
                foreach (PvpConn c in _pvpConns.ToList())
                    c.Tcp.Close();
            _pvpTick.Join(1000);
        }

        private void AcceptPvp()
        {
            while (_pvpRunning)
            {
                TcpClient tcp;
                try { tcp = _pvpTcp.AcceptTcpClient(); }
                catch (Exception) { return; }
                PvpConn conn = new PvpConn { Tcp = tcp };
                lock (_lock) _pvpConns.Add(conn);
                new Thread(() => ServeTcp(conn)) { IsBackground = true, Name = "PvpConn" }.Start();
            }
        }

        // One client's TCP frames, until its socket closes.
        private void ServeTcp(PvpConn conn)
        {
            Stream s = conn.Tcp.GetStream();
            try
            {
                byte[] head = new byte[4];
                while (ReadAll(s, head))
                {
                    byte[] frame = new byte[BitConverter.ToInt32(head, 0)];
                    if (frame.Length < 2 || !ReadAll(s, frame)) break;
                    lock (_lock) OnTcp(conn, new PvpReader(frame));
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
            catch (Exception e) { Log("PvP TCP error: " + e); }
            lock (_lock) OnClosed(conn);
            conn.Tcp.Close();
        }

        private static bool ReadAll(Stream s, byte[] buffer)
        {
            for (int got = 0, n; got < buffer.Length; got += n)
                if ((n = s.Read(buffer, got, buffer.Length - got)) <= 0) return false;
            return true;
        }

        private void ReceiveUdp()
        {
            while (_pvpRunning)
            {
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                byte[] data;
                try { data = _pvpUdp.Receive(ref from); }
                catch (SocketException) { continue; }
                catch (ObjectDisposedException) { return; }
                if (data.Length < 6 || BitConverter.ToInt32(data, 0) + 4 > data.Length) continue;
                byte[] frame = new byte[BitConverter.ToInt32(data, 0)];
                Array.Copy(data, 4, frame, 0, frame.Length);
                lock (_lock) OnUdp(from, new PvpReader(frame));
            }
        }

        /// <summary>A client's frame, read as ByteMessage writes it.</summary>
        private sealed class PvpReader
        {
            private readonly BinaryReader _r;
            public readonly short ActId;

            public PvpReader(byte[] frame)
            {
                ActId = BitConverter.ToInt16(frame, 0);
                _r = new BinaryReader(new MemoryStream(frame, 2, frame.Length - 2));
            }

            public string Str() { return Encoding.UTF8.GetString(_r.ReadBytes(_r.ReadInt16())); }
            public int Int() { return _r.ReadInt32(); }
            public short Short() { return _r.ReadInt16(); }
            public float Float() { return _r.ReadSingle(); }
            public byte[] Rest() { return _r.ReadBytes((int)(_r.BaseStream.Length - _r.BaseStream.Position)); }
        }

        private static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }

        private void OnTcp(PvpConn conn, PvpReader r)
        {
            switch (r.ActId)
            {
                case 7001: MatchEnter(conn, r); break;
                case 7002: SceneLoaded(conn, r.Str()); break;
                case 7005:
                    // PVP_SYNC_ACT: string roomId, then the act (float distance, int waypoint, short loop, int act, string
                    // playerId, int QTE result, string gen id); relayed to the room behind a long server time (ms).
                    string roomId = r.Str();
                    byte[] act = r.Rest();
                    if (conn.Room == null || conn.Room.Id != roomId) break;
                    conn.Distance = BitConverter.ToSingle(act, 0);
                    Log("PvP " + conn.Player.PlayerId + " act " + BitConverter.ToInt32(act, 10));
                    ToRoom(conn.Room, new Frame(7005).Long(Now()).Bytes(act));
                    break;
                case 7008: PvpRaceResult(conn, r); break;
                case 7012: Send(conn, new Frame(7012).Long(Now())); break;     // PVP_SERVER_TIME: long server time (ms)
                case 9997: Log("PvP heartbeat " + r.Str()); break;            // HeartSocket (string playerId): not answered
                default: Log("PvP: no answer for actId " + r.ActId); break;
            }
        }

        private void OnUdp(IPEndPoint from, PvpReader r)
        {
            string roomId = r.Str();
            PvpRoom room = _pvpRooms.FirstOrDefault(x => x.Id == roomId && !x.Decided);
            if (room == null) return;
            if (r.ActId == 7014)
            {
                // PVP_SYNC_UDP_INIT: string roomId, string playerId: where that player hears the room's positions
                string id = r.Str();
                PvpConn conn = room.Players.FirstOrDefault(c => c.Player.PlayerId == id);
                if (conn != null) conn.Udp = from;
                Log("PvP UDP " + id + " at " + from);
            }
            else if (r.ActId == 7011)
            {
                // PVP_SYNC_UPDATE: string roomId, then the racer's state (string playerId, int pack, float distance, ...);
                // relayed to the room (the sender too: its echo times the round trip) behind a long server time (ms).
                byte[] state = r.Rest();
                ToRoomUdp(room, new Frame(7011).Long(Now()).Bytes(state));
            }
        }

        private void Send(PvpConn conn, params Frame[] frames)
        {
            if (conn.Left) return;
            try
            {
                lock (conn.WriteLock)
                    foreach (Frame f in frames)
                    {
                        byte[] b = f.ToSocketBytes();
                        conn.Tcp.GetStream().Write(b, 0, b.Length);
                    }
                Log("PvP " + (conn.Player != null ? conn.Player.PlayerId : "?") + " <- " + Describe(frames.ToList()));
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException) { }
        }

        private void ToRoom(PvpRoom room, Frame f)
        {
            foreach (PvpConn c in room.Players) Send(c, f);
        }

        private void ToRoomUdp(PvpRoom room, Frame f)
        {
            byte[] b = f.ToSocketBytes();
            foreach (PvpConn c in room.Players.Where(c => !c.Left && c.Udp != null))
                try { _pvpUdp.Send(b, b.Length, c.Udp); }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException) { }
        }

        // 7001 PVP_MATCH_ENTER (string playerId, int price code, short n x int start item, float latitude, float longitude):
        // byte 1, string the player's place (shown on the match screen); the player waits for a rival. A player who
        // cannot pay the price: byte 0 and a 9000 GameAlert naming the client's word for it.
        private void MatchEnter(PvpConn conn, PvpReader r)
        {
            Player p = ById(r.Str());
            int[] price = PvpPrice(r.Int());
            if (p == null || price == null || Has(p.Assets, price[0]) < price[1])
            {
                List<Frame> refusal = Refuse(7001, price == null ? null : Lacking(price[0]));
                Send(conn, refusal.ToArray());
                return;
            }
            conn.Player = p;
            conn.Price = price;
            conn.Queued = DateTime.UtcNow;
            Send(conn, new Frame(7001).Byte(1).Str("US"));        // the nation the login profile names
            PvpConn other = _pvpQueue.FirstOrDefault(c => c.Player != p);
            if (other == null)
            {
                _pvpQueue.Add(conn);
                return;
            }
            _pvpQueue.Remove(other);
            OpenRoom(new List<PvpConn> { other, conn }, null);
        }

        // Pairs the queued players or gives the one who waited PvpBotWait the replay rival; drives the replay rivals.
        private void TickPvp()
        {
            while (_pvpRunning)
            {
                Thread.Sleep((int)(BotTick * 1000));
                lock (_lock)
                {
                    foreach (PvpConn c in _pvpQueue.Where(c => (DateTime.UtcNow - c.Queued).TotalSeconds >= PvpBotWait).ToList())
                    {
                        _pvpQueue.Remove(c);
                        Replay run = _replays.FirstOrDefault();
                        Player rival = _players.FirstOrDefault(x => x != c.Player && x.FinishedIntro);
                        if (run == null || rival == null) { Log("PvP: no replay rival for " + c.Player.PlayerId); continue; }
                        OwnDefaults(rival);
                        OpenRoom(new List<PvpConn> { c }, new PvpBot { Rival = rival, Run = run });
                    }
                    foreach (PvpRoom room in _pvpRooms.Where(x => x.Bot != null && x.Started && !x.Bot.Done).ToList())
                        DriveBot(room);
                }
            }
        }

        // 7003 PVP_MATCH_SUCCESS to each player (the price paid): int level (read as MatchTime, raced as the level), string
        // roomId, int raceId (read as staminaCost, kept as the race id), short n x RacePlayerInfo (the player first, with
        // no replay: every rival is driven over the network), short n x PvpRivalInfo (string id, string name, string icon,
        // int vip, string place) of the rivals, short 0 rabbit properties; then 2000 PlayerAsset.
        private void OpenRoom(List<PvpConn> players, PvpBot bot)
        {
            PvpRoom room = new PvpRoom { Id = "room" + (++_roomId), RaceId = ++_raceId, Level = (bot != null ? bot.Run : _replays.FirstOrDefault())?.Level ?? 1001, Players = players, Bot = bot };
            _pvpRooms.Add(room);
            List<Player> racers = players.Select(c => c.Player).ToList();
            if (bot != null) racers.Add(bot.Rival);
            foreach (PvpConn c in players)
            {
                c.Room = room;
                Add(c.Player.Assets, c.Price[0], -c.Price[1]);
                List<Player> order = new List<Player> { c.Player };
                order.AddRange(racers.Where(x => x != c.Player));
                Frame f = new Frame(7003).Int(room.Level).Str(room.Id).Int(room.RaceId).Short(order.Count);
                foreach (Player x in order) Racer(f, x, racers.IndexOf(x) + 1);
                f.Short(order.Count - 1);
                foreach (Player x in order.Skip(1)) f.Str(x.PlayerId).Str(x.Name).Str("0|1").Int(x.VipShip).Str("US");
                Send(c, f.Short(0), PlayerAsset(c.Player));
            }
            Log("PvP " + room.Id + ": " + string.Join(" vs ", racers.Select(x => x.PlayerId)) + (bot != null ? " (replay)" : "") + ", level " + room.Level);
        }

        // 7002 PVP_SCENE_LOADED (string roomId): once every player still in the room has loaded, 7004 PVP_START (no
        // payload) to them; the replay rival's run starts with the count-down.
        private void SceneLoaded(PvpConn conn, string roomId)
        {
            PvpRoom room = conn.Room;
            if (room == null || room.Id != roomId) return;
            conn.Loaded = true;
            StartIfLoaded(room);
        }

        private void StartIfLoaded(PvpRoom room)
        {
            if (room.Started || !room.Players.All(c => c.Loaded || c.Left) || room.Players.All(c => c.Left)) return;
            room.Started = true;
            room.Start = DateTime.UtcNow;
            ToRoom(room, new Frame(7004));
        }

        // The replay rival at the race time: its acts as 7005 (long server time, float distance, int waypoint, short loop,
        // int act, string id, int QTE result, string gen id) and its place as 7011 (long server time, string id, int pack,
        // float distance, int waypoint, short loop, float x, y, z, float euler x, y, z, short 1 x (int state 2 = Running,
        // float animator speed, int climb state, 8 bools), float velocity x, y, z, float distance to the next waypoint,
        // long timestamp); at its run time PVPFinish.
        private void DriveBot(PvpRoom room)
        {
            PvpBot bot = room.Bot;
            Replay run = bot.Run;
            float t = (float)(DateTime.UtcNow - room.Start).TotalSeconds - CountDownSeconds;
            if (t < 0) return;
            string id = bot.Rival.PlayerId;
            for (; bot.NextAct < run.Acts.Count && run.Acts[bot.NextAct][1] <= t; bot.NextAct++)
            {
                float[] a = run.Acts[bot.NextAct];
                ToRoom(room, new Frame(7005).Long(Now()).Float(a[0]).Int((int)a[7]).Short(0).Int((int)a[2]).Str(id).Int((int)a[6]).Str(run.Ext[bot.NextAct]));
            }
            if (t >= run.RunTime)
            {
                bot.Done = true;
                float[] end = BotAt(run, run.RunTime);
                ToRoom(room, new Frame(7005).Long(Now()).Float(end[0]).Int(0).Short(0).Int(ActPvpFinish).Str(id).Int(0).Str(""));
                TryDecide(room);
                return;
            }
            float[] now = BotAt(run, t), next = BotAt(run, t + BotTick);
            float vx = (next[1] - now[1]) / BotTick, vy = (next[2] - now[2]) / BotTick, vz = (next[3] - now[3]) / BotTick;
            float yaw = (float)(Math.Atan2(vx, vz) * 180 / Math.PI);
            Frame f = new Frame(7011).Long(Now()).Str(id).Int(bot.Pack++).Float(now[0]).Int(0).Short(0)
                .Float(now[1]).Float(now[2]).Float(now[3]).Float(0).Float(yaw).Float(0)
                .Short(1).Int(2).Float(1).Int(0).Byte(0).Byte(0).Byte(0).Byte(0).Byte(0).Byte(0).Byte(0).Byte(0)
                .Float(vx).Float(vy).Float(vz).Float(0).Long(Now());
            ToRoomUdp(room, f);
        }

        /// <summary>A level's track as RaceScene reads it (wpxml/<level_wp>.xml: the waypoints named with the root's
        /// wp_prefix_name, in order), each point with the length run up to it.</summary>
        private List<float[]> Track(GameData.Level level)
        {
            List<float[]> path = new List<float[]>();
            string file = level == null ? null : Path.Combine(_resourcesPath ?? "", "wpxml", level.Wp + ".xml");
            if (file == null || !File.Exists(file)) return path;
            XElement root = XDocument.Load(file).Root;
            string prefix = (string)root.Attribute("wp_prefix_name") ?? "wp_";
            foreach (XElement wp in root.Elements("wp").Where(e => ((string)e.Attribute("wp_name") ?? "").StartsWith(prefix)))
            {
                float x = (float)wp.Attribute("pos_x"), y = (float)wp.Attribute("pos_y"), z = (float)wp.Attribute("pos_z");
                float[] last = path.LastOrDefault();
                float run = last == null ? 0 : last[3] + (float)Math.Sqrt((x - last[0]) * (x - last[0]) + (y - last[1]) * (y - last[1]) + (z - last[2]) * (z - last[2]));
                path.Add(new[] { x, y, z, run });
            }
            return path;
        }

        /// <summary>The replay rival's distance run and place (x, y, z) at a race time: the distance between two acts in
        /// proportion (after the last act on to the track's end at the run time), the place that far along the track.</summary>
        private static float[] BotAt(Replay run, float t)
        {
            List<float[]> acts = run.Acts, path = run.Waypoints;
            float d;
            int i = acts.FindLastIndex(a => a[1] <= t);
            if (i < 0) d = acts.Count > 0 ? acts[0][0] : 0;
            else if (i + 1 < acts.Count) d = acts[i][0] + (acts[i + 1][0] - acts[i][0]) * (t - acts[i][1]) / Math.Max(acts[i + 1][1] - acts[i][1], 1e-3f);
            else
            {
                float end = path.Count > 0 ? path[path.Count - 1][3] : acts[i][0];
                d = acts[i][0] + (end - acts[i][0]) * Math.Min(1, (t - acts[i][1]) / Math.Max(run.RunTime - acts[i][1], 1e-3f));
            }
            if (path.Count == 0) return i < 0 ? new[] { d, 0f, 0f, 0f } : new[] { d, acts[i][3], acts[i][4], acts[i][5] };
            int k = path.FindLastIndex(p => p[3] <= d);
            if (k < 0) k = 0;
            if (k + 1 >= path.Count) return new[] { d, path[k][0], path[k][1], path[k][2] };
            float[] p0 = path[k], p1 = path[k + 1];
            float f = (d - p0[3]) / Math.Max(p1[3] - p0[3], 1e-3f);
            return new[] { d, p0[0] + (p1[0] - p0[0]) * f, p0[1] + (p1[1] - p0[1]) * f, p0[2] + (p1[2] - p0[2]) * f };
        }

        // 7008 PVP_MATCH_RESULT (string roomId, int raceId, float run time, float HP, short n x (string obstacle, int count)):
        // the player's run; the result once every run is in (TryDecide).
        private void PvpRaceResult(PvpConn conn, PvpReader r)
        {
            string roomId = r.Str();
            int raceId = r.Int();
            if (conn.Room == null || conn.Room.Id != roomId || conn.Room.RaceId != raceId || conn.Done) return;
            conn.RunTime = r.Float();
            conn.Hp = r.Float();
            conn.Done = true;
            TryDecide(conn.Room);
        }

        // Once every player has sent its run or left and the replay rival has finished: the finished runs rank by time,
        // before those who fell out or left. To each player still there 7008: byte 1, short n x (string id, byte rank,
        // float run time), byte won, short n x reward (byte type, int id, int num: the price's reward to the winner,
        // granted); then 2000 PlayerAsset.
        private void TryDecide(PvpRoom room)
        {
            if (room.Decided || !room.Players.All(c => c.Done || c.Left) || (room.Bot != null && !room.Bot.Done)) return;
            room.Decided = true;
            var runs = room.Players.Select(c => new { Id = c.Player.PlayerId, Finished = c.Done && c.Hp > 0, Time = c.Done ? c.RunTime : 0 }).ToList();
            if (room.Bot != null) runs.Add(new { Id = room.Bot.Rival.PlayerId, Finished = true, Time = room.Bot.Run.RunTime });
            runs = runs.OrderBy(x => x.Finished ? 0 : 1).ThenBy(x => x.Time).ToList();
            foreach (PvpConn c in room.Players.Where(c => !c.Left))
            {
                bool won = runs[0].Id == c.Player.PlayerId && runs[0].Finished;
                List<int[]> rewards = won ? new List<int[]> { new[] { RewardType(c.Price[2]), c.Price[2], c.Price[3] } } : new List<int[]>();
                Grant(c.Player, rewards);
                Frame f = new Frame(7008).Byte(1).Short(runs.Count);
                for (int i = 0; i < runs.Count; i++) f.Str(runs[i].Id).Byte(i + 1).Float(runs[i].Time);
                f.Byte(won ? 1 : 0).Short(rewards.Count);
                foreach (int[] x in rewards) f.Byte(x[0]).Int(x[1]).Int(x[2]);
                Send(c, f, PlayerAsset(c.Player));
            }
            Log("PvP " + room.Id + " result: " + string.Join(", ", runs.Select((x, i) => (i + 1) + " " + x.Id + " " + x.Time.ToString("0.00", CultureInfo.InvariantCulture) + (x.Finished ? "" : " (out)"))));
        }

        /// <summary>A reward's type byte for a currency code (RewardItem.rewardType: 1 gold, 2 diamonds).</summary>
        private static int RewardType(int code) { return code == 1001 ? 1 : code == 1002 ? 2 : 5; }

        // A closed socket: out of the queue; in a race, out of it: the others see its racer fall out (7005 PVPDead at its
        // last distance) and the result no longer waits for it.
        private void OnClosed(PvpConn conn)
        {
            if (conn.Left) return;
            conn.Left = true;
            _pvpConns.Remove(conn);
            _pvpQueue.Remove(conn);
            PvpRoom room = conn.Room;
            Log("PvP " + (conn.Player != null ? conn.Player.PlayerId : "?") + " closed" + (room != null ? " in " + room.Id : ""));
            if (room == null || room.Decided) return;
            if (room.Players.All(c => c.Left))
            {
                room.Decided = true;
                return;
            }
            if (!conn.Done)
                ToRoom(room, new Frame(7005).Long(Now()).Float(conn.Distance).Int(0).Short(0).Int(ActPvpDead).Str(conn.Player.PlayerId).Int(0).Str(""));
            StartIfLoaded(room);
            TryDecide(room);
        }
    }
}
