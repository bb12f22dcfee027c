/*
 * Runs a car obstacle that, when its data has moveLoop 1, drives along its own negative right axis
 * in a repeating linear tween. It also handles player contacts. A player with isBigMario set
 * passes with a Perfect result; any other player goes through LaunchBuffEffect, and on success
 * FlyToCam is called and a crash sound plays. The renderer and the perfect and good triggers are
 * hidden on init, and ShowObstacle shows the triggers according to their flags.
 */
using UnityEngine;
using DG.Tweening; 

public class CarModel : ObstacleModelBase
{
    public GameObject carRendererGo;

    /// <summary>
    /// 当前车辆位置
    /// </summary>
    public int trackId;

    public float speed;

    public Vector3 direction;


	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
        
        // Only the DoMarioHit check runs each frame; the tween handles all movement.
        DoMarioHit();
	}

    private void DoCarMovement()
    {
        // Rotating the car changes the direction it drives, since the path follows its local axis.
        Vector3 dir = -transform.right;
        Vector3 targetPos = transform.position + dir * obPrefabData.moveDist;

        // Example: a moveDist of 30 at a moveSpeed of 10 gives a 3-second leg.
        float ttl = obPrefabData.moveDist / obPrefabData.moveSpeed;

        // With -1 loops and the default Restart loop type, the car jumps back to its start after
        // each leg; bornDelayTime delays the start.
        transform.DOMove(targetPos, ttl).
                                         SetEase(Ease.Linear).
                                         SetDelay(obPrefabData.bornDelayTime).SetLoops(-1);
    }

    public override void InitObstacle()
    {
        HideObstacle();
    }

    public override void FinishGenObstacle()
    {
        // Only looping cars move; all others stay where generation placed them.
        if (obPrefabData != null && obPrefabData.moveLoop == 1)
        {
            DoCarMovement();
        }
    }

    public override void ShowObstacle()
    {
        carRendererGo.SetActive(true);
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
        carRendererGo.SetActive(false);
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
        // There is no isTriggerred check, so a contact is handled every time a player model
        // enters.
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
            // The player passes with a Perfect result, and the method returns before FinishTrigger
            // is called.
            if (player.racePlayerInfo.isBigMario)
            {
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
                // On success, the player gets FlyToCam and is marked as failing this obstacle.
                player.FlyToCam();
                player.FailToPassObstacle(GetGenerateId(), (ObstacleType)obPrefabData.obstacleType);
            }
            FinishTrigger();

            // For the local player the crash sound plays at the camera; for other racers it plays
            // at their own transform.
            if (player.isPlayer)
            {
                var source = AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_CAR_HIT, Camera.main.transform, 1.0f);
            }
            else
            {
                var source = AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_CAR_HIT, player.transform, 1.0f);
            }
        }
    }
}
