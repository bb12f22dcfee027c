/*
 * Displays one race target row: description, value label, icon, a tick or cross, and a star.
 * InitTargetInfo formats the value by target kind, UpdateProgress refreshes the count, and the
 * result methods draw the final state. ShowTick and ShowFail reveal the outcome through
 * DoShowTick, which then asks UIRacePlayerController for the next target. If the row is inactive,
 * the outcome is kept in alreadyResult and applied by ShowAct, and FinishAct advances the
 * controller once the scale tween ends.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
public class UITargetInfo : MonoBehaviour {

    public Text lbTargetInfo;
    public Text lbTargetValue;
    public Image imgTargetIcon;

    public Image imgTick;
	public Image imgWrong;
    public GameObject markEffect;
    public Image imgStar;

    public bool inRaceReady;

    public bool isAct = false;

    Vector2 oldPos;

    /// <summary>
    /// Deferred outcome: 0 means none, 1 a tick and 2 a cross; FinishAct clears it after advancing
    /// the controller.
    /// </summary>
    int alreadyResult = 0;
    // Use this for initialization
    void Start () {
    }

    public void InitTargetInfo(RaceTargetInfo targetInfo)
    {
        this.lbTargetInfo.text = targetInfo.targetInfo;
        // The progress check wins over the id checks; for example, targetValue 50 shows "0 / 50"
        // with progress on, "50%" for id 10 and BpUtil's time text for id 1.
        if (targetInfo.isShowProgress)
            this.lbTargetValue.text = "0 / " + targetInfo.targetValue;
        else if (targetInfo.targetId == 6)
        {
            this.lbTargetValue.text = string.Empty;
        }
        else if (targetInfo.targetId == 10)
        {
            this.lbTargetValue.text = targetInfo.targetValue.ToString() + "%";
        }
        else if (targetInfo.targetId == 1)
        {
            this.lbTargetValue.text = BpUtil.TimeToUIString(targetInfo.targetValue);
        }
        else
        {
            this.lbTargetValue.text = targetInfo.targetValue.ToString();
        }

        // The suffix is appended after whichever format was chosen.
        if (!string.IsNullOrEmpty(targetInfo.targetValueDesc))
            this.lbTargetValue.text += targetInfo.targetValueDesc;

        // ShowTick(false) resets the row to the not-done mark: tick hidden, cross shown.
        ShowTick(false);

        if (!string.IsNullOrEmpty(targetInfo.targetIcon))
        {
            this.imgTargetIcon.gameObject.SetActive(true);
            uGUIPlayTool.LoadTextruePrefab(targetInfo.targetIcon, imgTargetIcon);
        }
        else
        {
            this.imgTargetIcon.gameObject.SetActive(false);
        }
    }
    public void InitTargetInfo4Ready(RaceTargetInfo targetInfo)
    {
        // Only the text before the first colon is shown; text without a colon is shown whole.
        string[] tmpTargetInfo = targetInfo.targetInfoDetail.Split(':');

        this.lbTargetInfo.text = tmpTargetInfo[0];

        if (targetInfo.showValue)
        {
            this.lbTargetValue.text = targetInfo.targetValueDisplay;
        }
        else
        {
            this.lbTargetValue.text = string.Empty;
        }
    }

    public void UpdateProgress(RaceTargetInfo targetInfo)
    {
        this.lbTargetValue.text = targetInfo.curValue + " / " + targetInfo.targetValue;

        if (!string.IsNullOrEmpty(targetInfo.targetValueDesc))
            this.lbTargetValue.text += targetInfo.targetValueDesc;

        // Repeat calls after the target is reached are absorbed by ShowTick's visible-tick check.
        if (targetInfo.curValue >= targetInfo.targetValue)
        {
            ShowTick();
        }
    }

    public void ShowTick()
    {
        // A visible tick means the outcome was already shown, so the effect and coroutine are not
        // replayed.
        if (imgTick.gameObject.activeSelf)
            return;

        // Unity cannot start a coroutine on an inactive object, so the outcome is stored for
        // ShowAct instead.
        if (!this.gameObject.activeInHierarchy)
        {
            alreadyResult = 1;
            Debug.Log("hahah");
            return;
        }

        if (markEffect != null && markEffect.activeSelf)
        {
            markEffect.SendMessage("PlayEffect");
        }

        //始终显示打钩
        StartCoroutine(DoShowTick(true));
    }

    public void ShowFail()
    {
        if (!this.gameObject.activeInHierarchy)
        {
            alreadyResult = 2;
            return;
        }

        StartCoroutine(DoShowTick(false));
    }

    IEnumerator DoShowTick(bool isFinish)
    {
        // Waits 0.2 s before the mark appears, then 0.2 s more before the controller moves on.
        yield return new WaitForSeconds(0.2f);
        
        if (isFinish)
        {
            ShowTick(true);
            imgStar.gameObject.SetActive(true);
        }
        else
        {
            ShowTick(false);
            imgStar.gameObject.SetActive(false);
        }
        yield return new WaitForSeconds(0.2f);
        UIRacePlayerController.Instance.ShowNextTarget();
    }
    #region 动作

    public void ShowAct(float delay)
    {
        Debug.Log("show act=" + this.transform.name);
        this.gameObject.SetActive(true);
        RectTransform rbody = this.transform as RectTransform;
        rbody.localScale = Vector3.zero;
        Sequence animation = DOTween.Sequence();
        animation.AppendInterval(delay);
        animation.Append(rbody.DOScale(1f, 0.4f).SetEase(Ease.OutBack));
        animation.AppendCallback(FinishAct);
        // isAct stays true until FinishAct runs at the end of the scale tween.
        isAct = true;

        // A deferred outcome is drawn at once while the row scales in; FinishAct then advances the
        // controller.
        if (alreadyResult == 1)
        {
            ShowTick(true);
            imgStar.gameObject.SetActive(true);
        }
        else if (alreadyResult == 2)
        {
            ShowTick(false);
            imgStar.gameObject.SetActive(false);
        }
    }

    public void HideAct(float delay)
    {
        Debug.Log("hide act=" + this.transform.name);
        RectTransform rbody = this.transform as RectTransform;
        rbody.localScale = Vector3.one;
        Sequence animation = DOTween.Sequence();

        animation.AppendInterval(delay);
        animation.Append(rbody.DOScale(0f, 0.3f).SetEase(Ease.InBack));
        // Hide deactivates the row before FinishAct, which still advances the controller if an
        // outcome was deferred.
        animation.AppendCallback(Hide);
        animation.AppendCallback(FinishAct);
        isAct = true;
    }

    void FinishAct()
    {
        isAct = false;
        if (alreadyResult != 0)
        {
            UIRacePlayerController.Instance.ShowNextTarget();
            alreadyResult = 0;
        }
    }

    #endregion
    void Hide () {
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// Tick and cross are always set opposite to each other.
    /// </summary>
    void ShowTick(bool show)
    {
        ExtensionFunction.Visible(imgTick, show);
        ExtensionFunction.Visible(imgWrong, !show);
    }

    public void ShowRaceResultTarget(RaceTargetInfo targetInfo)
    {
        InitTargetInfo(targetInfo);
        // Overwrites the value text set by InitTargetInfo; "0.#" keeps at most one decimal, so
        // 12.34 would show as 12.3 and 5 as 5.
        this.lbTargetValue.text = uGUIPlayTool.RichTextColor("FDA720", targetInfo.curValue.ToString("0.#")) + " / " + targetInfo.targetValue;

        if (!string.IsNullOrEmpty(targetInfo.targetValueDesc))
            this.lbTargetValue.text += targetInfo.targetValueDesc;

        ShowTick(targetInfo.isFinished);

        ExtensionFunction.Visible(imgStar, targetInfo.isFinished);
    }

    public void ShowTargetFail(RaceTargetInfo targetInfo)
    {
        ShowRaceResultTarget(targetInfo);
        // With no value to show, the value label is hidden and the description is centred in its
        // place.
        if (!targetInfo.showValue)
        {
            ExtensionFunction.Visible(lbTargetValue, false);
            lbTargetInfo.alignment = TextAnchor.MiddleCenter;
            lbTargetInfo.transform.localPosition = Vector3.zero;
        }
    }
}
