/*
 * Holds one shop entry read from XML. It decodes the price string and the item reward string into
 * two SpawnBase pairs, price and goodInfo, whose ids are resource type ids mapped by
 * ResourceManager.
 */
using System;
using System.Security;

public class DataStore
{
    public SpawnBase price = new SpawnBase();
    public SpawnBase goodInfo = new SpawnBase();
    public int storeId { get; set; }
    public int storeType { get; set; }
    public string storeItem { get; set; }
    public string storeItemPrice { get; set; }
    public string storeUiIcon { get; set; }

    public void initWithXml(SecurityElement child)
    {
        this.storeId = int.Parse(child.Attribute("store_id"));
        this.storeType = int.Parse(child.Attribute("store_type"));
        this.storeItem = child.Attribute("store_item");
        this.storeItemPrice = child.Attribute("store_item_price");
        this.storeUiIcon = child.Attribute("store_ui_icon");
        // The price must have at least two underscore-separated integers. For example, "2_50"
        // yields price.id = GetResTypeId(2) and para 50.
        string[] blocksPrice = this.storeItemPrice.Split('_');
        this.price.id = ResourceManager.GetResTypeId(Int32.Parse(blocksPrice[0]));
        this.price.para = Int32.Parse(blocksPrice[1]);

        // goodInfo takes the reward's id, mapped to a resource type, and uses the reward count as
        // para.
        RewardItem rwdInfo = ResourceManager.GetRewardFormatItemSimple(this.storeItem);
        this.goodInfo.id = ResourceManager.GetResTypeId(rwdInfo.rewardId);
        this.goodInfo.para = rwdInfo.rewardNum;
    }

    public static DataStore DeepClone(DataStore srcData)
    {
        return new DataStore
        {
            storeId = srcData.storeId,
            storeType = srcData.storeType,
            storeItem = srcData.storeItem,
            storeItemPrice = srcData.storeItemPrice,
            storeUiIcon = srcData.storeUiIcon,
        };
    }

}
