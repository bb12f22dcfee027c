/*
 * Fills one entry in the chapter list from a ChapterInfo and moves the level map to that chapter
 * when it is clicked. Init handles three cases: chapterId -1 shows a grayscale placeholder with
 * its button hidden, a closed chapter shows a grayed icon without star info, and an open chapter
 * shows its star count. For both real chapters, the box image shows until the treasure is taken,
 * and the choose frame marks the current chapter. UnlockChapter animates a closed entry into its
 * open look.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIChapterItem : MonoBehaviour, IItems<ChapterInfo>
{
    public Image imgChapterIcon;//章节图标
    public Image imgChooseBg; //背景框
    public Text lbChapterName; //章节名称
    public SingleUIResponse btnChapter; //章节图标链接按钮

    public Text lbStar;
    public GameObject chapterInfo;      //chapterInfo
    public Image imgBox;

    private ChapterInfo _info;
    /// <summary>
    /// Captured in Awake before Init recolors the name, so UnlockChapter can fade back to the
    /// prefab color.
    /// </summary>
    private Color _chapterNameOldColor; 

    private void Awake()
    {
        btnChapter.AddEvent(OnBtnChapterClick, EventTriggerType.PointerClick);
        _chapterNameOldColor = lbChapterName.color;
    }

    public void Init(ChapterInfo info, int index, params object[] objs)
    {
        _info = info;
        if (info.chapterId == -1)
        {
            Material grayMaterial = GameAssetManager.getInstance().LoadPrefab("iShader/UIGrayScale") as Material;
            Material targetMaterial = new UnityEngine.Material(grayMaterial);
            GetComponent<Image>().material = targetMaterial;
            uGUIPlayTool.LoadTextruePrefab("chapter_working", imgChapterIcon);
            lbChapterName.text = ConfigDataModel.getInstance().GetBpWordById("to_be_continue");
            lbChapterName.color = new Color(78f / 255f, 75f / 255f, 75f / 255f);

            lbChapterName.GetComponent<ShadowBP>().enabled = false;

            lbStar.transform.parent.gameObject.SetActive(false);
            imgChooseBg.gameObject.SetActive(false);
            btnChapter.gameObject.SetActive(false);
        }
        else
        {
            lbChapterName.text = ConfigDataModel.getInstance().GetBpWordById(info.chapterData.chapterName);
            // The {0:00} format pads to two digits, so chapter 3 loads chapter_03 and chapter 12
            // loads chapter_12.
            string textureName = string.Format("chapter_{0:00}", info.chapterId);
            uGUIPlayTool.LoadTextruePrefab(textureName, imgChapterIcon);
            if (_info.isOpen)
            {
                imgChapterIcon.color = Color.white;
                imgChapterIcon.material = null;

                chapterInfo.SetActive(true);
                lbStar.text = info.starCount + "/" + info.maxStarCount;
            }
            else
            {
                Material grayMaterial = GameAssetManager.getInstance().LoadPrefab("iShader/UIGrayScale") as Material;
                // A copy of the gray material for this item alone, so the tween of _Amount in
                // UnlockChapter changes only this icon.
                Material targetMaterial = new UnityEngine.Material(grayMaterial);
                imgChapterIcon.material = targetMaterial;
                imgChapterIcon.color = new Color(172f/255,172f/255,172f/255);

                chapterInfo.SetActive(false);
                lbChapterName.color = Color.black;
                lbChapterName.GetComponent<ShadowBP>().enabled = false;
            }

            if (_info.isGotTreasure)
            {
                imgBox.gameObject.SetActive(false);
            }
            else
            {
                imgBox.gameObject.SetActive(true);
            }


            if (_info.chapterId == LevelInfoController.Instance.curChapter.chapterId)
            {
                imgChooseBg.gameObject.SetActive(true);
            }
            else
            {
                imgChooseBg.gameObject.SetActive(false);
            }
        }
    }

    public void UnlockChapter()
    {
        // Meant for an entry that Init set up as closed, whose icon holds its own gray material
        // copy; the name's shadow comes back only after the color tween ends.
        imgChapterIcon.material.DOFloat(0, "_Amount", 0.5f);
        imgChapterIcon.DOColor(Color.white, 0.5f);
        imgChapterIcon.rectTransform.DOShakeScale(0.5f, 0.3f, 10, 0.0f);
        lbChapterName.DOColor(_chapterNameOldColor, 0.5f).OnComplete(FinishUnlockChapter);
    }

    private void FinishUnlockChapter()
    {
        lbChapterName.GetComponent<ShadowBP>().enabled = true;
    }

    void OnBtnChapterClick()
    {
        if (!_info.isOpen)
        {
            return;
        }
        // Clicks are ignored while the map is changing, so a second click cannot start another
        // move.
        if (UILevelMapExcute.getInstance().isChanging)
            return;

        UILevelMapExcute.getInstance().MoveMaskDown2Center(_info.chapterId);
        UILevelMapExcute.getInstance().HideAllTalkBubble();
    }
}
