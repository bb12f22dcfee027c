/*
 * Region that applies a buff to racers inside it. dict keeps the ids of players already buffed, so
 * repeated enter events don't apply it again. On exit the buff ends and the id is cleared. With
 * oneShot set, neither happens, so each player is buffed at most once for this object's life.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerRegionModel : ObstacleModelBase
{
	private static Object effectObj;

	public bool oneShot;

	public Transform rendererTrans;

	private Dictionary<string, bool> dict = new Dictionary<string, bool>();

	public override void InitObstacle()
	{
		HideObstacle();
	}

	public override void FinishGenObstacle()
	{
	}

	public override void ShowObstacle()
	{
		rendererTrans.gameObject.SetActive(true);
	}

	public override void HideObstacle()
	{
		rendererTrans.gameObject.SetActive(false);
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
		// Only type 5 regions also skip players under hit protection, in god mode or isBigMario;
		// every type skips players who ignore it.
		if (obstacleType == 5 && playerController.IsHitProtect())
		{
			return;
		}
		if (obstacleType == 5 && playerController.IsGod())
		{
			return;
		}
		if (playerController.racePlayerInfo.CheckIgnoreObstacle((ObstacleType)obstacleType))
		{
			return;
		}
		if (obstacleType == 5 && playerController.racePlayerInfo.isBigMario)
		{
			return;
		}
		if (dict.ContainsKey(playerController.racePlayerInfo.playerId))
		{
			return;
		}
		LaunchBuffEffect(playerController.racePlayerInfo.playerId, false, false);
		dict.Add(playerController.racePlayerInfo.playerId, true);
	}

	private void OnTriggerExit(Collider other)
	{
		if (!oneShot && other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER_MODEL))
		{
			PlayerController playerController = other.transform.parent.GetComponent<PlayerController>();
			ExitBuffEffect(playerController.racePlayerInfo.playerId);
			dict.Remove(playerController.racePlayerInfo.playerId);
		}
	}
}
