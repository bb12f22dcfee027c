/*
 * One row of the key settings list. It shows an action's localized name and its pending key from
 * SetKeyManager's temporary array, and resizes the key background to the label width at the end of
 * the frame. On click it opens the change-key popup, passing this row's keyOrder as the parameter.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SetKeysItem : MonoBehaviour
{
    [SerializeField]
    public KeyOrder keyOrder;
    public Text keyOrderName;
    public Text keyName;
    public Image keyBg;
    public SingleUIResponse btn;

    Coroutine tmpCor = null;
    void Awake ()
    {
        btn.AddEvent(()=>
        {
            LuaCavManager.PushCavNode(UIRootType.QQChangeKey,keyOrder);
        });
    }

    void OnEnable()
    {
        tmpCor.StopCor(this);
    }
    public void Init()
    {
        this.Visible(true);
        KeyCode key = SetKeyManager.getInstance().GetKeyboardKey(keyOrder);
        var tmpLanId = "KeyCode" + (int)key;
        // The language id is "KeyCode" plus the key's integer value; without an entry for it the
        // enum name is shown.
        var tmpStr = ConfigDataModel.getInstance().CheckExsistLanguageById(tmpLanId) ? tmpLanId.GetLanguage() : key.ToString();
        keyName.text = tmpStr;
        keyOrderName.text = ("KeyOrderName" + (int)keyOrder).GetLanguage();

        tmpCor.StopCor(this);
        StartCoroutine(bgAdaptText());
    }

    IEnumerator bgAdaptText()
    {
        // Waits so the label text set in Init is in place before its width is read.
        yield return new WaitForEndOfFrame();
        var key = SetKeyManager.getInstance().GetKeyboardKey(keyOrder);
        var difference = key == KeyCode.Space ? 105 : 40;
        BgFitter(difference, keyBg, keyName);
    }
    void BgFitter(float difference, Image bg, Text text)
    {
        // Width is label width plus padding (105 for Space, 40 otherwise), then snapped: 50+40=90
        // stays 90, 50+105=155 becomes 180, 20+40=60 becomes 65.
        var tmpVal = text.rectTransform.sizeDelta.x + difference;
        if (tmpVal >= 130)
            tmpVal = 180;
        else if (tmpVal <= 70)
            tmpVal = 65;
        bg.rectTransform.sizeDelta = new Vector2(tmpVal < 60 ? 60 : tmpVal, bg.rectTransform.sizeDelta.y);
    }
}
