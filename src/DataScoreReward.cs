using System;
using System.Security;

/// <summary>
/// Score tier of a treasure (or rabbit piece) run. scoreMax -1 means no upper bound.
/// </summary>
public class DataScoreReward
{
    public int scoreType;
    public int scoreMin;
    public int scoreMax;
    /// <summary>"type_id_num".</summary>
    public string scoreUiReward;

    public void initWithXml(SecurityElement child)
    {
        scoreType = int.Parse(child.Attribute("score_type"));
        scoreMin = int.Parse(child.Attribute("score_min"));
        scoreMax = int.Parse(child.Attribute("score_max"));
        scoreUiReward = child.Attribute("score_ui_reward");
    }
}
