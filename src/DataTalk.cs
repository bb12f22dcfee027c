/*
 * Holds one dialogue line from XML. It is tied to a level id and has integers for show type,
 * position, character picture and expression, plus the text itself. DeepClone copies all seven
 * properties into a new instance.
 */
using System;
using System.Security;

public class DataTalk
{
    public int talkId { get; set; }
    public int levelId { get; set; }
    public int showType { get; set; }
    public int showPos { get; set; }
    public int talkRabbitPic { get; set; }
    public int talkRabbitEm { get; set; }
    public string talkContent { get; set; }

    public void initWithXml(SecurityElement child)
    {
        // Six attributes go through int.Parse, so any missing or non-numeric one throws before
        // talkContent is set.
        this.talkId = int.Parse(child.Attribute("talk_id"));
        this.levelId = int.Parse(child.Attribute("level_id"));
        this.showType = int.Parse(child.Attribute("show_type"));
        this.showPos = int.Parse(child.Attribute("show_pos"));
        this.talkRabbitPic = int.Parse(child.Attribute("talk_rabbit_pic"));
        this.talkRabbitEm = int.Parse(child.Attribute("talk_rabbit_em"));
        this.talkContent = child.Attribute("talk_content");
    }


    public static DataTalk DeepClone(DataTalk srcData)
    {
        return new DataTalk
        {
            talkId = srcData.talkId,
            levelId = srcData.levelId,
            showType = srcData.showType,
            showPos = srcData.showPos,
            talkRabbitPic = srcData.talkRabbitPic,
            talkRabbitEm = srcData.talkRabbitEm,
            talkContent = srcData.talkContent,
        };
    }
}
