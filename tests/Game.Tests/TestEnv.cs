using System;
using System.IO;
using UnityEngine;

// Points the engine stand-in's folders at a scratch folder and the repo's Assets/Resources (once per test run).
public static class TestEnv
{
    private static bool _done;
    public static string Scratch { get; private set; }
    public static string Repo { get { return Path.GetFullPath(Path.Combine(Engine.ResourcesPath, "..", "..")); } }

    public static void Init()
    {
        if (_done) return;
        _done = true;
        Scratch = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
        Engine.DataPath = Path.Combine(Scratch, "data");
        Engine.PersistentDataPath = Path.Combine(Scratch, "persistent");
        Engine.PlayerPrefsPath = Path.Combine(Scratch, "playerprefs.txt");
        Directory.CreateDirectory(Engine.PersistentDataPath);
    }
}
