/*
 * Creates and syncs lists of UI objects over several frames, using coroutines run on a singleton
 * component. The generic Create starts SyncDynamicScrList<TItem,TInfo> under a name the caller
 * gives. The GameObject-list Create uses a key built from the list's hash code. Both first stop
 * any job stored under the same key, so a new sync of the same list cancels the old one. Syncs
 * reuse existing objects, clone missing ones with a short wait between clones, hide the surplus,
 * and then call a completion callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 创建物体
/// </summary>
public class ItemsCreater : MonoBehaviour
{
    /// <summary>
    /// Maps a job name to its running coroutine, so a later call under the same name can stop it.
    /// </summary>
    Dictionary<string, Coroutine> _CoroutineDict = new Dictionary<string, Coroutine>();


    public static ItemsCreater getInstance()
    {
        // The as cast yields null when the singleton is not an ItemsCreater.
        ItemsCreater creater = Singleton.getInstance("ItemsCreater") as ItemsCreater;
        return creater;
    }  


    /// <summary>
    /// 基于已有的方法，进行创建，多类型动态创建
    /// </summary>
    /// <typeparam name="TItem"></typeparam>
    /// <typeparam name="TInfo"></typeparam>
    /// <param name="name"></param>
    /// <param name="items"></param>
    /// <param name="infos"></param>
    /// <param name="prefab"></param>
    /// <param name="parent"></param>
    /// <param name="finishAct"></param>
    /// <param name="restScale"></param>
    /// <param name="obj"></param>
    public Coroutine Create<TItem, TInfo>(string name, List<TItem> items, List<TInfo> infos,
        GameObject prefab, Transform parent = null, UnityEngine.Events.UnityAction finishAct = null,
        bool restScale = true, params object[] obj)
        where TItem : UnityEngine.Component, IItems<TInfo>
    {
        // Resolves to this class's StopCoroutine(string), which looks up the dictionary, not
        // Unity's string-based overload.
        StopCoroutine(name);

        Coroutine cor = StartCoroutine(SyncDynamicScrList(items, infos, prefab, parent,  restScale,finishAct, obj));

        AddToDict(name, cor);

        return cor;
    }

    /// <summary>
    /// 动态创建物体,带有回调函数，带有协程时间，延时加载
    /// </summary>
    /// <param name="origin"></param>
    /// <param name="realLth"></param>
    /// <param name="temp"></param>
    /// <param name="parent">要放到哪个父物体尾巴上</param>
    /// <param name="onItemCreater">控制物体回调</param>
    /// <param name="onComplete">加载完毕回调</param>
    public Coroutine Create(List<GameObject> origin, int realLth,
        GameObject temp, Transform parent, ItemCretaterDel onItemCreater, System.Action onComplete)
    {
        // Jobs are keyed by the origin list, so only a new sync of the same list cancels the
        // earlier one.
        string key = "origin" + origin.GetHashCode();
        StopCoroutine(key);

        Coroutine cor = StartCoroutine(SyncDynamicScrList(origin, realLth, temp, parent, onItemCreater, onComplete));

        AddToDict(key, cor);

        return cor;
    }
    #region 动态创建（旧方法）

    public void SyncDynamicScrList(List<LuaUIScrNode> origin, GameObject temp, Transform parent, int realLth)
    {
        StartCoroutine(IESyncDynamicScrList(origin, temp, parent, realLth));
    }
    #endregion


    /// <summary>
    /// Overwrites an existing entry, so only the latest coroutine under a name is kept.
    /// </summary>
    void AddToDict(string name, Coroutine cor) {
        if (_CoroutineDict.ContainsKey(name))
        {
            _CoroutineDict[name] = cor;
        }
        else
        {
            _CoroutineDict.Add(name, cor);
        }
    }

    /// <summary>
    /// 停止协成方法
    /// </summary>
    /// <param name="name"></param>
    public void StopCoroutine(string name) {
        if (_CoroutineDict.ContainsKey(name))
        {
            Coroutine cor = _CoroutineDict[name];
            if (cor != null)
            {
                StopCoroutine(cor);
            }
            // The entry is removed whether or not the coroutine had already ended.
            _CoroutineDict.Remove(name);
        }
    }

    #region 协程
    /// <summary>
    /// 自定义方法
    /// </summary>
    /// <param name="origin">被克隆物体list</param>
    /// <param name="realLth">真实物体大小</param>
    /// <param name="temp">被克隆物体</param>
    /// <param name="parent">被克隆物体父物体</param>
    /// <param name="onItemCreate">操作每个物体执行的自定义方法</param>
    /// <param name="onComplete">完成之后的回掉</param>
    public IEnumerator SyncDynamicScrList(List<GameObject> origin, int realLth,
        GameObject temp, Transform parent, ItemCretaterDel onItemCreate, System.Action onComplete)
    {
        int originLth = origin.Count;
        int lerp = realLth - originLth;
        //先对一开始的物体进行控制
        for (int i = 0; i < originLth; i++)
        {
            // This equals i < realLth, since lerp > 0 means realLth exceeds originLth. Example:
            // with 5 objects and realLth 3, indices 0 to 2 are shown and called back while 3 and 4
            // are hidden. With realLth 7, all five are shown and then two more are cloned.
            var vis = lerp > 0 || i < realLth;
            ExtensionFunction.Visible(origin[i], vis);

            if (vis)
            {
                onItemCreate(origin[i], i);
            }
        }

        //克隆出新的物体
        if (lerp > 0)
        {
            for (int i = 0; i < lerp; i++)
            {
                //将克隆出来的物体自动添加进去
                GameObject clone = uGUIPlayTool.CloneSingleObject(temp, parent);
                uGUIPlayTool.SetRectParentFrame(clone.transform);
                // Names continue from the count before cloning, so with five originals the clones
                // are child1005 and child1006.
                clone.name = "child" + (1000 + originLth + i).ToString();

                origin.Add(clone);
                ExtensionFunction.Visible(clone, true);
                onItemCreate(clone, originLth + i);
                // Waiting 0.01 seconds after each clone spreads the work over several frames.
                yield return new WaitForSeconds(0.01f);
            }

        }

        if (onComplete != null)
        {
            onComplete();
        }
    }
    public IEnumerator SyncDynamicScrList<TItem, TInfo>(List<TItem> items, List<TInfo> infos, 
        GameObject prefab, Transform parent, bool restScale,
        UnityEngine.Events.UnityAction finishAct, params object[] obj)
        where TItem : UnityEngine.Component, IItems<TInfo>
    {
        if (items == null)
            items = new List<TItem>();

        for (int i = 0; i < infos.Count; i++)
        {
            // Slots with an existing non-null item are reused and re-initialised without waiting.
            // Only new instances cost a frame plus 0.01 seconds each.
            if (i < items.Count && items[i] != null)
            {          
                    ExtensionFunction.Visible(items[i], true);
                    items[i].Init(infos[i], i, obj);
            }
            else
            {
                yield return null;

                // With no parent given, the clone goes beside the prefab under the prefab's
                // parent.
                Transform _parent = parent == null ? prefab.transform.parent : parent;
               
                var go = Instantiate(prefab) as GameObject;
                if (go)
                {
                    go.transform.SetParent(_parent);
                    go.transform.localPosition = Vector3.zero;
                    // restScale true resets the scale to one; false copies the prefab's local
                    // scale.
                    go.transform.localScale = restScale ? Vector3.one : prefab.transform.localScale;
                    go.transform.localEulerAngles = Vector3.zero;

                    ExtensionFunction.Visible(go, true);

                    var sc = go.GetComponent<TItem>();
                    // An instance without a TItem component is still parented and shown, but is
                    // not added to items.
                    if (sc)
                    {
                        sc.Init(infos[i], i, obj);

                        items.Add(sc);
                    }

                }

                yield return new WaitForSeconds(0.01f);
            }
        }

        // Items beyond the info count stay alive but are hidden, ready for a later, longer sync.
        for (int i = infos.Count; i < items.Count; i++)
        {
            ExtensionFunction.Visible(items[i], false);
        }

        // finishAct runs only after the current frame has been rendered.
        yield return new WaitForEndOfFrame();
        finishAct.DoAction();

    }


    public IEnumerator IESyncDynamicScrList(List<LuaUIScrNode> origin, GameObject temp, Transform parent, int realLth)
    {
        // Waits one frame before counting, then clones only when realLth exceeds the list. Each
        // clone's LuaUIScrNode is initialised before it joins origin, and ToggleUnityComponent
        // receives the range 0 to realLth last.
        yield return null;

        int originLth = origin.Count;
        int lerp = realLth - originLth;


        if (lerp > 0)
        {
            for (int i = 0; i < lerp; i++)
            {
                //将克隆出来的物体自动添加进去
                GameObject clone = uGUIPlayTool.CloneSingleObject(temp, parent);
                uGUIPlayTool.SetRectParentFrame(clone.transform);
                clone.name = "child" + (1000 + originLth + i).ToString();

                //添加一个Node
                LuaUIScrNode node = clone.GetComponent<LuaUIScrNode>();
                node.Initialize();
                origin.Add(node);

                yield return new WaitForSeconds(0.01f);
            }
        }

        uGUIPlayTool.ToggleUnityComponent(origin, 0, realLth);
    }

    //创建
    public TItem Create<TItem>(GameObject prefab, Transform parent = null, bool restScale = true)
        where TItem : MonoBehaviour
    {
        // Creates one instance synchronously, with the same parent, position, rotation and scale
        // rules as the generic sync, and returns its TItem or null.
        Transform _parent = parent == null ? prefab.transform.parent : parent;
        var go = Instantiate(prefab) as GameObject;
        if (go)
        {
            go.transform.SetParent(_parent);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = restScale ? Vector3.one : prefab.transform.localScale;
            go.transform.localEulerAngles = Vector3.zero;

            var sc = go.GetComponent<TItem>();
            return sc;
        }
        return null;
    }
    #endregion

    /// <summary>
    /// 创建物体结构接口
    /// </summary>
    /// <param name="go">新的物体</param>
    /// <param name="infoIndex">物体ID</param>
    public delegate void ItemCretaterDel(GameObject go, int infoIndex);

}
