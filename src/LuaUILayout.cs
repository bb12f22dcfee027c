/*
 * Wraps a horizontal or vertical layout group whose children are LuaUIObject items that Lua sets
 * by count. A static layout collects its existing children once and toggles them by count, while a
 * dynamic one clones the child named element to match the count. Init runs lazily from the public
 * methods, so isDynamic must be set before the first call.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LuaUILayout : LuaUIWidget
{
    private HorizontalOrVerticalLayoutGroup mLayoutGroup;

    /// <summary>
    /// Prefab克隆体对象
    /// </summary>
    private GameObject mElement;
    /// <summary>
    /// -1 ensures that the first SetLayoutCount on a dynamic layout always syncs, even for a count
    /// of zero.
    /// </summary>
    private int mLastLayoutLength = -1;

    private List<LuaUIObject> mLayoutList;

    /// <summary>
    /// 布局是否是动态的， 如果是动态的，会先清空子节点。Lua重新Add Child
    /// </summary>
    [HideInInspector]
    public bool isDynamic;

    private bool initialize = false;

    /// <summary>
    /// Runs once; a later change to isDynamic has no effect because the element or the children are
    /// already captured.
    /// </summary>
    private void Init()
    {
        if (initialize)
        {
            return;
        }
        initialize = true;
        mLayoutList = new List<LuaUIObject>();
        mLayoutGroup = GetComponent<HorizontalOrVerticalLayoutGroup>();
        if (isDynamic)
        {
            mElement = transform.FindChild("element").gameObject;
        }
        else
        {
            CollectChildren();
        }
    }

    public void SetLayoutCount(int count)
    {
        Init();
        // Dynamic layouts resync only when the count changes, so calling with 5 twice syncs once;
        // static layouts toggle on every call.
        if (isDynamic && mLastLayoutLength != count)
        {
            uGUIPlayTool.SyncDynamicLayoutList<LuaUIObject>(this.mLayoutList, mElement, base.transform, count);
            mLastLayoutLength = count;
        }
        if (!isDynamic)
        {
            uGUIPlayTool.ToggleUnityComponent(mLayoutList, 0, count);
        }
    }

    private void CollectChildren()
    {
        mLayoutList.Clear();
        for (int i = 0; i < transform.childCount; ++i)
        {
            // A child without LuaUIObject is stored as null, so list index still equals child
            // index.
            mLayoutList.Add(transform.GetChild(i).GetComponent<LuaUIObject>());
        }
    }

    public LuaUIObject GetElement(int slot)
    {
        // Throws for a slot outside the list.
        Init();
        return mLayoutList[slot];
    }
}
