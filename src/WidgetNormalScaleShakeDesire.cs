/*
 * Shakes the scale by up to 0.5 on each axis for 0.15 s after the delay, and its SetToIdle does
 * nothing.
 */
using UnityEngine;
using DG.Tweening;

public class WidgetNormalScaleShakeDesire : WidgetEffectDesire
{

    public void SetToEffect(float delay)
    {
        Init();
        tweener = rect.DOShakeScale(0.15f, Vector3.one * 0.5f, 2, 0f).SetDelay(delay).SetEase(Ease.InSine);
    }

    public override void SetToIdle()
    {      
    }
}
