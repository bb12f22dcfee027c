/*
 * Base for press-feedback components: on Awake it caches the RectTransform and adds a
 * SingleUIResponse if none exists, for subclasses to register pointer events with. Subclasses keep
 * their rest value in loc.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class GraphicDesire : MonoBehaviour
{

    protected RectTransform selfRect;
    protected SingleUIResponse single;

    protected Vector3 loc;

    /// <summary>
    /// Length in seconds of each feedback tween in the subclasses.
    /// </summary>
    public float duration = 0.1f;

    protected virtual void Awake()
    {
        selfRect = GetComponent<RectTransform>();
        single = GetComponent<SingleUIResponse>();
        if (single == null)
            single = base.gameObject.AddComponent<SingleUIResponse>();
    }

}
