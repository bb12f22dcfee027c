/*
 * Keeps a static registry of UI root canvases keyed by UIRootType, plus a stack of open windows in
 * canvasOrderList whose Last node is the top. LoadUIPrefab builds a window on first request and
 * caches it. PushCavNode moves the window to the top, hangs it under the pop or homeland window,
 * sets its sorting order to the stack depth and shows it. PopCavNode hides windows from the top,
 * then reopens what lies beneath, or the background once the stack is empty. Init must run in the
 * homeland state before popping, because the empty-stack path reads the background it registers.
 * LuaCmdSender maps command enums to Lua function names. LuaUIBase stores Lua parameters, named
 * child widgets and Lua callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using iLua;

public class LuaCavManager
{
	/// <summary>
	/// Only Init assigns these, and only in the homeland state. Clear resets backgroundCav but
	/// leaves topBarCanvas and topBarCav as they were.
	/// </summary>
	private static LuaUICanvas backgroundCav, topBarCanvas;
	private static LuaCavManager.CanvasExtract topBarCav;
    private static string luaWndDir = "Cav/";
    private static string uiPrefabDir = "2D";

    /// <summary>
    /// Holds one CanvasExtract per UI type, cast to int. Entries are filled by Init and lazily by
    /// LoadUIPrefab.
    /// </summary>
    private static Dictionary<int, LuaCavManager.CanvasExtract> uiRootPrefabDict = new Dictionary<int, CanvasExtract>();

    /// <summary>
    /// The push methods move an existing node to the end rather than adding a second one, so a type
    /// appears at most once through them.
    /// </summary>
    public static LinkedList<CanvasExtract> canvasOrderList = new LinkedList<CanvasExtract>();

	/// <summary>
	/// Does nothing outside Game_Homeland. It looks up four child canvases under the homeland hang
	/// node and registers them. The background is pinned to the "Background" sorting layer at order
	/// 0, so it draws beneath the "UI" layer used by pushed windows.
	/// </summary>
	public static void Init(GameStateType gmType)
	{ 
		if(gmType == GameStateType.Game_Homeland){
			var hang = GameManager.HomelandWin.hang;
            var rabbitGO = hang.FindChild("Cav_Rabbit").gameObject;
            var bgGO = hang.FindChild("Cav_Background").gameObject;
            var lvGO = hang.FindChild("Cav_Level").gameObject;
			var topBarGO = hang.FindChild("Cav_TopBar").gameObject;
			var extractRabbit = CanvasExtract.Create(rabbitGO, UIRootType.Rabbit);
            uiRootPrefabDict[(int)UIRootType.Rabbit] = extractRabbit;

            var extractBg = CanvasExtract.Create(bgGO, UIRootType.Backgroud);
            uiRootPrefabDict[(int)UIRootType.Backgroud] = extractBg;
            extractBg.cav.overrideSorting = true;
            extractBg.cav.sortingLayerName = "Background";
            extractBg.cav.sortingOrder = 0;
            backgroundCav = extractBg.luaScript;
            var extractLv = CanvasExtract.Create(lvGO, UIRootType.Level);
            uiRootPrefabDict[(int)UIRootType.Level] = extractLv;
			topBarCav = CanvasExtract.Create(topBarGO, UIRootType.TopBar);
			topBarCav.ToggleCanvas(true);
            uiRootPrefabDict[(int)UIRootType.TopBar] = topBarCav;
            topBarCanvas = topBarCav.luaScript;
            // When the target is the level screen, the background stays hidden and the top bar is
            // hidden. Otherwise the background is shown, and the top bar is hidden only while the
            // main ship animation is present.
            if (GameManager.targetUI != UIRootType.Level)
            {
                extractBg.ToggleCanvas(true);
                if(MainShipManager.getInstance().HaveMainShipAni)
                    LuaCmdSender.SendLuaCommander(LuaCmdType.HideTopBar);
			}
            else
                LuaCmdSender.SendLuaCommander(LuaCmdType.HideTopBar);
		}
	}

    private void InitializeMainPrefab(string name, UIRootType rType)
    {

    }

    /// <summary>
    /// On a cache hit, hidenBorn has no effect; it only matters when the prefab is first created.
    /// </summary>
    public static CanvasExtract LoadUIPrefab(UIRootType uiType, bool hidenBorn)
    {
        CanvasExtract cavExtract;
        int index = (int)uiType;
        if (!uiRootPrefabDict.TryGetValue(index, out cavExtract))
        {
            var rootGo = CreateUIPrefab(uiType, hidenBorn);
            cavExtract = CanvasExtract.Create(rootGo, uiType);
            uiRootPrefabDict[index] = cavExtract;
        }
        return cavExtract;
    }

    /// <summary>
    /// Creates the prefab with hidenBorn false on a cache miss.
    /// </summary>
    public static LuaUICanvas LoadUIPrefabSimple(UIRootType uiType)
    {
        return LoadUIPrefab(uiType, false).luaScript;
    }

    public static GameObject CreateUIPrefab(UIRootType iType, bool hidenBorn = false)
    {
        var rootGo = uGUIPlayTool.Load2DPrefab(iType, uiPrefabDir,hidenBorn);
        return rootGo;
    }

    /// <summary>
    /// Empties the registry and the stack without hiding any canvas. Later loads create fresh
    /// instances.
    /// </summary>
    public static void Clear()
    {
        uiRootPrefabDict.Clear();
        canvasOrderList.Clear();
		backgroundCav = null;
    }

    public static CanvasExtract Current
    {
        get
        {
            if (canvasOrderList.Count == 0)
                return null;
            return canvasOrderList.Last.Value;
        }
    }

    /// <summary>
    /// Returns None on an empty stack, while GetCurrentCavType returns Backgroud in the same case.
    /// </summary>
    public static UIRootType CurrType{
        get{
            if (canvasOrderList.Count == 0)
                return UIRootType.None;
            else
                return canvasOrderList.Last.Value.rootType;
        }
    }

    /// <summary>
    /// Used as the sorting order right after a push, so the third window on the stack gets order 3
    /// and draws above the two beneath it.
    /// </summary>
    public static int orderLength
    {
        get { return canvasOrderList.Count; }
    }

    public static LuaUICanvas BG { get { return backgroundCav; } }

    public static LuaUICanvas TopBar { get { return topBarCanvas; } }

    public static CanvasExtract TopBarCanvasExtract { get { return topBarCav; } }

    public static void RefreshCurrCanvas()
    {
        CanvasExtract ce = Current;
        if (ce == null) return;
            
        ce.UpdateCanvas();
    }

    /// <summary>
    /// Acts only when the top window has the given type and a Lua script. C# windows are not
    /// refreshed here, unlike the overload that goes through UpdateCanvas.
    /// </summary>
    public static void RefreshCurrCanvas(UIRootType rType)
    {
        if (canvasOrderList.Count == 0)
            return;
        CanvasExtract ce = canvasOrderList.Last.Value;
        if (ce.rootType != rType) return;
        if (ce.luaScript)
        {
            ce.luaScript.OnErgodicUpdata();
        }
    }

    public static void RefreshCanvas(UIRootType rType)
    {
        if (canvasOrderList.Count == 0)
            return;
        foreach (var item in canvasOrderList)
        {
            if (item.rootType != rType) continue;
            item.UpdateCanvas();
        }
    }

    public static UIRootType GetCurrentCavType()
    {
        if (canvasOrderList.Count == 0) return UIRootType.Backgroud;
        var current = canvasOrderList.Last.Value;
        return current.rootType;
    }

	/// <summary>
	/// The Unity bool check is false once the top bar object is destroyed, and in that case no
	/// stamina tick is sent to Lua.
	/// </summary>
	public static void OnBGRefresh (StaminaInfo stamina, bool withOther)
	{
        if (topBarCanvas)
            LuaCmdSender.SendLuaCommander(LuaCmdType.TickBgStamina, stamina);
	}

    /// <summary>
    /// Refreshes the background and the top bar, skipping whichever has not been created or has
    /// been destroyed.
    /// </summary>
    public static void OnBGRefresh()
    {
        if (backgroundCav)
        {
            backgroundCav.OnErgodicUpdata();
        }
        if (topBarCanvas)
            topBarCanvas.OnErgodicUpdata();
    }


    /// <summary>
    /// 将一个UI节点推入堆栈;
    /// 只能用于Lua端的调用;
    /// </summary>
    /// <param name="rTpye">要打开的UI类型;若为弹窗类UI,且要求今后有被关闭的行为时,必须用此方法打开;</param>
    public static LuaCavManager.CanvasExtract PushCavNode(UIRootType rTpye, object para, System.Action callback)
    {
        // The callback runs synchronously after the window is shown.
        return PushCavNode(rTpye, true, callback, para, null);
    }

    /// <summary>
    /// 将一个UI节点推入堆栈;
    /// 只能用于Lua端的调用;
    /// </summary>
    /// <param name="rTpye">要打开的UI类型;若为弹窗类UI,且要求今后有被关闭的行为时,必须用此方法打开;</param>
    public static LuaCavManager.CanvasExtract PushCavNode(UIRootType rTpye)
    {
        return PushCavNode(rTpye, true, null, null, null);
    }

    /// <summary>
    /// 将一个UI节点推入堆栈;
    /// 只能用于Lua端的调用;
    /// </summary>
    /// <param name="rTpye">要打开的UI类型;若为弹窗类UI,且要求今后有被关闭的行为时,必须用此方法打开;</param>
    public static LuaCavManager.CanvasExtract PushCavNode(UIRootType rTpye, object para)
    {
        return PushCavNode(rTpye, true, null, para, null);
    }

    /// <summary>
    /// 将一个UI节点推入堆栈;
    /// 只能用于Lua端的调用;
    /// </summary>
    /// <param name="rTpye">要打开的UI类型;若为弹窗类UI,且要求今后有被关闭的行为时,必须用此方法打开;</param>
    public static LuaCavManager.CanvasExtract PushCavNode(UIRootType rTpye, object para, object uiPara)
    {
        return PushCavNode(rTpye, true, null, para, uiPara);
    }

    /// <summary>
    /// Reorders and hangs the window like PushCavNode. It does not handle Aid windows, hide lower
    /// windows or call ToggleCanvas; instead it sets RenderViewInRace, so the window must have a C#
    /// script.
    /// </summary>
    public static void PushCavNodeInRace(UIRootType rTpye, object para = null)
    {
        var extract = LoadUIPrefab(rTpye, true);
        // Find returns the existing node or null; an existing node is moved to the end so it
        // becomes the top.
        var index = canvasOrderList.Find(extract);

        var last = canvasOrderList.Count > 0 ? canvasOrderList.Last : null;
        //排序操作;
        if (index == null)
            canvasOrderList.AddLast(extract);
        else
        {
            canvasOrderList.Remove(index);
            canvasOrderList.AddLast(index);
        }

        if (extract.winType == WinType.Pop)
        {
            GameManager.PopWin.HangTargetInQueue(extract.Trans);
        }
        else
        {
            GameManager.HomelandWin.HangTargetInQueue(extract.Trans);
        }
        //设置提高绘制顺序的参数;
        extract.cav.overrideSorting = true;
        extract.cav.sortingLayerName = "UI";
        extract.cav.sortingOrder = orderLength;

        if (para != null) extract.csharpScript.SetPara(para);
        extract.csharpScript.RenderViewInRace = true;
    }

    /// <summary>
    /// 将一个UI节点推入堆栈;
    /// 用于C#端的调用;
    /// </summary>
    /// <param name="rTpye">要打开的UI类型;若为弹窗类UI,且要求今后有被关闭的行为时,必须用此方法打开;</param>
    public static LuaCavManager.CanvasExtract PushCavNode(UIRootType rTpye, bool isShow, System.Action callback,object para, object uiPara)
    {
        // Loads the window, showing or hiding it through ToggleCanvas rather than at creation.
        var extract = LoadUIPrefab(rTpye, true);

        // Aid windows never enter the stack. The PopCavNode overloads do not close them;
        // ClearAidWin does.
        if (extract.winType == WinType.Aid)
        {
            GameManager.AidWin.HangCanvas(extract.cav);
            extract.ToggleCanvas(true);
            return extract;
        }

		var index = canvasOrderList.Find(extract);

		// Holds the top as it was before this push, or null when the stack was empty.
		var last = canvasOrderList.Count > 0 ? canvasOrderList.Last : null;
        //排序操作;
        if (index == null)
            canvasOrderList.AddLast(extract);
        else
        {
            canvasOrderList.Remove(index);
            canvasOrderList.AddLast(index);
        }

        if (rTpye == UIRootType.Level)
        {
            GameHomeland.Ghl.Close3DCam();
        }

        // A Pop window sits above the others and leaves them visible. A Normal window hides every
        // other window from the previous top downward. Other non-Pop types, such as translucent
        // ones, leave lower windows shown.
        if (extract.winType == WinType.Pop)
        {
            GameManager.PopWin.HangTargetInQueue(extract.Trans);
            PopBackBtn(rTpye);
        }
        else
        {
            GameManager.HomelandWin.HangTargetInQueue(extract.Trans);
            if (extract.winType == WinType.Normal)
            {
                for (var e = last; e != null; e = e.Previous)
                {
                    if (e.Value != extract)
                        e.Value.ToggleCanvas(false);
                }
            }
        }

        //设置提高绘制顺序的参数;
        extract.cav.overrideSorting = true;
        extract.cav.sortingLayerName = "UI";
        extract.cav.sortingOrder = orderLength;
        // Both parameters are stored before RenderView is switched on, so the window can read them
        // as it shows. A null parameter keeps the value stored earlier.
        extract.ToggleCanvas(true, para, uiPara);
        // Fires only for the first non-Pop window on an empty stack. It tells Lua to turn off the
        // top bar's background view status.
        if (extract.winType != WinType.Pop && last == null)
        {
            //当堆栈第一次建立时,触发背景的事件;
            CallLuaCanvNode(PushOrPop.Push);
        }
        if (null != callback)
        {
            callback();
        }
        // Runs after every push except Aid windows, which return earlier.
        GameManager.HomelandWin.ShipRotation(false);
        return extract;
    }

    /// <summary>
    /// 弹出堆栈;
    /// 用于Lua端;
    /// </summary>
    public static void PopCavNode(LuaUICanvas uc)
    {
        // Searches from the top down and removes only the first match. The script is hidden even
        // when it is not on the stack. Lower windows, the background and PopWin are left
        // untouched.
        for (LinkedListNode<CanvasExtract> node = canvasOrderList.Last;
            node != null; node = node.Previous)
        {
            if (node.Value.luaScript == uc)
            {
                canvasOrderList.Remove(node);
                break;
            }
        }
        uc.RenderView = false;
    }

    /// <summary>
    /// If the top window is of another type, nothing happens and act is not called. Otherwise only
    /// that one window is popped.
    /// </summary>
    public static void PopCavNode(UIRootType rootType, System.Action act = null)
    {
        if (canvasOrderList.Count == 0)
            return;
        CanvasExtract first = canvasOrderList.Last.Value;
        if (first.rootType == rootType)
            PopCavNode(act);
    }

    /// <summary>
    /// Closes removeCounter windows from the top with no callback; CavPopLayerType holds counts for
    /// this.
    /// </summary>
    public static void PopCavNode(int removeCounter = 1)
    {
        PopCavNode(null, removeCounter);
    }

    /// <summary>
    /// Empties the whole stack, clearing RenderViewInRace on each C# script. Windows are not
    /// toggled, and the background is not restored.
    /// </summary>
    public static void PopCavNodeInRace()
    {
        CanvasExtract res = null;
        while (canvasOrderList.Count > 0)
        {
            res = canvasOrderList.Last.Value;
            res.csharpScript.RenderViewInRace = false;
            canvasOrderList.RemoveLast();
        }
    }

    /// <summary>
    /// Because the loop keeps overwriting removeEx, the match nearest the top wins. Windows beneath
    /// are not reshown.
    /// </summary>
    public static void RemoveCavNode(UIRootType rootType)
    {
        if (canvasOrderList.Count == 0) return;
        CanvasExtract removeEx = null;
        foreach (var item in canvasOrderList)
        {
            if (item.rootType != rootType) continue;
            removeEx = item;
        }
        if (removeEx != null)
        {
            removeEx.ToggleCanvas(false);
			canvasOrderList.Remove (removeEx);
        }
    }

    /// <summary>
    /// With a stack of [A, B, C] and removeCounter 2, C then B are hidden and removed, leaving A.
    /// The loop stops early if the stack runs out.
    /// </summary>
    public static void PopCavNode(System.Action callback, int removeCounter = 1)
    {
        CanvasExtract removeEx = null;
        if (canvasOrderList.Count == 0)
        {
            UnityEngine.Debug.LogWarning("There is no num Left now");
            return;
        }
        //当有RemoveCounter时,批量删除界面;
        while (canvasOrderList.Count > 0 && removeCounter > 0)
        {
            // After the loop, removeEx is the last window removed, which is the deepest one
            // popped. The restore steps below act on it.
            removeEx = canvasOrderList.Last.Value;
            removeEx.ToggleCanvas(false);
            canvasOrderList.RemoveLast();
			// Closing the Pvp window shuts both the TCP and UDP clients and stops their
			// dispatchers.
			if (removeEx.rootType == UIRootType.Pvp) {
                //关闭tcp
				SocketClient.GetInstance ().Close ();
				SocketDispatcher.getInstance ().StopDispatch();
                //关闭udp
                BpUdpClient.GetInstance().Close();
                UdpDispatcher.getInstance().StopDispatch();
			}
            --removeCounter;
        }
        //界面堆栈为0时,恢复LUA脚本开启时的场景;
        if (canvasOrderList.Count == 0)
        {
            // In fight or null state, an empty stack leaves the scene as it is. Otherwise the
            // background entry registered by Init is reshown, Lua is told to restore the top bar
            // view, and the background and top bar are refreshed.
            if (GameManager.CurrState != GameStateType.GameFight && GameManager.CurrState != GameStateType.Game_Null)
            {
                if (!backgroundCav.Visible)
                    uiRootPrefabDict[(int)UIRootType.Backgroud].ToggleCanvas(true);
                CallLuaCanvNode(PushOrPop.Pop);
                OnBGRefresh();
            }
        }
        else
        {
            // 保险计,最后一个可见属性;
            LuaCavManager.CanvasExtract ce = LuaCavManager.Current;
            // Passes the Equip window's Lua parameter back to the window below, but only if that
            // window is Rabbit.
            if (removeEx.rootType == UIRootType.Equip) {
                ce.ResetLuaParam(UIRootType.Rabbit, removeEx.luaScript.Para);
            }
            // A translucent top lets the window under it show through. For example, popping C from
            // [A, B translucent, C] reshows A as well, unless C was PopSweep.
            if (ce.winType == WinType.Normal_Translucence && canvasOrderList.Last.Previous != null && removeEx.rootType != UIRootType.PopSweep)
            {
                LuaCavManager.CanvasExtract visEx = canvasOrderList.Last.Previous.Value;
                visEx.ToggleCanvas(true);
            }

            // After a Pop or LevelDetail closes, the window beneath was never hidden, so it is
            // only refreshed and not toggled again.
            if (removeEx.winType != WinType.Pop && removeEx.rootType != UIRootType.LevelDetail)
                ce.ToggleCanvas(true);

            ce.UpdateCanvas();
        }
        // PopWin is closed once no Pop window remains anywhere in the stack. The ship is
        // re-enabled only when the removed window was a Pop and the stack is now empty.
        if (!HasPopWin())
        {
                GameManager.PopWin.Close(false);
                if (null != removeEx && removeEx.winType == WinType.Pop && CurrType == UIRootType.None)
                {
                    GameManager.HomelandWin.ShipEnable();
                }
        }

        // Runs after every restore step, so it sees the final stack.
        if (null != callback)
        {
            callback();
        }
    }

    /// <summary>
    /// Push sends false and Pop sends true for the top bar's background view status.
    /// </summary>
    public static void CallLuaCanvNode(PushOrPop p)
    {
        switch (p)
        {
            case PushOrPop.Push:
                LuaCmdSender.SendLuaCommander(LuaCmdType.ToggleBackgroundViewStatus, (int)UIRootType.TopBar, false);
                break;
            case PushOrPop.Pop:
                LuaCmdSender.SendLuaCommander(LuaCmdType.ToggleBackgroundViewStatus, (int)UIRootType.TopBar, true);
                break;
        }
    }

    /// <summary>
    /// For example, "Shop" loads "Cav/Shop.lua".
    /// </summary>
    public static void LoadLuaCav(string wndName)
    {
        GameManager.LoadLuaScript(luaWndDir + wndName + ".lua");
    }


    /// <summary>
    /// 向所有UI窗口广播脚本;
    /// 用于通知窗口,重新抓取Native相关的类的数据;
    /// </summary>
	public static void BroadcastCsharpNote(string method, object arg)
    {
        // Copying the stack first keeps the loop safe if a window pushes or pops while handling
        // the note; modifying a LinkedList during its own foreach throws
        // InvalidOperationException. Only shown C# windows act on the note.
        LinkedList<LuaCavManager.CanvasExtract> tempOrderList = new LinkedList<CanvasExtract>();
        foreach(var e in canvasOrderList)
        {
            tempOrderList.AddLast(e);
        }
		foreach (var item in tempOrderList)
        {
            item.BroadCastNote(method, arg);
        }
    }

    /// <summary>
    /// Sets the parameter on the first entry of that type counted from the bottom. That entry must
    /// have a Lua script.
    /// </summary>
    public static void ResetLuaParam(UIRootType rType, object value)
    {
        LinkedList<LuaCavManager.CanvasExtract> tempOrderList = new LinkedList<CanvasExtract>();
        foreach (var e in canvasOrderList)
        {
            tempOrderList.AddLast(e);
        }
        foreach (var item in tempOrderList)
        {
            if (item.rootType == rType)
            {
                item.luaScript.SetPara(value);
                break;
            }
        }
    }

    public static void BroadcastCsharpNote(string method)
    {
        LinkedList<LuaCavManager.CanvasExtract> tempOrderList = new LinkedList<CanvasExtract>();
        foreach (var e in canvasOrderList)
        {
            tempOrderList.AddLast(e);
        }
        foreach (var item in tempOrderList)
        {
            item.BroadCastNote(method);
        }
    }

    /// <summary>
    /// Drops registry entries whose script was destroyed, hides all live Aid windows, then clears
    /// the Aid host. Keys are collected first because a Dictionary cannot be changed while it is
    /// being enumerated.
    /// </summary>
    public static void ClearAidWin()
    {
        List<int> nullKeys = new List<int>();
        foreach(var item in uiRootPrefabDict)
        {
            if(item.Value.IsNull)
            {
                nullKeys.Add(item.Key);
            }
            else if(item.Value.winType == WinType.Aid)
            {
                item.Value.ToggleCanvas(false);
            }
        }
        foreach (var key in nullKeys)
        {
            uiRootPrefabDict.Remove(key);
        }
        GameManager.AidWin.Clear();
    }

    #region 私有


    /// <summary>
    /// The back button is shown for every type except TipMessage and CreatePlayer. The background
    /// is hidden only for CreatePlayer.
    /// </summary>
    private static void PopBackBtn(UIRootType type)
    {
        UIPopBase popWin = GameManager.PopWin;
        switch (type)
        {
            case UIRootType.TipMessage:
            case UIRootType.CreatePlayer:
                break;
            default:
                popWin.ShowBackBtn();
                break;

        }
        if (type == UIRootType.CreatePlayer)
        {
            popWin.ShowBg(false);
        }else{
            popWin.ShowBg(true);
        }
    }

    /// <summary>
    /// Scans the whole stack, not only the top.
    /// </summary>
    private static bool HasPopWin()
    {
        System.Collections.Generic.LinkedListNode<LuaCavManager.CanvasExtract> item;
        for (item = LuaCavManager.canvasOrderList.Last; item != null; item = item.Previous)
        {
            if (item.Value.winType == WinType.Pop)
                return true;
        }
        return false;
    }

    #endregion

    /// <summary>
    /// Sets the player flag before asking the background's Lua side to close the button. It needs
    /// Init to have set backgroundCav.
    /// </summary>
    public static void CloseFirstRecharge()
    {
        GameManager._Player.flagInfo.isFirstRecharge = true;
        backgroundCav.func("CloseFirstRechargeBtn");
    }

    /* 内部类 */

    public class CanvasExtract
    {
        /// <summary>
        /// The canvas whose sorting fields the push methods overwrite.
        /// </summary>
        public Canvas cav;
        public LuaUICanvas luaScript;
        public UIScriptBase csharpScript;
        /// <summary>
        /// Set by Create to Lua when a LuaUICanvas exists, otherwise to CSharp. It selects which
        /// script ToggleCanvas, UpdateCanvas and IsNull use.
        /// </summary>
        public WinComponentType cmpType;
        public WinType winType;
        public UIRootType rootType;

        public Transform Trans{
            get { return cav.transform; }
        }

        /// <summary>
        /// Uses Unity's null check on the active script, so a destroyed component counts as null.
        /// </summary>
        public bool IsNull{
            get {
                if (cmpType == WinComponentType.Lua)
                {
                    return !luaScript;
                }
                return !csharpScript;
            }
        }

        /// <summary>
        /// 重写某个LuaUICanvas的Para;
        /// 用于界面之间的数据传输;
        /// </summary>
        public void ResetLuaParam(UIRootType rType, object value)
        {
            if (this.rootType == rType)
            {
                luaScript.SetPara(value);
            }
        }

        /// <summary>
        /// 开关窗口;
        /// 重置窗口数据;
        /// </summary>
        public void ToggleCanvas(bool isShow, object para)
        {
            ToggleCanvas(isShow, para, null);
        }

        /// <summary>
        /// A null para or uiPara leaves the stored value unchanged, so hiding a window keeps its
        /// last parameters.
        /// </summary>
        public void ToggleCanvas(bool isShow, object para, object uiPara)
        {
            if (cmpType == WinComponentType.Lua)
            {
                if (para != null)
                    luaScript.SetPara(para);
                if (uiPara != null)
                    luaScript.SetUIPara(uiPara);
                luaScript.RenderView = isShow;
            }
            else
            {
                if (para != null)
                    csharpScript.SetPara(para);
                if (uiPara != null)
                    csharpScript.SetUIPara(uiPara);
                csharpScript.RenderView = isShow;
            }
        }

        public void ToggleCanvas(bool isShow)
        {
            ToggleCanvas(isShow, null, null);
        }

        /// <summary>
        /// Lua windows and hidden C# windows ignore the note.
        /// </summary>
        public void BroadCastNote(string method)
        {
            if (cmpType == WinComponentType.CSharp && csharpScript.RenderView)
            {
                csharpScript.BroadCastNote(method);
            }
        }

        public void BroadCastNote(string method, object arg)
        {
            if (cmpType == WinComponentType.CSharp && csharpScript.RenderView)
            {
                csharpScript.BroadCastNote(method, arg);
            }
        }

        public void UpdateCanvas()
        {
            if (cmpType == WinComponentType.Lua)
            {
                luaScript.OnErgodicUpdata();
            }
            else
            {
                csharpScript.OnErgodicUpdata();
            }
        }

        /// <summary>
        /// When the object has no LuaUICanvas, winType is read from the C# script, so at least one
        /// of the two must be present.
        /// </summary>
        public static CanvasExtract Create(GameObject go, UIRootType rType)
        {
            var extract = new CanvasExtract();
            extract.cav = go.GetComponent<Canvas>();
            extract.luaScript = go.GetComponent<LuaUICanvas>();
            extract.csharpScript = go.GetComponent<UIScriptBase>();
            extract.rootType = rType;
            if (extract.luaScript)
            {
                extract.winType = extract.luaScript.winType;
                extract.cmpType = WinComponentType.Lua;
            }
            else
            {
                extract.winType = extract.csharpScript.winType;
                extract.cmpType = WinComponentType.CSharp;
            }
            return extract;

        }

        /// <summary>
        /// On the C# side, panelPath must be a decimal integer; otherwise int.Parse throws
        /// FormatException.
        /// </summary>
        public void FindCanvasWidget(string panelPath, string widgetPath)
        {
            if (luaScript)
            {
                luaScript.FindWidget(panelPath, widgetPath);
            }
            else
            {
                csharpScript.FindWidget(int.Parse(panelPath), widgetPath);
            }
        }
    }

    public enum PushOrPop
    {
        Push,
        Pop
    }

    /// <summary>
    /// How many stacked windows PopCavNode(int) closes to leave a given layer.
    /// </summary>
    public static class CavPopLayerType
    {
        /// <summary>
        /// The rank window alone, before opening the ladder or PvP from it.
        /// </summary>
        public const int POP_RANK = 1;
    }
}

