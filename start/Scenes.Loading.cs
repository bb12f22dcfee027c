// Scene "Loading": its root objects.
using UnityEngine;
using UnityEngine.EventSystems;

public static partial class Scenes
{
    private static void BuildLoading()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // LoadingScene with its progress bar, labels and picture (view Start/Loading)
        Object.Instantiate(Resources.Load("Start/Loading")).name = "LoadingScene";
    }
}
