/*
 * Holds one target definition from XML: its id, three description strings, a show_progress integer
 * and an icon id. DeepClone copies each of the six properties into a new instance.
 */
using System;
using System.Security;

public class DataTarget
{
    public int targetId { get; set; }
    public string targetDes { get; set; }
    public string targetDesRace { get; set; }
    public string targetValueDescRace { get; set; }
    public int showProgress { get; set; }
    public int targetIcon { get; set; }

    public void initWithXml(SecurityElement child)
    {
        // The id, show_progress and icon attributes must parse as integers. The three description
        // strings are stored as given, and a missing one is stored as null.
        this.targetId = int.Parse(child.Attribute("target_id"));
        this.targetDes = child.Attribute("target_des");
        this.targetDesRace = child.Attribute("target_des_race");
        this.targetValueDescRace = child.Attribute("target_value_desc_race");
        this.showProgress = int.Parse(child.Attribute("show_progress"));
        this.targetIcon = int.Parse(child.Attribute("target_icon"));
    }

    public static DataTarget DeepClone(DataTarget srcData)
    {
        return new DataTarget
        {
            targetId = srcData.targetId,
            targetDes = srcData.targetDes,
            targetDesRace = srcData.targetDesRace,
            targetValueDescRace = srcData.targetValueDescRace,
            showProgress = srcData.showProgress,
            targetIcon = srcData.targetIcon,
        };
    }
}
