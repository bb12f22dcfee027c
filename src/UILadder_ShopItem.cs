/*
 * Displays one ladder shop entry. SetItemContent binds store data and the purchase click,
 * RefreshItemStatus switches visuals among the three ShopItemStatusType states, and SetUnlockWord
 * fills the locked caption from config. Awake hides both background and name pairs until a status
 * is applied.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// RefreshItemStatus uses the numeric value as the index into itemOptionGrp, so this order must
/// match the order of the option objects.
/// </summary>
public enum ShopItemStatusType
{
	Active,
	Inactive,
	Locked
}

public class UILadder_ShopItem : UIScriptItem
{
	public uGUICommonIcon itemCommon;
	public Image itemBg1, itemBg2;
	public Text itemName1, itemName2;

	public GameObject[] itemOptionGrp = new GameObject[3];
	public Text[] optionTxtGrp = new Text[3];

	[HideInInspector]
	public int shopId;
	private int index;

	public SingleUIResponse response;

	public ButtonC self;
	public Text price;

	private void Awake()
	{
		itemBg1.gameObject.SetActive(false);
		itemName1.gameObject.SetActive(false);
		itemBg2.gameObject.SetActive(false);
		itemName2.gameObject.SetActive(false);

		optionTxtGrp[1].text = GetLangConstant(LanguageConstantType.btn_ladder_exchange);
		optionTxtGrp[2].text = GetLangConstant(LanguageConstantType.btn_ladder_exchanged);
	}

	public void SetItemContent(DataLadderStore storeDt, UILadder_Shop shopInst, int counter)
	{
		index = counter;
		itemCommon.ShowIcon(storeDt.itemBase);
		itemName1.text = ResourceManager.GetBpRewardDesc((int)storeDt.itemBase.type, storeDt.itemBase.rewardId).name;
		itemName2.text = itemName1.text;
		shopId = storeDt.ladderStoreId;
		// Binds shopId as the click argument so the shop's handler knows which entry was chosen;
		// the shop calls this once per row from its guarded Initialize.
		response.AddArgEvent<int>(shopInst.OnShopItemPurchase, shopId, UnityEngine.EventSystems.EventTriggerType.PointerClick);
		price.text = storeDt.ladderItemPrice.ToString();
		// Listeners are cleared before each add, so a repeat call does not stack detail or close
		// handlers.
		self.onPointDown.RemoveAllListeners();
		self.onPointDown.AddListener(() => { OnDetailShow(storeDt); });
		self.onPointUp.RemoveAllListeners();
		self.onPointUp.AddListener(() => { GameManager.DynamicWin.CloseInfoPopModule(); });
	}

	public void RefreshItemStatus(ShopItemStatusType status)
	{
		// Active shows the second background and name pair; Inactive and Locked both use the first
		// pair.
		if (status == ShopItemStatusType.Active)
		{
			itemBg1.gameObject.SetActive(false);
			itemName1.gameObject.SetActive(false);
			itemBg2.gameObject.SetActive(true);
			itemName2.gameObject.SetActive(true);
		}
		else
		{
			itemBg1.gameObject.SetActive(true);
			itemName1.gameObject.SetActive(true);
			itemBg2.gameObject.SetActive(false);
			itemName2.gameObject.SetActive(false);
		}
		uGUIPlayTool.ToggleUnityComponent(itemOptionGrp, (int)status);
	}

	public void SetUnlockWord()
	{
		optionTxtGrp[0].text = ConfigDataModel.getInstance().GetLadderShopItem(shopId).conditionStr;
	}

	private void OnDetailShow(DataLadderStore dt)
	{
	}
}
