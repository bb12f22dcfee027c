using System.IO;
using System.Security;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Reads XML text assets into SecurityElement trees: element names as tags, attributes (read back
/// unescaped through Attribute) and child elements; comments and the declaration are dropped.
/// </summary>
public static class XmlUtil
{
    /// <summary>
    /// A config table from the config bundle, e.g. "itemData.xml" from configDatas/itemData.
    /// </summary>
    public static SecurityElement readConfigXml(string fileName)
    {
        return readXml(GlobalConstant.CONFIG_XML_DIR, fileName, false);
    }

    /// <summary>
    /// dir/file from the asset manager; isResident keeps the text cached across scene changes.
    /// </summary>
    public static SecurityElement readXml(string dir, string file, bool isResident)
    {
        string path = dir + "/" + Path.GetFileNameWithoutExtension(file);
        TextAsset asset = GameAssetManager.getInstance().LoadPrefab(path, isResident) as TextAsset;
        if (asset == null)
        {
            throw new FileNotFoundException("XmlUtil: no xml asset " + path);
        }
        return readXmlStr(asset.text);
    }

    public static SecurityElement readXmlStr(string text)
    {
        XDocument doc = XDocument.Parse(text.TrimStart('\uFEFF'));
        return ToSecurityElement(doc.Root);
    }

    private static SecurityElement ToSecurityElement(XElement element)
    {
        SecurityElement se = new SecurityElement(element.Name.LocalName);
        foreach (XAttribute attr in element.Attributes())
        {
            if (attr.IsNamespaceDeclaration)
            {
                continue;
            }
            se.AddAttribute(attr.Name.LocalName, SecurityElement.Escape(attr.Value));
        }
        bool hasChild = false;
        foreach (XElement child in element.Elements())
        {
            se.AddChild(ToSecurityElement(child));
            hasChild = true;
        }
        if (!hasChild && !element.IsEmpty && element.Value.Length > 0)
        {
            se.Text = SecurityElement.Escape(element.Value);
        }
        return se;
    }
}
