/*
 * One item of a Lua-driven scroll list. It gathers its '_'-prefixed children for Lua lookup,
 * slides its first child in with a DOTween tween, and changes its LayoutElement preferred size so
 * the surrounding layout can rearrange it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LuaUIScrNode : LuaUIWidget
{
    private Tween nodeFadeInDesire;

    /// <summary>
    /// 是否初始化就执行Lua获取成员
    /// </summary>
    public bool autoInit;

    private LayoutElement layoutEle;
    private RectTransform firstChildNode;
    public void Awake()
    {
        // With autoInit, Initialize runs in Awake; otherwise the owner calls it, as
        // LuaUIScroll.InsertItem does.
        layoutEle = GetComponent<LayoutElement>();
        if (autoInit)
        {
            Initialize();
        }
    }

    public void Initialize()
    {
        this.collectArgs<LuaUIObject>('_', false);
        // The first child is what the fade-in moves, so Initialize throws if the node has no
        // children.
        firstChildNode = transform.GetChild(0) as RectTransform;
    }

    /// <summary>
    /// Returns null for unknown names instead of throwing.
    /// </summary>
    public Object GetObj(string str)
    {
        if (args.ContainsKey(str))
        {
            return args[str];
        }
        return null;
    }

    public void ShowFadeInEffect(float originPos, float timeDelay, int easeType, float duration)
    {
        // The first child jumps to (originPos, 0) and tweens back to the origin, so originPos -300
        // slides it in from the left. A delay is set only when timeDelay is positive.
        firstChildNode.anchoredPosition = new Vector2(originPos, 0);
        nodeFadeInDesire = firstChildNode.DOAnchorPos(Vector3.zero, duration);
        if (timeDelay > 0)
        {
            nodeFadeInDesire.SetDelay(timeDelay);
        }
        // Unscaled update keeps the slide playing while the game is paused; easeType is cast
        // straight to DOTween's Ease.
        nodeFadeInDesire.SetUpdate(true);
        nodeFadeInDesire.SetEase((Ease)easeType);
    }

    /// <summary>
    /// 动态设置 LayoutElement 的 Preferred 为了实现动态排序效果
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    public void SetLayoutElementRect(float width, float height)
    {
        // Each axis is written only when its value differs, so an unchanged width or height leaves
        // that property alone.
        if (layoutEle.preferredWidth != width)
        {
            layoutEle.preferredWidth = width;
        }
        if (layoutEle.preferredHeight != height)
        {
            layoutEle.preferredHeight = height;
        }
    }

    public void SetLayoutElementWidth(float width)
    {
        if (layoutEle.preferredWidth != width)
        {
            layoutEle.preferredWidth = width;
        }
    }

    public void SetLayoutElementHeight(float height)
    {
        if (layoutEle.preferredHeight != height)
        {
            layoutEle.preferredHeight = height;
        }
    }
}
