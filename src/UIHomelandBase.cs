/*
 * Front end for the homeland scene's cameras and backdrop. Awake passes hang to UIParentMultiRes,
 * finds a CameraModelFollow on the same object and hands it the 2D and forward 3D cameras. Most
 * later calls forward to that follower or to backgroundShip. Toggle3dPlatform and SetBackgroundBg
 * switch between a flat background image and a 3D platform with its own background camera. The two
 * hang methods reparent a transform under hang, or move it to the front if hang is already its
 * parent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIHomelandBase : MonoBehaviour {

	public RectTransform hang;
	public Camera cmr3DForward;
	public Camera cmr2D;
	public GameObject buildingTip;
	private CameraModelFollow followTarget;
	public MainShip backgroundShip;
	public GameObject backgroudCmr;
	public Image backgroudBg;
	public Image platformBg;

	private SmoothFollowInteract mCmr3dInteract;

	public List<Vector2> backToBgList = new List<Vector2>();
	void Awake() {
		uGUIPlayTool.UIParentMultiRes(hang);
		mCmr3dInteract = GetComponentInChildren<SmoothFollowInteract>();
		// Only this wiring checks for a missing follower. SetCmrTarget, SetModelRotate,
		// SetSlotTrans, StopCmr and StopRabbitRotate use followTarget directly, so they need a
		// CameraModelFollow on this GameObject.
		followTarget = GetComponent<CameraModelFollow>();
		if(followTarget){
			followTarget.cmr2d = cmr2D;
			followTarget.cmr3d = cmr3DForward;
		}
		if(buildingTip){
			buildingTip.SetActive(false);
		}
		// An empty inspector list leaves GameManager.backToBgList as it was rather than clearing
		// it.
		if(backToBgList.Count != 0) {
			GameManager.backToBgList = backToBgList;
		}
	}

	public void RestRabbitPos()
	{
		backgroundShip.SetAv();
	}

	public void OpenMainShip(bool isOpen)
	{
		backgroundShip.Visible(isOpen);
	}

	public void ShowBackgroundCmr(bool show) {
		backgroudCmr.Visible(show);
	}

	public void SetBackgroundBg(Sprite img) {
		backgroudBg.Visible();
		platformBg.Visible(false);
		backgroudBg.overrideSprite = img;
	}
	
	public void HangTarget(Transform target){
		if(target.parent != hang){
			uGUIPlayTool.SetRectParentFrame(target,hang);
		}
		else{
			target.SetAsLastSibling();
		}
	}

	/// <summary>
	/// A true status shows the background camera and platform and hides the flat image; false does
	/// the reverse. The table is the platform image's first child, so platformBg needs at least one
	/// child.
	/// </summary>
	public void Toggle3dPlatform(bool status,bool showTable){
		ShowBackgroundCmr(status);
		backgroudBg.Visible(!status);
		platformBg.Visible(status);
		Transform table = platformBg.transform.GetChild(0);
		table.Visible(showTable);
	}
	
	public void HangTargetInQueue(Transform target){
		if(target.parent != hang){
			uGUIPlayTool.SetUIPrefabParentFrame(target,hang);
		}
		else{
			target.SetAsLastSibling();
		}
	}
	
	public void SetCmrTarget(Transform targetModel,bool is3D = false)
	{
		if (is3D) {
			followTarget.Star3D(targetModel);
			return;
		}
		followTarget.Start111(targetModel);
	}

	public void SetModelRotate(Vector3 quaternion){
		followTarget.SetModelRotation(quaternion);
	}
	
	/// <summary>
	/// Besides handing the slot and its z value to the follower, this sets the forward 3D camera's
	/// depth, to 3 unless another value is given.
	/// </summary>
	public void SetSlotTrans(Transform targetSlot,float zAxis,int depth = 3){
		followTarget.slotTrans = targetSlot;
		followTarget.zViewpointAxis = zAxis;
		cmr3DForward.depth = depth;
	}
	
	public void StopCmr(){
		followTarget.Stop();
		ModelObjectLoader.Instance.InactiveModels();
	}
	
	public void OpenCmr(){
		cmr2D.enabled = true;
		cmr3DForward.enabled = true;
	}
	
	public void Close3DCam(){
		cmr3DForward.enabled = false;
	}

	/// <summary>
	/// 角度转正
	/// </summary>
	/// <param name="ani">If set to <c>true</c> the angle chages with ingerchange.</param>
	public void RestMainShipCmr(bool ani)
	{
		// Only a true argument reaches the ship, so RestCmr is always called with true and false
		// does nothing.
		if (ani) {
			backgroundShip.RestCmr(ani);
		}
	}

	public void ShipRotation(bool start)
	{
		if(backgroundShip){
			backgroundShip.AxisRotationOn(start);
		}
	}
	
	public void ShipEnable(){
		if(backgroundShip){
			backgroundShip.PopBackOnEnable();
		}
	}
	
	public void StopRabbitRotate()
	{
		followTarget.Stop();
	}

	public void SetCmr3DMessage(string func)
	{
		cmr3DForward.SendMessage(func);
	}
	
	public void PlayTextFade(int id)
	{
	}
	
	public void OnFingerSelect(bool isShow)
	{
	}
}
