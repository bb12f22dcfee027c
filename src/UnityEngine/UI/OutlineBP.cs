using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	/// <summary>
	/// An outline: four shadow copies at the corners (+x+y, +x-y, -x+y, -x-y) of effectDistance,
	/// drawn behind the graphic.
	/// </summary>
	[AddComponentMenu("UI/Effects/Outline_BP", 15)]
	public class OutlineBP : ShadowBP
	{
		protected OutlineBP()
		{
		}

		public override void ModifyVertices(List<UIVertex> verts)
		{
			if (!IsActive())
			{
				return;
			}
			// Each pass shadows the originals, which the previous pass moved to the end of the list,
			// so the four copies come first and the originals stay last.
			int start = 0;
			int end = verts.Count;
			ApplyShadow(verts, this.effectColor, start, verts.Count, this.effectDistance.x, this.effectDistance.y);
			start = end;
			end = verts.Count;
			ApplyShadow(verts, this.effectColor, start, verts.Count, this.effectDistance.x, -this.effectDistance.y);
			start = end;
			end = verts.Count;
			ApplyShadow(verts, this.effectColor, start, verts.Count, -this.effectDistance.x, this.effectDistance.y);
			start = end;
			end = verts.Count;
			ApplyShadow(verts, this.effectColor, start, verts.Count, -this.effectDistance.x, -this.effectDistance.y);
		}
	}
}
