/*
 * Chooses which preset window in popWnds displays a request. Core details use slot 3, reward
 * details and text previews use slot 1, and general previews use slot 0; other popup types in the
 * arg overload show nothing.
 */
using UnityEngine;

/// <summary>
/// 信息框【聚合】cs
/// </summary>
public class UIDynamicMsg_InfoPop : UGUIBase
{
    public UInfoPopDetail[] popWnds = new UInfoPopDetail[10];

    public void Implent(MessageInfoArgBase popArgs)
    {
        if (popArgs.popType == InfoPopType.CoreDetail)
        {
            popWnds[3].ShowContent(popArgs);
        }
        else if (popArgs.popType == InfoPopType.RewardDetail)
        {
            popWnds[1].ShowContent(popArgs);
        }
    }

    public void Implent(MessageInfoPreviewModule Args)
    {
        popWnds[0].ShowContent(Args);
    }
    public void TextShow(MessageInfoPreviewModule Args)
    {
        popWnds[1].ShowContent(Args);
    }

    public void Close()
    {
        uGUIPlayTool.ToggleUnityComponent(popWnds);
    }
}
