/*
 * Defines a start item loaded from XML: display text, icon, type, percent, buffer id and a layer
 * flag, plus three packed strings that initWithXml decodes. The comma-separated mode list becomes
 * startItemModes for CheckItemMode. The cover id becomes ladderClassify. A single-entry price
 * becomes itemPrice, with its resource type mapped through ResourceManager. DeepClone puts the
 * parsed values into a new list and new SpawnBase objects, so editing them on a clone leaves the
 * source alone.
 */
using System;
using System.Collections.Generic;
using System.Security;

public class DataStartItem
{
    /// <summary>
    /// Neither initWithXml nor DeepClone sets this, so it starts false on every new instance.
    /// </summary>
    public bool isChoosen;
    public int startItemId { get; set; }
    public string startItemName { get; set; }
    public string startItemIcon { get; set; }
    public int startItemType { get; set; }
    public string startItemDesc { get; set; }
    public int startItemPercent { get; set; }
    public int startItemBufferId { get; set; }
    public string startItemCoverId { get; set; }
    public string starItemPrice { get; set; }
    public int startItemIsHighLayer { get; set; }

    private List<int> startItemModes;

    public SpawnBase ladderClassify = new SpawnBase();
    public SpawnBase itemPrice = new SpawnBase();
    /// <summary>
    /// startItemModes is only built by initWithXml or copied by DeepClone. Calling this on an
    /// instance created any other way hits a null list.
    /// </summary>
    public bool CheckItemMode(int mode)
    {
        return this.startItemModes.Contains(mode);
    }

    public void initWithXml(SecurityElement child)
    {
        string startItemMode = child.Attribute("start_item_mode");
        // For example, "1,3" gives modes 1 and 3. An empty attribute yields one empty token, and
        // int.Parse throws on it.
        string[] spliteModel = startItemMode.Split(',');
        this.startItemModes = new List<int>();
        foreach (var tmpModeStr in spliteModel)
        {
            this.startItemModes.Add(int.Parse(tmpModeStr));
        }
        this.startItemId = int.Parse(child.Attribute("start_item_id"));
        this.startItemName = child.Attribute("start_item_name");
        this.startItemIcon = child.Attribute("start_item_icon");
        this.startItemType = int.Parse(child.Attribute("start_item_type"));
        this.startItemDesc = child.Attribute("start_item_desc");
        this.startItemPercent = int.Parse(child.Attribute("start_item_percent"));
        this.startItemBufferId = int.Parse(child.Attribute("start_item_buffer_id"));
        this.startItemCoverId = child.Attribute("start_item_cover_id");
        this.starItemPrice = child.Attribute("start_item_price");
        this.startItemIsHighLayer = int.Parse(child.Attribute("start_item_isHighLayer"));
        string[] blocks = null;
        if (!string.IsNullOrEmpty(this.startItemCoverId))
        {
            // The cover id is two underscore-separated integers: "2_4" gives ladderClassify id 2
            // and para 4. An empty value leaves the default SpawnBase.
            blocks = this.startItemCoverId.Split('_');
            this.ladderClassify.id = Int32.Parse(blocks[0]);
            this.ladderClassify.para = Int32.Parse(blocks[1]);
        }
        // A price containing a comma is skipped, and itemPrice keeps its default. Otherwise
        // "3_100" gives itemPrice.id = GetResTypeId(3) and para 100.
        if (!string.IsNullOrEmpty(this.starItemPrice) && !this.starItemPrice.Contains(","))
        {
            blocks = this.starItemPrice.Split('_');
            this.itemPrice.id = ResourceManager.GetResTypeId(Int32.Parse(blocks[0]));
            this.itemPrice.para = Int32.Parse(blocks[1]);
        }
    }

    public static DataStartItem DeepClone(DataStartItem srcData)
    {
        return new DataStartItem
        {
            startItemId = srcData.startItemId,
            startItemName = srcData.startItemName,
            startItemIcon = srcData.startItemIcon,
            startItemType = srcData.startItemType,
            startItemDesc = srcData.startItemDesc,
            startItemPercent = srcData.startItemPercent,
            startItemBufferId = srcData.startItemBufferId,
            startItemCoverId = srcData.startItemCoverId,
            starItemPrice = srcData.starItemPrice,
            startItemIsHighLayer = srcData.startItemIsHighLayer,
            startItemModes = srcData.startItemModes == null ? null : new List<int>(srcData.startItemModes),
            ladderClassify = new SpawnBase { id = srcData.ladderClassify.id, para = srcData.ladderClassify.para },
            itemPrice = new SpawnBase { id = srcData.itemPrice.id, para = srcData.itemPrice.para },
        };
    }
}
