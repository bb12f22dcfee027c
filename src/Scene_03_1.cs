/*
 * Hides a set of scene effects on awake and shows each one for a fixed time when its Active method
 * is called: the four numbered effects and both firefly objects for 15 seconds, the B effects for
 * 6. A shared coroutine hides each object again.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 挂在场景制作中的SceneRoot节点上 <see cref="BaseScene.PlayLoadedBaked"/>
/// </summary>
public class Scene_03_1 : MonoBehaviour
{
    public GameObject effectGo1;
    public GameObject effectGo2;
    public GameObject effectGo3;
    public GameObject effectGo4;

    public GameObject effectBGO2;
    public GameObject effectBGO4;
    public GameObject effectBGO5;
    public GameObject effectBGO6;

    public GameObject effectFireFlyGo1;
    public GameObject effectFireFlyGo2;

    void Awake()
    {
        // The four numbered effects are used without null checks, so they must be assigned; the B
        // and firefly objects are checked here.
        effectGo1.SetActive(false);
        effectGo2.SetActive(false);
        effectGo3.SetActive(false);
        effectGo4.SetActive(false);

        if (effectBGO2 != null)
            effectBGO2.SetActive(false);
        if (effectBGO4 != null)
            effectBGO4.SetActive(false);
        if (effectBGO5 != null)
            effectBGO5.SetActive(false);
        if (effectBGO6 != null)
            effectBGO6.SetActive(false);

        if (effectFireFlyGo1 != null)
            effectFireFlyGo1.SetActive(false);
        if (effectFireFlyGo2 != null)
            effectFireFlyGo2.SetActive(false);
    }

    public void ActiveEffect1()
    {
        // Calls while the effect is visible are ignored, so its 15 s timer runs from the first
        // activation.
        if (!effectGo1.activeSelf)
        {
            effectGo1.SetActive(true);
            StartCoroutine(DoHideEffect(effectGo1));
        }
    }

    public void ActiveEffect2()
    {
        if (!effectGo2.activeSelf)
        {
            effectGo2.SetActive(true);
            StartCoroutine(DoHideEffect(effectGo2));
        }
    }
    public void ActiveEffect3()
    {
        if (!effectGo3.activeSelf)
        {
            effectGo3.SetActive(true);
            StartCoroutine(DoHideEffect(effectGo3));
        }
    }

    public void ActiveEffect4()
    {
        if (!effectGo4.activeSelf)
        {
            effectGo4.SetActive(true);
            StartCoroutine(DoHideEffect(effectGo4));
        }
    }

    public void ActiveEffectB2()
    {
        // B effects pass a 6 s hide delay instead of the default.
        if (!effectBGO2.activeSelf)
        {
            effectBGO2.SetActive(true);
            StartCoroutine(DoHideEffect(effectBGO2,6f));
        }
    }

    public void ActiveEffectB4()
    {
        if (!effectBGO4.activeSelf)
        {
            effectBGO4.SetActive(true);
            StartCoroutine(DoHideEffect(effectBGO4,6f));
        }
    }

    public void ActiveEffectB5()
    {
        if (!effectBGO5.activeSelf)
        {
            effectBGO5.SetActive(true);
            StartCoroutine(DoHideEffect(effectBGO5,6f));
        }
    }

    public void ActiveEffectB6()
    {
        if (!effectBGO6.activeSelf)
        {
            effectBGO6.SetActive(true);
            StartCoroutine(DoHideEffect(effectBGO6,6f));
        }
    }

    public void ActiveEffectFireFly()
    {
        // Each firefly object is checked on its own, so one can start while the other is still
        // showing.
        if (!effectFireFlyGo1.activeSelf)
        {
            effectFireFlyGo1.SetActive(true);
            StartCoroutine(DoHideEffect(effectFireFlyGo1));
        }
        if (!effectFireFlyGo2.activeSelf)
        {
            effectFireFlyGo2.SetActive(true);
            StartCoroutine(DoHideEffect(effectFireFlyGo2));
        }
    }


    /// <summary>
    /// The delay defaults to 15 s when the caller passes none.
    /// </summary>
    IEnumerator DoHideEffect(GameObject effectGo, float delay = 15)
    {
        yield return new WaitForSeconds(delay);
        effectGo.SetActive(false);
    }

}
