/*
 * A singleton registry of ship parts keyed by partId, each with an owned flag. It also keeps a
 * FIFO queue of part-upgrade animations waiting to play, and flags for a pending return to a
 * level, a ship-animation trigger and the create-role flow. Callers build entries with
 * InitPartInfo and update ownership with SetPartInfo. AddAniEvent queues parts not yet owned, and
 * MainShip drains the queue through TryGetShipUpAni. HaveMainAni reports true while any of the
 * three flags is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 角色升级动效等展示
/// </summary>
public class MainShipManager : MonoBehaviour
{
    Dictionary<int, ShipUpAniInfo> partDict = new Dictionary<int, ShipUpAniInfo>();
    Queue<ShipUpAniInfo> upAniQueue = new Queue<ShipUpAniInfo>();
    public static MainShipManager getInstance()
    {
        MainShipManager instance = Singleton.getInstance("MainShipManager") as MainShipManager;
        return instance;
    }

    public Dictionary<int, ShipUpAniInfo> GetPartDict()
    {
        return partDict;
    }

    public void InitPartInfo(List<DataShipUpAni> infos)
    {
        // Cleared first so a re-init replaces old entries; a duplicate partId in infos makes
        // Dictionary.Add throw.
        partDict.Clear();
        for (int i = 0; i < infos.Count; ++i)
        {
            partDict.Add(infos[i].partId, new ShipUpAniInfo(infos[i]));
        }
    }

    public void SetPartInfo(int id, bool unlock)
    {
        if (partDict.ContainsKey(id))
        {
            partDict[id].got = unlock;
        }
        else
        {
            Debug.Log("partDict not Contains Key :" + id);
        }
    }

    public bool CheckPartGot(int id)
    {
        if (partDict.ContainsKey(id))
        {
            var test =  partDict[id];
            return test.got;
        }
        return false;
    }


    public void AddAniEvent(int id)
    {
        // An unknown id throws from the indexer. Owned parts are ignored, and Contains stops the
        // same entry from being queued twice.
        var info = partDict[id];
        if (info.got)
        {
            return;
        }

        if(!upAniQueue.Contains(info))
        {
            upAniQueue.Enqueue(info);
        }

    }

    public ShipUpAniInfo TryGetShipUpAni()
    {
        if (upAniQueue.Count!=0)
        {
            return upAniQueue.Dequeue();
        }
        return null;
    }

    public bool HasQueueAni()
    {
        return upAniQueue.Count>0;
    }

    /// <summary>
    /// Switches to ship 2 once any owned part belongs to ship 2; it never sets any other ship id.
    /// </summary>
    public void SetShipId()
    {
        foreach (var info in partDict.Values)
        {
            if (info.data.shipId == 2 && info.got)
            {
                GameManager._Player.SetMainShipId(2);
            }

        }
    }

    /// <summary>
    /// True when every ship 1 part is owned, and also when there are no ship 1 entries.
    /// </summary>
    public bool CheckAllFixedOk()
    {
        foreach (var item in partDict.Values)
        {
            if (item.data.shipId == 1 && !item.got)
            {
                return false;
            }
        }
        return true;
    }


    private bool _needBackLevel = false;

    public bool NeedBackToLevel {
        get { return _needBackLevel; }
    }

    public void SetBackToLevel()
    {
        _needBackLevel = true;
    }

    public void BackToLevelDone()
    {
        _needBackLevel = false;
    }

    private bool _mainShipAniTrigger = false;
    public bool HaveMainShipAni
    {
        get { return _mainShipAniTrigger; }
    }

    public void MainShipAniTrigger()
    {
        _mainShipAniTrigger = true;
    }

    /// <summary>
    /// Clears both the trigger and the playing flag, then refreshes the background UI.
    /// </summary>
    public void MainShipAniDone()
    {
        _mainShipAniTrigger = false;
        MainShipAniPlaying = false;
        LuaCavManager.OnBGRefresh();
    }

    public bool HaveMainAni
    {
        get { return _needBackLevel || _mainShipAniTrigger || IsCreatreRole; }
    }
        

    public bool IsCreatreRole;
    public bool MainShipAniPlaying;
    public void SetCreateRoleTrigger()
    {
        IsCreatreRole = true;
    }

    public void CreateRoleDone()
    {
        IsCreatreRole = false;
        MainShipAniDone();
        LuaCavManager.OnBGRefresh();
    }


}
