/*
 * Static bridge that holds one LuaState, which C# uses to run Lua files once each and to call Lua
 * functions by name. sLua is null until init runs. init closes any previous state, creates a new
 * one and clears the record of loaded files. The func overloads reduce a GameObject, a window
 * component or a window name to a "Window.Function" string, then dispatch to callLua, or to
 * callLuaIfExist for names containing OnDestroy.
 */
using UnityEngine;
using System;
using LuaInterface;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

namespace iLua
{
    /// <summary>
    /// Unity与Lua的交互接口类
    /// 注意：可以由C#代码直接调用lua代码
    /// </summary>
    public static class LuaUnityInteraction
    {
        private static LuaState sLua;
        public static Vector3 HidePos = new Vector3(0f, 10000f, 0f);
        /// <summary>
        /// Records paths already run in the current state; only the key matters, since the value is
        /// always 1.
        /// </summary>
        private static Dictionary<string, int> luaFileHash = new Dictionary<string, int>();

        public static void init(LoadLuaFile cb = null)
        {
            if (cb != null)
            {
                // The loader callback is stored in LuaStatic.LoadLua before the new state is
                // created.
                loadLuaFunc(cb);
            }

            if (sLua != null)
            {
                sLua.Close();
            }

            sLua = new LuaState();
            // The new state holds none of the old definitions, so the record must be cleared or
            // loadLua would skip files the new state needs.
            luaFileHash.Clear();
        }

        public static void loadLuaFunc(LoadLuaFile cb)
        {
            LuaStatic.LoadLua = cb;
        }

        public static LuaTable table(string name)
        {
            // boolean unboxes the global directly, so a missing global throws instead of returning
            // false.
            return (LuaTable)sLua[name];
        }
        public static bool boolean(string name)
        {
            return (bool)sLua[name];
        }

        /// <summary>
        /// 清除缓存在luaFileHash中的lua
        /// </summary>
        public static void ClearLua()
        {
            // Only forgets which files ran; their globals stay in the state, and the next loadLua
            // runs the file again.
            luaFileHash.Clear();
        }

        public static void loadLua(string luaFilePath)
        {
            if (luaFileHash.ContainsKey(luaFilePath))
            {
                return;
            }
            else
            {
                sLua.DoFile(luaFilePath);
                // The path is recorded after DoFile, so a file whose DoFile throws is not marked
                // as loaded and can be retried.
                luaFileHash.Add(luaFilePath, 1);
            }
        }

        public static object[] func(string funcName, GameObject wndGo, params object[] args)
        {
            LuaUIBase ui = wndGo.GetComponent<LuaUIBase>();
            return func(funcName, ui, args);
        }

        public static object[] func(string funcName, LuaUIBase wnd, params object[] args)
        {
            // Uses the component's object name, so the window name in Lua must match the
            // GameObject's name.
            return func(funcName, wnd.name, args);
        }

        public static object[] func(string funcName, string luaWndName, params object[] args)
        {
            // For example, "ShopWnd" and "OnClick" give "ShopWnd.OnClick".
            string realFunc = luaWndName + '.' + funcName;
            return func(realFunc, args);
        }

        public static object[] func(string realFuncName, params object[] args)
        {
            // Substring match, so a name like "Wnd.OnDestroyFx" is routed the same way.
            if (realFuncName.IndexOf("OnDestroy") != -1)
            {
                //OnDestroy是主动销毁窗体时调用的，此时对lua脚本的加载就没有必要了
                return callLuaIfExist(realFuncName, args);
            }
            else
            {
                return callLua(realFuncName, args);
            }
        }

        /// <summary>
        /// 加载bundle中的lua脚本
        /// </summary>
        /// <param name="path"></param>
        /// <returns>是否能从bundle中读取lua文件</returns>
        public static bool loadLuaFromBundle(string path)
        {
            return false;
        }

        /// <summary>
        /// 调用Lua的函数（lua中必须包含此方法）
        /// </summary>
        /// <param name="luaFuncName"></param>
        /// <param name="args"></param>
        public static object[] callLua(string luaFuncName, params object[] args)
        {
            LuaFunction luaFunc = sLua.GetFunction(luaFuncName);
            if (luaFunc != null)
            {
                // Exceptions raised by the Lua call propagate to the caller.
                return luaFunc.Call(args);
            }
            else
            {
                Debug.LogWarning("lua function `" + luaFuncName + "` not exists.");
            }
            return null;
        }

        public static object[] callLuaIfExist(string luaFuncName, params object[] args)
        {
            LuaFunction luaFunc = sLua.GetFunction(luaFuncName);
            if (luaFunc != null)
            {
                try
                {
                    return luaFunc.Call(args);
                }
                catch (Exception ex)
                {
                    // Errors are logged, and null is returned as for a missing function.
                    Debug.LogError(luaFuncName + "(): " + ex);
                }
            }
            return null;
        }
    }
}
