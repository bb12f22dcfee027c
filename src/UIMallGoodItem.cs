/*
 * Renders one mall good from its server entry and config record. SetBottomButton picks the Normal,
 * Discount or Inactive button. SetContent then sets the hot, limit, time-left and background
 * visuals and stores the entry and tab for the click handlers. Both purchase buttons reread config
 * and send the purchase message only when the player can pay. The icon buttons open the item popup
 * on a long press and close it on release.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMallGoodItem : UIScriptItem
{
	public GameObject activeBg, inactiveGBg;
	public Text itemName;
	public GameObject[] btnStatusGoGrp = new GameObject[3];
	public Text btnInactiveTxt, btnDiscountTxt1, btnDiscountTxt2;
	public Image btnDiscountIcon;
	public SingleUIResponse btnDiscount;

	public Image btnNormalIcon;
	public Text btnNormalTxt;
	public SingleUIResponse btnNormal;

	public GameObject discountGo;
	public Text discountTxt;

	public GameObject limitGo;
	public Text tipLimitWord;
	public Text tipLimitTxt;

	public GameObject timeLimitGo;
	public Text timeLimitTxt;

	public uGUICommonIcon iconCmp;

	private MallServerInfo mServerInfo;
	private MallGoodType mGoodType;

	public GameObject light,hotGo;
	public GameObject blueVipPrice;

	public SingleUIResponse iconBtn,iconBtn2;


	/// <summary>
	/// Listeners are added once per instance rather than in SetContent, so a reused row acts on the
	/// latest entry stored in mServerInfo.
	/// </summary>
	private void Awake()
	{
		btnNormal.AddEvent(OnNormalBtnClick, UnityEngine.EventSystems.EventTriggerType.PointerClick);
		btnDiscount.AddEvent(OnDiscountBtnClick, UnityEngine.EventSystems.EventTriggerType.PointerClick);
		ExtensionFunction.Visible(blueVipPrice, false);
	}

	public void SetContent(MallServerInfo serverInfo, MallGoodType goodType)
	{
		MallBtnStatusType btnState = SetBottomButton(serverInfo);
		ExtensionFunction.Visible(hotGo, serverInfo.tipType == MallGoodTipType.Hot);

		 //  Check limit
		bool flagLimit = serverInfo.limitType != MallGoodLimitType.None;
		ExtensionFunction.Visible(limitGo, flagLimit);
		if (flagLimit)
		{
			if (serverInfo.limitType == MallGoodLimitType.DaylyLimit)//  己
			{
				tipLimitWord.text = GetLangConstant("tip_mall_day_limit");
			}
			else if (serverInfo.limitType == MallGoodLimitType.OwnLimit)//  Ğ щ
			{
				tipLimitWord.text = GetLangConstant("tip_mall_own_limit");
			}
			else//  ╣Þ
			{
				tipLimitWord.text = GetLangConstant("tip_mall_limit");
			}
			// Shows the limit counter as left/right, for example 1/3.
			tipLimitTxt.text = string.Format("{0}/{1}", serverInfo.leftLmtNum, serverInfo.rightLmtNum);
		}

		DataShop mallInfo = ConfigDataModel.getInstance().GetMallInfo(serverInfo.mallId);
		iconCmp.ShowIcon(mallInfo.itemBase);
		ExtensionFunction.Visible(light, mallInfo.itemBase.type == BpRewardType.Gift);

		// Special items always get the highlight group, even when the button state is Inactive.
		bool isSpecial = mallInfo.shopItemIsSpecial == 1;
		
		iconBtn.SetLongResponseEvt(.01f, () => { ShowInfoPreview(mallInfo); }, CloseInfoTip);
		iconBtn2.SetLongResponseEvt(.01f, () => { ShowInfoPreview(mallInfo); }, CloseInfoTip);

		MallITemStatusType statusGroup = MallITemStatusType.Normal;
		if (isSpecial)
			statusGroup = MallITemStatusType.HighLight;
		else if (btnState == MallBtnStatusType.Inactive)
			statusGroup = MallITemStatusType.Inactive;

		// The countdown shows only for short-duration goods whose discount end has not passed yet.
		ExtensionFunction.Visible(timeLimitGo, !serverInfo.longDuration && !ExtensionFunction.CheckTimeOut(serverInfo.discountEndTime));
		System.TimeSpan timeSpan = serverInfo.discountEndTime - System.DateTime.Now;
		if (!serverInfo.longDuration)
		{
			// Days left are rounded up, so 1.2 days remaining displays as 2.
			timeLimitTxt.text = GetLangConstant("tip_mall_last", System.Math.Ceiling(timeSpan.TotalDays));
		}

		itemName.text = GetLangConstant(mallInfo.shopName);

		ExtensionFunction.Visible(activeBg, statusGroup != MallITemStatusType.Inactive);
		ExtensionFunction.Visible(inactiveGBg, statusGroup == MallITemStatusType.Inactive);

		mServerInfo = serverInfo;
		mGoodType = goodType;

		// The extra price label is considered only for the QQClient publisher and follows the
		// user's blue VIP flag.
		if(GameManager.publisher == Publisher.QQClient)
		{
			ExtensionFunction.Visible(blueVipPrice, QQBP.getInstance().QQUserInfo.is_blue_vip);
		}
	}

	/// <summary>
	/// A discounted good becomes Inactive when a limit exists and left has reached right, for
	/// example 3/3. Own-limit goods say "already have", others "already bought". Non-discount goods
	/// stay Normal even at their limit.
	/// </summary>
	private MallBtnStatusType SetBottomButton(MallServerInfo serverInfo)
	{
		MallBtnStatusType btnState = MallBtnStatusType.Noraml;

		if (serverInfo.tipType == MallGoodTipType.Discount)
		{
			if (serverInfo.leftLmtNum >= serverInfo.rightLmtNum && serverInfo.limitType != MallGoodLimitType.None)
			{
				ExtensionFunction.Visible(discountGo, false);
				if (serverInfo.limitType == MallGoodLimitType.OwnLimit)
				{
					btnInactiveTxt.text = GetLangConstant("tip_mall_already_have");
				}
				else
				{
					btnInactiveTxt.text = GetLangConstant("tip_mall_already_buy");
				}
				btnState = MallBtnStatusType.Inactive;

			}
			else
			{
				btnState = MallBtnStatusType.Discount;
				ExtensionFunction.Visible(discountGo, true);
				// The discount is multiplied by 10 for display, so 0.8 appears as 8.
				discountTxt.text=string.Format(ExtensionFunction.GetLanguage("tip_discount"), serverInfo.discount * 10);	
			}
		}
		else
		{
			ExtensionFunction.Visible(discountGo, false);
		}

		// The state value indexes btnStatusGoGrp, so the array order must follow
		// MallBtnStatusType.
		uGUIPlayTool.ToggleUnityComponent(btnStatusGoGrp, (int)btnState);
		DataShop mallData = ConfigDataModel.getInstance().GetMallInfo(serverInfo.mallId);
		int resType = ResourceManager.GetResTypeId(mallData.priceItem.id);

		if (btnState == MallBtnStatusType.Noraml)
		{
			uGUIPlayTool.LoadResPrefab(resType, btnNormalIcon);
			btnNormalTxt.text = mallData.priceItem.para.ToString();
		}
		else if (btnState == MallBtnStatusType.Discount)
		{
			uGUIPlayTool.LoadResPrefab(resType, btnDiscountIcon);
			btnDiscountTxt1.text = mallData.priceItem.para.ToString();
			// The discount button shows the config price next to the server price.
			btnDiscountTxt2.text = serverInfo.price.para.ToString();
		}
		return btnState;
	}

	private void OnDiscountBtnClick()
	{
		DataShop mallData = ConfigDataModel.getInstance().GetMallInfo(mServerInfo.mallId);
		int resType = ResourceManager.GetResTypeId(mallData.priceItem.id);

		// Checks the config price times the discount, rounded up: 0.75 × 15 = 11.25 requires 12.
		// The message carries only the tab and shopId.
		if (ResourceManager.HaveEnoughRes(resType, Mathf.CeilToInt(mServerInfo.discount * mallData.priceItem.para)))
		{
			Message_Mall.SendMallItemPurchase((int)mGoodType, mallData.shopId);
		}
	}

	private void OnNormalBtnClick()
	{
		DataShop mallData = ConfigDataModel.getInstance().GetMallInfo(mServerInfo.mallId);
		int resType = ResourceManager.GetResTypeId(mallData.priceItem.id);

		// A normal purchase checks the full config price.
		if (ResourceManager.HaveEnoughRes(resType, mallData.priceItem.para))
		{
			Message_Mall.SendMallItemPurchase((int)mGoodType, mallData.shopId);
		}
	}

	private void ShowInfoPreview(DataShop mallInfo)
	{
		GameManager.DynamicWin.ShowPopInfoModule(mallInfo.itemBase, this.transform);
	}

	private void CloseInfoTip()
	{
		GameManager.DynamicWin.CloseInfoPopModule();
	}
}
