/*
 * Shows QTE combo feedback. Show picks an emotion image by combo tier, then branches on the
 * result. On Bad or Miss it plays a drop animation; otherwise it updates the count text, chooses
 * one of two effect objects and plays the hit animation. Start caches the animators and hides the
 * effects and emotion image, and FinishShow clears the result that Show records.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICombo : MonoBehaviour
{

    public Image imgComboEmotion;
    public Text txtComboCount;
    public Image[] imgEmotionArr;

    /// <summary>
    /// Set to -1 in Start, so the first ChangeEmotion call always swaps the sprite.
    /// </summary>
    int _emotionIndex = 0;
    public GameObject effectComboGo1;
    public GameObject effectComboGo2;

    Animator _emotionAnimator;
    Animator _animator;
    RectTransform _rectTransform;

    QTEResult _playingResult;

    // Use this for initialization
    void Start()
    {
        _emotionAnimator = imgComboEmotion.GetComponent<Animator>();
        _animator = GetComponent<Animator>();
        _rectTransform = GetComponent<RectTransform>();
        effectComboGo1.SetActive(false);
        effectComboGo2.SetActive(false);

        //Emotion
        imgComboEmotion.gameObject.SetActive(false);
        _emotionIndex = -1;
    }

    public void Show(QTEResult qteResult, QTEInfoType qteInfo, RacePlayerInfo racePlayerInfo)
    {
        if (qteResult == QTEResult.None) return;
        int combo = racePlayerInfo.curCombo.GetValue();
        // Tiers: a combo of 10 to 49 uses emotion 1 and fires the show trigger only if the image
        // was hidden; 50 to 99 uses 2; 100 and up uses 3. Below 10 the image is left as it was.
        if(10 <= combo && combo < 50 && imgComboEmotion.gameObject.activeSelf == false)
        {
            imgComboEmotion.gameObject.SetActive(true);
            ChangeEmotion(1);
            _emotionAnimator.SetTrigger("showTrigger");
        }
        else if (50 <= combo && combo < 100)
        {
            imgComboEmotion.gameObject.SetActive(true);
            ChangeEmotion(2);
        }
        else if (combo >= 100)
        {
            imgComboEmotion.gameObject.SetActive(true);
            ChangeEmotion(3);
        }

        // Bad or Miss restarts the drop animation from its first frame and hides both effects; the
        // combo text is not updated.
        if (qteResult == QTEResult.Bad || qteResult == QTEResult.Miss)
        {
            _animator.Play("Effect_UI_QTE2", -1, 0);
            effectComboGo1.SetActive(false);
            effectComboGo2.SetActive(false);
            _emotionAnimator.SetTrigger("dropTrigger");
        }
        else
        {
            txtComboCount.text = combo.ToString();

            // Thresholds come from the player info. With combo1 20 and combo2 60, effect 1 shows
            // for 20 to 59 and effect 2 from 60 up. Below combo1 both effects keep their previous
            // state.
            if (racePlayerInfo.combo1 <= combo && combo < racePlayerInfo.combo2)
            {
                effectComboGo1.SetActive(true);
                effectComboGo2.SetActive(false);
            }
            else if (combo >= racePlayerInfo.combo2)
            {
                effectComboGo1.SetActive(false);
                effectComboGo2.SetActive(true);
            }
            _animator.Play("Effect_UI_QTE3", -1, 0);
        }

        _playingResult = qteResult;

    }

    void UpdateQteInfo(QTEInfoType qteInfo)
    {
    }
    public void FinishShow()
    {
        _playingResult = QTEResult.None;
    }

    public void ChangeEmotion(int emIndex)
    {
        // Indexes above 3 are ignored. The sprite and white colour are applied only when the index
        // actually changes.
        if (emIndex > 3)
        {
            return;
        }
        if (_emotionIndex != emIndex)
        {
            imgComboEmotion.color = Color.white;
            _emotionIndex = emIndex;
            imgComboEmotion.sprite = imgEmotionArr[_emotionIndex].sprite;
        }
    }
}
