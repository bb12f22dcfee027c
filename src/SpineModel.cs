/*
 * Obstacle whose animation plays when it is seen up close and which fails racers on contact.
 * Update runs only while racing: it plays the clip once when the renderer is visible within 5
 * units of the main camera and rewinds it when off screen. It also drives optional base-class
 * movement and calls DoMarioHit every frame. DoSoul and ResetSoul flash and restore the material
 * color cached in Awake.
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class SpineModel : ObstacleModelBase
{
	public Renderer spineRenderer;

	public Animation spineAnimation;

	public int effectId;

	private bool isPlayed;

	private bool isSampleAnimation;

	private Color _oldColor;

	private void Awake()
	{
		// Cached so ShowObstacle, DoSoul and ResetSoul can restore it. Starting isSampleAnimation
		// as true skips a needless rewind before the first play.
		_oldColor = spineRenderer.material.color;
		isSampleAnimation = true;
	}

	private void Update()
	{
		if (RaceManager.getInstance().raceInfo.raceState != RaceState.Racing)
		{
			return;
		}
		// isPlayed makes the clip start only once per visible stretch. Going off screen clears it
		// and samples frame 0, so the next approach replays from the start.
		if (spineRenderer.isVisible)
		{
			if (spineAnimation != null)
			{
				float cameraDist = Vector3.Distance(base.transform.position, Camera.main.transform.position);
				if (cameraDist < 5f && !isPlayed)
				{
					isPlayed = true;
					spineAnimation.Play();
					isSampleAnimation = false;
				}
			}
		}
		else
		{
			isPlayed = false;
			if (spineAnimation != null && !isSampleAnimation)
			{
				spineAnimation.gameObject.SampleAnimation(spineAnimation.clip, 0f);
				isSampleAnimation = true;
			}
		}
		// With moveType 0 the base Update never runs. With moveLoop 0, movement waits until the
		// nearest player is within moveTriggerDist.
		if (obPrefabData != null && obPrefabData.moveType != 0)
		{
			base.Update();
			if (obPrefabData.moveLoop == 0)
			{
				float playerDist = RaceScene.getInstance().DistMinToPlayer(base.transform.position);
				if (playerDist < obPrefabData.moveTriggerDist)
				{
					DoMovement();
				}
			}
		}
		DoMarioHit(false);
	}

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
		spineRenderer.material.SetColor("_Color", _oldColor);
		spineRenderer.gameObject.SetActive(true);
		if (perfectIsOn)
		{
			perfectTrigger.gameObject.SetActive(true);
			soulEffectGo.SetActive(true);
		}
		if (goodIsOn)
		{
			goodTrigger.gameObject.SetActive(true);
		}
	}

	public override void HideObstacle()
	{
		spineRenderer.gameObject.SetActive(false);
		perfectTrigger.gameObject.SetActive(false);
		goodTrigger.gameObject.SetActive(false);
		soulEffectGo.SetActive(false);
	}

	public override void ActiveObstacle()
	{
	}

	public override void DisableCollider()
	{
	}

	public override void SetLayer4Guide(int layerId)
	{
		spineRenderer.gameObject.layer = layerId;
	}

	public override void MovementFinish()
	{
	}

	public override void MovementReverseFinish()
	{
	}

	public override void DoSoul()
	{
		if (soulEffectGo != null)
		{
			soulEffectGo.SetActive(false);
		}
		if (soulEffectDisappearGo != null)
		{
			soulEffectDisappearGo.gameObject.SetActive(true);
			soulEffectDisappearGo.PlayEffect();
		}
		spineRenderer.material.SetColor("_Color", Color.white);
		// Snaps to white, then after a 0.5 s delay tweens back to the cached color over 0.5 s.
		spineRenderer.material.DOColor(_oldColor, 0.5f).SetDelay(0.5f);
	}

	public override void ResetSoul()
	{
		if (soulEffectGo != null)
		{
			soulEffectGo.SetActive(true);
		}
		if (soulEffectDisappearGo != null)
		{
			soulEffectDisappearGo.gameObject.SetActive(false);
		}
		spineRenderer.material.SetColor("_Color", _oldColor);
	}

	private void OnTriggerEnter(Collider other)
	{
		if (!other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER_MODEL))
		{
			return;
		}
		PlayerController playerController = other.transform.parent.GetComponent<PlayerController>();
		if (playerController.IsHitProtect())
		{
			return;
		}
		if (playerController.IsGod())
		{
			return;
		}
		// Setting ignore does not skip the contact; it is passed to LaunchBuffEffect, whose result
		// decides whether this counts as a hit.
		bool ignore = false;
		if (playerController.racePlayerInfo.CheckIgnoreObstacle((ObstacleType)obstacleType))
		{
			ignore = true;
		}
		// isBigMario players pass as Perfect and return before FinishTrigger.
		if (playerController.racePlayerInfo.isBigMario)
		{
			ReadyMarioHit(playerController.transform, 2f, 0.5f);
			playerController.PlayerMarioHitEffect(base.transform.position);
			playerController.MarkToPassObstacle(GetGenerateId(), obPrefabData, QTEResult.Perfect);
			return;
		}
		string playerId = playerController.racePlayerInfo.playerId;
		bool isHit = LaunchBuffEffect(playerId, true, ignore);
		if (isHit)
		{
			LaunchGod(playerId);
			playerController.FailToPassObstacle(GetGenerateId(), (ObstacleType)obPrefabData.obstacleType);
			ResetSoul();
			Transform effectTrans = PoolManager.Pools[DalsarexConstant.BP_POOL].Spawn("Effect_ciqiu_" + effectId);
			effectTrans.parent = playerController.transform;
			// Converts the obstacle's world position into player-local space, so the effect, once
			// parented, appears at the obstacle and then follows the player.
			effectTrans.localPosition = playerController.transform.InverseTransformPoint(base.transform.position);
			effectTrans.localRotation = Quaternion.identity;
			effectTrans.gameObject.SendMessage("PlayEffect");
		}
		FinishTrigger();
	}
}
