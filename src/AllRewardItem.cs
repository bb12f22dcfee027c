/*
 * Fills one cumulative sign-in reward row: the reward id and count are joined into an "id_count"
 * string, resolved to an icon, and shown beside a condition line that embeds the target count in
 * red.
 */
using JalraVio;
using UnityEngine;
using UnityEngine.UI;

public class AllRewardItem : UIScriptItem, IItems<GalleTec.TotalSignInReward>
{
    public uGUICommonIcon reward_Icon;
    public Text description_Text;
    public Text condition_Text;
    private string descriptionBase;

    public void Init(GalleTec.TotalSignInReward info, int index, object[] objs)
    {
        string itemStr = info.id + "_" + info.reward_Count;
        RewardItem rewardItem = new RewardItem(itemStr);
        RewardLocalBase rewardBase = ResourceManager.PackRewardBasePara(rewardItem);
        reward_Icon.ShowIcon(rewardBase);
        // Appends the count to the prefab text, so a reused item shows only one " xN" suffix.
        if (descriptionBase == null)
        {
            descriptionBase = description_Text.text;
        }
        description_Text.text = descriptionBase + " x" + info.reward_Count;
        // The localized template takes the red-tagged target count as its only format argument, so
        // a target of 7 is inserted as "<color=#FF0000>7</color>".
        string conditionStr = string.Format(ExtensionFunction.GetLanguage("invite_title_42"), "<color=#FF0000>" + info.target_Count + "</color>");
        condition_Text.text = conditionStr;
    }
}
