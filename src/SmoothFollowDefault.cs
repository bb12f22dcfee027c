using UnityEngine;

public class SmoothFollowDefault : MonoBehaviour {
	
	public Transform target;
	public float distance = 10.0f;
	public float height = 5.0f;
	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;
	public float rotation = 60.0f;

	void LateUpdate () {

		// Early out if we don't have a target
		if (!target)
			return;
	
		// rotation swings the camera that many degrees around the target instead of sitting
		// straight behind it.
		float wantedRotationAngle = target.eulerAngles.y + rotation;
		float wantedHeight = target.position.y + height;
		
		// LerpAngle wraps through 360, so easing from 350 to 10 turns 20 degrees, not 340.
		float currentRotationAngle = transform.eulerAngles.y;
		float currentHeight = transform.position.y;

		// Damp the rotation around the y-axis
		currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
		
		// Damp the height
		currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);

		// Convert the angle into a rotation
		Quaternion now = Quaternion.Euler (0, currentRotationAngle, 0);
		// Set the position of the camera on the x-z plane to:
		// distance meters behind the target
		transform.position = target.position;
		// Only yaw is used, so the target's pitch and roll never tilt the offset.
		transform.position -= now * Vector3.forward * distance;

		// Set the height of the camera
		transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);
		
		// Always look at the target
		transform.LookAt (target);
	}
}
