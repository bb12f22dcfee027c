// Stand-in for the PlayMaker graph of scene "GameDemo" (the race's FSM was scene data and is missing): answers the
// events RaceScene sends through its PlayMakerFSM (the stand-in delivers them as OnFsmEvent) by calling RaceScene's
// next phase, as the graph's states did: scene show, ready move, ready show, ready pose, count down, racing, result.
using System.Collections;
using UnityEngine;

public class RaceFsm : MonoBehaviour
{
    private RaceScene _scene;
    private Coroutine _raceEnd;

    void Awake()
    {
        _scene = GetComponent<RaceScene>();
    }

    void OnFsmEvent(string eventName)
    {
        switch (eventName)
        {
            // the scene is built: once it shows (the loading screen gone), the scene show begins
            case "FinishInit": StartCoroutine(SceneShow()); break;
            // the racers walk to the start line; a lone racer instead drops onto it (PlayerController.DoReadyShow)
            case "FinishSceneShow":
                if (_scene.raceInfo.totalPlayerCount > 1) _scene.DoRaceReadyMove();
                break;
            case "FinishReadyMove": _scene.DoRaceReadyShow(); break;
            // the racers' pose, then the count down
            case "FinishReadyShow": StartCoroutine(ReadyPose()); break;
            // after a revive the count down runs again (the race's end is called off), then the race goes on
            case "Respawn":
                if (_raceEnd != null) StopCoroutine(_raceEnd);
                _scene.DoRaceReadyCountDown();
                break;
            // the racers' ending pose, then the result (the intro race has its own ending)
            case "FinishRacing":
                if (_scene.raceInfo.raceType != RaceType.ShowLevel) _raceEnd = StartCoroutine(RaceEnd());
                break;
        }
    }

    IEnumerator SceneShow()
    {
        while (!_scene.isInitDone) yield return null;
        _scene.SetRaceState(RaceState.SceneShow);
        _scene.DoSceneShow();
    }

    IEnumerator ReadyPose()
    {
        _scene.DoRaceReadyPose();
        yield return new WaitForSeconds(1f);
        _scene.DoRaceReadyCountDown();
    }

    IEnumerator RaceEnd()
    {
        yield return new WaitForSeconds(1f);
        _scene.ShowPlayerEndingPose(RaceManager.getInstance().yourRacePlayerInfo);
        yield return new WaitForSeconds(1f);
        _scene.DoShowRaceResult();
    }
}
