// Stand-in for the PlayMaker graph of scene "CreatePlayer" (the graph was scene data and is missing): plays the new
// player's cutscene by calling CreatePlayerScene's steps in order with the waits their animations take, and answers
// the event CreatePlayerScene sends through its PlayMakerFSM (the stand-in delivers it as OnFsmEvent).
using System.Collections;
using UnityEngine;

public class CreatePlayerFsm : MonoBehaviour
{
    private CreatePlayerScene _scene;

    void Start()
    {
        _scene = GetComponent<CreatePlayerScene>();
        StartCoroutine(Step0());
    }

    // step 0: the devil attacks the ship
    IEnumerator Step0()
    {
        // the eye mask opens (UIEye.InitMask4CreatePlayer: black for 1 s, then a 1 s fade)
        yield return new WaitForSeconds(1f);
        _scene.StartStep0();
        yield return new WaitForSeconds(1f);
        // the devil's jump takes 1.17 s
        _scene.PlayDevil();
        yield return new WaitForSeconds(1.5f);
        _scene.PlayDevilPunch();
        yield return new WaitForSeconds(1.5f);
        _scene.PlayShip();
        yield return new WaitForSeconds(1f);
        _scene.EffectFork();
        yield return new WaitForSeconds(0.8f);
        _scene.EffectForkAttackShip();
        yield return new WaitForSeconds(1.5f);
        _scene.SendFinishStep0();
    }

    void OnFsmEvent(string eventName)
    {
        // the final step: the desert at night, where the devil lands, talks and leaves; CreatePlayerScene then sends
        // RoleCreate and changes to the race
        if (eventName == "finishStep0")
        {
            _scene.ShowStepFinal();
            _scene.ResumeBgm();
        }
    }
}
