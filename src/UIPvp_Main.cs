/*
 * PVP entry screen. Initialize runs only once because of mInit. Each OnImplent fills the two entry
 * items from the first two price infos. OnPvpEnter is the items' click target: with enough of the
 * resource, it stores that resource's code and pushes the race-prepare screen with a PVP origin;
 * otherwise it does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPvp_Main : UIScriptModule {

	public UIPvp_MainItem fstItem;
	public UIPvp_MainItem scdItem;
	public Text fightTxt;

	protected override void Initialize (UIScriptBase script)
	{
		if(mInit)
		{
			return;
		}
		mInit = true;
		base.Initialize (script);

		fightTxt.text = GetLangConstant(LanguageConstantType.tip_PvpTittle);
	}

	/// <summary>
	/// Overridden with an empty body, so the base OnUpdate body is not run.
	/// </summary>
	public override void OnUpdate (UIScriptBase script)
	{
	}

	public override void OnImplent(UIScriptBase script)
	{
		base.OnImplent(script);
        CloseButtonToIdle();
		// Needs at least two entries, one for each item.
		PVPPriceInfo[] infos = GameManager._Player.GetPvpPrice();
		fstItem.SetContent(infos[0], this);
		scdItem.SetContent(infos[1], this);
        ShowButtonEffect();
    }

    public void OnPvpEnter(int resType, int num)
	{
		if(ResourceManager.HaveEnoughRes((ResType)resType, num))
		{
			int onceResCode = ResourceManager.GetResCode(resType);
			GameManager._Player.SetPvpEnterCode(onceResCode);
			LuaCavManager.PushCavNode(UIRootType.RacePrepare, RaceOriginType.Pvp);
		}
	}
}
