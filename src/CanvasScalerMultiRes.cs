/*
 * On awake, sets the CanvasScaler to match height when the screen is proportionally wider than its
 * reference resolution, and to match width otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 保持宽高比不变
/// </summary>
public class CanvasScalerMultiRes : MonoBehaviour
{
    private Vector2 screenAjust;
    private Vector2 originScreen;
    private CanvasScaler cScaler;

    void Awake()
    {
        cScaler = this.transform.GetComponent<CanvasScaler>();
        screenAjust = cScaler.referenceResolution;
        originScreen = new Vector2(Screen.width, Screen.height);
        Vector2 sreenSize = new Vector2(Screen.width, Screen.height);
        float factX = screenAjust.x / screenAjust.y;

        // Example: a 1280x720 reference (1.78) on a 2340x1080 screen (2.17) matches height; an
        // equal ratio matches width.
        if (System.Convert.ToSingle(sreenSize.x) / sreenSize.y > factX) //长屏
        {
            cScaler.matchWidthOrHeight = 1;
        }
        else //宽屏
        {
            cScaler.matchWidthOrHeight = 0;
        }

    }
}
