/*
 * Holds one item row loaded from an XML config element and turns its comma-separated source string
 * into typed link entries when asked. initWithXml fills every property from attributes. OriginInfo
 * parses itemFrom the first time it is read and caches the result. DeepClone copies the plain
 * property values into a fresh instance whose own cache starts empty.
 */
using System;
using System.Security;

public class DataItem
{
    
    #region Properties
    public int itemId { get; set; }
    public string itemName { get; set; }
    public int itemType { get; set; }
    public string itemIcon { get; set; }
    public string itemDes { get; set; }
    public string itemFromDes { get; set; }
    public string itemFrom { get; set; }
    public int itemGoldPrice { get; set; }
    public int itemDiamondPrice { get; set; }
    public int itemEffectId { get; set; }
    public int itemAddNum { get; set; }
    #endregion

    /// <summary>
    /// Cache for OriginInfo, where null means not parsed yet. Nothing resets it, so after the first
    /// read it keeps reflecting the itemFrom value it was built from.
    /// </summary>
    private ItemOriginArgInfo[] originInfo; 

    #region Methods

    public DataItem ()
    {
        
    }

    public ItemOriginArgInfo[] OriginInfo
    {
        get 
        {
            // Parsing runs once per instance. A null or empty itemFrom caches a zero-length array,
            // so later reads skip the work too.
            if(originInfo == null)
            {
                if(string.IsNullOrEmpty(itemFrom))
                {
                    originInfo = new ItemOriginArgInfo[0];
                }
                else 
                {
                    // itemFrom is a comma-separated list of underscore-separated entries whose
                    // first part is the link type; for example, two comma-separated entries give a
                    // two-element array.
                    string[] sr = itemFrom.Split(',');
                    originInfo = new ItemOriginArgInfo[sr.Length];
                    for (int i = 0; i < sr.Length; i++) 
                    {
                        string[] sr2 = sr[i].Split('_');
                        originInfo[i].originType = (UISystemLinkType)int.Parse(sr2[0]);
                        // Level and Mall entries carry two numeric arguments, so an entry with
                        // parts T_3_4 gets arg1 3 and arg2 4. The two piece types carry one
                        // argument, and any other type keeps its arguments at their defaults.
                        if(originInfo[i].originType == UISystemLinkType.Level
                           || originInfo[i].originType == UISystemLinkType.Mall)
                        {
                            originInfo[i].arg1 = int.Parse(sr2[1]);
                            originInfo[i].arg2 = int.Parse(sr2[2]);
                        }
                        else if(originInfo[i].originType == UISystemLinkType.DalsarexPieces || originInfo[i].originType == UISystemLinkType.XiaoHuaPieces)
                        {
                            originInfo[i].arg1 = int.Parse(sr2[1]);
                        }
                    }
                }
            }
            return originInfo; 
        }
    }

    public void initWithXml(SecurityElement child)
    {
        // int.Parse throws if a numeric attribute is missing or not an integer, so every numeric
        // column must be present on the element.
        itemId = int.Parse(child.Attribute("item_id"));
        itemName = child.Attribute("item_name");
        itemType = int.Parse(child.Attribute("item_type"));
        itemIcon = child.Attribute("item_icon");
        itemDes = child.Attribute("item_des");
        itemFromDes = child.Attribute("item_from_des");
        itemFrom = child.Attribute("item_from");
        itemGoldPrice = int.Parse(child.Attribute("item_gold_price"));
        itemDiamondPrice = int.Parse(child.Attribute("item_diamond_price"));
        itemEffectId = int.Parse(child.Attribute("item_effect_id"));
        itemAddNum = int.Parse(child.Attribute("item_add_num"));
    }

    /// <summary>
    /// Copies the eleven properties only. originInfo is left null on the clone, so the clone's
    /// OriginInfo is parsed again from the copied itemFrom.
    /// </summary>
    public static DataItem DeepClone(DataItem srcData)
    {
        DataItem cloneData = new DataItem()
        {
            itemId = srcData.itemId,
            itemName = srcData.itemName,
            itemType = srcData.itemType,
            itemIcon = srcData.itemIcon,
            itemDes = srcData.itemDes,
            itemFromDes = srcData.itemFromDes,
            itemFrom = srcData.itemFrom,
            itemGoldPrice = srcData.itemGoldPrice,
            itemDiamondPrice = srcData.itemDiamondPrice,
            itemEffectId = srcData.itemEffectId,
            itemAddNum = srcData.itemAddNum
        };
        return cloneData;
    }

    #endregion
}
