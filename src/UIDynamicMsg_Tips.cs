/*
 * Holder for the top fade bar; Init forwards the text, the image difference value and the duration
 * to FadeTips.SetImgTips.
 */
using UnityEngine;

/// <summary>
/// 通知信息【聚合】cs
/// </summary>
public class UIDynamicMsg_Tips : UGUIBase
{
    /// <summary>
    /// 动态提示条
    /// </summary>
    public FadeTips _FadeTips;
    #region 顶部渐变弹窗
    public void Init(string str,float imgDifference,float duration)
    {
        _FadeTips.SetImgTips(str, imgDifference, duration);
       
    }
    #endregion
}
