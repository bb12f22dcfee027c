/*
 * Fires the "Play" trigger on this object's Animator, either at once or after a delay; subclasses
 * share the animtor field that Awake fills.
 */
using UnityEngine;
using System.Collections;

public class AnimatorDesire : MonoBehaviour {

    protected Animator animtor;

    protected virtual void Awake()
    {
        animtor = GetComponent<Animator>();
    }

    protected virtual void Play()
    {
        animtor.SetTrigger("Play");
    }

    protected virtual void DelayPlay(float delay)
    {
        if (delay == 0)
        {
            Play();
        }
        else {
            StartCoroutine(CoroutineDelay(delay));
        }
    }

    IEnumerator CoroutineDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        // The delayed path sets the trigger itself, so any override of Play is not used here.
        animtor.SetTrigger("Play");
    }
}