/// <summary>
/// 描述LUA栈方法;
/// </summary>
public static class LuaCmdSender
{
    /// <summary>
    /// Null until InitCmd runs. It then maps each LuaCmdType value to its own name, which is the
    /// Lua function that gets called.
    /// </summary>
    static Dictionary<LuaCmdType, string> luaCmdReflection;

    /// <summary>
    /// 初始化方法;
    /// 描述LUA方法与C#枚举类映射;
    /// </summary>
    public static void InitCmd()
    {
        // A fresh dictionary is built on each call, so calling InitCmd again does not hit
        // duplicate keys.
        luaCmdReflection = new Dictionary<LuaCmdType, string>();
        foreach(LuaCmdType l in Enum.GetValues(typeof(LuaCmdType)))
        {
            luaCmdReflection.Add (l, l.ToString ());
        }
    }

    /// <summary>
    /// Calls the Lua function named after actionType with args; InitCmd must run first.
    /// </summary>
    public static void SendLuaCommander(LuaCmdType actionType, params object[] args)
    {
        iLua.LuaUnityInteraction.callLua(luaCmdReflection[actionType], args);
    }

    /// <summary>
    /// luaFunc must be a LuaInterface.LuaFunction; other objects throw InvalidCastException.
    /// </summary>
    public static void OnLua(object luaFunc, params object[] para)
    {
        LuaInterface.LuaFunction func = (LuaInterface.LuaFunction)luaFunc;
        func.Call(para);
    }
}

