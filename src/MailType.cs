/*
 * Mail enums with explicit values; MailOpType and MailListType start at 1, others at 0.
 */
using UnityEngine;

	public enum MailOpType
	{
		Agree = 1,
		Ignore = 2,
		AllAgree = 3,
		AllIgnore = 4
	}

	public enum MailActionType
	{
		MailGot=0,
		MailOpOk = 1,
		MailFewOk = 2,
		MailOpAllOk = 3,
		RestData=4,
	}
	public enum MailListType
	{
		Apply = 1,
		Gift = 2, 
		System = 3,
		Unlock = 4,
		Notification = 5
	}
	public enum MailGiveReciveType
	{
		GiveTo = 0,
		Recive = 1
	}
	/// <summary>
	/// Values are -1 and +1, so casting a member to int gives a signed step.
	/// </summary>
	public enum MailNoReadOp
	{
		Minus = -1,
		Add = 1
	}
