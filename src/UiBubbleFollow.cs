/*
 * Keeps a speech bubble over a 3D target. Each LateUpdate it projects an offset point through the
 * main camera into the parent rect, clamps it to bounds computed in Start and scales it by camera
 * distance. StartFollow sets the target, offsets, flip, and an optional lifetime and delay. With a
 * delay the bubble hides, and a coroutine resumes following after the delay. ShowAct and HideAct
 * pop the bubble in and out with DOTween scale tweens; when a lifetime expires, HideAct runs and
 * the object ends deactivated.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

/// 气泡对话框跟随物体移动显示

public class UIBubbleFollow : MonoBehaviour {

	public Transform target;
	public Vector3 fixed3d;
	public Vector2 fixed2d;
	public Image imgBubble;
	public Text lbTalk;
	
	private RectTransform _bubbleRectTrans;
	private RectTransform _rootRect;
	/// <summary>
	/// A _duration of -1 means no lifetime; _followTime counts up toward it in LateUpdate.
	/// </summary>
	private float _duration;
	private float _followTime;
	private bool _isFollow = true;
	
	private Coroutine _lastCoroutine;

	/// <summary>
	/// Clamp bounds are half the bubble size in from each edge of the parent rect. For example, a
	/// 200-wide bubble in a 1080-wide parent gives x from 100 to 980. They are computed once in
	/// Start, so later size changes are not picked up.
	/// </summary>
	private float _minX;
	private float _maxX;
	private float _minY;
	private float _maxY;

	public float baseCamDistance = 2.5f;

	
	// Use this for initialization
	void Start () 
	{
		if (_bubbleRectTrans == null)
			_bubbleRectTrans = GetComponent<RectTransform>();
		_rootRect = transform.parent.GetComponent<RectTransform> ();
		_minX = _bubbleRectTrans.sizeDelta.x / 2;
		_maxX = _rootRect.rect.width - _bubbleRectTrans.sizeDelta.x / 2;
		_minY = _bubbleRectTrans.sizeDelta.y / 2;
		_maxY = _rootRect.rect.height - _bubbleRectTrans.sizeDelta.y / 2;
	}


	// 同步人物位置
	void LateUpdate()
	{
		if (target == null || !_isFollow)
			return;
        
		// Once the lifetime passes, the bubble hides and duration becomes -1, so the hide is
		// started only once.
		if (_duration != -1)
		{
			if(_followTime > _duration)
			{
				HideAct();
				_duration = -1;
			}
			else
			{
				_followTime += Time.deltaTime;
			}
		}

		// Scale is baseCamDistance over the real distance: with 2.5 and a target 5 units away, the
		// bubble is half size. The 2D x offset scales with it, but y does not.
		float camDistanceScale = baseCamDistance / Vector3.Distance (target.position, Camera.main.transform.position);
		// fixed3d is applied along the target's own axes, so the anchor point turns with the
		// target.
		Vector3 worldPos = target.position + target.right * fixed3d.x + target.up * fixed3d.y + target.forward * fixed3d.z;
		Vector2 viewportPos = Camera.main.WorldToViewportPoint (worldPos);
		Vector2 tarPos = new Vector2 (viewportPos.x * _rootRect.rect.width + fixed2d.x * camDistanceScale, viewportPos.y * _rootRect.rect.height + fixed2d.y);
		tarPos.x = Mathf.Max (_minX, tarPos.x);
		tarPos.x = Mathf.Min (_maxX, tarPos.x);
		tarPos.y = Mathf.Max (_minY, tarPos.y);
		tarPos.y = Mathf.Min (_maxY, tarPos.y);

		this._bubbleRectTrans.localScale = Vector3.one * camDistanceScale;
		this._bubbleRectTrans.anchoredPosition = tarPos;
	}

	public void StopFollow()
	{
		_isFollow = false;
		imgBubble.gameObject.SetActive (false);
	}

	public void SetTalk(string talk)
	{
		lbTalk.text = talk;
	}

	public void StartFollow(Transform t, Vector3 vec3, Vector2 vec2, float dist = 2.5f, bool isFlip = false, float duration = -1, float delay = 0)
	{
        gameObject.SetActive(true);
        target = t;
		fixed3d = vec3;
		fixed2d = vec2;
		baseCamDistance = dist;

		// 翻转
		if (isFlip)
		{
			// Flip mirrors both image and text 180 degrees around Y. The else restores them, so a
			// reused bubble does not keep an old flip.
			imgBubble.rectTransform.localRotation = Quaternion.Euler (new Vector3(0f, 180f, 0f));
			lbTalk.rectTransform.localRotation = Quaternion.Euler (new Vector3(0f, 180f, 0f));
		}
		else
		{
			imgBubble.rectTransform.localRotation = Quaternion.identity;
			lbTalk.rectTransform.localRotation = Quaternion.identity;
		}

		_duration = duration;
		if (duration != -1)
		{
			_followTime = 0;
		}
		// With a delay, following stops and the image hides. Any pending resume is stopped first,
		// so only the newest delay applies.
		if (delay > 0)
		{
			StopFollow();
			if (_lastCoroutine != null)
				StopCoroutine(_lastCoroutine);
			_lastCoroutine = StartCoroutine (ResumeFollow (delay));
		}
		else
		{
			ShowAct();
		}



	}

	IEnumerator ResumeFollow(float delay)
	{
		yield return new WaitForSeconds(delay);
		_isFollow = true;
		ShowAct();
	}
	

	public void HideAct()
	{
		// Shrinks with a back ease over 0.3 seconds, then FinishHide deactivates the whole object.
		this.imgBubble.rectTransform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(FinishHide);
	}

    void FinishHide()
    {
        gameObject.SetActive(false);
    }

	public void ShowAct(float delay = 0)
	{
        gameObject.SetActive(true);
        imgBubble.gameObject.SetActive(true);
		// Killing running tweens first stops a pending hide, whose completion would otherwise
		// deactivate the object after it is shown.
		imgBubble.rectTransform.DOKill();
		imgBubble.rectTransform.localScale = Vector3.zero;
		imgBubble.rectTransform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(delay);
    }
	
}
