/*
 * Places a pop-up detail panel at the position its argument reports, and AdaptionUI can then pull
 * it back inside ParentRectTrans.
 */
using UnityEngine;

public class UInfoPopDetail : MonoBehaviour
{
	public RectTransform ParentRectTrans;

	public virtual void ShowContent(MessageInfoArgBase args)
	{
		this.transform.position = args.GetPos();
	}

    public virtual void ShowContent(MessageInfoPreviewModule args)
    {
        this.transform.position = args.GetPos();
    }

    public void AdaptionUI()
	{
		var trans = this.transform as RectTransform;
		if (ParentRectTrans && trans)
		{
			var curPos = trans.anchoredPosition;
			// Example: a panel 300 wide at x 120 moves to x 350. One 200 high at y 900 in a
			// 1000-high parent moves to y 750.
			bool notEnoughWidth = curPos.x < trans.sizeDelta.x;
			bool exceedHeight = curPos.y + trans.sizeDelta.y > ParentRectTrans.rect.height;
			trans.anchoredPosition = new Vector2(notEnoughWidth ? trans.sizeDelta.x + 50f : curPos.x,
				exceedHeight ? ParentRectTrans.rect.height - trans.sizeDelta.y - 50f : curPos.y);
		}
	}
}
