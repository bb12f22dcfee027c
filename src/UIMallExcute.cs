/*
 * Runs the mall screen, with one tab per MallGoodType. Opening resets to Suggest and then applies
 * an optional parameter array: the first item picks the tab and the second is a row index used to
 * scroll once goods arrive. Every page change empties the grid and queries the server for that
 * tab. The reply reaches the list overload of ShowMallPage, which fills the rows, and OnUpdata
 * repeats the query for the current tab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMallExcute : UIScriptBase
{
	public Text tittle;
	public UIMallTabItem[] mallTabs;
	public SingleUIResponse backBg;
	private MallGoodType currMallType;
	private List<UIMallGoodItem> mCompentList = new List<UIMallGoodItem>();

	public GameObject template;
	public RectTransform gridTrans;
	private List<GameObject> mList = new List<GameObject>();//  List item

	[SerializeField]
	private float height = 300;
	private bool firstOpen = true;

	/// <summary>
	/// Clicking the tab already shown does nothing. The highlight loop relies on tab index i
	/// equalling the enum value.
	/// </summary>
	public void OnTabClick(MallGoodType gdType)
	{
		if (currMallType == gdType)
			return;
		currMallType = gdType;
		for (int i = 0; i < mallTabs.Length; i++)
		{
			mallTabs[i].ToggleStatus(i == (int)gdType);
		}

		ShowMallPage(gdType);
	}

	protected override void Awake()
	{
		backBg.AddEvent(() => {
			// Closing the mall chains to the first-recharge screen when the player's
			// CloseMallShowFR flag is set.
			LuaCavManager.PopCavNode(UIRootType.Mall, () => {
				if (GameManager._Player.flagInfo.CheckFlag(PlayerFlagInfo.PlayerFlagType.CloseMallShowFR))
					LuaCavManager.PushCavNode(UIRootType.FirstRecharge);
			});
		}, UnityEngine.EventSystems.EventTriggerType.PointerClick);
		
		currMallType = MallGoodType.Suggest;
		for (int i = 0; i < mallTabs.Length; i++)
		{
			mallTabs[i].Initialize((MallGoodType)i, OnTabClick);
		}
		
		base.Awake();
	}

	protected override void ImplentOnRender()
	{
		// Reset before the parameter is read, so a parameter tab equal to Suggest takes the direct
		// branch below.
		currMallType = MallGoodType.Suggest;
		base.ImplentOnRender();
		GameHomeland.Ghl.StopCmr();
		object objData = GetPara();
		if (objData != null)
		{
			object[] objs = objData as object[];
			MallGoodType tabType = (MallGoodType)(int)objs[0];
			// On the first open, or when the tab is already current, the tab is set and shown
			// directly, bypassing OnTabClick's same-tab early return.
			if (firstOpen || tabType == currMallType)
			{
				currMallType = tabType;
				ShowMallPage(tabType);
			}
			else
			{
				OnTabClick(tabType);
			}
		}
		else
		{
			ShowMallPage(currMallType);
		}

		for (int i = 0; i < mallTabs.Length; i++)
		{
			mallTabs[i].ToggleStatus(i == (int)currMallType);
		}
		firstOpen = false;
	}

	protected override void CloseOnRender()
	{
		base.CloseOnRender();
	}

	protected override void OnUpdata()
	{
		Message_Mall.SendMallTabQuery((int)currMallType, ShowMallPage);
	}

	private void ShowMallPage(MallGoodType gdType)
	{
		// Empties the rows first, so goods from the previous tab are not shown while the query is
		// pending.
		uGUIPlayTool.SyncDynamicScrList(mList, template, gridTrans, 0);
		Message_Mall.SendMallTabQuery((int)gdType, ShowMallPage);
	}

	private void ShowMallPage(List<MallServerInfo> goodList)
	{
		int count = goodList.Count;
		uGUIPlayTool.SyncDynamicScrList(mList, template, gridTrans, count);
		uGUIPlayTool.SyncComponentList<UIMallGoodItem>(mList, mCompentList);

		for (int i = 0; i < count; i++)
		{
			mCompentList[i].SetContent(goodList[i], currMallType);
		}

		object objData = GetPara();
		if (objData != null)
		{
			object[] objs = objData as object[];
			// Clears the parameter after one use, so later refreshes do not scroll again.
			SetPara(null);
			// Turns an item index into a grid row of three columns: index 7 gives ceil(7/3)=3,
			// minus 1 is 2, times height 300 gives y 600.
			double yPos = (Math.Ceiling(((int)objs[1]) / 3f) - 1) * height;
			StartCoroutine(WaitForFrame((float)yPos));
		}
	}

	private IEnumerator WaitForFrame(float yPos)
	{
		// Waits 0.1 s and then the end of a frame, so the position is set after the new rows have
		// had time to lay out.
		yield return new WaitForSeconds(0.1f);
		yield return new WaitForEndOfFrame();
		Vector2 tmpPos = gridTrans.anchoredPosition;
		gridTrans.anchoredPosition = new Vector3(tmpPos.x,yPos);
	}
}
