using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A system mail: a notice, or a mail with rewards to claim (5008); claimed rewards are shown in
/// the reward popup and the row slides out.
/// </summary>
public class MailItem3 : MailItemBase
{
    public Text Title;
    public Text Content;
    public Text TimeText;
    public GameObject NewTip;
    public uGUICommonIcon[] rewardIcons;
    public SingleUIResponse ReceiveBtn;

    public override void Init()
    {
        MailSystemInfo info = (MailSystemInfo)Info;
        Title.text = info.Title;
        Content.text = FormatContent(info.Content, info.Param).ReplaceSymbol();
        if (TimeText) TimeText.text = GameManager._Timer.GetServerDataToStr_Year(info.SendTime);
        // An unread notice sorts first (SelfSort 1) and carries the new mark.
        if (NewTip) NewTip.SetActive(info.SystemMailType == SystemMailType.Notice && info.SelfSort() > 0);

        List<RewardLocalBase> rewards = info.RewardList;
        int shown = rewardIcons == null ? 0 : Mathf.Min(rewards.Count, rewardIcons.Length);
        if (rewardIcons != null)
        {
            uGUIPlayTool.ToggleUnityComponent(rewardIcons, 0, shown);
            for (int i = 0; i < shown; i++)
            {
                rewardIcons[i].ShowIcon(rewards[i]);
            }
        }

        bool isReward = info.SystemMailType == SystemMailType.Reward;
        ReceiveBtn.Visible(isReward);
        if (isReward)
        {
            ReceiveBtn.ResetEvent(() => { Message_Mail.ReciveReward(MailId, OnRewardGot); });
        }
    }

    // The mail's parameters fill its text's {0}, {1}...; text that does not fit them stays as it is.
    static string FormatContent(string content, string[] param)
    {
        if (string.IsNullOrEmpty(content)) return string.Empty;
        if (param == null || param.Length == 0) return content;
        try
        {
            return string.Format(content, param);
        }
        catch (System.FormatException)
        {
            return content;
        }
    }

    void OnRewardGot()
    {
        List<RewardLocalBase> rewards = ((MailSystemInfo)Info).RewardList;
        if (rewards.Count > 0)
        {
            RewardLocalCollection collection = new RewardLocalCollection(rewards[0]);
            collection.GetRwdListSimple().AddRange(rewards.GetRange(1, rewards.Count - 1));
            DalsarexEventController.AddRewardInfoToPlan(collection, LanguageConstantType.tip_get_reward_6);
        }
        DeleteTween();
    }
}
