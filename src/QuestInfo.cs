/*
 * Combines one quest's server state (status and progress) with its config row. Reset loads a
 * server record, and UpdateQuestProcess applies later updates, clamping progress to the config
 * maximum. For non-evolute quests it also notifies QuestInfoController: received quests go to its
 * reward queue, and finished achievements trigger a resort and state reset.
 */
using UnityEngine;

//这个对象为静态的，不依赖mono
public class QuestInfo
{
    public enum QuestType
    {
        Achievement = 1,
        DaylyQuest = 2,
        EvoluteQuest = 3
    }
    public enum QuestStatus
    {
        UnFinished = 1,
        Finished = 2,
        Received = 3
    }
    #region 属性

    public int questId;
    public QuestStatus Status
    {
        get { return mStatus; }
    }

    public int GetStatus()
    {

        return (int)mStatus;
    }
    /// <summary>
    /// Gets the complete time.
    /// </summary>
    /// <value>The complete time.</value>
    public string CompleteTime { get; private set; }

    public string GetProcessTxt()
    {
        // For example, progress 3 toward maxValue 5 gives "3/5". Progress loaded by Reset is not
        // clamped here.
        return string.Format("{0}/{1}", processPara, questBase.maxValue);
    }

    public float GetProcessValue()
    {
        // Capped at 1, so progress beyond maxValue still shows a full bar.
        return Mathf.Min(processPara / questBase.maxValue, 1);
    }

    #endregion

    #region 方法/私有字段
    QuestStatus mStatus = QuestStatus.UnFinished;
    int processPara = 0;

	public DataTask questBase;

    public QuestInfo(QuestServerInfo srvInfo)
    {
        Reset(srvInfo);
    }

    public QuestInfo()
    {
            
    }

    public void Reset(QuestServerInfo srvInfo)
    {
        questId = srvInfo.id;
        mStatus = (QuestStatus)srvInfo.status;
        // Unlike UpdateQuestProcess, Reset stores the server progress without clamping it.
        processPara = srvInfo.param;
        questBase = ConfigDataModel.getInstance().GetTaskInfo(questId);
        CompleteTime = GameManager._Timer.GetServerDataToStr_Year(srvInfo.dataLong);
    }


    public void UpdateQuestProcess(byte status, int para, QuestInfoController qCtrl)
    {
        mStatus = (QuestStatus)status;
        QuestType type = (QuestType)questBase.taskType;
        // Clamped to the config maximum. With maxValue 10, a para of 12 stores 10.
        processPara = Mathf.Min(para, (int)questBase.maxValue);
        // Evolute quests update status and progress only; they never reach the controller calls
        // below.
        if (type == QuestType.EvoluteQuest)
        {
            return;
        }
        var isAchievement = (type == QuestType.Achievement);

        switch (mStatus)
        {
            case QuestStatus.Received:
                qCtrl.AddQuestRewardQueue(questId, isAchievement);
                // The completion time becomes the current time when the reward is received,
                // replacing the value loaded by Reset.
                CompleteTime = GameManager._Timer.GetNowLongDateTime();
                break;
            case QuestStatus.Finished:
                //这里需要刷新一下任务完成状态。
                if (isAchievement)
                {
                    qCtrl.ResortAchieveContent();
                    qCtrl.ResetQuestState(QuestType.Achievement, true);
                }
                break;
            case QuestStatus.UnFinished:
                break;
        }
    }

    #endregion
}
