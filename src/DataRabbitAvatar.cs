/*
 * Holds one rabbit avatar row from XML and derives its purchase price item and attribute list.
 * initWithXml reads every attribute and converts afterunlockPrice into avPriceItem through
 * ResourceManager.GetResTypeId. It then parses avatAttribute into AttributeReveal entries.
 * DeepClone copies the attribute-backed properties only.
 */
using System;
using System.Collections.Generic;
using System.Security;

public class DataRabbitAvatar
{
    #region Properties
    public int avatId { get; set; }
    public int avatType { get; set; }
    public int rabbitId { get; set; }
    public int avatQuality { get; set; }
    public string avatName { get; set; }
    public string avatDes { get; set; }
    public string avatIcon { get; set; }
    public int avatDuration { get; set; }
    public string modelPath { get; set; }
    public string unlockCondition { get; set; }
    public string beforeunlockPrice { get; set; }
    public string afterunlockPrice { get; set; }
    public string avatAttribute { get; set; }
    public int avatSkill { get; set; }
    public int unlockTicketPrice { get; set; }
    public string convertPrice { get; set; }
    public int avartIsShow { get; set; }
    public string avatShowName { get; set; }
    #endregion
    /// <summary>
    /// The price after unlock, stored as resource id and amount. It stays a fresh default SpawnBase
    /// when afterunlockPrice is empty.
    /// </summary>
    public SpawnBase avPriceItem = new SpawnBase();
    public List<AttributeReveal> attributeList = new List<AttributeReveal>();
    public bool HaveSkill
    {
        get
        {
            // Any positive skill id counts; 0 or a negative value means no skill.
            return avatSkill > 0;
        }
    }
    #region Methods

    public void initWithXml(SecurityElement child)
    {
        avatId = int.Parse(child.Attribute("avat_id"));
        avatType = int.Parse(child.Attribute("avat_type"));
        rabbitId = int.Parse(child.Attribute("rabbit_id"));
        avatQuality = int.Parse(child.Attribute("avat_quality"));
        avatName = child.Attribute("avat_name");
        avatDes = child.Attribute("avat_des");
        avatIcon = child.Attribute("avat_icon");
        avatDuration = int.Parse(child.Attribute("avat_duration"));
        modelPath = child.Attribute("model_path");
        unlockCondition = child.Attribute("unlock_condition");
        beforeunlockPrice = child.Attribute("beforeunlock_price");
        afterunlockPrice = child.Attribute("afterunlock_price");
        avatAttribute = child.Attribute("avat_attribute");
        avatSkill = int.Parse(child.Attribute("avat_skill"));
        unlockTicketPrice = int.Parse(child.Attribute("unlock_ticket_price"));
        convertPrice = child.Attribute("convert_price");
        avartIsShow = int.Parse(child.Attribute("avart_is_show"));
        avatShowName = child.Attribute("avat_show_name");

        if (!string.IsNullOrEmpty(afterunlockPrice))
        {
            // The format is resourceType_amount, so "2_300" sets id to GetResTypeId(2) and para to
            // 300.
            string[] resStr = afterunlockPrice.Split('_');
            avPriceItem.id = ResourceManager.GetResTypeId(int.Parse(resStr[0]));
            avPriceItem.para = int.Parse(resStr[1]);
        }
        // This early return skips only the attribute parsing. Any code added after the loop would
        // also be skipped for avatars without attributes, so place such code above this point.
        if (string.IsNullOrEmpty(avatAttribute))
            return;
        // The value holds comma-separated attrId_value pairs, so "1_50,3_20" adds two
        // AttributeReveal entries built from (1,50) and (3,20).
        string[] strs = avatAttribute.Split(',');
        foreach (var item in strs)
        {
            string[] attrInfos = item.Split('_');
            AttributeReveal attrR = new AttributeReveal(int.Parse(attrInfos[0]), int.Parse(attrInfos[1]));
            attributeList.Add(attrR);
        }
    }

    /// <summary>
    /// avPriceItem and attributeList are not rebuilt, so the clone has a default price item and an
    /// empty attribute list.
    /// </summary>
    public static DataRabbitAvatar DeepClone(DataRabbitAvatar srcData)
    {
        DataRabbitAvatar cloneData = new DataRabbitAvatar()
        {
            avatId = srcData.avatId,
            avatType = srcData.avatType,
            rabbitId = srcData.rabbitId,
            avatQuality = srcData.avatQuality,
            avatName = srcData.avatName,
            avatDes = srcData.avatDes,
            avatIcon = srcData.avatIcon,
            avatDuration = srcData.avatDuration,
            modelPath = srcData.modelPath,
            unlockCondition = srcData.unlockCondition,
            beforeunlockPrice = srcData.beforeunlockPrice,
            afterunlockPrice = srcData.afterunlockPrice,
            avatAttribute = srcData.avatAttribute,
            avatSkill = srcData.avatSkill,
            unlockTicketPrice = srcData.unlockTicketPrice,
            convertPrice = srcData.convertPrice,
            avartIsShow = srcData.avartIsShow,
            avatShowName = srcData.avatShowName
        };
        return cloneData;
    }

    #endregion
}
