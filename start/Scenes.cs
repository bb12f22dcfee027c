// The scene table: for each scene of the build, the code that creates its root objects (one partial file per scene).
using UnityEngine;

public static partial class Scenes
{
    public static void Register()
    {
        Engine.Scenes.Clear();
        Engine.Scenes["GameLogin"] = BuildGameLogin;
        Engine.Scenes["Loading"] = BuildLoading;
        Engine.Scenes["CreatePlayer"] = BuildCreatePlayer;
        Engine.Scenes["Main"] = BuildMain;
        Engine.Scenes["GameDemo"] = BuildGameDemo;
    }
}
