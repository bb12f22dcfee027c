using UnityEngine;

/// <summary>
/// 宝箱奖励相关物品界面
/// </summary>
public class LotteryInfo : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
