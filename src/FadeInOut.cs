using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Full-screen black cover (an Image on this object or below it) that fades the race scene in.
/// </summary>
public class FadeInOut : MonoBehaviour
{
    private const float FADE_DURATION = 0.5f;

    private Graphic _cover;
    private Coroutine _fadeCoroutine;

    void Awake()
    {
        FindCover();
    }

    private void FindCover()
    {
        if (_cover == null) {
            _cover = GetComponentInChildren<Graphic>();
        }
    }

    /// <summary>
    /// Covers the screen in black, at once or (isFade) fading in.
    /// </summary>
    public void BlackScene(bool isFade)
    {
        StartFade(isFade ? 0 : -1, 1.0f, FADE_DURATION);
    }

    /// <summary>
    /// Uncovers the screen: after delay seconds the black fades out over duration seconds.
    /// </summary>
    public void ClearScene(float delay, float duration)
    {
        StartFade(delay, 0.0f, duration);
    }

    /// <summary>
    /// A delay below 0 sets the alpha at once.
    /// </summary>
    private void StartFade(float delay, float toAlpha, float duration)
    {
        FindCover();
        if (_fadeCoroutine != null) {
            StopCoroutine(_fadeCoroutine);
            _fadeCoroutine = null;
        }
        if (delay < 0 || duration <= 0 || !gameObject.activeInHierarchy) {
            SetAlpha(toAlpha);
            return;
        }
        _fadeCoroutine = StartCoroutine(Fade(delay, toAlpha, duration));
    }

    IEnumerator Fade(float delay, float toAlpha, float duration)
    {
        if (delay > 0) {
            yield return new WaitForSeconds(delay);
        }
        float fromAlpha = _cover != null ? _cover.color.a : toAlpha;
        float time = 0;
        while (time < duration) {
            time += Time.deltaTime;
            SetAlpha(Mathf.Lerp(fromAlpha, toAlpha, time / duration));
            yield return null;
        }
        SetAlpha(toAlpha);
        _fadeCoroutine = null;
    }

    private void SetAlpha(float alpha)
    {
        if (_cover == null) {
            return;
        }
        Color color = _cover.color;
        color.a = alpha;
        _cover.color = color;
        // A clear cover is switched off, so it no longer stands over the race UI.
        _cover.enabled = alpha > 0;
    }
}
