/*
 * Tracks red-dot "new" markers and tells the server to clear them. Markers are kept in three
 * linked lists indexed by the integer value of NewStatusDataType, created on first push. PushToSrv
 * packs the ids of every requested non-empty list into one ClearNewStatus message and empties
 * those lists. PushToSrvDirectly and PushSystemOpenToSrv build their messages from quest state or
 * a system id instead. The static GetMainIconNewStatus reads each system's own controller to
 * decide whether a main-screen icon shows a marker.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


#region new status
public class NewStatusManager {
    /// <summary>
    /// Scratch list of type values shared by PushToSrvDirectly and PushToSrv; each clears it before
    /// use.
    /// </summary>
    private List<int> mTempCache = new List<int>();
    #region static
    /// <summary>
    /// Built eagerly, so the null check in Instance only matters if the field is reset.
    /// </summary>
    private static NewStatusManager mInstance = new NewStatusManager();
    public static NewStatusManager Instance {
        get {
            if (mInstance == null) {
                mInstance = new NewStatusManager();
            }
            return mInstance;
        }
    }
    /// <summary>
    /// 获取主界面图标的红点状态信号
    /// </summary>
    /// <param name="systemId"></param>
    /// <returns></returns>
    public static bool GetMainIconNewStatus(int systemId) {
        SystemOpenEventType _id = (SystemOpenEventType) systemId;
        // Rabbit falls through to Core, so both read the same core tip status; any other id
        // returns false.
        switch (_id) {
            // 任务系统
            case SystemOpenEventType.Quest:
                return QuestInfoController.Instance.HaveNewQuest;
            case SystemOpenEventType.CheckIn:
                var _SignInInfo = JalraVio.GalleTec.GetDailySignInInfo();
                return _SignInInfo.canSign;
            // 兔洞
            case SystemOpenEventType.Rabbit:
            case SystemOpenEventType.Core:
                NitroCoreTipStatus _NitroCoreTip = NitroCoreInfoController.Instance.GetCoreTipStatus();
                return _NitroCoreTip.haveTipInLock || _NitroCoreTip.haveTipInUnlock;
            // 神器
            case SystemOpenEventType.Equip:
                return EquipInfoController.Instance.HaveNewTip;
        }
        return false;
    }
    #endregion
    /// <summary>
    /// Indexed by type, so a type outside 0 to 2 throws IndexOutOfRangeException.
    /// </summary>
    private LinkedList<object>[] mNewStatusList = new LinkedList<object>[3];

    private NewStatusManager() {
    }

    public void PushStatusToStack(int type, object id, bool cacheData = true) {
        // 降低神器图标的内存分配
        if (mNewStatusList[type] == null) {
            mNewStatusList[type] = new LinkedList<object>();
        } else {
            // Find compares with Equals, so pushing an id already queued returns before the equip
            // update below.
            if (mNewStatusList[type].Find(id) != null) {
                return;
            }
        }
        mNewStatusList[type].AddLast(id);
        // 更新
        if (cacheData) {
            NewStatusDataType _type = (NewStatusDataType) type;
            switch (_type) {
                // Marks the pushed equip as no longer new locally; the id's string form must match
                // an existing equip, since the result is used without a null check.
                case NewStatusDataType.EquipOwnIcon:
                    EquipInfo _equip = EquipInfoController.Instance.GetEquipInfo(id.ToString());
                    _equip.IsNew = false;
                    break;
            }
        }
    }

    public void PushStatusToStack(NewStatusDataType type, object id, bool cacheData = true) {
        PushStatusToStack((int) type, id, cacheData);
    }

    /// <summary>
    /// Appends every id returned by the equip controller without checking for ids already queued.
    /// </summary>
    public void PushStatusToStack(int type, bool cacheData = true) {
        // 降低神器图标的内存分配
        if (mNewStatusList[type] == null) {
            mNewStatusList[type] = new LinkedList<object>();
        }
        NewStatusDataType _type = (NewStatusDataType) type;
        switch (_type) {
            case NewStatusDataType.EquipOwnIcon:
                List<string> _equipIds = EquipInfoController.Instance.CollectEquipInstInNewStatus(cacheData);
                if (_equipIds.Count > 0) {
                    for (int i = 0; i < _equipIds.Count; ++i) {
                        mNewStatusList[type].AddLast(_equipIds[i]);
                    }
                }
                break;
        }
    }

    public void PushToSrvDirectly(params object[] args) {
        Hashtable messageTable = new Hashtable();
        messageTable.Add("actId", CmdConstant.ClearNewStatus.ToString());
        messageTable.Add("userId", GameManager._Player.PlayerId);
        mTempCache.Clear();
        for (int i = 0; i < args.Length; ++i) {
            // Each argument must be a boxed int; a boxed enum or other type throws on the cast.
            NewStatusDataType _msgType = (NewStatusDataType) (int) args[i];
            switch (_msgType) {
                case NewStatusDataType.DaylyQust:
                    // A type is sent only if its quest status is set, and that status is reset
                    // locally before the message is posted.
                    if (QuestInfoController.Instance.GetQuestStatus(QuestInfo.QuestType.DaylyQuest)) {
                        QuestInfoController.Instance.ResetQuestState(QuestInfo.QuestType.DaylyQuest, false);
                        mTempCache.Add((int) args[i]);
                    }
                    break;
                case NewStatusDataType.Achievement:
                    if (QuestInfoController.Instance.GetQuestStatus(QuestInfo.QuestType.Achievement)) {
                        QuestInfoController.Instance.ResetQuestState(QuestInfo.QuestType.Achievement, false);
                        mTempCache.Add((int) args[i]);
                    }
                    break;
            }
        }
        short _len = (short) mTempCache.Count;
        // Nothing is posted when no requested type had a status to clear.
        if (_len == 0) {
            return;
        }
        messageTable.Add("typeNumber", _len);
        for (short i = 0; i < _len; ++i) {
            messageTable.Add("messageType" + i, (byte) mTempCache[i]);
        }
        HttpClient.getInstance().post(messageTable);
    }

    public void PushSystemOpenToSrv(int sysytemId) {
        Hashtable messageTable = MessageUtil.PackHashMessageBase(CmdConstant.ClearNewStatus);
        messageTable.Add("typeNumber", 1);
        // A single entry of message type 5 whose count uses the same "number" plus type key
        // pattern as PushToSrv.
        messageTable.Add("messageType0", (byte) 5);
        messageTable.Add("number5", 1);
        messageTable.Add("systemCode0", sysytemId);
        HttpClient.getInstance().post(messageTable);
    }

    public void PushToSrv(params object[] args) {
        mTempCache.Clear();
        for (short i = 0; i < args.Length; ++i) {
            LinkedList<object> _objs = mNewStatusList[(int) args[i]];
            // Types with no queued ids are skipped, so they get no entry in the message.
            if (_objs == null || _objs.Count == 0) {
                continue;
            }
            mTempCache.Add((int) args[i]);
        }
        short _len = (short) mTempCache.Count;
        if (_len == 0) {
            return;
        }
        Hashtable _messageTable = new Hashtable();
        _messageTable.Add("actId", CmdConstant.ClearNewStatus.ToString());
        _messageTable.Add("userId", GameManager._Player.PlayerId);
        _messageTable.Add("typeNumber", _len);
        for (short i = 0; i < _len; ++i) {
            // The index restarts for each type, and equipId and equipCode keys are distinct, so
            // two equip types in one message do not collide. For EquipOwnIcon holding ids 11 and
            // 12, the message gets number followed by the type value set to 2, equipId0 "11" and
            // equipId1 "12".
            int _idx = 0;
            NewStatusDataType _msgType = (NewStatusDataType) mTempCache[i];
            _messageTable.Add("messageType" + i, (byte) mTempCache[i]);
            LinkedList<object> _objs = mNewStatusList[mTempCache[i]];
            switch (_msgType) {
                case NewStatusDataType.EquipOwnIcon:
                    _messageTable.Add("number" + mTempCache[i], _objs.Count);
                    LinkedListNode<object> _obj = _objs.First;
                    while (_obj != null) {
                        _messageTable.Add("equipId" + _idx, _obj.Value.ToString());
                        _obj = _obj.Next;
                        _idx ++;
                    }
                    break;
                case NewStatusDataType.EquipForgeIcon:
                    _messageTable.Add("number" + mTempCache[i], _objs.Count);
                    _obj = _objs.First;
                    while (_obj != null) {
                        // Forge entries are sent as ints, so a queued value whose string form is
                        // not an integer throws FormatException.
                        _messageTable.Add("equipCode" + _idx, int.Parse(_obj.Value.ToString()));
                        _obj = _obj.Next;
                        _idx ++;
                    }
                    break;
            }
            // Each list is emptied while the message is built, before the post is made, and is not
            // refilled if sending fails.
            _objs.Clear();
        }
        HttpClient.getInstance().post(_messageTable);
    }
}
#endregion
