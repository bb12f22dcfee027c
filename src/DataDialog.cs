using System;
using System.Security;

/// <summary>
/// Tutorial dialog line: the language key shown in the guide window.
/// </summary>
public class DataDialog
{
    public int dialogID;
    public string languageKey;

    public void initWithXml(SecurityElement child)
    {
        dialogID = int.Parse(child.Attribute("dialog_id"));
        languageKey = child.Attribute("language_key");
    }
}
