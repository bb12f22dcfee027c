/*
 * Steam obstacle that fails racers on contact. ShowObstacle turns on the renderer, the effect and
 * whichever perfect and good triggers are flagged on; HideObstacle turns them all off. Its
 * movement, soul, layer and collider overrides do nothing.
 */
using PathologicalGames;
using UnityEngine;

public class SteamModel : ObstacleModelBase
{
	public Renderer steamRenderer;

	public GameObject effect;

	public AudioSource sound;

	private void Start()
	{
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
		steamRenderer.gameObject.SetActive(true);
		effect.SetActive(true);
		if (perfectIsOn)
		{
			perfectTrigger.gameObject.SetActive(true);
		}
		if (goodIsOn)
		{
			goodTrigger.gameObject.SetActive(true);
		}
		// HideObstacle disables the AudioSource, so sound starts only here, and only while SFX is
		// on.
		if (AudioManager.GetInstance().isSFXOn)
		{
			sound.enabled = true;
			sound.Play();
		}
	}

	public override void HideObstacle()
	{
		steamRenderer.gameObject.SetActive(false);
		effect.SetActive(false);
		perfectTrigger.gameObject.SetActive(false);
		goodTrigger.gameObject.SetActive(false);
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
		bool ignore = false;
		if (playerController.racePlayerInfo.CheckIgnoreObstacle((ObstacleType)obstacleType))
		{
			ignore = true;
		}
		// An isBigMario contact only marks a Perfect pass, with no hit reaction on the obstacle.
		if (playerController.racePlayerInfo.isBigMario)
		{
			playerController.MarkToPassObstacle(GetGenerateId(), obPrefabData, QTEResult.Perfect);
			return;
		}
		string playerId = playerController.racePlayerInfo.playerId;
		bool isHit = LaunchBuffEffect(playerId, true, ignore);
		if (isHit)
		{
			LaunchGod(playerId);
			playerController.FailToPassObstacle(GetGenerateId(), (ObstacleType)obPrefabData.obstacleType);
			Transform effectTrans = PoolManager.Pools[DalsarexConstant.BP_POOL].Spawn("Effect_char_steam");
			effectTrans.parent = playerController.transform;
			// The hit effect sits at the player's origin, not at the steam, and follows the player
			// as its child.
			effectTrans.localPosition = Vector3.zero;
			effectTrans.localRotation = Quaternion.identity;
			effectTrans.gameObject.SendMessage("PlayEffect");
		}
		FinishTrigger();
	}
}
