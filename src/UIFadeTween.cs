/*
 * Animates a panel's Target with DOTween. Opening scales it from zero to one, closing fades every
 * listed Text and Image to transparent while scaling, and deleting fades while sliding along X.
 * Init restores the position saved in Start, full alpha and unit scale, so it must run after
 * Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// 对表演面板整体的操作
/// </summary>
public class UIFadeTween : MonoBehaviour
{


    public GameObject Target;

    public List<Text> Txts = new List<Text>();

    public List<Image> Imgs = new List<Image>();

    //初始化位置
    Vector3 initPos = Vector3.zero;

    void Start()
    {
        initPos = Target.transform.localPosition;
    }

    public void Init()
    {

        Target.transform.localPosition = initPos;

        for (int i = 0; i < Txts.Count; i++)
        {
            // Null entries are skipped; each colour keeps its RGB and gets alpha 1.
            if (Txts[i] == null)
                continue;
            Color txtC = Txts[i].color;
            Txts[i].color = new Color(txtC.r, txtC.g, txtC.b, 1);
        }

        for (int i = 0; i < Imgs.Count; i++)
        {
            if (Imgs[i] == null)
                continue;
            Color imgC = Imgs[i].color;
            Imgs[i].color = new Color(imgC.r, imgC.g, imgC.b, 1);
        }

        Target.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// 关闭的时候，透明度的动画
    /// </summary>
    public Tween DoCloseFade(Vector3 movePos, Vector3 scaleValue, float duration)
    {
        // The fade tweens are not returned; only the scale tween is, so callbacks on the result
        // follow the scale.
        DoFade(duration, 0);
        return Target.transform.DOScale(scaleValue, duration);
    }

    //动画播放完成后,
    IEnumerator destroyGO(float duration)
    {
        yield return new WaitForSeconds(duration);
        LayoutElement element = GetComponent<LayoutElement>();
        Target.SetActive(false);
        if (element)
        {
            // ignoreLayout stops a parent layout group from reserving space during the 0.1 second
            // delay before destruction.
            element.ignoreLayout = true;
        }
        Destroy(gameObject, 0.1f);
    }


    public Tween DoOpenTween(float duration = 0.3f)
    {
        Target.transform.localScale = Vector3.zero;
        return Target.transform.DOScale(Vector3.one, duration);
    }

    public Tweener DoDelTween(float posX, float duration)
    {
        // Returns null when Target is missing or destroyed, so callers must check before chaining.
        if (!Target)
            return null;

        DoFade(duration, 0);
        return Target.transform.DOLocalMoveX(posX, duration);
    }

    private void DoFade(float time, float endValue)
    {
        if (Imgs != null)
        {
            for (int i = 0; i < Imgs.Count; i++)
            {
                // Unity's bool conversion also skips components that were destroyed.
                if (Imgs[i] != null && Imgs[i])
                    Imgs[i].DOFade(endValue, time);
            }
        }

        if (Txts != null)
        {
            for (int i = 0; i < Txts.Count; i++)
            {
                if (Txts[i] != null && Txts[i])
                    Txts[i].DOFade(endValue, time);
            }
        }

    }

}
