/*
 * Drives DOTween animations of scale, rotation, alpha, color and position on this object's
 * RectTransform and Graphic, and keeps the most recent tween in one shared field. Most entry
 * points kill that tracked tween first, so a new scale call cancels a running fade or move. Short
 * overloads fill in defaults and forward to the longest one. The panel helpers slide the rect
 * along x and use DOKill on the rect itself instead of the tracked tween.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;



public class GrahpicAniSettle : MonoBehaviour
{
    /// <summary>
    /// Shared by the tween methods here and replaced on each call, so Kill and the next call only
    /// reach the latest tween. Kill(false) does not run that tween's OnComplete.
    /// </summary>
    Tween lastTweener;
    RectTransform rect;

    public GrahpicAniSettle() { }
    /// <summary>
    /// Looks up the RectTransform once and caches it. Rect is used without a null check, so the
    /// object must have one.
    /// </summary>
    private RectTransform Rect
    {
        get
        {
            if (rect == null)
            {
                rect = this.GetComponent<RectTransform>();
            }
            return rect;
        }
    }



    public void DoTweenerScaleAni(Vector3 target, float duration)
    {
        DoTweenerScaleAni(target, duration, null);
    }

    public void DoTweenerScaleAni(Vector3 target, float duration, TweenCallback oncomplate)
    {
        // Plays once with no delay. loopType 0 is LoopType.Restart, which changes nothing for a
        // single loop.
        DoTweenerScaleAni(target, 0, duration, 1, 0, oncomplate);
    }

    public void DoTweenerScaleAni(Vector3 target, float delay, float duration, int loopNum, int loopType, TweenCallback oncomplate)
    {
        if (lastTweener != null)
        {
            lastTweener.Kill(false);
        }

        lastTweener = Rect.DOScale(target, duration);
        if (delay > 0)
            lastTweener.SetDelay(delay);
        // SetUpdate(true) runs the tween on unscaled time, so it still plays while Time.timeScale
        // is 0.
        lastTweener.SetUpdate(true);

        // loopType is cast to DOTween's LoopType (0 Restart, 1 Yoyo, 2 Incremental), and a loopNum
        // of -1 loops forever.
        lastTweener.SetLoops(loopNum, (LoopType)loopType);
        lastTweener.SetEase(Ease.InOutQuad);
        if (oncomplate != null)
        {
            lastTweener.OnComplete(oncomplate);
        }
    }

    public void DoTweenRocationAni(Vector3 target, float duration)
    {
        DoTweenRocationAni(target, duration, null);
    }

    public void DoTweenRocationAni(Vector3 target, float duration, TweenCallback callback)
    {
        // Defaults are no delay, one loop, loopType 2 (Incremental) and esType 1, which is
        // Ease.Linear in DOTween's Ease enum.
        DoTweenRocationAni(target, 0, duration, 1, 2, 1, callback);
    }

    public void DoTweenRocationAni(Vector3 target, float delay, float duration, int loopNum, int loopType, int esType, TweenCallback oncomplate = null)
    {
        if (lastTweener != null)
        {
            lastTweener.Kill(false);
        }
        // Resets rotation to zero, so each call rotates from zero to target wherever an earlier,
        // killed rotation stopped.
        Rect.localEulerAngles = Vector3.zero;

        lastTweener = Rect.DORotate(target, duration);
        if (delay > 0)
            lastTweener.SetDelay(delay);
        lastTweener.SetUpdate(true);
        lastTweener.SetLoops(loopNum, (LoopType)loopType);
        // esType is cast to Ease, so callers pass the enum's integer value.
        lastTweener.SetEase((Ease)esType);
        if (oncomplate != null)
        {
            lastTweener.OnComplete(oncomplate);
        }
    }

    public void DoTweenScaleAni(Vector3 target, float duration)
    {

        DoTweenScaleAni(target, duration, null);
    }

    public void DoTweenScaleAni(Vector3 target, float duration, TweenCallback callback)
    {
        // Uses the same defaults as the rotation overload. Unlike DoTweenerScaleAni, which always
        // uses InOutQuad, this family lets the caller choose the ease.
        DoTweenScaleAni(target, 0, duration, 1, 2, 1, callback);
    }

    public void DoTweenScaleAni(Vector3 target, float delay, float duration, int loopNum, int loopType, int esType, TweenCallback callback)
    {
        if (lastTweener != null)
        {
            lastTweener.Kill(false);
        }
        lastTweener = Rect.DOScale(target, duration);
        lastTweener.SetUpdate(true);
        if (delay > 0)
            lastTweener.SetDelay(delay);
        lastTweener.SetLoops(loopNum, (LoopType)loopType);
        lastTweener.SetEase((Ease)esType);
        if (callback != null)
        {
            lastTweener.OnComplete(callback);
        }
    }

    public void DoTweenFadeAni(float target, float duration)
    {
        DoTweenFadeAni(target, 0, duration, null, false);
    }

    public void DoTweenFadeAni(float target, float delay, float duration, TweenCallback callback = null, bool combine = false)
    {
        // With combine true, the running tween keeps playing alongside the fade. lastTweener then
        // holds only the fade, so a later Kill stops just the fade.
        if (!combine)
        {
            if (lastTweener != null)
            {
                lastTweener.Kill(false);
            }
        }
        // Needs a Graphic on this same object. It is looked up on every call and not cached.
        var graphic = this.GetComponent<Graphic>();
        lastTweener = graphic.DOFade(target, duration);
        if (delay > 0)
            lastTweener.SetDelay(delay);
        lastTweener.SetUpdate(true);
        lastTweener.SetEase(Ease.InOutQuad);
        if (callback != null)
        {
            lastTweener.OnComplete(callback);
        }
    }


    public void DoTweenColorAni(Color target, float delay, float duration, TweenCallback callBack)
    {
        if (lastTweener != null)
        {
            lastTweener.Kill(false);
        }
        var graphic = this.GetComponent<Graphic>();
        lastTweener = graphic.DOColor(target, duration);
        if (delay > 0)
            lastTweener.SetDelay(delay);
        lastTweener.SetUpdate(true);
        lastTweener.SetEase(Ease.InOutQuad);
        if (callBack != null)
        {
            lastTweener.OnComplete(callBack);
        }
    }

    /// <summary>
    /// Same as the overload above, without a completion callback.
    /// </summary>
    public void DoTweenColorAni(Color target, float delay, float duration)
    {
        if (lastTweener != null)
        {
            lastTweener.Kill(false);
        }
        var graphic = this.GetComponent<Graphic>();
        lastTweener = graphic.DOColor(target, duration);
        if (delay > 0)
            lastTweener.SetDelay(delay);
        lastTweener.SetUpdate(true);
        lastTweener.SetEase(Ease.InOutQuad);
    }

    public void DoTweenPosAni(Vector3 pos, float duration)
    {
        DoTweenPosAni(pos, duration, null);
    }

    public void DoTweenPosAni(Vector3 pos, float duration, TweenCallback callback)
    {
        DoTweenPosAni(pos, duration, 0, callback);
    }

    /// <summary>
    /// Here duration comes before delay. This method does not kill the running tween first, and it
    /// moves the world position through DOMove rather than anchoredPosition.
    /// </summary>
    public void DoTweenPosAni(Vector3 pos, float duration, float delay, TweenCallback callback)
    {
        lastTweener = Rect.DOMove(pos, duration);
        lastTweener.SetUpdate(true);
        if (delay > 0)
            lastTweener.SetDelay(delay);
        if (callback != null)
        {
            lastTweener.OnComplete(callback);
        }
        lastTweener.SetEase(Ease.InOutQuad);
    }

    /// <summary>
    /// The anchored-position tweens don't call SetUpdate(true), so they follow scaled time and stop
    /// advancing while Time.timeScale is 0.
    /// </summary>
    public void DoAnchoredPosX(float pos, float duration, int easeType)
    {
        if (lastTweener != null)
        {
            lastTweener.Kill(false);
        }

        lastTweener = Rect.DOAnchorPosX(pos, duration);
        lastTweener.SetEase((Ease)easeType);
    }

    public void DoAnchoredPosY(float pos, float duration, int easeType)
    {
        if (lastTweener != null)
        {
            lastTweener.Kill(false);
        }

        lastTweener = Rect.DOAnchorPosY(pos, duration);
        lastTweener.SetEase((Ease)easeType);
    }

    public void DoAnchoredPos(Vector2 pos, float duration, int easeType)
    {
        if (lastTweener != null)
        {
            lastTweener.Kill(false);
        }

        lastTweener = Rect.DOAnchorPos(pos, duration);
        lastTweener.SetEase((Ease)easeType);
    }

    public void ReadyToOpenTween(float offset = 800f)
    {
        // Puts the panel at offset on x, for example 800 units right of its anchor, ready for
        // OpenPanelPos to slide it in.
        Rect.anchoredPosition = new Vector2(offset, Rect.anchoredPosition.y);
    }

    public Tweener OpenPanelPos(float offset = 800f)
    {
        // DOKill stops every tween on the rect, including the tracked one and any pending close. A
        // close interrupted here never runs its OnComplete.
        Rect.DOKill();
        // The zero-duration tween sets x to offset. The slide then waits 0.1 s and moves to 0 over
        // 0.3 s, so the panel arrives 0.4 s after the call.
        Rect.DOAnchorPosX(offset, 0);
        return Rect.DOAnchorPosX(0, 0.3f).SetDelay(0.1f);
    }

    public void ClosePanelPos(float offset = 800f)
    {
        Rect.DOKill();
        // Slides out to offset over 0.3 s, then calls LuaCavManager.PopCavNode(1). If another
        // DOKill on the rect comes first, that call is skipped.
        Rect.DOAnchorPosX(offset, 0.3f).OnComplete(() =>{
            LuaCavManager.PopCavNode(1);
        });
    }

    /// <summary>
    /// Stops only the tracked tween. The panel slides from OpenPanelPos and ClosePanelPos aren't
    /// tracked, so they keep running.
    /// </summary>
    public void Kill()
    {
        if (lastTweener != null)
        {
            lastTweener.Kill(false);
        }
    }
}
