/*
 * Popup container with four hang points, back and forward buttons with tips, and a background.
 * Awake prepares each hang with UIParentMultiRes and hides bg during fights. Every later
 * background change goes through BgVis, which keeps bg off in fight state whatever value it is
 * given. Close hides all buttons and tips and sets the background. The show methods build on Close
 * or place the back tip at one of three position markers.
 */
using UnityEngine;

public class UIPopBase : MonoBehaviour
{
	public enum TipPosition {left,right,bottom}
	
	public Transform hang;
	public Transform hang2;
	public Transform hang3;
	public Transform hang4;
	
	public Transform BackBtn;
	public Transform BackTip;
	public Transform ForwardBtn;
	public Transform ForwardTip;
	public GameObject bg;

	public Transform PosLeft;
	public Transform PosRight;
	public Transform PosBotton;

	Camera cmr;
	float defaultDepth = 5;
	void Awake(){
		uGUIPlayTool.UIParentMultiRes(hang as RectTransform);
		uGUIPlayTool.UIParentMultiRes(hang2 as RectTransform);
		uGUIPlayTool.UIParentMultiRes(hang3 as RectTransform);
		uGUIPlayTool.UIParentMultiRes(hang4 as RectTransform);
		if (GameManager.CurrState == GameStateType.GameFight) {
			bg.SetActive(false);
		}
	}
	
	public void HangTargetInQueue(Transform target)
	{
		if (target.parent != hang) {
			uGUIPlayTool.SetUIPrefabParentFrame (target, hang);
		} else {
			target.SetAsLastSibling();
		}
	}
	
	public void HangTarget(Transform target)
	{
		if (target.parent != hang) {
			uGUIPlayTool.SetRectParentFrame (target, hang);
		} else {
			target.SetAsLastSibling();
		}
	}

	public Camera Cmr{
		get{
			if(cmr == null){
				cmr = GetComponentInChildren<Camera>();
			}
			return cmr;
		}
	}
	
	public void SetCmrDepth(int depth)
	{
		// defaultDepth is read from the camera only when this call is the first to look the camera
		// up. If Cmr was read earlier, defaultDepth keeps its initial 5 for SetCmrDefault.
		if ( cmr == null) {
			cmr = GetComponentInChildren<Camera>();
			defaultDepth = cmr.depth;
		}
		cmr.depth = depth;
	}
	
	public void SetCmrDefault()
	{
		if(cmr){
			cmr.depth = defaultDepth;
		}
	}
	
	public void ShowBackBtn(){
		showBackBtnFunc(BackBtn);
	}
	
	public void ShowForwardBackBtn(){
		showBackBtnFunc(ForwardBtn);
	}
	
	void showBackBtnFunc(Transform btn){
		// Close(true) first hides every button and tip and requests the background, so only the
		// chosen button ends up visible.
		Close(true);
		btn.Visible();
		if(btn){
			btn.SendMessage("SetToEffect",0.2f);
		}
	}
	
	public void ShowBackTipAndBtn(TipPosition pos){
		BackBtn.Visible();
		BackTip.Visible();
		BackTip.localPosition = GetTipPos(pos);
	}

	public void ShowBackTip(Vector3 position)
	{
		BackBtn.Visible(false);
		BackTip.Visible();
		BackTip.transform.localPosition = position;
		BgVis = true;
	}

	bool BgVis{
		set{
			if(GameManager.CurrState == GameStateType.GameFight)
				bg.SetActive(false);
			else{
				bg.SetActive(value);
			}
		}
	}
	
	public void ShowBg(bool vis){
		BgVis = vis;
	}
	
	public void ShowBackTip(TipPosition posType){
		Vector3 pos = GetTipPos(posType);
		ShowBackTip(pos);
	}
	
	Vector3 GetTipPos(TipPosition posType){
		switch(posType){
		case TipPosition.left:return PosLeft.localPosition;
		case TipPosition.right:return PosRight.localPosition;
		case TipPosition.bottom:return PosBotton.localPosition;
		// Any other value falls back to the bottom marker.
		default: return PosBotton.localPosition;
		}
	}
	
	public void Close(bool bgOpen = false){
		ForwardBtn.Visible(false);
		ForwardTip.Visible(false);
		BackBtn.Visible(false);
		BackTip.Visible(false);
		BgVis = bgOpen;
	}
}
