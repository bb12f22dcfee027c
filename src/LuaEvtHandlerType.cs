/*
 * Four handler kinds, 0 to 3, with EvtShow as the default.
 */
using UnityEngine;
using LuaInterface;
public enum LuaEvtHandlerType
{
    EvtShow = 0,
    EvtUpdata = 1,
    EvtClose = 2,
    EvtRender = 3,
}
