// Stand-in for Hutong Games' PlayMaker: the PlayMakerFSM component. The real FSM graph (states, transitions and the
// actions that call back into the game) is scene data that the stand-in does not have, so SendEvent hands the event
// on as the message OnFsmEvent(string eventName) to the behaviours of the same GameObject (SendMessage, no receiver
// required); whatever plays the FSM's part (a scene's or a test's behaviour) receives it there and calls the game's
// steps. The event is not sent as a message named after itself: RaceScene.FinishSceneShow sends "FinishSceneShow"
// (endless recursion) and RaceScene.CountDown sends "FinishRaceReadyCountDown" and then calls that method itself.
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    public void SendEvent(string eventName)
    {
        gameObject.SendMessage("OnFsmEvent", eventName, SendMessageOptions.DontRequireReceiver);
    }
}
