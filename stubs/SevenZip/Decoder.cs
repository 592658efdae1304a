// Stand-in for the 7-Zip LZMA SDK's decoder (SevenZip.Compression.LZMA.Decoder): raw LZMA decoding handed on to
// SharpCompress's LzmaStream.
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip.Compression.LZMA
{
    public class Decoder
    {
        private byte[] _properties;

        public void SetDecoderProperties(byte[] properties)
        {
            _properties = properties;
        }

        // outSize -1: the stream ends with an end marker.
        public void Code(Stream inStream, Stream outStream, long inSize, long outSize)
        {
            using (var lzma = new LzmaStream(_properties, inStream, inSize, outSize))
            {
                lzma.CopyTo(outStream);
            }
        }
    }
}
