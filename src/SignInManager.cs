/*
 * Hosts the sign-in view. Clicking the black background pops the sign-in node, and each render
 * opens the daily sign-in tab and turns module 0 on before the base render runs.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SignInManager : UIScriptBase
{
    public SignInView ViewSign;
    public Button BlackBG;

    void Awake(){
        base.Awake();
    }

    void Start()
    {
        Init();
    }

    private void Init()
    {
        BlackBG.onClick.AddListener(() => LuaCavManager.PopCavNode(UIRootType.SignIn));
    }

    protected override void ImplentOnRender()
    {
        ViewSign.TabCheck("daily_Sign");
        OnModuleToggle(0, true);
        base.ImplentOnRender();
    }

    protected override void CloseOnRender()
    {
        base.CloseOnRender();
    }
}
