/*
 * Quest panel variant that lets Lua snap its fade animation straight to idle.
 */
using DG.Tweening;
using iLua;
using UnityEngine;
using UnityEngine.Events;

public class LuaUIQuestPanel : LuaUIPanel
{

    public LuaUIQuestPanel()
    {
    }

    public void SetToIdleDirectly()
    {
        normalFadeAni.SetToIdle();
    }
}
