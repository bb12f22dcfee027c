/*
 * Guide step that shows a configured dialog. The constructor looks up the dialog record by id,
 * OpenDialog switches the guide window to dialog mode and shows the record's language key with the
 * stored delay, and ProcessEvent runs onEventProcess when an event equal to the originating one
 * arrives.
 */
using System;
using UnityEngine;

public class DialogTutorial : ProcessEventLister
{
    private DataDialog dialogInfo;
    public Action onEventProcess;
    public RectTransform dialogRect;
	private float delayTime;

    public DialogTutorial(DalsarexEvent evt, int dialogId, float delayTime):base(evt)
    {
        this.dialogInfo = ConfigDataModel.getInstance().GetDialogInfo(dialogId);
        this.delayTime = delayTime;
    }

    public void OpenDialog()
    {
        GameManager.GuideWin.SetGuideDlgType(GuideShowType.Dialog);
		GameManager.GuideWin.SetDialog(this.dialogInfo.languageKey, this.delayTime);
    }

    public override void Destroy()
    {
        base.Destroy();
    }

    public override void ProcessEvent(DalsarexEvent evt)
    {
        if (originEvt.EventEquals(evt) && onEventProcess != null)
        {
            onEventProcess();
        }
    }
}
