/*
 * Holds one rabbit's state: its config row (looked up when Id is set), avatars, three equipment
 * slots, property layers, upgrade and evolution costs, and unlocked skills. Most avatar changes
 * copy avList into a List, apply the change, sort with CompareCmd.DoCompare and store it back as
 * an array, so the order stays consistent. Many members index into slotsInfo and avList, so
 * SetSlotList and SetAvList must run before them. The cost chosen by SetUpgradeMats is what
 * SpendForUpgrade later deducts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RabbitInfo
{
	public BaseProperty[] bt = new BaseProperty[]
	{
		default(BaseProperty),
		default(BaseProperty)
	};

	public DiscountInfo discount;

	private DataRabbitBase baseProp;

	private int id;

	private int nowAvId;

	private int quality;

	private int nextQuality;

	private int cost;

	private ResType costType;

	private RabbitAvInfo[] avList;

	private RabbitSlotItem[] slotsInfo;

	private SpawnBase[] upgradeMats;

	/// <summary>
	/// Three layers. UpdateCurrProperty treats index 0 as the current values and index 2 as the
	/// change from the last update.
	/// </summary>
	private BaseProperty[] rbtPropertyQue = new BaseProperty[3];

	private List<SpawnBase> mEvoluteCost = new List<SpawnBase>();

	private List<int> unlockSkillList = new List<int>();

	private BaseProperty maxProperty = default(BaseProperty);

	private QuestInfo mEvoluteQuest;

	public bool EvoluteState;

	public bool IsUnlocked { get; set; }

	public bool IsOwn { get; set; }

	public int Pieceses
	{
		get
		{
			int num;
			// Returns the count that HaveItem writes for the rabbit's chip item id, whatever
			// HaveItem itself returns.
			GameManager._Player.GetItemPacket().HaveItem(this.baseProp.rabbitChipId, out num);
			return num;
		}
	}

	public int Id
	{
		get
		{
			return this.id;
		}
		set
		{
			// Setting Id also reloads baseProp, so Id must be set before NowAvId, GetType or
			// anything else that reads baseProp.
			this.id = value;
			this.baseProp = ConfigDataModel.getInstance().GetRabbitBase(this.Id);
		}
	}

	/// <summary>
	/// Declared without override, so it hides object.GetType. Calls through a RabbitInfo reference
	/// return rabbitType as an int, not a System.Type.
	/// </summary>
	public int GetType()
	{
		return this.baseProp.rabbitType;
	}

	public int AvTopId { get; set; }

	public int NowAvId
	{
		get
		{
			// Until IsPassLevel1002 returns true, the getter returns the fixed id 1007 whatever is
			// stored.
			if (!LevelInfoController.Instance.IsPassLevel1002())
			{
				return 1007;
			}
			return this.nowAvId;
		}
		set
		{
			// Zero or a negative value falls back to the config's defaultAvId.
			if (value <= 0)
			{
				this.nowAvId = this.baseProp.defaultAvId;
			}
			else
			{
				this.nowAvId = value;
			}
		}
	}

	public int NowLv { get; set; }

	public bool IsMaxLv { get; set; }

	public int CostType
	{
		get
		{
			return (int)this.costType;
		}
	}

	public int CostNum
	{
		get
		{
			return this.cost;
		}
	}

	public int Quality { get; set; }

	public int MaxLvForQuality { get; set; }

	public int NextQuality { get; set; }

	public void SetAvList(RabbitAvInfo[] avs)
	{
		List<RabbitAvInfo> list = new List<RabbitAvInfo>(avs);
		list.Sort(new Comparison<RabbitAvInfo>(CompareCmd.DoCompare));
		this.avList = list.ToArray();
	}

	/// <summary>
	/// Replaces the last entry with oldAvId in place, without re-sorting. The check below goes
	/// through the NowAvId getter, so before level 1002 is passed it compares against 1007.
	/// </summary>
	public void ReplaceAv(RabbitAvInfo newInfo, int oldAvId)
	{
		for (int i = this.avList.Length - 1; i >= 0; i--)
		{
			if (this.avList[i].avId == oldAvId)
			{
				this.avList[i] = newInfo;
				break;
			}
		}
		if (this.NowAvId == oldAvId)
		{
			this.NowAvId = newInfo.avId;
		}
	}

	/// <summary>
	/// Removes the old avatar, marks the new one owned and unlocked, and re-sorts. If newId is not
	/// already in the list, nothing is added.
	/// </summary>
	public void ReplaceAv(int newId, int oldAvId)
	{
		List<RabbitAvInfo> list = new List<RabbitAvInfo>(this.avList);
		for (int i = list.Count - 1; i >= 0; i--)
		{
			if (list[i].avId == oldAvId)
			{
				list.RemoveAt(i);
				break;
			}
		}
		for (int i = 0; i <= list.Count - 1; i++)
		{
			if (list[i].avId == newId)
			{
				// The entry is copied out, changed and written back so the flags reach the list.
				RabbitAvInfo value = list[i];
				value.isOwn = true;
				value.isUnLocked = true;
				list[i] = value;
				break;
			}
		}
		list.Sort(new Comparison<RabbitAvInfo>(CompareCmd.DoCompare));
		this.avList = list.ToArray();
		if (this.NowAvId == oldAvId)
		{
			this.NowAvId = newId;
		}
	}

	/// <summary>
	/// Both the id and isOwn must match. A listed but unowned avatar gives false.
	/// </summary>
	public bool HaveThisAvatar(int avId)
	{
		for (int i = 0; i < this.avList.Length; i++)
		{
			if (this.avList[i].avId == avId && this.avList[i].isOwn)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Counts the skill groups in the config that are not null. An empty group array gives 0.
	/// </summary>
	public int GetSkillCount()
	{
		LinkedList<int>[] skillClassify = ConfigDataModel.getInstance().GetRabbitBase(this.id).skillClassify;
		int count = 0;
		foreach (LinkedList<int> linkedList in skillClassify)
		{
			if (linkedList != null)
			{
				count++;
			}
		}
		return count;
	}

	public RabbitSkillItem[] GetTopLayerSkillGrp()
	{
		return RabbitMergeHelper.GetTopLayerSkillGrp(this.id, this.unlockSkillList);
	}

	public void SetSlotList(RabbitSlotItem[] slots)
	{
		this.slotsInfo = slots;
	}

	public void SetSlotList()
	{
		this.slotsInfo = new RabbitSlotItem[3];
	}

	/// <summary>
	/// Empties only the first slot that holds this instance, then stops.
	/// </summary>
	public void UpdateEquipSlot(string inst)
	{
		for (int i = 0; i < this.slotsInfo.Length; i++)
		{
			if (this.slotsInfo[i].HaveThis(inst))
			{
				this.slotsInfo[i].RemoveEquip();
				return;
			}
		}
	}

	public void SetEquipSlotUnlock(int slot)
	{
		this.slotsInfo[slot].isUnlock = true;
	}

	public void UpdateEquipSlot(int slotIndex, bool isAdd, string inst = "")
	{
		this.slotsInfo[slotIndex].haveEquip = isAdd;
		this.slotsInfo[slotIndex].eInst = inst;
	}

	/// <summary>
	/// False when slot 1 is locked but slot 0 is filled. Otherwise false when any unlocked slot is
	/// empty, and true only when every unlocked slot is filled. For example, slots [unlocked and
	/// filled, unlocked and empty, locked] give false.
	/// </summary>
	public bool CanShowSelection
	{
		get
		{
			if (!this.slotsInfo[1].isUnlock && this.slotsInfo[0].haveEquip)
			{
				return false;
			}
			for (int i = 0; i < this.slotsInfo.Length; i++)
			{
				if (this.slotsInfo[i].isUnlock && !this.slotsInfo[i].haveEquip)
				{
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// Returns the first unlocked, empty slot. When there is none it also returns 0, which looks
	/// the same as slot 0 being free.
	/// </summary>
	public int GetMinSlotForDressed()
	{
		for (int i = 0; i < this.slotsInfo.Length; i++)
		{
			if (this.slotsInfo[i].isUnlock && !this.slotsInfo[i].haveEquip)
			{
				return i;
			}
		}
		return 0;
	}

	public int GetSlotByEquip(string inst)
	{
		for (int i = 0; i < this.slotsInfo.Length; i++)
		{
			if (this.slotsInfo[i].HaveThis(inst))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Asks RabbitMergeHelper on every read. The result is null when this rabbit has no evolution
	/// quest stored.
	/// </summary>
	public QuestInfo EvoluteQuest
	{
		get
		{
			RabbitMergeHelper.IsRabbitEvoluteState(this.id, out this.mEvoluteQuest);
			return this.mEvoluteQuest;
		}
	}

	public void SetEvoCost(List<SpawnBase> spawn)
	{
		this.mEvoluteCost = spawn;
	}

	public List<SpawnBase> GetEvoCost()
	{
		return this.mEvoluteCost;
	}

	/// <summary>
	/// Expects entry 0 to hold a diamond amount in para, and entry 1 an item id and a required
	/// count.
	/// </summary>
	public bool EvoluteEnough()
	{
		List<SpawnBase> evoCost = this.GetEvoCost();
		return ResourceManager.HaveEnoughRes(ResType.Diamond, evoCost[0].para) && ResourceManager.HaveItemEnough(evoCost[1].id, evoCost[1].para);
	}

	public bool GetEquipWearStatus(string inst)
	{
		if (string.IsNullOrEmpty(inst))
		{
			return false;
		}
		for (int i = 0; i < this.slotsInfo.Length; i++)
		{
			if (this.slotsInfo[i].HaveThis(inst))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Each filled slot's instance is looked up in EquipInfoController and compared by config id.
	/// </summary>
	public bool GetEquipWearStatus(int equipId)
	{
		for (int i = 0; i < this.slotsInfo.Length; i++)
		{
			if (this.slotsInfo[i].haveEquip)
			{
				if (EquipInfoController.Instance.GetEquipInfo(this.slotsInfo[i].eInst).Id == equipId)
				{
					return true;
				}
			}
		}
		return false;
	}

	public RabbitSlotItem[] GetSlot()
	{
		return this.slotsInfo;
	}

	/// <summary>
	/// Layer 2 receives the new layer 0 minus the value captured before reading. For example,
	/// attack going from 10 to 14 stores 4.
	/// </summary>
	public void UpdateCurrProperty(ByteMessage bm)
	{
		BaseProperty baseProperty = this.rbtPropertyQue[0];
		this.rbtPropertyQue[0].ConstructProperty(bm);
		BaseProperty baseProperty2 = this.rbtPropertyQue[0];
		this.rbtPropertyQue[2] = baseProperty2 - baseProperty;
	}

	public void SetPropertAtLayer(int propLayer, ByteMessage bm)
	{
		this.rbtPropertyQue[propLayer].ConstructProperty(bm);
	}

	public void SetMaxProperty(ByteMessage bm)
	{
		this.maxProperty.ConstructProperty(bm);
	}

	public void SetPropertAtLayer(int index, BaseProperty bp)
	{
		this.rbtPropertyQue[index] = bp;
	}

	public void ClearPropertAtLayer(int properLayer)
	{
		this.rbtPropertyQue[properLayer].Clear();
	}

	/// <summary>
	/// An empty array means a free gold cost. Otherwise id 1001 sets gold and 1002 sets diamonds,
	/// and a later matching entry overwrites an earlier one. Other ids are skipped, so an array
	/// with neither id keeps the previous cost. For example, [{1001, 500}] gives Gold 500.
	/// </summary>
	public void SetUpgradeMats(SpawnBase[] mats)
	{
		this.upgradeMats = mats;
		if (mats.Length == 0)
		{
			this.costType = ResType.Gold;
			this.cost = 0;
		}
		else
		{
			foreach (SpawnBase spawnBase in mats)
			{
				int id = spawnBase.id;
				if (id != 1001)
				{
					if (id == 1002)
					{
						this.costType = ResType.Diamond;
						this.cost = spawnBase.para;
					}
				}
				else
				{
					this.costType = ResType.Gold;
					this.cost = spawnBase.para;
				}
			}
		}
	}

	/// <summary>
	/// Replaces the list with a length-prefixed run of int skill ids read from the message.
	/// </summary>
	public void SetSkillUnlockInfo(ByteMessage bm)
	{
		if (this.unlockSkillList.Count > 0)
		{
			this.unlockSkillList.Clear();
		}
		int length = bm.readArrLength();
		for (int i = 0; i < length; i++)
		{
			this.unlockSkillList.Add(bm.readInt());
		}
	}

	public void SetSkillUnlockInfo(int rbtSkillId)
	{
		this.unlockSkillList.Add(rbtSkillId);
	}

	public RabbitAvInfo GetAvAtIndex(int i)
	{
		return this.avList[i];
	}

	/// <summary>
	/// Returns default(RabbitAvInfo) when no avatar has this id.
	/// </summary>
	public RabbitAvInfo GetAvInfo(int id)
	{
		foreach (RabbitAvInfo result in this.avList)
		{
			if (result.avId == id)
			{
				return result;
			}
		}
		return default(RabbitAvInfo);
	}

	public bool CanTicketBuy(int i)
	{
		return this.avList[i].canTicketBuy;
	}

	public bool HaveTicketBuyAv()
	{
		foreach (RabbitAvInfo rabbitAvInfo in this.avList)
		{
			if (rabbitAvInfo.canTicketBuy && !rabbitAvInfo.isOwn)
			{
				return true;
			}
		}
		return false;
	}

	public int GetAvNum()
	{
		return this.avList.Length;
	}

	/// <summary>
	/// Marks the avatar owned and unlocked, adds a new permanent entry if it is missing, and
	/// re-sorts.
	/// </summary>
	public void ResetAvState(int av)
	{
		bool flag = false;
		for (int i = 0; i <= this.avList.Length - 1; i++)
		{
			if (this.avList[i].avId == av)
			{
				this.avList[i].isOwn = true;
				this.avList[i].isUnLocked = true;
				flag = true;
				break;
			}
		}
		List<RabbitAvInfo> list = new List<RabbitAvInfo>(this.avList);
		if (!flag)
		{
			RabbitAvInfo rabbitAvInfo = default(RabbitAvInfo);
			rabbitAvInfo.avId = av;
			rabbitAvInfo.isOwn = true;
			rabbitAvInfo.timeLeft = 0L;
			rabbitAvInfo.isTimeLimit = false;
			rabbitAvInfo.isUnLocked = true;
			list.Add(rabbitAvInfo);
		}
		list.Sort(new Comparison<RabbitAvInfo>(CompareCmd.DoCompare));
		this.avList = list.ToArray();
	}

	/// <summary>
	/// Unlike the single-argument overload, an avatar that is not listed is not added.
	/// </summary>
	public void ResetAvState(int av, long leftTime)
	{
		for (int i = 0; i <= this.avList.Length - 1; i++)
		{
			if (this.avList[i].avId == av)
			{
				this.avList[i].isOwn = true;
				this.avList[i].isUnLocked = true;
				this.avList[i].timeLeft = leftTime;
				break;
			}
		}
		List<RabbitAvInfo> list = new List<RabbitAvInfo>(this.avList);
		list.Sort(new Comparison<RabbitAvInfo>(CompareCmd.DoCompare));
		this.avList = list.ToArray();
	}

	public void AddNewTimeLimitAv(RabbitAvInfo avInfo)
	{
		List<RabbitAvInfo> list = new List<RabbitAvInfo>(this.avList);
		list.Add(avInfo);
		list.Sort(new Comparison<RabbitAvInfo>(CompareCmd.DoCompare));
		this.avList = list.ToArray();
	}

	/// <summary>
	/// Index i is valid in the copy because nothing is removed before it. Removing one element
	/// keeps the sorted order, so no sort follows.
	/// </summary>
	public void RemoveTimeLimitAv(int avId)
	{
		List<RabbitAvInfo> list = new List<RabbitAvInfo>(this.avList);
		for (int i = 0; i <= this.avList.Length - 1; i++)
		{
			if (this.avList[i].avId == avId)
			{
				list.RemoveAt(i);
				break;
			}
		}
		this.avList = list.ToArray();
	}

	/// <summary>
	/// Marks the config's default avatar owned and unlocked. Nothing happens to the flags if the
	/// default avatar is not in the list.
	/// </summary>
	public void ResetAvState()
	{
		for (int i = 0; i <= this.avList.Length - 1; i++)
		{
			if (this.avList[i].avId == this.baseProp.defaultAvId)
			{
				this.avList[i].isOwn = true;
				this.avList[i].isUnLocked = true;
				break;
			}
		}
		List<RabbitAvInfo> list = new List<RabbitAvInfo>(this.avList);
		list.Sort(new Comparison<RabbitAvInfo>(CompareCmd.DoCompare));
		this.avList = list.ToArray();
	}

	/// <summary>
	/// Each call reduces every positive timeLeft by one, and the value never drops below zero.
	/// </summary>
	public void AvatartClick()
	{
		for (int i = 0; i < this.avList.Length; i++)
		{
			if (this.avList[i].timeLeft > 0L)
			{
				this.avList[i].timeLeft -= 1L;
			}
		}
	}

	public DataRabbitBase BaseProp
	{
		get
		{
			return this.baseProp;
		}
	}

	public BaseProperty GetPropertyAtLayer(int index)
	{
		return this.rbtPropertyQue[index];
	}

	public BaseProperty GetMaxProperty()
	{
		return this.maxProperty;
	}

	/// <summary>
	/// Deducts whatever costType and cost the last SetUpgradeMats chose, without checking the
	/// balance.
	/// </summary>
	public void SpendForUpgrade()
	{
		ResourceManager.SpendNoCheck(this.costType, this.cost);
	}
}
