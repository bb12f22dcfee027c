/*
 * Drives a hold-and-release timing prompt for a curve. StartCurve loads the good and perfect
 * ranges and the damping, shows the button, padding band and arrow for the curve's direction, and
 * picks which slider Update fills. While the button is held (OnQteBtnClick), Update advances that
 * slider each frame, and the first release (OnQteBtnUp) turns the slider value into a score and
 * grades it. EndCurve settles an ungraded curve, then resets the flags and both sliders. The pixel
 * scales for the padding band come from Start, so StartCurve relies on Start having run.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICurveModule : MonoBehaviour {
	public SingleUIResponse rightOptionBtn;
	public SingleUIResponse leftOptionBtn;
	/// <summary>
	/// Set by StartCurve and cleared by EndCurve and HideQTECurve; Update does nothing while it is
	/// false.
	/// </summary>
	private bool _isCurveStart = false;
	/// <summary>
	/// Once true, further clicks and releases are ignored until EndCurve or HideQTECurve clears it,
	/// so each curve is graded once.
	/// </summary>
	private bool _haveQteResult = false;
	private bool _isQteBtnDown = false;

	public Slider rightQTE_Sld;
	public Slider leftQTE_Sld;

    public RectTransform rightPaddingRect;
    public RectTransform leftPaddingRect;

	public Image curveArrow;

    public RectTransform perfectEffect;

    /// <summary>
    /// Set by ToggleQTE_OPGos to the left or right fill method; while it is null, Update moves no
    /// slider.
    /// </summary>
    private System.Action<float> updateSliderMethod;

    private QTEResult mQTE_Rst = QTEResult.Bad;
    private Vector2 _goodRange, _perfectRange;
    private float _sliderDamping;

    /// <summary>
    /// Pixels per score unit along each slider bar, computed once in Start.
    /// </summary>
    private int mRightPaddingScale;
    private int mLeftPaddingScale;

    /// <summary>
    /// Limits the perfect effect to one play per curve; StartCurve resets it.
    /// </summary>
    private bool isHitPefect = false;
	// Use this for initialization
	void Start () {
        RectTransform rightSingleWidth = rightQTE_Sld.fillRect.parent.GetComponent<RectTransform>();
        RectTransform leftSingleWidth = leftQTE_Sld.fillRect.parent.GetComponent<RectTransform>();
        float maxCValue = GlobalConstant.QTE_CURVE_C_RANGE.y;

        // Example: a 300-pixel bar with a range top of 10 gives 30 pixels per unit. Flooring drops
        // any fraction, so the band can end a little short of the bar's full width.
        mRightPaddingScale = Mathf.FloorToInt(rightSingleWidth.sizeDelta.x / maxCValue);
        mLeftPaddingScale = Mathf.FloorToInt(leftSingleWidth.sizeDelta.x / maxCValue);
	}
	
	public void ShowQTECurve(){
        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }

        curveArrow.enabled = false;
	}

	/// <summary>
	/// Clears every flag and the slider callback before deactivating, so the next show starts with
	/// no held press and no earlier grade.
	/// </summary>
	public void HideQTECurve(){
		_isCurveStart = false;
		_haveQteResult = false;
		_isQteBtnDown = false;
        updateSliderMethod = null;
		HideOptions ();
        gameObject.SetActive(false);
	}
	
    /// <summary>
    /// 弯道QTE开始
    /// </summary>
    public void StartCurve(CurveInfo curveInfo){
        _isCurveStart = true;

        _goodRange = curveInfo.GetGoodRange();
        _perfectRange = curveInfo.GetPerfectRange();
        _sliderDamping = curveInfo.slideDamp;

        ToggleQTE_OPGos(curveInfo.curveDirection);

        curveArrow.enabled = true;
        if (curveInfo.curveDirection == CurveDirection.Right) {
            // A negative x scale mirrors the arrow for right curves.
            curveArrow.rectTransform.localScale = new Vector3(-1, 1, 1);
        }
        else {
            curveArrow.rectTransform.localScale = new Vector3(1, 1, 1);
        }

        isHitPefect = false;
	}

    public void EndCurve() {
        // With no grade yet, a still-held button is settled by passing the visible option button
        // to OnQteBtnUp. If there was no press at all, Miss is reported to the local player's
        // controller.
        if (!_haveQteResult) {
            if (_isQteBtnDown) {
                _isQteBtnDown = false;
                OnQteBtnUp(leftOptionBtn.Visiable ? leftOptionBtn : rightOptionBtn);
            } else {
                RaceScene.getInstance().GetYourPlayerController().DoCurveQTEExtra(QTEResult.Miss);
            }

        }
        _haveQteResult = false;
        _isCurveStart = false;
        _isQteBtnDown = false;
        updateSliderMethod = null;
        // Both sliders go back to 0 so the next curve fills from empty.
        leftQTE_Sld.value = 0;
        rightQTE_Sld.value = 0;

        HideOptions();

        curveArrow.enabled = false;
    }

    public void OnQteBtnClick() {
        if (!_haveQteResult) {
            _isQteBtnDown = true;
        }
    }

    public QTEResult OnQteBtnUp(bool isRight) {
        if (!_haveQteResult) {
            _isQteBtnDown = false;
            _haveQteResult = true;
            
            Slider targetSld = isRight ? rightQTE_Sld : leftQTE_Sld;

            // The score is the slider's 0 to 1 value times the top of QTE_CURVE_C_RANGE. For
            // example, 0.7 with a top of 10 scores 7.
            float targetScore = CalculateScore(targetSld);

            // The perfect range is tested before the good range, so a score that passes both tests
            // grades Perfect; anything else grades Bad.
            if (targetScore.VectorContain(_perfectRange)) {
                mQTE_Rst = QTEResult.Perfect;
            }
            else if (targetScore.VectorContain(_goodRange)) {
                mQTE_Rst = QTEResult.Good;
            }
            else {
                mQTE_Rst = QTEResult.Bad;
            }
            return mQTE_Rst;
        }

        // None marks a release that arrives after the curve was already graded.
        return QTEResult.None;
    }

    /// <summary>
    /// Stops the fill without grading. EndCurve will then report Miss unless the button is pressed
    /// and released again first.
    /// </summary>
    public void Up4Guide() {
        _isQteBtnDown = false;
    }

	float CalculateScore(Slider targetSld){
        float sldValue = targetSld.value;
        float cMaxValue = GlobalConstant.QTE_CURVE_C_RANGE.y;
        return cMaxValue * sldValue;
	}

	// Use this for initialization
	void OnEnable(){
		// Runs on every activation, including the one in ShowQTECurve, so no option or band stays
		// visible from before and the player controller's previous QTE result is cleared.
		HideOptions ();
        UIRacePlayerController.Instance.ClearQTEResult();

	}

    void HideOptions() {
        rightOptionBtn.Visiable = false;
        leftOptionBtn.Visiable = false;

        TogglePaddingRect(leftPaddingRect, false);
        TogglePaddingRect(rightPaddingRect, false);
    }

    void TogglePaddingRect(RectTransform rect,bool isVisiable) {
        if (rect.gameObject.activeSelf != isVisiable) {
            rect.gameObject.SetActive(isVisiable);
        }
    }

	void ToggleQTE_OPGos(CurveDirection orient) {
        Vector2 paddingSizeDelta;
		if (orient == CurveDirection.Left) {
			leftOptionBtn.Visiable = true;
            TogglePaddingRect(leftPaddingRect, true);
            updateSliderMethod = UpdateLeftSliderBar;

            paddingSizeDelta = CalcPerfectPaddingSize(leftPaddingRect,mLeftPaddingScale);


            // The insets shrink the band to the perfect range. Example: scale 30, perfect range
            // (6, 8) and top 10 give (180, 60). The right band loses 180 px on its left edge and
            // 60 px on its right; the left band swaps the two values to mirror it.
            leftPaddingRect.offsetMin = new Vector2(paddingSizeDelta.y, leftPaddingRect.offsetMin.y);
            leftPaddingRect.offsetMax = new Vector2(-paddingSizeDelta.x, leftPaddingRect.offsetMax.y);

            // Moves the perfect effect onto the band so it plays where the perfect zone is drawn.
            perfectEffect.transform.position = leftPaddingRect.transform.position;
        }
        else {
            rightOptionBtn.Visiable = true;
            TogglePaddingRect(rightPaddingRect, true);
            updateSliderMethod = UpdateRightSliderBar;

            paddingSizeDelta = CalcPerfectPaddingSize(rightPaddingRect, mRightPaddingScale);

            rightPaddingRect.offsetMin = new Vector2(paddingSizeDelta.x, rightPaddingRect.offsetMin.y);
            rightPaddingRect.offsetMax = new Vector2(-paddingSizeDelta.y, rightPaddingRect.offsetMax.y);

            perfectEffect.transform.position = rightPaddingRect.transform.position;
        }
	}

    Vector2 CalcPerfectPaddingSize(RectTransform paddingRect, int paddingScale) {
        // x is the pixel inset before the perfect range starts, and y is the inset after it ends.
        float minMove = paddingScale * _perfectRange.x;
        float maxMove = paddingScale * (GlobalConstant.QTE_CURVE_C_RANGE.y - _perfectRange.y);

        return new Vector2(minMove, maxMove);
    }

    void Update () {
		if (!_isCurveStart || !_isQteBtnDown) {
			return;
		}

        if (updateSliderMethod != null) {
            // Example: damping 0.5 at 50 frames per second adds 0.01 per frame, so an empty slider
            // fills in about 2 seconds of holding.
            float delta = Time.deltaTime * _sliderDamping;

            updateSliderMethod(delta);
		}
	}

    void UpdateLeftSliderBar(float delta) {
        // A full slider is no longer updated, which also stops the perfect check.
        if (leftQTE_Sld.value < 1) {
            UpdateSliderBar(leftQTE_Sld, delta);
        }
    }

    void UpdateRightSliderBar(float delta) {
        if (rightQTE_Sld.value < 1) {
            UpdateSliderBar(rightQTE_Sld, delta);
        }
    }

    private void UpdateSliderBar(Slider sld, float delta) {
        float newValue = sld.value + delta;
        // Capped at 1 so the score never exceeds the range top.
        newValue = Mathf.Min(1, newValue);

        sld.value = newValue;

        // The check runs after every step, so the effect fires on the first frame the fill lands
        // inside the perfect range. A step large enough to jump over a narrow range never triggers
        // it.
        if (!isHitPefect) {
            float score = CalculateScore(sld);
            if (score.VectorContain(_perfectRange)) {
                perfectEffect.gameObject.SetActive(true);
                perfectEffect.gameObject.SendMessage("PlayEffect");

                isHitPefect = true;
            }
        }
        
    }
}
