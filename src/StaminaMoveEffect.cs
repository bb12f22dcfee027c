/*
 * Excute puts the object back at its local origin and fires "Excute" on its Animators. After delay
 * seconds it asks GrahpicAniSettle to tween to pos over duration, passing OnEffectPlay as the
 * callback, which makes sure the object is active and plays the effect.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

/// <summary>
/// 体力增加全体动画效果
/// </summary>
public class StaminaMoveEffect : MonoBehaviour
{
    public float delay;
    public float duration;

    public const float totalTime = 1.5f;
    GrahpicAniSettle settle;

    public EffectLife effect;

    void Awake()
    {
        settle = GetComponent<GrahpicAniSettle>();
    }

    void Excute(Vector3 pos)
    {
        transform.localPosition = Vector3.zero;
        // GetComponentsInChildren also returns this object's own Animator and, by default, skips
        // inactive children.
        Animator[] anis = GetComponentsInChildren<Animator>();
        foreach (Animator i in anis)
        {
            i.SetTrigger("Excute");
        }
        StartCoroutine(DelayExcute(pos));
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the delay grows or shrinks with Time.timeScale.
    /// </summary>
    IEnumerator DelayExcute(Vector3 pos)
    {
        yield return new WaitForSeconds(delay);
        settle.DoTweenPosAni(pos, duration, OnEffectPlay);
    }

    void OnEffectPlay()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        effect.PlayEffect();
    }
}
