/*
 * An Image that UI raycasts never hit, because every point is rejected.
 */
using UnityEngine;
using UnityEngine.UI;

public class IgnoreRaycast : Image {

	public override bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
	{
		return false;
	}
}
