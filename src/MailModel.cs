using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// 邮件模块数据: the mails of each list (Apply, Gift, System, Unlock) by mail id, the unread count of
/// each list, whether each list has been fetched, and today's remaining stamina gifts. The mail view
/// registers itself through SetMailAction and is told of every change with a MailActionType.
/// </summary>
public class MailModel
{
    const int ListCount = 5;

    public int SurplusReceiveNumber;
    public int SurplusGiveNumber;

    private Dictionary<MailListType, Dictionary<string, MailInfoBase>> mailDict = new Dictionary<MailListType, Dictionary<string, MailInfoBase>>();
    private int[] noReadNums = new int[ListCount];
    private bool[] gotFlags = new bool[ListCount];
    // Ids of pushed mails already counted, so a repeated push is not counted twice.
    private HashSet<string> pushedIds = new HashSet<string>();
    // Ids sent as read by Message_Mail.ReadMail and waiting for the server's answer.
    private List<string> readingIds = new List<string>();

    private UnityAction<MailActionType, object[]> mailAction;

    /// <summary>
    /// The view's callback; the last view registered gets the notes.
    /// </summary>
    public UnityAction<MailActionType, object[]> SetMailAction
    {
        set { mailAction = value; }
    }

    public void MailAction(MailActionType type, params object[] objs)
    {
        if (mailAction != null)
        {
            mailAction(type, objs);
        }
    }

    #region 列表
    Dictionary<string, MailInfoBase> GetDict(MailListType type)
    {
        Dictionary<string, MailInfoBase> dict;
        if (!mailDict.TryGetValue(type, out dict))
        {
            dict = new Dictionary<string, MailInfoBase>();
            mailDict.Add(type, dict);
        }
        return dict;
    }

    static bool ValidIndex(int index)
    {
        return index >= 0 && index < ListCount;
    }

    /// <summary>
    /// Adds the mail to its list (by MailType), replacing a mail with the same id.
    /// </summary>
    public void AddMailToDict(MailInfoBase info)
    {
        if (info == null || string.IsNullOrEmpty(info.MailId)) return;
        GetDict(info.MailType)[info.MailId] = info;
    }

    public int MailNum(MailListType type)
    {
        return GetDict(type).Count;
    }

    /// <summary>
    /// The list sorted for display: MailInfoBase's order, higher SelfSort then newer first.
    /// </summary>
    public List<MailInfoBase> GetMailLilst(MailListType type)
    {
        List<MailInfoBase> list = new List<MailInfoBase>(GetDict(type).Values);
        list.Sort();
        return list;
    }

    public bool GetFlagWithType(MailListType type)
    {
        int index = type.ToIndex();
        return ValidIndex(index) && gotFlags[index];
    }

    public void SetFlagWithType(MailListType type, bool got)
    {
        int index = type.ToIndex();
        if (ValidIndex(index)) gotFlags[index] = got;
    }
    #endregion

    #region 未读数
    /// <summary>
    /// Sets a list's unread count. isLogin marks the count as the login summary: the list itself has
    /// not been fetched since, so it is flagged to be requested when its tab opens.
    /// </summary>
    public void SetNoReadNum(MailListType type, int num, bool isLogin = false)
    {
        int index = type.ToIndex();
        if (!ValidIndex(index)) return;
        noReadNums[index] = num < 0 ? 0 : num;
        if (isLogin)
        {
            gotFlags[index] = false;
        }
    }

    void ChangeNoReadNum(MailListType type, MailNoReadOp op, int count = 1)
    {
        int index = type.ToIndex();
        if (!ValidIndex(index)) return;
        int num = noReadNums[index] + (int)op * count;
        noReadNums[index] = num < 0 ? 0 : num;
    }

    public int GetNoReadNum(MailListType type)
    {
        int index = type.ToIndex();
        return ValidIndex(index) ? noReadNums[index] : 0;
    }

    /// <summary>
    /// All lists' unread mail together, for the main screen's mail badge.
    /// </summary>
    public int NoReadNum()
    {
        int sum = 0;
        for (int i = 0; i < ListCount; i++)
        {
            sum += noReadNums[i];
        }
        return sum;
    }

    /// <summary>
    /// A pushed mail (already added to its list) counts as one more unread; a list on show is rebuilt.
    /// </summary>
    public void PushMailCountNum(string mailId, MailListType type)
    {
        if (!pushedIds.Add(mailId)) return;
        ChangeNoReadNum(type, MailNoReadOp.Add);
        if (GetFlagWithType(type))
        {
            MailAction(MailActionType.MailGot, type);
        }
    }

