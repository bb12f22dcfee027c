/*
 * Draws one level-map island from a LevelInfo. ShowLevelInfo shows the unlocked objects and picks
 * the full or broken look by whether the level has three stars. It also sets the name colour,
 * turns on the matching number of star animators and writes the short level name.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILevelMapIsland : UIScriptItem
{
    public GameObject unlockGo;
    public GameObject lockGo1;

    public Animator bgOutside; //有动画
    public Animator bgInside; //有动画

    public GameObject unfullEffectGo;

    public Text unlockTxt;
    public Text lockTxt;


    public Animator[] starGrp;

    readonly Color unfullColor = new Color(255 / 255f, 208/ 255f, 22 / 255f, 255/255f);

    public void ShowLevelInfo(LevelInfo lv)
    {
        ToggleIslandStatus(true);
        // Only exactly 3 counts as full; any other count takes the broken path and passes its star
        // count on unchanged.
        bool isFull = 3 == lv.NowStar;
        ResetLevelNameColor(isFull);
        if (isFull)
        {
            SettleBgToFull();
            ToggleStarNum(3);
        }
        else
        {
            SettleBgToBroken();
            ToggleStarNum(lv.NowStar);
        }
        unlockTxt.text = lv.levelBase.levelShortName.ToString();
    }
    void ToggleIslandStatus(bool isUnlock)
    {
        uGUIPlayTool.ToggleVisible(unlockGo, isUnlock);
        uGUIPlayTool.ToggleVisible(lockGo1, !isUnlock);
    }


    void SettleBgToFull()
    {
        bgOutside.transform.localScale = Vector3.one;
        bgInside.transform.localScale = Vector3.one;
        uGUIPlayTool.ToggleVisible(unfullEffectGo, false);
        bgInside.SetInteger("state", 2);
        bgOutside.SetInteger("state", 1);
    }
    void SettleBgToBroken()
    {
        // The broken look shows the outer background at half size, hides the inner one by zero
        // scale and puts both animators in state 0.
        bgOutside.transform.localScale = Vector3.one * 0.5f;
        bgInside.transform.localScale = Vector3.zero;
        uGUIPlayTool.ToggleVisible(unfullEffectGo, true);
        bgInside.SetInteger("state", 0);
        bgOutside.SetInteger("state", 0);
    }
    void ResetLevelNameColor(bool isFull)
    {
        if (isFull)
        {
            unlockTxt.color = Color.white;
        }
        else
        {
            unlockTxt.color = unfullColor;
        }
    }

    /// <summary>
    /// Fires the full-gear triggers and turns the name white, but unlike SettleBgToFull it leaves
    /// scales and the state integers as they were.
    /// </summary>
    void PlayLevelStarFullEffect()
    {
        unfullEffectGo.SetActive(false);
        bgOutside.SetTrigger("FullOutsideGear");
        bgInside.SetTrigger("FullInsideGear");
        ResetLevelNameColor(true); 
    }
    void ToggleStarNum(int nowStage)
    {
        int len=starGrp.Length;
        // ToggleUnityComponent is used elsewhere with an item count before filling indexes 0 to
        // count-1, so here nowStage sets how many star animators are turned on.
        uGUIPlayTool.ToggleUnityComponent(starGrp, 0, nowStage);
    }
}
