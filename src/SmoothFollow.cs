/*
 * Camera follower: SetTarget picks the transform to track, StartFollow turns tracking on, and
 * LateUpdate moves the camera each frame to a point behind that transform and aims at it. Distance
 * and yaw ease toward their set values, while height is applied without easing. SetCamFollow sets
 * distance, height and yaw at once.
 */
using UnityEngine;

/*
Instructions: Attach to the camera
 */
[AddComponentMenu("Camera-Control/Smooth Follow")]

public class SmoothFollow : MonoBehaviour {

	public Transform target;
	public Transform playerTransform;

	/// <summary>
	/// When true, SetTarget tracks target itself instead of looking for a "camLeader" child.
	/// </summary>
	public bool targetIsSelf = false;

	/// <summary>
	/// When true, LateUpdate only re-aims without moving; StartFollow clears it.
	/// </summary>
	public bool justLookAt = false;

	private bool isFollow = false;

	public float distance = 10.0f;
	public float height = 5.0f;
	public float rotateAngle = 45.0f;

	public float distanceDamping = 1;
	public float heightDamping = 2.0f;
	public float rotationDamping = 1;

	private Transform realTarget;
	private PlayerController playerController;

	private float currentRotate;
	private float currentDistance;
	private float currentHeight;
	private float defaultDistance;
	private float defaultHeight;
	private float defaultRotateAngle;

	private Vector3 _deltaPos;

	/// <summary>
	/// Stores the inspector values before SetCamFollow can overwrite them.
	/// </summary>
	void  Awake(){
		defaultDistance = distance;
		defaultHeight = height;
		defaultRotateAngle = rotateAngle;
	}

	void FixedUpdate()
	{
		if(!isFollow){
			return;
		}

		if(!realTarget){
			return;
		}
	}


	void LateUpdate () {

		// Early out if we don't have a target
		if (!isFollow) {
			return;
		}

		if(!realTarget){
			return;
		}

		// The lerp factor is damping * deltaTime, e.g. 1 * 0.02 moves 2% of the remaining gap per
		// frame; factors above 1 are clamped.
		currentRotate = Mathf.Lerp (currentRotate, rotateAngle, rotationDamping * Time.deltaTime);
		
		float tempDist = distance;
		currentDistance = Mathf.Lerp (currentDistance, tempDist, distanceDamping * Time.deltaTime);
		
		Vector3 targetVec = GetRealTargetVec();
		
		// Height is not damped: the camera y snaps to target y plus height.
		float wantedHeight = targetVec.y + height;

		float currentHeight = transform.position.y;

		currentHeight = wantedHeight;
		Vector3 targetPos = targetVec;

		// Yaws the target's forward by currentRotate around world Y and backs off currentDistance
		// along it; with 0 degrees and distance 10 the camera sits 10 units directly behind.
		targetPos -= Quaternion.Euler(0, currentRotate, 0) * realTarget.forward * currentDistance;

		Vector3 sumLookAtPos = targetVec;

		targetPos.y = currentHeight;

		if(!justLookAt){
		transform.position = targetPos;
		}else{
		}

		transform.LookAt(sumLookAtPos);
	}

	/// <summary>
	/// Sets both the goal and current values, so the next frame starts at them with no easing.
	/// </summary>
	public void SetCamFollow(float targetDistance, float targetHeight, float targetRotate){

		distance = targetDistance;
		height = targetHeight;
		rotateAngle = targetRotate;
		currentDistance = targetDistance;
		currentRotate = targetRotate;
	}

	/// <summary>
	/// A null t leaves realTarget unchanged; player must be non-null because GetComponent is called
	/// on it.
	/// </summary>
	public void SetTarget(Transform t, Transform player,  Vector3 deltaPos ){
		target = t;
		playerTransform = player;

		if(target){

			if(targetIsSelf){
				realTarget = target;
			} else {
				realTarget = target.FindChild("camLeader");
				
				if(realTarget == null){
					realTarget = target;
				}
			}

		}

		playerController = playerTransform.GetComponent<PlayerController>();
		_deltaPos = deltaPos;
	}

	public void StartFollow(){
		isFollow = true;
		justLookAt = false;
	}

	public void LookAtTarget(Vector3 targetPos){
		transform.LookAt(targetPos);
	}

	public void EndFollow(){
		isFollow = false;
	}


	/// <summary>
	/// Ratio of current to default yaw, e.g. 22.5 / 45 = 0.5; a default of 0 returns 0 rather than
	/// dividing by zero.
	/// </summary>
	private float GetRotateFactor(){

		if(defaultRotateAngle != 0){
			return Mathf.Abs(currentRotate/defaultRotateAngle);
		} else {
			return 0;
		}

	}

	/// <summary>
	/// The offset is added in world space, so it does not turn with the target.
	/// </summary>
	private Vector3 GetRealTargetVec(){

		Vector3 realTargetVec = realTarget.position + _deltaPos;
		return realTargetVec;

	}


	/*Achieve the Veloicity***************************************************/
	/********
 	* 这个部分用于控制摄像机的速度 
 	* ******/
	private Vector3 prevVelocity = Vector3.zero;
	private Vector3 currentVelocity = Vector3.zero;

	/// <summary>
	/// Eases the previous velocity toward motor speed along the target's forward, dropping y unless
	/// isFixedFollowWP is set, in which case the raw velocity is used directly.
	/// </summary>
	private void DoCurVelocity(){

		
		float motorSpeed = playerController.GetMotorSpeed();
		
		Vector3 realVelocity = motorSpeed * realTarget.forward;
		
		currentVelocity = Vector3.Lerp(prevVelocity,realVelocity, rotationDamping * Time.deltaTime);
		
		Vector3 expectVec = playerController.GetCurrentWaypointDirection();

		

		if(!playerController.isFixedFollowWP){
			currentVelocity.y = 0;
		}else{
			currentVelocity = realVelocity;
		}

		prevVelocity = currentVelocity;
		
		

		return;

	}



}
