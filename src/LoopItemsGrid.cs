/*
 * Drives a LoopScrollRect: Create clears existing cells before setting the count, while Refresh
 * and RefreshCurrent only set the count and refill from index 0.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 循环列表基类
/// </summary>
public class LoopItemsGrid : MonoBehaviour
{
    public LoopScrollRect loopScroll;

    // 创建数量
    public void Create(int totalNum)
    {
        loopScroll.ClearCells();
        // Create Item
        loopScroll.totalCount = (int)(totalNum);
        // Refil
        loopScroll.RefillCells(0);
    }

    // 刷新数量
    public void Refresh(int totalNum)
    {
        loopScroll.totalCount = (int)(totalNum);
        // Refil
        loopScroll.RefillCells(0);
    }

    // 刷新包括刷新内容
    public void RefreshCurrent()
    {
        loopScroll.RefillCells(0);
    }
}
