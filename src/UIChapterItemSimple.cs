/*
 * Shows a chapter's short name and its star tally, such as 12/30, and sets the button so a click
 * pops the level map node; each call to InitWithChapterInfo replaces the button's click handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChapterItemSimple : MonoBehaviour
{
    public Text lbChapterName; //章节名称
    public Text lbStar;
    public SingleUIResponse btnChapter; //章节图标链接按钮

    void Start()
    {
    }

    void Update()
    {
    }

    public void InitWithChapterInfo(ChapterInfo chapterInfo)
    {

        string chapterName = ConfigDataModel.getInstance().GetBpWordById(chapterInfo.chapterData.chapterShortName);
        lbChapterName.text = chapterName;
        lbStar.text = chapterInfo.starCount + "/" + chapterInfo.maxStarCount;

        btnChapter.ResetEvent(()=>
        {
            LuaCavManager.PopCavNode(UIRootType.LevelMap);
        },UnityEngine.EventSystems.EventTriggerType.PointerClick);
    }
}
