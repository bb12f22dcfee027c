/*
 * Trampoline that applies its buff to racers touching it and plays its animation. Awake takes the
 * Animation component from the renderer's object. ShowObstacle rewinds the animation to frame 0 so
 * it shows in its first pose.
 */
using UnityEngine;

public class TrampolineModel : ObstacleModelBase
{
	public Renderer trampolineRenderer;

	private Animation _animation;

	private int temp;

	private void Awake()
	{
		_animation = trampolineRenderer.gameObject.GetComponent<Animation>();
	}

	private void Update()
	{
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
		trampolineRenderer.gameObject.SetActive(true);
		_animation.gameObject.SampleAnimation(_animation.clip, 0f);
	}

	public override void HideObstacle()
	{
		trampolineRenderer.gameObject.SetActive(false);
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

	/// <summary>
	/// There are no hit-protect, god or FinishTrigger checks here, so every entry by an unfinished
	/// racer that doesn't ignore this type re-applies the buff.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		if (!other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER_MODEL))
		{
			return;
		}
		PlayerController playerController = other.transform.parent.GetComponent<PlayerController>();
		if (playerController.racePlayerInfo.isFinish)
		{
			return;
		}
		if (playerController.racePlayerInfo.CheckIgnoreObstacle((ObstacleType)obstacleType))
		{
			return;
		}
		string playerId = playerController.racePlayerInfo.playerId;
		LaunchBuffEffect(playerId, false, false);
		_animation.Play();
		// The sound plays at the main camera when isPlayer is set, otherwise at that racer's
		// transform.
		if (playerController.isPlayer)
		{
			AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_TRAMPOLINE, Camera.main.transform, 1f);
		}
		else
		{
			AudioManager.GetInstance().PlayEffect(SoundConstant.EFFECT_TRAMPOLINE, playerController.transform, 1f);
		}
	}
}
