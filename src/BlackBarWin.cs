/*
 * On start, shows letterbox bars only when the screen's width-to-height ratio, truncated to two
 * decimals, is below 1.77, placing them at the edges of the height GameManager.camScaleHeight
 * leaves; otherwise the bar object is deactivated.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlackBarWin : MonoBehaviour
{
    public Image topBar;
    public Image bottomBar;

	void Start () 
	{
        float radio = (float)Screen.width / (float)Screen.height;
        // Example: 1024x768 gives 1.333, truncated to 1.33, which is below 1.77, so the bars are
        // shown.
        int radioInt = (int)(radio*100);
        radio = radioInt * 1f / 100;

        //解决ipad2屏幕出现计算上的丢失1个像素的黑边(实际上没有)
        float radio4Vertical = 1.77f;

        if(radio < radio4Vertical)
        {
            float borderHeight = GameManager.camScaleHeight * Screen.height;
            float scalerHeight = (Screen.height - borderHeight) / 2f;

            CanvasScaler cScaler = GetComponent<CanvasScaler>();
            cScaler.scaleFactor = 1f;
            scalerHeight /= cScaler.scaleFactor;
            Vector2 anchorPos = topBar.rectTransform.anchoredPosition;
            anchorPos.y = -scalerHeight;
            topBar.rectTransform.anchoredPosition = anchorPos;
            // The vector still carries the top bar's x, so both bars end up sharing it.
            anchorPos.y = scalerHeight;
            bottomBar.rectTransform.anchoredPosition = anchorPos;
        }
        else
        {
            gameObject.SetActive(false);
        }
	}
}
