/*
 * Runs a three-second countdown by tweening the slider from 100 to 0. When it completes,
 * IsFinishCountDown is set and, after two end-of-frame waits, the level result is sent using
 * RaceManager's race and player info. Pause, resume and stop act on the current tweener and do
 * nothing before the first start.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
public class UISliderCountDown : MonoBehaviour {

    Slider slider;
    Tweener tweener;
    public bool IsFinishCountDown = false;
	// Use this for initialization
	void Awake () {
        if (slider == null)
            slider = GetComponent<Slider>();
	}

    public void StopCountDown()
    {
        // Kills the tween without completing it, so CompleteCountDown does not run and no result
        // is sent.
        if (tweener != null)
            tweener.Kill(false);
    }

    public void PauseCountDown()
    {
        if(tweener != null)
            tweener.Pause();
    }

    public void ResumeCountDown()
    {
        if (tweener != null)
            tweener.Play();
    }

    public void StartCountDown()
    {
        if (slider == null)
            slider = GetComponent<Slider>();

        slider.value = 100;
        tweener = slider.DOValue(0, 3).OnComplete(CompleteCountDown);
        IsFinishCountDown = false;
    }

    public void CompleteCountDown()
    {
        IsFinishCountDown = true;

        StartCoroutine(DoSendLevelData());
    }

    IEnumerator DoSendLevelData()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        Message_Level.SendLevelResultMessage(RaceManager.getInstance().raceInfo, RaceManager.getInstance().yourRacePlayerInfo);
    }
}
