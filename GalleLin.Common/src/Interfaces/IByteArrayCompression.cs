/*
 * Declares a byte-array Compress and Decompress pair for implementations.
 */
namespace GalleLin.Common.Interfaces
{
    public interface IByteArrayCompression
    {
        byte[] Compress(byte[] data);
        byte[] Decompress(byte[] compressedData);
    }
}
