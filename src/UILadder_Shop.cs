/*
 * Runs the ladder shop page. Initialize builds one row per configured store entry, once. Each
 * OnImplent rereads the manager's inactive and locked id lists to set every row's state and shows
 * the player's carrot count. A row's purchase click returns to OnShopItemPurchase, which sends the
 * purchase message only when enough carrots are held. Opening the page also points the shared back
 * button at the rank list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UILadder_Shop : UIScriptModule
{
	public Text currScoreTxt;
	public Text currTxt, shopTittleTxt;

	public GameObject template;
	public Transform gridTrans;
	private List<GameObject> mList = new List<GameObject>();//  List item

	protected override void Initialize(UIScriptBase script)
	{
		if (mInit)
			return;
		mInit = true;

		Dictionary<int,DataLadderStore>.ValueCollection itemValues = ConfigDataModel.getInstance().GetLadderShopData();
		int count = itemValues.Count;
		// Sizes mList to count clones of template under gridTrans before the loop fills them, so
		// counter always indexes an existing row.
		uGUIPlayTool.SyncDynamicScrList(mList, template, gridTrans, count);
		int counter = 0;
		foreach (DataLadderStore chest in itemValues)
		{
			UILadder_ShopItem item = GetItem(counter);
			item.SetItemContent(chest, this, counter);
			counter++;
		}
		shopTittleTxt.text = GetLangConstant(LanguageConstantType.btn_ladder_shop);
		currTxt.text = GetLangConstant(LanguageConstantType.tip_ladder_shop);
	}

	protected override void OnEnable()
	{
	}

	private UILadder_ShopItem GetItem(int index)
	{
		return mList[index].GetComponent<UILadder_ShopItem>();
	}

	public void OnShopItemPurchase(int id)
	{
		// With too few carrots, the click does nothing and no message is sent.
		if (ResourceManager.HaveEnoughRes(ResType.Carrot, ConfigDataModel.getInstance().GetLadderShopData(id).ladderItemPrice))
		{
			Message_Rank.SendLadderShopPurchase(id);
		}
	}

	public override void OnImplent(UIScriptBase script)
	{
		base.OnImplent(script);
		// Back returns to the LIST_RANK module; the layer list puts back the default action when
		// it refreshes.
		UnityAction back = new UnityAction(() => { script.OnModuleToggle((int)LadderExcuteModule.LIST_RANK, false); });
		LuaCmdSender.SendLuaCommander(LuaCmdType.SetBackBtnCallback, back);
		//  ź═┴ą
		List<int> inactiveIds = new List<int>(LadderInfoManager.Instance.inactiveItems);
		List<int> lockedIds = new List<int>(LadderInfoManager.Instance.lockItems);
		UILadder_ShopItem item = null;
		currScoreTxt.text = GameManager._Player.GetCarrot().ToString();
		for (int i = 0; i < mList.Count; i++)
		{
			item = GetItem(i);
			ShopItemStatusType statusType = ShopItemStatusType.Active;
			if (inactiveIds.Contains(item.shopId))
			{
				inactiveIds.Remove(item.shopId);
				statusType = ShopItemStatusType.Inactive;
			}
			else if (lockedIds.Contains(item.shopId))
			{
				lockedIds.Remove(item.shopId);
				statusType = ShopItemStatusType.Locked;
				item.SetUnlockWord();
			}
			item.RefreshItemStatus(statusType);
		}
	}
}
