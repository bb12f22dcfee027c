using System;
using System.Security;

/// <summary>
/// Rabbit quality grade row, keyed by the grade.
/// </summary>
public class DataRabbitQuality
{
    public int rabbitQuality;

    public void initWithXml(SecurityElement child)
    {
        rabbitQuality = int.Parse(child.Attribute("rabbit_quality"));
    }
}
