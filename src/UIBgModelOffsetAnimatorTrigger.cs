/*
 * Turns each assigned Animator on or off, writing enabled only when it differs from the requested
 * value.
 */
using UnityEngine;

public class UIBgModelOffsetAnimatorTrigger : MonoBehaviour
{
    public Animator[] animators;
    public static UIBgModelOffsetAnimatorTrigger bgInstance;

    void Awake()
    {
    }

    public void TriggerAnimator(bool isEnable)
    {
        foreach (Animator ani in animators)
        {
            if (ani.enabled != isEnable)
            {
                ani.enabled = isEnable;
            }
        }
    }
}
