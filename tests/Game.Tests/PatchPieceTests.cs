/*
 * Round-trips patch pieces through the same unpacking the login uses. A highly repetitive text is
 * compressed and then decompressed with LZMA, and it must come back byte for byte. A zip is read
 * entry by entry with SharpZipLib, and only entries that stay inside the target folder are written
 * out. Each test works in its own new temporary folder.
 */
using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

// A patch piece as LoginScene installs it: LZMA pieces through BpUtil's LZMA, zip pieces through BpUtil.UnzipFile.
public class PatchPieceTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so TestEnv.Init runs before every test.
    /// </summary>
    public PatchPieceTests() { TestEnv.Init(); }

    [Fact]
    public void LzmaPieceComesBackWhole()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        // The 18-character phrase repeated 5000 times gives 90,000 bytes, and the LZMA file must
        // come in under 9,000.
        byte[] original = Encoding.UTF8.GetBytes(string.Concat(System.Linq.Enumerable.Repeat("rabbit race patch ", 5000)));
        File.WriteAllBytes(Path.Combine(dir, "piece.txt"), original);

        BpUtil.CompressFileLZMA(Path.Combine(dir, "piece.txt"), Path.Combine(dir, "piece.lzma"));
        Assert.True(new FileInfo(Path.Combine(dir, "piece.lzma")).Length < original.Length / 10);
        // DecompressFileLZMA reports success as a bool, so a failed decompression fails here
        // before any bytes are compared.
        Assert.True(BpUtil.DecompressFileLZMA(Path.Combine(dir, "piece.lzma"), Path.Combine(dir, "piece.assetbundle")));

        Assert.Equal(original, File.ReadAllBytes(Path.Combine(dir, "piece.assetbundle")));
    }

    [Fact]
    public void ZipPieceUnpacksAndRefusesEntriesOutsideTheFolder()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        string zipPath = Path.Combine(dir, "piece.zip");
        using (ZipArchive zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
        {
            using (StreamWriter w = new StreamWriter(zip.CreateEntry("a.txt").Open())) w.Write("inside");
            // The entry's name climbs one level up, so if it were written out it would land in dir
            // rather than in ab.
            using (StreamWriter w = new StreamWriter(zip.CreateEntry("../evil.txt").Open())) w.Write("outside");
        }
        string target = Path.Combine(dir, "ab");
        Directory.CreateDirectory(target);

        using (ICSharpCode.SharpZipLib.Zip.ZipInputStream input = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(File.OpenRead(zipPath)))
        {
            // Entries are read in the order they were created: a.txt first, then ../evil.txt.
            BpUtil.UnzipFile(input.GetNextEntry(), input, target);
            // Any exception type passes here; the test only requires that the climbing entry is
            // refused.
            Assert.ThrowsAny<System.Exception>(() => BpUtil.UnzipFile(input.GetNextEntry(), input, target));
        }

        Assert.Equal("inside", File.ReadAllText(Path.Combine(target, "a.txt")));
        // evil.txt would appear in dir, the parent of the target, if the entry had been written.
        Assert.False(File.Exists(Path.Combine(dir, "evil.txt")));
    }
}
