/*
 * Scales the object on press, hover, release and exit, relative to the scale it had at Awake. The
 * tweens are driven by four pointer events registered on SingleUIResponse.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class GraphicScaleDesire : GraphicDesire
{

    public Vector3 pressedRadio = new Vector3(1.1f, 1.1f, 1.1f);
    public Vector3 hoveredRaido = Vector3.one;

    protected override void Awake()
    {
        base.Awake();
        // The rest scale is captured only once, here, so later scale changes made elsewhere are
        // not picked up.
        loc = selfRect.localScale;
        single.AddEvent(OnPointDown, EventTriggerType.PointerDown);
        single.AddEvent(OnPointerEnter, EventTriggerType.PointerEnter);
        single.AddArgEvent<bool>(OnPointUp, true, EventTriggerType.PointerExit);
        single.AddArgEvent<bool>(OnPointUp, false, EventTriggerType.PointerUp);
    }

    void OnEnable()
    {
        var tween = Set(loc);
        tween.OnComplete(OnCompleted);
    }

    void OnPointerEnter()
    {
        var tween = Set(Vector3.Scale(loc, hoveredRaido));
        tween.OnComplete(OnCompleted);
    }

    void OnPointDown()
    {
        var tween = Set(Vector3.Scale(loc, pressedRadio));
        tween.OnComplete(OnCompleted);
    }

    void OnPointUp(bool isExited)
    {
        // Exit returns to loc, and a plain release goes to loc times hoveredRaido, component by
        // component. For example, loc (2,2,1) with pressedRadio (1.1,1.1,1.1) presses to
        // (2.2,2.2,1.1).
        var tween = Set(Vector3.Scale(isExited ? new Vector3(1f, 1f, 1f) : hoveredRaido, loc));
        tween.OnComplete(OnCompleted);
    }

    /// <summary>
    /// Earlier tweens aren't killed here, so a new one starts while any older one is still running.
    /// </summary>
    Tween Set(Vector3 target)
    {
        var tween = selfRect.DOScale(target, duration);
        tween.SetUpdate(true);
        tween.SetEase(Ease.Linear);
        return tween;
    }

    void OnCompleted()
    {
    }

}
