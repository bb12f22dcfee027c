/*
 * Decoration whose windows spring open and show a penguin when the local player enters its
 * trigger, then snap shut two seconds after the player leaves. Start records the windows'
 * rotations so Close can restore them.
 */
using UnityEngine;
using System.Collections;

using DG.Tweening;

public class CityHouse : MonoBehaviour {

    public Transform leftWindow;

    public Transform rightWindow;

    public GameObject penguin;
    
    private Quaternion _oldLeftRotation;
    private Quaternion _oldRightRotation;
    /// <summary>
    /// Never cleared, so the opening plays only once in this object's life, while every exit still
    /// schedules a Close.
    /// </summary>
    private bool _isOpened;

	// Use this for initialization
	void Start () {
        _isOpened = false;

        penguin.SetActive(false);

        _oldLeftRotation = leftWindow.rotation;
        _oldRightRotation = rightWindow.rotation;
    }
	
	void OnTriggerEnter (Collider other) {
        if (_isOpened)
        {
            return;
        }

        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER))
        {
            PlayerController playerInfo = other.gameObject.GetComponent<PlayerController>();
            if (playerInfo.isPlayer)
            {
                penguin.SetActive(true);

                // Local rotation is tweened to fixed angles over 0.5 seconds with a bounce ease;
                // the right window mirrors the left.
                leftWindow.DOLocalRotate(new Vector3(90, 100, 0), 0.5f).SetEase(Ease.OutBounce);
                rightWindow.DOLocalRotate(new Vector3(-90, -100, 0), 0.5f).SetEase(Ease.OutBounce);


                _isOpened = true;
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
                StartCoroutine(Close());
            }
        }
    }

    IEnumerator Close()
    {
        yield return new WaitForSeconds(2.0f);

        penguin.SetActive(false);

        // The saved rotations are applied as world rotations without a tween, so the windows close
        // instantly.
        leftWindow.rotation = _oldLeftRotation;
        rightWindow.rotation = _oldRightRotation;
    }
}
