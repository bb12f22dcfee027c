/*
 * Spins the object every frame around one axis, chosen once at startup from a world axis or the
 * object's own axis.
 */
using UnityEngine;

public class RotateSelf : MonoBehaviour
{
	public Direction rotateCenter = Direction.Y;

	public bool isLocal;

	public int factor = 1;

	private Vector3 direction;

	private void Start()
	{
		this.direction = Vector3.up;
		// Any value other than X or Y falls through to the forward (Z) axis.
		if (this.rotateCenter == Direction.X)
		{
			if (this.isLocal)
			{
				// A local axis is read once here, so later changes to the object's orientation do
				// not update it.
				this.direction = base.transform.right;
			}
			else
			{
				this.direction = Vector3.right;
			}
		}
		else if (this.rotateCenter == Direction.Y)
		{
			if (this.isLocal)
			{
				this.direction = base.transform.up;
			}
			else
			{
				this.direction = Vector3.up;
			}
		}
		else if (this.isLocal)
		{
			this.direction = base.transform.forward;
		}
		else
		{
			this.direction = Vector3.forward;
		}
	}

	private void Update()
	{
		// The object turns by factor degrees each frame, not scaled by frame time, about the
		// stored axis in world space.
		base.transform.Rotate(this.direction * ((float)this.factor), Space.World);
	}
}
