/*
 * Moves its object from restPos back to local zero over duration with OutExpo easing, after
 * showing it.
 */
using UnityEngine;
using DG.Tweening;

public class MainShipAni : MonoBehaviour {
    [SerializeField]
    public Vector3 restPos;
    [SerializeField]
    public float duration;

    public void ShowAni()
    {
        transform.localPosition = restPos;
        this.ToggleVisible(true);
        transform.DOLocalMove(Vector3.zero, duration).SetEase(Ease.OutExpo);
    }
}
