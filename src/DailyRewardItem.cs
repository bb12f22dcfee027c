/*
 * Fills one day of the daily reward list: the first entry's date is shown as month/day, and each
 * icon slot is filled from the matching reward entry.
 */
using System;
using JalraVio;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardItem : UIScriptItem, IItems<GalleTec.DailySignInReward[]>
{
    public uGUICommonIcon[] reward_Icons;
    public Text date_Text;

    private bool isFirstStart = true;

    public void Init(GalleTec.DailySignInReward[] info, int index, object[] objs)
    {
        DateTime date = DateTime.Parse(info[0].date);
        date_Text.text = date.ToString("MM/dd");
        InitItem(info);
    }

    private void InitItem(GalleTec.DailySignInReward[] info)
    {
        // The loop runs over the icon slots, not the entries, so the array must hold at least as
        // many entries as there are slots.
        for (int i = 0; i < reward_Icons.Length; i++)
        {
            string itemStr = info[i].id + "_" + info[i].reward_Count;
            RewardItem rewardItem = new RewardItem(itemStr);
            RewardLocalBase rewardBase = ResourceManager.PackRewardBasePara(rewardItem);
            reward_Icons[i].ShowIcon(rewardBase);
        }
    }
}
