/*
 * Drives one mall tab: Initialize binds the click to the mall's callback with this tab's
 * MallGoodType and puts the same label on the inactive and active texts, and ToggleStatus shows
 * one of the two looks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIMallTabItem : UIScriptItem
{
	public Text inTxt,AcTxt;
	public GameObject inGo, acGo;

	private SingleUIResponse inBtn;

	public void Initialize(MallGoodType gdType, UnityAction<MallGoodType> mallAction)
	{
		// Only inGo's response is bound, so clicks are handled through the unselected look.
		inBtn = inGo.GetComponent<SingleUIResponse>();
		inBtn.AddArgEvent<MallGoodType>(mallAction, gdType, UnityEngine.EventSystems.EventTriggerType.PointerClick);
		// Types without a case keep whatever label text they already had.
		switch (gdType)
		{
			case MallGoodType.Avatar:
				inTxt.text = GetLangConstant("tip_mall_av");
				AcTxt.text = GetLangConstant("tip_mall_av");
				break;
			case MallGoodType.Core:
				inTxt.text = GetLangConstant("tip_mall_core");
				AcTxt.text = GetLangConstant("tip_mall_core");
				break;
			case MallGoodType.Rabbit:
				inTxt.text = GetLangConstant("tip_mall_rabbit");
				AcTxt.text = GetLangConstant("tip_mall_rabbit");
				break;
			case MallGoodType.Suggest:
				inTxt.text = GetLangConstant("tip_mall_hot");
				AcTxt.text = GetLangConstant("tip_mall_hot");
				break;
		}

		inBtn.AddArgEvent<MallGoodType>(mallAction, gdType, UnityEngine.EventSystems.EventTriggerType.PointerClick);
	}

	public void ToggleStatus(bool isAc)
	{
		inGo.SetActive(!isAc);
		acGo.SetActive(isAc);
	}
}
