/*
 * Fills a compact level entry with its short name and star count; a click pops the level map node
 * and pushes the level detail node for that level.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILevelIslandBrief : UIScriptItem
{
    public GameObject[] starGrp;
    public Text unlockTxt;

    public SingleUIResponse response;
    private GameObject parent;

    public void SetContent(int levelId, int shortName, int stage)
    {
        this.unlockTxt.text = shortName.ToString();
        int totalStar = starGrp.Length;
        // The star parent is looked up once and cached; it is hidden when stage is 0.
        if (parent == null)
        {
            parent = starGrp[0].transform.parent.gameObject;
        }

        parent.SetActive(stage > 0);
        uGUIPlayTool.ToggleUnityComponent(starGrp, 0, stage);

        response.ResetEvent(() =>
            {
                LuaCavManager.PopCavNode(UIRootType.LevelMap);
                LuaCavManager.PushCavNode(UIRootType.LevelDetail, levelId);
            }, UnityEngine.EventSystems.EventTriggerType.PointerClick);
    }
}
