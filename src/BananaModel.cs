/*
 * Obstacle built on ObstacleModelBase whose lifecycle overrides all do nothing, apart from
 * InitObstacle calling the equally empty HideObstacle. Its behavior lives in the trigger handler.
 * When a race player touches it, a buff is launched for that player's id, a pickup effect is
 * spawned just below it, and the banana destroys itself a tenth of a second later.
 */
using UnityEngine;
using System.Collections.Generic;

public class BananaModel : ObstacleModelBase 
{
    public override void InitObstacle()
    {
        HideObstacle();
    }

    public override void FinishGenObstacle()
    {

    }

    public override void ShowObstacle()
    {

    }

    public override void HideObstacle()
    {
    }

    public override void ActiveObstacle()
    {
        
    }

    public override void DisableCollider()
    {

    }

    public override void SetLayer4Guide(int layerId)
    {
    }

    public override void MovementFinish()
    {
    }
    public override void MovementReverseFinish()
    {

    }

    public override void DoSoul()
    {
    }

    public override void ResetSoul()
    {
    }

    void OnPlayerPackUp(Collider other)
    {
    }

    public void ThrowBannaModel(int targetLocationIndex, List<Transform> targetPoints, params object[] para)
    {
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER))
        {
            PlayerController playerInfo = other.gameObject.GetComponent<PlayerController>();

            LaunchBuffEffect(playerInfo.racePlayerInfo.playerId, false, false);

            // The effect asset is loaded from Resources on every pickup and instantiated 0.2 units
            // below the banana.
            Object tempEffect = Resources.Load("iArts/Effect/EffectGotItem");

            GameObject effectYellow = Instantiate(tempEffect, transform.position - new Vector3(0, 0.2f, 0), Quaternion.identity) as GameObject;
            effectYellow.SendMessage("PlayEffect");

            // Destruction waits 0.1 seconds and nothing guards this block, so another player
            // entering within that window also gets the buff and effect.
            GameObject.Destroy(gameObject, 0.1f);

        }
    }
}
