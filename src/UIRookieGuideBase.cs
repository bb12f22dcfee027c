/*
 * Tutorial overlay that shows a dialog, an arrow over a UI widget, or an arrow over a scene
 * object. LocateArrow saves the target's parent, sibling index, layer and local position, disables
 * its parent's layout group and animator, and lifts it under guideShandowParent so it shows on the
 * overlay. DisapearGuideData puts all of that back, then ClearData resets the fields. Calls must
 * pair, since a second LocateArrow before restoring overwrites the saved data. LocateArrow3D
 * places the arrow over a world object and reparents the arrow itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIRookieGuideBase : MonoBehaviour {

	public GameObject dialogGo;
	public Transform arrowWidget;
	public Transform guideShandowParent;

	public SingleUIResponse dialogCloseBtn;
	public SingleUIResponse arrowResponse;
	public CanvasGroup arrowCanvasGroup;

	public Text dialogTxt;

	/// <summary>
	/// Layer name a lifted target is moved to while highlighted.
	/// </summary>
	string guideLayer = "UIPop";

	RectTransform _rootRect;
	/// <summary>
	/// Saved in Awake so ClearData can return the arrow after LocateArrow3D reparents it.
	/// </summary>
	Transform _arrowWidgetParent;

	#region arrow data
	Transform targetWidgetParent;
	Transform targetWidget;
	Vector3 targetLocalPos;

	int targetLayer;
	int targetWidgetSiblingIndex;

	LayoutGroup targetParentGroup;
	Animator targetAnimator;
	#endregion
	void Awake()
	{
		// Registered once, so closing the dialog sends the close event each time it is clicked.
		dialogCloseBtn.AddEvent(() => {
			GuideEventSender.SendSpriteCloseEvt();
		}, EventTriggerType.PointerClick);
		_rootRect = transform.GetComponent<RectTransform>();
		_arrowWidgetParent = arrowWidget.parent;
	}

	public void SetGuideDlgType(GuideShowType type)
	{
		// UnlockEffect hides the whole overlay. Dialog shows only the dialog, and ShowArrow shows
		// only the shadow parent.
		uGUIPlayTool.ToggleVisible(gameObject, type != GuideShowType.UnlockEffect);
		uGUIPlayTool.ToggleVisible(dialogGo, type == GuideShowType.Dialog);
		uGUIPlayTool.ToggleVisible(guideShandowParent.gameObject, type == GuideShowType.ShowArrow);
	}

	public void DisappearGuide()
	{
		DisapearGuideData();
		uGUIPlayTool.ToggleVisible(gameObject, false);
	}

	public void ShowGuidFrame()
	{
		uGUIPlayTool.ToggleVisible(gameObject, true);
		uGUIPlayTool.ToggleVisible(dialogGo, false);
		uGUIPlayTool.ToggleVisible(guideShandowParent.gameObject, false);
	}

	public void SetDialog(string dialogId, float delayTime)
	{
		var content = ConfigDataModel.getInstance().GetBpWordById(dialogId);
		// Square brackets are turned into angle brackets, so stored text [b]x[/b] reaches the Text
		// as <b>x</b>.
		content = content.Replace('[', '<');
		content = content.Replace(']', '>');
		dialogTxt.text = ExtensionFunction.ReplaceSymbol(content);
		// With no delay the close button works at once; otherwise it stays off until the coroutine
		// turns it on after delayTime seconds.
		if(delayTime == 0)
		{
			dialogCloseBtn.enabled = true;
		}else
		{
			dialogCloseBtn.enabled = false;
			StartCoroutine(YieldButtonEnable(delayTime));
		}
	}

	IEnumerator YieldButtonEnable(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		dialogCloseBtn.enabled = true;
	}

	#region arrow menthod
	public void LocateArrow3D(Transform target)
	{
		if(arrowCanvasGroup)
		{
			// The arrow takes clicks here itself; in LocateArrow it is set not to block them, so
			// clicks reach the lifted target.
			arrowCanvasGroup.blocksRaycasts = true;
		}
		Vector2 worldPoint = MainScene.getInstance().levelSceneCam.WorldToViewportPoint(target.position);
		// Viewport values run 0 to 1, so (0.5, 0.25) on a 1280 × 720 root gives (640, 180).
		Vector2 endPoint = new Vector2(worldPoint.x * _rootRect.rect.width, worldPoint.y * _rootRect.rect.height);
		arrowWidget.GetComponent<RectTransform>().anchoredPosition = endPoint;
		BpUtil.SetLayerRecursively(arrowWidget.gameObject, LayerMask.NameToLayer("Guide"));

		// ClearData later returns the arrow to _arrowWidgetParent.
		arrowWidget.parent = MainScene.getInstance().guideTopTrans;
		// AddEvent adds to the arrow's handlers, and ClearData's ClearEvent removes them.
		arrowResponse.AddEvent(() => {
			MainScene.getInstance().OnLevelPointClick(target.name, false);
			MainScene.getInstance().ResetLevelPoint(target);
		}, EventTriggerType.PointerClick);
	}

	public void LocateArrow(Transform target)
	{
		if(arrowCanvasGroup)
		{
			arrowCanvasGroup.blocksRaycasts = false;
		}

		RectTransform rt = target as RectTransform;

		// Everything DisapearGuideData needs to put the target back is saved before it moves.
		targetWidgetParent = target.parent;
		targetWidget = target;
		targetWidgetSiblingIndex = target.GetSiblingIndex();
		targetLayer = target.gameObject.layer;
		var pos = targetWidget.position;
		if(rt)
		{
			targetLocalPos = rt.anchoredPosition;
		}else
		{
			targetLocalPos = target.localPosition;
		}

		// The layout group is disabled only for the background screen or targets named with
		// "child", so it can't rearrange siblings while the target is away.
		if(LuaCavManager.GetCurrentCavType() == UIRootType.Backgroud || target.name.Contains("child"))
		{
			targetParentGroup = targetWidget.parent.GetComponent<LayoutGroup>();
			if(targetParentGroup)
			{
				targetParentGroup.enabled = false;
			}
		}

		// The parent's animator stays off until DisapearGuideData turns it back on.
		targetAnimator = targetWidget.parent.GetComponent<Animator>();
		if(targetAnimator)
		{
			targetAnimator.enabled = false;
		}

		// Moves the target under the overlay, in front of its shadow, on the guide layer, and
		// places the arrow on its world position.
		target.parent = guideShandowParent;
		target.SetAsFirstSibling();
		LayerUtil.changeLayer(target.gameObject, guideLayer);
		arrowWidget.position = target.position;

		//--animal分割成2个面片，passButton渲染的时候需要
		target.SendMessage("OnGrahpicParentChange", false, SendMessageOptions.DontRequireReceiver);
		
		// The shift grows with the pivot's distance from (0.5, 0.5); a centred pivot gives no
		// shift.
		if(rt)
		{
			//arrow offset
			Vector2 offset = new Vector2(0.5f, 0.5f) - rt.pivot;
			Vector2 arrowOffset = new Vector2(rt.rect.width * offset.x, -rt.rect.height * offset.y);
			var arrowPos = arrowWidget.localPosition;
			arrowWidget.localPosition = new Vector3(arrowPos.x + arrowOffset.x, arrowPos.y + arrowOffset.y, arrowPos.z);
		}
	}

	void CopyEventListener()
	{
		// Prefers a SingleUIResponse on the target, then a Button; with neither, the arrow gets no
		// copied handlers.
		SingleUIResponse response = targetWidget.GetComponent<SingleUIResponse>();
		if(response)
		{
			arrowResponse.CopyEventArgs(response);
		}else
		{
			Button button = targetWidget.GetComponent<Button>();
			if(button)
			{
				arrowResponse.CopyEventArgs(button);
			}
		}
	}

	public void DisappearArrow()
	{
		DisapearGuideData();
	}

	public void DisappearArrowFromReward()
	{
		// The target is restored only in guide state, but the overlay is hidden either way.
		if (RookieGuideManager.Instance.IsInGuideState)
		{
			DisapearGuideData();
		}
		uGUIPlayTool.ToggleVisible(gameObject, false);
	}

	void DisapearGuideData()
	{
		// Re-enabled first, so the group lays out again once the target is back.
		if(targetParentGroup)
		{
			targetParentGroup.enabled = true;
		}

		if(targetAnimator)
		{
			targetAnimator.enabled = true;
		}

		if(targetWidget)
		{
			// SetParent keeps the world position by default, so the saved local position is
			// written back afterwards.
			targetWidget.SetParent(targetWidgetParent);
			targetWidget.SetSiblingIndex(targetWidgetSiblingIndex);
			LayerUtil.changeLayer(targetWidget.gameObject, targetLayer);
			//--animal分割成2个面片，passButton渲染的时候需要
			targetWidget.SendMessage("OnGrahpicParentChange", true, SendMessageOptions.DontRequireReceiver);
			RectTransform rt = targetWidget as RectTransform;
			if(rt)
			{
				rt.anchoredPosition = targetLocalPos;
			}else
			{
				targetWidget.localPosition = targetLocalPos;
			}
		}
		ClearData();
	}

	void ClearData()
	{
		targetWidgetParent = null;
		targetWidget = null;
		targetAnimator = null;
		targetParentGroup = null;
		// -1 marks that no sibling index is saved.
		targetWidgetSiblingIndex = -1;
		targetLocalPos = Vector3.zero;
		arrowResponse.ClearEvent();
		// Returns the arrow to its original parent and takes that parent's layer again.
		if(_arrowWidgetParent != null)
		{
			arrowWidget.parent = _arrowWidgetParent;
			BpUtil.SetLayerRecursively(arrowWidget.gameObject, _arrowWidgetParent.gameObject.layer);
		}
	}
	#endregion
}
