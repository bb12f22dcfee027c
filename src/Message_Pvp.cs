/*
 * Starts PVP matchmaking and handles the match replies. The enter request is a binary message with
 * the player id, resCode, a counted list of race items and GPS coordinates. If the socket is
 * connected it is sent directly. Otherwise the socket connects and the message goes to
 * GameManager.StartSocket. The UDP client and dispatcher start in both cases. On match success the
 * room id is kept in a static field, race data and players are set up, and that room id is sent
 * over UDP before switching to the PVP race.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Message_Pvp : MonoBehaviour
{
    /// <summary>
    /// Room id from the latest match success, read again when writing the UDP init message.
    /// </summary>
    private static string _roomId;
    /// <summary>
    /// pvp enter
    /// </summary>
    public static void SendPvpMatchMessage(int resCode,List<int> raceItemList)
    {
        ByteMessage bc = new ByteMessage(CmdConstant.PVP_MATCH_ENTER);
        bc.writeString(GameManager._Player.PlayerId);
        bc.writeInt(resCode);
        // Null and empty lists both write a zero count, so the reader sees the same layout.
        if (raceItemList == null || raceItemList.Count == 0)
        {
            bc.writeArrLength(0);
        }
        else
        {
            bc.writeArrLength(raceItemList.Count);
            for (int i = 0; i < raceItemList.Count; i++)
            {
                bc.writeInt(raceItemList[i]);
            }
        }

        LocationInfo info = GameManager.getInstance().RefreshGPSInfo();
        bc.writeFloat(info.latitude);
        bc.writeFloat(info.longitude);
        if (SocketClient.GetInstance().IsConnected())
        {
            SocketClient.GetInstance().SendMessage(bc);
        }
        else
        {
            // Here the message is not sent directly; it is handed to StartSocket after
            // connectServer is called.
            SocketClient.GetInstance().connectServer();
            GameManager.getInstance().StartSocket(bc);
        }

        BpUdpClient.GetInstance().connectServer();
        UdpDispatcher.getInstance().StartDispatch();

    }

    public static void OnPVPMatchEnter(Notification notify)
    {
        ByteMessage bm;
        if (MessageUtil.PackNormalMessage(out bm, notify))
        {
            GameManager._Player.Address = bm.readString();
            LuaCavManager.BroadcastCsharpNote("NoteSelfPvpAdress");
        }
    }

    public static void OnPVPMatchSuccess(Notification notify)
    {
        //get race info and init 
        ByteMessage bm = notify.GetBm();
        // Reply layout in order: match time, room id, stamina cost, players, rivals, then rabbit
        // property records.
        int MatchTime = bm.readInt();
        _roomId = bm.readString();
        int staminaCost = bm.readInt();
        RaceManager.getInstance().InitRaceData(staminaCost, MatchTime, RaceType.PVP, _roomId);

        int playerLength = bm.readShort();
        for (int i = 0; i < playerLength; i++)
        {
            RacePlayerInfo racePlayer = new RacePlayerInfo();
            racePlayer.InitDataWithBm(bm);
            // The first player record is the local player; every later record is marked as not the
            // player.
            if (i == 0)
            {
                racePlayer.isPlayer = true;
            }
            else
            {
                racePlayer.isPlayer = false;
            }
            RaceManager.getInstance().AddRacePlayer(racePlayer);
        }

        //解析pvp rival
        short len = bm.readArrLength();
        // Only the first rival entry is kept; any further entries are read past, so the character
        // property list after them stays aligned.
        for (short i = 0; i < len; i++)
        {
            if (i == 0)
            {
                GameManager._Player.SetPvpRival(bm);
            }
            else
            {
                new PvpRivalInfo().Init(bm);
            }
        }

        // A second counted list follows the rivals and holds rabbit property records.
        len = bm.readArrLength();
        for (short i = 0; i < len; i++)
        {
            MessagePackFactory.SyncRabbitProp(bm);
        }

        // Uses the room id stored just above, so this must follow the parse of the match data.
        ByteMessage bc = new ByteMessage(CmdConstant.PVP_SYNC_UDP_INIT);
        bc.writeString(_roomId);
        bc.writeString(GameManager._Player.PlayerId);
        BpUdpClient.GetInstance().SendMessage(bc);

        LuaCavManager.BroadcastCsharpNote("NoteRivalAck");
        RaceManager.getInstance().ChangeToPVPRace();
    }

    public static void OnPVPKickout(Notification notify)
    {
    }
}
