/*
 * Fires the "Play" trigger on this object's Animator, fetching the Animator on the first call.
 */
using UnityEngine;

/// <summary>
/// 需求性动画
/// </summary>
public class RabbitGearRocateDesire : MonoBehaviour {
    Animator animator;

    private void PlayGearAni() {
        if (animator == null) {
            animator = GetComponent<Animator>();
        }
        animator.SetTrigger("Play");
    }
}
