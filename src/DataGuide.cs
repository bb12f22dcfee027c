/*
 * Fills one guide step from an XML element. Each numeric attribute goes through int.Parse, so a
 * missing one throws, and the display text is looked up once at load.
 */
using System;
using System.Security;

/// <summary>
/// In-race guide step shown by GuideManager. The int fields hold GuideManager's enum numbers.
/// </summary>
public class DataGuide
{
    public int guideId;
    public string guideDesc;
    /// <summary>Text looked up from guide_desc; empty when there is none.</summary>
    public string realGuideDesc;
    public int unlockBtnType;
    public int pauseType;
    public int fingerType;
    public int fingerPosType;
    public int showFinger;
    public int highlightObs;
    public int highlightNitroSlide;
    public int highlightQte;
    public int curveAct;

    public void initWithXml(SecurityElement child)
    {
        guideId = int.Parse(child.Attribute("guide_id"));
        guideDesc = child.Attribute("guide_desc");
        // The lookup runs only when guide_desc has text, so ConfigDataModel's words must already
        // be loaded before guides with text are parsed.
        realGuideDesc = string.IsNullOrEmpty(guideDesc)
            ? string.Empty
            : ConfigDataModel.getInstance().GetBpWordById(guideDesc);
        unlockBtnType = int.Parse(child.Attribute("unlock_btn_type"));
        pauseType = int.Parse(child.Attribute("pause_type"));
        fingerType = int.Parse(child.Attribute("finger_type"));
        fingerPosType = int.Parse(child.Attribute("finger_pos_type"));
        showFinger = int.Parse(child.Attribute("show_finger"));
        highlightObs = int.Parse(child.Attribute("highlight_obs"));
        highlightNitroSlide = int.Parse(child.Attribute("highlight_nitro_slide"));
        highlightQte = int.Parse(child.Attribute("highlight_qte"));
        curveAct = int.Parse(child.Attribute("curve_act"));
    }
}
