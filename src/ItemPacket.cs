/*
 * Keeps item counts keyed by item id, creating an entry on the first gain and adding to it on each
 * later gain.
 */
using System.Collections.Generic;

public class ItemPacket
{
	class ItemInfo
	{
		public int id;
		public int num;
		public void UpdateNum(int origin)
		{
			this.num += origin;
		}
	}
	
	private Dictionary<int, ItemInfo> packetCollection;

    public ItemPacket()
    {
        this.packetCollection = new Dictionary<int, ItemInfo>();
    }

    public void AddItemToPacket(int id, int num)
    {
		ItemInfo info;
		if (!this.packetCollection.TryGetValue(id, out info))
		{
			info = new ItemInfo();
			info.id = id;
			info.UpdateNum(num);
			this.packetCollection[id] = info;
		}
		else
		{
			info.UpdateNum(num);
		}
    }
	
	public int AbsorbItem(int id)
	{
		// Hands back the whole count and removes the entry, so a second call for the same id
		// returns 0.
		if (this.packetCollection.ContainsKey(id))
		{
			int ret = this.packetCollection[id].num;
			this.packetCollection.Remove(id);
			return ret;
		}
		return 0;
	}
	
	public void DeleteItem(int id)
	{
		if (this.packetCollection.ContainsKey(id))
		{
			this.packetCollection.Remove(id);
		}
	}

    public void SpendItem(int id, int num)
    {
		// The id must have an entry, or the dictionary indexer throws.
		this.packetCollection[id].UpdateNum(-num);
    }

    public void SpendItem(SpawnBase sp)
    {
		SpendItem(sp.id, sp.para);
    }

    public bool HaveItem(int id, out int num)
    {
        if (!this.packetCollection.ContainsKey(id))
        {
            num = 0;
            return false;
        }
        
        num = this.packetCollection[id].num;
        return true;
    }

	public bool HaveEnoughItem(int id, int num, out int own)
	{
        if (!this.packetCollection.ContainsKey(id))
        {
            own = 0;
            return false;
        }

		own = this.packetCollection[id].num;

		// Enough means the owned count is at least num, so owning 5 with num 5 gives true. An
		// absent id gives false with own set to 0.
		return own - num >= 0;
	}
}
