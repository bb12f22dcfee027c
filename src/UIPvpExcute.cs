/*
 * Calls Ghl.StopCmr before base rendering. It then passes para cast to int, or 0 when para is
 * null, to OnModuleToggle with false.
 */
using static GameHomeland;
using UnityEngine;

public class UIPvpExcute : UIScriptBase {

	protected override void ImplentOnRender()
	{
        Ghl.StopCmr();
        base.ImplentOnRender();
		if(para == null)
		{
			OnModuleToggle(0, false);
		}else
		{
			OnModuleToggle((int)para, false);
		}
	}
}
