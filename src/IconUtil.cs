/*
 * Builds a reward icon by instantiating the 2D/CommonIcon prefab under a parent. The reward item
 * is turned into display data through ResourceManager and shown through the icon's uGUICommonIcon
 * component.
 */
using System;
using UnityEngine;

public class IconUtil
{
	public IconUtil ()
	{
	}
	public static GameObject DoIcon(RewardItem rewardItem,Transform parent)
	{
		UnityEngine.Object prefab = GameAssetManager.getInstance ().LoadPrefab ("2D/CommonIcon",true);
		GameObject iconObj = UnityEngine.Object.Instantiate (prefab) as GameObject;	
		// Passing false keeps the prefab's local values, and the next lines reset them anyway.
		iconObj.transform.SetParent (parent , false);
		iconObj.transform.localPosition = Vector3.zero;
		iconObj.transform.localScale = Vector3.one;
        RewardLocalBase localBase =ResourceManager.PackRewardBasePara(rewardItem);
		iconObj.GetComponent<uGUICommonIcon> ().ShowIcon (localBase);	
		iconObj.SetActive (true);
		return iconObj;
	}
}
