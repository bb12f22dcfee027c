/*
 * Handles a collectible race item, such as a coin, battery, health bottle, shield or boost. Each
 * frame it switches its spin and effect on or off by visibility and camera distance, starts
 * optional movement when a player comes near, and drifts toward a magnet player. When a player
 * model touches it, it checks who may collect it and applies the prefab's buffs. It then plays a
 * pooled effect and a sound for the item type, records the pickup, notifies listeners for the
 * local player, and finishes the trigger through the base class.
 */
using PathologicalGames;
using UnityEngine;

public class RaceItemModel : ObstacleModelBase
{
    public Renderer raceItemRenderer;

    /// <summary>
    /// 金币旋转
    /// </summary>
    private RotateSelf _rotateSelf;

    public GameObject effect;

    // Use this for initialization
    private void Start()
    {
        // Assumes the renderer object carries a RotateSelf component. The spin stays off until
        // Update sees the item close to the camera.
        _rotateSelf = raceItemRenderer.gameObject.GetComponent<RotateSelf>();
        _rotateSelf.enabled = false;
    }

    // Update is called once per frame
    private void Update()
    {
        // Spin is enabled within 20 units of the camera and the effect within 10 units. Both are
        // off whenever the renderer is not visible.
        if (raceItemRenderer.isVisible)
        {
            float dist = Vector3.Distance(transform.position, Camera.main.transform.position);
            if (dist < 20f)
            {
                _rotateSelf.enabled = true;
            }
            else
            {
                _rotateSelf.enabled = false;
            }

            if (null != effect)
            {
                if (dist < 10f)
                {
                    effect.SetActive(true);
                }
                else
                {
                    effect.SetActive(false);
                }
            }
        }
        else
        {
            _rotateSelf.enabled = false;
            if (null != effect)
            {
                effect.SetActive(false);
            }
        }

        // Calls the base Update explicitly so the orbit advances only for items that have a move
        // type.
        if (obPrefabData != null && obPrefabData.moveType != (int)ObstalceMoveType.None)
        {
            base.Update();
            if (obPrefabData.moveLoop == 0)
            {
                //Non loop
                float distToPlayer = RaceScene.getInstance().DistMinToPlayer(transform.position);
                // A non-looping move starts once the nearest player is within moveTriggerDist. The
                // isMovement guard in DoMovement keeps later frames from restarting it.
                if (distToPlayer < obPrefabData.moveTriggerDist)
                {
                    DoMovement();
                }
            }
        }

        // A magnet pull moves the item toward that track's player at 8 units/s. At 60 fps that is
        // about 0.13 units per frame.
        if (magnetTrackId != 0)
        {
            PlayerController pc = RaceScene.getInstance().GetPlayerControllerByTrackId(magnetTrackId);
            var direction = (pc.transform.position - transform.position).normalized;
            transform.position += direction * 8 * Time.deltaTime;
        }
    }

    /// <summary>
    /// Items start hidden after InitModel. ShowObstacle turns the renderer back on.
    /// </summary>
    public override void InitObstacle()
    {
        HideObstacle();
    }

    public override void FinishGenObstacle()
    {
        if (obPrefabData != null && obPrefabData.moveLoop == 1)
        {
            DoMovement();
        }
    }

    public override void ShowObstacle()
    {
        raceItemRenderer.gameObject.SetActive(true);
    }

    public override void HideObstacle()
    {
        raceItemRenderer.gameObject.SetActive(false);
    }

    public override void ActiveObstacle()
    {
    }

    public override void DisableCollider()
    {
    }

