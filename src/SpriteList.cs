/*
 * Holds an array of UI Image components assigned in the inspector; no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteList : MonoBehaviour 
{
	public Image[] imgList;
}
