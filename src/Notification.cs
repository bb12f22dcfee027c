/*
 * Message object for observers, holding a name, an optional payload and an isUsing flag that the
 * pool checks before reusing it. GetBm expects the payload to be a Hashtable holding a ByteMessage
 * under "data".
 */
using System.Collections;
using UnityEngine;
using LuaInterface;

public class Notification
{
	public string name;
	private object _data;
	public bool isUsing;
	
	public Notification()
	{
	}
	
	public Notification(Component aSender, string aName)
	{
		this.name = aName;
		_data = null;
	}
	
	public Notification(Component aSender, string aName, object aData)
	{
		this.name = aName;
		this._data = aData;
	}
    
    public void Init(int aName)
    {
        this.name = aName.ToString();
        _data = null;
    }

	public ByteMessage GetBm()
	{
        Hashtable table = (Hashtable)this._data;
        return (ByteMessage)table["data"];
	}
}
