/*
 * Applies graphics settings to a race scene's lighting and toggles its upper level. The light
 * projector starts hidden in Awake; DoStart, called before a race, chooses between it and the
 * projectManager object by shadow type and sets real-time shadows on the shadow light. HideUpper
 * and ShowUpper switch every upper mesh and collider object together.
 */
using UnityEngine;

public class SceneLight : MonoBehaviour
{
    /// <summary>
    /// 阴影光源
    /// </summary>
    public Light shadowLight;
    /// <summary>
    /// 简易模拟投影光源
    /// </summary>
    public FastShadowReceiver.LightProjector lightProjector;

    public GameObject projectManager;
    /// <summary>
    /// 场景顶部 mesh
    /// </summary>
    public GameObject[] upperMesh;
    /// <summary>
    /// 场景顶部 collider
    /// </summary>
    public GameObject[] upperCollider;
    // Use this for initialization
    void Awake()
    {
        //投影隐藏掉
        lightProjector.gameObject.SetActive(false);
    }

    /// <summary>
    /// 开始比赛前的设置
    /// </summary>
    public void DoStart()
    {
        // Fake shadows use projectManager; any other type turns on the projector aimed at the
        // local player's controller.
        if (GameManager.graphicSetting.shadowType == ShadowType.Fake)
        {
            this.lightProjector.gameObject.SetActive(false);
            this.projectManager.SetActive(true);
        }
        else
        {
            this.lightProjector.gameObject.SetActive(true);
            // The race scene must already have the player controller when this runs.
            this.lightProjector.m_target = RaceScene.getInstance().GetYourPlayerController().transform;
            this.projectManager.SetActive(false);
        }

        if (GameManager.graphicSetting.isLightShadowOn)
        {
            this.shadowLight.shadows = LightShadows.Soft;
        }
        else
        {
            this.shadowLight.shadows = LightShadows.None;
        }
    }

    /// <summary>
    /// 隐藏上层mesh和collider
    /// </summary>
    public void HideUpper()
    {
        // If either array is unassigned, neither one is touched.
        if (upperMesh == null || upperCollider == null)
            return;
        for (int i = 0; i < upperMesh.Length; i++)
        {
            upperMesh[i].SetActive(false);
        }
        for (int i = 0; i < upperCollider.Length; i++)
        {
            upperCollider[i].SetActive(false);
        }
    }

    /// <summary>
    /// 显示上层mesh和collider
    /// </summary>
    public void ShowUpper()
    {
        if (upperMesh == null || upperCollider == null)
            return;
        for (int i = 0; i < upperMesh.Length; i++)
        {
            upperMesh[i].SetActive(true);
        }
        for (int i = 0; i < upperCollider.Length; i++)
        {
            upperCollider[i].SetActive(true);
        }
    }

}
