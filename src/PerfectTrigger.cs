/*
 * A trigger on an obstacle that rewards a player passing through it, then marks the obstacle as
 * passed with a Perfect result when the player leaves.
 */
using UnityEngine;
using PathologicalGames;
using DG.Tweening;

public class PerfectTrigger : MonoBehaviour
{
    public ObstacleModelBase modelBase;
    private DataObstaclePrefab obPrefabData;

    void Start()
    {
        if (modelBase == null)
        {
            // Searches the parent first, then the parent's children, and then reads that
            // obstacle's config entry.
            modelBase = transform.parent.GetComponent<ObstacleModelBase>();
            if (modelBase == null)
            {
                modelBase = transform.parent.GetComponentInChildren<ObstacleModelBase>();
            }
        }
        obPrefabData = ConfigDataModel.getInstance().GetObstacleEle(modelBase.obstacleType, modelBase.obstacleId);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER_MODEL))
        {
            // The tagged collider sits on a child of the player, so the controller is read from
            // its parent.
            PlayerController plr = other.transform.parent.GetComponent<PlayerController>();
            if (plr.IsHitProtect())
            {
                return;
            }

            // 场景里存在超级玛丽且处于激活状态，不播放奖库存效果
            if (plr.racePlayerInfo.isBigMario)
            {
                return;
            }
            
            // An obstacle id already recorded as passed gives no reward a second time.
            if (plr.racePlayerInfo.CheckObstaclePassed(modelBase.GetGenerateId()))
            {
                return;
            }

            if (obPrefabData.coolType != (int)QTEResult.None)
            {
                plr.PlayerCool(modelBase.GetGenerateId(), obPrefabData.coolType);
            }

            // The soul effect plays only when isPlayer is set.
            if (plr.isPlayer)
            {
                modelBase.DoSoul();
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER_MODEL))
        {
            PlayerController plr = other.transform.parent.GetComponent<PlayerController>();
            if (plr.IsHitProtect())
            {
                return;
            }

            // 场景里存在超级玛丽且处于激活状态，不播放奖库存效果
            if (plr.racePlayerInfo.isBigMario)
            {
                return;
            }

            // Unlike entry, exit does not check whether the obstacle was already passed.
            plr.MarkToPassObstacle(modelBase.GetGenerateId(), modelBase.obPrefabData, QTEResult.Perfect);
        }
    }
}
