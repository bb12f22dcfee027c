/*
 * Shows an info popup anchored to this transform while the pointer hovers over it, and closes the
 * popup when the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BlueVipBgContent : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler {
    public void OnPointerEnter(PointerEventData eventData)
    {
        GameManager.DynamicWin.ShowPopInfoTextModule(new MessageInfoPreviewModule(transform));
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        GameManager.DynamicWin.CloseInfoPopModule();
    }
}
