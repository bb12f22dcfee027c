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
            // GetComponentInParent checks this object first, so it can return the same camera as
            // cmrSelf.
            cmr2DShader = this.GetComponentInParent<Camera>();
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
