/*
 * Gizmo helper that draws a circle as straight segments in the XZ plane of a transform's local
 * space.
 */
using UnityEngine;

public class GizmosHelper : MonoBehaviour {

	protected void DrawCircle(Transform point, float radius, float delta,Color color)
	{
		if(point == null || delta <= 0)
			return;
		Matrix4x4 oldMatrix = Gizmos.matrix;
		float f = delta;
		Gizmos.matrix = point.localToWorldMatrix;
		Gizmos.color = color;
		Vector3 last = Vector3.one;
		Vector3 first = Vector3.one;
		
		// With delta = PI/2 the points are at 0, PI/2, PI and 3PI/2: three segments join them, and
		// the line after the loop closes the square. A delta of 0 or less returns early, so the
		// loop always advances.
		for(float angle = 0; angle < Mathf.PI*2; angle += f)
		{
			float x = radius * Mathf.Cos(angle);
			float z = radius * Mathf.Sin(angle);
			Vector3 va = new Vector3(x,0,z);
			if(angle == 0)
			{
				first = va;
			}else	{
				Gizmos.DrawLine(last,va);
			}
			last = va;
		}
		Gizmos.DrawLine(first,last);			
		Gizmos.matrix = oldMatrix;
	}


}
