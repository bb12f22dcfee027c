// Scene "Loading": its root objects.
using UnityEngine;

public static partial class Scenes
{
    private static void BuildLoading()
    {
        // LoadingScene with its progress bar, labels and picture (view Start/Loading)
        Object.Instantiate(Resources.Load("Start/Loading")).name = "LoadingScene";
    }
}
