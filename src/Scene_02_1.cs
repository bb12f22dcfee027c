/*
 * Drives the snow scene's camera ice effect: unless the particle level is Low, Awake places it,
 * hidden, 0.5 units ahead of the main camera, and ActiveIceCamera shows it for 5 seconds.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 雪地场景总控制脚本
/// 挂在场景制作中的SceneRoot节点上 <see cref="BaseScene.PlayLoadedBaked"/>
/// </summary>
public class Scene_02_1 : MonoBehaviour
{
    private GameObject camEffectGo;
    private bool _hasEffect;
    void Awake()
    {
        if (GameManager.graphicSetting.particleLevel == GraphicSetting.SettingLevel.Low)
        {
            _hasEffect = false;
        }
        else
        {
            _hasEffect = true;
        }

        if (_hasEffect)
        {
            Object camEffect = GameAssetManager.getInstance().LoadPrefab("lantaVio/Effect/Effect_bingxuecamera");
            camEffectGo = Instantiate(camEffect) as GameObject;

            camEffectGo.transform.parent = Camera.main.transform;

            camEffectGo.transform.localPosition = new Vector3(0, 0, 0.5f);
            camEffectGo.transform.localRotation = Quaternion.identity;
            camEffectGo.SetActive(false);
        }
    }

    public void ActiveIceCamera()
    {
        // Without effects, camEffectGo was never created.
        if (!_hasEffect)
        {
            return;
        }
        // While the effect is visible, further calls do nothing, so only one hide coroutine runs
        // and the 5 s is not extended.
        if (!camEffectGo.activeSelf)
        {
            camEffectGo.SetActive(true);
            StartCoroutine(DeactiveIceCamera());
        }
    }

    IEnumerator DeactiveIceCamera()
    {
        yield return new WaitForSeconds(5);
        camEffectGo.SetActive(false);
    }
}
