/*
 * Drives a boxing obstacle through its Animation. Looping ones (moveLoop 1) play "punch" from
 * Start. Others, when moveType is non-zero, play "punch_out" once the nearest player comes close,
 * hold for obPrefabData.duration, then play "punch_back". Player contacts arrive through
 * BoxingTrigger into DoTrigger, which either gives a Perfect pass to a player with isBigMario set
 * or, on a hit, calls FlyToCam on the player.
 */
using UnityEngine;
using System.Collections;

public class BoxingModel : ObstacleModelBase
{
    public Renderer boxingRenderer;

    public Animation boxingAnimation;

    /// <summary>
    /// The time of the last punch_out; 0 means no retract is pending.
    /// </summary>
    private float _punchOutTime;

    /// <summary>
    /// Stays true until one second after the retract starts, which blocks a new punch_out during
    /// that time.
    /// </summary>
    private bool _isPunch;

	void Start ()
	{
	    if (obPrefabData != null && obPrefabData.moveLoop == 1)
	    {
	        boxingAnimation.Play("punch");
	    }
	}
	

	void Update ()
	{
       // Nothing moves or checks hits unless the race state is Racing.
       if(RaceManager.getInstance().raceInfo.raceState != RaceState.Racing)
        {
            return;
        }

        if (obPrefabData != null && obPrefabData.moveType != 0)
        {
            base.Update();

            if (obPrefabData.moveLoop == 0)
            {
                float dist = RaceScene.getInstance().DistMinToPlayer(transform.position);

                if (!_isPunch && dist < obPrefabData.moveTriggerDist)
                {

                    boxingAnimation.Play("punch_out");

                    _punchOutTime = Time.time;

                    _isPunch = true;
                }
            }
            
        }

        // This read of obPrefabData is only reached after a punch_out, which itself required
        // obPrefabData. Example: with a duration of 1.5 and a punch at 10.0 s, the retract starts
        // on the first frame after 11.5 s.
        if (_punchOutTime != 0f && Time.time - _punchOutTime > obPrefabData.duration)
        {
            boxingAnimation.Play("punch_back");
            StartCoroutine(FinishPunch());
            // Clearing the time makes the retract run only once per punch.
            _punchOutTime = 0f;
        }
        DoMarioHit();
	}

    IEnumerator FinishPunch()
    {
        yield return new WaitForSeconds(1f);
        _isPunch = false;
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
        boxingRenderer.gameObject.SetActive(true);
    }

    public override void HideObstacle()
    {
        boxingRenderer.gameObject.SetActive(false);
    }

    public override void ActiveObstacle()
    {
        
    }

    public override void DisableCollider()
    {
        
    }

    public override void SetLayer4Guide(int layerId)
    {
        BpUtil.SetLayerRecursively(gameObject, layerId);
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

    /// <summary>
    /// There is no isTriggerred check here, so every entering player model is handled.
    /// </summary>
    public void DoTrigger(Collider other)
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
                ReadyMarioHit(player.transform, 2f, 0.5f);
                player.PlayerMarioHitEffect(transform.position);
                player.MarkToPassObstacle(GetGenerateId(), obPrefabData, QTEResult.Perfect);
                return;
            }
            //获取玩家ID
            string playerId = player.racePlayerInfo.playerId;

            bool findFlag = LaunchBuffEffect(playerId, true, ignoreHurt);

            if (findFlag)//this player hit it successfully
            {
                // A hit calls FlyToCam here, where other obstacles call LaunchGod.
                player.FlyToCam();
                player.FailToPassObstacle(GetGenerateId(), (ObstacleType)obPrefabData.obstacleType);
            }
            FinishTrigger();
        }
    }
}
