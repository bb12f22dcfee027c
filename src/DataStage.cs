/*
 * Holds one stage definition read from XML and expands its obstacle template string into a
 * SpawnBase array of id/para pairs. Only initWithXml builds templateAnalysis, so it must run
 * before that array is used. DeepClone builds a new instance from the listed properties.
 */
using System;
using System.Security;

public class DataStage
{
    public int stageId { get; set; }
    public int stageStar { get; set; }
    public string stageName { get; set; }
    public string desc { get; set; }
    public int stageIcon { get; set; }
    public int stageNeedLevel { get; set; }
    public int trackLoop { get; set; }
    public string obstacleTemplate { get; set; }
    public SpawnBase[] templateAnalysis;

    public void initWithXml(SecurityElement child)
    {
        this.stageId = int.Parse(child.Attribute("stage_id"));
        this.stageStar = int.Parse(child.Attribute("stage_star"));
        this.stageName = child.Attribute("stage_name");
        this.desc = child.Attribute("desc");
        this.stageIcon = int.Parse(child.Attribute("stage_icon"));
        this.stageNeedLevel = int.Parse(child.Attribute("stage_need_level"));
        this.trackLoop = int.Parse(child.Attribute("track_loop"));
        this.obstacleTemplate = child.Attribute("obstacle_template");
        // The template is a comma-separated list of id_para tokens. For example, "5_2,7_1" yields
        // two entries: id 5 with para 2, and id 7 with para 1.
        string[] blocks = this.obstacleTemplate.Split(',');
        this.templateAnalysis = new SpawnBase[blocks.Length];
        for (int i = 0; i < blocks.Length; i++)
        {
            // Each token needs at least two underscore parts, and extra parts are ignored. A token
            // without an underscore makes singleMessage[1] throw. An empty template gives one
            // empty token, which fails to parse.
            string[] singleMessage = blocks[i].Split('_');
            this.templateAnalysis[i].id = Int32.Parse(singleMessage[0]);
            this.templateAnalysis[i].para = Int32.Parse(singleMessage[1]);
        }
    }

    public static DataStage DeepClone(DataStage srcData)
    {
        return new DataStage
        {
            stageId = srcData.stageId,
            stageStar = srcData.stageStar,
            stageName = srcData.stageName,
            desc = srcData.desc,
            stageIcon = srcData.stageIcon,
            stageNeedLevel = srcData.stageNeedLevel,
            trackLoop = srcData.trackLoop,
            obstacleTemplate = srcData.obstacleTemplate,
        };
    }
}
