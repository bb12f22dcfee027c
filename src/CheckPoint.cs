/*
 * Endless-mode checkpoint. When a race player enters it, the race info moves to the next
 * checkpoint, and the UI gets the new distance, the added run time and the box count. A new
 * checkpoint is generated at the player's waypoint index, a hit effect plays, and this checkpoint
 * returns to its pool, so each one can be collected only once.
 */
using UnityEngine;

using PathologicalGames;

public class CheckPoint : MonoBehaviour {

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER))
        {
            PlayerController playerInfo = other.gameObject.GetComponent<PlayerController>();

            float totalDis = playerInfo.GetFinishedTotalDistance();
            float curIndex = playerInfo.GetCurrentWaypointIndex();
            
            RaceInfo mRaceInfo= RaceScene.getInstance().raceInfo;
            // RefreshCheckPoint's return value is the extra time later passed to
            // AddEndlessRunTime.
            float varTimePar =  mRaceInfo.RefreshCheckPoint();

            UIRacePlayerController.Instance.UpdateEndlessDist(mRaceInfo.nextCheckPointDist);

            //传送一个新的检测点
            RaceScene.getInstance().GenCheckPoint(null, playerInfo.GetCurrentWaypointIndex());
            //重置时间
            UIRacePlayerController.Instance.AddEndlessRunTime(varTimePar);
            //增加盒子
            int boxCnt = playerInfo.racePlayerInfo.AddEatCheckPoint();
            UIRacePlayerController.Instance.UpdateEndlessBox(boxCnt);

            //特效
            Transform eff = PoolManager.Pools[DalsarexConstant.BP_POOL].Spawn(DalsarexConstant.PREFAB_EFFECT_CHECK_POINT_HIT_NAME, transform.position, UnityEngine.Quaternion.identity);
            // The pooled effect is positioned again explicitly, and PlayEffect is sent as a
            // message, so any component on it with that method handles it.
            eff.position = transform.position;
            eff.gameObject.SendMessage("PlayEffect");

            //本物体消除（检查点将不能被第二次吃到）
            PoolManager.Pools[DalsarexConstant.BP_WP_POOL].Despawn(transform);

        }
    }


}
