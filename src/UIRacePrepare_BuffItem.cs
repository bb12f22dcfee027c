/*
 * Shows one buff entry on the pre-race screen. The module calls SetIcon by message to fill both
 * icon images, the background and the frame for a race item id. It calls PlayAniEffect to animate
 * only the entry whose stored id matches. Pressing the button opens an info popup anchored at this
 * entry, and releasing it closes the popup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Item类型的，如果为3，应该显示祝福描述
/// </summary>
public class UIRacePrepare_BuffItem : MonoBehaviour 
{
    //增益效果的图片
    public Image[] icon;

    //增益效果的动画状态机
    public Animator animator;

    //增益效果的动画
    public UnityEngine.Animation animation;

    //增益效果的背景
    public Image bgPath;

    public ButtonC button;

    public Image farame;

    /// <summary>
    /// Id last shown by this entry; it lets SetIcon skip a repeat load and lets PlayAniEffect pick
    /// out the matching entry.
    /// </summary>
    private int mTaskId;

    void SetIcon(int id)
    {
        if (mTaskId == id)
            return;

        DataStartItem itemInfo = ConfigDataModel.getInstance().GetRaceItem(id);

        // Both icon images get the same sprite, so the icon array needs at least two entries.
        for (byte i = 0; i < 2; i++)
        {
            uGUIPlayTool.LoadTextruePrefab(itemInfo.startItemIcon, icon[i], true);
        }

        mTaskId = id;

        if (itemInfo.startItemIsHighLayer == 1)
        {
            uGUIPlayTool.LoadTextruePrefab("Frame/icon_raceItemBg", bgPath, true);
            uGUIPlayTool.LoadTextruePrefab("Frame/icon_normal", farame, true);
        }
        else
        {
            uGUIPlayTool.LoadTextruePrefab("Frame/icon_raceItemBg1", bgPath, true);
            uGUIPlayTool.LoadTextruePrefab("Frame/icon_raceItem", farame, true);
        }

        // Old listeners are removed first because the same entry is filled again on each refresh;
        // otherwise the handlers would stack on every call.
        button.onPointDown.RemoveAllListeners();
        button.onPointDown.AddListener(() => OnDetailShow(itemInfo.startItemId));

        button.onPointUp.RemoveAllListeners();
        button.onPointUp.AddListener(() => GameManager.DynamicWin.CloseInfoPopModule());
    }

    void PlayAniEffect(int id)
    {
        if (mTaskId != id)
            return;
        StartCoroutine(PlayAni());
    }

    void OnDetailShow(int id)
    {
        RaceItemInfoPopArgs arg = new RaceItemInfoPopArgs(id, transform);
        GameManager.DynamicWin.ShowPopInfoModule(arg);
    }

    /// <summary>
    /// 播放获得RaceItem的动画
    /// </summary>
    /// <returns></returns>
    IEnumerator PlayAni()
    {
        animation.Play("IconScaleFade");

        yield return new WaitForSeconds(animation.GetClip("IconScaleFade").length);

        // icon[0] is shown only after the scale-fade clip has run for its full length, and only
        // then does the animator get the enter trigger.
        icon[0].ToggleVisible(true);

        animator.SetTrigger("enter");
    }
}
