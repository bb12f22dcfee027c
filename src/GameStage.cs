/*
 * Three stages, 0 to 2, with Login as the default.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using LuaInterface;

public enum GameStage
{
    Login = 0,
    System = 1,
    Fight = 2
}
