/*
 * Moves a UI graphic by an offset while it is pressed and tweens it on release, using
 * anchoredPosition tweens. OnEnable picks the graphic to move and records its position in loc. The
 * press and release handlers registered in Awake tween from there through Set, which kills the
 * previous tween before starting a new one. isUpTweenDone reports when the release tween has
 * finished.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class GraphicPositionDesire : GraphicDesire
{

    public Vector3 pressedOffset;

    public Vector3 hoverdOffset;

    /// <summary>
    /// True when the parent has no LayoutGroup. Then the object's own Graphic is tried first;
    /// otherwise only a child's Graphic is used.
    /// </summary>
    bool rootGraphic = false;

    RectTransform graphicRct;

    Tween mTween;

    public bool isUpTweenDone = false;
    public void Kill()
    {
        if (mTween != null)
            mTween.Kill();
    }

    protected override void Awake()
    {
        base.Awake();
        single.ResetEvent(OnPointDown, UnityEngine.EventSystems.EventTriggerType.PointerDown);
        // PointerUp always passes false, so a release goes to loc plus hoverdOffset and not back
        // to loc itself.
        single.ResetArgEvent<bool>(OnPointUp, false, EventTriggerType.PointerUp);
        // Requires a parent: at the scene root, transform.parent is null and this line throws.
        rootGraphic = transform.parent.GetComponent<LayoutGroup>() == null;
    }

    void OnEnable()
    {
        Graphic graihc = null;
        if (rootGraphic)
        {
            graihc = GetComponent<Graphic>();
            if (graihc == null)
            {
                for (int i = 0; i < transform.childCount; ++i)
                {
                    graihc = transform.GetChild(i).GetComponent<Graphic>();
                    if (graihc != null)
                        break;
                }
            }
        }
        else
        {
            // The first child with a Graphic is used, and deeper descendants aren't searched.
            for (int i = 0; i < transform.childCount; ++i)
            {
                graihc = transform.GetChild(i).GetComponent<Graphic>();
                if (graihc != null)
                    break;
            }
        }
        if (graihc == null)
        {
            Debug.LogError("Current root dont have one Graphic");
        }
        graphicRct = graihc.rectTransform;
        loc = graphicRct.anchoredPosition;
    }


    void OnGrahpicParentChange(bool backToOrigin)
    {
        this.Kill();
        // The next press takes the rest position again, under the new parent.
        mTween = null;
    }

    void OnPointEnter()
    {
    }

    void OnPointDown()
    {
        // The rest position is captured at the first press, so the up tween returns to where
        // that press began.
        if (mTween == null) loc = graphicRct.anchoredPosition;
        var tween = Set(loc + pressedOffset);
        tween.OnComplete(OnDownCompleted);
    }

    void OnPointUp(bool isExited)
    {
        var tween = Set(isExited ? loc : loc + hoverdOffset);
        tween.OnComplete(OnUpCompleted);
        // Cleared after the tween starts and set again by OnUpCompleted. A press that kills this
        // tween first leaves it false, because Kill(false) skips OnComplete.
        isUpTweenDone = false;
    }

    Tween Set(Vector3 target)
    {
        if (mTween != null) mTween.Kill(false);
        // Linear on unscaled time. For example, loc (0,0), pressedOffset (0,-4) and duration 0.1
        // move the graphic to (0,-4) in 0.1 s.
        mTween = graphicRct.DOAnchorPos(target, duration).SetUpdate(true).SetEase(Ease.Linear);
        return mTween;
    }

    void OnDownCompleted()
    {

    }

    void OnUpCompleted()
    {
        isUpTweenDone = true;
    }

}
