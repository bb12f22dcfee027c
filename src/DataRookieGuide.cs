using System;
using System.Security;

/// <summary>
/// One step of a menu tutorial: where it sits in its group, the event that completes it and how
/// it is shown.
/// </summary>
public class DataRookieGuide
{
    public int guideId;
    /// <summary>From guide_classify "group_element_part".</summary>
    public GuideClassifyItem classifyItem;
    /// <summary>"eventType_arg_arg...", see GuideEventPacker.PackEvent.</summary>
    public string guideEvent;
    /// <summary>GuideShowType number.</summary>
    public int guideShowtype;
    public int guideDlgId;
    public float buttonDelay;
    /// <summary>UIRootType number of the window holding the arrow target.</summary>
    public int guideUiRoot;
    public string guideUiModule;
    public string guideUiWidget;

    /// <summary>A new event for this step each call, so callers never share argument objects.</summary>
    public DalsarexEvent GetGuideEvent()
    {
        return GuideEventPacker.PackEvent(guideEvent);
    }

    public void initWithXml(SecurityElement child)
    {
        guideId = int.Parse(child.Attribute("guide_id"));
        classifyItem = new GuideClassifyItem(child.Attribute("guide_classify"));
        guideEvent = child.Attribute("guide_event");
        guideShowtype = int.Parse(child.Attribute("guide_showtype"));
        guideDlgId = int.Parse(child.Attribute("guide_dlg_id"));
        buttonDelay = float.Parse(child.Attribute("button_delay"));
        guideUiRoot = int.Parse(child.Attribute("guide_ui_root"));
        guideUiModule = child.Attribute("guide_ui_module");
        guideUiWidget = child.Attribute("guide_ui_widget");
    }
}
