using System;
using System.Security;

/// <summary>
/// Condition text: condition is a language id whose text may hold a {0} placeholder.
/// </summary>
public class DataCondition
{
    public int conditionId;
    public string condition;

    public void initWithXml(SecurityElement child)
    {
        conditionId = int.Parse(child.Attribute("condition_id"));
        condition = child.Attribute("condition");
    }
}
