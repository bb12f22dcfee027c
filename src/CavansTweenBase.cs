/*
 * Slides a canvas between its starting local position and the local position of the object tagged
 * Target, using DOTween moves on unscaled time with an InSine ease. Awake must run before either
 * method, because it caches the rect, the start point and the target.
 */
using UnityEngine;
using DG.Tweening;

public  class CavansTweenBase : MonoBehaviour 
{
	Transform Target;
	Vector3 startLocPoint;
	RectTransform rect;
	[HideInInspector]
	public float duration ;
	protected virtual void Awake(){
		rect = transform.GetComponent<RectTransform> ();
		startLocPoint = transform.localPosition;
		Target = GameObject.FindGameObjectWithTag("Target").transform;
	}

	public virtual void OpenCavas(){
		this.gameObject.SetActive (true);
		this.gameObject.transform.SetAsFirstSibling ();
		rect.DOLocalMove (Target.localPosition, duration).SetUpdate (true).SetEase (Ease.InSine);
	}

	public virtual  void CloseCavas(TweenCallback callBack){
		this.gameObject.transform.SetAsLastSibling ();
		rect.DOLocalMove (startLocPoint, duration).SetUpdate (true).SetEase (Ease.InSine).OnComplete(callBack);
	}
}
