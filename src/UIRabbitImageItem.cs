/*
 * Shows a rabbit head icon, loaded from the config's rabbit base for the given code, plus an
 * optional level label. One overload formats spInfo.para into the level title, one hides the
 * label, and one formats lv. The int overloads check text before using it; the SpawnBase one does
 * not.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRabbitImageItem : UIScriptItem
{
    public Image icon;

    public Text text;
    public void SetContent(SpawnBase spInfo)
    {
        text.text = string.Format(ExtensionFunction.GetLanguage("char_level_title_1"), spInfo.para);
        uGUIPlayTool.LoadTextruePrefab(ConfigDataModel.getInstance().GetRabbitBase(spInfo.id).rabbitHeadIcon, icon);
    }
    public void SetContent(int rabbitCode)
    {
        // Unity's bool test on text is false when it is unassigned or destroyed.
        if (text)
        {
            text.gameObject.SetActive(false);
        }
        uGUIPlayTool.LoadTextruePrefab(ConfigDataModel.getInstance().GetRabbitBase(rabbitCode).rabbitHeadIcon, icon);
    }

    public void SetContent(int rabbitCode, int lv)
    {
        if (text)
        {
            text.text = string.Format(ExtensionFunction.GetLanguage("char_level_title_1"), lv);
        }
        uGUIPlayTool.LoadTextruePrefab(ConfigDataModel.getInstance().GetRabbitBase(rabbitCode).rabbitHeadIcon, icon);
    }
}
