/*
 * Shows a 3D model, drawn by its own camera, at the screen spot of a 2D slot; turns it about its Y
 * axis while a drag that began near the slot goes on; and plays a random action when a click's ray
 * hits something that camera draws. Start111 or Star3D set the model and enable the 3D camera, and
 * Stop clears them. Rotation runs only while trigger is on, and the drag callbacks share
 * flagAvailableDragBegin: set at drag start, cleared at drag end.
 */
using UnityEngine;

/// <summary>
/// 摄像机跟随3D模型
/// </summary>
public class CameraModelFollow : MonoBehaviour {

	/// <summary>
	/// 3d渲染摄像机
	/// </summary>
	[HideInInspector]
	public Camera cmr3d;
	/// <summary>
	/// 2d渲染摄像机
	/// </summary>
	[HideInInspector]
	public Camera cmr2d;
	/// <summary>
	/// z坐标视口位置点
	/// </summary>
	[HideInInspector]
	public float zViewpointAxis;
	/// <summary>
	/// 3d模型
	/// </summary>
	[HideInInspector]
	public Transform model;
	/// <summary>
	/// 插槽坐标
	/// </summary>
	[HideInInspector]
	public Transform slotTrans;
	/// <summary>
	/// 是否显示模型，开启功能
	/// </summary>
	[HideInInspector]
	public bool trigger = false;

	/// <summary>
	/// Set at drag start only when the touch lies in the slot's hit rectangle; every rotation step
	/// checks it until the drag ends.
	/// </summary>
	private bool flagAvailableDragBegin = false;
	private Rect clickRect;

	void OnEnable()
	{
		ScenceTouchTrigger.onDragStartEvt += OnFingerDragStart;
		ScenceTouchTrigger.onDragingEvt += OnFingerDrag;
		ScenceTouchTrigger.onDragEndEvt += OnFingerDragEnd;
		ScenceTouchTrigger.onClickEvt += OnClick;
	}

	void OnDisable()
	{
		ScenceTouchTrigger.onDragStartEvt -= OnFingerDragStart;
		ScenceTouchTrigger.onDragingEvt -= OnFingerDrag;
		ScenceTouchTrigger.onDragEndEvt -= OnFingerDragEnd;
		ScenceTouchTrigger.onClickEvt -= OnClick;
	}

	private void OnFingerDrag(Vector2 delta)
	{		
		if (!trigger || !flagAvailableDragBegin)
			return;

		Vector3 newA = model.localEulerAngles;
		// Horizontal drag is scaled by 1136 over the screen width. On a 568-pixel-wide screen a
		// 10-pixel drag to the right lowers the Y angle by 20 degrees.
		float newY = model.localEulerAngles.y - delta.x * (1136.0f / Screen.width);
		newY %= 360;
		model.localEulerAngles = new Vector3(newA.x, newY, newA.z);
	}

	private void OnFingerDragStart()
	{
		if (!trigger && model==null)
			return;

        Vector2 locPos = ScenceTouchTrigger.TouchPosition;

		Vector3 worldPos = cmr2d.WorldToScreenPoint(slotTrans.position);
		// The hit rectangle is 200 by 300 screen pixels and is placed from the slot's screen point
		// raised by 150 pixels.
		clickRect.center = new Vector2(worldPos.x,worldPos.y + 150);
		clickRect.height = 300;
		clickRect.width = 200;

		flagAvailableDragBegin = clickRect.Contains(locPos);
	}

	private void OnFingerDragEnd()
	{
		flagAvailableDragBegin = false;
	}

	private void OnClick(Vector2 pos)
	{				
		Vector3 Pos = cmr3d.ScreenToViewportPoint(pos);

		if (float.IsNaN(Pos.x) || float.IsNaN(Pos.y))
			return;

		// Clicks outside the 3D camera's viewport area are dropped before any ray is cast.
		if (Pos.x < 0 || Pos.x > 1 || Pos.y < 0 || Pos.y >1)
			return;

		Ray ray = cmr3d.ScreenPointToRay(pos);

		RaycastHit rayHitInfo;
		// The ray uses this camera's culling mask and its far-minus-near clip distance, so it can
		// only hit layers this camera draws.
		int mask = cmr3d.cullingMask;
		float dis = cmr3d.farClipPlane - cmr3d.nearClipPlane;

		if (Physics.Raycast(ray, out rayHitInfo, dis, mask))
		{		
			ModelObjectLoader.Instance.TriggerRandomAction();
		}
	}

	/// <summary>
	/// 停止摄像(功能)
	/// </summary>
	public void Stop()
	{	
		cmr3d.enabled = false;
		model = null;
		trigger = false;
		flagAvailableDragBegin = false;
	}

	/// <summary>
	/// 启动摄像(功能)，同时跟随选中的3D模型移动
	/// </summary>
	public void Start111(Transform modelTrans)
	{
		model = modelTrans;

        if (!cmr3d.enabled)
            cmr3d.enabled = true;

        trigger = true;

		// The slot's screen point under the 2D camera becomes a world point of the 3D camera at
		// depth zViewpointAxis, so the model lines up with the slot on screen.
		Vector3 point = cmr2d.WorldToScreenPoint(slotTrans.position);
		Vector3 worldPos = cmr3d.ScreenToWorldPoint(new Vector3(point.x, point.y, zViewpointAxis));
		model.position = worldPos;
	}

	public void SetModelRotation(Vector3 rotation)
	{
		if (model)
		{
			model.eulerAngles = rotation;
		}
	}

	/// <summary>
	/// 启动摄像(功能)
	/// </summary>
	public void Star3D(Transform modelTrans)
	{
		model = modelTrans;

		if (!cmr3d.enabled)
			cmr3d.enabled = true;

		if (model)
		{
			model.Visible(true);
		}
	}
	
	void Update () {
		
	}
}
