/*
 * Lets Lua code drive the uGUI components on one GameObject, such as Text, Image, InputField,
 * Toggle, Slider, Button, ButtonC and several extension components, through small properties and
 * methods. Each component is looked up through GetWidget the first time it is needed and then
 * cached in a private field. The cache is refilled whenever Unity's bool test on the field is
 * false. The Button and ButtonC methods clear all existing listeners and add one closure that
 * forwards the captured arguments to OnLua, so each registration replaces the previous one. The
 * gray material sits in a static field, so it is loaded once for all instances.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using iLua;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>
/// LuaView对应的UI脚本类 
/// </summary>
public class LuaUIWidget : LuaUIObject
{
    /// <summary>
    /// Loaded by the first SetGrayMat call and then shared by every LuaUIWidget.
    /// </summary>
    private static Material grayMat;
    private Text mText;
    private Image mImage;
    private InputField mInputField;
    private Toggle mToggle;
    private Slider mSlider;
    private Graphic mGrahpic;
    private Button mButton;
    private ButtonC cbutton;
    private MultilayerSlider _multilayerSlider;
    private ImageExtensionAni _imgExtensionAni;
    private ShadowBP _textShadow;
    private OutlineBP _textOutline;

    public void Awake()
    {
        // Sets the inherited mInit flag before running Initialize, which is empty here and can be
        // overridden by subclasses.
        mInit = true;
        Initialize();
    }

    protected override void Initialize()
    {

    }

    public void SendMsg(string funcName, params object[] objs)
    {
        // A single argument is sent unwrapped, so the receiver gets the value itself.
        // SendMsg("Foo", 5) delivers 5, while SendMsg("Foo", 1, 2) or a call with no arguments
        // delivers the whole object array as one parameter. The default options make Unity log an
        // error when no receiver exists.
        if (objs.Length == 1)
            this.gameObject.SendMessage(funcName, objs[0]);
        else
            this.gameObject.SendMessage(funcName, objs);
    }

    public void SendMsgNoRcv(string funcName, params object[] objs)
    {
        // Same unwrapping as SendMsg, but DontRequireReceiver stays silent when no component has
        // the method.
        if (objs.Length == 1)
            this.gameObject.SendMessage(funcName, objs[0], SendMessageOptions.DontRequireReceiver);
        else
            this.gameObject.SendMessage(funcName, objs, SendMessageOptions.DontRequireReceiver);
    }


    public void AddUIButtonEvt(object luaFunc, object arg1)
    {
        Button.ButtonClickedEvent eventCb = MButton.onClick;
        if (eventCb == null)
        {
            eventCb = new Button.ButtonClickedEvent();
        }

        // Clearing first means only the latest Lua callback fires on click. arg1 is captured by
        // the closure and passed on every click.
        eventCb.RemoveAllListeners();
        eventCb.AddListener(() =>
        {
            OnLua(luaFunc, arg1);
        });
    }



    // 设置图片置灰
    public void SetGrayMat(bool flag)
    {
        if (grayMat == null)
        {
            // The "as" cast gives null if the loaded asset is not a Material, and then the load is
            // tried again on the next call.
            grayMat = GameAssetManager.getInstance().LoadPrefab("iShader/UIGrayScale", true) as Material;
        }
        if (flag)
        {
            if (MImage.material != grayMat)
            {
                MImage.material = grayMat;
            }
        }
        else if (MImage.material)
        {
            // Assigning null returns the Image to its default material.
            MImage.material = null;
        }
    }

	public void RemoveUIButtonEvt()
    {
        // Uses the cached field rather than MButton, so nothing happens if no button has been
        // fetched yet.
        if (mButton)
        {
            mButton.onClick.RemoveAllListeners();
        }
    }

    /// <summary>
    /// 添加方法
    /// </summary>
    public void AddUIButtonEvt(object luaFunc, object arg1, object arg2)
    {
        Button.ButtonClickedEvent eventCb = MButton.onClick;
        if (eventCb == null)
        {
            eventCb = new Button.ButtonClickedEvent();
        }

        // Replaces every click listener with one that passes both captured arguments to OnLua.
        eventCb.RemoveAllListeners();
        eventCb.AddListener(() =>
        {
            OnLua(luaFunc, arg1, arg2);
        });
    }

    public void AddButtonCPointDown(object luaFunc, object args)
    {
        UnityEvent eventCb = CButton.onPointDown;
        // Pointer-down handler on the ButtonC component; any earlier pointer-down listeners are
        // dropped.
        eventCb.RemoveAllListeners();
        eventCb.AddListener(() =>
            {
                OnLua(luaFunc, args);
            });
    }

    public void AddButtonCPointUp(object luaFunc)
    {
        UnityEvent eventCb = CButton.onPointUp;
        eventCb.RemoveAllListeners();
        eventCb.AddListener(() =>
            {
                OnLua(luaFunc);
            });
    }

    /// <summary>
    /// Clears both ButtonC events, pointer-down and pointer-up.
    /// </summary>
    public void RemoveButtonCEvent()
    {
        UnityEvent eventPD = CButton.onPointDown;
        eventPD.RemoveAllListeners();
        UnityEvent eventPU = CButton.onPointUp;
        eventPU.RemoveAllListeners();
    }

    protected Text MText
    {
        // Lazy getter pattern used by the M* properties. If GetWidget finds nothing, null is
        // returned and the lookup is repeated on every access.
        get
        {
            if (!mText)
            {
                mText = GetWidget<Text>();
            }
            return mText;
        }
    }

    protected Image MImage
    {
        get
        {
            if (!mImage)
            {
                mImage = GetWidget<Image>();
            }
            return mImage;
        }
    }

    protected InputField MInputField
    {
        get
        {
            if (!mInputField)
            {
                mInputField = GetWidget<InputField>();
            }
            return mInputField;
        }
    }

    protected Toggle MToggle
    {
        get
        {
            if (!mToggle)
            {
                mToggle = GetWidget<Toggle>();
            }
            return mToggle;
        }
    }

    protected Slider MSlider
    {
        get
        {
            if (!mSlider)
            {
                mSlider = GetWidget<Slider>();
            }
            return mSlider;
        }
    }

    public string Txt
    {
        get { return MText.text; }
        set { MText.text = value; }
    }

    public Color TxtColor
    {
        get { return MText.color; }
        // The colour is written only when it changes.
        set { if (MText.color != value) MText.color = value; }
    }

    public void ToggleRickTxt(bool toggle)
    {
        if (MText.supportRichText != toggle)
        {
            MText.supportRichText = toggle;
        }
    }

    public Color GrahpicColor
    {
        get { return MGrahpic.color; }
        set { MGrahpic.color = value; }
    }

    public float GrahpicAlpha
    {
        get { return MGrahpic.color.a; }
        set 
        {
            if (value != MGrahpic.color.a)
            {
                // Color is a struct, so it is copied, only its alpha is changed, and it is written
                // back. Setting 0.5 keeps the RGB values and halves the opacity of an opaque
                // graphic.
                Color oldColor = MGrahpic.color;
                oldColor.a = value;
                MGrahpic.color = oldColor;
            }
        }
    }

    public Graphic MGrahpic
    {
        get
        {
            if (!mGrahpic)
            {
                mGrahpic = GetWidget<Graphic>();
            }
            return mGrahpic;
        }
    }
   
    public string InputTxt
    {
        get { return MInputField.text; }
        set { MInputField.text = value; }
    }

    public Image ImageIcon
    {
        get { return MImage; }
    }

    protected Button MButton
    {
        get
        {
            if (!mButton)
            {
                mButton = GetWidget<Button>();
            }
            return mButton;
        }
    }

    protected ButtonC CButton
    {
        get
        {
            if (!cbutton)
            {
                cbutton = GetWidget<ButtonC>();
            }
            return cbutton;
        }
    }


    public void ToggleButtonInteracable(bool isInteracable)
    {
        // Both the inherited MResponse component and the Button are updated; either may be absent.
        if (MResponse)
		{
			MResponse.enabled = isInteracable;
		}
        if (MButton)
        {
            MButton.interactable = isInteracable;
        }
    }

    public bool IsButtonInteracable()
    {
        // MResponse's enabled state takes priority over the Button. The method returns false when
        // neither exists.
        if (MResponse)
        {
            return MResponse.enabled;
        }
        if (MButton)
        {
            return MButton.interactable;
        }
        return false;
    }


    public void ToggleActive(bool isOn)
    {
        MToggle.isOn = isOn;
    }

    public bool ToggleState
    {
        get { return MToggle.isOn; }
    }

    public void ToggleGroupActive(bool isOn)
    {
        // GetComponentsInChildren includes this object and, by default, only active children.
        // Setting isOn fires each changed toggle's onValueChanged.
        Toggle[] toggleSet = GetComponentsInChildren<Toggle>();
        foreach (Toggle t in toggleSet)
        {
            if (t.isOn != isOn)
            {
                t.isOn = isOn;
            }
        }
    }

    public void ResetGrahpic()
    {
        // Restores full opacity and unit scale, and keeps the RGB values.
        Color color = MGrahpic.color;
        color.a = 1f;
        MGrahpic.color = color;
        RectTrans.localScale = Vector3.one;
    }

    public void TF(string path)
    {
        // Same loader call as ReplaceDynamicTex, with the same true flag.
        uGUIPlayTool.LoadTextruePrefab(path, MImage,true);
    }

    public void ReplaceDynamicTex(string path)
    {        
        uGUIPlayTool.LoadTextruePrefab(path, MImage,true);
    }

    public float WidgetRectWidth
    {
        get
        {
            // sizeDelta.x equals the real width only when the horizontal anchors coincide. With
            // stretched anchors it can read -20 while the rect is 300 wide. The setter, by
            // contrast, sets the real size.
            return RectTrans.sizeDelta.x;
        }
        set
        {
            RectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, value);
        }
    }

    public float WidgetRectHeight
    {
        get
        {
            return RectTrans.sizeDelta.y;
        }
        set
        {
            RectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, value);
        }
    }

    public void SetWidgetLocScale(float scale)
    {
        // Scales x and y uniformly and keeps z at 1.
        RectTrans.localScale = new Vector3(scale, scale, 1f);
    }

    public void SetImageFillAmount(float amount)
    {
        // fillAmount only affects Filled images, so other image types are left untouched.
        if (MImage.type == Image.Type.Filled && MImage.fillAmount != amount)
        {
            MImage.fillAmount = amount;
        }
    }

    public void SetNative()
    {
        MImage.SetNativeSize();
    }

    public float SliderValue
    {
        get { return MSlider.value; }
        set 
        {
            // Positive values are raised to at least 0.03, so 0.01 becomes 0.03 and 0.5 stays 0.5.
            // Zero and negatives pass through unchanged, and the Slider clamps them to its own
            // range.
            if (value > 0)
            {
                value = Mathf.Max(0.03f, value);
            }
            if (MSlider.value != value)
            {
                MSlider.value = value;
            }
        }
    }

    public void ToggleChilden(int realLth)
    {
        int tolalChildLth = transform.childCount;
        // Shows the first realLth children and hides the rest. With 5 children, realLth 3 shows
        // 0-2 and hides 3-4. realLth 8 shows all five, and a negative value hides all of them.
        realLth = Mathf.Min(realLth, tolalChildLth);
        for (int i = 0; i < tolalChildLth; i++)
        {
            uGUIPlayTool.ToggleVisible(transform.GetChild(i), (i < realLth));
        }
    }

    public LuaUIObject GetGroupOnToggleWidget()
    {
        // Takes the first toggle that ActiveToggles reports as on. The result is null when none is
        // on, or when that toggle has no LuaUIObject.
        IEnumerator<Toggle> activeToggles = GetWidget<ToggleGroup>().ActiveToggles().GetEnumerator();
        Toggle toggle = activeToggles.MoveNext() ? activeToggles.Current : null;
        return toggle ? toggle.GetComponent<LuaUIObject>() : null;
    }

    public MultilayerSlider GetMultilayerSlider()
    {
        if (!_multilayerSlider)
        {
            _multilayerSlider = GetWidget<MultilayerSlider>();
        }
        return _multilayerSlider;
    }


    public ImageExtensionAni GetImgExtensionAni()
    {
        if (_imgExtensionAni)
        {
            return _imgExtensionAni;
        }
        _imgExtensionAni = GetWidget<ImageExtensionAni>();
		if (!_imgExtensionAni)
		{
			// When lookup finds nothing, a component is added, so callers get one even on first
			// use.
			_imgExtensionAni = gameObject.AddComponent<ImageExtensionAni>();
		}
		return _imgExtensionAni;
    }

    public void SetTextShadow(bool flag)
    {
        if (_textShadow == null)
        {
            // The ShadowBP found on the first call is kept in the field for later calls.
            _textShadow = GetWidget<ShadowBP>();
        }
        _textShadow.enabled = flag;
    }

    public void SetTextOutline(bool flag)
    {
        if (_textOutline == null)
        {
            // The OutlineBP found on the first call is kept in the field for later calls.
            _textOutline = GetWidget<OutlineBP>();
        }
        _textOutline.enabled = flag;
    }

}
