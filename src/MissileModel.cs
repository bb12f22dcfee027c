/*
 * Drives a missile that travels along a spline held by its parent object. Each frame it switches
 * its trail effect by visibility, camera distance and particle quality, shows itself once
 * bornDelay has passed, finishes once obPrefabData.duration has passed, and plays a blast when the
 * base hit check reports a hit. OnTriggerEnter handles players, who are damaged or who knock the
 * missile away, and obstacles, of which only walls and barriers stop it. InitObstacle resets both
 * timers and the local transform so a pooled missile can fly again, and sound follows the SFX
 * setting both on creation and on each reuse.
 */
using UnityEngine;

public class MissileModel : ObstacleModelBase
{
    public Renderer missileRenderer;
    public GameObject effect;
    public AudioSource sound;

    /// <summary>
    /// Both timers add Time.deltaTime each frame and are zeroed in InitObstacle; this one is
    /// compared with obPrefabData.duration, _startTime with bornDelay.
    /// </summary>
    private float _destoryTime;
    private float _startTime;
    private SplineInputSimple _splineInputSimple;

    /// <summary>
    /// Fixed once in Start: low particle quality keeps the trail off for the missile's whole life.
    /// </summary>
    private bool _hasEffect;

    void Awake()
    {
        // The missile must be a child of the object holding the spline follower, which is stopped
        // when a big player knocks it away.
        _splineInputSimple = transform.parent.GetComponent<SplineInputSimple>();

        if (AudioManager.GetInstance().isSFXOn)
        {
            sound.enabled = true;
            sound.Play();
        }
        else
        {
            sound.enabled = false;
        }
    }

    void Start()
    {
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
        if (missileRenderer.isVisible)
        {
            float disToCam = Vector3.Distance(transform.position, Camera.main.transform.position);
            // With effects allowed, a visible missile 8 units from the camera shows its trail, one
            // at 12 units does not.
            if (disToCam < 10 && _hasEffect) {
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
        _startTime += Time.deltaTime;
        // isShow keeps ShowSelf to a single call once the delay has passed.
        if (!isShow && _startTime > bornDelay)
        {
            ShowSelf();
        }
        _destoryTime += Time.deltaTime;
        // With a duration of 5, the frame where the summed deltas pass 5 seconds finishes the
        // missile.
        if (_destoryTime > obPrefabData.duration)
        {
            FinishTrigger(true,0,true,true);
        }

        bool isMarioHit = DoMarioHit(true);
        if (isMarioHit)
        {
            boomEffect();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Once triggered, later contacts are ignored.
        if (isTriggerred) return;
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER_MODEL))
        {
            PlayerController pc = other.transform.parent.GetComponent<PlayerController>();
            // Hit-protected or god players, and non-player racers in a show level, pass through
            // without the missile being finished.
            if (pc.IsHitProtect())
            {
                return;
            }
            if (pc.IsGod())
            {
                return;
            }
            if (pc.isShowLevel && pc.isPlayer == false) {
            	return;
            }
            //设置某些障碍物下无伤
            bool canIgnore = false;
            // A show-level player takes no damage, in the same way as a player who ignores this
            // obstacle type.
            if (pc.racePlayerInfo.CheckIgnoreObstacle((ObstacleType)obstacleType) || pc.isShowLevel)
            {
                canIgnore = true;
            }
            // A big player knocks the missile aside, counts as a perfect pass and stops the
            // spline; returning here skips FinishTrigger, so the missile stays.
            if (pc.racePlayerInfo.isBigMario == true)
            {
                ReadyMarioHit(pc.transform,Random.Range(0.3f,0.8f),0.5f);
                pc.PlayerMarioHitEffect(transform.position);
                pc.MarkToPassObstacle(GetGenerateId(), obPrefabData, QTEResult.Perfect);

                _splineInputSimple.StopRun();
                return;
            }
            string playerId = pc.racePlayerInfo.playerId;
            // LaunchBuffEffect reports whether the hit lands; only then does the player get god
            // time and either fail the obstacle or, in a show level, fly to the camera.
            bool hitResult = LaunchBuffEffect(playerId, true,canIgnore);
            if (hitResult)
            {
                LaunchGod(playerId);
                if (!pc.isShowLevel)
                {
                    pc.FailToPassObstacle(GetGenerateId(),(ObstacleType)obPrefabData.obstacleType);
                }
                else
                {
                    pc.FlyToCam();
                }

                PlayMissileEffect(other.transform.parent,Vector3.zero);
            }
            // The missile finishes whether or not the hit landed.
            FinishTrigger(true,0,true,true);
            // The local player's blast plays at the camera and other racers' at their own
            // transform.
            if (pc.isPlayer)
            {
                AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_BOMB, Camera.main.transform, 1f);
            }
            else
            {
                AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_BOMB, pc.transform, 1f);
            }
        }
        else if (other.gameObject.CompareTag(DalsarexConstant.TAG_OBSTACLE))
        {
            ObstacleModelBase ob = BpUtil.GetObstacleModel(other.transform);
            ObstacleType ot = (ObstacleType)ob.obstacleType;
            // Only walls and barriers stop the missile; for other obstacles it plays the sound but
            // keeps flying.
            if (ot == ObstacleType.Wall || ot == ObstacleType.Barrier)
            {
                PlayMissileEffect(other.transform.parent, -Vector3.forward*0.25f);
                FinishTrigger(true,0,true,true);
            }

            AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_BOMB, other.transform, 1f);
        }
    }


    void PlayMissileEffect(Transform t,Vector3 v)
    {
        Transform tf = PathologicalGames.PoolManager.Pools[DalsarexConstant.BP_POOL].Spawn("Effect_obj_missile_touch", transform.position, Quaternion.identity);
        // On a player the effect is parented and follows them; otherwise it is placed once in
        // world space at the target plus the offset.
        if(t.CompareTag(DalsarexConstant.TAG_RACE_PLAYER))
        {
            tf.parent = t;
            tf.localPosition = Vector3.zero + v;
        }
        else
        {
            tf.position = t.position + v;
        }
        // SendMessage calls PlayEffect on every script of the spawned effect.
        tf.gameObject.SendMessage("PlayEffect");
    }

    void boomEffect()
    {
        // Spawned at the missile's own position and left unparented.
        Transform tf = PathologicalGames.PoolManager.Pools[DalsarexConstant.BP_POOL].Spawn("Effect_obj_missile_touch",transform.position,Quaternion.identity);
        tf.gameObject.SendMessage("PlayEffect");
    }


    public override void InitObstacle()
    {
        _destoryTime = 0;
        _startTime = 0;
        // Zeroes the local position and rotation so the missile starts again at its spline
        // parent's origin.
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        if (null != sound) {
            if (AudioManager.GetInstance().isSFXOn)
            {
                sound.enabled = true;
                sound.Play();
            }
            else
            {
                sound.enabled = false;
            }
        }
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
}