namespace iLua
{
    public class LuaUIBase : MonoBehaviour
    {
        public bool logArgs;

        //当前对象是否启用了Update;
        [HideInInspector]
        public bool enableUpdate = false;

        //Lua传输过来的参数部分;
        protected object para;

        protected object uiParam;

        //是否初始化过;
        protected bool mInit;

        //事件处理部分;
        protected System.Action onShowDel;
        protected System.Action onCloseDel;
        protected System.Action onUpdataDel;
        protected System.Action onRenderDel;

        /// <summary>
        /// Cached on first access to RectTrans.
        /// </summary>
        RectTransform mRect;
        /// <summary>
        /// Filled by collectArgs, keyed by the child's name minus its first character.
        /// </summary>
        Dictionary<string, UnityEngine.Object> mArgs = new Dictionary<string, UnityEngine.Object>();
        public Dictionary<string, UnityEngine.Object> args
        {
            get
            {
                return mArgs;
            }
        }

        public object Para { get { return para; } }
        public object UIParam { get { return uiParam; } }

        public void SetUIPara(object para)
        {
            this.uiParam = para;
        }
        public void SetPara(object para)
        {
            this.para = para;
        }
        public RectTransform RectTrans
        {
            get
            {
                if (mRect == null)
                {
                    mRect = transform as RectTransform;
                }
                return mRect;
            }
        }
        /// <summary>
        /// The setter only calls SetActive when the state actually changes.
        /// </summary>
        public virtual bool Visible
        {
            get
            {
                return gameObject.activeSelf;
            }
            set
            {
                if (gameObject.activeSelf != value)
                    gameObject.SetActive(value);
            }
        }
        /// <summary>
        /// Counts as rendering only when active and sitting at the anchor. SqrMagnitude below 0.1
        /// means within about 0.316 units, so a window moved off screen reads false. The setter
        /// does nothing here.
        /// </summary>
        public virtual bool RenderView
        {
            get
            {
                if (Visible && RectTrans)
                {
                    return RectTrans.anchoredPosition.SqrMagnitude() < 0.1f;
                }
                return false;
            }
            set
            {
            }
        }
        

