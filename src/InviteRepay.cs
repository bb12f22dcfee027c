/*
 * Runs the binding-code panel. OK strips spaces from the typed code and sends message 6302 if only
 * digits remain, otherwise it shows an error tip. Close and RepayOk hide the panel, and Init fills
 * two reward icons.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Text.RegularExpressions;

public class InviteRepay : MonoBehaviour
{

    /// <summary>
    /// 绑定码
    /// 
    /// </summary>
    public InputField InputCode;
    public Text Content;
    public SingleUIResponse CloseBtn;
    public SingleUIResponse OkBtn;

    public uGUICommonIcon[] Rewards;

    private string IdRegex = "^[0-9]*$";
 

	// Use this for initialization
	void Start () {
        OkBtn.AddEvent(() =>
        {
            // Example: "12 34" becomes "1234" and passes. An empty field also passes, since the
            // pattern allows zero digits.
            string input = InputCode.text.Replace(" ", string.Empty);
            if(CheckInput(input))
                Message_InvitationFriend.SendMessageInvite(6302, input);
            else
                GameManager.DynamicWin.ShowTips(ConfigDataModel.getInstance().GetBpWordById("tip_ApplyInputEro"));
        }, EventTriggerType.PointerClick);
        CloseBtn.AddEvent(() =>
        {
            gameObject.SetActive(false);
        }, EventTriggerType.PointerClick);

        Content.text = ConfigDataModel.getInstance().GetBpWordById("tip_invite_rule_6");
	}

    void OnEnable() {
    }

    void OnDisable() {
    }

    public void Init(List<RewardLocalBase> list) {
        // Expects at least two entries in both list and Rewards.
        for (int i = 0; i < 2; i++)
        {
            Rewards[i].ShowIcon(list[i]);
        }      
    }
    public void RepayOk() {
        gameObject.SetActive(false);
    }

    public bool CheckInput(string str) {
        return Regex.IsMatch(str, IdRegex);
    }

}
