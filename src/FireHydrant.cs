/*
 * Hydrant that plays its animation and turns on water when the local player enters. Two seconds
 * after the player leaves, it turns the water off and resets the pose.
 */
using UnityEngine;
using System.Collections;

public class FireHydrant : MonoBehaviour {

    public GameObject water;

    private Animation _animation;

    // Use this for initialization
    void Start () {
        _animation = GetComponent<Animation>();
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER))
        {
            PlayerController playerInfo = other.gameObject.GetComponent<PlayerController>();
            if (playerInfo.isPlayer)
            {
                _animation.Play();
                water.SetActive(true);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER))
        {
            PlayerController playerInfo = other.gameObject.GetComponent<PlayerController>();
            if (playerInfo.isPlayer)
            {
                // Each exit starts its own delayed hide.
                StartCoroutine(HideWaterCoroutine());
            }
        }
    }

    IEnumerator HideWaterCoroutine()
    {
        yield return new WaitForSeconds(2.0f);
        water.SetActive(false);

        // Sampling the clip at time 0 puts the object back on the clip's first frame.
        _animation.gameObject.SampleAnimation(_animation.clip, 0.0f);
    }
}
