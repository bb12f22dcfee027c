/*
 * Plays a looping drift on its transform together with a fade-in of its Image. PlayAction snaps
 * back to the position stored at first setup and kills the transform's old tweens first. Because
 * of that, repeated calls restart the motion instead of stacking offsets.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UILoseAction : MonoBehaviour {
    Image image;

    Vector3 _oldPos;

    void Awake () {
        if (image == null) {
            image = GetComponent<Image>();
            _oldPos = transform.position;
        }
    }
	
	public void PlayAction () {

        if (image == null) {
            image = GetComponent<Image>();
            _oldPos = transform.position;
        }

        Transform target = transform;

        target.position = _oldPos;

        target.DOKill();

        Vector3 pos1 = transform.position + new Vector3(-0.1f, -0.1f, 0);

        Vector3 pos2 = pos1 + new Vector3(0.2f,-0.1f,0);

        Vector3 pos3 = pos2 + new Vector3(-0.1f, -0.1f, 0);

        Vector3[] posArray = new Vector3[] { pos1, pos2, pos3 };

        // The path steps 0.1 units down-left, then down-right, then down-left again. It takes 2
        // seconds and yoyos back and forth forever.
        target.DOPath(posArray, 2, PathType.CatmullRom, PathMode.Full3D, 10).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);

        Color clr = image.color;
        image.color = new Color(clr.r, clr.g, clr.b, 0);
        image.DOColor(clr, 2);

    }
}
