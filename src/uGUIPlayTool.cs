using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// uGUI helpers: showing and hiding widgets, loading sprites and window prefabs, parenting UI
/// objects, growing and shrinking lists of template copies, and small text and time formatting.
/// Sprites live under Resources "Sprite/", window prefabs are "&lt;dir&gt;/Cav_&lt;UIRootType&gt;".
/// </summary>
public static class uGUIPlayTool
{
    private const string SPRITE_ROOT = "Sprite/";
    private const string WINDOW_PREFIX = "Cav_";

    /// <summary>
    /// Whether debug log files may be written (ProtoFileLog); off unless a build turns it on.
    /// </summary>
    public static bool fileAccess = false;

    #region 显示隐藏
    public static void ToggleVisible(this GameObject go, bool vis)
    {
        if (go)
        {
            go.Visible(vis);
        }
    }

    public static void ToggleVisible(this Component cmp, bool vis)
    {
        if (cmp)
        {
            cmp.Visible(vis);
        }
    }

    /// <summary>
    /// Hides every element.
    /// </summary>
    public static void ToggleUnityComponent<T>(this IList<T> grp) where T : Object
    {
        ToggleUnityComponent(grp, 0, 0);
    }

    /// <summary>
    /// Shows only the element at index.
    /// </summary>
    public static void ToggleUnityComponent<T>(this IList<T> grp, int index) where T : Object
    {
        ToggleUnityComponent(grp, index, 1);
    }

    /// <summary>
    /// Shows the length elements from start on and hides all others; null elements are skipped.
    /// </summary>
    public static void ToggleUnityComponent<T>(this IList<T> grp, int start, int length) where T : Object
    {
        if (grp == null)
        {
            return;
        }
        for (int i = 0; i < grp.Count; i++)
        {
            ToggleObject(grp[i], i >= start && i < start + length);
        }
    }

    /// <summary>
    /// Turns a widget's interaction on or off: a Selectable's interactable flag, otherwise the
    /// behaviour itself (a disabled SingleUIResponse gets no pointer events).
    /// </summary>
    public static void ToggleEnable(Behaviour widget, bool enable)
    {
        if (!widget)
        {
            return;
        }
        Selectable selectable = widget as Selectable;
        if (selectable != null)
        {
            selectable.interactable = enable;
        }
        else
        {
            widget.enabled = enable;
        }
    }

    /// <summary>
    /// The layer's star slots (ladderLevelStar of them) are shown, and the first star of them are
    /// on.
    /// </summary>
    public static void ToggleLadderStarGrp(Toggle[] starGrp, DataLadderLevel layer, int star)
    {
        int slotCount = layer == null ? 0 : layer.ladderLevelStar;
        for (int i = 0; i < starGrp.Length; i++)
        {
            ToggleVisible(starGrp[i], i < slotCount);
            if (starGrp[i])
            {
                starGrp[i].isOn = i < star;
            }
        }
    }

    private static void ToggleObject(Object obj, bool vis)
    {
        GameObject go = obj as GameObject;
        if (go != null)
        {
            ToggleVisible(go, vis);
        }
        else
        {
            ToggleVisible(obj as Component, vis);
        }
    }
    #endregion

    #region 资源加载
    /// <summary>
    /// Sets the image's sprite from Resources "Sprite/&lt;path&gt;"; nativeSize also resizes the image
    /// to the sprite.
    /// </summary>
    public static void LoadTextruePrefab(string path, Image img, bool nativeSize = false)
    {
        if (!img || string.IsNullOrEmpty(path))
        {
            return;
        }
        Sprite sprite = LoadTextrueSprite(path.StartsWith(SPRITE_ROOT) ? path : SPRITE_ROOT + path);
        if (sprite == null)
        {
            return;
        }
        img.sprite = sprite;
        if (nativeSize)
        {
            img.SetNativeSize();
        }
    }

    public static Sprite LoadTextrueSprite(string path)
    {
        return Resources.Load(path, typeof(Sprite)) as Sprite;
    }

