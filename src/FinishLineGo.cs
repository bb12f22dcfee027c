/*
 * Finish line trigger that counts a completed loop for a race player, only while the race is
 * racing or has ended, and never in endless races.
 */
using UnityEngine;


public class FinishLineGo : MonoBehaviour {
	
    void Awake() {
    }

	void OnTriggerEnter (Collider other) 
    {
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER))
        {
            RaceInfo varInfo = RaceManager.getInstance().raceInfo;
            // Entries in any other race state are only logged.
            if (varInfo.raceState == RaceState.Racing || varInfo.raceState==RaceState.RaceEnd)
            {
                PlayerController varController = other.gameObject.GetComponent<PlayerController>();
                if (varInfo.raceType != RaceType.Endless)
                {
                    //本地PVP下线路和展示线路有区别  
                    //判断当前脚本属于展示的动画表演线路:  被别人干掉的另一条线路或者被自己干掉，走展示线路
                    if (varInfo.raceType == RaceType.PVP)
                     {
                          // In PVP a loop is counted only for the local player or a controller
                          // that is not network-driven; other non-endless race types count every
                          // player that crosses.
                          if (varController.isPlayer || !varController.isPlayerNetwork )
                          {       
                              varController.FinishOneLoop();
                          }
                     }else{
                        varController.FinishOneLoop();
                     }
                }
            }else{
                Debug.Log("trigger early");
            }
        }
	}
	void OnTriggerExit (Collider other) {
	
	}
}
