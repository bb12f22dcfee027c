/*
 * Shows reward icons at a given position: the icon list is synced to the rewards from ItemPrefab,
 * then Rect is moved there.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardPreview : MonoBehaviour
{
    public GameObject ItemPrefab;

    public RectTransform Rect;

    private List<uGUICommonIcon> Rewards = new List<uGUICommonIcon>();

    public void ShowReward(List<RewardLocalBase> rewards, Vector3 postion)
    {
        uGUIPlayTool.SyncDynamicScrList(Rewards, rewards, ItemPrefab);
        Rect.position = postion;
    }
}