    // A system notice the server already marks as read does not count.
    static bool IsNoRead(MailInfoBase info)
    {
        if (info.IsRead) return false;
        MailSystemInfo sys = info as MailSystemInfo;
        return !(sys != null && sys.SystemMailType == SystemMailType.Notice && sys.Readed != 0);
    }

    /// <summary>
    /// Ids of the fetched mails not yet read, remembered until the server confirms them as read.
    /// </summary>
    public List<string> CheckNoRead()
    {
        readingIds.Clear();
        foreach (var dict in mailDict.Values)
        {
            foreach (MailInfoBase info in dict.Values)
            {
                if (IsNoRead(info))
                {
                    readingIds.Add(info.MailId);
                }
            }
        }
        return new List<string>(readingIds);
    }

    /// <summary>
    /// The server has marked the mails from CheckNoRead as read: they are flagged read and each
    /// fetched list's unread count becomes the number of its mails still unread.
    /// </summary>
    public void RefreshNum()
    {
        foreach (var pair in mailDict)
        {
            int left = 0;
            foreach (MailInfoBase info in pair.Value.Values)
            {
                if (readingIds.Contains(info.MailId))
                {
                    info.IsRead = true;
                }
                if (IsNoRead(info)) left++;
            }
            if (GetFlagWithType(pair.Key))
            {
                SetNoReadNum(pair.Key, left);
            }
        }
        readingIds.Clear();
    }
    #endregion

    #region 邮件操作
    // A stamina gift accepted uses up one of today's receives, or gives if the friend asked for one.
    void OnMailDone(MailInfoBase info, bool isAgree)
    {
        MailFriendGiftInfo gift = info as MailFriendGiftInfo;
        if (gift == null || !isAgree) return;
        if (gift.GiveReciveType == MailGiveReciveType.Recive)
        {
            if (SurplusReceiveNumber > 0) SurplusReceiveNumber--;
        }
        else
        {
            if (SurplusGiveNumber > 0) SurplusGiveNumber--;
        }
    }

    bool RemoveMail(MailListType type, string mailId, bool isAgree)
    {
        Dictionary<string, MailInfoBase> dict = GetDict(type);
        MailInfoBase info;
        if (mailId == null || !dict.TryGetValue(mailId, out info)) return false;
        dict.Remove(mailId);
        pushedIds.Remove(mailId);
        OnMailDone(info, isAgree);
        if (IsNoRead(info)) ChangeNoReadNum(type, MailNoReadOp.Minus);
        return true;
    }

    /// <summary>
    /// One mail answered (agreed, ignored, or its reward claimed): it leaves its list.
    /// </summary>
    public void MailHandle(MailListType type, string mailId, bool isAgree = true)
    {
        RemoveMail(type, mailId, isAgree);
        MailAction(MailActionType.MailOpOk, type);
    }

    void ClearList(MailListType type, bool isAgree)
    {
        List<string> ids = new List<string>(GetDict(type).Keys);
        for (int i = 0; i < ids.Count; i++)
        {
            RemoveMail(type, ids[i], isAgree);
        }
        SetNoReadNum(type, 0);
    }

    /// <summary>
    /// Every mail of the list agreed.
    /// </summary>
    public void MailAllOk(MailListType type)
    {
        ClearList(type, true);
        MailAction(MailActionType.MailOpAllOk, type);
    }

    /// <summary>
    /// Of an agree-all only the mails in ids went through; the others stay.
    /// </summary>
    public void MailFewOk(MailListType type, List<string> ids)
    {
        if (ids == null) ids = new List<string>();
        for (int i = 0; i < ids.Count; i++)
        {
            RemoveMail(type, ids[i], true);
        }
        MailAction(MailActionType.MailFewOk, type, ids);
    }

    public void MailAllIgnore(MailListType type)
    {
        ClearList(type, false);
        MailAction(MailActionType.MailOpAllOk, type);
    }

    /// <summary>
    /// Forgets everything (login, relogin); the view hides its rows.
    /// </summary>
    public void RestData()
    {
        mailDict.Clear();
        pushedIds.Clear();
        readingIds.Clear();
        for (int i = 0; i < ListCount; i++)
        {
            noReadNums[i] = 0;
            gotFlags[i] = false;
        }
        SurplusReceiveNumber = 0;
        SurplusGiveNumber = 0;
        MailAction(MailActionType.RestData);
    }
    #endregion
}
