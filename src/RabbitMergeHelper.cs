/*
 * Static store shared by all rabbits. It holds evolution quests keyed by rabbit id,
 * unlock-condition text for each equipment slot, and a helper that picks which skill to show from
 * each of a rabbit's two skill groups. RabbitInfo.EvoluteQuest reads the quest map. Clear empties
 * only the quest map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class RabbitMergeHelper
{
	private static string[] equipSlotGeneralCondition = new string[3];

	private static BaseProperty rabbitPropertyConst = default(BaseProperty);

	private static Dictionary<int, QuestInfo> mRabbitQuestDict = new Dictionary<int, QuestInfo>();

	public static void Clear()
	{
		RabbitMergeHelper.mRabbitQuestDict.Clear();
	}

	public static void AddEvoluteQuest(int rabbitId, QuestServerInfo srvInfo)
	{
		QuestInfo questInfo = new QuestInfo(srvInfo);
		// An existing entry is reset in place, so QuestInfo references already handed out stay
		// current.
		if (RabbitMergeHelper.mRabbitQuestDict.ContainsKey(rabbitId))
		{
			RabbitMergeHelper.mRabbitQuestDict[rabbitId].Reset(srvInfo);
		}
		else
		{
			RabbitMergeHelper.mRabbitQuestDict[rabbitId] = new QuestInfo(srvInfo);
		}
	}

	public static bool IsRabbitEvoluteState(int rabbitId, out QuestInfo questInfo)
	{
		return RabbitMergeHelper.mRabbitQuestDict.TryGetValue(rabbitId, out questInfo);
	}

	public static void RemoveRbtEvolute(int rabbitId)
	{
		RabbitMergeHelper.mRabbitQuestDict.Remove(rabbitId);
	}

	/// <summary>
	/// Matches by quest id, not rabbit id, and passes no controller to the quest's update.
	/// </summary>
	public static void UpdateEvoluteQuest(QuestServerInfo srvInfo)
	{
		foreach (QuestInfo questInfo in RabbitMergeHelper.mRabbitQuestDict.Values)
		{
			if (questInfo.questId == srvInfo.id)
			{
				questInfo.UpdateQuestProcess(srvInfo.status, srvInfo.param, null);
				break;
			}
		}
	}

	/// <summary>
	/// Each record is a slot byte, a message id and an index into EquipUnlockConditionStrs. The
	/// slot must be below 3.
	/// </summary>
	public static void InitEquipSlotCondition(ByteMessage bm)
	{
		short arrLength = bm.readArrLength();
		for (short i = 0; i < arrLength; i += 1)
		{
			byte slot = bm.readByte();
			int msgId = bm.readInt();
			int conditionIndex = bm.readInt();
			RabbitMergeHelper.equipSlotGeneralCondition[slot] = ConfigDataModel.getInstance().GetConditionWord(msgId, new object[]
			{
				GlobalConstant.EquipUnlockConditionStrs[conditionIndex]
			});
		}
	}

	public static string GetEquipSlotUnlockWord(byte slot)
	{
		return RabbitMergeHelper.equipSlotGeneralCondition[slot];
	}

	public static BaseProperty GetRabbitConstant()
	{
		return RabbitMergeHelper.rabbitPropertyConst;
	}

	/// <summary>
	/// For each of the first two groups, shows the last skill if it is unlocked, otherwise the
	/// first. If neither is unlocked, the first skill is shown and counts as unlocked once the
	/// rabbit's Quality reaches that skill's unlockQuality. For example, quality 3 against
	/// unlockQuality 4 gives false. Null groups keep a default entry.
	/// </summary>
	public static RabbitSkillItem[] GetTopLayerSkillGrp(int rabbitId, List<int> unlockSkills)
	{
		RabbitSkillItem[] groups = new RabbitSkillItem[2];
		LinkedList<int>[] skillClassify = ConfigDataModel.getInstance().GetRabbitBase(rabbitId).skillClassify;
		for (int i = 0; i < 2; i++)
		{
			if (skillClassify[i] != null)
			{
				int firstSkillId = skillClassify[i].First.Value;
				int lastSkillId = skillClassify[i].Last.Value;
				bool firstUnlocked = unlockSkills.Contains(firstSkillId);
				bool lastUnlocked = unlockSkills.Contains(lastSkillId);
				if (lastUnlocked)
				{
					groups[i].rabbitSkillId = lastSkillId;
					groups[i].isUnlocked = true;
				}
				else if (firstUnlocked)
				{
					groups[i].rabbitSkillId = firstSkillId;
					groups[i].isUnlocked = true;
				}
				else
				{
					groups[i].rabbitSkillId = firstSkillId;
					DataRabbitSkill rabbitSkill = ConfigDataModel.getInstance().GetRabbitSkill(firstSkillId);
					RabbitInfo rabbit = GameManager._Player.GetRabbit(rabbitId);
					groups[i].isUnlocked = (rabbit.Quality >= rabbitSkill.unlockQuality);
				}
			}
		}
		return groups;
	}
}
