// Stand-in for the 7-Zip LZMA SDK helper (SevenZip.LZMA): unpacks an LZMA-alone stream (5 property bytes, 8-byte
// size, data) to a file; the decoding itself is SharpCompress's.
using System.IO;
using SevenZip.Compression.LZMA;

namespace SevenZip
{
    public static class LZMA
    {
        public static void DeCompress(byte[] bytes, string path)
        {
            using (var input = new MemoryStream(bytes))
            using (var output = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                var properties = new byte[5];
                if (input.Read(properties, 0, 5) != 5) throw new InvalidDataException("LZMA data too short");
                var sizeBytes = new byte[8];
                if (input.Read(sizeBytes, 0, 8) != 8) throw new InvalidDataException("LZMA data too short");
                var decoder = new Decoder();
                decoder.SetDecoderProperties(properties);
                decoder.Code(input, output, input.Length - input.Position, System.BitConverter.ToInt64(sizeBytes, 0));
            }
        }
    }
}
