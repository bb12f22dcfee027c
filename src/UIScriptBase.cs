/*
 * Base for window panels that either draw themselves or switch among child UIScriptModule pages in
 * scriptModuleGrp. Awake fetches the pop animation controller for PopFade windows, then runs
 * ImplentOnRender. On first render, ImplentOnRender stretches the panel over its parent, and it
 * plays the open animation each time. Setting RenderView to true on a hidden panel only makes it
 * visible. On a visible panel it renders or closes, moving the panel off-screen unless it is an
 * animated pop. para carries data from SetPara to overrides and is cleared on every close.
 */
using System;
using UnityEngine;

public enum WinType{
	/// <summary>
	/// 普通无弹出效果，直接贴图加进场动画
	/// </summary>
	Common,
	/// <summary>
	/// 弹出
	/// </summary>
	Pop,
	/// <summary>
	/// Hung on the Aid container (GameManager.AidWin) instead of the window stack
	/// </summary>
	Aid,
	/// <summary>
	/// Full window: opening it hides every window beneath it
	/// </summary>
	Normal,
	/// <summary>
	/// Translucent window: the window beneath it stays visible
	/// </summary>
	Normal_Translucence
}

public class UIScriptBase : UGUIBase {

	public WinType winType = WinType.Common;
	bool mInit;
	protected object para;
	protected object uiPara;

	public UIScriptModule[] scriptModuleGrp;//使用ModuleGrp的UI
	
	public Action	onUpdataEnd;
	
    public CanvasAnimatorType animatorType;
    
    public bool NoAni = false;

	public void SetPara(object para)
	{
		this.para = para;
	}

	public object GetPara()
	{
		return para;
	}

	public void SetUIPara(object uiPara)
	{
		this.uiPara = uiPara;
	}

	public object GetUIPara()
	{
		return uiPara;
	}
	
	public void OnErgodicUpdata(){
		// With no modules the panel's own OnUpdata runs; otherwise only modules whose RenderView
		// is true get OnUpdate.
		if(scriptModuleGrp == null || scriptModuleGrp.Length == 0){
			OnUpdata();
		}
		else{
			foreach(UIScriptModule m in scriptModuleGrp){
				if(m.RenderView){
					m.OnUpdate(this);
				}
			}
		}
	}
    private PopCanvasAniController popAniContrller;
    
	protected override void Awake()
	{
        // The controller is fetched before base.Awake and ImplentOnRender so the very first render
        // can already play the open animation.
        if(animatorType == CanvasAnimatorType.PopFade)
        {
            popAniContrller = gameObject.GetComponent<PopCanvasAniController>();
        }
		base.Awake();
		ImplentOnRender();
	}
	
	protected virtual void OnEnable(){
		
	}

	protected virtual void OnDisable()
	{
	}

	protected virtual void ImplentOnRender(){
		// mInit limits the stretch to one run. Both RenderView setters clear it when a hidden
		// panel is shown, so the layout is reset again then.
		if(!mInit){
			mInit = true;
			mRectTrans.localPosition = Vector3.zero;
			mRectTrans.anchorMax = Vector2.one;
			mRectTrans.anchorMin = Vector2.zero;
			mRectTrans.offsetMax  = mRectTrans.offsetMin = Vector2.zero;

		}
        //new UI 动画
        if (popAniContrller != null)
        {
            popAniContrller.OpenCanvas();
        }
	}

	protected virtual void OnUpdata(){

	}
	
	//主要给斗技、战队、排位赛、大乱斗、天庭等内容时用 
	public virtual bool RenderViewInRace{
		// A hidden panel is only made visible here, when asked to show, and its layout reset.
		// Position, render and close run only when it is already visible.
		set{
            if (!this.Visible)
            {
                if (value)
                {
                    mInit = false;
                    this.Visible = true;
                }
            }
            else
            {
                // Unlike RenderView, this moves the panel on or off-screen whatever the window
                // type.
                mRectTrans.anchoredPosition = value ? Vector2.zero : GlobalConstant.AnchoredHidenPosition;
                if (value)
                {
                    ImplentOnRender();
                }
                else
                {
                    CloseOnRender();
                }
            }

		}
	}

	public override bool RenderView
	{
		get
		{
			return base.RenderView;
		}
		set
		{
            if (!this.Visible)
            {
                if (value)
                {
                    mInit = false;
                    this.Visible = true;
                }
            }
            else
            {
				//不是pop或者无动画类型，将面板移走作用不大了
				if(winType != WinType.Pop || NoAni){
					mRectTrans.anchoredPosition = value ? Vector2.zero : GlobalConstant.AnchoredHidenPosition;
				}
                if (value)
                {
                    ImplentOnRender();
                }
                else
                {
                    CloseOnRender();
                }
            }
		}
	}

	protected virtual void CloseOnRender(){
		// Non-pop windows hide all their modules. Pop windows instead play the close animation and
		// leave their modules as they are.
		if(winType != WinType.Pop){
			if(scriptModuleGrp != null){
				for(int i = 0; i < scriptModuleGrp.Length;i++)
				{
					this.scriptModuleGrp[i].RenderView = false;
				}
			}
		}
        else
        {
            //关闭
            if (popAniContrller != null)
            {
                popAniContrller.CloseCanvas();
            }
        }
		para = null;
	}
	public virtual void OnModuleToggle(int moduleType,bool needOpen = false)
	{
		// moduleType must index scriptModuleGrp. Each module's RenderView is set to whether it is
		// the chosen one; the chosen one is then implemented again, rebuilding its widget lookup.
		// For example, moduleType 1 with three modules leaves only module 1 on screen.
		for(int i = 0;i<scriptModuleGrp.Length;i++)
		{
			scriptModuleGrp[i].RenderView = i == moduleType;
		}
		scriptModuleGrp[moduleType].OnImplent(this);
		if(needOpen){
			scriptModuleGrp[moduleType].Visible = true; 
		}
	}

	public void BroadCastNote(string method){
		// This call on the panel itself requires a receiver, while the module calls do not. This
		// overload reaches every module; the one with an argument reaches only rendered modules.
		this.BroadcastMessage(method);
		if(scriptModuleGrp != null){
			foreach(UIScriptModule m in scriptModuleGrp){
				m.BroadcastMessage(method, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	public void BroadCastNote(string method,object arg){
		this.BroadcastMessage(method,arg);
		if(scriptModuleGrp == null) return;
		foreach(UIScriptModule m in scriptModuleGrp){
			if(m.RenderView){
				m.BroadcastMessage(method,arg,SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void FindWidget(int moduleIndex, string widgetName)
	{
		//主界面上的按钮（没有用module布局）
		if(moduleIndex == -1 || scriptModuleGrp == null){
			Transform widget = transform.FindChild(widgetName);
       		LuaUIObject lv = widget.GetComponent<LuaUIObject>();
			GuideEventSender.SendGuideWidgetSettleEvt(lv);
		}
		else{
			scriptModuleGrp[moduleIndex].FindWidget(widgetName);
		}
	}
}
