using System;
using System.Collections.Generic;
using System.Security;

/// <summary>
/// One level of a skill: texts, trigger and effects. Keyed by skillId and skillLevel together.
/// </summary>
public class DataSkill
{
    public int skillId;
    public int skillLevel;
    public string skillName;
    public string skillDesc;
    public string skillIcon;
    /// <summary>SkillTriggerType number, kept as text.</summary>
    public string triggerType;
    public string triggerValue;
    /// <summary>Raw effect_value; used whole for a single non-buff effect.</summary>
    public string effectValue;
    /// <summary>SkillEffectType numbers, from effect_type "1,2".</summary>
    public List<int> effectTypeList = new List<int>();
    /// <summary>effect_value split on commas, one entry per effect type (buff ids joined by '*').</summary>
    public List<string> effectValueList = new List<string>();
    public int fxType;
    public string fxPrefab;

    public void initWithXml(SecurityElement child)
    {
        skillId = int.Parse(child.Attribute("skill_id"));
        skillLevel = int.Parse(child.Attribute("skill_level"));
        skillName = child.Attribute("skill_name");
        skillDesc = child.Attribute("skill_desc");
        skillIcon = child.Attribute("skill_icon");
        triggerType = child.Attribute("trigger_type");
        triggerValue = child.Attribute("trigger_value");
        effectValue = child.Attribute("effect_value");
        fxType = int.Parse(child.Attribute("fx_type"));
        fxPrefab = child.Attribute("fx_prefab");

        effectTypeList.Clear();
        effectValueList.Clear();
        string effectType = child.Attribute("effect_type");
        if (!string.IsNullOrEmpty(effectType))
        {
            foreach (string item in effectType.Split(','))
            {
                effectTypeList.Add(int.Parse(item));
            }
        }
        if (!string.IsNullOrEmpty(effectValue))
        {
            effectValueList.AddRange(effectValue.Split(','));
        }
    }
}
