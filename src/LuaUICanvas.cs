/*
 * Drives a top-level UI canvas whose behaviour lives in a Lua script. On Awake it derives a
 * Lua-side name, loads the matching script, gathers its child panels, calls the script's OnCreate
 * and then queues a first show. Showing and hiding go through RenderView: a hidden canvas is only
 * switched Visible, while a visible one is routed to DisposeRender. Showing waits for the end of
 * the frame, then runs OnRender, stretches the rect once when mInit is set, opens the pop
 * animation and sends a guide event with the current root type. Hiding closes the pop animation at
 * once and calls OnShow(false).
 */
using DG.Tweening;
using iLua;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LuaUICanvas : LuaUIBase
{
    public WinType winType;
    public CanvasAnimatorType animatorType;
    /// <summary>
    /// When true, OnDestroy forwards to the Lua OnDestroy function; otherwise the Lua side gets no
    /// destroy call.
    /// </summary>
    public bool destoryOp;

    private GraphicRaycaster mRaycaster;
    private PopCanvasAniController popCanvasAni;

    /// <summary>
    /// 有对应lua文件，某些功能专用界面没有
    /// </summary>
    public bool haveLuaFile=true;

    /// <summary>
    /// Caches the GraphicRaycaster on first access; if the component is absent the cache stays null
    /// and the lookup repeats on every access.
    /// </summary>
    protected GraphicRaycaster Raycaster
    {
        get
        {
            if (mRaycaster == null)
            {
                mRaycaster = GetComponent<GraphicRaycaster>();
            }
            return mRaycaster;
        }
    }

    protected override void Initialize()
    {
        // Setting name on a component renames its GameObject too. A transform named Bag becomes
        // BagLua, while ShopLua or LuaShop stay as they are because any occurrence of Lua counts;
        // the resulting name picks the Lua canvas script to load.
        name = transform.name;
        if (!name.Contains("Lua"))
        {
            name += "Lua";
        }
        LuaCavManager.LoadLuaCav(name);
    }

    /// <summary>
    /// 主界面UI，开关大多数都没有重载逻辑（重载会导致主界面UI闪断）
    /// </summary>
    public override bool RenderView
    {
        get
        {
            return base.RenderView;
        }
        set
        {
            // A hidden canvas ignores a hide request, and a show request only sets mInit and
            // Visible without calling DisposeRender.
            if (!Visible)
            {
                if (value)
                {
                    mInit = true;
                    Visible = true;
                }
            }
            else
            {
                if (animatorType == CanvasAnimatorType.None)
                {
                    // With no animator, hiding parks the rect at the shared hidden anchored
                    // position instead of deactivating the object.
                    RectTrans.anchoredPosition = value ? Vector2.zero : GlobalConstant.AnchoredHidenPosition;
                }

                DisposeRender(value);
            }
        }
    }

    public Camera FindCmrInParent()
    {
        return uGUIPlayTool.FindInParents<Camera>(gameObject);
    }

    public override void Awake()
    {
        // Order matters: Initialize sets the name that collectArgs and OnCreate use, and
        // popCanvasAni must be fetched before DisposeRender(true) queues the coroutine that opens
        // it.
        Initialize();
        //由于部分canvas可能没有窗口动画 需要另做处理
        if (winType == WinType.Pop)
        {
            popCanvasAni = GetComponent<PopCanvasAniController>();
        }
        //↓↓↓这两句是收集Lua中相关的控件信息↓↓↓
        this.collectArgs<LuaUIPanel>('p', this.name);
        if (haveLuaFile)
        {
            //↓↓↓下边这句是（在C#中调用Lua的OnCreate方法）↑↑↑
            LuaUnityInteraction.func("OnCreate", this, this);
        }
        else
        {
            Debug.LogWarning("Canvas reflect no lua asset");
        }
        // Queues the first show even though RenderView was never set; mInit is not set on this
        // path.
        DisposeRender(true);
    }

    public virtual void FindWidget(string panelName, string widgetName)
    {
        // Passes this canvas with the panel and widget names to Lua as a SearchWidget command;
        // subclasses can intercept special panel names first.
        LuaCmdSender.SendLuaCommander(LuaCmdType.SearchWidget, new object[] { this, panelName, widgetName });
    }

    /// <summary>
    /// Overridden empty without calling base, so enabling the object runs none of the base
    /// OnEnable; showing is driven by Awake and RenderView.
    /// </summary>
    protected override void OnEnable()
    {
    }

    #region 开启和关闭Canvas
    protected virtual void DisposeRender(bool vis)
    {
        //canvsa可见消息处理
        if (vis)
        {
            StartCoroutine(YieldOnShowFrame());
        }
        else
        {
            // Pop canvases close their window animation before OnShow(false); canvases without a
            // PopCanvasAniController go straight to OnShow.
            if (popCanvasAni != null)
            {
                popCanvasAni.CloseCanvas();
            }
            OnShow(false);
        }
    }

    /// <summary>
    /// 动画需要先执行一帧
    /// </summary>
    /// <returns></returns>
    IEnumerator YieldOnShowFrame()
    {
        yield return new WaitForEndOfFrame();
        OnRender();
        FullRectFrameAndPos();

        //动画修改需要一帧时间重排Grid Layout， 所以yeild层最外 
        if (popCanvasAni != null)
        {
            popCanvasAni.OpenCanvas();
        }
        //发送canvas打开消息
        UIRootType rootType = LuaCavManager.GetCurrentCavType();
        GuideEventSender.SendCanvasOpenEvt(rootType);
    }

    /// <summary>
    /// 强制整个区域铺满并定位
    /// </summary>
    public void FullRectFrameAndPos()
    {
        // Stretches the rect over its parent with anchors 0 to 1 and zero offsets, so a rect sized
        // 800x600 at (40,20) ends up filling its parent at the origin; mInit is cleared so later
        // renders keep any layout changes until the next show from hidden.
        if (mInit)
        {
            mInit = false;
            RectTrans.localPosition = Vector3.zero;
            RectTrans.anchorMax = Vector2.one;
            RectTrans.anchorMin = Vector2.zero;
            RectTrans.offsetMax = RectTrans.offsetMin = Vector2.zero;
        }
    }
    #endregion

    /// <summary>
    /// 模块主界面UI由于Canvas本身不会Destroy操作， Destroy发生在模块卸载时 ，界面UI预设会被Destroy掉，这个函数会永远不会被调用
    /// </summary>
    protected override void OnDestroy()
    {
        // Skipped unless destoryOp is set, so most canvases never notify Lua on destruction.
        if (destoryOp)
        {
            LuaUnityInteraction.func("OnDestroy", this, this);
        }
    }
}
