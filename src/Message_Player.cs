/*
 * Builds HTTP requests for player info and icon changes, and applies the byte replies to the local
 * player. A player-info reply starts with a type byte: Self refreshes the player's own race info,
 * and any other value refreshes the watched player's info. Either way the PlayerInfo view then
 * opens. An icon change posts the new address and an optional callback. The reply handler reads
 * them back by command to store the icon, run the callback and, in the homeland state, tell Lua to
 * update the icon.
 */
using UnityEngine;
using System;
using System.Collections;

/***********
 * Communication with message to refresh PlayerInfo
 * 
 *///

public static class Message_Player
{
    public static void SendPlayerInfoMessage()
    {
        SendPlayerInfoMessage(null);
    }

    public static void SendPlayerInfoMessage(string playerId)
    {
        Hashtable head = new Hashtable();
        head.Add("actId", CmdConstant.PlayerInfo.ToString());
        head.Add("userId", GameManager._Player.PlayerId);
        // A null or empty id looks up the player's own info, so lookUserId then equals userId.
        head.Add("lookUserId", string.IsNullOrEmpty(playerId)?GameManager._Player.PlayerId:playerId);
        HttpClient.getInstance().post(head, CmdConstant.PlayerInfo, null);
    }


    public static void OnPlayerInfoRcv(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            PlayerInfoType pit = (PlayerInfoType)bm.readByte();
            if (pit == PlayerInfoType.Self)
            {
                GameManager._Player.RefreshRaceInfo(bm);
            }
            else
            {
                PlayerOtherRaceInfo powi = GameManager._Player.OtherWatchInfo;
                powi.Refresh(bm);
            }
            LuaCavManager.PushCavNode(UIRootType.PlayerInfo, pit);
        }
    }
    
    /// <summary>
    /// Icon
    /// </summary>
    public static void SendPlayerIconMessage(string address, Action onIconRefresh = null)
    {
        Hashtable head = new Hashtable();
        head.Add("actId", CmdConstant.PlayerIcon.ToString());
        head.Add("userId", GameManager._Player.PlayerId);
        head.Add("iconAdd", address);
        // OnPlayerIconRcv reads this array back by index, so the order {address, callback} must
        // match.
        HttpClient.getInstance().post(head, CmdConstant.PlayerIcon, new object[] { address, onIconRefresh });
    }

    public static void OnPlayerIconRcv(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            object[] objs = ProtoMsgCheckState.GetParas(CmdConstant.PlayerIcon) as object[];
            GameManager._Player.PlayerIcon = objs[0] as string;
            // The callback is optional; a null second entry skips it.
            if (objs[1] != null)
            {
                Action del = objs[1] as Action;
                del();
            }
            if (GameManager.CurrState == GameStateType.Game_Homeland)
            {
                LuaCmdSender.SendLuaCommander(LuaCmdType.UpdatePlayerIcon);
            }
        }

    }

}
