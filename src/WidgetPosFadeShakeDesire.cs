/*
 * Slides the widget from effectTarget back to its anchor in 0.15 s, then gives it a short vertical
 * shake. SetToIdle puts it back at the anchor.
 */
using UnityEngine;
using DG.Tweening;

public class WidgetPosFadeShakeDesire : WidgetEffectDesire
{ 
    public void SetToEffect(float delay)
    {
        Init();
        // The conversion to Vector2 drops z, so the default effectTarget starts the slide at (1,
        // 1.2).
        rect.anchoredPosition = effectTarget;
        tweener = rect.DOAnchorPos(Vector3.zero, 0.15f).SetDelay(delay).SetEase(Ease.InSine);
        tweener.OnComplete(OnButtonShake);
    }

    public override void SetToIdle()
    {
        Init();
        if (rect.anchoredPosition != Vector2.zero)
        {
            rect.anchoredPosition = Vector2.zero;
        }
    }

    void OnButtonShake()
    {
        // This shake is not stored in tweener, so Init does not kill it.
        rect.DOShakePosition(0.1f, Vector3.up * 10f, 10, 0f);
    }
}
