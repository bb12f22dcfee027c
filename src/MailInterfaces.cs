/*
 * Two contracts: one exposes a mail id, the generic one holds typed info.
 */
using UnityEngine;

	public interface IMailInfo
	{
		string GetMailId();
	}

	public interface IMailItem<T>
	{
		T Info { get; set; }
		void Init();
	}
