/*
 * Controls a screen overlay made of eye masks, a full-screen black mask and a caption, fading them
 * with DOTween and starting eye animations on the attached Animator. In the plain flow, ShowMask
 * fades the mask in, then PlayEye hides it and plays the eye animation. In the create-player flow,
 * InitMask4CreatePlayer starts fully black and fades to clear over 1 second after a 1-second
 * delay.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIEye : MonoBehaviour {
    public Image imgMaskUp;

    public Image imgMaskDown;

    public Image imgMask;

    public Text lbMoment;

    Animator _animator;

    /// <summary>
    /// The caption and the mask stay hidden until a Show call.
    /// </summary>
    void Awake() {
        _animator = GetComponent<Animator>();
        lbMoment.gameObject.SetActive(false);
        imgMask.gameObject.SetActive(false);
    }

    public void Hide() {
        imgMaskUp.gameObject.SetActive(false);
        imgMaskDown.gameObject.SetActive(false);
    }

    public void ShowMask() {
        imgMask.gameObject.SetActive(true);
        imgMask.color = new Color(0, 0, 0, 0);
        imgMask.DOColor(new Color(0, 0, 0, 1), 0.5f);

    }

    public void ShowEyeText(string langId) {
        lbMoment.text = ConfigDataModel.getInstance().GetBpWordById(langId);
        lbMoment.gameObject.SetActive(true);
        lbMoment.color = new Color(1, 1, 1, 0);
        lbMoment.DOColor(new Color(1, 1, 1, 1), 0.5f);
    }

    /// <summary>
    /// Fades the caption out but leaves it active.
    /// </summary>
    public void HideEyeText() {
        lbMoment.DOColor(new Color(1, 1, 1, 0), 0.5f);
    }

    public void PlayEye() {
        imgMask.gameObject.SetActive(false);
        _animator.Play("zhenyandonghua");
    }

    public void PlayEye4CreatePlayer() {
        _animator.Play("zhenyandonghua2");
    }

    public void ShowMask4CreatePlayer() {
        imgMask.DOColor(Color.black, 0.5f);
    }

    public void HideMask4CreatePlayer() {
        imgMask.DOColor(new Color(0,0,0,0), 1.0f).SetDelay(1.0f);
    }

    public void InitMask4CreatePlayer() {
        imgMask.gameObject.SetActive(true);
        imgMask.color = Color.black;
        HideMask4CreatePlayer();
    }

}
