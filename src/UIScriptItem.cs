/*
 * List item base that animates its first child. Awake caches that child, and ShowFadeInEffect
 * slides it from an x offset back to the origin. ShowFlyOut stops its tweens, slides it out to an
 * x offset and returns the tween for chaining.
 */
using UnityEngine;
using DG.Tweening;

public class UIScriptItem : UGUIBase {

	Tween nodeFadeInDesire = null;
	RectTransform firstChildNode = null;

	public void Awake()
	{
		firstChildNode = transform.GetChild(0) as RectTransform;
	}

	public RectTransform GetFirstChild()
	{
		return firstChildNode;
	}

	public void ShowFadeInEffect(float originPos, float timeDelay, int easeType, float duration, bool kill = false)
	{
		if (firstChildNode == null) {
			firstChildNode = transform.GetChild(0) as RectTransform;
		}

		//kill一下，防止隐藏时会停顿一下
		if (kill) {
			firstChildNode.DOKill();
		}
		
		firstChildNode.anchoredPosition = new Vector2(originPos, 0f);
		
		nodeFadeInDesire = firstChildNode.DOAnchorPos(Vector2.zero, duration);
		if (timeDelay > 0) {
			nodeFadeInDesire.SetDelay(timeDelay);
		}
		
		// SetUpdate(true) lets the slide run independently of Time.timeScale. easeType is cast
		// straight to DOTween's Ease enum.
		nodeFadeInDesire.SetUpdate(true);
		nodeFadeInDesire.SetEase((Ease)easeType);
	}
	
	public Tweener ShowFlyOut(float flyOutPos, float duration)
	{
		if (firstChildNode == null) {
			firstChildNode = transform.GetChild(0) as RectTransform;
		}

		firstChildNode.DOKill();
        return firstChildNode.DOAnchorPos(new Vector2(flyOutPos, 0f), duration);
	}

}
