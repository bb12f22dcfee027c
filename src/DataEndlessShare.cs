using System;
using System.Security;

/// <summary>
/// Share text for an endless run: rows ascend by Distance and the last one reached applies.
/// </summary>
public class DataEndlessShare
{
    public int Distance;
    /// <summary>Percent of players this distance beats, shown in the share text.</summary>
    public int ExccedPer;
    public string TagTextId;

    public void initWithXml(SecurityElement child)
    {
        Distance = int.Parse(child.Attribute("share_distance"));
        ExccedPer = int.Parse(child.Attribute("share_exceed_per"));
        TagTextId = child.Attribute("share_tag_text");
    }
}
