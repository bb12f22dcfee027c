/*
 * Guide step that points an arrow at a UI widget and then waits for the configured guide event.
 * FindWidget sets a flag and asks the background, top bar or current canvas manager, or the main
 * 3D scene, to locate the widget named in the guide data. When a SetGuideArrowWidget event arrives
 * while the flag is set, ProcessEvent places the arrow on the returned transform and clears the
 * flag. Otherwise, an event equal to the originating one invokes onEventProcess. Destroy hides the
 * arrow.
 */
using System;
using UnityEngine;

public class ButtonEvtCallTutorial:ProcessEventLister
{
	/// <summary>
	/// True from FindWidget until the first SetGuideArrowWidget event is handled, so only that
	/// first reply moves the arrow.
	/// </summary>
	private bool mTryFindArrow;
	private UIRootType rootType;
	private string modulePath;
	private string widgetPath;
	public Action onEventProcess;

	public ButtonEvtCallTutorial(DataRookieGuide guideInfo):base(guideInfo.GetGuideEvent())
	{
		rootType            = (UIRootType)guideInfo.guideUiRoot;
		modulePath          = guideInfo.guideUiModule;
		widgetPath          = guideInfo.guideUiWidget;
	}

    

	public void FindWidget()
	{
		mTryFindArrow = true;
		// With no current canvas open, the background manager is used whatever rootType says.
		if(LuaCavManager.Current == null)
		{
            LuaCavManager.BG.FindWidget(modulePath, widgetPath);
		}
		else
		{
			if(rootType == UIRootType.Backgroud)
			{
                LuaCavManager.BG.FindWidget(modulePath, widgetPath);
			}
			else if(rootType == UIRootType.TopBar)
			{
				LuaCavManager.TopBar.FindWidget(modulePath, widgetPath);
			}
			else if(modulePath == "Level3d")
			{
                // For the Level3d module, widgetPath holds an integer level point id; a
                // non-numeric value makes int.Parse throw.
                MainScene.getInstance().HighlightLevelPoint(int.Parse(widgetPath));
			}
			else
			{
				LuaCavManager.CanvasExtract pres = LuaCavManager.Current;
                pres.FindCanvasWidget(modulePath, widgetPath);
			}
		}
	}

	private void SetArrowDialog(Transform widget)
	{
		GameManager.GuideWin.SetGuideDlgType(GuideShowType.ShowArrow);
		if(modulePath == "Level3d")
		{
			// set the positon of 3d elements
			GameManager.GuideWin.LocateArrow3D(widget);
		}
		else
		{
			GameManager.GuideWin.LocateArrow(widget);
		}
	}

	public override void Destroy()
	{
		base.Destroy();
        GameManager.GuideWin.DisappearArrow();
	}

	public override void ProcessEvent(DalsarexEvent evt)
	{
		//处理调用事件的响应
		if(evt.eventType == DalsarexEventType.SetGuideArrowWidget && mTryFindArrow)
		{
			SetGuideArrowWidgetAgrs para = (SetGuideArrowWidgetAgrs)evt.args;
            SetArrowDialog(para.widget);
            mTryFindArrow = false;
        }
		else if(originEvt.EventEquals(evt) && onEventProcess != null)
		{
			onEventProcess();
		}
	}
}
