/*
 * Base for widget reveal tweens on a RectTransform. Each public method calls Init first, which
 * caches the rect and kills the tween that is running, so a new effect or reset does not fight an
 * old one.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 获得界面  按钮需求 （缩放效果）
/// </summary>
public class WidgetEffectDesire : MonoBehaviour
{
    //slotID 关联数据
    public int sortingOrder;
    public int sortingGroup;
    public Vector3 effectTarget = new Vector3(1f, 1.2f, 1f);

    protected RectTransform rect;
    protected Tween tweener;

    protected void Init()
    {
        if (rect == null)
        {
            rect = transform as RectTransform;
        }

        if (tweener != null)
        {
            tweener.Kill();
        }
    }

    /// <summary>
    /// 控件显示效果
    /// </summary>
    public void SetToEffect(float delay)
    {
        Init();
        rect.localScale = new Vector3(1f, 0f, 1f);
        tweener = rect.DOScale(new Vector3(1f, 1f, 1f), 0.15f).SetDelay(delay).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Leaves the widget flattened on Y, the start pose of SetToEffect. Only this method is
    /// virtual; the subclasses hide SetToEffect, so calling it through a base reference runs the
    /// scale version above.
    /// </summary>
    public virtual void SetToIdle()
    {
        Init();
        if (rect.localScale != new Vector3(1f, 0f, 1f))
        {
            rect.localScale = new Vector3(1f, 0f, 1f);
        }
    }

    public void SetToNormal()
    {
        Init();
        if (rect.localScale != Vector3.one)
        {
            rect.localScale = Vector3.one;
        }
    }

    void OnButtonShake()
    {
        rect.DOShakeScale(0.2f, Vector3.up, 2, 0f);
    }
}
