/*
 * Trigger beside an obstacle that reports a Good pass when the player model leaves it. Start finds
 * the obstacle model on the parent or its children and loads its config entry. OnTriggerExit skips
 * when modelBase.isMarioHit is set or the player is hit-protected or isBigMario; otherwise it
 * marks the obstacle as passed.
 */
using UnityEngine;

public class GoodTrigger : MonoBehaviour {

    public ObstacleModelBase modelBase;

    private DataObstaclePrefab obPrefabData;

	// Use this for initialization
	void Start () 
    {
        if (modelBase == null)
        {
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
    }


    void OnTriggerExit(Collider other)
    {
        if (modelBase.isMarioHit)
        {
            return;
        }
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER_MODEL))
        {
            // The model tag sits on a child, so the PlayerController is read from its parent.
            PlayerController playerInfo = other.transform.parent.GetComponent<PlayerController>();

            //自身有无敌 Buff的情况
            if (playerInfo.IsHitProtect() || playerInfo.racePlayerInfo.isBigMario)
            {
                return;
            }

            // Uses the model's own obPrefabData, not the obPrefabData loaded into this class in
            // Start.
            playerInfo.MarkToPassObstacle(modelBase.GetGenerateId(),modelBase.obPrefabData, QTEResult.Good);
        }
    }
}
