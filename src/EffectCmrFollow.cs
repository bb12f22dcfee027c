using UnityEngine;

public class EffectCmrFollow : MonoBehaviour 
{
    private Camera cmrSelf;
    private Camera cmr2DShader;
    private void Awake()
    {
        if (!cmrSelf)
        {
            cmrSelf = camera;
        }
        if (!cmr2DShader)
        {
            // The search starts at the parent, so this object's own camera (cmrSelf) is skipped.
            cmr2DShader = transform.parent.GetComponentInParent<Camera>();
        }

        SetEffectSplitArgs();//控制2d特效层级相关
    }
    private void SetEffectSplitArgs()
    {
        // Only Effect2DShader components existing under the parent at Awake are wired.
        Effect2DShader[] effects = transform.parent.GetComponentsInChildren<Effect2DShader>();
        foreach (Effect2DShader effect in effects)
        {
            effect.SetCmrShader(cmrSelf, cmr2DShader);
        }
    }
    private void Update()
    {
    }
}
