/*
 * Drives the desert scene's effects. Awake finds the rainbow child and, unless the particle level
 * is Low, loads a camera sand effect under the main camera, hidden. InitWindEffect hands that
 * effect to the race camera controller and, for scene resource 100, adds a wind effect on the
 * camera leader that a coroutine switches on and off during racing. The Active methods are entry
 * points that show or toggle single effects.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 沙漠场景总控制脚本
/// 挂在场景制作中的SceneRoot节点上 <see cref="BaseScene.PlayLoadedBaked"/>
/// </summary>
public class Scene_01_1 : MonoBehaviour
{
    /// <summary>
    /// 氤氲彩虹
    /// </summary>
    private Transform rainbow;

    

    /// <summary>
    /// 黄沙风暴
    /// </summary>
    private GameObject camEffectGo;

    /// <summary>
    /// 风效
    /// </summary>
    private GameObject windEffect;

    /// <summary>
    /// 水下鱼群
    /// </summary>
    public GameObject effectFishGo;


    /// <summary>
    /// False at Low particle level, in which case neither the camera effect nor the wind effect is
    /// ever created.
    /// </summary>
    private bool _hasEffect;
    void Awake()
    {
        // Found by child name; ActiveRainbow relies on it.
        rainbow = transform.FindChild("LT_obj_rainbow_GD");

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
            Object camEffect = GameAssetManager.getInstance().LoadPrefab("lantaVio/Effect/Effect_shamocameraNEW");
            camEffectGo = Instantiate(camEffect) as GameObject;

            // Parented to the main camera at its local origin, so it follows the view.
            camEffectGo.transform.parent = Camera.main.transform;

            camEffectGo.transform.localPosition = Vector3.zero;
            camEffectGo.transform.localRotation = Quaternion.identity;
            camEffectGo.SetActive(false);
        }


        if (effectFishGo != null)
            effectFishGo.SetActive(false);
    }

    public void InitWindEffect()
    {
        if (RaceScene.getInstance().sceneResId == 100 && _hasEffect)
        {
            Object windObj = GameAssetManager.getInstance().LoadPrefab("lantaVio/Effect/LT_Effect_shamoCJ");
            windEffect = Instantiate(windObj) as GameObject;

            windEffect.transform.parent = RaceScene.getInstance().cameraLeaderController.transform;

            windEffect.transform.localPosition = Vector3.zero;
            windEffect.transform.localRotation = Quaternion.identity;
            windEffect.transform.localScale = Vector3.one;
            windEffect.SetActive(false);

            StartCoroutine(DoWindEffect());
        }
        // Runs on every call, so the controller receives null when effects are off.
        RaceScene.getInstance().cameraController.sceneCamEffect = camEffectGo;
    }

    /// <summary>
    /// 开启和关闭风效
    /// </summary>
    IEnumerator DoWindEffect()
    {
        while (true)
        {
            // Outside racing the loop only polls every 2 s, keeping the wind in its current state.
            if (RaceManager.getInstance().raceInfo.raceState != RaceState.Racing)
            {
                yield return new WaitForSeconds(2);
                continue;
            }
            if (!windEffect.activeSelf)
            {
                //随机10到20s
                float timeGap = Random.Range(10, 20);
                // Integer Range excludes the upper bound, so the hidden gap is 10 to 19 whole
                // seconds, and the shown gap below is 3 to 9.
                yield return new WaitForSeconds(timeGap);
                windEffect.SetActive(true);
            }
            else
            {
                //随机3到10s
                float timeGap = Random.Range(3, 10);
                yield return new WaitForSeconds(timeGap);
                windEffect.SetActive(false);
            }
        }
    }

    public void ActiveRainbow()
    {
        rainbow.gameObject.SetActive(true);
    }
    public void ActiveSandCamera()
    {
        if (!_hasEffect)
        {
            return;
        }
        if (camEffectGo.activeSelf)
        {
            camEffectGo.SetActive(false);
        }
        else
        {
            camEffectGo.SetActive(true);
        }

    }

    public void ActiveStone()
    {

    }

    public void ShowStoneEffect()
    {

    }

    public void ActiveEffectFish()
    {
        // Calls while the fish are visible are ignored, so the 6 s hide timer is not restarted.
        if (!effectFishGo.activeSelf)
        {
            effectFishGo.SetActive(true);
            StartCoroutine(DoHideEffect(effectFishGo,6f));
        }
    }

    /// <summary>
    /// Hides the given object after the delay, 15 s by default.
    /// </summary>
    IEnumerator DoHideEffect(GameObject effectGo, float delay = 15)
    {
        yield return new WaitForSeconds(delay);
        effectGo.SetActive(false);
    }
}
