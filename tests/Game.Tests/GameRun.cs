using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

// Runs the program as a person does (start/, driven through its console) against a game-server stand-in that the
// test holds in-process, each run with its own port and data folder.
public sealed class GameRun : IDisposable
{
    public readonly GameServer.Server Server;
    public readonly string Data;
    private readonly int _port;
    private Process _game;
    private readonly StringBuilder _output = new StringBuilder();
    private int _marks;

    /// <summary>Starts the server stand-in and the program; arguments go first on the program's command line (a client's
    /// launch parameters, start options such as --race-debug); prepare fills the data folder before the start.</summary>
    public GameRun(Action<GameServer.Server> setup = null, string arguments = "", Action<string> prepare = null)
    {
        TestEnv.Init();
        _port = FreePort();
        Data = Directory.CreateTempSubdirectory("game-run-").FullName;
        if (prepare != null) prepare(Data);
        Server = new GameServer.Server(_port, Engine.ResourcesPath, Path.Combine(Data, "server.log"));
        if (setup != null) setup(Server);
        Server.Start();
        StartAgain(arguments);
    }

    /// <summary>Starts the program (again, once it has quit) with the same data and server, as a person starts the game.</summary>
    public void StartAgain(string arguments = "")
    {
        if (_game != null && !_game.HasExited) throw new InvalidOperationException("the program is still running");
        string start = Path.Combine(TestEnv.Repo, "start", "bin", "Debug", "net10.0", "Start.dll");
        ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + Path.GetFullPath(start) + "\" " + arguments + " --no-server --port " + _port + " --data \"" + Data + "\"")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
        };
        _game = Process.Start(psi);
        _game.OutputDataReceived += (s, e) => { if (e.Data != null) lock (_output) _output.AppendLine(e.Data); };
        _game.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (_output) _output.AppendLine(e.Data); };
        _game.BeginOutputReadLine();
        _game.BeginErrorReadLine();
    }

    public string Output { get { lock (_output) return _output.ToString(); } }

    /// <summary>Sends console lines and waits until the program has run them; returns what they printed.</summary>
    public string Run(params string[] lines)
    {
        int from = Output.Length;
        string mark = "mark" + (++_marks);
        foreach (string line in lines) _game.StandardInput.WriteLine(line);
        _game.StandardInput.WriteLine("show " + mark);
        _game.StandardInput.Flush();
        Stopwatch w = Stopwatch.StartNew();
        while (!Output.Contains("no active object at " + mark))
        {
            if (w.Elapsed.TotalSeconds > 120 || _game.HasExited) throw new TimeoutException(Output.Substring(from));
            Thread.Sleep(50);
        }
        string all = Output;
        return all.Substring(from, all.IndexOf("> show " + mark, from) - from);
    }

    /// <summary>Lets the game run until the condition holds (or the seconds pass), asking again every step seconds (0: at
    /// once, for a condition that itself runs console lines); returns whether it holds.</summary>
    public bool WaitUntil(Func<bool> done, float seconds, float step = 0.5f)
    {
        Stopwatch w = Stopwatch.StartNew();
        while (!done() && w.Elapsed.TotalSeconds < seconds) if (step > 0) Run("wait " + step);
        return done();
    }

    /// <summary>What the server stand-in logged: one line per request with its path, fields and the frames answered.</summary>
    public string ServerLog { get { string p = Path.Combine(Data, "server.log"); return File.Exists(p) ? File.ReadAllText(p) : ""; } }

    /// <summary>Clicks as a person does: when the game blocks input (a request is pending), waits and clicks again.</summary>
    public void Click(string path)
    {
        Stopwatch w = Stopwatch.StartNew();
        while (Run("click " + path).Contains("input is blocked") && w.Elapsed.TotalSeconds < 20) Run("wait 0.5");
    }

    public void LogIn(string id)
    {
        WaitUntil(() => Run("show LoginScene/Offset").Contains("wLogin"), 30);
        Run("type LoginScene/Offset/Cav_LoginRootLua/Login/wId " + id);
        Click("LoginScene/Offset/Cav_LoginRootLua/Login/wLogin");
    }

    /// <summary>Sends a console line and returns whether the program then ends (quits) within the seconds.</summary>
    public bool Exits(string line, float seconds)
    {
        _game.StandardInput.WriteLine(line);
        _game.StandardInput.Flush();
        return _game.WaitForExit((int)(seconds * 1000));
    }

    /// <summary>Whether the program ends by itself within the seconds.</summary>
    public bool Ends(float seconds) { return _game.WaitForExit((int)(seconds * 1000)); }

    public string Prefs { get { string p = Path.Combine(Data, "playerprefs.txt"); return File.Exists(p) ? File.ReadAllText(p) : ""; } }

    private static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    public void Dispose()
    {
        try { if (!_game.HasExited) { _game.StandardInput.WriteLine("quit"); _game.StandardInput.Close(); _game.WaitForExit(5000); } } catch (Exception) { }
        try { if (!_game.HasExited) _game.Kill(true); } catch (Exception) { }
        Server.Stop();
    }
}
