/*
 * Runs the same normal and elite background switch and rain spawning as the level background
 * mover, and also exposes RenderView as a pass-through to Visible. Awake caches the background
 * size and the first rain template's position, and SetRawBgType chooses the mode. While elite,
 * Update asks a timer whether to spawn. InstantiateRain then waits a random 0 to 0.2 seconds,
 * clones a random template, tweens it diagonally down past the background and destroys it.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class UILevelMapAidExcute : UIScriptBase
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

    /// <summary>
    /// RenderView reads and writes Visible directly, with no other work on change.
    /// </summary>
    public override bool RenderView
    {
        get
        {
            return Visible;
        }
        set
        {
            Visible = value;
        }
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
        // The horizontal drift is the background height times Mathf.Tan(rainRocate); the clone
        // moves left by that much while falling to minus the height over rainDuration.
        float widthMoveOffset = rawBgSize.y * Mathf.Tan(rainRocate);
        tweener = rainTrans.DOAnchorPos(new Vector2(originPos.x - widthMoveOffset, -rawBgSize.y), rainDuration, false);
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
        if(rainDesignMach.IsTimeArrive)
        {
            this.InstantiateRain();
            rainDesignMach.ResetWorkPlan(0f, Random.Range(0f, 2.0f));
        }
    }
}
