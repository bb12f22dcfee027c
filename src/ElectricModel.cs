/*
 * Runs an electric obstacle whose renderer, particle effect and AudioSource are switched on and
 * off together. Showing it turns on the perfect and good triggers according to their flags, and
 * starts the sound only when sound effects are on. A player contact becomes a Perfect pass for a
 * player with isBigMario set. Any other contact goes through LaunchBuffEffect, and on success adds
 * LaunchGod and a spark effect attached to the player.
 */
using UnityEngine;
using PathologicalGames;

public class ElectricModel : ObstacleModelBase {

    public Renderer electricRenderer;

    public GameObject effect;

    public AudioSource sound;
    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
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
        electricRenderer.gameObject.SetActive(true);
        effect.SetActive(true);
        if (perfectIsOn) {

            perfectTrigger.gameObject.SetActive(true);
        }
        if (goodIsOn) {

            goodTrigger.gameObject.SetActive(true);
        }
        // The sound plays only if sound effects are on at the moment the obstacle is shown.
        if (AudioManager.GetInstance().isSFXOn)
        {
            sound.enabled = true;
            sound.Play();
        }

    }

    public override void HideObstacle()
    {
        electricRenderer.gameObject.SetActive(false);
        effect.SetActive(false);
        perfectTrigger.gameObject.SetActive(false);
        goodTrigger.gameObject.SetActive(false);
        // Disabling the AudioSource component also stops its playback.
        sound.enabled = false;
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
            // Here this case only marks a Perfect pass, with no ReadyMarioHit or hit effect.
            if (player.racePlayerInfo.isBigMario)
            {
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

                // The spark is parented to the player at zero offset, so it follows the player
                // while it plays.
                Transform fireCircle = PoolManager.Pools[DalsarexConstant.BP_POOL].Spawn("Effect_char_spark");
                fireCircle.parent = player.transform;
                fireCircle.localPosition = Vector3.zero;
                fireCircle.localRotation = Quaternion.identity;
                fireCircle.gameObject.SendMessage("PlayEffect");
            }
            // This line is reached on every contact that passed the early returns, whether or not
            // LaunchBuffEffect succeeded.
            FinishTrigger();
        }
    }

}
