/*
 * Shows a 3-2-1-GO countdown. UpdateCountDown takes the remaining count and shows only the
 * matching image, plays its sound and animates it; -1 hides the whole countdown. ResetCountDown
 * shows the root again with all images hidden and their colours back to opaque white, since
 * NumberAction fades each number out.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class UICountDown : MonoBehaviour {

    public Image cd3;
    public Image cd2;
    public Image cd1;
    public Animator cdGo;

	// Use this for initialization
	void Start () 
    {
        cd3.gameObject.SetActive(false);
        cd2.gameObject.SetActive(false);
        cd1.gameObject.SetActive(false);
        cdGo.gameObject.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void ResetCountDown()
    {
        // Activation comes first, so the countdown can be reused after a -1 deactivated it.
        gameObject.SetActive(true);
        cd1.color = Color.white;
        cd2.color = Color.white;
        cd3.color = Color.white;
        cd3.gameObject.SetActive(false);
        cd2.gameObject.SetActive(false);
        cd1.gameObject.SetActive(false);
        cdGo.gameObject.SetActive(false);
    }

    public void UpdateCountDown(int countDown)
    {
        // -1 ends the countdown; values outside -1 to 3 change nothing.
        if (countDown == -1)
        {
            CancelInvoke("CountDown");
            this.gameObject.SetActive(false);
        }
        else if(countDown == 0)
        {
            cd3.gameObject.SetActive(false);
            cd2.gameObject.SetActive(false);
            cd1.gameObject.SetActive(false);
			// GO plays an Animator state instead of the number tween.
			cdGo.gameObject.SetActive(true);

			cdGo.Play ("image_GO");
			AudioManager.GetInstance ().PlayEffect ("sound_cd_go", Camera.main.transform, 1f);
        }
        else if(countDown == 1)
        {
            cd3.gameObject.SetActive(false);
            cd2.gameObject.SetActive(false);
            cd1.gameObject.SetActive(true);
            cdGo.gameObject.SetActive(false);
			NumberAction (cd1);
			AudioManager.GetInstance ().PlayEffect ("sound_cd_1", Camera.main.transform, 1f);
		}
		else if (countDown == 2)
		{
			cd3.gameObject.SetActive(false);
			cd2.gameObject.SetActive(true);
			cd1.gameObject.SetActive(false);
			cdGo.gameObject.SetActive(false);
			NumberAction (cd2);
			AudioManager.GetInstance ().PlayEffect ("sound_cd_2", Camera.main.transform, 1f);
		}
		else if (countDown == 3)
		{
			cd3.gameObject.SetActive(true);
			cd2.gameObject.SetActive(false);
			cd1.gameObject.SetActive(false);
			cdGo.gameObject.SetActive(false);
			NumberAction (cd3);
			AudioManager.GetInstance ().PlayEffect ("sound_cd_3", Camera.main.transform, 1f);
		}
    }

	/// <summary>
	/// Pops the number from 0.3 to full scale in 0.2 seconds, then after 0.85 seconds fades its
	/// alpha to 0 over 0.25 seconds. SetUpdate(true) runs both tweens on unscaled time, so they
	/// play even while Time.timeScale is 0.
	/// </summary>
	private void NumberAction(Image number)
	{
		number.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        number.transform.DOScale(new Vector3(1, 1, 1), 0.2f).SetEase(Ease.OutBounce).SetUpdate(true);
        number.DOColor(new Color(1, 1, 1, 0), 0.25f).SetDelay(0.85f).SetUpdate(true);
    }
}
