/*
 * One PVP entry. Awake sets localized labels. SetContent shows the price and reward icons and
 * binds a click to the owner's OnPvpEnter with this entry's price type and amount.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIPvp_MainItem : UIScriptItem {

	public uGUICommonIcon priceIcon;
	public SingleUIResponse response;
	public uGUICommonIcon rewardIcon;
    public Text rewardTxt;
    public Text goTxt;

    void Awake()
    {
        goTxt.text = GetLangConstant(LanguageConstantType.tip_Enter);
        rewardTxt.text = GetLangConstant(LanguageConstantType.tip_champion);
    }

	public void SetContent(PVPPriceInfo info, UIPvp_Main script)
	{
		priceIcon.ShowIcon(info.priceType, info.priceNum, false);
		rewardIcon.ShowIcon(info.rewardType, info.rewardNum);
		// The lambda captures info and script, so each click uses the values from the latest
		// SetContent.
		response.ResetEvent(()=>{
			script.OnPvpEnter(info.priceType, info.priceNum);
		}, EventTriggerType.PointerClick);
	}
}
