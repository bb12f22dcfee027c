/*
 * Logs a message when an object tagged as a race player enters or leaves this object's trigger
 * volume, and changes no game state.
 */
using UnityEngine;

public class BalanceBeamModel : MonoBehaviour {

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER))
        {
            Debug.Log("Player Come in");
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER))
        {
            Debug.Log("Player Come out");
        }
    }

    void OnCollisionExit()
    {
    }

}
