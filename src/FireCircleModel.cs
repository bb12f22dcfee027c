/*
 * Runs a fire circle obstacle whose effect shows only while it is visible and within 10 units of
 * the camera. It moves either continuously from Start when looping, or once the nearest player
 * comes within moveTriggerDist. A player contact becomes a Perfect pass for a player with
 * isBigMario set. Any other contact goes through LaunchBuffEffect, and on success triggers
 * LaunchGod and the player's fire effect.
 */
using UnityEngine;
using PathologicalGames;

public class FireCircleModel : ObstacleModelBase
{
    public Renderer fireCircleRenderer;
    public GameObject effect;

	// Use this for initialization
	void Start ()
	{
        // Here the looping movement starts in Start, not in FinishGenObstacle.
        if (obPrefabData != null && obPrefabData.moveLoop == 1)
        {
            DoMovement();
        }
	}
	
	// Update is called once per frame
	void Update () {
	    // The base class Update runs before the visibility and movement checks.
	    base.Update();


	    if (fireCircleRenderer.isVisible)
	    {
            float dist = Vector3.Distance(transform.position, Camera.main.transform.position);
	        // Example: at 12 units the circle stays visible but its effect is off.
	        if (dist < 10f)
	        {
	            effect.SetActive(true);
	        }
	        else
	        {
	            effect.SetActive(false);
	        }
	    }
	    else
	    {
	        effect.SetActive(false);
	    }


        // For moveLoop 0 with a non-zero moveType, DoMovement is called on every frame the nearest
        // player is within moveTriggerDist.
        if (obPrefabData != null && obPrefabData.moveType != 0 && obPrefabData.moveLoop == 0)
        {
            float dist = RaceScene.getInstance().DistMinToPlayer(transform.position);

            if (dist < obPrefabData.moveTriggerDist)
            {
                DoMovement();
            }
        }

        DoMarioHit();
	}

    public override void InitObstacle()
    {
        HideObstacle();
    }

    public override void FinishGenObstacle()
    {
        
    }

    public override void ShowObstacle()
    {
        fireCircleRenderer.gameObject.SetActive(true);
        // Each trigger comes back only when its flag is on; HideObstacle always turns both off.
        if (perfectIsOn)
        {

            perfectTrigger.gameObject.SetActive(true);
        }
        if (goodIsOn)
        {

            goodTrigger.gameObject.SetActive(true);
        }
    }

    public override void HideObstacle()
    {
        fireCircleRenderer.gameObject.SetActive(false);
        perfectTrigger.gameObject.SetActive(false);
        goodTrigger.gameObject.SetActive(false);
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

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER_MODEL))
        {
            PlayerController player = other.transform.parent.GetComponent<PlayerController>();
            if (player.IsHitProtect())
            {
                return;
            }
            if (player.IsGod())
            {
                return;
            }
            //检查护身符忽略伤害
            bool ignoreHurt = false;
            if (player.racePlayerInfo.CheckIgnoreObstacle((ObstacleType)obstacleType))
            {
                ignoreHurt = true;
            }
            if (player.racePlayerInfo.isBigMario)
            {
                // The player passes with a Perfect result, and the method returns before
                // FinishTrigger is called.
                ReadyMarioHit(player.transform, 2f, 0.3f);
                player.PlayerMarioHitEffect(transform.position);
                player.MarkToPassObstacle(GetGenerateId(), obPrefabData, QTEResult.Perfect);
                return;
            }
            //获取玩家ID
            string playerId = player.racePlayerInfo.playerId;

            bool findFlag = LaunchBuffEffect(playerId, true, ignoreHurt);

            if (findFlag)//this player hit it successfully
            {
                LaunchGod(playerId);
                player.FailToPassObstacle(GetGenerateId(), (ObstacleType)obPrefabData.obstacleType);

                // Only a successful hit puts the fire effect on the player.
                player.PlayerFireEffect();
            }
            FinishTrigger();
        }
    }
}
