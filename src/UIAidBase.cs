/*
 * Hanging a canvas or setting a depth switches the aid camera on, and Clear switches it off.
 * HangCanvas reparents the canvas under hang unless the canvas's own transform is hang; in that
 * case it is moved last among its siblings.
 */
using UnityEngine;

public class UIAidBase : MonoBehaviour {
	public Transform hang;
	public Camera aidCmr;

	public void SetAidCmrDepth(float depth) {
		if (!aidCmr.enabled) {
			aidCmr.enabled = true;
		}
		if (aidCmr.depth != depth) {
			aidCmr.depth = depth;
		}
	}

	void Awake() {
		uGUIPlayTool.UIParentMultiRes(hang as RectTransform);
	}

	public void Clear () {
		if (aidCmr.enabled) {
			aidCmr.enabled = false;
		}
	}

	public void HangCanvas(Canvas cav) {
		if (!aidCmr.enabled) {
			aidCmr.enabled = true;
		}
		if (cav.transform != hang) {
			uGUIPlayTool.SetUIPrefabParentFrame(cav.transform, hang);
		}
		else {
			cav.transform.SetAsLastSibling();
		}
	}
}
