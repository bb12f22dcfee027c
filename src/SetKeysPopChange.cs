/*
 * Popup that waits for one key press and binds it to the KeyOrder passed as its render parameter.
 * While open it animates a waiting text with growing dots, and OnGUI reads keyboard events. An
 * accepted key is written into SetKeyManager's temporary array, swapping with any other order that
 * already holds it, and the popup closes. A rejected key only shows a tip and leaves the popup
 * waiting.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SetKeysPopChange : UIScriptBase
{
    public SingleUIResponse closeBtn;
    public SingleUIResponse closeBg;
    public Text text;
    bool isEvent = false;
    int tmpTextIndex = 1;
    KeyOrder setKeyOrder = KeyOrder.None;
    Coroutine textCor=null;

    void OnDisable()
    {
        setKeyOrder = KeyOrder.None;
    }
    protected override void Awake()
    {
        closeBtn.AddEvent(()=>
        {
            LuaCavManager.PopCavNode(UIRootType.QQChangeKey, null);
        });
        closeBg.AddEvent(() =>
        {
            LuaCavManager.PopCavNode(UIRootType.QQChangeKey, null);
        });
        base.Awake();
    }
    protected override void ImplentOnRender()
    {
        tmpTextIndex = 1;
        var tmpPara = GetPara();
        // The parameter is unboxed as int before the cast, so it must be a boxed int or a boxed
        // KeyOrder.
        setKeyOrder = (KeyOrder)(int)tmpPara;
        // Opens the capture gate that OnGUI checks.
        isEvent = true;
        textCor.StopCor(this);
        textCor = StartCoroutine(IETextAni());
        base.ImplentOnRender();
    }
    protected override void CloseOnRender()
    {
        textCor.StopCor(this);
        base.CloseOnRender();
    }

    void CloseAndSetKey(KeyCode key)
    {
        SetKeyManager.getInstance().SetBtnKey(setKeyOrder, key);
        LuaCavManager.PopCavNode(UIRootType.QQChangeKey, null);
        // Clearing the gate stops any further GUI event in the same frame from binding again.
        isEvent = false;
    }
    void OnGUI()
    {
        if (isEvent)
        {
            if (Input.anyKeyDown)
            {
                Event e = Event.current;
                // Mouse and layout events also reach OnGUI; only keyboard events are handled.
                if (!e.isKey)
                    return;
                Debug.Log("KeyDown!");
                if (SetKeyManager.getInstance().CheckValid(e.keyCode))
                {
                    Debug.Log("Valid:" + e.keyCode);
                    var tmpOrder = SetKeyManager.getInstance().CheckKeyCanSet(e.keyCode);
                    // A key already bound to a different order triggers a swap; pressing the key
                    // this order already has just binds it again to itself.
                    if (tmpOrder != KeyOrder.None && tmpOrder != setKeyOrder)
                    {
                        GameManager.getInstance().ShowUITip("keyboard_6".GetLanguage());
                        SetKeyManager.getInstance().ReplaceKey(e.keyCode, setKeyOrder, tmpOrder);
                    }

                    CloseAndSetKey(e.keyCode);
                }
                else
                {
                    GameManager.getInstance().ShowUITip("keyboard_7".GetLanguage());
                }
            }
        }
    }

    IEnumerator IETextAni()
    {
        while (true)
        {
            
            text.text = "keyboard_5".GetLanguage();
            // Dots shown equal tmpTextIndex minus one, never below zero; the index counts 1..5
            // then wraps to 0, giving 0,1,2,3,4,0,0,1... dots, one step every half second.
            for(var i=1;i<tmpTextIndex;i++)
            {
                text.text += '.';
            }
            tmpTextIndex++;
            if (tmpTextIndex > 5)
                tmpTextIndex = 0;
            yield return new WaitForSeconds(0.5f);
        }
    }
}
