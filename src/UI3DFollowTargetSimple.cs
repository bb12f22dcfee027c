/*
 * Each frame, keeps this object at the target's world position plus a fixed offset.
 */
using UnityEngine;

public class UI3DFollowTargetSimple : MonoBehaviour {

    public Vector3 offset;

    private Transform target;

    void SetTarget(Transform target)
    {
        this.target = target;
    }

    void Update()
    {
        if (target)
            transform.position = target.position + offset;
    }
}
