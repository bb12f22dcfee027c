/*
 * Drives a character model's Animator. On Awake it caches the Animator and PlayerEmotion and shows
 * the start emotion, then it forwards player states and the idle trigger.
 */
using UnityEngine;

public class PlayerSubController : MonoBehaviour {
    private Animator _animator;
    private PlayerEmotion _playerEmotion;

    private void Awake() {
        _animator = GetComponent<Animator>();
        _playerEmotion = GetComponent<PlayerEmotion>();
        _playerEmotion.ShowEmotion((int)AppearEmotionType.Start);
    }

    public void SetPlayerState(PlayerState playerState) {
        // The state enum is passed to the Animator as its integer value.
        _animator.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, (int)playerState);
    }

    public void SetIdleTrigger() {
        _animator.SetTrigger("idleTrigger");
    }
}
