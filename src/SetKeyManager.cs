/*
 * Holds the keyboard bindings for five game actions. At startup FirstInitKeyCodeByPlayerPrefs
 * builds the list of accepted key codes and copies saved bindings from PlayerPrefs into
 * GlobalConstant. The settings screen first copies the live bindings into tmpKeyCodeArr and edits
 * that array through SetBtnKey and ReplaceKey. Only SetBtnKeyActual writes the array back to
 * GlobalConstant and PlayerPrefs. Array slot i-1 belongs to the KeyOrder whose integer value is i.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class SetKeyManager : MonoBehaviour
{
    public static SetKeyManager getInstance()
    {
        SetKeyManager instance = Singleton.getInstance("SetKeyManager") as SetKeyManager;
        return instance;
    }
    public KeyCode[] tmpKeyCodeArr = new KeyCode[5];
    List<int> validKeyCodeList = new List<int>();
    public void FirstInitKeyCodeByPlayerPrefs()
    {
        InitValidKey();
        // Saved keys are stored under GlobalConstant.Play_KeyOrder plus 1..5; GetInt returns 0 for
        // a missing key, so 0 means not saved and the current default stays.
        for (var i = 1; i < 6; i++)
        {
            int tmpInt = PlayerPrefs.GetInt(GlobalConstant.Play_KeyOrder + i);
            if (tmpInt != 0)
            {
                FirstInitGlobalKeyCode((KeyOrder)i, (KeyCode)tmpInt);
            }
        }
    }
    void InitValidKey()
    {
        // Whole blocks of KeyCode integer values are accepted here; calling this again appends
        // duplicates, which Contains tolerates.
        for (int i = 97; i <= 308; i++)
        {
            validKeyCodeList.Add(i);
        }
        //0-9
        for (int i = 48; i <= 57; i++)
        {
            validKeyCodeList.Add(i);
        }
        for (int i = 324; i <= 429; i++)
        {
            validKeyCodeList.Add(i);
        }
        AddTo(KeyCode.Space);
        AddTo(KeyCode.Backspace);
        AddTo(KeyCode.Tab);
        AddTo(KeyCode.BackQuote);
        AddTo(KeyCode.Backslash);
        AddTo(KeyCode.Equals);
        AddTo(KeyCode.Minus);
    }

    private void AddTo(KeyCode key)
    {
        validKeyCodeList.Add((int)key);
    }
    public bool CheckValid(KeyCode key)
    {
        return validKeyCodeList.Contains((int)key);
    }
    public void InitTmpKeyCodeArr()
    {
        tmpKeyCodeArr[0] = GlobalConstant.StartKey;
        tmpKeyCodeArr[1] = GlobalConstant.JumpKey;
        tmpKeyCodeArr[2] = GlobalConstant.NitroKey;
        tmpKeyCodeArr[3] = GlobalConstant.LeftKey;
        tmpKeyCodeArr[4] = GlobalConstant.RightKey;
    }

    // 在游戏开始时第一次初始化
    void FirstInitGlobalKeyCode(KeyOrder keyOrder, KeyCode key)
    {
        switch (keyOrder)
        {
            // A saved value for this order leaves GlobalConstant.StartKey unchanged.
            case KeyOrder.StartKey:
                break;
            case KeyOrder.JumpKey:
                GlobalConstant.JumpKey = key;
                break;
            case KeyOrder.NitroKey:
                GlobalConstant.NitroKey = key;
                break;
            case KeyOrder.LeftKey:
                GlobalConstant.LeftKey = key;
                break;
            case KeyOrder.RightKey:
                GlobalConstant.RightKey = key;
                break;
            default:
                break;
        }

    }

    // 设置中真正的设置
    public void SetBtnKeyActual()
    {
        GlobalConstant.StartKey = tmpKeyCodeArr[0];
        GlobalConstant.JumpKey = tmpKeyCodeArr[1];
        GlobalConstant.NitroKey = tmpKeyCodeArr[2];
        GlobalConstant.LeftKey = tmpKeyCodeArr[3];
        GlobalConstant.RightKey = tmpKeyCodeArr[4];
        // Writes keys 1..5 in the same order FirstInitKeyCodeByPlayerPrefs reads them, so the next
        // launch restores this array.
        for (var i = 1; i < 6; i++)
        {
            PlayerPrefs.SetInt(GlobalConstant.Play_KeyOrder + i, (int)tmpKeyCodeArr[i-1]);
        }
    }

    public void SetBtnKey(KeyOrder keyOrder, KeyCode key)
    {
        // A KeyOrder value outside 1..5 indexes outside the array and throws.
        tmpKeyCodeArr[(int)keyOrder - 1] = key;
    }

    public KeyCode GetKeyboardKey(KeyOrder keyOrder)
    {
        return tmpKeyCodeArr[(int)keyOrder-1];
    }

    public KeyOrder CheckKeyCanSet(KeyCode key)
    {
        // Only values 2..5 are searched, so a key held in slot 0, the one filled from StartKey, is
        // never reported as a conflict.
        for (var i = 2; i <6; i++)
        {
            if (GetKeyboardKey((KeyOrder)i) == key)
            {
                return (KeyOrder)i;
            }
        }
        return KeyOrder.None;
    }

    public void ReplaceKey(KeyCode keyCode,KeyOrder cur,KeyOrder replace)
    {
        // Gives the replace order the key that cur holds now; the caller then sets cur to the new
        // key, so the two swap. Example: Jump=Space, Nitro=W, user picks W for Jump:
        // CheckKeyCanSet(W) returns Nitro, Nitro becomes Space, then Jump becomes W.
        var curKeyCode = GetKeyboardKey(cur);
        SetBtnKey(replace, curKeyCode);
    }
    
}
