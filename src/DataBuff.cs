using System;
using System.Security;

/// <summary>
/// Race buff definition, applied by PlayerBuffController.
/// </summary>
public class DataBuff
{
    public int buffId;
    /// <summary>Kind of buff (speed, shield, magnet, ...), as the buff controller numbers them.</summary>
    public int buffType;
    public float buffValue;
    /// <summary>Seconds; 0 or less lasts until removed.</summary>
    public float buffDuration;
    /// <summary>PlayerState number the buff puts the runner in (0 for none).</summary>
    public int buffState;
    /// <summary>Effect prefab under iArts/Effect; empty for none.</summary>
    public string buffEffect;

    public void initWithXml(SecurityElement child)
    {
        buffId = int.Parse(child.Attribute("buff_id"));
        buffType = int.Parse(child.Attribute("buff_type"));
        buffValue = float.Parse(child.Attribute("buff_value"));
        buffDuration = float.Parse(child.Attribute("buff_duration"));
        buffState = int.Parse(child.Attribute("buff_state"));
        buffEffect = child.Attribute("buff_effect");
    }
}
