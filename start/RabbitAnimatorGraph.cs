// Stand-in for the racers' animator controller and its clips (assets, missing): sits beside the Animator on a race
// rabbit's PlayerModel, plays the state that the playerState parameter names (DalsarexConstant.ANIMATION_STATE), and
// at the end of the clips that carry events calls them on the racer (PlayerController on the parent): the ready show,
// the start run, the landing, the stumble (back to running), the climb's phases and the throw.
using UnityEngine;

public class RabbitAnimatorGraph : MonoBehaviour
{
    private const float READY_SHOW = 1.5f, START_RUN = 0.5f, LANDING = 0.5f, STUMBLE = 0.8f, CLIMB_PHASE = 0.3f, THROW = 0.3f;

    private Animator _animator;
    private int _state = int.MinValue;
    private float _stateTime;
    private int _events;
    private float _throwTime = -1f;

    void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    void Update()
    {
        int state = _animator.GetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE);
        if (state != _state)
        {
            _state = state;
            _stateTime = 0f;
            _events = 0;
            if (state >= 0 && state < DalsarexConstant.ANIMATION_STATE.Length) _animator.Play(DalsarexConstant.ANIMATION_STATE[state].stateName);
        }
        else _stateTime += Time.deltaTime * _animator.speed;
        switch ((PlayerState)state)
        {
            case PlayerState.ReadyShow: ClipEnd(READY_SHOW, "FinishReadyShow"); break;
            case PlayerState.StartRun: ClipEnd(START_RUN, "FinishStartRun"); break;
            case PlayerState.Landing2: ClipEnd(LANDING, "FinishLanding2"); break;
            case PlayerState.Stumble: ClipEnd(STUMBLE, "PlayerRun"); break;
            case PlayerState.Climbing:
                if (_animator.GetInteger(DalsarexConstant.ANIMATOR_PARAM_CLIMB_STATE) == (int)ClimbState.Hang)
                {
                    if (_events == 0 && _stateTime >= CLIMB_PHASE) Send("PlayerClimbUp");
                    if (_events == 1 && _stateTime >= 2 * CLIMB_PHASE) Send("PlayerClimbForward");
                    if (_events == 2 && _stateTime >= 3 * CLIMB_PHASE) Send("PlayerClimbFinish");
                }
                break;
        }
        if (_animator.GetBool(DalsarexConstant.ANIMATOR_PARAM_IS_THROW))
        {
            _animator.SetBool(DalsarexConstant.ANIMATOR_PARAM_IS_THROW, false);
            _throwTime = 0f;
        }
        if (_throwTime >= 0f && (_throwTime += Time.deltaTime) >= THROW)
        {
            _throwTime = -1f;
            transform.parent.SendMessage("ThrowItem", SendMessageOptions.DontRequireReceiver);
        }
    }

    private void ClipEnd(float length, string message)
    {
        if (_events == 0 && _stateTime >= length) Send(message);
    }

    private void Send(string message)
    {
        _events++;
        transform.parent.SendMessage(message, SendMessageOptions.DontRequireReceiver);
    }
}
