using System;
using System.Security;

/// <summary>
/// A rabbit's hireable skill: which skill level it grants and what unlocks it.
/// </summary>
public class DataRabbitSkill
{
    public int rabbitSkillId;
    public int skillId;
    public int skillLevel;
    public int unlockQuality;
    public string rabbitSkillCondition;
    /// <summary>Text of the unlock condition, looked up from rabbit_skill_condition.</summary>
    public string conditonLang;

    public void initWithXml(SecurityElement child)
    {
        rabbitSkillId = int.Parse(child.Attribute("rabbit_skill_id"));
        skillId = int.Parse(child.Attribute("skill_id"));
        skillLevel = int.Parse(child.Attribute("skill_level"));
        unlockQuality = int.Parse(child.Attribute("unlock_quality"));
        rabbitSkillCondition = child.Attribute("rabbit_skill_condition");
        conditonLang = string.IsNullOrEmpty(rabbitSkillCondition)
            ? string.Empty
            : ConfigDataModel.getInstance().GetBpWordById(rabbitSkillCondition);
    }
}
