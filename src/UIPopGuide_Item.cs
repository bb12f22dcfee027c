using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIPopGuide_Item : UIScriptItem
{
    /// <summary>
    /// 解锁时的物品
    /// </summary>
    public GameObject unlockGo;
    /// <summary>
    /// 锁定时的物品
    /// </summary>
    public GameObject lockGo;
    /// <summary>
    /// 路线1标签
    /// </summary>
    public Text route1;
    /// <summary>
    /// 路线2标签
    /// </summary>
    public Text route2;
    /// <summary>
    /// 解锁标签
    /// </summary>
    public Text unlockTxt;
    /// <summary>
    /// 通用事件响应器
    /// </summary>
    public SingleUIResponse response;

    /// <summary>
    /// Toggles the unlocked and locked visuals as opposites and puts the same route text in both
    /// labels, so either state shows the route.
    /// </summary>
    public void SetContent(bool openStatus, string word)
    {
        uGUIPlayTool.ToggleVisible(unlockGo, openStatus);
        uGUIPlayTool.ToggleVisible(lockGo, !openStatus);
        route1.text = word;
        route2.text = word;
        unlockTxt.text = GetLangConstant(LanguageConstantType.btn_lock);
    }
}
