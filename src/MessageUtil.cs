/*
 * Shared helpers for the message classes. They read the leading status byte of a server reply,
 * show a configured tip when that status is 4, pass arguments to Lua callbacks, and start request
 * tables with the action id and the player id.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using LuaInterface;

public static class MessageUtil
{


    /// <summary>
    /// Reads only the first byte of the reply and returns true when it is 1. bm is left just after
    /// that byte, so the caller keeps reading from there.
    /// </summary>
    public static bool PackNormalMessage(out ByteMessage bm, Notification notify)
    {
        bm = notify.GetBm();
        bool bo = (bm.readByte() == 1);

        return bo;
    }

    public static bool PackStatusMessage(out ByteMessage bm, Notification notify)
    {
        bm = notify.GetBm();
        return (PackStatusMessage(bm) == 1);
    }
    //返回包装后的服务器状态
    public static int PackStatusMessage(ByteMessage bm)
    {
        // The status byte is consumed here, so callers must not read it again.
        byte msgC = bm.readByte();
        if (msgC == 4)
        {
            try
            {
                // Status 4 is followed by an int tip id, which is looked up as a config word and
                // shown for 2 seconds. Any exception while reading or showing the tip is caught,
                // and the status is still returned.
                int tipID = bm.readInt();
                GameManager.DynamicWin.ShowTips(ConfigDataModel.getInstance().GetBpWordById(tipID.ToString()), 2);
            }
            catch (System.Exception e)
            {

            }

        }
        return msgC;
    }

    public static int PackEroMessage(ByteMessage bm)
    {
        return bm.readInt();
    }

    /// <summary>
    /// 事件回调
    /// </summary>
    /// <param name="luaFunc"></param>
    /// <param name="para"></param>
    public static void OnLua(object luaFunc, params object[] para)
    {
        LuaFunction func = (LuaFunction)luaFunc;
        func.Call(para);
    }

    public static System.Collections.Hashtable PackHashMessageBase(short cmd)
    {
        System.Collections.Hashtable hashTable = new System.Collections.Hashtable();
        // Throws when no player id is set. Every table built here carries actId, which is the
        // command as decimal text, and userId.
        if (string.IsNullOrEmpty(GameManager._Player.PlayerId))
        {
            throw new System.Exception("Null PlayerId write in hash");
        }
        hashTable.Add("actId", ((short)cmd).ToString());
        hashTable.Add("userId", GameManager._Player.PlayerId);
        return hashTable;
    }

    private static Dictionary<short, System.Action> onLuaCallbackCtrl = new Dictionary<short, System.Action>();
}
