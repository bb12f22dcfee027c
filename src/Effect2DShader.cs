/*
 * Each frame places this object where the parent appears on the 2D camera, mapped through the 3D
 * camera; it stays idle until SetCmrShader supplies both cameras.
 */
using UnityEngine;

public class Effect2DShader : MonoBehaviour
{
    private Transform mParent;
    private Camera m2d;
    private Camera m3d;

    void Awake()
    {
        mParent = transform.parent;
    }

    public void SetCmrShader(Camera effect3d,Camera shader2d)
    {
        m2d = shader2d;
        m3d = effect3d;
    }

    void Update()
    {
        if (!m2d || !m3d)
        {
            return;
        }
        Vector3 vec = m2d.WorldToScreenPoint(mParent.position);
        transform.position = m3d.ScreenToWorldPoint(vec);
    }
}
