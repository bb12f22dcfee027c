/*
 * One page of a UIScriptBase window. OnImplent and OnUpdate run Initialize, which walks every
 * descendant and records guide and mixBtn widgets by name. It also records effect buttons in
 * effectBtnList, sorted by sortingOrder. The effect methods then message the active buttons in
 * that order. RenderView shows or hides the page by moving it on or off-screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Collections.Generic;

public class UIScriptModule : UGUIBase
{
	protected bool mInit;
	protected Dictionary<string,Transform> widgetWithTagDict;
	private List<WidgetEffectDesire> effectBtnList = new List<WidgetEffectDesire>();

	public virtual void OnUpdate(UIScriptBase script)
	{
		//第一次初始化界面
		OnImplent(script);
	}

	protected virtual void Initialize(UIScriptBase script)
	{
		widgetWithTagDict = new Dictionary<string,Transform>();
		// Guide-tagged widgets are collected only while the rookie guide is active; effect buttons
		// are always collected here.
		CollectTagDictInChilden(transform,false, RookieGuideManager.Instance.IsInGuideState, true);
		//给呼吸灯按钮排序
		effectBtnList.Sort((WidgetEffectDesire font, WidgetEffectDesire behind) =>
		{
			// Ascending order: buttons with orders 3, 1, 2 end up as 1, 2, 3.
			return font.sortingOrder - behind.sortingOrder;
		});
	}

	public override bool RenderView
	{
		get
		{
			return base.RenderView;
		}
		set
		{
            if (mRectTrans)
            {
                mRectTrans.anchoredPosition = value ? Vector2.zero : GlobalConstant.AnchoredHidenPosition;
            }
            else
            {
                // Without a RectTransform the page is reset to its local origin whether shown or
                // hidden.
                transform.localPosition = Vector3.zero;
            }
		}
	}
	
	protected void CollectTagDictInChilden(Transform parent,bool firstLayer,bool includeGuide,bool includeEffect)
	{
		for(int i = 0;i<parent.childCount;i++){
			Transform child = parent.GetChild(i);
			if(includeGuide && child.tag == "Guide"){
				// Keys are object names, so a later widget with the same name replaces an earlier
				// one. A mixBtn is both a lookup widget and an effect button, whatever the flags.
				widgetWithTagDict[child.name] = child;
			}
			
			if(includeEffect && child.tag == "effectBtn"){
				effectBtnList.Add(child.GetComponent<WidgetEffectDesire>());
			}
			
			if(child.tag == "mixBtn"){
				widgetWithTagDict[child.name] = child;
				effectBtnList.Add(child.GetComponent<WidgetEffectDesire>());
			}
			
			if(!firstLayer){//序列遍历
				CollectTagDictInChilden(child,firstLayer,includeGuide,includeEffect);
			}
		}
	}
	
	//几乎用不到
	public virtual void FindWidget(string path)
	{
		// path must be a name collected by Initialize, or the dictionary lookup throws.
		GuideEventSender.SendGuideWidgetSettleEvt(widgetWithTagDict[path]);
	}
	
	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDisable()
	{
	}

	public void ShowButtonEffect(float delay = 0f)
	{
		StartCoroutine(YiledButtonEffect(delay));
	}

	public void CloseButtonToIdle()
	{
		for(int i = 0;i < effectBtnList.Count;i++) {
			if (effectBtnList[i].gameObject.activeSelf)
			{
				effectBtnList[i].SendMessage("SetToIdle", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	public void SetButtonToNormal()
	{
		for(int i = 0;i < effectBtnList.Count;i++) {
			if (effectBtnList[i].gameObject.activeSelf)
			{
				effectBtnList[i].SendMessage("SetToNormal", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	IEnumerator YiledButtonEffect(float delay)
	{
		yield return new WaitForSeconds(delay);
		float animatorDelay = 0f;
		// Each active button starts 0.15 s after the previous active one, giving delays of 0, 0.15
		// and 0.3 s. Inactive buttons are skipped without adding to the delay.
		for(int i = 0;i < effectBtnList.Count;i++){
			if(effectBtnList[i].gameObject.activeSelf){
				effectBtnList[i].SendMessage("SetToEffect",animatorDelay,SendMessageOptions.DontRequireReceiver);
				animatorDelay += 0.15f;
			}
		}
	}

	public virtual void OnImplent(UIScriptBase script)
	{
		Initialize(script);
	}
}
