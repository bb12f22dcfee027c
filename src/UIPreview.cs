/*
 * Reports a press and its end for a preview element inside a ScrollRect. Drag events are passed on
 * to the ScrollRect, so dragging on the element still scrolls the list. The delay given to
 * SetLongResponseEvt is ignored: the enter action runs right away on pointer down.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// 监听事件处理Utiliy
/// </summary>
public class UIPreview : SingleUIResponse, IEventSystemHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
	public ScrollRect scrollRect;
    UnityAction actEnter;
    UnityAction actExist;

    /// <summary>
    /// Re-implementing the interface here makes the EventSystem call this method instead of the
    /// base OnPointerDown, so PointerDown entries in eventList do not run. The same holds for
    /// PointerUp.
    /// </summary>
    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        BpUtil.DoAction(actEnter);
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        // While dragging, the exit action is left to OnEndDrag, so a drag fires it once and not
        // twice.
        if (!eventData.dragging)
        {
            BpUtil.DoAction(actExist);
        }
    }

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        if(scrollRect)
        {
            scrollRect.OnBeginDrag(eventData);
        }
    }

    void IEndDragHandler.OnEndDrag(PointerEventData eventData)
    {
        BpUtil.DoAction(actExist);
        if (scrollRect)
        {
            scrollRect.OnEndDrag(eventData);
        }
    }


    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        if (scrollRect)
        {
            scrollRect.OnDrag(eventData);
        }
    }

	/// <summary>
	/// The base is not called, so addLongResponse stays false and the hold timer in
	/// SingleUIResponse is never used.
	/// </summary>
	public override void SetLongResponseEvt (float delay, UnityAction enterAction, UnityAction existAction)
	{
        SetPreviewEvent(delay, enterAction, existAction);
	}

    private void SetPreviewEvent(float delay, UnityAction enterAction, UnityAction existAction)
    {
        actEnter = enterAction;
        actExist = existAction;
    }
}
