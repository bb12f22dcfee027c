using UnityEngine;

	/// <summary>
	/// Base is 0, the value a default CoreTreeType takes.
	/// </summary>
	public enum CoreTreeType
	{
		Base = 0,
		Survival = 1,
		Resource = 2,
		Speed = 3
	}
	/// <summary>
	/// The server sends 0 or 1; Invalid marks a core not bought with either.
	/// </summary>
	public enum CoreBuyType
	{
		Invalid = -1,
		Gold = 0,
		Diamon = 1
	}
	public enum CoreListClickType
	{
		None = 0,
		Choosen = 1,
		Confirm = 2
	}
