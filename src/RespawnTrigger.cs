/*
 * Sends an object tagged as a race player that enters this trigger back onto the platform through
 * its PlayerController.
 */
using UnityEngine;
using PathologicalGames;
using DG.Tweening;

public class RespawnTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER))
        {
            PlayerController plr = other.gameObject.GetComponent<PlayerController>();
            plr.Respawn4Platform();
        }
    }
}
