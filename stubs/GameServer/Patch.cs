// The game-server stand-in's patch: at start it packs its patch/ files into one LZMA piece (the layout
// BpUtil.DecompressFileLZMA reads: 5 LZMA property bytes, the unpacked length as 8 bytes, the LZMA data) and one
// zip piece, and writes the update XML that PatchInfo.initWithXml reads, with the pieces' real sizes.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security;
using System.Text;
using SharpCompress.Compressors.LZMA;

namespace GameServer
{
    public sealed class Patch
    {
        public const int Version = 1;
        /// <summary>Where the client finds the pieces (the host map sends this host to the stand-in).</summary>
        public const string PieceBase = "http://ltpatch.patchhost.example/ab/android/";
        private const string LzmaSource = "readme.txt";
        private static readonly string[] ZipSources = { "notice.txt", "version.txt" };

        /// <summary>Piece file name -> bytes.</summary>
        public readonly Dictionary<string, byte[]> Pieces = new Dictionary<string, byte[]>();
        public string UpdateXml;

        public static Patch Build()
        {
            Patch p = new Patch();
            p.Pieces["readme.lzma"] = Lzma(Resource(LzmaSource));
            p.Pieces["texts.zip"] = Zip(ZipSources);
            StringBuilder xml = new StringBuilder();
            xml.Append("<patch version_code=\"").Append(Version).Append("\">\n");
            Piece(xml, 1, "readme.lzma", p.Pieces["readme.lzma"].Length, 0);
            Piece(xml, 2, "texts.zip", p.Pieces["texts.zip"].Length, ZipSources.Length);
            xml.Append("</patch>\n");
            p.UpdateXml = xml.ToString();
            return p;
        }

        private static void Piece(StringBuilder xml, int id, string file, int size, int zipCount)
        {
            xml.Append("  <piece patch_piece_id=\"").Append(id).Append("\" version_code=\"").Append(Version)
               .Append("\" file_name=\"").Append(SecurityElement.Escape(file)).Append("\" file_size=\"").Append(size)
               .Append("\" patch_piece_url=\"").Append(SecurityElement.Escape(PieceBase + file))
               .Append("\" zip_file_count=\"").Append(zipCount).Append("\"/>\n");
        }

        /// <summary>The layout of BpUtil.CompressFileLZMA: properties, length (8 bytes, little-endian), data.</summary>
        public static byte[] Lzma(byte[] data)
        {
            MemoryStream packed = new MemoryStream();
            LzmaEncoderProperties settings = new LzmaEncoderProperties(false);
            byte[] properties;
            using (LzmaStream lzma = new LzmaStream(settings, false, packed))
            {
                properties = lzma.Properties;
                lzma.Write(data, 0, data.Length);
            }
            MemoryStream file = new MemoryStream();
            file.Write(properties, 0, properties.Length);
            file.Write(BitConverter.GetBytes((long)data.Length), 0, 8);
            byte[] body = packed.ToArray();
            file.Write(body, 0, body.Length);
            return file.ToArray();
        }

        private static byte[] Zip(string[] names)
        {
            MemoryStream ms = new MemoryStream();
            using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                foreach (string name in names)
                {
                    byte[] data = Resource(name);
                    using (Stream s = zip.CreateEntry(name).Open()) s.Write(data, 0, data.Length);
                }
            }
            return ms.ToArray();
        }

        private static byte[] Resource(string name)
        {
            using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("patch/" + name))
            {
                MemoryStream ms = new MemoryStream();
                s.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}
