using UnityEngine;
using DG.Tweening;

/// <summary>
/// 加载界面【聚合】cs
/// </summary>
public class UIDynamicMsg_Loading : UGUIBase
{
    /// <summary>
    /// 第一层转圈
    /// </summary>
    public GameObject firstLayer;
    /// <summary>
    /// 第二层转圈
    /// </summary>
    public GameObject secondLayer;

    /// <summary>
    /// 第一层
    /// </summary>
    /// <param name="vis"></param>
    public void DisplayFirstLayer(bool vis)
    {
        // Setting or clearing the first layer also always hides the second one.
        uGUIPlayTool.ToggleVisible(firstLayer, vis);
        uGUIPlayTool.ToggleVisible(secondLayer, false);
    }

    /// <summary>
    /// 第二层
    /// </summary>
    /// <param name="vis"></param>
    public void DisplaySecondLayer(bool vis)
    {
        // Toggles only the second layer and leaves the first as it is.
        uGUIPlayTool.ToggleVisible(secondLayer, vis);
    }

    public void CloseLoadingModule()
    {
        uGUIPlayTool.ToggleVisible(firstLayer, false);
        uGUIPlayTool.ToggleVisible(secondLayer, false);
    }
}
