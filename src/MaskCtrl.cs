/*
 * Temporarily changes a RectTransform's width. DoScaleWidth applies the new width with the height
 * cached in Awake, waits the given seconds, then writes the cached size back as sizeDelta.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 域控制器
/// </summary>
public class MaskCtrl : MonoBehaviour 
{
    private RectTransform mRectTransform;

    private Vector2 OriginalScale;

    private void Awake()
    {
        mRectTransform = GetComponent<RectTransform>();
        OriginalScale = mRectTransform.rect.size;
    }

    public void DoScaleWidth(float time,float width)
    {
        StartCoroutine(ScaleWidth(time,width));
    }

    /// <summary>
    /// Each call runs its own coroutine, so an earlier call's reset can end a later call's width
    /// early.
    /// </summary>
    IEnumerator ScaleWidth(float time, float width)
    { 
        mRectTransform.sizeDelta = new Vector2(width, OriginalScale.y);
        yield return new WaitForSeconds(time);
        ReSet();
    }

    void ReSet()
    {
        mRectTransform.sizeDelta = OriginalScale;
    }
}
