/*
 * Adds a drop shadow to UI geometry by duplicating each vertex. Each original slot is overwritten
 * with an offset, recoloured shadow vertex, and the unchanged copies are appended after them. The
 * three properties mark the graphic's vertices dirty so the mesh is rebuilt with the new settings.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	[AddComponentMenu("UI/Effects/Shadow_BP", 14)]
	public class ShadowBP : BaseVertexEffect
	{
		[SerializeField]
		private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

		[SerializeField]
		private Vector2 m_EffectDistance = new Vector2(1f, -1f);

		[SerializeField]
		private bool m_UseGraphicAlpha = true;

		public Color effectColor
		{
			get
			{
				return this.m_EffectColor;
			}
			set
			{
				this.m_EffectColor = value;
				if (this.graphic != null)
				{
					this.graphic.SetVerticesDirty();
				}
			}
		}

		public Vector2 effectDistance
		{
			get
			{
				return this.m_EffectDistance;
			}
			set
			{
				// Each component is clamped to ±600, so a value of (700, -10) is stored as (600,
				// -10).
				if (value.x > 600f)
				{
					value.x = 600f;
				}
				if (value.x < -600f)
				{
					value.x = -600f;
				}
				if (value.y > 600f)
				{
					value.y = 600f;
				}
				if (value.y < -600f)
				{
					value.y = -600f;
				}
				// The vertices are marked dirty only on a real change, unlike the colour and alpha
				// setters, which always mark them dirty.
				if (this.m_EffectDistance == value)
				{
					return;
				}
				this.m_EffectDistance = value;
				if (this.graphic != null)
				{
					this.graphic.SetVerticesDirty();
				}
			}
		}

		public bool useGraphicAlpha
		{
			get
			{
				return this.m_UseGraphicAlpha;
			}
			set
			{
				this.m_UseGraphicAlpha = value;
				if (this.graphic != null)
				{
					this.graphic.SetVerticesDirty();
				}
			}
		}

		protected ShadowBP()
		{
		}

		protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			UIVertex item;
			// Reserving twice the current count up front stops the list from growing again and
			// again as copies are appended.
			int capacity = verts.Count * 2;
			if (verts.Capacity < capacity)
			{
				verts.Capacity = capacity;
			}
			// Only the range [start, end) gets shadows, and appended copies land past end, so the
			// loop never visits them.
			for (int i = start; i < end; i++)
			{
				item = verts[i];
				verts.Add(item);
				Vector3 position = item.position;
				position.x += x;
				position.y += y;
				item.position = position;
				Color32 shadowColor = color;
				if (this.m_UseGraphicAlpha)
				{
					// Integer math scales the shadow alpha by the vertex alpha. For example,
					// shadow alpha 128 with vertex alpha 127 gives 128*127/255 = 63.
					shadowColor.a = (byte)(shadowColor.a * verts[i].color.a / 255);
				}
				item.color = shadowColor;
				verts[i] = item;
			}
		}

		public override void ModifyVertices(List<UIVertex> verts)
		{
			if (!IsActive())
			{
				return;
			}
			ApplyShadow(verts, this.effectColor, 0, verts.Count, this.effectDistance.x, this.effectDistance.y);
		}
	}
}
