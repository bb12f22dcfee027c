/*
 * Forwards trigger contacts to the player. When a collider tagged as the special pass trigger
 * enters, its ClimbTrigger id, climb point and fail flag go to PlayerClimb.
 */
using UnityEngine;
public class TriggerHead : MonoBehaviour {
    public Transform player;

    private PlayerController playerController;

    void Awake()
    {
        // playerController stays null when no player is assigned.
        if (player)
        {
            playerController = player.GetComponent<PlayerController>();
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other.CompareTag(DalsarexConstant.TAG_SPECIAL_PASS_TRIGGER)) {
            ClimbTrigger climbTri = other.transform.GetComponent<ClimbTrigger>();
            playerController.PlayerClimb(climbTri.GetGenerateId(), climbTri.locClimbPoint, climbTri.isFailPass);
        }
    }
}
