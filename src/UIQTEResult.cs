/*
 * A single QTE result popup. Show moves it to a position, sets the result sprite and zero to two
 * fruit icons, plays one of three animations from the start, and flags isPlaying for 1.2 s.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIQTEResult : MonoBehaviour
{
    public Image imgQteResult;

    public Image imgQteFruit1;

    public Image imgQteFruit2;

    public Animator qteAnimator;

    public bool isPlaying;

    private RectTransform _rectTransform; 

	void Awake ()
	{
        _rectTransform = GetComponent<RectTransform>();
        imgQteResult.gameObject.SetActive(false);
	}

    public void Show(Image img, Image imgFruit, int fruitCount, Vector2 pos)
    {
        imgQteResult.gameObject.SetActive(true);
        _rectTransform.anchoredPosition = pos;

        imgQteResult.sprite = img.sprite;
        if (imgFruit != null)
        {
            // Fruit icons appear only when an image is given and the count is 1 or 2; both icons
            // copy the same sprite, and any other count hides them both.
            if (fruitCount == 1)
            {
                imgQteFruit1.gameObject.SetActive(true);
                imgQteFruit2.gameObject.SetActive(false);
                imgQteFruit1.sprite = imgFruit.sprite;
            }
            else if (fruitCount == 2)
            {
                imgQteFruit1.gameObject.SetActive(true);
                imgQteFruit2.gameObject.SetActive(true);
                imgQteFruit1.sprite = imgFruit.sprite;
                imgQteFruit2.sprite = imgFruit.sprite;
            }
            else
            {
                imgQteFruit1.gameObject.SetActive(false);
                imgQteFruit2.gameObject.SetActive(false);
            }
        }
        else
        {
            imgQteFruit1.gameObject.SetActive(false);
            imgQteFruit2.gameObject.SetActive(false);
        }

        // Integer Random.Range excludes the upper bound, so this picks state 1, 2 or 3. Layer -1
        // with time 0 restarts the state from its beginning.
        int randNum = Random.Range(1, 4);
        qteAnimator.Play("QTE_zi_guiji" + randNum, -1, 0);
        isPlaying = true;
        // Each Show starts its own timer, and a timer still running from an earlier Show clears
        // the flag at its own 1.2 s mark.
        StartCoroutine(FinishAnimation());
    }

    IEnumerator FinishAnimation()
    {
        yield return new WaitForSeconds(1.2f);
        isPlaying = false;
    }
}
