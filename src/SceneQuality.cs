/*
 * On start, shows animationGo and hides normalGo when scene quality is High, and does the reverse
 * at any other level; either object may be unassigned.
 */
using UnityEngine;

public class SceneQuality : MonoBehaviour
{
    public GameObject normalGo;
    public GameObject animationGo;
    // Use this for initialization
    void Start()
    {
        if (GameManager.graphicSetting.sceneQuality == GraphicSetting.SettingLevel.High)
        {
            if (normalGo != null)
                normalGo.SetActive(false);
            if (animationGo != null)
                animationGo.SetActive(true);
        }
        else
        {
            if (normalGo != null)
                normalGo.SetActive(true);
            if (animationGo != null)
                animationGo.SetActive(false);
        }
    }
}
