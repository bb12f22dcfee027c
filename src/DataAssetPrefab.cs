using System;
using System.Security;

/// <summary>
/// Asset index entry: where a prefab named in code is stored.
/// </summary>
public class DataAssetPrefab
{
    public string prefabName;
    /// <summary>Folder path of the asset, without the name, e.g. "iArts/Effect".</summary>
    public string prefabPath;

    public void initWithXml(SecurityElement child)
    {
        prefabName = child.Attribute("prefab_name");
        prefabPath = child.Attribute("prefab_path");
    }
}