        protected virtual void Initialize()
        {

        }

        protected virtual void OnEnable()
        {

        }

        protected virtual void OnDisable()
        {

        }

        public virtual void Awake()
        {
        }

        public virtual void Start()
        {
        }

        public object[] func(string funcName, params object[] args)
        {
            return LuaUnityInteraction.func(funcName, this, args);
        }
        /// <summary>
        /// Logs a warning and returns null for unknown names.
        /// </summary>
        public UnityEngine.Object arg(string name)
        {
            UnityEngine.Object obj;
            if (mArgs.TryGetValue(name, out obj))
            {
                return obj;
            }
            DebugUtils.WLog("ucWnd " + gameObject.name + " has no argument: " + name);
            return null;
        }
        /// <summary>
        /// firstLayer true scans only direct children; false walks the whole subtree.
        /// </summary>
        protected void collectArgs<T>(char affix, bool firstLayer) where T : LuaUIBase
        {
            collectChildArgs<T>(this.transform, affix, firstLayer);
        }

        /// <summary>
        /// 收集子UI节点;
        /// 用于Lua层;
        /// </summary>
        /// <param name="affix">字头</param>
        protected void collectArgs<T>(char affix, object para = null) where T : LuaUIBase
        {
            // Scans direct children only and applies para to every match.
            collectChildArgs<T>(this.transform, affix, true, para);
        }

