/*
 * Loops a graphic's color for as long as it is enabled: wait delay, fade to targetColor, hold for
 * staticDuration, fade back to the starting color, and repeat. The starting color is read in Awake
 * and restored on each enable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

/// <summary>
/// 兔子界面 明星箭头淡出闪烁效果
/// </summary>
public class StarGrahpicFade : MonoBehaviour
{
    public float fadeDuration = 1f;
    public float staticDuration = 3f;

    public float delay;
    Color origin;
    Tween eTween;

    public Color targetColor;
    Graphic mGraphic;

    void Awake()
    {
        mGraphic = GetComponent<Graphic>();

        origin = mGraphic.color;
    }

    void OnEnable()
    {
        mGraphic.color = origin;
        StartCoroutine(FadeInDelay());
    }

    void OnDisable()
    {
        StopAllCoroutines();
        // eTween always holds the latest tween from Set. Killing it without completing skips its
        // OnComplete, so the fade loop ends here.
        eTween.Kill(false);
    }

    void FadeForward()
    {
        StartCoroutine(OnFadeForward());
    }

    IEnumerator FadeInDelay()
    {
        yield return new WaitForSeconds(delay);
        FadeIn();
    }

    IEnumerator OnFadeForward()
    {
        yield return new WaitForSeconds(staticDuration);
        eTween = Set(origin,fadeDuration);
        eTween.OnComplete(FadeIn);
    }

    void FadeIn()
    {
        Tween tw = Set(targetColor, fadeDuration);
        tw.OnComplete(FadeForward);
    }

    /// <summary>
    /// SetUpdate(true) runs the fade on unscaled time, while the waits between fades use
    /// WaitForSeconds and so follow Time.timeScale.
    /// </summary>
    Tween Set(Color target, float duration)
    {
        eTween = mGraphic.DOColor(target, duration);
        eTween.SetUpdate(true);
        eTween.SetEase(Ease.Linear);
        return eTween;
    }
}
