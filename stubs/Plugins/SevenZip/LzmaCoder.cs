// Stand-in for the LZMA SDK's C# coder (SevenZip.Compression.LZMA Encoder and Decoder), handing the work on to
// SharpCompress's LzmaStream. The stream format is plain LZMA as the SDK writes it: 5 property bytes (lc=3, lp=0,
// pb=2, 1 MB dictionary) written by WriteCoderProperties, then the raw LZMA data without an end marker, so the
// decoder is given the unpacked size. As in the SDK, the inSize arguments are not used.
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip
{
    public interface ICodeProgress
    {
        void SetProgress(long inSize, long outSize);
    }
}

namespace SevenZip.Compression.LZMA
{
    public class Encoder
    {
        private static readonly LzmaEncoderProperties settings = new LzmaEncoderProperties(false);

        public void WriteCoderProperties(Stream outStream)
        {
            byte[] properties;
            using (LzmaStream probe = new LzmaStream(settings, false, Stream.Null)) properties = probe.Properties;
            outStream.Write(properties, 0, properties.Length);
        }

        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            long start = outStream.CanSeek ? outStream.Position : 0, read;
            using (LzmaStream lzma = new LzmaStream(settings, false, outStream))
            {
                long before = inStream.CanSeek ? inStream.Position : 0;
                inStream.CopyTo(lzma);
                read = inStream.CanSeek ? inStream.Position - before : 0;
            }
            if (progress != null) progress.SetProgress(read, outStream.CanSeek ? outStream.Position - start : 0);
        }
    }

    public class Decoder
    {
        private byte[] properties;

        public void SetDecoderProperties(byte[] properties)
        {
            this.properties = (byte[])properties.Clone();
        }

        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            long start = inStream.CanSeek ? inStream.Position : 0;
            using (LzmaStream lzma = new LzmaStream(properties, inStream, -1, outSize < 0 ? -1 : outSize))
            {
                byte[] buffer = new byte[81920];
                long written = 0;
                int n;
                while ((outSize < 0 || written < outSize) && (n = lzma.Read(buffer, 0, buffer.Length)) > 0)
                {
                    outStream.Write(buffer, 0, n);
                    written += n;
                }
                if (outSize >= 0 && written < outSize) throw new EndOfStreamException("LZMA data ends early");
                if (progress != null) progress.SetProgress(inStream.CanSeek ? inStream.Position - start : 0, written);
            }
        }
    }
}
