/*
 * Shows a model through this camera: SetTargetParams places the camera in front of a transform and
 * sets its view, horizontal drags that start inside the camera's rect spin the model, and clicks
 * that hit something it renders trigger a random action. Touch handlers are attached to
 * ScenceTouchTrigger's static events only while the component is enabled. ClearTargetParas turns
 * the camera off and drops the target.
 */
using UnityEngine;


public class SmoothFollowInteract : MonoBehaviour {

	private Transform target;
	[HideInInspector]
	public float distance = 10.0f;
	public float  viewFieldDefault = 40f;

	public float distDamping = 200;
	public float rotationDamping = 30;

	[HideInInspector]
	public float height = 0;
	[HideInInspector]
	public float effectOffset = 0;

	[HideInInspector]
	public Rect rect;

	[HideInInspector]
	private float rotation;

	private bool flagAvailableDragBegin;
	private float targetEulerY;
	private GameObject bottomGo;
	private Camera renderCmr;

	/// <summary>
	/// Caches the attached camera for the touch handlers.
	/// </summary>
	private void Awake() {
		flagAvailableDragBegin = false;
		renderCmr = camera;
	}

	/// <summary>
	/// Paired with OnDisable so that the static events hold no handlers from a disabled component.
	/// </summary>
	private void OnEnable() {
		ScenceTouchTrigger.onDragStartEvt += OnFingerDragStart;
		ScenceTouchTrigger.onDragingEvt += OnFingerDrag;
		ScenceTouchTrigger.onDragEndEvt += OnFingerDragEnd;
		ScenceTouchTrigger.onClickEvt += OnClick;
	}

	private void OnDisable() {
		ScenceTouchTrigger.onDragStartEvt -= OnFingerDragStart;
		ScenceTouchTrigger.onDragingEvt -= OnFingerDrag;
		ScenceTouchTrigger.onDragEndEvt -= OnFingerDragEnd;
		ScenceTouchTrigger.onClickEvt -= OnClick;
	}

	/// <summary>
	/// A drag counts only if it starts inside this camera's pixel rect; the flag holds until the
	/// drag ends.
	/// </summary>
	private void OnFingerDragStart() {
		if (target == null) return;
		Vector2 touchPos = ScenceTouchTrigger.TouchPosition;
		flagAvailableDragBegin = renderCmr.pixelRect.Contains(touchPos);
	}

	private void OnClick(Vector2 pos) {
		//只有鼠标点击在Viewport内才会响应
		Vector3 viewPortPoint = renderCmr.ScreenToViewportPoint(pos);
		// A NaN viewport result is rejected, and so are points outside the 0 to 1 viewport range.
		if(float.IsNaN(viewPortPoint.x) || float.IsNaN(viewPortPoint.y)) return;
		if (viewPortPoint.x < 0 || viewPortPoint.x > 1 || viewPortPoint.y < 0 || viewPortPoint.y > 1) return;
		
		//当射线中途没有碰撞体时返回，意思是只有鼠标点击在物体上才会响应
		Ray ray = renderCmr.ScreenPointToRay(pos);
		RaycastHit hit;
		int mask = renderCmr.cullingMask;
		// The ray reaches from the near to the far clip distance and uses the culling mask, so it
		// can hit only layers this camera draws.
		float maxBias = renderCmr.farClipPlane - renderCmr.nearClipPlane;
		if(Physics.Raycast(ray, out hit, maxBias, mask)) {
			//点击角色触发随机交互
			int actIndex = UnityEngine.Random.Range(1, 3);
			ModelObjectLoader.Instance.TriggerRandomAction();
		}
	}

	private void OnFingerDrag(Vector2 delta) {
		if (flagAvailableDragBegin) {
			Vector3 vec3 = target.localEulerAngles;
			// Scales the drag to the 1136-pixel design width: on a 2272-pixel screen the factor is
			// 0.5, so a 100-pixel drag turns the model 50 degrees, and dragging right lowers its y
			// angle.
			float deltaDampingConstant = 1136f / Screen.width;
			float toAddAngle = target.localEulerAngles.y - delta.x * deltaDampingConstant;
			toAddAngle %= 360f;
			target.localEulerAngles = new Vector3(vec3.x, toAddAngle, vec3.z);
		}
	}

	private void OnFingerDragEnd() {
		flagAvailableDragBegin = false;
	}

	public void SetTargetParams(Transform var) {
		SetTargetParams(var, viewFieldDefault, true);
	}

	/// <summary>
	/// Moves the camera distance back along world -Z, aims it, then raises it by height without
	/// re-aiming; the target needs a BoxCollider, and the effect object is created once and then
	/// reused.
	/// </summary>
	public void SetTargetParams(Transform var, float viewField, bool showEffect) {
		//目标position变换
		transform.position = var.position;
		transform.position -= distance * Vector3.forward;
		//还原目标抬升高度
		transform.LookAt(var);
		var pos = transform.localPosition;
		transform.localPosition = new Vector3(pos.x, pos.y + height, pos.z);
		//设置目标
		target = var;
		//设置截图摄像机区域
		camera.rect = rect;
		//设置视野
		camera.fieldOfView = viewField;
		//设置生效
		camera.enabled = true;
		//记录角度
		targetEulerY = transform.eulerAngles.y;
		//设置下方特效
		Vector3 center = var.GetComponent<BoxCollider>().bounds.size;
		float halfHeight = center.y / 2;
		if (showEffect) {
			if (bottomGo == null) {
				var obj = GameAssetManager.getInstance().LoadPrefab("iArts/Effect", "Effect_char_pitch");
				bottomGo = Instantiate(obj) as GameObject;
			}
			bottomGo.transform.position = var.position + Vector3.forward * effectOffset;
			bottomGo.SetActive(true);
			bottomGo.SendMessage("PlayEffect");
		} else if (bottomGo) {
			bottomGo.SetActive(false);
		}
	}

	/// <summary>
	/// Clearing target makes OnFingerDragStart ignore new drags.
	/// </summary>
	public void ClearTargetParas() {
		camera.enabled = false;
		target = null;
		if (bottomGo) {
			bottomGo.SetActive(false);
		}
	}
	
	private void LateUpdate() {

		float uc,up;
	}

}
