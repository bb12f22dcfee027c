/*
 * Server error dialog that fills the message text, wires its single button to the error callback,
 * and labels the button with either a custom confirm word or the localized default.
 */
using UnityEngine.UI;

/// <summary>
/// 服务器错误信息【聚合】cs
/// </summary>
public class UIDynamicMsg_server : UGUIBase
{
    public Text text;
    public SingleUIResponse button;
    public Text confirmTxt;

    public void Awake()
    {
        confirmTxt.text = GetLangConstant(LanguageConstantType.btn_confirm);
    }

    public void Implent(MessageServerError errorInfo, UIDynamicMsgExcute excuter)
    {
        // Appends the close step to the caller's delegate, so a click runs the caller's action
        // first and then hides the module. A null callBack becomes just the close step.
        errorInfo.callBack += delegate ()
        {
            excuter.OnServerModuleClose();
        };
        button.ResetEvent(errorInfo.callBack, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        text.text = errorInfo.contentWord;
        // Resetting to the default is needed because a previous error may have left a custom word
        // on the button.
        if(string.IsNullOrEmpty(errorInfo.confirmWord))
        {
            confirmTxt.text = GetLangConstant(LanguageConstantType.btn_confirm);
        }
        else
        {
            confirmTxt.text = errorInfo.confirmWord;
        }
    }
}
