/*
 * Represents a panel inside a Lua canvas. At Start it picks its animation controller, drops the
 * first character of its name, and walks its whole hierarchy to register each child whose name
 * starts with 'w' under that name minus the prefix. It then sorts the effect buttons found on the
 * way and calls the Lua function On<name>Init. RenderView plays the chosen open or close animation
 * and then calls OnShow, deferred in optimize mode. The sorted effect button list backs the
 * staggered button animations and their idle and normal resets.
 */
using DG.Tweening;
using iLua;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class LuaUIPanel : LuaUIBase
{
    [HideInInspector]
    public float buttonDeltaTime = 0.15f;

    private Vector3 startPoint;
    private List<WidgetEffectDesire> effectBtnList = new List<WidgetEffectDesire>();
    private RabbitCanvasAniController rabbitAniCtrler;

    /// <summary>
    /// 颜色淡入淡出的动画方式
    /// </summary>
    protected PanelAnimatorDesire normalFadeAni;

    public PanelAnimatorType animatorType;

    /// <summary>
    /// 以下属性为优化模式，用于降低刚打开界面的单针卡顿
    /// 制定规则：
    /// 1.界面打开的时候除了面板自身也不能显示任何复杂的控件
    /// 2.如果1无法实现，需要将可能显示复杂的控件单独打开为Panel。
    /// 这个涉及到工作量
    /// </summary>
    public bool optimize = false;

    /// <summary>
    /// The pending deferred OnShow, kept so that a newer RenderView call can stop it.
    /// </summary>
    private Coroutine onShowCoroutine;

    protected override void Initialize()
    {
        // Drops the first character, so a transform named pBag yields Bag; a one-character name
        // gives an empty string, and an empty name throws.
        name = transform.name.Substring(1, transform.name.Length - 1);
    }

    /// <summary>
    /// Depth first over the whole subtree: matching children are registered and still searched, so
    /// nested prefixed children are found too. A duplicate name only logs a warning, and the later
    /// child in traversal order wins. Matches without LuaUIObject are stored as null, and an empty
    /// child name throws on the first-character check.
    /// </summary>
    private void CollectPanelArg(Transform parent, char affix)
    {
        for (int i = 0; i < parent.childCount; ++i)
        {
            Transform child = parent.GetChild(i);

            Dictionary<string, UnityEngine.Object> dict = this.args;
            if (child.name[0] == affix)
            {
                string childName = child.name.Substring(1, child.name.Length - 1);

                if (dict.ContainsKey(childName))
                {
                    DebugUtils.WLog("Exist Argument Name: " + childName);
                }

                LuaUIObject lo = child.gameObject.GetComponent<LuaUIObject>();
                // Only LuaUIObjects tagged effectBtn join the effect list; the entry is null when
                // the object has no WidgetEffectDesire.
                if (lo != null && lo.tag == "effectBtn")
                {
                    effectBtnList.Add(lo.GetComponent<WidgetEffectDesire>());
                }

                dict[childName] = lo;
            }
            this.CollectPanelArg(child, affix);
        }
    }

    public override void Start()
    {
        if (animatorType == PanelAnimatorType.RabbitFade)
        {
            // RabbitFade looks for its controller in the parents, NormalFade on this object; other
            // types leave both null, and RenderView then plays no animation.
            rabbitAniCtrler = uGUIPlayTool.FindInParents<RabbitCanvasAniController>(gameObject);
        }
        else if (animatorType == PanelAnimatorType.NormalFade)
        {
            normalFadeAni = GetComponent<PanelAnimatorDesire>();
        }
        Initialize();
        CollectPanelArg(this.transform, 'w');

        //排序效果按钮表
        this.effectBtnList.Sort(delegate (WidgetEffectDesire font, WidgetEffectDesire behind)
        {
            if (font == null || behind == null)
            {
                return -1;
            }
            return font.sortingOrder - behind.sortingOrder;
        });
        // A panel named Bag calls OnBagInit; para is passed through an as-cast to string, so a
        // non-string para arrives as null.
        LuaUnityInteraction.func(String.Format("On{0}Init", this.name), this.para as String);
    }

    public override bool RenderView
    {
        get
        {
            return base.RenderView;
        }
        set
        {
            switch (animatorType)
            {
                case PanelAnimatorType.None:
                    // Without a RectTransform the object is reset to its parent's origin whether
                    // it is shown or hidden.
                    if (RectTrans)
                    {
                        RectTrans.anchoredPosition = value ? Vector2.zero : GlobalConstant.AnchoredHidenPosition;
                    }
                    else
                    {
                        transform.localPosition = Vector3.zero;
                    }
                    break;
                case PanelAnimatorType.RabbitFade:
                    if (rabbitAniCtrler != null)
                    {
                        if (value)
                        {
                            rabbitAniCtrler.OpenPanel(this);
                        }
                        else
                        {
                            rabbitAniCtrler.ClosePanel(this, false);
                        }
                    }
                    break;
                case PanelAnimatorType.NormalFade:
                    if (normalFadeAni != null)
                    {
                        if (value)
                        {
                            normalFadeAni.OpenPanel();
                        }
                        else
                        {
                            normalFadeAni.ClosePanel();
                        }
                    }
                    break;
            }

            // In optimize mode OnShow is delayed by 0.01 seconds; a newer call stops any pending
            // one, so only the latest show or hide is applied.
            if (optimize)
            {
                if (onShowCoroutine != null)
                {
                    StopCoroutine(onShowCoroutine);
                }
                onShowCoroutine = StartCoroutine(IeOnShow(value));
            }
            else
            {
                OnShow(value);
            }
        }
    }

    IEnumerator IeOnShow(bool show)
    {
        // WaitForSeconds uses scaled time, so with Time.timeScale at 0 the deferred OnShow waits
        // until time resumes.
        yield return new WaitForSeconds(0.01f);
        OnShow(show);
    }

    #region 界面主按钮动画播放
    public void ShowButtonEffect(float delay)
    {
        StartCoroutine(YiledButtonEffect(delay));
    }

    public void CloseButtonToIdle()
    {
        for (int i = 0; i < effectBtnList.Count; ++i)
        {
            // Only active buttons get the message, and a button without a SetToIdle handler is
            // skipped silently.
            if (effectBtnList[i].gameObject.activeSelf)
            {
                effectBtnList[i].SendMessage("SetToIdle", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public void SetButtonToNormal()
    {
        for (int i = 0; i < effectBtnList.Count; ++i)
        {
            if (effectBtnList[i].gameObject.activeSelf)
            {
                effectBtnList[i].SendMessage("SetToNormal", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    IEnumerator YiledButtonEffect(float delay)
    {
        yield return new WaitForSeconds(delay);
        // The delay restarts at zero whenever a higher sortingGroup is reached and grows only for
        // active buttons. With 0.15, group 0 buttons get 0 and 0.15, then group 1 buttons get 0
        // and 0.15 again; an inactive button takes no slot.
        float animatorDelay = 0;
        int nowEffectGroup = -1;
        for (int i = 0; i < effectBtnList.Count; ++i)
        {
            if (nowEffectGroup < effectBtnList[i].sortingGroup)
            {
                nowEffectGroup = effectBtnList[i].sortingGroup;
                animatorDelay = 0;
            }
            if (effectBtnList[i].gameObject.activeSelf)
            {
                effectBtnList[i].SendMessage("SetToEffect", animatorDelay, SendMessageOptions.DontRequireReceiver);
                animatorDelay += buttonDeltaTime;
            }
        }
    }
    #endregion

    /// <summary>
    /// 给按钮增加点击后播放动画的效果。然后增加一个Lua函数回调
    /// </summary>
    /// <param name="luaFunc"></param>
    public void AddBtnEvent(Transform trans, object luaFunc)
    {
        // Reuses or adds a SingleUIResponse on the given transform and binds the Lua function to
        // pointer clicks.
        SingleUIResponse response = trans.GetComponent<SingleUIResponse>();
        if (!response)
        {
            response = trans.gameObject.AddComponent<SingleUIResponse>();
        }
        response.AddEvent(() => { OnLua(luaFunc); }, UnityEngine.EventSystems.EventTriggerType.PointerClick);
    }
}
