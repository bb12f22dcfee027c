// Scene "GameDemo": its root objects (loaded additively over the Loading scene), and the scene's debug setup that the
// editor used (RaceScene.isDebug with RaceSceneDebug's inspector values: an offline race with dummy rabbits).
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;

public static partial class Scenes
{
    private static bool _raceDebug;
    private static string _raceDebugRival;

    private static void BuildGameDemo()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // RaceScene with its PlayMakerFSM, cameras and race HUD (view Start/GameDemo); RaceFsm stands in for the
        // FSM's graph
        GameObject view = (GameObject)Resources.Load("Start/GameDemo");
        if (_raceDebug) SetRaceDebug(view);
        GameObject root = (GameObject)Object.Instantiate(view);
        root.name = "RaceScene";
        root.AddComponent<RaceFsm>();
        // the leader the race camera follows along the track
        GameObject leader = new GameObject("CameraLeader");
        leader.layer = LayerMask.NameToLayer("Ignore Collider");
        leader.AddComponent<CharacterController>();
        leader.AddComponent<CharacterMotor>();
        leader.AddComponent<SplineInputSimple>().isCamLeader = true;
        leader.AddComponent<CameraLeaderController>();
        // the PvP race's network (PVPNetwork turns itself off in other races)
        new GameObject("PVPNetwork").AddComponent<PVPNetwork>();
        // HomelandWin: the window root the window stack finds by name (view Start/GameDemoHomelandWin)
        Object.Instantiate(Resources.Load("Start/GameDemoHomelandWin")).name = "HomelandWin";
    }

    /// <summary>
    /// Opens the race scene directly in its debug setup: level 1001 offline with dummy rabbits. Without a replay the
    /// run records (the player and a plain rival) and saves its replay under dataPath/Replay; with the name of a saved
    /// replay (without .lrp) the rival runs that replay as its AI.
    /// </summary>
    public static void StartRaceDebug(string rival)
    {
        _raceDebug = true;
        _raceDebugRival = rival;
        Directory.CreateDirectory(Path.Combine(Application.dataPath, "Replay"));
        // the language, as the login scene sets it
        GameManager.InitLanguage();
        Engine.LoadNow("GameDemo");
    }

    private static void SetRaceDebug(GameObject view)
    {
        view.GetComponent<RaceScene>().isDebug = true;
        RaceSceneDebug debug = view.GetComponent<RaceSceneDebug>();
        debug.levelId = 1001;
        debug.sceneResId = 100;
        debug.isRecord = _raceDebugRival == null;
        debug.endlessDifficulty = "1";
        debug.endlessDamageFactor = "1";
        debug.rabbitArr = new[]
        {
            new RaceSceneDebug.DummyRabbitInfo { nitroCoreId = 1, rabbitId = 1, avatarId = 101, skillIdArr = new int[0], skillLevelArr = new int[0] },
            new RaceSceneDebug.DummyRabbitInfo { nitroCoreId = 1, rabbitId = 2, avatarId = 201, skillIdArr = new int[0], skillLevelArr = new int[0], aiFile = _raceDebugRival },
        };
    }
}
