/*
 * Holds one VIP tier read from XML. Most fields are integer limits and bonuses, the flags are true
 * when their attribute equals "1", and ShipName is resolved through the word lookup in
 * ConfigDataModel.
 */
using System.Security;
public class DataVip
{
    public int ShipId;
    public string ShipName;
    public int LevelRestNumMax;
    public bool IsOpen5Sweep;
    //x10表示倍数
    public int RaceItemSale;
    public bool IsEndlessDayFirstRecoverFree;
    public int EndlessRecoverNumAdd;
    public int CoreDurableAdd;
    public int CoreEnergyAdd;
    public int Cost;
    public string ColorKey;
    public int ShipDurationDays;


    public string Tip;
    public string Content;

    /// <summary>
    /// Turns the x10 value into a multiplier. RaceItemSale 8 gives 0.8 and 15 gives 1.5, while zero
    /// or any negative value falls back to 1.
    /// </summary>
    public float RaceItemSaleFloat
    {
        get
        {
            if (this.RaceItemSale <= 0)
                return 1;
            else
                return 1.0f * this.RaceItemSale / 10;
        }
    }



    public void initWithXml(SecurityElement child)
    {
        ShipId = int.Parse(child.Attribute("ship_id"));
        ShipName = ConfigDataModel.getInstance().GetBpWordById(child.Attribute("ship_name"));
        LevelRestNumMax = int.Parse(child.Attribute("ship_level_reset_num"));
        // These flags compare the raw attribute text with "1". Any other value, or a missing
        // attribute, gives false.
        IsOpen5Sweep = child.Attribute("travel_id") == "1";
        RaceItemSale = int.Parse(child.Attribute("ship_item_sale"));
        IsEndlessDayFirstRecoverFree = child.Attribute("ship_endless_day_first_recover") == "1";
        EndlessRecoverNumAdd = int.Parse(child.Attribute("ship_endless_recover_num_add"));
        CoreDurableAdd = int.Parse(child.Attribute("ship_core_durable_add"));
        CoreEnergyAdd = int.Parse(child.Attribute("ship_core_energy_add"));
        Cost = int.Parse(child.Attribute("ship_price"));
        ShipDurationDays = int.Parse(child.Attribute("ship_duration"));
        ColorKey = child.Attribute("ship_right_language");
        Tip= child.Attribute("ship_tip");
    }
}