        protected void collectArgs<T>(Transform parent, char affix, object para = null) where T : LuaUIBase
        {
            collectChildArgs<T>(parent, affix, true, null);
        }

        void collectChildArgs<T>(Transform parent, char affix, bool firstChildLayer, object para) where T : LuaUIBase
        {
            for(int i = 0; i < parent.childCount; i++)
            {
                Transform item = parent.GetChild(i);
                if (item.name[0] == affix)
                {
                    string name = item.name.Substring(1, item.name.Length - 1);
                    if (mArgs.ContainsKey(name))
                    {
                        DebugUtils.WLog("Exist Argument Name: " + name);
                    }
                    T t = (T)item.gameObject.GetComponent<T>();
                    if (para != null)
                    {
                        t.SetPara(para);
                    }
                    mArgs[name] = t;
                }
                if(!firstChildLayer)
                {
                    // Deeper levels go through the overload without para, so they register
                    // children without setting a parameter.
                    collectChildArgs<T>(item, affix,false);
                }
            }

        }

        protected void collectChildArgs<T>(Transform parent, char affix, bool firstChildLayer) where T : LuaUIBase
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform item = parent.GetChild(i);
                if (item.name[0] == affix)
                {
                    string name = item.name.Substring(1, item.name.Length - 1);
                    if (mArgs.ContainsKey(name))
                    {
                        DebugUtils.WLog("Exist Argument Name: " + name);
                    }
                    T t = (T)item.gameObject.GetComponent<T>();
                    mArgs[name] = t;
                }
                if (!firstChildLayer)
                {
                    collectChildArgs<T>(item, affix, false);
                }
            }
        }
        /// <summary>
        /// 处理LUA回调;
        /// 事件传递 => 直接调用无参;
        /// </summary>
        /// <param name="evtType">事件类型</param>
        /// <param name="luaObj">Lua回调方法</param>
        public void HandleUIDelegateEvt(int evtType, object luaObj)
        {
            LuaEvtHandlerType type = (LuaEvtHandlerType)evtType;
            switch (type)
            {
                //更新;
                case LuaEvtHandlerType.EvtShow:
                    onShowDel += () => { OnLua(luaObj); };
                    break;
                case LuaEvtHandlerType.EvtUpdata:
                    onUpdataDel += () => { OnLua(luaObj); };
                    break;
                case LuaEvtHandlerType.EvtClose:
                    onCloseDel += () => { OnLua(luaObj); };
                    break;
                case LuaEvtHandlerType.EvtRender:
                    onRenderDel += () => { OnLua(luaObj); };
                    break;
            }
        }

        /// <summary>
        /// 处理LUA回调;
        /// 事件传递 => 需要参数;
        /// </summary>
        /// <param name="evtType">事件类型</param>
        /// <param name="luaObj">Lua回调方法</param>
        /// <param name="para">参数</param>
        public void HandleUIDelegateEvt(int evtType, object luaObj, object para)
        {
            LuaEvtHandlerType type = (LuaEvtHandlerType)evtType;
            switch (type)
            {
                //更新;
                case LuaEvtHandlerType.EvtShow:
                    onShowDel += () => { OnLua(luaObj, para); };
                    break;
                case LuaEvtHandlerType.EvtUpdata:
                    onUpdataDel += () => { OnLua(luaObj, para); };
                    break;
                case LuaEvtHandlerType.EvtClose:
                    onCloseDel += () => { OnLua(luaObj, para); };
                    break;
                case LuaEvtHandlerType.EvtRender:
                    onRenderDel += () => { OnLua(luaObj, para); };
                    break;
            }
        }

        protected virtual void OnRender()
        {
            if (null != onRenderDel)
            {
                onRenderDel();
            }
        }

        /// <summary>
        /// Hiding runs the same close callbacks that OnClose runs.
        /// </summary>
        protected virtual void OnShow(bool vis)
        {
            if (vis)
            {
                if (onShowDel != null)
                    onShowDel();
            }
            else
            {
                if (onCloseDel != null)
                    onCloseDel();
            }
        }

        protected virtual void OnClose()
        {
            if (onCloseDel != null)
                onCloseDel();
        }

        public void OnUpdata()
        {
            if (onUpdataDel != null)
                onUpdataDel();
        }

        /// <summary>
        /// Refreshes only the collected children that currently render, without recursing into
        /// their own children. Every value in args must be a LuaUIBase.
        /// </summary>
        public void OnErgodicUpdata()
        {
            LuaUIBase ui;
            foreach (UnityEngine.Object obj in args.Values)
            {
                ui = obj as LuaUIBase;
                if (ui.RenderView)
                    ui.OnUpdata();
            }
        }

        protected void OnLua(object luaFunc, params object[] para)
        {
            LuaInterface.LuaFunction func = (LuaInterface.LuaFunction)luaFunc;
            func.Call(para);
        }

        protected virtual void OnDestroy()
        {
        }
    }
}

/// <summary>
/// Overrides FindWidget only to forward to the base class.
/// </summary>
public class LuaUIBgCav : LuaUICanvas
{
    public override void FindWidget(string panelName, string widgetName)
    {
        base.FindWidget(panelName, widgetName);
    }
}