    public override void SetLayer4Guide(int layerId)
    {
        raceItemRenderer.gameObject.layer = layerId;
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
    /// Collection runs at most once per item, because FinishTrigger sets isTriggerred.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (isTriggerred)
        {
            return;
        }

        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER_MODEL))
        {
            PlayerController pc = other.transform.parent.GetComponent<PlayerController>();
            if (pc.racePlayerInfo.isFinish)
            {
                return;
            }

            // A player cannot pick up an item they generated until 5 s after genTime.
            if (genPlayerId == pc.racePlayerInfo.playerId)
            {
                if ((Time.time - genTime) < 5)
                {
                    return;
                }
            }

            if (pc.isShowLevel && !pc.isPlayer)
            {
                return;
            }

            string playerGoName = pc.gameObject.name;
            // Reads the track id from the player object's name after the first underscore; for
            // example, a name like "Player_3" gives 3.
            int trackId = int.Parse(playerGoName.Split('_')[1]);

            string playerId = pc.racePlayerInfo.playerId;

            // A magnetised item can be collected only by the player on the magnet's track.
            if (magnetTrackId != 0 && magnetTrackId != trackId)
            {
                return;
            }

            // The shield check is skipped, so picking up an item always applies its buffs.
            LaunchBuffEffect(playerId, false, false);

            if (obstacleType == (int)ObstacleType.Tape)
            {
                bool onPlayer = (magnetTrackId != 0 && magnetTrackId == pc.racePlayerInfo.trackId);
                PlayItemEffect(pc, "Effect_obj_point_hit", onPlayer);
                if (pc.isPlayer)
                {
                    AudioSource audio = AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_GET_CAKE, Camera.main.transform, 1.0f);

                }
                else
                {
                    AudioSource audio = AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_GET_CAKE, pc.transform, 1.0f);
                }
            }
            else if (obstacleType == (int)ObstacleType.Supplement)
            {
                //获得血瓶
                bool onPlayer = (magnetTrackId != 0 && magnetTrackId == pc.racePlayerInfo.trackId);
                PlayItemEffect(pc, "Effect_prop_hp_bottle", onPlayer);

                if (pc.isPlayer)
                {
                    AudioSource audio = AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_GET_RACE_ITEM, Camera.main.transform, 1.0f);
                }
                else
                {
                    AudioSource audio = AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_GET_RACE_ITEM, pc.transform, 1.0f);
                }
            }
            else if (obstacleType == (int)ObstacleType.Shield)
            {
                // Unlike the other items, the shield effect is always attached to the player.
                PlayItemEffect(pc, "Effect_prop_shield_instance", true);
                if (pc.isPlayer)
                {
                    AudioSource audio = AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_GET_RACE_ITEM, Camera.main.transform, 1.0f);

                }
                else
                {
                    AudioSource audio = AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_GET_RACE_ITEM, pc.transform, 1.0f);
                }
            }
            else if (obstacleType == (int)ObstacleType.GoldShell)
            {
                bool onPlayer = (magnetTrackId != 0 && magnetTrackId == pc.racePlayerInfo.trackId);
                PlayItemEffect(pc, "EffectCollectCoins", onPlayer);

                //更换金币拾取声音
                string soundCoinGet = SoundConstant.EFFECT_GET_COIN + pc.racePlayerInfo.soundCoinIndex;
                // The coin sound index cycles from 1 to 5. If the index is 5, sound 5 plays, the
                // index becomes 6 and it is then reset to 1.
                pc.racePlayerInfo.soundCoinIndex++;
                if (pc.racePlayerInfo.soundCoinIndex > 5)
                {
                    pc.racePlayerInfo.soundCoinIndex = 1;
                }
                if (pc.isPlayer)
                {
                    AudioSource audio = AudioManager.GetInstance().PlayEffect(soundCoinGet, Camera.main.transform, 1.0f);
                }
                else
                {
                    AudioSource audio = AudioManager.GetInstance().PlayEffect(soundCoinGet, pc.transform, 1.0f);
                }
            }
            else if (obstacleType == (int)ObstacleType.MP)
            {
                bool onPlayer = (magnetTrackId != 0 && magnetTrackId == pc.racePlayerInfo.trackId);
                PlayItemEffect(pc, "EffectCollectBattery", onPlayer);
                if (pc.isPlayer)
                {
                    AudioSource audio = AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_GET_RACE_ITEM, Camera.main.transform, 1.0f);
                }
                else
                {
                    AudioSource audio = AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_GET_RACE_ITEM, pc.transform, 1.0f);
                }
            }
            else
            {
                bool onPlayer = (magnetTrackId != 0 && magnetTrackId == pc.racePlayerInfo.trackId);
                PlayItemEffect(pc, "Effect_obj_nitrogen_hit", onPlayer);
                if (pc.isPlayer)
                {
                    AudioSource audio = AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_GET_RACE_ITEM, Camera.main.transform, 1.0f);

                }
                else
                {
                    AudioSource audio = AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_GET_RACE_ITEM, pc.transform, 1.0f);
                }
            }

            pc.racePlayerInfo.AddEatObstacleDict(obstacleType, obstacleId);
            pc.racePlayerInfo.AddEatObstacleDictOnlyTypeKey(obstacleType);
            if (pc.isPlayer)
            {
                // The notification id is 200 plus the obstacle type, and only the local player's
                // pickups are posted.
                NotificationDelegateCenter.getInstance().PostNotification(CmdConstant.RACE_TARGET_PREFIX + (200 + obstacleType), NotificationPool.GetInstance().GetNote(200 + obstacleType));
            }
            // An item pulled onto its own magnet player disappears at once. Any other pickup
            // shrinks away over 0.2 s.
            if (magnetTrackId != 0 && magnetTrackId == trackId)
            {
                FinishTrigger(false, 0f);
            }
            else
            {
                FinishTrigger(false, 0.2f);
            }
        }
    }


    /// <summary>
    /// 播放道具效果
    /// </summary>
    /// <param name="playerController"></param>
    /// <param name="effectName"></param>
    /// <param name="isOnPlayer"></param>
    private void PlayItemEffect(PlayerController playerController, string effectName, bool isOnPlayer)
    {
        // The effect spawns at the item's position from the pool. When isOnPlayer is set, it is
        // reparented to the player with its local transform zeroed. Every effect except the shield
        // is raised 0.3 units. SendMessage then starts the effect on the spawned object.
        Transform fxGo = PoolManager.Pools[DalsarexConstant.BP_POOL].Spawn(effectName, transform.position, Quaternion.identity);
        if (isOnPlayer)
        {
            fxGo.parent = playerController.transform;
            fxGo.localPosition = Vector3.zero;
            fxGo.localScale = Vector3.one;
            fxGo.localRotation = Quaternion.identity;
            if (effectName != "Effect_prop_shield_instance")
            {
                fxGo.localPosition = new Vector3(0, 0.3f, 0);
            }
        }

        fxGo.gameObject.SendMessage("PlayEffect");
    }
}
