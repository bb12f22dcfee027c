/*
 * Plays the Animation on the parent each time a race player leaves this trigger; Start caches it,
 * so the parent must have one.
 */
using UnityEngine;

public class LotusLeafTrigger : MonoBehaviour {

    private Animation _leafAnimation;

    // Use this for initialization
    void Start () {
        _leafAnimation = transform.parent.GetComponent<Animation>();
	}

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER))
        {
            _leafAnimation.Play();
        }
    }
}
