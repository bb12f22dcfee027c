using System;
using System.Security;

/// <summary>
/// One star step of a nitro core. Rows of a core are kept in file order, so star N is the Nth row
/// of that core_id.
/// </summary>
public class DataCoreStar
{
    public int coreId;
    public int coreSkillId;
    public int coreSkillLevel;
    public int upgradeChipCount;
    public int repairCoinCost;
    /// <summary>Percent of durability one race uses, e.g. 25 is a quarter.</summary>
    public int durableCost;
    /// <summary>Display text of the bonus this star adds.</summary>
    public string attAddition;

    public void initWithXml(SecurityElement child)
    {
        coreId = int.Parse(child.Attribute("core_id"));
        coreSkillId = int.Parse(child.Attribute("core_skill_id"));
        coreSkillLevel = int.Parse(child.Attribute("core_skill_level"));
        upgradeChipCount = int.Parse(child.Attribute("upgrade_chip_count"));
        repairCoinCost = int.Parse(child.Attribute("repair_coin_cost"));
        durableCost = int.Parse(child.Attribute("durable_cost"));
        attAddition = child.Attribute("att_addition");
    }
}
