/*
 * Collapses the object to zero scale, hiding it, whenever OnEnd runs.
 */
using UnityEngine;

public class AnimationEnd : MonoBehaviour {
    //用于生幼兔动画hide
    void OnEnd()
    {
        transform.localScale = Vector3.zero;
    }

}
