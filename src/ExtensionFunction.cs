/*
 * Extension helpers used across the UI: list bounds checks, localization and rich-text string
 * helpers, byte-to-bool, null-tolerant show/hide, button and coroutine helpers, and time and
 * reward conversions. They hold no state and delegate to ConfigDataModel, BpUtil or
 * ResourceManager where needed.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


/// <summary>
/// 为系统类型增加的扩展方法
/// </summary>
public static class ExtensionFunction
{
    #region BackPack 开发时用
    /// <summary>
    /// True only for indexes 0 to Count-1; for example, Count 3 with index 3 logs and returns
    /// false. A null list throws.
    /// </summary>
    public static bool ContianIndex<T>(this List<T> list, int index) 
    {
        bool contian = index >= 0 && index < list.Count;
        if (!contian) Debug.Log("List : Index is out of range! Index:" + index);
        return contian;
    }
    #endregion

    #region String相关，替换换行符，替换符，替换字体大小
    public static string ReplaceNewLine(this string str)
    {
        return str.Replace('^', '\n');
    }

    /// <summary>
    /// Newlines are replaced before BpUtil.ReplaceRichText runs, so it sees the final line breaks.
    /// </summary>
    public static string ReplaceSymbol(this string str)
    {
        return BpUtil.ReplaceRichText(ReplaceNewLine(str));
    }

    /// <summary>
    /// For example, "Hi".RichtextFontSize(20) gives "&lt;size=20&gt;Hi&lt;/size&gt;".
    /// </summary>
    public static string RichtextFontSize(this string str, int size)
    {
        return  "<size=" + size + ">" + str + "</size>";
    }

    public static string GetLanguage(this string langid)
    {
        return ConfigDataModel.getInstance().GetBpWordById(langid);
    }
    #endregion

    #region Byte转Bool
    /// <summary>
    /// Only 1 maps to true; other non-zero bytes are logged and return false, so 2 gives false.
    /// </summary>
    public static bool ToBool(this byte b)
    {
        if (b != 0 && b != 1)
        {
            Debug.Log("Byte to bool error : ");
        }
        return b == 1;
    }
    #endregion

    #region 显示隐藏
    /// <summary>
    /// The implicit Unity bool test also catches destroyed objects. SetActive is called only when
    /// the state would change.
    /// </summary>
    public static void Visible(this Component mono, bool b = true)
    {
        if (!mono)
        {
            Debug.Log("Visible: mono is null!");
            return;
        }
        if (mono.gameObject.activeSelf != b)
        {
            mono.gameObject.SetActive(b);
        }
    }

    public static void Visible(this GameObject go, bool b)
    {
        if (!go)
        {
            Debug.Log("Visible: GO is null!");
            return;
        }
        if (go.activeSelf != b)
        {
            go.SetActive(b);
        }
    }
    #endregion

    #region Color赋值
    public static Color SetFade(this Color color, float value)
    {
        Color c = color;
        return new Color(c.r, c.g, c.b, value);
    }
    #endregion

    #region 向量操作扩展
    public static Vector3 SetXZero(this Vector3 vec)
    {
        return new Vector3(0, vec.y, vec.z);
    }

    public static Vector3 SetYZero(this Vector3 vec)
    {
        return new Vector3(vec.x, 0, vec.z);
    }
    #endregion
    /// <summary>
    /// Returns the larger of value and min, so min acts as a floor: 0.3 with min 0.5 gives 0.5.
    /// </summary>
    public static float MinValue1(this float value, float min)
    {
        return (value > min) ? value : min;
    }

    /// <summary>
    /// Assigning Transform.parent keeps the world position.
    /// </summary>
    public static void SetParent(this Component go, Component parent)
    {
        // Makes go a child of parent.
        go.transform.parent = parent.transform;
    }

    /// <summary>
    /// Removes runtime listeners first, so each call replaces the previous action instead of
    /// stacking it.
    /// </summary>
    public static void AddEvent(this Button btn, UnityAction act)
    {
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener( act);
    }

    public static bool DoAction(this MonoBehaviour mono, UnityAction act)
    {
        return BpUtil.DoAction(act);
    }

    public static bool DoAction(this UnityAction act)
    {
        return BpUtil.DoAction(act);
    }

    public static void StopCor(this Coroutine cor, MonoBehaviour sc)
    {
        if (cor != null && sc != null)
        {
            sc.StopCoroutine(cor);
        }
    }

    /// <summary>
    /// Selects the toggle at index and deselects the rest; an out-of-range index deselects all of
    /// them.
    /// </summary>
    public static void choseOne(this UIToggleSelect[] toggleArr, int index = 0, bool doAct = false)
    {
        for (int i = 0; i < toggleArr.Length; i++)
        {
            toggleArr[i].HandClick(i == index, true);
        }
    }

    public static bool CheckTimeOut(this DateTime endTime)
    {
        TimeSpan span = endTime - System.DateTime.Now;
        return span.TotalMilliseconds <= 0;
    }

    /// <summary>
    /// endTime is set even when remain is negative; it then lies in the past and the method returns
    /// false.
    /// </summary>
    public static bool ServerRemind(this long remain, out System.DateTime endTime)
    {
        endTime = System.DateTime.Now.AddMilliseconds(remain);
        return remain >= 0;
    }

    /// <summary>
    /// Converts the 1970-01-01 epoch to local time and adds timeStamp milliseconds, so 0 returns
    /// the epoch in local time.
    /// </summary>
    public static System.DateTime ToDateTime(this long timeStamp)
    {
        System.DateTime dateTime = System.DateTime.MinValue;
        dateTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)).AddMilliseconds(timeStamp);
        return dateTime;
    }

    public static List<RewardLocalBase> ToLocalBaseList(this List<RewardItem> items)
    {
        List<RewardLocalBase> list = new List<RewardLocalBase>();

        for (int i = 0; i < items.Count; i++)
        {
            list.Add(ResourceManager.PackRewardBasePara(items[i]));
        }
        return list;
    }

    /// <summary>
    /// Shifts the enum down by one, so the value 1 becomes index 0.
    /// </summary>
    public static int ToIndex(this MailListType type)
    {
        return (int)type - 1;
    }

}
