/*
 * Holds a system-unlock entry from XML: a numeric system id plus the unlock condition, description
 * and title kept as raw strings. DeepClone builds a new instance from the source's id, condition
 * and description.
 */
using System;
using System.Security;

public class DataSystemUnlock
{
    public int unlockSystemId { get; set; }
    public string unlockCondition { get; set; }
    public string unlockSystemDes { get; set; }
    public string unlockSystemTitle;

    public void initWithXml(SecurityElement child)
    {
        // Only the id goes through int.Parse, so only a bad or missing unlock_system_id throws
        // here.
        this.unlockSystemId = int.Parse(child.Attribute("unlock_system_id"));
        this.unlockCondition = child.Attribute("unlock_condition");
        this.unlockSystemDes = child.Attribute("unlock_system_des");
        this.unlockSystemTitle = child.Attribute("unlock_system_title");
    }

    public static DataSystemUnlock DeepClone(DataSystemUnlock srcData)
    {
        return new DataSystemUnlock
        {
            unlockSystemId = srcData.unlockSystemId,
            unlockCondition = srcData.unlockCondition,
            unlockSystemDes = srcData.unlockSystemDes,
        };
    }
}
