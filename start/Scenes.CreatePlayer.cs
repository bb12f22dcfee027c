// Scene "CreatePlayer": its root objects.
using UnityEngine;
using UnityEngine.EventSystems;

public static partial class Scenes
{
    private static void BuildCreatePlayer()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // CreatePlayerScene with its PlayMakerFSM, the cutscene's objects, its camera and UI (view Start/CreatePlayer);
        // CreatePlayerFsm stands in for the FSM's graph
        GameObject root = (GameObject)Object.Instantiate(Resources.Load("Start/CreatePlayer"));
        root.name = "CreatePlayerScene";
        root.AddComponent<CreatePlayerFsm>();
    }
}
