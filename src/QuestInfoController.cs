/*
 * Lazily created singleton that keeps the player's quest state. All quests sit in a dictionary
 * keyed by id. Daily quests (taskType 2) are also kept in a linked list, and achievement ids
 * (taskType 1) are kept in a sorted list that drives index-based lookup. Server data arrives
 * through InitQuestContent, UpdateQuestProcess, SetQuestRefreshAck and CacheBaseStatus.
 * ResortAchieveContent must run after achievement changes so that indexes stay right. Quest ids
 * queued by AddQuestRewardQueue are consumed one per reward event, through a callback registered
 * in the constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestInfoController
{
	private static QuestInfoController instance;

	private Dictionary<int, QuestInfo> mRabbitQuestDict;

	private LinkedList<QuestInfo> daylyQuestList;

	/// <summary>
	/// Indexed by the numeric value of QuestInfo.QuestType, so the QuestType values used here must
	/// stay below 3.
	/// </summary>
	private bool[] questStatusInfo = new bool[3];

	private List<int> achieveOrderList;

	private Queue<int> questRewardQueue;

	/// <summary>
	/// Remaining daily refreshes. GetQuestRefreshStr shows this count against a fixed total of 3.
	/// </summary>
	private byte daylyQuestRefreshTime;

	public static QuestInfoController Instance
	{
		get
		{
			if (QuestInfoController.instance == null)
			{
				QuestInfoController.instance = new QuestInfoController();
			}
			return QuestInfoController.instance;
		}
	}

	public Dictionary<int, DataTask> QuestGroupIdDict { get; private set; }

	/// <summary>
	/// Only drops the reference. The next Instance read builds a new controller, which registers
	/// its own reward callback and reloads the group table.
	/// </summary>
	public static void Clear()
	{
		QuestInfoController.instance = null;
	}

	public QuestInfoController()
	{
		this.mRabbitQuestDict = new Dictionary<int, QuestInfo>();
		this.daylyQuestList = new LinkedList<QuestInfo>();
		this.questRewardQueue = new Queue<int>();
		this.achieveOrderList = new List<int>();
		// Every reward event from ResourceManager runs OnQuestRewardWinShow, which pairs the event
		// with the oldest queued quest id.
		ResourceManager.ResisterRewardEvt(delegate(RewardLocalCollection collection)
		{
			this.OnQuestRewardWinShow(collection);
		});
		this.QuestGroupIdDict = ConfigDataModel.getInstance().GetTaskHighGroupLayerList();
	}

	/// <summary>
	/// True as soon as one daily quest is UnFinished. An empty list gives false.
	/// </summary>
	public bool DailyQuestUnfinished
	{
		get
		{
			for (LinkedListNode<QuestInfo> linkedListNode = this.daylyQuestList.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				if (linkedListNode.Value.Status == QuestInfo.QuestStatus.UnFinished)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Achievement checks every taskType 1 quest in the dictionary for Finished. DaylyQuest checks
	/// the daily list. Any other type falls through to false.
	/// </summary>
	public bool GetQuestStatus(QuestInfo.QuestType type)
	{
		switch (type)
		{
		case QuestInfo.QuestType.Achievement:
		{
			foreach (QuestInfo questInfo in this.mRabbitQuestDict.Values)
			{
				if (questInfo.questBase.taskType == 1 && questInfo.Status == QuestInfo.QuestStatus.Finished)
				{
					return true;
				}
			}
			break;
		}
		case QuestInfo.QuestType.DaylyQuest:
		{
			for (LinkedListNode<QuestInfo> linkedListNode = this.daylyQuestList.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				if (linkedListNode.Value.Status == QuestInfo.QuestStatus.Finished)
				{
					return true;
				}
			}
			break;
		}
		}
		return false;
	}

	public bool HaveNewQuest
	{
		get
		{
			return this.GetQuestStatus(QuestInfo.QuestType.Achievement) || this.GetQuestStatus(QuestInfo.QuestType.DaylyQuest);
		}
	}

	/// <summary>
	/// Only 1 maps to the daily quests; every other value checks achievements.
	/// </summary>
	public bool GetQuestStatus(int type)
	{
		if (type == 1)
		{
			return this.GetQuestStatus(QuestInfo.QuestType.DaylyQuest);
		}
		return this.GetQuestStatus(QuestInfo.QuestType.Achievement);
	}

	public string GetQuestRefreshStr()
	{
		// For example, 2 refreshes left gives "2/3".
		return string.Format("{0}/{1}", this.daylyQuestRefreshTime, 3);
	}

	public bool GetQuestRefreshStatus()
	{
		return this.daylyQuestRefreshTime > 0;
	}

	public LinkedList<QuestInfo> GetDaylyQuest()
	{
		return this.daylyQuestList;
	}

	public List<int> GetAchieveIdList()
	{
		return this.achieveOrderList;
	}

	/// <summary>
	/// Uses the dictionary indexer, so an unknown id throws KeyNotFoundException instead of
	/// returning null.
	/// </summary>
	public QuestInfo GetQuest(int id)
	{
		return this.mRabbitQuestDict[id];
	}

	/// <summary>
	/// index refers to the sorted achievement order, so it is only valid after ResortAchieveContent
	/// has run.
	/// </summary>
	public QuestInfo GetQuestByIndex(int index)
	{
		return this.mRabbitQuestDict[this.achieveOrderList[index]];
	}

	public void ResetQuestState(QuestInfo.QuestType type, bool status)
	{
		this.questStatusInfo[(int)type] = status;
	}

	public void Clean()
	{
		this.mRabbitQuestDict.Clear();
		this.daylyQuestList.Clear();
		this.questRewardQueue.Clear();
		this.achieveOrderList.Clear();
	}

	public void InitQuestContent(List<QuestServerInfo> questList)
	{
		// On a reload, removes only the daily quests from the dictionary and the list, so
		// achievements stay. Dictionary.Add then throws if the server list repeats an id that is
		// still held.
		if (this.mRabbitQuestDict.Count > 0)
		{
			for (LinkedListNode<QuestInfo> linkedListNode = this.daylyQuestList.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				this.mRabbitQuestDict.Remove(linkedListNode.Value.questId);
			}
			this.daylyQuestList.Clear();
		}
		for (int i = 0; i < questList.Count; i++)
		{
			QuestInfo questInfo = new QuestInfo(questList[i]);
			this.mRabbitQuestDict.Add(questList[i].id, questInfo);
			if (questInfo.questBase.taskType == 2)
			{
				this.daylyQuestList.AddLast(questInfo);
			}
		}
		this.ResortAchieveContent();
	}

	/// <summary>
	/// A known id is updated in place. An unknown id is added and raises the achievement flag, but
	/// it is not added to the daily list and the achievement order is not re-sorted.
	/// </summary>
	public void UpdateQuestProcess(QuestServerInfo srvInfo)
	{
		if (this.mRabbitQuestDict.ContainsKey(srvInfo.id))
		{
			this.mRabbitQuestDict[srvInfo.id].UpdateQuestProcess(srvInfo.status, srvInfo.param, this);
		}
		else
		{
			this.mRabbitQuestDict.Add(srvInfo.id, new QuestInfo(srvInfo));
			this.ResetQuestState(QuestInfo.QuestType.Achievement, true);
		}
	}

	/// <summary>
	/// Keeps the node's QuestInfo object and resets it with the new server data, so its position in
	/// the list is kept. The caller re-keys the dictionary.
	/// </summary>
	private QuestInfo ExchangeDaylyQuest(int oldId, QuestServerInfo srvInfo)
	{
		LinkedListNode<QuestInfo> linkedListNode = this.daylyQuestList.Find(this.mRabbitQuestDict[oldId]);
		if (linkedListNode != null)
		{
			linkedListNode.Value.Reset(srvInfo);
		}
		return linkedListNode.Value;
	}

	/// <summary>
	/// Pass resortAch when the reward changes a quest's status, so the achievement order stays in
	/// sync.
	/// </summary>
	public void AddQuestRewardQueue(int questId, bool resortAch)
	{
		this.questRewardQueue.Enqueue(questId);
		if (resortAch)
		{
			this.ResortAchieveContent();
		}
	}

	/// <summary>
	/// Rebuilds achievementOrderList from scratch: it collects the taskType 1 quests, sorts them
	/// with CompareCmd.DoCompare and keeps only their ids.
	/// </summary>
	public void ResortAchieveContent()
	{
		List<QuestInfo> list = new List<QuestInfo>();
		foreach (QuestInfo questInfo in this.mRabbitQuestDict.Values)
		{
			if (questInfo.questBase.taskType == 1)
			{
				list.Add(questInfo);
			}
		}
		list.Sort(new Comparison<QuestInfo>(CompareCmd.DoCompare));
		this.achieveOrderList.Clear();
		foreach (QuestInfo questInfo2 in list)
		{
			this.achieveOrderList.Add(questInfo2.questId);
		}
	}

	/// <summary>
	/// For each group id among Received achievements, keeps the task with the largest
	/// groupArgs.para. On a tie, the first in achievement order wins. For example, two Received
	/// tasks in group 5 with para 1 and 3 leave the para-3 task under key 5.
	/// </summary>
	public Dictionary<int, DataTask> GetTaskFinishedGroupHighLayerDict()
	{
		Dictionary<int, DataTask> dictionary = new Dictionary<int, DataTask>();
		for (int i = 0; i < this.achieveOrderList.Count; i++)
		{
			if (this.mRabbitQuestDict[this.achieveOrderList[i]].Status != QuestInfo.QuestStatus.Received)
			{
				continue;
			}
			int questId = this.achieveOrderList[i];
			DataTask questBase = this.mRabbitQuestDict[questId].questBase;
			if (!dictionary.ContainsKey(questBase.groupArgs.id))
			{
				dictionary.Add(questBase.groupArgs.id, questBase);
			}
			else if (questBase.groupArgs.para > dictionary[questBase.groupArgs.id].groupArgs.para)
			{
				dictionary[questBase.groupArgs.id] = questBase;
			}
		}
		return dictionary;
	}

	/// <summary>
	/// Rewards with no queued quest show nothing. The FIFO queue pairs ids with reward events in
	/// arrival order. taskType 1 uses tip_get_reward1, and every other type uses tip_get_reward2.
	/// </summary>
	private void OnQuestRewardWinShow(RewardLocalCollection collection)
	{
		if (this.questRewardQueue.Count == 0)
		{
			return;
		}
		int questId = this.questRewardQueue.Dequeue();
		int taskType = this.mRabbitQuestDict[questId].questBase.taskType;
		LanguageConstantType type = LanguageConstantType.tip_get_reward2;
		if (taskType == 1)
		{
			type = LanguageConstantType.tip_get_reward1;
		}
		DalsarexEventController.AddRewardInfoToPlan(collection, type);
	}

	public void SetQuestRefreshAck(int questId, byte leftTime, QuestServerInfo newQuest)
	{
		this.daylyQuestRefreshTime = leftTime;
		// The exchange must run first, because it still finds the quest under the old id. Only
		// afterwards is the entry moved to the new quest's id.
		QuestInfo questInfo = this.ExchangeDaylyQuest(questId, newQuest);
		this.mRabbitQuestDict.Remove(questId);
		this.mRabbitQuestDict.Add(questInfo.questId, questInfo);
	}

	public void CacheBaseStatus(byte leftTime, bool isQuestNew, bool isAchNew)
	{
		this.daylyQuestRefreshTime = leftTime;
		this.ResetQuestState(QuestInfo.QuestType.Achievement, isAchNew);
		this.ResetQuestState(QuestInfo.QuestType.DaylyQuest, isQuestNew);
	}

	/// <summary>
	/// Sends nothing when no refresh is left or the daily quest is not UnFinished. The count is
	/// updated later, when SetQuestRefreshAck arrives.
	/// </summary>
	public void SendDaylyQuestRefreshToSrv(int id)
	{
		if (this.daylyQuestRefreshTime == 0)
		{
			return;
		}
		LinkedListNode<QuestInfo> linkedListNode = this.daylyQuestList.Find(this.mRabbitQuestDict[id]);
		if (linkedListNode.Value.Status == QuestInfo.QuestStatus.UnFinished)
		{
			Message_Quest.SendQuestRefreshMessage(id);
		}
	}
}
