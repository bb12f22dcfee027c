/*
 * Shows a text tip that fades in over 0.5 s, holds, then fades out and clears. SetImgTips also
 * fades a background and widens it to fit the text, and the whole object is deactivated when that
 * fade ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;
using DG.Tweening;

public class FadeTips : MonoBehaviour
{
    public Text Tips;
    public Image BG;

    private float secend = 0;

    void Start()
    {
        if (!Tips)
        {
            Tips = GetComponent<Text>();
        }
    }

    public void SetTips(string str)
    {
        Tips.text = str;
        ResetTips();
    }

    public void SetImgTips(string str, float imgfDifference, float duration = 2f)
    {
        Tips.text = str;
        ResetBg(duration);
        ResetTips(duration);             
        StartCoroutine(Wait( imgfDifference));
    }

    void ResetTips( float duration = 3f)
    {
        // Killing without completing keeps an earlier pending fade-out from clearing the new text.
        Tips.DOKill(false);
        Tips.DOFade(0f, 0f);
        Tips.DOFade(1f, 0.5f);
        // The delay counts from now, alongside the fade-in: with duration 3 the text is fully
        // shown from 0.5 s and fades between 3 and 3.5 s.
        Tips.DOFade(0, 0.5f).SetDelay(duration).OnComplete(() =>
         {
            Tips.text = string.Empty;
         });
    }

    void ResetBg(float duration)
    {
        BG.DOKill(false);
        BG.DOFade(0f, 0f);
        BG.DOFade(1f, 0.5f);
        BG.DOFade(0, 0.5f).SetDelay(duration).OnComplete(() => 
        {
            gameObject.SetActive(false);
        });
    }
    System.Collections.IEnumerator Wait(float difference)
    {
        // Waiting a frame lets the text's size update before BG is widened to it plus difference.
        yield return new WaitForEndOfFrame();
        BgFitter(difference);
    }
    void BgFitter(float difference)
    {
        BG.rectTransform.sizeDelta = new Vector2(Tips.rectTransform.sizeDelta.x + difference, BG.rectTransform.sizeDelta.y);
    }
}
