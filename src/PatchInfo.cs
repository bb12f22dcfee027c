using System;
using System.Collections.Generic;
using System.Security;

/// <summary>The patch update list, read from the update XML.</summary>
// <patch version_code="3"> <piece .../> ... </patch> (pieces: see PatchPieceInfo).
// After a complete patch LoginScene saves ToString() (this same XML) in PlayerPrefs "patchInfo";
// InitWithStr reads it back as the record of what is installed.
public class PatchInfo
{
    public int versionCode;
    public List<PatchPieceInfo> pieceList = new List<PatchPieceInfo>();

    // Zip pieces downloaded in this run, waiting to be unpacked (filled by LoginScene, not saved).
    public List<PatchPieceInfo> zipPieceList = new List<PatchPieceInfo>();

    public void initWithXml(SecurityElement root)
    {
        this.pieceList.Clear();
        this.zipPieceList.Clear();
        string version = root.Attribute("version_code");
        this.versionCode = string.IsNullOrEmpty(version) ? 0 : int.Parse(version);
        if (root.Children == null)
        {
            return;
        }
        foreach (SecurityElement child in root.Children)
        {
            PatchPieceInfo pp = new PatchPieceInfo();
            pp.initWithXml(child);
            this.pieceList.Add(pp);
        }
    }

    public void InitWithStr(string str)
    {
        this.initWithXml(XmlUtil.readXmlStr(str));
    }

    /// <summary>True when this installed record lacks pp's id or has it at a lower version.</summary>
    public bool CheckPPVersionIsNew(PatchPieceInfo pp)
    {
        for (int i = 0; i < this.pieceList.Count; i++)
        {
            if (this.pieceList[i].patchPieceId == pp.patchPieceId)
            {
                return this.pieceList[i].versionCode < pp.versionCode;
            }
        }
        return true;
    }

    public override string ToString()
    {
        SecurityElement root = new SecurityElement("patch");
        root.AddAttribute("version_code", this.versionCode.ToString());
        for (int i = 0; i < this.pieceList.Count; i++)
        {
            root.AddChild(this.pieceList[i].ToXml());
        }
        return root.ToString();
    }
}
