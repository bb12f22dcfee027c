using System;
using System.Security;

/// <summary>One piece of the patch update XML (see PatchInfo).</summary>
// <piece patch_piece_id="1" version_code="3" file_name="ui_main.lzma" file_size="123456"
//        patch_piece_url="http://.../ui_main.lzma" zip_file_count="0"/>
// version_code -1: delete the piece's local asset bundle. file_name ".zip": a zip unpacked into the patch
// folder, holding zip_file_count files; otherwise LZMA, decompressed to "<name>.assetbundle". file_size in bytes.
public class PatchPieceInfo
{
    public int patchPieceId;
    public int versionCode;
    public string fileName = string.Empty;
    public int fileSize;
    public string patchPieceUrl = string.Empty;
    public int zipFileCount;

    // This run's outcome (not in the XML): 0 pending, 1 done, -1 download failed, -2 LZMA decompress failed.
    public int opResult;

    public void initWithXml(SecurityElement child)
    {
        this.patchPieceId = int.Parse(child.Attribute("patch_piece_id"));
        this.versionCode = int.Parse(child.Attribute("version_code"));
        this.fileName = child.Attribute("file_name");
        this.fileSize = ReadInt(child, "file_size");
        this.patchPieceUrl = child.Attribute("patch_piece_url") ?? string.Empty;
        this.zipFileCount = ReadInt(child, "zip_file_count");
        this.opResult = 0;
    }

    public SecurityElement ToXml()
    {
        SecurityElement child = new SecurityElement("piece");
        child.AddAttribute("patch_piece_id", this.patchPieceId.ToString());
        child.AddAttribute("version_code", this.versionCode.ToString());
        child.AddAttribute("file_name", SecurityElement.Escape(this.fileName));
        child.AddAttribute("file_size", this.fileSize.ToString());
        child.AddAttribute("patch_piece_url", SecurityElement.Escape(this.patchPieceUrl));
        child.AddAttribute("zip_file_count", this.zipFileCount.ToString());
        return child;
    }

    // An optional numeric attribute; absent means 0.
    private static int ReadInt(SecurityElement child, string name)
    {
        string value = child.Attribute(name);
        return string.IsNullOrEmpty(value) ? 0 : int.Parse(value);
    }
}
