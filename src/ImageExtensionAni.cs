/*
 * Plays a drop-and-fade: the object moves to local y -36 over 1 s, and its Image stays opaque for
 * 0.5 s and then fades out over the last 0.5 s. Both targets are killed first, so a repeat call
 * starts again from full opacity.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ImageExtensionAni : MonoBehaviour
{

    public Image _img;

    [HideInInspector]
    public Image Img
    {
        get
        {
            if (!_img)
            {
                _img = GetComponent<Image>();
            }
            return _img;
        }
    }

    public void FallingDown()
    {
        transform.DOKill(false);
        Img.DOKill(false);
        float target = 36f;
        Img.color = Img.color.SetFade(1f);
        transform.DOLocalMoveY(-target, 1f);
        Img.DOFade(0, 0.5f).SetDelay(0.5f);
    }
}
