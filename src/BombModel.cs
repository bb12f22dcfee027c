/*
 * Runs a bomb obstacle whose RotateSelf spin and particle effect are active only while it is
 * visible and close to the camera; at the Low particle setting the particles are turned off
 * entirely. Movement starts in one of two ways: looping bombs (moveLoop 1) start it when
 * generation finishes or the obstacle is activated. Bombs with moveLoop 0 and a non-zero moveType
 * start it once the nearest player comes within moveTriggerDist. OnTriggerEnter handles a player
 * contact either as a Perfect pass for a player with isBigMario set, or as a hit that spawns the
 * pooled effect and goes through LaunchBuffEffect.
 */
using UnityEngine;
using PathologicalGames;

public class BombModel : ObstacleModelBase
{
    public Renderer bombRenderer;
    public GameObject effect;

    private static Object effectObj;
    private RotateSelf _rotateSelf;
    private bool _hasEffect;

    void Start()
    {
        // The spin component sits on the renderer object and stays off until Update finds the bomb
        // close enough.
        _rotateSelf = bombRenderer.gameObject.GetComponent<RotateSelf>();
        if (_rotateSelf != null)
        {
            _rotateSelf.enabled = false;
        }

        // _hasEffect caches the particle setting, so Update never turns the effect back on at the
        // Low level.
        if (GameManager.graphicSetting.particleLevel == GraphicSetting.SettingLevel.Low)
        {
            _hasEffect = false;
            effect.SetActive(false);
        }
        else
        {
            _hasEffect = true;
        }
    }

    void Update()
    {
        // The base class Update runs first, then the visibility and movement checks.
        base.Update();

        if (bombRenderer.isVisible)
        {
            // Example: at 15 units the bomb spins but shows no particles; under 10 units both run,
            // provided _hasEffect is true.
            float dist = Vector3.Distance(transform.position, Camera.main.transform.position);
            if (_rotateSelf != null)
            {
                if (dist < 20f)
                {
                    _rotateSelf.enabled = true;
                }
                else
                {
                    _rotateSelf.enabled = false;
                }   
            }
            
                if (dist < 10f && _hasEffect)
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
            if (_rotateSelf != null)
            {
                _rotateSelf.enabled = false;   
            }
            
        }


        // Only bombs with moveLoop 0 and a non-zero moveType are checked here, and DoMovement is
        // called on every frame the nearest player stays inside moveTriggerDist.
        if (obPrefabData != null && obPrefabData.moveType != 0 && obPrefabData.moveLoop==0)
        {
            float dist = RaceScene.getInstance().DistMinToPlayer(transform.position);

            if (dist < obPrefabData.moveTriggerDist)
            {
                DoMovement();
            }
        }

        // DoMarioHit is called with false here; when it reports a hit, the pooled effect is
        // spawned.
        bool isHit = DoMarioHit(false);
        if (isHit)
        {
            boomEffect();
        }
    }

    public override void InitObstacle()
    {
        HideObstacle();
    }

    public override void FinishGenObstacle()
    {
        // Looping bombs start moving as soon as generation finishes.
        if (obPrefabData != null && obPrefabData.moveLoop ==1)
        {
            DoMovement();
        }
    }

    public override void ShowObstacle()
    {
        bombRenderer.gameObject.SetActive(true);
        // The perfect and good triggers come back only if their flags are on, while HideObstacle
        // always turns both off.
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
        bombRenderer.gameObject.SetActive(false);
        perfectTrigger.gameObject.SetActive(false);
        goodTrigger.gameObject.SetActive(false);
    }

    public override void ActiveObstacle()
    {
        // Activation calls DoMovement for looping bombs and does nothing for others.
        if (obPrefabData != null && obPrefabData.moveLoop == 1)
        {
            DoMovement();
        }
        else
        {
            
        }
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
        // Once the bomb has been triggered, it ignores any further contacts.
        if (isTriggerred)
        {
            return;
        }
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
            // The player passes with a Perfect result and no effect is spawned; the method returns
            // before FinishTrigger is called.
            if (player.racePlayerInfo.isBigMario)
            {
                ReadyMarioHit(player.transform, Random.Range(0.3f,0.8f), 0.5f);
                player.PlayerMarioHitEffect(transform.position);
                player.MarkToPassObstacle(GetGenerateId(), obPrefabData,QTEResult.Perfect);
                return;
            }
            //获取玩家ID
            string playerId = player.racePlayerInfo.playerId;

                boomEffect();

                // Only a true result runs LaunchGod and marks the player as failing this obstacle.
                bool findFlag = LaunchBuffEffect(playerId, true, ignoreHurt);

                if (findFlag)//this player hit it successfully
                {
                    //炸到了
                    LaunchGod(playerId);
                    player.FailToPassObstacle(GetGenerateId(), (ObstacleType)obPrefabData.obstacleType);
                }

            // Here FinishTrigger is called with no argument.
            FinishTrigger();
            // For the local player the sound plays at the camera; for other racers it plays at
            // their own transform.
            if (player.isPlayer)
            {
                var source = AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_BOMB, Camera.main.transform, 1.0f);
            }
            else
            {
                var source = AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_BOMB, player.transform, 1.0f);
            }
        }
    }

    private void boomEffect()
    {
        // The effect comes from the shared pool and is started by SendMessage, so the spawned
        // object needs a PlayEffect receiver.
        var boom = PoolManager.Pools[DalsarexConstant.BP_POOL].
          Spawn("EffectBomb", transform.position, transform.rotation);
        boom.gameObject.SendMessage("PlayEffect");
    }
}
