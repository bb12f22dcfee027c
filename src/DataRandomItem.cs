using System;
using System.Collections.Generic;
using System.Security;

/// <summary>
/// Item a UFO box can give: its icon and the buffs it applies. Keyed by boxId and itemId.
/// </summary>
public class DataRandomItem
{
    public int boxId;
    public int itemId;
    public string icon;
    public List<int> buffIdList = new List<int>();

    public void initWithXml(SecurityElement child)
    {
        boxId = int.Parse(child.Attribute("box_id"));
        itemId = int.Parse(child.Attribute("item_id"));
        icon = child.Attribute("icon");
        // buff_id is "id_id_...", like obstacle buff_id.
        buffIdList.Clear();
        string buffs = child.Attribute("buff_id");
        if (!string.IsNullOrEmpty(buffs))
        {
            foreach (string id in buffs.Split('_'))
            {
                buffIdList.Add(int.Parse(id));
            }
        }
    }
}
