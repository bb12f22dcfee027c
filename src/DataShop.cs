using System;
using System.Security;

/// <summary>
/// Mall goods: what is sold and its configured price. Server data adds limits and discounts.
/// </summary>
public class DataShop
{
    public int shopId;
    public string shopName;
    public string shopItem;
    public string shopItemPrice;
    public int shopItemIsSpecial;
    /// <summary>The goods, from shop_item "type_id_num".</summary>
    public RewardItem rewardItem;
    public RewardLocalBase itemBase;
    /// <summary>From shop_item_price "resItemId_amount"; id is the resource item id (e.g. 1002).</summary>
    public SpawnBase priceItem;

    public void initWithXml(SecurityElement child)
    {
        shopId = int.Parse(child.Attribute("shop_id"));
        shopName = child.Attribute("shop_name");
        shopItem = child.Attribute("shop_item");
        shopItemPrice = child.Attribute("shop_item_price");
        shopItemIsSpecial = int.Parse(child.Attribute("shop_item_is_special"));
        rewardItem = ResourceManager.GetRewardFormatItemSimple(shopItem);
        itemBase = ResourceManager.PackRewardBasePara(rewardItem);
        priceItem = new SpawnBase(shopItemPrice);
    }
}
