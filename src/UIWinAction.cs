/*
 * PlayAction loops the image forever back and forth along a small three-point CatmullRom path
 * built from its current position. At the same time it fades the image from transparent to its
 * original colour over 2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIWinAction : MonoBehaviour {

    Image image;

	// Use this for initialization
	void Start () {
        image = this.GetComponent<Image>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void PlayAction()
    {
        if(image == null)
            image = this.GetComponent<Image>();

        Transform tmpTransform = this.transform;
        Sequence seq = DOTween.Sequence();
        // For example, starting at (0, 0, 0) the points are (-0.1, -0.1), (0.1, -0.2) and (0,
        // -0.3).
        Vector3 a1 = this.transform.position + new Vector3(-0.1f, -0.1f, 0);
        Vector3 a2 = a1 + new Vector3(0.2f, -0.1f, 0);
        Vector3 a3 = a2 + new Vector3(-0.1f, -0.1f, 0);
        Vector3[] myPath = new Vector3[] { a1, a2, a3 };

        tmpTransform.DOPath(myPath, 2f, PathType.CatmullRom, PathMode.Full3D).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);

        // The original colour is kept as the fade target before alpha is set to zero.
        Color color = image.color;
        image.color = new Color(color.r, color.g, color.b, 0f);

        image.DOColor(color, 2f);
    }
}
