/*
 * A popup panel that fills its labels with localized strings and closes itself through
 * LuaCavManager when close is clicked. On confirm it sends the entered code with Message_Quest. If
 * the code is empty, it shows a two-second tip instead of sending.
 */
using DrabeNex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIPopInvtCode : UIScriptBase
{
	public Text codeText;

	public SingleUIResponse confirm;

	public SingleUIResponse close;

	public Text codeTittle;

	public Text codeTip;

	public Text inputCodeHelper;

	public Text confirmTxt;

	protected override void Awake()
	{
		this.close.AddEvent(delegate
		{
			LuaCavManager.PopCavNode(UIRootType.PopInvtCode, null);
		}, EventTriggerType.PointerClick);
		this.confirmTxt.text = this.GetLangConstant(LanguageConstantType.btn_confirm);
		this.inputCodeHelper.text = this.GetLangConstant(LanguageConstantType.tip_code_input);
		this.codeTip.text = this.GetLangConstant(LanguageConstantType.tip_invt_code);
		this.codeTittle.text = this.GetLangConstant(LanguageConstantType.tip_gift_code);
		this.confirm.AddEvent(delegate
		{
			this.SubmitToSrv();
		}, EventTriggerType.PointerClick);
		base.Awake();
	}

	protected override void ImplentOnRender()
	{
		base.ImplentOnRender();
	}

	private void SubmitToSrv()
	{
		// A null or empty input is never sent. The tip text is looked up in the language table.
		if (string.IsNullOrEmpty(this.codeText.text))
		{
			GameManager.DynamicWin.ShowTips(ExtensionFunction.GetLanguage("10079"), 2f);
		}
		else
		{
			Message_Quest.SendInvtCodeMessage(this.codeText.text);
		}
	}
}
