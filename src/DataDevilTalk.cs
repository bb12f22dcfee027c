using System;
using System.Collections.Generic;
using System.Security;

/// <summary>
/// Boss bubble conversation. talkType is a DevilTalkType number; levelId matters for type 3.
/// </summary>
public class DataDevilTalk
{
    public int talkType;
    public int levelId;
    /// <summary>Lines "talker^bubbleType^langId", from talk_list joined by commas.</summary>
    public List<string> talkList = new List<string>();

    public void initWithXml(SecurityElement child)
    {
        talkType = int.Parse(child.Attribute("talk_type"));
        levelId = int.Parse(child.Attribute("level_id"));
        talkList.Clear();
        string talks = child.Attribute("talk_list");
        if (!string.IsNullOrEmpty(talks))
        {
            talkList.AddRange(talks.Split(','));
        }
    }
}
