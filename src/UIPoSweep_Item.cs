/*
 * Shows one sweep result row: sets its title, turns on as many reward icons as the collection has
 * rewards, and fills each in order.
 */
using System;
using UnityEngine.UI;

public class UIPoSweep_Item : UIScriptItem
{
    public Text tittle;
    public uGUICommonIcon[]
        rewardIcons;
    public void SetContent(RewardLocalCollection collection, string str)
    {
        tittle.text = str;
        var list = collection.GetRwdList();
        uGUIPlayTool.ToggleUnityComponent(rewardIcons, 0, list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            rewardIcons[i].ShowIcon(list[i]);
        }
    }
}
