using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A vertical colour gradient for a UI graphic: each vertex takes the colour between bottomColor
/// (lowest vertex) and topColor (highest) by its height, times the vertex's own alpha.
/// </summary>
[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseVertexEffect
{
    [SerializeField]
    private Color topColor = Color.white;
    [SerializeField]
    private Color bottomColor = Color.black;

    public void SetGradient(Color top, Color bottom)
    {
        topColor = top;
        bottomColor = bottom;
        if (graphic != null)
        {
            graphic.SetVerticesDirty();
        }
    }

    public override void ModifyVertices(List<UIVertex> verts)
    {
        if (!IsActive() || verts.Count == 0)
        {
            return;
        }
        float bottomY = verts[0].position.y;
        float topY = bottomY;
        for (int i = 1; i < verts.Count; i++)
        {
            float y = verts[i].position.y;
            if (y > topY) topY = y;
            else if (y < bottomY) bottomY = y;
        }
        float height = topY - bottomY;
        for (int i = 0; i < verts.Count; i++)
        {
            UIVertex v = verts[i];
            // A flat graphic (height 0) takes the top colour.
            float t = height > 0f ? (v.position.y - bottomY) / height : 1f;
            Color c = new Color(
                Mathf.Lerp(bottomColor.r, topColor.r, t),
                Mathf.Lerp(bottomColor.g, topColor.g, t),
                Mathf.Lerp(bottomColor.b, topColor.b, t),
                Mathf.Lerp(bottomColor.a, topColor.a, t) * (v.color.a / 255f));
            v.color = c;
            verts[i] = v;
        }
    }
}
