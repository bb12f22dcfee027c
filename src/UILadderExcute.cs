/*
 * On render, stops the homeland camera, disables metalCmr and opens the module indexed by para.
 * Module 0 opens when para is null; otherwise para must be a boxed int.
 */
using UnityEngine;

public class UILadderExcute : UIScriptBase {

	public Camera metalCmr;
	
	protected override void ImplentOnRender ()
	{
		GameHomeland.Ghl.StopCmr();
		metalCmr.enabled = false;
		base.ImplentOnRender ();
		if(para == null){
			OnModuleToggle(0,false);
		}
		else{
			OnModuleToggle( (int) para,false);
		}
	}

	protected override void CloseOnRender ()
	{
		base.CloseOnRender ();
		metalCmr.enabled = false;
	}
}
