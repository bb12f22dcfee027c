/*
 * Decorative bird that flies off when the local player passes. It plays Fly, tilts 45 degrees and
 * tweens ten units forward over one second, then snaps back to its starting pose and idles. While
 * _isFlying is set, new triggers are ignored until that flight ends.
 */
using UnityEngine;

using DG.Tweening;

public class CityBird : MonoBehaviour {
    /// <summary>
    /// Start pose captured in Start and restored by FinishFly.
    /// </summary>
    private Vector3 _oldPos;
    private Quaternion _oldRotation;
    private bool _isFlying;

    // Use this for initialization
    void Start () {
        _oldPos = transform.position;
        _oldRotation = transform.rotation;
        _isFlying = false;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    private void OnTriggerEnter(Collider other)
    {
        if (_isFlying)
        {
            return;
        }

        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER))
        {
            PlayerController playerInfo = other.gameObject.GetComponent<PlayerController>();
            if (playerInfo.isPlayer)
            {
                animation.Play("Fly");
                transform.Rotate(new Vector3(-45, 0, 0));
                // forward is read after the tilt, so the target lies 10 units along the tilted
                // heading.
                Vector3 targetPos = transform.position + transform.forward * 10;

                transform.DOMove(targetPos, 1.0f).SetEase(Ease.Linear).OnComplete(FinishFly);

                _isFlying = true;
            }
        }
    }

    void FinishFly()
    {
        transform.position = _oldPos;
        transform.rotation = _oldRotation;

        animation.Play("Idle");
        _isFlying = false;
    }
}
