/*
 * Holds one level region row read from XML attributes, with a DeepClone that copies every value.
 * It keeps no derived state, so a clone is a full copy.
 */
using System;
using System.Security;

public class DataLevelRegion
{
    #region Properties
    public int regionId { get; set; }
    public int regionX { get; set; }
    public int regionY { get; set; }
    public int regionLevelIdStart { get; set; }
    public int regionFriendStar { get; set; }
    public int regionLevelStar { get; set; }
    public string regionDesc { get; set; }
    /// <summary>
    /// A public field rather than a property, but it is loaded and cloned the same way as the
    /// properties above.
    /// </summary>
    public int regionNext;
    #endregion
    #region Methods

    /// <summary>
    /// Every numeric attribute is required: int.Parse throws if one is missing or not an integer,
    /// and parsing stops at the first bad value.
    /// </summary>
    public void initWithXml(SecurityElement child)
    {
        regionId = int.Parse(child.Attribute("region_id"));
        regionX = int.Parse(child.Attribute("region_X"));
        regionY = int.Parse(child.Attribute("region_Y"));
        regionLevelIdStart = int.Parse(child.Attribute("region_level_id_start"));
        regionFriendStar = int.Parse(child.Attribute("region_friend_star"));
        regionLevelStar = int.Parse(child.Attribute("region_level_star"));
        regionDesc = child.Attribute("region_desc");
        regionNext = int.Parse(child.Attribute("region_next"));
    }

    public static DataLevelRegion DeepClone(DataLevelRegion srcData)
    {
        DataLevelRegion cloneData = new DataLevelRegion()
        {
            regionId = srcData.regionId,
            regionX = srcData.regionX,
            regionY = srcData.regionY,
            regionLevelIdStart = srcData.regionLevelIdStart,
            regionFriendStar = srcData.regionFriendStar,
            regionLevelStar = srcData.regionLevelStar,
            regionDesc = srcData.regionDesc,
            regionNext = srcData.regionNext
        };
        return cloneData;
    }

    #endregion
}
