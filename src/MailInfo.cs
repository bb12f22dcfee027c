/*
 * Defines mail records that share one ordering. CompareTo puts a higher SelfSort value first and,
 * on a tie, a later SendTime first. As a result, List.Sort places unread notices ahead of all
 * other mail. Subclasses add data for system mail, friend requests, gifts and unlock requests.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MailInfoBase : IComparable<MailInfoBase>
{
	public string MailId;
	public long SendTime;
	public bool IsRead;
	/// <summary>
	/// 邮件类型
	/// </summary>
	public MailListType MailType;

	public string GetMailId()
	{
		return MailId;
	}

	public virtual int SelfSort()
	{
		return 1;
	}

	public int CompareTo(MailInfoBase o)
	{
		int mySort = SelfSort();
		int otherSort = o.SelfSort();

		// Descending order: a mail with sort 1 against one with sort 0 returns -1, so the first
		// mail comes first.
		if (mySort > otherSort)
		{
			return -1;
		}
		else if (mySort < otherSort)
		{
			return 1;
		}
		else
		{
			return CompareTime(o);
		}
	}

	int CompareTime(MailInfoBase o)
	{
		// Newer first: SendTime 200 against 100 returns -1.
		if (SendTime > o.SendTime)
		{
			return -1;
		}
		else if (SendTime < o.SendTime)
		{
			return 1;
		}
		else
		{
			return 0;
		}
	}
}

public class MailSystemInfo : MailInfoBase
{
	public SystemMailType SystemMailType;
	public byte Readed;
	public string Title;
	public string Content;
    public string[] Param;
    public List<RewardLocalBase> RewardList = new List<RewardLocalBase>();

	public override int SelfSort()
	{
		if (SystemMailType == SystemMailType.Notice)
		{
			if (IsRead)
			{
				return 0;
			}
			else
			{
				// A Notice ranks 1 only while IsRead is false and Readed is 0; any other notice
				// ranks 0. Non-notice system mail always ranks 1.
				return Readed == 0 ? 1 : 0;
			}
		}
		else
		{
			return 1;
		}
	}
}

public class MailFriendApplyInfo : MailInfoBase
{
	//下面这个userId是对方的
	public string UserId;
	public string UserName;
	public string UserIcon;
	public int VipId;
	public int TableCode;
    public QQBlueVipInfo blueVipInfo = new QQBlueVipInfo();
}

public class MailFriendGiftInfo : MailFriendApplyInfo
{
	public byte GiveOrReceive;
	public MailGiveReciveType GiveReciveType
	{
		get
		{
			// The raw server byte is cast directly to the enum, with no range check.
			return (MailGiveReciveType)GiveOrReceive;
		}
	}
}

public class MailUnlockInfo : MailFriendApplyInfo
{
	public int LevelId;
	public bool IsAsk;
}

public class RewardItemInfo
{
	public byte Type;
	public int Num;
	public int Id;
}
