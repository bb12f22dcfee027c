/*
 * Captures a RectTransform's original local position and scale on first use and offers DOTween
 * helpers that hide or offset the element and tween it back to those originals. A Ready method
 * must run before FlyInX or Skip so originPos and originScale hold real values. StampAni builds
 * its own start pose.
 */
using DG.Tweening;
using UnityEngine;

public class UGUITools : MonoBehaviour
{
    public RectTransform rectTrans;
    protected Vector3 originPos;
    protected Vector3 originScale;
    private bool isInit;
    [HideInInspector]
    public RectTransform RectTrans
    {
        get
        {
            // Falls back to this object's own transform, cast to RectTransform, when nothing was
            // set in the Inspector.
            if (!rectTrans)
            {
                rectTrans = transform as RectTransform;
            }
            return rectTrans;
        }
    }
    void Awake()
    {
    }
    /// <summary>
    /// Returns false only on the first call, which is the one that records the originals; every
    /// later call returns true.
    /// </summary>
    bool Init()
    {
        if (!isInit)
        {
            originPos = RectTrans.localPosition;
            originScale = rectTrans.localScale;
            isInit = true;
            return false;
        }
        return true;
    }
    public void DoKill()
    {
        RectTrans.DOKill();
    }
    public void ReadyScale()
    {
        Init();
        RectTrans.localScale = Vector3.zero;
    }
    public void ReadyScaleX()
    {
        Init();
    }
    public void ReadyScaleY()
    {
        Init();
        RectTrans.localScale = new Vector3(RectTrans.localScale.x, 0, RectTrans.localScale.z);
    }
    public void ReadyX(float offset)
    {
        // Because Init returns true after its first call, the offset is applied only the first
        // time ReadyX runs.
        if (Init())
        {
            return;
        }
        RectTrans.localPosition = new Vector2(originPos.x + offset, originPos.y);
    }
    public void ReadyY()
    {
    }
    public Tweener FlyInX(float duration)
    {
        return RectTrans.DOLocalMoveX(originPos.x, duration).SetEase(Ease.OutBack);
    }
    public Tweener BtnTween()
    {
        return RectTrans.DOScale(Vector3.one, 0.2f);
    }
    /// <summary>
    /// Stops running tweens and snaps straight to the recorded pose.
    /// </summary>
    public void Skip()
    {
        RectTrans.DOKill();
        RectTrans.localPosition = originPos;
        RectTrans.localScale = originScale;
    }
    /// <summary>
    /// Starts at 10x scale at (150, -200) and hidden. It becomes visible when the scale tween
    /// plays, then scales and moves to the origin in parallel over 0.3 s. PrependInterval delays
    /// the whole sequence, so it ends at delay + 0.3 s.
    /// </summary>
    public Sequence StampAni(float delay = 0)
    {
        RectTrans.localScale = new Vector3(10, 10, 0);
        RectTrans.localPosition = new Vector3(150, -200, 0);
        rectTrans.Visible(false);
        Sequence s = DOTween.Sequence();
        s.Append(RectTrans.DOScale(Vector3.one, 0.3f).SetEase(Ease.Linear).OnPlay(() => rectTrans.Visible(true)));
        s.Insert(0f, RectTrans.DOLocalMove(Vector3.zero, 0.3f).SetEase(Ease.OutBack));
        s.PrependInterval(delay);
        return s;
    }
}
