/*
 * Drives the race HUD's nitro gauge from the local player's RaceNitroManager. Initialize fetches
 * that manager, sizes the bar layers and effects to its nitroMax, and picks the broken or normal
 * capsule look. ShowNitroFunc and CollectNitro push new storage values into the sliders. Update
 * drains nitro each frame during a release, and otherwise eases the slider toward the target
 * CollectNitro set. Initialize must run first: ShowNitroFunc, Update and CollectNitro skip their
 * work until the manager is cached, and SetCompletion resets easing, refreshes the trigger button
 * and ends nitro on the manager.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UINitroModule : MonoBehaviour
{
    public RectTransform nitroCapsule;

    public Image nitroSliderBg1;

    public Image nitroSliderBg2;

    public Slider nitroSlider;

    public Slider nitroSliderRed;

    public RectTransform sliderTrans;

	/// <summary>
	/// The button's own enabled flag doubles as the "nitro ready" state, and the sprite on its
	/// Image is swapped whenever that flag flips.
	/// </summary>
	public SingleUIResponse triggerBtn;

    public RectTransform nitroMaxEffect;

    public ParticleSystem nitroMaxParticle;

    public ParticleSystem nitroMaxThunderParticle;

    public ParticleSystem nitroCapsuleParticle;

    /// <summary>
    /// imgBtnNitro0 and imgBtnNitro1 serve only as sprite sources for the trigger button: 1 when
    /// ready, 0 when not.
    /// </summary>
    public Image imgBtnNitro0;

    public Image imgBtnNitro1;

    public Image imgNitroCapsule1;

    public Image imgNitroCapsule0;

    public Image imgNitroFix;

    private Image _triggerBtnImage;

    /// <summary>
    /// True only while a positive CollectNitro is being eased in; cleared when the ease arrives, on
    /// a zero or negative delta, on a successful launch, or in SetCompletion.
    /// </summary>
    private bool _isAddAnimate;

    /// <summary>
    /// Added to every storage rate written to the sliders, so a rate of 40 shows as 45.
    /// </summary>
    private float _nitroSliedFixValue = 5f;

    /// <summary>
    /// Converts nitroMax to bar width in Initialize; nitroMax 200 gives a 170-unit bar.
    /// </summary>
    private float _nitroSlideFactor = 0.85f;

    /// <summary>
    /// The ease in Update moves _currentSlideValue toward this target and writes the eased value to
    /// both sliders each frame.
    /// </summary>
    private float _targetSlideValue;

    private float _currentSlideValue;

    private RaceNitroManager _nitroManager;

    private Animator _nitroCapsuleAnimator;

    /// <summary>
    /// Caches the button Image and capsule Animator, and hides the max effect until
    /// UpdateNitroMaxEffect shows it.
    /// </summary>
    void Awake()
    {
        if (_triggerBtnImage == null)
        {
            _triggerBtnImage = triggerBtn.transform.GetComponent<Image>();
        }

        nitroMaxEffect.gameObject.SetActive(false);
        _nitroCapsuleAnimator = nitroCapsule.GetComponent<Animator>();
    }

    public void Initialize()
    {
        if (_nitroManager == null)
        {
            // Fetched once; later Initialize calls reuse the cached manager.
            _nitroManager = RaceManager.getInstance().yourRacePlayerInfo.nitroMgr;
        }

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        //调整控件位置
        float newWidth = _nitroManager.nitroMax * _nitroSlideFactor;
        var vSize = nitroSliderBg1.rectTransform.sizeDelta;
        vSize.x = newWidth;
        nitroSliderBg1.rectTransform.sizeDelta = vSize;

        //按照底图左半边宽度设置偏移量，保证左边缘重合
        Vector2 vPos = nitroMaxEffect.anchoredPosition;
        // With newWidth 170: the effect gets x = -(190)/2 + 10 = -85, and the capsule gets -95 +
        // 13 = -82.
        vPos.x = -(newWidth + 20) / 2 + 10;
        nitroMaxEffect.anchoredPosition = vPos;

        vPos = nitroCapsule.anchoredPosition;
        vPos.x = -(newWidth + 20) / 2 + 13;
        nitroCapsule.anchoredPosition = vPos;

        //特效
        nitroMaxParticle.startLifetime = 0.0014347826f * newWidth;
        // The scale is width over 230, so width 230 gives scale 1 and x = 222/1.6 = 138.75, while
        // width 115 halves both; the particle lifetime above also grows linearly with width.
        float fScale = newWidth / 230;
        nitroMaxThunderParticle.transform.localScale = new Vector3(fScale,1,1);
        nitroMaxThunderParticle.transform.localPosition = new Vector3(fScale * 222/1.6f, 0, 0);

        vSize = nitroSliderBg2.rectTransform.sizeDelta;
        vSize.x = newWidth;
        nitroSliderBg2.rectTransform.sizeDelta = vSize;

        // The slider rects get the same width as the background images so all layers line up.
        vSize = nitroSlider.gameObject.GetComponent<RectTransform>().sizeDelta;
        vSize.x = newWidth;
        nitroSlider.gameObject.GetComponent<RectTransform>().sizeDelta = vSize;

        vSize = nitroSliderRed.gameObject.GetComponent<RectTransform>().sizeDelta;
        vSize.x = newWidth;
        nitroSliderRed.gameObject.GetComponent<RectTransform>().sizeDelta = vSize;

        //设置进度条、能量球显示方式
        if (_nitroManager.isBreak)  //损坏状态
        {
            imgNitroFix.gameObject.SetActive(true);
            // The fix icon pulses without end (-1 loops) in a linear yoyo toward scale 0.8, taking
            // 0.8 s each way.
            imgNitroFix.rectTransform.DOScale(0.8f, 0.8f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            imgNitroCapsule0.gameObject.SetActive(true);
            imgNitroCapsule1.gameObject.SetActive(false);
        }
        else
        {
            imgNitroFix.gameObject.SetActive(false);
            imgNitroCapsule0.gameObject.SetActive(false);
            imgNitroCapsule1.gameObject.SetActive(true);
        }
    }

    public void ShowNitroFunc(bool isHideBtn = false)
    {
        // Does nothing until Initialize has cached the manager.
        if (_nitroManager == null)
        {
            return;
        }

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        //修复状态检查
        _nitroManager.AddNitroValue(0, null);

        // Runs after the zero add so the button reads the manager's state after that call.
        UpdateTriggerBtn();
        // Hiding comes after the refresh, so the enabled flag and sprite are already current when
        // the button is shown again.
        if (isHideBtn)
        {
            HideTriggerBtn ();
        }

        // Sets the main slider directly with no easing; the red slider is left as it is.
        nitroSlider.value = _nitroManager.GetNitroStorageRate() + _nitroSliedFixValue;
        UpdateNitroMaxEffect();
    }

    //涡轮增压特效表现
    public void UpdateNitroMaxEffect()
    {
        // Shown exactly when consume speed is zero; any other value, negative included, hides it.
        if (_nitroManager.nitroConsumeSpeed == 0)
        {
            nitroMaxEffect.gameObject.SetActive(true);
        }
        else
        {
            nitroMaxEffect.gameObject.SetActive(false);
        }
    }

    public void CloseNitroFunc()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }

        // Runs even if the module was already hidden, so closing always ends nitro on the manager.
        SetCompletion();
    }

    public void HideNitroSliderBar()
    {
        sliderTrans.gameObject.SetActive (false);
    }

    public void ShowNitroSliderBar()
    {
        sliderTrans.gameObject.SetActive(true);
    }

    public void HideTriggerBtn()
    {
        triggerBtn.gameObject.SetActive(false);
    }

    public void ShowTriggerBtn()
    {
        triggerBtn.gameObject.SetActive(true); 
    }

    private void Update()
    {
        if (_nitroManager != null)
        {
            if (_nitroManager.isRelease)
            {
                // While a release is active, each frame consumes nitro and snaps both sliders to
                // the new rate; a false return ends the release through SetCompletion.
                bool result = _nitroManager.ConsumeNitro();
                nitroSlider.value = _nitroManager.GetNitroStorageRate() + _nitroSliedFixValue;
                nitroSliderRed.value = nitroSlider.value;

                if (!result)
                {
                    this.SetCompletion();
                }
            }
        }

        if (_isAddAnimate)
        {
            // Lerp covers a fixed fraction of the remaining gap each frame, so it only approaches
            // the target. Snapping once within 1 unit ends the ease; with current 10, target 50
            // and factor 0.2, the values run 18, 24.4 and so on.
            _currentSlideValue = Mathf.Lerp(_currentSlideValue, _targetSlideValue, Time.deltaTime * GlobalConstant.NITRO_COLLECT_DAMPING);
            if (Mathf.Abs(_currentSlideValue - _targetSlideValue) < 1)
            {
                _currentSlideValue = _targetSlideValue;
                _isAddAnimate = false;
            }

            nitroSlider.value = _currentSlideValue;
            nitroSliderRed.value = _currentSlideValue;

            
        }
    }

    private void UpdateTriggerBtn()
    {
        if (_triggerBtnImage == null)
        {
            _triggerBtnImage = triggerBtn.transform.GetComponent<Image>();
        }

        // Ready if the charge is enough or hp is being consumed. The sprite changes only when the
        // flag flips, so repeat calls in the same state do nothing.
        if (_nitroManager.IsAccumEnough || _nitroManager.nitroHpConsumeSpeed > 0)
        {
            if (!triggerBtn.enabled)
            {
                _triggerBtnImage.sprite = imgBtnNitro1.sprite;
                triggerBtn.enabled = true;
            }
        }
        else
        {
            if (triggerBtn.enabled)
            {
                _triggerBtnImage.sprite = imgBtnNitro0.sprite;
                triggerBtn.enabled = false;
            }
        }
    }

    private void SetCompletion()
    {
        if (_nitroManager != null)
        {
            _nitroManager.AddNitroValue(0, null);
        }

        // Clearing the ease here keeps a leftover target from pulling the sliders in Update
        // afterwards.
        _currentSlideValue = 0;
        _targetSlideValue = 0;
        _isAddAnimate = false;

        UpdateTriggerBtn();

        if (_nitroManager != null)
        {
            // EndNitro is called last, after the button has been refreshed.
            _nitroManager.EndNitro();
        }
    }

    public void CollectNitro(int deltaValue, bool needEffect = false)
    {
        // Positive deltas are dropped once the manager is at max; zero or negative deltas, used
        // when fixing nitro, still go through.
        if (_nitroManager == null ||(deltaValue > 0 && _nitroManager.IsAccumMax))
        {
            return;
        }

        // The value reaches the manager even while the module is hidden; only the visuals below
        // are skipped.
        bool isEnoughValue = _nitroManager.AddNitroValue(deltaValue, null);

        if (!gameObject.activeSelf)
        {
            return;
        }

        if (needEffect)
        {
             _nitroCapsuleAnimator.Play("duangduangduang");
             nitroCapsuleParticle.Play();
        }
        
        if (_nitroManager.isRelease)
        {
            // During a release Update owns the sliders, so this call leaves the bar alone.
            return;
        }

        //如果还在动画中，需要强制设置为结束
        if (_isAddAnimate)
        {
            // Jumps to the old target so a new positive ease starts from it. If the bar is
            // mid-ease at 30 toward 50, the next ease begins at 50.
            nitroSlider.value = _targetSlideValue;
        }

        // Unlike UpdateTriggerBtn, readiness here comes only from AddNitroValue's return, with no
        // hp consume speed check.
        if (isEnoughValue)
        {
            if (!triggerBtn.enabled)
            {
                _triggerBtnImage.sprite = imgBtnNitro1.sprite;
                triggerBtn.enabled = true;
            }
        }
        else
        {
            if (triggerBtn.enabled)
            {
                _triggerBtnImage.sprite = imgBtnNitro0.sprite;
                triggerBtn.enabled = false;
            }
        }

        _targetSlideValue = _nitroManager.GetNitroStorageRate() + _nitroSliedFixValue;

        //this method may be called when fixing nitro, the value will add minus 
		if (deltaValue > 0)
		{
            // A positive delta starts the ease from the slider's current value, and Update carries
            // it to the target.
            _currentSlideValue = nitroSlider.value;
            _isAddAnimate = true;
        }
        else
        {
            // A zero or negative delta snaps the main slider, and the red slider tweens down to it
            // over 0.3 s, so the drop shows briefly in red.
            nitroSlider.value = _targetSlideValue;
            nitroSliderRed.DOValue(nitroSlider.value, 0.3f);
            _isAddAnimate = false;
        }
    }

    public bool OnNitroRelease()
    {
        bool result = _nitroManager.LaunchNitro();
        if (result)
        {
            // A successful launch cancels easing, because Update's easing block runs after its
            // consumption block and would overwrite the sliders.
            _isAddAnimate = false;
        }

        return result;
    }

    public void StopNitroEffect()
    {
        _nitroManager.StopNitro(null);

        // Stops nitro on the manager, then does the same cleanup as a release that has run dry.
        this.SetCompletion();
    }

    public bool IsCanNitro()
    {
        // True only when the module is active, the button is Visiable, and its enabled flag is set
        // by the readiness logic.
        return gameObject.activeSelf && triggerBtn.Visiable && triggerBtn.enabled;
    }
}
