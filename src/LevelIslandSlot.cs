/*
 * Displays one level node on the map as either a locked or an unlocked island, with a star row and
 * a ring graphic whose scale shows whether all three stars are earned. The unlocked overload of
 * ShowLevelInfo either shows the stars directly or, when the level has a pending star upgrade,
 * shows the old count and hands back through onStarUpgrade a callback that later animates the new
 * stars and clears the upgrade. While pauseEffect is false, Update turns the outer ring one degree
 * per frame and the inner ring the opposite way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


using System;
using UnityEngine.UI;
using DG.Tweening;

public class LevelIslandSlot : UIScriptItem
{
    public GameObject unlockGo;
    public GameObject lockGo1;

    public Image bgOutside;
    public Image bgInside;
    public GameObject unfullEffectGo;

    public Text unlockTxt;
    public Text lockTxt;
    public Image[] starGrp;

    [HideInInspector]
    public int LevelId;

    [HideInInspector]
    public int XAxis;

    public Button button;
    public GameObject starFolder;
    public GameObject rewardGo;

    private bool isBroken = false;
    private bool isLocked = false;
    private readonly Color unfullColor = new Color(1.0f, 208f / 255f, 22f / 255f, 1.0f);


    /// <summary>
    /// Update spins the rings only while this is false; ToggleIslandStatus and StopEffect set it to
    /// true, and TriggerRocate(true) clears it.
    /// </summary>
    private bool pauseEffect = true;


    public void ShowLevelInfo(LevelInfo lv, ref Action onStarUpgrade)
    {
        pauseEffect = false;
        ToggleIslandStatus(true);
        this.unlockTxt.text = lv.levelBase.levelShortName.ToString();
        rewardGo.SetActive(lv.levelBase.levelType == 3);

        button.onClick.RemoveAllListeners();

        bool isFull = lv.NowStar == 3;
        if (lv.HaveStarEffect)
        {
            starFolder.SetActive(true);
            LevelInfo.StarUpgradeInfo ugrInfo = lv.GetStarEffectInfo();

            SettleBgToBroken();
            // startNum is the 1-based first star to animate, so startNum - 1 stars are shown now;
            // with startNum 2 and endNum 3, one star shows and DelayPlayStarEffect later pops
            // starGrp[1] and starGrp[2].
            ToggleStarNum(ugrInfo.startNum - 1);
             
             // Only an upgrade that reaches three stars adds the full-ring animation after the
             // stars; both branches clear the pending upgrade when done, and nothing plays until
             // the caller invokes onStarUpgrade.
             if(lv.NowStar == 3)
             {
                 onStarUpgrade = () =>
                 {
                     PlayStarEffect(ugrInfo.startNum, ugrInfo.endNum, () =>
                     {
                         PlayLevelStarFullEffect();
                         lv.ClearStarEffect();
                     });
                 };
             }
             else
             {
                 onStarUpgrade = () =>
                 {
                     PlayStarEffect(ugrInfo.startNum, ugrInfo.endNum, () =>
                     {
                         lv.ClearStarEffect();
                     });
                 };
             }
             
        }
        else
        {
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

            starFolder.SetActive(lv.NowStar > 0);
        }
    }

    public void ShowLevelInfo(DataLevel dt)
    {
        pauseEffect = true;
        this.starFolder.SetActive(false);
        ToggleIslandStatus(false);
        this.lockTxt.text = dt.levelShortName.ToString();
    }

    public void ToggleIslandStatus(bool isUnlock)
    {
        // Locking also clears isBroken, so TriggerRocate will not show the unfull effect on a
        // locked island.
        isLocked = !isUnlock;
        uGUIPlayTool.ToggleVisible(unlockGo, isUnlock);
        uGUIPlayTool.ToggleVisible(lockGo1, !isUnlock);

        if (!isUnlock)
        {
            isBroken = false;
        }

        pauseEffect = true;
    }

    private void SettleBgToFull()
    {
        // An outer scale of 0.87 and an inner scale of 1 mark the full state; SettleBgToBroken
        // uses 0.7 and 0, which also keeps Update from spinning the inner ring.
        bgOutside.transform.localScale = Vector3.one * 0.87f;
        bgInside.transform.localScale = Vector3.one;

        uGUIPlayTool.ToggleVisible(unfullEffectGo, false);
        isBroken = false;
    }

    public void StopEffect()
    {
        uGUIPlayTool.ToggleVisible(unfullEffectGo, false);
        pauseEffect = true;
    }

    public void TriggerRocate(bool isVis)
    {
        pauseEffect = !isVis;
        // The unfull effect shows only when the slot is made visible and its ring is in the broken
        // state.
        uGUIPlayTool.ToggleVisible(unfullEffectGo, isVis && isBroken);
    }

    private void SettleBgToBroken()
    {
        bgOutside.transform.localScale = Vector3.one * 0.7f;
        bgInside.transform.localScale = Vector3.zero;

        uGUIPlayTool.ToggleVisible(unfullEffectGo, true);
        isBroken = true;

        ResetLevelNameColor(false);
    }

    private void ResetLevelNameColor(bool isFull)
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

    //完美达成特效表演
    private void PlayLevelStarFullEffect()
    {
        // Tweens to the same scales SettleBgToFull sets at once, so the end state matches a level
        // that was loaded already full.
        this.bgOutside.rectTransform.DOScale(Vector3.one * 0.87f, 0.5f).SetEase(Ease.OutElastic);
        this.bgInside.rectTransform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutElastic);
        this.unfullEffectGo.SetActive(false);
        this.isBroken = false;
        ResetLevelNameColor(true);
    }

    private void ToggleStarNum(int nowStage)
    {
        int totalStar = this.starGrp.Length;
        uGUIPlayTool.ToggleUnityComponent(starGrp, 0, nowStage);
    }

    private void PlayStarEffect(int startNum, int endNum, Action onComplete)
    {
        StartCoroutine(DelayPlayStarEffect(startNum, endNum, onComplete));
    }

    IEnumerator DelayPlayStarEffect(int startNo, int endNo, Action onComplete)
    {
        // Waits one second, then pops each new star with 0.3 seconds between them; onComplete runs
        // after the last wait.
        yield return new WaitForSeconds(1.0f);
        for (int i = startNo - 1; i < endNo; i++)
        {
            uGUIPlayTool.ToggleVisible(starGrp[i], true);
            starGrp[i].rectTransform.localScale = Vector3.zero;
            starGrp[i].rectTransform.DOScale(Vector3.one, 1.0f).SetEase(Ease.OutElastic);

            yield return new WaitForSeconds(0.3f);
        }

        if (onComplete != null)
        {
            onComplete();
        }
    }

    private void Update()
    {
        if (pauseEffect)
        {
            return;
        }

        Vector3 curEuler = bgOutside.rectTransform.localEulerAngles;
        bgOutside.rectTransform.localEulerAngles = new Vector3(curEuler.x, curEuler.y, curEuler.z - 1.0f);

        // The sqrMagnitude test above 0.1 skips the inner ring while its scale is zero, as in the
        // broken state.
        if (bgInside.rectTransform.localScale.sqrMagnitude > 0.1f)
        {
            curEuler = bgInside.rectTransform.localEulerAngles;
            bgInside.rectTransform.localEulerAngles = new Vector3(curEuler.x, curEuler.y, curEuler.z + 1.0f);
        }
    }
}
