/*
 * Runs a mole that digs up out of the ground as a player approaches. Start gives the earth patch
 * the scene material and builds a dust effect from a prefab chosen by the scene's effect suffix,
 * falling back to a default one, parented under the earth patch and hidden. While the race is
 * running, a moving, non-looping mole shows dust one unit before its trigger distance, rises
 * inside it, and sinks again five seconds later; looping movement starts at generation instead.
 * _showTime being zero marks the mole as down, and a hit resets it to zero.
 */
using UnityEngine;

public class MoleModel : ObstacleModelBase
{
    private static Object effectObj;

    public Transform moleTrans;
    public Renderer earthRenderer;
    public Renderer[] moleRendererArr;
    private bool isPlayed;

    public Animator moleAnimator;

    /// <summary>
    /// Zero while the mole is down; otherwise the Time.time at which it rose.
    /// </summary>
    private float _showTime;

    private GameObject _effectGo;

    void Start()
    {
        earthRenderer.material = ObstacleManager.getInstance().GetObsSceneMat();
        earthRenderer.enabled = false;
        DataSceneRes dataSceneRes = ConfigDataModel.getInstance().GetSceneRes(RaceScene.getInstance().sceneResId);

        // The prefab path ends with the scene's effect suffix; if that load returns null the
        // default dust prefab is loaded instead.
        Object obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect/Effect_YanShu_" + dataSceneRes.effectSuffix, true);
        if (obj == null)
        {
            obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect/Effect_YanShu_des", true);
        }

        // Parented to the earth patch so the dust moves with it, and started inactive.
        _effectGo = Instantiate(obj, transform.position, Quaternion.identity) as GameObject;
        _effectGo.transform.parent = earthRenderer.transform;
        _effectGo.transform.localPosition = Vector3.zero;
        _effectGo.transform.localRotation = Quaternion.identity;
        _effectGo.SetActive(false);

        HideMoleRenderer();
    }

    void Update()
    {
        // Outside Racing nothing runs, not even the hit check.
        if (RaceManager.getInstance().raceInfo.raceState != RaceState.Racing)
        {
            return;
        }
        if (obPrefabData != null && obPrefabData.moveType != 0)
        {
            // The base update runs only for moving moles.
            base.Update();
            if (obPrefabData.moveLoop == 0)
            {
                bool isHitInfo;
                float disToPlayer = RaceScene.getInstance().DistMinToPlayer(transform.position, out isHitInfo);
                // With a trigger distance of 6, a player at 6.5 reveals the dust and earth, and
                // one at 5.9 starts the rise; both require the mole to be down.
                if(disToPlayer < obPrefabData.moveTriggerDist + 1 && _showTime == 0)
                {
                	_effectGo.SetActive(true);
                    earthRenderer.enabled = true;
                }
                if (disToPlayer < obPrefabData.moveTriggerDist && _showTime == 0)
                {
                    // If DoMovement returns false, nothing is stamped and the rise is tried again
                    // next frame.
                    bool isMov = DoMovement();
                    if (isMov)
                    {
                        moleAnimator.Play("Show");
                        ShowMoleRenderer();
                        _showTime = Time.time;
                    }
                }
                // Rising at 10.0 seconds means sinking starts after 15.0; _showTime stays set
                // until DoMovementReverse returns true, so the sink is retried each frame.
                if (_showTime != 0 && Time.time - _showTime > 5)
                {
                    moleAnimator.Play("Hide");
                    bool isDoMovementReverse = DoMovementReverse(0.3f);
                    if (isDoMovementReverse)
                    {
                        _showTime = 0;
                        _effectGo.SetActive(false);
                        earthRenderer.enabled = false;
                    }
                }
            }
        }
        // Runs for every mole while racing; a hit zeroes _showTime, which cancels the five-second
        // timer and lets the mole rise again.
        bool isMarioHit = DoMarioHit(false);
        if(isMarioHit)
        {
            _showTime = 0;
        }
    }

    void ShowMoleRenderer()
    {
        for (int i = 0, j = moleRendererArr.Length; i < j; i++)
        {
            moleRendererArr[i].enabled = true;
        }
    }

    void HideMoleRenderer()
    {
        for (int i = 0, j = moleRendererArr.Length; i < j; i++)
        {
            moleRendererArr[i].enabled = false;
        }
    }

    public override void InitObstacle()
    {
        HideObstacle();
    }

    public override void FinishGenObstacle()
    {
        // A looping mole starts moving right after generation instead of waiting for a player.
        if (obPrefabData != null && obPrefabData.moveLoop == 1)
        {
            DoMovement();
        }
    }

    public override void ShowObstacle()
    {
        moleTrans.gameObject.SetActive(true);
        if (perfectIsOn) perfectTrigger.gameObject.SetActive(true);
        if (goodIsOn) goodTrigger.gameObject.SetActive(true);
    }

    public override void HideObstacle()
    {
        moleTrans.gameObject.SetActive(false);
        perfectTrigger.gameObject.SetActive(false);
        goodTrigger.gameObject.SetActive(false);
    }

    public override void ActiveObstacle()
    {
        // Puts the dust, the earth patch and the mole body back into their hidden state for reuse.
        _effectGo.SetActive(false);
        earthRenderer.enabled = false;
        HideMoleRenderer();
    }

    public override void DisableCollider()
    {
    }

    public override void SetLayer4Guide(int layerId)
    {
    }

    /// <summary>
    /// After rising only the dust is hidden; the mole stays in view until the reverse movement
    /// ends.
    /// </summary>
    public override void MovementFinish()
    {
        _effectGo.SetActive(false);
    }

    public override void MovementReverseFinish()
    {
        _effectGo.SetActive(false);
        earthRenderer.enabled = false;
        HideMoleRenderer();
    }

    public override void DoSoul()
    {
    }

    public override void ResetSoul()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        if (isTriggerred)
            return;
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER_MODEL))
        {
            PlayerController pc = other.transform.parent.GetComponent<PlayerController>();
            if (pc.IsHitProtect())
            {
                return;
            }
            if (pc.IsGod())
            {
                return;
            }
            bool canIgnore = false;
            // Unlike the missile, show levels are not checked here.
            if (pc.racePlayerInfo.CheckIgnoreObstacle((ObstacleType)obstacleType))
            {
                canIgnore = true;
            }
            if (pc.racePlayerInfo.isBigMario == true)
            {
                // A big player knocks the mole aside with a fixed 2 and counts as a perfect pass;
                // returning skips FinishTrigger.
                ReadyMarioHit(pc.transform, 2, 0.5f);
                pc.PlayerMarioHitEffect(transform.position);
                pc.MarkToPassObstacle(GetGenerateId(), obPrefabData, QTEResult.Perfect);
                return;
            }
            string playerId = pc.racePlayerInfo.playerId;

            bool hitResult = LaunchBuffEffect(playerId, true, canIgnore);
            if (hitResult)
            {
                LaunchGod(playerId);
                pc.FailToPassObstacle(GetGenerateId(), (ObstacleType)obPrefabData.obstacleType);
            }
            // Every other contact that got past the checks ends the trigger, whether or not the
            // hit landed.
            FinishTrigger();
        }
    }
}
