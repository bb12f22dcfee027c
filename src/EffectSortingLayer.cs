/*
 * Pushes sortingLayerName and sortingOrder onto the renderers of this object and its direct
 * children each time the component is enabled. Two passes run: one reaches renderers through
 * ParticleSystem components, the other reaches any Renderer at all, so particle renderers receive
 * the same values twice. Grandchildren and deeper descendants are never touched.
 */
using System.Collections.Generic;

public class EffectSortingLayer : UnityEngine.MonoBehaviour
{

    /// <summary>
    /// 排序
    /// </summary>
    public int sortingOrder = 0;
    public string sortingLayerName = "UIEffect";
    private List<UnityEngine.ParticleSystem> particleList;

    private void Awake()
    {

    }

    /// <summary>
    /// Works from this component's own transform, not from target, and only looks at particle
    /// systems on this object and its immediate children.
    /// </summary>
    private void ResortParticle(UnityEngine.Transform target)
    {
        UnityEngine.ParticleSystem particle = base.GetComponent<UnityEngine.ParticleSystem>();
        if (particle != null)
        {
            particle.GetComponent<UnityEngine.Renderer>().sortingLayerName = sortingLayerName;
            particle.GetComponent<UnityEngine.Renderer>().sortingOrder = sortingOrder;
        }
        int i = 0;
        // childCount is read once and GetChild walks only one level down, so an effect nested two
        // levels deep keeps its old sorting settings.
        int length = base.transform.childCount;
        while (i < length)
        {
            UnityEngine.Transform child = base.transform.GetChild(i);
            particle = child.GetComponent<UnityEngine.ParticleSystem>();
            if (particle != null)
            {
                particle.GetComponent<UnityEngine.Renderer>().sortingLayerName = sortingLayerName;
                particle.GetComponent<UnityEngine.Renderer>().sortingOrder = sortingOrder;
            }
            i++;
        }
    }

    /// <summary>
    /// Covers every Renderer type, including mesh and sprite renderers that the particle pass
    /// skips.
    /// </summary>
    private void ResrotRender(UnityEngine.Transform target)
    {
        UnityEngine.Renderer renderer = base.GetComponent<UnityEngine.Renderer>();
        if (renderer != null)
        {
            renderer.sortingLayerName = sortingLayerName;
            renderer.sortingOrder = sortingOrder;
        }
        int i = 0;
        int length = base.transform.childCount;
        while (i < length)
        {
            UnityEngine.Transform child = base.transform.GetChild(i);
            renderer = child.GetComponent<UnityEngine.Renderer>();
            if (renderer != null)
            {
                renderer.sortingLayerName = sortingLayerName;
                renderer.sortingOrder = sortingOrder;
            }
            i++;
        }
    }

    /// <summary>
    /// Runs on every enable, so changed field values only show up after the object is disabled and
    /// enabled again.
    /// </summary>
    private void OnEnable()
    {
        ResortParticle(base.transform);
        ResrotRender(base.transform);
    }

}
