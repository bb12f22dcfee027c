/*
 * Shows a player's blue-membership badge, with an optional year icon and a level icon that gets an
 * "L" prefix for super members.
 */
using JalraVio;
using UnityEngine;
using UnityEngine.UI;

public class BlueVipIcon : MonoBehaviour
{
    public Image blueIcon;
    public Image yearIcon;

    /// <summary>
    /// Set by SetContent so that an Awake running after it does not hide a badge that is already
    /// shown.
    /// </summary>
    private bool _flag = false; 

    void Awake()
    {
        if (!_flag)
        {
            this.Visible(false);
        }
    }

    public void SetContent(QQBlueVipInfo info)
    {
        _flag = true;

        if (info == null || !info.isBlueVip)
        {
            this.Visible(false);
            return;
        }
        this.Visible(true);

        if (info.isYear)
        {
            uGUIPlayTool.LoadTextruePrefab("QQGame/BlueVipIcon/BlueVipYear", yearIcon, true);
        }
        yearIcon.Visible(info.isYear);

        // Example: a super member at level 3 gets "QQGame/BlueVipIcon/LBlueVip3"; a regular member
        // at level 3 gets ".../BlueVip3".
        string path = "QQGame/BlueVipIcon/" + (info.isSuper ? "L" : "") + "BlueVip" + info.lv;
        uGUIPlayTool.LoadTextruePrefab(path, blueIcon, true);
    }
}
