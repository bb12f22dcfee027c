/*
 * Fills one row of the endless start-item detail list from a DataStartItem: its icon, a background
 * and frame pair chosen by the high-layer flag, and the localized name and description.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndlessDetailItem : MonoBehaviour, IItems<DataStartItem>
{
    public uGUICommonIcon Icon;
    public Text NameText;
    public Text ContentText;

    public void Init(DataStartItem info, int index, params object[] objs)
    {
        uGUIPlayTool.LoadTextruePrefab(info.startItemIcon, Icon._icon, true);
        

        // Only the value 1 selects the high-layer pair; any other value gets the alternate
        // sprites.
        if (info.startItemIsHighLayer == 1)
        {
            uGUIPlayTool.LoadTextruePrefab("Frame/icon_raceItemBg", Icon._bg, true);
            uGUIPlayTool.LoadTextruePrefab("Frame/icon_normal", Icon._frame, true);
        }
        else
        {
            uGUIPlayTool.LoadTextruePrefab("Frame/icon_raceItemBg1", Icon._bg, true);
            uGUIPlayTool.LoadTextruePrefab("Frame/icon_raceItem", Icon._frame, true);
        }

        NameText.text = info.startItemName.GetLanguage();
        ContentText.text = info.startItemDesc.GetLanguage().ReplaceSymbol();
    }
}
