using System;
using System.Collections.Generic;
using System.Security;

/// <summary>
/// Equipment definition with its chip (fragment) needs and base attributes.
/// </summary>
public class DataEquipBase
{
    public int equipId;
    public string equipName;
    public string equipDes;
    public int equipQuality;
    public int equipChipId;
    public int equipChipCount;
    /// <summary>Most universal chips that may stand in for this equipment's own chips.</summary>
    public int equipUniversalChipCount;
    public string equipAttribute;
    public List<AttributeReveal> attributeList = new List<AttributeReveal>();

    public void initWithXml(SecurityElement child)
    {
        equipId = int.Parse(child.Attribute("equip_id"));
        equipName = child.Attribute("equip_name");
        equipDes = child.Attribute("equip_des");
        equipQuality = int.Parse(child.Attribute("equip_quality"));
        equipChipId = int.Parse(child.Attribute("equip_chip_id"));
        equipChipCount = int.Parse(child.Attribute("equip_chip_count"));
        equipUniversalChipCount = int.Parse(child.Attribute("equip_universal_chip_count"));
        equipAttribute = child.Attribute("equip_attribute");
    }

    /// <summary>
    /// Builds the derived attribute list from equip_attribute ("attrId_value" pairs joined by
    /// commas, like avat_attribute). Rebuilt from scratch, so calling it again does not duplicate.
    /// </summary>
    public void InitSubXml()
    {
        attributeList.Clear();
        if (string.IsNullOrEmpty(equipAttribute))
            return;
        foreach (string item in equipAttribute.Split(','))
        {
            string[] attrInfos = item.Split('_');
            attributeList.Add(new AttributeReveal(int.Parse(attrInfos[0]), int.Parse(attrInfos[1])));
        }
    }
}
