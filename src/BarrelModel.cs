/*
 * Runs a barrel obstacle that appears once bornDelay has passed, then moves endlessly down and
 * back up along its local Y axis, and calls FinishTrigger(true) once its configured lifetime runs
 * out. InitObstacle must run first, because it sets the drop height and swing time that Update and
 * the effect coroutine read. Update starts the tween and a coroutine that plays moveEffect at each
 * low point while the barrel is visible and near the camera. OnTriggerEnter handles contact with a
 * player model in one of two ways: a Perfect pass for a player with isBigMario set, or a hit that
 * goes through LaunchBuffEffect.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using PathologicalGames;

public class BarrelModel : ObstacleModelBase
{
    public EffectLife moveEffect;

    public Renderer barrelRenderer;

    /// <summary>
    /// The drop depth and its derived values start at -1 and are only meaningful after InitObstacle
    /// has run.
    /// </summary>
    private float _height = -1;
    private float _curHeight = -1;
    private float _downSpeed = -1;
    private float _upSpeed = -1;
    private bool _downFlag = true;
    /// <summary>
    /// Seconds since InitObstacle, compared against obPrefabData.duration to end the barrel's life.
    /// </summary>
    private float _destoryTime;

    /// <summary>
    /// _startTime counts up toward bornDelay; _duration is the length of one downward swing, set in
    /// InitObstacle.
    /// </summary>
    private float _startTime;
    private float _duration;

    private SplineInputSimple _splineInputSimple;

    void Awake()
    {
        // The parent must carry a SplineInputSimple, because the isBigMario branch of
        // OnTriggerEnter calls StopRun on it.
        _splineInputSimple = transform.parent.GetComponent<SplineInputSimple>();
    }

    void Start()
    {

    }
    
    void Update()
    {
        _startTime += Time.deltaTime;
        if (!isShow && _startTime > bornDelay)
        {
            ShowSelf();
            // Any earlier tween on this transform is killed and the position is reset, so the
            // swing always starts from the rest point.
            transform.DOKill();
            transform.localPosition = Vector3.zero;
            // With LoopType.Yoyo and -1 loops, the barrel drops by _height over _duration and
            // rises back over the same time, forever, so one full cycle takes 2 * _duration.
            transform.DOLocalMoveY(-_height, _duration).SetLoops(-1, LoopType.Yoyo)
                     .SetEase(Ease.Linear);
            StartCoroutine(DoPlayMoveEffect());
        }

        if (isShow)
        {
        }
        
        _destoryTime += Time.deltaTime;
        // Once the accumulated time passes obPrefabData.duration, FinishTrigger(true) is called.
        if (_destoryTime > obPrefabData.duration)
        {
            FinishTrigger(true);
        }

        // When DoMarioHit reports a hit, the pooled effect is spawned at the barrel.
        bool isHit = DoMarioHit(true);
        if (isHit)
        {
            boomEffect();
        }
    }

    public override void InitObstacle()
    {
        _height = obPrefabData.bornHeight;
        _downSpeed = _height / 0.8f;
        _upSpeed = _height / 0.7f;

        _curHeight = _height;
		_destoryTime = 0;
        _startTime = 0;
        // Example: a bornHeight of 2.5 gives sqrt(2 * 2.5 / 5) = 1 second per downward swing,
        // which is the fall time with g = 5.
        _duration = Mathf.Sqrt(2 * _height / 5); //s= 1/2 * gt2
        // Resetting to the parent's origin means a reused object starts from rest.
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        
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

    public  override void DisableCollider()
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

    IEnumerator DoPlayMoveEffect()
    {
        // The first wait lasts one swing, so the effect fires when the barrel first reaches its
        // lowest point.
        yield return new WaitForSeconds(_duration);
        if (barrelRenderer.isVisible)
        {
            float dist = Vector3.Distance(transform.position,
                Camera.main.transform.position);
            // The effect plays only while the renderer is visible and within 10 units of the main
            // camera; otherwise it is deactivated.
            if (dist < 10f)
            {
                // The effect is placed 0.2 below the drop depth and 0.2 forward, under the
                // barrel's low point.
                moveEffect.transform.localPosition = new Vector3(0, -_height-0.2f, 0.2f);
                moveEffect.gameObject.SetActive(true);
                moveEffect.PlayEffect();
            }
            else
            {
                moveEffect.gameObject.SetActive(false);
            }
        }
        else
        {
            moveEffect.gameObject.SetActive(false);
        }
        while (true)
        {
            
            // Later waits span a full down-and-up cycle, which keeps each play in step with the
            // next low point.
            yield return new WaitForSeconds(_duration*2);
            if (barrelRenderer.isVisible)
            {
                float dist = Vector3.Distance(transform.position,
                Camera.main.transform.position);
                if (dist < 10f)
                {
                    moveEffect.transform.localPosition = new Vector3(0, -_height-0.2f, 0.2f);
                    moveEffect.gameObject.SetActive(true);
                    moveEffect.PlayEffect();
                }
                else
                {
                    moveEffect.gameObject.SetActive(false);
                }
            }
            else
            {
                moveEffect.gameObject.SetActive(false);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Once the barrel has been triggered, it ignores any further contacts.
        if (isTriggerred)
        {
            return;
        }
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER_MODEL))
        {
            // The tagged collider sits on a child of the player, so the controller is read from
            // its parent.
            PlayerController player = other.transform.parent.GetComponent<PlayerController>();;
            if (player.IsHitProtect())
            {
                return;
            }
            if (player.IsGod())
            {
                return;
            }
            bool ignoreHurt = false;
            // ignoreHurt does not end the contact here; it is passed on to LaunchBuffEffect.
            if (player.racePlayerInfo.CheckIgnoreObstacle((ObstacleType)obstacleType))
            {
                ignoreHurt = true;
            }
            // The player passes with a Perfect result and the spline run is stopped; this branch
            // returns before FinishTrigger is called.
            if (player.racePlayerInfo.isBigMario)
            {
                ReadyMarioHit(player.transform, Random.Range(0.3f, 0.8f), 0.5f);
                player.PlayerMarioHitEffect(transform.position);
                player.MarkToPassObstacle(GetGenerateId(), obPrefabData, QTEResult.Perfect);
                _splineInputSimple.StopRun();
                return;
            }
            string playerId = player.racePlayerInfo.playerId;
            boomEffect();
            // findFlag decides whether LaunchGod runs and whether the player is marked as failing
            // this obstacle.
            bool findFlag = LaunchBuffEffect(playerId, true, ignoreHurt);
            
            if (findFlag)
            {
                //击打桶
                LaunchGod(playerId);
                player.FailToPassObstacle(GetGenerateId(), (ObstacleType)obPrefabData.obstacleType);
            }
            FinishTrigger(true);
            // For the local player the sound plays at the camera; for other racers it plays at
            // their own transform.
            if (player.isPlayer)
            {
                var source = AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_BARREL, Camera.main.transform, 1.0f);
            }
            else
            {
                var source = AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_BARREL, player.transform, 1.0f);
            }
        }
    }

    private void boomEffect()
    {
        // The effect is spawned from the shared pool and started by SendMessage, which needs a
        // PlayEffect receiver on the spawned object.
        var boom = PoolManager.Pools[DalsarexConstant.BP_POOL].
                    Spawn("EffectObstacle04", transform.position, transform.rotation);
        boom.gameObject.SendMessage("PlayEffect");
    }
}
