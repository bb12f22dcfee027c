/*
 * Each frame copies this object's world position onto Target; nothing moves while Target is unset.
 */
using UnityEngine;

public class CatchGameObject : MonoBehaviour
{
    public Transform Target;

    #region Васц─г╠ап
    Transform mTrans;
    void Awake()
    {
        mTrans = transform;
    }

    void Update()
    {
        if (Target && mTrans)
        {
            Target.position = mTrans.position;
        }
    }
    #endregion
}
