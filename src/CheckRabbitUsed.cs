/*
 * Holds a slot, an id and a used flag that Rest clears.
 */
using UnityEngine;

public class CheckRabbitUsed : MonoBehaviour {
	public TravalRabbitSlot Slot;
	public int AvId;

	public bool Used = false;

	public void Rest(){
		Used = false;
	}
}
