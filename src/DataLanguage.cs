using System;
using System.Security;

/// <summary>
/// One text of a languageData_&lt;lang&gt;.xml file.
/// </summary>
public class DataLanguage
{
    public string wordId;
    public string language;

    public void initWithXml(SecurityElement child)
    {
        wordId = child.Attribute("word_id");
        language = child.Attribute("language");
    }
}
