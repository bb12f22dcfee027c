/*
 * After the base render, calls OnModuleToggle with module 0 and false each time.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopLevelExcute : UIScriptBase
{
    protected override void ImplentOnRender()
    {
        base.ImplentOnRender();
        OnModuleToggle(0,false);
    }
}
