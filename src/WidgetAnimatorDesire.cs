/*
 * Sets the Animator's "isRender" bool to true, either at once or after a delay counted in scaled
 * time. SetToIdle sets it back to false.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 控件类型动画状态改变控制
/// </summary>
public class WidgetAnimatorDesire : AnimatorDesire
{
    /// <summary>
    /// A delay of exactly 0 sets the bool in the same frame. Any other value starts a coroutine,
    /// and that coroutine stops if the object is deactivated.
    /// </summary>
    protected override void DelayPlay(float delay)
    {
        if (delay == 0f)
        {
            animtor.SetBool("isRender", true);
        }
        else
        {
            StartCoroutine(CoroutineDelay(delay));
        }

    }

    IEnumerator CoroutineDelay(float delay)
    { 
        yield return new WaitForSeconds(delay);
        animtor.SetBool("isRender", true);
    }

    void SetToIdle()
    {
        animtor.SetBool("isRender", false);
    }
}
