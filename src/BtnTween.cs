/*
 * Gives a button a press effect. The first press records its resting position, world or local
 * depending on worldPos. Each press then nudges the object by (3, -2) in local space over 0.1 s,
 * and pointer up kills the tween and snaps the object back.
 */
using UnityEngine;

using UnityEngine.EventSystems;
using DG.Tweening;

public class BtnTween : MonoBehaviour,IPointerDownHandler,IPointerUpHandler  {

    bool first = true;

    public bool worldPos = false;

    Vector3 originPos;

    Tween pressTween;

	public void OnPointerDown(PointerEventData eventData)
	{
        if (first)
        {
            if (worldPos)
            {
                originPos = transform.position;
            }
            else
            {
                originPos = transform.localPosition;
            }
            first = false;
        }
        else
        {
            // A repeat press snaps back first, so the offsets never add up.
            Rest();
        }

	    pressTween = transform.DOBlendableLocalMoveBy(new Vector2(3, -2), 0.1f);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
        Rest();
	}

    void Rest()
    {
        if (pressTween != null)
        {
            pressTween.Kill();
            pressTween = null;
        }
        if (worldPos)
        {
            transform.position = originPos;
        }
        else
        {
            transform.localPosition = originPos;
        }
    }
}