    /// <summary>
    /// A picture kept as raw bytes (Resources "Sprite/&lt;name&gt;.bytes") as a sprite of the given size.
    /// </summary>
    public static Sprite LoadBytesSprite(string name, int width, int height)
    {
        TextAsset bytes = Resources.Load(SPRITE_ROOT + name, typeof(TextAsset)) as TextAsset;
        if (bytes == null)
        {
            return LoadTextrueSprite(SPRITE_ROOT + name);
        }
        Texture2D tex = new Texture2D(width, height);
        tex.name = name;
        Sprite sprite = Sprite.Create(tex, new Rect(0f, 0f, width, height), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    /// <summary>
    /// The icon of a resource (a ResType value) on the image; the names are the ones the reward
    /// icons use.
    /// </summary>
    public static void LoadResPrefab(int resType, Image img)
    {
        ResType type = (ResType)resType;
        string icon;
        if (type == ResType.Gold || type == ResType.RES_GOLD)
            icon = "Gold";
        else if (type == ResType.Diamond || type == ResType.RES_DIAMOND)
            icon = "Diamond";
        else if (type == ResType.Carrot)
            icon = "carrot";
        else if (type == ResType.Stamina)
            icon = "stamina_h";
        else if (type == ResType.EquipStone)
            icon = "equipStone";
        else if (type == ResType.ExchangeTicket)
            icon = "exchangeTicket";
        else if (type == ResType.CoreEnergy)
            icon = "Icon/Item/icon_item_1013";
        else if (type == ResType.EndlessKey)
            icon = ConfigDataModel.getInstance().GetItemInfo(1016).itemIcon;
        else
            icon = type.ToString();
        LoadTextruePrefab(icon, img, false);
    }

    /// <summary>
    /// The race grade picture for an evaluation value, "Sprite/RaceResult/gride_&lt;evaluation&gt;".
    /// </summary>
    public static void GetRaceLevelGrideSpr(int evaluation, Image img)
    {
        LoadTextruePrefab("RaceResult/gride_" + evaluation, img, true);
    }

    /// <summary>
    /// Instantiates the window prefab dir/Cav_&lt;type&gt; and names the copy after the prefab (the
    /// Lua window name follows it). The copy is built inactive so no Awake runs before it is
    /// named; hidenBorn, or a prefab saved inactive (the race result), leaves it inactive until it is first shown.
    /// </summary>
    public static GameObject Load2DPrefab(UIRootType type, string dir, bool hidenBorn)
    {
        string name = WINDOW_PREFIX + type.ToString();
        GameObject prefab = GameAssetManager.getInstance().LoadPrefab(dir + "/" + name) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("uGUIPlayTool: no window prefab " + dir + "/" + name);
            return null;
        }
        bool prefabActive = prefab.activeSelf;
        prefab.SetActive(false);
        GameObject go = Object.Instantiate(prefab) as GameObject;
        prefab.SetActive(prefabActive);
        go.name = name;
        if (!hidenBorn && prefabActive)
        {
            go.SetActive(true);
        }
        return go;
    }
    #endregion

    #region 父节点与克隆
    /// <summary>
    /// Resets the local frame (position, rotation, scale) of an object already under its parent.
    /// </summary>
    public static void SetRectParentFrame(this Transform target)
    {
        ResetFrame(target, false);
    }

    public static void SetRectParentFrame(this Transform target, Transform parent)
    {
        SetRectParentFrame(target, parent, true);
    }

    /// <summary>
    /// Parents the object and resets its local frame; fullFrame also stretches a RectTransform
    /// over the whole parent (windows), otherwise its size is kept (bubbles, icons).
    /// </summary>
    public static void SetRectParentFrame(this Transform target, Transform parent, bool fullFrame)
    {
        target.SetParent(parent, false);
        ResetFrame(target, fullFrame);
    }

    /// <summary>
    /// A window prefab hung under a container: stretched over it, put last (drawn on top) and
    /// moved to the container's layer, so the container's camera draws it.
    /// </summary>
    public static void SetUIPrefabParentFrame(Transform target, Transform parent)
    {
        SetRectParentFrame(target, parent, true);
        target.SetAsLastSibling();
        SetLayer(target, parent.gameObject.layer);
    }

    /// <summary>
    /// Fits a container to the design aspect: on screens narrower than 1136x640 it keeps the used
    /// share of the height (GameManager.camScaleHeight) centred, leaving the black bars free.
    /// </summary>
    public static void UIParentMultiRes(RectTransform rect)
    {
        if (rect == null)
        {
            return;
        }
        float used = Mathf.Clamp01(GameManager.camScaleHeight);
        float margin = (1f - used) / 2f;
        rect.anchorMin = new Vector2(0f, margin);
        rect.anchorMax = new Vector2(1f, 1f - margin);
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;
    }

    /// <summary>
    /// A copy of the template under parent with the template's local frame.
    /// </summary>
    public static GameObject CloneSingleObject(Object template, Transform parent)
    {
        Object clone = Object.Instantiate(template);
        GameObject go = clone as GameObject;
        if (go == null && clone is Component)
        {
            go = ((Component)clone).gameObject;
        }
        if (go == null)
        {
            return null;
        }
        Transform src = template is GameObject ? ((GameObject)template).transform : (template as Component).transform;
        go.transform.SetParent(parent, false);
        go.transform.localPosition = src.localPosition;
        go.transform.localRotation = src.localRotation;
        go.transform.localScale = src.localScale;
        return go;
    }

    /// <summary>
    /// A copy placed at a world position and rotation, then put under parent where it stays.
    /// </summary>
    public static GameObject CloneSingleObject(GameObject template, Vector3 position, Vector3 eulerAngles, Transform parent)
    {
        GameObject go = Object.Instantiate(template, position, Quaternion.Euler(eulerAngles)) as GameObject;
        go.transform.SetParent(parent, true);
        go.transform.localScale = template.transform.localScale;
        return go;
    }

    /// <summary>
    /// A copy of a prefab as a child of parent, with a reset local frame and the parent's layer.
    /// </summary>
    public static GameObject AddChild(this Object prefab, Transform parent)
    {
        if (!prefab)
        {
            return null;
        }
        Object clone = Object.Instantiate(prefab);
        GameObject go = clone as GameObject;
        if (go == null && clone is Component)
        {
            go = ((Component)clone).gameObject;
        }
        if (go == null)
        {
            return null;
        }
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
            go.layer = parent.gameObject.layer;
        }
        ResetFrame(go.transform, false);
        return go;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
        {
            T found = t.GetComponent<T>();
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    private static void ResetFrame(Transform target, bool fullFrame)
    {
        target.localPosition = Vector3.zero;
        target.localRotation = Quaternion.identity;
        target.localScale = Vector3.one;
        RectTransform rect = target as RectTransform;
        if (rect != null && fullFrame)
        {
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.offsetMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;
        }
    }

    private static void SetLayer(Transform target, int layer)
    {
        target.gameObject.layer = layer;
        for (int i = 0; i < target.childCount; i++)
        {
            SetLayer(target.GetChild(i), layer);
        }
    }
    #endregion

    #region 动态列表
    /// <summary>
    /// Grows the list (copies or their T component) to count copies of template, shows the first
    /// count and hides the rest for reuse.
    /// </summary>
    public static void SyncDynamicScrList<T>(this List<T> list, GameObject template, Transform parent, int count) where T : Object
    {
        if (parent == null)
        {
            parent = template.transform.parent;
        }
        for (int i = list.Count; i < count; i++)
        {
            GameObject clone = CloneSingleObject(template, parent);
            SetRectParentFrame(clone.transform);
            clone.name = "child" + (1000 + i).ToString();
            T item = typeof(T) == typeof(GameObject) ? clone as T : clone.GetComponent(typeof(T)) as T;
            LuaUIScrNode node = item as LuaUIScrNode;
            if (node != null && !node.autoInit)
            {
                node.Initialize();
            }
            list.Add(item);
        }
        ToggleUnityComponent(list, 0, count);
    }

    /// <summary>
    /// Binds infos to items in order, instantiating prefab for missing rows (under parent, or the
    /// prefab's own parent) and hiding rows beyond the infos; each shown item gets Init(info,
    /// index, obj).
    /// </summary>
    public static void SyncDynamicScrList<TItem, TInfo>(List<TItem> items, List<TInfo> infos, GameObject prefab,
        Transform parent = null, bool restScale = true, params object[] obj)
        where TItem : Component, IItems<TInfo>
    {
        for (int i = 0; i < infos.Count; i++)
        {
            if (i < items.Count && items[i] != null)
            {
                ToggleVisible(items[i], true);
                items[i].Init(infos[i], i, obj);
                continue;
            }
            GameObject go = Object.Instantiate(prefab) as GameObject;
            go.transform.SetParent(parent == null ? prefab.transform.parent : parent);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = restScale ? Vector3.one : prefab.transform.localScale;
            go.transform.localEulerAngles = Vector3.zero;
            ToggleVisible(go, true);
            TItem item = go.GetComponent<TItem>();
            if (item != null)
            {
                item.Init(infos[i], i, obj);
                if (i < items.Count)
                {
                    items[i] = item;
                }
                else
                {
                    items.Add(item);
                }
            }
        }
        for (int i = infos.Count; i < items.Count; i++)
        {
            ToggleVisible(items[i], false);
        }
    }

    /// <summary>
    /// Rebuilds cmpList so that cmpList[i] is the T component of goList[i].
    /// </summary>
    public static void SyncComponentList<T>(this List<GameObject> goList, List<T> cmpList) where T : Component
    {
        cmpList.Clear();
        for (int i = 0; i < goList.Count; i++)
        {
            cmpList.Add(goList[i] == null ? null : goList[i].GetComponent<T>());
        }
    }

    /// <summary>
    /// A layout holds exactly count copies of element: extra copies are destroyed (hidden ones
    /// would still be laid out by some groups), missing ones cloned and shown.
    /// </summary>
    public static void SyncDynamicLayoutList<T>(List<T> list, GameObject element, Transform parent, int count) where T : Component
    {
        while (list.Count > count)
        {
            T last = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            if (last)
            {
                Object.Destroy(last.gameObject);
            }
        }
        for (int i = list.Count; i < count; i++)
        {
            GameObject clone = CloneSingleObject(element, parent);
            SetRectParentFrame(clone.transform);
            clone.name = element.name + i;
            ToggleVisible(clone, true);
            list.Add(clone.GetComponent<T>());
        }
    }

    /// <summary>
    /// Removes null entries, destroyed Unity objects included.
    /// </summary>
    public static void ListRemoveNull<T>(this List<T> list)
    {
        list.RemoveAll(item => item == null || (item is Object && !(item as Object)));
    }

    /// <summary>
    /// Grows the list with default values or cuts it to length.
    /// </summary>
    public static void ModifyStructListLength<T>(List<T> list, int length) where T : struct
    {
        if (list.Count > length)
        {
            list.RemoveRange(length, list.Count - length);
        }
        while (list.Count < length)
        {
            list.Add(default(T));
        }
    }

    public static void ModifyStructListLength<T>(LinkedList<T> list, int length) where T : struct
    {
        while (list.Count > length)
        {
            list.RemoveLast();
        }
        while (list.Count < length)
        {
            list.AddLast(default(T));
        }
    }
    #endregion

    #region 文字
    public static string FormatLang(LanguageConstantType type)
    {
        return ConfigDataModel.getInstance().GetBpWord(type).ReplaceSymbol();
    }

    /// <summary>
    /// Puts the word for type on every given text (e.g. the selected and unselected tab labels).
    /// </summary>
    public static void SetTextWidget(LanguageConstantType type, params Text[] txts)
    {
        string word = FormatLang(type);
        foreach (Text txt in txts)
        {
            if (txt)
            {
                txt.text = word;
            }
        }
    }

    /// <summary>
    /// Wraps content in a colour tag; hex is "RRGGBB" with or without '#'.
    /// </summary>
    public static string RichTextColor(string hex, string content)
    {
        return "<color=" + (hex.StartsWith("#") ? hex : "#" + hex) + ">" + content + "</color>";
    }

    public static string ReplaceRichText(this string str)
    {
        return BpUtil.ReplaceRichText(str);
    }

    /// <summary>
    /// The rise from now to next, signed, e.g. "+5" or "+2%".
    /// </summary>
    public static string CalcAttributeLerp(AttributeReveal now, AttributeReveal next)
    {
        float delta = next.originValue - now.originValue;
        return (delta >= 0 ? "+" : string.Empty) + delta.ToString() + (next.isPercent ? "%" : string.Empty);
    }

    public static float GetFloatPrecision(float value, int digits)
    {
        return (float)Math.Round(value, digits, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// True when value lies within [range.x, range.y].
    /// </summary>
    public static bool VectorContain(this float value, Vector2 range)
    {
        return value >= range.x && value <= range.y;
    }

    /// <summary>
    /// Counts the text up by addValue over duration seconds, from the number it shows after prefix,
    /// as prefix + number, then calls onComplete.
    /// </summary>
    public static void NumberTween(Text txt, string prefix, int addValue, float duration, Action onComplete)
    {
        int startValue;
        int.TryParse(txt.text.Substring(Math.Min(prefix.Length, txt.text.Length)), out startValue);
        txt.StartCoroutine(IENumberTween(txt, prefix, startValue, startValue + addValue, duration, onComplete));
    }

    /// <summary>
    /// Counts the text up to endValue over duration seconds, from 0 or from the number it shows.
    /// </summary>
    public static void NumberTween(Text txt, int endValue, float duration, bool fromZero, Action onComplete)
    {
        int startValue = 0;
        if (!fromZero)
        {
            int.TryParse(txt.text, out startValue);
        }
        txt.StartCoroutine(IENumberTween(txt, string.Empty, startValue, endValue, duration, onComplete));
    }

    private static IEnumerator IENumberTween(Text txt, string prefix, int startValue, int endValue, float duration, Action onComplete)
    {
        for (float t = 0f; t < duration; t += Time.deltaTime)
        {
            txt.text = prefix + (int)Math.Round(Mathf.Lerp(startValue, endValue, t / duration));
            yield return null;
        }
        txt.text = prefix + endValue;
        if (onComplete != null)
        {
            onComplete();
        }
    }
    #endregion

    #region 时间
    /// <summary>
    /// Hours (all of them), minutes and seconds, e.g. "26:05:09".
    /// </summary>
    public static string TimeSpanToString(TimeSpan span)
    {
        if (span < TimeSpan.Zero)
        {
            span = TimeSpan.Zero;
        }
        return string.Format("{0:00}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
    }

    /// <summary>
    /// Days and hours from a day on ("2d5h"), hours:minutes:seconds from an hour on, else
    /// minutes:seconds.
    /// </summary>
    public static string TimeSpanToStringAuto(TimeSpan span)
    {
        if (span < TimeSpan.Zero)
        {
            span = TimeSpan.Zero;
        }
        if (span.TotalDays >= 1)
        {
            return string.Format("{0}d{1}h", span.Days, span.Hours);
        }
        if (span.TotalHours >= 1)
        {
            return TimeSpanToString(span);
        }
        return string.Format("{0:00}:{1:00}", span.Minutes, span.Seconds);
    }

    /// <summary>
    /// Seconds as the last fieldCount of hours, minutes and seconds: 3 gives "01:02:03", 2
    /// gives "62:03" (minutes counting all hours), 1 gives "3723".
    /// </summary>
    public static string GetTimeString(int seconds, int fieldCount)
    {
        seconds = Mathf.Max(0, seconds);
        if (fieldCount >= 3)
        {
            return TimeSpanToString(TimeSpan.FromSeconds(seconds));
        }
        if (fieldCount == 2)
        {
            return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
        }
        return seconds.ToString();
    }

    /// <summary>
    /// Ticks once a second with the time left until endTime (local time) while keepRunning holds;
    /// when the time is up it calls onOver and ends.
    /// </summary>
    public static IEnumerator IECountTimeCoroutine(DateTime endTime, Func<bool> keepRunning, Action<TimeSpan> onTick, Action onOver)
    {
        while (keepRunning == null || keepRunning())
        {
            TimeSpan left = endTime - DateTime.Now;
            if (left <= TimeSpan.Zero)
            {
                if (onOver != null)
                {
                    onOver();
                }
                yield break;
            }
            if (onTick != null)
            {
                onTick(left);
            }
            yield return new WaitForSeconds(1f);
        }
    }
    #endregion

    /// <summary>
    /// The downloaded picture of a finished request as a sprite.
    /// </summary>
    public static Sprite GetSprite(this WWW www)
    {
        Texture2D tex = www.texture;
        return Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
    }
}
