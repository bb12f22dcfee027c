using UnityEngine;

/// <summary>
/// Holds only the VIP config data.
/// </summary>
public class VIPInfo
{

    public DataVip Data;

}
