/*
 * Six integer currency counts, all zero in a default value.
 */
using UnityEngine;

public struct PlayerCurrencyInfo
{
	public int gold;
	public int diamond;
	public int carrot;
	public int equipStone;
	public int exchangeTicket;
	public int EndlessKey;
}
