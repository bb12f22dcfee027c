/*
 * Gives Lua a general handle on a UI element: event binding, tweened animation, Animator and
 * legacy Animation playback, child lookup and positioning. Input handlers and tweens are delegated
 * to a SingleUIResponse and a GrahpicAniSettle, each found on the same object or added there by
 * GetWidget on first use. Lua callbacks are wrapped in closures that call OnLua with any extra
 * arguments captured when the event is bound. Integer codes from Lua are cast straight to
 * EventTriggerType, and evtSetType 0 adds a handler while any other value resets.
 */
using DG.Tweening;
using iLua;
using DrabeNex;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class LuaUIObject : LuaUIBase
{
    /// <summary>
    /// Button 响应
    /// </summary>
    private SingleUIResponse mResponse;

    /// <summary>
    /// Resolved lazily, so the response component is only added to objects that bind events;
    /// Unity's boolean test also treats a destroyed component as missing and fetches it again.
    /// </summary>
    protected SingleUIResponse MResponse
    {
        get
        {
            if (!mResponse)
            {
                mResponse = this.GetWidget<SingleUIResponse>();
            }
            return mResponse;
        }
    }

    private GrahpicAniSettle mSettle;
    protected GrahpicAniSettle MSettle
    {
        get
        {
            if (!mSettle)
            {
                mSettle = this.GetWidget<GrahpicAniSettle>();
            }
            return mSettle;
        }
    }

    public void SetAnchoredPosition(int type, float pos)
    {
        if (RectTrans == null)
        {
            return;
        }
        // Type 1 replaces x and any other value replaces y, so SetAnchoredPosition(2, 50) on
        // (10,20) gives (10,50).
        if (type == 1)
        {
            RectTrans.anchoredPosition = new Vector2(pos, RectTrans.anchoredPosition.y);
        }
        else
        {
            RectTrans.anchoredPosition = new Vector2(RectTrans.anchoredPosition.x, pos);
        }
    }

    public void AddBtnEvent(int evtTypeNum, int evtSetType, object luaFunc)
    {
        // The cast is not checked, so Lua must pass EventTriggerType values, such as 4 for
        // PointerClick.
        EventTriggerType evtType = (EventTriggerType)evtTypeNum;
        if (evtSetType == 0)
        {
            // Adding keeps existing handlers; the other branch hands the new closure to ResetEvent
            // instead.
            MResponse.AddEvent(() => { OnLua(luaFunc); }, evtType);
        }
        else
        {
            MResponse.ResetEvent(() => { OnLua(luaFunc); }, evtType);
        }
    }

    //evtSetType: 0、Add   1、Reset
    public void AddBtnEventToCsharp(int evtTypeNum, int evtSetType, object csharpFunc)
    {
        // A csharpFunc that is not a UnityAction becomes null through the as-cast, and that null
        // is passed on to the response.
        UnityAction action = csharpFunc as UnityAction;
        EventTriggerType evtType = (EventTriggerType)evtTypeNum;
        if (evtSetType == 0)
        {
            MResponse.AddEvent(action, evtType);
        }
        else
        {
            MResponse.ResetEvent(action, evtType);
        }
    }

    public void AddBtnLongResponseEvt(float timeDelay, object luaOpen, object luaClose)
    {
        // Hands a pair of Lua callbacks and the delay to the response's long-press handling; only
        // the overload below gives the open callback an argument.
        MResponse.SetLongResponseEvt(timeDelay, () => { OnLua(luaOpen); }, () => { OnLua(luaClose); });
    }

    public void AddBtnLongResponseEvt(float timeDelay, object luaOpen, object openArg, object luaClose)
    {
        MResponse.SetLongResponseEvt(timeDelay, () => { OnLua(luaOpen, openArg); }, () => { OnLua(luaClose); });
    }

    public void AddBtnEvent(int evtTypeNum, int evtSetType, object luaFunc, object arg)
    {
        EventTriggerType evtType = (EventTriggerType)evtTypeNum;
        if (evtSetType == 0)
        {
            MResponse.AddEvent(() => { OnLua(luaFunc, arg); }, evtType);
        }
        else
        {
            MResponse.ResetEvent(() => { OnLua(luaFunc, arg); }, evtType);
        }
    }

    public void AddBtnEvent(int evtTypeNum, int evtSetType, object luaFunc, object arg1, object arg2)
    {
        EventTriggerType evtType = (EventTriggerType)evtTypeNum;
        if (evtSetType == 0)
        {
            MResponse.AddEvent(() => { OnLua(luaFunc, arg1, arg2); }, evtType);
        }
        else
        {
            MResponse.ResetEvent(() => { OnLua(luaFunc, arg1, arg2); }, evtType);
        }
    }

    /// <summary>
    /// Overload for C# callers that pass the enum and a delegate directly instead of Lua values.
    /// </summary>
    public void AddBtnEvent(EventTriggerType evtType, int evtSetType, UnityAction callback)
    {
        if (evtSetType == 0)//0、Add   1、Reset
        {
            MResponse.AddEvent(callback, evtType);
        }
        else
        {
            MResponse.ResetEvent(callback, evtType);
        }
    }

    /// <summary>
    /// Returns the existing T or adds one, so callers do not get null, and repeated calls on an
    /// object that already has T reuse it.
    /// </summary>
    protected T GetWidget<T>() where T : MonoBehaviour
    {
        T behaviour = GetComponent<T>();
        if (behaviour == null)
        {
            behaviour = gameObject.AddComponent<T>();
        }
        return behaviour;
    }

    public void SendMessage(string method, object para)
    {
        // GameObject.SendMessage requires a receiver here and logs an error when none handles the
        // method; SendMessageWithoutRcver drops that requirement.
        gameObject.SendMessage(method, para);
    }

    public void SendMessage(string method)
    {
        gameObject.SendMessage(method);
    }

    public void SendMessageWithoutRcver(string method)
    {
        gameObject.SendMessage(method, SendMessageOptions.DontRequireReceiver);
    }

    public void SetScale2D(float value)
    {
        // z stays 1 so only the 2D size changes; a value of 0.5 gives (0.5, 0.5, 1).
        RectTrans.localScale = new Vector3(value, value, 1f);
    }

    public void SetEulerAngles(Vector3 vec3)
    {
        // Sets the world-space rotation, not the local one.
        RectTrans.eulerAngles = vec3;
    }


    /// <summary>
    /// 如果感到无聊可自行修改为Animator
    /// </summary>
    /// <param name="ani"></param>
    public void PlayAnimation(string ani)
    {
        Animation mAni = GetComponent<Animation>();
        // A null or empty name plays the legacy Animation's default clip; otherwise the named clip
        // is played.
        if (string.IsNullOrEmpty(ani))
        {
            mAni.Play();
        }
        else
        {
            mAni.Play(ani);
        }
    }

    #region GraphicSettle DOTween API
    /// <summary>
    /// 只是用来测试，实际是通过预设IV动画播放
    /// </summary>
    /// <param name="target"></param>
    /// <param name="duration"></param>
    public void DoTweenScaler(Vector3 target, float duration)
    {
        MSettle.DoTweenerScaleAni(target, duration);
    }

    public void DoTweenRocation(Vector3 target, float duration)
    {
        MSettle.DoTweenRocationAni(target, duration);
    }

    public void DoTweenColorAni(Color target, float duration, object luaFunc)
    {
        // When the colour tween finishes, Lua is called back with this object as its argument.
        MSettle.DoTweenColorAni(target, 0, duration, () => { LuaCmdSender.OnLua(luaFunc, this); });
    }

    /// <summary>
    /// 只是用来测试，实际是通过预设IV动画播放
    /// </summary>
    /// <param name="target"></param>
    /// <param name="duration"></param>
    /// <param name="loopLmt"></param>
    /// <param name="loopType"></param>
    /// <param name="esType"></param>
    public void DoTweenRocation(Vector3 target, float duration, int loopLmt, int loopType, int esType)
    {
        // Loop count, loop type and ease arrive as integers from Lua and are passed through
        // unchanged.
        MSettle.DoTweenRocationAni(target, 0, duration, loopLmt, loopType, esType);
    }

    public void DoTweenFade(float target, float duration)
    {
        MSettle.DoTweenFadeAni(target, 0, duration);
    }

    public void DoTweenFade(float target, float duration, object onLua)
    {
        // Unlike DoTweenColorAni, the finishing Lua callback here receives no argument.
        MSettle.DoTweenFadeAni(target, 0, duration, () => { LuaCmdSender.OnLua(onLua); });
    }

    public void DoAnchoredPosX(float pos, float duration, int easeType)
    {
        MSettle.DoAnchoredPosX(pos, duration, easeType);
    }

    public void DoAnchoredPosY(float pos, float duration, int easeType)
    {
        MSettle.DoAnchoredPosY(pos, duration, easeType);
    }

    public void DoAnchoredPos(Vector2 pos, float duration, int easeType)
    {
        MSettle.DoAnchoredPos(pos, duration, easeType);
    }

    public void KillAni()
    {
        // Uses GetWidget directly, so on an object without GrahpicAniSettle one is added before
        // Kill is called.
        this.GetWidget<GrahpicAniSettle>().Kill();
    }
    #endregion

    #region 预设播放动画API
    public void PlayAni(bool show)
    {
        // Enabling or disabling the Animator starts or freezes it; objects without an Animator are
        // ignored.
        Animator mAni = GetComponent<Animator>();
        if (mAni)
        {
            mAni.enabled = show;
        }
    }

    public void PlayAniWithName(string aniName)
    {
        Animator mAni = GetComponent<Animator>();
        if (mAni)
        {
            mAni.Play(aniName);
        }
    }

    public void PlayAni(int index = 0)
    {
        Animator mAni = GetComponent<Animator>();
        if (mAni)
        {
            // Animator.Play with an int treats the value as a state name hash, so index is passed
            // as that hash.
            mAni.Play(index);
        }
    }

    #endregion

    #region Transform.FindChild 相关的接口

    /// <summary>
    /// Tries the name or slash path directly under this object, then under each child in child
    /// order, returning the first hit; null results when nothing matches or when the found
    /// transform has no LuaUIWidget.
    /// </summary>
    public LuaUIWidget GetChild(string name)
    {
        Transform curr = transform.FindChild(name);
        if (curr != null)
        {
            LuaUIWidget result = curr.GetComponent<LuaUIWidget>();
            return result;
        }
        else
        {
            for (int i = 0; i < transform.childCount; ++i)
            {
                curr = transform.GetChild(i).FindChild(name);
                if (curr != null)
                {

                    return curr.GetComponent<LuaUIWidget>();
                }
            }
            return null;
        }
    }

    /// <summary>
    /// 选择显示起始和结束锚点之间的单位
    /// </summary>
    /// <param name="startIndex"></param>
    /// <param name="endIndex"></param>
    public void ActiveChildren(int startIndex, int endIndex)
    {
        // Bounds are inclusive child indices, so (1,3) on five children shows 1, 2 and 3 and hides
        // 0 and 4; a start greater than the end hides all.
        for (int i = 0; i < transform.childCount; ++i)
        {
            ExtensionFunction.Visible(transform.GetChild(i), i >= startIndex && i <= endIndex);
        }
    }

    public void SetPosition(LuaUIObject target)
    {
        // Siblings share one coordinate space, so copying localPosition is enough; otherwise the
        // world position is copied. Two root objects also count as siblings, since both parents
        // are null.
        if (object.ReferenceEquals(transform.parent, target.transform.parent))
        {
            transform.localPosition = target.transform.localPosition;
        }
        else
        {
            transform.position = target.transform.position;
        }
    }

    public void SetPosition(LuaUIObject target, Vector3 offset)
    {
        if (object.ReferenceEquals(transform.parent, target.transform.parent))
        {
            transform.localPosition = target.transform.localPosition + offset;
        }
        else
        {
            // This turns the target's local position plus the offset into a world point through
            // the target's parent, if it has one.
            Transform targetParent = target.transform.parent;
            // A root-level target's local position already is its world position, so it is used as
            // it is.
            transform.position = targetParent != null
                ? targetParent.TransformPoint(target.transform.localPosition + offset)
                : target.transform.localPosition + offset;
        }
    }

    /// <summary>
    /// Despite the name, this returns the world position, not localPosition.
    /// </summary>
    public Vector3 LocPos
    {
        get
        {
            return transform.position;
        }
    }
    #endregion
}
