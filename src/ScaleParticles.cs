/*
 * Scales every particle system under this object by ScaleSize. Awake stores each system's start
 * size, and for each one that has a renderer, its length and velocity scales. These go into one
 * flat list in child order. SetParticleScale walks the same children in the same order with a
 * shared index, so the child list must not change between the two.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScaleParticles : MonoBehaviour
{
    public float ScaleSize=1.0f;
	
	private List<float> initialSizes = new List<float>();

    void Awake()
    {
        ParticleSystem[] effects = gameObject.GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem effect in effects)
        {
            // Three values per system with a renderer and one without; the read order below must
            // match.
            initialSizes.Add(effect.startSize);			
            ParticleSystemRenderer renderer = effect.GetComponent<ParticleSystemRenderer>();
            if (renderer)
            {
                initialSizes.Add(renderer.lengthScale);
                initialSizes.Add(renderer.velocityScale);
            }
        }               
    }

    /// <summary>
    /// 动态粒子缩放，手动设置一次即可，不能重复开关，特效每开关一次会缩放放大1次
    /// </summary>
    void Start()
    {
        SetParticleScale();        
    }

    /// <summary>
    /// 手动粒子缩放
    /// </summary>
    /// <param name="scaleSzie"></param>
    public void SetParticleScale(float scaleSzie)
    {
        // Equal sizes return early; any new size is applied from the stored originals, not the
        // current values.
        if(ScaleSize == scaleSzie)
            return;
        ScaleSize=scaleSzie;

        SetParticleScale();
    }

    private void SetParticleScale()
    {
        gameObject.transform.localScale=new Vector3(ScaleSize, ScaleSize, ScaleSize);

        int index = 0;

        ParticleSystem[] effects = gameObject.GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem effect in effects)
        {
            // A uniform scale s multiplies each stored value by s, so at ScaleSize 1 a start
            // size of 2 stays 2.
            effect.startSize = initialSizes[index++] * ScaleSize;            
            
            ParticleSystemRenderer renderer = effect.GetComponent<ParticleSystemRenderer>();
            if (renderer)
            {
                renderer.lengthScale = initialSizes[index++] * ScaleSize;
                renderer.velocityScale = initialSizes[index++] * ScaleSize;
            }
        }
    }
}
