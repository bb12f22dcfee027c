// Scene "Main": its root objects.
using UnityEngine;
using UnityEngine.EventSystems;

public static partial class Scenes
{
    private static void BuildMain()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // MainScene: the level map's camera, the hub's default lights and the guide's top layer (view Start/MainScene)
        Object.Instantiate(Resources.Load("Start/MainScene")).name = "MainScene";
        // GameHomeland wakes before HomelandWin: its Awake hands the pre-placed home canvases to LuaCavManager, which
        // MainShip (under HomelandWin) uses when it wakes
        new GameObject("_homeland").AddComponent<GameHomeland>();
        new GameObject("_model").AddComponent<ModelObjectLoader>();
        // HomelandWin: the window root with the home canvases, its cameras and the hub's ship (view Start/MainHomelandWin)
        Object.Instantiate(Resources.Load("Start/MainHomelandWin")).name = "HomelandWin";
    }
}
