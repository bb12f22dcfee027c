using System;
using System.Security;

/// <summary>
/// Per-level row of a character; rows of one character are kept in file order (level 1 first).
/// </summary>
public class DataCharLevel
{
    public int charId;

    public void initWithXml(SecurityElement child)
    {
        charId = int.Parse(child.Attribute("char_id"));
    }
}
