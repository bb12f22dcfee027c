/*
 * A player's sphere trigger captures obstacles that allow magnet pull by handing them a track id.
 * SetMagnetInfo must run first to set the radius and the id, and obstacles this player spawned
 * within the last five seconds are left alone.
 */
using UnityEngine;

public class PlayerMagnet : MonoBehaviour
{
    private SphereCollider collider;
    private int trackId;
    private PlayerController _playerController;

    // Use this for initialization
    void Awake()
    {
        collider = this.GetComponent<SphereCollider>();
        // The component sits on a child of the player, so the controller is looked up on the
        // parent.
        _playerController = this.transform.parent.GetComponent<PlayerController>();
    }

    /// <summary>
    /// set magnet parameter. call once when item is used 
    /// </summary>
    /// <param name="radius"></param>
    /// <param name="trackId"></param>
    public void SetMagnetInfo(float radius, int trackId)
    {
        collider.radius = radius;
        this.trackId = trackId;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(DalsarexConstant.TAG_OBSTACLE))
        {
            var ob = other.GetComponent<ObstacleModelBase>();
            if (ob != null && ob.obPrefabData.canMagnet == 1)
            {
                // Example: an obstacle this player spawned at t=20 is ignored until t=25.
                if (ob.genPlayerId == _playerController.racePlayerInfo.playerId && Time.time - ob.genTime < 5)
                {
                    return;
				}

                ob.SetMegnetTrackId(trackId);
            }
        }
    }
}
