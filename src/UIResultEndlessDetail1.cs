/*
 * Shows the endless-mode revive-or-give-up screen: the respawn cost or a free label, and the
 * distance left to the next checkpoint. A respawn click sends a respawn message, or in debug mode
 * adjusts the race locally; a give-up click sends the level result.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIResultEndlessDetail1 : MonoBehaviour
{

   public UILoseAction imgDalsarexAction;

   public Text lbDiamond;
   public Text lbDiamondFree;

   public SingleUIResponse btnRespawn;
   public SingleUIResponse btnGiveup;

   public Text lbDist;

	// Use this for initialization
   void Awake()
   {
      btnRespawn.AddEvent(OnBtnRespawnClick, EventTriggerType.PointerClick);
      btnGiveup.AddEvent(OnBtnGiveupClick, EventTriggerType.PointerClick);
   }

   void OnBtnRespawnClick()
   {
      // In debug mode, 20 is added to endlessTime, the cost is set to 30 and the result screen is
      // reset locally, with no message sent.
      if (RaceScene.getInstance().isDebug)
      {
         RaceManager.getInstance().raceInfo.endlessTime += 20;
         RaceManager.getInstance().raceInfo.respawnDiamond = 30;
         RaceScene.getInstance().ResetResultEndless();
      }
      else
      {
         //发送复活请求
         Message_Level.SendLevelRespawnMessage();
      }
      
   }

   void OnBtnGiveupClick()
   {
      //发送立即结算请求
      Message_Level.SendLevelResultMessage(RaceManager.getInstance().raceInfo, RaceManager.getInstance().yourRacePlayerInfo);
   }

   public void StartShowResult()
   {
      imgDalsarexAction.PlayAction();

      RaceInfo raceInfo = RaceManager.getInstance().raceInfo;
      RacePlayerInfo racePlayerInfo = RaceManager.getInstance().yourRacePlayerInfo;

      // A cost of 0 shows the "tip_free" label instead of a number.
      if (raceInfo.respawnDiamond == 0)
      {
         lbDiamondFree.text = ConfigDataModel.getInstance().GetBpWordById("tip_free");
         lbDiamondFree.gameObject.SetActive(true);
         lbDiamond.gameObject.SetActive(false);
      }
      else
      {
         lbDiamond.text = raceInfo.respawnDiamond.ToString();
         lbDiamondFree.gameObject.SetActive(false);
         lbDiamond.gameObject.SetActive(true);
      }

      // The remaining distance is rounded up and kept at least 1. For example, a checkpoint at 500
      // with 487.4 covered shows 13, and a checkpoint already passed shows 1.
      int dist = (int)Mathf.Ceil(raceInfo.nextCheckPointDist - racePlayerInfo.distance4Endless);
      if (dist < 1)
      {
         dist = 1;
      }
      lbDist.text = dist.ToString();

   }

}
