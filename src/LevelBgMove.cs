/*
 * Switches a level map background between a normal and an elite look and, while elite, spawns
 * falling rain streaks over the elite background. SetRawBgType picks the mode. Update then polls a
 * timer each frame, and when it fires InstantiateRain starts a coroutine that waits a short random
 * delay, clones a random rain template, slides it diagonally down with a tween and destroys it
 * when the tween ends. Awake must run first, because it caches the background size and the
 * reference rain position that every spawn uses.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;


public class LevelBgMove : UIScriptBase
{
    private bool isElite = false;

    public GameObject rawNormal;
    public GameObject rawElite;
    public GameObject[] rainTemplates;
    public GameObject effectRun;
    private Vector2 rawBgSize;
    
    float rainRocate = 70f;
    float rainDuration = 2.0f;

    private TimeMachine rainDesignMach = new TimeMachine();
    RectTransform rainRect;

    private DG.Tweening.Tween tweener;


    void Awake()
    {
        rawBgSize = rawNormal.GetComponent<RectTransform>().sizeDelta;
        rainRect = rainTemplates[0].GetComponent<RectTransform>();
    }

    public void SetRawBgType(bool isElite)
    {
        this.isElite = isElite;
        rawElite.SetActive(isElite);
        
        effectRun.SetActive(!isElite);
        rawNormal.SetActive(!isElite);
    }

    public float GetDrawMaxOffset()
    {
        return rawBgSize.x - 1136;
    }

    IEnumerator DelayInstantiateRain(float delayTm)
    {
        yield return new WaitForSeconds(delayTm);

        GameObject rainTmp = rainTemplates[Random.Range(0, rainTemplates.Length - 1)];
        GameObject rainGo = uGUIPlayTool.CloneSingleObject(rainTmp, rawElite.transform);
        rainGo.SetActive(true);
        RectTransform rainTrans = rainGo.GetComponent<RectTransform>();

        float horOffset = Random.Range(200f, rawBgSize.x);
        Vector2 originPos = new Vector2(horOffset, rainRect.anchoredPosition.y);
        rainTrans.anchoredPosition3D = originPos;
        
        rainTrans.SetAsLastSibling();
        float widthMoveOffset = rawBgSize.y * Mathf.Tan(rainRocate);
        tweener = rainTrans.DOAnchorPos(new Vector2(originPos.x - widthMoveOffset, -rawBgSize.y), rainDuration, false);
        // SetUpdate(true) runs the tween on unscaled time, so rain keeps falling when the time
        // scale is 0; each clone destroys itself when its own tween completes, and the tweener
        // field keeps only the latest one.
        tweener.SetUpdate(true).SetEase(Ease.InSine).OnComplete(() =>
        {
            UnityEngine.Object.Destroy(rainGo);
        });
    }

    void InstantiateRain()
    {
        StartCoroutine(DelayInstantiateRain(Random.Range(0.0f, 0.2f)));
    }

    void Update()
    {
        if (!isElite)
        {
            return;
        }

        rainDesignMach.ManualClick();

        if (rainDesignMach.IsTimeArrive)
        {
            this.InstantiateRain();
            rainDesignMach.ResetWorkPlan(0f, Random.Range(0.0f, 2.0f));
        }
    }
}
