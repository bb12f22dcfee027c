// Scene "GameDemo": its root objects (loaded additively over the Loading scene).
using UnityEngine;
using UnityEngine.EventSystems;

public static partial class Scenes
{
    private static void BuildGameDemo()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // RaceScene with its PlayMakerFSM, cameras and race HUD (view Start/GameDemo)
        Object.Instantiate(Resources.Load("Start/GameDemo")).name = "RaceScene";
        // the leader the race camera follows along the track
        GameObject leader = new GameObject("CameraLeader");
        leader.AddComponent<CharacterController>();
        leader.AddComponent<CharacterMotor>();
        leader.AddComponent<SplineInputSimple>().isCamLeader = true;
        leader.AddComponent<CameraLeaderController>();
    }
}
