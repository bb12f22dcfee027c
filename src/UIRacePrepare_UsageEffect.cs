/*
 * Plays a short banner when a race item is used or gained. The module sends Play with the item id,
 * which fills the icon, background, frame, name and title from the item config, shows effectGo for
 * about 0.57 seconds, then hides it. Close hides it at once and is sent each time the prepare
 * screen opens or updates.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIRacePrepare_UsageEffect : UIScriptItem
{
    public GameObject effectGo;
    public Image iconPath;
    public Text name;
    public Image iconBg;

    public Text tittle;
    public Image frame;

    void Play(int raceItemId)
    {
        DataStartItem itemInfo = ConfigDataModel.getInstance().GetRaceItem(raceItemId);
        uGUIPlayTool.LoadTextruePrefab(itemInfo.startItemIcon, iconPath, true);
        if (itemInfo.startItemIsHighLayer == 1)
        {
            uGUIPlayTool.LoadTextruePrefab("Frame/icon_raceItemBg", iconBg, true);
            uGUIPlayTool.LoadTextruePrefab("Frame/icon_normal", frame, true);
        }
        else
        {
            uGUIPlayTool.LoadTextruePrefab("Frame/icon_raceItemBg1", iconBg, true);
            uGUIPlayTool.LoadTextruePrefab("Frame/icon_raceItem", frame, true);
        }

        name.text = GetLangConstant(itemInfo.startItemName);
        tittle.text = GetLangConstant(LanguageConstantType.tip_get_race_item, GetLangConstant(itemInfo.startItemName));
        StartCoroutine(YieldPlay());
    }

    void Close()
    {
        effectGo.ToggleVisible(false);
    }

    IEnumerator YieldPlay()
    {
        effectGo.ToggleVisible(true);

        yield return new WaitForSeconds(0.56666666f);

        effectGo.ToggleVisible(false);

    }
}
