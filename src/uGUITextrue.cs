/*
 * Two public methods with empty bodies; calling either does nothing.
 */
using UnityEngine;

public class uGUITextrue : MonoBehaviour {

	public void TextruePacker()
	{
	}

	public void TextrueHomeland()
	{
	}
}
