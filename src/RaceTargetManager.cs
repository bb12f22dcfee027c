using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The level's goals for the current race. Each goal listens for the race notice
/// RACE_TARGET_PREFIX + its target id and refreshes its progress when it is posted.
/// </summary>
public class RaceTargetManager : MonoBehaviour
{
    public List<RaceTargetInfo> targetList = new List<RaceTargetInfo>();

    //通知名 -> 监听
    private Dictionary<string, OnNotificationDelegate> _observerDict = new Dictionary<string, OnNotificationDelegate>();

    public static RaceTargetManager getInstance()
    {
        RaceTargetManager mgr = Singleton.getInstance("RaceTargetManager") as RaceTargetManager;
        return mgr;
    }

    /// <summary>
    /// Adds one "targetId_targetValue" goal, e.g. "5_10000"; an empty entry (a level with fewer
    /// than three goals) is skipped.
    /// </summary>
    public void AddLevelTarget(string levelTargetStr)
    {
        if (string.IsNullOrEmpty(levelTargetStr) || levelTargetStr.IndexOf('_') < 0)
            return;

        RaceTargetInfo targetInfo = new RaceTargetInfo(levelTargetStr);
        targetList.Add(targetInfo);

        string noteName = CmdConstant.RACE_TARGET_PREFIX + targetInfo.targetId;
        if (!_observerDict.ContainsKey(noteName))
        {
            int targetId = targetInfo.targetId;
            OnNotificationDelegate listener = (Notification note) => UpdateTarget(targetId);
            _observerDict.Add(noteName, listener);
            NotificationDelegateCenter.getInstance().AddObserver(noteName, listener);
        }
    }

    private void UpdateTarget(int targetId)
    {
        for (int i = 0; i < targetList.Count; i++)
        {
            RaceTargetInfo targetInfo = targetList[i];
            // Goals get their UI row when the race target module starts; until then there is
            // nothing to show.
            if (targetInfo.targetId == targetId && targetInfo.uiTargetInfo != null)
            {
                targetInfo.UpdateProgress();
            }
        }
    }

    /// <summary>
    /// The server's verdict on the goals, one flag per goal in level order (1 reached).
    /// </summary>
    public void UpdateTargetResult(int[] results)
    {
        for (int i = 0; i < results.Length && i < targetList.Count; i++)
        {
            targetList[i].isFinished = results[i] == 1;
            targetList[i].isFail = !targetList[i].isFinished;
        }
    }

    /// <summary>
    /// After a respawn bought more time, the remaining-time goal (21) that failed when time ran out
    /// is shown again and checked against the new time.
    /// </summary>
    public void UpdateRemainTimeTarget()
    {
        for (int i = 0; i < targetList.Count; i++)
        {
            RaceTargetInfo targetInfo = targetList[i];
            if (targetInfo.targetId != 21 || targetInfo.uiTargetInfo == null)
                continue;
            if (targetInfo.isFail)
            {
                UIRacePlayerController.Instance.SetCurTargetIndex(i);
                targetInfo.ResetTarget(true);
            }
            targetInfo.UpdateProgress();
        }
    }

    public void ClearTargetObserver()
    {
        foreach (KeyValuePair<string, OnNotificationDelegate> pair in _observerDict)
        {
            NotificationDelegateCenter.getInstance().RemoveObserver(pair.Key, pair.Value);
        }
        _observerDict.Clear();
        targetList.Clear();
    }
}
