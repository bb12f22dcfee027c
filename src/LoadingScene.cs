/*
 * Shows a loading screen while the scene named by SceneUtil.TARGET_SCENE loads. Start picks a tip
 * and, for GameDemo, a loading picture, replays a pending race restart into Message_Level, and
 * then starts StartChangeScene. That coroutine unloads assets first and then hands off to one of
 * two loaders: StartLoading_3 adds GameDemo to the current scene, and StartLoading_4 replaces the
 * scene while animating the bar. Both loaders hold scene activation until Unity reports 0.9
 * progress. Every bar update goes through SetLoadingPercentage, which other code can also reach
 * through getInstance and SetLoadingPercentageAni.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class LoadingScene : MonoBehaviour {
	public float duration = 1f;
	public Slider progressBar;
	public Text progressLabel;
	public RectTransform dalsarex;
	public Text tipsLabel;
	public Image loadingImg;
	public Text loadingText;
	public AudioListener audioListener;
	public bool isLoading = false;
    /// <summary>
    /// Percent added to the bar per frame. Start sets it to 60 / FPS in integer math, so the bar
    /// fills at about 60 percent per second: 30 FPS gives 2 and 60 FPS gives 1.
    /// </summary>
    private int _delta = 2;
    private AsyncOperation async = null;
    /// <summary>
    /// Set in Start, so getInstance returns null until this component has started.
    /// </summary>
    private static LoadingScene instance;
    private float lastProgress = 0;
    private float progress = 0;
    private bool mIsLoadAddition = false;
    private float timeLogin;
    private Dictionary<int, string> _loadingDict = null;
    private int[] _loadingKey = null;
    public static LoadingScene getInstance() {
        return instance;
    }
    
	void Start () {
        instance = this;
        _delta = 60 / GameManager.graphicSetting.FPS;
        // Restores normal time scale, which the WaitForSeconds polling in StartChangeScene depends
        // on, since that wait uses scaled time.
        Time.timeScale = 1f;
        mIsLoadAddition = false;
        if (GameManager.publisher == Publisher.QQClient)
        {
            _loadingDict = GlobalConstant.LOADING_IMG_DICT_QQ;
            _loadingKey = GlobalConstant.LOADING_KEYS_QQ;
        }
        else
        {
            _loadingDict = GlobalConstant.LOADING_IMG_DICT;
            _loadingKey = GlobalConstant.LOADING_KEYS;
        }

        progressBar.value = 0;
        progressLabel.text = "0%";

        timeLogin = Time.realtimeSinceStartup;


        if (SceneUtil.TARGET_SCENE != "GameLogin")
        {
            // Random.Range with ints excludes its upper bound, so this picks tip_loading_2 through
            // tip_loading_15. tip_loading_1 is kept for level 4001 below.
            tipsLabel.text = ConfigDataModel.getInstance().GetBpWordById("tip_loading_" + UnityEngine.Random.Range(2, 16));
            int levelId = GameManager.getInstance().lastRaceLevelId;
            // A nonzero lastRaceLevelId marks a pending race restart. It and
            // restartYourRacePlayerInfo are cleared afterward, so the race data is filled only
            // once.
            if(levelId != 0)
            { 
                if (GameManager.getInstance().lastRaceBm != null)
                {
                    ByteMessage raceBm = GameManager.getInstance().lastRaceBm;
                    // Rewinds the saved message and reads past a short, a byte and an int, so
                    // FillRaceData reads from the bytes after them.
                    raceBm.reset(true);
                    raceBm.readShort();
                    raceBm.readByte();
                    raceBm.readInt();
                    int raceId = GameManager.getInstance().newRaceId;
                    Message_Level.FillRaceData(raceId, levelId, GameManager.getInstance().lastRaceType, raceBm, GameManager.getInstance().restartYourRacePlayerInfo);
                }
                GameManager.getInstance().restartYourRacePlayerInfo = null;
                GameManager.getInstance().lastRaceLevelId = 0;
            }
        }
        
        if (SceneUtil.TARGET_SCENE == "GameDemo")
        {
            loadingImg.gameObject.SetActive(true);
            loadingText.gameObject.SetActive(true);
            RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
            if (raceInfo.raceType == RaceType.Normal || raceInfo.raceType == RaceType.ShowLevel)
            {
                if(raceInfo.dataLevel.levelId == 4001)
                {
                    tipsLabel.text = ConfigDataModel.getInstance().GetBpWordById("tip_loading_1");
                }

                // Levels with their own picture use it. Other levels, and race types other than
                // Normal, ShowLevel and Endless, get a random entry from _loadingKey, so every key
                // listed there must exist in _loadingDict or the lookup throws.
                if (_loadingDict.ContainsKey(raceInfo.dataLevel.levelId))
                {
                    this.ShowLoadingPic(_loadingDict[raceInfo.dataLevel.levelId]);
                }
                else
                {
                    int index = _loadingKey[UnityEngine.Random.Range(0, _loadingKey.Length)];
                    this.ShowLoadingPic(_loadingDict[index]);
                }
            }
            else if (raceInfo.raceType == RaceType.Endless)
            {
                this.ShowLoadingPic("loading_endless");
            }
            else {
                int index = _loadingKey[UnityEngine.Random.Range(0, _loadingKey.Length)];
                this.ShowLoadingPic(_loadingDict[index]);
            }
        }
        else{
            loadingImg.gameObject.SetActive(false);
            loadingText.gameObject.SetActive(false);
        }
        StartCoroutine(StartChangeScene());
	}

    /// <summary>
    /// Loads the picture as a 128x128 sprite and sets its caption from the text_ word with the same
    /// name.
    /// </summary>
    private void ShowLoadingPic(string picName) {
        loadingImg.sprite = uGUIPlayTool.LoadBytesSprite(picName, 128, 128);

        // An IndexOf of zero means the name starts with QQGame; those pictures get no caption.
        if (picName.IndexOf("QQGame") == 0)
        {
            loadingText.text = string.Empty;
        }
        else
        {
            loadingText.text = ExtensionFunction.ReplaceSymbol(ConfigDataModel.getInstance().GetBpWordById("text_"+picName));
        }

        // The listed pictures place the caption low at y -37; all others place it at y 207.
        if (picName == "loading_1001" || picName == "loading_1002" || picName == "loading_1003" || picName == "loading_1004" || picName == "loading_1007"
           || picName == "loading_1011" || picName == "loading_1012" || picName == "loading_endless" || picName == "loading_4001" )
        {
            Vector2 textPos = loadingText.rectTransform.anchoredPosition;
            textPos.y = -37f;
            loadingText.rectTransform.anchoredPosition = textPos;
        }
        else
        {
            Vector2 textPos = loadingText.rectTransform.anchoredPosition;
            textPos.y = 207f;
            loadingText.rectTransform.anchoredPosition = textPos;
        }
    }

    /// <summary>
    /// Unloading finishes before any load starts, so the freed memory is available to the next
    /// scene. isDone is polled every 0.1 seconds.
    /// </summary>
    IEnumerator StartChangeScene()
    {
        GameAssetManager.getInstance().UnloadAll();
        AsyncOperation ao = Resources.UnloadUnusedAssets();
        Debug.Log("is unloading");
        while (!ao.isDone)
        {
            yield return new WaitForSeconds(0.1f);
        }
        Debug.Log("LoadLevel");
        if (SceneUtil.TARGET_SCENE == "GameDemo")
        {
            StartCoroutine(StartLoading_3(SceneUtil.TARGET_SCENE));

        }
        else
        {
            StartCoroutine(StartLoading_4(SceneUtil.TARGET_SCENE));
        }
    }

    IEnumerator StartLoading_3(string scene)
    {
        // With allowSceneActivation false, Unity stops reporting progress at 0.9, which is why
        // both loaders wait for 0.9 rather than 1.
        AsyncOperation op = Application.LoadLevelAdditiveAsync(scene);
        op.allowSceneActivation = false;
        while (op.progress < 0.9f)
        {
            yield return new WaitForEndOfFrame();
        }

        SetLoadingPercentage(5);

        yield return new WaitForEndOfFrame();

        yield return new WaitForEndOfFrame();

        // An additive load keeps this scene, so its listener is switched off before the added
        // scene activates.
        audioListener.enabled = false;

        op.allowSceneActivation = true;
        Debug.Log("StartLoading_3 done");
    }

    IEnumerator StartLoading_4(string scene)
    {
        int displayProgress = 0;
        int toProgress = 0;
        AsyncOperation op = Application.LoadLevelAsync(scene);
        op.allowSceneActivation = false;

        // The displayed value chases op.progress * 100 in _delta steps, one step per frame, and
        // waits a frame once it has caught up. For example, with progress 0.3, display 26 and
        // _delta 2, the bar shows 28, then 30, then waits.
        while (op.progress < 0.9f)
        {
            toProgress = (int)(op.progress * 100);
            if (displayProgress >= toProgress)
            {
                yield return new WaitForEndOfFrame();
            }
            
            while (displayProgress < toProgress)
            {
                displayProgress += _delta;
                SetLoadingPercentage(displayProgress);
                yield return new WaitForEndOfFrame();
            }
        }

        // Once loading reaches 0.9, the bar runs on to 100 before activation. An overshoot such as
        // 99 + 2 is clamped by SetLoadingPercentage.
        toProgress = 100;
        while (displayProgress < toProgress)
        {
            displayProgress += _delta;
            SetLoadingPercentage(displayProgress);
            yield return new WaitForEndOfFrame();
        }

        op.allowSceneActivation = true;
    }

    public void SetLoadingPercentage(int displayProgress) {
        // Clamping keeps the bar and label at 100 when _delta steps overshoot.
        displayProgress = Mathf.Min(100, displayProgress);
        progressBar.value = displayProgress;
        progressLabel.text = displayProgress + "%";
        // The marker's x runs over a 500-unit track centred on its anchor: 0% gives -250, 50%
        // gives 0 and 100% gives 250.
        float width = 500f * displayProgress / 100f;
        Vector2 dalsarexVector2 = new Vector2(width - 250, dalsarex.anchoredPosition.y);
        dalsarex.anchoredPosition = dalsarexVector2;
    }

    /// <summary>
    /// isLoading stays true until DoLoadingPercent reaches the target, so callers can poll it.
    /// </summary>
    public void SetLoadingPercentageAni(int displayProgress)
    {
        isLoading = true;
        StartCoroutine(DoLoadingPercent(displayProgress));
    }

    IEnumerator DoLoadingPercent(int targetProgress)
    {
        // Starts from the bar's current value. If the target is not above it, the loop never runs
        // and isLoading turns false before StartCoroutine returns.
        int displayProgress = (int)progressBar.value;
        while (displayProgress < targetProgress)
        {
            displayProgress += _delta;
            SetLoadingPercentage(displayProgress);
            yield return new WaitForEndOfFrame();
        }

        isLoading = false;
    }
    
    /// <summary>
    /// Destroys the whole loading object, not just this component.
    /// </summary>
    public void DestorySelf() {
        UnityEngine.Object.Destroy(gameObject);
    }
}
