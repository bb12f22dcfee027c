/*
 * Displays one health heart in three states, full, half and empty, tracked in _curStatus.
 * FullHeart and HalfHeart pulse the scale when the previous state orders below the new one. State
 * changes from a higher state play a drop animation for the piece that is lost. FlashHeart loops a
 * white-to-red flash on whichever images are showing; FullHeart stops the full image's flash and
 * HalfHeart stops the half image's.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIHpHeart : MonoBehaviour {
    public Image imgFull;

    public Image imgHalf;

    public Image imgRight;

    public Image imgBase;

    Animator _fullAnimator;
    Animator _halfAnimator;
    Animator _rightAnimator;

    RectTransform _rectTransform;

    Tweener _fullTweener;
    Tweener _halfTweener;


    HeartStatus _curStatus;


	// Use this for initialization
	void Awake () {
        _fullAnimator = imgFull.gameObject.GetComponent<Animator>();
        _halfAnimator = imgHalf.gameObject.GetComponent<Animator>();
        _rightAnimator = imgRight.gameObject.GetComponent<Animator>();
        _rectTransform = GetComponent<RectTransform>();
        // Starting from Empty makes the following FullHeart call pulse the heart as it appears.
        _curStatus = HeartStatus.Empty;

        imgRight.gameObject.SetActive(false);

        FullHeart();
	}
	
  
    /// <summary>
    /// Hearts the tween.
    /// </summary>
    void HeartTween() {
        // Three steps over 0.5 seconds: grow to 1.1, shrink to 0.9, then settle at 1.0.
        Sequence tweenSeq = DOTween.Sequence();
        tweenSeq.Append(_rectTransform.DOScale(1.1f, 0.2f));
        tweenSeq.Append(_rectTransform.DOScale(0.9f, 0.2f));
        tweenSeq.Append(_rectTransform.DOScale(1.0f, 0.1f));
    }

    /// <summary>
    /// 控制心脏掉落动画
    /// </summary>
    void DropHeart(HeartDropType dropType) {
        // Each drop first resets the piece to the centre and to white, so a flash tint does not
        // carry into the drop.
        if (dropType == HeartDropType.Full) {
            imgFull.rectTransform.anchoredPosition = Vector2.zero;
            imgFull.color = Color.white;
            _fullAnimator.SetTrigger("dropTrigger");
        }
        else if (dropType == HeartDropType.Right) {
            imgRight.gameObject.SetActive(true);
            imgRight.rectTransform.anchoredPosition = Vector2.zero;
            imgRight.color = Color.white;
            _rightAnimator.SetTrigger("dropTrigger");
        }
        else if (dropType == HeartDropType.Left) {
            imgHalf.rectTransform.anchoredPosition = Vector2.zero;
            imgHalf.color = Color.white;
            _halfAnimator.SetTrigger("dropTrigger");
        }
    }

    public void FullHeart() {
        // A flash started at low health stops once the heart is refilled.
        if (_fullTweener != null) {
            _fullTweener.Kill();
        }

        if (_curStatus < HeartStatus.Full) {
            HeartTween();
        }

        imgHalf.gameObject.SetActive(false);
        imgFull.rectTransform.anchoredPosition = Vector2.zero;
        imgFull.color = Color.white;
        imgFull.gameObject.SetActive(true);

        _curStatus = HeartStatus.Full;
    }

    public void HalfHeart() {
        if (_halfTweener != null) {
            _halfTweener.Kill();
        }

        if (_curStatus < HeartStatus.Half) {
            HeartTween();
        }

        if (_curStatus > HeartStatus.Half) {
            // Going down to half drops only the right piece, and the half image stays visible.
            DropHeart(HeartDropType.Right);
        }

        imgHalf.rectTransform.anchoredPosition = Vector2.zero;
        imgHalf.color = Color.white;
        imgHalf.gameObject.SetActive(true);
        imgFull.gameObject.SetActive(false);

        _curStatus = HeartStatus.Half;
    }

    public void EmptyHeart() {

        // Emptying drops whichever image was showing; a heart that is already empty plays nothing.
        if (_curStatus == HeartStatus.Full) {
            DropHeart(HeartDropType.Full);
        }
        else if (_curStatus == HeartStatus.Half) {
            DropHeart(HeartDropType.Left);

        }

        _curStatus = HeartStatus.Empty;
    }

    public void FlashHeart() {

        if (_halfTweener != null) {
            _halfTweener.Kill();
        }

        if (_fullTweener != null) {
            _fullTweener.Kill();
        }

        if (imgHalf.gameObject.activeSelf) {
            imgHalf.color = Color.white;
            // SetLoops(-1, Yoyo) repeats forever, fading to red and back over 0.3 seconds each
            // way.
            _halfTweener = imgHalf.DOColor(Color.red, 0.3f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        }

        if (imgFull.gameObject.activeSelf) {
            imgFull.color = Color.white;
            _fullTweener = imgFull.DOColor(Color.red, 0.3f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        }

    }
}
