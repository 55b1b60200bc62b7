/*
 * Compresses a byte array to GZip form and expands it back, working only with in-memory streams;
 * Decompress takes what Compress produces.
 */
using System.IO;
using System.IO.Compression;
using GalleLin.Common.Interfaces;

namespace GalleLin.Ultra.Helpers
{
    /// <summary>
    /// GZip compression of a byte array (the recorded speech sent to the server).
    /// </summary>
    public class ByteArrayCompression : IByteArrayCompression
    {
        public byte[] Compress(byte[] data)
        {
            using var output = new MemoryStream();
            // This using block must end before ToArray, because closing the GZip stream writes its
            // last compressed block and trailer into output.
            using (var gzip = new GZipStream(output, CompressionLevel.Optimal))
            {
                gzip.Write(data, 0, data.Length);
            }
            return output.ToArray();
        }

        public byte[] Decompress(byte[] compressedData)
        {
            using var input = new GZipStream(new MemoryStream(compressedData), CompressionMode.Decompress);
            using var output = new MemoryStream();
            input.CopyTo(output);
            return output.ToArray();
        }
    }
}
