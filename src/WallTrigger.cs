/*
 * Wall trigger, active only in PVP races, that reacts when a big racer whose isPlayer is false
 * hits it. The PlayerController is read from the colliding object itself, so it matches the player
 * tag, not the model tag.
 */
using UnityEngine;

public class WallTrigger : MonoBehaviour
{
	private ObstacleModelBase _modelBase;

	private void Start()
	{
		_modelBase = base.transform.parent.GetComponent<ObstacleModelBase>();
		if (RaceManager.getInstance().raceInfo.raceType == RaceType.PVP)
		{
			base.gameObject.SetActive(true);
		}
		else
		{
			base.gameObject.SetActive(false);
		}
	}

	private void Update()
	{
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER))
		{
			PlayerController playerController = other.gameObject.GetComponent<PlayerController>();
			if (!playerController.isPlayer && playerController.racePlayerInfo.isBigMario)
			{
				// Explodes the parent obstacle when graphics settings allow; otherwise it runs the
				// plain hit reaction from this wall's transform.
				if (GameManager.graphicSetting.canExplode)
				{
					_modelBase.DoMarioHitExplode(2f);
				}
				else
				{
					_modelBase.ReadyMarioHit(base.transform, 2f, 0.5f);
				}
				playerController.PlayerMarioHitEffect(base.transform.parent.position);
			}
		}
	}
}
