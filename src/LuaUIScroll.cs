/*
 * Lets Lua drive a ScrollRect whose content is a layout group of LuaUIScrNode items cloned from a
 * child named template1. SetDynamicList sizes the list to a count, and InsertItem and DeleteNode
 * add and remove extra clones named reserve that sit right after a list item. Reserve clones are
 * destroyed before every resync or insert. The remaining methods reset scroll offsets, rect size
 * and bounds, and play a staggered slide-in over the visible nodes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class LuaUIScroll : LuaUIWidget 
{
    private ScrollRect mScr;
    private Mask mMask;
    private LayoutGroup mLayoutGrp;

    public bool haveBar;
    private GameObject mTemplate;
    private List<LuaUIScrNode> mList;
    private Transform gridTrans;

    private bool mScrInit = false;

    protected override void Initialize()
    {
        // Takes the first Mask and LayoutGroup found on this object or its children; it throws if
        // there is no layout group or no template1 child under it.
        mScr = GetComponent<ScrollRect>();
        mMask = transform.GetComponentInChildren<Mask>();
        mLayoutGrp = GetComponentInChildren<LayoutGroup>();
        mTemplate = mLayoutGrp.transform.FindChild("template1").gameObject;
        mList = new List<LuaUIScrNode>();
        gridTrans = mLayoutGrp.transform;
        mScrInit = true;
    }

    public void ResetMaskScope(int axis, float value)
    {
        // Axis 0 sets the width and axis 1 the height; any other value does nothing.
        if (axis == 0)
        {
            RectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, value);
        }
        else if (axis == 1)
        {
            RectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, value);
        }
    }

    /// <summary>
    /// 滚动信息以简单淡入淡出动画开始显示
    /// </summary>
    /// <param name="horizontalPos">水平动画开始点</param>
    /// <param name="timeDelay">时间延迟</param>
    /// <param name="deltaTime">时间间隔</param>
    /// <param name="simpleDuration">动画播放时常</param>
    /// <param name="easeType">简单动画类型</param>
    public void ShowScrollEffect(float horizontalPos, float timeDelay, float deltaTime, float simpleDuration, int easeType)
    {
        // Does nothing until Initialize has created the list.
        if (mList == null)
        {
            return;
        }
        (gridTrans as RectTransform).anchoredPosition = Vector3.zero;
        // Stops at the first hidden node, so only the leading visible run animates; each next node
        // starts deltaTime later, so a delay of 0.1 and a step of 0.05 give 0.1, 0.15, 0.2.
        for (int i = 0; i < mList.Count; ++i)
        {
            if (!mList[i].Visible)
            {
                break;
            }
            mList[i].ShowFadeInEffect(horizontalPos, timeDelay, easeType, simpleDuration);
            timeDelay += deltaTime;
        }
    }

    public void ResetHorizontal()
    {
        Vector3 pos = mScr.content.anchoredPosition;
        pos.x = 0f;
        mScr.content.anchoredPosition = pos;
    }

    /// <summary>
    /// 重置垂直滚动条位置
    /// </summary>
    public void ResetVertical()
    {
        Vector3 pos = mScr.content.anchoredPosition;
        pos.y = 0f;
        mScr.content.anchoredPosition = pos;
    }

    /// <summary>
    /// 设置垂直滚动条 index 号位置的单位
    /// </summary>
    /// <param name="index"></param>
    /// <param name="scrollViewOffset"></param>
    /// <param name="pixelOffset"></param>
    public void SetVerticalNodeUpward(int index, float scrollViewOffset, float pixelOffset)
    {

        // smallerT is the distance of the node from the content's current offset: content y 100
        // and node y -500 give 400. With an offset of 80 in a 450-high view, 480 >= 450, so the
        // content y shifts by pixelOffset; an index outside the list throws.
        Vector3 nowPos = mScr.content.anchoredPosition;
        float nodePos = mList[index].RectTrans.anchoredPosition.y;
        float smallerT = Mathf.Abs(nowPos.y + nodePos);
        if (smallerT + scrollViewOffset >= RectTrans.rect.height)
        {
            nowPos.y = nowPos.y + pixelOffset;
            mScr.content.anchoredPosition = nowPos;
        }
    }

    public void ResetOffsetMinBound(int axis, float value)
    {
        // Axis 0 sets the left offset and any other value the bottom; ResetOffsetMaxBound sets the
        // right and top in the same way.
        if (axis == 0)
        {
            RectTrans.offsetMin = new Vector2(value, RectTrans.offsetMin.y);
        }
        else
        {
            RectTrans.offsetMin = new Vector2(RectTrans.offsetMin.x, value);
        }
    }

    public void ResetOffsetMaxBound(int axis, float value)
    {
        if (axis == 0)
        {
            RectTrans.offsetMax = new Vector2(value, RectTrans.offsetMax.y);
        }
        else
        {
            RectTrans.offsetMax = new Vector2(RectTrans.offsetMax.x, value);
        }
    }

    public void SetDynamicList(int realLth)
    {
        // Initializes lazily and removes reserve clones before syncing the list to realLth.
        if (!mScrInit)
        {
            Initialize();
        }
        DeleteDetailNode();
        uGUIPlayTool.SyncDynamicScrList<LuaUIScrNode>(this.mList, mTemplate, gridTrans, realLth);
    }
    /// <summary>
    /// 克隆后点操作在所在位置正下方
    /// </summary>
    /// <param name="tmp"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public LuaUIScrNode InsertItem(object tmp, int index)
    {
        // tmp must be a LuaUIScrNode, or the as-cast yields null and the clone step fails. An
        // index of -1 or less places the clone after sibling 0. Otherwise the list index becomes
        // that node's sibling index and the clone goes right after it, so a list item at sibling 2
        // gives a clone named reserve2 at sibling 3.
        DeleteDetailNode();
        LuaUIScrNode node = tmp as LuaUIScrNode;
        GameObject obj = uGUIPlayTool.CloneSingleObject(node.gameObject, gridTrans);
        uGUIPlayTool.SetRectParentFrame(obj.transform);
        if (index > -1)
        {
            index = this.mList[index].transform.GetSiblingIndex();
        }
        index = Mathf.Max(0, index);
        obj.SetActive(true);
        obj.name = "reserve" + index.ToString();
        obj.transform.SetSiblingIndex(index + 1);
        node = obj.GetComponent<LuaUIScrNode>();
        // The clone gathers its own children for lookup before Lua receives it.
        node.Initialize();
        return node;
    }

    public void DeleteNode(int index)
    {
        // Checks the child right after the list item, clamped to the last child, and destroys it
        // only if it is a reserve clone; an item at sibling 4 checks sibling 5.
        LuaUIScrNode node = mList[index];
        index = node.transform.GetSiblingIndex();
        index = Mathf.Min(gridTrans.childCount - 1, index + 1);
        if (gridTrans.GetChild(index).name.Contains("reserve"))
        {
            GameObject.Destroy(gridTrans.GetChild(index).gameObject);
        }
    }

    public LuaUIScrNode GetNode(int index)
    {
        // An index past the end returns null; a negative index still throws.
        if (index > mList.Count - 1)
        {
            return null;
        }
        return mList[index];
    }

    private void DeleteDetailNode()
    {
        // Walks backwards and destroys every child whose name contains reserve; Object.Destroy
        // takes effect at the end of the frame, so these children still count in childCount until
        // then.
        for (int i = gridTrans.childCount - 1; i >= 0; --i)
        {
            if (gridTrans.GetChild(i).name.Contains("reserve"))
            {
                GameObject.Destroy(gridTrans.GetChild(i).gameObject);
            }
        }
    }
}
